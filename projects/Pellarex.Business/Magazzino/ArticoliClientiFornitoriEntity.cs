/*
 * Shared filter state for reports that list articles tied to customers or suppliers: an article
 * range, a counterparty id, a description pattern and a sort order. Each setter raises a changing
 * notification, stores the value, then raises a changed notification, and skips all three when the
 * value is unchanged. Subclasses override TipoControparte and react to TipoOrdinamento changes to
 * pick a report.
 */
using System.Xml.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public abstract class ArticoliClientiFornitoriEntity : CategorieArticoliRptEntity
	{
		/// <summary>
		/// The getter returns the enum default, and the subclasses override it with Cliente or
		/// Fornitore. The private setter has an empty body, so any value assigned through it is
		/// discarded.
		/// </summary>
		public virtual TipoControparte TipoControparte { 
			get {
				return default(TipoControparte);
			}
			private set {
			}
		}
		private string mArticoloDa;
		/// <summary>
		/// This is the lower end of the article range, at most 50 characters. ArticoloA names the
		/// same MapInputProperty source, Articolo.
		/// </summary>
		[DataMember]
		[StringLen(50)]
		[MapInputProperty(SourcePropertyName = "Articolo")]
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
		[MapInputProperty(SourcePropertyName = "Articolo")]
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
		private int mIdAnagrafica;
		/// <summary>
		/// It overrides the base IdAnagrafica with its own backing field and places it in the
		/// AnagraficaParameter group.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "AnagraficaParameter")]
		public override int IdAnagrafica {
			get {
				return mIdAnagrafica;
			}
			set {
				if (mIdAnagrafica != value)
				{
					this.RaiseNotifyPropertyChanging("IdAnagrafica");
					mIdAnagrafica = value;
					this.RaiseNotifyPropertyChanged("IdAnagrafica");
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
		private TipoOrdinamentoStampaArticoliCliFor mTipoOrdinamento;
		[DataMember]
		public TipoOrdinamentoStampaArticoliCliFor TipoOrdinamento {
			get {
				return mTipoOrdinamento;
			}
			set {
				if (mTipoOrdinamento != value)
				{
					this.RaiseNotifyPropertyChanging("TipoOrdinamento");
					mTipoOrdinamento = value;
					this.RaiseNotifyPropertyChanged("TipoOrdinamento");
				}
			}
		}
		protected override void OnIsValid(MessageList messageList)
		{
		}
		protected ArticoliClientiFornitoriEntity() : base()
		{
		}
	}
}
