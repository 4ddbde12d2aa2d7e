using System.Data.Common;
using System.Data.Entity;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Entity Framework context over the entity types of the OData feeds; the model is the one built
    /// by the caller for the connection. The database is only read: no initializer runs.
    /// </summary>
    public class EdiDbContext : DbContext
    {
        static EdiDbContext()
        {
            Database.SetInitializer<EdiDbContext>(null);
        }

        public EdiDbContext(DbConnection connection, DbModelBuilder builder)
            : base(connection, builder.Build(connection).Compile(), true)
        {
        }
    }
}
