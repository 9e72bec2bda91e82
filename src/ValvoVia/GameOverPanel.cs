/*
 * Builds the end-of-mission screen. DisplayStats first has CalculateStats copy the reward and
 * reputation gain from the current mission when all exfil objectives are met. It then picks a
 * success or failure title, and a debrief line based on the mission type and whether the player is
 * alive. Finally it appends the reputation change and the money earned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValvoVia
{
    public class GameOverPanel : MonoBehaviour
    {
        public Text textTitle;

        public Text textDebrief;

        private int moneyEarned;

        private int reputationGain;

        public void DisplayStats()
        {
            CalculateStats();
            string debriefStr = string.Empty;
            if (Singleton<ObjectivesManager>.Instance.IsAllExfilObjectivesMet())
            {
                textTitle.text = "Mission Success!";
                if (Singleton<ObjectivesManager>.Instance.GetMissionType() == MissionType.Defense)
                {
                    debriefStr = "\nYou protected the house";
                }
            } 
            else
            {
                textTitle.text = "Mission Failed";
                if (Singleton<ObjectivesManager>.Instance.GetMissionType() == MissionType.Defense)
                {
                    debriefStr = "\nThe zombies broke into the house";
                }
                // Checked after the defense message, so a dead player's line replaces the house
                // one.
                if (!Singleton<PlayerManager>.Instance.GetPlayer().GetIsAlive())
                {
                    debriefStr = "\nThe zombies took you down.";
                }
                // A failed mission always reports a reputation change of -1, whatever
                // CalculateStats left in the field.
                reputationGain = -1;
            }
            debriefStr = debriefStr + "\n";
            debriefStr = debriefStr + "\nReputation Change: " + reputationGain;
            debriefStr = debriefStr + "\n";
            debriefStr = debriefStr + "\nMoney Earned: $" + moneyEarned;

            textDebrief.text = debriefStr;
        }

        private void CalculateStats()
        {
            if (Singleton<ObjectivesManager>.Instance.IsAllExfilObjectivesMet())
            {
                moneyEarned = Singleton<MissionManager>.Instance.GetCurrentMission().thisReward;
                reputationGain = Singleton<MissionManager>.Instance.GetCurrentMission().thisReputationGain;
            }
        }
    }
}
