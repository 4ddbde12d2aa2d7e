/*
 * Defines a card entity for timeout settings: an application timeout and a list of per-menu-item
 * timeout rows, plus tenant, server and parameter identifiers. A new instance starts in the Added
 * state. Validation walks MenuItemList three times, reporting duplicated items, non-positive
 * timeouts and empty items. Each message is keyed as MenuItemList. followed by the row position.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
    [DataContract]
    public class SDPTimeoutEntity : AbstractCardEntity
    {
        private int mAppTimeout;
        private ObservableList<MenuItemTimeoutEntity> mMenuItemList;

        public SDPTimeoutEntity()
        {
            // Marks each instance built through this constructor as Added, before any property is
            // set.
            State = Pellarex.EstroAF.EntityState.Added;
        }

        [DataMember]
        [Column(nameof(IdParametri))]
        public int IdParametri { get; set; }

        [DataMember]
        public int IDTenant { get; set; }

        [DataMember]
        public string Server { get; set; }

        [DataMember]
        public int AppTimeout
        {
            get => mAppTimeout;
            set
            {
                if (mAppTimeout != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AppTimeout));
                    mAppTimeout = value;
                    RaiseNotifyPropertyChanged(nameof(AppTimeout));
                }
            }
        }

        [DataMember]
        public ObservableList<MenuItemTimeoutEntity> MenuItemList
        {
            get => mMenuItemList;
            set
            {
                if (mMenuItemList != value)
                {
                    RaiseNotifyPropertyChanging(nameof(MenuItemList));
                    mMenuItemList = value;
                    RaiseNotifyPropertyChanged(nameof(MenuItemList));
                }
            }
        }

        protected override void OnIsValid(MessageList messageList)
        {
            // MenuItemList must be non-null here, because these LINQ calls throw on a null source.
            // Rows are grouped by Item, with null and empty values forming separate groups. These
            // queries run lazily inside the loops below.
            var duplicateItemsByName = MenuItemList
                .GroupBy(x => x.Item)
                .Where(group => group.Count() > 1);

            // Negative timeouts are caught as well as zero.
            var zeroTimeoutRows = MenuItemList.Where(item => item.CommandTimeout <= 0);
            var rowsWithAutocompleteItemMissing = MenuItemList.Where(item => string.IsNullOrEmpty(item.Item));
            
            foreach (var group in duplicateItemsByName)
            {
                // One message is added per duplicated value, pointing at the position found for
                // the last row in the group. With Item values A, B, A, A, a single message is
                // added for the three A rows.
                var lastElementOfGroup = group.Last();
                int position = MenuItemList.IndexOf(lastElementOfGroup);
                var positionForView = position.ToString();

                messageList.Add(new MessageItem($@"Non è possibile inserire più volte la stessa voce di menu.", -1, "MenuItemList." + positionForView, MessageType.Error));
            }
            
            foreach (var item in zeroTimeoutRows)
            {
                int position = MenuItemList.IndexOf(item);
                var positionForView = position.ToString();

                messageList.Add(new MessageItem($@"Non è possibile indicare un timeout minore o uguale a 0.", -1, "MenuItemList." + positionForView, MessageType.Error));
            }
            
            // A row with an empty Item can be reported twice: here, and again above as a duplicate
            // when another row has the same empty value.
            foreach (var item in rowsWithAutocompleteItemMissing)
            {
                int position = MenuItemList.IndexOf(item);
                var positionForView = position.ToString();

                messageList.Add(new MessageItem($@"Il campo 'Opzione' è obbligatorio.", -1, "MenuItemList." + positionForView, MessageType.Error));
            }
        }
    }
}
