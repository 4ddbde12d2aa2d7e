/*
 * Turns column metadata from several sources into ColumnDefinitions collections of typed
 * AbstractDefinition objects, and writes such collections back out as XML. The data-driven
 * overloads pick a definition class from a CLR type name or a ColumnType value, then fill
 * Property, Description and a character width. The XML path runs from ConvertToColumnDefinition
 * through AddToDefinition to DefineColumnDefinition, which checks every attribute of a column
 * element against the element's name before building the object. The private ToXml writer emits
 * one element per definition, named after its runtime type, with common attributes first and
 * type-specific ones after. The only shared state is the static ColumnNames list; mask variables
 * and numeric format lookups go through UserContext.Current.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Items;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.Builder
{
    /// <summary>
    /// Holds only static members and keeps no per-instance state, so every call works on its
    /// arguments, the static ColumnNames list and UserContext.Current.
    /// </summary>
    public class ColumnDefinitionBuilder
    {
        /// <summary>
        /// Crea le definizioni (IDefinition) dei campi da visualizzare
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        public static ColumnDefinitions CreateDefinitions(PagedData page)
        {
            // No predicate is passed, so every column of the page's DataTable gets a definition;
            // the cast to IPagedData is how the DataTable is reached from a PagedData.
            return CreateDefinitions(((IPagedData)page).DataTable.Columns);
        }


        /// <summary>
        /// Visits the columns in collection order and picks a definition class from each accepted
        /// column's CLR type. A null predicate accepts every column. Property and Description both
        /// take the column name, so headers show raw names. For example a Decimal column "Price"
        /// becomes a DecimalDefinition with CharNumber 5 and, when the helper recognises the name,
        /// a FormatInfoName.
        /// </summary>
        public static ColumnDefinitions CreateDefinitions(DataColumnCollection columns, Predicate<DataColumn> include = null)
        {
            ColumnDefinitions definitions = new ColumnDefinitions();
            // The switch handles only String, Int16, Int32, Int64, Decimal, Double, Boolean and
            // DateTime; col is declared once outside the loop and reassigned in each matching
            // case.
            AbstractDefinition col = null;
            foreach (DataColumn c in columns)
            {
                if (include == null || include(c))
                {
                    // DataType.Name is the short CLR name, so System.Int32 yields "Int32", which
                    // lowercases to the "int32" label.
                    switch (c.DataType.Name.ToLower())
                    {
                        case "string":
                            col = new TextDefinition() { Property = c.ColumnName, Description = c.ColumnName };
                            break;
                        case "int16":
                        case "int32":
                        case "int64":
                            col = new IntegerDefinition() { Property = c.ColumnName, Description = c.ColumnName };
                            break;
                        case "decimal":
                            col = new DecimalDefinition() { Property = c.ColumnName, Description = c.ColumnName };
                            string formatInfoName = string.Empty;
                            // The helper derives a format name from the column name;
                            // FormatInfoName is assigned only when the helper succeeds, so an
                            // unrecognised name leaves it untouched.
                            if (FormatInfoHelper.TryGetDecimalFormatInfoNameFromFieldName(c.ColumnName, out formatInfoName))
                            {
                                (col as DecimalDefinition).FormatInfoName = formatInfoName;
                            }
                            break;
                        case "double":
                            col = new DoubleDefinition() { Property = c.ColumnName, Description = c.ColumnName };
                            break;
                        case "boolean":
                            col = new BooleanDefinition() { Property = c.ColumnName, Description = c.ColumnName };
                            break;
                        case "datetime":
                            col = new DateDefinition() { Property = c.ColumnName, Description = c.ColumnName };
                            break;
                    }
                    // The width is the header length in characters, since Description equals the
                    // column name here: "Quantity" gives 8.
                    col.CharNumber = col.Description.Length;
                    definitions.Add(col);
                }
            }
            return definitions;
        }

        /// <summary>
        /// Builds one definition per ColumnDefintionInfo, choosing the class from item.Type instead
        /// of a CLR type, and stamps the same include flag on every result. Unlike the type-driven
        /// overloads, it copies the item's own settings where the class supports them:
        /// FormatInfoName, ViewName, EnumName, TimeInputFormat, ItemName and EditType. After the
        /// switch it also copies CharNumber and ControlDescriptor.
        /// </summary>
        public static ColumnDefinitions CreateDefinitions(List<ColumnDefintionInfo> columnsDefinition, bool include = false)
        {
            ColumnDefinitions definitions = new ColumnDefinitions();
            AbstractDefinition col = null;
            foreach (ColumnDefintionInfo item in columnsDefinition)
            {
                switch (item.Type)
                {
                    case ColumnType.TextDefinition:
                        col = new TextDefinition()
                        {
                            Property = item.Property,
                            Description = item.Description,
                            Include = include
                        };
                        break;
                    case ColumnType.IntegerDefinition:
                        col = new IntegerDefinition()
                        {
                            Property = item.Property,
                            Description = item.Description,
                            FormatInfoName = item.FormatInfoName,
                            Include = include
                        };
                        break;
                    case ColumnType.DecimalDefinition:
                        col = new DecimalDefinition()
                        {
                            Property = item.Property,
                            Description = item.Description,
                            FormatInfoName = item.FormatInfoName,
                            Include = include
                        };
                        // This lookup runs after the initializer has copied item.FormatInfoName,
                        // so a format name the helper derives from the property name wins over the
                        // configured one; when the helper fails, the configured name stays.
                        string formatInfoName = string.Empty;
                        if (FormatInfoHelper.TryGetDecimalFormatInfoNameFromFieldName(item.Property, out formatInfoName))
                        {
                            (col as DecimalDefinition).FormatInfoName = formatInfoName;
                        }
                        break;
                    case ColumnType.DoubleDefinition:
                        col = new DoubleDefinition()
                        {
                            Property = item.Property,
                            Description = item.Description,
                            FormatInfoName = item.FormatInfoName,
                            Include = include
                        };
                        break;
                    case ColumnType.BooleanDefinition:
                        col = new BooleanDefinition()
                        {
                            Property = item.Property,
                            Description = item.Description,
                            Include = include
                        };
                        break;
                    case ColumnType.DateDefinition:
                        col = new DateDefinition()
                        {
                            Property = item.Property,
                            Description = item.Description,
                            Include = include
                        };
                        break;
                    case ColumnType.CodeDefinition:
                        col = new CodeDefinition()
                        {
                            Property = item.Property,
                            Description = item.Description,
                            ViewName = item.ViewName,
                            Include = include
                        };
                        break;
                    case ColumnType.ComboDefinition:
                        col = new ComboDefinition()
                        {
                            Property = item.Property,
                            Description = item.Description,
                            EnumName = item.EnumName,
                            Include = include
                        };
                        // Combo entries are not read from the info item; they are filled from
                        // EnumHelper's entries for EnumName, one ComboItem per entry with its Text
                        // and Value.
                        foreach (EnumEntry enumEntry in EnumHelper.GetEnums(item.EnumName))
                        {
                            (col as ComboDefinition).Items.Add(new ComboItem() { Text = enumEntry.Text, Value = enumEntry.Value });
                        }
                        break;
                    case ColumnType.TimeDefinition:
                        col = new TimeDefinition()
                        {
                            Property = item.Property,
                            Description = item.Description,
                            TimeInputFormat = item.TimeInputFormat,
                            Include = include
                        };
                        break;
                    case ColumnType.ModalDefinition:
                        col = new ModalDefinition()
                        {
                            Property = item.Property,
                            Description = item.Description,
                            ItemName = item.ItemName,
                            Include = include,
                            EditType = item.EditType
                        };
                        break;
                }
                // Whatever CharNumber the item holds is kept verbatim, with no length-based
                // fallback as in the other overloads.
                col.CharNumber = item.CharNumber;
                col.ControlDescriptorName = item.ControlDescriptor;
                definitions.Add(col);
            }
            return definitions;
        }

        /// <summary>
        /// Walks the field list in order, skips the primary key, and builds a definition from each
        /// field's CLR type. A matching advanced entry can refine width, table prefix, description
        /// and format, or turn a text or integer field into a CodeDefinition. It stops after
        /// maxColumnNumber definitions: with 3, the counter reads 2, 3 and then 4 after the third
        /// add, which breaks the loop. A maxColumnNumber of 0 or less still yields one definition
        /// when any field is left.
        /// </summary>
        public static ColumnDefinitions CreateDefinitions(List<FieldColumnInfo> columns, List<ColumnDefintionInfo> advancedColumnsDefinition, int maxColumnNumber, string excludePkName)
        {
            ColumnDefinitions columnsDef = new ColumnDefinitions();
            AbstractDefinition col = null;
            // Starts at 1 and is bumped after each add, so it is always one more than the number
            // of definitions built so far.
            short currentColumnNumber = 1;
            // The primary key is skipped by case-insensitive comparison, so a field "ID" matches
            // excludePkName "id". Both excludePkName and every field Name must be non-null, since
            // ToLower is called on each.
            foreach (FieldColumnInfo item in columns.Where(a => { return a.Name.ToLower() != excludePkName.ToLower(); }))
            {
                ColumnDefintionInfo advancedColumnDef = null;
                switch (item.ColumnType.Name.ToLower())
                {
                    case "string":
                        col = new TextDefinition() { Property = item.Name, Description = item.Name };
                        // Matching is case-insensitive on Property and takes the first advanced
                        // entry when several share a name; with no match the plain TextDefinition
                        // keeps the field name as its header.
                        advancedColumnDef = advancedColumnsDefinition.FirstOrDefault(a => { return a.Property.ToLower() == col.Property.ToLower(); });
                        if (advancedColumnDef == null)
                            break;

                        // A CodeDefinition override replaces the text definition entirely. It
                        // keeps the field name as Property but takes description, width,
                        // filter-bar prefix and view name from the advanced entry.
                        if (advancedColumnDef.Type == ColumnType.CodeDefinition)
                        {
                            col = new CodeDefinition()
                            {
                                Property = item.Name,
                                Description = advancedColumnDef.Description,
                                CharNumber = advancedColumnDef.CharNumber,
                                FilterbarTablePrefix = advancedColumnDef.FilterbarTablePrefix,
                                ViewName = advancedColumnDef.ViewName
                            };
                        }
                        else
                        {
                            // Any other advanced type keeps the TextDefinition and only copies
                            // width, prefix and description onto it; the advanced Type value is
                            // not used further.
                            col.CharNumber = advancedColumnDef.CharNumber;
                            col.FilterbarTablePrefix = advancedColumnDef.FilterbarTablePrefix;
                            col.Description = advancedColumnDef.Description;
                        }
                        break;
                    case "int16":
                    case "int32":
                    case "int64":
                        // Integers follow the same rules as strings, and an advanced entry can
                        // also supply a FormatInfoName for them.
                        col = new IntegerDefinition() { Property = item.Name, Description = item.Name };
                        advancedColumnDef = advancedColumnsDefinition.FirstOrDefault(a => { return a.Property.ToLower() == col.Property.ToLower(); });
                        if (advancedColumnDef == null)
                            break;

                        if (advancedColumnDef.Type == ColumnType.CodeDefinition)
                        {
                            col = new CodeDefinition()
                            {
                                Property = item.Name,
                                Description = advancedColumnDef.Description,
                                CharNumber = advancedColumnDef.CharNumber,
                                FilterbarTablePrefix = advancedColumnDef.FilterbarTablePrefix,
                                ViewName = advancedColumnDef.ViewName
                            };
                        }
                        else
                        {
                            col.CharNumber = advancedColumnDef.CharNumber;
                            col.FilterbarTablePrefix = advancedColumnDef.FilterbarTablePrefix;
                            col.Description = advancedColumnDef.Description;
                            // An empty advanced FormatInfoName leaves the integer definition's
                            // existing value in place rather than clearing it.
                            if (!string.IsNullOrEmpty(advancedColumnDef.FormatInfoName))
                                (col as IntegerDefinition).FormatInfoName = advancedColumnDef.FormatInfoName;
                        }
                        break;
                    case "decimal":
                        col = new DecimalDefinition() { Property = item.Name, Description = item.Name };
                        advancedColumnDef = advancedColumnsDefinition.FirstOrDefault(a => { return a.Property.ToLower() == col.Property.ToLower(); });
                        // Decimals are never turned into a CodeDefinition; an advanced entry only
                        // refines width, prefix, description and format.
                        if (advancedColumnDef != null)
                        {
                            col.CharNumber = advancedColumnDef.CharNumber;
                            col.FilterbarTablePrefix = advancedColumnDef.FilterbarTablePrefix;
                            col.Description = advancedColumnDef.Description;
                            if (!string.IsNullOrEmpty(advancedColumnDef.FormatInfoName))
                                (col as DecimalDefinition).FormatInfoName = advancedColumnDef.FormatInfoName;
                        }
                        // Runs after the advanced settings, so a format name the helper derives
                        // from the field name overrides one supplied by the advanced entry; only
                        // when the helper fails does the advanced FormatInfoName survive.
                        string formatInfoName = string.Empty;
                        if (FormatInfoHelper.TryGetDecimalFormatInfoNameFromFieldName(item.Name, out formatInfoName))
                        {
                            (col as DecimalDefinition).FormatInfoName = formatInfoName;
                        }
                        break;
                    // Doubles are refined like decimals but without the name-based helper lookup.
                    case "double":
                        col = new DoubleDefinition() { Property = item.Name, Description = item.Name };
                        advancedColumnDef = advancedColumnsDefinition.FirstOrDefault(a => { return a.Property.ToLower() == col.Property.ToLower(); });
                        if (advancedColumnDef == null)
                            break;
                        col.CharNumber = advancedColumnDef.CharNumber;
                        col.FilterbarTablePrefix = advancedColumnDef.FilterbarTablePrefix;
                        col.Description = advancedColumnDef.Description;
                        if (!string.IsNullOrEmpty(advancedColumnDef.FormatInfoName))
                            (col as DoubleDefinition).FormatInfoName = advancedColumnDef.FormatInfoName;
                        break;
                    // Boolean and DateTime fields ignore advanced entries altogether and keep the
                    // field name as their header.
                    case "boolean":
                        col = new BooleanDefinition() { Property = item.Name, Description = item.Name };
                        break;
                    case "datetime":
                        col = new DateDefinition() { Property = item.Name, Description = item.Name };
                        break;
                }
                // Int32.MinValue marks a width nobody set; the width then falls back to the header
                // length capped at 20, so "Code" gives 4 and a 32-character description gives 20.
                if (col.CharNumber == Int32.MinValue)
                    col.CharNumber = col.Description.Length > 20 ? 20 : col.Description.Length;
                columnsDef.Add(col);

                // The limit check comes after the add, so the definition that reaches the limit is
                // still included.
                currentColumnNumber++;
                if (currentColumnNumber > maxColumnNumber)
                    break;
            }
            return columnsDef;
        }

        /// <summary>
        /// Crea le definizioni (IDefinition) dei campi da visualizzare
        /// </summary>
        /// <param name="columns"></param>
        /// <param name="include"></param>
        /// <returns></returns>
        public static ColumnDefinitions CreateDefinitions(IEnumerable<Tuple<string, Type>> columns, Predicate<string> include = null)
        {
            // Mirrors the DataColumn overload for callers holding plain name/type pairs. Item1 is
            // both Property and Description, Item2's short type name chooses the class, and the
            // predicate receives just the name. The width is again the name length, e.g. ("Total",
            // typeof(decimal)) gives a DecimalDefinition with CharNumber 5.
            ColumnDefinitions definitions = new ColumnDefinitions();
            AbstractDefinition col = null;
            foreach (Tuple<string, Type> c in columns)
            {
                if (include == null || include(c.Item1))
                {
                    // Uses Type.Name, so for a Nullable<int> the name is "Nullable`1", which
                    // matches none of these labels.
                    switch (c.Item2.Name.ToLower())
                    {
                        case "string":
                            col = new TextDefinition() { Property = c.Item1, Description = c.Item1 };
                            break;
                        case "int16":
                        case "int32":
                        case "int64":
                            col = new IntegerDefinition() { Property = c.Item1, Description = c.Item1 };
                            break;
                        case "decimal":
                            col = new DecimalDefinition() { Property = c.Item1, Description = c.Item1 };
                            string formatInfoName = string.Empty;
                            if (FormatInfoHelper.TryGetDecimalFormatInfoNameFromFieldName(c.Item1, out formatInfoName))
                            {
                                (col as DecimalDefinition).FormatInfoName = formatInfoName;
                            }
                            break;
                        case "double":
                            col = new DoubleDefinition() { Property = c.Item1, Description = c.Item1 };
                            break;
                        case "boolean":
                            col = new BooleanDefinition() { Property = c.Item1, Description = c.Item1 };
                            break;
                        case "datetime":
                            col = new DateDefinition() { Property = c.Item1, Description = c.Item1 };
                            break;
                    }
                    col.CharNumber = col.Description.Length;
                    definitions.Add(col);
                }
            }
            return definitions;
        }

        /// <summary>
        /// Converts advanced definitions, in list order, into ready definitions. Per-type options
        /// are set only when the source has them, every description runs through
        /// GridColumn.PrepareHeader, and only the first five are marked as included. Unlike the
        /// CreateDefinitions overload over the same input, it copies TextType and skips the
        /// name-based decimal format lookup.
        /// </summary>
        public static ColumnDefinitions ConvertToColumnDefinition2(List<ColumnDefintionInfo> advancedColumnsDefinition)
        {
            ColumnDefinitions definitions = new ColumnDefinitions();
            // Position counter used only for the five-column Include cut-off near the end of the
            // loop.
            int counter = 1;
            foreach (ColumnDefintionInfo item in advancedColumnsDefinition)
            {
                AbstractDefinition columnDef = null;
                switch (item.Type)
                {
                    case ColumnType.TextDefinition:
                        // TextType is copied only for text columns.
                        columnDef = new TextDefinition();
                        (columnDef as TextDefinition).TextType = item.TextType;
                        break;
                    case ColumnType.IntegerDefinition:
                        columnDef = new IntegerDefinition();
                        // Blank format names are skipped, so the definition keeps whatever
                        // FormatInfoName it is created with.
                        if (!string.IsNullOrWhiteSpace(item.FormatInfoName))
                            (columnDef as IntegerDefinition).FormatInfoName = item.FormatInfoName;
                        break;
                    case ColumnType.DecimalDefinition:
                        columnDef = new DecimalDefinition();
                        if (!string.IsNullOrWhiteSpace(item.FormatInfoName))
                            (columnDef as DecimalDefinition).FormatInfoName = item.FormatInfoName;
                        break;
                    case ColumnType.DoubleDefinition:
                        columnDef = new DoubleDefinition();
                        if (!string.IsNullOrWhiteSpace(item.FormatInfoName))
                            (columnDef as DoubleDefinition).FormatInfoName = item.FormatInfoName;
                        break;
                    case ColumnType.BooleanDefinition:
                        columnDef = new BooleanDefinition();
                        break;
                    case ColumnType.DateDefinition:
                        columnDef = new DateDefinition();
                        break;
                    case ColumnType.CodeDefinition:
                        columnDef = new CodeDefinition();
                        (columnDef as CodeDefinition).ViewName = item.ViewName;
                        break;
                    case ColumnType.ComboDefinition:
                        columnDef = new ComboDefinition();
                        (columnDef as ComboDefinition).EnumName = item.EnumName;
                        // Combo entries come from EnumHelper for EnumName, one ComboItem per
                        // entry.
                        foreach (EnumEntry enumEntry in EnumHelper.GetEnums(item.EnumName))
                        {
                            (columnDef as ComboDefinition).Items.Add(new ComboItem() { Text = enumEntry.Text, Value = enumEntry.Value });
                        }
                        break;
                    case ColumnType.ActionDefinition:
                        // Action columns get a fixed image path and assembly name and take their
                        // action from item.Action. Their Property is built from that action, so
                        // Action "Print" becomes "Action_Print". Because Property is already set,
                        // the fallback to item.Property further down does not apply to them.
                        columnDef = new ActionDefinition();
                        (columnDef as ActionDefinition).Image = @"Themes/$Theme/Images/plus.png";
                        (columnDef as ActionDefinition).ImageAssemblyFile = "WpfEstro";
                        (columnDef as ActionDefinition).Action = item.Action;
                        (columnDef as ActionDefinition).Text = GridColumn.PrepareHeader(item.Description);
                        (columnDef as ActionDefinition).Property = string.Format("Action_{0}", item.Action);
                        break;
                    case ColumnType.ModalDefinition:
                        columnDef = new ModalDefinition();
                        if (!string.IsNullOrWhiteSpace(item.ItemName))
                            (columnDef as ModalDefinition).ItemName = item.ItemName;
                        // EditType is copied only when it is not DataType.None, leaving the
                        // definition's initial value otherwise.
                        if (item.EditType != DataType.None)
                            (columnDef as ModalDefinition).EditType = item.EditType;
                        if (!string.IsNullOrWhiteSpace(item.FormatInfoName))
                            (columnDef as ModalDefinition).FormatInfoName = item.FormatInfoName;
                        break;
                    case ColumnType.TimeDefinition:
                        columnDef = new TimeDefinition();
                        (columnDef as TimeDefinition).TimeInputFormat = item.TimeInputFormat;
                        break;
                    case ColumnType.SelectColumn:
                        break;
                    case ColumnType.GraphComboColumn:
                        break;
                    case ColumnType.None:
                        break;
                }
                // Every description goes through GridColumn.PrepareHeader, action columns
                // included, whose Text was prepared the same way above.
                columnDef.Description = GridColumn.PrepareHeader(item.Description);
                columnDef.CharNumber = item.CharNumber;

                // Only definitions still lacking a Property take the item's Property; among the
                // built cases that is every type except ActionDefinition.
                if (string.IsNullOrWhiteSpace(columnDef.Property))
                    columnDef.Property = item.Property;

                // Post-increment means the first item compares 1 <= 5 and the sixth compares 6 <=
                // 5. Items one to five are therefore included and the rest are not, e.g. seven
                // items give five included and two excluded.
                columnDef.Include = counter++ <= 5;
                // A blank ControlDescriptor leaves the definition's own value untouched instead of
                // overwriting it with an empty string.
                if (!string.IsNullOrWhiteSpace(item.ControlDescriptor))
                {
                    columnDef.ControlDescriptorName = item.ControlDescriptor;
                }
                definitions.Add(columnDef);
            }
            return definitions;
        }

        /// <summary>
        /// Definisce una collezioni di Descrittori di colonna (dall'oggetto di tipo xmlnode passato in argomento)
        /// </summary>
        /// <param name="root"></param>
        /// <param name="resolveUserVariable"></param>
        /// <returns></returns>
        public static ColumnDefinitions ConvertToColumnDefinition(XmlNode root, bool resolveUserVariable)
        {
            // Accepts only an element named "Columns"; a null root or any other name throws
            // NotSupportedException before anything is built. Child elements become definitions in
            // document order, and FirstFocusableProperty, when present on the root, is copied onto
            // the collection.
            ColumnDefinitions definitions = new ColumnDefinitions();
            if (root != null && root.Name == "Columns")
            {
                XmlNodeList childColumn = root.ChildNodes;
                
                // ChildNodes also contains comments and whitespace text nodes; AddToDefinition
                // filters them out by node type.
                AddToDefinition(definitions, childColumn, resolveUserVariable);

                // The attribute indexer gives null when the attribute is absent, so
                // FirstFocusableProperty then keeps the collection's default.
                if (root.Attributes["FirstFocusableProperty"] != null)
                    definitions.FirstFocusableProperty = root.Attributes["FirstFocusableProperty"].Value;
            }
            else
                throw new NotSupportedException();
            return definitions;
        }

        /// <summary>
        /// Definisce la collenzione da una collezioni di elementi di tipo XmlNode
        /// </summary>
        /// <param name="definitions"></param>
        /// <param name="list"></param>
        /// <param name="resolveUserVariable"></param>
        static void AddToDefinition(ColumnDefinitions definitions, IEnumerable list, bool resolveUserVariable)
        {
            // Converts each element child that passes the license check and adds it, so the first
            // problem in any column aborts the whole collection with an exception. Definitions are
            // keyed by RealBindingName. When a duplicate key is an ActionDefinition, the message
            // names its action; otherwise it names the binding.
            AbstractDefinition def = null;
            foreach (XmlNode node in list)
            {
                // Non-element nodes, and elements that BuilderUtil.CanUseAccordingLicense rejects,
                // are skipped silently rather than reported.
                if (node.NodeType == XmlNodeType.Element && BuilderUtil.CanUseAccordingLicense(node, resolveUserVariable))
                {
                    def = DefineColumnDefinition(node, resolveUserVariable);
                    // ContainsKey is checked before Add, so a duplicate raises the descriptive
                    // exception before the collection is changed.
                    if (definitions.ContainsKey(def.RealBindingName))
                    {
                        if (def is ActionDefinition)
                            throw new Exception(string.Format("E' presente più di una colonna di tipo Action per l'azione {0}", (def as ActionDefinition).Action));
                        else
                            throw new Exception(string.Format("E' presente più di una colonna per la proprietà {0}", def.RealBindingName));
                    }
                    definitions.Add(def);
                }
            }
        }

        /// <summary>
        /// The element names DefineColumnDefinition recognises. Contains compares them exactly and
        /// case-sensitively, so "textdefinition" is rejected.
        /// </summary>
        static string[] ColumnNames = new string[]{ "TextDefinition", "CodeDefinition", "DateDefinition", "DecimalDefinition",  
            "IntegerDefinition", "DoubleDefinition", "BooleanDefinition", "ModalDefinition", 
            "SelectDefinition", "ComboDefinition", "GraphicComboDefinition", "ActionDefinition", "TimeDefinition", "AutoCompleteDefinition"};


        /// <summary>
        /// Definisce il descrittore di colonna
        /// </summary>
        /// <param name="node"></param>
        /// <param name="resolveUserVariable"></param>
        /// <returns></returns>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        private static AbstractDefinition DefineColumnDefinition(XmlNode node, bool resolveUserVariable)
        {
            // Rejects an unknown element name before any attribute is looked at.
            if (!ColumnNames.Contains(node.Name))
                throw new Exception(new TextItem("'{0}' non è una definizione di colonna valida", -1, new string[] { node.Name }).Text);
            // This first Property check only tests that the attribute exists: an empty Property=""
            // passes here and is caught by the non-empty check after the attributes are parsed.
            // Select and Action columns are exempt from both checks.
            if (node.Name != "SelectDefinition" && node.Name != "ActionDefinition" && node.Attributes["Property"] == null)
                throw new Exception(new TextItem("Column definition non valida", -1).Text);

            AbstractDefinition definition = null;

            // These locals are captured by the defineAttribute lambda and filled one attribute at
            // a time; the construction switch further down reads them.
            string attrProperty = string.Empty;
            string attrDescription = string.Empty;
            string attrIsReadOnly = string.Empty;
            string attrCharNumber = string.Empty;
            string attrFormatInfoName = string.Empty;
            string mask = string.Empty;
            string viewName = string.Empty;
            string itemName = string.Empty;
            string linkedField = string.Empty;
            string attrAction = string.Empty;
            string attrImage = string.Empty;
            string attrImageAssemblyFile = string.Empty;
            string attrText = string.Empty;
            string attrControlDescriptorName = string.Empty;
            string attrFilterbarTablePrefix = string.Empty;
            string attrDataType = string.Empty;
            string attrEnumName = string.Empty;
            string attrQueryName = string.Empty;

            // Defaults for attributes that are absent or empty: String edit type, editable,
            // included, and HourMinuteSecond time input.
            DataType dataType = DataType.String;
            bool isReadOnly = false;
            bool toInclude = true;
            // Int32.MinValue means no CharNumber was given; that is rejected after parsing,
            // because every column type requires a width.
            int charNumber = Int32.MinValue;
            // The decimal extremes mean no bound was given; each numeric case in the construction
            // switch turns them into the limits of its own type.
            decimal minValue = decimal.MinValue;
            decimal maxValue = decimal.MaxValue;
            TimeInputFormat timeInputFormat = TimeInputFormat.HourMinuteSecond;

            // Validates one attribute and stores it into the captured locals, throwing when the
            // attribute does not belong to the element type or its value does not parse. The early
            // return ignores an attribute with an empty value completely, even one whose name
            // would otherwise be rejected as unknown.
            Action<string, string, string> defineAttribute = new Action<string, string, string>((nodeName, attrName, value) =>
            {
                if (string.IsNullOrEmpty(value))
                    return;

                switch (attrName)
                {
                    case "EnumName":
                        attrEnumName = value;
                        break;
                    case "Property":
                        attrProperty = value;
                        break;
                    case "Description":
                        attrDescription = value;
                        break;
                    case "FormatInfoName":
                        // FormatInfoName is allowed only on Double, Decimal, Integer, Date and
                        // Modal columns; the Date test reads node.Name, which holds the same value
                        // as nodeName here.
                        if (nodeName != typeof(DoubleDefinition).Name && nodeName != typeof(DecimalDefinition).Name &&
                            nodeName != typeof(IntegerDefinition).Name && node.Name != typeof(DateDefinition).Name
                            && nodeName != typeof(ModalDefinition).Name)
                            throw new Exception(new TextItem("Attributo '{0}' non riconosciuto per {1}", -1, new string[] { "FormatInfoName", nodeName }).Text);
                        attrFormatInfoName = value;
                        break;
                    // bool.Parse accepts "true" or "false" in any letter case and throws
                    // FormatException on anything else. The text is also kept in attrIsReadOnly so
                    // the ControlDescriptor check can tell whether the attribute was given at all.
                    case "IsReadOnly":
                        attrIsReadOnly = value;
                        if (attrIsReadOnly.Length > 0)
                        {
                            isReadOnly = bool.Parse(attrIsReadOnly);
                        }
                        break;
                    // Mask is allowed only on Code and Text columns. When resolveUserVariable is
                    // true, a value starting with "$" and longer than one character is replaced
                    // with user context data, e.g. "$ZipMask" is looked up as "ZipMask"; a lone
                    // "$" is kept literally.
                    case "Mask":
                        if (nodeName != typeof(CodeDefinition).Name && nodeName != typeof(TextDefinition).Name)
                            throw new Exception(new TextItem("Attributo 'Mask' non riconosciuto per {0}", -1, new string[] { nodeName }).Text);
                        mask = value;
                        if (!string.IsNullOrEmpty(mask) && mask.StartsWith("$") && mask.Length > 1 && resolveUserVariable)
                            mask = GetUserContextData(mask);
                        break;
                    // ViewName is stored before the type check, but a wrong element type throws
                    // anyway, so the stored value is never used in that case.
                    case "ViewName":
                        viewName = value;
                        if (nodeName != typeof(CodeDefinition).Name)
                            throw new Exception(new TextItem("Attributo '{0}' non riconosciuto per {1}", -1, new string[] { "ViewName", nodeName }).Text);
                        break;
                    case "ItemName":
                        if (nodeName != typeof(ModalDefinition).Name)
                            throw new Exception(new TextItem("Attributo '{0}' non riconosciuto per {1}", -1, new string[] { "ItemName", nodeName }).Text);
                        itemName = value;
                        break;
                    // EditType is restricted to Modal columns and parsed by Enum.Parse, which is
                    // case-sensitive here and throws ArgumentException for a name that DataType
                    // lacks.
                    case "EditType":
                        if (nodeName != typeof(ModalDefinition).Name)
                            throw new Exception(new TextItem("Attributo '{0}' non riconosciuto per {1}", -1, new string[] { "ItemName", nodeName }).Text);
                        attrDataType = value;
                        dataType = (DataType)Enum.Parse(typeof(DataType), value);
                        break;
                    // LinkedDataValue is accepted only on Code columns.
                    case "LinkedDataValue":
                        if (nodeName != typeof(CodeDefinition).Name)
                            throw new Exception(new TextItem("Attributo '{0}' non riconosciuto per {1}", -1, new string[] { "LinkedDataValue", nodeName }).Text);
                        linkedField = value;
                        break;
                    // A non-integer width throws here; TryParse sets charNumber to 0 on failure,
                    // but the throw stops that value from being used.
                    case "CharNumber":
                        if (!Int32.TryParse(value, out charNumber))
                            throw new Exception(new TextItem("Indicare un valore intero nell'attributo '{0}'", -1, new string[] { "CharNumber" }).Text);
                        break;
                    // MinValue is accepted on Decimal, Integer, Double and Time columns. Each
                    // numeric kind validates the text with its own parser before ConvertHelper
                    // produces the stored decimal. For an Integer, "-5" passes Int64.TryParse and
                    // is stored as -5m.
                    case "MinValue":
                        if (nodeName != typeof(DecimalDefinition).Name && nodeName != typeof(IntegerDefinition).Name &&
                            nodeName != typeof(DoubleDefinition).Name &&
                            nodeName != typeof(TimeDefinition).Name)
                            throw new Exception(new TextItem("Attributo '{0}' non riconosciuto per {1}", -1, new string[] { "MinValue", nodeName }).Text);
                        if (nodeName == typeof(DecimalDefinition).Name)
                        {
                            if (!decimal.TryParse(value, out minValue))
                                throw new Exception(new TextItem("Indicare un valore decimale corretto nell'attributo '{0}'", -1, new string[] { "MinValue" }).Text);
                            minValue = ConvertHelper.ToType<decimal>(value);
                        }
                        if (nodeName == typeof(IntegerDefinition).Name)
                        {
                            Int64 tmpMinValue = Int64.MinValue;
                            if (!Int64.TryParse(value, out tmpMinValue))
                                throw new Exception(new TextItem("Indicare un valore intero corretto nell'attributo '{0}'", -1, new string[] { "MinValue" }).Text);
                            minValue = (decimal)ConvertHelper.ToType<Int64>(value);
                        }
                        if (nodeName == typeof(DoubleDefinition).Name)
                        {
                            double tmpMinValue = Double.MinValue;
                            if (!Double.TryParse(value, out tmpMinValue))
                                throw new Exception(new TextItem("Indicare un valore double corretto nell'attributo '{0}'", -1, new string[] { "MinValue" }).Text);
                            minValue = ConvertHelper.ToType<decimal>(value);
                        }
                        break;
                    // MaxValue follows the same rules as MinValue, with decimal.MaxValue as the
                    // unset marker.
                    case "MaxValue":
                        if (nodeName != typeof(DecimalDefinition).Name && nodeName != typeof(IntegerDefinition).Name &&
                            nodeName != typeof(DoubleDefinition).Name &&
                            nodeName != typeof(TimeDefinition).Name)
                            throw new Exception(new TextItem("Attributo '{0}' non riconosciuto per {1}", -1, new string[] { "MaxValue", nodeName }).Text);
                        if (nodeName == typeof(DecimalDefinition).Name)
                        {
                            if (!decimal.TryParse(value, out maxValue))
                                throw new Exception(new TextItem("Indicare un valore decimale corretto nell'attributo '{0}'", -1, new string[] { "MaxValue" }).Text);
                            maxValue = ConvertHelper.ToType<decimal>(value);
                        }
                        if (nodeName == typeof(IntegerDefinition).Name)
                        {
                            Int64 tmpMaxValue = Int64.MaxValue;
                            if (!Int64.TryParse(value, out tmpMaxValue))
                                throw new Exception(new TextItem("Indicare un valore intero corretto nell'attributo '{0}'", -1, new string[] { "MaxValue" }).Text);
                            maxValue = (decimal)ConvertHelper.ToType<Int64>(value);
                        }
                        if (nodeName == typeof(DoubleDefinition).Name)
                        {
                            double tmpMaxValue = Double.MaxValue;
                            if (!Double.TryParse(value, out tmpMaxValue))
                                throw new Exception(new TextItem("Indicare un valore intero corretto nell'attributo '{0}'", -1, new string[] { "MaxValue" }).Text);
                            maxValue = ConvertHelper.ToType<decimal>(value);
                        }
                        break;
                    // Action, Image, ImageAssemblyFile and Text belong only to ActionDefinition,
                    // and their values are stored as given.
                    case "Action":
                        if (nodeName != typeof(ActionDefinition).Name)
                            throw new Exception(new TextItem("Attributo '{0}' non riconosciuto per {1}", -1, new string[] { "Action", nodeName }).Text);
                        if (string.IsNullOrEmpty(value))
                            throw new Exception(new TextItem("Indicare il nome di una azione nell'attributo '{0}'", -1, new string[] { "Action" }).Text);
                        attrAction = value;
                        break;
                    case "Image":
                        if (nodeName != typeof(ActionDefinition).Name)
                            throw new Exception(new TextItem("Attributo '{0}' non riconosciuto per {1}", -1, new string[] { "Image", nodeName }).Text);
                        attrImage = value;
                        break;
                    case "ImageAssemblyFile":
                        if (nodeName != typeof(ActionDefinition).Name)
                            throw new Exception(new TextItem("Attributo '{0}' non riconosciuto per {1}", -1, new string[] { "ImageAssemblyFile", nodeName }).Text);
                        attrImageAssemblyFile = value;
                        break;
                    case "Text":
                        if (nodeName != typeof(ActionDefinition).Name)
                            throw new Exception(new TextItem("Attributo '{0}' non riconosciuto per {1}", -1, new string[] { "Text", nodeName }).Text);
                        attrText = value;
                        break;
                    // ControlDescriptor and FilterbarTablePrefix are accepted on every column
                    // type; conflicts with ControlDescriptor are checked later, per type.
                    case "ControlDescriptor":
                        attrControlDescriptorName = value;
                        break;
                    case "FilterbarTablePrefix":
                        attrFilterbarTablePrefix = value;
                        break;
                    // Include must parse with bool.TryParse ("true" or "false", any case);
                    // anything else throws.
                    case "Include":
                        if (!bool.TryParse(value, out toInclude))
                            throw new Exception(new TextItem("Indicare un valore booleano nell'attributo '{0}'", -1, new string[] { "Include" }).Text);
                        break;
                    // TimeInputFormat is only for Time columns; Enum.TryParse here is
                    // case-sensitive and also accepts numeric strings.
                    case "TimeInputFormat":
                        if (nodeName != typeof(TimeDefinition).Name)
                            throw new Exception(new TextItem("Attributo '{0}' non riconosciuto per {1}", -1, new string[] { attrName, nodeName }).Text);
                        if (!Enum.TryParse<TimeInputFormat>(value, out timeInputFormat))
                            throw new Exception(new TextItem("Indicare un valore corretto per l'attributo '{0}'", -1, new string[] { "TimeInputFormat" }).Text);
                        break;
                    // QueryName is only for AutoComplete columns, and a later check makes it
                    // required there.
                    case "QueryName":
                        if (nodeName != typeof(AutoCompleteDefinition).Name)
                            throw new Exception(new TextItem("Attributo '{0}' non riconosciuto per {1}", -1, new string[] { attrName, nodeName }).Text);
                        attrQueryName = value;
                        break;
                    // Any attribute name not listed throws. LicenseGroup, although written after
                    // default, is its own case label and is accepted without storing anything.
                    default:
                        throw new Exception(new TextItem("Attributo '{0}' non riconosciuto per {1}", -1, new string[] { attrName, nodeName }).Text);
                    case "LicenseGroup":
                        break;
                }
            });            

            // The XPath "./@*" selects every attribute of the element; each is paired with the
            // element name so the lambda can validate it against the column type.
            var attrs = from XmlNode a in node.SelectNodes("./@*")
                         where a.NodeType == XmlNodeType.Attribute
                         select new { NodeName = node.Name, AttrName = a.Name, Value = a.Value };
            // Attributes are handled in document order and the first invalid one throws, so later
            // attributes on the same element are never examined.
            if (attrs.Count() > 0)
            {
                attrs.ToList().ForEach(a => { defineAttribute(a.NodeName, a.AttrName, a.Value); });
            }

            // Property must be non-empty for every type except Select and Action, whose Property
            // is assigned during construction.
            if (string.IsNullOrEmpty(attrProperty) && node.Name != "SelectDefinition" && node.Name != "ActionDefinition")
                throw new Exception(new TextItem("E' obbligatorio definire l'attributo 'Property', controllare la definizione della colonna '{0}'", -1, new string[] { node.Name }).Text);

            // Item children are read once here and reused by the combo cases. Without EnumName,
            // Combo and GraphicCombo need at least one Items/Item, and other types may not have
            // any; with EnumName both checks are skipped.
            var items = node.SelectNodes("Items/Item");
            if (string.IsNullOrEmpty(attrEnumName))
            {
                if (items.Count == 0)
                {
                    if (node.Name == typeof(GraphicComboDefinition).Name || node.Name == typeof(ComboDefinition).Name)
                        throw new Exception(new TextItem("Definire una collezione di Item per il contenuto della colonna {0}", -1, new string[] { node.Name }).Text);
                }
                if (items.Count > 0 && (node.Name != typeof(GraphicComboDefinition).Name && node.Name != typeof(ComboDefinition).Name))
                    throw new Exception(new TextItem("Collezione di Item non supportata per la colonna {0}", -1, new string[] { node.Name }).Text);
            }            


            // CharNumber is mandatory for every column type, Select and Action included.
            if (charNumber == Int32.MinValue)
                throw new Exception(new TextItem("Indicare un valore intero nell'attributo '{0}'", -1, new string[] { "CharNumber" }).Text);

            // Description is required everywhere except SelectDefinition.
            if (string.IsNullOrEmpty(attrDescription) && node.Name != "SelectDefinition")
                throw new Exception(new TextItem("E' obbligatorio definire l'attributo 'Description', controllare la definizione della colonna '{0}' definita per Property = '{1}'", -1, new string[] { node.Name, attrProperty }).Text);

            // An action column needs an Action and at least one of Text or Image.
            if (node.Name == "ActionDefinition")
            {
                if (string.IsNullOrEmpty(attrAction))
                    throw new Exception(new TextItem("E' obbligatorio definire l'attributo 'Action', controllare la definizione della colonna '{0}'", -1, new string[] { node.Name }).Text);
                if (string.IsNullOrEmpty(attrText) && string.IsNullOrEmpty(attrImage))
                    throw new Exception(new TextItem("E' obbligatorio definire l'attributo 'Text' o l'attributo 'Image', controllare la definizione della colonna '{0}'", -1, new string[] { node.Name }).Text);
            }

            if (node.Name == typeof(AutoCompleteDefinition).Name)
            {
                if (string.IsNullOrEmpty(attrQueryName))
                    throw new Exception(new TextItem("E' obbligatorio definire l'attributo 'QueryName', controllare la definizione della colonna '{0}'", -1, new string[] { node.Name }).Text);                
            }

            // When ControlDescriptor is set, each type rejects the attributes it conflicts with:
            // Mask and IsReadOnly for text; bounds and IsReadOnly for numbers; IsReadOnly and
            // ItemName for modal; IsReadOnly, ViewName and Mask for code. Select and Action
            // columns may not use ControlDescriptor at all, and other types have no restriction.
            // For numbers any explicit MinValue or MaxValue counts, because the check compares
            // against the unset decimal extremes.
            Action<string> CheckAttributeWithControlDescriptor = new Action<string>((definitionName) =>
                {
                    if (!string.IsNullOrEmpty(attrControlDescriptorName))
                    {
                        switch (definitionName)
                        {
                            case "TextDefinition":
                                if (!string.IsNullOrEmpty(mask) || !string.IsNullOrEmpty(attrIsReadOnly))
                                    throw new Exception(string.Format("Nella definizione della colonna '{0}' l'attributo ControlDescriptor è valorizzato con '{1}', pertanto non è possibile usare gli attributi Mask e IsReadOnly", attrProperty, attrControlDescriptorName));
                                break;
                            case "DecimalDefinition":
                            case "IntegerDefinition":
                            case "DoubleDefinition":
                                if (minValue != decimal.MinValue || maxValue != decimal.MaxValue || !string.IsNullOrEmpty(attrIsReadOnly))
                                    throw new Exception(string.Format("Nella definizione della colonna '{0}' l'attributo ControlDescriptor è valorizzato con '{1}', pertanto non è possibile usare gli attributi IsReadOnly, MinValue e MaxValue", attrProperty, attrControlDescriptorName));
                                break;
                            case "BooleanDefinition":
                                if (!string.IsNullOrEmpty(attrIsReadOnly))
                                    throw new Exception(string.Format("Nella definizione della colonna '{0}' l'attributo ControlDescriptor è valorizzato con '{1}', pertanto non è possibile usare l'attributo IsReadOnly", attrProperty, attrControlDescriptorName));
                                break;
                            case "DateDefinition":
                                if (!string.IsNullOrEmpty(attrIsReadOnly))
                                    throw new Exception(string.Format("Nella definizione della colonna '{0}' l'attributo ControlDescriptor è valorizzato con '{1}', pertanto non è possibile usare gli attributi IsReadOnly", attrProperty, attrControlDescriptorName));
                                break;
                            case "ModalDefinition":
                                if (!string.IsNullOrEmpty(attrIsReadOnly) || !string.IsNullOrEmpty(itemName))
                                    throw new Exception(string.Format("Nella definizione della colonna '{0}' l'attributo ControlDescriptor è valorizzato con '{1}', pertanto non è possibile usare gli attributi IsReadOnly e ItemName", attrProperty, attrControlDescriptorName));
                                break;
                            case "CodeDefinition":
                                if (!string.IsNullOrEmpty(attrIsReadOnly) || !string.IsNullOrEmpty(viewName) || !string.IsNullOrEmpty(mask))
                                    throw new Exception(string.Format("Nella definizione della colonna '{0}' l'attributo ControlDescriptor è valorizzato con '{1}', pertanto non è possibile usare gli attributi IsReadOnly, ViewName e Mask", attrProperty, attrControlDescriptorName));
                                break;
                            case "SelectDefinition":
                            case "ActionDefinition":
                                throw new Exception(string.Format("Non è possibile usare l'attributo ControlDescriptor per la definizione della colonna '{0}'", attrProperty));
                            default:
                                break;
                        }
                    }
                });

            // Runs after all attributes are parsed and before any object is created, so a
            // conflicting combination never produces a definition.
            CheckAttributeWithControlDescriptor(node.Name);

            // Builds the concrete class from the collected values; Select and Action return
            // directly, while the rest fall through to the final return.
            switch (node.Name)
            {
                case "TextDefinition":
                    definition = new TextDefinition()
                    {
                        Property = attrProperty,
                        Description = attrDescription,
                        CharNumber = charNumber,
                        IsReadOnly = isReadOnly,
                        Mask = mask,
                        ControlDescriptorName = attrControlDescriptorName,
                        FilterbarTablePrefix = attrFilterbarTablePrefix,
                        Include = toInclude
                    };
                    break;
                case "DecimalDefinition":
                    definition = new DecimalDefinition()
                    {
                        Property = attrProperty,
                        Description = attrDescription,
                        CharNumber = charNumber,
                        IsReadOnly = isReadOnly,
                        MinValue = minValue,
                        MaxValue = maxValue,
                        ControlDescriptorName = attrControlDescriptorName,
                        FilterbarTablePrefix = attrFilterbarTablePrefix,
                        Include = toInclude
                    };
                    if (!string.IsNullOrEmpty(attrFormatInfoName))
                        (definition as DecimalDefinition).FormatInfoName = attrFormatInfoName;
                    break;
                case "IntegerDefinition":
                    // Unset bounds become the Int64 range, so an Integer column without MinValue
                    // or MaxValue spans Int64.MinValue to Int64.MaxValue.
                    if (minValue == decimal.MinValue)
                        minValue = Int64.MinValue;
                    if (maxValue == decimal.MaxValue)
                        maxValue = Int64.MaxValue;

                    definition = new IntegerDefinition()
                    {
                        Property = attrProperty,
                        Description = attrDescription,
                        CharNumber = charNumber,
                        IsReadOnly = isReadOnly,
                        MinValue = minValue,
                        MaxValue = maxValue,
                        ControlDescriptorName = attrControlDescriptorName,
                        FilterbarTablePrefix = attrFilterbarTablePrefix,
                        Include = toInclude
                    };
                    // Without a FormatInfoName attribute the integer gets "Intero" instead of
                    // keeping the class default.
                    if (!string.IsNullOrEmpty(attrFormatInfoName))
                        (definition as IntegerDefinition).FormatInfoName = attrFormatInfoName;
                    else
                        (definition as IntegerDefinition).FormatInfoName = "Intero";
                    break;
                case "BooleanDefinition":
                    definition = new BooleanDefinition()
                    {
                        Property = attrProperty,
                        Description = attrDescription,
                        CharNumber = charNumber,
                        IsReadOnly = isReadOnly,
                        ControlDescriptorName = attrControlDescriptorName,
                        FilterbarTablePrefix = attrFilterbarTablePrefix,
                        Include = toInclude
                    };
                    break;
			    // The decimal bounds are converted to double, and unset ones become
			    // Double.MinValue and Double.MaxValue rather than the converted decimal extremes.
			    case "DoubleDefinition":
                    double tmpMinDoubleValue = Convert.ToDouble(minValue);
                    double tmpMaxDoubleValue = Convert.ToDouble(maxValue);
                    if (minValue == decimal.MinValue)
                        tmpMinDoubleValue = Double.MinValue;
                    if (maxValue == decimal.MaxValue)
                        tmpMaxDoubleValue = Double.MaxValue;
                    definition = new DoubleDefinition()
                    {
                        Property = attrProperty,
                        Description = attrDescription,
                        CharNumber = charNumber,
                        IsReadOnly = isReadOnly,
                        MinValue = tmpMinDoubleValue,
                        MaxValue = tmpMaxDoubleValue,
                        ControlDescriptorName = attrControlDescriptorName,
                        FilterbarTablePrefix = attrFilterbarTablePrefix,
                        Include = toInclude
                    };
                    if (!string.IsNullOrEmpty(attrFormatInfoName))
                        (definition as DoubleDefinition).FormatInfoName = attrFormatInfoName;
                    break;
                case "DateDefinition":
                    definition = new DateDefinition()
                    {
                        Property = attrProperty,
                        Description = attrDescription,
                        CharNumber = charNumber,
                        IsReadOnly = isReadOnly,
                        ControlDescriptorName = attrControlDescriptorName,
                        FilterbarTablePrefix = attrFilterbarTablePrefix,
                        Include = toInclude
                    };
                    if (!string.IsNullOrEmpty(attrFormatInfoName))
                        (definition as DateDefinition).FormatInfoName = attrFormatInfoName;
                    break;
                case "ModalDefinition":
                    definition = new ModalDefinition()
                    {
                        Property = attrProperty,
                        ItemName = itemName,
                        Description = attrDescription,
                        CharNumber = charNumber,
                        IsReadOnly = isReadOnly,
                        EditType = dataType,
                        ControlDescriptorName = attrControlDescriptorName,
                        FilterbarTablePrefix = attrFilterbarTablePrefix,
                        Include = toInclude
                    };
                    if (!string.IsNullOrEmpty(attrFormatInfoName))
                        (definition as ModalDefinition).FormatInfoName = attrFormatInfoName;
                    break;
                // Property is fixed to "IsSelected" whatever the XML says, and ControlDescriptor
                // and FilterbarTablePrefix are not carried over.
                case "SelectDefinition":
                    return new SelectDefinition()
                    {
                        Property = "IsSelected",
                        Description = attrDescription,
                        CharNumber = charNumber,
                        IsReadOnly = isReadOnly,
                        Include = toInclude
                    };
                // Mask and LinkedDataValue default to empty strings; ViewName comes from the
                // attribute, or stays empty when the attribute is absent.
                case "CodeDefinition":
                    definition = new CodeDefinition()
                    {
                        Property = attrProperty,
                        ViewName = viewName,
                        Description = attrDescription,
                        CharNumber = charNumber,
                        IsReadOnly = isReadOnly,
                        Mask = string.IsNullOrEmpty(mask) ? string.Empty : mask,
                        LinkedDataValue = string.IsNullOrEmpty(linkedField) ? string.Empty : linkedField,
                        ControlDescriptorName = attrControlDescriptorName,
                        FilterbarTablePrefix = attrFilterbarTablePrefix,
                        Include = toInclude
                    };
                    break;
                // With EnumName, the combo entries come from EnumHelper and any XML items are
                // ignored; without it, EnumCollectionBuilder turns the Items/Item nodes into
                // ComboItem entries. The list is handed over through
                // ITrustedColumnDefinitionAccessor under the name "Items".
                case "ComboDefinition":
                    EnumCollection<ComboItem> comboItemList = new EnumCollection<ComboItem>();

                    definition = new ComboDefinition()
                    {
                        Property = attrProperty,
                        Description = attrDescription,
                        CharNumber = charNumber,
                        IsReadOnly = isReadOnly,
                        ControlDescriptorName = attrControlDescriptorName,
                        FilterbarTablePrefix = attrFilterbarTablePrefix,
                        Include = toInclude,
                        EnumName = attrEnumName
                    };

                    if (string.IsNullOrEmpty(attrEnumName))
                    {
                        EnumCollectionBuilder.Add<ComboItem>(comboItemList, items, resolveUserVariable);
                    }
                    else
                    {
                        foreach (EnumEntry enumEntry in EnumHelper.GetEnums(attrEnumName))
                        {
                            comboItemList.Add(new ComboItem() { Text = enumEntry.Text, Value = enumEntry.Value });
                        }
                    }

                    (definition as ITrustedColumnDefinitionAccessor).Set("Items", comboItemList);
                    break;
                // GraphicCombo always builds its entries from the XML items, even when EnumName is
                // set, and passes them through the accessor as "ImageDefinition".
                case "GraphicComboDefinition":
                    EnumCollection<GraphicComboItem> imageComboItemList = new EnumCollection<GraphicComboItem>();
                    EnumCollectionBuilder.Add<GraphicComboItem>(imageComboItemList, items, resolveUserVariable);

                    definition = new GraphicComboDefinition()
                    {
                        Property = attrProperty,
                        Description = attrDescription,
                        CharNumber = charNumber,
                        IsReadOnly = isReadOnly,
                        ControlDescriptorName = attrControlDescriptorName,
                        FilterbarTablePrefix = attrFilterbarTablePrefix,
                        Include = toInclude,
                        EnumName = attrEnumName
                    };

                    (definition as ITrustedColumnDefinitionAccessor).Set("ImageDefinition", imageComboItemList);
                    break;
                // Property becomes "Action_" plus the action, e.g. Action="Export" gives
                // "Action_Export", and any Property attribute is ignored. Action and Text are set
                // through the accessor, and ControlDescriptor was already rejected for this type.
                case "ActionDefinition":
                    definition = new ActionDefinition()
                    {
                        Property = string.Format("Action_{0}", attrAction),
                        Description = attrDescription,
                        CharNumber = charNumber,
                        IsReadOnly = isReadOnly,
                        Include = toInclude,
                        ImageAssemblyFile = attrImageAssemblyFile,
                        Image = attrImage
                    };

                    (definition as ITrustedColumnDefinitionAccessor).Set("Action", attrAction);
                    (definition as ITrustedColumnDefinitionAccessor).Set("Text", attrText);

                    return definition;
                // Unset bounds become 0 and TimeBehaviour.AbsoluteMaxValue, so a time column
                // without bounds spans from zero to that maximum.
                case "TimeDefinition":
                    if (minValue == decimal.MinValue)
                        minValue = default(decimal);

                    if (maxValue == decimal.MaxValue)
                        maxValue =(decimal) ControlBehaviours.TimeBehaviour.AbsoluteMaxValue;

                    definition = new TimeDefinition()
                    {
                        Property = attrProperty,
                        Description = attrDescription,
                        CharNumber = charNumber,
                        IsReadOnly = isReadOnly,
                        MinValue = minValue,
                        MaxValue = maxValue,
                        ControlDescriptorName = attrControlDescriptorName,
                        FilterbarTablePrefix = attrFilterbarTablePrefix,
                        Include = toInclude,
                        TimeInputFormat = timeInputFormat
                    };
                    break;
            }

            return definition;
        }

        /// <summary>
        /// Costruisce la definizione da un oggetto di tipo XmlNode
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public static AbstractDefinition FromXml(XmlNode node)
        {
            // Public single-node entry point: it always resolves "$" masks from the user context,
            // and it bypasses both the license filter and the duplicate check that AddToDefinition
            // applies.
            return DefineColumnDefinition(node, true);
        }

        /// <summary>
        /// Removes every "$", not only the leading one, before the lookup, so "$A$B" is looked up
        /// as "AB"; null, empty, a lone "$", and values not starting with "$" come back unchanged.
        /// </summary>
        static string GetUserContextData(string variable)
        {
            if (!string.IsNullOrEmpty(variable))
                if (variable.StartsWith("$"))
                    if (variable.Length > 1)
                        variable = (string)UserContext.Current.GetData(variable.Replace("$", ""));
            return variable;
        }

        /// <summary>
        /// Uses the same layout as ToXml(ColumnDefinitions) but omits every definition whose
        /// Property is in hiddenColumns; hiddenColumns must not be null, since Contains is called
        /// on it.
        /// </summary>
        public static string ToXml(Pellarex.EstroAF.Core.ColumnDefinitions definitions, Items.ItemList<string> hiddenColumns)
        {
            StringBuilder stringBuilder = new StringBuilder();
            XmlWriterSettings xwsettings = new XmlWriterSettings()
            {
                Indent = true,
                OmitXmlDeclaration = true
            };
            XmlWriter xw = XmlWriter.Create(stringBuilder, xwsettings);

            xw.WriteStartElement("Columns");
            // Writes an explicit empty default namespace on the root element.
            xw.WriteAttributeString("xmlns", string.Empty);

            // FirstFocusableProperty is written only when set, matching the optional attribute
            // that ConvertToColumnDefinition reads.
            if (!string.IsNullOrEmpty(definitions.FirstFocusableProperty))
                xw.WriteAttributeString("FirstFocusableProperty", definitions.FirstFocusableProperty);

            foreach (AbstractDefinition editDefinition in definitions)
            {
                if(!hiddenColumns.Contains(editDefinition.Property))
                    ToXml(editDefinition, xw);
            }
            xw.WriteEndElement();
            // Flush and Close must run before the StringBuilder is read, or buffered output would
            // be missing from the returned text.
            xw.Flush();
            xw.Close();
            return stringBuilder.ToString();
        }

        public static void SaveColumnDefinitions(Pellarex.EstroAF.Core.ColumnDefinitions definitions)
        {
        }

        /// <summary>
        /// Serialises all definitions inside one Columns element, in collection order, with
        /// indentation and no XML declaration.
        /// </summary>
        public static string ToXml(ColumnDefinitions definitions)
        {
            StringBuilder stringBuilder = new StringBuilder();
            XmlWriterSettings xwsettings = new XmlWriterSettings()
            {
                Indent = true,
                OmitXmlDeclaration = true
            };
            XmlWriter xw = XmlWriter.Create(stringBuilder, xwsettings);

            xw.WriteStartElement("Columns");
            xw.WriteAttributeString("xmlns", string.Empty);

            if (!string.IsNullOrEmpty(definitions.FirstFocusableProperty))
                xw.WriteAttributeString("FirstFocusableProperty", definitions.FirstFocusableProperty);

            foreach (AbstractDefinition editDefinition in definitions)
            {
                ToXml(editDefinition, xw);
            }
            xw.WriteEndElement();
            xw.Flush();
            xw.Close();

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Writes a single definition element with no Columns wrapper, in the same form as each
        /// child written by the collection overloads.
        /// </summary>
        public static string ToXml(AbstractDefinition definition)
        {
            StringBuilder stringBuilder = new StringBuilder();
            XmlWriterSettings xwsettings = new XmlWriterSettings()
            {
                Indent = true,
                OmitXmlDeclaration = true
            };
            XmlWriter xw = XmlWriter.Create(stringBuilder, xwsettings);

            ToXml(definition, xw);

            xw.Flush();
            xw.Close();

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Opens an element named after the runtime class and writes the common attributes first.
        /// Property, Description, CharNumber and FilterbarTablePrefix are always written,
        /// IsReadOnly only when true, and ControlDescriptor only when set. The type-specific switch
        /// keys on definition.Type.Name rather than the runtime class.
        /// </summary>
        private static void ToXml(AbstractDefinition definition, XmlWriter xw)
        {
            xw.WriteStartElement(definition.GetType().Name);
            xw.WriteAttributeString("Property", definition.Property);
            xw.WriteAttributeString("Description", definition.Description);
            // CharNumber is written as its integer text even when it still holds Int32.MinValue.
            xw.WriteAttributeString("CharNumber", definition.CharNumber.ToString());
            xw.WriteAttributeString("FilterbarTablePrefix", definition.FilterbarTablePrefix);
            if (definition.IsReadOnly)
                xw.WriteAttributeString("IsReadOnly", definition.IsReadOnly.ToString());
            if (!string.IsNullOrEmpty(definition.ControlDescriptorName))
                xw.WriteAttributeString("ControlDescriptor", definition.ControlDescriptorName);

            // Adds the type-specific attributes; types without a case here, such as Boolean and
            // Select, get only the common ones.
            switch(definition.Type.Name)
            {
                case "TextDefinition":
                    TextDefinition textDef = definition as TextDefinition;
                    // Text columns write Mask only when HasMask reports one.
                    if (textDef.HasMask)
                        xw.WriteAttributeString("Mask", textDef.Mask);
                    break;
                case "DateDefinition":
                    DateDefinition dateDef = definition as DateDefinition;
                    if (!string.IsNullOrEmpty(dateDef.FormatInfoName))
                        xw.WriteAttributeString("FormatInfoName", dateDef.FormatInfoName);
                    break;
                // The three numeric kinds share one branch through a DecimalDefinition reference.
                // A bound is written only when it differs from its kind's unset limit, e.g. the
                // Int64 limits for Integer and the decimal limits for Decimal. An Integer with
                // MinValue 0 and no explicit maximum therefore writes MinValue="0" and no
                // MaxValue.
                case "DecimalDefinition":
                case "IntegerDefinition":
                case "DoubleDefinition":
                    DecimalDefinition decimalDef = definition as DecimalDefinition;
                    // "Numerico" is the fallback format name, and FormatInfoName is written only
                    // when the definition has one.
                    string formatInfoName = "Numerico";
                    if (!string.IsNullOrEmpty(decimalDef.FormatInfoName))
                    {
                        xw.WriteAttributeString("FormatInfoName", decimalDef.FormatInfoName);
                        formatInfoName = decimalDef.FormatInfoName;
                    }
                    // minValue and maxValue serve only as flags; the written attribute re-renders
                    // the bound with ToString in the current culture.
                    string minValue = null;
                    string maxValue = null;
                    if (decimalDef is IntegerDefinition)
                    {
                        if (decimalDef.MinValue != (decimal)Int64.MinValue)
                            minValue = decimalDef.MinValue.ToString();
                        if (decimalDef.MaxValue != (decimal)Int64.MaxValue)
                            maxValue = decimalDef.MaxValue.ToString();
                    }
                    else if (decimalDef is DoubleDefinition)
                    {
                        if (decimalDef.MinValue != Convert.ToDecimal(Double.MinValue))
                            minValue = decimalDef.MinValue.ToString();
                        if (decimalDef.MaxValue != Convert.ToDecimal(Double.MaxValue))
                            maxValue = decimalDef.MaxValue.ToString();
                    }
                    else
                    {
                        if (decimalDef.MinValue != decimal.MinValue)
                            minValue =decimalDef.MinValue.ToString();
                        if (decimalDef.MaxValue != decimal.MaxValue)
                            maxValue = decimalDef.MaxValue.ToString();
                    }

                    if (!string.IsNullOrEmpty(minValue))
                        xw.WriteAttributeString("MinValue", decimalDef.MinValue.ToString());
                    if (!string.IsNullOrEmpty(maxValue))
                        xw.WriteAttributeString("MaxValue", decimalDef.MaxValue.ToString());
                    break;
                case "CodeDefinition":
                    // Code columns always write ViewName, and write LinkedDataValue and Mask only
                    // when non-empty.
                    CodeDefinition codeDef = definition as CodeDefinition;
                    xw.WriteAttributeString("ViewName", codeDef.ViewName);
                    if (!string.IsNullOrEmpty(codeDef.LinkedDataValue))
                        xw.WriteAttributeString("LinkedDataValue", codeDef.LinkedDataValue);
                    if (!string.IsNullOrEmpty(codeDef.Mask))
                        xw.WriteAttributeString("Mask", codeDef.Mask);
                    break;
                // Modal columns always write ItemName and EditType. A bound is written only when
                // it is neither zero nor a decimal extreme, and it is formatted with the user's
                // FormatInfoList entry for the column's format name, or for "Numerico" when none
                // is set. A bound of exactly 0 is therefore not written.
                case "ModalDefinition":
                    ModalDefinition modalDef = definition as ModalDefinition;
                    xw.WriteAttributeString("ItemName", modalDef.ItemName);
                    xw.WriteAttributeString("EditType", modalDef.EditType.ToString());
                    formatInfoName = "Numerico";
                    if (!string.IsNullOrEmpty(modalDef.FormatInfoName))
                    {
                        xw.WriteAttributeString("FormatInfoName", modalDef.FormatInfoName);
                        formatInfoName = modalDef.FormatInfoName;
                    }
                    if(modalDef.MinValue != 0.0M && modalDef.MinValue != decimal.MinValue)
                        xw.WriteAttributeString("MinValue", modalDef.MinValue.ToFormattedString(UserContext.Current.FormatInfoList[formatInfoName]));
                    if (modalDef.MaxValue != 0.0M && modalDef.MaxValue != decimal.MaxValue)
                        xw.WriteAttributeString("MaxValue", modalDef.MaxValue.ToFormattedString(UserContext.Current.FormatInfoList[formatInfoName]));
                    break;
                // EnumName is written when set, and Items are written whenever the list is
                // non-empty, so an enum-backed combo carries both. On reading, EnumName takes
                // precedence and the Item elements are ignored.
                case "ComboDefinition":
                    ComboDefinition comboDef = definition as ComboDefinition;
                    if(!string.IsNullOrWhiteSpace(comboDef.EnumName))
                        xw.WriteAttributeString("EnumName", comboDef.EnumName);
                    
                    if (comboDef.Items != null && comboDef.Items.Count > 0)
                    {
                        xw.WriteStartElement("Items");
                        foreach (ComboItem item in comboDef.Items)
                        {
                            xw.WriteStartElement("Item");
                            xw.WriteAttributeString("Id", item.Id);
                            xw.WriteAttributeString("Text", item.Text);
                            xw.WriteAttributeString("Value", item.Value.ToString());
                            xw.WriteEndElement();
                        }
                        xw.WriteEndElement();
                    }
                    break;
                // Graphic combo items add Image and ImageAssemblyFile to Id, Text and Value; no
                // EnumName attribute is written for this type.
                case "GraphicComboDefinition":
                    GraphicComboDefinition graphCombo = definition as GraphicComboDefinition;
                    
                    if (graphCombo.ImageDefinition != null && graphCombo.ImageDefinition.Count > 0)
                    {
                        xw.WriteStartElement("Items");
                        foreach (GraphicComboItem item in graphCombo.ImageDefinition)
                        {
                            xw.WriteStartElement("Item");
                            xw.WriteAttributeString("Id", item.Id);
                            xw.WriteAttributeString("Text", item.Text);
                            xw.WriteAttributeString("Value", item.Value.ToString());
                            xw.WriteAttributeString("Image", item.ImageName);
                            xw.WriteAttributeString("ImageAssemblyFile", item.ImageAssembly);
                            xw.WriteEndElement();
                        }
                        xw.WriteEndElement();
                    }
                    break;
                // Writes the action and its Text. Image is split at commas: the first trimmed part
                // becomes Image and the second, if any, ImageAssemblyFile. For example
                // "img/add.png, Lib" gives Image="img/add.png" and ImageAssemblyFile="Lib", while
                // a value with no comma writes an empty ImageAssemblyFile. The definition's own
                // ImageAssemblyFile property is not consulted.
                case "ActionDefinition":
                    ActionDefinition actionDef = definition as ActionDefinition;
                    xw.WriteAttributeString("Action", actionDef.Action);
                    xw.WriteAttributeString("Text", actionDef.Text);
                    if (!string.IsNullOrEmpty(actionDef.Image))
                    {
                        string[] image = actionDef.Image.Split(',');
                        xw.WriteAttributeString("Image", image[0].Trim());
                        if (image.Length > 1)
                            xw.WriteAttributeString("ImageAssemblyFile", image[1].Trim());
                        else
                            xw.WriteAttributeString("ImageAssemblyFile", string.Empty);
                    }                    
                    break;
                // Only the TimeInputFormat name is written, which Enum.TryParse accepts when it is
                // read back; time bounds are not serialised.
                case "TimeDefinition":
                    TimeDefinition timeDefinition = definition as TimeDefinition;
                    xw.WriteAttributeString("TimeInputFormat", timeDefinition.TimeInputFormat.ToString());
                    break;
                // Writes the QueryName that DefineColumnDefinition requires for this type.
                case "AutoCompleteDefinition":
                    AutoCompleteDefinition autoComplDef = definition as AutoCompleteDefinition;
                    xw.WriteAttributeString("QueryName", autoComplDef.QueryName);
                    break;
            }
            
            // Closes the element opened for this definition, after any Items children written
            // inside it.
            xw.WriteEndElement();
        }
    }
}
