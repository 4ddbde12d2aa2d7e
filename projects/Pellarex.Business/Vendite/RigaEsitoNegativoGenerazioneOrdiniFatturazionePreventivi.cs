/*
 * Describes one row of a negative outcome: an IdDocRelationInfo, an error text and a MessageType.
 * Each property is a DataContract member mapped by ColumnAttribute. Each setter compares the new
 * value with its backing field and, only when they differ, calls RaiseNotifyPropertyChanging,
 * stores the value, then calls RaiseNotifyPropertyChanged with the property name.
 */
using System;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.entitycontracts.example/entity")]
    public class RigaEsitoNegativoGenerazioneOrdiniFatturazionePreventivi : AbstractTempTableItem
    {
        /// <summary>
        /// Fields start at their defaults (0, null and MessageType's zero value), so assigning
        /// those same values to a new item raises no notification.
        /// </summary>
        private int mIdDocRelationInfo;
        private String mErrore;
        private Pellarex.EstroAF.MessageType mTipoErrore;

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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "Errore")]
        public String Errore
        {
            get { return mErrore; }
            set
            {
                // String != compares contents, so assigning an equal but distinct string instance
                // raises nothing, while null to empty string counts as a change.
                if (mErrore != value)
                {
                    RaiseNotifyPropertyChanging("Errore");
                    mErrore = value;
                    RaiseNotifyPropertyChanged("Errore");
                }
            }
        }
        
        /// <summary>
        /// MessageType comes from Pellarex.EstroAF, not from Pellarex.Enum like the other enum
        /// columns.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [ColumnAttribute(Name = "TipoErrore")]
        public Pellarex.EstroAF.MessageType TipoErrore
        {
            get { return mTipoErrore; }
            set
            {
                if (mTipoErrore != value)
                {
                    RaiseNotifyPropertyChanging("TipoErrore");
                    mTipoErrore = value;
                    RaiseNotifyPropertyChanged("TipoErrore");
                }
            }
        }
    }
}
