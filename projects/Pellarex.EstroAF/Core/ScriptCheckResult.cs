namespace Pellarex.EstroAF.Core
{
	/// <summary>
	/// Carries the message list from a script check; Messages is null until assigned.
	/// </summary>
	public class ScriptCheckResult
	{
		public MessageList Messages { get; set; }
	}
}
