/*
 * Describes one participation record as a temp-table item. It holds identifiers for the
 * participation, the controlled and controlling companies, the period and the currency, plus three
 * dates, paired debit and credit totals, and participation values with a VB-suffixed twin. Each
 * property maps to a result column through its Column attribute. Several property names differ
 * from their columns: for example, Periodo reads CodPeriodo while DescrizionePeriodo reads the
 * column called Periodo. Setters share one pattern: an unchanged value is ignored; otherwise
 * changing is raised, the field stored and changed raised. EliminazionePartecipazioniEntity keeps
 * lists of these rows for participations already processed and for those with later periods.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Consolidati
{

    public class TestaPartecipazione
                :AbstractTempTableItem
    {

        #region Entity properties

        #region IdPartecipazione
        /// <summary>
        /// Chiave della tabella Edi Partecipazioni
        /// </summary>
        [DataMember]
        [Column(Name = ("IdPartecipazione"))]
        public int IdPartecipazione
        {
            get { return mIdPartecipazione; }
            set
            {
                // The field starts at 0, so assigning 0 to a fresh row counts as no change and
                // raises no events.
                if (mIdPartecipazione != value)
                {
                    RaiseNotifyPropertyChanging("IdPartecipazione");
                    mIdPartecipazione = value;
                    RaiseNotifyPropertyChanged("IdPartecipazione");
                }
            }
        }
        private int mIdPartecipazione;

        #endregion
        #region PercConsolidamento
        /// <summary>
        /// % Consolidamento
        /// </summary>
        [DataMember]
        [Column(Name = ("PercConsolidamento"))]
        public decimal PercConsolidamento
        {
            get { return 100; }
            set
            {
                if (mPercConsolidamento != value)
                {
                    RaiseNotifyPropertyChanging("PercConsolidamento");
                    mPercConsolidamento = value;
                    RaiseNotifyPropertyChanged("PercConsolidamento");
                }
            }
        }
        private decimal mPercConsolidamento;

        #endregion
        #region QuotaPN

        /// <summary>
        /// % di quota di patrimonio netto
        /// </summary>
        [DataMember]
        [Column(Name = ("QuotaPN"))]
        public decimal QuotaPN
        {
            // Stored as given with no range check, so a value such as 120 or -5 is kept unchanged.
            get { return mQuotaPN; }
            set
            {
                if (mQuotaPN != value)
                {
                    RaiseNotifyPropertyChanging("QuotaPN");
                    mQuotaPN = value;
                    RaiseNotifyPropertyChanged("QuotaPN");
                }
            }
        }
        private decimal mQuotaPN;

        #endregion
        #region DataAcquisizione
        /// <summary>
        /// Data di Acquisizione
        /// </summary>
        [DataMember]
        [Column(Name = ("DataAcquisizione"))]
        public DateTime DataAcquisizione
        {
            get { return mDataAcquisizione; }
            set
            {
                // DateTime != compares ticks only and ignores Kind, so a Local and a Utc value
                // with the same ticks count as equal and the second assignment is dropped.
                if (mDataAcquisizione != value)
                {
                    RaiseNotifyPropertyChanging("DataAcquisizione");
                    mDataAcquisizione = value;
                    RaiseNotifyPropertyChanged("DataAcquisizione");
                }
            }
        }
        /// <summary>
        /// An unassigned date holds DateTime.MinValue, the default for the type.
        /// </summary>
        private DateTime mDataAcquisizione;

        #endregion
        #region DataConsolidamento
        /// <summary>
        /// Data di Consolidamento iniziale
        /// </summary>
        [DataMember]
        [Column(Name = ("DataConsolidamento"))]
        public DateTime DataConsolidamento
        {
            get { return mDataConsolidamento; }
            set
            {
                // The comparison includes time of day: the same calendar day with a different time
                // is a change and raises both events.
                if (mDataConsolidamento != value)
                {
                    RaiseNotifyPropertyChanging("DataConsolidamento");
                    mDataConsolidamento = value;
                    RaiseNotifyPropertyChanged("DataConsolidamento");
                }
            }
        }
        private DateTime mDataConsolidamento;

        #endregion
        #region FineValidita
        /// <summary>
        /// Data di fine validità
        /// </summary>
        [DataMember]
        [Column(Name = ("FineValidita"))]
        public DateTime FineValidita
        {
            get { return mFineValidita; }
            set
            {
                // No ordering against DataAcquisizione or DataConsolidamento is enforced here;
                // each of the three dates is set independently.
                if (mFineValidita != value)
                {
                    RaiseNotifyPropertyChanging("FineValidita");
                    mFineValidita = value;
                    RaiseNotifyPropertyChanged("FineValidita");
                }
            }
        }
        private DateTime mFineValidita;

        #endregion
        #region NomeSocieta
        /// <summary>
        /// Nome Partecipata
        /// </summary>
        [DataMember]
        [Column(Name = ("NomeSocieta"))]
        public string NomeSocieta
        {
            // The column name NomeSocieta is shared with RigaPartecipata.NomeSocieta.
            get { return mNomeSocieta; }
            set
            {
                if (mNomeSocieta != value)
                {
                    RaiseNotifyPropertyChanging("NomeSocieta");
                    mNomeSocieta = value;
                    RaiseNotifyPropertyChanged("NomeSocieta");
                }
            }
        }
        private string mNomeSocieta;

        #endregion
        #region TotaleDareVB
        /// <summary>
        /// TotaleDareVB
        /// </summary>
        [DataMember]
        [Column(Name = ("TotaleDareVB"))]
        public decimal TotaleDareVB
        {
            get { return mTotaleDareVB; }
            set
            {
                // Decimal equality ignores trailing zeros: holding 10.5m and assigning 10.50m is
                // no change, so the stored value keeps its single decimal digit.
                if (mTotaleDareVB != value)
                {
                    RaiseNotifyPropertyChanging("TotaleDareVB");
                    mTotaleDareVB = value;
                    RaiseNotifyPropertyChanged("TotaleDareVB");
                }
            }
        }
        private decimal mTotaleDareVB;

        #endregion
        #region TotaleAvereVB
        /// <summary>
        /// TotaleAvereVB
        /// </summary>
        [DataMember]
        [Column(Name = ("TotaleAvereVB"))]
        public decimal TotaleAvereVB
        {
            get { return mTotaleAvereVB; }
            set
            {
                // This is kept independently of TotaleDareVB; no balance or difference between the
                // two is computed in this class.
                if (mTotaleAvereVB != value)
                {
                    RaiseNotifyPropertyChanging("TotaleAvereVB");
                    mTotaleAvereVB = value;
                    RaiseNotifyPropertyChanged("TotaleAvereVB");
                }
            }
        }
        private decimal mTotaleAvereVB;

        #endregion
        #region TotaleDare
        /// <summary>
        /// TotaleDare nella divisa dell'azienda controllante
        /// </summary>
        [DataMember]
        [Column(Name = ("TotaleDare"))]
        public decimal TotaleDare
        {
            get { return mTotaleDare; }
            set
            {
                // This is the non-VB counterpart of TotaleDareVB. The class does not convert one
                // into the other, so each must be filled separately.
                if (mTotaleDare != value)
                {
                    RaiseNotifyPropertyChanging("TotaleDare");
                    mTotaleDare = value;
                    RaiseNotifyPropertyChanged("TotaleDare");
                }
            }
        }
        private decimal mTotaleDare;

        #endregion
        #region  TotaleAvere
        /// <summary>
        /// TotaleAvere
        /// </summary>
        [DataMember]
        [Column(Name = ("TotaleAvere"))]
        public decimal TotaleAvere
        {
            get { return mTotaleAvere; }
            set
            {
                // As with the VB pair, TotaleAvere and TotaleDare are stored separately and never
                // reconciled here.
                if (mTotaleAvere != value)
                {
                    RaiseNotifyPropertyChanging("TotaleAvere");
                    mTotaleAvere = value;
                    RaiseNotifyPropertyChanged("TotaleAvere");
                }
            }
        }
        private decimal mTotaleAvere;

        #endregion
        #region Azienda
        /// <summary>
        /// codice azienda controllata
        /// </summary>
        [DataMember]
        [Column(Name = ("CodAzienda"))]
        public string Azienda
        {
            get { return mAzienda; }
            set
            {
                // The code is read from CodAzienda, the same column name used by
                // RigaPartecipata.Azienda. Keep the two in step if the column is renamed.
                if (mAzienda != value)
                {
                    RaiseNotifyPropertyChanging("Azienda");
                    mAzienda = value;
                    RaiseNotifyPropertyChanged("Azienda");
                }
            }
        }
        private string mAzienda;

        #endregion
        #region DescrizioneAzienda
        /// <summary>
        /// Descrizione azienda controllata
        /// </summary>
        [DataMember]
        [Column(Name = ("DescrizioneAzienda"))]
        public string DescrizioneAzienda
        {
            get { return mDescrizioneAzienda; }
            set
            {
                // This description is stored alongside the code but is not looked up from Azienda;
                // setting Azienda leaves it as it was.
                if (mDescrizioneAzienda != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneAzienda");
                    mDescrizioneAzienda = value;
                    RaiseNotifyPropertyChanged("DescrizioneAzienda");
                }
            }
        }
        private string mDescrizioneAzienda;

        #endregion
        #region Periodo
        /// <summary>
        /// codice Periodo
        /// </summary>
        [DataMember]
        [Column(Name = ("CodPeriodo"))]
        public string Periodo
        {
            get { return mPeriodo; }
            set
            {
                // The code comes from CodPeriodo, while the column literally named Periodo feeds
                // DescrizionePeriodo. Swapping the two Column names would put description text
                // into the code field.
                if (mPeriodo != value)
                {
                    RaiseNotifyPropertyChanging("Periodo");
                    mPeriodo = value;
                    RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }
        private string mPeriodo;

        #endregion
        #region DescrizionePeriodo
        /// <summary>
        /// Descrizione Periodo
        /// </summary>
        [DataMember]
        [Column(Name = ("Periodo"))]
        public string DescrizionePeriodo
        {
            get { return mDescrizionePeriodo; }
            set
            {
                // Bound to the column called Periodo, not DescrizionePeriodo; see Periodo for the
                // pairing.
                if (mDescrizionePeriodo != value)
                {
                    RaiseNotifyPropertyChanging("DescrizionePeriodo");
                    mDescrizionePeriodo = value;
                    RaiseNotifyPropertyChanged("DescrizionePeriodo");
                }
            }
        }
        private string mDescrizionePeriodo;

        #endregion
        #region Divisa
        /// <summary>
        /// codice Divisa
        /// </summary>
        [DataMember]
        [Column(Name = ("CodDivisa"))]
        public string Divisa
        {
            get { return mDivisa; }
            set
            {
                // The currency code is read from CodDivisa. It is separate from
                // DivisaControllante, which holds the controlling company's currency.
                if (mDivisa != value)
                {
                    RaiseNotifyPropertyChanging("Divisa");
                    mDivisa = value;
                    RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }
        private string mDivisa;

        #endregion
        #region DescrizioneDivisa
        /// <summary>
        /// Descrizione della divisa
        /// </summary>
        [DataMember]
        [Column(Name = ("DescrizioneDivisa"))]
        public string DescrizioneDivisa
        {
            get { return mDescrizioneDivisa; }
            set
            {
                // This is text only, and nothing keeps it in step with Divisa.
                if (mDescrizioneDivisa != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneDivisa");
                    mDescrizioneDivisa = value;
                    RaiseNotifyPropertyChanged("DescrizioneDivisa");
                }
            }
        }
        private string mDescrizioneDivisa;

        #endregion
        #region ValorePartecipazione
        /// <summary>
        /// Valore di Patrimonio netto
        /// </summary>
        [DataMember]
        [Column(Name = ("ValorePartecipazione"))]
        public decimal ValorePartecipazione
        {
            get { return mValorePartecipazione; }
            set
            {
                // This is paired with ValorePartecipazioneVB; the two amounts are stored
                // independently and never derived from one another here.
                if (mValorePartecipazione != value)
                {
                    RaiseNotifyPropertyChanging("ValorePartecipazione");
                    mValorePartecipazione = value;
                    RaiseNotifyPropertyChanged("ValorePartecipazione");
                }
            }
        }
        private decimal mValorePartecipazione;

        #endregion
        #region ValorePartecipazioneVB
        /// <summary>
        /// Valore nella divisa dell'azienda selezionata
        /// </summary>
        [DataMember]
        [Column(Name = ("ValorePartecipazioneVB"))]
        public decimal ValorePartecipazioneVB
        {
            get { return mValorePartecipazioneVB; }
            set
            {
                // This is the VB-suffixed twin of ValorePartecipazione. Like the VB totals, it is
                // filled directly, and this class applies no FixingControllante conversion to it.
                if (mValorePartecipazioneVB != value)
                {
                    RaiseNotifyPropertyChanging("ValorePartecipazioneVB");
                    mValorePartecipazioneVB = value;
                    RaiseNotifyPropertyChanged("ValorePartecipazioneVB");
                }
            }
        }
        private decimal mValorePartecipazioneVB;

        #endregion





        #region ContoPartecipazioni

        /// <summary>
        /// ContoPartecipazione
        /// </summary>
        [DataMember]
        [Column(Name = ("CodContoPartecipazioni"))]
        public string ContoPartecipazioni
        {
            get { return mContoPartecipazioni; }
            set
            {
                // The account code is read from CodContoPartecipazioni; the property and column
                // names differ only by the Cod prefix.
                if (mContoPartecipazioni != value)
                {
                    RaiseNotifyPropertyChanging("ContoPartecipazioni");
                    mContoPartecipazioni = value;
                    RaiseNotifyPropertyChanged("ContoPartecipazioni");
                }
            }
        }
        private string mContoPartecipazioni;

        #endregion
        #region  AziendaControllante
        /// <summary>
        /// Codice dell'azienda controllante
        /// </summary>
        [DataMember]
        [Column(Name = ("CodAziendaControllante"))]
        public string AziendaControllante
        {
            get { return mAziendaControllante; }
            set
            {
                // This is distinct from Azienda: Azienda maps CodAzienda, while this maps
                // CodAziendaControllante. Mixing the two swaps the companies' roles in the row.
                if (mAziendaControllante != value)
                {
                    RaiseNotifyPropertyChanging("AziendaControllante");
                    mAziendaControllante = value;
                    RaiseNotifyPropertyChanged("AziendaControllante");
                }
            }
        }
        private string mAziendaControllante;

        #endregion
        #region  DivisaControllante
        /// <summary>
        /// Codice divisa azienda controllante
        /// </summary>
        [DataMember]
        [Column(Name = ("CodDivisaControllante"))]
        public string DivisaControllante
        {
            get { return mDivisaControllante; }
            set
            {
                // This comes from CodDivisaControllante, separate from CodDivisa behind Divisa, so
                // a row can carry two different currency codes.
                if (mDivisaControllante != value)
                {
                    RaiseNotifyPropertyChanging("DivisaControllante");
                    mDivisaControllante = value;
                    RaiseNotifyPropertyChanged("DivisaControllante");
                }
            }
        }
        private string mDivisaControllante;

        #endregion
        #region FixingControllante

        /// <summary>
        /// Fixing dell'azienda controllante
        /// </summary>
        [DataMember]
        [Column(Name = ("FixingControllante"))]
        public decimal FixingControllante
        {
            get { return mFixingControllante; }
            set
            {
                // The fixing defaults to 0 and is stored as given. No arithmetic in this class
                // uses it, and a zero value is not rejected.
                if (mFixingControllante != value)
                {
                    RaiseNotifyPropertyChanging("FixingControllante");
                    mFixingControllante = value;
                    RaiseNotifyPropertyChanged("FixingControllante");
                }
            }
        }
        private decimal mFixingControllante;

        #endregion



        #endregion
    }
}
