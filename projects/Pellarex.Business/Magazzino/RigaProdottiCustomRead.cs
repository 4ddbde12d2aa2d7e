/*
 * Plain read model for a product row. Quantita, ValoreUnitario, the four Sconto values and
 * ScontoAValore are decimals here, unlike the string fields of PuntoVenditaModificaRigaEntity. It
 * has auto-properties only, so nothing is notified on assignment.
 */
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
	/// <summary>
	/// No Namespace is given, so the default contract namespace for Pellarex.Magazzino applies.
	/// </summary>
	[DataContract]
	public class RigaProdottiCustomRead : Pellarex.EstroAF.AbstractBindableEntity
	{
		#region Constructor / Destructor

		public RigaProdottiCustomRead() { }

		#endregion // Constructor / Destructor

		#region Properties

		[DataMember]
		public string Prodotto { get; set; }

		[DataMember]
		public decimal Quantita { get; set; }

		[DataMember]
		public decimal ValoreUnitario { get; set; }

		[DataMember]
		public decimal Sconto1 { get; set; }

		[DataMember]
		public decimal Sconto2 { get; set; }

		[DataMember]
		public decimal Sconto3 { get; set; }

		[DataMember]
		public decimal Sconto4 { get; set; }

		[DataMember]
		public decimal ScontoAValore { get; set; }

		#endregion // Properties

	} // Fine Class RigaProdottiCustomRead

} // Fine NameSpace Pellarex.Magazzino
