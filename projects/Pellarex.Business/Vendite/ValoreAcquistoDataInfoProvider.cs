using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;
using System;

namespace Pellarex.Vendite
{
    /// <summary>
    /// <para>Provider per la EDI ValoreAcquisto</para>
    /// </summary>
    public class ValoreAcquistoDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// <para>Data layer relativa al magazzino Articoli </para>
        /// </summary>
        protected ArticoloMagazzinoDataLayer mArticoloMagazzinoDAL;



        /// <summary>
        /// <para>Proprietà documento vendita</para>
        /// </summary>
        protected ProprietaDocumentoOperativo mProprieta;


        /// <summary>
        /// <para>Prodotto operativi</para>
        /// </summary>
        protected ProdottiBase mProdottiOperativi;

        ///<inheritdoc />
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof(ValoreAcquistoEDI);
        }
        ///<inheritdoc />
        protected override System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        ///<inheritdoc />
        protected override EntityDataInfoBase CreateEDI(string ediName)
        {
            ValoreAcquistoEDI vacquistoEDI = new ValoreAcquistoEDI();

            // CodCausale is read and its causale loaded even when the license check below then
            // returns early.
            string causaleMagazzino = (string)Parameters["CodCausale"].Value;
            CausaliMagazzino causale = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, causaleMagazzino);

            // Se il modulo multi magazzino non è abilitato, il valore d'acquisto non viene calcolato.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Magazzino) == false)
            {
                // IsValid false marks ValoreAcquisto as not computed; it keeps its default value.
                vacquistoEDI.IsValid = false;
                return vacquistoEDI;
            }

            // The value must be boxed as short: unboxing it directly to any other type throws
            // InvalidCastException.
            TipoRigaDocumento tipoRiga = (TipoRigaDocumento)((short)Parameters["TipoRiga"].Value);

            // Controllo tipo riga
            switch (tipoRiga)
            {
                case TipoRigaDocumento.Articolo:                                        // Articolo
                    break;
                case TipoRigaDocumento.Prodotto:                                        // prodotto
                    break;
                case TipoRigaDocumento.Servizio:                                        // Servizio
                    // I tipi di riga dei servizi non hanno l'opzione per lo scarico
                    // del magazzino: la discriminante è la causale.
                    break;
                // Any other row type has no purchase value.
                default:
                    // Restituisco il risultato
                    vacquistoEDI.IsValid = false;
                    return vacquistoEDI;
            }

            // Controllo Causale Magazzino.
            if (causale.FlagQtaDisponibile == Segno.Negativo)
            {
                // Only a causale whose FlagQtaDisponibile is -1 yields a value; every other value
                // falls through to an invalid result.
                vacquistoEDI = new ValoreAcquistoEDI();
                vacquistoEDI.ValoreAcquisto = this.GetValoreAcquisto();
                vacquistoEDI.IsValid = true;
                return vacquistoEDI;
            }

            vacquistoEDI.IsValid = false;
            return vacquistoEDI;
        }

        /// <summary>
        /// Ottiene il valore d'acquisto dell'articolo nel magazzino sulla base dei parametri di default
        /// e sulla base delle proprietà del documento
        /// </summary>
        /// <returns>Valore d'acquisto dell'articolo</returns>
        private decimal GetValoreAcquisto()
        {
            // Each parameter is unboxed to its exact type: TipoFamiglia and TipoRiga as short,
            // FattoreConv as decimal, DataDocumento as DateTime.
            TipoFamigliaDocumento tipoFamiglia = (TipoFamigliaDocumento)((short)Parameters["TipoFamiglia"].Value);
            string codProprieta = (string)Parameters["CodProprieta"].Value;
            DateTime dataDocumento = (DateTime)Parameters["DataDocumento"].Value;
            TipoRigaDocumento tipoRiga = (TipoRigaDocumento)((short)Parameters["TipoRiga"].Value);
            string articolo = (string)Parameters["Articolo"].Value;
            string deposito = (string)Parameters["Deposito"].Value;
            string codUnMis = (string)Parameters["CodUnMis"].Value;
            decimal fattoreConv = (decimal)Parameters["FattoreConv"].Value;

            // Controllo se devo creare il DAL del magazzino articoli
            if (mArticoloMagazzinoDAL == null)
            {
                // The data layer, document property and article are loaded once per provider
                // instance and kept in fields. A later call with another CodProprieta or Articolo
                // reuses the stored ones.
                mArticoloMagazzinoDAL = this.CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
            }

            // Recupero la proprietà del documento
            if (mProprieta == null)
            {
                mProprieta = AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, tipoFamiglia, codProprieta);
            }

            // Determino il magazzino in base al deposito
            string magazzino = DeterminaMagazzino(deposito);

            // Recupero l'articolo
            if (mProdottiOperativi == null)
            {
                mProdottiOperativi = AlbeTorCommon.GetProdottiArticoli(AlbeTor, articolo);
            }

            // Restituisco il valore d'acquisto.
            return mArticoloMagazzinoDAL.ImpostaValoreAcquisto(mProprieta as ProprietaDocumentoVendita, dataDocumento, tipoRiga, articolo, mProdottiOperativi.UnitaMisuraBase, codUnMis, ((ProdottiOperativi)mProdottiOperativi).UnitaMisuraAcquisto, fattoreConv, magazzino);
        }

        /// <summary>
        /// Determina il magazzino in base al deposito.
        /// </summary>
        /// <param name="deposito">Deposito</param>
        /// <returns>Magazzino del deposito</returns>
        private string DeterminaMagazzino(string deposito)
        {
            // Recupero il magazzino di default.
            string magazzino = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor).MagazzinoDefault;

            // A deposit that is not found, or that has no Magazzino of its own, falls back to the
            // company default warehouse.
            Deposito depositoEntity = AlbeTorCommon.GetDeposito(AlbeTor, deposito);
            if (depositoEntity != null && string.IsNullOrWhiteSpace(depositoEntity.Magazzino) == false)
            {
                magazzino = depositoEntity.Magazzino;
            }
            return magazzino;
        }
    }
}
