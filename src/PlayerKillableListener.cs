using UnityEngine;
using System.Collections.Generic;
using ValvoVia;

/// <summary>
/// Player reactions to damage and death. It keeps PlayerStats and the HUD in step with the killable
/// and shuts off input on death.
/// </summary>
public class PlayerKillableListener : KillableListener
{
    public GameObject playerGO;
    public PlayerInput playerInput;
    public PlayerInputMobile playerInputMobile;
    public Animator animator;
    public Flasher flasher;

    // Use this for initialization
    void Start()
    {
        playerGO.tag = "Player";
        flasher.enabled = false;
        playerInput.enabled = true;
        playerInputMobile.enabled = true;

        // reset the animator layer weights to make sure they're right within the editor
        animator.SetLayerWeight( 1, 0f );
        animator.SetLayerWeight( 2, 1f );
        animator.SetLayerWeight( 3, 1f );
        animator.SetLayerWeight( 4, 0f );
        animator.SetLayerWeight( 5, 0f );
        animator.SetLayerWeight( 6, 1f );
        // Layer 7 is blended in partially at 0.78 rather than fully.
        animator.SetLayerWeight( 7, 0.78f );
    }

    public override void Despawning( TriggeredSpawner.EventType eType )
    {
        base.Despawning( eType );
    }

    // Do something when a killable receives damage.
    public override void TakingDamage( int pointsDamage, Killable enemyHitBy )
    {
        // Once the player is dead, further hits change no stats, sound or animation.
        if( !PlayerManager.Instance.GetPlayer().GetIsAlive() )
        {
            return;
        }

        // This base function itself does little. It simply updates the gui to show hitpoints are the right amount.
        base.TakingDamage( pointsDamage, enemyHitBy );

        // PlayerStats hit points are tracked apart from the killable, so each hit is subtracted
        // from both.
        PlayerManager.Instance.GetPlayerStats().DecrementHitpoints(pointsDamage );

        // play hit sound
        AudioManager.PlaySound( "playerHit" );

        animator.SetTrigger( "trHit" );

        // The HUD gets current over max hit points as floats, for example 45 / 100 gives 0.45. The
        // cast avoids integer division, which would give 0.
        UIManager.Instance.GetPanelManager().GetHUDPanel().SetLifeAmount( ( float )srcKillable.CurrentHitPoints / srcKillable.maxHitPoints.Value );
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

    // Do something when a killable is starting to be destroyed. This occurs after the delay if there is one
    public override void WaitingToDestroyKillable( Killable deadKillable )
    {
        // Stats are forced to 0 so they match death even when the last hit went past zero.
        PlayerManager.Instance.GetPlayerStats().SetCurrentHitpoints( 0 );

        // Input, flashing and the Player tag are removed before the death animation and
        // ProcessPlayerDeath.
        playerGO.tag = "Untagged";
        flasher.enabled = false;
        playerInput.enabled = false;
        playerInputMobile.enabled = false;

        animator.SetBool( "Dead", true );

        // reset the animator layer weights
        animator.SetLayerWeight( 1, 0f );
        animator.SetLayerWeight( 2, 0f ); 
        animator.SetLayerWeight( 3, 0f );
        animator.SetLayerWeight( 5, 0f );
        animator.SetLayerWeight( 6, 0f );
        animator.SetLayerWeight( 7, 0f );

        AudioManager.PlaySound("playerDeath");

        LevelManager.Instance.ProcessPlayerDeath();
    }

    // Do something when a death prefab spawns based on killable's damage prefab settings. This is useful to override when a basic class doesn't know about effects as an example.
    public override void DeathPrefabSpawned( Transform deathPrefab )
    {
        base.DeathPrefabSpawned( deathPrefab );
        Debug.Log( "Death prefab spawned for " + sourceKillableName );
    }

    // Do something when a death prefab fails to spawn. This can be due to the no space available for it, or the killable just didn't assign a prefab or the initial damage wasn't large enough to trigger it.
    public override void DeathPrefabFailedToSpawn( Transform deathPrefab )
    {
        base.DeathPrefabFailedToSpawn( deathPrefab );
    }

    // Do something after the default world variables are populated for this killable. This way any unique outcome variables can be added.
    public override void ModifyingDeathWorldVariables( List<WorldVariableModifier> variableModifiers )
    {
        base.ModifyingDeathWorldVariables( variableModifiers );
        Debug.Log( "Modifying world variations for " + sourceKillableName + " destruction" );
    }

    /// <summary>
    /// The int cast truncates the armor rating, for example 7.9 becomes 7.
    /// </summary>
    public override int DetermineArmorDamageReduction()
    {
        return( int )ArmorManager.Instance.GetArmorProtectionRating();
    }
}
