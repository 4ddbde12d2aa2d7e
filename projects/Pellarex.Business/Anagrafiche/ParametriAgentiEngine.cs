/*
 * Loads and saves agent parameters together with three child tables, minimum amounts, maximum
 * amounts and assistance rate brackets, all keyed by IdParametri. Read fills the entity through
 * the base engine and then attaches each child list to it. Update lets the base engine save the
 * header and then replaces the child rows by deleting them and writing the entity's lists back.
 * PrepareUpdate has the entity prepare its lists before the base save steps.
 */
using System.Data;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Collections.Generic;

namespace Pellarex.Anagrafiche
{
    public class ParametriAgentiEngine : CardEngineBase
    {
        #region Constructors
        protected ParametriAgentiEngine(string item)
        : base(item)
        {

        }
        #endregion

        #region Properties

        public ParametriAgentiEntity Entity => mBusinessEntity as ParametriAgentiEntity;

        #endregion

        #region Public and protected methods
        protected override AbstractCardEntity Read()
        {
            base.Read();

            return Entity;
        }
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sqlText = new StringBuilder();
            sqlText.Append("Select * from ATTAgentiMinimaliPrevidenziali where IdParametri = @IdParametri");
            // The parameter is built after base.Read so that IdParametri holds the loaded key. The
            // same parameter is reused for all three queries, each of which filters on that key.
            DataParameter parameter = new DataParameter("IdParametri", DataType.Int, Entity.IdParametri);

            Entity.SetMinimaliPrevidenzialiCompleto(db.ExecuteRead<List<RigaMassimaliMinimaliEnasarco>>(sqlText.ToString(), parameter));

            sqlText.Clear();

            sqlText.Append("Select * from ATTAgentiMassimaliPrevidenziali where IdParametri = @IdParametri");

            Entity.SetMassimaliPrevidenzialiCompleto(db.ExecuteRead<List<RigaMassimaliMinimaliEnasarco>>(sqlText.ToString(), parameter));

            sqlText.Clear();

            sqlText.Append("Select * from ATTAgentiAliquoteAssistenzialiScaglioni where IdParametri = @IdParametri");

            Entity.SetAliquoteAssistenzialiScaglioniCompleto(db.ExecuteRead<List<RigaEnasarcoScaglioni>>(sqlText.ToString(), parameter));

            return Entity;
        }
        protected override void Update(DataDB db)
        {
            base.Update(db);

            // On a deletion this code leaves the child tables alone. Otherwise every child row for
            // the key is removed first, so rewriting from the entity's lists cannot leave stale or
            // duplicate rows.
            if (Entity.EntityState != CardEntityState.Deleted)
            {
                DataParameter parameter = new DataParameter("IdParametri", DataType.Int, Entity.IdParametri);
                db.ExecuteCommand("Delete ATTAgentiMinimaliPrevidenziali where IdParametri = @IdParametri", parameter);
                db.ExecuteCommand("Delete ATTAgentiMassimaliPrevidenziali where IdParametri = @IdParametri", parameter);
                db.ExecuteCommand("Delete ATTAgentiAliquoteAssistenzialiScaglioni where IdParametri = @IdParametri", parameter);

                // The select only names the target table for ExecuteUpdate. These writes must
                // follow the deletes above.
                db.ExecuteUpdate(Entity.ATTAgentiMinimaliPrevidenzialiCompleto, "Select * from ATTAgentiMinimaliPrevidenziali");
                db.ExecuteUpdate(Entity.ATTAgentiMassimaliPrevidenzialiCompleto, "Select * from ATTAgentiMassimaliPrevidenziali");
                db.ExecuteUpdate(Entity.ATTAgentiAliquoteAssistenzialiScaglioniCompleto, "Select * from ATTAgentiAliquoteAssistenzialiScaglioni");
            }
        }

        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();

            Entity.PreparaListe();
        }


        #endregion
    }
}
