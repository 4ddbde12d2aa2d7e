/*
 * Holds the filters, options and transport inputs for a wizard that turns subcontractor
 * material-withdrawal documents into a fixed destination document type. The origin and destination
 * types are fixed, and any value assigned to them is discarded. Most backed properties raise a
 * changing/changed notification pair only when the value really changes. RegistraMagazzino comes
 * in from transformation criteria or document operations, and CreaListaCriteriTrasformazione
 * copies it back into the first criteria entry after the base class builds the list.
 * GeneraParametriDettagli turns one morphing result row into the ParametriDettagli used for its
 * movement details, mixing row data with entity-wide values such as the registration date.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Terzisti
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public partial class PrelievoMaterialiTerzistaEntity : DocumentMorphingEntity
    {
        /// <summary>
        /// Each new instance starts with the inherited IsFatturazione flag cleared, and nothing
        /// else in this class sets that flag again.
        /// </summary>
        public PrelievoMaterialiTerzistaEntity()
        {
            IsFatturazione = false;
        }

        /// <summary>
        /// The origin type is fixed to PRELIEVO_MATERIALI_TERZISTI. GeneraParametriDettagli reads
        /// it three times (TipoFamiglia, TipoDocumento, TipoDocumentoCollegato), so every generated
        /// row carries this same type whatever the caller assigned.
        /// </summary>
        [DataMember]
        [DataParameter(Group = ParameterGroup.PARAM_GROUP_FILTRI, Name = Fields.TipoDocumento)]
        public override TipologiaDocumento TipoDocumentoOrigine
        {
            get
            {
                return TipologiaDocumento.PRELIEVO_MATERIALI_TERZISTI;
            }
            // The empty setter drops any assigned value, so a deserialized or bound value can
            // never replace the fixed type returned by the getter.
            set { }
        }

        /// <summary>
        /// The destination type is fixed in the same way. Assignments are discarded, and the getter
        /// always returns DDTEmessoAFornitore.
        /// </summary>
        [DataMember]
        [DataParameter(Group = ParameterGroup.PARAM_GROUP_FILTRI, Name = Fields.TipoDocumentoDestinazione)]
        public override TipologiaDocumento TipoDocumentoDestinazione
        {
            get
            {
                return TipologiaDocumento.DDTEmessoAFornitore;
            }
            set {}
        }

        /// <summary>
        /// These four auto-properties raise no change notifications when assigned, unlike the
        /// backed properties further down.
        /// </summary>
        [DataMember]
        public string DatiCreazioneDocumentoPrelievoMaterialiTerzista {get; set;}

        [DataMember]
        public bool SoloRighePrelievoTerzista { get; set; }

        [DataMember]
        public bool AggiornamenteQtaPrelievoEffettuato { get; set; }

        [DataMember]
        public TempTable TabellaDettagliMovimentazioneTerzista { get; set; }

        /// <summary>
        /// ArticoloDa and ArticoloA are stored as independent strings. Nothing here checks that the
        /// From value sorts before the To value or that either is non-null.
        /// </summary>
        private string mArticoloDa;

        [DataMember]
        [StringLen(50)]
        public string ArticoloDa
        {
            get { return mArticoloDa; }
            set
            {
                // String inequality compares by value, so assigning an equal string raises
                // nothing. When the value does change, Changing fires before the field is written
                // and Changed fires after, which gives listeners both the old and the new state.
                if (mArticoloDa != value)
                {
                    RaiseNotifyPropertyChanging(Fields.ArticoloDa);
                    mArticoloDa = value;
                    RaiseNotifyPropertyChanged(Fields.ArticoloDa);
                }
            }
        }

        private string mArticoloA;

        [DataMember]
        [StringLen(50)]
        public string ArticoloA
        {
            get { return mArticoloA; }
            set
            {
                if (mArticoloA != value)
                {
                    RaiseNotifyPropertyChanging(Fields.ArticoloA);
                    mArticoloA = value;
                    RaiseNotifyPropertyChanged(Fields.ArticoloA);
                }
            }
        }

        private string mDescrizione;

        [DataMember]
        [StringLen(1024)]
        [DataParameter(Group = ParameterGroup.PARAM_GROUP_FILTRI, Name = "")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging(Fields.Descrizione);
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged(Fields.Descrizione);
                }
            }
        }

        /// <summary>
        /// The three Considera flags below default to false and follow the same notify-on-change
        /// pattern. Nothing in this class reads them.
        /// </summary>
        private bool mConsideraMateriePrimeDisponibiliTerzista;

        [DataMember]
        [DataParameter(Group = ParameterGroup.PARAM_GROUP_FILTRI, Name = "")]
        public bool ConsideraMateriePrimeDisponibiliTerzista
        {
            get
            {
                return mConsideraMateriePrimeDisponibiliTerzista;
            }
            set
            {
                if (mConsideraMateriePrimeDisponibiliTerzista != value)
                {
                    RaiseNotifyPropertyChanging(Fields.ConsideraMateriePrimeDisponibiliTerzista);
                    mConsideraMateriePrimeDisponibiliTerzista = value;
                    RaiseNotifyPropertyChanged(Fields.ConsideraMateriePrimeDisponibiliTerzista);
                }
            }
        }

        private bool mConsideraImpegnatoPressoTerzista;

        [DataMember]
        [DataParameter(Group = ParameterGroup.PARAM_GROUP_FILTRI, Name = "")]
        public bool ConsideraImpegnatoPressoTerzista
        {
            get
            {
                return mConsideraImpegnatoPressoTerzista;
            }
            set
            {
                if (mConsideraImpegnatoPressoTerzista != value)
                {
                    RaiseNotifyPropertyChanging(Fields.ConsideraImpegnatoPressoTerzista);
                    mConsideraImpegnatoPressoTerzista = value;
                    RaiseNotifyPropertyChanged(Fields.ConsideraImpegnatoPressoTerzista);
                }
            }
        }

        private bool mConsideraArticoliDisponibili;

        [DataMember]
        [DataParameter(Group = ParameterGroup.PARAM_GROUP_FILTRI, Name = "")]
        public bool ConsideraArticoliDisponibili
        {
            get
            {
                return mConsideraArticoliDisponibili;
            }
            set
            {
                if (mConsideraArticoliDisponibili != value)
                {
                    RaiseNotifyPropertyChanging(Fields.ConsideraArticoliDisponibili);
                    mConsideraArticoliDisponibili = value;
                    RaiseNotifyPropertyChanged(Fields.ConsideraArticoliDisponibili);
                }
            }
        }

        private string mClasseOrdine;

        [DataMember]
        [StringLen(10)]
        [DataParameter(Group = ParameterGroup.PARAM_GROUP_FILTRI, Name = "")]
        public string ClasseOrdine
        {
            get { return mClasseOrdine; }
            set
            {
                if (mClasseOrdine != value)
                {
                    RaiseNotifyPropertyChanging(Fields.ClasseOrdine);
                    mClasseOrdine = value;
                    RaiseNotifyPropertyChanged(Fields.ClasseOrdine);
                }
            }
        }

        private string mCausaleUtilizzoMaterialiPrelievo;

        /// <summary>
        /// Unlike the filter properties above, this code is grouped under "Selezioni". It holds
        /// only a string, and the resolved causal object is kept separately in
        /// CausaleUtilizzoMaterialiPrelievoEDI.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Selezioni", Name = "")]
        public string CausaleUtilizzoMaterialiPrelievo
        {
            get
            {
                return mCausaleUtilizzoMaterialiPrelievo;
            }
            set
            {
                if (mCausaleUtilizzoMaterialiPrelievo != value)
                {
                    RaiseNotifyPropertyChanging(Fields.CausaleUtilizzoMaterialiPrelievo);
                    mCausaleUtilizzoMaterialiPrelievo = value;
                    RaiseNotifyPropertyChanged(Fields.CausaleUtilizzoMaterialiPrelievo);
                }
            }
        }

        /// <summary>
        /// The setter is protected, so outside code sets this through
        /// SetCausaleUtilizzoMaterialiPrelievo. Nothing here keeps it in step with the
        /// CausaleUtilizzoMaterialiPrelievo string.
        /// </summary>
        [DataMember]
        public CausaliMagazzino CausaleUtilizzoMaterialiPrelievoEDI { get; protected set; }

        /// <summary>
        /// RegistraMagazzino is written by SetCriteriTraformazione (only when defaults apply) and
        /// by SetOperazioniDocumenti (always). CreaListaCriteriTrasformazione reads it back out.
        /// </summary>
        private bool mRegistraMagazzino;

        [DataMember]
        [DataParameter(Group = "Selezioni", Name = "")]
        public bool RegistraMagazzino
        {
            get
            {
                return mRegistraMagazzino;
            }
            set
            {
                if (mRegistraMagazzino != value)
                {
                    RaiseNotifyPropertyChanging(Fields.RegistraMagazzino);
                    mRegistraMagazzino = value;
                    RaiseNotifyPropertyChanged(Fields.RegistraMagazzino);
                }
            }
        }
        
        [DataMember]
        [NoTemplate]
        public bool MagazzinoDaAggiornare { get; set; }

        /// <summary>
        /// Copies the flag from the given Esercizio. A null argument throws a
        /// NullReferenceException. The bool is copied by value, so later changes to that Esercizio
        /// are not seen here.
        /// </summary>
        public void SetEsercizio(Common.Esercizio esercizio)
        {
            this.MagazzinoDaAggiornare = esercizio.MagazzinoDaAggiornare;
        }

        [DataMember]
        public List<PrelievoMaterialiTerzistaDatiModificabili> DatiModificabili { get; set; }

        /// <summary>
        /// Returns a new list on each call, with the five state names in wizard order. Reordering
        /// or renaming them changes the states the base class works with.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            return new List<string>
            {
                "Filtri", "Selezione", "Simulazione", "ListaControllo", "Esito"
            };
        }

        public override void SetCriteriTraformazione(CriteriTrasformazione criteriTrasformazione, bool applicaDefault)
        {
            // The base call runs first, so its own defaults are applied before this class decides
            // about RegistraMagazzino.
            base.SetCriteriTraformazione(criteriTrasformazione, applicaDefault);
            // When applicaDefault is false, RegistraMagazzino keeps its current value instead of
            // taking the one from the criteria. For example, a user's true choice survives a call
            // with applicaDefault=false and criteria holding false.
            if (applicaDefault)
                this.RegistraMagazzino = criteriTrasformazione.RegistraMagazzino;
        }

        public override void CreaListaCriteriTrasformazione()
        {
            base.CreaListaCriteriTrasformazione();
            // Only the first criteria entry receives the flag, and it must exist after the base
            // call. An empty list would make this index fail.
            this.CriteriTrasformazioneInfoList[0].RegistraMagazzino = this.RegistraMagazzino;
        }

        public override void SetOperazioniDocumenti(OperazioniDocumenti operazioniDocumento)
        {
            base.SetOperazioniDocumenti(operazioniDocumento);
            // Unlike SetCriteriTraformazione, this overwrites RegistraMagazzino unconditionally
            // with the operations' value.
            this.RegistraMagazzino = operazioniDocumento.RegistraMagazzino;
        }
        
        public void SetCausaleUtilizzoMaterialiPrelievo(CausaliMagazzino causaleUtilizzoMaterialiPrelievoEDI)
        {
            this.CausaleUtilizzoMaterialiPrelievoEDI = causaleUtilizzoMaterialiPrelievoEDI;
        }

        private TempTable mDocumentMorphingDocumenti;
        [DataMember]
        public TempTable DocumentMorphingDocumenti
        {
            get { return mDocumentMorphingDocumenti; }
            set
            {
                // Both sides are cast to object, so this is a reference comparison that bypasses
                // any == overload on TempTable. A different instance with identical contents still
                // raises the notifications.
                if ((object)mDocumentMorphingDocumenti != (object)value)
                {
                    RaiseNotifyPropertyChanging(Fields.DocumentMorphingDocumenti);
                    mDocumentMorphingDocumenti = value;
                    RaiseNotifyPropertyChanged(Fields.DocumentMorphingDocumenti);
                }
            }
        }

        /// <summary>
        /// Builds detail parameters for one morphing result row. Row identity, quantities, units of
        /// measure, causals, deposits, and lot, serial and variant settings are copied from its
        /// RigaDocumento. The movement detail lists are passed on as they are, and the
        /// morphing/import/subcontractor flags are fixed to true. A null result or a null
        /// RigaDocumento throws a NullReferenceException.
        /// </summary>
        public ParametriDettagli GeneraParametriDettagli(RigaDocumentoMorphingResult rigaDocumentoMorphingResult, bool consideraMateriePrimeTerzista, decimal qtaUtilizzataTerzista, DateTime dataCalcoloDisponibile)
        {
            var parametri = new ParametriDettagli();
            var rigaDocumento = rigaDocumentoMorphingResult.RigaDocumento;
            parametri.DettagliMovimentazione = rigaDocumentoMorphingResult.DettagliMovimentazione;
            parametri.DettagliMovimentazioneSostituzione = rigaDocumentoMorphingResult.DettagliMovimentazioneSostituzione;
            parametri.IsReadOnly = false;
            // TipoFamiglia is derived from the fixed origin type, so it is the same for every row
            // this method builds.
            parametri.TipoFamiglia = UtilityGestionale.TipoFamiglia(this.TipoDocumentoOrigine);
            parametri.FromMorphing = true;
            parametri.FromImportazione = true;
            parametri.FromMorphingTerzistaProduzione = true;
            // The deposit option comes from the method argument supplied for this row.
            parametri.ConsideraDepositoPresso = consideraMateriePrimeTerzista;
            // The quantity used by the subcontractor is taken from the argument, not from the row.
            // The row's own Quantita and QuantitaBase are copied separately below.
            parametri.QtaUtilizzataTerzista = qtaUtilizzataTerzista;
            parametri.TipoDocumento = this.TipoDocumentoOrigine;
            parametri.IdDocumento = rigaDocumento.IdDocumento;
            // The registration date comes from the entity, not the row, so every row built in one
            // run shares the same date.
            parametri.DataRegistrazione = base.DataRegistrazione;
            parametri.IdRiga = rigaDocumento.IdRiga;
            parametri.Articolo = rigaDocumento.Articolo;
            parametri.Quantita = rigaDocumento.Quantita;
            parametri.QuantitaBase = rigaDocumento.QuantitaBase;
            parametri.FattoreConversione = rigaDocumento.FattoreConversione;
            parametri.FattoreConversioneVariabile = rigaDocumento.FattoreConversioneVariabile;
            parametri.UnitaMisura = rigaDocumento.UnitaMisura;
            parametri.UnitaMisuraBase = rigaDocumento.UnitaMisuraBase;
            parametri.ValoreUnitario = rigaDocumento.ValoreUnitario;
            parametri.Causale1 = rigaDocumento.Causale1;
            parametri.Causale1_MovimentoDaDepositoADeposito = rigaDocumento.Causale1_MovimentoDaDepositoADeposito;
            parametri.Causale1_FlagQtaDisponibile = rigaDocumento.Causale1_FlagQtaDisponibile;
            parametri.Causale2 = rigaDocumento.Causale2;
            parametri.Deposito1 = rigaDocumento.Deposito1;
            parametri.Deposito1_GestisceUbicazioni = rigaDocumento.Deposito1_GestisceUbicazioni;
            parametri.Deposito1_NumeroCoordinate = rigaDocumento.Deposito1_NumeroCoordinate;
            parametri.Causale2_MovimentoDaDepositoADeposito = rigaDocumento.Causale2_MovimentoDaDepositoADeposito;
            parametri.Causale2_FlagQtaDisponibile = rigaDocumento.Causale2_FlagQtaDisponibile;
            parametri.Deposito2 = rigaDocumento.Deposito2;
            parametri.Deposito2_GestisceUbicazioni = rigaDocumento.Deposito2_GestisceUbicazioni;
            parametri.Deposito2_NumeroCoordinate = rigaDocumento.Deposito2_NumeroCoordinate;
            parametri.GestitoLotti = rigaDocumento.GestitoLotti;
            parametri.LottiAutomatici = rigaDocumento.LottiAutomatici;
            parametri.GeneraCodiceLottoPreSalvataggio = rigaDocumento.GeneraCodiceLottoPreSalvataggio;
            parametri.ClasseNumerazioneLotti = rigaDocumento.ClasseNumerazioneLotti;
            parametri.GestitoMatricole = rigaDocumento.GestitoMatricole;
            parametri.MatricoleAutomatiche = rigaDocumento.MatricoleAutomatiche;
            parametri.GeneraCodiceMatricolaPreSalvataggio = rigaDocumento.GeneraCodiceMatricolaPreSalvataggio;
            parametri.ClasseNumerazioneMatricole = rigaDocumento.ClasseNumerazioneMatricole;
            parametri.MatricolaEsterna = rigaDocumento.MatricolaEsterna;
            parametri.MatricolaEsternaObbligatoria = rigaDocumento.MatricolaEsternaObbligatoria;
            parametri.GestitoVarianti = rigaDocumento.GestitoVarianti;
            parametri.NumeroVarianti = rigaDocumento.NumeroVarianti;
            // The linked-document fields repeat the row's own document id, row id and origin type,
            // so the details point back at the row they were built from.
            parametri.IdDocumentoCollegato = rigaDocumento.IdDocumento;
            parametri.IdRigaDocumentoCollegata = rigaDocumento.IdRiga;
            parametri.TipoDocumentoCollegato = this.TipoDocumentoOrigine;
            // The availability date is a separate caller argument, so availability can be computed
            // at a date other than DataRegistrazione. VisualizzaDisponibile is always set to true.
            parametri.DataCalcoloDisponibile = dataCalcoloDisponibile;
            parametri.VisualizzaDisponibile = true;

            return parametri;
        }

        /// <summary>
        /// From here to the end, the transport input properties have no DataMember attribute, so a
        /// DataContract serializer leaves them out and their values stay on the local instance
        /// only.
        /// </summary>
        private string mAspettoInput;

        [NoTemplate]
        public string AspettoInput
        {
            get { return mAspettoInput; }
            set
            {
                if (mAspettoInput != value)
                {
                    RaiseNotifyPropertyChanging(Fields.AspettoInput);
                    mAspettoInput = value;
                    RaiseNotifyPropertyChanged(Fields.AspettoInput);
                }
            }
        }

        private string mPortoInput;

        [NoTemplate]
        public string PortoInput
        {
            get { return mPortoInput; }
            set
            {
                if (mPortoInput != value)
                {
                    RaiseNotifyPropertyChanging(Fields.PortoInput);
                    mPortoInput = value;
                    RaiseNotifyPropertyChanged(Fields.PortoInput);
                }
            }
        }

        private string mCausaleTrasportoInput;

        [NoTemplate]
        public string CausaleTrasportoInput
        {
            get { return mCausaleTrasportoInput; }
            set
            {
                if (mCausaleTrasportoInput != value)
                {
                    RaiseNotifyPropertyChanging(Fields.CausaleTrasportoInput);
                    mCausaleTrasportoInput = value;
                    RaiseNotifyPropertyChanged(Fields.CausaleTrasportoInput);
                }
            }
        }

        private string mOraTrasportoInput;

        [NoTemplate]
        public string OraTrasportoInput
        {
            get { return mOraTrasportoInput; }
            set
            {
                if (mOraTrasportoInput != value)
                {
                    RaiseNotifyPropertyChanging(Fields.OraTrasportoInput);
                    mOraTrasportoInput = value;
                    RaiseNotifyPropertyChanged(Fields.OraTrasportoInput);
                }
            }
        }

        /// <summary>
        /// Until it is assigned, this holds DateTime.MinValue. Assigning MinValue again raises no
        /// notification.
        /// </summary>
        private DateTime mDataTrasportoInput;

        [NoTemplate]
        public DateTime DataTrasportoInput
        {
            get { return mDataTrasportoInput; }
            set
            {
                if (mDataTrasportoInput != value)
                {
                    RaiseNotifyPropertyChanging(Fields.DataTrasportoInput);
                    mDataTrasportoInput = value;
                    RaiseNotifyPropertyChanged(Fields.DataTrasportoInput);
                }
            }
        }

        private string mTrasportoInput;

        [NoTemplate]
        public string TrasportoInput
        {
            get { return mTrasportoInput; }
            set
            {
                if (mTrasportoInput != value)
                {
                    RaiseNotifyPropertyChanging(Fields.TrasportoInput);
                    mTrasportoInput = value;
                    RaiseNotifyPropertyChanged(Fields.TrasportoInput);
                }
            }
        }

        /// <summary>
        /// The integer inputs default to zero, and assigning zero to a fresh instance raises
        /// nothing because the value does not change.
        /// </summary>
        private int mIndirizzoSpedizioneMerceInput;

        [NoTemplate]
        public int IndirizzoSpedizioneMerceInput
        {
            get { return mIndirizzoSpedizioneMerceInput; }
            set
            {
                if (mIndirizzoSpedizioneMerceInput != value)
                {
                    RaiseNotifyPropertyChanging(Fields.IndirizzoSpedizioneMerceInput);
                    mIndirizzoSpedizioneMerceInput = value;
                    RaiseNotifyPropertyChanged(Fields.IndirizzoSpedizioneMerceInput);
                }
            }
        }

        private int mVettore1Input;

        [NoTemplate]
        public int Vettore1Input
        {
            get { return mVettore1Input; }
            set
            {
                if (mVettore1Input != value)
                {
                    RaiseNotifyPropertyChanging(Fields.Vettore1Input);
                    mVettore1Input = value;
                    RaiseNotifyPropertyChanged(Fields.Vettore1Input);
                }
            }
        }

        private int mVettore2Input;

        [NoTemplate]
        public int Vettore2Input
        {
            get { return mVettore2Input; }
            set
            {
                if (mVettore2Input != value)
                {
                    RaiseNotifyPropertyChanging(Fields.Vettore2Input);
                    mVettore2Input = value;
                    RaiseNotifyPropertyChanged(Fields.Vettore2Input);
                }
            }
        }

        private int mVettore3Input;

        [NoTemplate]
        public int Vettore3Input
        {
            get { return mVettore3Input; }
            set
            {
                if (mVettore3Input != value)
                {
                    RaiseNotifyPropertyChanging(Fields.Vettore3Input);
                    mVettore3Input = value;
                    RaiseNotifyPropertyChanged(Fields.Vettore3Input);
                }
            }
        }

        private int mTotaleNumeroColliInput;

        [NoTemplate]
        public int TotaleNumeroColliInput
        {
            get { return mTotaleNumeroColliInput; }
            set
            {
                if (mTotaleNumeroColliInput != value)
                {
                    RaiseNotifyPropertyChanging(Fields.TotaleNumeroColliInput);
                    mTotaleNumeroColliInput = value;
                    RaiseNotifyPropertyChanged(Fields.TotaleNumeroColliInput);
                }
            }
        }

        /// <summary>
        /// Decimal inequality compares numeric value, so 1.0 and 1.00 count as equal and do not
        /// trigger a notification.
        /// </summary>
        private decimal mTotalePesoNettoInput;

        [NoTemplate]
        public decimal TotalePesoNettoInput
        {
            get { return mTotalePesoNettoInput; }
            set
            {
                if (mTotalePesoNettoInput != value)
                {
                    RaiseNotifyPropertyChanging(Fields.TotalePesoNettoInput);
                    mTotalePesoNettoInput = value;
                    RaiseNotifyPropertyChanged(Fields.TotalePesoNettoInput);
                }
            }
        }

        /// <summary>
        /// This property and the two after it carry no NoTemplate attribute, unlike the inputs
        /// above. They otherwise follow the same notify-on-change pattern.
        /// </summary>
        private decimal mTotalePesoLordoInput;
        public decimal TotalePesoLordoInput
        {
            get { return mTotalePesoLordoInput; }
            set
            {
                if (mTotalePesoLordoInput != value)
                {
                    RaiseNotifyPropertyChanging(Fields.TotalePesoLordoInput);
                    mTotalePesoLordoInput = value;
                    RaiseNotifyPropertyChanged(Fields.TotalePesoLordoInput);
                }
            }
        }

        private decimal mTotaleCubaggioInput;
        public decimal TotaleCubaggioInput
        {
            get { return mTotaleCubaggioInput; }
            set
            {
                if (mTotaleCubaggioInput != value)
                {
                    RaiseNotifyPropertyChanging(Fields.TotaleCubaggioInput);
                    mTotaleCubaggioInput = value;
                    RaiseNotifyPropertyChanged(Fields.TotaleCubaggioInput);
                }
            }
        }

        private bool mCalcoloImballaggioAutomaticoInput;
        public bool CalcoloImballaggioAutomaticoInput
        {
            get { return mCalcoloImballaggioAutomaticoInput; }
            set
            {
                if (mCalcoloImballaggioAutomaticoInput != value)
                {
                    RaiseNotifyPropertyChanging(Fields.CalcoloImballaggioAutomaticoInput);
                    mCalcoloImballaggioAutomaticoInput = value;
                    RaiseNotifyPropertyChanged(Fields.CalcoloImballaggioAutomaticoInput);
                }
            }
        }
    }
}
