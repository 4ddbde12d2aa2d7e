/*
 * Loads, prepares and saves a depreciating fixed-asset card on top of the base card engine's read
 * and update cycle. The read paths fill the entity from the base class and then attach fiscal-year
 * data, category and history objects, past depreciation and movement rows, and
 * definitive-depreciation flags. Duplication and template reads instead give the entity a fresh
 * progressive code and empty its row lists. Before saving, PrepareUpdate fills defaults and
 * CheckUpdate adds messages. Update then assigns a code to new cards, writes modified serial rows
 * and calls the base save, and only after that rewrites the purchase-document row and the quota
 * tables. Every method works on the shared mBusinessEntity, either through the Entity cast or by
 * casting it directly.
 */
using Pellarex.Common;
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Componente di gestione del Cespite di funzionamento
    /// </summary>
    public class CespitiInAmmortamentoEngine : CardEngineBase
    {
        /// <summary>
        /// Costruttore
        /// </summary>
        protected CespitiInAmmortamentoEngine(string item)
            : base(item)
        {
        }

        /// <summary>
        /// Entità di business
        /// </summary>
        protected CespitiInAmmortamentoEntity Entity { get { return (CespitiInAmmortamentoEntity)mBusinessEntity; } }

        /// <summary>
        /// Blank new card: after the base read, the fiscal year containing the user's application
        /// date supplies the year code and whether that year's depreciation is already done.
        /// Category and historical data start as new empty objects instead of being looked up.
        /// </summary>
        protected override Pellarex.EstroAF.AbstractCardEntity Read()
        {
            base.Read();

            //setto il codice esercizio corrente
            Esercizio esercizio = AlbeTor.GetEsercizio(UserContext.Current.DataApplicazione);
            ((CespitiInAmmortamentoEntity)mBusinessEntity).Esercizio = esercizio.CodiceEsercizio;
            ((CespitiInAmmortamentoEntity)mBusinessEntity).AmmortamentoEsercizioCorrenteDefinitivo = esercizio.AmmortamentoEffettuato;

            ((CespitiInAmmortamentoEntity)mBusinessEntity).SetCategoriaCespite(new CategorieCespiti());
            ((CespitiInAmmortamentoEntity)mBusinessEntity).SetDatiStorici(new DatiStoriciCespite());

            // Called at the end of every read path, so the company-level validity-date switch is
            // read again on each load.
            ImpostaDatiParametri();

            return mBusinessEntity;
        }

        /// <summary>
        /// Existing card: the asset code and category loaded by base.Read drive every later lookup,
        /// so base.Read must stay first. The two definitive-depreciation flags come from the same
        /// query, once without the amount test and once with it.
        /// </summary>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            ((CespitiInAmmortamentoEntity)mBusinessEntity).SetCategoriaCespite(AlbeTor.GetCategorieCespiti(((CespitiInAmmortamentoEntity)mBusinessEntity).Categoria), false);

            // The row queries filter on CodiceCespite, so this call must come after base.Read has
            // filled that code.
            AggiornaRighe();

            Esercizio esercizio = AlbeTor.GetEsercizio(UserContext.Current.DataApplicazione);
            ((CespitiInAmmortamentoEntity)mBusinessEntity).Esercizio = esercizio.CodiceEsercizio;
            ((CespitiInAmmortamentoEntity)mBusinessEntity).AmmortamentoEsercizioCorrenteDefinitivo = esercizio.AmmortamentoEffettuato;

            // When no valid fiscal year contains the application date, historical data are not
            // loaded here.
            if (esercizio.IsValid)
            {
                ((CespitiInAmmortamentoEntity)mBusinessEntity).SetDatiStorici(AlbeTor.GetDatiStoriciCespite(((CespitiInAmmortamentoEntity)mBusinessEntity).CodiceCespite, esercizio.CodiceEsercizio));
            }

            ((CespitiInAmmortamentoEntity)mBusinessEntity).EsisteAmmortamentoDefinitivo = EsisteAmmortamentoDefinitivo(false);
            ((CespitiInAmmortamentoEntity)mBusinessEntity).EsisteAmmortamentoDefinitivoDoppioBinario = EsisteAmmortamentoDefinitivo(true);

            // Stores the data layer's answer on whether this asset code was inserted through the
            // pregresso path.
            CespitiDataLayer dataLayer = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");
            ((CespitiInAmmortamentoEntity)mBusinessEntity).MovimentatoInPregressoCespiti = dataLayer.CespiteInseritoDaPregresso(((CespitiInAmmortamentoEntity)mBusinessEntity).CodiceCespite);

            ImpostaDatiParametri();

            return mBusinessEntity;
        }

        /// <summary>
        /// Duplicating from another entity: the base copy brings over the source's code and rows,
        /// so NuovoModelloDuplica must run afterwards to replace the code and empty the copied
        /// lists.
        /// </summary>
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);

            NuovoModelloDuplica();
            ImpostaDatiParametri();

            return Entity;
        }

        /// <summary>
        /// Same follow-up as ReadFromEntity, applied to a card built from a named template.
        /// </summary>
        protected override Pellarex.EstroAF.AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);

            NuovoModelloDuplica();
            ImpostaDatiParametri();

            return Entity;
        }

        /// <summary>
        /// Reloads the card row straight from CSPCespitiInAmmortamento. The key is the
        /// CodiceCespite already held by the entity. Quota results are then reset to an empty
        /// result, and serial rows are generated again.
        /// </summary>
        protected override AbstractCardEntity ReadRegenerate(object pkValue)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@CodCespite", DataType.String, ((CespitiInAmmortamentoEntity)mBusinessEntity).CodiceCespite));

            // Reads the selected row into the current entity object rather than creating a new
            // one.
            db.ExecuteRead(((CespitiInAmmortamentoEntity)mBusinessEntity), "SELECT * FROM CSPCespitiInAmmortamento WHERE CodCespite = @CodCespite", parameters);

            ((CespitiInAmmortamentoEntity)mBusinessEntity).SetQuoteAmmortamentoCespiti(new QuoteAmmortamentoResult());

            // GetMatricole appends generated rows to whatever RigheMatricole already holds;
            // nothing is removed first.
            GetMatricole();

            return mBusinessEntity;
        }

        /// <summary>
        /// Runs before the save, after the base preparation and before CheckUpdate's messages are
        /// relevant to the user.
        /// </summary>
        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();

            /*memorizzo la percentuale fiscale nella civilistica se civilistica è disabilitato*/
            if (!Entity.AbilitaAmmortamentoCivilistico && Entity.PercentualeCivilistica == 0)
            {
                // Example: civil depreciation disabled, civil percentage 0 and fiscal percentage
                // 12, so civil becomes 12. A nonzero civil percentage is kept even when civil
                // depreciation is disabled.
                Entity.PercentualeCivilistica = Entity.PercentualeFiscale;
            }

            // Only for category type NormaleVeicoliTerreni. Rows are generated when the purchase
            // quantity differs from the number of serial rows; for example, quantity 3 with 2 rows
            // triggers it, while 3 with 3 does not.
            if (Entity.CategorieCespitiEDI.TipoCespite == TipologiaCespite.NormaleVeicoliTerreni
                && Entity.QuantitaAcquisto != Entity.RigheMatricole.Count)
            {
                GetMatricole();
            }
        }

        /// <summary>
        /// Asks the data layer to generate serial rows from the asset code, purchase quantity,
        /// anagrafica, class and subclass, and copies each generated row into a new row of the
        /// entity.
        /// </summary>
        private void GetMatricole()
        {
            CespitiDataLayer cespitiLayer = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");

            List<RigaMatricoleCespiti> matricole = cespitiLayer.GeneraMatricoleCespite(Entity.CodiceCespite, Entity.QuantitaAcquisto, Entity.AnagraficaCespite, Entity.Classe, Entity.Sottoclasse);

            foreach (RigaMatricoleCespiti a in matricole)
            {
                // Each row is created by the collection and added before its fields are set. Only
                // the seven fields below are copied; any other field keeps the value given by
                // CreateRow.
                RigaMatricoleCespiti matricolaCespite = Entity.RigheMatricole.CreateRow();

                Entity.RigheMatricole.Add(matricolaCespite);

                matricolaCespite.Cespite = a.Cespite;
                matricolaCespite.idMatricola = a.idMatricola;
                matricolaCespite.Matricola = a.Matricola;
                matricolaCespite.Note = a.Note;
                matricolaCespite.NumeroSerie = a.NumeroSerie;
                matricolaCespite.NumeroSerieGenerale = a.NumeroSerieGenerale;
                matricolaCespite.Ubicazione = a.Ubicazione;
            }
        }

        /// <summary>
        /// Checks run only when civil depreciation is enabled. Categories managed by useful life
        /// are checked on dates; all other categories are checked on percentages.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            CespitiDataLayer layer = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");

            if (((CespitiInAmmortamentoEntity)mBusinessEntity).AbilitaAmmortamentoCivilistico)
            {
                if (Entity.CategorieCespitiEDI.GestitoAVitaUtile)
                {
                    // The data layer decides whether the useful-life start date is valid against
                    // the purchase date. A failure adds an Error-type message with index -1.
                    if (!layer.CheckDatiVitaUtile(Entity.DataAcquisto, Entity.DataInizioVitaUtile))
                    {
                        messageList.Add(new MessageItem("Inserire la Data Inizio Vita Utile nello stesso esercizio della data acquisto", -1, MessageType.Error));
                    }
                }
                else
                {
                    // Only informational. For example, civil 10 against fiscal 12 adds the
                    // message; 12 against 12 does not.
                    if (Entity.PercentualeCivilistica < Entity.PercentualeFiscale)
                    {
                        messageList.Add(new MessageItem("La percentuale civilistica di default è minore della percentuale fiscale", -1, MessageType.Info));
                    }
                }
            }
        }

        /// <summary>
        /// All writes go through the db passed in. The order is state-specific work, then modified
        /// serial rows, then the base save, then the purchase document and quotas.
        /// </summary>
        protected override void Update(DataDB db)
        {
            CespitiDataLayer dataLayer = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");

            switch (((CespitiInAmmortamentoEntity)mBusinessEntity).EntityState)
            {
                // New cards that are not flagged DaPregressoSpeseManutenzione get a progressive
                // code from the data layer. Cards with that flag keep the code they already have.
                case CardEntityState.Added:
                    {
                        //creo il cespite solo se non è dal pregresso
                        if (!((CespitiInAmmortamentoEntity)mBusinessEntity).DaPregressoSpeseManutenzione)
                        {
                            // Overwrites any code already on the entity, including the one
                            // computed by NuovoModelloDuplica.
                            Entity.CodiceCespite = dataLayer.CreaProgressivoCespite(Entity.AnagraficaCespite, db);

                            if (((CespitiInAmmortamentoEntity)mBusinessEntity).QuoteAmmortamentoCespiti != null)
                            {
                                //aggiorno il codice cespite all'interno delle varie quote
                                if (((CespitiInAmmortamentoEntity)mBusinessEntity).QuoteAmmortamentoCespiti.QuoteFiscali != null)
                                {
                                    // Each quota set receives the new code only if the card was
                                    // imported from XML or the set already carries a non-blank
                                    // code. Otherwise a blank code stays blank. The same rule
                                    // applies to the financial and civil sets below.
                                    if (Entity.ImportatoDaXml || !string.IsNullOrWhiteSpace(((CespitiInAmmortamentoEntity)mBusinessEntity).QuoteAmmortamentoCespiti.QuoteFiscali.Cespite))
                                    {
                                        ((CespitiInAmmortamentoEntity)mBusinessEntity).QuoteAmmortamentoCespiti.QuoteFiscali.Cespite = ((CespitiInAmmortamentoEntity)mBusinessEntity).CodiceCespite;
                                    }
                                }
                                //piani finanziari
                                if (((CespitiInAmmortamentoEntity)mBusinessEntity).QuoteAmmortamentoCespiti.QuoteFinanziarie != null)
                                {
                                    if (Entity.ImportatoDaXml || !string.IsNullOrWhiteSpace(((CespitiInAmmortamentoEntity)mBusinessEntity).QuoteAmmortamentoCespiti.QuoteFinanziarie.Cespite))
                                    {
                                        Entity.QuoteAmmortamentoCespiti.QuoteFinanziarie.Cespite = Entity.CodiceCespite;
                                    }
                                }
                                //civilistiche
                                if (((CespitiInAmmortamentoEntity)mBusinessEntity).QuoteAmmortamentoCespiti.QuoteCivilistiche != null)
                                {
                                    if (Entity.ImportatoDaXml || !string.IsNullOrWhiteSpace(((CespitiInAmmortamentoEntity)mBusinessEntity).QuoteAmmortamentoCespiti.QuoteCivilistiche.Cespite))
                                    {
                                        Entity.QuoteAmmortamentoCespiti.QuoteCivilistiche.Cespite = Entity.CodiceCespite;
                                    }
                                }
                            }
                        }
                        break;
                    }
                // Historical data are deleted before base.Update removes the card itself.
                case CardEntityState.Deleted:
                    {
                        dataLayer.CancellaDatiStoriciCespite(Entity.CodiceCespite, db);
                        break;
                    }
            }

            // Runs for every entity state and passes only the serial rows whose state is Modified.
            dataLayer.AggiornaDatiMatricole(Entity.RigheMatricole.Where(a => a.State == EntityState.Modified).ToList(), db);

            // The card row itself is written here, after the code has been assigned and before the
            // dependent updates below.
            base.Update(db);

            // Deleted or unchanged cards skip the purchase document and the quota writes.
            if (((CespitiInAmmortamentoEntity)mBusinessEntity).EntityState == CardEntityState.Added
                || ((CespitiInAmmortamentoEntity)mBusinessEntity).EntityState == CardEntityState.Modified)
            {
                // Writes the card's category, class, subclass and code into the purchase document
                // row it came from.
                AggiornaDocumentodiAcquisto(db);

                if (((CespitiInAmmortamentoEntity)mBusinessEntity).QuoteAmmortamentoCespiti != null)
                {
                    // Only one of the fiscal or financial quota sets is written, chosen by
                    // TipoAmmortamento. The civil set is written in addition when civil
                    // depreciation is enabled.
                    if (((CespitiInAmmortamentoEntity)mBusinessEntity).TipoAmmortamento == TipoAmmortamentoFiscaleFinanziario.Fiscale)
                    {
                        dataLayer.UpdateQuoteAmmortamentoFiscali(db, ((CespitiInAmmortamentoEntity)mBusinessEntity).QuoteAmmortamentoCespiti.QuoteFiscali, false);
                    }
                    else
                    {
                        dataLayer.UpdateQuoteAmmortamentoFinanziarie(db, ((CespitiInAmmortamentoEntity)mBusinessEntity).QuoteAmmortamentoCespiti.QuoteFinanziarie, false);
                    }
                    if (((CespitiInAmmortamentoEntity)mBusinessEntity).AbilitaAmmortamentoCivilistico)
                    {
                        dataLayer.UpdateQuoteAmmortamentoCivilistiche(db, ((CespitiInAmmortamentoEntity)mBusinessEntity).QuoteAmmortamentoCespiti.QuoteCivilistiche, false);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the company parameter into the entity so the card knows whether validity dates
        /// are managed.
        /// </summary>
        private void ImpostaDatiParametri()
        {
            Entity.AbilitaGestioneDateValidita = AlbeTor.GetParametriAzienda().AbilitaGestioneDateValidita;
        }

        /// <summary>
        /// Prepares a copied card as a new asset. It computes the next code from the anagrafica,
        /// fills the category if it is missing, and empties depreciation, movement, history and
        /// serial data.
        /// </summary>
        private void NuovoModelloDuplica()
        {
            //imposto con il nuovo codice progressivo
            if (!string.IsNullOrWhiteSpace(Entity.AnagraficaCespite))
            {
                AnagraficaCespiti anagrafica = AlbeTor.GetAnagraficaCespiti(Entity.AnagraficaCespite);
                // An invalid anagrafica leaves the code and category as copied.
                if (anagrafica.IsValid)
                {
                    //trasformo il numero in stringa
                    string progressivo = (anagrafica.ProgressivoCespite + 1).ToString();
                    // Example: anagrafica code ABC with progressive 41 gives ABC.00042. PadLeft
                    // never truncates, so progressive 123455 gives ABC.123456.
                    Entity.CodiceCespite = anagrafica.CodiceCespite + "." + (progressivo.PadLeft(5, '0'));
                    // A category already on the entity is kept; only a missing one is taken from
                    // the anagrafica.
                    if (Entity.CategorieCespitiEDI == null)
                    {
                        Entity.SetCategoriaCespite(AlbeTor.GetCategorieCespiti(anagrafica.Categoria));
                    }
                }
            }

            // Fresh empty lists replace the copied fiscal, financial and civil depreciation rows
            // and the movement rows.
            Entity.RigheAmmtiEffettuati = new ObservableList<RigaAmmtiEffettuati>();
            Entity.RigheAmmtiFinanziariEffettuati = new ObservableList<RigaAmmtiEffettuati>();
            Entity.RigheAmmtiCivilisticiEffettuati = new ObservableList<RigaAmmtiEffettuati>();

            Entity.RigheMovimentiCespite = new ObservableList<RigaMovimentiCespite>();
            Entity.SetDatiStorici(new DatiStoriciCespite());

            //rimuovo le matricole che ci sono
            foreach (RigaMatricoleCespiti item in Entity.RigheMatricole.ToList())
            {
                // Rows are removed one by one from a ToList snapshot instead of replacing
                // RigheMatricole with a new list.
                Entity.RigheMatricole.Remove(item);
            }
        }

        /// <summary>
        /// Refreshes the read-only row lists for an existing card. Both methods depend on
        /// CodiceCespite.
        /// </summary>
        private void AggiornaRighe()
        {
            AggiornaRigheAmmortamenti();
            AggiornaRigheMovimenti();
        }

        /// <summary>
        /// Loads every movement row of the asset. Left outer joins keep rows whose header, causal
        /// or counterpart is missing, with nulls in those columns. Rows are ordered newest
        /// registration date first, and ties go to the higher movement id.
        /// </summary>
        private void AggiornaRigheMovimenti()
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            DataParameters par = new DataParameters();

            par.Add(new DataParameter("@CodCespite", DataType.String, ((CespitiInAmmortamentoEntity)mBusinessEntity).CodiceCespite));

            sb.Append("SELECT CSPCespitiMovRighe.IdMovCespite, IdRiga, DataReg, CSPCespitiMovRighe.CodCausale, ");
            sb.Append("Descrizione, Qta, Valore, ValoreBil, CSPCespitiMovRighe.Commento, RagioneSociale ");
            sb.Append("FROM CSPCespitiMovRighe ");
            sb.Append("LEFT OUTER JOIN CSPCespitiMovTesta ON CSPCespitiMovRighe.IdMovCespite = CSPCespitiMovTesta.IdMovCespite ");
            sb.Append("LEFT OUTER JOIN CSPCespitiCausali ON CSPCespitiMovRighe.CodCausale = CSPCespitiCausali.CodCausale ");
            sb.Append("LEFT OUTER JOIN STDAnagrafiche ON CSPCespitiMovTesta.IdAnagrafica = STDAnagrafiche.IdAnagrafica ");
            sb.Append("WHERE CodCespite = @CodCespite ");
            sb.Append("ORDER BY DataReg DESC, CSPCespitiMovRighe.IdMovCespite DESC ");

            // Replaces the list entirely with the query result.
            Entity.RigheMovimentiCespite = db.ExecuteRead<ObservableList<RigaMovimentiCespite>>(sb.ToString(), par);
        }

        /// <summary>
        /// Loads quota rows for fiscal years strictly before the current one. For example, with
        /// current year code 5, codes 1 to 4 are returned.
        /// </summary>
        private void AggiornaRigheAmmortamenti()
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            DataParameters par = new DataParameters();
            Esercizio esercizio = AlbeTor.GetEsercizio(UserContext.Current.DataApplicazione);

            par.Add(new DataParameter("@CodCespite", DataType.String, ((CespitiInAmmortamentoEntity)mBusinessEntity).CodiceCespite));
            par.Add(new DataParameter("@Esercizio", DataType.Int, esercizio.CodiceEsercizio));

            sb.Append("SELECT CSPCespitiQuote.CodCespite, CSPCespitiQuote.Esercizio, QuotaAmmortamento, QuotaAmmortamentoBil, VariazioneFondo, VariazioneFondoBil, NrGGEsercizio, ");
            sb.Append("Rivalutazioni, Svalutazioni, ManutenzioneStraordinaria, AmmodernamentoTrasformazione,  PercAmmtoBil, ");
            sb.Append("FondoDismessoBil, DurataAmmtoBil, PlusvalenzaBil, MinusvalenzaBil, InsussistenzaBil, QuotaPersaPost2003, QuotaAmmortamentoFin, ");
            sb.Append("ContributoConcedente, DurataConcessione ");
            sb.Append("FROM CSPCespitiQuote ");
            // The inner join keeps only years that have both a fiscal row and a civil row.
            sb.Append("INNER JOIN CSPCespitiQuoteBil ON (CSPCespitiQuote.CodCespite = CSPCespitiQuoteBil.CodCespite ");
            sb.Append("AND CSPCespitiQuote.Esercizio = CSPCespitiQuoteBil.Esercizio) ");
            sb.Append("WHERE ((CSPCespitiQuote.CodCespite = @CodCespite ");
            sb.Append("AND CSPCespitiQuote.Esercizio < @Esercizio)) ");

            // The same query and parameters fill both the fiscal and the financial lists.
            Entity.RigheAmmtiEffettuati = db.ExecuteRead<ObservableList<RigaAmmtiEffettuati>>(sb.ToString(), par);
            Entity.RigheAmmtiFinanziariEffettuati = db.ExecuteRead<ObservableList<RigaAmmtiEffettuati>>(sb.ToString(), par);

            sb.Clear();
            // The civil list is driven by CSPCespitiQuoteBil with a left join. ISNULL turns
            // missing fiscal columns into 0, so years that have only a civil row still appear.
            sb.Append("SELECT CSPCespitiQuoteBil.CodCespite, CSPCespitiQuoteBil.Esercizio, ISNULL(QuotaAmmortamento,0) AS QuotaAmmortamento , QuotaAmmortamentoBil, ");
            sb.Append("ISNULL(VariazioneFondo,0) AS VariazioneFondo, VariazioneFondoBil, NrGGEsercizio, ISNULL(Rivalutazioni,0) AS Rivalutazioni, ISNULL(Svalutazioni,0) AS Svalutazioni, ISNULL(ManutenzioneStraordinaria,0) AS ManutenzioneStraordinaria, ");
            sb.Append("ISNULL(AmmodernamentoTrasformazione,0) AS AmmodernamentoTrasformazione,  PercAmmtoBil, FondoDismessoBil, DurataAmmtoBil, PlusvalenzaBil, MinusvalenzaBil,  ");
            sb.Append("InsussistenzaBil, ISNULL(QuotaPersaPost2003,0) AS QuotaPersaPost2003, ISNULL(QuotaAmmortamentoFin,0) AS QuotaAmmortamentoFin, ISNULL(ContributoConcedente,0) AS ContributoConcedente, ISNULL(DurataConcessione,0) AS DurataConcessione ");
            sb.Append("FROM CSPCespitiQuoteBil ");
            sb.Append("LEFT JOIN CSPCespitiQuote ON (CSPCespitiQuote.CodCespite = CSPCespitiQuoteBil.CodCespite AND CSPCespitiQuote.Esercizio = CSPCespitiQuoteBil.Esercizio) ");
            sb.Append("WHERE ((CSPCespitiQuoteBil.CodCespite = @CodCespite AND CSPCespitiQuoteBil.Esercizio < @Esercizio)) ");
            Entity.RigheAmmtiCivilisticiEffettuati = db.ExecuteRead<ObservableList<RigaAmmtiEffettuati>>(sb.ToString(), par);
        }

        /// <summary>
        /// The update matches the purchase row by IdDocAcq and IdRigaAcq. If no row matches,
        /// nothing changes.
        /// </summary>
        private void AggiornaDocumentodiAcquisto(DataDB db)
        {
            DataParameters par = new DataParameters();

            par.Add(new DataParameter("@Categoria", DataType.String, ((CespitiInAmmortamentoEntity)mBusinessEntity).Categoria));
            par.Add(new DataParameter("@Classe", DataType.String, ((CespitiInAmmortamentoEntity)mBusinessEntity).Classe));
            par.Add(new DataParameter("@Sottoclasse", DataType.String, ((CespitiInAmmortamentoEntity)mBusinessEntity).Sottoclasse));
            par.Add(new DataParameter("@IdDocAcq", DataType.Int, ((CespitiInAmmortamentoEntity)mBusinessEntity).IdDocAcq));
            par.Add(new DataParameter("@IdRigaAcq", DataType.Int, ((CespitiInAmmortamentoEntity)mBusinessEntity).IdRigaAcq));
            par.Add(new DataParameter("@CodCespite", DataType.String, ((CespitiInAmmortamentoEntity)mBusinessEntity).CodiceCespite));

            db.ExecuteCommand("UPDATE PASDocRighe SET CodCategoria = @Categoria, CodClasseCespite = @Classe, " +
                              "CodSottoClasseCespite = @Sottoclasse, CodCespite = @CodCespite WHERE IdDoc = @IdDocAcq AND IdRiga = @IdRigaAcq",
                              par);
        }

        /// <summary>
        /// Returns true when any fiscal year from the purchase year onward is marked as
        /// depreciation done and has quota rows for this asset in both tables. With
        /// controllaImporto set, only years whose fiscal and civil quotas differ count.
        /// </summary>
        private bool EsisteAmmortamentoDefinitivo(bool controllaImporto)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            // A null purchase date returns false without querying.
            if (DBHelper.IsNullDate(Entity.DataAcquisto))
            {
                return false;
            }

            // The year code comes from the fiscal year containing the purchase date.
            Esercizio esercizio = AlbeTor.GetEsercizio(Entity.DataAcquisto);

            sb.Append("SELECT Top 1 AmmortamentoEffettuato ");
            sb.Append("FROM STDEsercizi ");
            sb.Append("LEFT JOIN CSPCespitiQuote ON STDEsercizi.CodEsercizio = CSPCespitiQuote.Esercizio ");
            sb.Append("LEFT JOIN CSPCespitiQuoteBil ON STDEsercizi.CodEsercizio = CSPCespitiQuoteBil.Esercizio ");
            sb.Append("Where CodEsercizio >= @codEsercizio AND AmmortamentoEffettuato = 1 AND CSPCespitiQuote.CodCespite = @codCespite ");
            sb.Append("AND CSPCespitiQuoteBil.CodCespite = @codCespite ");

            if (controllaImporto)
            {
                sb.Append("AND QuotaAmmortamento<>QuotaAmmortamentoBil");
            }

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@codCespite", DataType.String, Entity.CodiceCespite));

            if (esercizio.IsValid)
            {
                parameters.Add(new DataParameter("@codEsercizio", DataType.Int, esercizio.CodiceEsercizio));
            }
            else
            {
                // If no valid fiscal year contains the purchase date, its calendar year number is
                // used as the year code instead.
                parameters.Add(new DataParameter("@codEsercizio", DataType.Int, Entity.DataAcquisto.Year));
            }

            DataTable table = new DataTable();
            // Only the row count matters; TOP 1 limits the result to at most one row.
            db.ExecuteRead(table, sb.ToString(), parameters);

            return table.Rows.Count != 0;
        }
    }
}
