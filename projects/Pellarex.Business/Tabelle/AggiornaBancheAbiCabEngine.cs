/*
 * Loads bank and branch records into the STDABICAB table from an uploaded zipped fixed-width text
 * file. When the operation type is not AbiCab, it instead hands the fixing date to a data layer
 * that downloads daily exchange rates. Read sets the defaults, and Action on "Execute" picks which
 * path to run. For an import, GetContent unpacks the text and one of two parsers turns its record
 * lines into RigaAbiCab rows, drawing ids from a shared counter. A single transaction then writes
 * the rows, either replacing the whole table (Globale) or merging changes and removing duplicate
 * rows, and finally stores the last id in SysCounters.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.IO;

namespace Pellarex.Tabelle
{
    public class AggiornaBancheAbiCabEngine : ActionViewEngineBase
    {
        #region Constructors

        protected AggiornaBancheAbiCabEngine(string itemName)
            : base(itemName)
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Typed view of mEntity; the as-cast yields null if the entity is of another type, and
        /// every member below that dereferences Entity would then throw NullReferenceException.
        /// </summary>
        protected AggiornaBancheAbiCabEntity Entity
        {
            get { return mEntity as AggiornaBancheAbiCabEntity; }
        }

        #endregion Properties

        #region Methods

        protected override ResultEntity Action(string actionName)
        {
            // base.Action may return null, so a fresh ResultEntity guarantees a non-null result
            // and message list for the branches below.
            ResultEntity resultEntity = base.Action(actionName) ?? new ResultEntity();

            // Only the "Execute" action does work here; any other name returns the base result
            // unchanged.
            if (actionName == "Execute")
            {
                // Import failures are reported through the message list only, while the
                // exchange-rate path receives the whole result entity.
                if (Entity.TipoOperazione == TipoOperazione.AbiCab)
                {
                    this.ImportaFile(resultEntity.MessageList);
                }
                else
                {
                    this.AggiornaCambiGiornalieri(resultEntity);
                }
            }

            return resultEntity;
        }

        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            // New screens default to the ABI/CAB import, with the fixing date one day before the
            // application date, e.g. an application date of the 10th gives the 9th.
            Entity.TipoOperazione = TipoOperazione.AbiCab;
            Entity.DataFixing = Pellarex.EstroAF.UserContext.Current.DataApplicazione.AddDays(-1); 

            return Entity;
        }

        #endregion Methods

        private void AggiornaCambiGiornalieri(ResultEntity resultEntity)
        {
            // Only Entity.DataFixing and the result are passed on; the download itself and its
            // messages are left to ScaricaCambiGiornalieriDataLayer.
            ScaricaCambiGiornalieriDataLayer scaricaCambiGiornalieriDataLayer = CreateDataLayer<ScaricaCambiGiornalieriDataLayer>("ScaricaCambiGiornalieriDataLayer");

            scaricaCambiGiornalieriDataLayer.ScaricaCambi(Entity.DataFixing, resultEntity);
        }

        /// <summary>
        /// Writes the uploaded ZipFile bytes to &lt;folder&gt;/&lt;FileName&gt;.zip, extracts the
        /// archive into the same folder and reads &lt;FileName&gt;.txt, so the archive must contain
        /// a text file with the same base name; for FileName "X" it writes X.zip and reads X.txt.
        /// Encoding.ASCII turns any byte above 127 into '?'.
        /// </summary>
        private string GetContent()
        {
            string folderTemporanea = Entity.FullPathServerFile;
            // A file sitting at the folder path is deleted first, because
            // Directory.CreateDirectory throws if a file already occupies that path; File.Delete
            // does nothing when no such file exists.
            File.Delete(folderTemporanea);
            System.IO.Directory.CreateDirectory(folderTemporanea);
            string newFileName = System.IO.Path.Combine(folderTemporanea, Entity.FileName);

            File.WriteAllBytes(string.Format("{0}.zip", newFileName), Entity.ZipFile);

            ZipHelper.Unzip(string.Format("{0}.zip", newFileName), folderTemporanea);

            var text = File.ReadAllText(string.Format("{0}.txt", newFileName), Encoding.ASCII);

            // The recursive delete removes the zip, the extracted files and the folder; if an
            // earlier step throws, this line is not reached and the folder stays.
            Directory.Delete(folderTemporanea, true);

            return text;
        }

        /// <summary>
        /// Unpacking and parsing happen before the transaction opens, so a failure there propagates
        /// out of this method with no message; only failures inside the try are rolled back and
        /// reported as the generic error.
        /// </summary>
        private void ImportaFile(MessageList messageList)
        {
            // Shared id counter: the Globale parser counts up from 0, the variazioni parser starts
            // from the current Max(IdAbiCab), and its final value is written to SysCounters.
            Int32 idCounter = 0;
            var content = GetContent();
            List<RigaAbiCab> lineeTracciato = null;
            var db = DataDBFactory.DBCreate();

            if (Entity.TipoFile == TipoFile.Globale)
            {
                lineeTracciato = GetRigheFromFileGlobale(content, ref idCounter);
            }
            else
            {
                lineeTracciato = GetRigheFromFileVariazioni(db, content, ref idCounter);
            }
                

            try
            {
                db.Open();
                db.BeginTransaction();

                // Globale empties STDABICAB and reloads it, so ids restart at 1; the other file
                // type merges into the existing rows, then deletes duplicates and recomputes the
                // counter from the rows that remain.
                if (Entity.TipoFile == TipoFile.Globale)
                {
                    PulisciSTDABICAB(db);
                    AggiornaSTDABICAB(db, lineeTracciato);
                }
                else
                {
                    AggiornaSTDABICAB(db, lineeTracciato);
                    RimuoviDuplicatiFromSTDABICAB(db, ref idCounter);
                }

                // Runs inside the same transaction, so the counter and the table are committed or
                // rolled back together.
                AggiornaSysCounters(db, idCounter);

                db.CommitTransaction();
            }
            catch (Exception)
            {
                // The exception itself is discarded; the user only sees one generic error with
                // code -1.
                db.RollbackTransaction();
                messageList.Add(new MessageItem("Importazione File di Aggiornamento fallita", -1, MessageType.Error));
            }
            finally
            {
                db.Close();
            }
        }

        /// <summary>
        /// Builds one row per branch from a stream of records: an "11" line sets the bank code and
        /// name, a "21" line sets the branch code and address, and a "31" line completes the branch
        /// and emits it. Lines with any other prefix are ignored. Every line needs at least two
        /// characters for the prefix test, and "21" lines need at least 188 for the province field.
        /// </summary>
        private List<RigaAbiCab> GetRigheFromFileGlobale(String content, ref Int32 idCounter)
        {
            var line = string.Empty;
            var curRiga = new RigaAbiCab() { State = EntityState.Added };
            var righeAbiCab = new HashSet<RigaAbiCab>();

            using (var sr = new StringReader(content))
            {
                while ((line = sr.ReadLine()) != null)
                {
                    switch (line.Substring(0, 2))
                    {
                        case TipoRigaAbiCab.DENOMINAZIONE_BANCA:
                            curRiga.SetCodAbi(line);
                            curRiga.SetDescrizione(line);
                            break;
                        case TipoRigaAbiCab.INDIRIZZO_SPORTELLO:
                            curRiga.SetCodCab(line);
                            curRiga.SetIndirizzo(line);
                            curRiga.SetCitta(line);
                            curRiga.SetCap(line);
                            curRiga.SetProvincia(line);
                            break;
                        case TipoRigaAbiCab.DENOMINAZIONE_NOTA_AL_PUBBLICO:
                            curRiga.SetAgenzia(line);
                            // Rows equal on name, city, address, ABI and CAB are kept once, and an
                            // id is consumed only when a row is added; with three branches where
                            // the second duplicates the first, the ids assigned are 1 and 2.
                            if (!righeAbiCab.Contains(curRiga))
                            {
                                curRiga.SetIdAbiCab(++idCounter);
                                righeAbiCab.Add(curRiga);
                            }
                            // The next branch inherits the bank code and name, so several
                            // "21"/"31" pairs can follow a single "11" line.
                            curRiga = new RigaAbiCab() { State = EntityState.Added, CodAbi = curRiga.CodAbi, Descrizione = curRiga.Descrizione };
                            break;
                        default:
                            break;
                    }
                }
            }

            return righeAbiCab.ToList();
        }

        /// <summary>
        /// Uses the same record layout as the Globale parser, but each "21" line also carries a
        /// change flag, and rows are matched against existing banks by ABI and CAB through
        /// AlbeTorTabelle.GetBanca. Only two cases produce rows: a Modified row for an existing
        /// bank, which keeps that bank's IdAbiCab, and an Added row for an unknown bank, which gets
        /// the next counter value. Deleted rows, Added rows that already exist and Modified rows
        /// with no match are dropped.
        /// </summary>
        private List<RigaAbiCab> GetRigheFromFileVariazioni(DataDB db, String content, ref Int32 idCounter)
        {
            var line = string.Empty;
            // Ids for new rows continue after the highest existing IdAbiCab, e.g. a maximum of 500
            // makes the first new branch 501.
            idCounter = GetIdCounter(db);
            var curRiga = new RigaAbiCab();
            var righeAbiCab = new HashSet<RigaAbiCab>();

            using (var sr = new StringReader(content))
            {
                while ((line = sr.ReadLine()) != null)
                {
                    switch (line.Substring(0, 2))
                    {
                        case TipoRigaAbiCab.DENOMINAZIONE_BANCA:
                            curRiga.SetCodAbi(line);
                            curRiga.SetDescrizione(line);
                            break;
                        case TipoRigaAbiCab.INDIRIZZO_SPORTELLO:
                            curRiga.SetCodCab(line);
                            curRiga.SetIndirizzo(line);
                            curRiga.SetCitta(line);
                            curRiga.SetCap(line);
                            curRiga.SetProvincia(line);
                            curRiga.SetState(line);
                            break;
                        case TipoRigaAbiCab.DENOMINAZIONE_NOTA_AL_PUBBLICO:
                            curRiga.SetAgenzia(line);
                            var banca = AlbeTorTabelle.GetBanca(this.AlbeTor, curRiga.CodAbi, curRiga.CodCab);
                            if (banca.IsValid)
                            {
                                if (curRiga.State == EntityState.Modified)
                                {
                                    curRiga.SetIdAbiCab(banca.IdAbiCab);
                                    righeAbiCab.Add(curRiga);
                                }
                            }
                            else
                            {
                                if (curRiga.State == EntityState.Added && !righeAbiCab.Contains(curRiga))
                                {
                                    curRiga.SetIdAbiCab(++idCounter);
                                    righeAbiCab.Add(curRiga);
                                }
                            }
                            // State is not carried over to the next row; the next "21" line sets
                            // it again through SetState.
                            curRiga = new RigaAbiCab() { CodAbi = curRiga.CodAbi, Descrizione = curRiga.Descrizione };
                            break;
                        default:
                            break;
                    }
                }
            }

            return righeAbiCab.ToList();
        }

        private void PulisciSTDABICAB(DataDB db)
        {
            // Removes every row unconditionally; it is only called for the Globale file, inside
            // the caller's transaction.
            var deleteCmd = "DELETE FROM STDABICAB";
            db.ExecuteCommand(deleteCmd);
        }

        /// <summary>
        /// Stores the last id used for STDABICAB in the SysCounters row named after that table; if
        /// no such row exists, the update changes nothing.
        /// </summary>
        private void AggiornaSysCounters(DataDB db, Int32 idCounter)
        {
            var dataStrings = new DataParameters
            {
                new DataParameter("@idCounter", DataType.Int, idCounter),
                new DataParameter("@tableName", DataType.String, "STDABICAB")
            };
            var command = "UPDATE SysCounters SET IDCounter = @idCounter WHERE TableName = @tableName";
            db.ExecuteCommand(command, dataStrings);

        }

        private void AggiornaSTDABICAB(DataDB db, List<RigaAbiCab> righeAbiCab)
        {
            // Hands the rows, each carrying its State, to DataDB.ExecuteUpdate together with a
            // select over STDABICAB.
            db.ExecuteUpdate(righeAbiCab, "SELECT * FROM STDABICAB");
        }

        private Int32 GetIdCounter(DataDB db)
        {
            // IsNull turns the Max of an empty table into 0, so the first new id is then 1.
            return db.ExecuteScalar<Int32>("SELECT IsNull(Max(IdAbiCab),0) FROM STDABICAB", (DataParameters)null);
        }

        /// <summary>
        /// Runs after the variazioni rows are written, so duplicates created by the merge are also
        /// caught; the counter is then reset to the highest surviving id.
        /// </summary>
        private void RimuoviDuplicatiFromSTDABICAB(DataDB db, ref Int32 idCounter)
        {
            var duplicati = GetDuplicati(db);
            RimuoviAbiCabDuplicati(db, duplicati);
            idCounter = GetIdCounter(db);
        }

        /// <summary>
        /// Groups on the same five columns that RigaAbiCab.Equals compares, and returns one key row
        /// for each group with more than one member; only those five fields are filled.
        /// </summary>
        private HashSet<RigaAbiCab> GetDuplicati(DataDB db)
        {
            var righeAbicab = new HashSet<RigaAbiCab>();
            var dt = new DataTable();
            var readCmd = new StringBuilder();
            readCmd.Append("SELECT descrizione, indirizzo, citta, codabi, codcab ");
            readCmd.Append("FROM STDABICAB ");
            readCmd.Append("GROUP BY descrizione, indirizzo, citta, codabi, codcab ");
            readCmd.Append("HAVING Count(*) > 1");
            db.ExecuteRead(dt, readCmd.ToString());
            
            foreach (DataRow dr in dt.Rows)
            {
                righeAbicab.Add(new RigaAbiCab() {
                    Descrizione = DataTableHelper.GetField<String>(dr, "descrizione"),
                    Citta = DataTableHelper.GetField<String>(dr, "citta"),
                    Indirizzo = DataTableHelper.GetField<String>(dr, "indirizzo"),
                    CodAbi = DataTableHelper.GetField<String>(dr, "codabi"),
                    CodCab = DataTableHelper.GetField<String>(dr, "codcab")
                });
            }

            return righeAbicab;
        }

        /// <summary>
        /// For each duplicate key, loads all matching rows, marks every row after the first as
        /// Deleted and writes them back; the first row keeps its id.
        /// </summary>
        private static void RimuoviAbiCabDuplicati(DataDB db, HashSet<RigaAbiCab> duplicati)
        {
            var righeAbiCab = new List<RigaAbiCab>();
            var getRigheAbiCabQuery = new StringBuilder();
            getRigheAbiCabQuery.Append("SELECT * ");
            getRigheAbiCabQuery.Append("FROM STDABICAB ");
            getRigheAbiCabQuery.Append("WHERE descrizione = @descrizione AND citta = @citta AND indirizzo = @indirizzo AND codabi = @codabi AND codcab = @codcab ");

            foreach (var duplicato in duplicati)
            {
                var righeAbiCabParameters = new DataParameters
                {
                    new DataParameter("@descrizione", DataType.String, duplicato.Descrizione),
                    new DataParameter("@citta", DataType.String, duplicato.Citta),
                    new DataParameter("@indirizzo", DataType.String, duplicato.Indirizzo),
                    new DataParameter("@codabi", DataType.String, duplicato.CodAbi),
                    new DataParameter("@codcab", DataType.String, duplicato.CodCab)
                };

                righeAbiCab = db.ExecuteRead<List<RigaAbiCab>>(getRigheAbiCabQuery.ToString(), righeAbiCabParameters);

                if (righeAbiCab.Count > 1)
                {
                    // All rows here share ABI and CAB, and LINQ OrderBy is stable, so the sort
                    // keeps the query's order and Skip(1) spares the first row returned. ForEach
                    // changes the same objects held in righeAbiCab, so the whole list goes to
                    // ExecuteUpdate with the first row's state as read and the rest marked
                    // Deleted.
                    righeAbiCab.OrderBy(r => r.CodAbi).ThenBy(t => t.CodCab).Skip(1).ToList().ForEach(a => a.State = EntityState.Deleted);
                    db.ExecuteUpdate(righeAbiCab, "SELECT * FROM STDABICAB WHERE 1=0");
                }

                righeAbiCab.Clear();
            }
        }

        /// <summary>
        /// Record type codes, read from the first two characters of each line.
        /// </summary>
        private static class TipoRigaAbiCab
        {
            public const string DENOMINAZIONE_BANCA = "11";
            public const string INDIRIZZO_SPORTELLO = "21";
            public const string DENOMINAZIONE_NOTA_AL_PUBBLICO = "31";
        }

        /// <summary>
        /// One STDABICAB row; the Column attributes map properties to table columns, while State is
        /// not mapped and is carried for the update.
        /// </summary>
        private class RigaAbiCab : IUpdatableEntity
        {
            [Column(Name = "IdAbiCab")]
            public int IdAbiCab { get; set; }
            [Column(Name = "CodAbi")]
            public String CodAbi { get; set; }
            [Column(Name = "CodCab")]
            public String CodCab { get; set; }
            [Column(Name = "Indirizzo")]
            public String Indirizzo { get; set; }
            [Column(Name = "Citta")]
            public String Citta { get; set; }
            [Column(Name = "Descrizione")]
            public String Descrizione { get; set; }
            [Column(Name = "Cap")]
            public String Cap { get; set; }
            [Column(Name = "Provincia")]
            public String Provincia { get; set; }
            [Column(Name = "Agenzia")]
            public String Agenzia { get; set; }
            public EntityState State { get; set; }

            /// <summary>
            /// Equality uses only name, city, address, ABI and CAB, ignoring id, CAP, province,
            /// branch name and State, and requires the exact type RigaAbiCab; this is what lets the
            /// HashSets drop duplicate branches.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj == null)
                {
                    return false;
                }

                if (obj.GetType() == typeof(RigaAbiCab))
                {
                    var riga = (RigaAbiCab)obj;

                    return Descrizione == riga.Descrizione
                        && Citta == riga.Citta
                        && Indirizzo == riga.Indirizzo
                        && CodAbi == riga.CodAbi
                        && CodCab == riga.CodCab;
                }
                else
                {
                    return false;
                }

            }

            public override int GetHashCode()
            {
                // Hashes the concatenation of the same five fields, so rows that are Equal always
                // hash alike; a null field concatenates as an empty string.
                return (Descrizione + Citta + Indirizzo + CodAbi + CodCab).GetHashCode();
            }

            public void SetCodAbi(string line)
            {
                // ABI code at zero-based characters 2-6.
                this.CodAbi = line.Substring(2, 5);
            }

            public void SetDescrizione(string line)
            {
                // Bank name at characters 13-92, trimmed.
                this.Descrizione = line.Substring(13, 80).Trim();
            }

            public void SetCodCab(string line)
            {
                // CAB code at characters 7-11.
                this.CodCab = line.Substring(7, 5);
            }

            /// <summary>
            /// Joins two 40-character address parts (20-59 and 60-99), each trimmed, with a space,
            /// caps the result at 80 characters and trims again; "VIA ROMA" with an empty second
            /// part gives "VIA ROMA".
            /// </summary>
            public void SetIndirizzo(string line)
            {
                var indirizzo = $"{line.Substring(20, 40).Trim()} {line.Substring(60, 40).Trim()}";
                this.Indirizzo = indirizzo.Length > 80 ? indirizzo.Substring(0, 80) : indirizzo;
                this.Indirizzo = this.Indirizzo.Trim();
            }

            /// <summary>
            /// City at 140-169, CAP at 180-184 and province at 185-187, all zero-based and trimmed.
            /// </summary>
            public void SetCitta(string line)
            {
                this.Citta = line.Substring(140, 30).Trim();
            }

            public void SetCap(string line)
            {
                this.Cap = line.Substring(180, 5).Trim();
            }

            public void SetProvincia(string line)
            {
                this.Provincia = line.Substring(185, 3).Trim();
            }

            /// <summary>
            /// Branch name from the "31" line, characters 12-51, trimmed.
            /// </summary>
            public void SetAgenzia(string line)
            {
                this.Agenzia = line.Substring(12, 40).Trim();
            }

            public void SetIdAbiCab(Int32 idCounter)
            {
                this.IdAbiCab = idCounter;
            }

            /// <summary>
            /// Reads the flag at character 189 of a "21" line: "A" maps to Deleted, "I" to Added,
            /// and anything else, a blank included, to Modified.
            /// </summary>
            public void SetState(string line)
            {
                var stato = line.Substring(189, 1);
                this.State = stato == "A" ? EntityState.Deleted : stato == "I" ? EntityState.Added : EntityState.Modified;
            }

            public void SetState(EntityState state)
            {
                this.State = state;
            }
        }
    }
}
