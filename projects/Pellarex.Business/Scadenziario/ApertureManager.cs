/*
 * Drives the grid editor for the instalment rows (RigaScadenza) of an ApertureEntity, seeding and
 * checking them against the generation parameters in Entity.ParametriGenerazioneScadenze. OnInit
 * creates the modal command used for server lookups and wires the grid callbacks, and OnDataLoaded
 * then sets read-only state, the bank view, the totals and column visibility from the loaded data.
 * Each grid edit goes through OnDataSlaveChanged. It fills new rows from the parameters, mirrors
 * amounts into the base-currency (VB) fields, updates authorization state and recomputes
 * TotaleAperture. On "Ok", OnBeforeAction validates the rows and sets mScadenzeManuali and
 * mMessaggi, which OnAction packs with the rows into Entity.Result; "Cancella" empties the rows
 * and "Rigenera" reloads them from the server.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Scadenziario;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Scadenziario
{
    /// <summary>
    /// Gestione delle aperture
    /// </summary>
    public class ApertureManager : UIManagerBase
    {
        #region [ Descriptors ]

        /// <summary>
        /// Descriptor for Righe
        /// </summary>
        public GridControlDescriptor RigheDescriptor
        {
            // OnInit and OnDataLoaded use this descriptor with no null check, so it has to be
            // assigned before they run.
            get;
            protected set;
        }

        /// <summary>
        /// Descriptor for Righe_DescrizioneBancaCliente
        /// </summary>
        public CodeControlDescriptor RigheDescriptor_DescrizioneBancaCliente
        {
            // Its ViewName is switched between the supplier and client bank views on load and
            // again each time its browser opens, following TipoAnagrafica in the generation
            // parameters.
            get;
            protected set;
        }

        /// <summary>
        /// Descriptor for Righe_DescrizioneBancaDitta
        /// </summary>
        public CodeControlDescriptor RigheDescriptor_DescrizioneBancaDitta
        {
            // OnInit gives it the fixed view "BancheDittaLinked", since company banks do not
            // depend on the anagrafica type.
            get;
            protected set;
        }

        /// <summary>
        /// Descriptor for DescrizionePagamento
        /// </summary>
        public CodeControlDescriptor RigheDescriptor_DescrizionePagamento
        {
            // OnInit gives it the fixed view "TipologiePagamentoGriglia".
            get;
            protected set;
        }

        /// <summary>
        /// Descrptor del campo Partita
        /// </summary>
        public ControlDescriptor RigheDescriptor_Partita
        {
            // Read-only unless the generation parameters allow opening with manual instalments
            // (AperturaConScadenzeManuali), as set in OnDataLoaded.
            get;
            protected set;
        }

        #endregion

        #region [ Protected Properties ]

        /// <summary>
        /// Executes ServerCommands
        /// </summary>
        protected ModalCommand mServerCommand;

        #endregion

        #region [ Properties ]

        /// <summary>
        /// Entity Items
        /// </summary>
        public new ApertureEntity Entity
        {
            get
            {
                // The "as" cast yields null when the base entity is not an ApertureEntity; every
                // member here dereferences the result directly.
                return mEntity as ApertureEntity;
            }
        }

        /// <summary>
        /// Messagi destinati all'utente
        /// </summary>
        public MessageList mMessaggi;

        /// <summary>
        /// Set by OkNrRate during OnBeforeAction("Ok") and copied into
        /// AperturaScadenzeOutput.ScadenzeManuali by OnAction; when no row has NumeroRata above 0,
        /// OkNrRate is not called and the field keeps whatever value it already had.
        /// </summary>
        public bool mScadenzeManuali;

        #endregion

        #region [ Event Handlers ]

        /// <summary>
        /// Vetoes a cell edit by setting arg.CancelMessage. Dare and Avere are exclusive per row,
        /// and the withholding and contribution columns are never editable by hand.
        /// </summary>
        private void RigheDescriptor_BeforeDataEdit(BeforeDataEditArg arg)
        {
            RigaScadenza riga = arg.CurrentItem as RigaScadenza;
            // Items that are not RigaScadenza pass through without any check.
            if (riga == null) return;

            switch (arg.Property)
            {
                case "ImportoDare":
                case "ImportoDareVB":
                    // Dare edits are refused when the row already holds an Avere amount in either
                    // currency, or when SezioneContabile is Dare. With Avere 0, AvereVB 0 and
                    // section Avere, the edit goes through.
                    if (riga.ImportoAvere != 0 || riga.ImportoAvereVB != 0 || Entity.ParametriGenerazioneScadenze.SezioneContabile == TipoSezioneContabile.Dare)
                    {
                        arg.CancelMessage = new TextItem("La scadenze va movimentata in Avere");
                    }
                    break;
                case "ImportoAvere":
                case "ImportoAvereVB":
                    // Mirror rule for the Avere side: any Dare amount in either currency, or
                    // section Avere, cancels the edit.
                    if (riga.ImportoDare != 0 || riga.ImportoDareVB != 0 || Entity.ParametriGenerazioneScadenze.SezioneContabile == TipoSezioneContabile.Avere)
                    {
                        arg.CancelMessage = new TextItem("La scadenze va movimentata in Dare");
                    }
                    break;
                case "ImportoInps":
                case "ImportoInpsVB":
                case "ImportoIrpef":
                case "ImportoInail":
                case "ImportoIrpefVB":
                case "ImportoInailVB":
                case "ImportoEnasarco":
                case "EnasarcoAzienda":
                case "ImportoEnasarcoVB":
                case "EnasarcoAziendaVB":
                case "EnasarcoPercipienti":
                case "EnasarcoPercipientiVB":
                    // These amounts are changed only through Entity.ModificaContributi, reached
                    // via AggiornaContributi when a Dare or Avere amount changes on a parcella
                    // document.
                    arg.CancelMessage = new TextItem("Importo non modificabile");
                    break;
            }
        }

        /// <summary>
        /// Event Handler for Server Command
        /// </summary>
        private void RigheDescriptor_OnDetailGetEntity(OpenDetailArg arg)
        {
            // Builds the read-only percipient detail for the current row as label and value pairs.
            // Each document-currency amount is formatted with ValutaDocumento's format info and
            // each VB amount with ValutaBase's.
            RigaScadenza riga = arg.CurrentItem as RigaScadenza;
            // The entity name matches RigheDescriptor.DetailItemName set in OnInit, which links
            // this handler to that detail.
            var detail = mServerCommand.GetEntity<DettaglioPercipienteEntity>("ScadenzeDettaglioPercipiente");

            detail.ImportoIrpefLabel = new TextItem("Importo Irpef:");
            detail.ImportoIrpef = new TextItem(riga.ImportoIrpef.ToString(Entity.ParametriGenerazioneScadenze.CambioEDI.ValutaDocumento.FormatInfoValuta));
            detail.ImportoIrpefVBLabel = new TextItem("Importo Irpef VB:");
            detail.ImportoIrpefVB = new TextItem(riga.ImportoIrpefVB.ToString(Entity.ParametriGenerazioneScadenze.CambioEDI.ValutaBase.FormatInfoValuta));

            detail.ImportoInpsLabel = new TextItem("Importo Inps:");
            detail.ImportoInps = new TextItem(riga.ImportoInps.ToString(Entity.ParametriGenerazioneScadenze.CambioEDI.ValutaDocumento.FormatInfoValuta));
            detail.ImportoInpsVBLabel = new TextItem("Importo Inps VB:");
            detail.ImportoInpsVB = new TextItem(riga.ImportoInpsVB.ToString(Entity.ParametriGenerazioneScadenze.CambioEDI.ValutaBase.FormatInfoValuta));

            detail.ImportoInailLabel = new TextItem("Importo Inail:");
            detail.ImportoInail = new TextItem(riga.ImportoInail.ToString(Entity.ParametriGenerazioneScadenze.CambioEDI.ValutaDocumento.FormatInfoValuta));
            detail.ImportoInailVBLabel = new TextItem("Importo Inail VB:");
            detail.ImportoInailVB = new TextItem(riga.ImportoInailVB.ToString(Entity.ParametriGenerazioneScadenze.CambioEDI.ValutaBase.FormatInfoValuta));

            detail.ImportoEnasarcoLabel = new TextItem("Enasarco:");
            detail.ImportoEnasarco = new TextItem(riga.ImportoEnasarco.ToString(Entity.ParametriGenerazioneScadenze.CambioEDI.ValutaDocumento.FormatInfoValuta));
            detail.ImportoEnasarcoVBLabel = new TextItem("Enasarco VB:");
            detail.ImportoEnasarcoVB = new TextItem(riga.ImportoEnasarcoVB.ToString(Entity.ParametriGenerazioneScadenze.CambioEDI.ValutaBase.FormatInfoValuta));

            detail.EnasarcoAziendaLabel = new TextItem("Enasarco Azienda:");
            detail.EnasarcoAzienda = new TextItem(riga.EnasarcoAzienda.ToString(Entity.ParametriGenerazioneScadenze.CambioEDI.ValutaDocumento.FormatInfoValuta));
            detail.EnasarcoAziendaVBLabel = new TextItem("Enasarco Azienda VB:");
            detail.EnasarcoAziendaVB = new TextItem(riga.EnasarcoAziendaVB.ToString(Entity.ParametriGenerazioneScadenze.CambioEDI.ValutaBase.FormatInfoValuta));

            detail.EnasarcoPercipientiLabel = new TextItem("Enasarco Percipienti:");
            detail.EnasarcoPercipienti = new TextItem(riga.EnasarcoPercipienti.ToString(Entity.ParametriGenerazioneScadenze.CambioEDI.ValutaDocumento.FormatInfoValuta));
            detail.EnasarcoPercipientiVBLabel = new TextItem("Enasarco Percipienti VB:");
            detail.EnasarcoPercipientiVB = new TextItem(riga.EnasarcoPercipientiVB.ToString(Entity.ParametriGenerazioneScadenze.CambioEDI.ValutaBase.FormatInfoValuta));

            arg.InputEntity = detail;
        }

        /// <summary>
        /// Restricts the bank lookup to the banks of the anagrafica in the parameters. Clients
        /// filter on "STDBancheClientiDefault"; every other anagrafica type filters on
        /// "STDBancheFornitoriDefault".
        /// </summary>
        private void RigheDescriptor_DescrizioneBancaCliente_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.ParametriGenerazioneScadenze.TipoAnagrafica == TipoAnagraficaOperativa.Cliente)
                arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", "STDBancheClientiDefault", DataType.Int, Operator.Equal, Entity.ParametriGenerazioneScadenze.IdAnagrafica));
            else
                arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", "STDBancheFornitoriDefault", DataType.Int, Operator.Equal, Entity.ParametriGenerazioneScadenze.IdAnagrafica));
        }

        /// <summary>
        /// Re-applies the view choice made in OnDataLoaded each time the browser opens: suppliers
        /// get "BancheFornitoriLinked" and every other type gets "BancheClientiLinked".
        /// </summary>
        private void RigheDescriptor_DescrizioneBancaCliente_BrowserStart(BrowserStartArg arg)
        {
            if (Entity.ParametriGenerazioneScadenze.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore)
                RigheDescriptor_DescrizioneBancaCliente.ViewName = "BancheFornitoriLinked";
            else
                RigheDescriptor_DescrizioneBancaCliente.ViewName = "BancheClientiLinked";
        }

        /// <summary>
        /// A deleted row changes the Dare/Avere sum, so the total is rebuilt from the remaining
        /// rows.
        /// </summary>
        private void RigheDescriptor_AfterDelete(AfterDeleteArg arg)
        {
            Entity.TotaleAperture = CalcolaTotaleAperture();
        }
        #endregion

        #region [ Methods ]

        /// <summary>
        /// Returns the absolute net of ImportoDare minus ImportoAvere over the rows. Rows with
        /// NumeroRata 0 are left out for receipts (RicevutaFiscale, RicevutaFiscaleRicevuta), for
        /// clients with ImportoIrpef not 0, and when AccontoAbbuonoOmaggio is set. Both
        /// IsDocumentoSPAttivo branches lead to the same choice. For example, with rows (rata 0,
        /// Dare 20), (rata 1, Dare 50) and (rata 2, Avere 10), the filtered result is |50 - 10| =
        /// 40 and the full one is |20 + 50 - 10| = 60.
        /// </summary>
        private decimal CalcolaTotaleAperture()
        {
            if (Entity.ParametriGenerazioneScadenze.IsDocumentoSPAttivo)
            {
                if (Entity.ParametriGenerazioneScadenze.DocumentoChiamante == TipologiaDocumento.RicevutaFiscale ||
                    Entity.ParametriGenerazioneScadenze.DocumentoChiamante == TipologiaDocumento.RicevutaFiscaleRicevuta ||
                    Entity.ParametriGenerazioneScadenze.AccontoAbbuonoOmaggio)
                {
                    // Receipt or acconto/abbuono/omaggio case: rows with rata 0 are excluded.
                    return Math.Abs(Entity.RigheScadenze.Where(a => a.NumeroRata != 0).Sum(a => a.ImportoDare - a.ImportoAvere));
                }
                else if (Entity.ParametriGenerazioneScadenze.TipoAnagrafica == TipoAnagraficaOperativa.Cliente &&
                    Entity.ParametriGenerazioneScadenze.ImportoIrpef != 0)
                {
                    return Math.Abs(Entity.RigheScadenze.Where(a => a.NumeroRata != 0).Sum(a => a.ImportoDare - a.ImportoAvere));
                }
                else
                {
                    // No special case applies, so every row counts, including rata 0.
                    return Math.Abs(Entity.RigheScadenze.Sum(a => a.ImportoDare - a.ImportoAvere));
                }
            }
            else
            {
                if (Entity.ParametriGenerazioneScadenze.DocumentoChiamante == TipologiaDocumento.RicevutaFiscale ||
                    Entity.ParametriGenerazioneScadenze.DocumentoChiamante == TipologiaDocumento.RicevutaFiscaleRicevuta)
                {
                    // Receipt case on the non-SP branch: rows with rata 0 are excluded.
                    return Math.Abs(Entity.RigheScadenze.Where(a => a.NumeroRata != 0).Sum(a => a.ImportoDare - a.ImportoAvere));
                }
                else if (Entity.ParametriGenerazioneScadenze.TipoAnagrafica == TipoAnagraficaOperativa.Cliente &&
                    Entity.ParametriGenerazioneScadenze.ImportoIrpef != 0)
                {
                    return Math.Abs(Entity.RigheScadenze.Where(a => a.NumeroRata != 0).Sum(a => a.ImportoDare - a.ImportoAvere));
                }
                else if (Entity.ParametriGenerazioneScadenze.AccontoAbbuonoOmaggio)
                {
                    return Math.Abs(Entity.RigheScadenze.Where(a => a.NumeroRata != 0).Sum(a => a.ImportoDare - a.ImportoAvere));
                }
                else
                {
                    // Fallback: all rows are summed.
                    return Math.Abs(Entity.RigheScadenze.Sum(a => a.ImportoDare - a.ImportoAvere));
                }
            }
        }

        /// <summary>
        /// Initializes an instance of the ApertureManager type
        /// </summary>
        public override void OnInit()
        {
            // Base initialization runs before this class sets up its own descriptors and command.
            base.OnInit();

            // Created before the handlers are wired, because they use its AlbeTor for lookups.
            mServerCommand = CreateCommand<ModalCommand>();

            //Istanzio i metodi delegati
            RigheDescriptor.BeforeDataEdit = RigheDescriptor_BeforeDataEdit;
            // The filter and start callbacks both serve the client-bank column; the start callback
            // picks the view and the filter narrows it to one anagrafica.
            RigheDescriptor_DescrizioneBancaCliente.BrowserFilter = RigheDescriptor_DescrizioneBancaCliente_BrowserFilter;
            RigheDescriptor_DescrizioneBancaCliente.BrowserStart = RigheDescriptor_DescrizioneBancaCliente_BrowserStart;
            // Deletions are the only row change not seen by OnDataSlaveChanged, so this keeps
            // TotaleAperture current after them.
            RigheDescriptor.AfterDelete = RigheDescriptor_AfterDelete;

            //Usate da elementi della griglia
            RigheDescriptor_DescrizioneBancaDitta.ViewName = "BancheDittaLinked";
            RigheDescriptor_DescrizionePagamento.ViewName = "TipologiePagamentoGriglia";

            // Must equal the name passed to GetEntity in RigheDescriptor_OnDetailGetEntity.
            RigheDescriptor.DetailItemName = "ScadenzeDettaglioPercipiente";
            RigheDescriptor.OnDetailGetEntity = RigheDescriptor_OnDetailGetEntity;
        }

        /// <summary>
        /// Esegue operazioni di inizializzazione dati.
        /// </summary>
        protected override void OnDataLoaded()
        {
            //Il Campo non è editabile perchè la partita deve valere quella impostata nei param di generazione
            RigheDescriptor_Partita.IsReadOnly = !Entity.ParametriGenerazioneScadenze.AperturaConScadenzeManuali;

            //Al caricamento dei dati devo filtrare le banche cliente o fornitore in base alla tipologia anagrafica presente nei parametri di generazione
            if (Entity.ParametriGenerazioneScadenze.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore)
                RigheDescriptor_DescrizioneBancaCliente.ViewName = "BancheFornitoriLinked";
            else
                RigheDescriptor_DescrizioneBancaCliente.ViewName = "BancheClientiLinked";

            // First computation of the total from the rows as loaded; edits and deletions keep it
            // up to date afterwards.
            Entity.TotaleAperture = CalcolaTotaleAperture();

            // For receipts, the amounts already on rows with NumeroRata 0 are taken off
            // TotaleDaPagare, except for clients with IRPEF. For example, TotaleDaPagare 1000 and
            // a rata-0 row with Dare 200 gives TotaleScadenza 800. Dare + Avere adds both sides of
            // each such row.
            if (Entity.ParametriGenerazioneScadenze.DocumentoChiamante == TipologiaDocumento.RicevutaFiscale ||
                    Entity.ParametriGenerazioneScadenze.DocumentoChiamante == TipologiaDocumento.RicevutaFiscaleRicevuta)
            {
                // Clients with an IRPEF amount use the full TotaleDaPagare even on receipts.
                if (Entity.ParametriGenerazioneScadenze.TipoAnagrafica == TipoAnagraficaOperativa.Cliente && Entity.ParametriGenerazioneScadenze.ImportoIrpef != 0)
                    Entity.TotaleScadenza = Math.Abs(Entity.ParametriGenerazioneScadenze.TotaleDaPagare);
                else
                    Entity.TotaleScadenza = Math.Abs(Entity.ParametriGenerazioneScadenze.TotaleDaPagare - Entity.RigheScadenze.Where(a => a.NumeroRata == 0).Sum(a => a.ImportoDare + a.ImportoAvere));
            }
            else
            {
                // Documents other than receipts always show the absolute TotaleDaPagare.
                Entity.TotaleScadenza = Math.Abs(Entity.ParametriGenerazioneScadenze.TotaleDaPagare);
            }

            // Registers the document-currency format under the "Valuta" key of FormatInfoList.
            FormatInfoList["Valuta"] = Entity.ParametriGenerazioneScadenze.CambioEDI.ValutaDocumento.FormatInfoValuta;

            // Column visibility depends on IsParcella and on the document currency, which are only
            // known once the data are loaded.
            VisualizzaCampiPercipienti();
        }

        /// <summary>
        /// Event raised when a property of the current detail has changed
        /// </summary>
        /// <param name="e">Container holding the event</param>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            // The base handling runs before any row-specific logic.
            base.OnDataSlaveChanged(e);

            // Changes with no current row, such as header-level ones, need nothing more here.
            if (e.CurrentItem == null) return;

            RigaScadenza riga = e.CurrentItem as RigaScadenza;

            // A row with IdRiga 0 counts as new and is filled from the generation parameters
            // before the changed property is handled. ImpostaNuovaRiga then copies the parameters'
            // IdRiga into it, so this runs once per row as long as that value is not 0.
            if (riga.IdRiga == 0) ImpostaNuovaRiga(riga);

            switch (e.Property)
            {
                case "NumeroDocumento":
                    // The previous number is passed on so that it can be replaced inside the row's
                    // annotation.
                    OnDataChanged_NumeroDocumento((string)e.OldValue, riga);
                    break;

                case "DataDocumento":
                    // These flags record which fields were touched on the row; ImpostaNuovaRiga
                    // also sets all of them on new rows.
                    riga.DataDocumentoModificata = true;
                    break;

                case "Annotazioni":
                    riga.AnnotazioneModificata = true;
                    break;

                case "DataScadenza":
                    riga.DataModificata = true;
                    break;

                case "ImportoDare":
                    // A document-currency edit runs the full chain: VB conversion, authorization
                    // state, contributions, row balances and the total.
                    OnDataChanged_Importo(riga, true);
                    break;

                case "ImportoAvere":
                    OnDataChanged_Importo(riga, false);
                    break;

                case "ImportoDareVB":
                    // A direct VB edit only flags the row and updates contributions with
                    // valutaBase true. The document amount, the balances and TotaleAperture are
                    // not recomputed on this path.
                    riga.ImportoModificato = true;
                    AggiornaContributi(riga, true, true);
                    break;

                case "ImportoAvereVB":
                    riga.ImportoModificato = true;
                    AggiornaContributi(riga, false, true);
                    break;

                case "StatoEffetto":
                    // No data changes; it only shows a warning when the Effetti module is
                    // licensed.
                    OnDataChanged_StatoEffetto();
                    break;

                case "TipologiaPagamento":
                    // The row's Effetto follows the payment type chosen, read through the server
                    // command's AlbeTor.
                    riga.Effetto = AlbeTorCommon.GetTipologiaPagamento(mServerCommand.AlbeTor, riga.TipologiaPagamento).Effetto;
                    break;
            }
        }

        /// <summary>
        /// Keeps the VB amount, the authorization status, the contributions, the row balances and
        /// TotaleAperture in step with a Dare or Avere edit in document currency, in that order.
        /// </summary>
        private void OnDataChanged_Importo(RigaScadenza riga, bool importoDare)
        {
            riga.ImportoModificato = true;
            // With the same currency for document and company, the amount is copied one to one,
            // for example Dare 150 gives DareVB 150. Otherwise it is converted through
            // CambioEDI.ControvaloreVB.
            if (Entity.ParametriGenerazioneScadenze.CambioEDI.ValutaDocumento.Divisa == Entity.ParametriGenerazioneScadenze.CambioEDI.ValutaBase.Divisa)
            {
                if (importoDare) riga.ImportoDareVB = riga.ImportoDare;
                else riga.ImportoAvereVB = riga.ImportoAvere;
            }
            else
            {
                if (importoDare) riga.ImportoDareVB = Entity.ParametriGenerazioneScadenze.CambioEDI.ControvaloreVB(riga.ImportoDare);
                else riga.ImportoAvereVB = Entity.ParametriGenerazioneScadenze.CambioEDI.ControvaloreVB(riga.ImportoAvere);
            }

            //Se il modulo AUTORIZZAZIONI RATE è attivo imposto lo stato in base alla soglia di autorizzazione impostata
            if (LicenseHelper.IsEnabled(ModuliGestionali.AutorizzazioneScadenze) && riga.StatoAutorizzScad != StatoAutorizzazioneScadenze.Nessuno && riga.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore)
            {
                // The check applies only with the AutorizzazioneScadenze license, a status other
                // than Nessuno and a supplier row. An Avere-only row is measured on ImportoAvereVB
                // and any other row on ImportoDareVB. With a threshold of 1000, a value of 1200 or
                // exactly 1000 gives DaAutorizzare and 800 gives Autorizzata.
                if (riga.ImportoAvereVB != 0 && riga.ImportoDareVB == 0)
                {
                    riga.StatoAutorizzScad = (riga.ImportoAvereVB >= Entity.ParametriGenerazioneScadenze.SogliaAutorizzazioneSingolaRata) ? StatoAutorizzazioneScadenze.DaAutorizzare : StatoAutorizzazioneScadenze.Autorizzata;
                }
                else
                {
                    riga.StatoAutorizzScad = (riga.ImportoDareVB >= Entity.ParametriGenerazioneScadenze.SogliaAutorizzazioneSingolaRata) ? StatoAutorizzazioneScadenze.DaAutorizzare : StatoAutorizzazioneScadenze.Autorizzata;
                }
            }

            // Contributions are recomputed from the edited side with valutaBase false.
            AggiornaContributi(riga, importoDare, false);

            // Runs after the VB amount and contributions are set, so the balances see this edit's
            // final values; the total is recomputed last.
            Entity.AggiornaSaldiScadenza(riga);
            Entity.TotaleAperture = CalcolaTotaleAperture();
        }

        /// <summary>
        /// Acts only on parcella documents. It passes the document-currency amount of the chosen
        /// side, ImportoDare or ImportoAvere, even when valutaBase is true, and forwards valutaBase
        /// as given.
        /// </summary>
        private void AggiornaContributi(RigaScadenza riga, bool importoDare, bool valutaBase)
        {
            if (Entity.IsParcella())
            {
                if (importoDare)
                    Entity.ModificaContributi(riga, riga.ImportoDare, valutaBase);
                else
                    Entity.ModificaContributi(riga, riga.ImportoAvere, valutaBase);
            }
        }

        /// <summary>
        /// Incolla prima la stringa oldValue e poi il nuovo numero documento 
        /// </summary>
        /// <param name="oldValue">Valore precedente del numero documento</param>
        /// <param name="riga">Riga scadenza</param>
        private void OnDataChanged_NumeroDocumento(string oldValue, RigaScadenza riga)
        {
            // The annotation follows the document number only while the user has not edited the
            // annotation itself.
            riga.NumeroDocumentoModificato = true;
            if (!riga.AnnotazioneModificata)
            {
                if (!string.IsNullOrEmpty(oldValue))
                {
                    // string.Replace swaps every occurrence of the old number, so "Fatt. 12"
                    // becomes "Fatt. 15" when 12 changes to 15. Matches inside other text, such as
                    // a date, change as well.
                    riga.Annotazioni = riga.Annotazioni.Replace(oldValue, riga.NumeroDocumento);
                }
                else
                {
                    // With no previous number to replace, the whole annotation is rebuilt from the
                    // row's current data.
                    riga.Annotazioni = UtilityScadenze.GeneraAnnotazioneAutomatica(riga.TipoDocumento, Entity.ParametriGenerazioneScadenze.CausaleContabile, riga.DataDocumento, Entity.ParametriGenerazioneScadenze.DataRegistrazione, riga.NumeroDocumento);
                }
            }
        }

        /// <summary>
        /// Imposta i campi della nuova riga, partendo dai parametri di generazione scadenze
        /// </summary>
        /// <param name="riga">Riga da inizializzare</param>
        private void ImpostaNuovaRiga(RigaScadenza riga)
        {
            // When the parameters carry no scadenza id (0 or -1), the row gets the negated IdRiga
            // instead, for example IdRiga 57 gives IdScadenza -57.
            if (Entity.ParametriGenerazioneScadenze.IdScadenza == 0 || Entity.ParametriGenerazioneScadenze.IdScadenza == -1)
            {
                riga.IdScadenza = -Entity.ParametriGenerazioneScadenze.IdRiga;
            }
            else
            {
                riga.IdScadenza = Entity.ParametriGenerazioneScadenze.IdScadenza;
            }

            riga.IdRiga = Entity.ParametriGenerazioneScadenze.IdRiga;
            riga.IdAnagrafica = Entity.ParametriGenerazioneScadenze.IdAnagrafica;
            riga.TipoAnagrafica = Entity.ParametriGenerazioneScadenze.TipoAnagrafica;
            riga.Partita = Entity.ParametriGenerazioneScadenze.Partita;
            riga.TipoDocumento = Entity.ParametriGenerazioneScadenze.TipoDocumento;
            riga.IdDocumento = Entity.ParametriGenerazioneScadenze.IdDocumento;
            riga.NumeroDocumento = Entity.ParametriGenerazioneScadenze.NumeroDocumento;
            riga.DataDocumento = Entity.ParametriGenerazioneScadenze.DataDocumento;
            riga.Divisa = Entity.ParametriGenerazioneScadenze.CambioEDI.ValutaDocumento.Divisa;
            // The next rata number is one above the highest existing one, for example rates 1, 2
            // and 3 give 4. An empty list starts at 1, and a list holding only a rata-0 row also
            // gives 1.
            riga.NumeroRata = (Entity.RigheScadenze.Count == 0) ? (short)1 : (short)(Entity.RigheScadenze.Max(a => a.NumeroRata) + 1);

            // A payment type already on the row is kept. Otherwise the company's
            // TipologiaPagamentoManuale is used, but only when it is not 0.
            if (riga.TipologiaPagamento == 0)
            {
                short tipoPag = AlbeTorCommon.GetParametriAziendaContabili(mServerCommand.AlbeTor).TipologiaPagamentoManuale;

                if (tipoPag != 0)
                {
                    riga.TipologiaPagamento = tipoPag;
                    riga.DescrizioneTipoPagamento = AlbeTorCommon.GetTipologiaPagamento(mServerCommand.AlbeTor, tipoPag).Descrizione;
                }
            }

            //imposto le banche passate come parametro
            riga.BancaCliente = Entity.ParametriGenerazioneScadenze.IdBancaCliente;
            // The bank descriptions are looked up only for non-zero ids. The anagrafica type is
            // cast from TipoAnagraficaOperativa to TipoAnagrafica for the lookup.
            if (riga.BancaCliente != 0)
            {
                riga.DescrizioneBancaCliente = AlbeTorCommon.GetAnagraficaBanche(mServerCommand.AlbeTor, (TipoAnagrafica)Entity.ParametriGenerazioneScadenze.TipoAnagrafica, Entity.ParametriGenerazioneScadenze.IdAnagrafica, Entity.ParametriGenerazioneScadenze.IdBancaCliente).Descrizione;
            }
            riga.BancaDitta = Entity.ParametriGenerazioneScadenze.IdBancaDitta;
            if (riga.BancaDitta != 0)
            {
                riga.DescrizioneBancaDitta = AlbeTorCommon.GetBancheDitta(mServerCommand.AlbeTor, riga.BancaDitta).Descrizione;
            }

            // A new row counts as modified in every tracked field.
            riga.ImportoModificato = true;
            riga.DataModificata = true;
            riga.NumeroDocumentoModificato = true;
            riga.DataDocumentoModificata = true;

            //Se il modulo AUTORIZZAZIONI RATE è attivo imposto lo stato a "Da autorizzare". 
            //QUESTO SOLO ALLA NUOVA AGGIUNTA, NON AD OGNI MODIFICA DELL'IMPORTO SIA IN PRIMA NOTA CHE IN AGENZIA
            if (LicenseHelper.IsEnabled(ModuliGestionali.AutorizzazioneScadenze))
            {
                // Every new row starts as DaAutorizzare whatever its amount. Later amount edits on
                // supplier rows whose status is not Nessuno go through the threshold check in
                // OnDataChanged_Importo.
                riga.StatoAutorizzScad = StatoAutorizzazioneScadenze.DaAutorizzare;
            }

            // Built last, because it reads TipoDocumento, DataDocumento and NumeroDocumento, which
            // are set above.
            riga.Annotazioni = UtilityScadenze.GeneraAnnotazioneAutomatica(riga.TipoDocumento, Entity.ParametriGenerazioneScadenze.CausaleContabile, riga.DataDocumento, Entity.ParametriGenerazioneScadenze.DataRegistrazione, riga.NumeroDocumento);
        }

        private void OnDataChanged_StatoEffetto()
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Effetti))
            {
                base.ClientCommand.ShowUserMessage(new TextItem("Attenzione! La modifica dello stato effetto non comporta aggiornamenti di eventuali distinte collegate"));
            }
        }

        /// <summary>
        /// Eseguo operazioni prima dell'esecuzione della Action
        /// </summary>
        /// <param name="action">Action eseguita</param>
        protected override MessageList OnBeforeAction(string action)
        {
            //Eseguo il controllo solo se sto premendo OK e c'è almeno una riga
            if (action == "Ok" && Entity.RigheScadenze.Count() != 0)
            {
                // The checks run only when at least one row has a rata number above 0.
                if (Entity.RigheScadenze.Where(a => a.NumeroRata > 0).Count() != 0)
                {
                    //Se sto importando le scadenze controllo che siano state indicate tipologie di pagamento per ogni rata
                    if (Entity.RigheScadenze.Where(a => a.DescrizioneTipoPagamento == null || a.TipologiaPagamento == 0).Count() > 0)
                    {
                        // A row with no payment type, or no description for it, stops the action
                        // at once. It returns before OkNrRate and before base.OnBeforeAction.
                        MessageList messages = new MessageList();
                        messages.Add(new MessageItem("Sono state inserite delle rate senza tipologia di pagamento. Occorre indicare una tipologia di pagamento su tutte le rate", -1, MessageType.Error));

                        return messages;
                    }

                    // OkNrRate also sets mScadenzeManuali. A false result gives only a warning,
                    // which travels to the caller through mMessaggi in OnAction rather than
                    // through the returned list.
                    if (!this.OkNrRate())
                    {
                        mMessaggi = new MessageList();
                        mMessaggi.Add(new MessageItem("Il numero delle rate è diverso da quello specificato nella condizione di pagamento. E' stato impostato il flag scadenze manuali ed eliminata la condizione di pagamento.", -1, MessageType.Warning));
                    }

                    // Warns when rows mix true and false values of InsolutoNoSopensione.
                    if (this.InsolutoNoSospIncongruente())
                    {
                        mMessaggi = new MessageList();
                        mMessaggi.Add(new MessageItem("Esistono Rate con impostazioni diverse per la maturazione dell'iva differita.", -1, MessageType.Warning));
                    }
                }
            }


            // Warnings never block the action; only the error list above does.
            return base.OnBeforeAction(action);
        }

        /// <summary>
        /// After of Action Event
        /// </summary>
        /// <param name="action">Action Name</param>
        protected override void OnAction(string action)
        {

            if (action == "Ok")
            {
                // The new list holds the same RigaScadenza instances as Entity.RigheScadenze, so
                // changes made below also show on the entity's rows.
                var scadenze = new Scadenze() { Aperture = new List<RigaScadenza>() };
                foreach (var riga in Entity.RigheScadenze)
                {
                    scadenze.Aperture.Add(riga);
                }

                #region Gestione ZEST

                // Apertura rows that carry a LinkScadenzaOriginale pass their three link values to
                // the first unlinked row with the same IdScadenza. For example, row A (IdScadenza
                // 10, Apertura, link 77) gives link 77, LinkRataOriginale and LinkApertura to row
                // B (IdScadenza 10, link 0).
                var TestandaApertureZEST = scadenze.Aperture.Where(a => a.TipoRata == TipoRata.Apertura && a.LinkScadenzaOriginale != 0).ToList();

                if (TestandaApertureZEST != null)
                {
                    foreach (var riga in TestandaApertureZEST)
                    {
                        // A row that has just been linked no longer matches LinkScadenzaOriginale
                        // == 0, so a second Apertura row with the same IdScadenza goes to the next
                        // unlinked row.
                        var CorpoApertureZEST = scadenze.Aperture.FirstOrDefault(a => a.IdScadenza == riga.IdScadenza && a.LinkScadenzaOriginale == 0);

                        if (CorpoApertureZEST != null)
                        {
                            CorpoApertureZEST.LinkScadenzaOriginale = riga.LinkScadenzaOriginale;
                            CorpoApertureZEST.LinkRataOriginale = riga.LinkRataOriginale;
                            CorpoApertureZEST.LinkApertura = riga.LinkApertura;
                        }
                    }
                }

                #endregion

                // The flag and messages prepared in OnBeforeAction go out together with the rows.
                var res = new AperturaScadenzeOutput
                {
                    ScadenzeManuali = mScadenzeManuali,
                    Messaggi = mMessaggi,
                    ScadenzeEDI = scadenze,
                };

                Entity.Result = res;
            }
            else if (action == "Cancella")
            {
                // Only the rows are cleared; TotaleAperture is not recomputed on this path.
                Entity.RigheScadenze.Clear();
            }
            else if (action == "Rigenera")
            {
                // Replaces the row list with a new ObservableList of server-generated aperture
                // sorted by NumeroRata, discarding any manual edits.
                Entity.RigheScadenze = new ObservableList<RigaScadenza>(AlbeTorScadenze.GetScadenze(mServerCommand.AlbeTor, Entity.ParametriGenerazioneScadenze).Aperture.OrderBy(a => a.NumeroRata).ToList());
            }
        }

        /// <summary>
        /// Visualizza le colonne relative ai dati dei percipienti se il documento è di tipo Parcella
        /// </summary>
        private void VisualizzaCampiPercipienti()
        {
            //Pulisco sempre di default le HiddenColumns e me le vado a ricalcolare
            RigheDescriptor.HiddenColumns.Clear();

            // Parcella documents keep the contribution columns and SaldoNetto visible; any other
            // document hides them.
            if (Entity.IsParcella())
            {
                RigheDescriptor.HiddenColumns.Remove("SaldoNetto");
                RigheDescriptor.HiddenColumns.Remove("ImportoInps");
                RigheDescriptor.HiddenColumns.Remove("ImportoInpsVB");
                RigheDescriptor.HiddenColumns.Remove("ImportoIrpef");
                RigheDescriptor.HiddenColumns.Remove("ImportoIrpefVB");
                RigheDescriptor.HiddenColumns.Remove("ImportoInail");
                RigheDescriptor.HiddenColumns.Remove("ImportoInailVB");
                RigheDescriptor.HiddenColumns.Remove("ImportoEnasarco");
                RigheDescriptor.HiddenColumns.Remove("ImportoEnasarcoVB");
                RigheDescriptor.HiddenColumns.Remove("EnasarcoPercipienti");
                RigheDescriptor.HiddenColumns.Remove("EnasarcoPercipientiVB");
                RigheDescriptor.HiddenColumns.Remove("EnasarcoAzienda");
                RigheDescriptor.HiddenColumns.Remove("EnasarcoAziendaVB");
            }
            else
            {
                RigheDescriptor.HiddenColumns.Add("SaldoNetto");
                RigheDescriptor.HiddenColumns.Add("ImportoInps");
                RigheDescriptor.HiddenColumns.Add("ImportoInpsVB");
                RigheDescriptor.HiddenColumns.Add("ImportoIrpef");
                RigheDescriptor.HiddenColumns.Add("ImportoIrpefVB");
                RigheDescriptor.HiddenColumns.Add("ImportoInail");
                RigheDescriptor.HiddenColumns.Add("ImportoInailVB");
                RigheDescriptor.HiddenColumns.Add("ImportoEnasarco");
                RigheDescriptor.HiddenColumns.Add("ImportoEnasarcoVB");
                RigheDescriptor.HiddenColumns.Add("EnasarcoPercipienti");
                RigheDescriptor.HiddenColumns.Add("EnasarcoPercipientiVB");
                RigheDescriptor.HiddenColumns.Add("EnasarcoAzienda");
                RigheDescriptor.HiddenColumns.Add("EnasarcoAziendaVB");
            }

            //Nasconde le colonne in VB se la valuta del documento selezionato è la Divisa base della ditta
            if (Entity.ParametriGenerazioneScadenze.CodiceValutaDoc == CurrentUserContext.DivisaBase(UserContext.Current))
            {
                // When the document currency is the company's base currency, the VB columns would
                // repeat the document amounts, so they are hidden.
                RigheDescriptor.HiddenColumns.Add("ImportoDareVB");
                RigheDescriptor.HiddenColumns.Add("ImportoAvereVB");
                RigheDescriptor.HiddenColumns.Add("ImportoChiusuraVB");
                RigheDescriptor.HiddenColumns.Add("ImportoChiusuraNoProvvVB");
                RigheDescriptor.HiddenColumns.Add("SaldoChiusuraVB");
                RigheDescriptor.HiddenColumns.Add("SaldoChiusuraNoProvvVB");
                RigheDescriptor.HiddenColumns.Add("SaldoNettoVB");
                RigheDescriptor.HiddenColumns.Add("ImportoInpsVB");
                RigheDescriptor.HiddenColumns.Add("ImportoIrpefVB");
                RigheDescriptor.HiddenColumns.Add("ImportoInailVB");
                RigheDescriptor.HiddenColumns.Add("ImportoEnasarcoVB");
                RigheDescriptor.HiddenColumns.Add("EnasarcoPercipientiVB");
                RigheDescriptor.HiddenColumns.Add("EnasarcoAziendaVB");
            }
        }

        /// <summary>
        /// Returns true when the count of rows with a rata number above 0 matches the payment
        /// condition, and sets mScadenzeManuali to report a mismatch. With no payment code the rows
        /// count as manual and the check passes.
        /// </summary>
        private bool OkNrRate()
        {
            //se non c'è condizione di pagamento metto il flag scadenze manuali
            if (string.IsNullOrWhiteSpace(Entity.ParametriGenerazioneScadenze.CodicePagamento))
            {
                mScadenzeManuali = true;
                return true;
            }

            // The expected number of rates starts from the payment condition and may be lowered
            // below.
            Int16 rate_cond_pag = Entity.CondizionePagamentoEDI.NumeroRate;

            if (Entity.CondizionePagamentoEDI.IsValid)
            {
                // When VAT is handled on the first rate (SullaPrima) and there is no tax, that
                // rate does not exist. For example, NumeroRate 3 with Imposta 0 expects 2 rows.
                if (Entity.CondizionePagamentoEDI.TipoGestioneIva == TipoGestioneIva.SullaPrima)
                {
                    if (Entity.ParametriGenerazioneScadenze.Imposta == 0)
                        rate_cond_pag--;

                }

                //elimina condizione di pagamento se le rate delle scadenze sono diverse
                mScadenzeManuali = (rate_cond_pag != Entity.RigheScadenze.Where(a => a.NumeroRata > 0).Count());
                // Rows with NumeroRata 0 are not counted. A mismatch sets the manual flag and
                // returns false.
                return !mScadenzeManuali;
            }
            // An invalid payment condition returns false without touching mScadenzeManuali, so the
            // caller still warns.
            return false;
        }

        /// <summary>
        /// True only when rows with InsolutoNoSopensione set and rows without it are both present.
        /// Every row counts, including rata 0, and an empty list gives false.
        /// </summary>
        private bool InsolutoNoSospIncongruente()
        {
            int countInsolutoNoSosp = Entity.RigheScadenze.Where(a => !a.InsolutoNoSopensione).Count();
            int countSospeso = Entity.RigheScadenze.Where(a => a.InsolutoNoSopensione).Count();

            return countInsolutoNoSosp != 0 && countSospeso != 0;
        }

        #endregion
    }
}
