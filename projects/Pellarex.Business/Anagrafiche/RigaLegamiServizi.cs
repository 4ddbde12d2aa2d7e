/*
 * Holds one line made of an article code CodArt, an integer IdRiga, and ServizioPrepagato,
 * Descrizione and CodDivisa strings, as a sealed serializable entity. Every setter ignores a value
 * equal to the current one. Otherwise it stores the value between RaiseNotifyPropertyChanging and
 * RaiseNotifyPropertyChanged.
 */
namespace Pellarex.Anagrafiche
{
    using Pellarex.EstroAF;
    using System.Runtime.Serialization;
    
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaLegamiServizi : AbstractUpdatableEntity
    {
        #region Fields

        string mCodArt;

        /// <summary>
        /// IdRiga is a value type that starts at 0 on a new instance. Assigning 0 first raises
        /// nothing, while any other number produces one notification pair.
        /// </summary>
        int mIdRiga;

        string mServizioPrepagato;

        string mDescrizione;
        
        string mCodDivisa;

        #endregion

        #region Public Properties

        [DataMember()]
        [Column(Name = "CodArt")]
        public string CodArt
        {
            get
            {
                return this.mCodArt;
            }

            set
            {
                // The doubled parentheses only group the test. It is the ordinal, case-sensitive
                // string comparison, so null and "" count as different values.
                if ((this.mCodArt != value))
                {
                    this.RaiseNotifyPropertyChanging("CodArt");
                    this.mCodArt = value;
                    this.RaiseNotifyPropertyChanged("CodArt");
                }
            }
        }

        [DataMember()]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get
            {
                return this.mIdRiga;
            }

            set
            {
                if ((this.mIdRiga != value))
                {
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    this.mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        [DataMember()]
        [Column(Name = "ServizioPrepagato")]
        public string ServizioPrepagato
        {
            get
            {
                return this.mServizioPrepagato;
            }

            set
            {
                if ((this.mServizioPrepagato != value))
                {
                    this.RaiseNotifyPropertyChanging("ServizioPrepagato");
                    this.mServizioPrepagato = value;
                    this.RaiseNotifyPropertyChanged("ServizioPrepagato");
                }
            }
        }

        [DataMember()]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return this.mDescrizione;
            }

            set
            {
                if ((this.mDescrizione != value))
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// In this class every Column name is the same as its property name, unlike the renamed
        /// columns of the other entities in this namespace.
        /// </summary>
        [DataMember()]
        [Column(Name = "CodDivisa")]
        public string CodDivisa
        {
            get
            {
                return this.mCodDivisa;
            }

            set
            {
                if ((this.mCodDivisa != value))
                {
                    // The Changing call comes before the store and the Changed call after it, so
                    // handlers of the first event still read the previous currency code.
                    this.RaiseNotifyPropertyChanging("CodDivisa");
                    this.mCodDivisa = value;
                    this.RaiseNotifyPropertyChanged("CodDivisa");
                }
            }
        }


        #endregion
    }
}
