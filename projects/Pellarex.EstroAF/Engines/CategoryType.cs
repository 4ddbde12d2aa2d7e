/*
 * An enumeration of five value categories, numbered zero to four in declaration order.
 */
namespace Pellarex.Engines
{
	public enum CategoryType {
		Text,
		Numeric,
		Date,
		Binary,
		Variant
		}
}
