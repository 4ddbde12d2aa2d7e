/*
 * An internal enum of three values; Last is zero, so it is the default.
 */
namespace Pellarex.Engines
{
	enum ZipVersion
	{
		Last = 0,
		XmlData = 1,
		Unknown = 2
	}
}
