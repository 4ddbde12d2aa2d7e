/*
 * Holds one document row of an agent's commission statement as a temporary-table item: the
 * statement id, the document's date, number, type and ids, the company, and a set of commission
 * and payment amounts. Every property is a column-mapped data member whose setter raises changing
 * and changed notifications only when the value differs. No calculation happens here; amounts are
 * stored exactly as assigned, so any totals or balances must be computed by the code that fills
 * the row.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Agenti
{
    /// <summary>
    /// Unlike the category entities it derives from AbstractTempTableItem and carries no
    /// DataContract attribute, only DataMember on each property.
    /// </summary>
    public class RigaDettaglioDocumento : AbstractTempTableItem
    {
       #region tags

        /// <summary>
        /// Links the row to its statement; 0 until assigned.
        /// </summary>
        [DataMember]
        [Column(Name = "IdRapporto")]
        public int IdRapporto
        {
            get { return mIdRapporto; }
            set
            {
                // Every setter keeps one order: changing notification, field write, changed
                // notification; re-assigning the same value skips all three.
                if (mIdRapporto != value)
                {
                    base.RaiseNotifyPropertyChanging("IdRapporto");
                    mIdRapporto= value;
                    base.RaiseNotifyPropertyChanged("IdRapporto");
                }
            }
        }

        /// <summary>
        /// DateTime != compares the full value including time of day, so a different time on the
        /// same date still counts as a change; unset, it is DateTime.MinValue.
        /// </summary>
        [DataMember]
        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get { return mDataDocumento; }
            set
            {
                if (mDataDocumento != value)
                {
                    base.RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    base.RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        /// <summary>
        /// Declared with StringLen(20) for the column; the setter itself accepts a string of any
        /// length.
        /// </summary>
        [DataMember]
        [Column(Name = "NumeroDocumento"), StringLen(20)]
        public string NumeroDocumento
        {
            get { return mNumeroDocumento; }
            set
            {
                if (mNumeroDocumento != value)
                {
                    base.RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento= value;
                    base.RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        /// <summary>
        /// Stored in the IdRiga column; nothing in this class ties it to IdDoc or IdRapporto.
        /// </summary>
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    base.RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    base.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// Exposed and mapped as IdDoc but stored in the field mIdIdoc.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDoc
        {
            get { return mIdIdoc; }
            set
            {
                if (mIdIdoc != value)
                {
                    base.RaiseNotifyPropertyChanging("IdDoc");
                    mIdIdoc = value;
                    base.RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }

        /// <summary>
        /// An unset row holds the enum value 0 of TipologiaDocumento.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get { return mTipoDocumento; }
            set
            {
                if (mTipoDocumento != value)
                {
                    base.RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    base.RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        /// <summary>
        /// The commission amounts below are independent decimals; nothing here checks that they add
        /// up or are non-negative.
        /// </summary>
        [DataMember]
        [Column(Name = "ProvvigioneFatturata")]
        public decimal ProvvigioneFatturata
        {
            get { return mProvvigioneFatturata; }
            set
            {
                if (mProvvigioneFatturata != value)
                {
                    base.RaiseNotifyPropertyChanging("ProvvigioneFatturata");
                    mProvvigioneFatturata = value;
                    base.RaiseNotifyPropertyChanged("ProvvigioneFatturata");
                }
            }
        }

        /// <summary>
        /// Kept separately from ProvvigioneFatturata; the class does not relate one to the other.
        /// </summary>
        [DataMember]
        [Column(Name = "ProvvigioneAgente")]
        public decimal ProvvigioneAgente
        {
            get { return mProvvigioneAgente; }
            set
            {
                if (mProvvigioneAgente != value)
                {
                    base.RaiseNotifyPropertyChanging("ProvvigioneAgente");
                    mProvvigioneAgente = value;
                    base.RaiseNotifyPropertyChanged("ProvvigioneAgente");
                }
            }
        }

        /// <summary>
        /// Stored as given; no balance against TotaleDaPagare or Acconto is computed here.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoPagato")]
        public decimal ImportoPagato
        {
            get { return mImportoPagato; }
            set
            {
                if (mImportoPagato != value)
                {
                    base.RaiseNotifyPropertyChanging("ImportoPagato");
                    mImportoPagato= value;
                    base.RaiseNotifyPropertyChanged("ImportoPagato");
                }
            }
        }

        /// <summary>
        /// Decimal comparison ignores trailing zeros, so assigning 12.50 over 12.5 raises nothing
        /// and keeps 12.5.
        /// </summary>
        [DataMember]
        [Column(Name = "ProvvigioneMaturata")]
        public decimal ProvvigioneMaturata
        {
            get { return mProvvigioneMaturata; }
            set
            {
                if (mProvvigioneMaturata != value)
                {
                    base.RaiseNotifyPropertyChanging("ProvvigioneMaturata");
                    mProvvigioneMaturata = value;
                    base.RaiseNotifyPropertyChanged("ProvvigioneMaturata");
                }
            }
        }

        /// <summary>
        /// The amounts with Gia sit beside ProvvigioneFatturata and ProvvigioneContestata as
        /// separate columns; the class neither adds nor compares them.
        /// </summary>
        [DataMember]
        [Column(Name = "ProvvigioneGiaFatturata")]
        public decimal ProvvigioneGiaFatturata
        {
            get { return mProvvigioneGiaFatturata; }
            set
            {
                if (mProvvigioneGiaFatturata != value)
                {
                    base.RaiseNotifyPropertyChanging("ProvvigioneGiaFatturata");
                    mProvvigioneGiaFatturata = value;
                    base.RaiseNotifyPropertyChanged("ProvvigioneGiaFatturata");
                }
            }
        }

        [DataMember]
        [Column(Name = "ProvvigioneContestata")]
        public decimal ProvvigioneContestata
        {
            get { return mProvvigioneContestata; }
            set
            {
                if (mProvvigioneContestata != value)
                {
                    base.RaiseNotifyPropertyChanging("ProvvigioneContestata");
                    mProvvigioneContestata = value;
                    this.RaiseNotifyPropertyChanged("ProvvigioneContestata");
                }
            }
        }

        [DataMember]
        [Column(Name = "ProvvigioneGiaContestata")]
        public decimal ProvvigioneGiaContestata
        {
            get { return mProvvigioneGiaContestata; }
            set
            {
                if (mProvvigioneGiaContestata != value)
                {
                    base.RaiseNotifyPropertyChanging("ProvvigioneGiaContestata");
                    mProvvigioneGiaContestata = value;
                    this.RaiseNotifyPropertyChanged("ProvvigioneGiaContestata");
                }
            }
        }

        /// <summary>
        /// A flag stored alongside the amounts; nothing in this class reads it to choose which
        /// amount applies.
        /// </summary>
        [DataMember]
        [Column(Name = "ProvvSulFatturato")]
        public bool ProvvSulFatturato
        {
            get { return mProvvSulFatturato; }
            set
            {
                if (mProvvSulFatturato != value)
                {
                    base.RaiseNotifyPropertyChanging("ProvvSulFatturato");
                    mProvvSulFatturato = value;
                    base.RaiseNotifyPropertyChanged("ProvvSulFatturato");
                }
            }
        }
        /// <summary>
        /// Registry id and company name of the document, the name column declared with
        /// StringLen(80).
        /// </summary>
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    base.RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    base.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }
        /// <summary>
        /// String comparison is by contents and case-sensitive, so changing only the letter case
        /// counts as a change.
        /// </summary>
        [DataMember]
        [Column(Name = "RagioneSociale"), StringLen(80)]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                if (mRagioneSociale != value)
                {
                    base.RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    base.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        /// <summary>
        /// The property name differs from its column: DaMaturareDocumento is read from and written
        /// to column TotaleDoc, so queries and mappings must use the column name.
        /// </summary>
        [DataMember]
        [Column(Name = "TotaleDoc")]
        public decimal DaMaturareDocumento
        {
            get { return mDaMaturareDocumento; }
            set
            {
                if (mDaMaturareDocumento != value)
                {
                    base.RaiseNotifyPropertyChanging("DaMaturareDocumento");
                    mDaMaturareDocumento = value;
                    base.RaiseNotifyPropertyChanged("DaMaturareDocumento");
                }
            }
        }

        /// <summary>
        /// Mapped to column TotDaPagare; like the other amounts it is not derived from
        /// ImportoPagato or Acconto here.
        /// </summary>
        [DataMember]
        [Column(Name = "TotDaPagare")]
        public decimal TotaleDaPagare
        {
            get { return mTotaleDaPagare; }
            set
            {
                if (mTotaleDaPagare != value)
                {
                    base.RaiseNotifyPropertyChanging("TotaleDaPagare");
                    mTotaleDaPagare = value;
                    base.RaiseNotifyPropertyChanged("TotaleDaPagare");
                }
            }
        }

        /// <summary>
        /// An amount stored as given; it is not subtracted from any total in this class.
        /// </summary>
        [DataMember]
        [Column(Name = "Acconto")]
        public decimal Acconto
        {
            get { return mAcconto; }
            set
            {
                if (mAcconto != value)
                {
                    base.RaiseNotifyPropertyChanging("Acconto");
                    mAcconto = value;
                    base.RaiseNotifyPropertyChanged("Acconto");
                }
            }
        }
        /// <summary>
        /// Declared with StringLen(50) for the column; the setter does not enforce the length.
        /// </summary>
        [DataMember]
        [Column(Name = "DescrizionePagamento"), StringLen(50)]
        public string DescrizionePagamento
        {
            get { return mDescrizionePagamento; }
            set
            {
                if (mDescrizionePagamento != value)
                {
                    base.RaiseNotifyPropertyChanging("DescrizionePagamento");
                    mDescrizionePagamento = value;
                    base.RaiseNotifyPropertyChanged("DescrizionePagamento");
                }
            }
        }
        /// <summary>
        /// 0 until assigned, like the other ids.
        /// </summary>
        [DataMember]
        [Column(Name = "IdPrimaNota")]
        public int IdPrimaNota
        {
            get { return mIdPrimaNota; }
            set
            {
                if (mIdPrimaNota != value)
                {
                    base.RaiseNotifyPropertyChanging("IdPrimaNota");
                    mIdPrimaNota = value;
                    base.RaiseNotifyPropertyChanged("IdPrimaNota");
                }
            }
        }

        #endregion

       /// <summary>
       /// Backing fields keep their type defaults until a setter runs: 0 for numbers, false for the
       /// flag, null for strings, DateTime.MinValue for the date and 0 for the enum.
       /// </summary>
       private int mIdRapporto;
       private DateTime mDataDocumento;
       private string mNumeroDocumento;
       private int mIdRiga;
       private int mIdIdoc;
       private TipologiaDocumento mTipoDocumento;
       private decimal mProvvigioneFatturata;
       private decimal mProvvigioneAgente;
       private decimal mImportoPagato;
       private decimal mProvvigioneMaturata;
       private decimal mProvvigioneGiaFatturata;
       private decimal mProvvigioneContestata;
       private decimal mProvvigioneGiaContestata;
       private bool mProvvSulFatturato;
       private int mIdAnagrafica;
       private string mRagioneSociale;
       private decimal mDaMaturareDocumento;
       private decimal mTotaleDaPagare;
       private decimal mAcconto;
       private string mDescrizionePagamento;
       private int mIdPrimaNota;
    }
}
