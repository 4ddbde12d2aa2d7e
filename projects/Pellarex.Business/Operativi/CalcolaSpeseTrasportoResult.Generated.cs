/*
 * Data-contract result that returns a list of RigaServizioTrasportoEdi rows and a decimal
 * SpeseTrasporto amount, on top of what ResultEntity carries.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Entity;
using Pellarex.Common;

namespace Pellarex.Operativi
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class CalcolaSpeseTrasportoResult : ResultEntity
	{
		[DataMember]
		public List<RigaServizioTrasportoEdi> ServiziValorizzati
		{
			get;
			set;
		}
		[DataMember]
		public decimal SpeseTrasporto
		{
			get;
			set;
		}
	}
}
