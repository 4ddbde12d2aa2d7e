/*
 * Base for providers that build a UserContext from DataParameters; subclasses implement Create and
 * can get a fresh UserContext through CreateNewInstance.
 */
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Provider
{
    public abstract class AbstractContextProvider
    {
        public abstract UserContext Create(DataParameters pars);

        protected IUserContext CreateNewInstance()
        {
            return new UserContext();
        }
    }
}
