/*
 * Code-behind for a visual XAML panel designer that wraps a design surface and toolbox. It lets
 * the user choose the panel's root type and tracks whether the content or title changed since
 * loading. Construction first loads a Canvas template only to capture its XAML as the default
 * content, then loads the requested template. Load and SetXaml both record the serialized XAML as
 * the baseline that GetXamlIfChanged and SomeThingChanged compare against. They also select the
 * matching type in the combo box without triggering its change handler.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.WPF.Core;
using ICSharpCode.WpfDesign;
using ICSharpCode.WpfDesign.Designer;
using ICSharpCode.WpfDesign.Designer.PropertyGrid;
using ICSharpCode.WpfDesign.PropertyGrid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml;

namespace Pellarex.EstroAF.ScriptEditor
{
	/// <summary>
	/// Logica di interazione per PanelDesigner.xaml
	/// </summary>
	public partial class PanelDesigner : System.Windows.Controls.UserControl, IDesignerEditorComponent
	{
		/// <summary>
		/// Parameterless constructor usable from XAML; delegates to the Canvas template.
		/// </summary>
		public PanelDesigner() : this(XamlTemplateType.Canvas) { }

		string mDefaultContent = null;
		string mInitialContent = null;
		/// <summary>
		/// Baseline title for SomeThingChanged. It starts as the property default and is replaced
		/// by values set before loading or by ResetInitialContent.
		/// </summary>
		private string mInitialTitle = (string)TitleProperty.DefaultMetadata.DefaultValue;
		private DesignerEditorSettings mDesignerEditorSettings;

		public PanelDesigner(XamlTemplateType templateType = XamlTemplateType.Canvas)
		{
			this.InitializeComponent();

			this.toolbox.DesignSurface = designSurface;

			// Must run before Load: it fills the surface with a Canvas template only to capture
			// mDefaultContent, and Load then replaces that content.
			LoadDefaultTemplate();
			Load(templateType);

			// Registers 100x28 as the designer's default size for FrameworkElement types.
			Metadata.AddDefaultSize(typeof(FrameworkElement), new Size(100, 28));
		}

		DesignerEditorSettings IDesignerEditorComponent.Settings
		{
			get
			{
				return this.mDesignerEditorSettings;
			}
			set
			{
				this.mDesignerEditorSettings = value;
			}
		}

		public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
			"Title",
			typeof(string),
			typeof(PanelDesigner),
			new FrameworkPropertyMetadata("Scheda Grafica", new PropertyChangedCallback(OnTitlePropertyChanged), new CoerceValueCallback(OnTitlePropertyCorce)));

		/// <summary>
		/// A null or empty title is coerced back to "Scheda Grafica". For example, setting ""
		/// yields the default string, and any other value is kept as given.
		/// </summary>
		private static object OnTitlePropertyCorce(DependencyObject d, object value)
		{
			var val = Convert.ToString(value);
			if (string.IsNullOrEmpty(val))
			{
				return TitleProperty.DefaultMetadata.DefaultValue as string;
			}
			else
			{
				return value;
			}
		}

		private static void OnTitlePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var panel = (PanelDesigner)d;
			// Titles set before the control is loaded become the baseline, so assigning the title
			// while opening a panel does not count as a change. Later edits do count.
			if (!panel.IsLoaded)
			{
				panel.mInitialTitle = e.NewValue as string;
			}

			// The title box is never made editable again here, even if the title later changes.
			if (panel.Title == "Principale")
			{
				panel.tbxPanelTitle.IsReadOnly = true;
			}
		}

		public string Title
		{
			get { return (string)GetValue(TitleProperty); }
			set { SetValue(TitleProperty, value); }
		}

		public static readonly DependencyProperty FormatInfoNamesProperty = DependencyProperty.Register(
			"FormatInfoNames",
			typeof(IEnumerable<string>),
			typeof(PanelDesigner),
			new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnFormatInfoNamesChanged)));

		public IEnumerable<string> FormatInfoNames
		{
			get
			{
				return (IEnumerable<string>)GetValue(FormatInfoNamesProperty);
			}
			set
			{
				SetValue(FormatInfoNamesProperty, value);
			}
		}

		private static void OnFormatInfoNamesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var names = e.NewValue as IEnumerable<string>;
			// Registers the names as standard values for the FormatInfo type in the designer
			// metadata.
			Metadata.AddStandardValues<string>(typeof(FormatInfo), names.ToList());
		}

		/// <summary>
		/// Genera una stringa con il codice xaml del designer
		/// </summary>
		/// <returns></returns>
		public string GetXaml()
		{
			MemoryStream ms = new MemoryStream();
			// OmitXmlDeclaration keeps only the markup. The same Default encoding is used for
			// writing and reading so the text round-trips.
			XmlWriter xw = XmlWriter.Create(ms, new XmlWriterSettings { Indent = true, Encoding = System.Text.Encoding.Default, OmitXmlDeclaration = true });
			designSurface.SaveDesigner(xw);
			// Flush before rewinding, otherwise buffered output may be missing from the stream
			// when it is read.
			xw.Flush();
			ms.Seek(0, SeekOrigin.Begin);
			StreamReader sr = new StreamReader(ms, Encoding.Default);
			string text = sr.ReadToEnd();
			xw.Close();
			xw.Dispose();
			sr.Close();
			sr.Dispose();
			ms.Dispose();
			return text;
		}

		/// <summary>
		/// Controlla se il contenuto estratto dal designer differisce dallo stato caricato inizialmente
		/// </summary>
		/// <returns></returns>
		public bool SomeThingChanged()
		{
			// True when the XAML differs from the baseline or the title differs from
			// mInitialTitle.
			return !string.IsNullOrEmpty(GetXamlIfChanged()) || mInitialTitle != Title;
		}

		public string GetXamlIfChanged()
		{
			var currentContent = GetXaml();
			// Plain string comparison against the baseline; an unchanged design returns null.
			if (mInitialContent != currentContent)
			{
				return currentContent;
			}
			return null;
		}

		#region gestisciTemplate

		/// <summary>
		/// Gestisce il cambio del tipo di scheda grafica
		/// </summary>
		private void CbxPanelType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// RemovedItems is empty on the first selection, so only a real switch between types
			// asks for confirmation.
			if (e.RemovedItems.Count > 0)
			{
				if (MessageBox.Show("Cambiare il tipo di pannello comporta la ridefinizione del contenuto attualmente definito.\n\nVuoi cambiare il tipo di pannello?", "Attenzione", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
				{
					ComboBoxItem panelType = (ComboBoxItem)cbxPanelType.SelectedItem;
					// The item's text must equal an XamlTemplateType name, e.g. "Canvas";
					// otherwise Enum.Parse throws.
					var templateType = (XamlTemplateType)Enum.Parse(typeof(XamlTemplateType), Convert.ToString(panelType.Content));
					Load(templateType);
				}
			}
		}

		public void Load(XamlTemplateType templateType)
		{
			// Verifica se esiste l'assembly di WpfComtrols
			var xamlWpfControlAssembly = AssemblyHelper.GetEstroAFWpfControlsAssembly();
			XamlDesignerHelper.InitXamlDesigner(designSurface, templateType);
			XamlDesignerHelper.RegisterServiceForWpfControlAssembly(designSurface, xamlWpfControlAssembly);
			XamlDesignerHelper.InitToolboxView(toolbox, xamlWpfControlAssembly);

			// The freshly loaded template becomes the baseline, so an untouched new panel reports
			// no change.
			this.mInitialContent = GetXaml();

			var templateName = templateType.ToString();

			// ESGrid and ESListView have no combo entry of their own and are shown as Grid.
			if (templateType == XamlTemplateType.ESGrid || templateType == XamlTemplateType.ESListView)
			{
				templateName = XamlTemplateType.Grid.ToString();
			}
			SetPanelTypeFromTemplateName(templateName);
		}

		private void LoadDefaultTemplate()
		{
			// Verifica se esiste l'assembly di WpfComtrols
			var xamlWpfControlAssembly = AssemblyHelper.GetEstroAFWpfControlsAssembly();
			XamlDesignerHelper.InitXamlDesigner(designSurface, XamlTemplateType.Canvas);

			this.mDefaultContent = GetXaml();
		}

		internal string GetDefaultXaml()
		{
			return mDefaultContent;
		}

		private void SetPanelTypeFromTemplateName(string templateName)
		{
			this.cbxPanelType.SelectionChanged -= CbxPanelType_SelectionChanged;
			// The handler is detached so this programmatic selection neither prompts nor reloads.
			// If no item's text matches, FirstOrDefault yields null.
			this.cbxPanelType.SelectedValue = cbxPanelType.Items.OfType<ComboBoxItem>().FirstOrDefault(a => Convert.ToString(a.Content) == templateName);
			this.cbxPanelType.SelectionChanged += CbxPanelType_SelectionChanged;
		}

		/// <summary>
		/// Imposta il contenuto e indirettamente anche il template
		/// </summary>
		/// <param name="xaml"></param>
		public void SetXaml(string xaml)
		{
			// Null or empty XAML leaves the current content and baseline untouched.
			if (!string.IsNullOrEmpty(xaml))
			{

				// Verifica se esiste l'assembly di WpfComtrols
				var xamlWpfControlAssembly = AssemblyHelper.GetEstroAFWpfControlsAssembly();

				XamlDesignerHelper.LoadXamlIntoDesigner(designSurface, xaml);
				XamlDesignerHelper.RegisterServiceForWpfControlAssembly(designSurface, xamlWpfControlAssembly);

				this.mInitialContent = GetXaml();

				// The root element's type name, e.g. Grid, selects the combo entry.
				var panelName = designSurface.DesignContext.RootItem.ComponentType.Name;

				SetPanelTypeFromTemplateName(panelName);
			}
		}

		/// <summary>
		/// Makes the current XAML and title the new baseline, so SomeThingChanged returns false
		/// until the next edit.
		/// </summary>
		internal void ResetInitialContent()
		{
			this.mInitialContent = GetXaml();
			this.mInitialTitle = this.Title;
		}
		#endregion

		public void AddReportSection()
		{
			XamlDesignerHelper.AddReportSection(toolbox, mDesignerEditorSettings);
		}

		void IDesignerEditorComponent.SetIsEnableOnEditor(string name, bool disabled)
		{
			// Looks up the property-grid node whose descriptor has the given name. The comparison
			// with the default pair detects no match and leaves editors alone; disabled true turns
			// the editor off.
			var uother = this.propsGridView.PropertyGrid.NodeFromDescriptor.FirstOrDefault(a => a.Key.Name == name);
			if (!uother.Equals(default(KeyValuePair<MemberDescriptor, PropertyNode>)))
				uother.Value.Editor.IsEnabled = !disabled;
		}
	}

}
