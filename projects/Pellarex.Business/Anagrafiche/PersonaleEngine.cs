/*
 * Staff card engine. It decrypts the password for editing and encrypts it again just before
 * saving. It loads and saves the per-worker hourly-regime rows, and validates login and Fluida
 * identifiers before the save. When the Fluida module is licensed, it re-links the worker to
 * Fluida contracts. Saving runs in this order: PrepareUpdate assigns the code and marks regime
 * rows Added, DeletePreviousData removes their stored counterparts, and Update writes the card and
 * rows.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using System.Text;

namespace Pellarex.Anagrafiche
{
    public class PersonaleEngine : CardEngineBase
    {
        protected PersonaleEntity Entity { get { return (PersonaleEntity)mBusinessEntity; } }

        protected PersonaleEngine(string item) : base(item)
        {
        }

        /// <summary>
        /// New card: ScheduleID is set to -1 and the end-date option comes from the company
        /// parameters.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            base.Read();

            Entity.ScheduleID = -1;

            Entity.AbilitaDataFineValidita = AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita;

            return Entity;
        }

        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);

            Entity.ScheduleID = -1;

            // The password is decrypted into the editable field and the confirmation copy is set
            // to the same text, so both fields start equal.
            Entity.DecriptaPassword();
            Entity.ConfermaPassword = Entity.Password;

            return Entity;
        }

        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);

            Entity.ScheduleID = -1;

            Entity.DecriptaPassword();
            Entity.ConfermaPassword = Entity.Password;

            return Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            Entity.DecriptaPassword();
            Entity.ConfermaPassword = Entity.Password;

            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            // Inner joins keep only grading rows that have a matching worker regime row, matched
            // on worker, row, grading and grading row. A null cost or revenue becomes 0.
            sql.Append(@"Select 
                        PRDOperaiInquadramento.CodOperaio,
                        PRDOperaiInquadramento.IdRiga,
                        PRDOperaiInquadramento.IdInquadramento,
                        IdRIgaInquadramento = TSHInquadramentoRighe.IdRiga,
                        CostoOrario = isnull(PRDOperaiRegimeOrario.CostoOrario, 0),
                        RicavoOrario = isnull(PRDOperaiRegimeOrario.RicavoOrario, 0),
                        TSHInquadramentoRighe.CodRegimeOrario,
                        TSHRegimeOrario.Descrizione
                        from PRDOperaiInquadramento
                        inner join TSHInquadramentoRighe on PRDOperaiInquadramento.IdInquadramento = TSHInquadramentoRighe.IdInquadramento 
                        inner join TSHRegimeOrario on TSHRegimeOrario.CodRegimeOrario = TSHInquadramentoRighe.CodRegimeOrario 
                        inner join PRDOperaiRegimeOrario on PRDOperaiInquadramento.CodOperaio = PRDOperaiRegimeOrario.CodOperaio 
								and PRDOperaiInquadramento.IdRiga = PRDOperaiRegimeOrario.IdRiga 
								and PRDOperaiInquadramento.IdInquadramento = PRDOperaiRegimeOrario.IdInquadramento 
								and PRDOperaiRegimeOrario.IdRIgaInquadramento = TSHInquadramentoRighe.IdRiga
                        where PRDOperaiInquadramento.CodOperaio = @CodOperaio");
            Entity.SetRigheRegimeOrario(db.ExecuteRead<List<RigaOperaiRegimeOrario>>(sql.ToString(),
                new DataParameter("CodOperaio", DataType.String, Entity.CodicePersonale)));

            return Entity;
        }

        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();
            
            // The staff code is set before the rows are marked, so it is available to the later
            // save steps.
            Entity.SetCodicePersonale();

            // Every regime row is treated as new; the stored rows are removed in
            // DeletePreviousData before they are written again.
            Entity.RigheRegimeOrarioTotali.ForEach(p => p.State = EntityState.Added);
        }

        protected override void DeletePreviousData(DataDB db, object primaryKeyValue)
        {
            base.DeletePreviousData(db, primaryKeyValue);

            // One DELETE per distinct worker and grading pair, for example rows (A,1), (A,1),
            // (A,2) give two deletes.
            foreach (var grp in Entity.RigheRegimeOrarioTotali.GroupBy(p => new { p.CodOperaio, p.IdInquadramento }, (key, group) => new { key.CodOperaio, key.IdInquadramento }))
            {
                DataParameters par = new DataParameters();
                par.Add(new DataParameter("CodOperaio", DataType.String, grp.CodOperaio));
                par.Add(new DataParameter("IdInquadramento", DataType.Int, grp.IdInquadramento));

                db.ExecuteCommand("Delete PRDOperaiRegimeOrario where CodOperaio = @CodOperaio AND IdInquadramento = @IdInquadramento", par);
            }
        }

        protected override void Update(DataDB db)
        {
            // The entity's password is replaced by its encrypted form before the base save, so
            // what is written is encrypted; after this call the entity holds the encrypted value.
            Entity.Password = Base64Helper.Encrypt(Entity.Password);

            base.Update(db);

            if(LicenseHelper.IsEnabled(ModuliGestionali.Fluida))
                AggiornaContractFluida();

            // Regime rows are written through an update against the PRDOperaiRegimeOrario select.
            db.ExecuteUpdate(Entity.RigheRegimeOrarioTotali, "Select * from PRDOperaiRegimeOrario");
        }

        /// <summary>
        /// Runs the base checks, then the month-end date rule, then the login and Fluida duplicate
        /// checks.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            CheckDateFineValidita(messageList);

            CheckUtenteLoginDuplicato(messageList);

            CheckIdentificativoFluidaDuplicato(messageList);

        }

        /// <summary>
        /// Skipped when no login is set. Only active staff (Disattivo = 0) other than this record
        /// count.
        /// </summary>
        private void CheckUtenteLoginDuplicato(MessageList messageList)
        {
            if(!string.IsNullOrEmpty(Entity.UtenteLogin))
            {
                DataDB db = DataDBFactory.DBCreate();
                string sql = @"SELECT CodOperaio FROM PRDOperai 
                                            WHERE UtenteLogin = @UtenteLogin 
                                            AND ISNULL(CodOperaio, '') <> @CodOperaio 
                                            AND Disattivo = 0";

                DataParameters par = new DataParameters();
                par.Add(new DataParameter("@UtenteLogin", DataType.String, Entity.UtenteLogin));
                // A null code becomes the empty string, so for a new record every active row with
                // that login matches.
                par.Add(new DataParameter("@CodOperaio", DataType.String, Entity.CodicePersonale ?? string.Empty));

                DataTable dt = new DataTable();
                db.ExecuteRead(dt, sql, par);

                if(dt.Rows.Count > 0)
                {
                    // Only the first matching staff code is named in the message.
                    string codPersonale = dt.Rows[0]["CodOperaio"].ToString();
                    messageList.Add(new MessageItem("L'Utente Login " + Entity.UtenteLogin + " risulta già in uso dal Personale " + codPersonale + ". Selezionare un altro Utente Login. ", -1));
                }
            }

        }

        /// <summary>
        /// Same rule as the login check, applied to the Fluida identifier.
        /// </summary>
        private void CheckIdentificativoFluidaDuplicato(MessageList messageList)
        {
            if (!string.IsNullOrEmpty(Entity.IdFluida))
            {
                DataDB db = DataDBFactory.DBCreate();
                string sql = @"SELECT CodOperaio FROM PRDOperai 
                                            WHERE IdFluida = @IdFluida 
                                            AND ISNULL(CodOperaio, '') <> @CodOperaio 
                                            AND Disattivo = 0";

                DataParameters par = new DataParameters();
                par.Add(new DataParameter("@IdFluida", DataType.String, Entity.IdFluida));
                par.Add(new DataParameter("@CodOperaio", DataType.String, Entity.CodicePersonale ?? string.Empty));

                DataTable dt = new DataTable();
                db.ExecuteRead(dt, sql, par);

                if (dt.Rows.Count > 0)
                {
                    string codPersonale = dt.Rows[0]["CodOperaio"].ToString();
                    messageList.Add(new MessageItem("L'Identificativo Fluida " + Entity.IdFluida + " risulta già in uso dal Personale " + codPersonale + ". Selezionare un altro Identificativo Fluida. ", -1));
                }
            }

        }

        private void CheckDateFineValidita(MessageList messageList)
        {
            // Any non-empty end date must be the last day of its month: 31 March passes, 15 March
            // fails. The NullDateValue sentinel counts as no date.
            if (Entity.RigheInquadramento.Any(r => r.FineValidita != DBHelper.NullDateValue && r.FineValidita != DateHelper.LastDayOfTheMonth(r.FineValidita)))
            {
                messageList.Add(new MessageItem("La data fine validità sulle righe deve essere a fine mese", -1, MessageType.Error));
            }
        }

        /// <summary>
        /// First detaches this worker from every contract. Then, if an identifier is set, attaches
        /// the worker to the contract whose Id equals IdFluida.
        /// </summary>
        protected virtual void AggiornaContractFluida()
        {
            StringBuilder sql = new StringBuilder();
            var db = DataDBFactory.DBCreate();

            var par = new DataParameters();
            par.Add(new DataParameter("CodOperaio", DataType.String, Entity.CodicePersonale));

            sql.Clear();
            sql.Append(@"UPDATE FLDContracts
                        SET CodOperaio = NULL
                        WHERE CodOperaio = @CodOperaio");
            db.ExecuteCommand(sql.ToString(), par);

            if (!string.IsNullOrWhiteSpace(Entity.IdFluida))
            {
                // The same parameter collection, now with IdFluida added, feeds the second
                // statement.
                par.Add(new DataParameter("IdFluida", DataType.String, Entity.IdFluida));

                sql.Clear();
                sql.Append(@"UPDATE FLDContracts
                        SET CodOperaio = @CodOperaio
                        WHERE Id = @IdFluida");
                db.ExecuteCommand(sql.ToString(), par);
            }
        }

    }
}
