/*
 * Extends the company parameters card with analytical accounting, bill-of-materials and mail
 * settings that are derived at read time and checked at save time. Read first loads the base
 * parameters and then fills derived fields: the distribution type of the default analytical
 * causale, cost centre and job; the stock causale flags when production is licensed; the quote
 * copies of the default unit-value types; and two existence flags from direct queries. CheckUpdate
 * uses those derived distribution types to warn about mismatches, and it blocks turning off
 * revision management while revisions above 1 exist. Update clears the default flags of three
 * sub-parameter blocks on new records.
 */
using System.Data;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using System.Text;
using Pellarex.Analitica;

namespace Pellarex.Anagrafiche
{
    public class ParametriAziendaAvanzatiEngine : ParametriAziendaEngine
    {
        #region Constructors

        protected ParametriAziendaAvanzatiEngine(string item)
            : base(item)
        {
        }

        #endregion

        #region Properties

        protected ParametriAziendaAvanzatiEntity Entity => mBusinessEntity as ParametriAziendaAvanzatiEntity;

        #endregion

        #region Public and protected methods

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            // leggo i parametri azienda
            base.Read(pkValue, onlyBrowsing);

            // This data layer serves only the existence check that follows.
            var dataLayer = CreateDataLayer<Pellarex.Contabilita.ContabilitaDataLayer>("ContabilitaDataLayer");

            // Controllo se esiste almeno un piano dei conti analitico
            Entity.ParametriAnalitica.EsisteRecordPianoDeiContiAnalitico =
                dataLayer.EsisteRecordPianoDeiContiAnalitico();

            // With no default causale the distribution type is forced to Nessuno. With a code
            // whose lookup is not valid, the type keeps the value already on the entity.
            // CheckUpdate relies on this value to decide whether its coherence warnings apply.
            if (string.IsNullOrWhiteSpace(Entity.ParametriAnalitica.CodCausaleComDefault))
                Entity.ParametriAnalitica.TipoRipartoCausaleAnalitica = TipoRipartoAnalitico.Nessuno;
            else
            {
                var causaleCom =
                    AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor,
                        Entity.ParametriAnalitica.CodCausaleComDefault);
                if (causaleCom.IsValid)
                {
                    Entity.ParametriAnalitica.TipoRipartoCausaleAnalitica = causaleCom.TipoRipartizione;
                }
            }

            // Tipo di riparto del centro di costo
            if (!string.IsNullOrWhiteSpace(Entity.ParametriAnalitica.CDCDefault))
            {
                // As with the causale, an invalid lookup leaves TipoRipartoCdc unchanged, and a
                // blank default skips the lookup entirely.
                var cdc = AlbeTorAnalitica.GetCentroDiCosto(AlbeTor, Entity.ParametriAnalitica.CDCDefault);
                if (cdc.IsValid)
                {
                    Entity.ParametriAnalitica.TipoRipartoCdc = cdc.TipoRiparto;
                }
            }

            // Tipo di riparto della commessa
            if (!string.IsNullOrWhiteSpace(Entity.ParametriAnalitica.CommessaDefault))
            {
                var com = AlbeTorAnalitica.GetCommessa(AlbeTor, Entity.ParametriAnalitica.CommessaDefault);
                if (com.IsValid)
                {
                    Entity.ParametriAnalitica.TipoRipartoCommessa = com.TipoRiparto;
                }
            }

            // The stock causale lookups run only when the production module is licensed. Without
            // it, the two deposit-to-deposit flags keep whatever value they already had.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Produzione))
            {
                // Leggo la causale di carico semilavorati
                var causale = AlbeTorCommon.GetCausaliMagazzino(AlbeTor,
                    Entity.ParametriDistintaBase.CausaleCaricoSemilavorati);
                if (causale.IsValid)
                {
                    Entity.ParametriDistintaBase.CausaleCaricoSemilavorati_MovimentoDepADep =
                        causale.MovimentoDaDepositoADeposito;
                }

                // Leggo la causale di scarico semilavorati
                causale = AlbeTorCommon.GetCausaliMagazzino(AlbeTor,
                    Entity.ParametriDistintaBase.CausaleScaricoSemilavorati);
                if (causale.IsValid)
                {
                    Entity.ParametriDistintaBase.CausaleScaricoSemilavorati_MovimentoDepADep =
                        causale.MovimentoDaDepositoADeposito;
                }
            }

