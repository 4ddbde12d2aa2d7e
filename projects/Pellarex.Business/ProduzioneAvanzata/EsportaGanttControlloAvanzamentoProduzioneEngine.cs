/*
 * Reads the production-order heads to be exported to a Gantt chart. Read runs the base Read and
 * then fills TesteOrdiniProduzione through LeggiOrdiniProduzione. LeggiOrdiniProduzione passes the
 * range, date, registry and job filters from the parameter entity to the same
 * PRDControlloAvanzamento_OrdiniProduzione procedure used by the progress view, lands the result
 * in a temp table and reads it back in full.
 */
using Pellarex.EstroAF; // GenericParamEntity; AbstractModalEntity; DataParameters; DataParameter; DataType; DataDBFactory; DataDB; TempTable
using Pellarex.EstroAF.Engines; // ModalEngineBase
using Pellarex.Common; // UtilityGestionale

using System.Collections.Generic;
using System.Text; // StringBuilder

namespace Pellarex.ProduzioneAvanzata

{

  public class EsportaGanttControlloAvanzamentoProduzioneEngine : ModalEngineBase
  {
    protected EsportaGanttControlloAvanzamentoProduzioneEngine(string itemName) : base(itemName)
    {
    }

    public EsportaGanttControlloAvanzamentoProduzioneEntity Entity
    {
      get { return mEntity as EsportaGanttControlloAvanzamentoProduzioneEntity; }
    }

    #region Read
    protected override AbstractModalEntity Read(GenericParamEntity param)
    {
      base.Read(param);
      EsportaGanttControlloAvanzamentoProduzioneParamEntity parametriGantt = param as EsportaGanttControlloAvanzamentoProduzioneParamEntity;

      Entity.TesteOrdiniProduzione = LeggiOrdiniProduzione(parametriGantt);


      return Entity;
    }

    /// <summary>
    /// Returns null, not an empty list, when the temp table is empty, so users of
    /// TesteOrdiniProduzione must allow for null.
    /// </summary>
    private List<TestaOrdiniProduzione> LeggiOrdiniProduzione(EsportaGanttControlloAvanzamentoProduzioneParamEntity parametriGantt)
    {
      DataParameters DayaParams = new DataParameters();
      List<TestaOrdiniProduzione> testaOrdiniProduzione = null;
      DataDB dataDb = DataDBFactory.DBCreate();

      // When codes come back, indices 0 and 1 are read as the lower and upper bounds, so a
      // non-empty list must hold at least two entries.
      List<string> codici = UtilityGestionale.CodiciDaA(parametriGantt.NumeroDocumentoDa, parametriGantt.NumeroDocumentoA, 0x14, true); //20 caratteri (lunghezza del codice Numero di documento)
      if (codici.Count > 0)
      {
        DayaParams.Add(new DataParameter("@NumeroDocumentoDa", DataType.String, codici[0]));
        DayaParams.Add(new DataParameter("@NumeroDocumentoA", DataType.String, codici[1]));
      }
      // Unlike the range, every one of these filters is always passed, whatever its value.
      DayaParams.Add(new DataParameter("@TipoAnalisi", DataType.Int, parametriGantt.TipoAnalisi));
      DayaParams.Add(new DataParameter("@IdAnagrafica", DataType.Int, parametriGantt.IdAnagrafica));
      DayaParams.Add(new DataParameter("@DataRegistrazioneDa", DataType.Date, parametriGantt.DataRegistrazioneDa));
      DayaParams.Add(new DataParameter("@DataRegistrazioneA", DataType.Date, parametriGantt.DataRegistrazioneA));
      DayaParams.Add(new DataParameter("@DataPresuntaConsegnaDa", DataType.Date, parametriGantt.DataPresuntaConsegnaDa));
      DayaParams.Add(new DataParameter("@DataPresuntaConsegnaA", DataType.Date, parametriGantt.DataPresuntaConsegnaA));
      DayaParams.Add(new DataParameter("@Commessa", DataType.String, parametriGantt.Commessa));
      DayaParams.Add(new DataParameter("@SottoCommessa", DataType.String, parametriGantt.SottoCommessa));
      // @InternalCall is false, as in the head-table load of the progress view.
      DayaParams.Add(new DataParameter("@InternalCall", DataType.Boolean, false));
      //Creo la tabella portatile contenente gli OP
      TempTable ordiniProduzioneTempTable = CreateTempTableSP<TestaOrdiniProduzione>("TesteOrdiniProduzione", "PRDControlloAvanzamento_OrdiniProduzione", DayaParams, "DataRegistrazione DESC");
      if (!ordiniProduzioneTempTable.IsEmpty)
      {
        StringBuilder readSql = new StringBuilder();
        // The temp table is read back by its TableName with every column, and the rows are mapped
        // into TestaOrdiniProduzione objects.
        readSql.AppendFormat("SELECT * FROM {0} ", ordiniProduzioneTempTable.TableName);
        //Leggo i dati
        testaOrdiniProduzione = dataDb.ExecuteRead<List<TestaOrdiniProduzione>>(readSql.ToString());
      }
      return testaOrdiniProduzione;
    }





    #endregion

  }

}
