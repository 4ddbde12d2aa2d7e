/*
 * Runs a phased wizard that turns filtered source documents into issued invoices or fiscal
 * receipts, building on DocumentMorphingManager. On load it copies any opening parameters into the
 * entity's filters and locks the client and document grids. The phase hooks then read the entity's
 * CurrentState ("Filtri", "Simulazione", "Esito", "ListaControllo"). Before the last phase from
 * "Filtri" they build the transformation criteria. After reaching "Simulazione" they deserialize
 * the editable data and load the first document's transport data. In "Esito" they print the
 * generated documents. Print settings are narrowed to FincatoFatturaEmessaEntity so that the
 * transport-sheet flag follows the entity.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Operativi;
using System;
using System.Collections.Generic;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Classe contenente la logica del gestionale per la gestione dell'oggetto Fatturazione Interventi
    /// </summary>
    public class FatturazioneInterventiManager : DocumentMorphingManager
    {
        #region Constructors

        /// <summary>
        /// Costruttore della classe
        /// </summary>
        public FatturazioneInterventiManager()
            : base()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Descrittore della griglia dei Clienti
        /// </summary>
        public GridControlDescriptor ClientiFatturazione { get; protected set; }

        /// <summary>
        /// Descrittore della griglia dei Documenti
        /// </summary>
        public GridControlDescriptor TesteDocumentoFatturazione { get; protected set; }

        /// <summary>
        /// Descrittore della combo del tipo documento dei prepagati
        /// </summary>
        public ComboControlDescriptor TipoDocumentoPrepagati { get; protected set; }

        /// <summary>
        /// Descrittore del documento di destinazione
        /// </summary>
        public ControlDescriptor DocumentoDestinazione { get; protected set; }

        /// <summary>
        /// Descrittore del flag RegistraMagazzino
        /// </summary>
        public ControlDescriptor RegistraMagazzino { get; protected set; }

        /// <summary>
        /// Descrittore del flag InterventiNonRegistratiMagazzino
        /// </summary>
        public ControlDescriptor InterventiNonRegistratiMagazzino { get; protected set; }

        /// <summary>
        /// Hides the base Entity and returns mEntity cast with "as", so it yields null if the
        /// loaded entity is of another type.
        /// </summary>
        public new FatturazioneInterventiEntity Entity
        {
            get { return mEntity as FatturazioneInterventiEntity; }
        }
        #endregion

        #region IManagerBlock Methods
        /// <summary>
        /// Metodo d'inizializzazione dell'oggetto
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();

            // Stores a WizardCommand in the inherited mServerCommand after base initialisation has
            // created the descriptors used below.
            mServerCommand = CreateCommand<WizardCommand>();
            DocumentoDestinazione.IsReadOnly = true;
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Metodo invocato subito dopo aver caricato l'entity
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            ImpostaViewNameDestinazione();
            // Expects ClientParam to be ParametriAperturaFatturazioneInterventi when it is set.
            if (ClientParam != null)
            {
                var param = ClientParam as ParametriAperturaFatturazioneInterventi;
                Entity.TipoAnagrafica = param.TipoAnagrafica;
                Entity.IdAnagrafica = param.IdAnagrafica;
                // The same number and registration date go into both ends of each range, so the
                // filter selects a single document; for example, number 15 gives the range 15 to
                // 15. The document-date range is cleared with NullDateValue.
                Entity.NumeroDocumentoDa = param.NumeroDocumento;
                Entity.NumeroDocumentoA = param.NumeroDocumento;
                Entity.DataRegistrazioneDa = param.DataRegistrazione;
                Entity.DataRegistrazioneA = param.DataRegistrazione;
                Entity.DataDocumentoDa = DBHelper.NullDateValue;
                Entity.DataDocumentoA = DBHelper.NullDateValue;
            }
            // Both grids are read-only lists: rows come from the wizard and cannot be added or
            // removed.
            ClientiFatturazione.AllowAddNew = false;
            ClientiFatturazione.AllowDelete = false;
            TesteDocumentoFatturazione.AllowAddNew = false;
            TesteDocumentoFatturazione.AllowDelete = false;
            // Stays locked until OpenState finds a transformation criterion.
            TipoDocumentoPrepagati.IsReadOnly = true;
        }

        /// <summary>
        /// Gestisce il controllo di abilitazione per una certa operazione.
        /// </summary>
        /// <param name="action">Operazione da controllare</param>
        /// <returns>True se l'operazione può essere eseguita, False altrimenti</returns>
        protected override bool OnAllowAction(string action)
        {
            // Context-menu actions are enabled only when the grid's current row has a positive id;
            // otherwise control falls through to the final return false.
            switch (action)
            {
                case "CMVisualizzaAnagrafica":
                    {
                        var item = ClientiFatturazione.CurrentItem as ClientiFatturazioneDifferita;
                        if (item != null && item.IdAnagrafica > 0)
                            return true;
                    }
                    break;
                case "CMVisualizzaTesteDocumento":
                    {
                        var item = TesteDocumentoFatturazione.CurrentItem as TesteDocumentoFatturazioneDifferita;
                        if (item != null && item.IdDocumento > 0)
                            return true;
                    }
                    break;
                case "SaveState":
                    // SaveState also needs the base permission, while LastPhase skips the base
                    // check; both are refused in "ListaControllo".
                    return base.OnAllowAction(action) && (Entity.CurrentState != "ListaControllo");
                case "LastPhase":
                    return Entity.CurrentState != "ListaControllo";
                default:
                    return base.OnAllowAction(action);
            }
            return false;
        }

        /// <summary>
        /// Metodo invocato a seguito dell'esecuzione di una certa operazione.
        /// </summary>
        /// <param name="action">Operazione da controllare</param>
        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            switch (action)
            {
                case "NextPhase":
                    // Reacts to the state the wizard is in once base handling of NextPhase has
                    // run.
                    switch (Entity.CurrentState)
                    {
                        case "Simulazione":
                            // Rebuilds the editable per-document data from its serialized form; if
                            // the result is not a List of DocumentMorphingDatiModificabili, "as"
                            // gives null and LeggiDatiTrasporto does nothing.
                            Entity.DatiModificabili = SerializeHelper.DataContractDeserialize(Entity.DatiCreazioneDocumentoFatturazione) as List<DocumentMorphingDatiModificabili>;
                            LeggiDatiTrasporto(0);
                            break;
                        case "Esito":
                            // Prints only when at least one generated document id is present.
                            if (Entity.ElencoIdDocDaStampare != null && Entity.ElencoIdDocDaStampare.Count > 0)
                                StampaElencoDocumentiEsito(Entity.GeneraElencoIdDocDaStampare(Entity.ElencoIdDocDaStampare));
                            break;
                    }
                    break;
                case "LastPhase":
                    // Gives LastPhase the same printing as NextPhase when it ends in "Esito".
                    if (Entity.CurrentState == "Esito" && (Entity.ElencoIdDocDaStampare != null && Entity.ElencoIdDocDaStampare.Count > 0))
                        StampaElencoDocumentiEsito(Entity.GeneraElencoIdDocDaStampare(Entity.ElencoIdDocDaStampare));
                    break;
                case "OpenState":
                    // Reopening a saved state restores the destination view name only when the
                    // morphing data was loaded.
                    if (Entity.DocumentMorphing != null)
                        ImpostaViewNameDestinazione();
                    if (Entity.CriterioTrasformazione != CriteriTrasformazioneEnum.Nessuno)
                    {
                        // With a criterion in place, the prepaid document-type combo becomes
                        // editable but hides the OrdineDaCliente and PackingList choices.
                        TipoDocumentoPrepagati.IsReadOnly = false;
                        TipoDocumentoPrepagati.HiddenValues.Add((int)Enum.TipologiaDocumento.OrdineDaCliente);
                        TipoDocumentoPrepagati.HiddenValues.Add((int)Enum.TipologiaDocumento.PackingList);
                    }
                    // Transport data is reloaded only when the saved simulation has master rows.
                    if (Entity.Simulazione != null && !Entity.Simulazione.Master.IsEmpty)
                        LeggiDatiTrasporto(0);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Metodo invocato prima di un'azione
        /// </summary>
        /// <param name="action">Tipo di azione</param>
        /// <returns>Lista di messaggi da visualizzare</returns>
        protected override MessageList OnBeforeAction(string action)
        {
            MessageList result = base.OnBeforeAction(action);

            // Only a jump to the last phase from "Filtri" builds the criteria list, and it does so
            // before the action runs.
            if (action == "LastPhase")
            {
                switch (Entity.CurrentState)
                {
                    case "Filtri":
                        Entity.CreaListaCriteriTrasformazione();
                        break;
                    default:
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Metodo invocato a seguito di una CommandAction
        /// </summary>
        /// <param name="action">CommandAction appena eseguita</param>
        protected override void OnAction(string action)
        {
            base.OnAction(action);
            switch (action)
            {
                // These actions need nothing beyond the base handling.
                case "FirstPhase":
                case "LastPhase":
                case "Clean":
                    break;
                case "CMStampaDocumento":
                    {
                        // Prints the document on the current row of the positive-outcome grid; the
                        // direct cast requires that row to be a TestaEsitoPositivo.
                        if (base.EsitoResult.PositiveControlDescriptor.CurrentItem != null)
                        {
                            var tsterEsito = (TestaEsitoPositivo)base.EsitoResult.PositiveControlDescriptor.CurrentItem;
                            StampaDocumentoEsito(tsterEsito.IdDocumento, tsterEsito.NumeroDocumento, tsterEsito.DataDocumento);
                        }
                        break;
                    }
                case "CMVisualizzaAnagrafica":
                    {
                        var item = ClientiFatturazione.CurrentItem as ClientiFatturazioneDifferita;
                        if (item != null)
                            VisualizzaAnagrafica(item.IdAnagrafica);
                    }
                    break;
                case "CMVisualizzaTesteDocumento":
                    {
                        var item = TesteDocumentoFatturazione.CurrentItem as TesteDocumentoFatturazioneDifferita;
                        if (item != null)
                            VisualizzaDocumento(Entity.TipoDocumentoOrigine, item.IdDocumento);
                    }
                    break;
            }
        }
        /// <summary>
        /// Resets RegistraMagazzino to editable first, so a lock from an earlier pass does not
        /// persist. It is then locked again only if "RegistraMagazzino" is among the read-only
        /// operations.
        /// </summary>
        protected override void ImpostaReadOnlyValue()
        {
            base.ImpostaReadOnlyValue();
            RegistraMagazzino.IsReadOnly = false;
            foreach (string operazione in Entity.OperazioniDocumenti.ReadOnlyValues)
            {
                if (operazione == "RegistraMagazzino")
                    RegistraMagazzino.IsReadOnly = true;
            }
        }
        protected override FincatoDocumentoOperativoEntity SetFincatoSpecializzatoElenco<T>(string elencoIdDocGenerati)
        {
            // Both overrides cast the base fincato to FincatoFatturaEmessaEntity and copy
            // StampaSchedaTrasporto from the entity. The local print helpers request that type as
            // T.
            var fincato = base.SetFincatoSpecializzatoElenco<T>(elencoIdDocGenerati) as FincatoFatturaEmessaEntity;
            fincato.StampaSchedaTrasporto = Entity.StampaSchedaTrasporto;
            return fincato;
        }
        protected override FincatoDocumentoOperativoEntity SetFincatoSpecializzato<T>(int idDocumento, string numeroDocumento, DateTime dataDocumento)
        {
            var fincato = base.SetFincatoSpecializzato<T>(idDocumento, numeroDocumento, dataDocumento) as FincatoFatturaEmessaEntity;
            fincato.StampaSchedaTrasporto = Entity.StampaSchedaTrasporto;
            return fincato;
        }

        /// <summary>
        /// The fixed text that this manager supplies as its description.
        /// </summary>
        protected override string ComponiDescrizione()
        {
            return "Fatturazione Interventi";
        }

        /// <summary>
        /// Accompagnatoria is copied only when the destination document properties are known;
        /// RegistraMagazzino is always taken from the entity.
        /// </summary>
        protected override OperazioniDocumentiParamEntity ImpostaOperazioniDocumentiParamEntity()
        {
            var entityParam = base.ImpostaOperazioniDocumentiParamEntity();
            if (mProprietaDocumentoDestinazione != null)
            {
                entityParam.Accompagnatoria = mProprietaDocumentoDestinazione.Accompagnatoria;
            }
            entityParam.RegistraMagazzino = Entity.RegistraMagazzino;
            return entityParam;
        }
        #endregion

        #region Methods
        /// <summary>
        /// A non-blank ClasseIntervento is enough when the base check fails. For example, if the
        /// base returns false, "  " keeps the result false, while "A" makes it true.
        /// </summary>
        protected override bool CheckFiltri()
        {
            bool filtroOk = base.CheckFiltri();
            if (!filtroOk)
            {
                if (String.IsNullOrWhiteSpace(Entity.ClasseIntervento))
                    filtroOk = false;
                else
                    filtroOk = true;
            }
            return filtroOk;
        }

        /// <summary>
        /// Keeps the base filters and adds its own conditions.
        /// </summary>
        protected override void CriterioTrasformazione_BrowserFilter(BrowserFilterArg arg)
        {
            base.CriterioTrasformazione_BrowserFilter(arg);

            // The pattern combines parameters by name. The two added below restrict the
            // criterion's destination type to FatturaEmessa or RicevutaFiscale, and that pair is
            // ANDed with DocumentoOrigine.
            arg.Filters.ForceWherePattern = "(DocumentoOrigine AND (FatturaEmessa OR RicevutaFiscale))";
            arg.Filters.Add(new DataParameter("FatturaEmessa", "TipoDocumentoDestinazione", "STDCriteriTrasformazioneTeste", DataType.Int, Operator.Equal, Enum.TipologiaDocumento.FatturaEmessa));
            arg.Filters.Add(new DataParameter("RicevutaFiscale", "TipoDocumentoDestinazione", "STDCriteriTrasformazioneTeste", DataType.Int, Operator.Equal, Enum.TipologiaDocumento.RicevutaFiscale));
        }

        private void StampaElencoDocumentiEsito(string elencoIdDocGenerati)
        {
            var fincato = SetFincatoSpecializzatoElenco<FincatoFatturaEmessaEntity>(elencoIdDocGenerati) as FincatoFatturaEmessaEntity;
            // Sends the report straight to print with mReportView, rather than only showing it.
            ClientCommand.ShowReport(mReportView, fincato, null, null, PrintAction.Print);
        }

        private void StampaDocumentoEsito(int idDocumento, string numeroDocumento, DateTime dataDocumento)
        {
            // Prints a single document chosen from the outcome grid, with the same fincato
            // specialisation as the list print.
            var fincato = SetFincatoSpecializzato<FincatoFatturaEmessaEntity>(idDocumento, numeroDocumento, dataDocumento);
            ClientCommand.ShowReport(mReportView, fincato, null, null, PrintAction.Print);
        }

        private void VisualizzaAnagrafica(int idAnagrafica)
        {
            // Opens the client card for the given id; OnAllowAction only enables this when the id
            // is positive.
            ClientCommand.ShowCard("AnagraficaClienti", idAnagrafica);
        }

        /// <summary>
        /// Ricerca nella lista dei Documenti modificabili e imposta le proprietà
        /// per la gestione dei dati.
        /// </summary>
        /// <param name="index">Indice del documento nella lista</param>
        private void LeggiDatiTrasporto(int index)
        {
            // Does nothing when no editable data was deserialized. Callers pass 0, so the first
            // document's values are loaded.
            if (Entity.DatiModificabili != null)
            {
                // Sets the mLeggiDatiModificabili flag before the input properties are assigned.
                mLeggiDatiModificabili = true;
                // Copies properties, numbering class and both dates into the entity's input
                // fields, so the form shows the chosen document's transport data.
                Entity.ProprietaInput = Entity.DatiModificabili[index].Proprieta;
                Entity.ClasseNumerazioneInput = Entity.DatiModificabili[index].ClasseNumerazione;
                Entity.DataDocumentoInput = Entity.DatiModificabili[index].DataDocumento;
                Entity.DataRegistrazioneInput = Entity.DatiModificabili[index].DataRegistrazione;
            }
        }
        #endregion
    }
}
