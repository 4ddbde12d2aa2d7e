/*
 * Report parameter entity named for file import schemas. It holds a DalCodiceSchema to
 * AlCodiceSchema code range (both StringLen(10), both mapped from "CodiceSchema"), enum choices
 * TipoFamiglia, Estensione and TipoDecodifica, four bool options and a TipoSeparatore string.
 * TipoSeparatore is the only property with a DataParameter, an Equal condition on
 * STDSchemiImportazioneFileTeste in the RecordSelections group with IgnoreIfDefault set. The
 * remaining properties name a MapInputProperty source equal to their own names, apart from the two
 * code bounds, which share "CodiceSchema". Each setter raises PropertyChanging, stores the value
 * and raises PropertyChanged only when the value differs. OnIsValid adds no messages, so no field
 * here is required.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Class entity SchemaImportazioneFileReportEntity.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SchemaImportazioneFileReportEntity : InvioMailBaseReportEntity
    {
        /// <summary>
        /// Both code bounds start null. StringLen(10) on their properties declares the limit, but
        /// the setters store any length, and nothing orders the two bounds.
        /// </summary>
        private string mDalCodiceSchema;
        private string mAlCodiceSchema;
        /// <summary>
        /// The enum fields start at their types' zero value until a caller sets them.
        /// </summary>
        private Enum.TipoFamigliaSchemaImportazioneFile mTipoFamiglia;
        private Enum.TipoEstensioneFileImportazione mEstensione;
        /// <summary>
        /// The four option flags start false, so an untouched entity has every option off.
        /// </summary>
        private bool mAggiornaDescrizione;
        private bool mAggiornaArticoliNuovi;
        private bool mAggiungiDettagliNuovi;
        private Enum.TipoDecodificaProdottiFile mTipoDecodifica;
        private bool mLunghezzaFissa;
        /// <summary>
        /// Null until set. Null is string's default value, and null and "" are different values for
        /// the setter.
        /// </summary>
        private string mTipoSeparatore;

        /// <summary>
        /// DalCodiceSchema.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName = "CodiceSchema")]
        public string DalCodiceSchema
        {
            get { return mDalCodiceSchema; }
            set
            {
                // Content comparison: "A01" over "A01" raises no events, while null to "" raises
                // both.
                if (mDalCodiceSchema != value)
                {
                    // Names are string literals, so a property rename must update these strings as
                    // well.
                    RaiseNotifyPropertyChanging("DalCodiceSchema");
                    mDalCodiceSchema = value;
                    RaiseNotifyPropertyChanged("DalCodiceSchema");
                }
            }
        }

        /// <summary>
        /// AlCodiceSchema.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [MapInputProperty(SourcePropertyName = "CodiceSchema")]
        public string AlCodiceSchema
        {
            get { return mAlCodiceSchema; }
            set
            {
                if (mAlCodiceSchema != value)
                {
                    RaiseNotifyPropertyChanging("AlCodiceSchema");
                    mAlCodiceSchema = value;
                    RaiseNotifyPropertyChanged("AlCodiceSchema");
                }
            }
        }

        /// <summary>
        /// TipoFamiglia.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "TipoFamiglia")]
        public Enum.TipoFamigliaSchemaImportazioneFile TipoFamiglia
        {
            get { return mTipoFamiglia; }
            set
            {
                // Enum != compares underlying numbers, so only a different number raises the
                // events.
                if (mTipoFamiglia != value)
                {
                    RaiseNotifyPropertyChanging("TipoFamiglia");
                    mTipoFamiglia = value;
                    RaiseNotifyPropertyChanged("TipoFamiglia");
                }
            }
        }

        /// <summary>
        /// Estensione.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "Estensione")]
        public Enum.TipoEstensioneFileImportazione Estensione
        {
            get { return mEstensione; }
            set
            {
                if (mEstensione != value)
                {
                    RaiseNotifyPropertyChanging("Estensione");
                    mEstensione = value;
                    RaiseNotifyPropertyChanged("Estensione");
                }
            }
        }

        /// <summary>
        /// AggiornaDescrizione.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "AggiornaDescrizione")]
        public bool AggiornaDescrizione
        {
            get { return mAggiornaDescrizione; }
            set
            {
                // Bool setters fire only on an actual flip, so setting true twice raises one pair
                // of events.
                if (mAggiornaDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("AggiornaDescrizione");
                    mAggiornaDescrizione = value;
                    RaiseNotifyPropertyChanged("AggiornaDescrizione");
                }
            }
        }

        /// <summary>
        /// AggiornaArticoliNuovi.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "AggiornaArticoliNuovi")]
        public bool AggiornaArticoliNuovi
        {
            get { return mAggiornaArticoliNuovi; }
            set
            {
                if (mAggiornaArticoliNuovi != value)
                {
                    RaiseNotifyPropertyChanging("AggiornaArticoliNuovi");
                    mAggiornaArticoliNuovi = value;
                    RaiseNotifyPropertyChanged("AggiornaArticoliNuovi");
                }
            }
        }

        /// <summary>
        /// AggiungiDettagliNuovi.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "AggiungiDettagliNuovi")]
        public bool AggiungiDettagliNuovi
        {
            get { return mAggiungiDettagliNuovi; }
            set
            {
                if (mAggiungiDettagliNuovi != value)
                {
                    RaiseNotifyPropertyChanging("AggiungiDettagliNuovi");
                    mAggiungiDettagliNuovi = value;
                    RaiseNotifyPropertyChanged("AggiungiDettagliNuovi");
                }
            }
        }

        /// <summary>
        /// TipoDecodifica.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "TipoDecodifica")]
        public Enum.TipoDecodificaProdottiFile TipoDecodifica
        {
            get { return mTipoDecodifica; }
            set
            {
                if (mTipoDecodifica != value)
                {
                    RaiseNotifyPropertyChanging("TipoDecodifica");
                    mTipoDecodifica = value;
                    RaiseNotifyPropertyChanged("TipoDecodifica");
                }
            }
        }

        /// <summary>
        /// LunghezzaFissa.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "LunghezzaFissa")]
        public bool LunghezzaFissa
        {
            get { return mLunghezzaFissa; }
            set
            {
                // LunghezzaFissa and TipoSeparatore are set independently; no code here links one
                // to the other.
                if (mLunghezzaFissa != value)
                {
                    RaiseNotifyPropertyChanging("LunghezzaFissa");
                    mLunghezzaFissa = value;
                    RaiseNotifyPropertyChanged("LunghezzaFissa");
                }
            }
        }

        /// <summary>
        /// TipoSeparatore.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", TableName = "STDSchemiImportazioneFileTeste", FieldName = nameof(DBSTDSchemiImportazioneFileTeste.TipoSeparatore), Operator = Operator.Equal, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "TipoSeparatore")]
        public string TipoSeparatore
        {
            get { return mTipoSeparatore; }
            set
            {
                if (mTipoSeparatore != value)
                {
                    // Changing goes out while the old separator is still stored, and Changed goes
                    // out once the new one is in place.
                    RaiseNotifyPropertyChanging("TipoSeparatore");
                    mTipoSeparatore = value;
                    RaiseNotifyPropertyChanged("TipoSeparatore");
                }
            }
        }

        /// <summary>
        /// OnIsValid.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
    }
}
