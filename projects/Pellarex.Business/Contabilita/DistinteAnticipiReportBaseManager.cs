/*
 * Base manager for the advance-slip report masks, extended by the slip print and slip list
 * managers. OnInit creates the report command, sets up the company bank and payment type browsers,
 * and locks the valuation date. The bank browser lists only advance or factoring relationships,
 * optionally limited to those still valid at the application date. Edits to the end of the slip
 * number or date range, and any preview, run CheckLimit. It copies a lone filled bound onto the
 * empty one, so a half-filled range becomes a single value.
 */
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    public class DistinteAnticipiReportBaseManager : EstroAF.UIManagerBase
    {
        /// <summary>
        /// Manager per le Liste delle distinte di anticipo e Stampa delle Distinte di anticipo
        /// </summary>
        protected EstroAF.ReportCommand mServerCommand;
        public DistinteAnticipiReportBaseEntity Entity
        { get { return mEntity as DistinteAnticipiReportBaseEntity; } }

        #region Controldescriptor

        public CodeControlDescriptor BancheDitta { get; protected set; }
        public ComboControlDescriptor TipoDistinta { get; protected set; }
        public ControlDescriptor Iban { get; protected set; }
        public ControlDescriptor DataValutazione { get; protected set; }
        public CodeControlDescriptor TipologiaPagamento { get; protected set; }
        public CodeControlDescriptor ContoCassa { get; protected set; }
        public ControlDescriptor StampaDettagliata { get; protected set; }
        public ControlDescriptor StampaEstinzioni { get; protected set; }
        #endregion
        public override void OnInit()
        {
            // inizializzo il command utilizzato al momento del preview e della stampa
            mServerCommand = CreateCommand<EstroAF.ReportCommand>();

            BancheDitta.ViewName = "BancheDitta";
            // The filter is rebuilt each time the browser opens, so it follows the current value
            // of AbilitaGestioneDateValidita.
            BancheDitta.BrowserFilter = BancheDitta_BrowserFilter;
            TipologiaPagamento.ViewName = "TipologiePagamento";
            TipologiaPagamento.BrowserFilter = TipologiaPagamento_BrowserFilter;
            DataValutazione.IsReadOnly = true;
        }

        void BancheDitta_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoRapportoAnticipi", "TipoRapporto", "STDBancheDitta", DataType.Decimal, Operator.Equal, Enum.TipoRapporto.Anticipo));
            arg.Filters.Add(new DataParameter("TipoRapportoFactoring", "TipoRapporto", "STDBancheDitta", DataType.Decimal, Operator.Equal, Enum.TipoRapporto.Factoring));

            // The pattern refers to the parameters by their first argument, so the two
            // relationship filters are combined with OR rather than AND.
            arg.Filters.ForceWherePattern = "(TipoRapportoAnticipi OR TipoRapportoFactoring)";

            if (Entity.AbilitaGestioneDateValidita)
            {
                // With validity dates on, the pattern becomes "(TipoRapportoAnticipi OR
                // TipoRapportoFactoring) AND (DataFineValidita OR DataFineValiditaNulla)": a bank
                // qualifies when its validity ends after the application date or has no end.
                arg.Filters.ForceWherePattern += " AND (DataFineValidita OR DataFineValiditaNulla)";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDBancheDitta", DataType.Date, Operator.Greater, EstroAF.UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("DataFineValiditaNulla", "FineValidita", "STDBancheDitta", DataType.Date, Operator.Equal, null));
            }
        }

        void TipologiaPagamento_BrowserFilter(BrowserFilterArg arg)
        {
        }

        protected override void OnDataChanged(EstroAF.DataChangedEventArgs e)
        {

            switch (e.Property)
            {
                // Only the "to" bounds trigger CheckLimit here; a lone "from" bound is completed
                // at preview time.
                case "DataDistintaA":
                case "NumeroDistintaA":
                    CheckLimit();
                    break;

                case "BancaPresentazione":
                    {
                        // Zero means no bank, so the description is read from the browser only
                        // after one has been picked.
                        if (Entity.BancaPresentazione != 0)
                            Entity.DescrizioneBanca = this.BancheDitta.LastBrowserResult.Description;
                        break;
                    }
                case "TipologiePagamento":
                    {
                        //controllo per gestire il comportamento dell'update agent che fa il sincronismo di tutti data control descriptor
                        if (Entity.TipologiePagamento != 0)
                            Entity.DescrizioneTipologiaPagamento = this.TipologiaPagamento.LastBrowserResult.Description;

                        break;
                    }

            }

        }

        protected override MessageList OnBeforeAction(string action)
        {
            // This list always comes back empty, so the preview step adds no messages and only
            // normalises the ranges.
            MessageList retMessageList = new MessageList();

            if (action == "Preview" || action == "PreviewNew")
                CheckLimit();

            return retMessageList;
        }

        /// <summary>
        /// permette di lasciare una sola data se è stato inserita solo la riga del da o solo quella dell'a
        /// </summary>
        private void CheckLimit()
        {
            // Example: a blank NumeroDistintaDa with NumeroDistintaA "15" gives the range 15 to
            // 15. Ranges with both bounds blank or both filled are left unchanged.
            if (string.IsNullOrWhiteSpace(Entity.NumeroDistintaDa) && !string.IsNullOrWhiteSpace(Entity.NumeroDistintaA))
                Entity.NumeroDistintaDa = Entity.NumeroDistintaA;
            else if (!string.IsNullOrWhiteSpace(Entity.NumeroDistintaDa) && string.IsNullOrWhiteSpace(Entity.NumeroDistintaA))
                Entity.NumeroDistintaA = Entity.NumeroDistintaDa;

            // Dates follow the same rule, with DBHelper.IsNullDate detecting an empty bound.
            if (DBHelper.IsNullDate(Entity.DataDistintaDa) && !DBHelper.IsNullDate(Entity.DataDistintaA))
                Entity.DataDistintaDa = Entity.DataDistintaA;
            else if (!DBHelper.IsNullDate(Entity.DataDistintaDa) && DBHelper.IsNullDate(Entity.DataDistintaA))
                Entity.DataDistintaA = Entity.DataDistintaDa;
        }

    }
}
