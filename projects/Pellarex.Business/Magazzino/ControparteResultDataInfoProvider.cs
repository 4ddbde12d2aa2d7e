/*
 * Resolves a warehouse counterparty, customer or supplier, by type and registry id into a
 * ControparteMagazzinoResult. CreateEDI stores tipoControparte and idAnagrafica in fields before
 * FillControparteMagazzinoResult reads them. The fill step loads the registry record through
 * AlbeTorCommon and copies category and related data. It also asks AnagraficheDataLayer for a
 * block message. Only Cliente and Fornitore are handled, and IsValid is set only when their record
 * is valid.
 */
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
    public class ControparteResultDataInfoProvider : EntityDataInfoProviderBase
    {
        private TipoControparte mTipoControparte;
        private Int32 mIdAnagrafica;
        /// <summary>
        /// One instance per provider, filled and returned by every CreateEDI call.
        /// </summary>
        private ControparteMagazzinoResult mEntityInstance = new ControparteMagazzinoResult();

        protected override Type GetEDIType(String EDIName)
        {
            return typeof(ControparteMagazzinoResult);
        }

        protected override Type GetGenericParameterType(String ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(String entityName)
        {
            //Valorizzo i parametri in ingresso
            this.mTipoControparte = (TipoControparte)this.Parameters["tipoControparte"].Value;
            this.mIdAnagrafica = (Int32)this.Parameters["idAnagrafica"].Value;

            //Imposto entity ed elaboro le informazioni
            this.FillControparteMagazzinoResult();

            return this.mEntityInstance;
        }

        #region private methods

        private void FillControparteMagazzinoResult()
        {
            MessageItem mMessaggioBlocco = null;
            // Any type other than Cliente or Fornitore leaves the instance unchanged.
            switch (this.mTipoControparte)
            {
                case TipoControparte.Cliente:
                    AnagraficaCliente info = Pellarex.Common.AlbeTorCommon.GetAnagraficaCliente(AlbeTor, mIdAnagrafica);

                    if (info.IsValid)
                    {
                        this.mEntityInstance.Categoria = info.Categoria;
                        this.mEntityInstance.CondizionePagamento = info.CondizionePagamento;

                        // The && short-circuits, so the analytics company parameters are read only
                        // when the Analitica module is licensed. The business unit is copied only
                        // if GestisciUnitaBusiness is also true.
                        if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica) && Pellarex.Common.AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor).GestisciUnitaBusiness == true)
                        {
                            this.mEntityInstance.UnitaBusiness = info.CodUnitaBusiness;
                        }

                        // Controllo se la controparte è bloccata.
                        // Se si ottengo il messaggio di blocco
                        mMessaggioBlocco = CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer").CheckClienteBloccato(mIdAnagrafica, info.RagioneSociale, info.NumeroBlocco, info.TipoUltimoSollecito, true);
                        // Stored as returned by the block check, which also receives the last
                        // reminder type for customers only.
                        this.mEntityInstance.MessaggioBlocco = mMessaggioBlocco;

                        this.mEntityInstance.IsValid = true;
                    }
                    break;
                case TipoControparte.Fornitore:
                    AnagraficaFornitore infoFornitore = Pellarex.Common.AlbeTorCommon.GetAnagraficaFornitore(AlbeTor, mIdAnagrafica);
                    if (infoFornitore.IsValid)
                    {
                        this.mEntityInstance.Categoria = infoFornitore.Categoria;

                        // Controllo se il fornitore è bloccato
                        // Se si ottengo il messaggio di blocco
                        mMessaggioBlocco = CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer").CheckFornitoreBloccato(mIdAnagrafica, infoFornitore.RagioneSociale, infoFornitore.NumeroBlocco, true);
                        this.mEntityInstance.MessaggioBlocco = mMessaggioBlocco;

                        // IsValid becomes true only here and in the customer branch; an invalid
                        // record leaves the defaults of the instance as they were.
                        this.mEntityInstance.IsValid = true;
                    }
                    break;
            }
        }

        #endregion
    }
}
