/*
 * Generates the service rows that go with RAEE articles on a document. For each requested row, the
 * article's records in MAGArticoliRAEE are read, and each record names up to four service codes in
 * columns CodServizio1 to CodServizio4. Each code found in the article master becomes a full
 * document row, built through AlbeTorOperativo from parameters copied off the request and the
 * source row. Rows are collected in mEntityInstanceArray in request order and returned as an
 * array. The row factory and parameter builders are virtual, so derived providers can change how a
 * row is parameterized and built.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using Pellarex.Enum;
using Pellarex.EstroAF;

using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;

using Pellarex.Common;
using Pellarex.Operativi;

namespace Pellarex.Operativi
{
    public class ContributiRAEEDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// Replaced on each CreateEDIArray call; its order is the order the rows are returned in.
        /// </summary>
        protected List<RigaDocumentoOperativoResult> mEntityInstanceArray;

        protected virtual IList CreateEntityInstanceArray() => new List<RigaDocumentoOperativoResult>();

        protected override Type GetEDIType(string EDIName) => typeof(RigaDocumentoOperativoResult);
        protected override Type GetGenericParameterType(string ediName) => typeof(GenerazioneRigheRaeeParamEntity);

        /// <summary>
        /// Looks the service code up in the article master; only whether a row comes back and its
        /// CodArt are used.
        /// </summary>
        private StringBuilder msqlServizi = new StringBuilder("SELECT CodArt, Descrizione, CostoStandard, CodUnMisBase, CodUnMisVend, CodUnMisAcq FROM MAGAnagraficaArticoli WHERE CodArt =  @codArt");
        /// <summary>
        /// Every RAEE record of the requested article is processed, so two records can yield up to
        /// eight rows.
        /// </summary>
        private StringBuilder msql = new StringBuilder("SELECT * FROM MAGArticoliRAEE WHERE CodArt = @codArt");

        protected override EntityDataInfoBase[] CreateEDIArray(string entityName)
        {
            // The list from CreateEntityInstanceArray is cast element by element and copied, so an
            // override must return items that are RigaDocumentoOperativoResult.
            this.mEntityInstanceArray = CreateEntityInstanceArray().Cast<RigaDocumentoOperativoResult>().ToList();

            GenerazioneRigheRaeeParamEntity parametri = (GenerazioneRigheRaeeParamEntity)EDIParam;

            // One DataDB from the factory serves every query in the loops below.
            DataDB db = DataDBFactory.DBCreate();

            DataTable dt;

            DataTable firstCodUms;

            foreach (GenerazioneRaeeDatiRigaParamEntity riga in parametri.DatiRighe)
            {
                dt = new DataTable();

                db.ExecuteRead(dt, msql.ToString(), new DataParameter("@codArt", DataType.String, riga.Articolo));
                foreach (DataRow rowRAEE in dt.Rows)
                {
                    // Service slots are numbered 1 to 4; for example, i = 2 reads column
                    // CodServizio2 of the RAEE record.
                    for(int i = 1; i <= 4; i++)
                    {
                        firstCodUms = new DataTable();

                        db.ExecuteRead(firstCodUms, msqlServizi.ToString(), new DataParameter("@codArt", DataType.String, DataTableHelper.GetField<string>(rowRAEE, $"CodServizio{i}")));

                        // A slot whose code finds no article is skipped without error, so each
                        // record yields from zero to four rows.
                        if (firstCodUms.Rows.Count != 0)
                        {
                            RigaDocumentoOperativoParamEntity paramRiga = GetParametri(parametri, riga, DataTableHelper.GetField<string>(firstCodUms.Rows[0], "CodArt"));

                            RigaDocumentoOperativoResult rigaDocRaee = GetRigaDocumentoResult(paramRiga);

                            // These values are set after the row is built, so they override
                            // whatever GetRigaDocumentoResult put in them; the row keeps the RAEE
                            // article it came from and the document row it links to.
                            rigaDocRaee.CodicePadreRaee = DataTableHelper.GetField<string>(rowRAEE, "CodArt");

                            rigaDocRaee.Quantita = riga.Quantita;

                            rigaDocRaee.RigaCollegata = riga.IdRigaDaCollegare;

                            rigaDocRaee.GeneraMovimentoAnaliticoCDC = riga.GeneraCDC;

                            rigaDocRaee.GeneraMovimentoAnaliticoCom = riga.GeneraCom;

                            this.mEntityInstanceArray.Add(rigaDocRaee);
                        }
                    }
                }
            }

            EntityDataInfoBase[] entityResultArray = this.mEntityInstanceArray.ToArray();

            return entityResultArray;
        }
        /// <summary>
        /// Delegates building the row to AlbeTorOperativo.GetRigaDocumentoResult with this
        /// provider's AlbeTor.
        /// </summary>
        protected virtual RigaDocumentoOperativoResult GetRigaDocumentoResult(RigaDocumentoOperativoParamEntity parametriRigaDocumentoResult)
        {
            return AlbeTorOperativo.GetRigaDocumentoResult(this.AlbeTor, parametriRigaDocumentoResult);
        }
        /// <summary>
        /// Header values such as document type, dates, counterpart, currency, exchange and
        /// discounts come from the request. Causals, warehouses, price list, unit and quantity come
        /// from the source row, and the article is the service code. Each row is typed as an
        /// article row and skips the availability calculation.
        /// </summary>
        protected virtual RigaDocumentoOperativoParamEntity GetParametri(GenerazioneRigheRaeeParamEntity parametri, GenerazioneRaeeDatiRigaParamEntity datoRiga, string articolo)
        {
            RigaDocumentoOperativoParamEntity paramRigaRAEE = GetRigaParametri();

            paramRigaRAEE.Articolo = articolo;

            paramRigaRAEE.TipoDocumento = parametri.TipoDocumento;

            paramRigaRAEE.Causale1 = datoRiga.Causale1;

            paramRigaRAEE.Deposito1 = datoRiga.Deposito1;

            paramRigaRAEE.Causale2 = datoRiga.Causale2;

            paramRigaRAEE.Deposito2 = datoRiga.Deposito2;

            paramRigaRAEE.TipoAnagrafica = parametri.TipoAnagrafica;

            paramRigaRAEE.DataRegistrazione = parametri.DataRegistrazione;

            paramRigaRAEE.DataDocumento = parametri.DataDocumento;

            paramRigaRAEE.DataCompetenza = parametri.DataCompetenza;

            paramRigaRAEE.IdAnagrafica = parametri.IdAnagrafica;

            paramRigaRAEE.IdListino = datoRiga.IdListino;

            paramRigaRAEE.Proprieta = parametri.Proprieta;

            paramRigaRAEE.Divisa = parametri.Divisa;

            paramRigaRAEE.CambioDocumentoEDI = parametri.CambioDocumentoEDI;

            paramRigaRAEE.UnitaMisura = datoRiga.UnitaDiMisura;

            paramRigaRAEE.Quantita = datoRiga.Quantita;

            paramRigaRAEE.TipoFamiglia = parametri.TipoFamiglia;

            paramRigaRAEE.TipoRiga = TipoRigaDocumento.Articolo;

            paramRigaRAEE.CalcolaDisponibile = false;

            paramRigaRAEE.QuadraImpostaInValuta = parametri.QuadraImpostaInValuta;

            paramRigaRAEE.CambioDocumentoEDI = parametri.CambioDocumentoEDI;

            paramRigaRAEE.NoScontoSuOmaggio = parametri.NoScontoSuOmaggio;

            paramRigaRAEE.IdListino = datoRiga.IdListino;

            paramRigaRAEE.NumeroSconti = parametri.NumeroSconti;

            return paramRigaRAEE;
        }
        /// <summary>
        /// Overridable factory, so a derived provider can start from a derived parameter entity.
        /// </summary>
        protected virtual RigaDocumentoOperativoParamEntity GetRigaParametri()
        {
            return new RigaDocumentoOperativoParamEntity();
        }
    }
}
