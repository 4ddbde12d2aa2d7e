/*
 * Holds the header of a negative outcome: an IdDocRelationInfo, a RagioneSociale string and a
 * TipologiaDocumento. Each is a DataContract member with a ColumnAttribute of the same name.
 * Setters call RaiseNotifyPropertyChanging and RaiseNotifyPropertyChanged around the assignment
 * and do nothing when the value is unchanged.
 */
using System;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.entitycontracts.example/entity")]
    public class TestaEsitoNegativoGenerazioneOrdiniFatturazionePreventivi : AbstractTempTableItem
    {
        /// <summary>
        /// Fields start at 0, null and TipologiaDocumento's zero value, so assigning those to a new
        /// item notifies nothing.
        /// </summary>
        private int mIdDocRelationInfo;
        private String mRagioneSociale;
        private Pellarex.Enum.TipologiaDocumento mTipoDocumento;

        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "IdDocRelationInfo")]
        public int IdDocRelationInfo
        {
            get { return mIdDocRelationInfo; }
            set
            {
                if (mIdDocRelationInfo != value)
                {
                    RaiseNotifyPropertyChanging("IdDocRelationInfo");
                    mIdDocRelationInfo = value;
                    RaiseNotifyPropertyChanged("IdDocRelationInfo");
                }
            }
        }
        
        /// <summary>
        /// StringLenAttribute(80) declares the column length; the setter stores longer strings as
        /// given.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "RagioneSociale")]
        [StringLenAttribute(80)]
        public String RagioneSociale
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
        
        /// <summary>
        /// The enum is compared by underlying value, so any value of the type, named or not, is
        /// stored and notified.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "TipoDocumento")]
        public Pellarex.Enum.TipologiaDocumento TipoDocumento
        {
            get { return mTipoDocumento; }
            set
            {
                if (mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }
    }
}
