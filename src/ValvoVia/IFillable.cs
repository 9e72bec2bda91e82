/*
 * Declares something that can be filled by an amount of type T.
 */
namespace ValvoVia {
	public interface IFillable<T> {
		void Fill(T amount);
	}
}
