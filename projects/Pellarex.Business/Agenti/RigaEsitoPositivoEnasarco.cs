/*
 * Stores one positive-outcome row in four properties. Each setter compares the incoming value with
 * its backing field and, only when they differ, calls RaiseNotifyPropertyChanging, writes the
 * field, then calls RaiseNotifyPropertyChanged. DataMember and Column sit on the properties, so
 * serialization and column mapping both read and write through them rather than through the
 * fields.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Agenti
{
    /// <summary>
    /// Row holding a document id and its dates for a positive outcome. Its members and column names
    /// match RigaEsitoNegativoEnasarcoMaster.
    /// </summary>
    [DataContract]
    public class RigaEsitoPositivoEnasarco : AbstractTempTableItem
    {
        /// <summary>
        /// With no constructor these start at 0 and DateTime.MinValue, so assigning those values to
        /// a new row calls neither notify method.
        /// </summary>
        private Int32 mIdDoc;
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
                    // The literal must match the property name, and the call comes before the
                    // store so handlers still read the old IdDoc.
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
                // DateTime inequality compares ticks only, so assigning the same instant with
                // another Kind skips both calls and keeps the old Kind.
                if (mDataDistinta != value)
                {
                    RaiseNotifyPropertyChanging("DataDistinta");
                    mDataDistinta = value;
                    RaiseNotifyPropertyChanged("DataDistinta");
                }
            }
        }

        /// <summary>
        /// The setters do not check that DataCompetenzaDal is on or before DataCompetenzaAl. Unset
        /// dates read as DateTime.MinValue.
        /// </summary>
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
