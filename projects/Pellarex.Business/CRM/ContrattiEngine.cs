/*
 * Card engine for contracts. On every kind of read it fills the contract with company parameters,
 * document properties, exchange rate, contract type and document numbering. It validates head and
 * rows before saving, and takes the next number from the document numbering only when a new
 * contract is written. GetNumerazioneDocumento reads Entity.DataRegistrazione and
 * Entity.ClasseContratto, so the registration date must be set before numbering is looked up. A
 * loaded contract is locked through TestaNonModificabile while any non-closed ATTDocTeste document
 * points at it; copies and templates start unlocked, with the application date and fresh
 * numbering.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.Analitica;
using Pellarex.Enum;
using System.Text;

namespace Pellarex.CRM
{   
	public class ContrattiEngine : CardEngineBase
    {
        #region Constructor
        protected ContrattiEngine (string item) : base(item)
        {
        }
        #endregion
            
        #region Properties
        protected ContrattiEntity Entity
        {
            get { return (ContrattiEntity)mBusinessEntity; }
        }
        #endregion
            
        #region Read
        protected override AbstractCardEntity Read()
        {
			base.Read();

            // New contracts always start from the PCONTR property code; SetProprieta gets true
            // here, while loaded records pass false.
            Entity.CodiceProprieta = "PCONTR";
            var proprieta = AlbeTorCommon.GetProprietaDocumentoVendita(base.AlbeTor, Entity.CodiceProprieta);
            Entity.SetProprieta(proprieta, true);

            this.ImpostaParametriAzienda();
            this.ImpostaParametriAziendaAnalitica();

            // Analytic defaults and the default causal are applied only when the Analitica module
            // is licensed; loaded contracts call ImpostaDefaultCausaleAnalitica(false) regardless
            // of the licence.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                Entity.SetDatiDefaultAnalitica();
                this.ImpostaDefaultCausaleAnalitica(true);
            }

            // Only the date part of the application date is kept, and DataDecorrenza starts equal
            // to it.
            Entity.DataRegistrazione = UserContext.Current.DataApplicazione.Date;
            Entity.DataDecorrenza = Entity.DataRegistrazione;

            // This must follow the date assignment, because GetNumerazioneDocumento passes
            // Entity.DataRegistrazione to the numbering lookup.
            var numerazioneDocumento = this.GetNumerazioneDocumento();
            Entity.SetNumerazioneDocumento(numerazioneDocumento, true);

            // The default exchange rate is loaded only when no currency was set by the steps
            // above.
            if (string.IsNullOrWhiteSpace(Entity.Divisa))
            {
                var cambio = AlbeTorCommon.GetCambio(base.AlbeTor);
                Entity.SetCambio(cambio);
            }

            return Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            this.ImpostaParametriAzienda();
            this.ImpostaParametriAziendaAnalitica();
            // Passes false where the blank read passes true, and runs without the licence check
            // used there.
            this.ImpostaDefaultCausaleAnalitica(false);

            // Locks the head when LeggiOrdini finds documents that are still not closed for this
            // contract.
            Entity.TestaNonModificabile = this.LeggiOrdini(Entity.IdDoc);

            var proprieta = AlbeTorCommon.GetProprietaDocumentoVendita(base.AlbeTor, Entity.CodiceProprieta);
            Entity.SetProprieta(proprieta, false);

            var tipologiaContratto = AlbeTorCRM.GetTipologiaContratto(base.AlbeTor, Entity.TipologiaContratto);
            Entity.SetTipologiaContratto(tipologiaContratto);

            Entity.ImpostaDateScadenza(false);

            // Without a currency the default rate is used; otherwise the rate is looked up by the
            // contract's currency and its registration date.
            if (string.IsNullOrWhiteSpace(Entity.Divisa))
            {
                var cambio = AlbeTorCommon.GetCambio(base.AlbeTor);
                Entity.SetCambio(cambio);
            }
            else
            {
                var cambio = AlbeTorCommon.GetCambio(base.AlbeTor, Entity.Divisa, Entity.DataRegistrazione);
                Entity.SetCambio(cambio);
            }

            Entity.SetNumerazioneDocumento(this.GetNumerazioneDocumento(), false);

            // The customer record is read only when destination management is enabled;
            // IsAnagraficaDestino copies its AnagraficaDestino flag.
            if (Entity.AbilitaGestioneDestini)
            {
                AnagraficaCliente anagrafica = AlbeTorCommon.GetAnagraficaCliente(this.AlbeTor, Entity.IdAnagrafica);
                Entity.IsAnagraficaDestino = anagrafica.AnagraficaDestino;
            }

           
            return Entity;
        }
		#endregion

        /// <summary>
        /// For a copy of another contract, ImpostaContrattoFromEntity_Template rederives dates,
        /// rate, type and numbering. The head and every fee row are then unlocked whatever their
        /// state in the source.
        /// </summary>
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);

            this.ImpostaParametriAzienda();
            this.ImpostaParametriAziendaAnalitica();

            this.ImpostaContrattoFromEntity_Template();

            Entity.TestaNonModificabile = false;

            if (Entity.AbilitaGestioneDestini)
            {
                AnagraficaCliente anagrafica = AlbeTorCommon.GetAnagraficaCliente(this.AlbeTor, Entity.IdAnagrafica);
                Entity.IsAnagraficaDestino = anagrafica.AnagraficaDestino;
            }

            if (Entity.RigheContrattiCanoni.Count > 0)
            {
                foreach (RigaContrattiCanoni item in Entity.RigheContrattiCanoni)
                {
                    item.RigaNonModificabile = false;
                }
            }

            return Entity;
        }

        /// <summary>
        /// Same steps as ReadFromEntity, so a contract built from a template also gets the
        /// application date, fresh numbering and unlocked rows.
        /// </summary>
        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);

            this.ImpostaParametriAzienda();
            this.ImpostaParametriAziendaAnalitica();

            this.ImpostaContrattoFromEntity_Template();

            if (Entity.AbilitaGestioneDestini)
            {
                AnagraficaCliente anagrafica = AlbeTorCommon.GetAnagraficaCliente(this.AlbeTor, Entity.IdAnagrafica);
                Entity.IsAnagraficaDestino = anagrafica.AnagraficaDestino;
            }

            Entity.TestaNonModificabile = false;

            if (Entity.RigheContrattiCanoni.Count > 0)
            {
                foreach (RigaContrattiCanoni item in Entity.RigheContrattiCanoni)
                {
                    item.RigaNonModificabile = false;
                }
            }

            return Entity;
        }
        #region Update
        /// <summary>
        /// Contract-specific validation runs only for added or modified contracts; in any other
        /// state only the base checks apply.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

			switch (Entity.EntityState)
			{
                case CardEntityState.Added:
                case CardEntityState.Modified:
                    this.CheckUpdateMaster(messageList);
                    this.CheckUpdateSlave(messageList);
                    break;

                default:
                    break;
			}
        }
     
        /// <summary>
        /// Before saving an added or modified contract, an empty decorrenza falls back to the
        /// registration date, and the due dates are then recalculated with true, as in copies and
        /// templates.
        /// </summary>
        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();

            switch (Entity.EntityState)
			{
                case CardEntityState.Added:
                case CardEntityState.Modified:
                    if (DBHelper.IsNullDate(Entity.DataDecorrenza))
		            {
			            Entity.DataDecorrenza = Entity.DataRegistrazione;
		            }

                    Entity.ImpostaDateScadenza(true);

                    break;

                default:
                    break;
			}
        }
        
        /// <summary>
        /// The next number is taken only for added contracts, on the same db that is then passed to
        /// base.Update, and before base.Update runs.
        /// </summary>
        protected override void Update(DataDB db)
        {
            switch (Entity.EntityState)
            {
                case CardEntityState.Added:
                    this.SetProssimoNumero(db);
                    break;

                case CardEntityState.Modified:
                    break;

                default:
                    break;
            }

            base.Update(db);
        }

        protected override void UpdateDataBag(DataBag dataBag)
        {
            base.UpdateDataBag(dataBag);
        }

        /// <summary>
        /// Asks the numbering data layer to advance the counter for sales-cycle contracts on the
        /// caller's db. It uses the registration date, the contract class and the entity's
        /// NumeroDocumento.
        /// </summary>
        private NumerazioneDocumento SetProssimoNumero(DataDB db)
        { 
		    return this.CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer").SetProssimoNumero(db, TipologiaDocumento.Contratto, TipoFamigliaDocumento.CicloAttivo, Entity.DataRegistrazione, TipoRegistro.Vendite, Entity.ClasseContratto, Entity.NumeroDocumento);
        }

        /// <summary>
        /// Shared by copy and template reads. The application date replaces the source's dates, and
        /// the rate lookup and numbering come after it because both read DataRegistrazione.
        /// </summary>
        private void ImpostaContrattoFromEntity_Template()
        {
            Entity.DataRegistrazione = UserContext.Current.DataApplicazione.Date;
            Entity.DataDecorrenza = Entity.DataRegistrazione;

            var proprieta = AlbeTorCommon.GetProprietaDocumentoVendita(base.AlbeTor, Entity.CodiceProprieta);
            Entity.SetProprieta(proprieta, false);

            var cambio = AlbeTorCommon.GetCambio(base.AlbeTor, Entity.Divisa, Entity.DataRegistrazione);
            Entity.SetCambio(cambio);

            var tipologiaContratto = AlbeTorCRM.GetTipologiaContratto(base.AlbeTor, Entity.TipologiaContratto);
            Entity.SetTipologiaContratto(tipologiaContratto);

            Entity.ImpostaDateScadenza(true);

            var numerazioneDocumento = this.GetNumerazioneDocumento();
            Entity.SetNumerazioneDocumento(numerazioneDocumento, true);
        }

        /// <summary>
        /// Head checks: a numbering that is not valid for the current date and class is always an
        /// error. A decorrenza earlier than the registration date is only a warning, and it is
        /// skipped when WarningOff is set.
        /// </summary>
        private void CheckUpdateMaster(MessageList messageList)
        {
            NumerazioneDocumento item = this.GetNumerazioneDocumento();

            if (!item.IsValid)
            {
                messageList.Add(new MessageItem("La Numerazione scelta non è definita", -1, MessageType.Error));
            }

            if (!Entity.WarningOff)
            {
                if (Entity.DataDecorrenza < Entity.DataRegistrazione)
                {
                    messageList.Add(new MessageItem("La Data Decorrenza è antecedente alla Data Registrazione", -1, MessageType.Warning));
                }

            }
        }

        /// <summary>
        /// Row checks depend on TipoContratto: ordinary contracts check fee rows and expect product
        /// rows, while other contracts check prepaid rows. WarningOff skips the whole inner block,
        /// including its two date errors, but the periodicity checks always run.
        /// </summary>
        private void CheckUpdateSlave(MessageList messageList)
        {
            if (Entity.TipoContratto == TipoOrdinePrepagati.Ordinario)
            {
                foreach (RigaContrattiCanoni item in Entity.RigheContrattiCanoni)
                {
                    if (!Entity.WarningOff)
                    {
                        if (item.TipoRiga == TipoRigaDocumento.Articolo && string.IsNullOrWhiteSpace(item.UnitaMisura))
                        {
                            messageList.Add(new MessageItem("Riga: {0} - Impostare l'unità di misura", -1, MessageType.Warning, item.NrRiga.ToString()));
                        }

                        if (item.ImportoRata <= 0)
                        {
                            messageList.Add(new MessageItem("Riga: {0} - Importo Rata nullo.", -1, MessageType.Warning, item.NrRiga.ToString()));
                        }

                        if (item.Totale <= 0)
                        {
                            messageList.Add(new MessageItem("Riga: {0} - Totale nullo.", -1, MessageType.Warning, item.NrRiga.ToString()));
                        }

                        // The two dates are compared only when both are filled; a row with either
                        // date missing passes this check.
                        if (!DBHelper.IsNullDate(item.DataInizioValidita) &&
                            !DBHelper.IsNullDate(item.DataFineValidita) &&
                            item.DataInizioValidita > item.DataFineValidita)
                        {
                            messageList.Add(new MessageItem("Riga: {0} - La Data di Fine Validità è antecedente alla Data di Inizio Validità.", -1, MessageType.Error, item.NrRiga.ToString()));
                        }

                        // A row's start date must not precede the contract's decorrenza; this is
                        // compared only when the row start is filled.
                        if (!DBHelper.IsNullDate(item.DataInizioValidita) &&
                           item.DataInizioValidita < Entity.DataDecorrenza)
                        {
                            messageList.Add(new MessageItem("Riga: {0} - La Data di Inzio Validità è antecedente alla Data di Decorrenza.", -1, MessageType.Error, item.NrRiga.ToString()));
                        }
                    }

                    // Error when the row's Periodicita exceeds the contract's PeriodicitaRinnovo,
                    // for example 24 against 12; that row also fails the next check, since 12 % 24
                    // is 12.
                    if (item.Periodicita > Entity.PeriodicitaRinnovo)
                    {
                        messageList.Add(new MessageItem("Riga: {0} - La Periodicità di Fatturazione del Canone è superiore della Periodicità di Rinnovo del Contratto.", -1, MessageType.Error, item.NrRiga.ToString()));
                    }

                    // The zero test keeps the modulo from dividing by zero. A warning follows
                    // whenever the renewal period is not a whole multiple of the row period: 12 %
                    // 5 = 2 warns, while 12 % 3 = 0 passes.
                    if (item.Periodicita != 0 && Entity.PeriodicitaRinnovo % item.Periodicita != 0)
                    {
                        messageList.Add(new MessageItem("Riga: {0} - La Periodicità di Fatturazione del Canone non è congruente con la Periodicità di Rinnovo del Contratto.\n Alcune rate potrebbero non essere fatturate.", -1, MessageType.Warning, item.NrRiga.ToString()));
                    }

                }

                // Missing product rows are reported even with WarningOff set, because this check
                // sits outside that test.
                if (Entity.RigheContrattiProdotti.Count == 0)
                {
                    messageList.Add(new MessageItem("Nel Contratto non sono state inserite righe di Prodotti.", -1, MessageType.Warning));
                }
            }
            else
            {
                // Prepaid rows get only the total check and the date-order check, and both are
                // skipped when WarningOff is set.
                foreach (RigaContrattiPrepagati rigaCanone in Entity.RigheContrattiPrepagati)
                {
                    if (!Entity.WarningOff)
                    {
                        if (rigaCanone.Totale <= 0)
                        {
                            messageList.Add(new MessageItem("Riga: {0} - Totale nullo.", -1, MessageType.Warning, rigaCanone.NrRiga.ToString()));
                        }
                        if (!DBHelper.IsNullDate(rigaCanone.DataInizioValidita) &&
                                !DBHelper.IsNullDate(rigaCanone.DataFineValidita) &&
                                rigaCanone.DataInizioValidita > rigaCanone.DataFineValidita)
                        {
                            messageList.Add(new MessageItem("Riga: {0} - La Data di Fine Validità è antecedente alla Data di Inizio Validità.", -1, MessageType.Error, rigaCanone.NrRiga.ToString()));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Numbering lookup for sales contracts, keyed on registration date and contract class. It
        /// is called on reads and again in CheckUpdateMaster, so changing either field before
        /// saving changes which numbering is validated.
        /// </summary>
        private NumerazioneDocumento GetNumerazioneDocumento()
        {
            return this.CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer").GetNumerazioneDocumento(TipologiaDocumento.Contratto, TipoFamigliaDocumento.CicloAttivo, Entity.DataRegistrazione, TipoRegistro.Vendite, Entity.ClasseContratto, string.Empty, 0, false);
        }

        private void ImpostaParametriAzienda()
        {
            ParametriAziendaVendite parametriAziendaVendite = AlbeTorCommon.GetParametriAziendaVendite(this.AlbeTor);

            Entity.SetParametriAzienda(parametriAziendaVendite);
        }

        private void ImpostaParametriAziendaAnalitica()
        {
            Common.ParametriAziendaAnalitica parametriAziendaVendite = AlbeTorCommon.GetParametriAziendaAnalitica(this.AlbeTor);

            Entity.SetParametriAziendaAnalitica(parametriAziendaVendite);
        }

        /// <summary>
        /// The causal comes from CodCausaleCommessa, and applicaDefault is forwarded to
        /// SetCausaleAnalitica: true for blank contracts, false for loaded ones.
        /// </summary>
        private void ImpostaDefaultCausaleAnalitica(bool applicaDefault)
        {
            CausaleMovimentoAnalitico causaleMovimentoAnalitico = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(this.AlbeTor, Entity.CodCausaleCommessa);

            Entity.SetCausaleAnalitica(causaleMovimentoAnalitico, applicaDefault);
        }

        /// <summary>
        /// Returns true when at least one ATTDocTeste document refers to this contract and is not
        /// in the Chiuso state; a contract with no documents, or only closed ones, stays editable.
        /// </summary>
        private bool LeggiOrdini(int idDocContratto)
        {
            bool res = false;

            StringBuilder sqlb = new StringBuilder();
            DataParameters dp = new DataParameters();
            DataDB db = DataDBFactory.DBCreate();

            System.Data.DataTable dt = new System.Data.DataTable();

            dp.Add(new DataParameter("@IdDocContratto", DataType.Int, idDocContratto));
            dp.Add(new DataParameter("@StatoChiusura", DataType.Int, StatoChiusuraDocumento.Chiuso));

            sqlb.Append("SELECT IdDoc ");
            sqlb.Append("FROM ATTDocTeste ");
            sqlb.AppendFormat("WHERE IdDocContratto = @IdDocContratto ");
            sqlb.AppendFormat("AND StatoChiusura <> @StatoChiusura ");

            db.ExecuteRead(dt, sqlb.ToString(), dp);

            if (dt.Rows.Count > 0)
            {
                res = true;
            }

            return res;
        }

        #endregion
    }
}
