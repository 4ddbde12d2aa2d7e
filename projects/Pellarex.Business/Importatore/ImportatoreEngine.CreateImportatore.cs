/*
 * Builds the import for one source document type, held in mSource, and for some sources also the
 * destination type, held in mDestination. CreateImportatore runs first: it opens a
 * DocumentoOperativoEngine for the source, reads the source document into
 * mDocumentoOperativoEntity, and returns the importer data layer for that source/destination pair,
 * initialised with the ImportatoreEntity. CreaRigaEntity then works on that loaded document, so it
 * must run after CreateImportatore with the same mSource. It appends a new row of the matching row
 * type. CheckImportaAnalitica is separate: it reads Entity.Source and Entity.Destination instead
 * of the fields and decides whether analytics data is carried over for that pair.
 */
using System.Collections.Generic;
using Pellarex.Agenti;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF.Engines;
using Pellarex.Intrastat;
using Pellarex.Operativi;
using Pellarex.Qualita;
using Pellarex.Terzisti;
using Pellarex.Fido;
using Pellarex.Magazzino;
using Pellarex.Vendite;
using Pellarex.Acquisti;
using Pellarex.DistintaBase;

namespace Pellarex.Importatore
{
	public partial class ImportatoreEngine : ModalEngineBase
	{
		/// <summary>
		/// Creates a row of the row class that belongs to mSource, appends it to the row collection
		/// of mDocumentoOperativoEntity, and returns it as the common base type. It covers the same
		/// seventeen source types as CreateImportatore, so a new source type needs a case in both
		/// switches.
		/// </summary>
		RigaDocumentoOperativo CreaRigaEntity()
		{
			// Stays null for any source type without a case, so callers must expect a null row.
			RigaDocumentoOperativo newRow = null;

			// Every case uses the same collection, GetRigheDocumento of its own row type, for both
			// the create and the add. The generic argument must match the entity type
			// CreateImportatore read for this mSource.
			switch (mSource)
			{
				case TipologiaDocumento.OffertaDiVendita:
					// The cast throws InvalidCastException if CreateRow returns a non-null row of
					// another class. A row is returned only after it has also been passed to Add
					// on the same collection.
					newRow = (RigaDocumentoOfferteDiVendita)RigheDocumentoExt.CreateRow(mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoOfferteDiVendita>());
					RigheDocumentoExt.Add(mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoOfferteDiVendita>(), newRow);
					break;
				case TipologiaDocumento.OrdineDaCliente:
					newRow = (RigaDocumentoOrdineDaCliente)RigheDocumentoExt.CreateRow(mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoOrdineDaCliente>());
					RigheDocumentoExt.Add(mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoOrdineDaCliente>(), newRow);
					break;
				case TipologiaDocumento.DDTEmesso:
					newRow = (RigaDocumentoDDTEmesso)RigheDocumentoExt.CreateRow(mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoDDTEmesso>());
					RigheDocumentoExt.Add(mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoDDTEmesso>(), newRow);
					break;
				case TipologiaDocumento.DDTRicevutoDaCliente:
					newRow = (RigaDocumentoDDTRicevutoDaCliente)RigheDocumentoExt.CreateRow(mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoDDTRicevutoDaCliente>());
					RigheDocumentoExt.Add(mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoDDTRicevutoDaCliente>(), newRow);
					break;
				case TipologiaDocumento.FatturaEmessa:
					newRow = (RigaDocumentoFatturaEmessa)RigheDocumentoExt.CreateRow(mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoFatturaEmessa>());
					RigheDocumentoExt.Add(mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoFatturaEmessa>(), newRow);
					break;
				case TipologiaDocumento.FatturaEmessaProvvisoria:
					newRow = (RigaDocumentoFatturaEmessaProvvisoria)RigheDocumentoExt.CreateRow(mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoFatturaEmessaProvvisoria>());
					RigheDocumentoExt.Add(mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoFatturaEmessaProvvisoria>(), newRow);
					break;
				case TipologiaDocumento.NotaDiCreditoEmessa:
					newRow = (RigaDocumentoNotaDiCreditoEmessa)RigheDocumentoExt.CreateRow(mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoNotaDiCreditoEmessa>());
					RigheDocumentoExt.Add(mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoNotaDiCreditoEmessa>(), newRow);
					break;
				case TipologiaDocumento.NotaDiCreditoEmessaProvvisoria:
					newRow = (RigaDocumentoNotaDiCreditoEmessaProvvisoria)RigheDocumentoExt.CreateRow(mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoNotaDiCreditoEmessaProvvisoria>());
					RigheDocumentoExt.Add(mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoNotaDiCreditoEmessaProvvisoria>(), newRow);
					break;
				case TipologiaDocumento.RicevutaFiscaleProvvisoria:
					newRow = (RigaDocumentoRicevutaFiscaleProvvisoria)RigheDocumentoExt.CreateRow(mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoRicevutaFiscaleProvvisoria>());
					RigheDocumentoExt.Add(mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoRicevutaFiscaleProvvisoria>(), newRow);
					break;
				case TipologiaDocumento.OrdineAFornitore:
					newRow = (RigaDocumentoOrdineAFornitore)RigheDocumentoExt.CreateRow(mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoOrdineAFornitore>());
					RigheDocumentoExt.Add(mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoOrdineAFornitore>(), newRow);
					break;
				case TipologiaDocumento.DDTRicevuto:
					newRow = (RigaDocumentoDDTRicevuto)RigheDocumentoExt.CreateRow(mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoDDTRicevuto>());
					RigheDocumentoExt.Add(mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoDDTRicevuto>(), newRow);
					break;
				case TipologiaDocumento.RichiestaDiOffertaFornitore:
					newRow = (RigaDocumentoRichiestaDiOffertaFornitore)RigheDocumentoExt.CreateRow(mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoRichiestaDiOffertaFornitore>());
					RigheDocumentoExt.Add(mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoRichiestaDiOffertaFornitore>(), newRow);
					break;
				case TipologiaDocumento.FatturaRicevuta:
					newRow = (RigaDocumentoFatturaRicevuta)RigheDocumentoExt.CreateRow(mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoFatturaRicevuta>());
					RigheDocumentoExt.Add(mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoFatturaRicevuta>(), newRow);
					break;
				case TipologiaDocumento.FatturaRicevutaProvvisoria:
					newRow = (RigaDocumentoFatturaRicevutaProvvisoria)RigheDocumentoExt.CreateRow(mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoFatturaRicevutaProvvisoria>());
					RigheDocumentoExt.Add(mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoFatturaRicevutaProvvisoria>(), newRow);
					break;
				case TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria:
					newRow = (RigaDocumentoNotaDiCreditoRicevutaProvvisoria)RigheDocumentoExt.CreateRow(mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoNotaDiCreditoRicevutaProvvisoria>());
					RigheDocumentoExt.Add(mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoNotaDiCreditoRicevutaProvvisoria>(), newRow);
					break;
				// The enum member here is OrdineLavorazione, but the row class is
				// RigaDocumentoOrdineDiLavorazione; the two names differ on purpose of mapping, so
				// keep this pairing when editing.
				case TipologiaDocumento.OrdineLavorazione:
					newRow = (RigaDocumentoOrdineDiLavorazione)RigheDocumentoExt.CreateRow(mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoOrdineDiLavorazione>());
					RigheDocumentoExt.Add(mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoOrdineDiLavorazione>(), newRow);
					break;
				case TipologiaDocumento.RichiestaDiAcquisto:
					newRow = (RigaDocumentoRichiestaDiAcquisto)RigheDocumentoExt.CreateRow(mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoRichiestaDiAcquisto>());
					RigheDocumentoExt.Add(mDocumentoOperativoEntity.GetRigheDocumento<RigaDocumentoRichiestaDiAcquisto>(), newRow);
					break;
				// Source types outside the list add nothing to the document and leave the result
				// null.
				default:
					break;
			}

			return newRow;
		}

