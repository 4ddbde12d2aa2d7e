/*
 * Extends the shared traceability header with the fields of a commercial document. These are
 * payment terms, reference, Partita, VAT register, currency, taxable, tax and document totals,
 * offer and closing status, and job code. Like the warehouse header, it overrides IdDocumento and
 * DataRegistrazione with its own fields, binding them to the IdDoc and DataRegistrazione columns
 * under TCO contract names. All setters use the compare, changing, assign, changed sequence, so
 * only real changes notify listeners. The three totals are stored as given; nothing here derives
 * one from another.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class TestaDocumentoTracciabilitaMatricole : TestaDocumentoCommonTracciabilitaMatricole
    {
        /// <summary>
        /// Separate storage for the two overridden properties; these overrides do not touch the
        /// base class's private fields of the same names.
        /// </summary>
        private int mIdDocumento;
        private DateTime mDataRegistrazione;
        private string mCondizionePagamento;
        private string mRiferimento;
        private string mPartita;
        private string mSezionale;
        private string mDivisa;
        private decimal mTotaleImponibile;
        private decimal mTotaleImposta;
        private decimal mTotaleDocumento;
        private string mStatoOfferta;
        private int mStatoChiusura;
        private string mCommessa;

        /// <summary>
        /// Maps the base property to IdDoc, and callers holding the base type get this value
        /// through virtual dispatch.
        /// </summary>
        [DataMember(Name = "TCO1")]
        [Column(Name = "IdDoc")]
        public override int IdDocumento
        {
            get
            {
                return mIdDocumento;
            }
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
        /// Unlike the warehouse header's DataReg, this override binds to a column named
        /// DataRegistrazione.
        /// </summary>
        [DataMember(Name = "TCO2")]
        [Column(Name = "DataRegistrazione")]
        public override DateTime DataRegistrazione
        {
            get
            {
                return mDataRegistrazione;
            }
            set
            {
                if (mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        /// <summary>
        /// The property is CondizionePagamento but the column is CodPagamento, so the query must
        /// supply that column name.
        /// </summary>
        [DataMember(Name = "TCO3")]
        [Column(Name = "CodPagamento")]
        public string CondizionePagamento
        {
            get
            {
                return mCondizionePagamento;
            }
            set
            {
                if (mCondizionePagamento != value)
                {
                    RaiseNotifyPropertyChanging("CondizionePagamento");
                    mCondizionePagamento = value;
                    RaiseNotifyPropertyChanged("CondizionePagamento");
                }
            }
        }

        [DataMember(Name = "TCO4")]
        [Column(Name = "Riferimento")]
        public string Riferimento
        {
            get
            {
                return mRiferimento;
            }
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

        [DataMember(Name = "TCO5")]
        [Column(Name = "Partita")]
        public string Partita
        {
            get
            {
                return mPartita;
            }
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
        /// The property Sezionale is bound to the column SezionaleIva, so the query must supply
        /// that column name.
        /// </summary>
        [DataMember(Name = "TCO6")]
        [Column(Name = "SezionaleIva")]
        public string Sezionale
        {
            get
            {
                return mSezionale;
            }
            set
            {
                if (mSezionale != value)
                {
                    RaiseNotifyPropertyChanging("Sezionale");
                    mSezionale = value;
                    RaiseNotifyPropertyChanged("Sezionale");
                }
            }
        }

        [DataMember(Name = "TCO7")]
        [Column(Name = "CodDivisa")]
        public string Divisa
        {
            get
            {
                return mDivisa;
            }
            set
            {
                if (mDivisa != value)
                {
                    RaiseNotifyPropertyChanging("Divisa");
                    mDivisa = value;
                    RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }

        /// <summary>
        /// Decimal comparison ignores scale: 100.0 and 100.00 are equal, so the second assignment
        /// stores nothing and raises no events.
        /// </summary>
        [DataMember(Name = "TCO8")]
        [Column(Name = "TotImponibile")]
        public decimal TotaleImponibile
        {
            get
            {
                return mTotaleImponibile;
            }
            set
            {
                if (mTotaleImponibile != value)
                {
                    RaiseNotifyPropertyChanging("TotaleImponibile");
                    mTotaleImponibile = value;
                    RaiseNotifyPropertyChanged("TotaleImponibile");
                }
            }
        }

        [DataMember(Name = "TCO9")]
        [Column(Name = "TotImposta")]
        public decimal TotaleImposta
        {
            get
            {
                return mTotaleImposta;
            }
            set
            {
                if (mTotaleImposta != value)
                {
                    RaiseNotifyPropertyChanging("TotaleImposta");
                    mTotaleImposta = value;
                    RaiseNotifyPropertyChanged("TotaleImposta");
                }
            }
        }

        /// <summary>
        /// Contract names switch from TCO to TC at the tenth member (TC10 to TC13), and these exact
        /// strings are what serialized data carries.
        /// </summary>
        [DataMember(Name = "TC10")]
        [Column(Name = "TotDocumento")]
        public decimal TotaleDocumento
        {
            get
            {
                return mTotaleDocumento;
            }
            set
            {
                if (mTotaleDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TotaleDocumento");
                    mTotaleDocumento = value;
                    RaiseNotifyPropertyChanged("TotaleDocumento");
                }
            }
        }

        /// <summary>
        /// Stored as a string, while StatoChiusura below is an int; neither setter checks the value
        /// it is given.
        /// </summary>
        [DataMember(Name = "TC11")]
        [Column(Name = "StatoOfferta")]
        public string StatoOfferta
        {
            get
            {
                return mStatoOfferta;
            }
            set
            {
                if (mStatoOfferta != value)
                {
                    RaiseNotifyPropertyChanging("StatoOfferta");
                    mStatoOfferta = value;
                    RaiseNotifyPropertyChanged("StatoOfferta");
                }
            }
        }

        [DataMember(Name = "TC12")]
        [Column(Name = "StatoChiusura")]
        public int StatoChiusura
        {
            get
            {
                return mStatoChiusura;
            }
            set
            {
                // Integer comparison: assigning 0 on a new instance raises nothing, since the
                // field already defaults to 0.
                if (mStatoChiusura != value)
                {
                    RaiseNotifyPropertyChanging("StatoChiusura");
                    mStatoChiusura = value;
                    RaiseNotifyPropertyChanged("StatoChiusura");
                }
            }
        }

        [DataMember(Name = "TC13")]
        [Column(Name = "CodCommessa")]
        public string Commessa
        {
            get
            {
                return mCommessa;
            }
            set
            {
                if (mCommessa != value)
                {
                    RaiseNotifyPropertyChanging("Commessa");
                    mCommessa = value;
                    RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }
    }
}
