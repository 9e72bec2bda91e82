/*
 * Static helper that sets the public static instance field of thirteen manager, spawner and UI
 * types to null and then forces a garbage collection.
 */
using UnityEngine;

namespace ValvoVia {
	public class SingletonClearer {
		public static void ClearSingletons() {

			if(EquipManager.instance != null) {
				EquipManager.instance = null;
			}
			if(StoreManager.instance != null) {
				StoreManager.instance = null;
			}
			if(ExfilManager.instance != null) {
				ExfilManager.instance = null;
			}
			if(GrenadeSpawner.instance != null) {
				GrenadeSpawner.instance = null;
			}
			if(InfilManager.instance != null) {
				InfilManager.instance = null;
			}
			if(LauncherGrenadeSpawner.instance != null) {
				LauncherGrenadeSpawner.instance = null;
			}
			if(RocketSpawner.instance != null) {
				RocketSpawner.instance = null;
			}
			if(WeaponSpawner.instance != null) {
				WeaponSpawner.instance = null;
			}
			if(UICursor.instance != null) {
				UICursor.instance = null;
			}
			if(UIItemStorage.instance != null) {
				UIItemStorage.instance = null;
			}
			if(LandscapeManager.instance != null) {
				LandscapeManager.instance = null;
			}
			if(JoystickTouchpad.instance != null) {
				JoystickTouchpad.instance = null;
			}
			if(FPSCounterBasic.instance != null) {
				FPSCounterBasic.instance = null;
			}
			// Runs after every field is cleared, so objects held only by those fields can be
			// reclaimed.
			System.GC.Collect();

		}
	}
}
