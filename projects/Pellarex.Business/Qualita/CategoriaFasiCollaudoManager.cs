#region Using directives


using Pellarex.Qualita;
using Pellarex.Enum;
using Pellarex.EstroAF;

#endregion

namespace Pellarex.Qualita
{
	/// <summary>
	/// Summary description for CategoriaFasiCollaudoEntity.
	/// </summary>
	public class CategoriaFasiCollaudoManager : UIManagerBase
	{
		#region Property

		protected CardCommand mServerCommand;

		/// <summary>
		/// Giving This you can manage ToolBar and handle Event Relativa
		/// </summary>
		public CategoriaFasiCollaudoEntity Entity { get { return mEntity as CategoriaFasiCollaudoEntity; } }		
		#endregion
		
		#region OnInit Event Handler
		/// <summary>
		/// This method will be called immediatly after This component has been constructed
		/// </summary>
		public override void OnInit()
		{
			base.OnInit();

			// Created after base initialization. This view also serves as the lookup for the Fase
			// column of inspection class rows.
			mServerCommand = CreateCommand<CardCommand>();
		}
		#endregion
	}
}
