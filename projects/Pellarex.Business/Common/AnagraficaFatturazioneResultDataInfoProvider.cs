/*
 * Loads the destination record for a registry entry. CreateEDI builds one query over
 * STDAnagraficheDestini, LEFT JOINs STDAnagrafiche to add RagioneSociale, and maps the row onto
 * AnagraficaFatturazioneResult. GetEDIType tells the base provider which entity type this provider
 * yields. The shape of the query depends on a company setting, which is read on every call.
 */
using Microsoft.VisualBasic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Text;
using System.Linq;

namespace Pellarex.Common
{
    public class AnagraficaFatturazioneResultDataInfoProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase
    {
        protected override  System.Type GetEDIType(string EDIName)
        {
            return typeof(AnagraficaFatturazioneResult);
        }
        protected override  System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }
        
        protected override  Pellarex.EstroAF.EntityDataInfoBase CreateEDI(string entityName)
        {
            Pellarex.EstroAF.DataDB melreRoDB = Pellarex.EstroAF.DataDBFactory.DBCreate();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // When the company parameters enable validity dates, the extra join and the extra
            // filter below are both added. They must stay paired, because the filter refers to
            // STDAnagraficaClienti.
            bool abilitaDataValiditaAnagrafica = Pellarex.Common.AlbeTorCommon.GetParametriAzienda((Pellarex.EstroAF.Factories.EDIAbstractFactoryBase)this.AlbeTor).AbilitaGestioneDateValidita;

            sb.Append("SELECT STDAnagraficheDestini.IdAnagrafica, SincronizzaDestino, STDAnagrafiche.RagioneSociale ");
            sb.Append("FROM STDAnagraficheDestini ");
            sb.Append("LEFT JOIN STDAnagrafiche ON STDAnagraficheDestini.IdAnagrafica = STDAnagrafiche.IdAnagrafica ");
            if (abilitaDataValiditaAnagrafica)
                sb.Append("LEFT JOIN STDAnagraficaClienti ON STDAnagrafiche.IdAnagrafica = STDAnagraficaClienti.IdAnagrafica ");
            // @IdAnagrafica is compared with IdAnagraficaDestino, while the selected IdAnagrafica
            // column is the other side of that link.
            sb.Append("WHERE IdAnagraficaDestino = @IdAnagrafica ");
            if (abilitaDataValiditaAnagrafica)
                sb.Append("AND (STDAnagraficaClienti.FineValidita is null OR STDAnagraficaClienti.FineValidita >= @DataCalcolo) ");

            return melreRoDB.ExecuteRead<AnagraficaFatturazioneResult>(sb.ToString(), this.Parameters);
        }
    }
}
