/*
 * Defines three serializable row types for recalculation outcomes: one for documents with a
 * positive outcome and a header/row pair for documents with a negative outcome. All three derive
 * from AbstractTempTableItem, map each property to a column through Column, and expose the same
 * members through DataMember. Each setter wraps its assignment in RaiseNotifyPropertyChanging and
 * RaiseNotifyPropertyChanged, but only when the new value differs from the stored one. The IdDoc
 * column appears in every type, so rows of different types can be matched by document id.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Changing the DataContract namespace or renaming a DataMember property changes the serialized
    /// contract, so peers built against the old names would no longer match.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaEsitoPositivo : AbstractTempTableItem
    {
        /// <summary>
        /// Backing fields are only assigned inside the setters, so every real change goes through
        /// the notification calls.
        /// </summary>
        private int mIdDocumento;
        private string mNumeroDocumento;
        private System.DateTime mDataDocumento;
        private decimal mTotaleDocumento;
        private string mRagioneSociale;

        /// <summary>
        /// The column name differs from the property name, so queries on the table must use IdDoc.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDocumento
        {
            get { return mIdDocumento; }
            // Changing is raised before the assignment and Changed after it. Assigning the current
            // value raises neither, so setting the same id twice produces no events. The string
            // passed must match the property name exactly.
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

        [DataMember]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get { return mNumeroDocumento; }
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

        [DataMember]
        [Column(Name = "DataDocumento")]
        public System.DateTime DataDocumento
        {
            get { return mDataDocumento; }
            // DateTime inequality compares ticks only. A value that differs only in Kind counts as
            // equal, so it is neither stored nor notified.
            set
            {
                if (mDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumento");
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        [DataMember]
        [Column(Name = "TotaleDocumento")]
        public decimal TotaleDocumento
        {
            get { return mTotaleDocumento; }
            // Decimal equality ignores scale: 1.0m equals 1.00m. Assigning 1.00m over 1.0m
            // therefore keeps the stored 1.0m and raises nothing.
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

        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            // String inequality compares by value, so an equal string held in another instance is
            // ignored, while null to an empty string counts as a change.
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
    }

    /// <summary>
    /// Holds only a document id and a party name for a negative outcome. RigaEsitoNegativo rows
    /// carry the same IdDoc column and can be joined to it by that value.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TestaEsitoNegativo : AbstractTempTableItem
    {
        private int mIdDocumento;
        private string mRagioneSociale;

        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDocumento
        {
            get { return mIdDocumento; }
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

        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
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
    }

    /// <summary>
    /// Each instance carries one error for a document: a numeric error id, its text and its
    /// MessageType.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaEsitoNegativo : AbstractTempTableItem
    {
        private int mIdDocumento;
        private int mIdErrore;
        private string mErrore;
        /// <summary>
        /// Until assigned, this holds the zero value of MessageType, so an unset row cannot be told
        /// apart from one explicitly set to that value.
        /// </summary>
        private MessageType mTipoErrore;

        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDocumento
        {
            get { return mIdDocumento; }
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

        [DataMember]
        [Column(Name = "IdErrore")]
        public int IdErrore
        {
            get { return mIdErrore; }
            set
            {
                if (mIdErrore != value)
                {
                    RaiseNotifyPropertyChanging("IdErrore");
                    mIdErrore = value;
                    RaiseNotifyPropertyChanged("IdErrore");
                }
            }
        }

        [DataMember]
        [Column(Name = "Errore")]
        public string Errore
        {
            get { return mErrore; }
            set
            {
                if (mErrore != value)
                {
                    RaiseNotifyPropertyChanging("Errore");
                    mErrore = value;
                    RaiseNotifyPropertyChanged("Errore");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoErrore")]
        public MessageType TipoErrore
        {
            get { return mTipoErrore; }
            // Enum values are compared by their underlying number, so only a different member
            // triggers the notifications.
            set
            {
                if (mTipoErrore != value)
                {
                    RaiseNotifyPropertyChanging("TipoErrore");
                    mTipoErrore = value;
                    RaiseNotifyPropertyChanged("TipoErrore");
                }
            }
        }
    }
}
