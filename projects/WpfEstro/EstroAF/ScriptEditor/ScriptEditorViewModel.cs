/*
 * Two static helpers serve a script editor and a WPF form designer. ScriptPanelHelper gives an
 * AvalonEdit editor VBScript highlighting from an embedded resource and fills combo boxes by
 * reflecting over an entity. ReadEntityProperties has to run first: it seeds the caller's type
 * dictionary and sets the entity combo's list, which ReadEntityExtensionProperties then extends
 * and the sub-entity methods look up by item name. XamlDesignerHelper loads an embedded XAML
 * template into a DesignSurface, registers the controls assembly with a replacement property
 * service, and builds the toolbox in titled groups. The caller's dictionaries are filled with Add,
 * so a second fill into the same dictionary throws on the "<Entità>" key.
 */
using System;
using System.Linq;
using ICSharpCode.AvalonEdit;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Collections.Generic;
using Pellarex.EstroAF.WPF.Core;
using System.Collections;
using System.IO;
using System.Xml;
using System.Reflection;
using ICSharpCode.WpfDesign.Designer;

namespace Pellarex.EstroAF.ScriptEditor
{
    public static class ScriptPanelHelper
    {
        /// <summary>
        /// Parses the embedded xshd with HighlightingLoader against the shared HighlightingManager
        /// and assigns the result to the editor. The resource name must match the embedded file
        /// exactly, because a missing resource gives a null stream.
        /// </summary>
        public static void ActivateSyntax(TextEditor textEditor)
        {
            string resourceName = "Pellarex.EstroAF.ScriptEditor.Resources.VBScript.xshd";

            var syntaxFileStream = typeof(ScriptPanelHelper).Assembly.GetManifestResourceStream(resourceName);
            using (XmlTextReader reader = new XmlTextReader(syntaxFileStream))
            {
                textEditor.SyntaxHighlighting = ICSharpCode.AvalonEdit.Highlighting.Xshd.HighlightingLoader.Load(reader, ICSharpCode.AvalonEdit.Highlighting.HighlightingManager.Instance);
            }

            syntaxFileStream.Close();
            syntaxFileStream.Dispose();
        }

        /// <summary>
        /// The list starts with a root "&lt;Entità&gt;" item. It is followed by one item per
        /// reflected property whose name matches a slaveTables key ignoring case and is not in
        /// propertyToIgnore, sorted by name. slaveTables must hold a string.Empty key for the
        /// root's table, or the lookup below throws.
        /// </summary>
        public static void ReadEntityProperties(AbstractBindableEntity entity, Dictionary<string, string> slaveTables, System.Windows.Controls.ComboBox cbxEntity, Dictionary<string, System.Type> entityTypeDictionary, List<string> propertyToIgnore)
        {
            // Keys are lower-cased so the match with property names ignores case. The query is
            // deferred and runs again for each property tested.
            var slaveNames = slaveTables.Keys.Select(a => a.ToLower());
            var ignoreProps = (propertyToIgnore ?? new List<string>()).Select(a => a.ToLower()).ToList();
            var entityProperties = new List<EntityPropertyItem>();

            entityProperties.Add(new EntityPropertyItem() { Name = "<Entità>", TableName = slaveTables[string.Empty] });
            entityTypeDictionary.Add("<Entità>", entity.GetType());
            foreach (var prop in ReflectionHelper.GetProperties(entity.GetType())
                .Where(a => slaveNames.Contains(a.Name.ToLower()) && !ignoreProps.Contains(a.Name.ToLower()))
                .OrderBy(a => a.Name))
            {
                var propName = prop.Name;
                // Names already in the type dictionary are skipped. Only class-typed properties
                // are stored there, so value-type or string matches are always listed.
                if (!entityTypeDictionary.Keys.Contains(propName))
                {
                    // aggiunta properties
                    entityProperties.Add(new EntityPropertyItem() { Name = propName, TableName = slaveTables.ContainsKey(propName) ? slaveTables[propName] : slaveTables.First(a => a.Key.ToLower() == propName.ToLower()).Value });

                    // aggiunta type entita slave 
                    if (prop.PropertyType.IsClass && prop.PropertyType != typeof(string))
                    {
                        // A generic property maps to its first type argument and any other class
                        // maps to itself. For example, a property "Righe" of type List<Riga> is
                        // stored as "Righe" → Riga, so SubEntityProperties later lists Riga's
                        // fields.
                        if (prop.PropertyType.IsGenericType)
                            entityTypeDictionary.Add(propName, prop.PropertyType.GetGenericArguments()[0]);
                        else
                            entityTypeDictionary.Add(propName, prop.PropertyType);
                    }
                }
            }
            // ReadEntityExtensionProperties reads this list back by casting ItemsSource to
            // List<EntityPropertyItem>.
            cbxEntity.ItemsSource = entityProperties;
        }

