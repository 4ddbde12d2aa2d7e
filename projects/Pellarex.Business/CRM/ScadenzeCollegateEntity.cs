/*
 * Holds a paged result object with the IdDocumento, TipoFamiglia, Divisa and CambioEDI values that
 * accompany it, as a bindable DataContract entity derived from AbstractModalEntity.
 * ScadenzeCollegate is the only property with change notification; the rest update silently, and
 * the OnIsValid override adds no messages.
 */
#region Using Directives

using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;
using Pellarex.Common;

#endregion

namespace Pellarex.CRM
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ScadenzeCollegateEntity : AbstractModalEntity
    {
        #region Property

        #region public AbstractPagedData ScadenzeCollegate

        private AbstractPagedData mScadenzeCollegate;
        [DataMember]
        public AbstractPagedData ScadenzeCollegate
        {
            get { return mScadenzeCollegate; }
            set
            {
                // Guarded by !=, so assigning the value already held raises no events. Listeners
                // bound to ScadenzeCollegate hear when the whole object is replaced, but not when
                // something inside it changes.
                if (mScadenzeCollegate != value)
                {
                    this.RaiseNotifyPropertyChanging("ScadenzeCollegate");
                    mScadenzeCollegate = value;
                    this.RaiseNotifyPropertyChanged("ScadenzeCollegate");
                }
            }
        }

        #endregion
        #region public int IdDocumento

        /// <summary>
        /// IdDocumento, TipoFamiglia and Divisa have the same names and types as the three
        /// properties of ScadenzeCollegateParamEntity; nothing in either class copies values
        /// between them.
        /// </summary>
        [DataMember]
        public int IdDocumento { get; set; }

        #endregion
        #region public TipoFamigliaDocumento TipoFamiglia

        [DataMember]
        public TipoFamigliaDocumento TipoFamiglia { get; set; }

        #endregion
        #region public string Divisa

        [DataMember]
        public string Divisa { get; set; }

        #endregion
        #region public Cambio CambioEDI

        /// <summary>
        /// CambioEDI has no counterpart in ScadenzeCollegateParamEntity and starts null.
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
