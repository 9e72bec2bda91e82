/*
 * Serializable data types describing an in-app purchase catalog: a group holds a list of items,
 * and each item pairs a real-money price string with any number of virtual-currency costs, an icon
 * and a requirement record.
 */
using UnityEngine;
using System.Collections.Generic;
namespace SIS {
    [System.Serializable]
    public class IAPGroup
    {
        public string id;
        public string name;
        public List<IAPObject> items = new List<IAPObject> ();
    }

    [System.Serializable]
    public class IAPObject
    {
        public string id;

        public bool fetch;

        public IAPType type;
        
        public string title;
    
        public string description;
    
        public string realPrice;
        public List<IAPCurrency> virtualPrice = new List<IAPCurrency> ();

        public Sprite icon;

        public IAPRequirement req = new IAPRequirement();


        /// <summary>
        /// Returns the id field exactly as stored, with no mapping.
        /// </summary>
        public string GetIdentifier() {
            return id;
        }
    }

    [System.Serializable]
    public class IAPCurrency {
        public string name;
        public int amount;
    }

    [System.Serializable]
    public class IAPRequirement {
        public string entry;
        public int target;
        public string labelText;
        public string nextId;
    }
}
