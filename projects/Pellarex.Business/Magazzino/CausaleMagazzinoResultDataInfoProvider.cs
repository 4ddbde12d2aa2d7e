/*
 * Builds a CausaleMagazzinoResult for one warehouse reason code from named entries in Parameters.
 * CreateEDI copies causaleMagazzino, the optional prodotto, dataRegistrazione and
 * defaultTestaMovimento into fields. The fields must be set first, because the private helpers
 * read only them. FillCausaleMagazzinoResult then loads the reason through AlbeTorCommon. In
 * header mode it adds the document numbering and the discount count. Otherwise it resolves the
 * reason's default depots. In both modes it copies the analytic split type and may set the quality
 * class from the product.
 */
using System;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    public class CausaleMagazzinoResultDataInfoProvider : EntityDataInfoProviderBase
    {
        private String mCausaleMagazzino;
        private String mProdotto;
        private DateTime mDataRegistrazione;
        private bool mDefaultTestaMovimento;
        /// <summary>
        /// Created once with the provider; every CreateEDI call fills this same instance and
        /// returns it.
        /// </summary>
        private CausaleMagazzinoResult mEntity = new CausaleMagazzinoResult();

        protected override Type GetEDIType(String EDIName)
        {
            return typeof(CausaleMagazzinoResult);
        }

        protected override Type GetGenericParameterType(String ediName)
        {
            // No typed parameter entity; all inputs come from the named Parameters collection.
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(String entityName)
        {
            //Valorizzo i parametri in ingresso
            this.mCausaleMagazzino = (String)this.Parameters["causaleMagazzino"].Value;

            // Only prodotto is optional. When it is absent, mProdotto is not assigned here and the
            // product step below depends on its current value.
            if (this.Parameters.Contains("prodotto"))
            {
                this.mProdotto = (String)this.Parameters["prodotto"].Value;
            }
            this.mDataRegistrazione = (DateTime)this.Parameters["dataRegistrazione"].Value;
            // These unboxing casts need exactly DateTime and bool values; any other boxed type
            // throws InvalidCastException.
            this.mDefaultTestaMovimento = (bool)this.Parameters["defaultTestaMovimento"].Value;

            //Imposto entity ed elaboro le informazioni
            this.FillCausaleMagazzinoResult();

            return this.mEntity;
        }

        #region private methods

        private void FillCausaleMagazzinoResult()
        {

            //Recupero le informazioni sulla causale magazzino utilizzando un EDI dedicato
            this.mEntity.CausaleMagazzino = Pellarex.Common.AlbeTorCommon.GetCausaliMagazzino(this.AlbeTor, this.mCausaleMagazzino);
            // Validity mirrors the reason lookup, but the steps below run whether or not it is
            // valid.
            this.mEntity.IsValid = this.mEntity.CausaleMagazzino.IsValid;
            // Header defaults (numbering and discounts) and row defaults (depots) are mutually
            // exclusive.
            if (mDefaultTestaMovimento)
            {
                //Recupero numerazione
                this.mEntity.NumerazioneDocumento = this.GetNumerazioneDocumento();
                //Numero sconti
                this.mEntity.NumeroSconti = this.GetNumeroSconti();
            }
            else
            {
                // Deposito di default per le righe del movimento
                if (!string.IsNullOrWhiteSpace(this.mEntity.CausaleMagazzino.Deposito1))
                {
                    // Each depot is looked up only when its code is non-blank; otherwise that
                    // property is left untouched.
                    this.mEntity.Deposito1 = Pellarex.Common.AlbeTorCommon.GetDeposito(this.AlbeTor, this.mEntity.CausaleMagazzino.Deposito1);
                }
                if (!string.IsNullOrWhiteSpace(this.mEntity.CausaleMagazzino.Deposito2))
                {
                    this.mEntity.Deposito2 = Pellarex.Common.AlbeTorCommon.GetDeposito(this.AlbeTor, this.mEntity.CausaleMagazzino.Deposito2);
                }
            }
            this.mEntity.TipoRipartizioneAnalitica = this.mEntity.CausaleMagazzino.TipoRipartizioneAnalitica;

            // Recupero i dati prodotto-articolo-chiave
            if (!string.IsNullOrWhiteSpace(mProdotto))
            {
                ProdottiArticoli info = Pellarex.Common.AlbeTorCommon.GetProdottiArticoli(this.AlbeTor, mProdotto);

                //Qualita dell'articolo, intesa come IdClasseCollaudo
                if (info.IsValid && !this.mEntity.CausaleMagazzino.IgnoraQualita)
                {
                    this.mEntity.IdClasseCollaudo = info.IdClasseCollaudo;
                }
            }
        }

        private NumerazioneDocumento GetNumerazioneDocumento()
        {
            // Numbering needs both a non-blank Bollettario and an increment other than Nessuno;
            // otherwise null is returned.
            if (!String.IsNullOrWhiteSpace(this.mEntity.CausaleMagazzino.Bollettario) && this.mEntity.CausaleMagazzino.IncrementaBollettario != TipoIncrementoBollettario.Nessuno)
            {
                NumerazioneDocumento lNumDocumento = null;
                //Se è specificato il bollettario procedo sulla base della descrizione del bollettario
                switch (this.mEntity.CausaleMagazzino.IncrementaBollettario)
                {
                    // Bolla numbers an outgoing document (BollaScarico, active cycle, sales
                    // register). Buono numbers an incoming one (BuonoCarico, passive cycle,
                    // purchase register). Any other increment value leaves the result null.
                    case TipoIncrementoBollettario.Bolla:
                        lNumDocumento = Pellarex.Common.AlbeTorCommon.GetNumerazioneDocumento(this.AlbeTor, TipologiaDocumento.BollaScarico, this.mDataRegistrazione, TipoFamigliaDocumento.CicloAttivo, TipoRegistro.Vendite, this.mEntity.CausaleMagazzino.Bollettario);
                        break;
                    case TipoIncrementoBollettario.Buono:
                        lNumDocumento = Pellarex.Common.AlbeTorCommon.GetNumerazioneDocumento(this.AlbeTor, TipologiaDocumento.BuonoCarico, this.mDataRegistrazione, TipoFamigliaDocumento.CicloPassivo, TipoRegistro.Acquisti, this.mEntity.CausaleMagazzino.Bollettario);
                        break;
                }
                return lNumDocumento;
            }
            return null;
        }

        private Int16 GetNumeroSconti()
        {
            Int16 numeroSconti = 0;
            // Cliente reads the sales discount count and Fornitore the purchase one. Nessuna gets
            // a fixed 4, and any other counterparty type keeps 0.
            switch (this.mEntity.CausaleMagazzino.TipoControparte)
            {
                case TipoAnagraficaOperativa.Cliente:
                    numeroSconti = Pellarex.Common.AlbeTorCommon.GetParametriAziendaVendite(this.AlbeTor).NumeroScontiVendita;
                    break;
                case TipoAnagraficaOperativa.Fornitore:
                    numeroSconti = Pellarex.Common.AlbeTorCommon.GetParametriAziendaAcquisti(this.AlbeTor).NumeroScontiAcquisto;
                    break;
                case TipoAnagraficaOperativa.Nessuna:
                    numeroSconti = 4;
                    break;
            }
            return numeroSconti;
        }

        #endregion

    }
}
