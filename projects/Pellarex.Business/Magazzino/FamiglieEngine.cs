/*
 * Stamps articles after a product family card is saved. Update lets the base class persist the
 * card, then sets UltimaModifica to the application date on every article whose CodFamiglia
 * matches the family code. Nothing is stamped when the card is deleted.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.Magazzino
{
    public class FamiglieEngine : CardEngineBase
    {
        protected FamiglieEngine(string item) : base(item) { }

        protected FamiglieEntity Entity
        {
            get
            {
                return (FamiglieEntity)mBusinessEntity;
            }
        }

        /// <summary>
        /// The base write goes first, so the stamp only follows a save that has completed without
        /// an exception.
        /// </summary>
        protected override void Update(DataDB db)
        {
            base.Update(db);

            if (Entity.EntityState != CardEntityState.Deleted)
            {
                AggiornaUltimaModificaArticoli();
            }
        }

        /// <summary>
        /// The UPDATE runs on a DataDB created here from DataDBFactory rather than on the db that
        /// Update receives.
        /// </summary>
        void AggiornaUltimaModificaArticoli()
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters dataParameters = new DataParameters();
            System.Text.StringBuilder sqlcmd = new System.Text.StringBuilder();

            #region Aggiornamento data Ultima Modifica nella tabella Articoli

            dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@Codice", DataType.String, Entity.Famiglia));
            // Only the date part is kept, so every article stamped on the same application day
            // gets the same value.
            dataParameters.Add(new DataParameter("@DataApp", DataType.Date, UserContext.Current.DataApplicazione.Date));

            sqlcmd.Append("UPDATE MAGAnagraficaArticoli ");
            sqlcmd.Append("SET UltimaModifica = @DataApp ");
            sqlcmd.Append("WHERE CodFamiglia = @Codice ");
            db.ExecuteCommand(sqlcmd.ToString(), dataParameters);

            #endregion
        }
    }
}
