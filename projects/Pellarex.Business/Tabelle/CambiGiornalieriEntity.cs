/*
 * Holds one daily exchange-rate entry: a currency pair, a date, a decimal rate, a flag and a
 * description text. Each setter uses the same pattern of comparing, raising changing, assigning
 * and raising changed, so no events fire when the value is unchanged. OnIsValid adds two rules on
 * the currency pair. The two currencies must differ, and at least one of them must match the base
 * currency that the current user context returns. Both rules are checked on every call, so one
 * call can add both error messages.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;



namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class CambiGiornalieriEntity : AbstractCardEntity
    {
        [DataMember, Column(Name = "IdFixing")]
        public Int32 IdFixing
        {
            get
            {
                return mIdFixing;
            }
            set
            {
                if (mIdFixing != value)
                {
                    RaiseNotifyPropertyChanging("IdFixing");
                    mIdFixing = value;
                    RaiseNotifyPropertyChanged("IdFixing");
                }
            }
        }
        private Int32 mIdFixing;
        /// <summary>
        /// Divisa1 and Divisa2 are both required, and OnIsValid also compares them with each other
        /// and with the base currency.
        /// </summary>
        [DataMember, Column(Name = "CodDivisa1")]
        [Required(Title="Codice Divisa Certa")]
        public String Divisa1
        {
            get
            {
                return mDivisa1;
            }
            set
            {
                if (mDivisa1 != value)
                {
                    RaiseNotifyPropertyChanging("Divisa1");
                    mDivisa1 = value;
                    RaiseNotifyPropertyChanged("Divisa1");
                }
            }
        }
        private String mDivisa1;
        [DataMember, Column(Name = "CodDivisa2")]
        [Required(Title="Codice Divisa Incerta")]
        public String Divisa2
        {
            get
            {
                return mDivisa2;
            }
            set
            {
                if (mDivisa2 != value)
                {
                    RaiseNotifyPropertyChanging("Divisa2");
                    mDivisa2 = value;
                    RaiseNotifyPropertyChanged("Divisa2");
                }
            }
        }
        private String mDivisa2;
        [DataMember, Column(Name = "DataFixing")]
        [Required(Title="Data Fixing")]
        [NoTemplate]
        public DateTime DataFixing
        {
            get
            {
                return mDataFixing;
            }
            set
            {
                // DateTime inequality compares ticks, so the same day with a different time of day
                // counts as a change and raises both notifications.
                if (mDataFixing != value)
                {
                    RaiseNotifyPropertyChanging("DataFixing");
                    mDataFixing = value;
                    RaiseNotifyPropertyChanged("DataFixing");
                }
            }
        }
        private DateTime mDataFixing;
        [DataMember, Column(Name = "Fixing")]
        [Required(Title="Importo Fixing")]
        public Decimal Fixing
        {
            get
            {
                return mFixing;
            }
            set
            {
                // Decimal equality ignores scale: if Fixing holds 1.5m, assigning 1.50m compares
                // as equal, raises no events and keeps the stored 1.5m.
                if (mFixing != value)
                {
                    RaiseNotifyPropertyChanging("Fixing");
                    mFixing = value;
                    RaiseNotifyPropertyChanged("Fixing");
                }
            }
        }
        private Decimal mFixing;
        [DataMember, Column(Name = "Fisso")]
        [NoTemplate]
        public Boolean Fisso
        {
            get
            {
                return mFisso;
            }
            set
            {
                if (mFisso != value)
                {
                    RaiseNotifyPropertyChanging("Fisso");
                    mFisso = value;
                    RaiseNotifyPropertyChanged("Fisso");
                }
            }
        }
        private Boolean mFisso;
        /// <summary>
        /// DescrizioneCambio has DataMember but no Column attribute, so it is serialized without
        /// the column name the other properties carry.
        /// </summary>
        [DataMember]
        public String DescrizioneCambio
        {
            get
            {
                return mDescrizioneCambio;
            }
            set
            {
                if (mDescrizioneCambio != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneCambio");
                    mDescrizioneCambio = value;
                    RaiseNotifyPropertyChanged("DescrizioneCambio");
                }
            }
        }
        private String mDescrizioneCambio;
        /// <summary>
        /// Appends error messages to the list it is given rather than returning a result. The
        /// caller decides from the list whether the entity is valid.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Ordinal string equality: "EUR" and "EUR" add the error. Two null codes are also
            // equal, so an entry with neither currency set fails this check.
            if (Divisa1 == Divisa2)
            {
                messageList.Add(new MessageItem("Impossibile inserire cambio con Divisa Certa uguale a Divisa Incerta", -1, MessageType.Error));
            }

            // With a base currency of "EUR", the pair "USD"/"GBP" adds this error while
            // "EUR"/"USD" or "USD"/"EUR" does not. DivisaBase is called separately for each side,
            // each time with UserContext.Current.
            if ((Divisa1 != Common.CurrentUserContext.DivisaBase(UserContext.Current)) &&
            (Divisa2 != Common.CurrentUserContext.DivisaBase(UserContext.Current)))
            {
                messageList.Add(new MessageItem("Almeno una delle due divise deve essere la divisa base", -1, MessageType.Error));
            }
        }

    }
}
