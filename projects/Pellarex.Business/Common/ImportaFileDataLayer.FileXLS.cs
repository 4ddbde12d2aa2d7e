/*
 * Imports tab-separated text whose first line holds the column headers, building one row of type T
 * for each following line and sorting the rows into accepted and rejected. Values are assigned by
 * position through GetRigaImportata, and product codes may be translated to internal codes first.
 * CheckXlsHeader then picks the validation that suits the row's runtime type. Rejected rows go
 * only to the in-memory list; no scrap tables are written.
 */
using Pellarex.EstroAF;
using OfficeOpenXml;
using System;
using System.Linq;
using Pellarex.Enum;
using System.Data;
using Pellarex.Contabilita;

namespace Pellarex.Common
{
    public partial class ImportaFileDataLayer
    {
        /// <summary>
        /// Text without any '\n' yields an empty result and no message. The rows are collected in
        /// risultatoRighe, which is returned, while mFileDaImportare is only reset.
        /// </summary>
        public FileDaImportareResult FillFileXLS<T>(TipologiaDocumento tipoDocumento) where T : RigaImportataBase, new()
        {
            mFileDaImportare = new FileDaImportareResult();
            FileDaImportareResult risultatoRighe = new FileDaImportareResult();
            bool saltaRigaCorrente = false;

            if (!string.IsNullOrWhiteSpace(mFile))
            {
                if (mFile.Contains("\n"))
                {
                    int i;

                    string testoFile = mFile;
                    // RemoveEmptyEntries drops empty lines, so i indexes the non-empty lines and
                    // can differ from the line number in the file.
                    string[] righeFile = testoFile.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
                    string[] dettagliIntestazione = testoFile.Substring(0, testoFile.IndexOf("\n")).Split('\t');
                    string[] valoriSingolaRiga = new string[dettagliIntestazione.Length];

                    for (i = 1; i < righeFile.Length; i++)
                    {
                        RigaImportataBase riga = null;

                        riga = (T)Activator.CreateInstance(typeof(T));
                        valoriSingolaRiga = righeFile[i].Split('\t');

                        bool rigaConValori = false;
                        foreach (string v in valoriSingolaRiga)
                        {
                            if (!string.IsNullOrWhiteSpace(v))
                            {
                                rigaConValori = true;
                            }
                        }

                        // A line made only of tabs and blanks keeps the empty T created above and
                        // still runs through the checks, so the required-field rules may reject
                        // it.
                        if (rigaConValori)
                        {
                            riga = GetRigaImportata<T>(dettagliIntestazione, valoriSingolaRiga);
                        }

                        saltaRigaCorrente = riga.MessageList.HasErrors || riga.MessageList.HasWarnings;


                        if (mSchemaImportazione.TipoDecodificaArticoli != TipoDecodificaProdottiFile.AnagraficaProdotti)
                        {
                            // The field is overwritten with the decoded code; the code as read is
                            // passed on so that a failed decoding is reported with it.
                            string articoloControparte = riga.Field<string>("Codice");
                            //!!! sostituisce al prodotto cliente il prodotto interno
                            riga.Fields["Codice"] = LeggiArticoloFornitoreArticoloCliente(riga.Field<string>("Codice"));
                            saltaRigaCorrente = CheckXlsHeader<RigaImportataBase>(dettagliIntestazione, riga, saltaRigaCorrente, true, articoloControparte, tipoDocumento);
                        }
                        else
                        {
                            saltaRigaCorrente = CheckXlsHeader<RigaImportataBase>(dettagliIntestazione, riga, saltaRigaCorrente, false, string.Empty, tipoDocumento);
                        }
                        

                        if (!saltaRigaCorrente)
                        {
                            risultatoRighe.RigheImportate.Add(riga);
                            saltaRigaCorrente = false;
                        }
                        else
                        {
                            risultatoRighe.RigheNonLette.Add(riga);
                        }
                        
                    }
                }
                
            }

            return risultatoRighe;
        }

        /// <summary>
        /// Dispatches on the exact runtime type. Document and warehouse rows are validated with the
        /// decode flag as given, prima nota rows always without it, and any other type returns the
        /// incoming flag unchanged. Subclasses of these types do not match.
        /// </summary>
        private bool CheckXlsHeader<T>(string[] campi, T rigaDummy, bool saltaRigaCorrente, bool daDecodificaProdottoClienteFornitore, string prodottoClienteFornitore, TipologiaDocumento tipoDocumento) where T : RigaImportataBase, new()
        {
            bool rigaLetta = saltaRigaCorrente;

            if (rigaDummy.GetType() == typeof(RigaArticoloImportatoDocumenti) || rigaDummy.GetType() == typeof(RigaArticoloImportatoMagazzino))
            {
                rigaLetta = CheckRigaFile<RigaImportataBase>(rigaDummy, saltaRigaCorrente, daDecodificaProdottoClienteFornitore, prodottoClienteFornitore, tipoDocumento);
            }
            
            if (rigaDummy.GetType() == typeof(RigaPrimaNotaImportata))
            {
                rigaLetta = CheckRigaFile<RigaImportataBase>(rigaDummy, saltaRigaCorrente, false, string.Empty, tipoDocumento);
            }

            return rigaLetta;
        }
    }
}
