/*
 * Extends the common production order row entity with the data a progress row needs. The base
 * provider builds the row, and its values are copied into a RigaAvanzamentoOrdineProduzioneResult.
 * The copy is then completed with the article's available quantity, the next material sequence
 * number, and the first warehouse reason taken from the raw-material unload reason; all fields of
 * the second reason and deposit are cleared. Finally, any existing material details for the row
 * are deleted from the table named in the parameters.
 */
using System;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.Magazzino;
using Pellarex.Enum;

namespace Pellarex.Produzione
{
    /// <summary>
    /// DataInfoProvider comune a tutti gli ordini di produzione
    /// </summary>
	public class RigaAvanzamentoOrdineProduzioneDataInfoProvider : RigaDocumentoOrdineProduzioneDataInfoProvider
    {
		/// <summary>
		/// The entity returned to the caller, filled after the base values have been copied into
		/// it.
		/// </summary>
		private RigaAvanzamentoOrdineProduzioneResult mEntityInstance;
        private RigaAvanzamentoOrdineProduzioneParamEntity rigaOrdineProduzioneParamEntity;

        protected override Type GetEDIType(string EDIName)
        {
            return typeof(RigaAvanzamentoOrdineProduzioneResult);
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // The base provider produces the common row, and its values are copied into the
            // progress-specific type, which is the one GetEDIType reports.
            var rigaOrdineProduzioneResult = base.CreateEDI(entityName);
            mEntityInstance = new RigaAvanzamentoOrdineProduzioneResult();

            EntityMapper.Copy(rigaOrdineProduzioneResult, mEntityInstance);
            // A direct cast, so a parameter of another type throws InvalidCastException here.
            rigaOrdineProduzioneParamEntity = (RigaAvanzamentoOrdineProduzioneParamEntity)EDIParam;

            FillRigaOrdineProduzioneResult();

            return mEntityInstance;
        }

        private void FillRigaOrdineProduzioneResult()
        {
            var articoloMagazzinoDataLayer = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");

            mEntityInstance.QuantitaDisponibile = articoloMagazzinoDataLayer.GetDisponibile(rigaOrdineProduzioneParamEntity.Articolo, rigaOrdineProduzioneParamEntity.Deposito, rigaOrdineProduzioneParamEntity.DataRegistrazione);

            var db = DataDBFactory.DBCreate();
            var command = new StringBuilder();
            var parameters = new DataParameters();
            var tb = new System.Data.DataTable();

            command.Clear();
            // Next sequence is the highest existing material sequence plus one, with null
            // sequences counted as 0. For example, a highest sequence of 3 gives 4.
            command.Append("SELECT MAX(ISNULL(RM.Sequenza,0)) + 1 AS NewSequenza, T.CodDepWIP, T.PrelievoWIP ");
            command.AppendFormat("FROM {0} RM ", rigaOrdineProduzioneParamEntity.MaterialiTableName);
            command.Append("INNER JOIN PRDDocTeste T ON RM.IdDoc = T.IdDoc ");
            command.Append("INNER JOIN MAGAnagraficaArticoli AA ON RM.CodArt = AA.CodArt ");
            command.Append("WHERE RM.IdDoc = @IdDocumento ");
            command.Append("GROUP BY T.CodDepWIP, T.PrelievoWIP ");

            parameters.Add(new DataParameter("@IdDocumento", DataType.Int, rigaOrdineProduzioneParamEntity.IdDocumento));
            db.ExecuteRead(tb, command.ToString(), parameters);

            // When the document has no material rows, the grouped query returns nothing and
            // Sequenza keeps the value it received from the copy.
            if (tb.Rows.Count > 0)
                mEntityInstance.Sequenza = tb.Rows[0].GetField<int>("NewSequenza");

            var causaliMagazzino = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, rigaOrdineProduzioneParamEntity.CausaleScaricoMateriePrime);

			// The first reason fields are set only when the reason lookup is valid; otherwise they
			// keep their copied values.
			if (causaliMagazzino.IsValid)
			{
				mEntityInstance.Causale1 = causaliMagazzino.Causale;
				mEntityInstance.Causale1_MovimentoDaDepositoADeposito = causaliMagazzino.MovimentoDaDepositoADeposito;
				mEntityInstance.Causale1_FlagQtaDisponibile = causaliMagazzino.FlagQtaDisponibile;
			}

			mEntityInstance.Causale2 = null;
			mEntityInstance.Causale2_MovimentoDaDepositoADeposito = false;
			mEntityInstance.Causale2_FlagQtaDisponibile = Segno.Nessuno;
			mEntityInstance.Deposito2 = null;
			mEntityInstance.Deposito2_GestisceUbicazioni = false;
			mEntityInstance.Deposito2_NumeroCoordinate = 0;
			mEntityInstance.Deposito2_UbicazioniFacoltative = false;

            command.Clear();
            command.AppendFormat("DELETE {0} ", rigaOrdineProduzioneParamEntity.DettagliMaterialiTableName);
            command.Append("WHERE IdDoc = @IdDocumento AND IdRiga = @IdRiga ");
            // The @IdDocumento parameter added for the first query is still in the collection, so
            // only @IdRiga needs adding for the delete.
            parameters.Add(new DataParameter("@IdRiga", DataType.Int, rigaOrdineProduzioneParamEntity.IdRiga));

            db.ExecuteCommand(command.ToString(), parameters);
        }

    }

}
