/*
 * Declares an object that can be used, with no argument or result.
 */
namespace ValvoVia {
	public interface IUsable {
		void Use();
	}
}
