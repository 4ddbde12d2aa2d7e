using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Magazzino;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Identifica il legame da una riga di un documento di vendita e una di un documento di tipo scontrino emesso
    /// Tipicamente si utilizza per collegare delle righe di scontrino legate a righe di fatture, emesse in corrispondenza della fattura.
    /// In questo modo è possibile eliminare tempestivamente lo scontrino, se si sblocca per qualche motivo la fattura senza compromettere i controlli contabili.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDettaglioLinkScontrino : AbstractUpdatableEntity, ICloneable
    {
        /// <summary>
        /// Clone relies on this parameterless constructor to create the instance it fills.
        /// </summary>
        public RigaDettaglioLinkScontrino()
        {
        }

        #region PROPERTY
        /// <summary>
        /// The link is the pair IdDocumento and IdRiga on the source document to the pair
        /// IdDocumentoScontrino and IdRigaScontrino on the issued receipt. An id that was never set
        /// reads as 0.
        /// </summary>
        private int mIdDocumento;
        private int mIdRiga;

        /// <summary>
        /// These DataMember attributes carry no Name, so the property names are the serialized
        /// names, and renaming a property changes the contract.
        /// </summary>
        private int mIdDocumentoScontrino;
        private int mIdRigaScontrino;

        /// <summary>
        /// Identificativo del documento la cui riga è stata scelta per passare a scontrino
        /// </summary>
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDocumento
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                return mIdDocumento;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            set
            {
                // Same rule as the other entities: no events for an unchanged value, Changing
                // before the write and Changed after it.
                if (mIdDocumento != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        /// <summary>
        /// Identificativo della riga di documento scelta, da cui si è generato lo scontrino
        /// </summary>
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                return mIdRiga;
            }
            [System.Diagnostics.DebuggerStepThrough()]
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
	
        /// <summary>
        /// Identificativo del documento di tipo scontrino emesso per completare la riga specificata nel documento di origine
        /// </summary>
        [DataMember]
        [Column(Name = "IdDocScontrino")]
        public int IdDocumentoScontrino
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                return mIdDocumentoScontrino;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            set
            {
                if (mIdDocumentoScontrino != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumentoScontrino");
                    mIdDocumentoScontrino = value;
                    RaiseNotifyPropertyChanged("IdDocumentoScontrino");
                }
            }
        }

        /// <summary>
        /// Identificativo della riga di scontrino emessa per soddisfare il legame
        /// </summary>
        [DataMember]
        [Column(Name = "IdRigaScontrino")]
        public int IdRigaScontrino
        {
            [System.Diagnostics.DebuggerStepThrough()]
            get
            {
                return mIdRigaScontrino;
            }
            [System.Diagnostics.DebuggerStepThrough()]
            set
            {
                if (mIdRigaScontrino != value)
                {
                    RaiseNotifyPropertyChanging("IdRigaScontrino");
                    mIdRigaScontrino = value;
                    RaiseNotifyPropertyChanged("IdRigaScontrino");
                }
            }
        }

        #endregion

        #region IClonable Members

        /// <summary>
        /// Returns object, as ICloneable requires, so callers must cast the result back to
        /// RigaDettaglioLinkScontrino.
        /// </summary>
        public object Clone()
        {
            RigaDettaglioLinkScontrino ret = new RigaDettaglioLinkScontrino();
            EntityMapper.Copy(this, ret);
            return ret;
        }

        #endregion
    }
}
