/*
 * Builds a new ConfigurazioneRicerca whose CampiRicerca list holds every filter field configured
 * for one configuration code. Rows of CRMFiltriConfigurazioneRighe are joined to
 * CRMViewCampiFiltroRicerca on IdFiltro. This yields the same five columns the single-field
 * provider reads, so each row is read as a CampoFiltroConfigurazione.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Text;

namespace Pellarex.CRM
{
    public class ConfigurazioneRicercaDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ConfigurazioneRicerca);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            ConfigurazioneRicerca configurazioneRicerca = new ConfigurazioneRicerca();

            DataParameters parameters = Parameters;

            StringBuilder sqlString = new StringBuilder();
            // NomeVista is taken from the configuration row R rather than from the view, so each
            // configuration line supplies its own view name.
            sqlString.Append("SELECT V.NomeTabella, V.NomeCampo, V.DescrizioneCampo, R.NomeVista, V.TipoCampo  ");
            sqlString.Append("FROM CRMFiltriConfigurazioneRighe R ");
            sqlString.Append("INNER JOIN CRMViewCampiFiltroRicerca V ON R.IdFiltro = V.IdFiltro ");
            sqlString.Append("WHERE CodConfigurazione = @Configurazione ");

            DataDB dataDB = DataDBFactory.DBCreate();

            configurazioneRicerca.CampiRicerca = dataDB.ExecuteRead<List<CampoFiltroConfigurazione>>(sqlString.ToString(), parameters);

            return configurazioneRicerca;
        }
    }
}
