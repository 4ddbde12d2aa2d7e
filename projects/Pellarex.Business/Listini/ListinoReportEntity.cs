using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Listini
{
    /// <summary>
    /// Report Listini Search Entity.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ListinoReportEntity : InvioMailBaseReportEntity
    {
        #region Declarations

        /// <summary>
        /// Inside namespace Pellarex, Enum resolves to the Pellarex.Enum namespace rather than
        /// System.Enum, so Enum.TipoListino names the enum declared there.
        /// </summary>
        private Enum.TipoListino mTipoListino;
        private int mIdListino;
        private string mDescrizioneListino;
        private TipoPrezzoListino mTipoPrezzoListino;
        private string mDivisa;
        /// <summary>
        /// Starts at DateTime.MinValue. The setter itself applies no Today default.
        /// </summary>
        private DateTime mValidoIl;
        private bool mListinoIvato;
        private string mDaProdotto;
        private string mAProdotto;
        private TipoProdottoListiniReport mTipoProdotto;
        private int mIdAnagrafica;
        private bool mAbilitaGestioneDateValidita;

        #endregion

        #region Public Interface

        /// <summary>
        /// Ottiene o imposta la tipologia di listino cui appartiene il listino. Valore dal CBO che riempito dalla enum di sistema 
        /// contenuta in EnumCommon: Enum.TipoListino.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "TipoListino")]
        public Enum.TipoListino TipoListino
        {
            get
            {
                return mTipoListino;
            }

            set
            {
                // Every setter in this class follows this pattern. Nothing is raised when the
                // value is unchanged. Changing fires while the old value is still stored, and
                // Changed fires after the new one is in place.
                if (mTipoListino != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoListino");
                    mTipoListino = value;
                    this.RaiseNotifyPropertyChanged("TipoListino");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta l'identificativo listino.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", Name = "IdListino", TableName = "STDListinoTesta", FieldName = "IdListino", Operator = Operator.NoOperator, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "IdListino")]
        public int IdListino
        {
            // IdListino and Divisa are the header filters marked IgnoreIfDefault. TipoListino
            // above carries no DataParameter at all.
            get
            {
                return mIdListino;
            }

            set
            {
                if (mIdListino != value)
                {
                    this.RaiseNotifyPropertyChanging("IdListino");
                    mIdListino = value;
                    this.RaiseNotifyPropertyChanged("IdListino");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la descrizione del listino.
        /// </summary>
        [DataMember]
        [StringLen(50)]
        public string DescrizioneListino
        {
            get
            {
                return mDescrizioneListino;
            }

            // There is no length check here. StringLen(50) is only an attribute, so a longer value
            // is stored as given.
            set
            {
                if (mDescrizioneListino != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneListino");
                    mDescrizioneListino = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneListino");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la tipologia di Prezzo.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "TipologiaPrezzo")]
        public TipoPrezzoListino TipoPrezzoListino
        {
            get
            {
                return mTipoPrezzoListino;
            }

            set
            {
                if (mTipoPrezzoListino != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoPrezzoListino");
                    mTipoPrezzoListino = value;
                    this.RaiseNotifyPropertyChanged("TipoPrezzoListino");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta lo codice Valuta.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", Name = "CodDivisa", TableName = "STDListinoTesta", FieldName = "CodDivisa", Operator = Operator.NoOperator, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "Divisa")]
        [StringLen(4)]
        public string Divisa
        {
            get
            {
                return mDivisa;
            }

            set
            {
                // String != compares by value, so null and an empty string count as different and
                // both raise notifications.
                if (mDivisa != value)
                {
                    this.RaiseNotifyPropertyChanging("Divisa");
                    mDivisa = value;
                    this.RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la data di validità del listino.
        /// </summary>
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime ValidoIl
        {
            get
            {
                return mValidoIl;
            }

            set
            {
                if (mValidoIl != value)
                {
                    this.RaiseNotifyPropertyChanging("ValidoIl");
                    mValidoIl = value;
                    this.RaiseNotifyPropertyChanged("ValidoIl");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il codice del listino ivato.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", Name = "Ivato", TableName = "STDListinoTesta", FieldName = "Ivato", Operator = Operator.NoOperator)]
        [MapInputProperty(SourcePropertyName = "Ivato")]
        public bool ListinoIvato
        {
            // Unlike IdListino and Divisa, this parameter has no IgnoreIfDefault.
            get
            {
                return mListinoIvato;
            }

            set
            {
                if (mListinoIvato != value)
                {
                    this.RaiseNotifyPropertyChanging("ListinoIvato");
                    mListinoIvato = value;
                    this.RaiseNotifyPropertyChanged("ListinoIvato");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il codice del prodotto di partenza selezionato.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "Articolo")]
        [StringLen(50)]
        public string DaProdotto
        {
            // DaProdotto and AProdotto both declare Articolo as their source property. A range
            // whose start comes after its end is not rejected, because OnIsValid checks nothing.
            get
            {
                return mDaProdotto;
            }

            set
            {
                if (mDaProdotto != value)
                {
                    this.RaiseNotifyPropertyChanging("DaProdotto");
                    mDaProdotto = value;
                    this.RaiseNotifyPropertyChanged("DaProdotto");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il codice del prodotto di fine selezionato.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "Articolo")]
        [StringLen(50)]
        public string AProdotto
        {
            get
            {
                return mAProdotto;
            }

            set
            {
                if (mAProdotto != value)
                {
                    this.RaiseNotifyPropertyChanging("AProdotto");
                    mAProdotto = value;
                    this.RaiseNotifyPropertyChanged("AProdotto");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la tipologia di prodotto.
        /// </summary>
        [DataMember]
        public TipoProdottoListiniReport TipoProdotto
        {
            get
            {
                return mTipoProdotto;
            }

            set
            {
                if (mTipoProdotto != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoProdotto");
                    mTipoProdotto = value;
                    this.RaiseNotifyPropertyChanged("TipoProdotto");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta l'identificativo dell'anagrafica corrente in caso di tipo listino cliente o fornitore
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", Name = "IdAnagrafica", TableName = "STDListinoTesta", FieldName = "IdAnagrafica", Operator = Operator.Equal, IgnoreIfDefault = true)]
        [MapInputProperty]
        public override int IdAnagrafica
        {
            // Overrides the base member. It is the only filter here that uses Operator.Equal
            // instead of Operator.NoOperator.
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta se il listino è interessato alla successione delle date
        /// </summary>
        [DataMember]
        public bool AbilitaGestioneDateValidita
        {
            get
            {
                return mAbilitaGestioneDateValidita;
            }

            set
            {
                if (mAbilitaGestioneDateValidita != value)
                {
                    this.RaiseNotifyPropertyChanging("AbilitaGestioneDateValidita");
                    mAbilitaGestioneDateValidita = value;
                    this.RaiseNotifyPropertyChanged("AbilitaGestioneDateValidita");
                }
            }
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Adds no messages and does not call the base implementation, so none of these filters is
        /// ever rejected here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
        #endregion
    }
}
