/*
 * Holds a from/to range of supplier-category codes for a report as two serializable string
 * properties on top of InvioMailBaseReportEntity. Each setter compares, raises the changing
 * notice, stores, then raises the changed notice. Validation is overridden to add nothing.
 */
using System.Runtime.Serialization;

using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class CategorieFornitoriReportEntity : InvioMailBaseReportEntity
    {
        #region "Campi privati"
        /// <summary>
        /// Null until assigned. The property carries StringLen(10), but the setter itself stores a
        /// string of any length as given.
        /// </summary>
        private string mDalCodice;
        private string mAlCodice;
        #endregion

        #region "Proprietà"
        /// <summary>
        /// "Dal codice" categoria fornitore
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "CategoriaFornitore")]
        [StringLen(10)]
        public string DalCodice
        {
            get
            {
                return mDalCodice;
            }

            set
            {
                // Strings compare by content, so assigning "A01" while "A01" is held raises
                // nothing. Going from null to "A01" raises both notices.
                if (mDalCodice != value)
                {
                    RaiseNotifyPropertyChanging("DalCodice");
                    mDalCodice = value;
                    RaiseNotifyPropertyChanged("DalCodice");
                }
            }
        }

        /// <summary>
        /// "Al codice" categoria fornitore
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "CategoriaFornitore")]
        [StringLen(10)]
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

        #region "Metodi di convalida"
        /// <summary>
        /// Empty body with no call to the base OnIsValid, so this entity adds no messages to
        /// messageList.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Nessun controllo
        }
        #endregion
    }
}
