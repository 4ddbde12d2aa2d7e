using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Offre una serie di metodi di estensione per <see cref="XDocument"/>, utile per manipolare template
    /// </summary>
    public static class XDocumentHelper
    {
        /// <summary>
        /// Scrive value nella lista node catturata con la query xPathQuery, se non esiste il nodo non fa nulla
        /// </summary>
        /// <param name="xDoc">Documento XML.</param>
        /// <param name="xPathQuery">Query utilizzata per localizzare il nodo da modificare.</param>
        /// <param name="value">Valore da scrivere nel nodo.</param>
        public static void SafeSetValue(XDocument xDoc, string xPathQuery, string value)
        {
            // Only the first element the query matches is written. Setting Value replaces all of
            // that element's children, including child elements, with a single text node.
            XElement xComboElement = xDoc.Document.XPathSelectElement(xPathQuery);
            if (xComboElement != null)
            {
                xComboElement.Value = value;
            }
        }

        /// <summary>
        /// Cerca l' attributo con nome attrName in xElement, se lo trova viene settato con il valore value,
        /// viceversa l'attributo con nome attrName viene aggiunto a xElement, tranne quando createAttrIfNotDefault è true
        /// e value è il valore di default.
        /// </summary>
        /// <param name="xElement">Elemento XML.</param>
        /// <param name="attrName">Nome attributo.</param>
        /// <param name="attrValue">Valore di default.</param>
        /// <param name="createAttrIfNotDefault">True se l'attributo viene creato solo quando attrValue è diverso dal valore di default</param>
        public static void SafeSetAttrValue(this XElement xElement, string attrName, object attrValue, bool createAttrIfNotDefault = false)
        {
            // An existing attribute is always overwritten, even with a default value.
            // createAttrIfNotDefault only decides whether a missing attribute is created.
            var xDefinitionTypeString = xElement.Attribute(attrName);
            if (xDefinitionTypeString != null)
            {
                // Booleans are written as lowercase "true"/"false", which matches what XAttribute
                // writes on the add branch below. Convert.ToString would give "True"/"False". A
                // null value becomes an empty string here.
                if (attrValue?.GetType() == typeof(bool))
                    xDefinitionTypeString.Value = (bool)attrValue ? "true" : "false";
                else
                    xDefinitionTypeString.Value = Convert.ToString(attrValue);
            }
            else if (!createAttrIfNotDefault || !attrValue.IsDefaultValues())
            {
                // XAttribute rejects a null value, so a missing attribute with a null attrValue
                // throws when it reaches this line.
                xElement.Add(new XAttribute(attrName, attrValue));
            }
        }

        /// <summary>
        /// Ritorna il valore del attributo con nome attributeName di un nodo
        /// </summary>
        /// <typeparam name="T">Tipo di ritorno</typeparam>
        /// <param name="node">Element XML.</param>
        /// <param name="attributeName">Nome attributo.</param>
        /// <returns></returns>
        public static T GetAttributeValue<T>(this XElement node, string attributeName)
        {
            return GetAttributeValueCore<T>(node, attributeName, true);
        }

        /// <summary>
        /// When raiseException is false, only a missing attribute is tolerated. A value that is
        /// present but fails to parse still throws the parser's exception. Double and Decimal parse
        /// with the current culture, so whether "1.5" or "1,5" is accepted depends on the thread's
        /// settings.
        /// </summary>
        private static T GetAttributeValueCore<T>(XElement node, string attributeName, bool raiseException, T defaultValue = default)
        {
            var attribute = node.Attribute(attributeName);
            if (attribute != null)
            {
                if (typeof(T) == typeof(string))
                    return (T)(object)attribute.Value;
                if (typeof(T) == typeof(bool))
                    return (T)(object)Boolean.Parse(attribute.Value);
                if (typeof(T) == typeof(int))
                    return (T)(object)Int32.Parse(attribute.Value);
                if (typeof(T) == typeof(short))
                    return (T)(object)Int16.Parse(attribute.Value);
                if (typeof(T) == typeof(long))
                    return (T)(object)Int64.Parse(attribute.Value);
                if (typeof(T) == typeof(double))
                    return (T)(object)Double.Parse(attribute.Value);
                if (typeof(T) == typeof(Decimal))
                    return (T)(Object)Decimal.Parse(attribute.Value);
                // Enum.Parse is case-sensitive and also accepts the numeric value as text.
                if (typeof(T).IsEnum)
                    return (T)Enum.Parse(typeof(T), attribute.Value);
            }
            // A present attribute whose T is none of the types above also ends up here and is
            // treated as missing. The exception text includes the whole node's XML.
            if (raiseException)
                throw new Exception(String.Format("Attributo {0} non trovato\r\nXml analizzato: {1}", attributeName, node.ToString()));
            else
                return defaultValue;
        }


        /// <summary>
        /// Ritorna il valore del attributo con nome attributeName di un nodo, restituendo defaultValue se l'attributo non viene trovato
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="node"></param>
        /// <param name="attributeName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static T GetOptionalAttributeValue<T>(this XElement node, string attributeName, T defaultValue = default)
        {
            return GetAttributeValueCore<T>(node, attributeName, false, defaultValue);
        }

        /// <summary>
        /// Aggiunge elemento all' XElement parent senza ritornare a capo
        /// </summary>
        /// <param name="parent">Element XML.</param>
        /// <param name="nodeToAdd">Nodo da aggiungere.</param>
        /// <returns></returns>
        public static XElement AddNodeWithOutIndent(XElement parent, XElement nodeToAdd)
        {
            // Depth is the number of ancestors, so the root has depth 0. An empty parent at depth
            // 1 gets "\n\t\t" before the node. A parent with any child node, even whitespace text,
            // gets a single tab, which relies on the trailing indentation left by the previous
            // addition.
            var parentLevel = parent.Ancestors().Count();
            var res = "";
            if (parent.Nodes().Count() == 0)
            {
                res += "\n";
                for (int i = 0; i < parentLevel + 1; i++)
                {
                    res += "\t";
                }
            }
            else
            {
                res += "\t";
            }

            // Nothing is written after the node, so the parent's closing tag follows it directly.
            // This variant uses "\n", while AddNodeWithIndent uses "\r\n".
            parent.Add(res, nodeToAdd, "");
            return nodeToAdd;
        }

        /// <summary>
        /// Aggiunge un elemento all' XElement parent ritornando a capo.
        /// </summary>
        /// <param name="parent">XML element.</param>
        /// <param name="nodeToAdd">Nodo da aggiungere.</param>
        /// <returns></returns>
        public static XElement AddNodeWithIndent(this XElement parent, XElement nodeToAdd)
        {
            // Example for a parent at depth 1: the first child is written as "\r\n\t\t" + node +
            // "\r\n\t". A later child gets "\t", which joins the trailing "\r\n\t" to indent it at
            // "\t\t" as well. Each child ends with "\r\n\t", so the closing tag lines up with the
            // parent.
            var parentLevel = parent.Ancestors().Count();
            var res = "";
            string lastIndent;
            if (parent.Nodes().Count() == 0)
            {
                res += "\r\n";
                for (int i = 0; i < parentLevel + 1; i++)
                {
                    res += "\t";
                }
            }
            else
            {
                res += "\t";
            }

            lastIndent = "\r\n";

            for (int i = 0; i < parentLevel; i++)
            {
                lastIndent += "\t";
            }

            parent.Add(res, nodeToAdd, lastIndent);
            return nodeToAdd;
        }

        /// <summary>
        /// Sostituisce l'eventuale eOld con eNew 
        /// </summary>
        /// <param name="eOld">Vecchio nodo</param>
        /// <param name="eNew">Nuovo nodo</param>
        /// <param name="parent">element XML parent</param>
        /// <returns></returns>
        public static XElement SubstituteNode(this XElement eOld, XElement eNew, XElement parent)
        {
            // When eOld exists, parent is ignored and eNew takes eOld's place, keeping eOld's
            // surrounding whitespace.
            if (eOld != null)
            {
                // eNew must be inserted before eOld is removed, because a removed eOld has no
                // parent and AddAfterSelf would throw. If eNew already belongs to a tree, LINQ to
                // XML inserts a copy, and the returned instance is not the one in the document.
                eOld.AddAfterSelf(eNew);
                eOld.Remove();
            }
            else
            {
                AddNodeWithIndent(parent, eNew);
            }
            return eNew;
        }

        /// <summary>
        /// Funzione che aggiunge a parentElement un nodo AdvancedColumns con le informazioni contenute 
        /// in tableDefinition e in additionalInfoList per ciascuna colonna. 
        /// </summary>
        /// <param name="parentElement"></param>
        /// <param name="tableDefinition"></param>
        /// <param name="additionalInfoList"></param>
        public static XElement AddAdvancedColumnsNode(XElement parentElement, DataTable tableDefinition, List<ColumnAdditionalInfo> additionalInfoList)
        {
            // The AdvancedColumns node is added even when no entry matches a column. Columns
            // follow the order of additionalInfoList, not the order of the table.
            var advColsNode = AddNodeWithIndent(parentElement, new XElement("AdvancedColumns"));

            foreach (ColumnAdditionalInfo columnAdditionalInfo in additionalInfoList)
            {
                // The name indexer returns null for an unknown name, so entries without a matching
                // column are skipped.
                DataColumn dc = tableDefinition.Columns[columnAdditionalInfo.FiledName];
                if (dc != null)
                {
                    var advColumn = CreateAdvancedXMLColumn(advColsNode, dc, columnAdditionalInfo);
                    if (advColumn == null)
                        continue;
                    if (!string.IsNullOrEmpty(columnAdditionalInfo.SlicerName))
                    {
                        advColumn.Add(new XAttribute("Slicer", columnAdditionalInfo.SlicerName));
                    }

                    // Include is written only for precompiled columns, and then always as "False"
                    // because bool.ToString capitalizes.
                    if (columnAdditionalInfo.Precompiled)
                    {
                        advColumn.Add(new XAttribute("Include", (!columnAdditionalInfo.Precompiled).ToString()));
                    }
                }
            }
            return advColsNode;
        }

        /// <summary>
        /// Ritorna l' XElement inserito secondo il tipo di dato presente nella DataColumn associata con ventualmente le propietà del addInfo associato a dc
        /// </summary>
        /// <param name="columnsNode"></param>
        /// <param name="dc"></param>
        /// <param name="addInfo"></param>
        private static XElement CreateAdvancedXMLColumn(XElement columnsNode, DataColumn dc, ColumnAdditionalInfo addInfo)
        {
            // Each element is attached to columnsNode before its attributes are added, so a
            // CodeDefinition carries ViewName before Property.
            XElement res = null; /* In questa variabile viene memorizzato l' elememento che rappresenta la colonna in base al tipo di dato. */
            // The switch matches the CLR type name in lowercase, e.g. Int32 becomes "int32". A
            // type not listed here adds no element and returns null.
            switch (dc.DataType.Name.ToLower())
            {
                case "string":
                    if (addInfo != null && !string.IsNullOrEmpty(addInfo.ViewName))
                    {
                        res = AddNodeWithIndent(columnsNode, new XElement("CodeDefinition",
                            new XAttribute("ViewName", addInfo.ViewName)));
                    }
                    else
                    {
                        res = AddNodeWithIndent(columnsNode, new XElement("TextDefinition"));
                    }
                    res.Add(new XAttribute("Property", dc.ColumnName));
                    break;

                case "double":
                    res = AddNodeWithIndent(columnsNode, new XElement("DoubleDefinition"));
                    res.Add(new XAttribute("Property", dc.ColumnName));
                    break;

                case "int16":
                case "int32":
                case "int64":
                    if (addInfo != null && !string.IsNullOrEmpty(addInfo.ViewName))
                    {
                        res = AddNodeWithIndent(columnsNode, new XElement("CodeDefinition",
                            new XAttribute("ViewName", addInfo.ViewName)));
                    }
                    else
                    {
                        res = AddNodeWithIndent(columnsNode, new XElement("IntegerDefinition"));
                    }
                    res.Add(new XAttribute("Property", dc.ColumnName));
                    if (addInfo != null && !string.IsNullOrEmpty(addInfo.FormatInfoname))
                    {
                        res.Add(new XAttribute("FormatInfoName", addInfo.FormatInfoname));
                    }
                    break;

                case "decimal":
                    res = AddNodeWithIndent(columnsNode, new XElement("DecimalDefinition"));
                    res.Add(new XAttribute("Property", dc.ColumnName));
                    if (addInfo != null && !string.IsNullOrEmpty(addInfo.FormatInfoname))
                    {
                        res.Add(new XAttribute("FormatInfoName", addInfo.FormatInfoname));
                    }
                    else
                    {
                        // Only decimal columns fall back to a format name derived from the column
                        // name. Integer and date columns get FormatInfoName only from addInfo.
                        if (FormatInfoHelper.TryGetDecimalFormatInfoNameFromFieldName(dc.ColumnName, out var formatName))
                        {
                            res.Add(new XAttribute("FormatInfoName", formatName));
                        }
                    }
                    break;

                case "boolean":
                    res = AddNodeWithIndent(columnsNode, new XElement("BooleanDefinition"));
                    res.Add(new XAttribute("Property", dc.ColumnName));
                    break;

                case "datetime":
                    res = AddNodeWithIndent(columnsNode, new XElement("DateDefinition"));
                    res.Add(new XAttribute("Property", dc.ColumnName));
                    if (addInfo != null && !string.IsNullOrEmpty(addInfo.FormatInfoname))
                    {
                        res.Add(new XAttribute("FormatInfoName", addInfo.FormatInfoname));
                    }
                    break;
            }

            return res;
        }

        /// <summary>
        /// Crea XAttribute SOLO se value non è vuoto e nullo.
        /// </summary>
        /// <param name="name">Nome attributo.</param>
        /// <param name="value">Valore di default.</param>
        /// <returns></returns>
        public static XAttribute CreatOptionalAttribute(string name, string value)
        {
            // Whitespace-only values count as empty. Returning null lets callers pass the result
            // straight into an XElement constructor, which ignores null content.
            if (!string.IsNullOrWhiteSpace(value))
            {
                return new XAttribute(name, value);
            }
            return null;
        }

        /// <summary>
        /// Crea XAttribute SOLO se value è diverso da defaultValue
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static XAttribute CreatOptionalAttribute(string name, object value, object defaultValue)
        {
            // value must not be null, since its runtime type is read first.
            if (DBHelper.GetDbColumnType(value.GetType()) == DataType.Decimal)
            {
                var val = (decimal)value;
                // decimal.Equals(object) is true only for a boxed decimal of equal value. A
                // defaultValue passed as an int or double never matches, so the attribute is
                // always created.
                if (!val.Equals(defaultValue))
                {
                    // "#.##" rounds to two decimals, drops trailing zeros and uses the current
                    // culture's separator: 12.345m gives "12.35", 12.50m gives "12.5", and 0.5m
                    // gives ".5".
                    return new XAttribute(name, val.ToString("#.##"));
                }
            }
            else
            {
                 // The Equals of the boxed runtime type decides equality, so a boxed 1 and a boxed
                 // 1L are not equal.
                 if (!value.Equals(defaultValue))
                    {
                        return new XAttribute(name, value);
                    }
            }
            return null;
        }

        /// <summary>
        /// Ritorna il tag xml Columns partendo dalle colonne di dataTable.
        /// </summary>
        /// <param name="dataTable">Tabella da cui estrarre le colonne.</param>
        /// <returns>stringa che rapresenta il tag xml delle colonne.</returns>
        public static string GetColumns(DataTable dataTable)
        {
            // Returns the Columns element as indented text without an XML declaration, not as an
            // XElement.
            StringBuilder sb = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true };
            XmlWriter xmlWriter = XmlWriter.Create(sb, settings);
            // A column named "N°" is never emitted.
            Predicate<DataColumn> columnFilter = a => (a.ColumnName != "N°");

            xmlWriter.WriteStartElement("Columns");
            xmlWriter.WriteAttributeString("xmlns", string.Empty);
            foreach (DataColumn dc in dataTable.Columns)
            {
                if (columnFilter(dc))
                {
                    string fieldName = string.Empty;
                    switch (dc.DataType.Name.ToLower())
                    {
                        case "string":
                            xmlWriter.WriteStartElement("TextDefinition");
                            xmlWriter.WriteAttributeString("Property", dc.ColumnName);
                            xmlWriter.WriteAttributeString("Description", dc.ColumnName);
                            // CharNumber is the length of the column name, not of its data: a
                            // column named "Codice" gets "6".
                            xmlWriter.WriteAttributeString("CharNumber", dc.ColumnName.Length.ToString());
                            // An empty FilterbarTablePrefix is written for every column.
                            xmlWriter.WriteAttributeString("FilterbarTablePrefix", string.Empty);
                            break;

                        case "double":
                            xmlWriter.WriteStartElement("DoubleDefinition");
                            xmlWriter.WriteAttributeString("Property", dc.ColumnName);
                            xmlWriter.WriteAttributeString("Description", dc.ColumnName);
                            xmlWriter.WriteAttributeString("CharNumber", dc.ColumnName.Length.ToString());
                            xmlWriter.WriteAttributeString("FilterbarTablePrefix", string.Empty);
                            break;

                        case "int16":
                        case "int32":
                        case "int64":
                            xmlWriter.WriteStartElement("IntegerDefinition");
                            xmlWriter.WriteAttributeString("Property", dc.ColumnName);
                            xmlWriter.WriteAttributeString("Description", dc.ColumnName);
                            xmlWriter.WriteAttributeString("CharNumber", dc.ColumnName.Length.ToString());
                            xmlWriter.WriteAttributeString("FilterbarTablePrefix", string.Empty);
                            break;

                        case "decimal":
                            xmlWriter.WriteStartElement("DecimalDefinition");
                            xmlWriter.WriteAttributeString("Property", dc.ColumnName);
                            xmlWriter.WriteAttributeString("Description", dc.ColumnName);
                            xmlWriter.WriteAttributeString("CharNumber", dc.ColumnName.Length.ToString());
                            xmlWriter.WriteAttributeString("FilterbarTablePrefix", string.Empty);
                            // fieldName receives the format name, not a field name.
                            if (FormatInfoHelper.TryGetDecimalFormatInfoNameFromFieldName(dc.ColumnName, out fieldName))
                            {
                                xmlWriter.WriteAttributeString("FormatInfoName", fieldName);
                            }
                            break;

                        case "boolean":
                            xmlWriter.WriteStartElement("BooleanDefinition");
                            xmlWriter.WriteAttributeString("Property", dc.ColumnName);
                            xmlWriter.WriteAttributeString("Description", dc.ColumnName);
                            xmlWriter.WriteAttributeString("CharNumber", dc.ColumnName.Length.ToString());
                            xmlWriter.WriteAttributeString("FilterbarTablePrefix", string.Empty);
                            break;

                        case "datetime":
                            xmlWriter.WriteStartElement("DateDefinition");
                            xmlWriter.WriteAttributeString("Property", dc.ColumnName);
                            xmlWriter.WriteAttributeString("Description", dc.ColumnName);
                            xmlWriter.WriteAttributeString("CharNumber", dc.ColumnName.Length.ToString());
                            xmlWriter.WriteAttributeString("FilterbarTablePrefix", string.Empty);
                            break;

                        // continue skips WriteEndElement, which must run only after a start
                        // element has been written. Columns of other types are left out.
                        default:
                            continue;
                    }
                    xmlWriter.WriteEndElement();
                }
            }
            xmlWriter.WriteEndElement();
            // The builder holds the full text only after the writer has flushed, so this must come
            // before ToString.
            xmlWriter.Flush();
            xmlWriter.Close();
            return sb.ToString();
        }
    }

    public class ColumnAdditionalInfo
    {
        /// <summary>
        /// Gets or sets filed name.
        /// </summary>
        public string FiledName { get; set; }

        /// <summary>
        /// Gets or sets the name of view.
        /// </summary>
        public string ViewName { get; set; }

        /// <summary>
        /// Gets or sets the name of slicer.
        /// </summary>
        public string SlicerName { get; set; }

        /// <summary>
        /// Gets or sets the name of format name.
        /// </summary>
        public string FormatInfoname { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether precompiled
        /// </summary>
        public bool Precompiled { get; set; }

        /// <summary>
        /// Gets or sets the number of character
        /// </summary>
        public int CharNumber { get; set; }
    }
}
