// Stand-in for the XAML namespace map of the DevExpress WPF pivot grid (assembly DevExpress.Xpf.PivotGrid):
// the views' XAML names the grid by its schema URL, which the real assembly maps onto DevExpress.Xpf.PivotGrid.

using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/pivotgrid", "DevExpress.Xpf.PivotGrid")]
