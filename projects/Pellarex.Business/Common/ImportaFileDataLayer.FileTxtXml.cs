/*
 * Turns a text file or an XML document into import rows, one row object of type T per non-blank
 * line or per Prodotto element, and files each row as accepted or rejected in the result. Text
 * lines are split either by the schema's separator characters or by the fixed widths of its
 * fields; XML children are matched to schema codes by element name. Each row then passes a fixed
 * chain of checks: conversion messages, CheckRigaFile, optional client/supplier code decoding, the
 * not-stocked check for inventory schemas and the negative quantity check. The first check that
 * rejects the row skips the rest. Rejected rows are inserted into the scrap master and slave temp
 * tables as they are met, so CreaTabelleAppoggio must have run before either importer.
 */
using Pellarex.EstroAF;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using Pellarex.Enum;

namespace Pellarex.Common
{
    public partial class ImportaFileDataLayer
    {
        /// <summary>
        /// Reads mFile and fills fileDaImportare. FillFile passes mFileDaImportare here, so the
        /// lists filled below and the messages copied into mFileDaImportare belong to the same
        /// result. idRiga counts only non-blank lines: for the text "A\n\nB" the two rows get
        /// IdRiga 1 and 2, and that number also keys the scrap tables.
        /// </summary>
        private void ImportaFileTxt<T>(FileDaImportareResult fileDaImportare, TipologiaDocumento tipoDocumento) where T : RigaArticoloImportatoBase, new()
        {
            // One row object is filled per line and replaced only after the line has been filed,
            // so values from one line never carry into the next.
            RigaArticoloImportatoBase riga = (RigaArticoloImportatoBase)Activator.CreateInstance(typeof(T));

            int idRiga = 1;
            riga.IdRiga = idRiga;
            string rigaTxt = string.Empty;
            bool saltaRigaCorrente = false;

            // Splitting on '\n' alone leaves the '\r' of CRLF endings on each line; a line holding
            // only '\r' is whitespace and is skipped below.
            string[] righeFile = mFile.Split('\n');
            // The clone is only enumerated; the replaced text is written back into righeFile by
            // index.
            string[] righeFileTemp = (string[])righeFile.Clone();

            int i = 0;

            foreach (string lineaFile in righeFileTemp)
            {
                // The literal token <newline> inside a line becomes a real line break after the
                // split, so a field value can hold line breaks without ending the record:
                // "Nota<newline>riga2" yields one value spread over two lines.
                righeFile[i] = lineaFile.Replace("<newline>", "\n");
                i++;
            }

            // Filled only for fixed-length schemas. With no separator and LunghezzaFissa false the
            // list stays empty, and no field of any line is set.
            List<SeparatoreCampo> listaSeparatoreCampi = new List<SeparatoreCampo>();

            // in caso di lunghezza fissa creo un elenco in proprietà
            if (mSchemaImportazione.LunghezzaFissa)
            {
                listaSeparatoreCampi = new List<SeparatoreCampo>();
                foreach (var campo in mSchemaImportazione.Righe)
                {
                    // Each entry pairs a schema code with its width and type, in schema order,
                    // which is also the order of the fields inside a line.
                    listaSeparatoreCampi.Add(new SeparatoreCampo(campo.Codice, campo.Lunghezza, campo.DataType));
                }
            }


            foreach (string lineaFile in righeFile)
            {
                rigaTxt = lineaFile;

                // Blank or whitespace lines are skipped entirely: no row, no idRiga increment and
                // no scrap entry.
                if (!string.IsNullOrWhiteSpace(lineaFile))
                {
                    // use the character into the separator if available
                    if (!string.IsNullOrWhiteSpace(mSchemaImportazione.TipoSeparatore))
                    {
                        // Every character of TipoSeparatore acts as a separator: a value of ";,"
                        // splits "A;B,C" into three fields. Fields pair with schema rows by
                        // position. Schema rows past the last field are left unset, and fields
                        // past the last schema row are ignored.
                        string[] campiRiga = lineaFile.Split(mSchemaImportazione.TipoSeparatore.ToCharArray());
                        int contaCampo = 0;

                        foreach (var campo in mSchemaImportazione.Righe)
                        {
                            // do convertion and check of if exit correct number of fields, wrong number copy only the valid readed fields.
                            if (contaCampo < campiRiga.Length)
                            {
                                // Codes starting with NCP take their type from the database column
                                // they target instead of the schema's DataType. GetTipoCampoNCP
                                // runs one query per such field per line.
                                if (campo.Codice.StartsWith("NCP"))
                                {
                                    ImpostaCampiPerImportazione(campo.Codice, campiRiga[contaCampo], riga, GetTipoCampoNCP(campo.Codice, campo.SchemaImportazione));
                                }
                                else
                                {
                                    #region SuperSconto
                                    var codice = campo.Codice;
                                    // A value under the schema code ScontoAValore is stored in the
                                    // ImportoSconto field.
                                    if (codice == "ScontoAValore")
                                    {
                                        codice = "ImportoSconto";
                                    }
                                    ImpostaCampiPerImportazione(codice, campiRiga[contaCampo], riga, campo.DataType);
                                    #endregion
                                }
                            }
                            contaCampo++;
                        }
                    }
                    else
                    {  // otherwise use fixed lenght

                        int contaCampo = 0;
                        // Here contaCampo is a character offset, not a field index. With widths 5
                        // and 3, "ABCDE12 " gives "ABCDE" and "12", because TrimEnd drops the
                        // padding. A field that does not fit in the rest of the line is skipped
                        // without advancing the offset, so a later, narrower field is read from
                        // that same offset.
                        foreach (var campo in listaSeparatoreCampi)
                        {
                            // do convertion and check of if exit correct number of fields, wrong number copy only the valid readed fields.
                            if (contaCampo + campo.NumeroCaratteri <= lineaFile.Length)
                            {
                                string testoDelCampo = lineaFile.Substring(contaCampo, campo.NumeroCaratteri).TrimEnd();
                                ImpostaCampiPerImportazione(campo.NomeCampo, testoDelCampo, riga, campo.DataType);

                                contaCampo = contaCampo + campo.NumeroCaratteri;
                            }
                        }
                    }

                    // The raw line, with <newline> already replaced, is kept on the row; the
                    // barcode path below splits it again.
                    riga.StringaLetturaFile = rigaTxt;
                    // Conversion messages left by ImpostaCampiPerImportazione decide the first
                    // rejection; warnings reject a row just as errors do.
                    saltaRigaCorrente = riga.MessageList.HasErrors || riga.MessageList.HasWarnings;

                    // The condition reduces to: not a barcode import, or a barcode import whose
                    // schema has a code. Because of the || short-circuit, CheckRigaFile is not
                    // called once a row is already rejected, so a row with a conversion error
                    // carries only that error.
                    if (mTipoImportazione != TipoImportazione.ImportaArticoliBarCode || (mTipoImportazione == TipoImportazione.ImportaArticoliBarCode && !string.IsNullOrWhiteSpace(mSchemaImportazione.SchemaImportazione)))
                    {
                        saltaRigaCorrente = saltaRigaCorrente || CheckRigaFile(riga, saltaRigaCorrente, false, string.Empty, tipoDocumento);
                    }
                    // Every row leaves here with State Deleted and the schema's
                    // AggiornaDescrizione, whether it is accepted or rejected.
                    riga.State = EntityState.Deleted;
                    riga.AggiornaDescrizione = mSchemaImportazione.AggiornaDescrizione;

                    if (!saltaRigaCorrente)
                    {
                        if (mTipoImportazione != TipoImportazione.ImportaArticoliBarCode)
                        {
                            // eval if there CodArt is full table of conversion
                            if (mSchemaImportazione.TipoDecodificaArticoli != TipoDecodificaProdottiFile.AnagraficaProdotti)
                            {
                                // The counterpart code is kept before translation. If the decoded
                                // code comes back blank, CheckRigaFile, called with the decode
                                // flag, names this code in its message. This second pass runs only
                                // when the first one passed, so its messages are the only ones on
                                // the row.
                                string articoloControparte = riga.Codice;
                                riga.Codice = LeggiArticoloFornitoreArticoloCliente(riga.Codice);
                                saltaRigaCorrente = saltaRigaCorrente || CheckRigaFile(riga, saltaRigaCorrente, true, articoloControparte, tipoDocumento);

                            }
                        }
                        else
                        {
                            // A barcode import without a schema code reads the raw line as
                            // "barcode;quantity": "8001234567890;3" looks the article up by
                            // barcode and sets Quantita to 3. Anything after a second ';' is
                            // ignored, and a line without a quantity part leaves Quantita
                            // unchanged.
                            if(string.IsNullOrWhiteSpace(mSchemaImportazione.SchemaImportazione))
                            {
                                string[] rigaSeparata = riga.StringaLetturaFile.Split(new char[] { ';' });
                                riga.Codice = LeggiArticoloDaBarCode(rigaSeparata[0]);
                                if (rigaSeparata.Length > 1)
                                {
                                    decimal quantita;
                                    // This parse uses the current culture and does not get the
                                    // separator normalisation that ImpostaCampiPerImportazione
                                    // applies to decimals.
                                    if (decimal.TryParse(rigaSeparata[1], out quantita))
                                    {
                                        riga.Quantita = quantita;
                                    }
                                    else
                                    {
                                        riga.MessageList.Add(new MessageItem("La quantità '{0}' non è valida", -1, MessageType.Error, rigaSeparata[1]));
                                        saltaRigaCorrente = true;
                                    }
                                }
                            }

                            // With a blank code and a valid schema, the client/supplier decoding
                            // and its check run. Otherwise a blank code is an error naming the raw
                            // line, and a code found through the barcode passes unchanged.
                            if (string.IsNullOrWhiteSpace(riga.Codice) && mSchemaImportazione.IsValid)
                            {
                                if (mSchemaImportazione.TipoDecodificaArticoli != TipoDecodificaProdottiFile.AnagraficaProdotti)
                                {
                                    string articoloControparte = riga.Codice;
                                    riga.Codice = LeggiArticoloFornitoreArticoloCliente(riga.Codice);
                                    saltaRigaCorrente = saltaRigaCorrente || CheckRigaFile(riga, saltaRigaCorrente, true, articoloControparte, tipoDocumento);
                                }
                            }
                            else
                            {
                                saltaRigaCorrente = saltaRigaCorrente || string.IsNullOrWhiteSpace(riga.Codice);
                                if (string.IsNullOrWhiteSpace(riga.Codice))
                                {
                                    riga.MessageList.Add(new MessageItem("Il prodotto non è stato decodificato tramite il BarCode '{0}'", -1, MessageType.Error, riga.StringaLetturaFile));
                                }
                            }
                        }
                    }

                    // Only inventory schemas reject articles flagged as not stocked. The check
                    // costs one article lookup per row and is skipped for rows already rejected.
                    if(mSchemaImportazione.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.InventarioXls)
                    {
                        saltaRigaCorrente = saltaRigaCorrente || CheckArticoloNoMagazzino(riga);
                    }

                    // Negative quantities are checked last, for every schema family; a quantity of
                    // zero passes.
                    saltaRigaCorrente = saltaRigaCorrente || CheckQuantitaNegativa(riga);
                    
                    if (!saltaRigaCorrente)
                    {
                        fileDaImportare.RigheImportate.Add(riga);
                        saltaRigaCorrente = false;
                    }
                    else
                    {
                        // A rejected row goes to three places: the in-memory list, the scrap
                        // master table (the raw line keyed by idRiga) and the scrap slave table
                        // (one entry per message, same key).
                        fileDaImportare.RigheNonLette.Add(riga);
                        
                        InsertInTabellaMaster(rigaTxt, fileDaImportare.Scarti.Master.TableName, idRiga);

                        //qua ci devono essere tutti i messaggi
                        InsertErroriDaCheckRigaSlave(riga.MessageList, fileDaImportare.Scarti.Slave.TableName, idRiga);

                        // The row's messages are also added to mFileDaImportare, whichever result
                        // object was passed in.
                        mFileDaImportare.MessageList.AddRange(riga.MessageList);
                    }

                    // A fresh row for the next line. idRiga advances only here, once per non-blank
                    // line.
                    riga = (RigaArticoloImportatoBase)Activator.CreateInstance(typeof(T));
                    idRiga++;
                    riga.IdRiga = idRiga;
                }
            }
        }

