/*
 * Prepares the card screen for movement numbering: OnInit creates the card command and binds the
 * CodEsercizio lookup to the "Esercizi" view.
 */
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
	public class NumerazioniMovMagManager : UIManagerBase
	{
		#region Protected

		protected CardCommand mCommand = null;

		#endregion

		#region Properties

		public NumerazioniMovMagEntity Entity {get {return mEntity as NumerazioniMovMagEntity;}}

		public CodeControlDescriptor CodEsercizio { get; protected set; }

		#endregion

		#region Ctor

		public NumerazioniMovMagManager()
			: base()
		{
		}

		#endregion

		#region Methods

		public override void OnInit()
		{
			this.mCommand = this.CreateCommand<CardCommand>();

			// CodEsercizio must already be assigned when OnInit runs, because it is dereferenced
			// here.
			CodEsercizio.ViewName = "Esercizi"; 
		}

		#endregion
	}
}
