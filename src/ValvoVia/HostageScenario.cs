/*
 * Sets up a hostage-escort mission: it opens one randomly chosen road with its finisher, removes
 * the mountain blockers and moves the player to the player spawn point. It then spawns the hostage
 * from the pool, makes it an enemy target, and registers its keep-alive and exfil objectives
 * before announcing the goal and activating the mission triggers.
 */
using UnityEngine;
using AssemblyCSharp;

namespace ValvoVia
{
	public class HostageScenario : MonoBehaviour 
	{
	public GameObject hostage;
	public GameObject missionTriggers;
	public GameObject spawnPointPlayer;
	public GameObject spawnPointHostage;

	public GameObject[] roads;
	public GameObject roadFinisher;

	public GameObject[] mountainBlockers;


	public void Init()
	{
		Singleton<EnemiesManager>.Instance.IsDistanceCheckEnabled = false;

		// Random.Range with ints excludes the upper bound, so any road index from 0 to Length-1
		// can be picked.
		roads[UnityEngine.Random.Range(0, roads.Length)].SetActive(true);


		roadFinisher.SetActive(true);

		foreach (GameObject mountainBlock in mountainBlockers)
		{
			mountainBlock.SetActive(false);
		}
		

		Player player = Singleton<PlayerManager>.Instance.GetPlayer();
		// Rotation is set on the player but position on its parent, which carries the player.
		player.transform.rotation = spawnPointPlayer.transform.rotation;
		player.transform.parent.position = spawnPointPlayer.transform.position;

		Transform thisHostage = PoolBoss.SpawnInPool(hostage.transform, spawnPointHostage.transform.position, spawnPointHostage.transform.rotation);
			Singleton<EnemiesManager>.Instance.AddTarget(thisHostage.gameObject);


		KeepKillableAliveObjective keepAliveObjective = thisHostage.GetComponent<KeepKillableAliveObjective>();
		keepAliveObjective.Register();

		ExfilObjective exfilObjective = thisHostage.GetComponent<ExfilObjective>();
		exfilObjective.Register();

		Singleton<UIManager>.Instance.GetPanelManager().GetHUDPanel().DisplaySecondaryMessage("Take the survivor to the safe house", 2.5f);

		
		missionTriggers.SetActive(true);
	}
	}
}