            //Parametri nuova scheda di calcolo preventivi IUP

            Entity.ParametriAnalitica.TipoDefaultValoreUnitarioPreventivo =
                Entity.ParametriAnalitica.TipoDefaultValoreUnitario;
            // Like the assignment above, each quote field is overwritten from its base counterpart
            // on every read. The cost values come first, then the revenue pairs ending in Ricavo.
            Entity.ParametriAnalitica.TipoDefaultValoreUnitarioLavorazioniPreventivo =
                Entity.ParametriAnalitica.TipoDefaultValoreUnitarioLavorazioni;
            Entity.ParametriAnalitica.TipoDefaultValoreUnitarioServiziPreventivo =
                Entity.ParametriAnalitica.TipoDefaultValoreUnitarioServizi;
            Entity.ParametriAnalitica.TipoDefaultValoreUnitarioMatRilevatiPreventivo =
                Entity.ParametriAnalitica.TipoDefaultValoreUnitarioMatRilevati;
            Entity.ParametriAnalitica.TipoDefaultValoreUnitarioPreventivoRicavo =
                Entity.ParametriAnalitica.TipoDefaultValoreUnitarioRicavo;
            Entity.ParametriAnalitica.TipoDefaultValoreUnitarioLavorazioniPreventivoRicavo =
                Entity.ParametriAnalitica.TipoDefaultValoreUnitarioLavorazioniRicavo;
            Entity.ParametriAnalitica.TipoDefaultValoreUnitarioServiziPreventivoRicavo =
                Entity.ParametriAnalitica.TipoDefaultValoreUnitarioServiziRicavo;
            Entity.ParametriAnalitica.TipoDefaultValoreUnitarioMatRilevatiPreventivoRicavo =
                Entity.ParametriAnalitica.TipoDefaultValoreUnitarioMatRilevatiRicavo;


            // controllo se esiste il template mail autorizzazione documenti
            Entity.TemplateFound = false;
            // Both lookups below share one new connection and one DataTable, which is emptied of
            // rows between them.
            var db = DataDBFactory.DBCreate();
            var tabellaTemplate = new DataTable();
            var parametri = new DataParameters();
            parametri.Add(new DataParameter("ItemName", DataType.String, "AutorizzazioneDocumenti"));
            var sqlTemplate = "SELECT IdTemplate FROM SysMailTemplate WHERE ItemName = @ItemName ";
            db.ExecuteRead(tabellaTemplate, sqlTemplate, parametri);

            // Any row for the item name counts as found; the template id itself is not used.
            if (tabellaTemplate.Rows.Count > 0)
            {
                Entity.TemplateFound = true;
            }
            tabellaTemplate.Clear();

            Entity.EsisteMovimentoAnaliticoCDCDettagli = false;
            // TOP 1 turns the query into an existence test. Any line belonging to a movement
            // header with ANADettaglio = 1 sets the flag.
            sqlTemplate = "SELECT TOP 1 ANAMovCdcRighe.IdMovCdc FROM ANAMovCdcRighe " +
                "INNER JOIN ANAMovCdcTesta ON ANAMovCdcTesta.IdMovCdc = ANAMovCdcRighe.IdMovCdc " +
                "WHERE ANAMovCdcTesta.ANADettaglio = 1";
            db.ExecuteRead(tabellaTemplate, sqlTemplate);

            if (tabellaTemplate.Rows.Count > 0)
            {
                Entity.EsisteMovimentoAnaliticoCDCDettagli = true;
            }

