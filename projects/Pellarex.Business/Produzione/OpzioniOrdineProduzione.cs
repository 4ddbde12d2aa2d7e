/*
 * Per-order production options sent as a data contract under the short member names O1 to O6. Each
 * flag's wire name stays fixed even if the property is renamed.
 */
using System.Runtime.Serialization ;


using Pellarex.EstroAF ;
using Pellarex.Common ;

using Pellarex.Anagrafiche ;



namespace Pellarex.Produzione	{
	[DataContract(Namespace="http://www.pellarex.it/entity")]
	public class OpzioniOrdineProduzione	{

		[DataMember(Name="O1")]
		public bool StampaDocumento	{
			get;
			set ;
		}
		
		[DataMember(Name="O2")]
		public bool NumeraDocumento	{
			get;
			set ;
		}
		
		[DataMember(Name="O3")]
		public bool RegistraDocumento	{
			get;
			set ;
		}
		
		[DataMember(Name="O4")]
		public bool ForzaStatoInCorso	{
			get;
			set ;
		}
		
		[DataMember(Name="O5")]
		public bool ForzaStatoChiuso	{
			get;
			set ;
		}
		
		/// <summary>
		/// Changing any DataMember Name breaks payloads that were serialized earlier.
		/// </summary>
		[DataMember(Name="O6")]
		public bool FromMRP	{
			get;
			set ;
		}
	
	}  // class OpzioniOrdineProduzione

} // Pellarex.Produzione
