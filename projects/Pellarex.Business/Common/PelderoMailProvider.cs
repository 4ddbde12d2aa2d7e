/*
 * Mail provider that adds document addresses to the base address resolution. For rows of type
 * Indirizzi it adds the e-mails stored on the anagrafica for the document's billing or shipping
 * address. InfoDocumento must be set before Fill whenever such rows are configured, because it is
 * read there without a null check.
 */
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    public class PelderoMailProvider : CommonMailProvider
    {

        #region Proprietà

        public DocumentoGenerico InfoDocumento{get; set;}

        #endregion

        #region Metodi
        protected override string ConcatenaIndirizzi(string mail, RigaTipoInvio riga)
        {
            // The base resolution runs first, so the principal, PEC and reference types keep
            // working and only Indirizzi is added here.
            mail = base.ConcatenaIndirizzi(mail, riga);
            if (riga.TipoIndirizzo == TipoIndirizzoMail.Indirizzi)
            {
                if (InfoDocumento.IdIndirizzoFatturazione!=0 || InfoDocumento.IdIndirizzoSpedizione != 0)
                {
                    // Address rows matching either the billing or the shipping id are taken, so an
                    // address used for both contributes once.
                    List<RigaMailIndirizzi> elencoRigheIndirizzi = mMailAnagrafica.RigheMailIndirizzi.Where(a=>a.IdIndirizzo == InfoDocumento.IdIndirizzoFatturazione || a.IdIndirizzo == InfoDocumento.IdIndirizzoSpedizione).ToList();
                    foreach(RigaMailIndirizzi rigaIndirizzo in elencoRigheIndirizzi)
                    {
                        if (!string.IsNullOrWhiteSpace(rigaIndirizzo.Email))
                        {
                            mail = ConcatenaIndirizzi(mail, rigaIndirizzo.Email);
                        }
                        else
                        {
                            // A blank address e-mail falls back to the general mail when allowed;
                            // repeated fallbacks add it only once, since ConcatenaIndirizzi skips
                            // text already present.
                            if (mConfigurazioneMail.UsaMailAnagrafica)
                            {
                                mail = ConcatenaIndirizzi(mail, mMailAnagrafica.MailGenerale);
                            }
                        }              
                    }
                }
            }
            return mail;
        }

        #endregion
    }
}
