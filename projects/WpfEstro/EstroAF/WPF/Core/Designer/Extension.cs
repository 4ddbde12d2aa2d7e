/*
 * Sets designer defaults when a WPF designer creates one of the listed EstroAF controls.
 * EstroAFItemInitializer finds the window hosting the design panel, either a WPF Window or a
 * Windows Forms form hosting it through an ElementHost, and treats it as an IScriptEditorWindow
 * whose ControlNameList is shared by every item it initializes. For items without a parent object
 * it sets width, captions and unique ControlN descriptor names; for nested list controls with a
 * Source it aligns the descriptor name with that Source. EstroAFItemExtensionServer answers false
 * to ShouldApplyExtensions for every item.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Designer;
using ICSharpCode.WpfDesign;
using ICSharpCode.WpfDesign.Designer.Xaml;
using ICSharpCode.WpfDesign.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Media;

namespace Pellarex.EstroAF.WPF.Core.Designer
{
    /// <summary>
    /// Applies to the listed control types and is served through EstroAFItemExtensionServer.
    /// </summary>
    [ExtensionFor(typeof(TextboxBase))]
    [ExtensionFor(typeof(ListViewBase))]
    [ExtensionFor(typeof(ESAction))]
    [ExtensionFor(typeof(ESCheckBox))]
    [ExtensionFor(typeof(ESComboBox))]
    [ExtensionFor(typeof(ESGroupBox))]
    [ExtensionFor(typeof(ESLabel))]
    [ExtensionFor(typeof(ESModal))]
    [ExtensionFor(typeof(ESHyperlink))]
    [ExtensionFor(typeof(ESGrid))]
    [ExtensionFor(typeof(ESListView))]
    [ExtensionServer(typeof(EstroAFItemExtensionServer))]
    [Extension(Order = 1)]
    public class EstroAFItemInitializer : DesignItemInitializer
    {
        /// <summary>
        /// Returns null when the visual has no HwndSource; otherwise takes the Windows Forms
        /// control owning that handle as an ElementHost and returns its containing form.
        /// </summary>
        public System.Windows.Forms.Form FindForm(Visual element)
        {
            var source = (System.Windows.PresentationSource.FromVisual(element) as System.Windows.Interop.HwndSource);
            if (source == null)
            {
                return null;
            }

            return (System.Windows.Forms.Control.FromChildHandle(source.Handle) as ElementHost).FindForm();
        }

        public override void InitializeDesignItem(DesignItem item)
        {
            // Canvas items receive no defaults at all.
            if (item.ComponentType == typeof(Canvas))
                return;

            var xamlDesignItem = (XamlDesignItem)item;

            var dp = item.Services.GetService(typeof(IDesignPanel)) as Visual;

            // The design panel's WPF window is used when there is one; otherwise the Windows Forms
            // form hosting the panel stands in as the script editor window.
            var baseT = (IScriptEditorWindow)System.Windows.Window.GetWindow(dp);
            if (baseT == null)
                baseT = (IScriptEditorWindow)FindForm(dp);

            // Stays 0 unless a fresh ControlN number is computed below, which later decides
            // whether an existing descriptor name is kept.
            int maxControl = 0;

            //print base control property if not in a auto property
            if (xamlDesignItem.XamlObject.ParentObject == null)
            {
                // Only items other than ESAction, ESGroupBox and ESHyperlink that have no
                // descriptor name yet get a fresh number.
                if (item.Component.GetType() != typeof(ESAction) &&
                    item.Component.GetType() != typeof(ESGroupBox) &&
                    item.Component.GetType() != typeof(ESHyperlink) &&
                    string.IsNullOrEmpty(Convert.ToString(item.Properties["ControlDescriptorName"].DesignerValue)))
                {
                    maxControl = GetNextControlNumber(baseT.ControlNameList);
                }

                if (item.Component.GetType() == typeof(ESCode))
                    item.Properties["EditWidthPerc"].SetValue(30.0);

                item.Properties["Width"].SetValue(100);

                //only UIControl name assigned to controlDescriptor if binding
                if (typeof(IControlBinding).IsAssignableFrom(item.ComponentType) ||
                    typeof(IListBinding).IsAssignableFrom(item.ComponentType) ||
                    typeof(ILabelBinding).IsAssignableFrom(item.ComponentType)
                    )
                {
                    var existingName = Convert.ToString(item.Properties["ControlDescriptorName"].DesignerValue);
                    // An existing name is kept only when no new number was computed; otherwise the
                    // name is ControlN, so with Control1 and Control2 already listed it becomes
                    // Control3.
                    var uicontrolName = maxControl == 0 && !string.IsNullOrEmpty(existingName) ? existingName : string.Format("Control{0}", maxControl);

                    // Adding the name to the shared list keeps later items from being given the
                    // same number.
                    if (!baseT.ControlNameList.Contains(uicontrolName))
                        baseT.ControlNameList.Add(uicontrolName);

                    // In SDK editor mode the name is registered but not written to the
                    // ControlDescriptorName property.
                    if (!EstroAFDesignerContext.Current.IsEditorSDK)
                        item.Properties["ControlDescriptorName"].SetValue(uicontrolName);

                    //base description printed if not a Label
                    if (item.Component.GetType() != typeof(ESLabel))
                    {
                        // An empty Description defaults to the descriptor name so the control
                        // shows a caption.
                        if (string.IsNullOrEmpty(Convert.ToString(item.Properties["Description"].DesignerValue)))
                            item.Properties["Description"].SetValue(uicontrolName);

                        var modalCtrl = item.Component as ESModal;
                        if (modalCtrl != null)
                        {
                            modalCtrl.HorizontalAlignment = HorizontalAlignment.Stretch;
                        }

                        //set inizial selection pattern
                        var selectFile = item.Component as ESSelectFile;
                        if (selectFile != null)
                        {
                            if (string.IsNullOrEmpty(selectFile.Filter))
                            {
                                // An empty file filter becomes an all-files pattern.
                                item.Properties["Filter"].SetValue("Tutti i file (*.*)|*.*");
                            }
                        }
                    }
                }
                else
                {

                    // Non-binding action, hyperlink and group box items get fixed default captions
                    // instead of descriptor names.
                    if (item.Component is ESAction || item.Component is ESHyperlink)
                        item.Properties["Description"].SetValue("Action");

                    if (item.Component is ESGroupBox)
                        item.Properties["Description"].SetValue("Sezione");
                }

            }
            else if (!EstroAFDesignerContext.Current.IsEditorSDK &&
                typeof(IListBinding).IsAssignableFrom(item.ComponentType) &&
                !string.IsNullOrEmpty(item.Properties["Source"].TextValue))
            {
                // A non-empty descriptor name that differs from Source is replaced by the Source
                // text; an empty name is left unchanged.
                var descriptorName = item.Properties["ControlDescriptorName"].TextValue;
                if (!string.IsNullOrEmpty(descriptorName) && descriptorName != item.Properties["Source"].TextValue)
                    item.Properties["ControlDescriptorName"].SetValue(item.Properties["Source"].TextValue);
            }
        }

        /// <summary>
        /// get next control number for naming controlDescriptor
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// we are looking for the first not existing controlN
        /// </remarks>
        private int GetNextControlNumber(List<string> controlNameList)
        {
            // Starts at Count + 1 and climbs until a ControlN name is free: with Control1 and
            // Control3 in a list of two, 3 is taken, so 4 is returned.
            int result = controlNameList.Count + 1;
            while (true)
            {
                if (!controlNameList.Contains(string.Format("Control{0}", result)))
                    return result;

                result++;
            }
        }
    }

    /// <summary>
    /// Defers extension creation to the default server while answering false to
    /// ShouldApplyExtensions.
    /// </summary>
    public class EstroAFItemExtensionServer : DefaultExtensionServer
    {
        public override bool ShouldApplyExtensions(DesignItem extendedItem)
        {
            return false;
        }

        public override Extension CreateExtension(Type extensionType, DesignItem extendedItem)
        {
            return base.CreateExtension(extensionType, extendedItem);
        }
    }
}
