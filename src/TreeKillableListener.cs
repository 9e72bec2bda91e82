/*
 * Sets a tree's random hit points and freezes it upright on spawn, and plays a chop sound on each
 * hit. On death it unfreezes the rigidbody and pushes it so it falls, then places the log prefab
 * at the log spawn point.
 */
using UnityEngine;
using ValvoVia;

public class TreeKillableListener : KillableListener
{
    public GameObject treeObject;
    public Transform logSpawnPoint;
    private void OnSpawned()
    {
        // Integer Random.Range excludes the upper bound, so hit points fall in 140 to 330.
        srcKillable.hitPoints.Value = Random.Range( 140, 331 );
        treeObject.transform.rotation = Quaternion.identity;
        // Resetting rotation and freezing every axis stands a respawned tree upright and keeps it
        // still until it dies.
        treeObject.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
    }
    
    public override void DeathDelayStarted( float delayTime )
    {
        
    }
    
    public override void TakingDamage( int pointsDamage, Killable enemyHitBy )
    {
        base.TakingDamage( pointsDamage, enemyHitBy );
        AudioManager.PlaySound( "wood_chop" );
    }
    
    public override void WaitingToDestroyKillable( Killable deadKillable )
    {
        treeObject.rigidbody.constraints = RigidbodyConstraints.None;
        // The impulse is 1000 times the player's forward vector, so the tree falls the way the
        // player faces; this needs PlayerManager to return a player.
        treeObject.rigidbody.AddForce( PlayerManager.Instance.GetPlayer().transform.forward*1000f, ForceMode.Impulse );
        AudioManager.PlaySound( "tree_falling" );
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
        // Vector3.up adds one world unit of height, so the log appears above the spawn point
        // rather than inside it.
        deathPrefab.transform.position = logSpawnPoint.position + Vector3.up;
        deathPrefab.transform.rotation = logSpawnPoint.rotation;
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
