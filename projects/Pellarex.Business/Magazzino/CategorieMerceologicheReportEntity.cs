/*
 * Report parameters for a range of CategoriaMerceologica codes, from CategoriaDa to CategoriaA,
 * built on the mail-sending report base. Setters notify only on real changes, and validation adds
 * no messages.
 */
using System.Xml.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class CategorieMerceologicheReportEntity : InvioMailBaseReportEntity
	{
		private string mCategoriaDa;
		/// <summary>
		/// Both bounds allow at most 50 characters and name the same MapInputProperty source,
		/// CategoriaMerceologica. Nothing here checks that CategoriaDa precedes CategoriaA.
		/// </summary>
		[DataMember]
		[StringLen(50)]
		[MapInputProperty(SourcePropertyName = "CategoriaMerceologica")]
		public string CategoriaDa {
			get {
				return mCategoriaDa;
			}
			set {
				if (mCategoriaDa != value)
				{
					this.RaiseNotifyPropertyChanging("CategoriaDa");
					mCategoriaDa = value;
					this.RaiseNotifyPropertyChanged("CategoriaDa");
				}
			}
		}
		private string mCategoriaA;
		[DataMember]
		[StringLen(50)]
		[MapInputProperty(SourcePropertyName = "CategoriaMerceologica")]
		public string CategoriaA {
			get {
				return mCategoriaA;
			}
			set {
				if (mCategoriaA != value)
				{
					this.RaiseNotifyPropertyChanging("CategoriaA");
					mCategoriaA = value;
					this.RaiseNotifyPropertyChanged("CategoriaA");
				}
			}
		}
		protected override void OnIsValid(MessageList messageList)
		{
		}
		public CategorieMerceologicheReportEntity() : base()
		{
		}
	}
}
