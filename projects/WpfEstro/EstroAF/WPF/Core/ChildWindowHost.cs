/*
 * Hosts a child window that passes UI commands to an assigned receiver, then to its owner window,
 * then to the base window handling, and closes itself once a new result is set. The static
 * constructor selects this type's default style. OnApplyTemplate captures the title bar.
 * OnInitResources picks the border brush that OnEnsureVisualState later puts on the window border.
 * Auto-complete requests fall back to a controls service client given through
 * SetControlServiceClient when there is neither a receiver nor an owner that receives commands.
 * Dispose releases the title bar before the base window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    public class ChildWindowHost : WindowBase, IResult
    {
        /// <summary>
        /// Backing value for ChildResult; it stays null until a different value is assigned.
        /// </summary>
        private bool? mChildResult;
        /// <summary>
        /// Chosen in OnInitResources and applied in OnEnsureVisualState, so resources must be
        /// initialised before the visual state is ensured or the border gets a null brush.
        /// </summary>
        private Brush mBoundBorderBrush;
        /// <summary>
        /// Title bar taken from the template; null when the template has no PART_TitleBar of this
        /// type.
        /// </summary>
        private WindowTitleBar mPartTitleBar;
        /// <summary>
        /// Used only by the auto-complete fallback; stays null unless SetControlServiceClient is
        /// called.
        /// </summary>
        private ControlsServiceClient mControlServiceClient;

        /// <summary>
        /// Makes WPF look up the default style keyed to this type instead of the base window's
        /// style.
        /// </summary>
        static ChildWindowHost()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ChildWindowHost),
                new FrameworkPropertyMetadata(typeof(ChildWindowHost)));
        }
        /// <summary>
        /// When set, it handles every command except the keys sent straight to the base handler and
        /// the format info lookup, ahead of the owner.
        /// </summary>
        public IUICommandReceiver CommandReceiver
        {
            get; set;
        }
        /// <summary>
        /// Assigning a value different from the current one stores it and closes the window, so the
        /// assignment acts as the window's answer. Assigning the same value again leaves the window
        /// open.
        /// </summary>
        public bool? ChildResult
        {
            get
            {
                return this.mChildResult;
            }
            set
            {
                if (this.mChildResult != value)
                {
                    mChildResult = value;
                    // The field is updated before Close, so code that reads ChildResult while the
                    // window closes sees the new value.
                    this.Close();
                }
            }
        }
        public void SetControlServiceClient(ControlsServiceClient controlServiceClient)
        {
            this.mControlServiceClient = controlServiceClient;
        }
        public override void OnApplyTemplate()
        {
            // Looked up before base.OnApplyTemplate runs; the as cast yields null if the part is
            // missing or of another type.
            mPartTitleBar = this.Template.FindName("PART_TitleBar", this) as WindowTitleBar;
            base.OnApplyTemplate();
        }
        protected override void OnInitResources()
        {
            base.OnInitResources();
            // In the designer a fixed colour is used instead of the themed application border.
            if (WpfUtility.IsDesignMode(this))
            {
                mBoundBorderBrush = new SolidColorBrush(Color.FromRgb(28, 37, 53));
            }
            else
            {
                mBoundBorderBrush = ControlTheme.ThemedResources.ApplicationBorder;
            }
        }
        protected override void OnEnsureVisualState()
        {
            base.OnEnsureVisualState();
            // The border comes from the base class and is checked because the template may not
            // supply it.
            if (mPartWindowBorder != null)
            {
                mPartWindowBorder.BorderBrush = this.mBoundBorderBrush;
            }
        }
        protected override object OnUICommandExecute(IUICommand command)
        {
            switch (command.Key)
            {
                // These keys always go to the base handler, skipping both the receiver and the
                // owner.
                case "CtrlShowUserMessage6":
                case "CtrlShowUserMessage1":
                case "CtrlShowUserMessage5":
                case "CtrlGetContainerSettings":
                case "CtrlOpenBetweenFilterRequest":
                case "IsEditingCard":
                    return base.OnUICommandExecute(command);
                case "CtrlGetFormatInfo":
                    // The first parameter is the format name, looked up in the current user
                    // context's format list; the command is marked processed so no further
                    // handling is expected.
                    var fi = UserContext.Current.FormatInfoList[command.Params[0] as string];
                    command.Processed = true;
                    return fi;

                // Prefers the receiver, then an item window owner. With neither, the command is
                // marked processed and null is returned, so it is consumed without effect.
                case "CtrlRegisterAction":
                    if (this.CommandReceiver != null)
                    {
                        return CommandReceiver.Execute(command);
                    }
                    else if (this.Owner is WPF.ItemWindowBase currentEstroItemWindow)
                    {
                        // The cast reaches the item window's IUICommandReceiver implementation,
                        // including one written as an explicit interface member.
                        return ((IUICommandReceiver)currentEstroItemWindow).Execute(command);
                    }
                    else
                    {
                        command.Processed = true;
                    }
                    return null;

                // Fallback order: receiver, an owner that receives commands, the service client,
                // then the base handler.
                case "Ctrl_AutoCompleteAsync":
                    if (this.CommandReceiver != null)
                    {
                        return CommandReceiver.Execute(command);
                    }
                    else if (this.Owner is EstroAF.CommandPattern.IUICommandReceiver ownerReceiver)
                    {
                        return ownerReceiver.Execute(command);
                    }
                    else if (this.mControlServiceClient != null)
                    {
                        // Parameters are read by position: two strings, the data parameters, a
                        // callback for the result list and a callback for errors. Results arrive
                        // through the callbacks, so this branch returns null.
                        this.mControlServiceClient.ESAutoCompleteReadAsync((string)command.Params[0],
                            (string)command.Params[1],
                            (DataParameters)command.Params[2],
                            (Action<System.Collections.Generic.List<AutoCompleteItem>>)command.Params[3],
                            (Action<Exception>)command.Params[4]);
                        command.Processed = true;
                    }
                    else
                    {
                        return base.OnUICommandExecute(command);
                    }
                    return null;

                default:
                    // Any other key: the receiver first, then an owner that receives commands,
                    // then the base handler.
                    if (this.CommandReceiver != null)
                    {
                        return CommandReceiver.Execute(command);
                    }
                    else if (this.Owner is EstroAF.CommandPattern.IUICommandReceiver ownerReceiver)
                    {
                        return ownerReceiver.Execute(command);
                    }
                    else
                    {
                        return base.OnUICommandExecute(command);
                    }
            }
        }
        protected override void Dispose()
        {
           // The null check covers a template that was never applied or had no title bar.
           this.mPartTitleBar?.DisposeIfPossible();
           base.Dispose();
        }
    }
}
