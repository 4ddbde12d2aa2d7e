/*
 * Serves a modal dialog for importing a distinta revision. The "RevisioniDistintaBase" action
 * returns a paged list of TestaDistintaBase rows. The "Import" action copies the legami of the
 * chosen distinta that are valid at the chosen revision into the temporary table named by the
 * entity.
 */
using Pellarex.EstroAF;
using System;
using System.Linq;
using System.Text;

namespace Pellarex.DistintaBase
{
    public class ImportaRevisioneEngine : Pellarex.EstroAF.Engines.ModalEngineBase
    {
        protected ImportaRevisioneEngine(string itemName) : base(itemName)
        {

        }

        protected ImportaRevisioneEntity Entity { get { return this.mEntity as ImportaRevisioneEntity; } }

        protected override ResultEntity Action(string actionName)
        {
            TestaRevisioneResult result = null;

            switch (actionName)
            {
                case "Import":
                    ImportaRevisione(result);
                    break;
                case "RevisioniDistintaBase":
                    result = new TestaRevisioneResult();
                    // The paged data set is created with empty parameters, so no filter is applied
                    // here.
                    result.Data.Add(CreatePagedData<TestaDistintaBase>("RevisioniDistintaBase", new DataParameters()));
                    break;
                default:
                    break;
            }

            return result;
        }

        private void ImportaRevisione(TestaRevisioneResult result)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            StringBuilder query = new StringBuilder();

            parameters.Add(new DataParameter("IdDistinta", DataType.Int, Entity.IdDistinta));
            // Reads the distinta header by IdDistinta, and the same parameter collection is then
            // extended for the insert query.
            result = db.ExecuteRead<TestaRevisioneResult>(@"SELECT * FROM PRDDistintaTeste WHERE IdDistinta = @IdDistinta", parameters);
            parameters.Add(new DataParameter("Distinta", DataType.Int, Entity.CodiceDistinta));
            parameters.Add(new DataParameter("IdRevisione", DataType.Int, Entity.IdRevisione));
            query.AppendFormat(@"INSERT INTO {0} SELECT * FROM PRDDistintaLegami ", Entity.TempTableLegami);
            // A legame is copied when it began at or before the chosen revision and either never
            // ended (IdRevisioneFineValidita 0) or ends later. With IdRevisione 3, a row that ends
            // at 3 is skipped, while one that ends at 4 is copied.
            query.Append(@"WHERE CodPadre = @Distinta AND IdRevisione <= @IdRevisione AND (IdRevisioneFineValidita = 0 OR IdRevisioneFineValidita > @IdRevisione)");
            db.ExecuteCommand(query.ToString(), parameters);
        }
    }
}
