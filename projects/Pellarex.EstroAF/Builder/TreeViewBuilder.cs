/*
 * Builds collections of TreeItem nodes for a tree view from two kinds of source. One Convert
 * overload reads a <Root> XML definition of nested <Node> elements with Key, Text and IsSelected
 * attributes, recursing through InitTreeItem. The other takes a list of objects and reads named
 * properties by reflection, linking items into a hierarchy when a level property and a parent-name
 * property are both given. ConvertItemTypeDefinitons reads icon definitions into TreeItemType
 * objects, which the list overload passes to each item it creates. Apart from the fixed
 * allowed-attribute list, no state is kept between calls.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace Pellarex.EstroAF.Builder
{
    /// <summary>
    /// Every member is static, so the class is used without an instance.
    /// </summary>
    public class TreeViewBuilder
    {
        /// <summary>
        /// Converte un elemento di definizione del treeView &lt;Root&gt;.
        /// </summary>
        /// <param name="rootElement"></param>
        public static EnumCollection<TreeItem> Convert(XmlNode rootElement)
        {
            // The node is re-parsed from its outer XML into LINQ to XML, so the result is detached
            // from the source document; a null node gives an empty collection.
            XDocument document = rootElement != null ? XDocument.Parse(rootElement.OuterXml) : null;
            XElement element = document != null ? document.FirstNode as XElement : null;
            var collection = new EnumCollection<TreeItem>();
            if (rootElement != null)
            {                
                // The string ROOT converts to a name with no namespace, so a <Root> element in a
                // default XML namespace does not match and throws.
                if (element.Name != ROOT)
                    throw new Exception(new TextItem("Elemento <{0}> non corretto, l'elemento <{1}> deve essere definito come primo nodo di definizione.", -1, ROOT , element.Name.LocalName).Text);

                bool skipRoot = false;
                // ExcludeRoot is optional; a missing or unparseable value leaves skipRoot false.
                var excludeRootAttribute = element.Attributes().FirstOrDefault(a => a.Name == ATTR_EXCLUDEROOT);
                if (excludeRootAttribute != null)
                    bool.TryParse(excludeRootAttribute.Value, out skipRoot);

                // With ExcludeRoot="true" the Root element produces no item and its direct <Node>
                // children become the top-level items; otherwise the Root itself is the single
                // top-level item, with its own Key and Text and the nodes beneath it.
                if (skipRoot)
                {
                    InitTreeItems(collection, element.Elements(NODE));
                }
                else
                {
                    TreeItem item = new TreeItem();
                    InitTreeItem(item, element);
                    collection.Add(item);
                }
            }
            return collection;
        }

        private static void InitTreeItems(EnumCollection<TreeItem> collection, IEnumerable<XElement> nodeList)
        {
            foreach (XElement node in nodeList)
            {
                if (node.NodeType != XmlNodeType.Element)
                    continue;

                TreeItem item = new TreeItem();
                InitTreeItem(item, node);
                collection.Add(item);
            }
        }

        /// <summary>
        /// Attribute names the per-node check treats as permitted, shared by every call.
        /// </summary>
        static List<string> AllowedAttributes = new List<string>() { "Text", "Key" };
        private static void InitTreeItem(TreeItem item, XElement node)
        {
            if (item == null || node == null)
                return;

            IEnumerable<XAttribute> notAllowedAttrs = null;
            // An attribute is reported only when it is not in the allowed list, sits on an element
            // not named Root, and is named ExcludeRoot or xmlns; so ExcludeRoot on a <Node>
            // throws, while any other extra attribute passes.
            notAllowedAttrs = node.Attributes().Where(a => !AllowedAttributes.Contains(a.Name.LocalName) && a.Parent.Name.LocalName != "Root" && (a.Name.LocalName == ATTR_EXCLUDEROOT || a.Name.LocalName == ATTR_XMLNS));
            if (notAllowedAttrs != null && notAllowedAttrs.Count() > 0)
                throw new Exception(new TextItem("Attributo '{0}' non valido per l'elemento <{1}>", -1, notAllowedAttrs.First().Name.LocalName, notAllowedAttrs.First().Parent.Name.LocalName).Text);

            // Missing Key or Text attributes leave the item's values null.
            item.Key = GetString(node.Attribute(ATTR_KEY));
            item.Text = GetString(node.Attribute(ATTR_TEXT));

            var isSelectedAttributeCollection = node.Attributes("IsSelected");
            // IsSelected is read only when present; Convert.ToBoolean accepts "true" or "false" in
            // any case and throws FormatException on other text.
            if (isSelectedAttributeCollection.Count() == 1)
                item.IsSelected = System.Convert.ToBoolean(isSelectedAttributeCollection.First().Value);

            // Recurses into child <Node> elements at any depth and links each child to this item
            // in both directions; other child elements are ignored.
            if (node.HasElements)
            {
                foreach (XElement childNode in node.Elements(NODE))
                {
                    TreeItem childItem = new TreeItem();
                    InitTreeItem(childItem, childNode);
                    childItem.Parent = item;
                    item.Childs.Add(childItem);
                }
            }
        }

        private static string GetString(XAttribute attribute)
        {
            if (attribute != null)
                return attribute.Value;
            return null;
        }

        public const string ROOT = "Root";
        public const string NODE = "Node";
        public const string ATTR_EXCLUDEROOT = "ExcludeRoot";
        public const string ATTR_TEXT = "Text";
        public const string ATTR_KEY = "Key";
        public const string ATTR_XMLNS = "xmlns";

        /// <summary>
        /// Property names are matched exactly against public and non-public instance properties of
        /// the list's generic argument type. nameMember and textMember must exist; parentMember,
        /// levelPath, itemTypeMember and isCheckedMember are checked only when given, and a
        /// descriptionMember that is not found is ignored.
        /// </summary>
        public static EnumCollection<TreeItem> Convert(IList list, string parentMember, string levelPath, string nameMember, string textMember, string itemTypeMember, string isCheckedMember, string descriptionMember, List<TreeItemType> icons)
        {
            // A list whose runtime type does not have exactly one generic argument, such as an
            // array or ArrayList, makes the method return null instead of a collection.
            var enumerableType = list.GetType().GetGenericArguments();
            if (enumerableType.Length == 1)
            {
                var entityType = enumerableType[0];
                var members = entityType.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                PropertyInfo piParent = null;
                if (!string.IsNullOrEmpty(parentMember))
                {
                    piParent = members.FirstOrDefault(a => a.Name == parentMember);
                    if (piParent == null)
                        throw new Exception(string.Format("Il tipo {0} non contiene una proprietà con nome {1}", entityType.Name, parentMember));
                }
                PropertyInfo piHierarchyLevel = null;
                if (!string.IsNullOrEmpty(levelPath))
                {
                    piHierarchyLevel = members.FirstOrDefault(a => a.Name == levelPath);
                    if (piHierarchyLevel == null)
                        throw new Exception(string.Format("Il tipo {0} non contiene una proprietà con nome {1}", entityType.Name, levelPath));
                }
                var piName = members.FirstOrDefault(a => a.Name == nameMember);
                var piText = members.FirstOrDefault(a => a.Name == textMember);
                var piItemType = members.FirstOrDefault(a => a.Name == itemTypeMember);
                var piIsChecked = members.FirstOrDefault(a => a.Name == isCheckedMember);
                var piDescription = members.FirstOrDefault(a => a.Name == descriptionMember);

                if (piName == null)
                    throw new Exception(string.Format("Il tipo {0} non contiene una proprietà con nome {1}", entityType.Name, nameMember));

                if (piText == null)
                    throw new Exception(string.Format("Il tipo {0} non contiene una proprietà con nome {1}", entityType.Name, textMember));

                if (!string.IsNullOrEmpty(itemTypeMember))
                {
                    if (piItemType == null)
                        throw new Exception(string.Format("Il tipo {0} non contiene una proprietà con nome {1} che identifichi il tipo di nodo", entityType.Name, itemTypeMember));
                }

                if (piHierarchyLevel != null)
                {
                    // The level property must be declared as Int16, Int32 or Int64; nullable or
                    // unsigned types are rejected.
                    if (!(piHierarchyLevel.PropertyType == typeof(Int64) || piHierarchyLevel.PropertyType == typeof(Int32) || piHierarchyLevel.PropertyType == typeof(Int16)))
                        throw new Exception(string.Format("Il tipo {0} non contiene una proprietà con nome {1} di tipo numerico", entityType.Name, levelPath));
                }

                if (!string.IsNullOrEmpty(isCheckedMember))
                {
                    if (piIsChecked == null)
                        throw new Exception(string.Format("Il tipo {0} non contiene una proprietà con nome {1}", entityType.Name, isCheckedMember));
                }

                EnumCollection<TreeItem> collection = new EnumCollection<TreeItem>();
                int maxLevel = 0;
                int minLevel = 0;
                if (piHierarchyLevel != null)
                {
                    // Level bounds come from scanning the whole list; if a level property is given
                    // and the list is empty, Max throws InvalidOperationException, and an Int64
                    // level outside Int32 range overflows in Convert.ToInt32.
                    maxLevel = list.Cast<object>().Max(a => System.Convert.ToInt32(piHierarchyLevel.GetValue(a, null)));
                    minLevel = list.Cast<object>().Min(a => System.Convert.ToInt32(piHierarchyLevel.GetValue(a, null)));
                }
                // The hierarchy is built only when the list spans at least two levels and a parent
                // property is named; otherwise every entity becomes a flat top-level item.
                if (maxLevel > minLevel && piHierarchyLevel != null && piParent != null)
                {
                    // Entities are sorted by level and processed one level at a time, so each
                    // parent is already cached before its children look it up.
                    List<object> elementsList = list.Cast<object>().OrderBy(a => System.Convert.ToInt32(piHierarchyLevel.GetValue(a, null))).ToList();
                    Dictionary<string, TreeItem> cache = new Dictionary<string, TreeItem>();

                    for (int level = minLevel; level <= maxLevel; level++)
                    {
                        foreach (var item in elementsList.Where(a => System.Convert.ToInt32(piHierarchyLevel.GetValue(a, null)) == level).ToList())
                        {
                            string key = System.Convert.ToString(piName.GetValue(item, null));
                            // The key joins level, a NUL separator and the name, so level 2 with
                            // name "A" gives "2\0A" and the same name may recur on different
                            // levels; within one level only the first entity with a given name is
                            // kept.
                            string cacheKey = string.Format("{0}{1}{2}", level, '\0', key);
                            TreeItem itemAdded = null;
                            if (!cache.ContainsKey(cacheKey))
                            {
                                // The text is taken with as string, so a non-string text property
                                // yields null here, whereas the flat path below uses
                                // Convert.ToString.
                                itemAdded = DefineTreeItem(key, item, null, piText.GetValue(item, null) as string, piItemType, piIsChecked, piDescription, icons);
                                itemAdded.Level = level;
                                // Lowest-level items become roots, and deeper items attach to the
                                // cached item one level up whose name equals their parent value.
                                // If there is none, the item is still cached but added nowhere, so
                                // it and its descendants are left out: A at level 0 and B at level
                                // 1 with parent "A" give A with child B, while C at level 1 with
                                // parent "Z" is dropped.
                                if (level > minLevel)
                                {
                                    string parentKey = System.Convert.ToString(piParent.GetValue(item, null));
                                    string cacheKeyParent = string.Format("{0}{1}{2}", (level - 1), '\0', parentKey);
                                    if(cache.ContainsKey(cacheKeyParent))
                                    {
                                        var parentItem = cache[cacheKeyParent];
                                        itemAdded.Parent = parentItem;
                                        parentItem.Childs.Add(itemAdded);                                        
                                    }                                    
                                }
                                else
                                {
                                    collection.Add(itemAdded);                                    
                                }
                                cache.Add(cacheKey, itemAdded);

                            }                            
                        }
                    }
                    cache.Clear();
                }
                else
                {
                    // In the flat path each entity becomes a top-level item in list order, with no
                    // parent and no Level set, and duplicates are kept.
                    list.Cast<object>().ToList().ForEach(a => collection.Add(DefineTreeItem(System.Convert.ToString(piName.GetValue(a, null)), a, null, System.Convert.ToString(piText.GetValue(a, null)), piItemType, piIsChecked, piDescription, icons)));
                }
                return collection;

            }
            return null;
        }

        /// <summary>
        /// Without an item-type property the type is -1, and without a checked property the item is
        /// unchecked; the checked value must be a bool and the description a string, or the casts
        /// throw.
        /// </summary>
        private static TreeItem DefineTreeItem(string key, object context, TreeItem parent, string text, PropertyInfo piItemType, PropertyInfo piChecked, PropertyInfo piDescription, List<TreeItemType> icons)
        {
            int itemType = -1;
            if (piItemType != null)
                itemType = System.Convert.ToInt32(piItemType.GetValue(context, null));
            bool ischecked = false;
            if (piChecked != null)
                ischecked = (bool)piChecked.GetValue(context, null);
            string description = null;
            if (piDescription != null)
            {
                description = (string)piDescription.GetValue(context, null);
            }
            TreeItem itemAdded = TreeItem.Create(key, text, parent, context, itemType, ischecked, icons);
            itemAdded.Description = description;
            return itemAdded;
        }

        /// <summary>
        /// Converte le definizioni dei tipi di nodo del treeView contenute nell'elemento indicato.
        /// </summary>
        /// <param name="rootElement"></param>
        public static List<TreeItemType> ConvertItemTypeDefinitons(XmlElement rootElement)
        {
            List<TreeItemType> result = new List<TreeItemType>();
            XDocument document = XDocument.Parse(rootElement.OuterXml);
            XElement element = document.FirstNode as XElement;
            if (element != null)
            {
                // Every descendant element at any depth becomes a TreeItemType, whatever its name;
                // missing ImageAssemblyFile or Image give null and a missing Value gives 0.
                return element.Descendants().Select(a => new TreeItemType()
                                    {
                                        ImageAssemblyFile = Get<string>(a.Attribute("ImageAssemblyFile")),
                                        Image = Get<string>(a.Attribute("Image")),
                                        Value = Get<int>(a.Attribute("Value"))
                                    }).ToList();

            }
            return result;
        }
        /// <summary>
        /// Returns default(T) for a missing attribute and otherwise passes the text to
        /// ConvertHelper.ToType for conversion.
        /// </summary>
        private static T Get<T>(XAttribute attribute)
        {
            if (attribute == null)
                return default(T);
            return ConvertHelper.ToType<T>(attribute.Value);
        }


    }

    /// <summary>
    /// Pairs a level number with a list of untyped nodes.
    /// </summary>
    public class TreeItemStructure
    {

        public int Level { get; set; }

        public List<Object> Nodes { get; set; }
    }

    /// <summary>
    /// Icon definition read by ConvertItemTypeDefinitons: the image's assembly file and name, plus
    /// the integer from its Value attribute.
    /// </summary>
    public class TreeItemType
    {
        public string ImageAssemblyFile { get; set; }
        public string Image { get; set; }
        public int Value { get; set; }

    }
}
