/*
 * Drives a multi-step article reorder wizard that turns selected origin document rows into new
 * documents through a WizardCommand, across the states "Impostazioni", "Simulazione" and "Esito".
 * Edits to filter fields only flag the entity for recalculation. Edits to the *Input fields are
 * copied into Entity.DatiModificabili, one entry per simulated document, picked by the current
 * simulation head's IdDocRelationInfo minus one. LeggiDatiTrasporto copies the other way, from an
 * entry back into the *Input fields. The list is rebuilt from serialized creation data after
 * NextPhase once the state is "Simulazione".
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;

namespace Pellarex.Acquisti
{
    public class RiordinoArticoliManager : DocumentMorphingManager
    {
        /// <summary>
        /// Origin-document properties fetched when CriterioTrasformazione becomes positive; the
        /// supplier types and the VAT-inclusive flag are set from it only when it reports IsValid.
        /// </summary>
        private ProprietaDocumentoVendita mProprietaDocumento;

        /// <summary>
        /// Articoli and RigheOrdini_RagioneSociale get their lookup views in OnInit;
        /// TipoFornitoreAcquisto and DataPresuntoDisponibile have their read-only state switched by
        /// OnDataLoaded and OnDataChanged.
        /// </summary>
        public CodeControlDescriptor Articoli { get; protected set; }
        public ControlDescriptor DataPresuntoDisponibile { get; protected set; }
        public ComboControlDescriptor TipoFornitoreAcquisto { get; protected set; }
        public CodeControlDescriptor RigheOrdini_RagioneSociale { get; protected set; }

        public RiordinoArticoliManager()
        { }

        /// <summary>
        /// Hides the base Entity with a typed view via an as-cast, so it yields null if the loaded
        /// entity is of another type.
        /// </summary>
        public new RiordinoArticoliEntity Entity { get { return mEntity as RiordinoArticoliEntity; } }

        public override void OnInit()
        {
            base.OnInit();
            // OnDataChanged later uses this command's AlbeTor to fetch document properties, so it
            // must exist before any CriterioTrasformazione change.
            mServerCommand = CreateCommand<WizardCommand>();
            // Rows can only be edited in the columns that RigheSelezione_BeforeDataEdit allows,
            // and never added by hand.
            RigheSelezione.BeforeDataEdit = RigheSelezione_BeforeDataEdit;
            RigheSelezione.AllowAddNew = false;
            Articoli.ViewName = "AnagraficaArticoli";
            RigheOrdini_RagioneSociale.ViewName = "AnagraficaFornitori";
            RigheOrdini_RagioneSociale.BrowserFilter = RigheOrdini_RagioneSociale_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Reapplied after every load: supplier type stays locked until a positive
            // CriterioTrasformazione, and the availability date stays locked until
            // ConsideraPresuntoDisponibile is set.
            RigheSelezione.AllowAddNew = false;
            TipoFornitoreAcquisto.IsReadOnly = true;
            DataPresuntoDisponibile.IsReadOnly = true;
        }

        protected override bool OnAllowAction(string action)
        {
            RigaDocumentoOrigine rdo = RigheSelezione.CurrentItem as RigaDocumentoOrigine;
            switch (action)
            {
                case "LastPhase":
                    // LastPhase is refused while still in "Impostazioni", even when the base would
                    // allow it.
                    return base.OnAllowAction(action) && Entity.CurrentState != "Impostazioni";

                // Enabled only with a selected row that is managed by details or locations, or by
                // variants; the result is the OR of the two flags.
                case "CMDettagliMovimentazione":
                    if (rdo == null)
                        return false;
                    bool mask = rdo.GestitoDettagliOrUbicazioni;
                    if (!mask)
                        mask = rdo.GestitoVarianti;
                    return mask;

                default:
                    return base.OnAllowAction(action);
            }
        }

        protected override MessageList OnBeforeAction(string action)
        {
            MessageList ml = base.OnBeforeAction(action);
            // Builds the transformation criteria list after the base checks, on leaving
            // "Impostazioni", whether or not ml already holds messages.
            if (action == "NextPhase" && Entity.CurrentState == "Impostazioni")
                Entity.CreaListaCriteriTrasformazione();
            return ml;
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            RigaDocumentoOrigine rdo = RigheSelezione.CurrentItem as RigaDocumentoOrigine;
            switch (action)
            {
                case "Clean":
                    break;
                case "CMVisualizzaTesteDocumento":
                    // Opens the origin document of the selected row; with no selection nothing
                    // happens.
                    if (rdo != null)
                        VisualizzaDocumento(Entity.TipoDocumentoOrigine, rdo.IdDocumento);
                    break;
                default:
                    break;
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            int idx = 0;
            if (TesteSimulazione.CurrentItem != null)
            {
                // IdDocRelationInfo is 1-based, so a head with IdDocRelationInfo 3 maps to
                // DatiModificabili[2].
                idx = (Convert.ToInt32((TesteSimulazione.CurrentItem as TestaSimulazioneDocumentoRiordino).IdDocRelationInfo) - 1);
                switch (e.Property)
                {
                    case "DataDocumentoInput":
                        Entity.DatiModificabili[idx].DataDocumento = Entity.DataDocumentoInput;
                        // Each user edit below clears mLeggiDatiModificabili, which
                        // LeggiDatiTrasporto sets true while it loads.
                        mLeggiDatiModificabili = false;
                        break;

                    case "DataRegistrazioneInput":
                        Entity.DatiModificabili[idx].DataRegistrazione = Entity.DataRegistrazioneInput;
                        mLeggiDatiModificabili = false;
                        break;

                    case "DataPresuntaConsegnaRichiestaInput":
                        Entity.DatiModificabili[idx].DataPresuntaConsegnaRichiesta = Entity.DataPresuntaConsegnaRichiestaInput;
                        mLeggiDatiModificabili = false;
                        break;

                    case "DataPresuntaConsegnaConfermataInput":
                        Entity.DatiModificabili[idx].DataPresuntaConsegnaConfermata = Entity.DataPresuntaConsegnaConfermataInput;
                        mLeggiDatiModificabili = false;
                        break;

                    case "ProprietaInput":
                        Entity.DatiModificabili[idx].Proprieta = Entity.ProprietaInput;
                        // The numbering class follows the property only when the lookup returns a
                        // non-blank value; otherwise the current ClasseNumerazioneInput and stored
                        // value are kept.
                        if (!string.IsNullOrWhiteSpace(GetNumerazioneDaProprietaPassivo(Entity.ProprietaInput)))
                        {
                            Entity.ClasseNumerazioneInput = GetNumerazioneDaProprietaPassivo(Entity.ProprietaInput);
                            Entity.DatiModificabili[idx].ClasseNumerazione = Entity.ClasseNumerazioneInput;
                        }
                        mLeggiDatiModificabili = false;
                        break;

                    case "ClasseNumerazioneInput":
                        Entity.DatiModificabili[idx].ClasseNumerazione = Entity.ClasseNumerazioneInput;
                        mLeggiDatiModificabili = false;
                        break;

                    default:
                        break;
                }
            }

            // Runs whether or not a simulation head is selected.
            switch (e.Property)
            {
                case "CriterioTrasformazione":
                    // A positive criterion unlocks supplier type and loads origin properties; a
                    // zero or negative criterion, or invalid properties, resets all three supplier
                    // types to Nessuno.
                    if (Entity.CriterioTrasformazione > 0)
                    {
                        TipoFornitoreAcquisto.IsReadOnly = false;
                        mProprietaDocumento = mServerCommand.AlbeTor.GetProprietaDocumentoVendita(Entity.ProprietaOrigine);
                        if (mProprietaDocumento.IsValid)
                        {
                            Entity.SetFornitoreAcquisto(mProprietaDocumento);
                            // True only when the origin unit value type is Ivato.
                            Entity.ValoreUnitarioIvato = (mProprietaDocumento).TipoValoreUnitario == Enum.TipoValoreUnitario.Ivato;
                        }
                        else
                            AzzeraTipoFornitore();
                    }
                    else
                    {
                        TipoFornitoreAcquisto.IsReadOnly = true;
                        AzzeraTipoFornitore();
                    }
                    break;

                case "ConsideraPresuntoDisponibile":
                    // The date is editable only while ConsideraPresuntoDisponibile is true, and
                    // either way the results must be recalculated.
                    DataPresuntoDisponibile.IsReadOnly = !Entity.ConsideraPresuntoDisponibile;
                    Entity.DaRicalcolare = true;
                    break;

                case "RegistraDocumento":
                    // Reconfigures document operations as SELECTED, writes them back to the
                    // entity, then refreshes read-only states to match.
                    Entity.OperazioniDocumenti.Imposta(ImpostaOperazioniDocumentiParamEntity(), Enum.TipoDataChanged.SELECTED);
                    Entity.SetOperazioniDocumenti(Entity.OperazioniDocumenti);
                    ImpostaReadOnlyValue();
                    break;

                // Changing any selection or filter parameter only marks the results stale through
                // DaRicalcolare instead of recomputing right away.
                case "DataPresuntaConsegnaDa":
                case "ConsideraNoteDocumento":
                case "ConsideraFornitoreRigaOrdine":
                case "DataDocumento":
                case "DataPresuntaConsegnaA":
                case "CategoriaMerceologica":
                case "ClasseOrdine":
                case "StatoOrdine":
                case "Descrizione":
                case "Ordinamento":
                case "Priorita":
                case "Famiglia":
                case "ArticoloDa":
                case "ArticoloA":
                case "CategoriaStatistica":
                case "CategoriaProvvigioni":
                case "ConsideraSottoscorta":
                case "CategoriaValorizzazione":
                case "DataPresuntoDisponibile":
                case "Reparto":
                case "Modello":
                case "Classe":
                case "Natura":
                case "Marca":
                case "TipoFornitore1":
                case "TipoFornitore2":
                case "TipoFornitore3":
                    Entity.DaRicalcolare = true;
                    break;
            }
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
                            ImpostaViewNameDestinazione();
                            break;

                        case "Simulazione":
                            // Simulation messages, if any, are shown under the ComponiDescrizione
                            // title, "Riordino Articoli".
                            if (Entity.MessageListSimulazione.Count > 0)
                                ClientCommand.ShowUserMessage(new TextItem(ComponiDescrizione()), new MessageList(Entity.MessageListSimulazione));
                            // The as-cast gives null if the payload is not a
                            // List<RiordinoDatiModificabili>, and LeggiDatiTrasporto then leaves
                            // the inputs unchanged.
                            Entity.DatiModificabili = SerializeHelper.DataContractDeserialize(Entity.DatiCreazioneDocumentoRiordino) as List<RiordinoDatiModificabili>;
                            // Shows the first simulated document's data, index 0.
                            LeggiDatiTrasporto(0);
                            break;

                        case "Esito":
                            break;
                    }
                    break;
                case "OpenState":
                    // On reopening a saved state, the first document's data is reloaded only when
                    // a simulation with a non-empty master exists.
                    if (Entity.Simulazione != null && !Entity.Simulazione.Master.IsEmpty)
                        LeggiDatiTrasporto(0);
                    break;
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            if (e.Property == "QuantitaEvadibile")
            {
                // The prompt appears only while NoRotturaRiordinoArticoli is false: Yes sets it so
                // later edits pass silently, and No puts back the old quantity, for example 10
                // after a user typed 7.
                if (!Entity.NoRotturaRiordinoArticoli)
                {
                    RigaDocumentoOrigine rdo = e.CurrentItem as RigaDocumentoOrigine;
                    decimal oldValue = Convert.ToDecimal(e.OldValue);
                    if (ClientCommand.ShowUserMessage(new TextItem("Modificando la Quantità Evadibile non verrà eseguito l'accorpamento degli articoli.\nSi desidera continuare?"), UserMessageButton.YesNo) == UserMessageResult.Yes)
                        Entity.NoRotturaRiordinoArticoli = true;
                    else
                        rdo.QuantitaEvadibile = oldValue;
                }
            }
        }

        protected override void CriterioTrasformazione_BrowserFilter(BrowserFilterArg arg)
        {
            base.CriterioTrasformazione_BrowserFilter(arg);
            // Added after the base filters, this keeps only criteria whose destination document
            // type equals Entity.TipoDocumentoDestinazione.
            arg.Filters.Add(new DataParameter("DocumentoDestinazione", "TipoDocumentoDestinazione", "STDCriteriTrasformazioneTeste",
                    DataType.Int, Operator.Equal, Entity.TipoDocumentoDestinazione));
        }

        private void RigheSelezione_BeforeDataEdit(BeforeDataEditArg arg)
        {
            // Only QuantitaEvadibile, RagioneSocialeFornitore and IsSelected are editable; any
            // other column is cancelled with a message.
            if (arg.Property != "QuantitaEvadibile"
                && arg.Property != "RagioneSocialeFornitore"
                && arg.Property != "IsSelected")
                arg.CancelMessage = new TextItem("Campo non editabile");
        }


        private void RigheOrdini_RagioneSociale_BrowserFilter(BrowserFilterArg arg)
        {
            // With validity dates managed, the supplier lookup shows suppliers whose FineValidita
            // is on or after the application date or is null, with the two named parameters ORed
            // by the forced pattern; otherwise no filter is added.
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaFornitori",
                    DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));

                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaFornitori",
                    DataType.Date, Operator.Equal, null));
            }
        }


        protected override void TesteSimulazione_CurrentPositionChanged(CurrentPositionArg arg)
        {
            // A null current item is ignored entirely, base handler included.
            if (arg.CurrentItem != null)
            {
                base.TesteSimulazione_CurrentPositionChanged(arg);
                // Same 1-based mapping as in OnDataChanged: IdDocRelationInfo 1 loads entry 0.
                int idx = (Convert.ToInt32((arg.CurrentItem as TestaSimulazioneDocumentoRiordino).IdDocRelationInfo) - 1);
                LeggiDatiTrasporto(idx);
            }
        }

        protected override string ComponiDescrizione()
        {
            return "Riordino Articoli";
        }

        /// <summary>
        /// Clears all three supplier type slots to Nessuno, used when no valid criterion or origin
        /// properties are available.
        /// </summary>
        private void AzzeraTipoFornitore()
        {
            Entity.TipoFornitore1 = Enum.TipoFornitoreAcquisto.Nessuno;
            Entity.TipoFornitore2 = Enum.TipoFornitoreAcquisto.Nessuno;
            Entity.TipoFornitore3 = Enum.TipoFornitoreAcquisto.Nessuno;
        }

        /// <summary>
        /// Loads the entry at index into the six *Input fields with mLeggiDatiModificabili set
        /// true; index must lie within the list, and a null list leaves everything unchanged.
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
                Entity.DataPresuntaConsegnaRichiestaInput = Entity.DatiModificabili[index].DataPresuntaConsegnaRichiesta;
                Entity.DataPresuntaConsegnaConfermataInput = Entity.DatiModificabili[index].DataPresuntaConsegnaConfermata;
            }
        }
    }


}
