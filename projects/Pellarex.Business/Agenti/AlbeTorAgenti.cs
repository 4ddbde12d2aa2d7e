/*
 * Extension methods on EDIAbstractFactoryBase that turn plain arguments into DataParameter objects
 * and pass them, with a fixed entity name, to the factory's GetEntityDataInfo or
 * GetEntityDataInfoArray. The single-result lookups take one key and return one typed entity. The
 * three ProvvigioneAgente lookups share one entity name and differ only in how many parameters
 * they send: each overload repeats the previous set and appends more. The array results are copied
 * into a List, which DettaglioAgentiEntity.SetProvvigioniAgenti consumes. No method checks its
 * arguments; each forwards them as given.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Agenti
{
    public static class AlbeTorAgenti
    {
        /// <summary>
        /// Looks up one commission category by its code, sent as the CodCatProvv parameter, which
        /// is also the column mapped to CategorieProvvigioniAgenti.CategoriaProvvigioni.
        /// </summary>
        public static CategorieProvvigioniAgenti GetCategorieProvvigioniAgenti(this EDIAbstractFactoryBase instance, string categoriaProvvigione)
        {
            var parameters = new DataParameter("CodCatProvv", DataType.String, categoriaProvvigione);
            return instance.GetEntityDataInfo<CategorieProvvigioniAgenti>("CategorieProvvigioniAgenti", parameters);
        }

        /// <summary>
        /// Base commission lookup with nine parameters and no quantity. The two
        /// TipoProvvigioneAgente values are sent as DataType.Int, so the lookup receives their
        /// underlying enum numbers.
        /// </summary>
        public static List<ProvvigioneAgente> GetProvvigioneAgenteArray(this EDIAbstractFactoryBase instance, int idAgente, TipoProvvigioneAgente tipoProvvigioneAgente1,
            TipoProvvigioneAgente tipoProvvigioneAgente2, int idClienteContatto, TipoAnagrafica tipoAnagrafica, string categoriaClienteContatto, string articolo,
            decimal percentualeSconto, decimal valoreUnitarioNetto)
        {
            var parameters = new DataParameters();
            parameters.Add(new DataParameter("idAgente", DataType.Int, idAgente));
            parameters.Add(new DataParameter("tipoProvvigioneAgente1", DataType.Int, tipoProvvigioneAgente1));
            parameters.Add(new DataParameter("tipoProvvigioneAgente2", DataType.Int, tipoProvvigioneAgente2));
            parameters.Add(new DataParameter("idClienteContatto", DataType.Int, idClienteContatto));
            // TipoAnagrafica is reduced to one flag that is true only for Contatto and false for
            // every other value, so the lookup cannot tell the other kinds apart.
            parameters.Add(new DataParameter("isContatto", DataType.Boolean, tipoAnagrafica == TipoAnagrafica.Contatto));
            parameters.Add(new DataParameter("categoriaClienteContatto", DataType.String, categoriaClienteContatto));
            parameters.Add(new DataParameter("articolo", DataType.String, articolo));
            parameters.Add(new DataParameter("percentualeSconto", DataType.Decimal, percentualeSconto));
            parameters.Add(new DataParameter("valoreUnitarioNetto", DataType.Decimal, valoreUnitarioNetto));

            // ToList gives the caller its own list. SetProvvigioniAgenti treats index 0
            // differently from the rest, so the order returned by the factory matters.
            return instance.GetEntityDataInfoArray<ProvvigioneAgente>("ProvvigioneAgente", parameters).ToList();
        }

        /// <summary>
        /// Same nine parameters as the overload above, in the same order, plus quantita as a
        /// Decimal.
        /// </summary>
        public static List<ProvvigioneAgente> GetProvvigioneAgenteArray(this EDIAbstractFactoryBase instance, int idAgente, TipoProvvigioneAgente tipoProvvigioneAgente1,
            TipoProvvigioneAgente tipoProvvigioneAgente2, int idClienteContatto, TipoAnagrafica tipoAnagrafica, string categoriaClienteContatto, string articolo,
            decimal percentualeSconto, decimal valoreUnitarioNetto, decimal quantita)
        {
            var parameters = new DataParameters();
            parameters.Add(new DataParameter("idAgente", DataType.Int, idAgente));
            parameters.Add(new DataParameter("tipoProvvigioneAgente1", DataType.Int, tipoProvvigioneAgente1));
            parameters.Add(new DataParameter("tipoProvvigioneAgente2", DataType.Int, tipoProvvigioneAgente2));
            parameters.Add(new DataParameter("idClienteContatto", DataType.Int, idClienteContatto));
            parameters.Add(new DataParameter("isContatto", DataType.Boolean, tipoAnagrafica == TipoAnagrafica.Contatto));
            parameters.Add(new DataParameter("categoriaClienteContatto", DataType.String, categoriaClienteContatto));
            parameters.Add(new DataParameter("articolo", DataType.String, articolo));
            parameters.Add(new DataParameter("percentualeSconto", DataType.Decimal, percentualeSconto));
            parameters.Add(new DataParameter("valoreUnitarioNetto", DataType.Decimal, valoreUnitarioNetto));
            parameters.Add(new DataParameter("quantita", DataType.Decimal, quantita));

            return instance.GetEntityDataInfoArray<ProvvigioneAgente>("ProvvigioneAgente", parameters).ToList();
        }

        /// <summary>
        /// Extends the quantity overload with the gestioneAgentiinTesta flag, idAgente2, capoArea1
        /// and capoArea2, which parallel GestioneAgentiinTesta, IdAgente2, IdCapoArea1 and
        /// IdCapoArea2 on DettaglioAgentiEntity.
        /// </summary>
        public static List<ProvvigioneAgente> GetProvvigioneAgenteTestaArray(this EDIAbstractFactoryBase instance, int idAgente, TipoProvvigioneAgente tipoProvvigioneAgente1,
            TipoProvvigioneAgente tipoProvvigioneAgente2, int idClienteContatto, TipoAnagrafica tipoAnagrafica, string categoriaClienteContatto, string articolo,
            decimal percentualeSconto, decimal valoreUnitarioNetto, decimal quantita, bool gestioneAgentiinTesta, int idAgente2, int capoArea1, int capoArea2)
        {
            var parameters = new DataParameters();
            parameters.Add(new DataParameter("idAgente", DataType.Int, idAgente));
            parameters.Add(new DataParameter("tipoProvvigioneAgente1", DataType.Int, tipoProvvigioneAgente1));
            parameters.Add(new DataParameter("tipoProvvigioneAgente2", DataType.Int, tipoProvvigioneAgente2));
            parameters.Add(new DataParameter("idClienteContatto", DataType.Int, idClienteContatto));
            parameters.Add(new DataParameter("isContatto", DataType.Boolean, tipoAnagrafica == TipoAnagrafica.Contatto));
            parameters.Add(new DataParameter("categoriaClienteContatto", DataType.String, categoriaClienteContatto));
            parameters.Add(new DataParameter("articolo", DataType.String, articolo));
            parameters.Add(new DataParameter("percentualeSconto", DataType.Decimal, percentualeSconto));
            parameters.Add(new DataParameter("valoreUnitarioNetto", DataType.Decimal, valoreUnitarioNetto));
            parameters.Add(new DataParameter("quantita", DataType.Decimal, quantita));
            parameters.Add(new DataParameter("gestioneAgentiinTesta", DataType.Boolean, gestioneAgentiinTesta));
            parameters.Add(new DataParameter("idAgente2", DataType.Int, idAgente2));
            parameters.Add(new DataParameter("capoArea1", DataType.Int, capoArea1));
            parameters.Add(new DataParameter("capoArea2", DataType.Int, capoArea2));

            return instance.GetEntityDataInfoArray<ProvvigioneAgente>("ProvvigioneAgente", parameters).ToList();
        }

        /// <summary>
        /// Returns the agents' detail for a whole document, keyed only by idDocumento, with the
        /// rows inside DettaglioAgenti.Dettaglio.
        /// </summary>
        public static DettaglioAgenti GetDettaglioAgenti(this EDIAbstractFactoryBase instance, int idDocumento)
        {
            var parameters = new DataParameter("idDocumento", DataType.Int, idDocumento);
            return instance.GetEntityDataInfo<DettaglioAgenti>("DettaglioAgenti", parameters);
        }

        /// <summary>
        /// Single-key lookup that sends the agent id under the parameter name IdAgente and returns
        /// one CapoAreaAgente entity.
        /// </summary>
        public static CapoAreaAgente CapoArea(this EDIAbstractFactoryBase instance, int idAgente)
        {
            var parameters = new DataParameter("IdAgente", DataType.Int, idAgente);
            return instance.GetEntityDataInfo<CapoAreaAgente>("CapoAreaAgente", parameters);
        }
    }
}
