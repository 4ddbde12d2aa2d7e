using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using System.Runtime.Serialization;

namespace Pellarex.Operativi
{
    #region Viste per Reports
    /// <summary>
    /// One document to generate for a given IdRottura, with its entity, its consolidated source
    /// line ids and the party name. Under DataContractSerializer only [DataMember] members are
    /// serialized, and none of these properties carries one.
    /// </summary>
    [DataContract]
    public class PersistentDocument : PersistentObject
    {
        #region Constructor

        /// <summary>
        /// The list is stored by reference, so later changes made by the caller show up here.
        /// </summary>
        public PersistentDocument(int idRottura, DocumentoOperativoEntity entityDocumento, List<int> righeConsolidateDocumento, string ragioneSociale, TipoAnagrafica tipologiaAnagraficaSorgente)
        {
            this.IdRottura = idRottura;
            this.EntityDocumento = entityDocumento;
            this.RigheConsolidateDocumento = righeConsolidateDocumento;
            this.RagioneSociale = ragioneSociale;
            this.TipologiaAnagraficaSorgente = tipologiaAnagraficaSorgente;
        }
        #endregion Constructor

        #region Public Properties

        public int IdRottura { get; set; }

        public DocumentoOperativoEntity EntityDocumento { get; set; }

        public List<int> RigheConsolidateDocumento { get; set; }

        public string RagioneSociale { get; set; }

        public TipoAnagrafica TipologiaAnagraficaSorgente { get; set; }
        #endregion Public Properties
    }

    #region PersistentDocumentList
    /// <summary>
    /// Implementation of <see cref="PersistentObject"/> for document generation
    /// </summary>
    public class PersistentDocumentList : PersistentObject, System.Collections.Generic.IList<PersistentDocument>
    {
        #region Private Instance Fields

        /// <summary>
        /// Every member delegates to this list, so ordering, null handling and exceptions are those
        /// of List&lt;T&gt;.
        /// </summary>
        private List<PersistentDocument> mList;
        #endregion Private Instance Fields

        #region Constructor and other initialization code
        /// <summary>
        /// Constructor
        /// </summary>
        public PersistentDocumentList() : base()
        {
            mList = new List<PersistentDocument>();
        }

        #endregion Constructor and other initialization code

        #region IList<PersistentDocument> Members

        /// <summary>
        /// Gets element at index
        /// </summary>
        /// <param name="index">index position</param>
        /// <returns>the element at index</returns>
        public PersistentDocument this[int index]
        {
            // Throws ArgumentOutOfRangeException when index is negative or not below Count.
            get { return mList[index]; }
            set { mList[index] = value; }
        }

        /// <summary>
        /// IndexOf element
        /// </summary>
        /// <param name="item">element</param>
        /// <returns>index position</returns>
        public int IndexOf(PersistentDocument item)
        {
            return mList.IndexOf(item);
        }

        /// <summary>
        /// Insert at index
        /// </summary>
        /// <param name="index">index position</param>
        /// <param name="item">element to insert</param>
        public void Insert(int index, PersistentDocument item)
        {
            mList.Insert(index, item);
        }

        /// <summary>
        /// Remove at index
        /// </summary>
        /// <param name="index">index position</param>
        public void RemoveAt(int index)
        {
            mList.RemoveAt(index);
        }

        #endregion IList<PersistentDocument> Members

        #region ICollection<PersistentDocument> Members

        /// <summary>
        /// Adds an element to the collection
        /// </summary>
        /// <param name="item">Item to add</param>
        public void Add(PersistentDocument item)
        {
            // Accepts null and duplicates.
            mList.Add(item);
        }

        /// <summary>
        /// Clear elements of the collection
        /// </summary>
        public void Clear()
        {
            mList.Clear();
        }

        /// <summary>
        /// Controls whether there is an element within the collection
        /// </summary>
        /// <param name="item">Item to check</param>
        /// <returns>true if there is otherwise false</returns>
        public bool Contains(PersistentDocument item)
        {
            // Contains, IndexOf and Remove compare using Equals as defined for PersistentDocument.
            return mList.Contains(item);
        }

        /// <summary>
        /// Copies elements to the array
        /// </summary>
        /// <param name="array">array to copy</param>
        /// <param name="arrayIndex">Index of the array</param>
        public void CopyTo(PersistentDocument[] array, int arrayIndex)
        {
            // Throws when array lacks room for Count elements starting at arrayIndex.
            mList.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Gets number of elements in the collection
        /// </summary>
        public int Count
        {
            get { return mList.Count; }
        }

        /// <summary>
        /// Verfies whether the collection is read only
        /// </summary>
        public bool IsReadOnly
        {
            // List<T> reports false here, so the collection is always writable.
            get { return ((System.Collections.Generic.ICollection<PersistentDocument>)mList).IsReadOnly; }
        }

        /// <summary>
        /// Removes the item from the collection
        /// </summary>
        /// <param name="item">item to remove</param>
        /// <returns>true if item removed otherwise false</returns>
        public bool Remove(PersistentDocument item)
        {
            // Removes only the first matching element.
            return mList.Remove(item);
        }

        #endregion ICollection<PersistentDocument> Members

        #region IEnumerable<PersistentDocument> Members

        /// <summary>
        /// IEnumerable GetEnumerator
        /// </summary>
        /// <returns>enumerated elements</returns>
        public IEnumerator<PersistentDocument> GetEnumerator()
        {
            // The enumerator throws InvalidOperationException if the list is modified while
            // enumerating.
            return ((IEnumerable<PersistentDocument>)mList).GetEnumerator();
        }

        #endregion IEnumerable<PersistentDocument> Members

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return mList.GetEnumerator();
        }

        #endregion IEnumerable Members
    }
    #endregion PersistentDocumentList
    #endregion Viste per Reports
}
