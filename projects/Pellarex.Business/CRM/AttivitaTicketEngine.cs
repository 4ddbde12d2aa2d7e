/*
 * Prepares the form for an activity that answers a CRM ticket. For a new activity (IdAttivita 0),
 * Read applies the default preset named in the CRM parameters, or falls back to the ticket values
 * passed in, and sets the current user's operator and group. For an existing activity it copies
 * every field from the parameters. Both paths then copy the dates and the customer address, and
 * the activity code finally decides whether a calendar activity is generated. No actions are
 * handled.
 */
namespace Pellarex.CRM
{
	#region using directives

	using System;
	using Pellarex.EstroAF;
	using Pellarex.EstroAF.Engines;
	using Pellarex.Enum;
	using Pellarex.Common;

	#endregion

	public class AttivitaTicketEngine : ModalEngineBase
	{
		#region Fields
		#endregion

		#region Constructors
		protected AttivitaTicketEngine(string itemName)
			: base(itemName)
		{ }
		#endregion

		#region Properties
		public AttivitaTicketEntity Entity { get { return mEntity as AttivitaTicketEntity; } }
		#endregion

		#region Methods
		protected override AbstractModalEntity Read(GenericParamEntity param)
		{
			mEntity = base.Read(param);

			AttivitaTicketParamEntity paramEntity = param as AttivitaTicketParamEntity;

			// With no AttivitaTicketParamEntity all filling is skipped, and only the activity-code
			// check at the end runs.
			if (paramEntity != null)
			{
				Entity.IdAttivita = paramEntity.IdAttivita;

				// The preset name comes from the CRM parameters even for an existing activity,
				// where it is stored but not applied.
				Entity.Precompilazione =
					AlbeTorCommon.GetParametriCRM(AlbeTor).PrecompilazioneDefault;

				if (Entity.IdAttivita == 0)
				{
					Entity.AbilitazioneGruppoOperatore = paramEntity.AbilitazioneGruppoOperatore;

					PrecompilazioneAttivitaTicket precompilazioneAttivitaTicket =
						AlbeTorCRM.GetPrecompilazioneAttivitaTicket(
							AlbeTor, Entity.Precompilazione);

					// A valid preset fills state, type, activity code, assignment and text,
					// ignoring the matching values in the parameters.
					if (precompilazioneAttivitaTicket.IsValid)
					{
						Entity.IdStatoTicket = precompilazioneAttivitaTicket.IdStatoTicket;
						Entity.DescrizioneStatoTicket = precompilazioneAttivitaTicket.DescrizioneStatoTicket;

						Entity.TipologiaTicket = precompilazioneAttivitaTicket.TipologiaTicket;
						Entity.DescrizioneTipologiaTicket = precompilazioneAttivitaTicket.DescrizioneTipologiaTicket;

						Entity.CodiceAttivitaTicket = precompilazioneAttivitaTicket.CodiceAttivitaTicket;
						Entity.DescrizioneCodiceAttivitaTicket =
							precompilazioneAttivitaTicket.DescrizioneCodiceAttivitaTicket;

						// AssegnaAttivitaAMeStesso assigns the activity to the logged-in user's
						// operator and CRM group, and assignment stays empty if that user has no
						// valid operator. Otherwise the preset's own group and operator are used.
						if (precompilazioneAttivitaTicket.AssegnaAttivitaAMeStesso)
						{
							OperatoreCalendario operatore =
								AlbeTorCRM.GetOperatore(AlbeTor, UserContext.Current.User, true, false);
							if (operatore.IsValid)
							{
								Entity.GruppoCRMAssegnazione = operatore.GruppoCRM;

								// The group description is looked up only for a non-blank group
								// code that resolves to a valid group.
								if(!string.IsNullOrWhiteSpace(Entity.GruppoCRMAssegnazione))
								{
									GruppoCRM gruppoCRM =
									AlbeTorCRM.GetGruppoCRM(
										AlbeTor, Entity.GruppoCRMAssegnazione);
									if (gruppoCRM.IsValid)
									{
										Entity.DescrizioneGruppoCRMAssegnazione = gruppoCRM.Descrizione;
									}
								}
								
								Entity.OperatoreAssegnazione = operatore.Operatore;
								Entity.DescrizioneOperatoreAssegnazione = operatore.Descrizione;
							}
						}
						else
						{
							Entity.GruppoCRMAssegnazione = precompilazioneAttivitaTicket.GruppoCRMAssegnazione;
							Entity.DescrizioneGruppoCRMAssegnazione =
								precompilazioneAttivitaTicket.DescrizioneGruppoCRMAssegnazione;

							Entity.OperatoreAssegnazione = precompilazioneAttivitaTicket.OperatoreAssegnazione;
							Entity.DescrizioneOperatoreAssegnazione =
								precompilazioneAttivitaTicket.DescrizioneOperatoreAssegnazione;
						}

						Entity.TestoAttivitaInRispostaTicket = precompilazioneAttivitaTicket.TestoAttivitaInRispostaTicket;

						// When the preset asks for it, the ticket text becomes the activity
						// description, with the preset note appended after a separator: Printer
						// broken plus note Check cable gives Printer broken, a newline, the
						// dashes, a newline, then Check cable. Otherwise the description is the
						// preset note alone and the ticket text is not used.
						if(precompilazioneAttivitaTicket.TestoDomandaTicketInAttivita == true)
						{
							Entity.DescrizioneAttivita = paramEntity.Descrizione;

							if (!string.IsNullOrWhiteSpace(precompilazioneAttivitaTicket.Note))
							{
								Entity.DescrizioneAttivita +=
									"\n -----------" +
									"\n" +
									precompilazioneAttivitaTicket.Note;
							}
						}
						else
						{
							Entity.DescrizioneAttivita = precompilazioneAttivitaTicket.Note;
						}
					}
					else
					{
						// Without a valid preset, state and type come from the parameters, with
						// descriptions looked up only for a non-zero state id and a non-blank type
						// code.
						Entity.IdStatoTicket = paramEntity.IdStatoTicket;
						if(Entity.IdStatoTicket != 0)
						{
							StatoTicket statoTicket =
								AlbeTorCRM.GetStatoTicket(
									AlbeTor, Entity.IdStatoTicket);
							if (statoTicket.IsValid)
							{
								Entity.DescrizioneStatoTicket = statoTicket.Descrizione;
							}
						}

						Entity.TipologiaTicket = paramEntity.TipologiaTicket;
						if (!string.IsNullOrWhiteSpace(Entity.TipologiaTicket))
						{
							TipologiaTicket tipologiaTicket =
								AlbeTorCRM.GetTipoloigaTicket(
									AlbeTor, Entity.TipologiaTicket);
							if (tipologiaTicket.IsValid)
							{
								Entity.DescrizioneTipologiaTicket = tipologiaTicket.Descrizione;
							}
						}
					}

					// The reply note is read from the preset whether or not it is valid. It is
					// appended after the same separator, or used alone when the passed reply is
					// blank, so no leading separator appears.
					Entity.DescrizioneRisposta = paramEntity.DescrizioneRisposta;
					if (!string.IsNullOrWhiteSpace(precompilazioneAttivitaTicket.NoteRisposta))
					{
						if(!string.IsNullOrWhiteSpace(Entity.DescrizioneRisposta))
						{
							Entity.DescrizioneRisposta +=
							"\n -----------" +
							"\n" +
							precompilazioneAttivitaTicket.NoteRisposta;
						}
						else
						{
							Entity.DescrizioneRisposta = precompilazioneAttivitaTicket.NoteRisposta;
						}
					}

					Entity.DescrizioneTicket = paramEntity.Descrizione;

					// The ticket's owning operator and group are taken from the current user,
					// separately from the assignment fields set above; an invalid operator leaves
					// them unset.
					OperatoreCalendario operatoreCalendario =
						AlbeTorCRM.GetOperatore(AlbeTor, UserContext.Current.User, true, false);
					if (operatoreCalendario.IsValid)
					{
						Entity.GruppoCRM = operatoreCalendario.GruppoCRM;

						if (!string.IsNullOrWhiteSpace(Entity.GruppoCRM))
						{
							GruppoCRM gruppoCRM =
							AlbeTorCRM.GetGruppoCRM(
								AlbeTor, Entity.GruppoCRM);
							if (gruppoCRM.IsValid)
							{
								Entity.DescrizioneGruppoCRM = gruppoCRM.Descrizione;
							}
						}
						
						Entity.Operatore = operatoreCalendario.Operatore;
						Entity.DescrizioneOperatore = operatoreCalendario.Descrizione;
					}
				}
				else
				{
					// For an existing activity every value, descriptions included, comes from the
					// parameters with no lookups.
					Entity.IdStatoTicket = paramEntity.IdStatoTicket;
					Entity.DescrizioneStatoTicket = paramEntity.DescrizioneStatoTicket;

					Entity.TipologiaTicket = paramEntity.TipologiaTicket;
					Entity.DescrizioneTipologiaTicket = paramEntity.DescrizioneTipologiaTicket;

					Entity.CodiceAttivitaTicket = paramEntity.CodiceAttivitaTicket;
					Entity.DescrizioneCodiceAttivitaTicket = paramEntity.DescrizioneCodiceAttivitaTicket;

					Entity.GruppoCRM = paramEntity.GruppoCRM;
					Entity.DescrizioneGruppoCRM = paramEntity.DescrizioneGruppoCRM;

					Entity.Operatore = paramEntity.Operatore;
					Entity.DescrizioneOperatore = paramEntity.DescrizioneOperatore;

					Entity.GruppoCRMAssegnazione = paramEntity.GruppoCRMAssegnazione;
					Entity.DescrizioneGruppoCRMAssegnazione = paramEntity.DescrizioneGruppoCRMAssegnazione;

					Entity.OperatoreAssegnazione = paramEntity.OperatoreAssegnazione;
					Entity.DescrizioneOperatoreAssegnazione = paramEntity.DescrizioneOperatoreAssegnazione;
					
					Entity.DescrizioneAttivita = paramEntity.DescrizioneAttivita;

					Entity.DescrizioneTicket = paramEntity.Descrizione;
					Entity.DataFine = paramEntity.DataFine;
					Entity.OraFine = paramEntity.OraFine;
					Entity.DescrizioneRisposta = paramEntity.DescrizioneRisposta;

					Entity.AllDayEvent = paramEntity.AllDayEvent;
					Entity.BusyStatus = paramEntity.BusyStatus;
					Entity.ReminderAttivita = paramEntity.ReminderAttivita;
					Entity.Subject= paramEntity.Subject;
					Entity.Location = paramEntity.Location;
				}

				// These values are copied for new and existing activities alike.
				Entity.DataInizio = paramEntity.DataInizio;
				Entity.OraInizio = paramEntity.OraInizio;
				Entity.DataFine = paramEntity.DataFine;
				Entity.OraFine = paramEntity.OraFine;
				Entity.TipologiaProdotto = paramEntity.TipologiaProdotto;
				Entity.IsModifica = paramEntity.IsModifica;

				AnagraficaCliente anagraficaCliente =
					AlbeTorCommon.GetAnagraficaCliente(
						AlbeTor, paramEntity.IdAnagrafica);
				// The address is street and city joined by one space.
				Entity.IndirizzoCliente = anagraficaCliente.Indirizzo + " " + anagraficaCliente.Citta;
			}

			// This check also runs without a parameter entity. A non-blank activity code that
			// resolves to a valid record sets AttivitaCalendario from its GeneraAttivitaCalendario
			// flag; otherwise AttivitaCalendario is left unchanged.
			if (!string.IsNullOrWhiteSpace(Entity.CodiceAttivitaTicket))
			{
				CodiceAttivitaTicket codiceAttivitaTicket =
					AlbeTorCRM.GetCodiceAttivitaTicket(AlbeTor, Entity.CodiceAttivitaTicket);
				if(codiceAttivitaTicket.IsValid)
				{
					Entity.AttivitaCalendario = codiceAttivitaTicket.GeneraAttivitaCalendario;
				}
			}

			return Entity;
		}

		/// <summary>
		/// No action names are handled; every call returns an empty ResultEntity.
		/// </summary>
		protected override ResultEntity Action(string actionName)
		{
			return new ResultEntity();
		}
		#endregion

		#region Overrides
		#endregion
	}
}
