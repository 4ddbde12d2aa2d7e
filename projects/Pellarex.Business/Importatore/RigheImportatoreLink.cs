/*
 * Temp-table row holding link fields: a document type, document and row ids, three detail numbers
 * for detail, movement and evasion, plus the evaded value, detail quantity, unit of measure, user
 * name and item name. Every property is a DataMember mapped to a column of the same name. Each
 * setter follows one pattern: it compares the new value with the stored field and, only on a
 * difference, calls RaiseNotifyPropertyChanging, assigns the field, then calls
 * RaiseNotifyPropertyChanged.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Importatore
{
    /// <summary>
    /// Serialized under the same contract namespace as ImportatoreResult; changing it alters this
    /// type's wire contract name.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigheImportatoreLink : AbstractTempTableItem
    {
        /// <summary>
        /// Backing fields start at zero or null, so a row that never sets a property keeps those
        /// defaults.
        /// </summary>
        private short mTipoDocumentoLink;
        private int mIdDocumentoLink;
        private int mIdRigaLink;
        private int mNrDettaglioLink;
        private int mNrDettaglioMovLink;
        private int mNrDettaglioEvasioneLink;
        private decimal mValoreEvaso;
        private decimal mQtaDettaglio;
        private string mUnitaMisura;
        private string mUserName;
        private string mItemName;

        [DataMember]
        [Column(Name = "TipoDocumentoLink")]
        public Int16 TipoDocumentoLink
        {
            get { return mTipoDocumentoLink; }
            set
            {
                // Guard: assigning the value already stored raises neither notification, so
                // repeated identical assignments stay silent.
                if (mTipoDocumentoLink != value)
                {
                    // Changing is raised before the field is written, so a handler reading the
                    // getter still sees the old value; Changed follows the assignment.
                    RaiseNotifyPropertyChanging("TipoDocumentoLink");
                    this.mTipoDocumentoLink = value;
                    RaiseNotifyPropertyChanged("TipoDocumentoLink");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdDocumentoLink")]
        public Int32 IdDocumentoLink
        {
            get { return mIdDocumentoLink; }
            set
            {
                if (mIdDocumentoLink != value)
                {
                    // The literal passed to both notifications must stay identical to the property
                    // name if the property is renamed.
                    RaiseNotifyPropertyChanging("IdDocumentoLink");
                    this.mIdDocumentoLink = value;
                    RaiseNotifyPropertyChanged("IdDocumentoLink");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdRigaLink")]
        public Int32 IdRigaLink
        {
            get { return mIdRigaLink; }
            set
            {
                if (mIdRigaLink != value)
                {
                    RaiseNotifyPropertyChanging("IdRigaLink");
                    this.mIdRigaLink = value;
                    RaiseNotifyPropertyChanged("IdRigaLink");
                }
            }
        }

        [DataMember]
        [Column(Name = "NrDettaglioLink")]
        public Int32 NrDettaglioLink
        {
            get { return mNrDettaglioLink; }
            set
            {
                if (mNrDettaglioLink != value)
                {
                    RaiseNotifyPropertyChanging("NrDettaglioLink");
                    this.mNrDettaglioLink = value;
                    RaiseNotifyPropertyChanged("NrDettaglioLink");
                }
            }
        }

        [DataMember]
        [Column(Name = "NrDettaglioMovLink")]
        public Int32 NrDettaglioMovLink
        {
            get { return mNrDettaglioMovLink; }
            set
            {
                if (mNrDettaglioMovLink != value)
                {
                    RaiseNotifyPropertyChanging("NrDettaglioMovLink");
                    this.mNrDettaglioMovLink = value;
                    RaiseNotifyPropertyChanged("NrDettaglioMovLink");
                }
            }
        }

        [DataMember]
        [Column(Name = "NrDettaglioEvasioneLink")]
        public Int32 NrDettaglioEvasioneLink
        {
            get { return mNrDettaglioEvasioneLink; }
            set
            {
                if (mNrDettaglioEvasioneLink != value)
                {
                    RaiseNotifyPropertyChanging("NrDettaglioEvasioneLink");
                    this.mNrDettaglioEvasioneLink = value;
                    RaiseNotifyPropertyChanged("NrDettaglioEvasioneLink");
                }
            }
        }

        [DataMember]
        [Column(Name = "ValoreEvaso")]
        public Decimal ValoreEvaso
        {
            get { return mValoreEvaso; }
            set
            {
                // Decimal equality ignores scale: with 5.0m stored, setting 5.00m compares equal,
                // so nothing is raised and the stored 5.0m keeps its scale.
                if (mValoreEvaso != value)
                {
                    RaiseNotifyPropertyChanging("ValoreEvaso");
                    this.mValoreEvaso = value;
                    RaiseNotifyPropertyChanged("ValoreEvaso");
                }
            }
        }

        [DataMember]
        [Column(Name = "QtaDettaglio")]
        public Decimal QtaDettaglio
        {
            get { return mQtaDettaglio; }
            set
            {
                if (mQtaDettaglio != value)
                {
                    RaiseNotifyPropertyChanging("QtaDettaglio");
                    this.mQtaDettaglio = value;
                    RaiseNotifyPropertyChanged("QtaDettaglio");
                }
            }
        }

        [DataMember]
        [Column(Name = "UnitaMisura")]
        public String UnitaMisura
        {
            get { return mUnitaMisura; }
            set
            {
                // String != compares text ordinally, so another instance with the same characters
                // is skipped, while null versus an empty string counts as a change.
                if (mUnitaMisura != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisura");
                    this.mUnitaMisura = value;
                    RaiseNotifyPropertyChanged("UnitaMisura");
                }
            }
        }

        [DataMember]
        [Column(Name = "UserName")]
        public String UserName
        {
            get { return this.mUserName; }
            set
            {
                if (mUserName != value)
                {
                    RaiseNotifyPropertyChanging("UserName");
                    this.mUserName = value;
                    RaiseNotifyPropertyChanged("UserName");
                }
            }
        }

        [DataMember]
        [Column(Name = "ItemName")]
        public String ItemName
        {
            get { return this.mItemName; }
            set
            {
                if (this.mItemName != value)
                {
                    RaiseNotifyPropertyChanging("ItemName");
                    this.mItemName = value;
                    RaiseNotifyPropertyChanged("ItemName");
                }
            }
        }

        /// <summary>
        /// Only chains to AbstractTempTableItem, leaving every field at its default.
        /// </summary>
        public RigheImportatoreLink() : base()
        {
        }
    }
}
