/*
 * Opens the designer's editor dialogs and hands back what the user chose. Nearly every Show method
 * resolves an editor interface from EstroAFDesignerContext.Current using the component key given
 * to the constructor, calls Open on it, and then reads the editor's result property. The result is
 * read only after Open returns, so each method depends on the editor holding its outcome until
 * that point. ShowColumns also converts the columns into UI entities on the way in and back into
 * definitions on the way out. The key is the only state the class keeps, and it never changes
 * after construction.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.WPF.Designer.TypeEditor;
using Pellarex.EstroAF.WPF.Designer;
using Pellarex.EstroAF.WPF;

namespace Pellarex.EstroAF.Designer
{
    public class DesignerWindowManager
    {
        /// <summary>
        /// Set once by the constructor and passed to every Resolve call in this class; ShowList is
        /// the only method that does not use it.
        /// </summary>
        private string mResolveComponentKey;

        public DesignerWindowManager(string resolveComponentKey)
        {
            mResolveComponentKey = resolveComponentKey;
        }

        public string ShowFormatInfo(string formatInfoName = null)
        {
            var editor = EstroAFDesignerContext.Current.Resolve<IUIFormatInfoEditor>(mResolveComponentKey);
            editor.Open(formatInfoName);
            return editor.FormatInfo;
        }

        public ViewNameEntity ShowViewName(string viewName = null, bool selectOnDoubleClick = false)
        {
            var editor = EstroAFDesignerContext.Current.Resolve<IUIViewNameEditor>(mResolveComponentKey);
            // Set before Open so the option is already in place when the editor starts.
            editor.SelectOnDoubleClick = selectOnDoubleClick;
            editor.Open();

            return editor.View;
        }

        public EnumEntity ShowEnum(string enumName = null)
        {
            var editor = EstroAFDesignerContext.Current.Resolve<IUIEnumEditor>(mResolveComponentKey);
            editor.Open(enumName);
            return editor.EnumEntity;
        }

        public string ShowField(string fieldName, string slave, List<DataType> dataType)
        {
            var editor = EstroAFDesignerContext.Current.Resolve<IUIFieldEditor>(mResolveComponentKey);
            editor.Open(fieldName, slave, dataType);
            return editor.FieldName;
        }

        public string ShowEntityField(string unboundfieldName, string slave, Type entityType, List<DataType> dataType)
        {
            var editor = EstroAFDesignerContext.Current.Resolve<IUIEntityPropertyEditor>(mResolveComponentKey);
            editor.Open(unboundfieldName, slave, entityType, dataType);
            return editor.EntityPropertyName;
        }

        public PropertieEntity ShowProperty(string fieldName, string slave, List<DataType> dataType)
        {
            var editor = EstroAFDesignerContext.Current.Resolve<IUIPropertyEditor>(mResolveComponentKey);
            editor.Open(fieldName, slave, dataType);
            return editor.PropertiesEntity;
        }

        public ScriptAutoSlave1NEntity ShowSource(string sourceName)
        {
            var editor = EstroAFDesignerContext.Current.Resolve<IUIAutoSlave1NSourceEditor>(mResolveComponentKey);
            editor.Open(sourceName);
            return editor.SourceEntity;
        }

        /// <summary>
        /// Returns null when the editor leaves Columns null; otherwise returns a new definition
        /// list built from the editor's columns.
        /// </summary>
        public List<AbstractDefinition> ShowColumns(List<AbstractDefinition> columns, List<AbstractDefinition> availableDefinitions)
        {
            var editor = EstroAFDesignerContext.Current.Resolve<IUIColumnsEditor>(mResolveComponentKey);
            // Both the current and the available definitions are converted to
            // UIColumnEditorEntity, because the editor works only with that type.
            List<UIColumnEditorEntity> definitions = UIColumnsEditorHelper.ToUIColumns(columns);
            List<UIColumnEditorEntity> available = UIColumnsEditorHelper.ToUIColumns(availableDefinitions);

            editor.Open(definitions, available);

            if (editor.Columns != null)
            {
                // The original columns are passed back along with the edited UI entities so the
                // helper can map the edits onto the existing definitions.
                return UIColumnsEditorHelper.ToColumnsDefinition(editor.Columns, columns);
            }

            return null;
        }

        public List<AbstractMenuAction> ShowMenuActions(List<AbstractMenuAction> menuActions)
        {
            var editor = EstroAFDesignerContext.Current.Resolve<IUIMenuActionsEditor>(mResolveComponentKey);
            editor.Open(menuActions);
            return editor.MenuActions;
        }

        public string ShowSlave(string slaveName)
        {
            var editor = EstroAFDesignerContext.Current.Resolve<IUISlaveEditor>(mResolveComponentKey);
            editor.Open(slaveName);
            return editor.Slave;
        }

        public string ShowCardList(string itemName)
        {
            var selector = EstroAFDesignerContext.Current.Resolve<IUISelectCardItemName>(mResolveComponentKey);
            selector.Open(itemName);
            return selector.ItemName;
        }

        /// <summary>
        /// Only opens the editor; nothing is returned, so any outcome stays with the editor.
        /// </summary>
        public void ShowModal()
        {
            var selector = EstroAFDesignerContext.Current.Resolve<IUIModalEditor>(mResolveComponentKey);
            selector.Open();
        }

        public void ShowModules()
        {
            var moduleEditor = EstroAFDesignerContext.Current.Resolve<IUIModulesEditor>(mResolveComponentKey);
            moduleEditor.Open();
        }

        public string ShowPropertySource(string propertySource)
        {
            var editor = EstroAFDesignerContext.Current.Resolve<IUISlave1NPropertySourceEditor>(mResolveComponentKey);
            editor.Open(propertySource);
            return editor.PropertySource;
        }

        public string ShowList(IEnumerable<string> values)
        {
            // A SelectItemFromList is created directly rather than resolved from the context, so
            // the component key has no effect on this dialog.
            IUIListSelector selector = new SelectItemFromList();
            selector.Open(values);
            return selector.SelectedValue;
        }

        /// <summary>
        /// The caller's command receiver is passed to the editor, which then works through it; this
        /// method returns nothing.
        /// </summary>
        public void ShowCard(Pellarex.EstroAF.CommandPattern.IUICommandReceiver commandReceiver)
        {
            var editor = EstroAFDesignerContext.Current.Resolve<IUIScriptCardEditor>(mResolveComponentKey);
            editor.Open(commandReceiver);
        }

        public void ShowReport(Pellarex.EstroAF.CommandPattern.IUICommandReceiver commandReceiver)
        {
            var editor = EstroAFDesignerContext.Current.Resolve<IUIScriptReportEditor>(mResolveComponentKey);
            editor.Open(commandReceiver);
        }

        public List<ScriptFieldParameter> ShowReportFilterEditor(List<ScriptFieldParameter> scriptFieldParameters)
        {
            var editor = EstroAFDesignerContext.Current.Resolve<IUIScriptFieldParameter>(mResolveComponentKey);
            editor.Open(scriptFieldParameters);

            // The editor is disposed only if it implements IDisposable, and Filters is then read
            // from that same instance.
            IDisposable disp = editor as IDisposable;
            if (disp != null)
                disp.Dispose();
            return editor.Filters;
        }
    }
}
