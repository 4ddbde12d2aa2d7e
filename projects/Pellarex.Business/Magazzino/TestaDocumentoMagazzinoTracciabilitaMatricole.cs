/*
 * Extends the shared traceability header with the fields of a warehouse movement: registration
 * number, depot, receipt book, protocol, total and job code. It overrides IdDocumento and
 * DataRegistrazione to bind them to the IdMovMag and DataReg columns under TM contract names, and
 * stores them in its own fields. Every setter follows the base pattern of compare, raise changing,
 * assign, raise changed, so unchanged values produce no notifications.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class TestaDocumentoMagazzinoTracciabilitaMatricole : TestaDocumentoCommonTracciabilitaMatricole
    {
        /// <summary>
        /// The base class's fields with these names are private, so these are separate storage, and
        /// the overrides below use only these.
        /// </summary>
        private int mIdDocumento;
        private int mNumeroRegistrazione;
        private DateTime mDataRegistrazione;
        private string mDeposito;
        private string mBollettario;
        private int mProtocollo;
        private decimal mTotaleDocumento;
        private string mCommessa;

        /// <summary>
        /// Through virtual dispatch, a caller holding a TestaDocumentoCommonTracciabilitaMatricole
        /// reference also reads this field, which is mapped here to IdMovMag.
        /// </summary>
        [DataMember(Name = "TM01")]
        [Column(Name = "IdMovMag")]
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
                    // Raises the base property's name, so listeners see the same name whichever
                    // type they bound to.
                    RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        [DataMember(Name = "TM02")]
        [Column(Name = "NrReg")]
        public int NumeroRegistrazione
        {
            get
            {
                return mNumeroRegistrazione;
            }
            set
            {
                if (mNumeroRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("NumeroRegistrazione");
                    mNumeroRegistrazione = value;
                    RaiseNotifyPropertyChanged("NumeroRegistrazione");
                }
            }
        }

        /// <summary>
        /// Bound to DataReg, whereas the other derived header binds the same property to a column
        /// named DataRegistrazione.
        /// </summary>
        [DataMember(Name = "TM03")]
        [Column(Name = "DataReg")]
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
        /// Deposito exists only on this header; the commercial header has no depot field.
        /// </summary>
        [DataMember(Name = "TM04")]
        [Column(Name = "CodDep")]
        public string Deposito
        {
            get
            {
                return mDeposito;
            }
            set
            {
                if (mDeposito != value)
                {
                    RaiseNotifyPropertyChanging("Deposito");
                    mDeposito = value;
                    RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }

        [DataMember(Name = "TM05")]
        [Column(Name = "CodBollettario")]
        public string Bollettario
        {
            get
            {
                return mBollettario;
            }
            set
            {
                if (mBollettario != value)
                {
                    RaiseNotifyPropertyChanging("Bollettario");
                    mBollettario = value;
                    RaiseNotifyPropertyChanged("Bollettario");
                }
            }
        }

        [DataMember(Name = "TM06")]
        [Column(Name = "Protocollo")]
        public int Protocollo
        {
            get
            {
                return mProtocollo;
            }
            set
            {
                if (mProtocollo != value)
                {
                    RaiseNotifyPropertyChanging("Protocollo");
                    mProtocollo = value;
                    RaiseNotifyPropertyChanged("Protocollo");
                }
            }
        }

        /// <summary>
        /// Decimal != compares values regardless of scale, so assigning 10.00 over 10.0 raises no
        /// events and the stored value keeps the scale of 10.0.
        /// </summary>
        [DataMember(Name = "TM07")]
        [Column(Name = "Totale")]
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
        /// Mapped to CodCommessa, the same column the commercial header uses for its Commessa.
        /// </summary>
        [DataMember(Name = "TM08")]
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