        /// <summary>
        /// Every Prodotto element anywhere under the root is one row, in document order. idRiga
        /// counts those elements and keys the scrap tables, and the element's whole XML is the text
        /// saved for a rejected row.
        /// </summary>
        private void ImportaFileXml<T>(FileDaImportareResult fileDaImportare, XmlDocument xmlDoc, TipologiaDocumento tipoDocumento) where T : RigaArticoloImportatoBase, new()
        {
            RigaArticoloImportatoBase riga = (RigaArticoloImportatoBase)Activator.CreateInstance(typeof(T));

            int idRiga = 1;
            riga.IdRiga = idRiga;
            string rigaTxt = string.Empty;
            bool saltaRigaCorrente = false;

            foreach (System.Xml.XmlNode nodoProdotto in xmlDoc.DocumentElement.SelectNodes("descendant::Prodotto"))
            {
                rigaTxt = nodoProdotto.OuterXml;
                foreach (System.Xml.XmlNode campi in nodoProdotto.ChildNodes)
                {
                    // Element names pass the switch in any letter case, but the schema lookup
                    // below compares Codice with the exact element name, so <codart> is read only
                    // if the schema code is spelled the same way. Elements not listed here, and
                    // listed ones absent from the schema, are ignored. This path has no NCP or
                    // ScontoAValore handling.
                    switch (campi.Name.ToUpper())
                    {
                        case "TIPOARTICOLO":
                        case "CODART":
                        case "DESCRIZIONE":
                        case "COORDINATAX":
                        case "COORDINATAY":
                        case "COORDINATAZ":
                        case "COORDINATAW":
                        case "CODUNMIS":
                        case "QUANTITA":
                        case "TIPORIGA":
                        case "IMPORTO":
                        case "IMPORTOSCONTO":
                        case "PERCENTUALESCONTO1":
                        case "PERCENTUALESCONTO2":
                        case "PERCENTUALESCONTO3":
                        case "PERCENTUALESCONTO4":
                        case "UTILIZZASCALAQTA":
                        case "VALOREUNITARIO":
                        case "LOTTO":
                        case "MATRICOLA":
                            // If a code occurs in several schema rows, the first one's DataType is
                            // used.
                            var campo = mSchemaImportazione.Righe.FirstOrDefault(a => a.Codice == campi.Name);
                            if (campo != null)
                            {
                                ImpostaCampiPerImportazione(campi.Name, campi.InnerText, riga, campo.DataType);
                            }
                            break;
                        default:
                            break;
                    }
                }

                riga.StringaLetturaFile = nodoProdotto.OuterXml;
                // The same chain as the text importer, without the barcode path: conversion
                // messages, CheckRigaFile, decoding when it applies, the not-stocked check for
                // inventory schemas, then negative quantity.
                saltaRigaCorrente = riga.MessageList.HasErrors || riga.MessageList.HasWarnings;
                saltaRigaCorrente = saltaRigaCorrente || CheckRigaFile(riga, saltaRigaCorrente, false, string.Empty, tipoDocumento);

                riga.State = EntityState.Deleted;
                //questa va assolutamente messa in quanto nella descrizione possono essere riportati dati importanti a seconda del documento
                riga.AggiornaDescrizione = mSchemaImportazione.AggiornaDescrizione;
                    
                // Decoding runs only for rows still accepted and only for schemas that decode
                // through client/supplier products; the code as read is kept for the message of
                // the second CheckRigaFile.
                if (!saltaRigaCorrente && mSchemaImportazione.TipoDecodificaArticoli != TipoDecodificaProdottiFile.AnagraficaProdotti)
                {
                    // eval if there CodArt is full table of conversion
                    string articoloControparte = riga.Codice;
                    riga.Codice = LeggiArticoloFornitoreArticoloCliente(riga.Codice);
                    saltaRigaCorrente = saltaRigaCorrente || CheckRigaFile(riga, saltaRigaCorrente, true, articoloControparte, tipoDocumento);
                }

                if (mSchemaImportazione.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.InventarioXls)
                {
                    saltaRigaCorrente = saltaRigaCorrente || CheckArticoloNoMagazzino(riga);
                }

                saltaRigaCorrente = saltaRigaCorrente || CheckQuantitaNegativa(riga);

                if (!saltaRigaCorrente)
                {
                    fileDaImportare.RigheImportate.Add(riga);
                    saltaRigaCorrente = false;
                }
                else
                {
                    // Rejected elements are filed in the same three places as rejected text lines,
                    // keyed by the element's ordinal.
                    fileDaImportare.RigheNonLette.Add(riga);
                    
                    InsertInTabellaMaster(rigaTxt, fileDaImportare.Scarti.Master.TableName, idRiga);

                    //qua ci devono essere tutti i messaggi
                    InsertErroriDaCheckRigaSlave(riga.MessageList, fileDaImportare.Scarti.Slave.TableName, idRiga);

                    mFileDaImportare.MessageList.AddRange(riga.MessageList);
                }
                
                riga = (RigaArticoloImportatoBase)Activator.CreateInstance(typeof(T));
                idRiga++;
                riga.IdRiga = idRiga;
            }
        }

