/*
 * A templated WPF control that previews an email entity: it shows localized header labels, the To,
 * Cc, Bcc and Subject values, an attachment list and the HTML body merged into a mail layout.
 * Template parts are looked up in OnApplyTemplate, and each one may be missing, so every use
 * checks it for null first. EnsureDataValue refills the parts at three points: when DataValue
 * changes, when visibility changes, and after the template is applied. So data set before the
 * template exists still appears. A double-click on an attachment item passes up to its list, then
 * to this control, which raises AttachmentClicked with the file.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Disposable so a host can detach the visibility handler, the visual-tree handlers and the
    /// bindings this control holds.
    /// </summary>
    public class EmailPreview : Control, IDisposable
    {
        /// <summary>
        /// The default is null, and every change runs EnsureDataValue through
        /// OnDataValuePropertyChanged.
        /// </summary>
        public static readonly DependencyProperty DataValueProperty = DependencyProperty.Register("DataValue", typeof(EMailEntity), typeof(EmailPreview), new FrameworkPropertyMetadata(null, OnDataValuePropertyChanged));
        private TextBlock mLabelFrom;
        private TextBlock mLabelTo;
        private TextBlock mLabelCc;
        private TextBlock mLabelBcc;
        private TextBlock mLabelSubject;
        private TextBlock mLabelAttachment;
        /// <summary>
        /// Defaults to CancellationToken.None until code in the same assembly assigns it through
        /// the internal setter.
        /// </summary>
        private System.Threading.CancellationToken mCancellationToken = System.Threading.CancellationToken.None;

        private ContentControl mTextBlockFrom;
        private ContentControl mTextBlockTo;
        private ContentControl mTextBlockCc;
        private ContentControl mTextBlockBcc;
        private ContentControl mTextBlockSubject;
        private EmailPreviewAttachment mAttachmentList;
        private ESHTMLEditor mPreviewEditor;

        public EmailPreview()
        {
            DefaultStyleKey = typeof(EmailPreview);
        }

        /// <summary>
        /// The label texts are assigned in OnInitialized and copied into the matching template
        /// TextBlocks by EnsureDataValue.
        /// </summary>
        public TextItem LabelFrom { get; set; }
        public TextItem LabelTo { get; set; }
        public TextItem LabelCc { get; set; }
        public TextItem LabelBcc { get; set; }
        public TextItem LabelSubject { get; set; }
        public TextItem LabelAttachment { get; set; }
        /// <summary>
        /// This private backing delegate sits behind the explicit add/remove accessors, so
        /// RaiseItemClicked can invoke it directly.
        /// </summary>
        event EventHandler<EmailFileArg> mAttachmentClicked;
        public event EventHandler<EmailFileArg> AttachmentClicked
        {
            add
            {
                this.mAttachmentClicked += value;
            }
            remove
            {
                this.mAttachmentClicked -= value;
            }
        }
        public System.Threading.CancellationToken CancellationToken
        {
            get { return this.mCancellationToken; }
            internal set { mCancellationToken = value; }
        }

        public EMailEntity DataValue
        {
            get { return (EMailEntity)GetValue(DataValueProperty); }
            set { SetValue(DataValueProperty, value); }
        }
        private static void OnDataValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs arg)
        {
            EmailPreview mod = (EmailPreview)d;
            mod.EnsureDataValue();
        }
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // EnsureDataValue reads these objects whenever the label parts exist, so they must be
            // created before the template fills those parts.
            LabelFrom = new TextItem(@"Da:", -1);
            LabelTo = new TextItem(@"A:", -1);
            LabelCc = new TextItem(@"Cc:", -1);
            LabelBcc = new TextItem(@"Bcc:", -1);
            LabelSubject = new TextItem(@"Oggetto:", -1);
            LabelAttachment = new TextItem(@"Allegati:", -1);

            this.InitResources();
            // The visibility hook is skipped in design mode, so the designer never refreshes on
            // visibility changes.
            if (!WpfUtility.IsDesignMode(this))
            {
                this.IsVisibleChanged += EmailPreview_IsVisibleChanged;
            }
        }

        /// <summary>
        /// Refreshing on each visibility change re-reads DataValue, and also the current database
        /// mail layout for the body.
        /// </summary>
        private void EmailPreview_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            EnsureDataValue();
        }

        /// <summary>
        /// Parts are cast with 'as', so a missing or wrongly typed part leaves its field null and
        /// is simply skipped later.
        /// </summary>
        public override void OnApplyTemplate()
        {
            this.mLabelFrom = (this.Template.FindName("lblFrom", this)) as TextBlock;
            this.mLabelTo = (this.Template.FindName("lblTo", this)) as TextBlock;
            this.mLabelCc = (this.Template.FindName("lblCc", this)) as TextBlock;
            this.mLabelBcc = (this.Template.FindName("lblBcc", this)) as TextBlock;
            this.mLabelSubject = (this.Template.FindName("lblSubject", this)) as TextBlock;
            this.mLabelAttachment = (this.Template.FindName("lblAttachment", this)) as TextBlock;

            this.mTextBlockFrom = (this.Template.FindName("tblFrom", this)) as ContentControl;
            this.mTextBlockTo = (this.Template.FindName("tblTo", this)) as ContentControl;
            this.mTextBlockCc = (this.Template.FindName("tblCc", this)) as ContentControl;
            this.mTextBlockBcc = (this.Template.FindName("tblBcc", this)) as ContentControl;
            this.mTextBlockSubject = (this.Template.FindName("tblSubject", this)) as ContentControl;
            this.mAttachmentList = (this.Template.FindName("lstAttachment", this)) as EmailPreviewAttachment;
            this.mPreviewEditor = (this.Template.FindName("previewEditor", this)) as ESHTMLEditor;
            base.OnApplyTemplate();
            // The editor is flagged as already data-bound through IControlBinding before its
            // DataValue is assigned below.
            if (this.mPreviewEditor != null)
            {
                ((IControlBinding)this.mPreviewEditor).IsDataBindingInitialized = true;
            }

            // Theming runs before data so that the colors and the Owner link on the attachment
            // list are set once the template is in place.
            this.EnsureVisualState();
            this.EnsureDataValue();
        }

        /// <summary>
        /// This does not clear subscribers of AttachmentClicked.
        /// </summary>
        public void Dispose()
        {
            this.IsVisibleChanged -= this.EmailPreview_IsVisibleChanged;
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            System.Windows.Data.BindingOperations.ClearAllBindings(this);
        }

        private void InitResources()
        {
            WpfUtility.InitFontProperties(this);
        }
        /// <summary>
        /// Applies theme brushes to whichever template parts were found and links the attachment
        /// list back to this control, which lets its items reach RaiseItemClicked.
        /// </summary>
        private void EnsureVisualState()
        {
            if (this.mLabelFrom != null)
            {
                this.mLabelFrom.Foreground = ControlTheme.ThemedResources.FontColor;
            }
            if (this.mLabelTo != null)
            {
                this.mLabelTo.Foreground = ControlTheme.ThemedResources.FontColor;
            }
            if (this.mLabelCc != null)
            {
                this.mLabelCc.Foreground = ControlTheme.ThemedResources.FontColor;
            }
            if (this.mLabelBcc != null)
            {
                this.mLabelBcc.Foreground = ControlTheme.ThemedResources.FontColor;
            }
            if (this.mLabelSubject != null)
            {
                this.mLabelSubject.Foreground = ControlTheme.ThemedResources.FontColor;
            }
            if (this.mLabelAttachment != null)
            {
                this.mLabelAttachment.Foreground = ControlTheme.ThemedResources.FontColor;
            }

            if (this.mTextBlockFrom != null)
            {
                this.mTextBlockFrom.Background = ControlTheme.ThemedResources.AreaEmptyOpposite;
                this.mTextBlockFrom.Foreground = ControlTheme.ThemedResources.PanelForeground;
            }
            if (this.mTextBlockTo != null)
            {
                this.mTextBlockTo.Background = ControlTheme.ThemedResources.AreaEmptyOpposite;
                this.mTextBlockTo.Foreground = ControlTheme.ThemedResources.PanelForegroundSelected;
            }

            if (this.mTextBlockCc != null)
            {
                this.mTextBlockCc.Background = ControlTheme.ThemedResources.AreaEmptyOpposite;
                this.mTextBlockCc.Foreground = ControlTheme.ThemedResources.PanelForegroundSelected;
            }

            if (this.mTextBlockBcc != null)
            {
                this.mTextBlockBcc.Background = ControlTheme.ThemedResources.AreaEmptyOpposite;
                this.mTextBlockBcc.Foreground = ControlTheme.ThemedResources.PanelForegroundSelected;
            }

            if (this.mTextBlockSubject != null)
            {
                this.mTextBlockSubject.Background = ControlTheme.ThemedResources.AreaEmptyOpposite;
                this.mTextBlockSubject.Foreground = ControlTheme.ThemedResources.PanelForegroundSelected;
            }

            if (this.mAttachmentList != null)
            {
                this.mAttachmentList.Foreground = ControlTheme.ThemedResources.PanelForeground;
                this.mAttachmentList.Background = ControlTheme.ThemedResources.ControlBackground;
                this.mAttachmentList.BorderBrush = ControlTheme.ThemedResources.ControlBorder;
                this.mAttachmentList.Owner = this;
            }
        }
        /// <summary>
        /// Labels are always refreshed. Field values are written only while DataValue is non-null,
        /// so setting DataValue to null leaves the last email's values on screen.
        /// </summary>
        private void EnsureDataValue()
        {
            if (this.mLabelFrom != null)
            {
                this.mLabelFrom.Text = this.LabelFrom.Text;
            }
            if (this.mLabelTo != null)
            {
                this.mLabelTo.Text = this.LabelTo.Text;
            }
            if (this.mLabelCc != null)
            {
                this.mLabelCc.Text = this.LabelCc.Text;
            }
            if (this.mLabelBcc != null)
            {
                this.mLabelBcc.Text = this.LabelBcc.Text;
            }
            if (this.mLabelSubject != null)
            {
                this.mLabelSubject.Text = this.LabelSubject.Text;
            }
            if (this.mLabelAttachment != null)
            {
                this.mLabelAttachment.Text = this.LabelAttachment.Text;
            }

            if (this.DataValue != null)
            {
                if (this.mTextBlockFrom != null)
                {
                    // The From box is always set to an empty string; no sender value is read from
                    // the entity here.
                    this.mTextBlockFrom.Content = string.Empty;
                }
                if (this.mTextBlockTo != null)
                {
                    // A null header value is shown as an empty string, not as an empty
                    // ContentControl.
                    this.mTextBlockTo.Content = this.DataValue.To ?? string.Empty;
                }
                if (this.mTextBlockCc != null)
                {
                    this.mTextBlockCc.Content = this.DataValue.Cc ?? string.Empty;
                }

                if (this.mTextBlockBcc != null)
                {
                    this.mTextBlockBcc.Content = this.DataValue.Bcc ?? string.Empty;
                }

                if (this.mTextBlockSubject != null)
                {
                    this.mTextBlockSubject.Content = this.DataValue.Subject ?? string.Empty;
                }

                if (this.mAttachmentList != null)
                {
                    mAttachmentList.ItemsSource = DataValue.AttachmentFiles;
                }
                if (this.mPreviewEditor != null)
                {
                    // When the database supplies no layout, the default one from EMailHelper is
                    // used.
                    var mailTemplate = UserContext.Current.DatabaseInfo.EmailLayout ?? EMailHelper.GetDefaultMailLayout();
                    // Each occurrence of the token "CONTENUTO" in the layout is replaced by the
                    // email's Html. Example: a layout "<p>CONTENUTO</p>" with Html "Hi" gives
                    // "<p>Hi</p>".
                    var mailbody = mailTemplate.Replace("CONTENUTO", this.DataValue.Html);
                    this.mPreviewEditor.DataValue = mailbody;
                }
            }
        }

        /// <summary>
        /// Reached from EmailPreviewAttachment when an attachment item is double-clicked. Nothing
        /// happens if no handler is attached.
        /// </summary>
        internal void RaiseItemClicked(EMailFile eMailFile)
        {
            if (mAttachmentClicked != null)
            {
                mAttachmentClicked.Invoke(this, new EmailFileArg() { File = eMailFile });
            }
        }

    }


    /// <summary>
    /// An items control that lists an email's attachments by name and forwards item double-clicks
    /// to its owning EmailPreview.
    /// </summary>
    public class EmailPreviewAttachment : ItemsControl
    {
        public EmailPreviewAttachment()
        {
            DefaultStyleKey = typeof(EmailPreviewAttachment);
            // The minimum height comes from the theme, so an empty list still keeps a visible
            // strip.
            this.MinHeight = ControlTheme.ThemedResources.ContentHeight;
        }

        /// <summary>
        /// EnsureVisualState on EmailPreview sets this. Until then, clicks are ignored.
        /// </summary>
        internal EmailPreview Owner { get; set; }

        protected override DependencyObject GetContainerForItemOverride()
        {
            // Each attachment is wrapped in its own item container, which reports its
            // double-clicks back to this list.
            return new EmailPreviewAttachementItem();
        }
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            // Any item that is not an IEMailFile throws InvalidCastException here.
            IEMailFile eMailFile = (IEMailFile)item;

            var itemEmailPreviewAttachment = (EmailPreviewAttachementItem)element;
            itemEmailPreviewAttachment.Owner = this;
            // Showing the file name replaces the content the base call assigned, while the
            // container's DataContext keeps the file object that is read on click.
            itemEmailPreviewAttachment.Content = eMailFile.Name;
        }

        /// <summary>
        /// The clicked file is taken from the container's DataContext. If that is not an EMailFile,
        /// null is passed on.
        /// </summary>
        internal void RaiseItemClicked(EmailPreviewAttachementItem emailPreviewAttachementItem)
        {
            if (Owner != null)
            {
                Owner.RaiseItemClicked(emailPreviewAttachementItem.DataContext as EMailFile);
            }
        }
    }


    /// <summary>
    /// A container for one attachment that picks up a themed "rect" part and reports double-clicks
    /// to its owning list.
    /// </summary>
    public class EmailPreviewAttachementItem : ContentControl
    {
        System.Windows.Shapes.Rectangle mRectangle;
        public EmailPreviewAttachementItem()
        {
            DefaultStyleKey = typeof(EmailPreviewAttachementItem);
        }

        /// <summary>
        /// PrepareContainerForItemOverride sets this. When it is null, double-clicks go nowhere.
        /// </summary>
        internal EmailPreviewAttachment Owner { get; set; }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            this.InitResources();
        }

        private void InitResources()
        {
            Pellarex.EstroAF.WPF.WpfUtility.InitFontProperties(this);
        }
        private void EnsureVisualState()
        {
            if (this.mRectangle != null)
            {
                this.mRectangle.Fill = ControlTheme.ThemedResources.PanelBackground;
            }
        }
        public override void OnApplyTemplate()
        {

            // If the template has no Rectangle named "rect", the field is null and the theme fill
            // is skipped.
            this.mRectangle = this.Template.FindName("rect", this) as System.Windows.Shapes.Rectangle;
            base.OnApplyTemplate();
            this.EnsureVisualState();
        }
        /// <summary>
        /// Only double-clicks raise the attachment event; single clicks do not.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (Owner != null)
            {
                Owner.RaiseItemClicked(this);
            }
        }
    }
    /// <summary>
    /// Carries the clicked attachment file to AttachmentClicked handlers.
    /// </summary>
    public class EmailFileArg : EventArgs
    {
        public EMailFile File { get; set; }
    }



    /// <summary>
    /// Pairs an exception with a time stamp and exposes the exception's message.
    /// </summary>
    class ErrorMessageFilter
    {
        public Exception Exception { get; set; }
        public DateTime DateTime { get; set; }
        /// <summary>
        /// Returns null when no exception is set.
        /// </summary>
        public string Message
        {
            get
            {
                if (this.Exception != null)
                {
                    return this.Exception.Message;
                }
                return null;
            }
        }
    }
}
