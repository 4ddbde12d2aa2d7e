/*
 * Reads one article from the warehouse master as a LavorazioniAnalitiche entity, matching on both
 * its code and its article type. A code whose type differs from the requested processing type
 * therefore yields no match. Besides cost and unit of measure, it fetches the purchase cost centre
 * and sub cost centre, renamed for external processing. It also fetches the default analytic
 * account codes for cost and revenue, for both external and internal processing.
 */
using System;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Provider di lavorazioni analitiche
    /// </summary>
    public class LavorazioniAnaliticheDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return (typeof(LavorazioniAnalitiche));
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			string sql = @"SELECT CodArt, MAGAnagraficaArticoli.Descrizione, TipoArticolo, CodUnMisBase, ImportoCosto,
                                  CodCdcLavEst = MAGAnagraficaArticoli.CodCDCAcq,
                                  CodSottoCdcLavEst = MAGAnagraficaArticoli.CodSottoCDCAcq,
                                  CodContoANAAcqComDefault, CodContoANACdcAcq, CodContoANAAcqComLavIntDefault, CodContoANACdcLavIntAcq,
                                  CodContoANAAcqComDefaultRicavo, CodContoANACdcAcqRicavo, CodContoANAAcqComLavIntDefaultRicavo, CodContoANACdcLavIntAcqRicavo 
                         FROM MAGAnagraficaArticoli
                         WHERE CodArt = @CodArt AND TipoArticolo = @TipoLavorazione ";
			
			DataDB db = DataDBFactory.DBCreate();
			// Parameters must supply both @CodArt and @TipoLavorazione.
			LavorazioniAnalitiche EDI = db.ExecuteRead<LavorazioniAnalitiche>(sql, Parameters);
			return (EDI);
		}

    }//fine class LavorazioniAnaliticheDataInfoProvider

}//fine namespace
