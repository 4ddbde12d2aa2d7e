using Pellarex.EstroAF.Builder;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using System.Xml;
using EFramework = Pellarex.EstroAF.Core.EnumHelper;
using Image = System.Windows.Controls.Image;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    ///  Aggiunge funzionalit?? di utility.
    /// </summary>
    public static class WpfUtility
    {
        #region Resource

        /// <summary>
        ///  Carica una risorsa in base alla Uri specificata.
        /// </summary>
        /// <typeparam name="T">il tipo di risorsa da pescare</typeparam>
        /// <param name="uri">l'uri</param>
        /// <returns></returns>
        public static T LoadResource<T>(Uri uri)
        {
           T result = default(T);
           // The Uri must name an existing resource, because the result is used without a null
           // check.
           StreamResourceInfo sri = System.Windows.Application.GetResourceStream(uri);

           // è di tipo xaml
           if (sri.ContentType == "application/xaml+xml")
           {
              // Throws InvalidCastException when the XAML root is not a T.
              result = (T)XamlReader.Load(sri.Stream);
           }
           // è di tipo immagine
           else if (sri.ContentType.IndexOf("image") >= 0)
           {
              BitmapImage bmpFrame = new BitmapImage();
              bmpFrame.BeginInit();
              bmpFrame.CacheOption = BitmapCacheOption.OnLoad;
              bmpFrame.StreamSource = sri.Stream;
              bmpFrame.EndInit();

              // è di tipo immagine
              if (typeof(T) == typeof(Image))
              {
                 result = (T)(object)new Image() { Source = bmpFrame };
              }
              // è di tipo bitmapImage
              else
              {
                 result = (T)(object)bmpFrame;
              }
           }

           // Other content types give default(T), but the stream is still closed.
           sri.Stream.Close();
           sri.Stream.Dispose();

           return result;
        }



        #endregion

        /// <summary>
        ///  Indica se siamo in design mode o no
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static bool IsDesignMode(this DependencyObject obj)
        {
            return DesignerProperties.GetIsInDesignMode(obj);
        }


        /// <summary>
        ///  Trova il LogicalParent del tipo specificato in XPath o null qualora non lo trova
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static T FindLogicalParent<T>(DependencyObject obj) where T : DependencyObject
        {
            // The object passed in is never tested, only its ancestors. Null is returned at the
            // root of the logical tree.
            if (obj == null)
            {
                return default(T);
            }

            DependencyObject parent = LogicalTreeHelper.GetParent(obj);

            if (parent == null)
            {
                return default(T);
            }

            if (parent != null && parent is T)
            {
                return parent as T;
            }
            else
            {
                return FindLogicalParent<T>(parent);
            }
        }


        /// <summary>
        ///  Trova il LogicalParent del tipo specificato in XPath o null qualora non lo trova
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static T FindLogicalParent<T>(DependencyObject obj, System.Predicate<T> predicate) where T : DependencyObject
        {
            if (obj == null)
            {
                return default(T);
            }

            DependencyObject parent = LogicalTreeHelper.GetParent(obj);

            if (parent == null)
            {
                return default(T);
            }

            // An ancestor of type T that fails the predicate is passed over and the climb
            // continues.
            if (parent != null && parent is T && predicate((T)parent))
            {
                return parent as T;
            }
            else
            {
                return FindLogicalParent<T>(parent, predicate);
            }
        }


        #region FindVisualChild

        /// <summary>
        ///  Trova il <c>T<c> child DependencyObject del <c>DependencyObject</c> padre specificato all'indice richiesto
        /// </summary>
        /// <typeparam name="T">il tipo</typeparam>
        /// <param name="parent">l'elemento padre</param>
        /// <param name="k">l'indice</param>
        /// <returns>il child o null</returns>
        internal static T FindVisualChildAtIndex<T>(DependencyObject parent, int k) where T : DependencyObject
        {
            T result = null;

            // An index outside the child range gives null instead of throwing. Only the
            // descendants of the k-th child are searched, not the child itself.
            if (k >= 0 && k < VisualTreeHelper.GetChildrenCount(parent))
            {
                result = FindVisualChild<T>(VisualTreeHelper.GetChild(parent, k));
            }

            return result;
        }


        /// <summary>
        ///  Trova nel <c>visual tree</c> il child <c>of type T</c> sulla base di un predicato specificato
        /// </summary>
        /// <typeparam name="T">il tipo</typeparam>
        /// <param name="parent">il padre</param>
        /// <param name="predicate">il predicato</param>
        /// <returns>il <c>T le tipo</c></returns>
        internal static T FindVisualChildInList<T>(this DependencyObject parent, Predicate<T> predicate) where T : DependencyObject
        {
            if (parent == null)
            {
                return null;
            }

            //Return
            T result = null;
            //Loop children
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                //Get child
                result = FindVisualChild<T>(VisualTreeHelper.GetChild(parent, i));

                //Check if this one is matching with requirement
                if (result != null && predicate(result))
                    return result;
            }

            return null;
        }


        /// <summary>
        /// Depth-first and pre-order: each child is tested before its subtree, and the first match
        /// wins. The object passed in is never tested itself.
        /// </summary>
        public static T FindVisualChild<T>(this DependencyObject obj) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is T)
                    return (T)child;

                T childItem = FindVisualChild<T>(child);
                if (childItem != null)
                    return childItem;
            }
            return null;
        }


        /// <summary>
        /// Adds at most one element per direct child: the first match inside that child's subtree.
        /// The direct child itself is not tested. A null parent gives null, while no matches give
        /// an empty array.
        /// </summary>
        internal static T[] FindVisualChilds<T>(this DependencyObject parent, Predicate<T> predicate) where T : DependencyObject
        {
            if (parent == null)
            {
                return null;
            }

            //Return
            T node = null;
            List<T> list = new List<T>();
            //Loop children
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                //Get child
                node = FindVisualChild<T>(VisualTreeHelper.GetChild(parent, i), predicate);

                //Check if this one is matching with requirement
                if (node != null)
                {
                    list.Add(node);
                }
            }

            return list.ToArray();
        }


        /// <summary>
        /// Finds the visual child of specific type.
        /// </summary>
        /// <typeparam name="T">The type of the child.</typeparam>
        /// <param name="parent">The parent.</param>
        /// <returns>The child object.</returns>
        internal static T[] FindVisualChilds<T>(this DependencyObject parent) where T : DependencyObject
        {
            // The null predicate is turned into an always-true check by FindVisualChild.
            return FindVisualChilds<T>(parent, null);
        }


        /// <summary>
        /// Does not go below an element that matches, so a T nested inside another T is never
        /// passed to the action.
        /// </summary>
        public static void ApplyAllChildren<T>(this DependencyObject parent, Action<T> action) where T : DependencyObject
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                if (child is T)
                {
                    action(child as T);
                }
                else if (VisualTreeHelper.GetChildrenCount(child) > 0)
                {
                    ApplyAllChildren(child, action);
                }
            }
        }


        public static T FindVisualChild<T>(this DependencyObject parent, Predicate<T> predicate) where T : DependencyObject
        {
            if (parent == null)
            {
                return null;
            }

            // A null predicate matches every element of type T.
            Predicate<T> checkPredicate = predicate ?? (a => true);
            //Return
            T result = null;
            DependencyObject item = null;

            // comprendo che OpCode, gestisce degli appoggi visuali necessari per la correta esecuzione della grafica
            // tuttavia quando scendendo il Visual Three di ricerca, agganciarlo creerebbe un bug grafico per cui si decide di saltare il passaggio
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                item = VisualTreeHelper.GetChild(parent, i);

                // BoxDecorator and GroupBox are replaced by their content before testing. The
                // search then continues from the content, not from the wrapper's own visual
                // children. Content that is not a DependencyObject becomes null and yields no
                // match.
                if (item is BoxDecorator)
                {
                    item = ((BoxDecorator)item).Content as DependencyObject;
                }

                if (item is GroupBox)
                {
                    item = ((GroupBox)item).Content as DependencyObject;
                }

                if (item != null && item is T)
                {
                    // The element is wrapped in a one-item list so that Find returns it when the
                    // predicate holds and null when it does not.
                    result = new[] { (T)item }.ToList().Find(checkPredicate);

                    // An element of type T that fails the predicate is still searched further
                    // down. An element that passes is returned without going deeper.
                    if (result == null && VisualTreeHelper.GetChildrenCount(item) > 0)
                    {
                        result = FindVisualChild(item, checkPredicate);

                        if (result != null)
                        {
                            return result;
                        }
                    }
                    else if (result != null)
                    {
                        return result;
                    }
                }
                else
                {
                    result = FindVisualChild(item, checkPredicate);
                    if (result != null)
                    {
                        return result;
                    }
                }
            }

            return null;
        }


        /// <summary>
        /// The start object itself is tested. The walk stops with null at the first object that is
        /// not a Visual, such as a ContentElement, even if a matching ancestor exists higher up.
        /// </summary>
        public static T GetVisualParent<T>(this DependencyObject startObject) where T : DependencyObject
        {
            DependencyObject obj = startObject;

            while (obj != null)
            {
                if (obj is T)
                    break;

                if (obj is Visual)
                {
                    obj = VisualTreeHelper.GetParent(obj);
                    return GetVisualParent<T>(obj);
                }
                else
                {
                    return null;
                }
            }

            return obj as T;
        }

        public static T GetVisualParent<T>(this DependencyObject startObject, Predicate<DependencyObject> filter) where T : DependencyObject
        {
            DependencyObject obj = startObject;

            while (obj != null)
            {
                if (obj is T && filter((T)startObject))
                {
                    break;
                }

                if (obj is Visual)
                {
                    obj = VisualTreeHelper.GetParent(obj);
                    return GetVisualParent<T>(obj, filter);
                }
                else
                {
                    return null;
                }
            }

            return obj as T;
        }

        /// <summary>
        ///  Controlla se all'interno delle gerarchie visuali esiste un rapporto tra i due oggetti specificati.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="child"></param>
        /// <returns></returns>
        internal static bool IsVisualChild(DependencyObject parent, DependencyObject child)
        {
            // An object counts as its own visual child.
            if (parent == child)
            {
                return true;
            }
            else if (!(child is Visual))
            {
                // poiche l'elemento testato ?? in design mode e se non ?? di tipo visual allora ?? un controllo non renderizzabile per cui "facciamo finta" sia un eredit??
                return true;
            }

            DependencyObject parentDepObj = VisualTreeHelper.GetParent(child);

            if (parentDepObj != null)
            {
                if (parentDepObj == parent)
                {
                    return true;
                }
                else
                {
                    return IsVisualChild(parent, parentDepObj);
                }
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// A null checkFunc returns the first direct child of type T without going deeper. Every
        /// path below calls checkFunc, so it must not be null from here on.
        /// </summary>
        public static T FindLogicalChild<T>(DependencyObject parent, Predicate<T> checkFunc) where T : DependencyObject
        {
            //use the tree helper to get all child controls
            IEnumerable children = LogicalTreeHelper.GetChildren(parent);

            foreach (object obj in children)
            {
                if (obj is T)
                {
                    if (checkFunc == null)
                    {
                        return obj as T;
                    }
                    //if it is the right type, return that object

                    //otherwise, see if this object ALSO has children (is a container)                    
                    //if it is a container, dive down and see if any of IT's children are of this type
                    //if so, return it
                    //Check for our special content control first.                    
                    HeaderedContentControl hcc = obj as HeaderedContentControl;
                    if (hcc != null && hcc.Content != null)
                    {
                        T foundInContent = null;
                        if (hcc.Content is Panel)
                        {
                            foundInContent = FindLogicalChild<T>(hcc.Content as Panel, checkFunc);
                            //Found what we're looking for
                            if (foundInContent != null)
                            {
                                return foundInContent;
                            }
                        }

                        if (hcc.Content is T)
                        {
                            return hcc.Content as T;
                        }
                        else if (hcc.Content is DependencyObject)
                        {
                            foundInContent = FindLogicalChild<T>(hcc.Content as DependencyObject, checkFunc);
                            if (foundInContent != null)
                            {
                                return foundInContent;
                            }
                        }
                    }

                    ItemsControl icc = obj as ItemsControl;
                    if (icc != null && icc.Items.Count > 0)
                    {
                        // Only the container at index 0 is inspected, and only once containers
                        // have been generated. Before that, items are skipped here.
                        if (icc.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                        {
                            ContentControl ctrl = icc.ItemContainerGenerator.ContainerFromIndex(0) as ContentControl;
                            if (ctrl != null)
                            {
                                T found = ctrl.Content as T;
                                if (found != null && checkFunc(found))
                                {
                                    return found;
                                }
                                else
                                {
                                    T foundInChild = FindLogicalChild<T>(ctrl, checkFunc);
                                    if (foundInChild != null)
                                    {
                                        return foundInChild;
                                    }
                                }
                            }
                        }
                    }

                    // Matches inside a HeaderedContentControl's content or the first item
                    // container are returned before the control itself is tested.
                    if (checkFunc(obj as T))
                    {
                        return obj as T;
                    }

                    if (obj is Panel)
                    {
                        T childOfChild = FindLogicalChild<T>(obj as Panel, checkFunc);
                        if (childOfChild != null)
                        {
                            return childOfChild;
                        }
                    }

                    if (obj is ContentControl)
                    {
                        T childOfChild = FindLogicalChild<T>(obj as ContentControl, checkFunc);
                        if (childOfChild != null)
                        {
                            return childOfChild;
                        }
                    }
                }
            }

            // Second pass: once no direct child of type T matched, each child is searched
            // recursively in order.
            foreach (object obj in children)
            {
                if (obj is DependencyObject)
                {
                    T childOfChild = FindLogicalChild<T>(obj as DependencyObject, checkFunc);
                    if (childOfChild != null)
                    {
                        return childOfChild;
                    }
                }
            }

            return null;
        }

        #endregion


        #region FindCommandReceiver


        /// <summary>
        /// Converte la collezione xmlCollection in una EnumCollection di T
        /// </summary>
        /// <param name="xmlCollection"></param>
        /// <param name="resolveUserVariable"></param>
        /// <returns></returns>
        internal static EnumCollection<T> ConvertToEnumCollection<T>(this IList<XmlNode> xmlCollection, bool resolveUserVariable) where T : class, IEnumItem, INotifyPropertyChanged, new()
        {
            // Accepts either one <Items> wrapper or a list of <Item> nodes. In the second case the
            // whole parent of the first node is converted, so siblings missing from the list are
            // included too. An empty list gives null.
            if (xmlCollection.Count == 1 && xmlCollection[0].Name == "Items")
            {
                return EnumCollectionBuilder.ConvertTo<T>(xmlCollection[0], resolveUserVariable);
            }
            else if (xmlCollection.Count >= 1 && xmlCollection[0].Name == "Item")
            {
                return EnumCollectionBuilder.ConvertTo<T>(xmlCollection[0].ParentNode, resolveUserVariable);
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Converte la collezione xmlCollection in una ColumnDefinitions
        /// </summary>
        /// <param name="xmlCollection"></param>
        /// <param name="resolveUserVariable"></param>
        /// <returns></returns>
        internal static ColumnDefinitions ConvertToColumnDefinition(IList<XmlNode> xmlCollection, bool resolveUserVariable)
        {
            if (xmlCollection.Count > 0)
            {
                // Only the first node is converted and the rest are ignored.
                return ColumnDefinitionBuilder.ConvertToColumnDefinition(xmlCollection[0], resolveUserVariable);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Cerca il contenitore 
        /// </summary>
        /// <param name="ctrl"></param>
        /// <returns></returns>
        public static ContentControl FindBaseContainer(DependencyObject ctrl)
        {
            // Window is tried first, so a UserControl nested inside a window is never returned.
            // The visual ContentControl search only runs when neither logical ancestor exists.
            ContentControl container = FindLogicalParent<Window>(ctrl);
            if (container == null)
            {
                container = FindLogicalParent<UserControl>(ctrl);
                if (container == null)
                {
                    container = GetVisualParent<ContentControl>(ctrl);
                }
            }

            return container;
        }


        #endregion


        #region FindCommandReceiver


        /// <summary>
        ///  Restituisce il receiver di comandi specificato al momento del design oppure, in mancanza di specifica, 
        ///  cerca il form o user control di appartenenza in grado di ricevere i comandi.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public static IUICommandReceiver FindCommandReceiver(Control control)
        {
            // A receiver attached explicitly to the control takes precedence over any search of
            // the tree.
            IUICommandReceiver result = EstroAFUIHelper.GetCommandReceiver(control);
            if (result != null)
            {
                return result;
            }

            // cerco un contenitore (form o control) che riesca a rispondere al comando.
            object current = WpfUtility.GetVisualParent<ContentControl>(control, (a) =>
            {
                return a is IUICommandReceiver;
            });

            if (current == null)
            {
                current = GetVisualParent<Window>(control);

                if (current == null)
                {
                    current = Window.GetWindow(control);
                }

                // Throws only when no container at all is found. A Window found by the fallback
                // that does not implement IUICommandReceiver gives null.
                if (current == null)
                    throw new Exception("Command receiver non raggiunto");
            }

            return current as IUICommandReceiver;
        }

        public static void InitCommandReceiver(Control control, IUIControlBehaviour behaviour)
        {

            behaviour.CommandReceiver = FindCommandReceiver(control);
        }

        public static void InitCommandReceiver(ListViewBase list, IUIControlBehaviour behaviour)
        {
            // In design mode the receiver is resolved from the designer source control instead of
            // the list.
            if (list.IsDesignModeActive)
            {
                InitCommandReceiver(list.GetDesignerSource(), behaviour);
            } else
            {
                InitCommandReceiver((Control)list, behaviour);
            }
        }

        internal static bool IsWindowShortcut(IUIControlBehaviour behaviour, Key key, ModifierKeys modifiers)
        {
            // Key.System, which WPF reports for Alt combinations, always counts as a window
            // shortcut without asking the behaviour.
            if (key == Key.System)
            {
                return true;
            }

            KeyConverter keyConv = new KeyConverter();
            ModifierKeysConverter modConv = new ModifierKeysConverter();

            // The strings are the ones produced by the WPF converters, the same forms
            // GetKeyGesture parses back.
            string skey = keyConv.ConvertToString(key);
            string smod = modConv.ConvertToString(modifiers);

            return behaviour.IsWindowShortcut(skey, smod);
        }


        #endregion


        #region Sicurezza licenza

        /// <summary>
        ///  Controlla la gestione dei gruppi di licenza
        /// </summary>
        internal static void CheckLicenseGroup(System.Windows.DependencyObject control, string licenseGroup)
        {
            // Has no effect in design mode. Nothing here ever restores a control after it has been
            // restricted.
            if (!WPF.WpfUtility.IsDesignMode(control))
            {
                if (!LicenseHelper.IsEnabled(licenseGroup))
                {

                    IDeniedAspectHandle idenied = control as IDeniedAspectHandle;

                    if (idenied != null)
                    {
                        // Controls that implement IDeniedAspectHandle apply the restriction
                        // themselves, so they are not dimmed or disabled here.
                        idenied.IsDenied = true;
                    } else
                    {
                        control.SetValue(UIElement.OpacityProperty, 0.4);


                        IControlBinding cntrlBinding = control as IControlBinding;
                        if (cntrlBinding != null)
                        {
                            cntrlBinding.IsBrowsing = true;
                        }


                        IListBinding lstBinding = control as IListBinding;
                        if (lstBinding != null)
                        {
                            lstBinding.IsReadonly = true;
                            // Lists are made read-only and return early, so they stay enabled.
                            return;
                        }

                        control.SetValue(UIElement.IsEnabledProperty, false);
                    }
                }
            }
        }
        #endregion


        #region Ricerca child

        public static T[] FindChildrenControls<T>(this DependencyObject parent) where T : UIElement
        {
            return FindChildrenControls<T>(parent, (a) => { return true; });
        }

        public static T[] FindChildrenControls<T>(this DependencyObject parent, Predicate<T> verify) where T : UIElement
        {
            IList<T> list = new List<T>();

            DependencyObject dpParent = parent as DependencyObject;
            // A ContentPresenter is replaced by its Content. Matching elements are not searched
            // further. Children that are not UIElements are skipped together with their subtrees.
            if (parent is ContentPresenter)
            {
                dpParent = ((ContentPresenter)parent).Content as UIElement;
            }

            IEnumerable children = LogicalTreeHelper.GetChildren(dpParent);
            if (children != null)
            {
                foreach (object obj in children)
                {
                    if (obj is UIElement)
                    {
                        if (obj is T && verify((T)obj))
                        {
                            list.Add((T)obj);
                        }
                        else
                        {
                            // An element of type T that fails verify is still searched, so its
                            // descendants can match.
                            FindChildrenControls<T>(obj as DependencyObject, verify).ToList().ForEach(a => list.Add(a));
                        }
                    }
                }
            }

            return list.ToArray();
        }

        #endregion


        #region Context menu


        internal static EnumCollection<ContextItem> ConvertToEnumMenuItemCollection(IList<XmlNode> xmlCollection)
        {
            // Exactly one <ContextMenu> node is expected. Anything else gives null.
            if (xmlCollection.Count == 1 && xmlCollection[0].Name == "ContextMenu")
            {
                return ContextMenuBuilder.Convert(xmlCollection[0]);
            }
            else
            {
                return null;
            }
        }

        #endregion



        #region KeyGesture


        /// <summary>
        ///  Costruisce la tipologia di KeyGesture di Shortcut effettivo, a partire da un nodo xml.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public static KeyGesture GetKeyGesture(XmlNode node)
        {
            return WpfUtility.GetKeyGesture(node.Attributes["Key"] != null ? node.Attributes["Key"].Value : null,
                                  node.Attributes["Modifiers"] != null ? node.Attributes["Modifiers"].Value : null);
        }

        /// <summary>
        ///  Costruisce la tipologia di KeyGesture di Shortcut effettivo, a partire da un nodo xml.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public static KeyGesture GetKeyGesture(System.Xml.Linq.XElement node)
        {
            return WpfUtility.GetKeyGesture(node.Attribute("Key") != null ? node.Attribute("Key").Value : null,
                                  node.Attribute("Modifiers") != null ? node.Attribute("Modifiers").Value : null);
        }



        /// <summary>
        ///  Costruisce la tipologia di KeyGesture di Shortcut effettivo
        /// </summary>
        /// <param name="key">la chiave</param>
        /// <param name="modifiers">i modificatori</param>
        /// <returns></returns>
        public static KeyGesture GetKeyGesture(string key, string modifiers)
        {
            // A missing or empty key gives no gesture. Unknown key or modifier names make the
            // converters throw. A letter or digit key with no modifier makes the KeyGesture
            // constructor throw NotSupportedException.
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }

            KeyConverter kc = new KeyConverter();
            var siKey = (Key)kc.ConvertFromString(key);

            // Modifier text such as "Ctrl+Shift" is parsed by ModifierKeysConverter. An absent
            // value means no modifier.
            ModifierKeys siMod = ModifierKeys.None;
            if (!String.IsNullOrEmpty(modifiers))
            {
                ModifierKeysConverter modCv = new ModifierKeysConverter();
                siMod = (ModifierKeys)modCv.ConvertFromString(modifiers);
            }

            return new KeyGesture(siKey, siMod);
        }
        #endregion


        /// <summary>
        ///  Restituisce la larghezza stimata di un carattere, scalata in base ai DPI del visual specificato.
        /// </summary>
        /// <param name="visual"></param>
        /// <returns></returns>
        internal static double GetCharWidth(Visual visual)
        {
            // Estimate at 90% of the themed font size. For example, size 14 gives 12.6, and at
            // 150% scaling (DpiScaleX 1.5) that becomes 18.9.
            double charWidth = ControlTheme.ThemedResources.FontSize * 0.9;
            try
            {
                DpiScale dpi = VisualTreeHelper.GetDpi(visual);
                return charWidth * dpi.DpiScaleX;
            }
            catch
            {
                // If the DPI cannot be read, the unscaled width is returned.
                return charWidth;
            }
        }


        /// <summary>
        ///  Determina le caratteristiche di formattazione a partire dal valore passato e dal formato specificato.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="formatInfo"></param>
        /// <returns></returns>
        public static string FormatValue(System.ValueType value, FormatInfo formatInfo)
        {
            string valueString = string.Empty;

            // A null value gives an empty string.
            if (value == null)
                return valueString;

            // non funziona nulla con la situazione di Cultures e dintorni, quindi si fa un'escamotage
            // che peraltro è il sistema utilizzato in ESDataGrid per formattare le cose e quindi mantengo anche un approccio uniforme e massimizzare il riuso
            if (value.GetType().Name.ToLower() == "datetime")
            {
                valueString = ConvertHelper.ToFormattedString(value, formatInfo);
                // Formatted strings are compared, not dates. Any date that formats to the same
                // text as DBHelper.NullDateValue shows as blank. With a date-only format, that
                // includes a different time on the same day.
                if (valueString == ConvertHelper.ToFormattedString(DBHelper.NullDateValue, formatInfo))
                    valueString = string.Empty;
            }
            else
            {
                valueString = ConvertHelper.ToFormattedString(value, formatInfo);

            }

            return valueString;
        }



        #region DataParameters - copy
        /// <summary>
        /// Appends to the destination without clearing it. A null on either side does nothing. Each
        /// parameter is rebuilt from six values, so no other state of a parameter is carried over.
        /// </summary>
        public static void Copy(this DataParameters source, DataParameters destination)
        {
            if ((source == null) || (destination == null))
            {
                return;
            }

            destination.ForceWherePattern = source.ForceWherePattern;

            foreach (DataParameter parameter in source)
            {
                destination.Add(new DataParameter(parameter.Name,
                                                  parameter.FieldName,
                                                  parameter.TableName,
                                                  parameter.Type,
                                                  parameter.Operator,
                                                  parameter.Value));
            }
        }

        #endregion


        /// <summary>
        ///  Imposta lo stato di selezione sugli elementi della lista.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="isSelected"></param>
        public static void SetColumnStateOnList(IList data, TempTableColumnIsSelected isSelected)
        {
            foreach (object item in data)
            {
                IUpdatableEntity entity = item as IUpdatableEntity;

                // Deleted and detached entities keep their selection state. Items that are not
                // IUpdatableEntity are skipped.
                if (entity != null && entity.State != EntityState.Deleted && entity.State != EntityState.Detached)
                {
                    Pellarex.EstroAF.WPF.Core.ListViewBase.SetValueOnItem(item, "IsSelected", isSelected);
                }
            }
        }

        public static string GetModelViewControlDescriptorName(Control control, DependencyProperty controlDescriptorProperty)
        {
            BindingExpression expr = BindingOperations.GetBindingExpression(control, controlDescriptorProperty);
            if (expr != null)
            {
                // A binding on the descriptor property wins over
                // IControlBinding.ControlDescriptorName. The full path is returned, dots included.
                return expr.ParentBinding.Path.Path;
            }
            else if (control is IControlBinding)
            {
                return ((IControlBinding)control).ControlDescriptorName;
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Runs on the calling thread's dispatcher at ApplicationIdle, so this must be called on
        /// the UI thread. Each level queues its children separately, so the walk covers the tree as
        /// it exists when each item runs, not when the call was made.
        /// </summary>
        public static void VisualTreeRemoveAllEventHandlers(this DependencyObject parent)
        {
            Action<DependencyObject> workingCode = VisualTreeRemoveAllEventHandlersCore;
            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(workingCode, System.Windows.Threading.DispatcherPriority.ApplicationIdle, parent);
        }

        private static void VisualTreeRemoveAllEventHandlersCore(DependencyObject parent)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                VisualTreeRemoveAllEventHandlers(VisualTreeHelper.GetChild(parent, i));
            }
            DispatcherExt.SafeBeginInvoke(System.Windows.Threading.Dispatcher.CurrentDispatcher, new Action(() => EventHelper.RemoveAllEventHandlers(parent)), System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
        }


        /// <summary>
        ///  Restituisce il control con proprietà Host non null
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="control"></param>
        /// <returns></returns>
        public static T GetHostParent<T>(Control control) where T : Control
        {
            // Matches on the exact runtime type name, so a subclass of any of these controls falls
            // to default and gives null.
            switch (control.GetType().Name)
            {
                case "ESCode":
                    return ((ESCode)control).HostParent as T;

                case "ESDate":
                    return ((ESDate)control).HostParent as T;

                case "ESComboBox":
                    return ((ESComboBox)control).HostParent as T;

                case "ESCheckBox":
                    return ((ESCheckBox)control).HostParent as T;

                case "TristateCheckBox":
                    return ((TristateCheckBox)control).HostParent as T;

                case "ESGraphicComboBox":
                    return ((ESGraphicComboBox)control).HostParent as T;

                case "ESModal":
                    return ((ESModal)control).HostParent as T;

                case "ESAction":
                    return ((ESAction)control).HostParent as T;

                case "ESText":
                case "ESDouble":
                case "ESInteger":
                case "ESDecimal":
                    return ((TextboxBase)control).HostParent as T;

                default:
                    return null;
            }

        }

        /// <summary>
        ///  Gestisce la ricerca del nome del campo specificato sulla collezione data
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        internal static string GetParameterFieldName(string propertyName, object list)
        {
            if (list == null)
            {
                return null;
            }

            IList ilist = list as IList;
            if (list is IListSource)
            {
                ilist = ((IListSource)list).GetList();
            }

            // With a DataView the name is returned unchanged and no attribute is consulted.
            if (ilist is DataView)
            {
                return propertyName;
            }

            if (ilist == null)
            {
                var cw = list as ListCollectionView;
                if (cw != null)
                {
                    // The view's source is copied into a list only so that its row type can be
                    // found.
                    ilist = cw.SourceCollection.OfType<object>().ToList();
                }
            }

            PropertyInfo pi = (ReflectionHelper.GetProperty(TypeHelper.GetRowType(ilist), propertyName, -1));
            if (pi != null)
            {
                // inspect for override property
                object[] odc = pi.GetCustomAttributes(typeof(ColumnAttribute), true);
                if (odc != null && odc.Length > 0)
                {
                    // A ColumnAttribute with a null Name falls back to the property name.
                    return (odc.OfType<ColumnAttribute>().FirstOrDefault()).Name ?? propertyName;
                }
                else
                {
                    return propertyName;
                }
            }

            return propertyName;
        }


        /// <summary>
        /// Restituisce il nome del campo di database sul quale è attestato il dataproperty di un controllo, se non lo trova in binding in maniera diretta
        /// poichè magari è in article list, va in cerca nell'UIManagerBase.Entity
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public static string GetBoundDataField(IControlBinding control)
        {
            FrameworkElement fe = control as FrameworkElement;

            BindingExpression binding = BindingOperations.GetBindingExpression(fe, control.DataPropertyName);
            if (binding != null)
            {
                UIManagerBase uimb = fe.DataContext as UIManagerBase;

                IEnumItem ienum = fe.DataContext as IEnumItem;

                // potrebbe essere la DataTemplate di una lista di articoli
                if (uimb == null && ienum != null)
                {
                    // Inside a list item template, the manager is taken from the nearest enclosing
                    // list.
                    uimb = GetVisualParent<ItemsControl>(fe, c => c is IControlBinding).DataContext as UIManagerBase;
                }

                ICustomTypeDescriptor propertyParent = null;
                // For example, "Entity.Code" resolves Code on the entity itself.
                // "Entity.Header.Code" and "X.Header.Code" both take the Header property of the
                // entity, because path[1] is used whatever path[0] is. A single-segment path finds
                // nothing.
                string[] path = binding.ParentBinding.Path.Path.Split('.');
                if (path.Length >= 2)
                {
                    if (path[0] == "Entity" && path.Length == 2)
                    {
                        propertyParent = uimb.Entity;
                    }
                    else
                    {
                        PropertyDescriptor pd = ((ICustomTypeDescriptor)uimb.Entity).GetProperties().Find(path[1], true);
                        if (pd != null)
                        {
                            propertyParent = pd.GetValue(uimb.Entity) as ICustomTypeDescriptor;
                        }
                    }
                }

                if (propertyParent != null)
                {
                    PropertyDescriptor pdX = propertyParent.GetProperties().Find(control.RealBindingName, true);
                    if (pdX != null)
                    {
                        // Only a FieldPropertyDescriptor yields a field name. Every other case
                        // ends with an empty string, not null.
                        FieldPropertyDescriptor fpd = pdX as FieldPropertyDescriptor;
                        if (fpd != null)
                        {
                            return fpd.AutoProperty;
                        }
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// <para>Genera una collezione di record fittizi necessaria ad alimentare un controllo in particolari situazioni, tipo l'alimentazione dell'ArticleList tramite WebContext, all'interno del quale non è stata assegnata l'Entity</para>
        /// </summary>
        /// <param name="definitions"></param>
        /// <returns></returns>
        public static DataTable GenerateDataForDesign(ColumnDefinitions definitions)
        {
            DataTable dt = new DataTable();

            foreach (AbstractDefinition definition in definitions)
            {
                // The column type depends on the definition's type name. Definition types not
                // listed add no column, and TimeDefinition is stored as int. Two definitions with
                // the same RealBindingName make Columns.Add throw DuplicateNameException.
                switch (definition.Type.Name)
                {
                    case "ActionDefinition":
                        dt.Columns.Add(new DataColumn(definition.RealBindingName, typeof(string)));
                        break;

                    case "SelectDefinition":
                        dt.Columns.Add(new DataColumn(definition.RealBindingName, typeof(bool)));
                        break;

                    case "BooleanDefinition":
                        dt.Columns.Add(new DataColumn(definition.RealBindingName, typeof(bool)));
                        break;

                    case "IntegerDefinition":
                        dt.Columns.Add(new DataColumn(definition.RealBindingName, typeof(int)));
                        break;

                    case "DateDefinition":
                        dt.Columns.Add(new DataColumn(definition.RealBindingName, typeof(DateTime)));
                        break;

                    case "DecimalDefinition":
                        dt.Columns.Add(new DataColumn(definition.RealBindingName, typeof(decimal)));
                        break;

                    case "DoubleDefinition":
                        dt.Columns.Add(new DataColumn(definition.RealBindingName, typeof(double)));
                        break;

                    case "ModalDefinition":
                        dt.Columns.Add(new DataColumn(definition.RealBindingName, typeof(string)));
                        break;

                    case "TextDefinition":
                        dt.Columns.Add(new DataColumn(definition.RealBindingName, typeof(string)));
                        break;

                    case "CodeDefinition":
                        dt.Columns.Add(new DataColumn(definition.RealBindingName, typeof(string)));
                        break;

                    case "ComboDefinition":
                        dt.Columns.Add(new DataColumn(definition.RealBindingName, typeof(int)));
                        break;

                    case "GraphicComboDefinition":
                        dt.Columns.Add(new DataColumn(definition.RealBindingName, typeof(int)));
                        break;

                    case "TimeDefinition":
                        dt.Columns.Add(new DataColumn(definition.RealBindingName, typeof(int)));
                        break;
                }
            }

            DataRow row = null;
            // Thirty rows with every field DBNull, enough to fill a grid at design time.
            for (int i = 0; i < 30; i++)
            {
                row = dt.NewRow();
                dt.Rows.Add(row);
            }

            return dt;
        }

        /// <summary>
        /// Estrae tutte le condition attinenti alla cella specificata del gridRow di partenza
        /// </summary>
        /// <param name="instance"></param>
        /// <returns></returns>
        internal static List<AbstractEvaluateCondition> ExtractCondition(this IBindingCell instance, IListBinding parentList)
        {
            List<AbstractEvaluateCondition> result = null;
            AbstractDefinition definition = instance.ColumnDefinition;

            // Without a parent list or a column definition, a new empty list is returned, never
            // null.
            if (parentList != null)
            {
                result = parentList.CurrentFormatConditions;
            }

            if (parentList != null && result != null && definition != null)
            {
                return result.Where(a =>
                {
                    bool isApply = false;

                    EvaluateCondition ec = a as EvaluateCondition;
                    if (ec != null)
                    {
                        // An action with no Property applies to every column. Names are compared
                        // ignoring case, and only the action's name is trimmed.
                        isApply = ec.Actions.FirstOrDefault(b => String.IsNullOrEmpty(b.Property) || b.Property.ToLower().Trim() == definition.RealBindingName.ToLower()) != null;
                    }

                    TrueCondition tc = a as TrueCondition;
                    if (tc != null)
                    {
                        // TrueCondition actions also apply when they target the whole row.
                        isApply = tc.Actions.FirstOrDefault(b => b.WholeRow || String.IsNullOrEmpty(b.Property) || b.Property.ToLower().Trim() == definition.RealBindingName.ToLower()) != null;
                    }

                    RangeCondition rc = a as RangeCondition;
                    if (rc != null)
                    {
                        isApply = rc.Property.ToLower() == definition.RealBindingName.ToLower();
                    }

                    // Condition types other than these three are never applied to a cell.
                    return isApply;
                }).ToList();
            }
            else
            {
                return new List<AbstractEvaluateCondition>();
            }
        }


        // anni fa c'era un problema nella pulizia della memoria dei dataset, disconnessi dalla varie GridView, i ListViewItem relativi, invalidavano anche il sorgente al quale facevano riferimento, rendendo il Dataset non collezionabile dal gc
        // grazie a DBPortal, possiamo controllare la concatenazione tra i vari container, e svuotarne la memoria solo a partire da un certo numero di rows connesse...
        // un (di piu grande di) 20 valore di fine anni 2000 sembrava buono, tuttavia ancora non sono sicuro che il problema sia stato risolto completamente sulla WPF.
        // cmq spostiamlo nel Config anzicche semplicemete in memoria ....
        private static int mDisconnectedItemBeforeClearMemory = -1;
        public static int DisconnectedItemBeforeClearMemory
        {
            get
            {
                // -1 means "not read yet". When the setting is absent the field stays -1, so the
                // property returns -1 and reads the configuration again on every call. A value
                // that does not parse as an integer gives 20.
                if (mDisconnectedItemBeforeClearMemory == -1)
                {
                    if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["DisconnectedItemBeforeClearMemory"]))
                    {
                        if (!int.TryParse(ConfigurationManager.AppSettings["DisconnectedItemBeforeClearMemory"], out mDisconnectedItemBeforeClearMemory))
                        {
                            mDisconnectedItemBeforeClearMemory = 20;
                        }
                    }
                }

                return mDisconnectedItemBeforeClearMemory;
            }
        }


        /// <summary>
        /// Value at the end of the property path starting from the object (see
        /// ReflectionHelper.EvaluatePropertyPath); with throwException false a path that cannot be
        /// evaluated gives default(T) instead of the exception.
        /// </summary>
        public static T EvaluatePropertyPath<T>(this object instance, string propertyPath, int levelUp = -1, bool throwException = true)
        {
            try
            {
                return ReflectionHelper.EvaluatePropertyPath<T>(instance, propertyPath, levelUp);
            }
            catch (Exception) when (!throwException)
            {
                return default(T);
            }
        }

        public static object EvaluatePropertyPath(this object instance, string propertyPath, int levelUp = -1, bool throwException = true)
        {
            return EvaluatePropertyPath<object>(instance, propertyPath, levelUp, throwException);
        }

        /// <summary>
        /// Disposes the object when it implements IDisposable; any other object is left as it is.
        /// </summary>
        public static void DisposeIfPossible(this object instance)
        {
            (instance as IDisposable)?.Dispose();
        }

        public static bool HasKeyboardFocus(this FrameworkElement element)
        {
           // Also true when focus is on a descendant of the element.
           return element.IsKeyboardFocused || element.IsKeyboardFocusWithin;
        }

        /// <summary>
        ///  Cerca la risorsa specificata, clonandola se richiesto.
        /// </summary>
        public static T SafeFindResource<T>(this FrameworkElement instance, object resourceKey, bool cloneResource = false)
        {
            // Any exception, including a failed cast of the found resource to T, ends in
            // default(T), so callers cannot tell "not found" from "failed".
            try
            {
                T result = ((T)instance.TryFindResource(resourceKey));


                // do precedenza alle risorse locali messe lato cliente
                if (result == null && IsDesignMode(instance))
                {
                   result = ((T)DesignerSupport.Current.FindEstroResource(resourceKey));
                }

                // se devo applicare ai control che consumano le risorse l'effetto di una data risorsa, devo clonarla...
                if ((result != null) && (cloneResource))
                {
                   // riporto a un brush???
                   Brush brush = result as Brush;
                   // The Brush branch has to come before the Freezable one because every Brush is
                   // also a Freezable. CloneCurrentValue copies the current values, including
                   // animated ones, into an unfrozen brush that the caller can change.
                   if (brush != null && typeof(Brush).IsAssignableFrom(typeof(T)))
                   {
                      result = (T)(object)brush.CloneCurrentValue();
                      return result;
                   }

                   //??per il resto gestiamo in maniera standard, se la classe in questione ?? Clonabile ??
                   Freezable freezable = result as Freezable;
                   if (freezable != null)
                   {
                      // Clone gives an unfrozen copy even when the resource in the dictionary is
                      // frozen, so changing it does not touch other consumers.
                      result = (T)(object)freezable.Clone(); // via il freeze...
                      return result;
                   }

                   // per tutto il resto
                   ICloneable cloneable = result as ICloneable;
                   if (cloneable != null)
                   {
                      result = (T)cloneable.Clone(); 
                      return result;
                   }

                   // per tutto il resto.....
                   MemoryStream memstream = new MemoryStream();

                   // da gli esempi su web, l'xaml writer cerca di esportare qualsiasi cosa e sicuro qualcosa che manca la troviamo a runtime....
                   XamlWriter.Save(result, memstream);
                   memstream.Flush();
                   memstream.Seek(0, SeekOrigin.Begin);
                   object cloned = XamlReader.Load(memstream);

                   // l'importante è chiudere sempre i memstream, se no rimangono in memoria per sempre....
                   memstream.Close();
                   memstream = null;

                   return(T)cloned;
                }


                return result;
            }
            catch (Exception)
            {
               return default(T);
            }
        }



        /// <summary>
        ///  Verifica se il dependency object specificato ha un null o un default value settato online su di esso
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="property"></param>
        /// <returns></returns>
        public static bool IsSystemDefaultOrNull(this DependencyObject instance, DependencyProperty property)
        {
            // Compares string forms. A value whose text equals the default's counts as default. A
            // null default is treated as "", so any value that prints as empty also counts.
            object value = instance.GetValue(property);

            // verifica di null
            if (value == null)
                return true;

            // se il valore attuale è diverso da quello di default allora passa
            string defaultValue = (property.DefaultMetadata.DefaultValue == null ? string.Empty : property.DefaultMetadata.DefaultValue.ToString());
            return (value.ToString() == defaultValue);
        }



        public static void InitFontProperties(this Control instance)
        {
            if (!IsDesignMode(instance))
            {
                instance.FontSize = ControlTheme.ThemedResources.FontSize;
                instance.FontFamily = ControlTheme.ThemedResources.FontFamily;
            }
            else
            {
                // In the designer a fixed size of 14 and the Calibri font are used instead of the
                // theme values.
                instance.FontSize = 14;
                instance.FontFamily = new FontFamily("Calibri");
            }
        }

        public static object GetItemObject(object item)
        {
            // Rows of a DataView are unwrapped to their DataRow. Any other item is returned as it
            // is.
            DataRowView rowview = item as DataRowView;
            if (rowview == null)
            {
                return item;
            }

            return rowview.Row;
        }

        internal static Key[] ListNavigationKeys = new[] 
        {
           Key.Tab, Key.Left, Key.Right, Key.Up, Key.Down 
        };


        internal static Key[] ItemsNavigationKeys = new[] 
        {
            Key.Tab, 
            Key.Left, 
            Key.Right, 
            Key.Up, 
            Key.Down,
            Key.Prior,              // PageUp
            Key.Next,               // PageDown
            Key.Home,
            Key.End,
            Key.LeftCtrl,           // CTRL (sinistra)
            Key.RightCtrl,          // CTRL (destra)
            Key.LeftShift,          // MAIUSCOLO (sinistra)
            Key.RightShift,         // MAIUSCOLO (destra)
            Key.LeftAlt,            // ALT (sinistra)
            Key.RightAlt,           // ALT (destra)
            Key.System,              // ALT + TAB
            Key.LWin,
            Key.RWin
        };

        internal static Key[] CommonOperationKeys = new[] 
        {
            Key.Tab, 
            Key.Escape, 
            Key.F1, 
            Key.Home,
            Key.End,
            Key.LeftCtrl,           // CTRL (sinistra)
            Key.RightCtrl,          // CTRL (destra)
            Key.LeftShift,          // MAIUSCOLO (sinistra)
            Key.RightShift,         // MAIUSCOLO (destra)
            Key.LeftAlt,            // ALT (sinistra)
            Key.RightAlt,           // ALT (destra)
            Key.System,              // ALT + TAB
            Key.LWin,
            Key.RWin,
        };

        /// <summary>
        /// Nothing happens when the same text is already shown: no beep and no new timer.
        /// </summary>
        internal static void SetErrorMessage(this IControlBinding instance, string errorText, bool autoHideErrorPanel = true, CancellationToken? token = null)
        {
           if (instance.ErrorMessage != errorText)
           {
              instance.ErrorMessage = errorText;
              ControlHelper.Beep();

              if (autoHideErrorPanel)
              {
                 // ci pensa poi a svuotarla...
                 DispatcherExt.SafeSleep(((DependencyObject)instance).Dispatcher, 2000, () => instance.ErrorMessage = string.Empty, token ?? CancellationToken.None);
              }
           }
        }


        public static UIElement MoveNextControl(this UIElement instance, FocusNavigationDirection direction)
        {
            // PredictFocus only reports the target and does not move focus.
            UIElement input = instance.PredictFocus(direction) as UIElement;

            if (input != null && input.Focusable)
            {
                // se il controllo su cui finisce l'iterazione è un nostro specifico, allora
                if (input is IControlBinding || input is IListBinding || input is IBindingCell)
                {
                    // compressione in IBindingCell...
                    if (input is IBindingCell)
                    {
                        // A target cell is redirected to the first IBindingCell in the row at
                        // index 0 of the enclosing list, so the row must have a generated
                        // container.
                        input = FindVisualChilds<UIElement>(FindVisualChild<GridViewRowPresenter>(GetVisualParent<ItemsControl>(input, itm => itm is IListBinding).ItemContainerGenerator.ContainerFromIndex(0)), a => a is IBindingCell)[0];
                    }

                    return input;
                }
            }

            // regreesso a default browser comportamento
            return null;
        }


        public static bool IsNamedObject(this object obj)
        {
            if (obj == null)
            {
                return false;
            }
            // WPF's sentinel objects, such as DependencyProperty.UnsetValue, have this internal
            // type, which can only be matched by its full name.
            return obj.GetType().FullName == "MS.Internal.NamedObject";
        }


        /// <summary>
        /// Restituisce la lista delle informazioni formattazione.
        /// </summary>
        /// <returns></returns>
        public static EnumCollection<ComboItem> GetFormatInfoList()
        {
            EnumCollection<ComboItem> enumFormatInfo = new EnumCollection<ComboItem>();
            int i = 0;
            foreach (FormatInfo item in UserContext.Current.FormatInfoList)
            {
                // Value is the item's position in FormatInfoList, so it maps back only while that
                // order stays the same.
                enumFormatInfo.Add(new ComboItem() { Text = item.Name, Value = i++ });
            }

            return enumFormatInfo;
        }


        /// <summary>
        /// Restituisce la lista ordinata dei nomi enumerati del designer di griglia.
        /// </summary>
        /// <returns></returns>
        public static EnumCollection<ComboItem> GetGridDesignerEnumList()
        {
           EnumCollection<ComboItem> enumHAlign = new EnumCollection<ComboItem>();
           int i = 0;
           foreach (string item in EFramework.GetGridDesignerEnumNames().OrderBy(a => a))
           {
              // Value is the index after alphabetical sorting, not any enumeration value.
              enumHAlign.Add(new ComboItem() { Text = item, Value = i++ });
           }

           return enumHAlign;
        }


        public static void ValidateCurrentControl(DependencyObject parent, System.Action<bool> callback)
        {
            if (parent != null)
            {
                // A focused HTML editor takes precedence. After that comes a modal around the
                // focused control, then the focused control itself.
                var htmleditor = FindVisualChild<ESHTMLEditor>(parent, hed => hed.HasFocus());

                if (htmleditor != null)
                {
                    htmleditor.Validate(callback);
                    return;
                }
            }

            var binding = WpfUtility.GetFocusedIControlBinding();
            var modal = WpfUtility.GetVisualParent<ESModal>(binding as FrameworkElement);
            if (modal != null)
            {
                modal.Validate(callback);
                return;
            }
            else if (binding != null)
            {
                binding.Validate(callback);
                return;
            }

            // When there is nothing to validate, the callback is called directly with true.
            callback(true);
        }



        public static IControlBinding GetFocusedIControlBinding()
        {
            if (Keyboard.FocusedElement == null)
            {
                return null;
            }

            IInputElement focused = Keyboard.FocusedElement;

            IControlBinding binding = focused as IControlBinding;

            // correggiamo altrimenti cadiamo sempre nella validazione della prima control
            // posessione tastiera....alla esecuzione...
            if (focused.IsKeyboardFocused)
            {
                return binding ?? GetVisualParent<Control>((DependencyObject)focused, a => a is IControlBinding) as IControlBinding;
            }


            return null;
        }


    }
}
