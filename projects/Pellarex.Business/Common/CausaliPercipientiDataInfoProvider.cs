/*
 * Resolves a PRCCausaliPerc record from whichever key the caller supplies. With codCausale it
 * loads that record by code, and when IdAnagrafica and DataCompetenza are also present it
 * overwrites the Enasarco percentages with rates taken from the agent's mandate valid at that
 * date. With idScadenza it reaches the record through accounting rows and fee data, adding
 * settings of the two linked accounts. Otherwise it takes the first record matching the rate and
 * withholding criteria. The keys are tested in that order, so codCausale wins when several are
 * supplied.
 */
using System.Data;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Common
{
    public class CausaliPercipientiDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof(CausaliPercipienti);
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            return CercaCausale(Parameters);
        }

        protected override System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        private CausaliPercipienti CercaCausale(DataParameters parameters)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder Sql = new StringBuilder();
            DataTable ContoAgTable = new DataTable();

            if (parameters.FindByName("codCausale") != null)
            {
                {
                    // Both values are needed for the rate query; if either is missing,
                    // ContoAgTable stays empty and the record keeps its stored percentages.
                    if (parameters.FindByName("IdAnagrafica") != null && parameters.FindByName("DataCompetenza") != null)
                    {
                        // The first half of the UNION covers TipoAgente 0 and 1 and picks the
                        // pluri- or mono-mandate columns of ATTAgentiAliquotePrevidenziali by
                        // TipoMandato. The second half covers TipoAgente 2 and uses bracket
                        // IdScaglione = 1 of the ATTAgentiAliquoteAssistenziali rates. Both halves
                        // require @DataCompetenza to fall inside the mandate's Dal–Al range and
                        // inside the rate's validity range. The mandante and agente shares are
                        // turned into percentages of the total: for example, total 17 and mandante
                        // 8.5 give PercentualeMandante 50.
                        Sql.Append("Select PercentualeEnasarco =   \r\n" +
                                    "                                    case STDAnagraficaAgentiMandati.TipoMandato when 1 then ATTAgentiAliquotePrevidenziali.PercTotalePluriMandatari when 0 then ATTAgentiAliquotePrevidenziali.PercTotaleMonoMandatari else 0 end, \r\n" +
                                    "                                    PercentualeMandante = case STDAnagraficaAgentiMandati.TipoMandato when 1 then ATTAgentiAliquotePrevidenziali.PercMandantePluriMandatari \r\n" +
                                    "                                    when 0 then ATTAgentiAliquotePrevidenziali.PercMandanteMonoMandatari else 0 end*100/case STDAnagraficaAgentiMandati.TipoMandato when 1 then ATTAgentiAliquotePrevidenziali.PercTotalePluriMandatari \r\n" +
                                    "                                    when 0 then ATTAgentiAliquotePrevidenziali.PercTotaleMonoMandatari else 0 end,\r\n" +
                                    "                                    PercentualeAgente = case STDAnagraficaAgentiMandati.TipoMandato when 1 then ATTAgentiAliquotePrevidenziali.PercAgentePluriMandatari \r\n" +
                                    "                                    when 0 then ATTAgentiAliquotePrevidenziali.PercAgenteMonoMandatari else 0 end*100/case STDAnagraficaAgentiMandati.TipoMandato when 1 then ATTAgentiAliquotePrevidenziali.PercTotalePluriMandatari \r\n" +
                                    "                                    when 0 then ATTAgentiAliquotePrevidenziali.PercTotaleMonoMandatari else 0 end\r\n" +
                                    "                                    from STDAnagraficaAgentiMandati  \r\n" +
                                    "                                    inner join ATTAgentiAliquotePrevidenziali on @DataCompetenza between ATTAgentiAliquotePrevidenziali.Dal and ATTAgentiAliquotePrevidenziali.Al \r\n" +
                                    "                                    where IdAnagrafica = @IdAnagrafica and @DataCompetenza between STDAnagraficaAgentiMandati.Dal and STDAnagraficaAgentiMandati.Al\r\n" +
                                    "                                    and TipoAgente in (0,1)\r\n" +
                                    "                                    UNION\r\n" +
                                    "                                    Select PercentualeEnasarco =  ATTAgentiAliquoteAssistenzialiScaglioni.PercTotale,\r\n" +
                                    "                                    PercentualeMandante = ATTAgentiAliquoteAssistenzialiScaglioni.PercMandante *100/ATTAgentiAliquoteAssistenzialiScaglioni.PercTotale,\r\n" +
                                    "                                    PercentualeAgente = ATTAgentiAliquoteAssistenzialiScaglioni.PercAgente *100/ATTAgentiAliquoteAssistenzialiScaglioni.PercTotale\r\n" +
                                    "                                    from STDAnagraficaAgentiMandati  \r\n" +
                                    "                                    inner join ATTAgentiAliquoteAssistenziali on @DataCompetenza between ATTAgentiAliquoteAssistenziali.Dal and ATTAgentiAliquoteAssistenziali.Al \r\n" +
                                    "                                    INNER JOIN ATTAgentiAliquoteAssistenzialiScaglioni on ATTAgentiAliquoteAssistenziali.IdValidita = ATTAgentiAliquoteAssistenzialiScaglioni.IdValidita and ATTAgentiAliquoteAssistenzialiScaglioni.IdScaglione = 1\r\n" +
                                    "                                    where IdAnagrafica = @IdAnagrafica and @DataCompetenza between STDAnagraficaAgentiMandati.Dal and STDAnagraficaAgentiMandati.Al\r\n" +
                                    "                                    and TipoAgente = 2");
                        db.ExecuteRead(ContoAgTable, Sql.ToString(), parameters);
                    }

                    // The record is read by code whether or not the rate query ran.
                    CausaliPercipienti resTmp = db.ExecuteRead<CausaliPercipienti>("SELECT * FROM PRCCausaliPerc WHERE CodCausale = @codCausale", parameters);

                    // Only the first row of the rate result is applied to the record.
                    if (ContoAgTable.Rows.Count > 0)
                    {
                        resTmp.PercentualeEnasarco = DataTableHelper.GetField<decimal>(ContoAgTable.Rows[0], "PercentualeEnasarco");
                        // PercentualeEnasarcoAzienda receives the mandante share as a percentage
                        // of the total, not the raw mandante rate.
                        resTmp.PercentualeEnasarcoAzienda = DataTableHelper.GetField<decimal>(ContoAgTable.Rows[0], "PercentualeMandante");
                    }

                    return resTmp;
                }
            }
            else if (parameters.FindByName("idScadenza") != null)
            {
                // The aliased columns bring in generation flags, balance section and allocation
                // model from STDPianoDeiConti for CodContoErario and CodContoEnasarcoCaricoAg. The
                // LEFT JOINs keep the record even when an account code has no match in
                // STDPianoDeiConti.
                Sql.Append("SELECT PRCCausaliPerc.*, P.GeneraMovCdc AS ContoErarioGeneraCdc, P.GeneraMovCom AS ContoErarioGeneraCom, P.SezioneBilancio AS ContoErarioSezioneBil, P.CodRipartoAna AS ContoErarioModelloRiparto, ");
                Sql.Append("P1.GeneraMovCdc AS ContoEnasarcoPercGeneraCdc, P1.GeneraMovCom AS ContoEnasarcoPercGeneraCom, P1.SezioneBilancio AS ContoEnasarcoPercSezioneBil, P1.CodRipartoAna AS ContoEnasarcoPercModelloRiparto ");
                Sql.Append("FROM COGPrimeNoteRCont ");
                Sql.Append("INNER JOIN PRCDatiParcelle ON COGPrimeNoteRCont.IdParcella = PRCDatiParcelle.IdParcella ");
                Sql.Append("INNER JOIN PRCCausaliPerc ON PRCDatiParcelle.CodCausale = PRCCausaliPerc.CodCausale ");
                Sql.Append("LEFT JOIN STDPianoDeiConti P on PRCCausaliPerc.CodContoErario = P.CodConto ");
                Sql.Append("LEFT JOIN STDPianoDeiConti P1 on PRCCausaliPerc.CodContoEnasarcoCaricoAg = P1.CodConto ");
                // The path goes from the accounting row with this scadenza to its IdParcella, then
                // to the fee's CodCausale.
                Sql.Append("WHERE COGPrimeNoteRCont.IdScadenza = @idScadenza ");
                return db.ExecuteRead<CausaliPercipienti>(Sql.ToString(), parameters);
            }
            else
            {
                // TOP 1 keeps a single record even when several match the criteria below.
                Sql.Append("SELECT TOP 1 * ");
                Sql.Append("FROM PRCCausaliPerc ");

                // When tipoCassaPrevidenziale is missing, TipoCassa stays empty and the
                // PercCassaAlbo filter is used.
                string TipoCassa = string.Empty;
                if (parameters.FindByName("tipoCassaPrevidenziale") != null)
                {
                    TipoCassa = parameters.FindByName("tipoCassaPrevidenziale").Value.ToString();
                }

                bool CassaSoggettaRitenuta = false;
                if (parameters.FindByName("cassaSoggettaRitenuta") != null)
                {
                    // The value is cast directly to bool, so when present this parameter must hold
                    // a boolean.
                    CassaSoggettaRitenuta = (bool)parameters.FindByName("cassaSoggettaRitenuta").Value;
                }

                // For TC07 the same @aliquotaCassaAlbo value is compared with PercEnasarco instead
                // of PercCassaAlbo.
                if (TipoCassa == "TC07")
                {
                    Sql.Append("WHERE PercEnasarco = @aliquotaCassaAlbo ");
                }
                else
                {
                    Sql.Append("WHERE PercCassaAlbo = @aliquotaCassaAlbo ");
                }

                // A missing cassaSoggettaRitenuta parameter counts as false and matches
                // CassaSoggRit = 0.
                if (CassaSoggettaRitenuta)
                {
                    Sql.Append("AND CassaSoggRit = 1 ");
                }
                else
                {
                    Sql.Append("AND CassaSoggRit = 0 ");
                }

                // On this path the parameters must contain @aliquotaCassaAlbo and
                // @aliquotaRitenuta.
                Sql.Append("AND PercRitenuta = @aliquotaRitenuta");

                return db.ExecuteRead<CausaliPercipienti>(Sql.ToString(), parameters);
            }
        }
    }
}
