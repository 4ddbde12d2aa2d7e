using System.Collections.Generic;

namespace Pellarex.Common
{
    /// <summary>
    /// What the SignBook portal needs to open a signing case: the case (type code and
    /// description), the operator who sends it, the first and second signer, the options and the
    /// documents taken from the DMS. The flags go to the portal as "S"/"N" text. Every part is
    /// created with the object, so callers fill them in place; a second signer left without a tax
    /// code is not asked to sign.
    /// </summary>
    public class SignBookCreaPraticaParams
    {
        public SignBookCreaPraticaParams()
        {
            PraticaParams = new Pratica();
            OperatoreParams = new Soggetto();
            Firmatario1Params = new Soggetto();
            Firmatario2Params = new Soggetto();
            OpzioniParams = new Opzioni();
            DMSFilesList = new List<SignBookDMSFile>();
        }

        public Pratica PraticaParams { get; set; }

        public Soggetto OperatoreParams { get; set; }

        public Soggetto Firmatario1Params { get; set; }

        public Soggetto Firmatario2Params { get; set; }

        public Opzioni OpzioniParams { get; set; }

        public List<SignBookDMSFile> DMSFilesList { get; set; }

        /// <summary>
        /// The case: the portal's code of its signing type and its description.
        /// </summary>
        public class Pratica
        {
            public string TipoPratica { get; set; }

            public string DescrizionePratica { get; set; }
        }

        /// <summary>
        /// A person of the case (the operator or a signer); InviaMail and InviaSms are "S" or "N".
        /// </summary>
        public class Soggetto
        {
            public string CodiceFiscale { get; set; }

            public string Nome { get; set; }

            public string Cognome { get; set; }

            public string Email { get; set; }

            public string Cellulare { get; set; }

            public string RagioneSociale { get; set; }

            public string PartitaIva { get; set; }

            public string InviaMail { get; set; }

            public string InviaSms { get; set; }
        }

        /// <summary>
        /// Options of the case, each "S" or "N" except the category code.
        /// </summary>
        public class Opzioni
        {
            public string PermettereDownloadDocumenti { get; set; }

            public string ShowWelcomePage { get; set; }

            public string CategoriaPratica { get; set; }

            public string InviaInConservazione { get; set; }
        }
    }
}
