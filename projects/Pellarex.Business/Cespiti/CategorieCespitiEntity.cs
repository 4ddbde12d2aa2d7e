/*
 * Holds one asset-category record: its code, description, type, several decimal percentages,
 * account codes, useful-life settings and default analytical codes (Commessa, Sottocommessa,
 * CentroDiCosto, Sottocentro, ModelloRiparto and two analytical accounts). Nearly every property
 * sits on a private field and follows one setter pattern. The setter compares the new value with
 * the stored one, raises the changing notification, stores the value, then raises the changed
 * notification. Validation adds to the base class only one rule in OnIsValid: TipoCespite must not
 * be Nessuno. Four members carry DataMember but no Column attribute, and two of them are plain
 * auto-properties that raise no notifications.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Only members marked DataMember take part in data-contract serialization. Changing this
    /// namespace changes the contract name, so peers that expect the current namespace would no
    /// longer match.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CategorieCespitiEntity : AbstractCardEntity
    {
        #region fields
        /// <summary>
        /// The backing fields carry no attributes, so they are reached only through the properties
        /// below. Value-type fields start at zero or false until a setter assigns them.
        /// </summary>
        string mCodiceCategoria;
        string mDescrizione;
        TipologiaCespite mTipoCespite;
        decimal mPercentualeCivilistica;
        decimal mPercentualeFiscale;
        string mContoImmobilizzazioni;
        string mContoQuotaAmmortamento;
        string mContoFondoAmmortamento;
        bool mGestioneVitaUtile;
        int mDurataVitaUtile;
        bool mPredefinito;
        decimal mPercentualePrimoEsercizio;
        decimal mPercentualePrimoEsercizioCivilistica;
        decimal mPercentualeDeducibilita;
        string mCategoriaContoImmobilizzazioni;
        string mCommessa;
        string mSottocommessa;
        string mContoAnaliticoCommessa;
        string mCentroDiCosto;
        string mSottocentro;
        string mModelloRiparto;
        string mContoAnaliticoCdc;
        bool mCategoriaMovimentata;
        bool mImpostaCategoriaDefault;
        #endregion

        #region validation
        /// <summary>
        /// Reports a problem by adding an Error item to the supplied list rather than throwing, so
        /// the caller can gather every message before acting. The item carries -1 and the property
        /// name "TipoCespite" so the message can be tied to that field.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Only TipoCespite is checked here. Descrizione's Required attribute is not tested
            // inside this method.
            if(TipoCespite == TipologiaCespite.Nessuno)
            {
                messageList.Add(new MessageItem("Impostare il Tipo Cespite", -1, "TipoCespite", MessageType.Error));
            }
        }
        #endregion

        #region properties
        /// <summary>
        /// CodiceCategoria is the model for every notifying property below. The != on strings
        /// compares by value and is case-sensitive. For example, if "A" is stored, assigning "A"
        /// raises nothing, while assigning "a" raises both notifications.
        /// </summary>
        [DataMember]
        [Column(Name="CodCategoria")]
        public string CodiceCategoria
        {
            get { return mCodiceCategoria; }
            set
            {
                // This guard keeps repeated assignments of the same value from raising
                // notifications and from marking the entity as changed for listeners.
                if (mCodiceCategoria != value)
                {
                    // Changing is raised before the field is written, so handlers still read the
                    // old value. Changed is raised after, so handlers read the new one. Swapping
                    // these calls would give both handlers the same value.
                    RaiseNotifyPropertyChanging("CodiceCategoria");
                    mCodiceCategoria = value;
                    // The property name is passed as a literal string. Renaming the property
                    // without editing these strings leaves notifications carrying the old name.
                    RaiseNotifyPropertyChanged("CodiceCategoria");
                }
            }
        }

        /// <summary>
        /// Required with a Title marks Descrizione as mandatory. OnIsValid in this class does not
        /// check it itself.
        /// </summary>
        [DataMember]
		[Required( Title = "Descrizione" )]
        [Column(Name="Descrizione")]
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

        /// <summary>
        /// TipoCespite has a Required attribute and is also checked in OnIsValid. Being an enum, it
        /// always holds some value, so it is the explicit Nessuno check that rejects the empty
        /// choice.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoCespite")]
        [Required( Title = "Tipo Cespite" )]
        public TipologiaCespite TipoCespite
        {
            get { return mTipoCespite; }
            set
            {
                if (mTipoCespite != value)
                {
                    RaiseNotifyPropertyChanging("TipoCespite");
                    mTipoCespite = value;
                    RaiseNotifyPropertyChanged("TipoCespite");
                }
            }
        }

        /// <summary>
        /// Decimal equality ignores scale. If 10m is stored and 10.0m is assigned, the guard sees
        /// them as equal, keeps 10m and raises no notification.
        /// </summary>
        [DataMember]
        [Column(Name="PercCivilistica")]
        public decimal PercentualeCivilistica
        {
            get { return mPercentualeCivilistica; }
            set
            {
                if (mPercentualeCivilistica != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeCivilistica");
                    mPercentualeCivilistica = value;
                    RaiseNotifyPropertyChanged("PercentualeCivilistica");
                }
            }
        }

        /// <summary>
        /// The property name PercentualeFiscale is tagged with the column name PercTabellare. Code
        /// that works by column name must use that name, not the property name.
        /// </summary>
        [DataMember]
        [Column(Name="PercTabellare")]
        public decimal PercentualeFiscale
        {
            get { return mPercentualeFiscale; }
            set
            {
                if (mPercentualeFiscale != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeFiscale");
                    mPercentualeFiscale = value;
                    RaiseNotifyPropertyChanged("PercentualeFiscale");
                }
            }
        }

        [DataMember]
        [Column(Name="CodContoImmobiliz")]
        public string ContoImmobilizzazioni
        {
            get { return mContoImmobilizzazioni; }
            set
            {
                if (mContoImmobilizzazioni != value)
                {
                    RaiseNotifyPropertyChanging("ContoImmobilizzazioni");
                    mContoImmobilizzazioni = value;
                    RaiseNotifyPropertyChanged("ContoImmobilizzazioni");
                }
            }
        }

        [DataMember]
        [Column(Name="CodContoQtaAmmto")]
        public string ContoQuotaAmmortamento
        {
            get { return mContoQuotaAmmortamento; }
            set
            {
                if (mContoQuotaAmmortamento != value)
                {
                    RaiseNotifyPropertyChanging("ContoQuotaAmmortamento");
                    mContoQuotaAmmortamento = value;
                    RaiseNotifyPropertyChanged("ContoQuotaAmmortamento");
                }
            }
        }

        [DataMember]
        [Column(Name="CodContoFdoAmmto")]
        public string ContoFondoAmmortamento
        {
            get { return mContoFondoAmmortamento; }
            set
            {
                if (mContoFondoAmmortamento != value)
                {
                    RaiseNotifyPropertyChanging("ContoFondoAmmortamento");
                    mContoFondoAmmortamento = value;
                    RaiseNotifyPropertyChanged("ContoFondoAmmortamento");
                }
            }
        }

        /// <summary>
        /// GestioneVitaUtile is stored and notified here. GestioneVitaUtileEntryValue, at the end
        /// of the class, is a separate value, and assigning one does not change the other.
        /// </summary>
        [DataMember]
        [Column(Name="AmmCivileAVitaUtile")]
        public bool GestioneVitaUtile
        {
            get { return mGestioneVitaUtile; }
            set
            {
                if (mGestioneVitaUtile != value)
                {
                    RaiseNotifyPropertyChanging("GestioneVitaUtile");
                    mGestioneVitaUtile = value;
                    RaiseNotifyPropertyChanged("GestioneVitaUtile");
                }
            }
        }

        /// <summary>
        /// DurataVitaUtile accepts any int, including zero and negatives. Nothing here ties it to
        /// GestioneVitaUtile.
        /// </summary>
        [DataMember]
        [Column(Name="DurataCivilistica")]
        public int DurataVitaUtile
        {
            get { return mDurataVitaUtile; }
            set
            {
                if (mDurataVitaUtile != value)
                {
                    RaiseNotifyPropertyChanging("DurataVitaUtile");
                    mDurataVitaUtile = value;
                    RaiseNotifyPropertyChanged("DurataVitaUtile");
                }
            }
        }

        /// <summary>
        /// Predefinito is a plain flag on this instance. Nothing in this class stops several
        /// categories from having it set at once.
        /// </summary>
        [DataMember]
        [Column(Name="Predefinito")]
        public bool Predefinito
        {
            get { return mPredefinito; }
            set
            {
                if (mPredefinito != value)
                {
                    RaiseNotifyPropertyChanging("Predefinito");
                    mPredefinito = value;
                    RaiseNotifyPropertyChanged("Predefinito");
                }
            }
        }

        /// <summary>
        /// None of the percentage setters checks a range. Values such as -5 or 150 are stored as
        /// given.
        /// </summary>
        [DataMember]
        [Column(Name="PercPrimoEs")]
        public decimal PercentualePrimoEsercizio
        {
            get { return mPercentualePrimoEsercizio; }
            set
            {
                if (mPercentualePrimoEsercizio != value)
                {
                    RaiseNotifyPropertyChanging("PercentualePrimoEsercizio");
                    mPercentualePrimoEsercizio = value;
                    RaiseNotifyPropertyChanged("PercentualePrimoEsercizio");
                }
            }
        }

        /// <summary>
        /// This value is separate from PercentualePrimoEsercizio, and setting one leaves the other
        /// unchanged.
        /// </summary>
        [DataMember]
        [Column(Name="PercPrimoEsBil")]
        public decimal PercentualePrimoEsercizioCivilistica
        {
            get { return mPercentualePrimoEsercizioCivilistica; }
            set
            {
                if (mPercentualePrimoEsercizioCivilistica != value)
                {
                    RaiseNotifyPropertyChanging("PercentualePrimoEsercizioCivilistica");
                    mPercentualePrimoEsercizioCivilistica = value;
                    RaiseNotifyPropertyChanged("PercentualePrimoEsercizioCivilistica");
                }
            }
        }

        /// <summary>
        /// PercentualeDeducibilita follows the same unchecked decimal pattern. Zero is stored as
        /// any other value.
        /// </summary>
        [DataMember]
        [Column(Name="PercDeducibile")]
        public decimal PercentualeDeducibilita
        {
            get { return mPercentualeDeducibilita; }
            set
            {
                if (mPercentualeDeducibilita != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeDeducibilita");
                    mPercentualeDeducibilita = value;
                    RaiseNotifyPropertyChanged("PercentualeDeducibilita");
                }
            }
        }

        /// <summary>
        /// The property and column share the name CategoriaContoImmobilizzazioni. The property is a
        /// string independent of ContoImmobilizzazioni above.
        /// </summary>
        [DataMember]
        [Column(Name="CategoriaContoImmobilizzazioni")]
        public string CategoriaContoImmobilizzazioni
        {
            get { return mCategoriaContoImmobilizzazioni; }
            set
            {
                if (mCategoriaContoImmobilizzazioni != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaContoImmobilizzazioni");
                    mCategoriaContoImmobilizzazioni = value;
                    RaiseNotifyPropertyChanged("CategoriaContoImmobilizzazioni");
                }
            }
        }

        #region proprietà di default
        /// <summary>
        /// The properties in this region hold the analytical codes Commessa, Sottocommessa,
        /// CentroDiCosto, Sottocentro and ModelloRiparto, plus the two analytical accounts. Each is
        /// stored and notified on its own; the class never checks that a Sottocommessa agrees with
        /// its Commessa.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCommessa")]
        public string Commessa
        {
            get { return mCommessa; }
            set
            {
                if (mCommessa != value)
                {
                    RaiseNotifyPropertyChanging("Commessa");
                    mCommessa = value;
                    RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }
        [DataMember]
        [Column(Name = "CodSottoCommessa")]
        public string Sottocommessa
        {
            get { return mSottocommessa; }
            set
            {
                if (mSottocommessa != value)
                {
                    RaiseNotifyPropertyChanging("Sottocommessa");
                    mSottocommessa = value;
                    RaiseNotifyPropertyChanged("Sottocommessa");
                }
            }
        }
        [DataMember]
        [Column(Name = "CodContoANACom")]
        public string ContoAnaliticoCommessa
        {
            get { return mContoAnaliticoCommessa; }
            set
            {
                if (mContoAnaliticoCommessa != value)
                {
                    RaiseNotifyPropertyChanging("ContoAnaliticoCommessa");
                    mContoAnaliticoCommessa = value;
                    RaiseNotifyPropertyChanged("ContoAnaliticoCommessa");
                }
            }
        }
        /// <summary>
        /// CentroDiCosto and Sottocentro, like the commessa pair, are independent strings. A null
        /// or empty value is stored without complaint.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCDC")]
        public string CentroDiCosto
        {
            get { return mCentroDiCosto; }
            set
            {
                if (mCentroDiCosto != value)
                {
                    RaiseNotifyPropertyChanging("CentroDiCosto");
                    mCentroDiCosto = value;
                    RaiseNotifyPropertyChanged("CentroDiCosto");
                }
            }
        }
        [DataMember]
        [Column(Name = "CodSottoCDC")]
        public string Sottocentro
        {
            get { return mSottocentro; }
            set
            {
                if (mSottocentro != value)
                {
                    RaiseNotifyPropertyChanging("Sottocentro");
                    mSottocentro = value;
                    RaiseNotifyPropertyChanged("Sottocentro");
                }
            }
        }
        [DataMember]
        [Column(Name = "CodRiparto")]
        public string ModelloRiparto
        {
            get { return mModelloRiparto; }
            set
            {
                if (mModelloRiparto != value)
                {
                    RaiseNotifyPropertyChanging("ModelloRiparto");
                    mModelloRiparto = value;
                    RaiseNotifyPropertyChanged("ModelloRiparto");
                }
            }
        }
        [DataMember]
        [Column(Name = "CodContoANACdc")]
        public string ContoAnaliticoCdc
        {
            get { return mContoAnaliticoCdc; }
            set
            {
                if (mContoAnaliticoCdc != value)
                {
                    RaiseNotifyPropertyChanging("ContoAnaliticoCdc");
                    mContoAnaliticoCdc = value;
                    RaiseNotifyPropertyChanged("ContoAnaliticoCdc");
                }
            }
        }
        #endregion
        /// <summary>
        /// This auto-property has no Column attribute and raises no notifications. Bound views will
        /// not see a change made after they read it, though it is still serialized.
        /// </summary>
        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }
        /// <summary>
        /// CategoriaMovimentata notifies like the mapped properties but has no Column attribute.
        /// Its value travels through serialization and is not tagged with a column name.
        /// </summary>
        [DataMember]
        public bool CategoriaMovimentata
        {
            get { return mCategoriaMovimentata; }
            set
            {
                if (mCategoriaMovimentata != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaMovimentata");
                    mCategoriaMovimentata = value;
                    RaiseNotifyPropertyChanged("CategoriaMovimentata");
                }
            }
        }
        /// <summary>
        /// ImpostaCategoriaDefault uses the same guarded notification pattern and also has no
        /// Column attribute.
        /// </summary>
        [DataMember]
        public bool ImpostaCategoriaDefault
        {
            get
            {
                return mImpostaCategoriaDefault;
            }
            set
            {
                if (mImpostaCategoriaDefault != value)
                {
                    RaiseNotifyPropertyChanging("ImpostaCategoriaDefault");
                    mImpostaCategoriaDefault = value;
                    RaiseNotifyPropertyChanged("ImpostaCategoriaDefault");
                }
            }
        }
        /// <summary>
        /// This is a plain auto-property with no Column attribute and no notification. Writing it
        /// raises no change events, and GestioneVitaUtile is unaffected.
        /// </summary>
        [DataMember]
        public bool GestioneVitaUtileEntryValue
        {
            get;
            set;
        }
        #endregion
    }
}
