#region Using directives


using Pellarex.Qualita;
using Pellarex.Enum;
using Pellarex.EstroAF;

#endregion

namespace Pellarex.Qualita
{
	/// <summary>
	/// Summary description for SottoCategorieEntity.
	/// </summary>
	public class SottoCategorieManager : UIManagerBase
	{
		#region Property

		protected CardCommand mServerCommand;

		/// <summary>
		/// Giving This you can manage ToolBar and handle Event Relativa
		/// </summary>
		public SottoCategorieEntity Entity { get { return mEntity as SottoCategorieEntity; } }		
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
		/// Only defers to the base load. The SottoCategoria lookup in the documents screen reads
		/// the SottoCategorieQualita view.
		/// </summary>
		protected override void OnDataLoaded() {
			base.OnDataLoaded();
		}

		#endregion Manager Override
	}
}
