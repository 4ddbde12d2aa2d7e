/*
 * Keeps a list of FormatInfo entries that are looked up by name without regard to case, with a
 * private lock object guarding lookups, adds and removes. Adding a name that is already present
 * merges the new entry into the existing one through Import instead of adding a second entry, and
 * the indexer setter goes through the same Add. Clone builds a new list from clones of each entry,
 * and only the list itself is a data member, so the lock object is recreated after
 * deserialization.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF
{
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class FormatInfoList: ICloneable, IEnumerable
  {
    private object mSyncObject = new object();
    [DataMember(Name = "C1")]
    private List<FormatInfo> mList = new List<FormatInfo>();

    public FormatInfo this[string name]
    {
      get
      {
        FormatInfo item = null;
        lock (mSyncObject)
        {
          // Both sides are lowercased, so "Date" and "DATE" find the same entry, and a missing
          // name gives null rather than an exception.
          item = mList.FirstOrDefault(a => a.Name.ToLower() == name.ToLower());
        }
        return item;
      }
      set
      {
        Add(name, value);
      }
    }

    public void Add(string name, FormatInfo formatInfo)
    {
      // An existing entry keeps its identity and only takes over the values of formatInfo, so
      // references to it held elsewhere stay valid.
      if (Contains(name))
      {
        this[name].Import(formatInfo);
        return;
      }
      // The stored entry's Name is overwritten with the key it was added under, so later lookups
      // by that key find it.
      formatInfo.Name = name;
      lock (mSyncObject)
      {
        mList.Add(formatInfo);
      }
    }

    public void Remove(FormatInfo formatInfo)
    {
      lock (mSyncObject)
      {
        mList.Remove(formatInfo);
      }
    }
    
    public bool Contains(string name)
    {
      return this[name] != null;      
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public void Clear()
    {
      mList.Clear();
      mList = new List<FormatInfo>();
    }

    #region ICloneable Members

    public object Clone()
    {
      FormatInfoList list = new FormatInfoList();
      foreach (var item in mList.ToList())
      {
        list.Add(item.Name, (FormatInfo)item.Clone());
      }
      return list;
    }

    #endregion
    [OnDeserialized, EditorBrowsable(EditorBrowsableState.Never)]
    public void OnDeserialized(StreamingContext context)
    {
      // DataContract deserialization does not run field initializers, so without this the lock
      // object would be null and every lookup would fail.
      mSyncObject = new object();
    }

    #region IEnumerable Members

    public IEnumerator GetEnumerator()
    {
      return ((IEnumerable)mList).GetEnumerator();
    }

    #endregion
  }
}
