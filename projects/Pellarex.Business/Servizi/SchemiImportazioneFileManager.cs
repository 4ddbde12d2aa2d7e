/*
 * Keeps the options of a file import schema card consistent with its file family (TipoFamiglia)
 * and file extension (Estensione). It does this by toggling read-only flags, hidden combo values
 * and a hidden grid column, and in some cases by overwriting entity values with a compatible
 * choice. OnDataLoaded applies the whole rule set once data arrives, and OnDataChanged reapplies
 * the part tied to the property that changed. Both rely on the shared helpers ImpostaEstensione
 * and ImpostaVisibilitaColonne. The rules feed each other: ImpostaEstensione can change
 * TipoFamiglia, and the TipoFamiglia branch can change Estensione. Row edits pass through
 * Righe_BeforeDataEdit, which can cancel them.
 */
namespace Pellarex.Servizi
{
	using Pellarex.Common;
	using Pellarex.Enum;
	using Pellarex.EstroAF;
	using Pellarex.EstroAF.Core;
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// DataManager per SchemiImportazioneFileManager
	/// </summary>
	public class SchemiImportazioneFileManager : UIManagerBase
	{
		#region Protected Properties-Fields

		/// <summary>
		/// Created in OnInit; when the family changes to an order type, its AlbeTor is also used to
		/// read company sales or purchase parameters.
		/// </summary>
		protected CardCommand mServerCommand;

		#endregion Protected Properties-Fields

		#region Public Constructors

		public SchemiImportazioneFileManager()
		{
		}

		#endregion Public Constructors

		#region Public Properties

		/// <summary>
		///		Entity this manager works on
		/// </summary>
		public new SchemiImportazioneFileEntity Entity
		{
			// The as cast yields null when mEntity is not a SchemiImportazioneFileEntity, instead
			// of throwing.
			get { return this.mEntity as SchemiImportazioneFileEntity; }
		}

		/// <summary>
		///		This control is used to manage the value Estensione.
		/// </summary>
		public ComboControlDescriptor Estensione { get; protected set; }
		/// <summary>
		///		This control is used to manage the value TipoFamiglia.
		/// </summary>
		public ComboControlDescriptor TipoFamiglia { get; protected set; }
		/// <summary>
		///		This control is used to manage the value TipoDecodifica.
		/// </summary>
		public ComboControlDescriptor TipoDecodifica { get; protected set; }
		/// <summary>
		///		This control is used to manage the value TipoSeparatore.
		/// </summary>
		public ControlDescriptor TipoSeparatore { get; protected set; }
		/// <summary>
		///		This control is used to manage the value LunghezzaFissa.
		/// </summary>
		public ControlDescriptor LunghezzaFissa { get; protected set; }
		/// <summary>
		///		This control is used to manage the value AggiungiArticoliNuovi.
		/// </summary>
		public ControlDescriptor AggiungiArticoliNuovi { get; protected set; }
		/// <summary>
		///		This control is used to manage the value AggiungiDettagliNuovi.
		/// </summary>
		public ControlDescriptor AggiungiDettagliNuovi { get; protected set; }
		/// <summary>
		///		This control is used to manage the value AggiornaDescrizione.
		/// </summary>
		public ControlDescriptor AggiornaDescrizione { get; protected set; }
		/// <summary>
		///		This control is used to manage the value AggiornaPrezziSconti.
		/// </summary>
		public ControlDescriptor AggiornaPrezziSconti { get; protected set; }

		/// <summary>
		///		This control is used to manage the value Entity.Righe.
		/// </summary>
		public GridControlDescriptor Righe { get; protected set; }
		/// <summary>
		///		This control is used to manage the property Entity.Righe.CodiceCampo.
		/// </summary>
		public CodeControlDescriptor Righe_CodiceCampo { get; protected set; }
		/// <summary>
		///		This control is used to manage the value Entity.Righe.DescrizioneXls.
		/// </summary>
		public TextControlDescriptor Righe_DescrizioneXls { get; protected set; }

		#endregion Public Properties

		#region Public Methods

		#region UIManagerBase implementation

