/*
 * Drives the edit card for a production phase record. OnInit sets up the controls: lookup views,
 * masks, browser starting points, browser filter callbacks and value limits. OnDataLoaded then
 * derives read-only states and display values from the loaded entity. OnDataChanged and
 * OnDataSlaveChanged handle edits: they fill dependent fields from lookups made through
 * mServerCommand, keep the GeneraDettagli and RilavorazioneQualita flags mutually exclusive, and
 * recompute unit conversion factors. The unit grid stores one conversion factor per row;
 * LeggiColonneUnbound splits it into a base/secondary quantity pair on load, and
 * OnDataSlaveChanged folds the pair back into the factor when a quantity is edited. Actions open
 * related cards or a modal for extended language descriptions, and after a duplicate the user can
 * choose to carry price lists over.
 */
using System;
using System.Collections.Generic;
using Pellarex;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Tabelle;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Holds no field values of its own: every value is read from and written to Entity, and the
    /// descriptor properties only change how the card's fields look and behave.
    /// </summary>
    public class AnagraficaFasiManager : UIManagerBase
    {
        #region Controls

        /// <summary>
        /// The four purchase and four sale discount fields are driven as two groups: AbilitaSconti
        /// unlocks the first N of each group, and ImpostaLimitiPercentuali bounds all eight to
        /// 0–100.
        /// </summary>
        public NumericControlDescriptor PercScontoAcquisto1 { get; protected set; }
        public NumericControlDescriptor PercScontoAcquisto2 { get; protected set; }
        public NumericControlDescriptor PercScontoAcquisto3 { get; protected set; }
        public NumericControlDescriptor PercScontoAcquisto4 { get; protected set; }
        public NumericControlDescriptor PercScontoVendita1 { get; protected set; }
        public NumericControlDescriptor PercScontoVendita2 { get; protected set; }
        public NumericControlDescriptor PercScontoVendita3 { get; protected set; }
        public NumericControlDescriptor PercScontoVendita4 { get; protected set; }
        public CodeControlDescriptor ContropartitaAcquisti { get; protected set; }
        public CodeControlDescriptor ContropartitaVendite { get; protected set; }
        public CodeControlDescriptor CodUnMisBase { get; protected set; }
        public CodeControlDescriptor FornitorePreferenziale { get; protected set; }
        /// <summary>
        /// Moving between rows of this grid redraws the conversion example through
        /// RigheUnitaMisura_CurrentPositionChanged, which OnInit wires up.
        /// </summary>
        public GridControlDescriptor RigheUnitaMisura { get; protected set; }
        public ControlDescriptor FattoreConversioneVariabile { get; protected set; }
        public NumericControlDescriptor QtaUnitaMisura { get; protected set; }
        public GridControlDescriptor DescrizioniLingua { get; protected set; }
        public CodeControlDescriptor DescrizioniLingua_Lingua { get; protected set; }
        public CodeControlDescriptor AnagraficaFasiInterne_Macchina { get; protected set; }
        public CodeControlDescriptor AnagraficaFasiInterne_Personale { get; protected set; }
        /// <summary>
        /// The four time fields are masked in OnInit and are editable only while
        /// ConsideraCostiOrari is set in their own section (see AbilitaTempi).
        /// </summary>
        public TextControlDescriptor AnagraficaFasiInterne_TempoLavorazione { get; protected set; }
        public TextControlDescriptor AnagraficaFasiInterne_TempoManodopera { get; protected set; }
        public CodeControlDescriptor AnagraficaFasiAttrezzaggio_Macchina { get; protected set; }
        public CodeControlDescriptor AnagraficaFasiAttrezzaggio_Personale { get; protected set; }
        public TextControlDescriptor AnagraficaFasiAttrezzaggio_TempoLavorazione { get; protected set; }
        public TextControlDescriptor AnagraficaFasiAttrezzaggio_TempoManodopera { get; protected set; }
        public CodeControlDescriptor ContoAnaliticoCommessa { get; protected set; }
        public CodeControlDescriptor ContoAnaliticoCdc { get; protected set; }
        public CodeControlDescriptor CodSottoCDCAcq { get; protected set; }
        public CodeControlDescriptor CentroDiCosto { get; protected set; }
        public CodeControlDescriptor CodIva { get; protected set; }
        /// <summary>
        /// GeneraDettagli and Rilavorazione lock each other, both on load and on edit. FlagFluida
        /// is editable only for VersatoreSospensione phases that have no IdFluida yet.
        /// </summary>
        public ControlDescriptor GeneraDettagli { get; protected set; }
        public ControlDescriptor Rilavorazione { get; protected set; }
        public ControlDescriptor FlagFluida { get; protected set; }
        public CodeControlDescriptor ContoAnaliticoCommessaRicavo { get; protected set; }
        public CodeControlDescriptor ContoAnaliticoCdcRicavo { get; protected set; }

        #endregion

        #region Commands

        /// <summary>
        /// Created in OnInit. Every lookup in the change handlers and the modal entity in
        /// DescrizioneLingua go through its AlbeTor or GetEntity.
        /// </summary>
        protected CardCommand mServerCommand;

        #endregion

        #region Entity

        /// <summary>
        /// Casts the base entity on every read, so an entity of any other type throws
        /// InvalidCastException here.
        /// </summary>
        public AnagraficaFasiEntity Entity
        {
            get { return (AnagraficaFasiEntity)mEntity; }
        }

        #endregion

        #region Init

        public AnagraficaFasiManager() : base()
        {
        }

        /// <summary>
        /// The filter callbacks assigned here run each time their browser opens, so they read the
        /// entity values current at that moment rather than those at init.
        /// </summary>
        public override void OnInit()
        {
            mServerCommand = base.CreateCommand<CardCommand>();

            CodUnMisBase.ViewName = "UnitaMisura";

            // Both counter-account fields get the same account mask from the current user context,
            // the same view and the same browser start.
            ContropartitaAcquisti.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            ContropartitaAcquisti.ViewName = "PianoDeiContiSoloSottoconti";
            ContropartitaAcquisti.BrowserStart = UIUtility.BrowserStartPDC;

            ContropartitaVendite.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            ContropartitaVendite.ViewName = "PianoDeiContiSoloSottoconti";
            ContropartitaVendite.BrowserStart = UIUtility.BrowserStartPDC;

            FornitorePreferenziale.ViewName = "AnagraficaTerzisti";
            FornitorePreferenziale.BrowserStart = UIUtility.BrowserStartAnagrafiche;

            DescrizioniLingua_Lingua.ViewName = "Lingue";

            // Each machine and operator lookup, in both the internal and the setup section, gets
            // its own filter, so each one narrows results by the CentroLavoro of its own section.
            AnagraficaFasiInterne_Macchina.ViewName = "Macchinari";
            AnagraficaFasiInterne_Macchina.BrowserFilter = AnagraficaFasiInterne_Macchina_BrowserFilter;

            AnagraficaFasiInterne_Personale.ViewName = "Operai";
            AnagraficaFasiInterne_Personale.BrowserFilter = AnagraficaFasiInterne_Personale_BrowserFilter;

            // Three pairs of digits with literal colons between them; the backslashes escape each
            // colon so the mask does not treat it as a placeholder.
            AnagraficaFasiInterne_TempoLavorazione.Mask = "00\\:00\\:00";
            AnagraficaFasiInterne_TempoManodopera.Mask = "00\\:00\\:00";

            AnagraficaFasiAttrezzaggio_Macchina.ViewName = "Macchinari";
            AnagraficaFasiAttrezzaggio_Macchina.BrowserFilter = AnagraficaFasiAttrezzaggio_Macchina_BrowserFilter;

            AnagraficaFasiAttrezzaggio_Personale.ViewName = "Operai";
            AnagraficaFasiAttrezzaggio_Personale.BrowserFilter = AnagraficaFasiAttrezzaggio_Personale_BrowserFilter;

            AnagraficaFasiAttrezzaggio_TempoLavorazione.Mask = "00\\:00\\:00";
            AnagraficaFasiAttrezzaggio_TempoManodopera.Mask = "00\\:00\\:00";

            // All four analytic account fields share ContoAnalitico_BrowserFilter. The two
            // ...Commessa fields and the two ...Cdc fields differ only in their view name.
            ContoAnaliticoCommessa.ViewName = "PianoContiAnaliticoSottCom";
            ContoAnaliticoCommessa.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            ContoAnaliticoCommessa.BrowserStart = UIUtility.BrowserStartPDCA;
            ContoAnaliticoCommessa.BrowserFilter = ContoAnalitico_BrowserFilter;

            ContoAnaliticoCdc.ViewName = "PianoContiAnaliticoSottCdc";
            ContoAnaliticoCdc.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            ContoAnaliticoCdc.BrowserStart = UIUtility.BrowserStartPDCA;
            ContoAnaliticoCdc.BrowserFilter = ContoAnalitico_BrowserFilter;

            ContoAnaliticoCommessaRicavo.ViewName = "PianoContiAnaliticoSottCom";
            ContoAnaliticoCommessaRicavo.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            ContoAnaliticoCommessaRicavo.BrowserStart = UIUtility.BrowserStartPDCA;
            ContoAnaliticoCommessaRicavo.BrowserFilter = ContoAnalitico_BrowserFilter;

            ContoAnaliticoCdcRicavo.ViewName = "PianoContiAnaliticoSottCdc";
            ContoAnaliticoCdcRicavo.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            ContoAnaliticoCdcRicavo.BrowserStart = UIUtility.BrowserStartPDCA;
            ContoAnaliticoCdcRicavo.BrowserFilter = ContoAnalitico_BrowserFilter;

            // The sub-cost-centre browser is narrowed to the chosen purchase cost centre, and the
            // field is read-only while that centre is blank.
            CodSottoCDCAcq.ViewName = "SottoCentriDiCosto";
            CodSottoCDCAcq.BrowserFilter = CodSottoCDCAcq_BrowserFilter;

            CentroDiCosto.ViewName = "CentriCosto";

            CodIva.ViewName = "AliquoteIva";
            CodIva.BrowserFilter = CodIva_BrowserFilter;

            // Without this hook the conversion example would change only on edits, not when the
            // user moves to another row.
            RigheUnitaMisura.CurrentPositionChanged = RigheUnitaMisura_CurrentPositionChanged;
            QtaUnitaMisura.MinValue = 0;
        }

        /// <summary>
        /// Runs after base.OnDataLoaded so Entity already holds the new record; every state that
        /// depends on loaded values is recomputed here.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Same rule that OnDataChanged_CentroDiCosto applies on edit.
            CodSottoCDCAcq.IsReadOnly = string.IsNullOrWhiteSpace(Entity.CentroCostoAcquisti);

            // Cross-wired on purpose: each flag locks the other. A record loaded with
            // GeneraDettagli true opens with Rilavorazione read-only.
            Rilavorazione.IsReadOnly = Entity.AnagraficaFasiInterne.GeneraDettagli;
            GeneraDettagli.IsReadOnly = Entity.AnagraficaFasiInterne.RilavorazioneQualita;
            
            // Only VersatoreSospensione phases show the "Fluida" container, and FlagFluida locks
            // once IdFluida is set. Every other type hides the container and locks the flag.
            if (Entity.TipoAttivitaFluida == Enum.TipoAttivitaFluida.VersatoreSospensione)
            {
                DynamicContainers.HiddenContainers.Remove("Fluida");
                FlagFluida.IsReadOnly =  !string.IsNullOrWhiteSpace(Entity.IdFluida);
            }
            else
            {
                DynamicContainers.HiddenContainers.Add("Fluida");
                FlagFluida.IsReadOnly = true;
            }

            AbilitaSconti();
            AbilitaTempi();
            ImpostaLimitiPercentuali();

            // An empty grid skips this block. Otherwise every row gets its quantity columns
            // rebuilt, but only row 0 drives the initial conversion example.
            if (Entity.RigheUnitaMisura.Count > 0)
            {
                LeggiColonneUnbound();
                var riga = Entity.RigheUnitaMisura[0] as RigaUnitaMisura;
                if (riga != null)
                {
                    VisualizzaEsempioConversioneUnita(riga);
                }
            }

            // Editable only when the entity enables a variable conversion factor; this is checked
            // on load only.
            FattoreConversioneVariabile.IsReadOnly = !Entity.AbilitaFattoreConversioneVariabile;
        }

        /// <summary>
        /// Only CentroCostoAcquisti and TipoFase get extra handling here; any other property change
        /// goes through the base class alone.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "CentroCostoAcquisti":
                    OnDataChanged_CentroDiCosto();
                    break;
                case "TipoFase":
                    // LineaProdotto is filled only when the AnaliticaCommesse module is licensed,
                    // the new type is Interna, and the company parameters exist and have
                    // GestisciLineaProdotto set. Switching away from Interna leaves the copied
                    // code in place.
                    if (LicenseHelper.IsEnabled(Enum.ModuliGestionali.AnaliticaCommesse))
                    {
                        if (Entity.TipoFase == Enum.TipoFaseProduzione.Interna && Entity.ParametriAziendaAnaliticaEDI != null && Entity.ParametriAziendaAnaliticaEDI.GestisciLineaProdotto)
                        {
                            Entity.LineaProdotto = Entity.ParametriAziendaAnaliticaEDI.CodLineaProdotto;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Dispatches first by the detail collection that changed (e.DataSlave), then by the edited
        /// property.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            MessageList messages = new MessageList();

            switch (e.DataSlave)
            {
                case "RigheUnitaMisura":
                    var riga = e.CurrentItem as RigaUnitaMisura;
                    // Blank columns in the row are filled with defaults on every row edit, except
                    // for the column being edited. So if a user types 0 in
                    // QuantitaUnitaMisuraBase, the 0 stays for that edit and only becomes 1 on a
                    // later edit of another column.
                    if (e.Property != "UnitaMisuraBase" && string.IsNullOrWhiteSpace(riga.UnitaMisuraBase))
                    {
                        riga.UnitaMisuraBase = Entity.UnitaMisuraBase;
                    }

                    if (e.Property != "QuantitaUnitaMisuraBase" && riga.QuantitaUnitaMisuraBase == 0)
                    {
                        riga.QuantitaUnitaMisuraBase = 1;
                    }

                    if (e.Property != "QuantitaUnitaMisuraSecondaria" && riga.QuantitaUnitaMisuraSecondaria == 0)
                    {
                        riga.QuantitaUnitaMisuraSecondaria = 1;
                    }

                    // The factor is recomputed only when one of the two quantities is edited.
                    // Editing any other column leaves FattoreConversione unchanged, even when the
                    // defaults above have just replaced a zero quantity.
                    if (e.Property == "QuantitaUnitaMisuraBase" || e.Property == "QuantitaUnitaMisuraSecondaria")
                    {
                        if (riga.QuantitaUnitaMisuraSecondaria > 0)
                        {
                            // Example: base 12 and secondary 1 give 12; base 1 and secondary 4
                            // give 0.25; base 0 typed in with secondary 1 gives 0.
                            riga.FattoreConversione = riga.QuantitaUnitaMisuraBase / riga.QuantitaUnitaMisuraSecondaria;
                        }
                        else
                        {
                            riga.FattoreConversione = 1;
                        }
                    }

                    // Runs for every row edit, not only for quantity changes, so a change of unit
                    // or unit code also shows up in the example text.
                    VisualizzaEsempioConversioneUnita(riga);

                    break;
                case "RigheLingue":
                    if (e.Property == "Lingua")
                    {
                        var rigaLingua = e.CurrentItem as RigaLingueFase;
                        if(string.IsNullOrWhiteSpace(rigaLingua.Lingua))
                        {
                            rigaLingua.DescrizioneCodLingua = string.Empty;
                        }
                        else
                        {
                            // The description is copied from the language lookup's most recent
                            // browser result, not fetched again by code.
                            rigaLingua.DescrizioneCodLingua = DescrizioniLingua_Lingua.LastBrowserResult.Description;
                        }
                    }
                    break;
                case "AnagraficaFasiInterne":
                    switch (e.Property)
                    {
                        case "CentroLavoro":
                            // Each code is resolved through mServerCommand.AlbeTor, and the result
                            // is handed to the matching Set...FasiInterne method on the entity.
                            var risCentroLavoro = Pellarex.Tabelle.AlbeTorTabelle.GetCentroLavoroResult(mServerCommand.AlbeTor, Entity.AnagraficaFasiInterne.CentroLavoro);
                            Entity.SetCentroLavoroFasiInterne(risCentroLavoro);
                            break;
                        case "Macchina":
                            var macchina = Pellarex.Tabelle.AlbeTorTabelle.GetMacchinario(mServerCommand.AlbeTor, Entity.AnagraficaFasiInterne.Macchina);
                            Entity.SetMacchinarioFasiInterne(macchina);
                            break;
                        case "Personale":
                            var personale = AlbeTorAnagrafica.GetPersonale(mServerCommand.AlbeTor, Entity.AnagraficaFasiInterne.Personale);
                            Entity.SetPersonaleFasiInterne(personale);
                            break;
                        case "ConsideraCostiOrari":
                            AbilitaTempi();
                            break;
                        case "GeneraDettagli":
                            // Turning one flag on clears the other flag and locks it. Turning it
                            // off only unlocks the other flag, which stays false.
                            if (Entity.AnagraficaFasiInterne.GeneraDettagli)
                            {
                                Rilavorazione.IsReadOnly = true;
                                Entity.AnagraficaFasiInterne.RilavorazioneQualita = false;
                            }
                            else
                            {
                                Rilavorazione.IsReadOnly = false;
                            }                     
                            break;
                        case "RilavorazioneQualita":
                            if (Entity.AnagraficaFasiInterne.RilavorazioneQualita)
                            {
                                GeneraDettagli.IsReadOnly = true;
                                Entity.AnagraficaFasiInterne.GeneraDettagli = false;
                            }
                            else
                            {
                                GeneraDettagli.IsReadOnly = false;
                            }
                            break;
                    }
                    break;
                // Mirrors the internal section, with the same lookups and AbilitaTempi call, but
                // the setup section has no GeneraDettagli/RilavorazioneQualita pairing.
                case "AnagraficaFasiAttrezzaggio":
                    switch (e.Property)
                    {
                        case "CentroLavoro":
                            var risCentroLavoro = Pellarex.Tabelle.AlbeTorTabelle.GetCentroLavoroResult(mServerCommand.AlbeTor, Entity.AnagraficaFasiAttrezzaggio.CentroLavoro);
                            Entity.SetCentroLavoroFasiAttrezzaggio(risCentroLavoro);
                            break;
                        case "Macchina":
                            var macchina = Pellarex.Tabelle.AlbeTorTabelle.GetMacchinario(mServerCommand.AlbeTor, Entity.AnagraficaFasiAttrezzaggio.Macchina);
                            Entity.SetMacchinarioFasiAttrezzaggio(macchina);
                            break;
                        case "Personale":
                            var personale = AlbeTorAnagrafica.GetPersonale(mServerCommand.AlbeTor, Entity.AnagraficaFasiAttrezzaggio.Personale);
                            Entity.SetPersonaleFasiAttrezzaggio(personale);
                            break;
                        case "ConsideraCostiOrari":
                            // AbilitaTempi refreshes the time fields of both sections, not only
                            // the section that changed.
                            AbilitaTempi();
                            break;
                    }
                    break;
            }

        }

        protected override void OnAction(string action)
        {
            // The base handling runs first; action names not listed here reach only the base
            // class.
            base.OnAction(action);

            switch (action)
            {
                case "CMDescrizioneLingua":
                    DescrizioneLingua();
                    break;
                case "ProdottiClienti":
                    ApriProdottiClientiFornitori(true);
                    break;
                case "ProdottiFornitori":
                    ApriProdottiClientiFornitori(false);
                    break;
                case "ArticoloListini":
                    ApriProdottiListini();
                    break;
            }
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

            // The question is asked only when the record has price lists. On Yes, DuplicaListini
            // is set and ProdottoDuplicato takes the current Fase. On No, both are left untouched.
            if (action == "Duplicate")
            {
                if (Entity.ListiniPresenti)
                {
                    var msg = ClientCommand.ShowUserMessage(new TextItem("Vuoi duplicare anche i listini?"), UserMessageButton.YesNo);
                    if (msg == UserMessageResult.Yes)
                    {
                        Entity.DuplicaListini = true;
                        Entity.ProdottoDuplicato = Entity.Fase;
                    }
                }
            }
        }

        protected override bool OnAllowAction(string action)
        {
            bool baseResult = base.OnAllowAction(action);
            // The three navigation actions are refused on a Deleted record. Otherwise, and for
            // every other action, the base result stands.
            if (action == "ProdottiClienti" || action == "ProdottiFornitori" || action =="ArticoloListini")
            {
                if (Entity.EntityState == CardEntityState.Deleted)
                {
                    return false;
                }
                return baseResult;
            }
            return baseResult;
        }
        #endregion

        #region Private method

        /// <summary>
        /// A change of purchase cost centre always replaces any previously chosen sub-centre. A
        /// blank centre clears it and locks the field. A filled centre loads its record and takes
        /// its SottoCentroDefault, or an empty string when that default is blank.
        /// </summary>
        private void OnDataChanged_CentroDiCosto()
        {
            CodSottoCDCAcq.IsReadOnly = string.IsNullOrWhiteSpace(Entity.CentroCostoAcquisti);

            if (!string.IsNullOrWhiteSpace(Entity.CentroCostoAcquisti))
            {
                CentroDiCosto risCentroCosto = AlbeTorAnalitica.GetCentroDiCosto(mServerCommand.AlbeTor, Entity.CentroCostoAcquisti);
                if(!string.IsNullOrWhiteSpace(risCentroCosto.SottoCentroDefault))
                {
                    Entity.SottocentroCostoAcquisti = risCentroCosto.SottoCentroDefault;
                }
                else
                {
                    Entity.SottocentroCostoAcquisti = string.Empty;
                }
            }
            else
            {
                Entity.SottocentroCostoAcquisti = string.Empty;
            }
        }

        /// <summary>
        /// When AbilitaDataFineValidita is set, the pattern joins the two named parameters with OR.
        /// An account passes if FineValidita falls on or after the user's DataApplicazione, or if
        /// it is null. Without the flag, no filter is added and every account is listed.
        /// </summary>
        private void ContoAnalitico_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaDataFineValidita)
            {
                // per scegliere i record attivi alla data
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// Adds the CodCDC filter unconditionally. A blank cost centre needs no separate guard here
        /// because the field is read-only in that case.
        /// </summary>
        private void CodSottoCDCAcq_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("CodCDC", "CodCDC", null, DataType.String, Operator.Equal, Entity.CentroCostoAcquisti));
        }

        /// <summary>
        /// Same validity-date rule as ContoAnalitico_BrowserFilter, applied to the STDIva table.
        /// </summary>
        private void CodIva_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaDataFineValidita)
            {
                // per scegliere i record attivi alla data
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDIva", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDIva", DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// A count N unlocks the first N fields and locks the rest; for example,
        /// NumeroScontiAcquisto 2 leaves purchase fields 1–2 editable and 3–4 read-only. A count
        /// outside 1–4, such as 0, matches no case and leaves the states as they were. Purchase and
        /// sale counts are handled independently.
        /// </summary>
        private void AbilitaSconti()
        {
            switch (Entity.NumeroScontiAcquisto)
            {
                case 1:
                    PercScontoAcquisto1.IsReadOnly = false;
                    PercScontoAcquisto2.IsReadOnly = true;
                    PercScontoAcquisto3.IsReadOnly = true;
                    PercScontoAcquisto4.IsReadOnly = true;
                    break;
                case 2:
                    PercScontoAcquisto1.IsReadOnly = false;
                    PercScontoAcquisto2.IsReadOnly = false;
                    PercScontoAcquisto3.IsReadOnly = true;
                    PercScontoAcquisto4.IsReadOnly = true;
                    break;
                case 3:
                    PercScontoAcquisto1.IsReadOnly = false;
                    PercScontoAcquisto2.IsReadOnly = false;
                    PercScontoAcquisto3.IsReadOnly = false;
                    PercScontoAcquisto4.IsReadOnly = true;
                    break;
                case 4:
                    PercScontoAcquisto1.IsReadOnly = false;
                    PercScontoAcquisto2.IsReadOnly = false;
                    PercScontoAcquisto3.IsReadOnly = false;
                    PercScontoAcquisto4.IsReadOnly = false;
                    break;
            }

            switch (Entity.NumeroScontiVendita)
            {
                case 1:
                    PercScontoVendita1.IsReadOnly = false;
                    PercScontoVendita2.IsReadOnly = true;
                    PercScontoVendita3.IsReadOnly = true;
                    PercScontoVendita4.IsReadOnly = true;
                    break;
                case 2:
                    PercScontoVendita1.IsReadOnly = false;
                    PercScontoVendita2.IsReadOnly = false;
                    PercScontoVendita3.IsReadOnly = true;
                    PercScontoVendita4.IsReadOnly = true;
                    break;
                case 3:
                    PercScontoVendita1.IsReadOnly = false;
                    PercScontoVendita2.IsReadOnly = false;
                    PercScontoVendita3.IsReadOnly = false;
                    PercScontoVendita4.IsReadOnly = true;
                    break;
                case 4:
                    PercScontoVendita1.IsReadOnly = false;
                    PercScontoVendita2.IsReadOnly = false;
                    PercScontoVendita3.IsReadOnly = false;
                    PercScontoVendita4.IsReadOnly = false;
                    break;
            }
        }

        /// <summary>
        /// Called on every load; the bounds are the same for all eight fields.
        /// </summary>
        private void ImpostaLimitiPercentuali()
        {
            PercScontoAcquisto1.MinValue = 0;
            PercScontoAcquisto1.MaxValue = 100;
            PercScontoAcquisto2.MinValue = 0;
            PercScontoAcquisto2.MaxValue = 100;
            PercScontoAcquisto3.MinValue = 0;
            PercScontoAcquisto3.MaxValue = 100;
            PercScontoAcquisto4.MinValue = 0;
            PercScontoAcquisto4.MaxValue = 100;

            PercScontoVendita1.MinValue = 0;
            PercScontoVendita1.MaxValue = 100;
            PercScontoVendita2.MinValue = 0;
            PercScontoVendita2.MaxValue = 100;
            PercScontoVendita3.MinValue = 0;
            PercScontoVendita3.MaxValue = 100;
            PercScontoVendita4.MinValue = 0;
            PercScontoVendita4.MaxValue = 100;
        }

        /// <summary>
        /// A section's two time fields are editable only while its ConsideraCostiOrari is true.
        /// </summary>
        private void AbilitaTempi()
        {
            AnagraficaFasiInterne_TempoLavorazione.IsReadOnly = !Entity.AnagraficaFasiInterne.ConsideraCostiOrari;
            AnagraficaFasiInterne_TempoManodopera.IsReadOnly = !Entity.AnagraficaFasiInterne.ConsideraCostiOrari;
            AnagraficaFasiAttrezzaggio_TempoLavorazione.IsReadOnly = !Entity.AnagraficaFasiAttrezzaggio.ConsideraCostiOrari;
            AnagraficaFasiAttrezzaggio_TempoManodopera.IsReadOnly = !Entity.AnagraficaFasiAttrezzaggio.ConsideraCostiOrari;
        }

        /// <summary>
        /// The current row's extended description is copied into an entity obtained from
        /// mServerCommand, and the modal is opened with it. The last argument is true only when the
        /// card's EntityState is None. A null result from the modal leaves the row unchanged.
        /// </summary>
        private void DescrizioneLingua()
        {
            RigaLingueFase rigaCorrente = DescrizioniLingua.CurrentItem as RigaLingueFase;
            var descLingua = mServerCommand.GetEntity<DescrizioneLinguaEntity>("DescrizioneLingua");
            descLingua.DescrizioneEstesa = rigaCorrente.DescrizioneEstesa;
            DescrizioneLinguaEntity descLinguaRis = ClientCommand.ShowModal<DescrizioneLinguaEntity>("DescrizioneLingua", descLingua, null, null, Entity.EntityState == CardEntityState.None);

            if (descLinguaRis != null)
            {
                rigaCorrente.DescrizioneEstesa = descLinguaRis.DescrizioneEstesa;
            }
        }

        /// <summary>
        /// Builds "base-quantity base-unit = secondary-quantity secondary-unit", formatting both
        /// quantities with the user's quantity format. The base unit comes from the entity, not the
        /// row. For example, quantities 12 and 1 give "12 &lt;base unit&gt; = 1 &lt;secondary
        /// unit&gt;".
        /// </summary>
        private void VisualizzaEsempioConversioneUnita(RigaUnitaMisura riga)
        {
            FormatInfo info = CurrentUserContext.QuantitaUnitaMisura(UserContext.Current);
            var quantitaUnitaBase =  riga.QuantitaUnitaMisuraBase.ToString(info);
            var quantitaUnitaSecondaria = riga.QuantitaUnitaMisuraSecondaria.ToString(info);
            var unitaMisuraBase = Entity.UnitaMisuraBase;
            var unitaMisuraSecondaria = riga.UnitaMisuraSecondaria;

            var testo = new TextItem("{0} {1} = {2} {3}", -1, quantitaUnitaBase, unitaMisuraBase, quantitaUnitaSecondaria, unitaMisuraSecondaria);

            Entity.EsempioConversione = testo;
        }

        /// <summary>
        /// Splits each stored factor so that one side is always 1: a factor of 6 gives 6 = 1, a
        /// factor of 0.25 gives 1 = 4, and a factor of zero or less gives 1 = 1. This is the
        /// reverse of the division in OnDataSlaveChanged, so 1 / 4 gives back 0.25. Each row's
        /// UnitaMisuraBase is also overwritten with the entity's.
        /// </summary>
        private void LeggiColonneUnbound()
        {
            foreach (var riga in Entity.RigheUnitaMisura)
            {
                if (riga.FattoreConversione >= 1)
                {
                    riga.QuantitaUnitaMisuraBase = riga.FattoreConversione;
                    riga.QuantitaUnitaMisuraSecondaria = 1;
                }
                else
                {
                    riga.QuantitaUnitaMisuraBase = 1;
                    if (riga.FattoreConversione > 0)
                    {
                        riga.QuantitaUnitaMisuraSecondaria = 1 / riga.FattoreConversione;
                    }
                    else
                    {
                        riga.QuantitaUnitaMisuraSecondaria = 1;
                    }
                }

                riga.UnitaMisuraBase = Entity.UnitaMisuraBase;
            }
        }

        /// <summary>
        /// Redraws the conversion example for the newly selected row.
        /// </summary>
        private void RigheUnitaMisura_CurrentPositionChanged(CurrentPositionArg arg)
        {
            RigaUnitaMisura riga = (RigaUnitaMisura)arg.CurrentItem;

            VisualizzaEsempioConversioneUnita(riga);
        }

        /// <summary>
        /// Both cards are opened keyed by the current Fase; the flag only chooses which card.
        /// </summary>
        private void ApriProdottiClientiFornitori(bool clienti)
        {
            if (clienti)
            {
                ClientCommand.ShowActiveCard("ProdottiClienti", Entity.Fase);
            }
            else
            {
                ClientCommand.ShowActiveCard("ProdottiFornitori", Entity.Fase);
            }
        }

        /// <summary>
        /// When the internal section has a CentroLavoro, the browser lists machines of that centre
        /// plus machines whose centre is null or empty. With no CentroLavoro, no filter is added.
        /// </summary>
        private void AnagraficaFasiInterne_Macchina_BrowserFilter(BrowserFilterArg arg)
        {
            if (!string.IsNullOrWhiteSpace(Entity.AnagraficaFasiInterne.CentroLavoro))
            {
                arg.Filters.ForceWherePattern = "(CentroLavoro OR CentroLavoroNullo OR CentroLavoroVuoto)";
                arg.Filters.Add(new DataParameter("CentroLavoro", "CodCentro", "PRDMacchinari", DataType.String, Operator.Equal, Entity.AnagraficaFasiInterne.CentroLavoro));
                arg.Filters.Add(new DataParameter("CentroLavoroNullo", "CodCentro", "PRDMacchinari", DataType.String, Operator.Equal, null));
                arg.Filters.Add(new DataParameter("CentroLavoroVuoto", "CodCentro", "PRDMacchinari", DataType.String, Operator.Equal, ""));
            }
        }

        /// <summary>
        /// Deactivated operators are always excluded. With a CentroLavoro set, the pattern ANDs
        /// that exclusion with the centre/null/empty alternatives. Without one, only the
        /// NotDisattivo parameter is added and no pattern is forced here.
        /// </summary>
        private void AnagraficaFasiInterne_Personale_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("NotDisattivo", "Disattivo", "PRDOperai", DataType.Boolean, Operator.Equal, false));

            if (!string.IsNullOrWhiteSpace(Entity.AnagraficaFasiInterne.CentroLavoro))
            {
                arg.Filters.ForceWherePattern = "NotDisattivo AND (CentroLavoro OR CentroLavoroNullo OR CentroLavoroVuoto)";
                arg.Filters.Add(new DataParameter("CentroLavoro", "CodCentro", "PRDOperai", DataType.String, Operator.Equal, Entity.AnagraficaFasiInterne.CentroLavoro));
                arg.Filters.Add(new DataParameter("CentroLavoroNullo", "CodCentro", "PRDOperai", DataType.String, Operator.Equal, null));
                arg.Filters.Add(new DataParameter("CentroLavoroVuoto", "CodCentro", "PRDOperai", DataType.String, Operator.Equal, ""));
            }
        }

        /// <summary>
        /// Same rule as the internal machine filter, read from the setup section's CentroLavoro.
        /// </summary>
        private void AnagraficaFasiAttrezzaggio_Macchina_BrowserFilter(BrowserFilterArg arg)
        {
            if (!string.IsNullOrWhiteSpace(Entity.AnagraficaFasiAttrezzaggio.CentroLavoro))
            {
                arg.Filters.ForceWherePattern = "(CentroLavoro OR CentroLavoroNullo OR CentroLavoroVuoto)";
                arg.Filters.Add(new DataParameter("CentroLavoro", "CodCentro", "PRDMacchinari", DataType.String, Operator.Equal, Entity.AnagraficaFasiAttrezzaggio.CentroLavoro));
                arg.Filters.Add(new DataParameter("CentroLavoroNullo", "CodCentro", "PRDMacchinari", DataType.String, Operator.Equal, null));
                arg.Filters.Add(new DataParameter("CentroLavoroVuoto", "CodCentro", "PRDMacchinari", DataType.String, Operator.Equal, ""));
            }
        }

        /// <summary>
        /// Same rule as the internal operator filter, read from the setup section's CentroLavoro.
        /// </summary>
        private void AnagraficaFasiAttrezzaggio_Personale_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("NotDisattivo", "Disattivo", "PRDOperai", DataType.Boolean, Operator.Equal, false));

            if (!string.IsNullOrWhiteSpace(Entity.AnagraficaFasiAttrezzaggio.CentroLavoro))
            {
                arg.Filters.ForceWherePattern = "NotDisattivo AND (CentroLavoro OR CentroLavoroNullo OR CentroLavoroVuoto)";
                arg.Filters.Add(new DataParameter("CentroLavoro", "CodCentro", "PRDOperai", DataType.String, Operator.Equal, Entity.AnagraficaFasiAttrezzaggio.CentroLavoro));
                arg.Filters.Add(new DataParameter("CentroLavoroNullo", "CodCentro", "PRDOperai", DataType.String, Operator.Equal, null));
                arg.Filters.Add(new DataParameter("CentroLavoroVuoto", "CodCentro", "PRDOperai", DataType.String, Operator.Equal, ""));
            }
        }

        /// <summary>
        /// Being virtual, a derived manager can override which card this action opens.
        /// </summary>
        protected virtual void ApriProdottiListini()
        {
            ClientCommand.ShowActiveCard("ArticoloListini", Entity.Fase);
        }

        #endregion
    }
}
