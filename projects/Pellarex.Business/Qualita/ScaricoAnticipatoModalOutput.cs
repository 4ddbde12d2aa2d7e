/*
 * Returns from the early-unload modal the ids of the detail rows that were unloaded together with
 * any messages.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Qualita
{
	public class ScaricoAnticipatoModalOutput
	{
		public ScaricoAnticipatoModalOutput()
		{
			// Both members start non-null and empty, so callers can add to them directly.
			IdRigaDettagliScaricati = new List<int>();
			MessageList = new MessageList();
		}

		[DataMember]
		public List<int> IdRigaDettagliScaricati { get; set; }

		[DataMember]
		public MessageList MessageList { get; set; }
}
}
