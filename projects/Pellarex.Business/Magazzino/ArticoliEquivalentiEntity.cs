/*
 * Filter parameters for an article report: an article code range and a description pattern. Each
 * is stored through a setter that raises changing and changed notifications only when the value
 * differs, and validation adds no messages.
 */
using System.Xml.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ArticoliEquivalentiEntity : CategorieArticoliRptEntity
	{
		/// <summary>
		/// Neither range bound carries MapInputProperty or DataParameter here, and both are limited
		/// to 50 characters.
		/// </summary>
		private string mArticoloDa;
		[DataMember]
		[StringLen(50)]
		public string ArticoloDa {
			get {
				return mArticoloDa;
			}
			set {
				if (mArticoloDa != value)
				{
					this.RaiseNotifyPropertyChanging("ArticoloDa");
					mArticoloDa = value;
					this.RaiseNotifyPropertyChanged("ArticoloDa");
				}
			}
		}
		private string mArticoloA;
		[DataMember]
		[StringLen(50)]
		public string ArticoloA {
			get {
				return mArticoloA;
			}
			set {
				if (mArticoloA != value)
				{
					this.RaiseNotifyPropertyChanging("ArticoloA");
					mArticoloA = value;
					this.RaiseNotifyPropertyChanged("ArticoloA");
				}
			}
		}
		private string mDescrizione;
		/// <summary>
		/// The attribute declares a Like condition on MAGAnagraficaArticoli.Descrizione in the
		/// RecordSelections group, with IgnoreIfDefault set.
		/// </summary>
		[DataMember]
		[StringLen(1024)]
		[DataParameter(Group = "RecordSelections", TableName = "MAGAnagraficaArticoli", FieldName = "Descrizione", Operator = Operator.Like, IgnoreIfDefault = true)]
		public string Descrizione {
			get {
				return mDescrizione;
			}
			set {
				if (mDescrizione != value)
				{
					this.RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					this.RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}
		protected override void OnIsValid(MessageList messageList)
		{
		}
		public ArticoliEquivalentiEntity() : base()
		{
		}
	}
}
