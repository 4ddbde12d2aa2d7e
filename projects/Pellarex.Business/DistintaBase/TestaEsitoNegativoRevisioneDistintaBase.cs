/*
 * Holds four values (distinta id, distinta code, revision id and description) with the same column
 * names as the first four members of RigaRevisioneDistintaBase. Each value is both a data-contract
 * member and a mapped Column. Setters compare with the current value and, only on a change, call
 * RaiseNotifyPropertyChanging, write the field and call RaiseNotifyPropertyChanged, so the field
 * still holds the old value during the first call.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.DistintaBase
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TestaEsitoNegativoRevisioneDistintaBase : AbstractTempTableItem
    {
        #region private fields

        /// <summary>
        /// Backs IdDistinta in the IdDistinta column. As an int it is 0 until set, and setting 0 on
        /// a fresh instance raises no notification because the value does not change.
        /// </summary>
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
                // Null and an empty string are distinct here, so changing a code from null to
                // empty notifies, while repeating either value does not.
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
