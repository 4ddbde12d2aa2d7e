/*
 * Plain transfer object for an outgoing e-mail: recipients, subject, HTML body, template id, delay
 * date, service flag, display name and attachments. It has no data-contract attributes, and
 * AttachmentFiles starts as an empty list.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Pellarex.EstroAF
{
    public class ServiziOnlineEMailDTO
    {
        public ServiziOnlineEMailDTO()
        {
            AttachmentFiles = new List<ServiziOnlineEMailFileDTO>();
        }

        public string EMailKey { get; set; }

        [EMailFormat]
        public string To { get; set; }

        public string Cc { get; set; }

        public string Bcc { get; set; }

        public string Subject { get; set; }

        public string Html { get; set; }

        public string ReplyTo { get; set; }

        public int IdTemplate { get; set; }

        /// <summary>
        /// When unset, DelayDate holds DateTime.MinValue, not null.
        /// </summary>
        public DateTime DelayDate { get; set; }

        public bool IsEmailServiceActive { get; set; }

        public string DisplayName { get; set; }

        public List<ServiziOnlineEMailFileDTO> AttachmentFiles { get; set; }
    }
}
