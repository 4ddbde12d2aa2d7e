/*
 * Loads the company parameters used for fixed-asset handling as one ParametriAziendaCespiti.
 * CreateEDI builds a single SELECT from the shared company columns of CampiAzienda plus
 * asset-specific columns, and reads it through DataDBFactory. When the record is valid, it
 * attaches the base currency object resolved from DivisaBase. GetEDIType tells the base class
 * which entity type this provider yields, and no generic parameter type is used.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using System.Text;

namespace Pellarex.Cespiti
{
    /// <summary>	
    /// Classe per parametri di tipo ParametriAziendaCespiti.
    /// </summary>
    public class ParametriAziendaDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ParametriAziendaCespiti);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            CampiAzienda campiAzienda = new CampiAzienda();
            StringBuilder sqlToExecute = new StringBuilder(campiAzienda.CampiComuni);

            // Each extra block opens with a comma because it continues the column list started by
            // CampiComuni.
            string campiAggiuntivi = ",  DismAutomaticaMatr, ImportoAmmtoImmediato, TipoGestMatrCespiti, NumMatricoleGenerale, UltimoNrSerie, DataAcquisizioneDaDoc, LimitePercSpese, SiglaMatricola, ClasseDefaultCespiti, SospensioneEsSucc, CodContoPlusvalenze, CodContoMinusvalenze, CodContoInsussPassive ";
            // The scalar subqueries look up, in STDPianoDeiConti, the cost-centre flag, the job
            // flag and the balance section of the gain, loss and passive-contingency accounts
            // named in the parameters. If an account code matches no row, that column comes back
            // NULL.
            campiAggiuntivi += ", ContoPlusGeneraCdc = (SELECT GeneraMovCDC FROM STDPianoDeiConti WHERE CodConto = CodContoPlusvalenze), ContoMinusGeneraCdc = (SELECT GeneraMovCDC FROM STDPianoDeiConti WHERE CodConto = CodContoMinusvalenze), ContoInssGeneraCdc = (SELECT GeneraMovCDC FROM STDPianoDeiConti WHERE CodConto = CodContoInsussPassive), ContoPlusGeneraCom = (SELECT GeneraMovCom FROM STDPianoDeiConti WHERE CodConto = CodContoPlusvalenze),ContoMinusGeneraCom = (SELECT GeneraMovCom FROM STDPianoDeiConti WHERE CodConto = CodContoMinusvalenze),ContoInssGeneraCom = (SELECT GeneraMovCom FROM STDPianoDeiConti WHERE CodConto = CodContoInsussPassive), SezioneBilancioPluss =(SELECT SezioneBilancio FROM STDPianoDeiConti WHERE CodConto = CodContoPlusvalenze), SezioneBilancioMinus = (SELECT SezioneBilancio FROM STDPianoDeiConti WHERE CodConto = CodContoMinusvalenze), SezioneBilancioInss = (SELECT SezioneBilancio FROM STDPianoDeiConti WHERE CodConto = CodContoInsussPassive)  ";
            campiAggiuntivi += ", ContoANACdcPlusvalenze = (SELECT CodContoANACdc FROM STDPianoDeiConti WHERE CodConto = CodContoPlusvalenze), ContoANACdcMinusvalenze = (SELECT CodContoANACdc FROM STDPianoDeiConti WHERE CodConto = CodContoMinusvalenze), ContoANACdcInsussistenze = (SELECT CodContoANACdc FROM STDPianoDeiConti WHERE CodConto = CodContoInsussPassive), ContoANAComPlusvalenze = (SELECT CodContoAnaliticoDefault FROM STDPianoDeiConti WHERE CodConto = CodContoPlusvalenze),ContoANAComMinusvalenze = (SELECT CodContoAnaliticoDefault FROM STDPianoDeiConti WHERE CodConto = CodContoMinusvalenze),ContoANAComInssustistenze = (SELECT CodContoAnaliticoDefault FROM STDPianoDeiConti WHERE CodConto = CodContoInsussPassive) ";

            // Only for the entity name ParametriAziendaCespiti are the extra columns, the common
            // table clause and the common where clause appended, in that order.
            if (entityName == "ParametriAziendaCespiti")
            {
                sqlToExecute.Append(campiAggiuntivi + campiAzienda.TabellaComune + campiAzienda.WhereComune);
            }

            ParametriAziendaCespiti ec = (ParametriAziendaCespiti)DataDBFactory.DBCreate().ExecuteRead<ParametriAziendaCespiti>(sqlToExecute.ToString());

            // The currency lookup runs only on a valid record, so ValutaBase is not set otherwise.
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
