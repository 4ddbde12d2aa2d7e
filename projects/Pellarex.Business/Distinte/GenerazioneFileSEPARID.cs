/*
 * Builds the XML body of a CBI SEPA direct-debit request from mInfoSEPA.Distinte. GeneraXML runs
 * the base generation. SplitDistinte then cuts the rows into runs of consecutive rows that share
 * collection date and sequence type, and each run becomes one PmtInf: a creditor header plus one
 * DrctDbtTxInf per row. The header reads its date and sequence type from mLastDataScadenza and
 * mLastTipoSequenza. The lazy iterator updates these fields as it runs, so each group must be
 * fully built before the next one is requested.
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
    public class GenerazioneFileSEPARID : AbstractGenerazioneFileSEPA
    {
        /// <summary>
        /// Maps the sequence type to the SeqTp text. A value outside the map, such as NonIndicato,
        /// leaves SeqTp empty.
        /// </summary>
        private static readonly Dictionary<TipoSequenzaIncasso, string> mTipoSequenzaDecodificatore = new Dictionary<TipoSequenzaIncasso, string>
        {
            {TipoSequenzaIncasso.FRST, "FRST"},
            {TipoSequenzaIncasso.RCUR, "RCUR"},
            {TipoSequenzaIncasso.FNAL, "FNAL"},
            {TipoSequenzaIncasso.OOFF, "OOFF"}
        };

        private readonly XNamespace mURN = "urn:CBI:xsd:CBISDDReqLogMsg.00.01.00";

        /// <summary>
        /// Date and sequence type of the group being collected, shared by SplitDistinte and
        /// CreatePmtInfParteFissa. The date starts at DBHelper.NullDateValue, so the first row
        /// never closes a group.
        /// </summary>
        private DateTime mLastDataScadenza = DBHelper.NullDateValue;
        private TipoSequenzaIncasso mLastTipoSequenza;

        public GenerazioneFileSEPARID()
        {
            // Replaces the initializer's value, so every element uses the 00.01.01 namespace.
            mURN = "urn:CBI:xsd:CBISDDReqLogMsg.00.01.01";
            mRoot = new XElement(mURN + "CBISDDReqLogMsg",
                CreateXAttribute(XNamespace.Xmlns + "xsi", mXsi));
        }

        protected override XElement CreateXElement(string name, params object[] content)
        {
            return new XElement(mURN + name, content);
        }

        /// <summary>
        /// Crea un singolo nodo 'CdtInf'
        /// </summary>
        private XElement CreatePmtInf(IEnumerable<RigaGenerazioneDistinte> distinte)
        {
            var parteFissa = CreatePmtInfParteFissa();

            AddParteVariabileTo(parteFissa, distinte);

            return parteFissa;
        }

        public override void GeneraXML(GenerazioneFileSEPAInfo infoSEPA, String nomeFile)
        {
            base.GeneraXML(infoSEPA, nomeFile);

            // Groups are consumed one at a time: CreatePmtInf reads the shared fields and the
            // reused list before the iterator resumes. Calling ToList here would make every group
            // the same list holding only the last run, and every header would carry the last row's
            // date and type.
            var gruppiDistinte = SplitDistinte();

            foreach (var gruppo in gruppiDistinte)
            {
                mRoot.Add(CreatePmtInf(gruppo));
            }
        }

        protected override Int32 GetNumeroTransazioni()
        {
            return mInfoSEPA.Distinte.Count;
        }

        protected override Decimal GetTotaleDisposizioni()
        {
            // Sums SaldoVB over every row regardless of grouping. An empty list gives 0.
            return mInfoSEPA.Distinte.Sum(r => r.SaldoVB);
        }

        private XElement CreatePstAdr(string cittaCliente, string paeseCliente, string indirizzoCliente, string indirizzoCliente2)
        {
            // The country and each address line are added only when not blank.
            Func<XElement> instrPrty = () => string.IsNullOrWhiteSpace(paeseCliente) ? null : CreateXElement("Ctry", paeseCliente);
            Func<XElement> ncssryItm = () => string.IsNullOrWhiteSpace(indirizzoCliente) ? null : CreateXElement("AdrLine", indirizzoCliente);
            Func<XElement> rqdFwdCd = () => string.IsNullOrWhiteSpace(indirizzoCliente2) ? null : CreateXElement("AdrLine", indirizzoCliente2);

            var elementi = CreateXElements(
                instrPrty(),
                ncssryItm(),
                rqdFwdCd());

            // When CreateXElements returns nothing, the result is null and the debtor carries no
            // PstlAdr.
            return elementi.Any() ? CreateXElement("PstlAdr", elementi) : null;
        }

        /// <summary>
        /// Crea un singolo nodo 'DirectDebit'
        /// </summary>
        private XElement CreateDrctDbtTxInf(RigaGenerazioneDistinte distinta)
        {
            // InstrId and EndToEndId share one counter value, which then advances by one. The
            // mandate id joins CodiceSIA, TipoClienteDebitore and ClienteDebitore with no
            // separator. A signature date that IsNullDate reports as unset becomes a fixed
            // fallback date. The debtor name is cut to 70 characters and the IBAN loses its
            // spaces. The remittance text is "Doc: " plus the trimmed Causale, e.g. " F123 " gives
            // "Doc: F123".
            return CreateXElement("DrctDbtTxInf",
                CreateXElement("PmtId", CreateXElement("InstrId", mCdtDbtCount), CreateXElement("EndToEndId", mCdtDbtCount++)),
                CreateXElement("InstdAmt", CreateXAttribute("Ccy", "EUR"), Decimal.Round(distinta.SaldoVB, 2)),
                CreateXElement("DrctDbtTx",
                    CreateXElement("MndtRltdInf",
                        CreateXElement("MndtId", string.Format("{0}{1}{2}", mInfoSEPA.BancaDitta.CodiceSIA, distinta.TipoClienteDebitore, distinta.ClienteDebitore)),
                        CreateXElement("DtOfSgntr", (distinta.DataSottoscrizione.IsNullDate() ? new DateTime(2012, 12, 31) : distinta.DataSottoscrizione).ToString("yyyy-MM-dd")))),
                CreateXElement("Dbtr",
                    CreateXElement("Nm", distinta.RagioneSociale.Length > 70 ? distinta.RagioneSociale.Substring(0, 70) : distinta.RagioneSociale),
                    CreatePstAdr(distinta.CittaCliente, distinta.CodiceISO, distinta.IndirizzoCliente, distinta.IndirizzoCliente2),
                    CreateXElement("Id", CreateXElement("PrvtId", CreateXElement("Othr", CreateXElement("Id", distinta.CodFiscOPartIva), CreateXElement("Issr", "ADE"))))),
                CreateXElement("DbtrAcct", CreateXElement("Id", CreateXElement("IBAN", distinta.IBANBancaCliente.Replace(" ", "")))),
                CreateXElement("RmtInf", CreateXElement("Ustrd", String.Format("Doc: {0}", distinta.Causale.Trim())))
                );
        }

        /// <summary>
        /// Crea la parte variabile dei nodi 'DirectDebit'
        /// </summary>
        protected void AddParteVariabileTo(XElement pmtInf, IEnumerable<RigaGenerazioneDistinte> distinte)
        {
            foreach (var distinta in distinte)
                pmtInf.Add(CreateDrctDbtTxInf(distinta));
        }

        private string GetTipoIncassoFromInfoSEPA()
        {
            // Only B2B yields B2B; every other TipoIncasso value is written as CORE, the
            // uppercased Core name.
            if (mInfoSEPA.RigaTemporaneoDistinte.TipoIncasso == TipoIncassoRID.B2B)
                return TipoIncassoRID.B2B.ToString().ToUpper();
            return TipoIncassoRID.Core.ToString().ToUpper();
        }

        /// <summary>
        /// Crea la parte della testata del singolo nodo 'CdtInf'
        /// </summary>
        private XElement CreatePmtInfParteFissa()
        {
            // The creditor address is fixed to IT and always has both AdrLine elements, even when
            // Indirizzo or Indirizzo2 is blank.
            var pstlAdr = CreateXElement("PstlAdr", CreateXElement("Ctry", "IT"), CreateXElement("AdrLine", mInfoSEPA.Indirizzo), CreateXElement("AdrLine", mInfoSEPA.Indirizzo2));
            // PmtInfId comes from mPmtInfCount, which advances once per block. ReqdColltnDt and
            // SeqTp come from mLastDataScadenza and mLastTipoSequenza, which hold the current
            // group's values when SplitDistinte yields. The creditor id is PartitaIVA with an IT
            // prefix, or CodiceFiscale when PartitaIVA is blank.
            return CreateXElement("PmtInf",
                CreateXElement("PmtInfId", mPmtInfCount++),
                CreateXElement("PmtMtd", "DD"),
                CreateXElement("PmtTpInf",
                    CreateXElement("SvcLvl", CreateXElement("Cd", "SEPA")),
                    CreateXElement("LclInstrm", CreateXElement("Cd", GetTipoIncassoFromInfoSEPA())),
                    CreateXElement("SeqTp", mTipoSequenzaDecodificatore.ContainsKey(mLastTipoSequenza) ? mTipoSequenzaDecodificatore[mLastTipoSequenza] : null)),
                CreateXElement("ReqdColltnDt", mLastDataScadenza.ToString("yyyy-MM-dd")),
                CreateXElement("Cdtr",
                    CreateXElement("Nm", mInfoSEPA.RagioneSociale),
                    pstlAdr,
                    CreateXElement("Id", CreateXElement("PrvtId", CreateXElement("Othr", CreateXElement("Id", string.IsNullOrWhiteSpace(mInfoSEPA.PartitaIVA) ? mInfoSEPA.CodiceFiscale : string.Format("IT{0}", mInfoSEPA.PartitaIVA)))))),
                CreateXElement("CdtrAcct", CreateXElement("Id", CreateXElement("IBAN", GetIBANBancaDitta(mInfoSEPA.BancaDitta.CodicePaeseIBAN.ToUpper(), mInfoSEPA.BancaDitta.CheckDigitIBAN, mInfoSEPA.BancaDitta.CodiceCIN, mInfoSEPA.BancaDitta.CodiceABI, mInfoSEPA.BancaDitta.CodiceCAB, mInfoSEPA.BancaDitta.NumeroConto)))),
                CreateXElement("CdtrAgt", CreateXElement("FinInstnId", CreateXElement("ClrSysMmbId", CreateXElement("MmbId", mInfoSEPA.BancaDitta.CodiceABI)))),
                CreateXElement("CdtrSchmeId", CreateXElement("Nm", mInfoSEPA.RagioneSociale), CreateXElement("Id", CreateXElement("PrvtId", CreateXElement("Othr", CreateXElement("Id", mInfoSEPA.BancaDitta.IdentificativoCreditore))))));
        }

        /// <summary>
        /// Grouping looks only at consecutive rows, so input order matters: dates D1, D1, D2, D1
        /// give three groups. The same list object is returned each time and is cleared once the
        /// consumer resumes.
        /// </summary>
        private IEnumerable<IEnumerable<RigaGenerazioneDistinte>> SplitDistinte()
        {
            var res = new List<RigaGenerazioneDistinte>();

            foreach (var distinta in mInfoSEPA.Distinte)
            {
                if (mLastDataScadenza != distinta.DataScadenza)
                {
                    // Closes the group on a date change, except at the first row, when no date is
                    // set yet. The field is updated only after the yield, so the header still sees
                    // the old group's date.
                    if (mLastDataScadenza != DBHelper.NullDateValue)
                    {
                        yield return res;
                        res.Clear();
                    }
                    mLastDataScadenza = distinta.DataScadenza;
                }
                if (mLastTipoSequenza != distinta.TipoSequenza)
                {
                    // A sequence change closes the group only if the previous type is not
                    // NonIndicato and rows are pending. After a date change the list is already
                    // empty, so no empty group is emitted.
                    if (mLastTipoSequenza != TipoSequenzaIncasso.NonIndicato && res.Count > 0)
                    {
                        yield return res;
                        res.Clear();
                    }
                    mLastTipoSequenza = distinta.TipoSequenza;
                }
                res.Add(distinta);
            }

            // Emits the last group. An empty Distinte list still yields one empty group.
            yield return res;
        }
    }
}
