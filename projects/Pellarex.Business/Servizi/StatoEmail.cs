/*
 * Serializable email states with fixed numeric values from 0 to 4.
 */
using System.Runtime.Serialization;
namespace Pellarex.Servizi
{
	[DataContract]
	public enum StatoEmail
	{
		[EnumMember]
		InUscita = 0,
		[EnumMember]
		Inviata = 1,
		[EnumMember]
		InvioFallito = 2,
		[EnumMember]
		Cancellato = 3,
        [EnumMember]
        Nessuno = 4
	}
}
