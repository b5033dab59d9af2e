/*
 * Drives the player's bike. It keeps speed within a range taken from the selected Moto, steers
 * from device tilt, adds to the score, sets the engine sound and handles crashes. StartGame and
 * MotoSelected rebuild the bike through ResetMoto, and LoopPointReached moves it back along the
 * road. A collision with an enemy spawns a ragdoll, removes the bike and, after a delay, opens the
 * game-over page.
 */
using UnityEngine;
using System.Collections;

public class Player : MonoBehaviour
{
    public Moto[] motos;

    public Vector3 startPosition;

	public float minAccelerometerX = -0.3f;
	public float maxAccelerometerX = 0.3f;
	public float xSmoothSpeed = 5;
	public float yawAxisAmount = 5;
	public float rollAxisAmount = 5;

	public float secondsToShowGameOverPage = 40;

	// Velocidad límite
	float m_minSpeed;
	/// <summary>
	/// Both start as the Moto's values in ResetMoto and rise by its speedUpStep with each SpeedUp.
	/// </summary>
	float m_maxSpeed;

	public bool SpeedPressed
	{
		get;
		set;
	}

	public float Speed
	{
		get;
		set;
	}

	public float SpeedFactor
	{
		get 
		{
			// This is 0 at the minimum and 1 at the maximum. With a range of 50 to 150, a speed of
			// 100 gives 0.5. The camera tilt and the engine pitch both use it.
			return (this.Speed - m_minSpeed) / (m_maxSpeed - m_minSpeed);
		}
	}
	
	int m_SpeedUpStage;
	public int countSpeedUpStage = 5;

    Moto m_moto;
    
    bool m_has_hit;
    
    float m_xAxis;

    float m_scoreFraction;
    
    void Awake()
    {
        Hermes.AddListener<bool>(HermesEvent.StartGame, StartGame);
        Hermes.AddListener<float>(HermesEvent.LoopPointReached, LoopPointReached);
        Hermes.AddListener<int>(HermesEvent.MotoSelected, MotoSelected);
	}

    void MotoSelected(int motoIndex)
    {
        GamePrefs.SelectedMoto = motoIndex;

        ResetMoto(false);
    }

    void LoopPointReached(float distance)
    {
        // Straight back along the road: Translate would move along the bike's own, steered axes.
        transform.position = transform.position - new Vector3(0, 0, distance);
    }

    void ResetMoto(bool resurected)
    {
        // Re-enables the collider that Die turned off.
        GetComponent<Collider>().enabled = true;

        if (m_moto != null)
        {
            Destroy(m_moto.gameObject);
        }

        m_moto = Instantiate<Moto>(motos[GamePrefs.SelectedMoto], transform.position, transform.rotation);
        m_moto.transform.parent = transform;

		// A resurrected bike keeps its z on the road but returns to the start x and height.
		if (resurected) {
            float savezPos = transform.position.z;
            Debug.Log(savezPos);
			transform.position = new Vector3(startPosition.x, startPosition.y, savezPos);
		} else {
			transform.position = startPosition;
		}

        m_has_hit = false;

        m_xAxis = 0;
        m_SpeedUpStage = 0;
		m_minSpeed = m_moto.minSpeed;
		m_maxSpeed = m_moto.maxSpeed;
        Speed = m_minSpeed;
        AudioManager.MotorClip(m_moto.engineClip);
    }

    void StartGame(bool resurected)
    {
        ResetMoto(resurected);
    }

