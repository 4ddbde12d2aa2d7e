namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Names of the user's format entries; ToString() gives the FormatInfoList key.
    /// </summary>
    public enum DataTypeFormatEnum
    {
        Data
    }
}
