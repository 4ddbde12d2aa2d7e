namespace Pellarex.Importatore
{
    /// <summary>
    /// Value of the IsSelected flag of the import selection tables: No (0) is a row left out.
    /// </summary>
    public enum YesOrNo : short
    {
        No = 0
    }
}
