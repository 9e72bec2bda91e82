// Plain stand-ins for asset-store packages the scripts only switch on and off or call once:
// the Heyzap ad service (an ad "shows" as a console line), UniRate, BreadcrumbAi's Ai, CFX_SpawnSystem,
// InstantOC's IOCcam, the dungeon generator (RuntimeGeneratorBehaviour), the turret kit (Aimer, Limiter,
// Targeter, TurretShooter), the input and FPS assets (PlayerInput, PlayerInputMobile, Flasher,
// JoystickTouchpad, FPSCounterBasic), and the empty MEC namespace.
using System.Collections.Generic;
using UnityEngine;

// The MEC namespace is imported but none of its types are used; one internal type makes it exist.
namespace MEC { internal static class Timing { } }

public static class HeyzapAds
{
    public const int FLAG_NO_OPTIONS = 0;
    public static void start(string publisherId, int options) { Debug.Log("Ads: started"); }
}
public static class HZVideoAd
{
    static readonly HashSet<string> fetched = new HashSet<string>();
    public static void fetch(string tag) { fetched.Add(tag); }
    public static bool isAvailable(string tag) { return fetched.Contains(tag); }
    public static void show(string tag) { fetched.Remove(tag); Debug.Log("Ad: video (" + tag + ")"); }
}
public static class HZInterstitialAd
{
    public static void show(string tag) { Debug.Log("Ad: interstitial (" + tag + ")"); }
}
public static class HZBannerAd
{
    public const string POSITION_TOP = "top";
    public static void show(string position) { Debug.Log("Ad: banner " + position); }
    public static void hide() { Debug.Log("Ad: banner hidden"); }
}

public class UniRate
{
    public static readonly UniRate Instance = new UniRate();
    public void LogEvent(bool canPromptForRating) { Debug.Log("Rating event"); }
}

namespace BreadcrumbAi
{
    public class Ai : MonoBehaviour
    {
        public enum LIFE_STATE { IsAlive, IsDead }
        public enum VISION_STATE { CanSeeNothing }
        public enum MOVEMENT_STATE { IsIdle, IsWandering }
        public enum ATTACK_STATE { CanNotAttack }
        public Transform Target;
        public LIFE_STATE lifeState;
        public VISION_STATE visionState;
        public MOVEMENT_STATE moveState;
        public ATTACK_STATE attackState;
        public bool _IsMelee = true;
        public void Ai_Reset() { Target = null; visionState = VISION_STATE.CanSeeNothing; moveState = MOVEMENT_STATE.IsIdle; attackState = ATTACK_STATE.CanNotAttack; }
    }
}

public static class CFX_SpawnSystem
{
    public static GameObject GetNextObject(GameObject sourceObj, bool activateObject)
    {
        if (sourceObj == null) return null;
        GameObject go = (GameObject)Object.Instantiate(sourceObj);
        go.SetActive(activateObject);
        return go;
    }
}

public class IOCcam : MonoBehaviour { }

/// <summary>The dungeon generator: GenerateNewMap lays a map and tells its listener (by message) it is done.</summary>
public class RuntimeGeneratorBehaviour : MonoBehaviour
{
    public GameObject callbackTarget;
    public string callbackMessage = "DungeonGenerated";
    /// <summary>Lays out a new dungeon: its Entrance and Exit (made on the first map), then tells the callback target.</summary>
    public void GenerateNewMap()
    {
        foreach (string room in new[] { "Entrance", "Exit" })
        {
            Transform placed = transform.Find(room) ?? new GameObject(room).transform;
            placed.parent = transform;
            placed.localPosition = new Vector3(Random.Range(-50f, 50f), 0, Random.Range(-50f, 50f));
        }
        Debug.Log("Dungeon generated");
        if (callbackTarget != null) callbackTarget.SendMessage(callbackMessage, SendMessageOptions.DontRequireReceiver);
    }
}

public class Aimer : MonoBehaviour { public void Init() { } }
public class Limiter : MonoBehaviour { public void Init() { } }
public class Targeter : MonoBehaviour { public void Init() { } }
public class TurretShooter : MonoBehaviour { public void Init() { } }

public class PlayerInput : MonoBehaviour { }
public class PlayerInputMobile : MonoBehaviour { }
public class Flasher : MonoBehaviour { }
public class JoystickTouchpad : MonoBehaviour { public static JoystickTouchpad instance; }
public class FPSCounterBasic : MonoBehaviour { public static FPSCounterBasic instance; }
