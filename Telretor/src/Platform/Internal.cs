/*
 * Declares the Internal class, which has no members.
 */
namespace Telretor.Platform
{
	public class Internal
	{
	}
}
