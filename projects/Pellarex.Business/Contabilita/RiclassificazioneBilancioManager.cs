/*
 * Drives the editing form for a reclassified balance sheet: a tree (Albero) over the entity's
 * RigheRiclassificazioneBilancio rows, and a grid (RigheConti) of the accounts matched to the
 * currently selected row. Both OnDataLoaded and a tree selection change set Entity.RigaCorrente
 * and rebuild RigheConti by filtering RigheRiclassificazioneBilancioConti on that row's IdRiga.
 * OnAllowAction enables commands from the entity state, the current row's format and the license.
 * OnBeforeAction asks for confirmation before a node is removed. OnAction opens modal forms for
 * matching accounts, choosing total rows, adding or editing a row and exporting to Excel, then
 * merges their results back into the entity's collections. mServerCommand, created in OnInit,
 * supplies the entities handed to the row and export modals, so OnInit has to run before those
 * actions.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Classe RiclassificazioneBilancioManager
    /// </summary>
    public class RiclassificazioneBilancioManager : UIManagerBase
    {
        /// <summary>
        /// Entità generata nei comandi server
        /// </summary>
        protected CardCommand mServerCommand;

        /// <summary>
        /// Sorgente dati primaria
        /// </summary>
        public RiclassificazioneBilancioEntity Entity
        {
            // The as-cast returns null when mEntity holds another type; every member below reads
            // Entity without a null check.
            get { return mEntity as RiclassificazioneBilancioEntity; }
        }

        /// <summary>
        /// Mappatura del controllo Albero
        /// </summary>
        public TreeViewControlDescriptor Albero { get; protected set; }

        /// <summary>
        /// Mappatura del controllo RigheRiclassificazioneBilancioConti
        /// </summary>
        public GridControlDescriptor RigheRiclassificazioneBilancioConti { get; protected set; }

        /// <summary>
        /// Mappatura del controllo CellaTitolo2
        /// </summary>
        public TextControlDescriptor CellaTitolo2 { get; protected set; }

        /// <summary>
        /// Mappatura del controllo CellaTitolo3
        /// </summary>
        public TextControlDescriptor CellaTitolo3 { get; protected set; }

        /// <summary>
        /// Mappatura del controllo CellaTitolo4
        /// </summary>
        public TextControlDescriptor CellaTitolo4 { get; protected set; }

        /// <summary>
        /// Mappatura del controllo IdRigaTotale
        /// </summary>
        public ControlDescriptor IdRigaTotale { get; protected set; }

        #region Public Methods

        /// <summary>
        /// Inizializzazione del client
        /// </summary>
        public override void OnInit()
        {
            // The command created here is the source of the entities used by AddNode,
            // CMModificaRiga and EsportaExcel through GetEntity.
            mServerCommand = CreateCommand<CardCommand>();
            // Albero is dereferenced here, so its descriptor must already be assigned when OnInit
            // runs.
            Albero.CurrentItemChanged = Albero_SelectedChanged;
        }

        #endregion

        #region Action Methods

        /// <summary>
        /// Operazioni da eseguire dopo aver caricato nell'entita il record richiesto
        /// </summary>
        protected override void OnDataLoaded()
        {
            // The base load runs first so that the entity's collections are filled before they are
            // read below.
            base.OnDataLoaded();

            // With an empty row list, RigaCorrente is not reassigned and keeps its previous value.
            if (Entity.RigheRiclassificazioneBilancio.Count != 0)
            {
                Entity.RigaCorrente = Entity.RigheRiclassificazioneBilancio.ElementAt(0);
            }

            // Uses the same filter as Albero_SelectedChanged. For example, with
            // RigaCorrente.IdRiga 1, only account rows whose IdRigaBilancio is 1 reach the grid.
            List<RigaRiclassificazioneBilancioConto> righeConti = Entity.RigheRiclassificazioneBilancioConti.Where(a => a.IdRigaBilancio == Entity.RigaCorrente.IdRiga).ToList();
            Entity.RigheConti = new ObservableList<RigaRiclassificazioneBilancioConto>(righeConti);

            // Comparative mode shows the prior-year account and its description. Otherwise both
            // columns are hidden. The choice is reapplied on every load.
            if (Entity.Comparato)
            {
                RigheRiclassificazioneBilancioConti.HiddenColumns.Remove("ContoEsercizioPrecedente");
                RigheRiclassificazioneBilancioConti.HiddenColumns.Remove("DescrizioneContoEsercizioPrecedente");
            }
            else
            {
                RigheRiclassificazioneBilancioConti.HiddenColumns.Add("ContoEsercizioPrecedente");
                RigheRiclassificazioneBilancioConti.HiddenColumns.Add("DescrizioneContoEsercizioPrecedente");
            }
            // Account rows can't be added or deleted in the grid; they change only through the
            // CMAbbinaConti modal.
            RigheRiclassificazioneBilancioConti.AllowAddNew = false;
            RigheRiclassificazioneBilancioConti.AllowDelete = false;

            // Keeps the title cells' read-only state in line with the loaded Tipo and Comparato.
            // OnDataChanged repeats this when either of them changes.
            GestisciAbilitazioneCampiTitolo();
        }

        /// <summary>
        /// Consente di attivare e disattivare azioni in funzione di una condizione generica.
        /// </summary>
        /// <param name="action">Nome dell'azione</param>
        /// <returns>Vero o falso in base allo stato che si richiede per l'azione action</returns>
        protected override bool OnAllowAction(string action)
        {
            // Both flags start false and stay false when there is no current row, which disables
            // the actions that test them.
            bool? formatoTotaleSelezionabile = false;
            bool? nuovaRiga = false;

            if (Entity.RigaCorrente != null)
            {
                // Account matching is allowed for the Totale, Riga and SaldoZero formats. Any
                // other format, such as Caratteri, leaves the flag false.
                formatoTotaleSelezionabile = Entity.RigaCorrente.Formato == TipoBilancioRiclassificatoFormatoRiga.Totale
                    || Entity.RigaCorrente.Formato == TipoBilancioRiclassificatoFormatoRiga.Riga
                    || Entity.RigaCorrente.Formato == TipoBilancioRiclassificatoFormatoRiga.SaldoZero;
                // A current row whose IdRiga is 0 counts as new, and that disables CMAbbinaConti
                // and CMModificaRiga.
                nuovaRiga = Entity.RigaCorrente.IdRiga == 0;
            }

            switch (action)
            {
                case "CMAbbinaConti":
                    // Needs a non-None entity state, a matchable format and a row that isn't new.
                    return (Entity.EntityState != CardEntityState.None)
                        && (formatoTotaleSelezionabile == true)
                        && (nuovaRiga == false);
                case "CMSelezionaRigheTotale":
                    // The set of formats here differs from the matching set: Caratteri, Totale and
                    // SaldoZero may receive total rows, but Riga may not.
                    return (Entity.EntityState != CardEntityState.None)
                        && (Entity.RigaCorrente != null)
                        && (Entity.RigaCorrente.Formato == TipoBilancioRiclassificatoFormatoRiga.Caratteri
                            || Entity.RigaCorrente.Formato == TipoBilancioRiclassificatoFormatoRiga.Totale
                            || Entity.RigaCorrente.Formato == TipoBilancioRiclassificatoFormatoRiga.SaldoZero);
                case "AddNode":
                case "RemoveNode":
                    // Adding and removing nodes only needs a loaded entity and a selected row. A
                    // new row (IdRiga 0) is allowed here.
                    return (Entity.EntityState != CardEntityState.None)
                        && (Entity.RigaCorrente != null);
                case "CMModificaRiga":
                    return (Entity.EntityState != CardEntityState.None)
                        && (Entity.RigaCorrente != null)
                        && (nuovaRiga == false);
                case "SelectTemplate":
                case "Insert":
                case "Duplicate":
                    // Creating a balance from a template, inserting and duplicating all depend
                    // only on the BilanciRiclassificati license.
                    return LicenseHelper.IsEnabled(ModuliGestionali.BilanciRiclassificati);
                case "Save":
                    // The expression reduces to "licensed, or the entity state is Modified".
                    // Without the license, only changes already made can be saved.
                    return (LicenseHelper.IsEnabled(ModuliGestionali.BilanciRiclassificati) || (!LicenseHelper.IsEnabled(ModuliGestionali.BilanciRiclassificati) && Entity.EntityState == CardEntityState.Modified));
                case "EsportaExcel":
                    return (Entity.EntityState != CardEntityState.None);
            }

            // Every action not listed above falls through to the base rule.
            return base.OnAllowAction(action);
        }

        /// <summary>
        /// Consente di inserire verifiche logiche sull'azione da eseguire.
        /// </summary>
        /// <param name="action">Nome dell'azione</param>
        /// <returns>Vettore contente i messaggi di errore o avviso</returns>
        protected override MessageList OnBeforeAction(string action)
        {
            // The base may return null, so an empty list is used instead, and messages are added
            // to it.
            MessageList result = base.OnBeforeAction(action) ?? new MessageList();

            if (action == "RemoveNode")
            {
                // Rows whose IdRigaTotale points at the row being removed get a different prompt,
                // because OnAction's RemoveNode resets their IdRigaTotale to 0.
                if (Entity.RigheRiclassificazioneBilancio.Where(a => a.IdRigaTotale == Entity.RigaCorrente.IdRiga).Count() != 0)
                {
                    // Any answer other than Yes adds the "Operazione Annullata" message. That
                    // message is the only signal this method gives that the user declined.
                    if (ClientCommand.ShowUserMessage(new TextItem(string.Format("Ci sono delle righe associate al totale che si sta eliminando. Procedendo, verranno scollegate. Si vuole cancellare la riga '{0}'?", Entity.RigaCorrente.Descrizione)), UserMessageButton.YesNo) != UserMessageResult.Yes)
                    {
                        result.Add(new MessageItem("Operazione Annullata"));
                    }
                }
                else
                {
                    if (ClientCommand.ShowUserMessage(new TextItem(string.Format("Si vuole cancellare la riga '{0}'?", Entity.RigaCorrente.Descrizione)), UserMessageButton.YesNo) != UserMessageResult.Yes)
                    {
                        result.Add(new MessageItem("Operazione Annullata"));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Consente di implementare l'esecuzione delle azioni previste.
        /// </summary>
        /// <param name="action">Nome dell'azione</param>
        protected override void OnAction(string action)
        {
            // The base handling runs before the form-specific cases.
            base.OnAction(action);

            switch (action)
            {
                case "CMAbbinaConti":
                    {
                        RiclassificazioneBilancioContiParamEntity param = new RiclassificazioneBilancioContiParamEntity();
                        // Joins the current-year accounts across all rows, while the next line
                        // keeps only those of the current row. For example, with A and B on row 1,
                        // C on row 2 and row 1 current, the first is "A,B,C" and the second is
                        // "A,B".
                        param.ContiGiaAbbinati = string.Join(",", Entity.RigheRiclassificazioneBilancioConti.Select(r => r.ContoEsercizioCorrente));
                        param.ContiAbbinatiRigaCorrente = string.Join(",", Entity.RigheRiclassificazioneBilancioConti.Where(r => r.IdRigaBilancio == Entity.RigaCorrente.IdRiga).Select(r => r.ContoEsercizioCorrente));
                        param.RigaCorrente = Entity.RigaCorrente;
                        param.Comparato = Entity.Comparato;
                        param.TipoConti = Entity.TipoConti;

                        // The modal opens read-only when the entity state is None. A null result
                        // leaves every collection unchanged.
                        var righeConti = ClientCommand.ShowModal<List<RigaRiclassificazioneBilancioConto>>("RiclassificazioneBilancioConti", serverParam: param, isReadonly: Entity.EntityState == CardEntityState.None);
                        if (righeConti != null)
                        {
                            // Adds each selected account that isn't already matched to the current
                            // row, comparing by ContoEsercizioCorrente, so repeated selections are
                            // not duplicated.
                            foreach (RigaRiclassificazioneBilancioConto rigaSelezionata in righeConti)
                            {
                                if (Entity.RigheRiclassificazioneBilancioConti.Where(a => a.ContoEsercizioCorrente == rigaSelezionata.ContoEsercizioCorrente && a.IdRigaBilancio == Entity.RigaCorrente.IdRiga).FirstOrDefault() == null)
                                {
                                    Entity.RigheRiclassificazioneBilancioConti.Add(rigaSelezionata);
                                };
                            }
                            // ToList takes a snapshot because Remove changes the collection being
                            // filtered. Together with the loop above, it makes the modal result
                            // the complete set of current-row accounts, and other rows' accounts
                            // are untouched.
                            foreach (var rigaConto in Entity.RigheRiclassificazioneBilancioConti.Where(a => a.IdRigaBilancio == Entity.RigaCorrente.IdRiga).ToList())
                            {
                                if (righeConti.Where(a => a.ContoEsercizioCorrente == rigaConto.ContoEsercizioCorrente).FirstOrDefault() == null)
                                {
                                    Entity.RigheRiclassificazioneBilancioConti.Remove(rigaConto);
                                }
                            }

                            // A new list is built so that the grid shows the updated matching for
                            // the current row.
                            Entity.RigheConti = new ObservableList<RigaRiclassificazioneBilancioConto>(Entity.RigheRiclassificazioneBilancioConti.Where(a => a.IdRigaBilancio == Entity.RigaCorrente.IdRiga));
                        }
                    }
                    break;
                case "CMSelezionaRigheTotale":
                    {
                        RiclassificazioneBilancioRigaParamEntity param = new RiclassificazioneBilancioRigaParamEntity();
                        // Sends the IdRiga values of the rows that currently total into this row
                        // as a comma-joined string.
                        param.RigheGiaAbbinate = string.Join(",", Entity.RigheRiclassificazioneBilancio.Where(r => r.IdRigaTotale == Entity.RigaCorrente.IdRiga).Select(r => r.IdRiga));
                        param.IdBilancio = Entity.IdBilancio;
                        param.IdRigaTotale = Entity.RigaCorrente.IdRiga;
                        // BilancioCompleto is sent as false on every call.
                        param.BilancioCompleto = false;
                        var righeTotali = ClientCommand.ShowModal<List<RigaRiclassificazioneBilancioTotali>>("RiclassificazioneBilancioRigaTotale", serverParam: param, isReadonly: Entity.EntityState == CardEntityState.None);

                        if (righeTotali != null)
                        {
                            // Unlinking every current child first and then linking the returned
                            // rows makes the modal result replace the set. For example, with rows
                            // 5 and 6 linked and a result of 6 and 7, row 5 goes to 0, and rows 6
                            // and 7 take the current IdRiga.
                            foreach (var riga in Entity.RigheRiclassificazioneBilancio.Where(a => a.IdRigaTotale == Entity.RigaCorrente.IdRiga))
                            {
                                riga.IdRigaTotale = 0;
                            }
                            foreach (var riga in righeTotali)
                            {
                                // Each returned IdRiga is looked up among the entity's rows, and
                                // the first match gets the link.
                                Entity.RigheRiclassificazioneBilancio.Where(a => a.IdRiga == riga.IdRiga).FirstOrDefault().IdRigaTotale = Entity.RigaCorrente.IdRiga;
                            }
                        }
                    }
                    break;
                case "AddNode":
                    {
                        // Fetches the row-editing entity by name from mServerCommand and marks it
                        // for adding a node.
                        RiclassificazioneBilancioRigaEntity comandoServer = mServerCommand.GetEntity<RiclassificazioneBilancioRigaEntity>("RiclassificazioneBilancioRiga");
                        comandoServer.AddNode = true;
                        RigaRiclassificazioneBilancio riga = new RigaRiclassificazioneBilancio();
                        riga.IdBilancio = Entity.IdBilancio;
                        // The new row becomes a child of the current row.
                        riga.IdRigaPadre = Entity.RigaCorrente.IdRiga;
                        // The new IdRiga is the highest IdRiga across the whole balance plus one,
                        // narrowed to short. For example, a maximum of 42 gives 43.
                        riga.IdRiga = (short)(Entity.RigheRiclassificazioneBilancio.Max(a => a.IdRiga) + 1);
                        // The first child gets Ordinamento 1. Otherwise the highest sibling value
                        // is increased by one, so siblings at 1, 2 and 5 give 6.
                        if (Entity.RigheRiclassificazioneBilancio.Where(a => a.IdRigaPadre == Entity.RigaCorrente.IdRiga).Count() == 0)
                        {
                            riga.Ordinamento = 1;
                        }
                        else
                        {
                            riga.Ordinamento = (short)(Entity.RigheRiclassificazioneBilancio.Where(a => a.IdRigaPadre == Entity.RigaCorrente.IdRiga).Max(a => a.Ordinamento) + 1);
                        }
                        // Financial balances put every new row in the NoCee section. Other types
                        // inherit the parent's section.
                        if (Entity.Tipo == TipoBilancioRiclassificato.Financial)
                        {
                            riga.Sezione = SezioneBilancio.NoCee;
                        }
                        else
                        {
                            riga.Sezione = Entity.RigaCorrente.Sezione;
                        }

                        // The tree depth is the parent's level plus one.
                        riga.TreeLevel = (short)(Entity.RigaCorrente.TreeLevel + 1);
                        comandoServer.Riga = riga;

                        comandoServer.Tipo = Entity.Tipo;
                        comandoServer.Comparato = Entity.Comparato;
                        // Tells the modal whether the parent row already has accounts matched to
                        // it.
                        comandoServer.HasContiAbbinati = Entity.RigheRiclassificazioneBilancioConti.Where(r => r.IdRigaBilancio == Entity.RigaCorrente.IdRiga).Select(r => r.ContoEsercizioCorrente).Count() > 0;

                        // The row built above is only the modal's starting data. It is the
                        // returned row, when not null, that joins the collection.
                        RigaRiclassificazioneBilancio result = ClientCommand.ShowModal<RigaRiclassificazioneBilancio>("RiclassificazioneBilancioRiga", modalEntity: comandoServer);

                        if (result != null)
                        {
                            Entity.RigheRiclassificazioneBilancio.Add(result);
                        }
                    }
                    break;
                case "CMModificaRiga":
                    {
                        RiclassificazioneBilancioRigaEntity comandoServer = mServerCommand.GetEntity<RiclassificazioneBilancioRigaEntity>("RiclassificazioneBilancioRiga");
                        // The current row object itself is passed to the modal, not a copy made
                        // here.
                        var riga = Entity.RigaCorrente as RigaRiclassificazioneBilancio;

                        comandoServer.Riga = riga;

                        comandoServer.Tipo = Entity.Tipo;
                        comandoServer.Comparato = Entity.Comparato;
                        comandoServer.HasContiAbbinati = Entity.RigheRiclassificazioneBilancioConti.Where(r => r.IdRigaBilancio == Entity.RigaCorrente.IdRiga).Select(r => r.ContoEsercizioCorrente).Count() > 0;
                        // The same named entity is used as for AddNode, but AddNode is not set on
                        // this path.
                        RigaRiclassificazioneBilancio result = ClientCommand.ShowModal<RigaRiclassificazioneBilancio>("RiclassificazioneBilancioRiga", modalEntity: comandoServer);

                        if (result != null)
                        {
                            // The tree's row is compared with the modal result before
                            // EntityMapper.Copy runs, so the comparison still sees the old
                            // Sezione.
                            RigaRiclassificazioneBilancio rigaBilancioCorrente = Albero.CurrentItem as RigaRiclassificazioneBilancio;
                            if (rigaBilancioCorrente.Sezione != result.Sezione)
                            {
                                // A section change is pushed down to every descendant of the
                                // edited row.
                                PropagaSezioneFigli(result.Sezione, result.IdRiga);
                            }
                            // The modal result is copied onto the row object held by the tree, so
                            // the existing instance keeps its place in the collection.
                            EntityMapper.Copy(result, rigaBilancioCorrente);
                        }
                    }
                    break;
                case "RemoveNode":
                    // Rows that total into the removed row are unlinked, which is what the
                    // confirmation in OnBeforeAction warned about.
                    foreach (var riga in Entity.RigheRiclassificazioneBilancio.Where(a => a.IdRigaTotale == Entity.RigaCorrente.IdRiga))
                    {
                        riga.IdRigaTotale = 0;
                    }
                    // The row is located by IdRiga. First throws if no row matches.
                    Entity.RigheRiclassificazioneBilancio.Remove(Entity.RigheRiclassificazioneBilancio.First(a => a.IdRiga == Entity.RigaCorrente.IdRiga));
                    break;
                case "EsportaExcel":
                    {
                        // The export entity receives a ToList snapshot of the rows, the worksheet
                        // and the four title cells.
                        var comandoServer = mServerCommand.GetEntity<RiclassificazioneBilancioEsportaStrutturaEntity>("RiclassificazioneBilancioEsportaStruttura");
                        comandoServer.RigheRiclassificazioneBilancio = Entity.RigheRiclassificazioneBilancio.ToList();
                        comandoServer.Comparato = Entity.Comparato;
                        comandoServer.Tipo = Entity.Tipo;
                        comandoServer.XLSWorkSheet = Entity.XLSWorkSheet;
                        comandoServer.CellaTitolo1 = Entity.CellaTitolo1;
                        comandoServer.CellaTitolo2 = Entity.CellaTitolo2;
                        comandoServer.CellaTitolo3 = Entity.CellaTitolo3;
                        comandoServer.CellaTitolo4 = Entity.CellaTitolo4;
                        // The stored full path is split into its directory and its file name for
                        // the server command.
                        comandoServer.PercorsoFile = Path.GetDirectoryName(Entity.PercorsoFile);
                        comandoServer.NomeFile = Path.GetFileName(Entity.PercorsoFile);

                        // As with the other modals, it opens read-only when the entity state is
                        // None.
                        BinaryResultEntity result = ClientCommand.ShowModal<BinaryResultEntity>("RiclassificazioneBilancioEsportaStruttura", modalEntity: comandoServer, isReadonly: Entity.EntityState == CardEntityState.None);

                        // The result is processed only when it is non-null and carries no
                        // messages.
                        if (result != null && result.HasMessages == false)
                        {
                            // Only the specific export result type is processed. Any other
                            // BinaryResultEntity is ignored.
                            RiclassificazioneBilancioEsportaStrutturaResult resultEntity = result as RiclassificazioneBilancioEsportaStrutturaResult;

                            if (resultEntity != null)
                            {
                                // The returned path is stored even when it is blank. In that case
                                // no file is written or opened.
                                Entity.PercorsoFile = resultEntity.PercorsoFile;

                                if (!string.IsNullOrWhiteSpace(resultEntity.PercorsoFile))
                                {
                                    string cartella = Path.GetDirectoryName(resultEntity.PercorsoFile);
                                    // Creates the target folder when it is missing, before the
                                    // bytes are written and the file is opened with its associated
                                    // program.
                                    if (!Directory.Exists(cartella))
                                    {
                                        Directory.CreateDirectory(cartella);
                                    }

                                    //Crea il file fisico da risultato ritornato dal comando server
                                    resultEntity.BytesToFile(resultEntity.PercorsoFile);

                                    //Apriamo il file dopo averlo creato
                                    System.Diagnostics.Process.Start(resultEntity.PercorsoFile);
                                }

                                //Carichiamo i campi del docuento
                                Entity.XLSWorkSheet = resultEntity.XLSWorkSheet;
                                // The server's rows replace the entity's row collection as a new
                                // ObservableList, together with the worksheet and the title cells.
                                List<RigaRiclassificazioneBilancio> righeRiclassificazioneBilancio = resultEntity.RigheRiclassificazioneBilancio;
                                // Carico il pannello degli elementi
                                Entity.RigheRiclassificazioneBilancio = new ObservableList<RigaRiclassificazioneBilancio>(righeRiclassificazioneBilancio);
                                Entity.CellaTitolo1 = resultEntity.CellaTitolo1;
                                Entity.CellaTitolo2 = resultEntity.CellaTitolo2;
                                Entity.CellaTitolo3 = resultEntity.CellaTitolo3;
                                Entity.CellaTitolo4 = resultEntity.CellaTitolo4;
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Operazioni da eseguire dopo aver modificato il riferimento allo stato dell'entità .
        /// </summary>
        /// <param name="e">Argomenti dell'evento</param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "Descrizione":
                    // The header description is mirrored into the first row of the collection,
                    // which is the same element OnDataLoaded selects as current.
                    Entity.RigheRiclassificazioneBilancio.ElementAt(0).Descrizione = Entity.Descrizione;
                    break;
                // Tipo and Comparato are the inputs of GestisciAbilitazioneCampiTitolo, so
                // changing either one recomputes the title cells' read-only state.
                case "Tipo":
                case "Comparato":
                    GestisciAbilitazioneCampiTitolo();
                    break;

            }
        }

        /// <summary>
        /// Operazioni da eseguire dopo aver modificato un valore di una riga in un datagrid.
        /// </summary>
        /// <param name="e">Argomenti dell'evento</param>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            // The message list is used only by the IdRigaTotale case.
            MessageList ml = new MessageList();

            switch (e.Property)
            {
                case "Ordinamento":
                    // The edited row's IdRiga, parent and new Ordinamento are passed to
                    // Entity.OrdinaRigheSuccessive, which reorders the rows that come after it.
                    RigaRiclassificazioneBilancio rigaCambiata = (RigaRiclassificazioneBilancio)e.CurrentItem;
                    // Ordinamo tutte le righe successive
                    Entity.OrdinaRigheSuccessive(rigaCambiata.IdRiga, rigaCambiata.IdRigaPadre, rigaCambiata.Ordinamento);
                    break;
                case "IdRigaTotale":
                    // The lookup uses Entity.RigaCorrente, not e.CurrentItem, to find the row
                    // named by IdRigaTotale.
                    RigaRiclassificazioneBilancio rigaTotale = Entity.RigheRiclassificazioneBilancio.FirstOrDefault(a => a.IdRiga == Entity.RigaCorrente.IdRigaTotale);
                    if (rigaTotale == null)
                    {
                        // Raised as a warning when no row has that IdRiga. For example, an
                        // IdRigaTotale of 99 with no row 99. The value entered is not reverted.
                        ml.Add(new MessageItem("La riga {0} non appartiene al bilancio.", MessageType.Warning, Entity.RigaCorrente.IdRigaTotale.ToString()));
                        ClientCommand.ShowUserMessage(new TextItem("Attenzione"), ml);
                    }
                    else
                    {
                        // A row that exists but is not Totale or SaldoZero produces an error
                        // message. As with the warning, the message is only shown.
                        if (rigaTotale.Formato != TipoBilancioRiclassificatoFormatoRiga.Totale && rigaTotale.Formato != TipoBilancioRiclassificatoFormatoRiga.SaldoZero)
                        {
                            ml.Add(new MessageItem("La riga {0} '{1}' non è una riga di totale.", MessageType.Error, rigaTotale.IdRiga.ToString(), rigaTotale.Descrizione));
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione"), ml);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Operazioni da eseguire dopo aver inserito o ripristinato la maschera.
        /// </summary>
        /// <param name="action">Nome dell'azione</param>
        protected override void OnAfterAction(string action)
        {
            switch (action)
            {
                case "SelectTemplate":
                case "Insert":
                case "Duplicate":
                    // For these three actions, the entity's messages are shown only when there are
                    // any, and base.OnAfterAction is not called. Every other action goes to the
                    // base.
                    if (!Entity.Messaggi.IsEmpty)
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Attenzione!"), Entity.Messaggi);
                    }
                    break;
                default:
                    base.OnAfterAction(action);
                    break;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Consente di gestire la visibilità e abilitazione dei campi
        /// </summary>
        private void GestisciAbilitazioneCampiTitolo()
        {
            // CellaTitolo2 viene utilizzata per scrivere la descrizione delle righe del periodo corrente 
            // o del periodo comparato quando scaricata su Excel
            CellaTitolo2.IsReadOnly = !Entity.Comparato;
            // With Comparato false and Tipo Financial, all three cells are read-only.
            CellaTitolo3.IsReadOnly = Entity.Tipo == TipoBilancioRiclassificato.Financial;
            // CellaTitolo4 is editable for Reclassified only in comparative mode. For any Tipo
            // other than Financial or Reclassified, it is editable.
            CellaTitolo4.IsReadOnly = Entity.Tipo == TipoBilancioRiclassificato.Financial || (Entity.Tipo == TipoBilancioRiclassificato.Reclassified && !Entity.Comparato);
        }

        /// <summary>
        /// Operazioni da eseguire dopo aver cambiato il nodo selezionato nell'albero
        /// </summary>
        /// <param name="arg"></param>
        private void Albero_SelectedChanged(CurrentPositionArg arg)
        {
            // A node that isn't a RigaRiclassificazioneBilancio gives a null RigaCorrente. The
            // null check inside the filter below then yields an empty account list.
            Entity.RigaCorrente = Albero.CurrentItem as RigaRiclassificazioneBilancio;

            // Carichiamo la lista degli abbinati conti nella maschera RiclassificazioneBilancioConti
            List<RigaRiclassificazioneBilancioConto> righeContiFiltrate = Entity.RigheRiclassificazioneBilancioConti.Where(a => Entity.RigaCorrente != null && a.IdRigaBilancio == Entity.RigaCorrente.IdRiga).ToList();
            // A new list is built on each selection change, so the grid always shows the accounts
            // of the selected row.
            Entity.RigheConti = new ObservableList<RigaRiclassificazioneBilancioConto>(righeContiFiltrate);
        }

        /// <summary>
        /// Propaga la sezione del padre ai nodi figli in cascata
        /// </summary>
        /// <param name="sezione">Sezione del bilancio</param>
        /// <param name="idRigaPadre">Riga padre attualmente modificata</param>
        private void PropagaSezioneFigli(SezioneBilancio sezione, short idRigaPadre)
        {
            // Ottengo le righe figlie della riga in azione
            foreach (RigaRiclassificazioneBilancio figlio in Entity.RigheRiclassificazioneBilancio.Where(a => a.IdRigaPadre == idRigaPadre))
            {
                // Imposto la sezione dell'albero
                figlio.Sezione = sezione;

                // Verifico se la riga ha ulteriori figli
                if (Entity.HasFigli(figlio.IdRiga))
                {
                    // Descends depth-first. Each child receives the section and then passes it to
                    // its own children, and recursion stops at rows for which HasFigli is false.
                    PropagaSezioneFigli(sezione, figlio.IdRiga);
                }
            }
        }
        #endregion
    }
}
