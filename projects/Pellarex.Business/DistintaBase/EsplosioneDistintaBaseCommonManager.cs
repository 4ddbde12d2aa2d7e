/*
 * Adds revision, configuration, phase and cost controls to the shared explosion screen and keeps
 * their read-only state in step with the entity. OnInit binds each lookup to a view and a filter
 * callback. OnDataLoaded sets the starting editable state from GestioneRevisioni, TipoDocumento
 * and ProdottoFinito. OnDataChanged re-applies the revision and configuration rules when
 * ProdottoFinito changes, and locks and resets the explosion level when ConsideraLivelli is
 * cleared. The filter callbacks read the entity each time they are invoked, so lookups follow the
 * current finished product.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.DistintaBase
{
    public class EsplosioneDistintaBaseCommonManager : EsplosioneDistintaBaseManagerBase
    {
        #region Properties
        /// <summary>
        /// Casts mEntity on every access; an entity of another type throws InvalidCastException.
        /// </summary>
        public EsplosioneDistintaBaseEntity Entity
        {
            get
            {
                return (EsplosioneDistintaBaseEntity)mEntity;
            }
        }
        /// <summary>
        /// None of these descriptors are created here, but OnInit and OnDataLoaded dereference
        /// them, so they must already be set when those run.
        /// </summary>
        public CodeControlDescriptor IdRevisione { get; protected set; }
        public CodeControlDescriptor IdConfigurazione { get; protected set; }
        public ControlDescriptor ConsideraLivelli { get; protected set; }
        public NumericControlDescriptor LivelloDiEsplosione { get; protected set; }
        public CodeControlDescriptor Fasi { get; protected set; }
        public AccordionControlDescriptor RigheLegamiFasi { get; protected set; }
        public ControlDescriptor Costi { get; protected set; }
        public ControlDescriptor ValorizzaProdottoFinito { get; protected set; }
        #endregion

        #region Constructor
        public EsplosioneDistintaBaseCommonManager()
        {

        }
        #endregion

        #region Overrides
        public override void OnInit()
        {
            base.OnInit();
            ProdottoFinito.ViewName = "AnagraficaSemilavorati1";
            ProdottoFinito.BrowserFilter = ProdottoFinito_BrowserFilter;
            IdRevisione.ViewName = "RevisioneDistintaBase";
            IdRevisione.BrowserFilter = Revisione_BrowserFilter;
            IdConfigurazione.ViewName = "ConfigurazioniProdotto";
            IdConfigurazione.BrowserFilter = IdConfigurazione_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // With revisions enabled, a revision can be picked only once a finished product is
            // set; without revisions the field stays locked.
            if (Entity.GestioneRevisioni)
            {
                IdRevisione.IsReadOnly = string.IsNullOrWhiteSpace(Entity.ProdottoFinito);
            }
            else
            {
                IdRevisione.IsReadOnly = true;
            }
            // Configuration is editable only on DDT documents with a finished product. For
            // example, a DDT with a blank ProdottoFinito gives false || true, so the field is
            // read-only.
            IdConfigurazione.IsReadOnly = (Entity.TipoDocumento != TipologiaDocumento.DDT || string.IsNullOrWhiteSpace(Entity.ProdottoFinito));

            // For these four document types, phases are disabled, forced to false and their
            // container hidden. Every other type unlocks the field and shows the container again.
            if (Entity.TipoDocumento == TipologiaDocumento.ScontrinoDiretto
                || Entity.TipoDocumento == TipologiaDocumento.RIPARAZIONE
                || Entity.TipoDocumento == TipologiaDocumento.ADERENZACONTOVIAGGIO
                || Entity.TipoDocumento == TipologiaDocumento.DOCUMENTOTRANSAZIONE
                )
            {
                Fasi.IsReadOnly = true;
                Entity.Fasi = false;
                DynamicContainers.HiddenContainers.Add("Fasi");
            }
            else
            {
                Fasi.IsReadOnly = false;
                DynamicContainers.HiddenContainers.Remove("Fasi");
            }

            // Only PrDistinteKit unlocks Costi and locks valuation, level flag and level. Other
            // types lock just Costi and leave the other three as set elsewhere.
            if (Entity.TipoDocumento == TipologiaDocumento.PrDistinteKit)
            {
                Costi.IsReadOnly = false;             
                ValorizzaProdottoFinito.IsReadOnly = true;
                ConsideraLivelli.IsReadOnly = true;
                LivelloDiEsplosione.IsReadOnly = true;
            }
            else
            {
                Costi.IsReadOnly = true;
            }

        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            switch (action)
            {
                case "Refresh":
                    // Sends the current entity to the server-side "EsplosioneDistintaBase" action
                    // after the base handling.
                    mServerCommand.ExecuteAction("EsplosioneDistintaBase", Entity);
                    break;
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case "ProdottoFinito":
                    // Repeats the load-time rule, except that with GestioneRevisioni false
                    // IdRevisione keeps whatever state it had.
                    if (Entity.GestioneRevisioni)
                    {
                        IdRevisione.IsReadOnly = string.IsNullOrWhiteSpace(Entity.ProdottoFinito);
                    }
                    IdConfigurazione.IsReadOnly = (Entity.TipoDocumento != TipologiaDocumento.DDT || string.IsNullOrWhiteSpace(Entity.ProdottoFinito));
                    break;
                case "ConsideraLivelli":
                    // Clearing ConsideraLivelli locks the level and resets it to 0, so no level
                    // chosen earlier stays on the entity.
                    LivelloDiEsplosione.IsReadOnly = !Entity.ConsideraLivelli;
                    if(!Entity.ConsideraLivelli)
                    {
                        Entity.LivelloDiEsplosione = 0;
                    }
                    break;
            }
        }

        protected override void AbilitaControlli()
        {
            base.AbilitaControlli();
            // Applied after the base enabling, so this rule has the last word on
            // LivelloDiEsplosione.
            LivelloDiEsplosione.IsReadOnly = !Entity.ConsideraLivelli;
        }

        private void ProdottoFinito_BrowserFilter(BrowserFilterArg arg)
        {
            // The pattern ORs the two parameters added below, so products of either the entity's
            // TipoDistintaBase or the neutral type are listed.
            arg.Filters.ForceWherePattern = "(TipoDistintaBase OR TipoDistintaBaseNeutra)";
            arg.Filters.Add(new DataParameter("TipoDistintaBase", "TipoDistinta", "PRDSemilavoratiDistinta", DataType.Int, Operator.Equal, (int)Entity.TipoDistintaBase));
            arg.Filters.Add(new DataParameter("TipoDistintaBaseNeutra", "TipoDistinta", "PRDSemilavoratiDistinta", DataType.Int, Operator.Equal, TipoDistintaBase.DistintaBaseNeutra));
        }

        private void Revisione_BrowserFilter(BrowserFilterArg arg)
        {
            // Lists revisions whose CodDistinta equals either ProdottoFinito or
            // ProdottoFinitoNeutra.
            arg.Filters.ForceWherePattern = "(CodDistinta OR CodDistintaNeutra)";
            arg.Filters.Add(new DataParameter("CodDistinta", "CodDistinta", "PRDDistintaTesta", DataType.String, Operator.Equal, Entity.ProdottoFinito));
            arg.Filters.Add(new DataParameter("CodDistintaNeutra", "CodDistinta", "PRDDistintaTesta", DataType.String, Operator.Equal, Entity.ProdottoFinitoNeutra));
        }

        private void IdConfigurazione_BrowserFilter(BrowserFilterArg arg)
        {
            // Limits configurations to those whose CodArt equals the current ProdottoFinito.
            arg.Filters.Add(new DataParameter("CodArt", "CodArt", "MAGConfigurazioniProdottoTeste", DataType.String, Operator.Equal, Entity.ProdottoFinito));
        }
        #endregion
    }

}
