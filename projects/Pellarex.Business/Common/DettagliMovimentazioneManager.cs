/*
 * Manages the grid for the batch, serial, variant and location details of one document row's stock
 * movement, inside a modal whose entity holds the movement parameters (ParametriDettagli) and the
 * detail rows (DettagliMovimentazione.Master). OnInit wires the column descriptors to browse
 * filters, auto-complete queries and grid callbacks. OnDataLoaded sets formats, hidden columns and
 * read-only state from the parameters, and may seed rows through the entity. Every cell change
 * returns through OnDataSlaveChanged, which resolves codes against master data, recalculates
 * availability and splits the requested quantity across rows. The Ok action stores cloned rows in
 * Entity.Result.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using Pellarex.Magazzino;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Common
{
	/// <summary>
	/// Description of DettagliMovimentazioneManager.
	/// </summary>
	public class DettagliMovimentazioneManager : UIManagerBase
	{
		/// <summary>
		/// Typed view of the base-class entity. The explicit cast throws InvalidCastException if
		/// the manager is bound to any other entity type, so every member here assumes a
		/// DettagliMovimentazioneModalEntity.
		/// </summary>
		public DettagliMovimentazioneModalEntity Entity
		{
			get { return (DettagliMovimentazioneModalEntity)mEntity; }

		}

		/// <summary>
		/// Server channel created in OnInit. The master-data lookups, the substitution picker, the
		/// detail window and the Ok action all call through it, so it is null until OnInit has run.
		/// </summary>
		protected ModalCommand mServerCommand;

		/// <summary>
		/// Serial code the row held when editing of its Matricola cell began; it is captured in
		/// RigheDettagli_BeforeDataEdit.
		/// </summary>
		private string mOldValue;
		/// <summary>
		/// Category codes of the tabled attributes, in the order the attribute family lists them.
		/// Position 0 feeds the AttributoCodeText1 lookup filter and position 9 feeds the
		/// AttributoCodeText10 one. OnDataLoaded fills it only when attribute management is on and
		/// a family exists.
		/// </summary>
		private List<string> mCodiciCategorieAttributiESCode;
		/// <summary>
		/// Load-deposit coordinates collected from each multi-unload modal result in
		/// VisualizzaDisponibileDettagli. The code here only appends to it. It is protected so that
		/// subclasses can read it.
		/// </summary>
		protected List<CoordinateDepositoCarico> mCooordinateCarico = new List<CoordinateDepositoCarico>();

		public DettagliMovimentazioneManager()
		{
			// The list starts empty, and the browser filters read it by index only after
			// OnDataLoaded has added to it.
			mCodiciCategorieAttributiESCode = new List<string>();

		}

		/// <summary>
		/// Grid of detail rows. OnInit attaches its edit, delete, position and detail-window
		/// callbacks, and the visibility methods build its HiddenColumns list.
		/// </summary>
		public GridControlDescriptor RigheDettagliMaster { get; protected set; }

		/// <summary>
		/// Browsed code columns for batch, serial and external serial. Each lookup is restricted to
		/// the article being moved.
		/// </summary>
		public CodeControlDescriptor RigheDettagliMaster_Lotto { get; protected set; }
		public CodeControlDescriptor RigheDettagliMaster_Matricola { get; protected set; }
		public CodeControlDescriptor RigheDettagliMaster_MatricolaEsterna { get; protected set; }
		/// <summary>
		/// Auto-complete counterparts of the batch, serial and external serial columns.
		/// ImpostaVisibilitaLottiMatricole shows these instead of the browsed columns on loading
		/// movements that are not customer returns.
		/// </summary>
		public AutoCompleteControlDescriptor RigheDettagliMaster_LottoAuto { get; protected set; }
		public AutoCompleteControlDescriptor RigheDettagliMaster_MatricolaAuto { get; protected set; }
		public AutoCompleteControlDescriptor RigheDettagliMaster_MatricolaEsternaAuto { get; protected set; }
		/// <summary>
		/// Variant columns one to five. Columns past ParametriDettagli.NumeroVarianti are hidden in
		/// ImpostaVisibilitaColonne.
		/// </summary>
		public CodeControlDescriptor RigheDettagliMaster_Variante1 { get; protected set; }
		public CodeControlDescriptor RigheDettagliMaster_Variante2 { get; protected set; }
		public CodeControlDescriptor RigheDettagliMaster_Variante3 { get; protected set; }
		public CodeControlDescriptor RigheDettagliMaster_Variante4 { get; protected set; }
		public CodeControlDescriptor RigheDettagliMaster_Variante5 { get; protected set; }
		/// <summary>
		/// Location coordinate columns. How many stay visible depends on the coordinate count of
		/// the deposit that ImpostaVisibilitaColonne picks.
		/// </summary>
		public CodeControlDescriptor RigheDettagliMaster_CoordinataX { get; protected set; }
		public CodeControlDescriptor RigheDettagliMaster_CoordinataY { get; protected set; }
		public CodeControlDescriptor RigheDettagliMaster_CoordinataZ { get; protected set; }
		public CodeControlDescriptor RigheDettagliMaster_CoordinataW { get; protected set; }
		

		/// <summary>
		/// Opens the substitution picker. Its BeforeOpen handler decides whether the current row
		/// may replace a row of the source document.
		/// </summary>
		public ModalControlDescriptor RigheDettagliMaster_Sostituzione { get; protected set; }

		/// <summary>
		/// Detail quantity column. ImpostaEditingColonne limits it to the range 0..1 when the
		/// article is serial-managed, so a serial row holds at most one unit.
		/// </summary>
		public NumericControlDescriptor RigheDettagliMaster_QuantitaDettaglio { get; protected set; }

		/// <summary>
		/// Attribute code columns backed by the ValoriAttributi view. The n-th column is filtered
		/// by the n-th entry of mCodiciCategorieAttributiESCode.
		/// </summary>
		public CodeControlDescriptor RigheDettagliMaster_AttributoCodeText1 { get; protected set; }
		public CodeControlDescriptor RigheDettagliMaster_AttributoCodeText2 { get; protected set; }
		public CodeControlDescriptor RigheDettagliMaster_AttributoCodeText3 { get; protected set; }
		public CodeControlDescriptor RigheDettagliMaster_AttributoCodeText4 { get; protected set; }
		public CodeControlDescriptor RigheDettagliMaster_AttributoCodeText5 { get; protected set; }
		public CodeControlDescriptor RigheDettagliMaster_AttributoCodeText6 { get; protected set; }
		public CodeControlDescriptor RigheDettagliMaster_AttributoCodeText7 { get; protected set; }
		public CodeControlDescriptor RigheDettagliMaster_AttributoCodeText8 { get; protected set; }
		public CodeControlDescriptor RigheDettagliMaster_AttributoCodeText9 { get; protected set; }
		public CodeControlDescriptor RigheDettagliMaster_AttributoCodeText10 { get; protected set; }
		/// <summary>
		/// Non-invoiced quantity column. It is editable only with
		/// AbilitaEditingQuantitaNonFatturata and visible only with
		/// AbilitaGestioneQuantitaNonFatturata.
		/// </summary>
		public NumericControlDescriptor RigheDettagliMaster_QtaNonFatturata { get; protected set; }
		/// <summary>
		/// Attribute columns whose lookup view comes from the attribute family. OnDataLoaded gives
		/// the k-th attribute with a non-blank ViewName to the k-th of these columns.
		/// </summary>
		public CodeControlDescriptor RigheDettagliMaster_AttributoPersViewText1 { get; protected set; }
		public CodeControlDescriptor RigheDettagliMaster_AttributoPersViewText2 { get; protected set; }
		public CodeControlDescriptor RigheDettagliMaster_AttributoPersViewText3 { get; protected set; }
		public CodeControlDescriptor RigheDettagliMaster_AttributoPersViewText4 { get; protected set; }
		public CodeControlDescriptor RigheDettagliMaster_AttributoPersViewText5 { get; protected set; }
		public CodeControlDescriptor RigheDettagliMaster_AttributoPersViewText6 { get; protected set; }
		public CodeControlDescriptor RigheDettagliMaster_AttributoPersViewText7 { get; protected set; }
		public CodeControlDescriptor RigheDettagliMaster_AttributoPersViewText8 { get; protected set; }
		public CodeControlDescriptor RigheDettagliMaster_AttributoPersViewText9 { get; protected set; }
		public CodeControlDescriptor RigheDettagliMaster_AttributoPersViewText10 { get; protected set; }
		/// <summary>
		/// Free-text, boolean, numeric and date attribute columns. BeforeDataEdit refuses edits to
		/// them until the managing batch or serial code is present, and SetAttributiDettaglio
		/// either fills them from master data or clears them.
		/// </summary>
		public TextControlDescriptor RigheDettagliMaster_AttributoText1 { get; protected set; }
		public TextControlDescriptor RigheDettagliMaster_AttributoText2 { get; protected set; }
		public TextControlDescriptor RigheDettagliMaster_AttributoText3 { get; protected set; }
		public TextControlDescriptor RigheDettagliMaster_AttributoText4 { get; protected set; }
		public TextControlDescriptor RigheDettagliMaster_AttributoText5 { get; protected set; }
		public TextControlDescriptor RigheDettagliMaster_AttributoText6 { get; protected set; }
		public TextControlDescriptor RigheDettagliMaster_AttributoText7 { get; protected set; }
		public TextControlDescriptor RigheDettagliMaster_AttributoText8 { get; protected set; }
		public TextControlDescriptor RigheDettagliMaster_AttributoText9 { get; protected set; }
		public TextControlDescriptor RigheDettagliMaster_AttributoText10 { get; protected set; }
		public ControlDescriptor RigheDettagliMaster_AttributoBool1 { get; protected set; }
		public ControlDescriptor RigheDettagliMaster_AttributoBool2 { get; protected set; }
		public ControlDescriptor RigheDettagliMaster_AttributoBool3 { get; protected set; }
		public ControlDescriptor RigheDettagliMaster_AttributoBool4 { get; protected set; }
		public ControlDescriptor RigheDettagliMaster_AttributoBool5 { get; protected set; }
		public ControlDescriptor RigheDettagliMaster_AttributoBool6 { get; protected set; }
		public ControlDescriptor RigheDettagliMaster_AttributoBool7 { get; protected set; }
		public ControlDescriptor RigheDettagliMaster_AttributoBool8 { get; protected set; }
		public ControlDescriptor RigheDettagliMaster_AttributoBool9 { get; protected set; }
		public ControlDescriptor RigheDettagliMaster_AttributoBool10 { get; protected set; }
		public NumericControlDescriptor RigheDettagliMaster_AttributoNum1 { get; protected set; }

		public NumericControlDescriptor RigheDettagliMaster_AttributoNum2 { get; protected set; }
		public NumericControlDescriptor RigheDettagliMaster_AttributoNum3 { get; protected set; }
		public NumericControlDescriptor RigheDettagliMaster_AttributoNum4 { get; protected set; }
		public NumericControlDescriptor RigheDettagliMaster_AttributoNum5 { get; protected set; }
		public DateControlDescriptor RigheDettagliMaster_AttributoDate1 { get; protected set; }
		public DateControlDescriptor RigheDettagliMaster_AttributoDate2 { get; protected set; }
		public DateControlDescriptor RigheDettagliMaster_AttributoDate3 { get; protected set; }
		public DateControlDescriptor RigheDettagliMaster_AttributoDate4 { get; protected set; }
		public DateControlDescriptor RigheDettagliMaster_AttributoDate5 { get; protected set; }

		/// <summary>
		/// Runs before any data arrives. It creates the server command first and then attaches
		/// every descriptor setting. The filters are delegates, so they read Entity and its
		/// parameters when the user opens a lookup, not when they are wired here.
		/// </summary>
		public override void OnInit()
		{
			mServerCommand = this.CreateCommand<ModalCommand>();

			// Grid-level hooks. Edits are vetoed in BeforeDataEdit, and deletions trigger a new
			// residual-quantity pass.
			RigheDettagliMaster.BeforeDataEdit = RigheDettagli_BeforeDataEdit;
			RigheDettagliMaster.AfterDelete = RigheDettagliMaster_AfterDelete;

			// Each code column browses a named view. The five variant columns share one view and
			// differ only in the category filter each one adds.
			RigheDettagliMaster_Lotto.ViewName = "AnagraficaLotti";
			RigheDettagliMaster_Matricola.ViewName = "AnagraficaMatricole";
			RigheDettagliMaster_MatricolaEsterna.ViewName = "AnagraficaMatricoleEsterne";
			RigheDettagliMaster_Variante1.ViewName = "AnagraficaVarianti";
			RigheDettagliMaster_Variante2.ViewName = "AnagraficaVarianti";
			RigheDettagliMaster_Variante3.ViewName = "AnagraficaVarianti";
			RigheDettagliMaster_Variante4.ViewName = "AnagraficaVarianti";
			RigheDettagliMaster_Variante5.ViewName = "AnagraficaVarianti";

			// The four coordinate columns share one view and are told apart by the coordinate-type
			// filter attached below.
			RigheDettagliMaster_CoordinataX.ViewName = "Coordinate";
			RigheDettagliMaster_CoordinataY.ViewName = "Coordinate";
			RigheDettagliMaster_CoordinataZ.ViewName = "Coordinate";
			RigheDettagliMaster_CoordinataW.ViewName = "Coordinate";

			// The lot, serial and variant lookups all open with the same Key value. No
			// BrowserStart is set here for the external serial or coordinate lookups.
			RigheDettagliMaster_Lotto.BrowserStart = RigheDettagliMaster_Lotto_BrowserStart;
			RigheDettagliMaster_Matricola.BrowserStart = RigheDettagliMaster_Matricola_BrowserStart;
			RigheDettagliMaster_Variante1.BrowserStart = RigheDettagliMaster_Variante_BrowserStart;
			RigheDettagliMaster_Variante2.BrowserStart = RigheDettagliMaster_Variante_BrowserStart;
			RigheDettagliMaster_Variante3.BrowserStart = RigheDettagliMaster_Variante_BrowserStart;
			RigheDettagliMaster_Variante4.BrowserStart = RigheDettagliMaster_Variante_BrowserStart;
			RigheDettagliMaster_Variante5.BrowserStart = RigheDettagliMaster_Variante_BrowserStart;

			RigheDettagliMaster_Lotto.BrowserFilter = RigheDettagliMaster_Lotto_BrowserFilter;
			// The position-change hook sits among the filter assignments but acts on the whole
			// grid: it re-applies per-row editability each time the cursor moves.
			RigheDettagliMaster.CurrentPositionChanged = RigheDettagliMaster_CurrentPositionChanged;
			RigheDettagliMaster_Matricola.BrowserFilter = RigheDettagliMaster_Matricola_BrowserFilter;
			RigheDettagliMaster_MatricolaEsterna.BrowserFilter = RigheDettagliMaster_MatricolaEsterna_BrowserFilter;
			RigheDettagliMaster_Variante1.BrowserFilter = RigheDettagliMaster_Variante1_BrowserFilter;
			RigheDettagliMaster_Variante2.BrowserFilter = RigheDettagliMaster_Variante2_BrowserFilter;
			RigheDettagliMaster_Variante3.BrowserFilter = RigheDettagliMaster_Variante3_BrowserFilter;
			RigheDettagliMaster_Variante4.BrowserFilter = RigheDettagliMaster_Variante4_BrowserFilter;
			RigheDettagliMaster_Variante5.BrowserFilter = RigheDettagliMaster_Variante5_BrowserFilter;
			RigheDettagliMaster_CoordinataX.BrowserFilter = RigheDettagliMaster_CoordinataX_BrowserFilter;
			RigheDettagliMaster_CoordinataY.BrowserFilter = RigheDettagliMaster_CoordinataY_BrowserFilter;
			RigheDettagliMaster_CoordinataZ.BrowserFilter = RigheDettagliMaster_CoordinataZ_BrowserFilter;
			RigheDettagliMaster_CoordinataW.BrowserFilter = RigheDettagliMaster_CoordinataW_BrowserFilter;

			// Auto-complete queries for typed codes. Their filters add the article as a named
			// parameter.
			RigheDettagliMaster_LottoAuto.QueryName = "Lotti";
			RigheDettagliMaster_MatricolaAuto.QueryName = "Matricole";
			RigheDettagliMaster_LottoAuto.BrowserFilter = RigheDettagliMaster_LottoAuto_BrowserFilter;
			RigheDettagliMaster_MatricolaAuto.BrowserFilter = RigheDettagliMaster_MatricolaAuto_BrowserFilter;

			// The external-serial query also filters by supplier id. See
			// RigheDettagliMaster_MatricolaEsternaAuto_BrowserFilter.
			RigheDettagliMaster_MatricolaEsternaAuto.QueryName = "MatricoleEsterne";
			RigheDettagliMaster_MatricolaEsternaAuto.BrowserFilter = RigheDettagliMaster_MatricolaEsternaAuto_BrowserFilter;

			RigheDettagliMaster_Sostituzione.BeforeOpen = RigheDettagliMaster_Sostituzione_BeforeOpen;

			// Detail window opened from a grid row. OnDetailGetEntity builds its entity from the
			// row, and OnDetailClose copies the edited master data back.
			RigheDettagliMaster.DetailItemName = "DettagliMovimentazioneDatiAnagrafici";
			RigheDettagliMaster.OnDetailGetEntity = RigheDettagliMaster_OnDetailGetEntity;
			RigheDettagliMaster.OnDetailClose = RigheDettagliMaster_OnDetailClose;

			// All ten attribute code columns browse the same values view. Each is narrowed by its
			// own category through the handlers wired below.
			RigheDettagliMaster_AttributoCodeText1.ViewName = "ValoriAttributi";
			RigheDettagliMaster_AttributoCodeText2.ViewName = "ValoriAttributi";
			RigheDettagliMaster_AttributoCodeText3.ViewName = "ValoriAttributi";
			RigheDettagliMaster_AttributoCodeText4.ViewName = "ValoriAttributi";
			RigheDettagliMaster_AttributoCodeText5.ViewName = "ValoriAttributi";
			RigheDettagliMaster_AttributoCodeText6.ViewName = "ValoriAttributi";
			RigheDettagliMaster_AttributoCodeText7.ViewName = "ValoriAttributi";
			RigheDettagliMaster_AttributoCodeText8.ViewName = "ValoriAttributi";
			RigheDettagliMaster_AttributoCodeText9.ViewName = "ValoriAttributi";
			RigheDettagliMaster_AttributoCodeText10.ViewName = "ValoriAttributi";
			RigheDettagliMaster_AttributoCodeText1.BrowserFilter = RigheDettagliMaster_AttributoCodeText1_BrowserFilter;
			RigheDettagliMaster_AttributoCodeText2.BrowserFilter = RigheDettagliMaster_AttributoCodeText2_BrowserFilter;
			RigheDettagliMaster_AttributoCodeText3.BrowserFilter = RigheDettagliMaster_AttributoCodeText3_BrowserFilter;
			RigheDettagliMaster_AttributoCodeText4.BrowserFilter = RigheDettagliMaster_AttributoCodeText4_BrowserFilter;
			RigheDettagliMaster_AttributoCodeText5.BrowserFilter = RigheDettagliMaster_AttributoCodeText5_BrowserFilter;
			RigheDettagliMaster_AttributoCodeText6.BrowserFilter = RigheDettagliMaster_AttributoCodeText6_BrowserFilter;
			RigheDettagliMaster_AttributoCodeText7.BrowserFilter = RigheDettagliMaster_AttributoCodeText7_BrowserFilter;
			RigheDettagliMaster_AttributoCodeText8.BrowserFilter = RigheDettagliMaster_AttributoCodeText8_BrowserFilter;
			RigheDettagliMaster_AttributoCodeText9.BrowserFilter = RigheDettagliMaster_AttributoCodeText9_BrowserFilter;
			RigheDettagliMaster_AttributoCodeText10.BrowserFilter = RigheDettagliMaster_AttributoCodeText10_BrowserFilter;

			// Two custom client commands are sent without arguments, after every descriptor has
			// been configured.
			ClientCommand.CustomCommand("SetLabelVarianti", null);
			ClientCommand.CustomCommand("CreateAttributi", null);
		}

		/// <summary>
		/// Runs once the modal's data is present. The order matters: formats first, then hidden
		/// columns (ImpostaVisibilitaColonne clears HiddenColumns before adding), then read-only
		/// state. After that, rows may be seeded, display numbers assigned and attribute lookups
		/// configured.
		/// </summary>
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			// A row already imported into another document only produces this warning. Nothing is
			// locked here; BeforeDataEdit locks imported detail rows one by one. Fixed DC
			// documents skip the warning.
			if (Entity.ParametriDettagli.IsRigaDocumentoImportata && Entity.ParametriDettagli.TipoDocumento!=TipologiaDocumento.DocumentoFissoDC)
			{
				MessageList m = new MessageList();
				m.Add(new MessageItem("I dettagli non sono modificabili perché la riga è stata importata in un altro documento",-1,MessageType.Warning));
				ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), m);
			}

			ImpostaFormatoColonne();

			ImpostaVisibilitaColonne();


			ImpostaEditingColonne();

			// Seeding happens only on a loading movement that is not deposit-to-deposit.
			if (Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Positivo && !Entity.ParametriDettagli.Causale1_MovimentoDaDepositoADeposito)
			{
				// The seeding check runs only when no row belongs to the current document row yet;
				// FiltroDettaglioMovimentazione compares IdRiga.
				if (Entity.DettagliMovimentazione.Master.Where(a => FiltroDettaglioMovimentazione(a)).ToList().Count == 0)
				{
					// Seeding is needed when some managed code still needs input or server
					// assignment. That holds if lots or serials are manual, automatic without
					// automatic loading, or loaded automatically without a code generated before
					// saving.
					if ((Entity.ParametriDettagli.GestitoLotti && !Entity.ParametriDettagli.LottiAutomatici) || (Entity.ParametriDettagli.GestitoMatricole && Entity.ParametriDettagli.MatricoleAutomatiche == false) || (Entity.ParametriDettagli.GestitoLotti && Entity.ParametriDettagli.LottiAutomatici && !Entity.ParametriDettagli.LottiCaricoAutomatico) || (Entity.ParametriDettagli.GestitoMatricole && Entity.ParametriDettagli.MatricoleAutomatiche && !Entity.ParametriDettagli.MatricoleCaricoAutomatico) || (Entity.ParametriDettagli.GestitoLotti && Entity.ParametriDettagli.LottiCaricoAutomatico && !Entity.ParametriDettagli.GeneraCodiceLottoPreSalvataggio) || (Entity.ParametriDettagli.GestitoMatricole && Entity.ParametriDettagli.MatricoleCaricoAutomatico && !Entity.ParametriDettagli.GeneraCodiceMatricolaPreSalvataggio))
					{
						Entity.SetDettagliMovimentazione();
					}

				}

			}
			// Articles without detail management but with locations also get rows seeded on a
			// plain loading movement. Rows that already exist do not prevent this call.
			if (!Entity.ParametriDettagli.Causale1_MovimentoDaDepositoADeposito && !Entity.ParametriDettagli.GestitoDettagli && Entity.ParametriDettagli.GestisceUbicazioni && Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Positivo)
			{
				Entity.SetDettagliMovimentazione();
			}
			RigheDettagliMaster_Sostituzione.ModalValidation = false;
			RigheDettagliMaster_Sostituzione.ItemName = "DettagliMovimentazioneSelezioneSostituzione";
			// The external-serial auto field starts read-only when there is no counterpart
			// (IdAnagrafica 0) or external serials are off. CurrentPositionChanged may change this
			// later for each row.
			RigheDettagliMaster_MatricolaEsternaAuto.IsReadOnly = (Entity.ParametriDettagli.IdAnagrafica == 0 || Entity.ParametriDettagli.MatricolaEsterna == false);


            // Display numbers restart at 1 in grid order on every load, and rows with Anno 0 take
            // the entity's year. Example: three rows get display numbers 1, 2 and 3.
            int nrDett = 1;
			Entity.DettagliMovimentazione.Master.ToList().ForEach(a => { a.Anno = a.Anno == 0 ? Entity.Anno : a.Anno; a.NrDettaglioMovimentazioneInScaricoAVideo = nrDett++; });

			if (Entity.AbilitaGestioneAttributiDettagli && Entity.CodiciCategorieVarianti.FamigliaAttributi != null)
			{
				// Category codes of the tabled attributes are appended in family order. These are
				// the positions the AttributoCodeText filters read.
				foreach (Attributo a in Entity.CodiciCategorieVarianti.FamigliaAttributi.Attributi.Where(a => a.Tabellato == true))
				{
					mCodiciCategorieAttributiESCode.Add(a.CodiceCategoria);
				}

				// The counter moves only for attributes that have a view. If attributes 1 and 3 of
				// the family have views, they go to PersViewText1 and PersViewText2. From the
				// eleventh such attribute on, the default branch ignores them.
				Int32 i = 1;
				foreach (Attributo a in Entity.CodiciCategorieVarianti.FamigliaAttributi.Attributi.Where(a => !string.IsNullOrWhiteSpace(a.ViewName)))
				{
					switch (i++)
					{
						case 1:
							RigheDettagliMaster_AttributoPersViewText1.ViewName = a.ViewName;
							break;
						case 2:
							RigheDettagliMaster_AttributoPersViewText2.ViewName = a.ViewName;
							break;
						case 3:
							RigheDettagliMaster_AttributoPersViewText3.ViewName = a.ViewName;
							break;
						case 4:
							RigheDettagliMaster_AttributoPersViewText4.ViewName = a.ViewName;
							break;
						case 5:
							RigheDettagliMaster_AttributoPersViewText5.ViewName = a.ViewName;
							break;
						case 6:
							RigheDettagliMaster_AttributoPersViewText6.ViewName = a.ViewName;
							break;
						case 7:
							RigheDettagliMaster_AttributoPersViewText7.ViewName = a.ViewName;
							break;
						case 8:
							RigheDettagliMaster_AttributoPersViewText8.ViewName = a.ViewName;
							break;
						case 9:
							RigheDettagliMaster_AttributoPersViewText9.ViewName = a.ViewName;
							break;
						case 10:
							RigheDettagliMaster_AttributoPersViewText10.ViewName = a.ViewName;
							break;
						default:
							break;
					}
				}
			}
		}

		/// <summary>
		/// Vetoes a cell edit by setting CancelMessage. Imported rows are locked unless the modal
		/// comes from one of the three morphing flows. Rows that IsRigaSostituente flags are locked
		/// next. Otherwise the rule depends on the column being edited.
		/// </summary>
		protected virtual void RigheDettagli_BeforeDataEdit(BeforeDataEditArg arg)
		{
			RigaDettaglioMovimentazioneBase riga = arg.CurrentItem as RigaDettaglioMovimentazioneBase;

			if (riga.Importato && !Entity.ParametriDettagli.FromMorphing && !Entity.ParametriDettagli.FromMorphingGenerazioneOrdini && !Entity.ParametriDettagli.FromMorphingTerzistaProduzione)
				arg.CancelMessage = new TextItem("Impossibile modificare, il dettaglio {0} è stata importato.", -1, new string[] { riga.NrDettaglioMovimentazione.ToString() });
			else if (IsRigaSostituente(riga))
				arg.CancelMessage = new TextItem("Impossibile modificare, il dettaglio {0} è già stato sostituito nel documento di origine.", -1, new string[] { riga.NrDettaglioMovimentazione.ToString() });
			else
			{
				switch (arg.Property)
				{
					// An attribute cell needs its managing code first: with lots a blank Lotto
					// cancels, and with serials a blank Matricola cancels. When both are managed,
					// the serial message wins because it is assigned second.
					case "AttributoText1":
					case "AttributoDate1":
					case "AttributoBool1":
					case "AttributoText2":
					case "AttributoDate2":
					case "AttributoBool2":
					case "AttributoText3":
					case "AttributoDate3":
					case "AttributoBool3":
					case "AttributoText4":
					case "AttributoDate4":
					case "AttributoBool4":
					case "AttributoText5":
					case "AttributoDate5":
					case "AttributoBool5":
					case "AttributoText6":
					case "AttributoBool6":
					case "AttributoText7":
					case "AttributoBool7":
					case "AttributoText8":
					case "AttributoBool8":
					case "AttributoText9":
					case "AttributoBool9":
					case "AttributoText10":
					case "AttributoBool10":
					case "AttributoNum1":
					case "AttributoNum2":
					case "AttributoNum3":
					case "AttributoNum4":
					case "AttributoNum5":
						if (Entity.ParametriDettagli.GestitoLotti && string.IsNullOrWhiteSpace(riga.Lotto)) arg.CancelMessage = new TextItem("Impossibile specificare l'attributo senza aver inserito il codice lotto", -1);
						if (Entity.ParametriDettagli.GestitoMatricole && string.IsNullOrWhiteSpace(riga.Matricola)) arg.CancelMessage = new TextItem("Impossibile specificare l'attributo senza aver inserito il codice matricola", -1);
						break;
					// Lotto shares this case but records nothing; only a Matricola edit stores the
					// previous code in mOldValue.
					case "Lotto":
					case "Matricola":
						if (arg.Property == "Matricola")
							mOldValue = riga.Matricola;
						break;
					// The substitution number is never typed. It is only set through the
					// substitution modal.
					case "DettaglioSostituzione":
						arg.CancelMessage = new TextItem("Questo valore non è editabile manualmente, aprire la modale.", -1);
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Determina se la riga di dettaglio è già stata sostituita da un altro dettaglio, quindi il suo Enabled deve essere a false
		/// </summary>
		/// <param name="riga"></param>
		/// <returns></returns>
		private bool IsRigaSostituente(RigaDettaglioMovimentazioneBase riga)
		{
			// The result is true only when two conditions hold together. First, some master row
			// flagged RigaSostituita differs from riga in IdRiga, NrDettaglio or
			// NrDettaglioMovimentazione. Second, DettagliEvasione holds an entry with riga's three
			// keys whose linked document, row, detail and movement-detail fields are all positive.
			bool isRigaInDettagliMov = Entity.DettagliMovimentazione.Master.Any(a => a.RigaSostituita && (a.IdRiga != riga.IdRiga || a.NrDettaglio != riga.NrDettaglio || a.NrDettaglioMovimentazione != riga.NrDettaglioMovimentazione));
			bool isRigaInDettagliEvasione = Entity.DettagliEvasione.FirstOrDefault(a => a.IdRiga == riga.IdRiga && a.NrDettaglio == riga.NrDettaglio
																				   && a.NrDettaglioMovimentazione == riga.NrDettaglioMovimentazione
																				   && a.IdDocumentoCollegato > 0 && a.IdRigaDocumentoCollegato > 0 && a.NrDettaglioDocumentoCollegato > 0 && a.NrDettaglioMovimentazioneDocumentoCollegato > 0) != null;

			return isRigaInDettagliMov && isRigaInDettagliEvasione;
		}

		/// <summary>
		/// After a deletion, the residual quantities are walked again over the rows that remain.
		/// </summary>
		private void RigheDettagliMaster_AfterDelete(AfterDeleteArg arg)
		{
			ModificaQtaResidua();
		}

		/// <summary>
		/// Same Key value as the serial and variant handlers below.
		/// </summary>
		private void RigheDettagliMaster_Lotto_BrowserStart(BrowserStartArg arg)
		{
			arg.Key = 2;
		}

		private void RigheDettagliMaster_Matricola_BrowserStart(BrowserStartArg arg)
		{
			arg.Key = 2;
		}

		private void RigheDettagliMaster_Variante_BrowserStart(BrowserStartArg arg)
		{
			arg.Key = 2;
		}

		/// <summary>
		/// Lot, serial and external-serial browsers list only codes of the article being moved,
		/// matched on CodArt.
		/// </summary>
		protected void RigheDettagliMaster_Lotto_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("Articolo", "CodArt", null, DataType.String, Operator.Equal, Entity.ParametriDettagli.Articolo));
		}

		protected void RigheDettagliMaster_Matricola_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("Articolo", "CodArt", null, DataType.String, Operator.Equal, Entity.ParametriDettagli.Articolo));
		}

		protected void RigheDettagliMaster_MatricolaEsterna_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("Articolo", "CodArt", null, DataType.String, Operator.Equal, Entity.ParametriDettagli.Articolo));
		}

		private void RigheDettagliMaster_Variante1_BrowserFilter(BrowserFilterArg arg)
		{
			// With validity dates on, the forced pattern ORs the two date parameters and ANDs the
			// category. A variant qualifies if its end of validity is on or after the registration
			// date, or if it has no end. Example: with a registration on the 10th, a variant
			// ending on the 9th is dropped, while one ending on the 10th or with no end is kept.
			if (Entity.AbilitaGestioneDateValidita)
			{
				arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND CodiceCategoriaVariante";

				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", null, DataType.Date, Operator.GreatEqual, Entity.ParametriDettagli.DataRegistrazione));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", null, DataType.Date, Operator.Equal, null));
			}
			// The category comes from the first slot of CodiciCategorieVarianti. The four handlers
			// below are identical except for the slot they read.
			arg.Filters.Add(new DataParameter("CodiceCategoriaVariante", "CodCategoriaVariante", null, DataType.String, Operator.Equal, Entity.CodiciCategorieVarianti.CodiceCategoriaVariante1));
		}

		/// <summary>
		/// Same filter as variant one, using the second variant category.
		/// </summary>
		private void RigheDettagliMaster_Variante2_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.AbilitaGestioneDateValidita)
			{
				arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND CodiceCategoriaVariante";

				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", null, DataType.Date, Operator.GreatEqual, Entity.ParametriDettagli.DataRegistrazione));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", null, DataType.Date, Operator.Equal, null));
			}
			arg.Filters.Add(new DataParameter("CodiceCategoriaVariante", "CodCategoriaVariante", null, DataType.String, Operator.Equal, Entity.CodiciCategorieVarianti.CodiceCategoriaVariante2));
		}

		/// <summary>
		/// Same filter as variant one, using the third variant category.
		/// </summary>
		private void RigheDettagliMaster_Variante3_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.AbilitaGestioneDateValidita)
			{
				arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND CodiceCategoriaVariante";

				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", null, DataType.Date, Operator.GreatEqual, Entity.ParametriDettagli.DataRegistrazione));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", null, DataType.Date, Operator.Equal, null));
			}
			arg.Filters.Add(new DataParameter("CodiceCategoriaVariante", "CodCategoriaVariante", null, DataType.String, Operator.Equal, Entity.CodiciCategorieVarianti.CodiceCategoriaVariante3));
		}

		/// <summary>
		/// Same filter as variant one, using the fourth variant category.
		/// </summary>
		private void RigheDettagliMaster_Variante4_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.AbilitaGestioneDateValidita)
			{
				arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND CodiceCategoriaVariante";

				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", null, DataType.Date, Operator.GreatEqual, Entity.ParametriDettagli.DataRegistrazione));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", null, DataType.Date, Operator.Equal, null));
			}
			arg.Filters.Add(new DataParameter("CodiceCategoriaVariante", "CodCategoriaVariante", null, DataType.String, Operator.Equal, Entity.CodiciCategorieVarianti.CodiceCategoriaVariante4));
		}

		/// <summary>
		/// Same filter as variant one, using the fifth variant category.
		/// </summary>
		private void RigheDettagliMaster_Variante5_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.AbilitaGestioneDateValidita)
			{
				arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND CodiceCategoriaVariante";

				arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", null, DataType.Date, Operator.GreatEqual, Entity.ParametriDettagli.DataRegistrazione));
				arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", null, DataType.Date, Operator.Equal, null));
			}
			arg.Filters.Add(new DataParameter("CodiceCategoriaVariante", "CodCategoriaVariante", null, DataType.String, Operator.Equal, Entity.CodiciCategorieVarianti.CodiceCategoriaVariante5));
		}

		/// <summary>
		/// Coordinate browsers keep codes typed for their own axis plus codes typed for every axis
		/// (TipoCoordinata.Tutte), joined by the forced OR pattern. The handlers are virtual, so
		/// subclasses can change them.
		/// </summary>
		protected virtual void RigheDettagliMaster_CoordinataX_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.ForceWherePattern = "(TipoCoordinata OR TipoCoordinataTutte)";
			arg.Filters.Add(new DataParameter("TipoCoordinata", "TipoCoordinata", null, DataType.Int, Operator.Equal, TipoCoordinata.CoordinataX));
			arg.Filters.Add(new DataParameter("TipoCoordinataTutte", "TipoCoordinata", null, DataType.Int, Operator.Equal, TipoCoordinata.Tutte));
		}

		/// <summary>
		/// Y axis, with the same OR rule as X.
		/// </summary>
		protected virtual void RigheDettagliMaster_CoordinataY_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.ForceWherePattern = "(TipoCoordinata OR TipoCoordinataTutte)";
			arg.Filters.Add(new DataParameter("TipoCoordinata", "TipoCoordinata", null, DataType.Int, Operator.Equal, TipoCoordinata.CoordinataY));
			arg.Filters.Add(new DataParameter("TipoCoordinataTutte", "TipoCoordinata", null, DataType.Int, Operator.Equal, TipoCoordinata.Tutte));
		}

		/// <summary>
		/// Z axis, with the same OR rule as X.
		/// </summary>
		protected virtual void RigheDettagliMaster_CoordinataZ_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.ForceWherePattern = "(TipoCoordinata OR TipoCoordinataTutte)";
			arg.Filters.Add(new DataParameter("TipoCoordinata", "TipoCoordinata", null, DataType.Int, Operator.Equal, TipoCoordinata.CoordinataZ));
			arg.Filters.Add(new DataParameter("TipoCoordinataTutte", "TipoCoordinata", null, DataType.Int, Operator.Equal, TipoCoordinata.Tutte));
		}

		/// <summary>
		/// W axis, with the same OR rule as X.
		/// </summary>
		protected virtual void RigheDettagliMaster_CoordinataW_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.ForceWherePattern = "(TipoCoordinata OR TipoCoordinataTutte)";
			arg.Filters.Add(new DataParameter("TipoCoordinata", "TipoCoordinata", null, DataType.Int, Operator.Equal, TipoCoordinata.CoordinataW));
			arg.Filters.Add(new DataParameter("TipoCoordinataTutte", "TipoCoordinata", null, DataType.Int, Operator.Equal, TipoCoordinata.Tutte));
		}

		/// <summary>
		/// Auto-complete filters use the short DataParameter form, which gives only name, type and
		/// value.
		/// </summary>
		private void RigheDettagliMaster_LottoAuto_BrowserFilter(AutoCompleteBrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("Articolo", DataType.String, Entity.ParametriDettagli.Articolo));
		}

		private void RigheDettagliMaster_MatricolaAuto_BrowserFilter(AutoCompleteBrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("Articolo", DataType.String, Entity.ParametriDettagli.Articolo));
		}

		private void RigheDettagliMaster_MatricolaEsternaAuto_BrowserFilter(AutoCompleteBrowserFilterArg arg)
		{
			// External serials are matched on supplier (IdAnagrafica) and article. OnDataLoaded
			// keeps this field read-only while IdAnagrafica is 0.
			arg.Filters.Add(new DataParameter("IdFornitore", DataType.Int, Entity.ParametriDettagli.IdAnagrafica));
			arg.Filters.Add(new DataParameter("Articolo", DataType.String, Entity.ParametriDettagli.Articolo));
		}

		private void RigheDettagliMaster_AttributoCodeText1_BrowserFilter(BrowserFilterArg arg)
		{
			// The category filter is added only with attribute management on. The position read
			// must exist in mCodiciCategorieAttributiESCode, which holds one entry per tabled
			// attribute found in OnDataLoaded.
			if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[0] != null)
			{
				arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null, DataType.String, Operator.Equal, mCodiciCategorieAttributiESCode[0]));
			}
		}
		/// <summary>
		/// Same rule as the first attribute code, reading the second tabled category.
		/// </summary>
		private void RigheDettagliMaster_AttributoCodeText2_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[1] != null)
			{
				arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null, DataType.String, Operator.Equal, mCodiciCategorieAttributiESCode[1]));
			}
		}
		/// <summary>
		/// Third tabled category, same rule.
		/// </summary>
		private void RigheDettagliMaster_AttributoCodeText3_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[2] != null)
			{
				arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null, DataType.String, Operator.Equal, mCodiciCategorieAttributiESCode[2]));
			}
		}
		/// <summary>
		/// Fourth tabled category, same rule.
		/// </summary>
		private void RigheDettagliMaster_AttributoCodeText4_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[3] != null)
			{
				arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null, DataType.String, Operator.Equal, mCodiciCategorieAttributiESCode[3]));
			}
		}
		/// <summary>
		/// Fifth tabled category, same rule.
		/// </summary>
		private void RigheDettagliMaster_AttributoCodeText5_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[4] != null)
			{
				arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null, DataType.String, Operator.Equal, mCodiciCategorieAttributiESCode[4]));
			}
		}
		/// <summary>
		/// Sixth tabled category, same rule.
		/// </summary>
		private void RigheDettagliMaster_AttributoCodeText6_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[5] != null)
			{
				arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null, DataType.String, Operator.Equal, mCodiciCategorieAttributiESCode[5]));
			}
		}
		/// <summary>
		/// Seventh tabled category, same rule.
		/// </summary>
		private void RigheDettagliMaster_AttributoCodeText7_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[6] != null)
			{
				arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null, DataType.String, Operator.Equal, mCodiciCategorieAttributiESCode[6]));
			}
		}
		/// <summary>
		/// Eighth tabled category, same rule.
		/// </summary>
		private void RigheDettagliMaster_AttributoCodeText8_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[7] != null)
			{
				arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null, DataType.String, Operator.Equal, mCodiciCategorieAttributiESCode[7]));
			}
		}
		/// <summary>
		/// Ninth tabled category, same rule.
		/// </summary>
		private void RigheDettagliMaster_AttributoCodeText9_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[8] != null)
			{
				arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null, DataType.String, Operator.Equal, mCodiciCategorieAttributiESCode[8]));
			}
		}
		/// <summary>
		/// Tenth tabled category, same rule.
		/// </summary>
		private void RigheDettagliMaster_AttributoCodeText10_BrowserFilter(BrowserFilterArg arg)
		{
			if (Entity.AbilitaGestioneAttributiDettagli && mCodiciCategorieAttributiESCode[9] != null)
			{
				arg.Filters.Add(new DataParameter("CodCategoriaAttributo", "CodCategoriaAttributo", null, DataType.String, Operator.Equal, mCodiciCategorieAttributiESCode[9]));
			}
		}

		private void RigheDettagliMaster_Sostituzione_BeforeOpen(BeforeOpenArg arg)
		{
			// Rows of any other type fall through, and the picker opens with no input entity.
			if (arg.CurrentItem is RigaDettaglioMovimentazioneBase original)
			{
				// Only a newly added row may replace another. It also needs some master row that
				// already carries a document id, or a modal that comes from an import. Because &&
				// binds tighter than ||, a row that is not Added is refused whatever the other
				// flags say.
				if (original.State != EntityState.Added || Entity.DettagliMovimentazione.Master.Where(a => a.IdDocumento != 0).Count() == 0 && !Entity.ParametriDettagli.FromImportazione)
				{
					arg.CancelMessage = new TextItem("La riga corrente non può essere usata in sostituzione di un'altra", -1);
					return;
				}
				

				ParametriDettagli parametri = Entity.ParametriDettagli;

				// The server builds the substitution candidates from the current parameters. With
				// none, the picker never opens; otherwise the fetched entity becomes its input.
				DettagliMovimentazioneSelezioneSostituzioneModalEntity outputEntity = mServerCommand.GetEntity<DettagliMovimentazioneSelezioneSostituzioneModalEntity>("DettagliMovimentazioneSelezioneSostituzione", parametri);
				if (outputEntity.DettaglioSostituzione.Count == 0)
				{
					arg.CancelMessage = new TextItem("Non ci sono dettagli da sostituire nel documento di origine.", -1);
					return;
				}
				
				arg.InputEntity = outputEntity;
			}
		}

		/// <summary>
		/// Thin wrapper that forwards to the virtual method, so subclasses override the behaviour
		/// rather than the wired delegate.
		/// </summary>
		protected void RigheDettagliMaster_CurrentPositionChanged(CurrentPositionArg arg)
		{
			RigheDettagliMasterCurrentPositionChaged(arg);
		}

		/// <summary>
		/// Descriptor flags apply to a whole column, so they are recomputed for the row under the
		/// cursor. Precompiled or imported rows freeze the code columns and forbid delete. Other
		/// rows unlock them, and delete stays off only for import placeholder rows
		/// (DettaglioFittizioDaImportazione).
		/// </summary>
		protected virtual void RigheDettagliMasterCurrentPositionChaged(CurrentPositionArg arg)
		{
			RigaDettaglioMovimentazioneBase riga = arg.CurrentItem as RigaDettaglioMovimentazioneBase;
			switch (Entity.ParametriDettagli.Causale1_FlagQtaDisponibile)
			{
				// On unloading movements, both the morphing-from-DC or third-party branch and the
				// other branch lock variants and coordinates together with the codes.
				case Segno.Negativo:
					if ((Entity.ParametriDettagli.FromMorphing && Entity.ParametriDettagli.TipoDocumentoCollegato == TipologiaDocumento.DocumentoFissoDC) || Entity.ParametriDettagli.FromMorphingTerzistaProduzione)
					{
						if (riga.Precompilato || riga.Importato)
						{
							RigheDettagliMaster.AllowDelete = false;
							RigheDettagliMaster_Lotto.IsReadOnly = true;
							RigheDettagliMaster_Matricola.IsReadOnly = true;
							RigheDettagliMaster_MatricolaEsterna.IsReadOnly = true;
							RigheDettagliMaster_LottoAuto.IsReadOnly = true;
							RigheDettagliMaster_MatricolaAuto.IsReadOnly = true;
							RigheDettagliMaster_MatricolaEsternaAuto.IsReadOnly = true;

							RigheDettagliMaster_Variante1.IsReadOnly = true;
							RigheDettagliMaster_Variante2.IsReadOnly = true;
							RigheDettagliMaster_Variante3.IsReadOnly = true;
							RigheDettagliMaster_Variante4.IsReadOnly = true;
							RigheDettagliMaster_Variante5.IsReadOnly = true;
							RigheDettagliMaster_CoordinataX.IsReadOnly = true;
							RigheDettagliMaster_CoordinataY.IsReadOnly = true;
							RigheDettagliMaster_CoordinataZ.IsReadOnly = true;
							RigheDettagliMaster_CoordinataW.IsReadOnly = true;
						}
						else
						{
							if (riga.DettaglioFittizioDaImportazione)
								RigheDettagliMaster.AllowDelete = false;
							else RigheDettagliMaster.AllowDelete = true;

							RigheDettagliMaster_Lotto.IsReadOnly = false;
							RigheDettagliMaster_Matricola.IsReadOnly = false;
							RigheDettagliMaster_MatricolaEsterna.IsReadOnly = false;
							RigheDettagliMaster_LottoAuto.IsReadOnly = false;
							RigheDettagliMaster_MatricolaAuto.IsReadOnly = false;
							if (Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Positivo && Entity.ParametriDettagli.IdAnagrafica == 0)
								RigheDettagliMaster_MatricolaEsternaAuto.IsReadOnly = true;
							else
								RigheDettagliMaster_MatricolaEsternaAuto.IsReadOnly = false;
							RigheDettagliMaster_Variante1.IsReadOnly = false;
							RigheDettagliMaster_Variante2.IsReadOnly = false;
							RigheDettagliMaster_Variante3.IsReadOnly = false;
							RigheDettagliMaster_Variante4.IsReadOnly = false;
							RigheDettagliMaster_Variante5.IsReadOnly = false;
							RigheDettagliMaster_CoordinataX.IsReadOnly = false;
							RigheDettagliMaster_CoordinataY.IsReadOnly = false;
							RigheDettagliMaster_CoordinataZ.IsReadOnly = false;
							RigheDettagliMaster_CoordinataW.IsReadOnly = false;
						}
					}
					else
					{
						if (riga.Precompilato || riga.Importato)
						{
							RigheDettagliMaster.AllowDelete = false;
							RigheDettagliMaster_Lotto.IsReadOnly = true;
							RigheDettagliMaster_Matricola.IsReadOnly = true;
							RigheDettagliMaster_MatricolaEsterna.IsReadOnly = true;
							RigheDettagliMaster_LottoAuto.IsReadOnly = true;
							RigheDettagliMaster_MatricolaAuto.IsReadOnly = true;
							RigheDettagliMaster_MatricolaEsternaAuto.IsReadOnly = true;

							RigheDettagliMaster_Variante1.IsReadOnly = true;
							RigheDettagliMaster_Variante2.IsReadOnly = true;
							RigheDettagliMaster_Variante3.IsReadOnly = true;
							RigheDettagliMaster_Variante4.IsReadOnly = true;
							RigheDettagliMaster_Variante5.IsReadOnly = true;
							RigheDettagliMaster_CoordinataX.IsReadOnly = true;
							RigheDettagliMaster_CoordinataY.IsReadOnly = true;
							RigheDettagliMaster_CoordinataZ.IsReadOnly = true;
							RigheDettagliMaster_CoordinataW.IsReadOnly = true;
						}
						else
						{
							if (riga.DettaglioFittizioDaImportazione)
								RigheDettagliMaster.AllowDelete = false;
							else RigheDettagliMaster.AllowDelete = true;

							RigheDettagliMaster_Lotto.IsReadOnly = false;
							RigheDettagliMaster_Matricola.IsReadOnly = false;
							RigheDettagliMaster_MatricolaEsterna.IsReadOnly = false;
							RigheDettagliMaster_LottoAuto.IsReadOnly = false;
							RigheDettagliMaster_MatricolaAuto.IsReadOnly = false;
							if (Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Positivo && Entity.ParametriDettagli.IdAnagrafica == 0)
								RigheDettagliMaster_MatricolaEsternaAuto.IsReadOnly = true;
							else
								RigheDettagliMaster_MatricolaEsternaAuto.IsReadOnly = false;
							RigheDettagliMaster_Variante1.IsReadOnly = false;
							RigheDettagliMaster_Variante2.IsReadOnly = false;
							RigheDettagliMaster_Variante3.IsReadOnly = false;
							RigheDettagliMaster_Variante4.IsReadOnly = false;
							RigheDettagliMaster_Variante5.IsReadOnly = false;
							RigheDettagliMaster_CoordinataX.IsReadOnly = false;
							RigheDettagliMaster_CoordinataY.IsReadOnly = false;
							RigheDettagliMaster_CoordinataZ.IsReadOnly = false;
							RigheDettagliMaster_CoordinataW.IsReadOnly = false;
						}
					}
					
					break;
				// For every other sign, only the lot, serial and auto fields are toggled. Variants
				// and coordinates keep the state that ImpostaEditingColonne or an earlier row move
				// left them in.
				default:
					if (riga.Precompilato || riga.Importato)
					{
						RigheDettagliMaster.AllowDelete = false;
						RigheDettagliMaster_Lotto.IsReadOnly = true;
						RigheDettagliMaster_Matricola.IsReadOnly = true;

						// The external serial stays editable on a precompiled row and is frozen
						// only if the row is also imported.
						if (riga.Importato)
						{
							RigheDettagliMaster_MatricolaEsterna.IsReadOnly = true;
							RigheDettagliMaster_MatricolaEsternaAuto.IsReadOnly = true;
						}
						else
						{
							RigheDettagliMaster_MatricolaEsterna.IsReadOnly = false;
							RigheDettagliMaster_MatricolaEsternaAuto.IsReadOnly = false;
						}

						RigheDettagliMaster_LottoAuto.IsReadOnly = true;
						RigheDettagliMaster_MatricolaAuto.IsReadOnly = true;
					}
					else
					{
						// On hand-entered rows, delete is refused only for placeholders created by
						// an import.
						if (riga.DettaglioFittizioDaImportazione)
							RigheDettagliMaster.AllowDelete = false;
						else RigheDettagliMaster.AllowDelete = true;

						RigheDettagliMaster_Lotto.IsReadOnly = false;
						RigheDettagliMaster_Matricola.IsReadOnly = false;
						RigheDettagliMaster_MatricolaEsterna.IsReadOnly = false;
						RigheDettagliMaster_LottoAuto.IsReadOnly = false;
						RigheDettagliMaster_MatricolaAuto.IsReadOnly = false;
						if (Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Positivo && Entity.ParametriDettagli.IdAnagrafica == 0)
							RigheDettagliMaster_MatricolaEsternaAuto.IsReadOnly = true;
						else
							RigheDettagliMaster_MatricolaEsternaAuto.IsReadOnly = false;
					}
					break;
			}
		}

		# region ListControlDetail
		/// <summary>
		/// Refuses the detail window when the article has neither lots nor serials. Otherwise it
		/// passes the article, counterpart, load direction and the row itself to the server, which
		/// returns the entity the window shows.
		/// </summary>
		private void RigheDettagliMaster_OnDetailGetEntity(OpenDetailArg arg)
		{
			RigaDettaglioMovimentazioneBase riga = arg.CurrentItem as RigaDettaglioMovimentazioneBase;

			arg.CancelMessage = GetMessaggioAbilitazioneDatiAnagrafici(); //prima di tutto controllo che abbia impostato la struttura in modo corretto

			if (arg.CancelMessage == null)
			{
				ParametriDettagliDatiAnagrafici parametri = new ParametriDettagliDatiAnagrafici();
				parametri.Articolo = Entity.ParametriDettagli.Articolo;
				parametri.IdAnagrafica = Entity.ParametriDettagli.IdAnagrafica;
				parametri.IsCarico = Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Positivo;
				parametri.MovimentoDaDepADep = Entity.ParametriDettagli.Causale1_MovimentoDaDepositoADeposito;

				// Load date: the row's own date when set. Otherwise, on loading movements, the
				// document date, or the registration date when the document date is null. On
				// unloading movements it stays unset.
				if (!DBHelper.IsNullDate(riga.DataCarico))
				{
					parametri.DataCarico = riga.DataCarico;
				}
				else if (Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Positivo)
				{
					if (!DBHelper.IsNullDate(Entity.ParametriDettagli.DataDocumento))
					{
						parametri.DataCarico = Entity.ParametriDettagli.DataDocumento;
					}
					else
					{
						parametri.DataCarico = Entity.ParametriDettagli.DataRegistrazione;
					}
				}

				// Lots take priority when both are managed: IdDettaglio becomes IdLotto and
				// TipoDettaglio becomes Lotti.
				if (Entity.ParametriDettagli.GestitoLotti)
				{
					parametri.IdDettaglio = riga.IdLotto;
					parametri.TipoDettaglio = TipoDettaglio.Lotti;
				}
				else
				{
					parametri.IdDettaglio = riga.IdMatricola;
					parametri.TipoDettaglio = TipoDettaglio.Matricole;
				}

				parametri.RigaDettaglio = riga;

				var outputEntity = mServerCommand.GetEntity<DettagliMovimentazioneDatiAnagraficiEntity>("DettagliMovimentazioneDatiAnagrafici", parametri);
				arg.InputEntity = outputEntity;
			}
		}

		/// <summary>
		/// Copies the window's master data onto the current grid row. A null result, or one of
		/// another type, leaves the row unchanged.
		/// </summary>
		private void RigheDettagliMaster_OnDetailClose(Object result)
		{
			RigaDettaglioMovimentazioneBase riga = RigheDettagliMaster.CurrentItem as RigaDettaglioMovimentazioneBase;
			DettagliMovimentazioneDatiAnagraficiEntity datiAnagraficiOutput = result as DettagliMovimentazioneDatiAnagraficiEntity;

			if (datiAnagraficiOutput != null)
			{
				riga.DescrizioneLottoMatricola = datiAnagraficiOutput.Descrizione;
				riga.IdFornitoreLottoMatricola = datiAnagraficiOutput.IdFornitore;
				riga.DataProduzione = datiAnagraficiOutput.DataProduzione;
				riga.DataScadenza = datiAnagraficiOutput.DataScadenza;
				riga.DataCarico = datiAnagraficiOutput.DataCarico;
				riga.StatoQualita = datiAnagraficiOutput.StatoQualita;
			}
		}

		#endregion ListControlDetail

		protected override void OnAction(string action)
		{
			// The base action runs first, and then the current grid row is read, which may be
			// null.
			base.OnAction(action);
			RigaDettaglioMovimentazioneBase riga = RigheDettagliMaster.CurrentItem as RigaDettaglioMovimentazioneBase;
			switch (action)
			{
				case "Ok":
					// In read-only mode Result keeps its previous value. Otherwise it receives
					// cloned rows from GetDettagliResult.
					if (!Entity.ParametriDettagli.IsReadOnly)
					{
						Entity.Result = GetDettagliResult();

						// Morphing flows also send the whole entity to the
						// AggiornaTemporaneaDettagliMovimentazione server action after Result is
						// set.
						if (Entity.ParametriDettagli.FromMorphing)
							mServerCommand.ExecuteAction("AggiornaTemporaneaDettagliMovimentazione", Entity);
					}
					break;
				// Assigns a code to the current row and hands the row to the entity, the same pair
				// of steps OnDataSlaveChanged runs for new rows.
				case "CMAssegnaCodice":
					AssegnaCodice(riga);
					Entity.SetRigaDettaglio(riga);
					break;
				// Both actions open an availability modal; the second passes true to force the
				// multi-unload path.
				case "CMDisponibilitaDettaglio":
					VisualizzaDisponibileDettagli(riga, false);
					break;
				case "CMApriScaricoMultiplo":
					VisualizzaDisponibileDettagli(riga, true);
					break;
				// Fills the current row's quantity from its stock; see ScaricaDettaglio.
				case "CMScaricaDettaglio":
					ScaricaDettaglio(riga);
					break;
				default:
					break;
			}
		}

		protected override bool OnAllowAction(string action)
		{
			// The base result is not used; the switch below decides alone, and any action it does
			// not name is allowed.
			base.OnAllowAction(action);
			RigaDettaglioMovimentazioneBase riga = RigheDettagliMaster.CurrentItem as RigaDettaglioMovimentazioneBase;
			switch (action)
			{
				case "CMAssegnaCodice":
					// Code assignment is offered when generation is on and the row lacks its code.
					// That means a lot on movements that are not value-only, or a serial on any
					// movement. Example: serial-managed, value-only movement, blank Matricola: the
					// action is allowed.
					return riga != null && (!Entity.ParametriDettagli.Causale1_MovimentoAValore && Entity.AbilitaGenerazioneCodice && Entity.ParametriDettagli.GestitoLotti && string.IsNullOrWhiteSpace(riga.Lotto)
						|| Entity.AbilitaGenerazioneCodice && Entity.ParametriDettagli.GestitoMatricole && string.IsNullOrWhiteSpace(riga.Matricola));
				case "CMDisponibilitaDettaglio":
					if (riga != null)
					{
						// Availability is offered in two cases only. Either a linked document
						// exists and the row was entered by hand, or no linked document exists and
						// the row was precompiled or imported.
						if ((Entity.ParametriDettagli.TipoDocumentoCollegato != TipologiaDocumento.Nessuno && !riga.Precompilato && !riga.Importato)
							|| (Entity.ParametriDettagli.TipoDocumentoCollegato == TipologiaDocumento.Nessuno && (riga.Precompilato || riga.Importato)))
						{
							return true;
						}
						else
						{
							return false;
						}
					}
					return false;
				case "CMApriScaricoMultiplo":
					// Multi-unload is offered only with a linked document and a hand-entered row.
					if (riga != null && Entity.ParametriDettagli.TipoDocumentoCollegato != TipologiaDocumento.Nessuno && riga.Precompilato == false && riga.Importato == false)
						return true;
					return false;
				default:
					return true;
			}
		}

		/// <summary>
		/// Reacts to a cell change in the master grid and ignores other slaves. Each column case
		/// updates the row first. Then every change refreshes the conversion factor, and either
		/// completes a new hand-entered row or makes sure an existing one has a movement number.
		/// </summary>
		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);
			RigaDettaglioMovimentazioneBase riga = e.CurrentItem as RigaDettaglioMovimentazioneBase;
			if (e.DataSlave == "DettagliMovimentazione.Master")
			{
				switch (e.Property)
				{
					case "QtaDettaglio":
						// A negative QtaNetta rejects the edit: the old quantity is restored and a
						// warning is shown. The base quantity is rederived either way. Example:
						// quantity 2.5 with factor 12 gives base 30 before ArrotondaQuantita
						// rounds it.
						if (riga.QtaNetta < 0)
						{
							riga.QtaDettaglio = (decimal)e.OldValue;
							MessageList m = new MessageList();
							m.Add(new MessageItem("La Quantità non può essere minore della Quantità Non Fatturata", -1, MessageType.Warning));
							ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), m);
						}
						riga.QtaDettaglioBase = ProdottiBase.ArrotondaQuantita(riga.QtaDettaglio * riga.FattoreConversione);
						// Residual quantities of all rows follow the new split.
						ModificaQtaResidua();
						break;

					case "QtaNonFatturata":
						// Two independent checks: the non-invoiced quantity may not push QtaNetta
						// below 0, and it may not be below 0 itself. Each failure restores the old
						// value with its own warning.
						if (riga.QtaNetta < 0)
						{
							riga.QtaNonFatturata = (decimal)e.OldValue;
							MessageList m = new MessageList();
							m.Add(new MessageItem("La Quantità Non Fatturata non può essere maggiore della Quantità", -1, MessageType.Warning));
							ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), m);
						}

						if (riga.QtaNonFatturata < 0)
						{
							riga.QtaNonFatturata = (decimal)e.OldValue;
							MessageList m = new MessageList();
							m.Add(new MessageItem("La Quantità Non Fatturata non può essere negativa", -1, MessageType.Warning));
							ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), m);
						}
						break;

					// Typed codes are resolved by text through SetDatiAnagraficiDettaglio with
					// usaIdDettaglio false. Only the external serial also searches by supplier. On
					// unloading movements the helper does nothing.
					case "LottoAuto":
						OnDataSlaveChanged_LottoMatricolaAuto(riga, false);
						break;

					case "MatricolaAuto":
						OnDataSlaveChanged_LottoMatricolaAuto(riga, false);
						break;

					case "MatricolaEsternaAuto":
						OnDataSlaveChanged_LottoMatricolaAuto(riga, true);
						break;

					case "IdLotto":
					case "Lotto":
						// A last browser pick fills the id, code and master data. Without one, the
						// lot id and code are cleared. Availability, the load-date default and the
						// quantity split then follow in that order, because the split reads
						// QtaGiacenza.
						if (RigheDettagliMaster_Lotto.LastBrowserResult != null)
						{
							SetDatiAnagraficiDettaglio(riga, true, false);
						}
						else
						{
							riga.IdLotto = 0;
							riga.Lotto = String.Empty;
						}
						CalcolaDisponibileDettaglio(riga);
						if (Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Positivo && DBHelper.IsNullDate(riga.DataCarico))
						{
							if (!DBHelper.IsNullDate(Entity.ParametriDettagli.DataDocumento))
							{
								riga.DataCarico = Entity.ParametriDettagli.DataDocumento;
							}
							else
							{
								riga.DataCarico = Entity.ParametriDettagli.DataRegistrazione;
							}
						}

						// assegno la quanta a seconda di quella giacenza
						AssegnaQtaDettaglioResidua(riga);
						break;

					case "Matricola":
					case "IdMatricola":
					case "MatricolaEsterna":
						// A last result from either serial browser is enough;
						// SetDatiAnagraficiDettaglio then decides which one supplies the id.
						// Unlike the lot case, no quantity split follows here.
						if (RigheDettagliMaster_Matricola.LastBrowserResult != null || RigheDettagliMaster_MatricolaEsterna.LastBrowserResult != null)
						{
							SetDatiAnagraficiDettaglio(riga, true, false);
						}
						else
						{
							riga.IdMatricola = 0;
							riga.Matricola = String.Empty;
						}
						CalcolaDisponibileDettaglio(riga);
						if (Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Positivo && DBHelper.IsNullDate(riga.DataCarico))
						{
							if (!DBHelper.IsNullDate(Entity.ParametriDettagli.DataDocumento))
							{
								riga.DataCarico = Entity.ParametriDettagli.DataDocumento;
							}
							else
							{
								riga.DataCarico = Entity.ParametriDettagli.DataRegistrazione;
							}
						}
						break;

					case "Variante1":
					case "IdVariante1":
						// The browser result carries the variant id in Value and the code in Edit;
						// without a result both are cleared. Availability and the split are
						// recalculated because the variant ids are part of the stock query.
						if (RigheDettagliMaster_Variante1.LastBrowserResult != null)
						{
							riga.IdVariante1 = (Int32)RigheDettagliMaster_Variante1.LastBrowserResult.Value;
							riga.Variante1 = (String)RigheDettagliMaster_Variante1.LastBrowserResult.Edit;
						}
						else
						{
							riga.IdVariante1 = 0;
							riga.Variante1 = String.Empty;
						}
						CalcolaDisponibileDettaglio(riga);
						AssegnaQtaDettaglioResidua(riga);
						break;

					case "Variante2":
					case "IdVariante2":
						// Same steps as variant one for the second slot.
						if (RigheDettagliMaster_Variante2.LastBrowserResult != null)
						{
							riga.IdVariante2 = (Int32)RigheDettagliMaster_Variante2.LastBrowserResult.Value;
							riga.Variante2 = (String)RigheDettagliMaster_Variante2.LastBrowserResult.Edit;
						}
						else
						{
							riga.IdVariante2 = 0;
							riga.Variante2 = String.Empty;
						}
						CalcolaDisponibileDettaglio(riga);
						AssegnaQtaDettaglioResidua(riga);
						break;

					case "Variante3":
					case "IdVariante3":
						// Same steps as variant one for the third slot.
						if (RigheDettagliMaster_Variante3.LastBrowserResult != null)
						{
							riga.IdVariante3 = (Int32)RigheDettagliMaster_Variante3.LastBrowserResult.Value;
							riga.Variante3 = (String)RigheDettagliMaster_Variante3.LastBrowserResult.Edit;
						}
						else
						{
							riga.IdVariante3 = 0;
							riga.Variante3 = String.Empty;
						}
						CalcolaDisponibileDettaglio(riga);
						AssegnaQtaDettaglioResidua(riga);
						break;

					case "Variante4":
					case "IdVariante4":
						// Same steps as variant one for the fourth slot.
						if (RigheDettagliMaster_Variante4.LastBrowserResult != null)
						{
							riga.IdVariante4 = (Int32)RigheDettagliMaster_Variante4.LastBrowserResult.Value;
							riga.Variante4 = (String)RigheDettagliMaster_Variante4.LastBrowserResult.Edit;
						}
						else
						{
							riga.IdVariante4 = 0;
							riga.Variante4 = String.Empty;
						}
						CalcolaDisponibileDettaglio(riga);
						AssegnaQtaDettaglioResidua(riga);
						break;

					case "Variante5":
					case "IdVariante5":
						// Same steps as variant one for the fifth slot.
						if (RigheDettagliMaster_Variante5.LastBrowserResult != null)
						{
							riga.IdVariante5 = (Int32)RigheDettagliMaster_Variante5.LastBrowserResult.Value;
							riga.Variante5 = (String)RigheDettagliMaster_Variante5.LastBrowserResult.Edit;
						}
						else
						{
							riga.IdVariante5 = 0;
							riga.Variante5 = String.Empty;
						}
						CalcolaDisponibileDettaglio(riga);
						AssegnaQtaDettaglioResidua(riga);
						break;

					case "IdCoordinataX":
					case "CoordinataX":
						// Coordinates follow the variant pattern: id from Value, code from Edit,
						// or both cleared, and then availability and split are recomputed.
						if (RigheDettagliMaster_CoordinataX.LastBrowserResult != null)
						{
							riga.IdCoordinataX = (Int32)RigheDettagliMaster_CoordinataX.LastBrowserResult.Value;
							riga.CoordinataX = (String)RigheDettagliMaster_CoordinataX.LastBrowserResult.Edit;
						}
						else
						{
							riga.IdCoordinataX = 0;
							riga.CoordinataX = String.Empty;
						}
						CalcolaDisponibileDettaglio(riga);
						AssegnaQtaDettaglioResidua(riga);
						break;

					case "IdCoordinataY":
					case "CoordinataY":
						// Y coordinate, same steps as X.
						if (RigheDettagliMaster_CoordinataY.LastBrowserResult != null)
						{
							riga.IdCoordinataY = (Int32)RigheDettagliMaster_CoordinataY.LastBrowserResult.Value;
							riga.CoordinataY = (String)RigheDettagliMaster_CoordinataY.LastBrowserResult.Edit;
						}
						else
						{
							riga.IdCoordinataY = 0;
							riga.CoordinataY = String.Empty;
						}
						CalcolaDisponibileDettaglio(riga);
						AssegnaQtaDettaglioResidua(riga);
						break;

					case "IdCoordinataZ":
					case "CoordinataZ":
						// Z coordinate, same steps as X.
						if (RigheDettagliMaster_CoordinataZ.LastBrowserResult != null)
						{
							riga.IdCoordinataZ = (Int32)RigheDettagliMaster_CoordinataZ.LastBrowserResult.Value;
							riga.CoordinataZ = (String)RigheDettagliMaster_CoordinataZ.LastBrowserResult.Edit;
						}
						else
						{
							riga.IdCoordinataZ = 0;
							riga.CoordinataZ = String.Empty;
						}
						CalcolaDisponibileDettaglio(riga);
						AssegnaQtaDettaglioResidua(riga);
						break;

					case "IdCoordinataW":
					case "CoordinataW":
						// W coordinate, same steps as X.
						if (RigheDettagliMaster_CoordinataW.LastBrowserResult != null)
						{
							riga.IdCoordinataW = (Int32)RigheDettagliMaster_CoordinataW.LastBrowserResult.Value;
							riga.CoordinataW = (String)RigheDettagliMaster_CoordinataW.LastBrowserResult.Edit;
						}
						else
						{
							riga.IdCoordinataW = 0;
							riga.CoordinataW = String.Empty;
						}
						CalcolaDisponibileDettaglio(riga);
						AssegnaQtaDettaglioResidua(riga);
						break;

					default:
						// Any other change clears the row's stock figures, except derived
						// quantities and the substitution number. Attribute cells such as
						// AttributoText1 keep them too; only a property named exactly Attributo,
						// or one not starting with that word, clears them.
						if (e.Property != "DettaglioSostituzione" && e.Property != "QtaNetta" && e.Property != "QtaNonFatturataBase" && e.Property != "QtaResidua" && e.Property != "QtaResiduaBase")
						{
							if (!e.Property.StartsWith("Attributo") || (e.Property.StartsWith("Attributo") && e.Property.Length <= "Attributo".Length))
							{
								riga.QtaGiacenzaBase = 0;
								riga.QtaGiacenza = 0;
								riga.QtaPresuntoDisponibileBase = 0;
								riga.QtaPresuntoDisponibile = 0;
								riga.QtaVendibileBase = 0;
								riga.QtaVendibile = 0;
							}
						}
						break;
				}

				// The factor is re-read from the parameters on every change, so later
				// base-quantity maths uses the current value.
				riga.FattoreConversione = Entity.ParametriDettagli.FattoreConversione;

				// A new row typed by hand gets a generated code when generation is enabled, then a
				// display number, and is then handed to the entity.
				if (riga.State == EntityState.Added && !riga.Precompilato && !riga.Importato)
				{
					if (Entity.AbilitaGenerazioneCodice)
					{
						AssegnaCodice(riga);
					}
					AggiornaNumeroRigaAVideo(riga);
					Entity.SetRigaDettaglio(riga);
				}
				else
				{
					// Other rows only need a movement number. Example: existing numbers 1 to 3
					// give a zero-numbered row 4.
					if (riga.NrDettaglioMovimentazione == 0)
					{
						riga.NrDettaglioMovimentazione = Entity.DettagliMovimentazione.Master.Max(a => a.NrDettaglioMovimentazione) + 1;
					}
				}
			}
		}

		private void AggiornaNumeroRigaAVideo(RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazione)
		{
			// Only unnumbered rows are touched. The next display number is the highest present
			// plus one, so display numbers only grow.
			if(rigaDettaglioMovimentazione.NrDettaglioMovimentazioneInScaricoAVideo == 0)
			{
				rigaDettaglioMovimentazione.NrDettaglioMovimentazioneInScaricoAVideo = Entity.DettagliMovimentazione.Master.Max(a => a.NrDettaglioMovimentazioneInScaricoAVideo) + 1;
			}
		}

		private void OnDataSlaveChanged_LottoMatricolaAuto(RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazione, Boolean usaIdFornitore)
		{
			// The typed-code lookup runs only on loading movements.
			if (Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Positivo)
			{
				SetDatiAnagraficiDettaglio(rigaDettaglioMovimentazione, false, usaIdFornitore);
			}
			// After the lookup, a load date that is still null falls back to the document date, or
			// the registration date, matching the default used in the code-column cases.
			if (Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Positivo && DBHelper.IsNullDate(rigaDettaglioMovimentazione.DataCarico))
			{
				if (!DBHelper.IsNullDate(Entity.ParametriDettagli.DataDocumento))
				{
					rigaDettaglioMovimentazione.DataCarico = Entity.ParametriDettagli.DataDocumento;
				}
				else
				{
					rigaDettaglioMovimentazione.DataCarico = Entity.ParametriDettagli.DataRegistrazione;
				}
			}
		}

		/// <summary>
		/// Fills the row's batch or serial master data. With usaIdDettaglio true the id comes from
		/// the browser result when there is one, otherwise the row's id is kept. With false the code typed in the Auto
		/// field is looked up by article, code and year.
		/// </summary>
		private void SetDatiAnagraficiDettaglio(RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazione, Boolean usaIdDettaglio, Boolean usaIdFornitore)
		{			
			// Year for text lookups: the document date's year when set, otherwise the registration
			// date's year.
			Int32 anno = !DBHelper.IsNullDate(Entity.ParametriDettagli.DataDocumento) ? Entity.ParametriDettagli.DataDocumento.Year : Entity.ParametriDettagli.DataRegistrazione.Year;
			if (Entity.ParametriDettagli.GestitoLotti)
			{
				AnagraficaLotto anagraficaLotto;
				// A browser pick overwrites the id and code. The lot is then reloaded by id, so
				// without a pick the row's existing IdLotto is looked up.
				if (usaIdDettaglio)
				{
					if (RigheDettagliMaster_Lotto.LastBrowserResult != null)
					{
						rigaDettaglioMovimentazione.IdLotto = (Int32)RigheDettagliMaster_Lotto.LastBrowserResult.Value;
						rigaDettaglioMovimentazione.Lotto = (String)RigheDettagliMaster_Lotto.LastBrowserResult.Edit;
					}
					anagraficaLotto = AlbeTorCommon.GetAnagraficaLotto(mServerCommand.AlbeTor, rigaDettaglioMovimentazione.IdLotto);
				}
				else
				{
					// Typed code lookup by article, code and year. Only a valid result sets the
					// id, and the typed text stays as entered.
					anagraficaLotto = AlbeTorCommon.GetAnagraficaLotto(mServerCommand.AlbeTor, Entity.ParametriDettagli.Articolo, rigaDettaglioMovimentazione.LottoAuto, anno);
					if (anagraficaLotto.IsValid)
					{
						rigaDettaglioMovimentazione.IdLotto = anagraficaLotto.IdLotto;
					}

				}
				// A valid lot copies load, production and expiry dates, description, supplier,
				// year, reference and quality state. An invalid lot zeroes the id but leaves the
				// code text.
				if (anagraficaLotto.IsValid)
				{
					rigaDettaglioMovimentazione.DataCarico = anagraficaLotto.DataCarico;
					rigaDettaglioMovimentazione.DataProduzione = anagraficaLotto.DataProduzione;
					rigaDettaglioMovimentazione.DataScadenza = anagraficaLotto.DataScadenza;
					rigaDettaglioMovimentazione.DescrizioneLottoMatricola = anagraficaLotto.Descrizione;
					rigaDettaglioMovimentazione.IdFornitoreLottoMatricola = anagraficaLotto.IdAnagrafica;
					rigaDettaglioMovimentazione.Anno = anagraficaLotto.Anno;
					rigaDettaglioMovimentazione.Riferimento = anagraficaLotto.Riferimento;
					rigaDettaglioMovimentazione.StatoQualita = anagraficaLotto.StatoQualita;
				}
				else
				{
					rigaDettaglioMovimentazione.IdLotto = 0;
				}
			}

			if (Entity.ParametriDettagli.GestitoMatricole)
			{
				AnagraficaMatricola anagraficaMatricola;
				if (usaIdDettaglio)
				{
					// The internal serial pick counts only when it matches the row's current id.
					// Otherwise the external serial pick, if any, is used, and the serial code is
					// reloaded from master data by that id.
					if (RigheDettagliMaster_Matricola.LastBrowserResult != null && (Int32)RigheDettagliMaster_Matricola.LastBrowserResult.Value == rigaDettaglioMovimentazione.IdMatricola)
					{
						rigaDettaglioMovimentazione.IdMatricola = rigaDettaglioMovimentazione.IdMatricola;
						rigaDettaglioMovimentazione.Matricola = (String)RigheDettagliMaster_Matricola.LastBrowserResult.Edit;
					}
					else if (RigheDettagliMaster_MatricolaEsterna.LastBrowserResult != null)
					{
						rigaDettaglioMovimentazione.IdMatricola = (Int32)RigheDettagliMaster_MatricolaEsterna.LastBrowserResult.Value;
						rigaDettaglioMovimentazione.Matricola = AlbeTorCommon.GetAnagraficaMatricola(mServerCommand.AlbeTor, rigaDettaglioMovimentazione.IdMatricola).Matricola;
					}
					// The serial is reloaded by the id the steps above settled on.
					anagraficaMatricola = AlbeTorCommon.GetAnagraficaMatricola(mServerCommand.AlbeTor, rigaDettaglioMovimentazione.IdMatricola);
				}
				else
				{
					// An internal typed serial is looked up by article, code and year. An external
					// one also uses the movement's counterpart as supplier.
					if (!usaIdFornitore)
						anagraficaMatricola = AlbeTorCommon.GetAnagraficaMatricola(mServerCommand.AlbeTor, Entity.ParametriDettagli.Articolo, rigaDettaglioMovimentazione.MatricolaAuto, anno);
					else
						anagraficaMatricola = AlbeTorCommon.GetAnagraficaMatricola(mServerCommand.AlbeTor, Entity.ParametriDettagli.Articolo, Entity.ParametriDettagli.IdAnagrafica, rigaDettaglioMovimentazione.MatricolaEsternaAuto, anno);

					if (anagraficaMatricola.IsValid)
					{
						rigaDettaglioMovimentazione.IdMatricola = anagraficaMatricola.IdMatricola;
						// Only the external lookup writes Matricola, because the typed text held
						// the external code and the row needs the internal one.
						if (usaIdFornitore)
							rigaDettaglioMovimentazione.Matricola = anagraficaMatricola.Matricola;
					}

				}
				if (anagraficaMatricola.IsValid)
				{
					rigaDettaglioMovimentazione.DataCarico = anagraficaMatricola.DataCarico;
					rigaDettaglioMovimentazione.DataProduzione = anagraficaMatricola.DataProduzione;
					rigaDettaglioMovimentazione.DataScadenza = anagraficaMatricola.DataScadenza;
					rigaDettaglioMovimentazione.DescrizioneLottoMatricola = anagraficaMatricola.Descrizione;
					rigaDettaglioMovimentazione.IdFornitoreLottoMatricola = anagraficaMatricola.IdAnagrafica;
					rigaDettaglioMovimentazione.Riferimento = anagraficaMatricola.Riferimento;
					rigaDettaglioMovimentazione.StatoQualita = anagraficaMatricola.StatoQualita;
					// The external serial goes into whichever of the two columns is visible: the
					// auto field when MatricolaEsterna is hidden, otherwise MatricolaEsterna.
					if (RigheDettagliMaster.HiddenColumns.Contains("MatricolaEsterna"))
						rigaDettaglioMovimentazione.MatricolaEsternaAuto = anagraficaMatricola.MatricolaEsterna;
					else
						rigaDettaglioMovimentazione.MatricolaEsterna = anagraficaMatricola.MatricolaEsterna;
					rigaDettaglioMovimentazione.Anno = anagraficaMatricola.Anno;
				}
				else
				{
					// An unknown serial keeps its code text but loses its id.
					rigaDettaglioMovimentazione.IdMatricola = 0;
				}
			}

			// Attributes are refreshed after every master-data fill, so the row's attribute cells
			// follow the new code.
			SetAttributiDettaglio(rigaDettaglioMovimentazione);
		}

		private void SetAttributiDettaglio(RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazione)
		{
			// The serial wins when both ids are positive, because its lookup runs second and
			// replaces the lot result. With no positive id, every attribute is reset to empty
			// text, 0, the null date or false.
			if (Entity.AbilitaGestioneAttributiDettagli)
			{
				AttributiDettaglioResult attributiDettaglioResult = null;
				if (rigaDettaglioMovimentazione.IdLotto > 0)
				{
					attributiDettaglioResult = AlbeTorCommon.GetAttributiDettaglioResult(mServerCommand.AlbeTor, rigaDettaglioMovimentazione.IdLotto, TipoDettaglio.Lotti);
				}
				if (rigaDettaglioMovimentazione.IdMatricola > 0)
				{
					attributiDettaglioResult = AlbeTorCommon.GetAttributiDettaglioResult(mServerCommand.AlbeTor, rigaDettaglioMovimentazione.IdMatricola, TipoDettaglio.Matricole);
				}

				if (attributiDettaglioResult != null)
				{
					// EntityMapper.Copy transfers the fetched attribute values onto the row.
					EntityMapper.Copy(attributiDettaglioResult, rigaDettaglioMovimentazione);
				}
				else
				{
					rigaDettaglioMovimentazione.AttributoText1 = "";
					rigaDettaglioMovimentazione.AttributoText2 = "";
					rigaDettaglioMovimentazione.AttributoText3 = "";
					rigaDettaglioMovimentazione.AttributoText4 = "";
					rigaDettaglioMovimentazione.AttributoText5 = "";
					rigaDettaglioMovimentazione.AttributoText6 = "";
					rigaDettaglioMovimentazione.AttributoText7 = "";
					rigaDettaglioMovimentazione.AttributoText8 = "";
					rigaDettaglioMovimentazione.AttributoText9 = "";
					rigaDettaglioMovimentazione.AttributoText10 = "";
					rigaDettaglioMovimentazione.AttributoNum1 = 0;
					rigaDettaglioMovimentazione.AttributoNum2 = 0;
					rigaDettaglioMovimentazione.AttributoNum3 = 0;
					rigaDettaglioMovimentazione.AttributoNum4 = 0;
					rigaDettaglioMovimentazione.AttributoNum5 = 0;
					rigaDettaglioMovimentazione.AttributoDate1 = DBHelper.NullDateValue;
					rigaDettaglioMovimentazione.AttributoDate2 = DBHelper.NullDateValue;
					rigaDettaglioMovimentazione.AttributoDate3 = DBHelper.NullDateValue;
					rigaDettaglioMovimentazione.AttributoDate4 = DBHelper.NullDateValue;
					rigaDettaglioMovimentazione.AttributoDate5 = DBHelper.NullDateValue;
					rigaDettaglioMovimentazione.AttributoBool1 = false;
					rigaDettaglioMovimentazione.AttributoBool2 = false;
					rigaDettaglioMovimentazione.AttributoBool3 = false;
					rigaDettaglioMovimentazione.AttributoBool4 = false;
					rigaDettaglioMovimentazione.AttributoBool5 = false;
					rigaDettaglioMovimentazione.AttributoBool6 = false;
					rigaDettaglioMovimentazione.AttributoBool7 = false;
					rigaDettaglioMovimentazione.AttributoBool8 = false;
					rigaDettaglioMovimentazione.AttributoBool9 = false;
					rigaDettaglioMovimentazione.AttributoBool10 = false;
				}
			}
		}

		/// <summary>
		/// Decides which rows belong to the current document row by comparing IdRiga. OnDataLoaded
		/// uses it to decide whether to seed rows, and subclasses may widen the match.
		/// </summary>
		protected virtual bool FiltroDettaglioMovimentazione(RigaDettaglioMovimentazioneBase a)
		{
			return a.IdRiga == Entity.ParametriDettagli.IdRiga;
		}

		protected virtual List<RigaDettaglioMovimentazioneBase> GetDettagliResult()
		{
			// PER LA SOSTITUZIONE: nelle consegne da OF devo ciclare solo quelle righe che hanno una quantità inserita,
			// vanno eliminate le righe che non hanno una QtaDettaglio
			if (Entity.ParametriDettagli.FromImportazione || (Entity.ParametriDettagli.TipoDocumento == TipologiaDocumento.DocumentoFissoDC && Entity.ParametriDettagli.TipoDocumentoCollegato == TipologiaDocumento.CommessaFissaDC))
			{
				// New unsaved rows that have neither a substitution number nor a document id are
				// marked as import placeholders here.
				foreach (RigaDettaglioMovimentazioneBase riga in Entity.DettagliMovimentazione.Master.Where(a=>a.DettaglioSostituzione == 0 && a.State == EntityState.Added && a.IdDocumento == 0))
				{
					riga.DettaglioFittizioDaImportazione = true;
				}
			}
			// per ogni riga sostituta imposto la quantità della riga originale a 0. 
			//Lo faccio solo ora, solo alla conferma. Così posso fare l'aggiornamento del prelievo anche nel caso abbia fatto Apri -> cambio dettaglio sostituito -> cambio lotto dettaglio sostituto -> Esc -> Apri quando i dati della riga sostituta e quella sostituita sono ancora diversi.
			foreach (RigaDettaglioMovimentazioneBase riga in Entity.DettagliMovimentazione.Master.Where(a => a.DettaglioSostituzione != 0))
			{
				// The replaced row is found by the movement number stored in
				// DettaglioSostituzione, and only if its quantity is already 0. A replaced row
				// that still has a quantity is not flagged.
				RigaDettaglioMovimentazioneBase original = Entity.DettagliMovimentazione.Master.FirstOrDefault(a => a.NrDettaglioMovimentazione == riga.DettaglioSostituzione && a.QtaDettaglio == 0);
				if (original != null)
				{
					original.RigaSostituita = true;
				}
			}

			List<RigaDettaglioMovimentazioneBase> dettagliResult = null;

			if (Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Negativo)
			{
				//Escludo quelli vuoti e vi aggiungo quelli che hanno dettaglio sostituzione
				dettagliResult = Entity.DettagliMovimentazione.Master.Where(a => a.QtaDettaglio != 0 || a.QtaDettaglioBase != 0 || a.RigaSostituita || a.NrDettaglioMovOriginale != 0).ToList();
			}
			else
			{
				// On loading movements every row is returned, empty ones included.
				dettagliResult = Entity.DettagliMovimentazione.Master.ToList();
			}

			// Links, movement numbers and base quantities are fixed on the live rows before
			// cloning, so the grid shows them too.
			AggiornaDettagliResult(dettagliResult);

			// The caller receives Clone() of each row, not the grid rows themselves.
			return dettagliResult.Select(a => a.Clone() as RigaDettaglioMovimentazioneBase).ToList();
		}

		protected virtual void AggiornaDettagliResult(List<RigaDettaglioMovimentazioneBase> dettagliResult)
		{
			// Stamps the linked document, row and type on each row and fills any missing movement
			// number. It then rederives the base quantity from the variable or fixed conversion
			// factor.
			dettagliResult.ForEach(a =>
			{
				a.IdDocumentoCollegato = Entity.ParametriDettagli.IdDocumentoCollegato;
				a.IdRigaDocumentoCollegata = Entity.ParametriDettagli.IdRigaDocumentoCollegata;
				a.TipoDocumentoCollegato = Entity.ParametriDettagli.TipoDocumentoCollegato;
				// Max is re-read for each row, and the rows are the grid's own, so zero-numbered
				// rows are numbered in sequence. Example: highest 3 gives two blank rows 4 and 5.
				a.NrDettaglioMovimentazione = a.NrDettaglioMovimentazione == 0 ? Entity.DettagliMovimentazione.Master.Max(b => b.NrDettaglioMovimentazione) + 1 : a.NrDettaglioMovimentazione;
				if (Entity.ParametriDettagli.FattoreConversioneVariabile)
				{
                    // Variable factor example: Quantita 5 and QuantitaBase 60 give factor 12, so a
                    // detail of 2 becomes 24. A Quantita of 0 gives factor 1.
                    decimal fattoreConversioneVariabile = Entity.ParametriDettagli.Quantita == 0 ? 1 :Entity.ParametriDettagli.QuantitaBase / Entity.ParametriDettagli.Quantita;
                    a.QtaDettaglioBase = ProdottiBase.ArrotondaQuantita(a.QtaDettaglio * fattoreConversioneVariabile);
				}
				else
				{
					a.QtaDettaglioBase = ProdottiBase.ArrotondaQuantita(a.QtaDettaglio * a.FattoreConversione);
				}
			});
		}

		protected virtual void ImpostaVisibilitaColonneDisponibile()
		{
			// On loading or value-only movements, all stock columns are hidden. On unloading
			// movements, each of the three stock pairs is hidden separately by its own display
			// flag.
			if (Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Positivo || Entity.ParametriDettagli.Causale1_MovimentoAValore)
			{
				RigheDettagliMaster.HiddenColumns.Add("QtaGiacenza");
				RigheDettagliMaster.HiddenColumns.Add("QtaGiacenzaBase");
				RigheDettagliMaster.HiddenColumns.Add("QtaPresuntoDisponibile");
				RigheDettagliMaster.HiddenColumns.Add("QtaPresuntoDisponibileBase");
				RigheDettagliMaster.HiddenColumns.Add("QtaVendibile");
				RigheDettagliMaster.HiddenColumns.Add("QtaVendibileBase");
			}
			else
			{
				if (Entity.ParametriDettagli.VisualizzaDisponibile == false)
				{
					RigheDettagliMaster.HiddenColumns.Add("QtaGiacenza");
					RigheDettagliMaster.HiddenColumns.Add("QtaGiacenzaBase");
				}

				if (Entity.ParametriDettagli.VisualizzaPresuntoDisponibile == false)
				{
					RigheDettagliMaster.HiddenColumns.Add("QtaPresuntoDisponibile");
					RigheDettagliMaster.HiddenColumns.Add("QtaPresuntoDisponibileBase");
				}

				if (Entity.ParametriDettagli.VisualizzaVendibile == false)
				{
					RigheDettagliMaster.HiddenColumns.Add("QtaVendibile");
					RigheDettagliMaster.HiddenColumns.Add("QtaVendibileBase");
				}
			}

		}

		/// <summary>
		/// Returns deposit 1's coordinate count. It is virtual so subclasses can change the count.
		/// </summary>
		protected virtual Int16 DeterminaCoordinateDeposito1()
		{
			return Entity.ParametriDettagli.Deposito1_NumeroCoordinate;
		}

		protected virtual void ImpostaEditingColonne()
		{
			// Read-only parameters lock the whole grid. Otherwise a plain unloading movement
			// starts with codes, variants and coordinates locked and delete off.
			// CurrentPositionChanged later recomputes these per row.
			if (Entity.ParametriDettagli.IsReadOnly)
			{
				RigheDettagliMaster.IsReadOnly = true;
			}
			else
			{
				if (!Entity.ParametriDettagli.Causale1_MovimentoDaDepositoADeposito && Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Negativo)
				{
					RigheDettagliMaster_Lotto.IsReadOnly = true;
					RigheDettagliMaster_Matricola.IsReadOnly = true;
					RigheDettagliMaster_MatricolaEsterna.IsReadOnly = true;
					RigheDettagliMaster_LottoAuto.IsReadOnly = true;
					RigheDettagliMaster_MatricolaAuto.IsReadOnly = true;
					RigheDettagliMaster_MatricolaEsternaAuto.IsReadOnly = true;
					RigheDettagliMaster_Variante1.IsReadOnly = true;
					RigheDettagliMaster_Variante2.IsReadOnly = true;
					RigheDettagliMaster_Variante3.IsReadOnly = true;
					RigheDettagliMaster_Variante4.IsReadOnly = true;
					RigheDettagliMaster_Variante5.IsReadOnly = true;
					RigheDettagliMaster_CoordinataX.IsReadOnly = true;
					RigheDettagliMaster_CoordinataY.IsReadOnly = true;
					RigheDettagliMaster_CoordinataZ.IsReadOnly = true;
					RigheDettagliMaster_CoordinataW.IsReadOnly = true;
					RigheDettagliMaster.AllowDelete = false;
				}
			}

			if (Entity.ParametriDettagli.GestitoMatricole)
			{
				// Serial rows carry one unit at most.
				RigheDettagliMaster_QuantitaDettaglio.MaxValue = 1;
				RigheDettagliMaster_QuantitaDettaglio.MinValue = 0;
			}

			// The non-invoiced column is editable only when the entity allows that quantity to be
			// edited.
			RigheDettagliMaster_QtaNonFatturata.IsReadOnly = !(Entity.AbilitaEditingQuantitaNonFatturata);

		}

		protected virtual void ImpostaVisibilitaColonne()
		{
			#region Visibilita Colonne

			// The list is rebuilt from scratch, so every later Add and Remove in this method and
			// its helpers depends on this clear running first.
			RigheDettagliMaster.HiddenColumns.Clear();

			// Read-only mode hides stock, substitution, row actions and non-invoiced stock.
			if (Entity.ParametriDettagli.IsReadOnly == true)
			{
				RigheDettagliMaster.HiddenColumns.Add("QtaGiacenza");
				RigheDettagliMaster.HiddenColumns.Add("QtaGiacenzaBase");
				RigheDettagliMaster.HiddenColumns.Add("QtaPresuntoDisponibile");
				RigheDettagliMaster.HiddenColumns.Add("QtaPresuntoDisponibileBase");
				RigheDettagliMaster.HiddenColumns.Add("QtaVendibile");
				RigheDettagliMaster.HiddenColumns.Add("QtaVendibileBase");
				RigheDettagliMaster.HiddenColumns.Add("DettaglioSostituzione");
				RigheDettagliMaster.HiddenColumns.Add("Action_CMDisponibilitaDettaglio");
				RigheDettagliMaster.HiddenColumns.Add("Action_CMScaricaDettaglio");
				RigheDettagliMaster.HiddenColumns.Add("QtaDisponibileNonFatturata");
				RigheDettagliMaster.HiddenColumns.Add("QtaDisponibileNonFatturataBase");
			}

			// The availability and unload row actions stay visible only on unloading or
			// deposit-to-deposit movements. Operator precedence makes FromRiordinoSottoScorta a
			// separate OR branch that hides them in any case.
			if (Entity.ParametriDettagli.Causale1_FlagQtaDisponibile != Segno.Negativo && this.Entity.ParametriDettagli.Causale1_MovimentoDaDepositoADeposito == false
				|| this.Entity.ParametriDettagli.FromRiordinoSottoScorta)
			{
				RigheDettagliMaster.HiddenColumns.Add("Action_CMDisponibilitaDettaglio");
				RigheDettagliMaster.HiddenColumns.Add("Action_CMScaricaDettaglio");
			}
			// With one unit of measure, base quantities repeat the unit quantities, so their
			// columns are hidden.
			if (Entity.ParametriDettagli.UnitaMisura == Entity.ParametriDettagli.UnitaMisuraBase)
			{
				RigheDettagliMaster.HiddenColumns.Add("QtaDettaglioBase");
				RigheDettagliMaster.HiddenColumns.Add("QtaGiacenzaBase");
				RigheDettagliMaster.HiddenColumns.Add("QtaPresuntoDisponibileBase");
				RigheDettagliMaster.HiddenColumns.Add("QtaVendibileBase");
			}

			RigheDettagliMaster.HiddenColumns.Add("FattoreConversione");

			// The substitution column is hidden for DDT documents without a link, for unlinked
			// documents outside either morphing flow, for DDT or FT documents from BSC or BSF, and
			// for MRP. Several conditions may add the same name.
			if (Entity.ParametriDettagli.TipoDocumento == TipologiaDocumento.DocumentoFissoDDT && Entity.ParametriDettagli.TipoDocumentoCollegato == TipologiaDocumento.Nessuno)
			{
				RigheDettagliMaster.HiddenColumns.Add("DettaglioSostituzione");
			}

			if (Entity.ParametriDettagli.TipoDocumentoCollegato == TipologiaDocumento.Nessuno && Entity.ParametriDettagli.FromMorphing == false)
			{
				RigheDettagliMaster.HiddenColumns.Add("DettaglioSostituzione");
			}

			if (Entity.ParametriDettagli.TipoDocumentoCollegato == TipologiaDocumento.Nessuno && Entity.ParametriDettagli.FromMorphingGenerazioneOrdini == false)
			{
				RigheDettagliMaster.HiddenColumns.Add("DettaglioSostituzione");
			}

			//SE DDT A DDT O FATT A FATT NON PRENDO IL DETTAGLIO
			if (Entity.ParametriDettagli.TipoDocumento == TipologiaDocumento.DocumentoFissoDDT || Entity.ParametriDettagli.TipoDocumento == TipologiaDocumento.DocumentoFissoFT)
			{
				// DDT or FT documents linked to BSC or BSF also forbid adding rows.
				if (Entity.ParametriDettagli.TipoDocumentoCollegato == TipologiaDocumento.DocumentoFissoBSC || Entity.ParametriDettagli.TipoDocumentoCollegato == TipologiaDocumento.DocumentoFissoBSF)
				{
					RigheDettagliMaster.HiddenColumns.Add("DettaglioSostituzione");
					RigheDettagliMaster.AllowAddNew = false;
				}
			}

			if (Entity.ParametriDettagli.FromMRP)
			{
				RigheDettagliMaster.HiddenColumns.Add("DettaglioSostituzione");
			}
			// Stock column visibility runs after the basic hiding, through a virtual hook.
			ImpostaVisibilitaColonneDisponibile();

			String nomeVariante = "";
			// Hides unused variant slots. Example: NumeroVarianti 3 hides Variante4 and Variante5,
			// while 5 hides none.
			for (Int32 nroVariante = Entity.ParametriDettagli.NumeroVarianti + 1; nroVariante <= 5; nroVariante++)
			{
				nomeVariante = "Variante" + nroVariante.ToString();
				RigheDettagliMaster.HiddenColumns.Add(nomeVariante);
			}

			Int16 nrCoordinateDepositoCarico = 0;
			// Coordinate count: 0 without locations. Deposit-to-deposit movements use deposit 1
			// when unloading and deposit 2 otherwise; other movements use deposit 1.
			if (Entity.ParametriDettagli.GestisceUbicazioni)
			{
				if (Entity.ParametriDettagli.Causale1_MovimentoDaDepositoADeposito)
				{
					if (Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Negativo)
						nrCoordinateDepositoCarico = Entity.ParametriDettagli.Deposito1_NumeroCoordinate;
					else
						nrCoordinateDepositoCarico = Entity.ParametriDettagli.Deposito2_NumeroCoordinate;
				}
				else
				{
					nrCoordinateDepositoCarico = Entity.ParametriDettagli.Deposito1_NumeroCoordinate;
				}
			}

			// The axes are hidden from W downward. Example: 2 coordinates hide W and Z, leaving X
			// and Y. Any count above 3 hides nothing.
			switch (nrCoordinateDepositoCarico)
			{
				case 3:
					RigheDettagliMaster.HiddenColumns.Add("CoordinataW");
					break;
				case 2:
					RigheDettagliMaster.HiddenColumns.Add("CoordinataW");
					RigheDettagliMaster.HiddenColumns.Add("CoordinataZ");
					break;
				case 1:
					RigheDettagliMaster.HiddenColumns.Add("CoordinataW");
					RigheDettagliMaster.HiddenColumns.Add("CoordinataZ");
					RigheDettagliMaster.HiddenColumns.Add("CoordinataY");
					break;
				case 0:
					RigheDettagliMaster.HiddenColumns.Add("CoordinataW");
					RigheDettagliMaster.HiddenColumns.Add("CoordinataZ");
					RigheDettagliMaster.HiddenColumns.Add("CoordinataY");
					RigheDettagliMaster.HiddenColumns.Add("CoordinataX");
					break;
				default:
					break;
			}

			ImpostaVisibilitaLottiMatricole();

			// Non-invoiced and net columns are hidden first and revealed only when that quantity
			// is managed. The non-invoiced stock columns need, in addition, an editable unloading
			// movement that is not value-only and has stock display on.
			RigheDettagliMaster.HiddenColumns.Add("QtaNonFatturata");
			RigheDettagliMaster.HiddenColumns.Add("QtaNonFatturataBase");
			RigheDettagliMaster.HiddenColumns.Add("QtaDisponibileNonFatturata");
			RigheDettagliMaster.HiddenColumns.Add("QtaDisponibileNonFatturataBase");
			RigheDettagliMaster.HiddenColumns.Add("QtaNetta");
			if (Entity.AbilitaGestioneQuantitaNonFatturata)
			{
				RigheDettagliMaster.HiddenColumns.Remove("QtaNonFatturata");
				RigheDettagliMaster.HiddenColumns.Remove("QtaNetta");
				if (Entity.ParametriDettagli.UnitaMisura != Entity.ParametriDettagli.UnitaMisuraBase)
				{
					RigheDettagliMaster.HiddenColumns.Remove("QtaNonFatturataBase");
				}

				if (Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Negativo && !Entity.ParametriDettagli.IsReadOnly && !Entity.ParametriDettagli.Causale1_MovimentoAValore && Entity.ParametriDettagli.VisualizzaDisponibile == true)
				{
					RigheDettagliMaster.HiddenColumns.Remove("QtaDisponibileNonFatturata");
					if (Entity.ParametriDettagli.UnitaMisura != Entity.ParametriDettagli.UnitaMisuraBase)
					{
						RigheDettagliMaster.HiddenColumns.Remove("QtaDisponibileNonFatturataBase");
					}
				}
			}
			#endregion

		}

		protected virtual void ImpostaVisibilitaLottiMatricole()
		{
			#region Visibilita Lotti Matricole
			// Every code column and Anno start hidden. Then exactly one batch column and up to two
			// serial columns are revealed.
			RigheDettagliMaster.HiddenColumns.Add("Lotto");
			RigheDettagliMaster.HiddenColumns.Add("LottoAuto");
			RigheDettagliMaster.HiddenColumns.Add("Matricola");
			RigheDettagliMaster.HiddenColumns.Add("MatricolaEsterna");
			RigheDettagliMaster.HiddenColumns.Add("MatricolaAuto");
			RigheDettagliMaster.HiddenColumns.Add("MatricolaEsternaAuto");
			RigheDettagliMaster.HiddenColumns.Add("Anno");
			if (Entity.ParametriDettagli.GestitoLotti)
			{
				if (Entity.ParametriDettagli.Causale1_MovimentoDaDepositoADeposito == false)
				{
					// On loading movements that are not customer returns, codes are typed (Auto
					// columns). On unloading, returns and deposit-to-deposit movements, codes are
					// browsed.
					if ((Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Positivo) && Entity.ParametriDettagli.Causale1_ResoCliente == false)
					{
						RigheDettagliMaster.HiddenColumns.Remove("LottoAuto");
					}
					else
					{
						RigheDettagliMaster.HiddenColumns.Remove("Lotto");
					}
				}
				else
				{
					RigheDettagliMaster.HiddenColumns.Remove("Lotto");
				}
			}
			if (Entity.ParametriDettagli.GestitoMatricole)
			{
				if (Entity.ParametriDettagli.Causale1_MovimentoDaDepositoADeposito == false)
				{
					if ((Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Positivo) && Entity.ParametriDettagli.Causale1_ResoCliente == false)
					{
						RigheDettagliMaster.HiddenColumns.Remove("MatricolaAuto");
						// The external serial column is shown only when external serials are
						// enabled for the article.
						if (Entity.ParametriDettagli.MatricolaEsterna)
							RigheDettagliMaster.HiddenColumns.Remove("MatricolaEsternaAuto");
					}
					else
					{
						RigheDettagliMaster.HiddenColumns.Remove("Matricola");
						if (Entity.ParametriDettagli.MatricolaEsterna)
							RigheDettagliMaster.HiddenColumns.Remove("MatricolaEsterna");
					}
				}
				else
				{
					RigheDettagliMaster.HiddenColumns.Remove("Matricola");
					if (Entity.ParametriDettagli.MatricolaEsterna)
						RigheDettagliMaster.HiddenColumns.Remove("MatricolaEsterna");
				}
			}

			// The year column appears only when numbering restarts each year.
			if (Entity.NumerazionePerAnno)
			{
				RigheDettagliMaster.HiddenColumns.Remove("Anno");
			}
			#endregion
		}

		private void ImpostaFormatoColonne()
		{
			// Every family except DDL formats QuantitaMagazzino with the user's quantity format.
			if (Entity.ParametriDettagli.TipoFamiglia != TipoFamigliaDocumento.DDL)
				FormatInfoList["QuantitaMagazzino"] = CurrentUserContext.Quantita(UserContext.Current);
		}

		#region AssegnazioneCodice

		/// <summary>
		/// Gives a blank row a code. Lots are checked first; without lot management the serial
		/// branch runs. An existing code is never replaced.
		/// </summary>
		private void AssegnaCodice(RigaDettaglioMovimentazioneBase riga)
		{
			// il controllo GestitoLotti lo metto prima per non generare il lotto nulla nel caso la gestione è a matricola
			if (Entity.ParametriDettagli.GestitoLotti)
			{
				if (String.IsNullOrEmpty(riga.Lotto))
				{
					if (Entity.ParametriDettagli.GeneraCodiceLottoPreSalvataggio)
					{
						// With pre-save generation, the server returns a real code built from the
						// article and registration date.
						riga.Lotto = AlbeTorDettagliMovimentazione.GetCodiceLottoResult(mServerCommand.AlbeTor, Entity.ParametriDettagli.Articolo, Entity.ParametriDettagli.DataRegistrazione).Codice;
					}
					else
					{
						// Otherwise a fixed placeholder literal is stored in place of the code.
						riga.Lotto = "<Da Assegnare>";
					}
				}
			}
			else
			{
				if (String.IsNullOrEmpty(riga.Matricola))
				{
					if (Entity.ParametriDettagli.GeneraCodiceMatricolaPreSalvataggio)
					{
						riga.Matricola = AlbeTorDettagliMovimentazione.GetCodiceMatricolaResult(mServerCommand.AlbeTor, Entity.ParametriDettagli.Articolo, Entity.ParametriDettagli.DataRegistrazione).Codice;
					}
					else
					{
						riga.Matricola = "<Da Assegnare>";
					}
				}
			}
		}

		private Boolean MatricolaDuplicata(String codMatricola)
		{
			// True when more than one row carries the code. The row being checked counts itself,
			// so a single other match makes it a duplicate.
			return Entity.DettagliMovimentazione.Master.Where(a => a.Matricola == codMatricola).Count() > 1;
		}
		#endregion

		#region Quantità
		private DateTime DeterminaDataCalcolo(DateTime dataDocumento, DateTime dataRegistrazione)
		{
			// The application date is the default. The company's stock parameter may switch to the
			// document-or-registration date or to the registration date alone, and a null result
			// falls back to the application date.
			DateTime data = UserContext.Current.DataApplicazione;
			ParametriAzienda parametroAzienda = (ParametriAzienda)AlbeTorCommon.GetParametriAziendaMagazzino(mServerCommand.AlbeTor);
			switch (parametroAzienda.TipoDataCalcoloDisponibileDettagli)
			{

				case TipoDataCalcoloIndiciMagazzino.DataDocumentoODataRegistrazione:
					data = DBHelper.IsNullDate(dataDocumento) ? dataRegistrazione : dataDocumento;
					break;
				case TipoDataCalcoloIndiciMagazzino.DataRegistrazione:
					data = dataRegistrazione;
					break;
				default:
					break;
			}

			if (!DBHelper.IsNullDate(data))
				return data;

			return UserContext.Current.DataApplicazione;
		}

		private void CalcolaDisponibileDettaglio(RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazione)
		{
			// Availability is asked for only on unloading movements, and only once every managed
			// key part is filled. That means the lot and serial when managed, variant k when
			// NumeroVarianti is at least k, and coordinate k when deposit 1 has at least k
			// coordinates. Example: with 2 variants, Variante1 and Variante2 must be non-blank.
			// Otherwise the row's figures stay as they are.
			if (Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Negativo && (!Entity.ParametriDettagli.GestitoLotti || (Entity.ParametriDettagli.GestitoLotti && !string.IsNullOrWhiteSpace(rigaDettaglioMovimentazione.Lotto))) && (!Entity.ParametriDettagli.GestitoMatricole || (Entity.ParametriDettagli.GestitoMatricole && !string.IsNullOrWhiteSpace(rigaDettaglioMovimentazione.Matricola))) &&
				(!Entity.ParametriDettagli.GestitoVarianti || (Entity.ParametriDettagli.GestitoVarianti && Entity.ParametriDettagli.NumeroVarianti < 1) || (Entity.ParametriDettagli.GestitoVarianti && Entity.ParametriDettagli.NumeroVarianti >= 1 && !string.IsNullOrWhiteSpace(rigaDettaglioMovimentazione.Variante1))) &&
				(!Entity.ParametriDettagli.GestitoVarianti || (Entity.ParametriDettagli.GestitoVarianti && Entity.ParametriDettagli.NumeroVarianti < 2) || (Entity.ParametriDettagli.GestitoVarianti && Entity.ParametriDettagli.NumeroVarianti >= 2 && !string.IsNullOrWhiteSpace(rigaDettaglioMovimentazione.Variante2))) &&
				(!Entity.ParametriDettagli.GestitoVarianti || (Entity.ParametriDettagli.GestitoVarianti && Entity.ParametriDettagli.NumeroVarianti < 3) || (Entity.ParametriDettagli.GestitoVarianti && Entity.ParametriDettagli.NumeroVarianti >= 3 && !string.IsNullOrWhiteSpace(rigaDettaglioMovimentazione.Variante3))) &&
				(!Entity.ParametriDettagli.GestitoVarianti || (Entity.ParametriDettagli.GestitoVarianti && Entity.ParametriDettagli.NumeroVarianti < 4) || (Entity.ParametriDettagli.GestitoVarianti && Entity.ParametriDettagli.NumeroVarianti >= 4 && !string.IsNullOrWhiteSpace(rigaDettaglioMovimentazione.Variante4))) &&
				(!Entity.ParametriDettagli.GestitoVarianti || (Entity.ParametriDettagli.GestitoVarianti && Entity.ParametriDettagli.NumeroVarianti < 5) || (Entity.ParametriDettagli.GestitoVarianti && Entity.ParametriDettagli.NumeroVarianti >= 5 && !string.IsNullOrWhiteSpace(rigaDettaglioMovimentazione.Variante5))) &&
				(!Entity.ParametriDettagli.GestisceUbicazioni || (Entity.ParametriDettagli.GestisceUbicazioni && Entity.ParametriDettagli.Deposito1_NumeroCoordinate < 1) || (Entity.ParametriDettagli.GestisceUbicazioni && Entity.ParametriDettagli.Deposito1_NumeroCoordinate >= 1 && !string.IsNullOrWhiteSpace(rigaDettaglioMovimentazione.CoordinataX))) &&
				(!Entity.ParametriDettagli.GestisceUbicazioni || (Entity.ParametriDettagli.GestisceUbicazioni && Entity.ParametriDettagli.Deposito1_NumeroCoordinate < 2) || (Entity.ParametriDettagli.GestisceUbicazioni && Entity.ParametriDettagli.Deposito1_NumeroCoordinate >= 2 && !string.IsNullOrWhiteSpace(rigaDettaglioMovimentazione.CoordinataY))) &&
				(!Entity.ParametriDettagli.GestisceUbicazioni || (Entity.ParametriDettagli.GestisceUbicazioni && Entity.ParametriDettagli.Deposito1_NumeroCoordinate < 3) || (Entity.ParametriDettagli.GestisceUbicazioni && Entity.ParametriDettagli.Deposito1_NumeroCoordinate >= 3 && !string.IsNullOrWhiteSpace(rigaDettaglioMovimentazione.CoordinataZ))) &&
				(!Entity.ParametriDettagli.GestisceUbicazioni || (Entity.ParametriDettagli.GestisceUbicazioni && Entity.ParametriDettagli.Deposito1_NumeroCoordinate < 4) || (Entity.ParametriDettagli.GestisceUbicazioni && Entity.ParametriDettagli.Deposito1_NumeroCoordinate >= 4 && !string.IsNullOrWhiteSpace(rigaDettaglioMovimentazione.CoordinataW))))
			{
				// The query carries the article, deposit 1, the calculation date, the document and
				// the row's full key. Presumed figures are computed only if presumed or saleable
				// stock is displayed.
				RigaDettaglioParamEntity p = new RigaDettaglioParamEntity();
				p.Articolo = Entity.ParametriDettagli.Articolo;
				p.Deposito = Entity.ParametriDettagli.Deposito1;
				p.DataCalcolo = DeterminaDataCalcolo(Entity.ParametriDettagli.DataDocumento, Entity.ParametriDettagli.DataRegistrazione);
				p.TipoDocumento = Entity.ParametriDettagli.TipoDocumento;
				p.IdDocumento = Entity.ParametriDettagli.IdDocumento;
				p.IdLotto = rigaDettaglioMovimentazione.IdLotto;
				p.IdMatricola = rigaDettaglioMovimentazione.IdMatricola;
				p.IdVariante1 = rigaDettaglioMovimentazione.IdVariante1;
				p.IdVariante2 = rigaDettaglioMovimentazione.IdVariante2;
				p.IdVariante3 = rigaDettaglioMovimentazione.IdVariante3;
				p.IdVariante4 = rigaDettaglioMovimentazione.IdVariante4;
				p.IdVariante5 = rigaDettaglioMovimentazione.IdVariante5;
				p.IdCoordinataX = rigaDettaglioMovimentazione.IdCoordinataX;
				p.IdCoordinataY = rigaDettaglioMovimentazione.IdCoordinataY;
				p.IdCoordinataZ = rigaDettaglioMovimentazione.IdCoordinataZ;
				p.IdCoordinataW = rigaDettaglioMovimentazione.IdCoordinataW;
				p.Attributo = rigaDettaglioMovimentazione.Attributo;
                p.Commessa = rigaDettaglioMovimentazione.Commessa;
                p.SottoCommessa = rigaDettaglioMovimentazione.SottoCommessa;
				p.CalcolaPresunto = (Entity.ParametriDettagli.VisualizzaPresuntoDisponibile || Entity.ParametriDettagli.VisualizzaVendibile);
				p.DataPresuntaConsegna = Entity.ParametriDettagli.DataPresuntaConsegna;

				RigaDisponibileDettaglio disponibilitaDettaglio = AlbeTorCommon.GetDisponibileDettaglioArticolo(mServerCommand.AlbeTor, p);
				if (disponibilitaDettaglio.IsValid)
				{
					// converto le quantità
					rigaDettaglioMovimentazione.QtaGiacenzaBase = disponibilitaDettaglio.QtaGiacenza;
					// The server works in base units; a non-zero factor divides them into document
					// units. Example: base stock 24 with factor 12 gives 2. A factor of 0 keeps
					// the base value.
					rigaDettaglioMovimentazione.QtaGiacenza = Entity.ParametriDettagli.FattoreConversione != 0 ? disponibilitaDettaglio.QtaGiacenza / Entity.ParametriDettagli.FattoreConversione : disponibilitaDettaglio.QtaGiacenza;
					rigaDettaglioMovimentazione.QtaPresuntoDisponibileBase = disponibilitaDettaglio.QtaPresuntoDisponibile;
					rigaDettaglioMovimentazione.QtaPresuntoDisponibile = Entity.ParametriDettagli.FattoreConversione != 0 ? disponibilitaDettaglio.QtaPresuntoDisponibile / Entity.ParametriDettagli.FattoreConversione : disponibilitaDettaglio.QtaPresuntoDisponibile;
					rigaDettaglioMovimentazione.QtaVendibileBase = disponibilitaDettaglio.QtaVendibile;
					rigaDettaglioMovimentazione.QtaVendibile = Entity.ParametriDettagli.FattoreConversione != 0 ? disponibilitaDettaglio.QtaVendibile / Entity.ParametriDettagli.FattoreConversione : disponibilitaDettaglio.QtaVendibile;
					// Here the server value is stored as the unit quantity, and the base value is
					// derived by multiplying. Example: 3 with factor 12 gives base 36.
					rigaDettaglioMovimentazione.QtaDisponibileNonFatturata = disponibilitaDettaglio.QtaDisponibileNonFatturata;
					rigaDettaglioMovimentazione.QtaDisponibileNonFatturataBase = Entity.ParametriDettagli.FattoreConversione != 0 ? disponibilitaDettaglio.QtaDisponibileNonFatturata * Entity.ParametriDettagli.FattoreConversione : disponibilitaDettaglio.QtaDisponibileNonFatturata;

				}
				else
				{
					// An invalid answer zeroes all eight stock figures.
					rigaDettaglioMovimentazione.QtaGiacenzaBase = 0;
					rigaDettaglioMovimentazione.QtaGiacenza = 0;
					rigaDettaglioMovimentazione.QtaPresuntoDisponibileBase = 0;
					rigaDettaglioMovimentazione.QtaPresuntoDisponibile = 0;
					rigaDettaglioMovimentazione.QtaVendibileBase = 0;
					rigaDettaglioMovimentazione.QtaVendibile = 0;
					rigaDettaglioMovimentazione.QtaDisponibileNonFatturata = 0;
					rigaDettaglioMovimentazione.QtaDisponibileNonFatturataBase = 0;
				}
			}
		}

		#endregion Quantità

		#region VisualizzaDispinibile
		private MessageItem GetMessaggioAbilitazioneDatiAnagrafici()
		{
			// Returns the reason the detail window cannot open, or null when the article has lots
			// or serials.
			RigaDettaglioMovimentazioneBase riga = RigheDettagliMaster.CurrentItem as RigaDettaglioMovimentazioneBase;
			if (Entity.ParametriDettagli.GestitoLotti == false && Entity.ParametriDettagli.GestitoMatricole == false)
			{
				return new MessageItem("Impossibile visualizzare i dati anagrafici: articolo non gestito a lotti o a matricole.", -1);
			}
			return null;
		}

		/// <summary>
		/// Opens availability for the row. Precompiled or imported rows pin the modal to their own
		/// key in read-only mode. Placeholder rows and the explicit action take the multi-unload
		/// path, which writes the picked details back into the grid. Any other row opens the single
		/// availability modal.
		/// </summary>
		protected virtual void VisualizzaDisponibileDettagli(RigaDettaglioMovimentazioneBase riga, Boolean fromRowAction)
		{
			ParametriDettagliDisponibiltaDettagliModal p = new ParametriDettagliDisponibiltaDettagliModal();
			DisponibilitaDettagliScaricoMultiploModalOutput output;
			
			EntityMapper.Copy(Entity.ParametriDettagli, p);
			if (riga.Precompilato || riga.Importato)
			{
				//si apre dalla freccetta per caricare totalmente in magazzino, in caso di lotti/matricole precaricati non è possibilie modificarli
				p.SolaLettura = true;
				// The copied ids and job values limit the modal to this row's exact stock key.
				p.IdLotto = riga.IdLotto;
				p.IdMatricola = riga.IdMatricola;
				p.IdVariante1 = riga.IdVariante1;
				p.IdVariante2 = riga.IdVariante2;
				p.IdVariante3 = riga.IdVariante3;
				p.IdVariante4 = riga.IdVariante4;
				p.IdVariante5 = riga.IdVariante5;
				p.IdCoordinataX = riga.IdCoordinataX;
				p.IdCoordinataY = riga.IdCoordinataY;
				p.IdCoordinataZ = riga.IdCoordinataZ;
				p.IdCoordinataW = riga.IdCoordinataW;
				p.Attributo = riga.Attributo;
                p.Commessa = riga.Commessa;
                p.SottoCommessa = riga.SottoCommessa;
			}
			if (riga.IsDettaglioFittizio || fromRowAction)
			{
				p.ScaricoMultiplo = true;
				// For deposit-to-deposit movements, the load coordinate count is deposit 1's when
				// loading and deposit 2's when unloading.
				if (Entity.ParametriDettagli.Causale1_MovimentoDaDepositoADeposito)
				{
					if (Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Positivo)
						p.NrCoordinateCarico = Entity.ParametriDettagli.Deposito1_NumeroCoordinate;
					else
						p.NrCoordinateCarico = Entity.ParametriDettagli.Deposito2_NumeroCoordinate;
				}

				// Quantity already chosen on real rows. Example: two rows of 3 and 4 give 7.
				IEnumerable<RigaDettaglioMovimentazioneBase> righeMaster = Entity.DettagliMovimentazione.Master.Where(a => a.IsDettaglioFittizio == false && a.QtaDettaglio > 0);
				if (righeMaster.Any())
				{
					p.QuantitaSelezionata = righeMaster.Sum(a => a.QtaDettaglio);
					p.QuantitaSelezionataBase = righeMaster.Sum(a => a.QtaDettaglioBase);
				}

				foreach (RigaDettaglioMovimentazioneBase prec in Entity.DettagliMovimentazione.Master)
				{
					// Rows with a lot or serial id pass their keys so the modal can leave them
					// out.
					if (prec.IdLotto > 0 || prec.IdMatricola > 0)
						p.IdDettagliDaFiltrareList.Add(prec.GetKey());
				}

				output = ClientCommand.ShowModal<DisponibilitaDettagliScaricoMultiploModalOutput>("DisponibilitaDettagliScaricoMultiplo"
									, null
									, Entity.CodiciCategorieVarianti
									, p
									, this.Entity.ParametriDettagli.IsReadOnly);

				if (output != null)
				{
					// Coordinates returned by the modal are appended to mCooordinateCarico.
					mCooordinateCarico.AddRange(output.CoordinateDepositoCarico);

					// The write-back runs inside the base class's RunWithoutNotification.
					RunWithoutNotification(() =>
													{
														// Output rows fill the placeholder rows one by one
														// in grid order. The loop stops early if the output
														// has fewer rows.
														Int32 i = 0;
														foreach (RigaDettaglioMovimentazioneBase rigaMaster in Entity.DettagliMovimentazione.Master.Where(a => a.IsDettaglioFittizio))
														{
															if (i == output.DettagliMovimentazione.Count)
															{
																break;
															}
															RigaDettaglioMovimentazioneBase rigaOutput = output.DettagliMovimentazione[i++];
															AssegnaRigaDettaglioMovimentazione(rigaMaster, rigaOutput, true);
														}

														// Extra output rows become new rows cloned from the
														// first grid row, with their numbers reset and their
														// import flags cleared. Example: one placeholder and
														// three output rows give two new rows with display
														// numbers 2 and 3.
														if (output.DettagliMovimentazione.Count > i)
														{
															RigaDettaglioMovimentazioneBase rigaMasterTemp = Entity.DettagliMovimentazione.Master.First().Clone() as RigaDettaglioMovimentazioneBase;
															int nrDett = 2;
															foreach (RigaDettaglioMovimentazioneBase rigaOutput in output.DettagliMovimentazione.Skip(i))
															{
																RigaDettaglioMovimentazioneBase rigaMaster = rigaMasterTemp.Clone() as RigaDettaglioMovimentazioneBase;
																rigaMaster.NrDettaglioMovimentazione = 0;
																rigaMaster.NrDettaglioMovOriginale = 0;
																AssegnaRigaDettaglioMovimentazione(rigaMaster, rigaOutput, true);
																Entity.DettagliMovimentazione.Master.Add(rigaMaster);
																rigaMaster.Precompilato = false;
																rigaMaster.Importato = false;
																rigaMaster.DettaglioFittizioDaImportazione = false;
																rigaMaster.NrDettaglioMovimentazioneInScaricoAVideo = nrDett++;
															}
														}
													});
				}
			}
			else
			{
				ClientCommand.ShowModal<RigaDettaglioMovimentazioneBase>("DisponibilitaDettagli"
																		, null
																		, Entity.CodiciCategorieVarianti
																		, p
																		, this.Entity.ParametriDettagli.IsReadOnly);
			}
		}
		#endregion

		#region ScaricaDettaglio

		/// <summary>
		/// Spreads the document quantity across rows on unloading movements without serials, and on
		/// every deposit-to-deposit movement. Each row takes what its stock allows from what the
		/// previous row left.
		/// </summary>
		private void AssegnaQtaDettaglioResidua(RigaDettaglioMovimentazioneBase riga)
		{
			//se lo scarico è da deposito a deposito lo calcolo in entrambi i casi
			if (Entity.ParametriDettagli.GestitoMatricole == false && Entity.ParametriDettagli.Causale1_MovimentoDaDepositoADeposito == false && Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Negativo
				|| Entity.ParametriDettagli.Causale1_MovimentoDaDepositoADeposito == true)
			{

				// With a single row it takes the stock, capped at the document quantity. Example:
				// Quantita 10 and stock 4 give detail 4 and residual 6; stock 12 gives 10 and
				// residual 0. With no stock, an empty row gets 1.
				if (Entity.DettagliMovimentazione.Master.Count == 1)
				{
					if (riga.QtaGiacenza < Entity.ParametriDettagli.Quantita)
					{
						if (riga.QtaGiacenza > 0)
						{
							riga.QtaDettaglio = riga.QtaGiacenza;
							riga.QtaDettaglioBase = riga.QtaGiacenzaBase;
						}
						else if (riga.QtaDettaglio == 0)
						{
							riga.QtaDettaglio = 1;
							riga.QtaDettaglioBase = 1;
						}
						riga.QtaResidua = Entity.ParametriDettagli.Quantita - riga.QtaDettaglio;
						riga.QtaResiduaBase = Entity.ParametriDettagli.QuantitaBase - riga.QtaDettaglioBase;
					}
					else
					{
						riga.QtaDettaglio = Entity.ParametriDettagli.Quantita;
						riga.QtaDettaglioBase = Entity.ParametriDettagli.QuantitaBase;
						riga.QtaResidua = 0;
					}

					return;
				}
				else
				{
					Int32 nrDettScarico = 1;
					Decimal residuaPrecedente = 0;
					Decimal residuaPrecedenteBase = 0;
					// On deposit-to-deposit movements whose second causale unloads, the previous
					// row is searched among NrDettaglio 2 instead of 1.
					if (Entity.ParametriDettagli.Causale1_MovimentoDaDepositoADeposito && Entity.ParametriDettagli.Causale2_FlagQtaDisponibile == Segno.Negativo)
					{
						nrDettScarico = 2;
					}

					// The previous row is the one whose movement number is one below this row's.
					// When none is found, the residual starts at 0.
					RigaDettaglioMovimentazioneBase rigaDettaglioPrecedente = Entity.DettagliMovimentazione.Master.FirstOrDefault(a => a.NrDettaglio == nrDettScarico && a.NrDettaglioMovimentazione == riga.NrDettaglioMovimentazione - 1);
					if (rigaDettaglioPrecedente != null)
					{
						residuaPrecedente = rigaDettaglioPrecedente.QtaResidua;
						residuaPrecedenteBase = rigaDettaglioPrecedente.QtaResiduaBase;
					}
					// Example: previous residual 6 and stock 4 give detail 4 and residual 2; stock
					// 8 gives 6 and residual 0. With stock 0, an empty row gets 1.
					if (riga.QtaGiacenza < residuaPrecedente)
					{
						if (riga.QtaGiacenza > 0)
						{
							riga.QtaDettaglio = riga.QtaGiacenza;
							riga.QtaDettaglioBase = riga.QtaGiacenzaBase;
						}
						else if (riga.QtaDettaglio == 0)
						{
							riga.QtaDettaglio = 1;
							riga.QtaDettaglioBase = 1;
						}
						riga.QtaResidua = residuaPrecedente - riga.QtaDettaglio;
						riga.QtaResiduaBase = residuaPrecedenteBase - riga.QtaDettaglioBase;
					}
					else
					{
						riga.QtaDettaglio = residuaPrecedente;
						riga.QtaDettaglioBase = residuaPrecedenteBase;
						riga.QtaResidua = 0;
						riga.QtaResiduaBase = 0;
					}
				}
			}
		}
		/// <summary>
		/// Rewalks residuals in NrDettaglio order, starting from the document quantity, under the
		/// same movement conditions as AssegnaQtaDettaglioResidua. Example: Quantita 10 and details
		/// 4, 3 and 5 give residuals 6, 3 and 0.
		/// </summary>
		private void ModificaQtaResidua()
		{
			//se lo scarico è da deposito a deposito lo calcolo in entrambi i casi
			if (Entity.ParametriDettagli.GestitoMatricole == false && Entity.ParametriDettagli.Causale1_MovimentoDaDepositoADeposito == false && Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Negativo
				|| Entity.ParametriDettagli.Causale1_MovimentoDaDepositoADeposito == true)
			{
				Decimal residuaPrecedente = Entity.ParametriDettagli.Quantita;
				foreach (RigaDettaglioMovimentazioneBase rigaDettaglio in Entity.DettagliMovimentazione.Master.OrderBy(a => a.NrDettaglio))
				{
					if (rigaDettaglio.QtaDettaglio < residuaPrecedente)
					{
						rigaDettaglio.QtaResidua = residuaPrecedente - rigaDettaglio.QtaDettaglio;
					}
					else
					{
						rigaDettaglio.QtaResidua = 0;
					}
					residuaPrecedente = rigaDettaglio.QtaResidua;
				}
			}
		}

		private void ScaricaDettaglio(RigaDettaglioMovimentazioneBase riga)
		{
			// "assegno" l'intero dettaglio solo se c'è qualcosa da scaricare.
			if (riga != null && riga.QtaGiacenza > 0)
			{
				// The detail takes the stock minus the non-invoiced available quantity. Example:
				// stock 10 and non-invoiced 3 give 7. A row without a movement number also gets
				// highest plus one.
				riga.QtaDettaglio = riga.QtaGiacenza - riga.QtaDisponibileNonFatturata;
				riga.QtaDettaglioBase = riga.QtaGiacenzaBase - riga.QtaDisponibileNonFatturataBase;
				if (riga.NrDettaglioMovimentazione == 0)
				{
					riga.NrDettaglioMovimentazione = Entity.DettagliMovimentazione.Master.Max(a => a.NrDettaglioMovimentazione) + 1;
				}
			}
		}

		#endregion ScaricaDettaglio

		/// <summary>
		/// Virtual entry point. The three-argument form chooses whether quantities come from the
		/// result, and the two-argument form keeps the row's own quantity.
		/// </summary>
		protected virtual void AssegnaRigaDettaglioMovimentazione(RigaDettaglioMovimentazioneBase riga, RigaDettaglioMovimentazioneBase result, Boolean aggiornaQta)
		{
			AssegnaRigaDettaglioMovimentazionePrivate(riga, result, aggiornaQta);
		}
		protected virtual void AssegnaRigaDettaglioMovimentazione(RigaDettaglioMovimentazioneBase riga, RigaDettaglioMovimentazioneBase result)
		{
			AssegnaRigaDettaglioMovimentazionePrivate(riga, result, false);
		}



		private void AssegnaRigaDettaglioMovimentazionePrivate(RigaDettaglioMovimentazioneBase riga, RigaDettaglioMovimentazioneBase result, Boolean aggiornaQta)
		{
			// Copies the key parts, master data, job values, factor and stock figures from the
			// result onto the row.
			riga.IdLotto = result.IdLotto;
			riga.Lotto = result.Lotto;
			riga.IdMatricola = result.IdMatricola;
			riga.Matricola = result.Matricola;
			riga.DataCarico = result.DataCarico;
			riga.DataProduzione = result.DataProduzione;
			riga.DataScadenza = result.DataScadenza;
			riga.DescrizioneLottoMatricola = result.DescrizioneLottoMatricola;
			riga.IdFornitoreLottoMatricola = result.IdFornitoreLottoMatricola;
			riga.StatoQualita = result.StatoQualita;
			riga.MatricolaEsterna = result.MatricolaEsterna;
			riga.Anno = result.Anno;
			riga.IdVariante1 = result.IdVariante1;
			riga.Variante1 = result.Variante1;
			riga.IdVariante2 = result.IdVariante2;
			riga.Variante2 = result.Variante2;
			riga.IdVariante3 = result.IdVariante3;
			riga.Variante3 = result.Variante3;
			riga.IdVariante4 = result.IdVariante4;
			riga.Variante4 = result.Variante4;
			riga.IdVariante5 = result.IdVariante5;
			riga.Variante5 = result.Variante5;
			riga.IdCoordinataX = result.IdCoordinataX;
			riga.CoordinataX = result.CoordinataX;
			riga.IdCoordinataY = result.IdCoordinataY;
			riga.CoordinataY = result.CoordinataY;
			riga.IdCoordinataZ = result.IdCoordinataZ;
			riga.CoordinataZ = result.CoordinataZ;
			riga.IdCoordinataW = result.IdCoordinataW;
			riga.CoordinataW = result.CoordinataW;
			riga.Attributo = result.Attributo;
            riga.Commessa = result.Commessa;
            riga.SottoCommessa = result.SottoCommessa;
            riga.FattoreConversione = result.FattoreConversione;

			riga.QtaGiacenza = result.QtaGiacenza;
			riga.QtaGiacenzaBase = result.QtaGiacenzaBase;
			riga.QtaPresuntoDisponibile = result.QtaPresuntoDisponibile;
			riga.QtaPresuntoDisponibileBase = result.QtaPresuntoDisponibileBase;
			riga.QtaVendibile = result.QtaVendibile;
			riga.QtaVendibileBase = result.QtaVendibileBase;
			riga.QtaDisponibileNonFatturata = result.QtaDisponibileNonFatturata;
			riga.QtaDisponibileNonFatturataBase = result.QtaDisponibileNonFatturataBase;

			// Quantities are copied only when asked for.
			if (aggiornaQta)
			{
				riga.QtaDettaglio = result.QtaDettaglio;
				riga.QtaDettaglioBase = result.QtaDettaglioBase;
			}
			// Whatever its source, a zero quantity becomes 1.
			if (riga.QtaDettaglio == 0)
			{
				riga.QtaDettaglio = 1;
			}
			// When quantities were not copied, the base is derived from the row's factor. Example:
			// quantity 1 with factor 6 gives base 6.
			if (!aggiornaQta)
			{
				//qui aggiorno perchè lo fa in automatico dalla modale DettagliMovimentazione? e con arrotondamento giusto
				riga.QtaDettaglioBase = ProdottiBase.ArrotondaQuantita(riga.QtaDettaglio * riga.FattoreConversione);
			}
			// The row is handed to the entity before attributes are refreshed from its new lot or
			// serial id.
			Entity.SetRigaDettaglio(riga);
			SetAttributiDettaglio(riga);
		}
	}

}
