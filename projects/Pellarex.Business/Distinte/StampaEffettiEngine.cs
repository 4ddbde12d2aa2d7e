/*
 * A report engine for effects. Read presets only the payment type (code 4) and its looked-up
 * description, after the base read. The header lists the customer, the date range, the payment
 * type, the distinta assignment filter and the presenting bank, each only when set. GetLocations
 * adds the layout flag to the shared parameters, then registers the _RPTTMPEstratto table, which
 * COGStampaEffetti fills.
 */
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Distinte
{
    public class StampaEffettiEngine : InvioMailBaseReportEngine
    {
        private const short RICEVUTA_BANCARIA = 4;

        #region Constructors
        protected StampaEffettiEngine(string itemName) : base(itemName)
        {
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// A cast with as, so this is null when mEntity is of another type.
        /// </summary>
        protected StampaEffettiEntity Entity
        {
            get { return mEntity as StampaEffettiEntity; }
        }
        #endregion Properties

        #region Read
        /// <summary>
        /// Unlike the other effects engine, this one sets no dates, so DataInizio and DataFine keep
        /// whatever the base read left.
        /// </summary>
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            Entity.TipologiePagamento = RICEVUTA_BANCARIA;
            Entity.DescrizioneTipologiaPagamento = AlbeTorCommon.GetTipologiaPagamento(base.AlbeTor, RICEVUTA_BANCARIA).Descrizione;

            return Entity;
        }
        #endregion Read

        #region GetHeaderSelection

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> headerSelection = new List<TextItem>();
            FormatInfo aFormat = CurrentUserContext.Data(UserContext.Current);

            if (Entity.IdAnagrafica != 0)
                headerSelection.Add(new TextItem(@"Cliente: {0}", Entity.RagioneSociale));

            // The date line appears only when both dates are non-null.
            if (!(DBHelper.IsNullDate(Entity.DataInizio) || DBHelper.IsNullDate(Entity.DataFine)))
                headerSelection.Add(new TextItem(@"Dal {0} Al {1} ", Entity.DataInizio.ToString(aFormat), Entity.DataFine.ToString(aFormat)));
            if (Entity.TipologiePagamento != 0)
                headerSelection.Add(new TextItem(@"Tipologia Pagamento: {0} ", Entity.DescrizioneTipologiaPagamento));

            // Values other than the two cases add no header line.
            switch (Entity.ConsideraEffetti)
            {
                case EffettidaEmettere.NonHaCreatoDistinta:
                    headerSelection.Add(new TextItem(@"NON Assegnati Distinta "));
                    break;
                case EffettidaEmettere.HaCreatoDistinta:
                    headerSelection.Add(new TextItem(@"Assegnati Distinta "));
                    break;
            }

            if (Entity.BancheDitta != 0)
                headerSelection.Add(new TextItem(@"Banca di Presentazione: {0}", Entity.DescrizioneBanca));

            return headerSelection;
        }
        #endregion GetHeaderSelection

        #region GetLocations

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            var locations = base.GetLocations(parameters);

            // This adds to the caller's parameters object itself, before the lambda below captures
            // it, so the stored procedure gets Sintetica as true only for the summary layout and
            // false otherwise.
            parameters.Add(new DataParameter("Sintetica", DataType.Boolean, (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Sintetica)));

            #region Locations

            // The stored procedure runs later, when the report invokes FillReportTable, not while
            // the location is being added.
            locations.Add(new Location
            {
                ReportTable = @"_RPTTMPEstratto",
                FillReportTable = () => EstroAF.DataDBFactory.DBCreate().ExecuteStoredProc(@"COGStampaEffetti", parameters)
            });

            #endregion Locations

            return locations;
        }
        #endregion GetLocations


    }
}
