/*
 * Serves a production-progress view whose datasets are loaded lazily by name. Action handles only
 * "Refresh", which returns placeholders for one head table and nine head/row datasets. When a
 * dataset is requested, OnLoadLazyPagedData or OnLoadLazyPagedData1N rebuilds the same filter
 * parameters from the entity, resolves the document-number range and runs the stored procedure
 * tied to that name into a temp table. Read sets the view's initial flags from company parameters,
 * and GetTipoAnalisi turns the IC and MPS flags into the analysis type passed to every procedure.
 */
using Pellarex.EstroAF; // ResultEntity; GenericParamEntity; DataParameters; DataParameter; DataType; EntityHelper; TempTable; AbstractDataViewEntity; LazyTempTable;AbstractPagedData; AbstractPagedData1N; LazyPagedData1N; PropertyRelation
using Pellarex.EstroAF.Engines; // DataViewEngineBase
using Pellarex.Common; // AlbeTorCommon; ParametriAziendaDistintaBase; UtilityGestionaleDataLayer
using Pellarex.EstroAF.Factories; // EDIAbstractFactoryBase

using System.Collections.Generic;

namespace Pellarex.ProduzioneAvanzata

{
    public class ControlloAvanzamentoProduzioneEngine : DataViewEngineBase
  {
    protected ControlloAvanzamentoProduzioneEngine(string itemName) : base(itemName)
    {
      mItemName = itemName;
    }

    protected ControlloAvanzamentoProduzioneEntity Entity
    {
      get { return mEntity as ControlloAvanzamentoProduzioneEntity; }
    }

    /// <summary>
    /// Any action name other than "Refresh" yields null rather than an empty result.
    /// </summary>
    protected override ResultEntity Action(string actionName)
    {
      ResultEntity result = new ResultEntity();

      if (actionName == "Refresh")
      {
        return EseguiRefresh();
      }

      return null;
    }

    protected override AbstractDataViewEntity Read(GenericParamEntity param)
    {
      mEntity = base.Read(param);
      // OPI starts true on every read; the revision and validity-date flags come from the
      // company's bill-of-materials and general parameters.
      Entity.OPI = true;
      var pp = AlbeTorCommon.GetParametriAziendaDistintaBase(AlbeTor);
      Entity.GestioneRevisioni = pp.GestioneRevisioni;
      Entity.AbilitaDateValidita = AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita;
      return mEntity;
    }

    protected override AbstractPagedData OnLoadLazyPagedData(string name)
    {
      // The parameters come from the entity's "Refresh" group. The same preparation is repeated in
      // OnLoadLazyPagedData1N, so a change to the filters must be made in both.
      DataParameters dataParameters = Entity.GetDataParameters("Refresh");
      dataParameters.Add(new DataParameter("@TipoAnalisi", DataType.Int, GetTipoAnalisi(Entity.GetDataParameters("TipoAnalisi"))));
      UtilityGestionaleDataLayer data = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
      List<string> codici = data.CodBetween(Entity.NumeroDocumentoDa, Entity.NumeroDocumentoA, EntityHelper.GetStringLenFromAttribute(Entity, "NumeroDocumentoDa"), true, "PRDDocTeste", "NumeroDocumento");
      // With no codes returned, the range parameters are not added at all. Otherwise the list is
      // read at indices 0 and 1, so it must hold at least two entries.
      if (codici.Count > 0)
      {
        dataParameters.Add(new DataParameter("@NumeroDocumentoDa", DataType.String, codici[0]));
        dataParameters.Add(new DataParameter("@NumeroDocumentoA", DataType.String, codici[1]));
      }
      switch (name)
      {

      case "TesteOrdiniProduzione":
        // Only the head-table load passes @InternalCall false; the 1:N procedures get no such
        // parameter.
        dataParameters.Add(new DataParameter("@InternalCall", DataType.Boolean, false));
        return CreateTempTableSP<TestaOrdiniProduzione>("TesteOrdiniProduzione", "PRDControlloAvanzamento_OrdiniProduzione", dataParameters, "DataRegistrazione DESC");
      }
      return null;
    }


