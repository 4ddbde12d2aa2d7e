/*
 * Holds a translatable text together with a message type and an optional name of the property it
 * refers to. Constructors without a MessageType make an Error, and those without an id pass
 * NULL_ID to TextItem. The data contract serializes the private binding-name and type fields
 * directly.
 */
namespace Pellarex.EstroAF
{
  using System.ComponentModel;
  using System.Runtime.Serialization;

  [DataContract]
  public class MessageItem : TextItem
  {
    /// <summary>
    /// Id di un messaggio senza traduzione (-1).
    /// </summary>
    public const int NULL_ID = -1;

    #region Fields
    [DataMember]
    private string mBindingName;
    [DataMember]
    private MessageType mMessageType;
    #endregion

    #region Constructors
    public MessageItem(string message) : this(message, NULL_ID)
    {
    }

    /// <summary>
    /// new MessageItem("Required") comes through here with id -1 and becomes an Error with a null
    /// Property.
    /// </summary>
    public MessageItem(string message, int idMessage) : base(message, idMessage)
    {
      this.mMessageType = MessageType.Error;
    }

    public MessageItem(string message, int idMessage, params string[] args) : base(message, idMessage, args)
    {
      this.mMessageType = MessageType.Error;
    }

    public MessageItem(string message, MessageType messageType) : this(message, NULL_ID, messageType)
    {
    }

    public MessageItem(string message, MessageType messageType, params string[] args) : this(message, NULL_ID, messageType, args)
    {
    }

    public MessageItem(string message, int idMessage, MessageType messageType) : base(message, idMessage)
    {
      this.mMessageType = messageType;
    }

    public MessageItem(string message, int idMessage, MessageType messageType, params string[] args) : base(message, idMessage, args)
    {
      this.mMessageType = messageType;
    }

    /// <summary>
    /// A single string after the id is the property name, so MessageItem(text, 5, "Code") binds to
    /// Code; with more strings, the first is the property and the rest are format arguments.
    /// </summary>
    public MessageItem(string message, int idMessage, string property) : this(message, idMessage, property, MessageType.Error)
    {
    }

    public MessageItem(string message, int idMessage, string property, MessageType messageType) : base(message, idMessage)
    {
      this.mBindingName = property;
      this.mMessageType = messageType;
    }

    public MessageItem(string message, int idMessage, string property, MessageType messageType, params string[] args) : base(message, idMessage, args)
    {
      this.mBindingName = property;
      this.mMessageType = messageType;
    }

    public MessageItem(string message, int idMessage, string property, params string[] args) : base(message, idMessage, args)
    {
      this.mBindingName = property;
      this.mMessageType = MessageType.Error;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public MessageItem(MessageItem item, string property) : base(item.mMessage, item.mIdMessage, item.mArgs)
    {
      this.mBindingName = property;
      this.mMessageType = item.mMessageType;
      this.mTranslated = item.mTranslated;
    }
    #endregion

    #region Properties
    public string Property
    {
      get { return this.mBindingName; }
    }

    public MessageType Type
    {
      get { return this.mMessageType; }
    }

    /// <summary>
    /// Serialized with the message but set by none of the constructors.
    /// </summary>
    [DataMember]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public string LinkedSource { get; set; }
    #endregion

  }
}
