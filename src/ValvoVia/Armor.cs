/*
 * Holds an armor piece's name and protection level, which GetProtectionLevel returns.
 */
using UnityEngine;

namespace ValvoVia {
    public class Armor : Equippable {

        public string armorName;
        public float protectionLevel;

        public float GetProtectionLevel() {
            return protectionLevel;
        }

    }
}
