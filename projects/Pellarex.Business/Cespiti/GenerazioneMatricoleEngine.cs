using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Cespiti
{

    /// <summary>
    /// Engine che genera le matricole per i cespiti in ammortamento
    /// </summary>
    public class GenerazioneMatricoleEngine : WizardEngineBase
    {
        #region Variabili Private
        private TempTable mGenerate;
        private TempTable1N mEsitoNegativo;
        #endregion
        #region Constructors

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="itemName"></param>
        protected GenerazioneMatricoleEngine(string itemName) : base(itemName) { }

        #endregion

        /// <summary>
        /// Ritorna l'entità come tipo reale
        /// </summary>
        protected GenerazioneMatricoleEntity Entity
        {
            get
            {
                return (GenerazioneMatricoleEntity)mEntity;
            }
        }

        #region Metodi protetti

        /// <summary>
        /// Legge i dati dell'entità
        /// </summary>
        /// <returns></returns>
        protected override AbstractWizardEntity Read()
        {
            base.Read();
            // Generation is selected by default when the wizard opens, and warnings are treated as
            // blocking.
            Entity.GeneraMatricole = true;
            Entity.WarningBloccanti = true;
            return Entity;
        }

        /// <summary>
        /// Controlla l'entità in base all'operazione
        /// </summary>
        /// <param name="messageList"></param>
        /// <param name="operation"></param>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            // The check runs only in the Filtri step and only on Delete or SaveChanges. Its
            // message is a warning that at least one action must be chosen.
            if (mEntity.CurrentState == "Filtri")
            {
                if (operation == WizardOperation.Delete || operation == WizardOperation.SaveState)
                {
                    ControllaImpostazioni(messageList);
                }
            }
        }


        /// <summary>
        /// Primo step da eseguire nella procedura guidata
        /// </summary>
        /// <returns></returns>
        protected override ResultEntity ToFirstState()
        {
            ResultEntity result = new ResultEntity();
            return result;
        }

        /// <summary>
        /// Ultimo step della procedura guidata
        /// </summary>
        /// <returns></returns>
        protected override ResultEntity ToLastState()
        {
            ResultEntity result = new ResultEntity();
            // Moving straight to the last step runs the same three steps, in the same order, that
            // ToNextState runs from Filtri through ListaControllo.
            RecuperaMatricolePerSimulazione(result);

            EffettuaControlli(result);

            EseguiGenerazione(result);
            return result;
        }

        /// <summary>
        /// Step successivo della procedura guidata
        /// </summary>
        /// <returns></returns>
        protected override ResultEntity ToNextState()
        {
            ResultEntity result = new ResultEntity();
            // Each state runs the work that fills the following step: Filtri builds the
            // simulation, Simulazione runs the checks, and ListaControllo writes the serials.
            switch (mEntity.CurrentState)
            {
                case "Filtri":
                    RecuperaMatricolePerSimulazione(result);
                    break;
                case "Simulazione":
                    // Esegue i controlli
                    EffettuaControlli(result);
                    break;
                case "ListaControllo":
                    EseguiGenerazione(result);
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Step precedente della procedura guidata
        /// </summary>
        /// <returns></returns>
        protected override ResultEntity ToPreviousState()
        {
            // Going back does no work, so the temp tables from later steps stay in place until
            // they are rebuilt.
            return new ResultEntity();
        }

        #region Azione sul DB

        /// <summary>
        /// Esegue l'operazione di generazione delle matricole Cespiti
        /// </summary>
        private void EseguiGenerazione(ResultEntity result)
        {
            // Se le TBl sono vuote vado a crearle
            // Potrebbe accadere nel caso in cui chiuda la maschera e me la riapre successivamente
            if (Entity.MatricoleGenerateEliminate == null)
            {
                // The tables are recreated only when the entity holds none, for example when the
                // form was closed and reopened.
                CreaTblTemporanee();
            }
            DataDB db = DataDBFactory.DBCreate();
            CespitiDataLayer cdl = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");
            List<RigaMatricoleCespiti> righeMatricoleGenerate = new List<RigaMatricoleCespiti>();
            // The INNER JOIN keeps only assets that have a row in MatricoleGenerateEliminate,
            // which holds the assets that passed the checks.
            string sql = @"SELECT DaGenerare.Cespite, DaGenerare.Descrizione, DaGenerare.CespiteMatr, DaGenerare.CodArt, DaGenerare.QtaAcquisto 
                            FROM " + Entity.RigheMatricoleDaGenerare.TableName + @" AS DaGenerare
                            INNER JOIN " + Entity.MatricoleGenerateEliminate.TableName +
                            @" AS Corrette
                                ON DaGenerare.Cespite = Corrette.CodCespite";

            List<RigaMatricoleDaCreareCancellare> listaMatricolDaGenerare = db.ExecuteRead<List<RigaMatricoleDaCreareCancellare>>(sql);

            foreach (RigaMatricoleDaCreareCancellare riga in listaMatricolDaGenerare)
            {
                AnagraficaCespiti cespiteCorrente = AlbeTorCespiti.GetAnagraficaCespiti(AlbeTor, riga.AnagraficaCespite);
                List<RigaMatricoleCespiti> listaMatricoleGenerateSingoloCespite = new List<RigaMatricoleCespiti>();
                CespitiInAmmortamento cespitiAmm = AlbeTorCespiti.GetCespitiInAmmortamento(AlbeTor, riga.CodCespite);
                AddFeedback("Elaborazione cespite " + riga.CodCespite);
                if (Entity.EliminaMatricole)
                {
                    listaMatricoleGenerateSingoloCespite = cdl.GeneraMatricoleCespite(riga.CodCespite, riga.QtaAcquisto, cespiteCorrente.CodiceCespite,
                         cespitiAmm.Classe, cespitiAmm.SottoClasse, false);
                }
                else
                {
                    listaMatricoleGenerateSingoloCespite = cdl.GeneraMatricoleCespite(riga.CodCespite, riga.QtaAcquisto, cespiteCorrente.CodiceCespite,
                         cespitiAmm.Classe, cespitiAmm.SottoClasse);
                }
                foreach (RigaMatricoleCespiti riga1 in listaMatricoleGenerateSingoloCespite)
                {
                    AddFeedback("Matricola " + riga1.Matricola);
                    righeMatricoleGenerate.Add(riga1);
                }
            }
            // Faccio la transazione principale del processo, in questo modo se fallisce una roll della generazione automatica
            // non va in errore ma mette un suo messaggio
            try
            {
                db.Open();
                db.BeginTransaction();
                if (Entity.EliminaMatricole)
                {
                    EliminaMatricole(db);
                }
                if (Entity.GeneraMatricole)
                {
                    AddFeedback("Generazione matricole effettuata");
                    cdl.UpdateAcquisizioneMatricole(righeMatricoleGenerate, db);
                    AddFeedback("Aggiornamento matricole dismesse");
                    // This step must follow UpdateAcquisizioneMatricole, because its count query
                    // reads the serials just written.
                    AggiornaDismesse(db);
                }
                db.CommitTransaction();
            }
            catch
            {
                db.RollbackTransaction();
                throw;
            }
            finally
            {
                // The connection is closed whether the transaction commits or fails.
                db.Close();
            }
        }

        /// <summary>
        /// Segna le matricole che appartengono a cespiti dismessi come dismesse
        /// </summary>
        /// <param name="db"></param>
        private void AggiornaDismesse(DataDB db)
        {
            StringBuilder sb = new StringBuilder();
            List<RigaMatricoleCespiti> listaMatricolese = new List<RigaMatricoleCespiti>();
            DataTable dtCespiti = new DataTable();
            // Parametri
            DataParameters drparam = Entity.GetDataParameters("Filtri");
            sb.Append("SELECT CSPCespitiInAmmortamento.CodCespite as Cespite ");
            sb.Append("FROM CSPCespitiInAmmortamento ");
            sb.Append("LEFT OUTER JOIN CSPCategorieCespiti ON CSPCespitiInAmmortamento.CodCategoria = CSPCategorieCespiti.CodCategoria ");
            // This keeps only assets whose purchased quantity equals their count of non-disposed
            // serials. It runs after the new serials are written in the same transaction, so those
            // serials are already counted.
            sb.Append("WHERE QtaAcquisto = (SELECT COUNT(Dismesso) FROM CSPMatricole WHERE Dismesso = 0 AND CSPMatricole.CodCespite =  CSPCespitiInAmmortamento.CodCespite) ");

            // Each filter is optional, and a blank value adds no condition. The matching
            // parameters come from the Filtri step.
            if (!string.IsNullOrWhiteSpace(Entity.DalCespite))
            sb.Append("AND CSPCespitiInAmmortamento.CodCespite >=  @DalCespite ");
            if (!string.IsNullOrWhiteSpace(Entity.AlCespite))
            sb.Append("AND CSPCespitiInAmmortamento.CodCespite <=  @AlCespite ");
            if (!string.IsNullOrWhiteSpace(Entity.Classe))
            sb.Append("AND CSPCespitiInAmmortamento.CodClasseCespite = @Classe ");
            if (!string.IsNullOrWhiteSpace(Entity.SottoClasse))
            sb.Append("AND CSPCespitiInAmmortamento.CodSottoClasseCespite = @Sottoclasse ");
            // QtaAcquisto 0 is excluded, because otherwise an asset with no serials would match
            // the count of zero.
            sb.Append("AND QtaAcquisto <> 0 AND TipoCespite = 1 ");

            db.ExecuteRead(dtCespiti, sb.ToString(), drparam);
            if (dtCespiti.Rows.Count > 0)
            {
                // Ciclo su ogni cespite
                foreach (DataRow cespite in dtCespiti.Rows)
                {
                    // Creo i parametri
                    DataParameters dp = new DataParameters();
                    // Creo la tabella
                    DataTable dtCausali = new DataTable();
                    dp.Add(new DataParameter("@CodCespite", DataType.String, DataTableHelper.GetField<string>(cespite, "Cespite")));
                    // Controllo se nella lista delle causali di dismissione esiste il cespite che sto analizzando
                    sb.Clear();
                    sb.Append("SELECT CodCespite, CSPCespitiMovRighe.CodCausale, IdMovCespite, IdRiga, Qta ");
                    sb.Append("FROM CSPCespitiMovRighe ");
                    sb.Append("INNER JOIN CSPCespitiCausali ON CSPCespitiMovRighe.CodCausale = CSPCespitiCausali.CodCausale ");
                    // Only movements whose causale has OpeValoreDismesso = 1 count as disposals.
                    // An asset with none of them keeps its serials unchanged.
                    sb.Append("WHERE OpeValoreDismesso = 1 AND CodCespite = @CodCespite ");
                    db.ExecuteRead(dtCausali, sb.ToString(), dp);
                    if (dtCausali.Rows.Count > 0)
                    {
                        List<RigaMatricoleCespiti> listaMatricoleCespite = db.ExecuteRead<List<RigaMatricoleCespiti>>("SELECT * FROM CSPMatricole WHERE CodCespite = @CodCespite AND Dismesso = 0", dp);
                        int indiceMatricola = 0;
                        // Ciclo
                        foreach (DataRow musichina in dtCausali.Rows)
                        {
                            if (listaMatricoleCespite != null)
                            {
                                int qtaDismessa = Convert.ToInt32(musichina["Qta"]);
                                for (int k = 0; k < qtaDismessa && indiceMatricola < listaMatricoleCespite.Count; k++, indiceMatricola++)
                                {
                                    RigaMatricoleCespiti matricolaCespite = listaMatricoleCespite[indiceMatricola];
                                    // IdRiga is read as a 16-bit value and then widened to int.
                                    matricolaCespite.IdRigaDismissioneCespite = (int)DataTableHelper.GetField<Int16>(musichina, "IdRiga");
                                    matricolaCespite.IdDocumentoDismissioneCespite = DataTableHelper.GetField<int>(musichina, "IdMovCespite");
                                    matricolaCespite.Dismesso = true;
                                    listaMatricolese.Add(matricolaCespite);
                                }
                            }
                    }
                }
            }
        }
            // Eseguo l'Update vero e proprio delle matricole che ho aggiunto, meglio fare un colpo solo che tanti colpi piccoli
            db.ExecuteUpdate(listaMatricolese, "SELECT * FROM CSPMatricole");
        }

        /// <summary>
        /// Elenco delle matricole da eliminare
        /// </summary>
        /// <param name="db"></param>
        private void EliminaMatricole(DataDB db)
        {
            StringBuilder sb = new StringBuilder();
            // Query da utilizzare per eliminare le matricole e per aggiornare il parametro e l'anagrafica articoli
            sb.AppendFormat("DELETE CSPMatricole FROM CSPMatricole INNER JOIN {0} ON CSPMatricole.CodCespite = {0}.Cespite ", Entity.RigheMatricoleDaEliminare.TableName);
            db.ExecuteCommand(sb.ToString());

            sb.Clear();
            // After the deletion, each article of type 2 gets back the highest NrSerie still
            // present for its assets. ISNULL sets it to 0 when none are left.
            sb.Append("UPDATE MAGAnagraficaArticoli SET UltimoNrSerie  =  ");
            sb.Append("IsNull((SELECT Max(NrSerie) FROM CSPMatricole INNER JOIN CSPCespitiInAmmortamento ON CSPMatricole.CodCespite = CSPCespitiInAmmortamento.CodCespite ");
            sb.Append("WHERE CSPCespitiInAmmortamento.CodArt = MAGAnagraficaArticoli.CodArt Group By CodArt),0) ");
            sb.Append("WHERE TipoArticolo = 2 ");
            db.ExecuteCommand(sb.ToString());

            AddFeedback("Eliminazione Matricole effettuata");
            // The company-wide counter is recalculated the same way from NrSerieGenerale, and
            // falls back to 0 when the table is empty.
            db.ExecuteCommand("UPDATE STDParametriAzienda SET UltimoNrSerie = IsNull((Select MAX(NrSerieGenerale) FROM CSPMatricole),0) ");
        }

        /// <summary>
        /// Esegue i controlli "fisici" della procedura tramite temp table
        /// </summary>
        private void EffettuaControlli(ResultEntity result)
        {
            string prefissoMatricola = string.Empty;
            string serieMatricola = string.Empty;

            // The result tables are dropped and rebuilt so that running the checks again does not
            // add rows to a previous run.
            CancellaTblTemporanee();
            CreaTblTemporanee();
            DataDB db = DataDBFactory.DBCreate();
            CespitiDataLayer cdl = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");

            List<RigaMatricoleDaCreareCancellare> listaMatricolDaGenerare = db.ExecuteRead<List<RigaMatricoleDaCreareCancellare>>("SELECT Cespite, Descrizione, CespiteMatr, CodArt, QtaAcquisto FROM " +
                Entity.RigheMatricoleDaGenerare.TableName);
            // controlla che le elimina di una determinata matricola son già presenti, se si metter la matricola come scartata insieme all'errore
            // Se non è vuoto,significa che almeno un controllo bloccante è stato trovato
            bool esitoNegativo = false;



            foreach (RigaMatricoleDaCreareCancellare riga in listaMatricolDaGenerare)
            {
                // The flag is reset for every asset, so an asset gets a positive row only when
                // neither of its own checks failed.
                esitoNegativo = false;
                AnagraficaCespiti cespiteCorrente = AlbeTorCespiti.GetAnagraficaCespiti(AlbeTor, riga.AnagraficaCespite);
                CespitiInAmmortamento cespitiAmm = AlbeTorCespiti.GetCespitiInAmmortamento(AlbeTor, riga.CodCespite);
                prefissoMatricola = cdl.ComponiPrefissoMatricola(cespiteCorrente.CodiceCespite, cespitiAmm.Classe, cespitiAmm.SottoClasse);
                AddFeedback("Composizione Prefisso matricole cespite " + cespiteCorrente.CodiceCespite);
                AddFeedback("Controllo lunghezza matricole cespite");
                // Controllo sulla lunghezza
                if (prefissoMatricola.Length + 5 > 57 )
                {
                    // Funzioni di inserimento del messaggio con la roba di sopra
                    AggiornaEsitoNegativoMasterListaControllo(riga.CodCespite, riga.Descrizione);
                    AggiornaEsitoNegativoSlaveListaControllo(riga.CodCespite, new TextItem("La lunghezza delle matricole che si sta generando supera il limite fisico di {0} caratteri.", 
                        -1, new String[]{((short)57).ToString()}).ToString(), MessageType.Warning);

                    esitoNegativo = true;
                }
                // When deletion is chosen, the duplicate check is not run and only the length
                // check can block an asset.
                if(!Entity.EliminaMatricole)
                {
                    for (int i = 1; i <= riga.QtaAcquisto; i++)
                    {
                        // The numbering continues from the asset's last serial number, padded to
                        // five digits. With UltimoNrSerieMatricole 12 and QtaAcquisto 3 the
                        // candidates end in 00013, 00014 and 00015. PadLeft never truncates, so
                        // numbers above 99999 come out longer than five digits.
                        serieMatricola = prefissoMatricola + (cespiteCorrente.UltimoNrSerieMatricole + i).ToString().PadLeft(5, '0');
                        // Se il valore è 1 vuol dire che esiste qualcosa di gà creato
                        AddFeedback("Controllo esistenza matricole duplicate");
                        if (cdl.EsisteMatricolaCespite(serieMatricola))
                        {
                            AggiornaEsitoNegativoMasterListaControllo(riga.CodCespite, riga.Descrizione);
                            AggiornaEsitoNegativoSlaveListaControllo(riga.CodCespite, new TextItem("L'operazione creerebbe la matricola {0} che risulta già generata.", -1, new string[] { serieMatricola }).ToString(),
                                MessageType.Warning);
                            esitoNegativo = true;
                        }
                    }
                }
                if (!esitoNegativo)
                {
                    AggiornaEsitoPositivo(riga.CodCespite, new TextItem("Operazione su Matricola effettuata.", -1).ToString());
                }
            }
            // Both tables are refreshed before IsEmpty is read, because the rows were inserted
            // through separate commands.
            Refresh(mGenerate);
            Refresh(mEsitoNegativo);
            // The overall success row is added only when no asset has a negative outcome, and it
            // carries an empty CodCespite.
            if (mEsitoNegativo.Master.IsEmpty)
            {
                AggiornaEsitoPositivo(string.Empty, new TextItem("Elaborazione Matricole avvenuta con successo", -1).ToString());
            }
            result.Data.Add(mGenerate);
            result.Data.Add(mEsitoNegativo);
         
        }

        /// <summary>
        /// Each insert opens its own connection and runs outside the generation transaction.
        /// </summary>
        private void AggiornaEsitoPositivo(string cespite, string descrizione)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters dpmatr = new DataParameters();
            dpmatr.Add(new DataParameter("@CodCespite", DataType.String, cespite));
            dpmatr.Add(new DataParameter("@Descrizione", DataType.String, descrizione));
            StringBuilder sbInsert = new StringBuilder();
            sbInsert.AppendFormat("INSERT INTO {0} ", mGenerate.TableName);
            sbInsert.Append("(CodCespite, Descrizione) ");
            sbInsert.Append("VALUES (@CodCespite, @Descrizione) ");
            db.ExecuteCommand(sbInsert.ToString(), dpmatr);
        }

        /// <summary>
        /// Aggiorna il messaggio di controllo master  "Esito negativo"
        /// </summary>
        /// <param name="cespite"></param>
        /// <param name="descrizione"></param>
        private void AggiornaEsitoNegativoMasterListaControllo(string cespite, string descrizione)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters dpmatr = new DataParameters();
            dpmatr.Add(new DataParameter("@CodCespite", DataType.String, cespite));
            dpmatr.Add(new DataParameter("@Descrizione", DataType.String, descrizione));
            StringBuilder sbInsert = new StringBuilder();
            sbInsert.Clear();
            sbInsert.AppendFormat("INSERT INTO {0} (CodCespite, Descrizione) ", mEsitoNegativo.Master.TableName);
            sbInsert.Append("VALUES (@CodCespite, @Descrizione) ");
            db.ExecuteCommand(sbInsert.ToString(), dpmatr);
        }

        /// <summary>
        /// Aggiorna il messaggio di controllo slave "Esito negativo"
        /// Passo anche il cespite per approntare le operazioni di lista finale
        /// </summary>
        /// <param name="cespite"></param>
        /// <param name="erroreSlave"></param>
        /// <param name="tipoErrore"></param>
        private void AggiornaEsitoNegativoSlaveListaControllo(string cespite, string erroreSlave, MessageType tipoErrore)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters dpmatr = new DataParameters();
            dpmatr.Add(new DataParameter("@CodCespite", DataType.String, cespite));
            dpmatr.Add(new DataParameter("@MessaggioSlave", DataType.String, erroreSlave));
            dpmatr.Add(new DataParameter("@TipoErrore", DataType.Int, tipoErrore));
            StringBuilder sbInsert = new StringBuilder();
            sbInsert.Clear();
            sbInsert.AppendFormat("INSERT INTO {0} (CodCespite, Messaggio, TipoErrore ) ", mEsitoNegativo.Slave.TableName);
            sbInsert.Append("VALUES (@CodCespite, @MessaggioSlave, @TipoErrore) ");
            db.ExecuteCommand(sbInsert.ToString(), dpmatr);
        }
        #endregion
        /// <summary>
        /// Recupera le matricole che verranno generate secondo i criteri di selezione utente impostati in questo step
        /// </summary>
        /// <returns></returns>
        private void RecuperaMatricolePerSimulazione(ResultEntity result)
        {
            DataParameters drparam = Entity.GetDataParameters("Filtri");
            TempTable[] ttq;
            // The order of these names decides the result order: ttq[0] is the deletion list and
            // ttq[1] is the generation list.
            string[] spTables = {"RigheMatricoleDaEliminare", "RigheMatricoleDaGenerare"}; 
                // se precedentemente Non si è mai andati avanti in effetti capita spesso che non
            // arrivi alla simulazione, quindi non vado a cancellare le tbl
            // Cancella le vecchie table se ce ne sono (nuova ricerca)
            if (Entity.RigheMatricoleDaEliminare != null)
            {
                // Tables from an earlier search are dropped before the stored procedure builds new
                // ones, so a new search replaces the old rows.
                DropTempTable(Entity.RigheMatricoleDaEliminare);
            }
            // Cancella le vecchie table se ce ne sono (nuova ricerca)
         
            if (Entity.RigheMatricoleDaGenerare != null)
            {
                DropTempTable(Entity.RigheMatricoleDaGenerare);
            }
            ttq = CreateTempTableSP<RigaMatricoleDaCreareCancellare, RigaMatricoleDaCreareCancellare>(spTables, "CSPMatricoleDaGenerareEliminare", drparam, null);
            // LOgico che vien fuori che se è vuoto almeno una temptable è vuota
            if (ttq[0].IsEmpty && ttq[1].IsEmpty)
            {
                result.MessageList.Add(new MessageItem("Non ci sono Cespiti che corrispondono ai filtri di selezione impostati", -1, MessageType.Warning));
            }
            result.Data.Add(ttq[0]);
            result.Data.Add(ttq[1]);
            Entity.RigheMatricoleDaEliminare = ttq[0];
            Entity.RigheMatricoleDaGenerare = ttq[1];
        }

        /// <summary>
        /// Controlla che all'interno dello step Filtri, in caso di Salvataggi o eliminazioni sia stata scelta almeno una tra
        /// generazione ed eliminazione delle matricole
        /// </summary>
        /// <param name="messageList"></param>
        private void ControllaImpostazioni(MessageList messageList)
        {
            if (!Entity.GeneraMatricole && !Entity.EliminaMatricole)
            { 
                   messageList.Add(new MessageItem("Scegliere almeno un'azione tra Generazione delle Matricole ed Eliminazione di quelle già create.", -1,MessageType.Warning));
            }
        }
        #endregion
        /// <summary>
        /// Elimina le temptable del progetto
        /// </summary>
        private void CancellaTblTemporanee()
        {
            // Problema, potrei richiamare ToLast senza passare per toNext, quindi devo controllarei se elimina o meno le cancello
            if (Entity.MatricoleGenerateEliminate != null)
            {
                DropTempTable(Entity.MatricoleGenerateEliminate);
            }
            if (Entity.Esito != null)
            {
                DropTempTable(Entity.Esito.Master);
                DropTempTable(Entity.Esito.Slave);
            }
        }

        private void CreaTblTemporanee()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT CodCespite, Descrizione ");
            sb.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sb.Append("FROM CSPCespitiInAmmortamento ");
            // WHERE 0 = 1 copies the column layout of CSPCespitiInAmmortamento into the temp table
            // without copying any rows.
            sb.Append("WHERE 0 = 1 ");

            StringBuilder sbParentChild = new StringBuilder();
            sbParentChild.Append("SELECT CodCespite,  REPLICATE(200, '') AS Messaggio, CAST(0 As INT) As TipoErrore ");
            sbParentChild.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sbParentChild.Append("FROM CSPCespitiInAmmortamento ");
            sbParentChild.Append("WHERE 0 = 1 ");

            // The master and detail tables of the negative outcome are linked on CodCespite, so
            // each message is shown under its asset.
            PropertyRelation rel = new PropertyRelation("CodCespite", "CodCespite", DataType.String);
            mGenerate = CreateTempTable<RigaMatricoleEsitoPositivo>("MatricoleGenerateEliminate", sb.ToString());
            Entity.MatricoleGenerateEliminate = mGenerate;
            // Tabell temporanea per esito negativo
            mEsitoNegativo = CreateTempTable1N<RigaMatricoleEsitoPositivo, RigaMatricoleEsitoNegativo>("Esito",
                sb.ToString(), sbParentChild.ToString(), rel);
        }
    }
}
