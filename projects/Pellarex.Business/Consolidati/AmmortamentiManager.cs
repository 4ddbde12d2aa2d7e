/*
 * Drives an amortisation card whose header holds two account pickers and a grid of rows keyed by a
 * balance period. OnInit creates the card command and wires the account lookups, the period lookup
 * and the grid edit guard. An edit to useful life or to its percentage makes the entity derive the
 * other value. Row edits recalculate tax charges, deferred tax quotas and amortisation quotas. A
 * period edit also looks the period up on the server through the command, so OnInit must run
 * before any data event.
 */
using System;

using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Entity;

namespace Pellarex.Consolidati
{
    public class AmmortamentiManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit; its AlbeTor is passed to the period lookup in OnDataSlaveChanged.
        /// </summary>
        protected CardCommand mServerCommand;

        #region Control Descriptors

        public CodeControlDescriptor ContoImm { get; protected set; }

        public CodeControlDescriptor ContoQta { get; protected set; }

        public GridControlDescriptor RigheAmmortamenti { get; protected set; }

        public CodeControlDescriptor RigheAmmortamenti_Periodo { get; protected set; }

        public NumericControlDescriptor VitaUtile { get; protected set; }
        public NumericControlDescriptor PercVitaUtile { get; protected set; }


        #endregion
        #region Constructor

        public AmmortamentiManager()
        { }

        #endregion

        #region Public Properties

        public AmmortamentiEntity Entity
        {
            get { return mEntity as AmmortamentiEntity; }
        }

        #endregion

        #region Control Save & Load Methods
        #endregion


        #region Public Methods

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<CardCommand>();
            // Both account pickers read the aggregated chart of accounts and use the consolidated
            // account mask from the current user context; only their filters differ.
            ContoImm.ViewName = "PianoDeiContiAggregato";
            ContoImm.BrowserFilter = ContoImm_BrowserFilter;
            ContoImm.BrowserStart = UIUtility.BrowserStartPDCAggregato;
            ContoImm.Mask = CurrentUserContext.MaskContoConsolidato(UserContext.Current);

            ContoQta.ViewName = "PianoDeiContiAggregato";
            ContoQta.BrowserFilter = ContoQta_BrowserFilter;
            ContoQta.BrowserStart = UIUtility.BrowserStartPDCAggregato;
            ContoQta.Mask = CurrentUserContext.MaskContoConsolidato(UserContext.Current);

            RigheAmmortamenti_Periodo.ViewName = "PeriodiBilanci";
            RigheAmmortamenti.BeforeDataEdit = RigheAmmortamenti_BeforeDataEdit;

        }

        #endregion

        /// <summary>
        /// VitaUtile and PercVitaUtile feed each other: changing one makes the entity derive the
        /// other. Any other property is left to the base class.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            string property = e.Property;

            switch (property)
            {
                case "VitaUtile":
                    Entity.SettaPercentualeVitaUtile();
                    break;
                case "PercVitaUtile":
                    Entity.SettaVitaUtile();
                    break;
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            if (e.DataSlave == "RigheAmmortamenti")
            {
                RigaAmmortamenti riga = e.CurrentItem as RigaAmmortamenti;

                // A null old value is taken to mean a freshly added row, so the entity initialises
                // it before the property-specific recalculation below.
                if (e.OldValue == null)
                    Entity.InizializzaNuovaRiga(riga);


                switch (e.Property)
                {
                    case "Periodo":
                        // A duplicate period shows a message and returns before any recalculation,
                        // leaving the row's other values as they were.
                        if (Entity.VerificaPeriodo(riga) == false)
                        {
                            ClientCommand.ShowUserMessage(new TextItem("Il periodo selezionato è già presente"));
                            return;
                        }

                        var periodoBilancio = AlbeTorConsolidati.GetPeriodoBilancio(mServerCommand.AlbeTor, riga.Periodo);

                        if (periodoBilancio.IsValid)
                        {
                            Entity.SettaPeriodo(riga, periodoBilancio);
                        }
                        else
                        {
                            // An invalid code that is not empty is rolled back to the previous
                            // code, or to null if there was none. A cleared code resets the
                            // description and sets the period type to Completo.
                            if (!String.IsNullOrEmpty(riga.Periodo))
                            {
                                riga.Periodo = e.OldValue != null ? e.OldValue.ToString() : null;
                            }
                            else
                            {
                                riga.DescrizionePeriodo = String.Empty;
                                riga.TipoPeriodo = Enum.TipoPeriodoBilanci.Completo;
                            }
                        }

                        // These three calls run for every period change that passes the duplicate
                        // check, valid or not. CalcolaQuote gets the current historic cost here,
                        // while the CostoStorico branch passes the old cost instead.
                        Entity.CalcolaOneriFiscali(riga);
                        Entity.SettaQuotaPassivitaFiscaliDifferite(riga);
                        Entity.CalcolaQuote(riga, riga.CostoStorico);
                        break;
                    case "CostoStorico":
                        Entity.SettaQuotaPassivitaFiscaliDifferite(riga);
                        // The cost from before the edit is passed to the entity; Convert.ToDecimal
                        // turns a null old value into 0.
                        Entity.CalcolaQuote(riga, Convert.ToDecimal(e.OldValue));
                        break;
                    case "AliquotaAmmortamento":
                        Entity.CalcolaQuote(riga, riga.CostoStorico);
                        break;
                    case "QuotaAnnuale":
                        // Editing the annual quota uses a separate entity routine that starts from
                        // that quota, together with the current historic cost.
                        Entity.CalcolaQuoteDaQuotaAnnuale(riga, riga.CostoStorico);
                        break;

                }
            }
        }

        #region Private

        /// <summary>
        /// Limits the asset account picker to accounts of type Conto whose characteristic is
        /// Immobilizzazione; ForceWherePattern joins the two parameters with AND.
        /// </summary>
        private void ContoImm_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoConto", "TipoConto", "CNSPianoDeiConti", DataType.Int, Operator.Equal, Enum.TipologiaContoAggregato.Conto));
            arg.Filters.Add(new DataParameter("CaratteristicheConto", "CaratteristicheConto", "CNSPianoDeiConti", DataType.Int, Operator.Equal, Enum.CaratteristicheContoAggregato.Immobilizzazione));
            arg.Filters.ForceWherePattern = "TipoConto AND CaratteristicheConto";
        }
        /// <summary>
        /// The quota account picker requires type Conto and an Economico nature instead; the
        /// parameter named NaturaConto maps to the Natura column.
        /// </summary>
        private void ContoQta_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoConto", "TipoConto", "CNSPianoDeiConti", DataType.Int, Operator.Equal, Enum.TipologiaContoAggregato.Conto));
            arg.Filters.Add(new DataParameter("NaturaConto", "Natura", "CNSPianoDeiConti", DataType.Int, Operator.Equal, Enum.NaturaContoAggregato.Economico));
            arg.Filters.ForceWherePattern = "TipoConto AND NaturaConto";
        }
        protected void RigheAmmortamenti_BeforeDataEdit(BeforeDataEditArg args)
        {

            var riga = args.CurrentItem as RigaAmmortamenti;

            // Every column except Periodo and DescrizionePeriodo stays locked until the row has a period.
            if (riga != null && args.Property != "DescrizionePeriodo" && args.Property != "Periodo")
            {
                // Only null counts as having no period here; an empty string passes this check.
                if (riga.Periodo == null)
                {
                    args.CancelMessage = new TextItem("Inserire il Periodo");
                    return;
                }
            }
        }

        #endregion

    }
}
