/*
 * Extension methods on EDIAbstractFactoryBase that load one Listino by id. Each overload builds
 * its own parameter set and passes it, under the entity name "Listino", to GetEntityDataInfo,
 * which does the lookup itself.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Listini
{
    public static class AlbeTorListini
    {
        public static Listino GetListino(this EDIAbstractFactoryBase instance, Int32 idlistino)
        {
            // With only the id, a single DataParameter is passed directly rather than wrapped in a
            // DataParameters collection.
            return instance.GetEntityDataInfo<Listino>("Listino", new DataParameter("idListino", DataType.Int, idlistino));
        }

        public static Listino GetListino(this EDIAbstractFactoryBase instance, Int32 idlistino, Enum.TipoAnagrafica tipoAnagrafica)
        {
            var parameters = new DataParameters();
            parameters.Add(new DataParameter("idListino", DataType.Int, idlistino));
            // The party type is sent under the TipoListino parameter name, with
            // DataType.Int.
            parameters.Add(new DataParameter("TipoListino", DataType.Int, tipoAnagrafica));

            return instance.GetEntityDataInfo<Listino>("Listino", parameters);
        }

        public static Listino GetListino(this EDIAbstractFactoryBase instance, Int32 idlistino, Enum.TipoListino tipoListino, Boolean soloListiniAziendali)
        {
            var parameters = new DataParameters();
            parameters.Add(new DataParameter("idListino", DataType.Int, idlistino));
            parameters.Add(new DataParameter("TipoListino", DataType.Int, tipoListino));
            // This overload sends three parameters: the id, the list type and a Boolean flag typed
            // DataType.Boolean.
            parameters.Add(new DataParameter("SoloListiniAziendali", DataType.Boolean, soloListiniAziendali));

            return instance.GetEntityDataInfo<Listino>("Listino", parameters);
        }
    }
}
