/*
 * Selector base that keeps the IsSelected flag of its generated containers in step with the
 * selection and gives subclasses hooks to restyle the list and each item. Selection changes are
 * pushed to containers of type SelectableItemBase, and then every realized container is passed to
 * OnEnsureVisualStateOnItem. If a container is not generated yet, the walk stops and resumes from
 * the generator's StatusChanged event once containers exist. Foreground falls back to the value
 * captured at initialization or to the theme font color, while design mode uses fixed styling
 * instead.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media;

namespace Pellarex.EstroAF.WPF.Core
{
    public class SelectableListBase : Selector, IDisposable
    {
        private bool disposedValue;
        /// <summary>
        /// Foreground as it stood after initialization, so EnsureVisualState can restore it if
        /// Foreground later becomes null.
        /// </summary>
        private Brush mXamlForeground = null;

        public SelectableListBase()
        {
            this.IsSynchronizedWithCurrentItem = true;
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // OnInitialized runs after XAML attributes are applied, so this captures a Foreground
            // set in markup.
            mXamlForeground = this.Foreground;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            this.EnsureVisualState();
            WpfUtility.IsDesignMode(this);
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            // Items whose container is not generated, or is not a SelectableItemBase, are skipped
            // here; ItemContainerGenerator_StatusChanged marks the selected item once containers
            // exist.
            foreach (object i in e.AddedItems)
            {
                SelectableItemBase uiItem = this.ItemContainerGenerator.ContainerFromItem(i) as SelectableItemBase;
                if (uiItem != null)
                {
                    uiItem.IsSelected = true;
                }
            }
            foreach (object i in e.RemovedItems)
            {
                SelectableItemBase uiItem = this.ItemContainerGenerator.ContainerFromItem(i) as SelectableItemBase;
                if (uiItem != null)
                {
                    uiItem.IsSelected = false;
                }
            }

            this.EnsureVisualStateOnItems();
        }

        private void EnsureVisualState()
        {
            if(!WpfUtility.IsDesignMode(this))
            {
                if(this.Foreground == null)
                {
                    // The captured markup value is tried first, then the theme font color.
                    if(mXamlForeground == null)
                    {
                        this.Foreground = ControlTheme.ThemedResources.FontColor;
                    }
                    else
                    {
                        this.Foreground = mXamlForeground;
                    }
                }

                this.EnsureVisualStateOnItems();
            }
            else
            {
                // Design mode uses fixed values and skips the per-item pass.
                this.Foreground = Brushes.Black;
                this.FontSize = 24;
            }

            this.OnEnsureVisualState();
        }

        protected virtual void OnEnsureVisualState()
        {

        }

        protected void EnsureVisualStateOnItems()
        {
            if (!WpfUtility.IsDesignMode(this))
            {
                // The loop stops at the first item without a SelectableItemBase container, so
                // later items wait for the next pass. Removing the handler before adding it keeps
                // this path from subscribing more than once, however often it runs.
                foreach (object i in this.Items)
                {
                    SelectableItemBase uiItem = this.ItemContainerGenerator.ContainerFromItem(i) as SelectableItemBase;
                    if(uiItem != null)
                    {
                        OnEnsureVisualStateOnItem(uiItem);
                    }
                    else
                    {
                        this.ItemContainerGenerator.StatusChanged -= this.ItemContainerGenerator_StatusChanged;
                        this.ItemContainerGenerator.StatusChanged += this.ItemContainerGenerator_StatusChanged;

                        break;
                    }
                }
            }
        }

        protected virtual void OnEnsureVisualStateOnItem(SelectableItemBase uiItem)
        {

        }

        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            // Acts only once containers are generated. The handler then removes itself, and the
            // EnsureVisualStateOnItems call below may subscribe it again if some item still lacks
            // a container.
            if(this.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                this.ItemContainerGenerator.StatusChanged -= this.ItemContainerGenerator_StatusChanged;

                // Only the single SelectedItem is marked here, because OnSelectionChanged may have
                // run before its container existed.
                if(this.SelectedItem != null)
                {
                    SelectableItemBase uiItem = this.ItemContainerGenerator.ContainerFromItem(this.SelectedItem) as SelectableItemBase;
                    if(uiItem != null)
                    {
                        uiItem.IsSelected = true;
                    }
                }

                EnsureVisualStateOnItems();
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls run OnDispose only once; subclasses release
            // resources by overriding OnDispose rather than this method.
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    OnDispose();
                }

                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void OnDispose()
        {

        }
    }
}
