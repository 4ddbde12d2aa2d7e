namespace Pellarex.Trasporti
{
    /// <summary>
    /// Value of the importer's SoloRigheCombo: Main (0) shows headers with their rows, ChildData
    /// (1) the rows alone, as the other importers set it.
    /// </summary>
    public enum PosizioneDataSet
    {
        Main = 0,
        ChildData = 1
    }
}
