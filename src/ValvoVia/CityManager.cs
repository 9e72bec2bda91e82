/*
 * Builds a random city layout once per enable. Buildings are hidden and their order is shuffled,
 * then each lot in turn gets the next building or is made short. The city is then spun to a random
 * Y angle and the player's parent is moved to the starting point. OnDisable resets the flags so
 * the next Init rebuilds the layout.
 */
using UnityEngine;

namespace ValvoVia
{
    public class CityManager : Singleton<CityManager>
	{
		public Transform startingPoint;
		public Lot[] lots;
		public GameObject[] buildings;

		int[] buildingIndexArray;
		int buildingIndex = 0;
		bool isInitialized = false;

        /// <summary>
        /// True before the first lot, so lot 0 may be made short.
        /// </summary>
        bool isLastLotFull = true;

        public bool IsPlayerInHouse { get; set; }

        void OnDisable()
        {
            Reset();
        }

        public void Reset()
        {
            isInitialized = false;
            isLastLotFull = true;
        }
	
		public void Init()
		{
            if(isInitialized)
            {
                return;
            }

            ShuffleBuildings();
			RandomizeLot(0);

			transform.rotation = Quaternion.Euler (0, Random.Range(-180, 180), 0);
            Singleton<PlayerManager>.Instance.GetPlayer().gameObject.transform.parent.gameObject.transform.position = startingPoint.position;
            isInitialized = true;
		}
		
		void ShuffleBuildings()
		{
			buildingIndex = 0;
			buildingIndexArray = new int[buildings.Length];
			
			for(int i = 0; i < buildingIndexArray.Length; i++)
			{
				buildingIndexArray[i] = i;
				buildings[i].SetActive(false);
			}
			
			Helper.Shuffle<int>(buildingIndexArray);
		}
		
		void RandomizeLot(int lotIndex)
		{
            // A lot is forced full when the previous lot was short or it has no short form, so two
            // short lots never sit side by side. Each full lot takes the next shuffled index, so
            // no building is used twice; for example, if lot 0 rolls short, lot 1 gets
            // buildings[buildingIndexArray[0]].
            if (!isLastLotFull || lots[lotIndex].shortLot == null)
            {
			    lots[lotIndex].AssignBuilding(buildings[buildingIndexArray[buildingIndex++]]);
			    lots[lotIndex].MakeFull();
                isLastLotFull = true;
            }
            else
            {
                // 75% of eligible lots get a building and 25% are made short.
                if(Random.value > 0.25f)
                {
                    lots[lotIndex].AssignBuilding(buildings[buildingIndexArray[buildingIndex++]]);
			        lots[lotIndex].MakeFull();
                    isLastLotFull = true;
                }
                else
                {
                    lots[lotIndex].MakeShort();
                    isLastLotFull = false;
                }
            }
			
			if(++lotIndex < lots.Length)
			{
				RandomizeLot(lotIndex);
			}
		}

	}
}
