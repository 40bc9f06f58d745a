/*
 * Declares an empty class in the TextInterpretor namespace.
 */
using TextInterpretor;

namespace TextInterpretor
{
	public class ConstrueLine
	{
	}
}