            return Entity;
        }

        protected override void Update(DataDB db)
        {
            // On a new record the three blocks are marked non-default before base.Update, so the
            // saved values include this change.
            if (Entity.EntityState == CardEntityState.Added)
            {
                Entity.ParametriDistintaBase.Predefinito = false;
                Entity.ParametriTerzisti.Predefinito = false;
                Entity.ParametriProduzione.Predefinito = false;
            }

            base.Update(db);
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            #region Controlli base

            base.CheckUpdate(messageList);

            if (LicenseHelper.IsEnabled(ModuliGestionali.Produzione))
            {
                #region Distinta Base

                // Disabling revision management is refused while any bill of materials has a
                // revision above 1. For example, a highest IdRevisione of 2 adds an error, while 1
                // or 0 does not.
                if (!Entity.ParametriDistintaBase.GestioneRevisioni)
                {
                    int revisione = CheckMassimaRevisione();

                    if (revisione > 1)
                    {
                        messageList.Add(
                            new MessageItem(
                                "Non è possibile disabilitare la Gestione Revisione della Distinta Base, sono presenti diverse revisioni",
                                -1, MessageType.Error));
                    }

                }

                #endregion
            }
            #endregion

            #region Controlli Specifici

            // testo coerenza tra ripartizione causale e ripartizione cdc
            if (LicenseHelper.IsEnabled(ModuliGestionali.CentriDiCosto))
            {
                // A warning, not an error, is raised when three things hold: the causale has a
                // distribution type, the cost centre is not Entrambi, and the two disagree.
                // Disagreement means cost centre Costi with a causale other than Costo, or Ricavi
                // with a causale other than Ricavo. For example, causale Ricavo with cost centre
                // Costi warns, while a TipoRipartoCdc other than Costi, Ricavi or Entrambi never
                // warns.
                if ((Entity.ParametriAnalitica.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Nessuno)
                    && (Entity.ParametriAnalitica.TipoRipartoCdc !=
                        TipoRipartoCdcCom.Entrambi)
                    && ((Entity.ParametriAnalitica.TipoRipartoCdc == TipoRipartoCdcCom.Costi
                         && Entity.ParametriAnalitica.TipoRipartoCausaleAnalitica !=
                         TipoRipartoAnalitico.Costo) ||
                        (Entity.ParametriAnalitica.TipoRipartoCdc == TipoRipartoCdcCom.Ricavi
                         && Entity.ParametriAnalitica.TipoRipartoCausaleAnalitica !=
                         TipoRipartoAnalitico.Ricavo)))
                {
                    messageList.Add(new MessageItem(
                        "E' presente un incongruenza tra il tipo di ripartizione della causale analitica e il Centro di Costo indicato",
                        -1, MessageType.Warning));
                }

                // testo coerenza tra ripartizione causale e ripartizione commessa
                if ((Entity.ParametriAnalitica.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Nessuno)
                    && (Entity.ParametriAnalitica.TipoRipartoCommessa != TipoRipartoCdcCom.Entrambi)
                    && ((Entity.ParametriAnalitica.TipoRipartoCommessa == TipoRipartoCdcCom.Costi
                         && Entity.ParametriAnalitica.TipoRipartoCausaleAnalitica !=
                         TipoRipartoAnalitico.Costo) ||
                        (Entity.ParametriAnalitica.TipoRipartoCommessa == TipoRipartoCdcCom.Ricavi
                         && Entity.ParametriAnalitica.TipoRipartoCausaleAnalitica !=
                         TipoRipartoAnalitico.Ricavo)))
                {
                    // This applies the same rule as the cost centre check to the job's
                    // TipoRipartoCommessa.
                    messageList.Add(new MessageItem(
                        "E' presente un incongruenza tra il tipo di ripartizione della causale analitica e la Commessa indicata",
                        -1, MessageType.Warning));
                }
            }

            #endregion
        }

        #endregion

        #region Metodi privati

        /// <summary>
        /// Restituisce la revisione massima presente nelle distinte base
        /// </summary>
        /// <returns>Numero della revisione massima, 0 se non ci sono distinte</returns>
        private int CheckMassimaRevisione()
        {
            #region Dichiarazioni

            // The method uses its own connection, because CheckUpdate, its caller, has none to
            // pass.
            var sqlText = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            var dataTableResult = new DataTable();
            var massimaRevisione = 0;
            #endregion

            #region Controllo

            sqlText.Append("SELECT MAX(IdRevisione) AS MassimaRevisione FROM PRDDistintaTesta ");
            db.ExecuteRead(dataTableResult, sqlText.ToString());

            // MAX over the whole table returns one row even when the table is empty, so this test
            // only guards the indexed access to that row.
            if (dataTableResult.Rows.Count > 0)
            {
                massimaRevisione = dataTableResult.Rows[0].GetField<int>("MassimaRevisione");
            }

            #endregion

            return massimaRevisione;
        }

        #endregion
    }
}
