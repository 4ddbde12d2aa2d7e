using Pellarex.EstroAF.Builder;
using Pellarex.EstroAF.Core;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.EstroAF.WPF.Core.ClassExtensions
{
    public static class IListBindingExt
    {
        /// <summary>
        /// Get the property path bound to the ItemSource of a grid or list view, manage auto_prperty case
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static string GetPropertyPath(this IListBinding list)
        {
            var propertyPath = list.PropertyPath;
            if (!string.IsNullOrEmpty(list.AutoProperty))
            {
                // AutoProperty takes precedence. "{Binding Orders}" becomes "Orders".
                propertyPath = list.AutoProperty.Replace("{Binding", "").Replace("}", "").Trim();
            }
            return propertyPath;
        }

        public static System.Type GetControlDescriptorType(this IListBinding list)
        {
            if (list is ESGrid)
                return typeof(GridControlDescriptor);
            else if (list is ESListView)
                return typeof(ListViewControlDescriptor);
            else if (list is ESListBox)
                return typeof(ListBoxControlDescriptor);

            // Returned for any other IListBinding type.
            return null;
        }

        /// <summary>
        /// Returns the XAML UserControl with the added advanced columns, if they have not been added before
        /// Risali alla ColumnDefinitions contenuta nella gridContainer ma tenendo in considerazione le colonne avanzate inserite nel gridContainer
        /// </summary>
        /// <param name="uiControl"></param>
        /// <param name="uiGridContainers"></param>
        /// <returns></returns>
        public static ColumnDefinitions GetXamlColumnDefinitionWithAdvancedColumn(this IListBinding uiControl, List<UIGridContainer> uiGridContainers)
        {
            var propertyPath = uiControl.GetPropertyPath();
            // The clone lets advanced columns be appended without altering the original
            // definitions.
            var result = (ColumnDefinitions)uiControl.GetOriginalColumnDefinitions().Clone();

            if (!string.IsNullOrEmpty(propertyPath))
            {
                if (uiGridContainers != null)
                {
                    // The path is matched case-insensitively, but against the exact text "{binding
                    // path}". A different spacing inside ItemsSource does not match.
                    var uIGridContainer = uiGridContainers.Where(a => a.ItemsSource.ToLower().Equals("{binding " + propertyPath.ToLower() + "}")).FirstOrDefault();

                    if (uIGridContainer != null)
                    {
                        foreach (var advCol in ColumnDefinitionBuilder.ConvertToColumnDefinition2(uIGridContainer.AdvancedColumnDefinitions))
                        {
                            // A definition already present for the same Property wins over the
                            // advanced column.
                            if (result.FirstOrDefault(a => a.Property == advCol.Property) == null)
                                result.Add(advCol);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// restituisce le definizioni effettivamente presenti sulla gridview 
        /// </summary>
        /// <param name="listControl"></param>
        /// <returns></returns>
        public static ColumnDefinitions CloneCurrentDefinitions(this IListBinding listControl)
        {
            ColumnDefinitions result = new ColumnDefinitions() { FirstFocusableProperty = listControl.GetCurrentColumnDefinitions().FirstFocusableProperty };
            // Precondition: listControl must be a ListView whose View is a GridView, or the casts
            // throw. Columns that are not GridColumn are skipped.
            foreach (GridColumn column in ((System.Windows.Controls.GridView)((System.Windows.Controls.ListView)listControl).View).Columns.OfType<GridColumn>())
                result.Add(column.Definition);
            return result;
        }

        /// <summary>
        ///     Merge the selected definitions and the already xaml present .
        /// </summary>
        /// <param name="xamlColumnDefinition">            Xaml controlDescriptor . </param>
        /// <param name="selectedProperties">              Defintions selected through field selection . </param>
        /// <remarks>
        ///     Abbiamo le seguenti casistiche
        ///     1. ho nella definizione xaml dei campi che non risultano nello schema del db
        ///     2. ho nella definizione xaml dei campi che risultano nello schema del db ma non come risposta della SP
        ///     3. ho anche dei campi di tipo advColumnDefinition che non dipendeno ne dalla sp ne dallo schema del db si dovrebbero trattare come gli select
        ///     propertySource
        ///     Sui campi nello schema del db e nella definizione xaml il metodo CreateProperties mi permette di fare sempre la CreateDefinition anche in caso vi fosse la
        ///     definizione xaml
        ///     aggiungendocela dopo in TryMergeDefinition.
        /// </remarks>
        public static List<AbstractDefinition> Merge(this ColumnDefinitions xamlColumnDefinition, IEnumerable<ColumnDefintionInfo> selectedProperties)
        {
            // This is a deferred query that yields the XAML definition instances themselves. It is
            // evaluated again on each enumeration below, matching by Property.
            var existingOrPredefined = xamlColumnDefinition.Where(a => selectedProperties.FirstOrDefault(b => (a.Property == b.Property)) != null);

            foreach (var column in existingOrPredefined)
            {
                // This flips Include on objects shared with the caller's ColumnDefinitions.
                column.Include = true;
            }

            // Definitions are built only for selected properties without a XAML counterpart. Union
            // drops repeats under the default equality, and the result is ordered by Property.
            return ColumnDefinitionBuilder.CreateDefinitions(selectedProperties.Cast<ColumnDefintionInfo>().Where(
                                    a => existingOrPredefined.FirstOrDefault(b => b.Property == a.Property) == null).ToList(), true).Union(
                                    existingOrPredefined).OrderBy(a => a.Property).ToList();
        }

        /// <summary>
        /// Method to retrieve the type of column, companion of the method DBHelper.GetTypeFromDataType(DataType dataType)
        /// </summary>
        /// <param name="dbType"></param>
        /// <returns></returns>
        public static ColumnType GetColumnType(this DataType dbType)
        {
            switch (dbType)
            {
                case DataType.String: return ColumnType.TextDefinition;
                case DataType.Date: return ColumnType.DateDefinition;
                case DataType.Decimal: return ColumnType.DecimalDefinition;
                case DataType.Int: return ColumnType.IntegerDefinition;
                case DataType.Double: return ColumnType.DecimalDefinition;
                case DataType.Boolean: return ColumnType.BooleanDefinition;
                // Any unlisted data type is shown as text.
                default: return ColumnType.TextDefinition;
            }
        }

        /// <summary>
        /// Ottiene il nome delle formatInfo definite per il tipo ricevuto in input
        /// </summary>
        /// <param name="propertyType"></param>
        /// <returns></returns>
        public static string GetFormatInfoName(this System.Type propertyType)
        {
            // Matches on the lower-cased short type name. Int32 gives "Intero", Decimal gives
            // "Valuta", Single gives "Numerico". Nullable<int> has the name "Nullable`1" and is
            // not an enum, so it gives null.
            switch (propertyType.Name.ToLower())
            {
                case "int16":
                case "int32":
                case "int64":
                    return "Intero";
                case "decimal":
                    return "Valuta";
                case "datetime":
                    return null;
                case "double":
                case "single":
                    return "Numerico";
                default:
                    if (propertyType.IsEnum)
                        return "Intero";
                    else
                        return null;
            }
        }

        /// <summary>
        /// Ottiene il nome delle formatInfo definite per il tipo ricevuto in input
        /// </summary>
        /// <param name="propertyType"></param>
        /// <returns></returns>
        public static string GetFormatInfoName(this DataType propertyType)
        {
            // Relies on the name returned by DBHelper resolving through Type.GetType.
            return GetFormatInfoName(System.Type.GetType(DBHelper.GetTypeFromDataType(propertyType)));
        }


        /// <summary>
        /// Dimensiona la colonna per il binded field in funzione del numero di caratteri nel nome
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public static int GetCharNumber(this string propertyName)
        {
            // Capped at 20. "CustomerName" gives 12, and a 35-character name gives 20.
            if (propertyName.Length <= 20)
                return propertyName.Length;
            else
                return 20;
        }
    }
}
