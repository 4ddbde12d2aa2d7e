/*
 * Holds a from/to range of work-centre codes for a report as two serializable string properties
 * derived from InvioMailBaseReportEntity. Setters raise changing and changed notices around the
 * store only when the value differs. Validation is overridden to do nothing.
 */
using System.Runtime.Serialization;

using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class CentriLavoroReportEntity : InvioMailBaseReportEntity
    {
        #region "Campi privati"
        /// <summary>
        /// Null until assigned. Unlike most sibling report entities, these bounds carry no
        /// StringLen attribute, so no length is declared.
        /// </summary>
        private string mDalCodice;
        private string mAlCodice;
        #endregion

        #region "Metodi di convalida"
        /// <summary>
        /// Empty override that skips the base OnIsValid, so no validation messages come from this
        /// entity.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Nessun controllo
        }
        #endregion

        #region "Proprietà"
        /// <summary>
        /// "Dal codice" centro di lavoro
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "Centro")]
        public string DalCodice
        {
            get
            {
                return mDalCodice;
            }

            set
            {
                // Same content means no notices. A change raises Changing with the old value still
                // in place, then Changed after the store.
                if (mDalCodice != value)
                {
                    RaiseNotifyPropertyChanging("DalCodice");
                    mDalCodice = value;
                    RaiseNotifyPropertyChanged("DalCodice");
                }
            }
        }

        /// <summary>
        /// "Al codice" centro di lavoro
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "Centro")]
        public string AlCodice
        {
            get
            {
                return mAlCodice;
            }

            set
            {
                if (mAlCodice != value)
                {
                    RaiseNotifyPropertyChanging("AlCodice");
                    mAlCodice = value;
                    RaiseNotifyPropertyChanged("AlCodice");
                }
            }
        }
        #endregion
    }
}
