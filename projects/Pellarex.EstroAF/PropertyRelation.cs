/*
 * Links a master property name to a slave property name with a DataType, all set by the
 * constructor.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Xml.Schema;
using Newtonsoft.Json;
using System.Linq.Expressions;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    [DataContract]
    public class PropertyRelation
    {
        public PropertyRelation(string propertyMaster, string propertySlave, DataType dataType)
        {
            mPropertyMaster = propertyMaster;
            mPropertySlave = propertySlave;
            mDataType = dataType;
        }

        /// <summary>
        /// The fields themselves are public DataMembers: they are what gets serialized, and code
        /// can write them directly, past the get-only properties.
        /// </summary>
        [DataMember]
        public string mPropertyMaster;

        public string PropertyMaster
        {
            get
            {
                return mPropertyMaster;
            }
        }
  
        [DataMember]
        public string mPropertySlave;

        public string PropertySlave
        {
            get
            {
                return mPropertySlave;
            }
        }

        [DataMember]
        public DataType mDataType;

        public DataType DataType
        {
            get
            {
                return mDataType;
            }
        }
    }
}
