/*
 * Recomputes the ArticoliTrascurabiliDaGiornaleMagazzino flag across the MAGAnagraficaArticoli
 * article table, based on the previous fiscal year's purchases in the selected warehouse. Read
 * fills in the current fiscal year and the company's default warehouse. The "Execute" action then
 * resets every article's flag to 0 before doing anything else. Unless a restore is requested,
 * purchases from a stored procedure are limited to the warehouse's deposits and summed per
 * article. The lowest-value articles whose running total stays under 20% of all purchases are
 * flagged, as is every article missing from those purchases, and the rows are returned to the
 * client in a temporary table with the total purchased value.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Pellarex.Magazzino
{
    public class CalcoloArticoliTrascurabiliDaGiornaleMagazzinoEngine : ActionViewEngineBase
    {
        #region Constructor

        protected CalcoloArticoliTrascurabiliDaGiornaleMagazzinoEngine(string itemName) : base(itemName) { }

        #endregion

        #region Private Properties

        /// <summary>
        /// Typed view of the base class's mEntity; the `as` cast yields null for any other entity
        /// type, so every method here relies on the base having created a
        /// CalcoloArticoliTrascurabiliDaGiornaleMagazzinoEntity.
        /// </summary>
        protected CalcoloArticoliTrascurabiliDaGiornaleMagazzinoEntity Entity => mEntity as CalcoloArticoliTrascurabiliDaGiornaleMagazzinoEntity;

        #endregion

        #region Override Methods

        /// <summary>
        /// After the base read, the entity gets the current fiscal year and the company's default
        /// warehouse, which GetDepositiMagazzino later filters on.
        /// </summary>
        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            // When the current fiscal year is not valid, Entity.Esercizio keeps whatever the base
            // read left, and ImpostaEsercizioPrecedente later looks up the previous year from that
            // value.
            this.ImpostaEsercizioCorrente();

            ParametriAziendaMagazzino parametriAzienda = Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            Entity.Magazzino = parametriAzienda.MagazzinoDefault;

            return Entity;
        }

        /// <summary>
        /// Only the exact, case-sensitive name "Execute" runs the calculation; any other action
        /// name returns an empty ResultEntity.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();

            if (actionName == "Execute")
            {
                //Eseguo il ricalcolo in base al magazzino, al deposito e all'esercizio corrente
                this.CalcolaArticoliTrascurabili(result);
            }

            return result;
        }

        #endregion

        #region Private Methods

        private void ImpostaEsercizioCorrente()
        {
            Esercizio esercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(AlbeTor);
            if (esercizio.IsValid)
                Entity.Esercizio = esercizio.CodiceEsercizio;
        }

        /// <summary>
        /// Returns false and leaves the entity unchanged when the year before Entity.Esercizio is
        /// not valid; on true it stores that year's code and end date, and the end date is later
        /// passed to the purchase stored procedure.
        /// </summary>
        private Boolean ImpostaEsercizioPrecedente()
        {
            Esercizio esercizioPrecedente = Pellarex.Common.AlbeTorCommon.GetEsercizio(AlbeTor, Entity.Esercizio).EsercizioPrecedente;
            if (esercizioPrecedente.IsValid)
            {
                Entity.EsercizioPrecedente = esercizioPrecedente.CodiceEsercizio;
                Entity.DataFineEsercizioPrecedente = esercizioPrecedente.DataFine;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The reset to 0 runs before the branch, so both the compute path and the restore path
        /// start with every flag cleared; the restore path only adds emptying the temporary table
        /// and zeroing the total.
        /// </summary>
        private void CalcolaArticoliTrascurabili(ResultEntity result)
        {
            DataDB db = DataDBFactory.DBCreate();

            //Per prima cosa pulisco tutta la colonna ArticoliTrascurabiliDaGiornaleMagazzino
            this.PulisciArticoliTrascurabili(db);

            if (!Entity.RipristinaArticoliTrascurabili)
            {
                //Ricavo l'esercizio precedente
                if (this.ImpostaEsercizioPrecedente())
                {
                    //Ricavo tutti gli articoli presenti nell'esercizio precedente
                    List<ArticoliAcquistati> articoliAcquistatiEsercizioPrecedente = GetArticoliAcquistatiEsercizioPrecedente(db);

                    //Ricavo i depositi del magazzino
                    List<Deposito> depositiMagazzino = this.GetDepositiMagazzino(db);

                    //Filtro solo gli articoli collegati ai depositi del magazzino
                    List<ArticoliAcquistati> articoliAcquistatiEsercizioPrecedenteMagazzino = (from aa in articoliAcquistatiEsercizioPrecedente
                                                                                               join d in depositiMagazzino on aa.Deposito equals d.CodiceDeposito
                                                                                               where d.Magazzino == Entity.Magazzino
                                                                                               select new ArticoliAcquistati
                                                                                               {
                                                                                                   // Rows are marked Added, the state they still carry
                                                                                                   // when UpdateArticoliTrascurabiliNonAcquistati
                                                                                                   // writes this list into the temporary table through
                                                                                                   // ExecuteUpdate.
                                                                                                   ArticoloTrascurabile = aa.ArticoloTrascurabile,
                                                                                                   Articolo = aa.Articolo,
                                                                                                   QuantitaAcquistata = aa.QuantitaAcquistata,
                                                                                                   ValoreAcquistato = aa.ValoreAcquistato,
                                                                                                   State = EntityState.Added
                                                                                               }).ToList();

                    //Raggruppo per articolo
                    articoliAcquistatiEsercizioPrecedenteMagazzino = (from am in articoliAcquistatiEsercizioPrecedenteMagazzino
                                                                      group am by am.Articolo into g
                                                                      select new ArticoliAcquistati
                                                                      {
                                                                          // Max over booleans is true when any of the
                                                                          // article's rows was true; quantity and value are
                                                                          // summed over all the warehouse's deposits, so each
                                                                          // article appears once.
                                                                          ArticoloTrascurabile = g.Max(x => x.ArticoloTrascurabile),
                                                                          Articolo = g.First().Articolo,
                                                                          QuantitaAcquistata = g.Sum(x => x.QuantitaAcquistata),
                                                                          ValoreAcquistato = g.Sum(x => x.ValoreAcquistato),
                                                                          State = EntityState.Added
                                                                      }).ToList();

                    //Calcolo il valore dell'intero acquistato
                    Entity.TotaleValoreAcquistato = articoliAcquistatiEsercizioPrecedenteMagazzino.Sum(a => a.ValoreAcquistato);

                    //Calcolo il 20% dell'acquistato
                    Decimal percentualeValoreAcquistato = (Entity.TotaleValoreAcquistato * 20) / 100;

                    // Ordino gli articoli e aggiorno il valore flag a 1 del campo ArticoliTrascurabiliDaGiornaleMagazzino
                    // in base alla percentuale calcolata precedentemente (sommatoria del valore degli articoli)
                    Decimal totaleArticoloAcquistato = 0;
                    // Articles are walked from lowest to highest value, and the one whose addition
                    // reaches the threshold is not flagged. With values 5, 10, 15 and 70, the
                    // total is 100 and the threshold is 20: 5 (running 5) and 10 (running 15) are
                    // flagged, and 15 (running 30) stops the loop. With a total of 0 and no
                    // negative values, the first article stops the loop and nothing is flagged.
                    foreach (ArticoliAcquistati articoloAcquistato in articoliAcquistatiEsercizioPrecedenteMagazzino.OrderBy(a => a.ValoreAcquistato))
                    {
                        totaleArticoloAcquistato = totaleArticoloAcquistato + articoloAcquistato.ValoreAcquistato;
                        if (totaleArticoloAcquistato >= percentualeValoreAcquistato) break;

                        //Aggiorno il flag a 1 dell'articolo analizzato
                        articoloAcquistato.ArticoloTrascurabile = true;
                        // Setting the flag in memory just above also matters, because these same
                        // objects are later written to the temporary table, so the client sees
                        // true for them; each article costs one separate UPDATE.
                        this.UpdateArticoloTrascurabile(db, articoloAcquistato);
                    }

                    //Aggiorno il flag a 1 per gli articoli non acquistati
                    this.UpdateArticoliTrascurabiliNonAcquistati(db, result, articoliAcquistatiEsercizioPrecedenteMagazzino);

                    result.MessageList.Add(new MessageItem("Operazione terminata.", -1, MessageType.Info));
                }
                else
                {
                    // Here no flag is set and TotaleValoreAcquistato is not recomputed, so the
                    // value added to result.Data at the end is whatever the entity already held.
                    result.MessageList.Add(new MessageItem("Operazione terminata. Non è stato trovato un esercizio precedente.", -1, MessageType.Info));
                }

            }
            else
            {
                //Ricreo la tabella temporanea vuota
                if (Entity.RigheArticoliAcquistatiEsercizioPrecedenteMagazzino != null)
                {
                    // The temporary table is emptied and sent only when one already exists from an
                    // earlier run; otherwise the result carries no table.
                    DropTempTable(Entity.RigheArticoliAcquistatiEsercizioPrecedenteMagazzino);

                    //Creo la tabella temporanea per i paging data degli articoli trascurabili da giornale di magazzino
                    this.CreaTabellaArticoliAcquistati();

                    //Mando i dati al client
                    result.Data.Add(Entity.RigheArticoliAcquistatiEsercizioPrecedenteMagazzino);
                }

                // A zero total matches the state left by the reset, where no article is flagged.
                Entity.TotaleValoreAcquistato = 0;
                result.MessageList.Add(new MessageItem("Operazione di pulizia terminata.", -1, MessageType.Info));
            }

            //Aggiorno l'interfaccia
            result.Data.Add("TotaleValoreAcquistato", Entity.TotaleValoreAcquistato);
        }

        /// <summary>
        /// Drops any existing temporary table and builds a fresh empty one before inserting the
        /// purchased articles, so rows from an earlier run cannot remain; the two SQL statements
        /// below then use that table as the set of purchased codes.
        /// </summary>
        private void UpdateArticoliTrascurabiliNonAcquistati(DataDB db, ResultEntity result, List<ArticoliAcquistati> articoliAcquistatiEsercizioPrecedenteMagazzino)
        {
            //Ricreo la tabella temporanea vuota
            if (Entity.RigheArticoliAcquistatiEsercizioPrecedenteMagazzino != null)
            {
                DropTempTable(Entity.RigheArticoliAcquistatiEsercizioPrecedenteMagazzino);
            }

            //Creo la tabella temporanea per i paging data degli articoli trascurabili da giornale di magazzino
            this.CreaTabellaArticoliAcquistati();

            //Inserisco gli articoli acquistati 
            db.ExecuteUpdate(articoliAcquistatiEsercizioPrecedenteMagazzino, "SELECT * FROM " + Entity.RigheArticoliAcquistatiEsercizioPrecedenteMagazzino.TableName);

            StringBuilder sb = new StringBuilder();

            sb.Clear();
            // This must run before the INSERT below: both statements pick articles whose CodArt is
            // not in the temporary table, and once the INSERT has added them the same filter would
            // match nothing. It flags every article with no purchase in the warehouse during the
            // previous year.
            sb.Append("UPDATE AA ");
            sb.Append("SET ArticoliTrascurabiliDaGiornaleMagazzino = 1 ");
            sb.Append("FROM MAGAnagraficaArticoli AA ");
            sb.Append("WHERE CodArt NOT IN ");
            sb.Append("(SELECT CodArt ");
            sb.AppendFormat("FROM {0} ", this.Entity.RigheArticoliAcquistatiEsercizioPrecedenteMagazzino.TableName);
            sb.Append("GROUP BY CodArt) "); //GROUP BY codice articolo per evitare articoli doppi

            //Aggiorno il flag a 1 degli articoli scartati
            db.ExecuteCommand(sb.ToString());

            //Inserisco gli articoli scartati con flag a 1 nella tabella temporanea che manderò al client 
            sb.Clear();

            // Copies those same articles into the temporary table with the flag just set to 1,
            // filling only CodArt and ArticoloTrascurabile, so the table holds the purchased
            // articles with their computed flag plus every unpurchased one.
            sb.AppendFormat("INSERT INTO {0} ", Entity.RigheArticoliAcquistatiEsercizioPrecedenteMagazzino.TableName);
            sb.Append("(CodArt, ArticoloTrascurabile) ");
            sb.Append("SELECT AA.CodArt, AA.ArticoliTrascurabiliDaGiornaleMagazzino ");
            sb.Append("FROM MAGAnagraficaArticoli AA ");
            sb.Append("WHERE CodArt NOT IN ");
            sb.Append("(SELECT CodArt ");
            sb.AppendFormat("FROM {0} ", this.Entity.RigheArticoliAcquistatiEsercizioPrecedenteMagazzino.TableName);
            sb.Append("GROUP BY CodArt) "); //GROUP BY codice articolo per evitare articoli doppi

            db.ExecuteCommand(sb.ToString());

            //Faccio il refresh della visualizzazione
            this.Refresh(Entity.RigheArticoliAcquistatiEsercizioPrecedenteMagazzino);

            result.Data.Add(Entity.RigheArticoliAcquistatiEsercizioPrecedenteMagazzino);
        }

        /// <summary>
        /// SELECT INTO with WHERE 0=1 copies no rows and only creates the columns, with the CASTs
        /// giving the empty-string and zero literals fixed types and sizes. The statement is built
        /// with TempTablePlaceHolder as the target, and the table CreateTempTable returns is kept
        /// on the entity for the later drop, insert and refresh.
        /// </summary>
        private void CreaTabellaArticoliAcquistati()
        {
            StringBuilder sb = new StringBuilder();
            sb.Clear();

            sb.Append("SELECT CodArt, CAST('' AS varchar(10)) As CodDep, CAST('' AS varchar(10)) As CodMag, ");
            sb.Append("CAST(0 AS decimal(19,8)) As QtaAcquistata, CAST(0 AS decimal(19,8)) As ValAcquistato, CAST(0 AS BIT) AS ArticoloTrascurabile ");
            sb.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sb.Append("FROM MAGAnagraficaArticoli ");
            sb.Append("WHERE 0=1 ");

            Entity.RigheArticoliAcquistatiEsercizioPrecedenteMagazzino = CreateTempTable<ArticoliAcquistati>("RigheArticoliAcquistatiEsercizioPrecedenteMagazzino", sb.ToString());
        }

        private void PulisciArticoliTrascurabili(DataDB db)
        {
            StringBuilder sb = new StringBuilder();

            // There is no WHERE clause, so the flag is reset for every article in the table, not
            // only those of the selected warehouse.
            sb.Append("UPDATE MAGAnagraficaArticoli SET ArticoliTrascurabiliDaGiornaleMagazzino = 0 ");

            db.ExecuteCommand(sb.ToString());
        }

        /// <summary>
        /// Parameterised by article code; it is called once for each article that stays under the
        /// threshold.
        /// </summary>
        private void UpdateArticoloTrascurabile(DataDB db, ArticoliAcquistati articoloAcquistato)
        {
            StringBuilder sb = new StringBuilder();
            DataParameters dataParameters = new DataParameters();

            dataParameters.Add(new DataParameter("@Articolo", DataType.String, articoloAcquistato.Articolo)); ;

            sb.Append("UPDATE MAGAnagraficaArticoli SET ArticoliTrascurabiliDaGiornaleMagazzino = 1 ");
            sb.Append("WHERE CodArt = @Articolo ");

            db.ExecuteCommand(sb.ToString(), dataParameters);
        }

        private List<ArticoliAcquistati> GetArticoliAcquistatiEsercizioPrecedente(DataDB db)
        {
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@ArticoloDa", DataType.String, Char.MinValue.ToString()));
            dataParameters.Add(new DataParameter("@ArticoloA", DataType.String, "z".PadRight(50, "z".ToCharArray()[0])));
            dataParameters.Add(new DataParameter("@Descrizione", DataType.String, ""));
            dataParameters.Add(new DataParameter("@TipoArticoloProduzione", DataType.Int, 0));
            dataParameters.Add(new DataParameter("@Deposito", DataType.String, ""));
            dataParameters.Add(new DataParameter("@CategoriaMerceologica", DataType.String, ""));
            dataParameters.Add(new DataParameter("@CategoriaStatistica", DataType.String, ""));
            dataParameters.Add(new DataParameter("@Famiglia", DataType.String, ""));
            dataParameters.Add(new DataParameter("@Classe", DataType.String, ""));
            dataParameters.Add(new DataParameter("@Natura", DataType.String, ""));
            dataParameters.Add(new DataParameter("@Marca", DataType.String, ""));
            dataParameters.Add(new DataParameter("@Modello", DataType.String, ""));
            dataParameters.Add(new DataParameter("@CategoriaProvvigioni", DataType.String, ""));
            dataParameters.Add(new DataParameter("@Reparto", DataType.String, ""));
            dataParameters.Add(new DataParameter("@CategoriaValorizzazione", DataType.String, ""));
            dataParameters.Add(new DataParameter("@DataDisponibile", DataType.Date, Entity.DataFineEsercizioPrecedente));
            dataParameters.Add(new DataParameter("@ConsideraDateValidita", DataType.Boolean, Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor).AbilitaGestioneDateValidita));
            dataParameters.Add(new DataParameter("@TipoDocumento", DataType.Int, 0));
            dataParameters.Add(new DataParameter("@IdDocumento", DataType.Int, 0));
            dataParameters.Add(new DataParameter("@InternalCall", DataType.Int, 0));

            return db.ExecuteStoredProc<List<ArticoliAcquistati>>("MAGQtaAcquistata", dataParameters);
        }

        /// <summary>
        /// Returns the deposits of Entity.Magazzino; the join in CalcolaArticoliTrascurabili keeps
        /// only purchase rows whose deposit is among them.
        /// </summary>
        private List<Deposito> GetDepositiMagazzino(DataDB db)
        {
            StringBuilder sb = new StringBuilder();
            DataParameters dataParameters = new DataParameters();

            dataParameters.Add(new DataParameter("@Magazzino", DataType.String, Entity.Magazzino));

            sb.Append("SELECT * FROM MAGDepositi WHERE CodMag = @Magazzino ");

            return db.ExecuteRead<List<Deposito>>(sb.ToString(), dataParameters);
        }

        #endregion
    }
}
