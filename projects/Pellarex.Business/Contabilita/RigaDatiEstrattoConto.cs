/*
 * Represents one temporary-table row of a statement, holding the date and amounts (DataOperazione,
 * Entrata, Uscita, Saldo). It also holds Partita, TipologiaPagamento, RagioneSociale and
 * IdAnagrafica; the bank fields BancaDitta, Banca, BancaOriginale and Descrizione; the castelletto
 * and fido amounts; and TipoOperazione, TipoDocumento and the Effetto flag. Every property is
 * serialized and tagged with a Column of the same name, except BancaDitta, which is tagged
 * IdBancaDitta. The setter compares the new value with the field and, only when they differ,
 * raises the changing notification, stores the value and raises the changed notification. No
 * property is computed from another, so Saldo, CastellettoTotale and FidoSuCastelletto hold only
 * what was assigned to them.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Riga di estratto conto.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class RigaDatiEstrattoConto : AbstractTempTableItem
    {
        /// <summary>
        /// Fields start at their type defaults until the row is filled: DateTime.MinValue for the
        /// date, 0 for numbers and null for strings.
        /// </summary>
        private DateTime mDataOperazione;
        private decimal mEntrata;
        private decimal mUscita;
        private decimal mSaldo;
        private string mPartita;
        private string mTipologiaPagamento;
        private string mRagioneSociale;
        private int mBancaDitta;
        private string mBanca;
        private string mBancaOriginale;
        private decimal mCastellettoEffetti;
        private decimal mFido;
        private string mDescrizione;
        private decimal mCastellettoBanca;
        private decimal mCastellettoTotale;
        private decimal mFidoSuCastelletto;
        private string mTipoOperazione;
        private int mTipoDocumento;
        private Int16 mEffetto;
        private int mIdAnagrafica;

        #region public properties

        /// <summary>
        /// Data operazione.
        /// </summary>
        [DataMember()]
        [Column(Name = "DataOperazione")]
        public DateTime DataOperazione
        {
            get
            {
                return this.mDataOperazione;
            }
            set
            {
                // DateTime != compares ticks only, so two dates with the same ticks but a
                // different Kind count as equal and raise no notification.
                if (this.mDataOperazione != value)
                {
                    // Changing is raised while the old date is still stored and Changed after the
                    // new one is in place, so each event shows listeners the value on its side of
                    // the write.
                    this.RaiseNotifyPropertyChanging("DataOperazione");
                    this.mDataOperazione = value;
                    this.RaiseNotifyPropertyChanged("DataOperazione");
                }
            }
        }

        /// <summary>
        /// Importo entrata.
        /// </summary>
        [DataMember()]
        [Column(Name = "Entrata")]
        public decimal Entrata
        {
            get
            {
                return this.mEntrata;
            }
            set
            {
                // Entrata and Uscita are stored as separate decimals; the setter does not reject
                // negative amounts or clear the other side.
                if (this.mEntrata != value)
                {
                    this.RaiseNotifyPropertyChanging("Entrata");
                    this.mEntrata = value;
                    this.RaiseNotifyPropertyChanged("Entrata");
                }
            }
        }

        /// <summary>
        /// Importo uscita.
        /// </summary>
        [DataMember()]
        [Column(Name = "Uscita")]
        public decimal Uscita
        {
            get
            {
                return this.mUscita;
            }
            set
            {
                // Example: a row given Entrata 0 and Uscita 150.00 keeps Saldo at whatever was
                // last assigned to it, because nothing here subtracts the 150.00.
                if (this.mUscita != value)
                {
                    this.RaiseNotifyPropertyChanging("Uscita");
                    this.mUscita = value;
                    this.RaiseNotifyPropertyChanged("Uscita");
                }
            }
        }

        /// <summary>
        /// Saldo.
        /// </summary>
        [DataMember()]
        [Column(Name = "Saldo")]
        public decimal Saldo
        {
            get
            {
                return this.mSaldo;
            }
            set
            {
                // Saldo is stored, not derived: changing Entrata or Uscita leaves it as it was.
                if (this.mSaldo != value)
                {
                    this.RaiseNotifyPropertyChanging("Saldo");
                    this.mSaldo = value;
                    this.RaiseNotifyPropertyChanged("Saldo");
                }
            }
        }

        /// <summary>
        /// Partita.
        /// </summary>
        [DataMember()]
        [Column(Name = "Partita")]
        public string Partita
        {
            get
            {
                return this.mPartita;
            }
            set
            {
                // String comparison is ordinal and case-sensitive, so a Partita that differs only
                // in letter case counts as a change and raises both notifications.
                if (this.mPartita != value)
                {
                    this.RaiseNotifyPropertyChanging("Partita");
                    this.mPartita = value;
                    this.RaiseNotifyPropertyChanged("Partita");
                }
            }
        }

        /// <summary>
        /// Tipologia pagamento.
        /// </summary>
        [DataMember()]
        [Column(Name = "TipologiaPagamento")]
        public string TipologiaPagamento
        {
            get
            {
                return this.mTipologiaPagamento;
            }
            set
            {
                // Kept as free text; nothing here ties it to TipoOperazione or TipoDocumento.
                if (this.mTipologiaPagamento != value)
                {
                    this.RaiseNotifyPropertyChanging("TipologiaPagamento");
                    this.mTipologiaPagamento = value;
                    this.RaiseNotifyPropertyChanged("TipologiaPagamento");
                }
            }
        }

        /// <summary>
        /// Ragione sociale.
        /// </summary>
        [DataMember()]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get
            {
                return this.mRagioneSociale;
            }
            set
            {
                // Carried with IdAnagrafica on the same row; the setter does not check that the
                // two agree.
                if (this.mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        /// <summary>
        /// Banca ditta.
        /// </summary>
        [DataMember()]
        [Column(Name = "IdBancaDitta")]
        public int BancaDitta
        {
            get
            {
                return this.mBancaDitta;
            }
            set
            {
                // The column tagged for this property is IdBancaDitta, the same name RigaDatiBanca
                // uses for its BancaDitta.
                if (this.mBancaDitta != value)
                {
                    this.RaiseNotifyPropertyChanging("BancaDitta");
                    this.mBancaDitta = value;
                    this.RaiseNotifyPropertyChanged("BancaDitta");
                }
            }
        }

        /// <summary>
        /// Banca.
        /// </summary>
        [DataMember()]
        [Column(Name = "Banca")]
        public string Banca
        {
            get
            {
                return this.mBanca;
            }
            set
            {
                // Banca and BancaOriginale are independent strings; changing Banca leaves
                // BancaOriginale untouched, so the two may differ.
                if (this.mBanca != value)
                {
                    this.RaiseNotifyPropertyChanging("Banca");
                    this.mBanca = value;
                    this.RaiseNotifyPropertyChanged("Banca");
                }
            }
        }

        /// <summary>
        /// Banca originale.
        /// </summary>
        [DataMember()]
        [Column(Name = "BancaOriginale")]
        public string BancaOriginale
        {
            get
            {
                return this.mBancaOriginale;
            }
            set
            {
                if (this.mBancaOriginale != value)
                {
                    this.RaiseNotifyPropertyChanging("BancaOriginale");
                    this.mBancaOriginale = value;
                    this.RaiseNotifyPropertyChanged("BancaOriginale");
                }
            }
        }

        /// <summary>
        /// Castelleto effetti.
        /// </summary>
        [DataMember()]
        [Column(Name = "CastellettoEffetti")]
        public decimal CastellettoEffetti
        {
            get
            {
                return this.mCastellettoEffetti;
            }
            set
            {
                // Same column name as in RigaDatiBanca; decimal equality ignores scale, so
                // assigning 100m over 100.00m raises nothing.
                if (this.mCastellettoEffetti != value)
                {
                    this.RaiseNotifyPropertyChanging("CastellettoEffetti");
                    this.mCastellettoEffetti = value;
                    this.RaiseNotifyPropertyChanged("CastellettoEffetti");
                }
            }
        }

        /// <summary>
        /// Fido.
        /// </summary>
        [DataMember()]
        [Column(Name = "Fido")]
        public decimal Fido
        {
            get
            {
                return this.mFido;
            }
            set
            {
                // Stored apart from FidoSuCastelletto; updating one does not update the other.
                if (this.mFido != value)
                {
                    this.RaiseNotifyPropertyChanging("Fido");
                    this.mFido = value;
                    this.RaiseNotifyPropertyChanged("Fido");
                }
            }
        }

        /// <summary>
        /// Descrizione.
        /// </summary>
        [DataMember()]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return this.mDescrizione;
            }
            set
            {
                // Null and an empty string differ under !=, so replacing null with an empty string
                // raises both notifications.
                if (this.mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Castelleto banca.
        /// </summary>
        [DataMember()]
        [Column(Name = "CastellettoBanca")]
        public decimal CastellettoBanca
        {
            get
            {
                return this.mCastellettoBanca;
            }
            set
            {
                // CastellettoBanca, CastellettoEffetti and CastellettoTotale are three separate
                // fields; this class does not sum the total from the other two.
                if (this.mCastellettoBanca != value)
                {
                    this.RaiseNotifyPropertyChanging("CastellettoBanca");
                    this.mCastellettoBanca = value;
                    this.RaiseNotifyPropertyChanged("CastellettoBanca");
                }
            }
        }

        /// <summary>
        /// Castelleto totale.
        /// </summary>
        [DataMember()]
        [Column(Name = "CastellettoTotale")]
        public decimal CastellettoTotale
        {
            get
            {
                return this.mCastellettoTotale;
            }
            set
            {
                // Holds whatever total is assigned; no other setter touches it.
                if (this.mCastellettoTotale != value)
                {
                    this.RaiseNotifyPropertyChanging("CastellettoTotale");
                    this.mCastellettoTotale = value;
                    this.RaiseNotifyPropertyChanged("CastellettoTotale");
                }
            }
        }

        /// <summary>
        /// Fido su castelletto.
        /// </summary>
        [DataMember()]
        [Column(Name = "FidoSuCastelletto")]
        public decimal FidoSuCastelletto
        {
            get
            {
                return this.mFidoSuCastelletto;
            }
            set
            {
                // Likewise stored as given, not computed from Fido and the castelletto amounts.
                if (this.mFidoSuCastelletto != value)
                {
                    this.RaiseNotifyPropertyChanging("FidoSuCastelletto");
                    this.mFidoSuCastelletto = value;
                    this.RaiseNotifyPropertyChanged("FidoSuCastelletto");
                }
            }
        }

        /// <summary>
        /// Tipo operazione.
        /// </summary>
        [DataMember()]
        [Column(Name = "TipoOperazione")]
        public string TipoOperazione
        {
            get
            {
                return this.mTipoOperazione;
            }
            set
            {
                // A string, while TipoDocumento below is an int; neither is checked against a list
                // of allowed values.
                if (this.mTipoOperazione != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoOperazione");
                    this.mTipoOperazione = value;
                    this.RaiseNotifyPropertyChanged("TipoOperazione");
                }
            }
        }

        /// <summary>
        /// Tipo documento.
        /// </summary>
        [DataMember()]
        [Column(Name = "TipoDocumento")]
        public int TipoDocumento
        {
            get
            {
                return this.mTipoDocumento;
            }
            set
            {
                // Defaults to 0 on a new row, so a stored 0 cannot be told apart from an unset
                // value.
                if (this.mTipoDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumento");
                    this.mTipoDocumento = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        /// <summary>
        /// Flag Effetto.
        /// </summary>
        [DataMember()]
        [Column(Name = "Effetto")]
        public Int16 Effetto
        {
            get
            {
                return this.mEffetto;
            }
            set
            {
                // Held as Int16, so it accepts any value from -32768 to 32767, not only 0 and 1.
                if (this.mEffetto != value)
                {
                    // Example: assigning 1 over 1 raises nothing; assigning 2 over 1 raises both
                    // notifications and stores 2.
                    this.RaiseNotifyPropertyChanging("Effetto");
                    this.mEffetto = value;
                    this.RaiseNotifyPropertyChanged("Effetto");
                }
            }
        }

        /// <summary>
        /// Id anagrafica.
        /// </summary>
        [DataMember()]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get
            {
                return this.mIdAnagrafica;
            }
            set
            {
                // Defaults to 0, so assigning 0 to a fresh row raises no notification because the
                // guard sees no change.
                if (this.mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        #endregion
    }
}
