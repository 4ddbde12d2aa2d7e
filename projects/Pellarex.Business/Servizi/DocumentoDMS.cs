using System;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Servizi
{
    /// <summary>
    /// A DMS document as the substitute storage service reads it from DMSDocInfo: its id, name,
    /// macro class, insertion date, storage state, shipment code and name on the portal, with the
    /// AbilitaConservSost flag of its class in DMSClassi.
    /// </summary>
    public class DocumentoDMS
    {
        [Column(Name = "IdDoc")]
        public int IdFile { get; set; }

        [Column(Name = "Nome")]
        public string Nome { get; set; }

        [Column(Name = "TipoMacroClasse")]
        public TipoMacroClasse TipoMacroClasse { get; set; }

        [Column(Name = "DataInserimento")]
        public DateTime DataCreazione { get; set; }

        [Column(Name = "StatoConservazione")]
        public DMSStatoConservazioneEnum StatoConservazione { get; set; }

        [Column(Name = "CodiceSpedizione")]
        public string CodiceSpedizione { get; set; }

        [Column(Name = "AbilitaConservSost")]
        public bool AbilitaConservazioneSostitutiva { get; set; }

        [Column(Name = "NomeFilePortale")]
        public string NomeFilePortale { get; set; }
    }
}
