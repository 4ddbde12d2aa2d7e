/*
 * Persisted link row between a document (IdDoc) and another document or one of its lines. It is
 * mapped to table columns through Column attributes and exchanged as a data contract.
 */
using System.Runtime.Serialization ;

using System ;

using Pellarex.EstroAF ;

using Pellarex.Analitica ;
using Pellarex.Anagrafiche ;
using Pellarex.Contabilita ;
using Pellarex.DistintaBase ;



namespace Pellarex.Produzione
{
	[DataContract(Namespace="http://www.pellarex.it/entity")]
	public class OrdineProduzioneDocumentiLink : Pellarex.EstroAF.AbstractUpdatableEntity	{
		
		
		/// <summary>
		/// Several property names differ from their columns (IdDoc, IdDocLink, TipoLink). Mapping
		/// follows the Column Name, so renaming a property leaves its column unchanged.
		/// </summary>
		[DataMember]
		[Column(Name="IdDoc")]
		public int IdDocumento
		{
			get;
			set ;
		}
		
		[DataMember]
		[Column(Name="IdDocLink")]
		public int IdDocumentoLink
		{
			get;
			set ;
		}
		
		[DataMember]
		[Column(Name="IdRigaLink")]
		public int IdRigaLink
		{
			get;
			set ;
		}
		
		/// <summary>
		/// Holds the linked document's type as a TipologiaDocumento enum value in column TipoLink.
		/// </summary>
		[DataMember]
		[Column(Name="TipoLink")]
		public Enum.TipologiaDocumento TipoDocumentoLink
		{
			get;
			set ;
		}
		
		[DataMember]
		[Column(Name="LinkManuale")]
		public bool LinkManuale
		{
			get;
			set ;
		}
		
		[DataMember]
		[Column(Name="Modificato")]
		public bool Modificato
		{
			get;
			set ;
		}
		
		[DataMember]
		[Column(Name="IsSelected")]
		public bool IsSelected
		{
			get;
			set ;
		}


	}  // class OrdineProduzioneDocumentiLink
	
} // namespace Pellarex.Produzione
