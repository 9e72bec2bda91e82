/*
 * Declares something that is repaired by an amount of type T.
 */
namespace ValvoVia {
	public interface IRepairable<T> {
		void Repair(T amount);
	}
}
