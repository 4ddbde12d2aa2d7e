/*
 * Defines a sealed, serializable, updatable row entity with a supply code, a row id, a row number,
 * a service-category code and a description. Every property follows one setter shape: skip when
 * the new value equals the field, otherwise raise RaiseNotifyPropertyChanging, assign, then raise
 * RaiseNotifyPropertyChanged under the property's name. Column attributes give each property its
 * column name, which is sometimes shorter than the property name.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaServiziGratuiti : AbstractUpdatableEntity
    {
        /// <summary>
        /// The backing fields are written only through the setters here. The field mCodFornitura
        /// backs the property CondizioneGeneraleFornitura.
        /// </summary>
        private string mCodFornitura;
        private int mIdRiga;
        private int mNumeroRiga;
        private string mCategoriaServizio;
        private string mDescrizione;

        [DataMember]
        [Column(Name = "CodFornitura")]
        public string CondizioneGeneraleFornitura
        {
            get { return mCodFornitura; }
            set
            {
                if (mCodFornitura != value)
                {
                    this.RaiseNotifyPropertyChanging("CondizioneGeneraleFornitura");
                    mCodFornitura = value;
                    this.RaiseNotifyPropertyChanged("CondizioneGeneraleFornitura");
                }
            }
        }

        /// <summary>
        /// The row id and row number sit in separate columns (IdRiga and NrRiga) with no link
        /// enforced between them, and each starts at 0.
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

        [DataMember]
        [Column(Name = "NrRiga")]
        public int NumeroRiga
        {
            get { return mNumeroRiga; }
            set
            {
                if (mNumeroRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroRiga");
                    mNumeroRiga = value;
                    this.RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }
        }

        /// <summary>
        /// Maps to column CodCatServizi. The code is stored as given, and null versus "" counts as
        /// a change.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCatServizi")]
        public string CategoriaServizio
        {
            get { return mCategoriaServizio; }
            set
            {
                if (mCategoriaServizio != value)
                {
                    this.RaiseNotifyPropertyChanging("CategoriaServizio");
                    mCategoriaServizio = value;
                    this.RaiseNotifyPropertyChanged("CategoriaServizio");
                }
            }
        }

        /// <summary>
        /// StringLen(50) declares the limit, but the setter below enforces nothing, so overlong
        /// text is stored unchanged.
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        [StringLen(50)]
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
    }
}
