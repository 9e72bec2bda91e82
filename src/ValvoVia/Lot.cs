using UnityEngine;

namespace ValvoVia
{
	public class Lot : MonoBehaviour {
		public GameObject building;

		public GameObject fullLot;
		public GameObject shortLot;

		public bool isNorthFacing;
		public bool isSouthFacing;
		public bool isEastFacing;
		public bool isWestFacing;
			
		private bool isFull = true;

		public void MakeFull() {
			// The fullLot and shortLot swap only when a short variant exists. Otherwise fullLot is
			// left as it is.
			if (shortLot != null) { // if a shortLot exists, activate the fullLot
				fullLot.SetActive (true);
				shortLot.SetActive (false);
			}
			if (building != null) {
				// Making a lot full re-enables its building and gives it a new random facing.
				RandomizeBuilding ();
			}

			isFull = true;
		}

		public void MakeShort() {
			if (shortLot != null) { // if a shortLot exists, activate it
				fullLot.SetActive (false);
				shortLot.SetActive (true);
			}
			if (building != null) {
				building.SetActive (false);
			}
			isFull = false;
		}
			
		public void AssignBuilding(GameObject buildingGO) {
			building = buildingGO;
			// Keeps the building's own height and snaps it to the lot's x and z.
			building.transform.position = new Vector3(transform.position.x, building.transform.position.y, transform.position.z);
			building.SetActive (true);
		}

		// Randomize the direction of the building
		public void RandomizeBuilding() {
			// Activate the building
			building.SetActive(true);

			// Set the direction
			SetBuildingFacing();
		}

		// set the building to face the proper direction
		private void SetBuildingFacing() {
			// randomly choose a direction	
			int directionRandomizer =  Random.Range(0, 4);

			// Walks all four directions, starting from a random one and wrapping with % 4. Every
			// allowed direction is applied in turn, so the last allowed direction in that walk
			// wins. If no direction is allowed, the rotation stays unchanged.
			for (int i = 0; i < 4; i++) {
				switch (directionRandomizer) {
				// north
				case 0:
					if (isNorthFacing) {
						building.transform.rotation = Quaternion.Euler (0f, 0f, 0f);
					}
					break;
							
					// south
				case 1:
					if (isSouthFacing) {
						building.transform.rotation = Quaternion.Euler (0f, 180f, 0f);
					}
					break;

					// east
				case 2:
					if (isEastFacing) {
						building.transform.rotation = Quaternion.Euler (0f, 90f, 0f);
					}
					break;

					// west
				case 3:
					if (isWestFacing) {
						building.transform.rotation = Quaternion.Euler (0f, -90f, 0f);
					}
					break;
				}

				// move to the next direction
				directionRandomizer = (directionRandomizer + 1) % 4;
			}
		}
	}
}
