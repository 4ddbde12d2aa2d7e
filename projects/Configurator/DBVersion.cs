/*
 * Serialized version report with the database Release, the ApplicationRelease, an UpdateType from
 * VersionEnum and a NeedUpdate flag; it has no logic, so NeedUpdate is whatever the producer set.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Configurator
{
    #region DBVersion
    [DataContract]
	public class DBVersion : EntityDataInfoBase
	{
		#region Fields

		[DataMember]
		public String Release { get; set; }

        [DataMember]
        public String ApplicationRelease { get; set; }

        [DataMember]
        public VersionEnum UpdateType { get; set; }

		[DataMember]
		public Boolean NeedUpdate { get; set; }


		#endregion
	}
	#endregion
}
