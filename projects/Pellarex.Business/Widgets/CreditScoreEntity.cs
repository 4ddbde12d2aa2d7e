/*
 * Carries the registry id and type for a credit score widget request, plus an authorized-user
 * object used for permission checks. IdAnagrafica and TipoAnagrafica are data members with
 * change-notifying setters. UtenteAnticipay is a plain auto-property without DataMember, so it
 * raises no notifications and the data contract serializer leaves it out of the payload.
 */
using System.Runtime.Serialization;

using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Widgets
{
    /// <summary>
    /// Credit score.
    /// </summary>
    [DataContractAttribute(Namespace = EntityHelper.NAMESPACE)]
    public class CreditScoreEntity : AbstractWidgetEntity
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

        #endregion

        #region Properties            
        /// <summary>
        /// Utente per verifica autorizzazioni
        /// </summary>
        public UtenteAutorizzatoAnticipay UtenteAnticipay { get; set; }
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
                // Only a differing id triggers the changing, write and changed sequence, so the
                // same id set twice notifies once.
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
                // Same guard as IdAnagrafica: the enum is compared by value before any
                // notification.
                if (this.mTipoAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoAnagrafica");

                    this.mTipoAnagrafica = value;

                    this.RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }

        #endregion
    }
}
