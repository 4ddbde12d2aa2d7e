/*
 * Holds a from/to range of transaction-purpose codes for a report as two serializable string
 * properties on InvioMailBaseReportEntity. Each setter fires changing and changed notices around
 * the store only on a real change.
 */
using System.Runtime.Serialization;

using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class FinalitaTransazioniReportEntity : InvioMailBaseReportEntity
    {
        #region "Campi privati"
        /// <summary>
        /// Null until assigned. Both bounds name Codice as SourcePropertyName and, unlike several
        /// siblings, carry no StringLen attribute.
        /// </summary>
        private string mCodiceDa;
        private string mCodiceA;
        #endregion

        #region "Proprietà"
        /// <summary>
        /// "Dal codice" finalità della transazione
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "Codice")]
        public string CodiceDa
        {
            get
            {
                return mCodiceDa;
            }

            set
            {
                // Content comparison: assigning the same code again skips both notices.
                if (mCodiceDa != value)
                {
                    RaiseNotifyPropertyChanging("CodiceDa");
                    mCodiceDa = value;
                    RaiseNotifyPropertyChanged("CodiceDa");
                }
            }
        }

        /// <summary>
        /// "Al codice" finalità della transazione
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "Codice")]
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
    }
}
