/*
 * Holds a from/to range of customer-category codes for a report as two serializable string
 * properties on InvioMailBaseReportEntity. Setters raise changing and changed notices around the
 * store only when the value differs. Validation is overridden to add nothing.
 */
using System.Runtime.Serialization;

using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class MatriceScontiClienteReportEntity : InvioMailBaseReportEntity
    {
        #region "Campi privati"
        /// <summary>
        /// Null until assigned. Both bounds name CategoriaCliente as SourcePropertyName and carry
        /// StringLen(10); the setter stores any length.
        /// </summary>
        private string mDalCodice;
        private string mAlCodice;
        #endregion

        #region "Proprietà"
        /// <summary>
        /// "Dal codice" categoria cliente
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "CategoriaCliente")]
        [StringLen(10)]
        public string DalCodice
        {
            get
            {
                return mDalCodice;
            }

            set
            {
                // Re-assigning the same content raises nothing. A new value raises Changing,
                // stores, then raises Changed.
                if (mDalCodice != value)
                {
                    RaiseNotifyPropertyChanging("DalCodice");
                    mDalCodice = value;
                    RaiseNotifyPropertyChanged("DalCodice");
                }
            }
        }

        /// <summary>
        /// "Al codice" categoria cliente
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "CategoriaCliente")]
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
        /// Empty body, with no call to the base OnIsValid, so this entity adds no validation
        /// messages.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Nessun controllo
        }
        #endregion
    }
}
