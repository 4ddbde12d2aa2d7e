/*
 * Holds the parameters for an article movement card report. Most properties go to the report in
 * the LocationParameters group, and two flags are also passed as formulas. Setters raise change
 * notifications only when the value differs. Validation runs the base checks, then completes a
 * half-filled registration-date range from the bound that is set. If both dates are still empty,
 * it adds an error. SetEsercizio copies a fiscal-year flag that is kept out of templates.
 */
using System;

using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public class SchedaMovimentiArticoloEntity : CategorieArticoliRptEntity
	{
    private string mArticoloDa;
		private string mArticoloA;
		private string mDescrizione;
		private DateTime mDataRegistrazioneDa;
		private DateTime mDataRegistrazioneA;
		private string mDeposito;
		private string mCausale;
		private bool mUsaDisponibile;
		private bool mVisualizzaMovimentiAValore;
		private bool mMagazzinoDaAggiornare;
    private bool mVisualizzaArticoliNonMovimentati;

    protected override void OnIsValid(MessageList messageList)
		{
			base.OnIsValid(messageList);
			// CheckLimit may assign DataRegistrazioneDa or DataRegistrazioneA, so validating
			// changes the entity.
			CheckLimit(messageList);
		}

		[DataMember]
		[StringLen(50)]
    [MapInputProperty(SourcePropertyName = "Articolo")]
    public string ArticoloDa
		{
			get
			{
				// ArticoloDa and ArticoloA both map from the single Articolo source property, so
				// one input article seeds both ends of the range.
				return this.mArticoloDa;
			}
			set
			{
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
    [MapInputProperty(SourcePropertyName = "Articolo")]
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
    [DataParameter(Group = "LocationParameters")]
    public string Descrizione
		{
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

		/// <summary>
		/// Defaults to the first day of the month through DynamicDate, and is passed as a location
		/// parameter rather than a record selection.
		/// </summary>
		[DataMember]
    [DataParameter(Group = "LocationParameters")]
    [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
    public DateTime DataRegistrazioneDa
		{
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
    [DataParameter(Group = "LocationParameters")]
    [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfMonth)]
    public DateTime DataRegistrazioneA
		{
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

		/// <summary>
		/// Maps from a source property named Deposito, and is passed to the report as a location
		/// parameter.
		/// </summary>
		[DataMember]
		[StringLen(10)]
    [DataParameter(Group = "LocationParameters")]
    [MapInputProperty(SourcePropertyName = "Deposito")]
    public string Deposito
		{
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
		[DataParameter(Group = "LocationParameters")]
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

		/// <summary>
		/// Carries two DataParameter attributes, so the same value reaches the report both as the
		/// UsaDisponibile formula and as a location parameter.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Formulas", Name = "UsaDisponibile")]
		[DataParameter(Group = "LocationParameters")]
		public bool UsaDisponibile
		{
			get
			{
				return this.mUsaDisponibile;
			}
			set
			{
				if (this.mUsaDisponibile != value)
				{
					this.RaiseNotifyPropertyChanging("UsaDisponibile");
					this.mUsaDisponibile = value;
					this.RaiseNotifyPropertyChanged("UsaDisponibile");
				}
			}
		}

		[DataMember]
		[DataParameter(Group = "Formulas", Name = "VisualizzaMovAValore")]
		public bool VisualizzaMovimentiAValore
		{
			get
			{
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
    [NoTemplate]
    public bool MagazzinoDaAggiornare
		{
			// Marked NoTemplate and set only through SetEsercizio in this class.
			get
			{
				return this.mMagazzinoDaAggiornare;
			}
			set
			{
				if (this.mMagazzinoDaAggiornare != value)
				{
					this.RaiseNotifyPropertyChanging("MagazzinoDaAggiornare");
					this.mMagazzinoDaAggiornare = value;
					this.RaiseNotifyPropertyChanged("MagazzinoDaAggiornare");
				}
			}
		}

    [DataMember]
    [DataParameter(Group = "LocationParameters")]
    public bool VisualizzaArticoliNonMovimentati
    {
      get
      {
        return mVisualizzaArticoliNonMovimentati;
      }
      set
      {
        if (mVisualizzaArticoliNonMovimentati != value)
        {
          RaiseNotifyPropertyChanging(nameof(VisualizzaArticoliNonMovimentati));
          mVisualizzaArticoliNonMovimentati = value;
          RaiseNotifyPropertyChanged(nameof(VisualizzaArticoliNonMovimentati));
        }
      }
    }

    /// <summary>
    /// Copies the flag from the given Esercizio. A null argument throws NullReferenceException.
    /// </summary>
    public void SetEsercizio(Esercizio esercizio)
		{
			MagazzinoDaAggiornare = esercizio.MagazzinoDaAggiornare;
		}

		/// <summary>
		/// Unlike the movements-by-date entity, the missing bound is derived from the other bound.
		/// With only the start date set, the end becomes the last day of that start date's month.
		/// With only the end date set, the start becomes the first day of the end date's month.
		/// </summary>
		private void CheckLimit(MessageList messageList)
		{
			if (DBHelper.IsNullDate(DataRegistrazioneDa) && !DBHelper.IsNullDate(DataRegistrazioneA))
			{
				DataRegistrazioneDa = DateUtility.PrimoGiornoMese(DataRegistrazioneA);
			}
			else if (!DBHelper.IsNullDate(DataRegistrazioneDa) && DBHelper.IsNullDate(DataRegistrazioneA))
			{
				DataRegistrazioneA = DateUtility.UltimoGiornoMese(DataRegistrazioneDa);
			}
			// This is reached with both dates still empty only when neither was set. The error
			// names both properties, comma-separated. An inverted range is not checked here.
			if (DBHelper.IsNullDate(DataRegistrazioneDa) && DBHelper.IsNullDate(DataRegistrazioneA))
			{
				messageList.Add(new MessageItem("Impostare l'intervallo di registrazione", -1, "DataRegistrazioneDa,DataRegistrazioneA", MessageType.Error));
			}
		}

	}
}
