/*
 * Drives the card for a production command. OnInit creates the server command and wires each
 * lookup control to its view and filter callbacks. OnDataLoaded shows or hides detail containers
 * according to the command type, and AbilitaControlli decides which controls can be edited.
 * OnDataChanged reruns AbilitaControlli when the command type, order, phase row or progress reason
 * changes; for a reason code it first reads the reason record through mServerCommand. The lookup
 * filters read the entity's current state, order and centre each time they are invoked, so the
 * choices offered narrow to match what has already been entered.
 */
namespace Pellarex.ProduzioneAvanzata
{
    using Pellarex.EstroAF;
    using Pellarex.Enum;


    /// <summary>
    /// Comando
    /// </summary>
    public class ComandoProduzioneManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit and used by OnDataChanged to reach AlbeTor when a progress reason is
        /// read, so OnInit must run before any data change.
        /// </summary>
        protected CardCommand mServerCommand;
        /// <summary>
        /// Typed view of the base mEntity; the cast throws if the card is bound to an entity of
        /// another type.
        /// </summary>
        public ComandoProduzioneEntity Entity
        {
            get { return (ComandoProduzioneEntity)mEntity; }
        }

        /// <summary> 
        /// Control Descriptor di tipo 'Ordine'  
        /// </summary>
        public CodeControlDescriptor Ordine { get; protected set; }

        /// <summary> 
        /// Control Descriptor di tipo 'Fase' 
        /// </summary>
        public CodeControlDescriptor Fase { get; protected set; }

        /// <summary> 
        /// Control Descriptor di tipo 'TipoComando'  
        /// </summary>
        public ControlDescriptor TipoComando { get; protected set; }

        /// <summary> 
        /// Control Descriptor di tipo 'EsitoPositivo' 
        /// </summary>
        public ControlDescriptor EsitoPositivo { get; protected set; }

        /// <summary> 
        /// Control Descriptor di tipo 'CausaleAvanzamento' 
        /// </summary>
        public CodeControlDescriptor CausaleAvanzamento { get; protected set; }

        /// <summary> 
        /// Control Descriptor di tipo 'DataReg'    
        /// </summary>
        public ControlDescriptor DataReg { get; protected set; }

        /// <summary> 
        /// Control Descriptor di tipo 'Centro' 
        /// </summary>
        public CodeControlDescriptor Centro { get; protected set; }

        /// <summary> 
        /// Control Descriptor di tipo 'Macchinario'  
        /// </summary>
        public CodeControlDescriptor Macchinario { get; protected set; }

        /// <summary> 
        /// Control Descriptor di tipo 'Personale'   
        /// </summary>
        public CodeControlDescriptor Personale { get; protected set; }

        /// <summary> 
        /// Control Descriptor di tipo 'QuantitaLavorata'   
        /// </summary>
        public ControlDescriptor QuantitaLavorata { get; protected set; }

        /// <summary> 
        /// Control Descriptor di tipo 'TempoLavorazione'  
        /// </summary>
        public TimeControlDescriptor TempoLavorazione { get; protected set; }

        /// <summary> 
        /// Control Descriptor di tipo 'OreLavorazione'  
        /// </summary>
        public TimeControlDescriptor OreLavorazione { get; protected set; }

        /// <summary> 
        /// Control Descriptor di tipo 'ClasseRapportiCollaudo'   
        /// </summary>
        public CodeControlDescriptor ClasseRapportiCollaudo { get; protected set; }

        /// <summary> 
        /// Control Descriptor di tipo 'Operatore' 
        /// </summary>
        public CodeControlDescriptor Operatore { get; protected set; }

        /// <summary> 
        /// Control Descriptor di tipo 'Reparto'   
        /// </summary>
        public CodeControlDescriptor Reparto { get; protected set; }

        /// <summary> 
        /// Control Descriptor di tipo 'FaseRilavorazione'  
        /// </summary>
        public CodeControlDescriptor FaseRilavorazione { get; protected set; }

