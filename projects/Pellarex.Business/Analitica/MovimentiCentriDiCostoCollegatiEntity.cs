/*
 * Extends the cost-center analytic movement with figures from a linked document: a column-mapped
 * IdDocumento and NumeroDocumento, the linked accounting row id, that document's total amount and
 * the total of other cost-center movements. CalcolaTotali sets TotMovimento from the rows, and
 * CalcolaScostamento then compares TotMovimento with the linked totals. CalcolaTotali must
 * therefore run first for Scostamento to reflect the current rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using EE = Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
	[DataContract(Namespace = Pellarex.EstroAF.EntityHelper.NAMESPACE)]
	public class MovimentiCentriDiCostoCollegatiEntity : MovimentoAnaliticoCentroDiCostoEntity
	{
		/// <summary>
		/// New instances start with TipoSpesa set to Nessuna, while IdRigheDoc stays null until it
		/// is assigned.
		/// </summary>
		public MovimentiCentriDiCostoCollegatiEntity()
		{
			TipoSpesa = TipoSpesa.Nessuna;
		}

		private int mIdDocumento;
		/// <summary>
		/// Maps to the same IdMovCdc column as the base override. Setters in this file raise
		/// changing and changed notifications only when the new value differs from the stored one.
		/// </summary>
		[EE.NoTemplate]
		[IgnorePropertyInXML]
		[EE.Column(Name = "IdMovCdc")]
		public override int IdDocumento
		{
			get
			{
				return mIdDocumento;
			}
			set
			{
				if (mIdDocumento != value)
				{
					RaiseNotifyPropertyChanging("IdDocumento");
					mIdDocumento = value;
					RaiseNotifyPropertyChanged("IdDocumento");
				}
			}
		}

		private string mNumeroDocumento;
		[EE.Column(Name = "NumeroDocumento")]
		public override string NumeroDocumento
		{
			get
			{
				return mNumeroDocumento;
			}
			set
			{
				if (mNumeroDocumento != value)
				{
					RaiseNotifyPropertyChanging("NumeroDocumento");
					mNumeroDocumento = value;
					RaiseNotifyPropertyChanged("NumeroDocumento");
				}
			}
		}

		/// <summary>
		/// Only CalcolaScostamento sets this value, and unlike the neighbouring properties it has
		/// no column mapping.
		/// </summary>
		private decimal mScostamento;
		[DataMember(Name="MACdcC1")]
		public decimal Scostamento
		{
			get
			{
				return mScostamento;
			}
			set
			{
				if (mScostamento != value)
				{
					RaiseNotifyPropertyChanging("Scostamento");
					mScostamento = value;
					RaiseNotifyPropertyChanged("Scostamento");
				}
			}
		}

		[DataMember(Name = "MACdcC2")]
		[EE.Column(Name = "IdRigaContabile")]
		public int IdRigaContabile { get; set; }

		[DataMember(Name = "MACdcC3")]
		[EE.Column(Name = "TotImportoVB")]
		public decimal TotaleImportoVB { get; set; }

		[DataMember(Name = "MACdcC4")]
		[EE.Column(Name = "TotAltriMovimentiCdc")]
		public decimal TotAltriMovimentiCdc { get; set; }

		[DataMember(Name = "MACdcC5")]
		public List<int> IdRigheDoc { get; set; }

		[DataMember(Name = "MACdcC6")]
		public TipoSpesa TipoSpesa { get; set; }

		/// <summary>
		/// For either kind of received invoice, the result is TotMovimento plus
		/// TotAltriMovimentiCdc minus TotaleImportoVB, e.g. 100 + 20 - 110 = 10. For any other
		/// document type Scostamento keeps its previous value.
		/// </summary>
		public void CalcolaScostamento()
		{
			if (this.TipoDocumentoCollegato == TipologiaDocumento.FatturaRicevuta || this.TipoDocumentoCollegato == TipologiaDocumento.FatturaRicevutaDaForse)
				this.Scostamento = this.TotMovimento + this.TotAltriMovimentiCdc - this.TotaleImportoVB;
		}

		/// <summary>
		/// Without ANASegueCOGE, costs and revenues are added, so rows with 100 cost and 30 revenue
		/// give 130. With it they are netted and the absolute value is taken, so |100 - 30| = 70,
		/// and 30 cost against 100 revenue also gives 70.
		/// </summary>
		public override void CalcolaTotali()
		{
			if (!this.ParametriAnaliticaEDI.ANASegueCOGE)
				this.TotMovimento = this.GetRigheMovimentoAnalitico<RigaMovimentoAnalitico>().Sum(r => r.CostoVB + r.RicavoVB);
			else
				this.TotMovimento = Math.Abs(this.GetRigheMovimentoAnalitico<RigaMovimentoAnalitico>().Sum(r => r.CostoVB - r.RicavoVB));
		}

	}
}
