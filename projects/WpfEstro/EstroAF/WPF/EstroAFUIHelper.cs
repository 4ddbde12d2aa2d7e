/*
 * Defines attached properties, all registered with IControlBinding as owner, that carry binding
 * settings from XAML onto controls. Description, Header and IsRequired hold property paths that
 * are evaluated against the element's DataContext. The result is set on the control through
 * IControlBinding or, failing that, by reflection on a property of the same name.
 * IsDataBindingInitialized and ControlDescriptorName pass their values straight through, ViewName
 * evaluates a path into an ESCode, and CommandReceiver only stores a value that child elements
 * inherit. Each property has a static Get and Set pair.
 */
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using System;
using System.Data;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Classe di aiuto per le attached property richieste dall'AF
    /// </summary>
    public class EstroAFUIHelper: DependencyObject
    {
        /// <summary>
        /// Helper for setting Description attached property on a UI element.
        /// </summary>
        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.RegisterAttached(
            "Description",
            typeof(string),
            typeof(IControlBinding),
            new FrameworkPropertyMetadata(
                "",
                FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                propertyChangedCallback: new PropertyChangedCallback((dep, dpev) =>
                {
                    // The new value is a property path, not display text. It is evaluated against
                    // the element's current DataContext, so the target must be a FrameworkElement,
                    // and the callback runs only when the path string changes, not when the
                    // DataContext changes.
                    string desc = ReflectionHelper.EvaluatePropertyPath<string>((dep as FrameworkElement).DataContext, dpev.NewValue as string);

                    SetDescriptionOnControl(dep, desc);
                })
                ));
        /// <summary>
        /// The IControlBinding route is taken only when the control also has a DataContext.
        /// Otherwise a property named Description is looked up through ReflectionHelper and set,
        /// and if none is found the value is dropped.
        /// </summary>
        private static void SetDescriptionOnControl(DependencyObject dep, string value)
        {
            if (dep is IControlBinding && (dep as FrameworkElement).DataContext != null)
                (dep as IControlBinding).Description = value;
            else
            {
                PropertyInfo pi = ReflectionHelper.GetProperty(dep.GetType(), "Description");
                if (pi != null)
                    pi.SetValue(dep, value);
            }
        }
        /// <summary>
        /// Get and Set pairs such as this follow the naming pattern WPF uses to expose an attached
        /// property to XAML.
        /// </summary>
        public static void SetDescription(UIElement element, string value)
        {
            element.SetValue(DescriptionProperty, value);
        }

        public static string GetDescription(UIElement element)
        {
            return (string)element.GetValue(DescriptionProperty);
        }


        /// <summary>
        /// Helper for setting Header attached property on a UI element.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.RegisterAttached(
            "Header",
            typeof(string),
            typeof(IControlBinding),
            new FrameworkPropertyMetadata(
                "",
                FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                propertyChangedCallback: new PropertyChangedCallback((dep, dpev) =>
                {
                    string desc = ReflectionHelper.EvaluatePropertyPath<string>((dep as FrameworkElement).DataContext, dpev.NewValue as string);
                    // Header is evaluated like Description and passed through
                    // GridColumn.PrepareHeader, then written to the control's Description rather
                    // than to a separate header property.
                    desc = Pellarex.EstroAF.WPF.Core.GridColumn.PrepareHeader(desc);

                    SetDescriptionOnControl(dep, desc);
                })
                ));


        public static void SetHeader(UIElement element, string value)
        {
            element.SetValue(HeaderProperty, value);
        }

        public static string GetHeader(UIElement element)
        {
            return (string)element.GetValue(HeaderProperty);
        }


        /// <summary>
        /// Helper for setting IsRequired attached property on a UI element.
        /// </summary>
        public static readonly DependencyProperty IsRequiredProperty = DependencyProperty.RegisterAttached(
            "IsRequired",
            typeof(string),
            typeof(IControlBinding),
            new FrameworkPropertyMetadata(
                "",
                FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                propertyChangedCallback: new PropertyChangedCallback((dep, dpev) =>
                {
                    // Although the property is registered as a string, its value is a path whose
                    // result is read as a bool and pushed to IsRequired, with the same DataContext
                    // check and reflection fallback as Description.
                    bool required = ReflectionHelper.EvaluatePropertyPath<bool>((dep as FrameworkElement).DataContext, dpev.NewValue as string);

                    if (dep is IControlBinding && (dep as FrameworkElement).DataContext != null)
                        (dep as IControlBinding).IsRequired = required;
                    else
                    {
                        PropertyInfo pi = ReflectionHelper.GetProperty(dep.GetType(), "IsRequired");
                        if (pi != null)
                            pi.SetValue(dep, required);
                    }
                })
                ));


        public static void SetIsRequired(UIElement element, string value)
        {
            element.SetValue(IsRequiredProperty, value);
        }

        public static string GetIsRequired(UIElement element)
        {
            return (string)element.GetValue(IsRequiredProperty);
        }


        /// <summary>
        /// Default is false; BindsTwoWayByDefault makes bindings on this property two-way unless
        /// the binding states otherwise.
        /// </summary>
        public static readonly DependencyProperty IsDataBindingInitializedProperty = DependencyProperty.RegisterAttached(
            "IsDataBindingInitialized",
            typeof(bool),
            typeof(IControlBinding),
            new FrameworkPropertyMetadata(
                false,
                FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                propertyChangedCallback: new PropertyChangedCallback((dep, dpev) =>
                {
                    // Unlike the path-based properties, the bool is copied straight to the control
                    // with no evaluation and no DataContext check; the reflection fallback covers
                    // controls that are not IControlBinding.
                    if (dep is IControlBinding)
                        (dep as IControlBinding).IsDataBindingInitialized = (bool)dpev.NewValue;
                    else
                    {
                        PropertyInfo pi = ReflectionHelper.GetProperty(dep.GetType(), "IsDataBindingInitialized");
                        if (pi != null)
                            pi.SetValue(dep, dpev.NewValue);
                    }

                })
                ));


        public static void SetIsDataBindingInitialized(UIElement element, bool value)
        {
            element.SetValue(IsDataBindingInitializedProperty, value);
        }

        public static bool GetIsDataBindingInitialized(UIElement element)
        {
            return (bool)element.GetValue(IsDataBindingInitializedProperty);
        }


        /// <summary>
        /// The change callback casts the target to IControlBinding and sets ControlDescriptorName
        /// from the raw string, so this property may be attached only to controls implementing that
        /// interface.
        /// </summary>
        public static readonly DependencyProperty ControlDescriptorNameProperty = DependencyProperty.RegisterAttached(
        "ControlDescriptorName",
        typeof(string),
        typeof(IControlBinding),
        new PropertyMetadata(
        null,
        new PropertyChangedCallback((dpo, dpe) =>
        {
            (dpo as IControlBinding).ControlDescriptorName = dpe.NewValue as string;
        }),
        null));

        public static string GetControlDescriptorName(DependencyObject obj)
        {
            return (string)obj.GetValue(ControlDescriptorNameProperty);
        }

        public static void SetControlDescriptorName(DependencyObject obj, string value)
        {
            obj.SetValue(ControlDescriptorNameProperty, value);
        }

        public static readonly DependencyProperty ViewNameProperty = DependencyProperty.RegisterAttached(
            "ViewName",
            typeof(string),
            typeof(IControlBinding),
            new PropertyMetadata(
                null,
                new PropertyChangedCallback((dpo, dpe) =>
                {
                    // Evaluation is skipped when the path is null or empty or when the DataContext
                    // is not yet set. The result is assigned to an ESCode, so the target must be
                    // one.
                    if (!String.IsNullOrEmpty(dpe.NewValue as string) && (dpo as FrameworkElement).DataContext != null)
                    {
                        String evaluatedValue = ReflectionHelper.EvaluatePropertyPath<String>((dpo as FrameworkElement).DataContext, dpe.NewValue as string);
                        (dpo as ESCode).ViewName = evaluatedValue;
                    }
                }), 
                null));
        public static string GetViewName(DependencyObject obj)
        {
            return (string)obj.GetValue(ViewNameProperty);
        }

        public static void SetViewName(DependencyObject obj, string value)
        {
            obj.SetValue(ViewNameProperty, value);
        }

        /// <summary>
        /// Registered with the Inherits option and no change callback, so an element without its
        /// own value reads the receiver set on its nearest ancestor in the element tree.
        /// </summary>
        public static readonly DependencyProperty CommandReceiverProperty = DependencyProperty.RegisterAttached(
            "CommandReceiver",
            typeof(IUICommandReceiver),
            typeof(IControlBinding),
            new FrameworkPropertyMetadata(
                null,
                FrameworkPropertyMetadataOptions.Inherits));

        public static IUICommandReceiver GetCommandReceiver(DependencyObject obj)
        {
            return (IUICommandReceiver)obj.GetValue(CommandReceiverProperty);
        }

        public static void SetCommandReceiver(DependencyObject obj, IUICommandReceiver value)
        {
            obj.SetValue(CommandReceiverProperty, value);
        }
    }
}
