/*
 * Contract for types that expose a settable PerIdentificare string.
 */
namespace CommonEntity.Interface
{
    public interface IGestioneFileMultipla
    {
        string PerIdentificare { get; set; }
    }
}
