/*
 * Parameter holder for Articolo, the GestitoLotti and GestitoMatricole flags, lot and serial data
 * as pairs of an int id and a string code, and IdRiga. Every member is a plain auto-property, so
 * assigning a value raises no change notification.
 */
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
	/// <summary>
	/// No Namespace is given, so this type serializes under the default contract namespace derived
	/// from Pellarex.Magazzino, not the one used by the PuntoVendita entities.
	/// </summary>
	[DataContract]
	public class ParametriDettagliPV : Pellarex.EstroAF.GenericParamEntity
	{
		#region Constructor / Destructor

		public ParametriDettagliPV() { }

		#endregion // Constructor / Destructor

		#region Properties

		[DataMember]
		public string Articolo { get; set; }

		[DataMember]
		public bool GestitoLotti { get; set; }

		[DataMember]
		public bool GestitoMatricole { get; set; }

		[DataMember]
		public int IdLotto { get; set; }

		[DataMember]
		public string Lotto { get; set; }

		[DataMember]
		public int IdMatricola { get; set; }

		[DataMember]
		public string Matricola { get; set; }

		[DataMember]
		public int IdRiga { get; set; }

		#endregion // Properties

	} // Fine Classe ParametriDettagliPV

} // Fine NameSpace Pellarex.Magazzino
