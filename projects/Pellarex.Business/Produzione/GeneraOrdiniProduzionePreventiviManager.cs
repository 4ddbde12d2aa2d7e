/*
 * Runs a multi-step wizard that selects quotes by a set of filters and produces documents from
 * them, moving through the states Filtri, Selezione, ListaControllo and Esito. OnInit sets up the
 * lookup views and browser filters, and OnDataLoaded fills in the filters from any opening
 * parameters. OnBeforeAction asks the user to confirm before a new run replaces an earlier
 * selection or runs with no filters. OnDataChanged keeps the numbering, registration and
 * sub-project controls consistent with each other. After the Esito phase, the list of generated
 * ids is deserialized, and picking a row in the positive result opens that order's card.
 */
using System;
using System.Collections.Generic;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Produzione
{
    public class GeneraOrdiniProduzionePreventiviManager : UIManagerBase
    {
        #region variabili

        /// <summary>
        /// Holds the sales document properties most recently loaded by GetNumerazioneDaProprieta,
        /// which overwrites it on every call.
        /// </summary>
        protected ProprietaDocumentoVendita mProprietaDocumento;
        /// <summary>
        /// Created in OnInit; its AlbeTor is passed to the project and document property lookups,
        /// so it must exist before the Commessa property changes.
        /// </summary>
        protected WizardCommand mServerCommand;
        protected bool mLeggiDatiModificabili;
        public ControlDescriptor NumeraDocumento { get; protected set; }
        public ControlDescriptor RegistraDocumento { get; protected set; }
        public OperationResultControlDescriptor Esito { get; protected set; }
        public OperationResultControlDescriptor ListaControlloResult { get; protected set; }
        public CodeControlDescriptor SottoCommessa { get; protected set; }
        public CodeControlDescriptor ClassePreventivo { get; protected set; }
        public CodeControlDescriptor ArticoloDa { get; protected set; }
        public CodeControlDescriptor ArticoloA { get; protected set; }
        public CodeControlDescriptor Cliente { get; protected set; }
        public CodeControlDescriptor CategoriaCliente { get; protected set; }

        #endregion

        /// <summary>
        /// Typed view of the base entity; the as cast yields null if mEntity has any other type.
        /// </summary>
        public GeneraOrdiniProduzionePreventiviEntity Entity => mEntity as GeneraOrdiniProduzionePreventiviEntity;

        public override void OnInit()
        {
            base.OnInit();

            // The command is created first because later lookups made through its AlbeTor depend
            // on it.
            mServerCommand = CreateCommand<WizardCommand>();

            // Both ends of the article range use the same view and the same filter, so either
            // bound can only be picked from the same set of articles.
            ArticoloDa.ViewName = "AnagraficaSemilavorati1";
            ArticoloDa.BrowserFilter = Articoli_BrowserFilter;

            ArticoloA.ViewName = "AnagraficaSemilavorati1";
            ArticoloA.BrowserFilter = Articoli_BrowserFilter;

            ClassePreventivo.ViewName = "CodClassePreventiviCommessa";

            Cliente.ViewName = "AnagraficaClienti";

            CategoriaCliente.ViewName = "CategorieClienti";

            // Sets up the sub-project lookup, and only when the project module is licensed.
            this.OnInit_Commesse();

            // Selecting a row in the positive result opens the generated document instead of
            // closing the window.
            Esito.PositiveControlDescriptor.UserSelect = Esito_PositiveControlDescriptor_UserSelect;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // When opened with parameters, the single quote number and date go into both the Da
            // and A bounds, so each range covers exactly one value: number "P12" gives Da = A =
            // "P12".
            if (ClientParam != null)
            {
                ParametriAperturaGenerazioneOrdiniProduzionePreventivi param = ClientParam as ParametriAperturaGenerazioneOrdiniProduzionePreventivi;

                Entity.IdAnagrafica = param.IdAnagrafica;
                Entity.NumeroPreventivoDa = param.NumeroPreventivo;
                Entity.NumeroPreventivoA = param.NumeroPreventivo;
                Entity.DataRegistrazioneDa = param.DataRegistrazione;
                Entity.DataRegistrazioneA = param.DataRegistrazione;
                Entity.ClassePreventivo = param.ClassePreventivo;
            }

            // The sub-project stays read-only until a project is set; OnDataChanged applies the
            // same rule again when Commessa changes.
            this.SottoCommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);

            // Both options start as true on every load, which overrides any earlier choice; their
            // controls lock each other through OnDataChanged.
            Entity.RegistraDocumento = true;

            Entity.NumeraDocumento = true;
        }

        protected override bool OnAllowAction(string action)
        {
            
            switch (action)
            {
                case "LastPhase":
                   // Beyond the base check, the jump to the last phase is allowed only from
                   // Selezione or ListaControllo, or when the entity comes from a template.
                   return base.OnAllowAction(action) && (Entity.CurrentState == "Selezione" || Entity.CurrentState == "ListaControllo" || Entity.FromTemplate) ;
            }
            return base.OnAllowAction(action);
        }
        protected override void OnAfterAction(string action)
        {

            base.OnAfterAction(action);
            switch (action)
            {
                case "NextPhase":
                    switch (Entity.CurrentState)
                    {
                        case "Impostazioni":
                            break;
                        case "ListaControllo":
                            // The positive grid is hidden in the control list phase; an info
                            // message appears only when the negative result is null or has no
                            // rows.
                            this.ListaControlloResult.ShowPositiveResult = false;
                            if(Entity.EsitoNegativo == null || Entity.EsitoNegativo.Master.IsEmpty)
                            {
                                MessageList elencoMessaggi = new MessageList();
                                elencoMessaggi.Add(new MessageItem("Lista di Controllo eseguita senza errori.", -1, MessageType.Info));
                                this.ClientCommand.ShowUserMessage(new TextItem("Generazione Ordini di Fatturazione", -1), elencoMessaggi);
                                break;
                            }
                            break;
                        case "Esito":
                            // The filter bar on the positive grid is enabled only when a positive
                            // result exists.
                            if (Entity.EsitoPositivo != null)
                            {
                               Esito.PositiveControlDescriptor.AllowFilterBar = true;
                            }
                    
                            // The negative grid is shown only when it has at least one row; a null
                            // result counts as empty.
                            if (Entity.EsitoNegativo == null || Entity.EsitoNegativo.Master.IsEmpty)
                            {
                                this.Esito.ShowNegativeResult = false;
                            }
                            else
                            {
                                this.Esito.ShowNegativeResult = true;
                            }
                
                
                            // The generated ids arrive as a serialized string; the as cast leaves
                            // ElencoIdDocDaStampare null if the payload is not a list of
                            // ElencoDocumentiDaStampare.
                            if (!string.IsNullOrWhiteSpace(Entity.ElencoIdDocGenerati))
                            {
                                Entity.ElencoIdDocDaStampare = SerializeHelper.DataContractDeserialize(Entity.ElencoIdDocGenerati) as List<ElencoDocumentiDaStampare>;
                            }
                            break;
                    }
                    break;
                case "LastPhase":
                    break;
            }
        }

        protected override MessageList OnBeforeAction(string action)
        {
            MessageList elencoMessaggi = new MessageList();

            switch (action)
            {
                case "NextPhase":
                    // Only leaving the Filtri state is checked; each No answer adds an error
                    // message to the list that is returned.
                    if (Entity.CurrentState == "Filtri")
                    {
                        // A selection with a table name means an earlier run exists. In that case
                        // the prompts appear only if data changed: first the recalculation
                        // question, then, if no filter is set, the slow-load warning. With an
                        // existing selection and no changes, the list comes back empty and nothing
                        // is asked.
                        if (Entity.Selezione != null && !string.IsNullOrWhiteSpace(Entity.Selezione.Master.TableName))
                        {
                            if (HasDataChanged)
                            {
                                if (ClientCommand.ShowUserMessage(new TextItem("È in corso una precedente elaborazione che verrà perduta.\nSi desidera ricalcolare?", -1), UserMessageButton.YesNo) == UserMessageResult.No)
                                {
                                    elencoMessaggi.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Error));
                                }
                                else if (!this.CheckFiltri() && ClientCommand.ShowUserMessage(new TextItem("Non è stato indicato alcun filtro di selezione. Il caricamento dei dati potrà richiedere alcuni minuti.\nSi desidera continuare?", -1), UserMessageButton.YesNo) == UserMessageResult.No)
                                {
                                    elencoMessaggi.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Error));
                                }
                            }
        
                        }
                        else if (!this.CheckFiltri() && ClientCommand.ShowUserMessage(new TextItem("Non è stato indicato alcun filtro di selezione. Il caricamento dei dati potrà richiedere alcuni minuti.\nSi desidera continuare?", -1), UserMessageButton.YesNo) == UserMessageResult.No)
                        {
                            // No earlier selection exists, so only the missing-filter warning is
                            // shown, and only when CheckFiltri returns false.
                            elencoMessaggi.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Error));
                        }
                    }
                    break;
            }
            return elencoMessaggi;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            
            switch (e.Property)
            {
                // The two options lock each other: turning numbering off makes registration
                // read-only, and turning registration on makes numbering read-only, so
                // registration without numbering cannot be chosen through the controls.
                case "NumeraDocumento":
                    if(Entity.NumeraDocumento)
                    {
                        RegistraDocumento.IsReadOnly = false;
                    }
                    else
                    {
                        RegistraDocumento.IsReadOnly = true;
                    }
                    break;
                case "RegistraDocumento":
                    if (Entity.RegistraDocumento)
                    {

                        NumeraDocumento.IsReadOnly = true;
                    }
                    else
                    {
                        NumeraDocumento.IsReadOnly = false;
                    }
                    break;
                case "Commessa":
                    // Changing the project updates the sub-project's editability and resets its
                    // value.
                    this.SottoCommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);

                    if (!string.IsNullOrWhiteSpace(Entity.Commessa))
                    {
                        // The project record is loaded through the server command; its default
                        // sub-project is copied over, or the field is cleared when there is no
                        // default.
                        Commessa oCommessa = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, Entity.Commessa);

                        if (!string.IsNullOrWhiteSpace(oCommessa.SottoCommessaDefault))
                        {
                            Entity.Sottocommessa = oCommessa.SottoCommessaDefault;
                        }
                        else
                        {
                            Entity.Sottocommessa = String.Empty;
                        }
                    }
                    else
                    {
                        Entity.Sottocommessa = String.Empty;
                    }
                    break;
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
        }

        #region funzioni private

        /// <summary>
        /// Returns true as soon as any filter has a value. Ranges count if either bound is set, a
        /// zero IdAnagrafica counts as unset, and dates are tested with DBHelper.IsNullDate.
        /// Setting only ArticoloA = "X" returns true; leaving every field empty returns false.
        /// </summary>
        protected virtual bool CheckFiltri()
        {
            bool oCheckFiltri = false;

            if (DBHelper.IsNullDate(Entity.DataRegistrazioneDa) && DBHelper.IsNullDate(Entity.DataRegistrazioneA) )
            {
            }
            else
            {
                oCheckFiltri = true;
            }

            if (DBHelper.IsNullDate(Entity.DataPrevistaConsegnaDa) && DBHelper.IsNullDate(Entity.DataPrevistaConsegnaA))
            {
            }
            else
            {
                oCheckFiltri = true;
            }

            if (Entity.IdAnagrafica == 0)
            {

            }
            else
            {
                oCheckFiltri = true;
            }

            if (string.IsNullOrWhiteSpace(this.Entity.NumeroPreventivoDa) && string.IsNullOrWhiteSpace(this.Entity.NumeroPreventivoA))
            {

            }
            else
            {
                oCheckFiltri = true;
            }

            if (string.IsNullOrWhiteSpace(this.Entity.ClassePreventivo))
            {
            }
            else
            {
                oCheckFiltri = true;
            }

            if (string.IsNullOrWhiteSpace(this.Entity.CategoriaCliente))
            {
            }
            else
            {
                oCheckFiltri = true;
            }
            if (string.IsNullOrWhiteSpace(this.Entity.ArticoloDa) && string.IsNullOrWhiteSpace(this.Entity.ArticoloA))
            {

            }
            else
            {
                oCheckFiltri = true;
            }

            if (string.IsNullOrWhiteSpace(this.Entity.Descrizione))
            {
            }
            else
            {
                oCheckFiltri = true;
            }

            return oCheckFiltri;
        }
     

        #endregion

        #region gestione commesse

        /// <summary>
        /// Applies the same default-sub-project rule as the Commessa branch of OnDataChanged, but
        /// to a project that was already loaded.
        /// </summary>
        private void OnDataChanged_Commessa(Commessa commessa)
        {
            if (!string.IsNullOrWhiteSpace(commessa.SottoCommessaDefault))
            {
                Entity.Sottocommessa = commessa.SottoCommessaDefault;
            }
            else
            {
                Entity.Sottocommessa = String.Empty;
            }
        }

        private void OnInit_Commesse()
        {

            // Without the project module licence, the sub-project lookup gets neither a view nor a
            // filter.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Commesse))
            {
                this.SottoCommessa.ViewName = "SottoCommesse";
                this.SottoCommessa.BrowserFilter = Sottocommessa_BrowserFilter;
            }
        }

        #endregion

        #region Aperture

        /// <summary>
        /// Builds parameters for a customer-order document with every status flag false; only the
        /// numbering and registration flags come from the user's choices on the entity.
        /// </summary>
        private OperazioniDocumentiParamEntity ImpostaOperazioniDocumentiParamEntity()
        {
            OperazioniDocumentiParamEntity operazioniDocumentoParam = new OperazioniDocumentiParamEntity()
            {
                TipoDocumento = TipologiaDocumento.OrdineDaCliente,
                DocumentoEmesso = false,
                DocumentoRegistrato = false,
                DocumentoRegistratoMagazzino = false,
                DocumentoStampato = false,
                AggiornaValoriMagazzino = false,
                NumeraDocumento = Entity.NumeraDocumento,
                RegistraDocumento = Entity.RegistraDocumento,
                FromPickingFatturazione = true,
                FromOperazioniDifferite = false
            };
            return operazioniDocumentoParam;
        }


        private void VisualizzaAnagrafica(int idAnagrafica)
        {
            // Opens the customer card for the given id.
            this.ClientCommand.ShowCard("AnagraficaClienti", idAnagrafica);
        }

        private void VisualizzaDocumento(int idDocumento, TipologiaDocumento tipoDocumento)
        {
            // The card name is resolved from the document type through ItemName, so any document
            // type can be opened by id.
            this.ClientCommand.ShowCard(ItemName.GetItemName(tipoDocumento), idDocumento);
        }

        #endregion

        #region Numerazioni

        /// <summary>
        /// Loads the sales document properties for the given code, keeps them in
        /// mProprietaDocumento and returns their ClasseOrdine.
        /// </summary>
        private string GetNumerazioneDaProprieta(string proprieta)
        {
            mProprietaDocumento = AlbeTorCommon.GetProprietaDocumentoVendita(mServerCommand.AlbeTor, proprieta);
            return mProprietaDocumento.ClasseOrdine;
        }
        #endregion

        #region Filtri

        protected void Articoli_BrowserFilter(BrowserFilterArg arg)
        {
            // When validity dates are enabled, the forced pattern combines parameters by name: the
            // end date must be after DataRegistrazione or be null, and both type filters are ANDed
            // on. The names in the pattern must match the DataParameter names added below.
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND TipoArticoloProduzione AND TipoDistinta ";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "PRDSemilavoratiDistinta", DataType.Date, Operator.Greater, Entity.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "PRDSemilavoratiDistinta", DataType.Date, Operator.Equal, null));
            }
            
            
            // These two filters apply in every case, limiting the lookup to production articles
            // with a base bill of materials; the pattern above refers to them by name.
            arg.Filters.Add(new DataParameter("TipoArticoloProduzione", "TipoArticoloProduzione", "PRDSemilavoratiDistinta", DataType.Int, Operator.Equal, TipoArticoloProduzione.Produzione));               
            arg.Filters.Add(new DataParameter("TipoDistinta", "TipoDistinta", "PRDSemilavoratiDistinta", DataType.Int, Operator.Equal, TipoDistintaBase.DistintaBase));
        }

        private void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            // Sub-projects are limited to the current project only when one is set; with no
            // project, the lookup is unfiltered.
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
            }
        }

        private void Esito_PositiveControlDescriptor_UserSelect(UserSelectArg arg)
        {
            // The window stays open, so several generated documents can be opened one after
            // another.
            arg.CloseWindow = false;

            RigaEsitoPositivoGenerazioneOrdini oDocumentoGenerato = arg.CurrentItem as RigaEsitoPositivoGenerazioneOrdini;

            // The null check on CurrentItem comes before reading IdDocumento, and a zero id opens
            // nothing; otherwise the production order card for that id is shown.
            if (arg.CurrentItem != null && oDocumentoGenerato.IdDocumento != 0)
            {
                ClientCommand.ShowCard("OrdineProduzione", oDocumentoGenerato.IdDocumento);
            }
        }
        #endregion
    }
}
