/*
 * Reads six inclusion flags from the request parameters and has ScadenzeFinanziariaBancheDataLayer
 * refresh the financial analysis data for a date range that starts at the application date. It
 * returns the text of the first message as JSON, or an empty string when the refresh reports
 * nothing.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Contabilita
{
   public class AggiornaDatiAnalisiFinanziaria : CommonBusinessBase, IWSCustomEngine
   {
      protected AggiornaDatiAnalisiFinanziaria()
            : base("AggiornaDatiAnalisiFinanziaria")
      {
      }

      public WSResult ExecuteAction(DataParameters parameters)
      {
         ScadenzeFinanziariaBancheDataLayer dataLayer = CreateDataLayer<ScadenzeFinanziariaBancheDataLayer>("ScadenzeFinanziariaBancheDataLayer");

         //Le seguenti date determino il set di dati da esportare
         DateTime dataInizio = UserContext.Current.DataApplicazione;
         // The end of the range is built from month 12 of the start date's year, so the range
         // never extends into the following year.
         DateTime dataFine = DateUtility.UltimoGiornoMese(12, dataInizio.Year);

         // Each flag is unboxed straight to bool, so a null or non-bool Value throws here instead
         // of defaulting to false.
         bool includiDifinitive = (bool)parameters["IncludiDefinitive"].Value;
         bool includiProvvisorie = (bool)parameters["IncludiProvvisorie"].Value;
         bool includiPrevisionali = (bool)parameters["IncludiPrevisionali"].Value;
         // The parameter key differs from the variable name: "IncludiDocNonRegistrati" drives the
         // orders and delivery-notes flag.
         bool includiOrdiniEDDT = (bool)parameters["IncludiDocNonRegistrati"].Value;
         bool includiDistinteAnticipi = (bool)parameters["IncludiDistinteAnticipi"].Value;
         bool includiPowerBI = (bool)parameters["IncludiPowerBI"].Value;

         ResultEntity result = new ResultEntity();

         DataDB appDb = DataDBFactory.DBCreate();


         dataLayer.AggiornaDatiAnalisiFlussiBanca(appDb,
                                                  dataInizio,
                                                  dataFine,
                                                  includiDifinitive,
                                                  includiProvvisorie,
                                                  includiPrevisionali,
                                                  includiOrdiniEDDT,
                                                  includiDistinteAnticipi,
                                                  includiPowerBI,
                                                  result);

         // Only the first message reaches the caller and any later ones are dropped; an empty
         // string means the refresh produced no messages.
         if (result.HasMessages)
         {
            return new WSResult(JsonHelper.Serialize(result.MessageList[0].Text));
         }

         return new WSResult(String.Empty);
      }
   }
}
