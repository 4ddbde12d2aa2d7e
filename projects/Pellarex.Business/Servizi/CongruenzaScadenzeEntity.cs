/*
 * Models the request and result of a due-date consistency check. CongruenzaScadenzeEntity carries
 * three document-kind selectors and a result table, and RigaErrori describes one result row whose
 * every property is bound by ColumnAttribute to a column of the same name. Both classes share one
 * setter pattern. A value equal to the current one is ignored. Otherwise the Changing notification
 * is raised, the field is written, and then Changed is raised, so listeners see the old value
 * first and the new one second. Validation on the request runs the base checks and then refuses a
 * request with no selector set.
 */
using System;

using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;


namespace Pellarex.Servizi
{
    /// <summary>
    /// Parameters and results of a due-date consistency check. The three flags choose which
    /// document kinds to analyse, and Errori receives the rows found.
    /// </summary>
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class CongruenzaScadenzeEntity : AbstractDataViewEntity
    {
        /// <summary>
        /// All three selectors start false, so a newly built entity fails OnIsValid until a caller
        /// sets at least one of them. For example, PrimeNote true with both cycle flags false
        /// already passes.
        /// </summary>
        private bool mPrimeNote;
        private bool mCicloAttivo;
        private bool mCicloPassivo;
        /// <summary>
        /// Carries no ColumnAttribute; it travels only through the data contract.
        /// </summary>
        private TempTable mErrori;

        /// <summary>
        /// The selectors are data members of the contract but carry no ColumnAttribute, unlike the
        /// RigaErrori properties, so they travel only through serialization.
        /// </summary>
        [DataMemberAttribute]
        public bool PrimeNote
        {
            get { return mPrimeNote; }
            set
            {
                // Assigning the value already held raises nothing; only a real change produces the
                // Changing and Changed pair, in that order around the write.
                if (mPrimeNote != value)
                {
                    RaiseNotifyPropertyChanging("PrimeNote");
                    this.mPrimeNote = value;
                    RaiseNotifyPropertyChanged("PrimeNote");
                }
            }
        }

        [DataMemberAttribute]
        public bool CicloAttivo
        {
            get { return mCicloAttivo; }
            set
            {
                if (mCicloAttivo != value)
                {
                    // Notification names are string literals, so renaming a property without
                    // renaming its literal leaves listeners matching the old name.
                    RaiseNotifyPropertyChanging("CicloAttivo");
                    this.mCicloAttivo = value;
                    RaiseNotifyPropertyChanged("CicloAttivo");
                }
            }
        }

        [DataMemberAttribute]
        public bool CicloPassivo
        {
            get { return mCicloPassivo; }
            set
            {
                if (mCicloPassivo != value)
                {
                    RaiseNotifyPropertyChanging("CicloPassivo");
                    this.mCicloPassivo = value;
                    RaiseNotifyPropertyChanged("CicloPassivo");
                }
            }
        }

        /// <summary>
        /// Only assigning a table that differs under != raises notifications. Rows added to the
        /// current table do not pass through this setter.
        /// </summary>
        [DataMemberAttribute]
        public TempTable Errori
        {
            get => mErrori;
            set
            {
                if (mErrori != value)
                {
                    RaiseNotifyPropertyChanging("Errori");
                    this.mErrori = value;
                    RaiseNotifyPropertyChanged("Errori");
                }
            }
        }

        /// <summary>
        /// The base checks run first, so their messages precede the one added here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {            
            base.OnIsValid(messageList);
            // Passes as soon as any one flag is true. Only all three false produces the message.
            if (!PrimeNote && !CicloAttivo && !CicloPassivo)
            {
                // The second argument, -1, is passed as is to MessageItem.
                messageList.Add(new MessageItem("Selezionare almeno una tipologia di documento da analizzare", -1));
            }
       
        }
    }

    /// <summary>
    /// One row of the error table. Every property maps to a column of the same name.
    /// </summary>
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class RigaErrori : AbstractTempTableItem
    {
        /// <summary>
        /// NrRata is short, so installment numbers above 32767 cannot be held.
        /// </summary>
        private short mNrRata;
        /// <summary>
        /// Both ids start at 0 until assigned, so a row that was never filled reads as id 0 rather
        /// than as missing.
        /// </summary>
        private int mIdScadenza;
        private int mIdDoc;
        /// <summary>
        /// Debit and credit amounts are kept separately from their VB counterparts, all as decimal,
        /// so no rounding happens in this class.
        /// </summary>
        private decimal mImportoDare;
        private decimal mImportoAvere;
        private decimal mImportoDareVB;
        private decimal mImportoAvereVB;
        /// <summary>
        /// DataDoc is not nullable. A row never assigned a date holds DateTime.MinValue.
        /// </summary>
        private DateTime mDataDoc;
        /// <summary>
        /// The string fields start null. Their setters use string !=, which compares by value, so
        /// assigning null to a fresh row raises nothing while assigning an empty string raises both
        /// notifications.
        /// </summary>
        private string mNrDoc;
        private string mTipoDocumento;
        private string mRagioneSociale;
        private string mPartita;
        private string mAnnotazioni;

        /// <summary>
        /// Column names in this class equal their property names, so a rename must update the
        /// property, the ColumnAttribute name and the notification literal together.
        /// </summary>
        [DataMemberAttribute]
        [ColumnAttribute(Name = "NrRata")]
        public short NrRata
        {
            get { return mNrRata; }
            set
            {
                // For example, setting NrRata to 3 twice in a row raises one Changing and Changed
                // pair, for the first assignment only.
                if (mNrRata != value)
                {
                    RaiseNotifyPropertyChanging("NrRata");
                    this.mNrRata = value;
                    RaiseNotifyPropertyChanged("NrRata");
                }
            }
        }

        [DataMemberAttribute]
        [ColumnAttribute(Name = "IdScadenza")]
        public int IdScadenza
        {
            get { return mIdScadenza; }
            set
            {
                // The ids are plain ints with no range check here, so zero and negative values are
                // stored as given.
                if (mIdScadenza != value)
                {
                    RaiseNotifyPropertyChanging("IdScadenza");
                    this.mIdScadenza = value;
                    RaiseNotifyPropertyChanged("IdScadenza");
                }
            }
        }

        [DataMemberAttribute]
        [ColumnAttribute(Name = "IdDoc")]
        public int IdDoc
        {
            get { return mIdDoc; }
            set
            {
                if (mIdDoc != value)
                {
                    RaiseNotifyPropertyChanging("IdDoc");
                    this.mIdDoc = value;
                    RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }

        [DataMemberAttribute]
        [ColumnAttribute(Name = "ImportoDare")]
        public decimal ImportoDare
        {
            get { return mImportoDare; }
            set
            {
                // Decimal != compares numeric value and ignores trailing zeros. With 1.0m stored,
                // assigning 1.00m counts as equal, raises nothing and keeps the stored 1.0m with
                // its original scale.
                if (mImportoDare != value)
                {
                    RaiseNotifyPropertyChanging("ImportoDare");
                    this.mImportoDare = value;
                    RaiseNotifyPropertyChanged("ImportoDare");
                }
            }
        }

        [DataMemberAttribute]
        [ColumnAttribute(Name = "ImportoAvere")]
        public decimal ImportoAvere
        {
            get { return mImportoAvere; }
            set
            {
                // ImportoDare and ImportoAvere are separate fields with no cross-check in this
                // class, so a row may hold both amounts non-zero or both at zero.
                if (mImportoAvere != value)
                {
                    RaiseNotifyPropertyChanging("ImportoAvere");
                    this.mImportoAvere = value;
                    RaiseNotifyPropertyChanged("ImportoAvere");
                }
            }
        }

        [DataMemberAttribute]
        [ColumnAttribute(Name = "ImportoDareVB")]
        public decimal ImportoDareVB
        {
            get { return mImportoDareVB; }
            set
            {
                // The VB amounts follow the same value rule but are compared and stored on their
                // own, so changing ImportoDare never touches ImportoDareVB.
                if (mImportoDareVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoDareVB");
                    this.mImportoDareVB = value;
                    RaiseNotifyPropertyChanged("ImportoDareVB");
                }
            }
        }

        [DataMemberAttribute]
        [ColumnAttribute(Name = "ImportoAvereVB")]
        public decimal ImportoAvereVB
        {
            get { return mImportoAvereVB; }
            set
            {
                if (mImportoAvereVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoAvereVB");
                    this.mImportoAvereVB = value;
                    RaiseNotifyPropertyChanged("ImportoAvereVB");
                }
            }
        }

        [DataMemberAttribute]
        [ColumnAttribute(Name = "DataDoc")]
        public DateTime DataDoc
        {
            get { return mDataDoc; }
            set
            {
                // DateTime != also compares the time of day, so the same date with a different
                // time raises notifications.
                if (mDataDoc != value)
                {
                    RaiseNotifyPropertyChanging("DataDoc");
                    this.mDataDoc = value;
                    RaiseNotifyPropertyChanged("DataDoc");
                }
            }
        }

        [DataMemberAttribute]
        [ColumnAttribute(Name = "NrDoc")]
        public string NrDoc
        {
            get { return mNrDoc; }
            set
            {
                // String != is ordinal and case-sensitive, so changing NrDoc from "a1" to "A1"
                // counts as a change and raises both notifications.
                if (mNrDoc != value)
                {
                    RaiseNotifyPropertyChanging("NrDoc");
                    this.mNrDoc = value;
                    RaiseNotifyPropertyChanged("NrDoc");
                }
            }
        }

        [DataMemberAttribute]
        [ColumnAttribute(Name = "TipoDocumento")]
        public string TipoDocumento
        {
            get { return mTipoDocumento; }
            set
            {
                // TipoDocumento is free text with no check against a list of kinds here, so any
                // value, including null, is stored as given.
                if (mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    this.mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        [DataMemberAttribute]
        [ColumnAttribute(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        [DataMemberAttribute]
        [ColumnAttribute(Name = "Partita")]
        public string Partita
        {
            get { return mPartita; }
            set
            {
                // Partita and RagioneSociale follow the same string rule as NrDoc; whitespace
                // differences such as a trailing space also count as a change.
                if (mPartita != value)
                {
                    RaiseNotifyPropertyChanging("Partita");
                    this.mPartita = value;
                    RaiseNotifyPropertyChanged("Partita");
                }
            }
        }

        [DataMemberAttribute]
        [ColumnAttribute(Name = "Annotazioni")]
        public string Annotazioni
        {
            get { return mAnnotazioni; }
            set
            {
                // Annotazioni has no length or content limit in this class; the whole string is
                // kept and carried through the data contract and its column.
                if (mAnnotazioni != value)
                {
                    RaiseNotifyPropertyChanging("Annotazioni");
                    this.mAnnotazioni = value;
                    RaiseNotifyPropertyChanged("Annotazioni");
                }
            }
        }

    }
}
