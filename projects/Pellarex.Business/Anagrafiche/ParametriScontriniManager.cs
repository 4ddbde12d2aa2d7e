/*
 * Backs the editing form for receipt and cash-register parameters. OnInit binds each lookup
 * control to a data view and, for most, a filter callback; the callbacks read the current Entity
 * each time a browser opens. OnDataChanged and OnDataSlaveChanged react to edits by filling
 * dependent deposit codes from the chosen warehouse causal and clearing choices that a
 * ListinoIvato change makes stale. They also enforce mutual exclusion among three flags:
 * VisualizzaCategorieInPuntoVendita, DecodificaBarCodeVariante and ConsentiMultilineaInCassaTouch.
 * OnInit must run before any data change, because the causal lookups use the command it creates.
 */
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Net;
using Pellarex.EstroAF.Core;

namespace Pellarex.Anagrafiche
{
    public class ParametriScontriniManager : UIManagerBase
    {
        #region MANAGERS

        /// <summary>
        /// Created in OnInit; its AlbeTor is passed to the warehouse causal lookup in
        /// OnDataChanged, so a change event arriving before OnInit would dereference null.
        /// </summary>
        protected CardCommand mServerCommand;

        #endregion

        #region CONSTRUCTORS

        public ParametriScontriniManager()
        {
        }

        #endregion

        #region PROPERTIES

        /// <summary>
        /// The `as` cast yields null when mEntity is of another type; every handler below
        /// dereferences Entity without checking, so they depend on it being a
        /// ParametriScontriniEntity.
        /// </summary>
        public ParametriScontriniEntity Entity
        {
            get { return mEntity as ParametriScontriniEntity; }
        }

        #endregion
        
        #region CONTROLS

        /// <summary>
        /// None of the control descriptors is assigned in this class, yet OnInit dereferences them
        /// without null checks, so they must already be populated when OnInit runs.
        /// </summary>
        public ControlDescriptor ReadOnly { get; protected set; }

        public CodeControlDescriptor IdListino { get; protected set; }

        public CodeControlDescriptor CodCausale { get; protected set; }

        public CodeControlDescriptor CodDep { get; protected set; }

        public CodeControlDescriptor CodCausaleCliente { get; protected set; }

        public CodeControlDescriptor CodDepCliente { get; protected set; }

        public CodeControlDescriptor CodCausaleReso { get; protected set; }

        public CodeControlDescriptor CodCausaleStorno { get; protected set; }

        public CodeControlDescriptor CodPagamento { get; protected set; }

        public CodeControlDescriptor Cassa { get; protected set; }

        public CodeControlDescriptor CassaRegistratore { get; protected set; }

        public CodeControlDescriptor SezionaleIva { get; protected set; }

        public CodeControlDescriptor BancaDefaultPOS { get; protected set; }

        public CodeControlDescriptor CodCausaleStorni { get; protected set; }

        public CodeControlDescriptor CodCausaleCorrispettivi { get; protected set; }

        public CodeControlDescriptor ProprietaFattura { get; protected set; }

        public CodeControlDescriptor ProprietaFatturaAccompagnatoria { get; protected set; }

        public CodeControlDescriptor ProprietaDDT { get; protected set; }

        public ComboControlDescriptor TipoValoreAcquisto { get; protected set; }

        public GridControlDescriptor Casse { get; protected set; }

        public ControlDescriptor DecodificaBarCodeVariante { get; protected set; }

        public CodeControlDescriptor CodCausaleGirocontoContabile { get; protected set; }

        public CodeControlDescriptor CodCausaleStornoRegistriIva { get; protected set; }

        public ControlDescriptor VisualizzaCategorieInPuntoVendita { get; protected set; }

        #endregion

        #region PARAMETERS

        #endregion

        #region INITIALIZERS

