/*
 * Represents one imported prime-note row, extending RigaImportataBase with account, amount,
 * partita and comment columns, each mapped by a Column attribute of the same name.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaPrimaNotaImportata : RigaImportataBase
	{
		#region Properties
		[DataMember]
		[Column(Name = "IdAnagrafica")]
		public int IdAnagrafica { get; set; }

		[DataMember]
		[Column(Name = "IdRiga")]
		public int IdRiga { get; set; }
		
		[DataMember]
		[Column(Name = "TipoAnagrafica")]
		public TipoAnagraficaOperativa TipoAnagrafica { get; set; }
		
		[DataMember]
		[Column(Name = "CodiceConto")]
		[StringLen(20)]
		public string CodiceConto { get; set; }
		
		/// <summary>
		/// Dare and Avere amounts come in two pairs, the plain ones and the ones suffixed VB. They
		/// are four independent decimals, and nothing in this class ties them together.
		/// </summary>
		[DataMember]
		[Column(Name = "ImportoDare")]
		public decimal ImportoDare { get; set; }
		
		[DataMember]
		[Column(Name = "ImportoAvere")]
		public decimal ImportoAvere { get; set; }
		
		[DataMember]
		[Column(Name = "ImportoDareVB")]
		public decimal ImportoDareVB { get; set; }
		
		[DataMember]
		[Column(Name = "ImportoAvereVB")]
		public decimal ImportoAvereVB { get; set; }
		
		[DataMember]
		[Column(Name = "Partita")]
		[StringLen(26)]
		public string Partita { get; set; }
		
		
		[DataMember]
		[Column(Name = "Commento")]
		[StringLen(50)]
		public string Commento { get; set; }
		#endregion Properties

		#region Ctors
		public RigaPrimaNotaImportata() : base()
		{
			// Gives every new row its own empty MessageList, so no two rows share one.
			MessageList = new MessageList();
		}
		#endregion Ctors
	}
}
