using System;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Voce di una lista di elementi visualizzati in una combobox. Ha i membri di RadioItem; Get e
    /// Set sono anche pubblici.
    /// </summary>
    public class ComboItem : RadioItem, ICloneable
    {
        #region ICloneable Members

        object ICloneable.Clone()
        {
            return new ComboItem()
            {
                Value = this.Value,
                Text = this.Text,
                IsSelected = this.IsSelected,
                IsReadOnly = this.IsReadOnly,
                IsVisible = this.IsVisible
            };
        }

        #endregion

        #region IEnumItem Members

        public object Get(string propertyName)
        {
            return ((IEnumItem)this).Get(propertyName);
        }

        public void Set(string propertyName, object value)
        {
            ((IEnumItem)this).Set(propertyName, value);
        }

        #endregion
    }
}
