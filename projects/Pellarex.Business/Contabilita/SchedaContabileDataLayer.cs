/*
 * Collects the filters for an account ledger, trial balance or inventory book into private fields.
 * It turns them into parameters for the stored procedure COGMotoreSchedaContabileEBilancio and
 * keeps the temp tables the procedure produces. Callers first run one InizializzaFiltri overload,
 * which copies settings from a screen entity, a report entity, a trial-balance or inventory
 * entity, or an explicit argument list. They then call EseguiPreparazioneDati, which reads those
 * fields through GetParametri and StampaSaldi. With mReport true it fills the six-slot
 * mTabelleTemporanee array behind the table properties; otherwise it fills
 * TabelleSchedaContabileAVideo plus only the SaldiComplessivi slot, which
 * AggiungiTabellaMasterSaldoTemporaneo then uses.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using Pellarex.Contabilita;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    public class SchedaContabileDataLayer:DataLayerBase
    {
        /// <summary>
        /// Null until EseguiPreparazioneDati runs, so reading any table property below before that
        /// throws a NullReferenceException. Slot order matches NomeTabelle and the property indexes
        /// 0 to 5.
        /// </summary>
        private TempTable[] mTabelleTemporanee;

        /// <summary>
        /// Names handed to the procedure in report mode. Their order must match the generic type
        /// arguments of CreateTempTableSP and the property indexes: "MovimentieContropartiteMaster"
        /// is slot 3 and is read back as Movimenti.
        /// </summary>
        private string[] NomeTabelle = new string[]{"SaldiIniziali", "SaldiPeriodo", "SezioneBilancio", "MovimentieContropartiteMaster", "MovimentieContropartiteSlave", "SaldiComplessivi"};

        bool mBilancio;
        bool mReport;
        bool mDettaglioCliFor;
        bool mPerCompetenza;
        bool mDefinitive;
        bool mProvvisorie;
        bool mIncludiSaldoZero;
        bool mSaldaConto;
        bool mSaldiProgressivi;
        string mContiSelezionati;
        string mContoDal;
        string mContoAl;
        string mDivisa;
        string mCausale;
        string mListaOperazioni;
        TipoAnagraficaOperativa mTipoAnagrafica;
        int mIdAnagrafica;
        DateTime mDataCompetenzaAl;
        DateTime mDataCompetenzaDal;
        DateTime mDataRegistrazioneDal;
        DateTime mDataRegistrazioneAl;
        bool mEconomici;
        bool mPatrimoniali;
        TipoBilancio mTipoBilancio;
        bool mIncludiAperture;
        bool mEscludiChiusure; 
        bool mInfrannuale;
        bool mComparato;
        DateTime mDataCompetenzaPEDal;
        DateTime mDataCompetenzaPEAl;
        DateTime mDataRegistrazionePEDal;
        DateTime mDataRegistrazionePEAl;
        string mUserName;
        string mItemName;
        bool mEscludiVerificate;
        
        /// <summary>
        /// Assigned only in screen mode (mReport false). Master rows of
        /// RigaMovimentiSchedaContabileVideoEntity are linked to detail rows of
        /// RigaContropartiteSchedaContabileVideoEntity on IdPrimaNota.
        /// </summary>
        public Pellarex.EstroAF.TempTable1N TabelleSchedaContabileAVideo;

        public TempTable TabellaGrafico;

        /// <summary>
        /// Meaningful after report-mode preparation. After screen-mode preparation this slot and
        /// the next four are null, because that branch creates an empty array and fills only slot
        /// 5.
        /// </summary>
        public TempTable SaldiIniziali
        {
            get { return mTabelleTemporanee[0]; }
        }

        public TempTable SaldiPeriodo
        {
            get { return mTabelleTemporanee[1]; }
        }

        public TempTable SezioneBilancio
        {
            get { return mTabelleTemporanee[2]; }
        }

        /// <summary>
        /// In report mode EseguiPreparazioneDati passes this table, Contropartite and
        /// SaldiComplessivi to DropTempTable straight after creating them.
        /// </summary>
        public TempTable Movimenti
        {
            get { return mTabelleTemporanee[3]; }
        }

        public TempTable Contropartite
        {
            get { return mTabelleTemporanee[4]; }
        }

        /// <summary>
        /// In screen mode this is the one filled slot, holding the table obtained by renaming
        /// SaldiComplessiviOUT; AggiungiTabellaMasterSaldoTemporaneo reads from it.
        /// </summary>
        public TempTable SaldiComplessivi
        {
            get { return mTabelleTemporanee[5]; }
        }

        /// <summary>
        /// Protected, so only derived types construct it. Competence order and zero-balance
        /// accounts start on and every other flag off. Dates start at DBHelper.NullDateValue so
        /// StampaSaldi and the procedure treat them as unset. mBilancio, mIncludiAperture,
        /// mInfrannuale and mComparato keep the bool default false.
        /// </summary>
        protected SchedaContabileDataLayer(string itemName)
            : base(itemName)
		{
            mReport = false;
            mDettaglioCliFor = false;
            mPerCompetenza = true;
            mDefinitive = false;
            mProvvisorie = false;
            mIncludiSaldoZero = true;
            mSaldaConto = false;
            mSaldiProgressivi = false;
            mEscludiChiusure = false;
            mContiSelezionati = string.Empty;
            mContoDal = string.Empty;
            mContoAl = string.Empty;
            mDivisa = string.Empty;
            mCausale = string.Empty;
            mListaOperazioni = string.Empty;
            mIdAnagrafica = 0;
            mDataCompetenzaAl = DBHelper.NullDateValue;
            mDataCompetenzaDal = DBHelper.NullDateValue;
            mDataRegistrazioneDal = DBHelper.NullDateValue;
            mDataRegistrazioneAl = DBHelper.NullDateValue;
            mTipoAnagrafica = 0;
            mEconomici = false;
            mPatrimoniali = false;
            mTipoBilancio = 0;
            mEscludiVerificate = false;
		}

        /// <summary>
        /// Screen-mode setup: mReport false sends EseguiPreparazioneDati down the master-detail
        /// branch. Ordinamento 0 means competence-date order, and any non-zero TipoAnagrafica turns
        /// on customer/supplier detail. Progressive balances, zero-balance accounts, opening
        /// entries and both account groups are always on. mEscludiChiusure, mComparato, mUserName
        /// and mItemName are not assigned, so they keep earlier values.
        /// </summary>
        public void InizializzaFiltri(SchedaContabileVideoEntity schedaContabileVideoEntity)
        {
            this.mBilancio = false;
            this.mReport = false;
            this.mDettaglioCliFor = (schedaContabileVideoEntity.TipoAnagrafica != 0);
            this.mPerCompetenza = (schedaContabileVideoEntity.Ordinamento == 0);
            this.mDefinitive = schedaContabileVideoEntity.PrimeNoteDefinitive;
            this.mProvvisorie = schedaContabileVideoEntity.PrimeNoteProvvisorie;
            this.mIncludiSaldoZero = true;
            this.mSaldaConto = schedaContabileVideoEntity.SaldaConto;
            this.mSaldiProgressivi = true;
            this.mContiSelezionati = string.Empty;
            this.mContoDal = schedaContabileVideoEntity.ContoDal;
            this.mContoAl = schedaContabileVideoEntity.ContoAl;
            this.mDivisa = string.Empty;
            this.mCausale = schedaContabileVideoEntity.Causale;
            this.mListaOperazioni = string.Empty;
            this.mTipoAnagrafica = schedaContabileVideoEntity.TipoAnagrafica;
            this.mIdAnagrafica = schedaContabileVideoEntity.IdAnagrafica;
            this.mDataCompetenzaDal = schedaContabileVideoEntity.DataCompetenzaDal;
            this.mDataCompetenzaAl = schedaContabileVideoEntity.DataCompetenzaAl;
            this.mDataRegistrazioneDal = schedaContabileVideoEntity.DataRegistrazioneDal;
            this.mDataRegistrazioneAl = schedaContabileVideoEntity.DataRegistrazioneAl;
            this.mEconomici = true;
            this.mPatrimoniali = true;
            this.mTipoBilancio = 0;
            this.mIncludiAperture = true;
            this.mInfrannuale = schedaContabileVideoEntity.Infrannuale;
            this.mEscludiVerificate = schedaContabileVideoEntity.EscludiVerificate;
        }

        /// <summary>
        /// Stores escludiChiusure, then delegates to the 25-argument overload. That overload never
        /// assigns mEscludiChiusure, so the value stored here survives the call.
        /// </summary>
        public void InizializzaFiltri(
            bool daBilancio,
            bool daReport,
            bool saldiProgressivi,
            string listaTipiMovimenti,
            bool dettaglioCliFor,
            bool saldaConto,
            bool perCompetenza,
            bool definitive,
            bool provvisorie,
            bool includiSaldiZero,
            string contiSelezionati,
            string contoDal,
            string contoAl,
            string divisa,
            string causale,
            TipoAnagraficaOperativa tipoAnagrafica,
            int idAnagrafica,
            DateTime dataCompetenzaDal,
            DateTime dataCompetenzaAl,
            DateTime dataRegistrazioneDal,
            DateTime dataRegistrazioneAl,
            bool contiEconomici,
            bool contiPatrimoniali,
            Pellarex.Enum.TipoBilancio tipoBilancio,
            bool includiAperture,
            bool escludiChiusure)
        {
            mEscludiChiusure = escludiChiusure;
            this.InizializzaFiltri(
                daBilancio,
                daReport,
                saldiProgressivi,
                listaTipiMovimenti,
                dettaglioCliFor,
                saldaConto,
                perCompetenza,
                definitive,
                provvisorie,
                includiSaldiZero,
                contiSelezionati,
                contoDal,
                contoAl,
                divisa,
                causale,
                tipoAnagrafica,
                idAnagrafica,
                dataCompetenzaDal,
                dataCompetenzaAl,
                dataRegistrazioneDal,
                dataRegistrazioneAl,
                contiEconomici,
                contiPatrimoniali,
                tipoBilancio,
                includiAperture);

        }

        /// <summary>
        /// Copies each argument into its field and forces mInfrannuale to false. mEscludiChiusure,
        /// mEscludiVerificate, mComparato and the comparative PE dates are not touched and keep
        /// previous values.
        /// </summary>
        public void InizializzaFiltri(
            bool daBilancio,
            bool daReport,
            bool saldiProgressivi,
            string listaTipiMovimenti,
            bool dettaglioCliFor,
            bool saldaConto,
            bool perCompetenza,
            bool definitive,
            bool provvisorie,
            bool includiSaldiZero,
            string contiSelezionati,
            string contoDal,
            string contoAl,
            string divisa,
            string causale,
            TipoAnagraficaOperativa tipoAnagrafica,
            int idAnagrafica,
            DateTime dataCompetenzaDal,
            DateTime dataCompetenzaAl,
            DateTime dataRegistrazioneDal,
            DateTime dataRegistrazioneAl,
            bool contiEconomici,
            bool contiPatrimoniali,
            Pellarex.Enum.TipoBilancio tipoBilancio,
            bool includiAperture)
        {
            this.mBilancio = daBilancio;
            this.mReport = daReport;
            this.mSaldiProgressivi = saldiProgressivi;
            this.mListaOperazioni = listaTipiMovimenti;
            this.mDettaglioCliFor = dettaglioCliFor;
            this.mSaldaConto = saldaConto;
            this.mPerCompetenza = perCompetenza;
            this.mDefinitive = definitive;
            this.mProvvisorie = provvisorie;
            this.mIncludiSaldoZero = includiSaldiZero;
            this.mContiSelezionati = contiSelezionati;
            this.mContoDal = contoDal;
            this.mContoAl = contoAl;
            this.mDivisa = divisa;
            this.mCausale = causale;
            this.mTipoAnagrafica = tipoAnagrafica;
            this.mIdAnagrafica = idAnagrafica;
            this.mDataCompetenzaDal = dataCompetenzaDal;
            this.mDataCompetenzaAl = dataCompetenzaAl;
            this.mDataRegistrazioneDal = dataRegistrazioneDal;
            this.mDataRegistrazioneAl = dataRegistrazioneAl;
            this.mEconomici = contiEconomici;
            this.mPatrimoniali = contiPatrimoniali;
            this.mTipoBilancio = tipoBilancio;
            this.mIncludiAperture = includiAperture;
            this.mInfrannuale = false;
        }

        /// <summary>
        /// Printed-ledger setup: mReport true makes EseguiPreparazioneDati build the six named temp
        /// tables. SaldaConto is off and progressive balances are on. Causale and the movement-type
        /// list are cleared, while user and item names are stored for the caller. mIncludiAperture
        /// is not assigned here.
        /// </summary>
        public void InizializzaFiltri(SchedaContabileEntity schedaContabileEntity, string userName, string itemName)
        {
            this.mBilancio = false;
            this.mReport = true;
            this.mDettaglioCliFor = schedaContabileEntity.DettaglioCliFor;
            this.mPerCompetenza = (schedaContabileEntity.Ordinamento == 0);
            this.mDefinitive = schedaContabileEntity.PrimeNoteDefinitive;
            this.mProvvisorie = schedaContabileEntity.PrimeNoteProvvisorie;
            this.mIncludiSaldoZero = schedaContabileEntity.IncludiContiConSaldoZero;
            this.mSaldaConto = false;
            this.mSaldiProgressivi = true;
            // When ContiSelezionati is null, mContiSelezionati keeps its earlier value, which is
            // the constructor's empty string on a fresh instance. Otherwise the codes are
            // comma-joined, e.g. {"A","B"} becomes "A,B".
            if (schedaContabileEntity.ContiSelezionati != null)
            {
                this.mContiSelezionati = string.Join(",",schedaContabileEntity.ContiSelezionati);
            }
            this.mContoDal = schedaContabileEntity.ContoDal;
            this.mContoAl = schedaContabileEntity.ContoAl;
            this.mDivisa = schedaContabileEntity.Divisa;
            this.mCausale = string.Empty;
            this.mListaOperazioni = string.Empty;
            this.mTipoAnagrafica = schedaContabileEntity.TipoAnagrafica;
            // IdAnagrafica is read as declared on InvioMailBaseReportEntity.
            this.mIdAnagrafica = ((InvioMailBaseReportEntity)schedaContabileEntity).IdAnagrafica;
            this.mDataCompetenzaDal = schedaContabileEntity.DataCompetenzaDal;
            this.mDataCompetenzaAl = schedaContabileEntity.DataCompetenzaAl;
            this.mDataRegistrazioneDal = schedaContabileEntity.DataRegistrazioneDal;
            this.mDataRegistrazioneAl = schedaContabileEntity.DataRegistrazioneAl;
            this.mEconomici = true;
            this.mPatrimoniali = true;
            this.mTipoBilancio = 0;
            this.mInfrannuale = schedaContabileEntity.Infrannuale;
            this.mUserName = userName;
            this.mItemName = itemName;
            this.mEscludiVerificate = schedaContabileEntity.EscludiVerificate;
        }

        public void InizializzaFiltri(BilancioVerificaCommonEntity bilancioVerificaEntity, bool includiAperture)
        {
            mBilancio = true;
            mReport = true;
            mDettaglioCliFor = bilancioVerificaEntity.DettaglioClientiFornitori;
            // One entity range feeds one of two date pairs. Competence ordering fills the
            // competence pair and nulls the registration pair, and any other ordering does the
            // reverse. In report mode StampaSaldi needs competence order with null registration
            // dates, so only the competence branch can give @StampaSaldi true.
            if (bilancioVerificaEntity.Ordinamento == TipoOrdinamento.DataCompetenza)
            {
                mPerCompetenza = true;
                mDataCompetenzaDal = bilancioVerificaEntity.DataDal;
                mDataCompetenzaAl = bilancioVerificaEntity.DataAl;
                mDataRegistrazioneDal = DBHelper.NullDateValue;
                mDataRegistrazioneAl = DBHelper.NullDateValue;
            }
            else
            {
                mPerCompetenza = false;
                mDataCompetenzaDal = DBHelper.NullDateValue;
                mDataCompetenzaAl = DBHelper.NullDateValue;
                mDataRegistrazioneDal = bilancioVerificaEntity.DataDal;
                mDataRegistrazioneAl = bilancioVerificaEntity.DataAl;
            }

            // Without the provisional-entries module, provisional notes are never included and
            // definitive ones only for Definitiva. With the module, the raw value -1 selects both
            // kinds, and any other value sets at most one of the two flags.
            if (LicenseHelper.IsEnabled(ModuliGestionali.PrimeNoteProvvisorie))
            {
                if ((int)bilancioVerificaEntity.TipoPrimeNote == -1)
                {
                    mDefinitive = mProvvisorie = true;
                }
                else
                {
                    mDefinitive = bilancioVerificaEntity.TipoPrimeNote == TipoPrimaNota.Definitiva;
                    mProvvisorie = bilancioVerificaEntity.TipoPrimeNote == TipoPrimaNota.Provvisoria;
                }
            }
            else
            {
                mDefinitive = bilancioVerificaEntity.TipoPrimeNote == TipoPrimaNota.Definitiva;
                mProvvisorie = false;
            }

            mIncludiSaldoZero = bilancioVerificaEntity.ContiConSaldoZero;
            mSaldaConto = false;
            mSaldiProgressivi = false;
            if (bilancioVerificaEntity.ContiSelezionati != null)
            {
                mContiSelezionati = string.Join(",", bilancioVerificaEntity.ContiSelezionati); 
            }

            mContoDal = bilancioVerificaEntity.ContoDal;
            mContoAl = bilancioVerificaEntity.ContoAl;
            mDivisa = string.Empty;
            mCausale = string.Empty;

            // Zero means no movement-type filter and is sent as an empty string. Any other value
            // is sent as its ToString text in @TipiMovimenti.
            if (bilancioVerificaEntity.TipiMovimenti == 0)
            {
                mListaOperazioni = string.Empty;
            }
            else
            {
                mListaOperazioni = bilancioVerificaEntity.TipiMovimenti.ToString();
            }

            mTipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
            mIdAnagrafica = 0;

            // Generale enables both groups, Economico only economic accounts, Patrimoniale only
            // balance-sheet accounts; any other TipoConti leaves both flags false.
            mEconomici = (bilancioVerificaEntity.TipoConti == TipoBilancioConto.Generale || 
                bilancioVerificaEntity.TipoConti == TipoBilancioConto.Economico);
            mPatrimoniali = (bilancioVerificaEntity.TipoConti == TipoBilancioConto.Patrimoniale || 
                bilancioVerificaEntity.TipoConti == TipoBilancioConto.Generale);

            mTipoBilancio = bilancioVerificaEntity.TipoBilancio;
            // SoloSaldiConti overrides the entity's TipoBilancio with SoloSaldo.
            if (bilancioVerificaEntity.SoloSaldiConti)
            {
                mTipoBilancio = TipoBilancio.SoloSaldo;
            }

            mIncludiAperture = includiAperture;
            mEscludiChiusure = bilancioVerificaEntity.EscludiChiusure;
            mInfrannuale = bilancioVerificaEntity.Infrannuale;

            // The comparative fields are assigned only when Comparato is true; otherwise
            // mComparato and the four PE dates keep earlier values. They reach the procedure only
            // through GetParametri with Comparato true, and EseguiPreparazioneDati passes false.
            if (bilancioVerificaEntity.Comparato == true)
            {
                mComparato = bilancioVerificaEntity.Comparato;
                if (bilancioVerificaEntity.Ordinamento == TipoOrdinamento.DataCompetenza)
                {
                    mDataCompetenzaPEDal = bilancioVerificaEntity.DataCompetenzaPEDal;
                    mDataCompetenzaPEAl = bilancioVerificaEntity.DataCompetenzaPEAl;
                    mDataRegistrazionePEDal = DBHelper.NullDateValue;
                    mDataRegistrazionePEAl = DBHelper.NullDateValue;
                }
                else
                {
                    // Outside competence ordering, the entity's DataCompetenzaPE pair is stored as
                    // the comparative registration range.
                    mDataCompetenzaPEDal = DBHelper.NullDateValue;
                    mDataCompetenzaPEAl = DBHelper.NullDateValue;
                    mDataRegistrazionePEDal = bilancioVerificaEntity.DataCompetenzaPEDal;
                    mDataRegistrazionePEAl = bilancioVerificaEntity.DataCompetenzaPEAl;
                }
            }
        }

        /// <summary>
        /// Inventory-book setup: report branch with definitive entries only and competence dates
        /// from the entity. No account range, selection, currency or customer/supplier filter is
        /// applied, zero balances are excluded and closing entries are always excluded.
        /// </summary>
        public void InizializzaFiltri(LibroInventariEntity libroInventariEntity, bool includiAperture)
        {
            mBilancio = true;
            mReport = true;
            mDettaglioCliFor = false;
            mPerCompetenza = true;
            mDataCompetenzaDal = libroInventariEntity.DataDal;
            mDataCompetenzaAl = libroInventariEntity.DataAl;
            mDataRegistrazioneDal = DBHelper.NullDateValue;
            mDataRegistrazioneAl = DBHelper.NullDateValue;
            mDefinitive = true;
            mProvvisorie = false;
            mIncludiSaldoZero = false;
            mSaldaConto = false;
            mSaldiProgressivi = false;
            mContiSelezionati = string.Empty;
            mContoDal = string.Empty;
            mContoAl = string.Empty;
            mDivisa = string.Empty;
            mCausale = string.Empty;
            mListaOperazioni = string.Empty;
            mTipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
            mIdAnagrafica = 0;
            mEconomici = true;
            mPatrimoniali = true;

            mTipoBilancio = libroInventariEntity.TipoBilancio;
            //non commentare: questa è la casistica in cui SoloConti e SoloPianoDeiContiContrapporto sono true
            //in questo caso bisogna stampare il piano dei conti:
            //sia che i movimenti siano incolonnati, sia che non lo siano
            if (libroInventariEntity.SoloSaldiConti)
            {
                mTipoBilancio = TipoBilancio.SoloSaldo;              
            }
            // Checked after SoloSaldiConti, so when both flags are true the result is
            // BilancioVerificaContrapposto.
            if (libroInventariEntity.Contrapposto)
            {
                mTipoBilancio = TipoBilancio.BilancioVerificaContrapposto;
            }

            mIncludiAperture = includiAperture;
            mEscludiChiusure = true;
            mInfrannuale = false;
        }

        /// <summary>
        /// Builds the parameters without the comparative set, then runs
        /// COGMotoreSchedaContabileEBilancio in one of two shapes chosen by mReport, which the last
        /// InizializzaFiltri call decides.
        /// </summary>
        public void EseguiPreparazioneDati()
        {
            DataParameters parametri = GetParametri(false);

            if (mReport)
            {
                // Report branch: the six tables are created under the NomeTabelle names, typed in
                // the same order and each indexed on CodConto.
                mTabelleTemporanee = CreateTempTableSP<SaldiIniziali, SaldiPeriodo, TSezioneBilancio, MovimentieContropartiteMaster, MovimentieContropartiteSlave, SaldiComplessivi>(
                    NomeTabelle,
                    "COGMotoreSchedaContabileEBilancio",
                    parametri,
                    new[] { "CodConto", "CodConto", "CodConto", "CodConto", "CodConto", "CodConto" });
                // Only SaldiIniziali, SaldiPeriodo and SezioneBilancio remain for the report; the
                // other three tables are passed to DropTempTable at once.
                DropTempTable(Movimenti);
                DropTempTable(Contropartite);
                DropTempTable(SaldiComplessivi);
            }
            else
            {
                //Aggiunta per evitare l'errore: UTILIZZO SUCCESSIVO DI 'INTO' NON VALIDO
                parametri.Add(new DataParameter("@TTSaldiIniziali", DataType.String, string.Empty));
                // All four names go in as empty strings in screen mode, next to the parameters
                // built by GetParametri.
                parametri.Add(new DataParameter("@TTSaldiPeriodo", DataType.String, string.Empty));
                parametri.Add(new DataParameter("@TTSezioneBilancio", DataType.String, string.Empty));
                parametri.Add(new DataParameter("@TTSaldiComplessivi", DataType.String, string.Empty));

                // Master and detail temp tables are linked on IdPrimaNota as an integer column.
                PropertyRelation rel = new PropertyRelation("IdPrimaNota","IdPrimaNota", DataType.Int);
                TabelleSchedaContabileAVideo = this.CreateTempTable1NSP<RigaMovimentiSchedaContabileVideoEntity,
                                                                        RigaContropartiteSchedaContabileVideoEntity>(
                                                                        "MovimentieContropartite",
                                                                        "COGMotoreSchedaContabileEBilancio",
                                                                        parametri,
                                                                        rel,
                                                                        "Ordinamento",
                                                                        null);
                

                /* INIZIO PROCESSO DI SPOSTAMENTO TABELLA MASTER IN OUTPUT
                 * Dato che le tabelle in output vengono restituite a carattere
                 * invertiti sono costretto a creare una tabella con i nomi giusti */

                DataParameters ss = new DataParameters();                
                TempTable tt = null;

                // A fresh six-slot array replaces any earlier one. Only slot 5 is filled below, so
                // the other table properties return null after this branch.
                mTabelleTemporanee = new TempTable[6];
                ss = new DataParameters();
                // SYSTableRename gets the old name SaldiComplessiviOUT. CreateTempTableSP supplies
                // the new table under NomeTabellaSuccessivo, typed as ContoSelezionato, and the
                // result becomes slot 5.
                ss.Add(new DataParameter("NomeTabellaPrecedente", DataType.String, "SaldiComplessiviOUT"));

                try
                {
                    tt = this.CreateTempTableSP<ContoSelezionato>("NomeTabellaSuccessivo", "SYSTableRename", ss);
                    mTabelleTemporanee[5] = tt;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    // Runs whether or not the rename succeeded, and drops SaldiComplessiviOUT in
                    // tempdb only if it still exists as a user table.
                    StringBuilder comando = new StringBuilder();
                    comando.Append("IF EXISTS(SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[tempDB].[dbo].[SaldiComplessiviOUT]') AND type = N'U') ");
                    comando.Append("DROP TABLE SaldiComplessiviOUT");
                    DataDBFactory.DBCreate().ExecuteCommand(comando.ToString());
                }
            }
        }

        /// <summary>
        /// Appends one opening-balance row for each SaldiComplessivi row to the master table of
        /// TabelleSchedaContabileAVideo, so it needs a prior screen-mode EseguiPreparazioneDati. An
        /// empty SaldiComplessivi inserts nothing.
        /// </summary>
        public void AggiungiTabellaMasterSaldoTemporaneo()
        {
            System.Text.StringBuilder comando = new System.Text.StringBuilder();
            // DareIniziale and AvereIniziale fill both the VB and the plain amount columns, and
            // SaldoIniziale becomes Saldo. TipoCliFor and IdCliFor come from the source row; every
            // other column comes from a parameter.
            comando.AppendFormat("INSERT INTO {0} ", TabelleSchedaContabileAVideo.Master.TableName);
            comando.Append("(DataCompetenza, DataRegistrazione, ImportoDareVB, ImportoAvereVB, Saldo, CodDivisa, ImportoDare, ImportoAvere, Commento, CodConto, DataDocumento, CommentoTesta, TipoCliFor, IdCliFor)");
            comando.Append("SELECT @data as DataCompetenza, @data as DataRegistrazione, DareIniziale as ImportoDareVB, AvereIniziale as ImportoAvereVB, SaldoIniziale as Saldo, @codDivisa as CodDivisa, ");
            comando.Append("DareIniziale as ImportoDare, AvereIniziale as ImportoAvere, @commento as Commento, @codConto as CodConto, @data as DataDocumento, @commento as CommentoTesta, ");
            comando.AppendFormat("{0}.TipoCliFor, {0}.IdCliFor ", SaldiComplessivi.TableName);
            comando.AppendFormat("FROM {0} ", SaldiComplessivi.TableName);

            DataParameters parametri = new DataParameters();
            // The same date, mDataCompetenzaDal, becomes competence, registration and document
            // date. Every row gets the user's base currency, the fixed comment in both comment
            // columns and mContoDal as account code.
            parametri.Add(new DataParameter("@data", DataType.Date, mDataCompetenzaDal));
            parametri.Add(new DataParameter("@codDivisa", DataType.String, CurrentUserContext.DivisaBase(UserContext.Current)));
            parametri.Add(new DataParameter("@commento", DataType.String, "Saldo Temporaneo di Apertura"));
            parametri.Add(new DataParameter("@codConto", DataType.String, this.mContoDal));

            DataDBFactory.DBCreate().ExecuteCommand(comando.ToString(), parametri);
        }

        public DataParameters GetParametri(bool bilancioVerifica, bool Comparato)
        {
            DataParameters parametri = new DataParameters();

            // The procedure receives the first two entries of the list CodBetween returns for
            // mContoDal and mContoAl, not the raw fields. That list must hold at least two items,
            // or indexing throws.
            List<string> contiBetween = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(mContoDal, mContoAl, 20, true, "STDPianoDeiConti", "CodConto");

            if (!bilancioVerifica)
            {
                // Inverted flag: mBilancio true sends @DaSchedaContabile false.
                parametri.Add(new DataParameter("@DaSchedaContabile", DataType.Boolean, !this.mBilancio));
            }

            parametri.Add(new DataParameter("@DettaglioCliFor", DataType.Boolean, this.mDettaglioCliFor));
            parametri.Add(new DataParameter("@Definitive", DataType.Boolean, this.mDefinitive));
            parametri.Add(new DataParameter("@Provvisorie", DataType.Boolean, this.mProvvisorie));
            parametri.Add(new DataParameter("@PerCompetenza", DataType.Boolean, this.mPerCompetenza));
            parametri.Add(new DataParameter("@IncludiSaldoZero", DataType.Boolean, this.mIncludiSaldoZero));
            parametri.Add(new DataParameter("@ContoDal", DataType.String, contiBetween[0]));
            parametri.Add(new DataParameter("@ContoAl", DataType.String, contiBetween[1]));
            parametri.Add(new DataParameter("@ContiSelezionati", DataType.String, this.mContiSelezionati));
            parametri.Add(new DataParameter("@DataCompetenzaDal", DataType.Date, this.mDataCompetenzaDal));
            parametri.Add(new DataParameter("@DataCompetenzaAl", DataType.Date, this.mDataCompetenzaAl));
            parametri.Add(new DataParameter("@DataRegistrazioneDal", DataType.Date, this.mDataRegistrazioneDal));
            parametri.Add(new DataParameter("@DataRegistrazioneAl", DataType.Date, this.mDataRegistrazioneAl));
            // Computed at call time from the fields, so it reflects whichever InizializzaFiltri
            // overload ran last.
            parametri.Add(new DataParameter("@StampaSaldi", DataType.Boolean, this.StampaSaldi()));

            if (!bilancioVerifica)
            {
                parametri.Add(new DataParameter("@Divisa", DataType.String, this.mDivisa));
                parametri.Add(new DataParameter("@IdAnagrafica", DataType.Int, this.mIdAnagrafica));
                parametri.Add(new DataParameter("@TipoAnagrafica", DataType.Int, this.mTipoAnagrafica));
                // Inverted flag: report mode sends @SchedaAVideo false, screen mode true.
                parametri.Add(new DataParameter("@SchedaAVideo", DataType.Boolean, !this.mReport));
                parametri.Add(new DataParameter("@Causale", DataType.String, this.mCausale));
                parametri.Add(new DataParameter("@SaldaConto", DataType.Boolean, this.mSaldaConto));
                parametri.Add(new DataParameter("@SaldiProgressivi", DataType.Boolean, this.mSaldiProgressivi));
            }

            parametri.Add(new DataParameter("@Economici", DataType.Boolean, this.mEconomici));
            parametri.Add(new DataParameter("@Patrimoniali", DataType.Boolean, this.mPatrimoniali));
            parametri.Add(new DataParameter("@TipoBilancio", DataType.Int, this.mTipoBilancio));
            parametri.Add(new DataParameter("@TipiMovimenti", DataType.String, this.mListaOperazioni));
            parametri.Add(new DataParameter("@IncludiAperture", DataType.Boolean, this.mIncludiAperture));
            if (!bilancioVerifica)
            {
                // Always false from this method.
                parametri.Add(new DataParameter("@InternalCall", DataType.Boolean, false));
                parametri.Add(new DataParameter("@EscludiVerificate", DataType.Boolean, this.mEscludiVerificate));
            }
            parametri.Add(new DataParameter("@EscludiChiusure", DataType.Boolean, this.mEscludiChiusure));
            parametri.Add(new DataParameter("@infrannuali", DataType.Boolean, this.mInfrannuale));

            if (Comparato == true)
            {
                parametri.Add(new DataParameter("@Comparato", DataType.Boolean, this.mComparato));
                parametri.Add(new DataParameter("@DataCompetenzaPEDal", DataType.Date, this.mDataCompetenzaPEDal));
                parametri.Add(new DataParameter("@DataCompetenzaPEAl", DataType.Date, this.mDataCompetenzaPEAl));
                parametri.Add(new DataParameter("@DataRegistrazionePEDal", DataType.Date, this.mDataRegistrazionePEDal));
                parametri.Add(new DataParameter("@DataRegistrazionePEAl", DataType.Date, this.mDataRegistrazionePEAl));
            }

            return parametri;
        }

        /// <summary>
        /// The overload EseguiPreparazioneDati uses; it never sends the comparative parameters.
        /// </summary>
        public DataParameters GetParametri(bool bilancioVerifica)
        {
            return GetParametri(bilancioVerifica, false);
        }

        /// <summary>
        /// Metodo che dice se bisogna o no stampare i saldi iniziali.
        /// </summary>
        /// <returns></returns>
        private bool StampaSaldi()
        {
            // Report mode: true only for competence order with both registration dates unset. With
            // competence order but a registration start date set, the result is false.
            if (this.mReport)
            {
                return this.mPerCompetenza && DBHelper.IsNullDate(this.mDataRegistrazioneDal) && DBHelper.IsNullDate(this.mDataRegistrazioneAl);
            }
            else //caso di scheda a video
            {
                // Screen mode: four nested tests must all pass, or control falls through to return
                // false. Start and end account must be equal. Customer/supplier detail must be
                // off, or a specific IdAnagrafica given. An account code must be non-blank, or
                // SaldaConto set. Finally, competence order. E.g. ContoDal = ContoAl = "X", detail
                // off, competence order and no registration dates gives true; "X" to "Y" gives
                // false.
                if (mContoDal == mContoAl)
                {
                    if (!this.mDettaglioCliFor || this.mIdAnagrafica != 0)
                    {
                        // The two codes are equal at this point, so this passes when that code is
                        // not blank or SaldaConto is set; two empty codes need SaldaConto.
                        if (!string.IsNullOrWhiteSpace(this.mContoDal) || !string.IsNullOrWhiteSpace(this.mContoAl) || this.mSaldaConto) 
                        {
                            if (this.mPerCompetenza)
                            {
                                // mPerCompetenza is true inside this branch, so the result depends
                                // only on both registration dates equalling
                                // DBHelper.NullDateValue.
                                return !this.mPerCompetenza || (this.mDataRegistrazioneDal == DBHelper.NullDateValue && this.mDataRegistrazioneAl == DBHelper.NullDateValue);
                            }
                        }
                    }
                }
            }
                return false;
        }
    }
}
