/*
 * Returns the postable accounts (MovCont = 1) of the chart of accounts ordered by account code,
 * optionally narrowed by nature and by customer/supplier kind. The SQL is built by appending
 * fragments that each end with a space. The incoming Parameters collection is handed to the query
 * unchanged.
 */
using Pellarex.Common;
using System.Collections.Generic;
using System.Text;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;




namespace Pellarex.Common
{
  #region PianoDeiContiCompletoDataInfoProvider

  /// <summary>
  /// Rappresenta l'oggetto <see cref="PianoDeiContiCompletoDataInfo"/>
  /// </summary>
  public class PianoDeiContiCompletoDataInfoProvider : EntityDataInfoProviderBase
  {
    #region Overrides

    /// <summary>
    /// Funzione virtuale che restituisce il tipo di EDIName che stiamo creando
    /// </summary>
    protected override System.Type GetEDIType(string EDIName)
    {
      return typeof(PianoDeiContiSemplificato);
    }

    /// <summary>
    /// Restituisce il tipo di parametro generico o nullo (se l'entity non ha parametri generici)
    /// </summary>
    protected override System.Type GetGenericParameterType(string ediName)
    {
      return null;
    }

    /// <summary>
    /// Crea l'oggetto EDI
    /// </summary>
    protected override EntityDataInfoBase[] CreateEDIArray(string entityName)
    {
      StringBuilder sb = new StringBuilder("");

      // Defaults apply when a parameter is missing: Generale adds no Natura filter and Tutti adds
      // no TipoCliFor filter.
      TipoBilancioConto tipoConti = TipoBilancioConto.Generale;
      TipoAnagraficaClienteFornitoreLeads tipoCliFor = TipoAnagraficaClienteFornitoreLeads.Tutti;

      if (Parameters.FindByName("tipoConti") != null)
      {
        tipoConti = (TipoBilancioConto)Parameters["tipoConti"].Value;
      }

      if (Parameters.FindByName("tipoCliFor") != null)
      {
        tipoCliFor = (TipoAnagraficaClienteFornitoreLeads)Parameters["tipoCliFor"].Value;
      }
      sb.Append("SELECT CodConto, Descrizione, TipoConto, TipoCliFor, FineValidita, Natura, SezioneBilancio, MovCont, CodRipartoAna ");
      sb.Append("FROM STDPianoDeiConti ");
      sb.Append("WHERE MovCont = 1 ");
      // Economico maps to Natura = 1; any other value except Generale maps to Natura = 2.
      if (tipoConti != TipoBilancioConto.Generale)
      {
      //cambio il WHERE
        if (tipoConti == TipoBilancioConto.Economico)
        {
          sb.Append("AND Natura = 1 ");

        }
        else
        {
          sb.Append("AND Natura = 2 ");
        }
      }
      // Conto keeps both customer and supplier accounts, while ContoPuro, Lead and any unlisted
      // value add no filter. Example: Economico with Cliente gives "WHERE MovCont = 1 AND Natura =
      // 1 AND TipoCliFor = 1 Order by CodConto".
      switch (tipoCliFor)
      {
        case TipoAnagraficaClienteFornitoreLeads.Cliente:
          sb.Append("AND TipoCliFor = 1 ");
          break;
        case TipoAnagraficaClienteFornitoreLeads.Fornitore:
          sb.Append("AND TipoCliFor = 2 ");
          break;
        case TipoAnagraficaClienteFornitoreLeads.Conto:
          sb.Append(" AND TipoCliFor IN (1,2) ");
          break;
        case TipoAnagraficaClienteFornitoreLeads.ContoPuro:
            break;
        case TipoAnagraficaClienteFornitoreLeads.Lead:
            break;
        default:
          break;
      }

      // Relies on the trailing space left by every earlier fragment.
      sb.Append("Order by CodConto");

      //ora prendo tutti i dati
      EntityDataInfoBase[] dati = DataDBFactory.DBCreate().ExecuteRead<List<PianoDeiContiSemplificato>>(sb.ToString(), Parameters).ToArray();

      return dati;
    }
    #endregion
  }
  #endregion
}
