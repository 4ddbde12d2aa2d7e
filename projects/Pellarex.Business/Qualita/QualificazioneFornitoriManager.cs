#region Using directives


using Pellarex.Qualita;
using Pellarex.EstroAF;

#endregion

namespace Pellarex.Qualita
{
	/// <summary>
	/// Summary description for QualificazioneFornitoriEntity.
	/// </summary>
	public class QualificazioneFornitoriManager : UIManagerBase
	{
		#region Property

		protected CardCommand mServerCommand;

        public QualificazioneFornitoriEntity Entity => mEntity as QualificazioneFornitoriEntity;

        #endregion
		
		#region OnInit Event Handler
		/// <summary>
		/// This method will be called immediatly after This component has been constructed
		/// </summary>
		public override void OnInit()
		{
			// Only creates the card command. This view feeds the class lookups of the supplier
			// qualification criteria screen.
			mServerCommand = CreateCommand<CardCommand>();
		}
		#endregion
	}
}
