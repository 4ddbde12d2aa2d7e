/*
 * Card engine that loads, validates and saves an operating product record held in an
 * AnagraficaProdottiOperativiEntity. A new card runs ReadParametriAggiuntivi, which copies
 * warehouse, analytics and validity-date settings from the company parameters and fills in empty
 * units of measure. Opening an existing card also records whether the product has movements,
 * whether price-list rows use it, and the description as it was loaded. CheckUpdate collects
 * errors and warnings into a MessageList: a code already in use on insert, missing conversion
 * factors, accounts of type Mastro or Gruppo, and a VAT rate that differs from the department's.
 * Update saves through the base class, then on the same DataDB can copy price-list rows and
 * quantity brackets from another product and push a changed description into the bill-of-materials
 * tables.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Magazzino;
using System;
using System.Linq;
using System.Data;
using Pellarex.Common;
using System.Xml.Serialization;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Derived engines can change behaviour through the protected virtual hooks (CheckUpdateMaster,
    /// ReadParametriAggiuntivi, ImpostaAnagraficaDaNuovo, ImpostaAnagraficaDaModifica,
    /// CheckFattoreConversione, CercaFattoreSuUnitaMisuraDefault) and through the public virtual
    /// DuplicaListini.
    /// </summary>
    public class AnagraficaProdottiOperativiEngine : CardEngineBase
    {
        /// <summary>
        /// You are not suppose calling the constructor directly, please call instead AlbeTorCommon.CreateEngine() static method
        /// </summary>
        /// <param name="item"></param>
        protected AnagraficaProdottiOperativiEngine(string item)
            : base(item)
        {

        }

        /// <summary>
        /// This is a direct cast of the base entity, so if mBusinessEntity holds another entity
        /// type, reading this property throws InvalidCastException.
        /// </summary>
        protected AnagraficaProdottiOperativiEntity Entity
        {
            get { return (AnagraficaProdottiOperativiEntity)mBusinessEntity; }
        }

        /// <summary>
        /// Builds a new, empty card. The base call runs first and its return value is ignored; the
        /// lines after it work on mBusinessEntity through Entity.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            base.Read();
            // Because the card is new, ReadParametriAggiuntivi(false) fills the four units of
            // measure that are still empty, provided the entity state is Added.
            ImpostaAnagraficaDaNuovo();

            //Se è attiva la merceologica,
            //imposto il codice merceologico dai parametri azienda
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica) && Entity.ParametriAziendaAnaliticaEDI.GestisciLineaProdotto)
            {
                // The product line code is taken only when the Analitica module is licensed, the
                // same condition under which ReadParametriAggiuntivi has just loaded the analytics
                // parameters.
                Entity.CodLineaProdotto = Entity.ParametriAziendaAnaliticaEDI.CodLineaProdotto;
            }

            var parametriAziendaVendite = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);

            // The company withholding-tax flag is copied onto the entity in both Read overloads,
            // but ReadFromEntity does not set it.
            Entity.AziendaSoggettoRitenutaAccontoAttiva = parametriAziendaVendite.SoggettoARitenutaAccontoAttiva;

            return Entity;
        }

        /// <summary>
        /// Opens an existing product. The base read must load the record first, because every step
        /// after it works from Entity.Articolo and Entity.Descrizione.
        /// </summary>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            // Also sets ProdottoMovimentato and ProdottoMovimentatoProduzione, which callers can
            // use to tell whether the product already has movements.
            ImpostaAnagraficaDaModifica(onlyBrowsing);

            var parametriAziendaVendite = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);

            Entity.AziendaSoggettoRitenutaAccontoAttiva = parametriAziendaVendite.SoggettoARitenutaAccontoAttiva;
           
            // controlla se ci sono listini (presenti in STDListinoRighe) aventi come articolo quello in uso
            CheckPresenzaListini();

            //metto da parte la descrizione perchè se aggiorno la descrizione devo aggiornare anche le distinte
            Entity.DescrizioneOld = Entity.Descrizione;

            // DescrizioneOld is set only here. Update compares against it to decide whether the
            // bill-of-materials descriptions must be rewritten.
            return Entity;
        }

        /// <summary>
        /// Builds a card from another entity. Passing true to ReadParametriAggiuntivi leaves the
        /// units of measure that came from the source as they are.
        /// </summary>
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            ReadParametriAggiuntivi(true);
            // Clears both movement flags so they are not carried over from the source entity.
            Entity.ProdottoMovimentato = false;
            Entity.ProdottoMovimentatoProduzione = false;

            // Nel caso si apra una ANT appena creata, DEVE essere azzerata di default
            AzzeraDefinizioneVariante();
            return Entity;
        }

        /// <summary>
        /// Base checks run first, then the master checks, then the margin-VAT check, so messages
        /// reach messageList in that order.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            CheckUpdateMaster(messageList);
            CheckAliquotaAlMargine(messageList);
        }

        /// <summary>
        /// before calling base.Update(db), you must obtain or synchronize 
        /// all the properties you have set that will saved used in the 
        /// ORM entity (in this function).
        /// </summary>
        protected override void Update(DataDB db)
        {
            // Saves the entity through the base class first; the price-list copy and the
            // description propagation after it run on the same db.
            base.Update(db);

            // DuplicaListini reads Entity.ProdottoDuplicato as the source product, so that must be
            // set whenever DuplicaListini is true.
            if (Entity.DuplicaListini)
            {
                DuplicaListini(db);
            }

            // Se cambio la descrizione di un articolo, viene cambiata in automatico su tutti i modelli in cui è presente il codice in questione.
            if (AlbeTorCommon.GetParametriAziendaDistintaBase(AlbeTor).ModificaDescrizioneLegami && Entity.Descrizione != Entity.DescrizioneOld)
            {
                // A single parameter set serves both UPDATE statements: @CodArt is the product
                // code and @Descrizione is the new description.
                DataParameters prmTestata = new DataParameters();
                prmTestata.Add(new DataParameter("@CodArt", DataType.String, Entity.Articolo));
                prmTestata.Add(new DataParameter("@Descrizione", DataType.String, Entity.Descrizione));
                // Renames every bill-of-materials header whose code equals this product's code.
                var sql = @"UPDATE PRDDistintaTesta
                               SET Descrizione = @Descrizione
                               WHERE CodDistinta = @CodArt";
                db.ExecuteCommand(sql, prmTestata);

                // Renames every link row in which this product appears as a child component. If
                // DescrizioneOld was never set, as on a new card read through Read(), a non-null
                // description counts as changed.
                sql = @"UPDATE PRDDistintaLegami
                               SET Descrizione = @Descrizione
                               WHERE CodFiglio = @CodArt";
                db.ExecuteCommand(sql, prmTestata);
            }
        }

        /// <summary>
        /// Adds nothing for cards in any state other than Added or Modified.
        /// </summary>
        protected virtual void CheckUpdateMaster(MessageList messageList)
        {
            //solo in inserimento e modifica
            if (Entity.EntityState==CardEntityState.Added || Entity.EntityState==CardEntityState.Modified)
            {
                //se sono in inserimento, controllo se è già stato inserito un'anagrafica articolo o servizio con il codice passato
                if (Entity.EntityState == CardEntityState.Added)
                {
                    // The duplicate-code check runs only on insert. It returns null when the code
                    // is free or its TipoArticolo matches none of the handled kinds.
                    MessageItem msgItem = CheckAnagraficaInserita(Entity.Articolo);

                    if (msgItem!=null)
                    {
                        messageList.Add(msgItem);
                    }
                }

                // Skipped entirely when the product uses a variable conversion factor; see
                // CheckFattoreConversione.
                CheckFattoreConversione(messageList);

                //controllo che il conto di vendita non sia un mastro o un gruppo
                var pianoDeiContiVendite = AlbeTorCommon.GetPianoDeiConti(AlbeTor, Entity.ContoVendite);
                // An account that does not resolve (IsValid false) is not reported here. Only
                // resolved accounts of type Mastro or Gruppo produce an error.
                if (pianoDeiContiVendite.IsValid)
                {
                    if (pianoDeiContiVendite.TipoContoContabile==TipoConto.Mastro ||
                        pianoDeiContiVendite.TipoContoContabile==TipoConto.Gruppo)
                    {
                        messageList.Add(
                            new MessageItem("Impossibile selezionare per l'anagrafica un conto di Vendita che sia di tipo Mastro o di tipo Gruppo."
                            , -1, MessageType.Error));                        
                    }
                }

                //controllo che il conto di acquisto non sia un mastro o un gruppo
                var pianoDeiContiAcquisti = AlbeTorCommon.GetPianoDeiConti(AlbeTor, Entity.ContoAcquisti);
                // Same rule as for the sales account, applied to the purchase account, with a
                // separate error message.
                if (pianoDeiContiAcquisti.IsValid)
                {
                    if (pianoDeiContiAcquisti.TipoContoContabile == TipoConto.Mastro ||
                        pianoDeiContiAcquisti.TipoContoContabile == TipoConto.Gruppo)
                    {
                        messageList.Add(
                            new MessageItem("Impossibile selezionare per l'anagrafica un conto di Acquisto che sia di tipo Mastro o di tipo Gruppo."
                            , -1, MessageType.Error));
                    }
                }

                // Controllo se l'aliquota iva dell'anagrafica è diversa dall'aliquota iva del reparto
                // nel caso in cui l'aliquota iva dell'anagrafica  è diversa da quella del reparto,
                // avvisa l'utente del fatto che l'aliquota iva dell'anagrafica verrà utilizzata.
                if (!String.IsNullOrEmpty(Entity.Reparto) && !String.IsNullOrEmpty(Entity.Iva))
                {
                    // Runs only when both the department and the product VAT code are filled in.
                    var repartoArticolo = Pellarex.Common.AlbeTorCommon.GetRepartoArticolo(this.AlbeTor, Entity.Reparto);

                    // A department with no VAT code of its own never triggers the warning, e.g.
                    // department VAT empty and product VAT 22 gives no message.
                    if (repartoArticolo.IsValid && !String.IsNullOrEmpty(repartoArticolo.Iva) && repartoArticolo.Iva != Entity.Iva)
                    {
                        messageList.Add(
                            new MessageItem("L'aliquota iva dell'anagrafica e del reparto sono differenti."
                            , -1, MessageType.Warning));
                    }
                }
            }
        }

        /// <summary>
        /// Copies company warehouse settings (variable conversion factor, number of sales and
        /// purchase discounts) onto the entity. readFromEntity true means the card is built from
        /// another entity, so the unit-of-measure defaults are skipped.
        /// </summary>
        protected virtual void ReadParametriAggiuntivi(bool readFromEntity)
        {
            ParametriAziendaMagazzino paramAz = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            Entity.AbilitaFattoreConversioneVariabile = paramAz.AbilitaFattoreConversioneVariabile;
            Entity.NumeroScontiVendite = paramAz.NumeroScontiVendita;
            Entity.NumeroScontiAcquisti = paramAz.NumeroScontiAcquisto;

            // Each of the four units is defaulted separately and only when it is blank. For
            // example, if UnitaMisuraDefault is KG and only UnitaMisuraVendite is already set, the
            // other three become KG.
            if (!readFromEntity &&  Entity.EntityState == CardEntityState.Added)
            {
                if (String.IsNullOrWhiteSpace(Entity.UnitaMisuraBase))
                {
                    Entity.UnitaMisuraBase = paramAz.UnitaMisuraDefault;
                }

                if (String.IsNullOrWhiteSpace(Entity.UnitaMisuraInventario))
                {
                    Entity.UnitaMisuraInventario = paramAz.UnitaMisuraDefault;
                }

                if (String.IsNullOrWhiteSpace(Entity.UnitaMisuraAcquisti))
                {
                    Entity.UnitaMisuraAcquisti = paramAz.UnitaMisuraDefault;
                }

                if (String.IsNullOrWhiteSpace(Entity.UnitaMisuraVendite))
                {
                    Entity.UnitaMisuraVendite = paramAz.UnitaMisuraDefault;
                }
            }

            // Analytics company parameters are loaded onto the entity only when the Analitica
            // module is licensed.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica) || LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                ReadParametriAnalitica();
            }

            // The end-of-validity date is enabled from the company date-validity setting on every
            // call.
            Entity.AbilitaDataFineValidita = AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita;
        }

        protected virtual void ImpostaAnagraficaDaNuovo()
        {
            // Passes false so a card in the Added state receives the default units of measure.
            ReadParametriAggiuntivi(false);
        }

        protected virtual void ImpostaAnagraficaDaModifica(bool onlyBrowsing)
        {
            // Passes false, but the unit defaults apply only when the entity state is Added, which
            // is not the usual state of a card opened for modification.
            ReadParametriAggiuntivi(false);

            // The data layer is created by name through the engine's factory.
            ArticoloMagazzinoDataLayer dataLayerMag = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
            Entity.ProdottoMovimentato = dataLayerMag.ArticoloMovimentato(Entity.Articolo);
            // Runs the same movement query a second time with true; that result is stored as the
            // production-movement flag.
            Entity.ProdottoMovimentatoProduzione = dataLayerMag.ArticoloMovimentato(Entity.Articolo, true);
        }

        /// <summary>
        /// Opens its own DataDB from the factory and sets ListiniPresenti when at least one
        /// STDListinoRighe row has this product's code.
        /// </summary>
        private void CheckPresenzaListini()
        {
            var db = DataDBFactory.DBCreate();
            string sql = "SELECT COUNT(CodArt) FROM STDListinoRighe WHERE CodArt = @Prodotto";
            DataParameters prm = new DataParameters();
            prm.Add(new DataParameter("Prodotto", DataType.String, Entity.Articolo));
            int count = db.ExecuteScalar<int>(sql, prm);
            // Any count greater than zero means price lists are present; zero rows gives false.
            Entity.ListiniPresenti = count > 0;
        }

        /// <summary>
        /// Copies every price-list row of Entity.ProdottoDuplicato onto Entity.Articolo, then
        /// copies the quantity brackets of those rows. The two statements must run in this order,
        /// because the second one finds the new rows written by the first.
        /// </summary>
        public virtual void DuplicaListini(DataDB db)
        {
            DataParameters prm = new DataParameters();
            prm.Add(new DataParameter("Prodotto", DataType.String, Entity.Articolo));
            // Prodotto is the target product code and ProdottoDuplicato is the source; both
            // statements use them.
            prm.Add(new DataParameter("ProdottoDuplicato", DataType.String, Entity.ProdottoDuplicato));

            // Righe
            string sql = @";WITH CTE_MAX_ID AS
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

            // Copied rows take IdRiga and NrRiga numbered on from the current maximum of their price
            // list and validity. For example, with a maximum IdRiga of 41 the copied rows get 42, 43 and so on.
            db.ExecuteCommand(sql, prm);

            // Qta
            sql = @";WITH CTE_NUOVO_PRODOTTO AS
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

            // The bracket copy pairs each source row with the target row in the same price list
            // and validity that has the same position when both are ordered by IdRiga. For
            // example, source rows with IdRiga 3 and 7 pair with new rows 42 and 43, so the
            // brackets of row 7 attach to row 43. IdRigaQta and NrRigaQta restart from 1 within
            // each row.
            db.ExecuteCommand(sql, prm);
        }
        /// <summary>
        /// Warns without blocking when the product is set for margin VAT but has no VAT code; a
        /// whitespace-only code counts as missing.
        /// </summary>
        private void CheckAliquotaAlMargine(MessageList messageList)
        {
            if (Entity.IvaAlMargine && String.IsNullOrWhiteSpace(Entity.Iva))
            {
                messageList.Add(
                    new MessageItem("Non è stato compilato il campo Aliquota iva. Il codice verrà utilizzato per lo scorporo dell'iva al margine"
                    , -1, MessageType.Warning));
            }
        }

        /// <summary>
        /// Looks the code up in MAGAnagraficaArticoli, whatever its kind, and builds an error
        /// naming that kind with the code in place of {0}. Returns null when no row is found.
        /// </summary>
        private MessageItem CheckAnagraficaInserita(string codArt)
        {
            var db = DataDBFactory.DBCreate();
            DataTable tabella = new DataTable();

            tabella = new DataTable();

            var dbPar = new DataParameter("@codArt", DataType.String, codArt);

            db.ExecuteRead(tabella,
                "SELECT CodArt, TipoArticolo FROM MAGAnagraficaArticoli WHERE CodArt = @codArt", dbPar);

            MessageItem msgItem = null;

            if (tabella.Rows.Count > 0)
            {
                // TipoArticolo is read as Int16 and cast to the enum. A value outside the five
                // handled cases leaves msgItem null, so no error is raised.
                switch ((TipoArticolo)DataTableHelper.GetField<Int16>(tabella.Rows[0], "TipoArticolo"))
                {
                    case TipoArticolo.Articolo:
                        msgItem = new MessageItem("Il codice {0} è già utilizzato come articolo", -1, MessageType.Error, new string[] { codArt });
                        break;
                    case TipoArticolo.Servizio:
                        msgItem = new MessageItem("Il codice {0} è già utilizzato come servizio", -1, MessageType.Error, new string[] { codArt });
                        break;
                    case TipoArticolo.Cespite:
                        msgItem = new MessageItem("Il codice {0} è già utilizzato come cespite", -1, MessageType.Error, new string[] { codArt });
                        break;
                    case TipoArticolo.Costo:
                        msgItem = new MessageItem("Il codice {0} è già utilizzato come costo", -1, MessageType.Error, new string[] { codArt });
                        break;
                    case TipoArticolo.Lavorazione:
                        msgItem = new MessageItem("Il codice {0} è già utilizzato come lavorazione", -1, MessageType.Error, new string[] { codArt });
                        break;
                }
            }
            return msgItem;
        }

        /// <summary>
        /// Each of the sales and purchase units is checked on its own. A unit equal to the base
        /// unit passes. Otherwise it must appear as UnitaMisuraSecondaria in RigheUnitaMisura, or
        /// in the default conversion table, or an error is added. For example, with base KG and
        /// sales CF, no CF row and a default KG/CF pair, the check passes.
        /// </summary>
        protected virtual void CheckFattoreConversione(MessageList messageList)
        {
            if (!Entity.FattoreConversioneVariabile)
            {
                //Se i codici non sono uguali, check approfondito
                if (Entity.UnitaMisuraBase != Entity.UnitaMisuraVendite)
                {
                    //cerco l'u.m. nelle riga
                    if (Entity.RigheUnitaMisura.Where(rigaUnitaMisura => rigaUnitaMisura.UnitaMisuraSecondaria == Entity.UnitaMisuraVendite).Count() == 0)
                    {
                        //poi nelle unità di misura di default
                        if (!CercaFattoreSuUnitaMisuraDefault(Entity.UnitaMisuraVendite, messageList))
                        {
                            messageList.Add(
                                new MessageItem("Manca il fattore di conversione per l'unità di misura di vendita", -1, MessageType.Error));
                        }
                    }
                }
                //Se i codici non sono uguali, check approfondito
                if (Entity.UnitaMisuraBase != Entity.UnitaMisuraAcquisti)
                {
                    //cerco l'u.m. nelle riga
                    if (Entity.RigheUnitaMisura.Where(rigaUnitaMisura => rigaUnitaMisura.UnitaMisuraSecondaria == Entity.UnitaMisuraAcquisti).Count() == 0)
                    {
                        //poi nelle unità di misura di default
                        if (!CercaFattoreSuUnitaMisuraDefault(Entity.UnitaMisuraAcquisti, messageList))
                        {
                            messageList.Add(
                                new MessageItem("Manca il fattore di conversione per l'unità di misura di acquisto", -1, MessageType.Error));
                        }
                    }
                }
            }
        }

        #region Analitiche
        /// <summary>
        /// Passes the company analytics parameters to the entity, which stores them through
        /// SetParametriAziendaAnalitica.
        /// </summary>
        private void ReadParametriAnalitica()
        {
            var paramAzAnalitica = AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor);
            Entity.SetParametriAziendaAnalitica(paramAzAnalitica);
        }
        #endregion

        #region Conversioni

        /// <summary>
        /// Metodo per cercare il fattore di conversione dell'unità di misura secondaria all'interno delle unità di misura di default
        /// </summary>
        /// <param name="codUnMisDerivata">Unità di misura secondaria</param>
        /// <param name="messageList">Messaggi da mostrare in aula</param>
        /// <returns>True se il fattore di conversione è presente</returns>
        protected virtual bool CercaFattoreSuUnitaMisuraDefault(String codUnMisDerivata, MessageList messageList)
        {
            // Opens its own DataDB rather than using one passed in by the caller.
            var db = DataDBFactory.DBCreate();
            DataTable tabella = new DataTable();
            var dbParCUMBase = new DataParameter("@CodUnMisBase", DataType.String, Entity.UnitaMisuraBase);
            var dbParCUMSec = new DataParameter("@CodUnMisSec", DataType.String, codUnMisDerivata);
            DataParameters dbPar = new DataParameters();
            dbPar.Add(dbParCUMBase);
            dbPar.Add(dbParCUMSec);

            // Matches the pair in either direction, so a default row stored as CF to KG also
            // satisfies a base of KG with a secondary unit of CF.
            db.ExecuteRead(tabella, "SELECT FattoreConversione FROM MAGUnitaMisuraDefaultRighe WHERE (CodUnMisBase = @CodUnMisBase AND CodUnMisSec = @CodUnMisSec) OR (CodUnMisBase = @CodUnMisSec AND CodUnMisSec = @CodUnMisBase)",
                dbPar);

            // Only the presence of a row counts; the FattoreConversione value that was read is not
            // returned.
            return tabella.Rows.Count != 0;
        }
        #endregion

        /// <summary>
        /// Nel caso si apra una ANT appena creata, DEVE essere azzerata di default
        /// </summary>
        private void AzzeraDefinizioneVariante()
        {
            // Clears the base variant article, all six separators, the five parameter categories
            // (set to None) and the five variant values.
            Entity.DefinizioneVariante.ArticoloBaseVariante = null;
            Entity.DefinizioneVariante.Separatore1 = null;
            Entity.DefinizioneVariante.Parametro1 = CategorieVarianteArticolo.None;
            Entity.DefinizioneVariante.Separatore2 = null;
            Entity.DefinizioneVariante.Parametro2 = CategorieVarianteArticolo.None;
            Entity.DefinizioneVariante.Separatore3 = null;
            Entity.DefinizioneVariante.Parametro3 = CategorieVarianteArticolo.None;
            Entity.DefinizioneVariante.Separatore4 = null;
            Entity.DefinizioneVariante.Parametro4 = CategorieVarianteArticolo.None;
            Entity.DefinizioneVariante.Separatore5 = null;
            Entity.DefinizioneVariante.Parametro5 = CategorieVarianteArticolo.None;
            Entity.DefinizioneVariante.Separatore6 = null;

            Entity.DefinizioneVariante.VarianteParametro1 = null;
            Entity.DefinizioneVariante.VarianteParametro2 = null;
            Entity.DefinizioneVariante.VarianteParametro3 = null;
            Entity.DefinizioneVariante.VarianteParametro4 = null;
            Entity.DefinizioneVariante.VarianteParametro5 = null;
        }
    }
}
