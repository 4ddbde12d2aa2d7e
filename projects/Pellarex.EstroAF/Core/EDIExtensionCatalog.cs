/*
 * Keeps a process-wide static map from string keys to FieldColumnInfo lists, with each change and
 * lookup of the map done under one shared lock. Get first turns the name into a key through
 * GetKey, which appends the current tenant and database source when a user context exists. Add and
 * Remove use the name exactly as passed, so an entry added under a plain name is found by Get only
 * when no context is set. Clear with no argument empties the map; the string overload removes only
 * entries whose key ends with the current context suffix.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Pellarex.EstroAF.Core
{
    public static class EDIExtensionCatalog
    {

        static object mSyncObject = new object();
        static Dictionary<String, List<FieldColumnInfo>> mData = new Dictionary<string, List<FieldColumnInfo>>();

        public static void Add(String fullname, List<FieldColumnInfo> definitions)
        {
            lock (mSyncObject)
            {
                // The first list stored for a key stays. A later Add with the same key is dropped
                // and does not replace it.
                if (!mData.ContainsKey(fullname))
                {
                    mData.Add(fullname, definitions);
                }
            }

        }

        public static void Remove(String fullname)
        {
            if (mData.ContainsKey(fullname))
            {
                lock (mSyncObject)
                {
                    mData.Remove(fullname);
                }
            }
        }

        public static List<FieldColumnInfo> Get(String fullname)
        {
            String key = GetKey(fullname);
            lock (mSyncObject)
            {
                if (mData.ContainsKey(key))
                {
                    // Returns the stored list itself, so changes the caller makes to it show up in
                    // every later Get for that key; a key that is not present gives null.
                    return mData[key];
                }
            }
            return null;
        }


        public static void Clear()
        {
            lock (mSyncObject)
            {
                mData.Clear();
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static String GetKey(String typeName)
        {
            String key = typeName;
            if (UserContextCore.Current != null)
            {
                // For example, type "Order", tenant 3 and source "Main" give "Order#3#Main"; with
                // no current context the name is returned unchanged.
                key = String.Format("{0}#{1}#{2}", typeName, UserContextCore.Current.IdTenant, UserContextCore.Current.DatabaseInfo.DBSource);
            }
            return key;
        }

        public static void Clear(string postfix)
        {
            // GetKey of an empty name yields just the suffix, e.g. "#3#Main", so every entry for
            // the current tenant and source is removed. With no context the suffix is empty, and
            // since every string ends with an empty string, every key matches.
            var key = EDIExtensionCatalog.GetKey("");
            lock (mSyncObject)
            {
                var removable = mData.Keys.Where(x => x.EndsWith(key)).ToList();
                foreach (var t in removable)
                {
                    mData.Remove(t);
                }
            }
        }
    }
}
