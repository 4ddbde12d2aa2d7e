/*
 * Opens the quick-insert modal matching a lookup's view name and returns what the new record
 * should put back into that lookup. Article-like views share one product form, told apart by a
 * tipoProdotto parameter; AnagraficaFasi and AnagraficaCosti have their own forms. Counterparty
 * views share one form keyed by tipoAnagrafica, while AnagraficaTerzisti uses a dedicated form.
 * Each branch builds a GenericParamEntity, calls ShowModal on the given client command and copies
 * PkValue and LabelValue into a QuickInsertResult; unknown view names throw.
 */
using System;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
	public class QuickInsertManager : IQuickInsertInvoker
	{
		public QuickInsertResult Show(string viewName, ClientCommand clientCommand)
        {
			// Declared before the switch so every section can assign it; each branch creates a
			// fresh instance.
			GenericParamEntity param;
			switch (viewName)
            {
				case "AnagraficaArticoli":
				case "AnagraficaArticoliColli":
				case "AnagraficaArticoliLotti":
				case "AnagraficaArticoliNoKit":
				case "AnagraficaSemilavorati1":
				case "AnagraficaSemilavorati2":
				case "AnagraficaSemilavorati3":
				case "AnagraficaSemilavorati4":
				case "AnagraficaArticoliMatricole":
				case "AnagraficaSemilavorati":

					param = new GenericParamEntity();
					// All ten views above open the product form with tipoProdotto set to Articolo.
					param.Parameters.Add(new DataParameter("tipoProdotto", DataType.Int, (int)Pellarex.Enum.TipoRigaDocumento.Articolo));
					var entityProdotto = clientCommand.ShowModal<QuickInsertAnagraficaProdottiEntity>("QuickInsertAnagraficaProdotti", null, null, param, false);
					// EditValue is PkValue cast to string, so this branch expects a string key; a
					// non-string key throws InvalidCastException.
					return new QuickInsertResult()
					{
						PkValue = entityProdotto.PkValue,
						EditValue = (string)entityProdotto.PkValue,
						LabelValue = entityProdotto.LabelValue
					};

				case "AnagraficaServizi":

					param = new GenericParamEntity();
					param.Parameters.Add(new DataParameter("tipoProdotto", DataType.Int, (int)Pellarex.Enum.TipoRigaDocumento.Servizio));
					 // Assigned rather than declared, because a local declared in one switch
					 // section is in scope across the whole switch block.
					 entityProdotto = clientCommand.ShowModal<QuickInsertAnagraficaProdottiEntity>("QuickInsertAnagraficaProdotti", null, null, param, false);
					return new QuickInsertResult()
					{
						PkValue = entityProdotto.PkValue,
						EditValue = (string)entityProdotto.PkValue,
						LabelValue = entityProdotto.LabelValue
					};
				case "AnagraficaFasi":

					param = new GenericParamEntity();
					// The phase form gets tipoLavorazione set to Fase.
					param.Parameters.Add(new DataParameter("tipoLavorazione", DataType.Int, (int)Pellarex.Enum.TipoFaseProduzione.Fase));
					var entityLavorazione = clientCommand.ShowModal<QuickInsertAnagraficaLavorazioniEntity>("QuickInsertAnagraficaLavorazioni", null, null, param, false);
					return new QuickInsertResult()
					{
						PkValue = entityLavorazione.PkValue,
						EditValue = (string)entityLavorazione.PkValue,
						LabelValue = entityLavorazione.LabelValue
					};

				case "AnagraficaCosti":

					param = new GenericParamEntity();
					 // No parameters are added; the form opens with an empty GenericParamEntity.
					 var entityCosto = clientCommand.ShowModal<QuickInsertAnagraficaCostiEntity>("QuickInsertAnagraficaCosti", null, null, param, false);
					return new QuickInsertResult()
					{
						PkValue = entityCosto.PkValue,
						EditValue = (string)entityCosto.PkValue,
						LabelValue = entityCosto.LabelValue
					};

				case "AnagraficaClienti2":
				case "AnagraficaClienti":
				case "AnagraficaVettori":
				case "AnagraficaLeads":
				case "AnagraficaFornitori":
				case "AnagraficaFornitori2":
				case "AnagraficaAgenti":

					param = new GenericParamEntity();
					
					// A second switch on the same viewName picks tipoAnagrafica for the shared
					// counterparty form; for example, AnagraficaFornitori2 gets Fornitore plus
					// Terzista false, and AnagraficaVettori gets Vettore.
					switch (viewName)
					{
						case "AnagraficaClienti":
						case "AnagraficaClienti2":
							param.Parameters.Add(new DataParameter("tipoAnagrafica", DataType.Int, (int)Enum.TipoAnagrafica.Cliente));
							break;
						case "AnagraficaLeads":
							param.Parameters.Add(new DataParameter("tipoAnagrafica", DataType.Int, (int)Enum.TipoAnagrafica.Lead));
							break;
						case "AnagraficaFornitori":
						case "AnagraficaFornitori2":
							param.Parameters.Add(new DataParameter("tipoAnagrafica", DataType.Int, (int)Enum.TipoAnagrafica.Fornitore));
							param.Parameters.Add(new DataParameter("Terzista", DataType.Boolean, false));							
							break;
						case "AnagraficaTerzisti":                           
							param.Parameters.Add(new DataParameter("tipoAnagrafica", DataType.Int, (int)Enum.TipoAnagrafica.Fornitore));
							param.Parameters.Add(new DataParameter("Terzista", DataType.Boolean, true));
							break;
                        case "AnagraficaAgenti":
                            param.Parameters.Add(new DataParameter("tipoAnagrafica", DataType.Int, (int)Enum.TipoAnagrafica.Agente));
                            break;
                        case "AnagraficaVettori":
                            param.Parameters.Add(new DataParameter("tipoAnagrafica", DataType.Int, (int)Enum.TipoAnagrafica.Vettore));
                            break;
                    }

					var entity = clientCommand.ShowModal<QuickInsertAnagraficaControparteEntity>("QuickInsertAnagraficaControparte", null, null, param, false);
					// For counterparties the lookup's edit text is LabelValue rather than the key.
					return new QuickInsertResult()
					{
						PkValue = entity.PkValue,
						EditValue = entity.LabelValue,
						LabelValue = entity.LabelValue
					};

				// Same parameters as a supplier with Terzista true, but sent to the
				// QuickInsertAnagraficaTerzista form.
				case "AnagraficaTerzisti":					

					param = new GenericParamEntity();
					param.Parameters.Add(new DataParameter("tipoAnagrafica", DataType.Int, (int)Enum.TipoAnagrafica.Fornitore));
					param.Parameters.Add(new DataParameter("Terzista", DataType.Boolean, true));
					var entityter = clientCommand.ShowModal<QuickInsertAnagraficaControparteEntity>("QuickInsertAnagraficaTerzista", null, null, param, false);
					return new QuickInsertResult()
					{
						PkValue = entityter.PkValue,
						EditValue = entityter.LabelValue,
						LabelValue = entityter.LabelValue
					};

                    
                default:
					// The message text is formatted with the unhandled viewName.
					throw new Exception(new TextItem("Inserimento veloce per view {0} non gestito", -1, viewName).Text);
            }
		
		}
	}
}
