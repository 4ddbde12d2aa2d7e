using System;
using System.Collections.Generic;
using System.Linq;
using Tipi=Pellarex.Enum;

using Pellarex.EstroAF;
using Contabilita = Pellarex.Contabilita;
using s = System.Linq.Enumerable;
using Pellarex.Contabilita;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
	public abstract partial class PrimaNotaEntity : DocumentoEntityBase
	{
		public static int MOVIMENTO_APERTURA = 3;

		#region Check primanota

		/// <summary>
		/// Nel caso in cui sul documento vi siano righe di definizione dei ratei-risconti, quelle che hanno il nr. giorni e le date 
		/// riportate a zero sono cjhe ne hanno definite più d'una. Possono ssere rimaste nella prima nota, quindi non le metto in errore
		/// facendo l'altro controllo
		/// 16.08.2013 : Se sto facendo la prima nota, quindi quella provvisoria, non eseguo i controlli??!! 
		/// </summary>
		/// <param name="messageList"></param>
		private void CheckDefinizioniRateiRisconti(Pellarex.EstroAF.MessageList messageList)
		{
			// The check runs only when the accruals module is licensed and the entry type is
			// ContabilitàPro.
			if (LicenseHelper.IsEnabled(ModuliGestionali.RateiRisconti)
				&& TipoPrimaNotaProvvDefinitiva == Tipi::TipoPrimaNota.ContabilitàPro)
			{
				// A row fails when its day count is negative, or when it is positive and a start
				// or end date is missing. A zero-day row with no dates passes.
				if (this.RigheDefinizioneRateiRisconti != null)
				{
					// Se è #richiesta la definizione dei ratei-risconti e la riga ha il numero di giorni preenti, 
					// le date di inizio e di fine dovranno essere presenti
					if (this.RigheDefinizioneRateiRisconti.FirstOrDefault(r => r.NrGiorniCompetenza > 0 &&
						(DBHelper.IsNullDate(r.DataInizio) || DBHelper.IsNullDate(r.DataFine)) || r.NrGiorniCompetenza < 0) != null)
					{
						// One error covers the whole document, whatever the number of invalid
						// rows.
						messageList.Add(new MessageItem("Non tutti i periodi di competenza definiti sono validi", -1, MessageType.Error));
					}
				}
			}
		}

		private void EliminaRigheZero()
		{
			if (Impostazioni.EliminaRigheZero)
			{
				// The list is copied with ToList so that rows can be removed from the live
				// collection below without breaking the enumeration. SEPA, effect and bank rows,
				// and rows with a non-normal registry type, are kept even when every amount is
				// zero.
				var righeZero = GetRigheContabili().Where(a => a.TipoRiga != TipoRigaPrimaNota.AziendaSepa
					&& a.TipoRiga != TipoRigaPrimaNota.Effetto
					&& a.TipoRiga != TipoRigaPrimaNota.Banca
					&& a.TipoAnagrafica == TipoAnagraficaOperativa.Nessuna
					&& a.ImportoDare == 0 && a.ImportoDareVB == 0
					&& a.ImportoAvere == 0 && a.ImportoAvereVB == 0).ToList();

                if (righeZero.Count() != 0)
                {
                    foreach (var a in righeZero)
                    {
                        GetRigheContabili().Remove(a);
                    }
                }                
            }
		}

		private bool EsistonoRigheInfragruppo()
		{
			// Returns false when there are no rows.
			return GetRigheContabili().Where(a => a.ContoInfragruppo).Count() != 0;
		}

        #endregion Check primanota
    }
}
