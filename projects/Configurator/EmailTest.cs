/*
 * Result of an e-mail test; when created with new, Success starts false and Messages starts as an
 * empty MessageList, while a deserialized instance takes both from the payload only.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Configurator
{
    #region EmailTest

    [DataContract]
    public class EmailTest : EntityDataInfoBase
	{
        #region Constructors

        public EmailTest()
        {
            Success = false;
            Messages = new MessageList();
        }

        #endregion

		#region Fields

		[DataMember]
		public Boolean Success { get; set; }

		[DataMember]
		public MessageList Messages { get; set; }

		#endregion
	}

	#endregion
}
