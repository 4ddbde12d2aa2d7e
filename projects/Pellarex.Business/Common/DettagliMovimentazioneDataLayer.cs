/*
 * Works out which lot, serial, coordinate, variant, attribute and CodCommessa combinations are
 * available for one document row and article, and prefills movement-detail rows from them. Every
 * public CalcolaDiponibileDettaglio overload funnels into the private eight-argument one. That
 * method copies the caller's detail rows into two temporary tables, has ArticoloMagazzinoDataLayer
 * fill _MAGindiciMagazzino, and runs one SQL query that merges stock, the row's own details and
 * other rows' details per combination. The preselection and Rimuovi helpers then filter and fill
 * the result in memory. It returns master rows plus deposit-to-deposit slave rows, linked from
 * NrDettaglioMovimentazione to NrDettaglioMovimentazioneLink.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using Pellarex.Magazzino;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Pellarex.Common
{
    /// <summary>
    /// Data layer built on DataLayerBase, whose CreateTempTable, CreateDataLayer, AlbeTor and
    /// TempTablePlaceHolder it uses without qualification. It declares no fields of its own, so
    /// each call works only from its arguments, ParametriDettagli and the database tables it
    /// creates or reads.
    /// </summary>
    public class DettagliMovimentazioneDataLayer : DataLayerBase
    {
        /// <summary>
        /// Protected, so only derived classes can call this constructor directly; itemName goes
        /// unchanged to the DataLayerBase constructor.
        /// </summary>
        protected DettagliMovimentazioneDataLayer(string itemName)
            :base(itemName)
        {
        }

        /// <summary>
        /// Metodo che permette di eseguire la query per recuperare i dettagli movimentazione.
        /// </summary>
        /// <param name="parametriDettagli"></param>
        /// <param name="dettagliMovimentazione">Lista righe dei dettagli movimentazione e loro eventuali figlie.</param>
        /// <param name="dettagliMovimentazioneAltreRighe">Lista righe dei dettagli movimentazione di tutte le righe di documento per ogni vettore di movimentazione 
        /// del documento per tutti i vettori movimentazione del documento se quello corrente non è presente.</param>
        /// <param name="dettagliDiTesta"></param>
        /// <returns></returns>
        public virtual ObservableList1N<RigaDettaglioMovimentazioneBase, RigaDettaglioMovimentazioneBase> CalcolaDiponibileDettaglio(ParametriDettagli parametriDettagli, ObservableList1N<RigaDettaglioMovimentazioneBase, RigaDettaglioMovimentazioneBase> dettagliMovimentazione, List<RigaDettaglioMovimentazioneBase> dettagliMovimentazioneAltreRighe, bool dettagliDiTesta)
        {
            // Splits the paired list into its Master rows and UnfilteredSlave rows. Optional
            // details are requested whenever automatic lot or automatic serial discharge is on.
            // The deposit argument is empty, so the private overload picks Deposito1 or Deposito2
            // from the causale, and depositoPresso is false.
            return CalcolaDiponibileDettaglio(parametriDettagli, dettagliMovimentazione.Master.ToList(), dettagliMovimentazione.UnfilteredSlave.ToList(), dettagliMovimentazioneAltreRighe, (parametriDettagli.LottiScaricoAutomatico || parametriDettagli.MatricoleScaricoAutomatico), dettagliDiTesta, string.Empty, false);
        }

        public List<RigaDettaglioMovimentazioneBase> PrecompilaDettagliAutomaticiScarico(ParametriDettagli parametriDettagli, List<RigaDettaglioMovimentazioneBase> dettagliMovimentazione, List<RigaDettaglioMovimentazioneBase> dettagliMovimentazioneAltreRighe, bool aggiungiDettagliFacoltativi, bool dettagliDiTesta)
        {
            // Passes no slave list, so the private overload does not rebuild deposit-to-deposit
            // slaves from existing ones. Only the master rows are returned; any slave rows created
            // for new details stay in the discarded paired list.
            return CalcolaDiponibileDettaglio(parametriDettagli, dettagliMovimentazione, null, dettagliMovimentazioneAltreRighe, aggiungiDettagliFacoltativi, dettagliDiTesta).Master.ToList();
        }

        /// <summary>
        /// Metodo che permette di eseguire la query per recuperare i dettagli movimentazione.
        /// </summary>
        /// <param name="parametriDettagli"></param>
        /// <param name="dettagliMovimentazioneMaster">Lista righe dei dettagli movimentazione.</param>
        /// <param name="dettagliMovimentazioneSlave">Lista righe figlie dei dettagli movimentazione.</param>
        /// <param name="dettagliMovimentazioneAltreRighe"></param>
        /// <param name="aggiungiDettagliFacoltativi"></param>
        /// <param name="depositoScarico"></param>
        /// <returns></returns>
        public virtual ObservableList1N<RigaDettaglioMovimentazioneBase, RigaDettaglioMovimentazioneBase> CalcolaDiponibileDettaglio(ParametriDettagli parametriDettagli, List<RigaDettaglioMovimentazioneBase> dettagliMovimentazioneMaster, List<RigaDettaglioMovimentazioneBase> dettagliMovimentazioneSlave, List<RigaDettaglioMovimentazioneBase> dettagliMovimentazioneAltreRighe, bool aggiungiDettagliFacoltativi, string depositoScarico)
        {
            // Explicit-deposit variant: dettagliDiTesta goes to GetTableNameDettaglioRighe as
            // false and depositoPresso is false. A non-empty depositoScarico replaces the
            // causale-based deposit choice and forces @NrDettaglio to 1.
            return CalcolaDiponibileDettaglio(parametriDettagli, dettagliMovimentazioneMaster, dettagliMovimentazioneSlave, dettagliMovimentazioneAltreRighe, aggiungiDettagliFacoltativi, false, depositoScarico, false);
        }

        /// <summary>
        /// Metodo che permette di eseguire la query per recuperare i dettagli movimentazione.
        /// </summary>
        /// <param name="parametriDettagli"></param>
        /// <param name="dettagliMovimentazioneMaster">Lista righe dei dettagli movimentazione.</param>
        /// <param name="dettagliMovimentazioneSlave">Lista righe figlie dei dettagli movimentazione.</param>
        /// <param name="dettagliMovimentazioneAltreRighe">Lista righe dei dettagli movimentazione di tutte le righe di documento per ogni vettore di movimentazione 
        /// del documento per tutti i vettori movimentazione del documento se quello corrente non è presente.</param>
        /// <param name="aggiungiDettagliFacoltativi"></param>
        /// <param name="dettagliDiTesta"></param>
        /// <returns></returns>
        public virtual ObservableList1N<RigaDettaglioMovimentazioneBase, RigaDettaglioMovimentazioneBase> CalcolaDiponibileDettaglio(ParametriDettagli parametriDettagli, List<RigaDettaglioMovimentazioneBase> dettagliMovimentazioneMaster, List<RigaDettaglioMovimentazioneBase> dettagliMovimentazioneSlave, List<RigaDettaglioMovimentazioneBase> dettagliMovimentazioneAltreRighe, bool aggiungiDettagliFacoltativi, bool dettagliDiTesta)
        {
            // Same as the explicit-deposit overload, except that the caller's dettagliDiTesta is
            // kept and an empty deposit is passed, so Deposito1 or Deposito2 is chosen from the
            // causale. depositoPresso stays false.
            return CalcolaDiponibileDettaglio(parametriDettagli, dettagliMovimentazioneMaster, dettagliMovimentazioneSlave, dettagliMovimentazioneAltreRighe, aggiungiDettagliFacoltativi, dettagliDiTesta, string.Empty, false);
        }

        public virtual ObservableList1N<RigaDettaglioMovimentazioneBase, RigaDettaglioMovimentazioneBase> CalcolaDiponibileDettaglio(ParametriDettagli parametriDettagli, List<RigaDettaglioMovimentazioneBase> dettagliMovimentazioneMaster, List<RigaDettaglioMovimentazioneBase> dettagliMovimentazioneSlave, List<RigaDettaglioMovimentazioneBase> dettagliMovimentazioneAltreRighe, bool aggiungiDettagliFacoltativi, string depositoScarico, bool depositoPresso)
        {
            // Variant that also forwards depositoPresso. The private overload hands it to
            // ScaricoAutomatico, and when it is true the import path does not set aside available
            // combinations to spread over fictitious rows.
            return CalcolaDiponibileDettaglio(parametriDettagli, dettagliMovimentazioneMaster, dettagliMovimentazioneSlave, dettagliMovimentazioneAltreRighe, aggiungiDettagliFacoltativi, false, depositoScarico, depositoPresso);
        }

        /// <summary>
        /// Fills nuovaRigaDettagliMovimentazione as a new master detail in the Added state and
        /// appends it to disponibilitaDettagliMaster. For a deposit-to-deposit causale it also
        /// clones the row into a slave with the opposite NrDettaglio, linked back through
        /// NrDettaglioMovimentazioneLink, and adds that slave to disponibilitaDettagliSlave. The
        /// slave list is dereferenced only in that case. The object passed in is changed in place,
        /// and that same object is what the master list holds.
        /// </summary>
        private void SetDettaglioMovimentazione(ParametriDettagli parametriDettagli, decimal qtaDettaglio, decimal qtaDettaglioBase, List<RigaDettaglioMovimentazioneBase> disponibilitaDettagliMaster, List<RigaDettaglioMovimentazioneBase> disponibilitaDettagliSlave, int nrDettaglioMovimentazione, RigaDettaglioMovimentazioneBase nuovaRigaDettagliMovimentazione)
        {
            nuovaRigaDettagliMovimentazione.State = EntityState.Added;
            nuovaRigaDettagliMovimentazione.IdDocumento = parametriDettagli.IdDocumento;
            nuovaRigaDettagliMovimentazione.IdRiga = parametriDettagli.IdRiga;
            // NrDettaglio tells the two sides of a deposit-to-deposit move apart. With a Negativo
            // flag on the causale the master is side 1 and the slave side 2; with any other flag
            // it is the reverse. Without such a move the master is 1. The private
            // CalcolaDiponibileDettaglio uses the same rule to choose @NrDettaglio and the deposit
            // whose stock is read.
            if (parametriDettagli.Causale1_MovimentoDaDepositoADeposito)
            {
                if (parametriDettagli.Causale1_FlagQtaDisponibile == Segno.Negativo)
                    nuovaRigaDettagliMovimentazione.NrDettaglio = 1;
                else
                    nuovaRigaDettagliMovimentazione.NrDettaglio = 2;
            }
            else
                nuovaRigaDettagliMovimentazione.NrDettaglio = 1;
            nuovaRigaDettagliMovimentazione.NrDettaglioMovimentazione = nrDettaglioMovimentazione;
            nuovaRigaDettagliMovimentazione.QtaDettaglio = qtaDettaglio;
            nuovaRigaDettagliMovimentazione.QtaDettaglioBase = qtaDettaglioBase;
            // FattoreConversione is copied from the parameters unchanged even when it is 0,
            // whereas the query parameter built in CalcolaDiponibileDettaglio maps 0 to 1.
            nuovaRigaDettagliMovimentazione.FattoreConversione = parametriDettagli.FattoreConversione;
            // The master row always gets FlagQtaDisponibile Negativo; the slave built below gets
            // Positivo.
            nuovaRigaDettagliMovimentazione.FlagQtaDisponibile = Segno.Negativo;
            // For passive-cycle documents IdAnagrafica is stored as IdFornitoreLottoMatricola. For
            // other document families the row keeps whatever value it already had in that field.
            if (parametriDettagli.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
                nuovaRigaDettagliMovimentazione.IdFornitoreLottoMatricola = parametriDettagli.IdAnagrafica;
            disponibilitaDettagliMaster.Add(nuovaRigaDettagliMovimentazione);

            if (parametriDettagli.Causale1_MovimentoDaDepositoADeposito)
            {
                // The clone keeps the quantities, factor and ids set above; only the side,
                // filtered-row number, link and sign change. A link equal to the master's number
                // is what the PropertyRelation built at the end of CalcolaDiponibileDettaglio uses
                // to pair them. For example, master number 3 gets a slave with
                // NrDettaglioMovimentazioneLink 3.
                nuovaRigaDettagliMovimentazione = nuovaRigaDettagliMovimentazione.Clone() as RigaDettaglioMovimentazioneBase;
                if (parametriDettagli.Causale1_FlagQtaDisponibile == Segno.Negativo)
                    nuovaRigaDettagliMovimentazione.NrDettaglio = 2;
                else
                    nuovaRigaDettagliMovimentazione.NrDettaglio = 1;
                nuovaRigaDettagliMovimentazione.NrDettaglioMovimentazione = nrDettaglioMovimentazione;
                nuovaRigaDettagliMovimentazione.NrRigaDettaglioFiltrato = 1;
                nuovaRigaDettagliMovimentazione.NrDettaglioMovimentazioneLink = nrDettaglioMovimentazione;
                nuovaRigaDettagliMovimentazione.FlagQtaDisponibile = Segno.Positivo;
                disponibilitaDettagliSlave.Add(nuovaRigaDettagliMovimentazione);
            }
        }

        /// <summary>
        /// Passes null as the slave list and adds only to disponibilitaDettagli; the preselection
        /// helpers use this form when they add rows they have already filled.
        /// </summary>
        private void SetDettaglioMovimentazione(ParametriDettagli parametriDettagli, decimal qtaDettaglio, decimal qtaDettaglioBase, List<RigaDettaglioMovimentazioneBase> disponibilitaDettagli, int nrDettaglioMovimentazione, RigaDettaglioMovimentazioneBase nuovaRigaDettagliMovimentazione)
        {
            SetDettaglioMovimentazione(parametriDettagli, qtaDettaglio, qtaDettaglioBase, disponibilitaDettagli, null, nrDettaglioMovimentazione, nuovaRigaDettagliMovimentazione);
        }

        /// <summary>
        /// Creates a fresh RigaDettaglioMovimentazioneBase with no combination fields set here and
        /// records it with the given quantities. The preselection code uses it for quantity that no
        /// available combination covers.
        /// </summary>
        private void SetDettaglioMovimentazione(ParametriDettagli parametriDettagli, decimal qtaDettaglio, decimal qtaDettaglioBase, List<RigaDettaglioMovimentazioneBase> disponibilitaDettagli, int nrDettaglioMovimentazione)
        {
            RigaDettaglioMovimentazioneBase nuovaRiga = new RigaDettaglioMovimentazioneBase();
            SetDettaglioMovimentazione(parametriDettagli, qtaDettaglio, qtaDettaglioBase, disponibilitaDettagli, null, nrDettaglioMovimentazione, nuovaRiga);
        }

        /// <summary>
        /// Metodo che permette di eseguire la query per recuperare i dettagli movimentazione.
        /// </summary>
        /// <param name="parametriDettagli"></param>
        /// <param name="dettagliMovimentazioneMaster">Lista righe dei dettagli movimentazione.</param>
        /// <param name="dettagliMovimentazioneSlave">Lista righe figlie dei dettagli movimentazione.</param>
        /// <param name="dettagliMovimentazioneAltreRighe"></param>
        /// <param name="aggiungiDettagliFacoltativi"></param>
        /// <param name="dettagliDiTesta"></param>
        /// <param name="depositoDisponibile"></param>
        /// <param name="depositoPresso"></param>
        /// <returns></returns>
        private ObservableList1N<RigaDettaglioMovimentazioneBase, RigaDettaglioMovimentazioneBase> CalcolaDiponibileDettaglio(ParametriDettagli parametriDettagli, List<RigaDettaglioMovimentazioneBase> dettagliMovimentazioneMaster, List<RigaDettaglioMovimentazioneBase> dettagliMovimentazioneSlave, List<RigaDettaglioMovimentazioneBase> dettagliMovimentazioneAltreRighe, bool aggiungiDettagliFacoltativi, bool dettagliDiTesta, string depositoDisponibile, bool depositoPresso)
        {
            DataDB dbRead = DataDBFactory.DBCreate();
            DataParameters dps = new DataParameters();
            StringBuilder sql = new StringBuilder();

            // The table holding the caller's existing details depends on dettagliDiTesta. It is
            // the column template for both temp tables. For the three tables tested here,
            // gestisciQtaNonFatturata is set and is passed to every query builder below, so each
            // one adds its non-invoiced quantity columns.
            string dettagliPrecedentiTable = parametriDettagli.GetTableNameDettaglioRighe(dettagliDiTesta);
            bool gestisciQtaNonFatturata = false;
            if (dettagliPrecedentiTable == "ATTDocDettaglioMovimentazione" || dettagliPrecedentiTable == "PASDocDettaglioMovimentazione" || dettagliPrecedentiTable == "MAGMovDettaglioMovimentazione")
                gestisciQtaNonFatturata = true;

            //Parametri tabelle
            //Creazione tabella TempDettagliPrecedenti per Articoli Gestiti a Lotti/Matricole
            sql.Clear();
            // SELECT INTO with WHERE 1=0 selects no rows, so it creates an empty table shaped like
            // these columns: the source table's key and quantity columns, plus CASTed columns for
            // description, registry, dates, reference, quality and flags whose types are fixed
            // here. CreateTempTable receives this text with TempTablePlaceHolder in place of a
            // table name and returns the table it created.
            sql.Append("SELECT IdDoc, IdRiga, NrDettaglio, NrDettaglioMov, QtaDettaglio, QtaDettaglioBase, FattoreConversione, IdMatricola, IdLotto, IdCoordinataX, IdCoordinataY, IdCoordinataZ, IdCoordinataW, ");
            sql.Append("IdVariante1, IdVariante2, IdVariante3, IdVariante4, IdVariante5, Attributo, CodCommessa, CodSottoCommessa, ");
            sql.Append("CAST('' As varchar(50)) As DescrizioneDettaglio, CAST(0 As Int) As IdAnagrafica, CAST(NULL As DATETIME) As DataProduzione, CAST(NULL As DATETIME) As DataCarico, CAST(NULL As DATETIME) As DataScadenza, CAST('' As varchar(100)) As Riferimento, CAST(0 As smallint) As StatoQualita, ");
            sql.Append("CAST(0 As INT) As DettaglioSostituzione, RigaSostituita, CAST(0 As BIT) As DettaglioFittizioDaImportazione, CAST(0 As BIT) As Importato, CAST(0 As BIT) As Precompilato, ");
            sql.Append("NrDettaglioMovLink, NrRigaDettaglioFiltrato ");
            if(gestisciQtaNonFatturata)
            {
                sql.Append(", QtaNonFatturata, QtaNonFatturataBase, QtaDisponibileNonFatturata = CAST(0 As DECIMAL(19,8))  , QtaDisponibileNonFatturataBase = CAST(0 As DECIMAL(19,8)) ");
            }
            // The FROM table is the detail table chosen above, so the copied columns take that
            // table's types.
            sql.AppendFormat(" INTO {0} FROM {1} WHERE 1=0 ", TempTablePlaceHolder, dettagliPrecedentiTable);
            TempTable tempTableDettagliPrecedenti = CreateTempTable<RigaDettaglioMovimentazioneTempTable>("DettagliPrecedenti", sql.ToString());

            //Scrittura su tabella TTDettagliPrecedenti
            if (dettagliMovimentazioneMaster != null && dettagliMovimentazioneMaster.Count > 0)
            {
                // Each row is marked Added before ExecuteUpdate runs against the temp table's
                // SELECT, so it is written as a new row. This state change remains on the caller's
                // objects afterwards.
                foreach (RigaDettaglioMovimentazioneBase riga in dettagliMovimentazioneMaster)
                    riga.State = EntityState.Added;
                sql = new StringBuilder();
                sql.AppendFormat("SELECT * FROM {0} ", tempTableDettagliPrecedenti.TableName);
                dbRead.ExecuteUpdate(dettagliMovimentazioneMaster, sql.ToString());
            }

            //Creazione tabella TempDettagliPrecedenti per Articoli Gestiti a Lotti/Matricole (da altre righe)
            sql.Clear();
            sql.Append("SELECT IdDoc, IdRiga, NrDettaglio, NrDettaglioMov, QtaDettaglio, QtaDettaglioBase, FattoreConversione, IdMatricola, IdLotto, IdCoordinataX, IdCoordinataY, IdCoordinataZ, IdCoordinataW, ");
            sql.Append("IdVariante1, IdVariante2, IdVariante3, IdVariante4, IdVariante5, Attributo, CodCommessa, CodSottoCommessa, ");
            sql.Append("CAST('' As varchar(50)) As DescrizioneDettaglio, CAST(0 As Int) As IdAnagrafica, CAST(NULL As DATETIME) As DataProduzione, CAST(NULL As DATETIME) As DataCarico, CAST(NULL As DATETIME) As DataScadenza, CAST('' As varchar(100)) As Riferimento, CAST(0 As smallint) As StatoQualita, ");
            sql.Append("CAST(0 As INT) As DettaglioSostituzione, RigaSostituita, CAST(0 As BIT) As DettaglioFittizioDaImportazione, CAST(0 As BIT) As Importato, CAST(0 As BIT) As Precompilato, ");
            sql.Append("NrDettaglioMovLink, NrRigaDettaglioFiltrato, ");
            if (gestisciQtaNonFatturata)
            {
                sql.Append("QtaNonFatturata, QtaNonFatturataBase , QtaDisponibileNonFatturata = CAST(0 As DECIMAL(19,8)), QtaDisponibileNonFatturataBase = CAST(0 As DECIMAL(19,8)), ");
            }
            // This second table also gets a FlagQtaDisponibile column, which
            // ComponiQueryDettagliPrecedentiAltreRighe multiplies into every quantity it sums.
            sql.AppendFormat("CAST(0 AS INT) AS FlagQtaDisponibile INTO {0} FROM {1} WHERE 1=0 ", TempTablePlaceHolder, dettagliPrecedentiTable);
            TempTable tempTableDettagliPrecedentiAR = CreateTempTable<RigaDettaglioMovimentazioneTempTable>("DettagliPrecedentiAltreRighe", sql.ToString());

            //Scrittura su tabella TTDettagliPrecedentiAR
            if (dettagliMovimentazioneAltreRighe != null && dettagliMovimentazioneAltreRighe.Count > 0)
            {
                foreach (RigaDettaglioMovimentazioneBase riga in dettagliMovimentazioneAltreRighe)
                    riga.State = EntityState.Added;
                sql = new StringBuilder();
                sql.AppendFormat("SELECT * FROM {0} ", tempTableDettagliPrecedentiAR.TableName);
                dbRead.ExecuteUpdate(dettagliMovimentazioneAltreRighe, sql.ToString());
            }

            // An explicit depositoDisponibile wins. Otherwise a deposit-to-deposit causale with a
            // Negativo flag reads stock on Deposito1 and with any other flag on Deposito2, while
            // every other causale reads Deposito1. Example: a transfer whose causale flag is
            // Positivo computes availability on Deposito2.
            string depositoDisponibileCorretto;
            if(string.IsNullOrEmpty(depositoDisponibile))
            {
                if (parametriDettagli.Causale1_MovimentoDaDepositoADeposito)
                {
                    if (parametriDettagli.Causale1_FlagQtaDisponibile == Segno.Negativo)
                        depositoDisponibileCorretto = parametriDettagli.Deposito1;
                    else
                        depositoDisponibileCorretto = parametriDettagli.Deposito2;
                }
                else
                    depositoDisponibileCorretto = parametriDettagli.Deposito1;
            }
            else
            {
                depositoDisponibileCorretto = depositoDisponibile;
            }

            //Calcolo della giacenza del magazzino aggiornato ai documenti da evadere
            DateTime dataCalcolo = DeterminaDataCalcolo(parametriDettagli.DataDocumento, parametriDettagli.DataRegistrazione);

            if ((parametriDettagli.FromMorphing && parametriDettagli.TipoDocumento == TipologiaDocumento.Produzione)
                ||
                (parametriDettagli.FromMorphingTerzistaProduzione && parametriDettagli.TipoDocumento == TipologiaDocumento.BollaLoRientroMerceTerzista))
                dataCalcolo = parametriDettagli.DataCalcoloDisponibile;

            // The condition equals !FromSalvataggioDocumento || ScaricaDettagliAutomatici. When a
            // document is saved without automatic details, _MAGindiciMagazzino is not rebuilt
            // here, and the queries below read whatever it already holds for this user and
            // document type.
            if (!parametriDettagli.FromSalvataggioDocumento || (parametriDettagli.FromSalvataggioDocumento && parametriDettagli.ScaricaDettagliAutomatici))
                CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer").GetIndiciMagazzinoDettagliTemporaneo(parametriDettagli.Articolo, depositoDisponibileCorretto, dataCalcolo, parametriDettagli.TipoDocumento, parametriDettagli.IdDocumento, parametriDettagli.DataPresuntaConsegna, parametriDettagli.VisualizzaPresuntoDisponibile, parametriDettagli.VisualizzaVendibile, true, true); //Crea _MAGindiciMagazzino

            sql = new StringBuilder();
            // Sets Precompilato on each current detail whose full combination also appears in
            // _MAGindiciMagazzino. The combination is lot, serial, four coordinates, five
            // variants, Attributo, CodCommessa and CodSottoCommessa, with null text compared as
            // empty. This must run after the index table is filled and before the union reads the
            // temp table, because ComponiQueryDettagliPrecedenti carries the flag into the result.
            sql.AppendFormat(@"UPDATE TTDP
                               SET Precompilato = CAST(1 As BIT)
                               FROM {0} TTDP
                               INNER JOIN _MAGindiciMagazzino DA 
	                                ON TTDP.IdLotto = DA.IdLotto AND
	                                   TTDP.IdMatricola = DA.IdMatricola AND
	                                   TTDP.IdLotto = DA.IdLotto AND
	                                   TTDP.IdCoordinataX = DA.IdCoordinataX AND
	                                   TTDP.IdCoordinataY = DA.IdCoordinataY AND
	                                   TTDP.IdCoordinataZ = DA.IdCoordinataZ AND
	                                   TTDP.IdCoordinataW = DA.IdCoordinataW AND
	                                   TTDP.IdVariante1 = DA.IdVariante1 AND
	                                   TTDP.IdVariante2 = DA.IdVariante2 AND
	                                   TTDP.IdVariante3 = DA.IdVariante3 AND
	                                   TTDP.IdVariante4 = DA.IdVariante4 AND
	                                   TTDP.IdVariante5 = DA.IdVariante5 AND 
                                       ISNULL(TTDP.Attributo,'') = ISNULL(DA.Attributo,'') AND
                                       ISNULL(TTDP.CodCommessa,'') = ISNULL(DA.CodCommessa,'') AND
                                       ISNULL(TTDP.CodSottoCommessa,'') = ISNULL(DA.CodSottoCommessa,'')", tempTableDettagliPrecedenti.TableName);
            dbRead.ExecuteCommand(sql.ToString());

            //Calcolo dei dettagli di movimentazione (lotti/matricole) disponibili per l'articolo
            dps = new DataParameters();
            // @Utente and @TipoDocumento select this user's rows in _MAGindiciMagazzino.
            // @IdDocumento, @IdRiga and @NrDettaglio are stamped on every output row by
            // ComponiSelectUnion and are then used to join back to the current details.
            dps.Add(new DataParameter("@TipoDocumento", DataType.Int, (int)parametriDettagli.TipoDocumento));
            dps.Add(new DataParameter("@Utente", DataType.String, UserContext.Current.User));
            dps.Add(new DataParameter("@IdDocumento", DataType.Int, parametriDettagli.IdDocumento));
            dps.Add(new DataParameter("@IdRiga", DataType.Int, parametriDettagli.IdRiga));
            dps.Add(new DataParameter("@CodArt", DataType.String, parametriDettagli.Articolo));
            // @NrDettaglio follows the same side rule as the deposit choice above, so the returned
            // rows sit on the side whose deposit was read. An explicit deposit gives side 1.
            if (string.IsNullOrEmpty(depositoDisponibile))
            {
                if (parametriDettagli.Causale1_MovimentoDaDepositoADeposito)
                {
                    if (parametriDettagli.Causale1_FlagQtaDisponibile == Segno.Negativo)                    
                        dps.Add(new DataParameter("@NrDettaglio", DataType.Int, 1)); // riconosce se devo ridurre disponibilità su Deposito1 o Deposito2 riga di storno.                    
                    else
                        dps.Add(new DataParameter("@NrDettaglio", DataType.Int, 2));                    
                }
                else
                    dps.Add(new DataParameter("@NrDettaglio", DataType.Int, 1));
            }
            else
                dps.Add(new DataParameter("@NrDettaglio", DataType.Int, 1));

            // Stock quantities in the union are divided by @FattoreConversione to turn base
            // quantities into row quantities, so a zero factor is sent as 1 to keep the SQL from
            // dividing by zero. Example: 24 base units with factor 12 give QtaGiacenza 2 and
            // QtaGiacenzaBase 24.
            dps.Add(new DataParameter("@FattoreConversione", DataType.Decimal, parametriDettagli.FattoreConversione == decimal.Zero ? decimal.One : parametriDettagli.FattoreConversione)); //If factor = 0 -> 1
            dps.Add(new DataParameter("@FlagQtaDisponibile", DataType.Int, (int)parametriDettagli.Causale1_FlagQtaDisponibile));
            sql = new StringBuilder();
            // The outer SELECT DISTINCT reads the grouped result Disp. For descriptive fields it
            // takes the matching current detail's values (TTDP) when one exists, judged by a
            // non-zero TTDP.IdRiga, so values already on the row's details are kept. Combinations
            // without a current detail take the lot or serial registry values.
            sql.Append("SELECT DISTINCT Disp.IdDoc, Disp.IdRiga, Disp.NrDettaglio, Disp.NrDettaglioMov, Disp.Articolo, Disp.IdLotto, Disp.Lotto, Disp.IdMatricola, Disp.Matricola, Disp.CodMatricolaEsterna, Disp.Anno, ");
            sql.Append("Disp.QtaGiacenza, Disp.QtaGiacenzaBase, Disp.QtaPresuntoDisponibile, Disp.QtaPresuntoDisponibileBase, Disp.QtaVendibile, Disp.QtaVendibileBase, Disp.QtaDettaglio, Disp.QtaDettaglioBase, Disp.FattoreConversione, Disp.FlagQtaDisponibile,  ");
            sql.Append("Disp.IdCoordinataX, Disp.CoordinataX, Disp.IdCoordinataY, Disp.CoordinataY, Disp.IdCoordinataZ, Disp.CoordinataZ, Disp.IdCoordinataW, Disp.CoordinataW, ");
            sql.Append("Disp.IdVariante1, Disp.Variante1, Disp.IdVariante2, Disp.Variante2, Disp.IdVariante3, Disp.Variante3, Disp.IdVariante4, Disp.Variante4, Disp.IdVariante5, Disp.Variante5, Disp.Attributo, Disp.CodCommessa, Disp.CodSottoCommessa, ");
            sql.Append("Disp.CriterioScarico, Disp.NrDettaglioMovOriginale, [Rank] = CAST(Disp.[Rank] AS INT), ");
            sql.Append("Disp.DettaglioSostituzione, Disp.RigaSostituita, Disp.DettaglioFittizioDaImportazione, Disp.Importato, Disp.Precompilato, ");
            sql.Append("DescrizioneDettaglio = CASE WHEN ISNULL(TTDP.IdRiga, 0) <> 0 THEN TTDP.DescrizioneDettaglio ELSE Disp.DescrizioneDettaglio END, ");
            sql.Append("IdAnagrafica = CASE WHEN ISNULL(TTDP.IdRiga, 0) <> 0 THEN TTDP.IdAnagrafica ELSE Disp.IdAnagrafica END, ");
            sql.Append("DataProduzione = CASE WHEN ISNULL(TTDP.IdRiga, 0) <> 0 THEN TTDP.DataProduzione ELSE Disp.DataProduzione END, ");
            sql.Append("DataCarico = CASE WHEN ISNULL(TTDP.IdRiga, 0) <> 0 THEN TTDP.DataCarico ELSE Disp.DataCarico END, ");
            sql.Append("DataScadenza = CASE WHEN ISNULL(TTDP.IdRiga, 0) <> 0 THEN TTDP.DataScadenza ELSE Disp.DataScadenza END, ");
            sql.Append("Riferimento = CASE WHEN ISNULL(TTDP.IdRiga, 0) <> 0 THEN TTDP.Riferimento ELSE Disp.Riferimento END, ");
            sql.Append("StatoQualita = CASE WHEN ISNULL(TTDP.IdRiga, 0) <> 0 THEN TTDP.StatoQualita ELSE Disp.StatoQualita END, ");
            // These unnamed CASE columns replace empty codes with a run of Z. They repeat the
            // ORDER BY expressions because SQL Server requires ORDER BY items to appear in the
            // select list of a SELECT DISTINCT. Under usual collations they place empty codes
            // after filled ones.
            sql.Append("CASE WHEN IsNull(Disp.Articolo,'') = '' THEN 'ZZZZZZZZZZZZZZZZZZZZZ' ELSE Disp.Articolo END, ");
            sql.Append("CASE WHEN IsNull(Disp.Lotto, '') = '' THEN 'ZZZZZZZZZZZZZZZZZZZZZ' ELSE Disp.Lotto END, ");
            sql.Append("CASE WHEN IsNull(Disp.Matricola, '') = '' THEN 'ZZZZZZZZZZZZZZZZZZZZZ' ELSE Disp.Matricola END, ");
            sql.Append("CASE WHEN IsNull(Disp.CodMatricolaEsterna, '') = '' THEN 'ZZZZZZZZZZZZZZZZZZZZZ' ELSE Disp.CodMatricolaEsterna END, ");
            sql.Append("CASE WHEN IsNull(Disp.Variante1, '') = '' THEN 'ZZZZZZZZZZZZZZZZZZZZZ' ELSE Disp.Variante1 END, ");
            sql.Append("CASE WHEN IsNull(Disp.Variante2, '') = '' THEN 'ZZZZZZZZZZZZZZZZZZZZZ' ELSE Disp.Variante2 END, ");
            sql.Append("CASE WHEN IsNull(Disp.Variante3, '') = '' THEN 'ZZZZZZZZZZZZZZZZZZZZZ' ELSE Disp.Variante3 END, ");
            sql.Append("CASE WHEN IsNull(Disp.Variante4, '') = '' THEN 'ZZZZZZZZZZZZZZZZZZZZZ' ELSE Disp.Variante4 END, ");
            sql.Append("CASE WHEN IsNull(Disp.Variante5, '') = '' THEN 'ZZZZZZZZZZZZZZZZZZZZZ' ELSE Disp.Variante5 END, ");
            sql.Append("CASE WHEN IsNull(Disp.CoordinataX, '') = '' THEN 'ZZZZZZZZZZZZZZZZZZZZZ' ELSE Disp.CoordinataX END, ");
            sql.Append("CASE WHEN IsNull(Disp.CoordinataY, '') = '' THEN 'ZZZZZZZZZZZZZZZZZZZZZ' ELSE Disp.CoordinataY END, ");
            sql.Append("CASE WHEN IsNull(Disp.CoordinataZ, '') = '' THEN 'ZZZZZZZZZZZZZZZZZZZZZ' ELSE Disp.CoordinataZ END, ");
            sql.Append("CASE WHEN IsNull(Disp.CoordinataW, '') = '' THEN 'ZZZZZZZZZZZZZZZZZZZZZ' ELSE Disp.CoordinataW END, ");
            sql.Append("CASE WHEN IsNull(Disp.Attributo, '') = '' THEN 'ZZZZZZZZZZZZZZZZZZZZZ' ELSE Disp.Attributo END, ");
            sql.Append("CASE WHEN IsNull(Disp.CodCommessa, '') = '' THEN 'ZZZZZZZZZZZZZZZZZZZZZ' ELSE Disp.CodCommessa END, ");
            sql.Append("CASE WHEN IsNull(Disp.CodSottoCommessa, '') = '' THEN 'ZZZZZZZZZZZZZZZZZZZZZ' ELSE Disp.CodSottoCommessa END ");
            if (gestisciQtaNonFatturata)
            {
                sql.Append(", Disp.QtaNonFatturata, Disp.QtaNonFatturataBase, ");
                sql.Append("Disp.QtaDisponibileNonFatturata, Disp.QtaDisponibileNonFatturataBase ");
            }
            // The query nests three levels: the innermost UNION ALL of stock, current details and
            // other rows' details (TU); the grouping per combination built by ComponiSelectUnion
            // (Disp); and this outer projection with its join to the current details.
            sql.Append(" FROM( ");

            // ComponiSelectUnion appends the aggregate column list. The three branches that follow
            // must supply every TU column that list, the joins and the GROUP BY refer to.
            ComponiSelectUnion(sql, gestisciQtaNonFatturata);

            sql.Append("FROM( ");

            ComponiQueryDisponibile(sql, gestisciQtaNonFatturata);

            sql.Append("UNION ALL ");

            // FattoreConversioneVariabile makes both detail branches rescale quantities from the
            // factor stored on each detail to the current one.
            ComponiQueryDettagliPrecedenti(sql, tempTableDettagliPrecedenti, gestisciQtaNonFatturata, parametriDettagli.FattoreConversioneVariabile);

            sql.Append("UNION ALL ");

            ComponiQueryDettagliPrecedentiAltreRighe(sql, tempTableDettagliPrecedentiAR, gestisciQtaNonFatturata, parametriDettagli.FattoreConversioneVariabile);

            sql.Append(") TU ");
            // The INNER JOIN to MAGAnagraficaArticoli drops union rows whose CodArt is not in the
            // article registry. The other joins are outer, so combinations without a lot, serial,
            // coordinate or variant record still appear, with empty descriptions.
            sql.Append("INNER JOIN MAGAnagraficaArticoli AA ON TU.CodArt = AA.CodArt ");
            sql.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON TU.IdLotto = AL.IdLotto ");
            sql.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON TU.IdMatricola = AM.IdMatricola ");
            sql.Append("LEFT OUTER JOIN MAGCoordinate CX ON TU.IdCoordinataX = CX.IdCoordinata ");
            sql.Append("LEFT OUTER JOIN MAGCoordinate CY ON TU.IdCoordinataY = CY.IdCoordinata ");
            sql.Append("LEFT OUTER JOIN MAGCoordinate CZ ON TU.IdCoordinataZ = CZ.IdCoordinata ");
            sql.Append("LEFT OUTER JOIN MAGCoordinate CW ON TU.IdCoordinataW = CW.IdCoordinata ");
            sql.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON TU.IdVariante1 = V1.IdVariante ");
            sql.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON TU.IdVariante2 = V2.IdVariante ");
            sql.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON TU.IdVariante3 = V3.IdVariante ");
            sql.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON TU.IdVariante4 = V4.IdVariante ");
            sql.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON TU.IdVariante5 = V5.IdVariante ");
            // The discharge criterion comes from the lot class when present, otherwise from the
            // serial class, otherwise 0.
            sql.Append("LEFT OUTER JOIN MAGParametriLotti PL ON AA.CodClasseNumerazioneLotti = PL.CodClasse ");
            sql.Append("LEFT OUTER JOIN MAGParametriMatricole PM ON AA.CodClasseNumerazioneMatricole = PM.CodClasse ");
            // The grouping key is the full combination, plus the descriptive columns that
            // ComponiSelectUnion outputs without aggregation, [Rank], DettaglioSostituzione and
            // RigaSostituita. [Rank] keeps several current details of the same combination in
            // separate groups; see ComponiQueryDettagliPrecedenti.
            sql.Append("GROUP  BY TU.CodArt, TU.IdLotto, TU.IdMatricola, TU.IdCoordinataX, TU.IdCoordinataY, TU.IdCoordinataZ, TU.IdCoordinataW, ");
            sql.Append("TU.IdVariante1, TU.IdVariante2, TU.IdVariante3, TU.IdVariante4, TU.IdVariante5, ");
            sql.Append("ISNULL(TU.Attributo,''), ISNULL(TU.CodCommessa,''), ISNULL(TU.CodSottoCommessa,''), ");
            sql.Append("Isnull(AL.CodLotto, ''), Isnull(AM.CodMatricola, ''), Isnull(AM.CodMatricolaEsterna, ''),  ISNULL(AL.Anno, ISNULL(AM.Anno, 0)), Isnull(AL.Descrizione, AM.Descrizione), Isnull(AL.IdAnagrafica, AM.IdAnagrafica), ");
            sql.Append("Isnull(AL.DataProduzione, AM.DataProduzione), Isnull(AL.DataCarico, AM.DataCarico), Isnull(AL.DataScadenza, AM.DataScadenza), Isnull(AL.Riferimento, AM.Riferimento), Isnull(AL.StatoQualita, AM.StatoQualita), ");
            sql.Append("Isnull(CX.Descrizione, ''), Isnull(CY.Descrizione, ''), Isnull(CZ.Descrizione, ''), Isnull(CW.Descrizione, ''), ");
            sql.Append("Isnull(V1.Descrizione, ''), Isnull(V2.Descrizione, ''), Isnull(V3.Descrizione, ''), Isnull(V4.Descrizione, ''), Isnull(V5.Descrizione, ''), ");
            sql.Append("Isnull(PL.CriterioScarico, Isnull(PM.CriterioScarico, 0)), TU.[Rank], Tu.DettaglioSostituzione, Tu.RigaSostituita ");
            // HAVING keeps only @CodArt, then filters on aggregated quantities. A combination
            // stays if QtaGiacenza, QtaPresuntoDisponibile or QtaVendibile plus other rows' base
            // quantity is positive, or if it carries a detail quantity, or if it came from an
            // existing detail. Example: QtaGiacenza 0 with QtaDettaglioBaseAR 5 gives 5 > 0, so
            // the combination is kept.
            sql.Append("HAVING TU.CodArt = @CodArt ");
            // Coming from riordino sotto scorta, the quantity filter applies only when both
            // VisualizzaDettagliArticolo and DettagliDisponibili are set. Otherwise every
            // combination of the article is returned, exhausted ones included.
            if (parametriDettagli.FromRiordinoSottoScorta)
            {
                if (parametriDettagli.VisualizzaDettagliArticolo && parametriDettagli.DettagliDisponibili)
                {
                    sql.Append("AND (SUM(ISNULL(TU.QtaGiacenza, CAST(0 AS DECIMAL(19,8)))) + SUM(ISNULL(TU.QtaDettaglioBaseAR, CAST(0 AS DECIMAL(19,8)))) > 0 ");
                    sql.Append("OR SUM(ISNULL(TU.QtaPresuntoDisponibile, CAST(0 AS DECIMAL(19,8)))) + SUM(ISNULL(TU.QtaDettaglioBaseAR, CAST(0 AS DECIMAL(19,8)))) > 0 ");
                    sql.Append("OR SUM(ISNULL(TU.QtaVendibile, CAST(0 AS DECIMAL(19,8)))) + SUM(ISNULL(TU.QtaDettaglioBaseAR, CAST(0 AS DECIMAL(19,8)))) > 0 ");
                    sql.Append("OR SUM(ISNULL(TU.QtaDettaglioBase, CAST(0 AS DECIMAL(19,8)))) <> 0 ");
                    sql.Append("OR SUM(ISNULL(TU.QtaDettaglio, CAST(0 AS DECIMAL(19,8)))) <> 0 OR SUM(TU.NrDettaglioMovOriginale) <> 0) ");
                }
            }
            else
            {
                sql.Append("AND (SUM(ISNULL(TU.QtaGiacenza, CAST(0 AS DECIMAL(19,8)))) + SUM(ISNULL(TU.QtaDettaglioBaseAR, CAST(0 AS DECIMAL(19,8)))) > 0 ");
                sql.Append("OR SUM(ISNULL(TU.QtaPresuntoDisponibile, CAST(0 AS DECIMAL(19,8)))) + SUM(ISNULL(TU.QtaDettaglioBaseAR, CAST(0 AS DECIMAL(19,8)))) > 0 ");
                sql.Append("OR SUM(ISNULL(TU.QtaVendibile, CAST(0 AS DECIMAL(19,8)))) + SUM(ISNULL(TU.QtaDettaglioBaseAR, CAST(0 AS DECIMAL(19,8)))) > 0 ");
                sql.Append("OR SUM(ISNULL(TU.QtaDettaglioBase, CAST(0 AS DECIMAL(19,8)))) <> 0 ");
                sql.Append("OR SUM(ISNULL(TU.QtaDettaglio, CAST(0 AS DECIMAL(19,8)))) <> 0 OR SUM(TU.NrDettaglioMovOriginale) <> 0) ");
            }            

            sql.Append(") Disp ");
            // Left join back to the current details on document, row, side and full combination.
            // Unmatched rows get a null TTDP.IdRiga, which the CASE columns treat as having no
            // current detail.
            sql.AppendFormat("LEFT JOIN {0} TTDP ", tempTableDettagliPrecedenti.TableName);
            sql.Append("ON Disp.IdDoc = TTDP.IdDoc AND Disp.IdRiga = TTDP.IdRiga AND Disp.NrDettaglio = TTDP.NrDettaglio AND ");
            sql.Append("Disp.IdLotto = TTDP.IdLotto AND Disp.IdMatricola = TTDP.IdMatricola AND ");
            sql.Append("Disp.IdCoordinataX = TTDP.IdCoordinataX AND Disp.IdCoordinataY = TTDP.IdCoordinataY AND Disp.IdCoordinataW = TTDP.IdCoordinataW AND Disp.IdCoordinataZ = TTDP.IdCoordinataZ AND ");
            sql.Append("Disp.IdVariante1 = TTDP.IdVariante1 AND Disp.IdVariante2 = TTDP.IdVariante2 AND Disp.IdVariante3 = TTDP.IdVariante3 AND Disp.IdVariante4 = TTDP.IdVariante4 AND Disp.IdVariante5 = TTDP.IdVariante5 AND ");
            sql.Append("ISNULL(Disp.Attributo,'') = ISNULL(TTDP.Attributo,'') AND ISNULL(Disp.CodCommessa,'') = ISNULL(TTDP.CodCommessa,'') AND ISNULL(Disp.CodSottoCommessa,'') = ISNULL(TTDP.CodSottoCommessa,'') ");
            // Rows with IdLotto or IdMatricola equal to -1 are excluded. A null id is read as 0
            // here and passes.
            sql.Append("WHERE ISNULL(Disp.IdLotto, 0) <> -1 and ISNULL(Disp.IdMatricola, 0) <> -1 ");
            // Ordering is by document and row, then by the codes with empty ones placed last, then
            // by every selected column. GetListaPreselezioneDettagli keeps this order for any
            // criterion other than FIFO and EXPIRY, and it breaks ties for those two, because
            // OrderBy is stable.
            sql.Append("ORDER BY Disp.IdDoc, Disp.IdRiga, ");
            sql.Append("CASE WHEN IsNull(Disp.Articolo, '') = '' THEN 'ZZZZZZZZZZZZZZZZZZZZZ' ELSE Disp.Articolo END, ");
            sql.Append("CASE WHEN IsNull(Disp.Lotto, '') = '' THEN 'ZZZZZZZZZZZZZZZZZZZZZ' ELSE Disp.Lotto END, ");
            sql.Append("CASE WHEN IsNull(Disp.Matricola, '') = '' THEN 'ZZZZZZZZZZZZZZZZZZZZZ' ELSE Disp.Matricola END, ");
            sql.Append("CASE WHEN IsNull(Disp.CodMatricolaEsterna, '') = '' THEN 'ZZZZZZZZZZZZZZZZZZZZZ' ELSE Disp.CodMatricolaEsterna END, ");
            sql.Append("CASE WHEN IsNull(Disp.Variante1, '') = '' THEN 'ZZZZZZZZZZZZZZZZZZZZZ' ELSE Disp.Variante1 END, ");
            sql.Append("CASE WHEN IsNull(Disp.Variante2, '') = '' THEN 'ZZZZZZZZZZZZZZZZZZZZZ' ELSE Disp.Variante2 END, ");
            sql.Append("CASE WHEN IsNull(Disp.Variante3, '') = '' THEN 'ZZZZZZZZZZZZZZZZZZZZZ' ELSE Disp.Variante3 END, ");
            sql.Append("CASE WHEN IsNull(Disp.Variante4, '') = '' THEN 'ZZZZZZZZZZZZZZZZZZZZZ' ELSE Disp.Variante4 END, ");
            sql.Append("CASE WHEN IsNull(Disp.Variante5, '') = '' THEN 'ZZZZZZZZZZZZZZZZZZZZZ' ELSE Disp.Variante5 END, ");
            sql.Append("CASE WHEN IsNull(Disp.CoordinataX, '') = '' THEN 'ZZZZZZZZZZZZZZZZZZZZZ' ELSE Disp.CoordinataX END, ");
            sql.Append("CASE WHEN IsNull(Disp.CoordinataY, '') = '' THEN 'ZZZZZZZZZZZZZZZZZZZZZ' ELSE Disp.CoordinataY END, ");
            sql.Append("CASE WHEN IsNull(Disp.CoordinataZ, '') = '' THEN 'ZZZZZZZZZZZZZZZZZZZZZ' ELSE Disp.CoordinataZ END, ");
            sql.Append("CASE WHEN IsNull(Disp.CoordinataW, '') = '' THEN 'ZZZZZZZZZZZZZZZZZZZZZ' ELSE Disp.CoordinataW END, ");
            sql.Append("CASE WHEN IsNull(Disp.Attributo, '') = '' THEN 'ZZZZZZZZZZZZZZZZZZZZZ' ELSE Disp.Attributo END, ");
            sql.Append("CASE WHEN IsNull(Disp.CodCommessa, '') = '' THEN 'ZZZZZZZZZZZZZZZZZZZZZ' ELSE Disp.CodCommessa END, ");
            sql.Append("CASE WHEN IsNull(Disp.CodSottoCommessa, '') = '' THEN 'ZZZZZZZZZZZZZZZZZZZZZ' ELSE Disp.CodSottoCommessa END, ");
            sql.Append("Disp.NrDettaglio, Disp.NrDettaglioMov, Disp.Articolo, Disp.IdLotto, Disp.Lotto, Disp.IdMatricola, Disp.Matricola, Disp.CodMatricolaEsterna, Disp.Anno, ");
            sql.Append("Disp.QtaGiacenza, Disp.QtaGiacenzaBase, Disp.QtaPresuntoDisponibile, Disp.QtaPresuntoDisponibileBase, Disp.QtaVendibile, Disp.QtaVendibileBase, Disp.QtaDettaglio, Disp.QtaDettaglioBase, Disp.FattoreConversione, Disp.FlagQtaDisponibile,  ");
            sql.Append("Disp.IdCoordinataX, Disp.CoordinataX, Disp.IdCoordinataY, Disp.CoordinataY, Disp.IdCoordinataZ, Disp.CoordinataZ, Disp.IdCoordinataW, Disp.CoordinataW, ");
            sql.Append("Disp.IdVariante1, Disp.Variante1, Disp.IdVariante2, Disp.Variante2, Disp.IdVariante3, Disp.Variante3, Disp.IdVariante4, Disp.Variante4, Disp.IdVariante5, Disp.Variante5, Disp.Attributo, Disp.CodCommessa, Disp.CodSottoCommessa, ");
            sql.Append("Disp.CriterioScarico, Disp.NrDettaglioMovOriginale, CAST(Disp.[Rank] AS INT), ");
            sql.Append("Disp.DettaglioSostituzione, Disp.RigaSostituita, Disp.DettaglioFittizioDaImportazione, Disp.Importato, Disp.Precompilato, ");
            sql.Append("CASE WHEN ISNULL(TTDP.IdRiga, 0) <> 0 THEN TTDP.DescrizioneDettaglio ELSE Disp.DescrizioneDettaglio END, ");
            sql.Append("CASE WHEN ISNULL(TTDP.IdRiga, 0) <> 0 THEN TTDP.IdAnagrafica ELSE Disp.IdAnagrafica END, ");
            sql.Append("CASE WHEN ISNULL(TTDP.IdRiga, 0) <> 0 THEN TTDP.DataProduzione ELSE Disp.DataProduzione END, ");
            sql.Append("CASE WHEN ISNULL(TTDP.IdRiga, 0) <> 0 THEN TTDP.DataCarico ELSE Disp.DataCarico END, ");
            sql.Append("CASE WHEN ISNULL(TTDP.IdRiga, 0) <> 0 THEN TTDP.DataScadenza ELSE Disp.DataScadenza END, ");
            sql.Append("CASE WHEN ISNULL(TTDP.IdRiga, 0) <> 0 THEN TTDP.Riferimento ELSE Disp.Riferimento END, ");
            sql.Append("CASE WHEN ISNULL(TTDP.IdRiga, 0) <> 0 THEN TTDP.StatoQualita ELSE Disp.StatoQualita END ");

            List<RigaDettaglioMovimentazioneBase> rowsDettagliMovimentazione = dbRead.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(sql.ToString(), dps);
            // The slave list starts empty. It receives only slaves created for new placeholder
            // details or cloned from the caller's slaves at the end.
            List<RigaDettaglioMovimentazioneBase> rowsDettagliMovimentazioneSlave = new List<RigaDettaglioMovimentazioneBase>();

            // Imposto i valori di giacenza e disponibile sulla stessa combinazione di lotto/matricola degli altri dettagli duplicati per settarli anche su di essi per eventuali filtri 
            // dei dettagli
            AggiornaDisponibileDettagliDuplicati(parametriDettagli, rowsDettagliMovimentazioneMaster: rowsDettagliMovimentazione);

            // Outside import, when only plain availability is shown, rows with IsDettaglioFittizio
            // and Precompilato set but no QtaDettaglio are dropped.
            if (!parametriDettagli.FromImportazione && parametriDettagli.VisualizzaDisponibile && !parametriDettagli.VisualizzaPresuntoDisponibile && !parametriDettagli.VisualizzaVendibile)
            {
                rowsDettagliMovimentazione.RemoveAll(a => a.IsDettaglioFittizio && a.Precompilato && a.QtaDettaglio == 0);
            }
            // Computed before the branch because RimuoviMatricoleNonRichieste also needs it. It
            // queries the current-details temp table, so it must run while that table exists.
            bool scaricoAutomatico = ScaricoAutomatico(tempTableDettagliPrecedenti.TableName, parametriDettagli, depositoPresso: depositoPresso);
            // When ScaricaDettagliAutomatici is false, the else branch may instead replace the
            // list with placeholder details.
            if (parametriDettagli.ScaricaDettagliAutomatici) // Se deroga a scarico automatico documento, non aggiungo i dettagli fittizi
            {
                if (parametriDettagli.LottiScaricoAutomatico || parametriDettagli.MatricoleScaricoAutomatico)
                {
                    // Read once from the numbering-class parameters and used both for preselection
                    // and for the final ordering and renumbering.
                    CriterioScarico criterioScarico = GetCriterioScarico(parametriDettagli);

                    if (scaricoAutomatico)
                    {
                        List<RigaDettaglioMovimentazioneBase> listDettagliDisponibili = new List<RigaDettaglioMovimentazioneBase>();
                        // The import path, which is never taken from versamento produzione or with
                        // depositoPresso, keeps only the rows with IsDettaglioFittizio set and
                        // sets the available combinations aside to spread over them. Every other
                        // path filters the returned rows and preselects them directly.
                        bool loadSlaveTable = parametriDettagli.FromImportazione && !depositoPresso;
                        if (parametriDettagli.FromVersamentoProduzione)
                            loadSlaveTable = false;
                        if (loadSlaveTable)
                        {
                            foreach (RigaDettaglioMovimentazioneBase dettaglio in rowsDettagliMovimentazione)
                            {
                                // Availability is judged on the index chosen by
                                // TipoIndiceScaricoAutomatico, and both the row quantity and the
                                // base quantity must be positive. Only the Giacenza case also
                                // accepts rows with IsDettaglioFittizio set.
                                switch (parametriDettagli.TipoIndiceScaricoAutomatico)
                                {
                                    case TipoControlloDisponibilita.Giacenza:
                                        if (dettaglio.QtaGiacenza > 0 && dettaglio.QtaGiacenzaBase > 0)
                                            listDettagliDisponibili.Add(dettaglio);
                                        break;

                                    case TipoControlloDisponibilita.PresuntoDisponibile:
                                        if (dettaglio.QtaPresuntoDisponibile > 0 && dettaglio.QtaPresuntoDisponibileBase > 0 && !dettaglio.IsDettaglioFittizio)
                                            listDettagliDisponibili.Add(dettaglio);
                                        break;

                                    case TipoControlloDisponibilita.Vendibile:
                                        if (dettaglio.QtaVendibile > 0 && dettaglio.QtaVendibileBase > 0 && !dettaglio.IsDettaglioFittizio)
                                            listDettagliDisponibili.Add(dettaglio);
                                        break;
                                }
                            }

                            // After this the list holds only fictitious rows;
                            // listDettagliDisponibili keeps the others for the spreading step and
                            // for re-adding below.
                            rowsDettagliMovimentazione.RemoveAll(a => !a.IsDettaglioFittizio); //i precompilati vengoo utilizzati fittizi e quindi si può tenerli anche se la giacenza è 0
                        }

                        // criterioScarico Nessuno skips preselection. The rows keep their
                        // quantities, and only the re-adding and the renumbering by
                        // GetListaPreselezioneDettagli still happen.
                        if ((parametriDettagli.LottiScaricoAutomatico || parametriDettagli.MatricoleScaricoAutomatico) && criterioScarico != CriterioScarico.Nessuno)
                        {
                            // Se non ho dettagli disponibili vengono mantenuti i fittizi, se ho dettagli disponibili utilizzo quelli
                            if (loadSlaveTable)
                                PreselezioneScaricoDettagliFittizi(parametriDettagli, rowsDettagliMovimentazione, listDettagliDisponibili, criterioScarico);
                            else
                            {
                                // A row is dropped only when both its row and base values on the
                                // chosen index are zero or negative, so a positive value on either
                                // one keeps it. Example: QtaGiacenza 0 with QtaGiacenzaBase 3
                                // survives.
                                switch (parametriDettagli.TipoIndiceScaricoAutomatico)
                                {
                                    case TipoControlloDisponibilita.Giacenza:
                                        rowsDettagliMovimentazione.RemoveAll(a => (a.QtaGiacenza <= 0 && a.QtaGiacenzaBase <= 0));
                                        break;

                                    case TipoControlloDisponibilita.PresuntoDisponibile:
                                        rowsDettagliMovimentazione.RemoveAll(a => (a.QtaPresuntoDisponibile <= 0 && a.QtaPresuntoDisponibileBase <= 0));
                                        break;

                                    case TipoControlloDisponibilita.Vendibile:
                                        rowsDettagliMovimentazione.RemoveAll(a => (a.QtaVendibile <= 0 && a.QtaVendibileBase <= 0));
                                        break;
                                }

                                // PreselezioneScaricoDettagli then spreads
                                // parametriDettagli.Quantita over the remaining rows in criterion
                                // order.
                                PreselezioneScaricoDettagli(parametriDettagli, rowsDettagliMovimentazione, criterioScarico, aggiungiDettagliFacoltativi);
                            }
                        }

                        if (loadSlaveTable)
                        {
                            // Each available combination not already in the list on the full key
                            // is appended, so the returned list offers the available lots or
                            // serials next to the filled fictitious rows. Null Attributo, Commessa
                            // and SottoCommessa compare as empty.
                            foreach (RigaDettaglioMovimentazioneBase rigaDettaglioDisponibile in listDettagliDisponibili)
                            {
                                if (rowsDettagliMovimentazione.Where(a => a.IdLotto == rigaDettaglioDisponibile.IdLotto && a.IdMatricola == rigaDettaglioDisponibile.IdMatricola &&
                                a.IdCoordinataX == rigaDettaglioDisponibile.IdCoordinataX && a.IdCoordinataY == rigaDettaglioDisponibile.IdCoordinataY &&
                                a.IdCoordinataW == rigaDettaglioDisponibile.IdCoordinataW && a.IdCoordinataZ == rigaDettaglioDisponibile.IdCoordinataZ &&
                                a.IdVariante1 == rigaDettaglioDisponibile.IdVariante1 && a.IdVariante2 == rigaDettaglioDisponibile.IdVariante2 && a.IdVariante3 == rigaDettaglioDisponibile.IdVariante3 &&
                                a.IdVariante4 == rigaDettaglioDisponibile.IdVariante4 && a.IdVariante5 == rigaDettaglioDisponibile.IdVariante5 && (a.Attributo ?? "") == (rigaDettaglioDisponibile.Attributo ?? "")
                                && (a.Commessa ?? "") == (rigaDettaglioDisponibile.Commessa ?? "") && (a.SottoCommessa ?? "") == (rigaDettaglioDisponibile.SottoCommessa ?? "")).FirstOrDefault() == null)
                                {
                                    rowsDettagliMovimentazione.Add(rigaDettaglioDisponibile);
                                }
                            }
                        }

                        // Sorts the final list by the criterion and renumbers
                        // NrDettaglioMovimentazione from 1 in list order, replacing numbers
                        // assigned during preselection.
                        rowsDettagliMovimentazione = GetListaPreselezioneDettagli(rowsDettagliMovimentazione, criterioScarico);
                    }
                }
            }
            else
            {
                if (parametriDettagli.LottiScaricoAutomatico || parametriDettagli.MatricoleScaricoAutomatico)
                {
                    // Placeholders are considered in two cases: when details are optional and this
                    // is not an import, or during an import that saves a Produzione document
                    // linked to another Produzione document. CheckSoloFittizi then decides whether
                    // the rows can be replaced.
                    if (!parametriDettagli.DettagliMovimentazioneObbligatori && !parametriDettagli.FromImportazione ||
                        (parametriDettagli.FromImportazione && parametriDettagli.FromSalvataggioDocumento && parametriDettagli.TipoDocumento == TipologiaDocumento.Produzione && parametriDettagli.TipoDocumentoCollegato == TipologiaDocumento.Produzione))
                    {
                        // Non devo generare dettagli fittizi quando:
                        // - Ci sono dettagli per il movimento corrente (NrDettaglioMovimento != 0), ad esempio quando sto caricando un documento dopo un'importazione
                        // - Sono in importazione ma sto generando una riga riferimento e non creo movimenti nel documento corrente
                        if (CheckSoloFittizi(rowsDettagliMovimentazione))
                        {
                            // Clear discards every returned row, including fictitious ones, before
                            // rebuilding. A serial-managed article gets one row of quantity 1 per
                            // base unit, so QuantitaBase 3 yields rows 1, 2 and 3. Any other
                            // article gets a single row 1 with the whole Quantita and
                            // QuantitaBase. Passing the slave list lets SetDettaglioMovimentazione
                            // add deposit-to-deposit counterparts.
                            rowsDettagliMovimentazione.Clear();
                            if (parametriDettagli.GestitoMatricole)
                            {
                                for (int nrDettaglioMovimentazione = 1; nrDettaglioMovimentazione <= parametriDettagli.QuantitaBase; nrDettaglioMovimentazione++)
                                    SetDettaglioMovimentazione(parametriDettagli, 1, 1, rowsDettagliMovimentazione, rowsDettagliMovimentazioneSlave, nrDettaglioMovimentazione, new RigaDettaglioMovimentazioneBase());
                            }
                            else
                                SetDettaglioMovimentazione(parametriDettagli, parametriDettagli.Quantita, parametriDettagli.QuantitaBase, rowsDettagliMovimentazione, rowsDettagliMovimentazioneSlave, 1, new RigaDettaglioMovimentazioneBase());
                        }
                    }
                }
            }

            // Riordino sotto scorta keeps every row. Elsewhere the Rimuovi helpers trim rows
            // beyond the requested quantity; they act only during import or morphing and test this
            // themselves.
            if (!parametriDettagli.FromRiordinoSottoScorta)
            {
                RimuoviLottiNonRichiesti(rowsDettagliMovimentazione, parametriDettagli, depositoDisponibile);
                RimuoviMatricoleNonRichieste(rowsDettagliMovimentazione, null, parametriDettagli, scaricoAutomatico);
            }

            if (parametriDettagli.Causale1_MovimentoDaDepositoADeposito)
            {
                // Rebuilds slaves for details that existed before. Each returned row with a
                // non-zero NrDettaglioMovOriginale looks up the caller's slave linked to that
                // original number, and a clone is relinked to the row's current number. Example: a
                // detail stored as 4 and now numbered 2 gets a copy of the slave linked to 4,
                // relinked to 2. This is skipped when no slaves were passed, or when
                // FromMorphingTerzistaProduzione and ConsideraDepositoPresso are both set.
                if ((!parametriDettagli.FromMorphingTerzistaProduzione || !parametriDettagli.ConsideraDepositoPresso) && dettagliMovimentazioneSlave != null)
                {
                    RigaDettaglioMovimentazioneBase movimentoDaDepositoADeposito;
                    foreach (RigaDettaglioMovimentazioneBase riga in rowsDettagliMovimentazione.Where(a => a.NrDettaglioMovOriginale != 0))
                    {
                        movimentoDaDepositoADeposito = dettagliMovimentazioneSlave.Where(a => a.NrDettaglioMovimentazioneLink == riga.NrDettaglioMovOriginale).FirstOrDefault();
                        if (movimentoDaDepositoADeposito != null)
                        {
                            movimentoDaDepositoADeposito = movimentoDaDepositoADeposito.Clone() as RigaDettaglioMovimentazioneBase;
                            movimentoDaDepositoADeposito.NrDettaglioMovimentazioneLink = riga.NrDettaglioMovimentazione;
                            rowsDettagliMovimentazioneSlave.Add(movimentoDaDepositoADeposito);
                        }
                    }
                }
            }

            // The PropertyRelation pairs master NrDettaglioMovimentazione with slave
            // NrDettaglioMovimentazioneLink as integers, which is why every slave created above
            // copies its master's number into the link.
            return new ObservableList1N<RigaDettaglioMovimentazioneBase, RigaDettaglioMovimentazioneBase>(rowsDettagliMovimentazione, rowsDettagliMovimentazioneSlave,
                new PropertyRelation("NrDettaglioMovimentazione", "NrDettaglioMovimentazioneLink", DataType.Int));
        }

        /// <summary>
        /// Copies availability from _MAGindiciMagazzino onto returned rows, matching on the full
        /// combination. It reads every index row for the current user and document type; the query
        /// itself does not filter by article. Attributo, Commessa and SottoCommessa are compared
        /// with plain equality, unlike the ISNULL comparisons in the SQL, so here a null value and
        /// an empty one do not match.
        /// </summary>
        private void AggiornaDisponibileDettagliDuplicati(ParametriDettagli parametriDettagli, List<RigaDettaglioMovimentazioneBase> rowsDettagliMovimentazioneMaster)
        {
            string sql = "SELECT* FROM _MAGindiciMagazzino WHERE Utente = @Utente AND TipoDoc = @TipoDocumento";
            DataDB dbRead = DataDBFactory.DBCreate();
            DataParameters dps = new DataParameters();
            dps.Add(new DataParameter("@Utente", DataType.String, UserContext.Current.User));
            dps.Add(new DataParameter("@TipoDocumento", DataType.Int, (int)parametriDettagli.TipoDocumento));
            foreach (RigaDettaglioMovimentazioneBase dettaglio in dbRead.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(sql, dps))
            {
                // A row qualifies when, on any of the three indices, its base value is zero and
                // the index value is non-zero. All three pairs are then overwritten, not only the
                // empty one.
                foreach (RigaDettaglioMovimentazioneBase rigaFiltro in rowsDettagliMovimentazioneMaster.Where(a => (a.IdLotto == dettaglio.IdLotto && a.IdMatricola == dettaglio.IdMatricola && a.IdVariante1 == dettaglio.IdVariante1 &&
                            a.IdVariante2 == dettaglio.IdVariante2 && a.IdVariante3 == dettaglio.IdVariante3 && a.IdVariante4 == dettaglio.IdVariante4 && a.IdVariante5 == dettaglio.IdVariante5 &&
                            a.IdCoordinataX == dettaglio.IdCoordinataX && a.IdCoordinataZ == dettaglio.IdCoordinataZ && a.IdCoordinataY == dettaglio.IdCoordinataY && a.IdCoordinataW == dettaglio.IdCoordinataW &&
                            a.Attributo == dettaglio.Attributo && a.Commessa == dettaglio.Commessa && a.SottoCommessa == dettaglio.SottoCommessa && ((a.QtaGiacenzaBase == 0 && dettaglio.QtaGiacenza != 0) ||
                            (a.QtaPresuntoDisponibileBase == 0 && dettaglio.QtaPresuntoDisponibile != 0) ||
                            (a.QtaVendibileBase == 0 && dettaglio.QtaVendibile != 0))))
                    )
                {
                    // The index values are treated as base quantities. They go unchanged into the
                    // Base fields and, with a non-zero factor, are divided to give the row fields.
                    // Example: index QtaGiacenza 24 with FattoreConversione 12 gives QtaGiacenza 2
                    // and QtaGiacenzaBase 24. With factor 0 the row fields keep their previous
                    // values.
                    if (parametriDettagli.FattoreConversione != 0)
                    {
                        rigaFiltro.QtaGiacenza = dettaglio.QtaGiacenza / parametriDettagli.FattoreConversione;
                        rigaFiltro.QtaPresuntoDisponibile = dettaglio.QtaPresuntoDisponibile / parametriDettagli.FattoreConversione;
                        rigaFiltro.QtaVendibile = dettaglio.QtaVendibile / parametriDettagli.FattoreConversione;
                    }
                    rigaFiltro.QtaGiacenzaBase = dettaglio.QtaGiacenza;
                    rigaFiltro.QtaPresuntoDisponibileBase = dettaglio.QtaPresuntoDisponibile;
                    rigaFiltro.QtaVendibileBase = dettaglio.QtaVendibile;
                }
            }
        }

        /// <summary>
        /// Returns true when every row with a non-zero QtaDettaglio has IsDettaglioFittizio set.
        /// Rows with zero quantity are ignored, so an empty list, or one holding only zero-quantity
        /// rows, also counts as only fictitious.
        /// </summary>
        private bool CheckSoloFittizi(List<RigaDettaglioMovimentazioneBase> rowsDettagliMovimentazione)
        {
            bool soloFittizi = true;
            rowsDettagliMovimentazione.Where(a => a.QtaDettaglio != 0).ToList().ForEach(a => { if (!a.IsDettaglioFittizio) { soloFittizi = false; } });

            return soloFittizi;
        }

        /// <summary>
        /// Appends the aggregate SELECT list over the union TU, giving one output row per group.
        /// Detail quantities are summed. The bit flags are summed as integers and cast back to BIT,
        /// so a group is flagged when any member is. NrDettaglioMov and NrDettaglioMovOriginale
        /// both take the sum of NrDettaglioMovOriginale, which only the current-details branch
        /// fills.
        /// </summary>
        private void ComponiSelectUnion(StringBuilder sql, bool gestisciQtaNonFatturata)
        {
            sql.Append("SELECT @IdDocumento AS IdDoc, Cast(@IdRiga AS INT) AS IdRiga, Cast(@NrDettaglio AS INT) AS NrDettaglio, ");
            sql.Append("NrDettaglioMov = Sum(TU.NrDettaglioMovOriginale), ");
            sql.Append("TU.CodArt AS Articolo, TU.IdLotto, ISNULl(AL.CodLotto, '') AS Lotto, TU.IdMatricola, ISNULL(AM.CodMatricola, '') AS Matricola, ISNULL(AM.CodMatricolaEsterna, '') AS CodMatricolaEsterna, ISNULL(AL.Anno, ISNULL(AM.Anno, 0)) As Anno, ");
            // Row-unit stock is each base value divided by @FattoreConversione, then summed. Other
            // rows' quantities are added to QtaGiacenza only for the document types listed in the
            // CASE, while QtaPresuntoDisponibile and QtaVendibile always include them. Example:
            // stock of 24 base units, factor 12, and other rows contributing -1 gives QtaGiacenza
            // 1 for a listed type and 2 for any other.
            sql.Append("QtaGiacenza = ((SUM(Isnull(TU.QtaGiacenza / @FattoreConversione, Cast(0 AS DECIMAL(19, 8)))) + CASE WHEN @TipoDocumento IN (3, 7, 31) THEN SUM(Isnull(TU.QtaDettaglioAR, CAST(0 AS DECIMAL(19, 8)))) ELSE Cast(0 AS DECIMAL(19, 8))  END )), ");
            sql.Append("QtaGiacenzaBase = (SUM(Isnull(QtaGiacenza, Cast(0 AS DECIMAL(19, 8)))) + CASE WHEN @TipoDocumento IN (3, 7, 31) THEN SUM(Isnull(QtaDettaglioBaseAR, CAST(0 AS DECIMAL(19, 8)))) ELSE CAST(0 AS DECIMAL(19, 8)) END ), ");
            sql.Append("QtaPresuntoDisponibile = ((SUM(Isnull(TU.QtaPresuntoDisponibile / @FattoreConversione, Cast(0 AS DECIMAL(19, 8)))) + SUM(Isnull(TU.QtaDettaglioAR, CAST(0 AS DECIMAL(19, 8)))))), ");
            sql.Append("QtaPresuntoDisponibileBase = (SUM(Isnull(TU.QtaPresuntoDisponibile, Cast(0 AS DECIMAL(19, 8)))) + SUM(Isnull(QtaDettaglioBaseAR, CAST(0 AS DECIMAL(19, 8))))), ");
            sql.Append("QtaVendibile = ((SUM(Isnull(TU.QtaVendibile / @FattoreConversione, Cast(0 AS DECIMAL(19, 8)))) + SUM(Isnull(TU.QtaDettaglioAR, CAST(0 AS DECIMAL(19, 8)))))), ");
            sql.Append("QtaVendibileBase = (SUM(Isnull(QtaVendibile, Cast(0 AS DECIMAL(19, 8)))) + SUM(Isnull(QtaDettaglioBaseAR, CAST(0 AS DECIMAL(19, 8))))), ");
            sql.Append("QtaDettaglio = Sum(ISNULL(TU.QtaDettaglio, Cast(0 AS DECIMAL(19, 8)))), ");
            sql.Append("QtaDettaglioBase = Sum(Isnull(TU.QtaDettaglioBase, Cast(0 AS DECIMAL(19, 8)))), ");
            // FlagQtaDisponibile is fixed at -1 on every aggregated row, and FattoreConversione is
            // the factor sent as the parameter.
            sql.Append("@FattoreConversione AS FattoreConversione, Cast(-1 AS SMALLINT) AS FlagQtaDisponibile, ");
            sql.Append("TU.IdCoordinataX, CoordinataX = ISNULL(CX.Descrizione, ''), TU.IdCoordinataY, CoordinataY = Isnull(CY.Descrizione, ''), ");
            sql.Append("TU.IdCoordinataZ, CoordinataZ = Isnull(CZ.Descrizione, ''), TU.IdCoordinataW, CoordinataW = Isnull(CW.Descrizione, ''), ");
            sql.Append("TU.IdVariante1, Variante1 = Isnull(V1.Descrizione, ''), TU.IdVariante2, Variante2 = Isnull(V2.Descrizione, ''), TU.IdVariante3, Variante3 = ISNULL(V3.Descrizione, ''), ");
            sql.Append("TU.IdVariante4, Variante4 = Isnull(V4.Descrizione, ''), TU.IdVariante5, Variante5 = Isnull(V5.Descrizione, ''), Attributo = Isnull(TU.Attributo, ''), CodCommessa = Isnull(TU.CodCommessa, ''), CodSottoCommessa = Isnull(TU.CodSottoCommessa, ''), ");
            // Descriptive fields take the lot record when one exists, otherwise the serial record.
            sql.Append("DescrizioneDettaglio = Isnull(AL.Descrizione, AM.Descrizione), IdAnagrafica = Isnull(AL.IdAnagrafica, AM.IdAnagrafica), ");
            sql.Append("DataProduzione = Isnull(AL.DataProduzione, AM.DataProduzione), DataCarico = Isnull(AL.DataCarico, AM.DataCarico), ");
            sql.Append("DataScadenza = Isnull(AL.DataScadenza, AM.DataScadenza), Riferimento = Isnull(AL.Riferimento, AM.Riferimento), StatoQualita = Isnull(AL.StatoQualita, AM.StatoQualita), ");
            sql.Append("CriterioScarico = Isnull(PL.CriterioScarico, Isnull(PM.CriterioScarico, 0)), NrDettaglioMovOriginale = Sum(TU.NrDettaglioMovOriginale), ");
            sql.Append("[Rank] = CAST(TU.[Rank] AS INT), ");
            sql.Append("TU.DettaglioSostituzione, TU.RigaSostituita, DettaglioFittizioDaImportazione = CAST(SUM(CAST(TU.DettaglioFittizioDaImportazione AS INT)) As BIT), Importato = CAST(SUM(CAST(TU.Importato AS INT)) As BIT), Precompilato = CAST(SUM(CAST(TU.Precompilato AS INT)) As BIT) ");
            if (gestisciQtaNonFatturata)
            {
                sql.Append(", QtaNonFatturata = Sum(ISNULL(TU.QtaNonFatturata, Cast(0 AS DECIMAL(19, 8)))), QtaNonFatturataBase = Sum(ISNULL(TU.QtaNonFatturataBase, Cast(0 AS DECIMAL(19, 8)))), ");
                // Non-invoiced availability follows the same rule as QtaGiacenza, document-type
                // condition included.
                sql.Append("QtaDisponibileNonFatturata = ((SUM(Isnull(TU.QtaDisponibileNonFatturata / @FattoreConversione, Cast(0 AS DECIMAL(19, 8)))) + CASE WHEN @TipoDocumento IN (3, 7, 31) THEN SUM(Isnull(TU.QtaDettaglioAR, CAST(0 AS DECIMAL(19, 8)))) ELSE Cast(0 AS DECIMAL(19, 8))  END )), ");
                sql.Append("QtaDisponibileNonFatturataBase = (SUM(Isnull(TU.QtaDisponibileNonFatturata, Cast(0 AS DECIMAL(19, 8)))) + CASE WHEN @TipoDocumento IN (3, 7, 31) THEN SUM(Isnull(QtaDettaglioBaseAR, CAST(0 AS DECIMAL(19, 8)))) ELSE CAST(0 AS DECIMAL(19, 8)) END ) ");
            }
        }

        /// <summary>
        /// Appends the UNION branch for details on the document's other rows. It gives one branch
        /// row per combination, with zero stock and zero current quantity, and carries the sum of
        /// their quantities in QtaDettaglioAR and QtaDettaglioBaseAR. Each quantity is multiplied
        /// by its row's FlagQtaDisponibile, so details with opposite signs offset each other.
        /// </summary>
        private void ComponiQueryDettagliPrecedentiAltreRighe(StringBuilder sql, TempTable tempTableDettagliPrecedentiAltreRighe, bool gestisciQtaNonFatturata, bool fattoreConversioneVariabile)
        {
            // The temp tables have no CodArt column, so @CodArt is stamped on every branch row to
            // satisfy the article join, the grouping and the HAVING on the article.
            sql.Append("SELECT CAST(@CodArt AS VARCHAR(50)) AS CodArt, TTDPAR.IdLotto, TTDPAR.IdMatricola, TTDPAR.IdCoordinataX, TTDPAR.IdCoordinataY, TTDPAR.IdCoordinataZ, TTDPAR.IdCoordinataW, ");
            sql.Append("TTDPAR.IdVariante1, TTDPAR.IdVariante2, TTDPAR.IdVariante3, TTDPAR.IdVariante4, TTDPAR.IdVariante5, Attributo = Isnull(TTDPAR.Attributo, ''), CodCommessa = Isnull(TTDPAR.CodCommessa, ''), CodSottoCommessa = Isnull(TTDPAR.CodSottoCommessa, ''), ");
            sql.Append("QtaGiacenza = Cast(0 AS DECIMAL(19, 8)), QtaDisponibile = Cast(0 AS DECIMAL(19, 8)), ");
            sql.Append("QtaPresuntoDisponibile = Cast(0 AS DECIMAL(19, 8)), QtaVendibile = Cast(0 AS DECIMAL(19, 8)), ");
            sql.Append("QtaDettaglio = Cast(0 AS DECIMAL(19, 8)), QtaDettaglioBase = Cast(0 AS DECIMAL(19, 8)), ");
            // With a variable factor, the row-unit sum is rescaled from each detail's stored
            // factor, with 0 treated as 1, to the current factor. FattoreConversione is then added
            // to the GROUP BY, so each stored factor is scaled separately. Example: 2 units at
            // factor 6 with a current factor of 12 gives 2 * 6 / 12 = 1.
            if (fattoreConversioneVariabile)
                sql.Append("QtaDettaglioAR = Sum(TTDPAR.QtaDettaglio * Cast(TTDPAR.FlagQtaDisponibile AS DECIMAL(19, 8))) * CASE WHEN Cast(TTDPAR.FattoreConversione AS DECIMAL(19, 8)) <> 0 THEN Cast(TTDPAR.FattoreConversione AS DECIMAL(19, 8)) ELSE 1 END / @FattoreConversione, ");
            else
                sql.Append("QtaDettaglioAR = Sum(TTDPAR.QtaDettaglio * Cast(TTDPAR.FlagQtaDisponibile AS DECIMAL(19, 8))), ");
            // The base sum is not rescaled by the factor.
            sql.Append("QtaDettaglioBaseAR = Sum(TTDPAR.QtaDettaglioBase * Cast(TTDPAR.FlagQtaDisponibile AS DECIMAL(19, 8))), ");
            sql.Append("Cast(0 AS INT) AS NrDettaglioMovOriginale, Cast(0 AS INT) AS IdDocDettaglioSostituzione, ");
            sql.Append("Cast(0 AS INT) AS IdRigaDettaglioSostituzione, Cast(0 AS INT) AS NrDettaglioMovSostituzione, ");
            // The window is partitioned and ordered by the same combination columns, so every row
            // gets [Rank] 1. These quantities therefore join the rank-1 group of their combination
            // in ComponiSelectUnion.
            sql.Append("[Rank] = CAST(DENSE_RANK() OVER(PARTITION BY TTDPAR.IdLotto, TTDPAR.IdMatricola, TTDPAR.IdCoordinataX, TTDPAR.IdCoordinataY, TTDPAR.IdCoordinataZ, TTDPAR.IdCoordinataW, TTDPAR.IdVariante1, TTDPAR.IdVariante2, TTDPAR.IdVariante3, TTDPAR.IdVariante4, TTDPAR.IdVariante5, ISNULL(TTDPAR.Attributo,''), ISNULL(TTDPAR.CodCommessa,''), ISNULL(TTDPAR.CodSottoCommessa,'') ORDER BY TTDPAR.IdLotto, TTDPAR.IdMatricola, TTDPAR.IdCoordinataX, TTDPAR.IdCoordinataY, TTDPAR.IdCoordinataZ, TTDPAR.IdCoordinataW, TTDPAR.IdVariante1, TTDPAR.IdVariante2, TTDPAR.IdVariante3, TTDPAR.IdVariante4, TTDPAR.IdVariante5, ISNULL(TTDPAR.Attributo,''), ISNULL(TTDPAR.CodCommessa,''), ISNULL(TTDPAR.CodSottoCommessa,'')) AS INT), ");
            sql.Append("Cast(0 AS INT) AS DettaglioSostituzione, Cast(TTDPAR.RigaSostituita AS BIT) AS RigaSostituita, ");
            sql.Append("Cast(0 AS BIT) AS DettaglioFittizioDaImportazione, Importato = cast(0 AS BIT), Precompilato = cast(0 AS BIT) ");
            if (gestisciQtaNonFatturata)
            {
                sql.Append(", QtaNonFatturata = Cast(0 AS DECIMAL(19, 8)), QtaNonFatturataBase = Cast(0 AS DECIMAL(19, 8)), ");
                sql.Append("QtaDisponibileNonFatturata = Cast(0 AS DECIMAL(19, 8)) ");
            }
            sql.AppendFormat(" FROM {0} TTDPAR ", tempTableDettagliPrecedentiAltreRighe.TableName);
            // Grouping also by RigaSostituita, Importato and Precompilato keeps rows that differ
            // in those flags apart here. In the outer grouping only a difference in RigaSostituita
            // still separates them.
            sql.Append("GROUP  BY TTDPAR.IdLotto, TTDPAR.IdMatricola, TTDPAR.IdCoordinataX, TTDPAR.IdCoordinataY, TTDPAR.IdCoordinataZ, TTDPAR.IdCoordinataW, ");
            sql.Append("TTDPAR.IdVariante1, TTDPAR.IdVariante2, TTDPAR.IdVariante3, TTDPAR.IdVariante4, TTDPAR.IdVariante5, ISNULL(TTDPAR.Attributo,''), ISNULL(TTDPAR.CodCommessa,''), ISNULL(TTDPAR.CodSottoCommessa,''), ");
            sql.Append("TTDPAR.RigaSostituita, TTDPAR.Importato, TTDPAR.Precompilato");
            if (fattoreConversioneVariabile)
                sql.Append(", TTDPAR.FattoreConversione");
        }

        /// <summary>
        /// Appends the UNION branch for the current row's own details: one branch row per detail,
        /// with zero stock, its QtaDettaglio and QtaDettaglioBase, and its stored NrDettaglioMov as
        /// NrDettaglioMovOriginale.
        /// </summary>
        private void ComponiQueryDettagliPrecedenti(StringBuilder sql, TempTable tempTableDettagliPrecedenti, bool gestisciQtaNonFatturata, bool fattoreConversioneVariabile)
        {
            sql.Append("SELECT CAST(@CodArt AS VARCHAR(50)) AS CodArt, TTDP.IdLotto, TTDP.IdMatricola, TTDP.IdCoordinataX, TTDP.IdCoordinataY, TTDP.IdCoordinataZ, TTDP.IdCoordinataW, ");
            sql.Append("TTDP.IdVariante1, TTDP.IdVariante2, TTDP.IdVariante3, TTDP.IdVariante4, TTDP.IdVariante5, Attributo = Isnull(TTDP.Attributo, ''), CodCommessa = Isnull(TTDP.CodCommessa, ''), CodSottoCommessa = Isnull(TTDP.CodSottoCommessa, ''), ");
            sql.Append("Cast(0 AS DECIMAL(19, 8)) AS QtaGiacenza, Cast(0 AS DECIMAL(19, 8)) AS QtaDisponibile, ");
            sql.Append("Cast(0 AS DECIMAL(19, 8))  AS QtaPresuntoDisponibile, Cast(0 AS DECIMAL(19, 8)) AS QtaVendibile, ");
            // With a variable factor, the base quantity is re-expressed at the current factor
            // while QtaDettaglio stays as stored. Example: QtaDettaglioBase 24 stored with factor
            // 12 and a current factor of 6 becomes 24 * 6 / 12 = 12. A stored factor of 0 counts
            // as 1.
            if (fattoreConversioneVariabile)
                sql.Append("Cast(TTDP.QtaDettaglio AS DECIMAL(19, 8)) AS QtaDettaglio, Cast(TTDP.QtaDettaglioBase AS DECIMAL(19, 8)) * @FattoreConversione / CASE WHEN Cast(TTDP.FattoreConversione AS DECIMAL(19, 8)) <> 0 THEN Cast(TTDP.FattoreConversione AS DECIMAL(19, 8)) ELSE 1 END AS QtaDettaglioBase, ");
            else
                sql.Append("Cast(TTDP.QtaDettaglio AS DECIMAL(19, 8)) AS QtaDettaglio, Cast(TTDP.QtaDettaglioBase AS DECIMAL(19, 8)) AS QtaDettaglioBase, ");
            sql.Append("Cast(0 AS DECIMAL(19, 8)) AS QtaDettaglioAR, Cast(0 AS DECIMAL(19, 8)) AS QtaDettaglioBaseAR, Cast(TTDP.NrDettaglioMov AS INT) AS NrDettaglioMovOriginale, ");
            sql.Append("Cast(0 AS INT) AS IdDocDettaglioSostituzione, Cast(0 AS INT) AS IdRigaDettaglioSostituzione, Cast(0 AS INT) AS NrDettaglioMovSostituzione, ");
            // [Rank] numbers the details of one combination by descending NrDettaglioMov. The
            // highest number gets 1 and, when its DettaglioSostituzione and RigaSostituita are 0
            // like the stock row's, merges with the stock row, which also has rank 1.
            // Lower-numbered duplicates form their own groups with zero stock. Example: details 5
            // and 3 on one lot get ranks 1 and 2; detail 5 shows the lot's stock, detail 3 shows
            // none.
            sql.Append("[Rank] = CAST(DENSE_RANK() OVER(PARTITION BY TTDP.IdLotto, TTDP.IdMatricola, TTDP.IdCoordinataX, TTDP.IdCoordinataY, TTDP.IdCoordinataZ, TTDP.IdCoordinataW, TTDP.IdVariante1, TTDP.IdVariante2, TTDP.IdVariante3, TTDP.IdVariante4, TTDP.IdVariante5, ISNULL(TTDP.Attributo,''), ISNULL(TTDP.CodCommessa,''), ISNULL(TTDP.CodSottoCommessa,'') ORDER BY TTDP.NrDettaglioMov DESC) AS INT), ");
            sql.Append("CAST(TTDP.DettaglioSostituzione AS INT) AS DettaglioSostituzione, CAST(TTDP.RigaSostituita AS BIT) AS RigaSostituita, CAST(TTDP.DettaglioFittizioDaImportazione AS BIT) AS DettaglioFittizioDaImportazione, CAST(TTDP.Importato AS BIT) AS Importato, CAST(TTDP.Precompilato AS BIT) AS Precompilato ");
            if (gestisciQtaNonFatturata)
            {
                sql.Append(", Cast(TTDP.QtaNonFatturata AS DECIMAL(19, 8)) AS QtaNonFatturata, Cast(TTDP.QtaNonFatturataBase AS DECIMAL(19, 8)) AS QtaNonFatturataBase, ");
                sql.Append("QtaDisponibileNonFatturata = Cast(0 AS DECIMAL(19, 8)) ");
            }
            sql.AppendFormat(" FROM {0} TTDP ", tempTableDettagliPrecedenti.TableName);
        }

        private void ComponiQueryDisponibile(StringBuilder sql, bool gestisciQtaNonFatturata)
        {
            sql.Append("SELECT DA.CodArt, DA.IdLotto, DA.IdMatricola, DA.IdCoordinataX, DA.IdCoordinataY, DA.IdCoordinataZ, DA.IdCoordinataW, ");
            sql.Append("DA.IdVariante1, DA.IdVariante2, DA.IdVariante3, DA.IdVariante4, DA.IdVariante5, DA.Attributo, DA.CodCommessa, DA.CodSottoCommessa, ");
            sql.Append("QtaGiacenza = CAST(DA.QtaGiacenza AS DECIMAL(19, 8)), QtaDisponibile = CAST(DA.QtaDisponibile AS DECIMAL(19, 8)), ");
            sql.Append("QtaPresuntoDisponibile = CAST(DA.QtaPresuntoDisponibile AS DECIMAL(19, 8)), QtaVendibile = CAST(DA.QtaVendibile AS DECIMAL(19, 8)), ");
            sql.Append("QtaDettaglio = CAST(0 AS DECIMAL(19, 8)), QtaDettaglioBase = Cast(0 AS DECIMAL(19, 8)), ");
            sql.Append("QtaDettaglioAR = CAST(0 AS DECIMAL(19, 8)), QtaDettaglioBaseAR = CAST(0 AS DECIMAL(19, 8)), ");
            sql.Append("NrDettaglioMovOriginale = Cast(0 AS INT), IdDocDettaglioSostituzione = Cast(0 AS INT), ");
            sql.Append("IdRigaDettaglioSostituzione = CAST(0 AS INT), NrDettaglioMovSostituzione = Cast(0 AS INT), ");
            sql.Append("[Rank] = CAST(DENSE_RANK() OVER(PARTITION BY DA.IdLotto, DA.IdMatricola, DA.IdCoordinataX, DA.IdCoordinataY, DA.IdCoordinataZ, DA.IdCoordinataW, DA.IdVariante1, DA.IdVariante2, DA.IdVariante3, DA.IdVariante4, DA.IdVariante5, ISNULL(DA.Attributo,''), ISNULL(DA.CodCommessa,''), ISNULL(DA.CodSottoCommessa,'') ORDER BY DA.IdLotto, DA.IdMatricola, DA.IdCoordinataX, DA.IdCoordinataY, DA.IdCoordinataZ, DA.IdCoordinataW, DA.IdVariante1, DA.IdVariante2, DA.IdVariante3, DA.IdVariante4, DA.IdVariante5, ISNULL(DA.Attributo,''), ISNULL(DA.CodCommessa,''), ISNULL(DA.CodSottoCommessa,'')) AS INT), ");
            sql.Append("CAST(0 AS INT) AS DettaglioSostituzione, CAST(0 AS BIT) AS RigaSostituita, CAST(0 AS BIT) AS DettaglioFittizioDaImportazione, CAST(0 AS BIT) AS Importato, CAST(1 AS BIT) AS Precompilato ");
            if (gestisciQtaNonFatturata)
            {
                sql.Append(", QtaNonFatturata = Cast(0 AS DECIMAL(19, 8)), QtaNonFatturataBase = Cast(0 AS DECIMAL(19, 8)), ");
                sql.Append("QtaDisponibileNonFatturata = CAST(DA.QtaDisponibileNonFatturata AS DECIMAL(19, 8)) ");
            }
            sql.Append(" FROM _MAGindiciMagazzino DA ");
            sql.Append("WHERE Utente = @Utente AND TipoDoc = @TipoDocumento ");
        }

        /// <summary>
        /// Metodo che permette di gestire la rimozione di lotti non richiesti.
        /// </summary>
        /// <param name="disponibilitaDettagliMaster"></param>
        /// <param name="parametriDettagli"></param>
        public void RimuoviLottiNonRichiesti(List<RigaDettaglioMovimentazioneBase> disponibilitaDettagliMaster, ParametriDettagli parametriDettagli)
        {
            // Passes no evasion list and no deposit, so only the detail list is trimmed.
            RimuoviLottiNonRichiestiPrivate(disponibilitaDettagliMaster: disponibilitaDettagliMaster, disponibilitaEvasioneMaster: null, parametriDettagli: parametriDettagli);
        }

        /// <summary>
        /// Forwards depositoDisponibile, which decides the early return for
        /// BollaLoRientroMerceTerzista in RimuoviLottiNonRichiestiPrivate.
        /// </summary>
        public void RimuoviLottiNonRichiesti(List<RigaDettaglioMovimentazioneBase> disponibilitaDettagliMaster, ParametriDettagli parametriDettagli, string depositoDisponibile)
        {
            RimuoviLottiNonRichiestiPrivate(disponibilitaDettagliMaster: disponibilitaDettagliMaster, disponibilitaEvasioneMaster: null, parametriDettagli: parametriDettagli, depositoDisponibile: depositoDisponibile);
        }

        /// <summary>
        /// Also trims disponibilitaEvasioneMaster, so it keeps only evasion rows that a remaining
        /// detail still matches.
        /// </summary>
        public void RimuoviLottiNonRichiesti(List<RigaDettaglioMovimentazioneBase> disponibilitaDettagliMaster, List<RigaDettaglioEvasioneCommon> disponibilitaEvasioneMaster, ParametriDettagli parametriDettagli)
        {
            RimuoviLottiNonRichiestiPrivate(disponibilitaDettagliMaster: disponibilitaDettagliMaster, disponibilitaEvasioneMaster: disponibilitaEvasioneMaster, parametriDettagli: parametriDettagli);
        }

        public void RimuoviLottiNonRichiesti(List<RigaDettaglioMovimentazioneBase> disponibilitaDettagliMaster, List<RigaDettaglioEvasioneCommon> disponibilitaEvasioneMaster, ParametriDettagli parametriDettagli, string depositoDisponibile)
        {
            RimuoviLottiNonRichiestiPrivate(disponibilitaDettagliMaster: disponibilitaDettagliMaster, disponibilitaEvasioneMaster: disponibilitaEvasioneMaster, parametriDettagli: parametriDettagli, depositoDisponibile: depositoDisponibile);
        }

        /// <summary>
        /// Trims lot details, or variant details for articles not managed by serial, to what the
        /// document row asks for, but only during import or morphing; other callers see no change.
        /// Outgoing causali drop rows with no quantity, no linked document and no original detail.
        /// Incoming causali walk the details in document, row and number order, consuming
        /// parametriDettagli.Quantita, then drop the rows after the last one needed. When an
        /// evasion list is given, it is then reduced to rows a detail still backs.
        /// </summary>
        private void RimuoviLottiNonRichiestiPrivate(List<RigaDettaglioMovimentazioneBase> disponibilitaDettagliMaster, List<RigaDettaglioEvasioneCommon> disponibilitaEvasioneMaster, ParametriDettagli parametriDettagli, string depositoDisponibile = "")
        {
            if (parametriDettagli.GestitoLotti || (parametriDettagli.GestitoVarianti && !parametriDettagli.GestitoMatricole))
            {
                if (parametriDettagli.FromImportazione || parametriDettagli.FromMorphing)
                {
                    // Under FromMorphingTerzistaProduzione, a BollaLoRientroMerceTerzista whose
                    // depositoDisponibile equals Deposito2 returns with the list untouched.
                    if (parametriDettagli.FromMorphingTerzistaProduzione)
                    {
                        if (parametriDettagli.TipoDocumento == TipologiaDocumento.BollaLoRientroMerceTerzista && depositoDisponibile == parametriDettagli.Deposito2)
                        {
                            // Aggiungo gli elementi solo quando devo ricalcolare gli indici, quindi quando TipoDocumento = ecc e la Deposito2 coincide con quello visualizzato
                            // quindi non quando TipoDocumento = ecc e Deposito1
                            return;
                        }
                    }

                    // Segno.Nessuno counts as outgoing for Carico documents and as incoming for
                    // Meccanografico ones. Nessuno on any other document type matches neither
                    // test, and nothing changes.
                    if (parametriDettagli.Causale1_FlagQtaDisponibile == Segno.Negativo || parametriDettagli.Causale1_MovimentoDaDepositoADeposito
                        || (parametriDettagli.Causale1_FlagQtaDisponibile == Segno.Nessuno && parametriDettagli.TipoDocumento == TipologiaDocumento.Carico))
                    {
                        // A row survives if it has a quantity, a linked document or an original
                        // detail number. For example, a stock lot offered with QtaDettaglio 0 and
                        // no links is removed.
                        disponibilitaDettagliMaster.RemoveAll(a => a.QtaDettaglio == 0 && a.IdDocumentoCollegato == 0 && a.NrDettaglioMovOriginale == 0);

                        if (disponibilitaEvasioneMaster != null)
                        {
                            RimuoviEvasione(disponibilitaDettagliMaster: disponibilitaDettagliMaster, disponibilitaEvasioneMaster: disponibilitaEvasioneMaster);
                        }
                    }
                    else if (parametriDettagli.Causale1_FlagQtaDisponibile == Segno.Positivo || (parametriDettagli.Causale1_FlagQtaDisponibile == Segno.Nessuno && parametriDettagli.TipoDocumento == TipologiaDocumento.Meccanografico))
                    {
                        int nrUltimoDettaglioCaricato = 0;
                        decimal quantita = parametriDettagli.Quantita;
                        decimal quantitaBase = parametriDettagli.QuantitaBase;

                        List<RigaDettaglioMovimentazioneBase> dettagliOrdinati = disponibilitaDettagliMaster.OrderBy(a => a.IdDocumento).ThenBy(a => a.IdRiga).ThenBy(a => a.NrDettaglioMovimentazione).ToList();

                        // Example with Quantita 10 and rows of 4, 3 and 8, none fictitious, with
                        // LottiCaricoAutomatico off. After the first two rows 3 remain. The third
                        // row has 8 >= 3 but may not be trimmed, so the else branch finds 3 - 8 <
                        // 0, zeroes the remainder and leaves that row at 8. With
                        // LottiCaricoAutomatico on, the third row is cut to 3 and its base to the
                        // remaining base.
                        foreach (RigaDettaglioMovimentazioneBase riga in dettagliOrdinati)
                        {
                            if (riga.QtaDettaglio >= quantita && (parametriDettagli.LottiCaricoAutomatico || (!parametriDettagli.LottiCaricoAutomatico && riga.IsDettaglioFittizio)))
                            {
                                riga.QtaDettaglio = quantita;
                                riga.QtaDettaglioBase = quantitaBase;
                                quantita = 0;
                            }
                            else
                            {
                                if ((quantita - riga.QtaDettaglio) < 0)
                                {
                                    quantita = 0;
                                    quantitaBase = 0;
                                }
                                else
                                {
                                    quantita -= riga.QtaDettaglio;
                                    quantitaBase -= riga.QtaDettaglioBase;
                                }
                            }
                            // Records the number of the last row visited, which becomes the
                            // cut-off below. If the quantity is never used up, this is the last
                            // row's number.
                            nrUltimoDettaglioCaricato = riga.NrDettaglioMovimentazione;
                            if (quantita == 0)
                            {
                                break;
                            }
                        }

                        // Rows numbered after the cut-off are removed only when all quantity rows
                        // are fictitious or automatic lot loading is on. Rows with
                        // DettaglioFittizioDaImportazione, which CompilaCampiRigaDettaglio sets,
                        // and substitution rows are kept whatever their number.
                        if (CheckSoloFittizi(disponibilitaDettagliMaster) || parametriDettagli.LottiCaricoAutomatico)
                        {
                            disponibilitaDettagliMaster.RemoveAll(a => a.NrDettaglioMovimentazione > nrUltimoDettaglioCaricato && !a.DettaglioFittizioDaImportazione && a.DettaglioSostituzione == 0);
                        }

                        if (disponibilitaEvasioneMaster != null)
                        {
                            RimuoviEvasione(disponibilitaDettagliMaster: disponibilitaDettagliMaster, disponibilitaEvasioneMaster: disponibilitaEvasioneMaster);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Metodo che permette di gestire la rimozione di matricole non richieste.
        /// </summary>
        /// <param name="disponibilitaDettagliMaster"></param>
        /// <param name="parametriDettagli"></param>
        public void RimuoviMatricoleNonRichieste(List<RigaDettaglioMovimentazioneBase> disponibilitaDettagliMaster, ParametriDettagli parametriDettagli)
        {
            // No evasion list and no automatic discharge, so outgoing rows are cut only when all
            // their quantity rows are fictitious.
            RimuoviMatricoleNonRichieste(disponibilitaDettagliMaster, null, parametriDettagli, false);
        }

        /// <summary>
        /// Trims serial details to parametriDettagli.Quantita, only during import or morphing. Each
        /// serial row counts as one unit, so the list is cut by position to its first Quantita
        /// entries once at least that many rows carry a quantity. Outgoing causali first drop
        /// empty, unlinked rows; incoming ones keep substitution rows even when they fall past the
        /// cut.
        /// </summary>
        public void RimuoviMatricoleNonRichieste(List<RigaDettaglioMovimentazioneBase> disponibilitaDettagliMaster, List<RigaDettaglioEvasioneCommon> disponibilitaEvasioneMaster, ParametriDettagli parametriDettagli, bool scaricoAutomatico)
        {
            if (parametriDettagli.GestitoMatricole)
            {
                if (parametriDettagli.FromImportazione || parametriDettagli.FromMorphing)
                {
                    if (parametriDettagli.Causale1_FlagQtaDisponibile == Segno.Negativo || parametriDettagli.Causale1_MovimentoDaDepositoADeposito
                        || (parametriDettagli.Causale1_FlagQtaDisponibile == Segno.Nessuno && parametriDettagli.TipoDocumento == TipologiaDocumento.Carico))
                    {
                        disponibilitaDettagliMaster.RemoveAll(a => a.QtaDettaglio == 0 && a.IdDocumentoCollegato == 0 && a.NrDettaglioMovOriginale == 0);

                        if (disponibilitaEvasioneMaster != null)
                        {
                            RimuoviEvasione(disponibilitaDettagliMaster, disponibilitaEvasioneMaster);
                        }

                        // Example: Quantita 2 with five rows carrying a quantity keeps the rows at
                        // positions 0 and 1; the cut is by list position, not by
                        // NrDettaglioMovimentazione. With fewer quantity rows than Quantita,
                        // nothing is removed. Convert.ToInt32 rounds a fractional Quantita to the
                        // nearest integer.
                        if (parametriDettagli.Quantita <= disponibilitaDettagliMaster.Where(a => a.QtaDettaglio != 0).Count())
                        {
                            // Trimming needs either automatic serial discharge together with
                            // ScaricoAutomatico having found no chosen combination, or a list
                            // whose quantity rows are all fictitious.
                            if ((parametriDettagli.MatricoleScaricoAutomatico && scaricoAutomatico) || CheckSoloFittizi(disponibilitaDettagliMaster))
                                disponibilitaDettagliMaster.RemoveRange(Convert.ToInt32(parametriDettagli.Quantita), disponibilitaDettagliMaster.Count() - Convert.ToInt32(parametriDettagli.Quantita));

                            if (disponibilitaEvasioneMaster != null)
                            {
                                RimuoviEvasione(disponibilitaDettagliMaster, disponibilitaEvasioneMaster);
                            }
                        }
                    }
                    else if (parametriDettagli.Causale1_FlagQtaDisponibile == Segno.Positivo || (parametriDettagli.Causale1_FlagQtaDisponibile == Segno.Nessuno && parametriDettagli.TipoDocumento == TipologiaDocumento.Meccanografico))
                    {
                        if (parametriDettagli.Quantita <= disponibilitaDettagliMaster.Where(a => a.QtaDettaglio != 0).Count())
                        {
                            if (parametriDettagli.MatricoleCaricoAutomatico || CheckSoloFittizi(disponibilitaDettagliMaster))
                            {
                                // Substitution rows are saved before the cut and appended again if
                                // the cut removed them, so they end up after the first Quantita
                                // rows.
                                List<RigaDettaglioMovimentazioneBase> listRigheSostituzione = disponibilitaDettagliMaster.Where(a => a.DettaglioSostituzione > 0).ToList();
                                disponibilitaDettagliMaster.RemoveRange(Convert.ToInt32(parametriDettagli.Quantita), disponibilitaDettagliMaster.Count() - Convert.ToInt32(parametriDettagli.Quantita));
                                foreach (RigaDettaglioMovimentazioneBase rigaSostituzione in listRigheSostituzione)
                                {
                                    if (!disponibilitaDettagliMaster.Contains(rigaSostituzione))
                                    {
                                        disponibilitaDettagliMaster.Add(rigaSostituzione);
                                    }
                                }

                                if (disponibilitaEvasioneMaster != null)
                                {
                                    RimuoviEvasione(disponibilitaDettagliMaster, disponibilitaEvasioneMaster);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes every evasion row for which no detail has the same IdRiga, NrDettaglio and
        /// NrDettaglioMovimentazione. It iterates over a copy, so removing from the list inside the
        /// loop is allowed.
        /// </summary>
        private void RimuoviEvasione(List<RigaDettaglioMovimentazioneBase> disponibilitaDettagliMaster, List<RigaDettaglioEvasioneCommon> disponibilitaEvasioneMaster)
        {
            foreach (RigaDettaglioEvasioneCommon rigaEvasione in disponibilitaEvasioneMaster.ToList())
            {
                if (disponibilitaDettagliMaster.Where(a => a.IdRiga == rigaEvasione.IdRiga && a.NrDettaglio == rigaEvasione.NrDettaglio && a.NrDettaglioMovimentazione == rigaEvasione.NrDettaglioMovimentazione).FirstOrDefault() == null)
                {
                    disponibilitaEvasioneMaster.Remove(rigaEvasione);
                }
            }
        }

        /// <summary>
        /// Metodo che permette di recuperare il criterio di scarico.
        /// </summary>
        /// <param name="parametriDettagli"></param>
        /// <returns></returns>
        protected CriterioScarico GetCriterioScarico(ParametriDettagli parametriDettagli)
        {
            // Lot-managed articles read the criterion from the lot numbering class, all others
            // from the serial numbering class, through AlbeTorCommon.GetParametriLottiMatricole.
            // The result drives the ordering in GetListaPreselezioneDettagli.
            if (parametriDettagli.GestitoLotti)
                return ((ParametriLottiMatricoleBase)AlbeTorCommon.GetParametriLottiMatricole<ParametriLotti>(AlbeTor, TipoDettaglio.Lotti, parametriDettagli.ClasseNumerazioneLotti)).CriterioScarico;
            else
                return ((ParametriLottiMatricoleBase)AlbeTorCommon.GetParametriLottiMatricole<ParametriMatricole>(AlbeTor, TipoDettaglio.Matricole, parametriDettagli.ClasseNumerazioneMatricole)).CriterioScarico;
        }

        /// <summary>
        /// Spreads available combinations over the rows with IsDettaglioFittizio set:
        /// serial-managed articles get one serial per unit, others get lot quantities split across
        /// rows.
        /// </summary>
        protected void PreselezioneScaricoDettagliFittizi(ParametriDettagli parametriDettagli, List<RigaDettaglioMovimentazioneBase> disponibilitaDettagliMaster, List<RigaDettaglioMovimentazioneBase> dettagliDisponibili, CriterioScarico criterioScarico)
        {
            if (parametriDettagli.GestitoMatricole)
                PreselezioneScaricoMatricoleFittizie(parametriDettagli, disponibilitaDettagliMaster, dettagliDisponibili, criterioScarico);
            else
                PreselezioneScaricoLottiFittizi(parametriDettagli, disponibilitaDettagliMaster, dettagliDisponibili, criterioScarico);
        }

        /// <summary>
        /// Fills fictitious lot rows from dettagliDisponibili sorted by the criterion; with nothing
        /// available, the fictitious rows stay as they are. New rows are appended to
        /// disponibilitaDettagliMaster, so the loop walks a copy. Each fictitious row starts again
        /// from the full Quantita and QuantitaBase.
        /// </summary>
        protected void PreselezioneScaricoLottiFittizi(ParametriDettagli parametriDettagli, List<RigaDettaglioMovimentazioneBase> disponibilitaDettagliMaster, List<RigaDettaglioMovimentazioneBase> dettagliDisponibili, CriterioScarico criterioScarico)
        {
            if (dettagliDisponibili.Count == 0)
                return;

            List<RigaDettaglioMovimentazioneBase> listaPreselezione = GetListaPreselezioneDettagli(dettagliDisponibili, criterioScarico);

            foreach (RigaDettaglioMovimentazioneBase rigaMovimentazione in disponibilitaDettagliMaster.ToList())
            {
                // The first lot in criterion order is compared, on the chosen index, with the
                // whole QuantitaBase.
                RigaDettaglioMovimentazioneBase dettaglioDisponibile = listaPreselezione.First();
                decimal quantita = parametriDettagli.Quantita, quantitaBase = parametriDettagli.QuantitaBase, qtaDisponibileBase = 0;
                switch (parametriDettagli.TipoIndiceScaricoAutomatico)
                {
                    case TipoControlloDisponibilita.Giacenza:
                        qtaDisponibileBase = dettaglioDisponibile.QtaGiacenzaBase;
                        break;

                    case TipoControlloDisponibilita.PresuntoDisponibile:
                        qtaDisponibileBase = dettaglioDisponibile.QtaPresuntoDisponibileBase;
                        break;

                    case TipoControlloDisponibilita.Vendibile:
                        qtaDisponibileBase = dettaglioDisponibile.QtaVendibileBase;
                        break;
                }

                // If the first lot cannot cover the quantity, the fictitious row becomes detail 1
                // and takes that lot's entire availability; later lots fill the rest.
                if (qtaDisponibileBase < parametriDettagli.QuantitaBase)
                {
                    rigaMovimentazione.NrDettaglioMovimentazione = 1;
                    rigaMovimentazione.QtaGiacenza = dettaglioDisponibile.QtaGiacenza;
                    rigaMovimentazione.QtaGiacenzaBase = dettaglioDisponibile.QtaGiacenzaBase;
                    rigaMovimentazione.QtaPresuntoDisponibile = dettaglioDisponibile.QtaPresuntoDisponibile;
                    rigaMovimentazione.QtaPresuntoDisponibileBase = dettaglioDisponibile.QtaPresuntoDisponibileBase;
                    rigaMovimentazione.QtaVendibile = dettaglioDisponibile.QtaVendibile;
                    rigaMovimentazione.QtaVendibileBase = dettaglioDisponibile.QtaVendibileBase;
                    rigaMovimentazione.QtaDisponibileNonFatturata = dettaglioDisponibile.QtaDisponibileNonFatturata;
                    rigaMovimentazione.QtaDisponibileNonFatturataBase = dettaglioDisponibile.QtaDisponibileNonFatturataBase;
                    switch (parametriDettagli.TipoIndiceScaricoAutomatico)
                    {
                        case TipoControlloDisponibilita.Giacenza:
                            rigaMovimentazione.QtaDettaglio = dettaglioDisponibile.QtaGiacenza;
                            rigaMovimentazione.QtaDettaglioBase = dettaglioDisponibile.QtaGiacenzaBase;
                            break;
                        case TipoControlloDisponibilita.PresuntoDisponibile:
                            rigaMovimentazione.QtaDettaglio = dettaglioDisponibile.QtaPresuntoDisponibile;
                            rigaMovimentazione.QtaDettaglioBase = dettaglioDisponibile.QtaPresuntoDisponibileBase;
                            break;
                        case TipoControlloDisponibilita.Vendibile:
                            rigaMovimentazione.QtaDettaglio = dettaglioDisponibile.QtaVendibile;
                            rigaMovimentazione.QtaDettaglioBase = dettaglioDisponibile.QtaVendibileBase;
                            break;
                    }
                    rigaMovimentazione.IdDocumentoCollegato = parametriDettagli.IdDocumentoCollegato;
                    rigaMovimentazione.IdRigaDocumentoCollegata = parametriDettagli.IdRigaDocumentoCollegata;
                    rigaMovimentazione.TipoDocumentoCollegato = parametriDettagli.TipoDocumentoCollegato;

                    CompilaCampiRigaDettaglio(rigaMovimentazione, dettaglioDisponibile);

                    quantita -= rigaMovimentazione.QtaDettaglio;
                    quantitaBase -= rigaMovimentazione.QtaDettaglioBase;

                    int nrDettaglioMovimentazione = 1; // Parto da uno perchè il primo è quello fittizio
                    // Example with QuantitaBase 10 and lots A 4, B 3 and C 8 in order, factor 1.
                    // Row 1 takes A's 4, leaving 6. B's 3 < 6 becomes row 2, leaving 3. C's 8 >= 3
                    // becomes row 3 with 3 and ends the loop. With only A and B, 3 remain, and a
                    // blank row 3 is added for them after the loop.
                    foreach (RigaDettaglioMovimentazioneBase rigaDettaglioDisponibile in listaPreselezione.Skip(1))
                    {
                        decimal qta = 0, qtaBase = 0, qtaTmp = 0, qtaTmpBase = 0;
                        switch (parametriDettagli.TipoIndiceScaricoAutomatico)
                        {
                            case TipoControlloDisponibilita.Giacenza:
                                qtaTmp = rigaDettaglioDisponibile.QtaGiacenza;
                                qtaTmpBase = rigaDettaglioDisponibile.QtaGiacenzaBase;
                                break;
                            case TipoControlloDisponibilita.PresuntoDisponibile:
                                qtaTmp = rigaDettaglioDisponibile.QtaPresuntoDisponibile;
                                qtaTmpBase = rigaDettaglioDisponibile.QtaPresuntoDisponibileBase;
                                break;
                            case TipoControlloDisponibilita.Vendibile:
                                qtaTmp = rigaDettaglioDisponibile.QtaVendibile;
                                qtaTmpBase = rigaDettaglioDisponibile.QtaVendibileBase;
                                break;
                        }
                        // A lot smaller than what remains is taken whole. Otherwise it takes only
                        // the remainder, which drops to zero and ends the loop.
                        if (qtaTmpBase < quantitaBase)
                        {
                            quantita -= qtaTmp;
                            quantitaBase -= qtaTmpBase;

                            qta = qtaTmp;
                            qtaBase = qtaTmpBase;
                        }
                        else
                        {
                            qta = quantita;
                            qtaBase = quantitaBase;

                            quantita = 0;
                            quantitaBase = 0;
                        }

                        // Each new row is a fresh object carrying the lot's availability and the
                        // linked-document ids. CompilaCampiRigaDettaglio then copies the
                        // combination and sets DettaglioFittizioDaImportazione.
                        RigaDettaglioMovimentazioneBase filtro = new RigaDettaglioMovimentazioneBase();
                        filtro.QtaGiacenza = rigaDettaglioDisponibile.QtaGiacenza;
                        filtro.QtaGiacenzaBase = rigaDettaglioDisponibile.QtaGiacenzaBase;
                        filtro.QtaPresuntoDisponibile = rigaDettaglioDisponibile.QtaPresuntoDisponibile;
                        filtro.QtaPresuntoDisponibileBase = rigaDettaglioDisponibile.QtaPresuntoDisponibileBase;
                        filtro.QtaVendibile = rigaDettaglioDisponibile.QtaVendibile;
                        filtro.QtaVendibileBase = rigaDettaglioDisponibile.QtaVendibileBase;
                        filtro.QtaDisponibileNonFatturata = rigaDettaglioDisponibile.QtaDisponibileNonFatturata;
                        filtro.QtaDisponibileNonFatturataBase = rigaDettaglioDisponibile.QtaDisponibileNonFatturataBase;
                        filtro.IdDocumentoCollegato = parametriDettagli.IdDocumentoCollegato;
                        filtro.IdRigaDocumentoCollegata = parametriDettagli.IdRigaDocumentoCollegata;
                        filtro.TipoDocumentoCollegato = parametriDettagli.TipoDocumentoCollegato;

                        CompilaCampiRigaDettaglio(filtro, rigaDettaglioDisponibile);

                        // Pre-increment numbers the new rows from 2, after the fictitious row's 1.
                        SetDettaglioMovimentazione(parametriDettagli, qta, qtaBase, disponibilitaDettagliMaster, ++nrDettaglioMovimentazione, filtro);
                        if (quantita == 0)
                            break;
                    }
                    // Quantity still left after the last lot goes into one blank row numbered
                    // after the last one added.
                    if (quantitaBase > 0)
                    {
                        SetDettaglioMovimentazione(parametriDettagli, quantita, quantitaBase, disponibilitaDettagliMaster, nrDettaglioMovimentazione + 1);
                    }
                }
                else
                {
                    // The first lot covers everything, so the fictitious row becomes detail 1 with
                    // the full Quantita and QuantitaBase and takes that lot's combination and
                    // availability.
                    rigaMovimentazione.NrDettaglioMovimentazione = 1;
                    rigaMovimentazione.QtaGiacenza = dettaglioDisponibile.QtaGiacenza;
                    rigaMovimentazione.QtaGiacenzaBase = dettaglioDisponibile.QtaGiacenzaBase;
                    rigaMovimentazione.QtaPresuntoDisponibile = dettaglioDisponibile.QtaPresuntoDisponibile;
                    rigaMovimentazione.QtaPresuntoDisponibileBase = dettaglioDisponibile.QtaPresuntoDisponibileBase;
                    rigaMovimentazione.QtaVendibile = dettaglioDisponibile.QtaVendibile;
                    rigaMovimentazione.QtaVendibileBase = dettaglioDisponibile.QtaVendibileBase;
                    rigaMovimentazione.QtaDisponibileNonFatturata = dettaglioDisponibile.QtaDisponibileNonFatturata;
                    rigaMovimentazione.QtaDisponibileNonFatturataBase = dettaglioDisponibile.QtaDisponibileNonFatturataBase;
                    rigaMovimentazione.QtaDettaglio = quantita;
                    rigaMovimentazione.QtaDettaglioBase = quantitaBase;

                    CompilaCampiRigaDettaglio(rigaMovimentazione, dettaglioDisponibile);
                }
            }
        }

        /// <summary>
        /// Metodo che permette di preselezionare i dettagli fittizi quando nel documento non c'è disponibilità di lotti/matricole.
        /// </summary>
        /// <param name="parametriDettagli"></param>
        /// <param name="disponibilitaDettagliMaster"></param>
        /// <param name="dettagliDisponibili"></param>
        /// <param name="criterioScarico"></param>
        protected void PreselezioneScaricoMatricoleFittizie(ParametriDettagli parametriDettagli, List<RigaDettaglioMovimentazioneBase> disponibilitaDettagliMaster, List<RigaDettaglioMovimentazioneBase> dettagliDisponibili, CriterioScarico criterioScarico)
        {
            // With nothing available, the fictitious rows stay untouched.
            if (dettagliDisponibili.Count == 0)
                return;

            List<RigaDettaglioMovimentazioneBase> listaPreselezione = GetListaPreselezioneDettagli(dettagliDisponibili, criterioScarico);
            int posDettaglio = 0;
            decimal quantitaRestante = parametriDettagli.QuantitaBase;
            // totaleDettagliFittizi is the number of base units not yet backed by a row.
            // Placeholder rows of quantity 1 are appended only when it is positive.
            int totaleDettagliFittizi = (int)parametriDettagli.QuantitaBase - disponibilitaDettagliMaster.Count();
            int count = 0;

            if (totaleDettagliFittizi > 0)
            {
                int c = 0;
                // Rows are appended until there is one per base unit or as many rows as available
                // serials, whichever comes first.
                while (disponibilitaDettagliMaster.Count() < (int)parametriDettagli.QuantitaBase)
                {
                    if (disponibilitaDettagliMaster.Count() - listaPreselezione.Count() >= 0)
                        break;

                    RigaDettaglioMovimentazioneBase filtro = new RigaDettaglioMovimentazioneBase();
                    filtro.QtaGiacenza = 1;
                    filtro.QtaGiacenzaBase = 1;
                    filtro.QtaPresuntoDisponibile = 1;
                    filtro.QtaPresuntoDisponibileBase = 1;
                    filtro.QtaVendibile = 1;
                    filtro.QtaVendibileBase = 1;
                    filtro.IdDocumentoCollegato = parametriDettagli.IdDocumentoCollegato;
                    filtro.IdRigaDocumentoCollegata = parametriDettagli.IdRigaDocumentoCollegata;
                    filtro.TipoDocumentoCollegato = parametriDettagli.TipoDocumentoCollegato;

                    SetDettaglioMovimentazione(parametriDettagli, 1, 1, disponibilitaDettagliMaster, ++c, filtro);
                    c++;
                }
            }

            // count is the number of rows minus the number of available serials, measured after
            // the placeholders were added; a negative value means there are more serials than
            // rows.
            count = disponibilitaDettagliMaster.Count() - listaPreselezione.Count();
            // Walks the rows in list order, giving each the next serial in criterion order and
            // numbering them 1, 2, 3. Each row copies that serial's availability on the chosen
            // index as its detail quantity. The walk stops when quantitaRestante, which drops by
            // one per row, reaches zero or when the serials run out. Example: QuantitaBase 3, one
            // fictitious row and serials S1 to S5: placeholders bring the rows to 3, and they take
            // S1, S2 and S3.
            foreach (RigaDettaglioMovimentazioneBase rigaMovimentazione in disponibilitaDettagliMaster.ToList())
            {
                RigaDettaglioMovimentazioneBase dettaglioDisponibile = listaPreselezione[posDettaglio];

                quantitaRestante--;
                rigaMovimentazione.NrDettaglioMovimentazione = ++posDettaglio;
                rigaMovimentazione.QtaGiacenza = dettaglioDisponibile.QtaGiacenza;
                rigaMovimentazione.QtaGiacenzaBase = dettaglioDisponibile.QtaGiacenzaBase;
                rigaMovimentazione.QtaPresuntoDisponibile = dettaglioDisponibile.QtaPresuntoDisponibile;
                rigaMovimentazione.QtaPresuntoDisponibileBase = dettaglioDisponibile.QtaPresuntoDisponibileBase;
                rigaMovimentazione.QtaVendibile = dettaglioDisponibile.QtaVendibile;
                rigaMovimentazione.QtaVendibileBase = dettaglioDisponibile.QtaVendibileBase;
                rigaMovimentazione.QtaDisponibileNonFatturata = dettaglioDisponibile.QtaDisponibileNonFatturata;
                rigaMovimentazione.QtaDisponibileNonFatturataBase = dettaglioDisponibile.QtaDisponibileNonFatturataBase;
                switch (parametriDettagli.TipoIndiceScaricoAutomatico)
                {
                    case TipoControlloDisponibilita.Giacenza:
                        rigaMovimentazione.QtaDettaglio = dettaglioDisponibile.QtaGiacenza;
                        rigaMovimentazione.QtaDettaglioBase = dettaglioDisponibile.QtaGiacenzaBase;
                        break;
                    case TipoControlloDisponibilita.PresuntoDisponibile:
                        rigaMovimentazione.QtaDettaglio = dettaglioDisponibile.QtaPresuntoDisponibile;
                        rigaMovimentazione.QtaDettaglioBase = dettaglioDisponibile.QtaPresuntoDisponibileBase;
                        break;
                    case TipoControlloDisponibilita.Vendibile:
                        rigaMovimentazione.QtaDettaglio = dettaglioDisponibile.QtaVendibile;
                        rigaMovimentazione.QtaDettaglioBase = dettaglioDisponibile.QtaVendibileBase;
                        break;
                }
                rigaMovimentazione.IdDocumentoCollegato = parametriDettagli.IdDocumentoCollegato;
                rigaMovimentazione.IdRigaDocumentoCollegata = parametriDettagli.IdRigaDocumentoCollegata;
                rigaMovimentazione.TipoDocumentoCollegato = parametriDettagli.TipoDocumentoCollegato;

                CompilaCampiRigaDettaglio(rigaMovimentazione, dettaglioDisponibile);

                if (quantitaRestante == 0)
                {
                    break;
                }
                //Se la quantità da ripartire è superiore alla quantità disponibile
                if (posDettaglio == listaPreselezione.Count())
                    break;
            }

            // With more serials than rows, each unit still unassigned gets a blank placeholder row
            // of quantity 1, numbered after the last position used.
            if (count < 0)
            {
                for (int i = 0; i < quantitaRestante; i++)
                {
                    RigaDettaglioMovimentazioneBase filtro = new RigaDettaglioMovimentazioneBase();
                    filtro.QtaGiacenza = 1;
                    filtro.QtaGiacenzaBase = 1;
                    filtro.QtaPresuntoDisponibile = 1;
                    filtro.QtaPresuntoDisponibileBase = 1;
                    filtro.QtaVendibile = 1;
                    filtro.QtaVendibileBase = 1;
                    filtro.IdDocumentoCollegato = parametriDettagli.IdDocumentoCollegato;
                    filtro.IdRigaDocumentoCollegata = parametriDettagli.IdRigaDocumentoCollegata;
                    filtro.TipoDocumentoCollegato = parametriDettagli.TipoDocumentoCollegato;

                    SetDettaglioMovimentazione(parametriDettagli, 1, 1, disponibilitaDettagliMaster, ++posDettaglio, filtro);
                }
            }

        }

        /// <summary>
        /// Distributes parametriDettagli.Quantita over the rows in criterion order. Lots take what
        /// each row offers on the chosen index, capped by what remains. Serials take one unit per
        /// row whose availability is exactly 1. Rows already carrying a quantity are passed over
        /// unless IsDettaglioFittizio is set. GetListaPreselezioneDettagli renumbers the row
        /// objects as a side effect.
        /// </summary>
        protected void PreselezioneScaricoDettagli(ParametriDettagli parametriDettagli, List<RigaDettaglioMovimentazioneBase> disponibilitaDettagliMaster, CriterioScarico criterioScarico, bool aggiungiDettagliFacoltativi)
        {
            decimal quantita = parametriDettagli.Quantita, quantitaBase = parametriDettagli.QuantitaBase;
            if (disponibilitaDettagliMaster.Count != 0)
            {
                // Example for lots with factor 1 and Quantita 10: availabilities of 6 and 3 in
                // FIFO order give rows of 6 and 3, leaving 1 for the optional-detail step below.
                List<RigaDettaglioMovimentazioneBase> listaPreselezione = GetListaPreselezioneDettagli(disponibilitaDettagliMaster, criterioScarico);
                foreach (RigaDettaglioMovimentazioneBase riga in listaPreselezione)
                {
                    // Every row visited takes the current conversion factor, even if it gets no
                    // quantity.
                    riga.FattoreConversione = parametriDettagli.FattoreConversione;
                    decimal qty = 0, qtaBase = 0;
                    // Availability counts only when it is positive. Otherwise qty and qtaBase stay
                    // 0, which excludes non-fictitious rows below.
                    switch (parametriDettagli.TipoIndiceScaricoAutomatico)
                    {
                        case TipoControlloDisponibilita.Giacenza:
                            if (riga.QtaGiacenza > 0)
                            {
                                qty = riga.QtaGiacenza;
                                qtaBase = riga.QtaGiacenzaBase;
                            }
                            break;
                        case TipoControlloDisponibilita.PresuntoDisponibile:
                            if (riga.QtaPresuntoDisponibile > 0)
                            {
                                qty = riga.QtaPresuntoDisponibile;
                                qtaBase = riga.QtaPresuntoDisponibileBase;
                            }
                            break;
                        case TipoControlloDisponibilita.Vendibile:
                            if (riga.QtaVendibile > 0)
                            {
                                qty = riga.QtaVendibile;
                                qtaBase = riga.QtaVendibileBase;
                            }
                            break;
                    }

                    if (parametriDettagli.GestitoLotti && parametriDettagli.LottiScaricoAutomatico)
                    {
                        // A fictitious row is always processed. With no positive availability it
                        // gets 0 and leaves the remainder unchanged.
                        if (((riga.QtaDettaglio == 0 && riga.QtaDettaglioBase == 0) && (qty > 0 && qtaBase > 0)) || riga.IsDettaglioFittizio)
                        {
                            // Row and base quantities are capped independently against what
                            // remains of each.
                            riga.QtaDettaglio = qty <= quantita ? qty : quantita;
                            riga.QtaDettaglioBase = qtaBase <= quantitaBase ? qtaBase : quantitaBase;

                            quantita -= riga.QtaDettaglio;
                            quantitaBase -= riga.QtaDettaglioBase;
                        }
                    }

                    if (parametriDettagli.GestitoMatricole && parametriDettagli.MatricoleScaricoAutomatico)
                    {
                        if (((riga.QtaDettaglio == 0 && riga.QtaDettaglioBase == 0) && (qty > 0 && qtaBase > 0)) || riga.IsDettaglioFittizio)
                        {
                            // A non-fictitious serial takes 1 only when its availability is
                            // exactly 1, otherwise 0. A fictitious row keeps its existing
                            // quantity, which is still subtracted.
                            if (!riga.IsDettaglioFittizio)
                            {
                                riga.QtaDettaglio = qty == 1 ? 1 : 0;
                                riga.QtaDettaglioBase = qtaBase == 1 ? 1 : 0;
                            }
                            quantita -= riga.QtaDettaglio;
                            quantitaBase -= riga.QtaDettaglioBase;
                        }
                    }

                    // The loop stops as soon as the base remainder reaches zero; later rows keep
                    // their quantities untouched.
                    if (quantitaBase <= 0)
                        break;
                }
            }

            // Leftover quantity becomes optional details only when aggiungiDettagliFacoltativi is
            // set and details are not mandatory. Serials get one row of 1 per remaining base unit,
            // numbered after the current count: 7 rows with 2 units left add rows 8 and 9. Lots
            // put the whole remainder on the first fictitious row, replacing its quantity, or on a
            // new row when there is none.
            if (aggiungiDettagliFacoltativi && quantitaBase > 0 && !parametriDettagli.DettagliMovimentazioneObbligatori)
            {
                int countMovimentazione = disponibilitaDettagliMaster.Count();
                if (parametriDettagli.GestitoMatricole)
                {
                    for (int i = countMovimentazione + 1; i <= countMovimentazione + quantitaBase; i++)
                    {
                        SetDettaglioMovimentazione(parametriDettagli, 1, 1, disponibilitaDettagliMaster, i);
                    }
                }
                else
                {
                    RigaDettaglioMovimentazioneBase riga = disponibilitaDettagliMaster.Where(a => a.IsDettaglioFittizio).FirstOrDefault();
                    if (riga != null)
                    {
                        riga.QtaDettaglio = quantita;
                        riga.QtaDettaglioBase = quantitaBase;
                    }
                    else
                        SetDettaglioMovimentazione(parametriDettagli, quantita, quantitaBase, disponibilitaDettagliMaster, countMovimentazione + 1);
                }
            }
        }

        /// <summary>
        /// Copies the full combination with its descriptions, the dates, the discharge criterion
        /// and the year from dettaglioOrigine onto the target row. It sets
        /// DettaglioFittizioDaImportazione, which keeps the row out of the cut in
        /// RimuoviLottiNonRichiestiPrivate. Quantities, numbers and linked-document ids are left to
        /// the caller.
        /// </summary>
        private void CompilaCampiRigaDettaglio(RigaDettaglioMovimentazioneBase rigaDettaglioFittizio, RigaDettaglioMovimentazioneBase dettaglioOrigine)
        {
            rigaDettaglioFittizio.IdLotto = dettaglioOrigine.IdLotto;
            rigaDettaglioFittizio.Lotto = dettaglioOrigine.Lotto;
            rigaDettaglioFittizio.IdMatricola = dettaglioOrigine.IdMatricola;
            rigaDettaglioFittizio.Matricola = dettaglioOrigine.Matricola;
            rigaDettaglioFittizio.IdCoordinataX = dettaglioOrigine.IdCoordinataX;
            rigaDettaglioFittizio.CoordinataX = dettaglioOrigine.CoordinataX;
            rigaDettaglioFittizio.IdCoordinataY = dettaglioOrigine.IdCoordinataY;
            rigaDettaglioFittizio.CoordinataY = dettaglioOrigine.CoordinataY;
            rigaDettaglioFittizio.IdCoordinataW = dettaglioOrigine.IdCoordinataW;
            rigaDettaglioFittizio.CoordinataW = dettaglioOrigine.CoordinataW;
            rigaDettaglioFittizio.IdCoordinataZ = dettaglioOrigine.IdCoordinataZ;
            rigaDettaglioFittizio.CoordinataZ = dettaglioOrigine.CoordinataZ;
            rigaDettaglioFittizio.IdVariante1 = dettaglioOrigine.IdVariante1;
            rigaDettaglioFittizio.Variante1 = dettaglioOrigine.Variante1;
            rigaDettaglioFittizio.IdVariante2 = dettaglioOrigine.IdVariante2;
            rigaDettaglioFittizio.Variante2 = dettaglioOrigine.Variante2;
            rigaDettaglioFittizio.IdVariante3 = dettaglioOrigine.IdVariante3;
            rigaDettaglioFittizio.Variante3 = dettaglioOrigine.Variante3;
            rigaDettaglioFittizio.IdVariante4 = dettaglioOrigine.IdVariante4;
            rigaDettaglioFittizio.Variante4 = dettaglioOrigine.Variante4;
            rigaDettaglioFittizio.IdVariante5 = dettaglioOrigine.IdVariante5;
            rigaDettaglioFittizio.Variante5 = dettaglioOrigine.Variante5;
            rigaDettaglioFittizio.Attributo = dettaglioOrigine.Attributo;
            rigaDettaglioFittizio.Commessa = dettaglioOrigine.Commessa;
            rigaDettaglioFittizio.SottoCommessa = dettaglioOrigine.SottoCommessa;
            rigaDettaglioFittizio.DataCarico = dettaglioOrigine.DataCarico;
            rigaDettaglioFittizio.DataProduzione = dettaglioOrigine.DataProduzione;
            rigaDettaglioFittizio.DataScadenza = dettaglioOrigine.DataScadenza;
            rigaDettaglioFittizio.CriterioScarico = dettaglioOrigine.CriterioScarico;
            rigaDettaglioFittizio.Anno = dettaglioOrigine.Anno;
            rigaDettaglioFittizio.DettaglioFittizioDaImportazione = true;
        }

        /// <summary>
        /// Metodo che permette di ordinare la preselezione del dettaglio in base al criterio (default FIFO).
        /// </summary>
        /// <param name="disponibilitaDettagliMaster"></param>
        /// <param name="criterioScarico"></param>
        /// <returns></returns>
        protected List<RigaDettaglioMovimentazioneBase> GetListaPreselezioneDettagli(List<RigaDettaglioMovimentazioneBase> disponibilitaDettagliMaster, CriterioScarico criterioScarico)
        {
            List<RigaDettaglioMovimentazioneBase> listaPreselezione = null;

            // FIFO sorts by DataCarico and EXPIRY by DataScadenza. Null dates sort as
            // DateTime.MaxValue, so they go last, and OrderBy is stable, so ties keep the incoming
            // order. Any other criterion returns the same list instance unsorted.
            switch (criterioScarico)
            {
                case CriterioScarico.FIFO:
                    listaPreselezione = disponibilitaDettagliMaster.OrderBy(a => DBHelper.IsNullDate(a.DataCarico) ? DateTime.MaxValue : a.DataCarico).ToList();
                    break;
                case CriterioScarico.EXPIRY:
                    listaPreselezione = disponibilitaDettagliMaster.OrderBy(a => DBHelper.IsNullDate(a.DataScadenza) ? DateTime.MaxValue : a.DataScadenza).ToList();
                    break;
                default:
                    listaPreselezione = disponibilitaDettagliMaster;
                    break;
            }

            //Indice dettaglio lotto
            int nrDettaglioMov = 1;
            // Writes NrDettaglioMovimentazione 1 to n onto the row objects themselves, so the
            // caller's rows carry the new numbers even when a sorted copy is returned.
            listaPreselezione.ForEach(a => a.NrDettaglioMovimentazione = nrDettaglioMov++);

            return listaPreselezione;
        }

        /// <summary>
        /// Returns true when the current-details temp table has no row with a non-zero id or a
        /// non-empty Attributo, CodCommessa or CodSottoCommessa, that is, when every current detail
        /// is blank, and the causale is not a deposit-to-deposit move. An empty table therefore
        /// counts as automatic.
        /// </summary>
        protected bool ScaricoAutomatico(string dettagliPrecedentiTable, ParametriDettagli parametriDettagli, bool depositoPresso = false)
        {
            DataDB db = DataDBFactory.DBCreate();
            string sql = string.Format(@"SELECT COUNT(*) FROM {0} 
                                         WHERE IdLotto != 0 OR IdMatricola != 0 OR
                                               IdCoordinataX != 0 OR IdCoordinataY != 0 OR IdCoordinataZ != 0 OR IdCoordinataW != 0 OR
                                               IdVariante1 != 0 OR IdVariante2 != 0 OR IdVariante3 != 0 OR IdVariante4 != 0 OR IdVariante5 != 0 OR
                                               ISNULL(Attributo,'') <> '' OR ISNULL(CodCommessa,'') <> '' OR ISNULL(CodSottoCommessa,'') <> '' ", dettagliPrecedentiTable);

            return (db.ExecuteScalar<int>(sql) == 0) && !parametriDettagli.Causale1_MovimentoDaDepositoADeposito;
        }

        /// <summary>
        /// Chooses the date at which availability is computed. TipoDataCalcoloDisponibileDettagli
        /// in the company warehouse parameters selects either the document date (the registration
        /// date when the document date is null) or the registration date; any other setting keeps
        /// UserContext.Current.DataApplicazione. A null result also falls back to that application
        /// date. Example: setting DataRegistrazione with a null registration date returns the
        /// application date.
        /// </summary>
        public DateTime DeterminaDataCalcolo(DateTime dataDocumento, DateTime dataRegistrazione)
        {
            DateTime dataCalcolo = UserContext.Current.DataApplicazione;

            ParametriAzienda parametriAzienda = (ParametriAzienda)AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            switch (parametriAzienda.TipoDataCalcoloDisponibileDettagli)
            {
                case TipoDataCalcoloIndiciMagazzino.DataRegistrazioneFatturaDDT:
                    dataCalcolo = DBHelper.IsNullDate(dataDocumento) ? dataRegistrazione : dataDocumento;
                    break;
                case TipoDataCalcoloIndiciMagazzino.DataRegistrazione:
                    dataCalcolo = dataRegistrazione;
                    break;
            }

            if (!DBHelper.IsNullDate(dataCalcolo))
                return dataCalcolo;

            return UserContext.Current.DataApplicazione;
        }
    }
}
