/*
 * Keeps traffic and coins ahead of the player. While playing, each frame it drops coins and
 * enemies left behind or too far ahead, then adds at most one of each until maxCoins and
 * maxEnemies are reached. New ones appear 150 to 300 units ahead by default. It also owns the
 * static lane positions enemies use, and StartGame clears everything and resets the shared enemy
 * speed range.
 */
using UnityEngine;
using System.Collections.Generic;

class Spawner : MonoBehaviour
{
	public List<Enemy> enemiesPrefab;
	public Coin coinPrefab;

	public int maxEnemies = 10;
	public int maxCoins = 10;

	// Enemy velocity
	public float enemyMinSpeed = 80;
	public float enemyMaxSpeed = 130;
	public float enemySpeedUpStep = 20;

    public float minDistanceSpawn = 150f;
    public float maxDistanceSpawn = 300f;

    public float distanceDestroyBehind = 50;
	public float distanceDestroyFarAway = 600;

	List<Enemy> m_enemies;

	List<Coin> m_items;

	Player m_player;

	/// <summary>
	/// x positions of the three lanes, 7.5 apart, with index 0 at the lowest x.
	/// </summary>
	private static float[] m_rails = new float[] { -8.5f, -1f, 6.5f };

	public static float [] rails {
		get {
			return Spawner.m_rails;
		}
	}

	void Awake()
	{
        m_player = FindObjectOfType<Player>();
		m_enemies = new List<Enemy>();
		m_items = new List<Coin>();
		
        Hermes.AddListener<bool>(HermesEvent.StartGame, StartGame);
		Hermes.AddListener<Coin>(HermesEvent.GotCoin, GotCoin);
		Hermes.AddListener<float>(HermesEvent.LoopPointReached, LoopPointReached);
	}
	
	void Start()
	{
        StartGame(false);
    }

    void OnDestroy()
    {
        Hermes.RemoveListener<bool>(HermesEvent.StartGame, StartGame);
        Hermes.RemoveListener<Coin>(HermesEvent.GotCoin, GotCoin);
        Hermes.RemoveListener<float>(HermesEvent.LoopPointReached, LoopPointReached);
    }

    void StartGame(bool resurected)
	{
        // A resurrection keeps the score; only a fresh game zeroes it.
        if (!resurected)
        {
            GamePrefs.Score = 0;
        }

        Enemy.minSpeed = enemyMinSpeed;
        Enemy.maxSpeed = enemyMaxSpeed;
        Enemy.speedUpStep = enemySpeedUpStep;
        RemoveEnemies();
        RemoveCoins();
	}

	void RemoveEnemies()
	{
		foreach (var enemy in m_enemies)
		{
			Destroy(enemy.gameObject);
		}
		
		m_enemies.Clear();
	}

	void RemoveCoins()
	{
		foreach (var item in m_items)
		{
			Destroy(item.gameObject);
		}
		
		m_items.Clear();
	}

	void GotCoin(Coin coin)
	{
		// Removed from the list before destruction so the count frees a spawn slot.
		m_items.Remove(coin);
		Destroy(coin.gameObject);
	}

	void Update()
	{
		if (Game.status == StatusEnum.Play)
		{
            RemoveItemsBehind();
            GenerateItems();

            RemoveEnemiesBehind();
            RemoveEnemiesFarAway();
            GenerateEnemies();
        }
	}

    void RemoveItemsBehind()
    {
		m_items.RemoveAll(i =>
		{
            // Coins destroyed elsewhere, as in LoopPointReached, compare equal to null here and
            // are dropped from the list.
            if (i == null)
            {
                return true;
            }

            if (i.transform.position.z < m_player.transform.position.z - distanceDestroyBehind)
			{
				Destroy(i.gameObject);
				return true;
			}

			return false;
		});
    }

	void GenerateItems()
	{
        if (m_items.Count < maxCoins)
        {
			// A coin's x can be anywhere between the outer lanes, not only on a lane.
			Vector3 railPosition = new Vector3(Random.Range(m_rails[0], m_rails[2]), 1.3f, m_player.transform.position.z + Random.Range(minDistanceSpawn, maxDistanceSpawn));
            
            var item = Instantiate<Coin>(coinPrefab, railPosition, Quaternion.identity);
            m_items.Add(item);
		}
	}

	void RemoveEnemiesBehind()
	{
		// Iterates backwards so removing an entry does not skip the next one.
		for (int i = m_enemies.Count - 1; i >= 0; i--)
		{
			if (m_enemies[i].transform.position.z < m_player.transform.position.z - distanceDestroyBehind)
			{
                Destroy(m_enemies[i].gameObject);
                m_enemies.Remove(m_enemies[i]);
			}
		}
	}

    void RemoveEnemiesFarAway()
    {
        for (int i = m_enemies.Count - 1; i >= 0; i--) 
        {
			if (m_enemies[i].transform.position.z > m_player.transform.position.z + distanceDestroyFarAway)
			{
                Destroy(m_enemies[i].gameObject);
                m_enemies.Remove(m_enemies[i]);
            }  
        }
    }

    void GenerateEnemies()
	{
        if (m_enemies.Count < maxEnemies)
        {
            // Random.Range with ints excludes the upper bound, so side is 0, 1 or 2.
            int side = Random.Range(0, m_rails.Length);
            
			Vector3 railPosition = new Vector3(m_rails[side], 0, m_player.transform.position.z + Random.Range(minDistanceSpawn, maxDistanceSpawn));
			var newEnemy = enemiesPrefab[Random.Range(0, enemiesPrefab.Count)];
			var enemyColliderSizes = newEnemy.GetComponent<BoxCollider>();
			// Builds the new car's box from the prefab's collider offset and size at the spawn
			// point. If it overlaps any existing enemy, nothing spawns this frame.
			var newEnemyBounds = new Bounds(enemyColliderSizes.center + railPosition, enemyColliderSizes.size);

            // ... esta weá es para asegurarte que los motos no nacen uno sobre otros.
            foreach (var enemy in m_enemies) {
				if (newEnemyBounds.Intersects(enemy.GetComponent<BoxCollider>().bounds)) {
					return;
				}			
			}

            var item = Instantiate<Enemy>(newEnemy, railPosition, Quaternion.identity);
			// The enemy's Awake has already run inside Instantiate, which is fine because bounds
			// and Pos are read only from Update and the probes.
			item.bounds = newEnemyBounds;
			item.Pos = side;
            m_enemies.Add(item);
        }
	}
	
	void LoopPointReached(float distance)
	{
		// Destroys every coin but keeps the list entries, which RemoveItemsBehind drops once they
		// read as null. Enemies shift back through their own listener instead.
		m_items.RemoveAll(i =>
		{
			Destroy(i.gameObject);
			
			return false;
		});
	}

}
