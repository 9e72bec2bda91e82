using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ValvoVia;
using BreadcrumbAi;

/// <summary>
/// Drives a pooled NPC through its life cycle. It starts inert and untagged, comes alive once the
/// emerge animation ends, and returns to the inert state on death so the instance can be spawned
/// again.
/// </summary>
public class NPCKillableListener : KillableListener
{
    public bool isHostile = true;
    public Transform cashPrefab;
    public string defaultTag = "NPC";

    public string hitSoundName = "femaleHit";
    public string deathSoundName = "femaleDeath";
    public string footstepSoundName = "footstepEnemy";
    public float defaultPitch = 1f;

    private Flasher flasher;
    private Ai ai;
    private Animator animator;
    public bool isOnFloor;
    private bool isDead = false;
    private bool isInitialized = false;

    private IEnumerator coBringToLife;
    private bool isRunning_CoBringToLife = false;

    private static int zombieCount = 0;

    protected override void Awake()
    {
        base.Awake();
        flasher = GetComponent<Flasher>();
        ai = GetComponent<Ai>();
        animator = GetComponent<Animator>();
        // Start inert (dead, untagged, no collider, kinematic, AI off) so nothing can hit or
        // target the NPC before CoBringToLife finishes.
        UnInitialize();
    }

    void Start()
    {
        // Start and OnSpawned both call Init. The isInitialized guard turns the second call into a
        // no-op.
        Init();
    }

    void OnCollisionEnter( Collision collision )
    {
        // Contacts are ignored while the collider is disabled, so floor state only changes for a
        // live NPC.
        if( collider.enabled && collision != null && collision.collider != null && collision.collider.gameObject.layer == LayerMask.NameToLayer( "Floor" ) )
        {
            isOnFloor = true;
        }
    }

    void OnCollisionExit( Collision collision )
    {
        if( collider.enabled && collision != null && collision.collider != null && collision.collider.gameObject.layer == LayerMask.NameToLayer( "Floor" ) )
        {
            isOnFloor = false;
        }
    }

    public void PlayFootstep()
    {
        AudioManager.PlaySound( footstepSoundName );
    }

    public void TriggerSound( string generatingObject )
    {
        if( generatingObject.Contains( "Foot" ) )
        {
            AudioManager.PlaySound( footstepSoundName );
        }
    }

    public void AllowDamage( string primaryOrSecondary )
    {

    }

    public void DisallowDamage( string primaryOrSecondary )
    {

    }

    /// <summary>
    /// Waits at least one second and then until emergence finishes. It gives up if the AI component
    /// is missing or still disabled.
    /// </summary>
    IEnumerator CoCheckVision()
    {
        // allow the zombie time to come to life
        yield return new WaitForSeconds( 1f );

        while( isRunning_CoBringToLife )
        {
            yield return new WaitForSeconds( 0.1f );
        }

        if( !ai || !ai.enabled )
        {
            yield break;
        }

        float distDespawnTimer = 0f;
        float lastDistDespawnCheck = 0f;
        while( true )
        { 
            yield return null;

            // periodically check the distance to the player and let the zombie lose track of a far away player
            if( LevelManager.Instance.GetIsInitialized() )
            {
                distDespawnTimer += Time.deltaTime;

                // The distance check runs about every 3 seconds. The timer only advances while the
                // level is initialized.
                if( distDespawnTimer > ( lastDistDespawnCheck + 3f ) )
                {
                    float distToPlayer = Vector3.SqrMagnitude( transform.position - PlayerManager.Instance.GetPlayer().transform.position );
                    // This is a squared distance, so 75 means about 8.66 units. Farther than that,
                    // the NPC drops its target and wanders.
                    if( distToPlayer > 75f )
                    {
                        ai.Target = null;
                        ai.visionState = Ai.VISION_STATE.CanSeeNothing;
                        ai.moveState = Ai.MOVEMENT_STATE.IsWandering;
                    }

                    lastDistDespawnCheck = distDespawnTimer;
                }
            }
        }
    }

    void OnSpawned()
    {
        Init();
    }

    void Init()
    {
        if( !isInitialized )
        {
            // Bonus hit points are a random int from floor(0.35 * days) up to days - 1, because
            // Random.Range excludes its int max. For example, 10 days gives 3 to 9; 0 or 1 day
            // gives 0.
            if( LevelManager.Instance.GetIsInitialized() )
            {
                // add health by days elapsed
                int bonusHitPoints = Random.Range( ( int )( 0.35f * DayAndTimeManager.Instance.GetDaysElapsed() ), DayAndTimeManager.Instance.GetDaysElapsed() );
                srcKillable.hitPoints.Value = srcKillable.hitPoints.Value + bonusHitPoints;
            }

            // Layer 1 is zeroed while hidden. CoBringToLife sets it back to 1.
            animator.SetLayerWeight( 1, 0f );

            animator.SetTrigger( "trReset" );

            // resurrect the npc
            if( !isRunning_CoBringToLife )
            {
                // The reference is kept so WaitingToDestroyKillable can stop this exact routine.
                coBringToLife = CoBringToLife();
                StartCoroutine( coBringToLife );
            }

            // have the NPC periodically check its distance to the player
            StartCoroutine( CoCheckVision() );

            EnemiesManager.Instance.IncrementEnemiesCount();
            isInitialized = true;
        }
    }

