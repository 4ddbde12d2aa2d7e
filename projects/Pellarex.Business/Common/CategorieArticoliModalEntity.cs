/*
 * Carries ten string codes as one serializable entity, derived from AbstractModalEntity and
 * implementing ICategorieArticoli. Each property stores a string behind a private field and is
 * exposed to the data contract serializer. Each one also carries the same DataParameter attribute
 * with Group "Refresh". All setters share one pattern: nothing happens when the value is equal,
 * otherwise a changing notification, the store, and a changed notification follow in that order.
 * There is no validation or cross-field logic, so any combination of values, including all null,
 * is accepted.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    /// <summary>
    /// The namespace given here becomes part of the serialized contract, so both ends must use the
    /// same string for members to bind.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CategorieArticoliModalEntity : AbstractModalEntity, ICategorieArticoli
    {
        #region constructor

        /// <summary>
        /// Leaves every field null, so a fresh instance exposes ten null codes until callers assign
        /// them.
        /// </summary>
        public CategorieArticoliModalEntity()
        {
        }

        #endregion

        #region proprerties

        string mCategoriaMerceologica;
        [DataMember]
        [DataParameter(Name = "", Group = "Refresh")]
        public string CategoriaMerceologica
        {
            get
            {
                return this.mCategoriaMerceologica;
            }
            set
            {
                // Ordinal string comparison: "ABC" to "abc" counts as a change and raises both
                // notifications, while assigning "ABC" again raises none.
                if (this.mCategoriaMerceologica != value)
                {
                    // Raised before the store, so handlers reading CategoriaStatistica still get
                    // the previous value at this point.
                    this.RaiseNotifyPropertyChanging("CategoriaMerceologica");
                    this.mCategoriaMerceologica = value;
                    // Raised after the store, so handlers here already read the new value.
                    this.RaiseNotifyPropertyChanged("CategoriaMerceologica");
                }
            }
        }

        string mCategoriaStatistica;
        [DataMember]
        [DataParameter(Name = "", Group = "Refresh")]
        public string CategoriaStatistica
        {
            get
            {
                return this.mCategoriaStatistica;
            }
            set
            {
                if (this.mCategoriaStatistica != value)
                {
                    this.RaiseNotifyPropertyChanging("CategoriaStatistica");
                    this.mCategoriaStatistica = value;
                    this.RaiseNotifyPropertyChanged("CategoriaStatistica");
                }
            }
        }

        /// <summary>
        /// Same equality guard as above, so setting Famiglia to its current value is a no-op with
        /// no events.
        /// </summary>
        string mFamiglia;
        [DataMember]
        [DataParameter(Name = "", Group = "Refresh")]
        public string Famiglia
        {
            get
            {
                return this.mFamiglia;
            }
            set
            {
                if (this.mFamiglia != value)
                {
                    this.RaiseNotifyPropertyChanging("Famiglia");
                    this.mFamiglia = value;
                    this.RaiseNotifyPropertyChanged("Famiglia");
                }
            }
        }

        string mClasse;
        [DataMember]
        [DataParameter(Name = "", Group = "Refresh")]
        public string Classe
        {
            get
            {
                return this.mClasse;
            }
            set
            {
                if (this.mClasse != value)
                {
                    this.RaiseNotifyPropertyChanging("Classe");
                    this.mClasse = value;
                    this.RaiseNotifyPropertyChanged("Classe");
                }
            }
        }

        /// <summary>
        /// Accepts any string length and any content, including empty or whitespace, because the
        /// setter performs no checks.
        /// </summary>
        string mNatura;
        [DataMember]
        [DataParameter(Name = "", Group = "Refresh")]
        public string Natura
        {
            get
            {
                return this.mNatura;
            }
            set
            {
                if (this.mNatura != value)
                {
                    this.RaiseNotifyPropertyChanging("Natura");
                    this.mNatura = value;
                    this.RaiseNotifyPropertyChanged("Natura");
                }
            }
        }

        string mMarca;
        [DataMember]
        [DataParameter(Name = "", Group = "Refresh")]
        public string Marca
        {
            get
            {
                return this.mMarca;
            }
            set
            {
                if (this.mMarca != value)
                {
                    this.RaiseNotifyPropertyChanging("Marca");
                    this.mMarca = value;
                    this.RaiseNotifyPropertyChanged("Marca");
                }
            }
        }

        string mModello;
        [DataMember]
        [DataParameter(Name = "", Group = "Refresh")]
        public string Modello
        {
            get
            {
                return this.mModello;
            }
            set
            {
                if (this.mModello != value)
                {
                    this.RaiseNotifyPropertyChanging("Modello");
                    this.mModello = value;
                    this.RaiseNotifyPropertyChanged("Modello");
                }
            }
        }

        /// <summary>
        /// CategoriaProvvigioni follows the identical guard-notify-store-notify sequence; changing
        /// that order for one property would make its listeners behave differently from the rest.
        /// </summary>
        string mCategoriaProvvigioni;
        [DataMember]
        [DataParameter(Name = "", Group = "Refresh")]
        public string CategoriaProvvigioni
        {
            get
            {
                return this.mCategoriaProvvigioni;
            }
            set
            {
                if (this.mCategoriaProvvigioni != value)
                {
                    this.RaiseNotifyPropertyChanging("CategoriaProvvigioni");
                    this.mCategoriaProvvigioni = value;
                    this.RaiseNotifyPropertyChanged("CategoriaProvvigioni");
                }
            }
        }

        string mReparto;
        [DataMember]
        [DataParameter(Name = "", Group = "Refresh")]
        public string Reparto
        {
            get
            {
                return this.mReparto;
            }
            set
            {
                if (this.mReparto != value)
                {
                    this.RaiseNotifyPropertyChanging("Reparto");
                    this.mReparto = value;
                    this.RaiseNotifyPropertyChanged("Reparto");
                }
            }
        }

        /// <summary>
        /// Last of the ten coded properties; adding another should repeat the DataMember and
        /// DataParameter attributes so it is serialized and grouped like the others.
        /// </summary>
        string mCategoriaValorizzazione;
        [DataMember]
        [DataParameter(Name = "", Group = "Refresh")]
        public string CategoriaValorizzazione
        {
            get
            {
                return this.mCategoriaValorizzazione;
            }
            set
            {
                if (this.mCategoriaValorizzazione != value)
                {
                    this.RaiseNotifyPropertyChanging("CategoriaValorizzazione");
                    this.mCategoriaValorizzazione = value;
                    this.RaiseNotifyPropertyChanged("CategoriaValorizzazione");
                }
            }
        }

        #endregion
    }
}
