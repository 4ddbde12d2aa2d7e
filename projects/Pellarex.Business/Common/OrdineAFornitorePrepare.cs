/*
 * Specializes purchase-document preparation for supplier orders. Both FillDocumentoEntity
 * overloads record the supplier id and delegate to the base class. Each compiled row is then
 * marked primary. After the base header step, the CompilaTesta overloads set the supplier as
 * counterpart, take its currency and matching exchange rate, and copy the order class from the
 * document properties.
 */
using Pellarex.Acquisti;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;
using Pellarex.Operativi;
using Pellarex.ProduzioneAvanzata;
using System;
using EDIEnums = Pellarex.Enum;
using System.Collections.Generic;

namespace Pellarex.Common
{
	public class OrdineAFornitorePrepare : DocumentoAcquistoPrepare
	{
		/// <summary>
		/// Supplier id stored by the most recent FillDocumentoEntity call.
		/// </summary>
		Int32 mIdFornitore;
		protected OrdineAFornitorePrepare(String itemName) : base(itemName)
		{ }

		public override void FillDocumentoEntity(List<RigaPropostaAnalisiFabbisogniDettaglio> righeMaterialiDettagliTotali, int idFornitore, List<RigaPropostaAnalisiFabbisogni> righeMaterialiDocumento, DocumentoAcquistoEntity documentoEntity, List<RigaDettaglioUtilizzatiInNettifica> righeDettagliUtilizzatiInNettifica, String codiceProprieta, Boolean numeraDocumento, Boolean registraDocumento, String tempTableProposte)
		{
			mIdFornitore = idFornitore;
			base.FillDocumentoEntity(righeMaterialiDettagliTotali, idFornitore, righeMaterialiDocumento, documentoEntity, righeDettagliUtilizzatiInNettifica, codiceProprieta, numeraDocumento, registraDocumento, tempTableProposte);
		}

		public override void FillDocumentoEntity(List<RigaPropostaAnalisiFabbisogniDettaglio> righeMaterialiDettagliTotali, int idFornitore, List<RigaPropostaAnalisiFabbisogni> righeMaterialiDocumento, DocumentoAcquistoEntity documentoEntity, List<RigaDettaglioUtilizzatiInNettifica> righeDettagliUtilizzatiInNettifica, String codiceProprieta, Boolean numeraDocumento, Boolean registraDocumento, String tempTableProposte, Boolean generaNoteRiferimentoDocumenti, bool propagaCommessaSuRighe = true, bool propagaCentroDiCostoRigheOF = false)
		{
			mIdFornitore = idFornitore;
			base.FillDocumentoEntity(righeMaterialiDettagliTotali, idFornitore, righeMaterialiDocumento, documentoEntity, righeDettagliUtilizzatiInNettifica, codiceProprieta, numeraDocumento, registraDocumento, tempTableProposte, generaNoteRiferimentoDocumenti, propagaCommessaSuRighe, propagaCentroDiCostoRigheOF);
		}

		/// <summary>
		/// Whatever row type the base compilation assigned, order rows are forced to Primaria
		/// afterwards.
		/// </summary>
		protected override void CompilaRiga(RigaDocumentoAcquisto rigaDocumento, RigaPropostaAnalisiFabbisogni rigaMaterialiDocumento)
		{
			base.CompilaRiga(rigaDocumento, rigaMaterialiDocumento);
			rigaDocumento.TipoRiga = EDIEnums.TipoRigaDocumento.Primaria;
		}

