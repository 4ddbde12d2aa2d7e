/*
 * One content panel of an ESAccordion, paired with a DynamicContentItem that its IEnumItem members
 * delegate to. Selecting the panel shows it and pushes the selection into DynamicInfo; deselecting
 * collapses it. A selected panel without content asks the accordion to register content, while one
 * with content runs its binding action routine once, gated by the first-show flag.
 */
using Pellarex.EstroAF.Core;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Pellarex.EstroAF.WPF
{
    public class ESAccordionItem : ContentControl, IEnumItem, IDisposable
    {
        public ESAccordionItem()
        {
            DefaultStyleKey = typeof(ESAccordionItem);
        }

        /// <summary>
        /// IEnumItem members delegate to this, so it must be set before they are called.
        /// </summary>
        public DynamicContentItem DynamicInfo { get; set; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public ESAccordion Accordion { get; set; }

        internal void EnsureVisualState()
        {
            if (!IsInitialized || Accordion == null)
                return;

            Opacity = IsEnabled ? 1 : 0.5;

            EnsureForeground();
        }

        /// <summary>
        /// Selection may be set before the template exists, so visibility and the content or
        /// first-show step are applied again here.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (!WpfUtility.IsDesignMode(this))
            {
                Visibility = IsSelected ? Visibility.Visible : Visibility.Collapsed;
                if (IsSelected && Accordion != null)
                {
                    if (Content == null)
                    {
                        Accordion.RegisterContent(this);
                    }
                    else
                    {
                        if (ESAccordionElement.GetRunBindingActionRoutineOnFirstShow(this))
                        {
                            ESAccordionElement.SetRunBindingActionRoutineOnFirstShow(this, false);
                            Accordion.RunBindingActionRoutine(this);
                        }
                    }
                }
            }
            EnsureVisualState();
        }

        private void EnsureForeground()
        {
        }

        #region IEnumItem Members
        object IEnumItem.Get(string propertyName)
        {
            return ((IEnumItem)DynamicInfo).Get(propertyName);
        }

        void IEnumItem.Set(string propertyName, object value)
        {
            ((IEnumItem)DynamicInfo).Set(propertyName, value);
        }

        int IEnumItem.SearchValue
        {
            get { return ((IEnumItem)DynamicInfo).SearchValue; }
        }

        string IEnumItem.SearchName
        {
            get { return ((IEnumItem)DynamicInfo).SearchName; }
        }
        #endregion

        #region IsSelected Dependency Property
        /// <summary>
        /// Identifies the IsSelected dependency property.
        /// </summary>
        /// <value>The identifier.</value>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(ESAccordionItem),
                new FrameworkPropertyMetadata(false,
                    new PropertyChangedCallback(OnIsSelectedPropertyChanged)));

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>
        /// DynamicInfo is updated first so the accordion's weak listener can move the header
        /// selection. Content registration happens even before the item is loaded, but the
        /// first-show routine waits for IsLoaded because OnApplyTemplate covers the not-yet-loaded
        /// case.
        /// </summary>
        private static void OnIsSelectedPropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            bool newValue = (bool)e.NewValue;
            ESAccordionItem element = (ESAccordionItem)d;
            if (element.DynamicInfo != null)
                element.DynamicInfo.IsSelected = newValue;

            element.Visibility = newValue ? Visibility.Visible : Visibility.Collapsed;

            // If this accordion item has the item isselected set to true and It doesnt have any content then we need to call the DoAction command
            if (newValue == true && element.Content == null)
            {
                element.Accordion?.RegisterContent(element);
            }
            else if (newValue == true && element.IsLoaded && element.Accordion != null
                && ESAccordionElement.GetRunBindingActionRoutineOnFirstShow(element))
            {
                ESAccordionElement.SetRunBindingActionRoutineOnFirstShow(element, false);
                element.Accordion.RunBindingActionRoutine(element);
            }
        }
        #endregion

        /// <summary>
        /// [IDisposable]
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose();
        }

        protected virtual void Dispose()
        {
            // Bindings and event handlers are removed and the accordion link is cleared before the
            // template is released.
            BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);

            this.Accordion = null;

            // 컨트롤 템플릿 LookedUp 재참조가 가급적 없도록 node
            this.Template = null;
        }
    }
}
