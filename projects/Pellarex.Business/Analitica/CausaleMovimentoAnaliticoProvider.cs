/*
 * Reads one movement reason from ANACausaliMovimenti into a CausaleMovimentoAnalitico, matched on
 * @CodCausale from Parameters. The entity type is the same for any name passed, and the generic
 * parameter type is always null.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;

namespace Pellarex.Analitica
{
    public class CausaleMovimentoAnaliticoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(CausaleMovimentoAnalitico);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {

            // The query is a single literal here rather than built with a StringBuilder, and
            // Parameters must supply @CodCausale.
            return DataDBFactory.DBCreate().ExecuteRead<CausaleMovimentoAnalitico>("SELECT CodCausale, Descrizione, TipoRipartizione, SegnoPrecompilazione, GeneraMovCdc, GeneraMovCom FROM ANACausaliMovimenti WHERE CodCausale = @CodCausale", this.Parameters);
        }
    }
}
