/*
 * Describes one search key of a code lookup: table, field, data type, the flags that make it the
 * unique, edit or label key, and the list it shows. CodeConfig picks its keys from these flags.
 * The comparison operator is derived from DataType and not serialized, and Sql has no DataMember,
 * so it lives only in memory.
 */
namespace Pellarex.EstroAF.Core
{
    using System;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(DataType))]
    public class SearchKeyInfo
    {
        [DataMember]
        public Int16 KeyNumber { get; set; }

        [DataMember]
        public string SearchTable { get; set; }

        [DataMember]
        public string SearchField { get; set; }

        [DataMember]
        public string TypeName { get; set; }

        [DataMember]
        public DataType DataType { get; set; }

        [IgnoreDataMember]
        public Operator Operator
        {
            // Strings are matched with Like and every other data type with Equal, so a String key
            // gets Like and an Int32 key gets Equal.
            get { return this.DataType == DataType.String ? Operator.Like : Operator.Equal; }
        }

        [DataMember]
        public Boolean IsUniqueKey { get; set; }

        [DataMember]
        public Boolean IsEditKey { get; set; }

        [DataMember]
        public Boolean IsLabelKey { get; set; }

        [DataMember]
        public string KeyDescription { get; set; }

        /// <summary>
        /// Not a DataMember, so it is dropped on serialization.
        /// </summary>
        public string Sql { get; set; }

        [DataMember]
        public String ItemName { get; set; }

        [DataMember]
        public String ListName { get; set; }

        [DataMember]
        public String ColumnDefinitions { get; set; }

        [DataMember]
        public String ListDescription { get; set; }

        [DataMember]
        public Boolean IsFromCatalog { get; set; }

        [DataMember]
        public Boolean IsOverride { get; set; }
        [DataMember]
        public Boolean IsFromScript { get; set; }
    }
}
