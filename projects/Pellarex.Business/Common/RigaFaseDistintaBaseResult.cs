/*
 * Serializable production phase row of a bill of materials. Each property has two names: an F code
 * for the data contract and a ColumnAttribute column name. In several cases the column name
 * differs from the property name, for example CodFase for CodiceFase and ImportoCosto for
 * CostoUnitario. No constructor is declared, so strings start null, numbers start at zero and
 * DataFineValidita starts at DateTime.MinValue.
 */
using Pellarex.EstroAF;
 using System;
 using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Common
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaFaseDistintaBaseResult : Pellarex.EstroAF.EntityDataInfoBase
	{
		[DataMember(Name = "F1")]
		[Pellarex.EstroAF.ColumnAttribute(Name = "TipoFaseProduzione")]
		public TipoFaseProduzione TipoFaseProduzione { get; set; }

		[DataMember(Name = "F2")]
		[Pellarex.EstroAF.ColumnAttribute(Name = "CodFase")]
		public string CodiceFase { get; set; }

		[DataMember(Name = "F3")]
		[Pellarex.EstroAF.ColumnAttribute(Name = "Descrizione")]
		public string Descrizione { get; set; }

		/// <summary>
		/// The column is named FineValidita, while the property adds Data to the front. A DateTime
		/// left unset serializes as DateTime.MinValue.
		/// </summary>
		[DataMember(Name = "F4")]
		[Pellarex.EstroAF.ColumnAttribute(Name = "FineValidita")]
		public DateTime DataFineValidita { get; set; }

		/// <summary>
		/// These two ids refer to the original distinta and its row, and they are 0 when not set.
		/// </summary>
		[DataMember(Name = "F32")]
		[Pellarex.EstroAF.ColumnAttribute(Name = "IdDistintaOriginale")]
		public int IdDistintaOriginale { get; set; }

		[DataMember(Name = "F33")]
		[Pellarex.EstroAF.ColumnAttribute(Name = "IdRigaDistintaOriginale")]
		public int IdRigaDistintaOriginale { get; set; }

		[DataMember(Name = "F6")]
		[Pellarex.EstroAF.ColumnAttribute(Name = "CodUnMisBase")]
		public string UnitaMisuraBase { get; set; }

		/// <summary>
		/// The purchase unit, conversion factor and quantity use F28–F30, which come after the cost
		/// and time members in F numbering.
		/// </summary>
		[DataMember(Name = "F28")]
		[Pellarex.EstroAF.ColumnAttribute(Name = "CodUnMisAcq")]
		public string UnitaMisuraAcquisto { get; set; }

		[DataMember(Name = "F29")]
		[Pellarex.EstroAF.ColumnAttribute(Name = "FattoreConversione")]
		public decimal FattoreConversione { get; set; }

		[DataMember(Name = "F30")]
		[Pellarex.EstroAF.ColumnAttribute(Name = "Quantita")]
		public decimal Quantita { get; set; }

		[DataMember(Name = "F7")]
		[Pellarex.EstroAF.ColumnAttribute(Name = "ImportoCosto")]
		public decimal CostoUnitario { get; set; }

		[DataMember(Name = "F15")]
		[Pellarex.EstroAF.ColumnAttribute(Name = "CodCentro")]
		public string CentroLavoro { get; set; }

		[DataMember(Name = "F16")]
		[Pellarex.EstroAF.ColumnAttribute(Name = "CodMacchina")]
		public string Macchina { get; set; }

		[DataMember(Name = "F17")]
		[Pellarex.EstroAF.ColumnAttribute(Name = "CodOperaio")]
		public string Operaio { get; set; }

		/// <summary>
		/// The times are whole numbers stored as int, while the costs beside them are decimals.
		/// </summary>
		[DataMember(Name = "F18")]
		[Pellarex.EstroAF.ColumnAttribute(Name = "TempoMan")]
		public int TempoManodopera { get; set; }

		[DataMember(Name = "F20")]
		[Pellarex.EstroAF.ColumnAttribute(Name = "TempoLav")]
		public int TempoLavorazione { get; set; }

		[DataMember(Name = "F22")]
		[Pellarex.EstroAF.ColumnAttribute(Name = "CostoLav")]
		public decimal CostoLavorazione { get; set; }

		[DataMember(Name = "F23")]
		[Pellarex.EstroAF.ColumnAttribute(Name = "CostoMan")]
		public decimal CostoManodopera { get; set; }

		[DataMember(Name = "F24")]
		[Pellarex.EstroAF.ColumnAttribute(Name = "CostiOrari")]
		public bool ConsideraCostiOrari { get; set; }

		/// <summary>
		/// Each anagrafico cost sits beside the cost of the same kind at F22 and F23, so a row can
		/// carry both values.
		/// </summary>
		[DataMember(Name = "F25")]
		[Pellarex.EstroAF.ColumnAttribute(Name = "CostoLavAnagrafico")]
		public decimal CostoLavorazioneAnagrafico { get; set; }

		[DataMember(Name = "F26")]
		[Pellarex.EstroAF.ColumnAttribute(Name = "CostoManAnagrafico")]
		public decimal CostoManodoperaAnagrafico { get; set; }

		[DataMember(Name = "F27")]
		[Pellarex.EstroAF.ColumnAttribute(Name = "EsplosioneDistinta")]
		public bool EsplosioneDistinta { get; set; }

		/// <summary>
		/// A new member needs an F code not already used here, because every data member name must
		/// be unique within the contract.
		/// </summary>
		[DataMember(Name = "F31")]
		[Pellarex.EstroAF.ColumnAttribute(Name = "GeneraDettagli")]
		public bool GeneraDettagli { get; set; }
	}
}
