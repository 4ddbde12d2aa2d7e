/*
 * Exposes the base class's result rows, typed as RigaMovimentoResult, in place of the inherited
 * member.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Collections.Generic;
using Pellarex.Enum;
using System.Runtime.Serialization;
using System.Linq;

namespace Pellarex.Magazzino
{
	[KnownType(typeof(RigaMovimentoResult))]
	public class EsplosioneDistintaBaseEntityDataInfoMagazzino : EsplosioneDistintaBaseEntityDataInfo
	{
		[DataMember]
		public new List<RigaMovimentoResult> RigheDocumentoResult
		{
			get
			{
				// Each read builds a new list, so changes to the returned list do not reach the
				// base rows. Any row that is not a RigaMovimentoResult makes Cast throw
				// InvalidCastException. Assignments are ignored.
				return base.RigheDocumentoResult.Cast<RigaMovimentoResult>().ToList();
			}
			set
			{
			}
		}
    }
}
