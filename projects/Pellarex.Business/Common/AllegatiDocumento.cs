/*
 * Carries a document's identifiers together with its DMS attachments as a serializable entity. The
 * second constructor fills only Attachment, so AttachmentsList stays null.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
	/// <summary>
	/// No Namespace is given here, so the serializer's default contract namespace applies.
	/// </summary>
	[DataContract]
	public class AllegatiDocumento : EntityDataInfoBase
	{
		public AllegatiDocumento() { }		

		public AllegatiDocumento(DMSDocInfo attachment)
		{
			Attachment = attachment;
		}

		[DataMember()]
		[Column(Name = "IdDocumento")]
		public string IdDocumento { get; set; }

		[DataMember()]
		[Column(Name = "IDDoc")]
		public int IDDoc { get; set; }

		[DataMember()]
		public List<DMSDocInfo> AttachmentsList { get; set; }

		[DataMember()]
		public DMSDocInfo Attachment { get; set; }
	}
}
