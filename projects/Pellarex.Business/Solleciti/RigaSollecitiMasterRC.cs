/*
 * Holds one row of a temporary table of reminder summaries per account: a Relation string,
 * IdAnagrafica, RagioneSociale, DivisaApertura, the overdue amount and its VB counterpart,
 * Escluse, TotaleSollecitato and a Sollecitato flag. Each property pairs a DataMember mark with a
 * Column mapping to a same-named column. Its setter uses the same compare, notify-changing, store,
 * notify-changed sequence as the other row types in this namespace. Relation, IdAnagrafica and
 * Sollecitato appear under identical column names in RigaSollecitiSlave.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Solleciti {
    /// <summary>
    /// Derives from AbstractTempTableItem, which supplies the RaiseNotifyPropertyChanging and
    /// RaiseNotifyPropertyChanged helpers that every setter calls.
    /// </summary>
    [DataContract (Namespace="http://www.vendor.example/entity")]
    public class RigaSollecitiMasterRC : AbstractTempTableItem {
        #region Properties
        /// <summary>
        /// Relation is a plain string stored as given; nothing here parses or checks it, and null
        /// is accepted like any other value.
        /// </summary>
        private String mRelation;
        [DataMember]
        [Column(Name="Relation")]
        public String Relation {
            get { return this.mRelation; }
            set { 
                if (this.mRelation != value) {
                    // The name passed to both notices must match the property name exactly; a
                    // misspelt name would still compile but would report a change to a property
                    // that does not exist.
                    this.RaiseNotifyPropertyChanging("Relation");
                    this.mRelation = value;
                    this.RaiseNotifyPropertyChanged("Relation");
                }
            }
        }

        private Int32 mIdAnagrafica;
        [DataMember]
        [Column(Name="IdAnagrafica")]
        public Int32 IdAnagrafica {
            get { return this.mIdAnagrafica; }
            set { 
                if (this.mIdAnagrafica != value) {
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

        /// <summary>
        /// Escluse has no link in this class to ImportoScaduto or TotaleSollecitato; any total or
        /// difference among them has to be computed by whoever fills the row.
        /// </summary>
        private Decimal mEscluse;
        [DataMember]
        [Column(Name="Escluse")]
        public Decimal Escluse {
            get { return this.mEscluse; }
            set { 
                if (this.mEscluse != value) {
                    this.RaiseNotifyPropertyChanging("Escluse");
                    this.mEscluse = value;
                    this.RaiseNotifyPropertyChanged("Escluse");
                }
            }
        }

        /// <summary>
        /// Unlike RigaSollecitiImpostazioniSalvataggio, which carries both a total and a VB total,
        /// this type has only TotaleSollecitato.
        /// </summary>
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

        private Boolean mSollecitato;
        [DataMember]
        [Column(Name="Sollecitato")]
        public Boolean Sollecitato {
            get { return this.mSollecitato; }
            set { 
                // With false as the default, assigning false to a new row raises nothing; the
                // first assignment of true raises both notices.
                if (this.mSollecitato != value) {
                    this.RaiseNotifyPropertyChanging("Sollecitato");
                    this.mSollecitato = value;
                    this.RaiseNotifyPropertyChanged("Sollecitato");
                }
            }
        }
        #endregion
    }
}
