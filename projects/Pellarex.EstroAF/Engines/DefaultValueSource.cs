/*
 * Two choices with fixed values; Template is zero, so it is the default of an unset field.
 */
namespace Pellarex.Engines
{
	public enum DefaultValueSource
	{
		Template = 0,
		ForceOnAll = 1
	}
}
