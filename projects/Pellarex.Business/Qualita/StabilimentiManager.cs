#region Using directives


using Pellarex.Qualita;
using Pellarex.Enum;
using Pellarex.EstroAF;

#endregion

namespace Pellarex.Qualita
{
	/// <summary>
	/// Summary description for StabilimentiEntity.
	/// </summary>
	public class StabilimentiManager : UIManagerBase
	{
		#region Property

		protected CardCommand mServerCommand;

		/// <summary>
		/// Giving This you can manage ToolBar and handle Event Relativa
		/// </summary>
		public StabilimentiEntity Entity { get { return mEntity as StabilimentiEntity; } }		
		#endregion
		
		#region OnInit Event Handler
		/// <summary>
		/// This method will be called immediatly after This component has been constructed
		/// </summary>
		public override void OnInit()
		{
			base.OnInit();

			// Created after base initialization. This screen adds no lookups, filters or field
			// rules beyond the base card behaviour.
			mServerCommand = CreateCommand<CardCommand>();
		}
		#endregion
		
		#region Manager Override
		
		/// <summary>
		/// Only defers to the base load. The Sede lookup in the documents screen reads the
		/// Stabilimenti view.
		/// </summary>
		protected override void OnDataLoaded() {
			base.OnDataLoaded();
		}

		#endregion Manager Override
	}
}
