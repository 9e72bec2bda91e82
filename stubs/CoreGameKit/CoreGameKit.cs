// Stand-in for the Core GameKit package: Killable (hit points, damage, death), KillableListener,
// PoolBoss (pooled spawning), TriggeredSpawner, wave pools, LevelSettings and world variables.
// Small working replacement written from the game's calls; no physics: damage arrives through
// Killable.TakeDamage, which the host calls for a projectile's hit.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class KillerInt
{
    int value;
    public KillerInt(int v) { value = v; }
    public int Value { get { return value; } set { this.value = value; } }
}

public class WorldVariableModifier { }

public class WorldVariable
{
    public int CurrentIntValue;
}

public static class WorldVariableTracker
{
    static readonly Dictionary<string, WorldVariable> variables = new Dictionary<string, WorldVariable>();
    /// <summary>A world variable by name; the game's ("Days") exist from the start.</summary>
    public static WorldVariable GetWorldVariable(string name)
    {
        WorldVariable v;
        if (!variables.TryGetValue(name, out v)) variables[name] = v = new WorldVariable();
        return v;
    }
}

public class Killable : MonoBehaviour
{
    public KillerInt hitPoints = new KillerInt(1);
    public KillerInt maxHitPoints = new KillerInt(100);
    public KillerInt atckPoints = new KillerInt(1);
    public bool isInvincible;
    /// <summary>Whether a dead Killable despawns (the player and gates stay).</summary>
    public bool despawnOnDeath = true;
    public Transform deathPrefab;
    public KillableListener listener;
    int currentHitPoints;
    bool isDead;

    void Awake() { currentHitPoints = hitPoints.Value; }
    void OnSpawned() { currentHitPoints = hitPoints.Value; isDead = false; }

    public int CurrentHitPoints
    {
        get { return currentHitPoints; }
        set { currentHitPoints = value; if (value > 0) isDead = false; }
    }

    public void AddHitPoints(int pointsToAdd)
    {
        currentHitPoints = Mathf.Min(currentHitPoints + pointsToAdd, maxHitPoints.Value);
        if (currentHitPoints > 0) isDead = false;
    }

    /// <summary>A hit: lowered by the listener's armour reduction, then the listener is told; death at zero.</summary>
    public void TakeDamage(int damagePoints, Killable enemy = null)
    {
        if (isInvincible || isDead || !gameObject.activeInHierarchy) return;
        if (listener != null) damagePoints = Mathf.Max(0, damagePoints - listener.DetermineArmorDamageReduction());
        currentHitPoints = Mathf.Max(0, currentHitPoints - damagePoints);
        if (listener != null) listener.TakingDamage(damagePoints, enemy);
        // The game's scripts on the object hear of it by message: Hit, and ProcessKilled at death.
        gameObject.SendMessage("Hit", SendMessageOptions.DontRequireReceiver);
        if (currentHitPoints <= 0) DestroyKillable();
    }

    public void DestroyKillable()
    {
        if (isDead) return;
        isDead = true;
        if (listener != null) listener.WaitingToDestroyKillable(this);
        gameObject.SendMessage("ProcessKilled", SendMessageOptions.DontRequireReceiver);
        if (deathPrefab != null)
        {
            Transform spawned = PoolBoss.SpawnInPool(deathPrefab, transform.position, transform.rotation);
            if (listener != null) listener.DeathPrefabSpawned(spawned);
        }
        if (listener != null)
        {
            listener.ModifyingDeathWorldVariables(new List<WorldVariableModifier>());
            listener.DestroyingKillable(this);
        }
        if (despawnOnDeath)
        {
            if (listener != null) listener.Despawning(TriggeredSpawner.EventType.Despawned);
            PoolBoss.Despawn(transform);
        }
    }
}

/// <summary>Callbacks of a Killable on the same object; empty so subclasses override what they need.</summary>
public class KillableListener : MonoBehaviour
{
    protected Killable srcKillable;
    protected string sourceKillableName;

    protected virtual void Awake()
    {
        srcKillable = GetComponent<Killable>();
        sourceKillableName = name;
        if (srcKillable != null) srcKillable.listener = this;
    }

    public virtual int DetermineArmorDamageReduction() { return 0; }
    public virtual void TakingDamage(int pointsDamage, Killable enemyHitBy) { }
    public virtual void DamagePrefabSpawned(Transform damagePrefab) { }
    public virtual void DamagePrefabFailedToSpawn(Transform damagePrefab) { }
    public virtual void DeathPrefabSpawned(Transform deathPrefab) { }
    public virtual void DeathPrefabFailedToSpawn(Transform deathPrefab) { }
    public virtual void ModifyingDeathWorldVariables(List<WorldVariableModifier> variableModifiers) { }
    public virtual void DeathDelayStarted(float delayTime) { }
    public virtual void Despawning(TriggeredSpawner.EventType eType) { }
    public virtual void DestroyingKillable(Killable deadKillable) { }
    public virtual void WaitingToDestroyKillable(Killable deadKillable) { }
}