		/// <summary>
		/// Reads the source document and chooses the importer. The engine is picked by the item
		/// name of mSource. The document is read with the entity class of mSource and kept in
		/// mDocumentoOperativoEntity for CreaRigaEntity. The importer data layer is created by name
		/// and given the same entity through Init. It returns null when mSource has no case, and
		/// for OrdineLavorazione with an unhandled destination.
		/// </summary>
		ImportatoreDataLayerBase CreateImportatore(ImportatoreEntity entity)
		{
			// Runs before the switch, so the engine is created and the field replaced even on
			// paths that end by returning null.
			mDocumentoOperativoEngine = CreateEngine<DocumentoOperativoEngine>(Common.ItemName.GetItemName(mSource));

			switch (mSource)
			{
				case TipologiaDocumento.OrdineDaCliente:

					// Each case reads with its own entity class. The value lands in a shared
					// field, so a later CreaRigaEntity call sees the document read here.
					mDocumentoOperativoEntity = mDocumentoOperativoEngine.ExecuteRead<OrdineDaClienteEntity>();

					// Only four destinations get a dedicated importer. Every other destination,
					// for example DDTEmesso or FatturaEmessa, falls to the general
					// ImportatoreORDClienti.
					switch (mDestination)
					{
						case TipologiaDocumento.OrdineAFornitore:
							// Each CreateDataLayer call in this method passes the class name of
							// its type argument as the string. Keep the two in step when adding a
							// case.
							var itemOrdFornitori = CreateDataLayer<ImportatoreORDClienteInORDFornitore>("ImportatoreORDClienteInORDFornitore");
							// Init is called before the importer is returned, on every path, with
							// the same ImportatoreEntity received by this method.
							itemOrdFornitori.Init(entity);
							return itemOrdFornitori;
						case TipologiaDocumento.PianoDiProduzione:
							var itemPianiMps = CreateDataLayer<ImportatoreORDClienteInPianiMPS>("ImportatoreORDClienteInPianiMPS");
							itemPianiMps.Init(entity);
							return itemPianiMps;
						case TipologiaDocumento.Scontrini:
							var itemScontrini = CreateDataLayer<ImportatoreORDClientiInScontrini>("ImportatoreORDClientiInScontrini");
							itemScontrini.Init(entity);
							return itemScontrini;
						case TipologiaDocumento.PackingList:
							var itemPackingList = CreateDataLayer<ImportatoreORDClientiInPackingList>("ImportatoreORDClientiInPackingList");
							itemPackingList.Init(entity);
							return itemPackingList;
						default:
							var itemOrdClienti = CreateDataLayer<ImportatoreORDClienti>("ImportatoreORDClienti");
							itemOrdClienti.Init(entity);
							return itemOrdClienti;
					}

				case TipologiaDocumento.OffertaDiVendita:

					mDocumentoOperativoEntity = mDocumentoOperativoEngine.ExecuteRead<OffertaDiVenditaEntity>();

					// The first branch returns, so the if/else below only splits the remaining
					// destinations. It chooses RichiestaDiOffertaFornitore for that one
					// destination and the general ImportatoreOfferte for all others.
					if (mDestination == TipologiaDocumento.OrdineDaCliente)
					{
						var itemOrdClienti = CreateDataLayer<ImportatoreOfferteInORDClienti>("ImportatoreOfferteInORDClienti");
						itemOrdClienti.Init(entity);
						return itemOrdClienti;
					}
					if (mDestination == TipologiaDocumento.RichiestaDiOffertaFornitore)
					{
						// The name itemOrdClienti is reused here for the importer into supplier
						// quote requests. Each declaration lives in its own block, so the two do
						// not clash.
						var itemOrdClienti = CreateDataLayer<ImportatoreOfferteInRichiesteDiOffertaFornitore>("ImportatoreOfferteInRichiesteDiOffertaFornitore");
						itemOrdClienti.Init(entity);
						return itemOrdClienti;
					}
					else
					{
						var itemOfferte = CreateDataLayer<ImportatoreOfferte>("ImportatoreOfferte");
						itemOfferte.Init(entity);
						return itemOfferte;
					}

				// From this source on, each case ignores mDestination and always returns a single
				// importer for its source, except OrdineLavorazione.
				case TipologiaDocumento.DDTEmesso:

					mDocumentoOperativoEntity = mDocumentoOperativoEngine.ExecuteRead<DDTEmessoEntity>();

					var itemDDTEmessi = CreateDataLayer<ImportatoreDDTEmessi>("ImportatoreDDTEmessi");
					itemDDTEmessi.Init(entity);
					return itemDDTEmessi;

				case TipologiaDocumento.DDTRicevutoDaCliente:

					mDocumentoOperativoEntity = mDocumentoOperativoEngine.ExecuteRead<DDTRicevutoDaClienteEntity>();

					var itemDDTRicevutiDaCliente = CreateDataLayer<ImportatoreDDTRicevutiDaCliente>("ImportatoreDDTRicevutiDaCliente");
					itemDDTRicevutiDaCliente.Init(entity);
					return itemDDTRicevutiDaCliente;

				case TipologiaDocumento.FatturaEmessa:

					mDocumentoOperativoEntity = mDocumentoOperativoEngine.ExecuteRead<FatturaEmessaEntity>();

					var itemFATEmesse = CreateDataLayer<ImportatoreFATEmesse>("ImportatoreFATEmesse");
					itemFATEmesse.Init(entity);
					return itemFATEmesse;

				case TipologiaDocumento.FatturaEmessaProvvisoria:

					mDocumentoOperativoEntity = mDocumentoOperativoEngine.ExecuteRead<FatturaEmessaProvvisoriaEntity>();

					var itemFATEmesseP = CreateDataLayer<ImportatoreFATEmesseProvvisorie>("ImportatoreFATEmesseProvvisorie");
					itemFATEmesseP.Init(entity);
					return itemFATEmesseP;

				case TipologiaDocumento.NotaDiCreditoEmessaProvvisoria:

					mDocumentoOperativoEntity = mDocumentoOperativoEngine.ExecuteRead<NotaDiCreditoEmessaProvvisoriaEntity>();

					var itemNoteDiCreditoEmProv = CreateDataLayer<ImportatoreNoteDiCreditoEmesseProvvisorie>("ImportatoreNoteDiCreditoEmesseProvvisorie");
					itemNoteDiCreditoEmProv.Init(entity);
					return itemNoteDiCreditoEmProv;

				case TipologiaDocumento.NotaDiCreditoEmessa:

					mDocumentoOperativoEntity = mDocumentoOperativoEngine.ExecuteRead<NotaDiCreditoEmessaEntity>();

					var itemNoteDiCredito = CreateDataLayer<ImportatoreNoteDiCreditoEmesse>("ImportatoreNoteDiCreditoEmesse");
					itemNoteDiCredito.Init(entity);
					return itemNoteDiCredito;

				case TipologiaDocumento.RicevutaFiscaleProvvisoria:

					mDocumentoOperativoEntity = mDocumentoOperativoEngine.ExecuteRead<RicevutaFiscaleProvvisoriaEntity>();

					var itemRicevuteFiscali = CreateDataLayer<ImportatoreRicevuteFiscaliProvvisorie>("ImportatoreRicevuteFiscaliProvvisorie");
					itemRicevuteFiscali.Init(entity);
					return itemRicevuteFiscali;

				case TipologiaDocumento.OrdineAFornitore:

					mDocumentoOperativoEntity = mDocumentoOperativoEngine.ExecuteRead<OrdineAFornitoreEntity>();

					var itemORDFornitori = CreateDataLayer<ImportatoreORDFornitori>("ImportatoreORDFornitori");
					itemORDFornitori.Init(entity);
					return itemORDFornitori;

				case TipologiaDocumento.DDTRicevuto:

					mDocumentoOperativoEntity = mDocumentoOperativoEngine.ExecuteRead<DDTRicevutoEntity>();

					var itemDDTRicevuti = CreateDataLayer<ImportatoreDDTRicevuti>("ImportatoreDDTRicevuti");
					itemDDTRicevuti.Init(entity);
					return itemDDTRicevuti;

				case TipologiaDocumento.RichiestaDiOffertaFornitore:

					mDocumentoOperativoEntity = mDocumentoOperativoEngine.ExecuteRead<RichiestaDiOffertaFornitoreEntity>();

					var itemRichiesteDiOffertaFornitore = CreateDataLayer<ImportatoreRichiesteDiOffertaFornitore>("ImportatoreRichiesteDiOffertaFornitore");
					itemRichiesteDiOffertaFornitore.Init(entity);
					return itemRichiesteDiOffertaFornitore;

				case TipologiaDocumento.FatturaRicevuta:

					mDocumentoOperativoEntity = mDocumentoOperativoEngine.ExecuteRead<FatturaRicevutaEntity>();

					var itemFATRicevute = CreateDataLayer<ImportatoreFATRicevute>("ImportatoreFATRicevute");
					itemFATRicevute.Init(entity);
					return itemFATRicevute;

				case TipologiaDocumento.FatturaRicevutaProvvisoria:

					mDocumentoOperativoEntity = mDocumentoOperativoEngine.ExecuteRead<FatturaRicevutaProvvisoriaEntity>();

					var itemFATRicevuteP = CreateDataLayer<ImportatoreFATRicevuteProvvisorie>("ImportatoreFATRicevuteProvvisorie");
					itemFATRicevuteP.Init(entity);
					return itemFATRicevuteP;

				case TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria:

					mDocumentoOperativoEntity = mDocumentoOperativoEngine.ExecuteRead<NotaDiCreditoRicevutaProvvisoriaEntity>();

					var itemNoteDiCreditoRicProv = CreateDataLayer<ImportatoreNoteDiCreditoRicevuteProvvisorie>("ImportatoreNoteDiCreditoRicevuteProvvisorie");
					itemNoteDiCreditoRicProv.Init(entity);
					return itemNoteDiCreditoRicProv;

				case TipologiaDocumento.OrdineLavorazione:

					mDocumentoOperativoEntity = mDocumentoOperativoEngine.ExecuteRead<OrdineDiLavorazioneEntity>();

					// The choice depends on the destination, and there is no default. A
					// destination other than the four below leaves the switch with the document
					// already read but no importer.
					switch (mDestination)
					{
						case TipologiaDocumento.DDTRicevuto:
							// With EntrataProdottiTerzista true, the import into a received DDT
							// uses the incoming-products importer. When it is false, the Reso
							// importer is used instead.
							if (entity.EntrataProdottiTerzista)
							{
								var itemOrdLavorazioneDDTRicevuto = CreateDataLayer<ImportatoreOrdLavorazioneDDTRicevuto>("ImportatoreOrdLavorazioneDDTRicevuto");
								itemOrdLavorazioneDDTRicevuto.Init(entity);
								return itemOrdLavorazioneDDTRicevuto;
							}
							var itemOrdLavorazioneDDTRicevutoReso = CreateDataLayer<ImportatoreOrdLavorazioneDDTRicevutoReso>("ImportatoreOrdLavorazioneDDTRicevutoReso");
							itemOrdLavorazioneDDTRicevutoReso.Init(entity);
							return itemOrdLavorazioneDDTRicevutoReso;

						case TipologiaDocumento.FatturaRicevuta:

							var itemOrdLavorazioneFATRicevute = CreateDataLayer<ImportatoreOrdLavorazioneFATRicevute>("ImportatoreOrdLavorazioneFATRicevute");
							itemOrdLavorazioneFATRicevute.Init(entity);
							return itemOrdLavorazioneFATRicevute;

						case TipologiaDocumento.DDTEmessoAFornitore:

							var itemOrdLavorazioneDDTEmesso = CreateDataLayer<ImportatoreOrdLavorazioneDDTEmessoAFornitore>("ImportatoreOrdLavorazioneDDTEmessoAFornitore");
							itemOrdLavorazioneDDTEmesso.Init(entity);
							return itemOrdLavorazioneDDTEmesso;

						case TipologiaDocumento.PackingList:

							var item = CreateDataLayer<ImportatoreOrdLavorazionePackingList>("ImportatoreOrdLavorazionePackingList");
							item.Init(entity);
							return item;
					}

					// Reached only for an unhandled destination of OrdineLavorazione; control goes
					// on to the final return null.
					break;

				case TipologiaDocumento.RichiestaDiAcquisto:

					mDocumentoOperativoEntity = mDocumentoOperativoEngine.ExecuteRead<RichiestaDiAcquistoEntity>();

					var itemRichiesteDiAcquisto = CreateDataLayer<ImportatoreRichiesteDiAcquisto>("ImportatoreRichiesteDiAcquisto");
					itemRichiesteDiAcquisto.Init(entity);
					return itemRichiesteDiAcquisto;
			}
			// Reached for any source type without a case above, and after the OrdineLavorazione
			// break. Callers must handle a null importer.
			return null;
		}

