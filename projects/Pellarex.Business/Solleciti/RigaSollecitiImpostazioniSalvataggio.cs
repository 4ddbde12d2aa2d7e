/*
 * Holds one row of a temporary table of per-account reminder settings: IdAnagrafica,
 * RagioneSociale, DivisaApertura, the overdue and reminded amounts each with a VB counterpart, the
 * reminder text, TipoSollecito and a flag for edited text. Every field is exposed through a
 * property that carries both a DataMember mark and a Column mapping to a column of the same name.
 * Each setter follows one sequence: it compares the new value with the stored one, and only when
 * they differ raises the changing notice, stores the value, then raises the changed notice. The
 * notices use helpers inherited from AbstractTempTableItem.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Solleciti {
    /// <summary>
    /// Only members marked DataMember take part in data-contract serialization. Because the marks
    /// sit on the properties, DataContractSerializer reads and writes through the getters and
    /// setters, so the equality guards and notices also run when an instance is deserialized.
    /// </summary>
    [DataContract (Namespace="http://www.vendor.example/entity")]
    public class RigaSollecitiImpostazioniSalvataggio : AbstractTempTableItem {
        #region Properties
        /// <summary>
        /// Backing field, 0 until assigned; assigning 0 to a fresh instance raises no notices
        /// because the guard sees no change.
        /// </summary>
        private Int32 mIdAnagrafica;
        [DataMember]
        [Column(Name="IdAnagrafica")]
        public Int32 IdAnagrafica {
            get { return this.mIdAnagrafica; }
            set { 
                if (this.mIdAnagrafica != value) {
                    // The changing notice goes out before the field is written, so a handler
                    // reading IdAnagrafica at that moment still sees the old value; the changed
                    // notice after the write sees the new one.
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        private String mRagioneSociale;
        [DataMember]
        [Column(Name="RagioneSociale")]
        public String RagioneSociale {
            get { return this.mRagioneSociale; }
            set { 
                // String != compares contents, not references, so assigning an equal copy raises
                // nothing; null and an empty string count as different, so switching between them
                // raises both notices.
                if (this.mRagioneSociale != value) {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        private String mDivisaApertura;
        [DataMember]
        [Column(Name="DivisaApertura")]
        public String DivisaApertura {
            get { return this.mDivisaApertura; }
            set { 
                if (this.mDivisaApertura != value) {
                    this.RaiseNotifyPropertyChanging("DivisaApertura");
                    this.mDivisaApertura = value;
                    this.RaiseNotifyPropertyChanged("DivisaApertura");
                }
            }
        }

        private Decimal mImportoScaduto;
        [DataMember]
        [Column(Name="ImportoScaduto")]
        public Decimal ImportoScaduto {
            get { return this.mImportoScaduto; }
            set { 
                // Decimal equality ignores scale: with 1.0 stored, assigning 1.00 compares equal,
                // so the field keeps 1.0 with its single decimal place and no notice fires.
                if (this.mImportoScaduto != value) {
                    this.RaiseNotifyPropertyChanging("ImportoScaduto");
                    this.mImportoScaduto = value;
                    this.RaiseNotifyPropertyChanged("ImportoScaduto");
                }
            }
        }

        private Decimal mImportoScadutoVB;
        [DataMember]
        [Column(Name="ImportoScadutoVB")]
        public Decimal ImportoScadutoVB {
            get { return this.mImportoScadutoVB; }
            set { 
                if (this.mImportoScadutoVB != value) {
                    this.RaiseNotifyPropertyChanging("ImportoScadutoVB");
                    this.mImportoScadutoVB = value;
                    this.RaiseNotifyPropertyChanged("ImportoScadutoVB");
                }
            }
        }

        private Decimal mTotaleSollecitato;
        [DataMember]
        [Column(Name="TotaleSollecitato")]
        public Decimal TotaleSollecitato {
            get { return this.mTotaleSollecitato; }
            set { 
                if (this.mTotaleSollecitato != value) {
                    this.RaiseNotifyPropertyChanging("TotaleSollecitato");
                    this.mTotaleSollecitato = value;
                    this.RaiseNotifyPropertyChanged("TotaleSollecitato");
                }
            }
        }

        private Decimal mTotaleSollecitatoVB;
        [DataMember]
        [Column(Name="TotaleSollecitatoVB")]
        public Decimal TotaleSollecitatoVB {
            get { return this.mTotaleSollecitatoVB; }
            set { 
                if (this.mTotaleSollecitatoVB != value) {
                    this.RaiseNotifyPropertyChanging("TotaleSollecitatoVB");
                    this.mTotaleSollecitatoVB = value;
                    this.RaiseNotifyPropertyChanged("TotaleSollecitatoVB");
                }
            }
        }

        private String mTestoSollecito;
        [DataMember]
        [Column(Name="TestoSollecito")]
        public String TestoSollecito {
            get { return this.mTestoSollecito; }
            set { 
                if (this.mTestoSollecito != value) {
                    this.RaiseNotifyPropertyChanging("TestoSollecito");
                    this.mTestoSollecito = value;
                    this.RaiseNotifyPropertyChanged("TestoSollecito");
                }
            }
        }

        /// <summary>
        /// Int16, so values run from -32768 to 32767. RigaSollecitiSlave declares its TipoSollecito
        /// as Int32, so copying from that type into this one needs an explicit cast.
        /// </summary>
        private Int16 mTipoSollecito;
        [DataMember]
        [Column(Name="TipoSollecito")]
        public Int16 TipoSollecito {
            get { return this.mTipoSollecito; }
            set { 
                if (this.mTipoSollecito != value) {
                    this.RaiseNotifyPropertyChanging("TipoSollecito");
                    this.mTipoSollecito = value;
                    this.RaiseNotifyPropertyChanged("TipoSollecito");
                }
            }
        }

        private Boolean mTestoModificato;
        [DataMember]
        [Column(Name="TestoModificato")]
        public Boolean TestoModificato {
            get { return this.mTestoModificato; }
            set { 
                if (this.mTestoModificato != value) {
                    this.RaiseNotifyPropertyChanging("TestoModificato");
                    this.mTestoModificato = value;
                    this.RaiseNotifyPropertyChanged("TestoModificato");
                }
            }
        }
        #endregion
    }
}
