using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Operativi;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Pellarex.Vendite
{
    /// <summary>
    /// <para>Provider per ottenere la EDI RigheDetrattoResult</para>
    /// </summary>
    public class RigheDetrattoResultDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// Metodo da ridefinire per stabilire il tipo della EDI da creare associandola
        /// al nome della EDI
        /// </summary>
        /// <param name="EDIName">Label con il nome della EDI</param>
        /// <returns>Type della EDI da creare.</returns>
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof(RigheDetrattoResult);
        }

        /// <summary>
        /// Ridefinito
        /// </summary>
        /// <param name="ediName">nome della EDI</param>
        /// <returns>Type del parametro generico da usare</returns>
        protected override System.Type GetGenericParameterType(string ediName)
        {
            return typeof(GeneraRigheDetrattoParamEntity);
        }

        /// <summary>
        /// Metodo da ridefinire per associare alla stringa del nome della EDI, che si
        /// vuole recuperare, il metodo della factory che si occupa di restituire
        /// l'entità.
        /// </summary>
        /// <param name="ediName">Label con il nome della EDI</param>
        /// <returns>Instanza della EntityDataInfoBase che conterrà i dati di risposta.</returns>
        protected override EntityDataInfoBase CreateEDI(string ediName)
        {
            RigheDetrattoResult righeDetrattoResult = new RigheDetrattoResult();
            GeneraRigheDetrattoParamEntity generaRigheDetrattoParamEntity = EDIParam as GeneraRigheDetrattoParamEntity;

            #region Gestione di eventuali righe prepagati accorpati

            // Deduction rows are merged per prepaid service, summing Importo and ImportoVB, so
            // each service yields at most one deduction line. The query is deferred and runs when
            // the loop below enumerates it.
            IEnumerable<RigaPrepagato> righePrepagatiDaDetrarre = generaRigheDetrattoParamEntity.RighePrepagatiDetratto.GroupBy(righe => righe.ServizioPrepagato).Select(accorpamento =>
                                                                      new RigaPrepagato()
                                                                      {
                                                                          ServizioPrepagato = accorpamento.Key,
                                                                          Importo = accorpamento.Sum(a => a.Importo),
                                                                          ImportoVB = accorpamento.Sum(a => a.ImportoVB)
                                                                      });

            List<RigaPrepagato> righeAccorpatePrepagati = new List<RigaPrepagato>();

            // Only for BuonoNonEmesso is this list filled; for any other type it stays empty and
            // the correction on amounts already deducted is skipped.
            if (generaRigheDetrattoParamEntity.TipoDocumentoPrepagati == TipoOrdinePrepagati.BuonoNonEmesso)
            {
                // Nel caso dei buoni non emessi non viene fatto lo sgancio sul singolo buono
                IEnumerable<RigaPrepagato> righeAccorpate = generaRigheDetrattoParamEntity.RighePrepagati.GroupBy(righe => righe.ServizioPrepagato).Select(accorpamento =>
                                                                      new RigaPrepagato()
                                                                      {
                                                                          ServizioPrepagato = accorpamento.Key,
                                                                          Importo = accorpamento.Sum(a => a.Importo),
                                                                          ImportoVB = accorpamento.Sum(a => a.ImportoVB)
                                                                      });

                righeAccorpatePrepagati.AddRange(righeAccorpate.ToList());
            }
            #endregion
            #region Anticipi già detratti
            StringBuilder anticipiSelect = new StringBuilder();

            // Recupero la connessione
            DataDB db = DataDBFactory.DBCreate();

            anticipiSelect.Append("SELECT ServizioPrepagato, IdAnagrafica, CodDivisa, ");
            // For credit notes the absolute values are summed, so the deducted total is positive
            // whatever the stored sign: rows of -30 and -20 give 50.
            if (generaRigheDetrattoParamEntity.TipoDocumento == TipologiaDocumento.NotaDiCreditoEmessa)
            {
                anticipiSelect.Append("Sum(Abs(Importo)) AS Importo ");
            }
            else
            {
                anticipiSelect.Append("Sum(Importo) AS Importo ");
            }

            anticipiSelect.Append("FROM ATTDocAnticipi ");

            DataParameter dataParameter = new DataParameter("@IdDocumento", Pellarex.EstroAF.DataType.Int, generaRigheDetrattoParamEntity.IdDocumento);
            // When IdDocumento is zero no filter is added and the advances of every document are
            // counted; the parameter is passed anyway and left unused.
            if (generaRigheDetrattoParamEntity.IdDocumento != 0)
            {
                // Evito di prendere in considerazione tutto il documento che sto generando.
                anticipiSelect.Append("WHERE IdDoc <> @IdDocumento ");
            }


            // Grouping leaves at most one row per service, customer and currency, which is why
            // FirstOrDefault below finds the single match. All customers are read here and
            // filtered in memory.
            anticipiSelect.Append("GROUP BY ServizioPrepagato, IdAnagrafica, CodDivisa ");

            List<RigaAnticipi> righeAnticipi = db.ExecuteRead<List<RigaAnticipi>>(anticipiSelect.ToString(), dataParameter);
            #endregion

            #region Creo le righe articolo da utilizzare per il detratto

            foreach (var riga in righePrepagatiDaDetrarre)
            {
                ProdottiServizi servizio = AlbeTorCommon.GetProdottiServizi(AlbeTor, riga.ServizioPrepagato);

                RigaDocumentoVenditeParamEntity rigaParam = new RigaDocumentoVenditeParamEntity();
                // A prepaid service without ServizioDetratto produces no deduction line.
                if (string.IsNullOrWhiteSpace(servizio.ServizioDetratto) == false)
                {
                    rigaParam.Articolo = servizio.ServizioDetratto;
                    rigaParam.TipoRiga = TipoRigaDocumento.Servizio;
                    rigaParam.Quantita = 1M;
                    rigaParam.IdAnagrafica = generaRigheDetrattoParamEntity.IdAnagrafica;
                    rigaParam.DataRegistrazione = generaRigheDetrattoParamEntity.DataRegistrazione;
                    rigaParam.DataDocumento = generaRigheDetrattoParamEntity.DataDocumento;
                    rigaParam.ContoContabile = servizio.ContoPrepagato;
                    rigaParam.TipoFamiglia = UtilityGestionale.TipoFamiglia(generaRigheDetrattoParamEntity.TipoDocumento);
                    rigaParam.Proprieta = generaRigheDetrattoParamEntity.Proprieta;
                    rigaParam.TipoAnagrafica = TipoAnagrafica.Cliente;

                    // Falls back to the company-level prepaid account when the service has none.
                    if (string.IsNullOrWhiteSpace(rigaParam.ContoContabile))
                    {
                        ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(base.AlbeTor);
                        rigaParam.ContoContabile = parametriAzienda.ContoPrepagato;
                    }

                    // Price and discounts come from the standard sales row. When neither branch
                    // below overwrites ValoreUnitario, the returned price is kept and the row is
                    // added if that price is non-zero.
                    RigaDocumentoVenditaResult rigaResult = AlbeTorVendite.GetRigaDocumentoVenditaResult(AlbeTor, rigaParam);

                    // Bisogna sottrarre ciò che è stato scalato con i documenti precedenti. In funzione se è una nota di credito o una fattura/ddt
                    decimal anticipiScalati = 0;
                    // Matches the customer and currency of the document being generated; no match
                    // leaves the deducted amount at zero.
                    RigaAnticipi anticipoScalato = righeAnticipi.Where(a => a.IdAnagrafica == generaRigheDetrattoParamEntity.IdAnagrafica &&
                                                                            a.ServizioPrepagato == riga.ServizioPrepagato &&
                                                                            a.CodDivisa == generaRigheDetrattoParamEntity.Divisa).FirstOrDefault();
                    if (anticipoScalato != null)
                    {
                        anticipiScalati = anticipoScalato.Importo;
                    }

                    // Prima di calcolare devo escludere la riga dalla somma riliquidata della riga di anticipi.
                    if (righeAccorpatePrepagati.Count > 0)
                    {
                        RigaPrepagato rigaDaScalare = righeAccorpatePrepagati.Where(a => a.ServizioPrepagato == riga.ServizioPrepagato).FirstOrDefault();
                        if (rigaDaScalare != null)
                        {
                            // For documents other than credit notes, the merged amount of the same
                            // service is added to what was already deducted; for credit notes it
                            // is subtracted.
                            if (generaRigheDetrattoParamEntity.TipoDocumento != TipologiaDocumento.NotaDiCreditoEmessa)
                            {
                                anticipiScalati += rigaDaScalare.Importo;
                            }
                            else
                            {
                                anticipiScalati -= rigaDaScalare.Importo;
                            }
                        }
                    }

                    if (generaRigheDetrattoParamEntity.TipoDocumento == TipologiaDocumento.NotaDiCreditoEmessa &&
                        generaRigheDetrattoParamEntity.TipoDocumentoPrepagati == TipoOrdinePrepagati.ConfermaRicevuta)
                    {
                        // Quando il documento generato è una nota di credito e si sta detraendo solo la riga dei prepagati
                        // contenuta nella riga di conferma deve essere riliquidato in ogni caso.
                        rigaResult.PrezziProdotto.ValoreUnitario = -1M * riga.Importo;
                    }
                    else if (anticipiScalati != 0M)
                    {
                        // The deduction is the smaller of the line amount and the advances already
                        // deducted, negated: with Importo 100, advances of 40 give -40 and
                        // advances of 150 give -100.
                        if (anticipiScalati >= riga.Importo)
                        {
                            rigaResult.PrezziProdotto.ValoreUnitario = -1M * riga.Importo;
                        }
                        else
                        {
                            rigaResult.PrezziProdotto.ValoreUnitario = -1M * anticipiScalati;
                        }
                    }

                    // A zero unit value means nothing to deduct, so the row is dropped. Discounts
                    // are cleared so the line amount equals the negated value set above.
                    if (rigaResult.PrezziProdotto.ValoreUnitario != 0)
                    {
                        rigaResult.PrezziProdotto.Sconto1 = 0M;
                        rigaResult.PrezziProdotto.Sconto2 = 0M;
                        rigaResult.PrezziProdotto.Sconto3 = 0M;
                        rigaResult.PrezziProdotto.Sconto4 = 0M;
                        rigaResult.PrezziProdotto.ImportoSconto = 0M;

                        rigaResult.ServizioPrepagato = riga.ServizioPrepagato;

                        righeDetrattoResult.RigheDetratto.Add(rigaResult);
                    }
                }
            }
            #endregion
            // The list is empty when no service has a deduction to apply.
            return righeDetrattoResult;
        }
    }

    /// <summary>
    /// Entità che rappresenta gli anticipi già detratti, raggruppati per
    /// servizio prepagato, anagrafica e divisa
    /// </summary>
    public class RigaAnticipi : AbstractUpdatableEntity
    {
        /// <summary>
        /// Proprietà ServizioPrepagato
        /// </summary>
        [Column(Name = "ServizioPrepagato")]
        public string ServizioPrepagato { get; set; }

        /// <summary>
        /// Proprietà Importo
        /// </summary>
        [Column(Name = "Importo")]
        public decimal Importo { get; set; }

        /// <summary>
        /// Proprietà IdAnagrafica
        /// </summary>
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica { get; set; }


        /// <summary>
        /// Proprietà CodDivisa
        /// </summary>
        [Column(Name = "CodDivisa")]
        public string CodDivisa { get; set; }

    }

}
