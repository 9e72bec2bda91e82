// The older NGUI mission game's screens: the mission board, the briefing, the debrief, the store and
// the loadout (inventory). No code loads the board, briefing, store or loadout: `load NAME` opens them.
using System.Linq;
using UnityEngine;
using ValvoVia;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Names the scene the SceneLoader should go to next, e.g. Loading("Scene") sets
        /// levelToLoadName to "Scene".
        /// </summary>
        static void Loading(string next)
        {
            Add<SceneLoader>("SceneLoader").levelToLoadName = next;
        }

        /// <summary>What the mission screens read of the player: stats and the current mission.</summary>
        static void MissionGameBasics()
        {
            // PlayerStats is created and wired into the PlayerManager in one statement, so the
            // manager never holds a null stats reference.
            Add<PlayerManager>("PlayerManager").playerStats = Add<PlayerStats>("PlayerStats");
            Add<MissionManager>("MissionManager");
            Add<AudioManager>("AudioManager");
        }

        /// <summary>
        /// Builds the mission board on top of MissionGameBasics: the message labels, an Accept
        /// button, and five selectable missions.
        /// </summary>
        static void MissionBoard()
        {
            MissionGameBasics();
            MissionGUIManager board = Add<MissionGUIManager>("MissionGUIManager");
            // Both labels start with the same text; the fake one is a separate object under the
            // same board.
            board.labelMessage = NLabel("LabelMessage", board.transform, "Not enough reputation");
            board.fakeLabelMessage = NLabel("FakeLabelMessage", board.transform, "Not enough reputation");
            board.acceptButton = Add<UIButton>("AcceptButton", board.transform);
            NLabel("Label", board.acceptButton.transform, "Accept");
            // Range(1, 5) yields 1..5, giving Mission1..Mission5. Only Mission1 has i == 1 and is
            // marked as the newbie mission. Each mission gets a "dim" sprite child and a
            // MissionSelector, and the list keeps that order.
            board.missionGameObjectList = Enumerable.Range(1, 5).Select(i =>
            {
                Mission mission = Add<Mission>("Mission" + i);
                mission.isNewbieMission = i == 1;
                Add<UISprite>("Dim", mission.transform).spriteName = "dim";
                mission.gameObject.AddComponent<MissionSelector>();
                return mission.gameObject;
            }).ToArray();
        }

        /// <summary>
        /// Adds a UILabel under parent and sets its text; used for every NGUI label in these
        /// screens.
        /// </summary>
        static UILabel NLabel(string name, Transform parent, string text)
        {
            UILabel label = Add<UILabel>(name, parent);
            label.text = text;
            return label;
        }

        /// <summary>
        /// The briefing needs only the shared player and mission managers plus a MissionLoader.
        /// </summary>
        static void MissionBriefing()
        {
            MissionGameBasics();
            Add<MissionLoader>("MissionLoader");
        }

        static void MissionDebriefScreen()
        {
            MissionGameBasics();
            // The debrief gets one label for success and one for failure, both under its own
            // object.
            MissionDebrief debrief = Add<MissionDebrief>("MissionDebrief");
            debrief.labelSuccess = NLabel("LabelSuccess", debrief.transform, "MISSION SUCCESS");
            debrief.labelFailure = NLabel("LabelFailure", debrief.transform, "MISSION FAILED");
        }

        /// <summary>
        /// Builds the store with an inventory-init flag, an Exit label, and a shop of four ammo
        /// products.
        /// </summary>
        static void StoreScreen()
        {
            Add<ArsenalManager>("ArsenalManager");
            Add<DebugManager>("DebugManager");
            StoreManager store = Add<StoreManager>("StoreManager");
            // isInitInvManager is set before the shop rows exist, on the StoreManager itself.
            store.isInitInvManager = true;
            store.exitButtonLabel = NLabel("ExitLabel", store.transform, "Exit");
            GameObject shop = Obj("Shop");
            shop.AddComponent<SIS.ShopManager>();
            // Each ammo name is registered as a consumable virtual product at 40 "cash" under
            // "Supplies". It gets a row whose productId matches, so the row and the product refer
            // to the same id.
            foreach (string ammo in new[] { "9x19mm", "5.56x45mm", "7.62x39mm", "308" })
            {
                SIS.IAPManager.AddProduct("Supplies", ammo, SIS.IAPType.consumableVirtual, "cash", 40);
                SIS.IAPItem row = Add<SIS.IAPItem>("Row" + ammo, shop.transform);
                row.productId = ammo;
                row.title = Label("Title", row.transform, ammo);
                row.buyButton = Obj("BuyButton", row.transform);
            }
            // Funds shows the "cash" currency through a UnityEngine.UI Text added to its own
            // object.
            UpdateFunds funds = Add<UpdateFunds>("Funds", shop.transform);
            funds.currency = "cash";
            funds.label = funds.gameObject.AddComponent<UnityEngine.UI.Text>();
        }

        /// <summary>
        /// The loadout: storage holding one item per carried product, the six equipment slots, and
        /// the weapons shown in hand (Equippables) with an attachment point per weapon slot.
        /// </summary>
        static void Loadout()
        {
            GameObject ui = Obj("UIRoot");
            InvDatabase database = ui.AddComponent<InvDatabase>();
            // One entry per equipment slot: product id, numeric item id, and the slot it fits. For
            // example, ("M9", 1200, Sidearm).
            var items = new (string id, int itemId, InvBaseItem.Slot slot)[]
            {
                ("AK47", 2100, InvBaseItem.Slot.WeaponPrimary), ("M4", 2500, InvBaseItem.Slot.WeaponSecondary),
                ("M9", 1200, InvBaseItem.Slot.Sidearm), ("Machete", 8888, InvBaseItem.Slot.Melee),
                ("FULLFACE", 10100, InvBaseItem.Slot.Head), ("KEVLAR", 10000, InvBaseItem.Slot.Torso),
            };
            UIItemStorage storage = Add<UIItemStorage>("Storage", ui.transform);
            Transform hand = Obj("Hand", ui.transform).transform;
            Transform models = Obj("Models", ui.transform).transform;
            // Each item is registered once in the database and placed once in storage with the
            // same itemId. It also gets an Equippable under Hand carrying both ids; its attachment
            // model goes under Models.
            foreach (var i in items)
            {
                InvBaseItem baseItem = new InvBaseItem { itemId = i.itemId, name = i.id, slot = i.slot, attachment = Obj(i.id + "Model", models) };
                database.items.Add(baseItem);
                storage.items.Add(new InvGameItem(i.itemId, baseItem));
                Equippable equippable = Add<Equippable>(i.id, hand);
                equippable.itemId = i.itemId;
                equippable.productId = i.id;
            }
            // Four storage slots, numbered 0 to 3, all bound to the same storage.
            for (int n = 0; n < 4; n++)
            {
                UIStorageSlot slot = Add<UIStorageSlot>("StorageSlot" + n, storage.transform);
                slot.storage = storage;
                slot.storageSlotId = n;
            }
            GameObject character = Obj("Character", ui.transform);
            InvEquipment equipment = character.AddComponent<InvEquipment>();
            EquipItems equipItems = character.AddComponent<EquipItems>();
            // Every InvBaseItem.Slot value gets a UI slot (tagged "EquipmentSlot", with a
            // BoxCollider) and a matching attachment point on the character, so both sets follow
            // the enum.
            foreach (InvBaseItem.Slot s in System.Enum.GetValues(typeof(InvBaseItem.Slot)))
            {
                UIEquipmentSlot slot = Add<UIEquipmentSlot>("Slot" + s, ui.transform);
                slot.equipment = equipment;
                slot.slot = s;
                slot.tag = "EquipmentSlot";
                slot.gameObject.AddComponent<BoxCollider>();
                InvAttachmentPoint point = Add<InvAttachmentPoint>("Attach" + s, character.transform);
                point.slot = s;
            }
            Add<EquipRandomItem>("EquipRandomItem", ui.transform).equipment = equipment;
            Add<UICursor>("Cursor", ui.transform);
            EquipManager manager = Add<EquipManager>("EquipManager", ui.transform);
            manager.equipment = equipment;
            manager.equipItems = equipItems;
            // Hand and its Equippables move under the EquipManager only after they are all
            // created.
            hand.SetParent(manager.transform);
            manager.labelMessage = NLabel("Message", ui.transform, "");
            // Models is switched off, so the attachment models exist but stay inactive.
            models.gameObject.SetActive(false);
        }
    }
}
