/*
 * Declares an annual IVA report entity whose TipoStampaIvaAnnuale is fixed to
 * VersamentiEffettuati, adding no parameters beyond those inherited from
 * DichiarazioneIvaReportEntity.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class VersamentiEffettuatiEntity : DichiarazioneIvaReportEntity
    {
        public VersamentiEffettuatiEntity() : base() {}

        public override TipoStampaIva TipoStampaIvaAnnuale
        {
            get { return TipoStampaIva.VersamentiEffettuati; }
        }
    }
}
