/*
 * Reads one item class (code, description, family, end of validity) from MAGClasseArticoli by
 * code. The provider's Parameters are passed straight to the query, so they must supply
 * @CodClasse.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.Magazzino
{
    public class ClasseArticoloDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(String EDIName)
        {
            return typeof(ClasseArticolo);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(String entityName)
        {
            DataParameters lParams = this.Parameters;

            StringBuilder lStrBldr = new StringBuilder();
            lStrBldr.Append("SELECT CodClasse, Descrizione, CodFamiglia, FineValidita ");
            lStrBldr.Append("FROM MAGClasseArticoli ");
            lStrBldr.Append("WHERE CodClasse = @CodClasse ");

            // A new DataDB is created on every call, and ExecuteRead maps the selected columns
            // onto ClasseArticolo.
            DataDB lDb = DataDBFactory.DBCreate();

            ClasseArticolo lInstance = lDb.ExecuteRead<ClasseArticolo>(lStrBldr.ToString(), lParams);

            return lInstance;
        }
    }
}
