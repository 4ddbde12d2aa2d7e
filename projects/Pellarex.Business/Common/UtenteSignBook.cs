/*
 * Holds an operator's SignBook profile as an entity registered under the Operai cache item. It
 * stores the user type, tax code, name, email, mobile, company name and VAT number, plus flags for
 * the completion mail and for document download.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new string[] { "Operai" })]
    public class UtenteSignBook : EntityDataInfoBase
    {
        public UtenteSignBook() { }

        // The property is named Operatore but maps to the column CodOperaio.
        [DataMember()]
        [Column(Name = "CodOperaio")]
        public string Operatore { get; set; }

        [DataMember()]
        [Column(Name = "TipoUtenteSignBook")]
        public TipoUtenteSignBook TipoUtenteSignBook { get; set; }

        // The personal and company fields are plain strings, and this class applies no format or
        // length checks to them.
        [DataMember()]
        [Column(Name = "CodiceFiscaleSignBook")]
        public string CodiceFiscaleSignBook { get; set; }

        [DataMember()]
        [Column(Name = "NomeSignBook")]
        public string NomeSignBook { get; set; }

        [DataMember()]
        [Column(Name = "CognomeSignBook")]
        public string CognomeSignBook { get; set; }

        [DataMember()]
        [Column(Name = "EmailSignBook")]
        public string EmailSignBook { get; set; }

        [DataMember()]
        [Column(Name = "CellulareSignBook")]
        public string CellulareSignBook { get; set; }

        [DataMember()]
        [Column(Name = "RagioneSocialeSignBook")]
        public string RagioneSocialeSignBook { get; set; }

        [DataMember()]
        [Column(Name = "PartitaIvaSignBook")]
        public string PartitaIvaSignBook { get; set; }

        // Both flags are false when not set.
        [DataMember()]
        [Column(Name = "InviaMailCompletamentoSignBook")]
        public bool InviaMailCompletamentoSignBook { get; set; }

        [DataMember()]
        [Column(Name = "PermettiDownloadDocumentiSignBook")]
        public bool PermettiDownloadDocumentiSignBook { get; set; }
    }
}
