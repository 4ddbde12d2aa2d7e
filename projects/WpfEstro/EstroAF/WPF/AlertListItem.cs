/*
 * Templated container for one notification. It exposes brushes and font sizes that AlertList fills
 * from the theme, and turns clicks on its close button into a MuteAlertClick routed event. It also
 * labels the notification's category in a text block and picks an icon and colour from the
 * notification type. The template is expected to supply tbxCategoryName and btnClose. The category
 * text is written once, when the template is applied, from the DataContext at that moment.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Pellarex.EstroAF.WPF
{
    public class AlertListItem : ItemListItemBase<NotificationUserEntity>
    {
        public static readonly DependencyProperty CategoryForegroundProperty = DependencyProperty.Register("CategoryForeground", typeof(Brush), typeof(AlertListItem), new PropertyMetadata(default));
        public static readonly DependencyProperty CategoryBackgroundProperty = DependencyProperty.Register("CategoryBackground", typeof(Brush), typeof(AlertListItem), new PropertyMetadata(default));
        /// <summary>
        /// These defaults of 8 and 12 hold only until AlertList overwrites them from the theme when
        /// it prepares the container.
        /// </summary>
        public static readonly DependencyProperty CategoryFontSizeProperty = DependencyProperty.Register("CategoryFontSize", typeof(double), typeof(AlertListItem), new PropertyMetadata(8D));
        public static readonly DependencyProperty SmallFontSizeProperty = DependencyProperty.Register(nameof(SmallFontSize), typeof(double), typeof(AlertListItem), new PropertyMetadata(12D));

        /// <summary>
        /// AddOwner reuses Button.Click's RoutedEvent instead of registering a new one. A handler
        /// added through MuteAlertClick is therefore keyed on the same event as ordinary clicks,
        /// and also receives Click events bubbling from other buttons inside the item.
        /// </summary>
        public static readonly RoutedEvent MuteAlertClickEvent = ButtonBase.ClickEvent.AddOwner(typeof(AlertListItem));

        public Brush CategoryForeground
        {
            get { return (Brush)GetValue(CategoryForegroundProperty); }
            set { SetValue(CategoryForegroundProperty, value); }
        }

        public Brush CategoryBackground
        {
            get { return (Brush)GetValue(CategoryBackgroundProperty); }
            set { SetValue(CategoryBackgroundProperty, value); }
        }

        public double CategoryFontSize
        {
            get { return (double)GetValue(CategoryFontSizeProperty); }
            set { SetValue(CategoryFontSizeProperty, value); }
        }

        public double SmallFontSize
        {
            get { return (double)GetValue(SmallFontSizeProperty); }
            set { SetValue(SmallFontSizeProperty, value); }
        }

        public event RoutedEventHandler MuteAlertClick
        {
            add { AddHandler(MuteAlertClickEvent, value); }
            remove { RemoveHandler(MuteAlertClickEvent, value); }
        }

        TextBlock mTbxCategoryName;
        IconedToggleButton mBtnClose;

        public AlertListItem()
        {
            DefaultStyleKey = typeof(AlertListItem);
        }

        public override void OnApplyTemplate()
        {
            // Parts are looked up before base.OnApplyTemplate runs, so they are already assigned
            // when the base template logic executes.
            mTbxCategoryName = Template.FindName("tbxCategoryName", this) as TextBlock;
            mBtnClose = Template.FindName("btnClose", this) as IconedToggleButton;
            
            base.OnApplyTemplate();

            if (!WpfUtility.IsDesignMode(this))
            {
                // The close handler is wired only at run time; in the designer the button gets no
                // handler.
                mBtnClose.Click += BtnClose_Click;
            }

            EnsureCategoryName();
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // Marking the inner button's click handled stops it bubbling further. A new event with
            // this item as source is raised in its place, so listeners see the item rather than
            // the button as sender.
            e.Handled = true;
            RaiseEvent(new RoutedEventArgs(MuteAlertClickEvent, this));
        }

        /// <summary>
        /// Maps the bound notification's Category to a fixed label wrapped in TextItem, with any
        /// unlisted category falling to AVVISO. Does nothing when the text block part is absent or
        /// DataContext is not a NotificationUserEntity.
        /// </summary>
        void EnsureCategoryName()
        {
            if (mTbxCategoryName is not null)
            {
                NotificationUserEntity uItem = this.DataContext as NotificationUserEntity;

                if (uItem is not null)
                {
                    switch (uItem.Category)
                    {
                        case NotificationCategory.System:
                            mTbxCategoryName.Text = new TextItem("SISTEMA").Text;
                            break;

                        case NotificationCategory.OnlineServices:
                            mTbxCategoryName.Text = new TextItem("SERVIZI ONLINE").Text;
                            break;

                        case NotificationCategory.Application:
                            mTbxCategoryName.Text = new TextItem("APPLICAZIONE").Text;
                            break;

                        case NotificationCategory.UserDefined:
                            mTbxCategoryName.Text = new TextItem("PERSONALIZZATA").Text;
                            break;

                        default:
                            mTbxCategoryName.Text = new TextItem("AVVISO").Text;
                            break;

                    }
                }
            }
        }

        /// <summary>
        /// Lets the base class prepare the icon, then replaces its glyph and brush by notification
        /// type through IconHelper; skipped when no icon part is held.
        /// </summary>
        protected override void EnsureIcon(NotificationUserEntity item)
        {
            base.EnsureIcon(item);
            if (mIcon is not null)
            {
                mIcon.Icon = IconHelper.GetAlertItemIcon( item.Type);
                mIcon.IconBrush = IconHelper.GetAlertBrush(item.Type);
            }
        }
    }
}
