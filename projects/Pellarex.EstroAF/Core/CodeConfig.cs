/*
 * Describes a code lookup as a data contract: the view it reads, the card it links to and a list
 * of search keys. The unique, edit and label keys are derived from SearchKeys by their flags and
 * cached in private fields, so they are never serialized and are rebuilt from the list after
 * deserialization. IsConfigDB has no DataMember and is therefore not part of the contract.
 */
namespace Pellarex.EstroAF.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(SearchKeyInfo))]
    public class CodeConfig
    {
        /// <summary>
        /// Caches for UniqueKey, EditKey and LabelKey; they are not cleared when SearchKeys is
        /// replaced or changed, so a cached key can outlive the list it came from.
        /// </summary>
        private SearchKeyInfo mUK;
        private SearchKeyInfo mEK;
        private SearchKeyInfo mLK;

        public CodeConfig()
        {
            this.SearchKeys = new List<SearchKeyInfo>();
        }

        [DataMember]
        public string ViewName { get; set; }

        [DataMember]
        public string Description { get; set; }

        [IgnoreDataMember]
        public SearchKeyInfo UniqueKey
        {
            get
            {
                if (this.mUK == null)
                {
                    // Takes the first key flagged IsUniqueKey; if none is flagged the cache stays
                    // null and the search runs again on every read.
                    this.mUK = this.SearchKeys.FirstOrDefault(a => a.IsUniqueKey);
                }
                return this.mUK;
            }
        }

        [IgnoreDataMember]
        public SearchKeyInfo EditKey
        {
            get
            {
                if (this.mEK == null)
                {
                    // First key flagged IsEditKey; a null result is searched again on the next
                    // read.
                    this.mEK = this.SearchKeys.FirstOrDefault(a => a.IsEditKey);
                }
                return this.mEK;
            }
        }

        [IgnoreDataMember]
        public SearchKeyInfo LabelKey
        {
            get
            {
                if (this.mLK == null)
                {
                    // First key flagged IsLabelKey; a null result is searched again on the next
                    // read.
                    this.mLK = this.SearchKeys.FirstOrDefault(a => a.IsLabelKey);
                }
                return this.mLK;
            }
        }

        [DataMember]
        public string LinkedCardField { get; set; }

        [DataMember]
        public string LinkedCard { get; set; }

        [DataMember]
        public Int16 CodeType { get; set; }

        [DataMember]
        public List<SearchKeyInfo> SearchKeys { get; set; }

        /// <summary>
        /// Not a DataMember, so its value is lost when the object is serialized.
        /// </summary>
        public Boolean IsConfigDB { get; set; }

        [DataMember]
        public Boolean IsFromCatalog { get; set; }

        [DataMember]
        public Boolean IsFromScript { get; set; }

        [DataMember]
        public Boolean IsOverride { get; set; }

        [DataMember]
        public string QuickInsertQualifiedAssemblyName { get; set; }
    }
}
