/*
 * Five script kinds with fixed values zero to four; Function is the default.
 */
namespace Pellarex.Engines
{
	public enum TipoScript
	{
		Function = 0,
		ScalarFunction = 1,
		View = 2,
		Procedure = 3,
		UserType = 4
	}
}
