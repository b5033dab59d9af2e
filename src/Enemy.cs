/*
 * Drives one traffic vehicle forward in one of the three lanes of Spawner.rails and changes lanes
 * through a small state machine. Its speed comes from the static minSpeed/maxSpeed range shared by
 * all enemies, scaled by its own random speedFactor. Each frame it raycasts to follow or pass a
 * car ahead and to speed up beside a car on its right. The static enemyTurning flag allows only
 * one lane change at a time across all enemies, and LoopPointReached shifts it back.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
	/// <summary>
	/// Shared by every enemy. Spawner resets them at each game start, and Player.SpeedUp raises
	/// both by speedUpStep.
	/// </summary>
	public static float minSpeed = 50;
	public static float maxSpeed = 80;
	public static float speedUpStep = 20;

    /// <summary>
    /// Set when any enemy starts a lane change and cleared when it finishes or is destroyed
    /// mid-turn. While it is set, can_turn is false for every enemy.
    /// </summary>
    public static bool enemyTurning = false;

    LayerMask enemiesLayerMask = 1 << 9;
    LayerMask playerLayerMask = 1 << 8;
    
    /// <summary>
    /// Lane index into Spawner.rails, from 0 to 2. It changes as a turn starts, so during a turn it
    /// names the target lane.
    /// </summary>
    public int Pos { get; set; }
    public float speedFactor { get; set; }
    public enum EnemyStateEnum
    {
		normal,
		slowing_down,
		accelerating,
		turning_left,
		turning_right
    }
    
    public EnemyStateEnum state {get; set;}
    public Vector3 translateDirection = new Vector3();
    public float last_turn_at = 0;
    public Bounds bounds;

    public float Speed
    {
		// Example: speedFactor 0.5 with the default range 50 to 80 gives 65.
		get { return minSpeed + speedFactor * (maxSpeed - minSpeed); }
    }

    public float SideSpeed
    {
		// Lateral speed is 2.5% of forward speed, e.g. 1.625 units per second at 65.
		get { return this.Speed * 0.025f; }
    }

    float acceleration;

    float deAcceleration;

    Player m_player;

    void Awake()
    {
		state = EnemyStateEnum.normal;
		m_player = FindObjectOfType<Player>();
        speedFactor = Random.Range(0.3f, 0.8f);
        // Each enemy waits its own random 5 to 10 seconds between lane changes and slows at half
        // its acceleration.
        min_turn_frecuency = Random.Range(5f, 10f);
        translateDirection.z = this.Speed;
		acceleration = Random.Range(40f, 60f);
        deAcceleration = acceleration / 2;
		// With the shown rails the lane gap is 7.5, so the two forward probe rays sit 2.25 apart.
		rails_width = Spawner.rails[1] - Spawner.rails[0];
		collider_width = rails_width * 0.3f;

        Hermes.AddListener<float>(HermesEvent.LoopPointReached, LoopPointReached);
    }

	private float rails_width;
	private float collider_width;
    private int largestEnemy = 36;
	private float min_turn_frecuency;
	void Update()
	{
        // Keeps running after the game ends, so traffic keeps moving past the crash.
        if (Game.status != StatusEnum.Play && Game.status != StatusEnum.End)
        {
			return;
		}

        if (state == EnemyStateEnum.normal) {
            translateDirection.z = this.Speed;
        }

		// After an acceleration ends, the car slows to its own Speed and then moves right if
		// allowed; otherwise it resumes normal driving.
		if (state == EnemyStateEnum.slowing_down) {
			translateDirection.z -= deAcceleration * Time.deltaTime;

			if (translateDirection.z < this.Speed) {
				if (can_turn && can_turn_right) {
					last_turn_at = Time.time;
					state = EnemyStateEnum.turning_right;
					enemyTurning = true;
					translateDirection.x = SideSpeed;
					Pos++;
				} else {
					state = EnemyStateEnum.normal;
				}
			}
		}

		// aceleramos desde normal
		if (state == EnemyStateEnum.accelerating) {
			translateDirection.z += acceleration * Time.deltaTime;

			// Acceleration is capped at the shared maximum, not at the car's own Speed.
			if (translateDirection.z > Enemy.maxSpeed) {
				translateDirection.z = Enemy.maxSpeed;
			}
		}

		if (state == EnemyStateEnum.turning_left)
		{
			// A left turn ends once the car passes the target rail. The car is then snapped
			// exactly onto the rail and releases the lock.
			if (Spawner.rails[Pos] - transform.position.x > 0)
			{
				Vector3 pos = transform.position;
				pos.x = Spawner.rails[Pos];
				transform.position = pos;

				translateDirection.x = 0;
				state = EnemyStateEnum.normal;
                enemyTurning = false;
			}
		}

		// turning_right
		if (state == EnemyStateEnum.turning_right)
		{
			if (Spawner.rails[Pos] - transform.position.x < 0)
			{
				Vector3 pos = transform.position;
				pos.x = Spawner.rails[Pos];
				transform.position = pos;

				translateDirection.x = 0;
				state = EnemyStateEnum.normal;
                enemyTurning = false;
			}
		}

		// inteligencia.
		if (is_turning) {
			// While turning, the car matches the forward speed of any car ahead in the target
			// lane.
			var enemy = enemy_ahead_turning;
			if (enemy != null) {
				translateDirection.z = enemy.translateDirection.z;
			}
		} else {

			// ¿Hay alguien rápido a la derecha?
			if (is_car_right) {
				// A car beside it on the right makes this one accelerate. Once that lane is clear,
				// it switches to slowing_down.
				state = EnemyStateEnum.accelerating;
			} else {
				if (state == EnemyStateEnum.accelerating) {
					state = EnemyStateEnum.slowing_down;
				}
			}

			// When not turning, Pos is the current lane, so this probes straight ahead. A car
			// found there sets our speed to its own, and a left change is tried before a right
			// one.
			var enemy = enemy_ahead_turning;
			if (enemy != null) {

				translateDirection.z = enemy.translateDirection.z;

				if (can_turn) {
					if (can_turn_left) {
						last_turn_at = Time.time;
						state = EnemyStateEnum.turning_left;
						enemyTurning = true;
						translateDirection.x = -SideSpeed;
						Pos--;
					} else if (can_turn_right) {
						last_turn_at = Time.time;
						state = EnemyStateEnum.turning_right;
						enemyTurning = true;
						translateDirection.x = SideSpeed;
						Pos++;
					}
				}
			}
		}

		move();
	}

	/// <summary>
	/// Example: with min_turn_frecuency 7, a car that turned at 10 s may turn again only after 17
	/// s, and only while no other enemy is turning.
	/// </summary>
	public bool can_turn {
		get {
			if (enemyTurning)
				return false;

			return Time.time - last_turn_at > min_turn_frecuency;
		}
	}

	public bool is_turning {
		get {
			return state == EnemyStateEnum.turning_left ||
					state == EnemyStateEnum.turning_right;
		}
	}

	public Enemy is_enemy_ahead {
		get {
			return enemy_ahead;
		}
	}

	/// <summary>
	/// Casts two rays from points half a collider width to each side, one unit up, reaching seven
	/// car lengths ahead and hitting only enemies. The first hit is returned.
	/// </summary>
	public Enemy enemy_ahead {
		get {
		
			var pl = transform.position + Vector3.up - transform.right * collider_width * 0.5f;
			var pr = transform.position + Vector3.up + transform.right * collider_width * 0.5f;
			
			RaycastHit hit;

			if (Physics.Raycast(pl, transform.forward, out hit, bounds.size.z * 7, enemiesLayerMask)) {
				return hit.collider.transform.GetComponent<Enemy>();
			}

			if (Physics.Raycast(pr, transform.forward, out hit, bounds.size.z * 7, enemiesLayerMask)) {
				return hit.collider.transform.GetComponent<Enemy>();
			}

			return null;
		}
	}

	/// <summary>
	/// Same probe as enemy_ahead, but centred on the rail of Pos, so mid-turn it looks down the
	/// target lane.
	/// </summary>
	public Enemy enemy_ahead_turning {
		get {
			var p = transform.position + Vector3.up;
			p.x = Spawner.rails[Pos];

			var pl = p - transform.right * collider_width * 0.5f;
			var pr = p + transform.right * collider_width * 0.5f;
			
			RaycastHit hit;
			
			if (Physics.Raycast(pl, transform.forward, out hit, bounds.size.z * 7, enemiesLayerMask)) {
				return hit.collider.transform.GetComponent<Enemy>();
			}
			
			if (Physics.Raycast(pr, transform.forward, out hit, bounds.size.z * 7, enemiesLayerMask)) {
				return hit.collider.transform.GetComponent<Enemy>();
			}
			
			return null;
		}
	}

	public bool can_turn_left {
		get {
			if (Pos == 0)
				return false;
			
			// Starts at the car's front, one lane to the left. A backward ray and a forward ray
			// from largestEnemy behind cover the same span. This way a car or the player whose
			// collider contains either origin is still found, since a ray starting inside a
			// collider does not hit it.
			var top_left = transform.position + transform.forward * bounds.size.z + Vector3.up - transform.right * rails_width;
			
			if (Physics.Raycast(top_left, -transform.forward, largestEnemy, enemiesLayerMask | playerLayerMask))
			{
				return false;
			}
			
			if (Physics.Raycast(top_left - transform.forward * largestEnemy, transform.forward, largestEnemy, enemiesLayerMask | playerLayerMask))
			{
				return false;
			}
			
			return true;
		}
	}

	public bool is_car_right {
		get {

			// Lane 2 is rightmost, so there is nothing to the right.
			if (Pos == 2) 
				return false;

			var top_right = transform.position + transform.forward * bounds.size.z + Vector3.up + transform.right * rails_width;
			
			// Looks further than can_turn_right, largestEnemy plus three car lengths, and checks
			// only enemies.
			if (Physics.Raycast(top_right, -transform.forward, largestEnemy + bounds.size.z * 3, enemiesLayerMask))
			{
				return true;
			}
			
			if (Physics.Raycast(top_right - transform.forward * largestEnemy, transform.forward, largestEnemy + bounds.size.z * 3, enemiesLayerMask))
			{
				return true;
			}
			
			return false;
		}
	}

	public bool can_turn_right {
		get {
			if (Pos == 2) 
				return false;
			
			var top_right = transform.position + transform.forward * bounds.size.z + Vector3.up + transform.right * rails_width;
			
			if (Physics.Raycast(top_right, -transform.forward, largestEnemy, enemiesLayerMask | playerLayerMask))
			{
				return false;
			}
			
			if (Physics.Raycast(top_right - transform.forward * largestEnemy, transform.forward, largestEnemy, enemiesLayerMask | playerLayerMask))
			{
				return false;
			}
			
			return true;
		}
	}


    void move()
    {
        transform.Translate(translateDirection * Time.deltaTime);
    }

    void OnDestroy()
    {
		// Releases the shared lock if this car is destroyed mid-turn, so other enemies can still
		// turn.
		if (is_turning) {
			enemyTurning = false;
		}
				                
        Hermes.RemoveListener<float>(HermesEvent.LoopPointReached, LoopPointReached);
    }

    void LoopPointReached(float distance)
    {
        // Moves back along local z, which equals world z because enemies spawn unrotated. This
        // keeps its place relative to the player, who moves back by the same distance.
        transform.Translate(0, 0, -distance);
    }
}
