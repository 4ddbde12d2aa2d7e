/*
 * Validates and saves variant categories. Before saving, it finds the articles that use this
 * category in a variant slot with combination generation enabled, and warns when a row has been
 * added. It also finds the articles that hold the same code in an option slot, and reports when no
 * row is marked as the base option. On save, each added row gets a new id from a counter before
 * the base update writes the data.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;

namespace Pellarex.Anagrafiche
{
    public class AnagraficaVariantiEngine : CardEngineBase
    {
        protected AnagraficaVariantiEngine(String item)
            : base(item)
        {
        }

        protected AnagraficaVariantiEntity Entity
        {
            get { return (AnagraficaVariantiEntity)mBusinessEntity; }
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            List<String> articoli = new List<String>();
            // Only rows in Added state are looked at; null means no row was added.
            RigaVariante rigaInsOEModificata = Entity.RigheVarianti.Where(a => a.State == EntityState.Added).FirstOrDefault();

            // The query runs on every check, before the row test, so the list is filled even when
            // no row was added. The warning needs both a using article and an added row.
            if (!CheckUtilizzoComeCombinazione(articoli) && rigaInsOEModificata != null)
            {
                // Variante utilizzata da un Articolo con Combinazioni Da generare
                string messaggio = "Variante utilizzata dai seguenti articoli con gestione Combinazioni Articoli Da Generare: ";

                foreach (string item in articoli)
                {
                    messaggio = messaggio + item + ", ";
                }

                // Drops the trailing ", " and closes with a period: codes A1 and B2 give "...: A1,
                // B2, " and then "...: A1, B2.". The list is never empty here, because false is
                // returned only after at least one code is added.
                messaggio = messaggio.Substring(0, messaggio.Count() - 2) + ".";

                messaggio += Environment.NewLine;
                messaggio += "Aggiungere nuovi valori rende necessario aggiornarne le Combinazioni Articoli Da Generare.";

                // Added as a warning, unlike the base-option message below, which has no explicit
                // type.
                messageList.Add(new MessageItem(messaggio, -1, MessageType.Warning));
            }

            // A fresh list keeps the codes from the first check out of the second message.
            articoli = new List<String>();
            // Null when no row has OpzioneBase set; the message is raised only if some article
            // also uses this code as an option.
            RigaVariante opzioneBase = Entity.RigheVarianti.Where(a => a.OpzioneBase == true).FirstOrDefault();

            if (!CheckUtilizzoComeOpzione(articoli) && opzioneBase == null)
            {
                // Opzione utilizzata da un articolo
                string messaggio = "Opzione utilizzata dai seguenti articoli: ";

                foreach (string item in articoli)
                {
                    messaggio = messaggio + item + ", ";
                }

                messaggio = messaggio.Substring(0, messaggio.Count() - 2) + ".";

                messaggio += Environment.NewLine;
                messaggio += "Necessario specificare un'opzione base.";

                messageList.Add(new MessageItem(messaggio, -1));
            }
        }

        protected override void Update(DataDB db)
        {
            foreach (RigaVariante item in Entity.RigheVarianti.Where(a => a.State == EntityState.Added))
            {
                // Ids are drawn before base.Update, so the added rows are written with them; rows
                // in other states keep their id.
                item.IdVariante = GetNextCounter("MAGVariantiRighe");
            }

            base.Update(db);
        }

        /// <summary>
        /// Searches all five variant-category slots of articles with combination generation enabled
        /// and appends each matching article code to articoli. Returns true only when no article
        /// matches. It opens its own connection from the factory rather than using the one passed
        /// to Update.
        /// </summary>
        private bool CheckUtilizzoComeCombinazione(List<String> articoli)
        {
            DataDB DB = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("CodCategoriaVariante", DataType.String, Entity.CategoriaVariante));

            DataTable dtTable = new DataTable();
            string commandText = @" SELECT AA.CodArt
                            FROM MAGAnagraficaArticoli AA
                            INNER JOIN MAGArticoliVarianti AV
                            ON AA.CodArt = AV.CodArt
                            WHERE	AA.GestioneCombinazioniArticoliDaGenerare = 1 AND
		                           (AV.CodCategoriaVariante1 = @CodCategoriaVariante OR 
		                            AV.CodCategoriaVariante2 = @CodCategoriaVariante OR 
		                            AV.CodCategoriaVariante3 = @CodCategoriaVariante OR 
		                            AV.CodCategoriaVariante4 = @CodCategoriaVariante OR 
		                            AV.CodCategoriaVariante5 = @CodCategoriaVariante ) ";
            DB.ExecuteRead(dtTable, commandText, parameters);
            if (dtTable.Rows.Count > 0)
            {
                foreach (DataRow item in dtTable.Rows)
                {
                    articoli.Add((String)item["CodArt"]);
                }
                return false;
            }
            return true;
        }

        private bool CheckUtilizzoComeOpzione(List<String> articoli)
        {
            DataDB DB = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("CodOpzione", DataType.String, Entity.CategoriaVariante));

            DataTable dtTable = new DataTable();
            string commandText = @" SELECT CodArt 
                            FROM MAGArticoliOpzioni
                            WHERE CodOpzione1 = @CodOpzione OR CodOpzione2 = @CodOpzione OR CodOpzione3 = @CodOpzione OR
                                  CodOpzione4 = @CodOpzione OR CodOpzione5 = @CodOpzione OR CodOpzione6 = @CodOpzione OR
                                  CodOpzione7 = @CodOpzione OR CodOpzione8 = @CodOpzione OR CodOpzione9 = @CodOpzione OR
                                  CodOpzione10 = @CodOpzione OR CodOpzione11 = @CodOpzione OR CodOpzione12 = @CodOpzione OR
                                  CodOpzione13 = @CodOpzione OR CodOpzione14 = @CodOpzione OR CodOpzione15 = @CodOpzione OR
                                  CodOpzione16 = @CodOpzione OR CodOpzione17 = @CodOpzione OR CodOpzione18 = @CodOpzione OR
                                  CodOpzione19 = @CodOpzione OR CodOpzione20 = @CodOpzione ";
            DB.ExecuteRead(dtTable, commandText, parameters);
            if (dtTable.Rows.Count > 0)
            {
                foreach (DataRow item in dtTable.Rows)
                {
                    articoli.Add((String)item["CodArt"]);
                }
                return false;
            }
            return true;
        }
    }
}
