/*
 * Holds the filter parameters for a movements-by-date report over the MAGMov tables. Attributes on
 * each property tell the surrounding framework which table, field and comparison operator to use,
 * and which source property to map from. Every setter raises changing and changed notifications
 * only when the value really differs. Validation runs the base checks first, then fills in a
 * missing registration-date bound from the application date, then rejects a registration-number
 * range whose start is above its end. FetchReportSource reacts only to the
 * VisualizzazioneDettagliata name and switches between a detailed and a summary report source.
 */
using System;

using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class ListaMovimentiPerDataEntity : CategorieArticoliRptEntity
	{
		/// <summary>
		/// Backing fields for the properties below. In this class every write to them goes through
		/// the property setters, so notifications always fire.
		/// </summary>
		private string mArticoloDa;
		private string mArticoloA;
		private string mDescrizione;
		private TipoArticoloProduzione mTipoArticoloProduzione;
		private DateTime mDataRegistrazioneDa;
		private DateTime mDataRegistrazioneA;
		private string mDeposito;
		private string mCausale;
		private bool mVisualizzazioneDettagliata;
		private bool mVisualizzaMovimentiAValore;
		private TipoAnagraficaOperativa mTipoAnagrafica;
		private int mIdAnagrafica;
		private string mCommessa;
		private string mSottoCommessa;
    private int mNrRegistrazioneDa;
    private int mNrRegistrazioneA;

		public ListaMovimentiPerDataEntity()
		{
			// Set through the property, so the change notifications fire if Nessuna differs from
			// the enum's default value.
			TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
		}

		[DataMember]
		[StringLen(50)]
		public string ArticoloDa
		{
			get
			{
				return this.mArticoloDa;
			}
			set
			{
				// Equal values return early, so assigning the current value raises no
				// notifications. Every setter in this class follows the same pattern.
				if (this.mArticoloDa != value)
				{
					this.RaiseNotifyPropertyChanging("ArticoloDa");
					this.mArticoloDa = value;
					this.RaiseNotifyPropertyChanged("ArticoloDa");
				}
			}
		}

		[DataMember]
		[StringLen(50)]
		public string ArticoloA
		{
			get
			{
				return this.mArticoloA;
			}
			set
			{
				if (this.mArticoloA != value)
				{
					this.RaiseNotifyPropertyChanging("ArticoloA");
					this.mArticoloA = value;
					this.RaiseNotifyPropertyChanged("ArticoloA");
				}
			}
		}

    /// <summary>
    /// Descrizione
    /// </summary>
    [DataMember]
		[StringLen(1024)]
    [DataParameter(Group = "RecordSelections", TableName = "MAGMovRighe", FieldName = "Descrizione", Operator = Operator.Like, IgnoreIfDefault = true)]
    public string Descrizione
		{
			// Selection on MAGMovRighe.Descrizione with the Like operator and IgnoreIfDefault set,
			// unlike the Equal selections used for codes.
			get
			{
				return this.mDescrizione;
			}
			set
			{
				if (this.mDescrizione != value)
				{
					this.RaiseNotifyPropertyChanging("Descrizione");
					this.mDescrizione = value;
					this.RaiseNotifyPropertyChanged("Descrizione");
				}
			}
		}

		[DataMember]
		public TipoArticoloProduzione TipoArticoloProduzione
		{
			get
			{
				return this.mTipoArticoloProduzione;
			}
			set
			{
				if (this.mTipoArticoloProduzione != value)
				{
					this.RaiseNotifyPropertyChanging("TipoArticoloProduzione");
					this.mTipoArticoloProduzione = value;
					this.RaiseNotifyPropertyChanged("TipoArticoloProduzione");
				}
			}
		}

		[DataMember]
		[DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
        [MapInputProperty(SourcePropertyName = "DataRegistrazione")]
        public DateTime DataRegistrazioneDa
		{
			// Defaults to the first day of the month through DynamicDate. It maps from the same
			// DataRegistrazione source as DataRegistrazioneA, so one input value can seed both
			// bounds.
			get
			{
				return this.mDataRegistrazioneDa;
			}
			set
			{
				if (this.mDataRegistrazioneDa != value)
				{
					this.RaiseNotifyPropertyChanging("DataRegistrazioneDa");
					this.mDataRegistrazioneDa = value;
					this.RaiseNotifyPropertyChanged("DataRegistrazioneDa");
				}
			}
		}

		[DataMember]
		[DynamicDate(DefaultValue = DynamicDateValues.LastDayOfMonth)]
        [MapInputProperty(SourcePropertyName = "DataRegistrazione")]
        public DateTime DataRegistrazioneA
		{
			// Defaults to the last day of the month, and CheckLimit fills it in when only the
			// start date is set.
			get
			{
				return this.mDataRegistrazioneA;
			}
			set
			{
				if (this.mDataRegistrazioneA != value)
				{
					this.RaiseNotifyPropertyChanging("DataRegistrazioneA");
					this.mDataRegistrazioneA = value;
					this.RaiseNotifyPropertyChanged("DataRegistrazioneA");
				}
			}
		}

		[DataMember]
		[StringLen(10)]
    [DataParameter(Group = "RecordSelections", TableName = "MAGMovDettaglioRighe", FieldName = "CodDep", Operator = Operator.Equal, IgnoreIfDefault = true)]
    public string Deposito
		{
			// Equal selection on MAGMovDettaglioRighe.CodDep. SetParametriAziendaMagazzino can
			// prefill it.
			get
			{
				return this.mDeposito;
			}
			set
			{
				if (this.mDeposito != value)
				{
					this.RaiseNotifyPropertyChanging("Deposito");
					this.mDeposito = value;
					this.RaiseNotifyPropertyChanged("Deposito");
				}
			}
		}

		[DataMember]
		[StringLen(10)]
    [DataParameter(Group = "RecordSelections", TableName = "MAGMovDettaglioRighe", FieldName = "CodCausale", Operator = Operator.Equal, IgnoreIfDefault = true)]
    public string Causale
		{
			get
			{
				return this.mCausale;
			}
			set
			{
				if (this.mCausale != value)
				{
					this.RaiseNotifyPropertyChanging("Causale");
					this.mCausale = value;
					this.RaiseNotifyPropertyChanged("Causale");
				}
			}
		}

		[DataMember]
		public bool VisualizzazioneDettagliata
		{
			get
			{
				// Read by FetchReportSource to choose the detailed or the summary report source.
				return this.mVisualizzazioneDettagliata;
			}
			set
			{
				if (this.mVisualizzazioneDettagliata != value)
				{
					this.RaiseNotifyPropertyChanging("VisualizzazioneDettagliata");
					this.mVisualizzazioneDettagliata = value;
					this.RaiseNotifyPropertyChanged("VisualizzazioneDettagliata");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Formulas", Name = "VisualizzaMovAValore")]
		public bool VisualizzaMovimentiAValore
		{
			get
			{
				// Passed to the report as the formula VisualizzaMovAValore, not as a record
				// selection.
				return this.mVisualizzaMovimentiAValore;
			}
			set
			{
				if (this.mVisualizzaMovimentiAValore != value)
				{
					this.RaiseNotifyPropertyChanging("VisualizzaMovimentiAValore");
					this.mVisualizzaMovimentiAValore = value;
					this.RaiseNotifyPropertyChanged("VisualizzaMovimentiAValore");
				}
			}
		}

		[DataMember]
		public TipoAnagraficaOperativa TipoAnagrafica
		{
			get
			{
				return this.mTipoAnagrafica;
			}
			set
			{
				if (this.mTipoAnagrafica != value)
				{
					this.RaiseNotifyPropertyChanging("TipoAnagrafica");
					this.mTipoAnagrafica = value;
					this.RaiseNotifyPropertyChanged("TipoAnagrafica");
				}
			}
		}

		[DataMember]
    [DataParameter(Group = "RecordSelections", TableName = "MAGMovTeste", FieldName = "IdAnagrafica", Operator = Operator.Equal, IgnoreIfDefault = true)]
    [MapInputProperty(SourcePropertyName = "IdAnagrafica")]
    public override int IdAnagrafica
		{
			get
			{
				// Overrides the base IdAnagrafica and binds it to MAGMovTeste.IdAnagrafica as an
				// Equal selection.
				return this.mIdAnagrafica;
			}
			set
			{
				if (this.mIdAnagrafica != value)
				{
					this.RaiseNotifyPropertyChanging("IdAnagrafica");
					this.mIdAnagrafica = value;
					this.RaiseNotifyPropertyChanged("IdAnagrafica");
				}
			}
		}

		[DataMember]
		[StringLen(10)]
    [DataParameter(Group = "RecordSelections", TableName = "MAGMovRighe", FieldName = "CodCommessa", Operator = Operator.Equal, IgnoreIfDefault = true)]
    [MapInputProperty(SourcePropertyName = "Commessa")]
    public string Commessa
		{
			get
			{
				return this.mCommessa;
			}
			set
			{
				if (this.mCommessa != value)
				{
					this.RaiseNotifyPropertyChanging("Commessa");
					this.mCommessa = value;
					this.RaiseNotifyPropertyChanged("Commessa");
				}
			}
		}

		[DataMember]
		[StringLen(10)]
    [DataParameter(Group = "RecordSelections", TableName = "MAGMovRighe", FieldName = "CodSottoCommessa", Operator = Operator.Equal, IgnoreIfDefault = true)]
    public string SottoCommessa
		{
			get
			{
				return this.mSottoCommessa;
			}
			set
			{
				if (this.mSottoCommessa != value)
				{
					this.RaiseNotifyPropertyChanging("SottoCommessa");
					this.mSottoCommessa = value;
					this.RaiseNotifyPropertyChanged("SottoCommessa");
				}
			}
		}

		[DataMember]
    [DataParameter(Group = "RecordSelections", TableName = "MAGMovTeste", FieldName = "NrReg", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
    [MapInputProperty("NumeroRegistrazione")]
    public int NrRegistrazioneDa
		{
			get
			{
				// Lower bound of an inclusive NrReg range, paired with NrRegistrazioneA
				// (GreatEqual here, LessEqual there). OnIsValid checks the order of the two
				// bounds.
				return this.mNrRegistrazioneDa;
			}
			set
			{
				if (this.mNrRegistrazioneDa != value)
				{
					this.RaiseNotifyPropertyChanging("NrRegistrazioneDa");
					this.mNrRegistrazioneDa = value;
					this.RaiseNotifyPropertyChanged("NrRegistrazioneDa");
				}
			}
		}

		[DataMember]
    [DataParameter(Group = "RecordSelections", TableName = "MAGMovTeste", FieldName = "NrReg", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
    [MapInputProperty("NumeroRegistrazione")]
    public int NrRegistrazioneA
		{
			get
			{
				return this.mNrRegistrazioneA;
			}
			set
			{
				if (this.mNrRegistrazioneA != value)
				{
					this.RaiseNotifyPropertyChanging("NrRegistrazioneA");
					this.mNrRegistrazioneA = value;
					this.RaiseNotifyPropertyChanged("NrRegistrazioneA");
				}
			}
		}

		protected override void OnIsValid(MessageList messageList)
		{
			// Base checks run first. CheckLimit then changes the entity, so validation can alter
			// the date properties and raise their notifications.
			base.OnIsValid(messageList);
			this.CheckLimit();

      // The check applies only when the start is positive. For example, Da 10 with A 5 fails, and
      // Da 10 with A 0 also fails because 10 > 0. Da 0 passes whatever A holds.
      if (NrRegistrazioneDa > 0 && NrRegistrazioneDa > NrRegistrazioneA)
      {
        // The message is attached to NrRegistrazioneDa by name, so it is reported against that
        // field.
        messageList.Add(new MessageItem("L'intervallo del Nr. Registrazione non è valido", -1, nameof(NrRegistrazioneDa)));
      }

    }

		protected override void FetchReportSource(string propertyName)
		{
			// Any other property name leaves the selected report source unchanged.
			if (propertyName == "VisualizzazioneDettagliata")
			{
				if (VisualizzazioneDettagliata)
				{
					// Picks the source by key from ReportSources: detailed when the flag is true,
					// summary otherwise.
					ReportSources.SelectedItem = ReportSources["ListaMovimentiDataDettagliata"];
				}
				else
				{
					ReportSources.SelectedItem = ReportSources["ListaMovimentiDataSintetica"];
				}
			}
		}

		public void SetParametriAziendaMagazzino(ParametriAziendaMagazzino parametriAziendaMagazzino)
		{
			// Copies the company default deposit through the setter. A null argument throws
			// NullReferenceException.
			Deposito = parametriAziendaMagazzino.DepositoDefault;
		}

		/// <summary>
		/// Completes a half-filled registration-date range. Both empty or both set leaves the dates
		/// as they are, and this method never adds a message.
		/// </summary>
		private void CheckLimit()
		{
			DateTime dt;
			// Only the start date is missing: it becomes the first day of the application date's
			// month, not of DataRegistrazioneA's month.
			if (DBHelper.IsNullDate(DataRegistrazioneDa) && !DBHelper.IsNullDate(DataRegistrazioneA))
			{
				dt = UserContext.Current.DataApplicazione;
				DataRegistrazioneDa = DateUtility.PrimoGiornoMese(dt.Date);
			}
			else if (!DBHelper.IsNullDate(DataRegistrazioneDa) && DBHelper.IsNullDate(DataRegistrazioneA))
			{
        // Only the end date is missing: it becomes the last day of the application date's month.
        // The second assignment stores the same value, so the setter does nothing.
        DataRegistrazioneA = dt = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione.Date);
				DataRegistrazioneA = dt;
			}
		}

	}
}
