/*
 * Holds the filters for printing bank payment slips, preset to the bank receipt payment type, and
 * chooses a synthetic or detailed report layout. Setters raise changing and changed notifications
 * only when the value differs from the stored one. The constructor fills its defaults through
 * those setters. LocationParameters and Formulas attributes declare how each value is passed to
 * the report. OnIsValid rejects a start date later than the end date, and FetchReportSource
 * selects the report source from TipoStampa.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Distinte
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class StampaEffettiEntity : InvioMailBaseReportEntity
    {
        #region Costanti

        /// <summary>
        /// Indica l'ID della tipologia di pagamento delle Ricevute bancarie
        /// </summary>
        private const short RICEVUTA_BANCARIA = 4;

        /// <summary>
        /// Descrizione della tipologia di pagamento Ricevuta bancaria
        /// </summary>
        private const string DESCRIZIONE_RICEVUTA = "Ricevuta Bancaria";

        #endregion

        #region Membri privati

        /// <summary>
        /// Period bounds, passed as DataInizio and DataFine and defaulting to the first and last
        /// day of the year.
        /// </summary>
        private DateTime mDataInizio;
        private DateTime mDataFine;
        /// <summary>
        /// Payment type id, passed as IdTipologiaPagamento; the constructor sets it to 4.
        /// </summary>
        private int mTipologiePagamento;
        /// <summary>
        /// Backing field for the overridden IdAnagrafica.
        /// </summary>
        private int mIdAnagrafica;
        /// <summary>
        /// Bank id, passed as IdBancaDitta.
        /// </summary>
        private int mBancheDitta;
        private TipoStampaSinteticaDettagliata mTipoStampa;
        /// <summary>
        /// Passed in the Formulas group as StTotaliScadenza rather than as a location parameter.
        /// </summary>
        private bool mStampaTotaliScadenza;
        /// <summary>
        /// Tagged for LocationParameters without an explicit Name.
        /// </summary>
        private EffettidaEmettere mConsideraEffetti;
        /// <summary>
        /// Descriptive texts with no DataParameter attribute; DescrizioneTipologiaPagamento gets a
        /// default in the constructor.
        /// </summary>
        private string mDescrizioneBanca;
        private string mRagioneSociale;
        private string mDescrizioneTipologiaPagamento;

        #endregion

        #region Costruttore

        /// <summary>
        /// IdAnagrafica, BancheDitta and ConsideraEffetti are set to 0, equal to their fields'
        /// initial values, so they raise no notification; the other assignments raise one when
        /// their value differs from the initial one.
        /// </summary>
        public StampaEffettiEntity() : base()
        {
            IdAnagrafica = 0;
            BancheDitta = 0;
            ConsideraEffetti = 0;
            // The literal 4 equals RICEVUTA_BANCARIA, and the next line gives its matching
            // description, so a change to one of these defaults needs the other changed to keep id
            // and text consistent.
            TipologiePagamento = 4;
            DescrizioneTipologiaPagamento = DESCRIZIONE_RICEVUTA;
            StampaTotaliScadenza = true;
            // Starting on Sintetica means FetchReportSource selects SituazioneEffettiSintetica
            // until TipoStampa changes.
            TipoStampa = TipoStampaSinteticaDettagliata.Sintetica;
        }

        #endregion

        #region Proprietà pubbliche

        /// <summary>
        /// Imposta / Recupera il valore della data iniziale
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name ="DataInizio")]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
        public DateTime DataInizio
        {
            get { return mDataInizio; }
            set
            {
                // Assigning an unchanged date raises no notification.
                if (mDataInizio != value)
                {
                    RaiseNotifyPropertyChanging("DataInizio");
                    mDataInizio = value;
                    RaiseNotifyPropertyChanged("DataInizio");
                }
            }
        }

        /// <summary>
        /// Imposta / Recupera il valore della data finale
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "DataFine")]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfYear)]
        public DateTime DataFine
        {
            get { return mDataFine; }
            set
            {
                if (mDataFine != value)
                {
                    RaiseNotifyPropertyChanging("DataFine");
                    mDataFine = value;
                    RaiseNotifyPropertyChanged("DataFine");
                }
            }
        }

        /// <summary>
        /// Imposta / Recupera il valore della tipologia di pagamento
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "IdTipologiaPagamento")]
        public int TipologiePagamento
        {
            get { return mTipologiePagamento; }
            set
            {
                if (mTipologiePagamento != value)
                {
                    RaiseNotifyPropertyChanging("TipologiePagamento");
                    mTipologiePagamento = value;
                    RaiseNotifyPropertyChanged("TipologiePagamento");
                }
            }
        }

        /// <summary>
        /// Recupera o imposta IdAnagrafica
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "IdAnagrafica")]
        public override int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                // The override backs IdAnagrafica with its own field and tags it as the
                // IdAnagrafica location parameter.
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// Recupera o imposta IdAnabancheditta
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "IdBancaDitta")]
        public int BancheDitta
        {
            get { return mBancheDitta; }
            set
            {
                if (mBancheDitta != value)
                {
                    RaiseNotifyPropertyChanging("BancheDitta");
                    mBancheDitta = value;
                    RaiseNotifyPropertyChanged("BancheDitta");
                }
            }
        }

        /// <summary>
        /// Imposta / Recupera il valore di TipoStampa
        /// </summary>
        [DataMember]
        public TipoStampaSinteticaDettagliata TipoStampa
        {
            get { return mTipoStampa; }
            set
            {
                if (mTipoStampa != value)
                {
                    RaiseNotifyPropertyChanging("TipoStampa");
                    mTipoStampa = value;
                    RaiseNotifyPropertyChanged("TipoStampa");
                }
            }
        }

        /// <summary>
        /// Imposta / Recupera il valore del campo StampaTotaliScadenza
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "StTotaliScadenza")]
        public bool StampaTotaliScadenza
        {
            get { return mStampaTotaliScadenza; }
            set
            {
                // Only a real change of the flag raises the notification pair.
                if (mStampaTotaliScadenza != value)
                {
                    RaiseNotifyPropertyChanging("StampaTotaliScadenza");

                    mStampaTotaliScadenza = value;

                    RaiseNotifyPropertyChanged("StampaTotaliScadenza");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public EffettidaEmettere ConsideraEffetti
        {
            get { return mConsideraEffetti; }
            set
            {
                // Enum values compare by their underlying number, so reassigning the same member
                // is silent.
                if (mConsideraEffetti != value)
                {
                    RaiseNotifyPropertyChanging("ConsideraEffetti");
                    mConsideraEffetti = value;
                    RaiseNotifyPropertyChanged("ConsideraEffetti");
                }
            }
        }

        /// <summary>
        /// Imposta / Recupear il valore di DescrizioneBanca
        /// </summary>
        [DataMember]
        public  string DescrizioneBanca
        {
            get { return mDescrizioneBanca; }
            set
            {
                if (mDescrizioneBanca != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneBanca");
                    mDescrizioneBanca = value;
                    RaiseNotifyPropertyChanged("DescrizioneBanca");
                }
            }
        }

        /// <summary>
        /// Imposta / Recupera il valore della ragione sociale
        /// </summary>
        [DataMember]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        /// <summary>
        /// Imposta / Recupera il valore della Tipologia Pagamento
        /// </summary>
        [DataMember]
        public string DescrizioneTipologiaPagamento
        {
            get { return mDescrizioneTipologiaPagamento; }
            set
            {
                if (mDescrizioneTipologiaPagamento != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneTipologiaPagamento");
                    mDescrizioneTipologiaPagamento = value;
                    RaiseNotifyPropertyChanged("DescrizioneTipologiaPagamento");
                }
            }
        }

        #endregion

        #region Metodi pubblici

        protected override void OnIsValid(MessageList messageList)
        {
            // Base messages are added before the date check.
            base.OnIsValid(messageList);

            // Compared directly, with no null-date check. Equal dates pass, while a start one day
            // after the end adds the error tied to DataInizio.
            if (this.DataInizio > this.DataFine)
                messageList.Add(new MessageItem("Impostare una data di inizio selezione precedente alla data di fine selezione", -1, "DataInizio", MessageType.Error));
        }

        /// <summary>
        /// Acts only when the name is ReportSources or TipoStampa; other property names leave the
        /// selection as it is.
        /// </summary>
        protected override void FetchReportSource(string propertyName)
        {
            if (propertyName == "ReportSources" || propertyName == "TipoStampa")
            {
                // Sintetica selects SituazioneEffettiSintetica; every other TipoStampa value
                // selects SituazioneEffetti.
                if (TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)
                    base.ReportSources.SelectedItem = ReportSources["SituazioneEffettiSintetica"];
                else
                    base.ReportSources.SelectedItem = ReportSources["SituazioneEffetti"];
            }
        }

        #endregion
    }
}
