// The world scene ("Scene", and the mission terrains that use the same builder): LevelManager with
// its five levels, the player rig, the managers LevelManager.Init calls, the UI and the exits.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ValvoVia;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The order is relied on by index: levels[0] is Badlands, [1] City, [2] Coast, [3]
        /// Underground and [4] Mission. EspionageSite and SabotageSite also read levels[4].
        /// </summary>
        static readonly string[] Levels = { "Badlands", "City", "Coast", "Underground", "Mission" };

        /// <summary>
        /// Call order matters. The manager loop must come before PlayerRig, which reuses the
        /// PlayerManager, and before Quests, which finds the QuestManager. PlayerRig must come
        /// before UI, which finds "PlayerRig", and before the Coast DeathTrigger, which finds
        /// "Player". UI must come before Store, which finds "Canvas".
        /// </summary>
        static void World()
        {
            Transform managers = Obj("Managers").transform;
            LevelManager levelManager = Add<LevelManager>("LevelManager", managers);
            // Each manager type gets its own GameObject, named after the type, under Managers.
            // Store later finds "StockpileManager" by that name.
            foreach (System.Type t in new[] { typeof(AudioManager), typeof(MusicManager), typeof(ArsenalManager), typeof(PlayerManager),
                typeof(DayAndTimeManager), typeof(LoadoutManager), typeof(ArmorManager),
                typeof(EnemiesManager), typeof(QuestManager), typeof(MissionTimer), typeof(StockpileManager), typeof(ObjectivesManager) })
                Obj(t.Name, managers).AddComponent(t);
            levelManager.levelSettings = Add<LevelSettings>("LevelSettings", managers);
            levelManager.wavePrefabPoolGroup = Add<WavePrefabPoolGroup>("WavePrefabPoolGroup", managers);
            levelManager.wavePrefabPool = Add<WavePrefabPool>("WavePrefabPool", levelManager.wavePrefabPoolGroup.transform);
            levelManager.runtimeDungeonGenerator = Add<RuntimeGeneratorBehaviour>("DungeonGenerator", managers);
            // The dungeon generator's callbacks go to the GameObject that holds the LevelManager.
            levelManager.runtimeDungeonGenerator.callbackTarget = levelManager.gameObject;
            MissionManager missions = Add<MissionManager>("MissionManager", managers);
            // Four missions, one per type, all on Village terrain. Their text is built from the
            // enum name, e.g. "Elimination mission" and "Survivors need help: Elimination.".
            missions.missionGameObjectList = new[] { MissionType.Elimination, MissionType.Defense, MissionType.Assassination, MissionType.HostageRescue }.Select(type =>
            {
                ZombieMission mission = Add<ZombieMission>("ZombieMission" + type, missions.transform);
                mission.zombieMissionType = type;
                mission.zombieMissionTitle = type + " mission";
                mission.zombieMissionDescription = "Survivors need help: " + type + ".";
                mission.zombieTerrainType = TerrainType.Village;
                return mission.gameObject;
            }).ToArray();
            // Positions come from the name length times 3, at z = 10. "PlayerSpawnBadlands" has 19
            // characters, giving x = 57; City gives 45, Coast 48 and Underground 66, so no two
            // spawns coincide.
            foreach (string spawn in new[] { "PlayerSpawnBadlands", "PlayerSpawnCity", "PlayerSpawnCoast", "PlayerSpawnUnderground" })
                Obj(spawn).transform.position = new Vector3(spawn.Length * 3, 0, 10);

            PlayerRig();
            UI();
            // Attack looks this collider up by the name "Ground" to fake a projectile's impact.
            Obj("Ground").AddComponent<BoxCollider>();
            // StockpileManager is found by child name under Managers, so the loop's naming must
            // stay as it is.
            Store(managers.Find("StockpileManager").GetComponent<StockpileManager>());

            List<Exit> exits = new List<Exit>();
            // Each level is a root object named from Levels, in the same order, so the indexes
            // below match the names.
            levelManager.levels = Levels.Select(name => Obj(name)).ToArray();
            Transform badlands = levelManager.levels[0].transform;
            // BadlandsProps later finds this BaseManager through GetComponentsInChildren on
            // badlands.
            Add<BaseManager>("BaseManager", badlands).gameObject.AddComponent<BoxCollider>().isTrigger = true;
            GameObject roof = Obj("Roof", badlands);
            // The roof is tagged "Roof" and given a renderer and a trigger collider.
            roof.tag = "Roof";
            roof.AddComponent<MeshRenderer>();
            roof.AddComponent<BoxCollider>().isTrigger = true;
            Prop<VerticalTrigger>("Ramp", badlands);
            // Badlands has exits to the other three levels. City, Coast and Underground each get
            // one exit back, so exits holds six entries.
            foreach (string to in new[] { "City", "Coast", "Underground" }) exits.Add(ExitTo(to, badlands));
            Transform city = levelManager.levels[1].transform;
            CityLevel(city);
            GameObject interior = Obj("HouseInterior", city);
            // The interior starts inactive. The entrance trigger is given it in gameObjects for
            // turning on, and the exit trigger for turning off.
            interior.SetActive(false);
            Prop<TriggerGameObjectsOn>("HouseEntrance", city).gameObjects = new[] { interior };
            Prop<TriggerGameObjectsOff>("HouseExit", city).gameObjects = new[] { interior };
            exits.Add(ExitTo("Badlands", city));
            Transform coast = levelManager.levels[2].transform;
            Add<OceanManager>("Ocean", coast).gameObject.AddComponent<BoxCollider>().isTrigger = true;
            // The DeathTrigger holds the player's PlayMakerFSM; PlayerRig binds that FSM's "toDie"
            // event.
            Prop<DeathTrigger>("DeepWater", coast).playerFsm = GameObject.Find("Player").GetComponent<PlayMakerFSM>();
            exits.Add(ExitTo("Badlands", coast));
            exits.Add(ExitTo("Badlands", levelManager.levels[3].transform));
            // The Mission level gets no exit; it is built separately below.
            levelManager.exits = exits.ToArray();
            MissionLevel(levelManager.levels[4].transform);
            BadlandsProps(badlands, levelManager);
            // The scene is saved with its levels off; LevelManager turns on the one it opens.
            foreach (GameObject level in levelManager.levels) level.SetActive(false);
        }

        /// <summary>
        /// Adds the component and gives its object a trigger BoxCollider. Nearly every interactable
        /// in the world is made this way.
        /// </summary>
        static T Prop<T>(string name, Transform parent) where T : Component
        {
            T prop = Add<T>(name, parent);
            prop.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            return prop;
        }

        /// <summary>The base (its equipment, gates and door) and the props around it.</summary>
        static void BadlandsProps(Transform badlands, LevelManager levelManager)
        {
            // Passing true includes inactive objects; [0] is the single BaseManager World placed
            // on Badlands.
            BaseManager baseManager = badlands.GetComponentsInChildren<BaseManager>(true)[0];
            Transform props = Obj("Props", badlands).transform;
            SearchableItem crate = Prop<SearchableItem>("SupplyCrate", props);
            crate.itemName = "Supply crate";
            // The crate is flagged as every kind of container, with a default amount of 5.
            crate.isWaterContainer = crate.isFoodContainer = crate.isCashContainer = crate.isBatteriesContainer = crate.isAmmoContainer = true;
            crate.defaultAmount = 5;
            WaterBarrel barrel = Prop<WaterBarrel>("WaterBarrel", props);
            FoodCrate food = Prop<FoodCrate>("FoodCrate", props);
            Turret turret = Prop<Turret>("Turret", props);
            Generator generator = Prop<Generator>("Generator", props);
            // The generator's powered device is the turret's GameObject.
            generator.poweredDevice = turret.gameObject;
            Gate gate = Prop<Gate>("Gate", props);
            gate.gateName = "GateMain";
            gate.gateObject = Obj("GateModel", gate.transform);
            gate.brokenGateObject = Obj("GateBroken", gate.transform);
            // The gate's wood has 100 hit points and sits under the intact gate model. Its
            // listener points back at the gate.
            gate.killable = WoodKillable("GateWood", gate.gateObject.transform, 100);
            gate.killable.gameObject.AddComponent<WoodKillableListener>().gate = gate;
            BreakableDoor door = Prop<BreakableDoor>("Door", props);
            door.killable = WoodKillable("DoorWood", door.transform, 100);
            EquipmentStash stash = Prop<EquipmentStash>("EquipmentStash", props);
            Radio radio = Prop<Radio>("Radio", props);
            Prop<CashPickup>("CashPickup", props);
            Prop<WoodPickup>("WoodPickup", props);
            // Eight pieces of base equipment. The crate is not among them; it goes only into
            // levelManager.props.
            baseManager.baseEquipment = new Item[] { barrel, food, turret, generator, gate, door, stash, radio };
            baseManager.waypoints = new[] { Obj("Waypoint", badlands) };
            baseManager.baseGates = new[] { gate };
            levelManager.props = new Item[] { crate };
            // Zombie returns an inactive object. This one is turned on, while the mission zombies
            // stay inactive as spawn templates.
            Zombie("Zombie", props).gameObject.SetActive(true);
            Quests(props);
            ForestManager forest = Add<ForestManager>("Forest", badlands);
            // Three trees, each a Killable with an inactive Log as deathPrefab and despawnOnDeath
            // false. Each has a Rigidbody and a listener holding a log spawn point child. All
            // trees start inactive.
            forest.trees = Enumerable.Range(0, 3).Select(i =>
            {
                GameObject tree = Obj("Tree" + i, forest.transform);
                tree.AddComponent<Killable>().deathPrefab = Obj("Log", forest.transform).transform;
                tree.GetComponent<Killable>().deathPrefab.gameObject.SetActive(false);
                tree.GetComponent<Killable>().despawnOnDeath = false;
                tree.AddComponent<Rigidbody>();
                TreeKillableListener listener = tree.AddComponent<TreeKillableListener>();
                listener.treeObject = tree;
                listener.logSpawnPoint = Obj("LogSpawnPoint", tree.transform).transform;
                tree.SetActive(false);
                return tree;
            }).ToArray();
        }

        /// <summary>
        /// Fills the shared quest item fields from the name. "Lockbox" gives itemName "Lockbox",
        /// mapName "Badlands" and the examine message "You find a lockbox".
        /// </summary>
        static T QuestPart<T>(string name, Transform parent) where T : QuestItem
        {
            T item = Prop<T>(name, parent);
            item.itemName = name;
            item.mapName = "Badlands";
            item.examineMessage = "You find a " + name.ToLower();
            return item;
        }

        /// <summary>A quest that starts only through its item trigger (a manual system trigger).</summary>
        static Quest NewQuest(string id, Transform manager, string friendlyName, string description, string solved)
        {
            // The quest's id also names its GameObject. Its only system trigger is a ManualTrigger
            // on the quest's own object.
            Quest quest = Add<Quest>(id, manager);
            quest.questIdentifier = id;
            quest.questFriendlyName = friendlyName;
            quest.questDescription = description;
            quest.solvedDescription = solved;
            quest.systemTriggers = new Trigger[] { quest.gameObject.AddComponent<ManualTrigger>() };
            return quest;
        }

        /// <summary>
        /// The reward is added to the quest's GameObject, and its name is the type name, e.g.
        /// "CashReward".
        /// </summary>
        static T Reward<T>(Quest quest) where T : QuestReward
        {
            T reward = quest.gameObject.AddComponent<T>();
            reward.rewardName = typeof(T).Name;
            return reward;
        }

        /// <summary>
        /// Two quests under QuestManager. Supplies: started by examining a notebook (a day trigger),
        /// a key (driver) reveals a lockbox (container) that solves it; cash and rifle rewards.
        /// Radio: started by a manual once Supplies is done (a quest trigger), solved by picking up
        /// radio parts; ammo and sidearm rewards. Neither starts on its own (manual system triggers).
        /// </summary>
        static void Quests(Transform props)
        {
            // Takes the first QuestManager in the scene, the one World's manager loop created;
            // with none, indexing [0] throws.
            Transform manager = Object.FindObjectsOfType<QuestManager>()[0].transform;
            Quest supplies = NewQuest("QuestSupplies", manager, "Hidden supplies", "Find the lockbox the notebook mentions", "You found the hidden supplies");
            QuestItemTrigger notebook = QuestPart<QuestItemTrigger>("Notebook", props);
            notebook.questTriggerMessage = "The notebook mentions a lockbox near the base";
            // The notebook's trigger is a DayTrigger on the notebook itself.
            notebook.triggerTrigger = notebook.gameObject.AddComponent<DayTrigger>();
            supplies.manualTriggers = new[] { notebook };
            QuestItem key = QuestPart<QuestItem>("Key", props);
            key.isQuestDriver = true;
            key.questDriverMessage = "A small key. It must open something";
            QuestItem lockbox = QuestPart<QuestItem>("Lockbox", props);
            lockbox.isContainsQuest = true;
            lockbox.isSolveByReceive = true;
            lockbox.isCashContainer = true;
            lockbox.defaultAmount = 20;
            // Only the key is listed in questItems; the lockbox is reached through the key's
            // drivenQuestItems.
            key.drivenQuestItems = new[] { lockbox };
            supplies.questItems = new[] { key };
            // The rewards are read back by index below, so the order in this array (cash, then
            // rifle) must match the casts.
            supplies.questRewards = new QuestReward[] { Reward<CashReward>(supplies), Reward<RifleReward>(supplies) };
            ((CashReward)supplies.questRewards[0]).cashAmount = 100;
            RifleReward rifle = (RifleReward)supplies.questRewards[1];
            // The rifle reward gives AK47, with M4 as the backup and 250 cash as the backup
            // amount.
            rifle.weaponProdId = "AK47";
            rifle.backupProdId = "M4";
            rifle.backupCashAmount = 250;

            Quest radio = NewQuest("QuestRadio", manager, "Lost radio", "Find the parts of the radio", "The radio works again");
            QuestItemTrigger manual = QuestPart<QuestItemTrigger>("RadioManual", props);
            manual.questTriggerMessage = "The manual lists the missing radio parts";
            QuestTrigger afterSupplies = manual.gameObject.AddComponent<QuestTrigger>();
            // This identifier must equal the id given to NewQuest for the supplies quest,
            // "QuestSupplies".
            afterSupplies.questIdentifier = "QuestSupplies";
            afterSupplies.isTriggeredUponCompletion = true;
            manual.triggerTrigger = afterSupplies;
            radio.manualTriggers = new[] { manual };
            QuestPickup parts = Prop<QuestPickup>("RadioParts", props);
            parts.pickupName = "radio parts";
            parts.mapName = "Badlands";
            // The parts solve the radio quest on pickup and are registered on the Badlands map.
            parts.isSolveByPickup = true;
            radio.questPickups = new[] { parts };
            radio.questRewards = new QuestReward[] { Reward<AmmoReward>(radio), Reward<SidearmReward>(radio) };
            // As with supplies, the casts depend on the array order: ammo at 0, sidearm at 1.
            AmmoReward ammo = (AmmoReward)radio.questRewards[0];
            ammo.ammoProdId = "7.62x39mm";
            ammo.ammoAmount = 30;
            ammo.backupCashAmount = 50;
            SidearmReward sidearm = (SidearmReward)radio.questRewards[1];
            sidearm.weaponProdId = "M9";
            sidearm.backupProdId = "G17";
            sidearm.backupCashAmount = 100;
        }

        /// <summary>A zombie (inactive unless placed): the NPC parts its listener drives.</summary>
        static NPCKillableListener Zombie(string name, Transform parent)
        {
            // The object is deactivated before any component is added, so it is built inactive.
            GameObject zombie = Obj(name, parent);
            zombie.SetActive(false);
            Killable killable = zombie.AddComponent<Killable>();
            // It starts with 3 hit points of a maximum 20.
            killable.hitPoints = new KillerInt(3);
            killable.maxHitPoints = new KillerInt(20);
            zombie.AddComponent<Animator>();
            zombie.AddComponent<SkinnedMeshRenderer>();
            zombie.AddComponent<Colorify>();
            zombie.AddComponent<BreadcrumbAi.Ai>();
            zombie.AddComponent<Flasher>();
            zombie.AddComponent<CapsuleCollider>();
            zombie.AddComponent<Rigidbody>();
            NPCKillableListener listener = zombie.AddComponent<NPCKillableListener>();
            listener.defaultTag = "Enemy";
            // The cash drop is an inactive CashPickup under the same parent, not under the zombie.
            listener.cashPrefab = Prop<CashPickup>("Cash", parent).transform;
            listener.cashPrefab.gameObject.SetActive(false);
            return listener;
        }

        /// <summary>The Mission level: the scenarios, their spawners and objectives, the farm and the extraction points.</summary>
        static void MissionLevel(Transform level)
        {
            ScenarioManager scenario = Add<ScenarioManager>("ScenarioManager", level);
            scenario.missionGround = Obj("MissionGround", level);
            Transform prefabs = Obj("Prefabs", level).transform;
            // The inactive MissionZombie under Prefabs is the template every spawner here
            // receives.
            Transform zombie = Zombie("MissionZombie", prefabs).transform;

            EliminationScenario elimination = Add<EliminationScenario>("EliminationScenario", level);
            scenario.eliminationScenario = elimination;
            elimination.eliminationObjective = Add<EliminationObjective>("EliminationObjective", elimination.transform);
            elimination.eliminationObjective.gameObject.SetActive(false);
            // The elimination spawner spawns 3 of the template; defense uses 2.
            elimination.eliminationSpawner = Spawner("EliminationSpawner", elimination.transform, zombie, 3);
            elimination.roads = new[] { Obj("Road", elimination.transform) };
            elimination.mountainBlockers = new[] { Obj("MountainBlocker", elimination.transform) };
            // The mountain blocker starts inactive; the assassination blocker is handled the same
            // way.
            elimination.mountainBlockers[0].SetActive(false);

            DefenseScenario defense = Add<DefenseScenario>("DefenseScenario", level);
            scenario.defenseScenario = defense;
            defense.defenseSpawner = Spawner("DefenseSpawner", defense.transform, zombie, 2);
            defense.playerSpawnPoints = new[] { Obj("DefenseSpawnPoint", defense.transform) };
            defense.buildings = new[] { Obj("House", defense.transform) };
            // The defended house is placed at z = -40; its door is the target to keep alive.
            defense.buildings[0].transform.position = new Vector3(0, 0, -40);
            GameObject door = Obj("HouseDoor", defense.buildings[0].transform);
            Killable doorKillable = door.AddComponent<Killable>();
            doorKillable.hitPoints = new KillerInt(50);
            // The door has 50 hit points and is not despawned on death.
            doorKillable.despawnOnDeath = false;
            door.AddComponent<KeepKillableAliveObjective>();
            defense.doorTargets = new[] { door };

            AssassinationScenario assassination = Add<AssassinationScenario>("AssassinationScenario", level);
            scenario.assassinationScenario = assassination;
            NPCKillableListener boss = Zombie("ZombieBoss", prefabs);
            // The boss is an ordinary zombie with 10 hit points, a pulsating Colorify, and an
            // AssassinationObjective.
            boss.GetComponent<Killable>().hitPoints = new KillerInt(10);
            boss.GetComponent<Colorify>().isPulsating = true;
            boss.gameObject.AddComponent<AssassinationObjective>();
            assassination.boss = boss.gameObject;
            assassination.spawnPointEnemies = new[] { Obj("BossSpawn", assassination.transform) };
            assassination.roads = new[] { Obj("Road", assassination.transform) };
            assassination.mountainBlockers = new[] { Obj("MountainBlocker", assassination.transform) };
            assassination.mountainBlockers[0].SetActive(false);

            HostageScenario hostage = Add<HostageScenario>("HostageScenario", level);
            scenario.hostageScenario = hostage;
            GameObject survivor = Obj("Survivor", prefabs);
            // The survivor is inactive, has 20 hit points and is not despawned. It carries both
            // the keep-alive and the exfil objectives plus VIP.
            survivor.SetActive(false);
            survivor.AddComponent<Killable>().hitPoints = new KillerInt(20);
            survivor.GetComponent<Killable>().despawnOnDeath = false;
            survivor.AddComponent<KeepKillableAliveObjective>();
            survivor.AddComponent<ExfilObjective>();
            survivor.AddComponent<VIP>();
            survivor.AddComponent<CapsuleCollider>();
            hostage.hostage = survivor;
            hostage.roads = new[] { Obj("Road", hostage.transform) };
            hostage.missionTriggers = Obj("MissionTriggers", hostage.transform);
            // On the way: the player entering the trigger readies the ground and zombies rise there.
            MissionTrigger trigger = Prop<MissionTrigger>("MissionTrigger", hostage.missionTriggers.transform);
            trigger.ground = scenario.missionGround;
            TriggeredSpawner onTheWay = trigger.gameObject.AddComponent<TriggeredSpawner>();
            onTheWay.itemsToSpawn.Add(zombie);
            // The hostage route's trigger spawns 2 of the zombie template. Its parent group starts
            // inactive.
            onTheWay.quantity = 2;
            hostage.missionTriggers.SetActive(false);

            FarmManager farm = Add<FarmManager>("FarmManager", level);
            farm.rocks = new[] { Obj("Rock", farm.transform) };
            farm.fields = new[] { Obj("Field", farm.transform) };
            // Exfil has two extraction points, each a trigger prop.
            ExfilManager exfil = Add<ExfilManager>("ExfilManager", level);
            Prop<ExtractionPoint>("ExtractionPointNorth", exfil.transform);
            Prop<ExtractionPoint>("ExtractionPointSouth", exfil.transform);
        }

        /// <summary>The village terrain's espionage site: the encryption key and the main computer.</summary>
        static void EspionageSite()
        {
            // Finds "LevelManager" by name; levels[4] is the Mission level only because of the
            // order in Levels. World must have run first.
            Transform mission = GameObject.Find("LevelManager").GetComponent<LevelManager>().levels[4].transform;
            Prop<KeyObjective>("EncryptionKey", mission);
            Prop<LockObjective>("MainComputer", mission);
        }

        /// <summary>The island terrain's sabotage target; its FSM's "toDestroy" blows it up.</summary>
        static void SabotageSite()
        {
            Transform mission = GameObject.Find("LevelManager").GetComponent<LevelManager>().levels[4].transform;
            // The target is tagged "DestroyObjective". Its FSM's "toDestroy" event calls the
            // target's Destroy method.
            DestroyObjective target = Prop<DestroyObjective>("FuelDepot", mission);
            target.tag = "DestroyObjective";
            target.AIFSM = target.gameObject.AddComponent<PlayMakerFSM>();
            target.AIFSM.bindings["toDestroy"] = target.Destroy;
            target.destroyedFX = Obj("Fire", target.transform);
            // The fire effect sits under the target and starts inactive.
            target.destroyedFX.SetActive(false);
        }

        /// <summary>
        /// A TriggeredSpawner that spawns quantity copies of prefab.
        /// </summary>
        static TriggeredSpawner Spawner(string name, Transform parent, Transform prefab, int quantity)
        {
            TriggeredSpawner spawner = Add<TriggeredSpawner>(name, parent);
            spawner.itemsToSpawn.Add(prefab);
            spawner.quantity = quantity;
            return spawner;
        }

        /// <summary>
        /// Current and maximum hit points start equal, and the object stays in place at death
        /// because despawnOnDeath is false.
        /// </summary>
        static Killable WoodKillable(string name, Transform parent, int hitPoints)
        {
            Killable killable = Add<Killable>(name, parent);
            killable.hitPoints = new KillerInt(hitPoints);
            killable.maxHitPoints = new KillerInt(hitPoints);
            killable.despawnOnDeath = false;
            return killable;
        }

        /// <summary>
        /// ExitTo("City", p) makes "ExitToCity" with the message "Travel to City?". It also gets a
        /// Trigger component and a trigger BoxCollider.
        /// </summary>
        static Exit ExitTo(string level, Transform parent)
        {
            Exit exit = Add<Exit>("ExitTo" + level, parent);
            exit.levelName = level;
            exit.levelSelectorMessage = "Travel to " + level + "?";
            exit.trigger = exit.gameObject.AddComponent<Trigger>();
            exit.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            return exit;
        }

        static void CityLevel(Transform city)
        {
            CityManager cityManager = Add<CityManager>("CityManager", city);
            cityManager.startingPoint = Obj("CityStart", city).transform;
            // Four lots at x = 0, 30, 60 and 90 with z = 50. Each has full and short variants and
            // is flagged north- and east-facing.
            cityManager.lots = Enumerable.Range(0, 4).Select(i =>
            {
                Lot lot = Add<Lot>("Lot" + i, cityManager.transform);
                lot.transform.position = new Vector3(i * 30, 0, 50);
                lot.fullLot = Obj("FullLot", lot.transform);
                lot.shortLot = Obj("ShortLot", lot.transform);
                lot.isNorthFacing = lot.isEastFacing = true;
                return lot;
            }).ToArray();
            // Six houses, all inactive, stored as GameObjects in cityManager.buildings.
            cityManager.buildings = Enumerable.Range(0, 6).Select(i =>
            {
                House house = Add<House>("House" + i, cityManager.transform);
                house.gameObject.SetActive(false);
                return house.gameObject;
            }).ToArray();
        }

        static void PlayerRig()
        {
            // Builds the player, its equipment and explosives under PlayerRig. UI and the Coast
            // DeathTrigger look these up by name later.
            Transform rig = Obj("PlayerRig").transform;
            GameObject player = Obj("Player", rig);
            player.tag = "Player";
            player.layer = LayerMask.NameToLayer("Player");
            player.AddComponent<Player>();
            Killable killable = player.AddComponent<Killable>();
            killable.despawnOnDeath = false;
            player.AddComponent<PlayerKillableListener>();
            player.AddComponent<CharacterController>();
            player.AddComponent<CharacterControllerVelocity>();
            player.AddComponent<Rigidbody>();
            player.AddComponent<characterMove>();
            player.AddComponent<ExfilObjective>();
            player.AddComponent<RoofDetector>();
            player.AddComponent<PlayMakerFSM>();
            Animator animator = player.AddComponent<Animator>();
            // The player's animator controller: where the triggers the weapon code waits on lead.
            animator.currentState = "Idle";
            // Every transition returns to "Idle". The seven attack triggers all share the one
            // "Recoil" transition.
            animator.AddTransition("trUnequip", "Unequipped", 0.3f, "Idle");
            animator.AddTransition("trEquip", "Equip", 0.3f, "Idle");
            animator.AddTransition("trReload", "Reload", 1f, "Idle");
            foreach (string attack in new[] { "trAttack", "trAttackRifle", "trAttackRifleStrong", "trAttackMelee", "trMeleePistol", "trMeleeRifle", "trShotgunPump" })
                animator.AddTransition(attack, "Recoil", 0.1f, "Idle");
            Flashlight flashlight = Add<Flashlight>("Flashlight", player.transform);
            flashlight.lightSource = Add<Light>("Beam", flashlight.transform);
            flashlight.lightSource.gameObject.SetActive(false);
            flashlight.toggleButton = Add<Toggle>("ToggleFlashlight", player.transform);
            // Toggling the flashlight button calls ClickSwitch; the beam starts inactive.
            flashlight.toggleButton.onValueChanged.AddListener(flashlight.ClickSwitch);
            // Reuses the PlayerManager World's loop created, and adds one only when none exists.
            PlayerManager playerManager = Object.FindObjectsOfType<PlayerManager>().FirstOrDefault() ?? Add<PlayerManager>("PlayerManager");
            playerManager.playerKillable = killable;
            // The player's graph: "toDie" (deep water) kills the player as a lethal hit would.
            player.GetComponent<PlayMakerFSM>().bindings["toDie"] = () => { killable.CurrentHitPoints = 0; killable.DestroyKillable(); };
            // PlayerStats sits under the rig but shares the player's Killable.
            Add<PlayerStats>("PlayerStats", rig).playerKillable = killable;

            CarriedEquipmentManager carried = Add<CarriedEquipmentManager>("CarriedEquipmentManager", rig);
            carried.equippedWeapons = Add<EquippedWeapons>("EquippedWeapons", player.transform);
            carried.equippedArmor = Add<EquippedArmor>("EquippedArmor", player.transform);
            Transform stowed = Obj("StowedWeapons", player.transform).transform;
            // Each weapon is built twice with the same ids. One copy goes under EquippedWeapons,
            // and the other, under StowedWeapons, goes into unequippedWeaponsList.
            foreach (var w in new[] { ("Machete", 8888), ("AK47", 2100), ("M4", 2500), ("M9", 1200), ("M79", 2900), ("AT4", 3000) })
            {
                CarriedWeapon(w.Item1, w.Item2, carried.equippedWeapons.transform);
                carried.unequippedWeaponsList.Add(CarriedWeapon(w.Item1, w.Item2, stowed));
            }
            // Protection in hit points taken off each hit (PlayerKillableListener takes its int).
            foreach (var a in new[] { ("KEVLAR", 10000, 5f), ("BODYARMORII", 11000, 10f) })
            {
                // KEVLAR has protection 5 and BODYARMORII 10.
                Armor armor = Add<Armor>(a.Item1, carried.equippedArmor.transform);
                armor.productId = a.Item1;
                armor.itemId = a.Item2;
                armor.protectionLevel = a.Item3;
            }
            WeaponManager weaponManager = Add<WeaponManager>("WeaponManager", rig);
            // WeaponManager drives the player's Animator, whose transitions were defined above.
            weaponManager.animator = player.GetComponent<Animator>();
            WeaponSpawner spawner = Add<WeaponSpawner>("WeaponSpawner", rig);
            spawner.spawnPoint_playerHand = Obj("PlayerHand", player.transform);
            // The spawner's weapons have itemId 0, and AK47 appears twice.
            foreach (string dropped in new[] { "AK47", "AK47", "M4", "M9", "M79", "AT4" }) CarriedWeapon(dropped, 0, spawner.transform);
            // The explosives' FSM graphs: "toExplode" plays the blast, deals the area damage and despawns.
            GrenadeSpawner grenades = Add<GrenadeSpawner>("GrenadeSpawner", rig);
            LauncherGrenadeSpawner launcherGrenades = Add<LauncherGrenadeSpawner>("LauncherGrenadeSpawner", rig);
            RocketSpawner rockets = Add<RocketSpawner>("RocketSpawner", rig);
            // Two of each explosive. Each lambda captures that iteration's own local, so every
            // "toExplode" acts on its own object.
            for (int i = 0; i < 2; i++)
            {
                Grenade grenade = Explosive<Grenade>("Grenade", grenades.transform, out PlayMakerFSM fsm);
                grenade.grenadeFSM = fsm;
                fsm.bindings["toExplode"] = () => { grenade.PlayExplosion(); grenade.CheckAreaEffectDamage(grenade.transform.position); grenade.Destroy(); };
                LauncherGrenade shell = Explosive<LauncherGrenade>("LauncherGrenade", launcherGrenades.transform, out fsm);
                shell.launcherGrenadeFSM = fsm;
                fsm.bindings["toExplode"] = () => { shell.PlayExplosion(); shell.CheckAreaEffectDamage(shell.transform.position); shell.Destroy(); };
                Rocket rocket = Explosive<Rocket>("Rocket", rockets.transform, out fsm);
                rocket.rocketFSM = fsm;
                fsm.bindings["toExplode"] = () => { rocket.PlayExplosion(); rocket.CheckAreaEffectDamage(rocket.transform.position); rocket.Destroy(); };
            }
        }

        /// <summary>
        /// Adds the explosive with a Rigidbody and hands back the new PlayMakerFSM, so the caller
        /// can bind its events.
        /// </summary>
        static T Explosive<T>(string name, Transform parent, out PlayMakerFSM fsm) where T : Component
        {
            T explosive = Add<T>(name, parent);
            explosive.gameObject.AddComponent<Rigidbody>();
            fsm = explosive.gameObject.AddComponent<PlayMakerFSM>();
            return explosive;
        }

        /// <summary>
        /// Derives the flags from productId alone, so an unlisted id such as "G17" becomes a plain
        /// weapon.
        /// </summary>
        static Weapon CarriedWeapon(string productId, int itemId, Transform parent)
        {
            Weapon weapon = Add<Weapon>(productId, parent);
            weapon.productId = productId;
            weapon.itemId = itemId;
            weapon.weaponName = productId;
            bool melee = productId == "Machete";
            weapon.isMelee = melee;
            weapon.isPistol = productId == "M9";
            weapon.isLauncher = productId == "M79" || productId == "AT4";
            weapon.isAutomatic = productId == "AK47" || productId == "M4";
            // The magazine holds 1 for the Machete and the launchers, 15 for M9, and 30 for
            // everything else (e.g. AK47).
            weapon.magCapacity = melee ? 1 : weapon.isPistol ? 15 : weapon.isLauncher ? 1 : 30;
            weapon.rateOfFire = 8f;
            weapon.projectilesPerShot = 1;
            weapon.damagePerProjectile = melee ? 3 : 1;
            // The firing sound is "machete" for melee and otherwise the lowercased id plus
            // "_fire", e.g. "m4_fire".
            weapon.firingSoundName = melee ? "machete" : productId.ToLower() + "_fire";
            return weapon;
        }

        /// <summary>
        /// The stash shop: its products and prices in "cash", as the shop package's settings hold them,
        /// and a row (title, buy button) for each inside the store window.
        /// </summary>
        static void Store(StockpileManager stockpile)
        {
            // The NO* entries cost 0. Supplies are registered as consumable and every other group
            // as non-consumable.
            var products = new (string group, string id, int price)[]
            {
                ("WeaponPrimary", "NOPRIMARY", 0), ("WeaponPrimary", "AK47", 300), ("WeaponPrimary", "M4", 500),
                ("Sidearm", "NOSIDEARM", 0), ("Sidearm", "M9", 150),
                ("Armor", "NOARMOR", 0), ("Armor", "KEVLAR", 200), ("Armor", "BODYARMORII", 400),
                ("WeaponPrimary", "M79", 600), ("WeaponPrimary", "AT4", 800),
                ("Supplies", "7.62x39mm", 40), ("Supplies", "5.56x45mm", 40), ("Supplies", "9x19mm", 30), ("Supplies", "308", 40),
                ("Supplies", "40x46mm", 60), ("Supplies", "HEAT", 100), ("Supplies", "Grenade", 50),
            };
            // The window lives under "Canvas", so UI must run before Store.
            GameObject window = Obj("StoreWindow", GameObject.Find("Canvas").transform);
            window.AddComponent<SIS.ShopManager>();
            stockpile.storeWindow = window;
            UpdateFunds funds = Add<UpdateFunds>("Funds", window.transform);
            funds.currency = "cash";
            funds.label = funds.gameObject.AddComponent<Text>();
            foreach (var p in products)
            {
                bool supplies = p.group == "Supplies";
                SIS.IAPManager.AddProduct(p.group, p.id, supplies ? SIS.IAPType.consumableVirtual : SIS.IAPType.nonConsumableVirtual, "cash", p.price);
                SIS.IAPItem row = Add<SIS.IAPItem>("Row" + p.id, window.transform);
                row.productId = p.id;
                // The row title shows the id and price, e.g. "AK47 $300".
                row.title = Label("Title", row.transform, p.id + " $" + p.price);
                row.buyButton = Obj("BuyButton", row.transform);
            }
            // The window stays inactive; StockpileManager holds it as storeWindow.
            window.SetActive(false);
        }

        /// <summary>
        /// Creates a UI Button whose click runs the given action.
        /// </summary>
        static GameObject GraphButton(string name, Transform parent, System.Action action)
        {
            Button button = Add<Button>(name, parent);
            button.onClick.AddListener(action);
            return button.gameObject;
        }

        /// <summary>
        /// The WeaponsLoadout graph's attack: the weapon attacks, and a launcher's shot spawns its shell
        /// or rocket, which hits the ground after a short flight (no physics here).
        /// </summary>
        static void Attack()
        {
            // The magazine count is compared before and after Attack. A projectile is spawned only
            // when the weapon is a launcher and Attack actually used a round. For example, an M79
            // going from 1 to 0 spawns one; an empty one returns.
            Weapon weapon = WeaponManager.Instance.GetActiveWeapon();
            int loaded = weapon.GetMagAmmo();
            WeaponManager.Instance.Attack();
            if (!weapon.GetIsLauncher() || weapon.GetMagAmmo() >= loaded) return;
            GameObject projectile = WeaponManager.Instance.SpawnProjectile(weapon.projectileSpawnPoint.position);
            if (projectile == null) return;
            // The cast lets ?? choose between the Rocket and the LauncherGrenade; either is hosted
            // as the MonoBehaviour running the delay.
            MonoBehaviour body = (MonoBehaviour)projectile.GetComponent<Rocket>() ?? projectile.GetComponent<LauncherGrenade>();
            // After 0.5 s, OnCollisionEnter is invoked with a Collision against the "Ground"
            // collider World added.
            body.StartCoroutine(After(0.5f, () => Engine.Call(body, "OnCollisionEnter", new Collision { collider = GameObject.Find("Ground").GetComponent<Collider>() })));
        }

        /// <summary>The WeaponsLoadout graph's toss: with a grenade left, a grenade the toss takes leaves the player's hand and explodes after its fuse.</summary>
        static void TossGrenade()
        {
            // The same count check applies: a grenade is spawned at the hand only if GrenadeToss
            // lowered the remaining count.
            if (!WeaponManager.Instance.IsGrenadesRemaining()) return;
            int grenades = WeaponManager.Instance.GetNumGrenadesRemaining();
            WeaponManager.Instance.GrenadeToss();
            if (WeaponManager.Instance.GetNumGrenadesRemaining() >= grenades) return;
            GameObject grenade = WeaponManager.Instance.SpawnGrenade(WeaponSpawner.instance.spawnPoint_playerHand.transform.position);
            if (grenade == null) return;
            Grenade body = grenade.GetComponent<Grenade>();
            // After a 3 s fuse it sends "toExplode", which PlayerRig bound to blast, area damage
            // and despawn.
            body.StartCoroutine(After(3f, () => body.grenadeFSM.SendEvent("toExplode")));
        }

        /// <summary>
        /// Waits the given seconds in a coroutine, then runs the action once.
        /// </summary>
        static IEnumerator After(float seconds, System.Action action)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }

        static void UI()
        {
            Transform canvas = Obj("Canvas").transform;
            UIManager ui = Add<UIManager>("UIManager", canvas);
            // Three input controls: the joystick, then the attack and grenade buttons wired to
            // Attack and TossGrenade.
            ui.inputControls = new[] { Obj("Joystick", canvas), GraphButton("ButtonAttack", canvas, Attack), GraphButton("ButtonGrenade", canvas, TossGrenade) };
            PanelManager panels = Add<PanelManager>("PanelManager", canvas);
            ui.panelManager = panels;
            panels.optionsPanel = OptionsPanel(canvas);
            panels.hudPanel = Add<HUDPanel>("HUDPanel", canvas);
            panels.characterPanel = Add<CharacterPanel>("CharacterPanel", canvas);
            panels.characterPanel.scrollRects = new[] { Add<ScrollRect>("ScrollQuests", panels.characterPanel.transform) };
            // The main camera follows the player's rig; touch look turns it.
            Camera camera = Add<Camera>("MainCamera", GameObject.Find("PlayerRig").transform);
            camera.tag = "MainCamera";
            panels.touchLook = camera.gameObject.AddComponent<TouchLook>();
            Add<OffScreenIndicator>("OffScreenIndicator", canvas);
            MenuManager menu = Add<MenuManager>("MenuManager", canvas);
            ui.menuManager = menu;
            menu.panelMenu = Obj("PanelMenu", canvas);
            // Each button is named "Button" + its word, and the lookups below depend on those
            // names.
            foreach (string b in new[] { "Examine", "Use", "Repair", "Receive", "Fill" })
            {
                GameObject button = Obj("Button" + b, menu.panelMenu.transform);
                button.AddComponent<Text>().text = b;
            }
            menu.buttonExaminable = menu.panelMenu.transform.Find("ButtonExamine").gameObject;
            menu.buttonUsable = menu.panelMenu.transform.Find("ButtonUse").gameObject;
            menu.buttonRepairable = menu.panelMenu.transform.Find("ButtonRepair").gameObject;
            menu.buttonReceivable = menu.panelMenu.transform.Find("ButtonReceive").gameObject;
            menu.buttonFillable = menu.panelMenu.transform.Find("ButtonFill").gameObject;
            // The menu's point values: repair 100, receive 50 and fill 50.
            menu.repairPoints = 100;
            menu.receivePoints = 50;
            menu.fillPoints = 50;
        }
    }
}
