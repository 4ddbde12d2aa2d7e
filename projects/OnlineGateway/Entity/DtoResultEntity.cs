/*
 * Result envelope holding messages and key-value data items; its flags classify messages by
 * comparing Type with MessageType values.
 */
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OnlineGateway.Entity
{
    public class DtoResultEntity
    {
        public List<MessageEntity> MessageList { get; set; }
        public List<DataBagItem> Data { get; set; }

        /// <summary>
        /// A null MessageList counts as an error, as it does for the two flags below.
        /// </summary>
        public bool HasError
        {
            get
            {
                if (MessageList == null || MessageList.Count(a => a.Type == (int)MessageType.Error) > 0)
                    return true;

                return false;
            }
        }

        public bool HasWarning
        {
            get
            {
                if (MessageList == null || MessageList.Count(a => a.Type == (int)MessageType.Warning) > 0)
                    return true;

                return false;
            }
        }

        public bool HasMessage
        {
            get
            {
                // True for any Warning or Error; messages of any other type count for none of the
                // three flags, so a list holding only such messages gives false for all of them.
                if (MessageList == null || MessageList.Count(a => a.Type == (int)MessageType.Warning || a.Type == (int)MessageType.Error) > 0)
                    return true;

                return false;
            }
        }


    }
    public class DataBagItem
    {
        public string Key { get; set; }
        public object Value { get; set; }
    }
    public class MessageEntity
    {
        public string Text { get; set; }
        public int Type { get; set; }

    }
}
