/*
 * Report filter entity for supplier quotation requests. The constructor fixes TipoDocumento to
 * RichiestaDiOffertaFornitore and StatoDocumento to 2, and each of the three backed properties
 * raises changing and changed notifications only around a real change.
 */
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ElencoRichiestaDiOffertaFornitoreReportEntity : ElencoDocumentiRicevutiReportEntity
    {
        private int mStatoDocumento;
        private int mStatoOfferta;
        private bool mSoloDocumentiAperti;

        public ElencoRichiestaDiOffertaFornitoreReportEntity()
        {
            base.TipoDocumento = TipologiaDocumento.RichiestaDiOffertaFornitore;
            // Set through the property, so the change from 0 to 2 raises both notifications.
            StatoDocumento = 2;
        }

        [DataMember]
        public bool IsContatto { get; set; }

        [DataMember]
        public int StatoDocumento
        {
            get => mStatoDocumento;
            set {
                // Assigning the current value returns early with no notification; every setter
                // here has the same guard.
                if (mStatoDocumento == value) return;
                RaiseNotifyPropertyChanging("StatoDocumento");
                mStatoDocumento = value;
                RaiseNotifyPropertyChanged("StatoDocumento");
            }
        }

        /// <summary>
        /// StatoOfferta maps to IdStatoOfferta of PasDocTeste in the RecordSelections group.
        /// StatoDocumento and SoloDocumentiAperti carry no parameter attribute.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [DataParameter(Group = "RecordSelections", Name = "IdStatoOfferta", TableName = "PasDocTeste", IgnoreIfDefault = true, FieldName = "IdStatoOfferta")]
        public int StatoOfferta
        {
            get => mStatoOfferta;
            set {
                if (mStatoOfferta == value) return;
                RaiseNotifyPropertyChanging("StatoOfferta");
                mStatoOfferta = value;
                RaiseNotifyPropertyChanged("StatoOfferta");
            }
        }

        [DataMember]
        public bool SoloDocumentiAperti
        {
            get => mSoloDocumentiAperti;
            set {
                if (mSoloDocumentiAperti == value) return;
                RaiseNotifyPropertyChanging("SoloDocumentiAperti");
                mSoloDocumentiAperti = value;
                RaiseNotifyPropertyChanged("SoloDocumentiAperti");
            }
        }
    }
}
