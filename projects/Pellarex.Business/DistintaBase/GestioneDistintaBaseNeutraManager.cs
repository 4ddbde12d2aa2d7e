/*
 * Extends the base bill-of-materials manager for neutral bills whose rows hold formulas and
 * variant tags in place of fixed values. After OnInit creates the server command, the event
 * handlers use it: OnDataChanged reloads the variant and option categories when the bill code
 * changes, and OnAction opens the article dashboard for the current link row. OnDataSlaveChanged
 * converts and parses each edited formula field of link and phase rows, then passes the row to the
 * entity. Child codes are checked for the allowed variant tags before base handling runs. The
 * article browser is limited to variant base articles.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Pellarex.DistintaBase
{
	public class GestioneDistintaBaseNeutraManager : GestioneDistintaBaseManager
	{
		/// <summary>
		/// Created in OnInit; OnAction and OnDataChanged use its AlbeTor for their lookups, so
		/// those handlers rely on OnInit having run first.
		/// </summary>
		CardCommand mServerCommand;

		/// <summary>
		/// Hides the base Entity with the neutral entity type; the as cast yields null if mEntity
		/// holds any other entity type.
		/// </summary>
		new public GestioneDistintaBaseNeutraEntity Entity
		{
			get { return mEntity as GestioneDistintaBaseNeutraEntity; }
		}
		public GridControlDescriptor GridRigheVarianti { get; protected set; }
		public GridControlDescriptor GridRigheOpzioni { get; protected set; }
		public CodeControlDescriptor CategoriaVariante { get; protected set; }

		public NumericControlDescriptor RigheFasi_QuantitaCalcolo { get; protected set; }

		public GestioneDistintaBaseNeutraManager()
			: base()
		{
		}

		/// <summary>
		/// Calls base.OnInit before touching the variant grid and category descriptors.
		/// </summary>
		public override void OnInit()
		{
			base.OnInit();
			mServerCommand = CreateCommand<CardCommand>();
			GridRigheVarianti.IsReadOnly = true;
			CategoriaVariante.ViewName = "CategorieVarianti";
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
		}

		protected override void OnAction(string action)
		{
			// The current link row cast to the neutral row type; the CMCruscottoArticoli branch
			// reads its child code and source deposit.
			var riga = RigheLegami.CurrentItem as RigaLegameDistintaBaseNeutra;
			var rigaFase = RigheFasi.CurrentItem as RigaFaseDistintaBaseNeutra;

			switch (action)
			{
				case "CMCruscottoArticoli":
					ParametriAziendaMagazzino parametri = AlbeTorCommon.GetParametriAziendaMagazzino(mServerCommand.AlbeTor);
					// The child code is reduced to its base article code using the first article
					// generation separator from the company warehouse parameters, then opened with
					// the row's deposit and the user's application date.
					ApriCruscottoArticoli(UtilityGestionale.GetCodicaArticoloBaseVariante(riga.CodiceFiglio, parametri.GenerazioneArticoliSeparatore1), riga.DepositoProvenienza, UserContext.Current.DataApplicazione);
					break;
				// Any other action is left to the base manager.
				default:
					base.OnAction(action);
					break;
			}
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
			// A new bill code reloads both category lists into the entity, one for variants and
			// one for options, after base handling has run.
			if (e.Property == "CodiceDistinta")
			{
				List<CategorieVariantiArticolo> lstCategorie = AlbeTorCommon.GetCategorieVariantiArticolo(mServerCommand.AlbeTor, Entity.CodiceDistinta);
				Entity.SetCategorieVariantiArticolo(lstCategorie);

				List<CategoriaVarianteOpzione> lstCategorieOpzioni = AlbeTorCommon.GetCategoreVariantiOpzioni(mServerCommand.AlbeTor, Entity.CodiceDistinta);
				Entity.SetCategorieOpzioniArticolo(lstCategorieOpzioni);

			}
		}

		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);
			// Errors from the single edited field are collected here and shown together once the
			// switch ends.
			MessageList msgs = new MessageList();
			string messaggioCheck = string.Empty;

			switch (e.DataSlave)
			{
				case GestioneDistintaBaseDescriptor.DATAGRIDSLAVE_RIGHELEGAMI:
					var RigaLegami = e.CurrentItem as RigaLegameDistintaBaseNeutra;
					switch (e.Property)
					{
						// Solo Se fields are parsed with TipoCheck.SoloFormula, while quantity,
						// coefficient, scrap, waste, percentage and cost fields use
						// TipoCheck.Tutti.
						case GestioneDistintaBaseDescriptor.FLD_SOLOSECALCOLO_RIGALEGAMI:
							if (!FormulaParser.CRLCheckParse(FormulaParser.TipoCheck.SoloFormula, RigaLegami.SoloSeCalcolo, ref messaggioCheck))
							{
								msgs.Add(new MessageItem("Riga: {0} - Il campo Solo Se contiene una formula non valida: {1}", -1, MessageType.Error, new[] { RigaLegami.Sequenza.ToString(), messaggioCheck }));
							}
							break;
						// Each numeric formula field follows the same steps: normalize decimal
						// separators, parse, record any error, then pass the row to the matching
						// entity setter, which is called whether or not parsing succeeded.
						case GestioneDistintaBaseDescriptor.FLD_QUANTITACALCOLO_RIGALEGAMI:
							// Converto i decimali in punto o virgole a seconda del formato
							RigaLegami.QuantitaCalcolo = ConvertiDecimalSeparator(RigaLegami.QuantitaCalcolo);
							if (!FormulaParser.CRLCheckParse(FormulaParser.TipoCheck.Tutti, RigaLegami.QuantitaCalcolo, ref messaggioCheck))
							{
								msgs.Add(new MessageItem("Riga: {0} - La Quantità contiene una formula non valida: {1}", -1, MessageType.Error, new[] { RigaLegami.Sequenza.ToString(), messaggioCheck }));
							}
							// The quantity formula must not reference the {QtaLegame} tag; this
							// Contains test is case-sensitive.
							if (RigaLegami.QuantitaCalcolo.Contains("{QtaLegame}"))
							{
								msgs.Add(new MessageItem("Riga: {0} - Il Tag {1} non è ammesso nella formula Quantità", -1, MessageType.Error, new[] { RigaLegami.Sequenza.ToString(), "{QtaLegame}" }));
							}
							Entity.SetRigaLegamiQuantitaCalcolo(RigaLegami);
							break;
						case GestioneDistintaBaseDescriptor.FLD_COEFFICIENTECALCOLO_RIGALEGAMI:
							RigaLegami.CoefficienteCalcolo = ConvertiDecimalSeparator(RigaLegami.CoefficienteCalcolo);
							if (!FormulaParser.CRLCheckParse(FormulaParser.TipoCheck.Tutti, RigaLegami.CoefficienteCalcolo, ref messaggioCheck))
							{
								msgs.Add(new MessageItem("Riga: {0} - Il Coefficiente contiene una formula non valida:{1}", -1, MessageType.Error, new[] { RigaLegami.Sequenza.ToString(), messaggioCheck }));
							}

							Entity.SetRigaLegamiCoefficienteCalcolo(RigaLegami);
							break;
						case GestioneDistintaBaseDescriptor.FLD_PERCENTUALESCARTOCALCOLO_RIGALEGAMI:
							RigaLegami.PercentualeScartoCalcolo = ConvertiDecimalSeparator(RigaLegami.PercentualeScartoCalcolo);
							if (!FormulaParser.CRLCheckParse(FormulaParser.TipoCheck.Tutti, RigaLegami.PercentualeScartoCalcolo, ref messaggioCheck))
							{
								msgs.Add(new MessageItem("Riga: {0} - La Percentuale Scarto contiene una formula non valida: {1}", -1, MessageType.Error, new[] { RigaLegami.Sequenza.ToString(), messaggioCheck }));
							}
							Entity.SetRigaLegamiPercentualeScartoCalcolo(RigaLegami);
							break;
						case GestioneDistintaBaseDescriptor.FLD_PERCENTUALESFRIDOCALCOLO_RIGALEGAMI:
							RigaLegami.PercentualeSfridoCalcolo = ConvertiDecimalSeparator(RigaLegami.PercentualeSfridoCalcolo);
							if (!FormulaParser.CRLCheckParse(FormulaParser.TipoCheck.Tutti, RigaLegami.PercentualeSfridoCalcolo, ref messaggioCheck))
							{
								msgs.Add(new MessageItem("Riga: {0} - La Percentuale Sfrido una formula non valida: {1}", -1, MessageType.Error, new[] { RigaLegami.Sequenza.ToString(), messaggioCheck }));
							}
							Entity.SetRigaLegamiPercentualeSfridoCalcolo(RigaLegami);
							break;
						case GestioneDistintaBaseDescriptor.FLD_QUANTITAPERCENTUALE_RIGALEGAMI:
							RigaLegami.QuantitaPercentualeCalcolo = ConvertiDecimalSeparator(RigaLegami.QuantitaPercentualeCalcolo);
							if (!FormulaParser.CRLCheckParse(FormulaParser.TipoCheck.Tutti, RigaLegami.QuantitaPercentualeCalcolo, ref messaggioCheck))
							{
								msgs.Add(new MessageItem("Riga: {0} - La Quantità Percentuale contiene una formula non valida: {1}", -1, MessageType.Error, new[] { RigaLegami.Sequenza.ToString(), messaggioCheck }));
							}
							Entity.SetRigaLegamiQuantitaPercentualeCalcolo(RigaLegami);
							break;
						case GestioneDistintaBaseDescriptor.FLD_COSTOUNITARIO_RIGALEGAMI:
							RigaLegami.CostoUnitarioCalcolo = ConvertiDecimalSeparator(RigaLegami.CostoUnitarioCalcolo);
							if (!FormulaParser.CRLCheckParse(FormulaParser.TipoCheck.Tutti, RigaLegami.CostoUnitarioCalcolo, ref messaggioCheck))
							{
								msgs.Add(new MessageItem("Riga: {0} - Il Costo Unitario una formula non valida: {1}", -1, MessageType.Error, new[] { RigaLegami.Sequenza.ToString(), messaggioCheck }));
							}
							Entity.SetRigaLegamiCostoUnitarioCalcolo(RigaLegami);
							break;
					}
					break;
				// Phase rows handle only the quantity and Solo Se fields; edits to other phase
				// fields do nothing here.
				case GestioneDistintaBaseDescriptor.DATAGRIDSLAVE_RIGHEFASI:
					var RigaFase = e.CurrentItem as RigaFaseDistintaBaseNeutra;
					switch (e.Property)
					{
						case GestioneDistintaBaseDescriptor.FLD_QUANTITACALCOLO_RIGAFASE:
							// Converto i decimali in punto o virgole a seconda del formato
							RigaFase.QuantitaCalcolo = ConvertiDecimalSeparator(RigaFase.QuantitaCalcolo);
							if (!FormulaParser.CRLCheckParse(FormulaParser.TipoCheck.Tutti, RigaFase.QuantitaCalcolo, ref messaggioCheck))
							{
								msgs.Add(new MessageItem("Riga: {0} - La Quantità contiene una formula non valida: {1}", -1, MessageType.Error, new[] { RigaFase.Sequenza.ToString(), messaggioCheck }));
							}
							Entity.SetRigaFaseQuantitaCalcolo(RigaFase);
							break;
						case GestioneDistintaBaseDescriptor.FLD_SOLOSECALCOLO_RIGAFASE:
							if ( ! FormulaParser.CRLCheckParse(FormulaParser.TipoCheck.SoloFormula, RigaFase.SoloSeCalcolo, ref messaggioCheck))
							{
								msgs.Add(new MessageItem("Riga: {0} - Il campo Solo Se contiene una formula non valida: {1}", -1, MessageType.Error, new[] { RigaFase.Sequenza.ToString(), messaggioCheck }));
							}
							// For variable phases the Solo Se condition may not use the {Qta} tag;
							// comparing upper-cased strings makes the check case-insensitive, so
							// {qta} is rejected too.
							if (RigaFase.TipoFase == TipoFaseProduzione.Variabile || RigaFase.TipoFase == TipoFaseProduzione.VariabileFinaleIgnoraFornitore)
							{
								if (!string.IsNullOrWhiteSpace(RigaFase.SoloSeCalcolo) && RigaFase.SoloSeCalcolo.ToUpper().Contains("{Qta}".ToUpper()))
								{
									msgs.Add(new MessageItem("Riga: {0} - Il campo Solo Se non può includere la dicitura Qta", -1, MessageType.Error, new[] { RigaFase.Sequenza.ToString(), messaggioCheck }));
								}
							}
							break;
					}
					break;
			}

			// One popup lists every error from this edit; the edited values stay on the row either
			// way.
			if ( ! msgs.IsEmpty)
			{
				ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), msgs);
			}

		}

		/// <summary>
		/// Turns both '.' and ',' into the current culture's decimal separator. With a ',' culture,
		/// "1.5" becomes "1,5" and "1,5" stays unchanged; with a '.' culture both become "1.5".
		/// </summary>
		string ConvertiDecimalSeparator(string quantitaCalcolo)
		{
			var ci = System.Globalization.CultureInfo.CurrentCulture;
			string newString = quantitaCalcolo;
			newString = newString.Replace(".", ci.NumberFormat.NumberDecimalSeparator);
			newString = newString.Replace(",", ci.NumberFormat.NumberDecimalSeparator);
			return newString;
		}


		#region Protected Member

		/// <summary>
		/// Checks variant tags in a child code before base handling; base processing runs only when
		/// no error was found.
		/// </summary>
		protected override void OnDataSlaveChanged_CodiceFiglio(RigaLegameDistintaBase rigaLegame)
		{

			MessageList msgs = new MessageList();

			if (!string.IsNullOrWhiteSpace(rigaLegame.CodiceFiglio))
			{
				if (rigaLegame.CodiceFiglio.Contains("{") || rigaLegame.CodiceFiglio.Contains("}"))
				{
					// First check: the counts of '{' and '}' must match. "AB{V01" fails here and
					// its tags are not scanned.
					if (rigaLegame.CodiceFiglio.Count(f => f == '{') != rigaLegame.CodiceFiglio.Count(f => f == '}'))
					{
						msgs.Add(new MessageItem("Riga: {0} - Codice non valido, il numero di graffe aperte e chiuse non corrisponde.", -1, MessageType.Error, new[] { rigaLegame.Sequenza.ToString() }));
					}
					else
					{
						// baseCodice is true while the scan is inside a tag; sbBuild holds the
						// text from the opening brace so far.
						bool baseCodice = false;
						string tagError = string.Empty;
						StringBuilder sbBuild = new StringBuilder();
						for (int i = 0; i < rigaLegame.CodiceFiglio.Length; i++)
						{
							// Characters outside a tag are skipped; only a '{' starts collecting.
							if (!baseCodice)
							{
								if (rigaLegame.CodiceFiglio[i] == Convert.ToChar("{"))
								{
									sbBuild = sbBuild.Append(rigaLegame.CodiceFiglio[i]);
									baseCodice = true;
								}
							}
							else
							{
								if (rigaLegame.CodiceFiglio[i] == Convert.ToChar("}"))
								{
									// Valorizzo stringa
									sbBuild = sbBuild.Append(rigaLegame.CodiceFiglio[i]);
									// Only {V01} through {V05} are accepted, compared exactly and
									// case-sensitively. For "AB{V01}-{V9}", "{V01}" passes and
									// "{V9}" is reported as an invalid tag.
									if (sbBuild.ToString() != "{V01}" &&
										sbBuild.ToString() != "{V02}" &&
										sbBuild.ToString() != "{V03}" &&
										sbBuild.ToString() != "{V04}" &&
										sbBuild.ToString() != "{V05}")
									{
										msgs.Add(new MessageItem("Riga: {0} - Codice non valido, il tag {1} non è valido.", -1, MessageType.Error, new[] { rigaLegame.Sequenza.ToString(), sbBuild.ToString() }));
									}
									// The buffer is reset after each closing brace so the next tag
									// is collected on its own.
									sbBuild.Clear();
									baseCodice = false;
								}
								else
								{
									// Inside a tag every character, including another '{', is
									// added to the buffer as ordinary text.
									sbBuild = sbBuild.Append(rigaLegame.CodiceFiglio[i]);
								}
							}
						}
					}
				}
			}

			if (!msgs.IsEmpty)
			{
				ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), msgs);
			}
			else
			{
				base.OnDataSlaveChanged_CodiceFiglio(rigaLegame);
			}
		}

		/// <summary>
		/// After base setup, decides whether the phase quantity formula can be edited: only Totale
		/// phases leave it editable. Phase types not listed keep the read-only state they already
		/// had.
		/// </summary>
		protected override void ImpostaRigaFase(RigaFaseDistintaBase rigaFase)
		{
			base.ImpostaRigaFase(rigaFase);
			switch (rigaFase.TipoFase)
			{
				case TipoFaseProduzione.Fissa:
					RigheFasi_QuantitaCalcolo.IsReadOnly = true;
					break;
				case TipoFaseProduzione.Variabile:
				case TipoFaseProduzione.VariabileFinaleIgnoraFornitore:
					RigheFasi_QuantitaCalcolo.IsReadOnly = true;
					break;
				case TipoFaseProduzione.Totale:
					RigheFasi_QuantitaCalcolo.IsReadOnly = false;
					break;
			}
		}
		protected override void Codice_BrowserFilter(BrowserFilterArg arg)
		{
			if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
			{
				// The filter names are joined with " AND "; once TipoArticoloProduzione has been
				// appended the pattern is no longer blank, so " AND " always comes before
				// BaseVariante.
				arg.Filters.ForceWherePattern += " AND ";
			}
			arg.Filters.ForceWherePattern += "TipoArticoloProduzione ";
			if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
			{
				arg.Filters.ForceWherePattern += " AND ";
			}
			arg.Filters.ForceWherePattern += "BaseVariante ";
			// When browsing from the AnagraficaSemilavorati2 view, articles with a non-zero
			// NumeroFigliVarianteBaseIsDistinta are also excluded.
			if (CodiceDistinta.ViewName == "AnagraficaSemilavorati2")
			{
				if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
				{
					arg.Filters.ForceWherePattern += " AND ";
				}
				arg.Filters.ForceWherePattern += " NumeroFigliVarianteBaseIsDistinta = 0 ";
			}
			// The base filter runs on the pattern built above, and the two parameters added after
			// it limit results to MAGAnagraficaArticoli rows of production type Variante whose
			// BaseVariante flag is true.
			base.Codice_BrowserFilter(arg);
			arg.Filters.Add(new DataParameter("TipoArticoloProduzione", "TipoArticoloProduzione", "MAGAnagraficaArticoli", DataType.Int, Operator.Equal, TipoArticoloProduzione.Variante));
			arg.Filters.Add(new DataParameter("BaseVariante", "BaseVariante", "MAGAnagraficaArticoli", DataType.Boolean, Operator.Equal, true));
		}

		#endregion
	}
}
