/*
 * Holds a paged result object together with an IdDocumento, a Divisa string and a Cambio value, as
 * a bindable DataContract entity derived from AbstractModalEntity. Only RighePNCollegate raises
 * change notifications; the other three properties are auto-properties that update silently. The
 * OnIsValid override adds nothing to the message list.
 */
#region Using Directives

using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;

#endregion

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RighePNCollegateEntity : AbstractModalEntity
    {
        #region Property

        #region public AbstractPagedData RighePNCollegate

        /// <summary>
        /// The one notifying property. Assigning a value equal under != to the current one raises
        /// no events; assigning null over a set value raises both notifications.
        /// </summary>
        private AbstractPagedData mRighePNCollegate;
        [DataMember]
        public AbstractPagedData RighePNCollegate
        {
            get { return mRighePNCollegate; }
            set
            {
                if (mRighePNCollegate != value)
                {
                    this.RaiseNotifyPropertyChanging("RighePNCollegate");
                    mRighePNCollegate = value;
                    this.RaiseNotifyPropertyChanged("RighePNCollegate");
                }
            }
        }

        #endregion
        #region public int IdDocumento

        /// <summary>
        /// IdDocumento and Divisa mirror those of RighePNCollegateParamEntity, but the two classes
        /// share no member and nothing in them copies values between them.
        /// </summary>
        [DataMember]
        public int IdDocumento { get; set; }

        #endregion
        #region public string Divisa

        [DataMember]
        public string Divisa { get; set; }

        #endregion
        #region public Cambio CambioEDI

        /// <summary>
        /// CambioEDI starts null and, like Divisa, is not checked or notified.
        /// </summary>
        [DataMember]
        public Cambio CambioEDI { get; set; }

        #endregion

        #endregion
        // ---------------------------------------------------------------------------
        #region Costructors

        #endregion
        // ---------------------------------------------------------------------------
        #region Metodi Ereditati

        protected override void OnIsValid(MessageList messageList)
        {
        }

        #endregion
        // -------------------------------------------------------------------------
        #region Metodi Privati

        #endregion
    }
    // -------------------------------------------------------------------------
}
