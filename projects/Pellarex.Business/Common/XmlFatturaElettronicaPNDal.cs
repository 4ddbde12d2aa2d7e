/*
 * Parses an electronic invoice XML string once and maps it onto XmlFatturazioneElettronica
 * objects. Read and ReadAnagrafica first decide through IsSemplificata whether the simplified
 * layout applies, based on TipoDocumento, and store the answer in mSemplificata. They then pull
 * either the header, line, payment and VAT rows or the CedentePrestatore registry data. Every
 * value goes through GetSubElement, which reads a path relative to an element and converts it,
 * giving the type's default when the path is absent. ReadNomeAllegato reads only attachment data
 * and does not use the layout flag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    public class XmlFatturaElettronicaPNDal
    {
        /// <summary>
        /// Parsed once in the constructor and shared read-only by every reader method; lookups use
        /// descendant XPath (//), so elements are found at any depth.
        /// </summary>
        private XDocument mXDocument;
        /// <summary>
        /// Written by Read and ReadAnagrafica before mapping; GetRigheIva reads this field instead
        /// of taking a parameter, so it is false until one of those calls runs.
        /// </summary>
        private bool mSemplificata;

        /// <summary>
        /// XDocument.Parse throws on malformed XML, so a bad string fails here rather than in Read.
        /// </summary>
        public XmlFatturaElettronicaPNDal(string xmlContent)
        {
            mXDocument = XDocument.Parse(xmlContent);
        }

        /// <summary>
        /// Pagamento
        /// </summary>
        private List<XmlFatturazioneElettronicaRigaPagamento> GetRighePagamento()
        {
            // One row per DettaglioPagamento under any parent, all flattened into a single list;
            // absent dates come back as DateTime.MinValue and absent amounts or day counts as 0.
            var lRighePagamento = new List<XmlFatturazioneElettronicaRigaPagamento>();
            foreach (var xelement in mXDocument.XPathSelectElements("//DettaglioPagamento"))
            {
                lRighePagamento.Add(new XmlFatturazioneElettronicaRigaPagamento
                {
                    ModalitaPagamento = this.GetSubElement<string>(xelement, "ModalitaPagamento"),
                    DataScadenzaPagamento = this.GetSubElement<DateTime>(xelement, "DataScadenzaPagamento"),
                    DataRiferimento = this.GetSubElement<DateTime>(xelement, "DataRiferimentoTerminiPagamento"),
                    ImportoPagamento = this.GetSubElement<decimal>(xelement, "ImportoPagamento"),
                    GiorniTerminiPagamento = this.GetSubElement<int>(xelement, "GiorniTerminiPagamento")
                });
            }

            return lRighePagamento;
        }
        
        /// <summary>
        /// Dettaglio righe
        /// </summary>
        private List<XmlFatturazioneElettronicaRiga> GetRigheContropartita(bool semplificata)
        {
            var lRigheContropartita = new List<XmlFatturazioneElettronicaRiga>();
            // The full layout reads each DettaglioLinee with NumeroLinea, the article code under
            // CodiceArticolo/CodiceValore and PrezzoTotale as amount. The simplified layout reads
            // DatiBeniServizi, taking Importo as amount and rate and tax from under DatiIVA, and
            // does not set NumeroLinea, Articolo or TipoCessionePrestazione.
            if (!semplificata)
            {
                var tag = mXDocument.XPathSelectElements("//DettaglioLinee");
                foreach (var xelement in tag)
                {
                    lRigheContropartita.Add(new XmlFatturazioneElettronicaRiga
                    {
                        NumeroLinea = this.GetSubElement<int>(xelement, "NumeroLinea"),
                        Articolo = this.GetSubElement<string>(xelement, "CodiceArticolo/CodiceValore"),
                        Descrizione = this.GetSubElement<string>(xelement, "Descrizione"),
                        ImportoRiga = this.GetSubElement<decimal>(xelement, "PrezzoTotale"),
                        TipoCessionePrestazione = this.GetSubElement<string>(xelement, "TipoCessionePrestazione"),
                        AliquotaIva = this.GetSubElement<decimal>(xelement, "AliquotaIVA"),
                        Natura = this.GetSubElement<string>(xelement, "Natura"),
                    });
                }
            }
            else
            {
                var tag = mXDocument.XPathSelectElements("//DatiBeniServizi");
                foreach (var xelement in tag)
                {
                    lRigheContropartita.Add(new XmlFatturazioneElettronicaRiga
                    {
                        Descrizione = this.GetSubElement<string>(xelement, "Descrizione"),
                        ImportoRiga = this.GetSubElement<decimal>(xelement, "Importo"),
                        Imposta = this.GetSubElement<decimal>(xelement, "DatiIVA/Imposta"),
                        AliquotaIva = this.GetSubElement<decimal>(xelement, "DatiIVA/Aliquota"),
                        Natura = this.GetSubElement<string>(xelement, "Natura"),
                    });
                }
            }

            return lRigheContropartita;
        }

        private List<XmlFatturazioneElettronicaRigaIva> GetRigheIva()
        {
            var lRigheIva = new List<XmlFatturazioneElettronicaRigaIva>();

  
            // Full layout: one VAT row per DatiRiepilogo, copied field by field.
            if (!mSemplificata)
            {
                //dettaglio
                var xelements = mXDocument.XPathSelectElements("//DatiRiepilogo");
                foreach (var xelement in xelements)
                {
                    lRigheIva.Add(new XmlFatturazioneElettronicaRigaIva
                    {
                        Imposta = this.GetSubElement<decimal>(xelement, "Imposta"),
                        PercIva = this.GetSubElement<decimal>(xelement, "AliquotaIVA"),
                        Natura = this.GetSubElement<string>(xelement, "Natura"),
                        ImponibileImporto = this.GetSubElement<decimal>(xelement, "ImponibileImporto"),
                        EsigibilitaIVA = this.GetSubElement<string>(xelement, "EsigibilitaIVA"),

                    });
                }
            }
            else
            {
                // The simplified layout has no summary block, so VAT rows are derived from the
                // DatiBeniServizi lines, read again here.
                var oRigheBeniServizi = new List<XmlFatturazioneElettronicaRiga>();
                var xelements = mXDocument.XPathSelectElements("//DatiBeniServizi");
                foreach (var xelement in xelements)
                {
                    oRigheBeniServizi.Add(new XmlFatturazioneElettronicaRiga
                    {
                        Descrizione = this.GetSubElement<string>(xelement, "Descrizione"),
                        ImportoRiga = this.GetSubElement<decimal>(xelement, "Importo"),
                        AliquotaIva = this.GetSubElement<decimal>(xelement, "DatiIVA/Aliquota"),
                        Natura = this.GetSubElement<string>(xelement, "Natura"),
                        Imposta = this.GetSubElement<decimal>(xelement, "DatiIVA/Imposta"),
                    });
                }

                // Grouping happens only if no line has a zero rate together with a null Natura; a
                // single such line leaves the returned list empty.
                if (oRigheBeniServizi.Where(a => a.AliquotaIva == 0 && a.Natura == null).Count() == 0)
                {
                    foreach (var lGroup in oRigheBeniServizi.GroupBy(a =>new Tuple<decimal,string>( a.AliquotaIva,a.Natura)).
                        Select(b => new XmlFatturazioneElettronicaRiga
                        {
                            AliquotaIva = b.First().AliquotaIva,
                            ImportoRiga = b.Sum((a) => a.ImportoRiga),
                            Natura = b.First().Natura
                        })
                        .ToList())
                    {
                        lRigheIva.Add(new XmlFatturazioneElettronicaRigaIva
                        {
                            PercIva = lGroup.AliquotaIva,
                            Natura = lGroup.Natura,
                            TotaleIvato = lGroup.ImportoRiga
                        });
                    }
                }
            }

            return lRigheIva;
        }

        /// <summary>
        /// Eseguie il cast e return del valore se valido
        /// </summary>
        private T GetSubElement<T>(XElement e, string name)
        {
            // name is a relative path that may have several steps, such as DatiIVA/Imposta;
            // XPathSelectElement returns only the first match, so later repeated children are
            // ignored.
            var output = e.XPathSelectElement("./" + name);
            if (output != null)
            {
                // Dispatches on the lower-cased CLR type name, so only decimal, DateTime and int
                // get a conversion; any other T, including nullable types whose Name is
                // Nullable`1, goes to the default branch, which casts the raw string.
                switch (typeof(T).Name.ToLower())
                {
                    case "decimal":
                        // Invariant culture makes the dot the decimal separator, so 1234.50 parses
                        // as 1234.50 whatever the machine locale.
                        return (T)Convert.ChangeType(output.Value, typeof(T), CultureInfo.InvariantCulture);

                    case "datetime":
                        // Only the first ten characters after trimming are parsed as yyyy-MM-dd,
                        // so any time or zone suffix is dropped.
                        return (T)Convert.ChangeType(DateTime.ParseExact(output.Value.Trim().Substring(0, 10), "yyyy-MM-dd", CultureInfo.InvariantCulture), typeof(T));
                    case "int32":
                        // Convert.ToInt32 on a string uses the current culture, unlike the decimal
                        // branch.
                        return (T)(object)Convert.ToInt32(output.Value);

                    default:
                        return (T)(object)output.Value;
                }
            }
            // An absent path yields default(T): null for strings, 0 for numbers and
            // DateTime.MinValue for dates; optional blocks such as ScontoMaggiorazione or
            // DatiRitenuta rely on this.
            return default(T);
        }

        public XmlFatturazioneElettronica Read()
        {
            // Must run before the initializer below, because GetRigheIva reads mSemplificata
            // rather than receiving it.
            this.mSemplificata = this.IsSemplificata();

            // Header fields come from the first DatiGeneraliDocumento; without one, Read returns
            // null.
            var document = mXDocument.XPathSelectElement("//DatiGeneraliDocumento");
            try
            {
                if (document != null)
                {
                    // Absent optional header fields map to null or 0, except
                    // TipoCassaPrevidenziale, which becomes an empty string, and
                    // CassaSoggettaRitenuta, which is true only when Ritenuta is exactly SI; the
                    // three row lists are built here, each with its own descendant search.
                    var doc = new XmlFatturazioneElettronica
                    {
                        NumeroDocumento = this.GetSubElement<string>(document, "Numero"),
                        DataDocumento = this.GetSubElement<DateTime>(document, "Data"),
                        Divisa = this.GetSubElement<string>(document, "Divisa"),
                        ImportoTotaleDocumento = this.GetSubElement<decimal>(document, "ImportoTotaleDocumento"),
                        TipoDocumento = this.GetSubElement<string>(document, "TipoDocumento"),
                        TipoScontoMaggiorazione = this.GetSubElement<string>(document, "ScontoMaggiorazione/Tipo"),
                        PercScontoMaggiorazione = this.GetSubElement<decimal>(document, "ScontoMaggiorazione/Percentuale"),
                        TotScontoMaggiorazione = this.GetSubElement<decimal>(document, "ScontoMaggiorazione/Importo"),
                        TipoRitenuta = this.GetSubElement<string>(document, "DatiRitenuta/TipoRitenuta"),
                        ImportoRitenuta = this.GetSubElement<decimal>(document, "DatiRitenuta/ImportoRitenuta"),
                        AliquotaRitenuta = this.GetSubElement<decimal>(document, "DatiRitenuta/AliquotaRitenuta"),
                        TipoCassaPrevidenziale = this.GetSubElement<string>(document, "DatiCassaPrevidenziale/TipoCassa") != null ?
                                                this.GetSubElement<string>(document, "DatiCassaPrevidenziale/TipoCassa") : "",
                        AliquotaCassaAlbo = this.GetSubElement<decimal>(document, "DatiCassaPrevidenziale/AlCassa"),
                        ImportoContributoCassaAlbo = this.GetSubElement<decimal>(document, "DatiCassaPrevidenziale/ImportoContributoCassa"),
                        AliquotaIVACassaAlbo = this.GetSubElement<decimal>(document, "DatiCassaPrevidenziale/AliquotaIVA"),
                        CassaSoggettaRitenuta = this.GetSubElement<string>(document, "DatiCassaPrevidenziale/Ritenuta") == "SI" ? true : false,

                        RigheContropartita = this.GetRigheContropartita(this.mSemplificata),
                        RighePagamento = this.GetRighePagamento(),
                        RigheIva = this.GetRigheIva(),
                    };

                    // The next three blocks are optional and only their first occurrence is read;
                    // the document variable is reused, so it always holds the most recently
                    // selected element.
                    document = mXDocument.XPathSelectElement("//DatiOrdineAcquisto");
                    if (document != null)
                    {
                        doc.CodiceCUP = this.GetSubElement<string>(document, "CodiceCUP");
                        doc.CodiceCIG = this.GetSubElement<string>(document, "CodiceCIG");

                    }

                    document = mXDocument.XPathSelectElement("//DatiPagamento");
                    if (document != null)
                    {
                        doc.TipoPagamento = this.GetSubElement<string>(document, "CondizioniPagamento");
                    }


                    document = mXDocument.XPathSelectElement("//Allegati");
                    if (document != null)
                    {
                        // The same attachment fields ReadNomeAllegato returns, taken from the
                        // first Allegati element only.
                        doc.NomeFileAllegato = this.GetSubElement<string>(document, "NomeAttachment");
                        doc.AlgoritmoCompressione = this.GetSubElement<string>(document, "AlgoritmoCompressione");
                        doc.Formato = this.GetSubElement<string>(document, "FormatoAttachment");
                        
                    }
                    return doc;

                }
            }
            catch (Exception ex)
            {
                // Any exception while mapping is caught, AddDebugData attaches the current
                // element's text and the method falls through to return null, so a mapping failure
                // and a missing header both yield null.
                ex.AddDebugData("Element: " + document.Value);
            }
            return null;
        }

        public XmlFatturazioneElettronicaAnagrafica ReadAnagrafica()
        {

            // Refreshes mSemplificata, so ReadAnagrafica works without Read being called first.
            this.mSemplificata = this.IsSemplificata();

            // Only the first CedentePrestatore element is mapped; without one the method returns
            // null.
            var document = mXDocument.XPathSelectElement("//CedentePrestatore");

            if (document != null)
            {
                // Name and tax identifiers sit directly under CedentePrestatore in the simplified
                // layout and under DatiAnagrafici otherwise (names further under Anagrafica); Sede
                // and Contatti paths are the same in both.
                var anagr = new XmlFatturazioneElettronicaAnagrafica
                {
                    RagioneSociale = this.mSemplificata? this.GetSubElement<string>(document, "Denominazione") : this.GetSubElement<string>(document, "DatiAnagrafici/Anagrafica/Denominazione"),
                    PartitaIva = this.mSemplificata ? this.GetSubElement<string>(document, "IdFiscaleIVA/IdCodice") : this.GetSubElement<string>(document, "DatiAnagrafici/IdFiscaleIVA/IdCodice"),
                    CodiceFiscale = this.mSemplificata ? this.GetSubElement<string>(document, "CodiceFiscale") : this.GetSubElement<string>(document, "DatiAnagrafici/CodiceFiscale"),
                    Indirizzo = this.GetSubElement<string>(document, "Sede/Indirizzo"),
                    NumeroCivico = this.GetSubElement<string>(document, "Sede/NumeroCivico"),
                    Cap = this.GetSubElement<string>(document, "Sede/CAP"),
                    Comune = this.GetSubElement<string>(document, "Sede/Comune"),
                    Provincia = this.GetSubElement<string>(document, "Sede/Provincia"),
                    Nazione = this.GetSubElement<string>(document, "Sede/Nazione"),
                    Telefono = this.GetSubElement<string>(document, "Contatti/Telefono"),
                    Fax = this.GetSubElement<string>(document, "Contatti/Fax"),
                    Email = this.GetSubElement<string>(document, "Contatti/Email"),
                    Nome = this.mSemplificata ? this.GetSubElement<string>(document, "Nome") : this.GetSubElement<string>(document, "DatiAnagrafici/Anagrafica/Nome"),
                    Cognome = this.mSemplificata ? this.GetSubElement<string>(document, "Cognome") : this.GetSubElement<string>(document, "DatiAnagrafici/Anagrafica/Cognome"),

                };

                return anagr;
            }

            return null;
        }
        /// <summary>
        /// Reads TipoDocumento from the first DatiGeneraliDocumento and lets
        /// UtilityGestionale.IsFatturaElettronicaSemplificata classify it; the layout decision
        /// rests on that value alone.
        /// </summary>
        private bool IsSemplificata()
        {
            var document = mXDocument.XPathSelectElement("//DatiGeneraliDocumento");
            //anagrafica
            var tipoDoc = this.GetSubElement<string>(document, "TipoDocumento");
            return UtilityGestionale.IsFatturaElettronicaSemplificata(tipoDoc);
        }

        /// <summary>
        /// Restituisce solamente il riferimento dell'allegato nel caso non sia presente da GetSubElement
        /// </summary>
        public XmlFatturazioneElettronicaAllegati ReadNomeAllegato()
        {
            // Does not depend on mSemplificata or on Read, so it can be called on its own; it
            // returns null when no Allegati element exists.
            var document = mXDocument.XPathSelectElement("//Allegati");
            if (document != null)
            {
                var doc = new XmlFatturazioneElettronicaAllegati
                {
                    NomeFileAllegato = this.GetSubElement<string>(document, "NomeAttachment"),
                    AlgoritmoCompressione = this.GetSubElement<string>(document, "AlgoritmoCompressione"),
                    Formato = this.GetSubElement<string>(document, "FormatoAttachment"),
                };
                return doc;
            }
            return null;
        }


    }
}