        /// <summary>
        /// Filters are attached as delegates rather than evaluated here, so values such as
        /// Entity.ListinoIvato are read when the user opens the browser, not at initialization.
        /// </summary>
        public override void OnInit()
        {
            // Comes first so that mServerCommand is available to OnDataChanged.
            mServerCommand = CreateCommand<CardCommand>();

            ReadOnly.IsReadOnly = true;

            // The offered price lists are restricted by IdListino_BrowserFilter to those whose
            // Ivato flag equals the current ListinoIvato.
            IdListino.ViewName = "ListinoAziendaleCliente";

            IdListino.BrowserFilter = this.IdListino_BrowserFilter;

            CodCausale.ViewName = "CausaliMagazzino";

            CodCausale.BrowserFilter = this.CodCausale_BrowserFilter;

            // Deposit lookups have no filter; their values are also overwritten by OnDataChanged
            // when the matching causal changes.
            CodDep.ViewName = "Depositi";

            CodCausaleCliente.ViewName = "CausaliMagazzino";

            CodCausaleCliente.BrowserFilter = this.CodCausaleCliente_BrowserFilter;

            CodCausaleReso.ViewName = "CausaliMagazzino";

            CodCausaleReso.BrowserFilter = this.CodCausaleReso_BrowserFilter;

            CodCausaleStorno.ViewName = "CausaliMagazzino";

            CodCausaleStorno.BrowserFilter = this.CodCausaleStorno_BrowserFilter;

            CodDepCliente.ViewName = "Depositi";

            CodPagamento.ViewName = "CondizioniPagamento";

            // Cassa and CassaRegistratore browse the same view with no filter, so both offer the
            // same set of registers.
            Cassa.ViewName = "CasseCorrispettivi";

            CassaRegistratore.ViewName = "CasseCorrispettivi";

            SezionaleIva.ViewName = "SezionaliIvaCorrispettivi";

            SezionaleIva.BrowserFilter = this.SezionaleIva_BrowserFilter;

            BancaDefaultPOS.ViewName = "BancheDitta";

            CodCausaleStorni.ViewName = "CausaliContabili";

            CodCausaleStorni.BrowserFilter = this.CodCausaleStorni_BrowserFilter;

            CodCausaleCorrispettivi.ViewName = "CausaliContabili";

            CodCausaleCorrispettivi.BrowserFilter = this.CodCausaleCorrispettivi_BrowserFilter;

            ProprietaFattura.ViewName = "ProprietaFattureEmesse";

            ProprietaFattura.BrowserFilter = this.ProprietaFattura_BrowserFilter;

            ProprietaFatturaAccompagnatoria.ViewName = "ProprietaFattureEmesse";

            ProprietaFatturaAccompagnatoria.BrowserFilter = this.ProprietaFatturaAccompagnatoria_BrowserFilter;

            ProprietaDDT.ViewName = "ProprietaDdtEmessi";

            ProprietaDDT.BrowserFilter = this.ProprietaDDT_BrowserFilter;

            CodCausaleGirocontoContabile.ViewName = "CausaliContabili";

            CodCausaleGirocontoContabile.BrowserFilter = this.CodCausaleGirocontoContabile_BrowserFilter;

            CodCausaleStornoRegistriIva.ViewName = "CausaliContabili";

            CodCausaleStornoRegistriIva.BrowserFilter = this.CodCausaleStornoRegistriIva_BrowserFilter;

            // Lets Casse_BeforeDateEdit veto edits on individual grid columns.
            Casse.BeforeDataEdit = this.Casse_BeforeDateEdit;
        }

        /// <summary>
        /// Restores the lock between the two flags after a load: whichever is true makes the other
        /// read-only. For example, DecodificaBarCodeVariante = true loads with
        /// VisualizzaCategorieInPuntoVendita locked.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            VisualizzaCategorieInPuntoVendita.IsReadOnly = Entity.DecodificaBarCodeVariante;

            DecodificaBarCodeVariante.IsReadOnly = Entity.VisualizzaCategorieInPuntoVendita;
        }

        #endregion

        #region LISTENERS

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // The base handler runs before the property-specific reactions below.
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "CodCausale":
                    // A non-blank causal is looked up, and its Deposito1 is copied into
                    // CodDeposito. A blank causal clears the deposit. For example, choosing a
                    // causal whose Deposito1 is "D1" sets CodDeposito to "D1".
                    if (!string.IsNullOrWhiteSpace(Entity.CodCausale))
                    {
                        CausaliMagazzino causale = AlbeTorCommon.GetCausaliMagazzino(mServerCommand.AlbeTor, Entity.CodCausale);

                        // If the lookup is not valid or has no Deposito1, CodDeposito keeps
                        // whatever value it already had rather than being cleared.
                        if (causale.IsValid && !string.IsNullOrWhiteSpace(causale.Deposito1))
                            Entity.CodDeposito = causale.Deposito1;
                    }
                    else
                    {
                        Entity.CodDeposito = string.Empty;
                    }
                    break;