    void Update()
    {
		// The crashed bike is destroyed only at the end of the frame, so m_has_hit keeps this frame
		// from restarting the motor that the crash stopped.
		if (Game.status != StatusEnum.Play || m_moto == null || m_has_hit)
        {
			return;
		}

		UpdateSpeed();

        // Score adds whole units per frame; the fraction is carried to the next frame, so small
        // frame steps still add up.
        m_scoreFraction += Speed * Time.deltaTime;
        // Example: at speed 60 and a 0.02-second frame, 1.2 accumulates, 1 is added and 0.2
        // carries over.
        GamePrefs.Score += (int)m_scoreFraction;
        m_scoreFraction -= (int)m_scoreFraction;

        Vector3 rot = transform.eulerAngles;
        // Yaw follows the smoothed tilt, e.g. 0.3 × 5 = 1.5 degrees. The local-z move below then
        // carries the bike sideways.
        rot.y = m_xAxis * yawAxisAmount;
        transform.eulerAngles = rot;

        transform.Translate(new Vector3(0, 0, Speed * Time.deltaTime));
        
        Vector3 rotMoto = m_moto.gameObject.transform.eulerAngles;
		rotMoto.z = -m_xAxis * rollAxisAmount;
        m_moto.gameObject.transform.eulerAngles = rotMoto;

		ConstrainToRoad();

        // With the default 0.8 to 3 pitch range, half speed gives 1.9.
        float pitch = Mathf.Lerp(m_moto.minPitch, m_moto.maxPitch, SpeedFactor);
        AudioManager.MotorPitch(pitch);

        // The early return guarantees this is true here, so the call only restarts the engine if
        // it has stopped.
        AudioManager.EnsurePlayMotor(Game.isPlaying);
    }
    
    void LateUpdate()
    {
        float xAxis = Input.acceleration.x;
        
        xAxis = Mathf.Clamp(xAxis, minAccelerometerX, maxAccelerometerX);
        // Each frame covers xSmoothSpeed × deltaTime of the gap to the clamped tilt, e.g. 10% at 5
        // and 0.02 s.
        m_xAxis = Mathf.Lerp(m_xAxis, xAxis, xSmoothSpeed * Time.deltaTime);
    }
    
    public void SpeedUp()
    {
        // At most countSpeedUpStage raises are allowed per life. Each one also lifts the shared
        // enemy range, which Spawner restores at the next game start.
        if (m_SpeedUpStage < countSpeedUpStage)
        {
            m_SpeedUpStage++;
            m_minSpeed += m_moto.speedUpStep;
            m_maxSpeed += m_moto.speedUpStep;

            Enemy.minSpeed += Enemy.speedUpStep;
            Enemy.maxSpeed += Enemy.speedUpStep;
        }
    }

    void UpdateSpeed()
    {
		if (SpeedPressed) {
			Speed += m_moto.acceleration * Time.deltaTime;
		} else {
			Speed -= m_moto.deAcceleration * Time.deltaTime;
		}

		// Because SpeedUp raises the minimum, this clamp lifts the speed to the new floor on the
		// next frame.
		Speed = Mathf.Clamp (Speed, m_minSpeed, m_maxSpeed);
    }

    void ConstrainToRoad()
    {
        var pos = transform.position;
		// The road spans x from -11 to 9, and reaching an edge also straightens the heading.
		if (pos.x < -11) {
			pos.x = -11;
			transform.rotation = Quaternion.identity;
		}
        
		if (pos.x > 9) {
			pos.x = 9;
			transform.rotation = Quaternion.identity;
		}

        transform.position = pos;
    }

    void OnCollisionEnter(Collision collision)
    {
        Enemy enemy = collision.collider.gameObject.GetComponent<Enemy>();
        // m_has_hit makes the crash run once. Because Destroy takes effect at frame end, m_moto's
        // crashClip can still be read below.
        if (enemy != null && !m_has_hit)
		{
			m_has_hit = true;
			var newRagdoll = Instantiate(m_moto.ragdoll, transform.position + Vector3.up * 4, transform.rotation);
			newRagdoll.transform.Find("moto").GetComponent<Rigidbody>().velocity = new Vector3(0, 1, 40);
            newRagdoll.transform.Find("pelvis").GetComponent<Rigidbody>().velocity = new Vector3(0, 1, 50);
            Destroy(m_moto.gameObject);
			// The ragdoll is removed after 5 seconds.
			Destroy(newRagdoll, 5);

            AudioManager.EnsurePlayMotor(false);
            AudioManager.PlayOneShot(m_moto.crashClip);
            StartCoroutine(Die());
        }
    }

    IEnumerator Die()
    {
        // Blocks further collisions until ResetMoto re-enables the collider.
        gameObject.GetComponent<Collider>().enabled = false;
        yield return new WaitForSeconds(secondsToShowGameOverPage);
        PageManager.GoToPage(Page_E.GameOverPage);
    }
}
