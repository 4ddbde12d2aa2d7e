/*
 * Drives a modal that lists past order lines with their prices for a counterpart and product, so
 * one line's prices can be taken back. Loading picks the counterpart view from the registry type
 * and shows only as many discount columns as the entity allows. It shows the purchase-value column
 * only for passive-cycle documents and locks product, unit and quantity when a product is already
 * given. Changing the product fetches its data to fill in unit and quantity. Both "Ok" and a user
 * select on the list pass the current row to RiempiResult. RiempiResult builds a
 * StoricoPrezziResult from that row plus the entity's product, quantity and NuovaRiga, and stores
 * it on the entity.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Pellarex.Common;
using Pellarex.Vendite;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;

namespace Pellarex.Operativi
{
    public class StoricoPrezziManager : Pellarex.EstroAF.UIManagerBase
    {
		Pellarex.EstroAF.ModalCommand mServerCommand;
        //
        // Riferimenti ai campi della Entity
        //

		public StoricoPrezziEntity Entity { get { return (StoricoPrezziEntity)mEntity; } }

        //
        // Gestori collegati alla testa del documento
        //

		public EstroAF.ListViewControlDescriptor RigheOrdini { get; protected set; }

		public EstroAF.CodeControlDescriptor Controparte { get; protected set; }

		public EstroAF.CodeControlDescriptor Prodotto { get; protected set; }

		public EstroAF.CodeControlDescriptor UnitaMisura { get; protected set; }

		public EstroAF.ControlDescriptor Quantita { get; protected set; }

		private bool mSvuotaFiltri;

        //
        // Constructor
        //

        public StoricoPrezziManager()
        {
        }

        //
        // Gestione dei metodi delle classi bae
        //

        public override void OnInit()
        {
            base.OnInit();

			// Used by the "Refresh" action and, through its AlbeTor member, by the product lookup
			// in OnDataChanged.
			mServerCommand = CreateCommand<EstroAF.ModalCommand>();

			// Registers a format named "ValutaRighe" with six decimals and an empty symbol.
			this.FormatInfoList.Add("ValutaRighe", new EstroAF.FormatInfo() { DecimalNumber = 6, Symbol = "" });

			// The counterpart starts locked; OnDataLoaded unlocks it only in the supplier branch.
			Controparte.IsReadOnly = true;

			this.RigheOrdini.UserSelect = this.RigheOrdini_UserSelect;
        }

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

            // Cliente uses the clients view and Lead uses the leads view. Any other type falls to
            // the suppliers view and is the only case made editable.
            if (this.Entity.TipoAnagrafica == Enum.TipoAnagrafica.Cliente)
			    this.Controparte.ViewName = "AnagraficaClienti";
            else if (this.Entity.TipoAnagrafica == Enum.TipoAnagrafica.Lead)
                this.Controparte.ViewName = "AnagraficaLeads";
            else
            {
                this.Controparte.ViewName = "AnagraficaFornitori";
                this.Controparte.IsReadOnly = false;
            }

            // All four discount columns are hidden first, then the first NumeroSconti are shown
            // again. For example, NumeroSconti 2 leaves Sconto3 and Sconto4 hidden. A value of 0
            // or less hides all four, and a value above 4 shows nothing more.
            for (int Sconto = 1; Sconto <= 4; Sconto++)
                RigheOrdini.HiddenColumns.Add("Sconto" + Sconto);

            for (int Sconto = 1; Sconto <= this.Entity.NumeroSconti; Sconto++)
                RigheOrdini.HiddenColumns.Remove("Sconto" + Sconto);

            // The purchase value column is visible only when the document type belongs to the
            // passive cycle.
            if (UtilityGestionale.TipoFamiglia(this.Entity.TipoDocumento) == TipoFamigliaDocumento.CicloPassivo)
                RigheOrdini.HiddenColumns.Remove("ValoreAcquistoVB");
            else
                RigheOrdini.HiddenColumns.Add("ValoreAcquistoVB");


            this.Prodotto.ViewName = "AnagraficaArticoliServizi";
            // A preset product locks product, unit and quantity together; a null or
            // whitespace-only product leaves all three editable.
            this.Prodotto.IsReadOnly = !string.IsNullOrWhiteSpace(this.Entity.Prodotto);

            
            this.UnitaMisura.ViewName = "UnitaMisura";
            this.UnitaMisura.IsReadOnly = !string.IsNullOrWhiteSpace(this.Entity.Prodotto);

            this.Quantita.IsReadOnly = !string.IsNullOrWhiteSpace(this.Entity.Prodotto);
        }

		protected override void OnDataChanged(EstroAF.DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            // Only a non-blank Prodotto triggers the lookup; clearing the product leaves unit and
            // quantity as they were.
            if (e.Property == "Prodotto" && !string.IsNullOrWhiteSpace(this.Entity.Prodotto))
            {
                // The product is looked up as of DataDocumentoA.
                ProdottiOperativi Articolo = AlbeTorCommon.GetProdottiStoricoPrezzi(mServerCommand.AlbeTor, this.Entity.Prodotto, this.Entity.DataDocumentoA);

                // When the lookup is not valid, unit and quantity stay unchanged.
                if (Articolo.IsValid)
                {
                    // Clients and leads get the sales unit, any other type gets the purchase unit,
                    // and quantity is reset to 1 in both cases.
                    if (this.Entity.TipoAnagrafica == Enum.TipoAnagrafica.Cliente || this.Entity.TipoAnagrafica == Enum.TipoAnagrafica.Lead)
                        this.Entity.UnitaMisura = Articolo.UnitaMisuraVendita;
                    else
                        this.Entity.UnitaMisura = Articolo.UnitaMisuraAcquisto;
                    
                    this.Entity.Quantita = 1;
                }
            }
        }

        /// <summary>
        /// Metodo che implementa le azioni del modal
        /// </summary>
        protected override void OnAction(string action)
        {
            base.OnAction(action);

            if (action == "Refresh")
            {
                // The Refresh result is not examined, and Entity.Result is not set.
                EstroAF.ResultEntity risultato = mServerCommand.ExecuteAction(action, this.Entity);

                return;
            }

            if (action == "Ok")
            {
                // Ok does not close the window here, unlike the user-select path, which sets
                // CloseWindow.
                RigaOrdineStoricoPrezzi Riga = RigheOrdini.CurrentItem as RigaOrdineStoricoPrezzi;
                RiempiResult(Riga);
                return;
            }
        }

		protected override EstroAF.MessageList OnBeforeAction(string action)
        {
            if (action == "Ok")
            {
                // With no order line selected, a warning list is returned in place of the base
                // result.
                if ((this.RigheOrdini.CurrentItem as RigaOrdineStoricoPrezzi) == null)
                    return new EstroAF.MessageList() { new EstroAF.MessageItem("Non è stata selezionata nessuna riga", -1, EstroAF.MessageType.Warning) };
            }


            return base.OnBeforeAction(action);
        }

		/// <summary>
		/// Price and discount fields come from the row, while product, quantity and NuovaRiga come
		/// from the entity. A null row leaves Entity.Result unchanged. The method is virtual, so
		/// derived managers can replace how the result is built.
		/// </summary>
		protected virtual void RiempiResult(RigaOrdineStoricoPrezzi riga)
        {
            if (riga != null)
            {
                StoricoPrezziResult Result = new StoricoPrezziResult()
                {
                    ValoreUnitario = riga.ValoreUnitario,
                    Sconto1 = riga.Sconto1,
                    Sconto2 = riga.Sconto2,
                    Sconto3 = riga.Sconto3,
                    Sconto4 = riga.Sconto4,
                    ScontoAValore = riga.ScontoAValore,
                    UnitaMisura = riga.UnitaMisura,
                    Prodotto = this.Entity.Prodotto,
                    Quantita = this.Entity.Quantita,
                    NuovaRiga=this.Entity.NuovaRiga
                };

                this.Entity.Result = Result;
            }
		}

        /// <summary>
        /// Gestore per l'handler Cerca della riga Ordini
        /// </summary>
        private void RigheOrdini_UserSelect(EstroAF.UserSelectArg arg)
        {
            RigaOrdineStoricoPrezzi Riga = RigheOrdini.CurrentItem as RigaOrdineStoricoPrezzi;

            if (Riga != null)
            {
                RiempiResult(Riga);

                // The window closes only when a row was selected; otherwise it stays open with no
                // result set.
                arg.CloseWindow = true;
            }
        }
    }
}
