/*
 * Holds the serializable data for a modal that associates a production order with commitment rows.
 * The modal entity carries a flag, two row tables named IC and MPS, and a parameters object.
 * RigaImpegni describes one row of a temporary table, and the output type returns a list of
 * OrdineProduzioneDocumentiLink items with a decimal total. The notifying setters raise a changing
 * event, store the value and then raise a changed event. They do nothing when the new value equals
 * the current one, so listeners hear only real changes.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Produzione
{
    /// <summary>
    /// Modal entity whose members travel through the data contract; each notifying property follows
    /// the same compare, changing, assign, changed sequence.
    /// </summary>
    [DataContract(Namespace = "http://www.entity.example/entity")]
    public class AssociaOrdineProduzioneImpegniEntity : AbstractModalEntity
    {
        /// <summary>
        /// Flag named for forcing the produced input quantity to zero; its meaning is decided by
        /// the code that reads it.
        /// </summary>
        [DataMember]
        public bool ForzaQuantitaProdottaInputAZero
        {
            get
            {
                return mForzaQuantitaProdottaInputAZero;
            }
            set
            {
                // This equality check suppresses both events when the same value is assigned
                // again, so setting true twice raises notifications once.
                if (mForzaQuantitaProdottaInputAZero != value)
                {
                    // The changing event must precede the assignment, so listeners can still read
                    // the old value before it is replaced.
                    RaiseNotifyPropertyChanging("ForzaQuantitaProdottaInputAZero");
                    mForzaQuantitaProdottaInputAZero = value;
                    RaiseNotifyPropertyChanged("ForzaQuantitaProdottaInputAZero");
                }
            }
        }
        private bool mForzaQuantitaProdottaInputAZero;
            
        /// <summary>
        /// Assigning a different table raises notifications, but adding or editing rows inside the
        /// table never passes through this setter.
        /// </summary>
        [DataMember]
        public TempTable RigheImpegniIC
        {
            get
            {
                return mRigheImpegniIC;
            }
            set
            {
                if (mRigheImpegniIC != value)
                {
                    RaiseNotifyPropertyChanging("RigheImpegniIC");
                    mRigheImpegniIC = value;
                    RaiseNotifyPropertyChanged("RigheImpegniIC");
                }
            }
        }
        private TempTable mRigheImpegniIC;

        /// <summary>
        /// Same notification pattern as the IC table, applied to the MPS row set.
        /// </summary>
        [DataMember]
        public TempTable RigheImpegniMPS
        {
            get
            {
                return mRigheImpegniMPS;
            }
            set
            {
                if (mRigheImpegniMPS != value)
                {
                    RaiseNotifyPropertyChanging("RigheImpegniMPS");
                    mRigheImpegniMPS = value;
                    RaiseNotifyPropertyChanged("RigheImpegniMPS");
                }
            }
        }

        private TempTable mRigheImpegniMPS;

        /// <summary>
        /// Plain auto-property: replacing the parameters raises no change notification, unlike the
        /// properties above.
        /// </summary>
        [DataMember]
        public ParametriAssociaOrdineProduzioneImpegni Parametri { get; set; }

        

    }

    /// <summary>
    /// One temporary-table row. Each Column attribute names the column a property binds to, and
    /// several of those names differ from the property names.
    /// </summary>
    [DataContract(Namespace = "http://www.entity.example/entity")]
    public class RigaImpegni : AbstractTempTableItem
    {
        /// <summary>
        /// IdDoc together with IdRiga identify the document and line the row refers to; NrRiga is a
        /// separate line number.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDoc
        {
            get
            {
                return mIdDoc;
            }
            set
            {
                if (mIdDoc != value)
                {
                    RaiseNotifyPropertyChanging("IdDoc");
                    mIdDoc = value;
                    RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }
        private int mIdDoc;

        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get
            {
                return mIdRiga;
            }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }
        private int mIdRiga;

        [DataMember]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get
            {
                return mNumeroDocumento;
            }
            set
            {
                if (mNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }
        private string mNumeroDocumento;

        [DataMember]
        [Column(Name = "DataRegistrazione")]
        public System.DateTime DataRegistrazione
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
        private System.DateTime mDataRegistrazione;

        [DataMember]
        [Column(Name = "NrRiga")]
        public int NrRiga
        {
            get
            {
                return mNrRiga;
            }
            set
            {
                if (mNrRiga != value)
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }
        private int mNrRiga;

        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get
            {
                return mRagioneSociale;
            }
            set
            {
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }
        private string mRagioneSociale;

        /// <summary>
        /// Bound to the column CodUnMis, not to a column named UnitaMisura.
        /// </summary>
        [DataMember]
        [Column(Name = "CodUnMis")]
        public string UnitaMisura
        {
            get
            {
                return mUnitaMisura;
            }
            set
            {
                if (mUnitaMisura != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisura");
                    mUnitaMisura = value;
                    RaiseNotifyPropertyChanged("UnitaMisura");
                }
            }
        }
        private string mUnitaMisura;

        /// <summary>
        /// Bound to the column Qta. QuantitaBase below binds to QtaBase, and each has its own field
        /// and notifications.
        /// </summary>
        [DataMember]
        [Column(Name = "Qta")]
        public decimal Quantita
        {
            get
            {
                return mQuantita;
            }
            set
            {
                if (mQuantita != value)
                {
                    RaiseNotifyPropertyChanging("Quantita");
                    mQuantita = value;
                    RaiseNotifyPropertyChanged("Quantita");
                }
            }
        }
        private decimal mQuantita;

        [DataMember]
        [Column(Name = "QtaBase")]
        public decimal QuantitaBase
        {
            get
            {
                return mQuantitaBase;
            }
            set
            {
                if (mQuantitaBase != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaBase");
                    mQuantitaBase = value;
                    RaiseNotifyPropertyChanged("QuantitaBase");
                }
            }
        }
        private decimal mQuantitaBase;

        /// <summary>
        /// Modificato, LinkManuale and ImpegnoAssegnabile are auto-properties, so changing them
        /// raises no notifications and bound views are not told.
        /// </summary>
        [DataMember]
        [Column(Name = "Modificato")]
        public bool Modificato { get; set; }

        [DataMember]
        [Column(Name = "LinkManuale")]
        public bool LinkManuale { get; set; }

        [DataMember]
        [Column(Name = "ImpegnoAssegnabile")]
        public bool ImpegnoAssegnabile { get; set; }

    }



    /// <summary>
    /// Result returned from the modal: the document links it produced and a decimal total.
    /// </summary>
    public class AssociaOrdineProduzioneImpegniModalOutput
    {
        [DataMember]
        public List<OrdineProduzioneDocumentiLink> listOrdineProduzioneDocumentiLink { get; set; }

        [DataMember]
        public decimal QuantitaImpegniLinkati { get; set; }
    }
}
