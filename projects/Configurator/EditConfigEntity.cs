/*
 * Defines an editable card entity that holds configuration XML text, a tenant number and an item
 * string. Each setter stores its value and raises a changing notification before and a changed
 * notification after, but skips all of this when the value is unchanged. The validation override
 * rejects a missing XML text.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
    [DataContract]
    public class EditConfigEntity : AbstractCardEntity
    {
        /// <summary>
        /// Backing fields for the three properties below. Nothing here initializes them, so the
        /// strings start null and the tenant number starts at zero.
        /// </summary>
        private string mXmlContent;
        private int mIDTenant;
        private string mItem;

        public EditConfigEntity() : base()
        {
        }

        [DataMember]
        public string XmlContent
        {
            get
            {
                return mXmlContent;
            }
            set
            {
                // Strings compare by value, so assigning text equal to the current text raises
                // neither notification.
                if (mXmlContent != value)
                {
                    RaiseNotifyPropertyChanging("XmlContent");
                    mXmlContent = value;
                    RaiseNotifyPropertyChanged("XmlContent");
                }
            }
        }

        [DataMember]
        [Column(Name = "IDTenant")]
        public int IdTenant
        {
            get
            {
                return mIDTenant;
            }
            set
            {
                if (mIDTenant != value)
                {
                    RaiseNotifyPropertyChanging("IDTenant");
                    mIDTenant = value;
                    RaiseNotifyPropertyChanged("IDTenant");
                }
            }
        }

        [DataMember]
        [NoTemplateAttribute]
        public string Item
        {
            get
            {
                return mItem;
            }
            set
            {
                if (mItem != value)
                {
                    RaiseNotifyPropertyChanging("Item");
                    mItem = value;
                    RaiseNotifyPropertyChanged("Item");
                }
            }
        }

        protected override void OnIsValid(MessageList messageList)
        {
            // Null and empty text fail this check, but whitespace-only text passes. The error
            // names the XmlContent field.
            if (string.IsNullOrEmpty(XmlContent))
            {
                messageList.Add(new MessageItem("Il file config non può essere vuoto", -1, "XmlContent", MessageType.Error));
            }
        }
    }
}
