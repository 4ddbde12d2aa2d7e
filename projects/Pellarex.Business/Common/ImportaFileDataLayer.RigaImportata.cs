/*
 * Builds single import rows from an Excel sheet or from a split text line, pairing the n-th schema
 * row with the n-th column letter or value. The Excel readers all follow one pattern: build the
 * address from column letter plus row number, take the cell value as text (or empty when the cell
 * value is null), then convert it with ImpostaCampiPerImportazione. The text reader also handles
 * prima nota rows, which need counterpart resolution by VAT number, and fills detail ids when the
 * schema has detail columns.
 */
using Pellarex.EstroAF;
using OfficeOpenXml;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Pellarex.Enum;
using Pellarex.Contabilita;

namespace Pellarex.Common
{
    public partial class ImportaFileDataLayer
    {
        /// <summary>
        /// campi must hold one column letter per schema row, in schema order, as the FillFile*XLS
        /// callers build it; fewer letters would make campi[contaCampo] throw. For letter "C" and
        /// riga 5 the cell read is C5. An empty cell gives an empty string, which the converter
        /// turns into the type's empty value.
        /// </summary>
        private T GetRigaImportataLeads<T>(List<string> campi, ExcelRange cellsExcel, int riga) where T : RigaImportataBase, new()
        {
            T rigaArticolo = new T();
            int contaCampo = 0;

            foreach (var campo in mSchemaImportazione.Righe)
            {
                ImpostaCampiPerImportazione(campo.Codice, cellsExcel[campi[contaCampo] + riga.ToString()].Value != null ? cellsExcel[campi[contaCampo] + riga.ToString()].Value.ToString() : string.Empty, rigaArticolo, campo.DataType);

                contaCampo++;
            }

            return rigaArticolo;
        }

        /// <summary>
        /// Same cell-to-field pairing as GetRigaImportataLeads; conversion messages stay on the
        /// returned row for the caller to inspect.
        /// </summary>
        private T GetRigaImportataBudget<T>(List<string> campi, ExcelRange cellsExcel, int riga) where T : RigaImportataBase, new()
        {
            T rigaArticolo = new T();
            int contaCampo = 0;

            foreach (var campo in mSchemaImportazione.Righe)
            {
                ImpostaCampiPerImportazione(campo.Codice, cellsExcel[campi[contaCampo] + riga.ToString()].Value != null ? cellsExcel[campi[contaCampo] + riga.ToString()].Value.ToString() : string.Empty, rigaArticolo, campo.DataType);

                contaCampo++;
            }

            return rigaArticolo;
        }

        /// <summary>
        /// Same pairing as the other Excel readers; both the cost-centre and the economic budget
        /// imports call this one.
        /// </summary>
        private T GetRigaImportataBudgetCdc<T>(List<string> campi, ExcelRange cellsExcel, int riga) where T : RigaImportataBase, new()
        {
            T rigaArticolo = new T();
            int contaCampo = 0;

            foreach (var campo in mSchemaImportazione.Righe)
            {
                ImpostaCampiPerImportazione(campo.Codice, cellsExcel[campi[contaCampo] + riga.ToString()].Value != null ? cellsExcel[campi[contaCampo] + riga.ToString()].Value.ToString() : string.Empty, rigaArticolo, campo.DataType);

                contaCampo++;
            }

            return rigaArticolo;
        }

        /// <summary>
        /// Same pairing for price-list rows; rejection is decided by the caller's staged checks.
        /// </summary>
        private T GetRigaImportataListino<T>(List<string> campi, ExcelRange cellsExcel, int riga) where T : RigaImportataBase, new()
        {
            T rigaListino = new T();
            int contaCampo = 0;

            foreach (var campo in mSchemaImportazione.Righe)
            {
                ImpostaCampiPerImportazione(campo.Codice, cellsExcel[campi[contaCampo] + riga.ToString()].Value != null ? cellsExcel[campi[contaCampo] + riga.ToString()].Value.ToString() : string.Empty, rigaListino, campo.DataType);

                contaCampo++;
            }

            return rigaListino;
        }

        /// <summary>
        /// Unlike the other Excel readers, this one passes the sheet row number to the converter,
        /// so its messages start with "Riga: n -".
        /// </summary>
        private T GetRigaImportataInventario<T>(List<string> campi, ExcelRange cellsExcel, int riga) where T : RigaImportataBase, new()
        {
            T rigaInventario = new T();
            int contaCampo = 0;

            foreach (var campo in mSchemaImportazione.Righe)
            {
                ImpostaCampiPerImportazione(campo.Codice, cellsExcel[campi[contaCampo] + riga.ToString()].Value != null ? cellsExcel[campi[contaCampo] + riga.ToString()].Value.ToString() : string.Empty, rigaInventario, campo.DataType, riga);

                contaCampo++;
            }

            return rigaInventario;
        }

