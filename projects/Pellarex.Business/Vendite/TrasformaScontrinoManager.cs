/*
 * Manages the dialog that turns a receipt into either an invoice or a DDT. After loading,
 * IsFattura picks the property and numbering views, and FromPuntoVendita decides whether printing
 * can be toggled. Choosing a property fills the numbering class from its VAT register for invoices
 * or its DDT book otherwise. Only the Ok action is sent to the server, and its result is stored on
 * the entity.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
	/// <summary>
	/// Manager di trasformazione dello scontrino in documento di vendita
	/// </summary>
	public class TrasformaScontrinoManager : UIManagerBase
	{
		/// <summary>
		/// Comando verso il server
		/// </summary>
		protected ModalCommand mServerCommand;

		public new TrasformaScontrinoEntity Entity => (TrasformaScontrinoEntity)this.mEntity;

		/// <summary>
		/// Classe di numerazione alla quale associare il nuovo documento
		/// </summary>
		public CodeControlDescriptor ClasseNumerazione { get; protected set; }

		/// <summary>
		/// Proprietà del documento
		/// </summary>
		public CodeControlDescriptor ProprietaDocumento { get; protected set; }

		/// <summary>
		/// Indica se il documento generato deve essere stampato a video
		/// </summary>
		public ControlDescriptor StampaDocumento { get; protected set; }

		/// <inheritdoc />
		public override void OnInit()
		{
			// The defaults set here are the invoice views. OnDataLoaded swaps them when the
			// receipt is not turned into an invoice.
			mServerCommand = this.CreateCommand<ModalCommand>();
			ProprietaDocumento.ViewName = "ProprietaFattureEmesse";
			ProprietaDocumento.BrowserFilter = this.ProprietaDocumento_BrowserFilter;
			ClasseNumerazione.ViewName = "SezionaliIvaAttivi";
			ClasseNumerazione.BrowserFilter = this.ClasseNumerazione_BrowserFilter;
		}

		/// <inheritdoc />
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			// Printing can be toggled only when the request comes from a point of sale.
			StampaDocumento.IsReadOnly = Entity.FromPuntoVendita ? false : true;

			if (Entity.IsFattura == false)
			{
				this.ProprietaDocumento.ViewName = "ProprietaDdtEmessi";
				this.ClasseNumerazione.ViewName = "CodBollettariVendita";
			}
		}

		/// <inheritdoc />
		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			if (e.Property == nameof(Entity.ProprietaDocumento))
			{
				// An empty property, or one that is not valid, leaves the class as it was.
				if (string.IsNullOrWhiteSpace(Entity.ProprietaDocumento) == false)
				{
					var proprieta = AlbeTorCommon.GetProprietaDocumentoVendita(mServerCommand.AlbeTor, Entity.ProprietaDocumento);
					if (proprieta.IsValid)
					{
						if (Entity.IsFattura)
						{
							// Invoices take the VAT register from the property, and other
							// documents take the DDT book.
							Entity.ClasseNumerazione = proprieta.SezionaleIva;
						}
						else
						{
							Entity.ClasseNumerazione = proprieta.Bollettario;
						}
					}
				}
			}
		}

		/// <inheritdoc />
		protected override void OnAction(string action)
		{
			// Only Ok reaches the server; any other action does nothing.
			switch (action)
			{
				case "Ok":
					var result = mServerCommand.ExecuteAction("Ok", Entity);
					Entity.Result = result;
					break;
			}
		}

		private void ProprietaDocumento_BrowserFilter(BrowserFilterArg filters)
		{
			// Lists only properties whose unit-value type equals ValoreUnitarioIvato. For invoices
			// with the warehouse already updated, it also drops properties marked Accompagnatoria.
			filters.Filters.Add(new DataParameter("ValoreUnitario", nameof(ProprietaDocumentoVendita.TipoValoreUnitario), "ATTProprieta", DataType.Int, Operator.Equal, Entity.ValoreUnitarioIvato));

			if (Entity.IsFattura && Entity.MagazzinoAggiornato)
			{
				filters.Filters.Add(new DataParameter("Accompagnatoria", nameof(ProprietaDocumentoOperativo.Accompagnatoria), null, DataType.Boolean, Operator.Equal, false));
			}
		}

		/// <summary>
		/// Classes are limited to the year of the application date.
		/// </summary>
		private void ClasseNumerazione_BrowserFilter(BrowserFilterArg filters) => filters.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, UserContext.Current.DataApplicazione.Year));
	}
}