		/// <summary>
		/// The grid and code descriptors must already be assigned here, since this wires the row
		/// edit guard plus the browser filter and view for field codes.
		/// </summary>
		public override void OnInit()
		{
			this.mServerCommand = this.CreateCommand<CardCommand>();

			this.Righe.BeforeDataEdit = this.Righe_BeforeDataEdit;

			this.Righe_CodiceCampo.BrowserFilter = this.Righe_CodiceCampo_BrowserFilter;

			this.Righe_CodiceCampo.ViewName = "CampiSchemiImportazioneFile";
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			// Fixed-length records have no separator, so the separator stays locked while
			// LunghezzaFissa is set.
			this.TipoSeparatore.IsReadOnly = this.Entity.LunghezzaFissa;

			// On load the family is locked only for template-based schemas with more than one row;
			// after Duplicate, Modify or any row change the stricter rule Count > 0 applies.
			this.TipoFamiglia.IsReadOnly = this.Entity.Righe.Count > 1 && this.Entity.FromTemplate;

			// The article update options are editable only for FilePerArticoli not read as Xls:
			// FilePerArticoli with Txt is editable, FilePerArticoli with Xls is locked, and Ordine
			// with Txt is locked.
			this.AggiungiArticoliNuovi.IsReadOnly = this.Entity.TipoFamiglia != TipoFamigliaSchemaImportazioneFile.FilePerArticoli || this.Entity.Estensione == TipoEstensioneFileImportazione.Xls;
			this.AggiungiDettagliNuovi.IsReadOnly = !(this.Entity.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.FilePerDettagli);
			this.AggiornaDescrizione.IsReadOnly = this.Entity.TipoFamiglia != TipoFamigliaSchemaImportazioneFile.FilePerArticoli || this.Entity.Estensione == TipoEstensioneFileImportazione.Xls;
			this.AggiornaPrezziSconti.IsReadOnly = this.Entity.TipoFamiglia != TipoFamigliaSchemaImportazioneFile.FilePerArticoli || this.Entity.Estensione == TipoEstensioneFileImportazione.Xls;

			this.TipoDecodifica.IsReadOnly = this.Entity.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.FilePerDettagli || this.Entity.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.Contabile;
			// For FilePerDettagli and Contabile the decoding is both locked and forced to
			// AnagraficaProdotti, so any other stored value is overwritten on load.
			if (this.Entity.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.FilePerDettagli || this.Entity.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.Contabile)
			{
				this.Entity.TipoDecodifica = TipoDecodificaProdottiFile.AnagraficaProdotti;
			}

			this.ImpostaVisibilitaColonne();

			// The hidden decoding list is rebuilt on each load, with Ristampe as its only entry.
			this.TipoDecodifica.HiddenValues.Clear();
			this.TipoDecodifica.HiddenValues.Add((int)TipoDecodificaProdottiFile.Ristampe);

			// Runs after the locks above and may change TipoFamiglia, which is why the Estensione
			// hidden list is rebuilt only afterwards, against the family as it now stands.
			this.ImpostaEstensione();

			this.Estensione.HiddenValues.Clear();

			if (this.Entity.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.FilePerArticoli)
			{
				this.Estensione.HiddenValues.Add((int)TipoEstensioneFileImportazione.Xls);
			}
		}


		protected override void OnAfterAction(string action)
		{
			base.OnAfterAction(action);


			// After Duplicate or Modify the family becomes locked as soon as the schema has any
			// row.
			if (action == "Duplicate" || action == "Modify")
			{
				this.TipoFamiglia.IsReadOnly = this.Entity.Righe.Count > 0;
			}
		}

		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);

			// Choosing a field code copies its description from the browser's last result;
			// clearing the code blanks the description.
			if (e.Property == "CodiceCampo")
			{
				RigaSchemaImportazione riga = e.CurrentItem as RigaSchemaImportazione;

				if (string.IsNullOrWhiteSpace(riga.CodiceCampo))
				{
					riga.Descrizione = string.Empty;

					if (this.Entity.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.FilePerDettagli || this.Entity.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.Contabile)
					{
						riga.DescrizioneXls = string.Empty;
					}
				}
				else
				{
					riga.Descrizione = this.Righe_CodiceCampo.LastBrowserResult.Description;

					// For FilePerDettagli and Contabile the Xls column name mirrors the chosen
					// field code, and is blanked with it.
					if (this.Entity.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.FilePerDettagli || this.Entity.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.Contabile)
					{
						riga.DescrizioneXls = riga.CodiceCampo;
					}
				}

				// With AggiornaArticoliNuovi or AggiornaDescrizione set, a row whose description
				// is exactly "Descrizione" becomes mandatory; this never sets Obbligatorio back to
				// false.
				if (this.Entity.AggiornaArticoliNuovi || this.Entity.AggiornaDescrizione)
				{
					if (riga.Descrizione == "Descrizione")
					{
						riga.Obbligatorio = true;
					}
				}
			}

