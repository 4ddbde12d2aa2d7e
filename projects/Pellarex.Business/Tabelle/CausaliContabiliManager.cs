/*
 * Controls which options and fields of the card can be edited, based on the values of its entity.
 * OnInit creates the card command and limits the integration-document lookup to six document
 * codes. OnDataChanged reacts to edits of the register type, the ventilation, the anagraphic type
 * and the integration document. It updates related entity fields and, for the first two, rebuilds
 * every lock through GestisciAbilitazioneControlli. OnAfterAction runs the same rebuild after
 * Insert, Modify, SelectTemplate and Duplicate. GestisciAbilitazioneControlli clears the
 * value-level locks before adding new ones, so it alone decides their state after each call.
 */
using System;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
	public class CausaliContabiliManager : UIManagerBase
	{
		protected CardCommand mServerCommand;

		/// <summary>
		/// Checklist whose single options are locked by their string names through ReadonlyValues,
		/// while the radiolists below are locked by the int value of their enum.
		/// </summary>
		public ChecklistControlDescriptor TipoRegistrazioneIva { get; protected set; }
		public ControlDescriptor RegistrazioneLibera { get; protected set; }
		public RadiolistControlDescriptor TipoAnagrafica { get; protected set; }
		public RadiolistControlDescriptor RadioTipoRegistro { get; protected set; }
		public ComboControlDescriptor TipoVentilazione { get; protected set; }
		public ControlDescriptor DettaglioContiAnagrafici { get; protected set; }
		public CodeControlDescriptor TipoDocumentoIntegrazione { get; protected set; }

		/// <summary>
		/// Hides the base Entity with a hard cast, so a different entity type in mEntity throws
		/// InvalidCastException instead of yielding null.
		/// </summary>
		public new CausaliContabiliEntity Entity
		{
			get { return (CausaliContabiliEntity)mEntity; }
		}

		public CausaliContabiliManager(): base()
		{

		}

		public override void OnInit()
		{
			mServerCommand = CreateCommand<CardCommand>();
			// Relies on the descriptor already being assigned when OnInit runs; otherwise this
			// line throws.
			TipoDocumentoIntegrazione.ViewName = "TipologieDocumentoPA";
			TipoDocumentoIntegrazione.BrowserFilter = (Action<BrowserFilterArg>)TipoDocumentoIntegrazione_BrowserFilter;
		}

		private void TipoDocumentoIntegrazione_BrowserFilter(BrowserFilterArg arg)
		{
			// The pattern refers to the parameters by the names given as the first DataParameter
			// argument below, so a rename must change both places.
			arg.Filters.ForceWherePattern = "(Codice16 OR Codice17 OR Codice18 OR Codice19 OR Codice22 OR Codice23)";

			// Each parameter matches the Codice column exactly, so the browser lists only TD16,
			// TD17, TD18, TD19, TD22 and TD23.
			arg.Filters.Add(new DataParameter("Codice16", "Codice", null, DataType.String, Operator.Equal, "TD16"));
			arg.Filters.Add(new DataParameter("Codice17", "Codice", null, DataType.String, Operator.Equal, "TD17"));
			arg.Filters.Add(new DataParameter("Codice18", "Codice", null, DataType.String, Operator.Equal, "TD18"));
			arg.Filters.Add(new DataParameter("Codice19", "Codice", null, DataType.String, Operator.Equal, "TD19"));
			arg.Filters.Add(new DataParameter("Codice22", "Codice", null, DataType.String, Operator.Equal, "TD22"));
			arg.Filters.Add(new DataParameter("Codice23", "Codice", null, DataType.String, Operator.Equal, "TD23"));
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			switch (e.Property)
			{
				case "TipoRegistroIVA":
					{
						// The entity recomputes its IVA registration type before the locks are
						// rebuilt, so the rebuild sees the updated values.
						Entity.SetTipoRegIva();
						GestisciAbilitazioneControlli();
						break;
					}
				case "TipoVentilazione":
					{
						// Overwrites any manual choice: ventilation Si gives true, and any other
						// value gives false.
						Entity.RegistrazioneLibera = Entity.TipoVentilazione == TipoCorrispettivo.Si;
						GestisciAbilitazioneControlli();
						break;
					}
				case "TipoAnagrafica":
					{
						// Cash receipts force the detail flag off and lock it. Other types only
						// unlock it and keep the current value.
						if (Entity.TipoAnagrafica == TipoAnagraficaOperativa.CassaCorrispettivi)
						{
							Entity.DettaglioContiAnagrafici = false;
							DettaglioContiAnagrafici.IsReadOnly = true;
						}
						else
						{
							DettaglioContiAnagrafici.IsReadOnly = false;
						}
						break;
					}
				case "TipoDocumentoIntegrazione":
					{
						OnDataChanged_TDIntegrazione();
						break;
					}
			}
		}

		protected override void OnAfterAction(string action)
		{
			// Other actions leave the locks as they were. The base handler always runs afterwards.
			if (action == "Insert" || action == "Modify" || action == "SelectTemplate" || action == "Duplicate")
			{
				GestisciAbilitazioneControlli();
			}
			base.OnAfterAction(action);
		}

		private void OnDataChanged_TDIntegrazione()
		{
			// Changes the send type only while it is Normale. For example, Normale with TD16 or
			// TD18 becomes SoloVentilazioni, and Normale with TD22 stays Normale. A record already
			// set to SoloVentilazioni keeps it even if the code changes to TD17.
			if (Entity.TipoInvio == TipoInvio.Normale)
			{
				if (Entity.TipoDocumentoIntegrazione == "TD16" || Entity.TipoDocumentoIntegrazione == "TD18")
				{
					Entity.TipoInvio = TipoInvio.SoloVentilazioni;
				}
				else
				{
					Entity.TipoInvio = TipoInvio.Normale;
				}
			}
		}

		private void GestisciAbilitazioneControlli()
		{
			// Starts from empty lock lists and an editable detail, so each branch only adds locks,
			// and the later Remove calls act on already cleared lists.
			TipoRegistrazioneIva.ReadonlyValues.Clear();
			TipoAnagrafica.ReadonlyValues.Clear();
			RadioTipoRegistro.ReadonlyValues.Clear();
			DettaglioContiAnagrafici.IsReadOnly = false;

			// A modified record already used in accounting locks every register and anagraphic
			// option listed here. RegistrazioneLibera and TipoVentilazione are not touched.
			if (Entity.EntityState == CardEntityState.Modified && Entity.UtilizzataInContabilita)
			{
				TipoRegistrazioneIva.ReadonlyValues.Add("VariazioneSoloIva");
				TipoRegistrazioneIva.ReadonlyValues.Add("DocumentoStorno");

				RadioTipoRegistro.ReadonlyValues.Add((int)TipoRegistro.Acquisti);
                RadioTipoRegistro.ReadonlyValues.Add((int)TipoRegistro.Vendite);
                RadioTipoRegistro.ReadonlyValues.Add((int)TipoRegistro.Corrispettivi);
                RadioTipoRegistro.ReadonlyValues.Add((int)TipoRegistro.Nessuno);

                TipoAnagrafica.ReadonlyValues.Add((int)TipoAnagraficaOperativa.CassaCorrispettivi);
                TipoAnagrafica.ReadonlyValues.Add((int)TipoAnagraficaOperativa.Cliente);
                TipoAnagrafica.ReadonlyValues.Add((int)TipoAnagraficaOperativa.Fornitore);
                TipoAnagrafica.ReadonlyValues.Add((int)TipoAnagraficaOperativa.ClienteFornitore);
			}
			else
			{
				// Nessuno locks all three registration kinds. Corrispettivi locks
				// RegistrazioneLibera only when ventilation is Si. Every other register leaves
				// them free.
				switch (Entity.TipoRegistroIVA)
				{
					case TipoRegistro.Nessuno:
						{
							TipoRegistrazioneIva.ReadonlyValues.Add("RegistrazioneLibera");
							TipoRegistrazioneIva.ReadonlyValues.Add("VariazioneSoloIva");
							TipoRegistrazioneIva.ReadonlyValues.Add("DocumentoStorno");

							break;
						}
					case TipoRegistro.Corrispettivi:
						{
                            if (Entity.TipoVentilazione == TipoCorrispettivo.Si)
                            {
                                TipoRegistrazioneIva.ReadonlyValues.Add("RegistrazioneLibera");
							}
                            else
                            {
                                TipoRegistrazioneIva.ReadonlyValues.Remove("RegistrazioneLibera");
                            }

							TipoRegistrazioneIva.ReadonlyValues.Remove("VariazioneSoloIva");
							TipoRegistrazioneIva.ReadonlyValues.Remove("DocumentoStorno");
							break;
						}
					default:
						{
							TipoRegistrazioneIva.ReadonlyValues.Remove("RegistrazioneLibera");
							TipoRegistrazioneIva.ReadonlyValues.Remove("VariazioneSoloIva");
							TipoRegistrazioneIva.ReadonlyValues.Remove("DocumentoStorno");
							break;
						}
				}

				// Within this branch, the ClienteFornitore option is locked for every register
				// type.
				TipoAnagrafica.ReadonlyValues.Add((int)TipoAnagraficaOperativa.ClienteFornitore);

				// Nessuno locks every anagraphic option and the ventilation. Acquisti and Vendite
				// lock only cash receipts. Corrispettivi locks Fornitore and frees the
				// ventilation. Any other register value leaves TipoVentilazione.IsReadOnly as it
				// was before.
				switch (Entity.TipoRegistroIVA)
				{
					case TipoRegistro.Nessuno:
						{
							TipoAnagrafica.ReadonlyValues.Add((int)TipoAnagraficaOperativa.Cliente);
							TipoAnagrafica.ReadonlyValues.Add((int)TipoAnagraficaOperativa.Fornitore);
							TipoAnagrafica.ReadonlyValues.Add((int)TipoAnagraficaOperativa.CassaCorrispettivi);
							TipoVentilazione.IsReadOnly = true;
							break;
						}
					case TipoRegistro.Acquisti:
					case TipoRegistro.Vendite:
						{
							TipoAnagrafica.ReadonlyValues.Add((int)TipoAnagraficaOperativa.CassaCorrispettivi);
							TipoAnagrafica.ReadonlyValues.Remove((int)TipoAnagraficaOperativa.Cliente);
							TipoAnagrafica.ReadonlyValues.Remove((int)TipoAnagraficaOperativa.Fornitore);
							TipoVentilazione.IsReadOnly = true;
							break;
						}
					case TipoRegistro.Corrispettivi:
						{
							TipoAnagrafica.ReadonlyValues.Add((int)TipoAnagraficaOperativa.Fornitore);
							TipoAnagrafica.ReadonlyValues.Remove((int)TipoAnagraficaOperativa.Cliente);
							TipoAnagrafica.ReadonlyValues.Remove((int)TipoAnagraficaOperativa.CassaCorrispettivi);
							TipoVentilazione.IsReadOnly = false;
							// Locks the detail again after the reset at the top, keeping the same
							// rule that OnDataChanged applies for cash receipts.
							if (Entity.TipoAnagrafica == TipoAnagraficaOperativa.CassaCorrispettivi)
							{
								DettaglioContiAnagrafici.IsReadOnly = true;
							}
							break;
						}
				}
			}
		}
	}
}
