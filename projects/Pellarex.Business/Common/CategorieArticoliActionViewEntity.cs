/*
 * Holds the article category filters of an action view: ten string categories and two hierarchy
 * flags. Each value sits in a private field behind a property that calls
 * RaiseNotifyPropertyChanging and RaiseNotifyPropertyChanged only on a real change. The ten
 * strings carry a DataParameter attribute in the Refresh group, while the two flags are bound
 * through Column attributes instead, so the two kinds of property are wired to different
 * mechanisms. The setters are independent of one another: none clears, validates or derives
 * another value, and setting a hierarchy flag changes nothing else in this class.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    /// <summary>
    /// These public properties implement ICategorieArticoli implicitly. Renaming one that the
    /// interface declares stops the class from compiling.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class CategorieArticoliActionViewEntity : AbstractActionViewEntity, ICategorieArticoli
    {
        #region fields
        /// <summary>
        /// All category fields start as null, so an untouched filter reads as null rather than an
        /// empty string.
        /// </summary>
        private string mCategoriaMerceologica = default(string);
        private string mCategoriaStatistica = default(string);
        private string mFamiglia = default(string);
        private string mClasse = default(string);
        private string mNatura = default(string);
        private string mMarca = default(string);
        private string mModello = default(string);
        private string mCategoriaProvvigioni = default(string);
        private string mReparto = default(string);
        private string mCategoriaValorizzazione = default(string);
        /// <summary>
        /// Set to false explicitly, which is also the bool default.
        /// </summary>
        private bool mGerarchiaFamigliaClasseNatura = false;
        private bool mGerarchiaMarcaModello = false;

        #endregion

        #region properties
        /// <summary>
        /// All ten string properties carry this same DataParameter attribute. A new category needs
        /// the same attribute, with Group Refresh, to be handled like the existing ones.
        /// </summary>
        [DataMember]
        [DataParameter(Name = "", Group = "Refresh")]
        public string CategoriaMerceologica
        {
            get { return mCategoriaMerceologica; }
            set
            {
                // Guarding on != means that reassigning the same text, compared ordinally and
                // case-sensitively, raises no notifications.
                if (mCategoriaMerceologica != value)
                {
                    // The changing notification is raised before the field is written, so anything
                    // reacting to it still reads the old value through the getter. The changed
                    // notification follows the write, so its handlers read the new value.
                    RaiseNotifyPropertyChanging("CategoriaMerceologica");
                    mCategoriaMerceologica = value;
                    RaiseNotifyPropertyChanged("CategoriaMerceologica");
                }
            }
        }
        [DataMember]
        [DataParameter(Name = "", Group = "Refresh")]
        public string CategoriaStatistica
        {
            get { return mCategoriaStatistica; }
            set
            {
                if (mCategoriaStatistica != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaStatistica");
                    mCategoriaStatistica = value;
                    RaiseNotifyPropertyChanged("CategoriaStatistica");
                }
            }
        }

        [DataMember]
        [DataParameter(Name = "", Group = "Refresh")]
        public string Famiglia
        {
            get { return mFamiglia; }
            set
            {
                // Setting Famiglia leaves Classe and Natura as they were, even when
                // GerarchiaFamigliaClasseNatura is true. No consistency among the three is
                // enforced here.
                if (mFamiglia != value)
                {
                    RaiseNotifyPropertyChanging("Famiglia");
                    mFamiglia = value;
                    RaiseNotifyPropertyChanged("Famiglia");
                }
            }
        }

        [DataMember]
        [DataParameter(Name = "", Group = "Refresh")]
        public string Classe
        {
            get { return mClasse; }
            set
            {
                if (mClasse != value)
                {
                    RaiseNotifyPropertyChanging("Classe");
                    mClasse = value;
                    RaiseNotifyPropertyChanged("Classe");
                }
            }
        }

        [DataMember]
        [DataParameter(Name = "", Group = "Refresh")]
        public string Natura
        {
            get { return mNatura; }
            set
            {
                if (mNatura != value)
                {
                    RaiseNotifyPropertyChanging("Natura");
                    mNatura = value;
                    RaiseNotifyPropertyChanged("Natura");
                }
            }
        }

        [DataMember]
        [DataParameter(Name = "", Group = "Refresh")]
        public string Marca
        {
            get { return mMarca; }
            set
            {
                if (mMarca != value)
                {
                    RaiseNotifyPropertyChanging("Marca");
                    mMarca = value;
                    RaiseNotifyPropertyChanged("Marca");
                }
            }
        }

        [DataMember]
        [DataParameter(Name = "", Group = "Refresh")]
        public string Modello
        {
            get { return mModello; }
            set
            {
                if (mModello != value)
                {
                    RaiseNotifyPropertyChanging("Modello");
                    mModello = value;
                    RaiseNotifyPropertyChanged("Modello");
                }
            }
        }

        [DataMember]
        [DataParameter(Name = "", Group = "Refresh")]
        public string CategoriaProvvigioni
        {
            get { return mCategoriaProvvigioni; }
            set
            {
                if (mCategoriaProvvigioni != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaProvvigioni");
                    mCategoriaProvvigioni = value;
                    RaiseNotifyPropertyChanged("CategoriaProvvigioni");
                }
            }
        }

        [DataMember]
        [DataParameter(Name = "", Group = "Refresh")]
        public string Reparto
        {
            get { return mReparto; }
            set
            {
                if (mReparto != value)
                {
                    RaiseNotifyPropertyChanging("Reparto");
                    mReparto = value;
                    RaiseNotifyPropertyChanged("Reparto");
                }
            }
        }

        [DataMember]
        [DataParameter(Name = "", Group = "Refresh")]
        public string CategoriaValorizzazione
        {
            get { return mCategoriaValorizzazione; }
            set
            {
                if (mCategoriaValorizzazione != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaValorizzazione");
                    mCategoriaValorizzazione = value;
                    RaiseNotifyPropertyChanged("CategoriaValorizzazione");
                }
            }
        }
		/// <summary>
		/// Unlike the categories, the two hierarchy flags use Column with no DataParameter, and
		/// their column names match the property names.
		/// </summary>
		[DataMember]
        [Column(Name = "GerarchiaFamigliaClasseNatura")]
        public bool GerarchiaFamigliaClasseNatura
        {
            get { return mGerarchiaFamigliaClasseNatura; }
            set
            {
                // Same change guard as the string setters, so assigning the current value raises
                // nothing.
                if (mGerarchiaFamigliaClasseNatura != value)
                {
                    RaiseNotifyPropertyChanging("GerarchiaFamigliaClasseNatura");
                    mGerarchiaFamigliaClasseNatura = value;
                    RaiseNotifyPropertyChanged("GerarchiaFamigliaClasseNatura");
                }
            }
        }

        [DataMember]
        [Column(Name = "GerarchiaMarcaModello")]
        public bool GerarchiaMarcaModello
        {
            get { return mGerarchiaMarcaModello; }
            set
            {
                // Example: starting from false, setting true raises changing, stores true and
                // raises changed. Setting true again does nothing.
                if (mGerarchiaMarcaModello != value)
                {
                    RaiseNotifyPropertyChanging("GerarchiaMarcaModello");
                    mGerarchiaMarcaModello = value;
                    RaiseNotifyPropertyChanged("GerarchiaMarcaModello");
                }
            }
        }


        #endregion
    }
}
