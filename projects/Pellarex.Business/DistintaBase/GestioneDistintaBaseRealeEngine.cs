using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Collections;

namespace Pellarex.DistintaBase
{
    /// <summary>
    /// Bill of materials engine for real production bills. It adds revision handling and the
    /// quantity, origin and code checks for component (Legami) and phase (Fasi) rows.
    /// </summary>
    public class GestioneDistintaBaseRealeEngine : GestioneDistintaBaseEngine
    {
        #region Constructor(s)

        protected GestioneDistintaBaseRealeEngine(string item) : base(item)
        {
        }

        #endregion

        #region Properties

        protected GestioneDistintaBaseRealeEntity Entity
        {
            get
            {
                return (GestioneDistintaBaseRealeEntity)mBusinessEntity;
            }
        }

        #endregion

        #region Methods

        public override IList GetDeletedLegami()
        {
            return Entity.RigheLegami.GetDeleted();
        }

        public override IList GetDeletedFasi()
        {
            return Entity.RigheFasi.GetDeleted();
        }

        #region Base

        /// <summary>
        /// Rows of earlier revisions are loaded only after the base read, because they need the
        /// header the base has just filled.
        /// </summary>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            LeggiRigheLegamiRevisioniPrecedenti<RigaLegameDistintaBaseReale>();
            LeggiRigheFasiRevisioniPrecedenti<RigaFaseDistintaBaseReale>();

            return Entity;
        }

        /// <summary>
        /// The new IdDistinta must be assigned before the link loop below, so links tied to a phase
        /// take the new id and not the replaced one.
        /// </summary>
        protected override void Update(DataDB db)
        {
            //Se abilitata la gestione delle revisioni, in nuova revisione viene assegnato un nuovo Id Distinta
            if (Entity.ParametriDistintaBase.GestioneRevisioni && Entity.NuovaRevisione)
            {
                // State New makes the base save insert a fresh header for the new revision instead
                // of overwriting the existing one.
                Entity.State = EntityState.Added;
                Entity.IdDistinta = GetNextCounter("PRDDistintaTesta");
            }

            if (Entity.IsFromEntityOrFromTemplate) 
            {
                foreach (RigaLegameDistintaBase rigaLegami in Entity.GetRigheLegami<RigaLegameDistintaBase>())
                {
                    // A link with IdRigaFase 0 is not tied to any phase, so its IdDistintaFase is
                    // reset to 0 rather than left pointing at another bill.
                    if (rigaLegami.IdRigaFase > 0)
                    {
                        rigaLegami.IdDistintaFase = Entity.IdDistinta;
                    }
                    else {
                        rigaLegami.IdDistintaFase = 0;
                    }
                }
            }

            base.Update(db);
        }

        /// <summary>
        /// The ids are added only for a new revision, since only then do they differ from the
        /// values being saved over.
        /// </summary>
        protected override void UpdateDataBag(DataBag dataBag)
        {
            base.UpdateDataBag(dataBag);

            if (Entity.ParametriDistintaBase.GestioneRevisioni && Entity.NuovaRevisione)
            {
                dataBag.Add("IdDistinta", Entity.IdDistinta);
                dataBag.Add("IdRevisione", Entity.IdRevisione);
            }
        }

        /// <summary>
        /// When a revision is deleted with revisions enabled, the rows that revision had closed are
        /// reopened.
        /// </summary>
        protected override void DeletePreviousData(DataDB db, object primaryKeyValue)
        {
            base.DeletePreviousData(db, primaryKeyValue);

            if (Entity.ParametriDistintaBase.GestioneRevisioni && Entity.EntityState == CardEntityState.Deleted)
            {
                AggiornaRevisioneFineValiditaLegami(db, Entity.CodiceDistinta, Entity.IdRevisione);
            }
        }

        /// <summary>
        /// The next revision number is read from the database before saving. It counts every header
        /// with the same CodDistinta, not only the active one.
        /// </summary>
        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();

