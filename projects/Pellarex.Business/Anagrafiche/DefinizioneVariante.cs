/*
 * Holds one variant definition for an article as a serializable, change-notifying entity: an
 * article code, a base-variant article code, five CategorieVarianteArticolo parameters laid out
 * between six separator strings, and five string parameter codes. Each property wraps a private
 * field. Its setter does nothing when the new value equals the stored one. Otherwise it brackets
 * the assignment with RaiseNotifyPropertyChanging and RaiseNotifyPropertyChanged, so listeners see
 * exactly one before/after pair per real change. The class stores these values as given, without
 * combining, ordering or validating them.
 */
namespace Pellarex.Anagrafiche
{
    #region Using Directives

    using System.Runtime.Serialization;

    using Pellarex.EstroAF;
    using Pellarex.Enum;

    #endregion

    /// <summary>
    /// The contract namespace is part of the serialized element names, so changing this string
    /// stops data serialized under the old namespace from matching this type.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DefinizioneVariante : AbstractUpdatableEntity
    {
        #region Fields

        /// <summary>
        /// Backing fields carry no DataMember attribute and are serialized through the public
        /// properties below. A value restored by DataContractSerializer therefore goes through each
        /// setter's equality check and notification pair.
        /// </summary>
        string mArticolo;

        string mArticoloBaseVariante;

        string mSeparatore1;

        /// <summary>
        /// Enum-typed parameters start at default(CategorieVarianteArticolo), the value 0, on a new
        /// instance. Assigning that same value before anything else raises no notification.
        /// </summary>
        CategorieVarianteArticolo mParametro1;

        string mSeparatore2;

        CategorieVarianteArticolo mParametro2;

        string mSeparatore3;

        CategorieVarianteArticolo mParametro3;

        string mSeparatore4;

        CategorieVarianteArticolo mParametro4;

        string mSeparatore5;

        CategorieVarianteArticolo mParametro5;

        /// <summary>
        /// There is no Parametro6 to pair with this field, so separators outnumber parameters by
        /// one in the declared order.
        /// </summary>
        string mSeparatore6;

        /// <summary>
        /// The five parameter codes are plain strings kept apart from the enum-typed Parametro
        /// fields. Nothing in this class keeps VarianteParametroN consistent with ParametroN.
        /// </summary>
        string mVarianteParametro1;

        string mVarianteParametro2;

        string mVarianteParametro3;

        string mVarianteParametro4;

        string mVarianteParametro5;

        #endregion

        #region Public Properties

        /// <summary>
        /// Articolo is the only property here without NoTemplate. Its column name is "CodArt", not
        /// the property name.
        /// </summary>
        [DataMember()]
        [Column(Name = "CodArt")]
        public string Articolo
        {
            get
            {
                return this.mArticolo;
            }

            set
            {
                // String != compares contents ordinally and case-sensitively. Replacing "A01" with
                // "a01" counts as a change, and so does going from null to "", while assigning an
                // equal string leaves everything untouched.
                if (this.mArticolo != value)
                {
                    // Changing fires while the old value is still in the field, and Changed fires
                    // after the new one is stored. Swapping the order would let a Changing handler
                    // see the new value.
                    this.RaiseNotifyPropertyChanging("Articolo");
                    this.mArticolo = value;
                    this.RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        /// <summary>
        /// The column is "CodArtBaseVariante", while the notification strings use the property name
        /// "ArticoloBaseVariante". The two names must not be confused when matching events to
        /// stored data.
        /// </summary>
        [DataMember()]
        [NoTemplate()]
        [Column(Name = "CodArtBaseVariante")]
        public string ArticoloBaseVariante
        {
            get
            {
                return this.mArticoloBaseVariante;
            }

            set
            {
                if (this.mArticoloBaseVariante != value)
                {
                    this.RaiseNotifyPropertyChanging("ArticoloBaseVariante");
                    this.mArticoloBaseVariante = value;
                    this.RaiseNotifyPropertyChanged("ArticoloBaseVariante");
                }
            }
        }

        [DataMember()]
        [NoTemplate()]
        [Column(Name = "Separatore1")]
        public string Separatore1
        {
            get
            {
                return this.mSeparatore1;
            }

            set
            {
                if (this.mSeparatore1 != value)
                {
                    this.RaiseNotifyPropertyChanging("Separatore1");
                    this.mSeparatore1 = value;
                    this.RaiseNotifyPropertyChanged("Separatore1");
                }
            }
        }

        /// <summary>
        /// Enum != compares underlying integer values. Two named members that share a number would
        /// therefore look equal, and the setter would skip both the store and the notifications.
        /// </summary>
        [DataMember()]
        [NoTemplate()]
        [Column(Name = "Parametro1")]
        public CategorieVarianteArticolo Parametro1
        {
            get
            {
                return this.mParametro1;
            }

            set
            {
                if (this.mParametro1 != value)
                {
                    // The literal must match the property name exactly. A typo would announce a
                    // change to a non-existent property while Parametro1 changes without any
                    // listener noticing.
                    this.RaiseNotifyPropertyChanging("Parametro1");
                    this.mParametro1 = value;
                    this.RaiseNotifyPropertyChanged("Parametro1");
                }
            }
        }

        /// <summary>
        /// The separators follow the same pattern as Separatore1. Each is an independent string
        /// with no length or content check, so null, empty or multi-character values are stored
        /// unchanged.
        /// </summary>
        [DataMember()]
        [NoTemplate()]
        [Column(Name = "Separatore2")]
        public string Separatore2
        {
            get
            {
                return this.mSeparatore2;
            }

            set
            {
                if (this.mSeparatore2 != value)
                {
                    this.RaiseNotifyPropertyChanging("Separatore2");
                    this.mSeparatore2 = value;
                    this.RaiseNotifyPropertyChanged("Separatore2");
                }
            }
        }

        [DataMember()]
        [NoTemplate()]
        [Column(Name = "Parametro2")]
        public CategorieVarianteArticolo Parametro2
        {
            get
            {
                return this.mParametro2;
            }

            set
            {
                if (this.mParametro2 != value)
                {
                    this.RaiseNotifyPropertyChanging("Parametro2");
                    this.mParametro2 = value;
                    this.RaiseNotifyPropertyChanged("Parametro2");
                }
            }
        }

        [DataMember()]
        [NoTemplate()]
        [Column(Name = "Separatore3")]
        public string Separatore3
        {
            get
            {
                return this.mSeparatore3;
            }

            set
            {
                if (this.mSeparatore3 != value)
                {
                    this.RaiseNotifyPropertyChanging("Separatore3");
                    this.mSeparatore3 = value;
                    this.RaiseNotifyPropertyChanged("Separatore3");
                }
            }
        }

        /// <summary>
        /// The parameter properties all use the same equality-guarded setter. Setting Parametro3
        /// does not touch Separatore3 or VarianteParametro3.
        /// </summary>
        [DataMember()]
        [NoTemplate()]
        [Column(Name = "Parametro3")]
        public CategorieVarianteArticolo Parametro3
        {
            get
            {
                return this.mParametro3;
            }

            set
            {
                if (this.mParametro3 != value)
                {
                    this.RaiseNotifyPropertyChanging("Parametro3");
                    this.mParametro3 = value;
                    this.RaiseNotifyPropertyChanged("Parametro3");
                }
            }
        }

        [DataMember()]
        [NoTemplate()]
        [Column(Name = "Separatore4")]
        public string Separatore4
        {
            get
            {
                return this.mSeparatore4;
            }

            set
            {
                if (this.mSeparatore4 != value)
                {
                    this.RaiseNotifyPropertyChanging("Separatore4");
                    this.mSeparatore4 = value;
                    this.RaiseNotifyPropertyChanged("Separatore4");
                }
            }
        }

        [DataMember()]
        [NoTemplate()]
        [Column(Name = "Parametro4")]
        public CategorieVarianteArticolo Parametro4
        {
            get
            {
                return this.mParametro4;
            }

            set
            {
                if (this.mParametro4 != value)
                {
                    this.RaiseNotifyPropertyChanging("Parametro4");
                    this.mParametro4 = value;
                    this.RaiseNotifyPropertyChanged("Parametro4");
                }
            }
        }

        [DataMember()]
        [NoTemplate()]
        [Column(Name = "Separatore5")]
        public string Separatore5
        {
            get
            {
                return this.mSeparatore5;
            }

            set
            {
                if (this.mSeparatore5 != value)
                {
                    this.RaiseNotifyPropertyChanging("Separatore5");
                    this.mSeparatore5 = value;
                    this.RaiseNotifyPropertyChanged("Separatore5");
                }
            }
        }

        [DataMember()]
        [NoTemplate()]
        [Column(Name = "Parametro5")]
        public CategorieVarianteArticolo Parametro5
        {
            get
            {
                return this.mParametro5;
            }

            set
            {
                if (this.mParametro5 != value)
                {
                    this.RaiseNotifyPropertyChanging("Parametro5");
                    this.mParametro5 = value;
                    this.RaiseNotifyPropertyChanged("Parametro5");
                }
            }
        }

        /// <summary>
        /// Separatore6 is the last separator in the declared sequence and has no following
        /// parameter property.
        /// </summary>
        [DataMember()]
        [NoTemplate()]
        [Column(Name = "Separatore6")]
        public string Separatore6
        {
            get
            {
                return this.mSeparatore6;
            }

            set
            {
                if (this.mSeparatore6 != value)
                {
                    this.RaiseNotifyPropertyChanging("Separatore6");
                    this.mSeparatore6 = value;
                    this.RaiseNotifyPropertyChanged("Separatore6");
                }
            }
        }

        /// <summary>
        /// The column names for the variant parameter codes add a "Cod" prefix that the property
        /// and notification names do not have: VarianteParametro1 maps to "CodVarianteParametro1".
        /// </summary>
        [DataMember()]
        [NoTemplate()]
        [Column(Name = "CodVarianteParametro1")]
        public string VarianteParametro1
        {
            get
            {
                return this.mVarianteParametro1;
            }

            set
            {
                if (this.mVarianteParametro1 != value)
                {
                    this.RaiseNotifyPropertyChanging("VarianteParametro1");
                    this.mVarianteParametro1 = value;
                    this.RaiseNotifyPropertyChanged("VarianteParametro1");
                }
            }
        }

        [DataMember()]
        [NoTemplate()]
        [Column(Name = "CodVarianteParametro2")]
        public string VarianteParametro2
        {
            get
            {
                return this.mVarianteParametro2;
            }

            set
            {
                if (this.mVarianteParametro2 != value)
                {
                    this.RaiseNotifyPropertyChanging("VarianteParametro2");
                    this.mVarianteParametro2 = value;
                    this.RaiseNotifyPropertyChanged("VarianteParametro2");
                }
            }
        }

        [DataMember()]
        [NoTemplate()]
        [Column(Name = "CodVarianteParametro3")]
        public string VarianteParametro3
        {
            get
            {
                return this.mVarianteParametro3;
            }

            set
            {
                if (this.mVarianteParametro3 != value)
                {
                    this.RaiseNotifyPropertyChanging("VarianteParametro3");
                    this.mVarianteParametro3 = value;
                    this.RaiseNotifyPropertyChanged("VarianteParametro3");
                }
            }
        }

        [DataMember()]
        [NoTemplate()]
        [Column(Name = "CodVarianteParametro4")]
        public string VarianteParametro4
        {
            get
            {
                return this.mVarianteParametro4;
            }

            set
            {
                if (this.mVarianteParametro4 != value)
                {
                    this.RaiseNotifyPropertyChanging("VarianteParametro4");
                    this.mVarianteParametro4 = value;
                    this.RaiseNotifyPropertyChanged("VarianteParametro4");
                }
            }
        }

        /// <summary>
        /// VarianteParametro5 is the last property of the class. Like the other four codes it
        /// accepts any string, including null, and only the inequality test decides whether
        /// notifications fire.
        /// </summary>
        [DataMember()]
        [NoTemplate()]
        [Column(Name = "CodVarianteParametro5")]
        public string VarianteParametro5
        {
            get
            {
                return this.mVarianteParametro5;
            }

            set
            {
                if (this.mVarianteParametro5 != value)
                {
                    this.RaiseNotifyPropertyChanging("VarianteParametro5");
                    this.mVarianteParametro5 = value;
                    this.RaiseNotifyPropertyChanged("VarianteParametro5");
                }
            }
        }

        #endregion
    }
}