        /// <summary>
        /// Collects extension names per key into the caller's dictionary. The root entity's names
        /// go under "&lt;Entità&gt;", skipping "_NoProp". Readable class properties whose value
        /// carries IEntityExtensions or IListExtensions definitions go under the property name.
        /// Auto slaves of a card entity go under their slave key. Only slave keys are also appended
        /// to the entity combo.
        /// </summary>
        public static void ReadEntityExtensionProperties(AbstractBindableEntity entity, System.Windows.Controls.ComboBox cbxEntity, Dictionary<string, List<string>> extensions)
        {
            var entityExtentionProperties = new List<EntityPropertyItem>();
            // extentions entity
            var ext = entity as IEntityExtensions;
            // The root entry is written only when definitions exist and are non-empty, and its
            // names are sorted alphabetically.
            if (ext != null && ext.Definitions != null && ext.Definitions.Count > 0)
            {
                extensions.Add("<Entità>", ext.Definitions.Where(a => a.Name != "_NoProp").Select(a => a.Name).OrderBy(a => a).ToList());
            }
            // extentions property
            foreach (var prop in entity.GetType().GetProperties().Where(a => (a.PropertyType != typeof(string) && a.PropertyType.IsClass || a.PropertyType.IsAssignableFrom(typeof(IEnumerable)))))
            {
                if (prop.CanRead)
                {
					object propObj = prop.GetValue(entity);
					// A property name already present in the dictionary is not read again, so the
					// first entry for a name stays.
					if (!extensions.ContainsKey(prop.Name))
                    {
                        // entity extentions
                        var iObj = propObj as IEntityExtensions;
                        // Entries are written only when the value is not null and has at least one
                        // definition.
                        if (iObj != null && iObj.Definitions != null && iObj.Definitions.Count > 0)
                            extensions.Add(prop.Name, iObj.Definitions.Select(a => a.Name).OrderBy(a => a).ToList());

                        // list extentions
                        var iList = propObj as IListExtensions;
                        if (iList != null && iList.Definitions != null && iList.Definitions.Count > 0)
                            extensions.Add(prop.Name, iList.Definitions.Select(a => a.Name).OrderBy(a => a).ToList());
                    }
                }
            }

            // extentions slave
            var cEntity = entity as AbstractCardEntity;
            // Only card entities have auto slaves, so other entities contribute just the root and
            // property entries.
            if (cEntity != null)
            {
                // slave 1-1
                if (cEntity.AutoSlaves11 != null && cEntity.AutoSlaves11.Count > 0)
                {
                    foreach (var slave in cEntity.AutoSlaves11)
                    {
                        // The test uses Extensions.Count, not Definitions.Count. Names for 1-1
                        // slaves keep definition order, while the other entries are sorted.
                        if (slave.Value.Extensions != null && slave.Value.Extensions.Count > 0)
                        {
                            extensions.Add(slave.Key, slave.Value.Extensions.Definitions.Select(a => a.Name).ToList());
                            entityExtentionProperties.Add(new EntityPropertyItem() { Name = slave.Key });
                        }
                    }
                }
                // slave 1 - n
                if (cEntity.AutoSlaves1N != null && cEntity.AutoSlaves1N.Count > 0)
                {
                    foreach (var slave in cEntity.AutoSlaves1N)
                    {
                        var slaveExt = slave.Value as IListExtensions;
                        // A 1-n slave qualifies just by implementing IListExtensions. Its
                        // definitions are not checked for emptiness, so a slave with no names
                        // still gets a combo item.
                        if (slaveExt != null)
                        {
                            extensions.Add(slave.Key, slaveExt.Definitions.Select(a => a.Name).OrderBy(a => a).ToList());
                            entityExtentionProperties.Add(new EntityPropertyItem() { Name = slave.Key });
                        }
                    }
                }
            }
            // Items are appended only when the combo already holds the List<EntityPropertyItem>
            // set by ReadEntityProperties; otherwise nothing is shown for slaves.
            if (entityExtentionProperties.Count > 0)
            {
                var entityProperties = cbxEntity.ItemsSource as List<EntityPropertyItem>;
                if (entityProperties != null)
                {
                    entityProperties.AddRange(entityExtentionProperties);
                    // The copy gives ItemsSource a new reference, so the combo rebuilds its items.
                    // Setting the same list again would not be seen as a change.
                    cbxEntity.ItemsSource = entityProperties.ToList();
                }
            }
        }