        /// <summary>
        /// Same pairing for balance-schema rows.
        /// </summary>
        private T GetRigaImportataSchemaBilancio<T>(List<string> campi, ExcelRange cellsExcel, int riga) where T : RigaImportataBase, new()
        {
            T rigaArticolo = new T();
            int contaCampo = 0;

            foreach (var campo in mSchemaImportazione.Righe)
            {
                ImpostaCampiPerImportazione(campo.Codice, cellsExcel[campi[contaCampo] + riga.ToString()].Value != null ? cellsExcel[campi[contaCampo] + riga.ToString()].Value.ToString() : string.Empty, rigaArticolo, campo.DataType);

                contaCampo++;
            }

            return rigaArticolo;
        }

        /// <summary>
        /// Fills a row from values that are already split, by position; schema rows past the end of
        /// valoriSingolaRiga are left unset. Document and warehouse rows are filled directly. Every
        /// other T is treated as a prima nota row, and the cast throws if it is not one. For schema
        /// Codice, Quantita and values ["A1","3"], the row gets Codice "A1" and Quantita 3.
        /// </summary>
        private T GetRigaImportata<T>(string[] campi, string[] valoriSingolaRiga) where T : RigaImportataBase, new()
        {
            T rigaArticolo = new T();
            int contaCampo = 0;

            if (typeof(T) == typeof(RigaArticoloImportatoDocumenti) || typeof(T) == typeof(RigaArticoloImportatoMagazzino))
            {
                foreach (var campo in mSchemaImportazione.Righe)
                {
                    if (contaCampo < valoriSingolaRiga.Length)
                    {
                        ImpostaCampiPerImportazione(campo.Codice, valoriSingolaRiga[contaCampo], rigaArticolo, campo.DataType);
                    }
                    contaCampo++;
                }
            }
            else
            {
                // The default of Amministrativa means that, without a TipoAnagrafica column, no
                // counterpart lookup by VAT number happens.
                TipoAnagraficaOperativa tipoAnagrafica = TipoAnagraficaOperativa.Amministrativa;
                bool idAnagraficaImpostata = false;
                string partitaIvaControparte = "";

                RigaPrimaNotaImportata riga = (RigaPrimaNotaImportata)(object)rigaArticolo;
                contaCampo = 0;

                foreach (var campo in mSchemaImportazione.Righe)
                {
                    if (contaCampo < valoriSingolaRiga.Length)
                    {
                        switch (campo.Codice)
                        {
                            case "PartitaIva":
                                // The VAT number is not stored on the row. It is kept for the
                                // lookup after the loop, which then knows TipoAnagrafica and
                                // IdAnagrafica whatever the column order.
                                partitaIvaControparte = valoriSingolaRiga[contaCampo];
                                break;
                            case "IdAnagrafica":
                                // A non-blank IdAnagrafica in the file takes precedence over the
                                // VAT lookup.
                                idAnagraficaImpostata = !string.IsNullOrWhiteSpace(valoriSingolaRiga[contaCampo]);
                                ImpostaCampiPerImportazione(campo.Codice, valoriSingolaRiga[contaCampo], riga, campo.DataType);
                                break;                            
                            case "TipoAnagrafica":
                                ImpostaCampoTipoAnagraficaPerImportazione(valoriSingolaRiga[contaCampo], riga);
                                tipoAnagrafica = riga.TipoAnagrafica;
                                break;
                            default:
                                ImpostaCampiPerImportazione(campo.Codice, valoriSingolaRiga[contaCampo], riga, campo.DataType);
                                break;
                        }
                    }

                    contaCampo++;
                }

                // A row with amounts in both dare and avere gets an error; one of the two must be
                // zero.
                if (riga.ImportoDare != 0 && riga.ImportoAvere != 0)
                {
                    riga.MessageList.Add(new MessageItem("Riga contenente valori sia in dare che in avere.", -1, MessageType.Error));
                }

                // Example: with TipoAnagrafica "C", a blank IdAnagrafica and a PartitaIva, the
                // counterpart id is looked up among clients, and a result of zero adds an error.
                if (!idAnagraficaImpostata)
                {
                    if (tipoAnagrafica != TipoAnagraficaOperativa.Amministrativa)
                    {
                        ImpostaCampoPartitaIvaImportazione(partitaIvaControparte, tipoAnagrafica, riga);
                    }

                }

            }

            //in caso ci siano dettagli e non vengano cercati dallo schema creare delle ulteriori query di ricerca dedicate come esistenti per le anagrafiche ecc
            if (mSchemaImportazione.Righe.Where(a => a.Codice == "Lotto" ||
                                                        a.Codice == "Matricola" ||
                                                        a.Codice == "Variante1" ||
                                                        a.Codice == "Variante2" ||
                                                        a.Codice == "Variante3" ||
                                                        a.Codice == "Variante4" ||
                                                        a.Codice == "Variante5" ||
                                                        a.Codice == "CoordinataX" ||
                                                        a.Codice == "CoordinataY" ||
                                                        a.Codice == "CoordinataZ" ||
                                                        a.Codice == "CoordinataW").ToList().Count > 0)
            {
                // Runs for any T as soon as one detail code appears in the schema, and resolves
                // ids from the values already stored on the row.
                ImpostaIdDettagli(rigaArticolo, valoriSingolaRiga);
            }

            return rigaArticolo;
        }
    }
}
