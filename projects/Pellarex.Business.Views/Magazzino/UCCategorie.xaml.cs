/*
 * A two-list browser: a category list and a list of articles for the chosen category. Picking a
 * category stores it in CategoriaSelezionata, clears the ArticoliPerCategoria property and raises
 * the bubbling CategoriaSelected event. Picking an article stores it in ArticoloSelezionato and
 * raises ArticoloSelected. When the template is applied, the first category is selected, waiting
 * for the list's item containers if they are not yet generated. That selection goes through the
 * same handler and so raises CategoriaSelected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Interaction logic for UCCategorie.xaml
    /// </summary>
    public partial class UCCategorie:UserControl,IDisposable
    {
		public UCCategorie()
		{
			InitializeComponent();
		}

        #region DependencyProperties
        /// <summary>
        /// Both routed events bubble, so a parent element can handle them without a direct
        /// reference to this control.
        /// </summary>
        public static readonly RoutedEvent CategoriaSelectedEvent = EventManager.RegisterRoutedEvent("CategoriaSelected", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UCCategorie));
        public static readonly RoutedEvent ArticoloSelectedEvent = EventManager.RegisterRoutedEvent("ArticoloSelected", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UCCategorie));
        /// <summary>
        /// Neither dependency property has a change callback; the XAML lists presumably bind to
        /// them, and the code here only writes ArticoliPerCategoria.
        /// </summary>
        public static readonly DependencyProperty CategorieProperty = DependencyProperty.Register("Categorie", typeof(IEnumerable), typeof(UCCategorie), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty ArticoliPerCategoriaProperty = DependencyProperty.Register("ArticoliPerCategoria", typeof(IEnumerable), typeof(UCCategorie), new FrameworkPropertyMetadata(null));
        #endregion DependencyProperties

        #region Properties
        public event RoutedEventHandler CategoriaSelected
        {
            add { AddHandler(CategoriaSelectedEvent, value); }
            remove { RemoveHandler(CategoriaSelectedEvent, value); }
        }
        public event RoutedEventHandler ArticoloSelected
        {
            add { AddHandler(ArticoloSelectedEvent, value); }
            remove { RemoveHandler(ArticoloSelectedEvent, value); }
        }
        public IEnumerable Categorie
        {
            get { return (IEnumerable)GetValue(CategorieProperty); }
            set { SetValue(CategorieProperty, value); }
        }
        /// <summary>
        /// Plain properties set just before the matching routed event is raised, so handlers read
        /// them from the event source.
        /// </summary>
        public CategoriaArticoloPV CategoriaSelezionata { get; set; }
        public RigaArticoloPV ArticoloSelezionato { get; set; }
        public IEnumerable ArticoliPerCategoria
        {
            get { return (IEnumerable)GetValue(ArticoliPerCategoriaProperty); }
            set { SetValue(ArticoliPerCategoriaProperty, value); }
        }
        #endregion Properties
        #region HandlerS
        private void LbxCategorie_SelectionChanged(object sender, RoutedEventArgs e)
		{
			CategoriaArticoloPV categoria = lbxCategorie.SelectedItem as CategoriaArticoloPV;
			// Ignores selections that are not a CategoriaArticoloPV, including a null selection.
			if (categoria != null)
			{
                // Set before raising so handlers read the new category here. SetCurrentValue below
                // clears the list without removing a binding on ArticoliPerCategoria, before the
                // handlers load the articles of the new category.
                CategoriaSelezionata = categoria;
                //reset the articoli per categoria
                this.SetCurrentValue(UCCategorie.ArticoliPerCategoriaProperty, null);
                RaiseEvent(new RoutedEventArgs(CategoriaSelectedEvent));
            }        
        }
        private void LbxArticoli_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
			RigaArticoloPV articolo = lbxArticoli.SelectedItem as RigaArticoloPV;
			// A null selection, as caused by UnselectArticoli, raises nothing and leaves
			// ArticoloSelezionato holding the previous article.
			if (articolo != null)
			{
                ArticoloSelezionato = articolo;
                RaiseEvent(new RoutedEventArgs(ArticoloSelectedEvent));
            }   
        }
        #endregion HandlerS
        #region Metodi
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Selecting the first category at this point makes the initial category event fire
            // without user input.
            EnsureFirstItemSelected();
        }
        private void EnsureFirstItemSelected()
        {
            // Check to see if the first item is generated.
            if (lbxCategorie.ItemContainerGenerator.ContainerFromIndex(0) is ListBoxItem firstItem)
            {
                // Setting IsSelected fires the category selection handler, which raises
                // CategoriaSelected.
                firstItem.IsSelected = true;
            }
            else
            {
                // Wait for the item containers to be generated, and then select the first one.
                lbxCategorie.ItemContainerGenerator.StatusChanged += lbxCategorie_ItemContainerGenerator_StatusChanged;
            }
        }
        private void lbxCategorie_ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if (lbxCategorie.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
            {
                // Unsubscribes before retrying so the handler runs once per wait. With no
                // categories, the retry finds no container and subscribes again for the next
                // generation.
                lbxCategorie.ItemContainerGenerator.StatusChanged -= lbxCategorie_ItemContainerGenerator_StatusChanged;
                EnsureFirstItemSelected();
            }
        }
        public void UnselectArticoli()
		{
			// Clears the article selection; the handler above ignores the resulting null, so no
			// event is raised.
			this.lbxArticoli.SelectedIndex = -1;
        }
        #endregion Metodi

        public void Dispose()
        {
            // Removing the StatusChanged handler stops a pending first-item wait from firing after
            // disposal.
            this.lbxCategorie.ItemContainerGenerator.StatusChanged -= lbxCategorie_ItemContainerGenerator_StatusChanged;
            this.lbxCategorie.SelectionChanged -= LbxCategorie_SelectionChanged;
            this.lbxArticoli.SelectionChanged -= new SelectionChangedEventHandler(LbxArticoli_SelectionChanged);
        }
    }
}
