/*
 * Records, for one document given by IDDoc and TipoDocumento, six movement link ids for expense
 * cost centres, using -1 for no link. Each property maps to a storage column through Column. Its
 * setter raises a changing notification, writes the field, then raises a changed notification, and
 * skips all three when the value is equal. HasLinkMovimentiValorizzati reads the six links to tell
 * whether any is set.
 */
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    public class RiferimentoLinkMovSpeseCdcEntity : Pellarex.EstroAF.AbstractUpdatableEntity
    {
        /// <summary>
        /// Backing fields, written in this class only through their properties, so every change
        /// passes through the notifying setters.
        /// </summary>
        private int mIDDoc;
        private TipologiaDocumento mTipoDocumento;
        private int mLinkMovimentoANASpeseBolliCdc;
        private int mLinkMovimentoANASpeseIncassoCdc;
        private int mLinkMovimentoANASpeseSpedCdc;
        private int mLinkMovimentoANASpeseImballoCdc;
        private int mLinkMovimentoANASpeseAccCdc;
        private int mLinkMovimentoANASpeseVarieCdc;

        #region "Costruttore"

        public RiferimentoLinkMovSpeseCdcEntity()
        {
            // The defaults are assigned through the properties. On a new object each field holds
            // 0, so each of these six lines differs and raises changing and changed notifications
            // during construction.
            this.LinkMovimentoANASpeseAccCdc = -1;
            this.LinkMovimentoANASpeseBolliCdc = -1;
            this.LinkMovimentoANASpeseImballoCdc = -1;
            this.LinkMovimentoANASpeseIncassoCdc = -1;
            this.LinkMovimentoANASpeseSpedCdc = -1;
            this.LinkMovimentoANASpeseVarieCdc = -1;
        }

        #endregion "Costruttore"

        #region "Data Member"

        /// <summary>
        /// The Column name and the notification strings are literals. Renaming the property leaves
        /// them as they are, so listeners and the column mapping would still use the old name.
        /// </summary>
        [DataMember()]
        [Pellarex.EstroAF.Column(Name = "IDDoc")]
        public int IDDoc
        {
            get
            {
                return mIDDoc;
            }
            set
            {
                // An equal value returns without notifying, so assigning 5 twice raises events
                // only once. Changing fires before the write and Changed after, so handlers can
                // see the old then the new value.
                if ((mIDDoc != value))
                {
                    this.RaiseNotifyPropertyChanging("IDDoc");
                    mIDDoc = value;
                    this.RaiseNotifyPropertyChanged("IDDoc");
                }
            }
        }

        [DataMember()]
        [Pellarex.EstroAF.Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get
            {
                return mTipoDocumento;
            }
            set
            {
                // Enum values compare by their underlying number, so only a different member
                // triggers notification.
                if ((mTipoDocumento != value))
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        [DataMember()]
        [Pellarex.EstroAF.Column(Name = "LinkMovimentoANASpeseBolliCdc")]
        public int LinkMovimentoANASpeseBolliCdc
        {
            get
            {
                return mLinkMovimentoANASpeseBolliCdc;
            }
            set
            {
                // Same guard as IDDoc. Writing -1 clears the link as far as
                // HasLinkMovimentiValorizzati is concerned.
                if ((mLinkMovimentoANASpeseBolliCdc != value))
                {
                    this.RaiseNotifyPropertyChanging("LinkMovimentoANASpeseBolliCdc");
                    mLinkMovimentoANASpeseBolliCdc = value;
                    this.RaiseNotifyPropertyChanged("LinkMovimentoANASpeseBolliCdc");
                }
            }
        }

        [DataMember()]
        [Pellarex.EstroAF.Column(Name = "LinkMovimentoANASpeseIncassoCdc")]
        public int LinkMovimentoANASpeseIncassoCdc
        {
            get
            {
                return mLinkMovimentoANASpeseIncassoCdc;
            }
            set
            {
                // Same notify-on-change pattern, so setting a link to the value it already has is
                // silent.
                if ((mLinkMovimentoANASpeseIncassoCdc != value))
                {
                    this.RaiseNotifyPropertyChanging("LinkMovimentoANASpeseIncassoCdc");
                    mLinkMovimentoANASpeseIncassoCdc = value;
                    this.RaiseNotifyPropertyChanged("LinkMovimentoANASpeseIncassoCdc");
                }
            }
        }

        [DataMember()]
        [Pellarex.EstroAF.Column(Name = "LinkMovimentoANASpeseSpedCdc")]
        public int LinkMovimentoANASpeseSpedCdc
        {
            get
            {
                return mLinkMovimentoANASpeseSpedCdc;
            }
            set
            {
                if ((mLinkMovimentoANASpeseSpedCdc != value))
                {
                    this.RaiseNotifyPropertyChanging("LinkMovimentoANASpeseSpedCdc");
                    mLinkMovimentoANASpeseSpedCdc = value;
                    this.RaiseNotifyPropertyChanged("LinkMovimentoANASpeseSpedCdc");
                }
            }
        }

        [DataMember()]
        [Pellarex.EstroAF.Column(Name = "LinkMovimentoANASpeseImballoCdc")]
        public int LinkMovimentoANASpeseImballoCdc
        {
            get
            {
                return mLinkMovimentoANASpeseImballoCdc;
            }
            set
            {
                // Same notify-on-change pattern, with Changing raised before the field is written.
                if ((mLinkMovimentoANASpeseImballoCdc != value))
                {
                    this.RaiseNotifyPropertyChanging("LinkMovimentoANASpeseImballoCdc");
                    mLinkMovimentoANASpeseImballoCdc = value;
                    this.RaiseNotifyPropertyChanged("LinkMovimentoANASpeseImballoCdc");
                }
            }
        }

        [DataMember()]
        [Pellarex.EstroAF.Column(Name = "LinkMovimentoANASpeseAccCdc")]
        public int LinkMovimentoANASpeseAccCdc
        {
            get
            {
                return mLinkMovimentoANASpeseAccCdc;
            }
            set
            {
                if ((mLinkMovimentoANASpeseAccCdc != value))
                {
                    this.RaiseNotifyPropertyChanging("LinkMovimentoANASpeseAccCdc");
                    mLinkMovimentoANASpeseAccCdc = value;
                    this.RaiseNotifyPropertyChanged("LinkMovimentoANASpeseAccCdc");
                }
            }
        }

        [DataMember()]
        [Pellarex.EstroAF.Column(Name = "LinkMovimentoANASpeseVarieCdc")]
        public int LinkMovimentoANASpeseVarieCdc
        {
            get
            {
                return mLinkMovimentoANASpeseVarieCdc;
            }
            set
            {
                // Same pattern. A value of 0 here is not treated as empty, since only -1 means no
                // link.
                if ((mLinkMovimentoANASpeseVarieCdc != value))
                {
                    this.RaiseNotifyPropertyChanging("LinkMovimentoANASpeseVarieCdc");
                    mLinkMovimentoANASpeseVarieCdc = value;
                    this.RaiseNotifyPropertyChanged("LinkMovimentoANASpeseVarieCdc");
                }
            }
        }

        #endregion "Data Member"

        #region "Logica"

        /// <summary>
        /// Has no DataMember or Column, so it is computed on each read and never stored. It is true
        /// when any link differs from -1. For example, all -1 except Sped = 42 gives true, and all
        /// -1 gives false. A link left at 0 also counts as set.
        /// </summary>
        public bool HasLinkMovimentiValorizzati
        {
            get
            {
                return (
                     LinkMovimentoANASpeseBolliCdc != -1 || LinkMovimentoANASpeseIncassoCdc != -1 || LinkMovimentoANASpeseSpedCdc != -1 ||
                     LinkMovimentoANASpeseImballoCdc != -1 || LinkMovimentoANASpeseAccCdc != -1 || LinkMovimentoANASpeseVarieCdc != -1
                    );
            }
        }

        #endregion "Logica"
    }
}
