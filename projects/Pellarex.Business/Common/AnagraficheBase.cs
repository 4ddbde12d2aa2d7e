/*
 * Defines serializable entity classes for three kinds of registry records: leads, cash-receipt
 * customers and suppliers. Each DataMember property is paired with a Column attribute that names
 * its database column, and that name often differs from the property name. AnagraficaLeads also
 * builds a multi-line display text: GetDecodificaCompleta puts RagioneSociale in front of the
 * output of GetDecodifica. GetDecodifica returns nothing until IsValid, which the constructor sets
 * to false, has been set to true. AnagraficaCorrispettivi and AnagraficaFornitore extend their
 * base classes mainly by fixing which operative type they report.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

// ReSharper disable InconsistentNaming
namespace Pellarex.Common
{
    /// <summary>
    /// Lead record, marked for EDICachable with the card item name "AnagraficaLeads" and exposed
    /// through the IAnagrafica contract.
    /// </summary>
    [DataContract(Namespace = "http://www.entity-vendor.example/entity")]
    [EDICachable(CardItemNames = new[] { "AnagraficaLeads" })]
    public class AnagraficaLeads : EntityDataInfoBase, IAnagrafica
    {
        public AnagraficaLeads()
        {
            // A new lead starts out invalid, so GetDecodifica returns an empty string until
            // IsValid is set to true.
            IsValid = false;
        }
        #region Property

        // Always reports Lead, whatever the Cliente, Fornitore or Leads flag values loaded from
        // the row are.
        public TipoAnagrafica TipoAnagrafica
        {
            get { return TipoAnagrafica.Lead; }
        }
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica { get; set; }

        // The property name comes from the code and the column name from the attribute: Divisa is
        // read from CodDivisa, and likewise Nazione from CodNazione and Lingua from CodLingua.
        [DataMember]
        [Column(Name = "CodDivisa")]
        public string Divisa { get; set; }

        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale { get; set; }
        [DataMember]
        [Column(Name = "RagioneSociale2")]
        public string RagioneSociale2 { get; set; }

        [DataMember]
        [Column(Name = "CodNazione")]
        public string Nazione { get; set; }

        [DataMember]
        [Column(Name = "Telefono")]
        public string Telefono { get; set; }

        [DataMember]
        [Column(Name = "Telefono2")]
        public string Telefono2 { get; set; }

        [DataMember]
        [Column(Name = "Portatile")]
        public string Portatile { get; set; }

        [DataMember]
        [Column(Name = "Fax")]
        public string Fax { get; set; }

        [DataMember]
        [Column(Name = "E_mail")]
        public string E_mail { get; set; }

        [DataMember]
        [Column(Name = "Internet")]
        public string Internet { get; set; }

        [DataMember]
        [Column(Name = "CodLingua")]
        public string Lingua { get; set; }

        // These role flags are stored as short values, not bool, and nothing in this class reads
        // them.
        [DataMember]
        [Column(Name = "Cliente")]
        public short Cliente { get; set; }

        [DataMember]
        [Column(Name = "Fornitore")]
        public short Fornitore { get; set; }
        [DataMember]
        [Column(Name = "Agente")]
        public short Agente { get; set; }

        [DataMember]
        [Column(Name = "Leads")]
        public short Leads { get; set; }
        [DataMember]
        [Column(Name = "Vettore")]
        public short Vettore { get; set; }

        [DataMember]
        [Column(Name = "CassaCorrispettivi")]
        public short CassaCorrispettivi { get; set; }

        [DataMember]
        [Column(Name = "Localita")]
        public string Localita { get; set; }
        [DataMember]
        [Column(Name = "Cap")]
        public string Cap { get; set; }

        // IsCliForCEE reads this value.
        [DataMember]
        [Column(Name = "TipoNazione")]
        public TipoNazione TipoNazione { get; set; }

        [DataMember]
        [Column(Name = "PartitaIva")]
        public string PartitaIva { get; set; }

        [DataMember]
        [Column(Name = "CodiceFiscale")]
        public string CodiceFiscale { get; set; }

        [DataMember]
        [Column(Name = "Citta")]
        public string Citta { get; set; }

        [DataMember]
        [Column(Name = "Indirizzo")]
        public string Indirizzo { get; set; }

        [DataMember]
        [Column(Name = "Provincia")]
        public string Provincia { get; set; }

        // Maps to the lead-specific category column CodCatLeads.
        [DataMember]
        [Column(Name = "CodCatLeads")]
        public string Categoria { get; set; }
        [DataMember]
        [Column(Name = "CodContropartita")]
        public string Contropartita { get; set; }

        [DataMember]
        [Column(Name = "CodPagamento")]
        public string CondizionePagamento { get; set; }

        [DataMember]
        [Column(Name = "ContattoInterno")]
        public string ContattoInterno { get; set; }
        [DataMember]
        [Column(Name = "RifInterno")]
        public string RiferimentoInterno { get; set; }

        [DataMember]
        [Column(Name = "DataContatto")]
        public DateTime DataContatto { get; set; }

        [DataMember]
        [Column(Name = "IdAgente")]
        public int IdAgente { get; set; }

        [DataMember]
        [Column(Name = "IdAgente2")]
        public int IdAgente2 { get; set; }
        [DataMember]
        [Column(Name = "CodArea")]
        public string Area { get; set; }

        [DataMember]
        [Column(Name = "DataRichiamo")]
        public DateTime DataRichiamo { get; set; }

        [DataMember]
        [Column(Name = "InvioMail")]
        public bool InvioMail { get; set; }
        // AliquotaIva holds the default VAT code from CodIvaDefault, not a rate.
        [DataMember]
        [Column(Name = "CodIvaDefault")]
        public string AliquotaIva { get; set; }
        [DataMember]
        [Column(Name = "Note")]
        public string Note { get; set; }
        [DataMember]
        [Column(Name = "DataDiNascita")]
        public DateTime DataNascita { get; set; }
        [DataMember]
        [Column(Name = "CodRegione")]
        public string Regione { get; set; }

        [DataMember]
        [Column(Name = "PersonaFisica")]
        public bool PersonaFisica { get; set; }

        [DataMember]
        [Column(Name = "ConsumatoreFinale")]
        public bool ConsumatoreFinale { get; set; }

        [DataMember]
        [Column(Name = "AddebitaSpeseTrasporto")]
        public AddebitaSpeseTrasporto AddebitaSpeseTrasporto { get; set; }
        [DataMember]
        [Column(Name = "UsaScaglioniCostoTrasporto")]
        public UsaScaglioniCostoTrasporto UsaScaglioniCostoTrasporto { get; set; }

        // True only for TipoNazione.Cee. Every other value gives false.
        public bool IsCliForCEE
        {
            get
            {
                return TipoNazione == TipoNazione.Cee;
            }
        }

        #endregion
        // Starts with RagioneSociale and a newline when it is not blank, then appends
        // GetDecodifica. For example, RagioneSociale "Rossi Srl" with IsValid false gives "Rossi
        // Srl\n", because the rest contributes an empty string.
        protected virtual string GetDecodificaCompleta()
        {
            var result = new System.Text.StringBuilder("");
            string @string = RagioneSociale;
            if (!string.IsNullOrWhiteSpace(@string))
            {
                result.Append(@string);
                result.Append("\n");
            }
            result.Append(GetDecodifica());
            return result.ToString();

        }

        protected virtual string GetDecodifica()
        {
            // An invalid record contributes no detail lines at all, not even the id.
            if (!IsValid)
            {
                return string.Empty;
            }

            var result = new System.Text.StringBuilder("");
            // Each optional part is read into a local once and skipped when it is null, empty or
            // whitespace.
            string ragioneSociale2 = RagioneSociale2;
            if (!string.IsNullOrWhiteSpace(ragioneSociale2))
            {
                result.Append(ragioneSociale2);
                result.Append("\n");
            }
            string partitaIva = PartitaIva;
            string codiceFiscale = CodiceFiscale;
            // The VAT number wins over the tax code. The tax code is printed only when PartitaIva
            // is blank, and when both are blank no tax identifier appears.
            if (!string.IsNullOrWhiteSpace(partitaIva))
            {
                // The label text comes from TextItem built with a key and -1. The raw value
                // follows after one space, and one more space separates it from the code label.
                result.Append(new TextItem("PI", -1).Text);
                result.Append(" ");
                result.Append(partitaIva);
                result.Append(" ");
            }
            else if (!string.IsNullOrWhiteSpace(codiceFiscale))
            {
                result.Append(new TextItem("CF", -1).Text);
                result.Append(" ");
                result.Append(codiceFiscale);
                result.Append(" ");
            }
            // The "Cod " key already ends with a space, so IdAnagrafica is appended with no extra
            // separator. A newline then closes the identification line, so an id of 0 still
            // prints.
            result.Append(new TextItem("Cod ", -1).Text);
            result.Append(IdAnagrafica.ToString());
            result.Append("\n");
            string indirizzo = Indirizzo;
            string cap = Cap;
            string citta = Citta;
            string provincia = Provincia;
            if (!string.IsNullOrWhiteSpace(indirizzo))
            {

                // Cuts the address to its first 20 characters, so a 25-character street keeps only
                // characters 0 to 19. A shorter address is kept whole.
                if (indirizzo.Length > 20)
                {
                    result.Append(indirizzo.Substring(0, 20));
                }
                else
                {
                    result.Append(indirizzo);
                }

                result.Append(" ");
            }
            // Postal code and province are never truncated.
            if (!string.IsNullOrWhiteSpace(cap))
            {
                result.Append(cap);
                result.Append(" ");
            }
            if (!string.IsNullOrWhiteSpace(citta))
            {

                // City is cut to 15 characters in the same way as the address.
                if (citta.Length > 15)
                {
                    result.Append(citta.Substring(0, 15));
                }
                else
                {
                    result.Append(citta);
                }

                result.Append(" ");
            }
            if (!string.IsNullOrWhiteSpace(provincia))
            {
                result.Append(provincia);
                result.Append(" ");
            }
            // Each present address part is followed by one space, so the text ends with a trailing
            // space when any part exists. For an invalid record the second line can be empty.
            return result.ToString();

        }
    }

    /// <summary>
    /// Cash-receipt customer: inherits everything from AnagraficaCliente and changes only the
    /// operative type it reports.
    /// </summary>
    [DataContract(Namespace = "http://www.entity-vendor.example/entity")]
    public class AnagraficaCorrispettivi : AnagraficaCliente
    {
        public AnagraficaCorrispettivi()
        {
        }

        public override TipoAnagraficaOperativa TipoAnagraficaOperativa
        {
            get
            {
                // Always CassaCorrispettivi. The namespace-qualified enum is the one the override
                // returns.
                return Pellarex.Enum.TipoAnagraficaOperativa.CassaCorrispettivi;
            }
        }
    }

    /// <summary>
    /// Supplier record, marked for EDICachable under the card item name "PianoDeiConti" rather than
    /// its own type name.
    /// </summary>
    [DataContract(Namespace = "http://www.entity-vendor.example/entity")]
    [EDICachable(CardItemNames = new[] { "PianoDeiConti" })]
    public class AnagraficaFornitore : AnagraficaOperativa
    {
        public AnagraficaFornitore()
        {
        }

        public override TipoAnagraficaOperativa TipoAnagraficaOperativa
        {
            get
            {
                // Always Fornitore for this class.
                return TipoAnagraficaOperativa.Fornitore;
            }
        }

        // Not an override. Like AnagraficaLeads, it returns a fixed value, here Fornitore.
        public TipoAnagrafica TipoAnagrafica
        {
            get
            {
                return TipoAnagrafica.Fornitore;
            }
        }
        // TipoAnagrafica is always Fornitore here, so the first test always passes and the result
        // equals PercipienteSoggettoaRitenuta. The Percipiente column flag does not affect it.
        public bool IsPercipiente
        {
            get { return ((TipoAnagrafica == TipoAnagrafica.Fornitore) && PercipienteSoggettoaRitenuta); }
        }

        #region Property

        // All supplier properties have protected setters, so only this class and its subclasses
        // can assign them directly.
        [DataMember]
        [Column(Name = "LuogoNascita")]
        public string LuogoDiNascita { get; protected set; }

        [DataMember]
        [Column(Name = "ProvNascita")]
        public string ProvinciaDiNascita { get; protected set; }

        [DataMember]
        [Column(Name = "Sesso")]
        public string Sesso { get; protected set; }

        // Overrides the base Categoria and reads it from the supplier-specific column
        // CodCatFornitore.
        [DataMember]
        [Column(Name = "CodCatFornitore")]
        public override string Categoria { get; protected set; }

        // The Prc columns hold the withholding-tax subject flags and brackets (INPS, INAIL). Only
        // PercipienteSoggettoaRitenuta feeds IsPercipiente.
        [DataMember]
        [Column(Name = "PrcSoggRitenuta")]
        public bool PercipienteSoggettoaRitenuta { get; protected set; }

        [DataMember]
        [Column(Name = "PrcSoggInps")]
        public bool PercipienteSoggettoaInps { get; protected set; }

        [DataMember]
        [Column(Name = "PrcCausale")]
        public string PercipienteCausale { get; protected set; }

        [DataMember]
        [Column(Name = "PrcScaglioneInps")]
        public string PercipienteScaglioneInps { get; protected set; }

        [DataMember]
        [Column(Name = "PrcSoggInail")]
        public bool PercipienteSoggettoaInail { get; protected set; }

        [DataMember]
        [Column(Name = "PrcScaglioneInail")]
        public string PercipienteScaglioneInail { get; protected set; }

        [DataMember]
        [Column(Name = "Percipiente")]
        public bool Percipiente { get; protected set; }
        [DataMember]
        [Column(Name = "Terzista")]
        public bool Terzista { get; protected set; }

        // DepositoTerzista and DepositoAzienda hold deposit codes from CodDepTerzista and
        // CodDepAzienda, not ids.
        [DataMember]
        [Column(Name = "CodDepTerzista")]
        public string DepositoTerzista { get; protected set; }

        [DataMember]
        [Column(Name = "CodDepAzienda")]
        public string DepositoAzienda { get; protected set; }

        // Reads column ControvaloreIntra, which is stored as a string currency code.
        [DataMember]
        [Column(Name = "ControvaloreIntra")]
        public string DivisaControvaloreIntra { get; protected set; }

        [DataMember]
        [Column(Name = "Installatore")]
        public bool Installatore { get; protected set; }

        // Address ids in this class are short, while the subcontractor id below is int.
        [DataMember]
        [Column(Name = "IdIndirizzoCaricoPF")]
        public short IdIndirizzoCaricoPF { get; protected set; }

        [DataMember]
        [Column(Name = "IdTerzistaCaricoPF")]
        public int IdTerzistaCaricoPF { get; protected set; }

        // Reads column IdIndirizzoTerzistaCaricoPF under a longer property name.
        [DataMember]
        [Column(Name = "IdIndirizzoTerzistaCaricoPF")]
        public short IndirizzoTerzistaCaricoProdottoFinito { get; protected set; }

        [DataMember]
        [Column(Name = "ReverseCharge")]
        public bool ReverseCharge { get; protected set; }

        [DataMember]
        [Column(Name = "GeneraAutofattura")]
        public bool GeneraAutofattura { get; protected set; }

        [DataMember]
        [Column(Name = "NoSoggettoSplitPayment")]
        public bool NoSoggettoSplitPayment { get; protected set; }

        [DataMember]
        [Column(Name = "CodTipologiaReddituale")]
        public string CodTipologiaReddituale { get; protected set; }

        [DataMember]
        [Column(Name = "CodClasseQualificazione")]
        public string CodClasseQualificazione { get; protected set; }

        [DataMember]
        [Column(Name = "CodISO")]
        public string CodISO { get; protected set; }

        // Two separate signer codes, read from the SignBook1 and SignBook2 columns.
        [DataMember]
        [Column(Name = "CodFirmatarioSignBook1")]
        public string CodFirmatarioSignBook1 { get; protected set; }

        [DataMember]
        [Column(Name = "CodFirmatarioSignBook2")]
        public string CodFirmatarioSignBook2 { get; protected set; }
        #endregion
    }
   

}
