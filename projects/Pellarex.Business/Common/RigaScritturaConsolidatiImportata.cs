/*
 * Holds one imported scrittura row: IdRigaScrittura, the RigaExcel text, Periodo, Azienda, Conto
 * and Causale codes, a Commento, a four-character Divisa, an Importo, an Intercompany flag and an
 * AziendaControparte code.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaScritturaConsolidatiImportata : RigaImportataBase
    {	        
        #region DATAMEMBER

		[DataMember(), Column(Name ="IdRigaScrittura")]
		public int IdRigaScrittura { get; set; }

		/// <summary>
		/// RigaExcel is the only string here with no StringLen limit.
		/// </summary>
		[DataMember(), Column(Name ="RigaExcel")]
		public string RigaExcel { get; set; }

		/// <summary>
		/// These code properties drop the Cod prefix of their columns: Periodo maps to CodPeriodo,
		/// Azienda to CodAzienda, and likewise through AziendaControparte.
		/// </summary>
		[DataMember(), Column(Name ="CodPeriodo"), StringLen(20)]
		public string Periodo { get; set; }

		[DataMember(), Column(Name ="CodAzienda"), StringLen(20)]
		public string Azienda { get; set; }

		[DataMember(), Column(Name ="CodConto"), StringLen(20)]
		public string Conto { get; set; }

		[DataMember(), Column(Name ="CodCausale"), StringLen(20)]
		public string Causale { get; set; }

		[DataMember(), Column(Name ="Commento"), StringLen(50)]
		public string Commento { get; set; }

		[DataMember(), Column(Name ="CodDivisa"), StringLen(4)]
		public string Divisa { get; set; }

		[DataMember(), Column(Name ="Importo")]
		public decimal Importo { get; set; }

		[DataMember(), Column(Name ="Intercompany")]
		public bool Intercompany { get; set; }

		/// <summary>
		/// Nothing in this class requires AziendaControparte to be set when Intercompany is true,
		/// or empty when it is false.
		/// </summary>
		[DataMember(), Column(Name ="CodAziendaControparte"), StringLen(20)]
		public string AziendaControparte { get; set; }

        #endregion               
    }
}
