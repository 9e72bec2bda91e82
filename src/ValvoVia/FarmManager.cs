/*
 * Randomizes the farm layout once per enable. Each rock and field is shown or hidden at random,
 * and the farm is spun to a random Y angle. The player is then turned to match the starting
 * point's rotation, and the player's parent is moved to its position. OnDisable clears the flag,
 * so the next Init rolls a new layout.
 */
using UnityEngine;

namespace ValvoVia
{
	public class FarmManager : Singleton<FarmManager>
	{
		public Transform startingPoint;
		public GameObject[] rocks;
		public GameObject[] fields;
		public GameObject[] buildings;

		int[] buildingIndexArray;
        int buildingIndex = 0;
		bool isInitialized = false;

        public bool IsPlayerInHouse { get; set; }

        void OnDisable()
        {
            Reset();
        }

        public void Reset()
        {
            isInitialized = false;
        }
	
		public void Init()
		{
            if(isInitialized)
            {
                return;
            }
            
            ActivateRocks();
            ActivateFields();

			// The integer Random.Range excludes its upper bound, so the angle is a whole degree
			// from -180 to 179.
			transform.rotation = Quaternion.Euler (0, Random.Range(-180, 180), 0);
            Singleton<PlayerManager>.Instance.GetPlayer().gameObject.transform.rotation = startingPoint.transform.rotation;
            // Position is set on the player's parent, while rotation is set on the player object
            // itself.
            Singleton<PlayerManager>.Instance.GetPlayer().gameObject.transform.parent.gameObject.transform.position = startingPoint.position;
            isInitialized = true;
		}
        
        
        void ActivateFields()
        {
            foreach(GameObject field in fields)
            {
                // Each field is hidden with a 35% chance and each rock with a 50% chance; the
                // others are turned back on, so a re-roll starts from the whole layout.
                if(Random.value > 0.65f)
                {
                    field.SetActive(false);
                }
                else
                {
                    field.SetActive(true);
                }
            }
        }
        
        void ActivateRocks()
        {
            foreach(GameObject rock in rocks)
            {
                if(Random.value > 0.5f)
                {
                    rock.SetActive(false);
                }
                else
                {
                    rock.SetActive(true);
                }
            }
        }
	}
}
