/*
 * Exposes the managed entity typed as RegistroAnagraficaRuoliEntity and adds no behaviour.
 */
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
    public class RegistroAnagraficaRuoliManager : UIManagerBase
    {
        public RegistroAnagraficaRuoliEntity Entity => (RegistroAnagraficaRuoliEntity)mEntity;
    }
}
