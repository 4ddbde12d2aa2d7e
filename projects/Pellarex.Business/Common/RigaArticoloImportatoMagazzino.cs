/*
 * Extends RigaArticoloImportatoBase with two Causale/Deposito pairs, Commessa and Sottocommessa
 * codes, and two analytic codes. It is the base of the PrelievoMateriali and Scontrino rows, which
 * inherit all eight fields.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;
namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaArticoloImportatoMagazzino : RigaArticoloImportatoBase
    {	        
        #region DATAMEMBER

		[DataMember(), Column(Name ="Causale1"), StringLen(10)]
		public string Causale1 { get; set; }

		[DataMember(), Column(Name ="Deposito1"), StringLen(10)]
		public string Deposito1 { get; set; }

		[DataMember(), Column(Name ="Causale2"), StringLen(10)]
		public string Causale2 { get; set; }

		[DataMember(), Column(Name ="Deposito2"), StringLen(10)]
		public string Deposito2 { get; set; }

		[DataMember(), Column(Name ="Commessa"), StringLen(20)]
		public string Commessa { get; set; }

		[DataMember(), Column(Name ="Sottocommessa"), StringLen(20)]
		public string Sottocommessa { get; set; }

		/// <summary>
		/// Exposed as CausaleAnalitica but bound to column CodCausaleAnalitica, as in the Documenti
		/// row.
		/// </summary>
		[DataMember(), Column(Name ="CodCausaleAnalitica"), StringLen(20)]
		public string CausaleAnalitica { get; set; }

		[DataMember(), Column(Name ="CodContoAnaliticoCOM"), StringLen(20)]
		public string CodContoAnaliticoCOM { get; set; }

        #endregion               
    }
}
