/*
 * Holds, as a serializable data contract, an activity card, activity and schedule ids, start and
 * end dates, three flags and a list of AttivitaCalendarioStorage items. Every member is an
 * auto-property, so none of them raises change notifications when set.
 */
namespace Pellarex.CRM
{
    using Pellarex.EstroAF;
    using System;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AttivitaCalendarioEntity : AbstractModalEntity
    {
        #region Field Members

        #endregion Field Members
        #region Present Members
        [DataMember]
        public AttivitaBindableEntity AttivitaCardEntity { get; set; }
        [DataMember]
        public int IdAttivita { get; set; }
        [DataMember]
        public int ScheduleID { get; set; }
        [DataMember]
        public DateTime StartDate { get; set; }
        [DataMember]
        public DateTime EndDate { get; set; }
        [DataMember]
        public bool Inserimento { get; set; }
        [DataMember]
        public bool AbilitaRicorrenze { get; set; }

        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }

        [DataMember]
        public ObservableList<AttivitaCalendarioStorage> AttivitaCalendario { get; set; }

        #endregion Present Members

        /// <summary>
        /// Adds nothing to messageList, so this type supplies no checks of its own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
    }
}
