/*
 * Customer version of the registry conversion. New records are built with the customer engine and
 * entity, and lookups join against the customer table. The supplier engine, entity and table form
 * the cross area that a missing customer is copied from. All other behaviour comes from the base
 * class.
 */
using Pellarex.Anagrafiche;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Magazzino;

namespace Pellarex.Common
{
    public class XMLAnagraficaClienteDataLayer : XMLAnagraficaOperativaDataLayer
    {
        public XMLAnagraficaClienteDataLayer(string itemName)
            : base(itemName) { }

        protected override AnagraficaEngine GetEngine()
        {
            return CreateEngine<AnagraficaClientiEngine>("AnagraficaClienti");
        }

        protected override AnagraficaEngine GetCrossEngine()
        {
            return CreateEngine<AnagraficaFornitoriEngine>("AnagraficaFornitori");
        }

        protected override AnagraficaEntity GetEntity(AnagraficaEngine engine)
        {
            return engine.ExecuteRead<AnagraficaClientiEntity>();
        }

        protected override AnagraficaEntity GetCrossEntity(AnagraficaEngine engine, int idAnagrafica)
        {
            return engine.ExecuteRead<AnagraficaFornitoriEntity>(idAnagrafica, false);
        }

        protected override string GetTableName(bool crossarea)
        {
            if (crossarea)
                return "STDAnagraficaFornitori";
            else
                return "STDAnagraficaClienti";
        }
    }
}
