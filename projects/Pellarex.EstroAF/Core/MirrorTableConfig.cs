/*
 * Configures mirroring of a table across database sources: the master side lists its slaves in
 * DBSourceSlaves, while SlaveConfig marks this table as a slave. IsSlave is derived from
 * SlaveConfig and is not serialized.
 */
namespace Pellarex.EstroAF.Core
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;

	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class MirrorTableConfig
	{
		public MirrorTableConfig()
		{
			// Only the slave list is created; SlaveConfig stays null, so IsSlave starts false.
			this.DBSourceSlaves = new List<MirrorTableSlaveConfig>();
		}

		[DataMember]
		public Boolean ConfigEnabled { get; set; }

		[DataMember]
		public String DBSourceMaster { get; set; }

		[IgnoreDataMember]
		public Boolean IsSlave
		{
			// True exactly when SlaveConfig is set; clearing SlaveConfig turns it back to false.
			get { return this.SlaveConfig != null; }
		}

		[DataMember]
		public MirrorTableSlaveConfig SlaveConfig { get; set; }

		[DataMember]
		public List<MirrorTableSlaveConfig> DBSourceSlaves { get; set; }
	}

	/// <summary>
	/// One mirror slave's settings: its source, whether modifications are allowed and the message
	/// shown, delete checking, excluded fields and sync profile.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class MirrorTableSlaveConfig
	{
		[DataMember]
		public string DBSourceSlave { get; set; }

		[DataMember]
		public Boolean EnableActionModify { get; set; }

		[DataMember]
		public String ModifyMessage { get; set; }

		[DataMember]
		public Boolean CheckDeleteOnSlaves { get; set; }

		[DataMember]
		public string ExcludeFieldList { get; set; }

		[DataMember]
		public string CodSyncProfile { get; set; }

	}

}
