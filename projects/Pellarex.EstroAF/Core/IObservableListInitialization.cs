/*
 * Contract for setting a row key, row number and name, with insert and auto-increment flags.
 */
namespace Pellarex.EstroAF.Core
{
    public interface IObservableListInitialization
    {
        void Set(string rowKey, string rowNumber, string name);
        bool CanInsert { get; }
        bool DisableRowKeyAutoIncrement { get; set; }
    }
}
