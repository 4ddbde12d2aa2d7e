/*
 * Drives the article master-data form. It binds lookup views and filters to the form's controls,
 * and it keeps their read-only state, hidden columns and dependent values in step with the article
 * being edited. OnInit wires views and handlers once. OnDataLoaded derives the enablement of most
 * controls from the loaded record. OnDataChanged and OnDataSlaveChanged react to single header
 * fields and grid cells: they clear, default or look up related values through
 * mServerCommand.AlbeTor. The two variant grids follow one pattern, in which up to five rows of
 * CategorieVarianti decide which Variante columns show and which value combinations are produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Anagrafiche;
using Pellarex.DistintaBase;
using Pellarex.Tabelle;
using Pellarex.Magazzino;
using Pellarex.Servizi;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.Anagrafiche
{
	/// <summary>
	/// Each override below calls its base implementation first, except OnAllowAction, which defers
	/// to the base only for actions it does not handle. Controls such as RigheUnitaMisura,
	/// FattoreConversioneVariabile and the CodUnMis descriptors are not declared in this class, so
	/// they come from AnagraficaProdottiOperativiManager.
	/// </summary>
	public class AnagraficaArticoliManager : AnagraficaProdottiOperativiManager
	{
		/// <summary>
		/// Typed view of the inherited mEntity. Every handler reads and writes the record through
		/// it, and the cast throws if the manager is bound to an entity of another type.
		/// </summary>
		public AnagraficaArticoliEntity Entity { get { return (AnagraficaArticoliEntity)mEntity; } }

		public ControlDescriptor GestioneMatricolaProduttore { get; protected set; }

		public ControlDescriptor BaseVariante { get; protected set; }

		public ControlDescriptor NoMagazzino { get; protected set; }

		public CodeControlDescriptor Famiglia { get; protected set; }

		public CodeControlDescriptor Classe { get; protected set; }

		public CodeControlDescriptor Natura { get; protected set; }

		public CodeControlDescriptor Marca { get; protected set; }

		public CodeControlDescriptor Modello { get; protected set; }

		public CodeControlDescriptor CodServizioRAEE { get; protected set; }

		public CodeControlDescriptor CodMaterialeConai { get; protected set; }

		public CodeControlDescriptor IDTipologiaConai { get; protected set; }

		public CodeControlDescriptor CodNomenclatura { get; protected set; }

		public CodeControlDescriptor CodPaeseOrigine { get; protected set; }

		public CodeControlDescriptor CodUMSupplementare { get; protected set; }

		public ControlDescriptor AltriDatiInstrastat { get; protected set; }

		/// <summary>
		/// GestitoLotti and GestitoMatricole exclude each other on the form: turning one on makes
		/// the other read-only. The automatic-numbering controls that follow depend on the matching
		/// flag.
		/// </summary>
		public ControlDescriptor GestitoLotti { get; protected set; }

		public ControlDescriptor LottiAutomatici { get; protected set; }

		public ControlDescriptor GeneraCodiceLottoPreSalvataggio { get; protected set; }

		public CodeControlDescriptor ClasseNumerazioneLotti { get; protected set; }

		public ControlDescriptor GestitoMatricole { get; protected set; }

		public ControlDescriptor MatricoleAutomatiche { get; protected set; }

		public ControlDescriptor MatricolaEsterna { get; protected set; }

		public ControlDescriptor MatricolaEsternaObbligatoria { get; protected set; }

		public ControlDescriptor GeneraCodiceMatricolaPreSalvataggio { get; protected set; }

		public CodeControlDescriptor ClasseNumerazioneMatricole { get; protected set; }

		/// <summary>
		/// GestitoVarianti opens GridRigheVarianti. Switching it off empties CategorieVarianti and
		/// also switches off both grids derived from the categories.
		/// </summary>
		public ControlDescriptor GestitoVarianti { get; protected set; }

		public GridControlDescriptor GridArticoliEquivalenti { get; protected set; }

		public GridControlDescriptor GridRigheLotti { get; protected set; }
		public GridControlDescriptor GridRigheVarianti { get; protected set; }
		public GridControlDescriptor GridRigheOpzioni { get; protected set; }
		public GridControlDescriptor GridRigheBarCode { get; protected set; }
		/// <summary>
		/// Implementazione della ripetitiva per i dati per stoccaggio oltre al deposito
		/// </summary>
		public GridControlDescriptor RigheDatiPerDeposito { get; protected set; }
		/// <summary>
		/// RigheDatiPerDeposito.CoordinataX - Descrizione colonna
		/// </summary>
		public CodeControlDescriptor RigheDatiPerDeposito_CoordinataX { get; protected set; }
		/// <summary>
		/// RigheDatiPerDeposito.CoordinataY - Descrizione colonna
		/// </summary>
		public CodeControlDescriptor RigheDatiPerDeposito_CoordinataY { get; protected set; }
		/// <summary>
		/// RigheDatiPerDeposito.CoordinataZ - Descrizione colonna
		/// </summary>
		public CodeControlDescriptor RigheDatiPerDeposito_CoordinataZ { get; protected set; }
		/// <summary>
		/// RigheDatiPerDeposito.CoordinataW - Descrizione colonna
		/// </summary>
		public CodeControlDescriptor RigheDatiPerDeposito_CoordinataW { get; protected set; }

		/// <summary>
		/// The visible choices of these two combos are set by AbilitaProvenienzaETipoValorizzazione
		/// according to TipoArticoloProduzione.
		/// </summary>
		public ComboControlDescriptor Provenienza { get; protected set; }

		public ComboControlDescriptor TipoValorizzazione { get; protected set; }

		public CodeControlDescriptor IdRevisioneProdottoFinito { get; protected set; }

		public CodeControlDescriptor CentroLavoro { get; protected set; }

		public CodeControlDescriptor CategoriaLifo { get; protected set; }

		public CodeControlDescriptor ArticoliEquivalenti { get; protected set; }

		public CodeControlDescriptor CategoriaVariante { get; protected set; }

		public CodeControlDescriptor OpzioneConfigurazione { get; protected set; }

		public ComboControlDescriptor TipoBarCode { get; protected set; }

		/// <summary>
		/// The lead-time and standard-lot controls are editable only when the matching unit or
		/// requirement type allows it. The same rules are applied on load by AbilitaProduzione and
		/// on change by the DatiProduzione case of OnDataSlaveChanged.
		/// </summary>
		public ControlDescriptor LeadTimeProduzione { get; protected set; }

		public ControlDescriptor CorrezioneLeadTime { get; protected set; }

		public ControlDescriptor QuantitaLottoStandardAcquisto { get; protected set; }

		public ControlDescriptor QuantitaLottoStandardProduzione { get; protected set; }

		public ControlDescriptor QuantitaLottoStandardTerzista { get; protected set; }
		/// <summary>
		/// Editable only when AbilitaGestioneAttributiDettagli is set and the article is managed by
		/// lots or matricole; otherwise the value is cleared.
		/// </summary>
		public CodeControlDescriptor FamigliaAttributo { get; protected set; }

		public ControlDescriptor TipoArticoloProduzione { get; protected set; }

		public CodeControlDescriptor CodTipologiaConfezione { get; protected set; }

		public ControlDescriptor Volume { get; protected set; }

		public GridControlDescriptor RigheConfezioni { get; protected set; }

		public CodeControlDescriptor TipologiaConfezioneCollo { get; protected set; }

		public ControlDescriptor ArticoloCollo { get; protected set; }

		/// <summary>
		/// Its browser excludes the collo packaging type already chosen on the header.
		/// </summary>
		public CodeControlDescriptor RigheConfezioni_TipologiaConfezioneCollo { get; protected set; }

		/// <summary>
		/// UDP GestioneCombinazioniArticoliDaGenerare
		/// </summary>
		public ControlDescriptor GestioneCombinazioniArticoliDaGenerare { get; protected set; }

		/// <summary>
		/// Grid Righe Combinazioni Articoli da Generare
		/// </summary>
		public GridControlDescriptor RigheCombinazioniArticoliDaGenerare { get; protected set; }

		/// <summary>
		/// Common Control Variante1 sulle Righe CombinazioniArticoli da Generare
		/// </summary>
		public CodeControlDescriptor RigheCombinazioniArticoliDaGenerare_Variante1 { get; protected set; }

		/// <summary>
		/// Common Control Variante2 sulle Righe CombinazioniArticoli da Generare
		/// </summary>
		public CodeControlDescriptor RigheCombinazioniArticoliDaGenerare_Variante2 { get; protected set; }

		/// <summary>
		/// Common Control Variante3 sulle Righe CombinazioniArticoli da Generare
		/// </summary>
		public CodeControlDescriptor RigheCombinazioniArticoliDaGenerare_Variante3 { get; protected set; }

		/// <summary>
		/// Common Control Variante4 sulle Righe CombinazioniArticoli da Generare
		/// </summary>
		public CodeControlDescriptor RigheCombinazioniArticoliDaGenerare_Variante4 { get; protected set; }

		/// <summary>
		/// Common Control Variante5 sulle Righe CombinazioniArticoli da Generare
		/// </summary>
		public CodeControlDescriptor RigheCombinazioniArticoliDaGenerare_Variante5 { get; protected set; }

		/// <summary>
		/// UDP GestioneBarCodeVarianti
		/// </summary>
		public ControlDescriptor GestioneBarCodeVarianti { get; protected set; }

		/// <summary>
		/// UDP TipoBarCodeVarianti
		/// </summary>
		public ComboControlDescriptor TipoBarCodeVarianti { get; protected set; }

		/// <summary>
		/// Grid Righe Barcode Varianti
		/// </summary>
		public GridControlDescriptor RigheBarCodeVarianti { get; protected set; }

		/// <summary>
		/// Common Control Variante1 sulle Righe BarCode Varianti
		/// </summary>
		public CodeControlDescriptor RigheBarCodeVarianti_Variante1 { get; protected set; }

		/// <summary>
		/// Common Control Variante2 sulle Righe BarCode Varianti
		/// </summary>
		public CodeControlDescriptor RigheBarCodeVarianti_Variante2 { get; protected set; }

		/// <summary>
		/// Common Control Variante3 sulle Righe BarCode Varianti
		/// </summary>
		public CodeControlDescriptor RigheBarCodeVarianti_Variante3 { get; protected set; }

		/// <summary>
		/// Common Control Variante4 sulle Righe BarCode Varianti
		/// </summary>
		public CodeControlDescriptor RigheBarCodeVarianti_Variante4 { get; protected set; }

		/// <summary>
		/// Common Control Variante5 sulle Righe BarCode Varianti
		/// </summary>
		public CodeControlDescriptor RigheBarCodeVarianti_Variante5 { get; protected set; }

		#region Eventi UI "Designer Events"

		/// <summary>
		/// Handler per l'evento BrowserStart sulle Combinazioni di Articoli da Generare.
		/// </summary>
		private void CombinazioniArticoliDaGenerare_BrowserStart(BrowserStartArg arg)
		{
			// Shared by the five Variante columns of the combinations grid, so every browser
			// opened from them starts with Key set to 2.
			arg.Key = 2;
		}

		/// <summary>
		/// Handler per l'evento BrowserFilter sulle Combinazioni di Articoli da Generare.
		/// </summary>
		private void RigheCombinazioniArticoliDaGenerare_Variante1_BrowserFilter(BrowserFilterArg arg)
		{
      // Limits the browser to values of the first category. Index 0 of CategorieVarianti pairs
      // with column Variante1, index 1 with Variante2, and so on.
      // ImpostaVisibilitaColonneCombinazioniArticoliDaGenerare hides the columns beyond the
      // category count, which keeps the index of a visible column in range.
      arg.Filters.Add(new DataParameter("CodiceCategoriaVariante", "CodCategoriaVariante", null, DataType.String, Operator.Equal, Entity.CategorieVarianti[0].CodiceCategoria));
		}

		/// <summary>
		/// Handler per l'evento BrowserFilter sulle Combinazioni di Articoli da Generare.
		/// </summary>
		private void RigheCombinazioniArticoliDaGenerare_Variante2_BrowserFilter(BrowserFilterArg arg)
		{
      // Second category, for column Variante2.
      arg.Filters.Add(new DataParameter("CodiceCategoriaVariante", "CodCategoriaVariante", null, DataType.String, Operator.Equal, Entity.CategorieVarianti[1].CodiceCategoria));
		}

		/// <summary>
		/// Handler per l'evento BrowserFilter sulle Combinazioni di Articoli da Generare.
		/// </summary>
		private void RigheCombinazioniArticoliDaGenerare_Variante3_BrowserFilter(BrowserFilterArg arg)
		{
      // Third category, for column Variante3.
      arg.Filters.Add(new DataParameter("CodiceCategoriaVariante", "CodCategoriaVariante", null, DataType.String, Operator.Equal, Entity.CategorieVarianti[2].CodiceCategoria));
		}

		/// <summary>
		/// Handler per l'evento BrowserFilter sulle Combinazioni di Articoli da Generare.
		/// </summary>
		private void RigheCombinazioniArticoliDaGenerare_Variante4_BrowserFilter(BrowserFilterArg arg)
		{
      // Fourth category, for column Variante4.
      arg.Filters.Add(new DataParameter("CodiceCategoriaVariante", "CodCategoriaVariante", null, DataType.String, Operator.Equal, Entity.CategorieVarianti[3].CodiceCategoria));
		}

		/// <summary>
		/// Handler per l'evento BrowserFilter sulle Combinazioni di Articoli da Generare.
		/// </summary>
		private void RigheCombinazioniArticoliDaGenerare_Variante5_BrowserFilter(BrowserFilterArg arg)
		{
      // Fifth category, for column Variante5; a sixth category has no column.
      arg.Filters.Add(new DataParameter("CodiceCategoriaVariante", "CodCategoriaVariante", null, DataType.String, Operator.Equal, Entity.CategorieVarianti[4].CodiceCategoria));
		}

		/// <summary>
		/// Handler per l'evento BrowserStart sui BarCode Varianti.
		/// </summary>
		private void BarCodeVarianti_BrowserStart(BrowserStartArg arg)
		{
			// Same start key as the combinations grid, shared by the five Variante columns of the
			// barcode-variant grid.
			arg.Key = 2;
		}

		/// <summary>
		/// Handler per l'evento BrowserFilter sui BarCode Varianti.
		/// </summary>
		private void RigheBarCodeVarianti_Variante1_BrowserFilter(BrowserFilterArg arg)
		{
      // Mirrors the combinations filter: column VarianteN of the barcode grid reads category N-1.
      // The four handlers below differ only in the index.
      arg.Filters.Add(new DataParameter("CodiceCategoriaVariante", "CodCategoriaVariante", null, DataType.String, Operator.Equal, Entity.CategorieVarianti[0].CodiceCategoria));
		}

		/// <summary>
		/// Handler per l'evento BrowserFilter sui BarCode Varianti.
		/// </summary>
		private void RigheBarCodeVarianti_Variante2_BrowserFilter(BrowserFilterArg arg)
		{
      arg.Filters.Add(new DataParameter("CodiceCategoriaVariante", "CodCategoriaVariante", null, DataType.String, Operator.Equal, Entity.CategorieVarianti[1].CodiceCategoria));
		}

		/// <summary>
		/// Handler per l'evento BrowserFilter sui BarCode Varianti.
		/// </summary>
		private void RigheBarCodeVarianti_Variante3_BrowserFilter(BrowserFilterArg arg)
		{
      arg.Filters.Add(new DataParameter("CodiceCategoriaVariante", "CodCategoriaVariante", null, DataType.String, Operator.Equal, Entity.CategorieVarianti[2].CodiceCategoria));
		}

		/// <summary>
		/// Handler per l'evento BrowserFilter sui BarCode Varianti.
		/// </summary>
		private void RigheBarCodeVarianti_Variante4_BrowserFilter(BrowserFilterArg arg)
		{
      arg.Filters.Add(new DataParameter("CodiceCategoriaVariante", "CodCategoriaVariante", null, DataType.String, Operator.Equal, Entity.CategorieVarianti[3].CodiceCategoria));
		}

		/// <summary>
		/// Handler per l'evento BrowserFilter sui BarCode Varianti.
		/// </summary>
		private void RigheBarCodeVarianti_Variante5_BrowserFilter(BrowserFilterArg arg)
		{
      arg.Filters.Add(new DataParameter("CodiceCategoriaVariante", "CodCategoriaVariante", null, DataType.String, Operator.Equal, Entity.CategorieVarianti[4].CodiceCategoria));
		}


		/// <summary>
		/// Handler per l'evento AfterDelete sulle Varianti.
		/// </summary>
		protected virtual void GridRigheVarianti_AfterDelete(AfterDeleteArg arg)
		{
			//Gestione delle Combinazioni Articoli da Generare
			if (Entity.GestioneCombinazioniArticoliDaGenerare)
			{
				// After a category row is deleted, the column layout is recomputed from the new
				// count first, and then combinations are composed.
				// ComponiValoriVariantiCombinazioniArticoliDaGenerare only appends combinations
				// that are missing; it does not remove rows already in the grid.
				ImpostaVisibilitaColonneCombinazioniArticoliDaGenerare((short)Entity.CategorieVarianti.Count);
				ComponiValoriVariantiCombinazioniArticoliDaGenerare();
			}

			//Gestione dei Barcode delle Varianti
			if (Entity.GestioneBarCodeVarianti)
			{
				// ComponiValoriVariantiBarCodeVarianti clears the grid and rebuilds it, so after
				// the deletion every barcode row is recreated from the remaining categories.
				ImpostaVisibilitaColonneBarCodeVarianti((short)Entity.CategorieVarianti.Count);
				ComponiValoriVariantiBarCodeVarianti();
			}
		}

		/// <summary>
		/// Handler per l'evento BeforeDelete sulle Varianti.
		/// </summary>
		private void GridRigheVarianti_BeforeDelete(BeforeDeleteArg arg)
		{
			//Conferma utente se ci sono righe delle Combinazioni Articoli da Generare
			if (Entity.GestioneCombinazioniArticoliDaGenerare)
			{
				// Asks for confirmation before a category row is deleted while combinations are
				// managed. Any answer other than Yes sets CancelMessage, which is how this handler
				// tells the grid to abort the delete.
				UserMessageResult risposta = ClientCommand.ShowUserMessage("Attenzione, eliminando una categoria verranno cancellati e ricreati i valori dei barcode della varianti.\nSi desidera continuare?", UserMessageButton.YesNo);
				if (risposta != UserMessageResult.Yes)
				{
					arg.CancelMessage = "Operazione annullata dall'utente";
				}
			}

			//Conferma utente se ci sono righe dei Barcode
			if (Entity.GestioneBarCodeVarianti)
			{
				// A separate confirmation for the barcode grid. With both features on, the user is
				// asked twice. Nothing here clears CancelMessage, so a No to either question
				// cancels the delete.
				UserMessageResult risposta = ClientCommand.ShowUserMessage("Attenzione, eliminando una categoria verranno cancellati e ricreati i valori dei barcode della varianti.\nSi desidera continuare?", UserMessageButton.YesNo);
				if (risposta != UserMessageResult.Yes)
				{
					arg.CancelMessage = "Operazione annullata dall'utente";
				}
			}
		}

		/// <summary>
		/// Registered in OnInit but adds no filter, so the family browser gets no extra condition
		/// from this manager.
		/// </summary>
		private void Famiglia_BrowserFilter(BrowserFilterArg arg)
		{
		}

		private void Classe_BrowserFilter(BrowserFilterArg arg)
		{
			// ForceWherePattern refers to the parameters added below by their first argument.
			// OR-ing the two FineValidita conditions lists a class whose end date is on or after
			// the application date, or that has no end date.
			arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
			if (Entity.GerarchiaFamigliaClasseNatura && !string.IsNullOrWhiteSpace(Entity.Famiglia))
			{
				// With the family/class/nature hierarchy on and a family chosen, the pattern is
				// extended with the CodFamiglia parameter, so only classes of that family qualify.
				arg.Filters.ForceWherePattern += "AND CodFamiglia ";
				arg.Filters.Add(new DataParameter("CodFamiglia", "CodFamiglia", "MAGClasseArticoli", DataType.String, Operator.Equal, Entity.Famiglia));
			}
			// The same column FineValidita feeds two parameters: GreatEqual against
			// UserContext.Current.DataApplicazione and Equal to null. These match the two names in
			// the pattern.
			arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "MAGClasseArticoli", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
			arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGClasseArticoli", DataType.Date, Operator.Equal, null));
		}

		private void Natura_BrowserFilter(BrowserFilterArg arg)
		{
			// With the hierarchy on, natures are narrowed by the chosen class. If no class is set,
			// they are narrowed by the chosen family instead. With neither value set, or with the
			// hierarchy off, no filter is added.
			if (Entity.GerarchiaFamigliaClasseNatura)
			{
				if (!string.IsNullOrWhiteSpace(Entity.Classe))
				{
					arg.Filters.Add(new DataParameter("CodClasse", "CodClasse", "MAGNaturaArticoli", DataType.String, Operator.Equal, Entity.Classe));
				}
				else if (!string.IsNullOrWhiteSpace(Entity.Famiglia))
				{
					arg.Filters.Add(new DataParameter("CodFamiglia", "CodFamiglia", "MAGFamiglie", DataType.String, Operator.Equal, Entity.Famiglia));
				}
			}
		}

		private void Marca_BrowserFilter(BrowserFilterArg arg)
		{
		}

		private void Modello_BrowserFilter(BrowserFilterArg arg)
		{
			// Models are narrowed to the chosen brand only when the brand/model hierarchy is on
			// and a brand is set.
			if (Entity.GerarchiaMarcaModello && !string.IsNullOrWhiteSpace(Entity.Marca))
			{
				arg.Filters.Add(new DataParameter("CodMarca", "CodMarca", "MAGModelli", DataType.String, Operator.Equal, Entity.Marca));
			}
		}

		private void IDTipologiaConai_BrowserFilter(BrowserFilterArg arg)
		{
			// The tipologia list is restricted unconditionally to the current MaterialeConai. For
			// this reason OnDataChanged resets TipologiaConai whenever the material changes.
			arg.Filters.Add(new DataParameter("CodMateriale", "CodMateriale", "MAGTipologieConai", DataType.String, Operator.Equal, Entity.MaterialeConai));
		}

		private void GridArticoliEquivalenti_BeforeDataEdit(BeforeDataEditArg arg)
		{
			// Descrizione in the equivalents grid is filled from the browser result in
			// OnDataSlaveChanged, so typing into it is refused.
			if (arg.Property == "Descrizione")
			{
				arg.CancelMessage = "Campo non editabile";
			}
		}

		private void RigheUnitaMisura_BeforeDataEdit(BeforeDataEditArg arg)
		{
			RigaUnitaMisura riga = arg.CurrentItem as RigaUnitaMisura;
			// Packaging type and volume on a unit-of-measure row can be edited only after the
			// secondary unit is filled in. riga is dereferenced, so the current item is expected
			// to be a RigaUnitaMisura.
			if (arg.Property == "CodTipologiaConfezione" || arg.Property == "VolumeConfezione")
			{
				if (string.IsNullOrWhiteSpace(riga.UnitaMisuraSecondaria))
				{
					arg.CancelMessage = "Indicare l'unità di misura.";
				}
			}
		}

		private void RigheDatiPerDeposito_BeforeDataEdit(BeforeDataEditArg arg)
		{
			RigaDatiPerDeposito riga = arg.CurrentItem as RigaDatiPerDeposito;
			// Deposito_NumeroCoordinate is copied from the warehouse in OnDataSlaveChanged. It
			// decides how many coordinates, counted from X, may be edited. Example: a warehouse
			// with 2 coordinates leaves X and Y editable and blocks Z and W. A value of 0 blocks
			// all four. A value of 4, or any value not listed, matches no case and blocks none.
			switch (riga.Deposito_NumeroCoordinate)
			{
				case 3:
					if (arg.Property == "CoordinataW")
					{
						arg.CancelMessage = "Campo non editabile";
					}
					break;
				case 2:
					if (arg.Property == "CoordinataW" || arg.Property == "CoordinataZ")
					{
						arg.CancelMessage = "Campo non editabile";
					}
					break;
				case 1:
					if (arg.Property == "CoordinataW" || arg.Property == "CoordinataZ" || arg.Property == "CoordinataY")
					{
						arg.CancelMessage = "Campo non editabile";
					}
					break;
				case 0:
					if (arg.Property == "CoordinataW" || arg.Property == "CoordinataZ" || arg.Property == "CoordinataY" || arg.Property == "CoordinataX")
					{
						arg.CancelMessage = "Campo non editabile";
					}
					break;
			}
			
		}

		private void CodServizioRAEE_BrowserFilter(BrowserFilterArg arg)
		{
			// The RAEE service browser lists only services whose ContributoRAEE is true.
			arg.Filters.Add(new DataParameter("ContributoRAEE", "ContributoRAEE", null, DataType.Boolean, Operator.Equal, true));
		}

		private void IdRevisioneDistintaBase_BrowserFilter(BrowserFilterArg arg)
		{
			if (!string.IsNullOrWhiteSpace(Entity.Articolo))
			{
				// Lists revisions whose CodDistinta equals the article and whose TipoDistinta is
				// either DistintaBase or DistintaBaseNeutra. CodDistinta and CodDistintaNeutra
				// carry the same code, so the first OR group reduces to one match on that code.
				// Without an article code, no filter is added.
				arg.Filters.ForceWherePattern = "(CodDistinta OR CodDistintaNeutra) AND (TipoDistintaBase OR TipoDistintaBaseNeutra)";
				arg.Filters.Add(new DataParameter("CodDistinta", "CodDistinta", "PRDDistintaTesta", DataType.String, Operator.Equal, Entity.Articolo));
				arg.Filters.Add(new DataParameter("CodDistintaNeutra", "CodDistinta", "PRDDistintaTesta", DataType.String, Operator.Equal, Entity.Articolo));
				arg.Filters.Add(new DataParameter("TipoDistintaBase", "TipoDistinta", "PRDDistintaTesta", DataType.Int, Operator.Equal, TipoDistintaBase.DistintaBase));
				arg.Filters.Add(new DataParameter("TipoDistintaBaseNeutra", "TipoDistinta", "PRDDistintaTesta", DataType.Int, Operator.Equal, TipoDistintaBase.DistintaBaseNeutra));
			}
		}

		private void RigheConfezioni_TipologiaConfezioneCollo_BrowserFilter(BrowserFilterArg arg)
		{
			if (!string.IsNullOrWhiteSpace(Entity.CodTipologiaConfezioneCollo))
			{
        // Stops a packaging row from picking the collo type chosen on the header. An empty header
        // type leaves the row browser unfiltered.
        arg.Filters.Add(new DataParameter("CodTipologia", "CodTipologia", "STDTipologieConfezioni", DataType.String, Operator.NotEqual, Entity.CodTipologiaConfezioneCollo));
			}
		}

		protected void RigheDatiPerDeposito_CoordinataX_BrowserFilter(BrowserFilterArg arg)
		{
			// Lists coordinates of this column's own type together with those marked
			// TipoCoordinata.Tutte, OR-ed through the pattern. The Y, Z and W handlers below
			// differ only in the enum value.
			arg.Filters.ForceWherePattern = "(TipoCoordinata OR TipoCoordinataTutte)";
			arg.Filters.Add(new DataParameter("TipoCoordinata", "TipoCoordinata", null, DataType.Int, Operator.Equal, TipoCoordinata.CoordinataX));
			arg.Filters.Add(new DataParameter("TipoCoordinataTutte", "TipoCoordinata", null, DataType.Int, Operator.Equal, TipoCoordinata.Tutte));
		}

		protected void RigheDatiPerDeposito_CoordinataY_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.ForceWherePattern = "(TipoCoordinata OR TipoCoordinataTutte)";
			arg.Filters.Add(new DataParameter("TipoCoordinata", "TipoCoordinata", null, DataType.Int, Operator.Equal, TipoCoordinata.CoordinataY));
			arg.Filters.Add(new DataParameter("TipoCoordinataTutte", "TipoCoordinata", null, DataType.Int, Operator.Equal, TipoCoordinata.Tutte));
		}

		protected void RigheDatiPerDeposito_CoordinataZ_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.ForceWherePattern = "(TipoCoordinata OR TipoCoordinataTutte)";
			arg.Filters.Add(new DataParameter("TipoCoordinata", "TipoCoordinata", null, DataType.Int, Operator.Equal, TipoCoordinata.CoordinataZ));
			arg.Filters.Add(new DataParameter("TipoCoordinataTutte", "TipoCoordinata", null, DataType.Int, Operator.Equal, TipoCoordinata.Tutte));
		}

		protected void RigheDatiPerDeposito_CoordinataW_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.ForceWherePattern = "(TipoCoordinata OR TipoCoordinataTutte)";
			arg.Filters.Add(new DataParameter("TipoCoordinata", "TipoCoordinata", null, DataType.Int, Operator.Equal, TipoCoordinata.CoordinataW));
			arg.Filters.Add(new DataParameter("TipoCoordinataTutte", "TipoCoordinata", null, DataType.Int, Operator.Equal, TipoCoordinata.Tutte));
		}

		#endregion

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			// Dispatches on the name of the header property that changed. Names not listed get
			// only the base handling.
			switch (e.Property)
			{
				case "SoggettoConai":
					// AbilitaConai runs first. With the flag off it clears material and tipologia.
					// With the flag on, the company sales parameters supply the default material.
					AbilitaConai();
					if (Entity.SoggettoConai)
					{
						ParametriAziendaVendite parametri = AlbeTorCommon.GetParametriAziendaVendite(mServerCommand.AlbeTor);
						Entity.MaterialeConai = parametri.MaterialeConaiDefault;
					}
					break;

				case "MaterialeConai":
					// A new material may not own the previous tipologia, because the tipologia
					// browser is filtered by material.
					Entity.TipologiaConai = TipologiaConai.Nessuna;
					break;
				case "SoggettoContributoRAEE":
					AbilitaRaee();
					break;
				case "GestitoLotti":
					//Si impostano i campi correlati sul salvataggio dei Lotti automatici/manuali
					Entity.LottiAutomatici = false;
					Entity.GeneraCodiceLottoPreSalvataggio = false;
					Entity.ClasseNumerazioneLotti = "";
					// Since LottiAutomatici was just set to false, the two lines that follow
					// evaluate !false. GeneraCodiceLottoPreSalvataggio and ClasseNumerazioneLotti
					// therefore stay read-only until automatic lots are switched on.
					LottiAutomatici.IsReadOnly = !Entity.GestitoLotti;
					GeneraCodiceLottoPreSalvataggio.IsReadOnly = !Entity.LottiAutomatici;
					ClasseNumerazioneLotti.IsReadOnly = !Entity.LottiAutomatici;

					// Se gestito Lotti, non possiamo gestire le matricole anche
					GestitoMatricole.IsReadOnly = Entity.GestitoLotti;

					// Al Lotto è possibile inserire l'UdP solo se è associato anche un articolo a matricola.
					if (Entity.GestitoLotti)
					{
						// With lots on, the matricola numbering controls are locked as well.
						// Switching lots off does not reopen them here; they reopen through the
						// GestitoMatricole case.
						MatricoleAutomatiche.IsReadOnly = Entity.GestitoLotti;
						GeneraCodiceMatricolaPreSalvataggio.IsReadOnly = Entity.GestitoLotti;
						ClasseNumerazioneMatricole.IsReadOnly = Entity.GestitoLotti;
					}

					//se la gestione del dettaglio attributi dati variabili č abilitata č possibile gestire la famiglia atributi in base al fatto che c'č il lotto o la matricola
					if (Entity.AbilitaGestioneAttributiDettagli && Entity.GestitoLotti)
					{
						// Either way GestitoLotti is decided, FamigliaAttributo is reopened only
						// with detail attributes and lots. Otherwise it is locked and cleared, so
						// switching lots off drops any chosen attribute family.
						FamigliaAttributo.IsReadOnly = false;
					}
					else
					{
						FamigliaAttributo.IsReadOnly = true;
						Entity.FamigliaAttributo = "";
					}
					break;
				case "LottiAutomatici":
					Entity.GeneraCodiceLottoPreSalvataggio = false;
					Entity.ClasseNumerazioneLotti = "";
					ClasseNumerazioneLotti.IsReadOnly = !Entity.LottiAutomatici;
					break;
				case "GestitoMatricole":
					Entity.MatricoleAutomatiche = false;
					Entity.GeneraCodiceMatricolaPreSalvataggio = false;
					Entity.ClasseNumerazioneMatricole = "";
					MatricoleAutomatiche.IsReadOnly = !Entity.GestitoMatricole;
					// MatricoleAutomatiche was just cleared, so these two controls end up
					// read-only until automatic matricole are switched on again.
					GeneraCodiceMatricolaPreSalvataggio.IsReadOnly = !Entity.MatricoleAutomatiche;
					ClasseNumerazioneMatricole.IsReadOnly = !Entity.MatricoleAutomatiche;

					// Se gestito Matricole non possiamo gestire i Lotti anche
					GestitoLotti.IsReadOnly = Entity.GestitoMatricole;

					// Ad un articolo a matricola, le unitÓ di misura dovranno sempre essere le stesse e non editabili ed il fattore di conversione fisso a 1.
					// Essendo inoltre l'articolo gestito a matricola, non potrÓ ricevere lotti otturati aventi l'UdM non principale, quindi non piu' in contrasto con l'UdM dell'articolo.
					if (Entity.GestitoMatricole)
					{
						// For a matricola article, lot numbering is locked and the variable
						// conversion factor is forced off. The purchase, sales and inventory units
						// are locked and set to the base unit. Example: with base unit PZ, all
						// three become PZ. External matricola becomes selectable.
						LottiAutomatici.IsReadOnly = Entity.GestitoMatricole;
						GeneraCodiceLottoPreSalvataggio.IsReadOnly = Entity.GestitoMatricole;
						ClasseNumerazioneLotti.IsReadOnly = Entity.GestitoMatricole;
						FattoreConversioneVariabile.IsReadOnly = true;
						Entity.FattoreConversioneVariabile = false;
						CodUnMisAcq.IsReadOnly = true;
						CodUnMisVend.IsReadOnly = true;
						CodUnMisInv.IsReadOnly = true;
						Entity.UnitaMisuraAcquisti = Entity.UnitaMisuraBase;
						Entity.UnitaMisuraVendite = Entity.UnitaMisuraBase;
						Entity.UnitaMisuraInventario = Entity.UnitaMisuraBase;
						MatricolaEsterna.IsReadOnly = false;
					}
					else
					{
						// Without matricole the unit controls reopen, but their values stay as
						// they were set. The external-matricola flags are cleared and locked.
						FattoreConversioneVariabile.IsReadOnly = false;
						CodUnMisAcq.IsReadOnly = false;
						CodUnMisVend.IsReadOnly = false;
						CodUnMisInv.IsReadOnly = false;
						MatricolaEsterna.IsReadOnly = true;
						Entity.MatricolaEsterna = false;
						Entity.MatricolaEsternaObbligatoria = false;
						MatricolaEsternaObbligatoria.IsReadOnly = true;
					}
					if(Entity.AbilitaGestioneAttributiDettagli && Entity.GestitoMatricole)
					{
						FamigliaAttributo.IsReadOnly = false;
					}
					else
					{ 
						FamigliaAttributo.IsReadOnly = true;
						Entity.FamigliaAttributo = "";
					}
					break;
				case "MatricoleAutomatiche":
					Entity.GeneraCodiceMatricolaPreSalvataggio = false;
					Entity.ClasseNumerazioneMatricole = "";
					// ClasseNumerazioneLotti and GeneraCodiceLottoPreSalvataggio (cleared in the
					// LottiAutomatici case above) are cleared for the same reason: the class field
					// unlocks only while the automatic flag is on.
					ClasseNumerazioneMatricole.IsReadOnly = !Entity.MatricoleAutomatiche;
					break;
				case "ClasseNumerazioneLotti":
					// Reads the numbering class and copies its CaricoAutomatico onto the entity.
					// The matricola case below writes the same field, and OnDataLoaded reads it
					// for both pre-save generation controls. Pre-save code generation can be
					// chosen only when CaricoAutomatico is set, and the flag itself is reset in
					// both branches.
					ClasseNumerazioneLotti cnl = AlbeTorDettagliMovimentazione.GetClasseNumerazioneLotti(mServerCommand.AlbeTor, Entity.ClasseNumerazioneLotti);
					Entity.CaricoAutomatico = cnl.CaricoAutomatico;
					if (Entity.CaricoAutomatico)
					{
						GeneraCodiceLottoPreSalvataggio.IsReadOnly = false;
					}
					else
					{
						GeneraCodiceLottoPreSalvataggio.IsReadOnly = true;
					}
					Entity.GeneraCodiceLottoPreSalvataggio = false;
					break;
				case "ClasseNumerazioneMatricole":
					// Same rule for matricole, writing the same shared CaricoAutomatico field.
					ClasseNumerazioneMatricole cnm = AlbeTorDettagliMovimentazione.GetClasseNumerazioneMatricole(mServerCommand.AlbeTor, Entity.ClasseNumerazioneMatricole);
					Entity.CaricoAutomatico = cnm.CaricoAutomatico;
					if (Entity.CaricoAutomatico)
					{
						GeneraCodiceMatricolaPreSalvataggio.IsReadOnly = false;
					}
					else
					{
						GeneraCodiceMatricolaPreSalvataggio.IsReadOnly = true;
					}
					Entity.GeneraCodiceMatricolaPreSalvataggio = false;
					break;
				case "UnitaMisuraBase":
					// For matricola articles, all three units follow the base unit. Otherwise only
					// an empty inventory unit is defaulted to it, and an inventory unit already
					// set is kept.
					if (Entity.GestitoMatricole)
					{
						Entity.UnitaMisuraAcquisti = Entity.UnitaMisuraBase;
						Entity.UnitaMisuraVendite = Entity.UnitaMisuraBase;
						Entity.UnitaMisuraInventario = Entity.UnitaMisuraBase;
					}
					else if (string.IsNullOrWhiteSpace(Entity.UnitaMisuraInventario))
					{
						Entity.UnitaMisuraInventario = Entity.UnitaMisuraBase;
					}
					break;
				case "TipoArticoloProduzione":
					//In funzione del TipoArticoloProduzione abilita/disabilita i campi collegati
					AbilitaProvenienzaETipoValorizzazione();
					Entity.DatiProduzione.Provenienza = TipoProvenienza.Nessuno;
					Entity.TipoValorizzazione = TipoValorizzazioneProdottoFinitoSemilavorati.Nessuno;

					if (Entity.TipoArticoloProduzione == Pellarex.Enum.TipoArticoloProduzione.ProdottoFinito || Entity.TipoArticoloProduzione == Pellarex.Enum.TipoArticoloProduzione.MateriaPrima)
					{
						ParametriAziendaDistintaBase parametriDB = AlbeTorCommon.GetParametriAziendaDistintaBase(mServerCommand.AlbeTor);
						if (Entity.TipoArticoloProduzione == Pellarex.Enum.TipoArticoloProduzione.ProdottoFinito)
						{
							Entity.TipoValorizzazione = parametriDB.TipoValorizzazioneProdottoFinito;
						}
						if (Entity.TipoArticoloProduzione == Pellarex.Enum.TipoArticoloProduzione.MateriaPrima)
						{
							Entity.TipoValorizzazione = (TipoValorizzazioneProdottoFinitoSemilavorati)parametriDB.TipoValorizzazioneMateriePrime;
						}
					}
					// Revision and work centre are editable only for ProdottoFinito, and the work
					// centre is cleared on every type change. OnDataLoaded and the Provenienza
					// change also open the work centre for ProdottoDaTerzista.
					IdRevisioneProdottoFinito.IsReadOnly = (Entity.TipoArticoloProduzione != Pellarex.Enum.TipoArticoloProduzione.ProdottoFinito);
					CentroLavoro.IsReadOnly = (Entity.TipoArticoloProduzione != Pellarex.Enum.TipoArticoloProduzione.ProdottoFinito);
					Entity.DatiProduzione.CentroLavoro = String.Empty;
					break;
				case "GestitoVarianti":
					if (Entity.GestitoVarianti)
					{
						// GestitoVarianti is true in this branch, so the read-only expression that
						// follows reduces to !BaseVariante. Combination generation is therefore
						// offered only on a base-variant article.
						GridRigheVarianti.IsReadOnly = false;

						// Abilitato solo sull'articolo base variante e se č presente almeno una categoria variante
						GestioneCombinazioniArticoliDaGenerare.IsReadOnly = (!Entity.BaseVariante || !Entity.GestitoVarianti); 

						// Il campo GestioneBarCodeVarianti č sempre abilitabile ma č gestito solo con la licenza IMS_VE
						GestioneBarCodeVarianti.IsReadOnly = false;
					}
					else
					{
						// Switching variants off clears every category and disables both derived
						// features. Because CategorieVarianti is empty by then, the visibility
						// calls receive 0 and hide all five Variante columns.
						Entity.CategorieVarianti.Clear();
						GridRigheVarianti.IsReadOnly = true;

						//Svuotamene della grid Combinazioni Articoli da Generare
						Entity.GestioneCombinazioniArticoliDaGenerare = false;
						// Rows are cleared here without the confirmation that a manual uncheck of
						// the flag asks for.
						Entity.RigheCombinazioniArtDaGenerare.Clear();
						ImpostaAbilitazioneCombinazioniArticoliDaGenerare();
						ImpostaVisibilitaColonneCombinazioniArticoliDaGenerare((short)Entity.CategorieVarianti.Count);

						//Svuotamene della grid barcode delle varianti
						Entity.GestioneBarCodeVarianti = false;
						Entity.RigheBarCodeVarianti.Clear();
						ImpostaAbilitazioneBarCodeVarianti();
						ImpostaVisibilitaColonneBarCodeVarianti((short)Entity.CategorieVarianti.Count);
					}
					break;
				case "GestitoOpzioni":
					if (Entity.GestitoOpzioni)
					{
						GridRigheOpzioni.IsReadOnly = false;
					}
					else
					{
						Entity.OpzioniConfigurazione.Clear();
						GridRigheOpzioni.IsReadOnly = true;
					}
					break;
				case "MatricolaEsterna":
					if (Entity.MatricolaEsterna)
					{
						MatricolaEsternaObbligatoria.IsReadOnly = false;
					}
					else
					{
						MatricolaEsternaObbligatoria.IsReadOnly = true;
						Entity.MatricolaEsternaObbligatoria = false;
					}
					break;
				case "BaseVariante":
					// A base-variant article cannot be stocked, so NoMagazzino is forced true and
					// locked. NoMagazzino is also locked for a product that has movements.
					NoMagazzino.IsReadOnly = Entity.BaseVariante || Entity.ProdottoMovimentato;
					if (Entity.BaseVariante)
					{
						Entity.NoMagazzino = true;
					}

          // GestitoVarianti is locked once a base variant manages variants, or when the article
          // itself points to a base variant through DefinizioneVariante.ArticoloBaseVariante.
          GestitoVarianti.IsReadOnly = (Entity.BaseVariante && Entity.GestitoVarianti) || !string.IsNullOrWhiteSpace(Entity.DefinizioneVariante.ArticoloBaseVariante);
					// && binds tighter than ||. The grid is locked when a base variant with
					// variants has children and the Magazzino licence is enabled, or when the
					// article has a base variant.
					GridRigheVarianti.IsReadOnly = (Entity.BaseVariante && Entity.GestitoVarianti
																				&& Entity.FigliBaseVariantePresenti && LicenseHelper.IsEnabled(ModuliGestionali.Magazzino)
                                            || !string.IsNullOrWhiteSpace(Entity.DefinizioneVariante.ArticoloBaseVariante));

					// Abilitato solo sull'articolo base variante e se č presente almeno una categoria variante
					GestioneCombinazioniArticoliDaGenerare.IsReadOnly = (!Entity.BaseVariante || !Entity.GestitoVarianti); 

					//Svuotamento della grid delle combinazioni se l'articolo non č pił base variante
					if (!Entity.BaseVariante)
					{
						// When the article stops being a base variant, combinations are disabled
						// and emptied. The barcode-variant grid is left as it is.
						Entity.GestioneCombinazioniArticoliDaGenerare = false;
						Entity.RigheCombinazioniArtDaGenerare.Clear();
						ImpostaAbilitazioneCombinazioniArticoliDaGenerare();
						ImpostaVisibilitaColonneCombinazioniArticoliDaGenerare((short)Entity.CategorieVarianti.Count);
					}
					break;
				case "Famiglia":
					// With the hierarchy on, a new family clears class and nature, which may
					// belong to the old family.
					if (Entity.GerarchiaFamigliaClasseNatura)
					{
						Entity.Classe = string.Empty;
						Entity.Natura = string.Empty;
					}
					break;
				case "Classe":
					// A new class clears the nature and back-fills the family from the class
					// record, so the hierarchy works upward as well as downward.
					if (Entity.GerarchiaFamigliaClasseNatura)
					{
						Entity.Natura = string.Empty;
						if (!string.IsNullOrWhiteSpace(Entity.Classe))
						{
							ClasseArticolo classe = Pellarex.Common.AlbeTorCommon.GetClasseArticolo(mServerCommand.AlbeTor, Entity.Classe);
							Entity.Famiglia = classe.Famiglia;
						}
					}
					break;
				case "Natura":
					// A chosen nature back-fills both family and class from its record.
					if (Entity.GerarchiaFamigliaClasseNatura && !string.IsNullOrWhiteSpace(Entity.Natura))
					{
						NaturaArticolo natura = Pellarex.Common.AlbeTorCommon.GetNaturaArticolo(mServerCommand.AlbeTor, Entity.Natura);
						Entity.Famiglia = natura.Famiglia;
						Entity.Classe = natura.Classe;
					}
					break;
				case "Marca":
					// With the brand/model hierarchy on, a new brand clears the model.
					if (Entity.GerarchiaMarcaModello)
					{
						Entity.Modello = string.Empty;
					}
					break;
				case "Modello":
					// A chosen model back-fills its brand.
					if (Entity.GerarchiaMarcaModello && !string.IsNullOrWhiteSpace(Entity.Modello))
					{
						ModelloArticolo model = Pellarex.Common.AlbeTorCommon.GetModelloArticolo(mServerCommand.AlbeTor, Entity.Modello);
						Entity.Marca = model.Marca;
					}
					break;
				case "IdRevisioneProdottoFinito":
					// A non-zero revision resolves its BOM id. If the lookup returns null, the
					// previous IdDistintaProdottoFinito is kept. A zero revision clears the id,
					// which also disables the DistintaBase action in OnAllowAction.
					if (Entity.IdRevisioneProdottoFinito != 0)
					{
						DistintaBaseInfo dBInfo = AlbeTorDistintaBase.GetRevisioneDistintaBase(mServerCommand.AlbeTor, Entity.Articolo, Entity.IdRevisioneProdottoFinito);
						if (dBInfo != null)
						{
							Entity.IdDistintaProdottoFinito = dBInfo.IdDistinta;
						}
					}
					else
					{
						Entity.IdDistintaProdottoFinito = 0;
					}
					break;
				case "ArticoloCollo":
					// Only the enablement of the collo fields changes; no values are cleared.
					AbilitaCollo();
					break;
				case "CodTipologiaConfezione":
					// A valid packaging type copies its volume. An invalid code leaves the volume
					// unchanged. An empty code resets the volume to 0.
					if (!string.IsNullOrWhiteSpace(Entity.CodTipologiaConfezione))
					{
						TipologiaConfezione tc = AlbeTorTabelle.GetTipologiaConfezione(mServerCommand.AlbeTor, Entity.CodTipologiaConfezione);
						if (tc.IsValid)
						{
							Entity.VolumeConfezione = tc.Volume;
						}
					}
					else
					{
						Entity.VolumeConfezione = 0;
					}
					break;
				case "CodTipologiaConfezioneCollo":
					// Same rule for the collo packaging type and its volume.
					if (!string.IsNullOrWhiteSpace(Entity.CodTipologiaConfezioneCollo))
					{
						TipologiaConfezione tc = AlbeTorTabelle.GetTipologiaConfezione(mServerCommand.AlbeTor, Entity.CodTipologiaConfezioneCollo);
						if (tc.IsValid)
						{
							Entity.VolumeConfezioneCollo = tc.Volume;
						}
					}
					else
					{
						Entity.VolumeConfezioneCollo = 0;
					}
					break;
				case "GestioneCombinazioniArticoliDaGenerare":
					// Turning the flag on opens the grid, lays out its columns and appends the
					// missing combinations. Turning it off asks first: Yes clears the rows and
					// locks the grid, while No puts the flag back to true and keeps the rows.
					if (Entity.GestioneCombinazioniArticoliDaGenerare)
					{
						ImpostaAbilitazioneCombinazioniArticoliDaGenerare();
						ImpostaVisibilitaColonneCombinazioniArticoliDaGenerare((short)Entity.CategorieVarianti.Count);
						ComponiValoriVariantiCombinazioniArticoliDaGenerare();
					}
					else
					{
						UserMessageResult risposta = ClientCommand.ShowUserMessage("Attenzione, deselezionando il flag verranno cancellati i valori delle Combinazioni Articoli da generare.\nSi desidera continuare?", UserMessageButton.YesNo);
						if (risposta == UserMessageResult.Yes)
						{
							Entity.RigheCombinazioniArtDaGenerare.Clear();
							ImpostaAbilitazioneCombinazioniArticoliDaGenerare();
						}
						else
						{
							Entity.GestioneCombinazioniArticoliDaGenerare = true;
						}
					}
					break;
				case "GestioneBarCodeVarianti":
					// Same flow for barcode variants, except that
					// ComponiValoriVariantiBarCodeVarianti rebuilds the grid from scratch.
					if (Entity.GestioneBarCodeVarianti)
					{
						ImpostaAbilitazioneBarCodeVarianti();
						ImpostaVisibilitaColonneBarCodeVarianti((short)Entity.CategorieVarianti.Count);
						ComponiValoriVariantiBarCodeVarianti();
					}
					else
					{
						UserMessageResult risposta = ClientCommand.ShowUserMessage("Attenzione, deselezionando il flag verranno cancellati i valori dei barcode della varianti.\nSi desidera continuare?", UserMessageButton.YesNo);
						if (risposta == UserMessageResult.Yes)
						{
							Entity.RigheBarCodeVarianti.Clear();
							ImpostaAbilitazioneBarCodeVarianti();
						}
						else
						{
							Entity.GestioneBarCodeVarianti = true;
						}
					}
					break;
				case "Articolo":
					// A new article code is copied into every generated combination and barcode
					// row, so each row keeps referring to the header article.
					if (Entity.GestioneCombinazioniArticoliDaGenerare)
					{
						if (Entity.RigheCombinazioniArtDaGenerare.Count > 0)
						{
							foreach (RigaCombinazioniArticoliDaGenerare riga in Entity.RigheCombinazioniArtDaGenerare)
							{
								riga.Articolo = Entity.Articolo;
							}
						}
					}

					if (Entity.GestioneBarCodeVarianti)
					{
						if (Entity.RigheBarCodeVarianti.Count > 0)
						{
							foreach (RigaBarCodeVarianti riga in Entity.RigheBarCodeVarianti)
							{
								riga.Articolo = Entity.Articolo;
							}
						}
					}
					break;
			}
		}

		protected virtual void ComponiValoriVariantiCombinazioniArticoliDaGenerare()
		{
			// Builds the cartesian product of the value lists of up to five categories. Only
			// combinations not already in the grid are appended, and each new row starts selected.
			// Example: categories with 3 and 2 values give 6 combinations; if 2 of them already
			// exist, 4 rows are added. With no categories nothing happens.
			if (Entity.CategorieVarianti != null && Entity.CategorieVarianti.Count > 0)
			{
				List<ValoriCategoriaVariante> valori1 = null;
				List<ValoriCategoriaVariante> valori2 = null;
				List<ValoriCategoriaVariante> valori3 = null;
				List<ValoriCategoriaVariante> valori4 = null;
				List<ValoriCategoriaVariante> valori5 = null;
				// Every category is visited, but only indices 0 to 4 store a value list. A sixth
				// or later category does not contribute to the combinations.
				for (int i = 0; i < Entity.CategorieVarianti.Count; i++)
				{
					if (i == 0)
					{
						valori1 = AlbeTorCommon.GetValoriaCategoriaVariante(mServerCommand.AlbeTor, Entity.CategorieVarianti[i].CodiceCategoria);
					}
					if (i == 1)
					{
						valori2 = AlbeTorCommon.GetValoriaCategoriaVariante(mServerCommand.AlbeTor, Entity.CategorieVarianti[i].CodiceCategoria);
					}
					if (i == 2)
					{
						valori3 = AlbeTorCommon.GetValoriaCategoriaVariante(mServerCommand.AlbeTor, Entity.CategorieVarianti[i].CodiceCategoria);
					}
					if (i == 3)
					{
						valori4 = AlbeTorCommon.GetValoriaCategoriaVariante(mServerCommand.AlbeTor, Entity.CategorieVarianti[i].CodiceCategoria);
					}
					if (i == 4)
					{
						valori5 = AlbeTorCommon.GetValoriaCategoriaVariante(mServerCommand.AlbeTor, Entity.CategorieVarianti[i].CodiceCategoria);
					}
				}

				// Nesting depth follows which lists are non-null. For example, when valori2 is
				// null there is one category, and one row per value is written at the outer level.
				// valori1 is set whenever at least one category exists.
				foreach (ValoriCategoriaVariante valore1 in valori1)
				{
					if (valori2 != null)
					{
						foreach (ValoriCategoriaVariante valore2 in valori2)
						{
							if (valori3 != null)
							{
								foreach (ValoriCategoriaVariante valore3 in valori3)
								{
									if (valori4 != null)
									{
										foreach (ValoriCategoriaVariante valore4 in valori4)
										{
											if (valori5 != null)
											{
												foreach (ValoriCategoriaVariante valore5 in valori5)
												{
                          // The list is cast to ObservableList for the Where lookup. A null
                          // FirstOrDefault means this five-id combination is not yet present. The
                          // row is added to the collection before its fields are filled.
                          if (((ObservableList<RigaCombinazioniArticoliDaGenerare>)Entity.RigheCombinazioniArtDaGenerare).Where(a => a.IdVariante1 == valore1.IdVariante && a.IdVariante2 == valore2.IdVariante && a.IdVariante3 == valore3.IdVariante && a.IdVariante4 == valore4.IdVariante && a.IdVariante5 == valore5.IdVariante).FirstOrDefault() == null)
                          {
                            RigaCombinazioniArticoliDaGenerare riga = Entity.RigheCombinazioniArtDaGenerare.CreateRow();
                            Entity.RigheCombinazioniArtDaGenerare.Add(riga);
                            riga.IsSelected = true;
														riga.Articolo = Entity.Articolo;
														riga.IdVariante1 = valore1.IdVariante;
														riga.Variante1 = valore1.Descrizione;
														riga.IdVariante2 = valore2.IdVariante;
														riga.Variante2 = valore2.Descrizione;
														riga.IdVariante3 = valore3.IdVariante;
														riga.Variante3 = valore3.Descrizione;
														riga.IdVariante4 = valore4.IdVariante;
														riga.Variante4 = valore4.Descrizione;
														riga.IdVariante5 = valore5.IdVariante;
														riga.Variante5 = valore5.Descrizione;
													}
												}
											}
											else
											{
                        // Four categories: the combination is matched on four ids, and the fifth
                        // id is left as created by CreateRow.
                        if (((ObservableList<RigaCombinazioniArticoliDaGenerare>)Entity.RigheCombinazioniArtDaGenerare).Where(a => a.IdVariante1 == valore1.IdVariante && a.IdVariante2 == valore2.IdVariante && a.IdVariante3 == valore3.IdVariante && a.IdVariante4 == valore4.IdVariante).FirstOrDefault() == null)
                        {
                          RigaCombinazioniArticoliDaGenerare riga = Entity.RigheCombinazioniArtDaGenerare.CreateRow();
                          Entity.RigheCombinazioniArtDaGenerare.Add(riga);
                          riga.IsSelected = true;
                          riga.Articolo = Entity.Articolo;
													riga.IdVariante1 = valore1.IdVariante;
													riga.Variante1 = valore1.Descrizione;
													riga.IdVariante2 = valore2.IdVariante;
													riga.Variante2 = valore2.Descrizione;
													riga.IdVariante3 = valore3.IdVariante;
													riga.Variante3 = valore3.Descrizione;
													riga.IdVariante4 = valore4.IdVariante;
													riga.Variante4 = valore4.Descrizione;
												}
											}
										}
									}
									else
									{
                    // Three categories: the match uses the first three ids only.
                    if (((ObservableList<RigaCombinazioniArticoliDaGenerare>)Entity.RigheCombinazioniArtDaGenerare).Where(a => a.IdVariante1 == valore1.IdVariante && a.IdVariante2 == valore2.IdVariante && a.IdVariante3 == valore3.IdVariante).FirstOrDefault() == null)
                    {
                      RigaCombinazioniArticoliDaGenerare riga = Entity.RigheCombinazioniArtDaGenerare.CreateRow();
                      Entity.RigheCombinazioniArtDaGenerare.Add(riga);
                      riga.IsSelected = true;
                      riga.Articolo = Entity.Articolo;
											riga.IdVariante1 = valore1.IdVariante;
											riga.Variante1 = valore1.Descrizione;
											riga.IdVariante2 = valore2.IdVariante;
											riga.Variante2 = valore2.Descrizione;
											riga.IdVariante3 = valore3.IdVariante;
											riga.Variante3 = valore3.Descrizione;
										}
									}
								}
							}
							else
							{
                // Two categories: the match uses the first two ids only.
                if (((ObservableList<RigaCombinazioniArticoliDaGenerare>)Entity.RigheCombinazioniArtDaGenerare).Where(a => a.IdVariante1 == valore1.IdVariante && a.IdVariante2 == valore2.IdVariante).FirstOrDefault() == null)
                {
                  RigaCombinazioniArticoliDaGenerare riga = Entity.RigheCombinazioniArtDaGenerare.CreateRow();
                  Entity.RigheCombinazioniArtDaGenerare.Add(riga);
                  riga.IsSelected = true;
                  riga.Articolo = Entity.Articolo;
									riga.IdVariante1 = valore1.IdVariante;
									riga.Variante1 = valore1.Descrizione;
									riga.IdVariante2 = valore2.IdVariante;
									riga.Variante2 = valore2.Descrizione;
								}
							}
						}
					}
					else
					{
            // One category: one row per value that is not already present.
            if (((ObservableList<RigaCombinazioniArticoliDaGenerare>)Entity.RigheCombinazioniArtDaGenerare).Where(a => a.IdVariante1 == valore1.IdVariante).FirstOrDefault() == null)
            {
              RigaCombinazioniArticoliDaGenerare riga = Entity.RigheCombinazioniArtDaGenerare.CreateRow();
              Entity.RigheCombinazioniArtDaGenerare.Add(riga);
              riga.IsSelected = true;
              riga.Articolo = Entity.Articolo;
							riga.IdVariante1 = valore1.IdVariante;
							riga.Variante1 = valore1.Descrizione;
						}
					}
				}
			}
		}

		protected virtual void ComponiValoriVariantiBarCodeVarianti()
		{
			// Unlike the combinations grid, this grid is cleared and fully rebuilt. Any values
			// typed into barcode rows are lost whenever it is recomposed, and new rows are not
			// preselected. Example: categories with 3, 2 and 2 values give 12 rows.
			if (Entity.RigheBarCodeVarianti != null)
			{
				// The clear happens before the category check, so with no categories the grid ends
				// up empty.
				Entity.RigheBarCodeVarianti.Clear();
				if (Entity.CategorieVarianti.Count > 0)
				{
					List<ValoriCategoriaVariante> valori1 = null;
					List<ValoriCategoriaVariante> valori2 = null;
					List<ValoriCategoriaVariante> valori3 = null;
					List<ValoriCategoriaVariante> valori4 = null;
					List<ValoriCategoriaVariante> valori5 = null;
					for (int i = 0; i < Entity.CategorieVarianti.Count; i++)
					{
						if (i == 0)
						{
							valori1 = AlbeTorCommon.GetValoriaCategoriaVariante(mServerCommand.AlbeTor, Entity.CategorieVarianti[i].CodiceCategoria);
						}
						if (i == 1)
						{
							valori2 = AlbeTorCommon.GetValoriaCategoriaVariante(mServerCommand.AlbeTor, Entity.CategorieVarianti[i].CodiceCategoria);
						}
						if (i == 2)
						{
							valori3 = AlbeTorCommon.GetValoriaCategoriaVariante(mServerCommand.AlbeTor, Entity.CategorieVarianti[i].CodiceCategoria);
						}
						if (i == 3)
						{
							valori4 = AlbeTorCommon.GetValoriaCategoriaVariante(mServerCommand.AlbeTor, Entity.CategorieVarianti[i].CodiceCategoria);
						}
						if (i == 4)
						{
							valori5 = AlbeTorCommon.GetValoriaCategoriaVariante(mServerCommand.AlbeTor, Entity.CategorieVarianti[i].CodiceCategoria);
						}
					}

					// Same nesting by non-null lists as the combinations method, without the
					// duplicate check.
					foreach (ValoriCategoriaVariante valore1 in valori1)
					{
						if (valori2 != null)
						{
							foreach (ValoriCategoriaVariante valore2 in valori2)
							{
								if (valori3 != null)
								{
									foreach (ValoriCategoriaVariante valore3 in valori3)
									{
										if (valori4 != null)
										{
											foreach (ValoriCategoriaVariante valore4 in valori4)
											{
												if (valori5 != null)
												{
													foreach (ValoriCategoriaVariante valore5 in valori5)
													{
														RigaBarCodeVarianti riga = Entity.RigheBarCodeVarianti.CreateRow();
														Entity.RigheBarCodeVarianti.Add(riga);
														riga.Articolo = Entity.Articolo;
														riga.IdVariante1 = valore1.IdVariante;
														riga.Variante1 = valore1.Descrizione;
														riga.IdVariante2 = valore2.IdVariante;
														riga.Variante2 = valore2.Descrizione;
														riga.IdVariante3 = valore3.IdVariante;
														riga.Variante3 = valore3.Descrizione;
														riga.IdVariante4 = valore4.IdVariante;
														riga.Variante4 = valore4.Descrizione;
														riga.IdVariante5 = valore5.IdVariante;
														riga.Variante5 = valore5.Descrizione;
													}
												}
												else
												{
													RigaBarCodeVarianti riga = Entity.RigheBarCodeVarianti.CreateRow();
													Entity.RigheBarCodeVarianti.Add(riga);
													riga.Articolo = Entity.Articolo;
													riga.IdVariante1 = valore1.IdVariante;
													riga.Variante1 = valore1.Descrizione;
													riga.IdVariante2 = valore2.IdVariante;
													riga.Variante2 = valore2.Descrizione;
													riga.IdVariante3 = valore3.IdVariante;
													riga.Variante3 = valore3.Descrizione;
													riga.IdVariante4 = valore4.IdVariante;
													riga.Variante4 = valore4.Descrizione;
												}
											}
										}
										else
										{
											RigaBarCodeVarianti riga = Entity.RigheBarCodeVarianti.CreateRow();
											Entity.RigheBarCodeVarianti.Add(riga);
											riga.Articolo = Entity.Articolo;
											riga.IdVariante1 = valore1.IdVariante;
											riga.Variante1 = valore1.Descrizione;
											riga.IdVariante2 = valore2.IdVariante;
											riga.Variante2 = valore2.Descrizione;
											riga.IdVariante3 = valore3.IdVariante;
											riga.Variante3 = valore3.Descrizione;
										}
									}
								}
								else
								{
									RigaBarCodeVarianti riga = Entity.RigheBarCodeVarianti.CreateRow();
									Entity.RigheBarCodeVarianti.Add(riga);
									riga.Articolo = Entity.Articolo;
									riga.IdVariante1 = valore1.IdVariante;
									riga.Variante1 = valore1.Descrizione;
									riga.IdVariante2 = valore2.IdVariante;
									riga.Variante2 = valore2.Descrizione;
								}
							}
						}
						else
						{
							RigaBarCodeVarianti riga = Entity.RigheBarCodeVarianti.CreateRow();
							Entity.RigheBarCodeVarianti.Add(riga);
							riga.Articolo = Entity.Articolo;
							riga.IdVariante1 = valore1.IdVariante;
							riga.Variante1 = valore1.Descrizione;
						}
					}
				}
			}
		}

		public override void OnInit()
		{
			// Runs once when the form is built: it binds views, wires handlers and sets fixed
			// read-only and hidden states. OnDataLoaded then adjusts these states per record.
			base.OnInit();

			// Binds each lookup control to its list view. A few use literal view names instead of
			// ListNames.
			Famiglia.ViewName = ListNames.Famiglie;
			Classe.ViewName = ListNames.ClasseArticoli;
			Natura.ViewName = ListNames.NaturaArticoli;
			Marca.ViewName = ListNames.Marche;
			Modello.ViewName = ListNames.Modelli;
			CodMaterialeConai.ViewName = ListNames.ContributiConai;
			IDTipologiaConai.ViewName = ListNames.TipologieConai;
			CodServizioRAEE.ViewName = "AnagraficaServizi";
			ArticoliEquivalenti.ViewName = "AnagraficaArticoli";
			CodUMSupplementare.ViewName = "UnitaMisura";
			CodPaeseOrigine.ViewName = ListNames.Nazioni;
			CodNomenclatura.ViewName = ListNames.NomenclatureIntra;
			ClasseNumerazioneLotti.ViewName = ListNames.ParametriLotti;
			ClasseNumerazioneMatricole.ViewName = ListNames.ParametriMatricole;
			CategoriaVariante.ViewName = ListNames.CategorieVarianti;
			OpzioneConfigurazione.ViewName = ListNames.CategorieVarianti;
			CategoriaLifo.ViewName = ListNames.CategorieLifo;
			IdRevisioneProdottoFinito.ViewName = ListNames.RevisioneDistintaBase;
			CentroLavoro.ViewName = ListNames.CentriLavoro;
			CodTipologiaConfezione.ViewName = ListNames.TipologieConfezioni;
			TipologiaConfezioneCollo.ViewName = ListNames.TipologieConfezioni;
			RigheConfezioni_TipologiaConfezioneCollo.ViewName = ListNames.TipologieConfezioni;

			// Handlers take effect when their browser opens. The Famiglia and Marca handlers add
			// nothing.
			Famiglia.BrowserFilter = Famiglia_BrowserFilter;
			Classe.BrowserFilter = Classe_BrowserFilter;
			Natura.BrowserFilter = Natura_BrowserFilter;
			Marca.BrowserFilter = Marca_BrowserFilter;
			Modello.BrowserFilter = Modello_BrowserFilter;
			IDTipologiaConai.BrowserFilter = IDTipologiaConai_BrowserFilter;
			GridArticoliEquivalenti.BeforeDataEdit = GridArticoliEquivalenti_BeforeDataEdit;
			CodServizioRAEE.BrowserFilter = CodServizioRAEE_BrowserFilter;
			IdRevisioneProdottoFinito.BrowserFilter = IdRevisioneDistintaBase_BrowserFilter;
			RigheConfezioni_TipologiaConfezioneCollo.BrowserFilter = RigheConfezioni_TipologiaConfezioneCollo_BrowserFilter;

			// Revision and work centre start locked. OnDataLoaded reopens them according to the
			// article type.
			IdRevisioneProdottoFinito.IsReadOnly = true;
			CentroLavoro.IsReadOnly = true;

			// Cleared before the additions, so the header barcode combo hides exactly Generato,
			// QRCode and RFID.
			TipoBarCode.HiddenValues.Clear();
			TipoBarCode.HiddenValues.Add((int)Pellarex.Enum.TipoBarCode.Generato);
			TipoBarCode.HiddenValues.Add((int)Pellarex.Enum.TipoBarCode.QRCode);
			TipoBarCode.HiddenValues.Add((int)Pellarex.Enum.TipoBarCode.RFID);

			RigheUnitaMisura.BeforeDataEdit = RigheUnitaMisura_BeforeDataEdit;

			RigheDatiPerDeposito.BeforeDataEdit = RigheDatiPerDeposito_BeforeDataEdit;

			// All four coordinate columns share one list view. Their BrowserFilter handlers narrow
			// it by coordinate type.
			RigheDatiPerDeposito_CoordinataX.ViewName = ListNames.Coordinate;
			RigheDatiPerDeposito_CoordinataY.ViewName = ListNames.Coordinate;
			RigheDatiPerDeposito_CoordinataZ.ViewName = ListNames.Coordinate;
			RigheDatiPerDeposito_CoordinataW.ViewName = ListNames.Coordinate;

			RigheDatiPerDeposito_CoordinataX.BrowserFilter = RigheDatiPerDeposito_CoordinataX_BrowserFilter;
			RigheDatiPerDeposito_CoordinataY.BrowserFilter = RigheDatiPerDeposito_CoordinataY_BrowserFilter;
			RigheDatiPerDeposito_CoordinataZ.BrowserFilter = RigheDatiPerDeposito_CoordinataZ_BrowserFilter;
			RigheDatiPerDeposito_CoordinataW.BrowserFilter = RigheDatiPerDeposito_CoordinataW_BrowserFilter;

			// FamigliaAttributo is bound to its view here; whether it is editable is decided per
			// record.
			FamigliaAttributo.ViewName = ListNames.FamigliaAttributi;

			//istanze per Combinazioni Articoli
			RigheCombinazioniArticoliDaGenerare.AllowAddNew = false;
			// Users cannot add or delete combination rows, and the variant columns are read-only.
			// Rows come only from ComponiValoriVariantiCombinazioniArticoliDaGenerare.
			RigheCombinazioniArticoliDaGenerare.AllowDelete = false;
			RigheCombinazioniArticoliDaGenerare_Variante1.IsReadOnly = true;
			RigheCombinazioniArticoliDaGenerare_Variante2.IsReadOnly = true;
			RigheCombinazioniArticoliDaGenerare_Variante3.IsReadOnly = true;
			RigheCombinazioniArticoliDaGenerare_Variante4.IsReadOnly = true;
			RigheCombinazioniArticoliDaGenerare_Variante5.IsReadOnly = true;
			RigheCombinazioniArticoliDaGenerare_Variante1.ViewName = ListNames.AnagraficaVarianti;
			RigheCombinazioniArticoliDaGenerare_Variante2.ViewName = ListNames.AnagraficaVarianti;
			RigheCombinazioniArticoliDaGenerare_Variante3.ViewName = ListNames.AnagraficaVarianti;
			RigheCombinazioniArticoliDaGenerare_Variante4.ViewName = ListNames.AnagraficaVarianti;
			RigheCombinazioniArticoliDaGenerare_Variante5.ViewName = ListNames.AnagraficaVarianti;
			// Every Variante column of both variant grids gets the shared start handler and its
			// own per-index category filter.
			RigheCombinazioniArticoliDaGenerare_Variante1.BrowserStart = CombinazioniArticoliDaGenerare_BrowserStart;
			RigheCombinazioniArticoliDaGenerare_Variante2.BrowserStart = CombinazioniArticoliDaGenerare_BrowserStart;
			RigheCombinazioniArticoliDaGenerare_Variante3.BrowserStart = CombinazioniArticoliDaGenerare_BrowserStart;
			RigheCombinazioniArticoliDaGenerare_Variante4.BrowserStart = CombinazioniArticoliDaGenerare_BrowserStart;
			RigheCombinazioniArticoliDaGenerare_Variante5.BrowserStart = CombinazioniArticoliDaGenerare_BrowserStart;
			RigheCombinazioniArticoliDaGenerare_Variante1.BrowserFilter = RigheCombinazioniArticoliDaGenerare_Variante1_BrowserFilter;
			RigheCombinazioniArticoliDaGenerare_Variante2.BrowserFilter = RigheCombinazioniArticoliDaGenerare_Variante2_BrowserFilter;
			RigheCombinazioniArticoliDaGenerare_Variante3.BrowserFilter = RigheCombinazioniArticoliDaGenerare_Variante3_BrowserFilter;
			RigheCombinazioniArticoliDaGenerare_Variante4.BrowserFilter = RigheCombinazioniArticoliDaGenerare_Variante4_BrowserFilter;
			RigheCombinazioniArticoliDaGenerare_Variante5.BrowserFilter = RigheCombinazioniArticoliDaGenerare_Variante5_BrowserFilter;

			//istanze per BarCode Varianti
			RigheBarCodeVarianti_Variante1.IsReadOnly = true;
			// The barcode-variant columns are read-only as well, because their values come from
			// ComponiValoriVariantiBarCodeVarianti. Add and delete are not restricted on this grid
			// here.
			RigheBarCodeVarianti_Variante2.IsReadOnly = true;
			RigheBarCodeVarianti_Variante3.IsReadOnly = true;
			RigheBarCodeVarianti_Variante4.IsReadOnly = true;
			RigheBarCodeVarianti_Variante5.IsReadOnly = true;
			RigheBarCodeVarianti_Variante1.ViewName = ListNames.AnagraficaVarianti;
			RigheBarCodeVarianti_Variante2.ViewName = ListNames.AnagraficaVarianti;
			RigheBarCodeVarianti_Variante3.ViewName = ListNames.AnagraficaVarianti;
			RigheBarCodeVarianti_Variante4.ViewName = ListNames.AnagraficaVarianti;
			RigheBarCodeVarianti_Variante5.ViewName = ListNames.AnagraficaVarianti;
			RigheBarCodeVarianti_Variante1.BrowserStart = BarCodeVarianti_BrowserStart;
			RigheBarCodeVarianti_Variante2.BrowserStart = BarCodeVarianti_BrowserStart;
			RigheBarCodeVarianti_Variante3.BrowserStart = BarCodeVarianti_BrowserStart;
			RigheBarCodeVarianti_Variante4.BrowserStart = BarCodeVarianti_BrowserStart;
			RigheBarCodeVarianti_Variante5.BrowserStart = BarCodeVarianti_BrowserStart;
			RigheBarCodeVarianti_Variante1.BrowserFilter = RigheBarCodeVarianti_Variante1_BrowserFilter;
			RigheBarCodeVarianti_Variante2.BrowserFilter = RigheBarCodeVarianti_Variante2_BrowserFilter;
			RigheBarCodeVarianti_Variante3.BrowserFilter = RigheBarCodeVarianti_Variante3_BrowserFilter;
			RigheBarCodeVarianti_Variante4.BrowserFilter = RigheBarCodeVarianti_Variante4_BrowserFilter;
			RigheBarCodeVarianti_Variante5.BrowserFilter = RigheBarCodeVarianti_Variante5_BrowserFilter;

			//For Delete
			GridRigheVarianti.BeforeDelete = GridRigheVarianti_BeforeDelete;
			// BeforeDelete asks for confirmation and AfterDelete recomposes the derived grids, so
			// deleting a category keeps them in step.
			GridRigheVarianti.AfterDelete = GridRigheVarianti_AfterDelete;

			//tipibarcode per varianti
			TipoBarCodeVarianti.HiddenValues.Clear();
			// Only QRCode and RFID are hidden here, so Generato remains available for variant
			// barcodes, unlike the header combo.
			TipoBarCodeVarianti.HiddenValues.Add((int)Pellarex.Enum.TipoBarCode.QRCode);
			TipoBarCodeVarianti.HiddenValues.Add((int)Pellarex.Enum.TipoBarCode.RFID);
		}

		protected override void OnDataLoaded()
		{
			// Recomputes enablement from the freshly loaded record. The order matters where a
			// later block overrides an earlier one, as with GridRigheVarianti.
			base.OnDataLoaded();
			// BaseVariante is locked when the base already has children, when the product has
			// movements, or when the article is itself derived from a base variant.
			BaseVariante.IsReadOnly = Entity.BaseVariante && Entity.FigliBaseVariantePresenti || Entity.ProdottoMovimentato || !string.IsNullOrWhiteSpace(Entity.DefinizioneVariante.ArticoloBaseVariante);
			NoMagazzino.IsReadOnly = Entity.BaseVariante || Entity.ProdottoMovimentato || !string.IsNullOrWhiteSpace(Entity.DefinizioneVariante.ArticoloBaseVariante);
			IdRevisioneProdottoFinito.IsReadOnly = (Entity.TipoArticoloProduzione != Pellarex.Enum.TipoArticoloProduzione.ProdottoFinito);
			// The work centre opens for a ProdottoFinito, or for any article whose provenance is
			// ProdottoDaTerzista.
			CentroLavoro.IsReadOnly = (Entity.TipoArticoloProduzione != Pellarex.Enum.TipoArticoloProduzione.ProdottoFinito && Entity.DatiProduzione.Provenienza != TipoProvenienza.ProdottoDaTerzista);

			if (Entity.ProdottoMovimentato)
			{
				// Once the product has movements, the lot, matricola and variant settings are
				// frozen.
				GestitoLotti.IsReadOnly = true;
				GestitoMatricole.IsReadOnly = true;
				GestitoVarianti.IsReadOnly = true;
				GridRigheVarianti.IsReadOnly = true;

				//L'impostazione dell'articolo come Articolo base variante verrŕ valorizzata automatincamente al primo salvataggio sul database
				GestioneCombinazioniArticoliDaGenerare.IsReadOnly = true;

				// Example: with GestitoLotti on and LottiAutomatici off, the flag stays editable
				// so lots can still become automatic. Once it is on, it is locked. The numbering
				// class follows the same lock.
				LottiAutomatici.IsReadOnly = (!Entity.GestitoLotti || Entity.LottiAutomatici);
				ClasseNumerazioneLotti.IsReadOnly = LottiAutomatici.IsReadOnly;
				MatricoleAutomatiche.IsReadOnly = (!Entity.GestitoMatricole || Entity.MatricoleAutomatiche);
				ClasseNumerazioneMatricole.IsReadOnly = MatricoleAutomatiche.IsReadOnly;
			}
			else
			{
				// Without movements, lots and matricole still exclude each other.
				GestitoLotti.IsReadOnly = Entity.GestitoMatricole;
				GestitoMatricole.IsReadOnly = Entity.GestitoLotti;
				GestitoVarianti.IsReadOnly = (Entity.BaseVariante && Entity.GestitoVarianti) || !string.IsNullOrWhiteSpace(Entity.DefinizioneVariante.ArticoloBaseVariante);
				// Same rule as the BaseVariante change. The block further down also locks the grid
				// whenever GestitoVarianti is off.
				GridRigheVarianti.IsReadOnly = (Entity.BaseVariante && Entity.GestitoVarianti
																				&& Entity.FigliBaseVariantePresenti && LicenseHelper.IsEnabled(ModuliGestionali.Magazzino)
                                                || !string.IsNullOrWhiteSpace(Entity.DefinizioneVariante.ArticoloBaseVariante));
				//L'impostazione dell'articolo come Articolo base variante verrŕ valorizzata automatincamente al primo salvataggio sul database
				GestioneCombinazioniArticoliDaGenerare.IsReadOnly = (!Entity.BaseVariante || !Entity.GestitoVarianti); 
				LottiAutomatici.IsReadOnly = !Entity.GestitoLotti;
				ClasseNumerazioneLotti.IsReadOnly = !Entity.LottiAutomatici;
				MatricoleAutomatiche.IsReadOnly = !Entity.GestitoMatricole;
				ClasseNumerazioneMatricole.IsReadOnly = !Entity.MatricoleAutomatiche;
			}

			// Se gestito matricole
			if (Entity.GestitoMatricole)
			{
				// Se č impostato come "Fattore di conversione variabile" sull'UdM avremo un fattore random, invalidando totalmente il funzionamento con le matricole.
				// Al primo salvataggio verrŕ impostato a false automaticamente.
				FattoreConversioneVariabile.IsReadOnly = true;

				// Ad un articolo a matricola, le unitŕ di misura dovranno sempre essere le stesse e non editabili.
				CodUnMisAcq.IsReadOnly = true;
				// Matricola articles keep all units equal to the base unit, so the three unit
				// controls stay locked.
				CodUnMisVend.IsReadOnly = true;
				CodUnMisInv.IsReadOnly = true;
			}
			else
			{
				FattoreConversioneVariabile.IsReadOnly = false;
				CodUnMisAcq.IsReadOnly = false;
				CodUnMisVend.IsReadOnly = false;
				CodUnMisInv.IsReadOnly = false;
			}

			// Classe numerazione lotti e relativo campo automatico
			GeneraCodiceLottoPreSalvataggio.IsReadOnly = (!Entity.LottiAutomatici || !Entity.CaricoAutomatico);

			// Classe numerazione matricole e relativo campo automatico
			GeneraCodiceMatricolaPreSalvataggio.IsReadOnly = (!Entity.MatricoleAutomatiche || !Entity.CaricoAutomatico);

			//Matricola esterna e obbligatoria
			MatricolaEsterna.IsReadOnly = !Entity.GestitoMatricole;
			// MatricolaEsterna opens only for matricola articles. Without an external matricola,
			// the mandatory flag is cleared and locked.
			if(Entity.MatricolaEsterna)
			{
				MatricolaEsternaObbligatoria.IsReadOnly = false;
			}
			else
			{
				MatricolaEsternaObbligatoria.IsReadOnly = true;
				Entity.MatricolaEsternaObbligatoria = false;
			}

			//In caso di articolo base variante č necessario bloccare la gestione delle varianti
			if(!Entity.GestitoVarianti 
				|| (Entity.BaseVariante && Entity.GestitoVarianti
								&& Entity.FigliBaseVariantePresenti && LicenseHelper.IsEnabled(ModuliGestionali.Magazzino)))
					GridRigheVarianti.IsReadOnly = true;

			// Option rows stay locked while GestitoOpzioni is off.
			if (!Entity.GestitoOpzioni)
				GridRigheOpzioni.IsReadOnly = true;

			//in funzione del TipoArticoloProduzione abilita/disabilita i campi collegati
			AbilitaProvenienzaETipoValorizzazione();

			// These helpers also clear entity values. For example, AbilitaConai empties material
			// and tipologia on load when the article is not subject to CONAI.
			AbilitaConai();
			AbilitaRaee();
			AbilitaIntrastat();
			AbilitaProduzione();

			// The LIFO category is locked once the article has a valued LIFO category.
			CategoriaLifo.IsReadOnly = Entity.ValorizzatoLifoCategoria;

			// Locked by default, and opened only when detail attributes are enabled, the article
			// uses lots or matricole, and it has no movements.
			FamigliaAttributo.IsReadOnly = true;
			if (Entity.AbilitaGestioneAttributiDettagli)
			{
				if (Entity.GestitoLotti || Entity.GestitoMatricole)
				{
					if (!Entity.ProdottoMovimentato)
					{
						FamigliaAttributo.IsReadOnly = false;
					}
				}
			}

			AbilitaPackingList();
			AbilitaCollo();

			// The production type stays editable for NoProduzione articles. Otherwise it is locked
			// once production movements exist.
			if (Entity.TipoArticoloProduzione == Pellarex.Enum.TipoArticoloProduzione.NoProduzione)
			{
				TipoArticoloProduzione.IsReadOnly = false;
			}
			else
			{
				TipoArticoloProduzione.IsReadOnly = Entity.ProdottoMovimentatoProduzione;
			}
			//Abilita/disabilita per le combinazioni da generare
			ImpostaAbilitazioneCombinazioniArticoliDaGenerare();
			// On load the column count comes from Entity.NumeroVarianti. The change handlers pass
			// CategorieVarianti.Count instead.
			ImpostaVisibilitaColonneCombinazioniArticoliDaGenerare(Entity.NumeroVarianti);
			ImpostaAbilitazioneBarCodeVarianti();
			ImpostaVisibilitaColonneBarCodeVarianti(Entity.NumeroVarianti);

		}

		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);
			// Dispatches on the name of the detail collection whose row changed, then on the
			// property.
			switch (e.DataSlave)
			{
				case "RigheDatiPerDeposito":
					RigaDatiPerDeposito riga = e.CurrentItem as RigaDatiPerDeposito;
					if (e.Property == "Deposito")
					{
						// Copies the warehouse's location settings onto the row. An invalid
						// warehouse resets them, and with 0 coordinates
						// RigheDatiPerDeposito_BeforeDataEdit blocks all four coordinates. An
						// empty row unit is defaulted from the header base unit.
						Deposito deposito = AlbeTorCommon.GetDeposito(mServerCommand.AlbeTor, riga.Deposito);
						if (deposito.IsValid)
						{
							riga.Deposito_GestisceUbicazioni = deposito.GestisceUbicazioni;
							riga.Deposito_NumeroCoordinate = deposito.NumeroCoordinate;
							riga.Deposito_UbicazioniFacoltative = deposito.UbicazioniFacoltative;
						}
						else
						{
							riga.Deposito_GestisceUbicazioni = false;
							riga.Deposito_NumeroCoordinate = 0;
							riga.Deposito_UbicazioniFacoltative = false;
						}
						if (string.IsNullOrWhiteSpace(riga.UnitaMisuraBase))
						{
							riga.UnitaMisuraBase = Entity.UnitaMisuraBase;
						}
					}
					break;
				case "RigheEquivalenti":
					if (e.Property == "ArticoloEquivalente")
					{
						// The description comes from the last browser pick. A code entered without
						// a browser result leaves it empty.
						if (ArticoliEquivalenti.LastBrowserResult != null)
						{
							(e.CurrentItem as RigaEquivalenti).Descrizione = ArticoliEquivalenti.LastBrowserResult.Description;
						}
						else
						{
							(e.CurrentItem as RigaEquivalenti).Descrizione = "";
						}
					}
					break;
				case "DatiIntrastatArticoli":
					if (e.Property == "NonGenerareDatiIntrastat")
					{
						// Applies the Intrastat lock immediately, clearing the customs fields when
						// generation is switched off.
						AbilitaIntrastat();
					}
					break;
				case "CategorieVarianti":
					if (e.Property == "CodiceCategoria")
					{
						// Combinations and barcodes each ask on their own. Yes updates the
						// description and regenerates that grid. No restores the previous code,
						// with a null old value becoming an empty string. With neither feature on,
						// only the description is set.
						RigaVarianti rigaVariante = e.CurrentItem as RigaVarianti;
						if (Entity.GestioneCombinazioniArticoliDaGenerare)
						{
							UserMessageResult risposta = ClientCommand.ShowUserMessage("Attenzione, inserendo o modificando una categoria verranno cancellati e ricreati i valori delle Combinazioni Articoli da generare.\nSi desidera continuare?", UserMessageButton.YesNo);

							if (risposta == UserMessageResult.Yes)
							{
								if (CategoriaVariante.LastBrowserResult != null)
								{
									rigaVariante.Descrizione = CategoriaVariante.LastBrowserResult.Description;
								}
								else
								{
									rigaVariante.Descrizione = "";
								}
								ImpostaVisibilitaColonneCombinazioniArticoliDaGenerare((short)Entity.CategorieVarianti.Count);
								ComponiValoriVariantiCombinazioniArticoliDaGenerare();
							}
							else
							{
								rigaVariante.CodiceCategoria = e.OldValue == null ? string.Empty : e.OldValue.ToString();
							}
						}
						else
						{
							if (CategoriaVariante.LastBrowserResult != null)
							{
								rigaVariante.Descrizione = CategoriaVariante.LastBrowserResult.Description;
							}
							else
							{
								rigaVariante.Descrizione = "";
							}
						}

						if (Entity.GestioneBarCodeVarianti)
						{
							UserMessageResult risposta = ClientCommand.ShowUserMessage("Attenzione, inserendo o modificando una categoria verranno cancellati e ricreati i valori dei barcode della varianti.\nSi desidera continuare?", UserMessageButton.YesNo);
							if (risposta == UserMessageResult.Yes)
							{
								if (CategoriaVariante.LastBrowserResult != null)
								{
									rigaVariante.Descrizione = CategoriaVariante.LastBrowserResult.Description;
								}
								else
								{
									rigaVariante.Descrizione = "";
								}
								ImpostaVisibilitaColonneBarCodeVarianti((short)Entity.CategorieVarianti.Count);
								ComponiValoriVariantiBarCodeVarianti();
							}
							else
							{
								rigaVariante.CodiceCategoria = e.OldValue == null ? string.Empty : e.OldValue.ToString();
							}
						}
						else
						{
							if (CategoriaVariante.LastBrowserResult != null)
							{
								rigaVariante.Descrizione = CategoriaVariante.LastBrowserResult.Description;
							}
							else
							{
								rigaVariante.Descrizione = "";
							}
						}
					}
					break;
				case "OpzioniConfigurazione":
					if (e.Property == "CodiceCategoria")
					{
						// The option grid reuses the RigaVarianti row type but takes descriptions
						// from the OpzioneConfigurazione browser.
						RigaVarianti rigaVariante = e.CurrentItem as RigaVarianti;
						if (OpzioneConfigurazione.LastBrowserResult != null)
						{
							rigaVariante.Descrizione = OpzioneConfigurazione.LastBrowserResult.Description;
						}
						else
						{
							rigaVariante.Descrizione = "";
						}
					}
					break;
				case "DatiProduzione":
					switch (e.Property)
					{
						case "UnitaMisuraLeadTime":
							// A lead time is editable only when a unit is chosen. Nessuno clears
							// it to 0. The correction factor below follows the same rule.
							if (Entity.DatiProduzione.UnitaMisuraLeadTime == TipoUnitaMisuraLeadTime.Nessuno)
							{
								LeadTimeProduzione.IsReadOnly = true;
								Entity.DatiProduzione.LeadTimeProduzione = 0;
							}
							else
							{
								LeadTimeProduzione.IsReadOnly = false;
							}
							break;
						case "UnitaMisuraFattoreCorrezioneLeadTime":
							if (Entity.DatiProduzione.UnitaMisuraFattoreCorrezioneLeadTime == TipoUnitaMisuraLeadTime.Nessuno)
							{
								CorrezioneLeadTime.IsReadOnly = true;
								Entity.DatiProduzione.CorrezioneLT = 0;
							}
							else
							{
								CorrezioneLeadTime.IsReadOnly = false;
							}
							break;
						case "TipoFabbisognoAcquisto":
							// Standard lot quantities apply only to LottoAReordinareFisso. Any
							// other requirement type locks the quantity and zeroes it.
							if (Entity.DatiProduzione.TipoFabbisognoAcquisto != TipoFabbisogno.LottoAReordinareFisso)
							{
								QuantitaLottoStandardAcquisto.IsReadOnly = true;
								Entity.DatiProduzione.QuantitaLottoStandardAcquisto = 0m;
							}
							else
							{
								QuantitaLottoStandardAcquisto.IsReadOnly = false;
							}
							break;
						case "TipoFabbisognoProduzione":
							if (Entity.DatiProduzione.TipoFabbisognoProduzione != TipoFabbisogno.LottoAReordinareFisso)
							{
								QuantitaLottoStandardProduzione.IsReadOnly = true;
								Entity.DatiProduzione.QuantitaLottoStandardProduzione = 0m;
							}
							else
							{
								QuantitaLottoStandardProduzione.IsReadOnly = false;
							}
							break;
						case "TipoFabbisognoTerzista":
							if (Entity.DatiProduzione.TipoFabbisognoTerzista != TipoFabbisogno.LottoAReordinareFisso)
							{
								QuantitaLottoStandardTerzista.IsReadOnly = true;
								Entity.DatiProduzione.QuantitaLottoStandardTerzista = 0m;
							}
							else
							{
								QuantitaLottoStandardTerzista.IsReadOnly = false;
							}
							break;
						case "Provenienza":
							// The same work-centre rule used in OnDataLoaded; the centre is
							// cleared whenever provenance changes.
							CentroLavoro.IsReadOnly = (Entity.TipoArticoloProduzione != Pellarex.Enum.TipoArticoloProduzione.ProdottoFinito && Entity.DatiProduzione.Provenienza != TipoProvenienza.ProdottoDaTerzista);
							Entity.DatiProduzione.CentroLavoro = String.Empty;
							break;
					}
					break;
				case "RigheBarCode":
					RigaBarCode rigaCode = e.CurrentItem as RigaBarCode;
					if (e.Property == "BarCode")
					{
						// Code128 codes are uppercased. Unless check digits are entered by hand, a
						// computed check digit is appended to a 7-character EAN8 or a 12-character
						// EAN13. Example: a 12-digit EAN13 becomes 13 digits. Other lengths are
						// left as typed. BarCode is dereferenced, so it is expected to be set.
						if (rigaCode.TipoBarCode == Pellarex.Enum.TipoBarCode.Code128)
						{
							rigaCode.BarCode = rigaCode.BarCode.ToUpper();
						}
						if (!Entity.CheckDigitBarCodeManuale)
						{
							if (rigaCode.TipoBarCode == Pellarex.Enum.TipoBarCode.Ean8 && rigaCode.BarCode.Length == 7)
							{
								rigaCode.BarCode += UtilityGestionale.ChecksumEan8(rigaCode.BarCode);
							}
							if (rigaCode.TipoBarCode == Pellarex.Enum.TipoBarCode.Ean13 && rigaCode.BarCode.Length == 12)
							{
								rigaCode.BarCode += UtilityGestionale.ChecksumEan13(rigaCode.BarCode);
							}
						}
					}
					break;
				case "RigheUnitaMisura":
					RigaUnitaMisura rigaUnitaMiusura = e.CurrentItem as RigaUnitaMisura;
					if (e.Property == "CodTipologiaConfezione")
					{
						// Same volume rule as the header packaging type, applied to the
						// unit-of-measure row.
						if (!string.IsNullOrWhiteSpace(rigaUnitaMiusura.CodTipologiaConfezione))
						{
							TipologiaConfezione tc = AlbeTorTabelle.GetTipologiaConfezione(mServerCommand.AlbeTor, rigaUnitaMiusura.CodTipologiaConfezione);
							if (tc.IsValid)
							{
								rigaUnitaMiusura.VolumeConfezione = tc.Volume;	
							}
						}
						else
						{
							rigaUnitaMiusura.VolumeConfezione = 0;	
						}
					}
					break;
				case "RigheConfezioni":
					RigaConfezione rigaConfezione = e.CurrentItem as RigaConfezione;
					switch (e.Property)
					{
						case "CodTipologiaConfezione":
							if (!string.IsNullOrWhiteSpace(rigaConfezione.CodTipologiaConfezione))
							{
								// A valid type fills description and unit volume, and the total is
								// unit volume times the maximum count. Example: 0.25 × 8 gives
								// 2.00. An invalid code leaves the row unchanged. An empty code
								// clears only the description.
								TipologiaConfezione tc = AlbeTorTabelle.GetTipologiaConfezione(mServerCommand.AlbeTor, rigaConfezione.CodTipologiaConfezione);
								if (tc.IsValid)
								{
									rigaConfezione.Descrizione = tc.Descrizione;
									rigaConfezione.VolumeConfezione = tc.Volume;
									rigaConfezione.VolumeTotaleConfezioni = rigaConfezione.VolumeConfezione * (decimal)(rigaConfezione.NrMassumoConfezioni);
								}
							}
							else
							{
								rigaConfezione.Descrizione = string.Empty;
							}
							break;
						case "NrMassumoConfezioni":
							// The total is recomputed from the stored unit volume when the count
							// changes.
							rigaConfezione.VolumeTotaleConfezioni = rigaConfezione.VolumeConfezione * (decimal)(rigaConfezione.NrMassumoConfezioni);
							break;
					}
					break;
			}
		}

		protected override void OnAfterAction(string action)
		{
			base.OnAfterAction(action);
			// After Insert or Modify, the CONAI, RAEE and Intrastat locks are reapplied to the new
			// edit state.
			if (action == UIActions.Command.Insert || action == UIActions.Command.Modify)
			{
				AbilitaConai();
				AbilitaRaee();
				AbilitaIntrastat();
			}
		}

		protected override void OnAction(string action)
		{
			base.OnAction(action);
			// Custom actions run after the base handling. Unknown names do nothing here.
			switch (action)
			{
				case "Cruscotto":
					ApriCruscottoArticoli();
					break;
				case "StampaEtichetteBarCode":
					ApriStampaEtichetteBarCode();
					break;
				case "CaricamentoImmaginiArticolo":
					ApriCaricamentoImmagini();
					break;
				case "CancellazioneImmaginiArticolo":
					ApriCancellazioneImmagini();
					break;
				case "DistintaBase":
					ApriDistintaBase();
					break;
				case "CMSelezionaTutteCombinazioniArticoliDaGenerare":
					// Select-all and deselect-all only toggle IsSelected on the existing
					// combination rows.
					foreach (RigaCombinazioniArticoliDaGenerare riga in Entity.RigheCombinazioniArtDaGenerare)
					{
						riga.IsSelected = true;
					}
					break;
				case "CMDeselezionaTutteCombinazioniArticoliDaGenerare":
					foreach (RigaCombinazioniArticoliDaGenerare riga in Entity.RigheCombinazioniArtDaGenerare)
					{
						riga.IsSelected = false;
					}
					break;
				case "CMAggiornaCombinazioniArticoliDaGenerare":
					// Refresh appends combinations missing for the current categories; existing
					// rows and their selection are kept.
					ComponiValoriVariantiCombinazioniArticoliDaGenerare();
					break;
			}
		}

		protected override bool OnAllowAction(string action)
		{
			// The image actions are allowed only in the Added state. DistintaBase needs an article
			// code, the ProdottoFinito type and a resolved BOM id. The combinations refresh needs
			// Added or Modified. Every other action is decided by the base class.
			switch (action)
			{
				case "CaricamentoImmaginiArticolo":
				case "CancellazioneImmaginiArticolo":
					if (Entity.EntityState == CardEntityState.Added)
					{
						return true;
					}
					return false;
				case "DistintaBase":
					if (!string.IsNullOrWhiteSpace(Entity.Articolo) && Entity.TipoArticoloProduzione == Pellarex.Enum.TipoArticoloProduzione.ProdottoFinito && Entity.IdDistintaProdottoFinito != 0)
					{
						return true;
					}
					else
					{
						return false;
					}
				case "CMAggiornaCombinazioniArticoliDaGenerare":
					if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified)
					{
						return true;
					}
					return false;

			}
			return base.OnAllowAction(action);
		}

		private void AbilitaPackingList()
		{
			// With the PackingList licence, the packaging field opens and its columns and
			// container show. Without it, they are locked or hidden.
			if (LicenseHelper.IsEnabled(ModuliGestionali.PackingList))
			{
				CodTipologiaConfezione.IsReadOnly = false;
				RigheUnitaMisura.HiddenColumns.Remove("TipologiaConfezione");
				RigheUnitaMisura.HiddenColumns.Remove("VolumeConfezione");
				base.DynamicContainers.HiddenContainers.Remove("Confezione");
			}
			else
			{
				CodTipologiaConfezione.IsReadOnly = true;
				RigheUnitaMisura.HiddenColumns.Add("TipologiaConfezione");
				RigheUnitaMisura.HiddenColumns.Add("VolumeConfezione");
				base.DynamicContainers.HiddenContainers.Add("Confezione");
			}
		}

		private void AbilitaCollo()
		{
			// The collo packaging type and the packaging rows open only for collo articles. The
			// ArticoloCollo flag itself stays editable in both branches.
			if (Entity.ArticoloCollo)
			{
				TipologiaConfezioneCollo.IsReadOnly = false;
				ArticoloCollo.IsReadOnly = false;
				RigheConfezioni.IsReadOnly = false;
			}
			else
			{
				TipologiaConfezioneCollo.IsReadOnly = true;
				ArticoloCollo.IsReadOnly = false;
				RigheConfezioni.IsReadOnly = true;
			}
		}

		void ApriCaricamentoImmagini()
		{
			// Opens the single-article image upload view for the current article code.
			CaricamentoImmaginiArticoloParamEntity param = new CaricamentoImmaginiArticoloParamEntity();
			param.Articolo = Entity.Articolo;
			ClientCommand.ShowActionView(ItemName.CaricamentoImmaginiArticoloSingolo, null, param);
		}
		void ApriCancellazioneImmagini()
		{
			// Opens image deletion as a modal dialog. A message is shown only when the returned
			// result carries info messages.
			CaricamentoImmaginiArticoloParamEntity param = new CaricamentoImmaginiArticoloParamEntity();
			param.Articolo = Entity.Articolo;
			ResultEntity result = ClientCommand.ShowModal<ResultEntity>(ItemName.CancellazioneImmaginiArticolo, null, null, param);
			if (result != null && result.MessageList.HasInfos)
			{
				ClientCommand.ShowUserMessage("Operazione Terminata", result.MessageList);
			}
		}

		private void AbilitaConai()
		{
			// Not subject to CONAI: both fields are locked and their values cleared.
			if (Entity.SoggettoConai)
			{
				CodMaterialeConai.IsReadOnly = false;
				IDTipologiaConai.IsReadOnly = false;
			}
			else
			{
				CodMaterialeConai.IsReadOnly = true;
				IDTipologiaConai.IsReadOnly = true;
				Entity.MaterialeConai = string.Empty;
				Entity.TipologiaConai = TipologiaConai.Nessuna;
			}
		}

		private void AbilitaRaee()
		{
			// Not subject to RAEE: the four service codes are cleared and the lookup is locked.
			if (Entity.SoggettoContributoRAEE)
			{
				CodServizioRAEE.IsReadOnly = false;
			}
			else
			{
				Entity.DatiRaee.Servizio1 = string.Empty;
				Entity.DatiRaee.Servizio2 = string.Empty;
				Entity.DatiRaee.Servizio3 = string.Empty;
				Entity.DatiRaee.Servizio4 = string.Empty;
				CodServizioRAEE.IsReadOnly = true;
			}
		}

		private void AbilitaIntrastat()
		{
			// When Intrastat data must not be generated, customs data and the weight ratio are
			// cleared. The four controls are then locked to the same flag.
			if (Entity.DatiIntrastatArticoli.NonGenerareDatiIntrastat)
			{
				Entity.DatiIntrastatArticoli.Nomenclatura = string.Empty;
				Entity.DatiIntrastatArticoli.PaeseOrigine = string.Empty;
				Entity.DatiIntrastatArticoli.ProvinciaOrigine = string.Empty;
				Entity.DatiIntrastatArticoli.UnitaMisuraSupplementareDogana = string.Empty;
				Entity.RapportoPesoKGMassaNetta = 0;
			}
			AltriDatiInstrastat.IsReadOnly = Entity.DatiIntrastatArticoli.NonGenerareDatiIntrastat;
			CodNomenclatura.IsReadOnly = Entity.DatiIntrastatArticoli.NonGenerareDatiIntrastat;
			CodPaeseOrigine.IsReadOnly = Entity.DatiIntrastatArticoli.NonGenerareDatiIntrastat;
			CodUMSupplementare.IsReadOnly = Entity.DatiIntrastatArticoli.NonGenerareDatiIntrastat;
		}

		private void AbilitaProduzione()
		{
			// Mirrors the DatiProduzione handlers for load. When DatiProduzione is null, all five
			// controls are left editable.
			if(Entity.DatiProduzione != null)
			{
				LeadTimeProduzione.IsReadOnly = (Entity.DatiProduzione.UnitaMisuraLeadTime == TipoUnitaMisuraLeadTime.Nessuno);
				CorrezioneLeadTime.IsReadOnly = (Entity.DatiProduzione.UnitaMisuraFattoreCorrezioneLeadTime == TipoUnitaMisuraLeadTime.Nessuno);
				QuantitaLottoStandardAcquisto.IsReadOnly = (Entity.DatiProduzione.TipoFabbisognoAcquisto != TipoFabbisogno.LottoAReordinareFisso);
				QuantitaLottoStandardProduzione.IsReadOnly = (Entity.DatiProduzione.TipoFabbisognoProduzione != TipoFabbisogno.LottoAReordinareFisso);
				QuantitaLottoStandardTerzista.IsReadOnly = (Entity.DatiProduzione.TipoFabbisognoTerzista != TipoFabbisogno.LottoAReordinareFisso);
			}
			else
			{
				LeadTimeProduzione.IsReadOnly = false;
				CorrezioneLeadTime.IsReadOnly = false;
				QuantitaLottoStandardAcquisto.IsReadOnly = false;
				QuantitaLottoStandardProduzione.IsReadOnly = false;
				QuantitaLottoStandardTerzista.IsReadOnly = false;
			}
		}


		private void ApriCruscottoArticoli()
		{
			// The dashboard entity is loaded for the article and shown only if one is returned.
			var param = new CruscottoArticoliParamEntity();
			param.Articolo = Entity.Articolo;
			CruscottoArticoliEntity entityInput = mServerCommand.GetEntity<CruscottoArticoliEntity>(ItemName.CruscottoArticoli, param);
			if (entityInput != null)
			{
				ClientCommand.ShowDataView(ItemName.CruscottoArticoli, entityInput);
			}
		}

		private void ApriDistintaBase()
		{
			// Opens the neutral or standard BOM card by the result of IsDistintaBaseNeutra.
			// Nothing opens while the BOM id is 0.
			if (Entity.IdDistintaProdottoFinito != 0)
			{
				if(IsDistintaBaseNeutra(Entity.Articolo))
				{
					ClientCommand.ShowCard(ItemName.DistintaBaseNeutra, Entity.IdDistintaProdottoFinito);
				}
				else
				{
					ClientCommand.ShowCard(ItemName.DistintaBase, Entity.IdDistintaProdottoFinito);
				}
			}
		}

		protected virtual bool IsDistintaBaseNeutra(string articolo)
		{
			// True for a non-empty code when the article is a base variant, or when the code
			// contains GenerazioneArticoliSeparatore1. Example: with separator "-", code "ABC-RED"
			// counts as neutral.
			return (!string.IsNullOrWhiteSpace(articolo) && (Entity.BaseVariante
				 || (!string.IsNullOrWhiteSpace(Entity.GenerazioneArticoliSeparatore1) && articolo.Contains(Entity.GenerazioneArticoliSeparatore1))));
		}

		private void ApriStampaEtichetteBarCode()
		{
			// The label print range is set so that both ends are the current article.
			StampaEtichetteBarCodeEntity input = mServerCommand.GetEntity<StampaEtichetteBarCodeEntity>(ItemName.StampaEtichetteBarCode);
			input.ArticoloDa = Entity.Articolo;
			input.ArticoloA = Entity.Articolo;
			ClientCommand.ShowActionView(ItemName.StampaEtichetteBarCode, input);
		}

		private void AbilitaProvenienzaETipoValorizzazione()
		{

			// NoProduzione and MateriaPrima hide the BOM-based valuation choices; ProdottoFinito
			// shows them again and clears Provenienza's hidden values. MateriaPrima also adds the
			// value 5 to Provenienza's hidden values. Any other type matches no case and leaves
			// both combos as they are.
			switch (Entity.TipoArticoloProduzione)
			{
				case Pellarex.Enum.TipoArticoloProduzione.NoProduzione:
					Provenienza.IsReadOnly = true;
					TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.DefinitoDiDistinta);
					TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.DefinitoDistintaElementi);
					TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.DefinitoDistintaStruttura);
					TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.UltimoCaricoDistintaBase);
					TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.PrezzoDistintaBaseFissata);
					TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.PrezzoDistintaBarCode);
					TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.PrezzoDistintaPreventivi);
					TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.PrezzoDistintaSerie);
					break;
				case Pellarex.Enum.TipoArticoloProduzione.ProdottoFinito:
					Provenienza.IsReadOnly = false;
					Provenienza.HiddenValues.Clear();
					TipoValorizzazione.HiddenValues.Remove((int)TipoValorizzazioneProdottoFinitoSemilavorati.DefinitoDiDistinta);
					TipoValorizzazione.HiddenValues.Remove((int)TipoValorizzazioneProdottoFinitoSemilavorati.DefinitoDistintaElementi);
					TipoValorizzazione.HiddenValues.Remove((int)TipoValorizzazioneProdottoFinitoSemilavorati.DefinitoDistintaStruttura);
					TipoValorizzazione.HiddenValues.Remove((int)TipoValorizzazioneProdottoFinitoSemilavorati.UltimoCaricoDistintaBase);
					TipoValorizzazione.HiddenValues.Remove((int)TipoValorizzazioneProdottoFinitoSemilavorati.PrezzoDistintaBaseFissata);
					TipoValorizzazione.HiddenValues.Remove((int)TipoValorizzazioneProdottoFinitoSemilavorati.PrezzoDistintaBarCode);
					TipoValorizzazione.HiddenValues.Remove((int)TipoValorizzazioneProdottoFinitoSemilavorati.PrezzoDistintaPreventivi);
					TipoValorizzazione.HiddenValues.Remove((int)TipoValorizzazioneProdottoFinitoSemilavorati.PrezzoDistintaSerie);
					break;
				case Pellarex.Enum.TipoArticoloProduzione.MateriaPrima:
					Provenienza.IsReadOnly = false;
					Provenienza.HiddenValues.Add(5);
					TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.DefinitoDiDistinta);
					TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.DefinitoDistintaElementi);
					TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.DefinitoDistintaStruttura);
					TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.UltimoCaricoDistintaBase);
					TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.PrezzoDistintaBaseFissata);
					TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.PrezzoDistintaBarCode);
					TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.PrezzoDistintaPreventivi);
					TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.PrezzoDistintaSerie);
					break;
			}
		}

		/// <summary>
		/// Metodo di impostazione per l'abilitazione degli appositi componenti grafici delle Combinazioni Articoli da Generare in base ai valori.
		/// </summary>
		protected virtual void ImpostaAbilitazioneCombinazioniArticoliDaGenerare()
		{
			// Generation is offered only on a base-variant article that manages variants. The grid
			// is editable only while the flag is on.
			GestioneCombinazioniArticoliDaGenerare.IsReadOnly =
				(!Entity.BaseVariante || !Entity.GestitoVarianti); 
			RigheCombinazioniArticoliDaGenerare.IsReadOnly = !Entity.GestioneCombinazioniArticoliDaGenerare;

		}

		/// <summary>
		/// Metodo di impostazione per la visibilitŕ delle colonne delle Combinazioni Articoli da Generare in base alla quantitŕ di Varianti.
		/// </summary>
		protected virtual void ImpostaVisibilitaColonneCombinazioniArticoliDaGenerare(short numeroVarianti)
		{
			// Hides the Variante columns past the category count. Example: with 2 categories,
			// Variante3 to Variante5 are hidden; with 0 all five are hidden; with 5 none are.
			RigheCombinazioniArticoliDaGenerare.HiddenColumns.Clear();
			for (int i = numeroVarianti + 1; i <= 5; i++)
			{
				RigheCombinazioniArticoliDaGenerare.HiddenColumns.Add("Variante" + (i).ToString());
			}

			if (Entity.CategorieVarianti != null && Entity.CategorieVarianti.Count > 0)
			{
				for (int i = 0; i < Entity.CategorieVarianti.Count; i++)
				{
					if (i == 0)
					{
						// Each visible column header takes the description of its category, so the
						// headers follow the order of the categories.
						RigheCombinazioniArticoliDaGenerare_Variante1.Description = Entity.CategorieVarianti[i].Descrizione;
					}
					if (i == 1)
					{
						RigheCombinazioniArticoliDaGenerare_Variante2.Description = Entity.CategorieVarianti[i].Descrizione;
					}
					if (i == 2)
					{
						RigheCombinazioniArticoliDaGenerare_Variante3.Description = Entity.CategorieVarianti[i].Descrizione;
					}
					if (i == 3)
					{
						RigheCombinazioniArticoliDaGenerare_Variante4.Description = Entity.CategorieVarianti[i].Descrizione;
					}
					if (i == 4)
					{
						RigheCombinazioniArticoliDaGenerare_Variante5.Description = Entity.CategorieVarianti[i].Descrizione;
					}
				}
			}
		}

		/// <summary>
		/// Metodo di impostazione per l'abilitazione degli appositi componenti grafici dei Barcode delle Varianti in base ai valori.
		/// </summary>
		protected virtual void ImpostaAbilitazioneBarCodeVarianti()
		{
			// The flag is locked only when variants are off and the Magazzino licence is enabled.
			// Barcode type and rows are editable only while the flag is on.
			GestioneBarCodeVarianti.IsReadOnly = (!Entity.GestitoVarianti && LicenseHelper.IsEnabled(ModuliGestionali.Magazzino));
			TipoBarCodeVarianti.IsReadOnly = !Entity.GestioneBarCodeVarianti;
			RigheBarCodeVarianti.IsReadOnly = !Entity.GestioneBarCodeVarianti;
		}

		/// <summary>
		/// Metodo di impostazione per la visibilitŕ delle colonne dei Barcode delle Varianti in base alla quantitŕ di Varianti.
		/// </summary>
		protected virtual void ImpostaVisibilitaColonneBarCodeVarianti(short numeroVarianti)
		{
			// Same column rule as for combinations. Example: with 3 categories, Variante4 and
			// Variante5 are hidden.
			RigheBarCodeVarianti.HiddenColumns.Clear();
			for (int i = numeroVarianti + 1; i <= 5; i++)
			{
				RigheBarCodeVarianti.HiddenColumns.Add("Variante" + (i).ToString());
			}

			if (Entity.CategorieVarianti != null && Entity.CategorieVarianti.Count > 0)
			{
				for (int i = 0; i < Entity.CategorieVarianti.Count; i++)
				{
					if (i == 0)
					{
						// The headers of the barcode-variant grid take their category descriptions
						// in the same order.
						RigheBarCodeVarianti_Variante1.Description = Entity.CategorieVarianti[i].Descrizione;
					}
					if (i == 1)
					{
						RigheBarCodeVarianti_Variante2.Description = Entity.CategorieVarianti[i].Descrizione;
					}
					if (i == 2)
					{
						RigheBarCodeVarianti_Variante3.Description = Entity.CategorieVarianti[i].Descrizione;
					}
					if (i == 3)
					{
						RigheBarCodeVarianti_Variante4.Description = Entity.CategorieVarianti[i].Descrizione;
					}
					if (i == 4)
					{
						RigheBarCodeVarianti_Variante5.Description = Entity.CategorieVarianti[i].Descrizione;
					}
				}
			}
		}
	}
}
