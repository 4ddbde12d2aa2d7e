/*
 * Validates a quotation-per-job entity before it is saved, adding error messages to the caller's
 * list rather than throwing. OnIsValid runs the base checks first. Then, only for added or
 * modified entities, it checks the party reference according to TipoAnagrafica, the header
 * Commessa when the quote is confirmed and GeneraAnalitica is set, and that at least one of
 * sixteen row collections is non-empty when the state is Confermato or InStudio. It then checks
 * RigheSAL descriptions and runs the same rule pattern over each of the sixteen collections in
 * turn, with header values deciding which row rules apply.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Entity;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
	public partial class PreventiviPerCommessaEntity : PreventivazioneEntityBase
	{
		/// <summary>
		/// Overrides the base validation hook; the outcome is visible only through the entries
		/// appended to messageList, since nothing is returned or thrown here.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
		{
			// Base checks run first, so their messages precede the ones added below; dropping this
			// call would lose whatever the base class validates.
			base.OnIsValid(messageList);

			// Entities in any other state, such as deleted or unchanged ones, get only the base
			// checks; none of the header or row rules below run for them.
			if (EntityState == CardEntityState.Added || EntityState == CardEntityState.Modified)
			{
				// Zero is treated as "no party selected". Whether that is an error depends on the
				// party type: IdAnagrafica 0 with TipoAnagrafica.Cliente adds one error, while 0
				// with Fornitore adds nothing.
				if (IdAnagrafica == 0)
				{
					// There is no default branch, so any TipoAnagrafica value not listed here also
					// adds no message when IdAnagrafica is 0.
					switch (TipoAnagrafica)
					{
						// Supplier and agent quotes may be saved without a party; these cases only
						// break out of the switch.
						case TipoAnagrafica.Fornitore:
						case TipoAnagrafica.Agente:
							break;
						// The third argument names the property the error belongs to, so both the
						// customer and the lead message point at IdAnagrafica.
						case TipoAnagrafica.Cliente:
							messageList.Add(new MessageItem("Il cliente è un dato obbligatorio", -1, "IdAnagrafica", MessageType.Error));
							break;
						case TipoAnagrafica.Lead:
							messageList.Add(new MessageItem("Il leads è un dato obbligatorio", -1, "IdAnagrafica", MessageType.Error));
							break;
					}
				}

				// Header-level job check, needing all three conditions: a confirmed quote with
				// GeneraAnalitica false may keep an empty or whitespace-only Commessa, and a quote
				// in any other state is not checked here at all.
				if (this.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato && string.IsNullOrWhiteSpace(this.Commessa) && this.GeneraAnalitica)
				{
					messageList.Add(new MessageItem("Non possibile procedere al salvataggio di un Preventivo in stato confermanto in quanto non stata impostata la Commessa", -1, "Commessa", MessageType.Error));
				}
				// The empty-quote check applies to both Confermato and InStudio, not only to
				// confirmed quotes.
				if (this.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato || this.StatoAvanzamento == StatoAvanzamentoPreventivo.InStudio)
				{
					// The error is raised only when every one of the sixteen collections is empty;
					// a single row in any cost or revenue collection is enough to pass. A new row
					// collection added to the entity would have to join this chain, or a quote
					// holding only that kind of row would fail here.
					if (RighePreventivoGenericoCosto.Count == 0
							&& RighePreventivoGenericoRicavo.Count == 0
							&& RighePreventivoManodopera.Count == 0
							&& RighePreventivoManodoperaRic.Count == 0
							&& RighePreventivoManodEsterna.Count == 0
							&& RighePreventivoManodEsternaRic.Count == 0
							&& RighePreventivoMaterialiCosto.Count == 0
							&& RighePreventivoMaterialiRicavo.Count == 0
							&& RighePreventivoMatRilevCosto.Count == 0
							&& RighePreventivoMatRilevRicavo.Count == 0
							&& RighePreventivoServiziCosto.Count == 0
							&& RighePreventivoServiziRicavo.Count == 0
							&& RighePreventivoLavIntCosto.Count == 0
							&& RighePreventivoLavIntRicavo.Count == 0
							&& RighePreventivoLavEstCosto.Count == 0
							&& RighePreventivoLavEstRicavo.Count == 0
						)
					{
						// This overload carries no property name, so the message is not tied to a
						// single field.
						messageList.Add(new MessageItem("Non possibile procedere al salvataggio di un Preventivo in stato confermanto in quanto non sono presenti righe di movimentazione", -1, MessageType.Error));
					}
				}
				// RowValidations gathers the rules for one collection; a fresh instance is built
				// before each collection, so the rules passed to a collection's
				// CheckValidationRules are only those written for its own row type.
				var rowValidations = new RowValidations();
				// SAL rows need a non-blank description in every state, unlike the job and account
				// rules below. Each Message lambda receives the row and its position and passes
				// pos alongside text holding a {0} placeholder.
				rowValidations.Add(new RowValidation<RigaPreventivoSAL> { Predicate = a => string.IsNullOrWhiteSpace(a.Descrizione), Message = (row, pos) => new MessageItem("Capitolo Di Spesa Riga: {0} - Impostare la descrizione", -1, MessageType.Error, pos) });
				// The rules are evaluated here, before rowValidations is replaced, so each
				// collection is checked against the list built just above it.
				RigheSAL.CheckValidationRules(rowValidations, messageList);

				// From here the same block repeats for the sixteen row collections: one rule added
				// in every state, plus up to two more that depend on StatoAvanzamento, Commessa
				// and GeneraAnalitica.
				rowValidations = new RowValidations();
				// IdSAL 0 means the row has no expense chapter; this rule is added regardless of
				// StatoAvanzamento, so even an InStudio quote needs each generic cost row linked
				// to a SAL entry.
				rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoGenericoCosto> { Predicate = a => a.IdSAL == 0, Message = (row, pos) => new MessageItem("Generico Costo Riga: {0} - Impostare il Capitolo di Spesa", -1, MessageType.Error, pos) });
				// The remaining rules are added only for confirmed quotes; for example, an
				// InStudio row with blank CodCommessa and CodContoAnalitico raises no job or
				// account error.
				if (this.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato)
				{
					// Mirrors the header check: when the header has no Commessa, each row must
					// carry its own CodCommessa. Once the header holds a job code, for example
					// "C01", this rule is not added and rows may leave CodCommessa blank.
					if (string.IsNullOrWhiteSpace(this.Commessa) && this.GeneraAnalitica)
					{
						rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoGenericoCosto> { Predicate = a => string.IsNullOrWhiteSpace(a.CodCommessa), Message = (row, pos) => new MessageItem("Generico Costo Riga: {0} - Impostare la commessa", -1, MessageType.Error, pos) });
					}

					// Unlike the job rule, this one is always added for confirmed quotes, but
					// GeneraAnalitica is tested inside the predicate, so with the flag false the
					// rule is present yet never matches. The lambda captures this and reads the
					// flag when CheckValidationRules runs.
					rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoGenericoCosto> { Predicate = a => string.IsNullOrWhiteSpace(a.CodContoAnalitico) && this.GeneraAnalitica, Message = (row, pos) => new MessageItem("Generico Costo Riga: {0} - Impostare il conto analitico", -1, MessageType.Error, pos) });
				}
				// Each message starts with a prefix such as "Generico Costo Riga", which tells the
				// user which collection the offending row belongs to.
				RighePreventivoGenericoCosto.CheckValidationRules(rowValidations, messageList);
				rowValidations = new RowValidations();
				rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoGenericoRicavo> { Predicate = a => a.IdSAL == 0, Message = (row, pos) => new MessageItem("Generico Ricavo Riga: {0} - Impostare il Capitolo di Spesa", -1, MessageType.Error, pos) });
				if (this.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato)
				{
					if (string.IsNullOrWhiteSpace(this.Commessa) && this.GeneraAnalitica)
					{
						rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoGenericoRicavo> { Predicate = a => string.IsNullOrWhiteSpace(a.CodCommessa), Message = (row, pos) => new MessageItem("Generico Ricavo Riga: {0} - Impostare la commessa", -1, MessageType.Error, pos) });
					}

					// Revenue rows follow exactly the same conditions as cost rows, including the
					// IdSAL requirement, so an unconfirmed quote still needs a chapter on every
					// revenue row.
					rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoGenericoRicavo> { Predicate = a => string.IsNullOrWhiteSpace(a.CodContoAnalitico) && this.GeneraAnalitica, Message = (row, pos) => new MessageItem("Generico Ricavo Riga: {0} - Impostare il conto analitico", -1, MessageType.Error, pos) });
				}
				// Each collection appends to the same messageList, so errors from all collections
				// accumulate instead of stopping at the first collection that fails.
				RighePreventivoGenericoRicavo.CheckValidationRules(rowValidations, messageList);
				rowValidations = new RowValidations();
				rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoManodopera> { Predicate = a => a.IdSAL == 0, Message = (row, pos) => new MessageItem("Manodopera Costo Riga: {0} - Impostare il Capitolo di Spesa", -1, MessageType.Error, pos) });
				if (this.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato)
				{
					if (string.IsNullOrWhiteSpace(this.Commessa) && this.GeneraAnalitica)
					{
						rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoManodopera> { Predicate = a => string.IsNullOrWhiteSpace(a.CodCommessa), Message = (row, pos) => new MessageItem("Manodopera Costo Riga: {0} - Impostare la commessa", -1, MessageType.Error, pos) });
					}

					rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoManodopera> { Predicate = a => string.IsNullOrWhiteSpace(a.CodContoAnalitico) && this.GeneraAnalitica, Message = (row, pos) => new MessageItem("Manodopera Costo Riga: {0} - Impostare il conto analitico", -1, MessageType.Error, pos) });
				}
				// Internal labour cost rows use RighePreventivoManodopera, whose row type carries
				// no Costo suffix; the rule type parameter and the collection stay paired in every
				// block.
				RighePreventivoManodopera.CheckValidationRules(rowValidations, messageList);
				rowValidations = new RowValidations();
				rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoManodoperaRicavo> { Predicate = a => a.IdSAL == 0, Message = (row, pos) => new MessageItem("Manodopera Ricavo Riga: {0} - Impostare il Capitolo di Spesa", -1, MessageType.Error, pos) });
				if (this.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato)
				{
					if (string.IsNullOrWhiteSpace(this.Commessa) && this.GeneraAnalitica)
					{
						rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoManodoperaRicavo> { Predicate = a => string.IsNullOrWhiteSpace(a.CodCommessa), Message = (row, pos) => new MessageItem("Manodopera Ricavo Riga: {0} - Impostare la commessa", -1, MessageType.Error, pos) });
					}

					rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoManodoperaRicavo> { Predicate = a => string.IsNullOrWhiteSpace(a.CodContoAnalitico) && this.GeneraAnalitica, Message = (row, pos) => new MessageItem("Manodopera Ricavo Riga: {0} - Impostare il conto analitico", -1, MessageType.Error, pos) });
				}
				// Labour revenue rows live in RighePreventivoManodoperaRic with rows of type
				// RigaMovimentoAnaliticoPreventivoManodoperaRicavo; a copied block has to keep
				// that pairing in step.
				RighePreventivoManodoperaRic.CheckValidationRules(rowValidations, messageList);
				rowValidations = new RowValidations();
				rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoManodoperaEsterna> { Predicate = a => a.IdSAL == 0, Message = (row, pos) => new MessageItem("Manodopera Esterna Costo Riga: {0} - Impostare il Capitolo di Spesa", -1, MessageType.Error, pos) });
				if (this.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato)
				{
					if (string.IsNullOrWhiteSpace(this.Commessa) && this.GeneraAnalitica)
					{
						rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoManodoperaEsterna> { Predicate = a => string.IsNullOrWhiteSpace(a.CodCommessa), Message = (row, pos) => new MessageItem("Manodopera Esterna Costo Riga: {0} - Impostare la commessa", -1, MessageType.Error, pos) });
					}

					rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoManodoperaEsterna> { Predicate = a => string.IsNullOrWhiteSpace(a.CodContoAnalitico) && this.GeneraAnalitica, Message = (row, pos) => new MessageItem("Manodopera Esterna Costo Riga: {0} - Impostare il conto analitico", -1, MessageType.Error, pos) });
				}
				// External labour costs: the same three rules, with messages prefixed "Manodopera
				// Esterna Costo Riga".
				RighePreventivoManodEsterna.CheckValidationRules(rowValidations, messageList);
				rowValidations = new RowValidations();
				rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoManodoperaEsternaRicavo> { Predicate = a => a.IdSAL == 0, Message = (row, pos) => new MessageItem("Manodopera Esterna Ricavo Riga: {0} - Impostare il Capitolo di Spesa", -1, MessageType.Error, pos) });
				if (this.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato)
				{
					if (string.IsNullOrWhiteSpace(this.Commessa) && this.GeneraAnalitica)
					{
						rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoManodoperaEsternaRicavo> { Predicate = a => string.IsNullOrWhiteSpace(a.CodCommessa), Message = (row, pos) => new MessageItem("Manodopera Esterna Ricavo Riga: {0} - Impostare la commessa", -1, MessageType.Error, pos) });
					}

					rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoManodoperaEsternaRicavo> { Predicate = a => string.IsNullOrWhiteSpace(a.CodContoAnalitico) && this.GeneraAnalitica, Message = (row, pos) => new MessageItem("Manodopera Esterna Ricavo Riga: {0} - Impostare il conto analitico", -1, MessageType.Error, pos) });
				}
				// External labour revenue; as in every block, the job rule depends on the header
				// values read when the block is built, while the account rule reads
				// GeneraAnalitica at evaluation time.
				RighePreventivoManodEsternaRic.CheckValidationRules(rowValidations, messageList);
				rowValidations = new RowValidations();
				rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoMaterialiCosto> { Predicate = a => a.IdSAL == 0, Message = (row, pos) => new MessageItem("Materiali Acquistati Costo Riga: {0} - Impostare il Capitolo di Spesa", -1, MessageType.Error, pos) });
				if (this.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato)
				{
					if (string.IsNullOrWhiteSpace(this.Commessa) && this.GeneraAnalitica)
					{
						rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoMaterialiCosto> { Predicate = a => string.IsNullOrWhiteSpace(a.CodCommessa), Message = (row, pos) => new MessageItem("Materiali Acquistati Costo Riga: {0} - Impostare la commessa", -1, MessageType.Error, pos) });
					}

					rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoMaterialiCosto> { Predicate = a => string.IsNullOrWhiteSpace(a.CodContoAnalitico) && this.GeneraAnalitica, Message = (row, pos) => new MessageItem("Materiali Acquistati Costo Riga: {0} - Impostare il conto analitico", -1, MessageType.Error, pos) });
				}
				// Purchased materials costs, checked against
				// RigaMovimentoAnaliticoPreventivoMaterialiCosto rules.
				RighePreventivoMaterialiCosto.CheckValidationRules(rowValidations, messageList);
				rowValidations = new RowValidations();
				rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoMaterialiRicavo> { Predicate = a => a.IdSAL == 0, Message = (row, pos) => new MessageItem("Materiali Acquistati Ricavo Riga: {0} - Impostare il Capitolo di Spesa", -1, MessageType.Error, pos) });
				if (this.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato)
				{
					if (string.IsNullOrWhiteSpace(this.Commessa) && this.GeneraAnalitica)
					{
						rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoMaterialiRicavo> { Predicate = a => string.IsNullOrWhiteSpace(a.CodCommessa), Message = (row, pos) => new MessageItem("Materiali Acquistati Ricavo Riga: {0} - Impostare la commessa", -1, MessageType.Error, pos) });
					}

					rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoMaterialiRicavo> { Predicate = a => string.IsNullOrWhiteSpace(a.CodContoAnalitico) && this.GeneraAnalitica, Message = (row, pos) => new MessageItem("Materiali Acquistati Ricavo Riga: {0} - Impostare il conto analitico", -1, MessageType.Error, pos) });
				}
				// Purchased materials revenue rows; their messages use the "Materiali Acquistati
				// Ricavo Riga" prefix.
				RighePreventivoMaterialiRicavo.CheckValidationRules(rowValidations, messageList);
				rowValidations = new RowValidations();
				rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoMaterialiRilevatiCosto> { Predicate = a => a.IdSAL == 0, Message = (row, pos) => new MessageItem("Materiali Rilevati Costo Riga: {0} - Impostare il Capitolo di Spesa", -1, MessageType.Error, pos) });
				if (this.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato)
				{
					if (string.IsNullOrWhiteSpace(this.Commessa) && this.GeneraAnalitica)
					{
						rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoMaterialiRilevatiCosto> { Predicate = a => string.IsNullOrWhiteSpace(a.CodCommessa), Message = (row, pos) => new MessageItem("Materiali Rilevati Costo Riga: {0} - Impostare la commessa", -1, MessageType.Error, pos) });
					}

					rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoMaterialiRilevatiCosto> { Predicate = a => string.IsNullOrWhiteSpace(a.CodContoAnalitico) && this.GeneraAnalitica, Message = (row, pos) => new MessageItem("Materiali Rilevati Costo Riga: {0} - Impostare il conto analitico", -1, MessageType.Error, pos) });
				}
				// Recorded materials, held in RighePreventivoMatRilevCosto, use the
				// RigaMovimentoAnaliticoPreventivoMaterialiRilevatiCosto row type in their rules.
				RighePreventivoMatRilevCosto.CheckValidationRules(rowValidations, messageList);
				rowValidations = new RowValidations();
				rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoMaterialiRilevatiRicavo> { Predicate = a => a.IdSAL == 0, Message = (row, pos) => new MessageItem("Materiali Rilevati Ricavo Riga: {0} - Impostare il Capitolo di Spesa", -1, MessageType.Error, pos) });
				if (this.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato)
				{
					if (string.IsNullOrWhiteSpace(this.Commessa) && this.GeneraAnalitica)
					{
						rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoMaterialiRilevatiRicavo> { Predicate = a => string.IsNullOrWhiteSpace(a.CodCommessa), Message = (row, pos) => new MessageItem("Materiali Rilevati Ricavo Riga: {0} - Impostare la commessa", -1, MessageType.Error, pos) });
					}

					rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoMaterialiRilevatiRicavo> { Predicate = a => string.IsNullOrWhiteSpace(a.CodContoAnalitico) && this.GeneraAnalitica, Message = (row, pos) => new MessageItem("Materiali Rilevati Ricavo Riga: {0} - Impostare il conto analitico", -1, MessageType.Error, pos) });
				}
				// Recorded materials revenue, the matching revenue collection for the block above.
				RighePreventivoMatRilevRicavo.CheckValidationRules(rowValidations, messageList);
				rowValidations = new RowValidations();
				rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoServiziCosto> { Predicate = a => a.IdSAL == 0, Message = (row, pos) => new MessageItem("Servizi Costo Riga: {0} - Impostare il Capitolo di Spesa", -1, MessageType.Error, pos) });
				if (this.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato)
				{
					if (string.IsNullOrWhiteSpace(this.Commessa) && this.GeneraAnalitica)
					{
						rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoServiziCosto> { Predicate = a => string.IsNullOrWhiteSpace(a.CodCommessa), Message = (row, pos) => new MessageItem("Servizi Costo Riga: {0} - Impostare la commessa", -1, MessageType.Error, pos) });
					}

					rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoServiziCosto> { Predicate = a => string.IsNullOrWhiteSpace(a.CodContoAnalitico) && this.GeneraAnalitica, Message = (row, pos) => new MessageItem("Servizi Costo Riga: {0} - Impostare il conto analitico", -1, MessageType.Error, pos) });
				}
				// Service cost rows: with a confirmed quote, blank header Commessa and
				// GeneraAnalitica true, a row lacking both CodCommessa and CodContoAnalitico
				// matches two rules here.
				RighePreventivoServiziCosto.CheckValidationRules(rowValidations, messageList);
				rowValidations = new RowValidations();
				rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoServiziRicavo> { Predicate = a => a.IdSAL == 0, Message = (row, pos) => new MessageItem("Servizi Ricavo Riga: {0} - Impostare il Capitolo di Spesa", -1, MessageType.Error, pos) });
				if (this.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato)
				{
					if (string.IsNullOrWhiteSpace(this.Commessa) && this.GeneraAnalitica)
					{
						rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoServiziRicavo> { Predicate = a => string.IsNullOrWhiteSpace(a.CodCommessa), Message = (row, pos) => new MessageItem("Servizi Ricavo Riga: {0} - Impostare la commessa", -1, MessageType.Error, pos) });
					}

					rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoServiziRicavo> { Predicate = a => string.IsNullOrWhiteSpace(a.CodContoAnalitico) && this.GeneraAnalitica, Message = (row, pos) => new MessageItem("Servizi Ricavo Riga: {0} - Impostare il conto analitico", -1, MessageType.Error, pos) });
				}
				// Service revenue rows, built with the same state-dependent rule set.
				RighePreventivoServiziRicavo.CheckValidationRules(rowValidations, messageList);
				rowValidations = new RowValidations();
				rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoLavInterneCosto> { Predicate = a => a.IdSAL == 0, Message = (row, pos) => new MessageItem("Lav. Interne Costo Riga: {0} - Impostare il Capitolo di Spesa", -1, MessageType.Error, pos) });
				if (this.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato)
				{
					if (string.IsNullOrWhiteSpace(this.Commessa) && this.GeneraAnalitica)
					{
						rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoLavInterneCosto> { Predicate = a => string.IsNullOrWhiteSpace(a.CodCommessa), Message = (row, pos) => new MessageItem("Lav. Interne Costo Riga: {0} - Impostare la commessa", -1, MessageType.Error, pos) });
					}

					rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoLavInterneCosto> { Predicate = a => string.IsNullOrWhiteSpace(a.CodContoAnalitico) && this.GeneraAnalitica, Message = (row, pos) => new MessageItem("Lav. Interne Costo Riga: {0} - Impostare il conto analitico", -1, MessageType.Error, pos) });
				}
				// Internal processing costs; the "Lav. Interne" prefix in the messages identifies
				// this collection.
				RighePreventivoLavIntCosto.CheckValidationRules(rowValidations, messageList);
				rowValidations = new RowValidations();
				rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoLavInterneRicavo> { Predicate = a => a.IdSAL == 0, Message = (row, pos) => new MessageItem("Lav. Interne Ricavo Riga: {0} - Impostare il Capitolo di Spesa", -1, MessageType.Error, pos) });
				if (this.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato)
				{
					if (string.IsNullOrWhiteSpace(this.Commessa) && this.GeneraAnalitica)
					{
						rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoLavInterneRicavo> { Predicate = a => string.IsNullOrWhiteSpace(a.CodCommessa), Message = (row, pos) => new MessageItem("Lav. Interne Ricavo Riga: {0} - Impostare la commessa", -1, MessageType.Error, pos) });
					}

					rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoLavInterneRicavo> { Predicate = a => string.IsNullOrWhiteSpace(a.CodContoAnalitico) && this.GeneraAnalitica, Message = (row, pos) => new MessageItem("Lav. Interne Ricavo Riga: {0} - Impostare il conto analitico", -1, MessageType.Error, pos) });
				}
				// Internal processing revenue rows.
				RighePreventivoLavIntRicavo.CheckValidationRules(rowValidations, messageList);
				rowValidations = new RowValidations();
				rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoLavEsterneCosto> { Predicate = a => a.IdSAL == 0, Message = (row, pos) => new MessageItem("Lav. Esterne Costo Riga: {0} - Impostare il Capitolo di Spesa", -1, MessageType.Error, pos) });
				if (this.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato)
				{
					if (string.IsNullOrWhiteSpace(this.Commessa) && this.GeneraAnalitica)
					{
						rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoLavEsterneCosto> { Predicate = a => string.IsNullOrWhiteSpace(a.CodCommessa), Message = (row, pos) => new MessageItem("Lav. Esterne Costo Riga: {0} - Impostare la commessa", -1, MessageType.Error, pos) });
					}

					rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoLavEsterneCosto> { Predicate = a => string.IsNullOrWhiteSpace(a.CodContoAnalitico) && this.GeneraAnalitica, Message = (row, pos) => new MessageItem("Lav. Esterne Costo Riga: {0} - Impostare il conto analitico", -1, MessageType.Error, pos) });
				}
				// External processing costs, checked with
				// RigaMovimentoAnaliticoPreventivoLavEsterneCosto rules.
				RighePreventivoLavEstCosto.CheckValidationRules(rowValidations, messageList);
				rowValidations = new RowValidations();
				rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoLavEsterneRicavo> { Predicate = a => a.IdSAL == 0, Message = (row, pos) => new MessageItem("Lav. Esterne Ricavo Riga: {0} - Impostare il Capitolo di Spesa", -1, MessageType.Error, pos) });
				if (this.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato)
				{
					if (string.IsNullOrWhiteSpace(this.Commessa) && this.GeneraAnalitica)
					{
						rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoLavEsterneRicavo> { Predicate = a => string.IsNullOrWhiteSpace(a.CodCommessa), Message = (row, pos) => new MessageItem("Lav. Esterne Ricavo Riga: {0} - Impostare la commessa", -1, MessageType.Error, pos) });
					}

					rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoLavEsterneRicavo> { Predicate = a => string.IsNullOrWhiteSpace(a.CodContoAnalitico) && this.GeneraAnalitica, Message = (row, pos) => new MessageItem("Lav. Esterne Ricavo Riga: {0} - Impostare il conto analitico", -1, MessageType.Error, pos) });
				}
				// The last collection; after it the method returns, leaving every collected
				// message in messageList for the caller.
				RighePreventivoLavEstRicavo.CheckValidationRules(rowValidations, messageList);
			}
		}
	}
}
