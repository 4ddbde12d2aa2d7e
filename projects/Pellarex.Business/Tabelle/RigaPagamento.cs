/*
 * Holds one instalment row of a payment-terms record: which instalment it is, its day offset,
 * end-of-month flag, payment type and percentage. CondizioniPagamentoEntity.RicalcolaRate fills
 * every field when it rebuilds the rows. Its OnIsValid reads IdTipologiaPagamento and
 * PercentualeRata to check the set. Each setter raises the changing and changed notifications only
 * when the value differs.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Tabelle
{
    /// <summary>
    /// Sealed and based on AbstractUpdatableEntity rather than the card base used by the parent
    /// record; instances live in the parent's RighePagamento collection.
    /// </summary>
    [DataContract(Namespace = "http://www.entity-vendor.example/entity")]
    public sealed class RigaPagamento : AbstractUpdatableEntity
    {
        #region Member Fields



        /// <summary>
        /// RicalcolaRate sets this to the parent's Pagamento code; like NumeroRata and Descrizione,
        /// it carries IgnorePropertyInXML.
        /// </summary>
        private string mPagamento;
        /// <summary>
        /// RicalcolaRate gives every row the same FineMese value.
        /// </summary>
        private bool mFineMese;
        /// <summary>
        /// The offset is cumulative, not per interval: with 30 days between rates, the rows hold
        /// 30, 60 and 90. The type is short, so the total must stay within 32767.
        /// </summary>
        private short mGiorniRata;
        /// <summary>
        /// A zero value fails the parent's row validation, which asks for a payment type on that
        /// row.
        /// </summary>
        private short mIdTipologiaPagamento;
        /// <summary>
        /// The position starts at 1: RicalcolaRate numbers the rows from 1 to NumeroRate.
        /// </summary>
        private short mNumeroRata;
        /// <summary>
        /// The value is zero on every row when the parent uses constant rates; otherwise the rows
        /// must sum to exactly 100. RicalcolaRate writes whole numbers, such as 33, 33 and 34.
        /// </summary>
        private decimal mPercentualeRata;
        /// <summary>
        /// RicalcolaRate copies the payment-type description passed to it into this field.
        /// </summary>
        private string mDescrizione;
        #endregion

        #region Member Properties
        /// <summary>
        /// Rappresenta il &lt;Campo&gt;Codice Pagamento</B> relativo 
        /// alla &lt;Tabella&gt;Condizioni di Pagamento</b>
        /// </summary>
        [DataMember]
        [Column(Name = "CodPagamento")]
        [IgnorePropertyInXML]
        public string Pagamento
        {
            get
            {
                return mPagamento;
            }
            set
            {
                if (mPagamento != value)
                {
                    RaiseNotifyPropertyChanging("Pagamento");
                    mPagamento = value;
                    RaiseNotifyPropertyChanged("Pagamento");
                }
            }

        }

        /// <summary>
        /// Rappresenta il &lt;Campo&gt;Fine Mese</B> relativo 
        /// alla &lt;Tabella&gt;Condizioni di Pagamento</b>
        /// </summary>
        [DataMember]
        [Column(Name = "FineMese")]
        public bool FineMese
        {
            get
            {
                return mFineMese;
            }
            set
            {
                if (mFineMese != value)
                {
                    RaiseNotifyPropertyChanging("FineMese");
                    mFineMese = value;
                    RaiseNotifyPropertyChanged("FineMese");
                }
            }

        }

        /// <summary>
        /// Rappresenta il &lt;Campo&gt;Giorni sulla Rata</B> relativo 
        /// alla &lt;Tabella&gt;Condizioni di Pagamento</b>
        /// </summary>
        [DataMember]
        [Column(Name = "GgRata")]
        public short GiorniRata
        {
            get
            {
                return mGiorniRata;
            }
            set
            {
                if (mGiorniRata != value)
                {
                    RaiseNotifyPropertyChanging("GiorniRata");
                    mGiorniRata = value;
                    RaiseNotifyPropertyChanged("GiorniRata");
                }
            }

        }

        /// <summary>
        /// Rappresenta il &lt;Campo&gt;Id Tipologia Pagamento</B> relativo 
        /// alla &lt;Tabella&gt;Condizioni di Pagamento</b>
        /// </summary>
        [DataMember]
        [Column(Name = "IdTipologiaPagamento")]
        public short IdTipologiaPagamento
        {
            get
            {
                return mIdTipologiaPagamento;
            }
            set
            {
                if (mIdTipologiaPagamento != value)
                {
                    RaiseNotifyPropertyChanging("IdTipologiaPagamento");
                    mIdTipologiaPagamento = value;
                    RaiseNotifyPropertyChanged("IdTipologiaPagamento");
                }
            }

        }

        /// <summary>
        /// Rappresenta il &lt;Campo&gt;Numero Rata</B> relativo 
        /// alla &lt;Tabella&gt;Condizioni di Pagamento</b>
        /// </summary>
        [DataMember]
        [Column(Name = "NrRata")]
        [IgnorePropertyInXML]
        public short NumeroRata
        {
            get
            {
                return mNumeroRata;
            }
            set
            {
                if (mNumeroRata != value)
                {
                    RaiseNotifyPropertyChanging("NumeroRata");
                    mNumeroRata = value;
                    RaiseNotifyPropertyChanged("NumeroRata");
                }
            }

        }

        /// <summary>
        /// Rappresenta il &lt;Campo&gt;Percentuale Rata</B> relativo 
        /// alla &lt;Tabella&gt;Condizioni di Pagamento</b>
        /// </summary>
        [DataMember]
        [Column(Name = "PercRata")]
        public decimal PercentualeRata
        {
            get
            {
                return mPercentualeRata;
            }
            set
            {
                // Decimal equality is numeric, so 33 and 33.00 compare equal and switching between
                // them raises nothing.
                if (mPercentualeRata != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeRata");
                    mPercentualeRata = value;
                    RaiseNotifyPropertyChanged("PercentualeRata");
                }
            }

        }

        /// <summary>
        /// Rappresenta il &lt;Campo&gt;Descrizione</B> relativo 
        /// alla &lt;Tabella&gt;Tipologia Pagamento</b>
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        [IgnorePropertyInXML]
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
        #endregion
    }
}
