/*
 * Builds the due-date analysis report and chooses receivable or payable mode once, in the
 * constructor. Read fills the entity with defaults: the application month and year, the posting
 * type from the company settings, and every payment type read from STDTipologiePagamento. The
 * report framework then reads that entity through GetHeaderSelection, GetFormulas, GetLocations
 * and GetRecordSelections to build header lines, formulas, stored procedure parameters and record
 * filters. GetLocations adds its values to the collection it is given. It also registers a
 * delegate that fills _RPTTMPEstratto by running the procedure named by GetSPName with that same
 * collection.
 */
using System;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using AFLicenseEnum = Pellarex.Enum;

namespace Pellarex.Scadenziari
{
    /// <summary>
    /// Due-date analysis report for receivables or payables; the mode is chosen by item name.
    /// </summary>
    public class AnalisiScadenziariEngine : InvioMailBaseReportEngine
    {
        /// <summary>
        /// True selects receivables and false payables. The header labels, the risk parameters and
        /// the AnalisiAttiva parameter depend on it, while GetRecordSelections tests mItemName
        /// instead.
        /// </summary>
        private bool mAnalisiAttiva = true;
        #region Constructors
        protected AnalisiScadenziariEngine(string itemName)
            : base(itemName)
        {
            // Any item name other than the payable one keeps the receivable mode, which is the
            // default.
            switch (itemName)
            {
                case "RptAnalisiScadAttivo":
                    mAnalisiAttiva = true;
                    break;
                case "RptAnalisiScadPassivo":
                    mAnalisiAttiva = false;
                    break;
                default:
                    break;
            }
        }
        #endregion
        #region Properties
        /// <summary>
        /// Uses an as cast, so it yields null when mEntity holds another type, and every method
        /// below dereferences it without a check.
        /// </summary>
        protected AnalisiScadenziariEntity Entity
        {
            get { return mEntity as AnalisiScadenziariEntity; }
        }
        #endregion
        #region Methods
        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> localSelections = base.GetHeaderSelection();

            // Shows the long month name for Mese followed by Anno, matching the MeseAnalisi date
            // passed in GetFormulas.
            localSelections.Add(new TextItem("Analisi scadenze {0} {1}", -1, DateUtility.NomeMeseLong(Entity.Mese), Entity.Anno.ToString()));
            if (!string.IsNullOrWhiteSpace(Entity.Categoriasoggetto))
            {
                // The same category value is labelled as a customer category for receivables and
                // as a supplier category for payables.
                if (mAnalisiAttiva)
                {
                    localSelections.Add(new TextItem("Categoria Cliente {0}", -1, Entity.Categoriasoggetto));
                }
                else
                    localSelections.Add(new TextItem("Categoria Fornitore {0}", -1, Entity.Categoriasoggetto));
            }
            // A zero id means no bank was chosen, so the line is omitted. When a bank is set, the
            // header shows its description rather than the id.
            if (Entity.BancaDitta != 0)
            {
                localSelections.Add(new TextItem("Banca Ditta {0}", -1, Entity.DescrizioneBanca));
            }
            // The same rule applies here: zero omits the line, otherwise the company name is
            // shown.
            if (Entity.IdAnagrafica != 0)
            {
                localSelections.Add(new TextItem("Anagrafica {0}", -1, Entity.RagioneSociale));
            }
            return localSelections;
        }