    /// <summary>
    /// IC takes precedence over MPS: with both set the result is 2, with only MPS it is 3, and with
    /// neither it is 1.
    /// </summary>
    private int GetTipoAnalisi(DataParameters dataParameters)
    {
      if (Entity.IC)
      {
        return 2;
      }
      else if (Entity.MPS)
      {
        return 3;
      }
      else
      {
        return 1;
      }
    }
    /// <summary>
    /// Each case pairs a head type with a row type and a stored procedure. It relates rows to heads
    /// through the PropertyRelation, sorting heads by the first order string and rows by the
    /// second.
    /// </summary>
    protected override AbstractPagedData1N OnLoadLazyPagedData1N(string name)
    {
      DataParameters dataParameters = Entity.GetDataParameters("Refresh");
      dataParameters.Add(new DataParameter("@TipoAnalisi", DataType.Int, GetTipoAnalisi(Entity.GetDataParameters("TipoAnalisi"))));
      UtilityGestionaleDataLayer data = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
      List<string> codici = data.CodBetween(Entity.NumeroDocumentoDa, Entity.NumeroDocumentoA, EntityHelper.GetStringLenFromAttribute(Entity, "NumeroDocumentoDa"), true, "PRDDocTeste", "NumeroDocumento");
      if (codici.Count > 0)
      {
        dataParameters.Add(new DataParameter("@NumeroDocumentoDa", DataType.String, codici[0]));
        dataParameters.Add(new DataParameter("@NumeroDocumentoA", DataType.String, codici[1]));
      }
      switch (name)
      {
      case "PrelievoMateriali":
        return CreateTempTable1NSP<TestaOrdiniProduzione, RigaPrelievoMateriali>("PrelievoMateriali", "PRDControlloAvanzamento_Prelievo", dataParameters, new PropertyRelation("IdDoc", "IdDoc", DataType.Int), "DataRegistrazione DESC", "IdRiga ASC");

      case "PrelievoMateriali_MovimentiMagazzino":
        return CreateTempTable1NSP<TestaOrdiniProduzione, RigaTesteMovimentiMagazzino>("PrelievoMateriali_MovimentiMagazzino", "PRDControlloAvanzamento_Prelievo_MovimentiMagazzino", dataParameters, new PropertyRelation("IdDoc", "IdDoc", DataType.Int), "DataRegistrazione DESC", "IdMovMag ASC");

      case "AvanzamentoFasi":
        return CreateTempTable1NSP<TestaOrdiniProduzione, RigaAvanzamentoFasi>("AvanzamentoFasi", "PRDControlloAvanzamento_Avanzamento", dataParameters, new PropertyRelation("IdDoc", "IdDoc", DataType.Int), "DataRegistrazione DESC", "IdRiga ASC");

      case "Versamento":
        return CreateTempTable1NSP<TestaOrdiniProduzione, RigaVersamentoMateriali>("Versamento", "PRDControlloAvanzamento_Versamento", dataParameters, new PropertyRelation("IdDoc", "IdDoc", DataType.Int), "DataRegistrazione DESC", "IdRiga ASC");

      case "Versamento_MovimentiMagazzino":
        return CreateTempTable1NSP<TestaOrdiniProduzione, RigaTesteMovimentiMagazzino>("Versamento_MovimentiMagazzino", "PRDControlloAvanzamento_Versamento_MovimentiMagazzino", dataParameters, new PropertyRelation("IdDoc", "IdDoc", DataType.Int), "DataRegistrazione DESC", "IdMovMag ASC");


      // Only the date part of the application date is passed, so the calculation date is the same
      // for any time of day.
      case "MaterialiMancanti":
        dataParameters.Add(new DataParameter("@DataCalcolo", DataType.Date, UserContext.Current.DataApplicazione.Date));
        return CreateTempTable1NSP<TestaOrdiniProduzioneMaterialiMancanti, RigaMaterialiMancanti>("MaterialiMancanti", "PRDControlloAvanzamento_MaterialiMancanti", dataParameters, new PropertyRelation("IdDoc", "IdDoc", DataType.Int), "DataRegistrazione DESC", "IdRiga ASC");

      case "ReadyToMade":
        dataParameters.Add(new DataParameter("@DataCalcolo", DataType.Date, UserContext.Current.DataApplicazione.Date));
        // ReadyToMade also passes the entity's ReadyToMadeZero flag to its procedure.
        dataParameters.Add(new DataParameter("@ReadyToMadeZero", DataType.Boolean, Entity.ReadyToMadeZero));
        return CreateTempTable1NSP<TestaOrdiniProduzioneReadyToMade, RigaReadyToMade>("ReadyToMade", "PRDControlloAvanzamento_ReadyToMade", dataParameters, new PropertyRelation("IdDoc", "IdDoc", DataType.Int), "DataRegistrazione DESC", "IdRiga ASC");

      // OrdiniTerzista and OrdiniFornitore relate heads and rows through a string relation column
      // rather than IdDoc, and they order heads by registration date and then document number,
      // both descending.
      case "OrdiniTerzista":
        return CreateTempTable1NSP<TestaOrdiniTerzisti, RigaOrdiniTerzisti>("OrdiniTerzista", "PRDControlloAvanzamento_OrdiniTerzista", dataParameters, new PropertyRelation("OrdineTerzista_Relation", "OrdineTerzista_Relation", DataType.String), "OrdineTerzista_DataRegistrazione DESC, OrdineTerzista_NumeroDocumento DESC", "IdRiga ASC");

      case "OrdiniFornitore":
        return CreateTempTable1NSP<TestaOrdiniFornitore, RigaOrdiniFornitore>("OrdiniFornitore", "PRDControlloAvanzamento_OrdiniFornitore", dataParameters, new PropertyRelation("OrdineFornitore_Relation", "OrdineFornitore_Relation", DataType.String), "OrdineFornitore_DataRegistrazione DESC, OrdineFornitore_NumeroDocumento DESC", "IdRiga ASC");

      }
      // An unknown name returns null.
      return null;
    }

    /// <summary>
    /// Each name added here matches a case in OnLoadLazyPagedData or OnLoadLazyPagedData1N, and the
    /// placeholder kind matches the method: the single table uses LazyTempTable and the others use
    /// LazyPagedData1N. A name with no matching case gets null from those methods. Because the
    /// method is virtual, a subclass can change the returned set.
    /// </summary>
    protected virtual ResultEntity EseguiRefresh()
    {
      ResultEntity result = new ResultEntity();
      result.Data.Add(new LazyTempTable("TesteOrdiniProduzione"));
      result.Data.Add(new LazyPagedData1N("PrelievoMateriali"));
      result.Data.Add(new LazyPagedData1N("PrelievoMateriali_MovimentiMagazzino"));
      result.Data.Add(new LazyPagedData1N("AvanzamentoFasi"));
      result.Data.Add(new LazyPagedData1N("Versamento"));
      result.Data.Add(new LazyPagedData1N("Versamento_MovimentiMagazzino"));
      result.Data.Add(new LazyPagedData1N("MaterialiMancanti"));
      result.Data.Add(new LazyPagedData1N("ReadyToMade"));
      result.Data.Add(new LazyPagedData1N("OrdiniTerzista"));
      result.Data.Add(new LazyPagedData1N("OrdiniFornitore"));
      return result;
    }
  }
}
