/*
 * Holds DataReg, Descrizione, IdMovCespite and IdDoc as data members of an AbstractTempTableItem,
 * each mapped to a same-named column. Every setter is guarded by an inequality test, so
 * RaiseNotifyPropertyChanging, the assignment and RaiseNotifyPropertyChanged happen together or
 * not at all.
 */
namespace Pellarex.Cespiti
{
    using System;
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DismissioneCespitiRigaEsitoPositivo : AbstractTempTableItem
    {
        #region Fields

        /// <summary>
        /// Until set, DataReg reads DateTime.MinValue and both ids read 0, the language defaults
        /// for these field types.
        /// </summary>
        private DateTime mDataReg;
        private string mDescrizione;
        private int mIdMovCespite;
        private int mIdDoc;
        #endregion
        #region Properties
        [DataMember]
        [Column(Name = "DataReg")]
        public DateTime DataReg
        {
            get { return mDataReg; }
            set
            {
                // DateTime != compares ticks only, so assigning the same instant with a different
                // Kind counts as no change and keeps the old Kind.
                if (mDataReg != value)
                {
                    RaiseNotifyPropertyChanging("DataReg");
                    mDataReg = value;
                    RaiseNotifyPropertyChanged("DataReg");
                }
            }
        }
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        [DataMember]
        [Column(Name = "IdMovCespite")]
        public int IdMovCespite
        {
            get { return mIdMovCespite; }
            set
            {
                // Ids compare by value, so setting 0 on a fresh instance raises no notification
                // because the field already holds 0.
                if (mIdMovCespite != value)
                {
                    RaiseNotifyPropertyChanging("IdMovCespite");
                    mIdMovCespite = value;
                    RaiseNotifyPropertyChanged("IdMovCespite");
                }
            }
        }
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDoc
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
        #endregion
    }


}
