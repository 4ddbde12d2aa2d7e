/*
 * Exposes an instance method that forwards to ServerAssemblyResolver's static Attach.
 */
namespace Pellarex.EstroAF
{
public class  ServerAssemblyResolverProxy
    {
        public void Attach(){
        Pellarex.EstroAF.AssemblyResolver.ServerAssemblyResolver.Attach();
        }


    }
}
