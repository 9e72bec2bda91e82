/*
 * Builds fixed lookup tables for armor, weapons and ammo, keyed by product id strings or integer
 * item ids. Init fills them once, and Awake calls it. Every getter except
 * GetAmmoProdIdOfAmmoItemId and IsProductIdAmmo indexes a dictionary and catches
 * KeyNotFoundException, returning a fallback of 0, an empty string or "N/A" instead. Some lookups
 * chain a product id to an item id and then to a rating or name. A null product id passed to an
 * indexing getter throws ArgumentNullException, which those handlers do not catch.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ValvoVia {

    public class ArmsManifest : PersistentSingleton<ArmsManifest> {

        /// <summary>
        /// Guards population: Dictionary.Add throws ArgumentException on an existing key, so
        /// filling the tables a second time would fail.
        /// </summary>
        bool isInitialized;

        /// <summary>
        /// Maps armor product ids to item ids, head pieces in the 10000s and vests in the 11000s;
        /// these item ids are the keys of armorItemIdProtRatingTable.
        /// </summary>
        Dictionary<string, int> armorProdIdItemIdTable
            = new Dictionary<string, int>();

        /// <summary>
        /// Keyed by armor item id, with protection ratings from 0.1 to 0.5.
        /// </summary>
        Dictionary<int, float> armorItemIdProtRatingTable
            = new Dictionary<int, float>();


        Dictionary<string, int> weaponProdIdItemIdTable
            = new Dictionary<string, int>();

        /// <summary>
        /// Several weapons share one ammo item id; for example G17, P226, M9, G18 and MP5 all map
        /// to 99000.
        /// </summary>
        Dictionary<string, int> weaponProdIdAmmoItemIdTable
            = new Dictionary<string, int>();

        Dictionary<string, string> weaponProdIdNameTable
            = new Dictionary<string, string>();


        /// <summary>
        /// Some display names here differ from the matching ammo product ids, such as ".308" for
        /// "308" and ".45 ACP" for "45ACP", so a name can't be used as a product id.
        /// </summary>
        Dictionary<int, string> ammoItemIdNameTable
            = new Dictionary<int, string>();

        /// <summary>
        /// Also covers the grenade and medkit entries, so ammo product ids are not limited to
        /// cartridges.
        /// </summary>
        Dictionary<string, int> ammoProdIdItemIdTable
            = new Dictionary<string, int>();

        /// <summary>
        /// Holds the maximum value per ammo product id that GetMaxOfAmmoProdId returns; its keys
        /// are the same as those of ammoProdIdItemIdTable.
        /// </summary>
        Dictionary<string, int> ammoProdIdMaxTable
            = new Dictionary<string, int>();

        /// <summary>
        /// Holds the pack size per ammo product id that GetPackOfAmmoProdId returns; its keys are
        /// the same as those of ammoProdIdItemIdTable.
        /// </summary>
        Dictionary<string, int> ammoProdIdPackTable
            = new Dictionary<string, int>();


        /// <summary>
        /// base.Awake runs before the tables are filled; Init repeats the flag check, so this outer
        /// check only skips the call.
        /// </summary>
        protected override void Awake() {

            base.Awake();

            if (!isInitialized) {
                
                Init();

            }

        }

        /// <summary>
        /// Each Populate method only adds literals, so their order does not matter; the flag is set
        /// after all of them have run.
        /// </summary>
        public void Init() {

            if (!isInitialized) {

                PopulateArmorProdIdItemIdTable();
                PopulateArmorItemIdProtRatingTable();

                PopulateWeaponProdIdItemIdTable();
                PopulateWeaponProdIdAmmoItemIdTable();
                PopulateWeaponProdIdNameTable();

                PopulateAmmoItemIdNameTable();
                PopulateAmmoProdIdItemIdTable();
                PopulateAmmoProdIdMaxTable();
                PopulateAmmoProdIdPackTable();

                isInitialized = true;

            }

        }
            
        /// <summary>
        /// Returns the dictionary itself rather than a copy, so a caller's changes alter what
        /// GetAmmoItemIdOfAmmoProdId, GetAmmoProdIdOfAmmoItemId and GetNameOfAmmoProdId see.
        /// </summary>
        public Dictionary<string, int> GetAmmoProdIdItemIdTable() {

            return ammoProdIdItemIdTable;

        }


        /// <summary>
        /// Armor and Body Armor productIds and their
        /// corresponding itemIds.
        /// </summary>
        void PopulateArmorProdIdItemIdTable() {

            /* Armor */

            armorProdIdItemIdTable.Add("KEVLAR", 10000);
            armorProdIdItemIdTable.Add("FULLFACE", 10100);

            /* Armor vests or chestplate armor items */

            armorProdIdItemIdTable.Add("BODYARMORII", 11000);
            armorProdIdItemIdTable.Add("BODYARMORIIIA", 11100);
            armorProdIdItemIdTable.Add("BODYARMORIII", 11200);
            armorProdIdItemIdTable.Add("FLAK", 11300);


        }


        /// <summary>
        /// Keys match the values in armorProdIdItemIdTable, so "FLAK" leads to 11300 and a rating
        /// of 0.5.
        /// </summary>
        void PopulateArmorItemIdProtRatingTable() {

            armorItemIdProtRatingTable.Add(10000, 0.1f);
            armorItemIdProtRatingTable.Add(10100, 0.15f);
            armorItemIdProtRatingTable.Add(11000, 0.2f);
            armorItemIdProtRatingTable.Add(11100, 0.3f);
            armorItemIdProtRatingTable.Add(11200, 0.4f);
            armorItemIdProtRatingTable.Add(11300, 0.5f);
        }


        /// <summary>
        /// Product ids of weapons as stored in server manifest and the
        /// itemIds of their ammo.
        /// </summary>
        void PopulateWeaponProdIdAmmoItemIdTable() {

            /* Pistols */

            weaponProdIdAmmoItemIdTable.Add("G17", 99000);
            weaponProdIdAmmoItemIdTable.Add("P226", 99000);
            weaponProdIdAmmoItemIdTable.Add("M9", 99000);

            weaponProdIdAmmoItemIdTable.Add("M1911", 99300);

            weaponProdIdAmmoItemIdTable.Add("DE50", 99500);

            weaponProdIdAmmoItemIdTable.Add("G18", 99000);


            /* Assault rifles */

            weaponProdIdAmmoItemIdTable.Add("AR15", 99100);
            weaponProdIdAmmoItemIdTable.Add("AK47", 99400);

            /* Submachine gun */

            weaponProdIdAmmoItemIdTable.Add("M1928", 99300);
            weaponProdIdAmmoItemIdTable.Add("MP5", 99000);
            weaponProdIdAmmoItemIdTable.Add("UMP", 99300);

            /* Carbines */

            weaponProdIdAmmoItemIdTable.Add("M4", 99100);
            weaponProdIdAmmoItemIdTable.Add("M14", 99200);
            weaponProdIdAmmoItemIdTable.Add("G11", 99600);
            weaponProdIdAmmoItemIdTable.Add("M2014", 99600);

            /* Shotgun */

            weaponProdIdAmmoItemIdTable.Add("M500A", 99700);
            weaponProdIdAmmoItemIdTable.Add("DBL", 99700);
            weaponProdIdAmmoItemIdTable.Add("AA12", 99700);

            /* Grenade launcher */

            weaponProdIdAmmoItemIdTable.Add("M79", 99800);

            /* Rocket Launcher */

            weaponProdIdAmmoItemIdTable.Add("AT4", 99900);
            // M32 shares ammo item 99800 with M79, which ammoItemIdNameTable names "40x46mm".
            weaponProdIdAmmoItemIdTable.Add("M32", 99800);


        }


        /// <summary>
        /// Uses the same keys as weaponProdIdItemIdTable; M1928 shows as "Tommy gun" rather than
        /// its product id.
        /// </summary>
        void PopulateWeaponProdIdNameTable() {

            /* Pistols */

            weaponProdIdNameTable.Add("G17", "G17 pistol");
            weaponProdIdNameTable.Add("P226", "P226 pistol");
            weaponProdIdNameTable.Add("M9", "M9 pistol");

            weaponProdIdNameTable.Add("M1911", "M1911 pistol");

            weaponProdIdNameTable.Add("DE50", "DE50 pistol");

            weaponProdIdNameTable.Add("G18", "G18 automatic pistol");


            /* Assault rifles */

            weaponProdIdNameTable.Add("AR15", "AR15 assault rifle");
            weaponProdIdNameTable.Add("AK47", "AK47 assault rifle");

            /* Submachine gun */

            weaponProdIdNameTable.Add("M1928", "Tommy gun");
            weaponProdIdNameTable.Add("MP5", "MP5 submachine gun");
            weaponProdIdNameTable.Add("UMP", "UMP submachine gun");

            /* Carbines */

            weaponProdIdNameTable.Add("M4", "M4 carbine");
            weaponProdIdNameTable.Add("M14", "M14 assault rifle");
            weaponProdIdNameTable.Add("G11", "G11 carbine");
            weaponProdIdNameTable.Add("M2014", "M2014 assault rifle");

            /* Shotgun */

            weaponProdIdNameTable.Add("M500A", "12 gauge shotgun");
            weaponProdIdNameTable.Add("DBL", "Double barreled shotgun");
            weaponProdIdNameTable.Add("AA12", "AA12 combat shotgun");

            /* Grenade launcher */
            weaponProdIdNameTable.Add("M79", "M79 grenade launcher");

            /* Rocket Launcher */

            weaponProdIdNameTable.Add("AT4", "AT4 rocket launcher");
            weaponProdIdNameTable.Add("M32", "M32 grenade launcher");

        }


        /// <summary>
        /// Product ids of weapons as stored on server and corresponding itemIds.
        /// </summary>
        void PopulateWeaponProdIdItemIdTable() {

            /* Pistols */

            weaponProdIdItemIdTable.Add("G17", 1000);
            weaponProdIdItemIdTable.Add("P226", 1100);
            weaponProdIdItemIdTable.Add("M9", 1200);

            weaponProdIdItemIdTable.Add("M1911", 1300);

            weaponProdIdItemIdTable.Add("DE50", 1400);

            weaponProdIdItemIdTable.Add("G18", 1500);


            /* Assault rifles */

            weaponProdIdItemIdTable.Add("AR15", 2000);
            weaponProdIdItemIdTable.Add("AK47", 2100);

            /* Submachine gun */

            weaponProdIdItemIdTable.Add("M1928", 2200);
            weaponProdIdItemIdTable.Add("MP5", 2300);
            weaponProdIdItemIdTable.Add("UMP", 2400);

            /* Carbines */

            weaponProdIdItemIdTable.Add("M4", 2500);
            weaponProdIdItemIdTable.Add("M14", 2600);
            weaponProdIdItemIdTable.Add("G11", 2700);
            weaponProdIdItemIdTable.Add("M2014", 2800);

            /* Shotguns */

            weaponProdIdItemIdTable.Add("M500A", 3000);
            weaponProdIdItemIdTable.Add("DBL", 3200);
            weaponProdIdItemIdTable.Add("AA12", 3300);

            /* Grenade launcher */

            weaponProdIdItemIdTable.Add("M79", 4000);

            /* Rocket launcher */

            weaponProdIdItemIdTable.Add("AT4", 4100);
            weaponProdIdItemIdTable.Add("M32", 4200);

        }


        /// <summary>
        /// No weapon in weaponProdIdAmmoItemIdTable maps to 100000 or 500000, so those names can
        /// only be reached by item id or through an ammo product id.
        /// </summary>
        void PopulateAmmoItemIdNameTable() {

            ammoItemIdNameTable.Add(99000, "9x19mm");
            ammoItemIdNameTable.Add(99100, "5.56x45mm");
            ammoItemIdNameTable.Add(99200, ".308");
            ammoItemIdNameTable.Add(99300, ".45 ACP");
            ammoItemIdNameTable.Add(99400, "7.62x39mm");
            ammoItemIdNameTable.Add(99500, ".50 Cal");
            ammoItemIdNameTable.Add(99600, "4.73x33mm");
            ammoItemIdNameTable.Add(99700, "12 ga.");
            ammoItemIdNameTable.Add(99800, "40x46mm");

            ammoItemIdNameTable.Add(99900, "HEAT");

            ammoItemIdNameTable.Add(100000, "Grenade");

            ammoItemIdNameTable.Add(500000, "Medkit");
        }


        /// <summary>
        /// Product ids of ammo, grenade and HEAT, as stored in server manifest and
        /// their associated itemIds.
        /// </summary>
        void PopulateAmmoProdIdItemIdTable() {

            // The keys "308", "45ACP", "50Cal" and "12ga" drop the punctuation used in the display
            // names, so GetNameOfAmmoProdId("308") returns ".308".
            ammoProdIdItemIdTable.Add("9x19mm", 99000);
            ammoProdIdItemIdTable.Add("5.56x45mm", 99100);
            ammoProdIdItemIdTable.Add("308", 99200);
            ammoProdIdItemIdTable.Add("45ACP", 99300);
            ammoProdIdItemIdTable.Add("7.62x39mm", 99400);
            ammoProdIdItemIdTable.Add("50Cal", 99500);
            ammoProdIdItemIdTable.Add("4.73x33mm", 99600);
            ammoProdIdItemIdTable.Add("12ga", 99700);
            ammoProdIdItemIdTable.Add("40x46mm", 99800);

            ammoProdIdItemIdTable.Add("HEAT", 99900);

            ammoProdIdItemIdTable.Add("Grenade", 100000);

            ammoProdIdItemIdTable.Add("Medkit", 500000);

        }


        void PopulateAmmoProdIdMaxTable() {

            // For example, "12ga" has a maximum of 72 here and a pack size of 30 in
            // ammoProdIdPackTable.
            ammoProdIdMaxTable.Add("9x19mm", 300);
            ammoProdIdMaxTable.Add("5.56x45mm", 300);
            ammoProdIdMaxTable.Add("308", 250);
            ammoProdIdMaxTable.Add("45ACP", 230);
            ammoProdIdMaxTable.Add("7.62x39mm", 200);
            ammoProdIdMaxTable.Add("50Cal", 96);
            ammoProdIdMaxTable.Add("4.73x33mm", 400);
            ammoProdIdMaxTable.Add("12ga", 72);
            ammoProdIdMaxTable.Add("40x46mm", 24);

            ammoProdIdMaxTable.Add("HEAT", 6);

            ammoProdIdMaxTable.Add("Grenade", 3);

            ammoProdIdMaxTable.Add("Medkit", 1);

        }


        void PopulateAmmoProdIdPackTable() {

            ammoProdIdPackTable.Add("9x19mm", 50);
            ammoProdIdPackTable.Add("5.56x45mm", 50);
            ammoProdIdPackTable.Add("308", 50);
            ammoProdIdPackTable.Add("45ACP", 50);
            ammoProdIdPackTable.Add("7.62x39mm", 50);
            ammoProdIdPackTable.Add("50Cal", 25);
            ammoProdIdPackTable.Add("4.73x33mm", 100);
            ammoProdIdPackTable.Add("12ga", 30);
            ammoProdIdPackTable.Add("40x46mm", 5);

            ammoProdIdPackTable.Add("HEAT", 1);

            ammoProdIdPackTable.Add("Grenade", 1);

            ammoProdIdPackTable.Add("Medkit", 1);

        }


        /// <summary>
        /// The try body does no lookup and never reads productId, so the handler cannot run and the
        /// method returns true for any argument, including null.
        /// </summary>
        public bool IsProductIdAmmo(string productId) {

            bool isAmmo = false;

            try {

                isAmmo = true;

            } catch (KeyNotFoundException e) {

                e.ToString();

            }

            return isAmmo;
        }


        /// <summary>
        /// Returns 0 when productId is not a key, for example "50Cal" gives 25.
        /// </summary>
        public int GetPackOfAmmoProdId(string productId) {

            int pack = 0;

            try {

                pack = ammoProdIdPackTable[productId];

            } catch (KeyNotFoundException e) {

                // The string from ToString is discarded, so the exception is swallowed and the
                // default set before the lookup is returned.
                e.ToString();

            }

            return pack;
        }


        /// <summary>
        /// An unknown product id gives 0, which is not a key of armorItemIdProtRatingTable.
        /// </summary>
        public int GetArmorItemIdOfProdId(string productId) {

            int itemId = 0;

            try {

                itemId = armorProdIdItemIdTable[productId];

            } catch (KeyNotFoundException e) {

                e.ToString();

            }


            return itemId;
        }

        /// <summary>
        /// A miss in the first lookup gives item id 0, which then misses the rating table, so 0.0f
        /// is returned; "BODYARMORIIIA" gives 11100 and then 0.3.
        /// </summary>
        public float GetArmorProtRatingOfProdId(string armorProdId) {

            float protRating = 0.0f;

            int itemId = GetArmorItemIdOfProdId(armorProdId);

            try {

                protRating = armorItemIdProtRatingTable[itemId];

            } catch (KeyNotFoundException e) {

                e.ToString();

            }

            return protRating;

        }


        /// <summary>
        /// Returns 0 for an unknown product id, for example "AK47" gives 2100.
        /// </summary>
        public int GetWeaponItemIdOfProdId(string productId) {

            int itemId = 0;

            try {

                itemId = weaponProdIdItemIdTable[productId];

            } catch (KeyNotFoundException e) {

                e.ToString();

            }


            return itemId;
        }


        /// <summary>
        /// Returns an empty string on a miss, whereas GetNameOfAmmoProdId and GetNameOfAmmoItemId
        /// return "N/A".
        /// </summary>
        public string GetWeaponNameOfProdId(string productId) {

            string weaponName = string.Empty;

            try {

                weaponName = weaponProdIdNameTable[productId];

            } catch (KeyNotFoundException e) {

                e.ToString();

            }

            return weaponName;
        }


        /// <summary>
        /// Gives the ammo item id rather than its product id, for example "AK47" gives 99400.
        /// </summary>
        public int GetAmmoItemIdOfWeaponProdId(string productId) {

            int itemId = 0;

            try {

                itemId = weaponProdIdAmmoItemIdTable[productId];

            } catch (KeyNotFoundException e) {

                e.ToString();

            }


            return itemId;
        }


        /// <summary>
        /// Returns 0 on a miss instead of throwing, and callers chaining on the result depend on
        /// that.
        /// </summary>
        public int GetAmmoItemIdOfAmmoProdId(string productId) {

            int itemId = 0;

            try {

                itemId = ammoProdIdItemIdTable[productId];

            } catch (KeyNotFoundException e) {

                e.ToString();

            }

            return itemId;
        }


        /// <summary>
        /// Scans the table linearly because it is keyed by product id. Each item id appears once,
        /// so there is at most one match, and an empty string is returned when none is found; for
        /// example 99300 gives "45ACP".
        /// </summary>
        public string GetAmmoProdIdOfAmmoItemId(int ammoItemId) {

            string ammoProdId = string.Empty;

            foreach (KeyValuePair<string, int> lookup in ammoProdIdItemIdTable) {

                if (ammoItemId.Equals(lookup.Value)) {

                    ammoProdId = lookup.Key;

                    break;

                }

            }


            return ammoProdId;
        }


        /// <summary>
        /// GetAmmoItemIdOfAmmoProdId already turns a miss into 0, and 0 is not a name key, so it is
        /// this method's handler that leaves "N/A" in place. For example, "50Cal" gives 99500 and
        /// then ".50 Cal".
        /// </summary>
        public string GetNameOfAmmoProdId(string productId) {

            string ammoName = "N/A";
            int ammoItemId;

            try {

                ammoItemId = GetAmmoItemIdOfAmmoProdId(productId);

                ammoName = ammoItemIdNameTable[ammoItemId];

            } catch (KeyNotFoundException e) {

                e.ToString();

            }

            return ammoName;
        }


        /// <summary>
        /// Either lookup missing leaves the empty string; for example "UMP" gives 99300 and then
        /// ".45 ACP".
        /// </summary>
        public string GetNameOfAmmoWeaponProdId(string productId) {

            string ammoName = string.Empty;
            int ammoItemId;

            try {

                ammoItemId = weaponProdIdAmmoItemIdTable[productId];

                ammoName = ammoItemIdNameTable[ammoItemId];

            } catch (KeyNotFoundException e) {

                e.ToString();

            }


            return ammoName;
        }


        /// <summary>
        /// Returns "N/A" on a miss, for example 0 or any id outside ammoItemIdNameTable.
        /// </summary>
        public string GetNameOfAmmoItemId(int ammoItemId) {

            string ammoName = "N/A";

            try {

                ammoName = ammoItemIdNameTable[ammoItemId];

            } catch (KeyNotFoundException e) {

                e.ToString();

            }


            return ammoName;
        }


        /// <summary>
        /// Returns 0 when productId is not a key, for example "HEAT" gives 6 and "Grenade" gives 3.
        /// </summary>
        public int GetMaxOfAmmoProdId(string productId) {

            int max = 0;

            try {

                max = ammoProdIdMaxTable[productId];

            } catch (KeyNotFoundException e) {

                e.ToString();

            }

            return max;
        }
    }
}
