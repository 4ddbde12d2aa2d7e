/*
 * Drives the screen that requests a SignBook signature process (pratica) for one or more files.
 * OnDataLoaded reads the blocking flags that the loaded entity carries and shows one warning for
 * each flag set. For an accounting report it also copies the file and the report's filter values
 * into the entity. OnAllowAction uses the same flags to enable or disable "CreaPratica". OnAction
 * sends that request through the modal server command and stores the returned URLs, which
 * "GoToUrl" and "GoToUrl2" later open. Changes to the two signer codes or the two per-signer types
 * refresh the signer data and the derived TipoPratica.
 */
using System;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using System.Diagnostics;
using Pellarex.Enum;
using System.Reflection;

namespace Pellarex.Common
{
	public class CreazionePraticaSignBookManager : UIManagerBase
	{
		#region Fields
		/// <summary>
		/// Created in OnInit and used both to run the "CreaPratica" server action and, through its
		/// AlbeTor, to look up signers, so neither works before OnInit has run.
		/// </summary>
		private ModalCommand mServerCommand;
		#endregion

		#region Properties

		public CodeControlDescriptor CodFirmatarioSignBook1 { get; protected set; }
		public CodeControlDescriptor CodFirmatarioSignBook2 { get; protected set; }
		public ControlDescriptor ControlloFirmatario2 { get; protected set; }
		public ControlDescriptor InvioMailFirmaSignBook { get; protected set; }

		/// <summary>
		/// The direct cast throws InvalidCastException if the managed entity is of another type,
		/// instead of yielding null.
		/// </summary>
		public CreazionePraticaSignBookEntity Entity
		{
			get { return (CreazionePraticaSignBookEntity)mEntity; }
		}

		#endregion

		#region Constructors
		public CreazionePraticaSignBookManager() : base()
		{

		}

		#endregion

		#region [ UIManagerBase Implementations ]

		public override void OnInit()
		{

			// The code descriptors are configured only after the base initialization has run.
			base.OnInit();

			mServerCommand = CreateCommand<ModalCommand>();

			// Both signer code fields browse the same view with the same filter, so each can only
			// pick users of type Firmatario.
			CodFirmatarioSignBook1.ViewName = "Operai";
			CodFirmatarioSignBook1.BrowserFilter = CodFirmatarioSignBook_BrowserFilter;

			CodFirmatarioSignBook2.ViewName = "Operai";
			CodFirmatarioSignBook2.BrowserFilter = CodFirmatarioSignBook_BrowserFilter;
		}

		protected override void OnAction(string action)
		{

			ResultEntity result = new ResultEntity();

			MessageList messages = new MessageList();

			switch (action)
			{
				case "CreaPratica":

					// A pratica is created at most once per entity: once UrlPratica is set, later
					// requests only warn and never reach the server.
					if (!string.IsNullOrWhiteSpace(Entity.UrlPratica))
					{
						messages = new MessageList();

						messages.Add(new MessageItem("Pratica di firma già generata", -1, MessageType.Warning));

						ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messages);

						break;
					}

					result = mServerCommand.ExecuteAction(action, Entity);

					// Entity.Result holds the server's ResultEntity when the call returns
					// messages, and is replaced by true just below when it returns none.
					Entity.Result = result;

					if (result.HasMessages == false)
					{
						//se non ci sono messaggi ottengo la URL
						Entity.UrlPratica = result.Data.Get<string>("UrlPratica");

						Entity.UrlPratica2 = result.Data.Get<string>("UrlPratica2");

						messages = new MessageList();

						messages.Add(new MessageItem("Pratica di firma generata con successo", -1, MessageType.Info));

						ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messages);

						Entity.Result = true;
					}
					
					break;

				case "GoToUrl":
					if (!string.IsNullOrWhiteSpace(Entity.UrlPratica))
					{
						// Runs only when a URL is set, so the command does nothing until
						// "CreaPratica" has succeeded or the loaded entity already carries a URL.
						Process.Start(Entity.UrlPratica);
					}
					break;

				case "GoToUrl2":
					if (!string.IsNullOrWhiteSpace(Entity.UrlPratica2))
					{
						Process.Start(Entity.UrlPratica2);
					}
					break;
			}
			
