using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;
using Pellarex.Operativi;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;


namespace Pellarex.Common
{
	/// <summary>Manager per la selezione dello schema.</summary>
	public class SelezioneSchemaImportazioneBarCodeManager : UIManagerBase
	{
		/// <summary>Comando corrente.</summary>
		protected ModalCommand mServerCommand;
		/// <summary>DocumentoCommonEntity.</summary>
		private DocumentoCommonEntity mDocumentoCommonEntity;
		/// <summary>SelezioneSchemaImportazioneBarCodeInventarioEntity.</summary>
		private SelezioneSchemaImportazioneBarCodeInventarioEntity mSelezioneSchemaImportazioneBarCodeInventarioEntity;
		/// <summary>Accesso ai dati dei parametri di Vendite.</summary>
		private ParametriAziendaVendite mParametriAziendaVendite;
		/// <summary>Accesso ai dati dei parametri di Acquisti.</summary>
		private ParametriAziendaAcquisti mParametriAziendaAcquisti;
		/// <summary>Accesso ai dati dei parametri di Magazzino.</summary>
		private ParametriAziendaMagazzino mParametriMagazzino;
		/// <summary>mNuovaRigaQtaZero.</summary>
		private bool mNuovaRigaQtaZero;

		/// <summary>
		/// The entity if it is known.
		/// </summary>
		public new SelezioneSchemaImportazioneBarCodeEntity Entity
		{
			// This cast assumes the dialog is always bound to a
			// SelezioneSchemaImportazioneBarCodeEntity.
			get { return (SelezioneSchemaImportazioneBarCodeEntity)mEntity; }
		}

		/// <summary>
		/// Creates the instance of the manager.
		/// </summary>
		public SelezioneSchemaImportazioneBarCodeManager() { }


		public SelectFileControlDescriptor PercorsoNomeFile
		{
			get;
			protected set;
		}

		public NumericControlDescriptor Quantita
		{
			get;
			protected set;
		}

		public GridControlDescriptor ListaArticoliInseriti
		{
			get;
			protected set;
		}


		/// <summary>
		/// method is called after the construction of the instance.
		/// </summary>
		public override void OnInit()
		{
			base.OnInit();

			// Crea il comando Server
			mServerCommand = CreateCommand<ModalCommand>();
			// The file picker only offers text files.
			string filter = "File di Testo (*.txt)|*.txt";
			PercorsoNomeFile.Filter = filter;
			// Grid rows come only from scans, never from manual input.
			ListaArticoliInseriti.AllowAddNew = false;
		}

		/// <summary>
		/// Chiamato al caricamento dei dati dell'entity tramite il comando.
		/// </summary>
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			// The type of ClientParam depends on the family. Only one of the two fields is set,
			// and the other stays null.
			if (Entity.TipoFamigliaSchemaImportazioneFile != Enum.TipoFamigliaSchemaImportazioneFile.InventarioDiMagazzino)
			{
				mDocumentoCommonEntity = ClientParam as DocumentoCommonEntity;
			}
			else
			{
				mSelezioneSchemaImportazioneBarCodeInventarioEntity = ClientParam as SelezioneSchemaImportazioneBarCodeInventarioEntity;
			}

			if (Entity.TipoFamiglia == Enum.TipoFamigliaDocumento.Magazzino)
			{
				// Warehouse quantities use the warehouse decimal precision and no symbol.
				FormatInfoList["Quantita"] = new FormatInfo { DecimalNumber = Entity.PrecisioneQuantitaMagazzino, Symbol = string.Empty };
			}
		}

