/*
 * Holds one article family as a serializable entity derived from AbstractCardEntity that raises
 * change notifications, with seven private fields behind seven properties. Every setter compares
 * the new value with the stored one and, only on a real change, raises the changing notification,
 * assigns and then raises the changed notification. OnIsValid is overridden with an empty body, so
 * it adds nothing to the message list it receives. Famiglia maps to the column name CodFamiglia,
 * the same name that ClasseArticoliEntity.Famiglia carries.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class FamiglieEntity : AbstractCardEntity
    {
        #region Fields

        private String mFamiglia;
        private String mDescrizione;
        private String mTipologiaProdotto;
        private Int32 mTipoConfigurazione;
        private DateTime mFineValidita;
        private Boolean mFlagAzure;
        private Boolean mAbilitaGestioneQuantitaNonFatturata;

        #endregion Fields

        #region Methods

        /// <summary>
        /// Appends no messages. Among this class's own declarations, the RequiredAttribute on
        /// Descrizione is the only requirement.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        #endregion Methods

        #region Properties

        [DataMember()]
        [ColumnAttribute(Name = "CodFamiglia")]
        public String Famiglia
        {
            get { return mFamiglia; }
            set
            {
                // String != compares content, so an equal code held in another instance leaves the
                // field and the listeners untouched.
                if (mFamiglia != value)
                {
                    RaiseNotifyPropertyChanging("Famiglia");
                    mFamiglia = value;
                    RaiseNotifyPropertyChanged("Famiglia");
                }
            }
        }
        [DataMember()]
        [ColumnAttribute(Name="Descrizione")]
        [RequiredAttribute(Title="Descrizione")]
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
        /// <summary>
        /// Holds the value as text under the column name CodTipologiaProdotto, not as an enum.
        /// </summary>
        [DataMember()]
        [ColumnAttribute(Name = "CodTipologiaProdotto")]
        public String TipologiaProdotto
        {
            get { return mTipologiaProdotto; }
            set
            {
                if (mTipologiaProdotto != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaProdotto");
                    mTipologiaProdotto = value;
                    RaiseNotifyPropertyChanged("TipologiaProdotto");
                }
            }
        }

        /// <summary>
        /// A plain Int32 with no range check in the setter or in OnIsValid, so 0, negative numbers
        /// and any other Int32 are all stored as given.
        /// </summary>
        [DataMember()]
        [ColumnAttribute(Name = "TipoConfigurazione")]
        public Int32 TipoConfigurazione
        {
            get { return mTipoConfigurazione; }
            set
            {
                if (mTipoConfigurazione != value)
                {
                    RaiseNotifyPropertyChanging("TipoConfigurazione");
                    mTipoConfigurazione = value;
                    RaiseNotifyPropertyChanged("TipoConfigurazione");
                }
            }
        }
        /// <summary>
        /// Non-nullable DateTime, so an unset value reads as DateTime.MinValue. The setter's !=
        /// compares ticks only and ignores Kind.
        /// </summary>
        [DataMember()]
        [ColumnAttribute(Name = "FineValidita")]
        public DateTime FineValidita
        {
            get { return mFineValidita; }
            set
            {
                if (mFineValidita != value)
                {
                    RaiseNotifyPropertyChanging("FineValidita");
                    mFineValidita = value;
                    RaiseNotifyPropertyChanged("FineValidita");
                }
            }
        }
        [DataMember()]
        [ColumnAttribute(Name = "FlagAzure")]
        public Boolean FlagAzure
        {
            get { return mFlagAzure; }
            set
            {
                if (mFlagAzure != value)
                {
                    RaiseNotifyPropertyChanging("FlagAzure");
                    mFlagAzure = value;
                    RaiseNotifyPropertyChanged("FlagAzure");
                }
            }
        }
        /// <summary>
        /// Starts false. The setter raises notifications only when the flag actually flips.
        /// </summary>
        [DataMember()]
        [ColumnAttribute(Name = "AbilitaGestioneQuantitaNonFatturata")]
        public Boolean AbilitaGestioneQuantitaNonFatturata
        {
            get { return mAbilitaGestioneQuantitaNonFatturata; }
            set
            {
                if (mAbilitaGestioneQuantitaNonFatturata != value)
                {
                    RaiseNotifyPropertyChanging("AbilitaGestioneQuantitaNonFatturata");
                    mAbilitaGestioneQuantitaNonFatturata = value;
                    RaiseNotifyPropertyChanged("AbilitaGestioneQuantitaNonFatturata");
                }
            }
        }
        #endregion Properties
    }
}
