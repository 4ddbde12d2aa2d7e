/*
 * Holds one row of depreciation data for an asset as a temporary-table item. The row covers the
 * year, historical cost, the two depreciation amounts with their percentages, useful-life dates
 * and length, and descriptive fields. Every property follows one pattern: the setter compares with
 * its backing field and only on a change raises a changing notification, stores the value and
 * raises a changed notification named by a string literal. The public constants expose some of
 * those names so code reacting to a change can compare against them instead of repeating literals.
 * Each property is a DataMember with a Column name, which in several cases differs from the
 * property name.
 */
using Pellarex.Anagrafiche;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// The RaiseNotifyPropertyChanging and RaiseNotifyPropertyChanged calls made by every setter
    /// are inherited through this base class.
    /// </summary>
    public class RigaPregressoSpese : AbstractTempTableItem
    {
        /// <summary>
        /// Nomi delle proprietà, per i confronti sulla proprietà modificata e sulle colonne.
        /// </summary>
        public const string ePropertyAmmCivilisticoDiversoDaFiscale = nameof(AmmCivilisticoDiversoDaFiscale);
        /// <summary>
        /// Each constant equals its property's name; for example ePropertyEsercizio is "Esercizio",
        /// and that matches the literal the setter passes. They hold property names, not column
        /// names: ePropertyQuotaAmmortamentoOrdinaria is "QuotaAmmortamentoOrdinaria" while its
        /// column is "Ordinario". Only ten properties have a constant.
        /// </summary>
        public const string ePropertyDataFineVitaUtile = nameof(DataFineVitaUtile);
        public const string ePropertyDataInizioVitaUtile = nameof(DataInizioVitaUtile);
        public const string ePropertyDurataVitaUtile = nameof(DurataVitaUtile);
        public const string ePropertyEsercizio = nameof(Esercizio);
        public const string ePropertyNrGGEsercizio = nameof(NrGGEsercizio);
        public const string ePropertyPercentualeCivilistica = nameof(PercentualeCivilistica);
        public const string ePropertyPercentualeFiscale = nameof(PercentualeFiscale);
        public const string ePropertyQuotaAmmortamentoCivilistica = nameof(QuotaAmmortamentoCivilistica);
        public const string ePropertyQuotaAmmortamentoOrdinaria = nameof(QuotaAmmortamentoOrdinaria);

        /// <summary>
        /// Until a setter assigns them, fields hold their type defaults: zero for the numbers,
        /// false for the flags, null for the strings and DateTime.MinValue for the dates.
        /// </summary>
        private int mEsercizio;
        private short mNrEsercizi;
        private decimal mCostoStoricoAcquisto;
        private bool mAmmCivilisticoDiversoDaFiscale;
        private decimal mQuotaAmmortamentoOrdinaria;
        private decimal mPercentualeFiscale;
        private decimal mQuotaAmmortamentoCivilistica;
        private decimal mPercentualeCivilistica;
        private DateTime mDataInizioVitaUtile;
        private DateTime mDataFineVitaUtile;
        private short mNrGGEsercizio;
        private short mDurataVitaUtile;
        private string mCespiteInAmmortamento;
        private string mDescrizione;
        private DateTime mDataAcquisto;
        private string mCategoria;
        private bool mMovimentato;

        /// <summary>
        /// Esercizio is an int. NrEsercizi, NrGGEsercizio and DurataVitaUtile are short, so those
        /// three cannot exceed 32767.
        /// </summary>
        [DataMember]
        [Column(Name = "Esercizio")]
        public int Esercizio
        {
            get { return mEsercizio; }
            set
            {
                // An equal value causes neither a write nor notifications, so a handler keyed on
                // ePropertyEsercizio sees only real changes.
                if (mEsercizio != value)
                {
                    RaiseNotifyPropertyChanging("Esercizio");
                    mEsercizio = value;
                    RaiseNotifyPropertyChanged("Esercizio");
                }
            }
        }

        [DataMember]
        [Column(Name = "NrEsercizi")]
        public short NrEsercizi
        {
            get { return mNrEsercizi; }
            set
            {
                if (mNrEsercizi != value)
                {
                    RaiseNotifyPropertyChanging("NrEsercizi");
                    mNrEsercizi = value;
                    RaiseNotifyPropertyChanged("NrEsercizi");
                }
            }
        }

        /// <summary>
        /// The Column value is the storage name and differs from the property name here. The same
        /// holds for AmmCivilisticoDiversoDaFiscale (AbilitaAmmCivilistico), the two amounts
        /// (Ordinario, Bilancio) and CespiteInAmmortamento (Cespite).
        /// </summary>
        [DataMember]
        [Column(Name = "CostoStoricoAgg")]
        public decimal CostoStoricoAcquisto
        {
            get { return mCostoStoricoAcquisto; }
            set
            {
                // Decimal equality ignores scale. With 100.0 stored, assigning 100.00 counts as no
                // change: nothing is raised and the stored value keeps a scale of one.
                if (mCostoStoricoAcquisto != value)
                {
                    RaiseNotifyPropertyChanging("CostoStoricoAcquisto");
                    mCostoStoricoAcquisto = value;
                    RaiseNotifyPropertyChanged("CostoStoricoAcquisto");
                }
            }
        }

        /// <summary>
        /// This is stored as a plain flag, and nothing in this class clears or locks the statutory
        /// amount or percentage when it is false.
        /// </summary>
        [DataMember]
        [Column(Name = "AbilitaAmmCivilistico")]
        public bool AmmCivilisticoDiversoDaFiscale
        {
            get { return mAmmCivilisticoDiversoDaFiscale; }
            set
            {
                if (mAmmCivilisticoDiversoDaFiscale != value)
                {
                    RaiseNotifyPropertyChanging("AmmCivilisticoDiversoDaFiscale");
                    mAmmCivilisticoDiversoDaFiscale = value;
                    RaiseNotifyPropertyChanged("AmmCivilisticoDiversoDaFiscale");
                }
            }
        }

        /// <summary>
        /// The amounts and percentages are stored exactly as assigned. None is derived from
        /// another, nor from CostoStoricoAcquisto.
        /// </summary>
        [DataMember]
        [Column(Name = "Ordinario")]
        public decimal QuotaAmmortamentoOrdinaria
        {
            get { return mQuotaAmmortamentoOrdinaria; }
            set
            {
                if (mQuotaAmmortamentoOrdinaria != value)
                {
                    RaiseNotifyPropertyChanging("QuotaAmmortamentoOrdinaria");
                    mQuotaAmmortamentoOrdinaria = value;
                    RaiseNotifyPropertyChanged("QuotaAmmortamentoOrdinaria");
                }
            }
        }

        [DataMember]
        [Column(Name = "PercFiscale")]
        public decimal PercentualeFiscale
        {
            get { return mPercentualeFiscale; }
            set
            {
                if (mPercentualeFiscale != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeFiscale");
                    mPercentualeFiscale = value;
                    RaiseNotifyPropertyChanged("PercentualeFiscale");
                }
            }
        }

        [DataMember]
        [Column(Name = "Bilancio")]
        public decimal QuotaAmmortamentoCivilistica
        {
            get { return mQuotaAmmortamentoCivilistica; }
            set
            {
                if (mQuotaAmmortamentoCivilistica != value)
                {
                    RaiseNotifyPropertyChanging("QuotaAmmortamentoCivilistica");
                    mQuotaAmmortamentoCivilistica = value;
                    RaiseNotifyPropertyChanged("QuotaAmmortamentoCivilistica");
                }
            }
        }

        [DataMember]
        [Column(Name = "PercCivilistica")]
        public decimal PercentualeCivilistica
        {
            get { return mPercentualeCivilistica; }
            set
            {
                if (mPercentualeCivilistica != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeCivilistica");
                    mPercentualeCivilistica = value;
                    RaiseNotifyPropertyChanged("PercentualeCivilistica");
                }
            }
        }

        /// <summary>
        /// The two dates are independent. No setter checks that the start precedes the end or
        /// relates them to DurataVitaUtile or DataAcquisto.
        /// </summary>
        [DataMember]
        [Column(Name = "DataInizioVitaUtile")]
        public DateTime DataInizioVitaUtile
        {
            get { return mDataInizioVitaUtile; }
            set
            {
                // DateTime != compares ticks only. Assigning the same instant with a different
                // Kind is treated as no change, and the stored Kind stays.
                if (mDataInizioVitaUtile != value)
                {
                    RaiseNotifyPropertyChanging("DataInizioVitaUtile");
                    mDataInizioVitaUtile = value;
                    RaiseNotifyPropertyChanged("DataInizioVitaUtile");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataFineVitaUtile")]
        public DateTime DataFineVitaUtile
        {
            get { return mDataFineVitaUtile; }
            set
            {
                if (mDataFineVitaUtile != value)
                {
                    RaiseNotifyPropertyChanging("DataFineVitaUtile");
                    mDataFineVitaUtile = value;
                    RaiseNotifyPropertyChanged("DataFineVitaUtile");
                }
            }
        }

        [DataMember]
        [Column(Name = "NrGGEsercizio")]
        public short NrGGEsercizio
        {
            get { return mNrGGEsercizio; }
            set
            {
                if (mNrGGEsercizio != value)
                {
                    RaiseNotifyPropertyChanging("NrGGEsercizio");
                    mNrGGEsercizio = value;
                    RaiseNotifyPropertyChanged("NrGGEsercizio");
                }
            }
        }

        [DataMember]
        [Column(Name = "DurataVitaUtile")]
        public short DurataVitaUtile
        {
            get { return mDurataVitaUtile; }
            set
            {
                if (mDurataVitaUtile != value)
                {
                    RaiseNotifyPropertyChanging("DurataVitaUtile");
                    mDurataVitaUtile = value;
                    RaiseNotifyPropertyChanged("DurataVitaUtile");
                }
            }
        }

        /// <summary>
        /// String != is ordinal and case-sensitive, so changing only the letter case of the code
        /// counts as a change and raises both notifications.
        /// </summary>
        [DataMember]
        [Column(Name = "Cespite")]
        public string CespiteInAmmortamento
        {
            get { return mCespiteInAmmortamento; }
            set
            {
                if (mCespiteInAmmortamento != value)
                {
                    RaiseNotifyPropertyChanging("CespiteInAmmortamento");
                    mCespiteInAmmortamento = value;
                    RaiseNotifyPropertyChanged("CespiteInAmmortamento");
                }
            }
        }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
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

        [DataMember]
        [Column(Name = "DataAcquisto")]
        public DateTime DataAcquisto
        {
            get { return mDataAcquisto; }
            set
            {
                if (mDataAcquisto != value)
                {
                    RaiseNotifyPropertyChanging("DataAcquisto");
                    mDataAcquisto = value;
                    RaiseNotifyPropertyChanged("DataAcquisto");
                }
            }
        }

        [DataMember]
        [Column(Name = "Categoria")]
        public string Categoria
        {
            get { return mCategoria; }
            set
            {
                if (mCategoria != value)
                {
                    RaiseNotifyPropertyChanging("Categoria");
                    mCategoria = value;
                    RaiseNotifyPropertyChanged("Categoria");
                }
            }
        }

        /// <summary>
        /// Like the other flags, this notifies only when the value actually flips between true and
        /// false.
        /// </summary>
        [DataMember]
        [Column(Name = "Movimentato")]
        public bool Movimentato
        {
            get { return mMovimentato; }
            set
            {
                if (mMovimentato != value)
                {
                    RaiseNotifyPropertyChanging("Movimentato");
                    mMovimentato = value;
                    RaiseNotifyPropertyChanged("Movimentato");
                }
            }
        }
    }
}
