/*
 * Builds a ConfiguratoreProdotto entity that describes one product configuration, so that its
 * variant and option choices can be shown and edited. CreateEDI makes the instance and
 * FillConfiguratoreProdotto fills it in a fixed order: first the parameter values, then the saved
 * configuration when IdConfigurazione is non-zero, then the variant definition of the article, its
 * category rows, the values of each category with their selection flags, and the configuration
 * rules. Every step reads and writes the shared mEntityInstance, so the order matters. The
 * category rows must exist before values are queried, and the parameter slots must be read before
 * values can be preselected from them.
 */
namespace Pellarex.Vendite
{
	using Pellarex.Common;
	using Pellarex.Enum;
	using Pellarex.EstroAF;
	using Pellarex.EstroAF.Engines;
	using Pellarex.EstroAF.Factories;
	using System;
	using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Entity data info provider for ConfiguratoreProdotto. Its virtual steps can be overridden one
    /// by one, but each expects the entity state left by the steps that run before it in
    /// FillConfiguratoreProdotto.
    /// </summary>
    public class ConfiguratoreProdottoDataInfoProvider : EntityDataInfoProviderBase
	{
		#region Fields

		/// <summary>
		/// Entity being built. It is replaced on every CreateEDI call, and every protected step
		/// works on it rather than on a returned value.
		/// </summary>
		protected ConfiguratoreProdotto mEntityInstance;

		#endregion

		#region Methods

		/// <summary>
		/// Returns the same type whatever EDI name is passed.
		/// </summary>
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(ConfiguratoreProdotto);
		}

		/// <summary>
		/// Declares the parameter type that CreateEDI expects to find in EDIParam.
		/// </summary>
		protected override Type GetGenericParameterType(string ediName)
		{
			return typeof(ConfiguratoreProdottoParamEntity);
		}

		/// <summary>
		/// Entry point that creates and fills the entity. The cast uses `as`, so EDIParam must hold
		/// a ConfiguratoreProdottoParamEntity; any other type gives null, and
		/// FillConfiguratoreProdotto reads the parameter's members directly.
		/// </summary>
		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			ConfiguratoreProdottoParamEntity parametri = this.EDIParam as ConfiguratoreProdottoParamEntity;

            // The instance has to exist before filling, because every fill step writes into
            // mEntityInstance instead of returning values.
            this.mEntityInstance = this.CreateEntityInstance();

            this.FillConfiguratoreProdotto(parametri);

