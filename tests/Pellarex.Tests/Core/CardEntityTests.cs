/*
 * Drives a test card through a card engine the way server code does. ServerUserContext puts a user
 * on the thread, and CreateEngine builds an engine for ArticoloEntity. ExecuteRead hands back a
 * fresh entity in the Added state, and ExecuteCheckEntity validates it and returns its messages.
 * The tests cover the audit stamps a passing check sets, the key and Required checks, the refusal
 * of warnings raised from OnIsValid, and both state flags surviving a data-contract round trip.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Principal;
using System.Threading;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Xunit;

namespace Pellarex.Tests.Core
{
    /// <summary>The server-side user context a login leaves on the thread (user, tenant 1, company); the previous principal comes back on Dispose.</summary>
    internal sealed class ServerUserContext : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the thread's
        /// principal before the constructor replaces it.
        /// </summary>
        private readonly IPrincipal mPrevious = Thread.CurrentPrincipal;

        public UserContext Context { get; } = new UserContext();

        public ServerUserContext(string user)
        {
            // User and IdTenant go into the context's data. The tests later expect Utente and
            // UtenteInserimento to equal the user name given here.
            Context.SetData("User", user);
            Context.SetData("IdTenant", 1);
            Context.DatabaseInfo.DBSource = "DBX";
            // Setting the context as the thread's principal is what lets the engine calls that
            // follow on this thread see this user.
            Thread.CurrentPrincipal = Context;
        }

        public void Dispose()
        {
            // Puts back the principal saved in mPrevious. Without this, a later test on the same
            // thread would still run as this user.
            Thread.CurrentPrincipal = mPrevious;
        }
    }

    /// <summary>A card as the card engine's callers drive it: New, Modify and Delete through ExecuteRead/ExecuteCheckEntity.</summary>
    public class CardEntityTests
    {
        /// <summary>
        /// The data contract namespace lets the last test serialise this entity and read it back as
        /// the same type.
        /// </summary>
        [DataContract(Namespace = EntityHelper.NAMESPACE)]
        public class ArticoloEntity : AbstractCardEntity
        {
            private string mCodice;
            private string mDescrizione;

            [DataMember, Column(Name = "Codice")]
            public string Codice
            {
                get { return mCodice; }
                // Both notifications are raised only when the value actually differs. The tests
                // rely on that notification to move State from Unchanged to Modified.
                set { if (mCodice != value) { RaiseNotifyPropertyChanging("Codice"); mCodice = value; RaiseNotifyPropertyChanged("Codice"); } }
            }

            /// <summary>
            /// Required with a Title: when Descrizione is null on an Added card, the check reports
            /// one error on property Descrizione whose text contains this title.
            /// </summary>
            [DataMember, Column(Name = "Descrizione"), Required(Title = "Descrizione articolo")]
            public string Descrizione
            {
                get { return mDescrizione; }
                set { if (mDescrizione != value) { RaiseNotifyPropertyChanging("Descrizione"); mDescrizione = value; RaiseNotifyPropertyChanged("Descrizione"); } }
            }

            /// <summary>
            /// A public field read by OnIsValid. A non-null value makes the check add a warning,
            /// and the engine answers that by throwing instead of returning it.
            /// </summary>
            public string Warning;

            protected override void OnIsValid(MessageList messageList)
            {
                if (Warning != null)
                {
                    messageList.Add(new MessageItem(Warning, -1, MessageType.Warning));
                }
            }
        }

        private class ArticoliEngine : CardEngineBase
        {
            public ArticoliEngine() : base("Articoli") { }
        }

        /// <summary>
        /// The menu item's EntityQualifiedName names ArticoloEntity, and ExecuteRead's result is
        /// cast to that type. The card config sets table MAGArticoli with key Codice.
        /// </summary>
        private static CardEngineBase CreateEngine()
        {
            var engine = new ArticoliEngine();
            engine.SetCardEngineConfig(new CardEngineConfig { ItemName = "Articoli", TableName = "MAGArticoli", PrimaryKeyName = "Codice" });
            engine.MenuItemInfo = new MenuItemConfig { Name = "Articoli", EntityQualifiedName = typeof(ArticoloEntity).AssemblyQualifiedName };
            return engine;
        }

        [Fact]
        public void A_new_card_is_added_validated_and_stamped_with_its_creator()
        {
            using (new ServerUserContext("mario"))
            {
                CardEngineBase engine = CreateEngine();
                // With no key to read, ExecuteRead yields a new entity marked Added.
                var entity = (ArticoloEntity)engine.ExecuteRead();
                Assert.Equal(CardEntityState.Added, entity.EntityState);

                entity.Codice = "VITE-M6";
                entity.Descrizione = "Vite M6";
                // A passing check on an Added card sets IsValidated and stamps Utente,
                // UtenteInserimento and DataInserimento from the current user.
                MessageList messages = engine.ExecuteCheckEntity();

                Assert.True(messages.IsEmpty);
                Assert.True(entity.IsValidated);
                Assert.Equal("mario", entity.Utente);
                Assert.Equal("mario", entity.UtenteInserimento);
                Assert.NotEqual(default(DateTime), entity.DataInserimento);
            }
        }

        [Fact]
        public void A_stored_card_modified_keeps_its_creator_and_a_deleted_one_skips_the_checks()
        {
            using (new ServerUserContext("luca"))
            {
                CardEngineBase engine = CreateEngine();
                var entity = (ArticoloEntity)engine.ExecuteRead();
                entity.Codice = "VITE-M6";
                entity.Descrizione = "Vite M6";
                // Setting UtenteInserimento and both state flags by hand makes the card look
                // already stored, with a creator from an earlier save; Unchanged clears change
                // tracking for the next assignment.
                entity.UtenteInserimento = "anna";
                entity.EntityState = CardEntityState.None;
                entity.State = EntityState.Unchanged;

                entity.Descrizione = "Vite M6 zincata";
                Assert.Equal(EntityState.Modified, entity.State);
                // On a Modified card the check stamps Utente with the current user but leaves
                // UtenteInserimento and DataInserimento as they were, which is why the date stays
                // at its default.
                entity.EntityState = CardEntityState.Modified;
                Assert.True(engine.ExecuteCheckEntity().IsEmpty);
                Assert.True(entity.IsValidated);
                Assert.Equal("luca", entity.Utente);
                Assert.Equal("anna", entity.UtenteInserimento);
                Assert.Equal(default(DateTime), entity.DataInserimento);

                // A Deleted card passes even though the Required Descrizione is now null, so the
                // checks are skipped for deletions.
                entity.Descrizione = null;
                entity.EntityState = CardEntityState.Deleted;
                Assert.True(engine.ExecuteCheckEntity().IsEmpty);
                Assert.True(entity.IsValidated);
            }
        }

        [Fact]
        public void A_card_without_a_valid_key_or_a_required_value_is_refused_and_the_check_may_not_warn()
        {
            using (new ServerUserContext("mario"))
            {
                CardEngineBase engine = CreateEngine();
                var entity = (ArticoloEntity)engine.ExecuteRead();

                // With Codice unset, an error is reported on Codice. Single filters by property,
                // so other messages may come along too.
                entity.Descrizione = "Vite";
                Assert.Equal("Chiave primaria non impostata", engine.ExecuteCheckEntity().Single(m => m.Property == "Codice").Text);
                Assert.False(entity.IsValidated);

                // An apostrophe in the key makes the only message the invalid-characters one.
                entity.Codice = "VITE'M6";
                Assert.Equal("Chiave primaria contiene caratteri non validi!", engine.ExecuteCheckEntity().Single().Text);

                entity.Codice = "VITE-M6";
                entity.Descrizione = null;
                MessageItem required = engine.ExecuteCheckEntity().Single();
                Assert.Equal("Descrizione", required.Property);
                Assert.Contains("Descrizione articolo", required.Text);
                Assert.False(entity.IsValidated);

                entity.Descrizione = "Vite";
                entity.Warning = "Scorta bassa";
                // A warning added in OnIsValid never comes back as a message. ExecuteCheckEntity
                // throws a plain Exception with this text instead.
                Assert.Equal("Non si possono impostare warning nella CheckIsValid", Assert.Throws<Exception>(() => engine.ExecuteCheckEntity()).Message);
            }
        }

        [Fact]
        public void A_card_received_through_the_data_contract_keeps_its_states_until_it_changes()
        {
            var sent = new ArticoloEntity { Codice = "VITE-M6", Descrizione = "Vite M6" };
            sent.State = EntityState.Unchanged;
            sent.EntityState = CardEntityState.Modified;
            // State is reset after EntityState is assigned, so the entity sent carries Modified
            // and Unchanged together.
            sent.State = EntityState.Unchanged;

            // After the data-contract round trip both flags must match the sent ones, and setting
            // Descrizione must still mark the received copy Modified.
            var received = (ArticoloEntity)SerializeHelper.DataContractDeserialize(SerializeHelper.DataContractSerialize(sent));

            Assert.Equal("Vite M6", received.Descrizione);
            Assert.Equal(CardEntityState.Modified, received.EntityState);
            Assert.Equal(EntityState.Unchanged, received.State);
            received.Descrizione = "Vite M6 zincata";
            Assert.Equal(EntityState.Modified, received.State);
        }
    }
}
