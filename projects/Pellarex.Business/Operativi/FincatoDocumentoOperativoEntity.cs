/*
 * Holds the parameters for printing operational documents: a single document id, a list of ids
 * packed into one string, date and number ranges, and filters for registry, Proprieta, numbering,
 * print state and send state. Most properties carry DataParameter attributes naming the report
 * parameter they feed, mostly in the LocationParameters group, with Accompagnatoria in the
 * Formulas group. Each stored property raises changing and changed events only when its value
 * differs. OnIsValid rejects a date range whose start falls after its end.
 * CompiniDescrizioneFilePdf builds the default export file name from the document type, the start
 * number and the start date, but only when IdDocumento is nonzero.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Operativi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class FincatoDocumentoOperativoEntity : InvioMailBaseReportEntity
    {
        /// <summary>
        /// Backing fields. Each setter compares against its field and raises events only on a real
        /// change, so repeated assignments of the same value stay silent.
        /// </summary>
        private TipoFamigliaDocumento mTipoFamiglia;
        private TipologiaDocumento mTipoDocumento;
        private int mIdDocumento;
        private string mElencoIdDocumento;
        private DateTime mDaDataDocumento;
        private DateTime mADataDocumento;
        private string mDaNumeroDocumento;
        private string mANumeroDocumento;
        private string mNumerazione;
        private int mIdAnagrafica;
        private string mProprieta;
        private int mStatoStampa;
        private int mStatoInvio;
        private bool mAccompagnatoria;
        private StatoDocumentoDDT mStatoDocumento;

        /// <summary>
        /// DataApplicazione and OrigineDocumenti are plain auto-properties. They raise no change
        /// notification and have no DataParameter or mapping attribute.
        /// </summary>
        [DataMember]
        public DateTime DataApplicazione { get; set; }

        [DataMember]
        public TipoOrigineStampaDocumenti OrigineDocumenti { get; set; }

        public FincatoDocumentoOperativoEntity() : base()
        {
            TipoDocumento = TipologiaDocumento.Nessuno;
        }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            // Only a start strictly later than the end adds the message, with code -1. Equal start
            // and end dates pass, as does anything the base class did not reject.
            if (DaDataDocumento > ADataDocumento)
            {
                messageList.Add(new MessageItem("La data finale deve essere maggiore della data iniziale", -1));
            }
        }

        [DataMember]
        [MapInputProperty()]
        public TipoFamigliaDocumento TipoFamiglia
        {
            get { return mTipoFamiglia; }
            set { if (mTipoFamiglia != value) { RaiseNotifyPropertyChanging(nameof(TipoFamiglia)); mTipoFamiglia = value; RaiseNotifyPropertyChanged(nameof(TipoFamiglia)); } }
        }

        /// <summary>
        /// This is the only DataParameter that sets Operator explicitly, to Equal; the others leave
        /// it at its default.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "TipoDocumento", Operator = Operator.Equal)]
        [MapInputProperty()]
        public TipologiaDocumento TipoDocumento
        {
            get { return mTipoDocumento; }
            set { if (mTipoDocumento != value) { RaiseNotifyPropertyChanging(nameof(TipoDocumento)); mTipoDocumento = value; RaiseNotifyPropertyChanged(nameof(TipoDocumento)); } }
        }

        /// <summary>
        /// The report parameter is named IdDoc rather than the property name. A nonzero value is
        /// also what lets CompiniDescrizioneFilePdf set a file name.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "IdDoc")]
        [MapInputProperty()]
        public int IdDocumento
        {
            get { return mIdDocumento; }
            set { if (mIdDocumento != value) { RaiseNotifyPropertyChanging(nameof(IdDocumento)); mIdDocumento = value; RaiseNotifyPropertyChanged(nameof(IdDocumento)); } }
        }

        /// <summary>
        /// Several ids travel as one string under the parameter name ElencoIdDoc. This class stores
        /// the string as given and never parses it.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "ElencoIdDoc")]
        [MapInputProperty()]
        public string ElencoIdDocumento
        {
            get { return mElencoIdDocumento; }
            set { if (mElencoIdDocumento != value) { RaiseNotifyPropertyChanging(nameof(ElencoIdDocumento)); mElencoIdDocumento = value; RaiseNotifyPropertyChanged(nameof(ElencoIdDocumento)); } }
        }

        /// <summary>
        /// Start of the document-date range. OnIsValid compares it with ADataDocumento, and
        /// CompiniDescrizioneFilePdf uses it as the date in the export file name.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "DaDataDocumento")]
        [MapInputProperty(SourcePropertyName = "DataDocumento")]
        [DynamicDate(DynamicDateValues.AppDate)]
        public DateTime DaDataDocumento
        {
            get { return mDaDataDocumento; }
            set { if (mDaDataDocumento != value) { RaiseNotifyPropertyChanging(nameof(DaDataDocumento)); mDaDataDocumento = value; RaiseNotifyPropertyChanged(nameof(DaDataDocumento)); } }
        }

        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "ADataDocumento")]
        [MapInputProperty(SourcePropertyName = "DataDocumento")]
        [DynamicDate(DynamicDateValues.NextMonth)]
        public DateTime ADataDocumento
        {
            get { return mADataDocumento; }
            set { if (mADataDocumento != value) { RaiseNotifyPropertyChanging(nameof(ADataDocumento)); mADataDocumento = value; RaiseNotifyPropertyChanged(nameof(ADataDocumento)); } }
        }

        /// <summary>
        /// Unlike the date bounds, the number bounds have no DataParameter. DaNumeroDocumento also
        /// supplies the number part of the export file name, after special characters are replaced.
        /// </summary>
        [DataMember]
        [StringLen(20)]
        [MapInputProperty(SourcePropertyName = "NumeroDocumento")]
        public string DaNumeroDocumento
        {
            get { return mDaNumeroDocumento; }
            set { if (mDaNumeroDocumento != value) { RaiseNotifyPropertyChanging(nameof(DaNumeroDocumento)); mDaNumeroDocumento = value; RaiseNotifyPropertyChanged(nameof(DaNumeroDocumento)); } }
        }

        [DataMember]
        [StringLen(20)]
        [MapInputProperty(SourcePropertyName = "NumeroDocumento")]
        public string ANumeroDocumento
        {
            get { return mANumeroDocumento; }
            set { if (mANumeroDocumento != value) { RaiseNotifyPropertyChanging(nameof(ANumeroDocumento)); mANumeroDocumento = value; RaiseNotifyPropertyChanged(nameof(ANumeroDocumento)); } }
        }

        /// <summary>
        /// Feeds the Numerazione report parameter but has no MapInputProperty attribute, unlike
        /// most neighbouring filters.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [DataParameter(Group = "LocationParameters", Name = "Numerazione")]
        public string Numerazione
        {
            get { return mNumerazione; }
            set { if (mNumerazione != value) { RaiseNotifyPropertyChanging(nameof(Numerazione)); mNumerazione = value; RaiseNotifyPropertyChanged(nameof(Numerazione)); } }
        }

        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "IdAnagrafica")]
        [MapInputProperty()]
        public override int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set { if (mIdAnagrafica != value) { RaiseNotifyPropertyChanging(nameof(IdAnagrafica)); mIdAnagrafica = value; RaiseNotifyPropertyChanged(nameof(IdAnagrafica)); } }
        }

        [DataMember]
        [StringLen(10)]
        [DataParameter(Group = "LocationParameters", Name = "Proprieta")]
        [MapInputProperty()]
        public string Proprieta
        {
            get { return mProprieta; }
            set { if (mProprieta != value) { RaiseNotifyPropertyChanging(nameof(Proprieta)); mProprieta = value; RaiseNotifyPropertyChanged(nameof(Proprieta)); } }
        }

        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "StatoStampa")]
        [MapInputProperty()]
        public int StatoStampa
        {
            get { return mStatoStampa; }
            set { if (mStatoStampa != value) { RaiseNotifyPropertyChanging(nameof(StatoStampa)); mStatoStampa = value; RaiseNotifyPropertyChanged(nameof(StatoStampa)); } }
        }

        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "StatoInvio")]
        [MapInputProperty()]
        public int StatoInvio
        {
            get { return mStatoInvio; }
            set { if (mStatoInvio != value) { RaiseNotifyPropertyChanging(nameof(StatoInvio)); mStatoInvio = value; RaiseNotifyPropertyChanged(nameof(StatoInvio)); } }
        }

        /// <summary>
        /// The one parameter placed in the Formulas group instead of LocationParameters.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "Accompagnatoria")]
        [MapInputProperty()]
        public bool Accompagnatoria
        {
            get { return mAccompagnatoria; }
            set { if (mAccompagnatoria != value) { RaiseNotifyPropertyChanging(nameof(Accompagnatoria)); mAccompagnatoria = value; RaiseNotifyPropertyChanged(nameof(Accompagnatoria)); } }
        }

        /// <summary>
        /// Has no DataParameter or mapping attribute, but is serialized and notifies like the other
        /// stored properties.
        /// </summary>
        [DataMember]
        public StatoDocumentoDDT StatoDocumento
        {
            get { return mStatoDocumento; }
            set { if (mStatoDocumento != value) { RaiseNotifyPropertyChanging(nameof(StatoDocumento)); mStatoDocumento = value; RaiseNotifyPropertyChanged(nameof(StatoDocumento)); } }
        }

        /// <summary>
        /// Does nothing when IdDocumento is 0, which leaves DefaultExportFileName untouched.
        /// Otherwise the name joins three parts with hyphens: the type description with spaces
        /// removed, the cleaned start number, and the start date.
        /// </summary>
        public void CompiniDescrizioneFilePdf()
        {
            if (IdDocumento != 0)
            {
                // Two-digit day, two-digit month and four-digit year joined by hyphens, in the
                // form dd-MM-yyyy.
                string dataString = $"{DaDataDocumento:dd}-{DaDataDocumento:MM}-{DaDataDocumento:yyyy}";

                string myName = string.Empty;

                // Spaces are removed from the description, so a description "Ab Cd" becomes
                // "AbCd".
                myName = UtilityGestionale.DescrizioneTipologiaDocumento(TipoDocumento, false).Replace(" ", string.Empty);
                // For example, type "AbCd" with number "A.12@B" gives "AbCd-A-12-B-" followed by
                // the dd-MM-yyyy date.
                myName = $"{myName}-{RimuovoCaratteriSpeciali(DaNumeroDocumento)}-{dataString}";

                if (!string.IsNullOrWhiteSpace(myName))
                {
                    DefaultExportFileName = myName;
                }
            }
        }

        /// <summary>
        /// Replaces every occurrence of each of the characters [ ^ \ . @ ] with a hyphen. Null or
        /// empty input returns an empty string, so a missing number still yields a name such as
        /// "AbCd--" followed by the date.
        /// </summary>
        private string RimuovoCaratteriSpeciali(string stringa)
        {
            try
            {
                if (!string.IsNullOrEmpty(stringa))
                {
                    return stringa.Replace("[", "-").Replace("^", "-").Replace("\\", "-").Replace(".", "-").Replace("@", "-").Replace("]", "-");
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (System.Text.RegularExpressions.RegexMatchTimeoutException)
            {
                return string.Empty;
            }
        }
    }
}
