/*
 * Declares loaders for ILazyData and ILazyData1N inputs, each returning a ResultEntity.
 */
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Engines
{
    public interface ILazyLoadData
    {
        ResultEntity LoadLazyData(ILazyData tempTable);
        ResultEntity LoadLazyData1N(ILazyData1N tempTable1N);
    }
}
