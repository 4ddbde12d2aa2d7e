/*
 * Shows a registry record's risk data from the Anticipay tables, but only to users whose Anticipay
 * settings allow it. Action routes "ReadData" to Action_ReadData. That method loads the Anticipay
 * parameters and the current user's authorization, stores the authorization in
 * Entity.UtenteAnticipay, and only then decides whether to call ReadData_AnagraficaArricchita.
 * That method queries the stored ratings for Entity.IdAnagrafica and adds one labelled row per
 * field, showing "ND" wherever a value is missing. Every branch writes its output as widget rows
 * through the base, and neither method puts anything in the result's Data.
 */
using System;
using System.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Factory;
using Pellarex.Contabilita;
using Pellarex.Listini;
using Pellarex.Magazzino;
using Pellarex.Common;
using Pellarex.Enum;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.Widgets
{
    /// <summary>
    /// Engine relativo allo widget del cruscotto contabilita' che restituisce i dati relativi al rischio di un'anagrafica
    /// </summary>
    public class CreditScoreEngine : WidgetEngineBase
    {
        protected CreditScoreEngine(string itemName) : base(itemName)
        { }

        protected CreditScoreEntity Entity
        {
            get
            {
                return (CreditScoreEntity)this.mEntity;
            }
        }

        protected override Pellarex.EstroAF.ResultEntity Action(string actionName)
        {
            switch (actionName)
            {
                case "ReadData":
                    return Action_ReadData();
                default:
                    return base.ExecuteAction(actionName);
            }
        }

        /// <summary>
        /// ReadData
        /// </summary>
        /// <returns></returns>
        private ResultEntity Action_ReadData()
        {
            ResultEntity result = new ResultEntity();
            ParametriAnticipay parametriAnticipay = AlbeTorCommon.GetParametriAnticipay(AlbeTor);

            Entity.UtenteAnticipay = AlbeTorCommon.GetUtenteAutorizzatoAnticipay(this.AlbeTor);       

            // IsValid and AutorizzatoVisualizzazione must both be true to see any data; otherwise
            // only the "Accesso: Negato" row is added.
            if (Entity.UtenteAnticipay.IsValid && Entity.UtenteAnticipay.AutorizzatoVisualizzazione)
            {
                // A null end date means no trial limit is set, so the data are read without any
                // date check.
                if (DBHelper.IsNullDate(parametriAnticipay.DataFineTryAndBuy))
                {
                    result = ReadData_AnagraficaArricchita();
                }
                else
                {
                    // The comparison is strict: an application date equal to the trial end date
                    // still shows the data, and only a later one produces the expired row.
                    if (UserContext.Current.DataApplicazione > parametriAnticipay.DataFineTryAndBuy)
                    {
                        base.AddRow(new TextItem("Periodo di Try&Buy Scaduto"), "Scaduto");
                    }
                    else
                    {
                        result = ReadData_AnagraficaArricchita();
                    }
                }
            }
            else
            {
                base.AddRow(new TextItem("Accesso"), "Negato");
            }

            return result;
        }

        /// <summary>
        /// ReadData_AnagraficaArricchita
        /// </summary>
        /// <returns></returns>
        private ResultEntity ReadData_AnagraficaArricchita()
        {
            ResultEntity result = new ResultEntity();

            // The LEFT JOIN keeps the Anticipay row even when STDAnagrafiche has no matching
            // record; in that case RagioneSociale comes back null.
            string query = @"SELECT DescrizionePunteggioRischio, ValoreRating, DescrizioneRating, FidoCommerciale, UltimoAggiornamento, RagioneSociale  
                                        FROM STDAnagraficheAnticipay 
                                        LEFT JOIN STDAnagrafiche on STDanagrafiche.IdAnagrafica = STDAnagraficheAnticipay.IdAnagrafica 
                                        WHERE STDAnagraficheAnticipay.IdAnagrafica = @idAnagrafica";

            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@idAnagrafica", DataType.Int, Entity.IdAnagrafica));

            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dataTable = new DataTable();
            dataDB.ExecuteRead(dataTable, query, dataParameters);

            // Exactly one Anticipay row is required; none, or several, lead to the fixed "Non
            // gestito"/"ND" rows below.
            if (dataTable.Rows.Count == 1)
            {
                var dataRow = dataTable.Rows[0];

                // A value equal to DBHelper.NullDateValue is shown as "Non aggiornato" instead of
                // as a date.
                if (dataRow.GetField<DateTime>("UltimoAggiornamento") == DBHelper.NullDateValue)
                {
                    base.AddRow(new TextItem("Aggiornato al"), "Non aggiornato");
                }
                else
                {
                    base.AddRow(new TextItem("Aggiornato al"), dataRow.GetField<DateTime>("UltimoAggiornamento"));
                }

                // For the three text fields below, null and empty both count as missing and show
                // "ND"; whitespace-only text is shown as it is.
                if (string.IsNullOrEmpty(dataRow.GetField<string>("DescrizionePunteggioRischio")))
                {
                    base.AddRow(new TextItem("Rischio"), "ND");
                }
                else
                {
                    base.AddRow(new TextItem("Rischio"), dataRow.GetField<string>("DescrizionePunteggioRischio"));
                }

                if (string.IsNullOrEmpty(dataRow.GetField<string>("ValoreRating")))
                {
                    base.AddRow(new TextItem("Rating"), "ND");
                }
                else
                {
                    base.AddRow(new TextItem("Rating."), dataRow.GetField<string>("ValoreRating"));
                }

                if (string.IsNullOrEmpty(dataRow.GetField<string>("DescrizioneRating")))
                {
                    base.AddRow(new TextItem("Idoneità Finanz."), "ND");
                }
                else
                {
                    base.AddRow(new TextItem("Idoneità Finanz."), dataRow.GetField<string>("DescrizioneRating"));
                }

                // A credit line of exactly zero counts as not available, so a real zero limit also
                // displays as "ND".
                if (dataRow.GetField<decimal>("FidoCommerciale") == 0.00M)
                {
                    base.AddRow(new TextItem("FidoCommerciale"), "ND");
                }
                else
                {
                    base.AddRow(new TextItem("Fido"), dataRow.GetField<decimal>("FidoCommerciale"));
                }

                // The company name row, linked to "ApriAnagrafica", is added last, after all the
                // score rows.
                base.AddRow(null, dataRow.GetField<string>("RagioneSociale"), new WidgetAction("ApriAnagrafica", null, WidgetActionTemplate.Hyperlink));
            }
            else
            {
                // Five placeholder rows keep the card filled when the record has no Anticipay
                // data.
                base.AddRow(new TextItem("Aggiornato al"), "Non gestito");
                base.AddRow(new TextItem("Punteggio"), "ND");
                base.AddRow(new TextItem("Valutazione"), "ND");
                base.AddRow(new TextItem("Idoneità"), "ND");
                base.AddRow(new TextItem("Fido"), "ND");
            }

            // This is a fresh, empty instance, and Action_ReadData returns it in place of its own.
            return result;
        }
    }
}
