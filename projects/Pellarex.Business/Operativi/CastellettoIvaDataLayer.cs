/*
 * Builds a VAT summary (CastellettoIva) for a document from the up to five VAT slots stored in its
 * footer record. Read loads the rate list through the base class and passes it, with the document
 * family and exchange data, to ReadCastellettoIva. ReadCastellettoIva creates the summary and adds
 * one row through AggiungiRigaCoda for each slot that has a VAT code. Purchase documents
 * (CicloPassivo) also carry reverse-charge and non-deductible amounts per slot, so their footer is
 * read as a CodaDocumentoAcquisto. Every other family sends false and zero for those values.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Acquisti;



namespace Pellarex.Operativi
{
	/// <summary>
	/// Rate loading (GetAliquoteIva) and row insertion (AggiungiRigaCoda) come from
	/// CastellettoIvaBaseDataLayer; this class only maps the footer slots onto summary rows.
	/// </summary>
	public class CastellettoIvaDataLayer : CastellettoIvaBaseDataLayer
    {
        /// <summary>
        /// Protected, so code outside the class hierarchy cannot create it with new; itemName goes
        /// unchanged to the base constructor.
        /// </summary>
        protected CastellettoIvaDataLayer(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// GetAliquoteIva is called once per Read, and its list is handed to the new summary; the
        /// footer passed in is only read, never changed.
        /// </summary>
        public CastellettoIva Read(TipoFamigliaDocumento tipoFamiglia, Cambio cambioDocumento, CodaDocumentoOperativo codaDocumento)
        {
            return this.ReadCastellettoIva(tipoFamiglia, cambioDocumento, this.GetAliquoteIva(), codaDocumento);
        }

        /// <summary>
        /// Slots are handled in order 1 to 5, and each is independent. A slot is skipped only when
        /// its VAT code is null, empty or whitespace, so a gap (slot 2 blank, slot 3 filled) still
        /// yields rows for slots 1 and 3. A footer with no codes gives a summary with no rows that
        /// still carries the manual flag. For CicloPassivo the footer object must really be a
        /// CodaDocumentoAcquisto, or the casts throw InvalidCastException.
        /// </summary>
        private CastellettoIva ReadCastellettoIva(TipoFamigliaDocumento tipoFamiglia, Cambio cambioDocumento, List<AliquotaIva> aliquoteIva, CodaDocumentoOperativo codaDocumento)
        {
            CastellettoIva castelletto = new CastellettoIva(tipoFamiglia, cambioDocumento, aliquoteIva);
            // Shared by all five slots. For purchase documents it is reassigned from that slot's
            // ReverseChargeN before each row, so one slot's value never carries into the next; for
            // other families it stays false.
            bool reverseCharge = false;


            //Indico se è gestito il castelletto manuale
            castelletto.CastellettoManuale = codaDocumento.CastellettoManuale;

            //Carico il castelletto in funzione di quello presente in coda
            if (!string.IsNullOrWhiteSpace(codaDocumento.CodiceIva1))
            {
                //Solo per documenti acquisto
                if (tipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
                    reverseCharge = ((CodaDocumentoAcquisto)codaDocumento).ReverseCharge1;

                // The family is tested a second time because the non-deductible fields exist only
                // on the purchase footer and can be read only after the cast.
                if (tipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
                {
                    // Argument order: code, rate, taxable, tax and total, then the same three
                    // amounts with the VB suffix, then reverse charge and the two non-deductible
                    // amounts (plain and VB).
                    this.AggiungiRigaCoda(
                        castelletto,
                        codaDocumento.CodiceIva1,
                        codaDocumento.Aliquota1,
                        codaDocumento.Imponibile1,
                        codaDocumento.Imposta1,
                        codaDocumento.Totale1,
                        codaDocumento.ImponibileVB1,
                        codaDocumento.ImpostaVB1,
                        codaDocumento.TotaleVB1,
                        reverseCharge,
                        ((CodaDocumentoAcquisto)codaDocumento).Indetraibile1,
                        ((CodaDocumentoAcquisto)codaDocumento).IndetraibileVB1);
                }
                else
                {
                    // Families other than purchases have no non-deductible amounts, so both are
                    // passed as 0, with reverse charge false.
                    this.AggiungiRigaCoda(
                        castelletto,
                        codaDocumento.CodiceIva1,
                        codaDocumento.Aliquota1,
                        codaDocumento.Imponibile1,
                        codaDocumento.Imposta1,
                        codaDocumento.Totale1,
                        codaDocumento.ImponibileVB1,
                        codaDocumento.ImpostaVB1,
                        codaDocumento.TotaleVB1,
                        reverseCharge,
                        0,
                        0);
                }
            }

            // Slot 2 repeats slot 1's logic with the suffix-2 fields and does not depend on
            // whether slot 1 was filled.
            if (!string.IsNullOrWhiteSpace(codaDocumento.CodiceIva2))
            {
                //Solo per documenti acquisto
                if (tipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
                    reverseCharge = ((CodaDocumentoAcquisto)codaDocumento).ReverseCharge2;

                if (tipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
                {
                    this.AggiungiRigaCoda(
                        castelletto,
                        codaDocumento.CodiceIva2,
                        codaDocumento.Aliquota2,
                        codaDocumento.Imponibile2,
                        codaDocumento.Imposta2,
                        codaDocumento.Totale2,
                        codaDocumento.ImponibileVB2,
                        codaDocumento.ImpostaVB2,
                        codaDocumento.TotaleVB2,
                        reverseCharge,
                        ((CodaDocumentoAcquisto)codaDocumento).Indetraibile2,
                        ((CodaDocumentoAcquisto)codaDocumento).IndetraibileVB2);
                }
                else
                {
                    this.AggiungiRigaCoda(
                        castelletto,
                        codaDocumento.CodiceIva2,
                        codaDocumento.Aliquota2,
                        codaDocumento.Imponibile2,
                        codaDocumento.Imposta2,
                        codaDocumento.Totale2,
                        codaDocumento.ImponibileVB2,
                        codaDocumento.ImpostaVB2,
                        codaDocumento.TotaleVB2,
                        reverseCharge,
                        0,
                        0);
                }

            }

            // Same handling as slot 1, using the suffix-3 fields.
            if (!string.IsNullOrWhiteSpace(codaDocumento.CodiceIva3))
            {
                //Solo per documenti acquisto
                if (tipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
                    reverseCharge = ((CodaDocumentoAcquisto)codaDocumento).ReverseCharge3;

                if (tipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
                {
                    this.AggiungiRigaCoda(
                        castelletto,
                        codaDocumento.CodiceIva3,
                        codaDocumento.Aliquota3,
                        codaDocumento.Imponibile3,
                        codaDocumento.Imposta3,
                        codaDocumento.Totale3,
                        codaDocumento.ImponibileVB3,
                        codaDocumento.ImpostaVB3,
                        codaDocumento.TotaleVB3,
                        reverseCharge,
                        ((CodaDocumentoAcquisto)codaDocumento).Indetraibile3,
                        ((CodaDocumentoAcquisto)codaDocumento).IndetraibileVB3);
                }
                else
                {
                    this.AggiungiRigaCoda(
                        castelletto,
                        codaDocumento.CodiceIva3,
                        codaDocumento.Aliquota3,
                        codaDocumento.Imponibile3,
                        codaDocumento.Imposta3,
                        codaDocumento.Totale3,
                        codaDocumento.ImponibileVB3,
                        codaDocumento.ImpostaVB3,
                        codaDocumento.TotaleVB3,
                        reverseCharge,
                        0,
                        0);
                }
            }

            // Same handling, using the suffix-4 fields.
            if (!string.IsNullOrWhiteSpace(codaDocumento.CodiceIva4))
            {
                //Solo per documenti acquisto
                if (tipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
                    reverseCharge = ((CodaDocumentoAcquisto)codaDocumento).ReverseCharge4;

                if (tipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
                {
                    this.AggiungiRigaCoda(
                        castelletto,
                        codaDocumento.CodiceIva4,
                        codaDocumento.Aliquota4,
                        codaDocumento.Imponibile4,
                        codaDocumento.Imposta4,
                        codaDocumento.Totale4,
                        codaDocumento.ImponibileVB4,
                        codaDocumento.ImpostaVB4,
                        codaDocumento.TotaleVB4,
                        reverseCharge,
                        ((CodaDocumentoAcquisto)codaDocumento).Indetraibile4,
                        ((CodaDocumentoAcquisto)codaDocumento).IndetraibileVB4);
                }
                else
                {
                    this.AggiungiRigaCoda(
                        castelletto,
                        codaDocumento.CodiceIva4,
                        codaDocumento.Aliquota4,
                        codaDocumento.Imponibile4,
                        codaDocumento.Imposta4,
                        codaDocumento.Totale4,
                        codaDocumento.ImponibileVB4,
                        codaDocumento.ImpostaVB4,
                        codaDocumento.TotaleVB4,
                        reverseCharge,
                        0,
                        0);
                }

            }

            // Fifth and last slot read, using the suffix-5 fields.
            if (!string.IsNullOrWhiteSpace(codaDocumento.CodiceIva5))
            {
                //Solo per documenti acquisto
                if (tipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
                    reverseCharge = ((CodaDocumentoAcquisto)codaDocumento).ReverseCharge5;

                if (tipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
                {
                    this.AggiungiRigaCoda(
                        castelletto,
                        codaDocumento.CodiceIva5,
                        codaDocumento.Aliquota5,
                        codaDocumento.Imponibile5,
                        codaDocumento.Imposta5,
                        codaDocumento.Totale5,
                        codaDocumento.ImponibileVB5,
                        codaDocumento.ImpostaVB5,
                        codaDocumento.TotaleVB5,
                        reverseCharge,
                        ((CodaDocumentoAcquisto)codaDocumento).Indetraibile5,
                        ((CodaDocumentoAcquisto)codaDocumento).IndetraibileVB5);
                }
                else
                {
                    this.AggiungiRigaCoda(
                        castelletto,
                        codaDocumento.CodiceIva5,
                        codaDocumento.Aliquota5,
                        codaDocumento.Imponibile5,
                        codaDocumento.Imposta5,
                        codaDocumento.Totale5,
                        codaDocumento.ImponibileVB5,
                        codaDocumento.ImpostaVB5,
                        codaDocumento.TotaleVB5,
                        reverseCharge,
                        0,
                        0);
                }
            }

            // Returns the object created at the start, holding whatever rows AggiungiRigaCoda
            // added to it.
            return castelletto;
        }
    }
}
