/*
 * Exports the structure of a reclassified balance sheet to a new EPPlus workbook and leaves the
 * amount cells ready to be filled. CreaFileExcel fixes the column letters, records the title cell
 * addresses, then walks the row tree depth-first. Scalar rows go on the left and contrapposed rows
 * on the right, each side with its own row counter. Hidden columns A to D get the XBRL taxonomy
 * code and formulas that copy the amounts. When AggiornaRiferimenti is set, each row stores the
 * R1C1 address of its amount cells. The result carries the file path, the rows and the title
 * cells.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using OfficeOpenXml;
using System;
using System.IO;
using System.Linq;

namespace Pellarex.Contabilita
{
    public class RiclassificazioneBilancioEsportaStrutturaEngine : ModalEngineBase
    {
        /// <summary>
        /// These are the hidden columns A to D: A mirrors the current-year amount, B the
        /// previous-year amount, and C or D hold the taxonomy code.
        /// </summary>
        private char TassonomiaAnnoCorrenteScalare = 'A';
        private char TassonomiaAnnoPrecedenteScalare = 'B';
        private char TassonomiaAnnoCorrenteContrapposto = 'C';
        private char TassonomiaAnnoPrecedenteContrapposto = 'D';

        protected RiclassificazioneBilancioEsportaStrutturaEngine(string itemName)
            : base(itemName)
        {
        }

        protected RiclassificazioneBilancioEsportaStrutturaEntity Entity => mEntity as RiclassificazioneBilancioEsportaStrutturaEntity;

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            return this.Entity;
        }

        protected override ResultEntity Action(string actionName)
        {
            RiclassificazioneBilancioEsportaStrutturaResult res = null;
            // Only "EsportaExcel" is handled; any other action returns null.
            if (actionName == "EsportaExcel")
            {
                res = CreaFileExcel();
            }

            return res;
        }

        private RiclassificazioneBilancioEsportaStrutturaResult CreaFileExcel()
        {
            var fi = new FileInfo(TempFileHelper.GetTempFileName(".xlsx"));

            var ep = new ExcelPackage(fi);

            // A blank sheet name falls back to the first row's description, so in that case at
            // least one row must be present.
            if (string.IsNullOrWhiteSpace(Entity.XLSWorkSheet))
            {
                Entity.XLSWorkSheet = Entity.RigheRiclassificazioneBilancio[0].Descrizione;
            }

            ep.Workbook.Worksheets.Add(Entity.XLSWorkSheet);

            var ws = ep.Workbook.Worksheets[Entity.XLSWorkSheet];

            // The column letters must be set before AggiornaCelleTitolo and ScriviCella, which
            // read them from the entity.
            ImpostaColonne();

            // Both sides start at row 8 and advance independently, so a left row and a right row
            // can share a sheet row.
            int nrRigaSinistra = 8;
            int nrRigaDestra = 8;

            // Called with the starting rows, so the title cells point at row 8, for example "R8C9"
            // for amount column I.
            AggiornaCelleTitolo(nrRigaSinistra, nrRigaDestra);

            CreaStrutturaFoglio(ws, ref nrRigaSinistra, ref nrRigaDestra, 0, 0);

            ws.Column(1).Hidden = true;
            ws.Column(2).Hidden = true;
            ws.Column(3).Hidden = true;
            ws.Column(4).Hidden = true;

            // Columns 5 to 8 are E to H, the four indented description columns of the scalar side.
            for (int i = 5; i < 9; i++)
            {
                ws.Column(i).Width = 20;
            }

            // Columns 11 to 14 are K to N, which in the comparative layout are the contrapposed
            // description columns.
            for (int i = 11; i < 15; i++)
            {
                ws.Column(i).Width = 20;
            }

            ep.Save();

            return new RiclassificazioneBilancioEsportaStrutturaResult(fi.FullName)
            {
                RigheRiclassificazioneBilancio = Entity.RigheRiclassificazioneBilancio,
                XLSWorkSheet = Entity.XLSWorkSheet,
                CellaTitolo1 = Entity.CellaTitolo1,
                CellaTitolo2 = Entity.CellaTitolo2,
                CellaTitolo3 = Entity.CellaTitolo3,
                CellaTitolo4 = Entity.CellaTitolo4,
            };
        }

        /// <summary>
        /// Pre-order recursion: each child of parent at this level, sorted by Ordinamento, is
        /// written and then followed by its own children one level deeper. The counters go by ref,
        /// so each side's rows stay consecutive across the whole tree. A row is reached only if its
        /// TreeLevel is exactly its parent's plus one, and each call scans the full row list again.
        /// </summary>
        private void CreaStrutturaFoglio(ExcelWorksheet ws, ref int nrRigaSinistra, ref int nrRigaDestra, short treeLevel, int parent)
        {
            foreach (RigaRiclassificazioneBilancio riga in Entity.RigheRiclassificazioneBilancio.Where(a => a.TreeLevel == treeLevel && a.IdRigaPadre == parent).OrderBy(a => a.Ordinamento))
            {
                ScriviRiga(ws, ref nrRigaSinistra, ref nrRigaDestra, riga);
                CreaStrutturaFoglio(ws, ref nrRigaSinistra, ref nrRigaDestra, (short)(riga.TreeLevel + 1), riga.IdRiga);
            }
        }

        private void ScriviRiga(ExcelWorksheet ws, ref int nrRigaSinistra, ref int nrRigaDestra, RigaRiclassificazioneBilancio riga)
        {
            if (riga.Sezione == SezioneBilancio.Contrapposta)
            {
                ScriviCella(ws, nrRigaDestra, riga);
                nrRigaDestra += 1;
            }
            else
            {
                ScriviCella(ws, nrRigaSinistra, riga);
                nrRigaSinistra += 1;
            }
        }

        private void AggiornaCelleTitolo(int nrRigaSinistra, int nrRigaDestra)
        {
            // R1C1 addresses: with the default layout and row 8, CellaTitolo1 is "R8C9".
            // CellaTitolo2 is set only in comparative mode, and CellaTitolo3 and CellaTitolo4 only
            // for the contrapposed type.
            Entity.CellaTitolo1 = string.Format("R{0}C{1}", nrRigaSinistra, NumeroColonna(Entity.ColonnaImportoAnno));
            if (Entity.Comparato)
            {
                Entity.CellaTitolo2 = string.Format("R{0}C{1}", nrRigaSinistra, NumeroColonna(Entity.ColonnaImportoAnnoPrec));
            }

            if (Entity.Tipo == TipoBilancioRiclassificato.Contrapposto)
            {
                Entity.CellaTitolo3 = string.Format("R{0}C{1}", nrRigaDestra, NumeroColonna(Entity.ColonnaImportoContrappostoAnno));
                if (Entity.Comparato)
                {
                    Entity.CellaTitolo4 = string.Format("R{0}C{1}", nrRigaDestra, NumeroColonna(Entity.ColonnaImportoContrappostoAnnoPrec));
                }
            }
        }

        private void ScriviCella(ExcelWorksheet ws, int nrRiga, RigaRiclassificazioneBilancio riga)
        {
            char colonnaAnno;
            char colonnaAnnoPrec;
            char colonnaTassonomia;

            // Right-side rows use the contrapposed amount columns and left-side rows the scalar
            // ones.
            if (riga.Sezione == SezioneBilancio.Contrapposta)
            {
                colonnaAnno = Entity.ColonnaImportoContrappostoAnno;
                colonnaAnnoPrec = Entity.ColonnaImportoContrappostoAnnoPrec;
                colonnaTassonomia = TassonomiaAnnoPrecedenteContrapposto;
            }
            else
            {
                colonnaAnno = Entity.ColonnaImportoAnno;
                colonnaAnnoPrec = Entity.ColonnaImportoAnnoPrec;
                colonnaTassonomia = TassonomiaAnnoCorrenteContrapposto;
            }

            int dimensioneFont;
            char colonnaDescrizione;
            // Deeper levels move one column right and get a smaller font: levels 0 and 1 use the
            // first text column at size 16, level 2 the next at 14, level 3 the third at 12, and
            // any deeper level the fourth at 10. A scalar row at level 3 therefore lands in column
            // G.
            switch (riga.TreeLevel)
            {
                case 0:
                case 1:
                    dimensioneFont = 16;
                    colonnaDescrizione = riga.Sezione == SezioneBilancio.Contrapposta ? Entity.PrimaColonnaTestoContrapposto :
                                                                                    Entity.PrimaColonnaTestoScalare;
                    break;
                case 2:
                    dimensioneFont = 14;
                    colonnaDescrizione = (char)(riga.Sezione == SezioneBilancio.Contrapposta ? Entity.PrimaColonnaTestoContrapposto + 1 :
                                                                                      Entity.PrimaColonnaTestoScalare + 1);
                    break;
                case 3:
                    dimensioneFont = 12;
                    colonnaDescrizione = (char)(riga.Sezione == SezioneBilancio.Contrapposta ? Entity.PrimaColonnaTestoContrapposto + 2 :
                                                                                          Entity.PrimaColonnaTestoScalare + 2);
                    break;
                default:
                    dimensioneFont = 10;
                    colonnaDescrizione = (char)(riga.Sezione == SezioneBilancio.Contrapposta ? Entity.PrimaColonnaTestoContrapposto + 3 :
                                                                                          Entity.PrimaColonnaTestoScalare + 3);
                    break;
            }

            // The font size covers the range from the description cell to the previous-year amount
            // cell of the same row, for example "G12:J12" in comparative mode.
            ws.Cells[string.Format("{0}{1}:{2}{3}", colonnaDescrizione, nrRiga, colonnaAnnoPrec, nrRiga)].Style.Font.Size = dimensioneFont;
            if (riga.Formato == TipoBilancioRiclassificatoFormatoRiga.Totale ||
                riga.Formato == TipoBilancioRiclassificatoFormatoRiga.Titolo ||
                riga.Formato == TipoBilancioRiclassificatoFormatoRiga.TitoloInRiga)
            {
                ws.Cells[string.Format("{0}{1}:{2}{3}", colonnaDescrizione, nrRiga, colonnaAnnoPrec, nrRiga)].Style.Font.Bold = true;
            }
            ws.Cells[string.Format("{0}{1}", colonnaDescrizione, nrRiga)].Value = riga.Descrizione;
            ws.Cells[string.Format("{0}{1}", colonnaTassonomia, nrRiga)].Value = riga.TassonomiaXBRL;
            // Detail and inline-title rows get a 0 placeholder in the amount cell; rows of other
            // formats leave it empty.
            if (riga.Formato == TipoBilancioRiclassificatoFormatoRiga.DettaglioConto ||
                riga.Formato == TipoBilancioRiclassificatoFormatoRiga.TitoloInRiga)
            {
                ws.Cells[string.Format("{0}{1}", colonnaAnno, nrRiga)].Value = 0m;
            }
            // Column A of every written row gets a formula that points at the current-year amount,
            // for example "=I12" on the left side.
            ws.Cells[string.Format("{0}{1}", TassonomiaAnnoCorrenteScalare, nrRiga)].Formula = string.Format("={0}{1}", colonnaAnno, nrRiga);

            if (Entity.Comparato)
            {
                if (riga.Formato == TipoBilancioRiclassificatoFormatoRiga.DettaglioConto ||
                    riga.Formato == TipoBilancioRiclassificatoFormatoRiga.TitoloInRiga)
                {
                    ws.Cells[string.Format("{0}{1}", colonnaAnnoPrec, nrRiga)].Value = 0m;
                }
                ws.Cells[string.Format("{0}{1}", TassonomiaAnnoPrecedenteScalare, nrRiga)].Formula = string.Format("={0}{1}", colonnaAnnoPrec, nrRiga);
            }

            // The addresses are stored on the row objects, which go back to the caller in the
            // result.
            if (Entity.AggiornaRiferimenti)
            {
                riga.CellaEsercizioCorrente = string.Format("R{0}C{1}", nrRiga, NumeroColonna(colonnaAnno));

                if (Entity.Comparato)
                {
                    riga.CellaEsercizioPrecedente = string.Format("R{0}C{1}", nrRiga, NumeroColonna(colonnaAnnoPrec));
                }
                else
                {
                    riga.CellaEsercizioPrecedente = string.Empty;
                }

            }


        }

        private int NumeroColonna(char colonna)
        {
            // Works for single letters: 'I' gives 9, and the (1 - 1) * 26 term always adds zero.
            int nrColonne = (colonna - 'A') + 1;
            return ((1 - 1) * 26) + nrColonne;
        }

        private void ImpostaColonne()
        {
            // Layout trace: text starts at E and the current-year amount sits four columns on, at
            // I. In comparative mode the previous year is J, the contrapposed text starts at K and
            // its amounts are O and P. Without comparison the contrapposed text starts at J and
            // its current-year amount is N.
            Entity.PrimaColonnaTestoScalare = 'E';
            Entity.ColonnaImportoAnno = (char)(Entity.PrimaColonnaTestoScalare + 4);
            Entity.ColonnaImportoAnnoPrec = Entity.ColonnaImportoAnno;

            if (Entity.Comparato)
            {
                Entity.ColonnaImportoAnnoPrec = (char)(Entity.ColonnaImportoAnno + 1);
            }

            Entity.PrimaColonnaTestoContrapposto = Entity.ColonnaImportoAnnoPrec;
            Entity.ColonnaImportoContrappostoAnno = Entity.ColonnaImportoAnnoPrec;
            Entity.ColonnaImportoContrappostoAnnoPrec = Entity.ColonnaImportoAnnoPrec;

            Entity.PrimaColonnaTestoContrapposto = (char)(Entity.ColonnaImportoAnnoPrec + 1);
            Entity.ColonnaImportoContrappostoAnno = (char)(Entity.PrimaColonnaTestoContrapposto + 4);

            if (Entity.Comparato)
            {
                Entity.ColonnaImportoContrappostoAnnoPrec = (char)(Entity.ColonnaImportoContrappostoAnno + 1);
            }
        }

    }
}
