/*
 * Reads and saves agent commission report headers. Before the base update of a deleted or modified
 * report, it sets ProvvigioneFatturata to 0 on the ATTDocTeste documents whose commissions were
 * removed or changed, recording the time and the user. ReadRegenerate reloads an existing header
 * from ATTRapTeste by IdRapporto into the engine's current entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Agenti
{
    /// <summary>
    /// Engine per la gestione del business object RapportoProvvigioneAgente
    /// </summary>
    public class RapportoProvvigioneAgenteEngine : CardEngineBase
    {
        #region Costruttore

        /// <summary>
        /// Inizializza una nuova istanza di <see cref="RapportoProvvigioneAgenteEngine"/> 
        /// </summary>
        /// <param name="item">Entity del business object RapportoProvvigioneAgente</param>
        protected RapportoProvvigioneAgenteEngine( string item ) : base( item ) { }

        #endregion

        #region Proprietà

        /// <summary>
        /// Restituisce l'entity del business object RapportoProvvigioneAgente
        /// </summary>
        protected RapportoProvvigioneAgenteEntity Entity
        {
            get => (RapportoProvvigioneAgenteEntity)mBusinessEntity;
        }

        #endregion

        #region Metodi di Override

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            // Passes straight through to the base read and keeps the result in mBusinessEntity,
            // which the Entity property casts.
            mBusinessEntity = base.Read(pkValue, onlyBrowsing);

            return mBusinessEntity;
        }

        protected override void Update(DataDB db)
        {
            DataParameters pars = new DataParameters();
            List<int> idDoc = new List<int>();
            pars.Add(new DataParameter("@Utente", DataType.String, UserContext.Current.User));
            switch (Entity.EntityState)
            {
                case CardEntityState.Deleted:
                case CardEntityState.Modified:
                    // Deleted and modified commission ids are merged into one list. The document
                    // update runs only when the list holds at least one id, and it uses the same
                    // db that base.Update then uses.
                    idDoc = idDoc.Concat(Entity.ElencoProvvigioniEliminate).Concat(Entity.ElencoProvvigioniModificate).ToList();
                    pars.Add(new DataParameter("@IdDoc", DataType.Int, idDoc));
                    if (idDoc.Count != 0)
                    {
                        db.ExecuteCommand(GetSqlUpdateDocumenti(), pars);
                    }
                    break;
            }
            base.Update(db);
        }

        protected override AbstractCardEntity ReadRegenerate( object pkValue )
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters pars = new DataParameters();
            // pkValue is cast directly, so it must be a boxed int. The header row is read into the
            // entity the engine already holds, not into a new object.
            pars.Add( new DataParameter( "@IdRapporto", DataType.Int, ( int )pkValue ) );
            db.ExecuteRead( Entity, "SELECT * FROM ATTRapTeste WHERE IdRapporto = @IdRapporto", pars );

            return Entity;
        }
        #endregion

        private string GetSqlUpdateDocumenti()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("UPDATE ATTDocTeste ");
            sb.AppendFormat("SET ProvvigioneFatturata = 0, ");
            sb.AppendFormat("UltimaModifica = GETDATE(), ");
            sb.AppendFormat("Utente = @Utente ");
            // @IdDoc carries the whole list of document ids for the IN condition.
            sb.AppendFormat("WHERE IdDoc IN @IdDoc ");
            return sb.ToString();
        }
    }
}
