/*
 * Row collection contract: create rows, add them by row number or key, and report validation and
 * duplicate-value messages.
 */
namespace Pellarex.EstroAF
{
    public interface IObservableSlave1N
    {
        object CreateRow();

        void Add(object item, int rowNumber);

        void CheckValidationRules(RowValidations rules, MessageList messageList);

        void CheckDuplicatedValueRule(string property, MessageItem message, MessageList messageList);

        void AddWithRowKey(object item, int rowKey);
    }
}
