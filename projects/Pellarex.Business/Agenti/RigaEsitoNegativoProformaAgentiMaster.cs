/*
 * Defines one row of a temporary table for documents whose outcome was negative, holding the
 * document id, number, date and business name. Each property maps to a same-named column and
 * raises change notifications only when its value actually changes. The Slave row type in the same
 * namespace carries per-item messages.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Agenti
{
    /// <summary>
    /// DataContract has no namespace here, unlike the wizard entity, so the serializer's default
    /// namespace applies.
    /// </summary>
    [DataContract()]
    public class RigaEsitoNegativoProformaAgentiMaster : AbstractTempTableItem
    {
        #region Campi

        /// <summary>
        /// Backing fields for the four columns. They default to 0, null and DateTime.MinValue until
        /// they are set.
        /// </summary>
        private int mIdDoc;
        private string mNumeroDocumento;
        private DateTime mDataDocumento;
        private string mRagioneSociale;

        #endregion

        #region Proprietà
        
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDoc
        {
            get { return mIdDoc; }
            set
            {
                // Integer comparison, so re-assigning the same id raises no changing or changed
                // event.
                if (mIdDoc != value)
                {
                    RaiseNotifyPropertyChanging("IdDoc");
                    mIdDoc = value;
                    RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }
        
        [DataMember]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get { return mNumeroDocumento; }
            set
            {
                // String != compares content ordinally, not by reference. Assigning "A1" over "A1"
                // raises nothing, while null over "" counts as a change.
                if (mNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }
        
        [DataMember]
        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get { return mDataDocumento; }
            set
            {
                // DateTime equality compares ticks only, so two values that differ only in Kind
                // count as equal and raise no notification.
                if (mDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }
        
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }
        
        #endregion
    }
}
