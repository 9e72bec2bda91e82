/*
 * Sets the level selector's message and shows or hides its no button, whose active state follows
 * the bool passed to ShowNoButton.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValvoVia
{
    public class LevelSelectorPanel : MonoBehaviour
    {
        public Text levelSelectorText;
        public GameObject noButton;

        public void SetText(string levelSelectorMessage)
        {
            levelSelectorText.text = levelSelectorMessage;
        }

        public void ShowNoButton(bool status)
        {
            if (status)
            {
                noButton.SetActive(true);
            }
            else
            {
                noButton.SetActive(false);
            }
        }
    }
}
