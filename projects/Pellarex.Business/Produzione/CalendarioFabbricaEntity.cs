/*
 * Holds a factory working calendar: a code, a description, a calendar type, a morning and an
 * afternoon working window as integer hours, and two child row collections of exception periods
 * and inclusion periods. Every scalar setter follows one pattern: when the value differs, it
 * raises a changing notification, stores the value, then raises a changed notification. OnIsValid
 * adds error messages to the caller's list instead of throwing. It checks the calendar type and
 * the hour ordering, runs per-row rules on both collections, and finally reports any inclusion
 * whose period overlaps an exception. RigaInclusioni reuses every field of RigaEccezioni, so both
 * collections carry identical row data.
 */
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Produzione
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class CalendarioFabbricaEntity : AbstractCardEntity
    {
        /// <summary>
        /// Backing fields for the calendar header. Each one is written only through its property
        /// setter, so any change raises notifications.
        /// </summary>
        string mCodiceCalendario;
        string mDescrizione;
        TipoCalendarioProduzione mTipoCalendario;
        /// <summary>
        /// Hours are plain ints, and no setter enforces a range. The only constraints on them are
        /// the ordering checks in OnIsValid.
        /// </summary>
        int mOraInizioAM;
        int mOraFineAM;
        int mOraInizioPM;
        int mOraFinePM;

        #region Campi
        /// <summary>
        /// The DataMember name "C01" is the serialized name, while the Column name "CodCalendario"
        /// differs from the property name. Renaming the property changes neither one.
        /// </summary>
        [DataMember(Name = "C01")]
        [Column(Name = "CodCalendario")]
        public string CodiceCalendario
        {
            get
            {
                return mCodiceCalendario;
            }
            // Assigning the current value again is a no-op, and no notifications fire. The
            // changing event fires while the old value is still stored, and the changed event
            // fires after the store.
            set
            {
                if (mCodiceCalendario != value)
                {
                    RaiseNotifyPropertyChanging("CodiceCalendario");
                    mCodiceCalendario = value;
                    RaiseNotifyPropertyChanged("CodiceCalendario");
                }
            }
        }
        [DataMember(Name = "C02")]
        [Column(Name = "Descrizione")]
        [Required(Title = "Descrizione")]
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
        /// The value Nessuno is rejected in OnIsValid even though the property is Required, and the
        /// types Nessuno and Domenica skip the hour checks.
        /// </summary>
        [DataMember(Name = "C03")]
        [Column(Name = "TipoCalendario")]
        [Required]
        public TipoCalendarioProduzione TipoCalendario
        {
            get
            {
                return mTipoCalendario;
            }
            set
            {
                if (mTipoCalendario != value)
                {
                    RaiseNotifyPropertyChanging("TipoCalendario");
                    mTipoCalendario = value;
                    RaiseNotifyPropertyChanged("TipoCalendario");
                }
            }
        }
        [DataMember(Name = "C04")]
        [Column(Name = "OraInizioAM")]
        public int OraInizioAM
        {
            get
            {
                return mOraInizioAM;
            }
            set
            {
                if (mOraInizioAM != value)
                {
                    RaiseNotifyPropertyChanging("OraInizioAM");
                    mOraInizioAM = value;
                    RaiseNotifyPropertyChanged("OraInizioAM");
                }
            }
        }
        [DataMember(Name = "C05")]
        [Column(Name = "OraFineAM")]
        public int OraFineAM
        {
            get
            {
                return mOraFineAM;
            }
            set
            {
                if (mOraFineAM != value)
                {
                    RaiseNotifyPropertyChanging("OraFineAM");
                    mOraFineAM = value;
                    RaiseNotifyPropertyChanged("OraFineAM");
                }
            }
        }
        [DataMember(Name = "C06")]
        [Column(Name = "OraInizioPM")]
        public int OraInizioPM
        {
            get
            {
                return mOraInizioPM;
            }
            set
            {
                if (mOraInizioPM != value)
                {
                    RaiseNotifyPropertyChanging("OraInizioPM");
                    mOraInizioPM = value;
                    RaiseNotifyPropertyChanged("OraInizioPM");
                }
            }
        }
        [DataMember(Name = "C07")]
        [Column(Name = "OraFinePM")]
        public int OraFinePM
        {
            get
            {
                return mOraFinePM;
            }
            set
            {
                if (mOraFinePM != value)
                {
                    RaiseNotifyPropertyChanging("OraFinePM");
                    mOraFinePM = value;
                    RaiseNotifyPropertyChanged("OraFinePM");
                }
            }
        }
        #endregion
        /// <summary>
        /// These collections have public setters and no explicit serialized name. OnIsValid reads
        /// Count on both and calls methods on both, so they must be non-null before validation
        /// runs.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaEccezioni> RigheEccezioni { get; set; }
        [DataMember]
        public ObservableSlave1N<RigaInclusioni> RigheInclusioni { get; set; }
        #region Metodi
        /// <summary>
        /// Sets all four hours to 0 through the setters, so each hour that was non-zero raises its
        /// notifications. After this call, any calendar type other than Nessuno or Domenica fails
        /// validation, because 0 &gt;= 0 trips both start/end checks and 0 &lt;= 0 trips the
        /// afternoon-after-morning check.
        /// </summary>
        public void AzzeraOreLavorate()
        {
            OraInizioAM = 0;
            OraFineAM = 0;
            OraInizioPM = 0;
            OraFinePM = 0;
        }
        #endregion
        /// <summary>
        /// Every problem is appended to messageList and checking continues, so a single call can
        /// report several errors at once, for example a missing type together with bad rows.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if (TipoCalendario == TipoCalendarioProduzione.Nessuno)
            {
                messageList.Add(new MessageItem("Impostare il Tipo di calendario scelto", -1, "TipoCalendario", MessageType.Error));
            }
            // The hour rules apply only to calendars that have a working type other than Domenica.
            // Example: AM 8 to 12 and PM 14 to 18 passes, while AM 8 to 8 fails because start >=
            // end.
            if (TipoCalendario != TipoCalendarioProduzione.Nessuno && TipoCalendario != TipoCalendarioProduzione.Domenica)
            {
                if (OraInizioAM >= OraFineAM)
                {
                    messageList.Add(new MessageItem("L'ora di inizio della prima parte della giornata non può essere maggiore o uguale all'ora di fine", -1, "OraInizioAM", MessageType.Error));
                }
                if (OraInizioPM >= OraFinePM)
                {
                    messageList.Add(new MessageItem("L'ora di inizio della seconda parte della giornata non può essere maggiore o uguale all'ora di fine", -1, "OraInizioPM", MessageType.Error));
                }
                // The afternoon must start strictly after the morning ends. With OraFineAM 12 and
                // OraInizioPM 12, the value 12 <= 12 gives an error, while 13 passes.
                if (OraInizioPM <= OraFineAM)
                {
                    messageList.Add(new MessageItem("L'ora di inizio della seconda parte della giornata non può essere minore o uguale all'ora di fine della prima parte", -1, "OraInizioPM", MessageType.Error));
                }
            }
            // Each RowValidation pairs a predicate that flags a bad row with a factory for its
            // message. The message receives the row position from CheckValidationRules, and the
            // rules are evaluated independently of one another.
            var vRule1 = new RowValidations();
            vRule1.Add(new RowValidation<RigaEccezioni> { Predicate = (a => string.IsNullOrWhiteSpace(a.Descrizione)),
                Message = (row, pos) => new MessageItem("Riga Eccezione: {0} - Impostare la Descrizione", -1, MessageType.Error, pos)
            });
            vRule1.Add(new RowValidation<RigaEccezioni> { Predicate = (a => DBHelper.IsNullDate(a.DataInizio)),
                Message = (row, pos) => new MessageItem("Riga Eccezione: {0} - Impostare la Data Inizio", -1, MessageType.Error, pos)
            });
            vRule1.Add(new RowValidation<RigaEccezioni> { Predicate = (a => DBHelper.IsNullDate(a.DataFine)),
                Message = (row, pos) => new MessageItem("Riga Eccezione: {0} - Impostare la Data Fine", -1, MessageType.Error, pos)
            });
            // A strict comparison is used, so a one-day period where DataInizio equals DataFine is
            // accepted, unlike the hour checks, which reject equal start and end.
            vRule1.Add(new RowValidation<RigaEccezioni> { Predicate = (a => a.DataInizio > a.DataFine),
                Message = (row, pos) => new MessageItem("Riga Eccezione: {0} - Non è possibile impostare la Data Inizio maggiore della Data Fine", -1, MessageType.Error, pos)
            });
            RigheEccezioni.CheckValidationRules(vRule1, messageList);
            // These are the same four rules as for the exceptions, typed on RigaInclusioni so that
            // they apply to the inclusion collection.
            var vRule2 = new RowValidations();
            vRule2.Add(new RowValidation<RigaInclusioni> { Predicate = (a => string.IsNullOrWhiteSpace(a.Descrizione)),
                Message = (row, pos) => new MessageItem("Riga Inclusione: {0} - Impostare la Descrizione", -1, MessageType.Error, pos)
            });
            vRule2.Add(new RowValidation<RigaInclusioni> { Predicate = (a => DBHelper.IsNullDate(a.DataInizio)),
                Message = (row, pos) => new MessageItem("Riga Inclusione: {0} - Impostare la Data Inizio", -1, MessageType.Error, pos)
            });
            vRule2.Add(new RowValidation<RigaInclusioni> { Predicate = (a => DBHelper.IsNullDate(a.DataFine)),
                Message = (row, pos) => new MessageItem("Riga Inclusione: {0} - Impostare la Data Fine", -1, MessageType.Error, pos)
            });
            vRule2.Add(new RowValidation<RigaInclusioni> { Predicate = (a => a.DataInizio > a.DataFine),
                Message = (row, pos) => new MessageItem("Riga Inclusione: {0} - Non è possibile impostare la Data Inizio maggiore della Data Fine", -1, MessageType.Error, pos)
            });
            RigheInclusioni.CheckValidationRules(vRule2, messageList);
            // The overlap check runs only when both collections have rows. With either one empty,
            // no inclusion can conflict.
            if(RigheInclusioni.Count > 0 && RigheEccezioni.Count > 0)
            {
                foreach (var rigaInclusione in RigheInclusioni)
                {
                    // An inclusion is reported when its period overlaps some exception, bounds
                    // included. Each period must start no later than the other one ends.
                    // Example: an exception from the 10th to the 20th
                    // and an inclusion from the 20th to the 22nd is reported, because the
                    // inclusion start equals the exception end.
                    if (RigheEccezioni.Where(a => (a.DataInizio <= rigaInclusione.DataFine && a.DataFine >= rigaInclusione.DataInizio))
                        .Count() > 0)
                    {
                        // Only one message is added per inclusion, however many exceptions it
                        // overlaps. Its position text is the row's NrRiga, not the position that
                        // CheckValidationRules supplies.
                        messageList.Add(new MessageItem("Riga Inclusione: {0} - Il periodo dell'Inclusione è compreso anche nelle Eccezioni", -1, MessageType.Error, rigaInclusione.NrRiga.ToString()));
                    }
                }
            }
        }
    }
    /// <summary>
    /// This is the row type for an exception period. It is linked to its calendar by CodCalendario
    /// and identified by IdRiga, with NrRiga used as the displayed row number in overlap messages.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class RigaEccezioni : AbstractUpdatableEntity
    {
        string mCodCalendario;
        int mIdRiga;
        string mDescrizione;
        System.DateTime mDataInizio;
        System.DateTime mDataFine;
        int mNrRiga;

        [DataMember(Name = "R01")]
        [Column(Name = "CodCalendario")]
        public string CodCalendario
        {
            get
            {
                return mCodCalendario;
            }
            set
            {
                if (mCodCalendario != value)
                {
                    RaiseNotifyPropertyChanging("CodCalendario");
                    mCodCalendario = value;
                    RaiseNotifyPropertyChanged("CodCalendario");
                }
            }
        }
        [DataMember(Name = "R02")]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get
            {
                return mIdRiga;
            }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }
        [DataMember(Name = "R03")]
        [Column(Name = "Descrizione")]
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
        /// DataInizio and DataFine are non-nullable DateTime values, so an empty date is detected
        /// with DBHelper.IsNullDate rather than a null test.
        /// </summary>
        [DataMember(Name = "R04")]
        [Column(Name = "DataInizio")]
        public System.DateTime DataInizio
        {
            get
            {
                return mDataInizio;
            }
            set
            {
                if (mDataInizio != value)
                {
                    RaiseNotifyPropertyChanging("DataInizio");
                    mDataInizio = value;
                    RaiseNotifyPropertyChanged("DataInizio");
                }
            }
        }
        [DataMember(Name = "R05")]
        [Column(Name = "DataFine")]
        public System.DateTime DataFine
        {
            get
            {
                return mDataFine;
            }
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
        [DataMember(Name = "R022")]
        [Column(Name = "NrRiga")]
        public int NrRiga
        {
            get
            {
                return mNrRiga;
            }
            set
            {
                if (mNrRiga != value)
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }
    }
    /// <summary>
    /// RigaInclusioni adds no members. It exists as a separate type so that inclusion rows get
    /// their own collection and their own typed validation rules.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public sealed class RigaInclusioni : RigaEccezioni
    {
    }
}
