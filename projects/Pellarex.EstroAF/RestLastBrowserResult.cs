/*
 * Wraps a function that turns a data-change event into a dictionary of result values. The function
 * is not called until one of the indexer, Value, Edit or Description is first read; its result is
 * cached, and Value, Edit and Description are taken from the first three dictionary values in
 * enumeration order. Replacing DataChanged with a different instance discards the cache, so the
 * next read calls the function again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Pellarex.EstroAF
{
  public class RestLastBrowserResult : LastBrowserResult
  {
    private Func<DataChangedEventArgs, IDictionary<string, object>> mAction;
    private DataChangedEventArgs mDataChanged;
    private IDictionary<string, object> mKeyValues;
    private object mValue;
    private object mEdit;
    private string mDescription;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public RestLastBrowserResult(Func<DataChangedEventArgs, IDictionary<string, object>> action) : base (null, null, null, null)
    {
      mAction = action;
    }

    internal DataChangedEventArgs DataChanged
    {
      get { return mDataChanged; }
      set
      {
        // Comparing as objects checks reference identity and bypasses any overloaded operator, so
        // assigning the same instance again keeps the cached values.
        if ((object)mDataChanged != (object)value)
        {
          Reset();
          mDataChanged = value;
        }
      }
    }

    private bool IsInitialized { get; set; }

    public CodeControlDescriptor CodeControlDescriptorParent { get; set; }

    public override object this[string key]
    {
      get
      {
        if (!IsInitialized)
          LazyReadValues();
        // The key is looked up directly in the returned dictionary, with no fallback.
        return mKeyValues[key];
      }
    }

    public object Value
    {
      get
      {
        if (!IsInitialized)
          LazyReadValues();
        return mValue;
      }
    }

    private void LazyReadValues()
    {
      // The function receives the current DataChanged, which may still be null if it was never
      // set.
      var aResult = mAction(DataChanged);
      mKeyValues = aResult;
      // Reads the first three values in order; fewer than three makes First throw
      // InvalidOperationException.
      mValue = aResult.Values.First();
      mEdit = aResult.Values.Skip(1).First();
      mDescription = Convert.ToString(aResult.Values.Skip(2).First());
      IsInitialized = true;
    }

    internal void Reset()
    {
      IsInitialized = false;
      mKeyValues = null;
      mValue = null;
      mEdit = null;
      mDescription = null;
    }

    public object Edit
    {
      get
      {
        if (!IsInitialized)
          LazyReadValues();
        return mEdit;
      }
    }

    public string Description
    {
      get
      {
        if (!IsInitialized)
          LazyReadValues();
        return mDescription;
      }
    }
  }
}
