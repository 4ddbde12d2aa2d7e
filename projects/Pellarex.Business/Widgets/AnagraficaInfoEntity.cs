/*
 * Carries the identity and contact data of one registry record (id, record type, e-mail, map
 * address) for a widget, serialized through a data contract in the EntityHelper.NAMESPACE
 * namespace. Every property follows one pattern. The setter compares the new value with the stored
 * one. Only when they differ does it raise the changing notification, write the field, then raise
 * the changed notification, all through members inherited from AbstractWidgetEntity. All four
 * properties are data members, so all of them travel with the contract.
 */
using System.Runtime.Serialization;

using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Widgets
{
    /// <summary>
    /// Info Anagrafica.
    /// </summary>
    [DataContractAttribute(Namespace = EntityHelper.NAMESPACE)]
    public class AnagraficaInfoEntity : AbstractWidgetEntity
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
        /// email dell'azienda.
        /// </summary>
        private string mE_mail;
        /// <summary>
        /// Indirizzo per localizzare la mappa.
        /// </summary>
        private string mIndirizzoPerMappa;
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
                // Equal values return early. Assigning the current id again, such as 0 over a
                // fresh instance's default 0, raises no notification.
                if (this.mIdAnagrafica != value)
                {
                    // Raised before the write, so a handler of the changing notification still
                    // reads the old id through the getter.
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
                // Enum values compare by their underlying number, so two names sharing one number
                // count as equal and raise nothing.
                if (this.mTipoAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoAnagrafica");

                    this.mTipoAnagrafica = value;

                    this.RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }
        /// <summary>
        /// E_mail dell'azienda
        /// </summary>
        [DataMember]
        public string E_mail
        {
            get { return mE_mail; }
            set
            {
                // String != compares text by content and case: "A" over "a" notifies, while a
                // different string object holding the same characters does not.
                if (mE_mail != value)
                {
                    this.RaiseNotifyPropertyChanging("E_mail");
                    mE_mail = value;
                    this.RaiseNotifyPropertyChanged("E_mail");
                }
            }
        }
        /// <summary>
        /// Dove è ubicata in mappa
        /// </summary>
        [DataMember]
        public string IndirizzoPerMappa
        {
            get { return mIndirizzoPerMappa; }
            set
            {
                // Same content check as E_mail. Whitespace-only text is stored as is, with no
                // trimming here.
                if (mIndirizzoPerMappa != value)
                {
                    this.RaiseNotifyPropertyChanging("IndirizzoPerMappa");
                    mIndirizzoPerMappa = value;
                    this.RaiseNotifyPropertyChanged("IndirizzoPerMappa");
                }
            }
        }

        #endregion
    }
}
