/*
 * When a window stays on top: never, with terminal, always.
 */
namespace Colt.Base.Data
{
	public enum TopmostType
	{
		Never = 0,
		Terminal = 1,
		Always = 2
	}
}
