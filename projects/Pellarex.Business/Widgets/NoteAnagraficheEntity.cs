/*
 * Identifies which registry record's notes a widget shows: record id, record type and document
 * type, each a data member of the EntityHelper.NAMESPACE contract. Every setter runs the changing
 * notification, field write and changed notification from AbstractWidgetEntity, and only when the
 * new value differs from the current one.
 */
using System.Runtime.Serialization;

using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Widgets
{
    /// <summary>
    /// Note anagrafe.
    /// </summary>
    [DataContractAttribute(Namespace = EntityHelper.NAMESPACE)]
    public class NoteAnagraficheEntity : AbstractWidgetEntity
    {
        #region Attributi

        /// <summary>
        /// Id anagrafica dal frontend
        /// </summary>
        private int mIdAnagrafica;
        /// <summary>
        /// Tipo Anagrafica dal frontend
        /// </summary>
        private TipoAnagrafica mTipoAnagrafica;
        /// <summary>
        /// Tipologia documento
        /// </summary>
        private TipologiaDocumento mTipoDocumento;

        #endregion

        #region Properties            
        /// <summary>
        /// IdAnagrafica
        /// </summary>
        [DataMember]
        public int IdAnagrafica
        {
            get
            {
                return this.mIdAnagrafica;
            }
            set
            {
                // The guard keeps repeated assignments of the same id silent; on a new instance,
                // setting 0 notifies nothing.
                if (this.mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");

                    this.mIdAnagrafica = value;

                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// TipoAnagrafica
        /// </summary>
        [DataMember]
        public TipoAnagrafica TipoAnagrafica
        {
            get
            {
                return this.mTipoAnagrafica;
            }
            set
            {
                if (this.mTipoAnagrafica != value)
                {
                    // Notifying before the write lets a listener still read the previous
                    // TipoAnagrafica.
                    this.RaiseNotifyPropertyChanging("TipoAnagrafica");

                    this.mTipoAnagrafica = value;

                    this.RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }

        /// <summary>
        /// TipoDocumento
        /// </summary>
        [DataMember]
        public TipologiaDocumento TipoDocumento
        {
            get
            {
                return this.mTipoDocumento;
            }
            set
            {
                // TipoDocumento is independent of the other two properties; changing it does not
                // reset or validate IdAnagrafica or TipoAnagrafica.
                if (this.mTipoDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumento");

                    this.mTipoDocumento = value;

                    // Fired last, once the new document type is readable through the getter.
                    this.RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        #endregion
    }
}
