/*
 * Lists the actions that can be applied to an item, from None at 0 to Send_PEC at 12, with no
 * gaps.
 */
namespace Pellarex.EstroAF
{
    public enum ItemAction
    {
        None = 0,
        New = 1,
        SelectTemplate = 2,
        View = 3,
        Execute = 4,
        Delete = 5,
        NewFromModel = 6,
        ScriptDesign = 7,
        Modify = 8,
        SendMail = 9,
        OpenWith = 10,
        Open_Window = 11,
        Send_PEC = 12
    }
}
