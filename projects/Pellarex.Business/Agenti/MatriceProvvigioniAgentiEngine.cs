/*
 * Validates and prepares commission-matrix records before they are saved. CheckUpdate looks in
 * STDProvvigioniPerCategorie for a row with the same agent, customer and article commission
 * categories and adds an error if one exists, then runs the base check. PrepareUpdate lets the
 * base class prepare the record and then has the entity set its priority.
 */
using System;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Data;

namespace Pellarex.Agenti
{
    /// <summary>
    /// Engine per la gestione del business object MatriceProvvigioniAgenti
    /// </summary>
    public class MatriceProvvigioniAgentiEngine : CardEngineBase
    {
        #region Costruttore

        /// <summary>
        /// Inizializza una nuova istanza di <see cref="MatriceProvvigioniAgentiEngine"/> 
        /// </summary>
        /// <param name="item">Entity del business object MatriceProvvigioniAgenti</param>
        protected MatriceProvvigioniAgentiEngine( string item ) : base( item ) { }
        #endregion

        #region Proprietà

        /// <summary>
        /// Restituisce l'entity del business object MatriceProvvigioniAgenti
        /// </summary>
        protected MatriceProvvigioniAgentiEntity Entity
        {
            get => (MatriceProvvigioniAgentiEntity)mBusinessEntity;
        }

        #endregion

        #region Overrides
        protected override void CheckUpdate(MessageList messageList)
        {
            StringBuilder sql = new StringBuilder();
            StringBuilder where = new StringBuilder();
            DataParameters pars = new DataParameters();

            sql.Append("SELECT * ");
            sql.Append("FROM STDProvvigioniPerCategorie ");
            sql.Append("WHERE ");

            // Only non-blank categories become conditions, joined by AND. For example, agent
            // category A1, a blank customer category and article category P2 give "CodCatAgente =
            // @CodCatAgente AND CodCatProvvArt = @CodCatProvvArt".
            if (!String.IsNullOrWhiteSpace(Entity.CategoriaAgente))
            {
                where.Append("CodCatAgente = @CodCatAgente ");
                pars.Add(new DataParameter("@CodCatAgente", DataType.String, Entity.CategoriaAgente));
            }
            if (!String.IsNullOrWhiteSpace(Entity.CategoriaCliente))
            {
                if (!String.IsNullOrWhiteSpace(where.ToString()))
                {
                    where.Append("AND ");
                }
                where.Append("CodCatCliente = @CodCatCliente ");
                pars.Add(new DataParameter("@CodCatCliente", DataType.String, Entity.CategoriaCliente));
            }
            if (!String.IsNullOrWhiteSpace(Entity.CategoriaProvvigioneArticolo))
            {
                if (!String.IsNullOrWhiteSpace(where.ToString()))
                {
                    where.Append("AND ");
                }
                where.Append("CodCatProvvArt = @CodCatProvvArt ");
                pars.Add(new DataParameter("@CodCatProvvArt", DataType.String, Entity.CategoriaProvvigioneArticolo));
            }

            switch (Entity.EntityState)
            {
                // A modified record must not match itself, so its own IdProvvCat is excluded.
                // Added records and records in state None are compared with every row, and deleted
                // records get no duplicate check.
                case CardEntityState.Modified:
                    if (!String.IsNullOrWhiteSpace(where.ToString()))
                    {
                        where.Append("AND ");
                    }
                    where.Append("IdProvvCat <> @IdProvvCat");
                    pars.Add(new DataParameter("@IdProvvCat", DataType.Int, Entity.IdProvvigioneCategoria));

                    sql.Append(where.ToString());
                    ControlloInserimentoModifica(messageList, sql.ToString(), pars);
                    break;
                case CardEntityState.Added:
                case CardEntityState.None:
                    sql.Append(where.ToString());
                    ControlloInserimentoModifica(messageList, sql.ToString(), pars);
                    break;
            }
            base.CheckUpdate(messageList);
        }

        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();
            // SettaPriorita runs after base.PrepareUpdate, on the entity as the base class left
            // it.
            Entity.SettaPriorita();
        }

        private void ControlloInserimentoModifica(MessageList messageList, string sql, DataParameters par)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            db.ExecuteRead(dt, sql, par);
            // Any returned row counts as a duplicate, and a single error message is added however
            // many rows match.
            if (dt.Rows.Count > 0)
            {
                messageList.Add(new MessageItem("Valori già presenti, impossibile salvare", -1, MessageType.Error));
            }
        }
        #endregion
    }
}
