/*
 * Loads a batch of article images into MAGImmaginiArticoli when the "Execute" action runs. First,
 * every image whose article code has no row in MAGAnagraficaArticoli is dropped from the entity's
 * list and reported as an error. The remaining images then get consecutive IdImmagine values,
 * counting up from the table's current maximum, and are written inside one transaction. Failures
 * become error rows rather than exceptions, and the collected error rows are always returned under
 * "RigheErrore".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Engine per il caricamento delle immagini degli articoli
    /// </summary>
    public class CaricamentoImmaginiArticoloEngine : ActionViewEngineBase
    {
        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="itemName">Nome dell'item</param>
        protected CaricamentoImmaginiArticoloEngine(string itemName) : base(itemName) { }

        /// <summary>
        /// Entità dell'engine
        /// </summary>
        protected CaricamentoImmaginiArticoloEntity Entity => (CaricamentoImmaginiArticoloEntity)mEntity;
        /// <summary>
        /// Esecuzione dell'action
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            // Only "Execute" is handled; any other action name returns this result with nothing
            // added.
            EstroAF.BinaryResultEntity result = new BinaryResultEntity();
            switch (actionName)
            {
                case "Execute":

                    DataDB db = DataDBFactory.DBCreate();
                    try
                    {
                        // Unknown article codes are pruned before the count test below, so that
                        // test sees only images that can be saved; if every code is unknown, the
                        // else branch adds one more general error on top of the per-folder ones.
                        ControllaPresenzaArticoli(db);

                        if (Entity.ListaImmagini.Count > 0)
                        {
                            db.Open();
                            db.BeginTransaction();

                            // IDs are handed out in list order starting from the current maximum
                            // plus one: with a stored maximum of 41 and three images, they get 42,
                            // 43 and 44.
                            int idiImmagine = LeggiMaxIdImmagine(db);
                            foreach (var rigaImmagine in Entity.ListaImmagini)
                            {
                                rigaImmagine.IdImmagine = idiImmagine;
                                idiImmagine++;
                            }

                            // The whole list, now carrying its new IDs, is written to
                            // MAGImmaginiArticoli in one call inside the open transaction.
                            db.ExecuteUpdate(Entity.ListaImmagini, "SELECT * FROM MAGImmaginiArticoli");
                            db.CommitTransaction();
                        }
                        else
                        {
                            AggiungiErrore("Non ci sono immagini corrispondenti agli articoli presenti in Anagrafica Articoli");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception from the checks, the ID read or the write is rolled back
                        // and stored as an error row instead of reaching the caller.
                        db.RollbackTransaction();
                        AggiungiErrore(ex.Message.ToString());
                    }
                    finally
                    {
                        db.Close();
                    }

                    // Added whether the load succeeded or failed; after a clean load with every
                    // article found, the collection holds no rows.
                    result.Data.Add("RigheErrore", Entity.RigheErrore);
                    break;

            }

            return result;
        }

        private void AggiungiErrore(string errore)
        {
            // Each message becomes its own row of type Error in RigheErrore, so several problems
            // can be reported from one run.
            RigaErroreCaricamentoImmagini rigaErrore = Entity.RigheErrore.CreateRow();
            rigaErrore.TipoErrore = MessageType.Error;
            rigaErrore.Messaggio = errore;
            Entity.RigheErrore.Add(rigaErrore);
        }
        private void ControllaPresenzaArticoli(DataDB db)
        {
            // The loop walks a copy because it removes items from ListaImmagini; removing from the
            // list being enumerated would break the enumeration.
            var tmpListaImmagini = Entity.ListaImmagini.Cast<ImmagineArticolo>().Select(rigaImmagine => rigaImmagine).ToList();

            foreach (var rigaImmagini in tmpListaImmagini)
            {
                if (!ArticoloEsistente(db, rigaImmagini.Articolo))
                {
                    Entity.ListaImmagini.Remove(rigaImmagini);

                    AggiungiErrore("La cartella " + rigaImmagini.Articolo + " non corrisponde a nessun articolo presente in Anagrafica Articoli");
                }
            }
        }

        private bool ArticoloEsistente(DataDB db, string articolo)
        {
            var sql = new StringBuilder();
            var tbl = new DataTable();
            // The code is passed as a parameter, not spliced into the SQL text.
            EstroAF.DataParameter pArticolo = new DataParameter("@CodArt", DataType.String, articolo);

            sql.AppendFormat("SELECT CodArt FROM MAGAnagraficaArticoli WHERE CodArt = @CodArt ");
            db.ExecuteRead(tbl, sql.ToString(), pArticolo);

            // True as soon as at least one row matches the code.
            if (tbl.Rows.Count > 0)
            {
                return true;
            }
            return false;
        }

        private int LeggiMaxIdImmagine(DataDB db)
        {
            var sql = new StringBuilder();
            var tbl = new DataTable();
            sql.AppendFormat("SELECT MAX(IdImmagine) AS MaxIdImmagine FROM MAGImmaginiArticoli ");
            db.ExecuteRead(tbl, sql.ToString());

            if (tbl.Rows.Count > 0)
            {
                // The next free ID is one above the highest stored IdImmagine.
                return DataTableHelper.GetField<int>(tbl.Rows[0], "MaxIdImmagine") + 1;
            }

            // Used when the query returns no row at all.
            return 1;
        }
    }
}