        /// <summary>
        /// Passes no included class properties, so the combo lists only value-type and string
        /// properties of the chosen entity.
        /// </summary>
        public static void FillSubEntityProperties(EntityPropertyItem entityPropertyItem, System.Windows.Controls.ComboBox cbxEntityProperty, Dictionary<string, System.Type> entityTypeDictionary, List<string> propertyToIgnore)
        {
            cbxEntityProperty.ItemsSource = SubEntityProperties(entityPropertyItem, entityTypeDictionary, null, propertyToIgnore);
        }

        /// <summary>
        /// Each extension name becomes an item whose TableName is the selected entity key. The
        /// combo gets an empty list when that key has no extensions.
        /// </summary>
        public static void FillSubEntityExtensions(EntityPropertyItem entityPropertyItem, System.Windows.Controls.ComboBox cbx, Dictionary<string, List<string>> entityExtensions)
        {
            var ret = new List<EntityPropertyItem>();
            var entityProp = entityPropertyItem.Name;
            if (entityExtensions.ContainsKey(entityProp))
                ret = entityExtensions[entityProp].Select(a => new EntityPropertyItem() { Name = a, TableName = entityProp }).ToList();

            cbx.ItemsSource = ret;
        }

        /// <summary>
        /// The item name must be a key of entityTypeDictionary, filled by ReadEntityProperties, or
        /// the lookup throws. The list holds value-type and string properties plus class properties
        /// named in includeSubEntityProperties, matched case-sensitively. Ignored names, matched
        /// ignoring case, are dropped, and the rest is sorted by name. Each item inherits the
        /// parent's TableName.
        /// </summary>
        public static List<EntityPropertyItem> SubEntityProperties(EntityPropertyItem entityPropertyItem, 
            Dictionary<string, System.Type> entityTypeDictionary, List<string> includeSubEntityProperties = null, 
            List<string> propertyToIgnore = null)
        {
            var ret = new List<EntityPropertyItem>();

            // A null ignore list becomes empty, so the filter below needs no null check.
            var toIgnore = (propertyToIgnore != null ? propertyToIgnore.Select(a => a.ToLower()).ToList() : null) ?? new List<string>();
            foreach (var prop in ReflectionHelper.GetProperties(entityTypeDictionary[entityPropertyItem.Name])
                .Where(a => a.PropertyType.IsValueType || a.PropertyType == typeof(string) || (includeSubEntityProperties != null && a.PropertyType.IsClass && includeSubEntityProperties.Contains(a.Name)))
                .Where(a => !toIgnore.Contains(a.Name.ToLower()))
                .OrderBy(a => a.Name))
            {
                var fieldProp = string.Empty;
                // Field takes the inherited ColumnAttribute name when one is present, otherwise it
                // stays empty. For example, [Column(Name = "COD")] on Codice yields Name "Codice",
                // Field "COD".
                var column = prop.GetCustomAttribute<ColumnAttribute>(true);
                if (column != null)
                    fieldProp = column.Name;
                ret.Add(new EntityPropertyItem() { Name = prop.Name, TableName = entityPropertyItem.TableName, Field = fieldProp });
            }

            return ret;
        }
    }

