/*
 * Holds ten string item-category codes and two bool hierarchy flags that a wizard uses as a
 * filter. Each setter follows one pattern: compare with the current field, raise Changing through
 * the AbstractWizardEntity base, write the field, then raise Changed. The ten codes are serialized
 * as DataMembers under EntityHelper.NAMESPACE and tagged with DataParameter for the Refresh,
 * Filtri and Impostazioni groups. The two flags carry a Column mapping instead. GetEntityStates
 * reports a single state to the base class.
 */
namespace Pellarex.Common
{
    using Pellarex.EstroAF;
    using System.Runtime.Serialization;

    /// <summary>
    /// Item-category filter for wizards. Every category code is a string capped at 10 characters by
    /// StringLen.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class CategorieArticoliWizardEntity : AbstractWizardEntity, ICategorieArticoli
    {
        /// <summary>
        /// Starts null, the string default. Because the setter compares against it, a first
        /// assignment of null raises no events, while a first assignment of an empty string raises
        /// both.
        /// </summary>
        private string mCategoriaMerceologica;

        /// <summary>
        /// Every code below repeats this Group string, so keep them in step when adding a code.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh,Filtri,Impostazioni", Name = "")]
        [StringLen(10)]
        public string CategoriaMerceologica
        {
            // The getter returns the field as stored. StringLen(10) is only declared as an
            // attribute, and the setter shown never checks or cuts the length, so a 12-character
            // value is kept whole.
            get => mCategoriaMerceologica;

            set
            {
                // Events fire only on a real change. String != compares contents, so assigning an
                // equal string raises nothing. Null and an empty string count as different.
                if (mCategoriaMerceologica != value)
                {
                    // Changing is raised before the field is written, so handlers still see the
                    // old value. Changed comes after, so they see the new one.
                    RaiseNotifyPropertyChanging(nameof(CategoriaMerceologica));
                    // This line runs only after RaiseNotifyPropertyChanging returns. If that call
                    // throws, the old value stays in place and Changed is never raised.
                    mCategoriaMerceologica = value;
                    RaiseNotifyPropertyChanged(nameof(CategoriaMerceologica));
                }
            }
        }

        private string mCategoriaStatistica;

        /// <summary>
        /// Same pattern as CategoriaMerceologica. Its Group string is one of the copies that must
        /// stay in step with the others.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Refresh,Filtri,Impostazioni", Name = "")]
        [StringLen(10)]
        public string CategoriaStatistica
        {
            get => mCategoriaStatistica;

            set
            {
                // For example, if the field holds "ABC", assigning "ABC" again returns without
                // events, while assigning "ABD" raises Changing, stores "ABD", then raises
                // Changed.
                if (mCategoriaStatistica != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CategoriaStatistica));
                    mCategoriaStatistica = value;
                    RaiseNotifyPropertyChanged(nameof(CategoriaStatistica));
                }
            }
        }

        private string mFamiglia;

        [DataMember]
        [DataParameter(Group = "Refresh,Filtri,Impostazioni", Name = "")]
        [StringLen(10)]
        public string Famiglia
        {
            get => mFamiglia;

            set
            {
                // Famiglia, Classe and Natura are independent fields here. Nothing in this class
                // links their values to GerarchiaFamigliaClasseNatura.
                if (mFamiglia != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Famiglia));
                    mFamiglia = value;
                    RaiseNotifyPropertyChanged(nameof(Famiglia));
                }
            }
        }

        private string mClasse;

        [DataMember]
        [DataParameter(Group = "Refresh,Filtri,Impostazioni", Name = "")]
        [StringLen(10)]
        public string Classe
        {
            get => mClasse;

            set
            {
                if (mClasse != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Classe));
                    mClasse = value;
                    RaiseNotifyPropertyChanged(nameof(Classe));
                }
            }
        }

        private string mNatura;

        [DataMember]
        [DataParameter(Group = "Refresh,Filtri,Impostazioni", Name = "")]
        [StringLen(10)]
        public string Natura
        {
            get => mNatura;

            set
            {
                if (mNatura != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Natura));
                    mNatura = value;
                    RaiseNotifyPropertyChanged(nameof(Natura));
                }
            }
        }

        private string mMarca;

        [DataMember]
        [DataParameter(Group = "Refresh,Filtri,Impostazioni", Name = "")]
        [StringLen(10)]
        public string Marca
        {
            get => mMarca;

            set
            {
                // Marca and Modello are likewise stored separately from GerarchiaMarcaModello, and
                // setting one never changes the other.
                if (mMarca != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Marca));
                    mMarca = value;
                    RaiseNotifyPropertyChanged(nameof(Marca));
                }
            }
        }

        private string mModello;

        [DataMember]
        [DataParameter(Group = "Refresh,Filtri,Impostazioni", Name = "")]
        [StringLen(10)]
        public string Modello
        {
            get => mModello;

            set
            {
                if (mModello != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Modello));
                    mModello = value;
                    RaiseNotifyPropertyChanged(nameof(Modello));
                }
            }
        }

        private string mCategoriaProvvigioni;

        [DataMember]
        [DataParameter(Group = "Refresh,Filtri,Impostazioni", Name = "")]
        [StringLen(10)]
        public string CategoriaProvvigioni
        {
            get => mCategoriaProvvigioni;

            set
            {
                if (mCategoriaProvvigioni != value)
                {
                    // The nameof argument follows a property rename, so the name in the event
                    // stays equal to the property's name.
                    RaiseNotifyPropertyChanging(nameof(CategoriaProvvigioni));
                    mCategoriaProvvigioni = value;
                    RaiseNotifyPropertyChanged(nameof(CategoriaProvvigioni));
                }
            }
        }

        private string mReparto;

        [DataMember]
        [DataParameter(Group = "Refresh,Filtri,Impostazioni", Name = "")]
        [StringLen(10)]
        public string Reparto
        {
            get => mReparto;

            set
            {
                if (mReparto != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Reparto));
                    mReparto = value;
                    RaiseNotifyPropertyChanged(nameof(Reparto));
                }
            }
        }

        private string mCategoriaValorizzazione;

        [DataMember]
        [DataParameter(Group = "Refresh,Filtri,Impostazioni", Name = "")]
        [StringLen(10)]
        public string CategoriaValorizzazione
        {
            get => mCategoriaValorizzazione;

            set
            {
                if (mCategoriaValorizzazione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CategoriaValorizzazione));
                    mCategoriaValorizzazione = value;
                    RaiseNotifyPropertyChanged(nameof(CategoriaValorizzazione));
                }
            }
        }

        /// <summary>
        /// Unlike the codes above, this flag and GerarchiaMarcaModello have a Column mapping and no
        /// DataParameter.
        /// </summary>
        private bool mGerarchiaFamigliaClasseNatura;

        /// <summary>
        /// The Column name equals the property name. Renaming the property alone keeps the mapped
        /// column, but editing the Column string changes which column is read and written.
        /// </summary>
        [DataMember]
        [Column(Name = "GerarchiaFamigliaClasseNatura")]
        public bool GerarchiaFamigliaClasseNatura
        {
            get => mGerarchiaFamigliaClasseNatura;

            set
            {
                // Same guard as the string setters: assigning the current bool raises no events.
                if (mGerarchiaFamigliaClasseNatura != value)
                {
                    RaiseNotifyPropertyChanging(nameof(GerarchiaFamigliaClasseNatura));
                    mGerarchiaFamigliaClasseNatura = value;
                    RaiseNotifyPropertyChanged(nameof(GerarchiaFamigliaClasseNatura));
                }
            }
        }

        private bool mGerarchiaMarcaModello;

        [DataMember]
        [Column(Name = "GerarchiaMarcaModello")]
        public bool GerarchiaMarcaModello
        {
            get => mGerarchiaMarcaModello;

            set
            {
                // Both flags start false. Setting false on a new instance raises nothing, while
                // setting true raises Changing and Changed once.
                if (mGerarchiaMarcaModello != value)
                {
                    RaiseNotifyPropertyChanging(nameof(GerarchiaMarcaModello));
                    mGerarchiaMarcaModello = value;
                    RaiseNotifyPropertyChanged(nameof(GerarchiaMarcaModello));
                }
            }
        }

        /// <summary>
        /// This entity exposes only the Filtri state, not the five used by InvioMailEntity.
        /// </summary>
        protected override System.Collections.Generic.List<string> GetEntityStates()
        {
            // A new list is built on every call, so a caller that adds to or clears the returned
            // list has no effect on later calls.
            return new System.Collections.Generic.List<string>(new string[] { "Filtri" });
        }
    }
}
