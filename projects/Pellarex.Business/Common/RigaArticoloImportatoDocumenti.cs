/*
 * Holds one imported article row for documents, extending RigaArticoloImportatoBase with a row
 * type, two Causale/Deposito pairs, Iva and ContoContabile codes, Commessa and CentroDiCosto
 * codes, packaging weights and three dates. Each property carries DataMember for serialization and
 * Column for its named column. String properties also declare a StringLen limit.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;
namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaArticoloImportatoDocumenti : RigaArticoloImportatoBase
    {	        
        #region DATAMEMBER

		[DataMember(), Column(Name ="TipoRiga")]
		public TipoRigaDocumento TipoRiga { get; set; }

		/// <summary>
		/// The Causale1/Deposito1 and Causale2/Deposito2 pairs are also declared in
		/// RigaArticoloImportatoMagazzino, but this class does not derive from it, so a change to
		/// one set does not reach the other.
		/// </summary>
		[DataMember(), Column(Name ="Causale1"), StringLen(10)]
		public string Causale1 { get; set; }

		[DataMember(), Column(Name ="Deposito1"), StringLen(10)]
		public string Deposito1 { get; set; }

		[DataMember(), Column(Name ="Causale2"), StringLen(10)]
		public string Causale2 { get; set; }

		[DataMember(), Column(Name ="Deposito2"), StringLen(10)]
		public string Deposito2 { get; set; }

		[DataMember(), Column(Name ="Iva"), StringLen(10)]
		public string Iva { get; set; }

		[DataMember(), Column(Name ="ContoContabile"), StringLen(20)]
		public string ContoContabile { get; set; }

		[DataMember(), Column(Name ="Commessa"), StringLen(20)]
		public string Commessa { get; set; }

		[DataMember(), Column(Name ="Sottocommessa"), StringLen(20)]
		public string Sottocommessa { get; set; }

		[DataMember(), Column(Name ="ModelloRiparto"), StringLen(10)]
		public string ModelloRiparto { get; set; }

		[DataMember(), Column(Name ="CentroDiCosto"), StringLen(20)]
		public string CentroDiCosto { get; set; }

		[DataMember(), Column(Name ="Sottocentro"), StringLen(20)]
		public string Sottocentro { get; set; }

		/// <summary>
		/// The numeric fields are non-nullable, so a row that never sets them carries 0.
		/// </summary>
		[DataMember(), Column(Name ="Cubaggio")]
		public decimal Cubaggio { get; set; }

		[DataMember(), Column(Name ="NumeroColli")]
		public int NumeroColli { get; set; }

		[DataMember(), Column(Name ="PesoLordo")]
		public decimal PesoLordo { get; set; }

		[DataMember(), Column(Name ="PesoNetto")]
		public decimal PesoNetto { get; set; }

		/// <summary>
		/// The three dates are non-nullable DateTime values, so an unset one holds
		/// DateTime.MinValue rather than null, and a null check cannot detect it.
		/// </summary>
		[DataMember(), Column(Name ="DataConsegna")]
		public System.DateTime DataConsegna { get; set; }

		[DataMember(), Column(Name ="DataPresConsegnaConfermata")]
		public System.DateTime DataPresConsegnaConfermata { get; set; }

		[DataMember(), Column(Name ="DataPresConsegnaRichiesta")]
		public System.DateTime DataPresConsegnaRichiesta { get; set; }

		[DataMember(), Column(Name ="IdRevisioneSemilavorato")]
		public int IdRevisioneSemilavorato { get; set; }

		[DataMember(), Column(Name ="IdConfigurazione")]
		public int IdConfigurazione { get; set; }

		[DataMember(), Column(Name ="Priorita")]
		public short Priorita { get; set; }

		/// <summary>
		/// The property is named CausaleAnalitica but is bound to column CodCausaleAnalitica, so
		/// code that matches by column must use the latter name.
		/// </summary>
		[DataMember(), Column(Name ="CodCausaleAnalitica"), StringLen(20)]
		public string CausaleAnalitica { get; set; }

		[DataMember(), Column(Name ="CodContoAnaliticoCOM"), StringLen(20)]
		public string CodContoAnaliticoCOM { get; set; }

		[DataMember(), Column(Name ="CodContoAnaliticoCDC"), StringLen(20)]
		public string CodContoAnaliticoCDC { get; set; }

        #endregion               
    }
}
