/*
 * Parameter object passed to GetTestEmailResult, carrying the receiver, mail settings, DBSource,
 * user name, signature and layout.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Configurator
{
    #region TestMailParamEntity
    [DataContract]
	public class TestMailParamEntity : GenericParamEntity
	{
		#region Fields

		[DataMember]
		public String Receiver { get; set; }

		[DataMember]
		public DBSourceMailConfig MailSettings { get; set; }

		/// <summary>
		/// These empty-string initializers run in the constructor, so DataContractSerializer, which
		/// skips it, leaves members missing from the payload null.
		/// </summary>
		[DataMember]
		public String DBSource { get; set; } = string.Empty;

        [DataMember]
        public String UserName { get; set; } = string.Empty;


        [DataMember]
        public String Signature { get; set; } = string.Empty;


        [DataMember]
        public String EmailLayout { get; set; }

		#endregion
	}

	#endregion
}
