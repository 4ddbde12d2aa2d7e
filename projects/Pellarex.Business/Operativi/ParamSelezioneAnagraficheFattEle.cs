/*
 * Parameter entity that adds a VAT-number filter and a tax-code filter to the inherited
 * GenericParamEntity parameters.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Operativi
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class ParamSelezioneAnagraficheFattEle : GenericParamEntity
	{
		[DataMember]
		public string PartitaIva { get; set; }
		[DataMember]
		public string CodiceFiscale { get; set; }
	}
}