			return this.mEntityInstance;
		}

		/// <summary>
		/// Hook that lets a derived provider supply a subclass of ConfiguratoreProdotto while
		/// reusing the whole fill sequence.
		/// </summary>
		protected virtual ConfiguratoreProdotto CreateEntityInstance()
		{
			return new ConfiguratoreProdotto();
		}

		/// <summary>
		/// Copies the caller's values, overlays the saved configuration when there is one, and then
		/// runs the four loading steps. Articolo and ArticoloBaseVariante from the parameters are
		/// only a starting point; the saved configuration and DeterminaArticoloBaseVariante may
		/// both overwrite them.
		/// </summary>
		protected virtual void FillConfiguratoreProdotto(ConfiguratoreProdottoParamEntity parametri)
		{
			this.mEntityInstance.IdConfigurazione = parametri.IdConfigurazione;
			this.mEntityInstance.Articolo = parametri.Articolo;
			this.mEntityInstance.ArticoloBaseVariante = parametri.ArticoloBaseVariante;
			this.mEntityInstance.DocumentoEntityState = parametri.DocumentoEntityState;
			// These rows are kept as passed. RecuperaRigheConfigurazione later prefers them over
			// the saved rows whenever the list is non-empty.
			this.mEntityInstance.RigheConfigurazioniProdotto = parametri.RigheConfigurazioniProdotto;

            // Starts with an empty object so that CaricaValoriVariantiOpzioniArticolo always gets
            // a non-null argument, even when no lookup happens.
            ConfigurazioneProdotto configurazioneProdotto = new ConfigurazioneProdotto();							
			// Zero means a configuration that has not been saved, so nothing is loaded and the
			// parameter values stand.
			if (this.mEntityInstance.IdConfigurazione != 0)
			{
				configurazioneProdotto = AlbeTorVendite.GetConfigurazioneProdottoArticolo(this.AlbeTor, this.mEntityInstance.IdConfigurazione);
				// Fields are copied only from a valid result. An invalid result leaves the
				// parameter values in place, but the object is still passed on to the selection
				// step.
				if (configurazioneProdotto.IsValid)
				{
					this.mEntityInstance.Descrizione = configurazioneProdotto.Descrizione;
					this.mEntityInstance.DataRegistrazione = configurazioneProdotto.DataRegistrazione;
					// For a saved configuration, the stored article replaces the one from the
					// parameters. This is the article that DeterminaArticoloBaseVariante then
					// looks up.
					this.mEntityInstance.Articolo = configurazioneProdotto.Articolo;
					this.mEntityInstance.ArticoloBaseVariante = configurazioneProdotto.ArticoloBaseVariante;
                    this.mEntityInstance.IdAnagrafica = configurazioneProdotto.IdAnagrafica;
                    // Usage is checked only for a valid saved configuration. In every other case
                    // ConfigurazioneMovimentata keeps the entity's default value.
                    this.mEntityInstance.ConfigurazioneMovimentata = this.ControllaUtilizzoConfigurazione();
                }
			}

			// Order is required: the base variant article chooses the categories, the categories
			// choose which values are queried, and the rules are keyed on the base variant article
			// as well.
			this.DeterminaArticoloBaseVariante();
			this.CaricaCategorieVariantiOpzioniArticolo();
			this.CaricaValoriVariantiOpzioniArticolo(configurazioneProdotto);
            this.CaricaRegoleConfigurazione();
        }

        /// <summary>
        /// Controlla se la configurazione è stata movimentata.
        /// </summary>
        /// <returns>Restituisce true se la configurazione è stata movimentata e quindi c'è almeno un riga di documento dove è presente questa configurazione, false altrimenti.</returns>
        protected virtual bool ControllaUtilizzoConfigurazione()
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dtDoc = new DataTable();
            DataTable dtMps = new DataTable();
            bool configurazioneMovimentata = false;

            if (this.mEntityInstance.IdConfigurazione != 0)
            {
                DataParameters param = new DataParameters();
                // One parameter collection is built and reused for both queries, since both filter
                // on the same configuration id.
                param.Add(new DataParameter("@IdConfigurazione", DataType.Int, mEntityInstance.IdConfigurazione));

                StringBuilder sqlText = new StringBuilder();
                sqlText.Append("SELECT * ");
                sqlText.Append("FROM ATTDocRighe R ");
                sqlText.Append("WHERE R.IdConfigurazione = @IdConfigurazione ");

                // All columns are read, but only the row count of the result is used.
                dataDB.ExecuteRead(dtDoc, sqlText.ToString(), param);

                sqlText = new StringBuilder();
                sqlText.Append("SELECT * ");
                sqlText.Append("FROM PRDMpsRighe R ");
                sqlText.Append("WHERE R.IdConfigurazione = @IdConfigurazione ");

                dataDB.ExecuteRead(dtMps, sqlText.ToString(), param);

                // The configuration counts as used if it appears in at least one document row or
                // one MPS row. For example, zero document rows and two MPS rows give true.
                configurazioneMovimentata = (dtDoc.Rows.Count > 0 || dtMps.Rows.Count > 0);
            }

            return configurazioneMovimentata;
        }
        /// <summary>
        /// Looks up the variant definition of the current article. When one exists, the article
        /// maps to a base variant article, and the definition supplies five separator / parameter /
        /// variant-code triples plus a sixth separator. When none exists, the article is its own
        /// base and all of those fields are reset. If Articolo is blank, nothing is changed, and
        /// the fields keep whatever values they already had.
        /// </summary>
        protected virtual void DeterminaArticoloBaseVariante()
		{
			if (!string.IsNullOrWhiteSpace(this.mEntityInstance.Articolo))
			{
				StringBuilder sqlText = new StringBuilder();
				sqlText.Append("SELECT * ");
				sqlText.Append("FROM MAGArticoliDefinizioneVariante ADV ");
				sqlText.Append("WHERE ADV.CodArt = @CodArt ");

				DataParameters param = new DataParameters();
				DataDB dataDB = DataDBFactory.DBCreate();
				DataTable dt = new DataTable();

				param.Add(new DataParameter("@CodArt", DataType.String, this.mEntityInstance.Articolo));

				dataDB.ExecuteRead(dt, sqlText.ToString(), param);
				// Only the first definition row is used if the query returns more than one.
				if (dt.Rows.Count > 0)
				{
					this.mEntityInstance.ArticoloBaseVariante = dt.Rows[0].GetField<string>("CodArtBaseVariante");

					this.mEntityInstance.Separatore1 = dt.Rows[0].GetField<string>("Separatore1");
					// Each ParametroN is a small number that SelezionaVariarntiDaArticoloReale
					// compares with 1 to 5 to decide which CodVarianteParametro slot applies to
					// the category row with IdRiga N.
					this.mEntityInstance.Parametro1 = dt.Rows[0].GetField<short>("Parametro1");
					this.mEntityInstance.CodVarianteParametro1 = dt.Rows[0].GetField<string>("CodVarianteParametro1");

					this.mEntityInstance.Separatore2 = dt.Rows[0].GetField<string>("Separatore2");
					this.mEntityInstance.Parametro2 = dt.Rows[0].GetField<short>("Parametro2");
					this.mEntityInstance.CodVarianteParametro2 = dt.Rows[0].GetField<string>("CodVarianteParametro2");

					this.mEntityInstance.Separatore3 = dt.Rows[0].GetField<string>("Separatore3");
					this.mEntityInstance.Parametro3 = dt.Rows[0].GetField<short>("Parametro3");
					this.mEntityInstance.CodVarianteParametro3 = dt.Rows[0].GetField<string>("CodVarianteParametro3");

					this.mEntityInstance.Separatore4 = dt.Rows[0].GetField<string>("Separatore4");
					this.mEntityInstance.Parametro4 = dt.Rows[0].GetField<short>("Parametro4");
					this.mEntityInstance.CodVarianteParametro4 = dt.Rows[0].GetField<string>("CodVarianteParametro4");

					this.mEntityInstance.Separatore5 = dt.Rows[0].GetField<string>("Separatore5");
					this.mEntityInstance.Parametro5 = dt.Rows[0].GetField<short>("Parametro5");
					this.mEntityInstance.CodVarianteParametro5 = dt.Rows[0].GetField<string>("CodVarianteParametro5");

					this.mEntityInstance.Separatore6 = dt.Rows[0].GetField<string>("Separatore6");
				}
				else
				{
					// With no definition, ArticoloBaseVariante equals Articolo. Zeroing the
					// Parametro fields makes every preselection block in
					// SelezionaVariarntiDaArticoloReale false, because those blocks only test the
					// values 1 to 5.
					this.mEntityInstance.ArticoloBaseVariante = this.mEntityInstance.Articolo;

					this.mEntityInstance.Separatore1 = string.Empty;
					this.mEntityInstance.Parametro1 = 0;
					this.mEntityInstance.CodVarianteParametro1 = string.Empty;

					this.mEntityInstance.Separatore2 = string.Empty;
					this.mEntityInstance.Parametro2 = 0;
					this.mEntityInstance.CodVarianteParametro2 = string.Empty;

					this.mEntityInstance.Separatore3 = string.Empty;
					this.mEntityInstance.Parametro3 = 0;
					this.mEntityInstance.CodVarianteParametro3 = string.Empty;

					this.mEntityInstance.Separatore4 = string.Empty;
					this.mEntityInstance.Parametro4 = 0;
					this.mEntityInstance.CodVarianteParametro4 = string.Empty;

					this.mEntityInstance.Separatore5 = string.Empty;
					this.mEntityInstance.Parametro5 = 0;
					this.mEntityInstance.CodVarianteParametro5 = string.Empty;

					this.mEntityInstance.Separatore6 = string.Empty;
				}
			}
		}

		/// <summary>
		/// Rebuilds the category list for the base variant article. Each row records whether it is
		/// a variant or an option category, its code and whether it is mandatory. Nothing happens
		/// when the base article is blank, and the existing list is kept in that case.
		/// </summary>
		protected virtual void CaricaCategorieVariantiOpzioniArticolo()
		{
			if (!string.IsNullOrWhiteSpace(this.mEntityInstance.ArticoloBaseVariante))
			{
				// Clearing first keeps the rows from doubling if the fill runs again on the same
				// entity.
				this.mEntityInstance.RigheVariantiOpzioniList.Clear();

				List<CategoriaVarianteOpzione> listaCategorieVariantiOpzioni = AlbeTorCommon.GetCategoreVariantiOpzioni(this.AlbeTor, this.mEntityInstance.ArticoloBaseVariante);
				// IdRiga numbers rows from 1 in the order the lookup returns them. For example,
				// three categories get 1, 2 and 3. SelezionaVariarntiDaArticoloReale finds the
				// categories for positions 1 to 5 by these numbers.
				int idRiga = 1;
				foreach (CategoriaVarianteOpzione cvo in listaCategorieVariantiOpzioni)
				{
					RigaVariantiOpzioni rigaVariantiOpzioni = new RigaVariantiOpzioni();
					rigaVariantiOpzioni.IdRiga = idRiga;
					rigaVariantiOpzioni.TipoVarianteOpzione = cvo.TipoVarianteOpzione;
					rigaVariantiOpzioni.NrVarianteOpzione = cvo.NrVarianteOpzione;
					rigaVariantiOpzioni.Codice = cvo.Codice;
					rigaVariantiOpzioni.Descrizione = cvo.Descrizione;
					rigaVariantiOpzioni.Obbligatoria = cvo.Obbligatoria;

					this.mEntityInstance.RigheVariantiOpzioniList.Add(rigaVariantiOpzioni);
					idRiga += 1;
				}
			}
		}

		/// <summary>
		/// Loads every value of every category listed in RigheVariantiOpzioniList, variants first
		/// and then options, each with an IsSelected flag. It then either preselects values from
		/// the article's own codes or restores the selections of an existing configuration.
		/// </summary>
		protected virtual void CaricaValoriVariantiOpzioniArticolo(ConfigurazioneProdotto configurazioneProdotto)
		{
			if (!string.IsNullOrWhiteSpace(this.mEntityInstance.ArticoloBaseVariante))
			{
				DataDB dataDB = DataDBFactory.DBCreate();
				DataParameters param = new DataParameters();

				param.Add(new DataParameter("IdConfigurazione", DataType.Int, this.mEntityInstance.IdConfigurazione));

				// An empty result means there are no variant categories, and the variant query is
				// skipped.
				string concatenaCategorieVarianti = this.ConcatenaCategorieVarianti(TipoVarianteOpzione.Variante);
				if (!string.IsNullOrWhiteSpace(concatenaCategorieVarianti))
				{
					StringBuilder sqlText = new StringBuilder();
					// The LEFT JOIN sets IsSelected to true only when a row of
					// MAGConfigurazioniProdottoRighe for this IdConfigurazione has the same
					// category and IdVariante. Variant values carry zero surcharges and are tagged
					// as type 1.
					sqlText.Append("SELECT DISTINCT IsSelected = CASE WHEN ISNULL(CPR.IdVariante, CAST(0 AS BIT)) = 0 THEN CAST(0 AS BIT) ELSE CAST(1 AS BIT) END, VR.CodCategoriaVariante, VR.IdVariante, VR.CodVariante, VR.Descrizione, ");
					sqlText.Append("MaggPrezzoVend = CAST(0 AS DECIMAL(19,8)), ");
					sqlText.Append("PercMaggPrezzoVend = CAST(0 AS DECIMAL(19,8)), ");
					sqlText.Append("VR.OpzioneBase, VR.FineValidita, TipoVarianteOpzione = 1 ");
					sqlText.Append("FROM MAGVariantiRighe VR ");
					sqlText.Append("LEFT JOIN MAGConfigurazioniProdottoRighe CPR ");
					sqlText.Append("ON VR.CodCategoriaVariante = CPR.CodCategoriaVariante AND VR.IdVariante = CPR.IdVariante ");
					sqlText.Append("AND CPR.IdConfigurazione = @IdConfigurazione ");
					sqlText.AppendFormat("WHERE VR.CodCategoriaVariante IN ({0}) ", concatenaCategorieVarianti);

					// This assignment replaces the whole value list. If the variant query is
					// skipped, the list the entity already holds stays, and the option values are
					// appended to it below.
					this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList = dataDB.ExecuteRead<List<RigaValoriVarianteOpzione>>(sqlText.ToString(), param);
				}

				concatenaCategorieVarianti = this.ConcatenaCategorieVarianti(TipoVarianteOpzione.Opzione);
				if (!string.IsNullOrWhiteSpace(concatenaCategorieVarianti))
				{
					StringBuilder sqlText = new StringBuilder();
					// Option values use the same selection flag, but take both surcharge columns
					// from MAGVariantiRighe and are tagged as type 2.
					sqlText.Append("SELECT DISTINCT IsSelected = CASE WHEN ISNULL(CPR.IdVariante, CAST(0 AS BIT)) = 0 THEN CAST(0 AS BIT) ELSE CAST(1 AS BIT) END, VR.CodCategoriaVariante, VR.IdVariante, VR.CodVariante, VR.Descrizione, ");
					sqlText.Append("MaggPrezzoVend = VR.MaggPrezzoVend, ");
					sqlText.Append("PercMaggPrezzoVend = VR.PercMaggPrezzoVend, ");
					sqlText.Append("VR.OpzioneBase, VR.FineValidita, TipoVarianteOpzione = 2 ");
					sqlText.Append("FROM MAGVariantiRighe VR ");
					sqlText.Append("LEFT JOIN MAGConfigurazioniProdottoRighe CPR ");
					sqlText.Append("ON VR.CodCategoriaVariante = CPR.CodCategoriaVariante AND VR.IdVariante = CPR.IdVariante ");
					sqlText.Append("AND CPR.IdConfigurazione = @IdConfigurazione ");
					sqlText.AppendFormat("WHERE VR.CodCategoriaVariante IN ({0}) ", concatenaCategorieVarianti);

					// AddRange appends, so after both queries the list holds the variant values
					// followed by the option values.
					this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.AddRange(dataDB.ExecuteRead<List<RigaValoriVarianteOpzione>>(sqlText.ToString(), param));
				}

				// A new configuration, or a document in the Added state, gets its selections from
				// the article's variant codes. Otherwise the selections stored with the
				// configuration are restored.
				if (
					this.mEntityInstance.IdConfigurazione == 0 ||
					this.mEntityInstance.DocumentoEntityState == CardEntityState.Added)
				{
					this.SelezionaVariarntiDaArticoloReale();
				}
				else
				{
					this.RecuperaRigheConfigurazione(configurazioneProdotto);
				}
			}
		}

		/// <summary>
		/// Marks the values implied by the article's own variant codes. For each category position
		/// N from 1 to 5 (the category row with IdRiga N) and each slot K from 1 to 5, a block
		/// applies when ParametroN equals K and CodVarianteParametroK is not blank. In that case it
		/// selects the first value of that category whose Variante code equals
		/// CodVarianteParametroK, unless such a value is already selected. The match is on the
		/// Variante code, not on IdVariante. Existing selections are never cleared.
		/// </summary>
		protected virtual void SelezionaVariarntiDaArticoloReale()
		{
			// Category position 1. For example, Parametro1 = 1 takes the code in
			// CodVarianteParametro1. The category code comes from the row with IdRiga 1; `?.`
			// gives null when there is no such row.
			if (
				this.mEntityInstance.Parametro1 == 1 &&
				!string.IsNullOrWhiteSpace(this.mEntityInstance.CodVarianteParametro1) &&
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 1).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro1 &&
																					 a.IsSelected).Count() == 0)
			{
				// Take(1) marks at most one row, even if the query returned the same code more
				// than once for the category. ToList is there so ForEach can be used.
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 1).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro1).Take(1).ToList().ForEach(r => r.IsSelected = true); ;
			}
			if (
				this.mEntityInstance.Parametro1 == 2 &&
				!string.IsNullOrWhiteSpace(this.mEntityInstance.CodVarianteParametro2) &&
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 1).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro2 &&
																					 a.IsSelected).Count() == 0)
			{
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 1).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro2).Take(1).ToList().ForEach(r => r.IsSelected = true); ;
			}
			if (
				this.mEntityInstance.Parametro1 == 3 &&
				!string.IsNullOrWhiteSpace(this.mEntityInstance.CodVarianteParametro3) &&
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 1).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro3 &&
																					 a.IsSelected).Count() == 0)
			{
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 1).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro3).Take(1).ToList().ForEach(r => r.IsSelected = true); ;
			}
			if (
				this.mEntityInstance.Parametro1 == 4 &&
				!string.IsNullOrWhiteSpace(this.mEntityInstance.CodVarianteParametro4) &&
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 1).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro4 &&
																					 a.IsSelected).Count() == 0)
			{
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 1).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro4).Take(1).ToList().ForEach(r => r.IsSelected = true); ;
			}
			if (
				this.mEntityInstance.Parametro1 == 5 &&
				!string.IsNullOrWhiteSpace(this.mEntityInstance.CodVarianteParametro5) &&
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 1).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro5 &&
																					 a.IsSelected).Count() == 0)
			{
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 1).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro5).Take(1).ToList().ForEach(r => r.IsSelected = true); ;
			}

			// Category position 2: Parametro2 chooses which of the five code slots applies to the
			// row with IdRiga 2. For example, Parametro2 = 2 uses CodVarianteParametro2.
			if (
				this.mEntityInstance.Parametro2 == 1 &&
				!string.IsNullOrWhiteSpace(this.mEntityInstance.CodVarianteParametro1) &&
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 2).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro1 &&
																					 a.IsSelected).Count() == 0)
			{
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 2).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro1).Take(1).ToList().ForEach(r => r.IsSelected = true); ;
			}
			if (
				this.mEntityInstance.Parametro2 == 2 &&
				!string.IsNullOrWhiteSpace(this.mEntityInstance.CodVarianteParametro2) &&
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 2).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro2 &&
																					 a.IsSelected).Count() == 0)
			{
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 2).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro2).Take(1).ToList().ForEach(r => r.IsSelected = true); ;
			}
			if (
				this.mEntityInstance.Parametro2 == 3 &&
				!string.IsNullOrWhiteSpace(this.mEntityInstance.CodVarianteParametro3) &&
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 2).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro3 &&
																					 a.IsSelected).Count() == 0)
			{
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 2).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro3).Take(1).ToList().ForEach(r => r.IsSelected = true); ;
			}
			if (
				this.mEntityInstance.Parametro2 == 4 &&
				!string.IsNullOrWhiteSpace(this.mEntityInstance.CodVarianteParametro4) &&
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 2).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro4 &&
																					 a.IsSelected).Count() == 0)
			{
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 2).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro4).Take(1).ToList().ForEach(r => r.IsSelected = true); ;
			}
			if (
				this.mEntityInstance.Parametro2 == 5 &&
				!string.IsNullOrWhiteSpace(this.mEntityInstance.CodVarianteParametro5) &&
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 2).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro5 &&
																					 a.IsSelected).Count() == 0)
			{
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 2).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro5).Take(1).ToList().ForEach(r => r.IsSelected = true); ;
			}

			// Category position 3, driven by Parametro3 and matched against the row with IdRiga 3.
			// For example, Parametro3 = 5 uses CodVarianteParametro5.
			if (
				this.mEntityInstance.Parametro3 == 1 &&
				!string.IsNullOrWhiteSpace(this.mEntityInstance.CodVarianteParametro1) &&
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 3).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro1 &&
																					 a.IsSelected).Count() == 0)
			{
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 3).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro1).Take(1).ToList().ForEach(r => r.IsSelected = true); ;
			}
			if (
				this.mEntityInstance.Parametro3 == 2 &&
				!string.IsNullOrWhiteSpace(this.mEntityInstance.CodVarianteParametro2) &&
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 3).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro2 &&
																					 a.IsSelected).Count() == 0)
			{
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 3).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro2).Take(1).ToList().ForEach(r => r.IsSelected = true); ;
			}
			if (
				this.mEntityInstance.Parametro3 == 3 &&
				!string.IsNullOrWhiteSpace(this.mEntityInstance.CodVarianteParametro3) &&
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 3).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro3 &&
																					 a.IsSelected).Count() == 0)
			{
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 3).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro3).Take(1).ToList().ForEach(r => r.IsSelected = true); ;
			}
			if (
				this.mEntityInstance.Parametro3 == 4 &&
				!string.IsNullOrWhiteSpace(this.mEntityInstance.CodVarianteParametro4) &&
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 3).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro4 &&
																					 a.IsSelected).Count() == 0)
			{
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 3).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro4).Take(1).ToList().ForEach(r => r.IsSelected = true); ;
			}
			if (
				this.mEntityInstance.Parametro3 == 5 &&
				!string.IsNullOrWhiteSpace(this.mEntityInstance.CodVarianteParametro5) &&
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 3).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro5 &&
																					 a.IsSelected).Count() == 0)
			{
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 3).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro5).Take(1).ToList().ForEach(r => r.IsSelected = true); ;
			}

			// Category position 4, driven by Parametro4 and matched against the row with IdRiga 4.
			// Each value from 1 to 5 picks the slot with the same number.
			if (
				this.mEntityInstance.Parametro4 == 1 &&
				!string.IsNullOrWhiteSpace(this.mEntityInstance.CodVarianteParametro1) &&
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 4).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro1 &&
																					 a.IsSelected).Count() == 0)
			{
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 4).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro1).Take(1).ToList().ForEach(r => r.IsSelected = true); ;
			}
			if (
				this.mEntityInstance.Parametro4 == 2 &&
				!string.IsNullOrWhiteSpace(this.mEntityInstance.CodVarianteParametro2) &&
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 4).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro2 &&
																					 a.IsSelected).Count() == 0)
			{
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 4).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro2).Take(1).ToList().ForEach(r => r.IsSelected = true); ;
			}
			if (
				this.mEntityInstance.Parametro4 == 3 &&
				!string.IsNullOrWhiteSpace(this.mEntityInstance.CodVarianteParametro3) &&
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 4).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro3 &&
																					 a.IsSelected).Count() == 0)
			{
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 4).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro3).Take(1).ToList().ForEach(r => r.IsSelected = true); ;
			}
			if (
				this.mEntityInstance.Parametro4 == 4 &&
				!string.IsNullOrWhiteSpace(this.mEntityInstance.CodVarianteParametro4) &&
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 4).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro4 &&
																					 a.IsSelected).Count() == 0)
			{
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 4).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro4).Take(1).ToList().ForEach(r => r.IsSelected = true); ;
			}
			if (
				this.mEntityInstance.Parametro4 == 5 &&
				!string.IsNullOrWhiteSpace(this.mEntityInstance.CodVarianteParametro5) &&
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 4).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro5 &&
																					 a.IsSelected).Count() == 0)
			{
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 4).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro5).Take(1).ToList().ForEach(r => r.IsSelected = true); ;
			}

			// Category position 5, driven by Parametro5 and matched against the row with IdRiga 5.
			// Category rows with IdRiga above 5 are never preselected by this method.
			if (
				this.mEntityInstance.Parametro5 == 1 &&
				!string.IsNullOrWhiteSpace(this.mEntityInstance.CodVarianteParametro1) &&
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 5).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro1 &&
																					 a.IsSelected).Count() == 0)
			{
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 5).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro1).Take(1).ToList().ForEach(r => r.IsSelected = true); ;
			}
			if (
				this.mEntityInstance.Parametro5 == 2 &&
				!string.IsNullOrWhiteSpace(this.mEntityInstance.CodVarianteParametro2) &&
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 5).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro2 &&
																					 a.IsSelected).Count() == 0)
			{
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 5).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro2).Take(1).ToList().ForEach(r => r.IsSelected = true); ;
			}
			if (
				this.mEntityInstance.Parametro5 == 3 &&
				!string.IsNullOrWhiteSpace(this.mEntityInstance.CodVarianteParametro3) &&
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 5).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro3 &&
																					 a.IsSelected).Count() == 0)
			{
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 5).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro3).Take(1).ToList().ForEach(r => r.IsSelected = true); ;
			}
			if (
				this.mEntityInstance.Parametro5 == 4 &&
				!string.IsNullOrWhiteSpace(this.mEntityInstance.CodVarianteParametro4) &&
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 5).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro4 &&
																					 a.IsSelected).Count() == 0)
			{
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 5).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro4).Take(1).ToList().ForEach(r => r.IsSelected = true); ;
			}
			if (
				this.mEntityInstance.Parametro5 == 5 &&
				!string.IsNullOrWhiteSpace(this.mEntityInstance.CodVarianteParametro5) &&
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 5).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro5 &&
																					 a.IsSelected).Count() == 0)
			{
				this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(a => a.CategoriaVariante == this.mEntityInstance.RigheVariantiOpzioniList.Where(b => b.IdRiga == 5).FirstOrDefault()?.Codice &&
																					 a.Variante == this.mEntityInstance.CodVarianteParametro5).Take(1).ToList().ForEach(r => r.IsSelected = true); ;
			}
		}

        /// <summary>
        /// Loads the configuration rules of the base variant article, joining each constraint with
        /// its value rows. Every result row pairs two category codes with a pair of variant ids.
        /// Assigning the result replaces the existing list, but when the base article is blank the
        /// previous list is left untouched.
        /// </summary>
        protected virtual void CaricaRegoleConfigurazione()
        {
            if (!string.IsNullOrWhiteSpace(this.mEntityInstance.ArticoloBaseVariante))
            {
                StringBuilder sqlText = new StringBuilder();
                sqlText.Append("SELECT RCVi.CodArt, RCVi.CodCatVariante1, RCVi.CodCatVariante2, RCVi.IdVincolo, ");
                sqlText.Append("RCVa.IdRiga, RCVa.IdVariante1, RCVa.IdVariante2 ");
                sqlText.Append("FROM MAGRegoleConfigurazioneVincoli RCVi ");
                sqlText.Append("INNER JOIN MAGRegoleConfigurazioneValori RCVa ");
                sqlText.Append("ON RCVi.CodArt = RCVa.CodArt AND RCVi.IdVincolo = RCVa.IdVincolo ");
                sqlText.Append("WHERE RCVi.CodArt = @CodArt ");

                DataParameters param = new DataParameters();
                param.Add(new DataParameter("CodArt", DataType.String, this.mEntityInstance.ArticoloBaseVariante));

                DataDB dataDB = DataDBFactory.DBCreate();
                this.mEntityInstance.RigheRegoleConfigurazioneList = dataDB.ExecuteRead <List<RigaRegoleConfigurazione>>(sqlText.ToString(), param);
            }
        }

		/// <summary>
		/// Restores the selections of a saved configuration. Rows supplied through the parameters
		/// take precedence whenever the list is non-empty; otherwise the rows of the loaded
		/// configuration are used. With IdConfigurazione equal to 0 nothing is restored.
		/// </summary>
		protected virtual void RecuperaRigheConfigurazione(ConfigurazioneProdotto configurazioneProdotto)
		{
			if (this.mEntityInstance.IdConfigurazione != 0)
			{
				if (this.mEntityInstance.RigheConfigurazioniProdotto == null ||
					this.mEntityInstance.RigheConfigurazioniProdotto.Count == 0)
				{
					// configurazioneProdotto is the result of the lookup in
					// FillConfiguratoreProdotto. Its rows are used even when that result was not
					// valid.
					this.SelezionaVariantiOpzioniConfigurazione(configurazioneProdotto.RigheConfigurazioniProdotto);
				}
				else
				{
					this.SelezionaVariantiOpzioniConfigurazione(this.mEntityInstance.RigheConfigurazioniProdotto);
				}
			}
		}

		/// <summary>
		/// Marks as selected the first value whose category and IdVariante match each configuration
		/// row. This adds to the flags already set by the SQL join and never clears any. Rows with
		/// no matching value are ignored, and a null list does nothing.
		/// </summary>
		protected virtual void SelezionaVariantiOpzioniConfigurazione(List<RigaConfigurazioneProdotto> righeConfigurazioniProdotto)
		{
			if (righeConfigurazioniProdotto != null)
			{
				foreach (RigaConfigurazioneProdotto rigaConfigurazioneProdotto in righeConfigurazioniProdotto)
				{
					// The match is on IdVariante, unlike the preselection by article code, which
					// matches on the Variante code.
					RigaValoriVarianteOpzione rigaValoriVarianteOpzione = this.mEntityInstance.RigheValoriTotaliVariantiOpzioniList.Where(
						a => a.CategoriaVariante == rigaConfigurazioneProdotto.CategoriaVariante &&
						a.IdVariante == rigaConfigurazioneProdotto.IdVariante).FirstOrDefault();

					if (rigaValoriVarianteOpzione != null)
					{
						rigaValoriVarianteOpzione.IsSelected = true;
					}
				}
			}
		}

		/// <summary>
		/// Builds the body of a SQL IN list from the category codes of one type, for example
		/// 'A','B' for two categories coded A and B. An empty string tells the caller that there
		/// are no categories of that type.
		/// </summary>
		private string ConcatenaCategorieVarianti(TipoVarianteOpzione tipoVarianteOpzione)
		{
			string concatenaCategorieVarianti = string.Empty;

			foreach (RigaVariantiOpzioni rigaVariantiOpzioni in this.mEntityInstance.RigheVariantiOpzioniList.Where(a => a.TipoVarianteOpzione == tipoVarianteOpzione).ToList())
			{
				// After the first element the string holds at least two quote characters and is
				// never blank, so this test adds a comma before every later element.
				if (!string.IsNullOrWhiteSpace(concatenaCategorieVarianti))
                {
					concatenaCategorieVarianti += ",";
				}
				// Each code is wrapped in single quotes, with embedded single quotes doubled,
				// because the list is inserted into the SQL text rather than passed as a
				// parameter. A null code becomes an empty quoted string. For example, a code B'C
				// becomes 'B''C'.
				concatenaCategorieVarianti += "'" + (rigaVariantiOpzioni.Codice ?? string.Empty).Replace("'", "''") + "'";
			}

			return concatenaCategorieVarianti;
		}

		#endregion
	}
}
