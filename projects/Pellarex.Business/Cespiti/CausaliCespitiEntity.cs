/*
 * Defines a serializable record made of a code, a description, Boolean type flags and Segno-valued
 * settings, plus a list of OperazioniCausaleCespiti entries. Each persisted property maps to a
 * named database column through its Column attribute. Setters raise a changing notification and
 * then a changed notification, and only when the value really differs. OnIsValid reports
 * conflicting flag combinations into a MessageList, and CopyFromTemplate carries the operations
 * list over from a template entity. ConvertiAzione and ConvertiAzioneReverse translate between
 * Segno and the short codes 0, 1 and 2, the same type that OperazioniCausaleCespiti.TipoAzione
 * holds.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Data contract serialization sends only the members marked DataMember, and both ends must
    /// agree on the contract namespace given here. Renaming this namespace therefore breaks
    /// exchange with any side that still expects the old one.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CausaliCespitiEntity : AbstractCardEntity
    {
        #region Member

        /// <summary>
        /// Backing fields for the properties below. In this code each one is written only inside
        /// its own property setter, so every change made through a property raises notifications.
        /// </summary>
        private String mCausale;
        private String mDescrizione;
        private Boolean mDataAcquisizione;
        private Boolean mQuantitaAcquisizione;
        private Boolean mRivalutazioni;
        private Boolean mSvalutazioni;
        private Boolean mManutenzioneStraordinaria;
        private Boolean mAmmodernamentoTrasformazione;
        private Boolean mPredefinito;
        private Boolean mNonCancellare;
        /// <summary>
        /// The Segno fields start at the Segno value numbered zero until a setter changes them.
        /// ConvertiAzione turns any of them into the short codes 0, 1 or 2.
        /// </summary>
        private Segno mOpeQuotaAmmortamentoBil;
        private Segno mOpeQuotaDismessaBil;
        private Boolean mPlusvalenza;
        private Boolean mMinusvalenza;
        private Boolean mInsussistenzaPassivaBil;
        private Segno mOpeVariazioneFondo;
        private Segno mOpeValoreDismesso;
        private Segno mOpeRicavoVendita;
        private Segno mOpeQta;
        private Segno mOpeCostoStorico;
        private Segno mOpeQuotaAmmortamento;
        private Segno mOpeQuotaAmmortamentoFinanziario;
        private Segno mOpeQuotaDismessa;
        private Segno mOpeCSNonAmmortizzabile;
        private Segno mOpeQuotaPersaPost2003;
        private Segno mOpeCostoStoricoAcquisto;
        private Segno mOpeDurataConcessioneIniz;
        private Segno mOpeDurataConcessione;        
        private Segno mOpeContributoConcedenteIniz;
        private Segno mOpeContributoConcedente;

        /// <summary>
        /// DataMember sits on this field rather than on the OperazioniCausali property, so the list
        /// is serialized and restored straight through the field. Filling it during deserialization
        /// raises no property notifications.
        /// </summary>
        [DataMember]
        private ObservableList<OperazioniCausaleCespiti> mOperazioniCausali;

         #endregion  Member

        #region IsValid
        /// <summary>
        /// Adds error messages to the caller's list and never throws, so callers must inspect
        /// messageList to learn whether the entity passed. Each of the two rule groups adds at most
        /// one message, however many flags conflict. Leaving every flag false passes both checks.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Taken together, the three disjuncts are true exactly when at least two of
            // Plusvalenza, Minusvalenza and InsussistenzaPassivaBil are set. For example,
            // Plusvalenza = true and InsussistenzaPassivaBil = true makes the first disjunct true
            // and adds one error. Plusvalenza alone makes every disjunct false.
            if ((Plusvalenza && (Minusvalenza || InsussistenzaPassivaBil)) || (Minusvalenza && (Plusvalenza || InsussistenzaPassivaBil)) || (InsussistenzaPassivaBil && (Plusvalenza || Minusvalenza)))
                messageList.Add(new MessageItem("Tipo Causale Cespiti Incongruente. E' possibile selezionare un solo tipo", -1, MessageType.Error));

            // The same at-most-one rule over four flags: Rivalutazioni, Svalutazioni,
            // ManutenzioneStraordinaria and AmmodernamentoTrasformazione. For example,
            // Svalutazioni = true with ManutenzioneStraordinaria = true trips the second disjunct
            // and adds one error. With only AmmodernamentoTrasformazione set, all four disjuncts
            // are false.
            if ((Rivalutazioni && (Svalutazioni || ManutenzioneStraordinaria || AmmodernamentoTrasformazione )) ||(Svalutazioni && (Rivalutazioni || ManutenzioneStraordinaria || AmmodernamentoTrasformazione )) || (ManutenzioneStraordinaria && (Rivalutazioni || Svalutazioni || AmmodernamentoTrasformazione )) || (AmmodernamentoTrasformazione &&  (Rivalutazioni || Svalutazioni || ManutenzioneStraordinaria)))
                messageList.Add(new MessageItem("Tipo Movimento Cespiti Incongruente. E' possibile selezionare un solo tipo", -1, MessageType.Error));
        }
        #endregion IsValid

        #region CopyFromTemplate

        /// <summary>
        /// The base copy runs first, and then the operations list is taken from the template.
        /// source must be a CausaliCespitiEntity, because the as cast yields null for any other
        /// type and reading OperazioniCausali from it would then throw.
        /// </summary>
        protected override void CopyFromTemplate(AbstractBindableEntity source)
        {
            base.CopyFromTemplate(source);

            CausaliCespitiEntity entity = source as CausaliCespitiEntity;

            // The assignment goes through the property, so changing and changed notifications fire
            // only when the template's list is a different reference from the current one.
            OperazioniCausali = entity.OperazioniCausali;
        }

        #endregion CopyFromTemplate

        public CausaliCespitiEntity()
        {
            // A new instance starts with an empty list instead of null. Data contract
            // deserialization does not run constructors, so a deserialized instance gets its list
            // only from the serialized mOperazioniCausali field.
            OperazioniCausali = new ObservableList<OperazioniCausaleCespiti>();
        }

        #region Proprietà

        /// <summary>
        /// The property name and the column name differ here (CodCausale). Renaming the property
        /// does not rename the column, and the reverse also holds.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausale")]
        public String Causale
        {
            get { return mCausale; }
            set 
            {
                // Every setter in this class follows the same order: compare, raise changing,
                // assign, raise changed. Listeners on the changing notification still see the old
                // value. Assigning an equal string, or null over null, raises nothing.
                if (mCausale != value)
                {
                    RaiseNotifyPropertyChanging("Causale");
                    mCausale = value;
                    RaiseNotifyPropertyChanged("Causale");
                }
            }
        }

        /// <summary>
        /// Descrizione is the only property here with a Required attribute, and its Title supplies
        /// the label for that rule.
        /// </summary>
        [DataMember]
        [Required(Title = "Descrizione")]
        [Column(Name = "Descrizione")]
        public String Descrizione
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

        [DataMember]
        [Column(Name = "DataAcquisizione")]
        public Boolean DataAcquisizione
        {
            get { return mDataAcquisizione; }
            set 
            {
                if (mDataAcquisizione != value)
                {
                    RaiseNotifyPropertyChanging("DataAcquisizione");
                    mDataAcquisizione = value;
                    RaiseNotifyPropertyChanged("DataAcquisizione");
                }
            }
        }

        /// <summary>
        /// The column name is the shortened QtaAcquisizione, not the property name.
        /// </summary>
        [DataMember]
        [Column(Name = "QtaAcquisizione")]
        public Boolean QuantitaAcquisizione
        {
            get { return mQuantitaAcquisizione; }
            set 
            {
                if (mQuantitaAcquisizione != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaAcquisizione");
                    mQuantitaAcquisizione = value;
                    RaiseNotifyPropertyChanged("QuantitaAcquisizione");
                }
            }
        }

        /// <summary>
        /// Rivalutazioni, Svalutazioni, ManutenzioneStraordinaria and AmmodernamentoTrasformazione
        /// form the group that OnIsValid allows at most one of. Adding a flag to that group means
        /// extending every disjunct of that check.
        /// </summary>
        [DataMember]
        [Column(Name = "Rivalutazioni")]
        public Boolean Rivalutazioni
        {
            get { return mRivalutazioni; }
            set 
            {
                if (mRivalutazioni != value)
                {
                    RaiseNotifyPropertyChanging("Rivalutazioni");
                    mRivalutazioni = value;
                    RaiseNotifyPropertyChanged("Rivalutazioni");
                }
            }
        }

        [DataMember]
        [Column(Name = "Svalutazioni")]
        public Boolean Svalutazioni
        {
            get { return mSvalutazioni; }
            set 
            {
                if (mSvalutazioni != value)
                {
                    RaiseNotifyPropertyChanging("Svalutazioni");
                    mSvalutazioni = value;
                    RaiseNotifyPropertyChanged("Svalutazioni");
                }
            }
        }

        [DataMember]
        [Column(Name = "ManutenzioneStraordinaria")]
        public Boolean ManutenzioneStraordinaria
        {
            get { return mManutenzioneStraordinaria; }
            set 
            {
                if (mManutenzioneStraordinaria != value)
                {
                    RaiseNotifyPropertyChanging("ManutenzioneStraordinaria");
                    mManutenzioneStraordinaria = value;
                    RaiseNotifyPropertyChanged("ManutenzioneStraordinaria");
                }
            }
        }
        [DataMember]
        [Column(Name = "AmmodernamentoTrasformazione")]
        public Boolean AmmodernamentoTrasformazione
        {
            get { return mAmmodernamentoTrasformazione; }
            set
            {
                if (mAmmodernamentoTrasformazione != value)
                {
                    RaiseNotifyPropertyChanging("AmmodernamentoTrasformazione");
                    mAmmodernamentoTrasformazione = value;
                    RaiseNotifyPropertyChanged("AmmodernamentoTrasformazione");
                }
            }
        }
        [DataMember]
        [Column(Name = "Predefinito")]
        public Boolean Predefinito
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
        /// Stored in the column NoCanc. The setter places no restriction on this value.
        /// </summary>
        [DataMember]
        [Column(Name = "NoCanc")]
        public Boolean NonCancellare
        {
            get { return mNonCancellare; }
            set 
            {
                if (mNonCancellare != value)
                {
                    RaiseNotifyPropertyChanging("NonCancellare");
                    mNonCancellare = value;
                    RaiseNotifyPropertyChanged("NonCancellare");
                }
            }
        }


        /// <summary>
        /// This is the first of the Segno-valued properties. Each maps to a column of the same name
        /// and holds Nessuno, Negativo or Positivo, which ConvertiAzione encodes as 0, 1 or 2.
        /// </summary>
        [DataMember]
        [Column(Name = "OpeQuotaAmmortamentoBil")]
        public Segno OpeQuotaAmmortamentoBil
        {
            get { return mOpeQuotaAmmortamentoBil; }
            set 
            {
                if (mOpeQuotaAmmortamentoBil != value)
                {
                    RaiseNotifyPropertyChanging("OpeQuotaAmmortamentoBil");
                    mOpeQuotaAmmortamentoBil = value;
                    RaiseNotifyPropertyChanged("OpeQuotaAmmortamentoBil");
                }
            }
        }
        [DataMember]
        [Column(Name = "OpeQuotaDismessaBil")]
        public Segno OpeQuotaDismessaBil
        {
            get { return mOpeQuotaDismessaBil; }
            set 
            {
                if (mOpeQuotaDismessaBil != value)
                {
                    RaiseNotifyPropertyChanging("OpeQuotaDismessaBil");
                    mOpeQuotaDismessaBil = value;
                    RaiseNotifyPropertyChanged("OpeQuotaDismessaBil");
                }
            }
        }

        /// <summary>
        /// Stored in PlusvalenzaBil. Together with Minusvalenza and InsussistenzaPassivaBil it
        /// forms the three-flag group that OnIsValid allows at most one of.
        /// </summary>
        [DataMember]
        [Column(Name = "PlusvalenzaBil")]
        public Boolean Plusvalenza
        {
            get { return mPlusvalenza; }
            set 
            {
                if (mPlusvalenza != value)
                {
                    RaiseNotifyPropertyChanging("Plusvalenza");
                    mPlusvalenza = value;
                    RaiseNotifyPropertyChanged("Plusvalenza");
                }
            }
        }
        /// <summary>
        /// Stored in MinusvalenzaBil, a column name that differs from the property name.
        /// </summary>
        [DataMember]
        [Column(Name = "MinusvalenzaBil")]
        public Boolean Minusvalenza
        {
            get { return mMinusvalenza; }
            set 
            {
                if (mMinusvalenza != value)
                {
                    RaiseNotifyPropertyChanging("Minusvalenza");
                    mMinusvalenza = value;
                    RaiseNotifyPropertyChanged("Minusvalenza");
                }
            }
        }

        [DataMember]
        [Column(Name = "InsussistenzaPassivaBil")]
        public Boolean InsussistenzaPassivaBil
        {
            get { return mInsussistenzaPassivaBil; }
            set 
            {
                if (mInsussistenzaPassivaBil != value)
                {
                    RaiseNotifyPropertyChanging("InsussistenzaPassivaBil");
                    mInsussistenzaPassivaBil = value;
                    RaiseNotifyPropertyChanged("InsussistenzaPassivaBil");
                }
            }
        }

        [DataMember]
        [Column(Name = "OpeVariazioneFondo")]
        public Segno OpeVariazioneFondo
        {
            get { return mOpeVariazioneFondo; }
            set 
            {
                if (mOpeVariazioneFondo != value)
                {
                    RaiseNotifyPropertyChanging("OpeVariazioneFondo");
                    mOpeVariazioneFondo = value;
                    RaiseNotifyPropertyChanged("OpeVariazioneFondo");
                }
            }
        }
        [DataMember]
        [Column(Name = "OpeValoreDismesso")]
        public Segno OpeValoreDismesso
        {
            get { return mOpeValoreDismesso; }
            set 
            {
                if (mOpeValoreDismesso != value)
                {
                    RaiseNotifyPropertyChanging("OpeValoreDismesso");
                    mOpeValoreDismesso = value;
                    RaiseNotifyPropertyChanged("OpeValoreDismesso");
                }
            }
        }
        [DataMember]
        [Column(Name = "OpeRicavoVendita")]
        public Segno OpeRicavoVendita
        {
            get { return mOpeRicavoVendita; }
            set 
            {
                if (mOpeRicavoVendita != value)
                {
                    RaiseNotifyPropertyChanging("OpeRicavoVendita");
                    mOpeRicavoVendita = value;
                    RaiseNotifyPropertyChanged("OpeRicavoVendita");
                }
            }
        }
        [DataMember]
        [Column(Name = "OpeQta")]
        public Segno OpeQta
        {
            get { return mOpeQta; }
            set 
            {
                if (mOpeQta != value)
                {
                    RaiseNotifyPropertyChanging("OpeQta");
                    mOpeQta = value;
                    RaiseNotifyPropertyChanged("OpeQta");
                }
            }
        }
        [DataMember]
        [Column(Name = "OpeCostoStorico")]
        public Segno OpeCostoStorico
        {
            get { return mOpeCostoStorico; }
            set 
            {
                if (mOpeCostoStorico != value)
                {
                    RaiseNotifyPropertyChanging("OpeCostoStorico");
                    mOpeCostoStorico = value;
                    RaiseNotifyPropertyChanged("OpeCostoStorico");
                }
            }
        }
        [DataMember]
        [Column(Name = "OpeQuotaAmmortamento")]
        public Segno OpeQuotaAmmortamento
        {
            get { return mOpeQuotaAmmortamento; }
            set 
            {
                if (mOpeQuotaAmmortamento != value)
                {
                    RaiseNotifyPropertyChanging("OpeQuotaAmmortamento");
                    mOpeQuotaAmmortamento = value;
                    RaiseNotifyPropertyChanged("OpeQuotaAmmortamento");
                }
            }
        }
        [DataMember]
        [Column(Name = "OpeQuotaAmmortamentoFinanziario")]
        public Segno OpeQuotaAmmortamentoFinanziario
        {
            get { return mOpeQuotaAmmortamentoFinanziario; }
            set 
            {
                if (mOpeQuotaAmmortamentoFinanziario != value)
                {
                    RaiseNotifyPropertyChanging("OpeQuotaAmmortamentoFinanziario");
                    mOpeQuotaAmmortamentoFinanziario = value;
                    RaiseNotifyPropertyChanged("OpeQuotaAmmortamentoFinanziario");
                }
            }
        }
        [DataMember]
        [Column(Name = "OpeQuotaDismessa")]
        public Segno OpeQuotaDismessa
        {
            get { return mOpeQuotaDismessa; }
            set 
            {
                if (mOpeQuotaDismessa != value)
                {
                    RaiseNotifyPropertyChanging("OpeQuotaDismessa");
                    mOpeQuotaDismessa = value;
                    RaiseNotifyPropertyChanged("OpeQuotaDismessa");
                }
            }
        }

        [DataMember]
        [Column(Name = "OpeCSNonAmmortizzabile")]
        public Segno OpeCSNonAmmortizzabile
        {
            get { return mOpeCSNonAmmortizzabile; }
            set 
            {
                if (mOpeCSNonAmmortizzabile != value)
                {
                    RaiseNotifyPropertyChanging("OpeCSNonAmmortizzabile");
                    mOpeCSNonAmmortizzabile = value;
                    RaiseNotifyPropertyChanged("OpeCSNonAmmortizzabile");
                }
            }
        }

        [DataMember]
        [Column(Name = "OpeQuotaPersaPost2003")]
        public Segno OpeQuotaPersaPost2003
        {
            get { return mOpeQuotaPersaPost2003; }
            set 
            {
                if (mOpeQuotaPersaPost2003 != value)
                {
                    RaiseNotifyPropertyChanging("OpeQuotaPersaPost2003");
                    mOpeQuotaPersaPost2003 = value;
                    RaiseNotifyPropertyChanged("OpeQuotaPersaPost2003");
                }
            }
        }

        [DataMember]
        [Column(Name = "OpeCostoStoricoAcquisto")]
        public Segno OpeCostoStoricoAcquisto
        {
            get { return mOpeCostoStoricoAcquisto; }
            set 
            {
                if (mOpeCostoStoricoAcquisto != value)
                {
                    RaiseNotifyPropertyChanging("OpeCostoStoricoAcquisto");
                    mOpeCostoStoricoAcquisto = value;
                    RaiseNotifyPropertyChanged("OpeCostoStoricoAcquisto");
                }
            }
        }

        [DataMember]
        [Column(Name = "OpeDurataConcessioneIniz")]
        public Segno OpeDurataConcessioneIniz
        {
            get { return mOpeDurataConcessioneIniz; }
            set 
            {
                if (mOpeDurataConcessioneIniz != value)
                {
                    RaiseNotifyPropertyChanging("OpeDurataConcessioneIniz");
                    mOpeDurataConcessioneIniz = value;
                    RaiseNotifyPropertyChanged("OpeDurataConcessioneIniz");
                }
            }
        }
        [DataMember]
        [Column(Name = "OpeDurataConcessione")]
        public Segno OpeDurataConcessione
        {
            get { return mOpeDurataConcessione; }
            set 
            {
                if (mOpeDurataConcessione != value)
                {
                    RaiseNotifyPropertyChanging("OpeDurataConcessione");
                    mOpeDurataConcessione = value;
                    RaiseNotifyPropertyChanged("OpeDurataConcessione");
                }
            }
        }

        [DataMember]
        [Column(Name = "OpeContributoConcedenteIniz")]
        public Segno OpeContributoConcedenteIniz
        {
            get { return mOpeContributoConcedenteIniz; }
            set 
            {
                if (mOpeContributoConcedenteIniz != value)
                {
                    RaiseNotifyPropertyChanging("OpeContributoConcedenteIniz");
                    mOpeContributoConcedenteIniz = value;
                    RaiseNotifyPropertyChanged("OpeContributoConcedenteIniz");
                }
            }
        }
        [DataMember]
        [Column(Name = "OpeContributoConcedente")]
        public Segno OpeContributoConcedente
        {
            get { return mOpeContributoConcedente; }
            set 
            {
                if (mOpeContributoConcedente != value)
                {
                    RaiseNotifyPropertyChanging("OpeContributoConcedente");
                    mOpeContributoConcedente = value;
                    RaiseNotifyPropertyChanged("OpeContributoConcedente");
                }
            }
        }

        /// <summary>
        /// This property has neither a Column nor a DataMember attribute, so it is neither mapped
        /// to a column nor serialized on its own. The field carries the list during serialization.
        /// </summary>
        public ObservableList<OperazioniCausaleCespiti> OperazioniCausali
        {
            get { return mOperazioniCausali; }
            set
            {
                if (mOperazioniCausali != value)
                {
                    RaiseNotifyPropertyChanging("OperazioniCausali");
                    mOperazioniCausali = value;
                    RaiseNotifyPropertyChanged("OperazioniCausali");
                }
            }
        }
        #endregion 
        #region Utility
        /// <summary>
        /// Encodes a Segno as a short. For example, Segno.Negativo gives 1 and Segno.Positivo gives
        /// 2. The mapping must stay in step with ConvertiAzioneReverse.
        /// </summary>
        public short ConvertiAzione(Segno azione)
        {
            switch (azione)
            {
                case Segno.Nessuno:
                    return 0;
                case Segno.Negativo:
                    return 1;
                case Segno.Positivo:
                    return 2;
                // Any Segno value outside the three named members also gives 0, the same code as
                // Nessuno.
                default:
                    return 0;
            }
        }
       /// <summary>
       /// This is the inverse of ConvertiAzione for codes 0, 1 and 2. For example,
       /// ConvertiAzione(Segno.Positivo) gives 2, and ConvertiAzioneReverse(2) gives Segno.Positivo
       /// again. Changing a mapping in one method requires the same change in the other.
       /// </summary>
       public Segno ConvertiAzioneReverse(short azione) {
           switch (azione) {
                case 0:
                    return Segno.Nessuno;
                case 1:
                    return Segno.Negativo;
                case 2:
                    return Segno.Positivo;
                default:
                    return Segno.Negativo;
            }
        }
        #endregion
    }
    /// <summary>
    /// A single operation entry: a string naming the value to update, paired with a short action
    /// code. The entries are held in CausaliCespitiEntity.OperazioniCausali.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class OperazioniCausaleCespiti : AbstractUpdatableEntity, ICloneable{
		#region private member
        
        /// <summary>
        /// Backing fields. The constructor with arguments writes mValoreDaAggiornare directly but
        /// sets TipoAzione through its property.
        /// </summary>
        private String mValoreDaAggiornare;
        private Int16 mTipoAzione;
        #endregion private member
		
        #region public Property
		
	    /// <summary>
	    /// Unlike TipoAzione, this setter assigns unconditionally and raises no notifications, so
	    /// listeners are not told when the value changes.
	    /// </summary>
	    [DataMember]
        public String ValoreDaAggiornare
        {
            get { return mValoreDaAggiornare; }
            set { mValoreDaAggiornare = value;  }
        }
        /// <summary>
        /// Int16 is the same type that ConvertiAzione returns and ConvertiAzioneReverse accepts.
        /// </summary>
        [DataMember]
        public Int16 TipoAzione
        {
            get { return mTipoAzione; }
            set 
            {
                if (mTipoAzione != value)
                {
                    RaiseNotifyPropertyChanging("TipoAzione");
                    mTipoAzione = value;
                    RaiseNotifyPropertyChanged("TipoAzione");
                }
            }
        } 
        #endregion public Property
        /// <summary>
        /// Clone depends on this parameterless constructor to create the empty copy target.
        /// </summary>
        public OperazioniCausaleCespiti() { }

        /// <summary>
        /// The value is written to the field without notifications, but the action code goes
        /// through the setter. For example, tipoAzione = 2 raises changing and changed because the
        /// field starts at 0, while tipoAzione = 0 raises nothing.
        /// </summary>
        public OperazioniCausaleCespiti(String ValoreDaAggiornare, Int16 tipoAzione)
        {
            mValoreDaAggiornare = ValoreDaAggiornare;
            TipoAzione= tipoAzione;
        }
        #region metodo Clone()

        /// <summary>
        /// Implementa l'interfaccia <see cref="System.ICloneable"/> copiando i valori dell'oggetto in una nuova istanza.
        /// </summary>
        public Object Clone()
        {
            // Builds a fresh instance and has EntityMapper.Copy fill it from this one. The result
            // is typed as Object, so callers must cast it back to OperazioniCausaleCespiti.
            OperazioniCausaleCespiti dTOOperazioniCausaleCespiti = new OperazioniCausaleCespiti();
            EntityMapper.Copy(this, dTOOperazioniCausaleCespiti);
            return dTOOperazioniCausaleCespiti;
        }

        #endregion metodo Clone
    }
}