		/// <summary>
		/// Chiamato dalle forms al cambio dei dati inseriti dall'utente, in modo da forzare gli include ed exclude.
		/// </summary>
		/// <param name="e">All.</param>
		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property)
			{
				case "SchemaImportazioneBarCode":
					{
						SchemaImportazioneFile schemaImportazione = new SchemaImportazioneFile();
						// Leggo il file dello schema se previsto per il tipo di documento
						if (!string.IsNullOrWhiteSpace(Entity.SchemaImportazioneBarCode))
						{
							schemaImportazione = AlbeTorCommon.GetSchemaImportazioneFile(mServerCommand.AlbeTor, Entity.SchemaImportazioneBarCode);
							// Leggo le righe del file dello schema per le coordinate
							// Coordianta X:
							var schemaImportazioneRighe = schemaImportazione.Righe.Where(a => a.Codice == "CoordinataX").FirstOrDefault();
							// Coordianta Y:
							var schemaImportazioneRigheY = schemaImportazione.Righe.Where(a => a.Codice == "CoordinataY").FirstOrDefault();
							// CoordianataZ:
							var schemaImportazioneRigheZ = schemaImportazione.Righe.Where(a => a.Codice == "CoordinataZ").FirstOrDefault();
							// CoordianataW:
							var schemaImportazioneRigheW = schemaImportazione.Righe.Where(a => a.Codice == "CoordinataW").FirstOrDefault();

							// Se viene trovata almeno una coordinata, quindi il file prevede delle coordinate, imposto il numero di coordinata previste allo schema
							// Per capire nelle form se il file selezionato ha le coordinate dell'articolo
							Entity.SchemaImportazione_NumeroCoordinate = 0;
							// Coordinates count only as an unbroken chain starting at X. A schema
							// with X and Z but no Y gives 1, and one without X gives 0.
							if (schemaImportazioneRighe != null)
							{
								Entity.SchemaImportazione_NumeroCoordinate = 1;
							}
							if (schemaImportazioneRighe != null && schemaImportazioneRigheY != null)
							{
								Entity.SchemaImportazione_NumeroCoordinate = 2;
							}
							if (schemaImportazioneRighe != null && schemaImportazioneRigheY != null && schemaImportazioneRigheZ != null)
							{
								Entity.SchemaImportazione_NumeroCoordinate = 3;
							}
							if (schemaImportazioneRighe != null && schemaImportazioneRigheY != null && schemaImportazioneRigheZ != null && schemaImportazioneRigheW != null)
							{
								Entity.SchemaImportazione_NumeroCoordinate = 4;
							}
							// With a schema the quantity comes from the decoded barcode, so the
							// field is zeroed and locked. Without a schema it defaults to 1 and
							// stays editable.
							Entity.Quantita = 0;
							Quantita.IsReadOnly = true;
						}
						else
						{
							// No schema means no coordinates.
							Entity.SchemaImportazione_NumeroCoordinate = 0;
							Entity.Quantita = 1;
							Quantita.IsReadOnly = false;
						}
					}
					break;

				case "BarCode":
					{
						// Se il valore di BarCode ha almeno 2 caratteri, di cui l'ultimo è il Carattere di Fine
						if (!string.IsNullOrWhiteSpace(Entity.BarCode) && Entity.BarCode.Length > 1 && Entity.BarCode.Last().ToString() == "\n")
						{
							// Decodifico il codice a barre di documento
							var result = (BarCodeRigaResult)mServerCommand.ExecuteAction("DecodificaBarCode", Entity);
							// Leggo la riga del documento
							var rigaDocumento = result.RigheDocumento.FirstOrDefault();

							// Se il barcode è relativo alla decodifica di un articolo
							if (rigaDocumento != null && !string.IsNullOrWhiteSpace(rigaDocumento.Articolo))
							{
								// Se il Magazzino non è gestito per lotti o matricola
								if (!Entity.Lotto && !Entity.Matricola || (Entity.Lotto && !rigaDocumento.GestitoLotti || Entity.Matricola && !rigaDocumento.GestitoMatricole))
								{
									// Aggiungo l'articolo alla lista degli articoli da elaborare
									if (Entity.ArticoliInseriti == null)
									{
										// The list is created on the first accepted scan, so it is
										// null until then.
										Entity.ArticoliInseriti = new List<RigaDocumentoCommonResult>();
									}
									// ArticoliInseriti holds the decoded rows that later become
									// document rows. ListaArticoliInseriti holds the grid items
									// that carry lot and serial. Both get an entry for every
									// accepted scan.
									Entity.ArticoliInseriti.Add(rigaDocumento);

									// per mostrare anche le righe, popolo anche la lista di ArticoloInserito
									ArticoloInserito item = new ArticoloInserito();
									// The item for a plain article is given no lot or serial, so
									// it counts later as a unit without lot or serial.
									item.Articolo = rigaDocumento.Articolo;
									item.Descrizione = rigaDocumento.Descrizione;
									item.Quantita = rigaDocumento.Quantita;
									if (Entity.ListaArticoliInseriti == null)
									{
										Entity.ListaArticoliInseriti = new ObservableList<ArticoloInserito>();
									}
									Entity.ListaArticoliInseriti.Add(item);

									// ultimo articolo inserito
									Entity.UltimoArticoloInserito.Articolo = item.Articolo;
									Entity.UltimoArticoloInserito.Descrizione = item.Descrizione;
									// These are the unset lot and serial of the plain item, so a
									// previous lot or serial does not stay on display.
									Entity.UltimoArticoloInserito.Lotto = item.Lotto;
									Entity.UltimoArticoloInserito.Matricola = item.Matricola;
									Entity.UltimoArticoloInserito.Quantita = item.Quantita;

									// Pulisco il BarCode per l'inserimento di un nuovo articolo
									Entity.BarCode = string.Empty;

									// Leggo i parametri di aziende per la nuova riga qta a 0
									if (Entity.TipoFamiglia == Enum.TipoFamigliaDocumento.CicloAttivo)
									{
										// The company parameter is read again on every scan. For a
										// family not listed here, mNuovaRigaQtaZero keeps its last
										// value, false at first.
										mParametriAziendaVendite = AlbeTorCommon.GetParametriAziendaVendite(mServerCommand.AlbeTor);
										mNuovaRigaQtaZero = mParametriAziendaVendite.NuovaRigaQtaZeroVendite;
									}
									else if (Entity.TipoFamiglia == Enum.TipoFamigliaDocumento.CicloPassivo)
									{
										mParametriAziendaAcquisti = AlbeTorCommon.GetParametriAziendaAcquisti(mServerCommand.AlbeTor);
										mNuovaRigaQtaZero = mParametriAziendaAcquisti.NuovaRigaQtaZeroAcquisti;
									}
									else if (Entity.TipoFamiglia == Enum.TipoFamigliaDocumento.Magazzino)
									{
										mParametriMagazzino = AlbeTorCommon.GetParametriAziendaMagazzino(mServerCommand.AlbeTor);
										mNuovaRigaQtaZero = mParametriMagazzino.NuovaRigaQtaZeroMagazzino;
									}

									// Se il parametro per la nuova riga ha quantità a zero
									if (mNuovaRigaQtaZero)
									{
										// This sets the default quantity for the next scan, not
										// the one just added.
										Entity.Quantita = 0;
									}
									else
									{
										// else, default quantità a 1.
										Entity.Quantita = 1;
									}
								}
								else
								{
									// Se la quantità di articolo è gestito a lotti e matricole, elimino l'ultimo carattere di barcode \n (carattere di fine) in modo che l'utente possa inserire RigaDocumentoBarCode + Quantità + \n
									Entity.BarCode = Entity.BarCode.Substring(0, Entity.BarCode.Length - 2);
								}
							}
							else
							{
								// Se il risultato del comando non è null
								if (result != null)
								{
									// Leggo la riga del documento
									var rigaDocumentoErrore = result.RigheDocumento.FirstOrDefault();
									// The decoded row is not an article, so its first import
									// message, if there is one, is shown and the barcode is
									// cleared for a new scan.
									if (rigaDocumentoErrore != null)
									{
										// Estraggo i messaggi dalla risposta del server, se c'è almeno un messaggio di errore
										var risultato = rigaDocumentoErrore.MessaggiErroreImportazione.FirstOrDefault();
										if (risultato != null)
										{
											// visualizzo il messaggio
											ClientCommand.ShowUserMessage(new TextItem($"Attenzione:{risultato.ToString()}", -1));
										}
									}
									// Pulisco il BarCode per l'inserimento di un nuovo articolo
									Entity.BarCode = string.Empty;
								}
							}
						}
					}
					break;

				case "Lotto":
					// Lot mode and serial mode exclude each other. Switching to lots clears all
					// pending barcodes, resets the quantity to 1 and turns serial mode off.
					Entity.BarCode = string.Empty;
					Entity.BarCodeLotto = string.Empty;
					Entity.Quantita = 1;

					Entity.Matricola = false;
					Entity.BarCodeMatricola = string.Empty;
					break;

				case "BarCodeLotto":
					// Se il valore di BarCode ha almeno 2 caratteri, di cui l'ultimo è il Carattere di Fine
					if (!string.IsNullOrWhiteSpace(Entity.BarCode) && Entity.BarCode.Length > 1)
					{
						// Se il valore della proprietà Barcode dei Lotti termina con '\n', è stato inserito completamente il barCode per decodificarlo e trovare il lotto previsto
						if (!string.IsNullOrWhiteSpace(Entity.BarCodeLotto) && Entity.BarCodeLotto.Last().ToString() == "\n")
						{
							// A lot is decoded only once an article barcode of at least 2
							// characters is present and the lot barcode ends with "\n". The whole
							// Entity goes to the action, so the article and the lot are decoded
							// together.
							BarCodeRigaResult result = (BarCodeRigaResult)mServerCommand.ExecuteAction("DecodificaBarCode", Entity);

							// Leggo la riga del documento
							var rigaDocumento = result.RigheDocumento.FirstOrDefault();

							// Se il barcode è relativo alla decodifica di un articolo
							if (rigaDocumento != null && !string.IsNullOrWhiteSpace(rigaDocumento.Articolo))
							{
								// Se è impostata la gestione per lotti
								if (Entity.Lotto && rigaDocumento.GestitoLotti)
								{
									// Se non ci sono errori nel messaggio di risposta di DecodificaBarCode
									if (result.MessageList.Count == 0)
									{
										// Aggiungo l'articolo alla lista degli articoli da elaborare
										if (Entity.ArticoliInseriti == null)
										{
											Entity.ArticoliInseriti = new List<RigaDocumentoCommonResult>();
										}

										// Controllo che l'articolo decodificato non sia già inserito, per non inserire più articoli gli stessi
										// verifico anche l'anno in caso l'azienda gestisca più esercizi e ci possano essere lotti uguali, ma con il numero di esercizio differente
										if (Entity.ListaArticoliInseriti != null && Entity.ListaArticoliInseriti.Where(a => a.Articolo == rigaDocumento.Articolo && a.Lotto == result.Lotto && a.Anno == result.Anno).Count() > 0)
										{
											// The same article, lot and year already in the list
											// rejects the scan. The lot barcode is still cleared
											// below.
											ClientCommand.ShowUserMessage(new TextItem($"Attenzione: Il Lotto {result.Lotto} è già presente nella lista.", -1));
										}
										else
										{
											// Se non c'è aggiungo alla lista
											Entity.ArticoliInseriti.Add(rigaDocumento);

											// per mostrare anche le righe, popolo anche la lista di ArticoloInserito
											ArticoloInserito item = new ArticoloInserito();
											item.Articolo = rigaDocumento.Articolo;
											item.Descrizione = rigaDocumento.Descrizione;
											item.IdLotto = result.IdLotto;
											item.Lotto = result.Lotto;
											item.Anno = result.Anno;
											// A lot takes the quantity typed in the dialog, which
											// is reset to 1 after every lot scan.
											item.Quantita = Entity.Quantita;
											if (Entity.ListaArticoliInseriti == null)
											{
												Entity.ListaArticoliInseriti = new ObservableList<ArticoloInserito>();
											}
											Entity.ListaArticoliInseriti.Add(item);

											// ultimo articolo inserito
											Entity.UltimoArticoloInserito.Articolo = item.Articolo;
											Entity.UltimoArticoloInserito.Descrizione = item.Descrizione;
											Entity.UltimoArticoloInserito.Lotto = item.Lotto;
											Entity.UltimoArticoloInserito.Quantita = item.Quantita;
										}
									}
									// Pulisco il BarCode per l'inserimento di un nuovo lotto
									Entity.BarCodeLotto = string.Empty;
									// Lotto
									Entity.Quantita = 1;
								}
							}
							else
							{
								// Se il risultato del comando non è null
								if (result != null)
								{
									// Leggo la riga del documento
									var rigaDocumentoErrore = result.RigheDocumento.FirstOrDefault();
									if (rigaDocumentoErrore != null)
									{
										// Estraggo i messaggi dalla risposta del server, se c'è almeno un messaggio di errore
										var risultato = rigaDocumentoErrore.MessaggiErroreImportazione.FirstOrDefault();
										if (risultato != null)
										{
											// visualizzo il messaggio
											ClientCommand.ShowUserMessage(new TextItem($"Attenzione: {risultato.ToString()}", -1));
										}
									}
									// Pulisco il BarCode per l'inserimento di un nuovo lotto
									Entity.BarCodeLotto = string.Empty;
								}
							}
						}
					}
					else
					{
						// Se il valore della proprietà Barcode dei Lotti termina con '\n', è stato inserito completamente il barCode per decodificarlo e trovare il lotto previsto
						if (!string.IsNullOrWhiteSpace(Entity.BarCodeLotto) && Entity.BarCodeLotto.Last().ToString() == "\n")
						{
							// A lot scanned before the article cannot be decoded, so it is cleared
							// and the user is told to scan the article first.
							ClientCommand.ShowUserMessage(new TextItem($"Impostare prima il BarCode dell'Articolo", -1));
							Entity.BarCodeLotto = string.Empty;
						}
					}
					break;

				case "Matricola":
					// This mirrors the lot case: switching to serials clears the barcodes, resets
					// the quantity to 1 and turns lot mode off.
					Entity.BarCode = string.Empty;
					Entity.BarCodeMatricola = string.Empty;
					Entity.Quantita = 1;

					Entity.Lotto = false;
					Entity.BarCodeLotto = string.Empty;
					break;

				case "BarCodeMatricola":
					// Se il valore di BarCode ha almeno 2 caratteri, di cui l'ultimo è il Carattere di Fine
					if (!string.IsNullOrWhiteSpace(Entity.BarCode) && Entity.BarCode.Length > 1)
					{
						// Se il valore della proprietà Barcode delle Matricole termina con '\n', è stato inserito completamente il barCode per decodificarlo e trovare la matricola prevista
						if (!string.IsNullOrWhiteSpace(Entity.BarCodeMatricola) && Entity.BarCodeMatricola.Last().ToString() == "\n")
						{
							// A serial is decoded only with an article barcode present and a
							// serial barcode ending with "\n".
							BarCodeRigaResult result = (BarCodeRigaResult)mServerCommand.ExecuteAction("DecodificaBarCode", Entity);
							// Leggo la riga del documento
							var rigaDocumento = result.RigheDocumento.FirstOrDefault();

							// Se il barcode è relativo alla decodifica di un articolo
							if (rigaDocumento != null && !string.IsNullOrWhiteSpace(rigaDocumento.Articolo))
							{
								// Se è impostata la gestione per matricole
								if (Entity.Matricola && rigaDocumento.GestitoMatricole)
								{
									// Se non ci sono errori nel messaggio di risposta di DecodificaBarCode
									if (result.MessageList.Count == 0)
									{
										// Aggiungo l'articolo alla lista degli articoli da elaborare
										if (Entity.ArticoliInseriti == null)
										{
											Entity.ArticoliInseriti = new List<RigaDocumentoCommonResult>();
										}

										// Controllo che l'articolo decodificato non sia già inserito, per non inserire più articoli gli stessi
										// verifico anche l'anno in caso l'azienda gestisca più esercizi e ci possano essere matricole uguali, ma con il numero di esercizio differente
										if (Entity.ListaArticoliInseriti != null && Entity.ListaArticoliInseriti.Where(a => a.Articolo == rigaDocumento.Articolo && a.Matricola == result.Matricola && a.Anno == result.Anno).Count() > 0)
										{
											// The same article, serial and year already listed
											// rejects the scan. The serial barcode is still
											// cleared below.
											ClientCommand.ShowUserMessage(new TextItem($"Attenzione: La matricola {result.Matricola} è già presente nella lista.", -1));
										}
										else
										{
											// Se non c'è aggiungo alla lista
											Entity.ArticoliInseriti.Add(rigaDocumento);

											// per mostrare anche le righe, popolo anche la lista di ArticoloInserito
											ArticoloInserito item = new ArticoloInserito();
											item.Articolo = rigaDocumento.Articolo;
											item.Descrizione = rigaDocumento.Descrizione;
											item.IdMatricola = result.IdMatricola;
											item.Matricola = result.Matricola;
											item.MatricolaEsterna = result.MatricolaEsterna;
											item.Anno = result.Anno;
											// A serial always counts as a single unit, whatever
											// the dialog quantity is.
											item.Quantita = 1;
											if (Entity.ListaArticoliInseriti == null)
											{
												Entity.ListaArticoliInseriti = new ObservableList<ArticoloInserito>();
											}
											Entity.ListaArticoliInseriti.Add(item);

											// ultimo articolo inserito
											Entity.UltimoArticoloInserito.Articolo = item.Articolo;
											Entity.UltimoArticoloInserito.Descrizione = item.Descrizione;
											Entity.UltimoArticoloInserito.Matricola = item.Matricola;
											Entity.UltimoArticoloInserito.Quantita = item.Quantita;
										}
									}
									// Pulisco il BarCode per l'inserimento di una nuova Matricola
									Entity.BarCodeMatricola = string.Empty;
									// Matricola
									Entity.Quantita = 1;
								}
							}
							else
							{
								// Se il risultato del comando non è null
								if (result != null)
								{
									// Leggo la riga del documento
									var rigaDocumentoErrore = result.RigheDocumento.FirstOrDefault();
									if (rigaDocumentoErrore != null)
									{
										// Estraggo i messaggi dalla risposta del server, se c'è almeno un messaggio di errore
										var risultato = rigaDocumentoErrore.MessaggiErroreImportazione.FirstOrDefault();
										if (risultato != null)
										{
											// visualizzo il messaggio
											ClientCommand.ShowUserMessage(new TextItem($"Attenzione: {risultato.ToString()}", -1));
										}
									}
									// Pulisco il BarCode per l'inserimento di una nuova Matricola
									Entity.BarCodeMatricola = string.Empty;
								}
							}
						}
					}
					else
					{
						// Se il valore della proprietà Barcode delle Matricole termina con '\n', è stato inserito completamente il barCode per decodificarlo e trovare la matricola prevista
						if (!string.IsNullOrWhiteSpace(Entity.BarCodeMatricola) && Entity.BarCodeMatricola.Last().ToString() == "\n")
						{
							// A serial scanned before the article is cleared with the same
							// message.
							ClientCommand.ShowUserMessage(new TextItem($"Impostare prima il BarCode dell'Articolo", -1));
							Entity.BarCodeMatricola = string.Empty;
						}
					}
					break;
			}
		}

		/// <summary>
		/// Method is called when the user gets an action on the controls.
		/// </summary>
		/// <param name="action">Action that was strongly assigned inside the form in entity.action.</param>
		protected override void OnAction(string action)
		{
			switch (action)
			{
				case "Ok":
					// Se il file è impostato, lavoro sul file
					// Aggiungo righe da file
					if (File.Exists(Entity.PercorsoNomeFile))
					{
						// An existing file takes precedence, and the scanned list is then ignored.
						AggiugiArticoliDaFile();
					}
					else
					{
						// Aggiungo righe
						if (Entity.ArticoliInseriti != null)
						{
							// Without any accepted scan, Ok adds nothing.
							AggiungiArticoli();
						}
					}
					break;

				default:
					base.OnAction(action);
					break;
			}
		}

		/// <summary>
		/// Method is called when the entity Ok is call with the File.
		/// </summary>
		protected virtual void AggiugiArticoliDaFile()
		{
			// Leggo il file del documento da decodificare la prima volta
			Entity.TestoFile = File.ReadAllText(Entity.PercorsoNomeFile);
			// Decodifico il codice a barre di documento
			var result = (BarCodeRigaResult)mServerCommand.ExecuteAction("DecodificaBarCode", Entity);

			// Se non è di tipo Inventario
			if (Entity.TipoFamigliaSchemaImportazioneFile != Enum.TipoFamigliaSchemaImportazioneFile.InventarioDiMagazzino)
			{
				// Documento di Magazzino o Operativo
				MovimentiMagazzinoEntity movimentoMagazzino = null;
				ScontrinoEntity scontrino = null;
				DocumentoOperativoEntity documentoOperativo = null;
				if (Entity.TipoFamiglia == Enum.TipoFamigliaDocumento.Magazzino)
				{
					if (Entity.TipoDocumento == Enum.TipologiaDocumento.Scontrini)
					{
						scontrino = (ScontrinoEntity)mDocumentoCommonEntity;
					}
					else
					{
						movimentoMagazzino = (MovimentiMagazzinoEntity)mDocumentoCommonEntity;
					}
				}
				else
				{
					documentoOperativo = (DocumentoOperativoEntity)mDocumentoCommonEntity;
				}

				// NrRiga is passed by ref, so the value SetRigaDocumento leaves in it carries over
				// to the next row.
				int NrRiga = Entity.IdRiga;

				foreach (var rigaDocumento in result.RigheDocumento)
				{
					// Se il barcode è relativo alla decodifica di un articolo
					if (!string.IsNullOrWhiteSpace(rigaDocumento.Articolo))
					{
						// Se il documento su cui sto lavorando è identificato come di Magazzino
						if (Entity.TipoFamiglia == Enum.TipoFamigliaDocumento.Magazzino)
						{
							if (Entity.TipoDocumento == Enum.TipologiaDocumento.Scontrini)
							{
								// Riga documento di Magazzino
								RigaDocumentoScontrino currentRow = (RigaDocumentoScontrino)scontrino.GetRigheDocumento<RigaDocumentoScontrino>().CreateRow();

								// The row is attached to the document before it is filled and
								// recalculated.
								scontrino.GetRigheDocumento<RigaDocumentoScontrino>().Add(currentRow);

								// Aggiorno la riga con i dati della nuova riga
								// *** per la qta in inserimento dopo
								if (string.IsNullOrWhiteSpace(Entity.SchemaImportazioneBarCode))
								{
									// Without a schema, a decoded quantity of 1 is replaced by the
									// dialog quantity. A dialog quantity of 5 gives 5, and any
									// other decoded quantity is kept.
									if (rigaDocumento.Quantita == 1)
									{
										rigaDocumento.Quantita = Entity.Quantita;
									}
								}
								scontrino.SetRigaDocumento(currentRow, rigaDocumento, ref NrRiga);

								// Ricalcolo la Riga
								scontrino.CalcolaTotaliRiga(currentRow, scontrino.CastellettoIvaEDI.LeggiAliquotaIva(currentRow.Iva), scontrino.ValoreUnitarioIvato);
							}
							else
							{
								// Riga documento di Magazzino
								RigaDocumento currentRow = (RigaDocumento)movimentoMagazzino.GetRigheDocumento<RigaDocumento>().CreateRow();

								movimentoMagazzino.GetRigheDocumento<RigaDocumento>().Add(currentRow);

								// Aggiorno la riga con i dati della nuova riga
								// *** per la qta in inserimento dopo
								if (string.IsNullOrWhiteSpace(Entity.SchemaImportazioneBarCode))
								{
									if (rigaDocumento.Quantita == 1)
									{
										rigaDocumento.Quantita = Entity.Quantita;
									}
								}
								mDocumentoCommonEntity.SetRigaDocumento(currentRow, rigaDocumento, ref NrRiga);

								// Ricalcolo la Riga
								movimentoMagazzino.CalcolaTotaliRiga(currentRow);
							}
						}
						else
						{
							// Riga documento Operativo
							RigaDocumentoOperativo currentRow = (RigaDocumentoOperativo)documentoOperativo.GetRigheDocumento<RigaDocumentoOperativo>().CreateRow();

							documentoOperativo.GetRigheDocumento<RigaDocumentoOperativo>().Add(currentRow);

							// Aggiorno la riga con i dati della nuova riga
							// *** per la qta in inserimento dopo
							if (string.IsNullOrWhiteSpace(Entity.SchemaImportazioneBarCode))
							{
								if (rigaDocumento.Quantita == 1)
								{
									rigaDocumento.Quantita = Entity.Quantita;
								}
							}
							mDocumentoCommonEntity.SetRigaDocumento(currentRow, rigaDocumento, ref NrRiga);

							// Ricalcolo la Riga
							documentoOperativo.CalcolaTotaliRiga(currentRow, documentoOperativo.CambioDocumentoEDI, documentoOperativo.Impostazioni.NoScontoSuOmaggio, documentoOperativo.TipoDocumento, documentoOperativo.CastellettoIvaEDI.LeggiAliquotaIva(currentRow.Iva), documentoOperativo.ValoreUnitarioIvato, documentoOperativo.QuadraImpostaInValuta, documentoOperativo.DettaglioAgentiEDI, documentoOperativo.Impostazioni.TipoScontoListino, documentoOperativo.Impostazioni.ScontoAValoreUnitario);
						}
					}

					// Import messages are shown for every decoded row, including rows with no
					// article.
					if (rigaDocumento.MessaggiErroreImportazione.Count > 0)
					{
						ClientCommand.ShowUserMessage(new TextItem($"Attenzione:", -1), rigaDocumento.MessaggiErroreImportazione);
					}
				}

				// Ricalcolo il documento

				if (Entity.TipoFamiglia == Enum.TipoFamigliaDocumento.Magazzino)
				{
					if (Entity.TipoDocumento == Enum.TipologiaDocumento.Scontrini)
					{
						// Document totals are recalculated once, after all the rows are in.
						scontrino.CalcolaTotali();
					}
					else
					{
						movimentoMagazzino.CalcolaTotali();
					}
				}
				else
				{
					documentoOperativo.CalcolaTotali(false);
				}
			}
			else // Documento Inventario
			{
				// Posticipo l'aggiornamento del documento al comando, perchè per l'import da file è complesso
				mServerCommand.ExecuteAction("AggiungiArticoliCode", Entity);

				// Visualizzo gli eventuali messaggi della decodifica
				if (result.MessageList.HasErrors || result.MessageList.HasInfos)
				{
					ClientCommand.ShowUserMessage(new TextItem($"Attenzione:", -1), result.MessageList);
				}
			}

			// The result stays on the entity for the caller.
			Entity.Result = result;
			// The barcode is cleared inside RunWithoutNotification, so this change is not meant to
			// reach the BarCode case of OnDataChanged.
			RunWithoutNotification(() =>
			{
				Entity.BarCode = string.Empty;
			});
		}

		/// <summary>
		/// Method is called when the entity Ok is call to add articoli.
		/// </summary>
		protected virtual void AggiungiArticoli()
		{
			// Se non è di tipo Inventario
			if (Entity.TipoFamigliaSchemaImportazioneFile != Enum.TipoFamigliaSchemaImportazioneFile.InventarioDiMagazzino)
			{
				// Documento di Magazzino o Operativo
				MovimentiMagazzinoEntity movimentoMagazzino = null;
				ScontrinoEntity scontrino = null;
				DocumentoOperativoEntity documentoOperativo = null;
				if (Entity.TipoFamiglia == Enum.TipoFamigliaDocumento.Magazzino)
				{
					if (Entity.TipoDocumento == Enum.TipologiaDocumento.Scontrini)
					{
						scontrino = (ScontrinoEntity)mDocumentoCommonEntity;
					}
					else
					{
						movimentoMagazzino = (MovimentiMagazzinoEntity)mDocumentoCommonEntity;
					}
				}
				else
				{
					documentoOperativo = (DocumentoOperativoEntity)mDocumentoCommonEntity;
				}

				// Raggruppo gli articoli uguali, così evito di avere righe identiche.
				var result = GetArticoliInseritiGrouped();

				// As in the file import, row numbering continues from IdRiga through the ref
				// argument.
				int NrRiga = Entity.IdRiga;

				foreach (var rigaDocumento in result)
				{
					if (!string.IsNullOrWhiteSpace(rigaDocumento.Articolo))
					{
						// Se il documento su cui sto lavorando è identificato come di Magazzino
						if (Entity.TipoFamiglia == Enum.TipoFamigliaDocumento.Magazzino)
						{
							if (Entity.TipoDocumento == Enum.TipologiaDocumento.Scontrini)
							{
								RigaDocumentoScontrino currentRow = (RigaDocumentoScontrino)scontrino.GetRigheDocumento<RigaDocumentoScontrino>().CreateRow();

								scontrino.GetRigheDocumento<RigaDocumentoScontrino>().Add(currentRow);

								// Aggiorno la riga con i dati della nuova riga
								scontrino.SetRigaDocumento(currentRow, rigaDocumento, ref NrRiga);

								// Lot and serial details come after SetRigaDocumento, because they
								// read IdDocumento, IdRiga and the lot or serial flags from the
								// filled row, and before the row totals.
								InserisciDettagliLotti(scontrino, rigaDocumento, currentRow);

								InserisciDettagliMatricole(scontrino, rigaDocumento, currentRow);

								// Ricalcolo la Riga
								scontrino.CalcolaTotaliRiga(currentRow, scontrino.CastellettoIvaEDI.LeggiAliquotaIva(currentRow.Iva), scontrino.ValoreUnitarioIvato);
							}
							else
							{
								RigaDocumento currentRow = (RigaDocumento)movimentoMagazzino.GetRigheDocumento<RigaDocumento>().CreateRow();

								movimentoMagazzino.GetRigheDocumento<RigaDocumento>().Add(currentRow);

								// Aggiorno la riga con i dati della nuova riga
								mDocumentoCommonEntity.SetRigaDocumento(currentRow, rigaDocumento, ref NrRiga);

								InserisciDettagliLotti(movimentoMagazzino, rigaDocumento, currentRow);

								InserisciDettagliMatricole(movimentoMagazzino, rigaDocumento, currentRow);

								// Ricalcolo la Riga
								movimentoMagazzino.CalcolaTotaliRiga(currentRow);
							}
						}
						else
						{
							// Documento Operativo
							RigaDocumentoOperativo currentRow = (RigaDocumentoOperativo)documentoOperativo.GetRigheDocumento<RigaDocumentoOperativo>().CreateRow();

							documentoOperativo.GetRigheDocumento<RigaDocumentoOperativo>().Add(currentRow);

							// Aggiorno la riga con i dati della nuova riga
							mDocumentoCommonEntity.SetRigaDocumento(currentRow, rigaDocumento, ref NrRiga);

							// Same order for the operational document: fill the row, add the
							// details, then recalculate.
							InserisciDettagliLotti(documentoOperativo, rigaDocumento, currentRow);

							InserisciDettagliMatricole(documentoOperativo, rigaDocumento, currentRow);

							// Ricalcolo la Riga
							documentoOperativo.CalcolaTotaliRiga(currentRow, documentoOperativo.CambioDocumentoEDI, documentoOperativo.Impostazioni.NoScontoSuOmaggio, documentoOperativo.TipoDocumento, documentoOperativo.CastellettoIvaEDI.LeggiAliquotaIva(currentRow.Iva), documentoOperativo.ValoreUnitarioIvato, documentoOperativo.QuadraImpostaInValuta, documentoOperativo.DettaglioAgentiEDI, documentoOperativo.Impostazioni.TipoScontoListino, documentoOperativo.Impostazioni.ScontoAValoreUnitario);
						}
					}

					if (rigaDocumento.MessaggiErroreImportazione.Count > 0)
					{
						ClientCommand.ShowUserMessage(new TextItem($"Attenzione:", -1), rigaDocumento.MessaggiErroreImportazione);
					}
				}

				// Ricalcolo il documento

				if (Entity.TipoFamiglia == Enum.TipoFamigliaDocumento.Magazzino)
				{
					if (Entity.TipoDocumento == Enum.TipologiaDocumento.Scontrini)
					{
						scontrino.CalcolaTotali();
					}
					else
					{
						movimentoMagazzino.CalcolaTotali();
					}
				}
				else
				{
					documentoOperativo.CalcolaTotali(false);
				}
			}
			else // Documento Inventario
			{
				// Inventory rows are added by the server action from the entity's collected
				// articles.
				mServerCommand.ExecuteAction("AggiungiArticoliCode", Entity);
			}
		}

		/// <summary>
		/// Method is called when the entity Ok is call to add articoli.
		/// </summary>
		/// <returns>IEnumerable.</returns>
		protected virtual IEnumerable<RigaDocumentoCommonResult> GetArticoliInseritiGrouped()
		{
			// Raggruppo gli articoli inseriti e sommo la Quantita
			var articoliRaggruppati = Entity.ArticoliInseriti
						.Cast<RigaDocumentoCommonResult>() // convert IEnumerable to IEnumerable<T>
			.ToList()
			.GroupBy(a => a.Articolo)
			.Select(group =>
			{
				// The first entry of each article group is the instance kept in ArticoliInseriti,
				// and it takes the group totals in place. Scans of the same article with 1, 2 and
				// 1 become a single entry with 4.
				var primoArticolo = group.First();
				// The grouping key is Articolo alone, so different lots or serials of one article
				// merge into one document row. Their details are rebuilt later from
				// ListaArticoliInseriti, not from these entries.
				primoArticolo.Quantita = group.Sum(a => a.Quantita);
				primoArticolo.QuantitaBase = group.Sum(a => a.QuantitaBase);
				return primoArticolo;
			})
			.ToList();

			// ToList above runs the projection once, so the totals are written once per call and
			// not again on each enumeration.
			return articoliRaggruppati.AsEnumerable();
		}

		/// <summary>
		/// InserisciDettagliLotti.
		/// </summary>
		/// <param name="documentoCommonEntity">DocumentoCommonEntity.</param>
		/// <param name="rigaDocumento">RigaDocumentoCommonResult.</param>
		/// <param name="rigaNew">RigaDocumentoBase</param>
		private void InserisciDettagliLotti(DocumentoCommonEntity documentoCommonEntity, RigaDocumentoCommonResult rigaDocumento, RigaDocumentoBase rigaNew)
		{
			// Se la riga del documento è gestita a lotti
			if (rigaNew.GestitoLotti)
			{
				// Leggo gli articoli inseriti per la riga del documento
				var input = Entity.ArticoliInseriti.Where(a => a.Articolo == rigaDocumento.Articolo).ToList();
				// Indice della Riga Movimentazione dei lotti della riga del documento
				int NrDettaglioMovimentazioneLotti = 1;
				// Each listed lot becomes one detail with its own scanned quantity, numbered 1, 2,
				// 3 in list order. With no lots the counter stays at 1.
				var listaArticoliInseriti = Entity.ListaArticoliInseriti.Where(a => a.Articolo == rigaDocumento.Articolo && !string.IsNullOrEmpty(a.Lotto)).ToList();
				foreach (var item in listaArticoliInseriti)
				{
					InserisciDettaglioLotto(documentoCommonEntity, rigaDocumento, rigaNew, item, item.Quantita, NrDettaglioMovimentazioneLotti);
					NrDettaglioMovimentazioneLotti++;
				}

				// Aggiungo la quantità a 1, anche se il cursore di selezione lotti, non viene alterato.
				var listaArticoliSenzaLotti = Entity.ListaArticoliInseriti.Where(a => a.Articolo == rigaDocumento.Articolo && string.IsNullOrEmpty(a.Lotto)).ToList();
				if (listaArticoliSenzaLotti != null && listaArticoliSenzaLotti.Count > 0)
				{
					decimal quantitaArticoliSenzaLotti = listaArticoliSenzaLotti.Sum(a => a.Quantita);
					// Units without a lot get one lot detail each, with quantity 1. The loop
					// compares an int against a decimal sum, so a sum of 2.5 gives two details (i
					// = 1 and 2), and a sum of 0 gives none.
					for (int i = 1; i <= quantitaArticoliSenzaLotti; i++)
					{
						InserisciDettaglioLotto(documentoCommonEntity, rigaDocumento, rigaNew, listaArticoliSenzaLotti.First(), 1, NrDettaglioMovimentazioneLotti);
						NrDettaglioMovimentazioneLotti++;
					}
				}
			}
		}

		/// <summary>
		/// InserisciDettaglioLotto.
		/// </summary>
		/// <param name="documentoCommonEntity">DocumentoCommonEntity.</param>
		/// <param name="rigaDocumento">RigaDocumentoCommonResult.</param>
		/// <param name="rigaNew">RigaDocumentoBase</param>
		/// <param name="articolo">ArticoloInserito.</param>
		/// <param name="quantita">Quantita.</param>
		/// <param name="count">Count.</param>
		private void InserisciDettaglioLotto(DocumentoCommonEntity documentoCommonEntity, RigaDocumentoCommonResult rigaDocumento, RigaDocumentoBase rigaNew, ArticoloInserito articolo, decimal quantita, int count)
		{
			// Carico il lotto per la riga
			RigaDettaglioMovimentazioneBase dettaglioMovToAdd = new RigaDettaglioMovimentazioneBase();
			// The detail takes IdDocumento and IdRiga from the new row, so SetRigaDocumento must
			// have filled the row before this runs.
			dettaglioMovToAdd.IdDocumento = rigaNew.IdDocumento;
			dettaglioMovToAdd.IdRiga = rigaNew.IdRiga;
			// NrDettaglio 1 is the first movement row. count is the 1-based position of this lot
			// among the details of the row.
			dettaglioMovToAdd.NrDettaglio = 1;					// RigheMovimentazione
			dettaglioMovToAdd.NrDettaglioMovimentazione = count;	// Lotti
			dettaglioMovToAdd.Articolo = articolo.Articolo;
			dettaglioMovToAdd.IdLotto = articolo.IdLotto;
			dettaglioMovToAdd.Lotto = articolo.Lotto;
			dettaglioMovToAdd.Anno = articolo.Anno;
			dettaglioMovToAdd.QtaDettaglio = quantita;
			dettaglioMovToAdd.QtaDettaglioBase = quantita;
			dettaglioMovToAdd.FattoreConversione = 1;
			// Se la riga è mappata su una causale con Movimento di tipo 'Da Deposito al Deposito' e va in uscita da un deposito, è un movimento in uscita e collegato in entrata
			if (rigaDocumento != null && rigaDocumento.Causale1_MovimentoDaDepositoADeposito && rigaDocumento.Causale1_FlagQtaDisponibile == Enum.Segno.Negativo)
			{
				// The link is set only when the first causale lowers available quantity on a
				// deposit-to-deposit movement. It uses the same count, so the outgoing detail
				// points to the incoming one with the same NrDettaglioMovimentazione.
				dettaglioMovToAdd.NrDettaglioMovimentazioneLink = count;
			}

			// Collego il dettaglio dei Lotti alla Riga
			documentoCommonEntity.DettagliMovimentazione.Add(dettaglioMovToAdd);

			// Se è collegata ad una causale di Tipo Deposito Deposito, aggiungo un nuovo dettaglio come un movimento di scarico
			if (rigaDocumento.Causale1_MovimentoDaDepositoADeposito)
			{
				// aggiungo sempre un nuovo dettaglio
				dettaglioMovToAdd = new RigaDettaglioMovimentazioneBase();
				dettaglioMovToAdd.IdDocumento = rigaNew.IdDocumento;
				dettaglioMovToAdd.IdRiga = rigaNew.IdRiga;
				// NrDettaglio 2 is the second movement of the transfer. It shares count with the
				// NrDettaglio 1 detail, so the pair for lot n is (1, n) and (2, n).
				dettaglioMovToAdd.NrDettaglio = 2; // RigheMovimentazione
				dettaglioMovToAdd.NrDettaglioMovimentazione = count; // Lotti
				dettaglioMovToAdd.NrRigaDettaglioFiltrato = count; // Lotti
				dettaglioMovToAdd.Articolo = articolo.Articolo;
				dettaglioMovToAdd.IdLotto = articolo.IdLotto;
				dettaglioMovToAdd.Lotto = articolo.Lotto;
				dettaglioMovToAdd.Anno = articolo.Anno;
				dettaglioMovToAdd.QtaDettaglio = quantita;
				dettaglioMovToAdd.QtaDettaglioBase = quantita;
				dettaglioMovToAdd.FattoreConversione = 1;
				// Se la riga è mappata su una causale con Movimento di tipo 'Da Deposito al Deposito' e va in uscita da un deposito, è un movimento in uscita e collegato in entrata
				if (rigaDocumento != null && rigaDocumento.Causale1_MovimentoDaDepositoADeposito && rigaDocumento.Causale2_FlagQtaDisponibile == Enum.Segno.Negativo)
				{
					// This mirrors the link on the first detail, but it checks the sign of the
					// second causale, so only the side that lowers availability is linked.
					dettaglioMovToAdd.NrDettaglioMovimentazioneLink = count;
				}

				// Collego il dettaglio dei Lotti alla Riga
				documentoCommonEntity.DettagliMovimentazione.Add(dettaglioMovToAdd);
			}
		}

		/// <summary>
		/// InserisciDettagliMatricole.
		/// </summary>
		/// <param name="documentoCommonEntity">DocumentoCommonEntity.</param>
		/// <param name="rigaDocumento">RigaDocumentoCommonResult.</param>
		/// <param name="rigaNew">RigaDocumentoBase</param>
		private void InserisciDettagliMatricole(DocumentoCommonEntity documentoCommonEntity, RigaDocumentoCommonResult rigaDocumento, RigaDocumentoBase rigaNew)
		{
			// Se la riga del documento è gestita a Matricole
			if (rigaNew.GestitoMatricole)
			{
				// Leggo gli articoli inseriti per la riga del documento
				var input = Entity.ArticoliInseriti.Where(a => a.Articolo == rigaDocumento.Articolo).ToList();
				// Indice della Riga Movimentazione delle matricole della riga del documento
				int NrDettaglioMovimentazioneMatricole = 1;
				// Each listed serial becomes one detail carrying its item quantity, which the
				// serial scan always sets to 1.
				var listaArticoliInseriti = Entity.ListaArticoliInseriti.Where(a => a.Articolo == rigaDocumento.Articolo && !string.IsNullOrEmpty(a.Matricola)).ToList();
				foreach (var item in listaArticoliInseriti)
				{
					InserisciDettaglioMatricola(documentoCommonEntity, rigaDocumento, rigaNew, item, item.Quantita, NrDettaglioMovimentazioneMatricole);
					NrDettaglioMovimentazioneMatricole++;
				}

				// Aggiungo la quantità a 1, anche se il cursore di selezione matricole, non viene alterato.
				var listaArticoliSenzaMatricole = Entity.ListaArticoliInseriti.Where(a => a.Articolo == rigaDocumento.Articolo && string.IsNullOrEmpty(a.Matricola)).ToList();
				if (listaArticoliSenzaMatricole != null && listaArticoliSenzaMatricole.Count > 0)
				{
					decimal quantitaArticoliSenzaMatricole = listaArticoliSenzaMatricole.Sum(a => a.Quantita);
					// Units without a serial number get one serial detail each, with quantity 1. A
					// decimal sum of 3 gives three details, a fractional part adds none, and a sum
					// of 0 adds nothing.
					for (int i = 1; i <= quantitaArticoliSenzaMatricole; i++)
					{
						InserisciDettaglioMatricola(documentoCommonEntity, rigaDocumento, rigaNew, listaArticoliSenzaMatricole.First(), 1, NrDettaglioMovimentazioneMatricole);
						NrDettaglioMovimentazioneMatricole++;
					}
				}
			}
		}

		/// <summary>
		/// InserisciDettaglioMatricola.
		/// </summary>
		/// <param name="documentoCommonEntity">DocumentoCommonEntity.</param>
		/// <param name="rigaDocumento">RigaDocumentoCommonResult.</param>
		/// <param name="rigaNew">RigaDocumentoBase</param>
		/// <param name="articolo">ArticoloInserito.</param>
		/// <param name="quantita">Quantita.</param>
		/// <param name="count">Count.</param>
		private void InserisciDettaglioMatricola(DocumentoCommonEntity documentoCommonEntity, RigaDocumentoCommonResult rigaDocumento, RigaDocumentoBase rigaNew, ArticoloInserito articolo, decimal quantita, int count)
		{
			// Carico la matricola per la riga
			RigaDettaglioMovimentazioneBase dettaglioMovToAdd = new RigaDettaglioMovimentazioneBase();
			// Same layout as the lot detail: NrDettaglio 1 with count as the 1-based position of
			// the serial within the row.
			dettaglioMovToAdd.IdDocumento = rigaNew.IdDocumento;
			dettaglioMovToAdd.IdRiga = rigaNew.IdRiga;
			dettaglioMovToAdd.NrDettaglio = 1;                // RigheMovimentazione
			dettaglioMovToAdd.NrDettaglioMovimentazione = count;  // Matricole
			dettaglioMovToAdd.Articolo = articolo.Articolo;
			dettaglioMovToAdd.IdMatricola = articolo.IdMatricola;
			dettaglioMovToAdd.Matricola = articolo.Matricola;
			dettaglioMovToAdd.MatricolaEsterna = articolo.MatricolaEsterna;
			dettaglioMovToAdd.Anno = articolo.Anno;
			dettaglioMovToAdd.QtaDettaglio = quantita;
			dettaglioMovToAdd.QtaDettaglioBase = quantita;
			dettaglioMovToAdd.FattoreConversione = 1;
			// Se la riga è mappata su una causale con Movimento di tipo 'Da Deposito al Deposito' e va in uscita da un deposito, è un movimento in uscita e collegato in entrata
			if (rigaDocumento != null && rigaDocumento.Causale1_MovimentoDaDepositoADeposito && rigaDocumento.Causale1_FlagQtaDisponibile == Enum.Segno.Negativo)
			{
				dettaglioMovToAdd.NrDettaglioMovimentazioneLink = count;
			}

			// Collego il dettaglio delle Matricole alla Riga
			documentoCommonEntity.DettagliMovimentazione.Add(dettaglioMovToAdd);

			// Se è collegata ad una causale di Tipo Deposito Deposito, aggiungo un nuovo dettaglio come un movimento di scarico
			if (rigaDocumento.Causale1_MovimentoDaDepositoADeposito)
			{
				// aggiungo sempre un nuovo dettaglio
				dettaglioMovToAdd = new RigaDettaglioMovimentazioneBase();
				dettaglioMovToAdd.IdDocumento = rigaNew.IdDocumento;
				dettaglioMovToAdd.IdRiga = rigaNew.IdRiga;
				// Second movement of a deposit-to-deposit transfer, paired by count with the
				// NrDettaglio 1 serial detail.
				dettaglioMovToAdd.NrDettaglio = 2;                // RigheMovimentazione
				dettaglioMovToAdd.NrDettaglioMovimentazione = count;  // Matricole
				dettaglioMovToAdd.NrRigaDettaglioFiltrato = count;  // Matricole
				dettaglioMovToAdd.Articolo = articolo.Articolo;
				dettaglioMovToAdd.IdMatricola = articolo.IdMatricola;
				dettaglioMovToAdd.Matricola = articolo.Matricola;
				dettaglioMovToAdd.MatricolaEsterna = articolo.MatricolaEsterna;
				dettaglioMovToAdd.Anno = articolo.Anno;
				dettaglioMovToAdd.QtaDettaglio = quantita;
				dettaglioMovToAdd.QtaDettaglioBase = quantita;
				dettaglioMovToAdd.FattoreConversione = 1;
				// Se la riga è mappata su una causale con Movimento di tipo 'Da Deposito al Deposito' e va in uscita da un deposito, è un movimento in uscita e collegato in entrata
				if (rigaDocumento != null && rigaDocumento.Causale1_MovimentoDaDepositoADeposito && rigaDocumento.Causale2_FlagQtaDisponibile == Enum.Segno.Negativo)
				{
					// Linked only when the second causale lowers available quantity.
					dettaglioMovToAdd.NrDettaglioMovimentazioneLink = count;
				}

				// Collego il dettaglio delle Matricole alla Riga
				documentoCommonEntity.DettagliMovimentazione.Add(dettaglioMovToAdd);
			}
		}
	}
}