    public static class XamlDesignerHelper
    {
        /// <summary>
        /// The resource name is built from the enum member name, so XamlTemplateType.Canvas reads
        /// "…XamlDesignTemplateWithCanvas.xml". A new member needs a matching embedded file. The
        /// whole file is returned as text.
        /// </summary>
        public static string ReadXamlTemplate(XamlTemplateType templateType)
        {
            string ret = null;
            string resourceName = $"Pellarex.EstroAF.ScriptEditor.Resources.XamlDesignTemplateWith{templateType.ToString()}.xml";

            var designTemplateFileStream = typeof(XamlDesignerHelper).Assembly.GetManifestResourceStream(resourceName);

            using (var reader = new System.IO.StreamReader(designTemplateFileStream))
            {
                ret = reader.ReadToEnd();
            }

            designTemplateFileStream.Close();
            designTemplateFileStream.Dispose();

            return ret;
        }

        /// <summary>
        /// Defaults to the Canvas template and loads it with the same settings as any other XAML.
        /// </summary>
        public static void InitXamlDesigner(DesignSurface designSurface, XamlTemplateType templateType = XamlTemplateType.Canvas)
        {
            string xaml = ReadXamlTemplate(templateType);
            LoadXamlIntoDesigner(designSurface, xaml);
        }

        /// <summary>
        /// The string is parsed through an XmlReader. The load settings add the controls assembly
        /// and the designer error service before the surface loads.
        /// </summary>
        public static void LoadXamlIntoDesigner(DesignSurface designSurface, string xaml)
        {
            var settings = CreateLoadSettings();
            using (var xmlReader = XmlReader.Create(new StringReader(xaml)))
                designSurface.LoadDesigner(xmlReader, settings);
        }

        /// <summary>
        /// Extensions from the assembly are registered first. Then the property service is swapped
        /// for EstroAFComponentService built on the same assembly. Any later lookup of
        /// IComponentPropertyService gets the replacement.
        /// </summary>
        public static void RegisterServiceForWpfControlAssembly(DesignSurface designSurface, Assembly wpfControlsAssembly)
        {
            designSurface.DesignContext.Services.GetService<ICSharpCode.WpfDesign.Extensions.ExtensionManager>().RegisterAssembly(wpfControlsAssembly);

            //replace the default design context service, so that we can pass parameters to it
            designSurface.DesignContext.Services.AddOrReplaceService(typeof(ICSharpCode.WpfDesign.IComponentPropertyService),
                new EstroAFComponentService(wpfControlsAssembly));
        }

        /// <summary>
        /// Settings are built fresh on each load. The callback adds a
        /// DefaultEstroAFDesignerErrorService bound to the context being created.
        /// </summary>
        static ICSharpCode.WpfDesign.Designer.Xaml.XamlLoadSettings CreateLoadSettings()
        {
            return new ICSharpCode.WpfDesign.Designer.Xaml.XamlLoadSettings()
            {
                DesignerAssemblies = { AssemblyHelper.GetEstroAFWpfControlsAssembly() },
                CustomServiceRegisterFunctions =
                {
                        (context) => context.Services.AddService(typeof(Pellarex.EstroAF.WPF.Designer.IEstroAFDesignerErrorService), new Pellarex.EstroAF.WPF.Designer.DefaultEstroAFDesignerErrorService(context))
                }
            };
        }

