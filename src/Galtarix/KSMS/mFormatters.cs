/*
 * Declares mFormatters, an empty class with no members.
 */
namespace Galtarix.KSMS
{
	public class mFormatters
	{
	}
}
