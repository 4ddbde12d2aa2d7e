/*
 * Drives a screen that lists documents matching filter criteria and deletes them through a server
 * command. OnInit creates the server command and sets the lookup views and callbacks on the
 * descriptors, so it has to run before any action is handled. When the document type changes,
 * OnDataChanged clears the dependent filters and chooses the counterpart, property and numbering
 * lookup views for that type, along with the list columns to hide. AbilitaCampi locks or unlocks
 * the filter controls from the same type and resets the filters when no type is set. "Refresh" and
 * "Save" pass the whole Entity to the server command, under the action names "Refresh" and
 * "Cancella".
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Operativi
{
    public class CancellazioneDocumentiManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit and null before then. The "Refresh" and "Save" actions pass the
        /// current Entity through it to the server.
        /// </summary>
        protected ActionViewCommand mServerCommand;

        public CodeControlDescriptor TipoDocumento { get; protected set; }

        public CodeControlDescriptor Controparte { get; protected set; }

        public CodeControlDescriptor ProprietaDocumento { get; protected set; }

        public CodeControlDescriptor Numerazione { get; protected set; }

        /// <summary>
        /// Turned read-only or editable in AbilitaCampi together with the other filter controls.
        /// </summary>
        public ControlDescriptor AbilitazioneControlli { get; protected set; }

        public ListViewControlDescriptor Documenti { get; protected set; }

        /// <summary>
        /// Casts the base entity with "as", so this is null if the loaded entity is of another
        /// type.
        /// </summary>
        public CancellazioneDocumentiEntity Entity { get { return mEntity as CancellazioneDocumentiEntity; } }

        /// <summary>
        /// Remembers which counterpart list the "LeadsCliente" toggle last selected. It starts as
        /// Lead and only the toggle changes it; a change of document type does not reset it.
        /// </summary>
        private Pellarex.Enum.TipoAnagrafica mTipoAngrafica = TipoAnagrafica.Lead;

        public CancellazioneDocumentiManager()
        {
        }

        public override void OnInit()
        {
            // The other handlers depend on this command existing, so it is created before anything
            // else.
            mServerCommand = CreateCommand<ActionViewCommand>();

            TipoDocumento.ViewName = "TipologieDocumento";
            // Limits the document-type lookup to the entity's document family; see
            // TipoDocumento_BrowserFilter.
            TipoDocumento.BrowserFilter = TipoDocumento_BrowserFilter;

            Controparte.ViewName = "Anagrafiche";
            
            ProprietaDocumento.ViewName = "ProprietaDocEme";
            Numerazione.ViewName = "SezionaliIva";
            // The numbering lookup gets a year filter taken from the date criteria; see
            // Numerazione_BrowserFilter.
            Numerazione.BrowserFilter = Numerazione_BrowserFilter;

            // Selecting a row in the list opens that document's card instead of choosing a value.
            Documenti.UserSelect = Documenti_UserSelect;
        }

        protected override void OnAction(string action)
        {
            // Every action, including unknown ones, still reaches base.OnAction after this switch.
            switch (action)
            {
                case "LeadsCliente":
                    // The chosen counterpart belongs to the list being replaced, so it is cleared
                    // before the switch.
                    Entity.Controparte = 0;
                    // The toggle only matters for sales offers; for any other type only the
                    // counterpart is cleared.
                    if (Entity.TipoDocumento == TipologiaDocumento.OffertaDiVendita)
                    {
                        // Flips between clients and leads. With the field at Lead, the view
                        // becomes "AnagraficaClienti" and the field becomes Cliente; the next
                        // toggle goes back.
                        if (mTipoAngrafica == TipoAnagrafica.Lead)
                        {
                            Controparte.ViewName = "AnagraficaClienti";
                            mTipoAngrafica = TipoAnagrafica.Cliente;
                        }
                        else
                        {
                            Controparte.ViewName = "AnagraficaLeads";
                            mTipoAngrafica = TipoAnagrafica.Lead;
                        }
                    }
                    break;

                case "Refresh":
                    mServerCommand.ExecuteAction("Refresh", Entity);
                    break;

                case "Cancel":
                    // Clears the listed documents. The filter values are left as they are.
                    Entity.Documenti = null;
                    break;

                case "Save":
                    // Deletion runs on the server with the whole entity as input. It counts as
                    // successful only if a result comes back with no messages.
                    ResultEntity result = mServerCommand.ExecuteAction("Cancella", Entity);
                    if (result != null && !result.HasMessages)
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Cancellazione avvenuta con successo", -1));
                        // After deletion the controls are re-evaluated. If the type is Nessuno,
                        // this also resets the filters.
                        AbilitaCampi();
                    }
                    break;
            }

            base.OnAction(action);
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // The base handler runs first, so Entity already holds the new value when the type
            // checks below read it.
            base.OnDataChanged(e);

            if (e.Property == "TipoDocumento")
            {
                // Counterpart, property and numbering codes belong to the previous document type,
                // so they are cleared before the new lookup views are set.
                Entity.Controparte = 0;
                Entity.Proprieta = string.Empty;
                Entity.Numerazione = string.Empty;

                // Only the active and passive cycle families change the counterpart view. Any
                // other family keeps the view that was set last.
                switch (Entity.TipoFamiglia)
                {
                    case TipoFamigliaDocumento.CicloAttivo:
                        // BXU draws its counterpart from suppliers and sales offers from leads.
                        // Every other active-cycle type uses clients.
                        if (Entity.TipoDocumento == TipologiaDocumento.BXU)
                        {
                            Controparte.ViewName = "AnagraficaFornitori";
                        }
                        else if (Entity.TipoDocumento == TipologiaDocumento.OffertaDiVendita)
                        {
                            Controparte.ViewName = "AnagraficaLeads";
                        }
                        else
                        {
                            Controparte.ViewName = "AnagraficaClienti";
                        }
                        break;
                    case TipoFamigliaDocumento.CicloPassivo:
                        // FDTPassiva is the one passive-cycle type whose counterpart comes from
                        // clients.
                        if (Entity.TipoDocumento == TipologiaDocumento.FDTPassiva)
                        {
                            Controparte.ViewName = "AnagraficaClienti";
                        }
                        else
                        {
                            Controparte.ViewName = "AnagraficaFornitori";
                        }
                        break;
                }
                // AbilitaCampi runs before the two view setters. The setters read only
                // TipoDocumento, which AbilitaCampi does not change.
                AbilitaCampi();
                ImpostaViewNameProprieta();
                ImpostaViewNameNumerazione();
            }
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            AbilitaCampi();
        }

        private void TipoDocumento_BrowserFilter(BrowserFilterArg arg)
        {
            // With the Contabile family the lookup lists types of both cycles. Example: the filter
            // becomes Famiglia In {CicloAttivo, CicloPassivo}. Any other family matches exactly.
            if (Entity.TipoFamiglia == TipoFamigliaDocumento.Contabile)
            {
                List<int> tipoFunzioni = new List<int>();

                tipoFunzioni.Add((int)TipoFamigliaDocumento.CicloAttivo);
                tipoFunzioni.Add((int)TipoFamigliaDocumento.CicloPassivo);

                arg.Filters.Add(new DataParameter("Famiglia", "Famiglia", "STDTipologieDocumento", DataType.Int, Operator.In, tipoFunzioni.ToArray()));
            }
            else
            {
                arg.Filters.Add(new DataParameter("Famiglia", "Famiglia", "STDTipologieDocumento", DataType.Int, Operator.Equal, Entity.TipoFamiglia));
            }
        }

        private void Documenti_UserSelect(UserSelectArg arg)
        {
            // Nothing happens unless a row is selected and a document type is chosen. The type
            // decides which card opens.
            if (arg.CurrentItem != null && Entity.TipoDocumento != TipologiaDocumento.Nessuno)
            {
                // Keeps the list window open, so the user comes back to it after looking at the
                // card.
                arg.CloseWindow = false;
                RigaDocumentoDaCancellare currentRow = arg.CurrentItem as RigaDocumentoDaCancellare;

                ClientCommand.ShowCard(ItemName.GetItemName(Entity.TipoDocumento), currentRow.IdDoc);
            }
        }

        private void Numerazione_BrowserFilter(BrowserFilterArg arg)
        {
            // Takes the year from the document-from date. If that is a null date, it uses the
            // registration-from date. If both are null dates, anno is 0.
            int anno = (DBHelper.IsNullDate(Entity.DaDataDocumento)) ? ((DBHelper.IsNullDate(Entity.DaDataRegistrazione)) ? 0 : Entity.DaDataRegistrazione.Year) : Entity.DaDataDocumento.Year;

            // With anno 0 no year filter is added, and the numbering lookup is not limited by
            // year.
            if (anno != 0)
            {
                // Document types not listed in any case below add no filter, even when a year is
                // known.
                switch (Entity.TipoDocumento)
                {
                    case TipologiaDocumento.OffertaDiVendita:
                    case TipologiaDocumento.OrdineDaCliente:
                    case TipologiaDocumento.BXU:
                    case TipologiaDocumento.RichiestaOppoFornitore:
                    case TipologiaDocumento.OrdineAFornitore:
                    case TipologiaDocumento.OrdineLavorazione:
                    case TipologiaDocumento.DDTEmesso:
                    case TipologiaDocumento.DDTRicevuto:
                    case TipologiaDocumento.FDTPassiva:
                        {
                            arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, anno));
                            break;
                        }
                    case TipologiaDocumento.FatturaImmediata:
                    case TipologiaDocumento.FatturaAssimilata:
                    case TipologiaDocumento.NotaDiCreditoEmessa:
                    case TipologiaDocumento.FatturaRicevuta:
                    case TipologiaDocumento.NotaDiCreditoRicevuta:
                        {
                            // For these invoice types the filter field follows the current
                            // numbering view. The contabili views filter on CodEsercizio and every
                            // other view filters on Anno.
                            if (Numerazione.ViewName == "SezionaliContabili" || Numerazione.ViewName == "SezionaliContabiliProvv")
                            {
                                arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, anno));
                            }
                            else
                            {
                                arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, anno));
                            }
                            break;
                        }
                    case TipologiaDocumento.RiepilogoFatture:
                    case TipologiaDocumento.RiepilogoNoteDiCredito:
                    case TipologiaDocumento.RiepilogoFattureRicevute:
                    case TipologiaDocumento.FattureRicConPrv:
                    case TipologiaDocumento.NotaCrConPrv:
                        {
                            // These summary and provisional types always filter on CodEsercizio.
                            // ImpostaViewNameNumerazione points them to the
                            // "SezionaliContabiliProvv" view.
                            arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, anno));
                            break;
                        }
                }
            }
        }


        private void ImpostaViewNameNumerazione()
        {
            // Clearing first lets columns hidden for a previous type show again. For a type with
            // no case here, nothing stays hidden and the numbering view stays as before.
            Documenti.HiddenColumns.Clear();
            // Each case hides two of the three numbering columns (Classe, Bollettario,
            // SezionaleIva). The column that stays visible matches the numbering view chosen.
            switch (Entity.TipoDocumento)
            {
                case TipologiaDocumento.OffertaDiVendita:
                    Numerazione.ViewName = "CodClasseOfferteVendita";
                    Documenti.HiddenColumns.Add("Bollettario");
                    Documenti.HiddenColumns.Add("SezionaleIva");
                    break;
                case TipologiaDocumento.OrdineDaCliente:
                    Numerazione.ViewName = "CodClasseOrdiniAttivi";
                    Documenti.HiddenColumns.Add("Bollettario");
                    Documenti.HiddenColumns.Add("SezionaleIva");
                    break;
                case TipologiaDocumento.DDTEmesso:
                case TipologiaDocumento.BXU:
                    Numerazione.ViewName = "CodBollettariVendita";
                    Documenti.HiddenColumns.Add("Classe");
                    Documenti.HiddenColumns.Add("SezionaleIva");
                    break;
                case TipologiaDocumento.FatturaImmediata:
                case TipologiaDocumento.FatturaAssimilata:
                case TipologiaDocumento.NotaDiCreditoEmessa:
                    Numerazione.ViewName = "SezionaliIvaAttivi";
                    Documenti.HiddenColumns.Add("Classe");
                    Documenti.HiddenColumns.Add("Bollettario");
                    break;
                case TipologiaDocumento.OrdineAFornitore:
                    Numerazione.ViewName = "CodClasseOrdiniPassivi";
                    Documenti.HiddenColumns.Add("SezionaleIva");
                    Documenti.HiddenColumns.Add("Bollettario");
                    break;
                case TipologiaDocumento.DDTRicevuto:
                case TipologiaDocumento.FDTPassiva:
                    Numerazione.ViewName = "CodBollettariAcquisto";
                    Documenti.HiddenColumns.Add("Classe");
                    Documenti.HiddenColumns.Add("SezionaleIva");
                    break;
                case TipologiaDocumento.FatturaRicevuta:
                case TipologiaDocumento.NotaDiCreditoRicevuta:
                    Numerazione.ViewName = "SezionaliIvaPassivi";
                    Documenti.HiddenColumns.Add("Classe");
                    Documenti.HiddenColumns.Add("Bollettario");
                    break;
                case TipologiaDocumento.OrdineLavorazione:
                    Numerazione.ViewName = "CodClasseOrdiniLavTerzisti";
                    Documenti.HiddenColumns.Add("Bollettario");
                    Documenti.HiddenColumns.Add("SezionaleIva");
                    break;
                case TipologiaDocumento.RichiestaOppoFornitore:
                    Numerazione.ViewName = "CodClasseRichOfferteForn";
                    Documenti.HiddenColumns.Add("Bollettario");
                    Documenti.HiddenColumns.Add("SezionaleIva");
                    break;
                case TipologiaDocumento.RiepilogoFatture:
                case TipologiaDocumento.RiepilogoNoteDiCredito:
                case TipologiaDocumento.RiepilogoFattureRicevute:
                case TipologiaDocumento.FattureRicConPrv:
                case TipologiaDocumento.NotaCrConPrv:
                    // Numerazione_BrowserFilter compares against this view name to decide between
                    // the CodEsercizio and Anno filters.
                    Numerazione.ViewName = "SezionaliContabiliProvv";
                    Documenti.HiddenColumns.Add("Classe");
                    Documenti.HiddenColumns.Add("Bollettario");
                    break;
            }

        }

        private void ImpostaViewNameProprieta()
        {
            // Document types without a case keep the property view set before, either the one from
            // OnInit or the one chosen for an earlier type.
            switch (Entity.TipoDocumento)
            {
                case TipologiaDocumento.OffertaDiVendita:
                    ProprietaDocumento.ViewName = "ProprietaOfferteDiVendita";
                    break;
                case TipologiaDocumento.OrdineDaCliente:
                    ProprietaDocumento.ViewName = "ProprietaOrdineDaCliente";
                    break;
                case TipologiaDocumento.DDTEmesso:
                    ProprietaDocumento.ViewName = "ProprietaDdtEmessi";
                    break;
                case TipologiaDocumento.BXU:
                    ProprietaDocumento.ViewName = "ProprietaDdtEmessiAFornitore";
                    break;
                case TipologiaDocumento.OrdineAFornitore:
                    ProprietaDocumento.ViewName = "ProprietaOrdiniAFornitore";
                    break;
                case TipologiaDocumento.DDTRicevuto:
                    ProprietaDocumento.ViewName = "ProprietaDdtRicevuti";
                    break;
                case TipologiaDocumento.FDTPassiva:
                    ProprietaDocumento.ViewName = "ProprietaDdtRicevutiDaCliente";
                    break;
                case TipologiaDocumento.FatturaImmediata:
                    ProprietaDocumento.ViewName = "ProprietaFattureEmesse";
                    break;
                case TipologiaDocumento.RiepilogoFatture:
                    ProprietaDocumento.ViewName = "ProprietaFattureEmesseProvv";
                    break;
                case TipologiaDocumento.RiepilogoNoteDiCredito:
                    ProprietaDocumento.ViewName = "ProprietaNoteDiCreditoEmeProvv";
                    break;
                case TipologiaDocumento.RiepilogoFattureRicevute:
                    ProprietaDocumento.ViewName = "ProprietaRicevuteFiscaliProvv";
                    break;
                case TipologiaDocumento.FatturaRicevuta:
                    ProprietaDocumento.ViewName = "ProprietaFattureRicevute";
                    break;
                case TipologiaDocumento.FattureRicConPrv:
                    ProprietaDocumento.ViewName = "ProprietaFattureRicevuteProvv";
                    break;
                case TipologiaDocumento.NotaDiCreditoRicevuta:
                    ProprietaDocumento.ViewName = "ProprietaNoteDiCreditoRicevute";
                    break;
                case TipologiaDocumento.NotaCrConPrv:
                    ProprietaDocumento.ViewName = "ProprietaNoteDiCreditoRicProvv";
                    break;
                case TipologiaDocumento.RichiestaOppoFornitore:
                    ProprietaDocumento.ViewName = "ProprietaRichOffertaAFornitore";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs after loading, after a type change and after a successful deletion. With no
        /// document type the filters are locked and reset; with a type they are unlocked and left
        /// unchanged.
        /// </summary>
        private void AbilitaCampi()
        {
            // Each of these controls is read-only exactly when the type is Nessuno, so they can
            // only be filled in once a type is chosen.
            Controparte.IsReadOnly = Entity.TipoDocumento == TipologiaDocumento.Nessuno;
            ProprietaDocumento.IsReadOnly = Entity.TipoDocumento == TipologiaDocumento.Nessuno;
            Numerazione.IsReadOnly = Entity.TipoDocumento == TipologiaDocumento.Nessuno;
            Documenti.IsReadOnly = Entity.TipoDocumento == TipologiaDocumento.Nessuno;
            AbilitazioneControlli.IsReadOnly = Entity.TipoDocumento == TipologiaDocumento.Nessuno;
            if (Entity.TipoDocumento == TipologiaDocumento.Nessuno)
            {
                Entity.Controparte = 0;
                // Resets the date range to the whole month of the application date: from its first
                // day to its last day.
                Entity.ADataDocumento = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione);
                Entity.ANumeroDocumento = string.Empty;
                Entity.DaDataDocumento = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione);
                Entity.DaNumeroDocumento = string.Empty;
                Entity.Numerazione = string.Empty;
                Entity.Proprieta = string.Empty;
                // Clears the document list as well, so rows found under a previous type no longer
                // appear once the type is cleared.
                Entity.Documenti = null;
            }
        }
    }
}
