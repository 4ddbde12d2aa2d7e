/*
 * Builds the entity describing the movement details of a production document row that can still be
 * advanced. CreateEDI casts the incoming parameter, creates the result through an overridable
 * factory, and then fills it. The filling step first loads every detail whose recorded quantity
 * still exceeds what has already been fulfilled. If the caller passed a set of modified details,
 * it then overwrites each loaded quantity with the caller's value, or zeroes it when the caller
 * gave none. Subclasses can replace both the factory and the filling step, and both work on the
 * shared mEntityInstance field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;

namespace Pellarex.Produzione
{
	/// <summary>
	/// Summary description for DettagliTestaAvanzamentoOrdineProduzioneDataInfoProvider.
	/// </summary>
	public class DettagliTestaAvanzamentoOrdineProduzioneDataInfoProvider : EntityDataInfoProviderBase
	{
		/// <summary>
		/// Result being built for the current request, shared between CreateEDI and the overridable
		/// fill method; it is reassigned on every CreateEDI call.
		/// </summary>
		protected DettagliRigaAvanzamentoOrdineProduzioneResult mEntityInstance;

		protected override Type GetEDIType(string EDIName)
		{
			return typeof(DettagliRigaAvanzamentoOrdineProduzioneResult);
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			// The as cast yields null when EDIParam is of another type.
			var parametri = EDIParam as DettagliRigaAvanzamentoOrdineProduzioneParamEntity;
			// Creation goes through a virtual method so that a subclass can return a derived
			// result type, which the fill step then populates.
			mEntityInstance = CreateEntityInstance();

			FillRigaAvanzamentoOrdineProduzioneResult(parametri);

			return mEntityInstance;
		}

		protected virtual DettagliRigaAvanzamentoOrdineProduzioneResult CreateEntityInstance()
		{
			return new DettagliRigaAvanzamentoOrdineProduzioneResult();
		}

		/// <summary>
		/// Works in two passes: it loads the outstanding details from the database, then aligns
		/// their quantities with the caller's modified details when those are given.
		/// </summary>
		protected virtual void FillRigaAvanzamentoOrdineProduzioneResult(DettagliRigaAvanzamentoOrdineProduzioneParamEntity parametri)
		{
			mEntityInstance.DettagliMovimentazione = LeggiDettagliDocumento(parametri.IdDocumento, parametri.IdRiga);

            // Without modified details, the quantities read from the database are left as they
            // are.
            if (parametri.DettagliModificati != null)
            {
                foreach (RigaDettaglioMovimentazioneBase rigaDettaglioOrdine in mEntityInstance.DettagliMovimentazione)
                {
                    // A modified detail matches only when all four keys (document, row, detail
                    // number and movement detail number) are equal.
                    var dettagliModificati = parametri.DettagliModificati.DettagliMovimentazione.Where(a => a.IdDocumento == rigaDettaglioOrdine.IdDocumento
                                            && a.IdRiga == rigaDettaglioOrdine.IdRiga
                                            && a.NrDettaglio == rigaDettaglioOrdine.NrDettaglio
                                            && a.NrDettaglioMovimentazione == rigaDettaglioOrdine.NrDettaglioMovimentazione).ToList();

                    // A loaded detail that the caller left out of its modified list gets zero
                    // quantity in both units, so it no longer counts towards the advance.
                    if (dettagliModificati.Count == 0)
                    {
                        rigaDettaglioOrdine.QtaDettaglio = 0;
                        rigaDettaglioOrdine.QtaDettaglioBase = 0;
                    }
                    else
                    {
                        // If several modified entries match the same keys, only the first one is
                        // used.
                        rigaDettaglioOrdine.QtaDettaglio = dettagliModificati[0].QtaDettaglio;
                        rigaDettaglioOrdine.QtaDettaglioBase = dettagliModificati[0].QtaDettaglioBase;
                    }
                }
            }
		}

        /// <summary>
        /// Ritorna l'elenco dei dettegli
        /// </summary>
        private List<RigaDettaglioMovimentazioneBase> LeggiDettagliDocumento(int idDocumento, int idRiga)
        {
            // Reads every movement detail of the given document row together with its lot, serial,
            // coordinate, variant and reason descriptions, and marks the real ones as precompiled.
            var db = DataDBFactory.DBCreate();
            var command = new StringBuilder();
            var parameters = new DataParameters();

            command.Append("SELECT DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, ");
            // Remaining quantity is the detail quantity minus the sum of its fulfilment rows, in
            // both the plain unit and the base unit. For example, 10 ordered with fulfilments of 3
            // and 4 gives 3.
            command.Append("QtaDettaglio = DM.QtaDettaglio - SUM(DE.Qta), QtaDettaglioBase = DM.QtaDettaglioBase - SUM(DE.QtaBase), ");
            command.Append("DM.FattoreConversione, ");
            command.Append("DM.IdMatricola, DM.IdLotto, ");
            command.Append("DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
            command.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
            command.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, ");
            command.Append("Attributo = ISNULL(DM.Attributo,''), CodCommessa = ISNULL(DM.CodCommessa,''), CodSottoCommessa = ISNULL(DM.CodSottoCommessa,''),  DM.RigaSostituita, ");
            command.Append("T.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, AM.CodMatricolaEsterna, ISNULL(AL.Anno, ISNULL(AM.Anno, 0)) As Anno, ");
            command.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
            command.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
            command.Append("C.FlagQtaDisponibile ");
            command.Append("FROM PRDDocTesteDettaglioMovimentazione DM ");
            command.Append("INNER JOIN PRDDocTesteDettaglio DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
            // This is an inner join, so a detail appears only when it has at least one fulfilment
            // row to subtract.
            command.Append("INNER JOIN PRDDocTesteDettaglioEvasione DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
            command.Append("INNER JOIN PRDDocTeste T ON DR.IdDoc = T.IdDoc AND DR.IdRiga = @IdRiga ");
            command.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
            command.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
            command.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
            command.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
            command.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
            command.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
            command.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
            command.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
            command.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
            command.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
            command.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
            command.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");
            command.Append("WHERE DM.IdDoc = @IdDocumento AND DM.IdRiga = @IdRiga ");
            // Every non-aggregated column in the select list is repeated here, including the
            // ISNULL expressions, so that SUM can be computed per movement detail.
            command.Append("GROUP BY DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, ");
            command.Append("DM.QtaDettaglio, DM.QtaDettaglioBase, DM.FattoreConversione, ");
            command.Append("DM.IdMatricola, DM.IdLotto, ");
            command.Append("DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
            command.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
            command.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, ");
            command.Append("ISNULL(DM.Attributo,''), ISNULL(DM.CodCommessa,''), ISNULL(DM.CodSottoCommessa,''), ");
            command.Append("DM.RigaSostituita, T.CodArt, AL.CodLotto, AM.CodMatricola, AM.CodMatricolaEsterna, ISNULL(AL.Anno, ISNULL(AM.Anno, 0)), ");
            command.Append("CX.Descrizione, CY.Descrizione, CZ.Descrizione, CW.Descrizione, ");
            command.Append("V1.Descrizione, V2.Descrizione, V3.Descrizione, V4.Descrizione, V5.Descrizione, ");
            command.Append("C.FlagQtaDisponibile ");
            // Details that are fully fulfilled drop out. In the earlier example, fulfilments
            // totalling 10 give 0 and the row is excluded; both units must stay above zero.
            command.Append("HAVING (DM.QtaDettaglio - SUM(DE.Qta)) > 0 AND(DM.QtaDettaglioBase - SUM(DE.QtaBase)) > 0 ");

            parameters.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));
            parameters.Add(new DataParameter("@IdRiga", DataType.Int, idRiga));

            var dettaglioMovimentazioneResultList = db.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(command.ToString(), parameters);

            // Only details that are not fictitious are flagged as precompiled; fictitious ones
            // keep their loaded flag value.
            dettaglioMovimentazioneResultList.Where(a => !a.IsDettaglioFittizio).ToList().ForEach(a =>
            {
                a.Precompilato = true;
            });

            return dettaglioMovimentazioneResultList;
        }

    }
}
