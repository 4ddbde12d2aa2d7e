/*
 * Toolbox list for the WPF designer. Picking an item arms a CreateComponentTool for the item's
 * control type on the DesignSurface. A mouse press sets the tool on the design panel's context. A
 * drag, detected by a DragListener on the whole view, sets it on the design context and starts a
 * copy drag that carries the tool. Items whose ControlType is null swallow the press and never
 * start a drag.
 */
using ICSharpCode.WpfDesign;
using ICSharpCode.WpfDesign.Designer;
using ICSharpCode.WpfDesign.Designer.OutlineView;
using ICSharpCode.WpfDesign.Designer.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pellarex.EstroAF.ScriptEditor
{
    /// <summary>
    /// One list entry; a null ControlType leaves the entry inert.
    /// </summary>
    public class ToolboxItem
    {
        public string Name { get; set; }
        public Type ControlType { get; set; }
        public bool IsSeparator { get; set; }
    }
    /// <summary>
    /// Logica di interazione per ToolboxView.xaml
    /// </summary>
    public partial class ToolboxView : UserControl
    {
        private DesignSurface mDesignSurface;

        public static readonly DependencyProperty ControlListProperty = DependencyProperty.Register("ControlList", typeof(IEnumerable), typeof(ToolboxView), new PropertyMetadata(null));

        public ToolboxView()
        {
            InitializeComponent();

            DragListener dl = new DragListener(this);


            dl.DragStarted += ToolboxView_DragStarted;
        }

        public IEnumerable ControlList
        {
            get { return (IEnumerable)GetValue(ControlListProperty); }
            set { SetValue(ControlListProperty, value); }
        }

        public DesignSurface DesignSurface { get => mDesignSurface; set => mDesignSurface = value; }

        private void lstControls_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Point position = e.GetPosition(lstControls);
            // Finds the pressed item through the hit element's DataContext.
            var hit = lstControls.InputHitTest(position) as FrameworkElement;
            if (hit != null)
            {
                var item = hit.DataContext as ToolboxItem;
                if (item != null)
                {
                    if (item.ControlType == null)
                    {
                        // Marking the preview event handled keeps the list from reacting to a
                        // press on an inert item.
                        e.Handled = true;
                        return;
                    }
                    CreateComponentTool tool = new CreateComponentTool(item.ControlType);
                    mDesignSurface.DesignPanel.Context.Services.Tool.CurrentTool = tool;
                }
            }
        }
        private void ToolboxView_DragStarted(object sender, MouseButtonEventArgs e)
        {
            ToolboxItem tbi = GetDataContext(e) as ToolboxItem;
            if (tbi != null && tbi.ControlType != null)
            {
                PrepareTool(tbi.ControlType, true);
            }
        }
        /// <summary>
        /// Does nothing without a type or a design surface. With drag true, DoDragDrop blocks until
        /// the drop ends.
        /// </summary>
        private void PrepareTool(Type type, bool drag)
        {
            if (type != null)
            {
                CreateComponentTool tool = new CreateComponentTool(type);
                if (mDesignSurface != null)
                {
                    mDesignSurface.DesignContext.Services.Tool.CurrentTool = tool;
                    if (drag)
                    {
                        DragDrop.DoDragDrop(this, tool, DragDropEffects.Copy);
                    }
                }
            }
        }
        /// <summary>
        /// Returns the DataContext of the element that raised the event, or null when the source is
        /// not a FrameworkElement.
        /// </summary>
        public static object GetDataContext(RoutedEventArgs e)
        {
            var fe = e.OriginalSource as FrameworkElement;
            if (fe != null)
            {
                return fe.DataContext;
            }
            return null;
        }
    }
}
