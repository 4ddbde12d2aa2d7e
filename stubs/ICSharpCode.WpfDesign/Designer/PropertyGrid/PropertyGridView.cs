// Stand-in for ICSharpCode.WpfDesign.Designer.PropertyGrid.PropertyGridView (ICSharpCode WpfDesigner,
// not served by any package registry): the control that shows the property grid of the selected
// items, one row per property with its name and its editor.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ICSharpCode.WpfDesign.Designer.PropertyGrid
{
    public class PropertyGridView : UserControl
    {
        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register(
            "SelectedItems", typeof(IEnumerable<DesignItem>), typeof(PropertyGridView),
            new PropertyMetadata(null, (d, e) => ((PropertyGridView)d).PropertyGrid.SelectedItems = (IEnumerable<DesignItem>)e.NewValue));

        public PropertyGridView()
        {
            var row = new FrameworkElementFactory(typeof(DockPanel));
            var name = new FrameworkElementFactory(typeof(TextBlock));
            name.SetBinding(TextBlock.TextProperty, new Binding("Name"));
            name.SetValue(FrameworkElement.WidthProperty, 140d);
            name.SetValue(FrameworkElement.MarginProperty, new Thickness(2));
            row.AppendChild(name);
            var editor = new FrameworkElementFactory(typeof(ContentPresenter));
            editor.SetBinding(ContentPresenter.ContentProperty, new Binding("Editor"));
            editor.SetValue(FrameworkElement.MarginProperty, new Thickness(2));
            row.AppendChild(editor);

            Content = new ScrollViewer()
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                Content = new ItemsControl()
                {
                    ItemsSource = PropertyGrid.Nodes,
                    ItemTemplate = new DataTemplate() { VisualTree = row }
                }
            };
        }

        public PropertyGrid PropertyGrid { get; } = new PropertyGrid();

        /// <summary>
        /// The items whose properties are shown.
        /// </summary>
        public IEnumerable<DesignItem> SelectedItems
        {
            get { return (IEnumerable<DesignItem>)GetValue(SelectedItemsProperty); }
            set { SetValue(SelectedItemsProperty, value); }
        }
    }
}
