/*
 * Abstract result carrying RigaDocumentoOperativoResult rows plus IdProdotto and IdContratto. Only
 * derived types can be instantiated, and Righe stays null until set.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Entity;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Operativi
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public abstract class SelezioneProdottiResult : ResultEntity
	{
		[DataMember]
		public List<RigaDocumentoOperativoResult> Righe
		{
			get;
			set;
		}
		[DataMember]
		public int IdProdotto
		{
			get;
			set;
		}
		[DataMember]
		public int IdContratto
		{
			get;
			set;
		}
	}
}
