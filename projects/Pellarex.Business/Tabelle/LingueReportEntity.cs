/*
 * Holds a from/to range of language codes for a report as two serializable string properties
 * derived from InvioMailBaseReportEntity. Setters raise changing and changed notices around the
 * store only when the value differs. Validation is overridden to add nothing.
 */
using System.Runtime.Serialization;

using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class LingueReportEntity : InvioMailBaseReportEntity
    {
        #region "Campi privati"
        /// <summary>
        /// Null until assigned. Both bounds name Lingua as SourcePropertyName and carry
        /// StringLen(10), which the setter does not check.
        /// </summary>
        private string mCodiceDa;
        private string mCodiceA;
        #endregion

        #region "Proprietà"
        /// <summary>
        /// "Dal codice" lingua
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "Lingua")]
        [StringLen(10)]
        public string CodiceDa
        {
            get
            {
                return mCodiceDa;
            }

            set
            {
                // Setting "IT" while "IT" is held raises nothing. A different value raises
                // Changing, stores, then raises Changed.
                if (mCodiceDa != value)
                {
                    RaiseNotifyPropertyChanging("CodiceDa");
                    mCodiceDa = value;
                    RaiseNotifyPropertyChanged("CodiceDa");
                }
            }
        }

        /// <summary>
        /// "Al codice" lingua
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "Lingua")]
        [StringLen(10)]
        public string CodiceA
        {
            get
            {
                return mCodiceA;
            }

            set
            {
                if (mCodiceA != value)
                {
                    RaiseNotifyPropertyChanging("CodiceA");
                    mCodiceA = value;
                    RaiseNotifyPropertyChanged("CodiceA");
                }
            }
        }
        #endregion

        #region "Metodi di convalida"
        /// <summary>
        /// Empty override that does not call the base OnIsValid, so messageList gets nothing from
        /// this entity.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Nessun controllo
        }
        #endregion
    }
}
