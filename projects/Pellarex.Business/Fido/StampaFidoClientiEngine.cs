/*
 * Prepares the customer credit-limit report. Read sets the default print options.
 * GetHeaderSelection turns the active filters into header lines that describe the selection. A
 * filter appears only when it is set; amounts use the base currency format and the risk percentage
 * uses the discount percentage format.
 */
#region Usings

using System;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;

#endregion

namespace Pellarex.Fido
{
    public class StampaFidoClientiEngine : InvioMailBaseReportEngine
    {
        #region Constructors

        protected StampaFidoClientiEngine(string itemName) : base(itemName) { }

        #endregion

        #region Public Properties

        protected StampaFidoClienteEntity Entity
        {
            get
            {
                return mEntity as StampaFidoClienteEntity;
            }
        }


        #endregion

        #region Private Methods

        protected override AbstractReportEntity Read(Pellarex.EstroAF.GenericParamEntity param)
        {
            mEntity = base.Read(param);

            // Defaults are a summary print and a 100 percent acceptable risk.
            Entity.TipoStampa = TipoStampaSinteticaDettagliata.Sintetica;
            Entity.PercentualeRischioAccettabile = 100;
            return Entity;
        }

        protected override List<EstroAF.TextItem> GetHeaderSelection()
        {
            List<TextItem> headerSelection = new List<TextItem>();

            FormatInfo FImporto = CurrentUserContext.ValutaBase(UserContext.Current);
            FormatInfo FSconto = CurrentUserContext.PercentualeSconto(UserContext.Current);

            // An id of 0 means no single customer is chosen; otherwise the customer's name is
            // looked up for the header.
            if (Entity.IdAnagrafica != 0)
            {
                AnagraficaCliente _dataAnagrafica = AlbeTorCommon.GetAnagraficaCliente(AlbeTor, Entity.IdAnagrafica);
                headerSelection.Add(new TextItem("Cliente {0} ", -1, _dataAnagrafica.RagioneSociale));
            }

            // Blank or whitespace-only categories are treated as no filter.
            if (!String.IsNullOrWhiteSpace(Entity.CategoriaCliente))
            {
                headerSelection.Add(new TextItem("Categoria Cliente: {0} ", -1, Entity.CategoriaCliente));
            }

            // Amount filters left at zero add no header line.
            if (Entity.MassimoScopertoFido!= 0)
            {
                headerSelection.Add(new TextItem("Massimo Scoperto Fido >= a: {0} ", -1, Entity.MassimoScopertoFido.ToString(FImporto)));
            }

            if (Entity.MassimoImportoOrdini!= 0)
            {
                headerSelection.Add(new TextItem("Massimo Importo Ordini >= a: {0} ", -1, Entity.MassimoImportoOrdini.ToString(FImporto)));
            }

            if (Entity.MassimoImportoFatture != 0)
            {
                headerSelection.Add(new TextItem("Massimo Importo Fatture >= a: {0} ", -1, Entity.MassimoImportoFatture.ToString(FImporto)));
            }

            if (Entity.TotaleScoperto != 0)
            {
                headerSelection.Add(new TextItem("Totale Scoperto >= a: {0} ", -1, Entity.TotaleScoperto.ToString(FImporto)));
            }

            // Because Read sets 100, this line appears by default unless the user sets the value
            // to 0.
            if (Entity.PercentualeRischioAccettabile!= 0)
            {
                headerSelection.Add(new TextItem("Rischio Accettabile: {0} ", -1, Entity.PercentualeRischioAccettabile.ToString(FSconto)));
            }
            return headerSelection;
        }


        #endregion

    }
}
