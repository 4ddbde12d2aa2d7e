namespace Pellarex.EstroAF
{
    using System.ComponentModel;

    /// <summary>
    /// Entità collegabile alla UI: notifies its changes before and after they happen and gives
    /// access to its properties by name (Properties).
    /// </summary>
    public interface IBindableEntity : INotifyPropertyChanging, INotifyPropertyChanged, IFieldAccessor
    {
    }
}
