/*
 * Holds one header row derived from AbstractTempTableItem with 21 members. These are an
 * IdDocumento bound to the IdDistinta column, several identifying strings, Importo and Totale, two
 * dates, a total NumeroEffetti, four outcome counts with four matching VB amounts, two int codes,
 * a Banca string and a TipologiaDocumento value. Every member is serialized under a code from TE01
 * to TE21 and carries a Column attribute, and in several cases the column spelling differs from
 * the property name. Each setter compares with the stored value and, only when it differs, calls
 * the changing hook, writes the field, then calls the changed hook. No member is derived from
 * another: counts and amounts are kept exactly as assigned.
 */
#region << Using >>

using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Enum;

#endregion

namespace Pellarex.CRM
{
    /// <summary>
    /// Classe che contiene l'intestazione dei dati riferiti agli effetti insoluti del cliente (tabella temporanea)
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TestaEffettiInsolutiCruscottoCliente : AbstractTempTableItem
    {
        /// <summary>
        /// Until assigned, ids and counts are 0, strings are null, amounts are 0m, dates are
        /// DateTime.MinValue, and mTipoDocumento holds the enum value whose underlying number is 0.
        /// </summary>
        private int mIdDocumento;
        private string mTipoDistinta;
        private string mDivisa;
        private decimal mImporto;
        private string mNumeroDistinta;
        private DateTime mDataDistinta;
        /// <summary>
        /// NumeroEffetti is stored apart from the four outcome counts below it. Nothing here keeps
        /// it equal to their sum, so a row with NumeroEffetti 10 and outcome counts 3, 4, 2 and 0
        /// (total 9) is accepted as is.
        /// </summary>
        private int mNumeroEffetti;
        /// <summary>
        /// StatoDistinta and TipoPresentazione are plain ints with no range check. Any int,
        /// including negatives, is stored, and the meaning of each number is not defined in this
        /// class.
        /// </summary>
        private int mStatoDistinta;
        private int mNumeroEffettiAttesaEsito;
        private int mNumeroEffettiPagati;
        private int mNumeroEffettiInsoluti;
        private int mNumeroEffettiRichiamati;
        /// <summary>
        /// The four VB amounts follow the same outcome order as the four counts above, with TE13 to
        /// TE16 matching TE09 to TE12. None of them is computed from the counts, Importo or Totale.
        /// </summary>
        private decimal mImportoEffettiAttesaEsitoVB;
        private decimal mImportoEffettiPagatiVB;
        private decimal mImportoEffettiInsolutiVB;
        private decimal mImportoEffettiRichiamatiVB;
        private DateTime mDataPresentazione;
        private int mTipoPresentazione;
        private decimal mTotale;
        private string mBanca;
        /// <summary>
        /// TipoDocumento is the only enum-typed member. Its != compares the underlying numbers, and
        /// a value that names no defined member of the enum is still stored.
        /// </summary>
        private TipologiaDocumento mTipoDocumento;

        #region << Properties >>

        /// <summary>
        /// Ottiene o imposta la proprietà "IdDocumento".
        /// </summary>
        [DataMember(Name = "TE01")]
        [Column(Name = "IdDistinta")]
        public int IdDocumento
        {
            get
            {
                return this.mIdDocumento;
            }
            set
            {
                // IdDocumento is exposed under that name but bound to the IdDistinta column.
                // Notifications still carry the property name IdDocumento.
                if (this.mIdDocumento != value)
                {
                    // The changing call runs before the write so listeners can still read the old
                    // value, and the changed call runs after it so they read the new one. Keeping
                    // this order matters in every setter of the class.
                    RaiseNotifyPropertyChanging("IdDocumento");
                    this.mIdDocumento = value;
                    RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "TipoDistinta".
        /// </summary>
        [DataMember(Name = "TE02")]
        [Column(Name = "TipoDistinta")]
        public string TipoDistinta
        {
            get
            {
                return this.mTipoDistinta;
            }
            set
            {
                // String != compares contents ordinally, so reassigning an equal TipoDistinta
                // raises nothing. Null and empty count as different values.
                if (this.mTipoDistinta != value)
                {
                    RaiseNotifyPropertyChanging("TipoDistinta");
                    this.mTipoDistinta = value;
                    RaiseNotifyPropertyChanged("TipoDistinta");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "Divisa".
        /// </summary>
        [DataMember(Name = "TE03")]
        [Column(Name = "CodDivisa")]
        public string Divisa
        {
            get
            {
                return this.mDivisa;
            }
            set
            {
                // Divisa is bound to the CodDivisa column and serialized as TE03, so all three
                // names differ from one another.
                if (this.mDivisa != value)
                {
                    RaiseNotifyPropertyChanging("Divisa");
                    this.mDivisa = value;
                    RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "Importo".
        /// </summary>
        [DataMember(Name = "TE04")]
        [Column(Name = "Importo")]
        public decimal Importo
        {
            get
            {
                return this.mImporto;
            }
            set
            {
                // Decimal != compares numeric value only. Setting Importo to 5.00m over a stored
                // 5.0m raises nothing and keeps the old scale.
                if (this.mImporto != value)
                {
                    RaiseNotifyPropertyChanging("Importo");
                    this.mImporto = value;
                    RaiseNotifyPropertyChanged("Importo");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "NumeroDistinta".
        /// </summary>
        [DataMember(Name = "TE05")]
        [Column(Name = "NumeroDistinta")]
        public string NumeroDistinta
        {
            get
            {
                return this.mNumeroDistinta;
            }
            set
            {
                // NumeroDistinta is a string, so leading zeros or letters are kept exactly as
                // given and compared character by character.
                if (this.mNumeroDistinta != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDistinta");
                    this.mNumeroDistinta = value;
                    RaiseNotifyPropertyChanged("NumeroDistinta");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "DataDistinta".
        /// </summary>
        [DataMember(Name = "TE06")]
        [Column(Name = "DataDistinta")]
        public DateTime DataDistinta
        {
            get
            {
                return this.mDataDistinta;
            }
            set
            {
                // DateTime != ignores Kind. The same instant supplied as Utc over a Local value is
                // treated as unchanged, and the stored Kind does not change.
                if (this.mDataDistinta != value)
                {
                    RaiseNotifyPropertyChanging("DataDistinta");
                    this.mDataDistinta = value;
                    RaiseNotifyPropertyChanged("DataDistinta");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "NumeroEffetti".
        /// </summary>
        [DataMember(Name = "TE07")]
        [Column(Name = "NumeroEffetti")]
        public int NumeroEffetti
        {
            get
            {
                return this.mNumeroEffetti;
            }
            set
            {
                if (this.mNumeroEffetti != value)
                {
                    RaiseNotifyPropertyChanging("NumeroEffetti");
                    this.mNumeroEffetti = value;
                    RaiseNotifyPropertyChanged("NumeroEffetti");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "StatoDistinta".
        /// </summary>
        [DataMember(Name = "TE08")]
        [Column(Name = "StatoDistinta")]
        public int StatoDistinta
        {
            get
            {
                return this.mStatoDistinta;
            }
            set
            {
                // Any int passes. There is no lower or upper limit on StatoDistinta.
                if (this.mStatoDistinta != value)
                {
                    RaiseNotifyPropertyChanging("StatoDistinta");
                    this.mStatoDistinta = value;
                    RaiseNotifyPropertyChanged("StatoDistinta");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "NumeroEffettiAttesaEsito".
        /// </summary>
        [DataMember(Name = "TE09")]
        [Column(Name = "NrEffettiAttesaEsito")]
        public int NumeroEffettiAttesaEsito
        {
            get
            {
                return this.mNumeroEffettiAttesaEsito;
            }
            set
            {
                // The column is spelled NrEffettiAttesaEsito while the property uses Numero. The
                // four count properties TE09 to TE12 all use this shortened column prefix.
                if (this.mNumeroEffettiAttesaEsito != value)
                {
                    RaiseNotifyPropertyChanging("NumeroEffettiAttesaEsito");
                    this.mNumeroEffettiAttesaEsito = value;
                    RaiseNotifyPropertyChanged("NumeroEffettiAttesaEsito");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "NumeroEffettiPagati".
        /// </summary>
        [DataMember(Name = "TE10")]
        [Column(Name = "NrEffettiPagati")]
        public int NumeroEffettiPagati
        {
            get
            {
                return this.mNumeroEffettiPagati;
            }
            set
            {
                if (this.mNumeroEffettiPagati != value)
                {
                    RaiseNotifyPropertyChanging("NumeroEffettiPagati");
                    this.mNumeroEffettiPagati = value;
                    RaiseNotifyPropertyChanged("NumeroEffettiPagati");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "NumeroEffettiInsoluti".
        /// </summary>
        [DataMember(Name = "TE11")]
        [Column(Name = "NrEffettiInsoluti")]
        public int NumeroEffettiInsoluti
        {
            get
            {
                return this.mNumeroEffettiInsoluti;
            }
            set
            {
                // A count of zero is stored and notified like any other value. Negative counts are
                // not rejected either.
                if (this.mNumeroEffettiInsoluti != value)
                {
                    RaiseNotifyPropertyChanging("NumeroEffettiInsoluti");
                    this.mNumeroEffettiInsoluti = value;
                    RaiseNotifyPropertyChanged("NumeroEffettiInsoluti");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "NumeroEffettiRichiamati".
        /// </summary>
        [DataMember(Name = "TE12")]
        [Column(Name = "NrEffettiRichiamati")]
        public int NumeroEffettiRichiamati
        {
            get
            {
                return this.mNumeroEffettiRichiamati;
            }
            set
            {
                if (this.mNumeroEffettiRichiamati != value)
                {
                    RaiseNotifyPropertyChanging("NumeroEffettiRichiamati");
                    this.mNumeroEffettiRichiamati = value;
                    RaiseNotifyPropertyChanged("NumeroEffettiRichiamati");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "ImportoEffettiAttesaEsitoVB".
        /// </summary>
        [DataMember(Name = "TE13")]
        [Column(Name = "ImportoEffettiAttesaEsitoVB")]
        public decimal ImportoEffettiAttesaEsitoVB
        {
            get
            {
                return this.mImportoEffettiAttesaEsitoVB;
            }
            set
            {
                // Each VB amount is compared on its own, so changing one raises notifications for
                // that property only, never for its matching count.
                if (this.mImportoEffettiAttesaEsitoVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoEffettiAttesaEsitoVB");
                    this.mImportoEffettiAttesaEsitoVB = value;
                    RaiseNotifyPropertyChanged("ImportoEffettiAttesaEsitoVB");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "ImportoEffettiPagatiVB".
        /// </summary>
        [DataMember(Name = "TE14")]
        [Column(Name = "ImportoEffettiPagatiVB")]
        public decimal ImportoEffettiPagatiVB
        {
            get
            {
                return this.mImportoEffettiPagatiVB;
            }
            set
            {
                if (this.mImportoEffettiPagatiVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoEffettiPagatiVB");
                    this.mImportoEffettiPagatiVB = value;
                    RaiseNotifyPropertyChanged("ImportoEffettiPagatiVB");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "ImportoEffettiInsolutiVB".
        /// </summary>
        [DataMember(Name = "TE15")]
        [Column(Name = "ImportoEffettiInsolutiVB")]
        public decimal ImportoEffettiInsolutiVB
        {
            get
            {
                return this.mImportoEffettiInsolutiVB;
            }
            set
            {
                if (this.mImportoEffettiInsolutiVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoEffettiInsolutiVB");
                    this.mImportoEffettiInsolutiVB = value;
                    RaiseNotifyPropertyChanged("ImportoEffettiInsolutiVB");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "ImportoEffettiRichiamatiVB".
        /// </summary>
        [DataMember(Name = "TE16")]
        [Column(Name = "ImportoEffettiRichiamatiVB")]
        public decimal ImportoEffettiRichiamatiVB
        {
            get
            {
                return this.mImportoEffettiRichiamatiVB;
            }
            set
            {
                if (this.mImportoEffettiRichiamatiVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoEffettiRichiamatiVB");
                    this.mImportoEffettiRichiamatiVB = value;
                    RaiseNotifyPropertyChanged("ImportoEffettiRichiamatiVB");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "DataPresentazione".
        /// </summary>
        [DataMember(Name = "TE17")]
        [Column(Name = "DataPresentazione")]
        public DateTime DataPresentazione
        {
            get
            {
                return this.mDataPresentazione;
            }
            set
            {
                // An unset DataPresentazione stays at DateTime.MinValue. Assigning MinValue to a
                // fresh row therefore raises nothing, because it equals the default.
                if (this.mDataPresentazione != value)
                {
                    RaiseNotifyPropertyChanging("DataPresentazione");
                    this.mDataPresentazione = value;
                    RaiseNotifyPropertyChanged("DataPresentazione");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "TipoPresentazione".
        /// </summary>
        [DataMember(Name = "TE18")]
        [Column(Name = "TipoPresentazione")]
        public int TipoPresentazione
        {
            get
            {
                return this.mTipoPresentazione;
            }
            set
            {
                // TipoPresentazione is stored as a raw int, not as an enum, so no defined set of
                // values is enforced.
                if (this.mTipoPresentazione != value)
                {
                    RaiseNotifyPropertyChanging("TipoPresentazione");
                    this.mTipoPresentazione = value;
                    RaiseNotifyPropertyChanged("TipoPresentazione");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "Totale".
        /// </summary>
        [DataMember(Name = "TE19")]
        [Column(Name = "Totale")]
        public decimal Totale
        {
            get
            {
                return this.mTotale;
            }
            set
            {
                // Totale and Importo are separate columns. Setting one never updates the other, so
                // a row can hold two different amounts there.
                if (this.mTotale != value)
                {
                    RaiseNotifyPropertyChanging("Totale");
                    this.mTotale = value;
                    RaiseNotifyPropertyChanged("Totale");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "Banca".
        /// </summary>
        [DataMember(Name = "TE20")]
        [Column(Name = "Banca")]
        public string Banca
        {
            get
            {
                return this.mBanca;
            }
            set
            {
                // Banca follows the same ordinal string comparison: an equal text is not a change,
                // while null versus empty is.
                if (this.mBanca != value)
                {
                    RaiseNotifyPropertyChanging("Banca");
                    this.mBanca = value;
                    RaiseNotifyPropertyChanged("Banca");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta la proprietà "TipoDocumento".
        /// </summary>
        [DataMember(Name = "TE21")]
        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get
            {
                return this.mTipoDocumento;
            }
            set
            {
                // Enum comparison uses the underlying numbers, so assigning the same member again
                // raises no notification.
                if (this.mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    this.mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }
        #endregion
    }
}