                case "CodCausaleCliente":
                    // Same pattern as CodCausale, but it feeds CodDepositoCliente.
                    if (!string.IsNullOrWhiteSpace(Entity.CodCausaleCliente))
                    {
                        CausaliMagazzino causale = AlbeTorCommon.GetCausaliMagazzino(mServerCommand.AlbeTor, Entity.CodCausaleCliente);

                        if (causale.IsValid && !string.IsNullOrWhiteSpace(causale.Deposito1))
                            Entity.CodDepositoCliente = causale.Deposito1;
                    }
                    else
                    {
                        Entity.CodDepositoCliente = string.Empty;
                    }
                    break;

                case "CodCausaleReso":
                    // Same pattern again, feeding CodDepositoReso.
                    if (!string.IsNullOrWhiteSpace(Entity.CodCausaleReso))
                    {
                        CausaliMagazzino causale = AlbeTorCommon.GetCausaliMagazzino(mServerCommand.AlbeTor, Entity.CodCausaleReso);

                        if (causale.IsValid && !string.IsNullOrWhiteSpace(causale.Deposito1))
                            Entity.CodDepositoReso = causale.Deposito1;
                    }
                    else
                    {
                        Entity.CodDepositoReso = string.Empty;
                    }
                    break;

                // The IdListino filter and the three ProprietaFattura/DDT filters all compare
                // against ListinoIvato. Toggling it therefore resets the price list to 0 and
                // blanks the three property codes, so that none stays selected against the wrong
                // VAT mode.
                case "ListinoIvato":
                    Entity.IdListino = 0;
                    Entity.CodProprietaDDTEmesso = string.Empty;
                    Entity.CodProprietaFatturaEmessa = string.Empty;
                    Entity.CodProprietaFatturaEmessaAccompagnatoria = string.Empty;
                    break;

                case "VisualizzaCategorieInPuntoVendita":

                    // Locks DecodificaBarCodeVariante while categories are shown and unlocks it
                    // when they are hidden.
                    DecodificaBarCodeVariante.IsReadOnly = Entity.VisualizzaCategorieInPuntoVendita;

                    // Turning category display on also forces the other two flags off. Turning it
                    // off leaves them as they are.
                    if (Entity.VisualizzaCategorieInPuntoVendita)
                    {
                        Entity.DecodificaBarCodeVariante = false;

                        Entity.ConsentiMultilineaInCassaTouch = false;
                    }

                    break;

                case "DecodificaBarCodeVariante":

                    // Turning barcode variant decoding on locks category display and clears
                    // multiline. Turning it off only unlocks category display.
                    if (Entity.DecodificaBarCodeVariante)
                    {
                        VisualizzaCategorieInPuntoVendita.IsReadOnly = true;

                        Entity.ConsentiMultilineaInCassaTouch = false;
                    }
                    else
                        VisualizzaCategorieInPuntoVendita.IsReadOnly = false;

                    break;

                case "ConsentiMultilineaInCassaTouch":

