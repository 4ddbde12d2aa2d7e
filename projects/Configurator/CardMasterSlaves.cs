/*
 * Serializable contracts describing a master table with its primary key and a list of slave
 * tables, each SlaveInfo giving the slave's table, primary key, foreign key and whether it is
 * one-to-many.
 */
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Configurator
{
    #region CardMasterSlave

    [DataContract]
    [KnownType(typeof(SlaveInfo))]
    public class CardMasterSlaves : EntityDataInfoBase
    {
        #region Fields

        [DataMember]
        public String Master { get; set; }

        [DataMember]
        public String MasterPrimaryKey { get; set; }

        [DataMember]
        public List<SlaveInfo> Slaves { get; set; }

        #endregion
    }

    #endregion






    #region SlaveInfo

    [DataContract]
    public class SlaveInfo
    {
        #region Fields

        [DataMember]
        public String Table { get; set; }

        [DataMember]
        public String PrimaryKey { get; set; }

        [DataMember]
        public String ForeignKey { get; set; }

        [DataMember]
        public Boolean SlaveOneToMany { get; set; }

        #endregion
    }

    #endregion
}