    void UnInitialize()
    {
        tag = "Untagged";
        ai.lifeState = Ai.LIFE_STATE.IsDead;
        ai.visionState = Ai.VISION_STATE.CanSeeNothing;
        ai.moveState = Ai.MOVEMENT_STATE.IsIdle;
        ai.attackState = Ai.ATTACK_STATE.CanNotAttack;
        ai.enabled = false;
        collider.enabled = false;
        rigidbody.isKinematic = true;
        flasher.enabled = false;
        isDead = true;
        isInitialized = false;
    }

    // animation trigger hide routines in anims; AI is deactivated until zombie is emerged
    IEnumerator CoBringToLife()
    {
        isRunning_CoBringToLife = true;

        // Poll every 0.1 s while the base layer is still hiding or emerging. Everything stays
        // disabled until then.
        while( animator.GetCurrentAnimatorStateInfo( 0 ).IsName( "Base Layer.HideUnderground" ) || animator.GetCurrentAnimatorStateInfo( 0 ).IsName( "Base Layer.Emerge" ) )
        {
            yield return new WaitForSeconds( 0.1f );
        }

        AudioManager.PlaySound( "femaleLetsMove" );

        // Tag, collider and physics are restored before the AI is enabled and reset.
        tag = defaultTag;
        animator.SetLayerWeight( 1, 1f );
        flasher.enabled = true;
        collider.enabled = true;
        rigidbody.isKinematic = false;
        isDead = false;
        ai.enabled = true;
        ai.lifeState = Ai.LIFE_STATE.IsAlive;
        ai.Ai_Reset();

        // Set after Ai_Reset, so non-hostile NPCs end up without melee after the reset.
        if( !isHostile )
        {
            ai._IsMelee = false;
        }

        isRunning_CoBringToLife = false;
    }

	// KillableListener inherits from IKillableListener and adds empty function implementations so that classes can override only the functions they need.

    // Do something when a killable is about to be destroyed.
    public override void DeathDelayStarted( float delayTime )
    {

    }
	
    // Do something when a killable receives damage.
    public override void TakingDamage( int pointsDamage, Killable enemyHitBy )
    {
        // Hits are ignored while isDead is true, which covers both before emergence and after
        // death.
        if( isDead )
        {
            return;
        }

        // This base function itself does little. It simply updates the gui to show hitpoints are the right amount.
        base.TakingDamage( pointsDamage, enemyHitBy );
        EnemiesManager.Instance.ReportEnemyHit();

        // Pitch is only passed when it differs from 1.
        if( defaultPitch != 1f )
        {
            AudioManager.PlaySound( hitSoundName, defaultPitch );
        }
        else
        {
            AudioManager.PlaySound( hitSoundName );
        }

        AudioManager.PlaySound("wood_01");

        animator.SetTrigger( "trHit" );
    }

    // Do something when a killable is starting to be destroyed. This occurs after the delay if there is one
    public override void WaitingToDestroyKillable( Killable deadKillable )
    {
        // Stop a pending emergence so it cannot re-enable the AI and collider after death.
        if( isRunning_CoBringToLife )
        {
            StopCoroutine( coBringToLife );
            isRunning_CoBringToLife = false;
        }

        if( defaultPitch != 1f )
        {
            AudioManager.PlaySound( deathSoundName, defaultPitch );
        }
        else
        {
            AudioManager.PlaySound( deathSoundName );
        }

        animator.SetLayerWeight( 1, 0f );
        animator.SetBool( "Death1", true );

        // Random.value > 0.62 drops cash on roughly 38% of deaths, one unit above the NPC along
        // its up axis.
        if( cashPrefab != null && Random.value > 0.62f )
        {
            PoolBoss.SpawnInPool(cashPrefab, transform.position + transform.up, transform.rotation );
        }

        // A hostile NPC's death is an enemy kill; a friendly one's is the survivor's.
        if( isHostile )
        {
            EnemiesManager.Instance.IncrementKills();
            EnemiesManager.Instance.DecrementEnemiesCount();
            ObjectivesManager.Instance.OnEnemyKilled();
        }
        else
        {
            ObjectivesManager.Instance.OnVIPKilled();
        }

        // Runs last. It clears isInitialized so the next OnSpawned runs Init again.
        UnInitialize();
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
