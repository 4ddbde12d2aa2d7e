/*
 * Describes one opportunity state record as a card entity, with two identifiers, a required
 * description, a decimal closing probability and five boolean flags. All nine properties use the
 * same compare-and-notify setter and carry a Column mapping. OnIsValid adds no checks and does not
 * call the base implementation.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;
using System.Resources;

namespace Pellarex.CRM
{
  [DataContract(Namespace = EntityHelper.NAMESPACE)]
  public class StatiOpportunitaEntity : AbstractCardEntity
  {
    #region Members
		/// <summary>
		/// Field names mirror the properties, except mID, which backs Id.
		/// </summary>
		private int mIdStatoOpportunita;
    private bool mChiudiOpportunita;
    private bool mChiusaConSuccesso;
    private bool mPredefinito;
    private bool mNoCanc;
		private string mDescrizione;
		private string mID;
		private decimal mProbabilitaChiusura;
    private bool mAggiornaRicavoEffettivo;
    #endregion
    #region Properties
    [DataMember]
		[Column(Name = "IdStatoOpportunita")]
		public int IdStatoOpportunita
		{
			get
			{
				return mIdStatoOpportunita;
			}
			set
			{
				if (mIdStatoOpportunita != value)
				{
					// Property names here are string literals rather than nameof. Renaming a
					// property therefore means updating both strings in its setter, or listeners
					// keep receiving the old name.
					RaiseNotifyPropertyChanging("IdStatoOpportunita");
					mIdStatoOpportunita = value;
					RaiseNotifyPropertyChanged("IdStatoOpportunita");
				}
			}
		}
		[DataMember]
		[Column(Name = "ChiudiOpportunita")]
		public bool ChiudiOpportunita
		{
			get
			{
				return mChiudiOpportunita;
			}
			set
			{
				if (mChiudiOpportunita != value)
				{
					RaiseNotifyPropertyChanging("ChiudiOpportunita");
					mChiudiOpportunita = value;
					RaiseNotifyPropertyChanged("ChiudiOpportunita");
				}
			}
		}
		/// <summary>
		/// The property name ChiusaConSuccesso differs from its column ChiusaSuccesso. Renaming the
		/// property must leave the Column attribute as it is.
		/// </summary>
		[DataMember]
		[Column(Name = "ChiusaSuccesso")]
		public bool ChiusaConSuccesso
		{
			get
			{
				return mChiusaConSuccesso;
			}
			set
			{
				if (mChiusaConSuccesso != value)
				{
					RaiseNotifyPropertyChanging("ChiusaConSuccesso");
					mChiusaConSuccesso = value;
					RaiseNotifyPropertyChanged("ChiusaConSuccesso");
				}
			}
		}
		[DataMember]
		[Column(Name = "Predefinito")]
		public bool Predefinito
		{
			get
			{
				return mPredefinito;
			}
			set
			{
				if (mPredefinito != value)
				{
					RaiseNotifyPropertyChanging("Predefinito");
					mPredefinito = value;
					RaiseNotifyPropertyChanged("Predefinito");
				}
			}
		}
		[DataMember]
		[Column(Name = "NoCanc")]
		public bool NoCanc
		{
			get
			{
				return mNoCanc;
			}
			set
			{
				if (mNoCanc != value)
				{
					RaiseNotifyPropertyChanging("NoCanc");
					mNoCanc = value;
					RaiseNotifyPropertyChanged("NoCanc");
				}
			}
		}
		/// <summary>
		/// Here [Required()] carries no Title, unlike the Descrizione properties of the profiling
		/// entities.
		/// </summary>
		[DataMember]
		[Required()]
		[Column(Name = "Descrizione")]
		public string Descrizione
		{
			get
			{
				return mDescrizione;
			}
			set
			{
				if (mDescrizione != value)
				{
					RaiseNotifyPropertyChanging("Descrizione");
					mDescrizione = value;
					RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}
		/// <summary>
		/// A string, separate from the integer IdStatoOpportunita; the two are stored and notified
		/// independently.
		/// </summary>
		[DataMember]
		[Column(Name = "Id")]
		public string Id
		{
			get
			{
				return mID;
			}
			set
			{
				if (mID != value)
				{
					RaiseNotifyPropertyChanging("Id");
					mID = value;
					RaiseNotifyPropertyChanged("Id");
				}
			}
		}
		[DataMember]
		[Column(Name = "ProbabilitaChiusura")]
		public decimal ProbabilitaChiusura
		{
			get
			{
				return mProbabilitaChiusura;
			}
			set
			{
				// Decimal compares by value, so assigning 0.50m after 0.5m counts as equal and
				// raises nothing. The stored value keeps the scale of 0.5m.
				if (mProbabilitaChiusura != value)
				{
					RaiseNotifyPropertyChanging("ProbabilitaChiusura");
					mProbabilitaChiusura = value;
					RaiseNotifyPropertyChanged("ProbabilitaChiusura");
				}
			}
		}
		[DataMember]
		[Column(Name = "AggiornaRicavoEffettivo")]
		public bool AggiornaRicavoEffettivo
		{
			get
			{
				return mAggiornaRicavoEffettivo;
			}
			set
			{
				if (mAggiornaRicavoEffettivo != value)
				{
					RaiseNotifyPropertyChanging("AggiornaRicavoEffettivo");
					mAggiornaRicavoEffettivo = value;
					RaiseNotifyPropertyChanged("AggiornaRicavoEffettivo");
				}
			}
    }
    #endregion
    #region ctor
    #endregion ctor
    #region Override di AbstractEntity
    /// <summary>
    /// Override del metodo <see cref="AbstractEntity.OnIsValid"></see>.
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
    }
    #endregion
  }
}
