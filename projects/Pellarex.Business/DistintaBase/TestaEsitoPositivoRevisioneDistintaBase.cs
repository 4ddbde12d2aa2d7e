/*
 * Holds the same four values as TestaEsitoNegativoRevisioneDistintaBase, with identical column
 * names and an identical setter pattern, as a separate data-contract type built on
 * AbstractTempTableItem. The members are declared again here rather than shared. A change to a
 * column name or to the notification pattern therefore has to be made in each type.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.DistintaBase
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TestaEsitoPositivoRevisioneDistintaBase : AbstractTempTableItem
    {
        #region private fields

        private int mIdDistina;
        private string mCodiceDistita;
        private int mIdRevisione;
        private string mDescrizione;

        #endregion

        #region public properties

        /// <summary>
        /// Restituisce o imposta l'Id della distinta
        /// </summary>
        [DataMember]
        [Column(Name = "IdDistinta")]
        public int IdDistinta
        {
            get { return mIdDistina; }
            set
            {
                // A fresh instance holds 0, so setting IdDistinta to 0 first raises nothing.
                // Setting 5 raises changing, stores 5, then raises changed.
                if (mIdDistina != value)
                {
                    RaiseNotifyPropertyChanging("IdDistinta");
                    mIdDistina = value;
                    RaiseNotifyPropertyChanged("IdDistinta");
                }
            }
        }
        
        /// <summary>
        /// Restituisce o imposta il codice della distinta
        /// </summary>
        [DataMember]
        [Column(Name = "CodDistinta")]
        public string CodiceDistinta
        {
            get { return mCodiceDistita; }
            set
            {
                if (mCodiceDistita != value)
                {
                    RaiseNotifyPropertyChanging("CodiceDistinta");
                    mCodiceDistita = value;
                    RaiseNotifyPropertyChanged("CodiceDistinta");
                }
            }
        }
        
        /// <summary>
        /// Restituisce o imposta l'Id della revisione
        /// </summary>
        [DataMember]
        [Column(Name = "IdRevisione")]
        public int IdRevisione
        {
            get { return mIdRevisione; }
            set
            {
                // IdRevisione is compared and notified on its own; setting IdDistinta and
                // IdRevisione together produces two separate notification pairs.
                if (mIdRevisione != value)
                {
                    RaiseNotifyPropertyChanging("IdRevisione");
                    mIdRevisione = value;
                    RaiseNotifyPropertyChanged("IdRevisione");
                }
            }
        }

        /// <summary>
        /// Restituisce o imposta la descrizione
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                // Because strings compare by text, a description rebuilt into a new string with
                // the same characters raises no notification.
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        #endregion
    }
}
