/*
 * Plays wood sounds each time this piece takes damage and breaks the linked gate once its hit
 * points reach zero or less.
 */
using UnityEngine;
using ValvoVia;

public class WoodKillableListener : KillableListener
{
    /// <summary>
    /// Must be assigned, since TakingDamage calls Break on it once hit points run out.
    /// </summary>
    public Gate gate;
    
    public override void DeathDelayStarted( float delayTime )
    {
        
    }
    
    public override void TakingDamage( int pointsDamage, Killable enemyHitBy )
    {
        base.TakingDamage( pointsDamage, enemyHitBy );

        AudioManager.PlaySound( "wood_hit" );

        // Integer Random.Range(0, 3) returns 0, 1 or 2, so the rattle plays on about one hit in
        // three.
        if(Random.Range(0, 3) == 0)
        {
            AudioManager.PlaySound("wood_rattle");
        }

        // Uses <= rather than == so a negative value, as after overshooting damage, still breaks
        // the gate.
        if(srcKillable.CurrentHitPoints <= 0)
        {
            gate.Break();
        }
    }
    
    public override void WaitingToDestroyKillable( Killable deadKillable )
    {
        
    }
    
    public override void DamagePrefabSpawned(Transform damagePrefab)
    {
        base.DamagePrefabSpawned(damagePrefab);
    }
    
    public override void DamagePrefabFailedToSpawn(Transform damagePrefab)
    {
        base.DamagePrefabFailedToSpawn(damagePrefab);
    }
    
    public override void DeathPrefabSpawned(Transform deathPrefab)
    {
        base.DeathPrefabSpawned(deathPrefab);
        // The breaking sound plays only when the death prefab actually spawns, not when it fails.
        AudioManager.PlaySound( "wood_breaking" );
    }
    
    public override void DeathPrefabFailedToSpawn(Transform deathPrefab)
    {
        base.DeathPrefabFailedToSpawn(deathPrefab);
    }
    
    public override void ModifyingDeathWorldVariables(System.Collections.Generic.List<WorldVariableModifier> variableModifiers)
    {
        base.ModifyingDeathWorldVariables(variableModifiers);
    }
    
    public override void Despawning(TriggeredSpawner.EventType eType)
    {
        base.Despawning(eType);
    }
    
    public override void DestroyingKillable(Killable deadKillable)
    {
        
    }
}
