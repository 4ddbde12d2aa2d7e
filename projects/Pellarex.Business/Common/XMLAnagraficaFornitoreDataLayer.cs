/*
 * Supplier version of the registry conversion, the mirror of the customer one. New records use the
 * supplier engine and entity, and lookups join the supplier table. A customer with the same VAT
 * number or fiscal code is the cross-area source to copy from. The subcontractor variant derives
 * from this class.
 */
using Pellarex.Anagrafiche;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    public class XMLAnagraficaFornitoreDataLayer : XMLAnagraficaOperativaDataLayer
    {
        public XMLAnagraficaFornitoreDataLayer(string itemName)
            : base(itemName) { }

        protected override AnagraficaEngine GetEngine()
        {
            return CreateEngine<AnagraficaFornitoriEngine>("AnagraficaFornitori");
        }

        protected override AnagraficaEngine GetCrossEngine()
        {
            return CreateEngine<AnagraficaClientiEngine>("AnagraficaClienti");
        }

        protected override AnagraficaEntity GetEntity(AnagraficaEngine engine)
        {
            return engine.ExecuteRead<AnagraficaFornitoriEntity>();
        }

        protected override AnagraficaEntity GetCrossEntity(AnagraficaEngine engine, int idAnagrafica)
        {
            return engine.ExecuteRead<AnagraficaClientiEntity>(idAnagrafica, false);
        }

        protected override string GetTableName(bool crossarea)
        {
            if (crossarea)
                return "STDAnagraficaClienti";
            else
                return "STDAnagraficaFornitori";
        }
    }
}
