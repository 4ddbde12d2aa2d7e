/*
 * Represents one payment batch in progress on the supplier dashboard as a temporary table item.
 * Its eleven properties map to columns and serialize under the short names TP01 to TP11. Every
 * setter compares the new value with the stored one and, only on a difference, raises changing,
 * assigns and raises changed. Dates are non-nullable DateTime values, so an unset date reads as
 * DateTime.MinValue.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.CRM
{
    /// <summary>
    /// Entity dei pagamenti in corso da visualizzare nei cruscotti del CRM.
    /// </summary>
    /// <seealso cref="Pellarex.EstroAF.AbstractTempTableItem" />
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class TestaPagamentiInCorsoCruscottoFornitore : AbstractTempTableItem
    {
        #region MEMBRI
        /// <summary>
        /// Backing fields keep their type defaults until set: 0 for numbers, null for strings and
        /// DateTime.MinValue for dates.
        /// </summary>
        int mIdDocumento;
        string mDivisa;
        string mNumeroDistinta;
        DateTime mDataDistinta;
        int mStatoDistinta;
        string mRiferimento;
        DateTime mDataPresentazione;
        decimal mTotale;
        DateTime mDataValutaBeneficiario;
        DateTime mDataValutaAzienda;
        string mBanca;
        #endregion

        #region COSTRUTTORI
        #endregion

        #region PROPRIETÀ
        /// <summary>
        /// Identificativo del documento.
        /// </summary>
        [DataMember(Name = "TP01")]
        [Column(Name = "IdDistinta")]
        public int IdDocumento
        {
            // The property is named IdDocumento, the wire name is TP01 and the column is
            // IdDistinta, so serialized data must use TP01 and queries must use IdDistinta.
            get
            {
                return mIdDocumento;
            }
            set
            {
                // Int comparison is by value, so assigning the same id again raises no
                // notification.
                if (mIdDocumento != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }
        /// <summary>
        /// Codice della divisa.
        /// </summary>
        [DataMember(Name = "TP02")]
        [Column(Name = "CodDivisa")]
        public string Divisa
        {
            // Read from the CodDivisa column and serialized as TP02.
            get
            {
                return mDivisa;
            }
            set
            {
                // String != compares contents, so an equal code held in a different string
                // instance still raises nothing.
                if (mDivisa != value)
                {
                    RaiseNotifyPropertyChanging("Divisa");
                    mDivisa = value;
                    RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }
        /// <summary>
        /// Numero della distinta di pagamento.
        /// </summary>
        [DataMember(Name = "TP03")]
        [Column(Name = "NumeroDistinta")]
        public string NumeroDistinta
        {
            // Serialized as TP03 and compared by string equality, so "007" and "7" count as
            // different numbers and assigning one over the other notifies.
            get
            {
                return mNumeroDistinta;
            }
            set
            {
                if (mNumeroDistinta != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDistinta");
                    mNumeroDistinta = value;
                    RaiseNotifyPropertyChanged("NumeroDistinta");
                }
            }
        }
        /// <summary>
        /// Data della distinta di pagamento.
        /// </summary>
        [DataMember(Name = "TP04")]
        [Column(Name = "DataDistinta")]
        public DateTime DataDistinta
        {
            // DateTime equality compares ticks only, so assigning the same instant with a
            // different Kind counts as unchanged and raises nothing.
            get
            {
                return mDataDistinta;
            }
            set
            {
                if (mDataDistinta != value)
                {
                    RaiseNotifyPropertyChanging("DataDistinta");
                    mDataDistinta = value;
                    RaiseNotifyPropertyChanged("DataDistinta");
                }
            }
        }
        /// <summary>
        /// Stato della distinta di pagamento.
        /// </summary>
        [DataMember(Name = "TP05")]
        [Column(Name = "StatoDistinta")]
        public int StatoDistinta
        {
            // Serialized as TP05; the code attaches no meaning or range to the number.
            get
            {
                return mStatoDistinta;
            }
            set
            {
                if (mStatoDistinta != value)
                {
                    RaiseNotifyPropertyChanging("StatoDistinta");
                    mStatoDistinta = value;
                    RaiseNotifyPropertyChanged("StatoDistinta");
                }
            }
        }
        /// <summary>
        /// Riferimento della distinta di pagamento.
        /// </summary>
        [DataMember(Name = "TP06")]
        [Column(Name = "Riferimento")]
        public string Riferimento
        {
            get
            {
                return mRiferimento;
            }
            set
            {
                // Null and the empty string compare unequal, so switching between them raises both
                // notifications.
                if (mRiferimento != value)
                {
                    RaiseNotifyPropertyChanging("Riferimento");
                    mRiferimento = value;
                    RaiseNotifyPropertyChanged("Riferimento");
                }
            }
        }
        /// <summary>
        /// Data di presentazione della distinta di pagamento.
        /// </summary>
        [DataMember(Name = "TP07")]
        [Column(Name = "DataPresentazione")]
        public DateTime DataPresentazione
        {
            // Serialized as TP07; it stays DateTime.MinValue if never set, since the type cannot
            // hold null.
            get
            {
                return mDataPresentazione;
            }
            set
            {
                if (mDataPresentazione != value)
                {
                    RaiseNotifyPropertyChanging("DataPresentazione");
                    mDataPresentazione = value;
                    RaiseNotifyPropertyChanged("DataPresentazione");
                }
            }
        }
        /// <summary>
        /// Importo totale della distinta di pagamento.
        /// </summary>
        [DataMember(Name = "TP08")]
        [Column(Name = "Totale")]
        public decimal Totale
        {
            // Decimal equality ignores trailing zeros, so changing 10.0m to 10.00m raises nothing
            // and the stored value keeps its old scale.
            get
            {
                return mTotale;
            }
            set
            {
                if (mTotale != value)
                {
                    RaiseNotifyPropertyChanging("Totale");
                    mTotale = value;
                    RaiseNotifyPropertyChanged("Totale");
                }
            }
        }
        /// <summary>
        /// Data di valuta beneficiario.
        /// </summary>
        [DataMember(Name = "TP09")]
        [Column(Name = "DataValutaBeneficiario")]
        public DateTime DataValutaBeneficiario
        {
            // Serialized as TP09; the code checks no order between this date and DataValutaAzienda
            // or any other date.
            get
            {
                return mDataValutaBeneficiario;
            }
            set
            {
                if (mDataValutaBeneficiario != value)
                {
                    RaiseNotifyPropertyChanging("DataValutaBeneficiario");
                    mDataValutaBeneficiario = value;
                    RaiseNotifyPropertyChanged("DataValutaBeneficiario");
                }
            }
        }
        /// <summary>
        /// Data di valuta azienda.
        /// </summary>
        [DataMember(Name = "TP10")]
        [Column(Name = "DataValutaAzienda")]
        public DateTime DataValutaAzienda
        {
            // Serialized as TP10 and, like the other dates, stays DateTime.MinValue when unset.
            get
            {
                return mDataValutaAzienda;
            }
            set
            {
                if (mDataValutaAzienda != value)
                {
                    RaiseNotifyPropertyChanging("DataValutaAzienda");
                    mDataValutaAzienda = value;
                    RaiseNotifyPropertyChanged("DataValutaAzienda");
                }
            }
        }
        /// <summary>
        /// Banca della distinta di pagamento.
        /// </summary>
        [DataMember(Name = "TP11")]
        [Column(Name = "Banca")]
        public string Banca
        {
            // Serialized as TP11. Data member names must be unique within the contract, so a new
            // property needs a name other than TP01 to TP11.
            get
            {
                return mBanca;
            }
            set
            {
                if (mBanca != value)
                {
                    RaiseNotifyPropertyChanging("Banca");
                    mBanca = value;
                    RaiseNotifyPropertyChanged("Banca");
                }
            }
        }
        #endregion

        #region METODI PUBBLICI
        #endregion

        #region METODI PRIVATI
        #endregion

        #region EVENTI

        #endregion
    }
}
