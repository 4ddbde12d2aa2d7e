/*
 * Holds the values of a set of runtime-defined fields, one storage entry per FieldColumnInfo, each
 * starting at DBHelper's default for its column type. Lookups match names ignoring case but store
 * under the definition's own spelling. The indexer setter calls the optional changing and changed
 * delegates around each write. Update reconciles storage with a new definition list, keeping the
 * values of fields whose name and type still match. Definitions and the value dictionary are the
 * serialized members.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    [DataContract(Namespace = "http://www.framework.example/entity")]
    public class ExtensionsStorage
    {
        [DataMember]
        public ReadOnlyCollection<FieldColumnInfo> Definitions
        {
            get;
            private set;
        }

        Action<string> mRaisePropertyChangedDelegate;
        Action<string> mRaisePropertyChangingDelegate;

        [DataMember]
        Dictionary<string, object> mStorage = new Dictionary<string, object>();

        /// <summary>
        /// Leaves Definitions null; every lookup and Update read it, so it must be filled first, as
        /// data contract deserialization does.
        /// </summary>
        public ExtensionsStorage()
        {
        }

        /// <summary>
        /// A name repeated exactly makes Dictionary.Add throw ArgumentException.
        /// </summary>
        internal ExtensionsStorage(List<FieldColumnInfo> definitions)
        {
            if (definitions == null)
                throw new ArgumentNullException();

            Definitions = new ReadOnlyCollection<FieldColumnInfo>(definitions);
            foreach (var definition in definitions)
            {
                mStorage.Add(definition.Name, DBHelper.GetDefaultValue(definition.ColumnType));
            }
        }
        public Type GetPropertyType(string name)
        {
            return Definitions.First(a => a.Name.ToLower() == name.ToLower()).ColumnType;
        }

        public bool Contains(string name)
        {
            return Definitions.FirstOrDefault(a => a.Name.ToLower() == name.ToLower()) != null;
        }

        public int Count { get { return Definitions.Count; } }
        /// <summary>
        /// A name matching no definition makes First throw InvalidOperationException, on get and
        /// set alike.
        /// </summary>
        public object this[string name]
        {
            get
            {
                name = GetCaseInsensitiveKey(name);
                return mStorage[name];
            }
            set
            {
                name = GetCaseInsensitiveKey(name);
                // The != compares object references, so a freshly boxed value type counts as
                // changed even when equal in value, and both delegates fire.
                if (mStorage[name] != value)
                {
                    if (mRaisePropertyChangingDelegate != null)
                        mRaisePropertyChangingDelegate(name);
                    SetValue(name, value);
                    if (mRaisePropertyChangedDelegate != null)
                        mRaisePropertyChangedDelegate(name);
                }
            }
        }

        private void SetValue(string name, object value)
        {
            // Enums are stored as int; the unboxing cast needs an enum whose underlying type is
            // int, or it throws InvalidCastException.
            mStorage[name] = value != null && value.GetType().IsEnum
                ? (int)value 
                : value;
        }

        private string GetCaseInsensitiveKey(string name)
        {
            // Maps a spelling such as "price" to the defined "Price", the key mStorage actually
            // uses.
            return Definitions.First(a => a.Name.ToLower() == name.ToLower()).Name;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal Action<string> RaisePropertyChangedDelegate
        {
            get { return mRaisePropertyChangedDelegate; }
            set
            {
                if (mRaisePropertyChangedDelegate != value)
                    mRaisePropertyChangedDelegate = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal Action<string> RaisePropertyChangingDelegate
        {
            get { return mRaisePropertyChangingDelegate; }
            set
            {
                if (mRaisePropertyChangingDelegate != value)
                    mRaisePropertyChangingDelegate = value;
            }
        }

        /// <summary>
        /// Use internally
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Update(List<FieldColumnInfo> newDefinitions)
        {
            // Example: old {Price:Decimal, Note:String} and new {price:Decimal, Note:Int32} match
            // only on "price:Decimal". Note's value is dropped, Price's value moves to key
            // "price", and Note is added again with the Int32 default. No delegates are called
            // here.
            var oldDefinitions = Definitions.ToList();
            var resultJoin = oldDefinitions.Join(newDefinitions, a => a.Name.ToLower() + ":" + a.ColumnType.Name, b => b.Name.ToLower() + ":" + b.ColumnType.Name, (a, b) => a);

            foreach (var item in oldDefinitions.Except(resultJoin))
            {
                mStorage.Remove(item.Name);
            }

            // A kept field whose name changed only in letter case moves to the new spelling.
            var renamed = oldDefinitions.Join(newDefinitions, a => a.Name.ToLower() + ":" + a.ColumnType.Name, b => b.Name.ToLower() + ":" + b.ColumnType.Name, (a, b) => new { Old = a.Name, New = b.Name })
                .Where(p => p.Old != p.New)
                .Select(p => new { p.Old, p.New, Value = mStorage[p.Old] })
                .ToList();
            // All old spellings go before any new one is written, so no removal can delete a value
            // just moved.
            foreach (var item in renamed)
            {
                mStorage.Remove(item.Old);
            }
            foreach (var item in renamed)
            {
                mStorage[item.New] = item.Value;
            }

            // New definitions with no match in resultJoin are the added fields.
            foreach (var item in newDefinitions.Except(newDefinitions.Join(resultJoin, a => a.Name.ToLower() + ":" + a.ColumnType.Name, b => b.Name.ToLower() + ":" + b.ColumnType.Name, (a, b) => a)))
            {
                mStorage.Add(item.Name, DBHelper.GetDefaultValue(item.ColumnType));
            }
            Definitions = new ReadOnlyCollection<FieldColumnInfo>(newDefinitions);
        }
    }
}
