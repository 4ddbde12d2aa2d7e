using System;
using System.Linq;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Operativi;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    public partial class DocumentoVenditaManager : DocumentoOperativoManager
    {
        /// <summary>
        /// The document date follows the registration date only when it is empty or still equals
        /// the previous value carried by the event, so a date the user typed separately is kept.
        /// </summary>
        protected override void AggiornaDataDocumento(DataChangedEventArgs e)
        {
            base.AggiornaDataDocumento(e);

            if ((DBHelper.IsNullDate(Entity.DataDocumento)) || ((DateTime)e.OldValue == Entity.DataDocumento))
            {
                Entity.DataDocumento = Entity.DataRegistrazione;
                // Run the document-date change handling for the copied value, so anything that
                // depends on the document date updates as if it had been edited.
                OnDataChanged_DataDocumento();
            }
        }

        protected override void ApriImportatore(string itemName, TipologiaDocumento source, bool entrataProdottiTerzista)
        {
            // Checks run in order and only the first missing date is reported: the VAT date is
            // needed unless VAT is deferred, then the document date; the importer opens only when
            // both pass.
            if ((DBHelper.IsNullDate(Entity.DataIva)) && (!Entity.IvaEsigibilitaDifferita))
            {
                MessageList messageList = new MessageList();

                messageList.Add(new MessageItem("Inserire la Data Iva", -1, "DataIva"));
                ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
            }
            else if (DBHelper.IsNullDate(Entity.DataDocumento))
            {
                MessageList messageList = new MessageList();

                messageList.Add(new MessageItem("Inserire la Data Documento", -1, "DataDocumento"));
                ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messageList);
            }
            else
                base.ApriImportatore(itemName, source, entrataProdottiTerzista);
        }

        protected override void ImpostaViewNameListino(RigaDocumentoOperativo riga)
        {
            base.ImpostaViewNameListino(riga);
            ImpostaViewNameListinoAcquisto(riga);
        }
        protected override void OnDataSlaveChanged_Qta(RigaDocumentoOperativo riga, decimal oldValue)
        {
            /// Dai calcolatotali non devo modificare i slave, anche perchè il valore che passo come riga è in realtà il database e il restsource lo faccio nascere quando importo dai calcolatotali
            /// e quindi lo metto come currentitem e il valore in realtà sarebbe chiamato più volte, anche concettualmente non ha senso.
            if (Entity.RestSource != "calcolatotali")
            {
                // Order matters: the base updates the row, then withholding tax and the row's
                // agent commission are recalculated, and totals come last so they include both.
                base.OnDataSlaveChanged_Qta(riga, oldValue);
                Entity.CalcolaRitenutaAccontoAttiva();
                RecuperaProvvigioneAgente((RigaDocumentoVendita)riga);
                CalcolaTotali(false);
            }
        }

        protected override void OnDataSlaveChanged_PrezziSconti(RigaDocumentoOperativo riga)
        {
            /// Dai calcolatotali non devo modificare i slave, anche perchè il valore che passo come riga è in realtà il database e il restsource lo faccio nascere quando importo dai calcolatotali
            /// e quindi lo metto come currentitem e il valore in realtà sarebbe chiamato più volte, anche concettualmente non ha senso.
            if (Entity.RestSource != "calcolatotali")
            {
                base.OnDataSlaveChanged_PrezziSconti(riga);
                Entity.CalcolaRitenutaAccontoAttiva();
                RecuperaProvvigioneAgente((RigaDocumentoVendita)riga);
                CalcolaTotali(false);
            }
        }

        /// <summary>
        /// Manager Entity metodo che crea una riga nel DocumentoEntity per il servizio Detratto 
        /// </summary>
        protected void InserisciRigheDetratto()
        {
            // Existing deduction rows are deleted only when the service returns at least one row;
            // an empty result leaves the current ones in place.
            GeneraRigheDetrattoParamEntity generaParamEntity = Entity.GeneraParametriDetratto();

            RigheDetrattoResult ediResult = AlbeTorVendite.GetRigheDetratto(mServerCommand.AlbeTor, generaParamEntity);
            if (ediResult.RigheDetratto.Count > 0)
            {
                Entity.EliminaRigheDetratto();
                // Rows are added without notifications, so the slave-changed handlers do not run
                // for each new row; totals are recalculated once at the end.
                RunWithoutNotification(() =>
                {
                    RigaDocumentoVendita riga = null;
                    // New rows are numbered after the last existing row, so at least one row must
                    // already exist; Last() throws on an empty sequence.
                    int nrRiga = Entity.GetRigheDocumento<RigaDocumentoVendita>().Last().NumeroRiga + 1;
                    for (int i = 0; i <= ediResult.RigheDetratto.Count() - 1; i++)
                    {
                        if (ediResult.RigheDetratto[i].IsValid)
                        {
                            riga = (RigaDocumentoVendita)Entity.GetRigheDocumento<RigaDocumentoVendita>().CreateRow();
                            riga.IsServizioDetratto = true;
                            Entity.GetRigheDocumento<RigaDocumentoVendita>().Add(riga, nrRiga);
                            Entity.SetRigaDocumento(riga, ediResult.RigheDetratto[i]);
                            // for detratto always calcolatotali
                            Entity.CalcolaTotaliRiga(riga, Entity.CambioDocumentoEDI, Entity.Impostazioni.NoScontoSuOmaggio, Entity.TipoDocumento, Entity.CastellettoIvaEDI.LeggiAliquotaIva(riga.Iva), Entity.ValoreUnitarioIvato, Entity.QuadraImpostaInValuta, Entity.DettaglioAgentiEDI, Entity.Impostazioni.TipoScontoListino, Entity.Impostazioni.ScontoAValoreUnitario);
                        }
                        // The number advances even for invalid results, leaving gaps: with last
                        // row 5 and three results where the second is invalid, the rows get
                        // numbers 6 and 8.
                        nrRiga += 1;
                    }
                    CalcolaTotali(false);

                });
            }
        }

        protected override void ImpostaValoreAcquisto(RigaDocumentoOperativo riga, string codDep, string codCausale)
        {
            base.ImpostaValoreAcquisto(riga, codDep, codCausale);

            // riga must be a RigaDocumentoVendita, because rigaVendita is used without a null check.
            RigaDocumentoVendita rigaVendita = riga as RigaDocumentoVendita;
            ValoreAcquistoEDI ediResult = AlbeTorVendite.GetValoreAcquisto(mServerCommand.AlbeTor, riga.TipoRiga,
                        riga.Articolo, codDep, codCausale, rigaVendita.UnitaMisura, rigaVendita.FattoreConversione, Entity.TipoFamiglia, Entity.CodiceProprieta, Entity.DataDocumento);

            // The purchase value set by the base is overwritten only when the service result is
            // valid.
            if (ediResult.IsValid)
            {
                rigaVendita.ValoreAcquistoVB = ediResult.ValoreAcquisto;
            }
        }
    }
}
