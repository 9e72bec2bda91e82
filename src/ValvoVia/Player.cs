/*
 * Base player whose virtual hooks subclasses override: alive state, area damage, death and
 * reputation saving. Init only marks the player initialized, and PlayFootstep plays nothing until
 * both the player and LevelManager are initialized; it then picks a clip by level name and by
 * whether the player is in the ocean, the base or a house. Save runs the full serialization and
 * then the reputation step again.
 */
using UnityEngine;
using AssemblyCSharp;

namespace ValvoVia
{
	public class Player : MonoBehaviour 
	{
	/// <summary>
	/// False until SetIsAlive sets it; Init does not change it.
	/// </summary>
	protected bool isAlive;

		protected bool isInitialized;
		
	public virtual void Init()
		{
			
		if(!isInitialized)
			{
			isInitialized = true;
			}
		}
		
	public virtual bool GetIsAlive()
		{
		return isAlive;
		}
		
	public virtual void SetIsAlive(bool status)
		{
		isAlive = status;
		}

		public virtual void CheckAreaEffectDamage(Vector3 explosionPosition, float killRadius)
			{
			}

		public virtual void PlayFootstep()
			{
			if(isInitialized && Singleton<LevelManager>.Instance.GetIsInitialized())
				{

				// Levels other than Coast, Badlands and City always use the dirt footstep.
				if(Singleton<LevelManager>.Instance.GetCurrentLevelName().Equals("Coast"))
					{
					if(Singleton<OceanManager>.Instance.IsPlayerInOcean)
							{
							AudioManager.PlaySound("water_footstep");
							}
						else
							{
					AudioManager.PlaySound("footstepDirt");
							}
					}
				else if(Singleton<LevelManager>.Instance.GetCurrentLevelName().Equals("Badlands"))
					{
					if(Singleton<BaseManager>.Instance.GetIsPlayerInBase())
						{
						AudioManager.PlaySound("concrete_footsteps_2");
						}
					else
						{
						AudioManager.PlaySound("footstepDirt");
						}
					}
				else if(Singleton<LevelManager>.Instance.GetCurrentLevelName().Equals("City"))
					{
					if(Singleton<CityManager>.Instance.IsPlayerInHouse)
						{
						AudioManager.PlaySound("wood_footsteps_1");
						}
					else
						{
						AudioManager.PlaySound("footstepDirt");
						}
					}
				else
					{
					AudioManager.PlaySound("footstepDirt");
					}
				}
			}

		public virtual void PlaySound(string soundName)
			{
			AudioManager.PlaySound(soundName);
			}

		public virtual void Die()
		{
		}

		protected virtual void SerializePlayerReputation()
			{
			}

		protected virtual void SerializeAllPlayerData()
			{
			Debug.Log("Serializing all player data");
			SerializePlayerReputation();
			Debug.Log("Done serializing all player data");
			}
		
	public void Save()
		{
		SerializeAllPlayerData();
		
		// SerializeAllPlayerData already calls SerializePlayerReputation, so an override of it
		// runs twice per Save.
		SerializePlayerReputation();
		}
		
	}
}
