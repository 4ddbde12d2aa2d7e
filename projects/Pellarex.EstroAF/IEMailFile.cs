/*
 * A file in an email, exposing name, size and a settable entity state.
 */
namespace Pellarex.EstroAF
{
    public interface IEMailFile
    {
        string Name { get; }

        decimal Size { get; }

        EntityState State { get; set; }
    }
}
