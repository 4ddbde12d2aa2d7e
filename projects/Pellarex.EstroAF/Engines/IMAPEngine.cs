/*
 * Passes an IMAP read straight to IMAPClientFacade, returning messages delivered after the given
 * time.
 */
using Pellarex.EstroAF.Engines.Core;
using System;
using System.Collections.Generic;

namespace Pellarex.EstroAF.Engines
{
    public class IMAPEngine
    {
        public List<IMAPEMailEntity> ReadMessagesDeliveredAfter(IMAPSettings imapSettings, DateTime deliveredAfter)
        {
            return IMAPClientFacade.ReadMessagesDeliveredAfter(imapSettings, deliveredAfter);
        }
    }
}
