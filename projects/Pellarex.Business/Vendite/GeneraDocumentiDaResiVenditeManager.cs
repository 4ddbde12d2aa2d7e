/*
 * Drives a wizard that takes selected customer returns through filter, settings, check-list and
 * outcome phases, and lets the user adjust each returned article row before the documents are
 * generated. OnInit binds the lookup views, the grid options and the callbacks; slave-grid edits
 * to the causal or warehouse refresh row flags from master data. Movement details edited in a
 * modal are cached per return row in mDettagliModificati, keyed by document id and row id. The
 * open-detail handler sets mKey, mDettagliModificatiKey and mParametriDettagli, and the close
 * handler reads them, so a close must follow its open for the same row.
 */
using Pellarex.Enum;
using Pellarex.Vendite;
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Wizard manager; the phase names it checks ("Filtri", "Impostazioni", "ListaControllo",
    /// "Esito") come from Entity.CurrentState.
    /// </summary>
    public class GeneraDocumentiDaResiVenditeManager: UIManagerBase
    {
        #region Properties And Descriptors
        /// <summary>
        /// Created in OnInit; it fetches the detail modal entity and gives access to AlbeTor for
        /// causal and warehouse lookups, so no handler may run before OnInit.
        /// </summary>
        private WizardCommand mServerCommand;
        /// <summary>
        /// Cache of edited details per return row. Lookups scan the keys and match on IdDoc and
        /// IdRiga, so a newly built key with the same ids finds the stored entry.
        /// </summary>
        protected Dictionary<Common.DettagliModificati, List<RigaDettaglioMovimentazioneBase>> mDettagliModificati = new Dictionary<Common.DettagliModificati, List<RigaDettaglioMovimentazioneBase>>();
        /// <summary>
        /// Dettagli modificati prima del riferimento documento di origine
        /// </summary>
        private Common.DettagliModificati mKey;
        /// <summary>
        /// Dettagli modificati dopo il riferiemnto documento di origine
        /// </summary>
        private Common.DettagliModificati mDettagliModificatiKey;
        /// <summary>
        /// Details of the row whose modal is open; loaded from the cache on open and replaced by
        /// the modal result on close.
        /// </summary>
        private List<RigaDettaglioMovimentazioneBase> mDettagliRiga = new List<RigaDettaglioMovimentazioneBase>();
        /// <summary>
        /// Built when the modal opens and read again on close to decide how the detail quantities
        /// are totalled.
        /// </summary>
        private ParametriDettagli mParametriDettagli;
        public DateControlDescriptor DataCompetenza { get; set; }
        public CodeControlDescriptor Clienti { get; protected set; }
        public CodeControlDescriptor Vettori { get; protected set; }
        public CodeControlDescriptor ProprietaDDTRicevutodaCliente { get; protected set; }
        public CodeControlDescriptor ProprietaOrdineSostituzione { get; protected set; }
        public CodeControlDescriptor ProprietaNC { get; protected set; }
        public CodeControlDescriptor ProprietaNCProvv { get; protected set; }
        public CodeControlDescriptor CodCausale { get; protected set; }
        public GridControlDescriptor SelezioneResi { get; protected set; }
        public GridControlDescriptor RigheArticoli { get; protected set; }
        public GridControlDescriptor GridDocumentiDaGenerare { get; protected set; }
        public OperationResultControlDescriptor ListaControllo { get; protected set; }
        public OperationResultControlDescriptor Esito { get; protected set; }
        /// <summary>
        /// Casts the base entity, so it throws InvalidCastException if the base holds another
        /// entity type.
        /// </summary>
        public new GeneraDocumentiDaResiVenditeEntity Entity
        {
            get { return (GeneraDocumentiDaResiVenditeEntity)mEntity; }
        }
        #endregion
        #region Methods
        public GeneraDocumentiDaResiVenditeManager()
        {
            
        }
        /// <summary>
        /// The base init runs first, then the lookup views, filters and grid callbacks are bound.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<WizardCommand>();
            ProprietaDDTRicevutodaCliente.ViewName = "ProprietaDdtRicevutiDaCliente";
            ProprietaOrdineSostituzione.ViewName = "ProprietaOrdineDaCliente";
            ProprietaNC.ViewName = "ProprietaNoteDiCreditoEmesse";
            ProprietaNCProvv.ViewName = "ProprietaNoteDiCreditoEmeProvv";
            CodCausale.ViewName = "CausaliMagazzino";
            // Restricts the causal browser through CodCausale_BrowserFilter.
            CodCausale.BrowserFilter = CodCausale_BrowserFilter;
            Clienti.ViewName = "AnagraficaClienti";
            Clienti.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            Vettori.ViewName = "AnagraficaVettori";
            // Add and delete are disabled on every grid, so rows come only from the entity.
            SelezioneResi.AllowAddNew = false;
            SelezioneResi.AllowDelete = false;
            RigheArticoli.AllowAddNew = false;
            RigheArticoli.AllowDelete = false;
            // Default detail view; RigheArticoli_OnDetailGetEntity may switch it per row before
            // the modal opens.
            RigheArticoli.DetailItemName = "DettagliMovimentazione";
            RigheArticoli.OnDetailGetEntity = RigheArticoli_OnDetailGetEntity;
            RigheArticoli.OnDetailClose = RigheArticolii_OnDetailClose;
            GridDocumentiDaGenerare.AllowAddNew = false;
            GridDocumentiDaGenerare.AllowDelete = false;
            Esito.PositiveControlDescriptor.UserSelect = Esito_PositiveControlDescriptor_UserSelect;
        }

        /// <summary>
        /// While in the "Filtri" or "Impostazioni" state, jumping to the last phase is refused;
        /// every other case is left to the base.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            if (Entity.CurrentState == "Filtri" || Entity.CurrentState == "Impostazioni")
            {
                if (action == "LastPhase")
                    return false;
            }
            return base.OnAllowAction(action);
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            // Opens the card of the return behind the selected master row; does nothing if the
            // current item is not a master row.
            if (action == "CMApriReso")
            {
                RigaSelezioneResiMaster masterRow = SelezioneResi.CurrentItem as RigaSelezioneResiMaster;
                if (masterRow == null)
                    return;
                ClientCommand.ShowCard("DocumentoReso", masterRow.IdDocReso);
            }
        }

        protected override MessageList OnBeforeAction(string action)
        {
            MessageList message = null;
            switch (action)
            {
                case "FirstPhase":
                    break;
                case "NextPhase":
                    break;
                case "PreviousPhase":
                    break;
                case "LastPhase":
                    break;
            }
            return null;
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            if (action == "FirstPhase")
            { }
            else if (action == "NextPhase")
            {
                // The switch sees the state after the base has handled the phase change.
                switch (Entity.CurrentState)
                {
                    case "ListaControllo":
                        // With no negative outcome (null entity or empty master), the negative
                        // results of the check list are hidden.
                        if(Entity.EsitoNegativo == null || Entity.EsitoNegativo.Master.IsEmpty)
                        {
                            ListaControllo.ShowNegativeResult = false;
                            return;
                        }
                        else
                            break;
                    case "Esito":
                        if (Entity.EsitoNegativo == null || Entity.EsitoNegativo.Master.IsEmpty)
                        {
                            ListaControllo.ShowNegativeResult = false;
                        }
                        // Once the outcome phase is reached, the return selection is cleared.
                        Entity.SelezioneResi = null;
                        break;
                }
            }
            else if (action == "PreviousPhase")
            { }
            else if (action == "LastPhase")
            { }
        }
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            string propName = e.Property;
        }

        /// <summary>
        /// Only causal and warehouse changes on slave rows get extra handling; any other property
        /// goes only to the base.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            string property = e.Property;
            switch (property)
            {
                case "CodCausale":
                    OnDataSlaveChanged_Slave_CodCausale();
                    break;
                case "CodDep":
                    OnDataSlaveChanged_Slave_Deposito();
                    break;
            }
        }
        #region Event handlers
        private void Esito_PositiveControlDescriptor_UserSelect(UserSelectArg arg)
        {
            // Keeps the outcome window open, so the user can open several generated documents in
            // turn.
            arg.CloseWindow = false;
            RigaEsitoGenerazioneDocumentiCliente selectedItem = arg.CurrentItem as RigaEsitoGenerazioneDocumentiCliente;
            if (selectedItem == null)
                return;
            // Opens the card that matches the document type; any other type is ignored.
            switch (selectedItem.TipoDocumentoEnum)
            {
                case Enum.TipologiaDocumento.NotaDiCreditoEmessa:
                    ClientCommand.ShowCard("NoteAccreditoEmesse", selectedItem.IdDoc);
                    break;
                case Enum.TipologiaDocumento.NotaDiCreditoEmessaProvvisoria:
                    ClientCommand.ShowCard("NoteAccreditoEmesseProvvisorie", selectedItem.IdDoc);
                    break;
                case Enum.TipologiaDocumento.OrdineDaCliente:
                    ClientCommand.ShowCard("OrdiniCliente", selectedItem.IdDoc);
                    break;
                case Enum.TipologiaDocumento.DDTRicevutoDaCliente:
                    ClientCommand.ShowCard("DdtRicevutiDaCliente", selectedItem.IdDoc);
                    break;
            }
        }
        private void RigheArticoli_OnDetailGetEntity(OpenDetailArg arg)
        {
            RigaSelezioneResiSlave slaveRiga = RigheArticoli.CurrentItem as RigaSelezioneResiSlave;
            // A non-null message cancels the modal, for articles that manage neither details,
            // locations nor variants.
            arg.CancelMessage = GetMessaggioAbilitazioneDettagli(slaveRiga);   
            if (arg.CancelMessage == null)
            {
                // Keeps the new key for the close handler, while mKey holds the stored key
                // instance, or null when the row has no cached edits, so the modal starts from the
                // last saved details.
                mDettagliModificatiKey = new Common.DettagliModificati(slaveRiga.IdDocReso, slaveRiga.IdRiga);
                mKey = mDettagliModificati.Keys.FirstOrDefault(a => a.IdDoc == mDettagliModificatiKey.IdDoc && a.IdRiga == mDettagliModificatiKey.IdRiga);
                if (mKey != null)
                    mDettagliRiga = mDettagliModificati[mKey];
                else
                    mDettagliRiga = new List<RigaDettaglioMovimentazioneBase>();
                mParametriDettagli = Entity.GeneraParametriDettagli(slaveRiga, mDettagliRiga);
                // Se la causale è materiale da deposito a deposito viene utilizzato il tab Deposito Origine
                if (mParametriDettagli.Causale1_MovimentoDaDepositoADeposito)
                    RigheArticoli.DetailItemName = "DettagliMovimentazioneDepADep";
                else
                    RigheArticoli.DetailItemName = "DettagliMovimentazione";   
                // The modal shares the entity's temporary details table and receives the variant
                // category codes as its client parameter.
                DettagliMovimentazioneModalEntity inputEntity = mServerCommand.GetEntity<DettagliMovimentazioneModalEntity>("DettagliMovimentazione", mParametriDettagli);
                inputEntity.TabellaTemporaneaDettagliMovimentazione = Entity.DettagliMovimentazioneRighe;
                arg.InputEntity = inputEntity;
                arg.ClientParam = inputEntity.CodiciCategorieVarianti;
            }
        }

        /// <summary>
        /// Applies the modal result to the current row; a null or empty result leaves the cache and
        /// the row unchanged.
        /// </summary>
        private void RigheArticolii_OnDetailClose(object result)
        {    
            RigaSelezioneResiSlave selectedGridRow = RigheArticoli.CurrentItem as RigaSelezioneResiSlave;
            List<RigaDettaglioMovimentazioneBase> dettagliMovimentazione = result as List<RigaDettaglioMovimentazioneBase>;
            if (dettagliMovimentazione != null && dettagliMovimentazione.Count() > 0)
            {
                // The old entry for this row is dropped first, so the Add below cannot hit a
                // duplicate key.
                if (mKey != null && mDettagliModificati.ContainsKey(mKey))
                    mDettagliModificati.Remove(mKey);

                decimal qtaTotDettagli = 0;
                decimal qtaTotDetBase = 0;
                // For a warehouse-to-warehouse causal, only details whose FlagQtaDisponibile is -1
                // are counted: two details of 5 with one flagged -1 total 5, against 10 otherwise.
                if (mParametriDettagli.Causale1_MovimentoDaDepositoADeposito)
                {
                    qtaTotDettagli = dettagliMovimentazione.Where(a => (int)a.FlagQtaDisponibile == -1).Sum(a => a.QtaDettaglio);
                    qtaTotDetBase = dettagliMovimentazione.Where(a => (int)a.FlagQtaDisponibile == -1).Sum(a => a.QtaDettaglioBase);
                }
                else
                {
                    qtaTotDettagli = dettagliMovimentazione.Sum(a => a.QtaDettaglio);
                    qtaTotDetBase = dettagliMovimentazione.Sum(a => a.QtaDettaglioBase);
                }
                // Se è stata modificata sola la quantità del dettaglio, devo modificare quella della riga.
                // Comunque bisogna verificare la propietà Entity.ModificaQtaRigaQtaDettagli.
                if (selectedGridRow.QtaReso != qtaTotDettagli && Entity.ModificaQtaRigaQtaDettagli)
                {
                    selectedGridRow.QtaReso = qtaTotDettagli;
                    MessageList message = new MessageList();
                    message.Add(new MessageItem("La Qta Reso è stata modificata in base alle quantità dei dettagli", -1, MessageType.Warning));
                    ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), message);
                }
                mDettagliRiga = dettagliMovimentazione;
                // Stored under the key built when the modal opened, with the same document and row
                // ids.
                mDettagliModificati.Add(mDettagliModificatiKey, mDettagliRiga);
                // A row with saved details is marked as selected for generation.
                selectedGridRow.IsSelected = TempTableColumnIsSelected.Selected;
            }
        }
        #endregion
        #region Browser Filters
        /// <summary>
        /// Lists only causals for a customer counterpart that increment the sales book, move
        /// quantities rather than values only, have a non-zero FlagQtaDisponibile and are not
        /// warehouse to warehouse.
        /// </summary>
        private void CodCausale_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoControparte", "TipoControparte", null, DataType.Int, Operator.Equal, (short)TipoControparte.Cliente));
            arg.Filters.Add(new DataParameter("IncrementaBollettario", "IncDDT", null, DataType.Int, Operator.Equal, (short)Enum.TipoIncrementoBollettario.Vendite));
            arg.Filters.Add(new DataParameter("MovimentoAValore", "MovimentoAValore", null, DataType.Boolean, Operator.Equal, false));
            arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.NotEqual, 0));
            arg.Filters.Add(new DataParameter("MovDaDepADep", "MovDaDepADep", null, DataType.Boolean, Operator.Equal, false));
        }
        #endregion
        #region Business Methods
        /// <summary>
        /// Returns null for a null row or for a row that manages details, locations or variants.
        /// </summary>
        private MessageItem GetMessaggioAbilitazioneDettagli(RigaSelezioneResiSlave riga)
        {
            if (riga != null && !riga.GestitoDettagliOrUbicazioni && !riga.GestitoVarianti)
                return new MessageItem("Impossibile visualizzare i dettagli: articolo non gestito a dettagli o varianti.", -1);            
            return null;
        }
        #endregion

        /// <summary>
        /// An empty or whitespace warehouse is ignored; otherwise cached details of a tracked
        /// article are dropped with a warning, and the location settings of the new warehouse are
        /// copied onto the row.
        /// </summary>
        private void OnDataSlaveChanged_Slave_Deposito()
        {
            RigaSelezioneResiSlave slave = RigheArticoli.CurrentItem as RigaSelezioneResiSlave;

            if (!String.IsNullOrWhiteSpace(slave.CodDep))
            {
                MessageList message = new MessageList();
                if (slave.GestitoDettagliOrUbicazioni || slave.GestitoVarianti)
                {
                    message.Add(new MessageItem("I precedenti dettagli di movimentazione e gli eventuali collegamenti con i documenti di origine sono stati eliminati", -1, MessageType.Warning));
                    ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), message);
                    RimuoviDettagliRiga(slave);
                }
                Deposito dep = AlbeTorCommon.GetDeposito(mServerCommand.AlbeTor, slave.CodDep);
                slave.GestisceUbicazioni = dep.GestisceUbicazioni;
                slave.NumeroCoordinate = dep.NumeroCoordinate;
                slave.UbicazioniFacoltative = dep.UbicazioniFacoltative;
            }
        }

        /// <summary>
        /// Matches on document id and row id like the open handler; does nothing when the row has
        /// no cached details.
        /// </summary>
        private void RimuoviDettagliRiga(RigaSelezioneResiSlave slave)
        {
            Common.DettagliModificati cerca = new Common.DettagliModificati(slave.IdDocReso, slave.IdRiga);
            Common.DettagliModificati key = mDettagliModificati.Keys.FirstOrDefault(a => a.IdDoc == cerca.IdDoc && a.IdRiga == cerca.IdRiga);
            if (key != null)
                mDettagliModificati.Remove(key);
        }

        /// <summary>
        /// Same flow as the warehouse handler, but the quantity flag and the warehouse-to-warehouse
        /// flag are copied from the chosen causal onto the row.
        /// </summary>
        private void OnDataSlaveChanged_Slave_CodCausale()
        {
            RigaSelezioneResiSlave slave = RigheArticoli.CurrentItem as RigaSelezioneResiSlave;
            if (!String.IsNullOrWhiteSpace(slave.CodCausale))
            {
                MessageList message = new MessageList();
                if (slave.GestitoDettagliOrUbicazioni || slave.GestitoVarianti)
                {
                    message.Add(new MessageItem("I precedenti dettagli di movimentazione e gli eventuali collegamenti con i documenti di origine sono stati eliminati", -1, MessageType.Warning));
                    ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), message);
                    RimuoviDettagliRiga(slave);
                }
                CausaliMagazzino causMov = AlbeTorCommon.GetCausaliMagazzino(mServerCommand.AlbeTor, slave.CodCausale);
                slave.FlagQtaDisponibile = causMov.FlagQtaDisponibile;
                slave.MovDaDepADep = causMov.MovimentoDaDepositoADeposito;
            }
        }
        #endregion
    }
}
