namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Crea condizioni LINQ da passare alla funzione di creazione espressioni lambda per il filtraggio di collezioni
    /// </summary>
    public class LinqCondition
    {

        public DataType DataType { get; set; }

        public string Property { get; set; }

        public Operator Operator { get; set; }

        public object Value { get; set; }

        public object OtherValue { get; set; }

        /// <summary>
        /// Only "%{0}%" selects a contains match; any other value gives a starts-with match.
        /// </summary>
        public string LikePattern { get; set; }

    }
}
