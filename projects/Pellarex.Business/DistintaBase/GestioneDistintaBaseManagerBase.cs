/*
 * Drives the editing card for a bill of materials header and its grid of link rows by adjusting
 * control descriptors as data loads and changes. OnInit wires the browse filters and grid
 * callbacks. OnDataLoaded and OnDataChanged handle the header code, while OnDataSlaveChanged,
 * RigheLegami_BeforeDataEdit and RigheLegami_CurrentPositionChanged handle the row grid. The
 * row-column descriptors are shared by every row, so ImpostaRigaLegame is re-run for the current
 * row on each row event to reset its code view, read-only flags and hidden combo values by
 * TipoFiglio. Row lookups go through cardCommand, created in OnInit, and their results are written
 * back with Entity.SetRigaLegamiDistintaBase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;
using System.Data;
using Pellarex.DistintaBase;
using Pellarex.Enum;

namespace Pellarex.DistintaBase
{
    /// <summary>
    /// Most handlers are protected virtual, so a derived manager can replace the filter, edit and
    /// layout rules one at a time.
    /// </summary>
    public class GestioneDistintaBaseManagerBase : UIManagerBase
    {
        #region Properties
        /// <summary>
        /// Typed view of mEntity. The as cast yields null rather than throwing when the loaded
        /// entity is of another type, and every handler below dereferences it.
        /// </summary>
        public GestioneDistintaBaseEntityBase Entity
        {
            get { return mEntity as GestioneDistintaBaseEntityBase; }
        }

        /// <summary>
        /// Descriptors for the header code, the header combos, the link-row grid and its columns.
        /// They have protected setters and OnInit reads them without null checks, so they must be
        /// assigned before OnInit runs.
        /// </summary>
        public CodeControlDescriptor CodiceDistinta { get; protected set; }
        public ComboControlDescriptor TipoValorizzazione { get; protected set; }
        public ComboControlDescriptor Provenienza { get; protected set; }
        public GridControlDescriptor RigheLegami { get; protected set; }
        public GraphicComboControlDescriptor RigheLegami_TipoRigaLegame { get; protected set; }
        public CodeControlDescriptor RigheLegami_CodiceElemento { get; protected set; }
        public CodeControlDescriptor RigheLegami_IdRevisioneSemilavorato { get; protected set; }
        public ComboControlDescriptor RigheLegami_TipoValorizzazione { get; protected set; }
        public ComboControlDescriptor RigheLegami_TipoProvenienza { get; protected set; }
        #endregion

        /// <summary>
        /// Used for every lookup here (AlbeTor access and GetEntity), so no handler that touches it
        /// can run before OnInit has created it.
        /// </summary>
        protected CardCommand cardCommand;

        public GestioneDistintaBaseManagerBase()
        {
        }

        public override void OnInit()
        {
            // Created first so that the callbacks wired below can rely on it.
            cardCommand = CreateCommand<CardCommand>();

            // This is the starting lookup view. OnDataLoaded switches it to
            // "AnagraficaSemilavorati2" for an Added record and back to this view otherwise.
            CodiceDistinta.ViewName = "AnagraficaSemilavorati";
            CodiceDistinta.BrowserFilter = new Action<BrowserFilterArg>(Codice_BrowserFilter);
            // BeforeDataEdit vets each cell edit. CurrentPositionChanged re-lays the shared column
            // descriptors for the newly selected row.
            RigheLegami.BeforeDataEdit = new Action<BeforeDataEditArg>(RigheLegami_BeforeDataEdit);
            RigheLegami.CurrentPositionChanged= new Action<CurrentPositionArg>(RigheLegami_CurrentPositionChanged);
            // This view is only a starting value, because ImpostaRigaLegame replaces it for each
            // row type.
            RigheLegami_CodiceElemento.ViewName = "AnagraficaArticoli";
            RigheLegami_CodiceElemento.BrowserFilter = new Action<BrowserFilterArg>(RigheLegami_CodiceElemento_BrowserFilter);
            RigheLegami_IdRevisioneSemilavorato.ViewName = "RevisioneDistintaBase";
            RigheLegami_IdRevisioneSemilavorato.BrowserFilter = new Action<BrowserFilterArg>(RigheLegami_IdRevisioneSemilavorato_BrowserFilter);
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // The lookup view for the header code depends on whether the record is new (Added) or
            // already stored.
            if (Entity.EntityState == CardEntityState.Added)
                CodiceDistinta.ViewName = "AnagraficaSemilavorati2";
            else
                CodiceDistinta.ViewName = "AnagraficaSemilavorati";

            // A grid column is hidden when the matching feature is off in the parameters. Nothing
            // in this class shows it again.
            if (!Entity.ParametriDistintaBase.GestioneRevisioni)
            {
                RigheLegami.HiddenColumns.Add("IdRevisioneSemilavorato");
            }
            if (!Entity.GestioneSfrido)
            {
                RigheLegami.HiddenColumns.Add("PercSfrido");
            }

            // Only a new record may have its code typed, and an existing one is locked.
            // OnDataChanged also locks the code once a non-blank value is entered.
            CodiceDistinta.IsReadOnly = Entity.EntityState != CardEntityState.Added;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            // When the header code changes, it is locked if it is non-blank. The product found for
            // that code through cardCommand.AlbeTor is then handed to the entity.
            if (e.Property == "CodiceDistinta")
            {
                if (!String.IsNullOrWhiteSpace(Entity.CodiceDistinta))
                    CodiceDistinta.IsReadOnly = true;

                //? RECUPERATO CODICE PADRE !!
                ProdottiArticoli padre = AlbeTorCommon.GetProdottiArticoli(cardCommand.AlbeTor, Entity.CodiceDistinta);
                Entity.SetCodiceDistintaBase(padre);
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            // Only changes in the link grid are handled. Each case first re-lays the row's
            // descriptors with ImpostaRigaLegame and then passes a lookup result, or null, to
            // SetRigaLegamiDistintaBase.
            if (e.DataSlave == "RigheLegami")
            {
                RigaLegameDistintaBase rigaLegame = e.CurrentItem as RigaLegameDistintaBase;
                switch (e.Property)
                {
                    // A type change reapplies the row to the entity with no lookup result.
                    case "TipoFiglio":
                        ImpostaRigaLegame(rigaLegame);
                        Entity.SetRigaLegamiDistintaBase(rigaLegame, null);
                        break;
                    // A change of IdDistintaSemilavorato is looked up only for Semilavorato and
                    // Sottodistinta rows. Rows of other types get no entity update from this case.
                    case "IdDistintaSL":
                        ImpostaRigaLegame(rigaLegame);

                        if (rigaLegame.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato
                            || rigaLegame.TipoFiglio == TipoRigaLegameDistintaBase.Sottodistinta)
                        {
                            RigaLegameDistintaBaseResult result = AlbeTorDistintaBase.GetRigaLegameDistintaBaseResult(
                                cardCommand.AlbeTor, rigaLegame.TipoFiglio, rigaLegame.IdDistintaSemilavorato);
                            Entity.SetRigaLegamiDistintaBase(rigaLegame, result);
                        }
                        break;
                    // A revision change is looked up by child code plus revision, again only for
                    // the two sub-assembly types.
                    case "IdRevisioneSemilavorato":
                        ImpostaRigaLegame(rigaLegame);

                        if (rigaLegame.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato
                            || rigaLegame.TipoFiglio == TipoRigaLegameDistintaBase.Sottodistinta)
                        {
                            RigaLegameDistintaBaseResult result = AlbeTorDistintaBase.GetRigaLegameDistintaBaseResult(
                                cardCommand.AlbeTor, rigaLegame.TipoFiglio, rigaLegame.CodiceFiglio, 
                                rigaLegame.IdRevisioneSemilavorato);
                            Entity.SetRigaLegamiDistintaBase(rigaLegame, result);
                        }
                        break;
                    // The code change goes through a virtual method, so a derived manager can
                    // change how the code is looked up.
                    case "CodiceFiglio":
                        OnDataSlaveChanged_CodiceFiglio(rigaLegame);
                        break;
                    // Clearing StopEsplosione also clears EscludiElemento. This matches
                    // RigheLegami_BeforeDataEdit, which refuses edits to EscludiElemento on
                    // Semilavorato and Sottodistinta rows whose StopEsplosione is off.
                    case "StopEsplosione":
                        if (!rigaLegame.StopEsplosione)
                            rigaLegame.EscludiElemento = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Every type except Nota is looked up by TipoFiglio and CodiceFiglio and the result is
        /// applied, then the method returns. A Nota row reaches the last line and is applied with
        /// null.
        /// </summary>
        protected virtual void OnDataSlaveChanged_CodiceFiglio(RigaLegameDistintaBase rigaLegame)
        {
            ImpostaRigaLegame(rigaLegame);

            if (rigaLegame.TipoFiglio != TipoRigaLegameDistintaBase.Nota)
            {
                RigaLegameDistintaBaseResult result = AlbeTorDistintaBase.GetRigaLegameDistintaBaseResult(
                    cardCommand.AlbeTor, rigaLegame.TipoFiglio, rigaLegame.CodiceFiglio);
                Entity.SetRigaLegamiDistintaBase(rigaLegame, result);
                return;
            }

            Entity.SetRigaLegamiDistintaBase(rigaLegame, null);
        }

        /// <summary>
        /// Gates the two item-information actions on the current grid row. They are allowed only
        /// when a row is current, the grid has rows, and that row is Semilavorato, Articolo or
        /// Sottodistinta. For example, a Costo or Nota row returns false. Every other action defers
        /// to base.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            RigaLegameDistintaBase rigaLegame = RigheLegami.CurrentItem as RigaLegameDistintaBase;
            if (action == "CMInfoArticolo" || action == "CMCruscottoArticoli")
            {
                if (rigaLegame == null || Entity.GetRigheLegami<RigaLegameDistintaBase>().Count() == 0)
                    return false;
                if (rigaLegame.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato
                    || rigaLegame.TipoFiglio == TipoRigaLegameDistintaBase.Articolo
                    || rigaLegame.TipoFiglio == TipoRigaLegameDistintaBase.Sottodistinta)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return base.OnAllowAction(action);
        }

        protected override void OnAction(string action)
        {
            // Base handling runs first. CMCruscottoArticoliPF opens the dashboard for the header
            // code and its origin depot, and the SK cases only set the current row's TipoFiglio.
            base.OnAction(action);

            RigaLegameDistintaBase rigaLegame = RigheLegami.CurrentItem as RigaLegameDistintaBase;
            switch (action)
            {
                case "CMCruscottoArticoliPF":
                    ApriCruscottoArticoli(Entity.CodiceDistinta, Entity.DepositoProvenienza, UserContext.Current.DataApplicazione);

                    break;
                case "CMCruscottoArticoli":
                    // This reads rigaLegame without a null check. OnAllowAction allows this action
                    // only when a row is current.
                    ApriCruscottoArticoli(rigaLegame.CodiceFiglio, rigaLegame.DepositoProvenienza, UserContext.Current.DataApplicazione);
                    break;
                case "SKTipoLegameMP":
                    rigaLegame.TipoFiglio = TipoRigaLegameDistintaBase.Articolo;
                    break;
                case "SKTipoLegameSL":
                    rigaLegame.TipoFiglio = TipoRigaLegameDistintaBase.Semilavorato;
                    break;
                case "SKTipoLegameCosto":
                    rigaLegame.TipoFiglio = TipoRigaLegameDistintaBase.Costo;
                    break;
                case "SKTipoLegameNota":
                    rigaLegame.TipoFiglio = TipoRigaLegameDistintaBase.Nota;
                    break;
            }
            // Every action except the Excel import re-applies the row layout and pushes the current
            // row, if any, to the entity, so shortcut type changes take effect at once.
            if (action != "CMImportXls" && rigaLegame != null)
            {
                ImpostaRigaLegame(rigaLegame);
                Entity.SetRigaLegamiDistintaBase(rigaLegame, null);
            }
        }

        /// <summary>
        /// Clears NuovaRevisione before every Save. The returned list is always empty and base is
        /// not consulted.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            if (action == "Save")
            {
                Entity.NuovaRevisione = false;
            }
            return new MessageList();
        }

        /// <summary>
        /// Appends the validity-date clause rather than replacing the pattern. An existing pattern
        /// "X" becomes "X AND (DataFineValidita OR FineValiditaNulla)". The two names in the clause
        /// are the parameter names added below: FineValidita on or after the application date, or
        /// FineValidita empty.
        /// </summary>
        protected virtual void Codice_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                if (!String.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                    arg.Filters.ForceWherePattern += " AND " ;
                arg.Filters.ForceWherePattern += "(DataFineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// Vets one cell edit, and setting arg.CancelMessage refuses it. The checks run in order,
        /// and a later one can overwrite an earlier message. For example, UnitaMisura on a Costo
        /// row with GestitoMatricole set is first refused for matricole, and then the Costo case
        /// replaces the text.
        /// </summary>
        protected virtual void RigheLegami_BeforeDataEdit(BeforeDataEditArg arg)
        {
            RigaLegameDistintaBase rigaLegame = arg.CurrentItem as RigaLegameDistintaBase;
            // TipoFiglio is locked on any row type other than Nessuno, Semilavorato and
            // Sottodistinta once CodiceFiglio or Descrizione holds text. The early return skips
            // every later check, including the ImpostaRigaLegame call at the end.
            if (arg.Property == "TipoFiglio")
            {
                if (rigaLegame.TipoFiglio != TipoRigaLegameDistintaBase.Nessuno
                    && rigaLegame.TipoFiglio != TipoRigaLegameDistintaBase.Semilavorato
                    && rigaLegame.TipoFiglio != TipoRigaLegameDistintaBase.Sottodistinta)
                {
                    if(!String.IsNullOrWhiteSpace(rigaLegame.CodiceFiglio) || !String.IsNullOrWhiteSpace(rigaLegame.Descrizione))
                        arg.CancelMessage = new TextItem("Campo non editabile", -1);
                }
                return;
            }
            if (arg.Property == "UnitaMisuraBase" || arg.Property == "UnitaMisura")
            {
                if(rigaLegame.GestitoMatricole)
                    arg.CancelMessage = new TextItem("Campo non editabile: articolo gestito a matricole", -1);
            }
            // On a Semilavorato or Sottodistinta row, EscludiElemento is editable only while
            // StopEsplosione is set. Articolo, Costo and Nota rows are never refused here, and any
            // other type, such as Nessuno or Servizio, is always refused.
            if(arg.Property == "EscludiElemento")
            {
                if (!rigaLegame.StopEsplosione
                    || (rigaLegame.TipoFiglio != TipoRigaLegameDistintaBase.Semilavorato && rigaLegame.TipoFiglio != TipoRigaLegameDistintaBase.Sottodistinta))
                {
                    if(rigaLegame.TipoFiglio != TipoRigaLegameDistintaBase.Articolo
                        && rigaLegame.TipoFiglio != TipoRigaLegameDistintaBase.Costo
                        && rigaLegame.TipoFiglio != TipoRigaLegameDistintaBase.Nota)
                        arg.CancelMessage = new TextItem("Campo non editabile", -1);
                }
            }

            // These are the per-type rules. Articolo and Semilavorato rows refuse CostoUnitario,
            // Articolo rows also refuse StopEsplosione, and both refuse PercentualeSfrido when
            // GestitoMatricole is set. Costo and Nota rows use allow-lists.
            switch (rigaLegame.TipoFiglio)
            {
                case TipoRigaLegameDistintaBase.Articolo:
                    if (arg.Property == "CostoUnitario")
                        arg.CancelMessage = new TextItem("Campo non editabile per le materie prime", -1);
                    if (arg.Property == "StopEsplosione")
                        arg.CancelMessage = new TextItem("Campo non editabile per le materie prime", -1);
                    if (arg.Property == "PercentualeSfrido" && rigaLegame.GestitoMatricole)
                        arg.CancelMessage = new TextItem("Campo non editabile per articoli gestiti a matricole", -1);
                    break;
                case TipoRigaLegameDistintaBase.Semilavorato:
                    if (arg.Property == "CostoUnitario")
                        arg.CancelMessage = new TextItem("Campo non editabile per i semilavorati", -1);
                    if(arg.Property == "PercentualeSfrido" && rigaLegame.GestitoMatricole)
                        arg.CancelMessage = new TextItem("Campo non editabile per articoli gestiti a matricole", -1);
                    break;
                case TipoRigaLegameDistintaBase.Costo:
                    // This is the allow-list for Costo rows. Any property not listed here and not
                    // starting with "NCP" is refused.
                    if (arg.Property != "TipoFiglio"
                        && arg.Property != "Sequenza"
                        && arg.Property != "CodiceFiglio"
                        && arg.Property != "Descrizione"
                        && arg.Property != "Quantita"
                        && arg.Property != "QuantitaCalc"
                        && arg.Property != "CostoUnitario"
                        && arg.Property != "DataInizioValidita"
                        && arg.Property != "DataFineValidita"
                        && arg.Property != "Nota"
                        && arg.Property != "SoloSeCalcolo"
                        && arg.Property != "EscludiElemento"
                        && !arg.Property.StartsWith("NCP"))
                    {
                        arg.CancelMessage = new TextItem("Campo non editabile per i costi", -1);
                    }
                    break;
                case TipoRigaLegameDistintaBase.Nota:
                    // The allow-list for Nota rows is shorter. Only the type, sequence,
                    // description, the two flags and "NCP"-prefixed properties stay editable.
                    if (arg.Property != "TipoFiglio"
                        && arg.Property != "Sequenza"
                        && arg.Property != "Descrizione"
                        && arg.Property != "SoloSeCalcolo"
                        && arg.Property != "EscludiElemento"
                        && !arg.Property.StartsWith("NCP"))
                    {
                        arg.CancelMessage = new TextItem("Campo non editabile per le note", -1);
                    }
                    break;
            }

            // Re-lays the shared descriptors for this row before the editor opens, so the lookup
            // view and combos match its type.
            ImpostaRigaLegame(rigaLegame);
        }

        protected virtual void RigheLegami_CurrentPositionChanged(CurrentPositionArg arg)
        {
            RigaLegameDistintaBase rigaLegame = arg.CurrentItem as RigaLegameDistintaBase;

            // Selecting another row re-applies its layout, because the column descriptors are not
            // held per row.
            ImpostaRigaLegame(rigaLegame);
        }




        /// <summary>
        /// Reads the grid's current row rather than anything in arg. The Semilavorato case and the
        /// date branches assign the pattern with =, which replaces any earlier one.
        /// Entity.CodiceDistinta is excluded so the bill is not offered as its own child.
        /// </summary>
        protected virtual void RigheLegami_CodiceElemento_BrowserFilter(BrowserFilterArg arg)
        {
            RigaLegameDistintaBase rigaLegame = RigheLegami.CurrentItem as RigaLegameDistintaBase;
            switch (rigaLegame.TipoFiglio)
            {
                case TipoRigaLegameDistintaBase.Semilavorato:
                    // Offers Tecnica bills whose code is not this one, or DistintaBaseNeutra bills
                    // whose base variant is not this one. In either case DistintaGhost must be
                    // false, and the date clause is appended afterwards.
                    arg.Filters.ForceWherePattern = "((CodArt AND TipoDistintaBase) OR (CodArtBaseVariante AND TipoDistintaBaseNeutra)) AND DistintaGhost ";
                    arg.Filters.Add(new DataParameter("CodArt", "CodArt", "PRDSemilavoratiDistinta", DataType.String, Operator.NotEqual, Entity.CodiceDistinta));
                    arg.Filters.Add(new DataParameter("TipoDistintaBase", "TipoDistinta", "PRDSemilavoratiDistinta", DataType.Int, Operator.Equal, (int)TipoDistintaBase.Tecnica));
                    arg.Filters.Add(new DataParameter("CodArtBaseVariante", "CodArtBaseVariante", "PRDSemilavoratiDistinta", DataType.String, Operator.NotEqual, Entity.CodiceDistinta));
                    arg.Filters.Add(new DataParameter("TipoDistintaBaseNeutra", "TipoDistinta", "PRDSemilavoratiDistinta", DataType.Int, Operator.Equal, (int)TipoDistintaBase.DistintaBaseNeutra));

                    arg.Filters.Add(new DataParameter("DistintaGhost", "DistintaGhost", "PRDSemilavoratiDistinta", DataType.Boolean, Operator.Equal, false));
                    if (Entity.AbilitaGestioneDateValidita)
                    {
                        arg.Filters.ForceWherePattern += " AND (FineValidita OR FineValiditaNulla)";
                        arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "PRDSemilavoratiDistinta", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                        arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "PRDSemilavoratiDistinta", DataType.Date, Operator.Equal, null));
                    }
                    break;
                // Sottodistinta applies the same code exclusion and Tecnica type, but requires
                // DistintaGhost true. Its three names are joined into the pattern only when the
                // date branch has already put a clause there.
                case TipoRigaLegameDistintaBase.Sottodistinta:
                    if (Entity.AbilitaGestioneDateValidita)
                    {
                        arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                        arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "PRDSemilavoratiDistinta", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                        arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "PRDSemilavoratiDistinta", DataType.Date, Operator.Equal, null));
                    }

                    if(!String.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                        arg.Filters.ForceWherePattern += " AND CodArt AND TipoDistinta AND DistintaGhost";
                    arg.Filters.Add(new DataParameter("CodArt", "CodArt", "PRDSemilavoratiDistinta", DataType.String, Operator.NotEqual, Entity.CodiceDistinta));
                    arg.Filters.Add(new DataParameter("TipoDistinta", "TipoDistinta", "PRDSemilavoratiDistinta", DataType.Int, Operator.Equal, (int)TipoDistintaBase.Tecnica));
                    
                    arg.Filters.Add(new DataParameter("DistintaGhost", "DistintaGhost", "PRDSemilavoratiDistinta", DataType.Boolean, Operator.Equal, true));
                    break;
                // Nessuno and Articolo offer items from MAGAnagraficaArticoli with
                // TipoArticolo.Prodotto and BaseVariante false. As above, the names join the
                // pattern only if the date branch set it.
                case TipoRigaLegameDistintaBase.Nessuno:
                case TipoRigaLegameDistintaBase.Articolo:
                    if (Entity.AbilitaGestioneDateValidita)
                    {
                        arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                        arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                        arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.Equal, null));
                    }
                    if(!String.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                        arg.Filters.ForceWherePattern += " AND TipoArticoloProduzione AND BaseVariante ";
                    arg.Filters.Add(new DataParameter("TipoArticoloProduzione", "TipoArticoloProduzione", "MAGAnagraficaArticoli", DataType.Int, Operator.Equal, (int)TipoArticolo.Prodotto));
                    arg.Filters.Add(new DataParameter("BaseVariante", "BaseVariante", "MAGAnagraficaArticoli", DataType.Boolean, Operator.Equal, false));
                    break;
                // Any other row type adds no filter, so the browse shows its view unfiltered.
                default:
                    break;
            }
        }

        /// <summary>
        /// Limits revisions to the bill whose CodDistinta equals the current row's CodiceFiglio,
        /// for Articolo, Semilavorato and Sottodistinta rows. Other types leave the browse
        /// unfiltered. The method is private, unlike the other filters, so a derived manager cannot
        /// override it.
        /// </summary>
        private void RigheLegami_IdRevisioneSemilavorato_BrowserFilter(BrowserFilterArg arg)
        {
            RigaLegameDistintaBase rigaLegame = RigheLegami.CurrentItem as RigaLegameDistintaBase;
            switch (rigaLegame.TipoFiglio)
            {
                case TipoRigaLegameDistintaBase.Articolo:
                case TipoRigaLegameDistintaBase.Semilavorato:
                case TipoRigaLegameDistintaBase.Sottodistinta:
                    arg.Filters.Add(new DataParameter("CodDistinta", "CodDistinta", "PRDDistintaTesta", DataType.String, Operator.Equal, rigaLegame.CodiceFiglio));
                    break;

            }

        }

        /// <summary>
        /// Sets the shared row-column descriptors for one row type. TipoValorizzazione's hidden
        /// values are cleared first, so only the current case's additions remain. TipoProvenienza's
        /// hidden values and the read-only flags are not reset on entry, so a branch that does not
        /// set one keeps what the previous row left.
        /// </summary>
        protected virtual void ImpostaRigaLegame(RigaLegameDistintaBase rigaLegame)
        {
            RigheLegami_TipoValorizzazione.HiddenValues.Clear();
            switch (rigaLegame.TipoFiglio)
            {
                // All valuation types stay visible here, because the removals act on the list that
                // was just cleared. Both combos are editable unless EntityState is None, and the
                // provenance hidden values are cleared.
                case TipoRigaLegameDistintaBase.Semilavorato:
                case TipoRigaLegameDistintaBase.Sottodistinta:
                    RigheLegami_CodiceElemento.IsReadOnly = false;
                    RigheLegami_CodiceElemento.ViewName = "AnagraficaSemilavorati3";
                    RigheLegami_TipoValorizzazione.IsReadOnly = Entity.EntityState == CardEntityState.None;
                    RigheLegami_TipoValorizzazione.HiddenValues.Remove((int)TipoValorizzazioneProdottoFinitoSemilavorati.Xls);
                    RigheLegami_TipoValorizzazione.HiddenValues.Remove((int)TipoValorizzazioneProdottoFinitoSemilavorati.OrdineDistinta);
                    RigheLegami_TipoValorizzazione.HiddenValues.Remove((int)TipoValorizzazioneProdottoFinitoSemilavorati.Materiale);
                    RigheLegami_TipoValorizzazione.HiddenValues.Remove((int)TipoValorizzazioneProdottoFinitoSemilavorati.Physical);
                    RigheLegami_TipoValorizzazione.HiddenValues.Remove((int)TipoValorizzazioneProdottoFinitoSemilavorati.CostoStandard);
                    RigheLegami_TipoValorizzazione.HiddenValues.Remove((int)TipoValorizzazioneProdottoFinitoSemilavorati.Reale);
                    RigheLegami_TipoValorizzazione.HiddenValues.Remove((int)TipoValorizzazioneProdottoFinitoSemilavorati.PartelListIngMac);
                    RigheLegami_TipoValorizzazione.HiddenValues.Remove((int)TipoValorizzazioneProdottoFinitoSemilavorati.NotaCredito);

                    

                    RigheLegami_TipoProvenienza.IsReadOnly = Entity.EntityState == CardEntityState.None;
                    RigheLegami_TipoProvenienza.HiddenValues.Clear();
                    break;
                // Articolo and Nessuno hide the eight valuation types listed, and both combos are
                // editable unless EntityState is None.
                case TipoRigaLegameDistintaBase.Articolo:
                case TipoRigaLegameDistintaBase.Nessuno:
                    RigheLegami_CodiceElemento.IsReadOnly = false;
                    RigheLegami_CodiceElemento.ViewName = "AnagraficaArticoli";
                    RigheLegami_TipoValorizzazione.IsReadOnly = Entity.EntityState == CardEntityState.None;
                    RigheLegami_TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.Xls);
                    RigheLegami_TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.OrdineDistinta);
                    RigheLegami_TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.Materiale);
                    RigheLegami_TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.Physical);
                    RigheLegami_TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.CostoStandard);
                    RigheLegami_TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.Reale);
                    RigheLegami_TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.PartelListIngMac);
                    RigheLegami_TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.NotaCredito);

                    RigheLegami_TipoProvenienza.IsReadOnly = Entity.EntityState == CardEntityState.None;
                    RigheLegami_TipoProvenienza.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.Xls);
                    break;
                // Costo only switches the code lookup view. The combos' read-only flags and hidden
                // values stay as the previous row left them, apart from the valuation list cleared
                // above.
                case TipoRigaLegameDistintaBase.Costo:
                    RigheLegami_CodiceElemento.IsReadOnly = false;
                    RigheLegami_CodiceElemento.ViewName = "AnagraficaCosti";
                    break;
                // A Nota row locks the code, valuation and provenance columns. Its ViewName is
                // left as it was.
                case TipoRigaLegameDistintaBase.Nota:
                    RigheLegami_CodiceElemento.IsReadOnly = true;
                    RigheLegami_TipoValorizzazione.IsReadOnly = true;
                    RigheLegami_TipoProvenienza.IsReadOnly = true;
                    break;
                // Servizio makes valuation editable whatever the EntityState and hides ten
                // valuation types. Provenance is locked.
                case TipoRigaLegameDistintaBase.Servizio:
                    RigheLegami_CodiceElemento.IsReadOnly = false;
                    RigheLegami_CodiceElemento.ViewName = "AnagraficaServizi";
                    RigheLegami_TipoValorizzazione.IsReadOnly = false;
                    RigheLegami_TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.External);
                    RigheLegami_TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.Fixed);
                    RigheLegami_TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.OrdineDistinta);
                    RigheLegami_TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.Xls);
                    RigheLegami_TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.Materiale);
                    RigheLegami_TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.Physical);
                    RigheLegami_TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.CostoStandard);
                    RigheLegami_TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.Reale);
                    RigheLegami_TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.PartelListIngMac);
                    RigheLegami_TipoValorizzazione.HiddenValues.Add((int)TipoValorizzazioneProdottoFinitoSemilavorati.NotaCredito);

                    RigheLegami_TipoProvenienza.IsReadOnly = true;
                    break;
                default:
                    break;
            }
        }
 
        /// <summary>
        /// Builds the dashboard parameters, loads the "MonitorArticoli" entity through cardCommand,
        /// and shows it in the view of the same name. Both callers in this class pass
        /// UserContext.Current.DataApplicazione as the calculation date.
        /// </summary>
        protected virtual void ApriCruscottoArticoli(string articolo, string deposito, DateTime dataCalcolo)
        {
            CruscottoArticoliParamEntity param = new CruscottoArticoliParamEntity();
            param.Articolo = articolo;
            param.Deposito = deposito;
            param.DataCalcolo = dataCalcolo;
            CruscottoArticoliEntity entity = cardCommand.GetEntity<CruscottoArticoliEntity>("MonitorArticoli", param);

            ClientCommand.ShowDataView("MonitorArticoli", entity, null, null);
        }
    }
}
