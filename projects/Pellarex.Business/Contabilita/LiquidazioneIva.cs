/*
 * Defines two change-notifying data-contract entities: a quota row (TMPDistinteEnasarcoRigaQuota)
 * and an advance-VAT settlement (AccontoIvaEntity) built on LiquidazioneIvaEntity.
 * AccontoIvaEntity keeps two balances side by side. The historical balance is the carried-over
 * amount plus the advance. The analytic balance sums the VAT components and is floored at zero.
 * AccontoMetodoAnalitico picks which balance goes into the shared base fields ImportoTributo,
 * Totale and IVALiquidazioneArrotondata. Each override calls its base implementation first, then
 * reads or overwrites the inherited fields, so the order of base and derived steps matters.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
	/// <summary>
	/// A flat row of quota data: every property is serialized through DataMember and bound to a
	/// same-named column through Column, and every setter uses the same compare-then-notify
	/// pattern.
	/// </summary>
	[DataContract]
	public class TMPDistinteEnasarcoRigaQuota : AbstractUpdatableEntity
	{
		private int mIdDoc = default;
		private int mIdRiga;
		private int mIdRigaQuota = default;
		private int mNrRigaQuota = default;
		private int mIdAnagrafica;
		private decimal mPercQuota;
		private decimal mContributo = default;
		private decimal mContributoMandante = default;
		private decimal mContributoAgente = default;
		private string mRagioneSociale;

		[DataMember]
		[Column(Name = "IdDoc")]
		public int IdDoc
		{
			get => this.mIdDoc;
			set
			{
				// The inequality guard means assigning the current value raises neither
				// PropertyChanging nor PropertyChanged, so listeners only see real changes; the
				// same rule holds for every setter in this file.
				if (this.mIdDoc != value)
				{
					this.RaiseNotifyPropertyChanging("IdDoc");
					this.mIdDoc = value;
					this.RaiseNotifyPropertyChanged("IdDoc");
				}
			}
		}

		[DataMember]
		[Column(Name = "IdRiga")]
		public int IdRiga
		{
			get => this.mIdRiga;
			set
			{
				if (this.mIdRiga != value)
				{
					this.RaiseNotifyPropertyChanging("IdRiga");
					this.mIdRiga = value;
					this.RaiseNotifyPropertyChanged("IdRiga");
				}
			}
		}

		[DataMember]
		[Column(Name = "IdRigaQuota")]
		public int IdRigaQuota
		{
			get => this.mIdRigaQuota;
			set
			{
				if (this.mIdRigaQuota != value)
				{
					this.RaiseNotifyPropertyChanging("IdRigaQuota");
					this.mIdRigaQuota = value;
					this.RaiseNotifyPropertyChanged("IdRigaQuota");
				}
			}
		}

		[DataMember]
		[Column(Name = "NrRigaQuota")]
		public int NrRigaQuota
		{
			get => this.mNrRigaQuota;
			set
			{
				if (this.mNrRigaQuota != value)
				{
					this.RaiseNotifyPropertyChanging("NrRigaQuota");
					this.mNrRigaQuota = value;
					this.RaiseNotifyPropertyChanged("NrRigaQuota");
				}
			}
		}

		[DataMember]
		[Column(Name = "IdAnagrafica")]
		public int IdAnagrafica
		{
			get => this.mIdAnagrafica;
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
		[Column(Name = "PercQuota")]
		public decimal PercQuota
		{
			get => this.mPercQuota;
			set
			{
				if (this.mPercQuota != value)
				{
					this.RaiseNotifyPropertyChanging("PercQuota");
					this.mPercQuota = value;
					this.RaiseNotifyPropertyChanged("PercQuota");
				}
			}
		}

		[DataMember]
		[Column(Name = "Contributo")]
		public decimal Contributo
		{
			get => this.mContributo;
			set
			{
				if (this.mContributo != value)
				{
					this.RaiseNotifyPropertyChanging("Contributo");
					this.mContributo = value;
					this.RaiseNotifyPropertyChanged("Contributo");
				}
			}
		}

		[DataMember]
		[Column(Name = "ContributoMandante")]
		public decimal ContributoMandante
		{
			get => this.mContributoMandante;
			set
			{
				if (this.mContributoMandante != value)
				{
					this.RaiseNotifyPropertyChanging("ContributoMandante");
					this.mContributoMandante = value;
					this.RaiseNotifyPropertyChanged("ContributoMandante");
				}
			}
		}

		[DataMember]
		[Column(Name = "ContributoAgente")]
		public decimal ContributoAgente
		{
			get => this.mContributoAgente;
			set
			{
				if (this.mContributoAgente != value)
				{
					this.RaiseNotifyPropertyChanging("ContributoAgente");
					this.mContributoAgente = value;
					this.RaiseNotifyPropertyChanged("ContributoAgente");
				}
			}
		}

		[DataMember]
		[Column(Name = "RagioneSociale")]
		public string RagioneSociale
		{
			get => this.mRagioneSociale;
			set
			{
				// String != compares contents, not references, so assigning an equal string, or
				// null over null, raises no events.
				if (this.mRagioneSociale != value)
				{
					this.RaiseNotifyPropertyChanging("RagioneSociale");
					this.mRagioneSociale = value;
					this.RaiseNotifyPropertyChanged("RagioneSociale");
				}
			}
		}
	}

	/// <summary>
	/// Advance-VAT settlement that carries both the historical-method and the analytic-method
	/// figures, so either can be shown or saved without recomputing the other.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class AccontoIvaEntity : LiquidazioneIvaEntity
	{
		private decimal mRiportoPeriodoPrecedenteAnalitico;
		private decimal mRiportoPeriodoPrecedenteVisualizzatoAnalitico;
		private decimal mDDTEmessiNonFatturati;
		private decimal mAccontoAnalitico;
		private decimal mLiquidazioneAnalitico;
		private decimal mSaldoMetodoStorico;
		private bool mDDTEmessiModificati;
		private decimal mSaldoVisualizzato;
		private TipoSaldo mTipoSaldoAcconto;
		private decimal mSaldoAnalitico;
		private TipoSaldo mTipoSaldoAccontoAnalitico;
		private decimal mSaldoVisualizzatoAnalitico;
		private decimal mDebitoAccontoAnalitico;

		/// <summary>
		/// Fixes the settlement kind to Acconto and sets both Periodo and PeriodoTabellato to the
		/// AccontoIva period value, so a new instance needs no further setup to be recognised as an
		/// advance.
		/// </summary>
		public AccontoIvaEntity()
		: base()
		{
			TipoLiquidazioneIva = Enum.TipoLiquidazioneIva.Acconto;
			Periodo = (int)TipoPeriodo.AccontoIva;
			PeriodoTabellato = (int)TipoPeriodo.AccontoIva;
		}

		[DataMember]
		[Column(Name = "RiportoPrecAnalitico")]
		public decimal RiportoPeriodoPrecedenteAnalitico
		{
			get => mRiportoPeriodoPrecedenteAnalitico;
			set
			{
				if (mRiportoPeriodoPrecedenteAnalitico != value)
				{
					RaiseNotifyPropertyChanging("RiportoPeriodoPrecedenteAnalitico");
					mRiportoPeriodoPrecedenteAnalitico = value;
					RaiseNotifyPropertyChanged("RiportoPeriodoPrecedenteAnalitico");
				}
			}
		}

		/// <summary>
		/// The column name differs from the property name, so renaming the property does not change
		/// the stored column, and changing the column name needs this attribute updated.
		/// </summary>
		[DataMember]
		[Column(Name = "CreditoPeriodoPrecVisualizzatoAnalitico")]
		public decimal RiportoPeriodoPrecedenteVisualizzatoAnalitico
		{
			get => mRiportoPeriodoPrecedenteVisualizzatoAnalitico;
			set
			{
				if (mRiportoPeriodoPrecedenteVisualizzatoAnalitico != value)
				{
					RaiseNotifyPropertyChanging("RiportoPeriodoPrecedenteVisualizzatoAnalitico");
					mRiportoPeriodoPrecedenteVisualizzatoAnalitico = value;
					RaiseNotifyPropertyChanged("RiportoPeriodoPrecedenteVisualizzatoAnalitico");
				}
			}
		}

		[DataMember]
		[Column(Name = "DDTEmessiNonFatturati")]
		public decimal DDTEmessiNonFatturati
		{
			get => mDDTEmessiNonFatturati;
			set
			{
				if (mDDTEmessiNonFatturati != value)
				{
					RaiseNotifyPropertyChanging("DDTEmessiNonFatturati");
					mDDTEmessiNonFatturati = value;
					RaiseNotifyPropertyChanged("DDTEmessiNonFatturati");
				}
			}
		}

		[DataMember]
		[Column(Name = "AccontoAnalitico")]
		public decimal AccontoAnalitico
		{
			get => mAccontoAnalitico;
			set
			{
				if (mAccontoAnalitico != value)
				{
					RaiseNotifyPropertyChanging("AccontoAnalitico");
					mAccontoAnalitico = value;
					RaiseNotifyPropertyChanged("AccontoAnalitico");
				}
			}
		}

		[DataMember]
		[Column(Name = "LiquidazioneAnalitico")]
		public decimal LiquidazioneAnalitico
		{
			get => mLiquidazioneAnalitico;
			set
			{
				if (mLiquidazioneAnalitico != value)
				{
					RaiseNotifyPropertyChanging("LiquidazioneAnalitico");
					mLiquidazioneAnalitico = value;
					RaiseNotifyPropertyChanged("LiquidazioneAnalitico");
				}
			}
		}

		/// <summary>
		/// Bound to the ImpSaldo column even though the property name refers to the historical
		/// method.
		/// </summary>
		[DataMember]
		[Column(Name = "ImpSaldo")]
		public decimal SaldoMetodoStorico
		{
			get => mSaldoMetodoStorico;
			set
			{
				if (mSaldoMetodoStorico != value)
				{
					RaiseNotifyPropertyChanging("SaldoMetodoStorico");
					mSaldoMetodoStorico = value;
					RaiseNotifyPropertyChanged("SaldoMetodoStorico");
				}
			}
		}

		[DataMember]
		[Column(Name = "DDTEmessiModificati")]
		public bool DDTEmessiModificati
		{
			get => mDDTEmessiModificati;
			set
			{
				if (mDDTEmessiModificati != value)
				{
					RaiseNotifyPropertyChanging("DDTEmessiModificati");
					mDDTEmessiModificati = value;
					RaiseNotifyPropertyChanged("DDTEmessiModificati");
				}
			}
		}

		/// <summary>
		/// Unlike most properties above, this one and the next three carry DataMember but no Column
		/// attribute.
		/// </summary>
		[DataMember]
		public decimal SaldoVisualizzato
		{
			get => mSaldoVisualizzato;
			set
			{
				if (mSaldoVisualizzato != value)
				{
					RaiseNotifyPropertyChanging("SaldoVisualizzato");
					mSaldoVisualizzato = value;
					RaiseNotifyPropertyChanged("SaldoVisualizzato");
				}
			}
		}

		[DataMember]
		public TipoSaldo TipoSaldoAcconto
		{
			get => mTipoSaldoAcconto;
			set
			{
				if (mTipoSaldoAcconto != value)
				{
					RaiseNotifyPropertyChanging("TipoSaldoAcconto");
					mTipoSaldoAcconto = value;
					RaiseNotifyPropertyChanged("TipoSaldoAcconto");
				}
			}
		}

		[DataMember]
		[Column(Name = "ImpSaldoAnalitico")]
		public decimal SaldoAnalitico
		{
			get => mSaldoAnalitico;
			set
			{
				if (mSaldoAnalitico != value)
				{
					RaiseNotifyPropertyChanging("SaldoAnalitico");
					mSaldoAnalitico = value;
					RaiseNotifyPropertyChanged("SaldoAnalitico");
				}
			}
		}

		[DataMember]
		public TipoSaldo TipoSaldoAccontoAnalitico
		{
			get => mTipoSaldoAccontoAnalitico;
			set
			{
				if (mTipoSaldoAccontoAnalitico != value)
				{
					RaiseNotifyPropertyChanging("TipoSaldoAccontoAnalitico");
					mTipoSaldoAccontoAnalitico = value;
					RaiseNotifyPropertyChanged("TipoSaldoAccontoAnalitico");
				}
			}
		}

		[DataMember]
		public decimal SaldoVisualizzatoAnalitico
		{
			get => mSaldoVisualizzatoAnalitico;
			set
			{
				if (mSaldoVisualizzatoAnalitico != value)
				{
					RaiseNotifyPropertyChanging("SaldoVisualizzatoAnalitico");
					mSaldoVisualizzatoAnalitico = value;
					RaiseNotifyPropertyChanged("SaldoVisualizzatoAnalitico");
				}
			}
		}

		[DataMember]
		public decimal DebitoAccontoAnalitico
		{
			get => mDebitoAccontoAnalitico;
			set
			{
				if (mDebitoAccontoAnalitico != value)
				{
					RaiseNotifyPropertyChanging("DebitoAccontoAnalitico");
					mDebitoAccontoAnalitico = value;
					RaiseNotifyPropertyChanged("DebitoAccontoAnalitico");
				}
			}
		}

		/// <summary>
		/// Adds only an Info message, not an error. Example: Totale -500 (a credit) with
		/// ImportoRimborso 300 and ImportoCompensato 250 gives 550 &gt; 500, so the message is
		/// added; with a debit balance the check is skipped.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			base.OnIsValid(messageList);

			if (	this.TotaleACredito && 
				(this.ImportoRimborso + this.ImportoCompensato) > -this.Totale)
			{
				messageList.Add(new MessageItem("Non è possibile usare in compensazione o a rimborso un importo superiore al saldo", -1, MessageType.Info));
			}
		}

		/// <summary>
		/// Runs after the base recalculation so the inherited VAT totals are current. It then
		/// computes both balances and copies the selected one into the shared totals.
		/// </summary>
		protected override void RicalcolaImportiSpecializzata()
		{
			base.RicalcolaImportiSpecializzata();

			// ACCONTO METODO STORICO
			this.SaldoMetodoStorico = this.GetSaldoMetodoStorico();
			// Display values are absolute; the sign survives only in the Saldo fields and, later,
			// in TipoSaldoAcconto from AggiornaLabelImporti.
			this.SaldoVisualizzato = System.Math.Abs(SaldoMetodoStorico);
			// Liquidazione always takes the historical balance here, whichever method is selected;
			// UpdateCampiAccontoSalvataggio later replaces it when the analytic method is active.
			this.Liquidazione = this.SaldoMetodoStorico;

			// ACCONTO METODO ANALITICO
			this.SaldoAnalitico = GetSaldoMetodoAnalitico();
			this.SaldoVisualizzatoAnalitico = System.Math.Abs(this.SaldoAnalitico);
			// SaldoAnalitico is already floored at zero by GetSaldoMetodoAnalitico, so
			// AccontoAnalitico equals it here.
			this.AccontoAnalitico = this.SaldoAnalitico < 0 ? 0 : this.SaldoAnalitico;
			this.LiquidazioneAnalitico = this.SaldoAnalitico;

			// The selected method alone decides which balance becomes the amount due and the
			// rounded settlement.
			if (this.AccontoMetodoAnalitico)
			{
				this.ImportoTributo = this.SaldoAnalitico;
				this.Totale = this.SaldoAnalitico;
				this.IVALiquidazioneArrotondata = this.SaldoAnalitico;
			}
			else
			{
				this.ImportoTributo = this.SaldoMetodoStorico;
				this.Totale = this.SaldoMetodoStorico;
				this.IVALiquidazioneArrotondata = SaldoMetodoStorico;
			}

			this.TotaleVisualizzato = System.Math.Abs(Totale);
			
		}
		
		/// <summary>
		/// Per-activity variant that writes its results into riga. It also overwrites this entity's
		/// SaldoMetodoStorico, SaldoAnalitico and AccontoAnalitico with the row's figures, so after
		/// a loop over rows those fields hold the last row's values until a full recalculation
		/// runs.
		/// </summary>
		public void RicalcolaImporti(RigaLiquidazioneAttivita riga)
		{
			// Acconto storico
			this.SaldoMetodoStorico = this.GetSaldoMetodoStorico(riga);
			riga.Liquidazione = this.SaldoMetodoStorico;

			// Acconto analitico
			this.SaldoAnalitico = this.GetSaldoMetodoAnalitico(riga);
			this.AccontoAnalitico = this.SaldoAnalitico < 0 ? 0 : this.SaldoAnalitico;
			riga.LiquidazioneAnalitico = this.SaldoAnalitico;

			if (this.AccontoMetodoAnalitico)
			{
				riga.IvaLiquidazioneArr = this.SaldoAnalitico;
			}
			else
			{
				riga.IvaLiquidazioneArr = SaldoMetodoStorico;
			}


		}

		/// <summary>
		/// Copies the stored analytic figures from LiquidazioneIvaEDI after the base update. The
		/// balances are computed only afterwards because they read the values just copied.
		/// </summary>
		protected override void AggiornaCampi()
		{
			base.AggiornaCampi();
			this.RiportoPeriodoPrecedenteAnalitico = LiquidazioneIvaEDI.RiportoPeriodoPrecedenteAnalitico;
			this.RiportoPeriodoPrecedenteVisualizzato = LiquidazioneIvaEDI.RiportoPeriodoPrecedenteVisualizzato;
			this.RiportoPeriodoPrecedenteVisualizzatoAnalitico = LiquidazioneIvaEDI.RiportoPeriodoPrecedenteVisualizzatoAnalitico;
			this.DDTEmessiNonFatturati = LiquidazioneIvaEDI.DDTEmessiNonFatturati;
			this.AccontoAnalitico = LiquidazioneIvaEDI.AccontoAnalitico;
			this.LiquidazioneAnalitico = LiquidazioneIvaEDI.LiquidazioneAnalitico;
			this.IVACorrispettivi = LiquidazioneIvaEDI.IVACorrispettivi;

			// Saldi
			this.SaldoMetodoStorico = this.GetSaldoMetodoStorico();
			this.SaldoVisualizzato = System.Math.Abs(this.SaldoMetodoStorico);

			this.SaldoAnalitico = this.GetSaldoMetodoAnalitico();
			this.SaldoVisualizzatoAnalitico = System.Math.Abs(this.SaldoAnalitico);

			// Debito
			this.DebitoAccontoAnalitico = this.IVAVendite + this.IVAVentilazione + this.IVACorrispettivi;
		}

		#region SETTERS

		/// <summary>
		/// A settlement that has not been recalculated and is still in the Added state gets Anno
		/// reset to 0 after the base has loaded the values.
		/// </summary>
		public override void SetLiquidazioneIva(Common.LiquidazioneIva liquidazioneIva)
		{
			base.SetLiquidazioneIva(liquidazioneIva);

			if (!liquidazioneIva.Ricalcolato && EntityState == CardEntityState.Added)
			{
				this.Anno = 0;
			}
		}

		/// <summary>
		/// Matches each activity row to its source by CodAttivita, taking the first match. Every
		/// row is expected to have a matching entry, since the matched object is read without a
		/// null check.
		/// </summary>
		public override void SetLiquidazioneIvaAttivita(List<LiquidazioneIvaAttivita> liquidazioneIvaAttivita)
		{
			base.SetLiquidazioneIvaAttivita(liquidazioneIvaAttivita);

			foreach (RigaLiquidazioneAttivita riga in this.RigheLiquidazioneAttivita)
			{
				LiquidazioneIvaAttivita liquidazioneIvaAttivitaRiga =
					(from a in liquidazioneIvaAttivita
					 where a.CodAttivita == riga.CodAttivita
					 select a).FirstOrDefault();

				// Under the analytic method the row takes the analytic carry-over, advance and
				// settlement. Otherwise the row's VAT detail is zeroed, because the historical
				// method does not use it.
				if (this.AccontoMetodoAnalitico)
				{
					riga.RiportoPrec = liquidazioneIvaAttivitaRiga.RiportoPeriodoPrecedenteAnalitico;
					riga.Acconto = liquidazioneIvaAttivitaRiga.AccontoAnalitico;
					riga.Liquidazione = liquidazioneIvaAttivitaRiga.LiquidazioneAnalitico;
				}
				else
				{
					riga.IvaVendite = 0.00M;
					riga.IvaVenditeArr = 0.00M;
					riga.IvaAcquisti = 0.00M;
					riga.IvaAcquistiArr = 0.00M;
					riga.IvaCorrispettivi = 0.00M;
					riga.IvaVentilazione = 0.00M;
					riga.DDTEmessiNonFatturati = 0.00M;
				}
				// Set from the source's Liquidazione under either method.
				riga.IvaLiquidazioneArr = liquidazioneIvaAttivitaRiga.Liquidazione;
			}

			// Runs only after every row is filled, because it compares the header total with the
			// sum over the rows.
			this.CheckCongruenzaDDTEmessiNonFatturati();
		}

		public override void AggiornaLabelImporti()
		{
			base.AggiornaLabelImporti();
			// A zero balance counts as a credit, for both methods.
			this.TipoSaldoAcconto = this.SaldoMetodoStorico <= 0.0M ? TipoSaldo.Credito : TipoSaldo.Debito;
			this.TipoSaldoAccontoAnalitico = this.SaldoAnalitico <= 0.00M ? TipoSaldo.Credito : TipoSaldo.Debito;
		}

		#endregion SETTERS

		#region GETTERS

		/// <summary>
		/// Under the analytic method, flags a header DDT total that differs from the sum of the
		/// per-activity DDT amounts. It adds a warning and changes no values.
		/// </summary>
		private void CheckCongruenzaDDTEmessiNonFatturati()
		{
			if (this.AccontoMetodoAnalitico)
			{
				if (DDTEmessiNonFatturati != this.RigheLiquidazioneAttivita.Sum(a => a.DDTEmessiNonFatturati))
				{
					this.Messaggi.Add(new MessageItem("L'importo dei ddt emessi non fatturati non corrisponde all'importo delle singole attività. Verificare che non ci siano DDT senza sezionale iva", -1, MessageType.Warning));
				}
			}
		}

		/// <summary>
		/// Analytic balance = carry-over - purchases VAT + sales, ventilation, DDT, receipts and
		/// global-margin VAT, floored at zero. Example: -100 - 400 + 700 = 200; with purchases of
		/// 900 the sum is -300, which returns 0.
		/// </summary>
		private decimal GetSaldoMetodoAnalitico()
		{
			decimal res = (this.RiportoPeriodoPrecedenteAnalitico - this.IVAAcquisti + this.IVAVendite) + this.IVAVentilazione + this.DDTEmessiNonFatturati + this.IVACorrispettivi + this.IVAMargineGlobale;
			return res <= 0.00M ? 0.00M : res;
		}

		/// <summary>
		/// Historical balance is simply carry-over plus advance; unlike the analytic one it can be
		/// negative.
		/// </summary>
		private decimal GetSaldoMetodoStorico()
		{
			return this.RiportoPeriodoPrecedente + this.Acconto;
		}

		private decimal GetSaldoMetodoStorico(RigaLiquidazioneAttivita riga)
		{
			return riga.RiportoPrec + riga.Acconto;
		}

		/// <summary>
		/// Row-level analytic balance: same formula and zero floor as the header version, but
		/// without a global-margin term.
		/// </summary>
		private decimal GetSaldoMetodoAnalitico(RigaLiquidazioneAttivita riga)
		{
			decimal res = (riga.RiportoPeriodoPrecedenteAnalitico - riga.IvaAcquisti + riga.IvaVendite + riga.IvaVentilazione + riga.DDTEmessiNonFatturati + riga.IvaCorrispettivi);
			return res <= 0.00M ? 0.00M : res;
		}

		/// <summary>
		/// Prepares the shared base fields for saving from the selected method. The analytic branch
		/// copies the analytic carry-over, advance and settlement. The historical branch zeroes the
		/// VAT detail and leaves Liquidazione as it is, which RicalcolaImportiSpecializzata sets to
		/// the historical balance.
		/// </summary>
		public void UpdateCampiAccontoSalvataggio()
		{
			
			if (this.AccontoMetodoAnalitico)
			{
				this.RiportoPeriodoPrecedente = this.RiportoPeriodoPrecedenteAnalitico;
				this.Acconto = this.AccontoAnalitico;
				this.Liquidazione = LiquidazioneAnalitico;
			}
			else
			{
				this.IVAVendite = 0.00M;
				this.IVAVenditeArrotondata = 0.00M;
				this.IVAAcquisti = 0.00M;
				this.IVAAcquistiArrotondata = 0.00M;
				this.IVACorrispettivi = 0.00M;
				this.IVAVentilazione = 0.00M;
				this.DDTEmessiNonFatturati = 0.00M;
			}

			// The amount due, the total, its absolute display value and the rounded settlement are
			// all derived from Liquidazione, so it must be final before these lines.
			this.ImportoTributo = this.Liquidazione;
        		this.Totale = this.Liquidazione;
			this.TotaleVisualizzato = System.Math.Abs(this.Totale);
			this.IVALiquidazioneArrotondata = this.Liquidazione;
		}

		#endregion GETTERS
	}
}
