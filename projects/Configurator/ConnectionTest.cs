/*
 * Result of a connection test as returned under key ConnectionTest: an overall Success flag, the
 * Database name and whether that database is available, all plain serialized members.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Configurator
{
    #region ConnectionTest

    [DataContract]
    public class ConnectionTest : EntityDataInfoBase
    {
        #region Fields

        [DataMember]
        public Boolean Success { get; set; }

        [DataMember]
        public String Database { get; set; }

        [DataMember]
        public Boolean DataBaseAvailable { get; set; }

        #endregion
    }

    #endregion
}
