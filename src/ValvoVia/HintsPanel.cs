/*
 * Writes a fixed list of gameplay hints into textHints, one per line, each time the panel is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValvoVia
{
    public class HintsPanel : MonoBehaviour
    {
        public Text textTitle;

        public Text textHints;

        private void OnEnable()
        {
            // The text is rebuilt from empty on every OnEnable, so showing the panel again
            // replaces the hints rather than appending to them.
            string hints = string.Empty;

            hints = hints + "Touch the left side to move, touch the right side to aim.\n";
            hints = hints + "The icon in top left corner shows your character stats.\n";
            hints = hints + "If you become dehydrated, you will move slowly.\n";
            hints = hints + "Use your machete to chop down trees to get wood.\n";
            hints = hints + "Food is eaten automatically to slowly restore hitpoints.\n";
            hints = hints + "Use your base facilities to store extra supplies.\n";
            hints = hints + "Search the nearby city for supplies and ammo.\n";
            hints = hints + "Rumor says the military stashed ammo underground.\n";
            hints = hints + "Install a beacon in the tower to get rescued by helicopter!\n";

            textHints.text = hints;
        }
    }
}
