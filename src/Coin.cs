/*
 * A collectible coin that spins and bobs its child mesh. When the player touches it during play,
 * it plays a sound, broadcasts GotCoin so Spawner removes it, and adds its value to the saved
 * money.
 */
using UnityEngine;

class Coin : MonoBehaviour 
{
	public float rotateSpeed = 1f;
	public Vector3 rotateAround = Vector3.up;
	public float bounceSpeed = 1f;
	public float deltaBounce = 0.5f;
	public int value = 10;
    public AudioClip clip;

	float originalY;
	private Transform m_modelTransform;
    
    void Awake()
    {
        m_modelTransform = GetComponentInChildren<MeshRenderer>().transform;
		originalY = m_modelTransform.transform.position.y;
    }

    void Update()
    {
        m_modelTransform.Rotate(rotateAround * rotateSpeed * Time.deltaTime);

        Vector3 newPos = m_modelTransform.position;
        // Bobs around the starting height. With the defaults, y stays within ±0.5 of originalY.
        newPos.y = originalY + Mathf.Sin(Time.time * bounceSpeed) * deltaBounce;
        m_modelTransform.position = newPos;
    }

    void OnTriggerEnter(Collider other)
    {
		if (Game.status != StatusEnum.Play)
		{
			return;
		}

		if (other.GetComponent<Player>() == null)
		{
			return;
		}

        AudioManager.PlayOneShot(clip);
        Hermes.Broadcast(HermesEvent.GotCoin, this);
		GamePrefs.Money += value;
    }
}
