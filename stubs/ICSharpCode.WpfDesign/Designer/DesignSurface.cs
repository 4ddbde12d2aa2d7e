// Stand-in for ICSharpCode.WpfDesign.Designer.DesignSurface (ICSharpCode WpfDesigner, not served by
// any package registry): the control that hosts the designer. A click with the pointer selects the
// control under the mouse, a click or a drop with a CreateComponentTool places a new control.
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml;
using ICSharpCode.WpfDesign.Designer.Services;
using ICSharpCode.WpfDesign.Designer.Xaml;
using ICSharpCode.WpfDesign.Extensions;
using ICSharpCode.WpfDesign.XamlDom;

namespace ICSharpCode.WpfDesign.Designer
{
    public class DesignSurface : ContentControl
    {
        private static readonly DependencyPropertyKey DesignContextPropertyKey = DependencyProperty.RegisterReadOnly(
            "DesignContext", typeof(DesignContext), typeof(DesignSurface), new PropertyMetadata(null));

        public static readonly DependencyProperty DesignContextProperty = DesignContextPropertyKey.DependencyProperty;

        private readonly DesignPanel mDesignPanel;

        public DesignSurface()
        {
            mDesignPanel = new DesignPanel() { DesignSurface = this };
            Content = mDesignPanel;
            // A background makes the empty parts of the surface take clicks and drops too.
            Background = Brushes.Transparent;
            AllowDrop = true;
        }

        /// <summary>
        /// The context of the loaded design, null before LoadDesigner.
        /// </summary>
        public DesignContext DesignContext
        {
            get { return (DesignContext)GetValue(DesignContextProperty); }
            private set { SetValue(DesignContextPropertyKey, value); }
        }

        public DesignPanel DesignPanel
        {
            get { return mDesignPanel; }
        }

        /// <summary>
        /// Replaces the design with the XAML document read from xamlReader.
        /// </summary>
        public void LoadDesigner(XmlReader xamlReader, XamlLoadSettings loadSettings)
        {
            var context = new XamlDesignContext(xamlReader, loadSettings);
            context.Services.AddOrReplaceService(typeof(IDesignPanel), mDesignPanel);
            mDesignPanel.Child = null;
            mDesignPanel.Context = context;
            mDesignPanel.Child = context.RootItem.Component as UIElement;
            DesignContext = context;
        }

        /// <summary>
        /// Writes the designed root element, with what was placed on it, as XAML.
        /// </summary>
        public void SaveDesigner(XmlWriter writer)
        {
            if (DesignContext != null)
                XamlWriter.Save(DesignContext.RootItem.Component, writer);
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            if (DesignContext == null)
                return;
            var root = DesignContext.RootItem.Component as UIElement;
            var tool = DesignContext.Services.Tool?.CurrentTool as CreateComponentTool;
            if (tool != null && root != null)
            {
                PlaceComponent(tool, e.GetPosition(root));
                e.Handled = true;
            }
            else
            {
                SelectComponentAt(e.OriginalSource as DependencyObject);
            }
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            e.Effects = e.Data.GetDataPresent(typeof(CreateComponentTool)) ? DragDropEffects.Copy : DragDropEffects.None;
            e.Handled = true;
        }

        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            var tool = e.Data.GetData(typeof(CreateComponentTool)) as CreateComponentTool;
            var root = DesignContext?.RootItem.Component as UIElement;
            if (tool != null && root != null)
            {
                PlaceComponent(tool, e.GetPosition(root));
                e.Handled = true;
            }
        }

        /// <summary>
        /// Places a new control of the tool's type at position on the root panel, runs its
        /// initializers and selects it; the pointer becomes the current tool again. A root that is
        /// not a panel takes nothing.
        /// </summary>
        private void PlaceComponent(CreateComponentTool tool, Point position)
        {
            var rootItem = DesignContext.RootItem;
            var toolService = DesignContext.Services.Tool;
            if (toolService != null)
                toolService.CurrentTool = null;
            if (!(rootItem.Component is Panel))
                return;

            var component = tool.CreateComponent();
            var element = component as FrameworkElement;
            var size = Metadata.GetDefaultSize(tool.ComponentType);
            if (element != null && size.HasValue)
            {
                element.Width = size.Value.Width;
                element.Height = size.Value.Height;
            }

            // The item has no XAML parent while its initializers run.
            var item = new XamlDesignItem(new XamlObject(component, null), DesignContext.Services);
            DesignContext.Services.GetService<ExtensionManager>()?.ApplyInitializers(item);
            (DesignContext.Services.Component as XamlComponentService)?.Register(item);

            if (element != null)
            {
                if (rootItem.Component is Canvas)
                {
                    Canvas.SetLeft(element, position.X);
                    Canvas.SetTop(element, position.Y);
                }
                else
                {
                    element.HorizontalAlignment = HorizontalAlignment.Left;
                    element.VerticalAlignment = VerticalAlignment.Top;
                    element.Margin = new Thickness(position.X, position.Y, 0, 0);
                }
            }
            rootItem.Properties["Children"].CollectionElements.Add(item);
            DesignContext.Services.Selection?.SetSelectedComponents(new[] { item });
        }

        private static DependencyObject GetParent(DependencyObject element)
        {
            return element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
        }

        /// <summary>
        /// Selects the child of the root panel that holds the clicked element, or the root itself.
        /// </summary>
        private void SelectComponentAt(DependencyObject hit)
        {
            var rootItem = DesignContext.RootItem;
            var root = rootItem.Component as DependencyObject;
            DependencyObject current = hit;
            while (current != null && current != root && GetParent(current) != root)
            {
                current = GetParent(current);
            }
            DesignItem selected = null;
            if (current == null || current == root)
            {
                selected = rootItem;
            }
            else
            {
                selected = rootItem.Properties["Children"].CollectionElements.FirstOrDefault(a => a.Component == current)
                    ?? DesignContext.Services.Component?.RegisterComponentForDesigner(rootItem, current);
            }
            if (current != null)
                DesignContext.Services.Selection?.SetSelectedComponents(new[] { selected });
        }
    }
}
