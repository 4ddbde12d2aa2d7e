/*
 * Resolves the default analytic account for a movement, either a cost-centre account or a
 * job-order account, by reading master data such as items, categories, customers, suppliers,
 * roles, workers, machines, phases and work centres. Each protected lookup first calls the base
 * implementation and then runs its own parameterised SQL query. In that query, the joined column
 * is picked by the instance's TipoMovimentazioneAnalitica (CDC or otherwise) and, where present,
 * by a cost-or-revenue split. When a lookup returns no account code, the result is marked invalid.
 * The public entry points add a fallback that fills an invalid result from the analytic chart of
 * accounts when company parameters allow it. Virtual Customize_ hooks pass SQL text and entities
 * through unchanged so that subclasses can alter them.
 */
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Text;

namespace Pellarex.Common
{
    /// <summary>
    /// 
    /// </summary>
	public class MovimentiAnaliticiCDCDefaultDataLayer: MovimentiAnaliticiDataLayer
    {
		/// <summary>
		/// 
		/// </summary>
		/// <param name="itemName"></param>
		protected MovimentiAnaliticiCDCDefaultDataLayer(string itemName): base(itemName)
        {
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="codContoContabile"></param>
        /// <param name="tipoAnagrafica"></param>
        /// <param name="tipoRegistro"></param>
        /// <param name="codCategoriaCliFor"></param>
        /// <param name="idAnagrafica"></param>
        /// <param name="codCategoriaProd"></param>
        /// <param name="tipoArticolo"></param>
        /// <param name="codProd"></param>
        /// <returns></returns>
        public override DefaultContoAnalitico GetContoAnalitico(string codContoContabile, TipoAnagraficaOperativa tipoAnagrafica, TipoRegistro tipoRegistro, string codCategoriaCliFor, int idAnagrafica, string codCategoriaProd, TipoArticolo tipoArticolo, string codProd)
        {
            // Supplies an empty causale code and forwards the call, so the forcing fallback below
            // applies to callers that have no causale as well.
            return this.GetContoAnalitico(codContoContabile, tipoAnagrafica, tipoRegistro, codCategoriaCliFor, idAnagrafica, codCategoriaProd, tipoArticolo, codProd, string.Empty);
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="codContoContabile"></param>
        /// <param name="tipoAnagrafica"></param>
        /// <param name="tipoRegistro"></param>
        /// <param name="idAnagrafica"></param>
        /// <param name="categoria"></param>
        /// <returns></returns>
        public override DefaultContoAnalitico GetContoAnaliticoPrimaNota(string codContoContabile, TipoAnagraficaOperativa tipoAnagrafica, TipoRegistro tipoRegistro, int idAnagrafica, string categoria)
        {
            // Fresh result for the journal-entry path. It is returned as constructed if neither
            // the ledger-account mapping nor the forcing block below fills it.
            DefaultContoAnalitico defaultContoAnaCDC = new DefaultContoAnalitico();
            
            // A company setting picks the source. It is either the cost-centre account stored
            // directly on the ledger account, or the base class resolution using the
            // customer/supplier category and counterpart.
            if (this.ParametriAziendaAnalitica.ContoCDCDaPianoDeiConti)
            {
                // This path always reads the CDC column of the ledger account, whatever
                // TipoMovimentazioneAnalitica is set to.
                PianoDeiConti pianoDeiConti = AlbeTorCommon.GetPianoDeiConti(this.AlbeTor, codContoContabile);
                
                // Both conditions must hold. A valid ledger account with a blank CodContoANACdc
                // leaves the result untouched, and it can then still be forced below.
                if (pianoDeiConti.IsValid && !string.IsNullOrWhiteSpace(pianoDeiConti.CodContoANACdc))
                {
                    defaultContoAnaCDC.IsValid = true;
                    defaultContoAnaCDC.Conto = pianoDeiConti.CodContoANACdc;
                    defaultContoAnaCDC.Descrizione = pianoDeiConti.DescrizioneContoANACdc;
                }
            }
            else
            {
                // Calls the base nine-argument overload directly, so this class's own
                // nine-argument override and its forcing block are not used here. Product
                // arguments are null or Nessuno because a journal entry carries no item, and the
                // causale is empty. That is why the forcing logic is repeated below.
                defaultContoAnaCDC = base.GetContoAnalitico(codContoContabile, tipoAnagrafica, tipoRegistro, categoria, idAnagrafica, null, TipoArticolo.Nessuno, null, string.Empty);
            }


            // forza conto analitico

            if (!defaultContoAnaCDC.IsValid)
            {
                // forzo conto cdc

                if (this.ParametriAziendaAnalitica.TipoPianoContiAnalitica == TipoContoAnalitico.SpecificoPerAnalitica)
                {
                    // Cost-centre forcing runs only when the company chart type is
                    // SpecificoPerAnalitica, the CDC forcing flag is set and this instance moves
                    // cost centres. The commessa block below needs Commessa instead, so at most
                    // one of the two blocks can run for a given instance.
                    if (this.ParametriAziendaAnalitica.ForzaContoAnaliticoSeNonValorizzatoCdc && TipoMovimentazioneAnalitica == TipoMovimentazioneAnalitica.CDC)
                    {
                        // A blank ledger code skips the lookup and leaves the result invalid.
                        if (!string.IsNullOrWhiteSpace(codContoContabile))
                        {
                            // The ledger account code itself is used as the key into the analytic
                            // chart. For example, ledger code 6010 is forced only if analytic
                            // account 6010 exists and allows cost-centre movements.
                            PianoDeiContiAnalitico pianoDeiContiAnalitico = AlbeTorCommon.GetPianoDeiContiAnalitico(this.AlbeTor, codContoContabile);

                            // MovAnaCdc must be set on the analytic account. A valid account that
                            // only allows job-order movements is not used here.
                            if (pianoDeiContiAnalitico.IsValid && pianoDeiContiAnalitico.MovAnaCdc)
                            {
                                defaultContoAnaCDC.IsValid = true;
                                defaultContoAnaCDC.Conto = pianoDeiContiAnalitico.Conto;
                                defaultContoAnaCDC.Descrizione = pianoDeiContiAnalitico.Descrizione;
                            }
                        }
                    }

                    // forzo commessa

                    if (this.ParametriAziendaAnalitica.ForzaContoAnaliticoSeNonValorizzatoCom && TipoMovimentazioneAnalitica == TipoMovimentazioneAnalitica.Commessa)
                    {
                        // The job-order branch follows the same rules as the cost-centre branch,
                        // but it is gated by the commessa forcing flag.
                        if (!string.IsNullOrWhiteSpace(codContoContabile))
                        {
                            // The ledger code is again used as the analytic chart key, this time
                            // for the job-order side.
                            PianoDeiContiAnalitico pianoDeiContiAnalitico = AlbeTorCommon.GetPianoDeiContiAnalitico(this.AlbeTor, codContoContabile);

                            // The job-order side requires MovAnaCom instead of MovAnaCdc.
                            if (pianoDeiContiAnalitico.IsValid && pianoDeiContiAnalitico.MovAnaCom)
                            {
                                defaultContoAnaCDC.IsValid = true;
                                defaultContoAnaCDC.Conto = pianoDeiContiAnalitico.Conto;
                                defaultContoAnaCDC.Descrizione = pianoDeiContiAnalitico.Descrizione;
                            }
                        }
                    }
                }
            }
            
            // The result may still be invalid if no mapping, base resolution or forcing applied.
            // Callers must check IsValid.
            return defaultContoAnaCDC;
        }


		/// <summary>
		/// 
		/// </summary>
		/// <param name="codContoContabile"></param>
		/// <param name="tipoAnagrafica"></param>
		/// <param name="tipoRegistro"></param>
		/// <param name="codCategoriaCliFor"></param>
		/// <param name="idAnagrafica"></param>
		/// <param name="codCategoriaProd"></param>
		/// <param name="tipoArticolo"></param>
		/// <param name="codProd"></param>
		/// <param name="codCausale"></param>
		/// <returns></returns>
		public override DefaultContoAnalitico GetContoAnalitico(string codContoContabile, TipoAnagraficaOperativa tipoAnagrafica, TipoRegistro tipoRegistro, string codCategoriaCliFor, int idAnagrafica, string codCategoriaProd, TipoArticolo tipoArticolo, string codProd, string codCausale)
		{
			// The base class resolves the account from all the given inputs first. The block below
			// only fills a result that the base marked invalid.
			DefaultContoAnalitico defaultContoAnaCDC = base.GetContoAnalitico(codContoContabile, tipoAnagrafica, tipoRegistro, codCategoriaCliFor, idAnagrafica, codCategoriaProd, tipoArticolo, codProd, codCausale);


			// This forcing logic is the same as in GetContoAnaliticoPrimaNota. A change to the
			// rules must be made in both places to keep journal entries and documents consistent.
			if (!defaultContoAnaCDC.IsValid)
			{
				// forzo conto cdc

				if (this.ParametriAziendaAnalitica.TipoPianoContiAnalitica == TipoContoAnalitico.SpecificoPerAnalitica)
				{
					// Needs the CDC forcing flag and a cost-centre instance. The chart type must
					// already be SpecificoPerAnalitica.
					if (this.ParametriAziendaAnalitica.ForzaContoAnaliticoSeNonValorizzatoCdc && TipoMovimentazioneAnalitica == TipoMovimentazioneAnalitica.CDC)
					{
						// An empty or whitespace ledger code leaves the invalid result as the base
						// returned it.
						if (!string.IsNullOrWhiteSpace(codContoContabile))
						{
							// Looks up the analytic chart entry that has the same code as the
							// ledger account.
							PianoDeiContiAnalitico pianoDeiContiAnalitico = AlbeTorCommon.GetPianoDeiContiAnalitico(this.AlbeTor, codContoContabile);

							// The result is taken only if the analytic account is valid and
							// flagged for cost-centre movements.
							if (pianoDeiContiAnalitico.IsValid && pianoDeiContiAnalitico.MovAnaCdc)
							{
								defaultContoAnaCDC.IsValid = true;
								defaultContoAnaCDC.Conto = pianoDeiContiAnalitico.Conto;
								defaultContoAnaCDC.Descrizione = pianoDeiContiAnalitico.Descrizione;
							}
						}
					}

					// forzo commessa

					if (this.ParametriAziendaAnalitica.ForzaContoAnaliticoSeNonValorizzatoCom && TipoMovimentazioneAnalitica == TipoMovimentazioneAnalitica.Commessa)
					{
						// On a Commessa instance, this job-order fallback runs instead of the
						// cost-centre one.
						if (!string.IsNullOrWhiteSpace(codContoContabile))
						{
							// Same lookup by ledger code, used for the job-order side.
							PianoDeiContiAnalitico pianoDeiContiAnalitico = AlbeTorCommon.GetPianoDeiContiAnalitico(this.AlbeTor, codContoContabile);

							// The result is taken only if the analytic account is valid and
							// flagged for job-order movements.
							if (pianoDeiContiAnalitico.IsValid && pianoDeiContiAnalitico.MovAnaCom)
							{
								defaultContoAnaCDC.IsValid = true;
								defaultContoAnaCDC.Conto = pianoDeiContiAnalitico.Conto;
								defaultContoAnaCDC.Descrizione = pianoDeiContiAnalitico.Descrizione;
							}
						}
					}
				}
			}

			// Returns the base result as is when it was valid or when no forcing rule matched.
			return defaultContoAnaCDC;
		}
		#region Read Conto Analitico
		/// <summary>
        /// 
        /// </summary>
        /// <param name="key"></param>
        /// <param name="tipoMovimentoAnalitico"></param>
        /// <param name="tipoRiparto"></param>
        /// <returns></returns>
		protected override DefaultContoAnalitico GetContoAnaliticoLavorazione(string key, TipoMovimentoAnalitico tipoMovimentoAnalitico, TipoRipartoAnalitico tipoRiparto)
        {
			// The base lookup runs first. Its result is then replaced by the query below, which
			// reads the item master by item code.
			DefaultContoAnalitico defaultContoAnaCDC = base.GetContoAnaliticoLavorazione(key, tipoMovimentoAnalitico, tipoRiparto);

            // aggiungo informazione su tipo riparto

            DataDB dataDB = DataDBFactory.DBCreate();
            // The query text is assembled from three parts: SELECT/FROM, one LEFT OUTER JOIN whose
            // column is chosen by movement type, cost-or-revenue split and
            // cost-centre-or-job-order mode, and WHERE.
            StringBuilder queryBuilder = new StringBuilder();

            // The key is bound as a string parameter instead of being concatenated into the SQL
            // text.
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@key", DataType.String, key));
                
			switch (tipoMovimentoAnalitico)
            {
                // External processing reads the LavInt columns of the item.
                case TipoMovimentoAnalitico.LavorazioneEsterna:
					queryBuilder.Append("SELECT ANAPDC2.CodConto, ANAPDC2.Descrizione ");
					queryBuilder.Append("FROM MAGAnagraficaArticoli ");

                    // Only Costo takes the cost columns. Every other TipoRipartoAnalitico value
                    // takes the matching ...Ricavo column.
                    if (tipoRiparto == TipoRipartoAnalitico.Costo)
					{
						// CDC mode joins the cost-centre column. Any other mode joins the
						// job-order default column.
						if (TipoMovimentazioneAnalitica == TipoMovimentazioneAnalitica.CDC)
                        {
                            queryBuilder.Append("LEFT OUTER JOIN ANAPianoConti ANAPDC2 ON MAGAnagraficaArticoli.CodContoANACdcLavIntAcq = ANAPDC2.CodConto ");
                        }
						else
                        {
							queryBuilder.Append("LEFT OUTER JOIN ANAPianoConti ANAPDC2 ON MAGAnagraficaArticoli.CodContoANAAcqComLavIntDefault = ANAPDC2.CodConto ");
						}
					}
                    else
					{
						if (TipoMovimentazioneAnalitica == TipoMovimentazioneAnalitica.CDC)
                        {
							queryBuilder.Append("LEFT OUTER JOIN ANAPianoConti ANAPDC2 ON MAGAnagraficaArticoli.CodContoANACdcLavIntAcqRicavo = ANAPDC2.CodConto ");
						}
						else
                        {
							queryBuilder.Append("LEFT OUTER JOIN ANAPianoConti ANAPDC2 ON MAGAnagraficaArticoli.CodContoANAAcqComLavIntDefaultRicavo = ANAPDC2.CodConto ");
						}
					}

					// Item code match. The key is expected to be an item code, CodArt.
					queryBuilder.Append("WHERE CodArt = @key");

					break;
                // Materiale and ProduzioneMateriali share the purchase-account columns of the
                // item.
                case TipoMovimentoAnalitico.Materiale:
                case TipoMovimentoAnalitico.ProduzioneMateriali:
					queryBuilder.Append("SELECT ANAPDC2.CodConto, ANAPDC2.Descrizione ");
					queryBuilder.Append("FROM MAGAnagraficaArticoli ");

                    // The same cost/revenue rule applies as for external processing: anything
                    // other than Costo uses the revenue column.
                    if (tipoRiparto == TipoRipartoAnalitico.Costo)
					{
                        if (TipoMovimentazioneAnalitica == TipoMovimentazioneAnalitica.CDC)
                        {
							queryBuilder.Append("LEFT OUTER JOIN ANAPianoConti ANAPDC2 ON MAGAnagraficaArticoli.CodContoANACdcAcq = ANAPDC2.CodConto ");
						}
                        else
                        {
							queryBuilder.Append("LEFT OUTER JOIN ANAPianoConti ANAPDC2 ON MAGAnagraficaArticoli.CodContoANAAcqComDefault = ANAPDC2.CodConto ");
						}
					}
                    else
                    {
                        if (TipoMovimentazioneAnalitica == TipoMovimentazioneAnalitica.CDC)
                        {
							queryBuilder.Append("LEFT OUTER JOIN ANAPianoConti ANAPDC2 ON MAGAnagraficaArticoli.CodContoANACdcAcqRicavo = ANAPDC2.CodConto ");
						}
                        else
                        {
							queryBuilder.Append("LEFT OUTER JOIN ANAPianoConti ANAPDC2 ON MAGAnagraficaArticoli.CodContoANAAcqComDefaultRicavo = ANAPDC2.CodConto ");
						}
					}

					// Filters on the item code only, with no article-type condition.
					queryBuilder.Append("WHERE CodArt = @key");

					break;
                // Semi-finished and finished goods build exactly the same query as the Materiale
                // case above.
                case TipoMovimentoAnalitico.SemilavoratoFinito:
					queryBuilder.Append("SELECT ANAPDC2.CodConto, ANAPDC2.Descrizione ");
					queryBuilder.Append("FROM MAGAnagraficaArticoli ");

                    // Any riparto value other than Costo picks the revenue column.
                    if (tipoRiparto == TipoRipartoAnalitico.Costo)
					{
						if (TipoMovimentazioneAnalitica == TipoMovimentazioneAnalitica.CDC)
                        {
                            queryBuilder.Append("LEFT OUTER JOIN ANAPianoConti ANAPDC2 ON MAGAnagraficaArticoli.CodContoANACdcAcq = ANAPDC2.CodConto ");
                        }
						else
                        {
							queryBuilder.Append("LEFT OUTER JOIN ANAPianoConti ANAPDC2 ON MAGAnagraficaArticoli.CodContoANAAcqComDefault = ANAPDC2.CodConto ");
						}
					}
                    else
					{
						if (TipoMovimentazioneAnalitica == TipoMovimentazioneAnalitica.CDC)
                        {
							queryBuilder.Append("LEFT OUTER JOIN ANAPianoConti ANAPDC2 ON MAGAnagraficaArticoli.CodContoANACdcAcqRicavo = ANAPDC2.CodConto ");
						}
						else
                        {
							queryBuilder.Append("LEFT OUTER JOIN ANAPianoConti ANAPDC2 ON MAGAnagraficaArticoli.CodContoANAAcqComDefaultRicavo = ANAPDC2.CodConto ");
						}
					}

					// Key matched against CodArt.
					queryBuilder.Append("WHERE CodArt = @key");

					break;
            }


			// A LEFT OUTER JOIN keeps the item row even when its account column is empty or points
			// to no account. In that case CodConto comes back null.
			defaultContoAnaCDC = dataDB.ExecuteRead<DefaultContoAnalitico>(queryBuilder.ToString(), dataParameters);

			// A null account code marks the result invalid, so callers can fall back to another
			// source.
			if (defaultContoAnaCDC.Conto == null)
                defaultContoAnaCDC.IsValid = false;

			return defaultContoAnaCDC;
		}
		/// <summary>
        /// 
        /// </summary>
        /// <param name="key"></param>
        /// <param name="tipoCosuntivazioneProduzione"></param>
        /// <param name="tipoRiparto"></param>
        /// <returns></returns>
		protected override DefaultContoAnalitico GetContoAnalitico(string key, TipoConsuntivazioneProduzione tipoCosuntivazioneProduzione, TipoRipartoAnalitico tipoRiparto)
		{
			// Passes TipoMovimentoAnalitico.NonDefinito. For Ruoli, Operai and Macchinari the movement
			// type plays no part, so they resolve the same way as through the longer overload.
			return this.GetContoAnalitico(key, tipoCosuntivazioneProduzione, TipoMovimentoAnalitico.NonDefinito, tipoRiparto);
		}
      
		/// <summary>
		/// 
		/// </summary>
		/// <param name="key"></param>
		/// <param name="tipoCosuntivazioneProduzione"></param>
		/// <param name="tipoMovimentoAnalitico"></param>
		/// <param name="tipoRiparto"></param>
		/// <returns></returns>
		protected override DefaultContoAnalitico GetContoAnalitico(string key, TipoConsuntivazioneProduzione tipoCosuntivazioneProduzione, TipoMovimentoAnalitico tipoMovimentoAnalitico, TipoRipartoAnalitico tipoRiparto)
        {
			// The base lookup runs first. Its result survives only when the switch below builds no
			// query text.
			DefaultContoAnalitico defaultContoAnaCDC = base.GetContoAnalitico(key, tipoCosuntivazioneProduzione, tipoMovimentoAnalitico, tipoRiparto);

            // aggiungo informazione su tipo riparto

            DataDB dataDB = DataDBFactory.DBCreate();
            // This builder stays empty for combinations that the switch does not handle. The check
            // before execution relies on that.
            StringBuilder queryBuilder = new StringBuilder();

			DataParameters dataParameters = new DataParameters();
            // One string parameter serves every branch. Each WHERE clause names it as @key.
            dataParameters.Add(new DataParameter("@key", DataType.String, key));


			// The source table and key column depend on what is being reported: a role, worker,
			// machine, phase or work centre.
			switch (tipoCosuntivazioneProduzione)
            {
                // Roles read their labour accounts from ANARuoliAttivita, keyed by role code.
                case TipoConsuntivazioneProduzione.Ruoli:
                    queryBuilder.Append("SELECT ANAPDC2.CodConto, ANAPDC2.Descrizione ");
                    queryBuilder.Append("FROM ANARuoliAttivita ");
                    
                    // Costo uses the labour cost columns. Every other riparto uses the ...Ricavo
                    // labour columns.
                    if (tipoRiparto == TipoRipartoAnalitico.Costo)
                    {
                        if (TipoMovimentazioneAnalitica == TipoMovimentazioneAnalitica.CDC)
                        {
                            queryBuilder.Append("LEFT OUTER JOIN ANAPianoConti ANAPDC2 ON ANARuoliAttivita.CodContoANAManodoperaDefaultCdc = ANAPDC2.CodConto ");
                        }
                        else
                        {
                            queryBuilder.Append("LEFT OUTER JOIN ANAPianoConti ANAPDC2 ON ANARuoliAttivita.CodContoANAManodoperaDefault = ANAPDC2.CodConto ");
                        }
                    }
                    else
                    {
                        if (TipoMovimentazioneAnalitica == TipoMovimentazioneAnalitica.CDC)
                        {
							queryBuilder.Append("LEFT OUTER JOIN ANAPianoConti ANAPDC2 ON ANARuoliAttivita.CodContoANAManodoperaDefaultCdcRicavo = ANAPDC2.CodConto ");
						}
                        else
                        {
							queryBuilder.Append("LEFT OUTER JOIN ANAPianoConti ANAPDC2 ON ANARuoliAttivita.CodContoANAManodoperaDefaultRicavo = ANAPDC2.CodConto ");
						}

					}

                    // Key matched against the role code.
                    queryBuilder.Append("WHERE CodRuolo = @key");

                    break;
                // Workers use the same labour column names as roles, but read them from PRDOperai.
                case TipoConsuntivazioneProduzione.Operai:
                    queryBuilder.Append("SELECT ANAPDC2.CodConto, ANAPDC2.Descrizione ");
                    queryBuilder.Append("FROM PRDOperai ");
                    
                    // The cost/revenue split and the CDC/job-order choice give four possible join
                    // columns.
                    if (tipoRiparto == TipoRipartoAnalitico.Costo)
                    {
                        if (TipoMovimentazioneAnalitica == TipoMovimentazioneAnalitica.CDC)
                        {
							queryBuilder.Append("LEFT OUTER JOIN ANAPianoConti ANAPDC2 ON PRDOperai.CodContoANAManodoperaDefaultCdc = ANAPDC2.CodConto ");
						}
                        else
                        {
							queryBuilder.Append("LEFT OUTER JOIN ANAPianoConti ANAPDC2 ON PRDOperai.CodContoANAManodoperaDefault = ANAPDC2.CodConto ");
						}
					}
                    else
                    {
                        if (TipoMovimentazioneAnalitica == TipoMovimentazioneAnalitica.CDC)
                        {
							queryBuilder.Append("LEFT OUTER JOIN ANAPianoConti ANAPDC2 ON PRDOperai.CodContoANAManodoperaDefaultCdcRicavo = ANAPDC2.CodConto ");
						}
                        else
                        {
							queryBuilder.Append("LEFT OUTER JOIN ANAPianoConti ANAPDC2 ON PRDOperai.CodContoANAManodoperaDefaultRicavo = ANAPDC2.CodConto ");
						}
					}

					// Key matched against the worker code.
					queryBuilder.Append("WHERE CodOperaio = @key");

					break;

				// Machines read their own default accounts, not labour accounts.
				case TipoConsuntivazioneProduzione.Macchinari:
					queryBuilder.Append("SELECT ANAPDC2.CodConto, ANAPDC2.Descrizione ");
					queryBuilder.Append("FROM PRDMacchinari ");

                    // Costo picks the default cost column. Any other riparto picks its ...Ricavo
                    // counterpart.
                    if (tipoRiparto == TipoRipartoAnalitico.Costo)
					{
                        if (TipoMovimentazioneAnalitica == TipoMovimentazioneAnalitica.CDC)
                        {
							queryBuilder.Append("LEFT OUTER JOIN ANAPianoConti ANAPDC2 ON PRDMacchinari.CodContoANACdcDefault = ANAPDC2.CodConto ");
						}
                        else
                        {
							queryBuilder.Append("LEFT OUTER JOIN ANAPianoConti ANAPDC2 ON PRDMacchinari.CodContoANAComDefault = ANAPDC2.CodConto ");
						}
					}
                    else
                    {
                        if (TipoMovimentazioneAnalitica == TipoMovimentazioneAnalitica.CDC)
                        {
							queryBuilder.Append("LEFT OUTER JOIN ANAPianoConti ANAPDC2 ON PRDMacchinari.CodContoANACdcDefaultRicavo = ANAPDC2.CodConto ");
						}
                        else
                        {
							queryBuilder.Append("LEFT OUTER JOIN ANAPianoConti ANAPDC2 ON PRDMacchinari.CodContoANAComDefaultRicavo = ANAPDC2.CodConto ");
						}
					}

					// Key matched against the machine code.
					queryBuilder.Append("WHERE CodMacchina = @key");

					break;
				// Phases need the movement type to decide the table. Material movements read the
				// item, and the other handled types read the phase.
				case TipoConsuntivazioneProduzione.Fasi:
					switch (tipoMovimentoAnalitico)
					{
						case TipoMovimentoAnalitico.Materiale:
							// For a phase material movement, the key is treated as an item code
							// and read from the item master.
							queryBuilder.Append("SELECT ANAPDC2.CodConto, ANAPDC2.Descrizione ");
							queryBuilder.Append("FROM MAGAnagraficaArticoli ");

							// Costo uses the purchase columns and the other riparto values use the
							// revenue columns.
							if (tipoRiparto == TipoRipartoAnalitico.Costo)
							{
								if (TipoMovimentazioneAnalitica == TipoMovimentazioneAnalitica.CDC)
								{
									queryBuilder.Append("LEFT OUTER JOIN ANAPianoConti ANAPDC2 ON MAGAnagraficaArticoli.CodContoANACdcAcq = ANAPDC2.CodConto ");
								}
								else
								{
									queryBuilder.Append("LEFT OUTER JOIN ANAPianoConti ANAPDC2 ON MAGAnagraficaArticoli.CodContoANAAcqComDefault = ANAPDC2.CodConto ");
								}
							}
							else
							{
								if (TipoMovimentazioneAnalitica == TipoMovimentazioneAnalitica.CDC)
								{
									queryBuilder.Append("LEFT OUTER JOIN ANAPianoConti ANAPDC2 ON MAGAnagraficaArticoli.CodContoANACdcAcqRicavo = ANAPDC2.CodConto ");
								}
								else
								{
									queryBuilder.Append("LEFT OUTER JOIN ANAPianoConti ANAPDC2 ON MAGAnagraficaArticoli.CodContoANAAcqComDefaultRicavo = ANAPDC2.CodConto ");
								}
							}

							// Besides the item code, this filter also requires a fixed
							// TipoArticolo value, so an item with another article type returns no
							// account.
							queryBuilder.Append("WHERE TipoArticolo = 4 AND CodArt = @key");

							break;
						case TipoMovimentoAnalitico.SemilavoratoFinito:
						case TipoMovimentoAnalitico.ProduzioneMateriali:
							// Semi-finished, finished and production-material movements read the
							// phase defaults from PRDFasi.
							queryBuilder.Append("SELECT ANAPDC2.CodConto, ANAPDC2.Descrizione ");
							queryBuilder.Append("FROM PRDFasi ");

							// On the job-order side the phase uses the CodContoAnalitico...
							// columns instead of the ANACom naming.
							if (tipoRiparto == TipoRipartoAnalitico.Costo)
							{
								if (TipoMovimentazioneAnalitica == TipoMovimentazioneAnalitica.CDC)
								{
									queryBuilder.Append("LEFT OUTER JOIN ANAPianoConti ANAPDC2 ON PRDFasi.CodContoANACdcDefault = ANAPDC2.CodConto ");
								}
								else
								{
									queryBuilder.Append("LEFT OUTER JOIN ANAPianoConti ANAPDC2 ON PRDFasi.CodContoAnaliticoACQDefault = ANAPDC2.CodConto ");
								}
							}
							else
							{
								if (TipoMovimentazioneAnalitica == TipoMovimentazioneAnalitica.CDC)
								{
									queryBuilder.Append("LEFT OUTER JOIN ANAPianoConti ANAPDC2 ON PRDFasi.CodContoANACdcDefaultRicavo = ANAPDC2.CodConto ");
								}
								else
								{
									queryBuilder.Append("LEFT OUTER JOIN ANAPianoConti ANAPDC2 ON PRDFasi.CodContoAnaliticoACQDefaultRicavo = ANAPDC2.CodConto ");
								}
							}

							// Key matched against the phase code.
							queryBuilder.Append("WHERE CodFase = @key");

							break;
						case TipoMovimentoAnalitico.LavorazioneEsterna:
							// The alias differs from the other branches, but the same two columns
							// are selected, so the result still maps onto CodConto and
							// Descrizione.
							queryBuilder.Append("SELECT ANAPDC4.CodConto, ANAPDC4.Descrizione ");
							queryBuilder.Append("FROM PRDFasi ");

							// External processing on a phase uses the LavInt defaults of that
							// phase.
							if (tipoRiparto == TipoRipartoAnalitico.Costo)
							{
								if (TipoMovimentazioneAnalitica == TipoMovimentazioneAnalitica.CDC)
								{
									queryBuilder.Append("LEFT OUTER JOIN ANAPianoConti ANAPDC4 ON PRDFasi.CodContoANACdcLavIntDefault = ANAPDC4.CodConto ");
								}
								else
								{
									queryBuilder.Append("LEFT OUTER JOIN ANAPianoConti ANAPDC4 ON PRDFasi.CodContoAnaliticoLavIntAcqDefault = ANAPDC4.CodConto ");
								}
							}
							else
							{
								if (TipoMovimentazioneAnalitica == TipoMovimentazioneAnalitica.CDC)
								{
									queryBuilder.Append("LEFT OUTER JOIN ANAPianoConti ANAPDC4 ON PRDFasi.CodContoANACdcLavIntDefaultRicavo = ANAPDC4.CodConto ");
								}
								else
								{
									queryBuilder.Append("LEFT OUTER JOIN ANAPianoConti ANAPDC4 ON PRDFasi.CodContoAnaliticoLavIntAcqDefaultRicavo = ANAPDC4.CodConto ");
								}
							}

							// Key matched against the phase code.
							queryBuilder.Append("WHERE CodFase = @key");

							break;
					}

						// Exits the Fasi case. A movement type the inner switch does not handle,
						// such as NonDefinito, leaves the builder empty.
						break;
				// Work centres build nothing for Materiale, so the base result is kept for that
				// case.
				case TipoConsuntivazioneProduzione.Centri:
					if (tipoMovimentoAnalitico != TipoMovimentoAnalitico.Materiale)
					{
						// SELECT and FROM are appended before the join is chosen by movement type.
						queryBuilder.Append("SELECT APC.CodConto, APC.Descrizione ");
						queryBuilder.Append("FROM PRDCentrilavoro ");

						// External processing uses the LavInt columns of the work centre.
						// Semi-finished, finished and production-material movements use its
						// general defaults.
						switch (tipoMovimentoAnalitico)
						{
							case TipoMovimentoAnalitico.LavorazioneEsterna:
								// Costo picks the cost column, and any other riparto picks the
								// revenue column.
								if (tipoRiparto == TipoRipartoAnalitico.Costo)
								{
									if (TipoMovimentazioneAnalitica == TipoMovimentazioneAnalitica.CDC)
									{
										queryBuilder.Append("LEFT JOIN ANAPianoConti APC ON PRDCentrilavoro.CodContoANACdcLavIntDefault = APC.CodConto ");
									}
									else
									{
										queryBuilder.Append("LEFT JOIN ANAPianoConti APC ON PRDCentrilavoro.CodContoANALavIntComDefault = APC.CodConto ");
									}
								}
								else
								{
									if (TipoMovimentazioneAnalitica == TipoMovimentazioneAnalitica.CDC)
									{
										queryBuilder.Append("LEFT JOIN ANAPianoConti APC ON PRDCentrilavoro.CodContoANACdcLavIntDefaultRicavo = APC.CodConto ");
									}
									else
									{
										queryBuilder.Append("LEFT JOIN ANAPianoConti APC ON PRDCentrilavoro.CodContoANALavIntComDefaultRicavo = APC.CodConto ");
									}
								}

								break;

							case TipoMovimentoAnalitico.SemilavoratoFinito:
							case TipoMovimentoAnalitico.ProduzioneMateriali:
								// The same four-way column choice applies to the general
								// work-centre defaults.
								if (tipoRiparto == TipoRipartoAnalitico.Costo)
								{
									if (TipoMovimentazioneAnalitica == TipoMovimentazioneAnalitica.CDC)
									{
										queryBuilder.Append("LEFT JOIN ANAPianoConti APC ON PRDCentrilavoro.CodContoANACdcDefault = APC.CodConto ");
									}
									else
									{
										queryBuilder.Append("LEFT JOIN ANAPianoConti APC ON PRDCentrilavoro.CodContoANAComDefault = APC.CodConto ");
									}
								}
								else
								{
									if (TipoMovimentazioneAnalitica == TipoMovimentazioneAnalitica.CDC)
									{
										queryBuilder.Append("LEFT JOIN ANAPianoConti APC ON PRDCentrilavoro.CodContoANACdcDefaultRicavo = APC.CodConto ");
									}
									else
									{
										queryBuilder.Append("LEFT JOIN ANAPianoConti APC ON PRDCentrilavoro.CodContoANAComDefaultRicavo = APC.CodConto ");
									}
								}

								break;
						}
						// Key matched against the work-centre code.
						queryBuilder.Append("WHERE CodCentro = @key");
					}
					break;
			}

			// Runs the query only when one was built. Otherwise the base result stays. For
			// example, Fasi with NonDefinito appends nothing, so the base account is returned.
			if (!string.IsNullOrWhiteSpace(queryBuilder.ToString()))
			{
				// Replaces the base result with what was read from the master table.
				defaultContoAnaCDC = dataDB.ExecuteRead<DefaultContoAnalitico>(queryBuilder.ToString(), dataParameters);

			}
      
			// Also applies when the base result was kept, so a null account code is always
			// reported as invalid.
			if (defaultContoAnaCDC.Conto == null)
                defaultContoAnaCDC.IsValid = false;   
			
			return defaultContoAnaCDC;
        }

		/// <summary>
        /// 
        /// </summary>
        /// <param name="codCategoriaProd"></param>
        /// <param name="tipoMovimentoAnalitico"></param>
        /// <returns></returns>
		protected override DefaultContoAnalitico GetContoAnalitico(string codCategoriaProd, TipoMovimentoAnalitico tipoMovimentoAnalitico)
        {
            // Unlike the other overloads, there is no cost/revenue split here. Only the
            // purchase-side columns are joined.
            DataDB dataDB = DataDBFactory.DBCreate();

            StringBuilder queryBuilder = new StringBuilder();
            DataParameters dataParameters = new DataParameters();
            // The base result is returned unchanged for movement types outside the switch, and no
            // null-account check is applied to it.
            DefaultContoAnalitico contoAnalitico = base.GetContoAnalitico(codCategoriaProd, tipoMovimentoAnalitico);
            
			dataParameters.Add(new DataParameter("@Key", DataType.String, codCategoriaProd));
            // Both cases below filter on TipoArticolo equal to the integer value of
            // TipoMovimentoAnalitico.Materiale. The @Key value is matched against the item code
            // CodArt.
            dataParameters.Add(new DataParameter("@TipoLavorazione", DataType.Int, TipoMovimentoAnalitico.Materiale));

            // External processing, semi-finished/finished and production-material movements all
            // use the item's LavInt purchase columns.
            switch (tipoMovimentoAnalitico)
            {
                case TipoMovimentoAnalitico.LavorazioneEsterna:
                case TipoMovimentoAnalitico.SemilavoratoFinito:
                case TipoMovimentoAnalitico.ProduzioneMateriali:
                    queryBuilder.Append("SELECT ANAPDC3.CodConto, ANAPDC3.Descrizione ");
                    queryBuilder.Append("FROM MAGAnagraficaArticoli a ");

                    if (TipoMovimentazioneAnalitica == TipoMovimentazioneAnalitica.CDC)
                    {
                        // CDC mode joins the cost-centre LavInt purchase column. Any other mode
                        // joins the job-order default.
                        queryBuilder.Append("LEFT JOIN ANAPianoConti ANAPDC3 ON(a.CodContoANACdcLavIntAcq = ANAPDC3.CodConto) ");
                    }
                    else
                    {
                        queryBuilder.Append("LEFT JOIN ANAPianoConti ANAPDC3 ON(a.CodContoANAAcqComLavIntDefault = ANAPDC3.CodConto) ");
                    }

                    // Both filters must match: the item code, and the article type bound at the
                    // start of the method.
                    queryBuilder.Append("WHERE CodArt = @Key AND TipoArticolo = @TipoLavorazione");
                    
                    // The result from the item master replaces the base value.
                    contoAnalitico = dataDB.ExecuteRead<DefaultContoAnalitico>(queryBuilder.ToString(), dataParameters);

                    // An item without a linked account is reported as invalid.
                    if (contoAnalitico.Conto == null)
                        contoAnalitico.IsValid = false;

                    break;
                // Material movements use the plain purchase columns of the item instead of the
                // LavInt ones.
                case TipoMovimentoAnalitico.Materiale:
                    queryBuilder.Append("SELECT ANAPDC2.CodConto, ANAPDC2.Descrizione ");
                    queryBuilder.Append("FROM MAGAnagraficaArticoli a ");

                    if (TipoMovimentazioneAnalitica == TipoMovimentazioneAnalitica.CDC)
                    {
                        // CDC mode reads the cost-centre purchase account. Job-order mode reads
                        // the job-order purchase default.
                        queryBuilder.Append("LEFT JOIN ANAPianoConti ANAPDC2 ON(a.CodContoANACdcAcq = ANAPDC2.CodConto) ");
                    }
                    else
                    {
                        queryBuilder.Append("LEFT JOIN ANAPianoConti ANAPDC2 ON(a.CodContoANAAcqComDefault = ANAPDC2.CodConto) ");
                    }

                    // Same two filters as above.
                    queryBuilder.Append("WHERE CodArt = @Key AND TipoArticolo = @TipoLavorazione");
                    
                    // The result replaces the base value.
                    contoAnalitico = dataDB.ExecuteRead<DefaultContoAnalitico>(queryBuilder.ToString(), dataParameters);

                    // A null account code means the item has no mapped account.
                    if (contoAnalitico.Conto == null)
                        contoAnalitico.IsValid = false;

                    break;
            }

            return contoAnalitico;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="codProdotto"></param>
		/// <param name="tipoArticolo"></param>
		/// <param name="tipoRegistro"></param>
		/// <param name="codCausale"></param>
		/// <returns></returns>
		protected override DefaultContoAnalitico GetContoAnalitico(string codProdotto, TipoArticolo tipoArticolo, TipoRegistro tipoRegistro, string codCausale)
        {
            // conto analitico da articolo magazzino
			DefaultContoAnalitico contoAnalitico = base.GetContoAnalitico(codProdotto, tipoArticolo, tipoRegistro, codCausale);

            // Each branch below appends a complete SELECT, JOIN and WHERE into this builder.
            StringBuilder queryBuilder = new StringBuilder();
            StringBuilder join = new StringBuilder();
			DataParameters dataParameters = new DataParameters();
            DataDB dataDB = DataDBFactory.DBCreate();


            // When the caller gives no register, it is derived from the warehouse causale's split:
            // Costi maps to Acquisti and Ricavi maps to Vendite. Any other split leaves Nessuno.
            if (tipoRegistro == TipoRegistro.Nessuno)
            {
                // The causale is read by code through the shared AlbeTor helper.
                CausaliMagazzino causaleMagazzino = AlbeTorCommon.GetCausaliMagazzino(this.AlbeTor, codCausale);

                // Only these two split types change the register. Other values keep Nessuno, and
                // the switch below then returns the base result unchanged.
                switch (causaleMagazzino.TipoRipartizioneAnalitica)
                {
                    case TipoRipartoCdcCom.Costi:
                        tipoRegistro = TipoRegistro.Acquisti;
                        break;
                    case TipoRipartoCdcCom.Ricavi:
                        tipoRegistro = TipoRegistro.Vendite;
                        break;
                }
            }

			// The item code is bound as a string parameter named @Key.
			dataParameters.Add(new DataParameter("@Key", DataType.String, codProdotto));

			// The register decides whether the purchase or the sales accounts of the item are
			// read.
			switch (tipoRegistro)
            {
                // The purchase register reads the item's purchase accounts.
                case TipoRegistro.Acquisti:
                    queryBuilder.Append("SELECT ANAPDC2.CodConto, ANAPDC2.Descrizione ");
                    queryBuilder.Append("FROM MAGAnagraficaArticoli a ");

                    if (TipoMovimentazioneAnalitica == TipoMovimentazioneAnalitica.CDC)
                        queryBuilder.Append("LEFT JOIN ANAPianoConti ANAPDC2 ON (ANAPDC2.CodConto = a.CodContoANACdcAcq) ");
                    else
                        queryBuilder.Append("LEFT JOIN ANAPianoConti ANAPDC2 ON (ANAPDC2.CodConto = a.CodContoANAAcqComDefault) ");

                    // Key matched against the item code.
                    queryBuilder.Append("WHERE CodArt = @Key");
                    
                    // The result replaces the base value.
                    contoAnalitico = dataDB.ExecuteRead<DefaultContoAnalitico>(queryBuilder.ToString(), dataParameters);

                    // A missing link on the item yields an invalid result.
                    if (contoAnalitico.Conto == null)
                        contoAnalitico.IsValid = false;

                    break;

                // The sales register and customer documents share the sales accounts of the item.
                case TipoRegistro.Vendite:
                case TipoRegistro.DocumentiClienti:
                    queryBuilder.Append("SELECT ANAPDC4.CodConto, ANAPDC4.Descrizione ");
                    queryBuilder.Append("FROM MAGAnagraficaArticoli a ");

                    if (TipoMovimentazioneAnalitica == TipoMovimentazioneAnalitica.CDC)
                        queryBuilder.Append("LEFT JOIN ANAPianoConti ANAPDC4 ON (ANAPDC4.CodConto = a.CodContoANACdcVen) ");
                    else
                        queryBuilder.Append("LEFT JOIN ANAPianoConti ANAPDC4 ON (ANAPDC4.CodConto = a.CodContoANAVenComDefault) ");

                    // Key matched against the item code.
                    queryBuilder.Append("WHERE CodArt = @Key");

                    // The result replaces the base value.
                    contoAnalitico = dataDB.ExecuteRead<DefaultContoAnalitico>(queryBuilder.ToString(), dataParameters);

                    // A null account code is reported as invalid.
                    if (contoAnalitico.Conto == null)
                        contoAnalitico.IsValid = false;

                    break;
            }

            // For registers not handled above, the base result is returned as it was.
            return contoAnalitico;
		}
		
		/// <summary>
        /// 
        /// </summary>
        /// <param name="codCategoriaProd"></param>
        /// <param name="tipoRegistro"></param>
        /// <returns></returns>
		protected override DefaultContoAnalitico GetContoAnalitico(string codCategoriaProd, TipoRegistro tipoRegistro)
        {
            // legge da categoria merceologica

            DefaultContoAnalitico contoAnalitico = base.GetContoAnalitico(codCategoriaProd, tipoRegistro);
            // Reads the default accounts of a product category, keyed by CodCatMerc.
            DataDB dataDB = DataDBFactory.DBCreate();

            StringBuilder queryBuilder = new StringBuilder();
			DataParameters dataParameters = new DataParameters();
			
			// SELECT and FROM are built before the register check. The early return below discards
			// them.
			queryBuilder.Append("SELECT ANAPDC.CodConto, ANAPDC.Descrizione ");
			queryBuilder.Append("FROM MAGCategorieMerceologiche a ");

			// Without a register there is no purchase/sales side to choose, so the base result is
			// returned before any query runs.
			if (tipoRegistro == TipoRegistro.Nessuno)
			{
				return contoAnalitico;
			}
			else if (tipoRegistro == TipoRegistro.Acquisti)
			{
				// Purchases join the category's purchase account. CDC mode uses the cost-centre
				// column and any other mode uses the job-order column.
				if (TipoMovimentazioneAnalitica == TipoMovimentazioneAnalitica.CDC)
				{
					queryBuilder.Append("LEFT JOIN ANAPianoConti ANAPDC ON ANAPDC.CodConto = a.CodContoANAAcqCdcDefault ");
				}
				else
				{
					queryBuilder.Append("LEFT JOIN ANAPianoConti ANAPDC ON ANAPDC.CodConto = a.CodContoANAAcqComDefault ");
				}
			}
			else if (tipoRegistro == TipoRegistro.Vendite || tipoRegistro == TipoRegistro.DocumentiClienti)
			{
				// Sales and customer documents join the category's sales account.
				if (TipoMovimentazioneAnalitica == TipoMovimentazioneAnalitica.CDC)
				{
					queryBuilder.Append("LEFT JOIN ANAPianoConti ANAPDC ON ANAPDC.CodConto = a.CodContoANAVenCdcDefault ");
				}
				else
				{
					queryBuilder.Append("LEFT JOIN ANAPianoConti ANAPDC ON ANAPDC.CodConto = a.CodContoANAVenComDefault ");
				}
			}

            // Key matched against the category code.
            queryBuilder.Append("WHERE CodCatMerc = @Key");

            // The category code is bound as a string parameter.
            dataParameters.Add(new DataParameter("@Key", DataType.String, codCategoriaProd));

            // The result replaces the base value.
            contoAnalitico = dataDB.ExecuteRead<DefaultContoAnalitico>(queryBuilder.ToString(), dataParameters);

            // A category without a linked account yields an invalid result.
            if (contoAnalitico.Conto == null)
                contoAnalitico.IsValid = false;

            return contoAnalitico;
        }
		
		/// <summary>
        /// 
        /// </summary>
        /// <param name="idAnagrafica"></param>
        /// <param name="tipoAnagrafica"></param>
        /// <returns></returns>
		protected override DefaultContoAnalitico GetContoAnalitico(int idAnagrafica, TipoAnagraficaOperativa tipoAnagrafica)
		{
			// read cliente/fornitore

			DefaultContoAnalitico contoAnalitico = base.GetContoAnalitico(idAnagrafica, tipoAnagrafica);
			// Reads the default account stored on the customer or supplier record, keyed by the
			// numeric IdAnagrafica.
			DataDB dataDB = DataDBFactory.DBCreate();

			StringBuilder queryBuilder = new StringBuilder();
			DataParameters dataParameters = new DataParameters();

			// Fornitore reads the supplier table. Every other TipoAnagraficaOperativa value reads
			// the customer table.
			if (tipoAnagrafica == TipoAnagraficaOperativa.Fornitore)
			{
				queryBuilder.Append("SELECT ANAPDC1.CodConto, ANAPDC1.Descrizione ");
				queryBuilder.Append("FROM STDAnagraficaFornitori a ");

				// Both tables use the same column names, so only the FROM clause differs between
				// the branches.
				if (TipoMovimentazioneAnalitica == TipoMovimentazioneAnalitica.CDC)
				{
					queryBuilder.Append("LEFT JOIN ANAPianoConti ANAPDC1 on a.ContoANACdcDefault = ANAPDC1.CodConto ");
				}
				else
				{
					queryBuilder.Append("LEFT JOIN ANAPianoConti ANAPDC1 on a.ContoAnaComDefault = ANAPDC1.CodConto ");
				}

				// The key is bound as an integer, unlike the string keys used elsewhere in this
				// class.
				queryBuilder.Append("WHERE IdAnagrafica = @Key");
				dataParameters.Add(new DataParameter("@Key", DataType.Int, idAnagrafica));
			}
			else
			{
				// Any non-supplier counterpart is looked up among customers.
				queryBuilder.Append("SELECT ANAPDC1.CodConto, ANAPDC1.Descrizione ");
				queryBuilder.Append("FROM STDAnagraficaClienti a ");

				// CDC mode reads the cost-centre default. Any other mode reads the job-order
				// default.
				if (TipoMovimentazioneAnalitica == TipoMovimentazioneAnalitica.CDC)
				{
					queryBuilder.Append("LEFT JOIN ANAPianoConti ANAPDC1 on a.ContoANACdcDefault = ANAPDC1.CodConto ");
				}
				else
				{
					queryBuilder.Append("LEFT JOIN ANAPianoConti ANAPDC1 on a.ContoAnaComDefault = ANAPDC1.CodConto ");
				}

				// Key matched against the customer's IdAnagrafica.
				queryBuilder.Append("WHERE IdAnagrafica = @Key");
				dataParameters.Add(new DataParameter("@Key", DataType.Int, idAnagrafica));
			}

			// The result replaces the base value.
			contoAnalitico = dataDB.ExecuteRead<DefaultContoAnalitico>(queryBuilder.ToString(), dataParameters);

			// A counterpart without a default account is reported as invalid.
			if (contoAnalitico.Conto == null)
				contoAnalitico.IsValid = false;

			return contoAnalitico;
		}
		
		/// <summary>
        /// 
        /// </summary>
        /// <param name="codCategoriaCliFor"></param>
        /// <param name="tipoAnagrafica"></param>
        /// <returns></returns>
		protected override DefaultContoAnalitico GetContoAnalitico(string codCategoriaCliFor, TipoAnagraficaOperativa tipoAnagrafica)
		{
			// ricava da categoria cliente/fornitore
			DefaultContoAnalitico contoAnalitico = base.GetContoAnalitico(codCategoriaCliFor, tipoAnagrafica);
			// Reads the default account of a customer or supplier category.
			DataDB dataDB = DataDBFactory.DBCreate();

			StringBuilder queryBuilder = new StringBuilder();
			DataParameters dataParameters = new DataParameters();

			queryBuilder.Append("SELECT ANAPDC1.CodConto, ANAPDC1.Descrizione ");

			// Cliente selects the customer categories. Every other value selects the supplier
			// categories.
			if (tipoAnagrafica == TipoAnagraficaOperativa.Cliente)
			{
				queryBuilder.Append("FROM STDCategorieClienti a ");
			}
			else
			{
				queryBuilder.Append("FROM STDCategorieFornitori a ");
			}

			// The join column is chosen by movement type only. Both category tables share these
			// column names.
			if (TipoMovimentazioneAnalitica == TipoMovimentazioneAnalitica.CDC)
			{
				queryBuilder.Append("LEFT JOIN ANAPianoConti ANAPDC1 ON a.ContoAnaCdcDefault = ANAPDC1.CodConto ");
			}
			else
			{
				queryBuilder.Append("LEFT JOIN ANAPianoConti ANAPDC1 on a.ContoAnaComDefault = ANAPDC1.CodConto ");
			}


			// Repeats the test from the FROM clause, so the table and its key column always stay
			// paired.
			if (tipoAnagrafica == TipoAnagraficaOperativa.Cliente)
			{
				queryBuilder.Append("WHERE CodCatCliente = @Key");
			}
			else
			{
				queryBuilder.Append("WHERE CodCatFornitore = @Key");
			}
			
			// The category code is bound as a string parameter.
			dataParameters.Add(new DataParameter("@Key", DataType.String, codCategoriaCliFor));

			// The result replaces the base value.
			contoAnalitico = dataDB.ExecuteRead<DefaultContoAnalitico>(queryBuilder.ToString(), dataParameters);

			// A null account code marks the result invalid.
			if (contoAnalitico.Conto == null)
				contoAnalitico.IsValid = false;

			return contoAnalitico;
		}
		
		/// <summary>
        /// 
        /// </summary>
        /// <param name="pianoDeiConti"></param>
        /// <returns></returns>
		protected override DefaultContoAnalitico GetContoAnalitico(PianoDeiConti pianoDeiConti)
		{
			// This overload runs no query. It uses the analytic codes already loaded on the given
			// ledger account and keeps the base result when the relevant code is blank.
			DefaultContoAnalitico contoAnalitico = base.GetContoAnalitico(pianoDeiConti);

			// piano dei conti

			if (this.TipoMovimentazioneAnalitica == TipoMovimentazioneAnalitica.CDC)
			{
				// In CDC mode only the cost-centre code on the ledger account counts.
				if (!string.IsNullOrWhiteSpace(pianoDeiConti.CodContoANACdc))
				{
					contoAnalitico.IsValid = true;
					contoAnalitico.Conto = pianoDeiConti.CodContoANACdc;
					contoAnalitico.Descrizione = pianoDeiConti.DescrizioneContoANACdc;
				}
			}
			else
			{
				// In any other mode the job-order code and its description are used.
				if (!string.IsNullOrWhiteSpace(pianoDeiConti.CodContoANACom))
				{
					contoAnalitico.IsValid = true;
					contoAnalitico.Conto = pianoDeiConti.CodContoANACom;
					contoAnalitico.Descrizione = pianoDeiConti.DescrizioneContoANACom;
				}
			}
			
			// Covers the case where nothing was copied and the base result has no account code.
			if (contoAnalitico.Conto == null)
				contoAnalitico.IsValid = false;

			return contoAnalitico;
		}
		#endregion


		// Customize_Read_Documento_Testa_Sql

		/// <summary>
		/// 
		/// </summary>
		/// <param name="sql"></param>
		/// <returns></returns>
		protected virtual string Customize_Read_Documento_Testa_Sql(string sql)
		{
			// Returns the SQL text unchanged. A subclass can override this to rewrite the document
			// header query.
			return sql;
		}
		
		/// <summary>
        /// 
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
		protected virtual string Customize_Read_Spese_Documento_Teste_Sql(string sql)
		{
			// Returns the SQL text unchanged. This is an override point for the query of document
			// header expenses.
			return sql;
		}
		
		/// <summary>
        /// 
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
		protected virtual string Customize_Read_Documento_Righe_Sql(string sql)
		{
			// Returns the SQL text unchanged. This is an override point for the document line
			// query.
			return sql;
		}
		
		/// <summary>
        /// 
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
		protected virtual string Customize_Read_Spese_Documento_Righe_Sql(string sql)
		{
			// Returns the SQL text unchanged. This is an override point for the query of document
			// line expenses.
			return sql;
		}
				
		/// <summary>
        /// 
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
		protected virtual string Customize_Read_PrimaNota_Testa_Sql(string sql)
		{
			// Returns the SQL text unchanged. This is an override point for the journal-entry
			// header query.
			return sql;
		}
		
		/// <summary>
        /// 
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
		protected virtual string Customize_Read_PrimaNota_Righe_Sql(string sql)
		{
			// Returns the SQL text unchanged. This is an override point for the journal-entry line
			// query.
			return sql;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="movimentoAnaliticoCdcEntity"></param>
		protected virtual void Customize_Prepare_Testa(MovimentoAnaliticoEntity movimentoAnaliticoCdcEntity)
		{
			// Does nothing. A subclass can override this to adjust the movement header entity.
			return;
		}
		
		/// <summary>
        /// 
        /// </summary>
        /// <param name="rigaMovimentoAnaliticoCdc"></param>
        /// <param name="rigaMovimentoAnaliticoCdcCollegato"></param>
		protected virtual void Customize_Prepare_Righe(RigaMovimentoAnalitico rigaMovimentoAnaliticoCdc, RigaMovimentoAnaliticoCdcCollegatoEntity rigaMovimentoAnaliticoCdcCollegato)
        {
			// Does nothing. A subclass can override this to adjust a movement line and its linked
			// cost-centre line.
			return;
        }


	}
}
