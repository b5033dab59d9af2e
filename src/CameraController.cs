/*
 * Moves a camera rig with the player and tilts whichever of two cameras is active according to the
 * player's speed. The SwitchCamera event swaps between the cameras. CurrentCamera is static and
 * set to 1 in Awake, but the cameras are only enabled to match it after a two-second delay.
 */
using UnityEngine;
using System.Collections;

class CameraController : MonoBehaviour
{
	public float CameraMoveIndex = 0.6f;
	public float rotationDamping = 0.4f;

	public Camera Camera1;
	public Camera Camera2;
	public float minRotation1;
	public float maxRotation1;
	public float minRotation2;
	public float maxRotation2;

	Player m_player;

	public static int CurrentCamera
	{
		get; set;
	}

	void EnableCameras()
	{
		Camera1.enabled = CurrentCamera == 1;
		Camera2.enabled = CurrentCamera == 2;
	}

	void Awake()
	{
		m_player = FindObjectOfType<Player>();
		CurrentCamera = 1;

		Hermes.AddListener(HermesEvent.SwitchCamera, SwitchCamera);
	}

	IEnumerator Start()
	{
		yield return new WaitForSeconds(2);
		EnableCameras();
	}

	void SwitchCamera()
	{
		// Any value other than 1 switches to camera 1.
		if (CurrentCamera == 1)
		{
			CurrentCamera = 2;
		}
		else
		{
			CurrentCamera = 1;
		}

		EnableCameras();
	}

	void LateUpdate()
	{
		if (Game.status != StatusEnum.Play)
		{
			return;
		}

		Vector3 pos = transform.position;
		// Follows the player's x at a reduced ratio but its z exactly. With the default 0.6, a
		// player at x = 10 puts the rig at x = 6.
		pos.x = m_player.transform.position.x * CameraMoveIndex;
		pos.z = m_player.transform.position.z;
		transform.position = pos;

		if (CurrentCamera == 1)
		{
			float oldRotation = Camera1.transform.rotation.eulerAngles.x;
			// The target tilt runs from the min angle at the lowest speed to the max at the
			// highest. Each frame covers only rotationDamping × deltaTime of the gap, about 0.0064
			// at 0.4 and 60 fps.
			float newRotation = Mathf.Lerp(minRotation1, maxRotation1, m_player.SpeedFactor);
			Vector3 rot = Camera1.transform.rotation.eulerAngles;
			rot.x = Mathf.Lerp(oldRotation, newRotation, rotationDamping * Time.deltaTime);
			Camera1.transform.eulerAngles = rot;
		}
		else
		{
			float oldRotation = Camera2.transform.rotation.eulerAngles.x;
			float newRotation = Mathf.Lerp(minRotation2, maxRotation2, m_player.SpeedFactor);
			Vector3 rot = Camera2.transform.rotation.eulerAngles;
			rot.x = Mathf.Lerp(oldRotation, newRotation, rotationDamping * Time.deltaTime);
			Camera2.transform.eulerAngles = rot;
		}
	}
}