        /// <summary>
        /// Returns true and adds an Info message when Quantita is below zero; the message names the
        /// code and each non-blank detail. For Codice "A1", Lotto "L5" and Quantita -2 it reads "La
        /// quantità per l'articolo A1 lotto L5 è negativa". The row is rejected even though the
        /// message is typed Info.
        /// </summary>
        private static bool CheckQuantitaNegativa(RigaArticoloImportatoBase riga)
        {
            bool quantitaNegativa = false;

            if (riga.Quantita < decimal.Zero)
            {
                string messaggio = "La quantità per l'articolo " + riga.Codice + " ";

                if (!string.IsNullOrWhiteSpace(riga.Lotto))
                {
                    messaggio = messaggio + "lotto " + riga.Lotto + " ";
                }
                if (!string.IsNullOrWhiteSpace(riga.Matricola))
                {
                    messaggio = messaggio + "matricola " + riga.Matricola + " ";
                }
                if (!string.IsNullOrWhiteSpace(riga.CoordinataX))
                {
                    messaggio = messaggio + "coordinataX " + riga.CoordinataX + " ";
                }
                if (!string.IsNullOrWhiteSpace(riga.CoordinataY))
                {
                    messaggio = messaggio + "coordinataY " + riga.CoordinataY + " ";
                }
                if (!string.IsNullOrWhiteSpace(riga.CoordinataZ))
                {
                    messaggio = messaggio + "coordinataZ " + riga.CoordinataZ + " ";
                }
                if (!string.IsNullOrWhiteSpace(riga.CoordinataW))
                {
                    messaggio = messaggio + "coordinataW " + riga.CoordinataW;
                }
                if (!string.IsNullOrWhiteSpace(riga.Variante1))
                {
                    messaggio = messaggio + "variante1 " + riga.Variante1;
                }
                if (!string.IsNullOrWhiteSpace(riga.Variante2))
                {
                    messaggio = messaggio + "variante2 " + riga.Variante2;
                }
                if (!string.IsNullOrWhiteSpace(riga.Variante3))
                {
                    messaggio = messaggio + "variante3 " + riga.Variante3;
                }
                if (!string.IsNullOrWhiteSpace(riga.Variante4))
                {
                    messaggio = messaggio + "variante4 " + riga.Variante4;
                }
                if (!string.IsNullOrWhiteSpace(riga.Variante5))
                {
                    messaggio = messaggio + "variante5 " + riga.Variante5;
                }

                messaggio += "è negativa";

                riga.MessageList.Add(new MessageItem(messaggio, -1, MessageType.Info));
                quantitaNegativa = true;
            }

            return quantitaNegativa;
        }

