/*
 * Represents an exchange rate between two currencies for a fixing period, carrying the values
 * FixingPatrimoniale and FixingEconomico. Validation compares the pair with each other and with
 * the base currency taken from the current user context, and SettaInfoDivisa builds a display text
 * from both fixings using that context's number format. Mapped properties raise changing and
 * changed notifications only when their value differs.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Consolidati
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CambiConsolidatiEntity : AbstractCardEntity
    {
        private int mIdFixing;
        private string mDivisa1;
        private string mDivisa2;
        private string mPeriodoFixing;
        private Decimal mFixingPatrimoniale;
        private Decimal mFixingEconomico;
        private Boolean mFisso;

        private String mDescrizioneCambio;

        /// <summary>
        /// Both rules run independently, so one pair can collect two messages. With base EUR,
        /// USD/GBP fails the second rule and EUR/USD passes both; EUR/EUR passes the second rule
        /// but fails the first.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if (Divisa1 == Divisa2)
            {
                messageList.Add(new MessageItem("Impossibile inserire cambio con Divisa Certa uguale a Divisa Incerta"));
            }

            if (Divisa1 != CurrentUserContext.DivisaBase(UserContext.Current) && Divisa2 != CurrentUserContext.DivisaBase(UserContext.Current))
            {
                messageList.Add(new MessageItem("Almeno una delle due divise deve essere la divisa base"));
            }
        }

        /// <summary>
        /// Clears the text when both fixings are zero or either currency is blank, so one non-zero
        /// fixing is enough to build it. Otherwise it reads like 1 EUR = 1.1 1.2 USD,
        /// FixingPatrimoniale before FixingEconomico, formatted with the user context's fixing
        /// format.
        /// </summary>
        public void SettaInfoDivisa()
        {
            if ((FixingPatrimoniale == 0 && FixingEconomico == 0) || string.IsNullOrWhiteSpace(Divisa1) || string.IsNullOrWhiteSpace(Divisa2))
            {
                DescrizioneCambio = string.Empty;
                return;
            }

            FormatInfo fix = CurrentUserContext.Fixing(UserContext.Current);
            StringBuilder sb = new StringBuilder();
            DescrizioneCambio = sb.AppendFormat("1 {0} = {1} {2} {3}", Divisa1, FixingPatrimoniale.ToString(fix), FixingEconomico.ToString(fix), Divisa2).ToString();
        }

        [DataMember]
        [Column(Name = "IdFixing")]
        public int IdFixing
        {
            get { return mIdFixing; }
            set
            {
                // The value is assigned, and notifications raised, only when it differs; the other
                // properties here use the same guard.
                if (mIdFixing != value)
                {
                    RaiseNotifyPropertyChanging("IdFixing");
                    mIdFixing = value;
                    RaiseNotifyPropertyChanged("IdFixing");
                }
            }
        }

        /// <summary>
        /// Compared with Divisa2 and with the base currency in OnIsValid, and written first in
        /// DescrizioneCambio.
        /// </summary>
        [DataMember]
        [Required(Title = "Codice Divisa Certa")]
        [Column(Name = "CodDivisa1")]
        public string Divisa1
        {
            get { return mDivisa1; }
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

        [DataMember]
        [Required(Title = "Codice Divisa Incerta")]
        [Column(Name = "CodDivisa2")]
        public string Divisa2
        {
            get { return mDivisa2; }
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

        [DataMember]
        [Required(Title = "Periodo Fixing")]
        [NoTemplate()]
        [Column(Name = "PeriodoFixing")]
        public string PeriodoFixing
        {
            get { return mPeriodoFixing; }
            set
            {
                if (mPeriodoFixing != value)
                {
                    RaiseNotifyPropertyChanging("PeriodoFixing");
                    mPeriodoFixing = value;
                    RaiseNotifyPropertyChanged("PeriodoFixing");
                }
            }
        }

        [DataMember]
        [Required(Title = "Importo Fixing Patrimoniale")]
        [Column(Name = "FixingPatrimoniale")]
        public Decimal FixingPatrimoniale
        {
            get { return mFixingPatrimoniale; }
            set
            {
                if (mFixingPatrimoniale != value)
                {
                    RaiseNotifyPropertyChanging("FixingPatrimoniale");
                    mFixingPatrimoniale = value;
                    RaiseNotifyPropertyChanged("FixingPatrimoniale");
                }
            }
        }

        [DataMember]
        [Required(Title = "Importo Fixing Economico")]
        [Column(Name = "FixingEconomico")]
        public Decimal FixingEconomico
        {
            get { return mFixingEconomico; }
            set
            {
                if (mFixingEconomico != value)
                {
                    RaiseNotifyPropertyChanging("FixingEconomico");
                    mFixingEconomico = value;
                    RaiseNotifyPropertyChanged("FixingEconomico");
                }
            }
        }

        [DataMember]
        [NoTemplate()]
        [Column(Name = "Fisso")]
        public Boolean Fisso
        {
            get { return mFisso; }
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

        /// <summary>
        /// Has no Column mapping, unlike the other properties; its value comes from
        /// SettaInfoDivisa, and none of the setters here call it, so it must be called again after
        /// the currencies or fixings change.
        /// </summary>
        [DataMember]
        public String DescrizioneCambio
        {
            get { return mDescrizioneCambio; }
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
    }
}
