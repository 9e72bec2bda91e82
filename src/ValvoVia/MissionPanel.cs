/*
 * Writes a mission title and description into two Text fields, one setter each.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValvoVia
{
    public class MissionPanel : MonoBehaviour
    {
        public Text missionTitle;
        public Text missionDescription;

        public void SetMissionTitle(string newMissionTitle)
        {
            missionTitle.text = newMissionTitle;
        }

        public void SetMissionDescription(string newMissionDescription)
        {
            missionDescription.text = newMissionDescription;
        }
    }
}
