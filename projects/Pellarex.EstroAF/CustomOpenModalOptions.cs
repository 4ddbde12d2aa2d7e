/*
 * Pairs an SDK parameter with a server parameter entity; the constructor sets only ServerParam, so
 * SDKParam stays null until assigned.
 */
namespace Pellarex.EstroAF;

public class CustomOpenModalOptions
{
    public CustomOpenModalOptions(AbstractModalEntity modalEntity, object clientParam, GenericParamEntity serverParam)
    {
        ServerParam = serverParam;
    }
    public object SDKParam { get; set; }

    public GenericParamEntity ServerParam { get; set; }
}
