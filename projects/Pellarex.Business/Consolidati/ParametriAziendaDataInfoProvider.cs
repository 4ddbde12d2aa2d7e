/*
 * Loads the company parameters used by consolidation as one ParametriAziendaConsolidati. CreateEDI
 * appends the consolidation columns of CNSParametri to the shared company columns of CampiAzienda
 * and joins that table to STDParametriAzienda. It then reads the record and, on a valid record,
 * attaches the base currency resolved from DivisaBase.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using System.Text;

namespace Pellarex.Consolidati
{
    /// <summary>	
    /// Classe per parametri di tipo ParametriAziendaConsolidati.
    /// </summary>
    public class ParametriAziendaDataInfoProvider : EntityDataInfoProviderBase
    {
        public ParametriAziendaDataInfoProvider()
        {
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            CampiAzienda campiAzienda = new CampiAzienda();

            StringBuilder sqlToExecute = new StringBuilder(campiAzienda.CampiComuni);

            // The PC alias refers to the CNSParametri join below. Every block starts with a comma
            // so that it extends the common column list.
            string campiAggiuntivi = ", PC.MaskContoConsolidato, PC.CodCausaleBilancio, PC.CodCausaleIntercompany, PC.CodCausaleAmmortamento, PC.CodContoUtilePerdita ";
            campiAggiuntivi += ", PC.CodContoUtilePerditaEsPrecedente, PC.CodContoDifferenzeConsolidamento, PC.CodContoSquadraturaBilancio, PC.CodContoSquadraturaConsolidamento ";
            campiAggiuntivi += ", PC.CodContoPassivitaDifferite, PC.CodContoOneriFiscaliDifferiti, PC.AliquotaFiscaleDifferita, PC.CodCausaleCancPartecipazioni ";
            campiAggiuntivi += ", PC.CodContoIntercompanyPatrimoniale, PC.CodContoIntercompanyEconomico, PC.CodContoDiffCambioAttiva, PC.CodContoDiffCambioPassiva ";
            campiAggiuntivi += ", PC.CodAziendaAggregata, PC.EliminaRigheAZero,PC.CodContoAvviamento,PC.CodContoRiservaTraduzione,PC.CodCausaleEliminazioneIntercompany ";
            campiAggiuntivi += ",PC.CodCausaleEliminazioneIntercompanyEstera, PC.CodCausaleBilancioNotaIntegrativa ";

            // This is an inner join, so the record comes back only when CNSParametri has a row for
            // the company's IdParametri.
            string dataSource = "INNER JOIN CNSParametri PC ON STDParametriAzienda.IdParametri = PC.IdParametri ";

            if (entityName == "ParametriAziendaConsolidati")
            {
                // The join text is placed between the common table clause and the common where
                // clause, so it follows the table it references. This happens only for the entity
                // name ParametriAziendaConsolidati.
                sqlToExecute.Append(campiAggiuntivi + campiAzienda.TabellaComune + dataSource + campiAzienda.WhereComune);
            }

            ParametriAziendaConsolidati ec = (ParametriAziendaConsolidati)DataDBFactory.DBCreate().ExecuteRead<ParametriAziendaConsolidati>(sqlToExecute.ToString());

            // ValutaBase is set only on a valid record.
            if (ec.IsValid)
            {
                //1) tabella di base
                Valuta valuta = AlbeTorCommon.GetValuta(this.AlbeTor, ec.DivisaBase);
                ec.ValutaBase = valuta;
            }

            return ec;
        }


        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ParametriAziendaConsolidati);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }
    }
}
