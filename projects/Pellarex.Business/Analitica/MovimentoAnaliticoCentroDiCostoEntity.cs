/*
 * Abstract base for analytic movements split across cost centers: a header with distribution code,
 * accounting account, CausaleAnalitica, cost center and detail flag, plus a collection of
 * RigaMovimentoAnaliticoCentroDiCosto rows. OnIsValid checks every row for a cost center and an
 * analytic account. Depending on GestioneDettagli, it then requires either percentages summing to
 * 100 or a CausaleAnalitica. Two helpers move data between the header total and the rows in
 * opposite directions, both measured against TotMovimento: RicalcolaImportiRighe turns percentages
 * into amounts, and RicalcolaPercentualiRighe turns amounts into percentages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using EE = Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
	[DataContract(Namespace = Pellarex.EstroAF.EntityHelper.NAMESPACE)]
	public abstract class MovimentoAnaliticoCentroDiCostoEntity : MovimentoAnaliticoEntity
	{
		public MovimentoAnaliticoCentroDiCostoEntity(){}

		/// <summary>
		/// GetRigheMovimentoAnalitico exposes this same collection as a non-generic IList, and the
		/// methods below expect it to be assigned.
		/// </summary>
		[DataMember]
		public EE.ObservableSlave1N<RigaMovimentoAnaliticoCentroDiCosto> RigheMovimentoAnalitico { get; set; }

		public override IList GetRigheMovimentoAnalitico()
		{
			return RigheMovimentoAnalitico;
		}

		/// <summary>
		/// Messages are appended to messageList rather than thrown. Because of the early return, an
		/// empty movement that is not deleted gets only the no-rows message. Otherwise the row
		/// rules run first and the header-level checks follow.
		/// </summary>
		protected override void OnIsValid(EE.MessageList messageList)
		{
			if (RigheMovimentoAnalitico.Count == 0 && base.State != EE.EntityState.Deleted)
			{
				messageList.Add(new EE.MessageItem("Non è possibile inserire movimenti analitici senza righe"));
				return;
			}
			else
			{
				EE.RowValidations validations = new EE.RowValidations();

				EE.RowValidation<RigaMovimentoAnaliticoCentroDiCosto> rule = new EE.RowValidation<RigaMovimentoAnaliticoCentroDiCosto>();

				// detail appends a hint naming CodContoContabile to the cost-center message when
				// an accounting account is set, and is empty otherwise.
				string detail = string.Empty;
				// Both branches test the same two row fields. The lavorazione branch differs only
				// in its messages, which also quote the row's AnagraficaLavorazioni.
				if (TipoDocumentoCollegato != TipologiaDocumento.AnagraficaLavorazioniEmessa)
				{
					rule.Predicate = (a) => string.IsNullOrWhiteSpace(a.CodiceCDC);
					detail = !string.IsNullOrWhiteSpace(CodContoContabile) ? ". Verificare l'impostazione dei dati analitici del conto contabile " + CodContoContabile + "." : string.Empty;
					// The row position pos fills placeholder {0} and detail fills {1}.
					rule.Message = (row, pos) => new EE.MessageItem("Movimento Analitico per CDC riga: {0} - Impostare il centro di costo{1}", -1, EE.MessageType.Error, pos, detail);
					validations.Add(rule);

					validations.Add(new EE.RowValidation<RigaMovimentoAnaliticoCentroDiCosto>
						{
							Predicate = a => string.IsNullOrWhiteSpace(a.CodContoAnalitico),
							Message = (row, pos) => new EE.MessageItem("Movimento Analitico per CDC riga: {0} - Impostare il conto analitico", -1, EE.MessageType.Error, pos)	
						});
				}
				else
				{
					rule.Predicate = (a) => string.IsNullOrWhiteSpace(a.CodiceCDC);
					detail = !string.IsNullOrWhiteSpace(CodContoContabile) ? ". Verificare l'impostazione dei dati analitici del conto contabile " + CodContoContabile + "." : string.Empty;
					rule.Message = (row, pos) => new EE.MessageItem("Movimento Analitico per CDC riga: {0} - Impostare il centro di costo per l'avanzamento fasi della lavorazione '{1}'{2}", -1, EE.MessageType.Error, pos, row.AnagraficaLavorazioni, detail);
					validations.Add(rule);

					validations.Add(new EE.RowValidation<RigaMovimentoAnaliticoCentroDiCosto>
						{
							Predicate = a => string.IsNullOrWhiteSpace(a.CodContoAnalitico),
							Message = (row, pos) => new EE.MessageItem("Movimento Analitico per CDC riga: {0} - Impostare il conto analitico per l'avanzamento fasi della lavorazione '{1}'", -1, EE.MessageType.Error, pos, row.AnagraficaLavorazioni)
						});
				}

				// The zero-percentage rule is added only when GestioneDettagli is off, the same
				// case in which percentages must total 100 below.
				if (!GestioneDettagli)
					validations.Add(new EE.RowValidation<RigaMovimentoAnaliticoCentroDiCosto>
					{
						Predicate = a => a.Percentuale == 0,
						Message = (row, pos) => new EE.MessageItem("Movimento Analitico per CDC riga: {0} - Non è possibile salvare righe con percentuale 0", -1, EE.MessageType.Error, pos)
					});

				RigheMovimentoAnalitico.CheckValidationRules(validations, messageList);
			}

			// The sum is rounded to two decimals before comparing, so 33.333 + 33.333 + 33.334
			// passes while three rows of 33.33 (99.99) fail. With GestioneDettagli on, the sum is
			// not checked and CausaleAnalitica becomes mandatory instead.
			if (!GestioneDettagli)
			{
				if (Math.Round(RigheMovimentoAnalitico.Sum(a => a.Percentuale), 2, MidpointRounding.AwayFromZero) != 100)
					messageList.Add(new EE.MessageItem("Il totale del movimento analitico dev'essere ripartito al 100%", messageType: EE.MessageType.Error));
			}
			else if (string.IsNullOrWhiteSpace(CausaleAnalitica))
				messageList.Add(new EE.MessageItem("Inserire la Causale Analitica"));
		}

		private string mClasse;
		/// <summary>
		/// Marked as required through EE.Required, and kept in its own backing field in place of
		/// the base implementation.
		/// </summary>
		[EE.Required(Title = "Classe numerazione movimento analitico per Centro di Costo collegato")]
		[EE.Column(Name = "Classe")]
		public override string Classe
		{
			get
			{
				return mClasse;
			}
			set
			{
				if (mClasse != value)
				{
					RaiseNotifyPropertyChanging("Classe");
					mClasse = value;
					RaiseNotifyPropertyChanged("Classe");
				}
			}
		}

		private int mIdDocumento;
		/// <summary>
		/// Stored in IdMovCdc, the same column name the rows use for IdMovimentoAnalitico.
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

		private string mCodRiparto;
		[DataMember(Name = "MACdc1")]
		[EE.Column(Name = "CodRiparto")]
		public string CodRiparto
		{
			get
			{
				return mCodRiparto;
			}
			set
			{
				if (mCodRiparto != value)
				{
					RaiseNotifyPropertyChanging("CodRiparto");
					mCodRiparto = value;
					RaiseNotifyPropertyChanged("CodRiparto");
				}
			}
		}

		private string mCodContoContabile;
		[DataMember(Name = "MACdc2")]
		[EE.Column(Name = "CODConto")]
		public string CodContoContabile
		{
			get
			{
				return mCodContoContabile;
			}
			set
			{
				if (mCodContoContabile != value)
				{
					RaiseNotifyPropertyChanging("CodContoContabile");
					mCodContoContabile = value;
					RaiseNotifyPropertyChanged("CodContoContabile");
				}
			}
		}

		/// <summary>
		/// Switches OnIsValid between the percentage checks (false) and the CausaleAnalitica
		/// requirement (true).
		/// </summary>
		private bool mGestioneDettagli;
		[DataMember(Name = "MACdc3")]
		[EE.Column(Name = "ANADettaglio")]
		public bool GestioneDettagli
		{
			get
			{
				return mGestioneDettagli;
			}
			set
			{
				if (mGestioneDettagli != value)
				{
					RaiseNotifyPropertyChanging("GestioneDettagli");
					mGestioneDettagli = value;
					RaiseNotifyPropertyChanged("GestioneDettagli");
				}
			}
		}

		private string mCausaleAnalitica;
		[DataMember(Name = "MACdc4")]
		[EE.Column(Name = "CodCausale")]
		public string CausaleAnalitica
		{
			get
			{
				return mCausaleAnalitica;
			}
			set
			{
				if (mCausaleAnalitica != value)
				{
					RaiseNotifyPropertyChanging("CausaleAnalitica");
					mCausaleAnalitica = value;
					RaiseNotifyPropertyChanged("CausaleAnalitica");
				}
			}
		}

		private string mCodCDC;
		[EE.Column(Name = "CodCDC")]
		[DataMember(Name = "MACdc5")]
		public string CentroDiCosto
		{
			get
			{
				return mCodCDC;
			}
			set
			{
				if (mCodCDC != value)
				{
					RaiseNotifyPropertyChanging("CentroDiCosto");
					mCodCDC = value;
					RaiseNotifyPropertyChanged("CentroDiCosto");
				}
			}
		}

		private string mCodSottoCDC;
		[EE.Column(Name = "CodSottoCDC")]
		[DataMember(Name = "MACdc6")]
		public string SottocentroDiCosto
		{
			get
			{
				return mCodSottoCDC;
			}
			set
			{
				if (mCodSottoCDC != value)
				{
					RaiseNotifyPropertyChanging("SottocentroDiCosto");
					mCodSottoCDC = value;
					RaiseNotifyPropertyChanged("SottocentroDiCosto");
				}
			}
		}

		/// <summary>
		/// Fixed document type with no setter.
		/// </summary>
		public override TipologiaDocumento TipoDocumento
		{
			get { return TipologiaDocumento.MovimentoCDC; }
		} 

		/// <summary>
		/// Each row gets TotMovimento times its Percentuale over 100, unrounded; e.g. 250 at 40%
		/// gives 100. TipoRipartizione decides whether CostoVB or RicavoVB is written, and the
		/// row's other amount is left unchanged.
		/// </summary>
		public void RicalcolaImportiRighe()
		{
			foreach (RigaMovimentoAnaliticoCentroDiCosto row in RigheMovimentoAnalitico)
			{
				if (TipoRipartizione == TipoRipartoAnalitico.Costo)
					row.CostoVB = this.TotMovimento * row.Percentuale / 100;
				else
					row.RicavoVB = this.TotMovimento * row.Percentuale / 100;
			}
		}

		/// <summary>
		/// Inverse of RicalcolaImportiRighe: each percentage comes from the row's CostoVB +
		/// RicavoVB relative to TotMovimento.
		/// </summary>
		public void RicalcolaPercentualiRighe()
		{
			int count = RigheMovimentoAnalitico.Count();

			// When all amounts are zero there is nothing to distribute, and this includes an empty
			// list. The same holds for a zero header total. Percentages are then left as they are.
			if (RigheMovimentoAnalitico.Sum(r => r.CostoVB + r.RicavoVB) == 0 || TotMovimento == 0)
				return;

			// Every row except the last is rounded to two decimals and subtracted from 100, and
			// the last row takes the remainder so the total is exactly 100. For example, three
			// rows of 1 against a total of 3 give 33.33, 33.33 and 33.34.
			decimal partialSum = 100;
			RigaMovimentoAnaliticoCentroDiCosto item = null;
			for (int i = 0; i < count - 1; i++)
			{
				item = RigheMovimentoAnalitico.ElementAt(i);
				item.Percentuale = Math.Round(100 * (item.CostoVB + item.RicavoVB) / TotMovimento, 2, MidpointRounding.AwayFromZero);
				partialSum -= item.Percentuale;
			}

			// The remainder is assigned only when no row has a zero amount. Otherwise the last row
			// keeps its previous percentage.
			if (RigheMovimentoAnalitico.FirstOrDefault(r => r.CostoVB + r.RicavoVB == 0) == null)
			{
				item = RigheMovimentoAnalitico.ElementAt(count - 1);
				item.Percentuale = partialSum;
			}
		}
	}
}
