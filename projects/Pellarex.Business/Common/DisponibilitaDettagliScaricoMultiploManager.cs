/*
 * Runs a modal grid where the user spreads the quantity to unload for one product across the
 * available stock detail rows (lot, serial, stock coordinates), then returns the rows with a
 * positive quantity and their load coordinates. OnInit attaches per-axis browser filters to the
 * load-coordinate fields and locks the identifying columns. OnDataLoaded builds the quantity
 * display format and applies the current sort. Changes to the unload criterion or the descending
 * flag re-sort the grid, and edits to a row's QtaDettaglio recompute the selected total. Actions
 * handle confirming (Ok), unloading the current row, automatic preselection across rows and
 * refreshing the remaining quantity.
 */
namespace Pellarex.Common
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Pellarex.Enum;
	using Pellarex.EstroAF;

	public class DisponibilitaDettagliScaricoMultiploManager : DisponibilitaDettagliManager
	{
		/// <summary>
		/// Descrittore della griglia dei prodotti dell'anteprima
		/// </summary>
		public GridControlDescriptor GridRigheDettagliMaster { get; protected set; }

		/// <summary>
		/// Descrittore del campo <see cref="DisponibilitaDettagliScaricoMultiploModalEntity.QtaDaSelezionare" />
		/// </summary>
		public NumericControlDescriptor QtaDaSelezionare { get; protected set; }

		/// <summary>
		/// Descriptor of the unload-criterion combo. ImpostaVisibilitaColonne clears its
		/// HiddenValues so every criterion is offered, and a change to the entity's CriterioScarico
		/// re-runs AbilitaFlagOrdinamento and then ImpostaOrdinamento.
		/// </summary>
		public ComboControlDescriptor CriterioScarico { get; protected set; }

		/// <summary>
		/// Descriptor of the ascending/descending flag. AbilitaFlagOrdinamento makes it editable
		/// for five criteria and read-only for OrdineCoordinateLottoDecrescente.
		/// </summary>
		public ControlDescriptor Ordinamento { get; protected set; }

		/// <summary>
		/// Descriptors of the four load-coordinate columns (X, Y, Z, W). OnInit points each at the
		/// "Coordinate" view and attaches the filter handler for its own axis.
		/// </summary>
		public CodeControlDescriptor RigheDettagliMaster_CoordinataXCarico { get; protected set; }

		public CodeControlDescriptor RigheDettagliMaster_CoordinataYCarico { get; protected set; }

		public CodeControlDescriptor RigheDettagliMaster_CoordinataZCarico { get; protected set; }

		public CodeControlDescriptor RigheDettagliMaster_CoordinataWCarico { get; protected set; }

		/// <summary>
		/// Typed view of the base entity. The explicit cast throws InvalidCastException if mEntity
		/// holds a different entity type.
		/// </summary>
		public new DisponibilitaDettagliScaricoMultiploModalEntity Entity
		{
			get { return (DisponibilitaDettagliScaricoMultiploModalEntity)this.mEntity; }
		}

		public DisponibilitaDettagliScaricoMultiploManager()
		{
		}

		public override void OnInit()
		{
			base.OnInit();

			// imposto il minimo sulla quantità a 0, altrimenti se non c'è segno negativo il controllo
			// non attiva
			this.QtaDaSelezionare.MinValue = 0M;

			// All four load axes share one browse view; the per-axis filter attached below narrows
			// what each one lists.
			this.RigheDettagliMaster_CoordinataXCarico.ViewName = "Coordinate";
			this.RigheDettagliMaster_CoordinataYCarico.ViewName = "Coordinate";
			this.RigheDettagliMaster_CoordinataZCarico.ViewName = "Coordinate";
			this.RigheDettagliMaster_CoordinataWCarico.ViewName = "Coordinate";

			// Each handler restricts its browser to coordinates of its own axis or of type Tutte.
			this.RigheDettagliMaster_CoordinataXCarico.BrowserFilter = this.RigheDettagliMaster_CoordinataXCarico_BrowserFilter;
			this.RigheDettagliMaster_CoordinataYCarico.BrowserFilter = this.RigheDettagliMaster_CoordinataYCarico_BrowserFilter;
			this.RigheDettagliMaster_CoordinataZCarico.BrowserFilter = this.RigheDettagliMaster_CoordinataZCarico_BrowserFilter;
			this.RigheDettagliMaster_CoordinataWCarico.BrowserFilter = this.RigheDettagliMaster_CoordinataWCarico_BrowserFilter;

			// Locks lot, serial, variant and stock-coordinate cells, so the user cannot edit the
			// identity or location of a stock row.
			this.AbilitaColonne();
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			// Aggiorno il multiplo nrdecimali così da poterlo salvare nell'entity
			int nrDecimali = this.FormatInfoList["QuantitaMagazzino"].DecimalNumber;
			// Builds a composite format string with one "0" per quantity decimal. For example,
			// DecimalNumber 3 gives "{0:0.000}", and DecimalNumber 0 gives "{0:0.}".
			this.Entity.FormatNrDecimali = "{0:0.";

			// inserisco il giusto numero di "0" in funzione del numero di decimali per la quantità
			for (int i = 0; i < nrDecimali; i++)
			{
				this.Entity.FormatNrDecimali += "0";
			}

			this.Entity.FormatNrDecimali += "}";

			// se il prodotto è per matricola posso inserire al massimo una quantità di 1
			if (this.Entity.ParametriDettagli.GestitoMatricole)
			{
				// A serial-managed product allows a quantity of at most 1 on each row.
				this.RigheDettagliMaster_QuantitaDettaglio.MaxValue = 1;
			}

			// The order matters: AbilitaFlagOrdinamento may force
			// CriterioScaricoManualeDiscendente to false before ImpostaOrdinamento reads it.
			this.AbilitaFlagOrdinamento();
			this.ImpostaOrdinamento();
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property)
			{
				// devo attivare o disattivare la possibilità da parte dell'utente di mettersi
				// un flag se l'ordinamento è fatto o ascendete o discendente
				case "CriterioScarico":
				{
					this.AbilitaFlagOrdinamento();
					this.ImpostaOrdinamento();
				}
				break;
				// Toggling the descending flag only re-sorts. Whether the flag is editable depends
				// on the criterion alone, so AbilitaFlagOrdinamento is not needed here.
				case "CriterioScaricoManualeDiscendente":
				{
					this.ImpostaOrdinamento();
				}
				break;
			}
		}

		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);

			// Devo aggiornare la quantità da selezionare quando viene modificata una riga dettaglio
			if (e.Property == "QtaDettaglio")
			{
				// The selected total is recomputed over every row, not adjusted by the change. For
				// example, rows with 2, 0 and 3 give QtaSelezionata 5.
				this.Entity.QtaSelezionata = this.Entity.DettagliMovimentazione.Master.Sum(a => a.QtaDettaglio);
			}
		}
		
		/// <summary>
		/// Each case runs before base.OnAction, which is called for every action, handled or not.
		/// </summary>
		protected override void OnAction(string action)
		{
			switch (action)
			{
				case "Ok":

					DisponibilitaDettagliScaricoMultiploModalOutput result = new DisponibilitaDettagliScaricoMultiploModalOutput();
					// Only rows with a positive quantity go into the result, copied into a new
					// list so later changes to the grid collection do not alter it.
					List<RigaDettaglioMovimentazioneBase> dettagliMovimentazione = new List<RigaDettaglioMovimentazioneBase>(this.Entity.DettagliMovimentazione.Master.Where(a => a.QtaDettaglio > 0));
					// GetCoordinateCarico applies the same QtaDettaglio > 0 filter, so it yields
					// one coordinate entry per returned row, linked by the row key.
					List<CoordinateDepositoCarico> coordinateCarico = this.GetCoordinateCarico();

					result.DettagliMovimentazione = dettagliMovimentazione;
					result.CoordinateDepositoCarico = coordinateCarico;

					if (dettagliMovimentazione != null)
					{
						this.Entity.Result = result;
					}
				break;

				case "CMScaricaDettaglio":
				{
					// CurrentItem is cast with "as", so it yields null when there is no current
					// row or it is another type. ScaricaDettaglio then does nothing.
					RigaDettaglioMovimentazioneBase riga = this.GridRigheDettagliMaster.CurrentItem as RigaDettaglioMovimentazioneBase;
					this.ScaricaDettaglio(riga);
				}
				break;

				case "Preseleziona":
				{
					this.PreselezionaDettagli();
				}
				break;

				case "Refresh":
				{
					// The remaining quantity is total minus already selected. For example, 10 - 4
					// = 6 sets QtaDaSelezionare to 6, and the base figure is computed the same way
					// from the base quantities. When the result is 0 or negative (10 - 12), both
					// are set to 0. Only the main-unit difference decides the branch.
					if (this.Entity.ParametriDettagli.Quantita - this.Entity.ParametriDettagli.QuantitaSelezionata > 0)
					{
						this.Entity.QtaDaSelezionare = this.Entity.ParametriDettagli.Quantita - this.Entity.ParametriDettagli.QuantitaSelezionata;
						this.Entity.QtaDaSelezionareBase = this.Entity.ParametriDettagli.QuantitaBase - this.Entity.ParametriDettagli.QuantitaSelezionataBase;
					}
					else
					{
						this.Entity.QtaDaSelezionare = 0;
						this.Entity.QtaDaSelezionareBase = 0;
					}
				}
				break;
			}

			base.OnAction(action);

			// differisco le operazioni di ordinamento solo dopo aver chiuso la modale, altrimenti
			// rischio che la this venga "rigenerata" opportunamente e che questi valori vadano persi
			// all'interno della D2AF
			if (action == "Refresh")
			{
				// For Refresh the sort runs here after base.OnAction, and again in OnAfterAction.
				this.ImpostaOrdinamento();
			}
		}
		/// <summary>
		/// Recupero le coordinate di carico.
		/// </summary>
		/// <returns>Ritorna la lista delle coordinate di carico.</returns>
		private List<CoordinateDepositoCarico> GetCoordinateCarico()
		{
			// An empty list is returned when the entity has no load coordinates. Otherwise the
			// list has one entry per row with a positive quantity.
			List<CoordinateDepositoCarico> result = new List<CoordinateDepositoCarico>();

			// Se non ci sono coordinate di carico allora abbandono il metodo
			if (this.Entity.NrCoordinateCarico <= 0)
			{
				return result;
			}

			// Every selected row yields an entry, even if none of its axis ids is set. An axis
			// whose id is 0 or negative keeps the default values of CoordinateDepositoCarico.
			foreach (RigaDettaglioDisponibilitaDettagli riga in this.Entity.DettagliMovimentazione.Master.Where(a => a.QtaDettaglio > 0))
			{
				CoordinateDepositoCarico coordinate = new CoordinateDepositoCarico();

				// Recupero l'id della coordinata X di carico
				if (riga.IdCoordinataXCarico > 0)
				{
					coordinate.IdCoordinataX = riga.IdCoordinataXCarico;
					coordinate.CoordinataX = riga.CoordinataXCarico;
				}

				// Recupero l'id della coordinata Y di carico
				if (riga.IdCoordinataYCarico > 0)
				{
					coordinate.IdCoordinataY = riga.IdCoordinataYCarico;
					coordinate.CoordinataY = riga.CoordinataYCarico;
				}

				// Recupero l'id della coordinata Z di carico
				if (riga.IdCoordinataZCarico > 0)
				{
					coordinate.IdCoordinataZ = riga.IdCoordinataZCarico;
					coordinate.CoordinataZ = riga.CoordinataZCarico;
				}

				// Recupero l'id della coordinata W di carico
				if (riga.IdCoordinataWCarico > 0)
				{
					coordinate.IdCoordinataW = riga.IdCoordinataWCarico;
					coordinate.CoordinataW = riga.CoordinataWCarico;
				}

				// The row key links the coordinate entry to its row in the Ok result.
				coordinate.Key = riga.GetKey();
				result.Add(coordinate);
			}

			return result;
		}

		protected override void OnAfterAction(string action)
		{
			base.OnAfterAction(action);

			// differisco le operazioni di ordinamento solo dopo aver chiuso la modale, altrimenti
			// rischio che la this venga "rigenerata" opportunamente e che questi valori vadano persi
			// all'interno della D2AF
			if (action == "Refresh")
			{
				this.ImpostaOrdinamento();
			}
		}

		/// <summary>
		/// Rebuilds the hidden-column set from scratch on each call. Columns are first added as
		/// hidden and then, in the later section, removed to show them.
		/// </summary>
		protected override void ImpostaVisibilitaColonne()
		{
			// resetto la griglia di tutte le colonne hidden (che in realtà sono tutte le colonne possibili) 
			this.GridRigheDettagliMaster.HiddenColumns.Clear();
			this.CriterioScarico.HiddenValues.Clear();

			#region Colonne generiche

			// A read-only view hides the stock, presumed-available, sellable and substitution
			// columns.
			if (this.Entity.ParametriDettagli.IsReadOnly)
			{
				this.GridRigheDettagliMaster.HiddenColumns.Add("QtaGiacenza");
				this.GridRigheDettagliMaster.HiddenColumns.Add("QtaGiacenzaBase");
				this.GridRigheDettagliMaster.HiddenColumns.Add("QtaPresuntoDisponibile");
				this.GridRigheDettagliMaster.HiddenColumns.Add("QtaPresuntoDisponibileBase");
				this.GridRigheDettagliMaster.HiddenColumns.Add("QtaVendibile");
				this.GridRigheDettagliMaster.HiddenColumns.Add("QtaVendibileBase");
				this.GridRigheDettagliMaster.HiddenColumns.Add("DettaglioSostituzione");
			}

			// When the unit equals the base unit, the base-quantity columns would repeat the main
			// ones, so they are hidden.
			if (this.Entity.ParametriDettagli.UnitaMisura == this.Entity.ParametriDettagli.UnitaMisuraBase)
			{
				this.GridRigheDettagliMaster.HiddenColumns.Add("QtaDettaglioBase");
				this.GridRigheDettagliMaster.HiddenColumns.Add("QtaGiacenzaBase");
				this.GridRigheDettagliMaster.HiddenColumns.Add("QtaPresuntoDisponibileBase");
				this.GridRigheDettagliMaster.HiddenColumns.Add("QtaVendibileBase");
			}

			string varianteHidden = "";

			// Hides the variants beyond the product's count. For example, NumeroVarianti 2 hides
			// Variante3, Variante4 and Variante5; with 5 or more none are hidden.
			for (int i = this.Entity.ParametriDettagli.NumeroVarianti + 1; i <= 5; i++)
			{
				varianteHidden = "Variante" + i;
				this.GridRigheDettagliMaster.HiddenColumns.Add(varianteHidden);
			}
			#endregion

			#region colonne dipendenti dalle coordinate

			// Stays 0 when locations are not managed, which hides all four stock-coordinate
			// columns below.
			short nrCoordinate = 0;

			if (this.Entity.ParametriDettagli.GestisceUbicazioni)
			{
				// Se la causale muove da deposito a deposito considero le regole delle ubicazioni del deposito di origine o di destinazione
				if (this.Entity.ParametriDettagli.Causale1_MovimentoDaDepositoADeposito)
				{
					// For a transfer, Segno.Negativo on the available quantity means the rules of
					// deposit 1 apply. Any other sign uses deposit 2.
					if (this.Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Negativo)
					{
						nrCoordinate = this.Entity.ParametriDettagli.Deposito1_NumeroCoordinate;
					}
					else
					{
						nrCoordinate = this.Entity.ParametriDettagli.Deposito2_NumeroCoordinate;
					}
				}
				else
				{
					nrCoordinate = this.Entity.ParametriDettagli.Deposito1_NumeroCoordinate;
				}
			}

			// Hides the axes beyond the coordinate count, starting from W. For example, 2 hides W
			// and Z and leaves X and Y. A count of 4, or any value not listed, hides none.
			switch (nrCoordinate)
			{
				case 3:
				{
					this.GridRigheDettagliMaster.HiddenColumns.Add("CoordinataW");

				}
				break;
				case 2:
				{
					this.GridRigheDettagliMaster.HiddenColumns.Add("CoordinataW");
					this.GridRigheDettagliMaster.HiddenColumns.Add("CoordinataZ");
				}
				break;
				case 1:
				{
					this.GridRigheDettagliMaster.HiddenColumns.Add("CoordinataW");
					this.GridRigheDettagliMaster.HiddenColumns.Add("CoordinataZ");
					this.GridRigheDettagliMaster.HiddenColumns.Add("CoordinataY");
				}
				break;
				case 0:
				{
					this.GridRigheDettagliMaster.HiddenColumns.Add("CoordinataW");
					this.GridRigheDettagliMaster.HiddenColumns.Add("CoordinataZ");
					this.GridRigheDettagliMaster.HiddenColumns.Add("CoordinataY");
					this.GridRigheDettagliMaster.HiddenColumns.Add("CoordinataX");
				}
				break;
			}

			// Same rule for the load-coordinate columns, driven by the entity's NrCoordinateCarico
			// instead of the deposit settings.
			switch (this.Entity.NrCoordinateCarico)
			{
				case 3:
				{
					this.GridRigheDettagliMaster.HiddenColumns.Add("CoordinataWCarico");

				}
				break;
				case 2:
				{
					this.GridRigheDettagliMaster.HiddenColumns.Add("CoordinataWCarico");
					this.GridRigheDettagliMaster.HiddenColumns.Add("CoordinataZCarico");
				}
				break;
				case 1:
				{
					this.GridRigheDettagliMaster.HiddenColumns.Add("CoordinataWCarico");
					this.GridRigheDettagliMaster.HiddenColumns.Add("CoordinataZCarico");
					this.GridRigheDettagliMaster.HiddenColumns.Add("CoordinataYCarico");
				}
				break;
				case 0:
				{
					this.GridRigheDettagliMaster.HiddenColumns.Add("CoordinataWCarico");
					this.GridRigheDettagliMaster.HiddenColumns.Add("CoordinataZCarico");
					this.GridRigheDettagliMaster.HiddenColumns.Add("CoordinataYCarico");
					this.GridRigheDettagliMaster.HiddenColumns.Add("CoordinataXCarico");
				}
				break;
			}
			#endregion

			#region colonne dipendenti da lotti, matricola, gestito anno esterno ecc
			
			// All lot, serial, external serial and year columns start hidden. The checks below
			// show only the ones that apply.
			this.GridRigheDettagliMaster.HiddenColumns.Add("Lotto");
			this.GridRigheDettagliMaster.HiddenColumns.Add("LottoAuto");
			this.GridRigheDettagliMaster.HiddenColumns.Add("Matricola");
			this.GridRigheDettagliMaster.HiddenColumns.Add("MatricolaAuto");
			this.GridRigheDettagliMaster.HiddenColumns.Add("MatricolaEsterna");
			this.GridRigheDettagliMaster.HiddenColumns.Add("Anno");

			if (this.Entity.ParametriDettagli.GestitoLotti)
			{
				if (!this.Entity.ParametriDettagli.Causale1_MovimentoDaDepositoADeposito)	// Mentre per i movimenti da deposito a deposito devo mostrare il lotto in ogni caso
				{
					// On a non-transfer, Segno.Positivo shows the automatic lot column. Any other sign
					// shows the plain lot column.
					if (this.Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Positivo)
					{
						this.GridRigheDettagliMaster.HiddenColumns.Remove("LottoAuto");
					}
					else
					{
						this.GridRigheDettagliMaster.HiddenColumns.Remove("Lotto");
					}
				}
				else
				{
					// On a transfer the plain Lotto column is shown and LottoAuto always stays
					// hidden.
					this.GridRigheDettagliMaster.HiddenColumns.Remove("Lotto");
				}
			}

			if (this.Entity.ParametriDettagli.GestitoMatricole)
			{
				if (!this.Entity.ParametriDettagli.Causale1_MovimentoDaDepositoADeposito)	// Mentre per i movimenti da deposito a deposito devo mostrare la matricola in ogni caso
				{
					// On a non-transfer, Segno.Positivo shows the automatic serial column. Any other
					// sign shows the plain serial column.
					if (this.Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Positivo)
					{
						this.GridRigheDettagliMaster.HiddenColumns.Remove("MatricolaAuto");
					}
					else
					{
						this.GridRigheDettagliMaster.HiddenColumns.Remove("Matricola");
					}
				}
				else
				{
					// On a transfer the plain Matricola column is shown and MatricolaAuto always
					// stays hidden.
					this.GridRigheDettagliMaster.HiddenColumns.Remove("Matricola");
				}
			}

			if (this.Entity.ParametriDettagli.MatricolaEsterna)
			{
				// Shown only when external serials are used, for any movement type.
				this.GridRigheDettagliMaster.HiddenColumns.Remove("MatricolaEsterna");
			}

			if (this.Entity.NumerazionePerAnno)
			{
				// The year column is shown only when numbering is per year.
				this.GridRigheDettagliMaster.HiddenColumns.Remove("Anno");
			}
			#endregion
		}

		#region Codeview coordinate

		/// <summary>
		/// ForceWherePattern joins the two named parameters with OR. Both compare the same
		/// TipoCoordinata field, so the browser lists coordinates of type CoordinataX or of type
		/// Tutte.
		/// </summary>
		private void RigheDettagliMaster_CoordinataXCarico_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.ForceWherePattern = "(TipoCoordinata OR TipoCoordinataTutte)";

			arg.Filters.Add(new DataParameter("TipoCoordinata", "TipoCoordinata", null, DataType.String, Operator.Equal, TipoCoordinata.CoordinataX));
			arg.Filters.Add(new DataParameter("TipoCoordinataTutte", "TipoCoordinata", null, DataType.String, Operator.Equal, TipoCoordinata.Tutte));
		}

		/// <summary>
		/// Same OR filter as the X handler, for CoordinataY.
		/// </summary>
		private void RigheDettagliMaster_CoordinataYCarico_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.ForceWherePattern = "(TipoCoordinata OR TipoCoordinataTutte)";

			arg.Filters.Add(new DataParameter("TipoCoordinata", "TipoCoordinata", null, DataType.String, Operator.Equal, TipoCoordinata.CoordinataY));
			arg.Filters.Add(new DataParameter("TipoCoordinataTutte", "TipoCoordinata", null, DataType.String, Operator.Equal, TipoCoordinata.Tutte));
		}

		/// <summary>
		/// Same OR filter as the X handler, for CoordinataZ.
		/// </summary>
		private void RigheDettagliMaster_CoordinataZCarico_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.ForceWherePattern = "(TipoCoordinata OR TipoCoordinataTutte)";

			arg.Filters.Add(new DataParameter("TipoCoordinata", "TipoCoordinata", null, DataType.String, Operator.Equal, TipoCoordinata.CoordinataZ));
			arg.Filters.Add(new DataParameter("TipoCoordinataTutte", "TipoCoordinata", null, DataType.String, Operator.Equal, TipoCoordinata.Tutte));
		}

		/// <summary>
		/// Same OR filter as the X handler, for CoordinataW.
		/// </summary>
		private void RigheDettagliMaster_CoordinataWCarico_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.ForceWherePattern = "(TipoCoordinata OR TipoCoordinataTutte)";

			arg.Filters.Add(new DataParameter("TipoCoordinata", "TipoCoordinata", null, DataType.String, Operator.Equal, TipoCoordinata.CoordinataW));
			arg.Filters.Add(new DataParameter("TipoCoordinataTutte", "TipoCoordinata", null, DataType.String, Operator.Equal, TipoCoordinata.Tutte));
		}

		#endregion

		/// <summary>
		/// A criterion outside the listed cases leaves the read-only state of Ordinamento
		/// unchanged.
		/// </summary>
		private void AbilitaFlagOrdinamento()
		{
			switch (this.Entity.CriterioScarico)
			{
				case CriterioScaricoManuale.OrdineLotto:
				case CriterioScaricoManuale.OrdineCoordinate:
				case CriterioScaricoManuale.OrdineCoordinateLotto:
				case CriterioScaricoManuale.OrdineGiacenzaDecrescente:
				case CriterioScaricoManuale.OrdineDataScadenza:
				{
					this.Ordinamento.IsReadOnly = false;
				}
				break;
				case CriterioScaricoManuale.OrdineCoordinateLottoDecrescente:
				{
					// The flag is reset to false and locked. ImpostaOrdinamento sorts this
					// criterion by DataCarico ascending without reading the flag.
					this.Entity.CriterioScaricoManualeDiscendente = false;
					this.Ordinamento.IsReadOnly = true;
				}
				break;
			}
		}

		/// <summary>
		/// Each handled criterion sorts the master rows, renumbers NrDettaglioMovimentazione from 1
		/// in the new order, and replaces DettagliMovimentazione with a new ObservableList1N. That
		/// list is built from the sorted rows, an empty list of movement details and a new
		/// RelationInfo relation. An unhandled criterion returns and leaves the list untouched.
		/// </summary>
		private void ImpostaOrdinamento()
		{
			List<RigaDettaglioDisponibilitaDettagli> rigaDettagliConOrdinamento = new List<RigaDettaglioDisponibilitaDettagli>();
			List<RigaMovimentiDettagli> movimentiDettagli = new List<RigaMovimentiDettagli>();
			PropertyRelation relationInfo = new PropertyRelation("RelationInfo", "RelationInfo", DataType.String);
			// Numbering starts at 1, so three sorted rows get 1, 2 and 3.
			int nrDett = 1;

			switch (this.Entity.CriterioScarico)
			{
				case CriterioScaricoManuale.OrdineLotto:
				{
					// Lot-managed products sort by Lotto; all others sort by Matricola.
					if (this.Entity.ParametriDettagli.GestitoLotti)
					{
						if (!this.Entity.CriterioScaricoManualeDiscendente)
						{
							rigaDettagliConOrdinamento =
								this.Entity.DettagliMovimentazione.Master
								.OrderBy(a => a.Lotto)
								.ToList();
						}
						else
						{
							rigaDettagliConOrdinamento =
								this.Entity.DettagliMovimentazione.Master
								.OrderByDescending(a => a.Lotto)
								.ToList();
						}
					}
					else
					{
						if (!this.Entity.CriterioScaricoManualeDiscendente)
						{
							rigaDettagliConOrdinamento =
								this.Entity.DettagliMovimentazione.Master
								.OrderBy(a => a.Matricola)
								.ToList();
						}
						else
						{
							rigaDettagliConOrdinamento =
								this.Entity.DettagliMovimentazione.Master
								.OrderByDescending(a => a.Matricola)
								.ToList();
						}
					}

					// The new numbers follow the sorted order, so the displayed detail numbers
					// always run 1..n after a sort.
					rigaDettagliConOrdinamento
						.ForEach(a => a.NrDettaglioMovimentazione = nrDett++);

					// The whole collection is replaced, not reordered in place, so references to
					// the old list no longer reflect the grid.
					this.Entity.DettagliMovimentazione = new ObservableList1N<RigaDettaglioDisponibilitaDettagli, RigaMovimentiDettagli>(rigaDettagliConOrdinamento, movimentiDettagli, relationInfo);

				}
				break;

				case CriterioScaricoManuale.OrdineCoordinate:
				{
					if (!this.Entity.CriterioScaricoManualeDiscendente)
					{
						// Lexicographic order: X first, then Y, Z and W break ties.
						rigaDettagliConOrdinamento =
							this.Entity.DettagliMovimentazione.Master
							.OrderBy(a => a.CoordinataX)
							.ThenBy(a => a.CoordinataY)
							.ThenBy(a => a.CoordinataZ)
							.ThenBy(a => a.CoordinataW)

							.ToList();
					}
					else
					{
						rigaDettagliConOrdinamento =
							this.Entity.DettagliMovimentazione.Master
							.OrderByDescending(a => a.CoordinataX)
							.ThenByDescending(a => a.CoordinataY)
							.ThenByDescending(a => a.CoordinataZ)
							.ThenByDescending(a => a.CoordinataW)

							.ToList();
					}

					rigaDettagliConOrdinamento
						.ForEach(a => a.NrDettaglioMovimentazione = nrDett++);

					this.Entity.DettagliMovimentazione = new ObservableList1N<RigaDettaglioDisponibilitaDettagli, RigaMovimentiDettagli>(rigaDettagliConOrdinamento, movimentiDettagli, relationInfo);

				}
				break;

				case CriterioScaricoManuale.OrdineCoordinateLotto:
				{
					if (this.Entity.ParametriDettagli.GestitoLotti)
					{
						if (!this.Entity.CriterioScaricoManualeDiscendente)
						{
							// The lot decides the order first, and the coordinates only order rows
							// that share a lot.
							rigaDettagliConOrdinamento =
								this.Entity.DettagliMovimentazione.Master
								.OrderBy(a => a.Lotto)
								.ThenBy(a => a.CoordinataX)
								.ThenBy(a => a.CoordinataY)
								.ThenBy(a => a.CoordinataZ)
								.ThenBy(a => a.CoordinataW)
								.ToList();
						}
						else
						{
							rigaDettagliConOrdinamento =
								this.Entity.DettagliMovimentazione.Master
								.OrderByDescending(a => a.Lotto)
								.ThenByDescending(a => a.CoordinataX)
								.ThenByDescending(a => a.CoordinataY)
								.ThenByDescending(a => a.CoordinataZ)
								.ThenByDescending(a => a.CoordinataW)
								.ToList();
						}
					}
					else
					{
						if (!this.Entity.CriterioScaricoManualeDiscendente)
						{
							// Non-lot products use the serial as the first key, with the
							// coordinates as tie-breakers.
							rigaDettagliConOrdinamento =
								this.Entity.DettagliMovimentazione.Master
								.OrderBy(a => a.Matricola)
								.ThenBy(a => a.CoordinataX)
								.ThenBy(a => a.CoordinataY)
								.ThenBy(a => a.CoordinataZ)
								.ThenBy(a => a.CoordinataW)
								.ToList();
						}
						else
						{
							rigaDettagliConOrdinamento =
								this.Entity.DettagliMovimentazione.Master
								.OrderByDescending(a => a.Matricola)
								.ThenByDescending(a => a.CoordinataX)
								.ThenByDescending(a => a.CoordinataY)
								.ThenByDescending(a => a.CoordinataZ)
								.ThenByDescending(a => a.CoordinataW)
								.ToList();
						}
					}

					rigaDettagliConOrdinamento
						.ForEach(a => a.NrDettaglioMovimentazione = nrDett++);

					this.Entity.DettagliMovimentazione = new ObservableList1N<RigaDettaglioDisponibilitaDettagli, RigaMovimentiDettagli>(rigaDettagliConOrdinamento, movimentiDettagli, relationInfo);

				}
				break;

				case CriterioScaricoManuale.OrdineGiacenzaDecrescente:
				{
					if (!this.Entity.CriterioScaricoManualeDiscendente)
					{
						// Sorts by stock quantity, ascending unless the descending flag is set.
						rigaDettagliConOrdinamento =
							this.Entity.DettagliMovimentazione.Master
							.OrderBy(a => a.QtaGiacenza)
							.ToList();
					}
					else
					{
						rigaDettagliConOrdinamento =
							this.Entity.DettagliMovimentazione.Master
							.OrderByDescending(a => a.QtaGiacenza)
							.ToList();
					}

					nrDett = 1;
					rigaDettagliConOrdinamento
						.ForEach(a => a.NrDettaglioMovimentazione = nrDett++);

					this.Entity.DettagliMovimentazione = new ObservableList1N<RigaDettaglioDisponibilitaDettagli, RigaMovimentiDettagli>(rigaDettagliConOrdinamento, movimentiDettagli, relationInfo);
				}
				break;

				case CriterioScaricoManuale.OrdineDataScadenza:
				{
					if (!this.Entity.CriterioScaricoManualeDiscendente)
					{
						// Rows without an expiry date are mapped to DateTime.MaxValue, so they
						// come last in ascending order and first in descending order.
						rigaDettagliConOrdinamento =
							this.Entity.DettagliMovimentazione.Master
							.OrderBy(a => DBHelper
										.IsNullDate(a.DataScadenza) ? DateTime.MaxValue : a.DataScadenza)
							.ToList();
					}
					else
					{
						rigaDettagliConOrdinamento =
							this.Entity.DettagliMovimentazione.Master
							.OrderByDescending(a => DBHelper
										.IsNullDate(a.DataScadenza) ? DateTime.MaxValue : a.DataScadenza)
							.ToList();
					}

					nrDett = 1;
					rigaDettagliConOrdinamento
						.ForEach(a => a.NrDettaglioMovimentazione = nrDett++);

					this.Entity.DettagliMovimentazione = new ObservableList1N<RigaDettaglioDisponibilitaDettagli, RigaMovimentiDettagli>(rigaDettagliConOrdinamento, movimentiDettagli, relationInfo);
				}
				break;

				case CriterioScaricoManuale.OrdineCoordinateLottoDecrescente:
				{
					// Sorts by load date ascending, whatever the flag, with rows lacking a load
					// date placed last.
					rigaDettagliConOrdinamento =
							this.Entity.DettagliMovimentazione.Master
							.OrderBy(a => DBHelper
										.IsNullDate(a.DataCarico) ? DateTime.MaxValue : a.DataCarico)
							.ToList();

					nrDett = 1;
					rigaDettagliConOrdinamento
						.ForEach(a => a.NrDettaglioMovimentazione = nrDett++);

					this.Entity.DettagliMovimentazione = new ObservableList1N<RigaDettaglioDisponibilitaDettagli, RigaMovimentiDettagli>(rigaDettagliConOrdinamento, movimentiDettagli, relationInfo);
				}
				break;

				default:
				{
					return;
				}
			}
		}

		/// <summary>
		/// Clears every row, then fills the rows with positive stock in their current list order,
		/// which ImpostaOrdinamento sets, until the requested quantity is used up.
		/// </summary>
		private void PreselezionaDettagli()
		{
			this.Entity.DettagliMovimentazione.Master
				.ToList()
				.ForEach(a =>
				{
					a.QtaDettaglio = 0;
					a.QtaDettaglioBase = 0;
				});

			decimal qtaPrelevare = this.Entity.QtaDaSelezionare;
			// The base target is QtaDaSelezionare times FattoreConversione, rounded by
			// ProdottiBase.ArrotondaQuantita.
			decimal qtaPrelevareBase = ProdottiBase.ArrotondaQuantita(this.Entity.QtaDaSelezionare * this.Entity.ParametriDettagli.FattoreConversione);

			foreach (RigaDettaglioDisponibilitaDettagli rigaDettCorrente in this.Entity.DettagliMovimentazione.Master.Where(a => a.QtaGiacenza > 0))
			{
				// A row with more stock than is still needed takes just the remainder; otherwise
				// it takes all its stock. For example, needing 10 with stocks 4, 3 and 8 gives 4,
				// 3 and 3.
				if (rigaDettCorrente.QtaGiacenza > qtaPrelevare)
				{
					rigaDettCorrente.QtaDettaglio = qtaPrelevare;
					rigaDettCorrente.QtaDettaglioBase = qtaPrelevareBase;
				}
				else
				{
					rigaDettCorrente.QtaDettaglio = rigaDettCorrente.QtaGiacenza;
					rigaDettCorrente.QtaDettaglioBase = rigaDettCorrente.QtaGiacenzaBase;
				}

				qtaPrelevare -= rigaDettCorrente.QtaDettaglio;
				qtaPrelevareBase -= rigaDettCorrente.QtaDettaglioBase;

				// The loop stops on the base-unit remainder reaching 0 or below, not on the
				// main-unit one.
				if (qtaPrelevareBase <= 0)
				{
					break;
				}
			}

			// The leftover is written back, so it stays positive when stock runs short. For
			// example, needing 10 with stocks 4 and 3 leaves 3.
			this.Entity.QtaDaSelezionare = qtaPrelevare;
			this.Entity.QtaDaSelezionareBase = qtaPrelevareBase;

			this.Entity.QtaSelezionata = this.Entity.DettagliMovimentazione.Master.Sum(a => a.QtaDettaglio);
		}

		private void ScaricaDettaglio(RigaDettaglioMovimentazioneBase riga)
		{
			if (riga != null && riga.QtaGiacenza > 0)
			{
				// Takes the stock minus the part available but not invoiced. For example, stock 10
				// with 2 not invoiced sets 8. The base quantity is computed the same way.
				riga.QtaDettaglio = riga.QtaGiacenza - riga.QtaDisponibileNonFatturata;
				riga.QtaDettaglioBase = riga.QtaGiacenzaBase - riga.QtaDisponibileNonFatturataBase;

				if (riga.NrDettaglioMovimentazione == 0)
				{
					// A row numbered 0 gets one more than the highest number in the grid; for
					// example, a maximum of 5 gives 6.
					riga.NrDettaglioMovimentazione = this.Entity.DettagliMovimentazione.Master.Max(a => a.NrDettaglioMovimentazione) + 1;
				}

				// Recomputes the selected total over all rows after the change.
				this.Entity.QtaSelezionata = this.Entity.DettagliMovimentazione.Master.Sum(a => a.QtaDettaglio);
			}
		}

		private void AbilitaColonne()
		{
			// Only the identifying columns are locked here; the quantity and load-coordinate cells
			// are left as configured elsewhere.
			this.RigheDettagliMaster_Lotto.IsReadOnly = true;
			this.RigheDettagliMaster_Matricola.IsReadOnly = true;
			this.RigheDettagliMaster_MatricolaEsterna.IsReadOnly = true;
			this.RigheDettagliMaster_Variante1.IsReadOnly = true;
			this.RigheDettagliMaster_Variante2.IsReadOnly = true;
			this.RigheDettagliMaster_Variante3.IsReadOnly = true;
			this.RigheDettagliMaster_Variante4.IsReadOnly = true;
			this.RigheDettagliMaster_Variante5.IsReadOnly = true;
			this.RigheDettagliMaster_CoordinataX.IsReadOnly = true;
			this.RigheDettagliMaster_CoordinataY.IsReadOnly = true;
			this.RigheDettagliMaster_CoordinataZ.IsReadOnly = true;
			this.RigheDettagliMaster_CoordinataW.IsReadOnly = true;
		}
	}
}
