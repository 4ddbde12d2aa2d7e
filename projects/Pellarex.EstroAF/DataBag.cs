using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Runtime.Serialization;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// This class stores a collection of data objects (string, int, decimal etc.). It is meant to be passed to and from services in void methods. 
    /// In this way there are not limitation to the number of passed objects to and from such services.
    /// </summary>
    [DataContract]
    public sealed class DataBag : IEnumerable
    {
        /// <summary>
        /// Marks a string value as a serialized list. The indexer strips exactly 4 characters, so
        /// this prefix must stay 4 characters long.
        /// </summary>
        private const string LIST_PREFIX = "##@@";

        /// <summary>
        /// Lists are stored here as prefixed serialized strings, so this dictionary carries them as
        /// plain strings.
        /// </summary>
        [DataMember]
        private Dictionary<string, object> mDictionary;

        /// <summary>
        /// Simple constructor.
        /// </summary>
        public DataBag()
        {
            mDictionary = new Dictionary<string, object>();
        }

        /// <summary>
        /// Add a DataTable to the DataBag.
        /// </summary>
        /// <param name="key">The object key</param>
        /// <param name="dt">The DataTable</param>
        [EditorBrowsable(EditorBrowsableState. Never)]
        public void Add(string key, DataTable dt)
        {
            // Dictionary.Add throws ArgumentException on a duplicate key and ArgumentNullException
            // on a null key. The same holds for every Add overload.
            mDictionary.Add(key, dt);
        }

        /// <summary>
        /// Add a string to the DataBag.
        /// </summary>
        /// <param name="key">The object key</param>
        /// <param name="value">The string value</param>
        public void Add(string key, string value)
        {
            mDictionary.Add(key, value);
        }

        /// <summary>
        /// Add a int to the DataBag.
        /// </summary>
        /// <param name="key">The object key</param>
        /// <param name="value">The int value</param>
        public void Add(string key, int value)
        {
            mDictionary.Add(key, value);
        }

        /// <summary>
        /// Add a DateTime to the DataBag.
        /// </summary>
        /// <param name="key">The object key</param>
        /// <param name="value">The DateTime value</param>
        public void Add(string key, DateTime value)
        {
            mDictionary.Add(key, value);
        }

        /// <summary>
        /// Add a short to the DataBag.
        /// </summary>
        /// <param name="key">The object key</param>
        /// <param name="value">The short value</param>
        public void Add(string key, short value)
        {
            mDictionary.Add(key, value);
        }

        /// <summary>
        /// Add a bool to the DataBag.
        /// </summary>
        /// <param name="key">The object key</param>
        /// <param name="value">The bool value</param>
        public void Add(string key, bool value)
        {
            mDictionary.Add(key, value);
        }

        /// <summary>
        /// Add a decimal to the DataBag.
        /// </summary>
        /// <param name="key">The object key</param>
        /// <param name="value">The decimal value</param>
        public void Add(string key, decimal value)
        {
            mDictionary.Add(key, value);
        }

        public void Add(string key, double value)
        {
            mDictionary.Add(key, value);
        }

        /// <summary>
        /// Add the paged data to the DataBag.
        /// </summary>
        /// <param name="pagedData">The paged data.</param>
        public void Add(AbstractPagedData pagedData)
        {
            // The key is the paged data's Name, so two paged data sets with the same name cannot
            // both be added.
            mDictionary.Add(pagedData.Name, pagedData);
        }

        /// <summary>
        /// Add the paged data to the DataBag.
        /// </summary>
        /// <param name="pagedData1N">The paged data 1:N.</param>
        public void Add(AbstractPagedData1N pagedData1N)
        {
            mDictionary.Add(pagedData1N.Name, pagedData1N);
        }

        /// <summary>
        /// Add a IEnumerable to the DataBag.
        /// </summary>
        /// <param name="key">The object key</param>
        /// <param name="data">The IEnumerable.</param>
        public void Add(string key, IList data)
        {
            // We serialize IEnumerables.
            string stream = SerializeHelper.DataContractSerialize(data);
            
            // The list is stored as a serialized copy. Reading it back returns a new list, not the
            // instance passed in, and later changes to that instance are not seen.
            mDictionary.Add(key, LIST_PREFIX + stream);
        }

        public void Add(string key, IObservableList1N data)
        {
            // We serialize IEnumerables.
            string stream = SerializeHelper.DataContractSerialize(data);

            mDictionary.Add(key, LIST_PREFIX + stream);
        }

        /// <summary>
        /// Determine whether the data bag contains the given key.
        /// </summary>
        /// <param name="key">The data key.</param>
        /// <returns>
        /// True if the data key has already been added.
        /// </returns>
        public bool Contains(string key)
        {
            return mDictionary.ContainsKey(key);
        }

        /// <summary>
        /// Determine whether the data bag is empty.
        /// </summary>
        /// <returns>True if the data bag is empty.</returns>
        public bool IsEmpty
        {
            get
            {
                return mDictionary.Count <= 0;
            }
        }

        /// <summary>
        /// Gets all the keys in the DataBag.
        /// </summary>
        /// <returns>A collection of the keys contained in the DataBag.</returns>
        public Dictionary<string, object>.KeyCollection Keys
        {
            get
            {
                return mDictionary.Keys;
            }
        }
        
        /// <summary>
        /// Retrieve an object from the DataBag.
        /// </summary>
        /// <typeparam name="T">The return type</typeparam>
        /// <param name="key">The object key</param>
        /// <returns></returns>
        public T Get<T>(string key)
        {
            // Throws InvalidCastException when the stored or deserialized value is not a T.
            return (T)this[key];
        }

        /// <summary>
        /// Retrieve an object from the DataBag.
        /// </summary>
        /// <param name="key">The object key</param>
        /// <returns></returns>
        public object this[string key]
        {
            get
            {
                // A missing key throws KeyNotFoundException.
                var obj = mDictionary[key];
                    
                string valueAsString = obj as string;
            
                // Any string starting with the prefix is deserialized, including one added through
                // Add(string, string).
                if (valueAsString != null && valueAsString.StartsWith(LIST_PREFIX))
                {
                    // 4 is the length of LIST_PREFIX.
                    return SerializeHelper.DataContractDeserialize(valueAsString.Substring(4));
                }

                return obj;
            }

            set
            {
                // Unlike Add, the setter overwrites an existing key. Only IList values are
                // serialized on this path.
                if (value is IList)
                    mDictionary[key] = LIST_PREFIX + SerializeHelper.DataContractSerialize(value);
                else
                    mDictionary[key] = value;
            }
        }

        /// <summary>
        /// Remove an object from the DataBag. 
        /// </summary>
        /// <param name="key"></param>
        public void Remove(string key)
        {
            // Removing a key that is not present does nothing.
            mDictionary.Remove(key);
        }

        /// <summary>
        /// Expose the enumerator implementation.
        /// </summary>
        /// <returns></returns>
        public IEnumerator GetEnumerator()
        {
            // Yields KeyValuePair<string, object> with the raw stored values, so list entries
            // appear as prefixed strings, not lists.
            return mDictionary.GetEnumerator();
        }
    }
}
