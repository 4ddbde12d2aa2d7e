/*
 * Fills in agent details and CONAI values while sales documents are generated from packing lists.
 * CompilaDettaglioAgenti reads the agent rows tied to the simulation's detail rows into the shared
 * mDettaglioAgenti field. ImpostaCONAI aligns a sales line's CONAI quantity, exemption percentage
 * and contribution amount with its picking billing line. RigaEvasioneDocumentiDaPacking extends a
 * fulfilment row with packing document and row keys.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Agenti;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Data;
using Pellarex.EstroAF.Engines;
using Pellarex.Fido;
using Pellarex.Magazzino;
using Pellarex.Operativi;
using Pellarex.Acquisti;
using Pellarex.Tabelle;

#endregion

namespace Pellarex.Vendite
{
    public partial class GenerazioneDocumentiDaPackingListEngine : WizardEngineBase
    {
        private void CompilaDettaglioAgenti(DocumentoVenditaEntity entityDestinazione, DataRow rigaSimulazione)
        {
            StringBuilder query = new StringBuilder();

            DataDB dataBase = DataDBFactory.DBCreate();

            //compilo dettaglio agenti
            query.Remove(0, query.Length);
            // NrRiga exposes the simulation row's link to the source line, and DISTINCT drops
            // repeated rows the joins can produce.
            query.AppendFormat("SELECT DISTINCT ATTDocRigheAgenti.*, STDAnagrafiche.RagioneSociale, {0}.IdRigaLinkDoc AS NrRiga ", Entity.Simulazione.Slave.TableName);
            query.AppendFormat("FROM {0} ", Entity.Simulazione.Slave.TableName);
            // Each simulation detail row matches the agent rows of the source line it links to,
            // through the same IdDoc and IdRigaLinkDoc equal to IdRiga.
            query.AppendFormat("INNER JOIN ATTDocRigheAgenti ON {0}.IdDoc = ATTDocRigheAgenti.IdDoc AND {0}.IdRigaLinkDoc = ATTDocRigheAgenti.IdRiga ", Entity.Simulazione.Slave.TableName + " ");
            query.AppendFormat("INNER JOIN STDAnagrafiche ON ATTDocRigheAgenti.IdAnagrafica = STDAnagrafiche.IdAnagrafica ");
            // The parameter value is read from the simulation row, so only that relation's lines
            // are returned.
            query.Append("WHERE IdDocRelationInfo = @IdDocRelationInfo");

            // Result rows are mapped into RigaDettaglioAgenti items, and the field is replaced on
            // every call rather than appended to.
            mDettaglioAgenti = dataBase.ExecuteRead<List<RigaDettaglioAgenti>>(query.ToString()
                                                                    , new DataParameter("@IdDocRelationInfo", DataType.Int, DataTableHelper.GetField<int>(rigaSimulazione, "IdDocRelationInfo"))
                                                                    );
        }

        private void ImpostaCONAI(RigaDocumentoVendita riga, RigaDocumentoPicking rigaFatturazione)
        {
            // Taxable quantity is net weight less the exempt share: weight 200 with 25% exemption
            // gives 200 / 100 * 75 = 150. It is set only when both the billing line and its party
            // are subject.
            if (rigaFatturazione.FlagSoggettoConaiAnagrafico && rigaFatturazione.SoggettoConai)
            {
                //Riga soggetta a conai 
                riga.QuantitaConai = riga.PesoNetto / 100 * (100 - riga.PercentualeEsenzioneConai);
            }

            // Only lines that already carry an exemption enter here. If the billing line or its
            // party is not subject, the line's CONAI values are cleared. Then the exemption is set
            // to the billing line's percentage.
            if (riga.PercentualeEsenzioneConai != Decimal.Zero)
            {
                //Riga esente conai
                if (rigaFatturazione.FlagSoggettoConaiAnagrafico == false || rigaFatturazione.SoggettoConai == false)
                {
                    riga.PercentualeEsenzioneConai = Decimal.Zero;
                    riga.QuantitaConai = Decimal.Zero;
                    riga.ImportoContributoConaiTONEURO = Decimal.Zero;
                }

                if (riga.PercentualeEsenzioneConai != rigaFatturazione.PercentualeEsenzioneConai)
                {
                    riga.PercentualeEsenzioneConai = rigaFatturazione.PercentualeEsenzioneConai;
                }
            }

            // The contribution amount is copied only when both subject flags are set; otherwise
            // the line keeps its current value unless it was cleared above.
            if (rigaFatturazione.FlagSoggettoConaiAnagrafico && rigaFatturazione.SoggettoConai)
            {
                //Riga soggetta a conai 
                if (riga.ImportoContributoConaiTONEURO != rigaFatturazione.MAGImportoContributoConaiTONEURO)
                {
                    riga.ImportoContributoConaiTONEURO = rigaFatturazione.MAGImportoContributoConaiTONEURO;
                }
            }
        }
    }

    /// <summary>
    /// The two keys bind to the IdDocPacking and IdRigaPacking columns and record which packing
    /// document and row the fulfilment row came from.
    /// </summary>
    public class RigaEvasioneDocumentiDaPacking : RigaEvasioneDocumenti
    {
        [Pellarex.EstroAF.ColumnAttribute(Name = "IdDocPacking")]
        public int IdDocPacking { get; set; }
        [Pellarex.EstroAF.ColumnAttribute(Name = "IdRigaPacking")]
        public int IdRigaPacking { get; set; }
    }
}
