using System.Threading.Tasks;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Interfaces;

namespace Pellarex.Tests.Business
{
    /// <summary>
    /// A business card engine as EngineFactory.CreateCardEngine builds it: created through TypeHelper from its "Type, Assembly"
    /// string with the item name, given its card configuration (read from the configuration database on a server, set here) and
    /// the entity to check.
    /// </summary>
    internal static class BusinessEngines
    {
        /// <summary>
        /// The application server first reads UIContext.Current on a thread of its own, with no synchronization context. A test
        /// thread has xunit's, which at the end of the test waits for every operation started under it, and the one UIContext
        /// holds never completes: test classes whose entities reach UIContext (through ObservableList) take it here, off their thread.
        /// </summary>
        public static void TakeUIContext() => Task.Run(() => UIContext.Current).Wait();

        public static CardEngineBase Card(string engineType, string itemName, string primaryKey, AbstractCardEntity entity)
        {
            string qualifiedName = engineType + ", Pellarex.Business";
            var engine = (CardEngineBase)TypeHelper.CreateNonPublic(qualifiedName, itemName);
            engine.SetCardEngineConfig(new CardEngineConfig { ItemName = itemName, PrimaryKeyName = primaryKey });
            engine.MenuItemInfo = new MenuItemConfig { Name = itemName, EngineQualifiedName = qualifiedName };
            entity.Init(itemName, primaryKey);
            engine.SetBusinessEntity(entity);
            return engine;
        }

        /// <summary>The check the client and RestWizardEngine run on a filter, wizard or modal entity before its action.</summary>
        public static MessageList Check(object entity)
        {
            var messages = new MessageList();
            ((IValidationEntity)entity).CheckIsValid(messages);
            return messages;
        }
    }
}
