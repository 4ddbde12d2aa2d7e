/*
 * Card engine for article classes. After saving a class that was not newly added, it sets
 * UltimaModifica to the application date on every MAGAnagraficaArticoli row whose CodClasse
 * matches the class code.
 */
using System;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Magazzino;
using Pellarex.EstroAF.Engines;
using System.Data;

namespace Pellarex.Magazzino
{
    public class ClasseArticoliEngine : CardEngineBase
    {
        protected ClasseArticoliEngine(string item) : base(item) { }

        protected ClasseArticoliEntity Entity { get { return (ClasseArticoliEntity)mBusinessEntity; } }

        protected override void Update(DataDB db)
        {
            base.Update(db);
            // The article stamp runs only for a class that is not in the Added state.
            if (Entity.EntityState != CardEntityState.Added)
            {
                AggiornaUltimaModificaArticoli();
            }
        }

        private void AggiornaUltimaModificaArticoli()
        {
            // The UPDATE runs on a new DataDB from the factory, not on the db passed to Update.
            DataDB dbTemp = DataDBFactory.DBCreate();
            DataParameters dataparams = new DataParameters();
            StringBuilder sqlString = new StringBuilder();

            dataparams = new DataParameters();
            dataparams.Add(new DataParameter("@Codice", DataType.String, Entity.ClasseArticolo));
            // .Date drops the time part, so articles get the application date at midnight.
            dataparams.Add(new DataParameter("@DataApp", DataType.Date, UserContext.Current.DataApplicazione.Date));
            sqlString.Append("UPDATE MAGAnagraficaArticoli ");
            sqlString.Append("SET UltimaModifica = @DataApp ");
            sqlString.Append("WHERE CodClasse = @Codice ");
            dbTemp.ExecuteCommand(sqlString.ToString(), dataparams);
        }
    }
}
