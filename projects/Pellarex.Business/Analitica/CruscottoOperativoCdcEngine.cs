/*
 * Builds the data for a dashboard of analytic cost-centre movements. Read resets the entity's sort
 * and filter defaults and copies feature flags from the company's analytic parameters. The
 * "Refresh" action returns a lazy temp table named "MovimentiAnaliticiCDC". OnLoadLazyPagedData
 * builds a paged temp table from the "ANACruscottoOperativoCdc" stored procedure, ordered by the
 * column that the entity's Ordinamento selects.
 */
using System;
 
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;


namespace Pellarex.Analitica
{
    public class CruscottoOperativoCdcEngine: DataViewEngineBase
    {
        protected CruscottoOperativoCdcEngine(string itemName) : base(itemName)
        {
        }
        
        /// <summary>
        /// Uses an "as" cast, so it yields null when mEntity is not a CruscottoOperativoCdcEntity;
        /// callers need mEntity to be of that type.
        /// </summary>
        protected CruscottoOperativoCdcEntity Entity
        {
            get
            {
                return mEntity as CruscottoOperativoCdcEntity;
            }
        }

        
        /// <summary>
        /// Only "Refresh" adds anything; any other action name gets a new ResultEntity with nothing
        /// added.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {

            ResultEntity result = new ResultEntity();


            if (actionName == "Refresh")
            {
                result.Data.Add(new LazyTempTable("MovimentiAnaliticiCDC"));
            }


            
            return result;
        }

        protected override AbstractDataViewEntity Read(GenericParamEntity param)
        {
            // The base read runs first so that mEntity exists before the defaults below are
            // written to it.
            base.Read(param);

            // These defaults overwrite any earlier sort and filter choices on every Read.
            Entity.Ordinamento = TipoOrdinamentoCruscottoAnalitico.DataRegistrazione;
            Entity.TipoDocAnalitico = TipologiaDocumentoAnalitico.Tutti;
            Entity.TipoRipartizione = TipoRipartoAnalitico.Nessuno;

            ParametriAziendaAnalitica ParAz = AlbeTorCommon.GetParametriAziendaAnalitica(this.AlbeTor);

            // When the parameters are not valid, the four flags keep whatever values the entity
            // already had.
            if (ParAz.IsValid)
            {
                Entity.DettagliAttivi = ParAz.AttivaDettagliAnaliticaCdC;
                Entity.GestisciLineaBusiness = ParAz.GestisciUnitaBusiness;
                Entity.GestisciLineaProdotto = ParAz.GestisciLineaProdotto;
                Entity.AbilitaGestioneDateValidita = ParAz.AbilitaGestioneDateValidita;
            }

            return mEntity;
        }

        protected override AbstractPagedData OnLoadLazyPagedData(string name)
        {

            // Parameters are always built for "Refresh", whatever table name is requested.
            DataParameters Parameters = Entity.GetDataParameters("Refresh");


            // Each sort option maps to a column name passed last; for example, ContoAnalitico
            // sorts by "CodContoAnalitico".
            switch (Entity.Ordinamento)
            {
                case TipoOrdinamentoCruscottoAnalitico.DataRegistrazione:

                    return CreateTempTableSP<RigaMovimentiAnaliticiCruscottoCdc>(name, "ANACruscottoOperativoCdc", Parameters, "DataReg");

                case TipoOrdinamentoCruscottoAnalitico.ContoAnalitico:

                    return CreateTempTableSP<RigaMovimentiAnaliticiCruscottoCdc>(name, "ANACruscottoOperativoCdc", Parameters, "CodContoAnalitico");

                case TipoOrdinamentoCruscottoAnalitico.ContoContabile:

                    return CreateTempTableSP<RigaMovimentiAnaliticiCruscottoCdc>(name, "ANACruscottoOperativoCdc", Parameters, "CODConto");

                case TipoOrdinamentoCruscottoAnalitico.IdMovCDC:

                    return CreateTempTableSP<RigaMovimentiAnaliticiCruscottoCdc>(name, "ANACruscottoOperativoCdc", Parameters, "IdMovCdc");

                case TipoOrdinamentoCruscottoAnalitico.TipoDocumento:

                    return CreateTempTableSP<RigaMovimentiAnaliticiCruscottoCdc>(name, "ANACruscottoOperativoCdc", Parameters, "TipoDocumentoReale");

                case TipoOrdinamentoCruscottoAnalitico.Iddoc:

                    return CreateTempTableSP<RigaMovimentiAnaliticiCruscottoCdc>(name, "ANACruscottoOperativoCdc", Parameters, "IdDoc");

                case TipoOrdinamentoCruscottoAnalitico.TipoRipartizione:

                    return CreateTempTableSP<RigaMovimentiAnaliticiCruscottoCdc>(name, "ANACruscottoOperativoCdc", Parameters, "TipoRipartizione");

                // Any unlisted sort value passes null as the sort column.
                default:

                    return CreateTempTableSP<RigaMovimentiAnaliticiCruscottoCdc>(name, "ANACruscottoOperativoCdc", Parameters, null);
            }
        }

    }
}
