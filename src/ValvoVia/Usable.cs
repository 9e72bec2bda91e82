using UnityEngine;

namespace ValvoVia
{
	// Items that have a Use option (eg. binocular, etc.)
	public class Usable : Item, IUsable
	{
		/// <summary>
		/// Only forwards to the base, so subclasses can chain their OnDisable calls through here.
		/// </summary>
		protected override void OnDisable () {
			base.OnDisable();
		}

		// use this item; not available by default
		public virtual void Use() {
			// An inactive item closes the menu. Subclasses do the real use after this base call.
			if (!gameObject.activeInHierarchy) {
				Singleton<UIManager>.Instance.HideMenu();
				return;
			}
		}
	}
}
