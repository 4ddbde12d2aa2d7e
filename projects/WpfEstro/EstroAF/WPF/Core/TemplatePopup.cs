/*
 * Popup that hosts a SelectTemplateUC and opens below a named button of its window. When loaded it
 * looks up SourceElementName in the window's control template, hooks that button and uses it as
 * placement target. Each opening reloads the templates from the window's template configuration
 * and focuses the search box. Picking a template in the list closes the popup and passes the
 * entity to SelectTemplateDelegate.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Pellarex.EstroAF.WPF.Core
{
    public class TemplatePopup : Popup, IDisposable
    {
        private bool mDisposedValue;
        private UIElement mSourceElement;
        private SelectTemplateUC mTemplatesUC;

        /// <summary>
        /// Called with the chosen template after IsOpen has been set to false.
        /// </summary>
        public Action<TemplateEntity> SelectTemplateDelegate { get; set; }
        /// <summary>
        /// Looked up once, when the popup loads; changing it afterwards has no effect.
        /// </summary>
        public string SourceElementName { get; set; }

        public TemplatePopup()
        {
            // StaysOpen false lets a click outside close the popup, which then runs OnClosed.
            StaysOpen = false;
            Width = 600;
            Height = 400;
            Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            VerticalOffset = 4;
        }

        public void RefreshTemplates()
        {
            mTemplatesUC.RefreshTemplates();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            if (!WpfUtility.IsDesignMode(this))
            {
                mTemplatesUC = new SelectTemplateUC();
                Child = mTemplatesUC;
                Loaded += TemplatePopup_Loaded;
                // Listens for SelectionChanged bubbling up from the hosted control; events already
                // marked handled, such as the rebinding change SelectTemplateUC suppresses, are
                // not delivered.
                AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(TemplateSelection));
            }
        }

        private void TemplateSelection(object sender, SelectionChangedEventArgs e)
        {
            // Only a DoubleViewList selection with at least one added item counts as a choice, and
            // the first added item is used if it is a TemplateEntity.
            if (e.OriginalSource is DoubleViewList && e.AddedItems.Count > 0)
            {
                TemplateEntity templateEntity = e.AddedItems[0] as TemplateEntity;
                if (templateEntity != null)
                {
                    IsOpen = false;
                    SelectTemplateDelegate?.Invoke(templateEntity);
                }
            }
        }

        /// <summary>
        /// Re-enables the toggle disabled in SourceBtn_Checked and unchecks it so the next check
        /// opens the popup again; unchecking does not raise Checked.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            ToggleButton tgl = mSourceElement as ToggleButton;
            if (tgl != null)
            {
                tgl.IsEnabled = true;
                tgl.IsChecked = false;
            }
        }

        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);
            // Templates are fetched and focus is set only when the popup sits in a WindowBase;
            // assigning Templates makes SelectTemplateUC rebuild its list and tabs on every
            // opening.
            WindowBase wb = Window.GetWindow(this) as WindowBase;
            if (wb != null)
            {
                ITemplateConfig templateConfig = wb.GetTemplateConfig();
                mTemplatesUC.Templates = templateConfig.Templates;
                mTemplatesUC.searchCtrl.Focus();
            }
        }

        private void TemplatePopup_Loaded(object sender, RoutedEventArgs e)
        {
            //Find And Bind el element
            Loaded -= TemplatePopup_Loaded;
            // The handler removed itself above, so this lookup runs once. FindName searches the
            // window's control template with the window as templated parent; if no UIElement is
            // found the popup stays unbound.
            if (!string.IsNullOrEmpty(SourceElementName))
            {
                WindowBase wb = Window.GetWindow(this) as WindowBase;
                if (wb != null)
                {
                    UIElement sourceElement = wb.Template.FindName(SourceElementName, wb) as UIElement;
                    if (sourceElement != null)
                    {
                        AddHandlerToSourceElement(sourceElement);
                        mSourceElement = sourceElement;
                        PlacementTarget = mSourceElement;
                    }
                }
            }
        }

        /// <summary>
        /// ToggleButton is tested first because it also derives from ButtonBase; the return keeps a
        /// toggle from also getting a Click handler, so it opens only on Checked. Other element
        /// types get no handler.
        /// </summary>
        private void AddHandlerToSourceElement(UIElement sourceElement)
        {
            ToggleButton toggBtn = sourceElement as ToggleButton;
            if (toggBtn != null)
            {
                toggBtn.Checked += SourceBtn_Checked;
                return;
            }

            ButtonBase btn = sourceElement as ButtonBase;
            if (btn != null)
            {
                btn.Click += SourceBtn_Click;
                return;
            }
        }

        /// <summary>
        /// Tries both handler types without returning early; removing a handler that was never
        /// added has no effect.
        /// </summary>
        private void RemoveHandlerToSourceElement(UIElement sourceElement)
        {
            ToggleButton toggBtn = sourceElement as ToggleButton;
            if (toggBtn != null)
            {
                toggBtn.Checked -= SourceBtn_Checked;
            }

            ButtonBase btn = sourceElement as ButtonBase;
            if (btn != null)
            {
                btn.Click -= SourceBtn_Click;
            }
        }

        /// <summary>
        /// The toggle is disabled while the popup is open, so it cannot be clicked again until
        /// OnClosed restores it.
        /// </summary>
        private void SourceBtn_Checked(object sender, RoutedEventArgs e)
        {
            IsOpen = true;
            ((ToggleButton)mSourceElement).IsEnabled = false;
        }

        private void SourceBtn_Click(object sender, RoutedEventArgs e)
        {
            IsOpen = true;
        }

        /// <summary>
        /// Escape closes the popup unless a child has already handled the key.
        /// </summary>
        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            base.OnPreviewKeyUp(e);

            if ((!e.Handled) && (e.Key == Key.Escape) && IsOpen)
            {
                IsOpen = false;
            }
        }

        /// <summary>
        /// Cleanup runs only when a source element was bound: it removes the routed handler and the
        /// source button handlers, then disposes the hosted control. A second call does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!mDisposedValue)
            {
                if (disposing)
                {
                    if (mSourceElement != null)
                    {
                        RemoveHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(TemplateSelection));
                        RemoveHandlerToSourceElement(mSourceElement);
                        mSourceElement = null;
                        mTemplatesUC.Dispose();
                    }
                }
                mDisposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }

}
