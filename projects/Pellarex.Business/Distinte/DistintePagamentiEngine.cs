/*
 * Extends the shared incassi/pagamenti engine for payment distinte. Reading a new card loads the
 * authorization flag and default class from AlbeTorCommon.GetParametriAzienda. Reading an existing
 * card also records whether any COGBonificiLiberiTeste row points at it. That flag later decides
 * whether deleting previous data also detaches those rows. Saving added or modified cards with a
 * class marks them DaAutorizzare, and validation rejects blanking a class that is already stored.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Distinte;
using Pellarex.Enum;

namespace Pellarex.Distinte {
    public class DistintePagamentiEngine : DistinteIncassiPagamentiEngine {

        #region COSTRUTTORE

        protected DistintePagamentiEngine(string item)
            : base(item)
        {
        }

        #endregion

        #region Variabili

        /// <summary>
        /// The as cast returns null when mBusinessEntity is another type, so every member below
        /// would then throw on access.
        /// </summary>
        protected DistintePagamentiEntity Entity {
            get {
                return this.mBusinessEntity as DistintePagamentiEntity;
            }
        }

        #endregion

        #region CRUD

        protected override AbstractActiveCardEntity Read() {
            base.Read();
            
            // Only the keyless Read sets ClasseAutorizzazione, so an existing card keeps the class
            // loaded by base.Read.
            Entity.AbilitaAutorizzazioneDistintaPagamenti = AlbeTorCommon.GetParametriAzienda(this.AlbeTor).AutorizzazioniDistintaPagamenti;
            Entity.ClasseAutorizzazione = AlbeTorCommon.GetParametriAzienda(this.AlbeTor).ClasseAutorizzazioneDefault;

            return Entity;
        }

        protected override AbstractActiveCardEntity Read(object pkValue, bool onlyBrowsing) {
            base.Read(pkValue, onlyBrowsing);
            // DeletePreviousData relies on this flag, so it must be set before any delete runs.
            Entity.DistintaGenerataDaBonificiLiberi = EsisteBonificoLiberoCollegato(Entity.IdDistinta);
            Entity.AbilitaAutorizzazioneDistintaPagamenti = AlbeTorCommon.GetParametriAzienda(this.AlbeTor).AutorizzazioniDistintaPagamenti;
            return Entity;
        }

        protected override void DeletePreviousData(DataDB db, object primaryKeyValue) {
            base.DeletePreviousData(db, primaryKeyValue);
            if (Entity.DistintaGenerataDaBonificiLiberi) {
                // Runs on the same db passed in, after the base deletion.
                AggiornaStatoBonifico(db, Entity.IdDistinta);
            }
        }

        protected void AggiornaStatoBonifico(DataDB db, int idDistinta) {
            // Every header referencing this id is set to 0, so a header linked to distinta 15 no
            // longer matches 15 afterwards.
            db.ExecuteCommand("UPDATE COGBonificiLiberiTeste SET IdDistintaGenerata = 0 WHERE idDistintaGenerata = @idDistinta ", new DataParameter("@idDistinta", DataType.Int, idDistinta));

        }

        /// <summary>
        /// Opens its own DataDB rather than reusing a caller's, and returns true as soon as one
        /// matching row exists.
        /// </summary>
        private bool EsisteBonificoLiberoCollegato(int idDistinta) {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT IdDistintaGenerata ");
            sb.Append("FROM COGBonificiLiberiTeste ");
            sb.Append("WHERE IdDistintaGenerata = @idDistinta ");

            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            db.ExecuteRead(dt, sb.ToString(),
                new DataParameter("@idDistinta", DataType.Int, idDistinta)
            );

            return dt.Rows.Count != 0;
        }

        protected override void PrepareUpdate() {
            base.PrepareUpdate();
            // Deleted or unchanged entities skip the authorization update.
            if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified ) {
                AggiornaStatoAutorizzazione();
            }
        }

        protected override void CheckUpdate(MessageList messageList) {
            base.CheckUpdate(messageList);
            // Only a modified card whose class is now null or whitespace is checked against the
            // stored row.
            if (Entity.EntityState == CardEntityState.Modified && String.IsNullOrWhiteSpace(Entity.ClasseAutorizzazione)) {
                StringBuilder sb = new StringBuilder();
                sb.Append("SELECT ClasseAutorizzazione FROM COGDistinte ");
                sb.Append("WHERE IdDistinta = @idDistinta ");

                DataDB db = DataDBFactory.DBCreate();
                DataTable dt = new DataTable();
                db.ExecuteRead(dt, sb.ToString(),
                    new DataParameter("@idDistinta", DataType.Int, Entity.IdDistinta)
                );

                // Added as an error message, so the save does not proceed.
                if (dt.Rows.Count != 0 && !String.IsNullOrEmpty(dt.Rows[0].GetField<string>("ClasseAutorizzazione"))) {
                    messageList.Add(new MessageItem("La distinta precedentemente è stata salvata con una classe autorizzativa. Non è possibile eliminare la classe ", -1, MessageType.Error));
                }
            }
        }

        /// <summary>
        /// With an empty class the state is left untouched. With class "A" on any Modified save,
        /// the state is reset to DaAutorizzare, even if it was already authorized.
        /// </summary>
        private void AggiornaStatoAutorizzazione() {
            if (!String.IsNullOrEmpty(Entity.ClasseAutorizzazione)) {
                this.Entity.StatoAutorizzazione = StatoAutorizzazioneScadenze.DaAutorizzare;
            }
        }

        #endregion

    }
}
