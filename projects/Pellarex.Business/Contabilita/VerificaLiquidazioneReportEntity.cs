/*
 * Carries the parameters of a VAT settlement check report: year, period, date range, register
 * type, print detail, activity options and a totals-only flag. The constructor sets
 * OpzioniDiStampa to NonStampare and TipoRegistroIva to Acquisti, and it creates an empty
 * quarterly map. Trimestrale is read-only and is derived from ParametriIvaTrimestrali for the
 * current Anno; SetPeriodoCorrente uses it to set Periodo from the application date.
 * FetchReportSource and OnIsValid are overridden with empty bodies, so this entity neither selects
 * a report source nor adds validation messages.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.EstroAF;
using System.Text.RegularExpressions;
using Pellarex.Enum;

namespace Pellarex.Contabilita {
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class VerificaLiquidazioneReportEntity : InvioMailBaseReportEntity {
        public VerificaLiquidazioneReportEntity() {
            OpzioniDiStampa = DettaglioLiquidazione.NonStampare;
            TipoRegistroIva = TipoRegistro.Acquisti;
            ParametriIvaTrimestrali = new Dictionary<short, bool>();
        }

        TipoLiquidazioneIva mTipoLiquidazioneIva;
        [DataMember]
        public TipoLiquidazioneIva TipoLiquidazioneIva {
            get {
                return mTipoLiquidazioneIva;
            }
            set {
                if (!(mTipoLiquidazioneIva == value)) {
                    RaiseNotifyPropertyChanging(() => this.TipoLiquidazioneIva);
                    mTipoLiquidazioneIva = value;
                    RaiseNotifyPropertyChanged(() => this.TipoLiquidazioneIva);
                }
            }
        }
        
        /// <summary>
        /// Trimestrale reads this value as its key into ParametriIvaTrimestrali, so changing Anno
        /// can change Trimestrale, but no notification is raised for Trimestrale.
        /// </summary>
        short mAnno;
        [DataMember]
        [MapInputProperty(SourcePropertyName="Anno")]
        public short Anno {
            get {
                return mAnno;
            }
            set {
                if (!(mAnno == value)) {
                    RaiseNotifyPropertyChanging(() => this.Anno);
                    mAnno = value;
                    RaiseNotifyPropertyChanged(() => this.Anno);
                }
            }
        }

        /// <summary>
        /// SetPeriodoCorrente writes a month-based number here, taken from the application date.
        /// </summary>
        short mPeriodo;
        [DataMember]
        [MapInputProperty(SourcePropertyName = "Periodo")]
        public short Periodo {
            get {
                return mPeriodo;
            }
            set {
                if (!(mPeriodo == value)) {
                    RaiseNotifyPropertyChanging(() => this.Periodo);
                    mPeriodo = value;
                    RaiseNotifyPropertyChanged(() => this.Periodo);
                }
            }
        }

        short mPeriodoTabellato;
        [DataMember]
        [MapInputProperty(SourcePropertyName="PeriodoTabellato")]
        public short PeriodoTabellato {
            get {
                return mPeriodoTabellato;
            }
            set {
                if (!(mPeriodoTabellato == value)) {
                    RaiseNotifyPropertyChanging(() => this.PeriodoTabellato);
                    mPeriodoTabellato = value;
                    RaiseNotifyPropertyChanged(() => this.PeriodoTabellato);
                }
            }
        }

        DateTime mDataDa;
        [DataMember]
        public DateTime DataDa {
            get {
                return mDataDa;
            }
            set {
                if (!(mDataDa == value)) {
                    RaiseNotifyPropertyChanging(() => this.DataDa);
                    mDataDa = value;
                    RaiseNotifyPropertyChanged(() => this.DataDa);
                }
            }
        }

        DateTime mDataA;
        [DataMember]
        public DateTime DataA {
            get {
                return mDataA;
            }
            set {
                if (!(mDataA == value)) {
                    RaiseNotifyPropertyChanging(() => this.DataA);
                    mDataA = value;
                    RaiseNotifyPropertyChanged(() => this.DataA);
                }
            }
        }

        TipoRegistro mTipoRegistroIva;
        [DataMember]
        public TipoRegistro TipoRegistroIva {
            get {
                return mTipoRegistroIva;
            }
            set {
                if (!(mTipoRegistroIva == value)) {
                    RaiseNotifyPropertyChanging(() => this.TipoRegistroIva);
                    mTipoRegistroIva = value;
                    RaiseNotifyPropertyChanged(() => this.TipoRegistroIva);
                }
            }
        }

        DettaglioLiquidazione mOpzioniDiStampa;
        [DataMember]
        public DettaglioLiquidazione OpzioniDiStampa {
            get {
                return mOpzioniDiStampa;
            }
            set {
                if (!(mOpzioniDiStampa == value)) {
                    RaiseNotifyPropertyChanging(() => this.OpzioniDiStampa);
                    mOpzioniDiStampa = value;
                    RaiseNotifyPropertyChanged(() => this.OpzioniDiStampa);
                }
            }
        }

        string mCodAttivita;
        [DataMember]
        public string CodAttivita {
            get {
                return mCodAttivita;
            }
            set {
                if (!(mCodAttivita == value)) {
                    RaiseNotifyPropertyChanging(() => this.CodAttivita);
                    mCodAttivita = value;
                    RaiseNotifyPropertyChanged(() => this.CodAttivita);
                }
            }
        }

        bool mGestioneAttivitaSeparate;
        [DataMember]
        public bool GestioneAttivitaSeparate {
            get {
                return mGestioneAttivitaSeparate;
            }
            set {
                if (!(mGestioneAttivitaSeparate == value)) {
                    RaiseNotifyPropertyChanging(() => this.GestioneAttivitaSeparate);
                    mGestioneAttivitaSeparate = value;
                    RaiseNotifyPropertyChanged(() => this.GestioneAttivitaSeparate);
                }
            }
        }

        /// <summary>
        /// Private field marked DataMember, so DataContract serialization includes it even though
        /// it has no public setter. Only SetParametriIvaEDI writes it, and it raises no
        /// notifications.
        /// </summary>
        [DataMember]
        ParametriIva mParametriIvaEDI;

        /// <summary>
        /// Exposed to report formulas under the name SoloTotali.
        /// </summary>
        bool mSoloTotali;
        [DataMember]
        [DataParameter(Group=DataParameter.FormulasGroup, Name = @"SoloTotali")]
        public bool SoloTotali {
            get {
                return mSoloTotali;
            }
            set {
                if (!(mSoloTotali == value)) {
                    RaiseNotifyPropertyChanging(() => this.SoloTotali);
                    mSoloTotali = value;
                    RaiseNotifyPropertyChanged(() => this.SoloTotali);
                }
            }
        }

        /// <summary>
        /// Empty override, so this entity leaves the report source selection unchanged.
        /// </summary>
        protected override void FetchReportSource(string propertyName) {
        }

        /// <summary>
        /// Empty override that does not call the base, so validation adds no messages for this
        /// entity.
        /// </summary>
        protected override void OnIsValid(MessageList messageList) {
        }

        public void SetParametriIvaEDI(ParametriIva parametriIvaEDI) {
            mParametriIvaEDI = parametriIvaEDI;
        }

        public ParametriIva ParametriIvaEDI {
            get { 
                return mParametriIvaEDI; 
            }
        }

        /// <summary>
        /// Uses the same period rule as SetPeriodoTrimestrale in
        /// RegistroIvaAlMargineGlobaleReportEntity. In the quarterly case, the application month
        /// goes through PeriodoTrimestre and then UltimoMeseTrimestre; in the monthly case, the
        /// month is used as is, so month 7 gives 7. Unlike that method, this one only reads
        /// Trimestrale and never stores it.
        /// </summary>
        public void SetPeriodoCorrente() {
            if (Trimestrale) {
                Periodo = (short)Common.DateUtility.UltimoMeseTrimestre(Common.DateUtility.PeriodoTrimestre(UserContext.Current.DataApplicazione.Month));
            } else {
                Periodo = (short)UserContext.Current.DataApplicazione.Month;
            }
        }

        /// <summary>
        /// Keyed by year. The public setter may replace the map or set it to null; Trimestrale
        /// treats null as not quarterly.
        /// </summary>
        [DataMember]
        public Dictionary<short, bool> ParametriIvaTrimestrali { get; set; }

        /// <summary>
        /// Computed on every read. A null map gives false. A missing Anno key also gives false,
        /// because TryGetValue sets trim to false when nothing is found. Otherwise the result is
        /// the value stored for Anno.
        /// </summary>
        public bool Trimestrale {
            get {
                if (ParametriIvaTrimestrali != null) {
                    bool trim = false;
                    ParametriIvaTrimestrali.TryGetValue(Anno, out trim);
                    return trim;
                }
                return false;
            }
        }
    }
}