        /// <cardinit>
        /// </cardinit>
        public override void OnInit()
        {
            //** begin custom code **
            base.OnInit();

            mServerCommand = CreateCommand<CardCommand>();

            // The descriptor properties are dereferenced directly after base.OnInit, so they must
            // already be assigned by then; a null one would throw here.
            Ordine.ViewName = Common.ItemName.OrdineProduzione;
            Ordine.BrowserStart = Ordine_BrowserStart;
            Ordine.BrowserFilter = Ordine_BrowserFilter;

            Fase.ViewName = Common.ItemName.AnagraficaLavorazioni;
            Fase.BrowserFilter = Fase_BrowserFilter;

            CausaleAvanzamento.ViewName = Common.ItemName.CausaliAvanzamentoFasi;

            Centro.ViewName = Common.ItemName.CentriLavoro;

            Macchinario.ViewName = Common.ItemName.Macchinari;
            Macchinario.BrowserFilter = Macchinario_BrowserFilter;

            // Personale and Operatore share the Operai view, but only Operatore gets a filter, so
            // workers flagged Disattivo can still be chosen as Personale.
            Personale.ViewName = "Operai";
            Operatore.ViewName = "Operai";
            Operatore.BrowserFilter = Operatore_BrowserFilter;

            ClasseRapportiCollaudo.ViewName = Common.ItemName.CodClasseRapportiCollaudo;
            Reparto.ViewName = Common.ItemName.RepartiAziendali;

            // Rework phases come from AnagraficaFasi, a different view from the one Fase uses, and
            // FaseRilavorazione_BrowserFilter narrows them further.
            FaseRilavorazione.ViewName = "AnagraficaFasi";
            FaseRilavorazione.BrowserFilter = FaseRilavorazione_BrowserFilter;
            //** end custom code **
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            AbilitaControlli();
            // Every listed type hides PrelievoMateriali and VersamentoProdottoFinito.
            // AvanzamentoFasi is shown only for OperationCompletion and GenericLabor, StartAndStop
            // only for the four phase and pause start/end commands, and Dettaglio only for
            // GenericLabor, ExpenseClosing and HourClosing. A type with no case leaves
            // HiddenContainers as it was.
            switch (Entity.TipoComandoProduzione)
            {
                // Generic internal commands hide all five listed containers.
                case TipoComandoProduzione.GenericoInterno:
                    DynamicContainers.HiddenContainers.Add("AvanzamentoFasi");
                    DynamicContainers.HiddenContainers.Add("StartAndStop");
                    DynamicContainers.HiddenContainers.Add("PrelievoMateriali");
                    DynamicContainers.HiddenContainers.Add("VersamentoProdottoFinito");
                    DynamicContainers.HiddenContainers.Add("Dettaglio");
                    break;

                case TipoComandoProduzione.ComandoInizioFase:
                    DynamicContainers.HiddenContainers.Add("AvanzamentoFasi");
                    DynamicContainers.HiddenContainers.Remove("StartAndStop");
                    DynamicContainers.HiddenContainers.Add("PrelievoMateriali");
                    DynamicContainers.HiddenContainers.Add("VersamentoProdottoFinito");
                    DynamicContainers.HiddenContainers.Add("Dettaglio");

                    break;

                case TipoComandoProduzione.ComandoFineFase:
                    DynamicContainers.HiddenContainers.Add("AvanzamentoFasi");
                    DynamicContainers.HiddenContainers.Remove("StartAndStop");
                    DynamicContainers.HiddenContainers.Add("PrelievoMateriali");
                    DynamicContainers.HiddenContainers.Add("VersamentoProdottoFinito");
                    DynamicContainers.HiddenContainers.Add("Dettaglio");
                    break;

                case TipoComandoProduzione.ComandoInizioPausa:
                    DynamicContainers.HiddenContainers.Add("AvanzamentoFasi");
                    DynamicContainers.HiddenContainers.Remove("StartAndStop");
                    DynamicContainers.HiddenContainers.Add("PrelievoMateriali");
                    DynamicContainers.HiddenContainers.Add("VersamentoProdottoFinito");
                    DynamicContainers.HiddenContainers.Add("Dettaglio");
                    break;

                case TipoComandoProduzione.ComandoFinePausa:
                    DynamicContainers.HiddenContainers.Add("AvanzamentoFasi");
                    DynamicContainers.HiddenContainers.Remove("StartAndStop");
                    DynamicContainers.HiddenContainers.Add("PrelievoMateriali");
                    DynamicContainers.HiddenContainers.Add("VersamentoProdottoFinito");
                    DynamicContainers.HiddenContainers.Add("Dettaglio");
                    break;

                case TipoComandoProduzione.OperationCompletion:
                    DynamicContainers.HiddenContainers.Remove("AvanzamentoFasi");
                    DynamicContainers.HiddenContainers.Add("StartAndStop");
                    DynamicContainers.HiddenContainers.Add("PrelievoMateriali");
                    DynamicContainers.HiddenContainers.Add("VersamentoProdottoFinito");
                    DynamicContainers.HiddenContainers.Add("Dettaglio");
                    break;

                // GenericLabor is the only type that shows both AvanzamentoFasi and Dettaglio.
                case TipoComandoProduzione.GenericLabor:
                    DynamicContainers.HiddenContainers.Remove("AvanzamentoFasi");
                    DynamicContainers.HiddenContainers.Add("StartAndStop");
                    DynamicContainers.HiddenContainers.Add("PrelievoMateriali");
                    DynamicContainers.HiddenContainers.Add("VersamentoProdottoFinito");
                    DynamicContainers.HiddenContainers.Remove("Dettaglio");
                    break;

                case TipoComandoProduzione.ExpenseClosing:
                    DynamicContainers.HiddenContainers.Add("AvanzamentoFasi");
                    DynamicContainers.HiddenContainers.Add("StartAndStop");
                    DynamicContainers.HiddenContainers.Add("PrelievoMateriali");
                    DynamicContainers.HiddenContainers.Add("VersamentoProdottoFinito");
                    DynamicContainers.HiddenContainers.Remove("Dettaglio");
                    break;

                case TipoComandoProduzione.HourClosing:
                    DynamicContainers.HiddenContainers.Add("AvanzamentoFasi");
                    DynamicContainers.HiddenContainers.Add("StartAndStop");
                    DynamicContainers.HiddenContainers.Add("PrelievoMateriali");
                    DynamicContainers.HiddenContainers.Add("VersamentoProdottoFinito");
                    DynamicContainers.HiddenContainers.Remove("Dettaglio");
                    break;
            }
        }

