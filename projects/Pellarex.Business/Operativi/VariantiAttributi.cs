namespace Pellarex.Operativi
{
    /// <summary>
    /// Variant attributes of a document row. No part, column or SQL gives their values, so it
    /// holds none.
    /// </summary>
    public class VariantiAttributi
    {
        public VariantiAttributi ToVariantiAttributi()
        {
            return new VariantiAttributi();
        }
    }
}
