/*
 * Carries an item name, its bound entity and an ObreRaFactory as one input object.
 */
using Pellarex.EstroAF.Factories;

namespace Pellarex.EstroAF
{
    public class CompileBaseMailInput
    {
        public string ItemName { get; set; }
        public AbstractBindableEntity ItemEntity { get; set; }
        public ObreRaFactory AlbeTor { get; set; }
    }
}
