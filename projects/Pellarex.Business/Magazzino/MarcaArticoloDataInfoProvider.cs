/*
 * Reads one brand (code and description) from MAGMarche by code. The provider's Parameters go
 * straight to the query, so they must contain @CodMarca.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.Magazzino
{
    public class MarcaArticoloDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(String EDIName)
        {
            return typeof(MarcaArticolo);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(String entityName)
        {
            DataParameters lParams = this.Parameters;

            StringBuilder lStrBldr = new StringBuilder();
            lStrBldr.Append("SELECT CodMarca, Descrizione ");
            lStrBldr.Append("FROM MAGMarche ");
            lStrBldr.Append("WHERE CodMarca = @CodMarca ");

            // A new DataDB is created per call, and ExecuteRead maps the two selected columns onto
            // MarcaArticolo.
            DataDB lDb = DataDBFactory.DBCreate();

            MarcaArticolo lInstance = lDb.ExecuteRead<MarcaArticolo>(lStrBldr.ToString(), lParams);

            return lInstance;
        }
    }
}
