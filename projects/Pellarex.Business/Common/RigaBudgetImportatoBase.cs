/*
 * Holds one imported budget row identified by IdRiga and IdBudget, with two code levels and their
 * descriptions, plus twenty-four decimal values: Mese1 to Mese12 and ImpMese1 to ImpMese12. Unlike
 * RigaBudgetCdcImportatoBase, every member is an auto-property, so setting one raises no change
 * notification.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;
namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaBudgetImportatoBase : RigaImportataBase
    {	        
        #region DATAMEMBER

		[DataMember(), Column(Name ="IdRiga")]
		public int IdRiga { get; set; }

		[DataMember(), Column(Name ="IdBudget")]
		public int IdBudget { get; set; }

		/// <summary>
		/// Level codes allow 50 characters, while their descriptions allow 1024.
		/// </summary>
		[DataMember(), Column(Name ="PrimoLivello"), StringLen(50)]
		public string PrimoLivello { get; set; }

		[DataMember(), Column(Name ="DescrizionePrimoLivello"), StringLen(1024)]
		public string DescrizionePrimoLivello { get; set; }

        [DataMember(), Column(Name = "SecondoLivello"), StringLen(50)]		
		public string SecondoLivello { get; set; }

		[DataMember(), Column(Name ="DescrizioneSecondoLivello"), StringLen(1024)]
		public string DescrizioneSecondoLivello { get; set; }

		/// <summary>
		/// Mese1 to Mese12 form a series indexed by number, but each is a separate property, so
		/// code that walks the months must reference each one individually.
		/// </summary>
		[DataMember(), Column(Name ="Mese1")]
		public decimal Mese1 { get; set; }

		[DataMember(), Column(Name ="Mese2")]
		public decimal Mese2 { get; set; }

		[DataMember(), Column(Name ="Mese3")]
		public decimal Mese3 { get; set; }

		[DataMember(), Column(Name ="Mese4")]
		public decimal Mese4 { get; set; }

		[DataMember(), Column(Name ="Mese5")]
		public decimal Mese5 { get; set; }

		[DataMember(), Column(Name ="Mese6")]
		public decimal Mese6 { get; set; }

		[DataMember(), Column(Name ="Mese7")]
		public decimal Mese7 { get; set; }

		[DataMember(), Column(Name ="Mese8")]
		public decimal Mese8 { get; set; }

		[DataMember(), Column(Name ="Mese9")]
		public decimal Mese9 { get; set; }

		[DataMember(), Column(Name ="Mese10")]
		public decimal Mese10 { get; set; }

		[DataMember(), Column(Name ="Mese11")]
		public decimal Mese11 { get; set; }

		[DataMember(), Column(Name ="Mese12")]
		public decimal Mese12 { get; set; }

		/// <summary>
		/// ImpMese values are independent of the Mese values with the same number; nothing here
		/// derives one from the other.
		/// </summary>
		[DataMember(), Column(Name ="ImpMese1")]
		public decimal ImpMese1 { get; set; }

		[DataMember(), Column(Name ="ImpMese2")]
		public decimal ImpMese2 { get; set; }

		[DataMember(), Column(Name ="ImpMese3")]
		public decimal ImpMese3 { get; set; }

		[DataMember(), Column(Name ="ImpMese4")]
		public decimal ImpMese4 { get; set; }

		[DataMember(), Column(Name ="ImpMese5")]
		public decimal ImpMese5 { get; set; }

		[DataMember(), Column(Name ="ImpMese6")]
		public decimal ImpMese6 { get; set; }

		[DataMember(), Column(Name ="ImpMese7")]
		public decimal ImpMese7 { get; set; }

		[DataMember(), Column(Name ="ImpMese8")]
		public decimal ImpMese8 { get; set; }

		[DataMember(), Column(Name ="ImpMese9")]
		public decimal ImpMese9 { get; set; }

		[DataMember(), Column(Name ="ImpMese10")]
		public decimal ImpMese10 { get; set; }

		[DataMember(), Column(Name ="ImpMese11")]
		public decimal ImpMese11 { get; set; }

		/// <summary>
		/// Unset values stay at decimal zero, which cannot be told apart from an imported zero.
		/// </summary>
		[DataMember(), Column(Name ="ImpMese12")]
		public decimal ImpMese12 { get; set; }

        #endregion               
    }
}
