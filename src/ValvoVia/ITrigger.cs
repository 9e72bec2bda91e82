/*
 * Declares a check that reports whether its trigger condition holds.
 */
namespace ValvoVia {
	public interface ITrigger {
		bool IsTriggerConditionMet();
	}
}
