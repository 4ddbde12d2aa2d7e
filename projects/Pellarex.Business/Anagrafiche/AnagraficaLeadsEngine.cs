/*
 * Specializes the generic registry engine for lead records. Each read path runs the base read
 * first and then sets lead-specific fields from company parameters. On save it adds a duplicate
 * check on the old code and cleans up mail-send rows tied to reference rows. Id numbering and the
 * system counter go through data-layer methods specific to leads. New records get a fresh GUID as
 * Id and transport-cost defaults that depend on whether the Trasporti module is licensed.
 */
using System;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using System.Data;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Anagrafiche
{
    public class AnagraficaLeadsEngine : AnagraficaEngine
    {
        protected AnagraficaLeadsEngine(string item)
            : base(item) { }

        /// <summary>
        /// Direct cast of the base entity, so a non-null entity of another type throws
        /// InvalidCastException here and in every member that uses Entity.
        /// </summary>
        protected AnagraficaLeadsEntity Entity { get { return (AnagraficaLeadsEntity)mBusinessEntity; } }

        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            // Set after the base call, so the entity ends with the current user context's
            // application date as DataContatto.
            Entity.AltriDati.DataContatto = UserContext.Current.DataApplicazione;
            return Entity;
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);
            // The old-code check runs only for new records, and a blank or whitespace-only
            // VecchioCodice skips the lookup.
            if (Entity.EntityState == CardEntityState.Added)
            {
                // se l'anagrafica e' nuova verifichiamo che anche il vecchio codice sia unico
                AnagraficheDataLayer dataLayer = CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer");
                if (!string.IsNullOrWhiteSpace(Entity.AltriDati.VecchioCodice))
                {
                    if (dataLayer.TrovaVecchioCodice(TipoAnagrafica.Lead, Entity.IdAnagrafica, Entity.AltriDati.VecchioCodice))
                    {
                        // A duplicate is reported as MessageType.Info and tied to the field path
                        // Dati.VecchioCodice.
                        messageList.Add(new MessageItem("Il Vecchio Codice indicato è già presente in anagrafica", -1, "Dati.VecchioCodice", MessageType.Info));                        
                            
                    }                        
                }                
            }
        }

        protected override AbstractCardEntity Read()
        {
            base.Read();
            // Only the new-record and template reads assign a fresh GUID Id; reads by key and from
            // another entity keep the Id the base produced.
            Entity.Id = Guid.NewGuid().ToString();
            ParametriAgenti parametriAgenti = AlbeTorCommon.GetParametriAgenti(this.AlbeTor);
            Entity.AltriDati.GestioneAgentiinTesta = parametriAgenti.GestioneAgentiinTesta;
            // With Trasporti licensed, transport costs start as not charged with no brackets;
            // without it, they start as charged with brackets by amount.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Trasporti))
            {
                Entity.AltriDati.AddebitaSpeseTrasporto = AddebitaSpeseTrasporto.No;
                Entity.AltriDati.UsaScaglioniCostoTrasporto = UsaScaglioniCostoTrasporto.Nessuno;
            }
            else
            {
                Entity.AltriDati.AddebitaSpeseTrasporto = AddebitaSpeseTrasporto.Si;
                Entity.AltriDati.UsaScaglioniCostoTrasporto = UsaScaglioniCostoTrasporto.Importo;
            }
            return Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            // GestioneAgentiinTesta is refreshed from the agent parameters on every read path
            // except ReadFromEntity.
            ParametriAgenti parametriAgenti = AlbeTorCommon.GetParametriAgenti(this.AlbeTor);
            Entity.AltriDati.GestioneAgentiinTesta = parametriAgenti.GestioneAgentiinTesta;
            return Entity;
        }

        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            Entity.Id = Guid.NewGuid().ToString();
            ParametriAgenti parametriAgenti = AlbeTorCommon.GetParametriAgenti(this.AlbeTor);
            Entity.AltriDati.GestioneAgentiinTesta = parametriAgenti.GestioneAgentiinTesta;
            return Entity;
        }

        protected override void ReadParametriAggiuntivi()
        {
            ParametriAziendaVendite parametriAziendaVendite = AlbeTorCommon.GetParametriAziendaVendite(this.AlbeTor);
            // Both arguments are direct casts, so the sales parameters must also be a
            // ParametriAziendaConti.
            Entity.Impostazioni.SetImpostazioni((AnagraficaEntity)Entity, (ParametriAziendaConti)parametriAziendaVendite);
        }

        protected override void PrepareUpdateSpecializzata()
        {
            base.PrepareUpdateSpecializzata();
            foreach (RigaListinoAnagrafica riga in Entity.RigheListini)
            {
                // assicuriamoci che il TipoAnagrafica sia corretto per le righe listini
                riga.TipoAnagrafica = TipoAnagrafica.Lead;
            }
            // Example: a reference row with IdAnagrafica "L1" and IdRiferimento "R2" that was
            // modified or deleted removes every in-memory mail row with that same pair. Rows with
            // other pairs stay.
            if (Entity.RigheInvioMail != null)
            {
                foreach (RigaRiferimenti rigaRiferimento in Entity.RigheRiferimenti)
                {
                    if (rigaRiferimento.State == EntityState.Deleted || rigaRiferimento.State == EntityState.Modified)
                        Entity.RigheInvioMail.RemoveAll(rigaMail => rigaMail.IdAnagrafica == rigaRiferimento.IdAnagrafica && rigaMail.IdRiferimento == rigaRiferimento.IdRiferimento);                    
                }
            }
        }
       
        protected override void DeletePreviousData(DataDB db, object primaryKeyValue)
        {
            base.DeletePreviousData(db, primaryKeyValue);
            StringBuilder sql = new StringBuilder();
            DataParameters pars = new DataParameters();
            // Issues one DELETE per deleted reference row on the db passed in, after the base
            // deletion. The parameters and SQL text are rebuilt each pass, so values never carry
            // over between rows.
            foreach (RigaRiferimenti rigaRiferimento in Entity.RigheRiferimenti.GetDeleted<RigaRiferimenti>())
            {
                pars = new DataParameters();
                pars.Add(new DataParameter("@IdAnagrafica", DataType.String, rigaRiferimento.IdAnagrafica));
                pars.Add(new DataParameter("@IdRiferimento", DataType.String, rigaRiferimento.IdRiferimento));
                sql.Clear();
                sql.Append("DELETE CRMAnagraficheMailTemplateRighe WHERE IdAnagrafica = @IdAnagrafica AND IdRiferimento = @IdRiferimento ");
                db.ExecuteCommand(sql.ToString(), pars);
            }
        }

        protected override void UpdateRigheInvioMail(DataDB db)
        {
            // Writes the mail rows only for added or modified records with a non-null list. The
            // select text names the table ExecuteUpdate works against.
            if ((Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified) && (Entity.RigheInvioMail != null))
            {
                db.ExecuteUpdate(Entity.RigheInvioMail, "select * from CRMAnagraficheMailTemplateRighe");
            }
        }

        protected override int LeggiUltimoIdAnagrafica()
        {
            // Reads the last lead Id without a db argument, unlike the two numbering methods
            // below, which work on the db they are given.
            AnagraficheDataLayer dataLayer = CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer");
            return dataLayer.LeggiUltimoIdAnagraficaLeads();
        }

        protected override void AggiornaSysCounter(DataDB db)
        {
            AnagraficheDataLayer dataLayer = CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer");
            dataLayer.AggiornaSysCounterLeads(db, Entity.IdAnagrafica);
        }

        protected override int ProssimoIdAnagrafica(DataDB db)
        {
            AnagraficheDataLayer dataLayer = CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer");
            return dataLayer.ProssimoIdAnagraficaLeads(db);
        }
    }
}
