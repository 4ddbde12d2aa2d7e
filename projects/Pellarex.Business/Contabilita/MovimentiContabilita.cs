/*
 * Declares two serializable row types: MovimentieContropartiteMaster with twenty-four properties
 * and MovimentieContropartiteSlave with eleven. Each of the slave's eleven properties also exists
 * on the master with the same type and the same Column name. Both derive from
 * AbstractTempTableItem and carry data only; no property is calculated from another, so amounts,
 * balance and dates stay exactly as assigned. Each setter compares the new value with its private
 * field and, only when they differ, raises the inherited changing notification, writes the field
 * and raises the changed notification. Neither class holds a reference to the other; what they
 * share is only these property and column names.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// The contract namespace must match on both ends of a DataContractSerializer exchange. Because
    /// DataMember names default to property names, renaming a property here changes its serialized
    /// name, while its Column name stays fixed by the string.
    /// </summary>
    [DataContract(Namespace = "http://www.software.example/entity")]
    public class MovimentieContropartiteMaster : AbstractTempTableItem
    {
        private Int16 mTipoRegIva;
        private Int16 mTipoCliFor;
        private Int32 mIdPrimaNota;
        private Int32 mNumeroRiga;
        private Int32 mIdCliFor;
        private Int32 mOrdinamento;
        /// <summary>
        /// The five amount fields are separate values: writing ImportoDare does not touch
        /// ImportoDareVB or Saldo, and the reverse holds too.
        /// </summary>
        private decimal mImportoDareVB;
        private decimal mImportoAvereVB;
        private decimal mSaldo;
        private decimal mImportoDare;
        private decimal mImportoAvere;
        /// <summary>
        /// The three DateTime fields default to DateTime.MinValue, not to a missing value. A row
        /// whose dates were never assigned reports MinValue, and assigning MinValue to a new
        /// instance raises nothing.
        /// </summary>
        private DateTime mDataCompetenza;
        private DateTime mDataRegistrazione;
        private DateTime mDataDocumento;
        /// <summary>
        /// Provvisoria defaults to false, so an unassigned row is indistinguishable from one
        /// explicitly set to false.
        /// </summary>
        private bool mProvvisoria;
        /// <summary>
        /// The nine string fields start as null; readers must cope with null until a value is
        /// assigned.
        /// </summary>
        private string mPartita;
        private string mCodDivisa;
        private string mCommento;
        private string mCodConto;
        private string mDescrizione;
        private string mCodCausale;
        private string mRiferimento;
        private string mNumeroDocumento;
        private string mCommentoTesta;

        [DataMember, Column(Name = "TipoRegIva")]
        public Int16 TipoRegIva
        {
            get { return mTipoRegIva; }
            set
            {
                // Any Int16 is accepted for TipoRegIva; the guard only suppresses notifications
                // when the value is unchanged.
                if (mTipoRegIva != value)
                {
                    // The changing notification goes out while the field still holds the old
                    // value. Moving the assignment above it would let listeners see the new value
                    // too early.
                    this.RaiseNotifyPropertyChanging("TipoRegIva");
                    mTipoRegIva = value;
                    RaiseNotifyPropertyChanged("TipoRegIva");
                }
            }
        }
        [DataMember, Column(Name = "TipoCliFor")]
        public Int16 TipoCliFor
        {
            get { return mTipoCliFor; }
            set
            {
                if (mTipoCliFor != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoCliFor");
                    mTipoCliFor = value;
                    RaiseNotifyPropertyChanged("TipoCliFor");
                }
            }
        }
        [DataMember, Column(Name = "IdPrimaNota")]
        public Int32 IdPrimaNota
        {
            get { return mIdPrimaNota; }
            set
            {
                // An IdPrimaNota that was never set reads 0, which this class cannot tell apart
                // from an explicit 0. Negative values are accepted as well.
                if (mIdPrimaNota != value)
                {
                    this.RaiseNotifyPropertyChanging("IdPrimaNota");
                    mIdPrimaNota = value;
                    RaiseNotifyPropertyChanged("IdPrimaNota");
                }
            }
        }
        [DataMember, Column(Name = "NumeroRiga")]
        public Int32 NumeroRiga
        {
            get { return mNumeroRiga; }
            set
            {
                // NumeroRiga takes any Int32, with no check for order or uniqueness between rows.
                if (mNumeroRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroRiga");
                    mNumeroRiga = value;
                    RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }
        }
        [DataMember, Column(Name = "IdCliFor")]
        public Int32 IdCliFor
        {
            get { return mIdCliFor; }
            set
            {
                if (mIdCliFor != value)
                {
                    this.RaiseNotifyPropertyChanging("IdCliFor");
                    mIdCliFor = value;
                    RaiseNotifyPropertyChanged("IdCliFor");
                }
            }
        }
        [DataMember, Column(Name = "Ordinamento")]
        public Int32 Ordinamento
        {
            get { return mOrdinamento; }
            set
            {
                // Ordinamento only holds a number. This class neither sorts by it nor checks that
                // values are distinct.
                if (mOrdinamento != value)
                {
                    this.RaiseNotifyPropertyChanging("Ordinamento");
                    mOrdinamento = value;
                    RaiseNotifyPropertyChanged("Ordinamento");
                }
            }
        }
        [DataMember, Column(Name = "ImportoDareVB")]
        public decimal ImportoDareVB
        {
            get { return mImportoDareVB; }
            set
            {
                // ImportoDareVB has its own field. Writing ImportoDare leaves it unchanged, so the
                // two can disagree if only one is updated.
                if (mImportoDareVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoDareVB");
                    mImportoDareVB = value;
                    RaiseNotifyPropertyChanged("ImportoDareVB");
                }
            }
        }
        [DataMember, Column(Name = "ImportoAvereVB")]
        public decimal ImportoAvereVB
        {
            get { return mImportoAvereVB; }
            set
            {
                if (mImportoAvereVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoAvereVB");
                    mImportoAvereVB = value;
                    RaiseNotifyPropertyChanged("ImportoAvereVB");
                }
            }
        }
        [DataMember, Column(Name = "Saldo")]
        public decimal Saldo
        {
            get { return mSaldo; }
            set
            {
                // Saldo is not recalculated. With ImportoDare 100 and ImportoAvere 40, Saldo reads
                // 60 only if something assigned 60; otherwise it keeps its last assigned value or
                // 0.
                if (mSaldo != value)
                {
                    this.RaiseNotifyPropertyChanging("Saldo");
                    mSaldo = value;
                    RaiseNotifyPropertyChanged("Saldo");
                }
            }
        }
        [DataMember, Column(Name = "ImportoDare")]
        public decimal ImportoDare
        {
            get { return mImportoDare; }
            set
            {
                // decimal inequality ignores scale. Setting 5.50m over a stored 5.5m raises
                // nothing and leaves the stored scale as it was.
                if (mImportoDare != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoDare");
                    mImportoDare = value;
                    RaiseNotifyPropertyChanged("ImportoDare");
                }
            }
        }
        [DataMember, Column(Name = "ImportoAvere")]
        public decimal ImportoAvere
        {
            get { return mImportoAvere; }
            set
            {
                if (mImportoAvere != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoAvere");
                    mImportoAvere = value;
                    RaiseNotifyPropertyChanged("ImportoAvere");
                }
            }
        }
        [DataMember, Column(Name = "DataCompetenza")]
        public DateTime DataCompetenza
        {
            get { return mDataCompetenza; }
            set
            {
                // DateTime inequality compares ticks only and ignores Kind. Assigning a Utc value
                // with the same ticks as a stored Local value counts as no change, so the stored
                // Kind stays Local.
                if (mDataCompetenza != value)
                {
                    this.RaiseNotifyPropertyChanging("DataCompetenza");
                    mDataCompetenza = value;
                    RaiseNotifyPropertyChanged("DataCompetenza");
                }
            }
        }
        [DataMember, Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get { return mDataRegistrazione; }
            set
            {
                // The comparison includes the time of day: the same calendar date at 00:00 and at
                // 12:00 differ and raise both notifications.
                if (mDataRegistrazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }
        [DataMember, Column(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get { return mDataDocumento; }
            set
            {
                if (mDataDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }
        [DataMember, Column(Name = "Provvisoria")]
        public bool Provvisoria
        {
            get { return mProvvisoria; }
            set
            {
                // Only a flip between true and false raises the notifications; assigning the
                // current value is silent.
                if (mProvvisoria != value)
                {
                    this.RaiseNotifyPropertyChanging("Provvisoria");
                    mProvvisoria = value;
                    RaiseNotifyPropertyChanged("Provvisoria");
                }
            }
        }
        [DataMember, Column(Name = "Partita")]
        public string Partita
        {
            get { return mPartita; }
            set
            {
                // null and the empty string are different values here, so changing Partita from
                // null to "" raises both notifications.
                if (mPartita != value)
                {
                    this.RaiseNotifyPropertyChanging("Partita");
                    mPartita = value;
                    RaiseNotifyPropertyChanged("Partita");
                }
            }
        }
        [DataMember, Column(Name = "CodDivisa")]
        public string CodDivisa
        {
            get { return mCodDivisa; }
            set
            {
                // String comparison is ordinal and case-sensitive: "abc" and "ABC" count as a
                // change.
                if (mCodDivisa != value)
                {
                    this.RaiseNotifyPropertyChanging("CodDivisa");
                    mCodDivisa = value;
                    RaiseNotifyPropertyChanged("CodDivisa");
                }
            }
        }
        [DataMember, Column(Name = "Commento")]
        public string Commento
        {
            get { return mCommento; }
            set
            {
                if (mCommento != value)
                {
                    this.RaiseNotifyPropertyChanging("Commento");
                    mCommento = value;
                    RaiseNotifyPropertyChanged("Commento");
                }
            }
        }
        [DataMember, Column(Name = "CodConto")]
        public string CodConto
        {
            get { return mCodConto; }
            set
            {
                if (mCodConto != value)
                {
                    this.RaiseNotifyPropertyChanging("CodConto");
                    mCodConto = value;
                    RaiseNotifyPropertyChanged("CodConto");
                }
            }
        }
        [DataMember, Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        /// <summary>
        /// CodCausale accepts any string, including null, without validation.
        /// </summary>
        [DataMember, Column(Name = "CodCausale")]
        public string CodCausale
        {
            get { return mCodCausale; }
            set
            {
                if (mCodCausale != value)
                {
                    this.RaiseNotifyPropertyChanging("CodCausale");
                    mCodCausale = value;
                    RaiseNotifyPropertyChanged("CodCausale");
                }
            }
        }
        [DataMember, Column(Name = "Riferimento")]
        public string Riferimento
        {
            get { return mRiferimento; }
            set
            {
                if (mRiferimento != value)
                {
                    this.RaiseNotifyPropertyChanging("Riferimento");
                    mRiferimento = value;
                    RaiseNotifyPropertyChanged("Riferimento");
                }
            }
        }
        /// <summary>
        /// NumeroDocumento is text, so leading zeros are kept and "007" and "7" are different
        /// values.
        /// </summary>
        [DataMember, Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get { return mNumeroDocumento; }
            set
            {
                if (mNumeroDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }
        [DataMember, Column(Name = "CommentoTesta")]
        public string CommentoTesta
        {
            get { return mCommentoTesta; }
            set
            {
                // CommentoTesta and Commento are separate fields; setting one never copies into
                // the other.
                if (mCommentoTesta != value)
                {
                    this.RaiseNotifyPropertyChanging("CommentoTesta");
                    mCommentoTesta = value;
                    RaiseNotifyPropertyChanged("CommentoTesta");
                }
            }
        }
    }

    /// <summary>
    /// The slave row has the same namespace and base class as the master, and every one of its
    /// properties reappears on the master under the same column name. It has no Saldo, dates or
    /// counterparty fields.
    /// </summary>
    [DataContract(Namespace = "http://www.software.example/entity")]
    public class MovimentieContropartiteSlave : AbstractTempTableItem
    {
        /// <summary>
        /// As on the master, the integers and decimals start at 0 and the strings at null.
        /// </summary>
        private Int32 mIdPrimaNota;
        private Int32 mNumeroRiga;
        private decimal mImportoDareVB;
        private decimal mImportoAvereVB;
        private decimal mImportoDare;
        private decimal mImportoAvere;
        private string mCodConto;
        private string mDescrizione;
        private string mCodDivisa;
        private string mCommento;
        private string mPartita;

        [DataMember, Column(Name = "IdPrimaNota")]
        public Int32 IdPrimaNota
        {
            get { return mIdPrimaNota; }
            set
            {
                // IdPrimaNota has the same name and column as on the master. This class stores the
                // value only, and nothing here checks that a matching master row exists.
                if (mIdPrimaNota != value)
                {
                    this.RaiseNotifyPropertyChanging("IdPrimaNota");
                    mIdPrimaNota = value;
                    RaiseNotifyPropertyChanged("IdPrimaNota");
                }
            }
        }
        [DataMember, Column(Name = "NumeroRiga")]
        public Int32 NumeroRiga
        {
            get { return mNumeroRiga; }
            set
            {
                if (mNumeroRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroRiga");
                    mNumeroRiga = value;
                    RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }
        }
        [DataMember, Column(Name = "ImportoDareVB")]
        public decimal ImportoDareVB
        {
            get { return mImportoDareVB; }
            set
            {
                // ImportoDareVB and ImportoDare are independent fields. Updating one does not
                // change the other.
                if (mImportoDareVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoDareVB");
                    mImportoDareVB = value;
                    RaiseNotifyPropertyChanged("ImportoDareVB");
                }
            }
        }
        [DataMember, Column(Name = "ImportoAvereVB")]
        public decimal ImportoAvereVB
        {
            get { return mImportoAvereVB; }
            set
            {
                if (mImportoAvereVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoAvereVB");
                    mImportoAvereVB = value;
                    RaiseNotifyPropertyChanged("ImportoAvereVB");
                }
            }
        }
        [DataMember, Column(Name = "ImportoDare")]
        public decimal ImportoDare
        {
            get { return mImportoDare; }
            set
            {
                if (mImportoDare != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoDare");
                    mImportoDare = value;
                    RaiseNotifyPropertyChanged("ImportoDare");
                }
            }
        }
        [DataMember, Column(Name = "ImportoAvere")]
        public decimal ImportoAvere
        {
            get { return mImportoAvere; }
            set
            {
                // ImportoAvere compares by numeric value, so 0m and 0.00m count as equal and raise
                // nothing.
                if (mImportoAvere != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoAvere");
                    mImportoAvere = value;
                    RaiseNotifyPropertyChanged("ImportoAvere");
                }
            }
        }
        [DataMember, Column(Name = "CodConto")]
        public string CodConto
        {
            get { return mCodConto; }
            set
            {
                if (mCodConto != value)
                {
                    this.RaiseNotifyPropertyChanging("CodConto");
                    mCodConto = value;
                    RaiseNotifyPropertyChanged("CodConto");
                }
            }
        }
        [DataMember, Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        [DataMember, Column(Name = "CodDivisa")]
        public string CodDivisa
        {
            get { return mCodDivisa; }
            set
            {
                if (mCodDivisa != value)
                {
                    this.RaiseNotifyPropertyChanging("CodDivisa");
                    mCodDivisa = value;
                    RaiseNotifyPropertyChanged("CodDivisa");
                }
            }
        }
        [DataMember, Column(Name = "Commento")]
        public string Commento
        {
            get { return mCommento; }
            set
            {
                // A null Commento and an empty one are distinct, and changing between them
                // notifies.
                if (mCommento != value)
                {
                    this.RaiseNotifyPropertyChanging("Commento");
                    mCommento = value;
                    RaiseNotifyPropertyChanged("Commento");
                }
            }
        }
        [DataMember, Column(Name = "Partita")]
        public string Partita
        {
            get { return mPartita; }
            set
            {
                // Partita uses the same ordinal string comparison as the master, so values that
                // differ only in case are treated as different.
                if (mPartita != value)
                {
                    this.RaiseNotifyPropertyChanging("Partita");
                    mPartita = value;
                    RaiseNotifyPropertyChanged("Partita");
                }
            }
        }
    }
}
