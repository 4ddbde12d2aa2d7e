using System.Data;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Source a result entity reads its rows from: it runs the query of the result with the
    /// parameters given and loads what it reads into the result.
    /// </summary>
    public interface IRepository
    {
        void Execute(AbstractBindableEntity result, IDataParameter[] queryParameters);
    }
}
