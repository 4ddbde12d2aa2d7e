namespace Pellarex.EstroAF.WPF
{
    public sealed class DataLists : ItemList<DataListItem>
    {
        internal DataLists() { }
    }
}
