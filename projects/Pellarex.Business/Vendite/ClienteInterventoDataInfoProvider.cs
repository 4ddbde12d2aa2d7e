/*
 * Makes the inherited customer-data provider produce ClienteInterventoResult objects with
 * ClienteParamEntity parameters. When default customer data is filled, it looks up the customer's
 * CondizioneGeneraleFornitura by its code. Depending on two flags on that condition, it builds up
 * to two sales document lines whose articles come from the CRM parameters. Each line is turned
 * into a result through AlbeTorVendite.GetRigaDocumentoVenditaResult, using the current document's
 * dates, type, properties and exchange data.
 */
using System;
using Pellarex.Entity;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    public class ClienteInterventoDataInfoProvider : ClienteDataInfoProvider
    {
        /// <summary>
        /// Ignores EDIName and returns the same type for every name.
        /// </summary>
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ClienteInterventoResult);
        }

        /// <summary>
        /// Ignores ediName, so every entity gets ClienteParamEntity parameters.
        /// </summary>
        protected override Type GetGenericParameterType(string ediName)
        {
            return typeof(ClienteParamEntity);
        }

        /// <summary>
        /// Only delegates to the base and adds no behaviour of its own.
        /// </summary>
        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            return base.CreateEDI(entityName);
        }

        /// <summary>
        /// FillDefaultAnagraficaCliente dereferences as-casts of clienteResult to this type
        /// directly, so the result must be a ClienteInterventoResult.
        /// </summary>
        protected override ControparteResult CreateEntityInstance()
        {
            return new ClienteInterventoResult();
        }

        protected override void FillDefaultAnagrafica(GenericParamEntity entityEDI)
        {
            base.FillDefaultAnagrafica(entityEDI);
        }

        /// <summary>
        /// The base filling runs first, and the extra lines are added only after it.
        /// </summary>
        protected override void FillDefaultAnagraficaCliente(ClienteResult clienteResult, ClienteParamEntity parametri)
        {
            base.FillDefaultAnagraficaCliente(clienteResult, parametri);

            // A null or whitespace condition code skips the lookup, so CondizioneGeneraleFornitura
            // and both lines stay unset.
            if (!String.IsNullOrWhiteSpace(this.anagraficaCliente.CondizioneGeneraleFornitura))
            {
                (clienteResult as ClienteInterventoResult).CondizioneGeneraleFornitura = AlbeTorCommon.GetCondizioneGeneraleFornitura(this.AlbeTor, this.anagraficaCliente.CondizioneGeneraleFornitura);
                // If the lookup returns null, neither line is built.
                if ((clienteResult as ClienteInterventoResult).CondizioneGeneraleFornitura != null)
                {
                    // DirittoChiamata and DurataIntervento are checked independently, so both
                    // lines, one line or neither may be built.
                    if ((clienteResult as ClienteInterventoResult).CondizioneGeneraleFornitura.DirittoChiamata)
                    {
                        Pellarex.Common.ParametriCRM parametriCRM = AlbeTorCommon.GetParametriCRM(this.AlbeTor);
                        // The line is built only when the CRM parameters are valid and a service
                        // article is configured. Otherwise RigaDirittoChiamataResult is left as it
                        // was.
                        if (parametriCRM.IsValid && !string.IsNullOrWhiteSpace(parametriCRM.ServizioDirittoChiamata))
                        {
                            RigaDocumentoVenditeParamEntity rigaDirittoChiamataParam = new RigaDocumentoVenditeParamEntity();
                            rigaDirittoChiamataParam.Articolo = parametriCRM.ServizioDirittoChiamata;
                            // Each line is a text row with a quantity of exactly 1.
                            rigaDirittoChiamataParam.TipoRiga = TipoRigaDocumento.Testo;
                            rigaDirittoChiamataParam.Quantita = 1.0M;
                            rigaDirittoChiamataParam.IdAnagrafica = this.anagraficaCliente.IdAnagrafica;
                            rigaDirittoChiamataParam.DataRegistrazione = parametri.DataRegistrazione;
                            rigaDirittoChiamataParam.DataDocumento = parametri.DataDocumento;
                            rigaDirittoChiamataParam.TipoDocumento = parametri.TipoDocumento;
                            rigaDirittoChiamataParam.Proprieta = parametri.Proprieta;
                            rigaDirittoChiamataParam.TipoFamiglia = Enum.TipoFamigliaDocumento.CicloAttivo;
                            rigaDirittoChiamataParam.TipoAnagrafica = Enum.TipoAnagrafica.Cliente;
                            rigaDirittoChiamataParam.CambioDocumentoEDI = parametri.CambioDocumentoEDI;
                            // The list date reuses the document date. The currency is read through
                            // CambioDocumentoEDI.ValutaDocumento, so both must be non-null here.
                            rigaDirittoChiamataParam.DataListino = parametri.DataDocumento;
                            rigaDirittoChiamataParam.Divisa = parametri.CambioDocumentoEDI.ValutaDocumento.Divisa;

                            (clienteResult as ClienteInterventoResult).RigaDirittoChiamataResult = Vendite.AlbeTorVendite.GetRigaDocumentoVenditaResult(this.AlbeTor, rigaDirittoChiamataParam);
                        }
                    }
                    // The CRM parameters are fetched again here rather than shared with the first
                    // branch.
                    if ((clienteResult as ClienteInterventoResult).CondizioneGeneraleFornitura.DurataIntervento)
                    {
                        Pellarex.Common.ParametriCRM parametriCRM = AlbeTorCommon.GetParametriCRM(this.AlbeTor);
                        // Same guard as the first line, but it checks ServizioIntervento and
                        // leaves RigaDurataInterventoResult unchanged when the guard fails.
                        if (parametriCRM.IsValid && !string.IsNullOrWhiteSpace(parametriCRM.ServizioIntervento))
                        {
                            // This block mirrors the first one field for field and differs only in
                            // the article and the target property. A change to any shared field
                            // has to be made in both blocks.
                            RigaDocumentoVenditeParamEntity rigaInterventoParam = new RigaDocumentoVenditeParamEntity();
                            rigaInterventoParam.Articolo = parametriCRM.ServizioIntervento;
                            rigaInterventoParam.TipoRiga = TipoRigaDocumento.Testo;
                            rigaInterventoParam.Quantita = 1.0M;
                            rigaInterventoParam.IdAnagrafica = this.anagraficaCliente.IdAnagrafica;
                            rigaInterventoParam.DataRegistrazione = parametri.DataRegistrazione;
                            rigaInterventoParam.DataDocumento = parametri.DataDocumento;
                            rigaInterventoParam.TipoDocumento = parametri.TipoDocumento;
                            rigaInterventoParam.Proprieta = parametri.Proprieta;
                            rigaInterventoParam.TipoFamiglia = Enum.TipoFamigliaDocumento.CicloAttivo;
                            rigaInterventoParam.TipoAnagrafica = Enum.TipoAnagrafica.Cliente;
                            rigaInterventoParam.CambioDocumentoEDI = parametri.CambioDocumentoEDI;
                            rigaInterventoParam.DataListino = parametri.DataDocumento;
                            rigaInterventoParam.Divisa = parametri.CambioDocumentoEDI.ValutaDocumento.Divisa;

                            (clienteResult as ClienteInterventoResult).RigaDurataInterventoResult = Vendite.AlbeTorVendite.GetRigaDocumentoVenditaResult(this.AlbeTor, rigaInterventoParam);
                        }
                    }
                }
            }
        }
    }
}
