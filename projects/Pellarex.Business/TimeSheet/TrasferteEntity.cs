/*
 * Holds a travel document with its customer, address, cost-allocation codes, outbound and return
 * dates and hours, and the kilometres and time to bill for each leg, plus its list of worker rows.
 * Each mapped property raises changing and changed notifications only when its value actually
 * changes. OnIsValid collects errors into a MessageList: it needs at least one row with a worker,
 * warns about repeated workers, checks each leg's end against its start, and checks that the
 * return does not come before the outbound leg. SetOreFatturare fills the billable time from the
 * matching dates and hours through CalcOreFatturare. AzzeraOreKmViaggioDaFatturare resets those
 * values. SetParametriAziendaTimeSheet and SetNumerazioneDocumento supply settings and numbering
 * that can only be assigned from inside the class.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.TimeSheet
{
    // <summary>
    /// Data relativa alle spese di trasferta di un operaio del personale viaggiante
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]

    public class TrasferteEntity : AbstractCardEntity
    {
        #region + VARIABILI PRIVATE +

        TipoSpeseViaggio mTipoSpeseViaggio;
        private int mIdTrasferta;
        /// <summary>
        /// Backs IdCommittente; the property, its column and its notifications all use the
        /// IdCommittente spelling.
        /// </summary>
        private int mIdComittente;
        private TipoAnagrafica mTipologiaAnagrafica;
        private int mIdAnagrafica;
        private int mIdIndirizzo;
        /// <summary>
        /// Hour fields are plain ints and are joined to a date only through
        /// UtilityGestionale.AssegnaOrario. A departure hour of 0 turns off the same-day hour check
        /// for that leg in OnIsValid.
        /// </summary>
        private int mOraPartenzaAndata;
        private int mKMRitornoDaFatturare;
        private int mOraArrivoAndata;
        /// <summary>
        /// Filled by SetOreFatturare with the result of CalcOreFatturare, which is a count of
        /// seconds.
        /// </summary>
        private int mOreAndataDaFatturare;
        private int mKMAndataDaFatturare;
        private int mOraPartenzaRitorno;
        private int mOraArrivoRitorno;
        private int mOreRitornoDaFatturare;

        /// <summary>
        /// The outbound pair and the return pair are compared against each other in
        /// CheckValidRangeDate.
        /// </summary>
        private DateTime mDataDocumento;
        private DateTime mDataInizioAndata;
        private DateTime mDataFineAndata;
        private DateTime mDataInizioRitorno;
        private DateTime mDataFineRitorno;
        private string mDescrizione;
        private string mNumeroDocumento;
        private string mClasse;
        private string mIndirizzo;
        private string mCommessa;
        private string mSottoCommessa;
        private string mCentroDiCosto;
        private string mSottoCentroDiCosto;
        private string mUnitaBusiness;
        private string mLineaProdotto;

        #endregion

        /// <summary>
        /// Runs every check in sequence with no early return, so a single call can add several
        /// messages: missing rows, duplicate workers, date-range errors and same-day hour errors.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // controlla se almeno una riga del personale è stata inserita
            if (!RigheTrasferta.Any(p => !String.IsNullOrEmpty(p.Operaio)))
            {
                messageList.Add(new MessageItem("Inserire almeno una riga all'interno del personale", -1));
            }

            // Repeated Operaio values are added as a Warning, unlike the other messages in this
            // method, which use the default MessageItem type.
            RigheTrasferta.CheckDuplicatedValueRule("Operaio", new MessageItem("Personale inserito più volte", -1, MessageType.Warning), messageList);
            CheckValidRangeDate(messageList);

            // Only checks when a departure hour was entered; with OraPartenzaAndata at 0 the
            // arrival hour is not compared here.
            if (OraPartenzaAndata != 0)
            {
                // DateTime equality includes the time of day, so this fires only when both values
                // are exactly the same instant. Example: departure 7 and arrival 5 with equal
                // dates adds the error, while the same hours on different dates add nothing here.
                if (OraArrivoAndata < OraPartenzaAndata && DataInizioAndata == DataFineAndata)
                {
                    messageList.Add(new MessageItem("L'ora di arrivo dell'andata non può essere precedente all'ora di partenza.", -1));
                }
            }

            // Same rule as the outbound leg, applied to the return hours and dates.
            if (OraPartenzaRitorno != 0 )
            {
                if (OraArrivoRitorno < OraPartenzaRitorno && DataInizioRitorno == DataFineRitorno)
                {
                    messageList.Add(new MessageItem("L'ora di arrivo del ritorno non può essere precedente all'ora di partenza.", -1));
                }
            }            
        }

        /// <summary>
        /// Sets the allocation type here because its setter is protected, so outside code cannot
        /// change it after construction.
        /// </summary>
        public TrasferteEntity()
        {
            this.TipoRipartoCausaleAnalitica = TipoRipartoAnalitico.Nessuno;
        }

        #region + VARIABILI PUBBLICHE +

        [DataMember(), Column("TipoSpeseViaggio")]
        public TipoSpeseViaggio TipoSpeseViaggio
        {
            get
            {
                return mTipoSpeseViaggio;
            }
            set
            {
                if (mTipoSpeseViaggio != value)
                {
                    RaiseNotifyPropertyChanging("TipoSpeseViaggio");
                    mTipoSpeseViaggio = value;
                    RaiseNotifyPropertyChanged("TipoSpeseViaggio");
                }
            }
        }

        [DataMember(), Column("IdTrasferta")]
        public int IdTrasferta
        {
            get
            {
                return mIdTrasferta;
            }
            set
            {
                if (mIdTrasferta != value)
                {
                    RaiseNotifyPropertyChanging("IdTrasferta");
                    mIdTrasferta = value;
                    RaiseNotifyPropertyChanged("IdTrasferta");
                }
            }
        }

        /// <summary>
        /// Marked Required along with IdAnagrafica, DataDocumento, Descrizione, NumeroDocumento and
        /// Classe.
        /// </summary>
        [DataMember(), Column("IdCommittente"), Required()]
        public int IdCommittente
        {
        	get { return mIdComittente; }
        	set {
                if (mIdComittente != value)
                {
                    RaiseNotifyPropertyChanging("IdCommittente");
                    mIdComittente = value;
                    RaiseNotifyPropertyChanged("IdCommittente");
                }
            }
        }

        /// <summary>
        /// The property is named TipologiaAnagrafica but is mapped to the TipoAnagrafica column.
        /// </summary>
        [DataMember(), Column("TipoAnagrafica")]
        public TipoAnagrafica TipologiaAnagrafica
        {
            get
            {
                return mTipologiaAnagrafica;
            }
            set
            {
                if (mTipologiaAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaAnagrafica");
                    mTipologiaAnagrafica = value;
                    RaiseNotifyPropertyChanged("TipologiaAnagrafica");
                }
            }
        }
        
        [DataMember(), Column("IdAnagrafica"), Required()]
        public int IdAnagrafica
        {
            get
            {
                return mIdAnagrafica;
            }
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
                
        [DataMember(), Column("IdIndirizzo")]
        public int IdIndirizzo
        {
            get
            {
                return mIdIndirizzo;
            }
            set
            {
                if (mIdIndirizzo != value)
                {
                    RaiseNotifyPropertyChanging("IdIndirizzo");
                    mIdIndirizzo = value;
                    RaiseNotifyPropertyChanged("IdIndirizzo");
                }
            }
        }

        [DataMember(), Column("OraPartenzaAndata")]
        public int OraPartenzaAndata
        {
            get
            {
                return mOraPartenzaAndata;
            }
            set
            {
                if (mOraPartenzaAndata != value)
                {
                    RaiseNotifyPropertyChanging("OraPartenzaAndata");
                    mOraPartenzaAndata = value;
                    RaiseNotifyPropertyChanged("OraPartenzaAndata");
                }
            }
        }

        [DataMember(), Column("KMRitornoDaFatturare")]
        public int KMRitornoDaFatturare
        {
            get
            {
                return mKMRitornoDaFatturare;
            }
            set
            {
                if (mKMRitornoDaFatturare != value)
                {
                    RaiseNotifyPropertyChanging("KMRitornoDaFatturare");
                    mKMRitornoDaFatturare = value;
                    RaiseNotifyPropertyChanged("KMRitornoDaFatturare");
                }
            }
        }

        [DataMember(), Column("OraArrivoAndata")]
        public int OraArrivoAndata
        {
            get
            {
                return mOraArrivoAndata;
            }
            set
            {
                if (mOraArrivoAndata != value)
                {
                    RaiseNotifyPropertyChanging("OraArrivoAndata");
                    mOraArrivoAndata = value;
                    RaiseNotifyPropertyChanged("OraArrivoAndata");
                }
            }
        }

        [DataMember(), Column("OreAndataDaFatturare")]
        public int OreAndataDaFatturare
        {
            get
            {
                return mOreAndataDaFatturare;
            }
            set
            {
                if (mOreAndataDaFatturare != value)
                {
                    RaiseNotifyPropertyChanging("OreAndataDaFatturare");
                    mOreAndataDaFatturare = value;
                    RaiseNotifyPropertyChanged("OreAndataDaFatturare");
                }
            }
        }

        [DataMember(), Column("KMAndataDaFatturare")]
        public int KMAndataDaFatturare
        {
            get
            {
                return mKMAndataDaFatturare;
            }
            set
            {
                if (mKMAndataDaFatturare != value)
                {
                    RaiseNotifyPropertyChanging("KMAndataDaFatturare");
                    mKMAndataDaFatturare = value;
                    RaiseNotifyPropertyChanged("KMAndataDaFatturare");
                }
            }
        }

        [DataMember(), Column("OraPartenzaRitorno")]
        public int OraPartenzaRitorno
        {
            get
            {
                return mOraPartenzaRitorno;
            }
            set
            {
                if (mOraPartenzaRitorno != value)
                {
                    RaiseNotifyPropertyChanging("OraPartenzaRitorno");
                    mOraPartenzaRitorno = value;
                    RaiseNotifyPropertyChanged("OraPartenzaRitorno");
                }
            }
        }




        [DataMember(), Column("OraArrivoRitorno")]
        public int OraArrivoRitorno
        {
            get
            {
                return mOraArrivoRitorno;
            }
            set
            {
                if (mOraArrivoRitorno != value)
                {
                    RaiseNotifyPropertyChanging("OraArrivoRitorno");
                    mOraArrivoRitorno = value;
                    RaiseNotifyPropertyChanged("OraArrivoRitorno");
                }
            }
        }

        [DataMember(), Column("OreRitornoDaFatturare")]
        public int OreRitornoDaFatturare
        {
            get
            {
                return mOreRitornoDaFatturare;
            }
            set
            {
                if (mOreRitornoDaFatturare != value)
                {
                    RaiseNotifyPropertyChanging("OreRitornoDaFatturare");
                    mOreRitornoDaFatturare = value;
                    RaiseNotifyPropertyChanged("OreRitornoDaFatturare");
                }
            }
        }


        [DataMember(), Column("DataDocumento"), Required()]
        public DateTime DataDocumento
        {
            get
            {
                return mDataDocumento;
            }
            set
            {
                if (mDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }
                
        [DataMember(), Column("DataInizioAndata")]
        public DateTime DataInizioAndata
        {
            get
            {
                return mDataInizioAndata;
            }
            set
            {
                if (mDataInizioAndata != value)
                {
                    RaiseNotifyPropertyChanging("DataInizioAndata");
                    mDataInizioAndata = value;
                    RaiseNotifyPropertyChanged("DataInizioAndata");
                }
            }
        }
                
        [DataMember(), Column("DataFineAndata")]
        public DateTime DataFineAndata
        {
            get
            {
                return mDataFineAndata;
            }
            set
            {
                if (mDataFineAndata != value)
                {
                    RaiseNotifyPropertyChanging("DataFineAndata");
                    mDataFineAndata = value;
                    RaiseNotifyPropertyChanged("DataFineAndata");
                }
            }
        }
                
        [DataMember(), Column("DataInizioRitorno")]
        public DateTime DataInizioRitorno
        {
            get
            {
                return mDataInizioRitorno;
            }
            set
            {
                if (mDataInizioRitorno != value)
                {
                    RaiseNotifyPropertyChanging("DataInizioRitorno");
                    mDataInizioRitorno = value;
                    RaiseNotifyPropertyChanged("DataInizioRitorno");
                }
            }
        }
                
        [DataMember(), Column("DataFineRitorno")]
        public DateTime DataFineRitorno
        {
            get
            {
                return mDataFineRitorno;
            }
            set
            {
                if (mDataFineRitorno != value)
                {
                    RaiseNotifyPropertyChanging("DataFineRitorno");
                    mDataFineRitorno = value;
                    RaiseNotifyPropertyChanged("DataFineRitorno");
                }
            }
        }

        [DataMember(), Column("Descrizione"), Required()]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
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
        /// The getter always returns TipologiaDocumento.Trasferta whatever was assigned, so every
        /// instance reports itself as this document type.
        /// </summary>
        [DataMember(), Column("TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get
            {
                return TipologiaDocumento.Trasferta;
            }

            // Assignments, including those made during deserialization or column loading, are
            // discarded.
            set
            {
            }
        }
        
        /// <summary>
        /// Can be set directly or copied from the numbering's NumeroCompleto by
        /// SetNumerazioneDocumento.
        /// </summary>
        [DataMember(), Column("NumeroDocumento"), Required(), NoTemplate()]
        public string NumeroDocumento
        {
            get
            {
                return mNumeroDocumento;
            }
            set
            {
                if (mNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        [DataMember(), Column("CodClasse"), Required()]
        public string Classe
        {
            get
            {
                return mClasse;
            }
            set
            {
                if (mClasse != value)
                {
                    RaiseNotifyPropertyChanging("Classe");
                    mClasse = value;
                    RaiseNotifyPropertyChanged("Classe");
                }
            }
        }

        [DataMember(), Column("Indirizzo")]
        public string Indirizzo
        {
            get
            {
                return mIndirizzo;
            }
            set
            {
                if (mIndirizzo != value)
                {
                    RaiseNotifyPropertyChanging("Indirizzo");
                    mIndirizzo = value;
                    RaiseNotifyPropertyChanged("Indirizzo");
                }
            }
        }

        [DataMember(), Column("CodCommessa")]
        public string Commessa
        {
            get
            {
                return mCommessa;
            }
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

        [DataMember(), Column("CodSottoCommessa")]
        public string SottoCommessa
        {
            get
            {
                return mSottoCommessa;
            }
            set
            {
                if (mSottoCommessa != value)
                {
                    RaiseNotifyPropertyChanging("SottoCommessa");
                    mSottoCommessa = value;
                    RaiseNotifyPropertyChanged("SottoCommessa");
                }
            }
        }

        [DataMember(), Column("CodCdc")]
        public string CentroDiCosto
        {
            get
            {
                return mCentroDiCosto;
            }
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

        [DataMember(), Column("CodSottoCdc")]
        public string SottoCentroDiCosto
        {
            get
            {
                return mSottoCentroDiCosto;
            }
            set
            {
                if (mSottoCentroDiCosto != value)
                {
                    RaiseNotifyPropertyChanging("SottoCentroDiCosto");
                    mSottoCentroDiCosto = value;
                    RaiseNotifyPropertyChanged("SottoCentroDiCosto");
                }
            }
        }

        [DataMember(), Column("CodUnitaBusiness")]
        public string UnitaBusiness
        {
            get
            {
                return mUnitaBusiness;
            }
            set
            {
                if (mUnitaBusiness != value)
                {
                    RaiseNotifyPropertyChanging("UnitaBusiness");
                    mUnitaBusiness = value;
                    RaiseNotifyPropertyChanged("UnitaBusiness");
                }
            }
        }

        [DataMember(), Column("CodLineaProdotto")]
        public string LineaProdotto
        {
            get
            {
                return mLineaProdotto;
            }
            set
            {
                if (mLineaProdotto != value)
                {
                    RaiseNotifyPropertyChanging("LineaProdotto");
                    mLineaProdotto = value;
                    RaiseNotifyPropertyChanged("LineaProdotto");
                }
            }
        }

        

        /// <summary>
        /// Carries neither DataMember nor Column, so it is computed and never serialized or mapped;
        /// it always returns TimeSheet.
        /// </summary>
        public TipoFamigliaDocumento TipoFamiglia
        {
            get { return TipoFamigliaDocumento.TimeSheet; }
        }
        #endregion

        /// <summary>
        /// Not created by the constructor, so it starts null until it is assigned or deserialized,
        /// and OnIsValid depends on it.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaTrasferta> RigheTrasferta { get; set; }

        [DataMember]
        public TipoRipartoAnalitico TipoRipartoCausaleAnalitica { get; protected set; }

        /// <summary>
        /// Readable by anyone but assignable from outside only through
        /// SetParametriAziendaTimeSheet, which stores the argument as given, null included.
        /// </summary>
        [DataMember]
        public ParametriAziendaTimesheet ParametriAziendaTimesheetEDI { get; protected set; }

        /// <summary>
        /// Assignable from outside only through SetNumerazioneDocumento, which leaves it null
        /// unless the numbering passed in is non-null and valid.
        /// </summary>
        [DataMember]
        public NumerazioneDocumento NumerazioneDocumentoEDI { get; protected set; }

        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }

        /// <summary>
        /// Adds one message for each range rule that fails. The first two rules compare each leg's
        /// date and hour combined; the third compares the bare dates of the two legs.
        /// </summary>
        private void CheckValidRangeDate(MessageList messageList)
        {
            // The end is checked only when DataFineAndata is not a null date according to
            // DBHelper.IsNullDate. This way a leg with no end date entered is not reported even
            // though its combined end is earlier.
            if (UtilityGestionale.AssegnaOrario(DataFineAndata, OraArrivoAndata) < UtilityGestionale.AssegnaOrario(DataInizioAndata, OraPartenzaAndata) && !DBHelper.IsNullDate(DataFineAndata))
            {
                messageList.Add(new MessageItem("La data di fine andata non può essere minore della data di inizio", -1));
            }

            // Same rule as the outbound leg, skipped while DataFineRitorno is a null date.
            if (UtilityGestionale.AssegnaOrario(DataFineRitorno, OraArrivoRitorno) < UtilityGestionale.AssegnaOrario(DataInizioRitorno, OraPartenzaRitorno) && !DBHelper.IsNullDate(DataFineRitorno))
            {
                messageList.Add(new MessageItem("La data di fine ritorno non può essere antecedente alla data di inizio", -1));
            }

            // Compares dates without the hour fields. The return start must not be earlier than
            // either the outbound start or the outbound end.
            if (DataInizioAndata > DataInizioRitorno || DataFineAndata > DataInizioRitorno )
            {
                // No message while the return start is a null date, so a document with only the
                // outbound leg filled passes this rule.
                if (!DBHelper.IsNullDate(DataInizioRitorno))
                {
                    messageList.Add(new MessageItem("Il viaggio di ritorno non può essere antecedente a quello di andata", -1));
                }
            }

        }

        /// <summary>
        /// The status argument selects the leg by exact, case-sensitive match on "andata" or
        /// "ritorno". Any other value, including null, changes nothing.
        /// </summary>
        public void SetOreFatturare(string status)
        {
            // The two tests are independent ifs, but a single string can match at most one of
            // them.
            if(status == "andata")
            {
                this.OreAndataDaFatturare = this.CalcOreFatturare(this.DataInizioAndata, this.OraPartenzaAndata, this.DataFineAndata, this.OraArrivoAndata);
            }
            if (status == "ritorno")
            {
                this.OreRitornoDaFatturare = this.CalcOreFatturare(this.DataInizioRitorno, this.OraPartenzaRitorno, this.DataFineRitorno, this.OraArrivoRitorno);
            }
        }

        /// <summary>
        /// Joins each date with its hour through UtilityGestionale.AssegnaOrario and returns the
        /// signed difference in whole seconds. If the combined instants are 2.5 hours apart,
        /// TotalSeconds is 9000 and the result is 9000. An end before the start gives a negative
        /// value.
        /// </summary>
        public int CalcOreFatturare(DateTime DataInizio, Int32 OraInizio, DateTime DataFine, Int32 OraFine)
        {
            DateTime DataInizioT = UtilityGestionale.AssegnaOrario(DataInizio, OraInizio);
            // The cast to int drops any fraction of a second.
            return (int)(UtilityGestionale.AssegnaOrario(DataFine, OraFine) - DataInizioT).TotalSeconds;
        }

        /// <summary>
        /// Zeroes the kilometres, billable time and departure and arrival hours of both legs but
        /// leaves every date untouched. Each setter raises notifications only for fields that were
        /// not already 0. With both departure hours at 0, OnIsValid afterwards skips its same-day
        /// hour checks.
        /// </summary>
        public void AzzeraOreKmViaggioDaFatturare()
        { 
            this.KMAndataDaFatturare=0;
            this.KMRitornoDaFatturare = 0;
            this.OraPartenzaAndata = 0;
            this.OraPartenzaRitorno = 0;
            this.OreAndataDaFatturare = 0;
            this.OreRitornoDaFatturare = 0;
            this.OraArrivoAndata = 0;
            this.OraArrivoRitorno = 0;
        }

        /// <summary>
        /// Stores the settings as given so that ParametriAziendaTimesheetEDI, whose setter is
        /// protected, can be filled from outside.
        /// </summary>
        public void SetParametriAziendaTimeSheet(ParametriAziendaTimesheet parametriAziendaTimesheet)
        {
            this.ParametriAziendaTimesheetEDI = parametriAziendaTimesheet;
        }

        /// <summary>
        /// Keeps the numbering only when it is non-null and IsValid; otherwise it clears
        /// NumerazioneDocumentoEDI and leaves NumeroDocumento as it was.
        /// </summary>
        public void SetNumerazioneDocumento(NumerazioneDocumento numerazione, bool assegnaNumeroDocumento)
        {
            // The || short-circuits, so IsValid is never read on a null numbering.
            if (numerazione == null || !numerazione.IsValid)
            {
                this.NumerazioneDocumentoEDI = null;
            }
            else
            {
                this.NumerazioneDocumentoEDI = numerazione;
                // The number is copied only when the caller asks for it and the numbering is not
                // manual. A manual numbering is stored but keeps the NumeroDocumento already
                // entered.
                if (assegnaNumeroDocumento && !NumerazioneDocumentoEDI.NumerazioneManuale)
                {
                    this.NumeroDocumento = NumerazioneDocumentoEDI.NumeroCompleto;
                }
            }
        }


    }
}
