/*
 * Builds the XML body of a CBI SEPA credit-transfer request, either domestic or cross-border, on
 * top of AbstractGenerazioneFileSEPA. The constructor picks the namespace and the root element.
 * GeneraXML runs the base generation, then appends one PmtInf block: a fixed debtor header
 * followed by one CdtTrfTxInf per entry in mInfoSEPA.Bonifici, in list order. All elements built
 * here go through the CreateXElement override, so they share the namespace chosen at construction.
 * The same Bonifici list supplies the transaction count and total, and the shared counter
 * mCdtDbtCount numbers the transactions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Linq.Expressions;

namespace Pellarex.Distinte
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class GenerazioneFileSEPABonifico : AbstractGenerazioneFileSEPA
    {
        /// <summary>
        /// Maps the payment method to its PmtMtd code. A method missing from this map leaves PmtMtd
        /// empty, because XElement ignores the null content.
        /// </summary>
        private static readonly Dictionary<TipoMetodoPagamento, string> mTipoMetodoPagamentoDecodificatore = new Dictionary<TipoMetodoPagamento, string>
        {
            {TipoMetodoPagamento.CHK, "CHK"},
            {TipoMetodoPagamento.Recapito, "TRA"},
            {TipoMetodoPagamento.TRF, "TRF"}
        };

        /// <summary>
        /// Maps the priority to the InstrPrty text. An unmapped value gives the same empty element.
        /// </summary>
        private static readonly Dictionary<TipoIndicazionePriorita, string> mTipoIndicazionePrioritaDecodificatore = new Dictionary<TipoIndicazionePriorita, string>
        {
            {TipoIndicazionePriorita.HIGH, "HIGH"},
            {TipoIndicazionePriorita.NORM, "NORM"}
        };

        /// <summary>
        /// Set once in the constructor. Used for the root, every element built here and the PMRQ
        /// prefix declarations.
        /// </summary>
        private readonly XNamespace mPMRQ;

        /// <summary>
        /// The namespace follows this argument, but the element layout later follows
        /// mInfoSEPA.BonificoEstero. This class does not tie the two together.
        /// </summary>
        public GenerazioneFileSEPABonifico(Boolean bonificoEstero)
        {
            var suffissoNamespace = "";
            if (bonificoEstero)
            {
                mPMRQ = "urn:CBI:xsd:CBICrossBorderPaymentRequestLogMsg.00.01.01";
                suffissoNamespace = "CBICrossBorderPaymentRequestLogMsg";
            }
            else
            {
                mPMRQ = "urn:CBI:xsd:CBIPaymentRequest.00.04.01";
                suffissoNamespace = "CBIPaymentRequest";
            }

            // The root's local name equals the suffix, so a domestic transfer's root is
            // CBIPaymentRequest in the matching urn namespace. The root declares the PMRQ and xsi
            // prefixes.
            mRoot = new XElement(mPMRQ + suffissoNamespace,
                CreateXAttribute(XNamespace.Xmlns + "PMRQ", mPMRQ),
                CreateXAttribute(XNamespace.Xmlns + "xsi", mXsi));
        }

        /// <summary>
        /// Crea un elemento XML con un namespace specifico
        /// </summary>
        protected override XElement CreateXElement(string name, params object[] content)
        {
            return new XElement(mPMRQ + name, content);
        }

        /// <summary>
        /// Crea un elemento facoltativo (ritornervà null se la stringa contenuto è nulla o vuota)
        /// </summary>
        private XElement CreateXElementOptional(string name, string content)
        {
            // Whitespace-only text counts as empty. A null result passed as XElement content is
            // dropped, so the element is left out entirely.
            if (string.IsNullOrWhiteSpace(content))
                return null;
            return CreateXElement(name, new object[] { content });
        }

        /// <summary>
        /// Crea la prima parte del nodo 'PmtInf'
        /// </summary>
        private XElement CreatePmtInf()
        {
            // The fixed header is built first, so the transactions are appended after it as its
            // children.
            var parteFissa = CreatePmtInfParteFissa();

            AddParteVariabileTo(parteFissa);

            return parteFissa;
        }

        public override void GeneraXML(GenerazioneFileSEPAInfo infoSEPA, String nomeFile)
        {
            // Runs the base generation before adding PmtInf. The builders below read mInfoSEPA,
            // not the infoSEPA argument.
            base.GeneraXML(infoSEPA, nomeFile);
            mRoot.Add(CreatePmtInf());
        }

        protected override Int32 GetNumeroTransazioni()
        {
            // One transaction per transfer, matching one CdtTrfTxInf per entry.
            return mInfoSEPA.Bonifici.Count;
        }

        protected override Decimal GetTotaleDisposizioni()
        {
            // Sums ImportoBonifico as stored. An empty list gives 0.
            return mInfoSEPA.Bonifici.Sum(r => r.ImportoBonifico);
        }

        protected override XElement CreateGrpHdr()
        {
            var grpHdr = base.CreateGrpHdr();
            // Extends the base group header with a forwarding agent identified by the company
            // bank's ABI code, then redeclares the PMRQ prefix on the header.
            grpHdr.Add(CreateXElement("FwdgAgt",
                CreateXElement("FinInstnId",
                    CreateXElement("ClrSysMmbId",
                        CreateXElement("MmbId",
                            mInfoSEPA.BancaDitta.CodiceABI)))));
            grpHdr.Add(CreateXAttribute(XNamespace.Xmlns + "PMRQ", mPMRQ));
            return grpHdr;
        }

        /// <summary>
        /// Crea la prima parte fissa  del nodo 'PmtInf'
        /// </summary>
        private XElement CreatePmtInfParteFissa()
        {
            var pmtInfId = CreateXElement("PmtInfId", mInfoSEPA.RigaTemporaneoDistinte.IdDistinta);
            var pmtMtd = CreateXElement("PmtMtd", (mTipoMetodoPagamentoDecodificatore.ContainsKey(mInfoSEPA.RigaTemporaneoDistinte.MetodoPagamento)?mTipoMetodoPagamentoDecodificatore[mInfoSEPA.RigaTemporaneoDistinte.MetodoPagamento]:null));
            var pmtTpInf = CreateXElement("PmtTpInf", CreateXElement("InstrPrty", (mTipoIndicazionePrioritaDecodificatore.ContainsKey(mInfoSEPA.RigaTemporaneoDistinte.IndicazionePriorita) ? mTipoIndicazionePrioritaDecodificatore[mInfoSEPA.RigaTemporaneoDistinte.IndicazionePriorita] : null)),
                CreateXElement("SvcLvl", CreateXElement("Cd", "SEPA")));
            // The execution date is DataValutaAzienda, unless IsNullDate reports it as unset; then
            // DataValutaBeneficiario is used. Either way it is written as yyyy-MM-dd.
            var dataAddebito = (mInfoSEPA.RigaTemporaneoDistinte.DataValutaAzienda.IsNullDate()
                    ? mInfoSEPA.RigaTemporaneoDistinte.DataValutaBeneficiario
                    : mInfoSEPA.RigaTemporaneoDistinte.DataValutaAzienda).ToString("yyyy-MM-dd");
            var reqdExctnDt = CreateXElement("ReqdExctnDt", CreateXElement("Dt", dataAddebito));
            // BICFI is optional: a blank BIC leaves FinInstnId with only the clearing member id.
            var bicfi = CreateXElementOptional("BICFI", mInfoSEPA.BancaDitta.BICBancaDitta);
            // The debtor id is the VAT number with an IT prefix, e.g. PartitaIVA 12345678901 gives
            // IT12345678901.
            var dbtr = CreateXElement("Dbtr",
                CreateXElement("Nm", mInfoSEPA.RagioneSociale),
                CreateXElement("Id", CreateXElement("OrgId", CreateXElement("Othr", CreateXElement("Id", String.Format("IT{0}", mInfoSEPA.PartitaIVA))))));
            var dbtrAcct = CreateXElement("DbtrAcct", CreateXElement("Id", CreateXElement("IBAN", GetIBANBancaDitta(mInfoSEPA.BancaDitta.CodicePaeseIBAN, mInfoSEPA.BancaDitta.CheckDigitIBAN, mInfoSEPA.BancaDitta.CodiceCIN, mInfoSEPA.BancaDitta.CodiceABI, mInfoSEPA.BancaDitta.CodiceCAB, mInfoSEPA.BancaDitta.NumeroConto))));
            var dbtrAgt = CreateXElement("DbtrAgt", CreateXElement("FinInstnId",
                bicfi,
                CreateXElement("ClrSysMmbId",
                    CreateXElement("MmbId", mInfoSEPA.BancaDitta.CodiceABI))));
            // The charge bearer text is the member name of TipologiaCommissioni.
            var chrgBr = CreateXElement("ChrgBr", mInfoSEPA.RigaTemporaneoDistinte.TipologiaCommissioni.ToString());

            XElement result;
            // Cross-border blocks omit PmtTpInf. Otherwise both branches use the same child order.
            if (mInfoSEPA.BonificoEstero)
            {
                result = CreateXElement("PmtInf", CreateXAttribute(XNamespace.Xmlns + "PMRQ", mPMRQ),
                    pmtInfId,
                    pmtMtd,
                    reqdExctnDt,
                    dbtr,
                    dbtrAcct,
                    dbtrAgt,
                    chrgBr);
            }
            else
            {
                result = CreateXElement("PmtInf", CreateXAttribute(XNamespace.Xmlns + "PMRQ", mPMRQ),
                    pmtInfId,
                    pmtMtd,
                    pmtTpInf,
                    reqdExctnDt,
                    dbtr,
                    dbtrAcct,
                    dbtrAgt,
                    chrgBr);
            }

            return result;
        }

        /// <summary>
        /// Crea la prima parte variabile del nodo 'PmtInf'
        /// </summary>
        protected void AddParteVariabileTo(XElement pmtInf)
        {
            foreach (var bonifico in mInfoSEPA.Bonifici)
            {
                pmtInf.Add(CreateCdtTrfTxInf(bonifico));
            }
        }

        /// <summary>
        /// Crea la prima parte variabile del nodo 'PmtInf'
        /// </summary>
        private XElement CreateCdtTrfTxInf(RigaTemporaneoBonifici bonifico)
        {
            // Prefixes CausaleSepaXML to the free text, e.g. "ABC" and "Fattura 12" give
            // "ABC/Fattura 12". The result is stored back in bonifico.Causale, which later feeds
            // RmtInf.
            if (!string.IsNullOrWhiteSpace(bonifico.CausaleSepaXML))
            {
                bonifico.Causale = bonifico.CausaleSepaXML + "/" + bonifico.Causale;
            }

            // Both ids get the same value, because the post-increment applies after the value is
            // read. With mCdtDbtCount at 5, InstrId and EndToEndId are both 5 and the counter
            // moves to 6.
            var pmtId = CreateXElement("PmtId",
               CreateXElement("InstrId", mCdtDbtCount),
               CreateXElement("EndToEndId", mCdtDbtCount++));

            // The category purpose is CausaleBancaria, or SUPP when that is blank.
            var pmtTpInf = CreateXElement("PmtTpInf", CreateXElement("CtgyPurp", CreateXElement("Cd", String.IsNullOrWhiteSpace(mInfoSEPA.RigaTemporaneoDistinte.CausaleBancaria)? "SUPP" : mInfoSEPA.RigaTemporaneoDistinte.CausaleBancaria)));
            // Domestic transfers are always in EUR; cross-border ones use the row's currency.
            var isoCurrency = mInfoSEPA.BonificoEstero ? bonifico.ISODivisa : "EUR";
            var isoCountry = string.Empty;
            
            if (mInfoSEPA.BonificoEstero)
            {
                // Cross-border rows get no default country; the row's code is only uppercased.
                isoCountry = bonifico.CodiceISO.ToUpper();
            }
            else
            {
                // Domestic rows default to IT only when CodiceISO is null or empty.
                // Whitespace-only text is uppercased and kept.
                isoCountry = String.IsNullOrEmpty(bonifico.CodiceISO) ? "IT" : bonifico.CodiceISO.ToUpper();
            }
            
            // Decimal.Round uses banker's rounding by default: 10.125 becomes 10.12 and 10.135
            // becomes 10.14.
            var amt = CreateXElement("Amt", CreateXElement("InstdAmt", CreateXAttribute("Ccy", isoCurrency), Decimal.Round(bonifico.ImportoBonifico, 2)));
            // Only cross-border transactions include this creditor agent BIC; see the branch
            // below.
            var cdtrAgt = CreateXElement("CdtrAgt", CreateXElement("FinInstnId", CreateXElement("BIC", bonifico.CodiceSWIFT)));
            var cdtr = CreateXElement("Cdtr",
                CreateXElement("Nm", bonifico.RagioneSocialeFornitore),
                CreateXElement("PstlAdr",
                    CreateXElement("StrtNm", bonifico.IndirizzoFornitore),
                    CreateXElement("PstCd", bonifico.CapFornitore),
                    CreateXElement("TwnNm", bonifico.CittaFornitore),
                    CreateXElement("Ctry", isoCountry)));
            // Uses Iban with spaces removed when present, e.g. "IT60 X054" becomes "IT60X054".
            // Otherwise the IBAN is assembled from country, check digits, CIN, ABI, CAB and
            // account number.
            var cdtrAcct = CreateXElement("CdtrAcct",
                CreateXElement("Id", CreateXElement("IBAN", (bonifico.Iban != null && bonifico.Iban != "" ? bonifico.Iban.Replace(" ", "") : bonifico.NazioneFornitore + bonifico.CheckDigitIBANFornitore + bonifico.CodiceCINFornitore + bonifico.ABIBancaFornitore + bonifico.CABBancaFornitore + bonifico.NumeroCCBancaFornitore))));
            // Comes from RigaTemporaneoDistinte.Finalita, so every transaction in the file shares
            // it.
            var purp = CreateXElement("Purp", CreateXElement("Cd", mInfoSEPA.RigaTemporaneoDistinte.Finalita));
            // The remittance text is cut to its first 140 characters, e.g. a 150-character Causale
            // keeps characters 0 to 139.
            var rmtInf = CreateXElement("RmtInf", CreateXElement("Ustrd",  bonifico.Causale.Length <= 140 ? bonifico.Causale : bonifico.Causale.Substring(0, 140)));
            
            XElement result;

            // Cross-border transactions add CdtrAgt between Amt and Cdtr; the rest of the order is
            // shared.
            if (mInfoSEPA.BonificoEstero)
            {
                result = CreateXElement("CdtTrfTxInf", CreateXAttribute(XNamespace.Xmlns + "PMRQ", mPMRQ), pmtId, pmtTpInf, amt, cdtrAgt, cdtr, cdtrAcct, purp, rmtInf);
            }
            else
            {
                result = CreateXElement("CdtTrfTxInf", CreateXAttribute(XNamespace.Xmlns + "PMRQ", mPMRQ), pmtId, pmtTpInf, amt, cdtr, cdtrAcct, purp, rmtInf);
            }

            return result;
        }
    }
}
