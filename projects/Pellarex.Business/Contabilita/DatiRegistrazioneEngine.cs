/*
 * Fills the registration header for an automatic entry: dates, sezionale, ownership code, causale,
 * comment and fiscal year. With no linked prima nota, the values come from the parameter date, the
 * company accounting parameters and the data layer's comment. Otherwise GetDatiPrimaNotaCollegata
 * loads each of these fields from the linked entry. The Confirm action only returns an empty
 * result.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Contabilita
{
    public class DatiRegistrazioneEngine : ModalEngineBase
    {

        protected DatiRegistrazioneEngine(string itemName) : base(itemName)
        {
        }

        protected DatiRegistrazioneEntity Entity
        {
            get
            {
                return mEntity as DatiRegistrazioneEntity; //"enveloppe" generico dell'itemProcedure
            }
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            if (param != null)
            {
                DatiRegistrazioneParamEntity datiRegPE = param as DatiRegistrazioneParamEntity;

                // Zero means there is no linked prima nota, so both dates fall back to
                // DataDefault.
                if (datiRegPE.IdPrimaNotaCollegata == 0)
                {
                    Entity.DataRegistrazione = datiRegPE.DataDefault;
                    Entity.DataCompetenzaContabile = datiRegPE.DataDefault;

                    var pac = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
                    Entity.SezionaleRegistrazioni = pac.SezionaleRegistrazioni;
                    Entity.CodProprietaRegistrazioni = pac.CodProprietaRegistrazioni;
                    Entity.CausaleRegAutomatica = pac.CausaleRegAutomatica;

                    // The fiscal year is derived from the registration date, so it has to be set
                    // after DataRegistrazione.
                    Entity.CodEsercizio = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazione).CodiceEsercizio;

                    var ContabilitaDL = CreateDataLayer<ContabilitaDataLayer>("ContabilitaDataLayer");
                    // The comment depends on the VAT settlement type, the quarterly flag, the year
                    // and the period taken from the parameter.
                    Entity.CommentoRegAutomatica = ContabilitaDL.GetCommentoRegistrazione(datiRegPE.TipoLiquidazioneIva, datiRegPE.Trimestrale, datiRegPE.Anno, datiRegPE.Periodo);
                }
                else
                {
                    GetDatiPrimaNotaCollegata(datiRegPE);
                }
            }
            return mEntity;
        }

        /// <summary>
        /// Reads the six header values through the out parameters of GetDatiPrimaNotaAutomaticaIva.
        /// It passes the link id, the default date and the same settlement data used for the
        /// default comment, then copies the results onto the entity.
        /// </summary>
        private void GetDatiPrimaNotaCollegata(DatiRegistrazioneParamEntity datiRegistrazionePE)
        {
            var ContabilitaDL = CreateDataLayer<ContabilitaDataLayer>("ContabilitaDataLayer");

            // These starting values are overwritten by the out arguments of the call below.
            DateTime dataReg = DBHelper.NullDateValue;
            DateTime dataCompetenza = DBHelper.NullDateValue;
            string sezionale = string.Empty;
            string proprieta = string.Empty;
            string commento = string.Empty;
            string causale = string.Empty;

            ContabilitaDL.GetDatiPrimaNotaAutomaticaIva(datiRegistrazionePE.IdPrimaNotaCollegata,
                                                        datiRegistrazionePE.DataDefault,
                                                        datiRegistrazionePE.TipoLiquidazioneIva,
                                                        datiRegistrazionePE.Trimestrale,
                                                        datiRegistrazionePE.Anno,
                                                        datiRegistrazionePE.Periodo,
                                                        out dataReg, out dataCompetenza, out sezionale, out proprieta, out commento, out causale);

            Entity.DataRegistrazione = dataReg;
            Entity.DataCompetenzaContabile = dataCompetenza;
            Entity.SezionaleRegistrazioni = sezionale;
            Entity.CodProprietaRegistrazioni = proprieta;
            Entity.CommentoRegAutomatica = commento;
            Entity.CausaleRegAutomatica = causale;

            // The fiscal year is recomputed from the date just loaded, so CodEsercizio matches the
            // linked registration rather than DataDefault.
            Entity.CodEsercizio = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazione).CodiceEsercizio;
        }

        /// <summary>
        /// Only "Confirm" yields a result; any other action name returns null.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity ret = null;

            if (actionName == "Confirm")
            {
                ret = Confirm();
            }

            return ret;
        }

        private ResultEntity Confirm()
        {
            return new ResultEntity();
        }
    }
}