                    // Multiline locks both other flags and clears DecodificaBarCodeVariante. It
                    // does not reset VisualizzaCategorieInPuntoVendita's value, only its
                    // editability. Turning multiline off unlocks both flags.
                    if (Entity.ConsentiMultilineaInCassaTouch)
                    {
                        VisualizzaCategorieInPuntoVendita.IsReadOnly = true;

                        DecodificaBarCodeVariante.IsReadOnly = true;

                        Entity.DecodificaBarCodeVariante = false;
                    }
                    else
                    {
                        VisualizzaCategorieInPuntoVendita.IsReadOnly = false;

                        DecodificaBarCodeVariante.IsReadOnly = false;
                    }
                    break;
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            // Only rows of the RigheCassa detail grid are handled. CurrentItem is cast with `as`,
            // so the code relies on the grid holding ParametriRigaCassa items.
            if (e.DataSlave == "RigheCassa")
            {
                ParametriRigaCassa riga = e.CurrentItem as ParametriRigaCassa;

                // Any of the three serial-connection fields triggers the same check.
                if (e.Property == "ModelloCassa"
                    || e.Property == "PortaCOMCassa"
                    || e.Property == "VelocitaCOMCassa")
                {
                    // Workstation is filled only when it is still blank and a real register model
                    // is chosen, so an already assigned workstation is never overwritten. Picking
                    // ModelloCassa.Nessuno leaves it blank.
                    if (string.IsNullOrWhiteSpace(riga.Workstation) && riga.ModelloCassa != ModelloCassa.Nessuno)
                    {
                        // Resolves the local host through DNS and stores the resolved HostName. A
                        // resolution failure surfaces as a SocketException from Dns.GetHostEntry.
                        var hostname = Dns.GetHostEntry("LocalHost");

                        riga.Workstation = hostname.HostName;
                    }
                }

            }

        }

        #endregion

        #region METHODS

        /// <summary>
        /// Setting CancelMessage vetoes the edit. Only the Workstation column is blocked, which
        /// makes OnDataSlaveChanged the only place shown here that fills it. Every other column
        /// passes through untouched.
        /// </summary>
        private void Casse_BeforeDateEdit(BeforeDataEditArg arg)
        {
            string dp = arg.Property;

            switch (dp)
            {
                case "Workstation":
                    arg.CancelMessage = new TextItem("Campo non editabile");

                    break;
            }
        }

        #endregion

        #region EVENTS HANDLERS

        /// <summary>
        /// Adds an equality condition on Ivato against the current ListinoIvato, read at browse
        /// time.
        /// </summary>
        private void IdListino_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter(
                    "Ivato",
                    "Ivato",
                    null,
                    DataType.Boolean,
                    Operator.Equal,
                    Entity.ListinoIvato));
        }

        /// <summary>
        /// Shows only warehouse causals with no counterparty and a negative FlagQtaDisponibile;
        /// both conditions must match.
        /// </summary>
        private void CodCausale_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter(
                "TipoControparte",
                "TipoControparte",
                null,
                DataType.Int,
                Operator.Equal,
                TipoControparte.Nessuno));

            arg.Filters.Add(new DataParameter(
                "FlagQtaDisponibile",
                "FlagQtaDisponibile",
                null,
                DataType.Int,
                Operator.Equal,
                Segno.Negativo));
        }

        /// <summary>
        /// Requires a customer counterparty, a non-empty CodBollettario and a negative
        /// FlagQtaDisponibile; all three conditions are added.
        /// </summary>
        private void CodCausaleCliente_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter(
                "TipoControparte",
                "TipoControparte",
                null,
                DataType.Int,
                Operator.Equal,
                TipoControparte.Cliente));

            arg.Filters.Add(new DataParameter(
                "CodBollettario",
                "CodBollettario",
                null,
                DataType.String,
                Operator.NotEqual,
                string.Empty));

            arg.Filters.Add(new DataParameter(
                "FlagQtaDisponibile",
                "FlagQtaDisponibile",
                null,
                DataType.Int,
                Operator.Equal,
                Segno.Negativo));
        }

        /// <summary>
        /// Keeps only causals with a positive FlagQtaDisponibile, the opposite sign from CodCausale
        /// and CodCausaleCliente.
        /// </summary>
        private void CodCausaleReso_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter(
                "FlagQtaDisponibile",
                "FlagQtaDisponibile",
                null,
                DataType.Int,
                Operator.Equal,
                Segno.Positivo));
        }

        /// <summary>
        /// Identical condition to CodCausaleReso_BrowserFilter, so both lookups offer the same
        /// causals.
        /// </summary>
        private void CodCausaleStorno_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter(
                "FlagQtaDisponibile",
                "FlagQtaDisponibile",
                null,
                DataType.Int,
                Operator.Equal,
                Segno.Positivo));
        }

        /// <summary>
        /// The conditions target COGViewCausaliContabili and keep causals on the corrispettivi
        /// register with positive VAT sign and normal operation.
        /// </summary>
        private void CodCausaleCorrispettivi_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter(
                "TipoRegIva",
                "TipoRegIva",
                "COGViewCausaliContabili",
                DataType.Int,
                Operator.Equal,
                TipoRegistro.Corrispettivi));

            filter.Filters.Add(new DataParameter(
                "SegnoIva",
                "SegnoIva",
                "COGViewCausaliContabili",
                DataType.Int,
                Operator.Equal,
                Segno.Positivo));

            filter.Filters.Add(new DataParameter(
                "Operazione",
                "Operazione",
                "COGViewCausaliContabili",
                DataType.Int,
                Operator.Equal,
                OperazioneContabile.Normale));
        }

        /// <summary>
        /// Differs from CodCausaleCorrispettivi_BrowserFilter only in negative VAT sign and the
        /// NonAggiornaIva operation, so the two lists do not overlap.
        /// </summary>
        private void CodCausaleStorni_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter(
                "TipoRegIva",
                "TipoRegIva",
                "COGViewCausaliContabili",
                DataType.Int,
                Operator.Equal,
                TipoRegistro.Corrispettivi));

            filter.Filters.Add(new DataParameter(
                "SegnoIva",
                "SegnoIva",
                "COGViewCausaliContabili",
                DataType.Int,
                Operator.Equal,
                Segno.Negativo));

            filter.Filters.Add(new DataParameter(
                "Operazione",
                "Operazione",
                "COGViewCausaliContabili",
                DataType.Int,
                Operator.Equal,
                OperazioneContabile.NonAggiornaIva));
        }

        /// <summary>
        /// The single condition keeps only accounting causals with no VAT register type.
        /// </summary>
        private void CodCausaleGirocontoContabile_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter(
                "TipoRegIva",
                "TipoRegIva",
                "COGViewCausaliContabili",
                DataType.Int,
                Operator.Equal,
                TipoRegistro.Nessuno));
        }

        /// <summary>
        /// All four conditions must hold: the corrispettivi register, a third-party operative
        /// registry type, and both DocumentoStorno and VariazioneIva equal to 1.
        /// </summary>
        private void CodCausaleStornoRegistriIva_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter(
                "TipoRegIva",
                "TipoRegIva",
                "COGViewCausaliContabili",
                DataType.Int,
                Operator.Equal,
                TipoRegistro.Corrispettivi));

            filter.Filters.Add(new DataParameter(
                "TipoAnagrafica",
                "TipoAnagrafica",
                "COGViewCausaliContabili",
                DataType.Int,
                Operator.Equal,
                TipoAnagraficaOperativa.InTerzi));

            filter.Filters.Add(new DataParameter(
                "DocumentoStorno",
                "DocumentoStorno",
                "COGViewCausaliContabili",
                DataType.Int,
                Operator.Equal,
                1));

            filter.Filters.Add(new DataParameter(
                "VariazioneIva",
                "VariazioneIva",
                "COGViewCausaliContabili",
                DataType.Int,
                Operator.Equal,
                1));
        }

        /// <summary>
        /// Virtual, unlike the other filters, so a derived manager can replace it. The year comes
        /// from the user context's application date, so the listed sections follow that date rather
        /// than the system clock.
        /// </summary>
        protected virtual void SezionaleIva_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter(
                "Anno",
                "Anno",
                null,
                DataType.Int,
                Operator.Equal,
                UserContext.Current.DataApplicazione.Year));
        }

        /// <summary>
        /// Matches TipoValoreUnitario against the current ListinoIvato and excludes accompanying
        /// invoice properties. The accompanying variant below differs only by requiring true.
        /// </summary>
        private void ProprietaFattura_BrowserFilter(BrowserFilterArg filters)
        {
            filters.Filters.Add(new DataParameter(
                "ValoreUnitario",
                "TipoValoreUnitario",
                "ATTProprieta",
                DataType.Int,
                Operator.Equal,
                Entity.ListinoIvato));

            filters.Filters.Add(new DataParameter(
                "Accompagnatoria",
                "Accompagnatoria",
                null,
                DataType.Boolean,
                Operator.Equal,
                false));
        }

        /// <summary>
        /// The same value-type condition as ProprietaFattura, but it keeps only properties flagged
        /// Accompagnatoria.
        /// </summary>
        private void ProprietaFatturaAccompagnatoria_BrowserFilter(BrowserFilterArg filters)
        {
            filters.Filters.Add(new DataParameter(
                "ValoreUnitario",
                "TipoValoreUnitario",
                "ATTProprieta",
                DataType.Int,
                Operator.Equal,
                Entity.ListinoIvato));

            filters.Filters.Add(new DataParameter(
                "Accompagnatoria",
                "Accompagnatoria",
                null,
                DataType.Boolean,
                Operator.Equal,
                true));
        }

        /// <summary>
        /// Carries only the value-type condition, so every DDT property matching ListinoIvato is
        /// offered. This is why the ListinoIvato change clears CodProprietaDDTEmesso.
        /// </summary>
        private void ProprietaDDT_BrowserFilter(BrowserFilterArg filters)
        {
            filters.Filters.Add(new DataParameter(
                "ValoreUnitario",
                "TipoValoreUnitario",
                "ATTProprieta",
                DataType.Int,
                Operator.Equal,
                Entity.ListinoIvato));
        }

        #endregion
    }
}
