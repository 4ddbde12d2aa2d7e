/*
 * Reads one department (code, description and VAT code) from MAGReparti by code. The provider's
 * Parameters are passed straight through, so they must contain @CodReparto.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.Magazzino
{
    public class RepartoArticoloDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(String EDIName)
        {
            return typeof(RepartoArticolo);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(String entityName)
        {
            DataParameters lParams = this.Parameters;

            StringBuilder lStrBldr = new StringBuilder();
            lStrBldr.Append("SELECT CodReparto, Descrizione, CodIva ");
            lStrBldr.Append("FROM MAGReparti ");
            lStrBldr.Append("WHERE CodReparto = @CodReparto ");

            // A new DataDB is created per call, and ExecuteRead maps the three selected columns
            // onto RepartoArticolo.
            DataDB lDb = DataDBFactory.DBCreate();

            RepartoArticolo lInstance = lDb.ExecuteRead<RepartoArticolo>(lStrBldr.ToString(), lParams);

            return lInstance;
        }
    }
}