			// Runs for every row change, not only code changes, so adding a first row locks the
			// family.
			this.TipoFamiglia.IsReadOnly = this.Entity.Righe.Count > 0;
		}


		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property)
			{
				case "LunghezzaFissa":
					// Turning fixed length on clears and locks the separator; turning it off only
					// unlocks it and leaves it empty.
					if (this.Entity.LunghezzaFissa)
					{
						this.TipoSeparatore.IsReadOnly = true;
						this.Entity.TipoSeparatore = string.Empty;
					}
					else
					{
						this.TipoSeparatore.IsReadOnly = false;
					}
					break;
				case "Estensione":
					this.ImpostaEstensione();
					break;
				// Recomputes the same locks as OnDataLoaded for the new family, then narrows the
				// extensions it may use.
				case "TipoFamiglia":
					this.AggiungiArticoliNuovi.IsReadOnly = this.Entity.TipoFamiglia != TipoFamigliaSchemaImportazioneFile.FilePerArticoli || this.Entity.Estensione == TipoEstensioneFileImportazione.Xls;
					this.AggiungiDettagliNuovi.IsReadOnly = !(this.Entity.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.FilePerDettagli);
					this.AggiornaDescrizione.IsReadOnly = this.Entity.TipoFamiglia != TipoFamigliaSchemaImportazioneFile.FilePerArticoli || this.Entity.Estensione == TipoEstensioneFileImportazione.Xls;
					this.AggiornaPrezziSconti.IsReadOnly = this.Entity.TipoFamiglia != TipoFamigliaSchemaImportazioneFile.FilePerArticoli || this.Entity.Estensione == TipoEstensioneFileImportazione.Xls;					
					this.TipoDecodifica.IsReadOnly = this.Entity.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.FilePerDettagli || this.Entity.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.Contabile;
					this.ImpostaVisibilitaColonne();
					// The accounting families accept only Xls: Txt and FileCSV are hidden and the
					// extension is forced to Xls. Contabile additionally drops fixed length and
					// the separator.
					if (this.Entity.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.SchemaImportazioneContabileAnalitico ||
						this.Entity.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.SchemaImportazioneContabileSintetico ||
						this.Entity.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.Contabile)
					{
						this.Estensione.HiddenValues.Add((int)TipoEstensioneFileImportazione.Txt);
						this.Estensione.HiddenValues.Add((int)TipoEstensioneFileImportazione.FileCSV);
						this.Entity.Estensione = TipoEstensioneFileImportazione.Xls;

						if (this.Entity.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.Contabile)
						{
							this.LunghezzaFissa.IsReadOnly = true;
							this.Entity.LunghezzaFissa = false;

							this.TipoSeparatore.IsReadOnly = true;
							this.Entity.TipoSeparatore = string.Empty;
						}
					}
					else if (this.Entity.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.FilePerArticoli)
					{
						this.Estensione.HiddenValues.Add((int)TipoEstensioneFileImportazione.Xls);

						if (this.Entity.Estensione == TipoEstensioneFileImportazione.Xls)
						{
							this.Entity.Estensione = TipoEstensioneFileImportazione.Txt;
						}
					}
					else
					{
						// Any other family is offered every extension.
						this.Estensione.HiddenValues.Clear();
					}

					// Order families take their discount count from the company sales or purchase
					// parameters; Righe_CodiceCampo_BrowserFilter then uses NumeroSconti to hide
					// unused discount fields.
					if (this.Entity.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.Ordine ||
					this.Entity.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.OrdineMargine)
					{
						ParametriAziendaVendite parametri = AlbeTorCommon.GetParametriAziendaVendite(this.mServerCommand.AlbeTor);
						this.Entity.NumeroSconti = parametri.NumeroScontiVendita;
					}
					else if (this.Entity.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.OrdineAcquisto)
					{
						ParametriAziendaAcquisti parametri = AlbeTorCommon.GetParametriAziendaAcquisti(this.mServerCommand.AlbeTor);
						this.Entity.NumeroSconti = parametri.NumeroScontiAcquisto;
					}
					break;
					
			}

			
		}


		#endregion UIManagerBase implementation
		/// <summary>
		/// DescrizioneXls is shown and editable only for FilePerDettagli or Contabile read as Xls,
		/// and hidden and locked in every other case. The column list is cleared first, so it
		/// reflects only the current state.
		/// </summary>
		private void ImpostaVisibilitaColonne()
		{
			this.Righe.HiddenColumns.Clear();
			if (this.Entity.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.FilePerDettagli || this.Entity.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.Contabile)
			{
				if (this.Entity.Estensione == TipoEstensioneFileImportazione.Xls)
				{
					this.Righe_DescrizioneXls.IsReadOnly = false;
				}
				else
				{
					this.Righe_DescrizioneXls.IsReadOnly = true;
					this.Righe.HiddenColumns.Add("DescrizioneXls");
				}
			}
			else
			{
				this.Righe_DescrizioneXls.IsReadOnly = true;
				this.Righe.HiddenColumns.Add("DescrizioneXls");
			}
		}
		/// <summary>
		/// Applies the extension rules: the locks on two article options, column visibility, which
		/// families are offered, and a switch of TipoFamiglia to a family still offered.
		/// AggiornaPrezziSconti is not recomputed here.
		/// </summary>
		private void ImpostaEstensione()
		{
			this.AggiungiArticoliNuovi.IsReadOnly = this.Entity.TipoFamiglia != TipoFamigliaSchemaImportazioneFile.FilePerArticoli || this.Entity.Estensione == TipoEstensioneFileImportazione.Xls;
			this.AggiornaDescrizione.IsReadOnly = this.Entity.TipoFamiglia != TipoFamigliaSchemaImportazioneFile.FilePerArticoli || this.Entity.Estensione == TipoEstensioneFileImportazione.Xls;

			this.ImpostaVisibilitaColonne();

			// Txt allows fixed length and hides the accounting schema families; a selected
			// accounting schema falls back to FilePerArticoli.
			if (this.Entity.Estensione == TipoEstensioneFileImportazione.Txt)
			{
				this.LunghezzaFissa.IsReadOnly = false;
				this.TipoSeparatore.IsReadOnly = this.Entity.LunghezzaFissa;
				this.TipoFamiglia.HiddenValues.Clear();
				this.TipoFamiglia.HiddenValues.Add((int)TipoFamigliaSchemaImportazioneFile.Ristampe);
				this.TipoFamiglia.HiddenValues.Add((int)TipoFamigliaSchemaImportazioneFile.SchemaImportazioneContabileAnalitico);
				this.TipoFamiglia.HiddenValues.Add((int)TipoFamigliaSchemaImportazioneFile.SchemaImportazioneContabileSintetico);

				if (this.Entity.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.SchemaImportazioneContabileAnalitico || this.Entity.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.SchemaImportazioneContabileSintetico)
				{
					this.Entity.TipoFamiglia = TipoFamigliaSchemaImportazioneFile.FilePerArticoli;
				}
			}

			// CSV and Xls never use fixed length or a separator, so both are cleared and locked.
			if (this.Entity.Estensione == TipoEstensioneFileImportazione.FileCSV || this.Entity.Estensione == TipoEstensioneFileImportazione.Xls)
			{
				this.LunghezzaFissa.IsReadOnly = true;
				this.Entity.LunghezzaFissa = false;
				this.TipoSeparatore.IsReadOnly = true;
				this.Entity.TipoSeparatore = string.Empty;

				if (this.Entity.Estensione == TipoEstensioneFileImportazione.FileCSV)
				{
					this.TipoFamiglia.HiddenValues.Clear();
					this.TipoFamiglia.HiddenValues.Add((int)TipoFamigliaSchemaImportazioneFile.Ristampe);
					this.TipoFamiglia.HiddenValues.Add((int)TipoFamigliaSchemaImportazioneFile.SchemaImportazioneContabileAnalitico);
					this.TipoFamiglia.HiddenValues.Add((int)TipoFamigliaSchemaImportazioneFile.SchemaImportazioneContabileSintetico);

					if (this.Entity.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.SchemaImportazioneContabileAnalitico || this.Entity.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.SchemaImportazioneContabileSintetico)
					{
						this.Entity.TipoFamiglia = TipoFamigliaSchemaImportazioneFile.FilePerArticoli;
					}
				}
				else
				{
					// Xls hides FilePerArticoli; a selected FilePerArticoli is replaced by
					// SchemaImportazioneContabileSintetico when Contabilita is licensed, otherwise
					// by Ordine.
					this.TipoFamiglia.HiddenValues.Clear();
					this.TipoFamiglia.HiddenValues.Add((int)TipoFamigliaSchemaImportazioneFile.Ristampe);
					this.TipoFamiglia.HiddenValues.Add((int)TipoFamigliaSchemaImportazioneFile.FilePerArticoli);

					if (this.Entity.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.FilePerArticoli)
					{
						if (LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
						{
							this.Entity.TipoFamiglia = TipoFamigliaSchemaImportazioneFile.SchemaImportazioneContabileSintetico;
						}
						else
						{
							this.Entity.TipoFamiglia = TipoFamigliaSchemaImportazioneFile.Ordine;
						}
					}
				}
			}

			// These three families are hidden whatever the extension, and are appended after the
			// branch lists that clear it.
			this.TipoFamiglia.HiddenValues.Add((int)TipoFamigliaSchemaImportazioneFile.OrdineSalute);
			this.TipoFamiglia.HiddenValues.Add((int)TipoFamigliaSchemaImportazioneFile.OrdineSaluteAcquisto);
			this.TipoFamiglia.HiddenValues.Add((int)TipoFamigliaSchemaImportazioneFile.OrdineMargineAcquisto);
		}

		/// <summary>
		/// For SchemaImportazioneContabileAnalitico the four amount fields cannot be made
		/// mandatory. Unchecking one clears the flag directly, while checking one is cancelled with
		/// a message. A row with a null code cancels with a request to fill the code first; other
		/// codes and families pass unchanged.
		/// </summary>
		protected virtual void BeforeDataEdit_SchemaContabile(BeforeDataEditArg args)
		{
			if (args.Property == "Obbligatorio")
			{
				if (this.Entity.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.SchemaImportazioneContabileAnalitico)
				{
					RigaSchemaImportazione riga = args.CurrentItem as RigaSchemaImportazione;

					string codice = riga.CodiceCampo;
					switch (codice)
					{
						case "ImportoDare":
						case "ImportoAvere":
						case "ImportoDareVB":
						case "ImportoAvereVB":
							if(riga.Obbligatorio)
							{
								riga.Obbligatorio = false;
							}
							else
							{
								args.CancelMessage = new TextItem("Campo non impostabile come Obbligatorio", -1);
							}
							break;
						case null:
							args.CancelMessage = new TextItem("Valorizzare il Nome del Campo prima di impostarlo come Obbligatorio", -1);
							break;
					}
				}
			}
		}

		protected virtual void Righe_BeforeDataEdit(BeforeDataEditArg args)
		{
			// Length is editable only in fixed-length schemas; the accounting checks then run for
			// every edit.
			if (!this.Entity.LunghezzaFissa && args.Property == "Lunghezza")
			{
				args.CancelMessage = new TextItem("Campo non Editabile", -1);
			}

			this.BeforeDataEdit_SchemaContabile(args);
		}

		/// <summary>
		/// The browser lists only field codes of the current family, and for order families it
		/// hides the discount percentages beyond NumeroSconti. For example, 2 excludes
		/// PercentualeSconto3 and 4, 0 excludes all four, and values above 3 exclude none. Each
		/// exclusion has its own parameter name, though all of them filter the same Codice column.
		/// </summary>
		protected virtual void Righe_CodiceCampo_BrowserFilter(BrowserFilterArg arg)
		{
			arg.Filters.Add(new DataParameter("TipoFamiglia", "TipoFamiglia", null, DataType.Int, Operator.Equal, this.Entity.TipoFamiglia));
			if (this.Entity.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.Ordine || this.Entity.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.OrdineAcquisto || this.Entity.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.OrdineMargine)
			{
				if (this.Entity.NumeroSconti == 1)
				{
					arg.Filters.Add(new DataParameter(@"Codice2", "Codice", null, DataType.String, Operator.NotEqual, "PercentualeSconto2"));
					arg.Filters.Add(new DataParameter(@"Codice3", "Codice", null, DataType.String, Operator.NotEqual, "PercentualeSconto3"));
					arg.Filters.Add(new DataParameter(@"Codice4", "Codice", null, DataType.String, Operator.NotEqual, "PercentualeSconto4"));
				}
				else if (this.Entity.NumeroSconti == 2)
				{
					arg.Filters.Add(new DataParameter(@"Codice3", "Codice", null, DataType.String, Operator.NotEqual, "PercentualeSconto3"));
					arg.Filters.Add(new DataParameter(@"Codice4", "Codice", null, DataType.String, Operator.NotEqual, "PercentualeSconto4"));
				}
				else if (this.Entity.NumeroSconti == 3)
				{
					arg.Filters.Add(new DataParameter(@"Codice4", "Codice", null, DataType.String, Operator.NotEqual, "PercentualeSconto4"));
				}
				else if (this.Entity.NumeroSconti == 0)
				{
					arg.Filters.Add(new DataParameter(@"Codice1", "Codice", null, DataType.String, Operator.NotEqual, "PercentualeSconto1"));
					arg.Filters.Add(new DataParameter(@"Codice2", "Codice", null, DataType.String, Operator.NotEqual, "PercentualeSconto2"));
					arg.Filters.Add(new DataParameter(@"Codice3", "Codice", null, DataType.String, Operator.NotEqual, "PercentualeSconto3"));
					arg.Filters.Add(new DataParameter(@"Codice4", "Codice", null, DataType.String, Operator.NotEqual, "PercentualeSconto4"));
				}
			}
		}
		#endregion Public Methods
	}
}
