/*
 * Holds one subjob line of a job: the job code, a row index, the subjob code, a description and a
 * default flag, each carried as a DataMember and named by a Column attribute. Every setter
 * compares the new value with the backing field and, only on a change, raises the changing
 * notification, stores the value and raises the changed notification. The class is sealed and adds
 * no validation of its own on top of AbstractUpdatableEntity.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Entità per la gestione delle singole sottocommesse di ogni commessa
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public sealed class RigaSottocommessa : AbstractUpdatableEntity
    {
        /// <summary>
        /// String != compares by value, so assigning an equal code raises no notification.
        /// </summary>
        private string mCodCommessa;
        /// <summary>
        /// Codice commessa
        /// </summary>
        [DataMember]
        [Column(Name = "CodCommessa")]
        public string CodCommessa
        {
            get { return mCodCommessa; }
            set
            {
                if (mCodCommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("CodCommessa");
                    mCodCommessa = value;
                    this.RaiseNotifyPropertyChanged("CodCommessa");
                }
            }
        }

        /// <summary>
        /// Being an int, IdRiga starts at 0 on a new row until a value is assigned.
        /// </summary>
        private int mIdRiga;
        /// <summary>
        /// Indice di riga
        /// </summary>
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        private string mCodSottocommessa;
        /// <summary>
        /// Codice sottocommessa
        /// </summary>
        [DataMember]
        [Column(Name = "CodSottocommessa")]
        public string CodSottocommessa
        {
            get { return mCodSottocommessa; }
            set
            {
                if (mCodSottocommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("CodSottocommessa");
                    mCodSottocommessa = value;
                    this.RaiseNotifyPropertyChanged("CodSottocommessa");
                }
            }
        }

        private string mDescrizione;
        /// <summary>
        /// Descrizione
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// A new row starts with Default false. The setter changes only this row and does not clear
        /// Default on any other row.
        /// </summary>
        private bool mDefault;
        /// <summary>
        /// =1 se è il default di default (non è consentita la presenza di più righe con Default a true)
        /// </summary>
        [DataMember]
        [Column(Name = "Default")]
        public bool Default
        {
            get { return mDefault; }
            set
            {
                if (mDefault != value)
                {
                    this.RaiseNotifyPropertyChanging("Default");
                    mDefault = value;
                    this.RaiseNotifyPropertyChanged("Default");
                }
            }
        }
    }
}
