using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ValvoVia
{
	/// <summary>
	/// Tracks the scene's enemies, player accuracy stats, spawn positions, and the triggers for
	/// enemy-related objectives.
	/// </summary>
	public class EnemiesManager : Singleton<EnemiesManager>
	{
		#region Fields
		
		public GameObject[] targets;
		private List<GameObject> targetList;
		
		private List<Enemy> enemiesList;
		
		private GameObject[] backupSpawnLocations;
		
		private float maxHitPointsGlobal;
		
		private int numEnemies;
		private int maxEnemies;
		private int shots;
		private int hits;
		private int headShots;
		private int kills;
		private bool isEnemyHit;
		private bool isHeadShot;
		private float currentPlayerDamagePP; // current player damage per projectile
		private int enemiesCount;
		
		private bool isInitialized;
		private bool isRunning_CoDelayedAlert;
		
		#endregion
		
		#region Properties
		
		public bool IsDistanceCheckEnabled{ get; set; }
		public bool IsRandomEnemySpawnLocation{ get; set; }

		#endregion
		
		#region Methods
		
		public void Init()
		{
			if(!isInitialized)
			{
				enemiesList = new List<Enemy>();
				maxEnemies = 15;
				numEnemies = 0;
				isEnemyHit = false;
				shots = 0;
				hits = 0;
				headShots = 0;
				kills = 0;
				
				targetList = new List<GameObject>();
				// Copied so AddTarget can grow the list and rebuild the array.
				targetList.AddRange(targets);
				
				SetBackupSpawnLocations();
				
				IsDistanceCheckEnabled = true;
				IsRandomEnemySpawnLocation = true;
				
				isInitialized = true;
			}
		}
		
		public GameObject[] GetBackupSpawnLocations()
		{
			return backupSpawnLocations;
		}
		
		private void SetBackupSpawnLocations()
		{
			// Looked up once in Init; spawn points added later are not found.
			backupSpawnLocations = GameObject.FindGameObjectsWithTag("SpawnPointEnemy");
		}
		
		public Vector3 GetNearbyPosition(bool isOnScreen = true)
		{
			if(!IsRandomEnemySpawnLocation)
			{
				// Vector3.zero also means "no location found", so callers cannot tell a real
				// origin from a failure.
				return Vector3.zero;
			}
			
			Vector3 spawnLocation = Vector3.zero;
			
			// raycast 5 times
			Vector3 rayOrigin = Vector3.zero;
			// Vector3.zero means nothing was found yet; at most five rays are tried.
			for(int i = 0; spawnLocation == Vector3.zero && i < 5; i++)
			{
				// generate random point on- or off-screen
				if(isOnScreen)
				{
					rayOrigin = new Vector3(Random.Range(0, Screen.width), Random.Range(0, Screen.height), 0);
					
					// if placed too close to center of screen, push the rayorigin far away to get a new location for raycast
					if(Mathf.Abs(Screen.width/2 - rayOrigin.x) < 50 && Mathf.Abs(Screen.height/2 - rayOrigin.y) < 50)
					{
						// Screen points within 50 pixels of the center are moved 75 pixels below
						// the center, so spawns stay away from the crosshair area.
						rayOrigin = new Vector3(Screen.width/2, Screen.height/2-75, 0);
					}
				}
				else
				{
					// offscreen
					bool isLeftSide = false;
					bool isBottomSide = false;
					bool isRightSide = false;
					bool isTopSide = false;
					int randomIndex = Random.Range(0, 4);
					switch(randomIndex)
					{
						case 0: isLeftSide = true; break;
						case 1: isBottomSide = true; break;
						case 2: isRightSide = true; break;
						case 3: isTopSide = true; break;
					}
					
					if(isLeftSide)
					{
						// The branch names do not match the edges: "left" uses the bottom edge and
						// "bottom" the left edge. Each point sits 100 pixels outside the screen.
						rayOrigin = new Vector3(Random.Range(-100, Screen.width+100), -100, 0);
					}
					else if(isBottomSide)
					{
						rayOrigin = new Vector3(-100, Random.Range(-100, Screen.height+100), 0);
					}
					else if(isRightSide)
					{
						rayOrigin = new Vector3(Screen.width+100, Random.Range(-100, Screen.height+100), 0);
					}
					else if(isTopSide)
					{
						rayOrigin = new Vector3(Random.Range(-100, Screen.width+100), Screen.height+100, 0);
					}
				}
			
				// raycast
				int raycastLayerMask = (1 << LayerMask.NameToLayer("Floor")) | (1 << LayerMask.NameToLayer("Default")) | (1 << LayerMask.NameToLayer("Decor")) | (1 << LayerMask.NameToLayer("Barrier"));
				Ray screenRay = Camera.main.ScreenPointToRay(rayOrigin);
				RaycastHit hit;
				if(Physics.Raycast(screenRay, out hit, 100, raycastLayerMask))
				{
					if(hit.collider.gameObject.layer == LayerMask.NameToLayer("Floor"))
					{
						// Lifted one unit so the enemy does not spawn inside the ground.
						spawnLocation = hit.point + Vector3.up;
						break;
					}
				}
			}
			
			// if still can't find spawn location use backup spawn location
			if(spawnLocation == Vector3.zero && backupSpawnLocations.Length > 0)
			{
				spawnLocation = backupSpawnLocations[Random.Range(0, backupSpawnLocations.Length)].transform.position + Vector3.up;
			}
		
			return spawnLocation;
		}
				
		public void AddTarget(GameObject targetGameObject)
		{
			targetList.Add(targetGameObject);
			targets = targetList.ToArray();
		}
		
		public void SetCurrentEnemiesCount(int newCount)
		{
			enemiesCount = newCount;
		}
		
		public void IncrementEnemiesCount(int amount = 1)
		{
			enemiesCount += amount;
		}
		
		public void DecrementEnemiesCount(int amount = 1)
		{
			// Clamped at 0, so extra decrements can never make the count negative.
			enemiesCount = Mathf.Max(enemiesCount - amount, 0);
		
			// see if player killed all enemies
			if(enemiesCount <= 0)
			{
				// check mission type
				if(Singleton<LevelManager>.Instance.GetIsInitialized() && Singleton<LevelManager>.Instance.GetCurrentLevelName().Equals("Mission"))
				{
					Singleton<ObjectivesManager>.Instance.OnAllEnemiesKilled();
				}
			}
		}
		
		public void ReportBossKilled()
		{
			// Player killed the required "boss" for the objective
			Singleton<ObjectivesManager>.Instance.OnBossKilled();
		}
		
		public int GetEnemiesCount()
		{
			return enemiesCount;
		}
		
		public void ReportHeadShot()
		{
			headShots++;
		}
		
		public void ReportEnemyHit()
		{
			isEnemyHit = true;
		}
		
		public void ReportEnemyKilled()
		{
			IncrementKills();
			
			if(Singleton<LevelManager>.Instance.GetIsInitialized() && Singleton<LevelManager>.Instance.GetCurrentLevelName().Equals("Mission"))
			{
				Singleton<ObjectivesManager>.Instance.OnEnemyKilled();
				// numEnemies counts the enemies turned on in PrepEnemies and each one resurrected, so
				// this reports all enemies killed once per clearing, separately from the
				// enemiesCount path.
				if(kills == this.numEnemies)
				{
					Singleton<ObjectivesManager>.Instance.OnAllEnemiesKilled();
				}
			}
		}
		
		public void CheckIsEnemyHit()
		{
			if(isEnemyHit)
			{
				IncrementHits();
			}
			// Clears the flag each call, so each shot counts at most one hit however many enemies
			// it struck.
			isEnemyHit = false;
		}

		public int GetNumEnemies()
		{
			return numEnemies;
		}
		
		public int GetShots()
		{
			return shots;
		}
		
		public void IncrementShots()
		{
			shots++;
		}
		
		public int GetHits()
		{
			return hits;
		}
		
		public void IncrementHits()
		{
			hits++;
		}
		
		public void SetHits(int newNum)
		{
			hits = newNum;
		}
		
		public int GetKills()
		{
			return kills;
		}
		
		public void IncrementKills()
		{
			kills++;
		}
		
		public void SetKills(int newNum)
		{
			kills = newNum;
		}
		
		public int GetHeadShots()
		{
			return headShots;
		}
		
		public void SetCurrentPlayerDamagePP(float damagePerProj)
		{
			currentPlayerDamagePP = damagePerProj;
		}
		
		public float GetCurrentPlayerDamagePP()
		{
			return currentPlayerDamagePP;
		}
		
		public void CheckAreaEffectDamage(Vector3 explosionPosition, float killRadius)
		{
			// we check each zombie to see if its location is close enough to the missile explosion
			foreach(Enemy enemy in enemiesList)
			{
				if(enemy.gameObject.activeSelf && enemy.IsAlive())
				{
					Vector3 explosionToEnemy = enemy.GetCharacter().transform.position - explosionPosition;
					// Compares squared distances to avoid a square root; a radius of 4 covers a
					// squared distance of up to 16.
					float squaredDistance = explosionToEnemy.sqrMagnitude;
					
					// if a zombie is close enough for effect, animate the zombie's death sequence
					if(squaredDistance < killRadius * killRadius)
					{
						if(Random.Range(0,2) == 0)
						{
							enemy.PlaySporadicSound("enemyHit");
						}
						else
						{
							enemy.PlaySporadicSound("headshot");
						}
						
						// go to death state
						enemy.enemyAIFSM.SendEvent("toDie");
					}
				}
			}
		}
		
		// need to "level up" enemies for higher reputation players so the missions will be more challenging
		private void SetEnemyLevel()
		{
			int playerReputation = Singleton<PlayerManager>.Instance.GetPlayerStats().GetPlayerReputation();
			// maxHitPointsGlobal is only added to, never reset, so calling this twice stacks the
			// bonuses.
			if(playerReputation <= 5)
			{
			}
			else if(playerReputation < 15)
			{
				maxHitPointsGlobal += 1;
			}
			else if(playerReputation < 25)
			{
				maxHitPointsGlobal += 2;
			}
			else if(playerReputation < 35)
			{
				maxHitPointsGlobal += 3;
			}
			else if(playerReputation < 50)
			{
				maxHitPointsGlobal += 4;
			}
			else
			{
				maxHitPointsGlobal += 5;
			}
			
			// slightly increase enemy difficulty based on resistance level
			Resistance resistance = Singleton<MissionManager>.Instance.GetCurrentMission().thisResistance;
			// Heavy resistance allows 16 enemies and adds 2 hit points, Medium allows 12 and adds
			// 1, and anything else allows 8 with no bonus.
			if(resistance == Resistance.Heavy)
			{
				// increase difficulty
				maxEnemies = 16;
				maxHitPointsGlobal += 2;
			}
			else if(resistance == Resistance.Medium)
			{
				// increase difficulty
				maxEnemies = 12;
				maxHitPointsGlobal += 1;
			}
			else
			{
				maxEnemies = 8;
			}
		}
		
		/// <summary>
		/// Levels must be set first so every enemy gets the final hit point value; enemies over the
		/// cap are turned off.
		/// </summary>
		public void PrepEnemies()
		{
			//sets level of enemies based on player level
			SetEnemyLevel();
			
			// gather and prep enemies
			GameObject[] enemiesArray = GameObject.FindGameObjectsWithTag("Enemy");
			foreach(GameObject g in enemiesArray)
			{
				enemiesList.Add(g.GetComponent<Enemy>());
			}
			
			// prep enemies - maxhitpoints, appearance
			foreach(Enemy e in enemiesList)
			{
				e.SetMaxHitPoints(maxHitPointsGlobal);
				e.SetAppearance();
				
				// turn off enemies if max enemies is reached and count off enemies added to scene
				if(!e.IsBoss() && numEnemies >= maxEnemies)
				{
					e.gameObject.SetActive(false);
				}
				else
				{
					numEnemies++;
				}
			}
		}
		
		// To be used to fire enemies from target's "blast" events
		public void StartDelayedAlert(float delayTime)
		{
			// A call while an alert is pending is ignored.
			if(!isRunning_CoDelayedAlert)
			{
				StartCoroutine(CoDelayedAlert(delayTime));
			}
		}
		
		private IEnumerator CoDelayedAlert(float delayTime)
		{
			isRunning_CoDelayedAlert = true;
			float timer = 0;
			while(timer < delayTime)
			{
				timer += Time.deltaTime;
				yield return null;
			}
			PlayMakerFSM.BroadcastEvent("Alert");
			isRunning_CoDelayedAlert = false;
		}
		
		public List<Enemy> GetEnemiesList()
		{
			return enemiesList;
		}
		
		public Enemy ResurrectFirstAvailableEnemy(Vector3 resurrectionLocation)
		{
			Enemy foundEnemy = null;
			
			foreach(Enemy enemy in enemiesList)
			{
				// Try to txfr f/ inactive enemies first
				if(!enemy.gameObject.activeSelf && !enemy.enemyAIFSM.Fsm.Finished)
				{
					foundEnemy = enemy;
					break;
				}
				
				if(enemy.enemyAIFSM.Fsm.Finished)
				{
					// this is a backup in case we can't find an enemy that's not alive (unlikely)
					if(foundEnemy != null)
					{
						// get the enemy dead for the longest time within this batch
						if(enemy.GetTimeOfDeath() <= foundEnemy.GetTimeOfDeath())
						{
							foundEnemy = enemy;
						}
					}
					else
					{
						foundEnemy = enemy;
					}
				}
				else
				{
					// don't resurrect enemies still in the battle/going on
				}
			}
			
			if(foundEnemy != null)
			{
				// actives enemy
				foundEnemy.GetCharacter().transform.position = resurrectionLocation;
				foundEnemy.gameObject.SetActive(true);
				numEnemies++;
				// Only finished FSMs need a restart; an enemy that was only inactive keeps its FSM
				// state.
				if(foundEnemy.enemyAIFSM.Fsm.Finished)
				{
					foundEnemy.SetIsAlive(true);

					foundEnemy.enemyAIFSM.Fsm.Start();
				}
				
				// Sent after activation so the revived enemy starts out alerted.
				foundEnemy.enemyAIFSM.SendEvent("Alert");
			}
			
			return foundEnemy;
		}
		#endregion
	}
}
