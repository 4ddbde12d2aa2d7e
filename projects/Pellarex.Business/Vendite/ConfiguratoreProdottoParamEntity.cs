/*
 * A serializable parameter set for the product configurator. It carries the configuration being
 * edited and, when FromDocumento is set, the document and row it came from along with that
 * document's family, type and entity state. The class itself holds no logic; its contract
 * attributes only decide how these values travel.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Operativi;
using Pellarex.Vendite;
using Pellarex.Produzione;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Enum;


namespace Pellarex.Vendite
{
	/// <summary>
	/// Each KnownType lets the serializer accept the listed runtime type where a member is declared
	/// with a more general type, such as DocumentoEntity or RigaDocumento below. A runtime type
	/// missing from this list fails to serialize.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	[KnownType(typeof(OffertaDiVenditaEntity))]
	[KnownType(typeof(RigaDocumentoOfferteDiVendita))]
	[KnownType(typeof(OrdineDaClienteEntity))]
	[KnownType(typeof(RigaDocumentoOrdineDaCliente))]
	[KnownType(typeof(PianoMPSEntity))]
	[KnownType(typeof(RigaDocumentoPianoMPS))]

	public class ConfiguratoreProdottoParamEntity : GenericParamEntity
	{
		public ConfiguratoreProdottoParamEntity()
		{
		}

		#region Properties
		/// <summary>
		/// The wire names CP1 to CP12 are what goes on the wire. Renaming a property keeps
		/// compatibility, but changing a Name value does not. DataRegistrazione alone is serialized
		/// under its own property name.
		/// </summary>
		[DataMember(Name = "CP1")] public int IdConfigurazione { get; set; }
		[DataMember(Name = "CP2")] public string Descrizione { get; set; }
		[DataMember] public DateTime DataRegistrazione { get; set; }
		[DataMember(Name = "CP3")] public string Articolo { get; set; }
		[DataMember(Name = "CP4")] public string ArticoloBaseVariante { get; set; }
		[DataMember(Name = "CP5")] public int IdAnagrafica { get; set; }
		[DataMember(Name = "CP6")] public bool FromDocumento { get; set; }
		[DataMember(Name = "CP7")] public TipoFamigliaDocumento TipoFamiglia { get; set; }
		[DataMember(Name = "CP8")] public TipologiaDocumento TipoDocumento { get; set; }
		[DataMember(Name = "CP9")] public CardEntityState DocumentoEntityState { get; set; }
		[DataMember(Name = "CP10")] public DocumentoCommonEntity DocumentoEntity { get; set; }
		[DataMember(Name = "CP11")] public RigaDocumentoBase RigaDocumento { get; set; }
		/// <summary>
		/// The empty constructor leaves this list and both document references null until the
		/// caller assigns them.
		/// </summary>
		[DataMember(Name = "CP12")] public List<RigaConfigurazioneProdotto> RigheConfigurazioniProdotto { get; set; }
		#endregion

	}
}