        /// <summary>
        /// Rejects a row whose article exists and is flagged NoMagazzino, adding an Info message.
        /// An article that is not found (IsValid false) is not rejected here.
        /// </summary>
        private bool CheckArticoloNoMagazzino(RigaArticoloImportatoBase riga)
        {
            bool noMagazzino = false;
            ProdottiArticoli articolo = AlbeTorCommon.GetProdottiArticoli(AlbeTor, riga.Codice);

            if (articolo.IsValid && articolo.NoMagazzino)
            {
                string messaggio = "L'articolo " + riga.Codice + " non è gestito a magazzino";
                riga.MessageList.Add(new MessageItem(messaggio, -1, MessageType.Info));
                noMagazzino = true;
            }

            return noMagazzino;
        }

        /// <summary>
        /// Writes one scrap master row. The text goes in as a parameter, while the table name and
        /// the row number are formatted into the statement. The table must already exist, so
        /// CreaTabelleAppoggio has to run before any rejected row is filed.
        /// </summary>
        private void InsertInTabellaMaster(string testo, string nomeTempTable, int numeroRigaProcessata)
        {
            StringBuilder sql = new StringBuilder();
            DataParameters dp = new DataParameters();
            dp.Add(new DataParameter("@Testo", DataType.String, testo));

            sql.Clear();
            sql.AppendFormat("INSERT INTO {0} ", nomeTempTable);
            sql.Append("(IdRiga, Testo) ");
            sql.AppendFormat("VALUES ({0}, @Testo)", numeroRigaProcessata);

            mDb.ExecuteCommand(sql.ToString(), dp);
        }

        /// <summary>
        /// Runs one INSERT per message, all with the same IdRiga so the slave rows join to their
        /// master row; an empty list writes nothing. TipoErrore stores the message's Type.
        /// </summary>
        private void InsertErroriDaCheckRigaSlave(MessageList rigaMessageList, string nomeTempTable, int numeroRigaProcessata)
        {
            StringBuilder sql = new StringBuilder();

            foreach (MessageItem messaggio in rigaMessageList)
            {
                DataParameters dp = new DataParameters();
                dp.Add(new DataParameter("@NumeroRigaProcessata", DataType.Int, numeroRigaProcessata));
                dp.Add(new DataParameter("@TipoErrore", DataType.Int, messaggio.Type));
                dp.Add(new DataParameter("@Messaggio", DataType.String, messaggio.Text));

                sql.Clear();
                sql.AppendFormat("INSERT INTO {0} ", nomeTempTable);
                sql.Append("(IdRiga, TipoErrore, Descrizione) VALUES ");
                sql.Append("(@NumeroRigaProcessata,@TipoErrore, @Messaggio ) ");

                mDb.ExecuteCommand(sql.ToString(), dp);
            }
        }
    }
}
