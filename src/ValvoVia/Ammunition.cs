/*
 * Component holding an ammunition type's id, name and damage value.
 */
using UnityEngine;
namespace ValvoVia
{
    public class Ammunition : MonoBehaviour
    {
        public int ammoId;
        public string ammoName;
        public int damage;
    }
}
