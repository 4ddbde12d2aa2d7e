/*
 * Report entity whose validation override is empty, so it never calls the base checks and never
 * adds messages.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino.ReportEntity
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class StrutturaDistintaBaseReportEntity : Common.InvioMailBaseReportEntity
	{
		/// <inheritdoc />
		protected override void OnIsValid(MessageList messageList)
		{
		}
	}
}
