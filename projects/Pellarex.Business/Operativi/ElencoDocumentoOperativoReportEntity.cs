/*
 * Holds the filter criteria for a report that lists operational documents: a registration-date
 * range, a document-number range, the registry id, a Proprieta code, a numbering code, a print
 * style and a print state. Each stored property raises a changing event and a changed event only
 * when the new value differs from the current one. Concrete subclasses supply the table names and
 * the document family through the abstract properties. FetchReportSource reacts to a change of the
 * report sources, of TipoStampa, or of a property named StatoEmissione. It then picks the report
 * layout that matches the print style and the UtenteNoAgente flag.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Operativi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class ElencoDocumentoOperativoReportEntity : InvioMailBaseReportEntity
    {
        /// <summary>
        /// Backing fields for the notifying properties below. Each setter compares against its
        /// field first, so assigning the value already held raises no events.
        /// </summary>
        private TipologiaDocumento mTipoDocumento;
        private DateTime mDataRegistrazioneDa;
        private DateTime mDataRegistrazioneA;
        private string mNumeroDocumentoDa;
        private string mNumeroDocumentoA;
        private int mIdAnagrafica;
        private string mProprieta;
        private string mNumerazione;
        private TipoStampaSinteticaDettagliata mTipoStampa;
        private int mStatoStampa;

        public ElencoDocumentoOperativoReportEntity() : base()
        {
            TipoDocumento = TipologiaDocumento.Nessuno;
        }

        [DataMember]
        public TipologiaDocumento TipoDocumento
        {
            get { return mTipoDocumento; }
            set { if (mTipoDocumento != value) { RaiseNotifyPropertyChanging(nameof(TipoDocumento)); mTipoDocumento = value; RaiseNotifyPropertyChanged(nameof(TipoDocumento)); } }
        }

        /// <summary>
        /// Lower bound of the registration-date filter. Both bounds map from the same
        /// DataRegistrazione source property; the lower bound is tagged AppDate and the upper bound
        /// NextMonth.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "DataRegistrazione")]
        [DynamicDate(DynamicDateValues.AppDate)]
        public DateTime DataRegistrazioneDa
        {
            get { return mDataRegistrazioneDa; }
            set { if (mDataRegistrazioneDa != value) { RaiseNotifyPropertyChanging(nameof(DataRegistrazioneDa)); mDataRegistrazioneDa = value; RaiseNotifyPropertyChanged(nameof(DataRegistrazioneDa)); } }
        }

        [DataMember]
        [MapInputProperty(SourcePropertyName = "DataRegistrazione")]
        [DynamicDate(DynamicDateValues.NextMonth)]
        public DateTime DataRegistrazioneA
        {
            get { return mDataRegistrazioneA; }
            set { if (mDataRegistrazioneA != value) { RaiseNotifyPropertyChanging(nameof(DataRegistrazioneA)); mDataRegistrazioneA = value; RaiseNotifyPropertyChanged(nameof(DataRegistrazioneA)); } }
        }

        /// <summary>
        /// Both number bounds are strings limited by StringLen(20), and both map from the same
        /// NumeroDocumento source property.
        /// </summary>
        [DataMember]
        [StringLen(20)]
        [MapInputProperty(SourcePropertyName = "NumeroDocumento")]
        public string NumeroDocumentoDa
        {
            get { return mNumeroDocumentoDa; }
            set { if (mNumeroDocumentoDa != value) { RaiseNotifyPropertyChanging(nameof(NumeroDocumentoDa)); mNumeroDocumentoDa = value; RaiseNotifyPropertyChanged(nameof(NumeroDocumentoDa)); } }
        }

        [DataMember]
        [MapInputProperty(SourcePropertyName = "NumeroDocumento")]
        [StringLen(20)]
        public string NumeroDocumentoA
        {
            get { return mNumeroDocumentoA; }
            set { if (mNumeroDocumentoA != value) { RaiseNotifyPropertyChanging(nameof(NumeroDocumentoA)); mNumeroDocumentoA = value; RaiseNotifyPropertyChanged(nameof(NumeroDocumentoA)); } }
        }

        /// <summary>
        /// Overrides the base IdAnagrafica, so the value lives in this class's own field and
        /// carries the mapping attribute. This getter never reads base storage.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "IdAnagrafica")]
        public override int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set { if (mIdAnagrafica != value) { RaiseNotifyPropertyChanging(nameof(IdAnagrafica)); mIdAnagrafica = value; RaiseNotifyPropertyChanged(nameof(IdAnagrafica)); } }
        }

        [DataMember]
        [MapInputProperty(SourcePropertyName = "Proprieta")]
        [StringLen(10)]
        public string Proprieta
        {
            get { return mProprieta; }
            set { if (mProprieta != value) { RaiseNotifyPropertyChanging(nameof(Proprieta)); mProprieta = value; RaiseNotifyPropertyChanged(nameof(Proprieta)); } }
        }

        /// <summary>
        /// Carries no MapInputProperty attribute, unlike the range filters and Proprieta.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        public string Numerazione
        {
            get { return mNumerazione; }
            set { if (mNumerazione != value) { RaiseNotifyPropertyChanging(nameof(Numerazione)); mNumerazione = value; RaiseNotifyPropertyChanged(nameof(Numerazione)); } }
        }

        /// <summary>
        /// Decides which report layout FetchReportSource selects.
        /// </summary>
        [DataMember]
        public TipoStampaSinteticaDettagliata TipoStampa
        {
            get { return mTipoStampa; }
            set { if (mTipoStampa != value) { RaiseNotifyPropertyChanging(nameof(TipoStampa)); mTipoStampa = value; RaiseNotifyPropertyChanged(nameof(TipoStampa)); } }
        }

        [DataMember]
        public int StatoStampa
        {
            get { return mStatoStampa; }
            set { if (mStatoStampa != value) { RaiseNotifyPropertyChanging(nameof(StatoStampa)); mStatoStampa = value; RaiseNotifyPropertyChanged(nameof(StatoStampa)); } }
        }

        /// <summary>
        /// A plain auto-property that raises no change notification. FetchReportSource does not
        /// react to this name, so the flag only affects the layout the next time one of the names
        /// it does react to arrives.
        /// </summary>
        [DataMember]
        public bool UtenteNoAgente { get; set; }

        /// <summary>
        /// These abstract members have no DataMember attribute, so DataContractSerializer leaves
        /// them out. Each subclass supplies the values.
        /// </summary>
        [EstroJsonIgnore]
        public abstract string TableName { get; }

        [EstroJsonIgnore]
        public abstract string ProprietaTableName { get; }

        [EstroJsonIgnore]
        public abstract TipoFamigliaDocumento TipoFamiglia { get; }

        [EstroJsonIgnore]
        public abstract string AnagraficaTableName { get; }

        /// <summary>
        /// Does anything only when the collection exists and is non-empty, and only for the three
        /// listed property names. Any other name leaves the current selection as it is.
        /// </summary>
        protected override void FetchReportSource(string propertyName)
        {
            if (ReportSources != null && ReportSources.Count > 0)
            {
                if (propertyName == nameof(ReportSources) || propertyName == nameof(TipoStampa) || propertyName == "StatoEmissione")
                {
                    // Sintetica picks DocTeste when UtenteNoAgente is true and
                    // DocTesteUtenteAgente when it is false. Dettagliata picks DocCompleta. Any
                    // other TipoStampa value keeps the previous SelectedItem.
                    switch (TipoStampa)
                    {
                        case TipoStampaSinteticaDettagliata.Sintetica:
                            {
                                if (UtenteNoAgente)
                                {
                                    ReportSources.SelectedItem = ReportSources["DocTeste"];
                                }
                                else
                                {
                                    ReportSources.SelectedItem = ReportSources["DocTesteUtenteAgente"];
                                }

                                break;
                            }
                        case TipoStampaSinteticaDettagliata.Dettagliata:
                            {
                                ReportSources.SelectedItem = ReportSources["DocCompleta"];
                                break;
                            }
                    }
                }
            }

        }

        /// <summary>
        /// Adds no checks of its own, so validation is exactly what the base class performs.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }
    }
}
