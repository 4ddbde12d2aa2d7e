/*
 * Holds the filters for the payment-slip status report and chooses which report layout is
 * selected. Setters store a value and raise changing and changed notifications only when it
 * differs from the current one. Most filters are tagged for the LocationParameters group under an
 * explicit parameter name, and the dates get DynamicDate defaults. OnIsValid rejects a start date
 * later than the end date. FetchReportSource, given the name of a changed property, switches the
 * selected report source between a synthetic and a detailed one according to TipoStampa.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Distinte
{
    /// <seealso cref="Pellarex.Common.InvioMailBaseReportEntity" />
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SituazioneEffettiEntity : InvioMailBaseReportEntity
    {
        /// <summary>
        /// Period bounds, passed under the names DataInizio and DataFine and defaulting to the
        /// first and last day of the year.
        /// </summary>
        private DateTime mDataInizio;
        private DateTime mDataFine;
        /// <summary>
        /// Payment type id, passed under the singular name TipologiaPagamento.
        /// </summary>
        private int mTipologiePagamento;
        /// <summary>
        /// Backing field for the overridden IdAnagrafica.
        /// </summary>
        private int mIdAnagrafica;
        /// <summary>
        /// Bank id, passed under the name IdBancaDitta.
        /// </summary>
        private int mBancheDitta;
        /// <summary>
        /// Drives FetchReportSource: Sintetica against every other value.
        /// </summary>
        private TipoStampaSinteticaDettagliata mTipoStampa;
        /// <summary>
        /// Print flags with no DataParameter attribute.
        /// </summary>
        private bool mStampaTotaliScadenza;
        private bool mStampaNrEffetti;
        /// <summary>
        /// Filter tagged for LocationParameters without an explicit Name, unlike the other tagged
        /// properties.
        /// </summary>
        private EffettidaEmettere mConsideraEffetti;
        /// <summary>
        /// Risk flag, tagged for LocationParameters without a Name; its evaluation date is passed
        /// as DataValutazioneRischio and defaults to the last day of the year.
        /// </summary>
        private bool mValutaRischio;
        private DateTime mDataValutazione;
        /// <summary>
        /// Slip status filter, passed under the name StatoEffetto.
        /// </summary>
        private ListaStatoEffetti mListaEffetti;
        /// <summary>
        /// Descriptive texts with no DataParameter attribute.
        /// </summary>
        private string mDescrizioneBanca;
        private string mRagioneSociale;
        private string mDescrizioneTipologiaPagamento;

        /// <summary>
        /// Sets nothing beyond the base constructor, so every field starts at zero, false or null.
        /// </summary>
        public SituazioneEffettiEntity() : base()
        {
        }

        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "DataInizio")]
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

        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "TipologiaPagamento")]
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
        /// Replaces the base IdAnagrafica with its own backing field and notifications and tags it
        /// as the IdAnagrafica location parameter.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "IdAnagrafica")]
        public override int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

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
                // Because TipoStampa is a trigger name in FetchReportSource, a real change here is
                // what lets the layout selection be refreshed.
                if (mTipoStampa != value)
                {
                    RaiseNotifyPropertyChanging("TipoStampa");
                    mTipoStampa = value;
                    RaiseNotifyPropertyChanged("TipoStampa");
                }
            }
        }

        [DataMember]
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

        /// <summary>
        /// COSTANTE: stampa il numero di effetti per riga sulla stampa sintetica!
        /// </summary>
        [DataMember]
        public bool StampaNrEffetti
        {
            get { return mStampaNrEffetti; }
            set
            {
                if (mStampaNrEffetti != value)
                {
                    RaiseNotifyPropertyChanging("StampaNrEffetti");
                    mStampaNrEffetti = value;
                    RaiseNotifyPropertyChanged("StampaNrEffetti");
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

        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public bool ValutaRischio
        {
            get { return mValutaRischio; }
            set
            {
                if (mValutaRischio != value)
                {
                    RaiseNotifyPropertyChanging("ValutaRischio");
                    mValutaRischio = value;
                    RaiseNotifyPropertyChanged("ValutaRischio");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "DataValutazioneRischio")]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfYear)]
        public DateTime DataValutazione
        {
            get
            {
                return mDataValutazione;
            }
            set
            {
                // Same change-only rule as the other dates.
                if (mDataValutazione != value)
                {
                    RaiseNotifyPropertyChanging("DataValutazione");
                    mDataValutazione = value;
                    RaiseNotifyPropertyChanged("DataValutazione");
                }
            }
        }

        /// <summary>
        /// Imposta il valore di <see cref="ListaEffetti"/>
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "StatoEffetto")]
        public ListaStatoEffetti ListaEffetti
        {
            get { return mListaEffetti; }
            set
            {
                if (mListaEffetti != value)
                {
                    RaiseNotifyPropertyChanging("ListaEffetti");
                    mListaEffetti = value;
                    RaiseNotifyPropertyChanged("ListaEffetti");
                }
            }
        }

        /// <summary>
        /// Imposta / Recupear il valore di DescrizioneBanca
        /// </summary>
        [DataMember]
        public string DescrizioneBanca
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

        protected override void OnIsValid(MessageList messageList)
        {
            // Base messages are added before the date check.
            base.OnIsValid(messageList);

            // The dates are compared directly, with no null-date check. Two unset dates are equal
            // and pass, while a start one day after the end adds the error tied to the DataInizio
            // property.
            if (this.DataInizio > this.DataFine)
                messageList.Add(new MessageItem("Impostare una data di inizio selezione precedente alla data di fine selezione", -1, "DataInizio", MessageType.Error));
        }

        /// <summary>
        /// Acts only when the name is ReportSources or TipoStampa; any other property name leaves
        /// the current selection untouched.
        /// </summary>
        protected override void FetchReportSource(string propertyName)
        {
            if (propertyName == "ReportSources" || propertyName == "TipoStampa")
            {
                // Sintetica selects ListaSpuntaEffettiSintetica; every other TipoStampa value
                // falls to ListaSpuntaEffetti, so a further enum member would get that layout.
                if (TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)
                    base.ReportSources.SelectedItem = ReportSources["ListaSpuntaEffettiSintetica"];
                else
                    base.ReportSources.SelectedItem = ReportSources["ListaSpuntaEffetti"];
            }
        }
    }
}
