/*
 * Drives the input form of a depreciation simulation report, keeping dependent values and
 * read-only states in step as the user edits. OnInit must run first: it creates the report
 * command, binds the subclass browser to its view and filter, locks the civil-law field and hides
 * some depreciation types. OnDataLoaded and OnDataChanged then recompute editability and derived
 * values from the entity's class, calculation type, depreciation type and lower-value-asset flag.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;

namespace Pellarex.Cespiti
{
    public class SimulazioneAmmortamentoReportManager : UIManagerBase
    {
        #region Members

        protected ReportCommand mServerCommand;

        #endregion Members

        #region Properties

        /// <summary>
        /// Casts the base entity, so it fails if the base holds another entity type.
        /// </summary>
        public SimulazioneAmmortamentoReportEntity Entity
        {
            get { return (SimulazioneAmmortamentoReportEntity)mEntity; }
        }

        public CodeControlDescriptor SottoClasse { get; protected set; }
        public ControlDescriptor Civilistiche { get; protected set; }
        public ComboControlDescriptor Ammortamento { get; protected set; }
        public ControlDescriptor Inferiori { get; protected set; }
        public ControlDescriptor CostoStorico { get; protected set; }

        #endregion Properties

        #region Constructors

        public SimulazioneAmmortamentoReportManager()
        {
        }

        #endregion Constructors

        #region Events

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();

            //Browsers
            SottoClasse.ViewName = "SottoClasseCespiti";
            SottoClasse.BrowserFilter = SottoClasse_BrowserFilter;

            //Readonly
            Civilistiche.IsReadOnly = true;
            DisabilitaTipologieAmmortamento();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // A null, empty or whitespace class keeps the subclass locked, since the browser
            // filter has no class to match.
            SottoClasse.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Classe);
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case nameof(Entity.Classe):
                    SottoClasse.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Classe);
                    // The old subclass was chosen under the previous class filter, so it is
                    // cleared rather than left stale.
                    Entity.Sottoclasse = string.Empty;
                    break;
                case nameof(Entity.TipoCalcolo):
                    // Only Entrambe turns the civil-only flag on and editable; any other type
                    // forces it false and locked.
                    if (Entity.TipoCalcolo == TipoQuoteCespiti.Entrambe)
                    {
                        Entity.SoloCivilistico = true;
                        Civilistiche.IsReadOnly = false;
                    }
                    else
                    {
                        Entity.SoloCivilistico = false;
                        Civilistiche.IsReadOnly = true;
                    }
                    break;
                case nameof(Entity.TipologiaAmmortamento):
                    // With Integrale, both fields are set and locked, with the limit taken from
                    // ImportoAmmtoIntegrale. With any other type, the flag becomes false, the
                    // limit becomes zero and the flag is editable. The limit stays locked because
                    // the flag is now false.
                    Entity.CespitiInferiori = Entity.TipologiaAmmortamento == TipoAmmortamento.Integrale;
                    Entity.LimiteCostoStorico = Entity.TipologiaAmmortamento == TipoAmmortamento.Integrale ? Entity.ImportoAmmtoIntegrale : decimal.Zero;
                    Inferiori.IsReadOnly = Entity.TipologiaAmmortamento == TipoAmmortamento.Integrale;
                    CostoStorico.IsReadOnly = Entity.TipologiaAmmortamento == TipoAmmortamento.Integrale || !Entity.CespitiInferiori;
                    break;
                case nameof(Entity.CespitiInferiori):
                    if (Entity.CespitiInferiori)
                    {
                        // The limit follows the flag: the integral amount when it is set, zero
                        // when it is not, and it is editable only while the flag is set.
                        Entity.LimiteCostoStorico = Entity.ImportoAmmtoIntegrale;
                    }
                    else
                    {
                        Entity.LimiteCostoStorico = decimal.Zero;
                    }
                    CostoStorico.IsReadOnly = !Entity.CespitiInferiori;
                    break;
                default: break;
            }
        }



        #endregion Events

        #region Methods

        private void DisabilitaTipologieAmmortamento()
        {
            // These values go into the combo's hidden list, leaving only the remaining types
            // offered.
            Ammortamento.HiddenValues.Add((int)TipoAmmortamento.PuroSenzaCostoStorico);
            Ammortamento.HiddenValues.Add((int)TipoAmmortamento.PuroPartireDalCostoStorico);
            Ammortamento.HiddenValues.Add((int)TipoAmmortamento.Manuale);
            Ammortamento.HiddenValues.Add((int)TipoAmmortamento.NonCalcolareQA);
            Ammortamento.HiddenValues.Add((int)TipoAmmortamento.PuroSenzaCostoStorico);
        }

        private void SottoClasse_BrowserFilter(BrowserFilterArg arg)
        {
            // The filter reads Entity.Classe at the time the browser runs, so it always matches
            // the current class code.
            arg.Filters.Add(new DataParameter("CodClasseCespite", "CodClasseCespite", null, DataType.String, Operator.Equal, Entity.Classe));
        }

        #endregion Methods
    }
}
