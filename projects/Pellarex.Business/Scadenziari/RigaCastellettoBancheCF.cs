/*
 * Describes one temp-table row for a bank: id, name, account number, Abi and Cab strings, a
 * Castelletto amount, fee and Impegno amounts, a day count and a TipoRapporto code. Each property
 * carries DataMember and a Column attribute whose name comes from nameof, so renaming a property
 * also renames its mapped column and, by default, its serialized member name. Every setter follows
 * one pattern: compare with the backing field and, only on a difference, call
 * RaiseNotifyPropertyChanging, assign, then call RaiseNotifyPropertyChanged.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Scadenziari
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaCastellettoBancheCF : AbstractTempTableItem
    {
        /// <summary>
        /// The int fields default to 0 and the decimals to 0m, so on a fresh row assigning zero to
        /// any of them raises no notification.
        /// </summary>
        private int mIdBanca;
        /// <summary>
        /// The string fields start as null, so assigning an empty string over null counts as a
        /// change and notifies.
        /// </summary>
        private string mBanca;
        private string mNumeroCc;
        private string mAbi;
        private string mCab;
        private decimal mCastelletto;
        /// <summary>
        /// Nothing in this class ties this flag to SpeseFisse or SpesePresentazione, so setting it
        /// leaves both amounts untouched.
        /// </summary>
        private bool mSpesePresentazioneFisse;
        private decimal mSpeseFisse;
        private decimal mImpegno;
        private int mNroGiorniRitornoInsoluto;
        private decimal mSpesePresentazione;
        private decimal mSpeseInsoluto;
        private int mTipoRapporto;

        [DataMember]
        [Column(Name = nameof(IdBanca))]
        public int IdBanca
        {
            get { return mIdBanca; }
            set
            {
                if (mIdBanca != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdBanca));
                    mIdBanca = value;
                    RaiseNotifyPropertyChanged(nameof(IdBanca));
                }
            }
        }
        [DataMember]
        [Column(Name = nameof(Banca))]
        public string Banca
        {
            get { return mBanca; }
            set
            {
                // This != is the string operator, which compares content rather than references,
                // so assigning a freshly built string equal to the stored one raises nothing.
                if (mBanca != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Banca));
                    mBanca = value;
                    RaiseNotifyPropertyChanged(nameof(Banca));
                }
            }
        }
        [DataMember]
        [Column(Name = nameof(NumeroCc))]
        public string NumeroCc
        {
            get { return mNumeroCc; }
            set
            {
                if (mNumeroCc != value)
                {
                    RaiseNotifyPropertyChanging(nameof(NumeroCc));
                    mNumeroCc = value;
                    RaiseNotifyPropertyChanged(nameof(NumeroCc));
                }
            }
        }
        [DataMember]
        [Column(Name = nameof(Abi))]
        public string Abi
        {
            get { return mAbi; }
            set
            {
                if (mAbi != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Abi));
                    mAbi = value;
                    RaiseNotifyPropertyChanged(nameof(Abi));
                }
            }
        }
        [DataMember]
        [Column(Name = nameof(Cab))]
        public string Cab
        {
            get { return mCab; }
            set
            {
                if (mCab != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Cab));
                    mCab = value;
                    RaiseNotifyPropertyChanged(nameof(Cab));
                }
            }
        }
        [DataMember]
        [Column(Name = nameof(Castelletto))]
        public decimal Castelletto
        {
            get { return mCastelletto; }
            set
            {
                // Decimal != ignores scale: with 100.0m stored, assigning 100.00m compares equal,
                // so nothing is raised and the field keeps 100.0.
                if (mCastelletto != value)
                {
                    // RaiseNotifyPropertyChanging runs while mCastelletto still holds the old
                    // amount, and RaiseNotifyPropertyChanged runs after the new one is stored;
                    // moving the assignment before the first call would expose the new value to
                    // both.
                    RaiseNotifyPropertyChanging(nameof(Castelletto));
                    mCastelletto = value;
                    RaiseNotifyPropertyChanged(nameof(Castelletto));
                }
            }
        }
        [DataMember]
        [Column(Name = nameof(SpesePresentazioneFisse))]
        public bool SpesePresentazioneFisse
        {
            get { return mSpesePresentazioneFisse; }
            set
            {
                if (mSpesePresentazioneFisse != value)
                {
                    RaiseNotifyPropertyChanging(nameof(SpesePresentazioneFisse));
                    mSpesePresentazioneFisse = value;
                    RaiseNotifyPropertyChanged(nameof(SpesePresentazioneFisse));
                }
            }
        }
        [DataMember]
        [Column(Name = nameof(SpeseFisse))]
        public decimal SpeseFisse
        {
            get { return mSpeseFisse; }
            set
            {
                // The same scale-insensitive decimal comparison applies to SpeseFisse, Impegno,
                // SpesePresentazione and SpeseInsoluto.
                if (mSpeseFisse != value)
                {
                    RaiseNotifyPropertyChanging(nameof(SpeseFisse));
                    mSpeseFisse = value;
                    RaiseNotifyPropertyChanged(nameof(SpeseFisse));
                }
            }
        }
        [DataMember]
        [Column(Name = nameof(Impegno))]
        public decimal Impegno
        {
            get { return mImpegno; }
            set
            {
                if (mImpegno != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Impegno));
                    mImpegno = value;
                    RaiseNotifyPropertyChanged(nameof(Impegno));
                }
            }
        }
        [DataMember]
        [Column(Name = nameof(NroGiorniRitornoInsoluto))]
        public int NroGiorniRitornoInsoluto
        {
            get { return mNroGiorniRitornoInsoluto; }
            set
            {
                // No range is enforced on the day count, so negative values are stored and
                // notified like any other.
                if (mNroGiorniRitornoInsoluto != value)
                {
                    RaiseNotifyPropertyChanging(nameof(NroGiorniRitornoInsoluto));
                    mNroGiorniRitornoInsoluto = value;
                    RaiseNotifyPropertyChanged(nameof(NroGiorniRitornoInsoluto));
                }
            }
        }
        [DataMember]
        [Column(Name = nameof(SpesePresentazione))]
        public decimal SpesePresentazione
        {
            get { return mSpesePresentazione; }
            set
            {
                if (mSpesePresentazione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(SpesePresentazione));
                    mSpesePresentazione = value;
                    RaiseNotifyPropertyChanged(nameof(SpesePresentazione));
                }
            }
        }
        [DataMember]
        [Column(Name = nameof(SpeseInsoluto))]
        public decimal SpeseInsoluto
        {
            get { return mSpeseInsoluto; }
            set
            {
                if (mSpeseInsoluto != value)
                {
                    RaiseNotifyPropertyChanging(nameof(SpeseInsoluto));
                    mSpeseInsoluto = value;
                    RaiseNotifyPropertyChanged(nameof(SpeseInsoluto));
                }
            }
        }
        [DataMember]
        [Column(Name = nameof(TipoRapporto))]
        public int TipoRapporto
        {
            get { return mTipoRapporto; }
            set
            {
                // TipoRapporto is held as a raw int with no check against any set of allowed
                // values, so any integer is accepted.
                if (mTipoRapporto != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoRapporto));
                    mTipoRapporto = value;
                    RaiseNotifyPropertyChanged(nameof(TipoRapporto));
                }
            }
        }
    }
}
