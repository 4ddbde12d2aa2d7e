/*
 * Holds a set of item-category filter codes (merchandise, statistical, family, class, nature,
 * brand, model, commission, department, valuation) and two hierarchy switches, as a data-view
 * entity behind ICategorieArticoli. Every property wraps a private field and shares one setter
 * pattern: compare with the stored value, raise the changing notification, assign, then raise the
 * changed notification. The ten string codes are DataParameter members of the Refresh group,
 * capped by StringLen at 10, while the two flags carry Column names instead.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CategorieArticoliDataViewEntity : AbstractDataViewEntity, ICategorieArticoli
    {
        /// <summary>
        /// Only the properties below read or write these private fields, so every change goes
        /// through the notification guard.
        /// </summary>
        string mCategoriaMerceologica;
        string mCategoriaStatistica;
        string mFamiglia;
        string mClasse;
        string mNatura;
        string mMarca;
        string mModello;
        string mCategoriaProvvigioni;
        string mReparto;
        string mCategoriaValorizzazione;
        /// <summary>
        /// Both flags are false until set.
        /// </summary>
        bool mGerarchiaFamigliaClasseNatura;
        bool mGerarchiaMarcaModello;

        /// <summary>
        /// These three attributes repeat on every code property, and StringLen limits each value to
        /// 10 characters.
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "Refresh")]
        [StringLen(10)]
        public string CategoriaMerceologica
        {
            get { return mCategoriaMerceologica; }
            set
            {
                // The != test on strings compares content, so assigning an equal string raises no
                // events, while null and an empty string count as different values and do raise
                // them.
                if (mCategoriaMerceologica != value)
                {
                    // Changing is raised while the field still holds the old value, and Changed is
                    // raised after the assignment, so handlers on each side see the before and
                    // after states. The name literal must match the property name exactly.
                    this.RaiseNotifyPropertyChanging("CategoriaMerceologica");
                    mCategoriaMerceologica = value;
                    this.RaiseNotifyPropertyChanged("CategoriaMerceologica");
                }
            }
        }

        [DataMember()]
        [DataParameter(Group = "Refresh")]
        [StringLen(10)]
        public string CategoriaStatistica
        {
            get { return mCategoriaStatistica; }
            set
            {
                if (mCategoriaStatistica != value)
                {
                    this.RaiseNotifyPropertyChanging("CategoriaStatistica");
                    mCategoriaStatistica = value;
                    this.RaiseNotifyPropertyChanged("CategoriaStatistica");
                }
            }
        }

        [DataMember()]
        [DataParameter(Group = "Refresh")]
        [StringLen(10)]
        public string Famiglia
        {
            get { return mFamiglia; }
            set
            {
                if (mFamiglia != value)
                {
                    // Famiglia, Classe and Natura are independent codes here; this class does no
                    // check between them and the GerarchiaFamigliaClasseNatura flag.
                    this.RaiseNotifyPropertyChanging("Famiglia");
                    mFamiglia = value;
                    this.RaiseNotifyPropertyChanged("Famiglia");
                }
            }
        }

        [DataMember()]
        [DataParameter(Group = "Refresh")]
        [StringLen(10)]
        public string Classe
        {
            get { return mClasse; }
            set
            {
                if (mClasse != value)
                {
                    this.RaiseNotifyPropertyChanging("Classe");
                    mClasse = value;
                    this.RaiseNotifyPropertyChanged("Classe");
                }
            }
        }

        [DataMember()]
        [DataParameter(Group = "Refresh")]
        [StringLen(10)]
        public string Natura
        {
            get { return mNatura; }
            set
            {
                if (mNatura != value)
                {
                    this.RaiseNotifyPropertyChanging("Natura");
                    mNatura = value;
                    this.RaiseNotifyPropertyChanged("Natura");
                }
            }
        }

        [DataMember()]
        [DataParameter(Group = "Refresh")]
        [StringLen(10)]
        public string Marca
        {
            get { return mMarca; }
            set
            {
                if (mMarca != value)
                {
                    // Marca and Modello are likewise set independently of GerarchiaMarcaModello.
                    this.RaiseNotifyPropertyChanging("Marca");
                    mMarca = value;
                    this.RaiseNotifyPropertyChanged("Marca");
                }
            }
        }

        [DataMember()]
        [DataParameter(Group = "Refresh")]
        [StringLen(10)]
        public string Modello
        {
            get { return mModello; }
            set
            {
                if (mModello != value)
                {
                    this.RaiseNotifyPropertyChanging("Modello");
                    mModello = value;
                    this.RaiseNotifyPropertyChanged("Modello");
                }
            }
        }

        [DataMember()]
        [DataParameter(Group = "Refresh")]
        [StringLen(10)]
        public string CategoriaProvvigioni
        {
            get { return mCategoriaProvvigioni; }
            set
            {
                if (mCategoriaProvvigioni != value)
                {
                    // The name passed to the notify calls is typed by hand for each property, so
                    // renaming a property without its literals keeps announcing the old name.
                    this.RaiseNotifyPropertyChanging("CategoriaProvvigioni");
                    mCategoriaProvvigioni = value;
                    this.RaiseNotifyPropertyChanged("CategoriaProvvigioni");
                }
            }
        }

        [DataMember()]
        [DataParameter(Group = "Refresh")]
        [StringLen(10)]
        public string Reparto
        {
            get { return mReparto; }
            set
            {
                if (mReparto != value)
                {
                    this.RaiseNotifyPropertyChanging("Reparto");
                    mReparto = value;
                    this.RaiseNotifyPropertyChanged("Reparto");
                }
            }
        }

        [DataMember()]
        [DataParameter(Group = "Refresh")]
        [StringLen(10)]
        public string CategoriaValorizzazione
        {
            get { return mCategoriaValorizzazione; }
            set
            {
                if (mCategoriaValorizzazione != value)
                {
                    this.RaiseNotifyPropertyChanging("CategoriaValorizzazione");
                    mCategoriaValorizzazione = value;
                    this.RaiseNotifyPropertyChanged("CategoriaValorizzazione");
                }
            }
        }

        /// <summary>
        /// Unlike the code properties, this flag is not in the Refresh DataParameter group and is
        /// tagged with a Column name instead.
        /// </summary>
        [DataMember()]
        [Column(Name = "GerarchiaFamigliaClasseNatura")]
        public bool GerarchiaFamigliaClasseNatura
        {
            get { return mGerarchiaFamigliaClasseNatura; }
            set
            {
                // Because the comparison is on the bool, assigning the current value again is a
                // no-op and raises no notifications.
                if (mGerarchiaFamigliaClasseNatura != value)
                {
                    this.RaiseNotifyPropertyChanging("GerarchiaFamigliaClasseNatura");
                    mGerarchiaFamigliaClasseNatura = value;
                    this.RaiseNotifyPropertyChanged("GerarchiaFamigliaClasseNatura");
                }
            }
        }

        [DataMember()]
        [Column(Name = "GerarchiaMarcaModello")]
        public bool GerarchiaMarcaModello
        {
            get { return mGerarchiaMarcaModello; }
            set
            {
                if (mGerarchiaMarcaModello != value)
                {
                    this.RaiseNotifyPropertyChanging("GerarchiaMarcaModello");
                    mGerarchiaMarcaModello = value;
                    this.RaiseNotifyPropertyChanged("GerarchiaMarcaModello");
                }
            }
        }
    }
}
