using Pellarex.EstroAF;

namespace Configurator
{
	/// <summary>
	/// Names of the actions the Configurator managers receive in OnAllowAction/OnAction and pass to
	/// the server engines (ExecuteAction), where the engines switch on the same strings.
	/// </summary>
	public static class UserActionCore
	{
		public const string Execute = "Execute";
		public const string Refresh = "Refresh";
		public const string SelectTemplate = UIManagerBase.Action_SelectTemplate;
		public const string SaveTemplate = UIManagerBase.Action_SaveTemplate;
		public const string DeleteTemplate = UIManagerBase.Action_DeleteTemplate;
	}
}
