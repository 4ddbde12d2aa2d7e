using System.Linq;
using Configurator;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Interfaces;
using Xunit;

namespace Pellarex.Tests.Configurator
{
    /// <summary>
    /// The check the configurator's datalist card (SDPDatalist) makes before a save. The entity uses no WPF type, so it
    /// loads from Configurator.exe under Mono.
    /// </summary>
    public class SDPDatalistEntityTests
    {
        [Fact]
        public void A_datalist_card_is_refused_while_a_list_lacks_its_query_key_or_title_rows_of_no_type_aside()
        {
            var entity = new SDPDatalistEntity();
            entity.Init("SDPDatalist", "Item");
            entity.Item = "Articoli";
            entity.TagDatalists.Add(new SDPDataListRow { Header = "Elenco articoli", CardPK = "Codice", Sql = "SELECT * FROM MAGArticoli", Tipo = DataListTypeEnum.Standard });
            // The row the card's AddNewItem action adds, not filled in yet.
            entity.TagDatalists.Add(new SDPDataListRow { Header = "Nuovo elenco", Tipo = DataListTypeEnum.CustomNew });
            entity.TagDatalists.Add(new SDPDataListRow { Header = "Da non salvare", Tipo = DataListTypeEnum.Nessuna });

            var messages = new MessageList();

            Assert.False(((IValidationEntity)entity).CheckIsValid(messages));
            MessageItem message = Assert.Single(messages);
            Assert.Equal("TagDatalists.1", message.Property);
            Assert.Equal(MessageType.Error, message.Type);
        }
    }
}
