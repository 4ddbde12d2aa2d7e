/*
 * Pairs two LazyPagedData sets as master and slave. The constructor names each part by adding
 * Master or Slave to the given name and starts an empty slave cache. The new Master and Slave
 * properties cast the base members to LazyPagedData, and the loaded flag is writable only through
 * ILazyData1N.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Eredita da <see cref="AbstractPagedData1N"/>, per i lazydata
    /// </summary>
    [DataContract]
    [KnownType(typeof(LazyPagedData))] // You indicate LazyPagedData are known type for service for serialization
    public class LazyPagedData1N
        : AbstractPagedData1N, ILazyData1N
    {
        [DataMember]
        private bool mLoaded;

        public LazyPagedData1N(string name) : base()
        {
            iThis.Name = name;

            iThis.Master = new LazyPagedData(name + "Master");
            iThis.Slave = new LazyPagedData(name + "Slave");

            iThis.SlaveCache = new System.Collections.Generic.List<PagerResult>();
        }

        public new bool Loaded
        {
            get { return mLoaded; }
        }

        #region accessing INewPagedData.Master by its properu type
        /// <summary>
        /// The cast throws if iThis.Master has been replaced by an object that is not a
        /// LazyPagedData.
        /// </summary>
        public new LazyPagedData Master { get { return (LazyPagedData)iThis.Master; } }
        public new LazyPagedData Slave { get { return (LazyPagedData)iThis.Slave; } }

        #endregion

        bool ILazyData1N.Loaded { get { return mLoaded; } set { mLoaded = value; } }

    }
}
