/*
 * Represents one fulfilment detail of a document row as an updatable, cloneable entity. It holds
 * the keys of the row and of its movement and fulfilment details, the same keys for a linked
 * document, and paired quantities in the detail's unit and in the base unit. It also holds a
 * closed flag and a serial-number management setting. Each mapped property keeps a private backing
 * field and, only when the incoming value differs, raises a changing notification, writes the
 * field and raises a changed notification, in that order. Two read-only properties derive values
 * from the stored keys, and Clone builds a copy through EntityMapper.Copy.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    /// <summary>
    /// AbstractUpdatableEntity supplies the RaiseNotifyPropertyChanging and
    /// RaiseNotifyPropertyChanged calls that every setter makes. Clone at the end of the class
    /// meets ICloneable.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class RigaDettaglioEvasioneCommon : AbstractUpdatableEntity, ICloneable
    {
        #region Constructors

        /// <summary>
        /// Leaves every field at its default: zero for the ints and decimals and false for Chiusa.
        /// </summary>
        public RigaDettaglioEvasioneCommon()
        {
        }

        #endregion

        #region Proprieties

        /// <summary>
        /// The property name and the column name differ here (IdDocumento against IdDoc); the
        /// Column attribute, not the property name, gives the column.
        /// </summary>
        private int mIdDocumento;
        /// <summary>
        /// IdDocumento
        /// </summary>
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDocumento
        {
            get { return mIdDocumento; }
            set
            {
                // The changing notification comes before the write and the changed one after it,
                // so a listener on the first still sees the old value and a listener on the second
                // sees the new one. Swapping the order would break that.
                if (mIdDocumento != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        private int mIdRiga;
        /// <summary>
        /// IdRiga
        /// </summary>
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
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

        private int mNrDettaglio;
        /// <summary>
        /// NrDettaglio
        /// </summary>
        [DataMember]
        [Column(Name = "NrDettaglio")]
        public int NrDettaglio
        {
            get { return mNrDettaglio; }
            set
            {
                if (mNrDettaglio != value)
                {
                    RaiseNotifyPropertyChanging("NrDettaglio");
                    mNrDettaglio = value;
                    RaiseNotifyPropertyChanged("NrDettaglio");
                }
            }
        }

        /// <summary>
        /// Maps to the abbreviated column NrDettaglioMov.
        /// </summary>
        private int mNrDettaglioMovimentazione;
        /// <summary>
        /// NrDettaglioMovimentazione
        /// </summary>
        [DataMember]
        [Column(Name = "NrDettaglioMov")]
        public int NrDettaglioMovimentazione
        {
            get { return mNrDettaglioMovimentazione; }
            set
            {
                if (mNrDettaglioMovimentazione != value)
                {
                    RaiseNotifyPropertyChanging("NrDettaglioMovimentazione");
                    mNrDettaglioMovimentazione = value;
                    RaiseNotifyPropertyChanged("NrDettaglioMovimentazione");
                }
            }
        }

        /// <summary>
        /// This number also feeds ProgressivoRiga, which returns it as text.
        /// </summary>
        private int mNrDettaglioEvasione;
        /// <summary>
        /// NrDettaglioEvasione
        /// </summary>
        [DataMember]
        [Column(Name = "NrDettaglioEvasione")]
        public int NrDettaglioEvasione
        {
            get { return mNrDettaglioEvasione; }
            set
            {
                if (mNrDettaglioEvasione != value)
                {
                    RaiseNotifyPropertyChanging("NrDettaglioEvasione");
                    mNrDettaglioEvasione = value;
                    RaiseNotifyPropertyChanged("NrDettaglioEvasione");
                }
            }
        }

        /// <summary>
        /// The five Collegato properties below mirror the document, row and detail keys above for
        /// the linked document, and each reads a column whose name ends in Link.
        /// </summary>
        private Enum.TipologiaDocumento mTipoDocumentoCollegato;
        /// <summary>
        /// TipoDocumentoLink - 
        /// </summary>
        [DataMember]
        [Column(Name = "TipoDocumentoLink")]
        public Enum.TipologiaDocumento TipoDocumentoCollegato
        {
            get { return mTipoDocumentoCollegato; }
            set
            {
                // An enum compares by its underlying value, so assigning the value already held
                // raises nothing.
                if (mTipoDocumentoCollegato != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumentoCollegato");
                    mTipoDocumentoCollegato = value;
                    RaiseNotifyPropertyChanged("TipoDocumentoCollegato");
                }
            }
        }

        private int mIdDocumentoCollegato;
        /// <summary>
        /// IdDocumentoLink - 
        /// </summary>
        [DataMember]
        [Column(Name = "IdDocumentoLink")]
        public int IdDocumentoCollegato
        {
            get { return mIdDocumentoCollegato; }
            set
            {
                if (mIdDocumentoCollegato != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumentoCollegato");
                    mIdDocumentoCollegato = value;
                    RaiseNotifyPropertyChanged("IdDocumentoCollegato");
                }
            }
        }

        private int mIdRigaDocumentoCollegato;
        /// <summary>
        /// IdRigaLink - 
        /// </summary>
        [DataMember]
        [Column(Name = "IdRigaLink")]
        public int IdRigaDocumentoCollegato
        {
            get { return mIdRigaDocumentoCollegato; }
            set
            {
                if (mIdRigaDocumentoCollegato != value)
                {
                    RaiseNotifyPropertyChanging("IdRigaDocumentoCollegato");
                    mIdRigaDocumentoCollegato = value;
                    RaiseNotifyPropertyChanged("IdRigaDocumentoCollegato");
                }
            }
        }

        private int mNrDettaglioDocumentoCollegato;
        /// <summary>
        /// NrDettaglioLink - 
        /// </summary>
        [DataMember]
        [Column(Name = "NrDettaglioLink")]
        public int NrDettaglioDocumentoCollegato
        {
            get { return mNrDettaglioDocumentoCollegato; }
            set
            {
                if (mNrDettaglioDocumentoCollegato != value)
                {
                    RaiseNotifyPropertyChanging("NrDettaglioDocumentoCollegato");
                    mNrDettaglioDocumentoCollegato = value;
                    RaiseNotifyPropertyChanged("NrDettaglioDocumentoCollegato");
                }
            }
        }

        private int mNrDettaglioMovimentazioneDocumentoCollegato;
        /// <summary>
        /// NrDettaglioMovLink - 
        /// </summary>
        [DataMember]
        [Column(Name = "NrDettaglioMovLink")]
        public int NrDettaglioMovimentazioneDocumentoCollegato
        {
            get { return mNrDettaglioMovimentazioneDocumentoCollegato; }
            set
            {
                if (mNrDettaglioMovimentazioneDocumentoCollegato != value)
                {
                    RaiseNotifyPropertyChanging("NrDettaglioMovimentazioneDocumentoCollegato");
                    mNrDettaglioMovimentazioneDocumentoCollegato = value;
                    RaiseNotifyPropertyChanged("NrDettaglioMovimentazioneDocumentoCollegato");
                }
            }
        }

        private int mNrDettaglioEvasioneDocumentoCollegato;
        /// <summary>
        /// NrDettaglioEvasioneLink - 
        /// </summary>
        [DataMember]
        [Column(Name = "NrDettaglioEvasioneLink")]
        public int NrDettaglioEvasioneDocumentoCollegato
        {
            get { return mNrDettaglioEvasioneDocumentoCollegato; }
            set
            {
                if (mNrDettaglioEvasioneDocumentoCollegato != value)
                {
                    RaiseNotifyPropertyChanging("NrDettaglioEvasioneDocumentoCollegato");
                    mNrDettaglioEvasioneDocumentoCollegato = value;
                    RaiseNotifyPropertyChanged("NrDettaglioEvasioneDocumentoCollegato");
                }
            }
        }

        /// <summary>
        /// Quantities come in pairs: each plain value has a Base counterpart in its own column, and
        /// no setter converts one into the other, so each side of a pair is set separately.
        /// </summary>
        private decimal mQtaDettaglio;
        /// <summary>
        /// QtaDettaglio
        /// </summary>
        [DataMember]
        [Column(Name = "QtaDettaglio")]
        public decimal QtaDettaglio
        {
            get { return mQtaDettaglio; }
            set
            {
                // Decimal equality ignores scale. If the field holds 1.0m and 1.00m is assigned,
                // the values compare equal, nothing is raised and the field keeps 1.0m.
                if (mQtaDettaglio != value)
                {
                    RaiseNotifyPropertyChanging("QtaDettaglio");
                    mQtaDettaglio = value;
                    RaiseNotifyPropertyChanged("QtaDettaglio");
                }
            }
        }

        private decimal mQtaDettaglioBase;
        /// <summary>
        /// QtaDettaglioBase
        /// </summary>
        [DataMember]
        [Column(Name = "QtaDettaglioBase")]
        public decimal QtaDettaglioBase
        {
            get { return mQtaDettaglioBase; }
            set
            {
                if (mQtaDettaglioBase != value)
                {
                    RaiseNotifyPropertyChanging("QtaDettaglioBase");
                    mQtaDettaglioBase = value;
                    RaiseNotifyPropertyChanged("QtaDettaglioBase");
                }
            }
        }

        /// <summary>
        /// Maps to the column Qta, whose name does not match the property. NoTemplate appears on
        /// this property, on QtaEvasaBase, on both cross-area quantities and on Chiusa, and on no
        /// other property of this class.
        /// </summary>
        private decimal mQtaEvasa;
        [DataMember]
        [NoTemplate]
        [Column(Name = "Qta")]
        public decimal QtaEvasa
        {
            get { return mQtaEvasa; }
            set
            {
                if (mQtaEvasa != value)
                {
                    RaiseNotifyPropertyChanging("QtaEvasa");
                    mQtaEvasa = value;
                    RaiseNotifyPropertyChanged("QtaEvasa");
                }
            }
        }

        private decimal mQtaEvasaBase;
        [DataMember]
        [NoTemplate]
        [Column(Name = "QtaBase")]
        public decimal QtaEvasaBase
        {
            get { return mQtaEvasaBase; }
            set
            {
                if (mQtaEvasaBase != value)
                {
                    RaiseNotifyPropertyChanging("QtaEvasaBase");
                    mQtaEvasaBase = value;
                    RaiseNotifyPropertyChanged("QtaEvasaBase");
                }
            }
        }

        /// <summary>
        /// The cross-area quantity and its base counterpart read the QtaCrossArea and
        /// QtaCrossAreaBase columns.
        /// </summary>
        private decimal mQtaCrossAreaEvasa;
        [DataMember]
        [NoTemplate]
        [Column(Name = "QtaCrossArea")]
        public decimal QtaCrossAreaEvasa
        {
            get { return mQtaCrossAreaEvasa; }
            set
            {
                if (mQtaCrossAreaEvasa != value)
                {
                    RaiseNotifyPropertyChanging("QtaCrossAreaEvasa");
                    mQtaCrossAreaEvasa = value;
                    RaiseNotifyPropertyChanged("QtaCrossAreaEvasa");
                }
            }
        }

        private decimal mQtaCrossAreaEvasaBase;
        [DataMember]
        [NoTemplate]
        [Column(Name = "QtaCrossAreaBase")]
        public decimal QtaCrossAreaEvasaBase
        {
            get { return mQtaCrossAreaEvasaBase; }
            set
            {
                if (mQtaCrossAreaEvasaBase != value)
                {
                    RaiseNotifyPropertyChanging("QtaCrossAreaEvasaBase");
                    mQtaCrossAreaEvasaBase = value;
                    RaiseNotifyPropertyChanged("QtaCrossAreaEvasaBase");
                }
            }
        }

        /// <summary>
        /// Produced quantity in the detail's unit; its base counterpart follows in QtaProdottaBase,
        /// read from a separate column.
        /// </summary>
        private decimal mQtaProdotta;
        /// <summary>
        /// QtaProdotta
        /// </summary>
        [DataMember]
        [Column(Name = "QtaProdotta")]
        public decimal QtaProdotta
        {
            get { return mQtaProdotta; }
            set
            {
                if (mQtaProdotta != value)
                {
                    RaiseNotifyPropertyChanging("QtaProdotta");
                    mQtaProdotta = value;
                    RaiseNotifyPropertyChanged("QtaProdotta");
                }
            }
        }

        private decimal mQtaProdottaBase;
        /// <summary>
        /// QtaProdottaBase
        /// </summary>
        [DataMember]
        [Column(Name = "QtaProdottaBase")]
        public decimal QtaProdottaBase
        {
            get { return mQtaProdottaBase; }
            set
            {
                if (mQtaProdottaBase != value)
                {
                    RaiseNotifyPropertyChanging("QtaProdottaBase");
                    mQtaProdottaBase = value;
                    RaiseNotifyPropertyChanged("QtaProdottaBase");
                }
            }
        }

        private bool mChiusa;
        /// <summary>
        /// Chiusa
        /// </summary>
        [DataMember]
        [Column(Name = "Chiusa")]
        [NoTemplate]
        public bool Chiusa
        {
            get { return mChiusa; }
            set
            {
                // A new detail reads false here until a value is assigned.
                if (mChiusa != value)
                {
                    RaiseNotifyPropertyChanging("Chiusa");
                    mChiusa = value;
                    RaiseNotifyPropertyChanged("Chiusa");
                }
            }
        }

        /// <summary>
        /// Whether the detail's serial numbers are managed; only Si details are offered for serial
        /// assignment.
        /// </summary>
        [DataMember]
        public DitteMagazzinoGestioneMatricole GestioneMatricola { get; set; }

        /// <summary>
        /// The movement detail of a fulfilment detail belongs to the same document row, so its
        /// row id is this detail's IdRiga.
        /// </summary>
        public int IdRigaDettaglioMovimentazione
        {
            // The property has no setter and no DataMember, so it is worked out again on each read
            // and is not serialized by the data contract. For an IdRiga of 7 it returns 7.
            get { return IdRiga; }
        }

        /// <summary>
        /// Progressive of the fulfilment detail within its movement detail (NrDettaglioEvasione).
        /// </summary>
        public string ProgressivoRiga
        {
            // For an NrDettaglioEvasione of 3 this returns "3". Like the property above, it has no
            // DataMember and is not serialized.
            get { return NrDettaglioEvasione.ToString(); }
        }

        #endregion

        /// <summary>
        /// Returns object, as ICloneable requires, so callers cast the result back to
        /// RigaDettaglioEvasioneCommon.
        /// </summary>
        public object Clone()
        {
            // A fresh instance starts with default values, which the copy then overwrites from
            // this one.
            RigaDettaglioEvasioneCommon temp = new RigaDettaglioEvasioneCommon();

            // Which members are copied, and how deeply, depends on EntityMapper.Copy. The two
            // derived properties need no copying because they follow IdRiga and
            // NrDettaglioEvasione.
            EntityMapper.Copy(this, temp);

            return temp;
        }

    }
}
