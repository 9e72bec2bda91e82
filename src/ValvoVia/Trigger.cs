/*
 * Provides trigger conditions as components that share one check, IsTriggerConditionMet. The base
 * condition always holds and ManualTrigger never holds. DayTrigger holds once enough days have
 * elapsed, and QuestTrigger depends on whether a named quest is completed.
 */
using UnityEngine;

namespace ValvoVia
{
    public class DayTrigger : Trigger
    {
        public int requiredDays;

        public DayTrigger()
        {
            
        }

        public override bool IsTriggerConditionMet()
        {
            // With requiredDays 3, two elapsed days give false and three give true. A value of
            // zero or less always holds.
            return Singleton<DayAndTimeManager>.Instance.GetDaysElapsed() >= requiredDays;
        }
    }

    public class ManualTrigger : Trigger
    {
        public ManualTrigger()
        {
            
        }

        public override bool IsTriggerConditionMet()
        {
            return false;
        }
    }

    public class QuestTrigger : Trigger
    {
        public string questIdentifier;
        public bool isTriggeredUponCompletion;

        public QuestTrigger()
        {

        }

        public override bool IsTriggerConditionMet()
        {
            bool questCompleted = Singleton<QuestManager>.Instance.IsQuestCompleted(questIdentifier);
            // When this flag is false, the condition holds only while the quest is still
            // incomplete.
            if (isTriggeredUponCompletion)
            {
                return questCompleted;
            }
            return !questCompleted;
        }
    }

	public class Trigger : MonoBehaviour, ITrigger {

	    public Trigger()
	    {
	        
	    }

	    public virtual bool IsTriggerConditionMet()
	    {
	        return true;
	    }
	}
}
