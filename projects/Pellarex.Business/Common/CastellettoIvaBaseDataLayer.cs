/*
 * Builds a VAT summary (CastellettoIva) for a document and adds summary rows to it. Read creates
 * the summary from the document family, the exchange rate and the VAT rate list loaded through
 * AlbeTorCommon. AggiungiRigaCoda then adds one RigaCastelletto per VAT code, filling its
 * description and non-taxable flag from the summary's own rate list.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;

namespace Pellarex.Common
{
    public class CastellettoIvaBaseDataLayer : DataLayerBase
    {
        /// <summary>
        /// Protected, so only derived data layers create instances; they pass their item name on to
        /// DataLayerBase.
        /// </summary>
        protected CastellettoIvaBaseDataLayer(String itemName) : base(itemName)
        { }

        public CastellettoIva Read(TipoFamigliaDocumento tipoFamiglia, Cambio cambioDocumento)
        {
            return new CastellettoIva(tipoFamiglia, cambioDocumento, GetAliquoteIva());
        }

        protected List<AliquotaIva> GetAliquoteIva()
        {
            return AlbeTorCommon.GetAliquotaIvaArray(AlbeTor);
        }

        /// <summary>
        /// Amounts are stored exactly as given, both the plain and the VB-suffixed values, with no
        /// conversion or rounding here. A null, empty or whitespace codIva adds nothing and raises
        /// no error.
        /// </summary>
        protected void AggiungiRigaCoda(CastellettoIva castelletto, String codIva, Decimal aliquota, Decimal imponibile, Decimal imposta, Decimal totale, Decimal imponibileVB, Decimal impostaVB, Decimal totaleVB, Boolean reverseCharge, Decimal indetraibile, Decimal indetraibileVB)
        {
            if (!String.IsNullOrWhiteSpace(codIva))
            {
                RigaCastelletto r = new RigaCastelletto();
                r = new RigaCastelletto();
                r.Iva = codIva;
                AliquotaIva aliquotaIva = castelletto.GetAliquoteIva.FirstOrDefault(a => a.Iva == codIva);
                // If the code is not in the rate list, Descrizione and TipoNonImponibile keep
                // their defaults, but the row is still added with the supplied amounts.
                if (aliquotaIva != null)
                {
                    r.Descrizione = aliquotaIva.Descrizione;
                    r.TipoNonImponibile = aliquotaIva.TipologiaIva == Enum.TipoIva.NonImponibile;
                }
                r.Aliquota = aliquota;
                r.Imponibile = imponibile;
                r.Imposta = imposta;
                r.Totale = totale;
                r.Indetraibile = indetraibile;
                r.ImponibileVB = imponibileVB;
                r.ImpostaVB = impostaVB;
                r.TotaleVB = totaleVB;
                r.IndetraibileVB = indetraibileVB;
                r.ReverseCharge = reverseCharge;
                castelletto.Castelletto.Add(r);
            }
        }
    }
}
