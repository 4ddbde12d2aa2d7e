/*
 * Numbers designer column kinds explicitly from 0 to 9 and then 12, leaving 10 and 11 unused.
 */
namespace Pellarex.EstroAF.Designer
{
    public enum DesignerColumnType
    {
        TextDefinition = 0,
        IntegerDefinition = 1,
        DecimalDefinition = 2,
        DoubleDefinition = 3,
        BooleanDefinition = 4,
        DateDefinition = 5,
        CodeDefinition = 6,
        ComboDefinition = 7,
        ActionDefinition = 8,
        TimeDefinition = 9,
        ModalDefinition = 12,
    }
}
