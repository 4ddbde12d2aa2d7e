/*
 * Serializable entity whose four notifying properties each raise a changing and a changed
 * notification around a field write, but only when the value differs; three of them carry a column
 * name and IsSelected is a plain auto-property.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Produzione
{
	[DataContract(Namespace = "http://schemas.example/entity")]
	public class ProprietaRigaMasterModificataLavorato : AbstractParamEntity
	{
		private int mIdInterno;
		[DataMemberAttribute]
		[Column(Name = "IdInterno")]
		public int IdInterno
		{
			get {return(this.mIdInterno);}
			set
			{
				// Assigning the current value skips both notifications, so repeated sets of an
				// equal value stay silent.
				if (this.mIdInterno != value)
				{
					// Changing fires before the field is written and changed after it, so handlers
					// see the old value first and then the new one.
					this.RaiseNotifyPropertyChanging("IdInterno");
					this.mIdInterno = value;
					this.RaiseNotifyPropertyChanged("IdInterno");
				}
			}
		}

		private int mIdDocumento;
		[DataMemberAttribute]
		[Column(Name = "IdDoc")]
		public int IdDocumento
		{
			get {return(this.mIdDocumento);}
			set
			{
				if (this.mIdDocumento != value)
				{
					this.RaiseNotifyPropertyChanging("IdDocumento");
					this.mIdDocumento = value;
					this.RaiseNotifyPropertyChanged("IdDocumento");
				}
			}
		}

		private decimal mRapportoNewQtaOldQta;
		[DataMemberAttribute]
		[Column(Name = "RapportoNewQtaOldQta")]
		public decimal RapportoNewQtaOldQta
		{
			get {return(this.mRapportoNewQtaOldQta);}
			set
			{
				if (this.mRapportoNewQtaOldQta != value)
				{
					this.RaiseNotifyPropertyChanging("RapportoNewQtaOldQta");
					this.mRapportoNewQtaOldQta = value;
					this.RaiseNotifyPropertyChanged("RapportoNewQtaOldQta");
				}
			}
		}
		private decimal mQtaNonFatturata;
		/// <summary>
		/// Unlike the three properties above, this one has no Column attribute.
		/// </summary>
		[DataMemberAttribute]
		public decimal QtaNonFatturata
		{
			get {return(this.mQtaNonFatturata);}
			set
			{
				if (this.mQtaNonFatturata != value)
				{
					this.RaiseNotifyPropertyChanging("QtaNonFatturata");
					this.mQtaNonFatturata = value;
					this.RaiseNotifyPropertyChanged("QtaNonFatturata");
				}
			}
		}

		/// <summary>
		/// As an auto-property, setting this raises no change notifications.
		/// </summary>
		[DataMemberAttribute]
		public TempTableColumnIsSelected IsSelected { get; set; }
	}
}
