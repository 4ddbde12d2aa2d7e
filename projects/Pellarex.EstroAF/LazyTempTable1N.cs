/*
 * Pairs two LazyTempTable parts as master and slave. The constructor names each part by adding
 * Master or Slave to the given name and starts an empty slave cache. The loaded flag is writable
 * only through ILazyData1N, and the public Loaded property only reads it.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Eredita da <see cref="AbstractPagedData1N"/>, per i lazydata
    /// </summary>
    [DataContract]
    [KnownType(typeof(LazyTempTable))] // You indicate LazyTempTable are known type for service for serialization
    public class LazyTempTable1N
        : AbstractPagedData1N, ILazyData1N
    {
        [DataMember]
        private bool mLoaded;

        public LazyTempTable1N(string name) : base()
        {
            iThis.Name = name;

            iThis.Master = new LazyTempTable(name + "Master");
            iThis.Slave = new LazyTempTable(name + "Slave");

            iThis.SlaveCache = new System.Collections.Generic.List<PagerResult>();
        }

        public new bool Loaded
        {

            get { return mLoaded; }
        }

        #region accessing INewPagedData.Master by its properu type
        /// <summary>
        /// These casts throw if the base Master or Slave has been replaced by an object that is not
        /// a LazyTempTable.
        /// </summary>
        public new LazyTempTable Master { get { return (LazyTempTable)iThis.Master; } }
        public new LazyTempTable Slave { get { return (LazyTempTable)iThis.Slave; } }

        #endregion


        bool ILazyData1N.Loaded { get { return mLoaded; } set { mLoaded = value; } }

    }
}
