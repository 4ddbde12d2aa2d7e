/*
 * Extends the sales-document engine for intervention documents. It keeps the CRM ticket rows and
 * the ImportatoInIntervento flag in the CRMTicket table consistent through the base load, save and
 * delete steps. It also converts between the intervention dates and separate time fields held as
 * seconds since midnight. Loading from an entity or a template drops every ticket link. Opening
 * for edit splits the times out of the dates, and PrepareUpdate merges them back before saving.
 * Update flags the tickets of the current ticket rows, and DeletePreviousData clears the flag for
 * ticket rows removed from the collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    public class InterventoEngine : DocumentoVenditaEngine
    {
        /// <summary>
        /// Protected, so only derived engines create it; itemName is passed to the base engine
        /// unchanged.
        /// </summary>
        protected InterventoEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// Typed view of mBusinessEntity; the cast throws if the base entity is not an
        /// InterventoEntity.
        /// </summary>
        protected InterventoEntity Entity
        {
            get { return (InterventoEntity)mBusinessEntity; }
        }

        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            // Runs after the base load, so the loaded document starts with no ticket rows and no
            // row pointing at a ticket.
            AzzeraTicket();
            return Entity; 
        }

        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            // Same reset as ReadFromEntity, so a template never carries ticket links into the new
            // document.
            AzzeraTicket();
            return Entity; 
        }

        /// <summary>
        /// Cancella il documento precendetemente esistente in funzione della chiave primaria impostata
        /// </summary>
        /// <param name="db">Connessione al Database</param>
        /// <param name="primaryKeyValue">Valore della chiave primaria</param>
        protected override void DeletePreviousData(DataDB db, object primaryKeyValue)
        {
            base.DeletePreviousData(db, primaryKeyValue);
            DataParameters dataParameters = new DataParameters();

            // Only ticket rows marked as deleted in the collection are reset to not imported; rows
            // still present are handled later by Update.
            if (Entity.RigheInterventoTicket.GetDeleted<RigaInterventiTicket>().Count() > 0)
            {
                UpdateTicket(db, false, Entity.RigheInterventoTicket.GetDeleted<RigaInterventiTicket>());
            }
        }

        protected override void Update(DataDB db)
        {
            base.Update(db);

            if (Entity.RigheInterventoTicket.Count() > 0)
            {
                // Passes false when the whole entity is being deleted, so all its tickets go back
                // to not imported; otherwise every current ticket row is flagged as imported.
                UpdateTicket(db, Entity.EntityState != CardEntityState.Deleted, Entity.RigheInterventoTicket.ToList<RigaInterventiTicket>());
            }
        }

        /// <summary>
        /// Combina date e orari dell'intervento prima del salvataggio
        /// </summary>
        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();
            // Only the date part is passed, so any time already stored on the DateTime is dropped
            // and replaced by the matching Ora value.
            Entity.CodaIntervento.DataInizioAndata = UtilityGestionale.AssegnaOrario(Entity.CodaIntervento.DataInizioAndata.Date, Entity.CodaIntervento.OraInizioAndata);
            Entity.CodaIntervento.DataFineAndata = UtilityGestionale.AssegnaOrario(Entity.CodaIntervento.DataFineAndata.Date, Entity.CodaIntervento.OraFineAndata);
            Entity.CodaIntervento.DataInizioRitorno = UtilityGestionale.AssegnaOrario(Entity.CodaIntervento.DataInizioRitorno.Date, Entity.CodaIntervento.OraInizioRitorno);
            Entity.CodaIntervento.DataFineRitorno = UtilityGestionale.AssegnaOrario(Entity.CodaIntervento.DataFineRitorno.Date, Entity.CodaIntervento.OraFineRitorno);


            Entity.CodaIntervento.DataInizioDurataIntervento = UtilityGestionale.AssegnaOrario(Entity.CodaIntervento.DataInizioDurataIntervento.Date, Entity.CodaIntervento.OraInizioDurataIntervento);
            Entity.CodaIntervento.DataFineDurataIntervento = UtilityGestionale.AssegnaOrario(Entity.CodaIntervento.DataFineDurataIntervento.Date, Entity.CodaIntervento.OraFineDurataIntervento);

        }

        /// <summary>
        /// Legge i parametri di azienda
        /// </summary>
        protected override void LeggiParametriAzienda()
        {
            base.LeggiParametriAzienda();
            // Adds the CRM and warehouse parameters to the settings the base engine has already
            // read.
            Entity.Impostazioni.SetParametriCRM(AlbeTorCommon.GetParametriCRM(AlbeTor));
            Entity.Impostazioni.SetParametriMagazzino(AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor));
        }

        protected override void ImpostaDocumentoInNuovo(bool applicaDefault)
        {
            base.ImpostaDocumentoInNuovo(applicaDefault);
            // A new document starts with all six dates set to the application date of the current
            // user context.
            Entity.CodaIntervento.DataInizioAndata = UserContext.Current.DataApplicazione;
            Entity.CodaIntervento.DataFineAndata = UserContext.Current.DataApplicazione;
            Entity.CodaIntervento.DataInizioRitorno = UserContext.Current.DataApplicazione;
            Entity.CodaIntervento.DataFineRitorno = UserContext.Current.DataApplicazione;

            Entity.CodaIntervento.DataInizioDurataIntervento = UserContext.Current.DataApplicazione;
            Entity.CodaIntervento.DataFineDurataIntervento = UserContext.Current.DataApplicazione;

        }

        protected override void ImpostaDocumentoInModifica(bool onlyBrowsing)
        {
            base.ImpostaDocumentoInModifica(onlyBrowsing);
            // Stores the time as seconds since midnight, dropping seconds; for example, 14:35
            // gives 14*3600 + 35*60 = 52500. PrepareUpdate later merges these values back into the
            // dates.
            Entity.CodaIntervento.OraInizioAndata = Entity.CodaIntervento.DataInizioAndata.Hour * 3600 + Entity.CodaIntervento.DataInizioAndata.Minute * 60;
            Entity.CodaIntervento.OraFineAndata = Entity.CodaIntervento.DataFineAndata.Hour * 3600 + Entity.CodaIntervento.DataFineAndata.Minute * 60;
            Entity.CodaIntervento.OraInizioRitorno = Entity.CodaIntervento.DataInizioRitorno.Hour * 3600 + Entity.CodaIntervento.DataInizioRitorno.Minute * 60;
            Entity.CodaIntervento.OraFineRitorno = Entity.CodaIntervento.DataFineRitorno.Hour * 3600 + Entity.CodaIntervento.DataFineRitorno.Minute * 60;

            Entity.CodaIntervento.OraInizioDurataIntervento = Entity.CodaIntervento.DataInizioDurataIntervento.Hour * 3600 + Entity.CodaIntervento.DataInizioDurataIntervento.Minute * 60;
            Entity.CodaIntervento.OraFineDurataIntervento = Entity.CodaIntervento.DataFineDurataIntervento.Hour * 3600 + Entity.CodaIntervento.DataFineDurataIntervento.Minute * 60;
            // The general supply condition is reloaded only when a code is set, and defaults are
            // not applied, so the values of an existing document are kept.
            if (!String.IsNullOrWhiteSpace(Entity.CodaIntervento.CondizioneGeneraleFornitura))
            {
                // GEAF-1867
                var condizioneGeneraleFornitura = AlbeTorCommon.GetCondizioneGeneraleFornitura(AlbeTor, Entity.CodaIntervento.CondizioneGeneraleFornitura);
                Entity.SetCondizioneGeneraleFornitura(condizioneGeneraleFornitura, applicaDefault: false);
            }

            // Rows imported from an items delivery note (BolleArticoli) are marked as not
            // warehouse rows; other rows keep their flag.
            foreach (var riga in Entity.RigheDocumento)
            {
                // GEAF-4362
                // imposto la riga come non di magazzino nel caso di riga importata da bolla articoli.
                if (riga.RigaImportata)
                {
                    // Finds the evasion detail by IdRiga and takes the first match; an imported
                    // row with no match is left unchanged.
                    var treeRow = ((DocumentoCommonEntity)Entity).DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga).FirstOrDefault();
                    if (treeRow != null)
                    {
                        if (treeRow.TipoDocumentoCollegato == TipologiaDocumento.BolleArticoli)
                        {
                            riga.IsRigaDiMagazzino = false;
                        }
                    }
                }
            }

        }

        protected override void ImpostaDocumentoDaTemplate_Entity()
        {
            base.ImpostaDocumentoDaTemplate_Entity();

        }

        /// <summary>
        /// In questo punto esiste il Master e sono caricati anche gli elementi di riga. 
        /// Possono ancora essere modificati i dati di riga da parte dei derivanti.
        /// Effettua i controlli prima del salvataggio
        /// </summary>
        protected override void CheckUpdateMaster(MessageList messageList)
        {
            base.CheckUpdateMaster(messageList);
        }

        protected override void CheckUpdateSlaves(MessageList messageList)
        {
            base.CheckUpdateSlaves(messageList);
        }

        protected override void GetControparte()
        {
            // The base is not called; the counterpart result is stored in mControparteResult and
            // the document language is taken from it.
            mControparteResult = AlbeTorVendite.GetControparteResult(AlbeTor, Entity);
            Entity.Lingua = mControparteResult.Lingua;
        }

        /// <summary>
        /// Empties the ticket row collection and sets LinkIdTicket to 0 on every document row that
        /// still points at a ticket.
        /// </summary>
        private void AzzeraTicket()
        {
            if (Entity.RigheInterventoTicket.Count() > 0)
            {
                Entity.RigheInterventoTicket.Clear();
            }

            foreach (var riga in Entity.RigheDocumento.Where(a => a.LinkIdTicket != 0))
            {
                riga.LinkIdTicket = 0;
            }
        }

        /// <summary>
        /// Aggiorna il campo importato dei ticket in base all'importazione delle righe interventi o alla cancellazione di esse
        /// </summary>
        /// <param name="db">Connessione al Database</param>
        /// <param name="isSave">True se i ticket risultano importati nell'intervento</param>
        /// <param name="righeInterventi">Righe ticket dell'intervento</param>
        private void UpdateTicket(DataDB db, bool isSave, List<RigaInterventiTicket> righeInterventi)
        {
            // One UPDATE sets the flag for every listed ticket at once. The flag is sent as a
            // parameter and the ids are written inline, so rows 5 and 9 give "IN(5,9)". Callers
            // only call it with at least one row.
            StringBuilder query = new StringBuilder();
            DataParameter dataParameterRigaImportata = new DataParameter("@ImportatoInIntervento", DataType.Boolean, isSave ? true : false);
            query.Append("UPDATE CRMTicket SET ImportatoInIntervento = @ImportatoInIntervento ");
            query.AppendFormat("WHERE CRMTicket.IdTicket IN({0}) ", ComponiListaIdTicket(righeInterventi));
            db.ExecuteCommand(query.ToString(), dataParameterRigaImportata);
        }

        /// <summary>
        /// Joins the ticket ids with commas. The first id starts the string and each later one is
        /// appended after a comma; for example 3, 7, 12 gives "3,7,12". An empty list gives an
        /// empty string.
        /// </summary>
        private string ComponiListaIdTicket(List<RigaInterventiTicket> righeInterventi)
        {
            string descrizione = string.Empty;
            foreach (RigaInterventiTicket riga in righeInterventi)
            {
                if (string.IsNullOrWhiteSpace(descrizione))
                {
                    descrizione = riga.IdTicket.ToString();
                }
                else
                {
                    descrizione = descrizione + "," + riga.IdTicket.ToString();
                }
            }

            return descrizione;

        }

        /// <summary>
        /// Reads the CRM parameters again on every call and returns only their
        /// GestioneAnaliticaInterventi flag.
        /// </summary>
        private Boolean LeggiGestioneAnaliticaInterventi()
        {
            return AlbeTorCommon.GetParametriCRM(AlbeTor).GestioneAnaliticaInterventi;
        }
    }
}