		protected override void CompilaTesta(ref DocumentoAcquistoEntity documentoEntity, String codiceProprieta, Boolean numeraDocumento, Boolean registraDocumento, String commessa, String sottocommessa, int idFornitore)
		{
			// Forwards to the overload with annullaAnalitica set to false, so both paths share the
			// same post-base steps.
			CompilaTesta(ref documentoEntity, codiceProprieta, numeraDocumento, registraDocumento, false, commessa, sottocommessa, idFornitore);
		}
		protected override void CompilaTesta(ref DocumentoAcquistoEntity documentoEntity, String codiceProprieta, Boolean numeraDocumento, Boolean registraDocumento, Boolean annullaAnalitica, String commessa, String sottocommessa, int idFornitore)
		{
			base.CompilaTesta(ref documentoEntity, codiceProprieta, numeraDocumento, registraDocumento, annullaAnalitica, commessa, sottocommessa, idFornitore);
			ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
			// The supplier id is placed on the entity before the counterpart lookup, which
			// receives the entity itself. The result is applied with SetControparte and also
			// supplies the currency.
			documentoEntity.IdAnagrafica = idFornitore;
			ControparteResult controparteResult = AlbeTorOperativo.GetControparteResult(this.AlbeTor, documentoEntity, true);
			documentoEntity.SetControparte(controparteResult, true);
			documentoEntity.Divisa = controparteResult.Divisa;
			// A blank currency, or one equal to the company's base currency, uses the
			// parameterless exchange rate. Any other currency uses the rate for that currency at
			// the document's registration date.
			if (String.IsNullOrWhiteSpace(documentoEntity.Divisa) || documentoEntity.Divisa == parametriAzienda.DivisaBase)
			{
				Cambio cambio = AlbeTorCommon.GetCambio(AlbeTor);
				documentoEntity.SetCambio(cambio, true);
			}
			else
			{
				Cambio cambio = AlbeTorCommon.GetCambio(AlbeTor, documentoEntity.Divisa, documentoEntity.DataRegistrazione);
				documentoEntity.SetCambio(cambio, true);
			}

			// The property is looked up by the entity's CodiceProprieta rather than the
			// codiceProprieta argument. Its order class is written to the entity through an
			// OrdineAFornitoreEntity cast.
			ProprietaDocumentoAcquisto proprietaDocumento = AlbeTorCommon.GetProprietaDocumentoAcquisto(AlbeTor, documentoEntity.CodiceProprieta);
			(documentoEntity as OrdineAFornitoreEntity).ClasseOrdine = proprietaDocumento.ClasseOrdine;
		}
		/// <summary>
		/// Same post-base steps as the overload above, with the centre of cost and sub-centre
		/// passed through to the base header compilation.
		/// </summary>
		protected override void CompilaTesta(ref DocumentoAcquistoEntity documentoEntity, String codiceProprieta, Boolean numeraDocumento, Boolean registraDocumento, Boolean annullaAnalitica, String commessa, String sottocommessa, String centroDiCosto, String sottoCentroDiCosto, int idFornitore)
		{
			base.CompilaTesta(ref documentoEntity, codiceProprieta, numeraDocumento, registraDocumento, annullaAnalitica, commessa, sottocommessa, centroDiCosto, sottoCentroDiCosto, idFornitore);
			ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
			documentoEntity.IdAnagrafica = idFornitore;
			ControparteResult controparteResult = AlbeTorOperativo.GetControparteResult(this.AlbeTor, documentoEntity, true);
			documentoEntity.SetControparte(controparteResult, true);
			documentoEntity.Divisa = controparteResult.Divisa;
			// Same currency rule: base or blank currency takes the default rate, any other
			// currency takes the rate at DataRegistrazione.
			if (String.IsNullOrWhiteSpace(documentoEntity.Divisa) || documentoEntity.Divisa == parametriAzienda.DivisaBase)
			{
				Cambio cambio = AlbeTorCommon.GetCambio(AlbeTor);
				documentoEntity.SetCambio(cambio, true);
			}
			else
			{
				Cambio cambio = AlbeTorCommon.GetCambio(AlbeTor, documentoEntity.Divisa, documentoEntity.DataRegistrazione);
				documentoEntity.SetCambio(cambio, true);
			}

			ProprietaDocumentoAcquisto proprietaDocumento = AlbeTorCommon.GetProprietaDocumentoAcquisto(AlbeTor, documentoEntity.CodiceProprieta);
			(documentoEntity as OrdineAFornitoreEntity).ClasseOrdine = proprietaDocumento.ClasseOrdine;
		}

	}
}