		/// <summary>
		/// Returns true only for the source/destination pairs listed below. Because &amp;&amp;
		/// binds tighter than ||, each line reads as one source followed by its allowed
		/// destinations, even on lines with no parentheses. Example: Source DDTEmesso with
		/// Destination FatturaEmessaProvvisoria gives true, while DDTEmesso with
		/// NotaDiCreditoEmessa matches no line and gives false. RicevutaFiscale and
		/// NotaDiCreditoRicevuta appear here only as destinations. Every pair with
		/// OffertaDiVendita, RichiestaDiOffertaFornitore, DDTRicevutoDaCliente or
		/// RichiestaDiAcquisto as source gives false.
		/// </summary>
		bool CheckImportaAnalitica()
		{
			// Provisional documents may be carried over either into their final type or into
			// another provisional document of the same kind. Each FatturaEmessaProvvisoria,
			// NotaDiCreditoEmessaProvvisoria, RicevutaFiscaleProvvisoria,
			// FatturaRicevutaProvvisoria and NotaDiCreditoRicevutaProvvisoria line accepts both
			// targets. For example, FatturaRicevutaProvvisoria into FatturaRicevutaProvvisoria is
			// true.
			if (
				Entity.Source == TipologiaDocumento.OrdineDaCliente && (Entity.Destination == TipologiaDocumento.DDTEmesso || Entity.Destination == TipologiaDocumento.FatturaEmessa || Entity.Destination == TipologiaDocumento.FatturaEmessaProvvisoria || Entity.Destination == TipologiaDocumento.RicevutaFiscale || Entity.Destination == TipologiaDocumento.RicevutaFiscaleProvvisoria) ||
				Entity.Source == TipologiaDocumento.DDTEmesso && (Entity.Destination == TipologiaDocumento.FatturaEmessa || Entity.Destination == TipologiaDocumento.FatturaEmessaProvvisoria) ||
				Entity.Source == TipologiaDocumento.FatturaEmessaProvvisoria && (Entity.Destination == TipologiaDocumento.FatturaEmessa || Entity.Destination == TipologiaDocumento.FatturaEmessaProvvisoria) ||
				Entity.Source == TipologiaDocumento.FatturaEmessa && Entity.Destination == TipologiaDocumento.NotaDiCreditoEmessa ||
				Entity.Source == TipologiaDocumento.NotaDiCreditoEmessaProvvisoria && (Entity.Destination == TipologiaDocumento.NotaDiCreditoEmessa || Entity.Destination == TipologiaDocumento.NotaDiCreditoEmessaProvvisoria) ||
				Entity.Source == TipologiaDocumento.RicevutaFiscaleProvvisoria && (Entity.Destination == TipologiaDocumento.RicevutaFiscale || Entity.Destination == TipologiaDocumento.RicevutaFiscaleProvvisoria) ||
				Entity.Source == TipologiaDocumento.OrdineAFornitore && (Entity.Destination == TipologiaDocumento.DDTRicevuto || Entity.Destination == TipologiaDocumento.FatturaRicevuta || Entity.Destination == TipologiaDocumento.FatturaRicevutaProvvisoria) ||
				Entity.Source == TipologiaDocumento.DDTRicevuto && (Entity.Destination == TipologiaDocumento.FatturaRicevuta || Entity.Destination == TipologiaDocumento.FatturaRicevutaProvvisoria) ||
				Entity.Source == TipologiaDocumento.FatturaRicevutaProvvisoria && (Entity.Destination == TipologiaDocumento.FatturaRicevuta || Entity.Destination == TipologiaDocumento.FatturaRicevutaProvvisoria) ||
				Entity.Source == TipologiaDocumento.FatturaRicevuta && Entity.Destination == TipologiaDocumento.NotaDiCreditoRicevuta ||
				Entity.Source == TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria && (Entity.Destination == TipologiaDocumento.NotaDiCreditoRicevuta || Entity.Destination == TipologiaDocumento.NotaDiCreditoRicevutaProvvisoria) ||
				Entity.Source == TipologiaDocumento.OrdineLavorazione && (Entity.Destination == TipologiaDocumento.DDTRicevuto || Entity.Destination == TipologiaDocumento.FatturaRicevuta))
			{
				return true;
			}
			// Any other combination, including a source that matches but with a destination
			// outside its list, leaves analytics data out of the import.
			return false;
		}
	}
}
