/*
 * Builds the exchange-rate entity that converts amounts from the base currency to a document
 * currency. Optional parameters may supply a currency code, the two fixing rates and a fixing
 * period. If no period is given, both rates are 1. If a period is given but the caller did not
 * supply both rates, ImpostaFixing and LeggiFixing look the pair up in CNSFixing for that period.
 * If no row is found, the values passed in are kept.
 */
using System;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using System.Data;

namespace Pellarex.Consolidati
{
    public class CambioConsolidatiDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(CambioConsolidati);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // The timer opened here is closed by StopTime just before the return.
            var startTime = Logger.StartTime("**** Provider Cambio Consolidati", mItemName);
            // Base currency, resolved before the parameters are read; its Divisa code is the base
            // side of the fixing lookup.
            var valuta = AlbeTorCommon.GetValuta(this.AlbeTor);

            // Defaults of 1 mean no conversion, and they are the values kept when a parameter is
            // absent.
            decimal fixingPatrimoniale = 1;
            decimal fixingEconomico = 1;
            string periodoFixing = null;
            string codDivisaDoc = string.Empty;
            string periodoCambio = null;

            // Each parameter is optional and checked by name first. A present value must really be
            // of the cast type: a fixing boxed as int or double fails to unbox to decimal and
            // throws.
            if (Parameters.FindByName("CodDivisaDoc") != null)
            {
                codDivisaDoc = (string)Parameters["CodDivisaDoc"].Value;
            }
            
            if (Parameters.FindByName("FixingPatrimoniale") != null)
            {
                fixingPatrimoniale = (decimal)Parameters["FixingPatrimoniale"].Value;
            }

            if (Parameters.FindByName("FixingEconomico") != null)
            {
                fixingEconomico = (decimal)Parameters["FixingEconomico"].Value;
            }

            if (Parameters.FindByName("PeriodoFixing") != null)
            {
                periodoFixing = (string) Parameters["PeriodoFixing"].Value;
            }

            // With no document currency code, the document currency is the base currency again,
            // read through the same call as valuta.
            var divisa = string.IsNullOrWhiteSpace(codDivisaDoc)
                ? AlbeTorCommon.GetValuta(this.AlbeTor)
                : AlbeTorCommon.GetValuta(this.AlbeTor, codDivisaDoc);

            CambioConsolidati cambioCapo = null;

            // A null or empty period skips any table lookup and falls through to the neutral 1/1
            // entity.
            if (!string.IsNullOrEmpty(periodoFixing))
            {
                //Se non ho i fixing provo a cercarli nella tabella
                if (fixingPatrimoniale != 1 && fixingEconomico != 1)
                {
                    cambioCapo = new CambioConsolidati(valuta, divisa, fixingPatrimoniale, fixingEconomico, periodoFixing, divisa.Inverso);
                }
                else
                {
                    // The currency's Inverso flag decides which of the two codes is sought as
                    // CodDivisa1 in the table. The same flag is also passed to the entity.
                    ImpostaFixing(valuta.Divisa, divisa.Divisa, periodoFixing, ref fixingPatrimoniale, ref fixingEconomico, ref periodoCambio, divisa.Inverso);
                    cambioCapo = new CambioConsolidati(valuta, divisa, fixingPatrimoniale, fixingEconomico, periodoFixing, divisa.Inverso);
                }
            }
            else
            {
                cambioCapo = new CambioConsolidati(valuta, divisa, 1, 1, null, divisa.Inverso);
            }

            Logger.StopTime(startTime);

            return cambioCapo;
        }

        /// <summary>
        /// Fills the ref arguments only when LeggiFixing finds a row, so on a miss the caller's
        /// rates stay as they were.
        /// </summary>
        private void ImpostaFixing(string divisaBase, string divisaDocumento, string periodoFixing, ref decimal fixingPatrimoniale, ref decimal fixingEconomico, ref string periodoCambio, bool inverso)
        {
            String periodoTmp = null;
            Boolean retFixing = false;
            decimal fixingPatrimonialeTmp = 0;
            decimal fixingEconomicoTmp = 0;

            // When inverso is true the pair is sought as (base, document), otherwise as (document,
            // base). The stored pair must follow the same orientation.
            if(inverso)
            {
                retFixing = LeggiFixing(divisaBase, divisaDocumento, periodoFixing, ref periodoTmp, ref fixingPatrimonialeTmp, ref fixingEconomicoTmp);
            }
            else
            {
                retFixing = LeggiFixing(divisaDocumento, divisaBase, periodoFixing, ref periodoTmp, ref fixingPatrimonialeTmp, ref fixingEconomicoTmp);
            }            

            if (retFixing)
            {
                fixingPatrimoniale = fixingPatrimonialeTmp;
                fixingEconomico = fixingEconomicoTmp;
                periodoCambio = periodoFixing;
            }
        }

        /// <summary>
        /// Returns true and fills the ref values from the first row matching both currency codes
        /// and the period. It returns false and leaves them untouched when nothing matches.
        /// </summary>
        private Boolean LeggiFixing(string divisa1, string divisa2, string periodoRiferimento, ref string periodoCambio, ref decimal fixingPatrimoniale, ref decimal fixingEconomico)
        {
            var sqlQuery = new StringBuilder();
            var dataBase = DataDBFactory.DBCreate();
            var parametri = new DataParameters();
            parametri.Add(new DataParameter("@CodDivisa1", DataType.String, divisa1));
            parametri.Add(new DataParameter("@CodDivisa2", DataType.String, divisa2));
            parametri.Add(new DataParameter("@PeriodoRiferimento", DataType.String, periodoRiferimento));

            sqlQuery.Append("SELECT PeriodoFixing, FixingPatrimoniale, FixingEconomico ");
            sqlQuery.Append("FROM CNSFixing ");
            sqlQuery.Append("WHERE CodDivisa1 = @CodDivisa1 AND ");
            sqlQuery.Append("CodDivisa2 = @CodDivisa2 AND ");
            sqlQuery.Append("PeriodoFixing = @PeriodoRiferimento ");

            var dt = new DataTable();
            dataBase.ExecuteRead(dt, sqlQuery.ToString(), parametri);

            if(dt.Rows.Count > 0)
            {
                periodoCambio = Convert.ToString(dt.Rows[0]["PeriodoFixing"]);
                fixingPatrimoniale = Convert.ToDecimal(dt.Rows[0]["FixingPatrimoniale"]);
                fixingEconomico = Convert.ToDecimal(dt.Rows[0]["FixingEconomico"]);
                return true;
            }

            return false;
        }
    }
}
