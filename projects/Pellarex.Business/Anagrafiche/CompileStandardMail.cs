/*
 * Fills in only the recipient of a base mail. When the input's ItemEntity implements
 * IInvioMailEntity, the anagrafica with its IdAnagrafica is looked up through the input's AlbeTor
 * and its E_mail becomes To. Otherwise the result is returned with nothing set.
 */
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
    public class CompileStandardMail : ICompileStandardMail
    {
        #region ICompileStandardMail Members

        public CompileBaseMailResult CompileBaseMail(CompileBaseMailInput CompileBaseMailInput)
        {
            CompileBaseMailResult result = new CompileBaseMailResult();
            IInvioMailEntity invioMailEntity = CompileBaseMailInput.ItemEntity as IInvioMailEntity;
            if (invioMailEntity !=  null)
            {
                Anagrafica anagrafica = AlbeTorCommon.GetAnagrafica(CompileBaseMailInput.AlbeTor, invioMailEntity.IdAnagrafica);
                result.To = anagrafica.E_mail;
            }

            return result;
        }

        #endregion
    }
}
