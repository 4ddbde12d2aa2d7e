using System.Windows;

// The controls of this assembly take their default style (DefaultStyleKey) from its Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
