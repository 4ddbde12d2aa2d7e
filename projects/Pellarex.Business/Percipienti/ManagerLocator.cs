/*
 * Holds one settable reference for each manager of the Percipienti forms, so code holding the
 * locator can reach any of them by name. The locator creates none of them, and each property stays
 * null until it is assigned.
 */
using Pellarex.EstroAF;

namespace Pellarex.Percipienti
{
    public class ManagerLocator
    {
        public AnalisiParcelleReportManager AnalisiParcelleReport { get; set; }
        public CausaliPercipientiManager CausaliPercipienti { get; set; }
        public CausaliPercipientiReportManager CausaliPercipientiReport { get; set; }
        public CertificazioneRitenuteManager CertificazioneRitenute { get; set; }
        public CertificazioneRitenuteReportManager CertificazioneRitenuteReport { get; set; }
        public ProformaPercipientiReportManager ProformaPercipientiReport { get; set; }
        public ScaglioniInailManager ScaglioniInail { get; set; }
        public ScaglioniInailReportManager ScaglioniInailReport { get; set; }
        public ScaglioniInpsManager ScaglioniInps { get; set; }
        public ScaglioniInpsReportManager ScaglioniInpsReport { get; set; }
        public SituazionePercipientiReportManager SituazionePercipientiReport { get; set; }
        public VersamentiRitenuteReportManager VersamentiRitenuteReport { get; set; }
    }
}
