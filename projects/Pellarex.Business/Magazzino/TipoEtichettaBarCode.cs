using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Magazzino
{
	/// <summary>
	/// DataMember carries no Name here, so each property name is its wire name and renaming a
	/// property changes the contract. Unset enum properties hold their zero value.
	/// schemaImportazioneEDI has no Column mapping and travels only through serialization. The
	/// properties are auto-properties and raise no notifications.
	/// </summary>
	[DataContract(Namespace="http://www.pellarex.it/entity")]
	public class TipoEtichettaBarCode : EntityDataInfoBase
	{
		private string mTipoEtichetta;

		/// <summary>
		/// Get or set the TipoEtichetta property
		/// </summary>
		[DataMember]
		[Column(Name="CodTipoEtichetta")]
		public string TipoEtichetta { get; set; }

		/// <summary>
		/// Get or set the Descrizione property
		/// </summary>
		[DataMember]
		[Column(Name="Descrizione")]
		public string Descrizione { get; set; }

		/// <summary>
		/// Get or set the SchemaBarCodeSoloDocumenti property
		/// </summary>
		[DataMember]
		[Column(Name="SchemaBarCodeSoloDocumenti")]
		public bool SchemaBarCodeSoloDocumenti { get; set; }

		/// <summary>
		/// Get or set the TipoBarCode property
		/// </summary>
		[DataMember]
		[Column(Name="TipoBarCode")]
		public TipoBarCode TipoBarCode { get; set; }

		/// <summary>
		/// Get or set the TipoLinguaggioStampante property
		/// </summary>
		[DataMember]
		[Column(Name="TipoLinguaggioStampante")]
		public TipoLinguaggioStampante TipoLinguaggioStampante { get; set; }

		/// <summary>
		/// Get or set the SchemaImportazioneBarCode property
		/// </summary>
		[DataMember]
		[Column(Name="SchemaImportazioneBarCode")]
		public string SchemaImportazioneBarCode { get; set; }

		/// <summary>
		/// Get or set the UsaEtichettaDaFileSystem property
		/// </summary>
		[DataMember]
		[Column(Name="UsaEtichettaDaFileSystem")]
		public bool UsaEtichettaDaFileSystem { get; set; }

		/// <summary>
		/// Get or set the Etichetta property
		/// </summary>
		[DataMember]
		[Column(Name="Etichetta")]
		public string Etichetta { get; set; }

		/// <summary>
		/// Get or set the schemaImportazioneEDI property
		/// </summary>
		[DataMember]
		public SchemaImportazioneFile schemaImportazioneEDI { get; set; }
	}
}
