/*
 * Parameter holder for ImportoPagamento, ImportoBuono and NumeroBuoni. All three are passed as
 * plain strings through auto-properties, with no change notification or validation.
 */
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
	[DataContract(Namespace = "http://schemas.retail.example/entity")]
	public class PuntoVenditaImportoPagamentoParamEntity : Pellarex.EstroAF.GenericParamEntity
	{
		#region Constructor

		public PuntoVenditaImportoPagamentoParamEntity() { }

		#endregion //Constructor

		#region Properties

		[DataMember]
		public string ImportoPagamento { get; set; }

		[DataMember]
		public string ImportoBuono { get; set; }

		/// <summary>
		/// The blank line does not detach the attribute, so NumeroBuoni is still a DataMember.
		/// </summary>
		[DataMember]

		public string NumeroBuoni { get; set; }

		#endregion //Properties
	}
}
