/*
 * Defines a sealed, serializable, updatable row entity keyed by a supply code, a row id and a row
 * number, plus a goods-category code and a description. Every setter ignores a value equal to the
 * current one. Otherwise it wraps the store between RaiseNotifyPropertyChanging and
 * RaiseNotifyPropertyChanged, both named after the property, so listeners see Changing before the
 * field moves and Changed after.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaArticoliGratuiti : AbstractUpdatableEntity
    {

        /// <summary>
        /// mCodFornitura backs CondizioneGeneraleFornitura, so the field, the column (CodFornitura)
        /// and the property carry three different names. The notifications use the property name.
        /// </summary>
        private string mCodFornitura;
        private int mIdRiga;
        private int mNumeroRiga;
        private string mCategoriaMerceologica;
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
        /// IdRiga and NumeroRiga are independent ints in separate columns (IdRiga and NrRiga).
        /// Nothing here keeps them equal or ordered, and both start at 0.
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

        [DataMember]
        [Column(Name = "CodCatMerc")]
        public string CategoriaMerceologica
        {
            get { return mCategoriaMerceologica; }
            set
            {
                if (mCategoriaMerceologica != value)
                {
                    this.RaiseNotifyPropertyChanging("CategoriaMerceologica");
                    mCategoriaMerceologica = value;
                    this.RaiseNotifyPropertyChanged("CategoriaMerceologica");
                }
            }
        }


        /// <summary>
        /// StringLen(50) is only declared here: the setter neither checks nor truncates, so a
        /// 60-character description is stored whole in mDescrizione.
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
