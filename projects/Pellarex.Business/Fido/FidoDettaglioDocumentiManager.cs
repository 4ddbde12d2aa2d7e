#region File Overview
/* **** CLASSE *****************************************************************
	NOME:			FidoDettaglioDocumentiManager.cs
	NAMESPACE:		Pellarex.Fido

	DESCRIZIONE:	UIManager di FidoDettaglioDocumentiManager

	VERSIONE:		0.1
*******************************************************************************/
#endregion

using Pellarex.EstroAF;

namespace Pellarex.Fido
{
	/// <summary>
	/// Lists the documents behind a client's credit exposure. Selecting a row opens the card that
	/// matches the row's document type.
	/// </summary>
	public class FidoDettaglioDocumentiManager : UIManagerBase
	{
		public FidoDettaglioDocumentiEntity Entity
		{
			// This is a direct cast, so a mismatched entity type throws here instead of giving
			// null.
			get { return (FidoDettaglioDocumentiEntity)mEntity; }
		}

		public ListViewControlDescriptor DettaglioDocumento					{	get; protected set; }

		protected ModalCommand	 mServerCommand;

		public override void OnInit()
		{
			mServerCommand							= CreateCommand<ModalCommand>();
			// The handler is attached to DettaglioDocumenti, not to DettaglioDocumento.
			DettaglioDocumenti.UserSelect			= DettaglioDocumenti_UserSelect;
		}

		public ListViewControlDescriptor DettaglioDocumenti					{	get; protected set; }

		private void DettaglioDocumenti_UserSelect(UserSelectArg arg)
		{
			// The window stays open after any selection, so several documents can be opened in
			// turn.
			arg.CloseWindow							= false;
			if (arg.CurrentItem!=null)
			{
                RigaDettaglioDocumento rigaDettaglioDocumento	= arg.CurrentItem as RigaDettaglioDocumento;
                Pellarex.Enum.TipologiaDocumento tipoDocumento = rigaDettaglioDocumento.TipoDocumento;

				if(	tipoDocumento == Pellarex.Enum.TipologiaDocumento.DDTRicevuto)
				{
					// The card name is derived from the document type alone.
					ClientCommand.ShowCard(Pellarex.Common.ItemName.GetItemName(rigaDettaglioDocumento.TipoDocumento), rigaDettaglioDocumento.IdDoc);
				}
				else
				if(	tipoDocumento ==  Pellarex.Enum.TipologiaDocumento.DDTEmesso ||
					tipoDocumento == Pellarex.Enum.TipologiaDocumento.FatturaAccompagnatoria ||
					tipoDocumento == Pellarex.Enum.TipologiaDocumento.FatturaEmessa ||
					tipoDocumento == Pellarex.Enum.TipologiaDocumento.NotaDiCreditoEmessa ||
					tipoDocumento == Pellarex.Enum.TipologiaDocumento.NotaDiDebito
					)
				{
					ClientCommand.ShowCard(Pellarex.Common.ItemName.GetItemName(rigaDettaglioDocumento.TipoDocumento), rigaDettaglioDocumento.IdDoc);
				}
				else
				if(	tipoDocumento == Pellarex.Enum.TipologiaDocumento.Fattura ||
					tipoDocumento == Pellarex.Enum.TipologiaDocumento.Nota)
				{
					// Invoices and notes also need the register type to choose the card, and they
					// pass "PrimeNoteDocumenti" as an extra argument. Types not listed in any
					// branch open nothing.
					ClientCommand.ShowCard(Pellarex.Common.ItemName.GetItemName(rigaDettaglioDocumento.TipoDocumento, rigaDettaglioDocumento.TipoRegistro), "PrimeNoteDocumenti", rigaDettaglioDocumento.IdDoc);
				}
			}
		}
	}
}
