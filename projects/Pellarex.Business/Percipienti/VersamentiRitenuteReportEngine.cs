/*
 * Prints a report over COGPrimeNoteRCont rows with a non-zero IdScadenza, plus a CodiceTributo
 * subreport that has its own record selection. Read turns on both detail and summary printing by
 * default. In this code, the optional percipiente and the DataInizio/DataFine range appear in the
 * header and are applied only to the subreport; the main record selection adds just the IdScadenza
 * condition.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Percipienti
{
  #region Versamenti ReportEngine

  public class VersamentiRitenuteReportEngine : InvioMailBaseReportEngine
  {
    #region Constructors

    protected VersamentiRitenuteReportEngine(string itemName) : base(itemName)
    { }

    #endregion

    #region Private Properties

    protected VersamentiRitenuteReportEntity Entity
    {
      get { return mEntity as VersamentiRitenuteReportEntity; }
    }

    #endregion

    #region Protected Methods

    protected override AbstractReportEntity Read(GenericParamEntity param)
    {
      base.Read(param);

      this.Entity.StampaDettaglio = true;
      this.Entity.StampaRiepilogo = true;

      return this.Entity;
    }

    protected override List<TextItem> GetHeaderSelection()
    {
      var selections = base.GetHeaderSelection();
    
      FormatInfo fi = CurrentUserContext.Data(UserContext.Current);
      
      // A zero IdAnagrafica means no percipiente was chosen, so no line is shown.
      if (Entity.IdAnagrafica != 0)
        selections.Add(new TextItem("Percipiente: {0} ", -1, Entity.RagioneSociale));

      // When both dates are set they share one line; otherwise each set date gets its own line,
      // and there is none when both are null.
      if (!DBHelper.IsNullDate(Entity.DataInizio) && !DBHelper.IsNullDate(Entity.DataFine))
        selections.Add(new TextItem("Parcelle pagate dal {0} al {1}", -1, Entity.DataInizio.ToString(fi), Entity.DataFine.ToString(fi)));       
      else
      {
        if (!DBHelper.IsNullDate(Entity.DataInizio))
          selections.Add(new TextItem("Parcelle pagate dal {0}", -1, Entity.DataInizio.ToString(fi)));

        if (!DBHelper.IsNullDate(Entity.DataFine))
          selections.Add(new TextItem("Parcelle pagate al {0}", -1, Entity.DataFine.ToString(fi)));       
      }
      
      return selections;
    }

    protected override List<SubReportInfo> GetSubReportInfos()
    {
      List<SubReportInfo> subReports = base.GetSubReportInfos();
      
      // A fresh parameter set separate from the main record selections, so these filters affect
      // only the subreport.
      DataParameters parameters = new DataParameters();

      List<DateTime> dates = new List<DateTime>();

      if (Entity.IdAnagrafica != 0)
        parameters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", "COGScadenzeCh", DataType.Int, Operator.Equal, Entity.IdAnagrafica));

      dates.Clear();
      dates.Add(Entity.DataInizio);
      // Example: with DataInizio set and DataFine null, the range runs from DataInizio to
      // DateTime.MaxValue.Date.
      dates.Add(DBHelper.IsNullDate(Entity.DataFine) ? DateTime.MaxValue.Date : Entity.DataFine);
      // The date range is added when either date is set. DataInizio can then still be a null
      // date as the lower bound, and a missing DataFine is open-ended.
      if (!DBHelper.IsNullDate(Entity.DataInizio) || !DBHelper.IsNullDate(Entity.DataFine))      
        parameters.Add(new DataParameter("DataScadenza", "DataScadenza", "COGScadenzeCh", DataType.Date, Operator.Between, dates));

      // Applies the same non-zero IdScadenza condition as GetRecordSelections.
      parameters.Add(new DataParameter("IdScadenza", "IdScadenza", "COGPrimeNoteRCont", DataType.Int, Operator.NotEqual, 0));
      // The subreport is identified by the name CodiceTributo and gets only the selections built
      // above.
      subReports.Add(new SubReportInfo() { Name = "CodiceTributo", RecordSelections = parameters });
      return subReports;
    }

    protected override DataParameters GetRecordSelections()
    {
      DataParameters result = base.GetRecordSelections();
      result.Add(new DataParameter("IdScadenza", "IdScadenza", "COGPrimeNoteRCont", DataType.Int, Operator.NotEqual, 0));
      return result;
    }
    #endregion
 }
  #endregion
}
