/*
 * Lets the user close open schedule rows of one party against the document being entered, and
 * returns the chosen closing rows and their totals. OnDataLoaded sets up both grids and fills
 * RigheEstratto with filtered clones of RigheEstrattoCompleto through AggiornaGrigliaEstratto.
 * User actions in OnAction turn an opening row into a closing row in RigheChiusure with
 * AggiungiChiusura, or reverse one with StornaScadenzaChiusura, which rebuilds the opening row
 * from the Old* snapshot stored on the closing row. Amount edits in the closing grid pass through
 * OnDataSlaveChanged, which reapplies the closing in partial mode. mNoDataChanged mutes those edit
 * events while code changes rows itself, and ConfermaChiusura packs everything into Entity.Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Scadenziario
{
    /// <summary>
    /// State lives in Entity: RigheEstrattoCompleto is the full source list, RigheEstratto the
    /// filtered and cloned rows in the upper grid, and RigheChiusure the closing rows built so far.
    /// A closing row is tied to its opening row by LinkApertura and RataApertura, which match the
    /// opening's IdScadenza and NumeroRata.
    /// </summary>
    public class ChiusureManager : UIManagerBase
    {
        #region Properties

        public ControlDescriptor TotaliDescriptor { get; protected set; }
        /// <summary>
        /// Grid of open rows. OnDataLoaded makes it read-only, so it changes only through Aggiungi,
        /// Rimuovi, the automatic closing and the filter toggles.
        /// </summary>
        public ListViewControlDescriptor EstrattoDescriptor { get; protected set; }

        /// <summary>
        /// Editable grid of closing rows. OnInit turns off adding rows, so rows enter only through
        /// AggiungiChiusura, and ChiusureDescriptor_BeforeDataEdit vets each amount edit.
        /// </summary>
        public GridControlDescriptor ChiusureDescriptor { get; protected set; }

        /// <summary>
        /// Bank lookup column on closing rows. OnDataLoaded picks its view by party type, and its
        /// browser filter limits it to the party in Entity.Parametri.
        /// </summary>
        public CodeControlDescriptor ChiusureDescriptor_DescrizioneBancaCliente { get; protected set; }

        /// <summary>
        /// Toggles that mirror mIncludiProvvisorie and mIncludiEffetti. The fields, not the
        /// toggles, drive the filtering, so the two are kept in sync by hand.
        /// </summary>
        public ToggleButtonControlDescriptor IncludiProvvisorie { get; protected set; }
        public ToggleButtonControlDescriptor IncludiEffetti { get; protected set; }
        /// <summary>
        /// Created in OnInit. Both detail callbacks and CalcolaTotaliPercipienti use it, so they
        /// need OnInit to have run first.
        /// </summary>
        protected ModalCommand mServerCommand;

        public ToggleButtonControlDescriptor OrdinamentoScadenze { get; protected set; }

        /// <summary>
        /// Uses an as cast, so it is null when mEntity is not a ChiusureEntity, and every member
        /// below dereferences it without a check.
        /// </summary>
        public ChiusureEntity Entity => mEntity as ChiusureEntity;
        #endregion Properties

        #region Fields

        /// <summary>
        /// Set to true while this class changes row amounts itself, so that OnDataSlaveChanged
        /// returns at once instead of treating those changes as user edits and calling
        /// StornaScadenzaChiusura again. AggiungiChiusura and StornaScadenzaChiusura set it to
        /// false again when they finish normally.
        /// </summary>
        private bool mNoDataChanged;
        /// <summary>
        /// Decides which rows AggiornaGrigliaEstratto keeps, and whether AggiungiChiusura sizes a
        /// closing from SaldoChiusura (true) or SaldoChiusuraNoProvv (false). A previously closed
        /// amount is also read from ImportoChiusura or ImportoChiusuraNoProvv depending on it.
        /// </summary>
        private bool mIncludiProvvisorie;
        private bool mIncludiEffetti;
        /// <summary>
        /// Starts as false and is flipped only by OrdinaRigheScadenze. True means newest due date
        /// first.
        /// </summary>
        private bool mOrdinamentoScadenze;

        #endregion Fields

        #region Events & Callbacks

        /// <summary>
        /// Rejects an edit of the closing grid by setting CancelMessage. A row whose opposite side
        /// already holds a document or base currency amount cannot be edited on the other side. A
        /// row whose original document is a customer order cannot be edited at all, because editing
        /// would create a partial closing. Items that are not RigaScadenza, and any other property,
        /// pass unchecked.
        /// </summary>
        private void ChiusureDescriptor_BeforeDataEdit(BeforeDataEditArg arg)
        {
            // Switch case labels must be compile-time constants, and nameof produces one, so these
            // names stay in step with the property names.
            const string slaveNameImportoDare = nameof(RigaScadenza.ImportoDare);
            const string slaveNameImportoDareVB = nameof(RigaScadenza.ImportoDareVB);
            const string slaveNameImportoAvere = nameof(RigaScadenza.ImportoAvere);
            const string slaveNameImportoAvereVB = nameof(RigaScadenza.ImportoAvereVB);

            if (arg.CurrentItem is RigaScadenza riga)
            {
                switch (arg.Property)
                {
                    case slaveNameImportoDare:
                    case slaveNameImportoDareVB:
                    {
                        // ValorizzaScadenzaChiusuraAvere and ValorizzaScadenzaChiusuraDare set the
                        // other side to zero, so a nonzero Avere amount means this closing row was
                        // booked in Avere. Editing Dare on it is refused.
                        if (riga.ImportoAvere != 0m || riga.ImportoAvereVB != 0m)
                        {
                            arg.CancelMessage = new TextItem("La scadenze è già movimentata in Avere", -1);
                            return;
                        }

                        // The first return stops the checks, so a row that breaks both rules shows
                        // only the side message.
                        if (riga.TipoDocumentoOriginale == TipologiaDocumento.OrdineDaCliente)
                        {
                            arg.CancelMessage = new TextItem("Impossibile effettuare chiusure parziali su scadenze relative a Ordini da Cliente", -1);
                            return;
                        }

                        break;
                    }

                    case slaveNameImportoAvere:
                    case slaveNameImportoAvereVB:
                    {
                        // This mirrors the Dare case: a row already booked in Dare cannot get an
                        // Avere amount.
                        if (riga.ImportoDare != 0m || riga.ImportoDareVB != 0m)
                        {
                            arg.CancelMessage = new TextItem("La scadenze è già movimentata in Dare", -1);
                            return;
                        }

                        if (riga.TipoDocumentoOriginale == TipologiaDocumento.OrdineDaCliente)
                        {
                            arg.CancelMessage = new TextItem("Impossibile effettuare chiusure parziali su scadenze relative a Ordini da Cliente", -1);
                            return;
                        }

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Runs after the user deletes a closing row from the grid. It only recomputes Saldo and
        /// SaldoVB over the rows that remain.
        /// </summary>
        private void ChiusureDescriptor_AfterDelete(AfterDeleteArg arg)
        {
            RefreshTotali();
        }

        private void ChiusureDescriptor_DescrizioneBancaCliente_BrowserFilter(BrowserFilterArg arg)
        {
            // Adds an IdAnagrafica equality filter taken from Entity.Parametri, so the lookup
            // offers only banks linked to the party whose rows are being closed.
            arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", null, DataType.Int, Operator.Equal, Entity.Parametri.IdAnagrafica));
        }

        #endregion Events & Callbacks

        #region Methods

        /// <summary>
        /// Wires the grid callbacks and detail pages. Both grids open the same
        /// ScadenzeDettaglioPercipiente detail, but they feed it different figures: the estratto
        /// grid shows the remaining net withholding on an opening row, and the chiusure grid shows
        /// the withholding carried by a closing row.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();

            // Must be created before the callbacks below can fire, because both detail handlers
            // fetch their entity through it.
            mServerCommand = CreateCommand<ModalCommand>();

            ChiusureDescriptor_DescrizioneBancaCliente.BrowserFilter = ChiusureDescriptor_DescrizioneBancaCliente_BrowserFilter;
            ChiusureDescriptor.AfterDelete = ChiusureDescriptor_AfterDelete;
            ChiusureDescriptor.BeforeDataEdit = ChiusureDescriptor_BeforeDataEdit;

            ChiusureDescriptor.DetailItemName = "ScadenzeDettaglioPercipiente";

            ChiusureDescriptor.OnDetailGetEntity = ChiusureDescriptor_OnDetailGetEntity;

            EstrattoDescriptor.DetailItemName = "ScadenzeDettaglioPercipiente";
            EstrattoDescriptor.OnDetailGetEntity = EstrattoDescriptor_OnDetailGetEntity;

            // With adding turned off, every closing row carries the links and the Old* snapshot
            // that AggiungiChiusura writes and that StornaScadenzaChiusura needs to rebuild the
            // opening row.
            ChiusureDescriptor.AllowAddNew = false;
        }

        /// <summary>
        /// Fills the detail page of an opening row with its remaining withholding amounts (the
        /// ...Netto fields). Plain amounts use the document currency format and VB amounts use the
        /// base currency format. If the current item is not a RigaScadenza, the entity is returned
        /// with nothing filled in.
        /// </summary>
        private void EstrattoDescriptor_OnDetailGetEntity(OpenDetailArg arg)
        {
            var dettaglioEntity = mServerCommand.GetEntity<DettaglioPercipienteEntity>("ScadenzeDettaglioPercipiente");
            if (arg.CurrentItem is RigaScadenza riga)
            {
                dettaglioEntity.ImportoIrpefLabel = new TextItem("Importo Irpef:");
                dettaglioEntity.ImportoIrpef = new TextItem(riga.ImportoIrpefNetto.ToString(Entity.Parametri.CambioEDI.ValutaDocumento.FormatInfoValuta));
                dettaglioEntity.ImportoIrpefVBLabel = new TextItem("Importo Irpef VB:");
                dettaglioEntity.ImportoIrpefVB = new TextItem(riga.ImportoIrpefNettoVB.ToString(Entity.Parametri.CambioEDI.ValutaBase.FormatInfoValuta));
                dettaglioEntity.ImportoInpsLabel = new TextItem("Importo Inps:");
                dettaglioEntity.ImportoInps = new TextItem(riga.ImportoInpsNetto.ToString(Entity.Parametri.CambioEDI.ValutaDocumento.FormatInfoValuta));
                dettaglioEntity.ImportoInpsVBLabel = new TextItem("Importo Inps VB:");
                dettaglioEntity.ImportoInpsVB = new TextItem(riga.ImportoInpsNettoVB.ToString(Entity.Parametri.CambioEDI.ValutaBase.FormatInfoValuta));
                dettaglioEntity.ImportoInailLabel = new TextItem("Importo Inail:");
                dettaglioEntity.ImportoInail = new TextItem(riga.ImportoInailNetto.ToString(Entity.Parametri.CambioEDI.ValutaDocumento.FormatInfoValuta));
                dettaglioEntity.ImportoInailVBLabel = new TextItem("Importo Inail VB:");
                dettaglioEntity.ImportoInailVB = new TextItem(riga.ImportoInailNettoVB.ToString(Entity.Parametri.CambioEDI.ValutaBase.FormatInfoValuta));
                dettaglioEntity.ImportoEnasarcoLabel = new TextItem("Enasarco:");
                dettaglioEntity.ImportoEnasarco = new TextItem(riga.ImportoEnasarcoNetto.ToString(Entity.Parametri.CambioEDI.ValutaDocumento.FormatInfoValuta));
                dettaglioEntity.ImportoEnasarcoVBLabel = new TextItem("Enasarco VB:");
                dettaglioEntity.ImportoEnasarcoVB = new TextItem(riga.ImportoEnasarcoNettoVB.ToString(Entity.Parametri.CambioEDI.ValutaBase.FormatInfoValuta));
                dettaglioEntity.EnasarcoAziendaLabel = new TextItem("Enasarco Azienda:");
                dettaglioEntity.EnasarcoAzienda = new TextItem(riga.ImportoEnasarcoAzNetto.ToString(Entity.Parametri.CambioEDI.ValutaDocumento.FormatInfoValuta));
                dettaglioEntity.EnasarcoAziendaVBLabel = new TextItem("Enasarco Azienda VB:");
                dettaglioEntity.EnasarcoAziendaVB = new TextItem(riga.ImportoEnasarcoAzNettoVB.ToString(Entity.Parametri.CambioEDI.ValutaBase.FormatInfoValuta));
                dettaglioEntity.EnasarcoPercipientiLabel = new TextItem("Enasarco Percipienti:");
                dettaglioEntity.EnasarcoPercipienti = new TextItem(riga.ImportoEnasarcoPercNetto.ToString(Entity.Parametri.CambioEDI.ValutaDocumento.FormatInfoValuta));
                dettaglioEntity.EnasarcoPercipientiVBLabel = new TextItem("Enasarco Percipienti VB:");
                dettaglioEntity.EnasarcoPercipientiVB = new TextItem(riga.ImportoEnasarcoPercNettoVB.ToString(Entity.Parametri.CambioEDI.ValutaBase.FormatInfoValuta));
            }

            arg.InputEntity = dettaglioEntity;
        }

        /// <summary>
        /// Same layout as the estratto detail, but it shows the withholding amounts stored on the
        /// closing row. AggiungiChiusura set these to the opening row's net remainder plus anything
        /// carried over from a merged earlier closing.
        /// </summary>
        private void ChiusureDescriptor_OnDetailGetEntity(OpenDetailArg arg)
        {
            var dettaglioEntity = mServerCommand.GetEntity<DettaglioPercipienteEntity>("ScadenzeDettaglioPercipiente");
            if (arg.CurrentItem is RigaScadenza riga)
            {
                dettaglioEntity.ImportoIrpefLabel = new TextItem("Importo Irpef:");
                dettaglioEntity.ImportoIrpef = new TextItem(riga.ImportoIrpef.ToString(Entity.Parametri.CambioEDI.ValutaDocumento.FormatInfoValuta));
                dettaglioEntity.ImportoIrpefVBLabel = new TextItem("Importo Irpef VB:");
                dettaglioEntity.ImportoIrpefVB = new TextItem(riga.ImportoIrpefVB.ToString(Entity.Parametri.CambioEDI.ValutaBase.FormatInfoValuta));
                dettaglioEntity.ImportoInpsLabel = new TextItem("Importo Inps:");
                dettaglioEntity.ImportoInps = new TextItem(riga.ImportoInps.ToString(Entity.Parametri.CambioEDI.ValutaDocumento.FormatInfoValuta));
                dettaglioEntity.ImportoInpsVBLabel = new TextItem("Importo Inps VB:");
                dettaglioEntity.ImportoInpsVB = new TextItem(riga.ImportoInpsVB.ToString(Entity.Parametri.CambioEDI.ValutaBase.FormatInfoValuta));
                dettaglioEntity.ImportoInailLabel = new TextItem("Importo Inail:");
                dettaglioEntity.ImportoInail = new TextItem(riga.ImportoInail.ToString(Entity.Parametri.CambioEDI.ValutaDocumento.FormatInfoValuta));
                dettaglioEntity.ImportoInailVBLabel = new TextItem("Importo Inail VB:");
                dettaglioEntity.ImportoInailVB = new TextItem(riga.ImportoInailVB.ToString(Entity.Parametri.CambioEDI.ValutaBase.FormatInfoValuta));
                dettaglioEntity.ImportoEnasarcoLabel = new TextItem("Enasarco:");
                dettaglioEntity.ImportoEnasarco = new TextItem(riga.ImportoEnasarco.ToString(Entity.Parametri.CambioEDI.ValutaDocumento.FormatInfoValuta));
                dettaglioEntity.ImportoEnasarcoVBLabel = new TextItem("Enasarco VB:");
                dettaglioEntity.ImportoEnasarcoVB = new TextItem(riga.ImportoEnasarcoVB.ToString(Entity.Parametri.CambioEDI.ValutaBase.FormatInfoValuta));
                dettaglioEntity.EnasarcoAziendaLabel = new TextItem("Enasarco Azienda:");
                dettaglioEntity.EnasarcoAzienda = new TextItem(riga.EnasarcoAzienda.ToString(Entity.Parametri.CambioEDI.ValutaDocumento.FormatInfoValuta));
                dettaglioEntity.EnasarcoAziendaVBLabel = new TextItem("Enasarco Azienda VB:");
                dettaglioEntity.EnasarcoAziendaVB = new TextItem(riga.EnasarcoAziendaVB.ToString(Entity.Parametri.CambioEDI.ValutaBase.FormatInfoValuta));
                dettaglioEntity.EnasarcoPercipientiLabel = new TextItem("Enasarco Percipienti:");
                dettaglioEntity.EnasarcoPercipienti = new TextItem(riga.EnasarcoPercipienti.ToString(Entity.Parametri.CambioEDI.ValutaDocumento.FormatInfoValuta));
                dettaglioEntity.EnasarcoPercipientiVBLabel = new TextItem("Enasarco Percipienti VB:");
                dettaglioEntity.EnasarcoPercipientiVB = new TextItem(riga.EnasarcoPercipientiVB.ToString(Entity.Parametri.CambioEDI.ValutaBase.FormatInfoValuta));
            }

            arg.InputEntity = dettaglioEntity;
        }

        /// <summary>
        /// Runs once the entity data is loaded. It chooses the bank view, sets the starting filter
        /// flags and copies them to the toggles, builds the estratto, seeds TotaleScadenza,
        /// computes the totals, and hides the columns that have no meaning in each grid.
        /// </summary>
        protected override void OnDataLoaded()
        {
            if (Entity.Parametri.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore)
            {
                ChiusureDescriptor_DescrizioneBancaCliente.ViewName = "BancheFornitoriLinked";
            }
            else
            {
                ChiusureDescriptor_DescrizioneBancaCliente.ViewName = "BancheClientiLinked";
            }

            // A PrimaNotaDefinitiva document always starts with provisional rows included. Any
            // other document type takes the ConsideraProvvisorie parameter.
            mIncludiProvvisorie = Entity.Parametri.TipoDocumento == TipologiaDocumento.PrimaNotaDefinitiva
                ? true
                : Entity.Parametri.ConsideraProvvisorie;
            // Effetti rows are shown by default only for suppliers. For customers they start
            // filtered out until the toggle is used.
            mIncludiEffetti = Entity.Parametri.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore;
            IncludiProvvisorie.IsChecked = mIncludiProvvisorie;
            IncludiEffetti.IsChecked = mIncludiEffetti;
            OrdinamentoScadenze.IsChecked = mOrdinamentoScadenze;
            // Registers the document currency format under the "Valuta" key, for grid columns
            // bound to that format name.
            FormatInfoList["Valuta"] = Entity.Parametri.CambioEDI.ValutaDocumento.FormatInfoValuta;
            // Has to run after the flags above are set, because the filter it applies reads
            // mIncludiProvvisorie and mIncludiEffetti.
            AggiornaGrigliaEstratto();

            Entity.TotaleScadenza = Entity.Parametri.TotaleDaPagare;

            RefreshTotali();

            TotaliDescriptor.IsReadOnly = true;
            // Closed-amount and remaining-balance columns describe the progress of an opening row,
            // so they are hidden in the closing grid.
            ChiusureDescriptor.HiddenColumns.Add(nameof(RigaScadenza.ImportoChiusura));
            ChiusureDescriptor.HiddenColumns.Add(nameof(RigaScadenza.ImportoChiusuraNoProvv));
            ChiusureDescriptor.HiddenColumns.Add(nameof(RigaScadenza.ImportoChiusuraVB));
            ChiusureDescriptor.HiddenColumns.Add(nameof(RigaScadenza.ImportoChiusuraNoProvvVB));
            ChiusureDescriptor.HiddenColumns.Add(nameof(RigaScadenza.SaldoChiusura));
            ChiusureDescriptor.HiddenColumns.Add(nameof(RigaScadenza.SaldoChiusuraNoProvv));
            ChiusureDescriptor.HiddenColumns.Add(nameof(RigaScadenza.SaldoChiusuraVB));
            ChiusureDescriptor.HiddenColumns.Add(nameof(RigaScadenza.SaldoChiusuraNoProvvVB));

            // When the document and base currencies are the same, every VB column would repeat its
            // plain column, so the VB amount and withholding columns are hidden.
            if (Entity.Parametri.CambioEDI.ValutaDocumento.Divisa == Entity.Parametri.CambioEDI.ValutaBase.Divisa)
            {
                ChiusureDescriptor.HiddenColumns.Add(nameof(RigaScadenza.ImportoDareVB));
                ChiusureDescriptor.HiddenColumns.Add(nameof(RigaScadenza.ImportoAvereVB));
                ChiusureDescriptor.HiddenColumns.Add(nameof(RigaScadenza.ImportoIrpefVB));
                ChiusureDescriptor.HiddenColumns.Add(nameof(RigaScadenza.ImportoEnasarcoVB));
                ChiusureDescriptor.HiddenColumns.Add(nameof(RigaScadenza.EnasarcoPercipientiVB));
                ChiusureDescriptor.HiddenColumns.Add(nameof(RigaScadenza.EnasarcoAziendaVB));
                ChiusureDescriptor.HiddenColumns.Add(nameof(RigaScadenza.ImportoInpsVB));
                ChiusureDescriptor.HiddenColumns.Add(nameof(RigaScadenza.ImportoInailVB));
            }

            EstrattoDescriptor.IsReadOnly = true;
        }

        /// <summary>
        /// Rebuilds RigheEstratto from RigheEstrattoCompleto and does nothing when SoloChiusure is
        /// set. Rows are cloned, so edits to shown rows never reach the complete list, and each
        /// rebuild starts again from the loaded values. Afterwards it switches the VB and
        /// closed-amount columns for the current filter, then removes or reduces rows already
        /// closed by ScadenzeChiusuraPerAnagrafica.
        /// </summary>
        private void AggiornaGrigliaEstratto()
        {
            if (!Entity.Parametri.SoloChiusure)
            {
                // HiddenColumns is changed in both directions here because this method also runs
                // when the filters are toggled, and the columns must reflect the current
                // currencies each time.
                if (Entity.Parametri.CambioEDI.ValutaDocumento.Divisa == Entity.Parametri.CambioEDI.ValutaBase.Divisa)
                {
                    EstrattoDescriptor.HiddenColumns.Add(nameof(RigaScadenza.ImportoDareVB));
                    EstrattoDescriptor.HiddenColumns.Add(nameof(RigaScadenza.ImportoAvereVB));
                    EstrattoDescriptor.HiddenColumns.Add(nameof(RigaScadenza.ImportoChiusuraVB));
                    EstrattoDescriptor.HiddenColumns.Add(nameof(RigaScadenza.SaldoChiusuraVB));
                    EstrattoDescriptor.HiddenColumns.Add(nameof(RigaScadenza.SaldoNettoVB));
                    EstrattoDescriptor.HiddenColumns.Add(nameof(RigaScadenza.ImportoChiusuraNoProvvVB));
                    EstrattoDescriptor.HiddenColumns.Add(nameof(RigaScadenza.SaldoChiusuraNoProvvVB));
                    EstrattoDescriptor.HiddenColumns.Add(nameof(RigaScadenza.ImportoInpsNettoVB));
                    EstrattoDescriptor.HiddenColumns.Add(nameof(RigaScadenza.ImportoIrpefNettoVB));
                    EstrattoDescriptor.HiddenColumns.Add(nameof(RigaScadenza.ImportoInailNettoVB));
                    EstrattoDescriptor.HiddenColumns.Add(nameof(RigaScadenza.ImportoEnasarcoNettoVB));
                    EstrattoDescriptor.HiddenColumns.Add(nameof(RigaScadenza.ImportoEnasarcoPercNettoVB));
                    EstrattoDescriptor.HiddenColumns.Add(nameof(RigaScadenza.ImportoEnasarcoAzNettoVB));
                }
                else
                {
                    EstrattoDescriptor.HiddenColumns.Remove(nameof(RigaScadenza.ImportoDareVB));
                    EstrattoDescriptor.HiddenColumns.Remove(nameof(RigaScadenza.ImportoAvereVB));
                    EstrattoDescriptor.HiddenColumns.Remove(nameof(RigaScadenza.ImportoChiusuraVB));
                    EstrattoDescriptor.HiddenColumns.Remove(nameof(RigaScadenza.SaldoChiusuraVB));
                    EstrattoDescriptor.HiddenColumns.Remove(nameof(RigaScadenza.SaldoNettoVB));
                    EstrattoDescriptor.HiddenColumns.Remove(nameof(RigaScadenza.ImportoChiusuraNoProvvVB));
                    EstrattoDescriptor.HiddenColumns.Remove(nameof(RigaScadenza.SaldoChiusuraNoProvvVB));
                    EstrattoDescriptor.HiddenColumns.Remove(nameof(RigaScadenza.ImportoInpsNettoVB));
                    EstrattoDescriptor.HiddenColumns.Remove(nameof(RigaScadenza.ImportoIrpefNettoVB));
                    EstrattoDescriptor.HiddenColumns.Remove(nameof(RigaScadenza.ImportoInailNettoVB));
                    EstrattoDescriptor.HiddenColumns.Remove(nameof(RigaScadenza.ImportoEnasarcoNettoVB));
                    EstrattoDescriptor.HiddenColumns.Remove(nameof(RigaScadenza.ImportoEnasarcoPercNettoVB));
                    EstrattoDescriptor.HiddenColumns.Remove(nameof(RigaScadenza.ImportoEnasarcoAzNettoVB));
                }

                ObservableList<RigaScadenza> listaRigheEstratto = null;
                // With provisional rows included, only rows that still have a nonzero
                // SaldoChiusura are kept. Clearing the effetti flag also drops rows marked
                // Effetto. For example, a row with SaldoChiusura 0 is left out, and so is a row
                // with SaldoChiusura 50 and Effetto true when effetti are excluded.
                if (mIncludiProvvisorie)
                {
                    if (mIncludiEffetti)
                    {
                        listaRigheEstratto = new ObservableList<RigaScadenza>(CloneList(Entity.RigheEstrattoCompleto
                            .Where(a => a.SaldoChiusura != 0)
                            .ToList()));
                    }
                    else
                    {
                        listaRigheEstratto = new ObservableList<RigaScadenza>(CloneList(Entity.RigheEstrattoCompleto
                            .Where(a => a.SaldoChiusura != 0 && !a.Effetto)
                            .ToList()));
                    }

                    Entity.RigheEstratto = listaRigheEstratto;
                    // Shows both the provisional-inclusive and the NoProvv closed and remaining
                    // columns.
                    EstrattoDescriptor.HiddenColumns.Remove(nameof(RigaScadenza.ImportoChiusura));
                    EstrattoDescriptor.HiddenColumns.Remove(nameof(RigaScadenza.SaldoChiusura));
                    EstrattoDescriptor.HiddenColumns.Remove(nameof(RigaScadenza.ImportoChiusuraNoProvv));
                    EstrattoDescriptor.HiddenColumns.Remove(nameof(RigaScadenza.SaldoChiusuraNoProvv));
                    if (Entity.Parametri.CambioEDI.ValutaDocumento.Divisa != Entity.Parametri.CambioEDI.ValutaBase.Divisa)
                    {
                        EstrattoDescriptor.HiddenColumns.Remove(nameof(RigaScadenza.ImportoChiusuraVB));
                        EstrattoDescriptor.HiddenColumns.Remove(nameof(RigaScadenza.SaldoChiusuraVB));
                        EstrattoDescriptor.HiddenColumns.Remove(nameof(RigaScadenza.ImportoChiusuraNoProvvVB));
                        EstrattoDescriptor.HiddenColumns.Remove(nameof(RigaScadenza.SaldoChiusuraNoProvvVB));
                    }
                }
                else
                {
                    // With provisional rows excluded, rows of type PrimaNotaDefinitiva are
                    // dropped, and no filter on SaldoChiusura is applied in this branch. The
                    // effetti flag works as above.
                    if (mIncludiEffetti)
                    {
                        listaRigheEstratto = new ObservableList<RigaScadenza>(CloneList(Entity.RigheEstrattoCompleto
                            .Where(a => a.TipoDocumento != TipologiaDocumento.PrimaNotaDefinitiva)
                            .ToList()));
                    }
                    else
                    {
                        listaRigheEstratto = new ObservableList<RigaScadenza>(CloneList(Entity.RigheEstrattoCompleto
                            .Where(a => a.TipoDocumento != TipologiaDocumento.PrimaNotaDefinitiva && !a.Effetto)
                            .ToList()));
                    }

                    Entity.RigheEstratto = listaRigheEstratto;
                    EstrattoDescriptor.HiddenColumns.Remove(nameof(RigaScadenza.ImportoChiusuraNoProvv));
                    EstrattoDescriptor.HiddenColumns.Remove(nameof(RigaScadenza.SaldoChiusuraNoProvv));
                    // Only the NoProvv columns are left visible, and the totals that include
                    // provisional rows are hidden.
                    EstrattoDescriptor.HiddenColumns.Add(nameof(RigaScadenza.ImportoChiusura));
                    EstrattoDescriptor.HiddenColumns.Add(nameof(RigaScadenza.SaldoChiusura));
                    if (Entity.Parametri.CambioEDI.ValutaDocumento.Divisa != Entity.Parametri.CambioEDI.ValutaBase.Divisa)
                    {
                        EstrattoDescriptor.HiddenColumns.Remove(nameof(RigaScadenza.ImportoChiusuraNoProvvVB));
                        EstrattoDescriptor.HiddenColumns.Remove(nameof(RigaScadenza.SaldoChiusuraNoProvvVB));
                        EstrattoDescriptor.HiddenColumns.Add(nameof(RigaScadenza.ImportoChiusuraVB));
                        EstrattoDescriptor.HiddenColumns.Add(nameof(RigaScadenza.SaldoChiusuraVB));
                    }
                }

                // Tolgo le scadenze di chiusura già incanalate tra gli estratti
                if (Entity.Parametri.ScadenzeChiusuraPerAnagrafica != null)
                {
                    // Each closing already booked for this party is matched to the shown opening
                    // row it points to, by IdScadenza equal to LinkApertura and NumeroRata equal
                    // to RataApertura.
                    foreach (var rigaChiusura in Entity.Parametri.ScadenzeChiusuraPerAnagrafica)
                    {
                        var rigaEstrattoChiusa = Entity.RigheEstratto.FirstOrDefault(a => a.IdScadenza == rigaChiusura.LinkApertura && a.NumeroRata == rigaChiusura.RataApertura);
                        if (rigaEstrattoChiusa != null)
                        {
                            // When the opening row's remaining VB balance equals that closing's
                            // net VB amount in absolute value, nothing is left and the row is
                            // dropped. For example, SaldoChiusuraVB -100 against Dare 100 and
                            // Avere 0 gives 100 - 100 = 0. Otherwise StornaScadenzaChiusura in
                            // partial mode rebuilds the row from the closing's snapshot, reduced
                            // by that closing.
                            if (Math.Abs(rigaEstrattoChiusa.SaldoChiusuraVB) - Math.Abs(rigaChiusura.ImportoDareVB - rigaChiusura.ImportoAvereVB) == 0)
                            {
                                Entity.RigheEstratto.Remove(rigaEstrattoChiusa);
                            }
                            else
                            {
                                StornaScadenzaChiusura(rigaChiusura, true);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Handles the screen commands. Any exception is tagged with the action name and rethrown,
        /// so a failure report shows which command was running.
        /// </summary>
        protected override void OnAction(string action)
        {
            try
            {
                switch (action)
                {
                    // Only builds Entity.Result. It does not check whether any closing rows exist.
                    case "Ok":
                        ConfermaChiusura();
                        break;

                    case "Provvisorie":
                    {
                        // Closing rows point at rows of the current estratto, so changing a filter
                        // first clears them through EliminaChiusure. If the user refuses, the flag
                        // and the grid stay as they were.
                        if (!EliminaChiusure())
                            break;

                        // This flag is flipped from its own value rather than read from the
                        // toggle, while the effetti case below reads IsChecked.
                        mIncludiProvvisorie = !mIncludiProvvisorie;
                        AggiornaGrigliaEstratto();

                        break;
                    }
                    case "IncludiEffetti":
                    {
                        if (!EliminaChiusure())
                            break;
                        mIncludiEffetti = IncludiEffetti.IsChecked;
                        AggiornaGrigliaEstratto();

                        break;
                    }

                    case "Aggiungi":
                    {
                        // The cast yields null when no row is selected, and the action is then
                        // ignored.
                        var rigaEstratto = (RigaScadenza) EstrattoDescriptor.CurrentItem;
                        if (rigaEstratto == null)
                            break;

                        // A row carrying any base currency withholding amount cannot be closed
                        // from a credit note or from causale "NR". The user is told why and the
                        // action stops.
                        if (rigaEstratto.ImportoIrpefVB != 0m || rigaEstratto.ImportoInpsVB != 0m || rigaEstratto.ImportoInailVB != 0m || rigaEstratto.ImportoEnasarcoVB != 0m || rigaEstratto.EnasarcoPercipientiVB != 0m || rigaEstratto.EnasarcoAziendaVB != 0m)
                        {
                            if (Entity.Parametri.TipoDocumento == TipologiaDocumento.NotaDiCredito || Entity.Parametri.Causale == "NR")
                            {
                                var messages = new MessageList();
                                messages.Add(new MessageItem("In una Nota di Credito non è possibile chiudere una scadenza relativa ad un percipiente", -1, MessageType.Error));
                                ClientCommand.ShowUserMessage(new TextItem("Attenzione!"), messages);
                                break;
                            }
                        }

                        // A row already in a distinta only triggers a warning. The closing is
                        // still added right after it.
                        if (rigaEstratto.ChiusuraIdDistinta != 0 || rigaEstratto.IdDistinta != 0)
                        {
                            ProponiMessaggio(rigaEstratto);
                        }

                        AggiungiChiusura(rigaEstratto);
                        break;
                    }

                    case "Rimuovi":
                    {
                        // Fully reverses the selected closing row. The row is removed and its
                        // opening row is rebuilt in the estratto.
                        var rigaChiusura = (RigaScadenza) ChiusureDescriptor.CurrentItem;
                        if (rigaChiusura == null)
                            break;
                        StornaScadenzaChiusura(rigaChiusura);
                        break;
                    }
                    case "ChiusuraAutomatica":
                    {
                        // The modal receives the document's exchange data and returns the amount
                        // to close. A cancelled modal (null) or a zero amount leaves everything
                        // unchanged.
                        var paramsDiInput = Entity.GeneraParametriCambio(Entity.Parametri.CambioEDI);
                        var returnParams = ClientCommand.ShowModal<ChiusuraAutomaticaEntity>("ChiusuraAutomaticaScadenze", null, null, paramsDiInput, false);

                        if (returnParams != null && returnParams.ImportoDaChiudere != decimal.Zero)
                        {
                            EffettuaChiusuraAutomatica(returnParams.ImportoDaChiudere);
                        }

                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.AddInfo("Action", action);
                throw;
            }
        }

        /// <summary>
        /// Copies a list element by element through ICloneable. A null source gives null. The check
        /// throws when RigaScadenza does not implement ICloneable, whatever the list holds. A Clone
        /// result that is not a RigaScadenza becomes a null entry because of the as cast.
        /// </summary>
        private List<RigaScadenza> CloneList(List<RigaScadenza> source)
        {
            if (source == null)
            {
                return null;
            }
            if (!typeof(ICloneable).IsAssignableFrom(typeof(RigaScadenza)))
            {
                throw new Exception(string.Format("Il tipo {0} deve implementare IClonable per generare una copia della lista", typeof(RigaScadenza).FullName));
            }
            var clonedList = new List<RigaScadenza>();
            source.ForEach(a => clonedList.Add(a.Clone() as RigaScadenza));
            return clonedList;
        }

        /// <summary>
        /// Flips the sort toggle and mOrdinamentoScadenze together, then replaces RigheEstratto
        /// with a new list ordered by DataScadenza. Checked gives descending order and unchecked
        /// gives ascending order.
        /// </summary>
        private void OrdinaRigheScadenze()
        {
            OrdinamentoScadenze.IsChecked = !mOrdinamentoScadenze;
            mOrdinamentoScadenze = !mOrdinamentoScadenze;

            if (OrdinamentoScadenze.IsChecked)
            {
                Entity.RigheEstratto = new ObservableList<RigaScadenza>(Entity.RigheEstratto.OrderByDescending(r => r.DataScadenza).ToList());
                return;
            }

            Entity.RigheEstratto = new ObservableList<RigaScadenza>(Entity.RigheEstratto.OrderBy(r => r.DataScadenza).ToList());
        }

        /// <summary>
        /// Returns true when there are no closing rows or the user agrees to lose them. It returns
        /// false and restores the IncludiProvvisorie toggle when the user answers anything but Yes.
        /// The removed rows are not reversed one by one, because the callers rebuild the whole
        /// estratto from RigheEstrattoCompleto straight after.
        /// </summary>
        private bool EliminaChiusure()
        {
            if (Entity.RigheChiusure.Count != 0)
            {
                if (ClientCommand.ShowUserMessage(new TextItem("Cambiando la modalità di visualizzazione delle scadenze verranno cancellate le scadenze di chiusura presenti nella griglia. \nSi desidera continuare?"), UserMessageButton.YesNo) != UserMessageResult.Yes)
                {
                    IncludiProvvisorie.IsChecked = mIncludiProvvisorie;
                    return false;
                }

                // Iterates over a ToList snapshot, because removing from the collection while
                // enumerating it directly would throw.
                foreach (var riga in Entity.RigheChiusure.ToList())
                {
                    Entity.RigheChiusure.Remove(riga);
                }
            }

            return true;
        }

        /// <summary>
        /// Spends an amount over the open rows, oldest due date first. Whole rows are closed while
        /// the amount covers their remaining balance. The first row that cannot be fully covered
        /// gets a partial closing, and the method then returns. Rows in a distinta are skipped with
        /// a warning, and customer order rows that would need a partial closing are skipped with an
        /// error.
        /// </summary>
        private void EffettuaChiusuraAutomatica(decimal importoDaChiudere)
        {
            decimal importoDaChiudereVB = Entity.Parametri.CambioEDI.ControvaloreVB(importoDaChiudere);
            if (Entity.Parametri.TipoAnagrafica == TipoAnagraficaOperativa.Cliente)
            {
                // For customers, saldo below is Avere - Dare (+ closed), which is negative for an
                // open Dare row, so the amount is negated to carry the same sign.
                importoDaChiudere = -importoDaChiudere;
                importoDaChiudereVB = -importoDaChiudereVB;
            }

            // Iterates a sorted snapshot, because AggiungiChiusura removes rows from RigheEstratto
            // during the loop.
            foreach (var rigaEstratto in Entity.RigheEstratto.OrderBy(a => a.DataScadenza).ToList())
            {
                if (importoDaChiudere == decimal.Zero)
                {
                    return;
                }

                // Only rows with a positive SaldoChiusura that are in no distinta are closed. Rows
                // with a zero or negative SaldoChiusura outside any distinta are passed over
                // without a message.
                if (rigaEstratto.SaldoChiusura > 0 && rigaEstratto.ChiusuraIdDistinta == 0 && rigaEstratto.IdDistinta == 0)
                {
                    decimal saldo;
                    decimal saldoVB;
                    if (Entity.Parametri.TipoAnagrafica == TipoAnagraficaOperativa.Cliente)
                    {
                        // Customer example: Dare 100 with 30 already closed gives saldo -100 + 30
                        // = -70. Requesting 80 makes the amount -80, so |-70| <= 80 and the whole
                        // row is closed, leaving -80 - (-70) = -10 for the next row.
                        saldo = rigaEstratto.ImportoAvere - rigaEstratto.ImportoDare + rigaEstratto.ImportoChiusura;
                        // In one currency the VB fields are used directly. Across currencies, each
                        // part is converted with ControvaloreVB at the document's rate.
                        saldoVB = Entity.Parametri.CambioEDI.ValutaDocumento.Divisa == Entity.Parametri.CambioEDI.ValutaBase.Divisa ?
                                rigaEstratto.ImportoAvereVB - rigaEstratto.ImportoDareVB + rigaEstratto.ImportoChiusura :
                                Entity.Parametri.CambioEDI.ControvaloreVB(rigaEstratto.ImportoAvere) - Entity.Parametri.CambioEDI.ControvaloreVB(rigaEstratto.ImportoDare) + Entity.Parametri.CambioEDI.ControvaloreVB(rigaEstratto.ImportoChiusura);
                    }
                    else
                    {
                        // Supplier example: Avere 100 with 30 already closed gives saldo 70.
                        // Requesting 50 fails the test below, so the row goes to the partial
                        // branch.
                        saldo = rigaEstratto.ImportoAvere - rigaEstratto.ImportoDare - rigaEstratto.ImportoChiusura;
                        saldoVB = Entity.Parametri.CambioEDI.ValutaDocumento.Divisa == Entity.Parametri.CambioEDI.ValutaBase.Divisa ?
                                rigaEstratto.ImportoAvereVB - rigaEstratto.ImportoDareVB - rigaEstratto.ImportoChiusura :
                                Entity.Parametri.CambioEDI.ControvaloreVB(rigaEstratto.ImportoAvere) - Entity.Parametri.CambioEDI.ControvaloreVB(rigaEstratto.ImportoDare) - Entity.Parametri.CambioEDI.ControvaloreVB(rigaEstratto.ImportoChiusura);
                    }

                    if (Math.Abs(saldo) <= Math.Abs(importoDaChiudere))
                    {
                        importoDaChiudere -= saldo;
                        importoDaChiudereVB -= saldoVB;
                        AggiungiChiusura(rigaEstratto);
                    }
                    else
                    {
                        if (rigaEstratto.TipoDocumentoOriginale != TipologiaDocumento.OrdineDaCliente)
                        {
                            // The partial amount and the full remaining saldo are passed to
                            // ModificaContributi before any balances are overwritten.
                            Entity.ModificaContributi(rigaEstratto, importoDaChiudere, saldo);

                            saldo = importoDaChiudere;
                            saldoVB = importoDaChiudereVB;
                            // The whole remaining amount goes into this row, so the amount becomes
                            // zero.
                            importoDaChiudere -= saldo;
                            importoDaChiudereVB -= saldoVB;

                            // Keeps the row's real remaining balances before they are overwritten
                            // just below.
                            var importoChiusura = rigaEstratto.SaldoChiusura;
                            var importoChiusuraVB = rigaEstratto.SaldoChiusuraVB;
                            var importoChiusuraNoProvv = rigaEstratto.SaldoChiusuraNoProvv;
                            var importoChiusuraNoProvvVB = rigaEstratto.SaldoChiusuraNoProvvVB;

                            // SaldoChiusura temporarily holds the partial amount with its sign
                            // flipped, because AggiungiChiusura sizes the closing from its
                            // absolute value. For example, supplier saldo 50 becomes -50, and the
                            // closing is 50.
                            rigaEstratto.SaldoChiusura = -saldo;
                            rigaEstratto.SaldoChiusuraVB = -saldoVB;
                            rigaEstratto.SaldoChiusuraNoProvv = -saldo;
                            rigaEstratto.SaldoChiusuraNoProvvVB = -saldoVB;

                            AggiungiChiusura(rigaEstratto, true);

                            // Finds the closing row just added for this opening row. The saved
                            // balances are put on it and its Old closed amounts are zeroed, so
                            // StornaScadenzaChiusura in partial mode rebuilds the opening row with
                            // the remainder.
                            var rigaChiusura = Entity.RigheChiusure.LastOrDefault(a => a.LinkApertura == rigaEstratto.IdScadenza && a.RataApertura == rigaEstratto.NumeroRata);

                            rigaChiusura.OldImportoChiusura = 0m;
                            rigaChiusura.OldImportoChiusuraVB = 0m;
                            rigaChiusura.OldImportoChiusuraNoProvv = 0m;
                            rigaChiusura.OldImportoChiusuraNoProvvVB = 0m;

                            rigaChiusura.SaldoChiusura = importoChiusura;
                            rigaChiusura.SaldoChiusuraVB = importoChiusuraVB;
                            rigaChiusura.SaldoChiusuraNoProvv = importoChiusuraNoProvv;
                            rigaChiusura.SaldoChiusuraNoProvvVB = importoChiusuraNoProvvVB;
                            StornaScadenzaChiusura(rigaChiusura, true);
                            return;
                        }

                        // A customer order row is never closed partially. The user gets an error
                        // and the loop moves on to the next row.
                        var messages = new MessageList();
                        messages.Add(new MessageItem("La scadenza del {0} con Partita {1} è relativa a un Ordine Cliente e non può essere chiusa parzialmente", -1, MessageType.Error, rigaEstratto.DataScadenza.ToString(CurrentUserContext.Data(UserContext.Current)), rigaEstratto.Partita));
                        ClientCommand.ShowUserMessage(new TextItem("Attenzione!"), messages);
                    }
                }
                else if (rigaEstratto.ChiusuraIdDistinta != 0 || rigaEstratto.IdDistinta != 0)
                {
                    ProponiMessaggio(rigaEstratto);
                }
            }
        }

        /// <summary>
        /// Warns that a row is already in a distinta. It quotes IdDistinta when ChiusuraIdDistinta
        /// is zero, and ChiusuraIdDistinta otherwise. The message does not stop the caller.
        /// </summary>
        private void ProponiMessaggio(RigaScadenza rigaEstratto)
        {
            var message = new MessageList();
            var userContext = CurrentUserContext.Data(UserContext.Current);
            if (rigaEstratto.ChiusuraIdDistinta == 0)
            {
                message.Add(new MessageItem("La scadenza del {0} con Partita {1} è già inserita nella distinta con Id {2}", -1, MessageType.Error, rigaEstratto.DataScadenza.ToString(userContext), rigaEstratto.Partita, rigaEstratto.IdDistinta.ToString()));
            }
            else
            {
                message.Add(new MessageItem("La scadenza del {0} con Partita {1} è già inserita nella distinta con Id {2}", -1, MessageType.Error, rigaEstratto.DataScadenza.ToString(userContext), rigaEstratto.Partita, rigaEstratto.ChiusuraIdDistinta.ToString()));
            }

            ClientCommand.ShowUserMessage(new TextItem("Attenzione!"), message);
        }

        /// <summary>
        /// Builds the ChiusuraScadenzeOutput for the calling document from the current closing rows
        /// and totals, and stores it in Entity.Result.
        /// </summary>
        private void ConfermaChiusura()
        {
            var codicePartita = string.Empty;
            MessageItem causaleMessage = null;

            // Verifico che tutte le righe di chiusura abbiano la stessa partita di riferimento
            // Se sì compongo il messaggio di causale riga da poter utilizzare a conferma del Modal ChiusureEdit
            if (Entity.RigheChiusure.Count() > 0)
            {
                // A partita and a comment are produced only when every closing row has the same
                // Partita. With mixed partite or no rows, both stay empty.
                if (Entity.RigheChiusure.GroupBy(a => a.Partita).Count() == 1)
                {
                    // The first row gives the document number, date and causale used in the
                    // comment.
                    var ord = Entity.RigheChiusure.ElementAt(0);
                    codicePartita = ord.Partita;
                    causaleMessage = ImpostaCommentoRiga(ord, Entity.Parametri.Causale);
                }
            }

            // The output list holds the same RigaScadenza objects as RigheChiusure, not copies.
            var chiusureEDI = new Scadenze() { Chiusure = new List<RigaScadenza>() };

            foreach (var c in Entity.RigheChiusure)
            {
                chiusureEDI.Chiusure.Add(c);
            }

            var totaliChiusureIrpef = new List<TotaliChiusuraPercipienti>();
            var totaliChiusureEnasarco = new List<TotaliChiusuraPercipienti>();
            // Per-account percipienti totals are computed only when the Scadenze module is
            // licensed. Otherwise the two lists go out empty.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Scadenze))
            {
                CalcolaTotaliPercipienti(chiusureEDI.Chiusure, totaliChiusureIrpef, totaliChiusureEnasarco);
            }

            // Imposto variabili di output per ClientCommmand.ShowModal
            var output = new ChiusuraScadenzeOutput
            {
                TotaleChiusura = Entity.Saldo,
                TotaleChiusuraVB = Entity.SaldoVB,
                SezioneContabile = Entity.SaldoVB < 0 ? TipoSezioneContabile.Avere : TipoSezioneContabile.Dare,
                Partita = codicePartita,
                Commento = causaleMessage == null ? string.Empty : causaleMessage.Text,
                ScadenzeEDI = chiusureEDI,
                TotaleIrpef = Entity.RigheChiusure.Where(s => s.SaldoChiusura >= 0).Sum(a => a.ImportoIrpef) - Entity.RigheChiusure.Where(s => s.SaldoChiusura < 0).Sum(a => a.ImportoIrpef),
                TotaleIrpefVB = Entity.RigheChiusure.Where(s => s.SaldoChiusuraVB >= 0).Sum(a => a.ImportoIrpefVB) - Entity.RigheChiusure.Where(s => s.SaldoChiusuraVB < 0).Sum(a => a.ImportoIrpefVB),
                TotaleEnasarco = Entity.RigheChiusure.Where(s => s.SaldoChiusura >= 0).Sum(a => a.ImportoEnasarco) - Entity.RigheChiusure.Where(s => s.SaldoChiusura < 0).Sum(a => a.ImportoEnasarco),
                TotaleEnasarcoVB = Entity.RigheChiusure.Where(s => s.SaldoChiusuraVB >= 0).Sum(a => a.ImportoEnasarcoVB) - Entity.RigheChiusure.Where(s => s.SaldoChiusuraVB < 0).Sum(a => a.ImportoEnasarcoVB),
                TotaleInps = Math.Abs(Entity.RigheChiusure.Where(s => s.SaldoChiusura >= 0).Sum(a => a.ImportoInps) - Entity.RigheChiusure.Where(s => s.SaldoChiusura < 0).Sum(a => a.ImportoInps)),
                TotaleInpsVB = Math.Abs(Entity.RigheChiusure.Where(s => s.SaldoChiusuraVB >= 0).Sum(a => a.ImportoInpsVB) - Entity.RigheChiusure.Where(s => s.SaldoChiusuraVB < 0).Sum(a => a.ImportoInpsVB)),
                TotaleInail = Math.Abs(Entity.RigheChiusure.Where(s => s.SaldoChiusura >= 0).Sum(a => a.ImportoInail) - Entity.RigheChiusure.Where(s => s.SaldoChiusura < 0).Sum(a => a.ImportoInail)),
                TotaleInailVB = Math.Abs(Entity.RigheChiusure.Where(s => s.SaldoChiusuraVB >= 0).Sum(a => a.ImportoInailVB) - Entity.RigheChiusure.Where(s => s.SaldoChiusuraVB < 0).Sum(a => a.ImportoInailVB)),
                TotaliChiusureIrpef = totaliChiusureIrpef,
                TotaliChiusureEnasarco = totaliChiusureEnasarco
            };

            // SezioneContabile is Avere when SaldoVB is negative, and Dare when it is zero or
            // positive. Each withholding total adds rows with a nonnegative saldo and subtracts
            // the others. Inps and Inail totals are made absolute, while Irpef and Enasarco keep
            // their sign.
            Entity.Result = output;
        }

        /// <summary>
        /// Reacts to a user edit of an amount on a closing row. It recomputes the base currency
        /// value and the closed amount, adjusts the contributions, and reapplies the closing in
        /// partial mode so the opening row's balance follows. It returns at once while
        /// mNoDataChanged is set.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            if (mNoDataChanged)
            {
                return;
            }

            if (e.CurrentItem is RigaScadenza riga)
            {
                var slaveName = e.Property;
                switch (slaveName)
                {
                    case nameof(RigaScadenza.ImportoDare):
                    {
                        if (Entity.Parametri.CambioEDI.ValutaDocumento.Divisa == Entity.Parametri.CambioEDI.ValutaBase.Divisa)
                        {
                            // In one currency the VB amount simply copies the edited amount.
                            // Otherwise it is converted at the document's rate.
                            riga.ImportoDareVB = riga.ImportoDare;
                        }
                        else
                        {
                            riga.ImportoDareVB = Entity.Parametri.CambioEDI.ControvaloreVB(riga.ImportoDare);
                        }

                        // The closed amount follows the edited Dare. For RichiestaPagamento, the
                        // NoProvv amounts take its absolute value.
                        riga.ImportoChiusura = riga.ImportoDare;
                        riga.ImportoChiusuraVB = riga.ImportoDareVB;
                        if (Entity.Parametri.TipoDocumento == TipologiaDocumento.RichiestaPagamento)
                        {
                            riga.ImportoChiusuraNoProvv = Math.Abs(riga.ImportoChiusura);
                            riga.ImportoChiusuraNoProvvVB = Math.Abs(riga.ImportoChiusuraVB);
                        }

                        Entity.ModificaContributi(riga, riga.ImportoDare, (decimal) e.OldValue);
                        // Supplier example: an opening row with Avere 100 was closed with Dare
                        // 100, and the user changes Dare to 60. The opening row is rebuilt with
                        // closed amount 0 + 60, so CalcolaSaldo leaves 100 - 60 = 40 open. The
                        // closing row stays in the grid.
                        StornaScadenzaChiusura(riga, true);

                        break;
                    }

                    case nameof(RigaScadenza.ImportoAvere):
                    {
                        if (Entity.Parametri.CambioEDI.ValutaDocumento.Divisa == Entity.Parametri.CambioEDI.ValutaBase.Divisa)
                        {
                            riga.ImportoAvereVB = riga.ImportoAvere;
                        }
                        else
                        {
                            riga.ImportoAvereVB = Entity.Parametri.CambioEDI.ControvaloreVB(riga.ImportoAvere);
                        }

                        riga.ImportoChiusura = riga.ImportoAvere;
                        riga.ImportoChiusuraVB = riga.ImportoAvereVB;
                        if (Entity.Parametri.TipoDocumento == TipologiaDocumento.RichiestaPagamento)
                        {
                            riga.ImportoChiusuraNoProvv = Math.Abs(riga.ImportoChiusura);
                            riga.ImportoChiusuraNoProvvVB = Math.Abs(riga.ImportoChiusuraVB);
                        }

                        Entity.ModificaContributi(riga, riga.ImportoAvere, (decimal) e.OldValue);
                        StornaScadenzaChiusura(riga, true);

                        break;
                    }

                    case nameof(RigaScadenza.ImportoDareVB):
                    {
                        // A direct VB edit only adjusts contributions and rebuilds the opening
                        // row. Neither the plain amount nor ImportoChiusura is recomputed.
                        Entity.ModificaContributi(riga, riga.ImportoDareVB, (decimal) e.OldValue);
                        StornaScadenzaChiusura(riga, true);
                        break;
                    }

                    case nameof(RigaScadenza.ImportoAvereVB):
                    {
                        Entity.ModificaContributi(riga, riga.ImportoAvereVB, (decimal) e.OldValue);
                        StornaScadenzaChiusura(riga, true);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Net of all closing rows, Dare minus Avere, in both currencies. It is zero when there are
        /// none. For example, rows Dare 100 and Avere 30 give 70.
        /// </summary>
        private void RefreshTotali()
        {
            Entity.Saldo = Entity.RigheChiusure.Sum(a => a.ImportoDare - a.ImportoAvere);
            Entity.SaldoVB = Entity.RigheChiusure.Sum(a => a.ImportoDareVB - a.ImportoAvereVB);
        }

        /// <summary>
        /// Reverses a closing row, or in partial mode refreshes its opening row while the closing
        /// stays. The opening row is rebuilt from the Old* snapshot written by AggiungiChiusura.
        /// The log marker and the three row variables are attached to any exception before it is
        /// rethrown.
        /// </summary>
        private void StornaScadenzaChiusura(RigaScadenza rigaChiusura, bool chiusuraParziale = false)
        {
            string log = string.Empty;
            RigaScadenza rigaAperturaPrec = null;
            RigaScadenza rigaApertura = null;
            try
            {
                log = "1";
                mNoDataChanged = true;
                if (rigaChiusura == null)
                {
                    return;
                }

                log = "-2";
                rigaAperturaPrec = Entity.RigheEstratto.FirstOrDefault(a => a.IdScadenza == rigaChiusura.LinkApertura && a.NumeroRata == rigaChiusura.RataApertura);
                log = "-3";
                // When the closing carries only a base currency remainder, with zero in the
                // document currency, and its opening row is still shown, the VB amounts are added
                // to that row instead of rebuilding it.
                if (rigaChiusura.SaldoChiusuraVB != 0m && rigaChiusura.SaldoChiusura == 0m && rigaAperturaPrec != null)
                {
                    rigaAperturaPrec.ImportoChiusuraVB += rigaChiusura.ImportoChiusuraVB;
                    rigaAperturaPrec.ImportoChiusuraNoProvvVB += rigaChiusura.ImportoChiusuraNoProvvVB;
                    rigaAperturaPrec.SaldoChiusuraVB += rigaChiusura.SaldoChiusuraVB;
                    rigaAperturaPrec.SaldoChiusuraNoProvvVB += rigaChiusura.SaldoChiusuraNoProvvVB;
                }
                else
                {
                    if (rigaAperturaPrec != null)
                    {
                        // Any shown copy of the opening row is replaced by a fresh one, so no
                        // stale balances remain.
                        Entity.RigheEstratto.Remove(rigaAperturaPrec);
                    }

                    // Order matters: amounts first, then CalcolaSaldo, which reads them, then
                    // reset of the closing-only flags, then the opening identity. The clone copied
                    // the closing row's id, rata and date, and those must be overwritten.
                    rigaApertura = rigaChiusura.Clone() as RigaScadenza;
                    AggiornaImportiRigaApertura(rigaChiusura, rigaApertura, chiusuraParziale);
                    CalcolaSaldo(rigaApertura);
                    AzzeraCampiDefaultRigaApertura(rigaApertura);
                    AggiornaCampiRigaApertura(rigaChiusura, rigaApertura);

                    // Another closing for the same opening row under a different NumeroRata has
                    // its amounts taken off the rebuilt row. This happens only when this closing
                    // has both a document and a base currency balance.
                    var altreRigheChiusura = Entity.RigheChiusure.FirstOrDefault(a => a.LinkApertura == rigaChiusura.LinkApertura && a.RataApertura == rigaChiusura.RataApertura && a.NumeroRata != rigaChiusura.NumeroRata);
                    if (altreRigheChiusura != null && rigaChiusura.SaldoChiusuraVB != 0m && rigaChiusura.SaldoChiusura != 0m)
                    {
                        rigaApertura.ImportoChiusura -= altreRigheChiusura.ImportoChiusura;
                        rigaApertura.ImportoChiusuraVB -= altreRigheChiusura.ImportoChiusuraVB;
                        rigaApertura.ImportoChiusuraNoProvv -= altreRigheChiusura.ImportoChiusuraNoProvv;
                        rigaApertura.ImportoChiusuraNoProvvVB -= altreRigheChiusura.ImportoChiusuraNoProvvVB;
                        rigaApertura.SaldoChiusuraNoProvv -= altreRigheChiusura.SaldoChiusuraNoProvv;
                        rigaApertura.SaldoChiusuraNoProvvVB -= altreRigheChiusura.SaldoChiusuraNoProvvVB;
                        rigaApertura.SaldoChiusura -= altreRigheChiusura.SaldoChiusura;
                        rigaApertura.SaldoChiusuraVB -= altreRigheChiusura.SaldoChiusuraVB;
                    }

                    Entity.RigheEstratto.Add(rigaApertura);
                }

                log = "-4";
                // In partial mode the closing row stays in RigheChiusure, so the user keeps
                // editing it.
                if (!chiusuraParziale)
                {
                    Entity.RigheChiusure.Remove(rigaChiusura);
                }

                // Riordino le righe di chiusura
                log = "-5";
                // Renumbers closing rows 1..n in list order, so gaps left by removals close up.
                // For example, 1, 3, 4 become 1, 2, 3.
                var rataInMem = (short) 1;
                foreach (var rc in Entity.RigheChiusure)
                {
                    rc.NumeroRata = rataInMem;
                    rataInMem++;
                }

                log = "-6";
                RefreshTotali();
                mNoDataChanged = false;
                log = "-7";
            }
            catch (Exception ex)
            {
                var builder = new StringBuilder();
                builder.AppendLine("rigaChiusura " + (rigaChiusura == null ? "= null" : "!= null"));
                builder.AppendLine("rigaAperturaPrec " + (rigaAperturaPrec == null ? "= null" : "!= null"));
                builder.AppendLine("rigaApertura " + (rigaApertura == null ? "= null" : "!= null"));
                builder.AppendLine("log " + log);
                ex.AddDebugData(builder.ToString());
                throw;
            }
        }

        /// <summary>
        /// Gives the rebuilt row the opening row's identity back. Id and rata come from the
        /// closing's links, and due date and document type come from the Old snapshot taken in
        /// AggiungiChiusura.
        /// </summary>
        private static void AggiornaCampiRigaApertura(RigaScadenza rigaChiusura, RigaScadenza rigaApertura)
        {
            rigaApertura.IdScadenza = rigaChiusura.LinkApertura;
            rigaApertura.NumeroRata = rigaChiusura.RataApertura;
            rigaApertura.DataScadenza = rigaChiusura.OldDataScadenza;
            rigaApertura.TipoDocumento = rigaChiusura.OldTipoDocumento;
        }

        /// <summary>
        /// Clears the markers that AggiungiChiusura set on the closing row, so the rebuilt row is a
        /// plain opening rata with no link and no modified flags.
        /// </summary>
        private static void AzzeraCampiDefaultRigaApertura(RigaScadenza rigaApertura)
        {
            rigaApertura.TipoRata = TipoRata.Apertura;
            rigaApertura.LinkApertura = 0;
            rigaApertura.RataApertura = 0;
            rigaApertura.DataModificata = false;
            rigaApertura.AnnotazioneModificata = false;
            rigaApertura.ImportoModificato = false;
            rigaApertura.DataDocumentoModificata = false;
            rigaApertura.NumeroDocumentoModificato = false;
            rigaApertura.InsolutoNoSopensione = false;
        }

        /// <summary>
        /// Restores Dare and Avere from the snapshot. In partial mode the closed amount becomes the
        /// earlier closed amount plus this closing, and each net withholding becomes the earlier
        /// gross minus this closing's share. For example, 30 closed before plus a 50 closing gives
        /// 80, and Irpef 20 minus a 5 closing leaves 15. A full reversal restores the earlier
        /// values unchanged.
        /// </summary>
        private static void AggiornaImportiRigaApertura(RigaScadenza rigaChiusura, RigaScadenza rigaApertura, bool chiusuraParziale)
        {
            rigaApertura.ImportoDare = rigaChiusura.OldImportoDare;
            rigaApertura.ImportoDareVB = rigaChiusura.OldImportoDareVB;
            rigaApertura.ImportoAvere = rigaChiusura.OldImportoAvere;
            rigaApertura.ImportoAvereVB = rigaChiusura.OldImportoAvereVB;

            if (chiusuraParziale)
            {
                rigaApertura.ImportoChiusura = rigaChiusura.OldImportoChiusura + Math.Abs(rigaChiusura.ImportoChiusura);
                rigaApertura.ImportoChiusuraVB = rigaChiusura.OldImportoChiusuraVB + Math.Abs(rigaChiusura.ImportoChiusuraVB);
                rigaApertura.ImportoChiusuraNoProvv = rigaChiusura.OldImportoChiusuraNoProvv + Math.Abs(rigaChiusura.ImportoChiusuraNoProvv);
                rigaApertura.ImportoChiusuraNoProvvVB = rigaChiusura.OldImportoChiusuraNoProvvVB + Math.Abs(rigaChiusura.ImportoChiusuraNoProvvVB);
                rigaApertura.ImportoIrpefNetto = rigaChiusura.OldImportoIrpef - Math.Abs(rigaChiusura.ImportoIrpef);
                rigaApertura.ImportoIrpefNettoVB = rigaChiusura.OldImportoIrpefVB - Math.Abs(rigaChiusura.ImportoIrpefVB);
                rigaApertura.ImportoEnasarcoNetto = rigaChiusura.OldImportoEnasarco - Math.Abs(rigaChiusura.ImportoEnasarco);
                rigaApertura.ImportoEnasarcoNettoVB = rigaChiusura.OldImportoEnasarcoVB - Math.Abs(rigaChiusura.ImportoEnasarcoVB);
                rigaApertura.ImportoEnasarcoPercNetto = rigaChiusura.OldEnasarcoPercipienti - Math.Abs(rigaChiusura.EnasarcoPercipienti);
                rigaApertura.ImportoEnasarcoPercNettoVB = rigaChiusura.OldEnasarcoPercipientiVB - Math.Abs(rigaChiusura.EnasarcoPercipientiVB);
                rigaApertura.ImportoEnasarcoAzNetto = rigaChiusura.OldEnasarcoAzienda - Math.Abs(rigaChiusura.EnasarcoAzienda);
                rigaApertura.ImportoEnasarcoAzNettoVB = rigaChiusura.OldEnasarcoAziendaVB - Math.Abs(rigaChiusura.EnasarcoAziendaVB);
                rigaApertura.ImportoInpsNetto = rigaChiusura.OldImportoInps - Math.Abs(rigaChiusura.ImportoInps);
                rigaApertura.ImportoInpsNettoVB = rigaChiusura.OldImportoInpsVB - Math.Abs(rigaChiusura.ImportoInpsVB);
                rigaApertura.ImportoInailNetto = rigaChiusura.OldImportoInail - Math.Abs(rigaChiusura.ImportoInail);
                rigaApertura.ImportoInailNettoVB = rigaChiusura.OldImportoInailVB - Math.Abs(rigaChiusura.ImportoInailVB);
            }
            else
            {
                rigaApertura.ImportoChiusura = rigaChiusura.OldImportoChiusura;
                rigaApertura.ImportoChiusuraVB = rigaChiusura.OldImportoChiusuraVB;
                rigaApertura.ImportoChiusuraNoProvv = rigaChiusura.OldImportoChiusuraNoProvv;
                rigaApertura.ImportoChiusuraNoProvvVB = rigaChiusura.OldImportoChiusuraNoProvvVB;
                rigaApertura.ImportoIrpefNetto = rigaChiusura.OldImportoIrpef;
                rigaApertura.ImportoIrpefNettoVB = rigaChiusura.OldImportoIrpefVB;
                rigaApertura.ImportoEnasarcoNetto = rigaChiusura.OldImportoEnasarco;
                rigaApertura.ImportoEnasarcoNettoVB = rigaChiusura.OldImportoEnasarcoVB;
                rigaApertura.ImportoEnasarcoPercNetto = rigaChiusura.OldEnasarcoPercipienti;
                rigaApertura.ImportoEnasarcoPercNettoVB = rigaChiusura.OldEnasarcoPercipientiVB;
                rigaApertura.ImportoEnasarcoAzNetto = rigaChiusura.OldEnasarcoAzienda;
                rigaApertura.ImportoEnasarcoAzNettoVB = rigaChiusura.OldEnasarcoAziendaVB;
                rigaApertura.ImportoInpsNetto = rigaChiusura.OldImportoInps;
                rigaApertura.ImportoInpsNettoVB = rigaChiusura.OldImportoInpsVB;
                rigaApertura.ImportoInailNetto = rigaChiusura.OldImportoInail;
                rigaApertura.ImportoInailNettoVB = rigaChiusura.OldImportoInailVB;
            }
        }

        /// <summary>
        /// Orients the balance per party, Dare - Avere for customers and Avere - Dare otherwise,
        /// then moves it toward zero by the closed amount. For example, a customer with Dare 100
        /// and 30 closed gets 70, and a negative saldo of -100 with 30 closed gets -70. Base
        /// currency is handled separately with its own sign.
        /// </summary>
        private void CalcolaSaldo(RigaScadenza rigaApertura)
        {
            decimal saldo;
            decimal saldoVB;

            if (rigaApertura.TipoAnagrafica == TipoAnagraficaOperativa.Cliente)
            {
                saldo = rigaApertura.ImportoDare - rigaApertura.ImportoAvere;
                saldoVB = rigaApertura.ImportoDareVB - rigaApertura.ImportoAvereVB;
            }
            else
            {
                saldo = rigaApertura.ImportoAvere - rigaApertura.ImportoDare;
                saldoVB = rigaApertura.ImportoAvereVB - rigaApertura.ImportoDareVB;
            }

            if (saldo >= 0m)
            {
                rigaApertura.SaldoChiusura = saldo - rigaApertura.ImportoChiusura;
                rigaApertura.SaldoChiusuraNoProvv = saldo - rigaApertura.ImportoChiusuraNoProvv;
            }
            else
            {
                rigaApertura.SaldoChiusura = saldo + rigaApertura.ImportoChiusura;
                rigaApertura.SaldoChiusuraNoProvv = saldo + rigaApertura.ImportoChiusuraNoProvv;
            }

            if (saldoVB >= 0m)
            {
                rigaApertura.SaldoChiusuraVB = saldoVB - rigaApertura.ImportoChiusuraVB;
                rigaApertura.SaldoChiusuraNoProvvVB = saldoVB - rigaApertura.ImportoChiusuraNoProvvVB;
            }
            else
            {
                rigaApertura.SaldoChiusuraVB = saldoVB + rigaApertura.ImportoChiusuraVB;
                rigaApertura.SaldoChiusuraNoProvvVB = saldoVB + rigaApertura.ImportoChiusuraNoProvvVB;
            }

            // For suppliers the net balance also removes the net Irpef, Enasarco percipienti and
            // one third of Inps and Inail, each third rounded by the currency. For example, 1000 -
            // 200 - 0 - 30 - 0 = 770 with Inps 90. Other parties keep the NoProvv balance as their
            // net.
            if (rigaApertura.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore)
            {
                if (saldo >= 0m)
                {
                    rigaApertura.SaldoNetto = rigaApertura.SaldoChiusuraNoProvv - rigaApertura.ImportoIrpefNetto - rigaApertura.ImportoEnasarcoPercNetto - Entity.Parametri.CambioEDI.ValutaDocumento.Arrotonda(rigaApertura.ImportoInpsNetto / 3) - Entity.Parametri.CambioEDI.ValutaDocumento.Arrotonda(rigaApertura.ImportoInailNetto / 3);
                }
                else
                {
                    rigaApertura.SaldoNetto = rigaApertura.SaldoChiusuraNoProvv + rigaApertura.ImportoIrpefNetto + rigaApertura.ImportoEnasarcoPercNetto + Entity.Parametri.CambioEDI.ValutaDocumento.Arrotonda(rigaApertura.ImportoInpsNetto / 3) + Entity.Parametri.CambioEDI.ValutaDocumento.Arrotonda(rigaApertura.ImportoInailNetto / 3);
                }

                if (saldoVB >= 0m)
                {
                    rigaApertura.SaldoNettoVB = rigaApertura.SaldoChiusuraNoProvvVB - rigaApertura.ImportoIrpefNettoVB - rigaApertura.ImportoEnasarcoPercNettoVB - Entity.Parametri.CambioEDI.ValutaBase.Arrotonda(rigaApertura.ImportoInpsNettoVB / 3) - Entity.Parametri.CambioEDI.ValutaBase.Arrotonda(rigaApertura.ImportoInailNettoVB / 3);
                }
                else
                {
                    rigaApertura.SaldoNettoVB = rigaApertura.SaldoChiusuraNoProvvVB + rigaApertura.ImportoIrpefNettoVB + rigaApertura.ImportoEnasarcoPercNettoVB + Entity.Parametri.CambioEDI.ValutaBase.Arrotonda(rigaApertura.ImportoInpsNettoVB / 3) + Entity.Parametri.CambioEDI.ValutaBase.Arrotonda(rigaApertura.ImportoInailNettoVB / 3);
                }
            }
            else
            {
                rigaApertura.SaldoNetto = rigaApertura.SaldoChiusuraNoProvv;
                rigaApertura.SaldoNettoVB = rigaApertura.SaldoChiusuraNoProvvVB;
            }
        }

        /// <summary>
        /// Turns an opening row into a closing row sized to its remaining balance. An existing
        /// closing of the same opening is folded into the new one. The opening row leaves the
        /// estratto unless the closing is complete in the document currency but not in base
        /// currency, in which case the row stays with its balance refreshed.
        /// </summary>
        private void AggiungiChiusura(RigaScadenza rigaApertura, bool chiusuraAutomatica = false)
        {
            if (rigaApertura == null)
            {
                return;
            }
            mNoDataChanged = true;

            decimal oldStampato = 0m;
            decimal oldStampatoVB = 0m;
            decimal oldStampatoIrpef = 0m;
            decimal oldStampatoIrpefVB = 0m;
            decimal oldStampatoEnasarco = 0m;
            decimal oldStampatoEnasarcoVB = 0m;
            decimal oldStampatoEnasarcoPerc = 0m;
            decimal oldStampatoEnasarcoPercVB = 0m;
            decimal oldStampatoEnasarcoAzienda = 0m;
            decimal oldStampatoEnasarcoAziendaVB = 0m;
            decimal oldStampatoinps = 0m;
            decimal oldStampatoinpsVB = 0m;
            decimal oldStampatoinail = 0m;
            decimal oldStampatoinailVB = 0m;

            RigaScadenza rigaDaEliminare = null;
            // A row whose document balance is zero but whose base balance is not is closed for its
            // exchange remainder only, so it is never merged with an earlier closing.
            if (rigaApertura.SaldoChiusura == decimal.Zero && rigaApertura.SaldoChiusuraVB != decimal.Zero)
            {
                rigaDaEliminare = null;
            }
            else
            {
                rigaDaEliminare = Entity.RigheChiusure.FirstOrDefault(a => a.LinkApertura == rigaApertura.IdScadenza && a.RataApertura == rigaApertura.NumeroRata);
            }

            // The earlier closing is merged only when the opening still has a net VB balance. For
            // example, a closing of 40 against a remaining 60 is removed, and the new closing
            // below totals 60 + 40 = 100.
            if (rigaDaEliminare != null && rigaApertura.SaldoNettoVB != decimal.Zero)
            {
                oldStampato = mIncludiProvvisorie ? rigaDaEliminare.ImportoChiusura : rigaDaEliminare.ImportoChiusuraNoProvv;
                oldStampatoVB = mIncludiProvvisorie ? rigaDaEliminare.ImportoChiusuraVB : rigaDaEliminare.ImportoChiusuraNoProvvVB;
                oldStampatoIrpef = rigaDaEliminare.ImportoIrpef;
                oldStampatoIrpefVB = rigaDaEliminare.ImportoIrpefVB;
                oldStampatoEnasarco = rigaDaEliminare.ImportoEnasarco;
                oldStampatoEnasarcoVB = rigaDaEliminare.ImportoEnasarcoVB;
                oldStampatoEnasarcoPerc = rigaDaEliminare.EnasarcoPercipienti;
                oldStampatoEnasarcoPercVB = rigaDaEliminare.EnasarcoPercipientiVB;
                oldStampatoEnasarcoAzienda = rigaDaEliminare.EnasarcoAzienda;
                oldStampatoEnasarcoAziendaVB = rigaDaEliminare.EnasarcoAziendaVB;
                oldStampatoinps = rigaDaEliminare.ImportoInps;
                oldStampatoinpsVB = rigaDaEliminare.ImportoInpsVB;
                oldStampatoinail = rigaDaEliminare.ImportoInail;
                oldStampatoinailVB = rigaDaEliminare.ImportoInailVB;
                Entity.RigheChiusure.Remove(rigaDaEliminare);
            }

            var rigaChiusura = rigaApertura.Clone() as RigaScadenza;
            decimal totChiusuraContabilizzabile;
            decimal totChiusuraContabilizzabileVB;
            // The closing amount is the absolute remaining balance, including or excluding
            // provisional rows as the flag says, plus any merged earlier amount.
            if (mIncludiProvvisorie)
            {
                totChiusuraContabilizzabile = Math.Abs(rigaApertura.SaldoChiusura) + oldStampato;
                totChiusuraContabilizzabileVB = Math.Abs(rigaApertura.SaldoChiusuraVB) + oldStampatoVB;
            }
            else
            {
                totChiusuraContabilizzabile = Math.Abs(rigaApertura.SaldoChiusuraNoProvv) + oldStampato;
                totChiusuraContabilizzabileVB = Math.Abs(rigaApertura.SaldoChiusuraNoProvvVB) + oldStampatoVB;
            }

            // Withholding on the closing is the opening's net remainder plus whatever the merged
            // closing carried.
            rigaChiusura.ImportoIrpef = rigaApertura.ImportoIrpefNetto + oldStampatoIrpef;
            rigaChiusura.ImportoIrpefVB = rigaApertura.ImportoIrpefNettoVB + oldStampatoIrpefVB;
            rigaChiusura.ImportoEnasarco = rigaApertura.ImportoEnasarcoNetto + oldStampatoEnasarco;
            rigaChiusura.ImportoEnasarcoVB = rigaApertura.ImportoEnasarcoNettoVB + oldStampatoEnasarcoVB;
            rigaChiusura.EnasarcoPercipienti = rigaApertura.ImportoEnasarcoPercNetto + oldStampatoEnasarcoPerc;
            rigaChiusura.EnasarcoPercipientiVB = rigaApertura.ImportoEnasarcoPercNettoVB + oldStampatoEnasarcoPercVB;
            rigaChiusura.EnasarcoAzienda = rigaApertura.ImportoEnasarcoAzNetto + oldStampatoEnasarcoAzienda;
            rigaChiusura.EnasarcoAziendaVB = rigaApertura.ImportoEnasarcoAzNettoVB + oldStampatoEnasarcoAziendaVB;
            rigaChiusura.ImportoInps = rigaApertura.ImportoInpsNetto + oldStampatoinps;
            rigaChiusura.ImportoInpsVB = rigaApertura.ImportoInpsNettoVB + oldStampatoinpsVB;
            rigaChiusura.ImportoInail = rigaApertura.ImportoInailNetto + oldStampatoinail;
            rigaChiusura.ImportoInailVB = rigaApertura.ImportoInailNettoVB + oldStampatoinailVB;

            // True when the closed base amount exceeds the row's net base amount. For example, VB
            // Dare 100 with 100.02 closed gives true.
            var saldoModificatoPerArrotondamenti = rigaApertura.ImportoChiusuraVB > Math.Abs(rigaApertura.ImportoDareVB - rigaApertura.ImportoAvereVB);

            // && binds tighter than ||, so this is (document saldo zero and VB saldo nonzero) or
            // the rounding case. In that branch the side comes from the balance sign. A congruent
            // balance gives a customer an Avere closing and others a Dare closing, and the
            // opposite otherwise.
            if (rigaApertura.SaldoChiusura == decimal.Zero && rigaApertura.SaldoChiusuraVB != decimal.Zero || saldoModificatoPerArrotondamenti)
            {
                if (rigaApertura.TipoAnagrafica == TipoAnagraficaOperativa.Cliente)
                {
                    if (ScadenzaConSaldoCongruente(rigaApertura.SaldoChiusura, rigaApertura.SaldoChiusuraVB))
                    {
                        ValorizzaScadenzaChiusuraAvere(rigaChiusura, oldStampatoVB, totChiusuraContabilizzabile, totChiusuraContabilizzabileVB);
                    }
                    else
                    {
                        ValorizzaScadenzaChiusuraDare(rigaChiusura, oldStampatoVB, totChiusuraContabilizzabile, totChiusuraContabilizzabileVB);
                    }
                }
                else
                {
                    if (ScadenzaConSaldoCongruente(rigaApertura.SaldoChiusura, rigaApertura.SaldoChiusuraVB))
                    {
                        ValorizzaScadenzaChiusuraDare(rigaChiusura, oldStampatoVB, totChiusuraContabilizzabile, totChiusuraContabilizzabileVB);
                    }
                    else
                    {
                        ValorizzaScadenzaChiusuraAvere(rigaChiusura, oldStampatoVB, totChiusuraContabilizzabile, totChiusuraContabilizzabileVB);
                    }
                }
            }
            else
            {
                // In the normal case the closing goes on the opposite side. For example, a Dare
                // 100 invoice row gets an Avere 100 closing. A tie, including zero and zero, goes
                // to Avere.
                if (rigaApertura.ImportoDare >= rigaApertura.ImportoAvere)
                {
                    ValorizzaScadenzaChiusuraAvere(rigaChiusura, oldStampatoVB, totChiusuraContabilizzabile, totChiusuraContabilizzabileVB);
                }
                else
                {
                    ValorizzaScadenzaChiusuraDare(rigaChiusura, oldStampatoVB, totChiusuraContabilizzabile, totChiusuraContabilizzabileVB);
                }
            }

            if (Entity.Parametri.TipoDocumento == TipologiaDocumento.RichiestaPagamento)
            {
                rigaChiusura.ImportoChiusuraNoProvv = Math.Abs(rigaChiusura.ImportoChiusura);
                rigaChiusura.ImportoChiusuraNoProvvVB = Math.Abs(rigaChiusura.ImportoChiusuraVB);
            }

            // The closing belongs to the document being entered. It uses its IdScadenza when
            // positive, and the negated IdRiga otherwise.
            if (Entity.Parametri.IdScadenza > 0)
            {
                rigaChiusura.IdScadenza = Entity.Parametri.IdScadenza;
            }
            else
            {
                rigaChiusura.IdScadenza = -Entity.Parametri.IdRiga;
            }


            // The new rata is 1 for the first row and max + 1 after that. For example, existing 1,
            // 2, 4 give 5.
            if (Entity.RigheChiusure.Count() == 0)
            {
                rigaChiusura.NumeroRata = 1;
            }
            else
            {
                rigaChiusura.NumeroRata = (short) (Entity.RigheChiusure.Select(a => a.NumeroRata).Max() + 1);
            }

            rigaChiusura.TipoRata = TipoRata.Chiusura;
            // These links are what StornaScadenzaChiusura, AggiornaGrigliaEstratto and the
            // percipienti totals use to find the opening row again.
            rigaChiusura.LinkApertura = rigaApertura.IdScadenza;
            rigaChiusura.RataApertura = rigaApertura.NumeroRata;
            rigaChiusura.IdDocumento = 0;

            rigaChiusura.IdRiga = Entity.Parametri.IdRiga;
            rigaChiusura.DataScadenza = Entity.Parametri.DataDocumento;
            rigaChiusura.TipoDocumento = Entity.Parametri.TipoDocumento;
            rigaChiusura.Divisa = Entity.Parametri.CambioEDI.ValutaDocumento.Divisa;
            rigaChiusura.DataModificata = true;
            rigaChiusura.ImportoModificato = true;
            rigaChiusura.AnnotazioneModificata = true;
            rigaChiusura.RataDaInsoluto = false;
            rigaChiusura.BancaCliente = 0;
            rigaChiusura.InsolutoNoSopensione = false;

            // Snapshot of the opening row, which StornaScadenzaChiusura uses to rebuild it on
            // reversal.
            rigaChiusura.OldDataScadenza = rigaApertura.DataScadenza;
            rigaChiusura.OldTipoDocumento = rigaApertura.TipoDocumento;
            rigaChiusura.OldImportoDare = rigaApertura.ImportoDare;
            rigaChiusura.OldImportoDareVB = rigaApertura.ImportoDareVB;
            rigaChiusura.OldImportoAvere = rigaApertura.ImportoAvere;
            rigaChiusura.OldImportoAvereVB = rigaApertura.ImportoAvereVB;

            // The earlier closed amount excludes the merged part, because that part is now
            // included in this closing row's own amount.
            rigaChiusura.OldImportoChiusura = rigaApertura.ImportoChiusura - oldStampato;
            rigaChiusura.OldImportoChiusuraNoProvv = rigaApertura.ImportoChiusuraNoProvv - oldStampato;
            rigaChiusura.OldImportoChiusuraVB = rigaApertura.ImportoChiusuraVB - oldStampatoVB;
            rigaChiusura.OldImportoChiusuraNoProvvVB = rigaApertura.ImportoChiusuraNoProvvVB - oldStampatoVB;

            Entity.RigheChiusure.Add(rigaChiusura);
            RefreshTotali();

            // True when the closing is nonzero, the earlier closed amount plus this closing equals
            // the whole document amount, and the same sum differs from the whole base currency
            // amount.
            if (rigaChiusura.ImportoChiusura != decimal.Zero && Math.Abs(rigaApertura.ImportoDare - rigaApertura.ImportoAvere) == Math.Abs(rigaChiusura.ImportoChiusura) + rigaChiusura.OldImportoChiusura && Math.Abs(rigaApertura.ImportoDareVB - rigaApertura.ImportoAvereVB) != Math.Abs(rigaChiusura.ImportoChiusuraVB) + rigaChiusura.OldImportoChiusuraVB)
            {
                // La rata di chiusura è "inutile" in quanto al 100%. Riallineo importi alla riga come era prima della configurazione
                mNoDataChanged = false;
                // Puts the full closed totals back on the opening row that stays shown, so
                // CalcolaSaldo can compute its base currency remainder.
                rigaApertura.ImportoChiusuraNoProvv = rigaChiusura.ImportoChiusuraNoProvv + rigaChiusura.OldImportoChiusuraNoProvv;
                rigaApertura.ImportoChiusuraNoProvvVB = rigaChiusura.ImportoChiusuraNoProvvVB + rigaChiusura.OldImportoChiusuraNoProvvVB;
                rigaApertura.ImportoChiusura = rigaChiusura.ImportoChiusura + rigaChiusura.OldImportoChiusura;
                rigaApertura.ImportoChiusuraVB = rigaChiusura.ImportoChiusuraVB + rigaChiusura.OldImportoChiusuraVB;
                CalcolaSaldo(rigaApertura);
                mNoDataChanged = true;
                var saldoRigaApertura = rigaApertura.SaldoNettoVB;
                // The leftover VB balance is reported only for manual closings. The automatic
                // closing leaves it unreported.
                if (saldoRigaApertura != decimal.Zero)
                {
                    if (!chiusuraAutomatica)
                    {
                        var userContext = CurrentUserContext.ValutaBase(UserContext.Current);
                        var messages = new MessageList();
                        messages.Add(new MessageItem("La rata {0} ha saldo in divisa 0 e saldo in valuta base {1}", -1, MessageType.Error, rigaChiusura.Partita, saldoRigaApertura.ToString(userContext)));
                        ClientCommand.ShowUserMessage(new TextItem("Attenzione!"), messages);
                    }
                }
            }
            else
            {
                // The usual outcome: the opening row is fully represented by the closing row and
                // leaves the estratto.
                Entity.RigheEstratto.Remove(rigaApertura);
            }

            // Closing a customer effetto row shows a warning, and the closing is flagged with
            // ChiusuraTipologiaEffetto.
            if (rigaChiusura.Effetto && rigaChiusura.TipoAnagrafica == TipoAnagraficaOperativa.Cliente)
            {
                var messages = new MessageList();
                messages.Add(new MessageItem("Si sta chiudendo una rata di tipo effetto. Alla conferma del documento la scadenza originaria non verrà più considerata di tipo effetto, se è abilitato il flag Splitta Rate sui parametri e si chiude parzialmente la scadenza verrà creata una nuova scadenza con la rimanenza di  tipo effetto ", -1, MessageType.Error));
                ClientCommand.ShowUserMessage(new TextItem("Attenzione!"), messages);
                rigaChiusura.ChiusuraTipologiaEffetto = true;
            }

            mNoDataChanged = false;
        }

        /// <summary>
        /// Books the closing in Avere. In the exchange-difference case, where the document amount
        /// is zero but the base amount is not, the VB amount is the absolute value of
        /// saldoCalcoliVB plus the earlier VB amount. Otherwise it is converted at the document
        /// rate. Dare is zeroed, and ImportoChiusura mirrors the Avere amounts.
        /// </summary>
        private void ValorizzaScadenzaChiusuraAvere(RigaScadenza rigaChiusura, decimal importoChiusuraPrecVB, decimal saldoCalcoli, decimal saldoCalcoliVB)
        {
            rigaChiusura.ImportoAvere = Math.Abs(saldoCalcoli);
            if (rigaChiusura.ImportoAvere == 0m && saldoCalcoliVB != 0m)
            {
                rigaChiusura.ImportoAvereVB = Math.Abs(saldoCalcoliVB + importoChiusuraPrecVB);
            }
            else
            {
                rigaChiusura.ImportoAvereVB = Entity.Parametri.CambioEDI.ControvaloreVB(rigaChiusura.ImportoAvere);
            }

            rigaChiusura.ImportoDare = 0m;
            rigaChiusura.ImportoDareVB = 0m;
            rigaChiusura.ImportoChiusura = rigaChiusura.ImportoAvere;
            rigaChiusura.ImportoChiusuraVB = rigaChiusura.ImportoAvereVB;
        }

        /// <summary>
        /// Dare counterpart. In the exchange-difference case the earlier VB amount is subtracted,
        /// where the Avere version adds it. Avere is zeroed, and ImportoChiusura mirrors the Dare
        /// amounts.
        /// </summary>
        private void ValorizzaScadenzaChiusuraDare(RigaScadenza rigaChiusura, decimal importoChiusuraPrecVB, decimal saldoCalcoli, decimal saldoCalcoliVB)
        {
            rigaChiusura.ImportoDare = Math.Abs(saldoCalcoli);
            if (rigaChiusura.ImportoDare == 0m && saldoCalcoliVB != 0m)
            {
                rigaChiusura.ImportoDareVB = Math.Abs(saldoCalcoliVB - importoChiusuraPrecVB);
            }
            else
            {
                rigaChiusura.ImportoDareVB = Entity.Parametri.CambioEDI.ControvaloreVB(rigaChiusura.ImportoDare);
            }

            rigaChiusura.ImportoAvere = 0m;
            rigaChiusura.ImportoAvereVB = 0m;
            rigaChiusura.ImportoChiusura = rigaChiusura.ImportoDare;
            rigaChiusura.ImportoChiusuraVB = rigaChiusura.ImportoDareVB;
        }

        /// <summary>
        /// Congruent means a positive document balance, or a zero one with a positive base balance.
        /// For example, (0, 0.03) is congruent, while (0, -0.03) and (-10, 5) are not.
        /// </summary>
        private bool ScadenzaConSaldoCongruente(decimal saldoChiusura, decimal saldoChiusuraVB)
        {
            return saldoChiusura > 0m || (saldoChiusura == decimal.Zero && saldoChiusuraVB > decimal.Zero);
        }

        /// <summary>
        /// Builds the row comment "causale nro number del date" using the user's date format.
        /// Matching causali appear once, and different ones appear as the parameters' code, a
        /// space, then the row's code. Only Text is used by ConfermaChiusura.
        /// </summary>
        private MessageItem ImpostaCommentoRiga(RigaScadenza riga, string codCausaleIn)
        {
            var codCausale = string.Empty;
            if (codCausaleIn == riga.Causale)
            {
                codCausale = codCausaleIn;
            }
            else
            {
                codCausale = codCausaleIn + " " + riga.Causale;
            }

            var userContext = CurrentUserContext.Data(UserContext.Current);
            return new MessageItem("{0} nro {1} del {2}", -1, MessageType.Error, codCausale, riga.NumeroDocumento, riga.DataDocumento.ToString(userContext));
        }

        /// <summary>
        /// Accumulates Irpef and Enasarco percipienti per erario or Enasarco account, taken from
        /// the causale percipiente of each row's opening. Rows with a nonzero Avere VB amount
        /// subtract and the others add. For example, Irpef 20 on a Dare row and 5 on an Avere row
        /// for the same account give 15.
        /// </summary>
        private void CalcolaTotaliPercipienti(List<RigaScadenza> scadenze, List<TotaliChiusuraPercipienti> totaliChiusuraIrpef, List<TotaliChiusuraPercipienti> totaliChiusuraEnasarco)
        {
            foreach (var riga in scadenze)
            {
                // Rows with no Irpef and no Enasarco percipienti amount in either currency add
                // nothing.
                if (riga.ImportoIrpef != 0m || riga.ImportoIrpefVB != 0m || riga.EnasarcoPercipienti != 0m || riga.EnasarcoPercipientiVB != 0m)
                {
                    // Leggo la causale percipiente per riga
                    var causaleRiga = AlbeTorCommon.GetCausaliPercipienti(mServerCommand.AlbeTor, riga.LinkApertura);

                    // Se la causale risulta vuota assumo di default quella nei parametri
                    if (!causaleRiga.IsValid)
                    {
                        // When the opening row has no valid causale, the one from the parameters
                        // is used instead.
                        causaleRiga = AlbeTorCommon.GetCausaliPercipienti(mServerCommand.AlbeTor, Entity.Parametri.CausalePercipiente);
                    }

                    // Lists are searched by account, so rows sharing an account add into one
                    // entry, and a new account gets a new entry with its signed first amount.
                    var totaliIrpef = totaliChiusuraIrpef.Find(a => a.Conto == causaleRiga.ContoErario);
                    if (totaliIrpef == null)
                    {
                        if (riga.ImportoAvereVB != decimal.Zero)
                        {
                            totaliChiusuraIrpef.Add(new TotaliChiusuraPercipienti(causaleRiga.ContoErario, -riga.ImportoIrpef, -riga.ImportoIrpefVB));
                        }
                        else
                        {
                            totaliChiusuraIrpef.Add(new TotaliChiusuraPercipienti(causaleRiga.ContoErario, riga.ImportoIrpef, riga.ImportoIrpefVB));
                        }
                    }
                    else
                    {
                        if (riga.ImportoAvereVB != decimal.Zero)
                        {
                            totaliIrpef.Totale -= riga.ImportoIrpef;
                            totaliIrpef.TotaleVB -= riga.ImportoIrpefVB;
                        }
                        else
                        {
                            totaliIrpef.Totale += riga.ImportoIrpef;
                            totaliIrpef.TotaleVB += riga.ImportoIrpefVB;
                        }
                    }

                    var totaliEnasarco = totaliChiusuraEnasarco.Find(a => a.Conto == causaleRiga.ContoEnasarcoPercipiente);
                    var importoEnasarco = riga.EnasarcoPercipienti;
                    var importoEnasarcoVB = riga.EnasarcoPercipientiVB;
                    if (totaliEnasarco == null)
                    {
                        if (riga.ImportoAvereVB != decimal.Zero)
                        {
                            totaliChiusuraEnasarco.Add(new TotaliChiusuraPercipienti(causaleRiga.ContoEnasarcoPercipiente, -importoEnasarco, -importoEnasarcoVB));
                        }
                        else
                        {
                            totaliChiusuraEnasarco.Add(new TotaliChiusuraPercipienti(causaleRiga.ContoEnasarcoPercipiente, importoEnasarco, importoEnasarcoVB));
                        }
                    }
                    else
                    {
                        if (riga.ImportoAvereVB != decimal.Zero)
                        {
                            totaliEnasarco.Totale -= importoEnasarco;
                            totaliEnasarco.TotaleVB -= importoEnasarcoVB;
                        }
                        else
                        {
                            totaliEnasarco.Totale += importoEnasarco;
                            totaliEnasarco.TotaleVB += importoEnasarcoVB;
                        }
                    }
                }
            }

            // Only the first entry of each list is made absolute. Entries for further accounts
            // keep their signed totals.
            if (totaliChiusuraIrpef != null && totaliChiusuraIrpef.Count != 0)
            {
                totaliChiusuraIrpef[0].Totale = Math.Abs(totaliChiusuraIrpef[0].Totale);
                totaliChiusuraIrpef[0].TotaleVB = Math.Abs(totaliChiusuraIrpef[0].TotaleVB);
            }

            if (totaliChiusuraEnasarco != null && totaliChiusuraEnasarco.Count != 0)
            {
                totaliChiusuraEnasarco[0].Totale = Math.Abs(totaliChiusuraEnasarco[0].Totale);
                totaliChiusuraEnasarco[0].TotaleVB = Math.Abs(totaliChiusuraEnasarco[0].TotaleVB);
            }
        }

        #endregion Methods
    }
}