        /// <summary>
        /// The toolbox is built as four groups, each opened by a separator item: Controlli,
        /// Griglia, Bottoni, Pannelli. The controls assembly must define
        /// Pellarex.EstroAF.WPF.IControlDesign, or panelType is null and the first filter throws.
        /// </summary>
        public static void InitToolboxView(ToolboxView toolbox, Assembly wpfControlsAssembly)
        { 
            List<ToolboxItem> items = new List<ToolboxItem>();

            // control
            Type panelType = wpfControlsAssembly.GetType("Pellarex.EstroAF.WPF.IControlDesign");
            // Implementers of IControlDesign are kept unless they are interfaces or their
            // assembly-qualified name contains "Core", which covers namespace and assembly name.
            // The named types are either regrouped below or left out.
            var toolItems = wpfControlsAssembly.GetTypes()
                .Where(a => (panelType.IsAssignableFrom(a) 
                && !a.AssemblyQualifiedName.Contains("Core") 
                && !a.IsInterface 
                && a.Name != "ESAction" && a.Name != "ESHyperlink" && a.Name != "ESGrid"
                && a.Name != "ESListView" && a.Name != "TextboxBase" && a.Name != "NumericBase"
                && a.Name != "ESListBox" && a.Name != "DesignerReportFilters"))
                .Select(a => new ToolboxItem() { Name = a.Name, ControlType = a, IsSeparator = false })
                .OrderBy(a => a.Name)
                .ToList()
                ;
            items.Add(new ToolboxItem() { IsSeparator = true, Name = "Controlli" });
            items.AddRange(toolItems);

            // grid
            items.Add(new ToolboxItem() { IsSeparator = true, Name = "Griglia" });
            toolItems = wpfControlsAssembly.GetTypes()
                .Where(a => a.Name == "ESGrid" || a.Name == "ESListView" )
                .Select(a => new ToolboxItem() { Name = a.Name, ControlType = a, IsSeparator = false })
                .OrderBy(a => a.Name)
                .ToList()
                ;
            items.AddRange(toolItems);

            // button
            items.Add(new ToolboxItem() { IsSeparator = true, Name = "Bottoni" });
            // ESAction is shown as "ESButton". Sorting runs after the rename, so ESButton comes
            // before ESHyperlink.
            toolItems = wpfControlsAssembly.GetTypes()
                .Where(a => a.Name == "ESAction" || a.Name == "ESHyperlink")
                .Select(a => new ToolboxItem() { Name = a.Name == "ESAction" ? "ESButton" : a.Name, ControlType = a, IsSeparator = false })
                .OrderBy(a => a.Name)
                .ToList()
                ;
            items.AddRange(toolItems);


            // pannello
            items.Add(new ToolboxItem() { IsSeparator = true, Name = "Pannelli" });
            var allowedPanel = new List<string>() { "Canvas", "Grid", "StackPanel", "WrapPanel" };
            var wpfCoreAssembly = AssemblyHelper.GetPresentationFrameworkAssembly();
            var panelType2 = wpfCoreAssembly.GetType("System.Windows.Controls.Panel");
            // Only the four allowed Panel subclasses from PresentationFramework are offered,
            // matched by simple name.
            var domainPanelItems = wpfCoreAssembly.GetTypes()
                .Where(a => panelType2.IsAssignableFrom(a) && allowedPanel.Contains(a.Name))
                .Select(a => new ToolboxItem() { Name = a.Name, ControlType = a, IsSeparator = false })
                .OrderBy(a => a.Name)
                ;
            items.AddRange(domainPanelItems);

            // A List is stored here because AddReportSection later casts ControlList back to
            // List<ToolboxItem> and appends to it.
            toolbox.ControlList = items;
        }

        /// <summary>
        /// The report group is appended only for auto reports opened from a script. InitToolboxView
        /// must have run first so the cast succeeds. Items are added to the existing list in place.
        /// </summary>
        public static void AddReportSection(ToolboxView toolbox, DesignerEditorSettings editorSettings)
        {
            var wpfControlsAssembly = AssemblyHelper.GetEstroAFWpfControlsAssembly();

            if (editorSettings != null && editorSettings.IsFromScript && editorSettings.IsReportAuto)
            {
                List<ToolboxItem> items = (List<ToolboxItem>)toolbox.ControlList;

                items.Add(new ToolboxItem() { IsSeparator = true, Name = "Report" });
                // First throws if the controls assembly has no DesignerReportFilters type, which
                // is hidden from the Controlli group and offered only here.
                Type panelType = wpfControlsAssembly.GetTypes().First(a => a.FullName == "Pellarex.EstroAF.WPF.Designer.DesignerReportFilters");

                items.Add(new ToolboxItem() { Name = "Filtri automatici", ControlType = panelType, IsSeparator = false });
            }
		}
    }
}
