using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using ValvoVia;

/// <summary>
/// Rolls attack points for each pooled spawn. The other overrides either defer to the base class or
/// do nothing, so death brings no extra reaction.
/// </summary>
public class ZombieAttackListener : KillableListener
{
    private void OnSpawned()
    {
        // Random.Range excludes its int max, so attack is 5, 6 or 7.
        int attackValue = Random.Range( 5, 8 );
        // The value is overwritten rather than added to, so repeated spawns of a pooled instance
        // never accumulate attack.
        srcKillable.atckPoints.Value = attackValue;
    }

    /// <summary>
    /// The death delay is ignored.
    /// </summary>
    public override void DeathDelayStarted( float delayTime )
    {

    }

    // Do something when a killable is starting to be destroyed. This occurs after the delay if there is one
    public override void WaitingToDestroyKillable( Killable deadKillable )
    {
    }

    // Do something when a damage prefab spawns based on killable's damage prefab settings. This is useful to override when a basic class doesn't know about effects as an example.
    public override void DamagePrefabSpawned( Transform damagePrefab )
    {
        base.DamagePrefabSpawned( damagePrefab );
    }

    // Do something when a damage prefab fails to spawn. This can be due to the no space available for it, or the killable just didn't assign a prefab or the initial damage wasn't large enough to trigger it.
    public override void DamagePrefabFailedToSpawn( Transform damagePrefab )
    {
        base.DamagePrefabFailedToSpawn( damagePrefab );
    }

    // Do something when a death prefab spawns based on killable's damage prefab settings. This is useful to override when a basic class doesn't know about effects as an example.
    public override void DeathPrefabSpawned( Transform deathPrefab )
    {
        base.DeathPrefabSpawned( deathPrefab );
    }

    // Do something when a death prefab fails to spawn. This can be due to the no space available for it, or the killable just didn't assign a prefab.
    public override void DeathPrefabFailedToSpawn( Transform deathPrefab )
    {
        base.DeathPrefabFailedToSpawn( deathPrefab );
    }

    // Do something after the default world variables are populated for this killable. This way any unique outcome variables can be added.
    public override void ModifyingDeathWorldVariables( List<WorldVariableModifier> variableModifiers )
    {
        base.ModifyingDeathWorldVariables( variableModifiers );
    }

    // Do something when the killable is checked against and it is currently valid for despawning based on an EventType killable has.
    public override void Despawning( TriggeredSpawner.EventType eType )
    {
        base.Despawning( eType );
    }

    // Do something when a killable is about to get deleted.
    public override void DestroyingKillable( Killable deadKillable )
    {
        
    }
	// END KillableListener overrides
}
