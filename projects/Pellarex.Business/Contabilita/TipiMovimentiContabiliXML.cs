/*
 * Same shape as LivelloContiMaskXML: one XML string set in the constructor, serialized from the
 * private field and read through TreeXml.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class TipiMovimentiContabiliXML : EntityDataInfoBase
	{
		[DataMember]
		private string mTreeXml;

		public TipiMovimentiContabiliXML(string treeXml)
		{
			mTreeXml = treeXml;
		}

		public string TreeXml
		{
			get
			{
				return mTreeXml;
			}
		}

	}
}
