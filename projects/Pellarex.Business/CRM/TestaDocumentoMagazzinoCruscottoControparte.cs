/*
 * Holds a document header for the counterparty dashboard. It extends
 * TestaDocumentoCommonCruscottoControparte with registration number, depot, Bollettario, protocol,
 * total and Commessa fields. It overrides IdDocumento and DataRegistrazione, which the base must
 * declare virtual or abstract, giving each its own private field here and the Column names
 * IdMovMag and DataReg. Every setter follows one pattern: skip when equal, otherwise raise the
 * inherited changing notification, write, then raise the changed notification.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class TestaDocumentoMagazzinoCruscottoControparte : TestaDocumentoCommonCruscottoControparte
    {
        /// <summary>
        /// This override keeps its value in its own field rather than in any base field, and maps
        /// it to IdMovMag. Code that reads IdDocumento through a base-typed reference still reaches
        /// this getter, because the call is virtual.
        /// </summary>
        private int mIdDocumento;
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
                    RaiseNotifyPropertyChanging(nameof(IdDocumento));
                    mIdDocumento = value;
                    RaiseNotifyPropertyChanged(nameof(IdDocumento));
                }
            }
        }

        private int mNumeroRegistrazione;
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
                    RaiseNotifyPropertyChanging(nameof(NumeroRegistrazione));
                    mNumeroRegistrazione = value;
                    RaiseNotifyPropertyChanged(nameof(NumeroRegistrazione));
                }
            }
        }

        /// <summary>
        /// Same override pattern as IdDocumento. The Column name DataReg differs from the
        /// DataRegistrazione column used by TestaPNDocumentoCruscottoControparte, so each header
        /// type maps the date to its own column.
        /// </summary>
        private DateTime mDataRegistrazione;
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
                    RaiseNotifyPropertyChanging(nameof(DataRegistrazione));
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged(nameof(DataRegistrazione));
                }
            }
        }

        private string mDeposito;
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
                    RaiseNotifyPropertyChanging(nameof(Deposito));
                    mDeposito = value;
                    RaiseNotifyPropertyChanged(nameof(Deposito));
                }
            }
        }

        private string mBollettario;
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
                    RaiseNotifyPropertyChanging(nameof(Bollettario));
                    mBollettario = value;
                    RaiseNotifyPropertyChanged(nameof(Bollettario));
                }
            }
        }

        /// <summary>
        /// Protocollo, like NumeroRegistrazione, is a plain int with no range or uniqueness check,
        /// and it reads 0 until assigned.
        /// </summary>
        private int mProtocollo;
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
                    RaiseNotifyPropertyChanging(nameof(Protocollo));
                    mProtocollo = value;
                    RaiseNotifyPropertyChanged(nameof(Protocollo));
                }
            }
        }

        /// <summary>
        /// TotaleDocumento is stored as assigned and not summed from any line objects, so it can
        /// differ from the lines' amounts unless the code that fills it keeps them aligned.
        /// </summary>
        private decimal mTotaleDocumento;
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
                    RaiseNotifyPropertyChanging(nameof(TotaleDocumento));
                    mTotaleDocumento = value;
                    RaiseNotifyPropertyChanged(nameof(TotaleDocumento));
                }
            }
        }

        /// <summary>
        /// The Commessa guard compares strings ordinally, so a case-only change still notifies.
        /// </summary>
        private string mCommessa;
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
                    RaiseNotifyPropertyChanging(nameof(Commessa));
                    mCommessa = value;
                    RaiseNotifyPropertyChanged(nameof(Commessa));
                }
            }
        }

    }
}