        /// <summary>
        /// Command type, progress reason, order and phase row are the inputs that AbilitaControlli
        /// depends on, so a change to any of them recomputes which controls can be edited.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case nameof(Entity.TipoComandoProduzione):
                case nameof(Entity.IdDocOrdineProduzione):
                case nameof(Entity.IdRigaFase):
                    AbilitaControlli();
                    break;

                // A reason change is handled on its own because the reason record must be reloaded
                // before the enabling rules are applied again.
                case nameof(Entity.CodCausaleAvanzamento):
                    if (!string.IsNullOrWhiteSpace(Entity.CodCausaleAvanzamento))
                    {
                        // Reads the reason record through the server command's AlbeTor, which
                        // needs mServerCommand from OnInit.
                        Produzione.CausaleAvanzamento causale = Produzione.AlbeTorProduzione.GetCausaleAvanzamento(mServerCommand.AlbeTor, Entity.CodCausaleAvanzamento);
                        // Runs before AbilitaControlli, which reads Entity.CausaleAvanzamento to
                        // decide on the time, machine, staff and rework controls.
                        Entity.SetCausaleAvanzamento(causale);
                        AbilitaControlli();
                    }
                    else
                    {
                        // A blank or whitespace code clears the reason, so AbilitaControlli takes
                        // the branch that locks the reason-dependent controls.
                        Entity.SetCausaleAvanzamento(null);
                        AbilitaControlli();
                    }
                    break;
            }
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
        }

        /// <summary>
        /// Sets IsReadOnly from the command type, its outcome and the progress reason. Order
        /// matters: the two type-specific blocks at the end run last and override the reason-driven
        /// branch. Once the command has been executed (Esito.Positivo), every control this
        /// method opens is opened only when isReadOnly is false. TipoComando is the exception,
        /// since it depends on the type alone.
        /// </summary>
        private void AbilitaControlli()
        {
            // True only once the command has a positive outcome; any other outcome leaves each
            // control editable wherever the rules below allow it.
            bool isReadOnly = Entity.EsitoComandoProduzione == Esito.Positivo;
            EsitoPositivo.IsReadOnly = isReadOnly;
            TipoComando.IsReadOnly = Entity.TipoComandoProduzione != TipoComandoProduzione.GenericoInterno; // solo i generici interni possono essere variati
            // Only OperationCompletion and GenericLabor get controls driven by the progress
            // reason; every other type falls to the else branch that locks them.
            if (Entity.TipoComandoProduzione == TipoComandoProduzione.OperationCompletion
                || Entity.TipoComandoProduzione == TipoComandoProduzione.GenericLabor)
            {
                CausaleAvanzamento.IsReadOnly = isReadOnly;
                // The order can be picked only after a reason code has been entered; this tests
                // the code string, not the loaded reason record.
                Ordine.IsReadOnly = isReadOnly || string.IsNullOrWhiteSpace(Entity.CodCausaleAvanzamento);
                Fase.IsReadOnly = isReadOnly || Entity.IdDocOrdineProduzione == 0;

                // With no reason record loaded, the else branch locks the reason-dependent
                // controls, while CausaleAvanzamento and Ordine keep the state set above so a
                // reason can still be chosen.
                if (Entity.CausaleAvanzamento != null)
                {
                    // An external phase takes no centre, machine, staff or time entry here; only
                    // the worked quantity can stay open, and only when the reason uses it.
                    if (Entity.CausaleAvanzamento.TipoFase == TipoFaseProduzione.Esterna)
                    {
                        Centro.IsReadOnly = true;
                        Macchinario.IsReadOnly = true;
                        Personale.IsReadOnly = true;
                        TempoLavorazione.IsReadOnly = true;
                        OreLavorazione.IsReadOnly = true;

                        QuantitaLavorata.IsReadOnly = isReadOnly || !Entity.CausaleAvanzamento.UtilizzaQtaLavorata;
                    }
                    else
                    {
                        // Machine entry needs machine times or costs on the reason and a phase row
                        // (IdRigaFase not 0).
                        if (Entity.CausaleAvanzamento.TempiLav || Entity.CausaleAvanzamento.CostiLav)
                        {
                            Macchinario.IsReadOnly = isReadOnly || Entity.IdRigaFase == 0;
                        }
                        else
                        {
                            Macchinario.IsReadOnly = true;
                        }

                        if (Entity.CausaleAvanzamento.TempiMan || Entity.CausaleAvanzamento.CostiMan)
                        {
                            Personale.IsReadOnly = isReadOnly;
                        }
                        else
                        {
                            Personale.IsReadOnly = true;
                        }

                        // The centre also needs a phase row; with a rework reason it is set again
                        // further down, without that check.
                        Centro.IsReadOnly = isReadOnly || Entity.IdRigaFase == 0;
                        TempoLavorazione.IsReadOnly = isReadOnly;

                        // Hours range and duration exclude each other. With TempiLav set,
                        // isReadOnly false and UtilizzaIntervalloOre true, OreLavorazione opens
                        // and TempoLavorazione locks; with UtilizzaIntervalloOre false it is the
                        // reverse. If neither TempiLav nor TempiMan is set, both stay locked.
                        if (Entity.CausaleAvanzamento.TempiLav || Entity.CausaleAvanzamento.TempiMan)
                        {
                            OreLavorazione.IsReadOnly = isReadOnly || !Entity.UtilizzaIntervalloOre;
                            TempoLavorazione.IsReadOnly = isReadOnly || Entity.UtilizzaIntervalloOre;
                        }
                        else
                        {
                            OreLavorazione.IsReadOnly = true;
                            TempoLavorazione.IsReadOnly = true;
                        }

                        QuantitaLavorata.IsReadOnly = isReadOnly || !Entity.CausaleAvanzamento.UtilizzaQtaLavorata;

                        if (Entity.CausaleAvanzamento.RilavorazioneQualita)
                        {
                            Fase.IsReadOnly = true;
                            FaseRilavorazione.IsReadOnly = false;
                        }
                        else
                        {
                            Fase.IsReadOnly = isReadOnly;
                            FaseRilavorazione.IsReadOnly = true;
                        }

                        // This block runs after the previous one and sets the final values. With a
                        // rework reason, Fase stays locked, FaseRilavorazione opens unless the
                        // command has been executed, and Centro follows isReadOnly alone.
                        // Otherwise Fase follows isReadOnly and FaseRilavorazione is locked.
                        if (Entity.CausaleAvanzamento.RilavorazioneQualita)
                        {
                            Fase.IsReadOnly = true;
                            FaseRilavorazione.IsReadOnly = isReadOnly;
                            Centro.IsReadOnly = isReadOnly;
                        }
                        else
                        {
                            Fase.IsReadOnly = isReadOnly;
                            FaseRilavorazione.IsReadOnly = true;
                        }
                    }

                    // Once a reason record is loaded, these four controls depend only on the
                    // outcome, whether the phase is external or internal.
                    DataReg.IsReadOnly = isReadOnly;
                    ClasseRapportiCollaudo.IsReadOnly = isReadOnly;
                    Operatore.IsReadOnly = isReadOnly;
                    Reparto.IsReadOnly = isReadOnly;
                }
                else
                {
                    Centro.IsReadOnly = true;
                    Macchinario.IsReadOnly = true;
                    Personale.IsReadOnly = true;
                    TempoLavorazione.IsReadOnly = true;
                    ClasseRapportiCollaudo.IsReadOnly = true;
                    Operatore.IsReadOnly = true;
                    Reparto.IsReadOnly = true;
                    Fase.IsReadOnly = true;
                    FaseRilavorazione.IsReadOnly = true;
                }
            }
            else
            {
                // Types without reason-driven entry lock the reason itself and every control that
                // depends on it.
                CausaleAvanzamento.IsReadOnly = true;
                Centro.IsReadOnly = true;
                Macchinario.IsReadOnly = true;
                Personale.IsReadOnly = true;
                TempoLavorazione.IsReadOnly = true;
                ClasseRapportiCollaudo.IsReadOnly = true;
                Operatore.IsReadOnly = true;
                Reparto.IsReadOnly = true;
                Fase.IsReadOnly = true;
                FaseRilavorazione.IsReadOnly = true;
            }

            // Phase and pause start/end commands: these locks run after the branches above, so
            // they hold whatever the reason says.
            if (Entity.TipoComandoProduzione == TipoComandoProduzione.ComandoInizioFase || Entity.TipoComandoProduzione == TipoComandoProduzione.ComandoFineFase
                    || Entity.TipoComandoProduzione == TipoComandoProduzione.ComandoInizioPausa || Entity.TipoComandoProduzione == TipoComandoProduzione.ComandoFinePausa)
            {
                Centro.IsReadOnly = true;
                Macchinario.IsReadOnly = true;
                Personale.IsReadOnly = true;
                TempoLavorazione.IsReadOnly = true;
                ClasseRapportiCollaudo.IsReadOnly = true;
                Operatore.IsReadOnly = true;
                Reparto.IsReadOnly = true;
                FaseRilavorazione.IsReadOnly = true;
            }

            // Expense and hour closings lock the same set plus Fase, again overriding the branches
            // above.
            if (Entity.TipoComandoProduzione == TipoComandoProduzione.ExpenseClosing || Entity.TipoComandoProduzione == TipoComandoProduzione.HourClosing)
            {
                Centro.IsReadOnly = true;
                Macchinario.IsReadOnly = true;
                Personale.IsReadOnly = true;
                TempoLavorazione.IsReadOnly = true;
                ClasseRapportiCollaudo.IsReadOnly = true;
                Operatore.IsReadOnly = true;
                Reparto.IsReadOnly = true;
                Fase.IsReadOnly = true;
                FaseRilavorazione.IsReadOnly = true;
            }
        }

        private void Ordine_BrowserStart(BrowserStartArg arg)
        {
            arg.Key = (short)2;
        }

        private void Ordine_BrowserFilter(BrowserFilterArg arg)
        {
            // Filters apply only while the command is new (Added): orders must be registered and
            // not closed. Once the command is saved, the lookup shows orders in any state.
            if (this.Entity.EntityState == CardEntityState.Added)
            {
                arg.Filters.Add(new DataParameter("StatoOrdine", "StatoOrdine", "PRDDocTeste", DataType.Int, Operator.NotEqual, StatoChiusuraDocumento.Chiuso));
                arg.Filters.Add(new DataParameter("Registrato", "Registrato", "PRDDocTeste", DataType.Int, Operator.Equal, true));
            }
        }

        private void Fase_BrowserFilter(BrowserFilterArg arg)
        {
            // A new command cannot pick a phase whose Stato in PRDDocFasi is Chiusa.
            if (this.Entity.EntityState == CardEntityState.Added)
            {
                arg.Filters.Add(new DataParameter("Stato", "Stato", "PRDDocFasi", DataType.Int, Operator.NotEqual, StatoFaseProduzione.Chiusa));
            }

            // With an order chosen, phases are limited to that order's Iddoc; with
            // IdDocOrdineProduzione 0, phases of every order are listed.
            if (Entity.IdDocOrdineProduzione != 0)
            {
                arg.Filters.Add(new DataParameter("Ordine", "Iddoc", "PRDDocFasi", DataType.Int, Operator.Equal, Entity.IdDocOrdineProduzione));
            }
        }

        private void Macchinario_BrowserFilter(BrowserFilterArg arg)
        {
            // Machines are limited to the entered centre; a blank or whitespace CodCentro lists
            // all of them.
            if (!string.IsNullOrWhiteSpace(Entity.CodCentro))
            {
                arg.Filters.Add(new DataParameter("CodCentro", "CodCentro", "PRDMacchinari", DataType.String, Operator.Equal, Entity.CodCentro));
            }
        }

        private void Operatore_BrowserFilter(BrowserFilterArg arg)
        {
            // Always excludes workers flagged Disattivo in PRDOperai, whatever the command state.
            arg.Filters.Add(new DataParameter("NotDisattivo", "Disattivo", "PRDOperai", DataType.Boolean, Operator.Equal, false));
        }

        private void FaseRilavorazione_BrowserFilter(BrowserFilterArg arg)
        {
            // Lists only phases flagged RilavorazioneQualita, which matches the rework branch of
            // AbilitaControlli that opens this control.
            arg.Filters.Add(new DataParameter("RilavorazioneQualita", "RilavorazioneQualita", "PRDFasi", DataType.Boolean, Operator.Equal, true));
        }
    }
}