			// The base handler runs for every action, after the switch, including the early exit
			// taken when a pratica already exists.
			base.OnAction(action);
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			// Each flag is tested on its own, so several warnings can appear one after another on
			// the same load. Most of these flags also disable "CreaPratica" in OnAllowAction.
			if (Entity.BloccaMascheraCredenzialiErrate == true)
			{
				MessageList message = new MessageList();

				message.Add(new MessageItem("Credenziali SignBook errate: controllare in Parametri Integrazioni", -1, MessageType.Warning));

				ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), message);
			}

			if (Entity.BloccaMascheraLicenza == true)
			{
				MessageList message = new MessageList();

				message.Add(new MessageItem("Errore di Licenza", -1, MessageType.Warning));

				ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), message);
			}

			if (Entity.BloccaMascheraNoDMS == true)
			{
				MessageList message = new MessageList();

				message.Add(new MessageItem("DMS non attivo", -1, MessageType.Warning));

				ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), message);
			}

			if (Entity.BloccaMascheraClasseDocumentale == true)
			{
				MessageList message = new MessageList();

				message.Add(new MessageItem("La classe documentale non prevede una firma", -1, MessageType.Warning));

				ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), message);
			}

			if (Entity.BloccaMascheraClasseDocumentaleReport == true)
			{
				MessageList message = new MessageList();

				message.Add(new MessageItem("Richiedere la firma dalla sezione Allegati della maschera di inserimento dati, allegando prima il pdf di questa anteprima", -1, MessageType.Warning));

				ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), message);
			}

			if (Entity.BloccaMascheraOperatoreSignBook == true)
			{
				MessageList message = new MessageList();

				message.Add(new MessageItem("Utente non abilitato alla richiesta di firma", -1, MessageType.Warning));

				ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), message);
			}

			if (Entity.BloccaMascheraNoFiles == true)
			{
				MessageList message = new MessageList();

				message.Add(new MessageItem("Nessun file per cui richiedere la firma", -1, MessageType.Warning));

				ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), message);
			}

			if (Entity.BloccaMascheraNoPDF == true)
			{
				MessageList message = new MessageList();

				message.Add(new MessageItem("Il file per cui si sta richiedendo la firma non ha estensione PDF", -1, MessageType.Warning));

				ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), message);
			}

			//se c'è il parametro, è un report contabile: va popolata con le cose che ci arrivano
			if ((ClientParam != null) && (Entity.IsReportContabile == true))
			{
				// For an accounting report the file and its metadata come from the client
				// parameter rather than from the entity, and the attachments container is hidden,
				// so the single file passed in is the one to be signed.
				DMSSignBookClientParam param = (ClientParam as DMSSignBookClientParam);

				AbstractReportEntity report = param.ReportEntity;

				Entity.ContenutoSingoloFile = param.FileContent;

				PopolaMetadatiFileReportContabile(report);

				//nascondiamo il container allegati
				DynamicContainers.HiddenContainers.Add("Allegati");
			}

			if (Entity.IsClasseLibera == true)
			{
				//nascondiamo il container allegati
				DynamicContainers.HiddenContainers.Add("Allegati");
			}

			// The e-mail option is only made read-only here and is never hidden.
			InvioMailFirmaSignBook.IsReadOnly = Entity.BloccaInvioEmail;

			if (Entity.NumeroFirmatariErrati == true)
			{
				MessageList message = new MessageList();

				message.Add(new MessageItem("Numero firmatari errato, ricontrollare la linea autorizzativa (max. 2)", -1, MessageType.Warning));

				ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), message);
			}

			// The counts come from the loaded entity. Only more than one signer per role raises a
			// warning; zero signers does not.
			if (Entity.CountFirmatarioPrimo > 1)
			{
				MessageList message = new MessageList();

				message.Add(new MessageItem("Esistono più Firmatari1, ricontrollare la linea autorizzativa ", -1, MessageType.Warning));

				ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), message);
			}

			if (Entity.CountFirmatarioSecondo > 1)
			{
				MessageList message = new MessageList();

				message.Add(new MessageItem("Esistono più Firmatari2, ricontrollare la linea autorizzativa ", -1, MessageType.Warning));

				ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), message);
			}


			// Called last, so TipoPratica is derived from the per-signer types exactly as they
			// were loaded.
			ImpostaTipoPratica();

			
		}

		/// <summary>
		/// Copies the report's filter values into an object array by reflection over the report's
		/// public properties. The report name chooses the array size and the property held in each
		/// slot. For example, "RptSchedaContabile" gives four slots: DataCompetenzaDal,
		/// DataCompetenzaAl, DataRegistrazioneDal and DataRegistrazioneAl. A property that is not
		/// found leaves its slot null. A report name not listed leaves MetadatiSingoloFile
		/// unchanged.
		/// </summary>
		private void PopolaMetadatiFileReportContabile(AbstractReportEntity reportEntity)
		{
			PropertyInfo [] propertiesInfo = reportEntity.GetType().GetProperties();

			switch(Entity.ItemName)
			{
				case "RptLibroGiornale":
				case "RptRiepRegIva":
				case "RptRegVendite":
				case "RptRegAcquisti":
				case "RptRegCorrispettivi":
				case "RptRegistroIvaAlMargine":
				case "RptRegistroIvaAlMargineGlobale":
				case "RptCertifRitenute":
					
					Entity.MetadatiSingoloFile = new object[2];

					foreach (PropertyInfo property in propertiesInfo)
					{
						if (property.Name == "Anno")
						{
							((object[])Entity.MetadatiSingoloFile)[0] = property.GetValue(reportEntity);

							continue;
						}

						if (property.Name == "Periodo")
						{
							((object[])Entity.MetadatiSingoloFile)[1] = property.GetValue(reportEntity);

							continue;
						}
					}

					break;

				case "RptBilancioRiclass":

					Entity.MetadatiSingoloFile = new object[3];

					foreach (PropertyInfo property in propertiesInfo)
					{
						if (property.Name == "IdBilancioRiclassificato")
						{
							((object[])Entity.MetadatiSingoloFile)[0] = property.GetValue(reportEntity);

							continue;
						}

						if (property.Name == "DataCompetenzaECDal")
						{
							((object[])Entity.MetadatiSingoloFile)[1] = property.GetValue(reportEntity);

							continue;
						}

						if (property.Name == "DataCompetenzaECAl")
						{
							((object[])Entity.MetadatiSingoloFile)[2] = property.GetValue(reportEntity);

							continue;
						}
					}

					break;

				case "RptBilancioVerifica":
				case "RptBilancioContrapposto":

					Entity.MetadatiSingoloFile = new object[2];

					foreach (PropertyInfo property in propertiesInfo)
					{
						if (property.Name == "DataDal")
						{
							((object[])Entity.MetadatiSingoloFile)[0] = property.GetValue(reportEntity);

							continue;
						}

						if (property.Name == "DataAl")
						{
							((object[])Entity.MetadatiSingoloFile)[1] = property.GetValue(reportEntity);

							continue;
						}
					}

					break;

				case "RptLibroCespiti":

					Entity.MetadatiSingoloFile = new object[3];

					foreach (PropertyInfo property in propertiesInfo)
					{
						if (property.Name == "Esercizio")
						{
							((object[])Entity.MetadatiSingoloFile)[0] = property.GetValue(reportEntity);

							continue;
						}

						if (property.Name == "Categoria")
						{
							((object[])Entity.MetadatiSingoloFile)[1] = property.GetValue(reportEntity);

							continue;
						}

						if (property.Name == "TipoFiscalita")
						{
							((object[])Entity.MetadatiSingoloFile)[2] = (Int16) property.GetValue(reportEntity);

							continue;
						}
					}

					break;

				case "RptSchedaContabile":

					Entity.MetadatiSingoloFile = new object[4];

					foreach (PropertyInfo property in propertiesInfo)
					{
						if (property.Name == "DataCompetenzaDal")
						{
							((object[])Entity.MetadatiSingoloFile)[0] = property.GetValue(reportEntity);

							continue;
						}

						if (property.Name == "DataCompetenzaAl")
						{
							((object[])Entity.MetadatiSingoloFile)[1] = property.GetValue(reportEntity);

							continue;
						}

						if (property.Name == "DataRegistrazioneDal")
						{
							((object[])Entity.MetadatiSingoloFile)[2] = property.GetValue(reportEntity);

							continue;
						}

						if (property.Name == "DataRegistrazioneAl")
						{
							((object[])Entity.MetadatiSingoloFile)[3] = property.GetValue(reportEntity);

							continue;
						}
					}

					break;

				case "RptGiornaleMag":

					Entity.MetadatiSingoloFile = new object[3];

					foreach (PropertyInfo property in propertiesInfo)
					{
						if (property.Name == "Anno")
						{
							((object[])Entity.MetadatiSingoloFile)[0] = property.GetValue(reportEntity);

							continue;
						}

						if (property.Name == "Periodo")
						{
							((object[])Entity.MetadatiSingoloFile)[1] = property.GetValue(reportEntity);

							continue;
						}

						if (property.Name == "Magazzino")
						{
							((object[])Entity.MetadatiSingoloFile)[2] = property.GetValue(reportEntity);

							continue;
						}
					}

					break;

				case "RptValoriz":

					Entity.MetadatiSingoloFile = new object[2];

					foreach (PropertyInfo property in propertiesInfo)
					{
						if (property.Name == "CodiceEsercizio")
						{
							((object[])Entity.MetadatiSingoloFile)[0] = property.GetValue(reportEntity);

							continue;
						}

						if (property.Name == "Magazzino")
						{
							((object[])Entity.MetadatiSingoloFile)[1] = property.GetValue(reportEntity);

							continue;
						}
					}

					break;
				
				case "RptLibroInventari":

					Entity.MetadatiSingoloFile = new object[1];

					foreach (PropertyInfo property in propertiesInfo)
					{
						if (property.Name == "Esercizio")
						{
							((object[])Entity.MetadatiSingoloFile)[0] = property.GetValue(reportEntity);

							continue;
						}
					}

					break;

			}
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			// The two per-signer type fields only recompute the derived type. The two code fields
			// reload or clear the matching signer's data.
			switch (e.Property)
			{
				case "TipoPraticaFirmatario1":
				case "TipoPraticaFirmatario2":
					ImpostaTipoPratica();
					break;

				case "CodFirmatario1":
					ImpostaDatiFirmatario1();
					break;

				case "CodFirmatario2":
					ImpostaDatiFirmatario2();
					break;
			}
		}

		protected override bool OnAllowAction(string action)
		{
			switch (action)
			{
				// "Ok" is never allowed on this screen.
				case "Ok": //azione nascosta
					return false;

				// A flag blocks only when it is true, so a value that is false or unset leaves the
				// action enabled.
				case "CreaPratica":

					//se il blocco è attivato, no action
					if (Entity.BloccaMascheraCredenzialiErrate != true && Entity.BloccaMascheraLicenza != true &&
						Entity.BloccaMascheraClasseDocumentale != true && Entity.BloccaMascheraClasseDocumentaleReport != true &&
						Entity.BloccaMascheraOperatoreSignBook != true && Entity.BloccaMascheraNoFiles != true && Entity.BloccaMascheraNoPDF != true)
						return true;

					return false;

				default:
					return base.OnAllowAction(action);
			}

		}
		#endregion

		#region Methods

		/// <summary>
		/// Maps the pair (signer 1 type, signer 2 type) to a TipoPratica through a series of
		/// independent checks, of which at most one can match. For example, Conferma with Nessuna
		/// gives SoloConferma, and Solo_Appone with Firma gives DoppioAppone3. A pair that none of
		/// the checks matches leaves TipoPratica as it was.
		/// </summary>
		private void ImpostaTipoPratica()
		{
			if (Entity.TipoPraticaFirmatario1 == TipoPraticaFirmatario1SignBook.Firma && Entity.TipoPraticaFirmatario2 == TipoPraticaFirmatario2SignBook.Nessuna)
				Entity.TipoPratica = TipoPraticaSignBook.CompleteUnidirezionale;

			if (Entity.TipoPraticaFirmatario1 == TipoPraticaFirmatario1SignBook.Firma && Entity.TipoPraticaFirmatario2 == TipoPraticaFirmatario2SignBook.Visione)
				Entity.TipoPratica = TipoPraticaSignBook.DoppiaSoloVisione;

			if (Entity.TipoPraticaFirmatario1 == TipoPraticaFirmatario1SignBook.Firma && Entity.TipoPraticaFirmatario2 == TipoPraticaFirmatario2SignBook.Conferma)
				Entity.TipoPratica = TipoPraticaSignBook.DoppioFirmatarioSenzaAppone;

			if (Entity.TipoPraticaFirmatario1 == TipoPraticaFirmatario1SignBook.Solo_Appone && Entity.TipoPraticaFirmatario2 == TipoPraticaFirmatario2SignBook.Nessuna)
				Entity.TipoPratica = TipoPraticaSignBook.SoloAppone;

			if (Entity.TipoPraticaFirmatario1 == TipoPraticaFirmatario1SignBook.Solo_Appone && Entity.TipoPraticaFirmatario2 == TipoPraticaFirmatario2SignBook.Visione)
				Entity.TipoPratica = TipoPraticaSignBook.DoppiaSoloAppone;

			if (Entity.TipoPraticaFirmatario1 == TipoPraticaFirmatario1SignBook.Solo_Appone && Entity.TipoPraticaFirmatario2 == TipoPraticaFirmatario2SignBook.Conferma)
				Entity.TipoPratica = TipoPraticaSignBook.DoppioAppone;

			if (Entity.TipoPraticaFirmatario1 == TipoPraticaFirmatario1SignBook.Solo_Appone && Entity.TipoPraticaFirmatario2 == TipoPraticaFirmatario2SignBook.Solo_Appone)
				Entity.TipoPratica = TipoPraticaSignBook.DoppioAppone2;

			if (Entity.TipoPraticaFirmatario1 == TipoPraticaFirmatario1SignBook.Solo_Appone && Entity.TipoPraticaFirmatario2 == TipoPraticaFirmatario2SignBook.Firma)
				Entity.TipoPratica = TipoPraticaSignBook.DoppioAppone3;

			if (Entity.TipoPraticaFirmatario1 == TipoPraticaFirmatario1SignBook.Conferma && Entity.TipoPraticaFirmatario2 == TipoPraticaFirmatario2SignBook.Nessuna)
				Entity.TipoPratica = TipoPraticaSignBook.SoloConferma;

			if (Entity.TipoPraticaFirmatario1 == TipoPraticaFirmatario1SignBook.Conferma && Entity.TipoPraticaFirmatario2 == TipoPraticaFirmatario2SignBook.Visione)
				Entity.TipoPratica = TipoPraticaSignBook.DoppiaSoloConferma;

			if (Entity.TipoPraticaFirmatario1 == TipoPraticaFirmatario1SignBook.Conferma && Entity.TipoPraticaFirmatario2 == TipoPraticaFirmatario2SignBook.Conferma)
				Entity.TipoPratica = TipoPraticaSignBook.DoppiaSoloConferma2;

			if (Entity.TipoPraticaFirmatario1 == TipoPraticaFirmatario1SignBook.Conferma && Entity.TipoPraticaFirmatario2 == TipoPraticaFirmatario2SignBook.Solo_Appone)
				Entity.TipoPratica = TipoPraticaSignBook.DoppiaSoloConferma3;

			if (Entity.TipoPraticaFirmatario1 == TipoPraticaFirmatario1SignBook.Firma && Entity.TipoPraticaFirmatario2 == TipoPraticaFirmatario2SignBook.Firma)
				Entity.TipoPratica = TipoPraticaSignBook.DoppiaFirma;

			if (Entity.TipoPraticaFirmatario1 == TipoPraticaFirmatario1SignBook.Firma && Entity.TipoPraticaFirmatario2 == TipoPraticaFirmatario2SignBook.Solo_Appone)
				Entity.TipoPratica = TipoPraticaSignBook.DoppiaFirma2;

			if (Entity.TipoPraticaFirmatario1 == TipoPraticaFirmatario1SignBook.Conferma && Entity.TipoPraticaFirmatario2 == TipoPraticaFirmatario2SignBook.Firma)
				Entity.TipoPratica = TipoPraticaSignBook.DoppiaFirma3;
		}

		private void CodFirmatarioSignBook_BrowserFilter(BrowserFilterArg arg)
		{
			// Compares the TipoUtenteSignBook column of PRDOperai for equality with Firmatario, as
			// a decimal value.
			arg.Filters.Add(new DataParameter("TipoUtenteSignBook", "TipoUtenteSignBook", "PRDOperai", DataType.Decimal, Operator.Equal, TipoUtenteSignBook.Firmatario));
		}

		/// <summary>
		/// A blank or whitespace code clears signer 1's data. Any other code loads the signer
		/// through the server command's AlbeTor and stores it on the entity. Signer 2 follows the
		/// same rule below.
		/// </summary>
		private void ImpostaDatiFirmatario1()
		{
			if (!string.IsNullOrWhiteSpace(Entity.CodFirmatario1))
			{
				var firmatario = AlbeTorCommon.GetFirmatarioSignBook(mServerCommand.AlbeTor, Entity.CodFirmatario1);

				Entity.SetFirmatario1(firmatario);
			}
			else
				Entity.ClearFirmatario1();
		}

		private void ImpostaDatiFirmatario2()
		{
			if (!string.IsNullOrWhiteSpace(Entity.CodFirmatario2))
			{
				var firmatario = AlbeTorCommon.GetFirmatarioSignBook(mServerCommand.AlbeTor, Entity.CodFirmatario2);

				Entity.SetFirmatario2(firmatario);
			}
			else
				Entity.ClearFirmatario2();
		}
		#endregion
	}
}
