/*
 * Plain pair of Receiver and MailType, with no change events or serialization attributes.
 */
using Pellarex.EstroAF;

namespace Configurator
{
    #region TestSendMailResultEntity
    
	public class TestSendMailResultEntity
	{
		#region Fields

		public string Receiver { get; set; }

        public MailType MailType { get; set; }

		#endregion
	}

	#endregion
}
