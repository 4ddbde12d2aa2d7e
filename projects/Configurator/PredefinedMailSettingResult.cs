/*
 * Plain carrier for the same MailType and Provider pair, with no change events and no data
 * contract attributes.
 */
using Pellarex.EstroAF;

namespace Configurator
{
    #region PredefinedMailSettingResult

    public class PredefinedMailSettingResult
    {
        #region Fields

        public MailType MailType { get; set; }

        public SMTPProviderEnum Provider { get; set; }

        #endregion
    }

    #endregion
}
