/*
 * Prints the global-margin VAT register for purchases or sales over a month or quarter. On a
 * definitive run it also marks the period as printed in the bound-register tables. Read and
 * ReadFromTemplate both load the entity and then rebuild the quarterly-VAT map and bound-register
 * state, so template values are reconciled the same way as defaults. GetRecordSelections fixes
 * PeriodoDa and PeriodoA on the entity, and GetSubReportInfos reuses them for the summary
 * subreport. After printing, EndPrintAction writes the COGBollati and COGBollatiIVA records
 * through CreaRecordBollato, one call per section, each call in its own transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Servizi;
using Pellarex.Enum;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Contabilita
{
    public class RegistroIvaAlMargineGlobaleReportEngine : InvioMailBaseReportEngine
    {
        #region Default Stuff

        protected RegistroIvaAlMargineGlobaleReportEngine(String itemName)
            : base(itemName)
        {
        }

        protected RegistroIvaAlMargineGlobaleReportEntity Entity
        {
            // Null unless mEntity holds a RegistroIvaAlMargineGlobaleReportEntity.
            get { return mEntity as RegistroIvaAlMargineGlobaleReportEntity; }
        }
              
        #endregion

        #region Read

        /// <summary>
        /// Leggo l'entity generica per poi convertirla nell'entity corretta.
        /// </summary>
        /// <param name="param">Parametro aggiuntivo per il metodo Read</param>
        /// <returns>Entity inizializzata</returns>
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);
            // The defaults are the application date's year and month, the global-margin purchase
            // register and all sections. RiempiIvaTrimestrale and InizializzaValori work from
            // these values, so they must be set first.
            Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;
            Entity.Periodo = (short)UserContext.Current.DataApplicazione.Month;
            Entity.TipoRegistro = Pellarex.Enum.TipoRegistro.RegIvaAlMargineGlobaleAcq;
            Entity.TuttiSezionali = true;
            RiempiIvaTrimestrale();
            InizializzaValori();

            return Entity;
        }

        protected override AbstractReportEntity ReadFromTemplate(string templateName)
        {
            mEntity = base.ReadFromTemplate(templateName);
            // Recomputes the quarterly flags and bound-register data from the year, period,
            // register and section loaded from the template.
            RiempiIvaTrimestrale();
            InizializzaValori();
            return mEntity;
        }

        #endregion

        #region EndPrintAction
        
        protected override void EndPrintAction()
        {
            base.EndPrintAction();
            // Only a definitive run records the printing; a run of any other type leaves the
            // bound-register tables untouched.
            if (Entity.TipoElaborazione == TipoElaborazioneBollati.Definitiva)
            {
                if (Entity.TuttiSezionali)
                {
                    // With all sections selected, the sections come from COGNumerazioniIva for the
                    // year. Only those flagged for the global margin on the matching register side
                    // are used, and each one gets its own record. An empty result writes nothing.
                    DataTable sezionali = GetSezionaliMargine(Entity.Anno, Entity.TipoRegistro);
                    if (sezionali.Rows.Count > 0)
                    {
                        foreach (DataRow r in sezionali.Rows)
                        {
                            this.CreaRecordBollato(Entity.Anno, Entity.Periodo, Entity.TipoRegistro, DataTableHelper.GetField<string>(r, "SezionaleIva"));
                        }
                        
                    }
                }
                else
                {
                    CreaRecordBollato(Entity.Anno, Entity.Periodo, Entity.TipoRegistro, Entity.SezionaleIva);
                }
            }

          
        }

        #endregion

        #region Format Selections

        protected override List<Pellarex.EstroAF.TextItem> GetHeaderSelection()
        {
            List<Pellarex.EstroAF.TextItem> selections = base.GetHeaderSelection();

            if (Entity.Trimestrale)
            {
                int trimestre = DateUtility.PeriodoTrimestre((int)Entity.Periodo);
                selections.Add(new Pellarex.EstroAF.TextItem("{0}° TRIMESTRE {1}", -1, trimestre.ToString(), Entity.Anno.ToString()));
            }
            else
            {
                selections.Add(new Pellarex.EstroAF.TextItem("{0} {1}", -1, DateUtility.NomeMeseLong((int)Entity.Periodo).ToUpper(), Entity.Anno.ToString()));
            }
            // Any register type other than the global-margin purchase type is labelled as sales.
            selections.Add(new Pellarex.EstroAF.TextItem("Tipo Registro: {0}", -1, Entity.TipoRegistro == TipoRegistro.RegIvaAlMargineGlobaleAcq ? "Acquisti" : "Vendite"));
            if (!string.IsNullOrWhiteSpace(Entity.SezionaleIva))
            {
                selections.Add(new Pellarex.EstroAF.TextItem("Sezionale: {0}", -1, Entity.SezionaleIva));
            }
            else
            {
                selections.Add(new Pellarex.EstroAF.TextItem("Sezionale: Tutti i sezionali", -1));
            }
            return selections;
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters selections = base.GetRecordSelections();

            // Quarterly mode widens Periodo to its quarter's first and last month, while monthly
            // mode uses Periodo for both ends. GetSubReportInfos also reads these entity values.
            if (Entity.Trimestrale)
            {
                int trimestre = DateUtility.PeriodoTrimestre((int)Entity.Periodo);

                Entity.PeriodoDa = DateUtility.PrimoMeseTrimestre(trimestre);
                Entity.PeriodoA = DateUtility.UltimoMeseTrimestre(trimestre);
            }
            else
            {
                Entity.PeriodoDa = (int)Entity.Periodo;
                Entity.PeriodoA = (int)Entity.Periodo;
            }

            // The date bounds apply to COGRegistrazioniMargineGlobale, while the section and
            // register type are checked on COGPrimeNoteTeste.
            selections.Add(new DataParameter("DataRegistrazioneDa", "DataRegistrazione", "COGRegistrazioniMargineGlobale", DataType.Date, Operator.GreatEqual, DateUtility.PrimoGiornoMese(Entity.PeriodoDa, (int)Entity.Anno)));
            selections.Add(new DataParameter("DataRegistrazioneA", "DataRegistrazione", "COGRegistrazioniMargineGlobale", DataType.Date, Operator.LessEqual, DateUtility.UltimoGiornoMese(Entity.PeriodoA, (int)Entity.Anno)));

            if (!Entity.TuttiSezionali)
            {
                selections.Add(new DataParameter("SezionaleIva", "SezionaleIva", "COGPrimeNoteTeste", DataType.String, Operator.Equal, Entity.SezionaleIva));
            }
            // The global-margin purchase type maps to the ordinary purchase register; any other
            // value maps to sales.
            if (Entity.TipoRegistro == TipoRegistro.RegIvaAlMargineGlobaleAcq)
            {
                selections.Add(new DataParameter("TipoRegistro", "TipoRegIva", "COGPrimeNoteTeste", DataType.Int, Operator.Equal, (short)TipoRegistro.Acquisti));
            }
            else
            {
                selections.Add(new DataParameter("TipoRegistro", "TipoRegIva", "COGPrimeNoteTeste", DataType.Int, Operator.Equal, (short)TipoRegistro.Vendite));
            }

            return selections;
        }

        protected override DataParameters GetFormulas()
        {
            DataParameters formulas = base.GetFormulas();

            // True for both the plain sales register and the global-margin sales register.
            formulas.Add(new DataParameter("TipoRegistroVendite", DataType.Boolean, (Entity.TipoRegistro == TipoRegistro.Vendite || Entity.TipoRegistro == TipoRegistro.RegIvaAlMargineGlobaleVen)));
            formulas.Add(new DataParameter("RiepilogoMargini", DataType.Boolean, Entity.StampaRiepilogoMargini));
            // Heading formulas are added only on definitive runs with IntestaBollato set. Anno is
            // the year followed by a slash and a double quote. The tax-code and VAT-number flags
            // only say whether those fields are non-blank.
            if (Entity.TipoElaborazione == TipoElaborazioneBollati.Definitiva)
            {
                if (Entity.IntestaBollato)
                {
                    formulas.Add(new DataParameter("Anno", DataType.String, Entity.Anno.ToString() + "/\""));

                    if (!string.IsNullOrWhiteSpace(Entity.CodiceFiscaleBollato))
                    {
                        formulas.Add(new DataParameter("StampaCodFisc", DataType.Boolean, true));
                    }
                    else
                    {
                        formulas.Add(new DataParameter("StampaCodFisc", DataType.Boolean, false));
                    }

                    if (!string.IsNullOrWhiteSpace(Entity.PartitaIvaBollato))
                    {
                        formulas.Add(new DataParameter("StampaPIva", DataType.Boolean, true));
                    }
                    else
                    {
                        formulas.Add(new DataParameter("StampaPIva", DataType.Boolean, false));
                    }
                }
                formulas.Add(new DataParameter("Definitiva", DataType.Boolean, true));
            }
            return formulas;
        }

        protected override List<SubReportInfo> GetSubReportInfos()
        {
            base.GetSubReportInfos();

            // The returned list holds only the RiepilogoIvaMargineGlobale subreport. It is
            // filtered on Anno and on the PeriodoDa to PeriodoA range last written by
            // GetRecordSelections.
            List<SubReportInfo> returnSubs = new List<SubReportInfo>();

            DataParameters subReportSelections = new DataParameters();
            subReportSelections.Add(new DataParameter("Anno", "Anno", "COGIvaMargineGlobale", DataType.Int, Operator.Equal, Entity.Anno));
            subReportSelections.Add(new DataParameter("PeriodoDa", "Periodo", "COGIvaMargineGlobale", DataType.Int, Operator.GreatEqual, Entity.PeriodoDa));
            subReportSelections.Add(new DataParameter("PeriodoA", "Periodo", "COGIvaMargineGlobale", DataType.Int, Operator.LessEqual, Entity.PeriodoA));
            returnSubs.Add(new SubReportInfo
                               {
                                   Name = "RiepilogoIvaMargineGlobale",
                                   RecordSelections = subReportSelections
                               });
            return returnSubs;
        }

        protected override ResultEntity UploadConservation(string itemName, byte[] file, AbstractReportEntity entity)
        {
            base.UploadConservation(itemName, file, entity);
            object[] p = null;

            // The cast throws if entity is of another type. The year and then the period are
            // passed as the data layer's extra parameters.
            var e = (RegistroIvaAlMargineGlobaleReportEntity)entity;

            p = new object[2];
            p[0] = e.Anno;
            p[1] = e.Periodo;

            return CreateDataLayer<ConservazioneSostitutivaDataLayer>("ConservazioneSostitutivaDataLayer").InviaReportContabileADMS(itemName, file, p);
        }
        #endregion

        
        #region Private Methods

        /// <summary>
        /// Inserts or updates the bound-register header for the year and month, then the
        /// per-section row for that header, setting the printed flag for the register side. The
        /// header lookup runs before the transaction starts. Both writes run inside it, and any
        /// exception rolls them back and is rethrown. The connection is closed in finally.
        /// </summary>
        private void CreaRecordBollato(short anno, short mese, TipoRegistro tipoRegistro, string sezionale)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable boll = new DataTable();
            StringBuilder bld = new StringBuilder();
            DataParameters param = new DataParameters();
            int idBollato = 0;
            db.Open();

            param.Add(new DataParameter("@Anno", DataType.Int, anno));
            param.Add(new DataParameter("@Mese", DataType.Int, mese));
            param.Add(new DataParameter("@Utente", DataType.String, UserContext.Current.User));
            // One parameter set grows through the method, so each later statement can use every
            // value added before it, including @idBollato.
            param.Add(new DataParameter("@UltimaModifica", DataType.Date, DateTime.Now));

            bld.Clear();

            string query = "SELECT * FROM COGBollati WHERE Anno = @Anno AND Mese = @Mese";
            boll.Clear();
            db.ExecuteRead(boll, query, param);
            try
            {
                db.BeginTransaction();
                // An existing header is only restamped with user and time. A new header takes its
                // id from GetNextCounter and uses the current user and time for both the insertion
                // and last-change columns.
                if (boll.Rows.Count > 0)
                {
                    idBollato = DataTableHelper.GetField<int>(boll.Rows[0], "IDBollato");
                    param.Add(new DataParameter("@idBollato", DataType.Int, idBollato));
                    query = "UPDATE COGBollati SET Utente = @Utente, UltimaModifica = @UltimaModifica WHERE IDBollato = @idBollato";
                }
                else
                {
                    idBollato = GetNextCounter("COGBollati");
                    query = "INSERT INTO COGBollati (Anno, Mese, IDBollato, Utente, UltimaModifica, UtenteInserimento, DataInserimento) " +
                        "VALUES (@Anno, @Mese, @idBollato, @Utente, @UltimaModifica, @Utente, @UltimaModifica)";
                    param.Add(new DataParameter("@idBollato", DataType.Int, idBollato));
                }
                db.ExecuteCommand(query, param);

                query = string.Empty;
                boll.Clear();
                param.Add(new DataParameter("@sezionale", DataType.String, sezionale));
                query = "SELECT * FROM COGBollatiIVA WHERE SezionaleIVA = @sezionale AND IDBollato = @idBollato";
                db.ExecuteRead(boll, query, param);
                // An existing section row only has the chosen side's flag set to 1, while a new
                // row is inserted with that flag true. The switch handles only the two
                // global-margin register types.
                if (boll.Rows.Count > 0)
                {
                    bld.Clear();
                    bld.Append("UPDATE COGBollatiIVA SET ");
                    switch (tipoRegistro)
                    {
                        case TipoRegistro.RegIvaAlMargineGlobaleAcq:
                            bld.Append("IvaMargGlobAcqStampato = 1 ");
                            break;
                        case TipoRegistro.RegIvaAlMargineGlobaleVen:
                            bld.Append("IvaMargGlobVenStampato = 1 ");
                            break;
                    }
                    bld.Append(", Utente = @Utente, UltimaModifica = @UltimaModifica ");
                    bld.Append("WHERE IDBollato = @idBollato AND SezionaleIva = @Sezionale");
                    db.ExecuteCommand(bld.ToString(), param);
                }
                else
                {
                    bld.Clear();

                    param.Add(new DataParameter("@stampati", DataType.Boolean, true));

                    bld.Append("INSERT INTO COGBollatiIVA (IDBollato, SezionaleIVA, ");
                    switch (tipoRegistro)
                    {
                        case TipoRegistro.RegIvaAlMargineGlobaleAcq:
                            bld.Append("IvaMargGlobAcqStampato ");
                            break;
                        case TipoRegistro.RegIvaAlMargineGlobaleVen:
                            bld.Append("IvaMargGlobVenStampato ");
                            break;
                    }
                    bld.Append(", Utente, UltimaModifica) ");
                    bld.Append("VALUES (@idBollato, @sezionale, @stampati");
                    bld.Append(", @Utente, @UltimaModifica)");
                    db.ExecuteCommand(bld.ToString(), param);
                }
                db.CommitTransaction();
            }
            catch (Exception)
            {
                db.RollbackTransaction();
                throw;
            }
            finally
            {
                db.Close();
            }
        }

        /// <summary>
        /// Builds a year-to-quarterly map from the simplified VAT parameters, then lets the entity
        /// set its period from that map.
        /// </summary>
        private void RiempiIvaTrimestrale()
        {
            List<ParametriIvaSemplificato> listaParametri = AlbeTorCommon.GetParametriIvaSemplificatoArray(AlbeTor);
            foreach (ParametriIvaSemplificato parametriIva in listaParametri)
            {
                // The first entry for each year wins; later entries for the same year are ignored.
                if (!Entity.ParametriIvaTrimestrali.ContainsKey(parametriIva.Anno))
                {
                    Entity.ParametriIvaTrimestrali.Add(parametriIva.Anno, parametriIva.IvaTrimestrale);
                }
            }

            Entity.SetPeriodoTrimestrale();
        }

        private void InizializzaValori()
        {
            Entity.SettaParametriAzienda(AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor));
            Entity.SetRegistriBollati(AlbeTorContabilita.GetRegistriBollatiArray(AlbeTor,
                                                                                  Entity.Anno, Entity.Periodo, Entity.TipoRegistro, Entity.SezionaleIva, Entity.TuttiSezionali));

            // When this EDI register summary is present and valid, it supplies the current and
            // previous definitive-period flags used for all sections.
            RegistriBollati rb = Entity.RegistriBollatiEDI;
            if (!Entity.TuttiSezionali)
            {
                AlbeTorContabilita.GetRegistriBollati(AlbeTor, Entity.Anno, Entity.Periodo, Entity.TipoRegistro, null, true);
            }
            if (rb != null && rb.IsValid)
            {
                Entity.PeriodoCorrenteDefinitivoTuttiSezionali = rb.PeriodoCorrenteDefinitivo;
                Entity.PeriodoPrecedenteDefinitivoTuttiSezionali = rb.PeriodoPrecedenteDefinitivo;
            }

            Entity.PeriodoTabellato = Pellarex.Common.UtilityGestionale.DecodificaPeriodo(Entity.Trimestrale, Entity.Periodo);
        }

        private DataTable GetSezionaliMargine(short anno, TipoRegistro tipoRegistro)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable result = new DataTable();
            StringBuilder bld = new StringBuilder();
            DataParameters param = new DataParameters();

            param.Add(new DataParameter("@anno", DataType.Int, anno));
            // The global-margin purchase type maps to the ordinary purchase register; any other
            // type maps to sales.
            param.Add(new DataParameter("@tipoRegistro", DataType.Int, tipoRegistro == TipoRegistro.RegIvaAlMargineGlobaleAcq ? TipoRegistro.Acquisti : TipoRegistro.Vendite));

            bld.Append("SELECT SezionaleIva FROM COGNumerazioniIva WHERE Anno = @anno AND TipoRegIva = @tipoRegistro AND RegIvaMargineGlobale = 1");

            db.ExecuteRead(result, bld.ToString(), param);
            return result;
        }
        #endregion
    }
}
