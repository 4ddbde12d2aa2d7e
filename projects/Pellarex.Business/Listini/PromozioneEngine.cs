/*
 * Manages a promotion card whose rows are edited in a temporary table and written to the stored
 * rows on save. Reads load the rows into that table for editing, or as paged data for browsing.
 * CheckUpdate validates the rows and looks for other promotions with overlapping dates.
 * PrepareUpdate gives a new card its id and adjusts the temp rows, and Update replaces the stored
 * rows with the temp ones using that id.
 */
using System.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using Pellarex.Common;


namespace Pellarex.Listini
{
    public class PromozioneEngine : ActiveCardEngineBase
    {
        /// <summary>
        /// Supplies every SQL text used below, looked up by SqlCommandPromozioni id.
        /// </summary>
        PromozioneDataLayer promozioniDAL;
        /// <summary>
        /// Runs the validation reads and the temp-table commands; Update writes through the db it
        /// is given instead.
        /// </summary>
        DataDB mDb;

        protected PromozioneEngine(string item) : base(item)
        {
            mDb = DataDBFactory.DBCreate();
            promozioniDAL = this.CreateDataLayer<PromozioneDataLayer>("PromozioneDataLayer");
        }

        protected PromozioneEntity Entity
        {
            get
            {
                return this.mBusinessEntity as PromozioneEntity;
            }
        }

        /// <summary>
        /// New card: marks it Globale and builds the RighePromozione temp table with IdPromozione
        /// 0, since the card has no id yet.
        /// </summary>
        protected override AbstractActiveCardEntity Read()
        {
            base.Read();

            this.Entity.TipoPromozione = TipoPromozione.Globale;

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IdPromozione", DataType.Int, 0));

            this.Entity.RighePromozione = base.CreateTempTable<RigaPromozione>("RighePromozione", promozioniDAL.GetSqlStringCommandNew(SqlCommandPromozioni.ReadPromozioni, base.TempTablePlaceHolder), parameters);

            this.ReadParametriAggiuntivi();

            return this.Entity;
        }

        /// <summary>
        /// Only in edit or insert does RighePromozione become an editable temp table; when browsing
        /// it is paged data.
        /// </summary>
        protected override AbstractActiveCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IdPromozione", DataType.Int, this.Entity.IdPromozione));

            // Carico solo se in modifica o inserimento
            if (!onlyBrowsing)            
                this.Entity.RighePromozione = base.CreateTempTable<RigaPromozione>("RighePromozione", promozioniDAL.GetSqlStringCommandNew(SqlCommandPromozioni.ReadPromozioni, base.TempTablePlaceHolder), parameters);
            else
                this.Entity.RighePromozione = base.CreatePagedData<RigaPromozione>("RighePromozione", parameters);

            this.ReadParametriAggiuntivi();

            return this.Entity;
        }

        /// <summary>
        /// Adds errors instead of throwing: first the data layer's row checks, then one error per
        /// other promotion whose validity dates overlap, named by its Descrizione. The deleted
        /// row-state value is also passed to the query.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            promozioniDAL.CheckRighePromozioni(this.Entity, messageList);

            // Verifico se ci sono promozioni con le date di validità conflittuali
            DataTable conflitti = new DataTable();

            DataParameters loadParameters = new DataParameters();
            loadParameters.Add(new DataParameter("@IdPromozione", DataType.Int, this.Entity.IdPromozione));
            loadParameters.Add(new DataParameter("@DataInizioValidita", DataType.Date, this.Entity.DataInizioValidita));
            loadParameters.Add(new DataParameter("@DataFineValidita", DataType.Date, this.Entity.DataFineValidita));
            loadParameters.Add(new DataParameter("@TempTableColumnStateDeleted", DataType.Int, TempTableColumnState.Deleted));
                                    
            mDb.ExecuteRead(conflitti, this.promozioniDAL.GetSqlStringCommandNew(SqlCommandPromozioni.CheckDateValiditaAltrePromozioni, Entity.RighePromozioniTableName), loadParameters);

            if (conflitti.Rows.Count > 0)
            {
                for (int i = 0; i < conflitti.Rows.Count; i++)
                {
                    messageList.Add(new MessageItem("E' presente la promozione: {0} con date di validità sovrapposte.", -1, MessageType.Error, DataTableHelper.GetField<string>(conflitti.Rows[i], "Descrizione")));
                }
            }
        }

        /// <summary>
        /// A new card first takes IdPromozione from the STDPromozioneTesta counter. Three commands
        /// then rewrite the temp rows, and the middle one uses that id, so the counter call must
        /// come first.
        /// </summary>
        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();

            if (this.Entity.EntityState != CardEntityState.Deleted)
            {
                if (this.Entity.EntityState == CardEntityState.Added)
                {
                    this.Entity.IdPromozione = this.GetNextCounter("STDPromozioneTesta");
                }

                DataParameters updateParameters = new DataParameters();
                updateParameters.Add(new DataParameter("IdPromozione", DataType.Int, this.Entity.IdPromozione));
                // Rimuovo riferimento prodotto/categoria se il dato è diverso dal tipo
                mDb.ExecuteCommand(this.promozioniDAL.GetSqlStringCommandNew(SqlCommandPromozioni.UpdateIdListinoRighePromozioni, Entity.RighePromozioniTableName));
                mDb.ExecuteCommand(this.promozioniDAL.GetSqlStringCommandNew(SqlCommandPromozioni.UpdateRighePromozioni, Entity.RighePromozioniTableName), updateParameters);
                mDb.ExecuteCommand(this.promozioniDAL.GetSqlStringCommandNew(SqlCommandPromozioni.UpdateIdRigaPromozione, Entity.RighePromozioniTableName));                
            }
        }
        /// <summary>
        /// Deleted removes the stored rows. Added, Modified and NewFromTemplate delete the stored
        /// rows and insert them again from the temp table. Any other state writes nothing.
        /// </summary>
        protected override void Update(DataDB db)
        {
            base.Update(db);

            DataParameters updateParameters = new DataParameters();
            updateParameters.Add(new DataParameter("IdPromozione", DataType.String, this.Entity.IdPromozione));

            switch (this.Entity.EntityState)
            {
                default:
                    break;

                case CardEntityState.Deleted:
                    db.ExecuteCommand(this.promozioniDAL.GetSqlStringCommandNew(SqlCommandPromozioni.DeleteRighePromozioni, string.Empty), updateParameters);
                    break;

                case CardEntityState.Added:
                case CardEntityState.Modified:
                case CardEntityState.NewFromTemplate:

                    db.ExecuteCommand(this.promozioniDAL.GetSqlStringCommandNew(SqlCommandPromozioni.DeleteRighePromozioni, string.Empty), updateParameters);

                    updateParameters.Add(new DataParameter("@TempTableColumnStateDeleted", DataType.Int, TempTableColumnState.Deleted));

                    db.ExecuteCommand(this.promozioniDAL.GetSqlStringCommandNew(SqlCommandPromozioni.InsertRighePromozioni, Entity.RighePromozioniTableName), updateParameters);

                    break;
            }
        }

        /// <summary>
        /// Both Read overloads call this, so AbilitaDateValidita reflects the company warehouse
        /// parameters however the card was opened.
        /// </summary>
        private void ReadParametriAggiuntivi()
        {
            var parametri = AlbeTorCommon.GetParametriAziendaMagazzino(this.AlbeTor);
            Entity.AbilitaDateValidita = parametri.AbilitaGestioneDateValidita;
        } 
    }
}
