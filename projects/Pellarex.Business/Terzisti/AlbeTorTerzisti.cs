/*
 * Recomputes the value of a finished product from the lines of a work order by filling a
 * RicalcoloProdottoFinitoParamEntity and passing it to the factory under the "RicalcoloPF" key.
 * The finished-product line supplies the header fields. Component elements are sent only for some
 * costing criteria. A private helper translates each line's production article type into the
 * bill-of-materials link type the parameter expects.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Terzisti
{
    public static class AlbeTorTerzisti
    {

        /// <summary>
        /// Extension method on the factory: it reads righe and the flags, and returns whatever
        /// GetEntityDataInfo yields for the filled parameter.
        /// </summary>
        public static RicalcoloProdottoFinitoResult GetRicalcoloProdottoFinito(this EDIAbstractFactoryBase instance, DateTime dataRegistrazione, bool consideraDateValidita, bool consideraPercentualiDiScarto, List<RigaDocumentoOrdineDiLavorazione> righe)
        { 
            var parametro = new RicalcoloProdottoFinitoParamEntity();

            // The finished product is the first line not linked to another line (RigaCollegata 0);
            // righe must contain at least one such line, because its fields are read straight
            // away.
            var prodottoFinito = righe.Where(a => a.RigaCollegata == 0).FirstOrDefault();
            parametro.ProdottoFinito = prodottoFinito.Articolo;
            parametro.IdRevisioneDistintaBase = prodottoFinito.IdRevisioneDistintaBase;
            parametro.IdRigaProdottoFinito = prodottoFinito.IdRiga;
            parametro.CriterioValorizzazioneProdottoFinito = prodottoFinito.TipoValorizzazioneCosto;
            parametro.DataRegistrazione = dataRegistrazione;
            parametro.Deposito = prodottoFinito.Deposito1;
            parametro.ConsideraDateValidita = consideraDateValidita;
            parametro.ConsideraPercentualiDiScarto = consideraPercentualiDiScarto;

            // For the five criteria listed here, ElementiProdottoFinito is left unset. For any
            // other criterion, every line is turned into an element, including the
            // finished-product line itself.
            if (prodottoFinito.TipoValorizzazioneCosto != Pellarex.Enum.TipoValorizzazioneProdottoFinitoSemilavorati.CostoEffettivoCalcolato &&
                prodottoFinito.TipoValorizzazioneCosto != Pellarex.Enum.TipoValorizzazioneProdottoFinitoSemilavorati.CostoForzato &&
                prodottoFinito.TipoValorizzazioneCosto != Pellarex.Enum.TipoValorizzazioneProdottoFinitoSemilavorati.CostoStandard &&
                prodottoFinito.TipoValorizzazioneCosto != Pellarex.Enum.TipoValorizzazioneProdottoFinitoSemilavorati.FasceParametriche &&
                prodottoFinito.TipoValorizzazioneCosto != Pellarex.Enum.TipoValorizzazioneProdottoFinitoSemilavorati.FasceParametricheValoreForzato)
            {
                List<ElementoProdottoFinito> elementi = new List<ElementoProdottoFinito>();
                foreach (var riga in righe)
                {
                    ElementoProdottoFinito elemento = new ElementoProdottoFinito();
                    elemento.CodiceElemento = riga.Articolo;
                    elemento.Deposito = riga.Deposito1;
                    elemento.QuantitaUnitaria = riga.QuantitaBase;
                    elemento.TipoRiga = riga.TipoRiga;
                    // The line's production article type is mapped to the bill-of-materials link
                    // type by the helper below.
                    elemento.TipoRigaLegameDistintaBase = ConvertiTipoArticoloProduzione(riga.TipoArticoloProduzione);
                    elemento.CriterioValorizzazioneElemento = riga.TipoValorizzazioneCosto;
                    elemento.IdRevisione = riga.IdRevisioneSemilavorato;
                    elemento.IdRigaElemento = riga.IdRiga;
                    elemento.ValoreUnitario = riga.ValoreUnitario;

                    elementi.Add(elemento);
                }
                parametro.ElementiProdottoFinito = elementi;
            }

            // The parameter is complete only at this point, so the request must stay after both
            // the header and element steps.
            return instance.GetEntityDataInfo<RicalcoloProdottoFinitoResult>("RicalcoloPF", parametro);
        }
        /// <summary>
        /// The three named cases map to the same-named values; any other input, including values
        /// added to the enum later, falls back to ArticoloDaAcquistareInProduzione.
        /// </summary>
        private static Pellarex.Enum.TipoRigaLegameDistintaBase ConvertiTipoArticoloProduzione(Pellarex.Enum.TipoArticoloProduzione tipoArticoloProduzione)
        {
            switch (tipoArticoloProduzione)
            {
                case Pellarex.Enum.TipoArticoloProduzione.ArticoloDaAcquistareInProduzione:
                    {
                        return Pellarex.Enum.TipoRigaLegameDistintaBase.ArticoloDaAcquistareInProduzione;
                    }
                case Pellarex.Enum.TipoArticoloProduzione.ArticoloDaFornitore:
                    {
                        return Pellarex.Enum.TipoRigaLegameDistintaBase.ArticoloDaFornitore;
                    }
                case Pellarex.Enum.TipoArticoloProduzione.ArticoloInTerzistaEsterno:
                    {
                        return Pellarex.Enum.TipoRigaLegameDistintaBase.ArticoloInTerzistaEsterno;
                    }
                default:
                    {
                        return Pellarex.Enum.TipoRigaLegameDistintaBase.ArticoloDaAcquistareInProduzione;
                    }
            }
        }
    }
}
