/*
 * Extends RigaMateriali with the fields of an order row: a relation string, a row number, a
 * to-invoice flag and a raw-material send date. Each setter compares with the stored value and
 * returns if they are equal; otherwise it raises changing, assigns and raises changed.
 */
using System;
using Pellarex.EstroAF;

namespace Pellarex.ProduzioneAvanzata
{
    [System.Runtime.Serialization.DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaOrdiniTerzisti : RigaMateriali
    {
        #region MEMBERS

        private string mOrdineTerzista_Relation;
        private int mNumeroRiga;
        /// <summary>
        /// DaFatturare starts false and DataInvioMatPrime starts at DateTime.MinValue, so an unset
        /// send date cannot be told apart from an explicit MinValue.
        /// </summary>
        private bool mDaFatturare;
        private DateTime mDataInvioMatPrime;

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Proprietà OrdineTerzista_Relation
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "OrdineTerzista_Relation")]
        public string OrdineTerzista_Relation
        {
            get { return mOrdineTerzista_Relation; }
            set
            {
                // Strings compare by content, so null and empty are different relations and
                // switching between them raises both notifications.
                if (mOrdineTerzista_Relation != value)
                {
                    RaiseNotifyPropertyChanging("OrdineTerzista_Relation");
                    mOrdineTerzista_Relation = value;
                    RaiseNotifyPropertyChanged("OrdineTerzista_Relation");
                }
            }
        }

        /// <summary>
        /// Proprietà NumeroRiga
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "NrRiga")]
        public int NumeroRiga
        {
            get { return mNumeroRiga; }
            set
            {
                if (mNumeroRiga != value)
                {
                    RaiseNotifyPropertyChanging("NumeroRiga");
                    mNumeroRiga = value;
                    RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }
        }

        /// <summary>
        /// Proprietà DaFatturare
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "DaFatturare")]
        public bool DaFatturare
        {
            get { return mDaFatturare; }
            set
            {
                // A bool has two states, so every assignment that passes this check flips the flag
                // and raises both notifications.
                if (mDaFatturare != value)
                {
                    RaiseNotifyPropertyChanging("DaFatturare");
                    mDaFatturare = value;
                    RaiseNotifyPropertyChanged("DaFatturare");
                }
            }
        }

        /// <summary>
        /// Proprietà DataInvioMatPrime
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "DataInvioMatPrime")]
        public DateTime DataInvioMatPrime
        {
            get { return mDataInvioMatPrime; }
            set
            {
                // DateTime equality uses ticks only, so a value that differs just in Kind is
                // treated as unchanged and the old Kind is kept.
                if (mDataInvioMatPrime != value)
                {
                    RaiseNotifyPropertyChanging("DataInvioMatPrime");
                    mDataInvioMatPrime = value;
                    RaiseNotifyPropertyChanged("DataInvioMatPrime");
                }
            }
        }

        #endregion
    }
}
