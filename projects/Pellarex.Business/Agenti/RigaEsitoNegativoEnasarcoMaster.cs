/*
 * Holds one serializable row made of an Int32 document id and three DateTime values, and each
 * property carries a Column name identical to its own name. Every setter stores a new value only
 * when it differs from the current one. The assignment sits between the
 * RaiseNotifyPropertyChanging and RaiseNotifyPropertyChanged calls inherited from
 * AbstractTempTableItem, so a handler sees the old value on the first call and the new value on
 * the second.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Agenti
{
    /// <summary>
    /// DataContract and DataMember set no Name, so the serialized names come from the class and
    /// property names, and renaming either changes the serialized shape. Deserialization assigns
    /// through these setters, so they raise notifications for any value other than the field
    /// default.
    /// </summary>
    [DataContract]
    public class RigaEsitoNegativoEnasarcoMaster : AbstractTempTableItem
    {
        private Int32 mIdDoc;
        /// <summary>
        /// DateTime equality compares ticks only. A value that differs from the stored one only in
        /// Kind counts as unchanged, and the stored Kind is kept.
        /// </summary>
        private DateTime mDataDistinta;
        private DateTime mDataCompetenzaDal;
        private DateTime mDataCompetenzaAl;

        [DataMember]
        [Column(Name = "IdDoc")]
        public Int32 IdDoc
        {
            get { return mIdDoc; }
            set
            {
                if (mIdDoc != value)
                {
                    RaiseNotifyPropertyChanging("IdDoc");
                    mIdDoc = value;
                    RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataDistinta")]
        public DateTime DataDistinta
        {
            get { return mDataDistinta; }
            set
            {
                if (mDataDistinta != value)
                {
                    RaiseNotifyPropertyChanging("DataDistinta");
                    mDataDistinta = value;
                    RaiseNotifyPropertyChanged("DataDistinta");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataCompetenzaDal")]
        public DateTime DataCompetenzaDal
        {
            get { return mDataCompetenzaDal; }
            set
            {
                if (mDataCompetenzaDal != value)
                {
                    RaiseNotifyPropertyChanging("DataCompetenzaDal");
                    mDataCompetenzaDal = value;
                    RaiseNotifyPropertyChanged("DataCompetenzaDal");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataCompetenzaAl")]
        public DateTime DataCompetenzaAl
        {
            get { return mDataCompetenzaAl; }
            set
            {
                if (mDataCompetenzaAl != value)
                {
                    RaiseNotifyPropertyChanging("DataCompetenzaAl");
                    mDataCompetenzaAl = value;
                    RaiseNotifyPropertyChanged("DataCompetenzaAl");
                }
            }
        }
    }
}
