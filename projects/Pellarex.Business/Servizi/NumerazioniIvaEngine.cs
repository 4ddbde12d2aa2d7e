/*
 * Handles the card for VAT numbering sections, identified by year, VAT register type and section
 * code. Every read path ends in InizializzaValori, which loads company and yearly VAT settings
 * into display-only fields. It also turns the stored three-character receipt-type code into an
 * enum value. PrepareUpdate maps that enum back to the code before saving. CheckUpdate runs a
 * duplicate search on insert, then, on both insert and update, checks the VAT parameters, the
 * self-invoice section's activity code and the separate-activities setting. The margin-scheme
 * warning relies on flags filled at read time.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Data;
using Pellarex.EstroAF.Engines;
using System;
using System.Data;
using System.Text;
using Pellarex.Enum;
using System.Linq;

namespace Pellarex.Servizi
{
    public class NumerazioniIvaEngine : CardEngineBase
    {
        #region Costruttore

        protected NumerazioniIvaEngine(string itemName) : base(itemName)
        { }

        #endregion
        #region Proprietà

        /// <summary>
        /// Casts mBusinessEntity on each access; the cast throws if another entity type is held.
        /// </summary>
        protected NumerazioniIvaEntity Entity
        {
            get { return (NumerazioniIvaEntity)mBusinessEntity; }
        }

        #endregion
        #region Metodi

        protected override AbstractCardEntity Read()
        {
            base.Read();
            UserContext context = UserContext.Current;
            // New records default to the application year, no fee ventilation and an unused
            // section, before the shared initialisation runs with that year.
            Entity.Anno = (short)context.DataApplicazione.Year;
            Entity.TipoVentilazione = TipoCorrispettivo.NoCorrispettivo;
            Entity.SezionaleUtilizzato = false;
            this.InizializzaValori();
            return Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            // Unlike the order numbering engines, the usage lookup also runs when only browsing.
            // It queries by section, register type and year.
            ControlliNumerazioniDataLayer dl = base.CreateDataLayer<ControlliNumerazioniDataLayer>("ControlliNumerazioniDataLayer");
            Entity.SezionaleUtilizzato = dl.SezionaleIvaUtilizzato(Entity.SezionaleIva, Entity.TipoRegistroIva, (int)Entity.Anno);
            this.InizializzaValori();
            return Entity;
        }


        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            // A copied section is treated as unused regardless of the source, then re-initialised
            // from current company settings.
            Entity.SezionaleUtilizzato = false;
            this.InizializzaValori();
            return Entity;
        }

        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            Entity.SezionaleUtilizzato = false;
            this.InizializzaValori();
            return Entity;
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);
            // Only added and modified states are validated here. The duplicate search runs first
            // and only for new records, because an existing record would match itself. Any other
            // state adds nothing beyond the base checks.
            switch (Entity.EntityState)
            {
                case CardEntityState.Added:
                    this.OkInsert(messageList);
                    this.CheckCongruenzaDati(messageList);
                    this.CheckRegimeIvaMetodoGlobale(messageList);
                    break;
                case CardEntityState.Modified:
                    this.CheckCongruenzaDati(messageList);
                    this.CheckRegimeIvaMetodoGlobale(messageList);
                    break;
            }
        }

        private void CheckRegimeIvaMetodoGlobale(MessageList messageList)
        {
            // The RegIvaMargineGlobale flag on the section is compared with
            // ParametriIvaMargineGlobale, which InizializzaValori filled from the year's VAT
            // parameters when the card was read. A mismatch only produces a warning.
            if (Entity.RegIvaMargineGlobale && !Entity.ParametriIvaMargineGlobale)
            {
                string messaggio = string.Format("Attenzione: il Regime Iva Al Margine dei Parametri Iva dell'anno {0} non è a Regime Globale", Entity.Anno);

                messageList.Add(new MessageItem(messaggio, -1, MessageType.Warning));
            }
        }

        /// <summary>
        /// Runs three independent checks in a fixed order, so their messages appear in that order:
        /// VAT parameters, then self-invoice section activity, then the activity code requirement.
        /// </summary>
        private void CheckCongruenzaDati(MessageList messageList)
        {
            this.CheckParametriIva(messageList);
            this.CheckCongruenzaSezionaleAutofattura(messageList);
            this.CheckCodAttivita(messageList);
        }

        private void CheckParametriIva(MessageList messageList)
        {
            ParametriIvaBase parametri;

            // Without an activity code the general parameters for the year are used; with one, the
            // parameters for that activity and year are used.
            if (string.IsNullOrEmpty(Entity.CodAttivita))
            {
                parametri = AlbeTorCommon.GetParametriIva(AlbeTor,Entity.Anno);
            }
            else
            {
                parametri = AlbeTorCommon.GetParametriIvaAttivita(AlbeTor, Entity.Anno, Entity.CodAttivita);
            }


            // The error text depends on the same branch, telling whether the yearly parameters or
            // the activity-specific ones are missing.
            if (!parametri.IsValid)
            {
                if (string.IsNullOrEmpty(Entity.CodAttivita))
                {
                    messageList.Add(new MessageItem("Non sono stati definiti i parametri iva per l'anno. Il sezionale non potrà essere utilizzato nelle registrazioni", -1, MessageType.Error));
                }
                else
                {
                    messageList.Add(new MessageItem("Non sono stati definiti i parametri iva per l'anno all'interno del codice attività selezionato", -1, MessageType.Error));
                }
            }
        }



        private void CheckCodAttivita(MessageList messageList)
        {
            // A warning, not an error, is added when the company keeps separate VAT activities but
            // the section has no activity code.
            if (Entity.GestioneAttivitaSeparate && string.IsNullOrEmpty(Entity.CodAttivita))
            {
                messageList.Add(new MessageItem("La Gestione Attività separate Iva è abilitata, occorre indicare un codice Attività.", -1, MessageType.Warning));
            }
        }

        /// <summary>
        /// Returns true when COGIvaLiquidazioni has any liquidation for the entity's year with
        /// ValoriDefinitivi set to 1. The query filters on year and the definitive flag only.
        /// </summary>
        private bool CheckLiquidazioniDefinitive()
        {
            StringBuilder sqlWhere = new StringBuilder();

            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@Anno", DataType.Int, this.Entity.Anno));
            parameters.Add(new DataParameter("@TipoRegistroIva", DataType.Int, this.Entity.TipoRegistroIva));
            parameters.Add(new DataParameter("@SezionaleIva", DataType.String, this.Entity.SezionaleIva));
            sqlWhere.Append("SELECT TOP 1 IdLiquidazione ");
            sqlWhere.Append("FROM COGIvaLiquidazioni ");
            sqlWhere.Append("WHERE Anno = @Anno AND ");
            sqlWhere.Append("ValoriDefinitivi = 1 ");

            DataTable dt = new DataTable();
            db.ExecuteRead(dt, sqlWhere.ToString(), parameters);
            if (dt.Rows.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Looks for a row in COGNumerazioniIva with the same year, register type and section. The
        /// match is added as a warning carrying the section and year as arguments for the {0} and
        /// {1} placeholders.
        /// </summary>
        private void OkInsert(MessageList messageList)
        {
            StringBuilder sqlWhere = new StringBuilder();

            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@Anno", DataType.Int, Entity.Anno));
            parameters.Add(new DataParameter("@TipoRegistroIva", DataType.Int, Entity.TipoRegistroIva));
            parameters.Add(new DataParameter("@SezionaleIva", DataType.String, Entity.SezionaleIva));

            sqlWhere.Append("SELECT TOP 1 idNumerazione ");
            sqlWhere.Append("FROM COGNumerazioniIva ");
            sqlWhere.Append("WHERE Anno = @Anno AND ");
            sqlWhere.Append("TipoRegIva = @TipoRegistroIva AND ");
            sqlWhere.Append("SezionaleIva = @SezionaleIva ");

            DataTable dt = new DataTable();
            db.ExecuteRead(dt, sqlWhere.ToString(), parameters);
            if (dt.Rows.Count > 0)
            {
                messageList.Add(new MessageItem("Il sezionale {0} è già presente per l'anno {1}."
                    , -1, MessageType.Warning, Entity.SezionaleIva, Entity.Anno.ToString()));
            }
        }

        private void CheckCongruenzaSezionaleAutofattura(MessageList messageList)
        {
            // The check is skipped unless both an activity code and a self-invoice section are
            // set. For example, activity "A" with an empty self-invoice section returns at once.
            if (string.IsNullOrEmpty(Entity.CodAttivita) || (!string.IsNullOrEmpty(Entity.CodAttivita) && string.IsNullOrEmpty(Entity.SezionaleAutofatture)))
            {
                return;
            }

            StringBuilder sqlWhere = new StringBuilder();

            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@SezionaleAutofattura", DataType.String, Entity.SezionaleAutofatture));
            parameters.Add(new DataParameter("@Anno", DataType.Int, Entity.Anno));

            sqlWhere.Append("SELECT CodAttivita ");
            sqlWhere.Append("FROM COGNumerazioniIva ");
            sqlWhere.Append("WHERE Anno = @Anno AND ");
            // The self-invoice section is looked up among rows of register type 2 for the same
            // year.
            sqlWhere.Append("TipoRegIva = 2 AND ");
            sqlWhere.Append("SezionaleIva = @SezionaleAutofattura ");

            DataTable dt = new DataTable();
            db.ExecuteRead(dt, sqlWhere.ToString(), parameters);
            // Only the first returned row is compared. A warning follows when its activity code
            // differs from this section's. No row means no warning.
            if (dt.Rows.Count > 0 && DataTableHelper.GetField<string>(dt.Rows[0], "CodAttivita") != Entity.CodAttivita)
            {
                messageList.Add(new MessageItem("Il sezionale autofattura deve avere lo stesso codice attività del sezionale principale."
                    , -1, MessageType.Warning));
            }
        }

        /// <summary>
        /// Fills the display-only fields from current settings. It is called at the end of every
        /// read path, so these values reflect the settings at read time rather than stored data.
        /// </summary>
        private void InizializzaValori()
        {
            ParametriAziendaContabili parametriAziendali = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);

            Entity.GestioneAttivitaSeparate = parametriAziendali.AttivitaSeparate;

            // The definitive-liquidation flag is computed only when separate activities are on.
            // Otherwise it keeps whatever the read left.
            if (Entity.GestioneAttivitaSeparate)
            {
                Entity.LiquidazioneDefinitivaPeriodo = CheckLiquidazioniDefinitive();
            }

            // A year of 0 skips the yearly VAT parameter lookup, leaving
            // ParametriIvaMargineGlobale unchanged.
            if (Entity.Anno != 0)
            {
                //Verifico se il regime iva al margine è a regime globale

                Entity.ParametriIvaMargineGlobale = AlbeTorCommon.GetParametriIva(AlbeTor, Entity.Anno).RegimeIvaMargine == RegimeIvaMargine.Globale;
            }


            //Inizializzo la proprietà sullo stato del tipo corrispettiva dell'Agenzia delle Entrate
            if (LicenseHelper.IsEnabled(ModuliGestionali.ScontrinoFiscale))
            {
                // Codes "001" to "006" each map to one TipoCorrispettivoAGO value. This is the
                // reverse of the mapping in PrepareUpdate.
                switch (Entity.TipoCorrispettivoAGO)
                {
                    case "001":
                        Entity.TipoCorrispettivoAGOVisualizzato = TipoCorrispettivoAGO.RegistratoreDiCassa;
                        break;
                    case "002":
                        Entity.TipoCorrispettivoAGOVisualizzato = TipoCorrispettivoAGO.ServizioApettobolloAGE;
                        break;
                    case "003":
                        Entity.TipoCorrispettivoAGOVisualizzato = TipoCorrispettivoAGO.AltriDispositivi;
                        break;
                    case "004":
                        Entity.TipoCorrispettivoAGOVisualizzato = TipoCorrispettivoAGO.SenzaDispositivo;
                        break;
                    case "005":
                        Entity.TipoCorrispettivoAGOVisualizzato = TipoCorrispettivoAGO.RegistratoreAutomatico;
                        break;
                    case "006":
                        Entity.TipoCorrispettivoAGOVisualizzato = TipoCorrispettivoAGO.RegistratoreTelematico;
                        break;
                    // Empty or unrecognised codes show as Nessuno, which PrepareUpdate then saves
                    // as an empty string.
                    default:
                        Entity.TipoCorrispettivoAGOVisualizzato = TipoCorrispettivoAGO.Nessuno;
                        break;
                }
            }
            else
            {
                Entity.TipoCorrispettivoAGOVisualizzato = TipoCorrispettivoAGO.Nessuno;
            }
        }

        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();

            // With the fiscal-receipt module licensed, the displayed enum is turned back into its
            // three-character code. Nessuno becomes an empty string.
            if (LicenseHelper.IsEnabled(ModuliGestionali.ScontrinoFiscale))
            {
                switch (Entity.TipoCorrispettivoAGOVisualizzato)
                {
                    case TipoCorrispettivoAGO.Nessuno:
                        Entity.TipoCorrispettivoAGO = string.Empty;
                        break;
                    case TipoCorrispettivoAGO.RegistratoreDiCassa:
                        Entity.TipoCorrispettivoAGO = "001";
                        break;
                    case TipoCorrispettivoAGO.ServizioApettobolloAGE:
                        Entity.TipoCorrispettivoAGO = "002";
                        break;
                    case TipoCorrispettivoAGO.AltriDispositivi:
                        Entity.TipoCorrispettivoAGO = "003";
                        break;
                    case TipoCorrispettivoAGO.SenzaDispositivo:
                        Entity.TipoCorrispettivoAGO = "004";
                        break;
                    case TipoCorrispettivoAGO.RegistratoreAutomatico:
                        Entity.TipoCorrispettivoAGO = "005";
                        break;
                    case TipoCorrispettivoAGO.RegistratoreTelematico:
                        Entity.TipoCorrispettivoAGO = "006";
                        break;
                    // Any enum value without a case leaves the stored code as it was.
                    default:
                        break;
                }
            }
            else
            {
                // Without the module licence the stored code is always cleared, matching the
                // Nessuno display set while reading.
                Entity.TipoCorrispettivoAGO = string.Empty;
            }

        }

        #endregion
    }
}
