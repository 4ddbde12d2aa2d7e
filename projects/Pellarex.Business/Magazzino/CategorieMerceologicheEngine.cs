/*
 * Keeps the company-level date-validity flag on the merchandise category card and stamps related
 * articles after a save. Both Read overloads call the base read first, then copy
 * AbilitaGestioneDateValidita from the company parameters onto the entity. Update lets the base
 * class persist the card, then sets UltimaModifica on every article in MAGAnagraficaArticoli whose
 * CodMerc matches the category code, unless the card was deleted.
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
    public class CategorieMerceologicheEngine : CardEngineBase
    {
        protected CategorieMerceologicheEngine(string item) : base(item) { }

        protected CategorieMerceologicheEntity Entity
        {
            get
            {
                return (CategorieMerceologicheEntity)mBusinessEntity;
            }
        }

        /// <summary>
        /// Runs after the base read has filled mBusinessEntity, so the cast in Entity already sees
        /// the loaded card when the flag is copied onto it.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            base.Read();

            Entity.AbilitaDataFineValidita = Pellarex.Common.AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita;

            return Entity;
        }

        /// <summary>
        /// Same as the parameterless Read, so a card loaded by key or for browsing also carries the
        /// flag.
        /// </summary>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            Entity.AbilitaDataFineValidita = Pellarex.Common.AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita;

            return Entity;
        }

        /// <summary>
        /// The base write goes first, and the article stamp is skipped for deletions because the
        /// category code no longer identifies a saved card.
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
        /// Runs its UPDATE on a DataDB taken from DataDBFactory, not on the db passed to Update;
        /// with no matching articles it changes no rows.
        /// </summary>
        void AggiornaUltimaModificaArticoli()
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters dataParameters = new DataParameters();
            System.Text.StringBuilder sqlcmd = new System.Text.StringBuilder();

            #region Aggiornamento data Ultima Modifica nella tabella Articoli

            dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@Codice", DataType.String, Entity.CategoriaMerceologica));
            // Only the date part of the application date is stored, so a save at any time of day
            // writes the same value.
            dataParameters.Add(new DataParameter("@DataApp", DataType.Date, UserContext.Current.DataApplicazione.Date));

            sqlcmd.Append("UPDATE MAGAnagraficaArticoli ");
            sqlcmd.Append("SET UltimaModifica = @DataApp ");
            sqlcmd.Append("WHERE CodMerc = @Codice ");
            db.ExecuteCommand(sqlcmd.ToString(), dataParameters);

            #endregion

        }
    }
}
