/*
 * Fetches the search-filter field description for one IdFiltro from the CRMViewCampiFiltroRicerca
 * view and returns it as a CampoFiltroConfigurazione. The type lookup ignores its name argument,
 * and there is no generic parameter type.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.CRM
{
    public class CampoFiltroConfigurazioneDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(CampoFiltroConfigurazione);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataParameters parameters = Parameters;

            StringBuilder sqlString = new StringBuilder();

            sqlString.Append("SELECT NomeTabella, NomeCampo, DescrizioneCampo, NomeVista, TipoCampo  ");
            sqlString.Append("FROM CRMViewCampiFiltroRicerca ");
            // The IdFiltro value must already be in the inherited Parameters for this placeholder
            // to bind.
            sqlString.Append("WHERE IdFiltro = @IdFiltro ");

            return DataDBFactory.DBCreate().ExecuteRead<CampoFiltroConfigurazione>(sqlString.ToString(), parameters);
        }
    }
}
