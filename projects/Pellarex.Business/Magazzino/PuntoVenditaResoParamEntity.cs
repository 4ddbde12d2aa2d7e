/*
 * Parameter holder with the same three fields as PuntoVenditaResoEntity, but as plain
 * auto-properties with no notification; DataScontrino stays DateTime.MinValue if left unset.
 */
using System;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
	[DataContract(Namespace = "http://schemas.retail.example/entity")]
	public class PuntoVenditaResoParamEntity : Pellarex.EstroAF.GenericParamEntity
	{
		#region Constructor

		public PuntoVenditaResoParamEntity() { }

		#endregion //Constructor

		#region Properties

		[DataMember]
		public DateTime DataScontrino { get; set; }

		[DataMember]
		public string ProgressivoScontrino { get; set; }

		[DataMember]
		public string MatricolaRegistratore { get; set; }

		#endregion //Properties
	}
}
