/*
 * Runs a wizard that turns listed receipt headers into generated documents, with numbering,
 * registration and printing as options. OnInit wires the lookup views, filters and result-grid
 * selection, and it creates mServerCommand, which OnDataChanged later needs for its AlbeTor
 * lookup. OnDataChanged keeps the destination numbering class in step with the chosen property. It
 * also toggles the three option flags through an OperazioniDocumenti object that is created on
 * Entity the first time it is needed. After NextPhase, "ListaControllo" reports a clean run, and
 * "Esito" sets up the result grids and prints every generated document through the
 * "RptStampaFattureEmesse" report.
 */
using System;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using Pellarex.Operativi;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Derives from UIManagerBase directly, so it declares its own command and flag fields instead
    /// of inheriting them.
    /// </summary>
    public class FatturazioneScontriniManager : UIManagerBase
    {
        #region Fields

        protected ProprietaDocumentoVendita mProprietaDocumento;
        /// <summary>
        /// Created in OnInit, then used for the property lookup and for fetching the report entity.
        /// </summary>
        protected WizardCommand mServerCommand;
        protected bool mLeggiDatiModificabili;

        #endregion

        #region Constructors

        public FatturazioneScontriniManager()
        {

        }

        #endregion

        #region Controls

        public CodeControlDescriptor ClasseNumerazioneDefault { get; protected set; }
        public CodeControlDescriptor ProprietaDestinazione { get; protected set; }
        public ControlDescriptor GeneraDocumento { get; protected set; }
        public ControlDescriptor NumeraDocumento { get; protected set; }
        public ControlDescriptor RegistraDocumento { get; protected set; }
        public ControlDescriptor StampaDocumento { get; protected set; }
        public Pellarex.EstroAF.GridControlDescriptor TesteScontrini { get; protected set; }
        /// <summary>
        /// Its positive grid's UserSelect is replaced in OnInit so that picking a row opens the
        /// document.
        /// </summary>
        public OperationResultControlDescriptor EsitoResult { get; protected set; }
        public OperationResultControlDescriptor ListaControlloResult { get; protected set; }

        #endregion

        #region Protected Properties

        /// <summary>
        /// Returns null when mEntity is of another type, and the handlers below would then throw.
        /// </summary>
        public FatturazioneScontriniEntity Entity
        {
            get { return mEntity as FatturazioneScontriniEntity; }
        }

        #endregion

        #region Public Eventhandler

        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = CreateCommand<WizardCommand>();
            ProprietaDestinazione.ViewName = "ProprietaFattureEmesse";
            ProprietaDestinazione.BrowserFilter = ProprietaDestinazione_BrowserFilter;
            ClasseNumerazioneDefault.ViewName = "SezionaliIvaAttivi";
            ClasseNumerazioneDefault.BrowserFilter = ClasseNumerazione_BrowserFilter;
            TesteScontrini.AllowAddNew = false;
            TesteScontrini.AllowDelete = false;
            // Double-selecting a positive result opens that document instead of closing the
            // window.
            EsitoResult.PositiveControlDescriptor.UserSelect = PositiveControlDescriptor_UserSelect;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case ActionCommands.LastPhase:
                    // The last-phase jump is refused only while in "ListaControllo"; every other
                    // action is left to the base.
                    return Entity.CurrentState != "ListaControllo";

                default:
                    return base.OnAllowAction(action);

            }
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            // Filled only for the information message shown after a clean control list.
            MessageList messageList = new MessageList();

            switch (action)
            {
                case ActionCommands.NextPhase:
                    switch (Entity.CurrentState)
                    {
                        case "ListaControllo":
                            // The control-list step shows only the negative part of its result.
                            ListaControlloResult.ShowPositiveResult = false;

                            // A null negative list and an empty one both count as no errors, and
                            // only then is the information message shown.
                            if (Entity.ListaControlloNegativo == null || Entity.ListaControlloNegativo.Master.IsEmpty)
                            {
                                messageList.Add(new MessageItem("Lista di Controllo eseguita senza errori.", -1, Pellarex.EstroAF.MessageType.Info));
                                ClientCommand.ShowUserMessage(new TextItem("Generazione Ordini di Fatturazione", -1), messageList);
                            }
                            break;
                        case "Esito":

                            if (Entity.EsitoPositivo != null)
                            {
                                // The filter bar is enabled only when a positive result exists.
                                EsitoResult.PositiveControlDescriptor.AllowFilterBar = true;
                            }

                            // The negative section is shown only when it has rows.
                            if (Entity.EsitoNegativo == null || Entity.EsitoNegativo.Master.IsEmpty)
                            {
                                EsitoResult.ShowNegativeResult = false;
                            }
                            else
                            {
                                EsitoResult.ShowNegativeResult = true;
                            }

                            // A blank ElencoIdDocGenerati leaves any earlier ElencoIdDocDaStampare
                            // in place. A payload that is not a list of ElencoDocumentiDaStampare
                            // gives null, and nothing is printed.
                            if (!string.IsNullOrWhiteSpace(Entity.ElencoIdDocGenerati))
                            {
                                Entity.ElencoIdDocDaStampare = SerializeHelper.DataContractDeserialize(Entity.ElencoIdDocGenerati) as List<ElencoDocumentiDaStampare>;
                            }


                            if (Entity.ElencoIdDocDaStampare != null && Entity.ElencoIdDocDaStampare.Count > 0)
                            {
                                StampaElencoDocumentiEsito(Entity.GeneraElencoIdDocDaStampare(Entity.ElencoIdDocDaStampare));
                            }
                            break;
                    }
                    break;

            }
        }

        protected override MessageList OnBeforeAction(string action)
        {
            MessageList messageList = base.OnBeforeAction(action);

            if (action == ActionCommands.NextPhase && Entity.CurrentState == "Filtri")
            {
                // Asks only when the user changed data and a selection table from an earlier run
                // exists. Answering No adds a Warning to the returned list, while Yes leaves the
                // list as the base returned it.
                if (HasDataChanged && !string.IsNullOrWhiteSpace(Entity.TabellaSelezioni))
                {
                    if (ClientCommand.ShowUserMessage(new TextItem("È in corso una precedente elaborazione che verrà perduta.\n Si desidera ricalcolare?", -1), UserMessageButton.YesNo) == UserMessageResult.No)
                    {
                        messageList.Add(new MessageItem("Operazione interrotta dall'utente", -1, Pellarex.EstroAF.MessageType.Warning));
                    }
                }

            }

            return messageList;
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            switch (action)
            {

                case "CMVisualizzaScontrino":
                    TesteDocumentoFatturazioneScontrini testaDocumentoFatturazione = TesteScontrini.CurrentItem as TesteDocumentoFatturazioneScontrini;
                    if (testaDocumentoFatturazione != null)
                    {
                        // Receipt rows always open with TipologiaDocumento.Scontrini, whatever
                        // their own type.
                        VisualizzaDocumento(testaDocumentoFatturazione.IdDocumento, TipologiaDocumento.Scontrini);
                    }
                    break;

            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case ConstFieldNames.ProprietaDestinazione:
                    if (!string.IsNullOrWhiteSpace(Entity.ProprietaDestinazione))
                    {
                        // The property's settings are read through the server command, and
                        // SezionaleIva replaces the destination numbering class only when the
                        // settings are valid and the value is not blank. Otherwise the current
                        // class is kept.
                        ProprietaDocumentoVendita prop = AlbeTorCommon.GetProprietaDocumentoVendita(mServerCommand.AlbeTor, Entity.ProprietaDestinazione);

                        if (prop.IsValid && !string.IsNullOrWhiteSpace(prop.SezionaleIva))
                        {
                            Entity.ClasseNumerazioneDestinazione = prop.SezionaleIva;
                        }
                    }
                    break;
                case "GeneraDocumento":
                    // Turning generation on unlocks the three dependent options. Turning it off
                    // locks them and also resets each to false, so no option stays set without a
                    // generated document.
                    if (Entity.GeneraDocumento)
                    {
                        this.NumeraDocumento.IsReadOnly = false;
                        this.RegistraDocumento.IsReadOnly = false;
                        this.StampaDocumento.IsReadOnly = false;
                    }
                    else
                    {
                        NumeraDocumento.IsReadOnly = true;
                        Entity.NumeraDocumento = false;
                        RegistraDocumento.IsReadOnly = true;
                        Entity.RegistraDocumento = false;
                        StampaDocumento.IsReadOnly = true;
                        Entity.StampaDocumento = false;
                    }
                    break;
                case "RegistraDocumento":
                    // Created with default operations on first use. Imposta then applies the
                    // changed flag, the entity takes the result, and the read-only states are
                    // refreshed from it, in that order.
                    if (Entity.OperazioniDocumenti == null)
                    {
                        OperazioniDocumenti op = new OperazioniDocumenti();
                        op.SetDefaultOperazioni(ImpostaOperazioniDocumentiParamEntity());
                        Entity.OperazioniDocumenti = op;
                    }
                    Entity.OperazioniDocumenti.Imposta(ImpostaOperazioniDocumentiParamEntity(), TipoDataChanged.RegistraDocumento);
                    Entity.SetOperazioniDocumenti(Entity.OperazioniDocumenti);
                    ImpostaReadOnlyValue();
                    break;
                case "StampaDocumento":
                    if (Entity.OperazioniDocumenti == null)
                    {
                        OperazioniDocumenti op = new OperazioniDocumenti();
                        op.SetDefaultOperazioni(ImpostaOperazioniDocumentiParamEntity());
                        Entity.OperazioniDocumenti = op;
                    }
                    Entity.OperazioniDocumenti.Imposta(ImpostaOperazioniDocumentiParamEntity(), TipoDataChanged.StampaDocumento);
                    Entity.SetOperazioniDocumenti(Entity.OperazioniDocumenti);
                    ImpostaReadOnlyValue();
                    break;
            }
        }

        #endregion

        #region Private and Protected methods

        private OperazioniDocumentiParamEntity ImpostaOperazioniDocumentiParamEntity()
        {
            // Built fresh on each call, so the current values of the three option flags are always
            // passed. The document type is fixed to FaturaSemplificata, and
            // FromPickingFatturazione is set to true.
            return new OperazioniDocumentiParamEntity
            {
                TipoDocumento = TipologiaDocumento.FaturaSemplificata,
                DocumentoEmesso = false,
                DocumentoRegistrato = false,
                DocumentoRegistratoMagazzino = false,
                DocumentoStampato = false,
                AggiornaValoriMagazzino = false,
                NumeraDocumento = Entity.NumeraDocumento,
                RegistraDocumento = Entity.RegistraDocumento,
                StampaDocumento = Entity.StampaDocumento,
                FromPickingFatturazione = true,
                FromOperazioniDifferite = false
            };
        }

        private void ImpostaReadOnlyValue()
        {
            // All three options are unlocked first, then only those named in ReadOnlyValues are
            // locked again, and names matching none of them are ignored. For example, if the list
            // contains only the StampaDocumento name, Registra and Numera stay editable.
            RegistraDocumento.IsReadOnly = false;
            NumeraDocumento.IsReadOnly = false;
            StampaDocumento.IsReadOnly = false;
            foreach (string prop in Entity.OperazioniDocumenti.ReadOnlyValues)
            {
                switch (prop)
                {
                    case ConstFieldNames.RegistraDocumento: RegistraDocumento.IsReadOnly = true; break;
                    case ConstFieldNames.NumeraDocumento: NumeraDocumento.IsReadOnly = true; break;
                    case ConstFieldNames.StampaDocumento: StampaDocumento.IsReadOnly = true; break;
                }
            }
        }

        private void VisualizzaDocumento(int idDocumento, TipologiaDocumento tipoDocumento)
        {
            // The card to open is chosen by mapping the document type to an item name.
            ClientCommand.ShowCard(ItemName.GetItemName(tipoDocumento), idDocumento);
        }

        private void StampaElencoDocumentiEsito(string elencoIdDocGenerati)
        {
            // The report entity is fetched by report name, given the encoded id list and sent
            // straight to print.
            FincatoFatturaEmessaEntity fincatoFatturaEmessaEntity =
                mServerCommand.GetEntity<FincatoFatturaEmessaEntity>("RptStampaFattureEmesse");

            fincatoFatturaEmessaEntity.ElencoIdDocumento = elencoIdDocGenerati;
            ClientCommand.ShowReport("RptStampaFattureEmesse", fincatoFatturaEmessaEntity, null, null, PrintAction.Print);
        }

        /// <summary>
        /// The property lookup keeps only ATTProprieta rows whose TipoValoreUnitario is
        /// PrezzoUscita and whose Accompagnatoria is false.
        /// </summary>
        private void ProprietaDestinazione_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter(
                ConstFieldNames.ValoreUnitario,
                ConstFieldNames.TipoValoreUnitario,
                "ATTProprieta",
                DataType.Int,
                Operator.Equal,
                TipoValoreUnitario.PrezzoUscita));

            arg.Filters.Add(new DataParameter(
                "Accompagnatoria",
                "Accompagnatoria",
                "ATTProprieta",
                DataType.Boolean,
                Operator.Equal,
                false));
        }

        private void ClasseNumerazione_BrowserFilter(BrowserFilterArg filters)
        {
            UserContext user = UserContext.Current;

            // Numbering classes are limited to those whose Anno equals the year of the current
            // user's DataApplicazione. A null table name is passed, so the filter is not tied to a
            // table.
            filters.Filters.Add(new DataParameter(ConstFieldNames.Anno, ConstFieldNames.Anno, null,
              DataType.Int, Operator.Equal, user.DataApplicazione.Year));
        }

        private void PositiveControlDescriptor_UserSelect(UserSelectArg arg)
        {
            if (arg.CurrentItem != null)
            {
                // The window stays open on any selection. Rows that are not
                // TestaEsitoPositivoFatturazioneScontrini are ignored, and matching rows open with
                // their own TipoDocumento.
                arg.CloseWindow = false;
                TestaEsitoPositivoFatturazioneScontrini esitoPositivo = arg.CurrentItem as TestaEsitoPositivoFatturazioneScontrini;
                if (esitoPositivo != null)
                {
                    VisualizzaDocumento(esitoPositivo.IdDocumento, esitoPositivo.TipoDocumento);
                }
            }
        }

        #endregion

    }
}
