using UnityEngine;
using ValvoVia;

/// <summary>
/// Listener for a TriggeredSpawner. ItemSpawned does nothing, so spawned items get no extra
/// reaction.
/// </summary>
public class ZombieAmbushListener : TriggeredSpawnerListener
{
	// TriggeredSpawnerListner provides an empty function overload for what happens when an item spawns.
	// These are called for all forms of items spawned from the TriggeredSpawner.
    public override void ItemSpawned(TriggeredSpawner.EventType eType, Transform spawnedTrans)
    {
        
    }
}