            if (Entity.ParametriDistintaBase.GestioneRevisioni && Entity.NuovaRevisione)
            {
                DataDB db = DataDBFactory.DBCreate();

                StringBuilder sbQuery = new StringBuilder();
                DataTable dt = new DataTable();

                DataParameters prms = new DataParameters();
                prms.Add(new DataParameter("@Distinta", DataType.String, Entity.CodiceDistinta));

                // imposto l'entity per la nuova revisione
                Entity.State = EntityState.Added;

                //Query calcolo ultima revisione disponibile
                sbQuery.Clear();
                // A NULL IdRevisione counts as 0. For example, headers with revisions 0, 1 and 2
                // give a new revision of 3.
                sbQuery.Append("SELECT MAX(IsNull(IdRevisione, 0)) + 1 AS NewIdRevisione FROM PRDDistintaTesta WHERE CodDistinta = @Distinta");
                db.ExecuteRead(dt, sbQuery.ToString(), prms);

                if (dt.Rows.Count > 0)
                {
                    Entity.IdRevisione = dt.Rows[0].GetField<int>("NewIdRevisione");
                }
            }
        }

        protected override void CheckUpdateRigheLegami(MessageList messageList)
        {
            base.CheckUpdateRigheLegami(messageList);

            // Only new or modified component rows are checked. Rows left unchanged are never
            // reported again.
            var righeLegamiSenzaTipoQuantita = (from rigaLegami in Entity.GetRigheLegami<RigaLegameDistintaBase>() where rigaLegami.State == EntityState.Added || rigaLegami.State == EntityState.Modified select rigaLegami).ToList();

            // Semi-finished and Legame rows must have either a direct or a percentage quantity
            // type.
            var listaCheck = righeLegamiSenzaTipoQuantita.Where(a => (a.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato || a.TipoFiglio == TipoRigaLegameDistintaBase.Legame) && a.TipoQuantita != TipoQuantitaDistinta.Diretta && a.TipoQuantita != TipoQuantitaDistinta.Percentuale).ToList();
            if (listaCheck.Count() > 0)
            {
                listaCheck.ForEach(a => messageList.Add(new MessageItem("Legami - Sequenza: {0} - Impostare un Tipo Quantità", -1, MessageType.Error, a.Sequenza.ToString())));
            }

            //DTD n. 1855 - Ctrl 04
            listaCheck = righeLegamiSenzaTipoQuantita.Where(a => (a.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato || a.TipoFiglio == TipoRigaLegameDistintaBase.Legame) && (a.TipoQuantita == TipoQuantitaDistinta.Diretta && a.Quantita == decimal.Zero) || a.TipoFiglio == TipoRigaLegameDistintaBase.Costo && a.Quantita == decimal.Zero).ToList();
            // Because && binds tighter than ||, a Costo row with zero quantity is flagged whatever
            // its quantity type. The other two types are flagged only when the type is direct and
            // the quantity is zero.
            if (listaCheck.Count() > 0)
            {
                listaCheck.ForEach(a => messageList.Add(new MessageItem("Legami - Sequenza: {0} - Impostare la Quantità", -1, MessageType.Error, a.Sequenza.ToString())));
            }

            listaCheck = righeLegamiSenzaTipoQuantita.Where(a => (a.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato || a.TipoFiglio == TipoRigaLegameDistintaBase.Legame) && (a.TipoQuantita == TipoQuantitaDistinta.Percentuale && a.QuantitaPercentuale == decimal.Zero)).ToList();
            if (listaCheck.Count() > 0)
            {
                listaCheck.ForEach(a => messageList.Add(new MessageItem("Legami - Sequenza: {0} - Impostare la Quantità Percentuale", -1, MessageType.Error, a.Sequenza.ToString())));
            }

            // A percentage row needs both a non-zero percentage and a non-zero coefficient. One
            // row can raise both this message and the previous one.
            listaCheck = righeLegamiSenzaTipoQuantita.Where(a => (a.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato || a.TipoFiglio == TipoRigaLegameDistintaBase.Legame) && (a.TipoQuantita == TipoQuantitaDistinta.Percentuale && a.Coefficiente == decimal.Zero)).ToList();
            if (listaCheck.Count() > 0)
            {
                listaCheck.ForEach(a => messageList.Add(new MessageItem("Legami - Sequenza: {0} - Impostare un Coefficiente", -1, MessageType.Error, a.Sequenza.ToString())));
            }
            
            //DTD n. 1855 - Ctrl 117
            listaCheck = righeLegamiSenzaTipoQuantita.Where(a => (a.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato || a.TipoFiglio == TipoRigaLegameDistintaBase.Legame) && string.IsNullOrWhiteSpace(a.DepositoProvenienza)).ToList();
            // A warehouse origin that is blank or only whitespace counts as missing.
            if (listaCheck.Count() > 0)
            {
                listaCheck.ForEach(a => messageList.Add(new MessageItem("Legami - Sequenza: {0} - Impostare il Deposito di Provenienza", -1, MessageType.Error, a.Sequenza.ToString())));
            }
        }

        protected override void CheckUpdateRigheFasi(MessageList messageList)
        {
            base.CheckUpdateRigheFasi(messageList);

            // Only new or modified phases are checked. A phase is rejected when its quantity is
            // zero.
            List<RigaFaseDistintaBase> righeFasiSenzaQta = (from rigaFasi in Entity.GetRigheFasi<RigaFaseDistintaBase>() where rigaFasi.State == EntityState.Added || rigaFasi.State == EntityState.Modified select rigaFasi).ToList().Where(a => a.Quantita == decimal.Zero).ToList();

            if (righeFasiSenzaQta.Count() > 0)
            {
                righeFasiSenzaQta.ForEach(a => messageList.Add(new MessageItem("Fasi - Sequenza: {0} - Impostare la Quantità", -1, MessageType.Error, a.Sequenza.ToString())));
            }
        }

        /// <summary>
        /// A missing origin only produces warnings and does not block the save. The code checks are
        /// added with their default message type.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            //DTD n. 1855 - Ctrl 61
            if (!Entity.FromManutenzioneDistintaBase && Entity.Provenienza == TipoProvenienza.Nessuno)
            {
                messageList.Add(new MessageItem("Non è stata impostata la Provenienza ", -1, MessageType.Warning));
            }

            //DTD n. 1855 - Ctrl 122
            IEnumerable<RigaLegameDistintaBase> righeLegami;
            // From bill maintenance, only new or modified links are checked for origin. Otherwise
            // every link is checked.
            if (Entity.FromManutenzioneDistintaBase)
            {
                //Controllo solo per i Legami nuovi o modificati
                righeLegami = (from rigaLegami in Entity.GetRigheLegami<RigaLegameDistintaBase>() where rigaLegami.State == EntityState.Added || rigaLegami.State == EntityState.Modified  select rigaLegami).ToList();
            }
            else {
                //Controllo su tutti i legami
                righeLegami = Entity.GetRigheLegami<RigaLegameDistintaBase>().ToList();
            }

            List<RigaLegameDistintaBase> righeLegamiSenzaProv = (from rigaLegami in righeLegami where (rigaLegami.TipoFiglio == TipoRigaLegameDistintaBase.Legame || rigaLegami.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato) && rigaLegami.TipoProvenienza == TipoProvenienza.Nessuno select rigaLegami).ToList();
            if (righeLegamiSenzaProv.Count() > 0)
            {
                righeLegamiSenzaProv.ForEach(a => messageList.Add(new MessageItem("Legami - Sequenza: {0} - Non è stata impostata la Provenienza", -1, MessageType.Warning, a.Sequenza.ToString())));
            }

            //Ctrl sui campi Codice (Distinta, Legami e Fasi)
            CheckCodiceDistinta(messageList);
            CheckCodiciLegami(messageList);
            CheckCodiciFasi(messageList);
        }

        /// <summary>
        /// Reopens the rows that idRevisione had closed by setting their end of validity back to 0,
        /// so they become active again once that revision is removed. The same parameters serve
        /// both commands.
        /// </summary>
        protected virtual void AggiornaRevisioneFineValiditaLegami(DataDB db, string codiceDistinta, int idRevisione)
        {
            StringBuilder sbQuery = new StringBuilder();
            DataParameters prms = new DataParameters();

            prms = new DataParameters();
            prms.Add(new DataParameter("@IdRevisione", DataType.Int, idRevisione));
            prms.Add(new DataParameter("@Distinta", DataType.String, codiceDistinta));

            // le righe di distinta base che sono attive rimangono con numero di revisione 0
            // fino a modifica in nuova revisione.
            // LE RIGHE ELIMINATE devono rimanere con il numero di revisione in modo tale che possano essere presenti in revisioni precedenti
            sbQuery.Clear();
            sbQuery.Append("UPDATE PRDDistintaLegami SET IdRevisioneFineValidita = 0 WHERE CodPadre = @Distinta AND IdRevisioneFineValidita = @IdRevisione");
            db.ExecuteCommand(sbQuery.ToString(), prms);

            // le righe di distinta base che sono attive rimangono con numero di revisione 0
            // fino a modifica in nuova revisione.
            // LE RIGHE ELIMINATE devono rimanere con il numero di revisione in modo tale che possano essere presenti in revisioni precedenti
            sbQuery.Clear();
            sbQuery.Append("UPDATE PRDDistintaFasi SET IdRevisioneFineValidita = 0 WHERE CodPadre = @Distinta AND IdRevisioneFineValidita = @IdRevisione");
            db.ExecuteCommand(sbQuery.ToString(), prms);
        }

        /// <summary>
        /// The order matters. First, deleted and modified rows are closed at the current revision.
        /// Next, rows that were both created and closed in that revision are deleted. Last, the
        /// rows still kept are renumbered and re-inserted as new rows.
        /// </summary>
        protected override void AggiornaRevisioniLegamiFasi(DataDB db)
        {
            base.AggiornaRevisioniLegamiFasi(db);

            StringBuilder sbQuery = new StringBuilder();
            DataParameters prms = new DataParameters();

            //esiste qualche riga di testata da elaborare??
            if (Entity.GetRigheFasi<RigaFaseDistintaBase>() != null)
            {
                //RIGHE DI FASI CANCELLATE
                foreach (RigaFaseDistintaBase rigaFasi in GetDeletedFasi())
                {
                    //Riga è::
                    //  - NEW
                    // ||
                    //  - UPDATE
                    // ||
                    //  - DELETE
                    //
                    // Aggiornamento dello IdRevisioneFineValidita su tutte le righe delle fasi
                    prms = new DataParameters();
                    // A deleted phase keeps its own IdRevisione and gets the current revision as
                    // its end of validity. Earlier revisions can still show it.
                    prms.Add(new DataParameter("@IdRevisioneNew", DataType.Int, Entity.IdRevisione));
                    prms.Add(new DataParameter("@CodPadre", DataType.String, rigaFasi.CodicePadre));
                    prms.Add(new DataParameter("@IdRevisione", DataType.Int, rigaFasi.IdRevisione));
                    prms.Add(new DataParameter("@IdRiga", DataType.Int, rigaFasi.IdRiga));

                    sbQuery.Clear();
                    sbQuery.Append("UPDATE DF SET IdRevisioneFineValidita = @IdRevisioneNew FROM PRDDistintaFasi DF ");
                    sbQuery.Append("WHERE DF.CodPadre = @CodPadre AND DF.IdRevisione = @IdRevisione AND DF.IdRiga = @IdRiga ");
                    db.ExecuteCommand(sbQuery.ToString(), prms);
                }

                //RIGHE DI FASI CANCELLATE E MODIFICATE
                foreach (RigaFaseDistintaBase rigaFasi in Entity.GetRigheFasi<RigaFaseDistintaBase>().Where(a => a.State == EntityState.Deleted || a.State == EntityState.Modified))
                {
                    //Riga è::
                    //  - NEW
                    // ||
                    //  - UPDATE
                    // ||
                    //  - DELETE
                    //
                    // Aggiornamento dello IdRevisioneFineValidita su tutte le righe delle fasi
                    prms = new DataParameters();
                    prms.Add(new DataParameter("@IdRevisioneNew", DataType.Int, Entity.IdRevisione));
                    prms.Add(new DataParameter("@CodPadre", DataType.String, rigaFasi.CodicePadre));
                    prms.Add(new DataParameter("@IdRevisione", DataType.Int, rigaFasi.IdRevisione));
                    prms.Add(new DataParameter("@IdRiga", DataType.Int, rigaFasi.IdRiga));

                    sbQuery.Clear();
                    sbQuery.Append("UPDATE DF SET IdRevisioneFineValidita = @IdRevisioneNew FROM PRDDistintaFasi DF ");
                    sbQuery.Append("WHERE DF.CodPadre = @CodPadre AND DF.IdRevisione = @IdRevisione AND DF.IdRiga = @IdRiga ");
                    db.ExecuteCommand(sbQuery.ToString(), prms);
                }
                //TUTTE LE REVISIONE DI TUTTE LE FASI SU CUI SONO RIMASTE RIGHE VERRANNO ELIMINATE
                prms = new DataParameters();
                prms.Add(new DataParameter("@CodPadre", DataType.String, Entity.CodiceDistinta));

                sbQuery.Clear();
                sbQuery.Append("DELETE PRDDistintaFasi ");
                // A row whose IdRevisione equals its IdRevisioneFineValidita never existed in an
                // earlier revision, so it has no history to keep. For example, a row added in
                // revision 3 and modified again in revision 3 is deleted here and re-inserted
                // below.
                sbQuery.Append("WHERE CodPadre = @CodPadre AND IdRevisione = IdRevisioneFineValidita ");
                db.ExecuteCommand(sbQuery.ToString(), prms);

                int newIdRigaFasi = 0;

                // Max throws on an empty sequence, hence the count guard. In-memory IdRiga values
                // 1, 2 and 5 make numbering start at 6.
                if (Entity.GetRigheFasi<RigaFaseDistintaBase>().Count() > 0)
                {
                    newIdRigaFasi = Entity.GetRigheFasi<RigaFaseDistintaBase>().Max(a => a.IdRiga) + 1;
                }

                //AGGIORNAMENTO ID FASI SU MODIFICATE E NUOVE
                foreach (RigaFaseDistintaBase rigaFasi in Entity.GetRigheFasi<RigaFaseDistintaBase>().Where(a => a.State == EntityState.Added || a.State == EntityState.Modified).OrderBy(a => a.Sequenza))
                {
                    //Porto tutte le righe in necessario salvataggio
                    rigaFasi.State = EntityState.Added;
                    rigaFasi. IdDistinta = Entity.IdDistinta;
                    rigaFasi.IdRevisione =Entity.IdRevisione;

                    // AGGIORNO IL CODICE SOLO SE SONO IN NUOVA REVISIONE E SE IL LEGAME E' COLLEGATO ALLA FASE 
                    // E MI STO SALVANDO NUOVI DATI SU UN RECORD ESISTENTE :
                    // (OSSIA SE STO MODIFICANDO UNA DISTINTA E NON SE STO SALVANDO UN DTD 
                    // DOVE ANCORA PER IL LEGAME QUESTO VALORE E' RIMASTO IMMUTATO
                    // (POICHE' VENGONO ALLOCATI LEGAMI ANCORA DA NON ASSOCIARE NON CANCELLATI
                    // E NON CONFERMATI E TUTTI CON IL MEDESIMO CODICE FASE CODICE .0 ORIGINALE)
                    if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified)
                    {
                        // Links are matched on the phase's original bill id and its IdRiga before
                        // that IdRiga is overwritten below. Moving this after the reassignment
                        // would leave the links pointing at the old phase.
                        foreach (RigaLegameDistintaBase rigaLegami in Entity.GetRigheLegami<RigaLegameDistintaBase>().Where(a => a.IdDistintaFase == rigaFasi.IdDistintaOriginale && a.IdRigaFase == rigaFasi.IdRiga))
                        {
                            //Porto tutte le righe in necessario salvataggio
                            rigaLegami.State = EntityState.Modified;

                            //Correggo il riferimento del Legame sul nuovo Id Fase
                            rigaLegami.IdDistintaFase = Entity.IdDistinta;
                            // The link follows its phase to the number that phase is about to
                            // receive.
                            rigaLegami.IdRigaFase = newIdRigaFasi;
                        }

                        //Correggo il riferimento della Fase
                        rigaFasi.IdRiga = newIdRigaFasi;

                        //Incremento il contatore delle righe fasi
                        newIdRigaFasi += 1;
                    }
                }

                prms = new DataParameters();
                prms.Add(new DataParameter("@IdDistinta", DataType.Int, Entity.IdDistinta));

                sbQuery.Clear();
                sbQuery.Append("SELECT MAXIdRiga = MAX(IdRiga) FROM PRDDistintaFasi DF ");
                sbQuery.Append("WHERE DF.IdDistinta = @IdDistinta ");
                // The second pass numbers from the largest IdRiga already stored for this
                // IdDistinta, or from past the first-pass numbers when those are higher. For
                // example, a stored maximum of 7 renumbers the phases 8, 9 and so on, in sequence
                // order.
                newIdRigaFasi = Math.Max(newIdRigaFasi, db.ExecuteScalar<int>(sbQuery.ToString(), prms) + 1);

                //AGGIORNAMENTO ID FASI SU MODIFICATE E NUOVE
                foreach (RigaFaseDistintaBase rigaFasi in Entity.GetRigheFasi<RigaFaseDistintaBase>().Where(a => a.State == EntityState.Added || a.State == EntityState.Modified).OrderBy(a => a.Sequenza))
                {
                    //Porto tutte le righe in necessario salvataggio
                    rigaFasi.State = EntityState.Added;
                    rigaFasi.IdDistinta = Entity.IdDistinta;
                    rigaFasi.IdRevisione = Entity.IdRevisione;

                    // AGGIORNO IL CODICE SOLO SE SONO IN NUOVA REVISIONE E SE IL LEGAME E' COLLEGATO ALLA FASE 
                    // E MI STO SALVANDO NUOVI DATI SU UN RECORD ESISTENTE :
                    // (OSSIA SE STO MODIFICANDO UNA DISTINTA E NON SE STO SALVANDO UN DTD 
                    // DOVE ANCORA PER IL LEGAME QUESTO VALORE E' RIMASTO IMMUTATO
                    // (POICHE' VENGONO ALLOCATI LEGAMI ANCORA DA NON ASSOCIARE NON CANCELLATI
                    // E NON CONFERMATI E TUTTI CON IL MEDESIMO CODICE FASE CODICE .0 ORIGINALE)
                    if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified)
                    {
                        // This pass matches links on the numbers given in the first pass, since
                        // both IdDistintaFase and IdRiga were set there. The two passes must
                        // therefore run in this order.
                        foreach (RigaLegameDistintaBase rigaLegami in Entity.GetRigheLegami<RigaLegameDistintaBase>().Where(a => a.IdDistintaFase == rigaFasi.IdDistinta && a.IdRigaFase == rigaFasi.IdRiga))
                        {
                            //Porto tutte le righe in necessario salvataggio
                            rigaLegami.State = EntityState.Modified;

                            //Correggo il riferimento del Legame sul nuovo Id Fase
                            rigaLegami.IdDistintaFase = Entity.IdDistinta;
                            rigaLegami.IdRigaFase = newIdRigaFasi;
                        }

                        //Correggo il riferimento della Fase
                        rigaFasi.IdRiga = newIdRigaFasi;

                        //Incremento il contatore delle righe fasi
                        newIdRigaFasi += 1;
                    }
                }

                //AGGIORNAMENTO STATO SU FASI CANCELLATE
                foreach (var rigaFase in GetDeletedFasi())
                {
                    ((RigaFaseDistintaBase)rigaFase).State = EntityState.Unchanged;
                }
            }

            //RIGHE DEI LEGAMI CANCELLATE
            foreach (RigaLegameDistintaBase rigaLegami in GetDeletedLegami())
            {
                //Riga è::
                //  - NEW
                // ||
                //  - UPDATE
                // ||
                //  - DELETE
                //
                // Aggiornamento dello IdRevisioneFineValidita su tutte le righe dei legami
                prms = new DataParameters();
                prms.Add(new DataParameter("@IdRevisioneNew", DataType.Int, Entity.IdRevisione));
                prms.Add(new DataParameter("@CodPadre", DataType.String, rigaLegami.CodicePadre));
                prms.Add(new DataParameter("@IdRevisione", DataType.Int, rigaLegami.IdRevisione));
                prms.Add(new DataParameter("@IdRiga", DataType.Int, rigaLegami.IdRiga));

                sbQuery.Clear();
                sbQuery.Append("UPDATE DL SET IdRevisioneFineValidita = @IdRevisioneNew FROM PRDDistintaLegami DL ");
                sbQuery.Append("WHERE DL.CodPadre = @CodPadre AND DL.IdRevisione = @IdRevisione AND DL.IdRiga = @IdRiga ");
                db.ExecuteCommand(sbQuery.ToString(), prms);
            }

            //RIGHE DEI LEGAMI MODIFICATE
            foreach (RigaLegameDistintaBase rigaLegami in Entity.GetRigheLegami<RigaLegameDistintaBase>().Where(a => a.State == EntityState.Modified))
            {
                // Aggiornamento dello IdRevisioneFineValidita su tutte le righe dei legami
                prms = new DataParameters();
                prms.Add(new DataParameter("@IdRevisioneNew", DataType.Int, Entity.IdRevisione));
                prms.Add(new DataParameter("@CodPadre", DataType.String, rigaLegami.CodicePadre));
                prms.Add(new DataParameter("@IdRevisione", DataType.Int, rigaLegami.IdRevisione));
                prms.Add(new DataParameter("@IdRiga", DataType.Int, rigaLegami.IdRiga));

                sbQuery.Clear();
                sbQuery.Append("UPDATE DL SET IdRevisioneFineValidita = @IdRevisioneNew FROM PRDDistintaLegami DL ");
                sbQuery.Append("WHERE DL.CodPadre = @CodPadre AND DL.IdRevisione = @IdRevisione AND DL.IdRiga = @IdRiga ");
                db.ExecuteCommand(sbQuery.ToString(), prms);
            }

            //TUTTE LE REVISIONE DI TUTTI I LEGAMI SU CUI SONO RIMASTE RIGHE VERRANNO ELIMINATE
            prms = new DataParameters();
            prms.Add(new DataParameter("@CodPadre", DataType.String, Entity.CodiceDistinta));

            sbQuery.Clear();
            // The same rule as for phases applies: links opened and closed in the same revision
            // are removed.
            sbQuery.Append("DELETE PRDDistintaLegami ");
            sbQuery.Append("WHERE CodPadre = @CodPadre AND IdRevisione = IdRevisioneFineValidita ");
            db.ExecuteCommand(sbQuery.ToString(), prms);
            
            Int32 distintaBase = 0;
            Int32 newIdRigaLegami = 0;

            // IdDistinta is set to Entity.IdDistinta just below, so after the first row every row
            // compares equal to distintaBase. The database is queried once and the remaining rows
            // count up from there. For example, a stored maximum of 12 gives 13, 14, 15.
            foreach (RigaLegameDistintaBase rigaLegami in Entity.GetRigheLegami<RigaLegameDistintaBase>().Where(a => a.State == EntityState.Added || a.State == EntityState.Modified).OrderBy(a => a.IdDistinta))
            {
                //Porto tutte le righe in necessario salvataggio
                rigaLegami.State = EntityState.Added;
                rigaLegami.IdDistinta = Entity.IdDistinta;
                rigaLegami.IdRevisione = Entity.IdRevisione;

                // On insert, the links keep their IdRiga. Only an update renumbers them after the
                // stored rows.
                if (Entity.EntityState == CardEntityState.Modified)
                {
                    if (distintaBase != rigaLegami.IdDistinta )
                    {
                        //Resetto la riga in indice alla distinta base
                        distintaBase = rigaLegami.IdDistinta;

                        prms = new DataParameters();
                        prms.Add(new DataParameter("@IdDistinta", DataType.Int, rigaLegami.IdDistinta));

                        sbQuery.Clear();
                        sbQuery.Append("SELECT MAXIdRiga = MAX(IdRiga) FROM PRDDistintaLegami DL ");
                        sbQuery.Append("WHERE DL.IdDistinta = @IdDistinta ");
                        newIdRigaLegami = db.ExecuteScalar<int>(sbQuery.ToString(), prms) + 1;

                        rigaLegami.IdRiga = newIdRigaLegami;
                    }
                    else {
                        newIdRigaLegami += 1;
                        rigaLegami.IdRiga = newIdRigaLegami;
                    }
                }
            }

            //RIGHE DEI LEGAMI CANCELLATE
            foreach (var rigaLegami in GetDeletedLegami())
            {
                ((RigaLegameDistintaBase)rigaLegami).State = EntityState.Unchanged;
            }
        }

        protected override string GetNomeDistinta()
        {
            return "una Distinta Base";
        }

        #endregion

        #region Methods Private 

        /// <summary>
        /// The bill code must exist as an article of production type PF. An article that is not
        /// found is reported the same way.
        /// </summary>
        private void CheckCodiceDistinta(MessageList messageList)
        {
            //Se non vuota allora deve essere un Prodotto FINITO
            ProdottiArticoli prodottiArticoli = AlbeTorCommon.GetProdottiArticoli(AlbeTor, Entity.CodiceDistinta);

            if (!prodottiArticoli.IsValid || prodottiArticoli.TipoArticoloProduzione != TipoArticoloProduzione.ProdottoFinito)
            {
                messageList.Add(new MessageItem("Codice Distinta Base non valido", -1));
            }
        }

        /// <summary>
        /// Materia_prima and Legame rows accept any valid article except a semi-finished one.
        /// SemiLavorato rows accept any valid article except a finished one. Servizio and Costo
        /// rows are looked up in their own registers, and other child types are not checked.
        /// </summary>
        private void CheckCodiciLegami(MessageList messageList)
        {
            foreach (RigaLegameDistintaBaseReale rigaLegami in Entity.GetRigheLegami<RigaLegameDistintaBaseReale>())
            {
                //Sui legami + prodotto finito + materia prima
                switch (rigaLegami.TipoFiglio)
                {
                    case TipoRigaLegameDistintaBase.MateriaPrima:
                    case TipoRigaLegameDistintaBase.Legame:
                        {
                            //Se non vuota allora deve essere solo un Prodotto FINITO o MATERIA PRIMA
                            ProdottiArticoli prodottiArticoli = AlbeTorCommon.GetProdottiArticoli(AlbeTor, rigaLegami.CodiceFiglio);

                            if (!prodottiArticoli.IsValid || prodottiArticoli.TipoArticoloProduzione == TipoArticoloProduzione.Semilavorato)
                            {
                                messageList.Add(new MessageItem(string.Format("Codice Legame non valido alla sequenza {0}", rigaLegami.Sequenza), -1));
                            }
                            break;
                        }
                    //Sui semi lavorati
                    case TipoRigaLegameDistintaBase.Semilavorato:
                        {
                            //Se non vuota allora deve essere solo un SEMI LAVORATO
                            ProdottiArticoli prodottiArticoli = AlbeTorCommon.GetProdottiArticoli(AlbeTor, rigaLegami.CodiceFiglio);

                            if (!prodottiArticoli.IsValid || prodottiArticoli.TipoArticoloProduzione == TipoArticoloProduzione.ProdottoFinito)
                            {
                                messageList.Add(new MessageItem(string.Format("Codice Legame non valido alla sequenza {0}", rigaLegami.Sequenza), -1));
                            }
                            break;
                        }
                    //Sui prodotti servizio
                    case TipoRigaLegameDistintaBase.Servizio:
                        {
                            if (!AlbeTorCommon.GetProdottiServizi(AlbeTor, rigaLegami.CodiceFiglio).IsValid)
                            {
                                messageList.Add(new MessageItem(string.Format("Codice Legame non valido alla sequenza {0}", rigaLegami.Sequenza), -1));
                            }
                            break;
                        }
                    //Sui prodotti costi
                    case TipoRigaLegameDistintaBase.Costo:
                        {
                            if (!AlbeTorCommon.GetProdottiCosti(AlbeTor, rigaLegami.CodiceFiglio).IsValid)
                            {
                                messageList.Add(new MessageItem(string.Format("Codice Legame non valido alla sequenza {0}", rigaLegami.Sequenza), -1));
                            }
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// A phase code is valid only as a pair with its TipoFase, so the same code under another
        /// type is reported.
        /// </summary>
        private void CheckCodiciFasi(MessageList messageList)
        {
            foreach (RigaFaseDistintaBaseReale rigaFasi in Entity.GetRigheFasi<RigaFaseDistintaBaseReale>())
            {
                //Verifica l'esistenza del codice fase nel anagrafico di fasi corrette
                if (!AlbeTorDistintaBase.GetRigaFaseDistintaBaseResult(AlbeTor, rigaFasi.TipoFase, rigaFasi.CodiceFase).IsValid)
                {
                    messageList.Add(new MessageItem(string.Format("Codice Fase non valido alla sequenza {0}", rigaFasi.Sequenza), -1));
                }
            }
        }

        #endregion

        #endregion
    }
}
