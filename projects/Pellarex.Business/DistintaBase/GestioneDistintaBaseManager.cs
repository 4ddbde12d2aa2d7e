/*
 * Drives the bill-of-materials card, which has a links grid (RigheLegami) and a phases grid
 * (RigheFasi). OnInit attaches handlers to the grid and column descriptors. OnDataSlaveChanged
 * reacts to each edited cell: it calls lookups through ClientCommand.AlbeTor, passes the results
 * to the entity's setters, and then refreshes column state. The read-only flags and hidden-value
 * lists belong to columns, not rows, so ImpostaRigaFase, VisibilitaTipoFiglio and
 * ImpostaRigaLegame reapply them whenever the current row or its type changes.
 * RinumeraSequenzeFasi copies each phase's Sequenza into the link rows that point at it, keeping
 * the two grids aligned after phases are added, retyped or deleted.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.Entity;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Magazzino;
using Pellarex.Tabelle;

namespace Pellarex.DistintaBase
{
    /// <summary>
    /// Extends the base manager with the phase grid, its lookups and edit rules, and the action
    /// that copies elements from another bill of materials into the links grid.
    /// </summary>
    public class GestioneDistintaBaseManager : GestioneDistintaBaseManagerBase
    {
        /// <summary>
        /// Explosion entity fetched by EreditaLegamiDistintaBase and passed to the modal; it is
        /// replaced on every run of that action.
        /// </summary>
        protected EsplosioneDistintaBaseEntityBase mEsplosioneDistintaBase;
        /// <summary>
        /// Explosion parameters, rebuilt from scratch on every run of EreditaLegamiDistintaBase
        /// before the explosion entity is requested.
        /// </summary>
        protected EsplosioneDistintaBaseParamEntity mParametriDistinta;

        /// <summary>
        /// Entity 
        /// </summary>
        public new GestioneDistintaBaseEntity Entity
        {
            // Uses an "as" cast, so the property returns null if mEntity holds any other entity
            // type.
            get { return this.mEntity as GestioneDistintaBaseEntity; }
        }

        /// <summary>
        /// Tipo Movimentazione lato legami
        /// </summary>
        public ComboControlDescriptor RigheLegami_TipoMovimentazione { get; protected set; }
        /// <summary>
        /// Tipo Quantità  lato legami
        /// </summary>
        public ControlDescriptor RigheLegami_TipoQuantita { get; protected set; }
        /// <summary>
        /// Tipo Quantità Unitaria lato legami
        /// </summary>
        public ControlDescriptor RigheLegami_TipoQuantitaUnitaria { get; protected set; }
        /// <summary>
        /// Tipo Quantità Percentuale lato legami
        /// </summary>
        public ControlDescriptor RigheLegami_TipoQuantitaPercentuale { get; protected set; }
        /// <summary>
        /// Percentuale Sfrido  lato legami
        /// </summary>
        public ControlDescriptor RigheLegami_PercentualeSfrido { get; protected set; }
        /// <summary>
        /// Sequenza Fase lato legami
        /// </summary>
        public ModalControlDescriptor RigheLegami_SequenzaFase { get; protected set; }

        /// <summary>
        /// Riga Fasi
        /// </summary>
        public GridControlDescriptor RigheFasi { get; protected set; }

        /// <summary>
        /// Tipo Fase lato fasi
        /// </summary>
        public ComboControlDescriptor RigheFasi_TipoFase { get; protected set; }

        /// <summary>
        /// Codice Fase  lato fasi
        /// </summary>
        public CodeControlDescriptor RigheFasi_CodiceFase { get; protected set; }

        /// <summary>
        /// unita misura lato fasi
        /// </summary>
        public CodeControlDescriptor RigheFasi_UnitaMisura { get; protected set; }

        /// <summary>
        /// Quantità  lato fasi
        /// </summary>
        public NumericControlDescriptor RigheFasi_Quantita { get; protected set; }

        /// <summary>
        /// Unit cost column; ImpostaRigaFase makes it editable only for Esterna phases.
        /// </summary>
        public NumericControlDescriptor RigheFasi_CostoUnitario { get; protected set; }

        /// <summary>
        /// Work centre column; when it is not blank, its value also filters the machine and
        /// personnel browsers.
        /// </summary>
        public CodeControlDescriptor RigheFasi_CentriDiLavoro { get; protected set; }

        /// <summary>
        /// Machine column; its browser shows only machines whose CodCentro matches the current
        /// phase row's work centre.
        /// </summary>
        public CodeControlDescriptor RigheFasi_Macchina { get; protected set; }

        /// <summary>
        /// Personnel column; its browser always excludes deactivated workers and, when a work
        /// centre is set, narrows to that centre.
        /// </summary>
        public CodeControlDescriptor RigheFasi_Personale { get; protected set; }

        /// <summary>
        /// Labour time as text; OnInit gives it a mask of three two-digit groups separated by
        /// colons.
        /// </summary>
        public TextControlDescriptor RigheFasi_TempoManodopera { get; protected set; }

        /// <summary>
        /// Processing time as text, with the same masked three-group layout as the labour time.
        /// </summary>
        public TextControlDescriptor RigheFasi_TempoLavorazione { get; protected set; }

        /// <summary>
        /// Labour cost column; read-only for Automatica and Esterna phases, editable for Interna
        /// and Attrezzaggio.
        /// </summary>
        public ControlDescriptor RigheFasi_CostoManodopera { get; protected set; }

        /// <summary>
        /// Processing cost column; its read-only state follows the same rule as the labour cost.
        /// </summary>
        public ControlDescriptor RigheFasi_CostoLavorazione { get; protected set; }

        /// <summary>
        /// Phase relation column; read-only only for Automatica phases.
        /// </summary>
        public ControlDescriptor RigheFasi_RelazioneFasi { get; protected set; }

        /// <summary>
        /// Validity date column; like the relation column, read-only only for Automatica phases.
        /// </summary>
        public DateControlDescriptor RigheFasi_Validita { get; protected set; }

        /// <summary>
        /// Evento di inizializzazione del manager
        /// </summary>
        public override void OnInit()
        {
            // Runs the base initialisation before any handler is wired. The handlers below are
            // assigned with =, so each one replaces whatever delegate the same slot held before.
            base.OnInit();
            {
                //Righe Fasi
                this.RigheFasi.BeforeDataEdit = this.RigheFasi_BeforeDataEdit;
                // Deleting a phase is vetoed while any link row still points at it. A successful
                // delete renumbers the link sequences.
                this.RigheFasi.BeforeDelete = this.RigheFasi_BeforeDelete;
                this.RigheFasi.AfterDelete = this.RigheFasi_AfterDelete;
                // The phase-code lookup reads the AnagraficaFasi view. Its filter adds the
                // validity-date conditions only when the card enables date management.
                this.RigheFasi_CodiceFase.ViewName = "AnagraficaFasi";
                this.RigheFasi_CodiceFase.BrowserFilter = this.RigheFasi_CodiceFase_BrowserFilter;
                this.RigheFasi_Macchina.ViewName = "Macchinari";
                this.RigheFasi_Macchina.BrowserFilter = this.RigheFasi_Macchina_BrowserFilter;
                this.RigheFasi_Personale.ViewName = "Operai";
                this.RigheFasi_Personale.BrowserFilter = this.RigheFasi_Personale_BrowserFilter;

                // The read-only flags live on the columns, so moving to another phase row must
                // reapply them for that row's type.
                this.RigheFasi.CurrentPositionChanged = this.RigheFasi_CurrentPositionChanged;

                this.RigheFasi_UnitaMisura.ViewName = "UnitaMisura";
                this.RigheFasi_CentriDiLavoro.ViewName = "CentriLavoro";
                this.RigheFasi_Macchina.ViewName = "Macchinari";
            }

            {
                // When a link row is deleted, the link-type list goes back to hiding only value 4.
                this.RigheLegami.AfterDelete = this.RigheLegami_AfterDelete;
                // The sequence picker opens a modal named FaseCollegata without modal validation.
                // BeforeOpen supplies the entity it shows.
                this.RigheLegami_SequenzaFase.ModalValidation = false;
                this.RigheLegami_SequenzaFase.ItemName = "FaseCollegata";
                this.RigheLegami_SequenzaFase.BeforeOpen = this.RigheLegami_SequenzaFase_BeforeOpen;


            }
            // Both time columns accept six digits, entered as three two-digit groups split by
            // literal colons.
            RigheFasi_TempoManodopera.Mask = @"00\:00\:00";
            RigheFasi_TempoLavorazione.Mask = @"00\:00\:00";

        }

        /// <summary>
        /// Evento di cambio cella nei dati Slave
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            // Base handling runs first. The switch then routes on the grid name and the changed
            // property.
            base.OnDataSlaveChanged(e);
            {
                switch (e.DataSlave)
                {
                    case "RigheLegami":
                        RigaLegameDistintaBase rigaLegame;
                        rigaLegame = e.CurrentItem as RigaLegameDistintaBase;
                        switch (e.Property)
                        {
                            case "TipoQuantita":
                                // A quantity-type change refreshes the waste column before the
                                // entity recalculates the row's quantities for the new type.
                                AbilitaColonneRigheLegami(rigaLegame);
                                // imposto la quantità sul figlio
                                this.Entity.SetRigaLegameTipoQuantita(rigaLegame);
                                break;
                            case "TipoFiglio":
                            case "CodiceFiglio":
                                // A new child type or code can change which link types are
                                // offered, so the hidden list is rebuilt.
                                VisibilitaTipoFiglio(rigaLegame);
                                break;
                            case "SequenzaFase":
                                // Finds the phase whose Sequenza equals the typed sequence. For
                                // example, typing 20 links the row to the phase numbered 20. If no
                                // phase matches, null is passed to the entity.
                                RigaFaseDistintaBase rigaFaseLegame = this.Entity.GetRigheFasi<RigaFaseDistintaBase>().Where(a => a.Sequenza == rigaLegame.SequenzaFase).FirstOrDefault();
                                this.Entity.SetRigaLegameSequenzaFase(rigaLegame, rigaFaseLegame);
                                break;
                        }
                        break;
                    case "RigheFasi":
                        RigaFaseDistintaBase rigaFase;
                        rigaFase = e.CurrentItem as RigaFaseDistintaBase;
                        MessageList messLocal;
                        messLocal = new MessageList();

                        switch (e.Property)
                        {
                            case "TipoFase":
                                // Changing the phase type passes a null lookup result to the
                                // entity. The columns are then reset for the new type, and the
                                // link sequences are renumbered.
                                this.Entity.SetRigaFasiDistintaBase(rigaFase, null);
                                ImpostaRigaFase(rigaFase);
                                this.RinumeraSequenzeFasi();
                                break;
                            case "CodiceFase":
                                // Clearing the phase code removes the row from the entity's phase
                                // collection.
                                if (string.IsNullOrWhiteSpace(rigaFase.CodiceFase))
                                {
                                    this.Entity.GetRigheFasi().Remove(rigaFase);
                                }

                                // Only these four types reload the phase details from a lookup;
                                // any other type leaves the row as it is.
                                if (rigaFase.TipoFase == TipoFaseProduzione.Interna || rigaFase.TipoFase == TipoFaseProduzione.Automatica
                                    || rigaFase.TipoFase == TipoFaseProduzione.Esterna || rigaFase.TipoFase == TipoFaseProduzione.Attrezzaggio)
                                {
                                    //se modificherò il codice fase richiamo la QUERY pr avere il tipo fase nuovo
                                    var SingleResultLocal = AlbeTorDistintaBase.GetRigaFaseDistintaBaseResult(this.ClientCommand.AlbeTor, rigaFase.TipoFase, rigaFase.CodiceFase);

                                    this.Entity.SetRigaFasiDistintaBase(rigaFase, SingleResultLocal, AlbeTorCommon.GetParametriAzienda(this.ClientCommand.AlbeTor).ValutaBase);
                                    ImpostaRigaFase(rigaFase);
                                    this.RinumeraSequenzeFasi();
                                }
                                break;
                            case "CentroLavoro":
                                {
                                    // Each resource lookup also takes the row's CostiOrari. The
                                    // matching entity setter then applies the returned work
                                    // centre, machine or worker to the row.
                                    CentroLavoroResult result = AlbeTorTabelle.GetCentroLavoroResult(this.ClientCommand.AlbeTor, rigaFase.CentroLavoro, rigaFase.CostiOrari);
                                    this.Entity.SetCentroLavoroFasiInterne(rigaFase, result);
                                }
                                break;
                            case "Macchina":
                                {
                                    Macchinario result = AlbeTorTabelle.GetMacchinario(this.ClientCommand.AlbeTor, rigaFase.Macchina, rigaFase.CostiOrari);
                                    this.Entity.SetMacchinarioFasiInterne(rigaFase, result);
                                }
                                break;
                            case "Personale":
                                {
                                    Personale result = AlbeTorAnagrafica.GetPersonale(this.ClientCommand.AlbeTor, rigaFase.Personale, rigaFase.CostiOrari);
                                    this.Entity.SetPersonaleFasiInterne(rigaFase, result);
                                }
                                break;
                            case "TempoManodopera":
                                {
                                    // Passes the row and the previous time value to the entity's
                                    // cost setter. The unboxing cast needs OldValue to be a boxed
                                    // int.
                                    this.Entity.SetCostoManodopera(rigaFase, (int)e.OldValue);
                                }
                                break;
                            case "TempoLavorazione":
                                {
                                    // Processing time follows the same path, handing its previous
                                    // value, unboxed as int, to the processing-cost setter.
                                    this.Entity.SetCostoLavorazione(rigaFase, (int)e.OldValue);
                                }
                                break;

                        }
                        break;

                }

            }
        }

        /// <summary>
        /// The copy-elements action is allowed only while the card is Added or Modified. Every
        /// other action is decided by the base class.
        /// </summary>
        protected override bool OnAllowAction(String action)
        {
            var currentRigaLegame = RigheLegami.CurrentItem as RigaLegameDistintaBase;
            switch (action)
            {
                case "CMEreditaElementiDistintaBase":
                    {

                        return this.Entity.EntityState == CardEntityState.Added
                            || this.Entity.EntityState == CardEntityState.Modified;
                    }

            }
            return base.OnAllowAction(action);
        }

        protected override void OnAction(String action)
        {
            // The base handles the action first. The switch then covers the actions this manager
            // adds.
            base.OnAction(action);
            var currentRigaLegame = RigheLegami.CurrentItem as RigaLegameDistintaBase;
            var currentRigaFase = RigheFasi.CurrentItem as RigaFaseDistintaBase;
            switch (action)
            {
                case "CMEreditaElementiDistintaBase":
                    // Opens the explosion modal and copies the chosen rows into the links grid.
                    this.EreditaLegamiDistintaBase();
                    break;
                // Each shortcut sets the current phase row's type directly and then re-applies
                // that type's column read-only states.
                case "SKTipoFaseInterna":
                    currentRigaFase.TipoFase = TipoFaseProduzione.Interna;
                    ImpostaRigaFase(currentRigaFase);
                    break;
                case "SKTipoFaseEsterna":
                    currentRigaFase.TipoFase = TipoFaseProduzione.Esterna;
                    ImpostaRigaFase(currentRigaFase);
                    break;
                case "SKTipoFaseAttrezzaggio":
                    currentRigaFase.TipoFase = TipoFaseProduzione.Attrezzaggio;
                    ImpostaRigaFase(currentRigaFase);
                    break;


            }

        }

        /// <summary>
        /// Builds the explosion parameters, fetches an explosion entity, shows it in a modal and
        /// turns every returned row into a new link row on this card.
        /// </summary>
        private void EreditaLegamiDistintaBase()
        {
            mParametriDistinta = new EsplosioneDistintaBaseParamEntity();
            mParametriDistinta.TipoFamigliaDocumento = TipoFamigliaDocumento.DistintaBase;
            mParametriDistinta.TipoDocumento = TipologiaDocumento.ModuloEreditaElementiDistintaBase;
            // Uses the application date from the user context as the processing date.
            mParametriDistinta.DataElaborazione = UserContext.Current.DataApplicazione;
            mParametriDistinta.ProdottoFinito = string.Empty;
            // The variant-or-plain choice depends on the ArticoloGeneratoDaBaseVariante flag
            // returned by the article lookup.
            if (AlbeTorCommon.GetProdottiArticoli(this.ClientCommand.AlbeTor, mParametriDistinta.ProdottoFinito).ArticoloGeneratoDaBaseVariante)
            {
                mParametriDistinta.TipoDistintaBase = TipoDistintaBase.VarianteDistintaBase;  
            }
            else			
            {
                mParametriDistinta.TipoDistintaBase = TipoDistintaBase.DistintaBase;
            }
            mParametriDistinta.RigaNuova = string.IsNullOrEmpty(string.Empty);
            // Asks for quantity 1 with no valuation. Semi-finished items, raw materials, costs and
            // notes are included, phases are excluded, and the explosion stops at level 1.
            mParametriDistinta.Quantita = 1;
            mParametriDistinta.UnitaMisura = string.Empty;
            mParametriDistinta.TipoValorizzazione = TipoValorizzazioneProdottoFinitoSemilavoratiReport.Nessuno;
            mParametriDistinta.MantieniParametriEsplosioneDistintaBase = true;
            mParametriDistinta.ParametriEsplosioneDistintaBase = new ParametriEsplosioneDistintaBase();
            mParametriDistinta.ParametriEsplosioneDistintaBase.Semilavorati = true;
            mParametriDistinta.ParametriEsplosioneDistintaBase.MateriePrime = true;
            mParametriDistinta.ParametriEsplosioneDistintaBase.Costi = true;
            mParametriDistinta.ParametriEsplosioneDistintaBase.Note = true;
            mParametriDistinta.ParametriEsplosioneDistintaBase.Fasi = false;
            mParametriDistinta.ParametriEsplosioneDistintaBase.ConsideraLivelli = true;
            mParametriDistinta.ParametriEsplosioneDistintaBase.LivelloDiEsplosione = 1;

            // The entity and the modal both use the name EreditaElementiDistintaBase; the modal
            // receives the entity fetched here.
            mEsplosioneDistintaBase = this.ClientCommand.GetEntity<EsplosioneDistintaBaseEntity>(
                "EreditaElementiDistintaBase", mParametriDistinta);

            // The third argument is true only when the card's state is None.
            var result = this.ClientCommand.ShowModal<EsplosioneDistintaBaseResultDistintaBase>("EreditaElementiDistintaBase", mEsplosioneDistintaBase, this.Entity.EntityState == CardEntityState.None);

            // When the modal returns null, nothing is added.
            if (result != null)
            {
                // These properties are skipped by the mapper, so copied rows keep their own ids,
                // sequence and state and bring no phase link with them.
                List<string> proprietaDaIgnorare = new List<string>();
                proprietaDaIgnorare.Add("IdRiga");
                proprietaDaIgnorare.Add("Sequenza");
                proprietaDaIgnorare.Add("IdDistintaFase");
                proprietaDaIgnorare.Add("IdRigaFase");
                proprietaDaIgnorare.Add("SequenzaFase");
                proprietaDaIgnorare.Add("CodiceFase");
                proprietaDaIgnorare.Add("State");
                
                foreach (var rigaEsplosioneLegamiDistintaBaseEntity in result.RigheEsplosioneLegamiDistintaBaseResult)
                {
                    // Each returned row becomes a new link row. It is created and added to the
                    // collection before its fields are set, inside RunWithoutNotification.
                    RunWithoutNotification(() =>
                    {
                        var rigaLegame = (RigaLegameDistintaBase)Entity.GetRigheLegami<RigaLegameDistintaBase>().CreateRow();
                        Entity.GetRigheLegami<RigaLegameDistintaBase>().Add(rigaLegame);

                        // A row whose document row type is Semilavorato, and whose child type is
                        // Semilavorato or MateriaPrima, becomes a Nota row. It keeps only its
                        // description and validity dates, with this card as parent.
                        if ((rigaEsplosioneLegamiDistintaBaseEntity.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato
                            && rigaEsplosioneLegamiDistintaBaseEntity.TipoRigaDocumento == TipoRigaDocumento.Semilavorato)
                            || (rigaEsplosioneLegamiDistintaBaseEntity.TipoFiglio == TipoRigaLegameDistintaBase.MateriaPrima
                            && rigaEsplosioneLegamiDistintaBaseEntity.TipoRigaDocumento == TipoRigaDocumento.Semilavorato))
                        {
                            rigaLegame.CodicePadre = Entity.CodiceDistinta;
                            rigaLegame.TipoFiglio = TipoRigaLegameDistintaBase.Nota;
                            rigaLegame.Descrizione = rigaEsplosioneLegamiDistintaBaseEntity.Descrizione;
                            rigaLegame.DataInizioValidita = rigaEsplosioneLegamiDistintaBaseEntity.DataInizioValidita;
                            rigaLegame.DataFineValidita = rigaEsplosioneLegamiDistintaBaseEntity.DataFineValidita;
                        }
                        else
                        {
                            // All other rows copy every property except the ignored ones. The
                            // parent is then set to this card's code, and the source Deposito
                            // becomes the provenance deposit.
                            EntityMapper.Copy(rigaEsplosioneLegamiDistintaBaseEntity, rigaLegame, proprietaDaIgnorare);
                            rigaLegame.CodicePadre = Entity.CodiceDistinta;
                            rigaLegame.DepositoProvenienza = rigaEsplosioneLegamiDistintaBaseEntity.Deposito;
                            if (rigaEsplosioneLegamiDistintaBaseEntity.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato)
                            {
                                // Copied semi-finished items get a bill ratio of 1.
                                rigaLegame.QuantitaRapportoDistinta = 1;
                            }
                            // This check runs after the copy, so it reads the copied quantity
                            // type; percentage rows get Quantita 0.
                            if (rigaLegame.TipoQuantita == TipoQuantitaDistinta.Percentuale)
                            {
                                rigaLegame.Quantita = 0;
                            }
                        }
                    });
                }
            }
        }
        /// <summary>
        /// Vetoes edits to a phase cell by setting CancelMessage. Each later assignment overwrites
        /// an earlier one, so the TipoFase and Sequenza/CodiceFase checks after the switch set the
        /// final message when they apply. Automatica has no case in the switch.
        /// </summary>
        protected virtual void RigheFasi_BeforeDataEdit(BeforeDataEditArg arg)
        {
            RigaFaseDistintaBase riga = arg.CurrentItem as RigaFaseDistintaBase;
            switch (riga.TipoFase)
            {
                case TipoFaseProduzione.Esterna:
                    {
                        // External phases lock the resource, time, cost and work-centre
                        // properties, each with the same message.
                        if (arg.Property == "Macchina")
                        {
                            arg.CancelMessage = new TextItem("Campo non editabile per le lavorazioni esterne");
                        }
                        if (arg.Property == "Operaio")
                        {
                            arg.CancelMessage = new TextItem("Campo non editabile per le lavorazioni esterne");
                        }
                        if (arg.Property == "TempoManodoperaFormat")
                        {
                            arg.CancelMessage = new TextItem("Campo non editabile per le lavorazioni esterne");
                        }
                        if (arg.Property == "TempoLavorazioneFormat")
                        {
                            arg.CancelMessage = new TextItem("Campo non editabile per le lavorazioni esterne");
                        }
                        if (arg.Property == "CostoLavorazione")
                        {
                            arg.CancelMessage = new TextItem("Campo non editabile per le lavorazioni esterne");
                        }
                        if (arg.Property == "CostoManodopera")
                        {
                            arg.CancelMessage = new TextItem("Campo non editabile per le lavorazioni esterne");
                        }
                        if (arg.Property == "CentroLavoro")
                        {
                            arg.CancelMessage = new TextItem("Campo non editabile per le lavorazioni esterne");
                        }
                    }
                    break;
                case TipoFaseProduzione.Interna:
                case TipoFaseProduzione.Attrezzaggio:
                    {
                        // Internal and setup phases lock the unit of measure, quantity and unit
                        // cost, which are used only by external phases.
                        if (arg.Property == "UnitaMisura")
                        {
                            arg.CancelMessage = new TextItem("Campo non editabile per le lavorazioni interne");
                        }
                        if (arg.Property == "Quantita")
                        {
                            arg.CancelMessage = new TextItem("Campo non editabile per le lavorazioni interne");
                        }
                        if (arg.Property == "CostoUnitario")
                        {
                            arg.CancelMessage = new TextItem("Campo non editabile per le lavorazioni interne");
                        }
                    }
                    break;
            }
            // The phase type is locked once the row has a code or a description.
            if (arg.Property == "TipoFase")
            {
                if (!string.IsNullOrWhiteSpace(riga.CodiceFase) || !string.IsNullOrWhiteSpace(riga.Descrizione))
                {
                    arg.CancelMessage = new TextItem("Campo non editabile");
                }
            }
            // Sequence and code are locked while any link row matches this phase, with
            // IdDistintaFase equal to the phase's IdDistinta and IdRigaFase equal to its IdRiga.
            if (arg.Property == "Sequenza" || arg.Property == "CodiceFase")
            {
                var rigaLegame = this.Entity.GetRigheLegami<RigaLegameDistintaBase>().Where(a => a.IdDistintaFase == riga.IdDistinta && a.IdRigaFase == riga.IdRiga).FirstOrDefault();
                if (rigaLegame != null)
                {
                    arg.CancelMessage = new TextItem("Campo non editabile perché collegata ad almeno un Legame");
                }
            }
        }
        /// <summary>
        /// Uses the same link match as the edit check. If even one link references the phase, the
        /// delete is cancelled.
        /// </summary>
        void RigheFasi_BeforeDelete(BeforeDeleteArg arg)
        {
            RigaFaseDistintaBase rigaFase = arg.CurrentItem as RigaFaseDistintaBase;
            var rigaLegame = this.Entity.GetRigheLegami<RigaLegameDistintaBase>().Where(a => a.IdDistintaFase == rigaFase.IdDistinta && a.IdRigaFase == rigaFase.IdRiga).FirstOrDefault();
            if (rigaLegame != null)
            {
                arg.CancelMessage = new TextItem("Impossibile cancellare la Lavorazione perché collegata ad almeno un Legame");
            }
        }
        /// <summary>
        /// After a delete, the link sequences are brought back in line with the remaining phases.
        /// </summary>
        void RigheFasi_AfterDelete(AfterDeleteArg arg)
        {
            RigaFaseDistintaBase rigaFase = arg.CurrentItem as RigaFaseDistintaBase;
            RinumeraSequenzeFasi();
        }

        /// <summary>
        /// When validity dates are managed, the pattern ORs two parameters. It admits phases whose
        /// FineValidita is on or after the application date, or is null. Without date management,
        /// no filter is added.
        /// </summary>
        void RigheFasi_CodiceFase_BrowserFilter(BrowserFilterArg arg)
        {
            if (this.Entity.AbilitaGestioneDateValidita == true)
            {
                arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.Equal, null));
            }
        }
        /// <summary>
        /// Reads the work centre of the phase grid's current row. A blank centre leaves the machine
        /// browser unfiltered.
        /// </summary>
        void RigheFasi_Macchina_BrowserFilter(BrowserFilterArg arg)
        {
            RigaFaseDistintaBase rigaFase = this.RigheFasi.CurrentItem as RigaFaseDistintaBase;
            if (!string.IsNullOrWhiteSpace(rigaFase.CentroLavoro))
            {
                arg.Filters.Add(new DataParameter("CentroLavoro", "CodCentro", "PRDMacchinari", DataType.String, Operator.Equal, rigaFase.CentroLavoro));
            }
        }
        /// <summary>
        /// Deactivated workers are always filtered out, and the work-centre condition is added only
        /// when the row has a centre.
        /// </summary>
        void RigheFasi_Personale_BrowserFilter(BrowserFilterArg arg)
        {
            RigaFaseDistintaBase rigaFase = this.RigheFasi.CurrentItem as RigaFaseDistintaBase;
            arg.Filters.Add(new DataParameter("NotDisattivo", "Disattivo", "PRDOperai", DataType.Boolean, Operator.Equal, false));
            if (!string.IsNullOrWhiteSpace(rigaFase.CentroLavoro))
            {
                arg.Filters.Add(new DataParameter("CentroLavoro", "CodCentro", "PRDOperai", DataType.String, Operator.Equal, rigaFase.CentroLavoro));
            }
        }
        /// <summary>
        /// When no phase row is current, the column states are left as they are.
        /// </summary>
        protected virtual void RigheFasi_CurrentPositionChanged(CurrentPositionArg arg)
        {
            var rigaFase = this.RigheFasi.CurrentItem as RigaFaseDistintaBase;
            if (rigaFase != null)
            {
                ImpostaRigaFase(rigaFase);
            }
        }

        /// <summary>
        /// Prepares the FaseCollegata modal. It gives the modal the link's current sequence and a
        /// snapshot of every phase row's sequence, code, description, IdRiga and type.
        /// </summary>
        protected virtual void RigheLegami_SequenzaFase_BeforeOpen(BeforeOpenArg arg)
        {
            var currentRigaLegame = arg.CurrentItem as RigaLegameDistintaBase;
            var paramEntity = new FaseCollegataParamEntity { SequenzaFaseLegame = currentRigaLegame.SequenzaFase, RigheLavorazioni = new List<RigaLavorazione>() };

            var righeFasiDistintaBase = this.Entity.GetRigheFasi<RigaFaseDistintaBase>();
            foreach (var rigaFase in righeFasiDistintaBase)
            {
                paramEntity.RigheLavorazioni.Add(new RigaLavorazione
                {
                    Sequenza = rigaFase.Sequenza,
                    CodiceFase = rigaFase.CodiceFase,
                    Descrizione = rigaFase.Descrizione,
                    IdRiga = rigaFase.IdRiga,
                    TipoFase = rigaFase.TipoFase
                });
            }
            // The fetched entity becomes the modal's input, so the picker lists the phases as they
            // were when it opened.
            FaseCollegataEntity faseCollegataEntity = this.ClientCommand.GetEntity<FaseCollegataEntity>("FaseCollegata", paramEntity);
            arg.InputEntity = faseCollegataEntity;
        }



        /// <summary>
        /// Restores the default link-type list, in which only value 4 is hidden.
        /// </summary>
        void RigheLegami_AfterDelete(AfterDeleteArg arg)
        {
            this.RigheLegami_TipoRigaLegame.HiddenValues.Clear();
            this.RigheLegami_TipoRigaLegame.HiddenValues.Add(4);
        }

        protected override void RigheLegami_CurrentPositionChanged(CurrentPositionArg arg)
        {
            // Base positioning runs first; then the type list is rebuilt for the row now current.
            base.RigheLegami_CurrentPositionChanged(arg);
            RigaLegameDistintaBase rigaLegame = arg.CurrentItem as RigaLegameDistintaBase;
            VisibilitaTipoFiglio(rigaLegame);
        }

        /// <summary>
        /// Base rules run first, and then the type-specific vetoes below. Every call ends by
        /// reapplying the waste column flag.
        /// </summary>
        protected override void RigheLegami_BeforeDataEdit(BeforeDataEditArg arg)
        {
            base.RigheLegami_BeforeDataEdit(arg);

            RigaLegameDistintaBase rigaLegame = arg.CurrentItem as RigaLegameDistintaBase;
            switch (rigaLegame.TipoFiglio)
            {
                // Cost rows lock every quantity, deposit, provenance, valuation and movement
                // property listed here.
                case TipoRigaLegameDistintaBase.Costo:
                    {
                        switch (arg.Property)
                        {

                            case "IdRevisioneSemilavorato":
                            case "DepositoProvenienza":
                            case "QuantitaPercentuale":
                            case "UnitaMisura":
                            case "TipoQuantita":
                            case "Coefficiente":
                            case "PercentualeSfrido":
                            case "TipoProvenienza":
                            case "StopEsplosione":
                            case "TipoValorizzazione":
                            case "TipoMovimentazione":
                                {
                                    arg.CancelMessage = new TextItem("Campo non editabile per i costi");
                                }
                                break;

                        }
                    }
                    break;
                // Note rows lock their type, valuation, provenance and movement choices.
                case TipoRigaLegameDistintaBase.Nota:
                    {
                        if (arg.Property == "TipoValorizzazione"
                            || arg.Property == "TipoProvenienza"
                            || arg.Property == "TipoQuantita"
                            || arg.Property == "TipoQuantitaUnitaria"
                            || arg.Property == "TipoQuantitaPercentuale"
                            || arg.Property == "TipoMovimentazione")
                        {
                            arg.CancelMessage = new TextItem("Campo non editabile per le note");
                        }
                    }
                    break;
                // For raw materials, the quantity type decides which field is editable. With
                // Percentuale, Quantita is locked and QuantitaPercentuale and Coefficiente stay
                // editable; otherwise the reverse. The semi-finished revision is always locked.
                case TipoRigaLegameDistintaBase.MateriaPrima:
                    {
                        if (arg.Property == "IdRevisioneSemilavorato")
                        {
                            arg.CancelMessage = new TextItem("Campo non editabile per le materie prime");
                        }

                        if (rigaLegame.TipoQuantita == TipoQuantitaDistinta.Percentuale)
                        {
                            if (arg.Property == "Quantita")
                            {
                                arg.CancelMessage = new TextItem("Campo non editabile");
                            }
                        }
                        else
                        {
                            if (arg.Property == "QuantitaPercentuale"
                                || arg.Property == "Coefficiente")
                            {
                                arg.CancelMessage = new TextItem("Campo non editabile");
                            }
                        }
                    }
                    break;
                // Bill rows follow the same percentage rule and also lock TipoMovimentazione.
                case TipoRigaLegameDistintaBase.DistintaBase:
                    {
                        if (rigaLegame.TipoQuantita == TipoQuantitaDistinta.Percentuale)
                        {
                            if (arg.Property == "Quantita")
                            {
                                arg.CancelMessage = new TextItem("Campo non editabile");
                            }
                        }
                        else
                        {
                            if (arg.Property == "QuantitaPercentuale"
                                || arg.Property == "Coefficiente")
                            {
                                arg.CancelMessage = new TextItem("Campo non editabile");
                            }
                        }
                        if (arg.Property == "TipoMovimentazione")
                        {
                            arg.CancelMessage = new TextItem("Campo non editabile per le distinte ghost");
                        }
                    }
                    break;
                // Semi-finished rows apply only the percentage rule.
                case TipoRigaLegameDistintaBase.Semilavorato:
                    {
                        if (rigaLegame.TipoQuantita == TipoQuantitaDistinta.Percentuale)
                        {
                            if (arg.Property == "Quantita")
                            {
                                arg.CancelMessage = new TextItem("Campo non editabile");
                            }
                        }
                        else
                        {
                            if (arg.Property == "QuantitaPercentuale"
                                || arg.Property == "Coefficiente")
                            {
                                arg.CancelMessage = new TextItem("Campo non editabile");
                            }
                        }
                    }
                    break;
            }
            AbilitaColonneRigheLegami(rigaLegame);
        }

        /// <summary>
        /// For DistintaBase or Semilavorato rows that already have a code or description, hides
        /// Multispessore, Costo, MateriaPrima, Nota and value 4 from the type list. Otherwise only
        /// value 4 is hidden. The list is cleared first because it is shared by all rows.
        /// </summary>
        void VisibilitaTipoFiglio(RigaLegameDistintaBase rigaLegame)
        {
            if (rigaLegame.TipoFiglio == TipoRigaLegameDistintaBase.DistintaBase
                || rigaLegame.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato)
            {
                if (!string.IsNullOrWhiteSpace(rigaLegame.CodiceFiglio)
              || !string.IsNullOrWhiteSpace(rigaLegame.Descrizione)) //colonna obbligatoria
                {
                    this.RigheLegami_TipoRigaLegame.HiddenValues.Clear();
                    this.RigheLegami_TipoRigaLegame.HiddenValues.Add((int)TipoRigaLegameDistintaBase.Multispessore);
                    this.RigheLegami_TipoRigaLegame.HiddenValues.Add((int)TipoRigaLegameDistintaBase.Costo);
                    this.RigheLegami_TipoRigaLegame.HiddenValues.Add((int)TipoRigaLegameDistintaBase.MateriaPrima);
                    this.RigheLegami_TipoRigaLegame.HiddenValues.Add((int)TipoRigaLegameDistintaBase.Nota);
                    this.RigheLegami_TipoRigaLegame.HiddenValues.Add(4);
                    return;
                }
            }
            this.RigheLegami_TipoRigaLegame.HiddenValues.Clear();
            this.RigheLegami_TipoRigaLegame.HiddenValues.Add(4);
        }

        /// <summary>
        /// The waste column is editable only when GestioneSfrido is true. The row argument does not
        /// affect the result.
        /// </summary>
        void AbilitaColonneRigheLegami(RigaLegameDistintaBase rigaLegame)
        {
            if (this.Entity.GestioneSfrido == true)
            {
                this.RigheLegami_PercentualeSfrido.IsReadOnly = false;
            }
            else
            {
                this.RigheLegami_PercentualeSfrido.IsReadOnly = true;
            }
        }
        /// <summary>
        /// After the base setup, resets the type list to hide only value 4, clears the hidden
        /// provenances and applies the row type's rules. Movement hidden values are not cleared
        /// here: values 1 and 2 added for raw materials stay until a Semilavorato row removes them.
        /// </summary>
        protected override void ImpostaRigaLegame(RigaLegameDistintaBase rigaLegame)
        {
            base.ImpostaRigaLegame(rigaLegame);
            this.RigheLegami_TipoRigaLegame.HiddenValues.Clear();
            this.RigheLegami_TipoRigaLegame.HiddenValues.Add(4);
            RigheLegami_TipoProvenienza.HiddenValues.Clear();
            switch (rigaLegame.TipoFiglio)
            {
                case TipoRigaLegameDistintaBase.MateriaPrima:
                case TipoRigaLegameDistintaBase.Multispessore:
                    // Raw materials and multi-thickness rows hide movement values 1 and 2 and the
                    // ProduzioneInterna and Manuale provenances.
                    this.RigheLegami_TipoMovimentazione.HiddenValues.Add(1);
                    this.RigheLegami_TipoMovimentazione.HiddenValues.Add(2);
                    this.RigheLegami_TipoProvenienza.HiddenValues.Add((int)TipoProvenienza.ProduzioneInterna);
                    this.RigheLegami_TipoProvenienza.HiddenValues.Add((int)TipoProvenienza.Manuale);
                    AbilitaColonneRigheLegami(rigaLegame);
                    break;
                case TipoRigaLegameDistintaBase.Nota:
                    break;
                case TipoRigaLegameDistintaBase.Costo:
                    break;
                case TipoRigaLegameDistintaBase.Semilavorato:
                    {
                        // Semi-finished rows make movement values 1 and 2 visible again.
                        this.RigheLegami_TipoMovimentazione.HiddenValues.Remove(1);
                        this.RigheLegami_TipoMovimentazione.HiddenValues.Remove(2);
                        AbilitaColonneRigheLegami(rigaLegame);
                    }
                    break;
                case TipoRigaLegameDistintaBase.DistintaBase:
                    AbilitaColonneRigheLegami(rigaLegame);
                    break;

            }



        }
        /// <summary>
        /// Imposta le colonne delle lavorazioni in base al Tipo Fase
        /// </summary>
        /// <param name="rigaFase"></param>
        protected virtual void ImpostaRigaFase(RigaFaseDistintaBase rigaFase)
        {
            // Automatica makes every phase column read-only. Interna and Attrezzaggio lock
            // quantity, unit and unit cost but open resources, times, costs, relation and
            // validity. Esterna reverses the resource, time and cost columns, keeping relation and
            // validity editable. Any other type leaves the flags unchanged.
            switch (rigaFase.TipoFase)
            {
                case TipoFaseProduzione.Automatica:
                    {
                        this.RigheFasi_UnitaMisura.IsReadOnly = true;
                        this.RigheFasi_Quantita.IsReadOnly = true;
                        this.RigheFasi_CostoUnitario.IsReadOnly = true;
                        this.RigheFasi_CentriDiLavoro.IsReadOnly = true;
                        this.RigheFasi_Macchina.IsReadOnly = true;
                        this.RigheFasi_Personale.IsReadOnly = true;
                        this.RigheFasi_TempoManodopera.IsReadOnly = true;
                        this.RigheFasi_TempoLavorazione.IsReadOnly = true;
                        this.RigheFasi_CostoManodopera.IsReadOnly = true;
                        this.RigheFasi_CostoLavorazione.IsReadOnly = true;
                        this.RigheFasi_RelazioneFasi.IsReadOnly = true;
                        this.RigheFasi_Validita.IsReadOnly = true;
                    }
                    break;
                case TipoFaseProduzione.Interna:
                case TipoFaseProduzione.Attrezzaggio:
                    {
                        this.RigheFasi_UnitaMisura.IsReadOnly = true;
                        this.RigheFasi_Quantita.IsReadOnly = true;
                        this.RigheFasi_CostoUnitario.IsReadOnly = true;
                        this.RigheFasi_CentriDiLavoro.IsReadOnly = false;
                        this.RigheFasi_Macchina.IsReadOnly = false;
                        this.RigheFasi_Personale.IsReadOnly = false;
                        this.RigheFasi_TempoManodopera.IsReadOnly = false;
                        this.RigheFasi_TempoLavorazione.IsReadOnly = false;
                        this.RigheFasi_CostoManodopera.IsReadOnly = false;
                        this.RigheFasi_CostoLavorazione.IsReadOnly = false;
                        this.RigheFasi_RelazioneFasi.IsReadOnly = false;
                        this.RigheFasi_Validita.IsReadOnly = false;
                    }
                    break;

                case TipoFaseProduzione.Esterna:
                    {
                        this.RigheFasi_UnitaMisura.IsReadOnly = false;
                        this.RigheFasi_Quantita.IsReadOnly = false;
                        this.RigheFasi_CostoUnitario.IsReadOnly = false;
                        this.RigheFasi_CentriDiLavoro.IsReadOnly = true;
                        this.RigheFasi_Macchina.IsReadOnly = true;
                        this.RigheFasi_Personale.IsReadOnly = true;
                        this.RigheFasi_TempoManodopera.IsReadOnly = true;
                        this.RigheFasi_TempoLavorazione.IsReadOnly = true;
                        this.RigheFasi_CostoManodopera.IsReadOnly = true;
                        this.RigheFasi_CostoLavorazione.IsReadOnly = true;
                        this.RigheFasi_RelazioneFasi.IsReadOnly = false;
                        this.RigheFasi_Validita.IsReadOnly = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Rinumerazione sequenze fasi dei legami al fine di avere sempre corrispondenza tra le due griglie
        /// </summary>
        protected virtual void RinumeraSequenzeFasi()
        {
            // Only links with a non-zero IdRigaFase are processed; the ToList snapshot is taken
            // before updating. For example, a link pointing at phase IdRiga 7 whose Sequenza is
            // now 30 gets SequenzaFase 30.
            var righeLegameColl = this.Entity.GetRigheLegami<RigaLegameDistintaBase>().Where(a => a.IdRigaFase != 0).ToList();
            foreach (var rigaLegameCollegata in righeLegameColl)
            {
                var rigaFase = Entity.GetRigheFasi<RigaFaseDistintaBase>().Where(a => a.IdDistinta == rigaLegameCollegata.IdDistintaFase && a.IdRiga == rigaLegameCollegata.IdRigaFase).FirstOrDefault();
                rigaLegameCollegata.SequenzaFase = rigaFase.Sequenza;

            }
        }



    }
}
