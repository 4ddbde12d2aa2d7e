/*
 * Builds RegistriBollati entities for the year and month given in Parameters. Each entity reports
 * whether the bound registers (IVA registers by sezionale, libro giornale, riepilogo, margine
 * registers) already have a final print, how many pages and rows the last final print left, and
 * whether a final print may still run; in save mode the code writes page counts back instead.
 * CreateEDIArray and CreateEDI both call SetParametri first, which copies Parameters into the
 * private fields that every query helper reads, so no helper gives a meaningful result before that
 * call. Non-save requests go through CreaRegistro, which fills one entity by calling many small
 * query helpers over COGBollati, COGBollatiIVA and COGNumerazioniIva. Each query helper creates
 * its own DataDB through DataDBFactory.DBCreate, and most of them turn an empty result into 0 or
 * false.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
namespace Pellarex.Contabilita
{
    /// <summary>
    /// Entity data provider for RegistriBollati. The settings live in instance fields, so if the
    /// same instance is used again, an optional parameter missing on the later call keeps the value
    /// from the earlier call.
    /// </summary>
    public class RegistriBollatiDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// Defaults to Contabile; when set to Nessuna, RegistriIvaStampati returns false for every
        /// register.
        /// </summary>
        private TipoPrimaNotaContabileDoc mTipoPrimaNotaProvenienza = TipoPrimaNotaContabileDoc.Contabile;
        /// <summary>
        /// Register kind chosen by the caller; it selects the flag and page columns (Acq*, Ven*,
        /// Corr*, GiorCont*, IvaMargGlob*) used in nearly every query below.
        /// </summary>
        private TipoRegistro mTipoRegistroBollato;
        /// <summary>
        /// Empty means no single sezionale: several queries then drop their SezionaleIVA condition,
        /// and CreateEDIArray returns a default entity without querying.
        /// </summary>
        private string mSezionale = string.Empty;
        /// <summary>
        /// Empty means every attività: GetSezionali and AbilitazioneStampaDefinitiva add the
        /// CodAttivita filter only for a non-empty value.
        /// </summary>
        private string mCodAttivita = string.Empty;
        /// <summary>
        /// Compared with COGNumerazioniIva.TipoVentilazione in GetSezionali for every register
        /// kind, and in the Corrispettivi queries; defaults to Generale.
        /// </summary>
        private TipoCorrispettivo mTipoVentilazione = TipoCorrispettivo.Generale;
        /// <summary>
        /// When true, CreateEDIArray returns one entity per sezionale found by GetSezionali instead
        /// of a single one.
        /// </summary>
        private bool mControllaTuttiSezionali = false;
        /// <summary>
        /// Year and month of the period being examined; most queries compare them with
        /// COGBollati.Anno and Mese, and RiepilogoStampato builds a DateTime from them, which
        /// throws for a month outside 1-12.
        /// </summary>
        private short mAnno;
        private short mPeriodo;
        /// <summary>
        /// Page count written by the save methods; SalvaNumeroPagineRegistroIVA reads it from here,
        /// while CreateEDI passes the Giornale and Riepilogo counts straight from Parameters.
        /// </summary>
        private int mNrPagine;
        /// <summary>
        /// Switches CreateEDIArray into save mode, where it writes page counts and returns no
        /// entities.
        /// </summary>
        private bool mSalvaPagine;
        /// <summary>
        /// Makes AbilitazioneStampaDefinitiva test GiorMagStampato instead of GiorContStampato for
        /// the Giornale register.
        /// </summary>
        private bool mDaGiornaleMag;

        /// <summary>
        /// Every EDI name maps to RegistriBollati.
        /// </summary>
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(RegistriBollati);
        }

        /// <summary>
        /// No generic parameter type for any name.
        /// </summary>
        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        /// <summary>
        /// Copies Parameters into the fields. anno, periodo and tipoRegistroBollato are read
        /// through the indexer with no FindByName check. The short casts unbox, so anno and periodo
        /// must be boxed shorts; a boxed int throws InvalidCastException. Each optional parameter
        /// is read only when FindByName finds it; otherwise its field keeps its current value.
        /// </summary>
        private void SetParametri()
        {
            mAnno = (short)Parameters["anno"].Value;
            mPeriodo = (short)Parameters["periodo"].Value;
            mTipoRegistroBollato = (TipoRegistro)Parameters["tipoRegistroBollato"].Value;
            if (Parameters.FindByName("sezionale") != null)
            {
                mSezionale = (string)Parameters["sezionale"].Value;
            }
            if (Parameters.FindByName("controllaTuttiSezionali") != null)
            {
                mControllaTuttiSezionali = (bool)Parameters["controllaTuttiSezionali"].Value;
            }
            if (Parameters.FindByName("tipoPrimaNotaProvenienza") != null)
            {
                mTipoPrimaNotaProvenienza = (TipoPrimaNotaContabileDoc)Parameters["tipoPrimaNotaProvenienza"].Value;
            }
            if (Parameters.FindByName("codAttivita") != null)
            {
                mCodAttivita = (string)Parameters["codAttivita"].Value;
            }
            if (Parameters.FindByName("salvaPagine") != null)
            {
                mSalvaPagine = (bool)Parameters["salvaPagine"].Value;
            }
            if (Parameters.FindByName("numeroPagine") != null)
            {
                mNrPagine = (int)Parameters["numeroPagine"].Value;
            }
            if (Parameters.FindByName("tipoVentilazione") != null)
            {
                mTipoVentilazione = (TipoCorrispettivo)Parameters["tipoVentilazione"].Value;
            }
            if (Parameters.FindByName("daGiornaleMag") != null)
            {
                mDaGiornaleMag = (bool)Parameters["daGiornaleMag"].Value;
            }
        }

        /// <summary>
        /// Array form. In save mode the five IVA register kinds return an empty array without
        /// writing anything, while Giornale and RiepilogoRegIva first save mNrPagine; every save
        /// case returns an empty array. CreateEDI's save path differs in that it also saves IVA
        /// register pages.
        /// </summary>
        protected override EntityDataInfoBase[] CreateEDIArray(string ediName)
        {
            // Must run first, because everything below reads the fields it fills.
            SetParametri();

            if (mSalvaPagine)
            {
                switch (mTipoRegistroBollato)
                {
                    case TipoRegistro.Acquisti:
                    case TipoRegistro.Vendite:
                    case TipoRegistro.Corrispettivi:
                    case TipoRegistro.RegIvaAlMargineGlobaleAcq:
                    case TipoRegistro.RegIvaAlMargineGlobaleVen:
                        return new List<RegistriBollati>().ToArray();
                    case TipoRegistro.Giornale:
                        SalvaNumeroPagineLibroGiornale(mNrPagine);
                        return new List<RegistriBollati>().ToArray();
                    case TipoRegistro.RiepilogoRegIva:
                        SalvaNumeroPagineRiepilogoRegistri(mNrPagine);
                        return new List<RegistriBollati>().ToArray();
                    default:
                        return new List<RegistriBollati>().ToArray();
                }
            }

            List<RegistriBollati> registrBoll = new List<RegistriBollati>();
            // This default entity, with only default property values, is returned when no
            // sezionale is given or none is found.
            RegistriBollati registroBollato = new RegistriBollati();


            bool regIvaMargineGlobale;
            // True only for the two margine globale kinds; GetSezionali then looks up Acquisti or
            // Vendite numerations flagged RegIvaMargineGlobale.
            regIvaMargineGlobale = (mTipoRegistroBollato == TipoRegistro.RegIvaAlMargineGlobaleAcq || mTipoRegistroBollato == TipoRegistro.RegIvaAlMargineGlobaleVen) ? true : false;
            if (mControllaTuttiSezionali)
            {
                DataTable rdtSezionali = new DataTable();
                // Sezionali of mAnno for the register kind, optionally narrowed to mCodAttivita.
                rdtSezionali = GetSezionali(mAnno, mTipoRegistroBollato, mCodAttivita, regIvaMargineGlobale);
                if (rdtSezionali.Rows.Count > 0)
                {
                    for (int i = 0; i < rdtSezionali.Rows.Count; i++)
                    {
                        // Passing false skips the two definitive-period checks for each entity.
                        // Those checks do not depend on the sezionale being built, so they are
                        // computed once below and copied to every entity. CreaRegistro still reads
                        // RegistriIvaStampati for mSezionale, not for this sezionale.
                        registroBollato = CreaRegistro(rdtSezionali.Rows[i].GetField<string>("SezionaleIVA"), mCodAttivita, regIvaMargineGlobale, false);
                        registrBoll.Add(registroBollato);
                    }
                    // Each call runs GetSezionali again and checks every sezionale; the result is
                    // true only if all of them have a final print on the compared side.
                    bool precedenteDefinitivo = CheckPeriodoDefinitivoTuttiSezionali(true, mCodAttivita, regIvaMargineGlobale);
                    bool correnteDefinitivo = CheckPeriodoDefinitivoTuttiSezionali(false, mCodAttivita, regIvaMargineGlobale);
                    foreach (RegistriBollati registro in registrBoll)
                    {
                        registro.PeriodoPrecedenteDefinitivo = precedenteDefinitivo;
                        registro.PeriodoCorrenteDefinitivo = correnteDefinitivo;
                    }
                }
                else
                {
                    // No sezionale found: a single default entity, so the caller still receives
                    // one element.
                    registrBoll.Add(registroBollato);
                }
            }
            else
            {
                // Without a sezionale, the default entity is added and no queries run.
                if (!String.IsNullOrEmpty(mSezionale))
                {
                    registroBollato = CreaRegistro(mSezionale, mCodAttivita, regIvaMargineGlobale);
                }
                registrBoll.Add(registroBollato);
            }
            return registrBoll.ToArray();
        }

        /// <summary>
        /// Convenience overload that also fills PeriodoPrecedenteDefinitivo and
        /// PeriodoCorrenteDefinitivo.
        /// </summary>
        private RegistriBollati CreaRegistro(string sezionaleIva, string codAttivita, bool margine)
        {
            return CreaRegistro(sezionaleIva, codAttivita, margine, true);
        }
        /// <summary>
        /// Fills one entity for the given sezionale. Common facts are read for every kind: locked
        /// entries, row counts, Intrastat flags, whether a final print is allowed, and the margine
        /// register flags when licensed. The middle block adds kind-specific data: page and print
        /// history for Giornale, previous pages and printed state for the other IVA kinds, and for
        /// the two riepilogo kinds either the vendite register that hosts the riepilogo or the
        /// riepilogo's own page count.
        /// </summary>
        private RegistriBollati CreaRegistro(string sezionaleIva, string codAttivita, bool margine, bool valorizzaPeriodiDefinitivi)
        {
            RegistriBollati registroBollato = new RegistriBollati();
            registroBollato.SezionaleIVA = sezionaleIva;
            registroBollato.ScrittureContabiliBloccate = ScrittureContabiliBloccate();
            // False when the caller sets both flags itself for a group of sezionali.
            if (valorizzaPeriodiDefinitivi)
            {
                registroBollato.PeriodoPrecedenteDefinitivo = CheckPeriodoDefinitivoTuttiSezionali(true, codAttivita, margine);
                registroBollato.PeriodoCorrenteDefinitivo = CheckPeriodoDefinitivoTuttiSezionali(false, codAttivita, margine);
            }
            // Row count of the last final print. With true it looks at this and earlier months of
            // the year (or the esercizio window for Giornale); with false, only this month. It
            // returns 0 when nothing is printed or the kind has no row column.
            registroBollato.NumeroRighePeriodoPrecedente = RecuperaNumeroRigheUltimoPeriodoDefinitivo(true,registroBollato.SezionaleIVA);
            registroBollato.NumeroRighePeriodoAttuale = RecuperaNumeroRigheUltimoPeriodoDefinitivo(false, registroBollato.SezionaleIVA);
            if(mTipoRegistroBollato == TipoRegistro.Giornale)
            {
                // Giornale: pages of the last final print earlier in the current esercizio, plus
                // GiorContStampato and GiorMagStampato for the previous, current and later
                // periods.
                registroBollato.PagineGiornalePeriodoPrec = PagineGiornalePeriodoPrecedente();
                registroBollato.LibroGiornaleStampatoCorrente = LibroGiornaleStampato(TipoPeriodo.Corrente);
                registroBollato.LibroGiornaleStampatoPrecedente = LibroGiornaleStampato(TipoPeriodo.Precedente);
                registroBollato.LibroGiornaleStampatoCorrenteSuccessivo = LibroGiornaleStampato(TipoPeriodo.Successivo);
                registroBollato.GiornaleMagazzinoStampatoCorrente = GiornaleMagazzinoStampato(TipoPeriodo.Corrente);
                registroBollato.GiornaleMagazzinoStampatoPrecedente = GiornaleMagazzinoStampato(TipoPeriodo.Precedente);
                registroBollato.GiornaleMagazzinoStampatoCorrenteSuccessivo = GiornaleMagazzinoStampato(TipoPeriodo.Successivo);
                decimal importoDare, importoAvere;
                // Dare/avere totals of the last printed Giornale month inside the current
                // esercizio; both are 0 when there is none.
                RecuperaImportoPeriodoPrecedente(out importoDare, out importoAvere);
                registroBollato.ImportoDareVBPeriodoPrecedente = importoDare;
                registroBollato.ImportoAvereVBPeriodoPrecedente = importoAvere;
            }
            else if(mTipoRegistroBollato != TipoRegistro.RiepilogoRegIva && mTipoRegistroBollato != TipoRegistro.RiepilogoRegistroIvaAlMargine)
            {
                // Pages from the latest earlier period in which this sezionale's register of this
                // kind had a final print.
                registroBollato.PagineRegIVAPeriodoPrec = PagineRegistroIVAPeriodoPrecedente(sezionaleIva, mTipoRegistroBollato, false);
                // Checks mSezionale, not sezionaleIva, so in the all-sezionali loop every entity
                // gets the same value.
                registroBollato.RegistriIvaPeriodoStampati = RegistriIvaStampati();
            }
            else
            {
                // Riepilogo kinds: if the company settings put the riepilogo inside the vendite
                // register, page data come from that vendite sezionale.
                ParametriAziendaContabili parAzContabili = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
                if (parAzContabili.RiepilogoIvaInIvaVendite)
                {
                    string sezionaleRiepilogoIva = parAzContabili.SezionaleIvaVenditePerRiepilogoIva;
                    // true restricts the query to the current period, so the pages come from the
                    // vendite row printed for this very month.
                    registroBollato.PagineRegIVAPeriodoPrec = PagineRegistroIVAPeriodoPrecedente(sezionaleRiepilogoIva, TipoRegistro.Vendite,true);
                    registroBollato.RegistriIvaPeriodoStampati = RegistriIvaStampati(TipoRegistro.Vendite,sezionaleRiepilogoIva);
                }
                else
                {
                    // Otherwise the riepilogo's own page count from the latest earlier printed
                    // period.
                    registroBollato.PagineRiepRegIVAPeriodoPrec = PagineRiepRegistroIVAPeriodoPrecedente();
                }
            }
            // Intrastat flags are read for the current period, whatever the register kind.
            registroBollato.IntrastatAcquistiStampato = IntrastatStampato(TipoElencoIntrastat.Acquisti);
            registroBollato.IntrastatCessioniStampato = IntrastatStampato(TipoElencoIntrastat.Cessioni);

            // True when a final print of this kind may still run for the period.
            registroBollato.AbilitaStampaDefinitiva = AbilitazioneStampaDefinitiva();

            // Without the IvaMargine license these three flags keep their default values.
            if (LicenseHelper.IsEnabled(ModuliGestionali.IvaMargine))
            {
                registroBollato.RegIvaAlMargineStampatoCorrente = RegIvaAlMargineStampato(TipoPeriodo.Corrente);
                registroBollato.RegIvaAlMargineStampatoPrecedente = RegIvaAlMargineStampato(TipoPeriodo.Precedente);
                registroBollato.RegIvaAlMargineStampatoCorrenteSuccessivo = RegIvaAlMargineStampato(TipoPeriodo.Successivo);
            }

            return registroBollato;
        }

        /// <summary>
        /// Pages of the latest riepilogo printed strictly before the period. The WHERE keeps
        /// earlier years plus earlier months of the same year, so for month 1 of year Y only rows
        /// from Y-1 or before qualify. ORDER BY with TOP 1 picks the newest, and 0 comes back when
        /// there is none.
        /// </summary>
        private int PagineRiepRegistroIVAPeriodoPrecedente()
        {
            StringBuilder queryPeriodoCorrente = new StringBuilder();
            queryPeriodoCorrente.Append("SELECT TOP 1 RiepilogoNrPagine  ");
            queryPeriodoCorrente.Append("FROM COGBollati ");
            queryPeriodoCorrente.Append("WHERE RiepilogoStampato <> 0 ");
            queryPeriodoCorrente.Append("AND (Anno < @anno OR (Anno = @anno AND Mese < @mese)) ");
            queryPeriodoCorrente.Append("ORDER BY Anno DESC, Mese DESC ");
            DataTable risultatoQuery = new DataTable();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters param = new DataParameters();
            param.Add(new DataParameter("@anno", DataType.Int, mAnno));
            param.Add(new DataParameter("@mese", DataType.Int, mPeriodo));
            db.ExecuteRead(risultatoQuery, queryPeriodoCorrente.ToString(), param);
            if (risultatoQuery.Rows.Count == 0)
            {
                return 0;
            }
            return risultatoQuery.Rows[0].GetField<int>("RiepilogoNrPagine");
        }

        /// <summary>
        /// Single-entity form. Unlike SetParametri, it reads salvaPagine, and numeroPagine for
        /// Giornale and RiepilogoRegIva, straight from Parameters with no FindByName check. In save
        /// mode it always returns an empty RegistriBollati. Otherwise it builds one entity for
        /// mSezionale with an empty codAttivita, so the definitive checks inside CreaRegistro span
        /// the sezionali of every attività.
        /// </summary>
        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            SetParametri();

            // The cast unboxes, so salvaPagine must be a boxed bool.
            if (((bool)Parameters["salvaPagine"].Value) == true)
            {
                switch ((TipoRegistro)Parameters["tipoRegistroBollato"].Value)
                {
                    case TipoRegistro.Acquisti:
                    case TipoRegistro.Vendite:
                    case TipoRegistro.Corrispettivi:
                    case TipoRegistro.RegIvaAlMargineGlobaleAcq:
                    case TipoRegistro.RegIvaAlMargineGlobaleVen:
                        // The IVA kinds save here from mNrPagine, a path CreateEDIArray does not
                        // take.
                        SalvaNumeroPagineRegistroIVA();
                        return new RegistriBollati();
                    case TipoRegistro.Giornale:
                        SalvaNumeroPagineLibroGiornale((int)Parameters["numeroPagine"].Value);
                        return new RegistriBollati();
                    case TipoRegistro.RiepilogoRegIva:
                        SalvaNumeroPagineRiepilogoRegistri((int)Parameters["numeroPagine"].Value);
                        return new RegistriBollati();
                    default:
                        return new RegistriBollati();
                }
            }
            TipoRegistro tipoRegistro = (TipoRegistro)Parameters["tipoRegistroBollato"].Value;
            if (tipoRegistro == TipoRegistro.RegIvaAlMargineGlobaleAcq || tipoRegistro == TipoRegistro.RegIvaAlMargineGlobaleVen)
            {
                // The margine globale kinds pass margine true, so GetSezionali looks up
                // numerations flagged RegIvaMargineGlobale.
                return CreaRegistro(mSezionale, string.Empty, true);
            }
            return CreaRegistro(mSezionale, string.Empty, false);
        }

        /// <summary>
        /// Stores the riepilogo page count on the period's COGBollati row. When the riepilogo lives
        /// in the vendite register, it also stores it on that register's COGBollatiIVA row. With no
        /// COGBollati row for the period, the first update is skipped, but the vendite step is
        /// still reached with idBollato 0.
        /// </summary>
        private void SalvaNumeroPagineRiepilogoRegistri(int nrPagine)
        {
            StringBuilder query = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataTable rdtRegistroReBollati = new DataTable();
            DataParameters param = new DataParameters();
            int idBollato = RecuperaIdBollato();

            if (idBollato != 0)
            {
                param.Add(new DataParameter("@idBollato", DataType.Int, idBollato));
                param.Add(new DataParameter("@RiepilogoNrPagine", DataType.Int, nrPagine));
                string queryUpdate = @"UPDATE COGBollati SET RiepilogoNrPagine = @RiepilogoNrPagine  
                        WHERE IDBollato = @idBollato";
                db.ExecuteCommand(queryUpdate, param);
            }

            ParametriAziendaContabili parAzContabili = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
            // Same company setting that CreaRegistro uses to read riepilogo pages from the vendite
            // register, so the VenNrPagine written here is the column read back there for the
            // current period.
            if (parAzContabili.RiepilogoIvaInIvaVendite)
            {
                string sezionaleRiepilogoIva = parAzContabili.SezionaleIvaVenditePerRiepilogoIva;
                AggiornaNumeroPagineRegistroVendite(idBollato, nrPagine, sezionaleRiepilogoIva);
            }
            
        }

        private void AggiornaNumeroPagineRegistroVendite(int idBollato, int nrPagine, string sezionale)
        {
            StringBuilder query = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataTable rdtBollatoIva = new DataTable();
            DataParameters param = new DataParameters();
            param.Add(new DataParameter("@Idbollato", DataType.Int, idBollato));
            param.Add(new DataParameter("@Sezionale", DataType.String, sezionale));
            string queryRead = @"SELECT * FROM COGBollatiIVA WHERE IDBollato = @idBollato AND SezionaleIva = @Sezionale";
            db.ExecuteRead(rdtBollatoIva, queryRead, param);
            if(rdtBollatoIva.Rows.Count != 0)
            {
                param.Add(new DataParameter("@VenNrPagine", DataType.Int, nrPagine));
                queryRead = @"UPDATE COGBollatiIva SET VenNrPagine = @VenNrPagine
                        WHERE IDBollato = @idBollato AND SezionaleIva = @Sezionale";
                db.ExecuteCommand(queryRead,param);
            }            
        }

        /// <summary>
        /// Writes GiorContNrPagine on the period's COGBollati row; does nothing when the period has
        /// no row.
        /// </summary>
        private void SalvaNumeroPagineLibroGiornale(int nrPagine)
        {
            StringBuilder query = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataTable rdtRegistroReBollati = new DataTable();
            DataParameters param = new DataParameters();
            int idBollato = RecuperaIdBollato();

            if (idBollato != 0)
            {
                param.Add(new DataParameter("@idBollato", DataType.Int, idBollato));
                param.Add(new DataParameter("@GiorContNrPagine", DataType.Int, nrPagine));
                string queryUpdate = @"UPDATE COGBollati SET GiorContNrPagine = @GiorContNrPagine  
                        WHERE IDBollato = @idBollato";
                db.ExecuteCommand(queryUpdate, param);
            }
        }

        /// <summary>
        /// Writes mNrPagine into the page column of the chosen IVA kind, but only on COGBollatiIVA
        /// rows whose matching printed flag is 1. With mSezionale set, one sezionale is updated;
        /// without it, every printed sezionale of the period's bollato gets the same count.
        /// CreateEDI calls it only for the five kinds the switch covers.
        /// </summary>
        private void SalvaNumeroPagineRegistroIVA()
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters param = new DataParameters();
            int idBollato = RecuperaIdBollato();

            if (idBollato != 0)
            {
                param.Add(new DataParameter("@idBollato", DataType.Int, idBollato));
                param.Add(new DataParameter("@NrPagine", DataType.Int, mNrPagine));
                // The sezionale parameter and its WHERE clause depend on the same
                // IsNullOrWhiteSpace test, so the query never refers to a parameter that was not
                // added.
                if (!string.IsNullOrWhiteSpace(mSezionale))
                {
                    param.Add(new DataParameter("@Sezionale", DataType.String, mSezionale));
                }
                string campoNrPagine = "";
                string campoStampato = "";
                switch (mTipoRegistroBollato)
                {
                    case TipoRegistro.Acquisti:
                        campoNrPagine = "AcqNrPagine";
                        campoStampato = "AcqStampati";
                        break;
                    case TipoRegistro.Vendite:
                        campoNrPagine = "VenNrPagine";
                        campoStampato = "VenStampati";
                        break;
                    case TipoRegistro.Corrispettivi:
                        campoNrPagine = "CorrNrPagine";
                        campoStampato = "CorrStampati";
                        break;
                    case TipoRegistro.RegIvaAlMargineGlobaleAcq:
                        campoNrPagine = "IvaMargGlobAcqNrPagine";
                        campoStampato = "IvaMargGlobAcqStampato";
                        break;
                    case TipoRegistro.RegIvaAlMargineGlobaleVen:
                        campoNrPagine = "IvaMargGlobVenNrPagine";
                        campoStampato = "IvaMargGlobVenStampato";
                        break;
                }
                // {0} and {1} are the column pair chosen above; AND {1} = 1 leaves unprinted
                // sezionali untouched.
                string queryUpdate = string.Format(@"UPDATE COGBollatiIVA SET {0} = @NrPagine  
                                      WHERE IDBollato = @idBollato AND {1} = 1 ", campoNrPagine, campoStampato);
                if (!string.IsNullOrWhiteSpace(mSezionale))
                {
                    queryUpdate += "AND SezionaleIVA = @Sezionale";
                }
                db.ExecuteCommand(queryUpdate, param);
            }
        }

        /// <summary>
        /// True only if every sezionale returned by GetSezionali passes CheckPeriodoDefinitivo for
        /// the requested side. The loop stops at the first failure, and an empty list gives false.
        /// </summary>
        private bool CheckPeriodoDefinitivoTuttiSezionali(bool precedente, string codAttivita, bool margine)
        {
            DataTable rdtSezionaliDaControllare = GetSezionali(mAnno, mTipoRegistroBollato, codAttivita, margine);
            if (rdtSezionaliDaControllare.Rows.Count == 0)
            {
                return false;
            }
            foreach (DataRow drSezionale in rdtSezionaliDaControllare.Rows)
            {
                if (!CheckPeriodoDefinitivo(precedente, drSezionale.GetField<string>("SezionaleIva")))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Lists SezionaleIva values from COGNumerazioniIva for a year, a register type and
        /// mTipoVentilazione. It is virtual, so a subclass can replace the lookup. With margine
        /// set, RegIvaMargineGlobaleAcq is searched under Acquisti and any other kind under
        /// Vendite, in both cases adding RegIvaMargineGlobale = 1.
        /// </summary>
        protected virtual DataTable GetSezionali(short anno, TipoRegistro tipoRegistro, string codAttivita, bool margine)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable rdtSezionaliDaControllare = new DataTable();
            StringBuilder query = new StringBuilder();
            DataParameters param = new DataParameters();
            param.Add(new DataParameter("@anno", DataType.Int, anno));
            // Always added, but the query refers to it only when codAttivita is non-empty.
            param.Add(new DataParameter("@codAttivita", DataType.String, codAttivita));
            if (margine)
            {
                if (tipoRegistro == TipoRegistro.RegIvaAlMargineGlobaleAcq)
                {
                    param.Add(new DataParameter("@tipoRegistro", DataType.Int, (int)TipoRegistro.Acquisti));
                }
                else
                {
                    param.Add(new DataParameter("@tipoRegistro", DataType.Int, (int)TipoRegistro.Vendite));
                }
            }
            else
            {
                // Here the enum value itself is passed, while the margine branch passes an int
                // cast.
                param.Add(new DataParameter("@tipoRegistro", DataType.Int, tipoRegistro));
            }
            // The ventilation filter applies to every register kind, not only Corrispettivi.
            param.Add(new DataParameter("@tipoVentilazione", DataType.Int, (int)mTipoVentilazione));
            query.AppendFormat(@"SELECT SezionaleIva FROM COGNumerazioniIva WHERE Anno = @anno AND TipoRegIva = @tipoRegistro AND TipoVentilazione = @tipoVentilazione ");
            if (!string.IsNullOrEmpty(codAttivita))
            {
                query.AppendFormat("AND CodAttivita = @codAttivita ");
            }
            if (margine)
            {
                query.AppendFormat("AND RegIvaMargineGlobale = 1 ");
            }
            db.ExecuteRead(rdtSezionaliDaControllare, query.ToString(), param);
            return rdtSezionaliDaControllare;
        }

        /// <summary>
        /// Decides whether a final print is still allowed for the period. It returns true when the
        /// period has no COGBollati row or the flag for the requested register is still unset, and
        /// false once that register is printed. Only the first COGBollati row of the period is
        /// inspected. For the IVA kinds the answer comes from COGBollatiIva joined to
        /// COGNumerazioniIva.
        /// </summary>
        private bool AbilitazioneStampaDefinitiva()
        {
            StringBuilder query = new StringBuilder();
            DataTable rdtPeriodoRegBollati = new DataTable();
            DataTable rdtPeriodoBollatiIva = new DataTable();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters param = new DataParameters();

            param.Add(new DataParameter("@anno", DataType.Int, mAnno));
            param.Add(new DataParameter("@mese", DataType.Int, mPeriodo));
            param.Add(new DataParameter("@codAttivita", DataType.String, mCodAttivita));

            query.Append("SELECT IdBollato, GiorContStampato, RiepilogoStampato, RegIvaMargStampato, GiorMagStampato ");
            query.Append("FROM COGBollati ");
            query.Append("WHERE Anno = @anno AND Mese = @mese");
            db.ExecuteRead(rdtPeriodoRegBollati, query.ToString(), param);

            // A period with no COGBollati row has nothing printed, so a final print is allowed.
            if (rdtPeriodoRegBollati.Rows.Count == 0)
            {
                return true;
            }

            // Riepilogo kinds and Giornale that are already printed fail every later branch (the
            // last one excludes them) and reach return false.
            if (mTipoRegistroBollato == TipoRegistro.RiepilogoRegistroIvaAlMargine &&
                !rdtPeriodoRegBollati.Rows[0].GetField<bool>("RegIvaMargStampato"))
            {
                return true;
            }
            else if(mTipoRegistroBollato == TipoRegistro.RiepilogoRegIva && !rdtPeriodoRegBollati.Rows[0].GetField<bool>("RiepilogoStampato"))
            {
                return true;
            }
            else if(mTipoRegistroBollato == TipoRegistro.Giornale)
            {
                // mDaGiornaleMag picks whose printed flag decides.
                if(mDaGiornaleMag && !rdtPeriodoRegBollati.Rows[0].GetField<bool>("GiorMagStampato"))
                {
                    return true;
                }

                if (!mDaGiornaleMag && !rdtPeriodoRegBollati.Rows[0].GetField<bool>("GiorContStampato"))
                {
                    return true;
                }
            }
            else if (mTipoRegistroBollato != TipoRegistro.RiepilogoRegIva && mTipoRegistroBollato != TipoRegistro.Giornale && mTipoRegistroBollato != TipoRegistro.RiepilogoRegistroIvaAlMargine)
            {

                param.Add(new DataParameter("@sezionale", DataType.String, mSezionale));
                param.Add(new DataParameter("@idBollato", DataType.Int, rdtPeriodoRegBollati.Rows[0].GetField<int>("IdBollato")));
                param.Add(new DataParameter("@tipoRegistro", DataType.Int, TipoRegistro.Corrispettivi));
                param.Add(new DataParameter("@tipoVentilazione", DataType.Int, (int)mTipoVentilazione));

                StringBuilder queryWhere = new StringBuilder();

                // The builder is reused for the COGBollatiIva query, since the COGBollati query
                // has already run.
                query.Clear();
                query.Append("SELECT IdBollato, AcqStampati, VenStampati, CorrStampati, IvaMargGlobAcqStampato, IvaMargGlobVenStampato ");
                query.Append("FROM COGBollatiIva BI ");
                query.Append("INNER JOIN COGNumerazioniIva N ON (BI.SezionaleIva = N.SezionaleIva) ");
                queryWhere.AppendFormat("WHERE BI.IdBollato = @idBollato ");
                if (!string.IsNullOrWhiteSpace(mCodAttivita))
                {
                    queryWhere.Append("AND N.CodAttivita = @CodAttivita ");
                }
                // With a sezionale, that sezionale's row is read and its flag decides below.
                // Without one, the WHERE keeps only rows whose flag is already set, so for the
                // five listed kinds any row found makes the later switch return false, and no row
                // gives true.
                if (!string.IsNullOrWhiteSpace(mSezionale))
                {
                    queryWhere.Append("AND BI.SezionaleIVA = @sezionale ");
                }
                else 
                {
                    switch (mTipoRegistroBollato)
                    {
                        case TipoRegistro.RegIvaAlMargineGlobaleAcq:
                            queryWhere.Append(" AND BI.IvaMargGlobAcqStampato <> 0 ");
                            break;
                        case TipoRegistro.RegIvaAlMargineGlobaleVen:
                            queryWhere.Append(" AND BI.IvaMargGlobVenStampato <> 0 ");
                            break;
                        case TipoRegistro.Acquisti:
                            queryWhere.Append(" AND BI.AcqStampati <> 0 ");
                            break;
                        case TipoRegistro.Vendite:
                            queryWhere.Append(" AND BI.VenStampati <> 0 ");
                            break;
                        case TipoRegistro.Corrispettivi:
                            // Corrispettivi also narrows the numeration to mAnno,
                            // mTipoVentilazione and the Corrispettivi type, because the join
                            // matches on sezionale only.
                            queryWhere.Append("AND N.Anno = @anno ");
                            queryWhere.Append("AND BI.CorrStampati <> 0 ");
                            queryWhere.Append("AND N.TipoVentilazione = @tipoVentilazione ");
                            queryWhere.AppendFormat("AND N.TipoRegIva = @tipoRegistro ");
                            break;
                    }
                }
                query.Append(queryWhere.ToString());
                db.ExecuteRead(rdtPeriodoBollatiIva, query.ToString(), param);
                // No IVA row for this bollato means nothing is printed yet, so a final print is
                // allowed.
                if (rdtPeriodoBollatiIva.Rows.Count == 0)
                {
                    return true;
                }
                switch (mTipoRegistroBollato)
                {
                    case TipoRegistro.RegIvaAlMargineGlobaleAcq:
                        if (!rdtPeriodoBollatiIva.Rows[0].GetField<bool>("IvaMargGlobAcqStampato")) 
                            return true;
                        break;
                    case TipoRegistro.RegIvaAlMargineGlobaleVen:
                        if (!rdtPeriodoBollatiIva.Rows[0].GetField<bool>("IvaMargGlobVenStampato"))
                            return true;
                        break;
                    case TipoRegistro.Acquisti:
                        if (!rdtPeriodoBollatiIva.Rows[0].GetField<bool>("AcqStampati"))
                            return true;
                        break;
                    case TipoRegistro.Vendite:
                        if (!rdtPeriodoBollatiIva.Rows[0].GetField<bool>("VenStampati"))
                            return true;
                        break;
                    case TipoRegistro.Corrispettivi:
                        if (!rdtPeriodoBollatiIva.Rows[0].GetField<bool>("CorrStampati"))
                            return true;
                        break;
                }
            }
            return false;
        }


        private int RecuperaNumeroRigheUltimoPeriodoDefinitivo(bool precedente, string sezionaleiva)
        {
            StringBuilder query = new StringBuilder();
            StringBuilder queryOrderBy = new StringBuilder();
            DataParameters param = new DataParameters();
            query.Append("SELECT VenNrRighe, AcqNrRighe, CorrNrRighe, GiorContNrRighe ");
            query.Append("FROM COGBollati ");
            query.Append("LEFT OUTER JOIN COGBollatiIVA ON COGBollati.IDBollato = COGBollatiIVA.IDBollato ");
            if (mTipoRegistroBollato == TipoRegistro.Giornale & precedente)
            {
                // The esercizio that contains the first day of the period sets the window start.
                // Example: an esercizio starting in month 1 of mAnno with mPeriodo 5 gives Mese
                // BETWEEN 1 and 4. One starting in month 7 of the previous year with mPeriodo 3
                // gives months 7-12 of that year plus months 1-2 of mAnno.
                Esercizio esercizioDaVerificare = AlbeTorCommon.GetEsercizio(AlbeTor, DateUtility.PrimoGiornoMese(mPeriodo, mAnno));
                if (esercizioDaVerificare.DataInizio.Year == mAnno)
                {
                    query.Append(" WHERE (Anno = @annoInizioEsercizio AND Mese BETWEEN @meseInizioEsercizio and (@meseFineEsercizio-1)) ");
                }
                else
                {
                    query.Append("WHERE ((Anno = @annoInizioEsercizio AND Mese >= @meseInizioEsercizio) ");
                    query.Append(" OR (Anno = @annoFineEsercizio AND Mese < @MeseFineEsercizio)) ");
                }
                param.Add(new DataParameter("@annoInizioEsercizio", DataType.Int, esercizioDaVerificare.DataInizio.Year));
                param.Add(new DataParameter("@meseInizioEsercizio", DataType.Int, esercizioDaVerificare.DataInizio.Month));
                param.Add(new DataParameter("@annoFineEsercizio", DataType.Int, mAnno));
                param.Add(new DataParameter("@meseFineEsercizio", DataType.Int, mPeriodo));
            }
            else
            {
                param.Add(new DataParameter("@anno", DataType.Int, mAnno));
                param.Add(new DataParameter("@mese", DataType.Int, mPeriodo));

                if (precedente)
                {
                    query.Append("WHERE Anno = @anno AND Mese <= @mese ");
                }
                else
                {
                    query.Append("WHERE Anno = @anno AND Mese = @mese ");
                }
            }
            // IVA kinds read one sezionale; Giornale rows are not filtered by sezionale.
            if (mTipoRegistroBollato != TipoRegistro.Giornale)
            {
                query.Append("AND SezionaleIVA = @sezionaleiva ");
            }
            switch (mTipoRegistroBollato)
            {
                case TipoRegistro.Acquisti:
                    query.Append("AND AcqStampati <> 0 ");
                    queryOrderBy.Append(", AcqStampati DESC ");
                    break;
                case TipoRegistro.Vendite:
                    query.Append("AND VenStampati <> 0 ");
                    queryOrderBy.Append(", VenStampati DESC ");
                    break;
                case TipoRegistro.Corrispettivi:
                    query.Append("AND CorrStampati <> 0 ");
                    queryOrderBy.Append(", CorrStampati DESC ");
                    break;
                case TipoRegistro.Giornale:
                    query.Append("AND GiorContStampato <> 0 ");
                    queryOrderBy.Append(", GiorContStampato DESC ");
                    break;
            }
            query.Append("ORDER BY Anno DESC, Mese DESC");
            query.Append(queryOrderBy.ToString());
            DataTable rdtMalusMin = new DataTable();
            DataDB db = DataDBFactory.DBCreate();
            // Added for every kind, but only the non-Giornale queries refer to it.
            param.Add(new DataParameter("@sezionaleiva", DataType.String, sezionaleiva));
            db.ExecuteRead(rdtMalusMin, query.ToString(), param);

            if (rdtMalusMin.Rows.Count == 0)
            {
                return 0;
            }
            switch (mTipoRegistroBollato)
            {
                case TipoRegistro.Acquisti:
                    return rdtMalusMin.Rows[0].GetField<int>("AcqNrRighe");
                case TipoRegistro.Vendite:
                    return rdtMalusMin.Rows[0].GetField<int>("VenNrRighe");
                case TipoRegistro.Corrispettivi:
                    return rdtMalusMin.Rows[0].GetField<int>("CorrNrRighe");
                case TipoRegistro.Giornale:
                    return rdtMalusMin.Rows[0].GetField<int>("GiorContNrRighe");
                default:
                    return 0;
            }

        }

        /// <summary>
        /// Overload with an empty sezionale.
        /// </summary>
        private int RecuperaNumeroRigheUltimoPeriodoDefinitivo(bool precedente)
        {
            return RecuperaNumeroRigheUltimoPeriodoDefinitivo(precedente,string.Empty);
        }

        private void RecuperaImportoPeriodoPrecedente(out decimal importoDare, out decimal importoAvere)
        {
            StringBuilder query = new StringBuilder();
            query.Append("SELECT TOP 1 * ");
            query.Append("FROM COGBollati ");
            query.Append("WHERE ((Anno*100 + Mese) < @inizio ");
            query.Append("AND (Anno*100 + Mese) >= @fine ");
            query.Append("AND GiorContStampato <> 0) ORDER BY Anno DESC,Mese DESC ");
            DataTable rdtQuery = new DataTable();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters param = new DataParameters();
            param.Add(new DataParameter("@inizio", DataType.Int, mAnno * 100 + mPeriodo));
            DateTime datadiRiferimento = DateUtility.PrimoGiornoMese(mPeriodo, mAnno);
            Esercizio esercizioCorrente = AlbeTorCommon.GetEsercizio(AlbeTor, datadiRiferimento);
            if (esercizioCorrente.IsValid)
            {
                param.Add(new DataParameter("@fine", DataType.Int, esercizioCorrente.DataInizio.Year * 100 + esercizioCorrente.DataInizio.Month));
            }
            else
            {
                // Without a valid esercizio, @fine equals @inizio, so the range (< @inizio and >=
                // @fine) is empty and both totals come out 0.
                param.Add(new DataParameter("@fine", DataType.Int, mAnno * 100 + mPeriodo));
            }
            db.ExecuteRead(rdtQuery, query.ToString(), param);

            if (rdtQuery.Rows.Count == 0)
            {
                importoDare = 0;
                importoAvere = 0;
            }
            else
            {
                importoDare = rdtQuery.Rows[0].GetField<decimal>("GiorContTotaleDare");
                importoAvere = rdtQuery.Rows[0].GetField<decimal>("GiorContTotaleAvere");
            }
        }

        /// <summary>
        /// Reads RiepilogoStampato for the year and period that ParametriIva gives for the first
        /// day of the current month, rather than mAnno and mPeriodo directly. new DateTime throws
        /// for a month outside 1-12, and RegistriIvaStampati returns early on mPeriodo 0 before
        /// calling. No row means not printed.
        /// </summary>
        private bool RiepilogoStampato()
        {
            ParametriIva parIvaDaAnalizzare = AlbeTorCommon.GetParametriIva(AlbeTor, new DateTime(mAnno, mPeriodo, 1));
            StringBuilder query = new StringBuilder();
            query.Append("SELECT RiepilogoStampato as Stampato ");
            query.Append("FROM COGBollati ");
            query.Append("WHERE Anno = @anno AND Mese = @mese");
            DataTable rdtVerificaRiepilogoRB = new DataTable();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters param = new DataParameters();
            param.Add(new DataParameter("@anno", DataType.Int, parIvaDaAnalizzare.Anno));
            param.Add(new DataParameter("@mese", DataType.Int, parIvaDaAnalizzare.Periodo));
            db.ExecuteRead(rdtVerificaRiepilogoRB, query.ToString(), param);
            if (rdtVerificaRiepilogoRB.Rows.Count == 0)
            {
                return false;
            }
            return rdtVerificaRiepilogoRB.Rows[0].GetField<bool>("Stampato");
        }

        /// <summary>
        /// Key of the period's COGBollati row, or 0 when the period has none; callers treat 0 as no
        /// row.
        /// </summary>
        private int RecuperaIdBollato()
        {
            StringBuilder query = new StringBuilder();
            query.Append("SELECT IdBollato ");
            query.Append("FROM COGBollati ");
            query.Append("WHERE Anno = @anno AND Mese = @mese");
            DataTable rdtQuery = new DataTable();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters param = new DataParameters();
            param.Add(new DataParameter("@anno", DataType.Int, mAnno));
            param.Add(new DataParameter("@mese", DataType.Int, mPeriodo));
            db.ExecuteRead(rdtQuery, query.ToString(), param);
            if (rdtQuery.Rows.Count == 0)
            {
                return 0;
            }
            return rdtQuery.Rows[0].GetField<int>("IdBollato");

        }

        /// <summary>
        /// Uses the current kind and mSezionale.
        /// </summary>
        private bool RegistriIvaStampati()
        {
            return RegistriIvaStampati(mTipoRegistroBollato, mSezionale);
        }

        /// <summary>
        /// Printed state of an IVA register for the period. It is false when
        /// mTipoPrimaNotaProvenienza is Nessuna or mPeriodo is 0, and true as soon as the riepilogo
        /// is printed, whatever the sezionale flags say. Otherwise it is the kind's flag on the
        /// COGBollatiIva row for this bollato and sezionale, or false when either row is missing.
        /// </summary>
        private bool RegistriIvaStampati(TipoRegistro tipoRegistroDaVerificare, string sezionale)
        {
            if (mTipoPrimaNotaProvenienza == TipoPrimaNotaContabileDoc.Nessuna)
            {
                return false;
            }
            if (mPeriodo == 0)
            {
                return false;
            }
            //Vedo se il registro è definitivo
            if (RiepilogoStampato())
            {
                return true;
            }
            int idBollato = RecuperaIdBollato();
            if (idBollato == 0)
            {
                return false;
            }
            StringBuilder query = new StringBuilder();
            // Each kind's printed column is aliased Stampato, so one GetField call reads any of
            // them.
            switch (tipoRegistroDaVerificare)
            {
                case TipoRegistro.Acquisti:
                    query.Append("SELECT AcqStampati as Stampato ");
                    break;
                case TipoRegistro.Vendite:
                    query.Append("SELECT VenStampati as Stampato ");
                    break;
                case TipoRegistro.Corrispettivi:
                    query.Append("SELECT CorrStampati as Stampato ");
                    break;
                case TipoRegistro.RegIvaAlMargineGlobaleAcq:
                    query.Append("SELECT IvaMargGlobAcqStampato as Stampato ");
                    break;
                case TipoRegistro.RegIvaAlMargineGlobaleVen:
                    query.Append("SELECT IvaMargGlobVenStampato as Stampato ");
                    break;
            }
            query.Append("FROM COGBollatiIva ");
            query.Append("WHERE IdBollato = @idBollato AND SezionaleIva = @sezionaleIva");
            DataTable rdtQuery = new DataTable();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters param = new DataParameters();
            param.Add(new DataParameter("@idBollato", DataType.Int, idBollato));
            param.Add(new DataParameter("@sezionaleIva", DataType.String, sezionale));
            db.ExecuteRead(rdtQuery, query.ToString(), param);
            if (rdtQuery.Rows.Count == 0)
            {
                return false;
            }
            return rdtQuery.Rows[0].GetField<bool>("Stampato");
        }

        /// <summary>
        /// Pages of the newest printed Giornale month inside the current esercizio and before
        /// mPeriodo, using the same window as RecuperaNumeroRigheUltimoPeriodoDefinitivo. When the
        /// esercizio starts in mAnno at mPeriodo itself, BETWEEN start and start-1 is empty, so the
        /// first month of an esercizio returns 0.
        /// </summary>
        private int PagineGiornalePeriodoPrecedente()
        {
            StringBuilder query = new StringBuilder();
            query.Append("SELECT TOP 1 GiorContNrPagine  ");
            query.Append("FROM COGBollati ");
            query.Append("WHERE GiorContStampato <> 0 ");

            Esercizio esercizioDaVerificare = AlbeTorCommon.GetEsercizio(AlbeTor, DateUtility.PrimoGiornoMese(mPeriodo, mAnno));
            if (esercizioDaVerificare.DataInizio.Year == mAnno)
            {
                query.Append("AND (Anno = @annoInizioEsercizio AND Mese BETWEEN @meseInizioEsercizio and (@meseFineEsercizio-1)) ");
            }
            else
            {
                query.Append("AND ((Anno = @annoInizioEsercizio AND Mese >= @meseInizioEsercizio) ");
                query.Append(" OR (Anno = @annoFineEsercizio AND Mese < @MeseFineEsercizio)) ");
            }
            query.Append("ORDER BY Anno DESC, Mese DESC ");
            DataTable rdtPagGiorPrecedenti = new DataTable();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters param = new DataParameters();
            param.Add(new DataParameter("@annoInizioEsercizio", DataType.Int, esercizioDaVerificare.DataInizio.Year));
            param.Add(new DataParameter("@meseInizioEsercizio", DataType.Int, esercizioDaVerificare.DataInizio.Month));
            param.Add(new DataParameter("@annoFineEsercizio", DataType.Int, mAnno));
            param.Add(new DataParameter("@meseFineEsercizio", DataType.Int, mPeriodo));

            db.ExecuteRead(rdtPagGiorPrecedenti, query.ToString(), param);
            if (rdtPagGiorPrecedenti.Rows.Count == 0)
            {
                return 0;
            }
            return rdtPagGiorPrecedenti.Rows[0].GetField<int>("GiorContNrPagine");
        }

        /// <summary>
        /// Page count from the newest final print of an IVA register kind. consideraPeriodoCorrente
        /// true looks only at the current period; false looks at strictly earlier periods.
        /// Corrispettivi is also filtered by mTipoVentilazione, and kinds outside the switch get no
        /// flag filter and return 0.
        /// </summary>
        private int PagineRegistroIVAPeriodoPrecedente(string sezionaleIva, TipoRegistro tipoRegistroBollato,bool consideraPeriodoCorrente)
        {
            try
            {
                StringBuilder query = new StringBuilder();
                query.Append("SELECT TOP 1 * ");
                query.Append("FROM COGBollati B ");
                query.Append("LEFT JOIN COGBollatiIva BI ON B.IdBollato = BI.IdBollato ");
                query.Append("INNER JOIN COGNumerazioniIva N ON (BI.SezionaleIva = N.SezionaleIva) ");
                if (consideraPeriodoCorrente)
                {
                    query.Append("WHERE B.Anno = @anno AND B.Mese = @mese ");
                }
                else
                {
                    query.Append("WHERE (B.Anno < @anno OR (B.Anno = @anno AND B.Mese < @mese)) ");
                }
                if (!string.IsNullOrWhiteSpace(sezionaleIva))
                {
                    query.Append("AND BI.SezionaleIva = @sezionaleIva ");
                }
                switch (tipoRegistroBollato)
                {
                    case TipoRegistro.Acquisti:
                        query.Append("AND BI.AcqStampati = 1 ");
                        break;
                    case TipoRegistro.Vendite:
                        query.Append("AND BI.VenStampati = 1 ");
                        break;
                    case TipoRegistro.Corrispettivi:
                        query.Append("AND BI.CorrStampati = 1 AND N.TipoVentilazione = @tipoVentilazione ");
                        break;
                    case TipoRegistro.RegIvaAlMargineGlobaleAcq:
                        query.Append("AND BI.IvaMargGlobAcqStampato = 1 ");
                        break;
                    case TipoRegistro.RegIvaAlMargineGlobaleVen:
                        query.Append("AND BI.IvaMargGlobVenStampato = 1 ");
                        break;
                }
                query.Append("ORDER BY B.Anno DESC, B.Mese DESC ");
                // With one sezionale the newest period decides alone. Without one, the row with
                // the most pages wins among the sezionali printed in the newest period.
                if (string.IsNullOrWhiteSpace(sezionaleIva))
                {
                    switch (tipoRegistroBollato)
                    {
                        case TipoRegistro.Acquisti:
                            query.Append(", BI.AcqStampati DESC, BI.AcqNrPagine DESC");
                            break;
                        case TipoRegistro.Vendite:
                            query.Append(", BI.VenStampati DESC, BI.VenNrPagine DESC");
                            break;
                        case TipoRegistro.Corrispettivi:
                            query.Append(", BI.CorrStampati DESC, BI.CorrNrPagine DESC");
                            break;
                        case TipoRegistro.RegIvaAlMargineGlobaleAcq:
                            query.Append(", BI.IvaMargGlobAcqStampato DESC, BI.IvaMargGlobAcqNrPagine DESC");
                            break;
                        case TipoRegistro.RegIvaAlMargineGlobaleVen:
                            query.Append(", BI.IvaMargGlobVenStampato DESC, BI.IvaMargGlobVenNrPagine DESC");
                            break;
                    }
                }
                DataTable rdtDatiBollati = new DataTable();
                DataDB db = DataDBFactory.DBCreate();
                DataParameters param = new DataParameters();
                param.Add(new DataParameter("@anno", DataType.Int, mAnno));
                param.Add(new DataParameter("@mese", DataType.Int, mPeriodo));
                param.Add(new DataParameter("@sezionaleIva", DataType.String, sezionaleIva));
                param.Add(new DataParameter("@tipoVentilazione", DataType.Int, mTipoVentilazione));
                db.ExecuteRead(rdtDatiBollati, query.ToString(), param);

                if (rdtDatiBollati.Rows.Count == 0)
                {
                    return 0;
                }
                switch (tipoRegistroBollato)
                {
                    case TipoRegistro.Acquisti:
                        return rdtDatiBollati.Rows[0].GetField<int>("AcqNrPagine");
                    case TipoRegistro.Vendite:
                        return rdtDatiBollati.Rows[0].GetField<int>("VenNrPagine");
                    case TipoRegistro.Corrispettivi:
                        return rdtDatiBollati.Rows[0].GetField<int>("CorrNrPagine");
                    case TipoRegistro.RegIvaAlMargineGlobaleAcq:
                        return rdtDatiBollati.Rows[0].GetField<int>("IvaMargGlobAcqNrPagine");
                    case TipoRegistro.RegIvaAlMargineGlobaleVen:
                        return rdtDatiBollati.Rows[0].GetField<int>("IvaMargGlobVenNrPagine");
                    default:
                        return 0;
                }

            }
            catch (Exception ex)
            {
                // Attaches a Base64 UTF-8 text with the exception's Data, the period and the year
                // under the DebugData key, then rethrows with throw, which keeps the original
                // stack trace.
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("Eccezione: " + ex.Data?.ToString());
                sb.AppendLine("Periodo: " + mPeriodo.ToString());
                sb.AppendLine("Anno: " + mAnno.ToString());
                ex.Data.Add("DebugData", Convert.ToBase64String(Encoding.UTF8.GetBytes(sb.ToString())));
                throw;
            }
        }

        /// <summary>
        /// Printed state of GiorContStampato. Precedente steps back one month, wrapping month 1 to
        /// month 12 of the previous year; Corrente uses the period as is; Successivo keeps the
        /// current month and matches it or any later month.
        /// </summary>
        private bool LibroGiornaleStampato(TipoPeriodo tipoAnalisi)
        {
            StringBuilder query = new StringBuilder();
            query.Append("SELECT GiorContStampato as Stampato ");
            query.Append("FROM COGBollati ");
            if (tipoAnalisi == TipoPeriodo.Successivo)
            {
                // AND binds tighter than OR, so this reads (Anno = @anno AND Mese >= @mese) OR
                // Anno > @anno. With several matching rows and no ORDER BY, the flag comes from
                // whichever row the database returns first.
                query.Append("WHERE Anno = @anno AND Mese >= @mese OR (Anno > @anno)");
            }
            else
            {
                query.Append("WHERE Anno = @anno AND Mese = @mese ");
            }
            DataTable rdtRisultatoQuery = new DataTable();
            DataDB db = DataDBFactory.DBCreate();


            DataParameters param = new DataParameters();
            short periodo = mPeriodo;
            short anno = mAnno;
            //calcolo il periodo in base all'analisi richiesta
            if (tipoAnalisi == TipoPeriodo.Precedente)
            {
                periodo = Convert.ToInt16(mPeriodo - 1);
                if (periodo == 0)
                {
                    periodo = 12;
                    anno = Convert.ToInt16(mAnno - 1);
                }
            }
            param.Add(new DataParameter("@mese", DataType.Int, periodo));
            param.Add(new DataParameter("@anno", DataType.Int, anno));
            db.ExecuteRead(rdtRisultatoQuery, query.ToString(), param);
            if (rdtRisultatoQuery.Rows.Count == 0)
            {
                return false;
            }
            return rdtRisultatoQuery.Rows[0].GetField<bool>("Stampato");
        }

        /// <summary>
        /// Printed state of RegIvaMargStampato. The step is three months when ParametriIva says
        /// IvaTrimestrale, and one month otherwise.
        /// </summary>
        private bool RegIvaAlMargineStampato(TipoPeriodo tipoAnalisi)
        {
            StringBuilder query = new StringBuilder();
            query.Append("SELECT RegIvaMargStampato as Stampato ");
            query.Append("FROM COGBollati ");
            if (tipoAnalisi == TipoPeriodo.Successivo)
            {
                query.Append("WHERE Anno = @anno AND Mese >= @mese OR (Anno > @anno)");
            }
            else
            {
                query.Append("WHERE Anno = @anno AND Mese = @mese ");
            }
            DataTable rdtRisultatoQuery = new DataTable();
            DataDB db = DataDBFactory.DBCreate();


            DataParameters param = new DataParameters();
            short periodo = 0;
            short anno = 0;

            // Quarterly or monthly is decided from ParametriIva for mAnno, not for the period's
            // date.
            ParametriIva parIva = AlbeTorCommon.GetParametriIva(AlbeTor, mAnno);

            //calcolo il periodo in base all'analisi richiesta
            switch (tipoAnalisi)
            {
                case TipoPeriodo.Precedente:
                    if (parIva.IvaTrimestrale)
                    {
                        periodo = Convert.ToInt16(mPeriodo - 3);
                    }
                    else
                    {
                        periodo = Convert.ToInt16(mPeriodo - 1);
                    }
                    // Only an exact 0 wraps: quarterly month 3 or monthly month 1 becomes month 12
                    // of the previous year.
                    if (periodo == 0)
                    {
                        periodo = 12;
                        anno = Convert.ToInt16(mAnno - 1);
                    }
                    else
                    {
                        anno = Convert.ToInt16(mAnno);
                    }
                    break;
                case TipoPeriodo.Corrente:
                    periodo = Convert.ToInt16(mPeriodo);
                    anno = Convert.ToInt16(mAnno);
                    break;
                // Unlike the Giornale checks, Successivo here starts from the next period.
                // Quarterly month 12 gives 15, which wraps to month 3 of the next year; monthly
                // month 12 wraps to month 1. The range query then also matches later periods.
                case TipoPeriodo.Successivo:
                    anno = Convert.ToInt16(mAnno);
                    if (parIva.IvaTrimestrale)
                    {
                        periodo = Convert.ToInt16(mPeriodo + 3);
                        if (periodo > 12)
                        {
                            periodo = 3;
                            anno = Convert.ToInt16(mAnno + 1);
                        }
                    }
                    else
                    {
                        periodo = Convert.ToInt16(mPeriodo + 1);
                        if (periodo > 12)
                        {
                            periodo = 1;
                            anno = Convert.ToInt16(mAnno + 1);
                        }
                    }
                    break;
            }
            param.Add(new DataParameter("@mese", DataType.Int, periodo));
            param.Add(new DataParameter("@anno", DataType.Int, anno));
            db.ExecuteRead(rdtRisultatoQuery, query.ToString(), param);
            if (rdtRisultatoQuery.Rows.Count == 0)
            {
                return false;
            }
            return rdtRisultatoQuery.Rows[0].GetField<bool>("Stampato");
        }

        /// <summary>
        /// Same period rules as LibroGiornaleStampato, applied to GiorMagStampato.
        /// </summary>
        private bool GiornaleMagazzinoStampato(TipoPeriodo tipoAnalisi)
        {
            StringBuilder query = new StringBuilder();
            query.Append("SELECT GiorMagStampato as Stampato ");
            query.Append("FROM COGBollati ");
            if (tipoAnalisi == TipoPeriodo.Successivo)
            {
                query.Append("WHERE Anno = @anno AND Mese >= @mese OR (Anno > @anno)");
            }
            else
            {
                query.Append("WHERE Anno = @anno AND Mese = @mese ");
            }
            DataTable rdtRisultatoQuery = new DataTable();
            DataDB db = DataDBFactory.DBCreate();


            DataParameters param = new DataParameters();
            short periodo = mPeriodo;
            short anno = mAnno;
            //calcolo il periodo in base all'analisi richiesta
            if (tipoAnalisi == TipoPeriodo.Precedente)
            {
                periodo = Convert.ToInt16(mPeriodo - 1);
                if (periodo == 0)
                {
                    periodo = 12;
                    anno = Convert.ToInt16(mAnno - 1);
                }
            }
            param.Add(new DataParameter("@mese", DataType.Int, periodo));
            param.Add(new DataParameter("@anno", DataType.Int, anno));
            db.ExecuteRead(rdtRisultatoQuery, query.ToString(), param);
            if (rdtRisultatoQuery.Rows.Count == 0)
            {
                return false;
            }
            return rdtRisultatoQuery.Rows[0].GetField<bool>("Stampato");
        }

        /// <summary>
        /// Tells whether a sezionale's register of the current kind has a final print on the
        /// compared side. precedente checks exactly the previous month; January moves to December
        /// of the previous year, and returns true outright when the sezionale had no numeration
        /// that year. Otherwise it checks whether any later month of mAnno is printed: mPeriodo 5
        /// checks months 6-12, and mPeriodo 12 is capped so that month 12 itself is checked.
        /// </summary>
        private bool CheckPeriodoDefinitivo(bool precedente, string sezionale)
        {
            int anno = mAnno;
            int periodo = mPeriodo;
            if (precedente)
            {
                periodo = mPeriodo - 1;
                if (periodo == 0)
                {
                    periodo = 12;
                    anno = mAnno - 1;
                    if (!CheckEsisteSezionaleAnnoPrecedente(sezionale, anno, mTipoRegistroBollato))
                    {
                        return true;
                    }
                }
            }
            else
            {
                periodo = mPeriodo + 1;
                if (periodo == 13)
                {
                    periodo = 12;
                }
            }
            DataTable rdtPeriodoAnalizzato = new DataTable();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters param = new DataParameters();
            param.Add(new DataParameter("@anno", DataType.Int, anno));
            param.Add(new DataParameter("@periodo", DataType.Int, periodo));
            param.Add(new DataParameter("@sezionale", DataType.String, sezionale));
            StringBuilder query = new StringBuilder();
            query.Append("SELECT COGBollati.IdBollato ");
            query.Append("FROM COGBollati ");
            query.Append("LEFT OUTER JOIN COGBollatiIVA ON COGBollati.IDBollato = COGBollatiIVA.IDBollato ");
            if (precedente)
            {
                query.Append("WHERE COGBollati.Anno = @anno AND COGBollati.Mese = @periodo ");
            }
            else
            {
                query.Append("WHERE COGBollati.Anno = @anno AND COGBollati.Mese >= @periodo ");
            }
            switch (mTipoRegistroBollato)
            {
                case TipoRegistro.Acquisti:
                    query.Append("AND COGBollatiIVA.AcqStampati <> 0 ");
                    break;
                case TipoRegistro.Vendite:
                    query.Append("AND COGBollatiIVA.VenStampati <> 0 ");
                    break;
                case TipoRegistro.Corrispettivi:
                    query.Append("AND COGBollatiIVA.CorrStampati <> 0 ");
                    break;
                case TipoRegistro.Giornale:
                    query.Append("AND COGBollati.GiorContStampato <> 0 ");
                    break;
                case TipoRegistro.RegIvaAlMargineGlobaleAcq:
                    query.Append("AND COGBollatiIVA.IvaMargGlobAcqStampato <> 0 ");
                    break;
                case TipoRegistro.RegIvaAlMargineGlobaleVen:
                    query.Append("AND COGBollatiIVA.IvaMargGlobVenStampato <> 0 ");
                    break;
            }
            // The sezionale condition applies to every kind, Giornale included, so only bollati
            // with a matching COGBollatiIVA row count.
            query.Append("AND COGBollatiIVA.SezionaleIVA = @sezionale ");
            db.ExecuteRead(rdtPeriodoAnalizzato, query.ToString(), param);
            return rdtPeriodoAnalizzato.Rows.Count != 0;
        }

        /// <summary>
        /// True when COGNumerazioniIva has the sezionale for that year under the type number listed
        /// for the current kind. The margine globale kinds share the Acquisti and Vendite numbers.
        /// The type is chosen from mTipoRegistroBollato, not from the tipoRegistro argument.
        /// </summary>
        private bool CheckEsisteSezionaleAnnoPrecedente(string sezionale, int annoPrecente, TipoRegistro tipoRegistro)
        {
            DataTable sezionaleAnnoPrecedente = new DataTable();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters param = new DataParameters();
            param.Add(new DataParameter("@anno", DataType.Int, annoPrecente));
            param.Add(new DataParameter("@sezionale", DataType.String, sezionale));
            param.Add(new DataParameter("@tipoRegistro", DataType.Int, (int)tipoRegistro));
            StringBuilder query = new StringBuilder();
            query.Append("SELECT Descrizione ");
            query.Append("FROM COGNumerazioniIva ");
            switch (mTipoRegistroBollato)
            {
                case TipoRegistro.Acquisti:
                case TipoRegistro.RegIvaAlMargineGlobaleAcq:
                    query.Append("WHERE TipoRegIva = 1 ");
                    break;
                case TipoRegistro.Vendite:
                case TipoRegistro.RegIvaAlMargineGlobaleVen:
                    query.Append("WHERE TipoRegIva = 2 ");
                    break;
                case TipoRegistro.Corrispettivi:
                    query.Append("WHERE TipoRegIva = 3 ");
                    break;
            }
            query.Append("AND Anno = @Anno AND SezionaleIva = @sezionale");
            db.ExecuteRead(sezionaleAnnoPrecedente, query.ToString(), param);
            return sezionaleAnnoPrecedente.Rows.Count != 0;
        }

        /// <summary>
        /// Reads INTRAAcquistiStampato for Acquisti and INTRACessioniStampato for any other value
        /// from the period's row; false when there is no row.
        /// </summary>
        private bool IntrastatStampato(TipoElencoIntrastat tipoElenco)
        {
            StringBuilder query = new StringBuilder();
            if (tipoElenco == TipoElencoIntrastat.Acquisti)
            {
                query.Append("SELECT INTRAAcquistiStampato as Stampato ");
            }
            else
            {
                query.Append("SELECT INTRACessioniStampato as Stampato ");
            }
            query.Append("FROM COGBollati ");
            query.Append("WHERE Anno = @anno AND Mese = @mese");
            DataTable rdtRisultatoQuery = new DataTable();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters param = new DataParameters();
            param.Add(new DataParameter("@anno", DataType.Int, mAnno));
            param.Add(new DataParameter("@mese", DataType.Int, mPeriodo));

            db.ExecuteRead(rdtRisultatoQuery, query.ToString(), param);
            if (rdtRisultatoQuery.Rows.Count == 0)
            {
                return false;
            }
            return rdtRisultatoQuery.Rows[0].GetField<bool>("Stampato");
        }

        /// <summary>
        /// Lock flag of the period's COGBollati row; false when the period has no row.
        /// </summary>
        private bool ScrittureContabiliBloccate()
        {
            DataTable rdtScrittureContabiliBloccate = new DataTable();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters param = new DataParameters();
            param.Add(new DataParameter("@anno", DataType.Int, mAnno));
            param.Add(new DataParameter("@mese", DataType.Int, mPeriodo));
            StringBuilder query = new StringBuilder();
            query.Append("SELECT TOP 1 ScrittureContabiliBloccate ");
            query.Append("FROM COGBollati ");
            query.Append("WHERE Anno = @anno AND Mese = @mese");
            db.ExecuteRead(rdtScrittureContabiliBloccate, query.ToString(), param);
            if (rdtScrittureContabiliBloccate.Rows.Count == 0)
            {
                return false;
            }
            return rdtScrittureContabiliBloccate.Rows[0].GetField<bool>("ScrittureContabiliBloccate");
        }

    }

}
