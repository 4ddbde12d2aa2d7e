/*
 * Drives an editing screen for a parcella: a grid of rows with type, service, VAT code, account,
 * analytic and accrual data, plus header amounts for withholding, INPS, INAIL, Enasarco and
 * stamps. OnInit wires lookup views and browser filters, and OnDataLoaded sets read-only flags,
 * hidden containers, hidden columns and the currency format from Entity.Parametri and
 * Entity.Impostazioni, then caches the proforma-agents flag. Each later edit reaches
 * OnDataSlaveChanged, which fills dependent row fields through AlbeTor lookups and in many cases
 * re-runs Entity.Parametri.EseguiCalcoli. On "Ok", OnBeforeAction validates the data and OnAction
 * builds Entity.Result or runs a server action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using System.Linq;
using Pellarex.EstroAF.Core;
using Pellarex.Analitica;

namespace Pellarex.Common
{
    /// <summary>
    /// Screen manager for the parcella data; it shares state with the framework only through Entity
    /// and the descriptors below, so every handler reads the current values at call time.
    /// </summary>
    public class DefinizioneDatiParcellaManager : UIManagerBase
    {
        #region declares

        /// <summary>
        /// Created in OnInit; it runs the "Ok" and "OkProformaAgenti" server actions and supplies
        /// AlbeTor to every lookup in this class, so nothing may use it before OnInit has run.
        /// </summary>
        protected ModalCommand mServerCommand;
        private const string TIPO_CASSA_ENASARCO = "TC07";
        private const string TIPO_CASSA_INPS = "TC22";
        /// <summary>
        /// Copied from Parametri.FromProformaAgenti at the end of OnDataLoaded. It gates the edit
        /// locks on the Enasarco and INPS fields, the server action run on "Ok" and whether
        /// RicalcolaEnasarco is allowed.
        /// </summary>
        private bool isFromProformaAgenti = false;

        #endregion

        #region Properties

        /// <summary>
        /// Casts the base entity on each access; if mEntity holds any other type the cast throws
        /// InvalidCastException.
        /// </summary>
        public new DefinizioneDatiParcellaEntity Entity => (DefinizioneDatiParcellaEntity)mEntity;

        /// <summary>
        /// Descriptors for single controls or groups; OnDataLoaded and AbilitaContributi toggle
        /// their IsReadOnly flags.
        /// </summary>
        public CodeControlDescriptor ScaglioneInps { get; protected set; }

        public CodeControlDescriptor ScaglioneInail { get; protected set; }

        public CodeControlDescriptor CodiciIva { get; protected set; }

        public ControlDescriptor PNIva { get; protected set; }

        public ControlDescriptor PNIvaInps { get; protected set; }

        public ControlDescriptor Importi { get; protected set; }

        public ControlDescriptor Imposta { get; protected set; }

        public ControlDescriptor DatiInps { get; protected set; }

        /// <summary>
        /// The rows grid; its per-column descriptors follow, and its hidden columns are managed by
        /// GestisciColonne and the Nascondi helpers.
        /// </summary>
        public GridControlDescriptor RigheParcella { get; protected set; }

        public CodeControlDescriptor RigheParcella_CodiceServizio { get; protected set; }

        public CodeControlDescriptor RigheParcella_Conto { get; protected set; }

        public ComboControlDescriptor RigheParcella_TipoRiga { get; protected set; }

        public CodeControlDescriptor RigheParcella_Sottocommessa { get; protected set; }

        public CodeControlDescriptor RigheParcella_Sottocentro { get; protected set; }

        public CodeControlDescriptor RigheParcella_Iva { get; protected set; }

        public CodeControlDescriptor RigheParcella_ContoAnaliticoCOM { get; protected set; }

        public CodeControlDescriptor RigheParcella_ContoAnaliticoCDC { get; protected set; }

        public CodeControlDescriptor RigheParcella_CausaleAnalitica { get; protected set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Only configures descriptors: lookup views, account masks, browser start points and
        /// callbacks. The filter callbacks receive a BrowserFilterArg and read the grid's current
        /// row when invoked, not when assigned here.
        /// </summary>
        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();

            ScaglioneInps.ViewName = "ScaglioniInps";

            ScaglioneInail.ViewName = "ScaglioneInail";

            CodiciIva.ViewName = "AliquoteIva";
            CodiciIva.BrowserFilter = CodiciIva_BrowserFilter;

            // Both account columns take their mask from the current user context; the analytic
            // ones use MaskContoAnalitica instead.
            RigheParcella_Conto.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            RigheParcella_Conto.BrowserStart = UIUtility.BrowserStartPDC;
            RigheParcella_Conto.ViewName = "PianoDeiContiSoloSottoconti";

            RigheParcella_CodiceServizio.ViewName = "AnagraficaServizi";
            RigheParcella_CodiceServizio.BrowserFilter = RigheParcella_CodiceServizio_BrowserFilter;

            // BeforeDataEdit can veto an edit through CancelMessage; AfterDelete renumbers the
            // remaining rows and recalculates totals.
            RigheParcella.BeforeDataEdit = RigheParcella_BeforeDataEdit;
            RigheParcella.AfterDelete = RigheParcella_AfterDelete;

            RigheParcella_Sottocommessa.ViewName = "SottoCommesse";
            RigheParcella_Sottocommessa.BrowserFilter = RigheParcella_Sottocommessa_BrowserFilter;

            RigheParcella_Sottocentro.ViewName = "SottoCentriDiCosto";
            RigheParcella_Sottocentro.BrowserFilter = RigheParcella_Sottocentro_BrowserFilter;

            RigheParcella_Iva.ViewName = "AliquoteIva";
            RigheParcella_Iva.BrowserFilter = RigheParcella_Iva_BrowserFilter;

            // The COM and CDC analytic account columns share one view, mask, browser start and
            // validity filter; they differ only in which row field they edit.
            RigheParcella_ContoAnaliticoCOM.ViewName = "PianoContiAnaliticoSott";
            RigheParcella_ContoAnaliticoCOM.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            RigheParcella_ContoAnaliticoCOM.BrowserStart = UIUtility.BrowserStartPDCA;
            RigheParcella_ContoAnaliticoCOM.BrowserFilter = RigheParcella_ContoAnalitico_BrowserFilter;

            RigheParcella_ContoAnaliticoCDC.ViewName = "PianoContiAnaliticoSott";
            RigheParcella_ContoAnaliticoCDC.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            RigheParcella_ContoAnaliticoCDC.BrowserStart = UIUtility.BrowserStartPDCA;
            RigheParcella_ContoAnaliticoCDC.BrowserFilter = RigheParcella_ContoAnalitico_BrowserFilter;

            RigheParcella_CausaleAnalitica.ViewName = "CausaliAnaMovCommesse";
            RigheParcella_CausaleAnalitica.BrowserFilter = RigheParcella_CausaleAnalitica_BrowserFilter;
        }

        /// <summary>
        /// Runs once the data is available; everything that depends on loaded parameters, such as
        /// read-only flags and hidden columns, is decided here rather than in OnInit.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Carries the accounting row id from the parameters onto the parcella data so the two
            // stay aligned.
            Entity.DatiParcella.IdRigaContabile = Entity.Parametri.IdRigaContabile;

            // Without an existing Parcella the XML-derived data is checked against the percipients
            // causale.
            if (Entity.Parametri.Parcella == null)
            {
                // Ho chiamato il manager dalla immissione, quindi imposto le cose come dal documento xml
                CompilaRigheDaXML();
            }

            // Container visibility must be settled before the per-control read-only flags below,
            // since it also sets the INPS and INAIL flags.
            AbilitaContributi();

            // VAT-related controls are editable only when the first-note VAT flag is on.
            PNIva.IsReadOnly = !Entity.Parametri.PrimaNotaIva;
            CodiciIva.IsReadOnly = !Entity.Parametri.PrimaNotaIva;
            // Equivalent to read-only unless both PrimaNotaIva and CalcoliManuali are true; e.g.
            // PrimaNotaIva true with CalcoliManuali false leaves Imposta read-only.
            Imposta.IsReadOnly = !Entity.Parametri.PrimaNotaIva || (Entity.Parametri.PrimaNotaIva && !Entity.DatiParcella.CalcoliManuali);
            // Amounts can be typed only in manual-calculation mode; otherwise EseguiCalcoli
            // produces them.
            Importi.IsReadOnly = !Entity.DatiParcella.CalcoliManuali;

            GestisciColonne();
            NascondiTipoRiga();
            ImpostaValuta();

            // Mi salvo il valore perchè se il valore fosse dentro il DataSlaveChanged non mi restituirebbe il giusto risultato
            ParametriDatiParcelle myParam = Entity.Parametri;
            isFromProformaAgenti = myParam.FromProformaAgenti;
        }

        /// <summary>
        /// Only runs the consistency check between the XML data and the current causale; rows
        /// themselves are not changed here.
        /// </summary>
        private void CompilaRigheDaXML()
        {
            // No XML data or no per-rate rows means there is nothing to compare.
            if (Entity.Parametri.DatiParcellaDaXml == null || Entity.Parametri.DatiParcellaDaXml.RigheContropartitaPerAliquota == null)
                return;

            MessageList msg = new MessageList();
            EffettuaControlliCongruenzaAliquoteFile(msg);

            // The check always adds a heading line first, so a count above one means at least one
            // real difference was found; a count of exactly one shows nothing.
            if (msg.Count > 1)
                ClientCommand.ShowUserMessage("Errore", msg);
        }

        /// <summary>
        /// Appends one line per difference between the percentages in the percipients causale and
        /// those read from XML. The first line is the heading, which callers use to tell whether
        /// any difference followed. Comparisons are exact decimal equality, so 20 and 20.00 match
        /// but 20 and 20.01 do not.
        /// </summary>
        private void EffettuaControlliCongruenzaAliquoteFile(MessageList msg)
        {
            if (Entity.Parametri.DatiParcellaDaXml == null || Entity.Parametri.DatiParcellaDaXml.RigheContropartitaPerAliquota == null)
                return;

            msg.Add("Alcune impostazioni sono diverse rispetto a quanto indicato nel file XML. Si consiglia di verificare la correttezza della causale percipienti utilizzata:");

            // With TipoRitenuta "RT04" the XML retention rate is compared against the causale's
            // Enasarco percentage instead of its retention percentage.
            if (Entity.Parametri.DatiParcellaDaXml.TipoRitenuta == "RT04")
            {
                 if (Entity.Impostazioni.CausalePercipientiEDI.PercentualeEnasarco != Entity.Parametri.DatiParcellaDaXml.AliquotaRitenuta)
                    msg.Add("- La percentuale Enasarco è diversa da quella indicata nel file");
            }
            else
            {
                if (Entity.Impostazioni.CausalePercipientiEDI.PercentualeRitenuta != Entity.Parametri.DatiParcellaDaXml.AliquotaRitenuta)
                    msg.Add("- La percentuale della ritenuta è diversa dalla percentuale indicata nel file");
            }


            // The XML cassa type picks which causale percentage the XML cassa rate is compared
            // with: Enasarco for TIPO_CASSA_ENASARCO, rivalsa for TIPO_CASSA_INPS, the cassa/albo
            // percentage for any other value, including null.
            switch (Entity.Parametri.DatiParcellaDaXml.TipoCassaPrevidenziale)
            {
                case TIPO_CASSA_ENASARCO: // Enasarco
                    if (Entity.Impostazioni.CausalePercipientiEDI.PercentualeEnasarco != Entity.Parametri.DatiParcellaDaXml.AliquotaCassaAlbo)
                        msg.Add("- La percentuale dell'Enasarco è diversa dalla percentuale indicata nel file");
                    break;
                case TIPO_CASSA_INPS: //Inps
                    if (Entity.Impostazioni.CausalePercipientiEDI.PercentualeRivalsaPrevidenziale != Entity.Parametri.DatiParcellaDaXml.AliquotaCassaAlbo)
                        msg.Add("- La percentuale della rivalsa è diversa dalla percentuale indicata nel file");
                    break;
                default:
                    if (Entity.Impostazioni.CausalePercipientiEDI.PercentualeCassaAlbo != Entity.Parametri.DatiParcellaDaXml.AliquotaCassaAlbo)
                        msg.Add("- La percentuale della cassa\\albo è diversa dalla percentuale indicata nel file");
                    break;
            }

            // The cassa VAT code comes from parameters, settings and parcella data;
            // GetDatiAliquotaIva fills the rate and description through the ref arguments, and the
            // rate stays 0 if nothing is filled.
            string codIvaCassa = Entity.Parametri.GetCodIvaCassa(Entity.Impostazioni, Entity.DatiParcella);
            decimal aliquotaIvaCassa = default(decimal);
            string descrIvaCassa = string.Empty;
            Entity.GetDatiAliquotaIva(codIvaCassa, ref aliquotaIvaCassa, ref descrIvaCassa);

            if (aliquotaIvaCassa != Entity.Parametri.DatiParcellaDaXml.AliquotaIvaCassa)
                msg.Add("- La percentuale dell'aliquota iva della cassa\\albo è diversa dalla percentuale indicata nel file");

            // A boolean comparison; the message reuses the percentage wording of the lines above.
            if (Entity.Impostazioni.CausalePercipientiEDI.CassaSoggRitenuta != Entity.Parametri.DatiParcellaDaXml.CassaSoggettaRitenuta)
                msg.Add("-L'indicazione se la cassa\\albo è soggetta o meno a ritenuta d'acconto è diversa dalla percentuale indicata nel file");
        }

        /// <summary>
        /// Central reaction to a single property change on the header or on a grid row. The current
        /// grid row is read first because many cases update it; those cases rely on a row being
        /// selected. Most cases end with EseguiCalcoli so totals, withholdings and the VAT summary
        /// follow the edit.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            var riga = this.RigheParcella.CurrentItem as RigaParcellaEntity;

            switch (e.Property)
            {
                // Switching manual mode flips the same read-only rules as OnDataLoaded and then
                // recomputes.
                case "CalcoliManuali":
                    Importi.IsReadOnly = !Entity.DatiParcella.CalcoliManuali;
                    Imposta.IsReadOnly = !Entity.Parametri.PrimaNotaIva || (Entity.Parametri.PrimaNotaIva && !Entity.DatiParcella.CalcoliManuali);
                    Entity.Parametri.EseguiCalcoli(Entity.DatiParcella, Entity.CastellettoIvaEDI, Entity.Impostazioni);
                    break;
                case "Articolo":
                    OnDataSlaveChanged_Articolo(riga);
                    break;
                case "TipoRiga":
                    OnDataSlaveChanged_TipoRiga(riga);
                    break;
                case "ValoreUnitario":
                    // The unit value is converted with the document exchange data into the
                    // base-currency field before head totals are refreshed, so the recalculation
                    // sees both values.
                    riga.ValoreUnitarioVB = Entity.Parametri.CambioEDI.ControvaloreVB(riga.ValoreUnitario);
                    Entity.DatiParcella.AggiornaImportiTestaParcella();
                    Entity.Parametri.EseguiCalcoli(Entity.DatiParcella, Entity.CastellettoIvaEDI, Entity.Impostazioni);
                    break;
                // A non-zero stamp amount needs a stamp account, and with PrimaNotaIva also a
                // stamp VAT code. If one is missing the user is told, Bolli is reset to 0 and the
                // break skips the recalculation.
                case "Bolli":
                    if (Entity.DatiParcella.Bolli != 0)
                    {
                        var tipoPercipienti = "";
                        // Only changes which settings tab the messages name: "Acquisti" when that
                        // module is licensed, otherwise "Percipenti".
                        if (LicenseHelper.IsEnabled(ModuliGestionali.Acquisti))
                        {
                            tipoPercipienti = "Acquisti";
                        }
                        else
                        {
                            tipoPercipienti = "Percipenti";
                        }

                        if (string.IsNullOrWhiteSpace(Entity.Impostazioni.ContoBolli))
                        {
                            ClientCommand.ShowUserMessage(new TextItem("Impostare il codice conto spese bolli nei parametri azienda, scheda {0}. Verrà utilizzato per le spese dei bolli", -1, new[] { tipoPercipienti }));
                            Entity.DatiParcella.Bolli = 0;
                            break;
                        }
                        if (Entity.Parametri.PrimaNotaIva && string.IsNullOrWhiteSpace(Entity.Impostazioni.IvaBolli))
                        {
                            ClientCommand.ShowUserMessage(new TextItem("Impostare il codice iva spese bolli nei parametri azienda, scheda {0}", -1, new[] { tipoPercipienti }));
                            Entity.DatiParcella.Bolli = 0;
                            break;
                        }
                    }
                    Entity.Parametri.EseguiCalcoli(Entity.DatiParcella, Entity.CastellettoIvaEDI, Entity.Impostazioni);
                    break;
                case "CodIva":
                    Entity.Parametri.EseguiCalcoli(Entity.DatiParcella, Entity.CastellettoIvaEDI, Entity.Impostazioni);
                    break;
                case "CodiceConto":
                    OnDataSlaveChanged_CodConto(riga);
                    break;
                case "Qta":
                    Entity.DatiParcella.AggiornaImportiTestaParcella();
                    Entity.Parametri.EseguiCalcoli(Entity.DatiParcella, Entity.CastellettoIvaEDI, Entity.Impostazioni);
                    break;
                // These header fields recompute through RunWithoutNotification, while most other
                // cases call EseguiCalcoli directly.
                case "CodiceIvaCassa":
                case "Ritenuta":
                case "Cassa":
                case "Rivalsa":
                case "CodiceIvaRivalsa":
                case "ImponibileSoggettoRitenutaAcconto":
                case "ImponibileSoggettoInps":
                case "ImponibileSoggettoEnasarco":
                case "BolliSoggettiRitenutaAcconto":
                case "BolliSoggettiInps":
                case "BolliSoggettoEnasarco":
                case "NonImponibileSoggettoRitenutaAcconto":
                case "NonImponibileSoggettoInps":
                case "NonImponibileSoggettoEnasarco":
                case "RivalsaSoggettaRitenutaAcconto":
                case "RivalsaSoggettaEnasarco":
                    RunWithoutNotification(() => Entity.Parametri.EseguiCalcoli(Entity.DatiParcella, Entity.CastellettoIvaEDI, Entity.Impostazioni));
                    break;
                case "ImponibileContributoInail":
                case "ContributoInail":
                    // The INAIL contributo is first split proportionally (last argument false),
                    // then everything is recalculated.
                    Entity.Parametri.CalcolaProporzioneContributo(Entity.DatiParcella, Entity.DatiParcella.ContributoInail, false);
                    Entity.Parametri.EseguiCalcoli(Entity.DatiParcella, Entity.CastellettoIvaEDI, Entity.Impostazioni);
                    break;
                case "ContributoEnasarcoPercipiente":
                    // Enasarco proportions are computed from the settings before the general
                    // recalculation uses them.
                    Entity.Parametri.CalcolaProporzioneEnasarco(Entity.DatiParcella, Entity.Impostazioni);
                    Entity.Parametri.EseguiCalcoli(Entity.DatiParcella, Entity.CastellettoIvaEDI, Entity.Impostazioni);
                    break;
                case "Causale":
                    OnDataChanged_Causale();
                    break;
                case "Scaglione":
                    // A new INPS bracket code reloads the bracket table into the settings before
                    // recalculating, so EseguiCalcoli uses the new rates; the INAIL case below
                    // does the same for its bracket.
                    Entity.Impostazioni.SetScaglioniInps(AlbeTorCommon.GetScaglioniInps(mServerCommand.AlbeTor, Entity.DatiParcella.Scaglione));
                    Entity.Parametri.EseguiCalcoli(Entity.DatiParcella, Entity.CastellettoIvaEDI, Entity.Impostazioni);
                    break;
                case "CodiceScaglioneInail":
                    Entity.Impostazioni.SetScaglioniInail(AlbeTorCommon.GetScaglioniInail(mServerCommand.AlbeTor, Entity.DatiParcella.CodiceScaglioneInail));
                    Entity.Parametri.EseguiCalcoli(Entity.DatiParcella, Entity.CastellettoIvaEDI, Entity.Impostazioni);
                    break;
                case "CausaleAnalitica":
                    OnDataSlaveChanged_CausaleAnalitica(riga, (string)e.OldValue);
                    break;
                case "CodiceCommessa":
                    // Picking a commessa copies its default sottocommessa onto the row; the CDC
                    // case does the same with the default sottocentro.
                    var commessaEDI = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, riga.CodiceCommessa);
                    RunWithoutNotification(() => riga.Sottocommessa = commessaEDI.SottoCommessaDefault);
                    break;
                case "CodiceCDC":
                    var centroDiCostoEDI = AlbeTorAnalitica.GetCentroDiCosto(mServerCommand.AlbeTor, riga.CodiceCDC);
                    RunWithoutNotification(() => riga.Sottocentro = centroDiCostoEDI.SottoCentroDefault);
                    break;
                case "Imposta":
                    // In manual mode the user is warned that the changed tax total must also be
                    // assigned to a VAT code in the first note; the recalculation runs in both
                    // modes.
                    if (Entity.DatiParcella.CalcoliManuali)
                    {
                        ClientCommand.ShowUserMessage("Attenzione! Il totale dell'imposta è stato modificato. Occorre imputare tale modifica anche al codice iva desiderato nella sezione iva della prima nota");
                    }
                    Entity.Parametri.EseguiCalcoli(Entity.DatiParcella, Entity.CastellettoIvaEDI, Entity.Impostazioni);
                    break;
                // For proforma agents the edit is refused and the old value is written back by
                // reflection: the property named by e.Property is looked up on the runtime type of
                // DatiParcella and set to e.OldValue. This relies on the event property name
                // matching a public property of that type.
                case "EnasarcoPercipienti":
                    if (!isFromProformaAgenti)
                    {
                        RunWithoutNotification(() => Entity.Parametri.EseguiCalcoli(Entity.DatiParcella, Entity.CastellettoIvaEDI, Entity.Impostazioni));
                    }
                    else
                    {
                        ClientCommand.ShowUserMessage("Attenzione! Non è possibile modificare i dati Enasarco");
                        RunWithoutNotification(() => Entity.DatiParcella.GetType().GetRuntimeProperty(e.Property).SetValue(Entity.DatiParcella, e.OldValue));
                    }
                    break;
                // These Enasarco fields are only locked for proforma agents; otherwise the change
                // is accepted without any recalculation.
                case "EnasarcoAzienda":
                case "ContoEnasarcoTotale":
                case "CompensoSoggettoEnasarco":
                case "ContributoEnasarcoTotale":
                    {
                        if (isFromProformaAgenti)
                        {
                            var msg = new MessageList();
                            msg.Add(new MessageItem("Non è possibile modificare i dati Enasarco", -1, e.Property));
                            ClientCommand.ShowUserMessage("Attenzione", msg);
                            RunWithoutNotification(() => Entity.DatiParcella.GetType().GetRuntimeProperty(e.Property).SetValue(Entity.DatiParcella, e.OldValue));
                        }
                        break;
                    }
                // Same lock for INPS header fields; outside proforma agents nothing else happens.
                case "ContributoAzienda":
                case "ImponibileContributo":
                    {
                        if (isFromProformaAgenti)
                        {
                            var msg = new MessageList();
                            msg.Add(new MessageItem("Non è possibile modificare i dati INPS", -1, e.Property));
                            ClientCommand.ShowUserMessage("Attenzione", msg);
                            RunWithoutNotification(() => Entity.DatiParcella.GetType().GetRuntimeProperty(e.Property).SetValue(Entity.DatiParcella, e.OldValue));
                        }
                        break;
                    }
                case "ContributoInpsPercipiente":
                    {
                        if (!isFromProformaAgenti)
                        {
                            RunWithoutNotification(() => Entity.Parametri.EseguiCalcoli(Entity.DatiParcella, Entity.CastellettoIvaEDI, Entity.Impostazioni));
                        }
                        else
                        {
                            var msg = new MessageList();
                            msg.Add(new MessageItem("Non è possibile modificare i dati INPS", -1, e.Property));
                            ClientCommand.ShowUserMessage("Attenzione", msg);
                            RunWithoutNotification(() => Entity.DatiParcella.GetType().GetRuntimeProperty(e.Property).SetValue(Entity.DatiParcella, e.OldValue));
                        }
                        break;
                    }
                // Outside proforma agents the INPS contributo is split proportionally (last
                // argument true) and recalculated inside one RunWithoutNotification call.
                case "ContributoInps":
                    {
                        if (!isFromProformaAgenti)
                        {
                            RunWithoutNotification(() =>
                            {
                                Entity.Parametri.CalcolaProporzioneContributo(Entity.DatiParcella, Entity.DatiParcella.ContributoInps, true);
                                Entity.Parametri.EseguiCalcoli(Entity.DatiParcella, Entity.CastellettoIvaEDI, Entity.Impostazioni);
                            });
                        }
                        else
                        {
                            var msg = new MessageList();
                            msg.Add(new MessageItem("Non è possibile modificare i dati INPS", -1, e.Property));
                            ClientCommand.ShowUserMessage("Attenzione", msg);
                            RunWithoutNotification(() => Entity.DatiParcella.GetType().GetRuntimeProperty(e.Property).SetValue(Entity.DatiParcella, e.OldValue));
                        }
                        break;
                    }
                // Any of the three accrual fields recomputes the others for the current row, using
                // the date-of-document competence flag.
                case "NrGiorniRateiRisconti":
                case "DataFineRateiRisconti":
                case "DataInizioRateiRisconti":
                    Entity.CalcolaCompetenzeRisconti(e.Property, Entity.Parametri.CompetenzaDaDataDocumento, riga);
                    break;
            }
        }

        /// <summary>
        /// A new row type resets the row in a fixed order: number, quantity, description, VAT code,
        /// account, account-derived data, then analytic data. The account must be set before
        /// AggiornaDatiContoContabile and AggiornaDatiContiAnalitici, since both look up
        /// riga.CodiceConto.
        /// </summary>
        private void OnDataSlaveChanged_TipoRiga(RigaParcellaEntity riga)
        {
            AssegnaNumerazioneRiga(riga);

            riga.Qta = 1;

            SetDescrizione(riga);

            // The VAT code depends on the row type and on the service's product data, looked up by
            // riga.Articolo.
            riga.CodIva = Entity.GetAliquotaIva(riga.TipoRiga, AlbeTorCommon.GetProdottiServizi(mServerCommand.AlbeTor, riga.Articolo));

            // No product data is passed here, so compensation rows get the contropartita from
            // GetContropartita with a null argument.
            SetCodiceConto(riga);

            AggiornaDatiContoContabile(riga);

            // Analytic defaults are copied from the header only when the Analitica module is
            // licensed, and before the analytic accounts are derived from them.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                SetAnalitica(riga);
                AggiornaDatiContiAnalitici(riga);
            }

            Entity.DatiParcella.AggiornaImportiTestaParcella();

            Entity.Parametri.EseguiCalcoli(Entity.DatiParcella, Entity.CastellettoIvaEDI, Entity.Impostazioni);
        }

        /// <summary>
        /// A new service code refreshes description, VAT code, account and analytic data and, for
        /// compensation rows outside the two receipt document types, a default unit price.
        /// </summary>
        private void OnDataSlaveChanged_Articolo(RigaParcellaEntity riga)
        {
            if (string.IsNullOrWhiteSpace(riga.Articolo))
            {
                riga.Descrizione = string.Empty;
            }
            else
            {
                // The description comes from the last selection made in the service-code browser,
                // not from the product lookup below.
                riga.Descrizione = RigheParcella_CodiceServizio.LastBrowserResult.Description;
            }

            var pws = AlbeTorCommon.GetProdottiServizi(mServerCommand.AlbeTor, riga.Articolo);

            // CodIva is set before GetDefaultValoreUnitario, which reads the rate of riga.CodIva,
            // so the price lookup uses the new rate.
            riga.CodIva = Entity.GetAliquotaIva(riga.TipoRiga, pws);

            // Unlike the row-type path, the product data is passed so the contropartita can depend
            // on the service.
            SetCodiceConto(riga, pws);

            AggiornaDatiContoContabile(riga);

            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                AggiornaDatiContiAnalitici(riga);
            }

            if (Entity.Parametri.TipoDocumento != TipologiaDocumento.RicevutaENonFiscale &&
                Entity.Parametri.TipoDocumento != TipologiaDocumento.RicevutaGenericaReversaleOrdinePagamento)
            {
                if (riga.TipoRiga == TipoRigaParcella.Compenso || riga.TipoRiga == TipoRigaParcella.NonImponibile)
                {
                    // A lookup that is not valid gives 0; the base-currency value and totals are
                    // then refreshed as in the ValoreUnitario case.
                    riga.ValoreUnitario = GetDefaultValoreUnitario(riga, pws.UnitaMisuraAcquisto);
                    riga.ValoreUnitarioVB = Entity.Parametri.CambioEDI.ControvaloreVB(riga.ValoreUnitario);
                    Entity.DatiParcella.AggiornaImportiTestaParcella();
                    Entity.Parametri.EseguiCalcoli(Entity.DatiParcella, Entity.CastellettoIvaEDI, Entity.Impostazioni);
                }
            }
        }

        /// <summary>
        /// Recalculation runs first, then the account-derived fields and, with Analitica licensed,
        /// the analytic accounts for the new account code.
        /// </summary>
        private void OnDataSlaveChanged_CodConto(RigaParcellaEntity riga)
        {
            Entity.Parametri.EseguiCalcoli(Entity.DatiParcella, Entity.CastellettoIvaEDI, Entity.Impostazioni);

            AggiornaDatiContoContabile(riga);

            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                AggiornaDatiContiAnalitici(riga);
            }
        }

        /// <summary>
        /// Clearing the analytic causale blanks all six analytic fields of the row; a non-blank one
        /// only re-derives the analytic accounts.
        /// </summary>
        private void OnDataSlaveChanged_CausaleAnalitica(RigaParcellaEntity riga, string oldValue)
        {
            if (string.IsNullOrWhiteSpace(riga.CausaleAnalitica))
            {
                riga.CodiceCDC = string.Empty;
                riga.Sottocentro = string.Empty;

                riga.CodiceCommessa = string.Empty;
                riga.Sottocommessa = string.Empty;

                riga.ContoAnaliticoCDC = string.Empty;
                riga.ContoAnaliticoCOM = string.Empty;
            }
            else
            {
                AggiornaDatiContiAnalitici(riga);
            }
        }

        /// <summary>
        /// A new percipients causale is loaded into the entity, then rows still missing a VAT code
        /// or account are filled and everything is recalculated. The header compensation account is
        /// reset from the causale, and compensation rows without a unit value get VAT code and
        /// account again, overwriting existing ones. Finally the XML consistency check runs against
        /// the new causale.
        /// </summary>
        private void OnDataChanged_Causale()
        {
            Entity.SetCausalePercipienti(AlbeTorCommon.GetCausaliPercipienti(mServerCommand.AlbeTor, Entity.DatiParcella.Causale), true);

            // ToList fixes the set of blank rows before they are changed; the filters pick only
            // rows with a blank VAT code or account.
            AggiornaAliquoteIva(Entity.DatiParcella.Righe.Where(r => string.IsNullOrWhiteSpace(r.CodIva)).ToList());
            AggiornaContoCompensi(Entity.DatiParcella.Righe.Where(r => string.IsNullOrWhiteSpace(r.CodiceConto)).ToList());
            Entity.Parametri.EseguiCalcoli(Entity.DatiParcella, Entity.CastellettoIvaEDI, Entity.Impostazioni);

            Entity.DatiParcella.CodiceCompensi = Entity.GetContropartita();

            // A row is selected only when it is a Compenso with ValoreUnitario exactly 0; its
            // existing VAT code and account are replaced.
            foreach (var riga in Entity.DatiParcella.Righe.Where(a => a.TipoRiga == TipoRigaParcella.Compenso && a.ValoreUnitario == 0).ToList())
            {
                riga.CodIva = Entity.GetAliquotaIva(riga.TipoRiga, AlbeTorCommon.GetProdottiServizi(mServerCommand.AlbeTor, riga.Articolo));
                SetCodiceConto(riga);
            }

            MessageList msg = new MessageList();
            EffettuaControlliCongruenzaAliquoteFile(msg);

            if (msg.Count > 1)
                ClientCommand.ShowUserMessage("Errore", msg);
        }

        /// <summary>
        /// Only "Ok" is validated here; the returned messages come from ControlliPresenzaDati, and
        /// other actions fall through to the base class.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            switch (action)
            {
                case "Ok":
                    return ControlliPresenzaDati();
            }

            return base.OnBeforeAction(action);
        }
        /// <summary>
        /// On "Ok" the result depends on the cached proforma flag. In the normal case a
        /// Magazzino-family document goes through the server action to obtain document rows, other
        /// documents build the result from local data only, and proforma agents run a different
        /// server action without setting Entity.Result.
        /// </summary>
        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Ok":
                    if (!isFromProformaAgenti)
                    {
                        if (UtilityGestionale.TipoFamiglia(Entity.Parametri.TipoDocumento) == TipoFamigliaDocumento.Magazzino)
                        {
                            var cmdResult = mServerCommand.ExecuteAction("Ok", Entity);

                            // The server result must contain an IList under "RigheDocumento"; Cast
                            // throws if an element is not a RigaDocumentoOperativoResult.
                            var righe = cmdResult.Data.Get<IList>("RigheDocumento").Cast<RigaDocumentoOperativoResult>().ToList();

                            Entity.Result = new DatiParcellaResult(Entity.DatiParcella, Entity.Impostazioni, Entity.CastellettoIvaEDI, righe);
                        }
                        else
                        {
                            Entity.Result = new DatiParcellaResult(Entity.DatiParcella, Entity.Impostazioni, Entity.CastellettoIvaEDI);
                        }
                    }
                    else
                    {
                        mServerCommand.ExecuteAction("OkProformaAgenti", Entity);
                    }
                    break;
                // The Ricalcola actions delegate to the entity; OnAllowAction enables them only in
                // manual-calculation mode.
                case "RicalcolaIrpef":
                    Entity.RicalcolaDatiIrpef();
                    break;
                case "RicalcolaInps":
                    Entity.RicalcolaDatiInps();
                    break;
                case "RicalcolaInail":
                    Entity.RicalcolaDatiInail();
                    break;
                case "RicalcolaEnasarco":
                    Entity.RicalcolaDatiEnasarco();
                    break;
            }
        }

        /// <summary>
        /// Recalculation actions are meaningful only when amounts are entered manually; Enasarco
        /// recalculation is also blocked for proforma agents, whose Enasarco data cannot be edited.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "RicalcolaIrpef":
                case "RicalcolaInps":
                case "RicalcolaInail":
                    return Entity.DatiParcella.CalcoliManuali;
                case "RicalcolaEnasarco":
                    if (!isFromProformaAgenti)
                        return Entity.DatiParcella.CalcoliManuali;
                    return false;
            }
            return base.OnAllowAction(action);
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// With validity dates enabled, only analytic accounts whose end of validity is on or after
        /// the application date, or is null, are offered. ForceWherePattern joins the two
        /// parameters below by name with OR.
        /// </summary>
        private void RigheParcella_ContoAnalitico_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR DataFineValiditaNulla)";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("DataFineValiditaNulla", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// When the parameters impose a split type, only analytic causali with that
        /// TipoRipartizione are listed; with Nessuno no filter is added.
        /// </summary>
        private void RigheParcella_CausaleAnalitica_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.Parametri.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Nessuno)
            {
                arg.Filters.Add(new DataParameter("TipoRipartizione", "TipoRipartizione", "ANACausaliMovimenti", DataType.Int, Operator.Equal, Entity.Parametri.TipoRipartoCausaleAnalitica));
            }
        }

        /// <summary>
        /// Renumbers the rows that are not Deleted, e.g. rows 1, 2, 3 with row 2 deleted become 1
        /// and 2, then refreshes head totals and recalculates.
        /// </summary>
        private void RigheParcella_AfterDelete(AfterDeleteArg obj)
        {
            AggiornaNumerazioneRighe(Entity.DatiParcella.Righe.Where(r => r.State != EntityState.Deleted).ToList());

            Entity.DatiParcella.AggiornaImportiTestaParcella();
            Entity.Parametri.EseguiCalcoli(Entity.DatiParcella, Entity.CastellettoIvaEDI, Entity.Impostazioni);
        }

        /// <summary>
        /// Vetoes grid edits by setting CancelMessage. The modified-row check does not return, so a
        /// later matching rule replaces its message; e.g. a modified row with TipoRiga Nessuno,
        /// when ValoreUnitario is edited, shows the message asking to select the row type.
        /// </summary>
        private void RigheParcella_BeforeDataEdit(BeforeDataEditArg arg)
        {
            var riga = RigheParcella.CurrentItem as RigaParcellaEntity;

            if (riga.RigaModificata)
            {
                arg.CancelMessage = new TextItem("Riga modificata dal documento");
            }
            // Identity, price and accounting columns stay locked until a row type is chosen.
            if ((arg.Property == "ValoreUnitario" || arg.Property == "CodiceCommessa" ||
                 arg.Property == "CodIva" || arg.Property == "CodiceConto" ||
                 arg.Property == "Descrizione" || arg.Property == "Articolo" ||
                 arg.Property == "CodiceCDC") &&
                 riga.TipoRiga == TipoRigaParcella.Nessuno)
            {
                arg.CancelMessage = new TextItem("Campo non editabile: Selezionare il Tipo Riga");
                return;
            }
            else if (((arg.Property == "NrGiorniRateiRisconti" ||
                    arg.Property == "DataFineRateiRisconti" ||
                    arg.Property == "DataInizioRateiRisconti") &&
                    !riga.GeneraRateiRisconti))
            {
                arg.CancelMessage = new TextItem("Campo non editabile");
                return;
            }
            else if (arg.Property == "ContoAnaliticoCDC" && !riga.GeneraMovCdc)
            {
                arg.CancelMessage = new TextItem("Impossibile modificare i dati analitici: il conto contabile non genera analitica per CDC");
                return;
            }
            else if (arg.Property == "ContoAnaliticoCOM" && !riga.GeneraMovCommessa)
            {
                arg.CancelMessage = new TextItem("Impossibile modificare i dati analitici: il conto contabile non genera analitica per Commessa");
            }
        }

        /// <summary>
        /// Same validity filter as the analytic accounts, but against the STDIva table and the
        /// registration date instead of the application date.
        /// </summary>
        private void CodiciIva_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDIva", DataType.Date, Operator.GreatEqual, Entity.Parametri.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDIva", DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// Limits services to the current row's type once one is chosen; with Nessuno every service
        /// is listed.
        /// </summary>
        private void RigheParcella_CodiceServizio_BrowserFilter(BrowserFilterArg arg)
        {
            RigaParcellaEntity riga = this.RigheParcella.CurrentItem as RigaParcellaEntity;

            if (riga.TipoRiga != TipoRigaParcella.Nessuno)
            {
                arg.Filters.Add(new DataParameter("TipoRigaParcella", "TipoRigaParcella", null, DataType.Int, Operator.Equal, riga.TipoRiga));
            }
        }

        /// <summary>
        /// Sottocommesse are restricted to the row's commessa when one is set; the sottocentro
        /// filter below does the same for the CDC.
        /// </summary>
        private void RigheParcella_Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            RigaParcellaEntity riga = this.RigheParcella.CurrentItem as RigaParcellaEntity;

            if (!string.IsNullOrWhiteSpace(riga.CodiceCommessa))
            {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, riga.CodiceCommessa));
            }
        }

        private void RigheParcella_Sottocentro_BrowserFilter(BrowserFilterArg arg)
        {
            RigaParcellaEntity riga = this.RigheParcella.CurrentItem as RigaParcellaEntity;

            if (!string.IsNullOrWhiteSpace(riga.CodiceCDC))
            {
                arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", DataType.String, Operator.Equal, riga.CodiceCDC));
            }
        }

        /// <summary>
        /// Builds the where pattern piece by piece. With validity dates and a NonImponibile row it
        /// becomes "(DataFineValidita OR FineValiditaNulla)AND TipoIva "; with only the validity
        /// dates, just the parenthesised part; with only the row type, "TipoIva "; with neither, an
        /// empty pattern.
        /// </summary>
        private void RigheParcella_Iva_BrowserFilter(BrowserFilterArg arg)
        {
            RigaParcellaEntity riga = this.RigheParcella.CurrentItem as RigaParcellaEntity;

            var whereVce = string.Empty;

            if (Entity.AbilitaGestioneDateValidita)
            {
                whereVce = "(DataFineValidita OR FineValiditaNulla)";


                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDIva", DataType.Date, Operator.GreatEqual, Entity.Parametri.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDIva", DataType.Date, Operator.Equal, null));
            }

            if (Entity.AbilitaGestioneDateValidita && riga.TipoRiga == TipoRigaParcella.NonImponibile)
                whereVce += "AND ";

            if (riga.TipoRiga == TipoRigaParcella.NonImponibile)
            {
                whereVce += "TipoIva ";
                // For NonImponibile rows the browser excludes VAT codes whose TipoIva is
                // NonImponibile.
                arg.Filters.Add(new DataParameter("TipoIva", "TipoIva", null, DataType.Int, Operator.NotEqual, TipoIva.NonImponibile));
            }

            arg.Filters.ForceWherePattern = whereVce;
        }

        /// <summary>
        /// Looks up the chart-of-accounts entry of the row's account and lets the entity copy its
        /// data; accrual defaults from that account are applied only with the RateiRisconti module
        /// licensed.
        /// </summary>
        private void AggiornaDatiContoContabile(RigaParcellaEntity riga)
        {
            var pds = AlbeTorCommon.GetPianoDeiConti(mServerCommand.AlbeTor, riga.CodiceConto);
            Entity.AggiornaDatiContoContabile(riga, pds);

            if (LicenseHelper.IsEnabled(ModuliGestionali.RateiRisconti))
            {
                Entity.ImpostaRateiRisconti(riga, pds.GeneraRateiRisconti, pds.NumeroGiorniRateiRisconti);
            }
        }

        /// <summary>
        /// Assigns consecutive ids and row numbers from 1 in list order, overwriting previous
        /// values.
        /// </summary>
        private void AggiornaNumerazioneRighe(List<RigaParcellaEntity> righe)
        {
            var i = 0;

            foreach (var r in righe)
            {
                i += 1;
                r.IdRiga = i;
                r.NumeroRiga = i;
            }
        }

        /// <summary>
        /// Two row types are never offered; Compenso is hidden too when PrimaNotaIva is off.
        /// </summary>
        private void NascondiTipoRiga()
        {
            RigheParcella_TipoRiga.HiddenValues.Add((int)TipoRigaParcella.SpeseAGGIVEperAnticipoComp);
            RigheParcella_TipoRiga.HiddenValues.Add((int)TipoRigaParcella.RitenutaAcconto);

            if (!Entity.Parametri.PrimaNotaIva)
                RigheParcella_TipoRiga.HiddenValues.Add((int)TipoRigaParcella.Compenso);
        }

        /// <summary>
        /// Uses one more than the highest IdRiga among all rows, including the edited one if it is
        /// in Righe; e.g. with ids 1, 2, 3, changing the type of row 2 gives it id 4. Max throws on
        /// an empty Righe.
        /// </summary>
        private void AssegnaNumerazioneRiga(RigaParcellaEntity riga)
        {
            var maxId = Entity.DatiParcella.Righe.Max(r => r.IdRiga);
            riga.IdRiga = maxId + 1;
            riga.NumeroRiga = maxId + 1;
        }

        /// <summary>
        /// The two receipt document types hide every service, analytic and accrual column at once;
        /// other types decide column by column through the helpers, which act only for licensed
        /// modules.
        /// </summary>
        private void GestisciColonne()
        {
            if (Entity.Parametri.TipoDocumento == TipologiaDocumento.RicevutaENonFiscale ||
                Entity.Parametri.TipoDocumento == TipologiaDocumento.RicevutaGenericaReversaleOrdinePagamento)
            {
                RigheParcella.HiddenColumns.Add("Articolo");
                RigheParcella.HiddenColumns.Add("Descrizione");
                RigheParcella.HiddenColumns.Add("Qta");
                RigheParcella.HiddenColumns.Add("CodiceCommessa");
                RigheParcella.HiddenColumns.Add("Sottocommessa");
                RigheParcella.HiddenColumns.Add("CodiceCDC");
                RigheParcella.HiddenColumns.Add("Sottocentro");
                RigheParcella.HiddenColumns.Add("CausaleAnalitica");
                RigheParcella.HiddenColumns.Add("ContoAnaliticoCOM");
                RigheParcella.HiddenColumns.Add("ContoAnaliticoCDC");
                RigheParcella.HiddenColumns.Add("DataInizioRateiRisconti");
                RigheParcella.HiddenColumns.Add("DataFineRateiRisconti");
                RigheParcella.HiddenColumns.Add("NrGiorniRateiRisconti");
            }
            else
            {
                NascondiColonnaCausaleAnalitica();
                NascondiColonneANACdc();
                NascondiColonneANACom();
                NascondiColonneRateiRisconti();
            }
        }

        /// <summary>
        /// A document-specific currency format is applied only when the document currency differs
        /// from the base currency and the exchange data carries a document currency.
        /// </summary>
        private void ImpostaValuta()
        {
            if (Entity.Parametri.Divisa != CurrentUserContext.DivisaBase(UserContext.Current) && Entity.Parametri.CambioEDI != null &&
                Entity.Parametri.CambioEDI.ValutaDocumento != null)
            {
                FormatInfoList["Valuta"] = Entity.Parametri.CambioEDI.ValutaDocumento.FormatInfoValuta;
            }
        }

        /// <summary>
        /// Copies the header's commessa, CDC and analytic causale onto the row, except for the two
        /// receipt document types.
        /// </summary>
        private void SetAnalitica(RigaParcellaEntity riga)
        {
            if (Entity.Parametri.TipoDocumento != TipologiaDocumento.RicevutaENonFiscale &&
                Entity.Parametri.TipoDocumento != TipologiaDocumento.RicevutaGenericaReversaleOrdinePagamento)
            {
                riga.CodiceCommessa = Entity.Parametri.Commessa;
                riga.Sottocommessa = Entity.Parametri.Sottocommessa;
                riga.CodiceCDC = Entity.Parametri.CentroDiCosto;
                riga.Sottocentro = Entity.Parametri.Sottocentro;
                riga.CausaleAnalitica = Entity.Parametri.CodCausaleAnalitica;
            }
        }

        /// <summary>
        /// Only compensation and anticipated-expense rows get an account here; other types keep
        /// whatever account they had.
        /// </summary>
        private void SetCodiceConto(RigaParcellaEntity riga, ProdottiServizi anagraficaServizi = null)
        {
            switch (riga.TipoRiga)
            {
                case TipoRigaParcella.Compenso:
                case TipoRigaParcella.NonImponibile:
                    riga.CodiceConto = Entity.GetContropartita(anagraficaServizi);
                    break;
                case TipoRigaParcella.SpeseAnticipate:
                    riga.CodiceConto = Entity.Impostazioni.ContoSpeseAnticipate;
                    break;
            }
        }

        /// <summary>
        /// Sets a fixed localized description for the three handled types and leaves other types
        /// unchanged.
        /// </summary>
        private void SetDescrizione(RigaParcellaEntity riga)
        {
            switch (riga.TipoRiga)
            {
                case TipoRigaParcella.Compenso:
                    riga.Descrizione = new TextItem("Compenso Imponibile").ToString();
                    break;
                case TipoRigaParcella.NonImponibile:
                    riga.Descrizione = new TextItem("Compenso Non Imponibile").ToString();
                    break;
                case TipoRigaParcella.SpeseAnticipate:
                    riga.Descrizione = new TextItem("Spese Anticipate").ToString();
                    break;
            }
        }

        /// <summary>
        /// Each row's VAT code is recomputed from its type and its service's product data.
        /// </summary>
        private void AggiornaAliquoteIva(List<RigaParcellaEntity> righeParcella)
        {
            foreach (var riga in righeParcella)
            {
                riga.CodIva = Entity.GetAliquotaIva(riga.TipoRiga, AlbeTorCommon.GetProdottiServizi(mServerCommand.AlbeTor, riga.Articolo));
            }
        }

        /// <summary>
        /// For each row the contropartita is taken from its service's product data, then the
        /// account-derived and, if licensed, the analytic data are refreshed in the same order as
        /// the other account paths.
        /// </summary>
        private void AggiornaContoCompensi(List<RigaParcellaEntity> righeParcella)
        {
            foreach (var riga in righeParcella)
            {
                riga.CodiceConto = Entity.GetContropartita(AlbeTorCommon.GetProdottiServizi(mServerCommand.AlbeTor, riga.Articolo));

                AggiornaDatiContoContabile(riga);

                if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
                {
                    AggiornaDatiContiAnalitici(riga);
                }
            }
        }

        /// <summary>
        /// Effettua i controlli
        /// </summary>
        private MessageList ControlliPresenzaDati()
        {
            // Optional checks, which may open a Yes/No dialog, run only if the mandatory ones
            // produced no errors, so the user is not asked to confirm amounts on data that will be
            // rejected anyway.
            MessageList msg = CheckDatiObbligatori();

            if (!msg.HasErrors)
            {
                CheckDatiFacoltativi(msg);
            }

            return msg;
        }

        /// <summary>
        /// Controla se i dati importati dal file Xml sono stati modificati e in caso chiede una conferma prima di aggiornare
        /// </summary>
        private void CheckDatiFacoltativi(MessageList msg)
        {
            if (Entity.Parametri.DatiParcellaDaXml == null)
                return;

            var stringhe = string.Empty;
            // For "RT04" the XML retention amount is compared with the total Enasarco
            // contribution, otherwise with the computed withholding.
            if (Entity.Parametri.DatiParcellaDaXml.TipoRitenuta == "RT04")
            {
                if (Entity.Parametri.DatiParcellaDaXml.ImportoRitenuta != Entity.DatiParcella.ContributoEnasarcoTotale)
                    stringhe = "\n - Importo dell'Enasarco";
            }
            else
            {
                if (Entity.Parametri.DatiParcellaDaXml.ImportoRitenuta != Entity.DatiParcella.Ritenuta)
                    stringhe = "\n - Importo della ritenuta";
            }

            if (Entity.Parametri.DatiParcellaDaXml.ImportoTotaleDocumento != Entity.DatiParcella.TotaleDocumento)
                stringhe += "\n - Totale del documento";

            // The XML cassa amount is compared with Enasarco, rivalsa or cassa depending on the
            // cassa type, as in EffettuaControlliCongruenzaAliquoteFile.
            switch (Entity.Parametri.DatiParcellaDaXml.TipoCassaPrevidenziale)
            {
                case TIPO_CASSA_ENASARCO: // Enasarco
                    if (Entity.Parametri.DatiParcellaDaXml.ImportoContributoCassaAlbo != Entity.DatiParcella.ContributoEnasarcoTotale)
                        stringhe += "\n - Importo dell'Enasarco";
                    break;
                case TIPO_CASSA_INPS: //Inps
                    if (Entity.Parametri.DatiParcellaDaXml.ImportoContributoCassaAlbo != Entity.DatiParcella.Rivalsa)
                        stringhe += "\n - Importo della rivalsa";
                    break;
                default:
                    if (Entity.Parametri.DatiParcellaDaXml.ImportoContributoCassaAlbo != Entity.DatiParcella.Cassa)
                        stringhe += "\n - Importo della cassa";
                    break;
            }
                        
            if (!string.IsNullOrEmpty(stringhe))
            {
                var beginMessage = "Alcuni importi sono diversi rispetto a quanto indicato nel file XML:";

                if (ClientCommand.ShowUserMessage($"{beginMessage} {stringhe}\n Si vuole continuare?", UserMessageButton.YesNo) != UserMessageResult.Yes)
                    msg.Add("operazione interrotta dall'utente", MessageType.Error);
            }
        }

        /// <summary>
        /// Effettua i controlli sui dati obbligatori
        /// </summary>
        private MessageList CheckDatiObbligatori()
        {
            MessageList msg = new MessageList();

            if (Entity.DatiParcella.Righe.Where(r => String.IsNullOrWhiteSpace(r.CodIva)).Count() > 0)
                msg.Add("Esistono righe per cui non è definito il codice Iva");

            if (Entity.DatiParcella.Righe.Where(r => String.IsNullOrWhiteSpace(r.CodiceConto)).Count() > 0)
                msg.Add("Esistono righe per cui non è definito il codice Conto");

            // A row with ValoreUnitario exactly 0 counts as missing its value.
            if (Entity.DatiParcella.Righe.Where(r => r.ValoreUnitario == 0).Count() > 0)
                msg.Add("Esistono righe per cui non è stato impostato il Valore Unitario");

            if (Entity.DatiParcella.Bolli != 0 && string.IsNullOrWhiteSpace(Entity.Impostazioni.ContoBolli))
            {
                msg.Add("Impostare il codice conto spese bolli nei parametri azienda, scheda Acquisti. Verrà utilizzato per le spese dei bolli");
            }
            if (Entity.Parametri.PrimaNotaIva && Entity.DatiParcella.Bolli != 0 && string.IsNullOrWhiteSpace(Entity.Impostazioni.IvaBolli))
            {
                msg.Add("Impostare il codice iva spese bolli nei parametri azienda, scheda Acquisti");
            }

            if (!string.IsNullOrWhiteSpace(Entity.DatiParcella.CodiceScaglioneInail) && Entity.DatiParcella.ImponibileContributoInail == 0)
            {
                msg.Add("Non è stato definito un imponibile INAIL. Togliere il codice dello scaglione o definire un imponibile contributo");
            }

            // Only with Enasarco on the invoice: a non-zero company share needs the company
            // account, and a non-zero percipient share needs the total account.
            if (Entity.Impostazioni.EnasarcoFattura)
            {
                if ((Entity.DatiParcella.EnasarcoAzienda != 0 && string.IsNullOrWhiteSpace(Entity.Impostazioni.ContoEnasarcoAzienda))
                    || (Entity.DatiParcella.EnasarcoPercipienti != 0 && string.IsNullOrWhiteSpace(Entity.Impostazioni.ContoEnasarcoTotale)))
                {
                    msg.Add("Attenzione! Nei Parametri Azienda non sono stati definiti i dati Enasarco, ma il documento è soggetto ad Enasarco");
                }
            }

            if (Entity.Parametri.TipoDocumento != TipologiaDocumento.RicevutaENonFiscale &&
                Entity.Parametri.TipoDocumento != TipologiaDocumento.RicevutaGenericaReversaleOrdinePagamento)
            {
                // A row fails only when both service code and description are blank.
                if (Entity.DatiParcella.Righe.Where(r => String.IsNullOrWhiteSpace(r.Articolo) && String.IsNullOrWhiteSpace(r.Descrizione)).Count() > 0)
                    msg.Add("Non è stato definito un Codice Servizio");
            }

            if (Entity.Impostazioni.CausalePercipientiEDI.PercentualeCassaAlbo != 0 || Entity.Impostazioni.CausalePercipientiEDI.PercentualeRivalsaPrevidenziale != 0)
            {
                if (string.IsNullOrWhiteSpace(Entity.DatiParcella.CodiceCompensi))
                {
                    msg.Add(" Impostare il conto compensi. Verrà utilizzato per Cassa e Rivalsa Previdenziale");
                }
            }

            return msg;
        }

        /// <summary>
        /// Shows or hides the IRPEF, INPS and INAIL containers according to the settings and locks
        /// the matching controls when hidden. The INPS VAT control stays read-only without
        /// PrimaNotaIva even when INPS applies.
        /// </summary>
        private void AbilitaContributi()
        {
            if (Entity.Impostazioni.SoggettoRitenuta)
            {
                DynamicContainers.HiddenContainers.Remove("DatiIrpef");
            }
            else
            {
                DynamicContainers.HiddenContainers.Add("DatiIrpef");
            }

            if (Entity.Impostazioni.SoggettoInps)
            {
                DynamicContainers.HiddenContainers.Remove("DatiInps");
                ScaglioneInps.IsReadOnly = false;
                DatiInps.IsReadOnly = false;
                PNIvaInps.IsReadOnly = !Entity.Parametri.PrimaNotaIva;
            }
            else
            {
                DynamicContainers.HiddenContainers.Add("DatiInps");
                ScaglioneInps.IsReadOnly = true;
                DatiInps.IsReadOnly = true;
                PNIvaInps.IsReadOnly = true;
            }

            if (Entity.Impostazioni.SoggettoInail)
            {
                DynamicContainers.HiddenContainers.Remove("DatiInail");
                ScaglioneInail.IsReadOnly = false;
            }
            else
            {
                DynamicContainers.HiddenContainers.Add("DatiInail");
                ScaglioneInail.IsReadOnly = true;
            }
        }

        /// <summary>
        /// With Analitica licensed, the analytic causale column is shown only when the header has a
        /// causale that generates CDC or commessa movements; otherwise it is hidden. Contains
        /// checks keep the hidden list free of duplicates.
        /// </summary>
        private void NascondiColonnaCausaleAnalitica()
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                if (String.IsNullOrWhiteSpace(Entity.Parametri.CodCausaleAnalitica))
                {
                    if (!RigheParcella.HiddenColumns.Contains("CausaleAnalitica"))
                        RigheParcella.HiddenColumns.Add("CausaleAnalitica");
                }
                else if (Entity.CausaleGeneraCdc || Entity.CausaleGeneraCommesse)
                {
                    if (RigheParcella.HiddenColumns.Contains("CausaleAnalitica"))
                        RigheParcella.HiddenColumns.Remove("CausaleAnalitica");
                }
                else
                {
                    if (!RigheParcella.HiddenColumns.Contains("CausaleAnalitica"))
                        RigheParcella.HiddenColumns.Add("CausaleAnalitica");
                }
            }
        }

        /// <summary>
        /// CDC columns are shown only when CDC details are enabled, a header analytic causale is
        /// set and that causale generates CDC movements; each other case hides both columns.
        /// </summary>
        private void NascondiColonneANACdc()
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                if (!Entity.Parametri.DettagliCDC)
                {
                    if (!RigheParcella.HiddenColumns.Contains("CodiceCDC"))
                        RigheParcella.HiddenColumns.Add("CodiceCDC");

                    if (!RigheParcella.HiddenColumns.Contains("ContoAnaliticoCDC"))
                        RigheParcella.HiddenColumns.Add("ContoAnaliticoCDC");
                }
                else if (String.IsNullOrWhiteSpace(Entity.Parametri.CodCausaleAnalitica))
                {
                    if (!RigheParcella.HiddenColumns.Contains("CodiceCDC"))
                        RigheParcella.HiddenColumns.Add("CodiceCDC");

                    if (!RigheParcella.HiddenColumns.Contains("ContoAnaliticoCDC"))
                        RigheParcella.HiddenColumns.Add("ContoAnaliticoCDC");
                }
                else if (Entity.CausaleGeneraCdc)
                {
                    if (RigheParcella.HiddenColumns.Contains("CodiceCDC"))
                        RigheParcella.HiddenColumns.Remove("CodiceCDC");

                    if (RigheParcella.HiddenColumns.Contains("ContoAnaliticoCDC"))
                        RigheParcella.HiddenColumns.Remove("ContoAnaliticoCDC");
                }
                else
                {
                    if (!RigheParcella.HiddenColumns.Contains("CodiceCDC"))
                        RigheParcella.HiddenColumns.Add("CodiceCDC");

                    if (!RigheParcella.HiddenColumns.Contains("ContoAnaliticoCDC"))
                        RigheParcella.HiddenColumns.Add("ContoAnaliticoCDC");
                }
            }
        }

        /// <summary>
        /// Commessa columns follow the same rule as the CDC ones, without the details flag.
        /// </summary>
        private void NascondiColonneANACom()
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                if (String.IsNullOrWhiteSpace(Entity.Parametri.CodCausaleAnalitica))
                {
                    if (!RigheParcella.HiddenColumns.Contains("CodiceCommessa"))
                        RigheParcella.HiddenColumns.Add("CodiceCommessa");

                    if (!RigheParcella.HiddenColumns.Contains("ContoAnaliticoCOM"))
                        RigheParcella.HiddenColumns.Add("ContoAnaliticoCOM");
                }
                else if (Entity.CausaleGeneraCommesse)
                {
                    if (RigheParcella.HiddenColumns.Contains("CodiceCommessa"))
                        RigheParcella.HiddenColumns.Remove("CodiceCommessa");

                    if (RigheParcella.HiddenColumns.Contains("ContoAnaliticoCOM"))
                        RigheParcella.HiddenColumns.Remove("ContoAnaliticoCOM");
                }
                else
                {
                    if (!RigheParcella.HiddenColumns.Contains("CodiceCommessa"))
                        RigheParcella.HiddenColumns.Add("CodiceCommessa");

                    if (!RigheParcella.HiddenColumns.Contains("ContoAnaliticoCOM"))
                        RigheParcella.HiddenColumns.Add("ContoAnaliticoCOM");
                }
            }
        }

        /// <summary>
        /// Accrual columns are shown only with RateiRisconti licensed and at least one row whose
        /// account generates accruals; in every other case all three stay hidden.
        /// </summary>
        private void NascondiColonneRateiRisconti()
        {

            if (LicenseHelper.IsEnabled(ModuliGestionali.RateiRisconti))
            {
                if(Entity.DatiParcella.Righe.Count > 0 && Entity.DatiParcella.Righe.Where(a=>a.GeneraRateiRisconti).Count() > 0)
                {
                    if (RigheParcella.HiddenColumns.Contains("DataInizioRateiRisconti"))
                        RigheParcella.HiddenColumns.Remove("DataInizioRateiRisconti");
                    
                    if (RigheParcella.HiddenColumns.Contains("DataFineRateiRisconti"))
                        RigheParcella.HiddenColumns.Remove("DataFineRateiRisconti");

                    if (RigheParcella.HiddenColumns.Contains("NrGiorniRateiRisconti"))
                        RigheParcella.HiddenColumns.Remove("NrGiorniRateiRisconti");
                }
                else
                {
                    if (!RigheParcella.HiddenColumns.Contains("DataInizioRateiRisconti"))
                        RigheParcella.HiddenColumns.Add("DataInizioRateiRisconti");

                    if (!RigheParcella.HiddenColumns.Contains("DataFineRateiRisconti"))
                        RigheParcella.HiddenColumns.Add("DataFineRateiRisconti");

                    if (!RigheParcella.HiddenColumns.Contains("NrGiorniRateiRisconti"))
                        RigheParcella.HiddenColumns.Add("NrGiorniRateiRisconti");
                }
            }
            else
            {
                if (!RigheParcella.HiddenColumns.Contains("DataInizioRateiRisconti"))
                    RigheParcella.HiddenColumns.Add("DataInizioRateiRisconti");

                if (!RigheParcella.HiddenColumns.Contains("DataFineRateiRisconti"))
                    RigheParcella.HiddenColumns.Add("DataFineRateiRisconti");

                if (!RigheParcella.HiddenColumns.Contains("NrGiorniRateiRisconti"))
                    RigheParcella.HiddenColumns.Add("NrGiorniRateiRisconti");
            }
        }

        /// <summary>
        /// Asks the price lookup for the unit price of the row's service using its VAT rate,
        /// exchange data, document date, party, currency, document properties, quantity and
        /// purchase unit. An invalid result yields 0, which CheckDatiObbligatori then reports as a
        /// missing unit value.
        /// </summary>
        private decimal GetDefaultValoreUnitario(RigaParcellaEntity riga, string unitaMisura)
        {
            var aliquota = AlbeTorCommon.GetAliquotaIva(mServerCommand.AlbeTor, riga.CodIva).Aliquota;
            var pscp = AlbeTorCommon.GetPrezziProdotto(mServerCommand.AlbeTor, aliquota, Entity.Parametri.CambioEDI,
                Entity.Parametri.DataDocumento, Entity.Parametri.IdAnagrafica, Entity.Parametri.Divisa, riga.Articolo,
                Entity.Parametri.ProprietaDocumento, riga.Qta, unitaMisura);

            if (!pscp.IsValid)
                return 0;

            return pscp.ValoreUnitario;
        }

        /// <summary>
        /// Decides whether the row generates commessa and CDC movements and fills or clears the
        /// default analytic accounts. A movement needs both the account and the analytic causale to
        /// allow it; e.g. an account enabled for CDC with a causale that does not generate CDC sets
        /// GeneraMovCdc false and blanks ContoAnaliticoCDC.
        /// </summary>
        private void AggiornaDatiContiAnalitici(RigaParcellaEntity riga)
        {
            // Defaults apply when the document is a receipt type or the service lookup is not
            // valid: no register and a service article type.
            TipoArticolo tipoArticolo = TipoArticolo.Servizio;
            TipoRegistro tipoRegistro = TipoRegistro.Nessuno;

            if (Entity.Parametri.TipoDocumento != TipologiaDocumento.RicevutaENonFiscale &&
                Entity.Parametri.TipoDocumento != TipologiaDocumento.RicevutaGenericaReversaleOrdinePagamento)
            {
                tipoRegistro = TipoRegistro.Vendite;
            }

            var prodottiServizi = AlbeTorCommon.GetProdottiServizi(mServerCommand.AlbeTor, riga.Articolo);
            if (prodottiServizi.IsValid)
                tipoArticolo = prodottiServizi.TipoProdotto;

            var causale = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(mServerCommand.AlbeTor, riga.CausaleAnalitica);
            var contoCont = AlbeTorCommon.GetPianoDeiConti(mServerCommand.AlbeTor, riga.CodiceConto);
            riga.GeneraMovCommessa = contoCont.GeneraMovimentoAnaliticoCom && causale.GeneraMovimentoCommessa;
            riga.GeneraMovCdc = contoCont.GeneraMovimentoAnaliticoCDC && causale.GeneraMovimentoCentroDiCosto;

            if (riga.GeneraMovCommessa)
            {
                // The default analytic account is looked up for a Cliente party with the header
                // anagrafica, the register and article type chosen above and the row's service;
                // the CDC lookup below uses the same arguments.
                riga.ContoAnaliticoCOM = AlbeTorCommon.GetDefaultContoAnaliticoCOM(mServerCommand.AlbeTor, riga.CodiceConto, TipoAnagraficaOperativa.Cliente, tipoRegistro, null, Entity.Parametri.IdAnagrafica, null, tipoArticolo, riga.Articolo).Conto;
            }
            else
            {
                riga.ContoAnaliticoCOM = string.Empty;
            }
            if (riga.GeneraMovCdc)
            {
                riga.ContoAnaliticoCDC = AlbeTorCommon.GetDefaultContoAnaliticoCDC(mServerCommand.AlbeTor, riga.CodiceConto, TipoAnagraficaOperativa.Cliente, tipoRegistro, null, Entity.Parametri.IdAnagrafica, null, tipoArticolo, riga.Articolo).Conto;
            }
            else
            {
                riga.ContoAnaliticoCDC = string.Empty;
            }
        }
        #endregion
    }
}
