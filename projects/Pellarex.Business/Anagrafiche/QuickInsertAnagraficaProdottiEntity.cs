/*
 * Carries the fields for quickly creating a product record, and through Common.IQuickInsertResult
 * it exposes PkValue, EditValue and LabelValue for the result. Besides the general product data
 * (template name, product, base code for variants, description, unit of measure, VAT value, a
 * validity flag and the variant count), it holds five variant slots. Each slot is spread over a
 * category code, an id, a value, a separator and a default CategorieVarianteArticolo parameter,
 * and a sixth separator follows the last slot. Backing-field properties raise a changing
 * notification, store the value and raise a changed notification, but only when the value differs.
 * The auto-properties raise no notification.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// AbstractModalEntity supplies RaiseNotifyPropertyChanging, RaiseNotifyPropertyChanged and the
    /// OnIsValid hook overridden below. The interface members are three auto-properties at the end
    /// of the class, and they are the only properties here without a DataMember attribute.
    /// </summary>
    public class QuickInsertAnagraficaProdottiEntity : AbstractModalEntity , Common.IQuickInsertResult
    {
        #region Metodi

        /// <summary>
        /// Adds no messages and does not call the base OnIsValid. The only constraints visible on
        /// this entity are therefore the Required attributes on Descrizione and UnitaMisuraBase,
        /// which are declared but not checked in this class.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        #endregion

        #region Proprietà

        /// <summary>
        /// Backing field for TemplateName. It is null until set, and like the other general fields
        /// it has no Column attribute on its property.
        /// </summary>
        private string mTemplateName;

        /// <summary>
        /// Nome del template utilizzato quando presente
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TemplateName
        {
            get
            {
                // Getters return the stored field directly with no default substituted, so an
                // unset string reads as null.
                return mTemplateName;
            }
            set
            {
                // Every setter in this class has this shape. For strings, != compares contents
                // ordinally: assigning "abc" over an equal "abc" raises nothing, while assigning
                // "Abc" raises both events.
                if (mTemplateName != value)
                {
                    // Changing is raised before the store, so a handler can still read the old
                    // value through the getter. Changed comes after, when the getter already
                    // returns the new value.
                    RaiseNotifyPropertyChanging("TemplateName");
                    mTemplateName = value;
                    // The name strings passed to both events must match the property name exactly.
                    // If a property is renamed without updating them, listeners keep watching a
                    // name that no longer exists.
                    RaiseNotifyPropertyChanged("TemplateName");
                }
            }
        }

        /// <summary>
        /// Backing field for Prodotto, a plain string with no format or length check here.
        /// </summary>
        private string mProdotto;

        /// <summary>
        /// Valore per l'impostazione dell'anagrafica Prodotto
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Prodotto
        {
            get
            {
                return mProdotto;
            }
            set
            {
                if (mProdotto != value)
                {
                    RaiseNotifyPropertyChanging("Prodotto");
                    mProdotto = value;
                    RaiseNotifyPropertyChanged("Prodotto");
                }
            }
        }

        /// <summary>
        /// Backing field for CodiceBaseVariante. Nothing in this class combines it with the variant
        /// values or separators.
        /// </summary>
        private string mCodiceBaseVariante;

        /// <summary>
        /// Valore per il codice base per il calcolo delle varianti
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CodiceBaseVariante
        {
            get
            {
                return mCodiceBaseVariante;
            }
            set
            {
                // CodiceBaseVariante can be changed after variants are set, and no other property
                // is recalculated in response.
                if (mCodiceBaseVariante != value)
                {
                    RaiseNotifyPropertyChanging("CodiceBaseVariante");
                    mCodiceBaseVariante = value;
                    RaiseNotifyPropertyChanged("CodiceBaseVariante");
                }
            }
        }

        /// <summary>
        /// Backing field for Descrizione. It starts null, so a fresh instance has no value for a
        /// property marked Required until one is assigned.
        /// </summary>
        private string mDescrizione;

        /// <summary>
        /// Valore per l'impostazione della descrizione dell'anagrafica Prodotto
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Required()]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
            set
            {
                // Being Required does not change the setter: null or an empty string is accepted
                // and stored.
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Backing field for UnitaMisuraBase, the second Required property. For the setter's
        /// comparison an empty string is a different value from null, and it is stored as given.
        /// </summary>
        private string mUnitaMisuraBase;

        /// <summary>
        /// Valore per l'impostazione dell'unità di misura dell'anagrafica Prodotto
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Required()]
        public string UnitaMisuraBase
        {
            get
            {
                return mUnitaMisuraBase;
            }
            set
            {
                if (mUnitaMisuraBase != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisuraBase");
                    mUnitaMisuraBase = value;
                    RaiseNotifyPropertyChanged("UnitaMisuraBase");
                }
            }
        }

        /// <summary>
        /// Backing field for Iva. It is held as a string, so no numeric parsing or range check
        /// happens in this class.
        /// </summary>
        private string mIva;

        /// <summary>
        /// Valore per l'impostazione dell'Iva dell'anagrafica Prodotto
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Iva
        {
            get
            {
                return mIva;
            }
            set
            {
                if (mIva != value)
                {
                    RaiseNotifyPropertyChanging("Iva");
                    mIva = value;
                    RaiseNotifyPropertyChanged("Iva");
                }
            }
        }

        /// <summary>
        /// Backing field for ConsideraDateValidita. Its property maps to the column
        /// ConsideraValidita rather than its own name, and it is the only property here tagged with
        /// DataParameter, in the Refresh group.
        /// </summary>
        private bool mConsideraDateValidita;

        /// <summary>
        /// Valore per indicare se si considerano le date di validità dell'anagrafica Prodotto
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "ConsideraValidita")]
        [DataParameter(Group = "Refresh", Name = "")]
        public bool ConsideraDateValidita
        {
            get
            {
                return mConsideraDateValidita;
            }
            set
            {
                // Defaults to false. The first assignment of true raises both events, and a
                // repeated true raises none.
                if (mConsideraDateValidita != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraDateValidita");
                    mConsideraDateValidita = value;
                    RaiseNotifyPropertyChanged("ConsideraDateValidita");
                }
            }
        }

        /// <summary>
        /// Backing field for NumeroVarianti, mapped to column NrVarianti; it is a short that starts
        /// at 0. The setter accepts any short value, and nothing ties it to the five slots: with
        /// NumeroVarianti = 2, slots 3 to 5 still exist and keep their own values or defaults.
        /// </summary>
        private short mNumeroVarianti;

        /// <summary>
        /// Valore per l'indicazione del numero di varianti gestite con l'anagrafica Prodotto
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "NrVarianti")]
        public short NumeroVarianti
        {
            get
            {
                return mNumeroVarianti;
            }
            set
            {
                if (mNumeroVarianti != value)
                {
                    RaiseNotifyPropertyChanging("NumeroVarianti");
                    mNumeroVarianti = value;
                    RaiseNotifyPropertyChanged("NumeroVarianti");
                }
            }
        }

        /// <summary>
        /// First of five category slots. Each CategoriaVarianteN property maps to column
        /// CodCategoriaVarianteN, so the property and column names differ by the Cod prefix.
        /// </summary>
        private string mCategoriaVariante1;

        /// <summary>
        /// Valore per l'impostazione della categoria della variante 1 dell'anagrafica Prodotto
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "CodCategoriaVariante1")]
        public string CategoriaVariante1
        {
            get
            {
                return mCategoriaVariante1;
            }
            set
            {
                // Setting a category does not touch IdVariante1, Variante1 or Parametro1. Each
                // field of a slot is stored and notified on its own, and nothing in this class
                // keeps the slot consistent.
                if (mCategoriaVariante1 != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaVariante1");
                    mCategoriaVariante1 = value;
                    RaiseNotifyPropertyChanged("CategoriaVariante1");
                }
            }
        }

        /// <summary>
        /// Second category slot, column CodCategoriaVariante2. It can be set while slot 1 is empty,
        /// since no ordering between slots is enforced.
        /// </summary>
        private string mCategoriaVariante2;

        /// <summary>
        /// Valore per l'impostazione della categoria della variante 2 dell'anagrafica Prodotto
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "CodCategoriaVariante2")]
        public string CategoriaVariante2
        {
            get
            {
                return mCategoriaVariante2;
            }
            set
            {
                if (mCategoriaVariante2 != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaVariante2");
                    mCategoriaVariante2 = value;
                    RaiseNotifyPropertyChanged("CategoriaVariante2");
                }
            }
        }

        /// <summary>
        /// Third category slot, column CodCategoriaVariante3; only the index in the name string and
        /// in the column differs from the other slots.
        /// </summary>
        private string mCategoriaVariante3;

        /// <summary>
        /// Valore per l'impostazione della categoria della variante 3 dell'anagrafica Prodotto
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "CodCategoriaVariante3")]
        public string CategoriaVariante3
        {
            get
            {
                return mCategoriaVariante3;
            }
            set
            {
                if (mCategoriaVariante3 != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaVariante3");
                    mCategoriaVariante3 = value;
                    RaiseNotifyPropertyChanged("CategoriaVariante3");
                }
            }
        }

        /// <summary>
        /// Fourth category slot, column CodCategoriaVariante4; its notifications use the name
        /// CategoriaVariante4, matching the property.
        /// </summary>
        private string mCategoriaVariante4;

        /// <summary>
        /// Valore per l'impostazione della categoria della variante 4 dell'anagrafica Prodotto
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "CodCategoriaVariante4")]
        public string CategoriaVariante4
        {
            get
            {
                return mCategoriaVariante4;
            }
            set
            {
                if (mCategoriaVariante4 != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaVariante4");
                    mCategoriaVariante4 = value;
                    RaiseNotifyPropertyChanged("CategoriaVariante4");
                }
            }
        }

        /// <summary>
        /// Fifth and last category slot, column CodCategoriaVariante5; there is no sixth category,
        /// id, value or parameter property.
        /// </summary>
        private string mCategoriaVariante5;

        /// <summary>
        /// Valore per l'impostazione della categoria della variante 5 dell'anagrafica Prodotto
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "CodCategoriaVariante5")]
        public string CategoriaVariante5
        {
            get
            {
                return mCategoriaVariante5;
            }
            set
            {
                if (mCategoriaVariante5 != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaVariante5");
                    mCategoriaVariante5 = value;
                    RaiseNotifyPropertyChanged("CategoriaVariante5");
                }
            }
        }

        /// <summary>
        /// Backing field for IdVariante1, mapped to a column of the same name. It is an int that
        /// starts at 0 until a value is set.
        /// </summary>
        private int mIdVariante1;

        /// <summary>
        /// Valore identificativo della categoria della variante 1 dell'anagrafica Prodotto
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "IdVariante1")]
        public int IdVariante1
        {
            get
            {
                return mIdVariante1;
            }
            set
            {
                // Ints compare by value, so writing the current number again raises no events.
                if (mIdVariante1 != value)
                {
                    RaiseNotifyPropertyChanging("IdVariante1");
                    mIdVariante1 = value;
                    RaiseNotifyPropertyChanged("IdVariante1");
                }
            }
        }

        /// <summary>
        /// IdVariante2 repeats the IdVariante1 pattern with its own column of the same name.
        /// </summary>
        private int mIdVariante2;

        /// <summary>
        /// Valore identificativo della categoria della variante 2 dell'anagrafica Prodotto
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "IdVariante2")]
        public int IdVariante2
        {
            get
            {
                return mIdVariante2;
            }
            set
            {
                if (mIdVariante2 != value)
                {
                    RaiseNotifyPropertyChanging("IdVariante2");
                    mIdVariante2 = value;
                    RaiseNotifyPropertyChanged("IdVariante2");
                }
            }
        }

        /// <summary>
        /// IdVariante3, column IdVariante3. Ids and category codes are separate properties, so a
        /// slot may have one without the other.
        /// </summary>
        private int mIdVariante3;

        /// <summary>
        /// Valore identificativo della categoria della variante 3 dell'anagrafica Prodotto
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "IdVariante3")]
        public int IdVariante3
        {
            get
            {
                return mIdVariante3;
            }
            set
            {
                if (mIdVariante3 != value)
                {
                    RaiseNotifyPropertyChanging("IdVariante3");
                    mIdVariante3 = value;
                    RaiseNotifyPropertyChanged("IdVariante3");
                }
            }
        }

        /// <summary>
        /// IdVariante4, column IdVariante4; a negative id is stored like any other int.
        /// </summary>
        private int mIdVariante4;

        /// <summary>
        /// Valore identificativo della categoria della variante 4 dell'anagrafica Prodotto
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "IdVariante4")]
        public int IdVariante4
        {
            get
            {
                return mIdVariante4;
            }
            set
            {
                if (mIdVariante4 != value)
                {
                    RaiseNotifyPropertyChanging("IdVariante4");
                    mIdVariante4 = value;
                    RaiseNotifyPropertyChanged("IdVariante4");
                }
            }
        }

        /// <summary>
        /// IdVariante5 is the last id slot, column IdVariante5.
        /// </summary>
        private int mIdVariante5;

        /// <summary>
        /// Valore identificativo della categoria della variante 5 dell'anagrafica Prodotto
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "IdVariante5")]
        public int IdVariante5
        {
            get
            {
                return mIdVariante5;
            }
            set
            {
                if (mIdVariante5 != value)
                {
                    RaiseNotifyPropertyChanging("IdVariante5");
                    mIdVariante5 = value;
                    RaiseNotifyPropertyChanged("IdVariante5");
                }
            }
        }

        /// <summary>
        /// Backing field for Variante1. Unlike the categories, the value columns Variante1 to
        /// Variante5 carry the same names as their properties.
        /// </summary>
        private string mVariante1;

        /// <summary>
        /// Valore per l'impostazione della variante 1 dell'anagrafica Prodotto
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "Variante1")]
        public string Variante1
        {
            get
            {
                return mVariante1;
            }
            set
            {
                if (mVariante1 != value)
                {
                    RaiseNotifyPropertyChanging("Variante1");
                    mVariante1 = value;
                    RaiseNotifyPropertyChanged("Variante1");
                }
            }
        }

        /// <summary>
        /// Variante2 value slot; nothing here requires it to be empty when NumeroVarianti is below
        /// 2.
        /// </summary>
        private string mVariante2;

        /// <summary>
        /// Valore per l'impostazione della variante 2 dell'anagrafica Prodotto
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "Variante2")]
        public string Variante2
        {
            get
            {
                return mVariante2;
            }
            set
            {
                if (mVariante2 != value)
                {
                    RaiseNotifyPropertyChanging("Variante2");
                    mVariante2 = value;
                    RaiseNotifyPropertyChanged("Variante2");
                }
            }
        }

        /// <summary>
        /// Variante3 value slot, column Variante3. Values are free strings with no length limit
        /// declared here.
        /// </summary>
        private string mVariante3;

        /// <summary>
        /// Valore per l'impostazione della variante 3 dell'anagrafica Prodotto
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "Variante3")]
        public string Variante3
        {
            get
            {
                return mVariante3;
            }
            set
            {
                if (mVariante3 != value)
                {
                    RaiseNotifyPropertyChanging("Variante3");
                    mVariante3 = value;
                    RaiseNotifyPropertyChanged("Variante3");
                }
            }
        }

        /// <summary>
        /// Variante4 value slot, column Variante4; the equality skip means setting the same text
        /// again raises nothing.
        /// </summary>
        private string mVariante4;

        /// <summary>
        /// Valore per l'impostazione della variante 4 dell'anagrafica Prodotto
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "Variante4")]
        public string Variante4
        {
            get
            {
                return mVariante4;
            }
            set
            {
                if (mVariante4 != value)
                {
                    RaiseNotifyPropertyChanging("Variante4");
                    mVariante4 = value;
                    RaiseNotifyPropertyChanged("Variante4");
                }
            }
        }

        /// <summary>
        /// Variante5 value slot, the last one; like the others it starts null.
        /// </summary>
        private string mVariante5;

        /// <summary>
        /// Valore per l'impostazione della variante 5 dell'anagrafica Prodotto
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "Variante5")]
        public string Variante5
        {
            get
            {
                return mVariante5;
            }
            set
            {
                if (mVariante5 != value)
                {
                    RaiseNotifyPropertyChanging("Variante5");
                    mVariante5 = value;
                    RaiseNotifyPropertyChanged("Variante5");
                }
            }
        }


        /// <summary>
        /// Backing field for Separatore1. Separators and parameters have no Column attribute, and
        /// because a separator is a string it can be null, empty or longer than one character.
        /// </summary>
        private string mSeparatore1;
        /// <summary>
        /// Simbolo utilizzato per l'indicazione della variante 1
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Separatore1
        {
            get
            {
                return mSeparatore1;
            }
            set
            {
                if (mSeparatore1 != value)
                {
                    RaiseNotifyPropertyChanging("Separatore1");
                    mSeparatore1 = value;
                    RaiseNotifyPropertyChanged("Separatore1");
                }
            }
        }


        /// <summary>
        /// Backing field for Parametro1, typed CategorieVarianteArticolo. The setter's != uses
        /// whatever equality that type defines, which for a class without an operator overload
        /// means reference comparison.
        /// </summary>
        private CategorieVarianteArticolo mParametro1;
        /// <summary>
        /// Valore per l'impostazione della parametro di default della categoria di variante 1
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CategorieVarianteArticolo Parametro1
        {
            get
            {
                return mParametro1;
            }
            set
            {
                // When reference comparison applies, assigning a different instance with the same
                // contents still raises both events.
                if (mParametro1 != value)
                {
                    RaiseNotifyPropertyChanging("Parametro1");
                    mParametro1 = value;
                    RaiseNotifyPropertyChanged("Parametro1");
                }
            }
        }

        /// <summary>
        /// Separatore2 pairs with variant slot 2. Separators and parameters alternate in
        /// declaration order, slot by slot.
        /// </summary>
        private string mSeparatore2;
        /// <summary>
        /// Simbolo utilizzato per l'indicazione della variante 2
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Separatore2
        {
            get
            {
                return mSeparatore2;
            }
            set
            {
                if (mSeparatore2 != value)
                {
                    RaiseNotifyPropertyChanging("Separatore2");
                    mSeparatore2 = value;
                    RaiseNotifyPropertyChanged("Separatore2");
                }
            }
        }

        /// <summary>
        /// Parametro2 is the default parameter for the category of slot 2; it holds
        /// default(CategorieVarianteArticolo) until set.
        /// </summary>
        private CategorieVarianteArticolo mParametro2;
        /// <summary>
        /// Valore per l'impostazione della parametro di default della categoria di variante 2
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CategorieVarianteArticolo Parametro2
        {
            get
            {
                return mParametro2;
            }
            set
            {
                if (mParametro2 != value)
                {
                    RaiseNotifyPropertyChanging("Parametro2");
                    mParametro2 = value;
                    RaiseNotifyPropertyChanged("Parametro2");
                }
            }
        }


        /// <summary>
        /// Separatore3 for slot 3. Assigning null over a stored separator counts as a change and
        /// raises both events.
        /// </summary>
        private string mSeparatore3;
        /// <summary>
        /// Simbolo utilizzato per l'indicazione della variante 3
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Separatore3
        {
            get
            {
                return mSeparatore3;
            }
            set
            {
                if (mSeparatore3 != value)
                {
                    RaiseNotifyPropertyChanging("Separatore3");
                    mSeparatore3 = value;
                    RaiseNotifyPropertyChanged("Separatore3");
                }
            }
        }

        /// <summary>
        /// Parametro3 for the category of slot 3; like every parameter it has a DataMember
        /// attribute but no Column attribute.
        /// </summary>
        private CategorieVarianteArticolo mParametro3;
        /// <summary>
        /// Valore per l'impostazione della parametro di default della categoria di variante 3
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CategorieVarianteArticolo Parametro3
        {
            get
            {
                return mParametro3;
            }
            set
            {
                if (mParametro3 != value)
                {
                    RaiseNotifyPropertyChanging("Parametro3");
                    mParametro3 = value;
                    RaiseNotifyPropertyChanged("Parametro3");
                }
            }
        }


        /// <summary>
        /// Separatore4 for slot 4. An empty string and null are different values to the setter, so
        /// switching between them raises events.
        /// </summary>
        private string mSeparatore4;
        /// <summary>
        /// Simbolo utilizzato per l'indicazione della variante 4
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Separatore4
        {
            get
            {
                return mSeparatore4;
            }
            set
            {
                if (mSeparatore4 != value)
                {
                    RaiseNotifyPropertyChanging("Separatore4");
                    mSeparatore4 = value;
                    RaiseNotifyPropertyChanged("Separatore4");
                }
            }
        }

        /// <summary>
        /// Parametro4 for slot 4. Changing it does not change CategoriaVariante4, even though both
        /// relate to that slot's category.
        /// </summary>
        private CategorieVarianteArticolo mParametro4;
        /// <summary>
        /// Valore per l'impostazione della parametro di default della categoria di variante 4
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CategorieVarianteArticolo Parametro4
        {
            get
            {
                return mParametro4;
            }
            set
            {
                if (mParametro4 != value)
                {
                    RaiseNotifyPropertyChanging("Parametro4");
                    mParametro4 = value;
                    RaiseNotifyPropertyChanged("Parametro4");
                }
            }
        }


        /// <summary>
        /// Separatore5 for the last variant slot, declared after Parametro4 and before Parametro5
        /// following the alternation.
        /// </summary>
        private string mSeparatore5;
        /// <summary>
        /// Simbolo utilizzato per l'indicazione della variante 5
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Separatore5
        {
            get
            {
                return mSeparatore5;
            }
            set
            {
                if (mSeparatore5 != value)
                {
                    RaiseNotifyPropertyChanging("Separatore5");
                    mSeparatore5 = value;
                    RaiseNotifyPropertyChanged("Separatore5");
                }
            }
        }

        /// <summary>
        /// Parametro5 for the category of slot 5, stored and notified independently of IdVariante5
        /// and CategoriaVariante5.
        /// </summary>
        private CategorieVarianteArticolo mParametro5;
        /// <summary>
        /// Valore per l'impostazione della parametro di default della categoria di variante 5
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CategorieVarianteArticolo Parametro5
        {
            get
            {
                return mParametro5;
            }
            set
            {
                if (mParametro5 != value)
                {
                    RaiseNotifyPropertyChanging("Parametro5");
                    mParametro5 = value;
                    RaiseNotifyPropertyChanged("Parametro5");
                }
            }
        }

        /// <summary>
        /// Backing field for Separatore6. There are six separators against five variant slots, and
        /// this one has no matching Parametro or Variante property.
        /// </summary>
        private string mSeparatore6;
        /// <summary>
        /// Simbolo utilizzato per l'indicazione della variante 6
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Separatore6
        {
            get
            {
                return mSeparatore6;
            }
            set
            {
                if (mSeparatore6 != value)
                {
                    RaiseNotifyPropertyChanging("Separatore6");
                    mSeparatore6 = value;
                    RaiseNotifyPropertyChanged("Separatore6");
                }
            }
        }

        /// <summary>
        /// TipoProdotto is an auto-property, so unlike the properties above it raises no change
        /// notification. IsReadOnly and the PkValue, EditValue and LabelValue result properties
        /// below are auto-properties too.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TipoRigaDocumento TipoProdotto { get; set; }

        /// <summary>
        /// Valore primary key  all'entità appena inserita
        /// </summary>
        public object PkValue
        { get; set; }
        /// <summary>
        /// Valore in Edit da ritornare
        /// </summary>
        public string EditValue
        { get; set; }
        /// <summary>
        /// Valore in Label da ritornare 
        /// </summary>
        public string LabelValue
        { get; set; }
        /// <summary>
        /// Indica se l'entità che si sta inserendo deve essere in sola lettura dopo l'inserimento
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsReadOnly
        {get;set;}

        #endregion
    }
}
