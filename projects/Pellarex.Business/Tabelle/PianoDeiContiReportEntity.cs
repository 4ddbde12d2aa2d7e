/*
 * Holds the selection for a report over Conto codes: a DalConto and AlConto range plus two flags.
 * CaratteriMaiuscoli is exposed as the OptMaiuscolo entry of the Formulas parameter group.
 * StampaDettagliata picks which report source is selected. FetchReportSource receives a property
 * name; for StampaDettagliata it chooses the source itself, and for any other name it defers to
 * the base class. Each setter raises changing and changed notifications around the store only when
 * the value differs.
 */
namespace Pellarex.Tabelle
{
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;
    using Pellarex.Common;

	///<summary>
	/// ATTENZIONE: non modificare questo file perché verrà sovrascritto dal generatore automatico.
	///</summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class PianoDeiContiReportEntity : InvioMailBaseReportEntity
	{
		#region Members
		
		private string mDalConto;
		private string mAlConto;
		private bool mStampaDettagliata;
		private bool mCaratteriMaiuscoli;
		#endregion

		#region Properties

		[DataMember]
		[StringLen(10)]
		[MapInputProperty(SourcePropertyName = "Conto")]
		public string DalConto
		{
			get { return mDalConto; }
			set
			{
				if (mDalConto != value)
				{
					this.RaiseNotifyPropertyChanging("DalConto");
					mDalConto = value;
					this.RaiseNotifyPropertyChanged("DalConto");
				}
			}
		}

		[DataMember]
		[StringLen(10)]
		[MapInputProperty(SourcePropertyName = "Conto")]
		public string AlConto
		{
			get { return mAlConto; }
			set
			{
				if (mAlConto != value)
				{
					this.RaiseNotifyPropertyChanging("AlConto");
					mAlConto = value;
					this.RaiseNotifyPropertyChanged("AlConto");
				}
			}
		}

		[DataMember]
		public bool StampaDettagliata
		{
			get { return mStampaDettagliata; }
			set
			{
				if (mStampaDettagliata != value)
				{
					this.RaiseNotifyPropertyChanging("StampaDettagliata");
					mStampaDettagliata = value;
					this.RaiseNotifyPropertyChanged("StampaDettagliata");
				}
			}
		}

		/// <summary>
		/// This is the only property here with a DataParameter attribute. It is published under the
		/// name OptMaiuscolo, not under its own name.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Formulas", Name = "OptMaiuscolo")]
		public bool CaratteriMaiuscoli
		{
			get { return mCaratteriMaiuscoli; }
			set
			{
				if (mCaratteriMaiuscoli != value)
				{
					this.RaiseNotifyPropertyChanging("CaratteriMaiuscoli");
					mCaratteriMaiuscoli = value;
					this.RaiseNotifyPropertyChanged("CaratteriMaiuscoli");
				}
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// The selection reads the current flag value, not the name alone. A call for
		/// StampaDettagliata therefore reflects whatever the flag holds at that moment.
		/// </summary>
		protected override void FetchReportSource(string propertyName)
		{
			// The nameof comparison is exact. Only this property name takes the custom branch, and
			// every other name, including null, reaches the base method.
			if (propertyName == nameof(this.StampaDettagliata))
			{
				// True selects the source keyed PianoDeiContiDettagliato and false selects
				// PianoDeiConti. If either key is renamed in ReportSources, this lookup must
				// change with it.
				if (this.StampaDettagliata)
					this.ReportSources.SelectedItem = this.ReportSources[@"PianoDeiContiDettagliato"];
				else
					this.ReportSources.SelectedItem = this.ReportSources[@"PianoDeiConti"];
			}
			else
				base.FetchReportSource(propertyName);
		}

		#endregion
	}
}
