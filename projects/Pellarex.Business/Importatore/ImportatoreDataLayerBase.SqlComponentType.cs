namespace Pellarex.Importatore
{
    public abstract partial class ImportatoreDataLayerBase
    {
        /// <summary>
        /// Index of each part in the list of StringBuilder the ComponiSQL methods return: the
        /// select, the from and the where clause, in that order.
        /// </summary>
        public enum SqlComponentType
        {
            SqlSelect = 0,
            SqlFrom = 1,
            SqlWhere = 2
        }
    }
}
