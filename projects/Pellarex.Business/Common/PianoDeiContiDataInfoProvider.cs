/*
 * Reads one account from STDPianoDeiConti, and only if it is a posting account (MovCont = 1),
 * enriched with analytic data. Two left joins to ANAPianoConti supply the descriptions of the
 * linked cost-centre account and default analytic account. Subqueries derive a default sub cost
 * centre and two flags.
 */
using System;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Common
{
    public class PianoDeiContiDataInfoProvider : EntityDataInfoProviderBase
    {

        #region Metodi protetti
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(PianoDeiConti);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            System.Text.StringBuilder query = new System.Text.StringBuilder();
            query.Append("SELECT PDC.*, ");
            // This takes a row marked [Default] = 1 for the account's CodCDC. Without ORDER BY,
            // TOP 1 does not fix which row is taken if several qualify, and the value is NULL if
            // none does.
            query.Append("CodSottoCdcDefault = (SELECT TOP 1 CodSottoCdc FROM ANAMatriceCentriCosto WHERE PDC.CodCDC = CodCdc AND [Default] = 1), ");
            query.Append("DescrizioneContoANACdc = APCCDC.Descrizione, DescrizioneContoANACom = APCCom.Descrizione, ");
            // Each flag is 1 when ANAPianoConti holds the same code with the matching movement
            // column nonzero, otherwise 0. For example, MovAnaCom = 1 and MovAnaCdc = 0 give
            // IsContoAnaliticoCOM 1 and IsContoAnaliticoCDC 0.
            query.Append("IsContoAnaliticoCOM = CASE WHEN (SELECT TOP 1 CodConto FROM ANAPianoConti WHERE ANAPianoConti.CodConto = PDC.CodCOnto AND MovAnaCom <> 0 ) is null THEN 0 ELSE 1 END,  ");
            query.Append("IsContoAnaliticoCDC = CASE WHEN (SELECT TOP 1 CodConto FROM ANAPianoConti WHERE ANAPianoConti.CodConto = PDC.CodCOnto AND MovAnaCdc <> 0 ) is null THEN 0 ELSE 1 END ");
            query.Append("FROM STDPianoDeiConti PDC ");
            // Left joins keep the account when the linked codes are empty or unmatched; the
            // descriptions are then NULL.
            query.Append("LEFT JOIN ANAPianoConti APCCDC ON (PDC.CodContoANACdc = APCCDC.CodConto) ");
            query.Append("LEFT JOIN ANAPianoConti APCCom ON (PDC.CodContoAnaliticoDefault = APCCom.CodConto) ");
            query.Append("WHERE PDC.CodConto = @CodConto AND PDC.MovCont = 1");
            DataDB dataDB = DataDBFactory.DBCreate();
            return dataDB.ExecuteRead<PianoDeiConti>(query.ToString(), Parameters);
        }
        #endregion
    }
}
