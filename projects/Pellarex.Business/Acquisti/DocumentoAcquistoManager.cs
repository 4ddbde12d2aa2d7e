/*
 * Runs the edit card of a purchase document on top of DocumentoOperativoManager. At init it sets
 * lookups and row browse filters. On load, on field changes and after imports it keeps the
 * read-only and hidden state of options, columns and row types in step with the document's flags.
 * Intrastat, reverse charge, deferred VAT and self-invoicing lock one another through the
 * ReadonlyValues of OpzioniContabili and OpzioniIntrastat. Other handlers check e-invoice state
 * moves, guard rows generated from parcel data and open modal dialogs.
 * mControlloDocumentoDuplicatoEseguito, reset on each load, stops the duplicate-number prompt from
 * repeating.
 */
using Pellarex.Common;
using Pellarex.DistintaBase;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Listini;
using Pellarex.Operativi;
using Pellarex.Scadenziario;
using Pellarex.Terzisti;
using Pellarex.Vendite;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using StatoDocumentoPAEnum = Pellarex.Enum.StatoDocumentoPA;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Card manager for purchase documents. Every handler that overrides a base hook calls the base
    /// at a fixed point, first in most cases, and then applies purchase-side rules to the same
    /// Entity and descriptors.
    /// </summary>
    public class DocumentoAcquistoManager : DocumentoOperativoManager
    {
        /// <summary>
        /// False after every OnDataLoaded. ControlloDocumentoDuplicato sets it to true once it has
        /// run the lookup, or at once when the document has no numbering setup. The NumeroDocumento
        /// change handler and OnDataChanged_IdAnagrafica read it, so the duplicate prompt appears
        /// at most once until the next load.
        /// </summary>
        private bool mControlloDocumentoDuplicatoEseguito;

        #region Constructors

        public DocumentoAcquistoManager()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Hides the base Entity with a typed view of the same mEntity. The direct cast throws
        /// InvalidCastException if the loaded entity is not a DocumentoAcquistoEntity.
        /// </summary>
        public new DocumentoAcquistoEntity Entity
        {
            get { return (DocumentoAcquistoEntity)mEntity; }
        }

		/// <summary>
		/// Made read-only in OnDataLoaded for every document type except
		/// DGestionaleAutofatturaAcquisto.
		/// </summary>
		public ControlDescriptor ChiusuraAValore { get; protected set; } 

		public ControlDescriptor GeneraAutofattura { get; protected set; }  

		/// <summary>
		/// Row article lookup for margin VAT, bound in OnInit to AnagraficaArticoli and limited to
		/// articles whose IvaAlMargine flag is true.
		/// </summary>
		public CodeControlDescriptor RigheDocumento_CodArtIvaAlMargine { get; protected set; } 

		/// <summary>
		/// Row VAT code lookup on AliquoteIva. Its filter can hide rates that have expired by the
		/// registration date.
		/// </summary>
		public CodeControlDescriptor RigheDocumento_Iva { get; protected set; } 

		/// <summary>
		/// Row default deposit lookup on Depositi, limited to operative quality deposits.
		/// </summary>
		public CodeControlDescriptor RigheDocumento_DepositoDefault { get; protected set; } 

		/// <summary>
		/// Editable only while AbilitaStatoDocumentoPA leaves it so. Manual changes go through the
		/// transition check in OnDataChanged_StatoDocumentoPA.
		/// </summary>
		public ComboControlDescriptor StatoDocumentoPA { get; protected set; }

        #endregion

        #region Methods
        
        #region OnInit

        /// <summary>
        /// Calls the base first, then switches lookup views to their supplier or company variants.
        /// It also hooks the row delete check and the three row browse filters, and each filter
        /// runs when its browser opens.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();

            IdBanca.ViewName = "BancheFornitori";
            idIndirizzoFattura.ViewName = "IndirizziFattureAzienda";
            IdIndirizzoMerce.ViewName = "IndirizziSpedizioneAzienda";
            StatoOrdine.ViewName = "StatoOrdinePAS";
            // Points row deletion at this class's override. The override itself runs the base
            // check before adding the parcel-row guard.
            RigheDocumento.BeforeDelete = RigheDocumento_BeforeDelete;

            RigheDocumento_CodArtIvaAlMargine.ViewName = "AnagraficaArticoli";
            RigheDocumento_CodArtIvaAlMargine.BrowserFilter = RigheDocumento_CodArtIvaAlMargine_BrowserFilter;
            RigheDocumento_Iva.ViewName = "AliquoteIva";
            RigheDocumento_Iva.BrowserFilter = RigheDocumento_Iva_BrowserFilter;
            RigheDocumento_DepositoDefault.ViewName = "Depositi";
            RigheDocumento_DepositoDefault.BrowserFilter = RigheDocumento_DepositoDefault_BrowserFilter;
        }

        /// <summary>
        /// Filters VAT rates only when validity-date handling is on; otherwise the browser lists
        /// every rate. The forced pattern ORs the two parameters below, so a rate passes if its
        /// FineValidita is on or after DataRegistrazione or is null. A rate that ended the day
        /// before registration is therefore hidden.
        /// </summary>
        private void RigheDocumento_Iva_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.Impostazioni.AbilitaGestioneDateValidita)
            {
                // The two tokens in the pattern are the names given as the first argument of the
                // two parameters added next.
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDIva", DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDIva", DataType.Date, Operator.Equal, null));
            }
        }

        private void RigheDocumento_DepositoDefault_BrowserFilter(BrowserFilterArg arg)
        {
            // The enum is cast to int because the parameter is declared as DataType.Int.
            arg.Filters.Add(new DataParameter("TipologiaDepositoQualita","TipologiaDepositoQualita","MAGDepositi",DataType.Int, Operator.Equal, (int)TipoDepositoQualita.Operativo));
        }

        /// <summary>
        /// Runs the base article filter, then ANDs extra clauses for the current row. Each clause
        /// wraps the existing forced pattern in parentheses and appends its token. For example,
        /// pattern "A" on a parcel row of an order becomes "(A) AND TipoRigaParcella " and then
        /// "((A) AND TipoRigaParcella ) AND TipoArticolo ".
        /// </summary>
        protected override void RigheDocumento_Articolo_BrowserFilter(BrowserFilterArg arg)
        {
            base.RigheDocumento_Articolo_BrowserFilter(arg);

            // The row is used without a null check, so the current item must be a
            // RigaDocumentoAcquisto when the browser opens.
            RigaDocumentoAcquisto riga = RigheDocumento.CurrentItem as RigaDocumentoAcquisto;

            // Parcel rows only list articles of the same parcel row type. Rows of type Nessuno get
            // no extra clause.
            if (riga.TipoRigaParcella != TipoRigaParcella.Nessuno)
            {
                if (!String.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                {
                    arg.Filters.ForceWherePattern = "(" + arg.Filters.ForceWherePattern + ") AND TipoRigaParcella ";
                }
                else
                {
                    // With no pattern yet, the pattern becomes just the token, so the parcel
                    // clause is the only forced condition.
                    arg.Filters.ForceWherePattern = arg.Filters.ForceWherePattern + "TipoRigaParcella ";
                }

                arg.Filters.Add(new DataParameter("TipoRigaParcella", "TipoRigaParcella", null, DataType.Int, Operator.Equal, (int)riga.TipoRigaParcella));
            }

            // For these four document types, rows of type Articolo cannot pick articles of type
            // Cespite.
            if ((Entity.TipoDocumento == TipologiaDocumento.DGestionaleO ||
                 Entity.TipoDocumento == TipologiaDocumento.DGestionaleR ||
                 Entity.TipoDocumento == TipologiaDocumento.DGestionaleF ||
                 Entity.TipoDocumento == TipologiaDocumento.DGestionaleAutofatturaAcquisto))
            {
                if (riga.TipoRiga == TipoRigaDocumento.Articolo)
                {
                    // If no forced pattern exists, only the parameter is added and the pattern
                    // stays as it was.
                    if (!String.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                    {
                        arg.Filters.ForceWherePattern = "(" + arg.Filters.ForceWherePattern + ") AND TipoArticolo ";
                    }

                    arg.Filters.Add(new DataParameter("TipoArticolo", "TipoArticolo", "MAGAnagraficaArticoli", DataType.Int, Operator.NotEqual, TipoArticolo.Cespite));
                }
            }

            // Subcontracting receipts (DGestionaleR with ContoLavoro set) limit ParzialeTerzista
            // rows to semi-finished articles.
            if (Entity.TipoDocumento == TipologiaDocumento.DGestionaleR && Entity.ProprietaAcquistoEDI.ContoLavoro)
            {
                if (riga.TipoRiga == TipoRigaDocumento.ParzialeTerzista)
                {
                    if (!String.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                    {
                        arg.Filters.ForceWherePattern = "(" + arg.Filters.ForceWherePattern + ") AND TipoArticoloProduzione ";
                    }
                    arg.Filters.Add(new DataParameter("TipoArticoloProduzione", "TipoArticoloProduzione", "MAGAnagraficaArticoli", DataType.Int, Operator.Equal, TipoArticoloProduzione.Semilavorato));
                }
            }    
        }

        /// <summary>
        /// Alternative article filter that builds on the base implementation, not on the override
        /// above, so none of its parcel, asset or subcontracting clauses apply. For Articolo and
        /// ParzialeTerzista rows it excludes MaterialeVendita articles and requires semi-finished
        /// production type. Unlike the override, it appends tokens to the existing pattern without
        /// parentheses.
        /// </summary>
        protected void RigheDocumento_Articolo_BrowserFilter2(BrowserFilterArg arg)
        {
            base.RigheDocumento_Articolo_BrowserFilter(arg);

            var riga = (RigheDocumento.CurrentItem as RigaDocumentoAcquisto).TipoRiga;

            if (riga == TipoRigaDocumento.Articolo || riga == TipoRigaDocumento.ParzialeTerzista)
            {
                if (!String.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                {
                    arg.Filters.ForceWherePattern = arg.Filters.ForceWherePattern + "AND TipoArticolo ";
                }
                arg.Filters.Add(new DataParameter("TipoArticolo", "TipoArticolo", "MAGAnagraficaArticoli", DataType.Int, Operator.NotEqual, TipoArticolo.MaterialeVendita));

                if (!String.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                {
                    arg.Filters.ForceWherePattern = arg.Filters.ForceWherePattern + "AND TipoArticoloProduzione ";
                }
                arg.Filters.Add(new DataParameter("TipoArticoloProduzione", "TipoArticoloProduzione", "MAGAnagraficaArticoli", DataType.Int, Operator.Equal, TipoArticoloProduzione.Semilavorato));
            }
        }

        #endregion

        #region OnDataLoaded

        /// <summary>
        /// Rebuilds the option locks from the saved flags after the base load. The blocks run in
        /// order and later ones win. With both Intrastat and ReverseCharge set, NoIntraBis is first
        /// unlocked by the Intrastat block and then locked again by the reverse charge block.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            AbilitaStatoDocumentoPA();
            ImpostaVisibilitaColonnaReverseCharge();
            ImpostaVisibilitaColonneCespiti();

            // Intrastat documents lock reverse charge and unlock the two NoIntra options;
            // non-Intrastat documents do the opposite.
            if (Entity.Intrastat)
            {
                OpzioniContabili.ReadonlyValues.Add("ReverseCharge");
                OpzioniIntrastat.ReadonlyValues.Remove("NoIntraBis");
                OpzioniIntrastat.ReadonlyValues.Remove("NoIntraQuater");
            }
            else
            {
                OpzioniContabili.ReadonlyValues.Remove("ReverseCharge");
                OpzioniIntrastat.ReadonlyValues.Add("NoIntraBis");
                OpzioniIntrastat.ReadonlyValues.Add("NoIntraQuater");
            }

            // Reverse charge locks all three Intrastat options. When it is off, only Intrastat is
            // unlocked; the NoIntra pair keeps whatever the Intrastat block set.
            if (Entity.ReverseCharge)
            {
                OpzioniIntrastat.ReadonlyValues.Add("Intrastat");
                OpzioniIntrastat.ReadonlyValues.Add("NoIntraBis");
                OpzioniIntrastat.ReadonlyValues.Add("NoIntraQuater");
            }
            else
            {
                OpzioniIntrastat.ReadonlyValues.Remove("Intrastat");
            }

            // Reset on every load, so a document opened after another one gets its own
            // duplicate-number check.
            mControlloDocumentoDuplicatoEseguito = false;

            // The three subcontracting row types are offered only on DGestionaleR documents.
            if (Entity.TipoDocumento != TipologiaDocumento.DGestionaleR)
            {
                RigheDocumento_TipoRiga.HiddenValues.Add((int)TipoRigaDocumento.ParzialeTerzista);
                RigheDocumento_TipoRiga.HiddenValues.Add((int)TipoRigaDocumento.FinitoTerzista);
                RigheDocumento_TipoRiga.HiddenValues.Add((int)TipoRigaDocumento.TotaleTerzista);
            }

            // FinitoTerzista is hidden as well when neither the Terzisti nor the Produzione module
            // is licensed, or when the type is not D, C or R. So on D and C documents it shows
            // only with one of those licenses.
            if ((!LicenseHelper.IsEnabled(ModuliGestionali.Terzisti) && !LicenseHelper.IsEnabled(ModuliGestionali.Produzione)) || (Entity.TipoDocumento != TipologiaDocumento.DGestionaleD && Entity.TipoDocumento != TipologiaDocumento.DGestionaleC && Entity.TipoDocumento != TipologiaDocumento.DGestionaleR))
            {
                RigheDocumento_TipoRiga.HiddenValues.Add((int)TipoRigaDocumento.FinitoTerzista);
            }

            // The counterparty account is editable only when the Contabilita module is licensed.
            if (!LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
            {
                ContoClienteFornitore.IsReadOnly = true;
            }
            else
            {
                ContoClienteFornitore.IsReadOnly = false;
            }

            var isGeneraAutofature = Entity.TipoDocumento == TipologiaDocumento.DGestionaleAutofatturaAcquisto;
            
            this.ChiusuraAValore.IsReadOnly = !isGeneraAutofature;

            // Self-invoicing cannot be toggled when Intrastat, reverse charge or deferred VAT is
            // already on, or while the card is in Modified state.
            if (Entity.Intrastat || Entity.ReverseCharge || Entity.IvaEsigibilitaDifferita || Entity.EntityState == CardEntityState.Modified)
            {
                OpzioniContabili.ReadonlyValues.Add("GeneraAutofattura");
            }
            else
            {
                OpzioniContabili.ReadonlyValues.Remove("GeneraAutofattura");
            }

            // A document already marked for self-invoicing locks the Intrastat options, reverse
            // charge and deferred VAT, the same set GestisciAutofattura locks when the flag is
            // turned on.
            if (Entity.GeneraAutofattura)
            {
                OpzioniIntrastat.ReadonlyValues.Add("Intrastat");
                OpzioniIntrastat.ReadonlyValues.Add("NoIntraBis");
                OpzioniIntrastat.ReadonlyValues.Add("NoIntraQuater");
                OpzioniContabili.ReadonlyValues.Add("ReverseCharge");
                OpzioniContabili.ReadonlyValues.Add("IvaEsigibilitaDifferita");
            }

            // For D and self-invoice-sale documents, a pending e-invoice document passed through
            // ClientParam is applied first, then deposit causals are enabled.
            if (Entity.TipoDocumento == TipologiaDocumento.DGestionaleD || Entity.TipoDocumento == TipologiaDocumento.DGestionaleAutofatturaVendita)
            {
                CreaDocumentodaCruscotto();
                AbilitaCausaliDepositi();
            }
            
        }

        #endregion

        #region OnDataChanged

        /// <summary>
        /// Runs the base handler, then reacts per changed property name. Properties not listed get
        /// only the base handling.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "SoggettoDichiarazioneIntento":
                    OnDataChanged_SoggettoDichiarazioneIntento(Entity.IdAnagrafica);
                    break;
                case "NumeroDocumento":
                    // The duplicate check on a number change runs only if it has not yet completed
                    // since the last load.
                    if (!mControlloDocumentoDuplicatoEseguito)
                    {
                        this.ControlloDocumentoDuplicato();
                    }                    
                    break;
                case "Protocollo":
                    this.RefreshNumerazioni();
                    break;
                // Order matters: GestisciAutofattura updates the option locks,
                // AbilitaStatoDocumentoPA then locks the PA state field, and SetStatoDocumentoPA
                // resets the state to DaGenerare when the field is locked.
                case "GeneraAutofattura":
                    this.GestisciAutofattura();
                    this.AbilitaStatoDocumentoPA();
                    this.SetStatoDocumentoPA();
                    break;
                case "ReverseCharge":
                    this.OnDataChanged_ReverseCharge();
                    break;
                case "IvaEsigibilitaDifferita":

                    // Deferred VAT and self-invoicing exclude each other. Turning deferred VAT off
                    // unlocks self-invoicing only if neither Intrastat nor reverse charge is on.
                    if (Entity.IvaEsigibilitaDifferita)
                    {
                        OpzioniContabili.ReadonlyValues.Add("GeneraAutofattura");
                    }
                    else
                    {
                        if (!(Entity.Intrastat || Entity.ReverseCharge))
                        {
                            OpzioniContabili.ReadonlyValues.Remove("GeneraAutofattura");
                        }
                    }
                    break;
                case "TipoDocumentoPA":
                    this.AbilitaStatoDocumentoPA();
                    break;
                // The manual state change is checked against the previous state first.
                // SetStatoDocumentoPA can then still force DaGenerare if self-invoicing is on or
                // the PA document type is not "TD28".
                case "StatoDocumentoPA":
                    this.OnDataChanged_StatoDocumentoPA();
                    this.SetStatoDocumentoPA();
                    break;
            }
        }

        /// <summary>
        /// Lets a user move the PA state only along allowed paths, keyed by OldStatoDocumentoPA. A
        /// forbidden target shows a warning tied to the StatoDocumentoPA field and restores the old
        /// value. For example, from Inviato a change to Rifiutato is undone, while Consegnato is
        /// kept. Old states not listed in the switch accept any target. Nothing is checked while
        /// the card is in state None.
        /// </summary>
        private void OnDataChanged_StatoDocumentoPA()
        {
            var messageList = new MessageList();

            if (Entity.EntityState != CardEntityState.None)
            {
                switch (Entity.OldStatoDocumentoPA)
                {
                    // From DaGenerare or DaRigenerare the only accepted manual target is Escluso.
                    case StatoDocumentoPAEnum.DaGenerare:
                    case StatoDocumentoPAEnum.DaRigenerare:
                        if (Entity.StatoDocumentoPA != StatoDocumentoPAEnum.Escluso)
                        {
                            messageList.Add(new MessageItem("Attenzione, l'unica voce selezionabile è Escluso", -1, "StatoDocumentoPA"));
                            this.ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), messageList);
                            Entity.StatoDocumentoPA = Entity.OldStatoDocumentoPA;
                        }
                        break;
                    // From Generato every target except DaGenerare and DaRigenerare is accepted.
                    case StatoDocumentoPAEnum.Generato:
                        if (Entity.StatoDocumentoPA == StatoDocumentoPAEnum.DaGenerare || Entity.StatoDocumentoPA == StatoDocumentoPAEnum.DaRigenerare)
                        {
                            messageList.Add(new MessageItem("Attenzione, le uniche voci selezionabili manualmente sono : Escluso, Consegnato, Mancata Consegna, Scartato, Rifiutato", -1, "StatoDocumentoPA"));
                            this.ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), messageList);
                            Entity.StatoDocumentoPA = Entity.OldStatoDocumentoPA;
                        }
                        break;
                    case StatoDocumentoPAEnum.Scartato:
                        if (Entity.StatoDocumentoPA == StatoDocumentoPAEnum.DaGenerare || Entity.StatoDocumentoPA == StatoDocumentoPAEnum.DaRigenerare || Entity.StatoDocumentoPA == StatoDocumentoPAEnum.Generato || Entity.StatoDocumentoPA == StatoDocumentoPAEnum.Escluso)
                        {
                            messageList.Add(new MessageItem("Attenzione, le uniche voci selezionabili manualmente sono : Consegnato, Mancata Consegna, Scartato, Rifiutato", -1, "StatoDocumentoPA"));
                            this.ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), messageList);
                            Entity.StatoDocumentoPA = Entity.OldStatoDocumentoPA;
                        }
                        break;
                    // Consegnato is final for manual edits: any change from it is undone.
                    case StatoDocumentoPAEnum.Consegnato:
                        messageList.Add(new MessageItem("Attenzione, non è possibile modificare manualmente lo stato del documento", -1, "StatoDocumentoPA"));
                        this.ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), messageList);
                        Entity.StatoDocumentoPA = Entity.OldStatoDocumentoPA;
                        break;
                    case StatoDocumentoPAEnum.MancataConsegna:
                        if (Entity.StatoDocumentoPA != StatoDocumentoPAEnum.Consegnato && Entity.StatoDocumentoPA != StatoDocumentoPAEnum.Rifiutato)
                        {
                            messageList.Add(new MessageItem("Attenzione, le uniche voci selezionabili manualmente sono Consegnato e Rifiutato", -1, "StatoDocumentoPA"));
                            this.ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), messageList);
                            Entity.StatoDocumentoPA = Entity.OldStatoDocumentoPA;
                        }
                        break;
                    case StatoDocumentoPAEnum.Inviato:
                        if (Entity.StatoDocumentoPA != StatoDocumentoPAEnum.Consegnato && Entity.StatoDocumentoPA != StatoDocumentoPAEnum.MancataConsegna)
                        {
                            messageList.Add(new MessageItem("Attenzione, le uniche voci selezionabili manualmente sono Consegnato e Mancata Consegna", -1, "StatoDocumentoPA"));
                            this.ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), messageList);
                            Entity.StatoDocumentoPA = Entity.OldStatoDocumentoPA;
                        }
                        break;
                    case StatoDocumentoPAEnum.Rifiutato:
                        if (Entity.StatoDocumentoPA != StatoDocumentoPAEnum.Consegnato)
                        {
                            messageList.Add(new MessageItem("Attenzione, l'unica voce selezionabile manualmente è Consegnato", -1, "StatoDocumentoPA"));
                            this.ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), messageList);
                            Entity.StatoDocumentoPA = Entity.OldStatoDocumentoPA;
                        }
                        break;
                    // An excluded document can only be put back to DaGenerare.
                    case StatoDocumentoPAEnum.Escluso:
                        if (Entity.StatoDocumentoPA != StatoDocumentoPAEnum.DaGenerare)
                        {
                            messageList.Add(new MessageItem("Attenzione, l'unica voce selezionabile manualmente è Da Generare", -1, "StatoDocumentoPA"));
                            this.ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), messageList);
                            Entity.StatoDocumentoPA = Entity.OldStatoDocumentoPA;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Handles row and footer field changes after the base handler. For rows, it refreshes
        /// totals on a reverse charge change and normalises rows whose parcel type changes.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            switch (e.DataSlave)
            {
                case "RigheDocumento":
                    // riga comes from an as-cast and is dereferenced only in the TipoRigaParcella
                    // case, so that case needs a RigaDocumentoAcquisto.
                    RigaDocumentoAcquisto riga = e.CurrentItem as RigaDocumentoAcquisto;

                    switch (e.Property)
                    {
                        case "ReverseCharge":

                            this.CalcolaTotali(false);

                            break;
                        // Changing the parcel type of a non-Conto row blanks its article and
                        // description first. Ritenuta, Compenso and Rivalsa then force the row to
                        // Conto. For example, an Articolo row with a code set to Compenso ends up
                        // as a blank Conto row.
                        case nameof(RigaDocumentoAcquisto.TipoRigaParcella):

                            if (riga.TipoRiga != TipoRigaDocumento.Conto)
                            {
                                if (!String.IsNullOrWhiteSpace(riga.Articolo) || !String.IsNullOrWhiteSpace(riga.Descrizione))
                                {
                                    riga.Articolo = string.Empty;
                                    riga.Descrizione = string.Empty;
                                }
                            }

                            if (riga.TipoRigaParcella == TipoRigaParcella.RigaRitenuta ||
                                riga.TipoRigaParcella == TipoRigaParcella.Compenso ||
                                riga.TipoRigaParcella == TipoRigaParcella.Rivalsa)
                            {
                                riga.TipoRiga = TipoRigaDocumento.Conto;
                            }
                            
                            break;
                    }
                    break;

                // When an Intrastat document's goods address changes to a positive id, the
                // address's Intrastat causal replaces the document's. An invalid address or a
                // blank causal leaves the current causal as it is.
                case "CodaDocumento":
                    if (e.Property == "IndirizzoMerce")
                    {
                        if (Entity.Intrastat && Entity.CodaDocumento.IndirizzoMerce > 0)
                        {
                            ParametriAziendaIndirizzi indirizzo = AlbeTorCommon.GetParametriAziendaIndirizzi(this.mServerCommand.AlbeTor, Entity.CodaDocumento.IndirizzoMerce, TipoIndirizzo.SpedizioneMerce);
                            if (indirizzo.IsValid && !String.IsNullOrWhiteSpace(indirizzo.CausaleIntrastat))
                            {
                                Entity.CausaleIntrastat = indirizzo.CausaleIntrastat;
                            }
                        }
                    }
                    break;
            }
        }

        #endregion

        #region OnBeforeAction

        /// <summary>
        /// Prepares some actions before the base hook runs. For DatiParcella, any message from the
        /// congruence check is returned instead of the base result.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            switch (action)
            {
                case "DatiParcella":
                    MessageList messaggiParcella = this.VerificaApriDatiParcella();
                    if (messaggiParcella.Count > 0)
                    {
                        return messaggiParcella;
                    }
                    break;
                // Before any importer runs, the intent-declaration flag and supplier id are saved
                // so OnAfterAction can tell whether the import changed the declaration status.
                case "ImportatoreOrdiniAFornitore":
                case "ImportatoreDDTRicevuti":
                case "ImportatoreFattureRicevute":
                case "ImportatoreOrdiniClienteInOrdiniAFornitore":
                case "ImportatoreRichiesteDiOffertaFornitore":
                case "ImportatoreOrdLavorazioneDDTRicevuto":
                case "ImportatoreOrdLavorazioneFATRicevute":
                case "ImportatoreOrdLavorazioneDDTRicevutoReso":
                case "ImportatoreFattureRicevuteProvvisorie":
                case "ImportatoreOfferteDiVenditaInRichiesteDiOffertaFornitore":
                case "ImportatoreRichiesteDiAcquisto":
                    mOldSoggettoDichiarazioneIntento = Entity.SoggettoDichiarazioneIntento;
                    mOldIdAnagrafica = Entity.IdAnagrafica;
                    break;
                // Clearing ClientParam on Save and Cancel means a later load does not re-apply the
                // same e-invoice document in CreaDocumentodaCruscotto.
                case "Save":
                case "Cancel":

                    ClientParam = null;

                    break;
            }

            return base.OnBeforeAction(action);
        }

        #endregion

        #region OnAllowAction

        /// <summary>
        /// Decides per action whether it is enabled, falling back to the base for any action not
        /// handled here.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                // Parcel data is offered only for a supplier that is set and flagged as
                // percipiente.
                case "DatiParcella":
                    if (Entity.IdAnagrafica != 0 && Entity.TipologiaControparte == TipoAnagraficaOperativa.Fornitore)
                        return Entity.Impostazioni.IsPercipiente;
                    return false;
                case "RicercaPartitaIVA":
                    // The VAT-number lookup is enabled only while the card is being edited or
                    // created.
                    if (Entity.EntityState == CardEntityState.Modified || Entity.EntityState == CardEntityState.Added)
                        return true;
                    return false;
                // The global margin register opens only for a margin VAT section without separate
                // activities management.
                case "RegistroMovimentiIvaMargineGlobale":
                    if (Entity.SezionaleAlMargine && !Entity.GestioneAttivitaSeparate)
                    {
                        return true;
                    }
                    return false;
                // Component association needs an editable card and a current ParzialeTerzista row
                // with an article code.
                case "CMAssociaElementi":

                    var riga = this.RigheDocumento.CurrentItem as RigaDocumentoAcquisto;

                    if (riga != null)
                    {
                        if (Entity.EntityState != CardEntityState.None && riga.TipoRiga == TipoRigaDocumento.ParzialeTerzista && !String.IsNullOrWhiteSpace(riga.Articolo))
                        {
                            return true;
                        }
                    }
                    return false;
                // For percipiente documents of the six parcel-capable types that already hold
                // parcel data, the accrual period action is disabled. In every other case the base
                // decides.
                case "CMPeriodoCompetenza":

                    if (Entity.Impostazioni.IsPercipiente)
                    {
                        if (Entity.TipoDocumento == TipologiaDocumento.DGestionaleD || Entity.TipoDocumento == TipologiaDocumento.DGestionaleC || Entity.TipoDocumento == TipologiaDocumento.DGestionaleAutofatturaAcquisto || Entity.TipoDocumento == TipologiaDocumento.DGestionaleAutofatturaVendita || Entity.TipoDocumento == TipologiaDocumento.DGestionaleP || Entity.TipoDocumento == TipologiaDocumento.DGestionaleO)
                        {
                            if (Entity.GetDatiParcelle() != null)
                            {
                                return false;
                            }
                            return base.OnAllowAction(action);
                        }
                    }
                    return base.OnAllowAction(action);
            }

            return base.OnAllowAction(action);
        }

        #endregion

        #region OnAction

        /// <summary>
        /// Runs the base action, then the purchase-specific ones for the current row. riga can be
        /// null, but the barcode actions read riga.IdRiga directly, so they need a current row.
        /// </summary>
        protected override void OnAction(string action)
        {
            base.OnAction(action);

            RigaDocumentoAcquisto riga = RigheDocumento.CurrentItem as RigaDocumentoAcquisto;
            switch (action)
            {
                // Rebuilds all WEEE contribution rows from the server list for the whole document,
                // then recalculates totals.
                case "CMEsplodiContributoRAEE":
                    Entity.EliminaRigheContributiRaee();
                    Entity.SetRigheContributiRAEE(AlbeTorOperativo.GetContributiRAEE(mServerCommand.AlbeTor, Entity));
                    this.CalcolaTotali(false);
                    break;
                // Turns an Articolo row into a Cespite row and runs the same follow-up as a manual
                // row type change.
                case "SKTipoRigaCespite":
                    if (riga != null && riga.TipoRiga == TipoRigaDocumento.Articolo)
                    {
                        riga.TipoRiga = TipoRigaDocumento.Cespite;
                        this.OnDataSlaveChanged_TipoRiga(riga, riga.TipoRiga);
                    }
                    break;
                case "DatiParcella":
                    this.ApriDatiParcella();    
                    break;
                case "CMImportaBarCode":
                    this.ImportaRigheDaBarCode(riga.IdRiga, TipoImportazioneBarCode.Scanner);
                    break;
                case "CMImportaBarCodeDaFile":
                    this.ImportaRigheDaBarCode(riga.IdRiga, TipoImportazioneBarCode.File);
                    break;
                case "SKEsplosioneDistintaBase":
                    this.EsplosioneDistintaBaseSK(riga);
                    break;
                case "RicercaPartitaIVA":
                    this.ApriModaleDigitalHub();
                    break;
                case "RegistroMovimentiIvaMargineGlobale":
                    ApriRegistrazioniMargineGlobale();
                    break;
                case "CMAssociaElementi":
                    this.VisualizzaAssociazioneElementi();
                    break;
                // The single-row WEEE variant deletes and regenerates contributions for the
                // current row only; no CalcolaTotali call follows here.
                case "CMRigaEsplodiRAEE":
                    Entity.EliminaRigheContributiRaee(riga);
                    Entity.SetRigheContributiRAEE(AlbeTorOperativo.GetContributiRAEE(this.mServerCommand.AlbeTor, Entity), riga);

                    break;
            }
        }

        #endregion

        #region OnAfterAction

        /// <summary>
        /// After an importer finishes, refreshes every lock, column and field that the imported
        /// data may affect, because imports set values outside the usual change handlers.
        /// </summary>
        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

            switch (action)
            {
                case "ImportatoreOrdiniAFornitore":
                case "ImportatoreDDTRicevuti":
                case "ImportatoreFattureRicevute":
                case "ImportatoreOrdiniClienteInOrdiniAFornitore":
                case "ImportatoreRichiesteDiOffertaFornitore":
                case "ImportatoreOrdLavorazioneDDTRicevuto":
                case "ImportatoreOrdLavorazioneFATRicevute":
                case "ImportatoreOrdLavorazioneDDTRicevutoReso":
                case "ImportatoreFattureRicevuteProvvisorie":
                case "ImportatoreOfferteDiVenditaInRichiesteDiOffertaFornitore":
                case "ImportatoreRichiesteDiAcquisto":

                    // Packaging is locked when the imported footer has automatic packaging.
                    this.Imballaggio.IsReadOnly = Entity.CodaDocumento.ImballaggioAutomatico;

                    AbilitaIvaEsigibiltaDifferita();
                    this.OnDataChanged_Intrastat();
                    ImpostaVisibilitaColonnaReverseCharge();
                    ImpostaVisibilitaColonneCommessa();
                    ImpostaVisibilitaColonneCDC();
                    AbilitaControlliAnaliticaDopoImportazione();
                    ImpostaVisibilitaColonneRateiRisconti();
                    ImpostaCampiVettore();

                    // Only a DDT import into a D or C document makes the non-invoiced quantity
                    // column editable.
                    if (action == "ImportatoreDDTRicevuti")
                    {
                        if (Entity.TipoDocumento == TipologiaDocumento.DGestionaleD || Entity.TipoDocumento == TipologiaDocumento.DGestionaleC)
                        {
                            RigheDocumento_QtaNonFatturata.IsReadOnly = false;
                        }
                    }

                    // Warehouse columns are refreshed only when the document's warehouse causal
                    // has been resolved.
                    if (Entity.CausaleMagazzinoEDI != null)
                        this.ImpostaVisibilitaColonneMagazzinoSulleRighe();

                    MessageList messageList = new MessageList();

                    // If a supplier was already set before the import and the import flipped the
                    // intent-declaration flag, both declaration ids are cleared and a warning is
                    // shown. With no supplier before the import (saved id 0), nothing is cleared.
                    if (mOldIdAnagrafica != 0 && mOldSoggettoDichiarazioneIntento != Entity.SoggettoDichiarazioneIntento)
                    {
                        Entity.IdDichiarazione = 0;
                        Entity.IdDichiarazione2 = 0;

                        messageList.Add(new MessageItem(
                            "Il documento importato è incongruente con l'esenzione indicata nell'anagrafica fornitore",
                            -1,
                            MessageType.Warning));

                        this.ClientCommand.ShowUserMessage(new TextItem("Dichiarazione Intento", -1), messageList);
                    }

                    this.AbilitazioneSpeseSpedizione();

                    break;

                // Parcel data can change the rows, so accrual and deferral columns are
                // re-evaluated.
                case "DatiParcella":
                    ImpostaVisibilitaColonneRateiRisconti();
                    break;
            }
        }

        #endregion

        #region ImpostaNuovoDocumento

        /// <summary>
        /// New documents get their protocol number from numbering, so the field is locked.
        /// </summary>
        protected override void ImpostaNuovoDocumento()
        {
            base.ImpostaNuovoDocumento();

            Protocollo.IsReadOnly = true;
        }

        #endregion

        #region ImpostaDocumentoInModifica

        /// <summary>
        /// In edit mode the protocol becomes editable. Self-invoicing is locked on D and
        /// self-invoice-sale documents once they are registered, and unlocked on the listed other
        /// types. Any type not listed keeps its current lock.
        /// </summary>
        protected override void ImpostaDocumentoInModifica()
        {
            base.ImpostaDocumentoInModifica();

            Protocollo.IsReadOnly = false;

            switch (Entity.TipoDocumento)
            {
                case TipologiaDocumento.DGestionaleD:
                case TipologiaDocumento.DGestionaleAutofatturaVendita:
                    if (Entity.Registrato)
                    {
                        OpzioniContabili.ReadonlyValues.Add("GeneraAutofattura");
                    }
                    else
                    {
                        OpzioniContabili.ReadonlyValues.Remove("GeneraAutofattura");
                    }
                    break;

                case TipologiaDocumento.DGestionaleAutofatturaAcquisto:
                case TipologiaDocumento.DGestionaleO:
                case TipologiaDocumento.DGestionaleA:
                case TipologiaDocumento.DGestionaleL:
                case TipologiaDocumento.DGestionaleF:
                    OpzioniContabili.ReadonlyValues.Remove("GeneraAutofattura");
                    break;
            }
        }

        #endregion

        #region DichiarazioneIntento

        /// <summary>
        /// Replaces the base filter entirely: the declaration browser lists only declarations of
        /// the current counterparty.
        /// </summary>
        protected override void ImpostaFiltroDichiarazioneIntento(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", "STDDichiarazioniIntento", DataType.Int, Operator.Equal, Entity.IdAnagrafica));
        }

        /// <summary>
        /// For a set, non-client counterparty, looks up the declaration valid on DataDocumento. A
        /// valid one turns on the exemption with its VAT code and clears the second declaration. If
        /// none is valid, the exemption is cleared only if it was on. With IdAnagrafica 0 nothing
        /// changes.
        /// </summary>
        protected override void OnDataChanged_DataDocumento_DichiarazioneIntento()
        {
            if (Entity.IdAnagrafica > 0 && Entity.TipologiaAnagrafica != TipoAnagrafica.Cliente)
            {
                DichiarazioneIntento dichiarazione = AlbeTorCommon.GetDichiarazioneIntento(this.mServerCommand.AlbeTor, Entity.TipologiaAnagrafica, Entity.IdAnagrafica, Entity.DataDocumento);
                if (dichiarazione.IsValid)
                {
                    Entity.SoggettoDichiarazioneIntento = true;
                    Entity.EsenzioneSpeseCoda = true;
                    Entity.IdDichiarazione = dichiarazione.IdDichiarazione;
                    Entity.Impostazioni.SetEsenzione(true, dichiarazione.Iva);

                    Entity.IdDichiarazione2 = 0;
                }
                else
                {
                    if (Entity.SoggettoDichiarazioneIntento)
                    {
                        Entity.SoggettoDichiarazioneIntento = false;
                        Entity.IdDichiarazione = 0;
                        Entity.IdDichiarazione2 = 0;

                        Entity.Impostazioni.SetEsenzione(false, string.Empty);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Turning self-invoicing on locks reverse charge, deferred VAT and Intrastat and clears
        /// deferred VAT. Turning it off removes those locks without looking at Intrastat or reverse
        /// charge. In OnDataChanged_IdAnagrafica the calls that follow put those locks back where
        /// they apply.
        /// </summary>
        private void GestisciAutofattura()
        {
            if (Entity.GeneraAutofattura)
            {
                OpzioniContabili.ReadonlyValues.Add("ReverseCharge");
                OpzioniContabili.ReadonlyValues.Add("IvaEsigibilitaDifferita");

                OpzioniIntrastat.ReadonlyValues.Add("Intrastat");

                Entity.IvaEsigibilitaDifferita = false;
            }
            else
            {
                OpzioniContabili.ReadonlyValues.Remove("ReverseCharge");
                OpzioniContabili.ReadonlyValues.Remove("IvaEsigibilitaDifferita");

                OpzioniIntrastat.ReadonlyValues.Remove("Intrastat");
            }
        }

        /// <summary>
        /// Applies a new counterparty. IdAnagraficaModificabile decides whether the change is
        /// accepted and whether data must be re-read from the client. With no blocking message, the
        /// counterparty is set and the dependent options, exchange rate, payment and due dates are
        /// refreshed in sequence. Deferred VAT is recomputed whenever the id is positive.
        /// </summary>
        protected override void OnDataChanged_IdAnagrafica(DataChangedEventArgs e)
        {
            base.OnDataChanged_IdAnagrafica(e);

            if (Entity.IdAnagrafica > 0)
            {
                mControparteResult = AlbeTorOperativo.GetControparteResult(this.mServerCommand.AlbeTor, Entity);

                bool forzaAggiornamentoDaCliente = false;
                bool anagraficaModificabile = false;
                // Both out values start false and come from the base check on the change event.
                this.IdAnagraficaModificabile(e, out forzaAggiornamentoDaCliente, out anagraficaModificabile);

                if (anagraficaModificabile)
                {
                    if (forzaAggiornamentoDaCliente)
                    {
                        mControparteResult = AlbeTorOperativo.GetControparteResult(this.mServerCommand.AlbeTor, Entity, forzaAggiornamentoDaCliente);
                    }

                    // A blocking message skips all the updates below, but the duplicate check
                    // after this block still runs.
                    if (mControparteResult.MessaggioBlocco == null)
                    {
                        base.ControlloDSezionaleDocumentoRegistrato();

                        Entity.SetControparte(mControparteResult, true);

                        // Reads the main declaration just set by SetControparte, so its type and
                        // VAT code are copied to the entity.
                        DichiarazioneIntento dichiarazione = AlbeTorCommon.GetDichiarazioneIntento(this.mServerCommand.AlbeTor, Entity.IdDichiarazione, Entity.DataDocumento);
                        if (dichiarazione.IsValid)
                        {
                            Entity.TipoDichiarazionePrincipale = dichiarazione.TipoDichiarazione;
                            Entity.IvaDichiarazionePrincipale = dichiarazione.Iva;
                        }

                        // The second declaration is editable only when a main declaration exists
                        // and is of type Importo. With IdDichiarazione 0, or a main declaration of
                        // any other type, it stays locked.
                        DichiarazioneIntenti2.IsReadOnly = Entity.IdDichiarazione == 0 || (Entity.IdDichiarazione != 0 && Entity.TipoDichiarazionePrincipale != TipoDichiarazioneIntento.Importo);

                        // The VAT section is looked up for the registration year, cast to short,
                        // and decides whether the document is under the margin scheme.
                        SezionaliIVA sezionaliIva = AlbeTorCommon.GetSezionaleIva(this.mServerCommand.AlbeTor, Entity.TipoRegistro, (short)Entity.DataRegistrazione.Year, Entity.SezionaleIva);
                        Entity.SetSezionaleAlMargine(sezionaliIva);

                        if (LicenseHelper.IsEnabled(ModuliGestionali.ControlloDiGestione) && Entity.TipologiaControparte == TipoAnagraficaOperativa.Cliente)
                        {
                            // The cast to ClienteResult relies on the counterparty type being
                            // Cliente, which the condition checks.
                            Entity.LineaBusinessDaCliente = ((ClienteResult)mControparteResult).LineaBusiness;
                        }

                        // Option handlers run in this order so that Intrastat and reverse charge
                        // can re-lock what GestisciAutofattura unlocked.
                        this.GestisciAutofattura();
                        this.OnDataChanged_Intrastat();
                        this.OnDataChanged_CausaleIntrastat();
                        this.OnDataChanged_ReverseCharge();
                        this.ImpostaCambio();
                        this.VerificaCondizionePagamento();
                        
                        
                        // e.OldValue is unboxed to Int32, so the change event must carry the
                        // previous id as a boxed int.
                        this.AggiornaAnagraficaScadenze((Int32)e.OldValue);
                    }

                    if (!mControlloDocumentoDuplicatoEseguito)
                    {
                        this.ControlloDocumentoDuplicato();
                    }
                }
                else
                {
                    mControparteResult = null;
                }

                Entity.ImpostaIvaEsigibilitaDifferita();                

                this.AbilitaIvaEsigibiltaDifferita();

                // With the parcel module licensed, a supplier that is not percipiente has any
                // parcel data removed.
                if (LicenseHelper.IsEnabled(ModuliGestionali.GestioneParcelle) && Entity.TipologiaControparte == TipoAnagraficaOperativa.Fornitore && !Entity.Impostazioni.IsPercipiente)
                {
                    Entity.SetDatiParcelle(null);
                }
            }
            else
            {
                mControparteResult = null;
            }
        }

        /// <summary>
        /// Runs after the base handler. Intrastat forces reverse charge off, clears the flag on
        /// every row and locks both reverse charge and self-invoicing. When Intrastat is off,
        /// reverse charge unlocks unless self-invoicing is on, and self-invoicing unlocks only if
        /// neither reverse charge nor deferred VAT is on.
        /// </summary>
        protected override void OnDataChanged_Intrastat()
        {
            base.OnDataChanged_Intrastat();

            this.ImpostaVisibilitaColonnaReverseCharge();

            if (Entity.Intrastat)
            {
                Entity.ReverseCharge = false;

                OpzioniContabili.ReadonlyValues.Add("ReverseCharge");
                OpzioniContabili.ReadonlyValues.Add("GeneraAutofattura");

                Entity.AzzeraFlagReverseChargeRighe();
            }
            else
            {
                if (!Entity.GeneraAutofattura)
                {
                    OpzioniContabili.ReadonlyValues.Remove("ReverseCharge");
                }

                if (!Entity.ReverseCharge && !Entity.IvaEsigibilitaDifferita)
                {
                    OpzioniContabili.ReadonlyValues.Remove("GeneraAutofattura");
                }
            }
        }

        /// <summary>
        /// Returns false only when the document has rows and at least one evasion detail links to a
        /// type other than the three exempt ones. An empty document, or one linked only to exempt
        /// types, returns true.
        /// </summary>
        protected override bool ControlloRigheImportate()
        {
            if (Entity.GetRigheDocumento<RigaDocumentoAcquisto>().Count() > 0)
            {
                if (Entity.DettaglioEvasione.Where(a => a.TipoDocumentoCollegato != TipologiaDocumento.DocumentoFlussoConti && a.TipoDocumentoCollegato != TipologiaDocumento.DocumentoOperativoCollegato && a.TipoDocumentoCollegato != TipologiaDocumento.DGestionaleA).Count() > 0)
                {
                    return false;
                }
                return true;
            }
            return true;
        }

        /// <summary>
        /// Blocks edits on rows of percipiente documents of the six parcel-capable types once
        /// parcel data exists; each blocked case returns without calling the base. Contribution
        /// rows allow only ChiudiRigaCollegata. Ritenuta, Rivalsa and Compenso also allow
        /// RigaChiusaManuale. Other rows allow TipoRiga, and Descrizione only on Nota rows. For
        /// example, editing Quantita on an ordinary row is cancelled.
        /// </summary>
        protected override void RigheDocumento_BeforeDataEdit(BeforeDataEditArg args)
        {
            var riga = args.CurrentItem as RigaDocumentoAcquisto;

            if (Entity.Impostazioni.IsPercipiente)
            {
                if (Entity.TipoDocumento == TipologiaDocumento.DGestionaleD || Entity.TipoDocumento == TipologiaDocumento.DGestionaleC || Entity.TipoDocumento == TipologiaDocumento.DGestionaleAutofatturaAcquisto || Entity.TipoDocumento == TipologiaDocumento.DGestionaleAutofatturaVendita || Entity.TipoDocumento == TipologiaDocumento.DGestionaleP || Entity.TipoDocumento == TipologiaDocumento.DGestionaleO)
                {
                    TextItem text = new TextItem("Impossibile inserire nuove righe manuali, le righe del documento vengono generate dai dati parcella in automatico.");

                    if (Entity.GetDatiParcelle() != null)
                    {
                        if (riga.TipoRigaParcella == TipoRigaParcella.RigaContributoInPS || riga.TipoRigaParcella == TipoRigaParcella.RigaContributoIntegrativo)
                        {
                            if (args.Property != nameof(RigaDocumentoAcquisto.ChiudiRigaCollegata))
                            {
                                args.CancelMessage = new TextItem("Impossibile modificare la riga in quanto generata dai dati parcella in automatico.");
                            }
                            // Returns even when the edit is allowed, so the base check never runs
                            // for these parcel rows.
                            return;
                        }
                        else if (riga.TipoRigaParcella == TipoRigaParcella.RigaRitenuta || riga.TipoRigaParcella == TipoRigaParcella.Rivalsa || riga.TipoRigaParcella == TipoRigaParcella.Compenso)
                        {
                            if (args.Property != nameof(RigaDocumentoAcquisto.ChiudiRigaCollegata) && args.Property != nameof(RigaDocumentoAcquisto.RigaChiusaManuale))
                            {
                                args.CancelMessage = new TextItem("Impossibile modificare la riga in quanto generata dai dati parcella in automatico.");
                            }
                            return;
                        }
                        else if (args.Property != nameof(RigaDocumentoAcquisto.TipoRiga) && args.Property != nameof(RigaDocumentoAcquisto.Descrizione))
                        {
                            args.CancelMessage = text;
                            return;
                        }
                        else if (args.Property == nameof(RigaDocumentoAcquisto.Descrizione) && riga.TipoRiga != TipoRigaDocumento.Nota)
                        {
                            args.CancelMessage = text;
                            return;
                        }
                    }
                }
            }

            // Asset rows already saved on a modified document of the same six types cannot change
            // their article, and the method returns before the base for every property of such
            // rows.
            if (riga.TipoRiga == TipoRigaDocumento.Cespite && Entity.EntityState == CardEntityState.Modified && riga.State != EntityState.Added)
            {
                if (Entity.TipoDocumento == TipologiaDocumento.DGestionaleD || Entity.TipoDocumento == TipologiaDocumento.DGestionaleC || Entity.TipoDocumento == TipologiaDocumento.DGestionaleAutofatturaAcquisto || Entity.TipoDocumento == TipologiaDocumento.DGestionaleAutofatturaVendita || Entity.TipoDocumento == TipologiaDocumento.DGestionaleP || Entity.TipoDocumento == TipologiaDocumento.DGestionaleO)
                {
                    if (args.Property == nameof(RigaDocumentoAcquisto.Articolo))
                    {
                        args.CancelMessage = new TextItem("Impossibile modificare il cespite in anagrafica");
                    }
                    return;
                }
            }

            base.RigheDocumento_BeforeDataEdit(args);
        }

        /// <summary>
        /// Runs the base delete check first and adds its own only if the base did not cancel. Nota
        /// rows are never blocked here. Rows with a parcel type on percipiente documents that hold
        /// parcel data cannot be deleted, and the message puts the row number into its placeholder.
        /// </summary>
        protected override void RigheDocumento_BeforeDelete(BeforeDeleteArg arg)
        {
            base.RigheDocumento_BeforeDelete(arg);

            if (arg.CancelMessage == null)
            {
                var riga = arg.CurrentItem as RigaDocumentoAcquisto;

                if (riga.TipoRiga != TipoRigaDocumento.Nota)
                {
                    if (Entity.Impostazioni.IsPercipiente)
                    {
                        if (Entity.TipoDocumento == TipologiaDocumento.DGestionaleD || Entity.TipoDocumento == TipologiaDocumento.DGestionaleC || Entity.TipoDocumento == TipologiaDocumento.DGestionaleAutofatturaAcquisto || Entity.TipoDocumento == TipologiaDocumento.DGestionaleAutofatturaVendita || Entity.TipoDocumento == TipologiaDocumento.DGestionaleP || Entity.TipoDocumento == TipologiaDocumento.DGestionaleO)
                        {
                            if (Entity.GetDatiParcelle() != null && riga.TipoRigaParcella != TipoRigaParcella.Nessuno)
                            {
                                arg.CancelMessage = new TextItem("Impossibile cancellare, la riga {0} è stata generata dai dati parcella", -1, new string[] { riga.NumeroRiga.ToString() });
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A blank business unit on the job order leaves the current business line as it is.
        /// </summary>
        protected override void OnDataChanged_Commessa(Analitica.Commessa commessa)
        {
            base.OnDataChanged_Commessa(commessa);

            if (!String.IsNullOrWhiteSpace(commessa.UnitaBusinessDaCliente))
            {
                Entity.LineaBusinessDaCommessa = commessa.UnitaBusinessDaCliente;
            }
        }

        /// <summary>
        /// Split-payment documents list only payment terms without automatic closing of due dates,
        /// and in that case the base filter is skipped.
        /// </summary>
        protected override void CodPagamento_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.IsDocumentoSplitPayment)
            {
                arg.Filters.Add(new DataParameter("ChiusuraAutomaticaScadenze", "ChiusuraAutomaticaScadenze", null, DataType.Boolean, Operator.Equal, false));
            }
            else            
                base.CodPagamento_BrowserFilter(arg);
        }

        #region IvaAlMargine

        private void RigheDocumento_CodArtIvaAlMargine_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("IvaAlMargine", "IvaAlMargine","MAGAnagraficaArticoli", DataType.Boolean,Operator.Equal, true));
        }

        /// <summary>
        /// Opens the counterparty update modal for the current counterparty. Any outcome other than
        /// a result with Success set, including a null result, shows the cancelled message.
        /// </summary>
        private void ApriModaleDigitalHub()
        {
            AggiornaAnagraficaDigitalHubParamEntity param = new AggiornaAnagraficaDigitalHubParamEntity();
            param.IdAnagrafica = Entity.IdAnagrafica;
            param.TipoAnagrafica = Entity.TipologiaAnagrafica;

            AggiornaAnagraficaDigitalHubEntity result = ClientCommand.ShowModal<AggiornaAnagraficaDigitalHubEntity>("AggiornaAnagraficaDigitalHub", null, null, param, false);
            if (result != null && result.Success)
            {
                ClientCommand.ShowUserMessage(new TextItem("Aggiornamento Anagrafica eseguito con Successo"));
            }
            else
            {
                ClientCommand.ShowUserMessage(new TextItem("L'Aggiornamento dell'Anagrafica è stato annullato"));
            }

        }

        #endregion

        #region Margine Globale

        /// <summary>
        /// Opens the global margin registrations modal. The document id comes from the accounting
        /// entry when one is generated, otherwise from this document. The grid is editable only
        /// while editing. In that case the generated registrations are rebuilt from Articolo, Conto
        /// and Costo rows, and footer costs are appended.
        /// </summary>
        private void ApriRegistrazioniMargineGlobale()
        {
            RegistrazioniMargineGlobaleParamEntity param = new RegistrazioniMargineGlobaleParamEntity();
            param.GrigliaIsReadOnly = true;
            if (Entity.GeneraPrimaNota)
            {
                param.IdDoc = Entity.IdPrimaNota;
                param.TipoDocumento = TipologiaDocumento.DocumentoContabile;
            }
            else
            {
                param.IdDoc = Entity.IdDocumento;
                param.TipoDocumento = Entity.TipoDocumento;
            }
            if (Entity.EntityState == CardEntityState.Modified || Entity.EntityState == CardEntityState.Added)
            {
                param.GrigliaIsReadOnly = false;
            }
            // Progressive numbers start at 0 and are passed by ref, so footer cost entries
            // continue the count. With three eligible rows they take 0, 1 and 2, and the first
            // footer entry takes 3.
            int progressivoRigaPN = 0;
            if (Entity.EntityState == CardEntityState.Modified || Entity.EntityState == CardEntityState.Added)
            {
                param.RegistrazioniGenerate = new List<RigaRegistrazioneMargineGlobale>();
                foreach (RigaDocumentoAcquisto riga in Entity.GetRigheDocumento<RigaDocumentoAcquisto>().Where(a => a.TipoRiga == TipoRigaDocumento.Articolo || a.TipoRiga == TipoRigaDocumento.Conto || a.TipoRiga == TipoRigaDocumento.Costo))
                {
                    RigaRegistrazioneMargineGlobale regMarGlob = new RigaRegistrazioneMargineGlobale();
                    regMarGlob.Descrizione = riga.Descrizione;
                    regMarGlob.NumeroRiga = progressivoRigaPN;
                    regMarGlob.TotaleVB = riga.TotaleVB;
                    regMarGlob.Qta = riga.Quantita;

                    param.RegistrazioniGenerate.Add(regMarGlob);
                    progressivoRigaPN ++;
                }

                param.RegistrazioniGenerate = AggiuntaSpeseDiCoda(ref progressivoRigaPN, param.RegistrazioniGenerate);
            }
            param.TipoRegistroIva = TipoRegistro.Acquisti;
            param.Manuali = Entity.RegIvaMargineGlobaleManuali;
            param.RegistrazioniModificate = Entity.RegistrazioniModificate;
            param.DataCompetenzaIva = Entity.DataIva;
            param.AbilitaGestioneDateValidita = Entity.Impostazioni.AbilitaGestioneDateValidita;
            

            // A null result leaves the manual flag and modified registrations on the entity
            // unchanged.
            var res = ClientCommand.ShowModal<RegistrazioniMargineGlobaleEntity>("RegistrazioniMargineGlobale", null, null, param, false);
            if (res != null)
            {
                Entity.RegIvaMargineGlobaleManuali = res.Manuali;
                Entity.RegistrazioniModificate = res.RegistrazioniModificate;
            }
        }

        #endregion

        #region OnDataChanged_ReverseCharge

        /// <summary>
        /// Reverse charge locks the three Intrastat options and self-invoicing. When turned off it
        /// clears every row's flag, unlocks Intrastat unless self-invoicing is on, and unlocks
        /// self-invoicing only without Intrastat or deferred VAT. NoIntraBis and NoIntraQuater stay
        /// locked here until a reload or the Intrastat logic frees them.
        /// </summary>
        private void OnDataChanged_ReverseCharge()
        {
            this.ImpostaVisibilitaColonnaReverseCharge();

            if (Entity.ReverseCharge)
            {
                OpzioniIntrastat.ReadonlyValues.Add("Intrastat");
                OpzioniIntrastat.ReadonlyValues.Add("NoIntraBis");
                OpzioniIntrastat.ReadonlyValues.Add("NoIntraQuater");
                OpzioniContabili.ReadonlyValues.Add("GeneraAutofattura");

            }
            else
            {
                Entity.AzzeraFlagReverseChargeRighe();
                if (!Entity.GeneraAutofattura)
                {
                    OpzioniIntrastat.ReadonlyValues.Remove("Intrastat");
                }
                if (!Entity.Intrastat && !Entity.IvaEsigibilitaDifferita)
                {
                    OpzioniContabili.ReadonlyValues.Remove("GeneraAutofattura");
                }
            }
        }

        #endregion

        #region StatoDocumentoPA
        /// <summary>
        /// Abilita lo stato del documento alla PA solo quando c'è un documento elettronico
        /// </summary>
        private void AbilitaStatoDocumentoPA()
        {
            // A document with self-invoicing on always gets a locked field.
            if (Entity.GeneraAutofattura)
            {
                this.StatoDocumentoPA.IsReadOnly = true;
            }
            else
            {
                // Otherwise the field is editable only for PA document type "TD28". Any other
                // value, null included, locks it.
                this.StatoDocumentoPA.IsReadOnly = Entity.TipoDocumentoPA != "TD28";
            }
        }

        /// <summary>
        /// Forces DaGenerare under exactly the conditions that lock the field, so a locked field
        /// shows DaGenerare after this call. With "TD28" and no self-invoicing the user's value
        /// stays.
        /// </summary>
        private void SetStatoDocumentoPA()
        {
            if (Entity.GeneraAutofattura || Entity.TipoDocumentoPA != "TD28")
            {
                Entity.StatoDocumentoPA = StatoDocumentoPAEnum.DaGenerare;
            }
        }
        #endregion

        #region VisualizzaColonne
        /// <summary>
        /// The row reverse charge column is shown only when the document-level flag is on.
        /// </summary>
        private void ImpostaVisibilitaColonnaReverseCharge()
        {
            if (Entity.ReverseCharge)
                this.RigheDocumento.HiddenColumns.Remove("ReverseCharge");
            else
                this.RigheDocumento.HiddenColumns.Add("ReverseCharge");
        }
        #endregion

        #region NumerazioneSistemaEsterno
        /// <summary>
        /// Looks for another document with the same number, but only for manual numbering with
        /// counterparty, number and registration date all set. If any is missing, the flag stays
        /// false and a later change retries the check. A found duplicate asks Yes/No, and Yes sets
        /// CheckDocumentoDuplicato. Either answer marks the check as done.
        /// </summary>
        private void ControlloDocumentoDuplicato()
        {
            if (Entity.NumerazioneDocumentoEDI != null)
            {
                if (Entity.NumerazioneDocumentoEDI.NumerazioneManuale)
                {
                    if (this.Entity.IdAnagrafica != 0 && !String.IsNullOrWhiteSpace(this.Entity.NumeroDocumento) && !DBHelper.IsNullDate(Entity.DataRegistrazione))
                    {
                        DocumentoGenerico result;
                        // Accounting documents with a register and a saved accounting entry are
                        // matched by that entry and register. All others are matched by document
                        // type, id and family.
                        if (Entity.DocumentoContabile && Entity.TipoRegistro != TipoRegistro.Nessuno && Entity.IdPrimaNota != 0)
                        {
                            result = AlbeTorCommon.GetDuplicatoDocumento(this.mServerCommand.AlbeTor, Entity.TipoDocumentoEntitaCollegate, Entity.IdPrimaNota, Entity.IdAnagrafica, Entity.DataRegistrazione, Entity.TipoRegistro, Entity.CodiceNumerazione, Entity.NumeroDocumento);
                        }
                        else
                        {
                            result = AlbeTorCommon.GetDuplicatoDocumento(this.mServerCommand.AlbeTor, Entity.TipoDocumento, Entity.IdDocumento, Entity.TipoFamiglia, Entity.IdAnagrafica, Entity.DataDocumento, Entity.NumeroDocumento, Entity.CodiceNumerazione);
                        }

                        if (result.IsValid)
                        {
                            // Dates in the message are formatted with the current user's format
                            // settings.
                            FormatInfo data = CurrentUserContext.Data(UserContext.Current);
                            TextItem message = new TextItem("Esiste un altro Documento registrato in data {0} con il Numero Documento {1} e Data Documento {2}.\nSi desidera continuare?", -1, new string[] { result.DataRegistrazione.ToString(data), result.NumeroDocumento, result.DataDocumento.ToString(data) });

                            if (this.ClientCommand.ShowUserMessage(message, UserMessageButton.YesNo) == UserMessageResult.Yes)
                            {
                                Entity.CheckDocumentoDuplicato = true;
                            }
                        }
                        mControlloDocumentoDuplicatoEseguito = true;
                    }
                }
            }
            else
            {
                mControlloDocumentoDuplicatoEseguito = true;
            }
        }
        #endregion

        #region Azioni


        /// <summary>
        /// Warns that existing rows will be replaced when parcel data is opened for the first time
        /// on an edited document with rows. The VAT and account congruence check then fills the
        /// list, which OnBeforeAction returns to block the action.
        /// </summary>
        private MessageList VerificaApriDatiParcella()
        {
            MessageList messageList = new MessageList();

            if (Entity.GetDatiParcelle() == null && Entity.GetRigheDocumento().Count > 0 && Entity.EntityState != CardEntityState.None)
            {
                ClientCommand.ShowUserMessage(new TextItem("Le righe del documento inserite verranno sovrascritte dalle righe generate alla conferma dei dati parcella"));
            }

            Entity.VerificaCongruenzaIvaContiParcelle(messageList);

            return messageList;
        }

        /// <summary>
        /// Opens the parcel data modal, read-only when the card is not being edited. On confirm it
        /// stores the result, regenerates the rows from it, sets or zeroes the stamp duty fields,
        /// shows any row generation errors and recalculates totals. A null result changes nothing.
        /// </summary>
        private void ApriDatiParcella()
        {
            ParametriDatiParcelle parametri = Entity.GetParametriParcelle();

            DatiParcellaResult result = ClientCommand.ShowModal<DatiParcellaResult>("DefinizioneDatiParcella", null, null, parametri, Entity.EntityState == CardEntityState.None);
            if (result != null)
            {
                Entity.SetDatiParcelleResult(result);

                MessageList messageList = new MessageList();
                Entity.GeneraRigheDocumentoDaParcella(result.RigheAcquisto, messageList);

                mImportaArticoli = false;

                // A non-zero stamp amount turns stamp charging on with both the amount and its VB
                // value; zero turns it off and clears both.
                if (result.DatiParcella.Bolli != 0)
                {
                    Entity.CodaDocumento.AddebitaBolli = true;
                    Entity.CodaDocumento.SpeseBolli = result.DatiParcella.Bolli;
                    Entity.CodaDocumento.SpeseBolliVB = result.DatiParcella.BolliVB;
                }
                else
                {
                    Entity.CodaDocumento.AddebitaBolli = false;
                    Entity.CodaDocumento.SpeseBolli = 0;
                    Entity.CodaDocumento.SpeseBolliVB = 0;
                }

                if (messageList.Count > 0)
                {
                    ClientCommand.ShowUserMessage(new TextItem("Si sono verificati degli errori in fase di Generazione delle righe del compenso"), messageList);
                }

                this.CalcolaTotali(false);
            }
        }
        #endregion

        #region ImportazioneBarCode
        /// <summary>
        /// Packs the document context into a parameter bag for the barcode modal. Scanner mode lets
        /// the modal handle the rows without reading a result. File mode collects each returned
        /// row's import errors and shows them together.
        /// </summary>
        private void ImportaRigheDaBarCode(int idRiga, TipoImportazioneBarCode tipoImportazioneBarCode)
        {
            GenericParamEntity paramEntity = new GenericParamEntity();
            paramEntity.Parameters.Add(new DataParameter("TipoImportazioneBarCode", DataType.Int, tipoImportazioneBarCode));
            paramEntity.Parameters.Add(new DataParameter("IdRiga", DataType.Int, idRiga));

            paramEntity.Parameters.Add(new DataParameter("Deposito1", DataType.String, Entity.Deposito));
            paramEntity.Parameters.Add(new DataParameter("Causale1", DataType.String, Entity.CausaleMagazzino));
            // Missing causal data falls back to false for the deposit-to-deposit flag and
            // Segno.Nessuno for the available-quantity sign.
            paramEntity.Parameters.Add(new DataParameter("Causale1_MovimentoDaDepositoADeposito", DataType.Boolean, (Entity.CausaleMagazzinoEDI == null ? false : Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito)));
            paramEntity.Parameters.Add(new DataParameter("Causale1_FlagQtaDisponibile", DataType.Int, (Entity.CausaleMagazzinoEDI == null ? Segno.Nessuno : Entity.CausaleMagazzinoEDI.FlagQtaDisponibile)));

            // The second deposit comes from the document when set, otherwise from the first
            // causal's Deposito2.
            if (!String.IsNullOrWhiteSpace(Entity.Deposito2))
            {
                paramEntity.Parameters.Add(new DataParameter("Deposito2", DataType.String, Entity.Deposito2));
            }
            else
            {
                paramEntity.Parameters.Add(new DataParameter("Deposito2", DataType.String, Entity.CausaleMagazzinoEDI == null ? null : Entity.CausaleMagazzinoEDI.Deposito2));
            }
            // The second causal's data comes from the document only when both its code and its
            // resolved object exist. Otherwise it comes from the second causal nested in the
            // first.
            if (!String.IsNullOrWhiteSpace(Entity.CausaleMagazzino2) && Entity.CausaleMagazzino2EDI != null)
            {
                paramEntity.Parameters.Add(new DataParameter("Causale2", DataType.String, Entity.CausaleMagazzino2));
                paramEntity.Parameters.Add(new DataParameter("Causale2_MovimentoDaDepositoADeposito", DataType.Boolean, (Entity.CausaleMagazzino2EDI != null && Entity.CausaleMagazzino2EDI.MovimentoDaDepositoADeposito)));
                paramEntity.Parameters.Add(new DataParameter("Causale2_FlagQtaDisponibile", DataType.Int, (Entity.CausaleMagazzino2EDI == null ? Segno.Nessuno : Entity.CausaleMagazzino2EDI.FlagQtaDisponibile)));
            }
            else
            {
                paramEntity.Parameters.Add(new DataParameter("Causale2", DataType.String, Entity.CausaleMagazzinoEDI == null ? null : Entity.CausaleMagazzinoEDI.Causale2));
                paramEntity.Parameters.Add(new DataParameter("Causale2_MovimentoDaDepositoADeposito", DataType.Boolean, (Entity.CausaleMagazzinoEDI == null || Entity.CausaleMagazzinoEDI.CausaleMagazzino2 == null ? false : Entity.CausaleMagazzinoEDI.CausaleMagazzino2.MovimentoDaDepositoADeposito)));
                paramEntity.Parameters.Add(new DataParameter("Causale2_FlagQtaDisponibile", DataType.Int, (Entity.CausaleMagazzinoEDI == null || Entity.CausaleMagazzinoEDI.CausaleMagazzino2 == null ? Segno.Nessuno : Entity.CausaleMagazzinoEDI.CausaleMagazzino2.FlagQtaDisponibile)));
            }

            paramEntity.Parameters.Add(new DataParameter("TipoFamiglia", DataType.Int, Entity.TipoFamiglia));
            paramEntity.Parameters.Add(new DataParameter("TipoDocumento", DataType.Int, Entity.TipoDocumento));
            paramEntity.Parameters.Add(new DataParameter("TipoControparte", DataType.Int, Entity.TipologiaControparte));

            paramEntity.Parameters.Add(new DataParameter("DataRegistrazione", DataType.Date, Entity.DataRegistrazione));
            paramEntity.Parameters.Add(new DataParameter("DataDocumento", DataType.Date, Entity.DataDocumento));
            paramEntity.Parameters.Add(new DataParameter("IdAnagrafica", DataType.Int, Entity.IdAnagrafica));
            paramEntity.Parameters.Add(new DataParameter("NumeroSconti", DataType.Int, Entity.Impostazioni.NumeroSconti));
            paramEntity.Parameters.Add(new DataParameter("ValoreUnitarioIvato", DataType.Boolean, Entity.ValoreUnitarioIvato));
            paramEntity.Parameters.Add(new DataParameter("TipoAnagrafica", DataType.Int, Entity.TipologiaAnagrafica));
            paramEntity.Parameters.Add(new DataParameter("DataCompetenza", DataType.Date, Entity.DataCompetenza));
            paramEntity.Parameters.Add(new DataParameter("DataListinoDaDataConsegna", DataType.Date, Entity.ProprietaEDI.DataListinoDaDataConsegna));
            paramEntity.Parameters.Add(new DataParameter("Divisa", DataType.String, Entity.Divisa));
            paramEntity.Parameters.Add(new DataParameter("Commessa", DataType.String, Entity.Commessa));
            paramEntity.Parameters.Add(new DataParameter("Sottocommessa", DataType.String, Entity.Sottocommessa));
            paramEntity.Parameters.Add(new DataParameter("SoggettoDichiarazioneIntento", DataType.Boolean, Entity.SoggettoDichiarazioneIntento));
            paramEntity.Parameters.Add(new DataParameter("Proprieta", DataType.String, Entity.ProprietaEDI.CodiceProprieta));
            paramEntity.Parameters.Add(new DataParameter("GestisciDescrizioniAggiuntive", DataType.Boolean, Entity.ProprietaEDI.GestisciDescrizioniAggiuntive));
            paramEntity.Parameters.Add(new DataParameter("TipoGestioneDescrizioni", DataType.Int, Entity.ProprietaEDI.TipoGestioneDescrizioni));
            paramEntity.Parameters.Add(new DataParameter("EsplosioneAutomaticaRAEE", DataType.Boolean, Entity.ProprietaEDI.EsplosioneAutomaticaRAEE));
            paramEntity.Parameters.Add(new DataParameter("IdDichiarazione", DataType.Int, Entity.IdDichiarazione));

            if (tipoImportazioneBarCode == TipoImportazioneBarCode.Scanner)
            {
                ClientCommand.ShowModal("SelezioneSchemaImportazioneBarCode", null, Entity, paramEntity, false);
            }
            else
            {
                var barCodeRigaResult = ClientCommand.ShowModal<BarCodeRigaResult>("SelezioneSchemaImportazioneBarCodeDaFile", null, Entity, paramEntity, false);
                if (barCodeRigaResult != null)
                {
                    var messageList = new MessageList();

                    foreach (RigaDocumentoCommonResult rigaDocumentoResult in barCodeRigaResult.RigheDocumento)
                    {
                        if (rigaDocumentoResult.MessaggiErroreImportazione != null)
                        {
                            messageList.AddRange(rigaDocumentoResult.MessaggiErroreImportazione);
                        }
                    }

                    if (messageList.Count > 0)
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Si sono verificati degli errori in fase di importazione del file"), messageList);                            
                    }
                }
            }
        }
        #endregion

        #region Esplodi

        /// <summary>
        /// Explodes a bill of materials on the server. Valuation comes from the row's
        /// TipoValorizzazioneCosto on DGestionaleL documents, where the row must be a
        /// RigaDocumentoOrdineDiLavorazione for the cast, and is CostoStandard elsewhere. A null
        /// explosion does nothing. Otherwise the parent row is adjusted by distinta type and the
        /// component rows are imported with the matching import type.
        /// </summary>
        protected virtual void EsplosioneDistintaBaseSK(RigaDocumentoOperativo riga)
        {
            var itemCosto = (TipoValorizzazioneProdottoFinitoSemilavoratiReport)0;

            if (Entity.TipoDocumento == TipologiaDocumento.DGestionaleL)
            {
                itemCosto = (TipoValorizzazioneProdottoFinitoSemilavoratiReport)((RigaDocumentoOrdineDiLavorazione)riga).TipoValorizzazioneCosto;
            }
            else
            {
                itemCosto = (TipoValorizzazioneProdottoFinitoSemilavoratiReport.CostoStandard);
            }

            var esplosione = AlbeTorAcquisti.GetEsplosioneDistintaBase(mServerCommand.AlbeTor, Entity, riga, Entity.GeneraParametriEsplosioneDistinta(riga), itemCosto , Entity.CodiceProprieta);

            if (esplosione != null)
            {
                // A bundle row takes the finished-product value and the exploded quantity, stops
                // being a warehouse row, and the quantity handler is called with the old quantity
                // so totals follow.
                if (riga.TipoDistinta == TipoDistintaBase.BundleAListinoScontiConGestioneCompletezza)
                {
                    riga.ValoreUnitario = esplosione.ValoreProdottoFinito;

                    var quantitaOriginaria = riga.Quantita;

                    riga.Quantita = esplosione.Quantita;
                    riga.IsRigaDiMagazzino = false;
                    riga.ValoreUnitario = esplosione.ValoreProdottoFinito;

                    OnDataSlaveChanged_Qta(riga, quantitaOriginaria);
                    
                }
                // A semi-finished standard row keeps its quantity and only takes the
                // finished-product value; the quantity handler still runs to refresh totals.
                if (riga.TipoDistinta == TipoDistintaBase.StandardASemilavorato)
                {
                    var quantitaOriginaria = riga.Quantita;

                    riga.ValoreUnitario = esplosione.ValoreProdottoFinito;

                    OnDataSlaveChanged_Qta(riga, quantitaOriginaria);
                }


                if (esplosione.TrasformaArticoloInNota && !String.IsNullOrWhiteSpace(riga.Articolo))
                {
                    Entity.TrasformaArticoloInNota(riga);
                }

                // Distinta types not listed keep TipoImportazione.Nessuna.
                TipoImportazione tipoImportazione = TipoImportazione.Nessuna;
                switch (riga.TipoDistinta)
                {
                    case TipoDistintaBase.StandardASemilavorato:                        
                        tipoImportazione = TipoImportazione.EsplosioneDistintaBase;
                        break;
                    case TipoDistintaBase.PersonalizzabileAKit:                        
                        tipoImportazione = TipoImportazione.EsplosioneKit;
                        break;
                    case TipoDistintaBase.BundleAListinoScontiConGestioneCompletezza:                        
                        tipoImportazione = TipoImportazione.EsplosioneBundle;
                        break;
                }

                this.ImportaRigheDaFileAsync(esplosione.RigheDocumentoResult.Cast<RigaDocumentoOperativoResult>().ToList(), tipoImportazione);
            }
        }

        /// <summary>
        /// Creates fresh explosion parameters, and for DGestionaleL sets the analytic generation
        /// type, before the base prepares the explosion. The modal is then shown. On confirm the
        /// row takes unit, quantity and conversion factor, and its components are imported.
        /// </summary>
        protected override void EsplosioneDistintaBase(RigaDocumentoOperativo riga)
        {
            mParametriDistinta = new EsplosioneDistintaBaseParamEntity();

            if (Entity.TipoDocumento == TipologiaDocumento.DGestionaleL)
            {
                mParametriDistinta.TipoGenerazioneAnalitica = Entity.TipoGenerazioneMovimentoAna;
            }

            base.EsplosioneDistintaBase(riga);

            EsplosioneDistintaBaseResultAcquisto result = this.EsplosioneDistintaBaseShow();

            if (result != null)
            {
                var quantitaOriginaria = riga.Quantita;
                riga.UnitaMisura = result.UnitaMisura;
                riga.Quantita = result.Quantita;
                riga.FattoreConversione = result.FattoreConversione;
                // Base quantity is quantity times conversion factor: 3 boxes with factor 12 give
                // 36.
                riga.QuantitaBase = result.Quantita * result.FattoreConversione;

                // Extra row fields are copied only for DGestionaleL; for other types the hook sets
                // none.
                if (Entity.TipoDocumento == TipologiaDocumento.DGestionaleL)
                {
                    this.ImpostaCampiDistintaBase(result, riga);
                }

                this.OnDataSlaveChanged_Qta(riga, quantitaOriginaria);

                if (result.TrasformaArticoloInNota && !String.IsNullOrWhiteSpace(riga.Articolo))
                {
                    Entity.TrasformaArticoloInNota(riga);
                }


                this.ImportaRigheDaFileAsync(result.RigheDocumentoAcquistoResult.Cast<RigaDocumentoOperativoResult>().ToList(), TipoImportazione.EsplosioneDistintaBase);
            }
        }

        /// <summary>
        /// Sets the row fields a document type takes from the bill-of-materials explosion, after unit,
        /// quantity and factor are set. The purchase document takes none; the subcontracting order
        /// takes its valuation type.
        /// </summary>
        protected virtual void ImpostaCampiDistintaBase(EsplosioneDistintaBaseResult result, RigaDocumentoOperativo riga)
        {
        }

        /// <summary>
        /// Shows the explosion modal over mEsplosioneDistintaBase, read-only when the card is not
        /// being edited. Callers treat a null result as no change.
        /// </summary>
        protected virtual EsplosioneDistintaBaseResultAcquisto EsplosioneDistintaBaseShow()
        {
            return ClientCommand.ShowModal<EsplosioneDistintaBaseResultAcquisto>("EsplosioneDistintaBaseOperativi", mEsplosioneDistintaBase, Entity.EntityState == CardEntityState.None);
        }

        /// <summary>
        /// Kit explosion changes only the quantity and the warehouse flag of the parent row before
        /// importing components. Unlike the bundle, it neither takes a value nor converts the
        /// article into a note.
        /// </summary>
        protected override void EsplosioneDistintaBaseKit(RigaDocumentoOperativo riga)
        {
            mParametriDistinta = new EsplosioneDistintaBaseParamEntity();

            base.EsplosioneDistintaBaseKit(riga);

            EsplosioneDistintaBaseResultAcquisto result = ClientCommand.ShowModal<EsplosioneDistintaBaseResultAcquisto>("EsplosioneDistintaBaseKit", mEsplosioneDistintaBase, Entity.EntityState == CardEntityState.None);

            if (result != null)
            {
                var quantitaOriginaria = riga.Quantita;
                riga.Quantita = result.Quantita;
                riga.IsRigaDiMagazzino = false;

                this.OnDataSlaveChanged_Qta(riga, quantitaOriginaria);

                this.ImportaRigheDaFileAsync(result.RigheDocumentoAcquistoResult.Cast<RigaDocumentoOperativoResult>().ToList(), TipoImportazione.EsplosioneKit);
            }
        }
        
        /// <summary>
        /// Bundle explosion sets quantity, clears the warehouse flag and takes the finished-product
        /// value before the quantity handler runs. The parent may become a note, and the components
        /// are then imported.
        /// </summary>
        protected override void EsplosioneDistintaBaseBundle(RigaDocumentoOperativo riga)
        {
            mParametriDistinta = new EsplosioneDistintaBaseParamEntity();

            base.EsplosioneDistintaBaseBundle(riga);

            EsplosioneDistintaBaseResultAcquisto result = ClientCommand.ShowModal<EsplosioneDistintaBaseResultAcquisto>("EsplosioneDistintaBaseBundle", mEsplosioneDistintaBase, Entity.EntityState == CardEntityState.None);

            if (result != null)
            {
                var quantitaOriginaria = riga.Quantita;
                riga.Quantita = result.Quantita;
                riga.IsRigaDiMagazzino = false;

                riga.ValoreUnitario = result.ValoreProdottoFinito;

                this.OnDataSlaveChanged_Qta(riga, quantitaOriginaria);

                if (result.TrasformaArticoloInNota && !String.IsNullOrWhiteSpace(riga.Articolo))
                {
                    Entity.TrasformaArticoloInNota(riga);
                }

                this.ImportaRigheDaFileAsync(result.RigheDocumentoAcquistoResult.Cast<RigaDocumentoOperativoResult>().ToList(), TipoImportazione.EsplosioneBundle);
            }
        }
        #endregion

        /// <summary>
        /// Applies an e-invoice document passed through ClientParam inside RunWithoutNotification
        /// and then shows its warning messages. With no such parameter nothing happens.
        /// </summary>
        private void CreaDocumentodaCruscotto()
        {
            Entity.DocumentoFatturazioneElettronica = ClientParam as DocumentoFatturazioneElettronica;

            if (Entity.DocumentoFatturazioneElettronica != null)
            {
                this.RunWithoutNotification(() =>
                {
                    Entity.SetDocumentoFatturazioneElettronica(Entity.DocumentoFatturazioneElettronica);
                    ClientCommand.ShowUserMessage(new TextItem("Attenzione"), Entity.DocumentoFatturazioneElettronica.MessaggiAvviso);
                });
            }
        }

        #region Associazione Componenti

        /// <summary>
        /// Lets the user link component rows to the current subcontracting row. Rows already linked
        /// to it are offered as selected and free rows as unselected; ParzialeTerzista rows and
        /// rows linked elsewhere are not offered. On confirm, previous links are cleared and each
        /// returned row is linked.
        /// </summary>
        private void VisualizzaAssociazioneElementi()
        {
            RigaDocumentoAcquisto rigaCorrente = RigheDocumento.CurrentItem as RigaDocumentoAcquisto;

            AssociazioneElementiEntity param = mServerCommand.GetEntity<AssociazioneElementiEntity>("AssociazioneElementiCommon");

            var componenti = Entity.GetRigheDocumento<RigaDocumentoAcquisto>().Where(a => a.TipoRiga != TipoRigaDocumento.ParzialeTerzista && a.RigaCollegata == rigaCorrente.IdRiga);
            var componentiNonSelezionati = Entity.GetRigheDocumento<RigaDocumentoAcquisto>().Where(a => a.TipoRiga != TipoRigaDocumento.ParzialeTerzista && a.RigaCollegata == 0);

            ObservableList<RigaAssociazioneElementi> elementi = new ObservableList<RigaAssociazioneElementi>();

            foreach (RigaDocumentoAcquisto componente in componenti)
            {
                RigaAssociazioneElementi elemento = new RigaAssociazioneElementi();

                elemento.IdRigaDocumento = componente.IdRiga;
                elemento.IsSelected = TempTableColumnIsSelected.Selected;
                elemento.TipoElemento = componente.TipoRiga;
                elemento.CodiceElemento = componente.Articolo;
                elemento.UnitaMisura = componente.UnitaMisura;
                elemento.Quantita = componente.Quantita;
                elemento.Descrizione = componente.Descrizione;

                elementi.Add(elemento);
            }

            foreach (RigaDocumentoAcquisto componente in componentiNonSelezionati)
            {
                RigaAssociazioneElementi elemento = new RigaAssociazioneElementi();

                elemento.IdRigaDocumento = componente.IdRiga;
                elemento.IsSelected = TempTableColumnIsSelected.Unselected;
                elemento.TipoElemento = componente.TipoRiga;
                elemento.CodiceElemento = componente.Articolo;
                elemento.UnitaMisura = componente.UnitaMisura;
                elemento.Quantita = componente.Quantita;
                elemento.Descrizione = componente.Descrizione;

                elementi.Add(elemento);
            }

            param.ProdottoFinito = rigaCorrente.Articolo;

            param.RigheAssociazioneElementi = elementi;

            List<RigaAssociazioneElementi> result = ClientCommand.ShowModal<List<RigaAssociazioneElementi>>("AssociazioneElementiCommon", param, Entity.EntityState == CardEntityState.None);

            if (result != null)
            {
                foreach (RigaDocumentoAcquisto componente in componenti)
                {
                    componente.RigaCollegata = 0;
                }

                foreach (RigaAssociazioneElementi riga in result)
                {
                    // FirstOrDefault is dereferenced, so every returned IdRigaDocumento must match
                    // a row of this document.
                    Entity.GetRigheDocumento<RigaDocumentoAcquisto>().Where(a => a.IdRiga == riga.IdRigaDocumento).FirstOrDefault().RigaCollegata = rigaCorrente.IdRiga;
                }
            }
        }

        #endregion

        /// <summary>
        /// Imposta la visibilità della colonna azioni per il dettaglio cespiti
        /// </summary>
        protected virtual void ImpostaVisibilitaColonneCespiti()
        {
            // The asset detail action column is shown only with the Acquisti license and at least
            // one Cespite row; in every other case it is hidden.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Acquisti))
            {
                if (Entity.GetRigheDocumento().Count > 0)
                {
                    if (Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.TipoRiga == TipoRigaDocumento.Cespite).Count() > 0)
                    {
                        RigheDocumento.HiddenColumns.Remove("Action_CMDettaglioCespiti");
                        return;
                    }
                }
                RigheDocumento.HiddenColumns.Add("Action_CMDettaglioCespiti");
            }
            else
            {

                RigheDocumento.HiddenColumns.Add("Action_CMDettaglioCespiti");
            }
        }        

        protected override void ImpostaAbilitazioneCondizionePagamento()
		{
			// With automatic closing of due dates and no manual due dates, payment terms stay
			// editable unless the register is Corrispettivi with a causal whose counterparty type
			// is Nessuna. The causal is read only for Corrispettivi, thanks to short-circuit
			// evaluation.
			if (Entity.Impostazioni.ChiusuraAutomaticaScadenze && Entity.ScadenzeManuali == false)
			{
				if (Entity.TipoRegistro != TipoRegistro.Corrispettivi || Entity.ProprietaEDI.CausaleContabileEDI.TipoAnagrafica != TipoAnagraficaOperativa.Nessuna)
				{
                    CodPagamento.IsReadOnly = false;
                    return;
                }
			}

			// For a document that was split payment, payment terms are locked when linked closures
			// exist or due dates are manual; otherwise the base decides.
			if (Entity.OldIsSplitPayment)
			{
				CodPagamento.IsReadOnly = UtilityScadenze.ChiusureCollegate(Entity.ScadenzeApertura, Entity.ScadenzeChiusura, Entity.TotaleImposta, Entity.TotaleImpostaVB) || Entity.ScadenzeManuali;
			}
			else
			{
				base.ImpostaAbilitazioneCondizionePagamento();
			}
		}

		/// <summary>
		/// A document already closed as VAT-posted or scheduled always locks the counterparty.
		/// Otherwise the same automatic-closing rule as for payment terms unlocks it, and any other
		/// case goes to the base.
		/// </summary>
		protected override void ImpostaAbilitazioneControparte()
		{
			if (Entity.StatoChiusura == StatoChiusuraDocumento.Ivato || Entity.StatoChiusura == StatoChiusuraDocumento.Scadenziato)
			{
				IdAnagrafica.IsReadOnly = true;
			}
			else
			{
				if (Entity.Impostazioni.ChiusuraAutomaticaScadenze && Entity.ScadenzeManuali == false)
				{
					if (Entity.TipoRegistro != TipoRegistro.Corrispettivi || Entity.ProprietaEDI.CausaleContabileEDI.TipoAnagrafica != TipoAnagraficaOperativa.Nessuna)
					{
                        IdAnagrafica.IsReadOnly = false;
                    }
					else
					{
						base.ImpostaAbilitazioneControparte();
					}
				}
				else
				{
					base.ImpostaAbilitazioneControparte();
				}
			}

		}

        /// <summary>
        /// Returns the empty row that SvuotaRigaDocumento copies from; this class returns null.
        /// </summary>
        protected virtual RigaDocumentoAcquisto CreateRiga()
        {
            return null;
        }

        /// <summary>
        /// Resets riga from the row CreateRiga returns, leaving out the listed fields, so the row
        /// keeps its document, id, number, type and state.
        /// </summary>
        protected override void SvuotaRigaDocumento(RigaDocumentoOperativo riga)
        {
            RigaDocumentoAcquisto rigaVuota = this.CreateRiga();

            List<string> campiEsclusi = new List<string>
            {
                "IdDocumento",
                "IdRiga",
                "NumeroRiga",
                "TipoRiga",
                "State"
            };

            EntityMapper.Copy(rigaVuota, riga, campiEsclusi);
        }

        /// <summary>
        /// Reloads the row's data from the server after an article change. Iva is blanked before
        /// the lookup, and existing WEEE rows of a WEEE-subject row are removed before the result
        /// is applied without notifications. The number updated by ref is not used after the call.
        /// </summary>
        protected override void OnDataSlaveChanged_Articolo(RigaDocumentoOperativo riga)
        {
            riga.Iva = string.Empty;

            var rigaDocumentoResult = AlbeTorAcquisti.GetRigaDocumentoAcquistoResult(this.mServerCommand.AlbeTor, riga, Entity, false);

            if (riga.SoggettoRAEE)
            {
                Entity.EliminaRigheContributiRaee(riga);
            }

            var nrRiga = riga.NumeroRiga;
            this.RunWithoutNotification(() => Entity.SetRigaDocumento(riga, rigaDocumentoResult, ref nrRiga));

            this.OnDataSlaveChanged_Articolo_Comune(riga, rigaDocumentoResult);
        }

        /// <summary>
        /// Applies a price-history pick through the same server lookup, with its price block
        /// flagged invalid. Unlike the article change, this is not wrapped in
        /// RunWithoutNotification and removes no WEEE rows.
        /// </summary>
        protected override void InserimentoRigaStoricoPrezzi(RigaDocumentoOperativo riga)
        {
            RigaDocumentoAcquistoResult rigaResult = AlbeTorAcquisti.GetRigaDocumentoAcquistoResult(mServerCommand.AlbeTor , riga, Entity, false);
            rigaResult.PrezziProdotto.IsValid = false;
            int nrRiga = riga.NumeroRiga;
            Entity.SetRigaDocumento(riga, rigaResult, ref nrRiga);
            
            OnDataSlaveChanged_Articolo_Comune(riga, rigaResult);
        }

        /// <summary>
        /// Re-evaluates the asset detail column after every article assignment from either path
        /// above.
        /// </summary>
        protected override void OnDataSlaveChanged_Articolo_Comune(RigaDocumentoOperativo riga, RigaDocumentoOperativoResult rigaDocumentoResult)
        {
            base.OnDataSlaveChanged_Articolo_Comune(riga, rigaDocumentoResult);

            this.ImpostaVisibilitaColonneCespiti();
        }

        /// <summary>
        /// The base fills mSelezioneSchemaImportazioneFileEntity. Rows are parsed on the server and
        /// imported only when both a schema and file text are present; otherwise article import is
        /// marked off.
        /// </summary>
        protected override void ImportaRigheDaFile(int idRiga, bool daCopiaRighe)
        {
            base.ImportaRigheDaFile(idRiga, daCopiaRighe);

            if (this.mSelezioneSchemaImportazioneFileEntity != null)
            {
                if (!String.IsNullOrWhiteSpace(this.mSelezioneSchemaImportazioneFileEntity.SchemaImportazione) && !String.IsNullOrWhiteSpace(this.mSelezioneSchemaImportazioneFileEntity.TestoFile))
                {
                    List<RigaDocumentoOperativoResult> result = AlbeTorAcquisti.GetRigaDocumentoAcquistoResultArray(mServerCommand.AlbeTor, Entity, idRiga, this.mSelezioneSchemaImportazioneFileEntity.SchemaImportazione, this.mSelezioneSchemaImportazioneFileEntity.TestoFile);

                    this.ImportaRigheDaFileAsync(result , TipoImportazione.Normale);
                }
                else
                {
                    mImportaArticoli = false;
                }
            }
            else
            {
                mImportaArticoli = false;
            }
        }

        protected override void ImportaRigheCopiaIncolla(int idRiga, string testoFile)
        {
            base.ImportaRigheCopiaIncolla(idRiga, testoFile); 

            // Pasted text uses the fixed "CicloPasCopiaInc" schema and the CopiaIncolla import
            // type.
            var result = AlbeTorAcquisti.GetRigaDocumentoAcquistoResultArray(mServerCommand.AlbeTor, Entity, idRiga, "CicloPasCopiaInc", testoFile, false, TipoImportazione.CopiaIncolla);

            result.ForEach(a => a.PrezziProdotto.ScontoAValore = a.PrezziProdotto.ImportoSconto);       //Questo passaggio è stato fatto perchè se rimane come sconto non fa il dispari
            this.ImportaRigheDaFileAsync(result, TipoImportazione.CopiaIncolla);
        }

        protected override void RicalcolaDefaultRigheDocumento()
        {
            // Recomputes row defaults from a text built out of the current rows, with row id 0 and
            // no schema, then hands the result to the asynchronous recalculation.
            var result = AlbeTorAcquisti.GetRigaDocumentoAcquistoResultArray(mServerCommand.AlbeTor, Entity, 0, string.Empty, ComponiFileRigheRicalcolo(), true);

            RicalcolaDefaultRigheDocumentoAsync(result);
        }

        /// <summary>
        /// Each of these row handlers runs the base first and then recalculates totals without the
        /// flag passed here.
        /// </summary>
        protected override void OnDataSlaveChanged_Qta(RigaDocumentoOperativo riga, decimal oldValue)
        {
            base.OnDataSlaveChanged_Qta(riga, oldValue);

            this.CalcolaTotali(false);
        }

        protected override Listini.Listino OnDataSlaveChanged_Listino(RigaDocumentoOperativo riga)
        {
            Listino result = base.OnDataSlaveChanged_Listino(riga);

            this.CalcolaTotali(false);

            return result;
        }

        protected override void OnDataSlaveChanged_PrezziSconti(RigaDocumentoOperativo riga)
        {
            base.OnDataSlaveChanged_PrezziSconti(riga);
            this.CalcolaTotali(false);
        }

        /// <summary>
        /// Refreshes the row from the server after a description change, without the base handler.
        /// The lookup is told the row was already altered when it has an account or a VAT code. For
        /// example, an account with no VAT gives true, while both blank gives false.
        /// </summary>
        protected override void OnDataSlaveChanged_Descrizione(DataSlaveChangedEventArgs e)
        {
            RigaDocumentoOperativo riga = (RigaDocumentoOperativo)e.CurrentItem;
            bool alterationAnagrafica = !(String.IsNullOrWhiteSpace(riga.ContoContabile) && String.IsNullOrWhiteSpace(riga.Iva));
            var rigaDocumentoResult = AlbeTorAcquisti.GetRigaDocumentoAcquistoResult(this.mServerCommand.AlbeTor, riga, Entity, alterationAnagrafica);
            Entity.SetRigaDocumento(riga, rigaDocumentoResult);
        }

        /// <summary>
        /// Only purchase-cycle documents are handled; for any other family the base is not called
        /// either. A registration date rejected by the asset check is put back from e.OldValue,
        /// which must be a boxed DateTime.
        /// </summary>
        protected override void OnDataChanged_DataRegistrazione(DataChangedEventArgs e)
        {
            if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
            {
                if (ControllaDataAcquisizioneCespite(e))
                {
                    base.OnDataChanged_DataRegistrazione(e);
                }
                else
                {
                    Entity.DataRegistrazione = (DateTime)e.OldValue;
                }
            }
        }
		

		

		#region ControlloDataAcquisizioneCespite
		/// <summary>
		/// With asset rows present, loads the financial year of the new registration date into the
		/// settings, which is kept even when the check passes. It then rejects the change if that
		/// year's depreciation is already final.
		/// </summary>
		private bool ControllaDataAcquisizioneCespite(DataChangedEventArgs e)
        {
            if (Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.TipoRiga == TipoRigaDocumento.Cespite).Count() > 0)
            {
                Esercizio esercizio = AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataRegistrazione);
                Entity.Impostazioni.SetEsercizio(esercizio);
                if (Entity.Impostazioni.AmmortamentoEffettuato)
                {
                    MessageList messageList = new MessageList();
                    messageList.Add(new MessageItem("Quote ammortamento dell'esercizio rilevate già in maniera definitiva. Impossibile modificare la data di acquisizione del cespite."));
                    ClientCommand.ShowUserMessage(new TextItem("Errore"), messageList);
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region OnDataChanged_DataDocumento
        protected override void OnDataChanged_DataDocumento()
        {
            // Cleared before the base runs, so each document date change starts with the flag
            // false.
            this.mNonChiedereAggiornamentoDataDocumento = false;
            base.OnDataChanged_DataDocumento();
        }
        #endregion
        #region DettaglioCespiti
        /// <summary>
        /// Opens the asset data modal for one row, read-only when the card is not being edited or
        /// depreciation is final. On confirm it copies the asset fields back to the row and the
        /// causal to the document.
        /// </summary>
        protected virtual void VisualizzaDettaglioCespiti(RigaDocumentoAcquisto riga)
        {
            var param = new DatiCespitiParamEntity();
            param.AnagraficaCespite = riga.Articolo;
            param.Descrizione = riga.Descrizione;
            param.Categoria = riga.CategoriaCespite;
            param.Classe = riga.ClasseCespite;
            param.Sottoclasse = riga.SottoClasseCespite;
            param.CodiceCespite = riga.CodiceCespite;
            if (Entity.GeneraPrimaNota)
            {
                param.IdDoc = Entity.IdPrimaNota;
            }
            else
            {
                param.IdDoc = Entity.IdDocumento;
            }
            param.CostoStorico = riga.CostoStoricoVB;
            param.PercentualeCivilistica = riga.PercentualeCivilisticaCespite;
            param.PercentualeFiscale = riga.PercentualeFiscaleCespite;
            param.PercentualeDeducibile = riga.PercentualeDeducibileCespite;
            // Quantity is cast from decimal to Int32, which truncates toward zero: 2.7 becomes 2.
            param.QuantitaAcquisto = (Int32)riga.Quantita;
            param.AbilitaAmmortamentoCivilistico = riga.AbilitaAmmCivilistico;
            param.ManutenzioneOrdinaria = riga.ManutenzioneOrdinaria;
            param.DataInizioVitaUtile = riga.DataInizioVitaUtileCespite;
            param.DataFineVitaUtile = riga.DataFineVitaUtileCespite;
            param.DurataVitaUtile = riga.DurataVitaUtileCespite;

            // The acquisition date follows the setting: the document date, or the registration
            // date otherwise.
            param.DataAcquisizione = Entity.Impostazioni.DataAcquisizioneCespiteDaDocumento? Entity.DataDocumento: Entity.DataRegistrazione;
                        
            //Vincolo da utilizzare in visualizzazione
            param.DatiAnagraficiNonModificabili = true;
            param.DurataConcessione = riga.DurataConcessione;
            param.ContributoConcedente = riga.ContributoConcedente;
            param.TipoAmmortamento = riga.TipoAmmortamento;
            param.AmmortamentoEffettuato = Entity.Impostazioni.AmmortamentoEffettuato;
            param.CentroDiCosto = riga.CentroDiCosto;
            param.Sottocentro = riga.Sottocentro;
            param.EntityStateDocChiamante = Entity.EntityState;

            // An asset causal already on the document is passed as is; without one, the accounting
            // property is passed instead.
            if (Entity.CausaleDatiCespiti != null)
            {
                param.CausaleCespite = Entity.CausaleDatiCespiti;
            }
            else
            {
                param.Proprieta = Entity.ProprietaEDI.ProprietaPN;
            }


            DatiCespitiEntity modalResult = ClientCommand.ShowModal<DatiCespitiEntity>("DatiCespiti", null, null, param, Entity.EntityState == CardEntityState.None || Entity.Impostazioni.AmmortamentoEffettuato);
            if (modalResult != null)
            {
                riga.CategoriaCespite = modalResult.Categoria;
                riga.ClasseCespite = modalResult.Classe;
                riga.SottoClasseCespite = modalResult.Sottoclasse;
                riga.CodiceCespite = modalResult.CodiceCespite;
                riga.PercentualeFiscaleCespite = modalResult.PercentualeFiscale;
                riga.AbilitaAmmCivilistico = modalResult.AbilitaAmmortamentoCivilistico;
                riga.PercentualeCivilisticaCespite = modalResult.PercentualeCivilistica;
                riga.DataInizioVitaUtileCespite = modalResult.DataInizioVitaUtile;
                riga.DataFineVitaUtileCespite = modalResult.DataFineVitaUtile;
                riga.DurataVitaUtileCespite = modalResult.DurataVitaUtile;
                riga.PercentualeDeducibileCespite = modalResult.PercentualeDeducibile;
                riga.ManutenzioneOrdinaria = modalResult.ManutenzioneOrdinaria;
                riga.CostoStoricoVB = modalResult.CostoStorico;
                // CostoStorico is derived from the VB cost returned by the modal through the
                // document's exchange rate.
                riga.CostoStorico = Entity.CambioDocumentoEDI.Controvalore(modalResult.CostoStorico);
                riga.DurataConcessione = modalResult.DurataConcessione;
                riga.ContributoConcedente = modalResult.ContributoConcedente;
                riga.TipoAmmortamento = modalResult.TipoAmmortamento;
                riga.CentroDiCosto = modalResult.CentroDiCosto;
                riga.Sottocentro = modalResult.Sottocentro;
                Entity.CausaleDatiCespiti = modalResult.CausaleCespite;
                riga.CodiceCespite = modalResult.CodiceCespite;
            }
        }
        #endregion

        /// <summary>
        /// Re-reads numbering after a protocol change. Without a VAT section it returns at once. An
        /// invalid result shows a warning but is still applied, and Partita is reset to "Da
        /// Assegnare" in both cases.
        /// </summary>
        protected void RefreshNumerazioni()
        {
            if (String.IsNullOrWhiteSpace(Entity.SezionaleIva))
            {
                return;
            }
            
            NumerazioneDocumento refreshResult = AlbeTorCommon.GetNumerazioneDocumento(mServerCommand.AlbeTor, Entity.TipoDocumento, Entity.DataRegistrazione, Entity.TipoFamiglia, Entity.TipoRegistro, Entity.SezionaleIva, Entity.NumeroDocumento, Entity.Protocollo, !Entity.NumerazioneDaAssegnare);

            if (!refreshResult.IsValid)
            {
                var messageList = new MessageList();
                messageList.Add(new MessageItem("Sezionale non presente", -1, "SezionaleIva"));
                this.ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), messageList);
            }
            Entity.Partita = "Da Assegnare";
            Entity.SetNumerazioneDocumento(refreshResult, false, false);
        }

        /// <summary>
        /// Loads the multiple-insert entity from the server, attaches the row parameters and shows
        /// the modal. The confirmed rows are returned as the operative result type, or null when
        /// nothing comes back.
        /// </summary>
        protected override List<RigaDocumentoOperativoResult> ShowInserimentoMultiploProdotti(RigaDocumentoOperativo riga, InserimentoMultiploProdottiParamEntity paramEntity)
        {

            var result = mServerCommand.GetEntity<InserimentoMultiploProdottiEntity>("InserimentoMultiploProdottiAcquisti", paramEntity);
            result.ParametriResultRigaDocumento = this.GeneraParametriRigaDocumentoResult(riga);
            
            List<RigaDocumentoAcquistoResult> modalResult = ClientCommand.ShowModal<List<RigaDocumentoAcquistoResult>>("InserimentoMultiploProdottiAcquisti", result);

            if (modalResult != null)
            {
                return modalResult.Cast<RigaDocumentoOperativoResult>().ToList();
            }
            return null;
        }

        protected override RigaDocumentoBaseParamEntity GeneraParametriRigaDocumentoResult(RigaDocumentoOperativo riga)
        {
            return Entity.GeneraParametriRigaAcquistoResultList(riga);
        }

        /// <summary>
        /// Mass deposit change for one row. For an operative deposit, rows with a test class take
        /// it only as DepositoDefault; other rows take it as Deposito1 and run the deposit change
        /// handler. For a non-operative deposit only rows with a test class take it as Deposito1,
        /// and other rows are left unchanged.
        /// </summary>
        protected override void EseguiModificaDeposito1(RigaDocumentoOperativo riga, ModificaMassivaRigheDocumentoEntity resultModificaMassiva, MessageList messageItems, Deposito deposito)
        {
            string depositoPrecedente = riga.Deposito1;

            if (deposito.TipologiaDepositoQualita == TipoDepositoQualita.Operativo)
            {
                if (riga.IdClasseCollaudo != 0)
                {
                    ((RigaDocumentoAcquisto)riga).DepositoDefault = resultModificaMassiva.Deposito1;
                    return;
                }
                else
                {
                    riga.Deposito1 = resultModificaMassiva.Deposito1;
                    base.OnDataSlaveChanged_Deposito1(depositoPrecedente, messageItems, riga, deposito);
                }
            }
            else
            {
                if (riga.IdClasseCollaudo != 0)
                {
                    riga.Deposito1 = resultModificaMassiva.Deposito1;
                    base.OnDataSlaveChanged_Deposito1(depositoPrecedente, messageItems, riga, deposito);
                }
            }
        }
        #endregion
    }
}
