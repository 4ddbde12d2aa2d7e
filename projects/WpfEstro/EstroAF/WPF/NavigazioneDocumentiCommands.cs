namespace Pellarex.EstroAF.WPF
{
	/// <summary>
	/// Action names of the document navigation tab: each is the Name of the RoutedCommand in
	/// EstroAppCommands that RibbonHelper.GetActionFromCommand returns, and the value that
	/// WindowBase.ExecuteNavigazioneDocumentiAction switches on.
	/// </summary>
	static class NavigazioneDocumentiCommands
	{
		public const string Execute = "Execute";
		public const string ZoomIn = "ZoomIn";
		public const string ZoomOut = "ZoomOut";
		public const string ScaleToFit = "ScaleToFit";
		public const string AdaptToScreen = "AdaptToScreen";
		public const string ShowRealSize = "ShowRealSize";
		public const string SaveSchema = "SaveSchema";
		public const string DeleteSchema = "DeleteSchema";
	}
}
