/*
 * Holds one numbering setup: a prefix, a suffix, the last counter value and a full document
 * number. It derives strings and numbers from these values. Every method reads the shared Prefisso
 * and Suffisso. NumeroCompleto feeds the validation, counter extraction and partita/riferimento
 * builders, and UltimoNumero feeds the builders when they rebuild a number from the counter. No
 * call order is required, but the properties must be populated before any method runs, because
 * Prefisso and Suffisso are read through .Length.
 */
using System;
using System.Text;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class NumerazioneSegnalazioneDifetti : EntityDataInfoBase
    {
        [DataMember]
        public string CodiceNumerazione { get; set; }
        [DataMember]
        public string Prefisso { get; set; }
        [DataMember]
        public string Suffisso { get; set; }
        [DataMember]
        public int UltimoNumero { get; set; }
        [DataMember]
        public string Partita { get; set; }
        [DataMember]
        public string Riferimento { get; set; }
        [DataMember]
        public bool NumerazioneManuale { get; set; }

        /// <summary>
        /// The private backing field carries the DataMember attribute, so serialization reads and
        /// writes the field directly. The NumeroCompleto property is not itself a data member.
        /// </summary>
        [DataMember]
        private string mNumeroCompleto;
        public string NumeroCompleto
        {
            get { return mNumeroCompleto; }
            set { mNumeroCompleto = value; }
        }

        [DataMember]
        public bool UsaSezionaleAutofatturaSpecifico { get; set; }

        [DataMember]
        public string SezionaleAutofattura { get; set; }

        /// <summary>
        /// This is the only constructor, so every instance states up front whether the numbering
        /// was found, and that flag becomes IsValid.
        /// </summary>
        public NumerazioneSegnalazioneDifetti(bool trovato)
        {
            IsValid = trovato;
        }
        /// <summary>
        /// Applies the same prefix and suffix rules to the stored NumeroCompleto.
        /// </summary>
        public void CheckNumeroDocumento(MessageList messageList)
        {
            CheckNumeroDocumento(messageList, NumeroCompleto);
        }

        /// <summary>
        /// Skipped entirely for manual numbering or a blank number. Otherwise it checks that the
        /// number starts with Prefisso and ends with Suffisso. An empty prefix or suffix always
        /// matches, because Substring of length 0 returns "".
        /// </summary>
        public void CheckNumeroDocumento(MessageList messageList, string numeroDocumentoCompleto)
        {
            if (NumerazioneManuale == false && !string.IsNullOrWhiteSpace(numeroDocumentoCompleto))
            {
                // Guards the Substring below, which would throw if the prefix were longer than the
                // number. It returns early because no suffix check is meaningful then.
                if (Prefisso.Length > numeroDocumentoCompleto.Length)
                {
                    messageList.Add(new MessageItem("Il prefisso {0} è obbligatorio", -1, MessageType.Error, new string[] { Prefisso }));
                    return;
                }
                // There is no return here, so a number with both a wrong prefix and a wrong suffix
                // collects two errors. For example, with Prefisso "DF" and Suffisso "/X", the
                // number "0000042" gets both messages.
                if (numeroDocumentoCompleto.Substring(0, Prefisso.Length) != Prefisso)
                {
                    messageList.Add(new MessageItem("Il prefisso {0} è obbligatorio", -1, MessageType.Error, new string[] { Prefisso }));
                }
                // The || short-circuits, so the Substring runs only when the suffix fits inside
                // the number.
                if (Suffisso.Length > numeroDocumentoCompleto.Length || numeroDocumentoCompleto.Substring(numeroDocumentoCompleto.Length - Suffisso.Length, Suffisso.Length) != Suffisso)
                {
                    messageList.Add(new MessageItem("Il suffisso {0} è obbligatorio", -1, MessageType.Error, new string[] { Suffisso }));
                }
            }
        }

        /// <summary>
        /// Turns a bare number into the masked form. With Prefisso "DF" and Suffisso "/X", "42"
        /// becomes "DF" + "0000042" + "/X" = "DF0000042/X".
        /// </summary>
        public string FormattaNumeroDocumento(string numeroDocumento)
        {
            long numeroDocumentoNumerico;
            // Input that long.TryParse rejects, such as "A12", is returned unchanged, with no
            // prefix, suffix or padding added.
            if (!long.TryParse(numeroDocumento, out numeroDocumentoNumerico))
            {
                return numeroDocumento;
            }
            string ultimoNumero = InserisciZeri(numeroDocumento);
            ultimoNumero = Prefisso + ultimoNumero + Suffisso;
            // The result is capped at 20 characters, so a long prefix or suffix can lose its tail.
            if (ultimoNumero.Length > 20)
            {
                ultimoNumero = ultimoNumero.Substring(0, 20);
            }
            return ultimoNumero;
        }

        /// <summary>
        /// Keeps only the leading run of digits, tested one character at a time, and left-pads that
        /// run to 7 characters. An empty string or a leading non-digit yields "0000000".
        /// </summary>
        private string InserisciZeri(string numeroDocumento)
        {
            int posLimite = numeroDocumento.Length;
            for (int posizione = 0; posizione < numeroDocumento.Length; posizione++)
            {
                int valore;
                if (!int.TryParse(numeroDocumento.Substring(posizione, 1), out valore))
                {
                    // quando trovo una posizione non numerica mi fermo e considero la prima posizione nascosta
                    posLimite = posizione;
                    break;
                }
            }
            // PadLeft never shortens, so "123456789" keeps all 9 digits.
            return numeroDocumento.Substring(0, posLimite).PadLeft(7, '0');
        }

        /// <summary>
        /// Returns 0 instead of throwing when NumeroCompleto is blank, too short for prefix plus
        /// suffix, or has a non-numeric middle.
        /// </summary>
        public int GetUltimoNumero()
        { // ultimo numero in base alla maschera e non al contatore esterno
            if (string.IsNullOrWhiteSpace(NumeroCompleto)) { return 0; }
            if (NumeroCompleto.Length < Prefisso.Length + Suffisso.Length) { return 0; }
            long testNumerico;
            // The middle segment is cut by length only. With "DF0000042/X", Prefisso "DF" and
            // Suffisso "/X", the segment is "0000042", which parses.
            if (!(long.TryParse(NumeroCompleto.Substring(Prefisso.Length,NumeroCompleto.Length- Prefisso.Length-Suffisso.Length), out testNumerico))) { return 0; }
            int ultimoNumero;
            try
            {
                // The non-short-circuit & evaluates both tests, which gives the same result as &&
                // here.
                if (string.IsNullOrWhiteSpace(Prefisso) & string.IsNullOrWhiteSpace(Suffisso))
                {
                    ultimoNumero = Convert.ToInt32(NumeroCompleto);
                }
                else
                {
                    string parteNumerica = NumeroCompleto;
                    // IndexOf finds the prefix anywhere, but the removal always drops the first
                    // Prefisso.Length characters.
                    if (!string.IsNullOrWhiteSpace(Prefisso) && parteNumerica.IndexOf(Prefisso) != -1)
                    {
                        parteNumerica = parteNumerica.Substring(Prefisso.Length, parteNumerica.Length - Prefisso.Length);
                    }
                    if (!string.IsNullOrWhiteSpace(Suffisso) && parteNumerica.LastIndexOf(Suffisso) != -1)
                    {
                        parteNumerica = parteNumerica.Substring(0, parteNumerica.Length - Suffisso.Length);
                    }
                    // The middle segment passed the long check, but Convert.ToInt32 can still
                    // overflow. For example, "12345678901" raises OverflowException, which goes to
                    // the catch below.
                    ultimoNumero = Convert.ToInt32(parteNumerica);
                }
            }
            catch (Exception ex)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("NumeroCompleto " + (string.IsNullOrWhiteSpace(NumeroCompleto) ? "= null" : NumeroCompleto));
                sb.AppendLine("Prefisso " + (string.IsNullOrWhiteSpace(Prefisso) ? "= null" : Prefisso));
                sb.AppendLine("Suffisso " + (string.IsNullOrWhiteSpace(Suffisso) ? "= null" : Suffisso));
                // Attaches the number, prefix and suffix (written as "= null" when blank) to the
                // exception. The bare throw then rethrows the same exception with its original
                // stack trace.
                ex.AddDebugData(sb.ToString());
                throw;
            }
            return ultimoNumero;
        }
        /// <summary>
        /// Builds the year, a "/", and then either the full document number or the counter-based
        /// form. The full number is used only when the flag is set and NumeroCompleto is non-blank.
        /// </summary>
        public string GetPartita(DateTime dataRegistrazione, bool partitaDaNumeroDocumento)
        {
            StringBuilder partita = new StringBuilder();
            partita.Append(Convert.ToString(dataRegistrazione.Year));
            partita.Append("/");
            if (partitaDaNumeroDocumento && !string.IsNullOrWhiteSpace(NumeroCompleto))
            {
                partita.Append(NumeroCompleto);
            }
            else
            {
                partita.Append(Prefisso);
                // The counter is appended without padding, so this gives "DF42/X" where
                // GetRiferimento would give "DF0000042/X".
                partita.Append(UltimoNumero);
                partita.Append(Suffisso);
            }
            return partita.ToString();
        }
        /// <summary>
        /// Builds the year, "/", a one-letter type code, the numbering code, "/", and the number.
        /// Ordine and Rientro use "E". Other document types take the letter from the register, and
        /// unlisted registers add no letter. For example, an Ordine with code "01", Prefisso "DF",
        /// UltimoNumero 42 and empty Suffisso gives the year followed by "/E01/DF0000042".
        /// </summary>
        public string GetRiferimento(DateTime dataRegistrazione, TipologiaDocumento tipoDocumento, TipoRegistro tipoRegistro, string codiceNumerazione)
        {
            StringBuilder riferimento = new StringBuilder();
            riferimento.Append(Convert.ToString(dataRegistrazione.Year));
            riferimento.Append("/");
            if (tipoDocumento == TipologiaDocumento.Ordine || tipoDocumento == TipologiaDocumento.Rientro)
            {
                riferimento.Append("E");
            }
            else
            {
                switch (tipoRegistro)
                {
                    case TipoRegistro.Credito:
                        riferimento.Append("P");
                        break;
                    case TipoRegistro.Debito:
                        riferimento.Append("A");
                        break;
                    case TipoRegistro.Fornitore:
                        riferimento.Append("V");
                        break;
                    case TipoRegistro.Cliente:
                        riferimento.Append("C");
                        break;
                    default:
                        break;
                }
            }
            // Uses the codiceNumerazione argument, not the CodiceNumerazione property.
            riferimento.Append(codiceNumerazione);
            riferimento.Append("/");
            switch (tipoDocumento)
            {
                case TipologiaDocumento.Ordine:
                case TipologiaDocumento.Rientro:
                    riferimento.Append(Prefisso);
                    riferimento.Append(Convert.ToString(UltimoNumero).PadLeft(7, '0'));
                    riferimento.Append(Suffisso);
                    break;
                default:
                    // Customer and supplier registers keep the full document number as typed. The
                    // other registers rebuild it from the 7-digit padded counter.
                    if(tipoRegistro==TipoRegistro.Fornitore || tipoRegistro == TipoRegistro.Cliente)
                    {
                        riferimento.Append(NumeroCompleto);
                    }
                    else
                    {
                        riferimento.Append(Prefisso);
                        riferimento.Append(Convert.ToString(UltimoNumero).PadLeft(7, '0'));
                        riferimento.Append(Suffisso);
                    }
                    break;
            }
            // Caps the reference at 50 characters by keeping the first 50.
            return (riferimento.Length > 50 ? riferimento.ToString(0, 50) : riferimento.ToString());
        }
    }
}
