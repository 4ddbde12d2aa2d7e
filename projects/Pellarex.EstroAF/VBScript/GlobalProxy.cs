using Pellarex.EstroAF.CommandPattern;

namespace Pellarex.EstroAF.VBScript
{
    /// <summary>
    /// Oggetto "GlobalProxy" dello script: dà allo script l'accesso ai control descriptor del
    /// manager, alle colonne delle griglie e all'entity corrente.
    /// </summary>
    public class GlobalProxy
    {
        UIManagerBase mManager;
        UICommandInvoker mUICommandInvoker;

        public GlobalProxy(UIManagerBase manager, UICommandInvoker UICommandInvoker)
        {
            mManager = manager;
            mUICommandInvoker = UICommandInvoker;
        }

        /// <summary>
        /// Entity corrente del manager.
        /// </summary>
        public AbstractBindableEntity Entity
        {
            get { return mManager.Entity; }
        }

        /// <summary>
        /// Control descriptor per nome o per percorso ("Entity.Proprieta"), creato al primo uso.
        /// </summary>
        public ControlDescriptorWrapper GetControl(string controlDescriptorNameOrPropertyName, ScriptControlDescriptorType descriptorType = ScriptControlDescriptorType.Control)
        {
            return mManager.GetScriptControl(controlDescriptorNameOrPropertyName, descriptorType);
        }

        /// <summary>
        /// Control descriptor di una colonna di griglia ("Slave.Proprieta"), creato al primo uso.
        /// </summary>
        public ColumnControlDescriptorWrapper GetColumn(string controlDescriptorNameOrPropertyName, ScriptControlDescriptorType descriptorType = ScriptControlDescriptorType.Control)
        {
            return mManager.GetScriptColumnControl(controlDescriptorNameOrPropertyName, descriptorType);
        }

        /// <summary>
        /// Descrizione di una colonna aggiunta dallo script a una griglia (OnInitGrid).
        /// </summary>
        public ScriptColumnsInfo CreateColumn(string colName, string controlDescriptorName, DataType dataType, string additionalProperty = null, ScriptControlDescriptorType descriptorType = ScriptControlDescriptorType.Control)
        {
            return mManager.CreateScriptColumn(colName, controlDescriptorName, dataType, additionalProperty, descriptorType);
        }
    }
}
