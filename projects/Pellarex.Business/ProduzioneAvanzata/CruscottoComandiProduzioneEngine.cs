/*
 * Builds the production-command dashboard as a single temp table of command heads joined to their
 * error lines. Read sets the default filters, and the "Refresh" action runs EseguiRefresh.
 * EseguiRefresh assembles a SELECT INTO query, adds one AND clause and matching parameter for each
 * filter the entity has set, and then passes the text to CreateTempTable.
 */
using Pellarex.EstroAF; // ResultEntity; DataParameters; TempTable; DataParameter; DBHelper; AbstractPagedData
using Pellarex.EstroAF.Engines; // DataViewEngineBase
using Pellarex.Enum; // StandByReport; EsitoReport; TipoComandoProduzioneReport

using System;
using System.Text;

namespace Pellarex.ProduzioneAvanzata
{
  public class CruscottoComandiProduzioneEngine : DataViewEngineBase
  {
    protected CruscottoComandiProduzioneEngine(string itemName) : base(itemName)
    {
      mItemName = itemName;
    }

    protected CruscottoComandiProduzioneEntity Entity { get { return mEntity as CruscottoComandiProduzioneEntity; } }

    protected override AbstractDataViewEntity Read(GenericParamEntity param)
    {
      mEntity = base.Read(param);
      // By default only commands whose outcome is Attivo are shown. Stand-by state is not
      // filtered, because Undefined skips that clause.
      Entity.EsitoComandoProduzione = EsitoReport.Attivo;
      Entity.StandBy = StandByReport.Undefined;
      return mEntity;
    }

    protected override ResultEntity Action(string actionName)
    {
      ResultEntity result = new ResultEntity();

      // Any other action name returns null.
      if (actionName == "Refresh")
      {
        return EseguiRefresh();
      }

      return null;
    }

    protected virtual ResultEntity EseguiRefresh()
    {
      ResultEntity result = new ResultEntity();

      StringBuilder query = new StringBuilder();
      DataParameters dataParams = new DataParameters();

      query.Append("SELECT T.IdComando, T.Descrizione, T.Riferimento, T.TipoComando, T.DataComando, T.DataRegistrazione, ");
      query.Append("T.StandBy, T.EsitoComando, T.IdDoc, T.NumeroOrdine, T.DataOrdine, ");
      query.Append("T.TipoDocumentoLink1, T.IdDocumentoLink1, T.TipoDocumentoLink2, T.IdDocumentoLink2, ");
      // The query copies its rows into the table named by TempTablePlaceHolder, which
      // CreateTempTable receives inside the query text.
      query.AppendFormat("E.IdRiga, E.NrRiga, E.DataEsecuzione, E.OraEsecuzione, E.Errore INTO {0} ", TempTablePlaceHolder);
      // With the LEFT JOIN a command yields one row per error line, and a command with no errors
      // still appears once with the E columns null.
      query.Append("FROM PRDComandiProduzioneTeste T LEFT JOIN PRDComandiProduzioneErrori E ON T.IdComando = E.IdComando ");
      // IdComando > 0 gives the WHERE a fixed first condition, so every optional filter below can
      // start with AND.
      query.Append("WHERE T.IdComando > 0 ");

      // Undefined on any of the three enum filters means no filter; otherwise the enum's integer
      // value is compared.
      if (Entity.TipoComandoProduzione != TipoComandoProduzioneReport.Undefined)
      {
        query.Append("AND T.TipoComando = @TipoComando ");
        dataParams.Add(new DataParameter("@TipoComando", DataType.Int, (int)Entity.TipoComandoProduzione));
      }

      if (Entity.EsitoComandoProduzione != EsitoReport.Undefined)
      {
        query.Append("AND T.EsitoComando = @EsitoComandoProduzione ");
        dataParams.Add(new DataParameter("@EsitoComandoProduzione", DataType.Int, (int)Entity.EsitoComandoProduzione));
      }

      if (Entity.StandBy != StandByReport.Undefined)
      {
        query.Append(" AND T.StandBy = @StandBy ");
        dataParams.Add(new DataParameter("@StandBy", DataType.Int, (int)Entity.StandBy));
      }

      if (!string.IsNullOrWhiteSpace(Entity.Descrizione))
      {
        // Description and reference filters are prefix matches, so "ab" matches "abc" but not
        // "cab". Blank or whitespace-only text adds no clause.
        query.Append("AND T.Descrizione LIKE @Descrizione + '%' ");
        dataParams.Add(new DataParameter("@Descrizione", DataType.String, Entity.Descrizione));
      }

      if (!string.IsNullOrWhiteSpace(Entity.Riferimento))
      {
        query.Append("AND T.Riferimento LIKE @Riferimento + '%' ");
        dataParams.Add(new DataParameter("@Riferimento", DataType.String, Entity.Riferimento));
      }

      // Both ends of each date range are inclusive and each end is optional; a null date, as
      // DBHelper.IsNullDate judges it, drops that bound.
      if (!(DBHelper.IsNullDate(Entity.DataComandoDa)))
      {
        query.Append("AND T.DataComando >= @DataComandoDa ");
        dataParams.Add(new DataParameter("@DataComandoDa", DataType.Date, Entity.DataComandoDa));
      }

      if (!(DBHelper.IsNullDate(Entity.DataComandoA)))
      {
        query.Append("AND T.DataComando <= @DataComandoA ");
        dataParams.Add(new DataParameter("@DataComandoA", DataType.Date, Entity.DataComandoA));
      }

      if (!(DBHelper.IsNullDate(Entity.DataRegistrazioneDa)))
      {
        query.Append("AND T.DataRegistrazione >= @DataRegistrazioneDa ");
        dataParams.Add(new DataParameter("@DataRegistrazioneDa", DataType.Date, Entity.DataRegistrazioneDa));
      }

      if (!(DBHelper.IsNullDate(Entity.DataRegistrazioneA)))
      {
        query.Append("AND T.DataRegistrazione <= @DataRegistrazioneA ");
        dataParams.Add(new DataParameter("@DataRegistrazioneA", DataType.Date, Entity.DataRegistrazioneA));
      }


      // Zero means no production-order filter.
      if (Entity.IdDocOrdineProduzione != 0)
      {
        query.Append("AND T.IdDoc = @IdDocOrdineProduzione ");
        dataParams.Add(new DataParameter("@IdDocOrdineProduzione", DataType.Int, Entity.IdDocOrdineProduzione));
      }

      // Sorting by NrRiga last keeps a command's error lines in line order after grouping by date
      // and id.
      query.Append("Order By T.DataComando, T.IdComando, T.Descrizione, T.Riferimento, E.NrRiga ");

      AbstractPagedData tempTable = CreateTempTable<RigaCruscottoComandiProduzione>("ComandiProduzioneErrori", query.ToString(), dataParams);
      result.Data.Add(tempTable);

      return result;
    }

  }

}
