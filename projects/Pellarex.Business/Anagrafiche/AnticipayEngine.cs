/*
 * Validation for the Anticipay service card, built on the DigitalHubServicesEngine read logic.
 * When a card is inserted or modified, it adds a warning if the company parameters hold no e-mail
 * address; the warning does not block the save by itself.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using System.Data;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
    public class AnticipayEngine : DigitalHubServicesEngine
    {        
        protected AnticipayEngine(string item)
            : base(item)
        {

        }

        protected AnticipayEntity Entity
        {
            get { return (AnticipayEntity)mBusinessEntity; }
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            CardEntityState state = Entity.EntityState;
            if (state==CardEntityState.Added || state==CardEntityState.Modified)
            {
                if (!ExistingEmail())
                {
                    messageList.Add(new MessageItem("Non è stata trovata nessuna E-mail Aziendale in Parametri Azienda. È un dato fondamentale per poter utilizzare il servizio",
                        -1,
                        MessageType.Warning));
                }
            }
        }

        private bool ExistingEmail()
        {
            // A null, empty or whitespace-only company e-mail counts as missing.
            return !string.IsNullOrWhiteSpace(AlbeTorCommon.GetParametriAzienda(AlbeTor).Email);
        }
    }
}
