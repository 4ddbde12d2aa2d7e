/*
 * Reads, validates and writes the per-line agent rows of a document in ATTDocRigheAgenti. Read
 * builds its own DataDB. Delete and Update run on a DataDB supplied by the caller, so the caller
 * controls the connection they share. CheckUpdate adds error and warning messages to a
 * MessageList. PrepareUpdate stamps the document id on every row, so it has to run before Update
 * writes the rows.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Agenti
{
    public class DettaglioAgentiDataLayer : DataLayerBase
    {
        protected DettaglioAgentiDataLayer(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Returns the agent rows of a document together with the agent's RagioneSociale and the
        /// line's NrRiga. The joins are inner joins, so a row without a matching registry entry or
        /// document line is left out.
        /// </summary>
        public List<RigaDettaglioAgenti> Read(int idDocumento)
        {
            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            DataParameters par = new DataParameters();
            par.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));

            sql.Append("SELECT *, STDAnagrafiche.RagioneSociale, ATTDocRighe.NrRiga ");
            sql.Append("FROM ATTDocRigheAgenti ");
            sql.Append("INNER JOIN STDAnagrafiche ON ATTDocRigheAgenti.IdAnagrafica = STDAnagrafiche.IdAnagrafica ");
            sql.Append("INNER JOIN ATTDocRighe ON ATTDocRigheAgenti.IdDoc = ATTDocRighe.IdDoc AND ATTDocRigheAgenti.IdRiga = ATTDocRighe.IdRiga ");
            sql.Append("WHERE ATTDocRigheAgenti.IdDoc = @IdDocumento ");

            return db.ExecuteRead<List<RigaDettaglioAgenti>>(sql.ToString(), par);
        }

        /// <summary>
        /// Removes all agent rows of the document in one command on the caller's db.
        /// </summary>
        public void Delete(DataDB db, int idDocumento)
        {
            StringBuilder       sql = new StringBuilder();
            DataParameters        par = new DataParameters();
            par.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));

            sql.Append("DELETE FROM ATTDocRigheAgenti ");
            sql.Append("WHERE IdDoc = @IdDocumento ");

            db.ExecuteCommand(sql.ToString(), par);
        }

        /// <summary>
        /// Adds one error for each document line that has at least one agent row with IdAnagrafica
        /// &lt;= 0. Adds one warning for each line where the same agent, with the same company
        /// name, occurs more than once. Example: line IdRiga 5, shown as NrRiga 2, holds agent 10
        /// twice, which gives one warning naming row 2.
        /// </summary>
        public void CheckUpdate(MessageList messageList, List<RigaDettaglioAgenti> dettaglioAgenti, bool warningNonBloccante)
        {
            var righeMancanti = from righeAgenti in dettaglioAgenti
                                where righeAgenti.IdAnagrafica <= 0
                                group righeAgenti by new
                                {
                                    righeAgenti.IdRiga
                                }
                                into g
                                select new
                                {
                                    g.Key.IdRiga
                                };

            foreach (var rigaMancante in righeMancanti)
            {
                // The displayed line number is taken from the first row carrying that IdRiga,
                // because all rows of a line share its NrRiga.
                var numeroRiga = (from RigaDettaglioAgenti righeAgenti in dettaglioAgenti
                                  where righeAgenti.IdRiga == rigaMancante.IdRiga
                                  select righeAgenti).FirstOrDefault().NumeroRiga.ToString();
                messageList.Add(new MessageItem("Esistono righe dettaglio agente relative alla riga {0} con anagrafica non impostata", -1, MessageType.Error, numeroRiga));
            }

            // A blank or whitespace company name is normalized to empty, so such rows still group
            // with one another.
            var righeDuplicate = from righeAgenti in dettaglioAgenti
                                 group righeAgenti by new
                                 {
                                     righeAgenti.IdRiga,
                                     righeAgenti.IdAnagrafica,
                                     ragioneSociale = string.IsNullOrWhiteSpace(righeAgenti.RagioneSociale) ? string.Empty : righeAgenti.RagioneSociale
                                 }
                into g
                                 where g.Count() > 1
                                 select new
                                 {
                                     g.Key.IdRiga,
                                     g.Key.ragioneSociale,
                                     Duplicati = g.Count()
                                 };


            foreach (var rigaDuplicata in righeDuplicate)
            {
                var numeroRiga = (from RigaDettaglioAgenti righeAgenti in dettaglioAgenti
                                  where righeAgenti.IdRiga == rigaDuplicata.IdRiga
                                  select righeAgenti).FirstOrDefault().NumeroRiga.ToString();
                messageList.Add(new MessageItem("L'agente {0} relativo alla riga {1} del documento è duplicato", -1, MessageType.Warning,
                                                rigaDuplicata.ragioneSociale.ToString(), numeroRiga.ToString()));
            }
        }

        /// <summary>
        /// Every row receives the document id, including rows loaded from another document.
        /// </summary>
        public void PrepareUpdate(List<RigaDettaglioAgenti> dettaglioAgenti, int idDocumento)
        {
            foreach (var riga in dettaglioAgenti)
            {
                riga.IdDocumento = idDocumento;
            }
        }

        /// <summary>
        /// Sets every row's State to Modified before passing the list with the table's SELECT to
        /// ExecuteUpdate, so no row keeps the state it had before.
        /// </summary>
        public void Update(DataDB db, List<RigaDettaglioAgenti> dettaglioAgenti)
        {
            foreach (var item in dettaglioAgenti)
            {
               item.State = EntityState.Modified;
            }
            db.ExecuteUpdate(dettaglioAgenti, "SELECT * FROM ATTDocRigheAgenti");
        }
    }
}
