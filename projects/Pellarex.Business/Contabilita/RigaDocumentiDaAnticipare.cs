/*
 * Describes one row of a temporary table of documents that can go into a distinta, as a
 * data-contract item derived from AbstractTempTableItem. Each property carries a Column attribute
 * naming its field and keeps its value in a private field. Each setter compares the new value with
 * the stored one; only on a difference does it raise a changing notification, store the value and
 * raise a changed notification. No setter reads or updates another property, so amounts, dates and
 * identifiers are independent; Saldo, for instance, does not follow Dare and Avere.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// DataMember names default to the property names, while Column names are given explicitly and
    /// differ for six properties, so a rename changes the serialized name but not the Column name.
    /// </summary>
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class RigaDocumentiDaAnticipare : AbstractTempTableItem
    {
        /// <summary>
        /// An unset row holds 0 here and in every int identifier below.
        /// </summary>
        private int mIdDistinta;
        [DataMember]
        [Column(Name = "IdDistinta")]
        public int IdDistinta
        {
            get { return mIdDistinta; }
            set
            {
                if (mIdDistinta != value)
                {
                    RaiseNotifyPropertyChanging("IdDistinta");
                    mIdDistinta = value;
                    RaiseNotifyPropertyChanged("IdDistinta");
                }
            }
        }
        /// <summary>
        /// IdPrimaNota is the only property marked Required; as an int it is never null, so an
        /// unset row still carries 0.
        /// </summary>
        private int mIdPrimaNota;
        [DataMember]
        [Required]
        [Column(Name = "IdPrimaNota")]
        public int IdPrimaNota
        {
            get { return mIdPrimaNota; }
            set
            {
                if (mIdPrimaNota != value)
                {
                    RaiseNotifyPropertyChanging("IdPrimaNota");
                    mIdPrimaNota = value;
                    RaiseNotifyPropertyChanged("IdPrimaNota");
                }
            }
        }

        /// <summary>
        /// DateTime comparison uses ticks and ignores Kind, so a value differing only in Kind is
        /// not stored and raises nothing; DataEstinzione, DataScadenza and
        /// DataInizioCalcoloScadenze behave the same.
        /// </summary>
        private DateTime mDataDocumento;
        [DataMember]
        [Column(Name = "DataDocumento")]

        public DateTime DataDocumento
        {
            get { return mDataDocumento; }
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

        /// <summary>
        /// Same name and int type as the IdAnagrafica filter of
        /// ImportaDocumentiDistintaAnticipiEntity.
        /// </summary>
        private int mIdAnagrafica;
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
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

        private String mRagioneSociale;
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public String RagioneSociale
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
        /// String != compares contents: an equal string raises nothing, while null and the empty
        /// string count as different; RagioneSociale, Riferimento, Partita, Causale and
        /// DescrizionePagamento behave the same.
        /// </summary>
        private String mNumeroDocumento;
        [DataMember]
        [Column(Name = "NumeroDocumento")]
        public String NumeroDocumento
        {
            get { return mNumeroDocumento; }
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

        private String mRiferimento;
        [DataMember]
        [Column(Name = "Riferimento")]
        public String Riferimento
        {
            get { return mRiferimento; }
            set
            {
                if (mRiferimento != value)
                {
                    RaiseNotifyPropertyChanging("Riferimento");
                    mRiferimento = value;
                    RaiseNotifyPropertyChanged("Riferimento");
                }
            }
        }

        private String mPartita;
        [DataMember]
        [Column(Name = "Partita")]
        public String Partita
        {
            get { return mPartita; }
            set
            {
                if (mPartita != value)
                {
                    RaiseNotifyPropertyChanging("Partita");
                    mPartita = value;
                    RaiseNotifyPropertyChanged("Partita");
                }
            }
        }

        /// <summary>
        /// The Column name CodCausale differs from the property name Causale.
        /// </summary>
        private String mCausale;
        [DataMember]
        [Column(Name = "CodCausale")]
        public String Causale
        {
            get { return mCausale; }
            set
            {
                if (mCausale != value)
                {
                    RaiseNotifyPropertyChanging("Causale");
                    mCausale = value;
                    RaiseNotifyPropertyChanged("Causale");
                }
            }
        }

        /// <summary>
        /// Enum comparison is by underlying value, so any numeric value cast to Segno is stored,
        /// defined member or not; TipoRegistroIVA and TipoDocumento behave the same.
        /// </summary>
        private Segno mSegno;
        [DataMember]
        [Column(Name = "Segno")]
        public Segno Segno
        {
            get { return mSegno; }
            set
            {
                if (mSegno != value)
                {
                    RaiseNotifyPropertyChanging("Segno");
                    mSegno = value;
                    RaiseNotifyPropertyChanged("Segno");
                }
            }
        }

        /// <summary>
        /// Maps to the column TipoRegIVA; the same TipoRegistro enum appears in
        /// DettaglioLiquidazioneEntity under the property name TipoRegistro.
        /// </summary>
        private TipoRegistro mTipoRegistroIVA;
        [DataMember]
        [Column(Name = "TipoRegIVA")]
        public TipoRegistro TipoRegistroIVA
        {
            get { return mTipoRegistroIVA; }
            set
            {
                if (mTipoRegistroIVA != value)
                {
                    RaiseNotifyPropertyChanging("TipoRegistroIVA");
                    mTipoRegistroIVA = value;
                    RaiseNotifyPropertyChanged("TipoRegistroIVA");
                }
            }
        }

        /// <summary>
        /// Decimal equality ignores scale: with 10.5 stored, assigning 10.50 compares equal, so the
        /// field keeps 10.5 and nothing is raised; Avere, Saldo and ImportoAnticipato behave the
        /// same.
        /// </summary>
        private decimal mDare;
        [DataMember]
        [Column(Name = "Dare")]
        public decimal Dare
        {
            get { return mDare; }
            set
            {
                if (mDare != value)
                {
                    RaiseNotifyPropertyChanging("Dare");
                    mDare = value;
                    RaiseNotifyPropertyChanged("Dare");
                }
            }
        }
        private decimal mAvere;
        [DataMember]
        [Column(Name = "Avere")]
        public decimal Avere
        {
            get { return mAvere; }
            set
            {
                if (mAvere != value)
                {
                    RaiseNotifyPropertyChanging("Avere");
                    mAvere = value;
                    RaiseNotifyPropertyChanged("Avere");
                }
            }
        }

        /// <summary>
        /// Saldo is stored as given; setting Dare or Avere leaves it unchanged.
        /// </summary>
        private decimal mSaldo;
        [DataMember]
        [Column(Name = "Saldo")]
        public decimal Saldo
        {
            get { return mSaldo; }
            set
            {
                if (mSaldo != value)
                {
                    RaiseNotifyPropertyChanging("Saldo");
                    mSaldo = value;
                    RaiseNotifyPropertyChanged("Saldo");
                }
            }
        }

        /// <summary>
        /// No range is enforced, so negative values are stored as given, independent of Dare, Avere
        /// and Saldo.
        /// </summary>
        private decimal mImportoAnticipato;
        [DataMember]
        [Column(Name = "ImportoAnticipato")]
        public decimal ImportoAnticipato
        {
            get { return mImportoAnticipato; }
            set
            {
                if (mImportoAnticipato != value)
                {
                    RaiseNotifyPropertyChanging("ImportoAnticipato");
                    mImportoAnticipato = value;
                    RaiseNotifyPropertyChanged("ImportoAnticipato");
                }
            }
        }

        private DateTime mDataEstinzione;
        [DataMember]
        [Column(Name = "DataEstinzione")]
        public DateTime DataEstinzione
        {
            get { return mDataEstinzione; }
            set
            {
                if (mDataEstinzione != value)
                {
                    RaiseNotifyPropertyChanging("DataEstinzione");
                    mDataEstinzione = value;
                    RaiseNotifyPropertyChanged("DataEstinzione");
                }
            }
        }
        /// <summary>
        /// No order between DataDocumento, DataScadenza and DataEstinzione is checked; each is set
        /// on its own.
        /// </summary>
        private DateTime mDataScadenza;
        [DataMember]
        [Column(Name = "DataScadenza")]
        public DateTime DataScadenza
        {
            get { return mDataScadenza; }
            set
            {
                if (mDataScadenza != value)
                {
                    RaiseNotifyPropertyChanging("DataScadenza");
                    mDataScadenza = value;
                    RaiseNotifyPropertyChanged("DataScadenza");
                }
            }
        }

        private TipologiaDocumento mTipoDocumento;
        [DataMember]
        [Column(Name = "TipoDocumento")]

        public TipologiaDocumento TipoDocumento
        {
            get { return mTipoDocumento; }
            set
            {
                if (mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        /// <summary>
        /// Maps to the column IdDoc and is separate from IdPrimaNota above.
        /// </summary>
        private int mIdDocumento;
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDocumento
        {
            get { return mIdDocumento; }
            set
            {
                if (mIdDocumento != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;

                    RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        /// <summary>
        /// No range is enforced on NrRate, so 0 or a negative count is stored as given.
        /// </summary>
        private int mNrRate;

        [DataMember]
        [Column(Name = "NrRate")]
        public int NrRate
        {
            get { return mNrRate; }
            set
            {
                if (mNrRate != value)
                {
                    RaiseNotifyPropertyChanging("NrRate");
                    mNrRate = value;
                    RaiseNotifyPropertyChanged("NrRate");
                }
            }
        }

        /// <summary>
        /// The Column name IDScadenza differs from the property name only in letter case.
        /// </summary>
        private int mIdScadenza;

        [DataMember]
        [Column(Name = "IDScadenza")]
        public int IdScadenza
        {
            get { return mIdScadenza; }
            set
            {
                if (mIdScadenza != value)
                {
                    RaiseNotifyPropertyChanging("IdScadenza");
                    mIdScadenza = value;
                    RaiseNotifyPropertyChanged("IdScadenza");
                }
            }
        }

        /// <summary>
        /// Stored as a short, range -32768..32767, under the column IdTipologiaPagamento;
        /// ImportaDocumentiDistintaAnticipiEntity holds an int under this name, so copying from
        /// there needs an explicit narrowing cast.
        /// </summary>
        private short mTipologiaPagamento;
        [DataMember]
        [Column(Name = "IdTipologiaPagamento")]
        public short TipologiaPagamento
        {
            get { return mTipologiaPagamento; }
            set
            {
                if (mTipologiaPagamento != value)
                {
                    RaiseNotifyPropertyChanging("TipologiaPagamento");
                    mTipologiaPagamento = value;
                    RaiseNotifyPropertyChanged("TipologiaPagamento");
                }
            }
        }

        private String mDescrizionePagamento;
        [DataMember]
        [Column(Name = "DescrizionePagamento")]
        public String DescrizionePagamento
        {
            get { return mDescrizionePagamento; }
            set
            {
                if (mDescrizionePagamento != value)
                {
                    RaiseNotifyPropertyChanging("DescrizionePagamento");
                    mDescrizionePagamento = value;
                    RaiseNotifyPropertyChanged("DescrizionePagamento");
                }
            }
        }

        /// <summary>
        /// The property DataInizioCalcoloScadenze maps to the column DataManualeCalcoloScadenze; an
        /// unset value is DateTime.MinValue.
        /// </summary>
        private DateTime mDataInizioCalcoloScadenze;
        [DataMember]
        [Column(Name = "DataManualeCalcoloScadenze")]
        public DateTime DataInizioCalcoloScadenze
        {
            get { return mDataInizioCalcoloScadenze; }
            set
            {
                if (mDataInizioCalcoloScadenze != value)
                {
                    RaiseNotifyPropertyChanging("DataInizioCalcoloScadenze");
                    mDataInizioCalcoloScadenze = value;
                    RaiseNotifyPropertyChanged("DataInizioCalcoloScadenze");
                }
            }
        }
    }
}
