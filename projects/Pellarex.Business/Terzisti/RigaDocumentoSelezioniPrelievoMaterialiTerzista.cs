/*
 * Describes one selectable origin row for the subcontractor withdrawal, adding subcontractor
 * quantities, the raw-material send date, the subcontractor deposit, job and sub-job codes, and a
 * verification flag to RigaDocumentoOrigine. Each stored property maps to a column through its
 * Column name, which can differ from the property name. QtaUtilizzataTerzistaDaVerificare is
 * computed from three values and has no field of its own. Within this class, only the
 * RigaVerificata setter announces a change to it.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Terzisti
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public partial class RigaDocumentoSelezioniPrelievoMaterialiTerzista : RigaDocumentoOrigine
    {
        /// <summary>
        /// Column names such as QtaDisponibileTerzista differ from the property names, so renaming
        /// a property is safe for the mapping but renaming the Column value is not.
        /// </summary>
        private decimal mQuantitaDisponibileTerzista;
        [DataMember]
        [Column(Name = "QtaDisponibileTerzista")]
        public decimal QuantitaDisponibileTerzista
        {
            get { return mQuantitaDisponibileTerzista; }
            set
            {
                if (mQuantitaDisponibileTerzista != value)
                {
                    RaiseNotifyPropertyChanging(Fields.QuantitaDisponibileTerzista);
                    mQuantitaDisponibileTerzista = value;
                    RaiseNotifyPropertyChanged(Fields.QuantitaDisponibileTerzista);
                }
            }
        }

        private decimal mQuantitaEvadibileTerzista;
        [DataMember]
        [Column(Name = "QtaEvadibileTerzista")]
        public decimal QuantitaEvadibileTerzista
        {
            get { return mQuantitaEvadibileTerzista; }
            set
            {
                if (mQuantitaEvadibileTerzista != value)
                {
                    RaiseNotifyPropertyChanging(Fields.QuantitaEvadibileTerzista);
                    mQuantitaEvadibileTerzista = value;
                    RaiseNotifyPropertyChanged(Fields.QuantitaEvadibileTerzista);
                }
            }
        }

        private DateTime mDataInvioMateriePrime;
        [DataMember]
        [Column(Name = "DataInvioMateriePrime")]
        public DateTime DataInvioMateriePrime
        {
            get { return mDataInvioMateriePrime; }
            set
            {
                if (mDataInvioMateriePrime != value)
                {
                    RaiseNotifyPropertyChanging(Fields.DataInvioMateriePrime);
                    mDataInvioMateriePrime = value;
                    RaiseNotifyPropertyChanged(Fields.DataInvioMateriePrime);
                }
            }
        }

        private string mDepositoTerzista;
        [DataMember]
        [Column(Name = "DepositoTerzista")]
        public string DepositoTerzista
        {
            get { return mDepositoTerzista; }
            set
            {
                if (mDepositoTerzista != value)
                {
                    RaiseNotifyPropertyChanging(Fields.DepositoTerzista);
                    mDepositoTerzista = value;
                    RaiseNotifyPropertyChanged(Fields.DepositoTerzista);
                }
            }
        }

        /// <summary>
        /// Commessa and Sottocommessa map to the CodCommessa and CodSottocommessa columns and are
        /// stored as plain strings with no validation.
        /// </summary>
        private string mCommessa;
        [DataMember]
        [Column(Name = "CodCommessa")]
        public string Commessa
        {
            get { return mCommessa; }
            set
            {
                if (mCommessa != value)
                {
                    RaiseNotifyPropertyChanging(Fields.Commessa);
                    mCommessa = value;
                    RaiseNotifyPropertyChanged(Fields.Commessa);
                }
            }
        }

        private string mSottocommessa;
        [DataMember]
        [Column(Name = "CodSottocommessa")]
        public string Sottocommessa
        {
            get { return mSottocommessa; }
            set
            {
                if (mSottocommessa != value)
                {
                    RaiseNotifyPropertyChanging(Fields.Sottocommessa);
                    mSottocommessa = value;
                    RaiseNotifyPropertyChanged(Fields.Sottocommessa);
                }
            }
        }

        private bool mRigaVerificata;
        [DataMember]
        [Column(Name = "RigaVerificata")]
        public bool RigaVerificata
        {
            get { return mRigaVerificata; }
            set
            {
                if (mRigaVerificata != value)
                {
                    RaiseNotifyPropertyChanging(Fields.RigaVerificata);
                    mRigaVerificata = value;
                    RaiseNotifyPropertyChanged(Fields.RigaVerificata);

                    // The computed property depends on RigaVerificata, so its change is raised
                    // here as well. This lets bindings refresh the "to verify" state when a row is
                    // marked verified.
                    RaiseNotifyPropertyChanged(Fields.QtaUtilizzataTerzistaDaVerificare);
                }
            }
        }

        /// <summary>
        /// For example, QuantitaEvadibileTerzista=5 with details or locations managed and the row
        /// not verified gives true. Setting RigaVerificata=true then gives false, and
        /// QuantitaEvadibileTerzista=0 gives false whatever the other two values are.
        /// </summary>
        public bool QtaUtilizzataTerzistaDaVerificare
        {
            get
            {
                // Evaluation short-circuits left to right, so the inherited
                // GestitoDettagliOrUbicazioni is read only when the evadible quantity is positive.
                return this.QuantitaEvadibileTerzista > decimal.Zero && this.GestitoDettagliOrUbicazioni && !this.RigaVerificata;
            }
        }
    }
}
