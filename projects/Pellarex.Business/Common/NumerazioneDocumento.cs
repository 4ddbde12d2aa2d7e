/*
 * Describes one document numbering of the company and uses its prefix, suffix and last number to
 * check, format and take apart document numbers. FormattaNumeroDocumento keeps the leading digits
 * of an input, pads them to seven and wraps them in prefix and suffix. CheckNumeroDocumento
 * verifies that a full number carries that prefix and suffix, and GetUltimoNumero strips them
 * again to recover the integer. GetPartita and GetRiferimento build year-based keys from the same
 * state. CheckNumeroDocumento and GetUltimoNumero read Prefisso.Length and Suffisso.Length, so
 * both are expected to be non-null, possibly empty, before those calls.
 */
namespace Pellarex.Common
{
    using System;
    using System.Runtime.Serialization;
    using System.Text;

    using Pellarex.Enum;
    using Pellarex.EstroAF;
    
    /// <summary>
    /// Numerazione dell'azienda. Contiene i dati delle singole numerazioni (codici).
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class NumerazioneDocumento : EntityDataInfoBase
    {
        /// <summary>
        /// The backing field, not the NumeroCompleto property, carries the DataMember attribute, so
        /// the full number is serialized under the field name mNumeroCompleto.
        /// </summary>
        [DataMember]
        private string mNumeroCompleto;

        /// <summary>
        /// Records in IsValid whether the numbering was found; every other value stays at its
        /// default until assigned.
        /// </summary>
        public NumerazioneDocumento(bool trovato)
        {
            this.IsValid = trovato;
        }

        #region Proprietà

        [DataMember]
        public string CodiceNumerazione { get; set; }

        [DataMember]
        public string Prefisso { get; set; }

        [DataMember]
        public string Suffisso { get; set; }

        /// <summary>
        /// Last number of the sequence: GetPartita appends it unpadded, while GetRiferimento
        /// left-pads it with zeros to seven digits.
        /// </summary>
        [DataMember]
        public int UltimoNumero { get; set; }

        [DataMember]
        public string Partita { get; set; }

        [DataMember]
        public string Riferimento { get; set; }

        /// <summary>
        /// When true, CheckNumeroDocumento accepts any number without looking at prefix or suffix.
        /// </summary>
        [DataMember]
        public bool NumerazioneManuale { get; set; }

        [DataMember]
        public bool UsaSezionaleAutofatturaSpecifico { get; set; }

        [DataMember]
        public string SezionaleAutofattura { get; set; }

        #endregion

        public string NumeroCompleto
        {
            get { return this.mNumeroCompleto; }
            set { this.mNumeroCompleto = value; }
        }

        /// <summary>
        /// Checks the number already stored in NumeroCompleto; errors are only appended to
        /// messageList, nothing is thrown.
        /// </summary>
        public void CheckNumeroDocumento(MessageList messageList)
        {
            this.CheckNumeroDocumento(messageList, this.NumeroCompleto);
        }

        /// <summary>
        /// Appends one error per missing part: with prefix FA and suffix /B, FA12/B passes, 12/B
        /// gets the prefix error and FA12 the suffix error. Blank input and manual numbering skip
        /// every check, and an empty prefix or suffix always matches.
        /// </summary>
        public void CheckNumeroDocumento(MessageList messageList, string numeroDocumentoCompleto)
        {
            if (!this.NumerazioneManuale && !string.IsNullOrWhiteSpace(numeroDocumentoCompleto))
            {
                // Returning here keeps the Substring below from running past the end of a number
                // shorter than the prefix; the suffix is then not checked.
                if (this.Prefisso.Length > numeroDocumentoCompleto.Length)
                {
                    messageList.Add(new MessageItem("Il prefisso {0} è obbligatorio", -1, MessageType.Error, this.Prefisso));
                    return;
                }
                
                if (numeroDocumentoCompleto.Substring(0, this.Prefisso.Length) != this.Prefisso)
                {
                    messageList.Add(new MessageItem("Il prefisso {0} è obbligatorio", -1, MessageType.Error, this.Prefisso));
                }

                // The length test comes first so the short-circuit || never lets Substring receive
                // a negative start index.
                if (this.Suffisso.Length > numeroDocumentoCompleto.Length || numeroDocumentoCompleto.Substring(numeroDocumentoCompleto.Length - this.Suffisso.Length, this.Suffisso.Length) != this.Suffisso)
                {
                    messageList.Add(new MessageItem("Il suffisso {0} è obbligatorio", -1, MessageType.Error, this.Suffisso));
                }
            }
        }

        /// <summary>
        /// Input that does not parse as a long is returned untouched. Otherwise, with prefix FA and
        /// suffix /B, 42 becomes 0000042 and then FA0000042/B; more than seven digits are kept
        /// whole, since PadLeft never shortens.
        /// </summary>
        public string FormattaNumeroDocumento(string numeroDocumento)
        {
            long numero = 0;
            if (!long.TryParse(numeroDocumento, out numero))
            {
                return numeroDocumento;
            }

            var result = this.InserisciZeri(numeroDocumento);

            result = this.Prefisso + result + this.Suffisso;
            // Keeping the first 20 characters drops suffix characters first, then trailing digits.
            if (result.Length > 20)
            {
                // numero documento di 20 caratteri al massimo
                result = result.Substring(0, 20);
            }

            return result;
        }

        /// <summary>
        /// Keeps the characters before the first one that int.TryParse rejects and left-pads them
        /// with zeros to seven characters: 12A gives 0000012, and a value with no leading digit
        /// gives 0000000.
        /// </summary>
        private string InserisciZeri(string numeroDocumento)
        {
            var index = numeroDocumento.Length;
            for (int i = 0; i < numeroDocumento.Length; i++)
            {
                int num;
                if (!int.TryParse(numeroDocumento.Substring(i, 1), out num))
                {
                    index = i;
                    break;
                }
            }

            return numeroDocumento.Substring(0, index).PadLeft(7, '0');
        }

        /// <summary>
        /// Recovers the integer between prefix and suffix: FA0000042/B with prefix FA and suffix /B
        /// yields 42. A blank number, one shorter than prefix plus suffix, or a middle part that is
        /// not a long returns 0; a middle part that fits a long but not an int, such as 3000000000,
        /// makes Convert.ToInt32 throw.
        /// </summary>
        public int GetUltimoNumero()
        {
            if (string.IsNullOrWhiteSpace(this.NumeroCompleto))
            {
                return 0;
            }

            // se nel numero non c'è un numero ritorna 0
            long num = 0;
            // The length test is evaluated first so the Substring length computed after it is
            // never negative.
            if (this.NumeroCompleto.Length < this.Prefisso.Length + this.Suffisso.Length || !long.TryParse(this.NumeroCompleto.Substring(this.Prefisso.Length, this.NumeroCompleto.Length - this.Prefisso.Length - this.Suffisso.Length), out num))
            {
                return 0;
            }

            int result;
            try
            {
                if (string.IsNullOrWhiteSpace(this.Prefisso) & string.IsNullOrWhiteSpace(this.Suffisso))
                {
                    result = Convert.ToInt32(this.NumeroCompleto);
                }
                else
                {
                    var numeroTolto = this.NumeroCompleto;

                    // The prefix is removed by length from the start whenever IndexOf finds it
                    // anywhere in the text; the suffix is likewise removed from the end.
                    if (!string.IsNullOrWhiteSpace(this.Prefisso) && numeroTolto.IndexOf(this.Prefisso) != -1)
                    {
                        numeroTolto = numeroTolto.Substring(this.Prefisso.Length, numeroTolto.Length - this.Prefisso.Length);
                    }

                    if (!string.IsNullOrWhiteSpace(this.Suffisso) && numeroTolto.LastIndexOf(this.Suffisso) != -1)
                    {
                        numeroTolto = numeroTolto.Substring(0, numeroTolto.Length - this.Suffisso.Length);
                    }

                    result = Convert.ToInt32(numeroTolto);
                }
            }
            catch (Exception ex)
            {
                // Records the three values the conversion depended on before rethrowing; throw;
                // keeps the original exception and its stack trace.
                var builder = new StringBuilder();
                builder.AppendLine("NumeroCompleto " + (string.IsNullOrWhiteSpace(this.NumeroCompleto) ? "= null" : this.NumeroCompleto));
                builder.AppendLine("Prefisso " + (string.IsNullOrWhiteSpace(this.Prefisso) ? "= null" : this.Prefisso));
                builder.AppendLine("Suffisso " + (string.IsNullOrWhiteSpace(this.Suffisso) ? "= null" : this.Suffisso));

                ex.AddDebugData(builder.ToString());
                throw;
            }

            return result;
        }

        /// <summary>
        /// Builds the year, a slash, then either the full number, when partitaDaNumeroDocumento is
        /// set and NumeroCompleto is not blank, or prefix, unpadded last number and suffix: prefix
        /// FA, UltimoNumero 42 and suffix /B give the year followed by /FA42/B.
        /// </summary>
        public string GetPartita(DateTime dataRegistrazione, bool partitaDaNumeroDocumento)
        {
            var result = new StringBuilder();
            result.Append(Convert.ToString(dataRegistrazione.Year));
            result.Append(@"/");

            // Serve per le matricole e gli ordini di acquisto, per questi documenti
            // la partita è il numero del documento
            if (partitaDaNumeroDocumento && !string.IsNullOrWhiteSpace(this.NumeroCompleto))
            {
                result.Append(this.NumeroCompleto);
            }
            else
            {
                result.Append(this.Prefisso);
                result.Append(this.UltimoNumero);
                result.Append(this.Suffisso);
            }

            return result.ToString();
        }

        /// <summary>
        /// Builds a key of at most 50 characters: year, slash, a register letter,
        /// codiceNumerazione, slash, then the number. Both Corrispettivi types always take E;
        /// otherwise Acquisti gives P, ElettronicoAcquisti A, ElettronicoVendite C, Vendite V, and
        /// any other register adds no letter. For Acquisti with code FA, empty prefix and suffix
        /// and UltimoNumero 42 the result ends in PFA/0000042.
        /// </summary>
        public string GetRiferimento(DateTime dataRegistrazione, TipologiaDocumento tipoDocumento, TipoRegistro tipoRegistro, string codiceNumerazione)
        {
            var result = new StringBuilder();
            result.Append(Convert.ToString(dataRegistrazione.Year));
            result.Append(@"/");

            if (tipoDocumento == TipologiaDocumento.CorrispettiviDiario || tipoDocumento == TipologiaDocumento.CorrispettiviGiornale)
            {
                result.Append("E");
            }
            else
            {
                switch (tipoRegistro)
                {
                    case TipoRegistro.Acquisti:
                        result.Append("P");
                        break;
                    case TipoRegistro.ElettronicoAcquisti:
                        result.Append("A");
                        break;
                    case TipoRegistro.ElettronicoVendite:
                        result.Append("C");
                        break;
                    case TipoRegistro.Vendite:
                        result.Append("V");
                        break;
                }
            }

            // The parameter is appended here, not the CodiceNumerazione property of this instance.
            result.Append(codiceNumerazione);
            result.Append("/");

            // Corrispettivi documents and both sales registers use NumeroCompleto as stored; every
            // other case rebuilds the number from prefix, seven-digit padded UltimoNumero and
            // suffix.
            if (tipoDocumento != TipologiaDocumento.CorrispettiviDiario
                && tipoDocumento != TipologiaDocumento.CorrispettiviGiornale
                && tipoRegistro != TipoRegistro.Vendite
                && tipoRegistro != TipoRegistro.ElettronicoVendite)
            {
                result.Append(this.Prefisso);
                result.Append(Convert.ToString(this.UltimoNumero).PadLeft(7, '0'));
                result.Append(this.Suffisso);
            }
            else
            {
                result.Append(this.NumeroCompleto);
            }

            if (result.Length > 50)
            {
                return result.ToString(0, 50);
            }

            return result.ToString();
        }
    }
}
