/*
 * Declares an object that can be examined, with no argument or result.
 */
namespace ValvoVia {
	public interface IExaminable {
		void Examine();
	}
}
