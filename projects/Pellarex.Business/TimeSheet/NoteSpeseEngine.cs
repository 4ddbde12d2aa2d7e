/*
 * Manages expense notes for a worker through the card engine. It fills each note with company
 * timesheet defaults, causale, class and document numbering when the note is read, created, copied
 * or built from a template. Before saving, it rejects a note whose date range overlaps another
 * note of the same worker. It then builds linked analytical movements, one per expense date, for
 * both commessa and cost centre. Each read path calls ImpostaNotaSpeseInNuovoModifica with
 * different flags. GenerateLinkedEntity relies on MovimentiAnaliticiCollegati, which that setup
 * (for existing notes) or UpdateDataBag (after a first save) loads from the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;

using Pellarex.Analitica;
using Pellarex.Anagrafiche;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.EstroAF.Engines;

namespace Pellarex.TimeSheet
{
    /// <summary>
    /// Card engine for expense notes; the base class drives reading, checking, linked-entity
    /// generation and saving, and the overrides below add the note-specific steps.
    /// </summary>
    public class NoteSpeseEngine : CardEngineBase
    {
        /// <summary>
        /// Scratch holder for the commessa movement being prepared in GenerateLinkedEntity; it is
        /// overwritten for every date group and every orphan, so it carries no meaning between
        /// calls.
        /// </summary>
        private MovimentoCommessaScollegatoEntity mMovimentoAnaliticoEntity;
        /// <summary>
        /// Scratch holder for the cost-centre movement, overwritten the same way as the commessa
        /// one.
        /// </summary>
        private MovimentiCentriDiCostoScollegatiEntity mMovimentiCentriDiCostoScollegatiEntity;

        /// <summary>
        /// The item name goes to the base engine, which also uses it (as mItemName) for timing in
        /// Update_Added.
        /// </summary>
        protected NoteSpeseEngine(string item)
            : base(item)
        { }

        /// <summary>
        /// Typed view of the base business entity; the cast throws if the base holds another entity
        /// type.
        /// </summary>
        public NoteSpeseEntity Entity
        {
            get { return (NoteSpeseEntity)base.mBusinessEntity; }
        }

        /// <summary>
        /// Blank new note: with nuovo true and no template, causale, class and numbering defaults
        /// are applied, but the personnel and default-account lookups are skipped.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            base.Read();

            ImpostaNotaSpeseInNuovoModifica(true, false);

            return Entity;
        }

        /// <summary>
        /// Existing note: nuovo false keeps the stored causale and class, and reads the numbering
        /// with the stored number. It also loads the linked movements and the personnel and default
        /// accounts.
        /// </summary>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            ImpostaNotaSpeseInNuovoModifica(false, false);

            return Entity;
        }

        /// <summary>
        /// Copy of another note: the dates are reset before the setup call, because the numbering
        /// lookup there reads DataDocumento. The copy is then treated as new, but with personnel
        /// lookups, since Operaio came from the source.
        /// </summary>
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);

            Entity.DataDocumento = UserContext.Current.DataApplicazione;
            Entity.DataInizio = UserContext.Current.DataApplicazione;
            Entity.DataFine = UserContext.Current.DataApplicazione;

            ImpostaNotaSpeseInNuovoModifica(true, true);

            return Entity;
        }

        /// <summary>
        /// Same flow as ReadFromEntity, but starting from a named template.
        /// </summary>
        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);

            Entity.DataDocumento = UserContext.Current.DataApplicazione;
            Entity.DataInizio = UserContext.Current.DataApplicazione;
            Entity.DataFine = UserContext.Current.DataApplicazione;

            ImpostaNotaSpeseInNuovoModifica(true, true);

            return Entity;
        }

        /// <summary>
        /// Adds an error when another note of the same worker overlaps this note's range; the
        /// note's own id is excluded, so an existing note can be saved again.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            StringBuilder sbQuery = new StringBuilder();
            DataTable tbResult = new DataTable();

            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("DataInizio", DataType.Date, Entity.DataInizio));
            pars.Add(new DataParameter("DataFine", DataType.Date, Entity.DataFine));
            pars.Add(new DataParameter("Operaio", DataType.String, Entity.Operaio));
            pars.Add(new DataParameter("IdNotaSpese", DataType.String, Entity.IdNotaSpese));

            // Overlap example against a note stored as 10–20: a range of 15–25 matches the first
            // test, 5–15 the second, and 5–25 the third. A range of 21–25 matches none. BETWEEN is
            // inclusive, so a range ending on day 10 still clashes.
            sbQuery.Append(@"select * from TSHNotaSpeseTeste where CodOperaio = @Operaio
                and IdNotaSpese <> @IdNotaSpese 
                and ((@DataInizio between DataInizio and DataFine) 
			    or (@DataFine between DataInizio and DataFine) 
			    or (@DataInizio < DataInizio and @DataFine > DataFine))");

            DataDBFactory.DBCreate().ExecuteRead(tbResult, sbQuery.ToString(), pars);

            // Any overlapping row is enough to block the save.
            if (tbResult.Rows.Count > 0)
                messageList.Add(new MessageItem("Esiste già una Nota Spese per le date impostate", -1, MessageType.Error));
        }

        /// <summary>
        /// Filters lines flagged GeneraAnalitica and groups them by DataSpesa. For each date and
        /// each movement type, it creates or regenerates the linked movement when the causale
        /// enables that type, or deletes an existing one when it does not. Movements whose date no
        /// longer matches a flagged line are deleted. Every engine that must be saved is returned.
        /// </summary>
        protected override List<CardEngineBase> GenerateLinkedEntity()
        {
            // The base may return null, so an empty list is used instead.
            List<CardEngineBase> returnList = base.GenerateLinkedEntity() ?? new List<CardEngineBase>();

            MovimentiAnaliticiComDataLayer mMovimentiAnaliticiDataLayer =
                CreateDataLayer<MovimentiAnaliticiComDataLayer>("MovimentiAnaliticiComDataLayer");

            // Used both for the date groups and, at the end, to spot linked movements whose date
            // has no flagged line.
            List<RigaNotaSpesa> mRigheSpeseOrdinate = Entity.RigheNoteSpese.Where(p => p.GeneraAnalitica).ToList();

            // CausaleMovimentoAnaliticoEDI is set only when a causale exists, so the string check
            // must come before reading its flags.
            if (!string.IsNullOrEmpty(Entity.CausaleAnalitica))
                if (Entity.CausaleMovimentoAnaliticoEDI.GeneraMovimentoCentroDiCosto || Entity.CausaleMovimentoAnaliticoEDI.GeneraMovimentoCommessa)
                {
                    if (mRigheSpeseOrdinate.Count > 0)
                    {
                        // Lines dated 3, 3 and 5 give two groups: day 3 with two lines and day 5
                        // with one. Each group yields at most one commessa engine and one
                        // cost-centre engine.
                        foreach (var riga in mRigheSpeseOrdinate.GroupBy(p => new { p.DataSpesa }, (Key, group) => new { Key.DataSpesa, Result = group.ToList() }))
                        {
                            #region Commessa

                            // The engine is created for every date but added to the result only
                            // when it creates, rewrites or deletes a movement.
                            MovimentiCommesseScollegatiEngine EngineMovCommessaScollegato =
                                       CreateEngine<MovimentiCommesseScollegatiEngine>("MovCommesse");
                            EngineMovCommessaScollegato.LinkedEngineName = "Movimento Analitico per Commessa da Nota Spese";

                            if (Entity.CausaleMovimentoAnaliticoEDI.GeneraMovimentoCommessa)
                            {
                                // With no commessa movement yet for this date, a new entity is
                                // read. Otherwise the first match is regenerated by IdMovimento,
                                // so the same movement is rewritten instead of duplicated.
                                if (Entity.MovimentiAnaliticiCollegati.Where(m => (m.TipoDocumento == Enum.TipologiaDocumento.MovimenotiCommesseScollegati && m.Data.Equals(riga.DataSpesa))).Count() == 0)
                                {
                                    mMovimentoAnaliticoEntity = EngineMovCommessaScollegato.ExecuteRead<MovimentoCommessaScollegatoEntity>();
                                }
                                else
                                {
                                    mMovimentoAnaliticoEntity = EngineMovCommessaScollegato.ExecuteReadRegenerate<MovimentoCommessaScollegatoEntity>(
                                        Entity.MovimentiAnaliticiCollegati.Find(m => (m.TipoDocumento == Enum.TipologiaDocumento.MovimenotiCommesseScollegati && m.Data.Equals(riga.DataSpesa))).IdMovimento);
                                }

                                // The data layer fills the movement from this date's lines only.
                                mMovimentiAnaliticiDataLayer.Prepare_Analitica_Commessa_Da_NotaSpese(Entity.Operaio, Entity.CausaleAnalitica, Entity.IdNotaSpese, riga.DataSpesa, riga.Result, mMovimentoAnaliticoEntity);

                                returnList.Add(EngineMovCommessaScollegato);
                            }
                            else
                            {
                                // The causale no longer generates commessa movements, but one
                                // exists from an earlier save, so it is loaded to be deleted.
                                if (Entity.MovimentiAnaliticiCollegati.Where(m => (m.TipoDocumento == Enum.TipologiaDocumento.MovimenotiCommesseScollegati && m.Data.Equals(riga.DataSpesa))).Count() > 0)
                                {
                                    mMovimentoAnaliticoEntity = EngineMovCommessaScollegato.ExecuteReadRegenerate<MovimentoCommessaScollegatoEntity>(
                                        Entity.MovimentiAnaliticiCollegati.Find(m => (m.TipoDocumento == Enum.TipologiaDocumento.MovimenotiCommesseScollegati && m.Data.Equals(riga.DataSpesa))).IdMovimento);

                                    // Both state properties are set to Deleted.
                                    mMovimentoAnaliticoEntity.State = EntityState.Deleted;
                                    mMovimentoAnaliticoEntity.EntityState = CardEntityState.Deleted;

                                    returnList.Add(EngineMovCommessaScollegato);
                                }
                            }

                            #endregion

                            #region Centro Di Costo            

                            MovimentiCentriDiCostoScollegatiDettEngine EngineMovCdC =
                                CreateEngine<MovimentiCentriDiCostoScollegatiDettEngine>("MovCdcDettagli");
                            EngineMovCdC.LinkedEngineName = "Movimento Analitico per Centro di Costo da Nota Spese";

                            if (Entity.CausaleMovimentoAnaliticoEDI.GeneraMovimentoCentroDiCosto)
                            {
                                // Same create-or-regenerate choice as for commessa, matched on the
                                // cost-centre document type.
                                if (Entity.MovimentiAnaliticiCollegati.Where(m => (m.TipoDocumento == Enum.TipologiaDocumento.MovimentiCentriDICostoScollegati && m.Data.Equals(riga.DataSpesa))).Count() == 0)
                                {
                                    mMovimentiCentriDiCostoScollegatiEntity = EngineMovCdC.ExecuteRead<MovimentiCentriDiCostoScollegatiEntity>();
                                }
                                else
                                {
                                    mMovimentiCentriDiCostoScollegatiEntity = EngineMovCdC.ExecuteReadRegenerate<MovimentiCentriDiCostoScollegatiEntity>(
                                        Entity.MovimentiAnaliticiCollegati.Find(m => (m.TipoDocumento == Enum.TipologiaDocumento.MovimentiCentriDICostoScollegati && m.Data.Equals(riga.DataSpesa))).IdMovimento);
                                }

                                // Unlike the commessa call, the note id comes before the causale
                                // here, and the causale's TipoRipartizione is also passed.
                                mMovimentiAnaliticiDataLayer.Prepare_Analitica_Cdc_Da_NotaSpese(Entity.Operaio, Entity.IdNotaSpese, Entity.CausaleAnalitica,
                                    Entity.CausaleMovimentoAnaliticoEDI.TipoRipartizione, riga.DataSpesa, riga.Result, mMovimentiCentriDiCostoScollegatiEntity);

                                returnList.Add(EngineMovCdC);
                            }
                            else
                            {
                                // The cost-centre generation is off, but a movement exists for
                                // this date, so it is loaded and marked deleted.
                                if (Entity.MovimentiAnaliticiCollegati.Where(m => (m.TipoDocumento == Enum.TipologiaDocumento.MovimentiCentriDICostoScollegati && m.Data.Equals(riga.DataSpesa))).Count() > 0)
                                {
                                    mMovimentiCentriDiCostoScollegatiEntity = EngineMovCdC.ExecuteReadRegenerate<MovimentiCentriDiCostoScollegatiEntity>(
                                        Entity.MovimentiAnaliticiCollegati.Find(m => (m.TipoDocumento == Enum.TipologiaDocumento.MovimentiCentriDICostoScollegati && m.Data.Equals(riga.DataSpesa))).IdMovimento);

                                    mMovimentiCentriDiCostoScollegatiEntity.State = EntityState.Deleted;
                                    mMovimentiCentriDiCostoScollegatiEntity.EntityState = CardEntityState.Deleted;

                                    returnList.Add(EngineMovCdC);
                                }
                            }

                            #endregion
                        }
                    }
                }

            // Linked movements whose date no longer matches any flagged line are deleted.
            if (Entity.MovimentiAnaliticiCollegati != null)
                foreach (var mov in Entity.MovimentiAnaliticiCollegati.Where(m => !mRigheSpeseOrdinate.Any(r => m.Data.Equals(r.DataSpesa))).ToList())
                {
                    // This also runs when the causale is empty. Movements dated like a flagged
                    // line are then left untouched, and the rest are deleted. Entries of any other
                    // document type are ignored.
                    if (mov.TipoDocumento == Enum.TipologiaDocumento.MovimenotiCommesseScollegati)
                    {
                        MovimentiCommesseScollegatiEngine EngineMovCommessaOrfano =
                                   CreateEngine<MovimentiCommesseScollegatiEngine>("MovCommesse");
                        EngineMovCommessaOrfano.LinkedEngineName = "Movimento Analitico per Commessa da Nota Spese";

                        mMovimentoAnaliticoEntity = EngineMovCommessaOrfano.ExecuteReadRegenerate<MovimentoCommessaScollegatoEntity>(mov.IdMovimento);

                        mMovimentoAnaliticoEntity.State = EntityState.Deleted;
                        mMovimentoAnaliticoEntity.EntityState = CardEntityState.Deleted;

                        returnList.Add(EngineMovCommessaOrfano);
                    }
                    else if (mov.TipoDocumento == Enum.TipologiaDocumento.MovimentiCentriDICostoScollegati)
                    {
                        MovimentiCentriDiCostoScollegatiDettEngine EngineMovCdCOrfano =
                            CreateEngine<MovimentiCentriDiCostoScollegatiDettEngine>("MovCdcDettagli");
                        EngineMovCdCOrfano.LinkedEngineName = "Movimento Analitico per Centro di Costo da Nota Spese";

                        mMovimentiCentriDiCostoScollegatiEntity = EngineMovCdCOrfano.ExecuteReadRegenerate<MovimentiCentriDiCostoScollegatiEntity>(mov.IdMovimento);

                        mMovimentiCentriDiCostoScollegatiEntity.State = EntityState.Deleted;
                        mMovimentiCentriDiCostoScollegatiEntity.EntityState = CardEntityState.Deleted;

                        returnList.Add(EngineMovCdCOrfano);
                    }
                }

            return returnList;
        }

        /// <summary>
        /// The number is reserved only for a note being inserted, after the base save, using the
        /// same db object.
        /// </summary>
        protected override void Update(DataDB db)
        {
            base.Update(db);

            if (Entity.EntityState == CardEntityState.Added)
                Update_Added(db);
        }

        /// <summary>
        /// After a first save, the linked movements are read back so that the data bag carries them
        /// under the key "MovimentiAnaliticiCollegati".
        /// </summary>
        protected override void UpdateDataBag(DataBag dataBag)
        {
            base.UpdateDataBag(dataBag);

            if (Entity.EntityState == CardEntityState.Added)
            {
                GetMovimentiAnaliticiCollegati();

                dataBag.Add("MovimentiAnaliticiCollegati", Entity.MovimentiAnaliticiCollegati);
            }
        }

        /// <summary>
        /// Moves the numbering for the purchases register forward, based on the note's type,
        /// family, date, class and number.
        /// </summary>
        private void Update_Added(DataDB db)
        {
            Logger.StartTime(null, mItemName);

            CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer").
                SetProssimoNumero(db, Entity.TipoDocumento, Entity.TipoFamiglia, Entity.DataDocumento, Enum.TipoRegistro.Acquisti, Entity.Classe, Entity.NumeroDocumento);
        }

        /// <summary>
        /// Replaces MovimentiAnaliticiCollegati with the commessa and cost-centre movements found
        /// for this note. Each row's TipoDocumento is set from the enum parameters, so
        /// GenerateLinkedEntity can tell the two kinds apart. Grouping gives one row per movement
        /// id and date.
        /// </summary>
        private void GetMovimentiAnaliticiCollegati()
        {
            // This opens its own database object from the factory rather than using one passed in.
            DataDB db = DataDBFactory.DBCreate();

            StringBuilder sbQuery = new StringBuilder();

            sbQuery.Append(@"select TipoDocumento = @TipoMovCommessa, IdMovimento = IdMovCommessa, DataComp 
                        from ANAMovCommessaTeste 
                        where TipoDocumento = 71 and IdDoc = @IdDocumento
                        group by IdMovCommessa,DataComp 
                        UNION ALL
                        select TipoDocumento = @TipoMovCdc, IdMovimento = IdMovCdc, DataComp 
                        from ANAMovCdcTesta 
                        where TipoDocumento = 71 and IdDoc = @IdDocumento
                        group by IdMovCdc,DataComp ");

            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("IdDocumento", DataType.Int, Entity.IdNotaSpese));
            pars.Add(new DataParameter("TipoMovCommessa", DataType.Int, (int)Enum.TipologiaDocumento.MovimenotiCommesseScollegati));
            pars.Add(new DataParameter("TipoMovCdc", DataType.Int, (int)Enum.TipologiaDocumento.MovimentiCentriDICostoScollegati));

            Entity.MovimentiAnaliticiCollegati = db.ExecuteRead<List<MovimentiCollegatiTimesheet>>(sbQuery.ToString(), pars);
        }

        /// <summary>
        /// Sets up the note after any read. nuovo chooses between applying company defaults and
        /// keeping stored values. fromTemplateEntity adds the personnel lookups for new notes built
        /// from a copy or template.
        /// </summary>
        private void ImpostaNotaSpeseInNuovoModifica(bool nuovo, bool fromTemplateEntity)
        {
            Entity.SetParametriAziendaTimeSheet(
                AlbeTorCommon.GetParametriAziendaTimesheet(this.AlbeTor));

            // For new notes, even copies and templates, the causale from the source is replaced by
            // the company default.
            if (nuovo)
                Entity.CausaleAnalitica = Entity.ParametriAziendaTimesheetEDI.CausaleComNotaSpeseDefault;

            if (!string.IsNullOrEmpty(Entity.CausaleAnalitica))
                Entity.SetCausaleMovimentoAnalitico(
                    AlbeTorAnalitica.GetCausaleMovimentoAnalitico(this.AlbeTor, Entity.CausaleAnalitica));

            if (nuovo)
                Entity.Classe = Entity.ParametriAziendaTimesheetEDI.ClasseNotaSpeseDefault;

            // Without a class, the numbering is not looked up at all.
            if (!string.IsNullOrEmpty(Entity.Classe))
            {
                NumerazioneDocumento mNumerazioneDocumento = null;

                // New notes get the next free number. Existing notes pass their stored number, 0
                // and true to the lookup.
                if (nuovo == true)
                    mNumerazioneDocumento = AlbeTorCommon.GetNumerazioneDocumento(this.AlbeTor, Entity.TipoDocumento,
                        Entity.DataDocumento, Entity.TipoFamiglia, Enum.TipoRegistro.Acquisti, Entity.Classe);
                else
                    mNumerazioneDocumento = AlbeTorCommon.GetNumerazioneDocumento(this.AlbeTor, Entity.TipoDocumento,
                        Entity.DataDocumento, Entity.TipoFamiglia, Enum.TipoRegistro.Acquisti, Entity.Classe, Entity.NumeroDocumento,
                        0, true);

                Entity.SetNumerazioneDocumento(mNumerazioneDocumento, nuovo);
            }

            // Linked movements are loaded here only for existing notes; new ones get them after
            // saving, in UpdateDataBag.
            if (nuovo == false)
                GetMovimentiAnaliticiCollegati();

            // Equivalent to !nuovo || fromTemplateEntity. Personnel must be set first, because
            // both default-account lookups read PersonaleEDI.Ruolo.
            if (nuovo == false || (nuovo == true && fromTemplateEntity == true))
            {
                Entity.SetPersonale(AlbeTorAnagrafica.GetPersonale(this.AlbeTor, Entity.Operaio));

                Entity.SetDefaultContoAnaliticoCOM(AlbeTorCommon.GetDefaultContoAnaliticoCOM(this.AlbeTor, null, null,
                    Enum.TipoMovimentoAnalitico.Movimento, null, null, Entity.Operaio, Entity.PersonaleEDI.Ruolo, 
                    Enum.TipoRipartoAnalitico.Nessuno));

                Entity.SetDefaultContoAnaliticoCdC(AlbeTorCommon.GetDefaultContoAnaliticoCDC(this.AlbeTor, null, null,
                    Enum.TipoMovimentoAnalitico.Movimento, null, null, Entity.Operaio, Entity.PersonaleEDI.Ruolo,
                    Enum.TipoRipartoAnalitico.Nessuno));
            }

            // The total is recalculated last, after every default that may affect it has been
            // applied.
            Entity.CalcolaTotale();
        }
    }
}
