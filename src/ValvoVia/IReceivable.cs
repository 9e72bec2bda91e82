/*
 * Declares something that receives an amount of type T.
 */
namespace ValvoVia {
	public interface IReceivable<T> {
		void Receive(T amount);
	}
}
