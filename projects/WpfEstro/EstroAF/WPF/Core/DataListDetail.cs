/*
 * Picks a display template for each field in the list from its column type. Each item must be a
 * DataListDetailEntity. DBHelper.GetDbColumnType turns its Type into a column type, and that type
 * selects a resource key. The key is looked up with SafeFindResource, and the template found is
 * set on the item's ContentPresenter. Only Double columns read FormatInfoName, which adds a suffix
 * to the key.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Lists detail fields and chooses each item's template from the field's database column type.
    /// </summary>
    public class DataListDetail : ItemsControl
    {
        public DataListDetail()
        {
            // Makes the control use the default style keyed by this type rather than the one for
            // ItemsControl.
            DefaultStyleKey = typeof(DataListDetail);
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            // Keeps the default ContentPresenter container, which PrepareContainerForItemOverride
            // casts to.
            return (base.GetContainerForItemOverride());
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            // Base preparation runs first, so the template assigned below is the last one set on
            // the container.
            base.PrepareContainerForItemOverride(element, item);

            // Items must be DataListDetailEntity; any other item type throws here.
            DataListDetailEntity entity = (DataListDetailEntity)item;

            switch (DBHelper.GetDbColumnType(entity.Type))
            {
                // String columns share the text template with the default case.
                case DataType.String:
                    {
                        ((ContentPresenter)element).ContentTemplate = this.SafeFindResource<DataTemplate>("DataListDetailItem_Text");
                        break;
                    }
                case DataType.Int:
                    {
                        ((ContentPresenter)element).ContentTemplate = this.SafeFindResource<DataTemplate>("DataListDetailItem_Integer");
                        break;
                    }
                case DataType.Date:
                    {
                        ((ContentPresenter)element).ContentTemplate = this.SafeFindResource<DataTemplate>("DataListDetailItem_Date");
                        break;
                    }
                case DataType.Double:
                    {
                        // Example: a FormatInfoName of Percent builds the key
                        // DataListDetailItem_Decimal_Percent.
                        string masterKey = string.Empty;
                        if (!string.IsNullOrWhiteSpace(entity.FormatInfoName))
                        {
                            // A named format selects "DataListDetailItem_Decimal_" plus that name.
                            // A null or blank name uses the plain decimal template.
                            masterKey = "_" + entity.FormatInfoName;
                        }

                        ((ContentPresenter)element).ContentTemplate = this.SafeFindResource<DataTemplate>("DataListDetailItem_Decimal" + masterKey);
                        break;
                    }
                // Decimal columns ignore FormatInfoName and always use the plain decimal template,
                // unlike Double.
                case DataType.Decimal:
                    {
                        ((ContentPresenter)element).ContentTemplate = this.SafeFindResource<DataTemplate>("DataListDetailItem_Decimal");
                        break;
                    }
                // Boolean values are shown with a checkbox template rather than as text.
                case DataType.Boolean:
                    {
                        ((ContentPresenter)element).ContentTemplate = this.SafeFindResource<DataTemplate>("DataListDetailItem_CheckBox");
                        break;
                    }
                // Unrecognised column types are shown with the text template.
                default:
                    {
                        ((ContentPresenter)element).ContentTemplate = this.SafeFindResource<DataTemplate>("DataListDetailItem_Text");
                        break;
                    }
            }
        }
    }
}
