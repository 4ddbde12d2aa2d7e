namespace Pellarex.EstroAF
{
    /// <summary>
    /// Stile con cui un TextItem va mostrato. Normal (0) è il testo semplice.
    /// </summary>
    public enum TextItemStyle
    {
        Normal = 0
    }
}
