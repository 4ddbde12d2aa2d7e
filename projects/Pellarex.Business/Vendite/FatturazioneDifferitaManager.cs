/*
 * Drives the screens of a deferred-invoicing wizard on top of DocumentMorphingManager. OnInit sets
 * the lookup views, and OnDataLoaded locks the grids and fields. Action handlers then allow or
 * react to wizard steps by comparing Entity.CurrentState with strings such as "Filtri",
 * "Simulazione", "Esito" and "ListaControllo". Entering "Simulazione" deserializes the editable
 * creation data and copies its first entry into the input fields. Reaching "Esito", or jumping to
 * the last phase while in it, prints the generated documents through a FincatoFatturaEmessaEntity
 * that carries the entity's StampaSchedaTrasporto flag. Toolbar commands open the selected
 * customer card, source document or positive result.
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
    /// Specializes the document-transformation wizard for deferred invoicing, using the base
    /// class's mServerCommand, mReportView, EsitoResult and mLeggiDatiModificabili.
    /// </summary>
    public class FatturazioneDifferitaManager : DocumentMorphingManager
    {
        #region Constructors

        public FatturazioneDifferitaManager()
        {

        }

        #endregion

        #region Controls

        public GridControlDescriptor ClientiFatturazione { get; protected set; }

        public GridControlDescriptor TesteDocumentoFatturazione { get; protected set; }
        
        public CodeControlDescriptor TipologiaFatturazione { get; protected set; }
        
        public ComboControlDescriptor TipoDocumentoPrepagati { get; protected set; }

        public ControlDescriptor DateCompetenza { get; protected set; }

        public CodeControlDescriptor TipoDocumentoPA { get; protected set; }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Adds an extra condition to the PA document-type lookup, so the entry whose Codice equals
        /// "TD28" cannot be picked.
        /// </summary>
        private void TipoDocumentoPA_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TD28", "Codice", "STDTipologieDocumentoPA", DataType.String, Operator.NotEqual, "TD28"));
        }

        #endregion

        #region Protected Properties

        /// <summary>
        /// Returns null when mEntity is not a FatturazioneDifferitaEntity, and every member below
        /// that reads Entity would then throw a NullReferenceException.
        /// </summary>
        public FatturazioneDifferitaEntity Entity
        {
            get { return mEntity as FatturazioneDifferitaEntity; }
        }

        #endregion

        #region Public Eventhandler

        public override void OnInit()
        {
            base.OnInit();

            // The command is kept in the base field so later server calls of the wizard use it.
            mServerCommand = CreateCommand<WizardCommand>();
            TipologiaFatturazione.ViewName = "TipologieFatturazione";
            TipoDocumentoPA.ViewName = "TipologieDocumentoPA";
            TipoDocumentoPA.BrowserFilter = TipoDocumentoPA_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Re-run on every load so the destination lookup view follows the document type just
            // loaded.
            ImpostaViewNameDestinazione();

            // Both grids only show the rows produced by the wizard, so adding and deleting rows is
            // turned off.
            ClientiFatturazione.AllowAddNew = false;
            ClientiFatturazione.AllowDelete = false;
            TesteDocumentoFatturazione.AllowAddNew = false;
            TesteDocumentoFatturazione.AllowDelete = false;
            // Stays read-only until OpenState finds a transformation criterion and unlocks it.
            TipoDocumentoPrepagati.IsReadOnly = true;
            DateCompetenza.IsReadOnly = true;
        }

        /// <summary>
        /// LastPhase and SaveState are refused while in "ListaControllo", and SaveState also needs
        /// the base class to allow it. The two view commands are allowed only when the current grid
        /// row has a positive id.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case ActionCommands.LastPhase:
                    return Entity.CurrentState != "ListaControllo";

                case "CMVisualizzaAnagrafica":
                    // The pattern match fails on a null or differently typed row, so that case
                    // falls through to return false.
                    if (ClientiFatturazione.CurrentItem is ClientiFatturazioneDifferita cliente && cliente.IdAnagrafica > 0)
                    {
                        return true;
                    }
                    break;

                case "CMVisualizzaTesteDocumento":
                    if (TesteDocumentoFatturazione.CurrentItem is TesteDocumentoFatturazioneDifferita testeDocumenti && testeDocumenti.IdDocumento > 0)
                    {
                        return true;
                    }
                    break;

                case ActionCommands.SaveState:
                    if (base.OnAllowAction(action))
                    {
                        return Entity.CurrentState != "ListaControllo";
                    }
                    break;

                default:
                    return base.OnAllowAction(action);

            }
            // Reached only through a break, when a command's condition failed, for example no
            // customer selected or IdAnagrafica equal to 0.
            return false;
        }

        protected override void OnAfterAction(string action)
        {
            // The base runs first, so the switch below sees CurrentState as the action left it.
            base.OnAfterAction(action);
            switch (action)
            {
                case ActionCommands.NextPhase:
                    switch (Entity.CurrentState)
                    {
                        case "Simulazione":
                            // The "as" cast yields null if the payload is not a list of
                            // DocumentMorphingDatiModificabili, and LeggiDatiTrasporto then copies
                            // nothing.
                            Entity.DatiModificabili = SerializeHelper.DataContractDeserialize(Entity.DatiCreazioneDocumentoFatturazione) as List<DocumentMorphingDatiModificabili>;
                            // Index 0 loads the first entry of the editable data into the input
                            // fields.
                            LeggiDatiTrasporto(0);
                            break;
                        case "Esito":
                            if (Entity.ElencoIdDocDaStampare != null && Entity.ElencoIdDocDaStampare.Count > 0)
                            {
                                StampaElencoDocumentiEsito(Entity.GeneraElencoIdDocDaStampare(Entity.ElencoIdDocDaStampare));
                            }
                            break;
                    }
                    break;
                case ActionCommands.LastPhase:
                    // A jump to the last phase prints only if it landed on "Esito" with documents
                    // to print.
                    if (Entity.CurrentState == "Esito" && Entity.ElencoIdDocDaStampare != null && Entity.ElencoIdDocDaStampare.Count > 0)
                    {
                        StampaElencoDocumentiEsito(Entity.GeneraElencoIdDocDaStampare(Entity.ElencoIdDocDaStampare));
                    }
                    break;

                case ActionCommands.OpenState:

                    if (Entity.DocumentMorphing != null)
                    {
                        ImpostaViewNameDestinazione();
                    }

                    // With a transformation criterion chosen, the prepaid document type becomes
                    // editable, but the two listed document types are hidden from its choices.
                    if (Entity.CriterioTrasformazione != CriteriTrasformazioneEnum.Nessuno)
                    {
                        TipoDocumentoPrepagati.IsReadOnly = false;
                        TipoDocumentoPrepagati.HiddenValues.Add((int)TipologiaDocumento.FatturaPerAccontoAutofattura);
                        TipoDocumentoPrepagati.HiddenValues.Add((int)TipologiaDocumento.FatturaPrivati);
                    }

                    // se sto tornando indietro e ci sono delle simulazioni le ricarico
                    if (Entity.Simulazione != null && Entity.Simulazione.Master.IsEmpty == false)
                    {
                        LeggiDatiTrasporto(0);
                    }

                    break;


            }
        }

        protected override MessageList OnBeforeAction(string action)
        {
            MessageList messageList = base.OnBeforeAction(action);

            // The criteria list is built before jumping from "Filtri" to the last phase, so the
            // jump has criteria to apply.
            if (action == ActionCommands.LastPhase && Entity.CurrentState == "Filtri")
            {
                Entity.CreaListaCriteriTrasformazione();
            }

            return messageList;
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            switch (action)
            {
                // These actions need nothing beyond the base handling.
                case ActionCommands.FirstPhase:
                case ActionCommands.LastPhase:
                case ActionCommands.Clean:
                    break;
                case "CMStampaDocumento":
                    if (base.EsitoResult.PositiveControlDescriptor.CurrentItem != null)
                    {
                        // Cast directly, so the selected positive row must be a TestaEsitoPositivo
                        // or an InvalidCastException is thrown.
                        TestaEsitoPositivo testaEsitoPositivo = (TestaEsitoPositivo)base.EsitoResult.PositiveControlDescriptor.CurrentItem;
                        StampaDocumentoEsito(testaEsitoPositivo.IdDocumento, testaEsitoPositivo.NumeroDocumento, testaEsitoPositivo.DataDocumento);
                    }
                    break;
                case "CMVisualizzaAnagrafica":

                    ClientiFatturazioneDifferita clientiFatturazioneDifferita = ClientiFatturazione.CurrentItem as ClientiFatturazioneDifferita;
                    if (clientiFatturazioneDifferita != null)
                    {
                        VisualizzaAnagrafica(clientiFatturazioneDifferita.IdAnagrafica);
                    }
                    break;

                case "CMVisualizzaTesteDocumento":
                    TesteDocumentoFatturazioneDifferita testeDocumentoDifferita = TesteDocumentoFatturazione.CurrentItem as TesteDocumentoFatturazioneDifferita;
                    if (testeDocumentoDifferita != null)
                    {
                        // Rows are documents of the origin type, so they open with
                        // Entity.TipoDocumentoOrigine.
                        VisualizzaDocumento(Entity.TipoDocumentoOrigine, testeDocumentoDifferita.IdDocumento);
                    }
                    break;
            }
        }

        /// <summary>
        /// Reuses the base setup and only adds the transport-sheet flag. The base result must be a
        /// FincatoFatturaEmessaEntity, or the "as" cast gives null and the assignment throws.
        /// </summary>
        protected override Operativi.FincatoDocumentoOperativoEntity SetFincatoSpecializzatoElenco<T>(string elencoIdDocGenerati)
        {
            FincatoFatturaEmessaEntity fincatoFatturaEmessaEntity = base.SetFincatoSpecializzatoElenco<T>(elencoIdDocGenerati) as FincatoFatturaEmessaEntity;

            fincatoFatturaEmessaEntity.StampaSchedaTrasporto = Entity.StampaSchedaTrasporto;

            return fincatoFatturaEmessaEntity;
        }

        protected override Operativi.FincatoDocumentoOperativoEntity SetFincatoSpecializzato<T>(int idDocumento, string numeroDocumento, System.DateTime dataDocumento)
        {
            FincatoFatturaEmessaEntity fincatoFatturaEmessaEntity = base.SetFincatoSpecializzato<T>(idDocumento, numeroDocumento, dataDocumento) as FincatoFatturaEmessaEntity;

            fincatoFatturaEmessaEntity.StampaSchedaTrasporto = Entity.StampaSchedaTrasporto;

            return fincatoFatturaEmessaEntity;
        }

        #endregion

        #region Private and Protected methods

        #endregion

        protected override string ComponiDescrizione()
        {
            return "Fatturazione Differita";
        }

        /// <summary>
        /// A filter set that the base rejects is accepted if at least one of TipologiaFatturazione,
        /// Bollettario, DataCompetenzaDa and DataCompetenzaA is filled. For example, base false
        /// with only DataCompetenzaA set gives true. A base true is returned unchanged.
        /// </summary>
        protected override bool CheckFiltri()
        {
            bool filtriOK = base.CheckFiltri();

            if (!filtriOK)
            {
                if (string.IsNullOrWhiteSpace(Entity.TipologiaFatturazione) && string.IsNullOrWhiteSpace(Entity.Bollettario) &&
                    Entity.DataCompetenzaDa == DateTime.MinValue && Entity.DataCompetenzaA == DateTime.MinValue)
                {
                    filtriOK = false;
                }
                else
                {
                    filtriOK = true;
                }
            }

            return filtriOK;
        }

        protected override void CriterioTrasformazione_BrowserFilter(BrowserFilterArg arg)
        {
            base.CriterioTrasformazione_BrowserFilter(arg);

            // Limits the criteria lookup to headers whose TipoDocumentoDestinazione equals the
            // entity's destination type.
            arg.Filters.Add(new DataParameter("DocumentoDestinazione", "TipoDocumentoDestinazione", "STDCriteriTrasformazioneTeste", DataType.Int, Operator.Equal, Entity.TipoDocumentoDestinazione));

        }

        private void StampaElencoDocumentiEsito(string elencoIdDocGenerati)
        {
            // Called through this so the override above adds StampaSchedaTrasporto before the
            // report is sent straight to print.
            FincatoFatturaEmessaEntity fincatoFatturaEmessaEntity = this.SetFincatoSpecializzatoElenco<FincatoFatturaEmessaEntity>(elencoIdDocGenerati) as FincatoFatturaEmessaEntity;
            ClientCommand.ShowReport(mReportView, fincatoFatturaEmessaEntity, null, null, PrintAction.Print);
        }

        private void StampaDocumentoEsito(int idDocumento, string numeroDocumento, DateTime dataDocumento)
        {
            Operativi.FincatoDocumentoOperativoEntity fincatoFatturaEmessaEntity = this.SetFincatoSpecializzato<FincatoFatturaEmessaEntity>(idDocumento, numeroDocumento, dataDocumento);
            ClientCommand.ShowReport(mReportView, fincatoFatturaEmessaEntity, null, null, PrintAction.Print);
        }

        private void VisualizzaAnagrafica(int idAnagrafica)
        {
            ClientCommand.ShowCard(ItemName.AnagraficaClienti, idAnagrafica);
        }

        /// <summary>
        /// Copies property, numbering class, document date and registration date of one
        /// editable-data entry into the input fields. The flag is raised before the copies and is
        /// not cleared here. An empty list throws ArgumentOutOfRangeException at index 0.
        /// </summary>
        private void LeggiDatiTrasporto(int index)
        {
            if (Entity.DatiModificabili != null)
            {
                mLeggiDatiModificabili = true;
                Entity.ProprietaInput = Entity.DatiModificabili[index].Proprieta;
                Entity.ClasseNumerazioneInput = Entity.DatiModificabili[index].ClasseNumerazione;
                Entity.DataDocumentoInput = Entity.DatiModificabili[index].DataDocumento;
                Entity.DataRegistrazioneInput = Entity.DatiModificabili[index].DataRegistrazione;
            }
        }


    }
}
