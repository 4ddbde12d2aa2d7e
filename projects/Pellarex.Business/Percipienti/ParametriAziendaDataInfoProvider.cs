/*
 * Loads the company parameters for the Percipienti module as one ParametriAziendaPercipienti.
 * CreateEDI adds the INPS, INAIL and Enasarco account codes to the shared company columns of
 * CampiAzienda. For four of those accounts it also reads, from the chart of accounts, the
 * cost-centre and job flags, the balance section and the analytic split code. It then reads the
 * record and attaches the base currency when the record is valid.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using System.Text;

namespace Pellarex.Percipienti
{
    /// <summary>	
    /// Classe per parametri di tipo ParametriAziendaPercipient.
    /// </summary>
    public class ParametriAziendaDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ParametriAziendaPercipienti);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            CampiAzienda campiAzienda = new CampiAzienda();
            StringBuilder sqlToExecute = new StringBuilder(campiAzienda.CampiComuni);

            string campiAggiuntivi = ", CodContoInps, CodContoContributi, CodContoInail, CodContoContributiInail, CodContoEnasarcoTrans, CodContoContributiEnasarco  ";
            // P, P1, P2 and P3 are four separate joins on STDPianoDeiConti, one per account, so
            // that the same columns can be read for each. The AS names keep these columns apart in
            // the entity.
            campiAggiuntivi += ", P.GeneraMovCdc AS ContoInpsGeneraCdc, P.GeneraMovCom AS ContoInpsGeneraCom, P.SezioneBilancio AS ContoInpsSezBil, P.CodRipartoAna AS ContoInpsRiparto ";
            campiAggiuntivi += ", P1.GeneraMovCdc AS ContoCostoInpsGeneraCdc, P1.GeneraMovCom AS ContoCostoInpsGeneraCom, P1.SezioneBilancio AS ContoCostoInpsSezBil, P1.CodRipartoAna AS ContoCostoInpsRiparto ";
            campiAggiuntivi += ", P2.GeneraMovCdc AS ContoInailGeneraCdc, P2.GeneraMovCom AS ContoInailGeneraCom, P2.SezioneBilancio AS ContoInailSezBil, P2.CodRipartoAna AS ContoInailRiparto ";
            campiAggiuntivi += ", P3.GeneraMovCdc AS ContoCostoInailGeneraCdc, P3.GeneraMovCom AS ContoCostoInailGeneraCom, P3.SezioneBilancio AS ContoCostoInailSezBil, P3.CodRipartoAna AS ContoCostoInailRiparto ";

            // Left outer joins keep the company row when an account code is empty or missing from
            // the chart of accounts; the matching columns then come back NULL.
            string dataSource = "LEFT OUTER JOIN STDPianoDeiConti P ON STDParametriAzienda.CodContoInps = P.CodConto ";
            dataSource += "LEFT OUTER JOIN STDPianoDeiConti P1 ON STDParametriAzienda.CodContoContributi = P1.CodConto ";
            dataSource += "LEFT OUTER JOIN STDPianoDeiConti P2 ON STDParametriAzienda.CodContoInail = P2.CodConto ";
            dataSource += "LEFT OUTER JOIN STDPianoDeiConti P3 ON STDParametriAzienda.CodContoContributiInail = P3.CodConto ";

            if (entityName == "ParametriAziendaPercipienti")
            {
                // Only for the entity name ParametriAziendaPercipienti is the query completed. The
                // joins sit after the common table clause and before the common where clause.
                sqlToExecute.Append(campiAggiuntivi + campiAzienda.TabellaComune + dataSource + campiAzienda.WhereComune);
            }

            ParametriAziendaPercipienti ec = (ParametriAziendaPercipienti)DataDBFactory.DBCreate().ExecuteRead<ParametriAziendaPercipienti>(sqlToExecute.ToString());

            // ValutaBase is resolved from DivisaBase only on a valid record.
            if (ec.IsValid)
            {
                //1) tabella di base
                Valuta valuta = AlbeTorCommon.GetValuta(this.AlbeTor, (string)ec.DivisaBase);
                ec.ValutaBase = valuta;
            }
            return ec;
        }
    }
}
