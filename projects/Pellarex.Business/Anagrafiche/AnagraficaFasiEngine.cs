/*
 * Loads, checks and saves a card whose code is kept in Entity.Fase and which the new-card Read
 * marks as TipoArticolo.Lavorazione. Both Read overloads fill the entity with company settings
 * read through AlbeTorCommon. The keyed Read also copies description and cost values into the Old
 * fields, which Update later compares against to decide which PRDDistintaFasi rows to rewrite.
 * CheckUpdate adds hourly-cost errors to the base checks, and CheckUpdateMaster adds code-clash
 * and conversion-factor errors according to the entity state. Update saves through the base class,
 * then duplicates price lists and rewrites PRDDistintaFasi on the same DataDB, so the keyed Read
 * has to come first for its change detection to work.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Data;
using System.Linq;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Every member works on Entity, a typed view of the base class's mBusinessEntity.
    /// CheckAnagraficaInserita, CercaFattoreSuDB and CheckPresenzaListini each take a DataDB of
    /// their own from DataDBFactory rather than the one passed to Update.
    /// </summary>
    public class AnagraficaFasiEngine : CardEngineBase
    {
        #region costruttori
        /// <summary>
        /// Protected, so only this class or a derived one can create the engine; item is handed
        /// straight to CardEngineBase.
        /// </summary>
        protected AnagraficaFasiEngine(string item) : base(item)
        {
            
        }
        #endregion costruttori

        #region proprietà
        /// <summary>
        /// A plain cast of mBusinessEntity: if the base class holds an entity of another type,
        /// every access throws InvalidCastException.
        /// </summary>
        protected AnagraficaFasiEntity Entity
        {
            get { return (AnagraficaFasiEntity)mBusinessEntity; }
        }
        #endregion proprietà

        #region override
        /// <summary>
        /// Read for a new card. After the base read it fills the warehouse settings, forces the
        /// article type and NoMagazzino, and copies the validity-date and TipoAttivitaFluida
        /// settings. It takes no Old snapshot.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            base.Read();
            
            ReadParametriAggiuntivi();
            // These two values are set only in this overload; the keyed Read does not touch them.
            Entity.TipoArticolo = TipoArticolo.Lavorazione;
            Entity.NoMagazzino = true;
            Entity.AbilitaDataFineValidita = Common.AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita;
            Entity.TipoAttivitaFluida = Common.AlbeTorCommon.GetParametriAziendaIntegrazioni(AlbeTor).TipoAttivitaFluida;

            // ParametriAziendaAnaliticaEDI is filled only when the Analitica module is licensed;
            // otherwise it stays as the base read left it.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
                Entity.ParametriAziendaAnaliticaEDI = Common.AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor);

            return Entity;
        }

        /// <summary>
        /// Read of an existing card by key. It reapplies the company settings of the new-card Read
        /// except the type and NoMagazzino, sets ListiniPresenti, and snapshots the values that
        /// Update compares against.
        /// </summary>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            var parametriAzienda = Common.AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor);

            ReadParametriAggiuntivi();
            Entity.AbilitaDataFineValidita = Common.AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita;
            Entity.TipoAttivitaFluida = Common.AlbeTorCommon.GetParametriAziendaIntegrazioni(AlbeTor).TipoAttivitaFluida;

            // Runs a COUNT on STDListinoRighe for Entity.Fase; see CheckPresenzaListini.
            CheckPresenzaListini();

            // Snapshot taken right after loading. DescrizioneOld drives
            // ModificaDescrizioneDistintaBase, and the six cost Old fields drive the Sel choice in
            // ModificaCostiDistintaBase. Without these copies Update would compare against
            // whatever the Old fields held before this read.
            Entity.DescrizioneOld = Entity.Descrizione;
            Entity.AnagraficaFasiInterne.ConsideraCostiOrariOld = Entity.AnagraficaFasiInterne.ConsideraCostiOrari;
            Entity.AnagraficaFasiInterne.CostoLavoroMacchinaOld = Entity.AnagraficaFasiInterne.CostoLavoroMacchina;
            Entity.AnagraficaFasiInterne.CostoManodoperaOld = Entity.AnagraficaFasiInterne.CostoManodopera;
            Entity.AnagraficaFasiAttrezzaggio.ConsideraCostiOrariOld = Entity.AnagraficaFasiAttrezzaggio.ConsideraCostiOrari;
            Entity.AnagraficaFasiAttrezzaggio.CostoLavoroMacchinaOld = Entity.AnagraficaFasiAttrezzaggio.CostoLavoroMacchina;
            Entity.AnagraficaFasiAttrezzaggio.CostoManodoperaOld = Entity.AnagraficaFasiAttrezzaggio.CostoManodopera;

            return Entity;
        }

        /// <summary>
        /// The order matters. base.Update writes the card first. Duplication then copies the rows
        /// of ProdottoDuplicato under Entity.Fase. Last, the description and the two cost kinds,
        /// Interna and then Attrezzaggio, go to PRDDistintaFasi. Every step uses the db passed in.
        /// </summary>
        protected override void Update(DataDB db)
        {
            base.Update(db);
            // When the flag is false, no price-list row is copied.
            if (Entity.DuplicaListini)
                DuplicaListini(db);

            // Each of these three calls re-reads the company distinta-base settings and writes
            // nothing when its own switch is off.
            ModificaDescrizioneDistintaBase(db);
            ModificaCostiDistintaBase(db, TipoFaseProduzione.Interna);
            ModificaCostiDistintaBase(db, TipoFaseProduzione.Attrezzaggio);
        }
        /// <summary>
        /// Rewrites Descrizione on every PRDDistintaFasi row with this CodFase, whatever its
        /// TipoFase. It does so only when ModificaDescrizioneLegami is on and the description
        /// differs from DescrizioneOld. Example: loaded as "Taglio" and saved as "Taglio laser",
        /// the rows get "Taglio laser"; saved unchanged, no command runs.
        /// </summary>
        private void ModificaDescrizioneDistintaBase(DataDB db)
        {           
            ParametriAziendaDistintaBase parametriAziendaDB = Common.AlbeTorCommon.GetParametriAziendaDistintaBase(this.AlbeTor);
            string sql = "";
            if(parametriAziendaDB.ModificaDescrizioneLegami && Entity.Descrizione != Entity.DescrizioneOld)
            {
                sql = @"UPDATE PRDDistintaFasi
                        SET Descrizione = @Descrizione
                        WHERE CodFase = @CodFase";

                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("@CodFase", DataType.String, Entity.Fase));
                parameters.Add(new DataParameter("@Descrizione", DataType.String, Entity.Descrizione));

                db.ExecuteCommand(sql, parameters);
            }
        }

        /// <summary>
        /// Virtual, so a derived engine can override it. The base version copies
        /// NumeroScontiAcquisto, NumeroScontiVendita and AbilitaFattoreConversioneVariabile from
        /// ParametriAziendaMagazzino. Both Read overloads call it right after base.Read.
        /// </summary>
        protected virtual void ReadParametriAggiuntivi()
        {
            ParametriAziendaMagazzino magazzino = Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            Entity.NumeroScontiAcquisto = magazzino.NumeroScontiAcquisto;
            Entity.NumeroScontiVendita = magazzino.NumeroScontiVendita;
            Entity.AbilitaFattoreConversioneVariabile = magazzino.AbilitaFattoreConversioneVariabile;
        }

        /// <summary>
        /// Looks up codArt in MAGAnagraficaArticoli and returns an error naming the type under
        /// which the code is already used. It returns null when no row exists or when the stored
        /// type matches none of the five cases.
        /// </summary>
        private MessageItem CheckAnagraficaInserita(string codArt)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable datatable = new DataTable();

            DataParameter param = new DataParameter("@codArt", DataType.String, codArt);
            db.ExecuteRead(datatable, "SELECT CodArt, TipoArticolo FROM MAGAnagraficaArticoli WHERE CodArt = @codArt", param);

            MessageItem mess = null;

            // An empty result leaves mess null, which CheckUpdateMaster reads as no clash.
            if (datatable.Rows.Count > 0)
            {
                // TipoArticolo is read as a short and cast to the enum. A code already stored as
                // Lavorazione is rejected too, so a new card cannot reuse a code of any of these
                // types.
                switch ((TipoArticolo)DataTableHelper.GetField<short>(datatable.Rows[0], "TipoArticolo"))
                {
                    case TipoArticolo.Articolo:
                        mess = new MessageItem("Il codice {0} è già utilizzato come articolo", -1, MessageType.Error, new string[] { codArt });
                        break;

                    case TipoArticolo.Cespite:
                        mess = new MessageItem("Il codice {0} è già utilizzato come cespite", -1, MessageType.Error, new string[] { codArt });
                        break;

                    case TipoArticolo.Costo:
                        mess = new MessageItem("Il codice {0} è già utilizzato come costo", -1, MessageType.Error, new string[] { codArt });
                        break;

                    case TipoArticolo.Servizio:
                        mess = new MessageItem("Il codice {0} è già utilizzato come servizio", -1, MessageType.Error, new string[] { codArt });
                        break;

                    case TipoArticolo.Lavorazione:
                        mess = new MessageItem("Il codice {0} è già utilizzato come lavorazione", -1, MessageType.Error, new string[] { codArt });
                        break;
                }
            }
            return mess;
        }

        /// <summary>
        /// Skipped entirely when the card's factor is variable. Otherwise the sale unit and then
        /// the purchase unit each add an error only when all three hold: the unit differs from
        /// UnitaMisuraBase, no RigheUnitaMisura row has it as secondary unit, and CercaFattoreSuDB
        /// finds no default. Because of the &amp;&amp; order, the database is queried only when the
        /// first two conditions are true. Example: base KG, sale unit PZ, no PZ row and no KG/PZ
        /// default gives the sale-unit error.
        /// </summary>
        private void CheckFattoreConversione(MessageList messageList)
        {
            if (!Entity.FattoreConversioneVariabile)
            {
                //Se l'unità di misura di vendita è diversa dall'unità di misura base deve esistere una riga con quell'unità di misura derivata oppure deve
                //essere presente una riga di default con fattori di conversione riferiti all'unità di misura di vendita
                if (Entity.UnitaMisuraBase != Entity.UnitaMisuraVendite && Entity.RigheUnitaMisura.Where(rigaUnitaMisura => rigaUnitaMisura.UnitaMisuraSecondaria == Entity.UnitaMisuraVendite).Count() == 0 && !CercaFattoreSuDB(Entity.UnitaMisuraVendite, messageList))
                    messageList.Add(new MessageItem("Manca il fattore di conversione per l'unità di misura di vendita", -1, MessageType.Error));
                //Se l'unità di misura di acquisto è diversa dall'unità di misura base deve esistere una riga con quell'unità di misura derivata oppure deve
                //essere presente una riga di default con fattori di conversione riferiti all'unità di misura di acquisto
                if (Entity.UnitaMisuraBase != Entity.UnitaMisuraAcquisti && Entity.RigheUnitaMisura.Where(rigaUnitaMisura => rigaUnitaMisura.UnitaMisuraSecondaria == Entity.UnitaMisuraAcquisti).Count() == 0 && !CercaFattoreSuDB(Entity.UnitaMisuraAcquisti, messageList))
                    messageList.Add(new MessageItem("Manca il fattore di conversione per l'unità di misura di acquisto", -1, MessageType.Error));
            }
        }

        /// <summary>
        /// Each of the two cost blocks, interna and attrezzaggio, is checked only when its
        /// ConsideraCostiOrari is set. A non-zero cost paired with a zero time is an error.
        /// Example: CostoManodopera 25 with TempoManodopera 0 adds the manodopera error, while both
        /// at zero add nothing.
        /// </summary>
        private void CheckCostoOrario(MessageList messageList)
        {
            if (Entity.AnagraficaFasiInterne.ConsideraCostiOrari)
            {
                if (Entity.AnagraficaFasiInterne.CostoManodopera != 0 && Entity.AnagraficaFasiInterne.TempoManodopera == 0)
                    messageList.Add(new MessageItem("In caso di costi orari è necessario inserire un valore di manodopera oraria per la lavorazione interna", -1, MessageType.Error));
                if (Entity.AnagraficaFasiInterne.CostoLavoroMacchina != 0 && Entity.AnagraficaFasiInterne.TempoLavorazione == 0)
                    messageList.Add(new MessageItem("In caso di costi orari è necessario inserire un valore di tempo macchina per la lavorazione interna", -1, MessageType.Error));
            }
            if (Entity.AnagraficaFasiAttrezzaggio.ConsideraCostiOrari)
            {
                if (Entity.AnagraficaFasiAttrezzaggio.CostoManodopera != 0 && Entity.AnagraficaFasiAttrezzaggio.TempoManodopera == 0)
                    messageList.Add(new MessageItem("In caso di costi orari è necessario inserire un valore di manodopera oraria per l'attrezzaggio", -1, MessageType.Error));
                if (Entity.AnagraficaFasiAttrezzaggio.CostoLavoroMacchina != 0 && Entity.AnagraficaFasiAttrezzaggio.TempoLavorazione == 0)
                    messageList.Add(new MessageItem("In caso di costi orari è necessario inserire un valore di tempo macchina per l'attrezzaggio", -1, MessageType.Error));
            }
        }

        /// <summary>
        /// Searches MAGUnitaMisuraDefaultRighe for a default row pairing the base unit with
        /// codUnMisDerivata in either direction, so a PZ→KG row also satisfies a PZ check against
        /// base KG. Any match returns true; the FattoreConversione value itself is never read.
        /// </summary>
        private bool CercaFattoreSuDB(string codUnMisDerivata, MessageList messageList)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable datatable = new DataTable();

            DataParameter codUnMisBaseParam = new DataParameter("@CodUnMisBase", DataType.String, Entity.UnitaMisuraBase);
            DataParameter codUnMisSecParam = new DataParameter("@CodUnMisSec", DataType.String, codUnMisDerivata);
            DataParameters parameters = new DataParameters();
            parameters.Add(codUnMisBaseParam);
            parameters.Add(codUnMisSecParam);

            db.ExecuteRead(datatable, "SELECT FattoreConversione FROM MAGUnitaMisuraDefaultRighe WHERE (CodUnMisBase = @CodUnMisBase AND CodUnMisSec = @CodUnMisSec) OR (CodUnMisBase = @CodUnMisSec AND CodUnMisSec = @CodUnMisBase)", parameters);

            // Zero rows means no default factor, and the caller then adds its error.
            return datatable.Rows.Count != 0;
        }
        /// <summary>
        /// Sets ListiniPresenti to true when STDListinoRighe has at least one row with CodArt equal
        /// to Entity.Fase, and to false when the count is zero.
        /// </summary>
        private void CheckPresenzaListini()
        {
            DataDB db = DataDBFactory.DBCreate();
            string Sql = "SELECT COUNT(CodArt) FROM STDListinoRighe WHERE CodArt = @Prodotto";
            DataParameters dataParameter = new DataParameters();
            dataParameter.Add(new DataParameter("Prodotto", DataType.String, Entity.Fase));
            int nrListini = db.ExecuteScalar<int>(Sql, dataParameter);
            Entity.ListiniPresenti = (nrListini > 0);
        }
        /// <summary>
        /// Copies the price lists of Entity.ProdottoDuplicato to Entity.Fase in two statements:
        /// first the STDListinoRighe rows, then their STDListinoRigheQta rows. The second statement
        /// finds the rows the first one inserted, so the two cannot be swapped.
        /// </summary>
        private void DuplicaListini(DataDB db)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("Prodotto", DataType.String, Entity.Fase));            
            parameters.Add(new DataParameter("ProdottoDuplicato", DataType.String, Entity.ProdottoDuplicato));
            // Copies every price-list row of ProdottoDuplicato to this phase code. The CTE takes
            // the highest IdRiga and NrRiga per price list and validity before the insert runs, so
            // the copied rows get max + 1, max + 2 and so on in their own list. For example, a
            // list whose last row is 57 gets rows 58, 59 and so on.
            string Sql = @";WITH CTE_MAX_ID AS
                            (
	                            SELECT IdRiga = MAX(IdRiga), NrRiga = MAX(NrRiga), IdListino, IdValidita
	                            FROM STDListinoRighe
	                            GROUP BY IdListino, IdValidita
                            )

                            INSERT INTO STDListinoRighe (IdListino, IdValidita, IdRiga, NrRiga, CodArt, CodUnMis, ValoreUnitario,
                                                            PercentualeSconto1, PercentualeSconto2, PercentualeSconto3, PercentualeSconto4,
                                                            ImportoSconto, UtilizzaScalaQta, UltimaModifica)
                            SELECT R.IdListino, R.IdValidita,
                                    CTE_MAX_ID.IdRiga + ROW_NUMBER() OVER(PARTITION BY R.IdListino, R.IdValidita ORDER BY R.IdRiga),
                                    CTE_MAX_ID.NrRiga + ROW_NUMBER() OVER(PARTITION BY R.IdListino, R.IdValidita ORDER BY R.IdRiga),
                                    @Prodotto , R.CodUnMis, R.ValoreUnitario,
                                    R.PercentualeSconto1, R.PercentualeSconto2, R.PercentualeSconto3, R.PercentualeSconto4,
                                    R.ImportoSconto, R.UtilizzaScalaQta, GETDATE()
                            FROM STDListinoRighe R
                            INNER JOIN CTE_MAX_ID ON R.IdListino = CTE_MAX_ID.IdListino AND  R.IdValidita = CTE_MAX_ID.IdValidita 
                            WHERE R.CodArt = @ProdottoDuplicato";
            // From here on, each list and validity that holds the source code also holds new rows
            // for @Prodotto, which the next statement reads through CTE_NUOVO_PRODOTTO.
            db.ExecuteCommand(Sql, parameters);

            // Pairs new rows with source rows by position. Both CTEs number rows 1, 2 and so on by
            // IdRiga within each IdListino and IdValidita, and equal Ordine links them. Example,
            // with no earlier rows for the new code in that list: source rows 10 and 12 became 58
            // and 59. The quantity rows of 10 go to 58 and those of 12 go to 59, and IdRigaQta and
            // NrRigaQta restart at 1 for each row.
            Sql = @";WITH CTE_NUOVO_PRODOTTO AS
                    (
	                    SELECT IdListino, IdValidita, IdRiga, Ordine = ROW_NUMBER() OVER(PARTITION BY IdListino, IdValidita ORDER BY IdRiga)
	                    FROM  STDListinoRighe
	                    WHERE CodArt = @Prodotto
                    ),
                    CTE_ORIGINE AS
                    (
	                    SELECT IdListino, IdValidita, IdRiga, Ordine = ROW_NUMBER() OVER(PARTITION BY IdListino, IdValidita ORDER BY IdRiga)
	                    FROM  STDListinoRighe
	                    WHERE CodArt = @ProdottoDuplicato
                    )


                    INSERT INTO STDListinoRigheQta (IdListino, IdValidita, IdRiga,
                                                    IdRigaQta, 
						                            NrRigaQta,
						                            QtaDa, QtaA, ValoreUnitario, 
						                            PercentualeSconto1, PercentualeSconto2, PercentualeSconto3, PercentualeSconto4,
						                            ImportoSconto)
                    SELECT  CTE_NUOVO_PRODOTTO.IdListino, CTE_NUOVO_PRODOTTO.IdValidita, CTE_NUOVO_PRODOTTO.IdRiga,
                            ROW_NUMBER() OVER(PARTITION BY Q.IdListino, Q.IdValidita, Q.IdRiga ORDER BY Q.IdListino, Q.IdValidita, Q.IdRiga), 
						    ROW_NUMBER() OVER(PARTITION BY Q.IdListino, Q.IdValidita, Q.IdRiga ORDER BY Q.IdListino, Q.IdValidita, Q.IdRiga),
						    Q.QtaDa, Q.QtaA, Q.ValoreUnitario, 
						    Q.PercentualeSconto1, Q.PercentualeSconto2, Q.PercentualeSconto3, Q.PercentualeSconto4,
						    Q.ImportoSconto
                    FROM STDListinoRighe R
                    INNER JOIN STDListinoRigheQta Q ON R.IdListino = Q.IdListino AND R.IdValidita = Q.IdValidita AND R.IdRiga = Q.IdRiga
                    INNER JOIN CTE_ORIGINE ON CTE_ORIGINE.IdListino = R.IdListino AND CTE_ORIGINE.IdValidita = R.IdValidita AND CTE_ORIGINE.IdRiga = R.IdRiga
                    INNER JOIN CTE_NUOVO_PRODOTTO ON CTE_NUOVO_PRODOTTO.IdListino = Q.IdListino AND CTE_NUOVO_PRODOTTO.IdValidita = Q.IdValidita AND CTE_NUOVO_PRODOTTO.Ordine = CTE_ORIGINE.Ordine
                    WHERE R.CodArt = @ProdottoDuplicato";
            // A source row with no quantity rows adds nothing here, because the inner joins drop
            // it.
            db.ExecuteCommand(Sql, parameters);
        }
        /// <summary>
        /// Writes the card's costs for one phase type to the PRDDistintaFasi rows with the same
        /// CodFase and TipoFase, and only when ModificaCostiFasi is on. It compares the current
        /// values with the Old snapshot to choose Sel, then sends one UPDATE that matches that
        /// choice. Any tipoFase other than Interna or Attrezzaggio returns without writing.
        /// </summary>
        private void ModificaCostiDistintaBase(DataDB db, TipoFaseProduzione tipoFase)
        {
            ParametriAziendaDistintaBase parametriAziendaDB = Common.AlbeTorCommon.GetParametriAziendaDistintaBase(this.AlbeTor);
            string sql = "";
            if (parametriAziendaDB.ModificaCostiFasi)
            {
                bool modificaTipoSel;
                bool modificaCostoManoSel;
                bool modificaCostoLavSel;
                bool costiOrariSel;
                decimal costolav;
                int tempolav;
                decimal costomac;
                int tempoman;
                DataParameters parameters = new DataParameters();
                // Both branches fill the same locals from the matching cost block, so the SQL
                // below serves either type. costomac holds CostoManodopera and tempoman holds
                // TempoManodopera.
                if (tipoFase == TipoFaseProduzione.Interna)
                {
                    modificaTipoSel = (Entity.AnagraficaFasiInterne.ConsideraCostiOrari != Entity.AnagraficaFasiInterne.ConsideraCostiOrariOld) ? true : false;
                    modificaCostoManoSel = (Entity.AnagraficaFasiInterne.CostoManodopera != Entity.AnagraficaFasiInterne.CostoManodoperaOld) ? true : false;
                    modificaCostoLavSel = (Entity.AnagraficaFasiInterne.CostoLavoroMacchina != Entity.AnagraficaFasiInterne.CostoLavoroMacchinaOld) ? true : false;
                    costiOrariSel = Entity.AnagraficaFasiInterne.ConsideraCostiOrari;
                    costolav = Entity.AnagraficaFasiInterne.CostoLavoroMacchina;
                    tempolav = Entity.AnagraficaFasiInterne.TempoLavorazione;
                    costomac = Entity.AnagraficaFasiInterne.CostoManodopera;
                    tempoman = Entity.AnagraficaFasiInterne.TempoManodopera;
                }
                else if (tipoFase == TipoFaseProduzione.Attrezzaggio)
                {
                    modificaTipoSel = (Entity.AnagraficaFasiAttrezzaggio.ConsideraCostiOrari != Entity.AnagraficaFasiAttrezzaggio.ConsideraCostiOrariOld) ? true : false;
                    modificaCostoManoSel = (Entity.AnagraficaFasiAttrezzaggio.CostoManodopera != Entity.AnagraficaFasiAttrezzaggio.CostoManodoperaOld) ? true : false;
                    modificaCostoLavSel = (Entity.AnagraficaFasiAttrezzaggio.CostoLavoroMacchina != Entity.AnagraficaFasiAttrezzaggio.CostoLavoroMacchinaOld) ? true : false;
                    costiOrariSel = Entity.AnagraficaFasiAttrezzaggio.ConsideraCostiOrari;
                    costolav = Entity.AnagraficaFasiAttrezzaggio.CostoLavoroMacchina;
                    tempolav = Entity.AnagraficaFasiAttrezzaggio.TempoLavorazione;
                    costomac = Entity.AnagraficaFasiAttrezzaggio.CostoManodopera;
                    tempoman = Entity.AnagraficaFasiAttrezzaggio.TempoManodopera;
                }
                else return;

                // Sel picks the columns to write. It is 1 when ConsideraCostiOrari changed or both
                // costs changed, 2 when only CostoManodopera changed, 3 when only
                // CostoLavoroMacchina changed, and 0 otherwise. Example: only the manodopera cost
                // moves from 20 to 25, so Sel is 2. A change in a time alone leaves Sel at 0; no
                // case then matches and no command runs.
                short Sel = 0;
                if (modificaTipoSel || (modificaCostoManoSel && modificaCostoLavSel))
                {
                    Sel = 1;
                }
                else if (modificaCostoManoSel)
                {
                    Sel = 2;
                }
                else if (modificaCostoLavSel)
                {
                    Sel = 3;
                }

                // Both key parameters are added before the switch, so each UPDATE has them; with
                // Sel 0 they go unused.
                parameters.Add(new DataParameter("@CodFase", DataType.String, Entity.Fase));
                parameters.Add(new DataParameter("@TipoFase", DataType.Int, (short)tipoFase));

                switch (Sel)
                {
                    case 1: //modificato il selettore o entrambi i costi
                        // Hourly mode. Each row keeps its own TempoLav and TempoMan when they are
                        // non-zero and takes the card's time only when its time is 0. The cost
                        // becomes time / 3600 × the card's cost. Example: a row with TempoLav 1800
                        // and @CostoLav 40 gets CostoLav 20. A row with TempoLav 0 and a card
                        // TempoLav of 7200 gets TempoLav 7200 and CostoLav 80.
                        if (costiOrariSel)
                        {
                            sql = @"UPDATE PRDDistintaFasi
                                    SET CostiOrari = 1,
                                        CostoLav = CASE WHEN TempoLav = 0 THEN (CAST(@TempoLav AS DECIMAL(19,8)) / 3600) * @CostoLav ELSE (CAST(TempoLav AS DECIMAL(19,8)) / 3600) * @CostoLav END,
                                        TempoLav = CASE WHEN TempoLav = 0 THEN @TempoLav ELSE TempoLav END,
                                        CostoMan = CASE WHEN TempoMan = 0 THEN (CAST(@TempoMan AS DECIMAL(19,8)) / 3600) * @CostoMan ELSE (CAST(TempoMan AS DECIMAL(19,8)) / 3600) * @CostoMan END,
                                        TempoMan = CASE WHEN TempoMan = 0 THEN @TempoMan ELSE TempoMan END
                                    WHERE CodFase = @CodFase AND TipoFase = @TipoFase";

                            parameters.Add(new DataParameter("@CostoLav", DataType.Double, costolav));
                            parameters.Add(new DataParameter("@TempoLav", DataType.Double, tempolav));
                            parameters.Add(new DataParameter("@CostoMan", DataType.Double, costomac));
                            parameters.Add(new DataParameter("@TempoMan", DataType.Double, tempoman));
                        }
                        else
                        {
                            // Flat mode. The card's costs overwrite CostoLav and CostoMan and
                            // CostiOrari becomes 0; the stored times stay as they are.
                            sql = @"UPDATE PRDDistintaFasi
                                SET CostiOrari = 0,
                                    CostoLav = @CostoLav,
                                    CostoMan = @CostoMan
                                WHERE CodFase = @CodFase AND TipoFase = @TipoFase";

                            parameters.Add(new DataParameter("@CostoLav", DataType.Double, costolav));
                            parameters.Add(new DataParameter("@CostoMan", DataType.Double, costomac));
                        }
                        db.ExecuteCommand(sql, parameters);
                        break;

                    case 2: //modificato il solo costo manodopera
                        if (costiOrariSel)
                        {
                            // Same rule as case 1 for the manodopera columns only; CostoLav and
                            // TempoLav keep their values and CostiOrari is written as 1.
                            sql = @"UPDATE PRDDistintaFasi
                                    SET CostiOrari = 1,
                                        CostoMan = CASE WHEN TempoMan = 0 THEN (CAST(@TempoMan AS DECIMAL(19,8)) / 3600) * @CostoMan ELSE (CAST(TempoMan AS DECIMAL(19,8)) / 3600) * @CostoMan END,
                                        TempoMan = CASE WHEN TempoMan = 0 THEN @TempoMan ELSE TempoMan END
                                    WHERE CodFase = @CodFase AND TipoFase = @TipoFase";

                            parameters.Add(new DataParameter("@CostoMan", DataType.Double, costomac));
                            parameters.Add(new DataParameter("@TempoMan", DataType.Double, tempoman));
                        }
                        else
                        {
                            // Flat mode for the manodopera cost alone. CostiOrari becomes 0 and
                            // CostoLav is left untouched.
                            sql = @"UPDATE PRDDistintaFasi
                                    SET CostiOrari = 0,
                                        CostoMan = @CostoMan
                                    WHERE CodFase = @CodFase AND TipoFase = @TipoFase";

                            parameters.Add(new DataParameter("@CostoMan", DataType.Double, costomac));
                        }
                        db.ExecuteCommand(sql, parameters);
                        break;

                    case 3: //modificato il solo costo lavoro
                        if (costiOrariSel)
                        {
                            // Same hourly rule for the machine columns only. Example: TempoLav 900
                            // with @CostoLav 60 gives CostoLav 15.
                            sql = @"UPDATE PRDDistintaFasi
                                    SET CostiOrari = 1,
                                        CostoLav = CASE WHEN TempoLav = 0 THEN (CAST(@TempoLav AS DECIMAL(19,8)) / 3600) * @CostoLav ELSE (CAST(TempoLav AS DECIMAL(19,8)) / 3600) * @CostoLav END,
                                        TempoLav = CASE WHEN TempoLav = 0 THEN @TempoLav ELSE TempoLav END
                                    WHERE CodFase = @CodFase AND TipoFase = @TipoFase";

                            parameters.Add(new DataParameter("@CostoLav", DataType.Double, costolav));
                            parameters.Add(new DataParameter("@TempoLav", DataType.Double, tempolav));
                        }
                        else
                        {
                            // Flat mode for the machine cost alone. CostiOrari becomes 0 and
                            // CostoMan is left untouched.
                            sql = @"UPDATE PRDDistintaFasi
                                   SET CostiOrari = 0,
                                        CostoLav = @CostoLav
                                   WHERE CodFase = @CodFase AND TipoFase = @TipoFase";

                            parameters.Add(new DataParameter("@CostoLav", DataType.Double, costolav));
                        }
                        db.ExecuteCommand(sql, parameters);
                        break;
                }
            }
        }

        /// <summary>
        /// Extra checks chosen by EntityState. A new card first has its code checked against
        /// MAGAnagraficaArticoli, and both new and modified cards get the conversion-factor check.
        /// Any other state adds nothing.
        /// </summary>
        protected virtual void CheckUpdateMaster(MessageList messageList)
        {
            switch (Entity.EntityState)
            {
                case CardEntityState.Added:
                    MessageItem messageAnagrafica = CheckAnagraficaInserita(Entity.Fase);
                    if (messageAnagrafica != null)
                        messageList.Add(messageAnagrafica);
                    CheckFattoreConversione(messageList);
                    break;
                case CardEntityState.Modified:
                    CheckFattoreConversione(messageList);
                    break;
            }
        }

        /// <summary>
        /// Runs the base checks first and then appends the hourly-cost errors to the same list.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);
            CheckCostoOrario(messageList);
        }
        #endregion override
    }
}
