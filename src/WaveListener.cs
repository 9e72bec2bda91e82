using UnityEngine;

/// <summary>
/// Logs wave start, repeat, end of spawning and elimination completion. Per-item spawn callbacks do
/// nothing.
/// </summary>
public class WaveListener : WaveSyncroSpawnerListener
{
	// WaveSyncroSpawnerListner provides empty function overloads for what happens when an item spawns or fails to spawn.
	// These are called from the syncrospawner instances in the wave.
	public override void ItemFailedToSpawn (Transform failedPrefabTrans)
	{
	}

	public override void ItemSpawned (Transform spawnedTrans)
	{
	}

    public override void WaveFinishedSpawning(WaveSpecifics spec)
    {
        Debug.Log("Wave finished spawning");
    }

    public override void WaveStart(WaveSpecifics spec)
    {
        Debug.Log("Wave starting");
    }

    public override void EliminationWaveCompleted(WaveSpecifics spec)
    {
        Debug.Log("Elimination wave completed");
    }

    public override void WaveRepeat(WaveSpecifics spec)
    {
        Debug.Log("Wave repeating");
    }
}
