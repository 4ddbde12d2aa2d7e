/*
 * Builds a received purchase document from an electronic invoice XML stored in
 * TELFattElettronicaPAS. CreateEDI loads the stored row by file id and parses its content.
 * CompilaTestaDocumento then fills the header and calls VerificaCondizionePagamento to pick a
 * payment condition code. All steps read and write the one mEntityInstance field, so the XML must
 * be parsed before the header is filled, and the supplier result must be set before the payment
 * step that falls back on it. Warnings for the user are collected in MessaggiAvviso, while
 * LeggiNomeFile and RimuoveCaratteriNonValidi build an attachment file name from the XML's
 * compression and format fields.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;
using Pellarex.Enum;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
    public class DocumentoFatturazioneElettronicaProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// Shared result object; every step writes into it and CreateEDI returns it.
        /// </summary>
        private DocumentoFatturazioneElettronica mEntityInstance = new DocumentoFatturazioneElettronica();

        /// <summary>
        /// Every EDI name maps to DocumentoFatturazioneElettronica.
        /// </summary>
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(DocumentoFatturazioneElettronica);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // Warnings and the percipient flag are reset first, so each call starts with no
            // messages.
            mEntityInstance.MessaggiAvviso = new MessageList();
            mEntityInstance.Percipiente = false;
            DocumentoFatturazioneElettronicaParamEntity param =
  (DocumentoFatturazioneElettronicaParamEntity)EDIParam;

            DataDB db = DataDBFactory.DBCreate();

            // Loads the stored row for the requested file id; its Contenuto holds the XML text
            // parsed next.
            RigaDocumentiRicevuti riga = db.ExecuteRead<RigaDocumentiRicevuti>("select * from [TELFattElettronicaPAS] where idfile = " + param.IdFile);

            XmlFatturaElettronicaPNDal XmlFatturaElettronicaPNDal = new XmlFatturaElettronicaPNDal(riga.Contenuto);
            mEntityInstance.XmlFatturazioneElettronica = XmlFatturaElettronicaPNDal.Read();

            // Header filling needs the parsed XML, since the payment step reads its payment rows.
            CompilaTestaDocumento(riga, param, db);

            // Only with the parcel module licensed: a pension fund type or a withholding type in
            // the XML marks the document as percipient and adds a warning.
            if(LicenseHelper.IsEnabled(ModuliGestionali.GestioneParcelle))
            {
                if (!String.IsNullOrEmpty(mEntityInstance.XmlFatturazioneElettronica.TipoCassaPrevidenziale) || !String.IsNullOrEmpty(mEntityInstance.XmlFatturazioneElettronica.TipoRitenuta))
                {
                    mEntityInstance.Percipiente = true;
                    mEntityInstance.MessaggiAvviso.Add(new MessageItem("Attenzione! Il file XML contiene dati relativi ad una parcella. Si consiglia di aprire i Dati Parcella per far ricalcolare le informazioni", -1));
                }
            }

            return mEntityInstance;
        }



        private void CompilaTestaDocumento(RigaDocumentiRicevuti riga, DocumentoFatturazioneElettronicaParamEntity param, DataDB db)
        {
            mEntityInstance.TipoDocumento = riga.TipoDocumento;
            mEntityInstance.CodProprieta = param.CodProprieta;
            // The purchase document property supplies the accompanying flag, the first warehouse
            // cause and the VAT sectional; the casts below treat it as a
            // ProprietaDocumentoOperativo.
            mEntityInstance.ProprietaDocumentoEDI = ((EDIAbstractFactoryBase)AlbeTor).GetProprietaDocumentoAcquisto(param.CodProprieta);
            if (mEntityInstance.ProprietaDocumentoEDI != null)
            {
                mEntityInstance.Accompagnatoria = ((ProprietaDocumentoOperativo)mEntityInstance.ProprietaDocumentoEDI).Accompagnatoria;
                if (!string.IsNullOrWhiteSpace(((ProprietaDocumentoOperativo)mEntityInstance.ProprietaDocumentoEDI).CausaleMagazzino1))
                    mEntityInstance.CausaleMagazzinoEDI = ((EDIAbstractFactoryBase)AlbeTor).GetCausaliMagazzino(((ProprietaDocumentoOperativo)mEntityInstance.ProprietaDocumentoEDI).CausaleMagazzino1);
            }

            mEntityInstance.IdAnagrafica = param.IdAnagrafica;
            mEntityInstance.DataRegistrazione = riga.DataRicezione;
            mEntityInstance.DataDocumento = riga.DataDocumento;

            // TD01 and TD06 map to a received invoice and every other type to a received credit
            // note; the same mapping picks the numbering two lines below.
            mEntityInstance.FornitoreResult = ((EDIAbstractFactoryBase)AlbeTor).GetControparteResult(mEntityInstance.IdAnagrafica, mEntityInstance.TipoDocumento == "TD01" || mEntityInstance.TipoDocumento == "TD06" ? TipologiaDocumento.FatturaRicevuta : TipologiaDocumento.NotaDiCreditoRicevuta,"", "", riga.DataRicezione, mEntityInstance.DataDocumento, TipoFamigliaDocumento.CicloPassivo, TipoRegistro.Acquisti, TipoValoreUnitario.Prezzo, CardEntityState.Added);
            // Must follow the supplier lookup, since the payment choice can fall back on the
            // supplier's condition.
            VerificaCondizionePagamento(db);
            // A blank sectional is passed as an empty string.
            mEntityInstance.NumerazioneDocumento = ((EDIAbstractFactoryBase)AlbeTor).GetNumerazioneDocumento(riga.TipoDocumento == "TD01" || riga.TipoDocumento == "TD06" ? TipologiaDocumento.FatturaRicevuta : TipologiaDocumento.NotaDiCreditoRicevuta, mEntityInstance .DataRegistrazione, TipoFamigliaDocumento.CicloPassivo, TipoRegistro.Acquisti, !string.IsNullOrWhiteSpace(((ProprietaDocumentoOperativo)mEntityInstance.ProprietaDocumentoEDI).SezionaleIva) ? ((ProprietaDocumentoOperativo)mEntityInstance.ProprietaDocumentoEDI).SezionaleIva : string.Empty);

            mEntityInstance.AllegatoPresente = riga.AllegatoPresente;
            mEntityInstance.IdFile = riga.IdFile;
            mEntityInstance.NomeFileXml = riga.NomeFile;
            mEntityInstance.NomeFileAllegato = riga.NomeFileAttachment;
        }

        /// <summary>
        /// Chooses CodPagamento from the property's CondizionePagamentoFE setting: the supplier's
        /// condition first when it has one, empty when set not to fill, otherwise a condition
        /// matched against the XML payment rows.
        /// </summary>
        private void VerificaCondizionePagamento(DataDB db)
        {
            CondizionePagamentoFE condizionePagamento = mEntityInstance.ProprietaDocumentoEDI.CondizionePagamentoFE;

            // primaAnagrafica with an empty supplier condition falls through to the XML matching
            // branch.
            if (condizionePagamento == CondizionePagamentoFE.primaAnagrafica && !string.IsNullOrEmpty(mEntityInstance.FornitoreResult.CondizionePagamento))
            {
                mEntityInstance.CodPagamento = mEntityInstance.FornitoreResult.CondizionePagamento;
            }
            else if (condizionePagamento == CondizionePagamentoFE.NonCompilare)
            {
                mEntityInstance.CodPagamento = string.Empty;
            }
            else
            {
                // verifico che ci sia almeno una rata di pagamento nella fattura elettronica
                if (mEntityInstance.XmlFatturazioneElettronica.RighePagamento.Count() == 0)
                {
                    // Without payment rows in the XML, the supplier's condition is used as is,
                    // even when it is empty.
                    mEntityInstance.CodPagamento = mEntityInstance.FornitoreResult.CondizionePagamento;
                }
                else
                {
                    //verifico che ci siano scadenze definite
                    mEntityInstance.NrRate = mEntityInstance.XmlFatturazioneElettronica.RighePagamento.Count;
                    // ScadenzeDefinite ends up holding the result for the last payment row only.
                    // The two text fields are appended to any value already read, e.g. rows of 30
                    // and 60 days with modes X and Y give "30, 60" and "'X', 'Y'".
                    foreach (var riga in mEntityInstance.XmlFatturazioneElettronica.RighePagamento)
                    {
                        mEntityInstance.ScadenzeDefinite = ScadenzePresenti(riga);

                        if (string.IsNullOrWhiteSpace(mEntityInstance.XmlFatturazioneElettronica.GiorniTerminiPagamento))
                        {
                            mEntityInstance.XmlFatturazioneElettronica.GiorniTerminiPagamento = riga.GiorniTerminiPagamento.ToString();
                        }
                        else
                        {
                            mEntityInstance.XmlFatturazioneElettronica.GiorniTerminiPagamento = mEntityInstance.XmlFatturazioneElettronica.GiorniTerminiPagamento + ", " + riga.GiorniTerminiPagamento.ToString();
                        }

                        if (string.IsNullOrWhiteSpace(mEntityInstance.XmlFatturazioneElettronica.ModalitaPagamento))
                        {
                            mEntityInstance.XmlFatturazioneElettronica.ModalitaPagamento = "'" + riga.ModalitaPagamento + "'";
                        }
                        else
                        {
                            mEntityInstance.XmlFatturazioneElettronica.ModalitaPagamento = mEntityInstance.XmlFatturazioneElettronica.ModalitaPagamento + ", '" + riga.ModalitaPagamento + "'";
                        }
                    }

                    // Values go in as parameters: one @ggRataN and one @modalitaN placeholder per
                    // payment row, joined into the IN lists; with two rows the lists are
                    // "@ggRata0, @ggRata1" and "@modalita0, @modalita1".
                    DataParameters parametri = new DataParameters();
                    parametri.Add(new DataParameter("@tipoPagamento", DataType.String, mEntityInstance.XmlFatturazioneElettronica.TipoPagamento));
                    parametri.Add(new DataParameter("@NrRate", DataType.Int, mEntityInstance.NrRate));

                    StringBuilder elencoGiorni = new StringBuilder();
                    StringBuilder elencoModalita = new StringBuilder();
                    int indice = 0;
                    foreach (var rigaPagamento in mEntityInstance.XmlFatturazioneElettronica.RighePagamento)
                    {
                        if (indice > 0)
                        {
                            elencoGiorni.Append(", ");
                            elencoModalita.Append(", ");
                        }
                        elencoGiorni.Append("@ggRata" + indice);
                        elencoModalita.Append("@modalita" + indice);
                        parametri.Add(new DataParameter("@ggRata" + indice, DataType.Int, rigaPagamento.GiorniTerminiPagamento));
                        parametri.Add(new DataParameter("@modalita" + indice, DataType.String, rigaPagamento.ModalitaPagamento));
                        indice++;
                    }

                    StringBuilder sqlCommand = new StringBuilder();
                    sqlCommand.Clear();

                    // Per payment condition, counts the rate lines whose days and mode both appear
                    // in the file's lists. It keeps the conditions whose PA payment type matches
                    // and whose declared and matched rate counts both equal the file's number of
                    // rates. Example: a file with 2 rates matches a condition with exactly 2 rate
                    // lines, both found in the lists.
                    sqlCommand.Append("SELECT STDCondizioniPagamentoTeste.CodPagamento FROM STDCondizioniPagamentoTeste INNER JOIN");
                    sqlCommand.Append("(SELECT CodPagamento, Count(*) as NrRate ");
                    sqlCommand.Append("FROM STDCondizioniPagamentoRighe LEFT OUTER JOIN STDTipologiePagamento ON(STDCondizioniPagamentoRighe.IdTipologiaPagamento = STDTipologiePagamento.IdTipologiaPagamento) "); 
                    sqlCommand.AppendFormat("WHERE(GgRata IN({0}) AND ModalitaPagamento IN({1})) GROUP BY CodPagamento) AS Rate ON(STDCondizioniPagamentoTeste.CodPagamento = Rate.CodPagamento) " , elencoGiorni.ToString(), elencoModalita.ToString());
                    sqlCommand.Append("WHERE (TipoPagamentoPA = @tipoPagamento AND STDCondizioniPagamentoTeste.NrRate = @NrRate AND Rate.NrRate = @NrRate) ");

                    DataTable dt = new DataTable();
                    db.ExecuteRead(dt, sqlCommand.ToString(), parametri);

                    // With no supplier condition, the first match is taken directly.
                    if (dt.Rows.Count > 0)
                    {
                        if (string.IsNullOrEmpty(mEntityInstance.FornitoreResult.CondizionePagamento))
                        {
                            mEntityInstance.CodPagamento = dt.Rows[0].GetField<string>("CodPagamento");
                        }
                        else
                        {
                            mEntityInstance.CodPagamento = mEntityInstance.FornitoreResult.CondizionePagamento;
                            // The supplier's code stays unless some matching row has a different
                            // code; then a warning is added and the first match replaces it.
                            // Example: supplier A with matches B then A gives B plus the warning.
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                if (dt.Rows[i].GetField<string>("CodPagamento") != mEntityInstance.FornitoreResult.CondizionePagamento)
                                {
                                    mEntityInstance.MessaggiAvviso.Add(new MessageItem("La condizione di Pagamento dell'anagrafica non è congruente con quella indicata sul file e verrà sostituita", -1, MessageType.Warning));
                                    mEntityInstance.CodPagamento = dt.Rows[0].GetField<string>("CodPagamento");
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // No matching condition leaves the code empty; the warning appears only
                        // when the last payment row had a due date or a reference date.
                        mEntityInstance.CodPagamento = string.Empty;
                        if (mEntityInstance.ScadenzeDefinite)
                        {
                            mEntityInstance.MessaggiAvviso.Add(new MessageItem("Non esiste una condizione di pagamento corrispondente a quella del file, il campo non verrà compilato", -1, MessageType.Warning));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns false only when the row has neither a due date nor a reference date, both
        /// compared against DBHelper.NullDateValue.
        /// </summary>
        private bool ScadenzePresenti(XmlFatturazioneElettronicaRigaPagamento riga)
        {
            bool scadenzePresenti = true;
            if(riga.DataScadenzaPagamento == DBHelper.NullDateValue)
            {
                if(riga.DataRiferimento != DBHelper.NullDateValue)
                {
                    riga.DataRiferimento.AddDays(riga.GiorniTerminiPagamento);
                }
                else
                {
                    scadenzePresenti = false;
                }
            }

            return scadenzePresenti;
        }

        /// <summary>
        /// Builds the attachment name from NomeFileAllegato, adding the compression and format
        /// extensions with a leading dot when the name does not already end with them. Example:
        /// "invoice" with algorithm "zip" and format "pdf" gives "invoice.zip.pdf".
        /// </summary>
        private string LeggiNomeFile()
        {
            string nomeFile = string.Empty;

            string algoritmo = string.Empty;
            string formato = string.Empty;

            algoritmo = mEntityInstance.XmlFatturazioneElettronica.AlgoritmoCompressione;
            formato = mEntityInstance.XmlFatturazioneElettronica.Formato;
            nomeFile = mEntityInstance.XmlFatturazioneElettronica.NomeFileAllegato;

            if (!string.IsNullOrWhiteSpace(algoritmo) && algoritmo.Substring(0, 1) != ".")
            {
                algoritmo = "." + algoritmo;
            }

            if (!string.IsNullOrWhiteSpace(formato) && formato.Substring(0, 1) != ".")
            {
                formato = "." + formato;
            }

            if (!string.IsNullOrWhiteSpace(algoritmo) || !string.IsNullOrWhiteSpace(formato))
            {
                // The ending check ignores case, so "invoice.ZIP" with algorithm zip is left
                // unchanged.
                if (!string.IsNullOrWhiteSpace(algoritmo) && algoritmo.ToLower() != nomeFile.Substring(nomeFile.Length - (algoritmo.Length), algoritmo.Length).ToLower())
                {
                    nomeFile = nomeFile + algoritmo;
                }

                if (!string.IsNullOrWhiteSpace(formato) && formato.ToLower() != nomeFile.Substring(nomeFile.Length - (formato.Length), formato.Length).ToLower())
                {
                    nomeFile = nomeFile + formato;

                }
            }

            // Names that contain any character other than A, # or a dot are passed through
            // RimuoveCaratteriNonValidi.
            if (!string.IsNullOrWhiteSpace(nomeFile) &&(new Regex(@"[^A#\.]")).IsMatch(nomeFile))
            {
                nomeFile = RimuoveCaratteriNonValidi(nomeFile);
            }
            return nomeFile;

        }

        /// <summary>
        /// Deletes each character that Path.GetInvalidFileNameChars reports, one Replace per
        /// character, and keeps the remaining characters in order.
        /// </summary>
        public static string RimuoveCaratteriNonValidi(string nomeFile)
        {
            #region Recupero la stringa dei caratteri non validi
            String invalid = new String(Path.GetInvalidFileNameChars());
            #endregion

            for (int i = 0; i < invalid.Length; i++)
            {
                nomeFile = nomeFile.Replace(invalid[i].ToString(), "");
            }

            return nomeFile;
        }
        /// <summary>
        /// Delegates unchanged to the base implementation.
        /// </summary>
        protected override EntityDataInfoBase[] CreateEDIArray(string entityName)
        {
            return base.CreateEDIArray(entityName);
        }

    }
}
