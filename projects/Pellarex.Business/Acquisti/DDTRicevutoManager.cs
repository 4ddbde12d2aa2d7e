using System.Linq;
using System.Collections.Generic;

using Pellarex.Enum;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Common;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
	/// <summary>Manager for 'DDTRicevuto' View
	/// <para>type: Document</para>
	/// </summary>
	/// <conceptualSchemaGenerator Id="5a04f710-099e-4bd2-8dd8-e1701f1dbbcb" Sign="088910ae29644aae7aaf826303a5b9251e55546b" TimeStamp="11-11-2021 10:41:44" />
	public class DDTRicevutoManager : DocumentoAcquistoManager
	{
		/// <summary>Costruttore</summary>
		/// <conceptualSchemaGenerator Id="6c4ecd24-dbc8-456a-9f45-02afb4afe8e4" Sign="27bcba09bfc033b8bf1096e54c1ef081ce1b93ba" TimeStamp="11-11-2021 10:41:44" />
		public DDTRicevutoManager()
			: base()
		{
		}

		/// <summary>Get Riferimento alla proprietÓ documento</summary>
		/// <conceptualSchemaGenerator Id="74c1d274-c555-4e75-a8aa-720813f73971" Sign="3cfa2930adaaaab30b257d2c8cff7fc8b5dc82b4" TimeStamp="11-11-2021 10:41:44" />
		protected override string GetViewNameProprietaDocumento => "ProprietaDdtRicevuti";

		/// <summary>NomeVista Stampa</summary>
		/// <conceptualSchemaGenerator Id="15930359-f95a-4554-ac27-1fae85049f34" Sign="cbb8c52ad032829eaa9944fbf0555d2de2858258" TimeStamp="11-11-2021 10:41:44" />
		protected override string GetItemNameStampa => "RptStampaDDTRicevuti";

		/// <summary>NomeVista Anagrafica</summary>
		/// <conceptualSchemaGenerator Id="563c9708-8ba7-4765-9bc4-83d73f641dcb" Sign="771d48d6c68c26afa1ff122cbac09a18ff3d713f" TimeStamp="11-11-2021 10:41:44" />
		protected override string GetViewNameAnagrafica => "AnagraficaFornitori";

		/// <summary>Nuova riga tipizzata</summary>
		/// <conceptualSchemaGenerator Id="cc1fb48a-37d9-4845-8175-a02b9a305426" Sign="c1f93a9c0e3a325522d7b48f56402d9d8ffb4180" TimeStamp="11-11-2021 10:41:44" />
		protected override RigaDocumentoAcquisto CreateRiga()
		{
			return new RigaDocumentoDDTRicevuto();
		}

		/// <summary>Ottiene l'entitÓ specifica del manager</summary>
		/// <conceptualSchemaGenerator Id="0ff86851-411f-4096-a281-dd02f4653c27" Sign="5a2e3ee779c4555d585336040a437fec697a8ca3" TimeStamp="11-11-2021 10:41:44" />
		public new DDTRicevutoEntity Entity => (DDTRicevutoEntity)mEntity;

		/// <summary>Controllo codice CodBollettario</summary>
		/// <conceptualSchemaGenerator Id="77278bbd-6d27-4519-8cb5-95634912c7f9" Sign="e975c3ae800c5dbc67ac404392143840e5ae00e0" TimeStamp="11-11-2021 10:41:44" />
		public CodeControlDescriptor CodBollettario { get; protected set; }

		/// <summary>OnInit</summary>
		/// <conceptualSchemaGenerator Id="c36e160a-09e2-4354-b8f2-11f1f94c22ed" Sign="b9617eddfae13b2e9e5e6fa42df720ef502aa2ac" TimeStamp="11-11-2021 10:41:44" />
		public override void OnInit()
		{
			base.OnInit();

			// The numbering-book browser lists only books of the registration year.
			this.CodBollettario.BrowserFilter = this.CodBollettarioDescriptor_BrowserFilter;
			this.CodBollettario.ViewName = "CodBollettariAcquisto";
		}

			/// <conceptualSchemaGenerator Id="c1e457be-e6a8-4e13-a0cd-26d8af92ab07" Sign="3d6cd4f7d118cfde9ac54debba8b94f8c22d4989" TimeStamp="11-11-2021 10:41:44" />
			protected override void OnDataLoaded()
			{
				base.OnDataLoaded();

				this.ImpostaVisibilitaCampiDDTRicevuto();
				// Once a number is assigned, the numbering book is locked so the number cannot
				// move to another book.
				this.CodBollettario.IsReadOnly = this.Entity.NumerazioneGiaAssegnata;
			}

			/// <conceptualSchemaGenerator Id="8b78a25e-cbde-4fcd-86b3-418c5aa787c1" Sign="c54d3c0e740f023caff06e0b47ca8a448db045a7" TimeStamp="11-11-2021 10:41:44" />
			protected override void OnAction(string action)
			{
				// The current row is read before base.OnAction runs, so the cases below act on the
				// row that was current when the action started.
				var riga = this.RigheDocumento.CurrentItem as RigaDocumentoDDTRicevuto;
				base.OnAction(action);

				switch (action)
				{
					case "ImportatoreOrdiniAFornitore":
						this.ApriImportatore(action, TipologiaDocumento.OrdineAFornitore, false);
						break;

					case "ImportatoreOrdLavorazioneDDTRicevuto":
						// Same document type as the reso import below; only the last argument
						// differs.
						this.ApriImportatore(action, TipologiaDocumento.DDTRicevutoTestisti, true);
						break;

					case "ImportatoreOrdLavorazioneDDTRicevutoReso":
						this.ApriImportatore(action, TipologiaDocumento.DDTRicevutoTestisti, false);
						break;

					case "CMDettaglioCespiti":
						if (riga.TipoRiga == TipoRigaDocumento.Costo)
							this.VisualizzaDettaglioCespiti(riga);
						break;

					case "TrasformazioneDdtRicevuto":
						var p = new GenericParamEntity();
						p.Parameters.Add(new DataParameter("ProprietaDocumento", DataType.String, this.Entity.CodiceProprieta));
						// Transformation parameters are loaded by the note's property code, then
						// tied to this note as the origin.
						var transfParam = this.mServerCommand.GetEntity<TrasformazioneDocumentiEntity>("TrasformazioneDdtRicevuto", p);
						transfParam.IdDocumentoOrigine = this.Entity.IdDocumento;
						var result = this.ClientCommand.ShowModal<ResultEntity>("TrasformazioneDdtRicevuto", transfParam);
						// Success is judged by info messages. Setting Evaso makes OnAllowAction
						// refuse a second transformation, because that requires NonEvaso.
						if (result != null && result.MessageList.HasInfos)
						{
							this.Entity.StatoChiusura = StatoChiusuraDocumento.Chiuso;
							this.ClientCommand.ShowUserMessage(new TextItem("Operazione Terminata"), result.MessageList);
						}
						break;

					case "CMChiusuraRigaSaldo":
						// Yes closes the linked row and adds raw-material unload rows. No only
						// closes the linked row. Cancel changes nothing.
						var res = this.ClientCommand.ShowUserMessage(new TextItem("Vuoi scaricare anche le materie prime?"),UserMessageButton.YesNoCancel);
						if (res == UserMessageResult.Yes)
						{
							riga.ChiudiRigaCollegata = true;
							ChiusuraSaldoOLTParamEntity p1 = new ChiusuraSaldoOLTParamEntity();//creo l'entità di scambio per l'Op. API di chiusura sado
							p1.DataRegistrazione = this.Entity.DataRegistrazione;//specificp la data di registrazione del DDT 
							p1.RigheMP = new List<RigaMPOLT>();//creo un lista da passare all'Operazione API

							// The raw-material rows are those whose RigaCollegata equals the
							// clicked row's IdRiga.
							foreach (var rigaDdt in this.Entity.GetRigheDocumento<RigaDocumentoAcquisto>().Where(a=>a.RigaCollegata == riga.IdRiga))
							{
								//la riga cliccata ha la raga collegata con le MP
								var rigaDettaglioEvasione = this.Entity.DettaglioEvasione.FirstOrDefault(a=>a.IdRiga == rigaDdt.IdRiga);
								// Only linked rows with a fulfilment detail are sent. Rows without
								// one produce no unload row.
								if (rigaDettaglioEvasione != null)//se la riga DDT ha un collegato significa che l'ordine originale ha righe di produzione
								{
									p1.RigheMP.Add(new RigaMPOLT(rigaDdt.IdRiga, rigaDettaglioEvasione.IdDocumentoCollegato,  rigaDettaglioEvasione.IdRigaDocumentoCollegato, rigaDdt.Quantita));
								}
							}
							ChiusuraSaldoOLTResult chiusuraSaldoResult = AlbeTorAcquisti.GetChiusuraSaldoOLTResult(this.mServerCommand.AlbeTor, p1);

							// Nothing is added when the result has no raw-material rows.
							if (chiusuraSaldoResult.RigheMP.Count > 0)
							{
								//abbiamo le righe DDT delle materie prime
								List<string> proprietaDaIgnorare = new List<string>();//creo una Lista di stringhe di appoggio
								// Excluded so the clone keeps its own id, number and state, and
								// takes quantity and reason from the result instead of the source
								// row.
								proprietaDaIgnorare.Add(nameof(riga.IdRiga));//aggiungo alla Lista le colonne della riga che non voglio copiare dalla riga testata alla riga clone
								proprietaDaIgnorare.Add(nameof(riga.NumeroRiga));// come sopra
								proprietaDaIgnorare.Add(nameof(riga.Quantita));// come sopra
								proprietaDaIgnorare.Add(nameof(riga.Causale1));// come sopra
								proprietaDaIgnorare.Add(nameof(riga.State));//Non copio lo stato riga vecchio
								
								foreach (RigaMPOLT rigaMP in chiusuraSaldoResult.RigheMP)
								{
									// Edits inside run without notifications, which is why the
									// quantity calculations are started explicitly below.
									this.RunWithoutNotification(()=>{
										var rigaDdtMP = this.Entity.GetRigheDocumento<RigaDocumentoDDTRicevuto>().Where(a=>a.IdRiga == rigaMP.IdRigaDdt).FirstOrDefault();

										if (rigaDdtMP != null)//la riga della materia prima viene clonata e inserita nella collection.
										{
											// The new row is added to the collection first and
											// filled afterwards.
											var nuovaRigaDdtMP = (RigaDocumentoDDTRicevuto)this.Entity.GetRigheDocumento<RigaDocumentoDDTRicevuto>().CreateRow();
											this.Entity.GetRigheDocumento<RigaDocumentoDDTRicevuto>().Add(nuovaRigaDdtMP);
											EntityMapper.Copy(rigaDdtMP, nuovaRigaDdtMP,proprietaDaIgnorare);
											nuovaRigaDdtMP.Quantita = rigaMP.Quantita;
											nuovaRigaDdtMP.Causale1 = chiusuraSaldoResult.CausaleScaricoChiusuraSaldo;
											// The deposit is set from the returned result, after
											// the reason has been assigned.
											this.Entity.SetCausale1DepositoRiga(nuovaRigaDdtMP, chiusuraSaldoResult.CausaleScaricoResult);
											// lanciare i calcoli per singola riga!! tramite OnDataChanged_Qta sing. riga
											this.OnDataSlaveChanged_Qta(nuovaRigaDdtMP, nuovaRigaDdtMP.Quantita);
											// Copio le righe per Magazzino dalla riga DDT clonata alla materia prima
											var dettaglioMovimentazioneDdt = this.Entity.DettagliMovimentazione.Where(a => a.IdRiga == rigaMP.IdRigaDdt).ToList();
											// Each stock-movement detail of the source row is
											// duplicated onto the new row.
											if (dettaglioMovimentazioneDdt.Count > 0)
											{
												foreach (var d in dettaglioMovimentazioneDdt)
												{
													var clone = new RigaDettaglioMovimentazioneBase();
													var skypProp = new List<string>();
													skypProp.Add(nameof(d.IdRiga));
													skypProp.Add(nameof(d.State));
													EntityMapper.Copy(d, clone,skypProp);
													// The clone is marked Inserting and re-pointed to
													// the new row, so it is saved as a new record and
													// not as the source row's.
													clone.State = EntityState.Added;
													clone.IdRiga = nuovaRigaDdtMP.IdRiga;
													this.Entity.DettagliMovimentazione.Add(clone);
												}
											}

											// Copio le righe per evasione dalla riga DDT clonata alla materia prima
											var dettaglioEvasioneDdt = this.Entity.DettaglioEvasione.Where(a => a.IdRiga == rigaMP.IdRigaDdt).ToList();
											// Fulfilment details are duplicated the same way, so
											// the new row stays linked to the same order rows.
											if (dettaglioEvasioneDdt.Count > 0)
											{
												foreach (var d in dettaglioEvasioneDdt)
												{
													var clone = new RigaDettaglioEvasioneCommon();
													var skypProp = new List<string>();
													skypProp.Add(nameof(d.IdRiga));
													skypProp.Add(nameof(d.State));
													EntityMapper.Copy(d, clone,skypProp);
													clone.State = EntityState.Added;
													clone.IdRiga = nuovaRigaDdtMP.IdRiga;
													this.Entity.DettaglioEvasione.Add(clone);
												}
											}
										}//end borwser righe ddt ricevuto della materia prima
									});
								}//end foreach righe materie prime....
								// Totals are recalculated once, after all raw-material rows have
								// been added.
								this.CalcolaTotali(false);//ricalcolo i TOT. : Imponibile,iva, totale documento
							}//fine if righe mp>0....
						}
						else if (res == UserMessageResult.No)
							riga.ChiudiRigaCollegata = true;
						break;
				}//end switch

			}

		#region Permessi Azioni

		/// <conceptualSchemaGenerator Id="410bfdbc-bd8a-4836-9952-73fec3211182" Sign="b8ee13aa3b89ee90f21ae5e7b13017bea826f6af" TimeStamp="11-11-2021 10:41:44" />
		protected override bool OnAllowAction(string action)
		{
			RigaDocumentoAcquisto riga;
			switch (action)
			{
				case "ImportatoreOrdiniAFornitore":
					// The supplier-order import also needs the CicloPassivo licence.
					return base.OnAllowAction(action) && LicenseHelper.IsEnabled(ModuliGestionali.Acquisti);

				case "ImportatoreOrdLavorazioneDDTRicevuto":
				case "ImportatoreOrdLavorazioneDDTRicevutoReso":
					// Work-order imports need the OrdiniLavorazione licence. When a party is
					// already chosen (IdAnagrafica != 0) it must be a Terzista; with none chosen,
					// the import is allowed.
					if (base.OnAllowAction(action) && LicenseHelper.IsEnabled(ModuliGestionali.Terzisti))
						if (this.Entity.IdAnagrafica != 0)
							return this.Entity.Terzista;
						else
							return true;
					else
						return false;

				case "TrasformazioneDdtRicevuto":
					// Transformation needs a saved document (Editing) that is not yet fulfilled,
					// already numbered, and with no row already in transformation.
					if (this.Entity.EntityState == CardEntityState.Modified
						&& this.Entity.StatoChiusura == StatoChiusuraDocumento.Aperto
						&& this.Entity.NumerazioneGiaAssegnata
						&& this.Entity.GetRigheDocumento<RigaDocumentoAcquisto>().Where(a => a.InTrasformazione).Count() == 0)
						return true;
					else
						return false;

				case "CMChiusuraRigaSaldo":
					riga = this.RigheDocumento.CurrentItem as RigaDocumentoAcquisto;
					// Closing requires an imported production row that is not itself linked
					// (RigaCollegata == 0), and the document must not be in Editing.
					if (riga != null && this.Entity.EntityState != CardEntityState.Modified && riga.TipoArticoloProduzione == TipoArticoloProduzione.Produzione && riga.RigaCollegata == 0 && riga.RigaImportata == true)
						return true;
					else
						return false;

				default:
					return base.OnAllowAction(action);
			}
		}

		#endregion Permessi Azioni

		/// <conceptualSchemaGenerator Id="38925851-a248-4aaf-bd27-e2a9d6d4cd50" Sign="504c2c3dc5cc66d9daf6ae8d6ffbf8d0a7447b85" TimeStamp="11-11-2021 10:41:44" />
		protected override void RigheDocumento_BeforeDataEdit(BeforeDataEditArg args)
		{
			base.RigheDocumento_BeforeDataEdit(args);
			_ = args.CurrentItem;
		}

		/// <summary>Imposta i valori di default per nuovo documento</summary>
		/// <conceptualSchemaGenerator Id="230cc6c4-e1bd-4a3d-8fc6-c89b0a5db028" Sign="948b7fbcf287039e100de2a42c197dd49a6de952" TimeStamp="11-11-2021 10:41:44" />
		protected override OperazioniDocumentiParamEntity ImpostaOperazioniDocumentiParamEntity()
		{
			var p = base.ImpostaOperazioniDocumentiParamEntity();
			// Numbering is not requested here. While inserting, the number comes from
			// GetNumeroDocumento when Bollettario changes.
			p.NumeraDocumento = false;
			p.RegistraDocumento = true;
			p.StampaDocumento = false;
			// Stock is registered only when the note has stock rows.
			p.RegistraMagazzino = this.RigheMagazzinoPresenti();
			p.AggiornaValoriMagazzino = true;
			return p;
		}

		/// <summary>OnDataChanged</summary>
		/// <param name="e">Argomenti dell'evento DataChanged</param>
		/// <conceptualSchemaGenerator Id="9f28b123-42ca-42fe-8c0e-385cf9a223b0" Sign="b0bbb35f29a90b6d21b441a6f3a0755a7a10ddda" TimeStamp="11-11-2021 10:41:44" />
		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property)
			{
				case "Bollettario":
					// Codnsidero solo il cambio di Bollettario generato in automatico
					// per evitare na doppia richiesta al cambio dell'anno.
					if (this.Entity.EntityState == CardEntityState.Added)
						this.GetNumeroDocumento();
					break;
			}
		}

		/// <summary>Imposta i filtri a DB per GetDefaultNextValue della Tabella NumeriDocumenti</summary>
		/// <param name="filters">Parametri per filtrare il database sui valori di GetDefaultNextValue</param>
		/// <conceptualSchemaGenerator Id="57d1f193-c635-44d7-8636-eca5bbaeb1e2" Sign="cd8aeab6645770e9dec334e289c91420190dc458" TimeStamp="11-11-2021 10:41:44" />
		private void CodBollettarioDescriptor_BrowserFilter(BrowserFilterArg filters)
		{
			// A registration date of 15/03/2021 gives Anno = 2021. With no entity, the application
			// date's year is used.
			if (this.Entity != null)
				filters.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, this.Entity.DataRegistrazione.Year));
			else
				filters.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, UserContext.Current.DataApplicazione.Year));
		}

		/// <summary>Modifica la visibilitÓ di campi specifici del documento</summary>
		/// <conceptualSchemaGenerator Id="59fd49a6-5206-44fd-927b-d0c64f3cbe69" Sign="a52cf4dc352e14094ff83e6f0e7f1460ff19af8b" TimeStamp="11-11-2021 10:41:44" />
		private void ImpostaVisibilitaCampiDDTRicevuto()
		{
			this.DataEvasione.IsReadOnly = true;
			this.DataEvasioneRichiesta.IsReadOnly = true;
			this.StatoOrdine.IsReadOnly = true;
			// nameof takes only the member name, so no entity value is read. Only the Emesso flag
			// and the Accompagnatoria option are hidden on this note.
			this.OperazioniDocumento.HiddenValues.Add(nameof(this.Entity.Emesso));
			this.OpzioniContabili.HiddenValues.Add(nameof(this.Entity.Accompagnatoria));
		}
	}
}
