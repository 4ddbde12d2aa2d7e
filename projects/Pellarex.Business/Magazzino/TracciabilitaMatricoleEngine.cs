/*
 * Serves the serial-number traceability view. Read fills the purchase and sales discount counts
 * from the company parameters. On "Refresh", the result gets one lazy paged dataset name per
 * licensed area, with no rows loaded yet. When a dataset is later requested by name,
 * OnLoadLazyPagedData builds its query parameters from the entity's IdMatricola and returns the
 * paged data.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Magazzino
{
    public class TracciabilitaMatricoleEngine : DataViewEngineBase
    {
        #region Constructor
        protected TracciabilitaMatricoleEngine(string itemName) : base(itemName) { }
        #endregion

        #region Fields
        /// <summary>
        /// Shared between Action and LeggiDocumenti. LeggiDocumenti adds to it without creating it,
        /// so Action must create a new result before calling it.
        /// </summary>
        protected ResultEntity mResult;
        #endregion

        #region Properties
        protected TracciabilitaMatricoleEntity Entity
        {
            get { return (TracciabilitaMatricoleEntity)mEntity; }
        }
        #endregion

        #region Overrides
        protected override AbstractDataViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            var esercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(AlbeTor);

            var paramAcquisti = Pellarex.Common.AlbeTorCommon.GetParametriAziendaAcquisti(AlbeTor);
            Entity.NumeroScontiAcquisti = paramAcquisti.NumeroScontiAcquisto;

            var paramVendite = Pellarex.Common.AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
            Entity.NumeroScontiVendite = paramVendite.NumeroScontiVendita;

            return Entity;
        }

        protected override void CheckEntity(Pellarex.EstroAF.MessageList messageList)
        {
            base.CheckEntity(messageList);
        }

        protected override ResultEntity Action(string actionName)
        {
            mResult = new ResultEntity();

            if (actionName == "Refresh")
            {
                // LeggiDocumenti fills and returns the same mResult instance. Other action names
                // return the empty result created above.
                mResult = LeggiDocumenti();
            }

            return mResult;
        }

        protected virtual ResultEntity LeggiDocumenti()
        {
            // The warehouse dataset needs the warehouse license, and the operational dataset needs
            // the sales or agents license. With none of these licenses, Refresh returns a result
            // with no datasets.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Magazzino))
            {
                mResult.Data.Add(new LazyPagedData("TesteDocumentiTracciabilitaMatricoleMagazzino"));
            }
            if (LicenseHelper.IsEnabled(ModuliGestionali.Vendite) || LicenseHelper.IsEnabled(ModuliGestionali.Agenti))
            {
                mResult.Data.Add(new LazyPagedData("TesteDocumentiTracciabilitaMatricoleOperativi"));
            }

            return mResult;
        }

        protected override AbstractPagedData OnLoadLazyPagedData(string name)
        {
            // The parameters are rebuilt on every load, so @TipoDocumento is added only for the
            // warehouse dataset. Both datasets filter on the IdMatricola in effect at load time,
            // not at Refresh.
            DataParameters parameters = CreaParametriDocumenti();
            switch (name)
            {
                case "TesteDocumentiTracciabilitaMatricoleMagazzino":
                    parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, TipologiaDocumento.Documento));
                    return CreatePagedData<TestaDocumentoMagazzinoTracciabilitaMatricole>("TesteDocumentiTracciabilitaMatricoleMagazzino", parameters);
                case "TesteDocumentiTracciabilitaMatricoleOperativi":
                    return CreatePagedData<TestaDocumentoTracciabilitaMatricole>("TesteDocumentiTracciabilitaMatricoleOperativi", parameters);
                default:
                    // Names other than the two listed here yield null.
                    return null;
            }
        }

        protected DataParameters CreaParametriDocumenti()
        {
            DataParameters parameters = new DataParameters();

            // Entity.IdMatricola is read each time a dataset loads, so a value changed after
            // Refresh is used by later page loads.
            parameters.Add(new DataParameter("@IdMatricola", DataType.Int, Entity.IdMatricola));

            return parameters;
        }
        #endregion
    }
}
