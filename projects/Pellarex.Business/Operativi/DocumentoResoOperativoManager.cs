/*
 * Drives the card for a return document: OnInit creates mServerCommand, sets lookup views,
 * read-only fields and grid handlers, and blocks adding rows straight from the grid. Header edits
 * go through OnDataChanged, which reverts the supplier or currency once rows exist and copies DDT
 * numbering flags from the chosen anomaly property. Row edits go through OnDataSlaveChanged, which
 * refreshes weights, row totals and document totals in that order. OnAllowAction gates the two
 * importers and the article dashboard on licence, entity state and header data. Every handler
 * reads the shared entity through the Entity cast and the server command's AlbeTor.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Contabilita;
using Pellarex.Trasporti;
using Pellarex.Magazzino;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.Operativi
{
	/// <summary>
	/// Questa classe contiene tutta la logica che gestisce i documenti di reso
	/// </summary>
    public class DocumentoResoOperativoManager : UIManagerBase
    {
        #region Controls

        /// <summary>
        /// OnInit dereferences these descriptors directly, so each must already be set when OnInit
        /// runs.
        /// </summary>
        public ControlDescriptor NumeroDocumento { get; protected set; }
        public CodeControlDescriptor IdAnagrafica { get; protected set; }
        public CodeControlDescriptor IdVettore { get; protected set; }
        public CodeControlDescriptor CodUnMis { get; protected set; }
        public ControlDescriptor TotaliDocumento { get; protected set; }
        public CodeControlDescriptor Divisa { get; protected set; }

        public GridControlDescriptor RigheDocumento { get; protected set; }
        public GraphicComboControlDescriptor RigheDocumento_TipoRiga { get; protected set; }
        public CodeControlDescriptor RigheDocumento_Articolo { get; protected set; }
        public ControlDescriptor RigheDocumento_ValoreUnitario { get; protected set; }
        public ControlDescriptor RigheDocumento_Sconti { get; protected set; }

        #endregion

        /// <summary>
        /// Created in OnInit. It must exist before any data-change, action or grid handler runs,
        /// because they all use its AlbeTor.
        /// </summary>
        protected CardCommand mServerCommand;

        /// <summary>
        /// Recupero la classe DocumentoResoOperativoEntity a partire dalla classe DataEntityBase
        /// </summary>
        public DocumentoResoOperativoEntity Entity
        {
            get
            {
                // A hard cast, so an mEntity of any other type throws here instead of yielding
                // null.
                return ((DocumentoResoOperativoEntity)this.mEntity);
            }
        }

        #region Events

        //---------------------------------------------------------
        protected virtual void RigheDocumento_BeforeDataEdit(BeforeDataEditArg args)
        {
            // Rows of any other type skip every editing check below and stay editable.
            RigaDocumentoResoOperativo currentRow = args.CurrentItem as RigaDocumentoResoOperativo;
            if (currentRow != null)
            {
                TipoRigaDocumento tipoRiga = currentRow.TipoRiga;
                TextItem messaggio = new TextItem("Campo non editabile", -1);

                switch (args.Property)
                {
                    case "TipoRiga":
                        // The row type stays editable for structural rows or for a row that is
                        // still blank (no description and no article code); any other row gets the
                        // "Campo non editabile" message.
                        if ((tipoRiga == TipoRigaDocumento.Strutturale) || (string.IsNullOrWhiteSpace(currentRow.Descrizione) && string.IsNullOrWhiteSpace(currentRow.CodArt)))
                            break;

                        args.CancelMessage = messaggio;
                        break;

                    case "CodArt":
                        // The article code can only be typed on a blank row, so once a row has a
                        // description or an article it cannot be swapped for another article.
                        if ((String.IsNullOrWhiteSpace(currentRow.Descrizione) && String.IsNullOrWhiteSpace(currentRow.CodArt)))
                            break;

                        args.CancelMessage = messaggio;
                        break;

                    case "CodCausaleRitiro":
                        // Only note rows block the pickup reason code; every other row type leaves
                        // it editable.
                        if (tipoRiga == TipoRigaDocumento.Nota)
                        {
                            args.CancelMessage = messaggio;
                        }
                        break;
                }
            }
        }

        //---------------------------------------------------------
        protected virtual void RigheDocumento_AfterDelete(AfterDeleteArg arg)
        {
            // Totals are recomputed after a deletion so the header no longer counts the removed
            // row.
            Entity.CalcolaTotali();
        }

        #endregion

        #region Public Methods

        //---------------------------------------------------------
        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = base.CreateCommand<CardCommand>();

            this.IdAnagrafica.ViewName = "AnagraficaFornitori";

            this.IdVettore.ViewName = "AnagraficaVettori";
            // Carriers are filtered by validity dates only when the entity enables date-validity
            // handling; see IdVettore_BrowserFilter.
            this.IdVettore.BrowserFilter = this.IdVettore_BrowserFilter;

            this.CodUnMis.ViewName = "UnitaMisura";

            // Unit value, discounts and totals are read-only in the grid and header.
            this.RigheDocumento_ValoreUnitario.IsReadOnly = true;
            this.RigheDocumento_Sconti.IsReadOnly = true;

            this.TotaliDocumento.IsReadOnly = true;

            this.RigheDocumento_Articolo.ViewName = "AnagraficaArticoliServizi";

            this.RigheDocumento.BeforeDataEdit = this.RigheDocumento_BeforeDataEdit;
            this.RigheDocumento.AfterDelete = this.RigheDocumento_AfterDelete;
            // Users cannot append rows from the grid, so rows only enter through code paths such
            // as the importers.
            this.RigheDocumento.AllowAddNew = false;

            this.Divisa.ViewName = "Divise";
        }

        //---------------------------------------------------------
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Runs after base loading, so the currency is editable on each loaded document
            // whatever the base setting was.
            this.Divisa.IsReadOnly = false;
        }

        /// <summary>
        /// Gestisce l'evento firato quando un'alicontrolloscuno dei controlli modifica il suo contenuto.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "IdAnagrafica":
                    // Changing the supplier once at least one row exists shows an error and writes
                    // the old id back; with zero rows the change is kept.
                    if (Entity.GetRigheDocumento().Count > 0)
                    {
                        // Compongo la lista dei messaggi da ritornare all'utente
                        MessageList message = new MessageList();
                        message.Add(new MessageItem("Non è possibile modificare l'Anagrafica in quanto sono già state inserite delle righe nel documento", -1, "IdAnagrafica"));

                        // Ritorno eventuali errori contenuti nella lista passata come parametro di input
                        this.ClientCommand.ShowUserMessage(new TextItem("Errore", -1), message);
                        Entity.IdAnagrafica = (int)e.OldValue;
                    }
                    break;

                case "CodProprietaAnomalia":
                    // The DDT numbering and registration flags are copied only for a valid anomaly
                    // property; otherwise the previous flags stay as they were.
                    ProprietaAnomaliaMerce proprietaAnomaliaMerce = AlbeTorTrasporti.GetProprietaAnomaliaMerce(mServerCommand.AlbeTor, Entity.CodProprietaAnomalia);
                    if (proprietaAnomaliaMerce.IsValid)
                    {
                        Entity.NumeraDDT = proprietaAnomaliaMerce.NumeraDDT;
                        Entity.RegistraDDT = proprietaAnomaliaMerce.RegistraDDT;
                    }
                    break;

                case "Divisa":
                    // Same rule as for the supplier: with rows present the currency change is
                    // reverted to the old string value.
                    if (Entity.GetRigheDocumento().Count > 0)
                    {
                        MessageList message = new MessageList();
                        message.Add(new MessageItem("Non è possibile modificare la Divisa in quanto sono già state inserite delle righe nel documento", -1, "Divisa"));
                        this.ClientCommand.ShowUserMessage(new TextItem("Errore", -1), message);
                        Entity.Divisa = (string)e.OldValue;
                    }
                    break;
            }
        }


        /// <summary>
        /// Gestisce le azioni visualizzate nella toolbar del dData Document di test
        /// </summary>
        /// <param name="action">Parametro della CommandBarItem aggiunta al DataDocument/Card</param>
        protected override void OnAction(string action)
        {
            base.OnAction(action);

            switch (action)
            {
                case "CMCruscottoArticoli":
                    {
                        // The dashboard reads the article and warehouse of the grid's current row,
                        // evaluated at the document's registration date.
                        RigaDocumentoResoOperativo currentRow = RigheDocumento.CurrentItem as RigaDocumentoResoOperativo;
                        if (currentRow != null)
                        {
                            CruscottoArticoliParamEntity paramEntity = new CruscottoArticoliParamEntity();
                            paramEntity.Articolo = currentRow.CodArt;
                            paramEntity.Deposito = currentRow.CodDep;
                            paramEntity.DataCalcolo = Entity.DataRegistrazione;

                            CruscottoArticoliEntity entity = this.mServerCommand.GetEntity<CruscottoArticoliEntity>("MonitorArticoli", paramEntity);

                            Deposito depositoCorrente = AlbeTorCommon.GetDeposito(this.mServerCommand.AlbeTor, currentRow.CodDep);

                            this.ClientCommand.ShowDataView("MonitorArticoli", entity);
                        }
                    }
                    break;
            }
        }


        //----------------------------------------------------------------
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "Duplicate":
                    // Duplicating a return document is always disabled.
                    return false;

                case "ImportatoreDDTCliente":
                    // Importing customer DDTs needs base permission, an enabled Multiorder
                    // licence, a document still Added or Draft, a non-blank currency and a
                    // supplier id above zero; for example a saved document with all other
                    // conditions met still returns false.
                    if (base.OnAllowAction(action) && LicenseHelper.IsEnabled(ModuliGestionali.Multiorder))
                    {
                        if ((Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Draft) &&
                            !string.IsNullOrWhiteSpace(Entity.Divisa) &&
                            Entity.IdAnagrafica > 0)
                            return true;
                    }
                    return false;

                case "ImportatoreFattureCliente":
                    // Same conditions as the DDT importer, applied to customer invoices.
                    if (base.OnAllowAction(action) && LicenseHelper.IsEnabled(ModuliGestionali.Multiorder))
                    {
                        if ((Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Draft) &&
                            !string.IsNullOrWhiteSpace(Entity.Divisa) &&
                            Entity.IdAnagrafica > 0)
                            return true;
                    }
                    return false;

                case "CMCruscottoArticoli":
                    {
                        RigaDocumentoResoOperativo currentRow = RigheDocumento.CurrentItem as RigaDocumentoResoOperativo;
                        if (currentRow != null)
                        {
                            // The dashboard is offered only when the current row has a non-blank
                            // article code.
                            return (!string.IsNullOrWhiteSpace(currentRow.CodArt));
                        }
                    }
                    return false;

                default:
                    return base.OnAllowAction(action);
            }
        }
        #endregion

        #region OnDataSlaveChanged bindato alle griglie

        //---------------------------------------------------------
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            // Only changes tied to a grid row are handled; header-level slave changes just run the
            // base logic.
            if (e.CurrentItem != null)
            {
                RigaDocumentoResoOperativo riga = e.CurrentItem as RigaDocumentoResoOperativo;

                switch (e.Property)
                {
                    case "QtaReso":
                    case "ValoreUnitario":
                    case "PercSconto1":
                    case "PercSconto2":
                    case "PercSconto3":
                    case "PercSconto4":
                    case "CodIva":
                        // Structural and note rows carry no amounts, so they are skipped. For
                        // other rows weights and parcels are refreshed first, then the row totals
                        // with the row's VAT rate and the company's base currency, and only then
                        // the document totals, which sum the freshly computed rows.
                        if (riga.TipoRiga != TipoRigaDocumento.Strutturale && riga.TipoRiga != TipoRigaDocumento.Nota)
                        {
                            this.ImpostaPesiColliArticolo(riga);
                            AliquotaIva iva = AlbeTorCommon.GetAliquotaIva(mServerCommand.AlbeTor, riga.CodIva);
                            Valuta valutaBase = AlbeTorCommon.GetParametriAziendaVendite(mServerCommand.AlbeTor).ValutaBase;
                            Entity.CalcolaTotaliRiga(riga, iva, valutaBase);
                            Entity.CalcolaTotali();
                        }
                        break;
                    case "NrColli":
                    case "Cubaggio":
                        // Parcel count and cubage do not change row amounts, so only document
                        // totals are recalculated.
                        if (riga.TipoRiga != TipoRigaDocumento.Strutturale && riga.TipoRiga != TipoRigaDocumento.Nota)
                        {
                            Entity.CalcolaTotali();
                        }
                        break;
                }
            }
        }

        #endregion

        #region Prpotected Methods
        //---------------------------------------------------------
        protected virtual void ApriImportatore(string itemName, Enum.TipologiaDocumento source, string causale)
        {
            // The destination is always Ritiro, while the source type and pickup reason come from
            // the caller and the currency from the current document.
            ImportatoreRitiriParamEntity param = new ImportatoreRitiriParamEntity();
            param.Source = source;
            param.Destination = Enum.TipologiaDocumento.Ritiro;
            param.CausaleRitiro = causale;
            param.Divisa = Entity.Divisa;

            // The modal gets this entity and the parameters, so the importer works on the open
            // document.
            this.ClientCommand.ShowModal(itemName, null, this.Entity, param, false);
        }

        //---------------------------------------------------------
        private void IdVettore_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                // The two named filters below are joined with OR: a carrier passes if its end of
                // validity is on or after the registration date or is empty. For example a carrier
                // whose validity ended the day before the registration date is hidden, while one
                // with no end date is always listed.
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";

                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDAnagraficaVettori", DataType.Date, Operator.GreatEqual, this.Entity.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaVettori", DataType.Date, Operator.Equal, null));
            }
        }

        // impesta i cubaggi/pesi/volumi su un documenti
        private void ImpostaPesiColliArticolo(RigaDocumentoResoOperativo riga)
        {
            // Weights and parcels are looked up from the row's article, returned quantity and unit
            // of measure, so they must be refreshed whenever the quantity changes.
            ProdottiPesiColliResult result = AlbeTorCommon.GetProdottiPesiColliResult(this.mServerCommand.AlbeTor, riga.CodArt, riga.QtaReso, riga.CodUnMis);
            this.Entity.SetPesoColliArticolo(riga, result, true);
        }
        #endregion
    }
}
