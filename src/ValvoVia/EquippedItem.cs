/*
 * Declares the attach points an item can use and a component recording an equippable item's ids,
 * attach point, ownership flag and weight.
 */
using UnityEngine;

public enum EquipAttachPoint
{
    hand = 0,
    chestArmor = 1,
    upperArm = 2
}

namespace ValvoVia
{
    public class Equippable : MonoBehaviour
    {
        public int itemId;
        public string productId;
        public EquipAttachPoint equipAttachPoint;
        public bool isOwned;
        public float weight;


        public float GetWeight()
        {
            return weight;
        }
    }
}
