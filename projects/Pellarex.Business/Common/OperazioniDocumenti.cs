/*
 * Works out, for one document, which document operations (numbering, registration, warehouse
 * posting, warehouse value update, printing) are switched on and which of them the user may not
 * change or may not see. SetOperazioniDocumenti and SetDefaultOperazioni load the document's state
 * from an OperazioniDocumentiParamEntity and read the two module licences. They then run a fixed
 * sequence of Imposta calls. Each step adds or removes operation names in ReadOnlyValues and
 * HiddenValues, and may force an operation flag off. Because the steps share those two lists and
 * the flags, a later step can undo or reinforce an earlier one, so the call order matters.
 */
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
	/// <summary>
	/// Entità che contiene le operazioni se abilitate e le proprietà sono in readonly per il documento
	/// </summary>
	public class OperazioniDocumenti
	{
		/// <summary>
		/// Both name lists are created here so every later step can call Add, Remove and Contains
		/// on them without creating them first.
		/// </summary>
		public OperazioniDocumenti()
		{
			ReadOnlyValues= new Pellarex.Produzione.OneItemList<string>();
			HiddenValues = new Pellarex.Produzione.OneItemList<string>();
		}
		/// <summary>
		/// Tipo di documento
		/// </summary>
		[DataMember]
		public TipologiaDocumento TipoDocumento { get; set; }
		/// <summary>
		/// Indica se il documento è accompagnatoria
		/// </summary>
		[DataMember]
		public bool Accompagnatoria { get; set; }
		/// <summary>
		/// Indica se il documento è stato emesso
		/// </summary>
		[DataMember]
		public bool DocumentoEmesso { get; set; }
		/// <summary>
		/// Indica se il documento è stato registrato
		/// </summary>
		[DataMember]
		public bool DocumentoRegistrato { get; set; }
		/// <summary>
		/// Indica se il documento è stato registrato sul magazzino
		/// </summary>
		[DataMember]
		public bool DocumentoRegistratoMagazzino { get; set; }
		/// <summary>
		/// Indica se il documento è stato stampato
		/// </summary>
		[DataMember]
		public bool DocumentoStampato { get; set; }
		/// <summary>
		/// Indica se l'operazione "NumeraDocumento" viene eseguita
		/// </summary>
		[DataMember]
		public bool NumeraDocumento { get; set; }
		/// <summary>
		/// Indica se l'operazione "RegistraDocumento" viene eseguita
		/// </summary>
		[DataMember]
		public bool RegistraDocumento { get; set; }
		/// <summary>
		/// Indica se l'operazione "RegistraMagazzino" viene eseguita
		/// </summary>
		[DataMember]
		public bool RegistraMagazzino { get; set; }
		/// <summary>
		/// Indica se l'operazione "AggiornaValoriMagazzino" viene eseguita
		/// </summary>
		[DataMember]
		public bool AggiornaValoriMagazzino { get; set; }
		/// <summary>
		/// Indica se l'operazione "StampaDocumento" viene eseguita
		/// </summary>
		[DataMember]
		public bool StampaDocumento { get; set; }
		/// <summary>
		/// Indica se l'operazione "StampaSchedaTrasporto" viene eseguita
		/// </summary>
		[DataMember]
		public bool StampaSchedaTrasporto { get; set; }
		/// <summary>
		/// Indica se è abilitato il modulo Amministrazione
		/// </summary>
		[DataMember]
		public bool ModuloAmministrazioneAbilitato { get; set; }
		/// <summary>
		/// Indica se è abilitato il modulo Magazzino
		/// </summary>
		[DataMember]
		public bool ModuloMagazzinoAbilitato { get; set; }
		/// <summary>
		/// Collezione di stringhe che rappresentano le operazioni da rendere readonly
		/// </summary>
		[DataMember]
		public Pellarex.Produzione.OneItemList<string> ReadOnlyValues { get; set; }
		/// <summary>
		/// Collezione di stringhe che rappresentano le operazioni da non visualizzare
		/// </summary>
		[DataMember]
		public Pellarex.Produzione.OneItemList<string> HiddenValues { get; set; }
		/// <summary>
		/// Imposta le proprietà degli oggetti OperazioniDocumentiParamEntity e OperazioniDocumenti se il tipo documento è diverso da Undefined
		/// </summary>
		/// <param name="paramEntity">Contiene le proprietà da impostare</param>
		public virtual void SetOperazioniDocumenti(OperazioniDocumentiParamEntity paramEntity)
		{
			// A document of type Nessuno leaves the object untouched: no licence is read, no flag
			// is copied and neither list changes.
			if (paramEntity.TipoDocumento != TipologiaDocumento.Nessuno)
			{
				// The licence results are stored on the instance because ImpostaValoriDaLicenza
				// later reads these two properties, not the licence, to lock and hide operations.
				ModuloAmministrazioneAbilitato = LicenseHelper.IsEnabled(ModuliGestionali.Contabilita);
				ModuloMagazzinoAbilitato = LicenseHelper.IsEnabled(ModuliGestionali.Magazzino);
				TipoDocumento = paramEntity.TipoDocumento;
				Accompagnatoria = paramEntity.Accompagnatoria;
				DocumentoEmesso = paramEntity.DocumentoEmesso;
				DocumentoRegistrato = paramEntity.DocumentoRegistrato;
				DocumentoRegistratoMagazzino = paramEntity.DocumentoRegistratoMagazzino;
				DocumentoStampato = paramEntity.DocumentoStampato;
				NumeraDocumento = paramEntity.NumeraDocumento;
				RegistraDocumento = paramEntity.RegistraDocumento;
				RegistraMagazzino = paramEntity.RegistraMagazzino;
				AggiornaValoriMagazzino = paramEntity.AggiornaValoriMagazzino;
				StampaDocumento = paramEntity.StampaDocumento;
				// A non-accompanying document never keeps the warehouse operations here, whatever
				// the caller asked for. SetDefaultOperazioni has no such override, and this method
				// does not copy StampaSchedaTrasporto.
				if (!Accompagnatoria)
				{
					RegistraMagazzino = false;
					AggiornaValoriMagazzino = false;
				}
				// Documents coming from picking/invoicing skip the per-operation steps, so only
				// ImpostaFlag below shapes their read-only list.
				if (!paramEntity.FromPickingFatturazione)
				{
					Imposta(paramEntity, TipoDataChanged.NumeraDocumento);
					Imposta(paramEntity, TipoDataChanged.RegistraDocumento);
					Imposta(paramEntity, TipoDataChanged.RegistraMagazzino);
					Imposta(paramEntity, TipoDataChanged.AggiornaValoriMagazzino);
					Imposta(paramEntity, TipoDataChanged.ImpostaVisibilitaOpzioni);
				}
				// ImpostaFlag runs after the other steps here. Its Add and Remove decisions
				// therefore have the last word over entries set by them, including ones added for
				// a missing licence.
				Imposta(paramEntity, TipoDataChanged.ImpostaFlagDaDocumentoGiaSalvato);
			}
		}
		/// <summary>
		/// Imposta le proprietà di default degli oggetti OperazioniDocumentiParamEntity e OperazioniDocumenti
		/// </summary>
		/// <param name="paramEntity">Contiene le proprietà da impostare</param>
		public virtual void SetDefaultOperazioni(OperazioniDocumentiParamEntity paramEntity)
		{
			// Same early exit as SetOperazioniDocumenti: with type Nessuno nothing is set.
			if (paramEntity.TipoDocumento == TipologiaDocumento.Nessuno)
				return;
			ModuloAmministrazioneAbilitato = LicenseHelper.IsEnabled(ModuliGestionali.Contabilita);
			ModuloMagazzinoAbilitato = LicenseHelper.IsEnabled(ModuliGestionali.Magazzino);
			TipoDocumento = paramEntity.TipoDocumento;
			Accompagnatoria = paramEntity.Accompagnatoria;
			DocumentoEmesso = paramEntity.DocumentoEmesso;
			DocumentoRegistrato = paramEntity.DocumentoRegistrato;
			DocumentoRegistratoMagazzino = paramEntity.DocumentoRegistratoMagazzino;
			DocumentoStampato = paramEntity.DocumentoStampato;
			NumeraDocumento = paramEntity.NumeraDocumento;
			RegistraDocumento = paramEntity.RegistraDocumento;
			RegistraMagazzino = paramEntity.RegistraMagazzino;
			AggiornaValoriMagazzino = paramEntity.AggiornaValoriMagazzino;
			StampaDocumento = paramEntity.StampaDocumento;
			// This method also copies StampaSchedaTrasporto, which SetOperazioniDocumenti leaves
			// at its current value.
			StampaSchedaTrasporto = paramEntity.StampaSchedaTrasporto;
			// ImpostaFlag runs before the per-operation steps here, the reverse of
			// SetOperazioniDocumenti. The later steps and their licence checks can therefore
			// override the saved-document locks.
			Imposta(paramEntity, TipoDataChanged.ImpostaFlagDaDocumentoGiaSalvato);
			if (!paramEntity.FromPickingFatturazione)
			{
				Imposta(paramEntity, TipoDataChanged.NumeraDocumento);
				Imposta(paramEntity, TipoDataChanged.RegistraDocumento);
				Imposta(paramEntity, TipoDataChanged.RegistraMagazzino);
				Imposta(paramEntity, TipoDataChanged.AggiornaValoriMagazzino);
				Imposta(paramEntity, TipoDataChanged.ImpostaVisibilitaOpzioni);
			}
		}
		/// <summary>
		/// Imposta le proprietà degli oggetti OperazioniDocumentiParamEntity e OperazioniDocumenti in base al tipo di operazione e al tipo di documento
		/// </summary>
		/// <param name="paramEntity">Contiene le proprietà da impostare</param>
		/// <param name="tipoOperazione">Tipologia di operazione da svolgere</param>
		public virtual void Imposta(OperazioniDocumentiParamEntity paramEntity, TipoDataChanged tipoOperazione)
		{
			// Dispatches one change to its handler. A TipoDataChanged value with no case does
			// nothing. The StampaDocumento case is never used by the two Set methods, only by
			// direct callers.
			switch (tipoOperazione)
			{
				case TipoDataChanged.NumeraDocumento:
					ImpostaNumeraDocumento(paramEntity);
					break;
				case TipoDataChanged.RegistraDocumento:
					ImpostaRegistraDocumento(paramEntity);
					break;
				case TipoDataChanged.StampaDocumento:
					ImpostaStampaDocumento(paramEntity);
					break;
				case TipoDataChanged.RegistraMagazzino:
					ImpostaRegistraMagazzino(paramEntity);
					break;
				case TipoDataChanged.AggiornaValoriMagazzino:
					ImpostaAggiornaValoriMagazzino(paramEntity);
					break;
				case TipoDataChanged.ImpostaVisibilitaOpzioni:
					ImpostaVisibilitaOpzioni(paramEntity);
					break;
				case TipoDataChanged.ImpostaFlagDaDocumentoGiaSalvato:
					ImpostaFlag(paramEntity);
					break;
			}
		}
		/// <summary>
		/// Sets read-only locks from the document's saved state. It has two separate rule sets: one
		/// for picking/invoicing, which returns early, and one based on whether the document was
		/// already emitted or registered. Unlike the other handlers it does not call
		/// ImpostaValoriDaLicenza.
		/// </summary>
		private void ImpostaFlag(OperazioniDocumentiParamEntity paramEntity)
		{
			if (paramEntity.FromPickingFatturazione)
			{
				// In picking a non-accompanying document cannot change warehouse posting.
				if (!Accompagnatoria)
					ReadOnlyValues.Add("RegistraMagazzino");
				// Registration needs numbering, so while registration is on the numbering choice
				// is locked; otherwise it is unlocked.
				if (paramEntity.RegistraDocumento)
					ReadOnlyValues.Add("NumeraDocumento");
				else
					ReadOnlyValues.Remove("NumeraDocumento");
				// Passive-cycle documents and FatturaAutomezzoMancante get a locked
				// transport-sheet print in picking; the type checks below can still unlock it.
				if (UtilityGestionale.TipoFamiglia(paramEntity.TipoDocumento) == TipoFamigliaDocumento.CicloPassivo || paramEntity.TipoDocumento == TipologiaDocumento.FatturaAutomezzoMancante)
					ReadOnlyValues.Add("StampaSchedaTrasporto");
				// Outgoing bolle and the two order types form one group; every other type falls
				// into the else branch.
				if (paramEntity.TipoDocumento == TipologiaDocumento.BollaUscitaConsumoInterno || paramEntity.TipoDocumento == TipologiaDocumento.BollaUscitaConsumoInternoTrasp || paramEntity.TipoDocumento == TipologiaDocumento.BollaUscitaReso || paramEntity.TipoDocumento == TipologiaDocumento.BollaUscitaResoTrasp || paramEntity.TipoDocumento == TipologiaDocumento.OrdineAFornitore || paramEntity.TipoDocumento == TipologiaDocumento.OrdineDaCliente)
				{
					// Only a framework order locks registration. OrdineDaCliente with OrdineQuadro
					// true gets RegistraDocumento added; without it, or for any other type in this
					// group, the entry is removed.
					if (paramEntity.TipoDocumento != TipologiaDocumento.OrdineDaCliente)
						ReadOnlyValues.Remove("RegistraDocumento");
					else if (paramEntity.OrdineQuadro)
						ReadOnlyValues.Add("RegistraDocumento");
					else
						ReadOnlyValues.Remove("RegistraDocumento");
					ReadOnlyValues.Remove("StampaDocumento");
					// The transport sheet can only be printed together with the document, so it is
					// unlocked only when StampaDocumento is on.
					if (paramEntity.StampaDocumento)
						ReadOnlyValues.Remove("StampaSchedaTrasporto");
					else
						ReadOnlyValues.Add("StampaSchedaTrasporto");
					// Orders never post to the warehouse from picking, so that choice is locked.
					if (paramEntity.TipoDocumento == TipologiaDocumento.OrdineAFornitore || paramEntity.TipoDocumento == TipologiaDocumento.OrdineDaCliente)
						ReadOnlyValues.Add("RegistraMagazzino");
				}
				else
				{
					// These two invoice types get a locked warehouse posting in picking.
					if (paramEntity.TipoDocumento == TipologiaDocumento.FatturaAccompagnatoria || paramEntity.TipoDocumento == TipologiaDocumento.FatturaDaRicevereDaEEDaTerzisti)
						ReadOnlyValues.Add("RegistraMagazzino");
					// Incoming receipts keep registration editable; every other type outside the
					// first group gets it locked.
					if (paramEntity.TipoDocumento == TipologiaDocumento.RicevutaIngresso || paramEntity.TipoDocumento == TipologiaDocumento.DDTRicevutaIngresso || paramEntity.TipoDocumento == TipologiaDocumento.RicevutaIngressoTerzisti)
						ReadOnlyValues.Remove("RegistraDocumento");
					else
						ReadOnlyValues.Add("RegistraDocumento");
				}
				// The saved-document rules below are skipped for picking/invoicing.
				return;
			}
			// An emitted document, or one flagged RDAAutorizzazione, keeps its numbering locked.
			// This branch never removes the NumeraDocumento entry.
			if (paramEntity.DocumentoEmesso || paramEntity.RDAAutorizzazione)
				ReadOnlyValues.Add("NumeraDocumento");
			// Registration and warehouse posting are locked exactly when they have already been
			// done. Otherwise any existing lock is removed.
			if (paramEntity.DocumentoRegistrato)
				ReadOnlyValues.Add("RegistraDocumento");
			else
				ReadOnlyValues.Remove("RegistraDocumento");
			if (paramEntity.DocumentoRegistratoMagazzino)
				ReadOnlyValues.Add("RegistraMagazzino");
			else
				ReadOnlyValues.Remove("RegistraMagazzino");
			// Deferred passive-cycle documents adjust the locks just set. Types not listed in the
			// switch keep them as they are.
			if (paramEntity.FromOperazioniDifferite && UtilityGestionale.TipoFamiglia(paramEntity.TipoDocumento) == TipoFamigliaDocumento.CicloPassivo)
				switch (paramEntity.TipoDocumento)
				{
					// Orders to suppliers and EE/subcontractor invoices keep numbering editable
					// but lock warehouse posting.
					case TipologiaDocumento.OrdineAFornitore:
					case TipologiaDocumento.FatturaDaRicevereDaEEDaTerzisti:
						ReadOnlyValues.Remove("NumeraDocumento");
						ReadOnlyValues.Add("RegistraMagazzino");
						break;
					// Receipts lock numbering but keep registration editable, overriding the
					// DocumentoRegistrato lock above.
					case TipologiaDocumento.RicevutaIngresso:
					case TipologiaDocumento.DDTRicevutaIngresso:
						ReadOnlyValues.Add("NumeraDocumento");
						ReadOnlyValues.Remove("RegistraDocumento");
						break;
					case TipologiaDocumento.RicevutaIngressoTerzisti:
					case TipologiaDocumento.RicevutaIngressoDaTerzisti:
					case TipologiaDocumento.RicevutaIngressoTerzistiRicevibile:
					case TipologiaDocumento.RicevutaIngressoDaTerzistiRicevibile:
						ReadOnlyValues.Remove("RegistraDocumento");
						ReadOnlyValues.Add("NumeraDocumento");
						break;
				}
		}
		/// <summary>
		/// Recomputes the locks after the numbering choice changes. It uses a deferred-operations
		/// block by document family, then a per-type switch that runs in every case, then the
		/// licence rules.
		/// </summary>
		private void ImpostaNumeraDocumento(OperazioniDocumentiParamEntity paramEntity)
		{
			// Copies from paramEntity (source) into this instance (target) first, so the flag
			// overrides below are not overwritten by it.
			EntityMapper.Copy(paramEntity, this);
			if (paramEntity.FromOperazioniDifferite)
			{
				if (UtilityGestionale.TipoFamiglia(paramEntity.TipoDocumento) == TipoFamigliaDocumento.CicloAttivo)
				{
					if (paramEntity.TipoDocumento == TipologiaDocumento.OrdineDaCliente)
					{
						ReadOnlyValues.Add("RegistraMagazzino");
						// Example: NumeraDocumento true and OrdineQuadro false removes the
						// RegistraDocumento lock. Either numbering off or a framework order adds
						// it.
						if (paramEntity.NumeraDocumento && !paramEntity.OrdineQuadro)
							ReadOnlyValues.Remove("RegistraDocumento");
						else
							ReadOnlyValues.Add("RegistraDocumento");
					}
					if (paramEntity.TipoDocumento == TipologiaDocumento.FatturaAccompagnatoria)
					{
						ReadOnlyValues.Add("RegistraMagazzino");
						ReadOnlyValues.Add("RegistraDocumento");
					}
					// For these types numbering unlocks warehouse posting, while registration
					// stays locked either way.
					if (paramEntity.TipoDocumento == TipologiaDocumento.BollaTrasferimentoMagazzino || paramEntity.TipoDocumento == TipologiaDocumento.FatturaAutomezzoMancante || paramEntity.TipoDocumento == TipologiaDocumento.RichiestaMateriale)
					{
						if (paramEntity.NumeraDocumento)
							ReadOnlyValues.Remove("RegistraMagazzino");
						else
							ReadOnlyValues.Add("RegistraMagazzino");
						ReadOnlyValues.Add("RegistraDocumento");
					}
					// For these outgoing bolle numbering controls both locks together: on unlocks
					// both, off locks both.
					if (paramEntity.TipoDocumento == TipologiaDocumento.BollaUscitaConsumoInterno || paramEntity.TipoDocumento == TipologiaDocumento.BollaUscitaAutomezzo || paramEntity.TipoDocumento == TipologiaDocumento.BollaUscitaReso)
						if (paramEntity.NumeraDocumento)
						{
							ReadOnlyValues.Remove("RegistraMagazzino");
							ReadOnlyValues.Remove("RegistraDocumento");
						}
						else
						{
							ReadOnlyValues.Add("RegistraMagazzino");
							ReadOnlyValues.Add("RegistraDocumento");
						}
					// The transport variants always lock warehouse posting; only registration
					// follows numbering.
					if (paramEntity.TipoDocumento == TipologiaDocumento.BollaUscitaConsumoInternoTrasp || paramEntity.TipoDocumento == TipologiaDocumento.BollaUscitaAutomezzoTrasp || paramEntity.TipoDocumento == TipologiaDocumento.BollaUscitaResoTrasp)
					{
						ReadOnlyValues.Add("RegistraMagazzino");
						if (paramEntity.NumeraDocumento)
							ReadOnlyValues.Remove("RegistraDocumento");
						else
							ReadOnlyValues.Add("RegistraDocumento");
					}
				}
				else if (paramEntity.TipoDocumento == TipologiaDocumento.FatturaDaRicevereDaEstero || paramEntity.TipoDocumento == TipologiaDocumento.FatturaDaRicevereDaEEDaTerzisti)
				{
					// Foreign and EE/subcontractor invoices to receive lock both registration and
					// warehouse posting when deferred.
					ReadOnlyValues.Add("RegistraMagazzino");
					ReadOnlyValues.Add("RegistraDocumento");
				}
				// In deferred mode a document that is not numbered cannot be registered, so
				// RegistraDocumento is turned off.
				if (!paramEntity.NumeraDocumento)
					RegistraDocumento = false;
			}
			// This switch runs whether or not the document is deferred, so for these types it
			// decides the final lock state of the entries it touches.
			switch (paramEntity.TipoDocumento)
			{
				case TipologiaDocumento.OrdineDaCliente:
					// The same framework-order rule as in the deferred block, applied here for
					// every origin.
					if (paramEntity.NumeraDocumento && !paramEntity.OrdineQuadro)
						ReadOnlyValues.Remove("RegistraDocumento");
					else
						ReadOnlyValues.Add("RegistraDocumento");
					break;
				case TipologiaDocumento.OrdineAFornitore:
				case TipologiaDocumento.BollaUscitaConsumoInternoTrasp:
				case TipologiaDocumento.BollaUscitaAutomezzoTrasp:
				case TipologiaDocumento.BollaUscitaResoTrasp:
					if (paramEntity.NumeraDocumento)
						ReadOnlyValues.Remove("RegistraDocumento");
					else
						ReadOnlyValues.Add("RegistraDocumento");
					break;
				case TipologiaDocumento.BollaUscitaConsumoInterno:
				case TipologiaDocumento.BollaUscitaAutomezzo:
				case TipologiaDocumento.BollaUscitaReso:
					if (paramEntity.NumeraDocumento)
						ReadOnlyValues.Remove("RegistraDocumento");
					else
						ReadOnlyValues.Add("RegistraDocumento");
					// Plain outgoing bolle also tie warehouse posting to numbering: numbered
					// unlocks it, not numbered locks it.
					if (paramEntity.NumeraDocumento)
						ReadOnlyValues.Remove("RegistraMagazzino");
					else
						ReadOnlyValues.Add("RegistraMagazzino");
					break;
				case TipologiaDocumento.BollaTrasferimentoMagazzino:
				case TipologiaDocumento.RichiestaMateriale:
				case TipologiaDocumento.FatturaAutomezzoMancante:
					if (paramEntity.NumeraDocumento)
						ReadOnlyValues.Remove("RegistraMagazzino");
					else
						ReadOnlyValues.Add("RegistraMagazzino");
					break;
			}
			// The licence rules come last so a missing module can still force its operations off.
			ImpostaValoriDaLicenza(paramEntity);
		}
		/// <summary>
		/// Recomputes the locks after the registration choice changes. Picking/invoicing has its
		/// own rules and returns early. Deferred receipts adjust the value-update lock, and then a
		/// per-type switch decides the numbering lock.
		/// </summary>
		private void ImpostaRegistraDocumento(OperazioniDocumentiParamEntity paramEntity)
		{
			EntityMapper.Copy(paramEntity, this);
			// In picking, registration forces numbering on and locks it. In the passive cycle,
			// warehouse posting alone only locks numbering and does not set it.
			if (paramEntity.FromPickingFatturazione)
			{
				if (UtilityGestionale.TipoFamiglia(paramEntity.TipoDocumento) == TipoFamigliaDocumento.CicloPassivo)
				{
					// Example: a passive-cycle document with RegistraDocumento true gets
					// NumeraDocumento set true and locked. With only RegistraMagazzino true it is
					// locked at its current value. With neither it is unlocked.
					if (paramEntity.RegistraDocumento)
					{
						NumeraDocumento = true;
						ReadOnlyValues.Add("NumeraDocumento");
					}
					else if (paramEntity.RegistraMagazzino)
						ReadOnlyValues.Add("NumeraDocumento");
					else
						ReadOnlyValues.Remove("NumeraDocumento");
				}
				else
				{
					if (paramEntity.RegistraMagazzino || paramEntity.RegistraDocumento)
					{
						NumeraDocumento = true;
						ReadOnlyValues.Add("NumeraDocumento");
					}
					else
						ReadOnlyValues.Remove("NumeraDocumento");
				}
				return;
			}
			// For deferred documents, registration without numbering is turned off, except for the
			// six incoming receipt types, which can be registered unnumbered.
			if (paramEntity.FromOperazioniDifferite)
			{
				if (!paramEntity.NumeraDocumento && paramEntity.TipoDocumento != TipologiaDocumento.RicevutaIngressoTerzisti && paramEntity.TipoDocumento != TipologiaDocumento.RicevutaIngressoDaTerzisti && paramEntity.TipoDocumento != TipologiaDocumento.RicevutaIngressoTerzistiRicevibile && paramEntity.TipoDocumento != TipologiaDocumento.RicevutaIngressoDaTerzistiRicevibile && paramEntity.TipoDocumento != TipologiaDocumento.RicevutaIngresso && paramEntity.TipoDocumento != TipologiaDocumento.DDTRicevutaIngresso)
					RegistraDocumento = false;
				if (paramEntity.TipoDocumento == TipologiaDocumento.RicevutaIngressoTerzisti || paramEntity.TipoDocumento == TipologiaDocumento.RicevutaIngressoDaTerzisti || paramEntity.TipoDocumento == TipologiaDocumento.RicevutaIngressoTerzistiRicevibile || paramEntity.TipoDocumento == TipologiaDocumento.RicevutaIngressoDaTerzistiRicevibile || paramEntity.TipoDocumento == TipologiaDocumento.RicevutaIngresso || paramEntity.TipoDocumento == TipologiaDocumento.DDTRicevutaIngresso)
				{
					// Receipts may update warehouse values only when both posting and registration
					// are on. Example: RegistraMagazzino true but RegistraDocumento false locks
					// AggiornaValoriMagazzino and turns it off.
					if (!paramEntity.RegistraMagazzino || !paramEntity.RegistraDocumento)
						ReadOnlyValues.Add("AggiornaValoriMagazzino");
					else
						ReadOnlyValues.Remove("AggiornaValoriMagazzino");
					if (!paramEntity.RegistraDocumento)
						AggiornaValoriMagazzino = false;
				}
			}
			// For orders and outgoing bolle the numbering lock follows registration and warehouse
			// posting. Other types leave it unchanged.
			switch (paramEntity.TipoDocumento)
			{
				case TipologiaDocumento.OrdineDaCliente:
				case TipologiaDocumento.BollaUscitaConsumoInterno:
				case TipologiaDocumento.BollaUscitaAutomezzo:
				case TipologiaDocumento.BollaUscitaReso:
				case TipologiaDocumento.OrdineAFornitore:
				case TipologiaDocumento.BollaUscitaConsumoInternoTrasp:
				case TipologiaDocumento.BollaUscitaAutomezzoTrasp:
				case TipologiaDocumento.BollaUscitaResoTrasp:
					// Unregistered but emitted documents keep their numbering lock, because an
					// emitted document's numbering was locked by ImpostaFlag.
					if (paramEntity.RegistraDocumento)
						ReadOnlyValues.Add("NumeraDocumento");
					else if (!paramEntity.DocumentoEmesso)
						ReadOnlyValues.Remove("NumeraDocumento");
					if (!paramEntity.NumeraDocumento && paramEntity.RegistraDocumento)
						ReadOnlyValues.Add("NumeraDocumento");
					// Warehouse posting without registration also locks numbering.
					if (paramEntity.RegistraMagazzino && !paramEntity.RegistraDocumento)
						ReadOnlyValues.Add("NumeraDocumento");
					break;
			}
			// Licence rules run last, as in the other handlers.
			ImpostaValoriDaLicenza(paramEntity);
		}
		/// <summary>
		/// The transport sheet depends on printing the document: turning printing off locks the
		/// sheet option and clears it.
		/// </summary>
		private void ImpostaStampaDocumento(OperazioniDocumentiParamEntity paramEntity)
		{
			EntityMapper.Copy(paramEntity, this);
			if (paramEntity.StampaDocumento)
				ReadOnlyValues.Remove("StampaSchedaTrasporto");
			else
			{
				ReadOnlyValues.Add("StampaSchedaTrasporto");
				StampaSchedaTrasporto = false;
			}
		}
		/// <summary>
		/// Recomputes the locks after the warehouse posting choice changes. Like
		/// ImpostaRegistraDocumento it has an early-return picking branch and an early-return
		/// deferred branch, then a per-type switch and the licence rules.
		/// </summary>
		private void ImpostaRegistraMagazzino(OperazioniDocumentiParamEntity paramEntity)
		{
			EntityMapper.Copy(paramEntity, this);
			// In picking, warehouse posting forces numbering on and locks it. Registration alone
			// only locks it.
			if (paramEntity.FromPickingFatturazione)
			{
				if (paramEntity.RegistraMagazzino)
				{
					NumeraDocumento = true;
					ReadOnlyValues.Add("NumeraDocumento");
				}
				else if (paramEntity.RegistraDocumento)
					ReadOnlyValues.Add("NumeraDocumento");
				else
					ReadOnlyValues.Remove("NumeraDocumento");
				return;
			}
			// Deferred documents return before the per-type switch and before the licence rules.
			if (paramEntity.FromOperazioniDifferite)
			{
				// Passive-cycle deferred documents turn registration off when unnumbered (receipts
				// excepted). Value updates are allowed only while warehouse posting is on.
				if (UtilityGestionale.TipoFamiglia(paramEntity.TipoDocumento) == TipoFamigliaDocumento.CicloPassivo)
				{
					if (!paramEntity.NumeraDocumento && paramEntity.TipoDocumento != TipologiaDocumento.RicevutaIngressoTerzisti && paramEntity.TipoDocumento != TipologiaDocumento.RicevutaIngressoDaTerzisti && paramEntity.TipoDocumento != TipologiaDocumento.RicevutaIngressoTerzistiRicevibile && paramEntity.TipoDocumento != TipologiaDocumento.RicevutaIngressoDaTerzistiRicevibile && paramEntity.TipoDocumento != TipologiaDocumento.RicevutaIngresso && paramEntity.TipoDocumento != TipologiaDocumento.DDTRicevutaIngresso)
						RegistraDocumento = false;
					if (paramEntity.RegistraMagazzino)
						ReadOnlyValues.Remove("AggiornaValoriMagazzino");
					else
					{
						ReadOnlyValues.Add("AggiornaValoriMagazzino");
						AggiornaValoriMagazzino = false;
					}
				}
				else
				{
					// Active-cycle deferred documents lock numbering as soon as either posting or
					// registration is on.
					if (paramEntity.RegistraMagazzino || paramEntity.RegistraDocumento)
						ReadOnlyValues.Add("NumeraDocumento");
					else
						ReadOnlyValues.Remove("NumeraDocumento");
				}
				return;
			}
			// Only these warehouse-moving types get the value-update and numbering adjustments.
			// Any other type goes straight to the licence rules.
			switch (paramEntity.TipoDocumento)
			{
				case TipologiaDocumento.BollaTrasferimentoMagazzino:
				case TipologiaDocumento.BollaUscitaConsumoInterno:
				case TipologiaDocumento.BollaUscitaAutomezzo:
				case TipologiaDocumento.RichiestaMateriale:
				case TipologiaDocumento.RicevutaIngresso:
				case TipologiaDocumento.RicevutaIngressoTerzisti:
				case TipologiaDocumento.DDTRicevutaIngresso:
				case TipologiaDocumento.BollaUscitaConsumoInternoTrasp:
				case TipologiaDocumento.BollaUscitaAutomezzoTrasp:
				case TipologiaDocumento.RicevutaIngressoTerzistiRicevibile:
				case TipologiaDocumento.FatturaAutomezzoMancante:
					// The value-update option stays editable while either posting or value update
					// is on.
					if (paramEntity.RegistraMagazzino || paramEntity.AggiornaValoriMagazzino)
						ReadOnlyValues.Remove("AggiornaValoriMagazzino");
					else
						ReadOnlyValues.Add("AggiornaValoriMagazzino");
					// When value update ends up locked, the request is cleared on paramEntity, not
					// on this instance; this instance's flag was already copied at the start.
					if (ReadOnlyValues.Contains("AggiornaValoriMagazzino"))
						paramEntity.AggiornaValoriMagazzino = false;
					// For transfers, material requests and FatturaAutomezzoMancante, warehouse
					// posting locks numbering.
					if (paramEntity.TipoDocumento == TipologiaDocumento.BollaTrasferimentoMagazzino || paramEntity.TipoDocumento == TipologiaDocumento.FatturaAutomezzoMancante || paramEntity.TipoDocumento == TipologiaDocumento.RichiestaMateriale)
					{
						if (paramEntity.RegistraMagazzino)
							ReadOnlyValues.Add("NumeraDocumento");
						else
							ReadOnlyValues.Remove("NumeraDocumento");
						if (!paramEntity.NumeraDocumento && paramEntity.RegistraMagazzino)
							ReadOnlyValues.Add("NumeraDocumento");
					}
					// For these outgoing bolle, numbering is locked by warehouse posting, or by
					// registration when posting is off.
					if (paramEntity.TipoDocumento == TipologiaDocumento.BollaUscitaConsumoInterno || paramEntity.TipoDocumento == TipologiaDocumento.BollaUscitaAutomezzo || paramEntity.TipoDocumento == TipologiaDocumento.BollaUscitaConsumoInternoTrasp || paramEntity.TipoDocumento == TipologiaDocumento.BollaUscitaAutomezzoTrasp)
					{
						if (paramEntity.RegistraMagazzino)
							ReadOnlyValues.Add("NumeraDocumento");
						else
							ReadOnlyValues.Remove("NumeraDocumento");
						if (paramEntity.RegistraDocumento && !paramEntity.RegistraMagazzino)
							ReadOnlyValues.Add("NumeraDocumento");
					}
					// BollaUscitaConsumoInternoTrasp can never post to the warehouse here. Both
					// this instance and paramEntity are cleared, and the option is locked.
					if (paramEntity.TipoDocumento == TipologiaDocumento.BollaUscitaConsumoInternoTrasp)
					{
						RegistraMagazzino = false;
						paramEntity.RegistraMagazzino = false;
						ReadOnlyValues.Add("RegistraMagazzino");
					}
					break;
			}
			ImpostaValoriDaLicenza(paramEntity);
		}
		/// <summary>
		/// Only the two receipt types react to a value-update change. Other types only get the
		/// licence rules.
		/// </summary>
		private void ImpostaAggiornaValoriMagazzino(OperazioniDocumentiParamEntity paramEntity)
		{
			EntityMapper.Copy(paramEntity, this);
			switch (paramEntity.TipoDocumento)
			{
				case TipologiaDocumento.RicevutaIngresso:
				case TipologiaDocumento.DDTRicevutaIngresso:
					// Updating values locks warehouse posting. Turning it off unlocks posting only
					// if the document has not yet been posted to the warehouse.
					if (paramEntity.AggiornaValoriMagazzino)
						ReadOnlyValues.Add("RegistraMagazzino");
					else if (!paramEntity.DocumentoRegistratoMagazzino)
						ReadOnlyValues.Remove("RegistraMagazzino");
					break;
			}
			ImpostaValoriDaLicenza(paramEntity);
		}
		/// <summary>
		/// Decides which operations are hidden for each document type. This step only adds names,
		/// so anything hidden by an earlier call stays hidden.
		/// </summary>
		private void ImpostaVisibilitaOpzioni(OperazioniDocumentiParamEntity paramEntity)
		{
			EntityMapper.Copy(paramEntity, this);
			switch (paramEntity.TipoDocumento)
			{
				// These invoice types hide registration and both warehouse operations.
				case TipologiaDocumento.FatturaAccompagnatoria:
				case TipologiaDocumento.FatturaDaRicevereDaEstero:
				case TipologiaDocumento.FatturaDaRicevereDaEEDaTerzisti:
					HiddenValues.Add("RegistraDocumento");
					HiddenValues.Add("RegistraMagazzino");
					HiddenValues.Add("AggiornaValoriMagazzino");
					break;
				case TipologiaDocumento.OrdineDaCliente:
					// A framework customer order also hides registration; every customer order
					// hides the warehouse operations.
					if (paramEntity.OrdineQuadro)
						HiddenValues.Add("RegistraDocumento");
					HiddenValues.Add("RegistraMagazzino");
					HiddenValues.Add("AggiornaValoriMagazzino");
					break;
				case TipologiaDocumento.OrdineAFornitore:
				case TipologiaDocumento.OrdineImportazione:
					HiddenValues.Add("RegistraMagazzino");
					HiddenValues.Add("AggiornaValoriMagazzino");
					break;
				case TipologiaDocumento.BollaTrasferimentoMagazzino:
				case TipologiaDocumento.RichiestaMateriale:
				case TipologiaDocumento.FatturaAutomezzoMancante:
					// Warehouse posting stays visible only while it is requested.
					if (!paramEntity.RegistraMagazzino)
						HiddenValues.Add("RegistraMagazzino");
					HiddenValues.Add("RegistraDocumento");
					HiddenValues.Add("AggiornaValoriMagazzino");
					break;
				case TipologiaDocumento.BollaUscitaConsumoInterno:
				case TipologiaDocumento.BollaUscitaAutomezzo:
				case TipologiaDocumento.BollaUscitaReso:
				case TipologiaDocumento.BollaUscitaConsumoInternoTrasp:
				case TipologiaDocumento.BollaUscitaAutomezzoTrasp:
				case TipologiaDocumento.BollaUscitaResoTrasp:
					HiddenValues.Add("AggiornaValoriMagazzino");
					if (!paramEntity.RegistraMagazzino)
						HiddenValues.Add("RegistraMagazzino");
					break;
				case TipologiaDocumento.RicevutaIngresso:
				case TipologiaDocumento.DDTRicevutaIngresso:
					// Receipts never show numbering.
					HiddenValues.Add("NumeraDocumento");
					if (!paramEntity.RegistraMagazzino)
						HiddenValues.Add("RegistraMagazzino");
					break;
				case TipologiaDocumento.RicevutaIngressoTerzisti:
				case TipologiaDocumento.RicevutaIngressoDaTerzisti:
				case TipologiaDocumento.RicevutaIngressoTerzistiRicevibile:
				case TipologiaDocumento.RicevutaIngressoDaTerzistiRicevibile:
					HiddenValues.Add("NumeraDocumento");
					if (!paramEntity.RegistraMagazzino)
						HiddenValues.Add("RegistraMagazzino");
					// Subcontractor receipts also hide value update unless it is requested.
					if (!paramEntity.AggiornaValoriMagazzino)
						HiddenValues.Add("AggiornaValoriMagazzino");
					break;
			}
			ImpostaValoriDaLicenza(paramEntity);
		}
		private void PulisciCollezioni()
		{
			ReadOnlyValues.Clear();
			HiddenValues.Clear();
		}
		/// <summary>
		/// Applies the licence limits after the other rules. It checks Contains before each Add or
		/// Remove, so it adds no second copy of an entry.
		/// </summary>
		private void ImpostaValoriDaLicenza(OperazioniDocumentiParamEntity paramEntity)
		{
			// Without the administration module, these outgoing bolle and subcontractor receipts
			// cannot be registered: the flag is cleared and the option locked and hidden.
			if (!ModuloAmministrazioneAbilitato)
				if (paramEntity.TipoDocumento == TipologiaDocumento.BollaUscitaConsumoInterno
					|| paramEntity.TipoDocumento == TipologiaDocumento.BollaUscitaConsumoInternoTrasp
					|| paramEntity.TipoDocumento == TipologiaDocumento.BollaUscitaAutomezzo
					|| paramEntity.TipoDocumento == TipologiaDocumento.BollaUscitaAutomezzoTrasp
					|| paramEntity.TipoDocumento == TipologiaDocumento.BollaUscitaReso
					|| paramEntity.TipoDocumento == TipologiaDocumento.BollaUscitaResoTrasp
					|| paramEntity.TipoDocumento == TipologiaDocumento.RicevutaIngressoTerzisti
					|| paramEntity.TipoDocumento == TipologiaDocumento.RicevutaIngressoTerzistiRicevibile
					|| paramEntity.TipoDocumento == TipologiaDocumento.RicevutaIngressoDaTerzisti
					|| paramEntity.TipoDocumento == TipologiaDocumento.RicevutaIngressoDaTerzistiRicevibile)
				{
					RegistraDocumento = false;
					if (!ReadOnlyValues.Contains("RegistraDocumento"))
						ReadOnlyValues.Add("RegistraDocumento");
					if (!HiddenValues.Contains("RegistraDocumento"))
						HiddenValues.Add("RegistraDocumento");
					// Numbering is unlocked because registration, which could have locked it, is
					// no longer possible.
					if (ReadOnlyValues.Contains("NumeraDocumento"))
						ReadOnlyValues.Remove("NumeraDocumento");
				}
			// Without the warehouse module, every document type loses both warehouse operations,
			// locked and hidden.
			if (!ModuloMagazzinoAbilitato)
			{
				RegistraMagazzino = false;
				AggiornaValoriMagazzino = false;
				if (!ReadOnlyValues.Contains("RegistraMagazzino"))
					ReadOnlyValues.Add("RegistraMagazzino");
				if (!ReadOnlyValues.Contains("AggiornaValoriMagazzino"))
					ReadOnlyValues.Add("AggiornaValoriMagazzino");
				if (!HiddenValues.Contains("RegistraMagazzino"))
					HiddenValues.Add("RegistraMagazzino");
				if (!HiddenValues.Contains("AggiornaValoriMagazzino"))
					HiddenValues.Add("AggiornaValoriMagazzino");
			}
		}
	}
}
