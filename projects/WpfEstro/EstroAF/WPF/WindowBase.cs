/*
 * Base window for the application's WPF windows. It finds its named template parts in
 * OnApplyTemplate, restores size, state and ribbon minimization from WindowSettings at
 * SourceInitialized and first Activated, saves them on Closed, and themes borders and ribbon from
 * ControlTheme. Dialogs are shown either nested in the template's child-window panel or in an
 * owned ChildWindowHost, with an overlay, keyboard blocking, a focus trap and focus restore around
 * them. A reference-counted busy indicator, a message badge and a duplicate-filtered exception
 * dialog report progress and errors, and IUICommandReceiver.Execute routes string-keyed commands
 * to these services. One CancellationTokenSource, cancelled in Dispose, is passed to every
 * dispatcher call and shared with the indicator, badge, ribbon and title bar.
 */
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using RibbonTab = System.Windows.Controls.Ribbon.RibbonTab;
using Border = System.Windows.Controls.Border;
using Image = System.Windows.Controls.Image;
using Pellarex.EstroAF.WPF.UserControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Classe di base per tutte le finestre
    /// </summary>
    [EstroAFDesignerSupport]
    public class WindowBase : Window, IItemWindow, IUICommandReceiver, IDisposable
    {
        #region Dependency Properties

        /// <summary>
        /// Defaults to false. Every change calls EnsureCollapseTitleBar, which does nothing until
        /// OnApplyTemplate has found PART_UserDefinedContent. That is why OnApplyTemplate calls it
        /// again, so a value set in XAML before the template exists still takes effect.
        /// </summary>
        public static readonly System.Windows.DependencyProperty CollapseTitleBarProperty
            = System.Windows.DependencyProperty.Register(
                  "CollapseTitleBar", typeof(bool), typeof(WindowBase),
                  new FrameworkPropertyMetadata(false, OnCollapseTitleBarPropertyChanged));
        #endregion

        #region Variabili realtive a dimensioni minime della finestra

        /// <summary>
        /// Floor for MinHeight and MinWidth of windows that are neither a modal type nor shown with
        /// ShowDialog. ApplySettings and WindowBase_Activated apply it, and ResetWindowSize never
        /// goes below it.
        /// </summary>
        internal const double    MIN_WINDOW_HEIGHT = 460;
        internal const double    MIN_WINDOW_WIDTH = 840;

        /// <summary>
        /// Natural size measured in SourceInitialized while SizeToContent is still WidthAndHeight.
        /// It is the smallest size a saved setting may restore and the base that ResetWindowSize
        /// and first activation fall back to. Both stay 0 until SourceInitialized runs.
        /// </summary>
        double                  mWPFMinWidth;
        double                  mWPFMinHeight;
        #endregion

        #region Variabili relative alla configurazione della finestra

        /// <summary>
        /// Saved size, state, ribbon minimization, navigation filters and grid data for this
        /// window. The base class never creates it; it is left to the OnSettingsLoad override. It
        /// is written back by OnSettingsSave on close, removed by Ctrl+F4 and cleared in Dispose.
        /// </summary>
        protected WindowSettings        mSettings;
        protected MenuItemConfig        mMenuItemConfig;
        #endregion

        #region Variabili realtive al BusyIndicator

        /// <summary>
        /// Looked up by name from the template; stays null if the template has no BusyIndicator,
        /// and then every busy method quietly does nothing.
        /// </summary>
        BusyIndicator               mBusyIndicator;
        /// <summary>
        /// Created in the constructor and replaced in Init. OnApplyTemplate hands its token to the
        /// indicator, badge, ribbon and title bar, so those parts keep whichever source was current
        /// when the template was applied. Cancelled first thing in Dispose.
        /// </summary>
        protected CancellationTokenSource     mCTS;
        protected Grid               mContentGrid;
        /// <summary>
        /// Number of SetBusyIndicator calls not yet matched by UnsetBusyIndicator. The indicator is
        /// on while it is above zero. It is clamped at zero, and SuspendBusyIndicator parks its
        /// value in mBusyIndicatorCounterBeforeSuspend.
        /// </summary>
        int                         mIsBusyCounter;
        #endregion

        #region Control Parts
        /// <summary>
        /// Template parts cached in OnApplyTemplate. Each one stays null when the template has no
        /// element of that name or type.
        /// </summary>
        internal Grid mWindowGrid;
        protected Image mPartIcon;
        protected Border mPartWindowBorder;
        protected ContentPresenter mUserDefinedContent;
        protected FrameworkElement mMainContainer;
        /// <summary>
        /// Brushes captured in OnInitialized from what XAML set on the window. A null entry means
        /// "use the theme resource" in EnsureVisualState and EnsureForeground.
        /// </summary>
        protected Brush mXamlBackground;
        /// <summary>
        /// Theme brushes looked up in InitResources, each given a fixed opacity there, and used for
        /// the ribbon's hover, pressed, checked and focused looks.
        /// </summary>
        protected Brush mPanelBackgroundAlternative;
        protected Brush mXamlBorderBrush;
        protected Brush mXamlForeground;
        protected Brush mOverRibbonButtonBackground;
        protected Brush mPressedRibbonButtonBackground;
        protected Brush mCheckedRibbonButtonBackground;
        protected Panel mPartResizeGrip;
        protected System.Windows.Controls.Ribbon.Ribbon mMainRibbon;
        /// <summary>
        /// Badge that stores notification messages instead of opening a dialog for them;
        /// ShowUserMessage(TextItem, IEnumerable) and ClearUserMessages go through it.
        /// </summary>
        WindowMessageBadge mMessageBadge;
        /// <summary>
        /// Overlay made visible while an external dialog is open; its preview mouse handlers
        /// swallow presses so the window underneath cannot be clicked.
        /// </summary>
        Rectangle mOverlayArea;
        /// <summary>
        /// Panel that receives one ChildWindowContainer per nested dialog; the last child is the
        /// topmost dialog.
        /// </summary>
        Panel mChildWindowContainerPanelElement;
        protected Grid mPartDocumentNavigationPanel;
        /// <summary>
        /// Tab most recently selected in the main ribbon, kept by MainRibbon_SelectionChanged.
        /// </summary>
        protected RibbonTab mSelectedRibbonTab;
        protected WindowTitleBar mTitleBar;
        #endregion

        #region Control Fields
        /// <summary>
        /// Last exception shown and the time it was shown. ShowUserMessage(Exception) drops an
        /// exception whose message equals the filter's Message when less than 1500 ms have passed.
        /// </summary>
        ErrorMessageFilter mLastExceptionDialogError;
        /// <summary>
        /// Document id last loaded into the navigation graph. A request for the same id only shows
        /// the panel again instead of rebuilding the manager and entity.
        /// </summary>
        int mNavigazioneDocumentoIdDocLoaded;
        /// <summary>
        /// Dimming shape inserted by WrapUpExcept, and the one element it leaves uncovered.
        /// UnwrapItem removes the shape; AdjustDetailCoverSize moves the hole while both are set.
        /// </summary>
        Path mCoverShape;
        FrameworkElement mItemNotCovered;
        /// <summary>
        /// Created on the first script command in OnScriptEditorCommands and reused for every later
        /// one.
        /// </summary>
        ScriptEditorWrapper mScriptEditorWrapper;
        #endregion

        /// <summary>
        /// Configurazione del menu
        /// </summary>
        internal MenuItemConfig MenuItemConfig
        {
            get { return mMenuItemConfig; }
        }

        /// <summary>
        /// Settings attuali della finestra
        /// </summary>
        internal WindowSettings Settings
        {
            get { return mSettings; }
        }
        
        /// <summary>
        /// Defaults to enabled. Only when a user context with user settings exists does the
        /// WindowSettingsEnabled flag decide. It gates loading in OnApplyTemplate, restoring in
        /// ApplySettings and saving in OnSettingsSave.
        /// </summary>
        protected bool IsUserSettingsEnabled
        {
            get
            {
                bool isEnabled = true;

                if (UserContext.Current != null &&
                    UserContextCore.Current.UserSettings != null)
                {
                    return UserContextCore.Current.UserSettings.WindowSettingsEnabled;
                }

                return isEnabled;
            }
        }

        /// <summary>
        /// Root grid of the window. EnsureVisualState paints it, AreOtherChildWindowVisibile
        /// searches it for open nested dialogs, and the focus trap looks at its last child.
        /// Subclasses may return a different grid.
        /// </summary>
        protected virtual Grid GetWindowMainGrid()
        {
            return mWindowGrid;
        }

        /// <summary>
        /// When true, ShowUserMessage(Exception) skips the in-window ExceptionDialog and uses the
        /// separate WindowHostMessage window.
        /// </summary>
        protected bool DoNotUseExceptionWindow { get; set; }
        /// <summary>
        /// Lets ScaleWindow shrink the window by the application scale factors; set true in the
        /// constructor.
        /// </summary>
        public bool CanScale { get; protected set; }

        /// <summary>
        /// CancellationToken corrente della finestra
        /// </summary>
        public CancellationToken CancellationToken
        {
            // Falls back to CancellationToken.None only if mCTS is null. The constructor always
            // creates a source, so callers normally get the live token that Dispose cancels.
            get { return mCTS == null ? CancellationToken.None : mCTS.Token; }
        }

        /// <summary>
        /// Called once from WindowBase_Closed, after settings are saved and before Dispose clears
        /// the window's state.
        /// </summary>
        internal Action CompleteClose { get; set; }

        /// <summary>
        /// Decided by type alone: WindowModalBase and ChildWindowHost subclasses count as modal
        /// however they were shown. IsDialog adds the ShowDialog case.
        /// </summary>
        protected bool IsModal
        {
            get
            {
                return typeof(WindowModalBase).IsAssignableFrom(GetType()) ||
                       typeof(ChildWindowHost).IsAssignableFrom(GetType());
            }
        }


        /// <summary>
        /// Busy counter saved by SuspendBusyIndicator while an external dialog is open; -1 means no
        /// suspend is pending. UnsetBusyIndicator decrements it while it is above zero.
        /// </summary>
        int mBusyIndicatorCounterBeforeSuspend = -1;
        /// <summary>
        /// DisplayAfter in milliseconds, saved when SetBusyIndicator gets a custom delay; -1 means
        /// there is nothing to restore.
        /// </summary>
        double mBackpupBusyIndicatorDelayTime = -1;

        /// <summary>
        /// Padding applied to PART_WindowBorder while maximized; OnStateChanged restores the Border
        /// default otherwise.
        /// </summary>
        Thickness mMaximizedPadding = new Thickness(6);

        /// <summary>
        /// Nuova finestra base
        /// </summary>
        public WindowBase()
        {
            // Lets InitResources find the WindowBase style by this key when no explicit style was
            // assigned.
            DefaultStyleKey = typeof(WindowBase);

            mCTS = new CancellationTokenSource();

            DoNotUseExceptionWindow = false;
            CanScale = true;

            // In the designer none of the run-time handlers or sizing below are attached, so the
            // window renders statically.
            if ((!WpfUtility.IsDesignMode(this)))
            {
                this.Closed += WindowBase_Closed;
                this.SourceInitialized += WindowBase_SourceInitialized;
                this.Activated += WindowBase_Activated;
                // The window starts sized to its content so SourceInitialized can measure the
                // natural size. WindowBase_Activated later switches to Manual so the user can
                // resize freely.
                this.SizeToContent = SizeToContent.WidthAndHeight;
                // Centering is redone by hand in ApplySettings for windows without an owner, which
                // then switches to Manual placement.
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                this.Loaded += WindowBase_Loaded;
                // Class-wide KeyUp handler for Ctrl+F4; removed again in Dispose.
                System.Windows.Input.Keyboard.AddKeyUpHandler(this, WindowKeyUpHandler);
            }

            // The brushes are nulled so OnInitialized captures only what XAML sets afterwards. A
            // brush left null then falls back to the theme resource in EnsureVisualState.
            this.Background = null;
            this.Foreground = null;
            this.BorderBrush = null;
        }

        /// <summary>
        /// Nasconde la TitleBar
        /// </summary>
        public bool CollapseTitleBar
        {
            get { return (bool)GetValue(CollapseTitleBarProperty); }
            set { SetValue(CollapseTitleBarProperty, value); }
        }

        private static void OnCollapseTitleBarPropertyChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // The static callback only forwards to the instance so the margin can be recomputed
            // from the current CaptionHeight.
            WindowBase window = (WindowBase)(object)d;
            window.EnsureCollapseTitleBar();
        }

        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler removes itself, so later Loaded events do not re-run the theming.
            this.Loaded -= WindowBase_Loaded;
            // By Loaded the template parts and the XAML brushes are both available, so the theme
            // can be applied in one pass.
            EnsureVisualState();
        }

        void WindowKeyUpHandler(object sender, KeyEventArgs e)
        {
            // Ctrl+F4 with Shift up, when no other handler marked the key handled. Alt is not
            // tested. Example: Ctrl+Shift+F4 passes through, while Ctrl+F4 and Ctrl+Alt+F4 both
            // reset.
            if (!e.Handled &&e.Key == Key.F4 && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control && (Keyboard.Modifiers & ModifierKeys.Shift) == 0)
            {
                ResetWindowSize();
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Returns the window to its natural size, raised to the 840x460 floor. Example: natural
        /// 600x300 becomes 840x460; natural 900x500 stays 900x500. MinWidth and MinHeight are
        /// pinned to that size, so the user can only make it larger afterwards.
        /// </summary>
        internal void ResetWindowSize()
        {
            Width = Math.Max(mWPFMinWidth, MIN_WINDOW_WIDTH);
            Height = Math.Max(mWPFMinHeight, MIN_WINDOW_HEIGHT);
            MinHeight = Height;
            MinWidth = Width;

            // The saved entry is removed and mSettings nulled, so OnSettingsSave returns early and
            // the reset size is not written back on close. The user is told through the message
            // badge.
            if (UserSettings.Current != null)
            {
                UserSettings.Current.Remove(mSettings);
                mSettings = null;

                MessageList ml = new MessageList();
                ml.Add(new MessageItem("Le dimensione della finestra sono state portate alla dimensione originale", -1, MessageType.Info));

                ShowUserMessage(new TextItem("Informazione: ", -1), ml);
            }
        }

        /// <summary>
        /// Runs once, before the window first shows. ActualWidth and ActualHeight here come from
        /// the content-sized layout, and they become the natural minimum used everywhere after.
        /// </summary>
        private void WindowBase_SourceInitialized(object sender, EventArgs e)
        {
            this.SourceInitialized -= WindowBase_SourceInitialized;

            mWPFMinWidth = ActualWidth;
            mWPFMinHeight = ActualHeight;

            ApplySettings();
        }

        /// <summary>
        /// Restores saved size and state, keeps minimums at or above the natural size, and centres
        /// owner-less windows on the primary work area. It runs only from SourceInitialized, after
        /// mWPFMinWidth and mWPFMinHeight are set.
        /// </summary>
        private void ApplySettings()
        {
            // se ho una configurazione di dimensioni e visibilità minimizzata la uso
            if (mSettings != null && !mSettings.IsEmpty && IsUserSettingsEnabled)
            {
                // A saved size is used only for a non-maximized window and only when it is at
                // least the natural size. Example: natural 700x400 with saved 1000x600 restores
                // 1000x600. Saved 650x600 is narrower than 700, and any maximized state also falls
                // back to 700x400, which becomes the normal-size floor.
                if (mSettings.WindowState != (int)WindowState.Maximized && mWPFMinHeight <= mSettings.Height && mWPFMinWidth <= mSettings.Width)
                {
                    MinHeight = mSettings.Height;
                    MinWidth = mSettings.Width;
                }
                else
                {
                    MinHeight  = mWPFMinHeight;
                    MinWidth = mWPFMinWidth;
                }

                // The chosen minimum doubles as the starting size.
                Height = MinHeight;
                Width = MinWidth;
                // Cast from the stored int. OnSettingsSave writes Minimized as Normal, so only
                // Normal or Maximized come back from a save.
                WindowState = (WindowState)mSettings.WindowState;

                // bugfix per i cliccj troppo veloci sul pulsante massimizza
                if ((WindowState) != WindowState.Normal)
                {
                    // A window restored to a non-Normal state stops sizing to content here, before
                    // WindowBase_Activated would do it.
                    SizeToContent = SizeToContent.Manual;
                }
            }
            else // altrimenti se non c'è configurazione utente ma la finestra ha l'altezza o la larghezza troppo piccola la allargo
            {
                // With no usable saved settings, only a minimum below the natural size is raised.
                // Example: MinHeight 200 and natural 400 gives 400, while a subclass MinHeight of
                // 500 is kept.
                if (double.IsNaN(MinHeight) || MinHeight < mWPFMinHeight)
                    MinHeight = mWPFMinHeight;

                if (double.IsNaN(MinWidth) || MinWidth < mWPFMinWidth)
                    MinWidth = mWPFMinWidth;
            }

            // se la finestra non è modale, la inizializzo con le dimensioni minime
            if (!IsModal && !IsDialog())
            {
                // Only ordinary top-level windows get the 840x460 floor; modal types and windows
                // shown with ShowDialog keep the natural minimum.
                MinHeight = Math.Max(MinHeight, MIN_WINDOW_HEIGHT);
                MinWidth = Math.Max(MinWidth, MIN_WINDOW_WIDTH);
            }

            // Owner-less windows are centred by hand on the primary work area, rounding up.
            // Example: work area 1920x1040 at 0,0 and a window of 840x460 gives Left 540 and Top
            // 290. Placement switches to Manual only when the position actually differs.
            if (Owner == null)
            {
                double cx = Math.Ceiling((SystemParameters.WorkArea.Width - Width)/2 + SystemParameters.WorkArea.Left);
                double cy = Math.Ceiling((SystemParameters.WorkArea.Height - Height)/2 + SystemParameters.WorkArea.Top);
                if (Left != cx || Top != cy)
                {
                    WindowStartupLocation = WindowStartupLocation.Manual;
                    Left = cx;
                    Top = cy;
                }
            }
        }

        /// <summary>
        /// One-shot on first activation. Sizing stops following the content, the non-modal floor is
        /// reapplied, the scale factor is applied, and the subclass hook runs last.
        /// </summary>
        private void WindowBase_Activated(object sender, EventArgs e)
        {
            this.Activated -= WindowBase_Activated;
            SizeToContent = SizeToContent.Manual;
            // se la finestra non è modale, la inizializzo con le dimensioni minime
            if (!IsModal && !IsDialog())
            {
                // Replaces the minimum chosen by ApplySettings: after first activation a non-modal
                // window may shrink back to the larger of its natural size and 840x460. Example:
                // natural 700x400 with a saved 1000x600 leaves a minimum of 840x460.
                MinHeight = Math.Max(mWPFMinHeight, MIN_WINDOW_HEIGHT);
                MinWidth = Math.Max(mWPFMinWidth, MIN_WINDOW_WIDTH);
            }

            ScaleWindow();

            OnWindowActivated();
        }

        /// <summary>
        /// Hook called at the end of first activation, after sizing and scaling are settled.
        /// </summary>
        protected virtual void OnWindowActivated()
        {
        }

        /// <summary>
        /// Shrinks the window by the smaller of the two application scale factors, keeping the
        /// aspect ratio. Example: a 1000x600 window with ScaleWidth 0.8 and ScaleHeight 0.9 uses
        /// 0.8 and becomes 800x480. Left moves right by 100 and Top down by 60, so the centre stays
        /// put, and the border content is scaled by 0.8. Both factors at 1.0 return without change.
        /// </summary>
        protected void ScaleWindow()
        {
            if (!CanScale)
                return;

            if (EstroApplication.Current.ScaleWidth == 1.0 && EstroApplication.Current.ScaleHeight == 1.0)
                return;

            double scale = Math.Min(EstroApplication.Current.ScaleWidth, EstroApplication.Current.ScaleHeight);

            double w = ActualWidth * scale;
            double h = ActualHeight * scale;
            SizeToContent = SizeToContent.Manual;

            // Minimums above the scaled size would stop Width and Height from shrinking, so they
            // are lowered first.
            if (MinWidth > w)
                MinWidth = w;

            if (MinHeight > h)
                MinHeight = h;

            // Shifting by half the lost size keeps the window centred where it was.
            if (h > 0)
                Top = Top + ((ActualHeight - h)/2);

            if (w > 0)
                Left = Left + ((ActualWidth - w)/2);

            var scaleTransform = new ScaleTransform(scale, scale)
            {
                CenterX = 0.5,
                CenterY = 0.5
            };

            // The scale is set as a LayoutTransform, so the border's content is measured at the
            // reduced size rather than just drawn smaller.
            mPartWindowBorder.LayoutTransform = scaleTransform;

            Width = w;
            Height = h;
        }

        /// <summary>
        /// The order matters. Settings are saved while mSettings and mMainRibbon still exist,
        /// CompleteClose runs next, and Dispose clears everything last.
        /// </summary>
        private void WindowBase_Closed(object sender, EventArgs e)
        {
            this.Closed -= WindowBase_Closed;
            // salvataggio delle impostazioni per lo storico
            if (mSettings != null)
                OnSettingsSave();

            if (CompleteClose != null)
                CompleteClose();

            Dispose();
        }

        /// <summary>
        /// Hook for subclasses to fill mSettings. OnApplyTemplate calls it only when user settings
        /// are enabled.
        /// </summary>
        protected virtual void OnSettingsLoad()
        {
        }

        /// <summary>
        /// Stores the current Width, Height and state, plus the ribbon's minimized flag when there
        /// is a ribbon. Minimized is stored as Normal so the window never reopens minimized.
        /// Nothing is saved when settings are disabled or mSettings is null, for example after a
        /// Ctrl+F4 reset.
        /// </summary>
        protected virtual void OnSettingsSave()
        {
            if (!IsUserSettingsEnabled)
                return;

            if (mSettings == null)
                return;

            int windowState = Convert.ToInt32(WindowState);
            if (windowState == (int)WindowState.Minimized)
                windowState = (int)WindowState.Normal;
            mSettings.Height = Height;
            mSettings.Width = Width;
            mSettings.WindowState = windowState;

            if (mMainRibbon != null)
            {
                mSettings.RibbonMinimized = mMainRibbon.IsMinimized;
            }

            UserSettings.Current.Save(mSettings);
        }
        
        /// <summary>
        /// The brushes are read before base.OnInitialized, so they reflect the XAML values set on
        /// top of the constructor's nulls.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            // salvo i brush iniziali
            mXamlBackground = Background;
            mXamlForeground = Foreground;
            mXamlBorderBrush = BorderBrush;
            base.OnInitialized(e);

            // Resources are looked up only after initialization, when the window can resolve keys
            // through its resource chain.
            InitResources();
        }

        /// <summary>
        /// Assigns the WindowBase style only when no explicit or non-default style is set, then
        /// loads the ribbon state brushes with fixed opacities: alternative panel 0.6, hover 0.7,
        /// pressed 0.8, checked 0.4.
        /// </summary>
        private void InitResources()
        {
            if (WpfUtility.IsSystemDefaultOrNull(this, StyleProperty))
                Style = WpfUtility.SafeFindResource<Style>(this, DefaultStyleKey);

            mPanelBackgroundAlternative = WpfUtility.SafeFindResource<Brush>(this, "Panel.Background.Alternative");
            mPanelBackgroundAlternative.Opacity = 0.6;
            mOverRibbonButtonBackground = WpfUtility.SafeFindResource<Brush>(this, "Control.Background.Focused");
            mOverRibbonButtonBackground.Opacity = 0.7;
            mPressedRibbonButtonBackground = WpfUtility.SafeFindResource<Brush>(this, "Control.Background.Alternative");
            mPressedRibbonButtonBackground.Opacity = 0.8;
            mCheckedRibbonButtonBackground = WpfUtility.SafeFindResource<Brush>(this, "Control.Background.Focused");
            mCheckedRibbonButtonBackground.Opacity = 0.4;

            // Fonts are set before OnInitResources, so overrides already see the final font
            // properties.
            WpfUtility.InitFontProperties(this);
            OnInitResources();
        }

        /// <summary>
        /// Fills PART_Icon from Window.Icon. A decoder frame of exactly 16x16, such as one size in
        /// a multi-size icon, is shown at its own pixel size. Otherwise the icon is shown as is; a
        /// bitmap wider or taller than 16 pixels gets a LayoutTransform that scales each axis on
        /// its own. Example: a 32x48 bitmap gets ScaleX 0.5 and ScaleY 1/3, ending at 16x16.
        /// </summary>
        void EnsureIcon()
        {
            if (mPartIcon != null && Icon != null)
            {
                BitmapFrame originalFrame = Icon as BitmapFrame;
                BitmapFrame otherFrame = originalFrame == null || originalFrame.Decoder == null
                    ? null
                    : originalFrame.Decoder.Frames.FirstOrDefault(
                          a => a.PixelWidth == 16 && a.PixelHeight == 16);

                if (otherFrame != null)
                {
                    mPartIcon.Source = otherFrame;
                    mPartIcon.Width = otherFrame.PixelWidth;
                    mPartIcon.Height = otherFrame.PixelHeight;
                }
                else
                {
                    BitmapSource bs = Icon as BitmapSource;
                    mPartIcon.Source = Icon;
                    if (bs != null)
                    {
                        double width = bs.PixelWidth;
                        double height = bs.PixelHeight;
                        mPartIcon.Width = width;
                        mPartIcon.Height = height;

                        if (bs.PixelWidth > 16 || bs.PixelHeight > 16)
                        {
                            var scaleTransform = new ScaleTransform
                            {
                                ScaleX = 16/width,
                                ScaleY = 16/height,
                            };

                            mPartIcon.LayoutTransform = scaleTransform;
                        }
                    }
                }

                // The subclass hook runs only when both the part and an icon exist.
                OnEnsureIcon();
            }
        }

        protected virtual void OnEnsureIcon()
        {
        }

        /// <summary>
        /// Applies theme colours. It does nothing before initialization. Null XAML brushes fall
        /// back to ControlTheme resources. The ribbon always takes theme background and border
        /// colours plus the InitResources brushes for hover, pressed, checked and focused. The
        /// subclass hook runs before EnsureForeground, so the foreground pass comes last.
        /// </summary>
        private void EnsureVisualState()
        {
            if (!IsInitialized)
                return;

            var container = GetWindowMainGrid();
            if (container != null)
            {
                container.Background = mXamlBackground ?? ControlTheme.ThemedResources.ApplicationBackground;
            }

            if (mPartWindowBorder != null) mPartWindowBorder.BorderBrush = mXamlBorderBrush ?? ControlTheme.ThemedResources.ApplicationBorder;
            if (mMainRibbon != null)
            {
                mMainRibbon.Background = ControlTheme.ThemedResources.RibbonBackground;
                mMainRibbon.BorderBrush = ControlTheme.ThemedResources.ControlBorder;
                mMainRibbon.MouseOverBackground = mOverRibbonButtonBackground;
                mMainRibbon.MouseOverBorderBrush = mOverRibbonButtonBackground;
                mMainRibbon.PressedBackground = mPressedRibbonButtonBackground;
                mMainRibbon.PressedBorderBrush = mPressedRibbonButtonBackground;
                mMainRibbon.CheckedBackground = mCheckedRibbonButtonBackground;
                mMainRibbon.CheckedBorderBrush = mCheckedRibbonButtonBackground;
                mMainRibbon.FocusedBackground = mOverRibbonButtonBackground;
                mMainRibbon.FocusedBorderBrush = mOverRibbonButtonBackground;
            }

            if (mOverlayArea != null) mOverlayArea.Fill = ControlTheme.ThemedResources.OverlayBackground;
            if (mPartDocumentNavigationPanel != null) mPartDocumentNavigationPanel.Background = mXamlBackground ?? ControlTheme.ThemedResources.ApplicationBackground;

            OnEnsureVisualState();
            EnsureForeground();
        }

        /// <summary>
        /// The foreground is set as the inherited TextElement.Foreground on the user content, so
        /// text in descendants picks it up unless they set their own. Resize-grip shapes are
        /// stroked with the control border colour.
        /// </summary>
        private void EnsureForeground()
        {
            if (mMainContainer != null) TextElement.SetForeground(mMainContainer, mXamlForeground ?? ControlTheme.ThemedResources.FontColor);

            if (mPartResizeGrip != null)
            {
                foreach (object item in mPartResizeGrip.Children)
                {
                    if (item is Shape)
                        ((Shape)item).Stroke = ControlTheme.ThemedResources.ControlBorder;
                }
            }

            if (mMainRibbon != null) mMainRibbon.Foreground = mXamlForeground ?? ControlTheme.ThemedResources.RibbonForeground;
            OnEnsureForeground();
        }

        /// <summary>
        /// Shows the grip for resizable windows in Normal state and hides it for NoResize. A
        /// maximized resizable window, or CanMinimize, leaves the grip's visibility as it was.
        /// Called from OnApplyTemplate and from every state change.
        /// </summary>
        void EnsureWindowState()
        {
			switch (ResizeMode)
            {
                case ResizeMode.CanResize:
                case ResizeMode.CanResizeWithGrip:
                    //** La dimensione della finestra determina il comportamento di mPartResizeGrip
                    if ((mPartResizeGrip != null) && (WindowState == WindowState.Normal))
                        mPartResizeGrip.Visibility = Visibility.Visible;
                    break;

                case ResizeMode.NoResize:
                    if (mPartResizeGrip != null)
                        mPartResizeGrip.Visibility = Visibility.Collapsed;

                    break;

                case ResizeMode.CanMinimize:
                    break;
            }
        }

        #region Virtual methods

        protected virtual void OnInitResources()
        {
        }

        protected virtual void OnEnsureVisualState()
        {
        }

        protected virtual void OnEnsureForeground() {
        }

        protected virtual void OnThemeChanged()
        {
        }

        #endregion

        /// <summary>
        /// Caches each named part. The "as" casts give null for a part that is missing or of
        /// another type. PART_UserDefinedContent uses a direct cast, and its Content, the window's
        /// own XAML content, becomes mMainContainer. In the designer only the icon, grip and
        /// title-bar margin are set up.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            mPartIcon = Template.FindName("PART_Icon", this) as Image;
            mPartWindowBorder = Template.FindName("PART_WindowBorder", this) as Border;
            mWindowGrid = Template.FindName("PART_WindowGrid", this) as Grid;
            mContentGrid = Template.FindName("PART_ContentGrid", this) as Grid;
            mUserDefinedContent = (ContentPresenter)Template.FindName("PART_UserDefinedContent", this);
            if (mUserDefinedContent != null)
                mMainContainer = (FrameworkElement)mUserDefinedContent.Content;
            mBusyIndicator = Template.FindName("BusyIndicator", this) as BusyIndicator;
            mPartResizeGrip = Template.FindName("PART_ResizeGrip", this) as Panel;
            mMainRibbon = Template.FindName("PART_MainRibbon", this) as System.Windows.Controls.Ribbon.Ribbon;
            mMessageBadge = Template.FindName("MessageBadge", this) as WindowMessageBadge;
            mOverlayArea = Template.FindName("OverlayArea", this) as Rectangle;
            mChildWindowContainerPanelElement = Template.FindName("ChildWindowPanelElement", this) as Panel;
            mPartDocumentNavigationPanel = Template.FindName("PART_DocumentNavigationPanel", this) as Grid;
            mTitleBar = Template.FindName("PART_TitleBar", this) as WindowTitleBar;

            if (!WpfUtility.IsDesignMode(this))
            {
                if (mBusyIndicator != null)
                {
                    // The indicator shares the window token current at template time.
                    mBusyIndicator.SetCancellationToken(CancellationToken);
                }

                // The preview handlers mark every mouse press and release handled, so nothing
                // beneath the overlay reacts while a dialog is open.
                if (mOverlayArea != null)
                {
                    mOverlayArea.PreviewMouseDown += new MouseButtonEventHandler(MOverlayArea_PreviewMouseDown);
                    mOverlayArea.PreviewMouseUp += new MouseButtonEventHandler(MOverlayArea_PreviewMouseUp);
                }

                // Settings are loaded here, before the ribbon reads RibbonMinimized below, so a
                // loaded value takes effect.
                if (IsUserSettingsEnabled)
                    OnSettingsLoad();

                // The overlay starts hidden; ShowModalOverlayArea reveals it.
                if (mOverlayArea != null)
                    mOverlayArea.Visibility = Visibility.Collapsed;

                if (mMessageBadge != null)
                {
                    mMessageBadge.CancellationToken = CancellationToken;
                    mMessageBadge.OnShowMessages += MessageBadge_OnShowMessages;
                }

                if (mMainRibbon != null)
                {
                    mMainRibbon.SelectionChanged += new SelectionChangedEventHandler(MainRibbon_SelectionChanged);
                    // False when no settings were loaded.
                    mMainRibbon.IsMinimized = mSettings != null && mSettings.RibbonMinimized;  
                    // The extra visibility handling and token apply only to the application's own
                    // Ribbon type; a plain WPF ribbon gets only the selection handler.
                    var estroRibbon = mMainRibbon as Core.Ribbon;
                    if (estroRibbon != null)
                    {
                        estroRibbon.IsVisibleChanged += new DependencyPropertyChangedEventHandler(estroRibbon_IsVisibleChanged);
                        estroRibbon.CancellationToken = CancellationToken;
                    }
                }

                if (mTitleBar != null)
                {
                    // The title bar gets the window as owner and routes its menu clicks to
                    // TitleBar_MenuItemClicked.
                    mTitleBar.SetOwner(this);
                    mTitleBar.CancellationToken = CancellationToken;
                    mTitleBar.MenuItemClicked = TitleBar_MenuItemClicked;
                }
            }

            EnsureIcon();
            EnsureWindowState();
            EnsureCollapseTitleBar();
        }

        /// <summary>
        /// Opens a menu item picked from the title bar. The menu service is asked whether the item
        /// can be created, with the busy indicator on until it answers. On success the item is
        /// created by its configured type and shown, and creation failures go to
        /// ServiceExceptionHandler. An unlisted type throws NotSupportedException inside the
        /// callback. A refusal names the item's description, or the item name when no config came
        /// back.
        /// </summary>
        void TitleBar_MenuItemClicked(string itemName)
        {
            MenuServiceClient serviceCln = new MenuServiceClient(CancellationToken);
            // Paired with the UnsetBusyIndicator at the start of the callback; both the success
            // and the refusal path pass through it.
            SetBusyIndicator();
			
            serviceCln.CanCreateAsync(itemName, (ok, config) =>
            {
                UnsetBusyIndicator();
                if (ok)
                {
                    switch (config.Type)
                    {
                        // Card and ModalCard are opened through CreateDataListAsync, the same as
                        // DataList below.
                        case ItemType.Card:
                        case ItemType.ModalCard:
                            EstroApplication.Current.CreateDataListAsync(itemName, (r) =>
                            {
                                r.Show();
                            }, ServiceExceptionHandler);
                            break;
                        case ItemType.ActiveCard:
                            EstroApplication.Current.CreateCardAsync(itemName, (r) =>
                            {
                                r.Show();
                            }, ServiceExceptionHandler);
                            break;
                        case ItemType.ActionView:
                            EstroApplication.Current.CreateActionViewAsync(itemName, (r) =>
                            {
                                r.Show(null, null, null);
                            }, ServiceExceptionHandler);
                            break;
                        case ItemType.DataView:
                            EstroApplication.Current.CreateDataViewAsync(itemName, (r) =>
                            {
                                r.Show(null, null, null);
                            }, ServiceExceptionHandler);
                            break;
                        case ItemType.Report:
                        case ItemType.ExcelService:
                            EstroApplication.Current.CreateReportAsync(itemName, (r) =>
                            {
                                r.Show(null, null, null, PrintAction.None);
                            }, ServiceExceptionHandler);
                            break;
                        case ItemType.DataList:
                            EstroApplication.Current.CreateDataListAsync(itemName, (r) =>
                            {
                                r.Show();
                            }, ServiceExceptionHandler);
                            break;
                        case ItemType.DataQuery:
                            EstroApplication.Current.CreateDataQueryAsync(itemName, (r) =>
                            {
                                r.Show();
                            }, ServiceExceptionHandler);
                            break;
                        case ItemType.Exe:
                            {
                                try
                                {
                                    // Runs synchronously, so it is wrapped to send failures to the
                                    // same handler the asynchronous creators use.
                                    ProcessStartHelper.RunExe(config);
                                }
                                catch (Exception ex)
                                {
                                    ServiceExceptionHandler(ex);
                                }
                            }
                            break;
                        case ItemType.Wizard:
                            EstroApplication.Current.CreateWizardAsync(itemName, (r) =>
                            {
                                r.Show(null, null, null);
                            }, ServiceExceptionHandler);
                            break;
                        case ItemType.CodeWindow:
                            EstroApplication.Current.CreateCodeWindowAsync(itemName, (r) =>
                            {
                                r.Show();
                            }, ServiceExceptionHandler);
                            break;
                        case ItemType.PivotDataquery:
                            EstroApplication.Current.CreatePivotDataQueryAsync(itemName, (r) =>
                            {
                                r.Show();
                            }, ServiceExceptionHandler);
                            break;
                        case ItemType.ExcelDataQuery:
                            EstroApplication.Current.CreateExcelDataQueryAsync(itemName, (r) =>
                            {
                                r.Show();
                            }, ServiceExceptionHandler);
                            break;
                        default:
                            throw new NotSupportedException(string.Format("{0}", config.Type));
                    }
                }
                else
                {
                    ShowUserMessage(
                       new TextItem(
                           "{0} non può essere creato.\nControllare la licenza oppure i permessi utente.",
                           -1,
                           config?.Description ?? itemName),
                       () => { });
                }

            }, null);
        }

        /// <summary>
        /// Opens the badge's messages in a list dialog, always as an external window. The Clear
        /// subscription is removed when the dialog closes, so the closed control keeps no link back
        /// to this window.
        /// </summary>
        void MessageBadge_OnShowMessages(object sender, ShowMessagesRoutedEventArgs e)
        {
            WindowMessageListUC uc = new WindowMessageListUC();
            uc.Init(e.Messages);
            uc.Clear += WindowMessageListUC_Clear;
            ShowDialogControlAsync(
                uc, 
                () => {
                    uc.Clear -= WindowMessageListUC_Clear;
                }, null, DialogWindowMode.OnlyExternal);
        }

        /// <summary>
        /// The Clear button in the message list empties the badge as well.
        /// </summary>
        void WindowMessageListUC_Clear(object sender, EventArgs e)
        {
            ClearUserMessages();
        }

        /// <summary>
        /// Together with the PreviewMouseDown handler, this swallows every click that reaches the
        /// overlay while it is visible.
        /// </summary>
        void MOverlayArea_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        void MOverlayArea_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Tracks the first newly selected item when it is a RibbonTab; otherwise the field becomes
        /// null.
        /// </summary>
        void MainRibbon_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            mSelectedRibbonTab = null;
            if (e.AddedItems.Count > 0)
            {
                mSelectedRibbonTab = e.AddedItems[0] as RibbonTab;
            }
        }

        /// <summary>
        /// With the title bar collapsed, the user content is pulled up over the caption area.
        /// Example: CaptionHeight 23 gives a top margin of -25. Does nothing until the template
        /// part exists.
        /// </summary>
        void EnsureCollapseTitleBar()
        {
            if (mUserDefinedContent != null)
            {
                if (CollapseTitleBar)
                    mUserDefinedContent.Margin = new Thickness(0, ((2 + SystemParameters.CaptionHeight) * -1), 0, 0);
                else
                    mUserDefinedContent.Margin = new Thickness(0);
            }
        }

        /// <summary>
        /// When the application ribbon becomes hidden, the notification badge is hidden with it.
        /// </summary>
        void estroRibbon_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var estroRibbon = mMainRibbon as Core.Ribbon;
            if (estroRibbon != null)
            {
                if (!estroRibbon.IsVisible)
                {
                    HideNotificationMessages();
                }
            }
        }

        /// <summary>
        /// Shared path for every dialog. A minimized window is restored, one busy level is
        /// released, and the focused control is remembered. NestedOrExternal nests the dialog only
        /// when CheckChildWindowSize says it fits, OnlyNested always nests, and any other mode
        /// opens a separate window. Either way the close wrapper runs the caller's callback,
        /// restores focus and disposes the control.
        /// </summary>
        void CoreShowChildWindowAsync(IDialogControl control, string title, bool closeButtonVisibile, bool toolbarVisible, Action callback, Action<Exception> exceptionCallback, DialogWindowMode renderMode)
        {
            try
            {
                if (WindowState == WindowState.Minimized)
                    WindowState = WindowState.Normal;

                // The busy counter drops by one, clamped at zero, so a dialog opened during a busy
                // operation is not hidden behind the indicator.
                UnsetBusyIndicator();

                ContentControl userControl = control as ContentControl;
                // Captured before the dialog takes focus, so RestoreFocusOnControl can return to
                // it on close.
                Control lastFocusedControl = Keyboard.FocusedElement as Control;

                // A failure while showing also disposes the control, so the control is released on
                // both the close path and the error path.
                Action<Exception> exceptionHandler = new Action<Exception>((ex) =>
                {
                    exceptionCallback(ex);
                    DisposeDialogControl(control);
                });

                if ((renderMode == DialogWindowMode.NestedOrExternal && CheckChildWindowSize(userControl)) || renderMode == DialogWindowMode.OnlyNested)
                {
                    CoreShowNestedChildWindow(control, title, closeButtonVisibile, toolbarVisible, () =>
                    {
                        try
                        {
                            if (callback != null) callback();
                            RestoreFocusOnControl(lastFocusedControl);
                        }
                        catch (Exception ex)
                        {
                            exceptionCallback(ex);
                        }
                        finally
                        {
                            // The finally block disposes the control even when the caller's
                            // callback throws.
                            DisposeDialogControl(control);
                        }
                    }, exceptionHandler, userControl);
                }
                else
                {
                    CoreShowOtherWindow(control, title, () =>
                    {
                        try
                        {
                            if (callback != null) callback();
                            RestoreFocusOnControl(lastFocusedControl);
                        }
                        catch (Exception ex)
                        {
                            exceptionCallback(ex);
                        }
                        finally
                        {
                            DisposeDialogControl(control);
                        }
                    }, exceptionHandler, userControl);
                }
            }
            catch (Exception ex)
            {
                if (exceptionCallback != null)
                    exceptionCallback(ex);

                if (control != null)
                    DisposeDialogControl(control);
            }
        }

        /// <summary>
        /// Defers Dispose at Background priority, so the close handlers that are still running
        /// finish with the control intact. Exceptions from Dispose are discarded. The window token
        /// goes along with the queued work.
        /// </summary>
        private void DisposeDialogControl(IDialogControl uc)
        {
            DispatcherExt.SafeBeginInvoke(Dispatcher, () =>
            {
                try
                {
                    uc?.Dispose();
                    uc = null;
                }
                catch (Exception){}
            }, DispatcherPriority.Background, CancellationToken);
        }

        /// <summary>
        /// Closes the drop-down of the application menu; only the application's own Ribbon and
        /// RibbonApplicationMenu types are handled.
        /// </summary>
        protected void CloseApplicationMenu()
        {
            var estroRibbon = mMainRibbon as Core.Ribbon;
            if (estroRibbon != null)
            {
                Core.RibbonApplicationMenu applicationMenu = estroRibbon.ApplicationMenu as Core.RibbonApplicationMenu;
                if (applicationMenu != null)
                {
                    applicationMenu.IsDropDownOpen = false;
                }
            }
        }
        /// <summary>
        /// Hosts the dialog in a ChildWindowHost owned by this window and centred on it. It is
        /// opened with Show, not ShowDialog, so modality comes from the overlay, the suspended busy
        /// indicator and the key block on this window. The host's Closed handler undoes all three,
        /// disposes the host and then calls back.
        /// </summary>
        void CoreShowOtherWindow(IDialogControl control, string title, Action callback, Action<Exception> exceptionCallback, ContentControl userControl)
        {
            ChildWindowHost windowHost = new ChildWindowHost();
            windowHost.Owner = this;
            windowHost.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            windowHost.SizeToContent = SizeToContent.Manual;
            windowHost.ResizeMode = ResizeMode.NoResize;
            windowHost.Title = title;

            // Message boxes are sized from the owner. Example: owner 1000 wide and message control
            // 400 wide gives text width 700 and a host between 400 and 750 wide. The height is the
            // message height plus the toolbar height minus 4. The control's Width is then set to
            // NaN so it fills the host.
            if (typeof(UserMessageUC).IsAssignableFrom(userControl.GetType()))
            {
                UserMessageUC uc = (UserMessageUC)(object)userControl;
                uc.MessageWidth = Math.Max(ActualWidth * 0.7, userControl.Width);
                windowHost.MinWidth = userControl.Width;
                windowHost.MaxWidth = Math.Max(ActualWidth * 0.75, userControl.Width);
                userControl.Width = Double.NaN;
                windowHost.Height = uc.Height + ModalToolbar.DEFAULT_TOOLBAR_HEIGHT - 4; 
            }
            else
            {
                // The code browser is sized by its own PredictSize. Other controls copy the larger
                // of Width and MinWidth, and of Height and MinHeight, with NaN read as 0, into the
                // host as both size and minimum, and the host then grows to its content.
                if (control.GetType() != typeof(CodeViewList))
                {
                    windowHost.Width = Math.Max(Double.IsNaN(userControl.Width) ? 0.0 : userControl.Width, Double.IsNaN(userControl.MinWidth) ? 0.0 : userControl.MinWidth);
                    windowHost.Height = Math.Max(Double.IsNaN(userControl.Height) ? 0.0 : userControl.Height, Double.IsNaN(userControl.MinHeight) ? 0.0 : userControl.MinHeight);

                    windowHost.MinWidth = Double.IsNaN(windowHost.Width) ? 0.0 : windowHost.Width;
                    windowHost.MinHeight = Double.IsNaN(windowHost.Height) ? 0.0 : windowHost.Height;
                    windowHost.SizeToContent = SizeToContent.WidthAndHeight;
                }

                userControl.Width = Double.NaN;
                userControl.Height = Double.NaN;

                // A host with no maximum is capped at the primary screen size minus 80 in height
                // and 40 in width. Example: a 1920x1080 screen allows 1880x1000.
                if (Double.IsPositiveInfinity(windowHost.MaxHeight))
                    windowHost.MaxHeight = SystemParameters.PrimaryScreenHeight - 80;

                if (Double.IsPositiveInfinity(windowHost.MaxWidth))
                    windowHost.MaxWidth = SystemParameters.PrimaryScreenWidth - 40;

                userControl.VerticalAlignment = VerticalAlignment.Stretch;
                userControl.HorizontalAlignment = HorizontalAlignment.Stretch;
            }

            windowHost.Content = userControl;
            control.ParentContainer = windowHost;

            // Set before the overlay shows, so code run during show already sees a dialog as open.
            IsChildWindowVisible = true;
            ShowModalOverlayArea();

            // Keys are blocked on this window while the external dialog is open; DisableInput
            // still lets the grid designer's header box through.
            Keyboard.AddPreviewKeyDownHandler(this, DisableInput);

            // Declared before it is assigned, so the lambda can unsubscribe itself from Closed.
            EventHandler windowHostClosed = null;
            windowHostClosed = (o, e) =>
            {
                try
                {
                    // Recomputed from the nested containers still in the main grid, because the
                    // external host is a separate window and is not in that tree.
                    IsChildWindowVisible = AreOtherChildWindowVisibile();
                    Keyboard.RemovePreviewKeyDownHandler(this, DisableInput);
                    HideModalOverlayArea();
                    windowHost.Closed -= windowHostClosed;
                    windowHost.Dispose();
                    if (callback != null) callback();
                }
                catch (Exception ex)
                {
                    if (exceptionCallback != null)
                        exceptionCallback(ex);
                }
            };
            windowHost.Closed += windowHostClosed;
            windowHost.Show();
        }

        /// <summary>
        /// Shows the dialog inside a ChildWindowContainer added to the template's child-window
        /// panel, with the given title, close button and toolbar visibility. On close the container
        /// is removed and disposed, the focus trap is removed, and the callback runs. The finally
        /// block keeps the panel visible only while another non-static container remains.
        /// </summary>
        void CoreShowNestedChildWindow(IDialogControl control, string title, bool closeButtonVisibile, bool toolbarVisible, Action callback, Action<Exception> exceptionCallback, ContentControl userControl)
        {
            // Prima di aprire la finestra nested per problemi grafici swappo tutti i webbrowser con delle immagini ferme
            SwapWebBrowsersToScreenshots();

            // Set before the container is added, so a nested dialog opened from inside this one
            // sees a dialog as open.
            IsChildWindowVisible = true;
            ChildWindowContainer container = new ChildWindowContainer();
            container.VerticalAlignment = VerticalAlignment.Stretch;
            container.HorizontalAlignment = HorizontalAlignment.Stretch;

            if (mChildWindowContainerPanelElement != null)
            {
                mChildWindowContainerPanelElement.Visibility = Visibility.Visible;
                mChildWindowContainerPanelElement.Children.Add(container);
            }

            if (typeof(UserMessageUC).IsAssignableFrom(userControl.GetType()))
            {
                UserMessageUC uc = (UserMessageUC)(object)userControl;
                // A nested message wraps at 80% of the control's width. Example: 500 wide gives
                // 400.
                uc.MessageWidth = userControl.Width * 0.8;
            }

            container.Title = title;
            container.IsCloseButtonVisible = closeButtonVisibile;
            container.IsTitleVisible = toolbarVisible;

            control.ParentContainer = container;
            EventHandler closed = null;
            closed = (o, e) =>
            {
                try
                {
                    if (mChildWindowContainerPanelElement != null)
                    {
                        mChildWindowContainerPanelElement.Children.Remove(container);
                        container.Dispose();
                    }

                    Keyboard.RemovePreviewLostKeyboardFocusHandler(control as Control, Modal_KeyboardFocusChangedHandler);

                    if (callback != null) callback();
                }
                catch (Exception ex)
                {
                    if (exceptionCallback != null)
                        exceptionCallback(ex);
                }
                finally
                {
                    // By now the container has been removed from the panel, so only other open
                    // containers keep IsChildWindowVisible true.
                    IsChildWindowVisible = AreOtherChildWindowVisibile();
                    mChildWindowContainerPanelElement.Visibility = IsChildWindowVisible ? Visibility.Visible : Visibility.Collapsed;
                }
            };
            container.Close += closed;
            container.Content = userControl;

            // The badge would otherwise show above the nested dialog, so it is hidden first.
            HideNotificationMessages();
            // Installs the focus trap on the dialog control; see
            // Modal_KeyboardFocusChangedHandler.
            Keyboard.AddPreviewLostKeyboardFocusHandler(control as Control, Modal_KeyboardFocusChangedHandler);
        }

        /// <summary>
        /// Searches the main grid's visual tree for any ChildWindowContainer not marked static.
        /// Used after each close to decide whether a dialog is still open.
        /// </summary>
        bool AreOtherChildWindowVisibile()
        {
            return WpfUtility.FindVisualChild<ChildWindowContainer>(GetWindowMainGrid(), a => !a.IsStaticChildWindow) != null;
        }

        /// <summary>
        /// Returns focus to the control that had it before the dialog, or to the window when none
        /// did. Command CanExecute is then re-queried, so ribbon buttons refresh their enabled
        /// state.
        /// </summary>
        protected virtual void RestoreFocusOnControl(Control lastFocusedControl)
        {
            if (lastFocusedControl != null)
                lastFocusedControl.Focus();
            else
            {
                this.Focus();
            }

            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// A dialog nests only when the window is strictly larger than the control's effective size
        /// and at least 750x500. The effective size is the larger of Width and MinWidth, and of
        /// Height and MinHeight. Example: a 600x400 control fits a 1000x700 window, but a 700x700
        /// window sends it outside because 700 is below 750.
        /// </summary>
        bool CheckChildWindowSize(FrameworkElement userControl)
        {
            double userControlMinHeight = userControl.MinHeight;
            double userControlMinWidth = userControl.MinWidth;

            if (!Double.IsNaN(userControl.Width))
                userControlMinWidth = Math.Max(userControl.Width, userControl.MinWidth);

            if (!Double.IsNaN(userControl.Height))
                userControlMinHeight = Math.Max(userControl.Height, userControl.MinHeight);

            if (ActualWidth <= userControlMinWidth || ActualHeight <= userControlMinHeight || ActualWidth < 750 || ActualHeight < 500)
                return false;

            return true;
        }

        /// <summary>
        /// True when the animation's target property path has exactly one parameter and that
        /// parameter is the given dependency property.
        /// </summary>
        bool FindDependencyProperty(DoubleAnimation a, DependencyProperty dimension)
        {
            PropertyPath pp = Storyboard.GetTargetProperty(a);
            return (pp.PathParameters.Count == 1 && pp.PathParameters[0] as DependencyProperty == dimension);
        }

        /// <summary>
        /// Restituisce True se la finestra sta visualizzando una finestra Dialog
        /// </summary>
        /// <returns></returns>
        protected bool IsDialog()
        {
            // Non mi piace mi ci vorrebbero mille righe di codice per farlo in un altro modo.
            return
                (typeof(WindowModalBase).IsAssignableFrom(GetType())) ||
                (bool)typeof(Window).GetField("_showingAsDialog", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
        }

        /// <summary>
        /// Restituisce se la finestra sta attualmente visualizzando una finestra child (ChildWindow)
        /// </summary>
        public bool IsChildWindowVisible { get; internal set; }

        /// <summary>
        /// Restituisce se la finestra sta attualmente visualizzando una anteprima di un allegato
        /// </summary>
        public bool IsAttachmentPreviewVisible { get; internal set; }

        /// <summary>
        /// Restituisce se la figlia Allegati della RibbonApplicationMenu è visibile
        /// </summary>
        public bool IsAttachmentTabVisible
        {
            // Needs at least two ribbon items. It then compares the selected tab's header,
            // lower-cased, with "allegati".
            get
            {
                if (mMainRibbon != null && mMainRibbon.Items.Count > 1)
                {
                    RibbonTab tabSelected = mMainRibbon.Items.OfType<RibbonTab>().FirstOrDefault(a => a.IsSelected);

                    if (tabSelected != null && Convert.ToString(tabSelected.Header).ToLower() == "allegati")
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Restituisce se la main ribbon della finestra è visibile
        /// </summary>
        public bool IsApplicationMenuVisible
        {
            // Reports whether the application menu is currently open; false when the ribbon or its
            // menu is not the application's own type.
            get
            {
                if (mMainRibbon != null)
                {
                    Core.RibbonApplicationMenu applicationMenu = mMainRibbon.ApplicationMenu as Core.RibbonApplicationMenu;
                    if (applicationMenu != null)
                    {
                        return applicationMenu.IsMenuOpen;
                    }
                }

                return false;
            }
        }


        /// <summary>
        /// Overload without a title; the control's Caption supplies it.
        /// </summary>
        protected void ShowChildWindowAsync(IDialogControl control, Action closeAction, Action<Exception> exceptionCallback, DialogWindowMode renderMode = DialogWindowMode.NestedOrExternal)
        {
            ShowChildWindowAsync(control, null, closeAction, exceptionCallback, renderMode);
        }

        /// <summary>
        /// Internal entry with the same behaviour, for other types in this assembly.
        /// </summary>
        internal void ShowDialogControlAsync(IDialogControl control, Action closeAction, Action<Exception> exceptionCallback, DialogWindowMode renderMode = DialogWindowMode.NestedOrExternal)
        {
            ShowChildWindowAsync(control, closeAction, exceptionCallback, renderMode);
        }

        /// <summary>
        /// Mostra la finestra child in modo asincrono
        /// </summary>
        /// <param name="control"></param>
        /// <param name="closeAction"></param>
        /// <param name="exceptionCallback"></param>
        /// <param name="renderMode"></param>
        internal void ShowChildWindowAsync(IDialogControl control, TextItem title, Action closeAction, Action<Exception> exceptionCallback, DialogWindowMode renderMode = DialogWindowMode.NestedOrExternal)
        {
           
            // Title precedence: the explicit TextItem, then the control's Caption, else an empty
            // string. Dialogs opened through here always show the close button and the toolbar.
            string windowTitle = string.Empty;
            if (title != null)
            {
                windowTitle = title.Text;
            }
            else
            {
                windowTitle = control.Caption == null ? string.Empty : control.Caption.Text;
            }

            CoreShowChildWindowAsync(control, windowTitle, true, true, closeAction, exceptionCallback, renderMode);
        }

        /// <summary>
        /// Does not open a dialog. The message list is stored in the badge, which the user opens
        /// later; the headline TextItem is not passed on. Subclasses may override it and call
        /// ShowUserMessageCore.
        /// </summary>
        internal virtual void ShowUserMessage(TextItem message, IEnumerable<MessageItem> messageList)
        {
            ShowUserMessageCore(message, messageList);
        }

        /// <summary>
        /// *** Puo essere utilizzato solo dagli overload virtual della ShowUserMessage. Nelle sottoclassi chiamare ShowUserMessage ***
        /// Mostra a notifica un messaggio per l'utente
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        protected void ShowUserMessageCore(TextItem message, IEnumerable<MessageItem> messageList)
        {
            // Marshalled to the UI thread with the window token, so worker threads can call it.
            DispatcherExt.SafeInvoke(
                Dispatcher,
                () =>
                {
                    if (mMessageBadge != null)
                        mMessageBadge.StoreMessage(messageList);
                }
              , mCTS.Token);
        }

        /// <summary>
        /// Not marshalled, unlike ShowUserMessageCore and ClearUserMessages, so it must be called
        /// on the UI thread.
        /// </summary>
        protected void HideNotificationMessages()
        {
            if (mMessageBadge != null)
            {
                mMessageBadge.Hide();
            }
        }

        /// <summary>
        /// Empties the badge through the dispatcher. Called when the user presses Clear in the
        /// message list.
        /// </summary>
        protected void ClearUserMessages()
        {
            DispatcherExt.SafeInvoke(Dispatcher, () =>
            {
                if (mMessageBadge != null)
                    mMessageBadge.Clear();
            },                mCTS.Token);
        }

        /// <summary>
        /// Predicate for RecursiveActionOnChildren; only WebBrowserBase elements get the swap
        /// action.
        /// </summary>
        bool FilterWebBrowsers(object c)
        {
            return c is WebBrowserBase;
        }

        /// <summary>
        /// Swaps every WebBrowserBase for a still image. It walks the main content and, while a
        /// nested dialog is open, only the topmost container (the panel's last child). Subclasses
        /// get the same walker through OnSwapWebBrowsersToOrFromScreenshots to cover trees of their
        /// own.
        /// </summary>
        internal void SwapWebBrowsersToScreenshots()
        {

            void swapWebBrowsersToScreenshotsAction(FrameworkElement p, FrameworkElement c, object a)
            {
                WebBrowserBase wb = c as WebBrowserBase;
                if (wb != null)
                    wb.SwapWebBrowserToScreenshot();
            }

            void recursiveSwapWebBrowsersToScreenshot(FrameworkElement p)
            {
                WindowUtility.RecursiveActionOnChildren(p, FilterWebBrowsers, swapWebBrowsersToScreenshotsAction, null);
            }

            recursiveSwapWebBrowsersToScreenshot(mMainContainer);
            if (mChildWindowContainerPanelElement != null && IsChildWindowVisible && mChildWindowContainerPanelElement.Children.Count > 0)
            {
                recursiveSwapWebBrowsersToScreenshot((FrameworkElement)mChildWindowContainerPanelElement.Children[mChildWindowContainerPanelElement.Children.Count - 1]);
            }
            OnSwapWebBrowsersToOrFromScreenshots(recursiveSwapWebBrowsersToScreenshot);
        }

        /// <summary>
        /// Inverse of SwapWebBrowsersToScreenshots, walking the same trees and putting the live
        /// browsers back.
        /// </summary>
        internal void SwapScreenshotsToWebBrowsers()
        {

            void swapScreenshotsToWebBrowsersAction(FrameworkElement p, FrameworkElement c, object a)
            {
                WebBrowserBase wb = c as WebBrowserBase;
                if (wb != null)
                    wb.SwapScreenshotToWebBrowser();
            }

            void recursiveSwapScreenshotsToWebBrowsers(FrameworkElement p)
            {
                WindowUtility.RecursiveActionOnChildren(p, FilterWebBrowsers, swapScreenshotsToWebBrowsersAction, null);
            }

            recursiveSwapScreenshotsToWebBrowsers(mMainContainer);
            if (mChildWindowContainerPanelElement != null && IsChildWindowVisible && mChildWindowContainerPanelElement.Children.Count > 0)
            {
                recursiveSwapScreenshotsToWebBrowsers((FrameworkElement)mChildWindowContainerPanelElement.Children[mChildWindowContainerPanelElement.Children.Count - 1]);
            }
            OnSwapWebBrowsersToOrFromScreenshots(recursiveSwapScreenshotsToWebBrowsers);
        }




        /// <summary>
        /// Receives the recursive swap action for the current direction, so a subclass can apply it
        /// to extra elements it owns.
        /// </summary>
        protected virtual void OnSwapWebBrowsersToOrFromScreenshots(Action<FrameworkElement> recursiveSwapAction)
        {
        }


        /// <summary>
        /// OK-only message whose result is ignored; failures while showing go to
        /// ServiceExceptionHandler.
        /// </summary>
        protected void ShowUserMessage(TextItem message, Action callback)
        {
            ShowUserMessage(message, UserMessageButton.OK, r => callback(), ServiceExceptionHandler, DialogWindowMode.NestedOrExternal);
        }

        /// <summary>
        /// Shows an exception, suppressing repeats. An exception whose message matches the last one
        /// shown within 1500 ms is dropped along with its callback. Example: identical errors at 0,
        /// 1000 and 2000 ms show at 0 and 2000; the one at 1000 is skipped because the timer resets
        /// only when something is shown. Item name, customization and script flags are attached to
        /// the exception for the report.
        /// </summary>
        public virtual void ShowUserMessage(Exception exception, Action callback = null, DialogWindowMode renderMode = DialogWindowMode.NestedOrExternal)
        {
            DateTime now = DateTime.Now;

            if (mLastExceptionDialogError == null)
                mLastExceptionDialogError = new ErrorMessageFilter() { Exception = null, DateTime = now };

            if (mLastExceptionDialogError.Message != exception.Message || ((now - mLastExceptionDialogError.DateTime).TotalMilliseconds > 1500))
            {
                mLastExceptionDialogError.Exception = exception;
                mLastExceptionDialogError.DateTime = now;
                if (MenuItemConfig != null)
                {
                    exception.AddInfo("ItemName", MenuItemConfig.Name);
                    exception.AddInfo("Personalizzato", MenuItemConfig.IsCustomized());
                    if (MenuItemConfig.IsCustomized()) exception.AddInfo("IsFromScript", MenuItemConfig.IsFromScript);
                }
                else
                {
                    exception.AddInfo("ItemName", "nd");
                    exception.AddInfo("Window", GetType().AssemblyQualifiedName);
                }
                // The in-window ExceptionDialog is used only when the window is visible,
                // initialized, loaded, not cancelled and allowed to use it. Otherwise the separate
                // WindowHostMessage window shows the error and the callback runs at once.
                DispatcherExt.SafeInvoke(Dispatcher, () =>
                {
                    if (IsVisible)
                    {
                        if (!mCTS.Token.IsCancellationRequested
                        && IsInitialized && IsLoaded && !DoNotUseExceptionWindow)
                        {
                            try
                            {
                                // The window is brought forward first, so the dialog is not opened
                                // behind other windows.
                                if (!IsActive) Activate();
                                // One busy level is released here and another in
                                // CoreShowChildWindowAsync, so the indicator does not cover the
                                // dialog.
                                if (IsBusy())
                                    UnsetBusyIndicator();
                                EstroApplication.Current.UnsetWaitCursor();
                                ExceptionDialog uc = new ExceptionDialog();
                                // Script errors get their own caption; other exceptions keep the
                                // dialog's default.
                                if (exception is VBScriptException) uc.Caption = new TextItem("Errore VBScript");
                                uc.Init(exception);
                                ShowChildWindowAsync(
                                   uc,
                                   () =>
                                   {
                                       // The callback runs only after the user closes the dialog,
                                       // not when it opens.
                                       if (callback != null)
                                           callback();
                                   },
                                   (ex) =>
                                   {
                                       // Se va in errore proviamo a riproporre a solo testo, se fallisce nella MessageBox
                                       MessageBox.Show(ExceptionHelper.ToString(exception), "ShowUserMessage");
                                   },
                                   renderMode);
                            }
                            catch
                            {
                                // If building or showing the dialog throws, a plain MessageBox
                                // with the exception text is the last resort.
                                MessageBox.Show(ExceptionHelper.ToString(exception), "ShowUserMessage");
                            }
                        }
                        else
                        {
                            ShowExceptionWindow(exception);
                            if (callback != null) callback();
                        }
                    }
                    else
                    {
                        ShowExceptionWindow(exception);
                        if (callback != null) callback();
                    }
                },          mCTS.Token);
            }
        }

        /// <summary>
        /// Shows the error in a separate WindowHostMessage window, falling back to a MessageBox if
        /// that throws. The wait cursor is cleared first so the pointer is not left spinning.
        /// </summary>
        private void ShowExceptionWindow(Exception exception)
        {
            DispatcherExt.SafeInvoke(Dispatcher, () =>
            {
                try
                {
                    EstroApplication.Current.UnsetWaitCursor();
                    var h = new WindowHostMessage();
                    h.ShowException(exception);
                }
                catch
                {
                    MessageBox.Show(ExceptionHelper.ToString(exception));
                }
            }, mCTS.Token);
        }

        /// <summary>
        /// Mostra un messaggio modale all'utente
        /// </summary>
        /// <param name="message">Messaggio da mostrare all'utente*</param>
        /// <param name="btn">Pulsanti da mostrare</param>
        /// <param name="callback">Action da effettuare al termine del dialog modale</param>
        /// <param name="exceptionCallback">Delegato in caso vada in errore la show</param>
        public void ShowUserMessage(TextItem message, UserMessageButton btn, Action<UserMessageResult> callback, Action<Exception> exceptionCallback, DialogWindowMode renderMode = DialogWindowMode.NestedOrExternal)
        {
            // OK and OKCancel use the information icon; YesNo and YesNoCancel use the question
            // icon. Any other button value opens nothing and reports None at once. The busy
            // indicator is dropped only when it is currently showing.
            DispatcherExt.SafeInvoke(Dispatcher, () =>
            {
                if (mBusyIndicator != null && mBusyIndicator.IsBusy)
                    UnsetBusyIndicator();

                switch (btn)
                {
                    case UserMessageButton.OK:
                        {
                            UserMessageUC uc = new UserMessageUC() { Message = message, MessageButtons = MessageBoxButton.OK, MessageIcon = MessageBoxImage.Information };
                            ShowUserMessage(uc, callback, exceptionCallback, renderMode);
                        }
                        break;

                    case UserMessageButton.OKCancel:
                        {
                            UserMessageUC uc = new UserMessageUC() { Message = message, MessageButtons = MessageBoxButton.OKCancel, MessageIcon = MessageBoxImage.Information };
                            ShowUserMessage(uc, callback, exceptionCallback, renderMode);
                        }
                        break;

                    case UserMessageButton.YesNo:
                        {
                            UserMessageUC uc = new UserMessageUC() { Message = message, MessageButtons = MessageBoxButton.YesNo, MessageIcon = MessageBoxImage.Question };
                            ShowUserMessage(uc, callback, exceptionCallback, renderMode);
                        }
                        break;

                    case UserMessageButton.YesNoCancel:
                        {
                            UserMessageUC uc = new UserMessageUC() { Message = message, MessageButtons = MessageBoxButton.YesNoCancel, MessageIcon = MessageBoxImage.Question };
                            ShowUserMessage(uc, callback, exceptionCallback, renderMode);
                        }
                        break;
                    default:
                        if (callback != null) callback(UserMessageResult.None);
                        break;
                }
            }, mCTS.Token);
        }
        
        /// <summary>
        /// Wraps the callback so it receives the control's Result as read at close time, after the
        /// user has chosen.
        /// </summary>
        protected void ShowUserMessage(IUserMessageControl control, Action<UserMessageResult> callback, Action<Exception> callbackException, DialogWindowMode renderMode = DialogWindowMode.NestedOrExternal)
        {
            ShowChildWindowAsync(control, () => { if (callback != null) callback(control.Result); }, callbackException, renderMode);
        }

        /// <summary>
        /// Handler per la configurazione dei bottoni della dialog modale
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Modal_KeyboardFocusChangedHandler(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Per la codeviewlist ignoro le regole di navigazione
            if (sender is CodeViewList)
                return;

            // Focus trap for dialogs. While the window is visible, a move to an element outside
            // the dialog is cancelled unless the target lies inside the topmost element. The
            // topmost element is the main grid's last child, or the last control in the
            // child-window panel, skipping a script console. A cancelled move caused by Tab jumps
            // to the next element inside the dialog, or the previous one with Shift.
            IDialogControl modalControl = sender as IDialogControl;
            if (e.NewFocus != null)
            {
                UserControl uc = WpfUtility.GetVisualParent<UserControl>(e.NewFocus as DependencyObject, a => a == modalControl);
                if (uc == null && (this.Visibility == Visibility.Visible))
                {
                    if (modalControl is ChildWindowContainer || modalControl != null)
                    {
                        Grid mainContainer = GetWindowMainGrid();

                        // The topmost candidate is the main grid's last child; when it is not a
                        // Control, or is the script console, the nested-dialog panel is searched
                        // instead.
                        Control lastAdded = mainContainer.Children[mainContainer.Children.Count - 1] as Control;
                        if (lastAdded is ScriptConsoleControl)
                            lastAdded = null;

                        // sovrapponevo una nuova child window di estroAF?
                        if (lastAdded == null)
                        {
                            Panel childWindowHere = mainContainer.Children.OfType<Panel>().FirstOrDefault(a => a.Name == "ChildWindowPanelElement");
                            if (childWindowHere != null)
                                lastAdded = childWindowHere.Children.OfType<Control>().LastOrDefault();
                        }

                        if (lastAdded != null)
                        {
                            // A target inside the topmost element is allowed, so focus can move
                            // within a dialog stacked above this one.
                            if (WpfUtility.GetVisualParent<Control>(e.NewFocus as DependencyObject, a => a == lastAdded) == null)
                            {
                                e.Handled = true;
                                FrameworkElement currentElement = Keyboard.FocusedElement as FrameworkElement;

                                uc = WpfUtility.GetVisualParent<UserControl>(currentElement, a => a == modalControl);
                                if (uc != null && Keyboard.IsKeyDown(Key.Tab))
                                {
                                    FocusNavigationDirection direction = FocusNavigationDirection.Down;
                                    if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                                        direction = FocusNavigationDirection.Up;

                                    // Bound editors are inner parts of a host control. Prediction
                                    // starts from the host, so Tab leaves the whole editor instead
                                    // of cycling inside it.
                                    if (currentElement is IControlBinding)
                                    {
                                        Control c = WpfUtility.GetHostParent<Control>((Control)currentElement);
                                        if (c != null) currentElement = c;
                                    }

                                    // PredictFocus finds the element WPF would move to; it is
                                    // accepted only if it is still inside the dialog.
                                    IInputElement e2 = currentElement.PredictFocus(direction) as IInputElement;
                                    if (e2 != null)
                                    {
                                        uc = WpfUtility.GetVisualParent<UserControl>(e2 as DependencyObject, a => a == modalControl);
                                        if (uc != null)
                                        {
                                            FocusManager.SetFocusedElement(uc, e2);
                                        }
                                        else
                                        {
                                            // Il focus previsto è fuori dal dialog:
                                            // Andiamo a vedere il primo conntrol che è accettabile  punto del dialog
                                            e2 = WpfUtility.FindVisualChild<DependencyObject>(modalControl as Control, a => a is IControlBinding || a is IListBinding || a is ESButton) as IInputElement;
                                            // The predicted element is outside, so focus wraps to
                                            // the first bound control, list or button found in the
                                            // dialog.
                                            if (e2 != null)
                                            {
                                                FocusManager.SetFocusedElement(modalControl as DependencyObject, e2);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Nothing is on top to compare against, so the move out of the dialog
                            // is simply blocked.
                            e.Handled = true;
                        }
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// The explicit IDisposable entry forwards to the protected virtual Dispose, so subclasses
        /// override only one method.
        /// </summary>
        void System.IDisposable.Dispose()
        {
            Dispose();
        }

        /// <summary>
        /// Tears the window down; WindowBase_Closed calls it. The token is cancelled first, so work
        /// queued with it can see the cancellation. Handlers are then detached, parts disposed and
        /// settings collections cleared. All event handlers are stripped at ApplicationIdle, after
        /// pending dispatcher work, and the content and template are cleared last.
        /// </summary>
        protected virtual void Dispose()
        {
            mCTS.Cancel();

            this.Closed -= WindowBase_Closed;
            this.SourceInitialized -= WindowBase_SourceInitialized;
            this.Activated -= WindowBase_Activated;
            Keyboard.RemoveKeyUpHandler(this, WindowKeyUpHandler);
            CommandBindings.Clear();
            
            if (mTitleBar != null)
                mTitleBar.Dispose();
            mTitleBar = null;

            // Settings were already saved in WindowBase_Closed, so their collections can be
            // emptied here.
            if (mSettings != null)
            {
                if (mSettings.CodeViewNames != null)
                    mSettings.CodeViewNames.Clear();
                mSettings.CodeViewNames = null;

                if (mSettings.CollapsedWidgets != null)
                    mSettings.CollapsedWidgets.Clear();
                mSettings.CollapsedWidgets = null;

                if (mSettings.GridSettings != null)
                    mSettings.GridSettings.Clear();
                mSettings.GridSettings = null;

                mSettings = null;
            }

            mMenuItemConfig = null;
            if (mBusyIndicator != null)
                mBusyIndicator.Dispose();
            mBusyIndicator = null;
            if (mMessageBadge != null)
            {
                mMessageBadge.OnShowMessages -= MessageBadge_OnShowMessages;
                (mMessageBadge as IDisposable)?.Dispose();
            }
            mMessageBadge = null;
            if (mMainRibbon != null)
            {
                mMainRibbon.SelectionChanged -= MainRibbon_SelectionChanged;

                // Removing a handler that was never added is harmless, so this runs whether or not
                // document navigation was enabled.
                mMainRibbon.SelectionChanged -= NavigazioneDocumenti_RibbonSelectionChanged;

                var estroRibbon = mMainRibbon as Core.Ribbon;
                if (estroRibbon != null)
                {
                    estroRibbon.IsVisibleChanged -= estroRibbon_IsVisibleChanged;
                    estroRibbon.Dispose();
                }
            }

            if (mPartDocumentNavigationPanel != null)
            {
                // Only the single graph container added by EnableDocumentNavigation is handled. It
                // is unhooked, removed from the panel, then disposed.
                if (mPartDocumentNavigationPanel.Children.Count == 1)
                {
                    Interfaces.IGraphContainer designer = mPartDocumentNavigationPanel.Children[0] as Interfaces.IGraphContainer;
                    if (designer != null)
                       designer.NodeGraph.SelectionChanged -= NodeGraph_SelectDocument;

                    mPartDocumentNavigationPanel.Children.Clear();
                    (designer as IDisposable)?.Dispose();
                }
            }

            if(mCoverShape != null)
            {
                mCoverShape = null;
            }

            if(mItemNotCovered != null)
            {
                mItemNotCovered = null;
            }

            // Bindings are cleared right away. Handler removal is queued at ApplicationIdle, so
            // handlers still in use by pending dispatcher work stay attached until it has run.
            BindingOperations.ClearAllBindings(this);
            DispatcherExt.SafeBeginInvoke(Dispatcher, () =>
            {
                EventHelper.RemoveAllEventHandlers(this);
            }, DispatcherPriority.ApplicationIdle);
            ClearValue(ContentProperty);
            Template = null;
        }

        /// <summary>
        /// Inizializza la finestra con i dati restituiti dal MenuServiceClient
        /// </summary>
        /// <param name="menuItemConfig">Oggetto contenente la configurazione per la finestra corrente</param>
        public virtual void Init(MenuItemConfig menuItemConfig)
        {
            // Setta il CancellationToken
            mCTS = CancellationTokenSourceFactory.Create(menuItemConfig.Name, menuItemConfig.IsCustomized(), menuItemConfig.IsFromScript);
            // The token source has just been replaced by the factory's, keyed by item name and
            // customization flags. Init therefore has to run before the template is applied for
            // the parts to share this token. The config feeds exception reports, container
            // settings and GetMenuItemConfig, and its Description becomes the title.
            mMenuItemConfig = menuItemConfig;
            Title = menuItemConfig.Description;
        }

        /// <summary>
        /// Handler generico per le eccezioni derivates da un servizio remoto
        /// </summary>
        /// <param name="ex"></param>
        protected void ServiceExceptionHandler(Exception ex)
        {
            // Posted to the application's UI context, so it can be passed as a failure callback
            // from any thread. One busy level is released before the error is shown.
            ThreadPoolHelper.SafePost(
                EstroApplication.Current.UIAsyncOperation,
                (s) =>
                {
                    UnsetBusyIndicator();
                    ShowUserMessage(ex, () => { }, DialogWindowMode.NestedOrExternal);
                },
                CancellationToken);
        }

        /// <summary>
        /// Read through the dispatcher, so the answer is valid from any thread.
        /// </summary>
        protected virtual bool IsBusy()
        {
            return DispatcherExt.SafeInvoke(Dispatcher, () =>
            {
                return mBusyIndicator != null && mBusyIndicator.IsBusy;
            }, mCTS.Token);
        }

        /// <summary>
        /// Prova a mettere impostare lo stato di IsBusy su true. 
        /// Incrementando mIsBusyCounter. L'effettivo IsBusy = true solo quando il counter passa da 0 a 1
        /// NOTA: ogni chiamata ha necessità del suo relativo "unset" quindi attenzione!
        /// </summary>
        /// <param name="millisecond">Tempo di attesa per mostrare l'indicatore</param>
        protected virtual void SetBusyIndicator(double millisecond = -1)
        {
            // Reference counted. Example: Set, Set, Unset, Unset turns the indicator on at the
            // first Set, and the counter goes 1, 2, 1, 0; the last Unset turns it off. A custom
            // delay replaces DisplayAfter until the next Unset restores it. Runs at Render
            // priority through the dispatcher.
            DispatcherExt.SafeInvoke(Dispatcher, () =>
            {
                if (mBusyIndicator != null)
                {
                    // se viene indicato un tempo diverso dal DisplayAfter di default ne effettuo il backup
                    if (millisecond != -1)
                    {
                        mBackpupBusyIndicatorDelayTime = mBusyIndicator.DisplayAfter.TotalMilliseconds;
                        mBusyIndicator.DisplayAfter = TimeSpan.FromMilliseconds(millisecond);
                    }

                    if (mIsBusyCounter == 0)
                    {
                        // Only the 0 to 1 step shows the indicator, sets the wait cursor and
                        // blocks keys.
                        mBusyIndicator.IsBusy = true;
                        EstroApplication.Current.SetWaitCursor();
                        // Removed before adding, so the key block is never attached twice.
                        Keyboard.RemovePreviewKeyDownHandler(this, DisableInput);
                        Keyboard.AddPreviewKeyDownHandler(this, DisableInput);
                    }
                    mIsBusyCounter++;
                }
            }
          , DispatcherPriority.Render, CancellationToken);
        }

        /// <summary>
        /// Prova a disabilitare lo stato di IsBusy e decrementa mIsBusyCounter.
        /// L'effettivo IsBusy = false sotanto quando il counter passa da 1 a 0
        /// NOTA: ogni chiamata ha necessità del suo relativo "set" quindi attenzione!
        /// </summary>
        protected virtual void UnsetBusyIndicator()
        {
            // The 1 to 0 step hides the indicator, clears the wait cursor and unblocks keys. Extra
            // calls leave the counter at zero. During a suspend the counter is 0, so the saved
            // count drops instead. Example: busy at 2 when a dialog opens saves 2; one Unset
            // during the dialog leaves 1 to restore on close.
            DispatcherExt.SafeInvoke(Dispatcher, () =>
            {
                if (mBusyIndicator != null)
                {
                    // se è stato effettuato un backup del DisplayAfter lo ripristino
                    if (mBackpupBusyIndicatorDelayTime != -1)
                    {
                        mBusyIndicator.DisplayAfter = TimeSpan.FromMilliseconds(mBackpupBusyIndicatorDelayTime);
                        mBackpupBusyIndicatorDelayTime = -1;
                    }

                    if (mIsBusyCounter == 1)
                    {
                        mBusyIndicator.IsBusy = false;
                        EstroApplication.Current.UnsetWaitCursor();
                        Keyboard.RemovePreviewKeyDownHandler(this, DisableInput);
                    }
                    mIsBusyCounter--;
                    mIsBusyCounter = Math.Max(0, mIsBusyCounter);
                    // Se sto aspettando un suspend in sospeso avrei aspettato un set, faccio un'unset e metto un segno "false"
                    if ( mBusyIndicatorCounterBeforeSuspend > 0)
                    {
                        mBusyIndicatorCounterBeforeSuspend--;
                    }
                }
            }
          , DispatcherPriority.Render, CancellationToken);
        }

        /// <summary>
        /// effettua la sospensione dell'indicatore senza però abbasare il mIsBusyCounter
        /// </summary>
        private void SuspendBusyIndicator()
        {
            // Hides the indicator and wait cursor while an external dialog is open, parking the
            // count in mBusyIndicatorCounterBeforeSuspend. The key block from SetBusyIndicator is
            // not removed here.
            DispatcherExt.SafeInvoke(Dispatcher, () =>
            {
                if (mBusyIndicator != null)
                {
                    mBusyIndicatorCounterBeforeSuspend = mIsBusyCounter;
                    mIsBusyCounter = 0;
                    mBusyIndicator.IsBusy = false;
                    EstroApplication.Current.UnsetWaitCursor();
                }
            }
          , DispatcherPriority.Render, CancellationToken);
        }

        /// <summary>
        /// Ripristina lo stato del BI che c'era prima della Suspend
        /// </summary>
        private void RestoreBusyIndicator()
        {
            // Reinstates the parked count. With no suspend pending the saved value is -1, which
            // clamps to 0 and leaves the indicator off.
            DispatcherExt.SafeInvoke(Dispatcher, () =>
            {
                if (mBusyIndicator != null)
                {
                    mIsBusyCounter = Math.Max(0, mBusyIndicatorCounterBeforeSuspend);
                    mBusyIndicatorCounterBeforeSuspend = -1;

                    if (mIsBusyCounter > 0)
                    {
                        mBusyIndicator.IsBusy = true;
                        EstroApplication.Current.SetWaitCursor();
                    }
                }
            }
          , DispatcherPriority.Render, CancellationToken);
        }


        /// <summary>
        /// Internal pass-throughs that let other types in the assembly drive the protected busy
        /// methods and their counting.
        /// </summary>
        internal void CallSetBusyIndicator(double millisecond = -1)
        {
            SetBusyIndicator(millisecond);
        }

        internal void CallUnsetBusyIndicator()
        {
            UnsetBusyIndicator();
        }

        internal bool IsBusyIndicatorRunning()
        {
            return IsBusy();
        }

        /// <summary>
        /// Turns the indicator into a framed, centred box around the given content, optionally
        /// sized. UnsetBusyContent restores the transparent, stretched defaults taken from the
        /// property metadata.
        /// </summary>
        protected void SetBusyContent(UIElement content, double width = double.NaN, double height = double.NaN)
        {
            DispatcherExt.SafeInvoke(Dispatcher, () =>
            {
                if (mBusyIndicator != null)
                {
                    mBusyIndicator.BorderBrush = ControlTheme.ThemedResources.PanelBackground;
                    mBusyIndicator.Background = ControlTheme.ThemedResources.ControlBackground;
                    mBusyIndicator.BorderThickness = new Thickness(1);
                    mBusyIndicator.HorizontalContentAlignment = HorizontalAlignment.Center;
                    mBusyIndicator.VerticalContentAlignment = VerticalAlignment.Center;
                    mBusyIndicator.BusyContentWidth = width;
                    mBusyIndicator.BusyContentHeight = height;
                    mBusyIndicator.BusyContent = content;
                }
            }, CancellationToken);
        }

        protected void UnsetBusyContent()
        {
            DispatcherExt.SafeInvoke(Dispatcher, () =>
            {
                if (mBusyIndicator != null)
                {
                    mBusyIndicator.BorderBrush = Brushes.Transparent;
                    mBusyIndicator.Background = Brushes.Transparent;
                    mBusyIndicator.BorderThickness = new Thickness(0);
                    mBusyIndicator.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                    mBusyIndicator.VerticalContentAlignment = VerticalAlignment.Stretch;
                    mBusyIndicator.BusyContentWidth = (double)BusyIndicator.BusyContentWidthProperty.DefaultMetadata.DefaultValue;
                    mBusyIndicator.BusyContentHeight = (double)BusyIndicator.BusyContentHeightProperty.DefaultMetadata.DefaultValue;
                    mBusyIndicator.BusyContent = BusyIndicator.BusyContentProperty.DefaultMetadata.DefaultValue;
                }
            }, CancellationToken);
        }

        /// <summary>
        /// Blocca l'input da tastiera, tranne che per l'intestazione del designer della griglia
        /// </summary>
        void DisableInput(object sender, KeyboardEventArgs e)
        {
            // Swallows every key routed to the window, except in the grid designer's header text
            // box inside a GridAdorner, so column headers can still be edited while input is
            // blocked.
            TextBox textBox = e.OriginalSource as TextBox;
            if (textBox != null && textBox.Name == "GridAdorner_DesignerHeader" && WpfUtility.GetVisualParent<GridAdorner>(textBox) != null)
                return;

            e.Handled = true;
        }

        /// <summary>
        /// Gestore delle singole chiamate da ComandReceiver
        /// </summary>
        /// <param name="command">Comando da effettuare</param>
        /// <returns>Object restituito dalla chiamata de comando</returns>
        object IUICommandReceiver.Execute(IUICommand command)
        {
            try
            {
                // A command left unprocessed is reported as unsupported through the exception
                // dialog, and null is returned.
                object result = OnUICommandExecute(command);
                if (command.Processed)
                    return result;

                ShowUserMessage(new NotSupportedException(new TextItem("Comando non supportato: '{0}'", -1, command.Key).Text), () => { }, DialogWindowMode.NestedOrExternal);
            }
            catch (StopCallingThreadException ste)
            {
                // StopCallingThreadException releases one busy level and rethrows its inner
                // exception with its original stack, so it reaches the caller. Any other exception
                // is shown, and null is returned.
                UnsetBusyIndicator();
                ExceptionDispatchInfo.Capture(ste.InnerException).Throw();
            }
            catch (Exception ex)
            {
                ShowUserMessage(ex, () => { }, DialogWindowMode.NestedOrExternal);
            }
            return null;
        }

        /// <summary>
        /// Overridable per la creazione dell'interfaccia contenitore settings
        /// </summary>
        /// <returns></returns>
        protected virtual ContainerSettings OnCreateContainerSettings()
        {
            // Builds the settings handed to controls through CtrlGetContainerSettings. Card,
            // active-card and auto-card windows are flagged by type. Without a menu config the
            // item name is "not defined" and IsCustom keeps its default.
            ContainerSettings containerSettings = new ContainerSettings();

            if (mCTS != null)
                containerSettings.CancellationToken = mCTS.Token;

            if (UserContext.Current != null)
                containerSettings.FormatInfoList = UserContext.Current.FormatInfoList;
            else
                containerSettings.FormatInfoList = new FormatInfoList();

            containerSettings.IsCardOrActiveCard = typeof(WindowCardBase).IsAssignableFrom(this.GetType()) || typeof(WindowActiveCardBase).IsAssignableFrom(this.GetType()) 
                                                || typeof(WindowAutoCard).IsAssignableFrom(this.GetType());

            if (mMenuItemConfig != null)
            {
                containerSettings.ItemName = mMenuItemConfig.Name;
                containerSettings.IsCustom = mMenuItemConfig.IsCustomized();
            } else
            {
                containerSettings.ItemName = "not defined";
            }

            return containerSettings;
        }

        /// <summary>
        /// Implementa eventuali operazioni di comportamento aggiuntive nel momento in cui si verifica o meno un errore nella finestra
        /// </summary>
        /// <param name="errorOccurred"></param>
        protected virtual void OnErrorOccurred(bool errorOccurred)
        {
            
        }

        /// <summary>
        /// Implementabile per la lettura dei comandi
        /// </summary>
        /// <param name="command">Comando da effettuare</param>
        /// <returns></returns>
        protected virtual object OnUICommandExecute(IUICommand command)
        {
            // Script commands go to the script editor first. Each known key reads its arguments
            // from Params as an object[] by position and sets Processed. Unknown keys leave
            // Processed false, so Execute reports them. Example: CtrlShowUserMessage5 expects
            // TextItem, UserMessageButton and Action<UserMessageResult> in that order.
            object result = OnScriptEditorCommands(command);
            if (command.Processed)
                return result;

            switch (command.Key)
            {
                case "CtrlShowUserMessage6":
                    ShowUserMessage(((object[])command.Params)[0] as TextItem, (MessageList)((object[])command.Params)[1]);
                    command.Processed = true;
                    break;
                case "CtrlShowUserMessage1":
                    this.ShowUserMessage((Exception)((object[])command.Params)[0], () => { }, DialogWindowMode.NestedOrExternal);
                    // Lets subclasses react to the error state after the exception is shown.
                    this.OnErrorOccurred(true);
                    command.Processed = true;
                    break;
                case "CtrlShowUserMessage5":
                    ShowUserMessage(((object[])command.Params)[0] as TextItem, (UserMessageButton)((object[])command.Params)[1], ((object[])command.Params)[2] as Action<UserMessageResult>, ServiceExceptionHandler, DialogWindowMode.NestedOrExternal);
                    command.Processed = true;
                    break;
                case "CtrlGetContainerSettings":
                    ContainerSettings containerSettings = this.OnCreateContainerSettings();
                    command.Processed = true;
                    return containerSettings;
                case "CtrlOpenBetweenFilterRequest":
                    {
                        var userDialog = new BetweenFilterRequest() { FirstValue = ((object[])command.Params)[0], Definition = (AbstractDefinition)((object[])command.Params)[1] };
                        var callback = (Action<Tuple<object, object>>) ((object[])command.Params)[2];
                        // The callback receives both bounds as read from the dialog when it
                        // closes.
                        Action onCloseAction = () => { callback(new Tuple<object, object>(userDialog.FirstValue, userDialog.SecondValue)); };
                        ShowChildWindowAsync(userDialog, onCloseAction, ServiceExceptionHandler);
                        command.Processed = true;
                        break;
                    }
                case "IsEditingCard":
                    string cardItemName = ((object[])command.Params)[0] as string;
                    command.Processed = true;
                    // Item names are compared after lower-casing. The result is true only for a
                    // card in Insert or Modify state, and false when no card matches.
                    CardItem card = EstroApplication.Current.Cards.FirstOrDefault(a => a.ItemName.ToLower() == cardItemName.ToLower());
                    if (card != null)
                    {
                        return card.Status == CardStatus.Insert || card.Status == CardStatus.Modify;
                    }
                    return false;
                case "GraphReadNodeDetail":
                    var navigazioneDocumentoRecord = (RecordNavigazioneDocumenti) ((object[])command.Params)[0];
                    ExecuteNavigazioneDocumentiReadDocumentDetail(navigazioneDocumentoRecord);
                    command.Processed = true;
                    break;
                case "GetMenuItemConfig":
                    command.Processed = true;
                    return mMenuItemConfig;
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Hides the busy indicator under a visible overlay; HideModalOverlayArea reverses both
        /// steps. Used around external dialogs.
        /// </summary>
        protected void ShowModalOverlayArea()
        {
            SuspendBusyIndicator();
            if (mOverlayArea != null)
                mOverlayArea.Visibility = Visibility.Visible;
        }

        protected void HideModalOverlayArea()
        {
            if (mOverlayArea != null)
                mOverlayArea.Visibility = Visibility.Collapsed;
            RestoreBusyIndicator();
        }

        /// <summary>
        /// Override dello stato della finestra
        /// </summary>
        /// <param name="e"></param>
        protected override void OnStateChanged(EventArgs e)
        {
            // Every state change updates the grip, swaps the border padding for maximized, and
            // moves the cover hole to the element's new position.
            base.OnStateChanged(e);

            EnsureWindowState();

            if (mPartWindowBorder != null)
            {
                if (WindowState == WindowState.Maximized)
                {
                    mPartWindowBorder.Padding = mMaximizedPadding;
                }
                else
                {
                    mPartWindowBorder.Padding = (Thickness)Border.PaddingProperty.DefaultMetadata.DefaultValue;
                }
            }

            AdjustDetailCoverSize();
        }

        /// <summary>
        /// Setta l'handler per lo spostamento nel panello della navigazione documenti
        /// </summary>
        /// <param name="commandExecuted"></param>
        /// <param name="commandCanExecute"></param>
        protected void EnableDocumentNavigation(ExecutedRoutedEventHandler commandExecuted, CanExecuteRoutedEventHandler commandCanExecute)
        {
            // The first call builds the navigation tab, gives each button its own binding to the
            // two handlers, and creates the graph container by type name. If a tab named
            // "NavigazioneDocumenti" already exists, nothing is built and the panel stays empty.
            // Later calls, with the graph in place, reload data when the panel is visible.
            if (mPartDocumentNavigationPanel == null)
                return;

            if (mPartDocumentNavigationPanel.Children.Count == 0)
            {
                RibbonTab workingTab = null;

                foreach (RibbonTab tab in mMainRibbon.Items)
                {
                    if (tab.Name == "NavigazioneDocumenti")
                    {
                        workingTab = tab;
                        break;
                    }
                }

                if (workingTab == null)
                {
                    workingTab = new RibbonTab();
                    workingTab.Name = "NavigazioneDocumenti";
                    workingTab.Header = "Navigazione";

                    RibbonGroup op = new RibbonGroup();
                    op.Header = "Operazioni";
                    workingTab.Items.Add(op);

                    RibbonButton rb;

                    rb = new RibbonButton();
                    rb.Command = EstroAppCommands.ExecuteCommand;
                    rb.Label = "Aggiorna";
                    rb.SmallImageSource = RibbonHelper.GetImageSource("RefreshNavDoc");
                    rb.LargeImageSource = RibbonHelper.GetImageSource("RefreshNavDoc");
                    // A separate CommandBinding on each button means its command is handled by the
                    // given delegates when routed from that button.
                    CommandBinding cb = new CommandBinding(rb.Command, commandExecuted, commandCanExecute);
                    rb.CommandBindings.Add(cb);

                    op.Items.Add(rb);

                    rb = new RibbonButton();
                    rb.Command = EstroAppCommands.CardNavigateCommand;
                    rb.Label = "Apri";
                    rb.SmallImageSource = RibbonHelper.GetImageSource("CardNavigate");
                    rb.LargeImageSource = RibbonHelper.GetImageSource("CardNavigate");
                    cb = new CommandBinding(rb.Command, commandExecuted, commandCanExecute);
                    rb.CommandBindings.Add(cb);

                    op.Items.Add(rb);

                    RibbonGroup zoom = new RibbonGroup();
                    zoom.Header = "Zoom";
                    workingTab.Items.Add(zoom);

                    rb = new RibbonButton();
                    rb.Command = EstroAppCommands.AdaptToScreenCommand;
                    rb.Label = "Adatta alla finestra";
                    rb.SmallImageSource = RibbonHelper.GetImageSource("AdaptToScreen");
                    rb.LargeImageSource = RibbonHelper.GetImageSource("AdaptToScreen");
                    cb = new CommandBinding(rb.Command, commandExecuted, commandCanExecute);
                    rb.CommandBindings.Add(cb);

                    zoom.Items.Add(rb);

                    rb = new RibbonButton();
                    rb.Command = EstroAppCommands.ScaleToFitCommand;
                    rb.Label = "Visualizza tutto";
                    rb.SmallImageSource = RibbonHelper.GetImageSource("ScaleToFit");
                    rb.LargeImageSource = RibbonHelper.GetImageSource("ScaleToFit");
                    cb = new CommandBinding(rb.Command, commandExecuted, commandCanExecute);
                    rb.CommandBindings.Add(cb);

                    zoom.Items.Add(rb);

                    rb = new RibbonButton();
                    rb.Command = EstroAppCommands.ShowRealSizeCommand;
                    rb.Label = "Dimensioni al 100%";
                    rb.SmallImageSource = RibbonHelper.GetImageSource("ShowRealSize");
                    rb.LargeImageSource = RibbonHelper.GetImageSource("ShowRealSize");
                    cb = new CommandBinding(rb.Command, commandExecuted, commandCanExecute);
                    rb.CommandBindings.Add(cb);

                    zoom.Items.Add(rb);

                    rb = new RibbonButton();
                    rb.Command = EstroAppCommands.ZoomInCommand;
                    rb.Label = "Aumenta zoom";
                    rb.SmallImageSource = RibbonHelper.GetImageSource("ZoomIn");
                    rb.LargeImageSource = RibbonHelper.GetImageSource("ZoomIn");
                    cb = new CommandBinding(rb.Command, commandExecuted, commandCanExecute);
                    rb.CommandBindings.Add(cb);

                    zoom.Items.Add(rb);

                    rb = new RibbonButton();
                    rb.Command = EstroAppCommands.ZoomOutCommand;
                    rb.Label = "Riduci zoom";
                    rb.SmallImageSource = RibbonHelper.GetImageSource("ZoomOut");
                    rb.LargeImageSource = RibbonHelper.GetImageSource("ZoomOut");
                    cb = new CommandBinding(rb.Command, commandExecuted, commandCanExecute);
                    rb.CommandBindings.Add(cb);

                    zoom.Items.Add(rb);

                    // Adding the tab and subscribing here ties the panel's visibility to selecting
                    // that tab.
                    mMainRibbon.Items.Add(workingTab);
                    mMainRibbon.SelectionChanged += NavigazioneDocumenti_RibbonSelectionChanged;

                    // The graph container is created from an assembly-qualified name at run time
                    // and used through IGraphContainer; PrepareGraph runs before its selection
                    // event is wired.
                    Interfaces.IGraphContainer designer = TypeHelper.Create("Pellarex.EstroAF.Graph.NodeGraphContainer, WpfGraph") as Interfaces.IGraphContainer;
                    designer.PrepareGraph(true);
                    designer.NodeGraph.SelectionChanged += NodeGraph_SelectDocument;

                    mPartDocumentNavigationPanel.Children.Add((FrameworkElement)designer);
                }
            }
            else
            {
                LoadNavigazioneDocumentoIfVisibile();
            }
        }

        /// <summary>
        /// Metodo che richiama la ricerca del documento padre in caso la navigazione documenti sia visibile al momento della chiamata
        /// </summary>
        protected void LoadNavigazioneDocumentoIfVisibile()
        {
            // Reloads only when the panel is currently shown, that is when the navigation tab is
            // selected.
            if (mPartDocumentNavigationPanel != null && mPartDocumentNavigationPanel.IsVisible)
            {
                LoadNavigazioneDocumentoDataIfDifferent();
            }
        }

        /// <summary>
        /// Reverses EnableDocumentNavigation. The graph is unhooked and disposed, and each button's
        /// command, images and bindings are cleared before the tab is removed. A later
        /// EnableDocumentNavigation therefore builds everything again.
        /// </summary>
        protected void DisposeDocumentNavigationTab()
        {
            mMainRibbon.SelectionChanged -= NavigazioneDocumenti_RibbonSelectionChanged;

            if (mPartDocumentNavigationPanel != null && mPartDocumentNavigationPanel.Children.Count > 0)
            {
                foreach (IDisposable d in mPartDocumentNavigationPanel.Children.OfType<IDisposable>())
                {
                    var gc = d as Interfaces.IGraphContainer;
                    if(gc != null && gc.NodeGraph != null)
                        gc.NodeGraph.SelectionChanged -= NodeGraph_SelectDocument;

                    d.Dispose();
                }
                mPartDocumentNavigationPanel.Children.Clear();
            }

            RibbonTab t = mMainRibbon.Items.OfType<RibbonTab>().FirstOrDefault(a => a.Name == "NavigazioneDocumenti");

            if (t != null)
            {
                foreach (RibbonGroup rg in t.Items.OfType<RibbonGroup>())
                {
                    foreach (RibbonButton rb in rg.Items.OfType<RibbonButton>())
                    {
                        rb.Command = null;
                        rb.SmallImageSource = null;
                        rb.LargeImageSource = null;
                        rb.CommandBindings.Clear();
                    }
                }
                mMainRibbon.Items.Remove(t);
            }
        }

        /// <summary>
        /// Selecting a node routes a CardNavigate action through OnUICommandExecute. The base
        /// switch has no CtrlExecuteAction case, so only a subclass that handles it acts.
        /// </summary>
        void NodeGraph_SelectDocument(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                UICommand command = new UICommand();
                command.Key = "CtrlExecuteAction";
                command.Params = new object[] { "CardNavigate", null, null };
                OnUICommandExecute(command);
            }
        }

        /// <summary>
        /// Selecting the navigation tab with its graph present loads data. Any other tab, or the
        /// tab without a graph, hides the panel.
        /// </summary>
        void NavigazioneDocumenti_RibbonSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                RibbonTab t = e.AddedItems[0] as RibbonTab;
                if (t != null && t.Name == "NavigazioneDocumenti" && mPartDocumentNavigationPanel.Children.Count > 0)
                {
                    LoadNavigazioneDocumentoDataIfDifferent();
                }
                else
                {
                    mPartDocumentNavigationPanel.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Loads the navigation graph for the current document. The subclass supplies config and id
        /// through OnLoadNavigazioneDocumentoDataIfDifferent. A zero id or missing type names shows
        /// a message and returns the ribbon to its first tab. A new id builds manager and entity on
        /// a worker thread; the same id only reshows the panel. The success paths end with
        /// UnsetBusyIndicator, so the override must invoke the callback.
        /// </summary>
        private void LoadNavigazioneDocumentoDataIfDifferent()
        {
            SetBusyIndicator();
            // Index 0 is the graph container that EnableDocumentNavigation added.
            Interfaces.IGraphContainer graphControl = mPartDocumentNavigationPanel.Children[0] as Interfaces.IGraphContainer;

            OnLoadNavigazioneDocumentoDataIfDifferent((config, idDoc) =>
            {
                if (idDoc == 0 || config == null || (config != null && (string.IsNullOrEmpty(config.EntityQualifiedName) || string.IsNullOrEmpty(config.UIManagerQualifiedName))))
                {
                    DispatcherExt.SafeInvoke(Dispatcher, () =>
                    {
                        UnsetBusyIndicator();
                        ShowUserMessage(new TextItem("Operazione non consentita"), new MessageList(new MessageItem[]{
                            new MessageItem("Controllare la configurazione per la navigazione documenti per la voce di menù corrente", -1, MessageType.Info)
                        }
                       ));
                        // Queued with BeginInvoke so the tab switch happens after the current
                        // selection change has finished.
                        DispatcherExt.SafeBeginInvoke(Dispatcher, () =>
                         {
                             mMainRibbon.SelectedIndex = 0;
                         });
                            
                    }, CancellationToken);
                    return;
                }

                if (mNavigazioneDocumentoIdDocLoaded != idDoc)
                {

                    // Type creation and the manager setup run off the UI thread; each failure is
                    // marshalled back and shown.
                    ThreadPoolHelper.QueueUserWorkItem((x) =>
                    {
                        try
                        {
                            IUIManager docNavManager = TypeHelper.Create(config.UIManagerQualifiedName) as IUIManager;

                            docNavManager.CommandReceiver = this;
                            // The manager gets its own clone of the format list, so its changes do
                            // not affect the shared list.
                            docNavManager.SetFormatInfoList(UserContext.Current.FormatInfoList.Clone() as FormatInfoList);

                            docNavManager.SafePost((router) =>
                            {
                                try
                                {
                                    IUIManager docNavManager1 = (IUIManager)router;
                                    docNavManager1.Init();

                                    AbstractDocumentNavigationEntity docNavigationEntity = TypeHelper.Create(config.EntityQualifiedName) as AbstractDocumentNavigationEntity;
                                    docNavigationEntity.IdDoc = idDoc;
                                    // The id is recorded when the entity is created, before
                                    // SetEntityAsync completes.
                                    mNavigazioneDocumentoIdDocLoaded = idDoc;
                                    Thread.Sleep(100);

                                    docNavManager1.SetEntityAsync(docNavigationEntity, () =>
                                    {
                                        if (mSettings != null && mSettings.DocumentNavigationFilters != null)
                                        {
                                            foreach (string filter in mSettings.DocumentNavigationFilters)
                                            {
                                                // Saved filter names are matched case-insensitively;
                                                // names with no matching filter are ignored.
                                                DocumentNavigatonFilterEntity f = docNavigationEntity.Filtri.FirstOrDefault(a => a.Text.ToLower() == filter.ToLower());
                                                if (f != null)
                                                    f.IsChecked = true;
                                            }
                                        }

                                        // Panel data context, visibility and graph initialisation
                                        // all touch UI objects, so they run on the dispatcher.
                                        DispatcherExt.SafeInvoke(Dispatcher, () =>
                                        {
                                            mPartDocumentNavigationPanel.DataContext = docNavManager1;
                                            mPartDocumentNavigationPanel.Visibility = Visibility.Visible;
                                            graphControl.NodeGraph.Init(docNavigationEntity);
                                            UnsetBusyIndicator();
                                        }, CancellationToken);
                                    });
                                }
                                catch (Exception ex)
                                {
                                    DispatcherExt.SafeInvoke(Dispatcher, () =>
                                    {
                                        ShowUserMessage(ex, () => { });
                                    }, CancellationToken);
                                }
                            }, docNavManager, CancellationToken);
                        }
                        catch (Exception ex)
                        {
                            DispatcherExt.SafeInvoke(Dispatcher, () =>
                            {
                                ShowUserMessage(ex, () => { });
                            }, CancellationToken);
                        }
                    }, CancellationToken);
                }
                else
                {
                    // The same document is already loaded, so the panel is only shown again.
                    DispatcherExt.SafeInvoke(Dispatcher, () =>
                    {
                        mPartDocumentNavigationPanel.Visibility = Visibility.Visible;
                        UnsetBusyIndicator();
                    }, CancellationToken);
                }
            });
        }

        /// <summary>
        /// Empty in the base class, so it never calls back; windows that enable document navigation
        /// override it.
        /// </summary>
        protected virtual void OnLoadNavigazioneDocumentoDataIfDifferent(Action<DocumentNavigationConfig, int> callback)
        { }


        /// <summary>
        /// Zoom actions run only on a zoomable graph and call back at once. "Execute" refreshes
        /// asynchronously and calls back when the refresh finishes. Any other action, or a panel
        /// without exactly one child, never calls back.
        /// </summary>
        protected void ExecuteNavigazioneDocumentiAction(string action, Action callback)
        {
            if (mPartDocumentNavigationPanel.Children.Count == 1)
            {
                Interfaces.IGraphContainer container = (Interfaces.IGraphContainer)mPartDocumentNavigationPanel.Children[0];

                if (container != null)
                {
                    Interfaces.IZoomableGraph zgraph = container.NodeGraph as Interfaces.IZoomableGraph;
                    if (zgraph != null)
                    {
                        switch (action)
                        {
                            case "AdaptToScreen":
                                zgraph.AdaptToScreen();
                                if ( callback != null )
                                {
                                    callback();
                                }
                                break;
                            case "ScaleToFit":
                                zgraph.ScaleToFit();
                                if (callback != null)
                                {
                                    callback();
                                }
                                break;
                            case "ShowRealSize":
                                zgraph.ShowRealSize();
                                if (callback != null)
                                {
                                    callback();
                                }
                                break;
                            case "ZoomIn":
                                zgraph.ZoomIn();
                                if (callback != null)
                                {
                                    callback();
                                }
                                break;
                            case "ZoomOut":
                                zgraph.ZoomOut();
                                if (callback != null)
                                {
                                    callback();
                                }
                                break;
                        }
                    }

                    if (container.NodeGraph != null && action == "Execute")
                    { 
                        ExecuteRefreshDocumentNavigation(callback);
                    }
                }

            }
        }

        /// <summary>
        /// True only when the panel is shown with its graph and a navigation item is selected in
        /// it.
        /// </summary>
        protected bool IsNavigationItemVisile()
        {
            if (mPartDocumentNavigationPanel != null && mPartDocumentNavigationPanel.IsVisible &&  mPartDocumentNavigationPanel.Children.Count == 1)
            {
                var container = mPartDocumentNavigationPanel.Children[0] as Interfaces.IGraphContainer;
                if (container != null)
                {
                    var graph = container.NodeGraph;
                    if (graph != null)
                    {
                        return graph.IsNavigationItemSelected;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Opens the selected node's card at its document id and calls back once shown. With no
        /// graph or no item name, the callback runs at once.
        /// </summary>
        protected void ExecuteOpenCardFromNavigazioneDocumenti(Action callback)
        {
            if (mPartDocumentNavigationPanel.Children.Count == 1)
            {
                Interfaces.IGraphContainer graphContainer = (Interfaces.IGraphContainer)mPartDocumentNavigationPanel.Children[0];

                if (graphContainer != null && graphContainer.NodeGraph != null && !String.IsNullOrEmpty(graphContainer.NodeGraph.ItemName))
                {
                    EstroApplication.Current.CreateCardAsync(graphContainer.NodeGraph.ItemName, (cardItem) =>
                    {
                        cardItem.Show(graphContainer.NodeGraph.IdDoc, null);
                        if (callback != null)
                        {
                            callback();
                        }
                    }, ServiceExceptionHandler);

                    return;
                }
                
            }

            if (callback != null) callback();
        }

        /// <summary>
        /// Refreshes through the subclass hook on a worker thread with the busy indicator on. On
        /// success the checked filters replace the saved list in mSettings, so they are saved on
        /// close and re-checked by the next load. The graph then shows the new result.
        /// </summary>
        private void ExecuteRefreshDocumentNavigation(Action callback)
        {
            if (mPartDocumentNavigationPanel.Children.Count == 1)
            {
                UIManagerBase docmanager = mPartDocumentNavigationPanel.DataContext as UIManagerBase;
                // The entity comes from the manager that LoadNavigazioneDocumentoDataIfDifferent
                // set as the panel's data context.
                AbstractDocumentNavigationEntity entity = (AbstractDocumentNavigationEntity)docmanager.Entity;
                SetBusyIndicator();
                ThreadPoolHelper.QueueUserWorkItem(() =>
                {
                    OnExecuteRefreshDocumentNavigation(entity, (result) =>
                    {
                        DispatcherExt.SafeInvoke(Dispatcher, () =>
                        {
                            UnsetBusyIndicator();
                            if (result.MessageList.HasErrors)
                            {
                                ShowUserMessage(new TextItem("Navigazione documenti"), result.MessageList);
                                if (callback != null) callback();
                            }
                            else
                            {
                                if (mSettings != null)
                                {
                                    if (mSettings.DocumentNavigationFilters == null)
                                        mSettings.DocumentNavigationFilters = new List<string>();
                                    else
                                        mSettings.DocumentNavigationFilters.Clear();

                                    entity.Filtri.Where(a => a.IsChecked).ToList().ForEach(a =>
                                    {
                                        mSettings.DocumentNavigationFilters.Add(a.Text);
                                    });
                                }
                                Interfaces.IGraphContainer container = (Interfaces.IGraphContainer)mPartDocumentNavigationPanel.Children[0];
                                if (container != null)
                                {
                                    container.NodeGraph.ShowResult(entity.NavigazioneDocumenti);
                                    if (callback != null) callback();
                                }
                            }
                        }, CancellationToken);
                    });
                }, CancellationToken);
            }
        }

        /// <summary>
        /// Empty in the base class; the override fills the entity and must call back for the UI to
        /// update.
        /// </summary>
        protected virtual void OnExecuteRefreshDocumentNavigation(AbstractDocumentNavigationEntity entity, Action<ResultEntity> callback)
        {
        }

        /// <summary>
        /// Loads the detail of one record through the subclass hook and shows it in the graph;
        /// errors are listed in the badge.
        /// </summary>
        private void ExecuteNavigazioneDocumentiReadDocumentDetail(RecordNavigazioneDocumenti source)
        {
            if (mPartDocumentNavigationPanel.Children.Count == 1)
            {
                UIManagerBase docmanager = mPartDocumentNavigationPanel.DataContext as UIManagerBase;
                AbstractDocumentNavigationEntity entity = (AbstractDocumentNavigationEntity)docmanager.Entity;
                // The chosen record is set on the shared entity before the hook reads it.
                entity.DocumentoCorrente = source;
                ThreadPoolHelper.QueueUserWorkItem(() =>
                {
                    OnExecuteNavigazioneDocumentiReadDocumentDetail(entity, (result) =>
                    {
                        DispatcherExt.SafeInvoke(Dispatcher, () =>
                        {
                            if (result.MessageList.HasErrors)
                            {
                                ShowUserMessage(new TextItem("Dettaglio navigazione documenti"), result.MessageList);
                            }
                            else
                            {
                                Interfaces.IGraphContainer container = (Interfaces.IGraphContainer)mPartDocumentNavigationPanel.Children[0];
                                if (container != null)
                                {
                                    container.NodeGraph.ShowDetail(entity.DettaglioDocumentoCorrente);
                                }
                            }
                        }, CancellationToken);
                    });
                }, CancellationToken);
            }
        }

        /// <summary>
        /// Empty in the base class; the override fills DettaglioDocumentoCorrente and calls back.
        /// </summary>
        protected virtual void OnExecuteNavigazioneDocumentiReadDocumentDetail(AbstractDocumentNavigationEntity entity, Action<ResultEntity> result)
        {
        }

        /// <summary>
        /// Arguments for saving or removing a grid's custom columns. DesignUIControl supplies the
        /// edited definitions, UIControl receives the refreshed ones, and the callbacks report
        /// success, failure and the new configuration.
        /// </summary>
        internal class GridCustomDefinitionParameters
        {
            public string ItemName { get; set; }

            public string PropertyPath { get; set; }

            public string UserName { get; set; }

            public IListBinding DesignUIControl { get; set; }

            public IListBinding UIControl { get; set; }

            public bool OpenDetailInModalWindow { get; set; }

            public ColumnDefinitions XamlColumnDefitions { get; set; }

            public GridServiceClient GridServiceClient { get; set; }

            public UserGridDefinitions userGridDefinitions { get; set; }

            public Action SaveCallback { get; set; }

            public Action<Exception> SaveExceptionCallback { get; set; }

            public Action<UserGridDefinitions> UpdateConfigDelegate { get; set; }

            public bool UnboundWindow { get; set; }

            public DataListViewCustomization DataListViewCustomization { get; set; }

            public Action<ResultEntity, Action<UserGridDefinitions>> AlternativeRefreshColumnDefinitions { get; set; }
        }

        #region Handler dei button relativi all'editing delle definizioni di colonna

        /// <summary>
        /// Compares each designer column by property name, case-insensitively, with the XAML
        /// definitions. A changed match is CustomExisting, an unchanged match Standard, and no
        /// match CustomNotExisting. Positions number from 1 in designer order. After the save,
        /// definitions are re-read or refreshed through the alternative delegate, applied to the
        /// live grid, and SaveCallback runs.
        /// </summary>
        internal void SaveGridCustomDefinition(List<string> userNameList, GridCustomDefinitionParameters parameters)
        {
            try
            {
                string propertyPath = parameters.PropertyPath;
                ColumnDefinitions xamlColumnDefitions = parameters.XamlColumnDefitions;
                ColumnDefinitions uiColumnDefinitions = parameters.DesignUIControl.GetCurrentColumnDefinitions();
                
                UserGridDefinitions userGridDefinitions = parameters.userGridDefinitions;
                UserGridSettings userGridSettings = userGridDefinitions.UserGridSettings.FirstOrDefault(a => a.PropertyPath == propertyPath);

                // A path with no stored settings gets a new Added row with no user name.
                if (userGridSettings == null)
                {
                    userGridSettings = new UserGridSettings()
                    {
                        ItemName = parameters.ItemName,
                        UserName = null,
                        PropertyPath = propertyPath,
                        OpenDetailInModalWindow = false,
                        State = EntityState.Added
                    };
                }
                userGridSettings.OpenDetailInModalWindow = parameters.OpenDetailInModalWindow;
                
                List<UserColumnDefinitionInfo> userColumnDefinitionInfoList = new List<UserColumnDefinitionInfo>();
                int position = 0;
                ChangeTypeEnum changeType = ChangeTypeEnum.NotSet;

                foreach (AbstractDefinition def in uiColumnDefinitions)
                {
                    changeType = ChangeTypeEnum.NotSet;

                    // Example: a designer column "Amount" matches a XAML column "amount"; a column
                    // added only in the designer finds no match.
                    AbstractDefinition xamlColumnDefinition = xamlColumnDefitions.FirstOrDefault(a => a.Property.ToLower() == def.Property.ToLower());
                    if (xamlColumnDefinition != null)
                    {
                        if (SomethingIsChangedOnDefinition(def, xamlColumnDefinition))
                            changeType = ChangeTypeEnum.CustomExisting;
                        else
                            changeType = ChangeTypeEnum.Standard;
                    }
                    else
                    {
                        changeType = ChangeTypeEnum.CustomNotExisting;
                    }

                    {
                        userColumnDefinitionInfoList.Add(new UserColumnDefinitionInfo()
                        {
                            ItemName = parameters.ItemName,
                            Position = ++position,
                            UserName = parameters.UserName,
                            PropertyPath = propertyPath,
                            Property = def.Property,
                            Type = GetColumnType(def),
                            IsVisible = def.Include,
                            Description = def.Description,
                            CharNumber = def.CharNumber,
                            IsReadOnly = def.IsReadOnly,
                            PixelWidth = def.PixelWidth,
                            FormatInfoName = GetFormatInfoName(def, xamlColumnDefinition),
                            EnumName = GetEnumName(def, xamlColumnDefinition),
                            ChangeType = changeType
                        });
                    }
                }

                SaveColumnDefinitions scv = new SaveColumnDefinitions()
                {
                    PropertyPath = propertyPath,
                    UserNameList = userNameList,
                    UserColumnDefinitionInfoList = userColumnDefinitionInfoList,
                    UserGridSettings = userGridSettings,
                    DataListViewCustomization = parameters.DataListViewCustomization
                };

                parameters.GridServiceClient.SaveColumnDefinition(
                    scv,
                    (ResultEntity result) =>
                    {
                        if (result.MessageList.HasErrors)
                        {
                            ShowUserMessage(new TextItem("Operazione fallita"), result.MessageList);
                            // Server-side errors are reported to the caller as a plain Exception
                            // after the messages are shown.
                            parameters.SaveExceptionCallback(new System.Exception());
                        }
                        else
                        {
                            if (parameters.AlternativeRefreshColumnDefinitions == null)
                            {
                                parameters.GridServiceClient.GetColumnDefinition(
                                    (UserGridDefinitions refreshedUserGridDefinition) =>
                                    {
                                        parameters.UpdateConfigDelegate(refreshedUserGridDefinition);

                                        // se l'UserGridSetting è valorizzato setto la proprietà di DATALIST con quel valore
                                        userGridSettings = refreshedUserGridDefinition.UserGridSettings.FirstOrDefault(a => a.PropertyPath == propertyPath);
                                        if (userGridSettings != null)
                                        {
                                            parameters.UIControl.OpenDetailInModalWindow = userGridSettings.OpenDetailInModalWindow;
                                        }
                                        else
                                        {
                                            parameters.UIControl.OpenDetailInModalWindow = false;
                                        }

                                        MessageList messages = new MessageList();
                                        // The refreshed definitions are applied to the live grid
                                        // before the final callback rebinds descriptors.
                                        WindowUtility.ApplyUserGridDefinitions(refreshedUserGridDefinition, parameters.UIControl, this, messages, false);
                                        GetColumnDefinitionCallback(propertyPath, parameters, refreshedUserGridDefinition, messages);
                                    },
                                    null
                                );
                            }
                            else
                            {
                                // The alternative path skips ApplyUserGridDefinitions and passes
                                // an empty message list; the delegate handles applying the
                                // definitions.
                                parameters.AlternativeRefreshColumnDefinitions?.Invoke(
                                    result,
                                    (UserGridDefinitions refreshedUserGridDefinition) =>
                                    {
                                        parameters.UpdateConfigDelegate(refreshedUserGridDefinition);

                                        // se l'UserGridSetting è valorizzato setto la proprietà di DATALIST con quel valore
                                        userGridSettings = refreshedUserGridDefinition.UserGridSettings.FirstOrDefault(a => a.PropertyPath == propertyPath);
                                        if (userGridSettings != null)
                                        {
                                            parameters.UIControl.OpenDetailInModalWindow = userGridSettings.OpenDetailInModalWindow;
                                        }

                                        GetColumnDefinitionCallback(propertyPath, parameters, refreshedUserGridDefinition, new MessageList());
                                    }
                                );
                            }
                        }
                    },
                    (Exception ex) =>
                    {
                        ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                        parameters?.SaveExceptionCallback?.Invoke(ex);
                    }
                );
            }
            catch (Exception ex)
            {
                ShowUserMessage(ex, null, DialogWindowMode.OnlyExternal);
                parameters.SaveExceptionCallback(ex);
            }
        }

        /// <summary>
        /// Bound windows rebind control descriptors to the new columns and show any errors as a
        /// warning. SaveCallback runs in every case.
        /// </summary>
        private void GetColumnDefinitionCallback(string propertyPath, GridCustomDefinitionParameters parameters, UserGridDefinitions refreshedUserGridDefinition, MessageList messages)
        {
            // se l'UserGridSetting è valorizzato setto la proprietà di DATALIST con quel valore
            UserGridSettings userGridSettings = refreshedUserGridDefinition.UserGridSettings.FirstOrDefault(a => a.PropertyPath == propertyPath);
            if (userGridSettings != null)
            {
                parameters.UIControl.OpenDetailInModalWindow = userGridSettings.OpenDetailInModalWindow;
            }

            if (!parameters.UnboundWindow)
            {
                WindowUtility.BoundControlDescriptorOnColumnDefinition(parameters.UIControl, messages);
                if (messages.HasErrors)
                {
                    ShowUserMessage(new TextItem("Attenzione"), messages);
                }
            }

            parameters.SaveCallback();
        }

        /// <summary>
        /// Compares description, character count, visibility, read-only flag and pixel width. The
        /// format name counts only when both definitions are numeric.
        /// </summary>
        private bool SomethingIsChangedOnDefinition(AbstractDefinition first, AbstractDefinition second)
        {
            bool changed = (first.Description != second.Description) ||
                (first.CharNumber != second.CharNumber) ||
                (first.Include != second.Include) ||
                (first.IsReadOnly != second.IsReadOnly) ||
                (first.PixelWidth != second.PixelWidth);

            AbstractNumericDefinition afirst = first as AbstractNumericDefinition;
            if (afirst != null)
            {
                AbstractNumericDefinition asecond = second as AbstractNumericDefinition;
                if (asecond != null)
                {
                    changed = changed ||
                              (afirst.FormatInfoName != asecond.FormatInfoName);
                }
            }

            return changed;
        }

        /// <summary>
        /// Four definition types map to differently named members. Any other type name must equal a
        /// ColumnType member, or Enum.Parse throws ArgumentException.
        /// </summary>
        ColumnType GetColumnType(AbstractDefinition cd)
        {
            if (cd.GetType().Name == "GraphicComboDefinition")
                return ColumnType.GraphComboColumn;

            if (cd.GetType().Name == "ModalDefinition")
                return ColumnType.ModalDefinition;

            if (cd.GetType().Name == "SelectDefinition")
                return ColumnType.SelectColumn;

            if (cd.GetType().Name == "TimeDefinition")
                return ColumnType.TimeDefinition;

            return (ColumnType)Enum.Parse(typeof(ColumnType), cd.GetType().Name);
        }

        /// <summary>
        /// Returns the new definition's format name when it is numeric and the name is not empty;
        /// otherwise null.
        /// </summary>
        string GetFormatInfoName(AbstractDefinition newDef, AbstractDefinition oldDef)
        {
            AbstractNumericDefinition ancdef = newDef as AbstractNumericDefinition;
            if (ancdef != null)
            {
                if (!string.IsNullOrEmpty(ancdef.FormatInfoName))
                    return ancdef.FormatInfoName;
            }

            return null;
        }

        /// <summary>
        /// For combo definitions the new enum name wins; the XAML combo's name is used when the new
        /// one is null.
        /// </summary>
        string GetEnumName(AbstractDefinition newDef, AbstractDefinition oldDef)
        {
            ComboDefinition combo = newDef as ComboDefinition;
            if (combo != null)
            {
                ComboDefinition comboOld = oldDef as ComboDefinition;
                if (comboOld != null)
                    return combo.EnumName ?? comboOld.EnumName;
                else
                    return combo.EnumName;
            }

            return null;
        }

        /// <summary>
        /// Rimozione di una definizione di colonna custom su database
        /// </summary>
        /// <param name="parameters"></param>
        internal void RemoveGridCustomDefinition(GridCustomDefinitionParameters parameters)
        {
            // Clears the live grid's override first, then deletes the stored definitions for the
            // path and user, and refreshes as a save does. Server errors show a message without
            // calling SaveExceptionCallback; only exceptions thrown here reach it.
            string propertyPath;
            try
            {
                propertyPath = parameters.PropertyPath;
                parameters.UIControl.OverrideColumnDefinitions = null;

                parameters.GridServiceClient.ClearColumnDefintions(
                    propertyPath,
                    parameters.UserName,
                    (ResultEntity result) =>
                    {
                        if (result.MessageList.HasErrors)
                        {
                            ShowUserMessage(new TextItem("Errore"), result.MessageList);
                        }
                        else
                        {
                            if (parameters.AlternativeRefreshColumnDefinitions == null)
                            {
                                parameters.GridServiceClient.GetColumnDefinition(
                                    (UserGridDefinitions refreshedUserGridDefinition) =>
                                    {
                                        parameters.UpdateConfigDelegate(refreshedUserGridDefinition);

                                        // se l'UserGridSetting è valorizzato setto la proprietà di DATALIST con quel valore
                                        UserGridSettings userGridSettings = refreshedUserGridDefinition.UserGridSettings.FirstOrDefault(a => a.PropertyPath == propertyPath);
                                        if (userGridSettings != null)
                                        {
                                            parameters.UIControl.OpenDetailInModalWindow = userGridSettings.OpenDetailInModalWindow;
                                        }

                                        MessageList messages = new MessageList();
                                        WindowUtility.ApplyUserGridDefinitions(refreshedUserGridDefinition, parameters.UIControl, this, messages, false);
                                        GetColumnDefinitionCallback(propertyPath, parameters, refreshedUserGridDefinition, messages);
                                    },
                                    null
                                );
                            }
                            else
                            {
                                parameters.AlternativeRefreshColumnDefinitions?.Invoke(
                                    result,
                                    (UserGridDefinitions refreshedUserGridDefinition) =>
                                    {
                                        parameters.UpdateConfigDelegate(refreshedUserGridDefinition);

                                        // se l'UserGridSetting è valorizzato setto la proprietà di DATALIST con quel valore
                                        UserGridSettings userGridSettings = refreshedUserGridDefinition.UserGridSettings.FirstOrDefault(a => a.PropertyPath == propertyPath);
                                        if (userGridSettings != null)
                                        {
                                            parameters.UIControl.OpenDetailInModalWindow = userGridSettings.OpenDetailInModalWindow;
                                        }

                                        GetColumnDefinitionCallback(propertyPath, parameters, refreshedUserGridDefinition, new MessageList());
                                    }
                                );
                            }
                        }
                    },
                    null
                );
            }
            catch (Exception ex)
            {
                parameters.SaveExceptionCallback(ex);
            }
        }

        /// <summary>
        /// Moves the service call onto a worker thread; the callbacks run wherever the client
        /// invokes them.
        /// </summary>
        internal void GetUserGridSettings(GridServiceClient gridServiceClient, string propertyPath, Action<Dictionary<string, UserGridDefinitions>> callback, Action<Exception> exceptionCallback)
        {
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                gridServiceClient.GetUserGridSettings(propertyPath, callback, exceptionCallback);
            }, CancellationToken);
        }

        #endregion

        #region Handler per le operazione che evidenziano singole zone dell'applicazione

        /// <summary>
        /// Dims everything except one element. A second call reuses the existing shape and only
        /// moves the hole. The shape spans every row and column of the window grid, so it covers
        /// the whole window. Does nothing without the grid or an item.
        /// </summary>
        public void WrapUpExcept(FrameworkElement item)
        {
            DispatcherExt.SafeInvoke(Dispatcher, () =>
            {
                if (mWindowGrid != null && item != null)
                {
                    if (mCoverShape != null)
                    {
                        mCoverShape.Data = DefineCoverHoleGeometry(item);
                        mItemNotCovered = item;
                        return;
                    }

                    Path coverArea = new Path()
                    {
                        Data = DefineCoverHoleGeometry(item),
                        Fill = ControlTheme.ThemedResources.OverlayBackground,
                        Opacity = 0.3
                    };

                    if (mWindowGrid.ColumnDefinitions.Count > 0)
                        Grid.SetColumnSpan(coverArea, mWindowGrid.ColumnDefinitions.Count);

                    if (mWindowGrid.RowDefinitions.Count > 0)
                        Grid.SetRowSpan(coverArea, mWindowGrid.RowDefinitions.Count);

                    coverArea.RenderTransform = new TranslateTransform(0, 0);

                    // Inserting at the overlay's index places the shape just beneath it, so modal
                    // overlays still cover it. Without an overlay it goes on top.
                    int index = mWindowGrid.Children.IndexOf(mOverlayArea);
                    if (index == -1)
                        index = mWindowGrid.Children.Count;

                    mWindowGrid.Children.Insert(index, coverArea);
                    mItemNotCovered = item;
                    mCoverShape = coverArea;
                }
            }, CancellationToken);
        }

        /// <summary>
        /// Crea un buco in corrispondenza del'elemento
        /// </summary>
        /// <param name="item">Elemeto target</param>
        /// <returns>Geometria con buco</returns>
        private CombinedGeometry DefineCoverHoleGeometry(FrameworkElement item)
        {
            // Starts from the grid's full rectangle and removes a band as tall as the first row,
            // leaving the top strip lit. It then cuts out the element's box at its position
            // relative to the grid. Example: grid 1000x700, first row 120 high, element 300x200 at
            // (100,200) dims y 120 to 700 except x 100 to 400, y 200 to 400. The grid needs at
            // least one row definition.
            Size itemSize = item.RenderSize;
            Point itemTopLeftPosition = item.TransformToVisual(mWindowGrid).Transform(new Point());
            Size finestraSize = new Size(mWindowGrid.RenderSize.Width, mWindowGrid.RenderSize.Height);

            CombinedGeometry myCombinedGeometry =
            new CombinedGeometry(
                GeometryCombineMode.Exclude,
                new RectangleGeometry(new System.Windows.Rect(finestraSize)),
                    new RectangleGeometry(new System.Windows.Rect(new Size(mWindowGrid.ActualWidth, mWindowGrid.RowDefinitions[0].ActualHeight)))
                );

            myCombinedGeometry = new CombinedGeometry(
                GeometryCombineMode.Exclude,
                myCombinedGeometry,
                new RectangleGeometry(new System.Windows.Rect(itemTopLeftPosition, new Size(itemSize.Width, itemSize.Height))));

            return myCombinedGeometry;
        }

        /// <summary>
        /// Removes the shape and returns focus to the element that stayed lit. mItemNotCovered
        /// stays set, but AdjustDetailCoverSize needs both fields, so it stops moving anything.
        /// </summary>
        public void UnwrapItem()
        {
            DispatcherExt.SafeInvoke(Dispatcher, () =>
            {
                if (mCoverShape != null)
                {
                    mWindowGrid.Children.Remove(mCoverShape);
                }
                mCoverShape = null;

                if (mItemNotCovered != null)
                {
                    mItemNotCovered.Focus();
                }

                CommandManager.InvalidateRequerySuggested();
            }, CancellationToken);
        }

        /// <summary>
        /// Every resize recomputes the hole so it stays over the element.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            AdjustDetailCoverSize();
        }

        private void AdjustDetailCoverSize()
        {
            DispatcherExt.SafeInvoke(Dispatcher, () =>
            {
                if (mCoverShape != null && mItemNotCovered != null)
                    mCoverShape.Data = DefineCoverHoleGeometry(mItemNotCovered);
            }, CancellationToken);
        }
        #endregion

        #region Handler dei button per l'editing delle formattazioni condizionali

        /// <summary>
        /// Saves only when the editor closed with a true ChildResult; a cancel, or no result, saves
        /// nothing and the callback is not called.
        /// </summary>
        internal void ShowConditionalFormattingEditor(GridServiceClient serviceClient, string propertyPath, IListBinding condFormList, List<UserFormatCondition> usrFormatConditions, Action<List<UserFormatCondition>> callback, Action<Exception> exceptionCallback)
        {
            ConditionalFormattingEditor condFormEditor = new ConditionalFormattingEditor() { CancellationToken = CancellationToken };

            condFormEditor.Init(serviceClient, propertyPath, condFormList, usrFormatConditions);

            ShowChildWindowAsync(condFormEditor,
                () =>
                {
                    if (condFormEditor.ParentContainer.ChildResult.HasValue)
                    {
                        if (condFormEditor.ParentContainer.ChildResult.Value)
                        {
                            serviceClient.SaveFormatCondition(propertyPath, condFormEditor.Result.UserList, condFormEditor.Result.Conditions, (dbConditions) =>
                            {
                                // Nel caso in cui siano state eliminate le condizioni, non eseguo l'init per evitare la lettura dal DB delle condizioni
                                if (condFormEditor.FormatConditionsDeleted)
                                {
                                    // After deletions the editor's own conditions are applied
                                    // directly. Otherwise the conditions returned by the save are
                                    // applied.
                                    condFormList.SetOverrideFormatConditions(condFormEditor.Result.Conditions);
                                }
                                else
                                {
                                    WindowUtility.AppyUserFormatConditions(dbConditions, condFormList, propertyPath);
                                }

                                callback(dbConditions);
                            }, ServiceExceptionHandler);
                        }
                    }
                }, ServiceExceptionHandler);
        }
        #endregion

        #region Handler per browsing code
        /// <summary>
        /// Opens the code browser as a dialog. The callback gets the selected row and false, or
        /// null and true when nothing was chosen. Focus returns to the bound control that had it,
        /// and the Owner link is dropped at close.
        /// </summary>
        internal void ShowCodeBrowserAsync(CodeConfig codeConfig, CodePagerSource pagerSource, string description, Action<DataRow, bool> callback, DataParameter valueToSelect, Action<Exception> exceptionCallback)
        {
            DispatcherExt.SafeInvoke(Dispatcher, () =>
            {
                CodeViewList codeViewList = new CodeViewList();
                codeViewList.Owner = this;
                codeViewList.ValueToSelect = valueToSelect;
                codeViewList.CodeConfig = codeConfig;
                codeViewList.PagerSource = pagerSource;
                // The browser sizes itself from this window, and CoreShowOtherWindow leaves its
                // size alone.
                codeViewList.PredictSize(this);

                IInputElement focusAtClose = null;

                IControlBinding focus = Keyboard.FocusedElement as IControlBinding;
                if (focus != null)
                {
                    focusAtClose = focus as IInputElement;
                }

                ShowChildWindowAsync(codeViewList, () =>
                {
                    codeViewList.Owner = null;
                    if (codeViewList.SelectedRow == null)
                    {
                        callback(null, true);
                    }
                    else
                    {
                        callback(codeViewList.SelectedRow, false);
                    }

                    if (focusAtClose != null)
                    {
                        FocusManager.SetFocusedElement(this, focusAtClose);
                    }
                }, exceptionCallback);
            }, mCTS.Token);
        }
        #endregion

        /// <summary>
        /// A missing flag means false; a stored value must be a bool for the cast to succeed.
        /// </summary>
        internal bool IsConfigurator()
        {
            object isConfigObj = UserContext.Current.GetData("IsConfigurator");
            if (isConfigObj == null)
                return false;

            return (bool)isConfigObj;
        }

        /// <summary>
        /// Script_ keys, and a CtrlShowModal whose first parameter is "ScriptChooseParent", go to a
        /// script editor wrapper created on first use. Because &amp;&amp; binds tighter than ||,
        /// any Script_ key qualifies whatever its parameters.
        /// </summary>
        object OnScriptEditorCommands(IUICommand command)
        {
            if (command.Key.StartsWith("Script_") || command.Key == "CtrlShowModal" && Convert.ToString(((object[])command.Params)[0]) == "ScriptChooseParent")
            {
                if (mScriptEditorWrapper == null)
                    mScriptEditorWrapper = new ScriptEditorWrapper(this, GetScriptServiceClient(), CancellationToken);

                return mScriptEditorWrapper.Execute(command);
            }
            return null;
        }

        /// <summary>
        /// Returns null in the base class; the wrapper receives whatever a subclass supplies.
        /// </summary>
        protected virtual ScriptServiceClient GetScriptServiceClient()
        {
            return null;
        }

        /// <summary>
        /// Without a script wrapper there are no script hooks, so the result is false.
        /// </summary>
        internal bool RecursiveScriptOnInitGrid(IListBinding listBinding = null)
        {
            if (mScriptEditorWrapper != null)
                return mScriptEditorWrapper.RecursiveScriptOnInitGrid(listBinding);
            return false;
        }

        /// <summary>
        /// Without a script wrapper the definitions come back unchanged.
        /// </summary>
        internal ColumnDefinitions OrderNewScriptColumnInfo(IListBinding ctrl, List<UserColumnDefinitionInfo> userDefinitions, ColumnDefinitions definitions)
        {
            if (mScriptEditorWrapper != null)
            {
                return mScriptEditorWrapper.OrderNewScriptColumnInfo(ctrl, userDefinitions, definitions);
            }
            return definitions;
        }

        /// <summary>
        /// Returns null in the base class; subclasses that use templates return their
        /// configuration.
        /// </summary>
        internal virtual ITemplateConfig GetTemplateConfig()
        {
            return null;
        }

        #region IItemWindow Membri di

        /// <summary>
        /// The explicit interface property reads and writes Window.Icon.
        /// </summary>
        ImageSource IItemWindow.Icon
        {
            get { return Icon; }
            set { Icon = value; }
        }

        #endregion
    }
}