        protected override DataParameters GetFormulas()
        {
            DataParameters pars = base.GetFormulas();
            // The report receives the first day of the chosen month, built from Mese and Anno.
            pars.Add(new DataParameter("MeseAnalisi", DataType.Date, DateUtility.PrimoGiornoMese(Entity.Mese, Entity.Anno)));
            return pars;
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            List<Location> locations = base.GetLocations(parameters);
            // Stays 0 for any enum value that the switch below does not list.
            int stato = 0;

            // Built from the whole list loaded by PreparaListeTipologiePagamento in Read, so Read
            // must run before this method.
            string listaTipologiePagamento = UtilityContabilita.GeneraStringListaTipologiePagamento(Entity.TipologiePagamentoElenco);
            parameters.Add(new DataParameter("ListaTipologiePagamento", DataType.String, listaTipologiePagamento));

            // Both "all" options map to state 0. Receivables with TutteQuelleSelezionate are
            // further limited in GetRecordSelections.
            switch (Entity.ConsideraEffetti)
            {
                case ConsideraEffetti.Tutti:
                    stato = 0;
                    break;
                case ConsideraEffetti.TutteQuelleDiversaDaEffettoSbf:
                    stato = 0;
                    break;
                case ConsideraEffetti.SoloEffettiPresentatiScontati:
                    stato = 1;
                    break;
                case ConsideraEffetti.SoloEffettiRiemessi:
                    stato = 2;
                    break;
                default:
                    break;
            }
            // Without the commercial bills module the chosen option is ignored and the "all"
            // option is passed.
            if (LicenseHelper.IsEnabled(AFLicenseEnum.ModuliGestionali.Effetti))
            {
                parameters.Add(new DataParameter("StatoEffetto", DataType.Int, stato));
            }
            else
            {
                parameters.Add(new DataParameter("StatoEffetto", DataType.Int, ConsideraEffetti.Tutti));
            }
            // Always true here, so this report requests the summary form from the procedure.
            parameters.Add(new DataParameter("Sintetica", DataType.Boolean, true));
            // Risk evaluation applies only to receivables; payables always get false and a null
            // date.
            if (mAnalisiAttiva)
            {
                parameters.Add(new DataParameter("ValutaRischio", DataType.Boolean, Entity.ValutaRischio));
                parameters.Add(new DataParameter("DataValutazioneRischio", DataType.Date, Entity.DataRischio));
            }
            else
            {
                parameters.Add(new DataParameter("ValutaRischio", DataType.Boolean, false));
                parameters.Add(new DataParameter("DataValutazioneRischio", DataType.Date, DBHelper.NullDateValue));
            }
            // These three flags are fixed for this report: it is not an internal call, not a
            // distinta, and matched (pareggiate) items are excluded.
            parameters.Add(new DataParameter("InternalCall", DataType.Boolean, false));
            parameters.Add(new DataParameter("Distinta", DataType.Boolean, false));
            parameters.Add(new DataParameter("EscludiPareggiate", DataType.Boolean, true));
            // Definitive postings are included for DefinitivaPerDefinitiva or Entrambe.
            // Provisional ones also need the module licence, otherwise they are always excluded.
            parameters.Add(new DataParameter("Definitive", DataType.Boolean, Entity.TipoPrimeNote == TipoPrimaNota.Definitiva || Entity.TipoPrimeNote == TipoPrimaNota.Tutte));
            parameters.Add(new DataParameter("AnalisiAttiva", DataType.Boolean, mAnalisiAttiva));
            if (LicenseHelper.IsEnabled(AFLicenseEnum.ModuliGestionali.PrimeNoteProvvisorie))
            {
                parameters.Add(new DataParameter("Provvisorie", DataType.Boolean, Entity.TipoPrimeNote == TipoPrimaNota.Provvisoria || Entity.TipoPrimeNote == TipoPrimaNota.Tutte));
            }
            else
            {
                parameters.Add(new DataParameter("Provvisorie", DataType.Boolean, false));
            }
            // Empty strings are passed for the account code and the currency filter.
            parameters.Add(new DataParameter("CodContoAnagrafico", DataType.String, string.Empty));
            parameters.Add(new DataParameter("CodDivisaFiltro", DataType.String, string.Empty));

            // The delegate captures the parameters object itself, not a copy. It runs only when
            // the framework calls FillReportTable and then sees every parameter added to that
            // object up to that moment.
            locations.Add(new Pellarex.EstroAF.Engines.Location
            {
                ReportTable = "_RPTTMPEstratto",
                FillReportTable = delegate
                {
                    // Each fill creates its own DataDB instance.
                    DataDB db = DataDBFactory.DBCreate();
                    db.ExecuteStoredProc(GetSPName(), parameters);
                }
            });


            return locations;
        }
        protected override DataParameters GetRecordSelections()
        {
            DataParameters retval = base.GetRecordSelections();
            // Payment types flagged Effetto are excluded only for the receivable report with the
            // "all selected" option.
            if (mItemName == "RptAnalisiScadAttivo" && Entity.ConsideraEffetti == ConsideraEffetti.Tutti)
            {
                retval.Add(new DataParameter(
                "Effetto", "Effetto", "STDTipologiePagamento",
                DataType.Boolean, Operator.Equal, false));
            }
        
            return retval;
        }
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // Must be assigned first, because the Entity property reads mEntity and every line
            // below writes through it.
            mEntity = base.Read(param);

            // Year and month default to the application date, not the system clock.
            Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;
            Entity.Mese = (short)UserContext.Current.DataApplicazione.Month;

            // Partita and Divisa are reset to empty on each Read.
            Entity.Partita = string.Empty;
            Entity.Divisa = string.Empty;

            // The company settings are read for the AlbeTor instance, and only
            // ConsideraProvvisorie is used here.
            ParametriAzienda parametri = AlbeTorCommon.GetParametriAzienda(AlbeTor);
            // The company setting decides whether provisional postings are included by default.
            if (parametri.ConsideraProvvisorie)
            {
                Entity.TipoPrimeNote = TipoPrimaNota.Tutte;
            }
            else
            {
                Entity.TipoPrimeNote = TipoPrimaNota.Definitiva;
            }
            // Runs after base.Read so that Entity already exists. It fills the list that
            // GetLocations later turns into ListaTipologiePagamento.
            PreparaListeTipologiePagamento();
            return mEntity;
        }
        
        /// <summary>
        /// Subclasses can override this to fill _RPTTMPEstratto from another stored procedure with
        /// the same parameters.
        /// </summary>
        protected virtual string GetSPName()
        {
            return "COGScadenzeLimiteDataDocumento";
        }
        private void PreparaListeTipologiePagamento()
        {
            DataDB db = DataDBFactory.DBCreate();
            // The query has no filter, so every payment type is loaded, and string.Format has no
            // arguments to insert.
            string sqlText = string.Format(@"SELECT IdTipologiaPagamento, Descrizione FROM STDTipologiePagamento");
            List<Common.RigaTipologiaPagamento> lenght = db.ExecuteRead<List<Common.RigaTipologiaPagamento>>(sqlText);
            // The rows read from the database are wrapped in an ObservableList and replace any
            // previous list on the entity.
            Entity.TipologiePagamentoElenco = new ObservableList<RigaTipologiaPagamento>(lenght);
        }
        #endregion
    }
}