/// <summary>Pools clones of prefabs: spawning reuses an inactive clone or makes one, activates it and sends OnSpawned.</summary>
public static class PoolBoss
{
    static readonly Dictionary<Transform, List<Transform>> pools = new Dictionary<Transform, List<Transform>>();

    public static Transform SpawnInPool(Transform prefab, Vector3 position, Quaternion rotation)
    {
        if (prefab == null) return null;
        List<Transform> pool;
        if (!pools.TryGetValue(prefab, out pool)) pools[prefab] = pool = new List<Transform>();
        pool.RemoveAll(t => t == null);
        Transform item = pool.FirstOrDefault(t => !t.gameObject.activeSelf);
        if (item == null)
        {
            bool wasActive = prefab.gameObject.activeSelf;
            prefab.gameObject.SetActive(false);
            item = ((GameObject)Object.Instantiate(prefab.gameObject)).transform;
            prefab.gameObject.SetActive(wasActive);
            item.name = prefab.name;
            pool.Add(item);
        }
        item.position = position;
        item.rotation = rotation;
        item.gameObject.SetActive(true);
        item.gameObject.SendMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
        return item;
    }

    public static void Despawn(Transform item)
    {
        if (item == null || !item.gameObject.activeSelf) return;
        item.gameObject.SendMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
        item.gameObject.SetActive(false);
        LevelSettings.spawnedItemsRemaining.Remove(item);
    }

    public static void Clear() { pools.Clear(); }
}

public class TriggeredSpawnerListener : MonoBehaviour
{
    public virtual void ItemSpawned(TriggeredSpawner.EventType eType, Transform spawnedTrans) { }
}

/// <summary>Spawns its items through PoolBoss when its code-triggered event is activated, or when the player enters its trigger.</summary>
public class TriggeredSpawner : MonoBehaviour
{
    public enum EventType { CodeTriggered1, Despawned, OnTriggerEnter }
    public List<Transform> itemsToSpawn = new List<Transform>();
    public int quantity = 1;
    public TriggeredSpawnerListener listener;

    public void ActivateCodeTriggeredEvent1() { Spawn(EventType.CodeTriggered1); }

    void OnTriggerEnter(Collider other)
    {
        if (other != null && other.CompareTag("Player")) Spawn(EventType.OnTriggerEnter);
    }

    void Spawn(EventType eType)
    {
        for (int i = 0; i < quantity; i++)
            foreach (Transform prefab in itemsToSpawn)
            {
                Vector3 offset = new Vector3(Random.Range(-3f, 3f), 0, Random.Range(-3f, 3f));
                Transform t = PoolBoss.SpawnInPool(prefab, transform.position + offset, transform.rotation);
                LevelSettings.spawnedItemsRemaining.Add(t);
                if (listener != null) listener.ItemSpawned(eType, t);
            }
    }
}

public class WaveSpecifics { }

public class WaveSyncroSpawnerListener : MonoBehaviour
{
    public virtual void ItemFailedToSpawn(Transform failedPrefabTrans) { }
    public virtual void ItemSpawned(Transform spawnedTrans) { }
    public virtual void WaveFinishedSpawning(WaveSpecifics spec) { }
    public virtual void WaveStart(WaveSpecifics spec) { }
    public virtual void EliminationWaveCompleted(WaveSpecifics spec) { }
    public virtual void WaveRepeat(WaveSpecifics spec) { }
}

/// <summary>Pools of prefabs for waves; PoolBoss makes items on demand, so filling has nothing to do.</summary>
public class WavePrefabPool : MonoBehaviour
{
    public void FillPool() { }
}

public class WavePrefabPoolGroup : MonoBehaviour
{
    public void Init()
    {
        foreach (WavePrefabPool pool in GetComponentsInChildren<WavePrefabPool>(true)) pool.FillPool();
    }
}

/// <summary>Level-wide spawner state: the wave pause and the items spawned so far.</summary>
public class LevelSettings : MonoBehaviour
{
    public static readonly List<Transform> spawnedItemsRemaining = new List<Transform>();
    public static bool WavesArePaused { get; private set; }
    public static void PauseWave() { WavesArePaused = true; Debug.Log("Waves paused"); }
    public static void UnpauseWave() { WavesArePaused = false; Debug.Log("Waves unpaused"); }
    public void Init() { spawnedItemsRemaining.Clear(); }
}
