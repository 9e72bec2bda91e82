// Stand-in for the NGUI package: the widgets (UILabel, UISprite, UIButton), UICamera's touch state,
// NGUITools, and the inventory example classes (InvBaseItem, InvGameItem, InvDatabase, InvEquipment,
// UIItemSlot, UIItemStorage, UICursor) with the members the game's scripts call. Nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
}
public class UILabel : UIWidget
{
    public string text = "";
}
public class UISprite : UIWidget
{
    public string spriteName;
}
public class UIButton : MonoBehaviour { }

public class UICamera : MonoBehaviour
{
    public enum ClickNotification { Always, BasedOnDelta }
    public class MouseOrTouch { public ClickNotification clickNotification = ClickNotification.Always; }
    public static MouseOrTouch currentTouch = new MouseOrTouch();
    /// <summary>What the last press hit: with no physics here, nothing, so a release lands outside every slot.</summary>
    public static RaycastHit lastHit;
}

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }
    /// <summary>Inclusive at both ends, as NGUI's.</summary>
    public static int RandomRange(int min, int max) { return min >= max ? min : Random.Range(min, max + 1); }
    public static AudioSource PlaySound(AudioClip clip) { if (clip != null) Debug.Log("Sound: " + clip.name); return null; }
}

public class InvBaseItem
{
    /// <summary>The equipment slots, in the order the loadout saves them.</summary>
    public enum Slot { WeaponPrimary, WeaponSecondary, Sidearm, Melee, Head, Torso }
    public int itemId;
    public string name;
    public Slot slot;
    public int minItemLevel, maxItemLevel;
    public GameObject attachment;
}

public class InvGameItem
{
    /// <summary>The game casts a random int to it; its names are not used.</summary>
    public enum Quality { }
    readonly InvBaseItem mBaseItem;
    public Quality quality;
    public int itemLevel;
    public InvGameItem(int id, InvBaseItem bi) { mBaseItem = bi; }
    public InvBaseItem baseItem { get { return mBaseItem; } }
}

public class InvDatabase : MonoBehaviour
{
    public static readonly List<InvDatabase> list = new List<InvDatabase>();
    public List<InvBaseItem> items = new List<InvBaseItem>();
    void OnEnable() { if (!list.Contains(this)) list.Add(this); }
    void OnDisable() { list.Remove(this); }
}

/// <summary>Items equipped by slot; equipping shows the item's attachment at the slot's attachment points.</summary>
public class InvEquipment : MonoBehaviour
{
    readonly Dictionary<InvBaseItem.Slot, InvGameItem> mItems = new Dictionary<InvBaseItem.Slot, InvGameItem>();

    public InvGameItem Equip(InvGameItem item)
    {
        if (item == null || item.baseItem == null) return item;
        return Replace(item.baseItem.slot, item);
    }
    public InvGameItem Equip(InvBaseItem.Slot slot, InvBaseItem baseItem)
    {
        if (baseItem == null) return null;
        return Replace(slot, new InvGameItem(baseItem.itemId, baseItem));
    }
    public InvGameItem GetItem(InvBaseItem.Slot slot)
    {
        InvGameItem item;
        return mItems.TryGetValue(slot, out item) ? item : null;
    }
    /// <summary>Puts the item in the slot and hands back the one it held; an item of another slot's type is handed back.</summary>
    public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
    {
        if (item != null && item.baseItem != null && item.baseItem.slot != slot) return item;
        InvGameItem prev = GetItem(slot);
        if (item == null) mItems.Remove(slot); else mItems[slot] = item;
        GameObject prefab = item == null || item.baseItem == null ? null : item.baseItem.attachment;
        // The attachment points are the game's: reached by their field and method names, as a message would.
        foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>())
        {
            System.Reflection.FieldInfo f = mb.GetType().GetField("slot");
            System.Reflection.MethodInfo attach = mb.GetType().GetMethod("Attach", new[] { typeof(GameObject) });
            if (f != null && attach != null && f.FieldType == typeof(InvBaseItem.Slot) && (InvBaseItem.Slot)f.GetValue(mb) == slot)
                attach.Invoke(mb, new object[] { prefab });
        }
        return prev;
    }
}

public class UICursor : MonoBehaviour
{
    public static UICursor instance;
    void Awake() { instance = this; }
}

/// <summary>A slot showing one item; pressing, dragging and dropping move items between slots.</summary>
public abstract class UIItemSlot : MonoBehaviour
{
    public AudioClip grabSound;
    protected InvGameItem mItem;
    protected static InvGameItem mDraggedItem;

    protected abstract InvGameItem GetObservedItem();
    protected abstract InvGameItem Replace(InvGameItem item);

    protected virtual void Update() { mItem = GetObservedItem(); }

    protected virtual void OnPress(bool isPressed) { }

    protected virtual void OnDrag(Vector2 delta)
    {
        if (mDraggedItem == null && mItem != null)
        {
            mDraggedItem = Replace(null);
            NGUITools.PlaySound(grabSound);
            UpdateCursor();
        }
    }

    protected void OnDrop(GameObject go)
    {
        mDraggedItem = Replace(mDraggedItem);
        mItem = GetObservedItem();
        UpdateCursor();
    }

    /// <summary>Would show the dragged item at the cursor; nothing is drawn here.</summary>
    protected void UpdateCursor() { }
}

/// <summary>The storage grid: items by slot index, looked up and plucked by product id (the base item's name).</summary>
public class UIItemStorage : MonoBehaviour
{
    public static UIItemStorage instance;
    public int maxItemCount = 16;
    public List<InvGameItem> items = new List<InvGameItem>();

    void Awake() { instance = this; }

    public InvGameItem GetItem(int slot) { return slot < items.Count ? items[slot] : null; }
    public InvGameItem Replace(int slot, InvGameItem item)
    {
        if (slot >= maxItemCount) return item;
        while (items.Count <= slot) items.Add(null);
        InvGameItem prev = items[slot];
        items[slot] = item;
        return prev;
    }
    public InvBaseItem GetFirstAvailableBaseItemByProdId(string prodId)
    {
        InvGameItem found = items.FirstOrDefault(i => i != null && i.baseItem != null && i.baseItem.name == prodId);
        return found == null ? null : found.baseItem;
    }
    /// <summary>Takes the first stored item of that base item out of storage.</summary>
    public void Pluck(InvBaseItem baseItem)
    {
        int index = items.FindIndex(i => i != null && i.baseItem == baseItem);
        if (index >= 0) items[index] = null;
    }
    /// <summary>Puts an item back in the first free slot.</summary>
    public void ReturnToInventory(InvGameItem item)
    {
        int index = items.IndexOf(null);
        if (index >= 0) items[index] = item;
        else if (items.Count < maxItemCount) items.Add(item);
    }
    /// <summary>Redraws the grid; nothing is drawn here.</summary>
    public void Refresh() { }
}
