/*
 * Tracks which carried armor pieces are worn on the head and torso, and totals their protection
 * and weight. Init prepares CarriedEquipmentManager, then calls AssignArmor. AssignArmor reads the
 * head and torso product ids from LoadoutManager, hides every carried armor object, then shows and
 * records the pieces whose productId matches. The two getters read the headArmor and torsoArmor
 * fields that AssignArmor sets, so their totals reflect the last AssignArmor call.
 */
using UnityEngine;

namespace ValvoVia {
    public class ArmorManager : Singleton<ArmorManager> {

        Armor headArmor;
        Armor torsoArmor;
        bool isInitialized;

        /// <summary>
        /// Runs once. CarriedEquipmentManager is initialized first because AssignArmor iterates its
        /// equipped armor list. Later calls do nothing, so loadout changes need a direct
        /// AssignArmor call.
        /// </summary>
        public void Init() {

            if (!isInitialized) {

                Singleton<CarriedEquipmentManager>
                    .Instance.Init();

                AssignArmor();

                isInitialized = true;

            }

        }

        public void AssignArmor() {

            headArmor = null;
            torsoArmor = null;

            string headProductId = Singleton<LoadoutManager>
                .Instance
                .GetHead();

            string torsoProductId = Singleton<LoadoutManager>
                .Instance
                .GetTorso();

            // Disable all carried armor

            foreach (Armor carriedArmor in Singleton<CarriedEquipmentManager>
                                               .Instance
                                               .GetEquippedArmorList()
            ) {

                carriedArmor
                    .gameObject
                    .SetActive(false);

            }

            // Try to re-assign so that only one part
            // per category is enabled

            foreach (Armor carriedArmor in Singleton<CarriedEquipmentManager>
                                               .Instance
                                               .GetEquippedArmorList()
            ) {

                // Head is tested first, so a piece whose productId equals both loadout ids becomes
                // headArmor only. Every matching piece is reactivated, and a later match
                // overwrites the field.
                if (carriedArmor.productId == headProductId) {

                    headArmor = carriedArmor;

                    carriedArmor
                        .gameObject
                        .SetActive(true);

                } else if (carriedArmor.productId == torsoProductId) {

                    torsoArmor = carriedArmor;

                    carriedArmor
                        .gameObject
                        .SetActive(true);

                }

            }

        }

        /// <summary>
        /// An empty slot adds nothing, so with no armor the result is 0; a head level of 0.15 plus
        /// a torso level of 0.3 gives 0.45.
        /// </summary>
        public float GetArmorProtectionRating() {

            float protecRating = 0.0f;

            if (headArmor != null) {

                protecRating += headArmor.GetProtectionLevel();

            }

            if (torsoArmor != null) {

                protecRating += torsoArmor.GetProtectionLevel();

            }

            return protecRating;
        }


        public float GetArmorWeight() {

            float armorWeight = 0.0f;

            if (headArmor != null) {

                armorWeight += headArmor.GetWeight();

            }

            if (torsoArmor != null) {

                armorWeight += torsoArmor.GetWeight();

            }

            return armorWeight;
        }

    }

}
