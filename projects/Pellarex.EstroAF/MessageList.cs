/*
 * Collects MessageItem objects in insertion order behind a data contract list and answers whether
 * any carry a given MessageType. Plain strings added here become MessageItems with no id. A string
 * lookup returns the first message bound to that property name.
 */
namespace Pellarex.EstroAF
{
  using System.Collections;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Linq;
  using System.Runtime.Serialization;

  [DataContract]
  public class MessageList : IEnumerable<MessageItem>
  {
    #region Fields
    [DataMember]
    private List<MessageItem> mList;
    #endregion

    #region Constructors
    public MessageList()
    {
      this.mList = new List<MessageItem>();
    }

    /// <summary>
    /// The given sequence's items are copied in, so later changes to that sequence do not affect
    /// this list.
    /// </summary>
    public MessageList(IEnumerable<MessageItem> messageList)
    {
      this.mList = new List<MessageItem>();
      this.mList.AddRange(messageList);
    }
    #endregion

    #region Methods
    public void Add(MessageItem item)
    {
      this.mList.Add(item);
    }

    public void Add(IEnumerable<MessageItem> messageList)
    {
      this.mList.AddRange(messageList);
    }

    /// <summary>
    /// A message without id; without a MessageType it is an Error, as MessageItem's constructors give.
    /// </summary>
    public void Add(string message)
    {
      this.mList.Add(new MessageItem(message));
    }

    public void Add(string message, MessageType messageType)
    {
      this.mList.Add(new MessageItem(message, messageType));
    }
    #endregion

    #region Properties
    public int Count
    {
      get { return this.mList.Count; }
    }

    public MessageItem this[int index]
    {
      get
      {
        return this.mList[index];
      }
    }

    /// <summary>
    /// Returns the first message whose Property equals the name exactly, or null; messages added
    /// without a property have a null Property, so this[null] finds the first of them.
    /// </summary>
    public MessageItem this[string property]
    {
      get
      {
        foreach (MessageItem m in this.mList)
        {
          if (m.Property == property)
          {
            return m;
          }
        }

        return null;
      }
    }

    public bool HasErrors
    {
      get
      {
        // Each of these scans the whole list; a list holding only Warning items reports HasErrors
        // false and HasWarnings true.
        return this.mList.Cast<MessageItem>().Where(i => i.Type == MessageType.Error).Count() > 0;
      }
    }

    public bool HasWarnings
    {
      get
      {
        return this.mList.Cast<MessageItem>().Where(i => i.Type == MessageType.Warning).Count() > 0;
      }
    }

    public bool HasInfos
    {
      get
      {
        return this.mList.Cast<MessageItem>().Where(i => i.Type == MessageType.Info).Count() > 0;
      }
    }

    public bool IsEmpty
    {
      get { return this.mList.Count == 0; }
    }

    public void Clear()
    {
      this.mList.Clear();
    }

    public IEnumerator<MessageItem> GetEnumerator()
    {
      return this.mList.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return this.mList.GetEnumerator();
    }
    #endregion

    public void AddRange(IEnumerable<MessageItem> iEnumerable)
    {
      this.mList.AddRange(iEnumerable);
    }

    public void Insert(int idx, MessageItem message)
    {
      // The index follows List rules: 0 puts the message first and Count appends, while anything
      // outside that range throws ArgumentOutOfRangeException.
      this.mList.Insert(idx, message);
    }

    public void InsertRange(int idx, IEnumerable<MessageItem> messages)
    {
      this.mList.InsertRange(idx, messages);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void Remove(IEnumerable<MessageItem> messages)
    {
      // Each item removes only its first occurrence, matched by Equals, so a message added twice
      // and removed once stays in the list once.
      foreach (MessageItem tmp in messages)
      {
        this.mList.Remove(tmp);
      }
    }
  }
}
