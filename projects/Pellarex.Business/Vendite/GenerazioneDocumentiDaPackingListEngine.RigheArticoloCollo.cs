/*
 * Builds document rows from packing-list data and writes them into temporary tables.
 * CreaRigaColloSimulazione builds a collo row in memory: it numbers the row, resolves its VAT code
 * with GetCodiceIva, loads prices with ImpostaListini and computes totals. InserisciRigaCollo then
 * writes that row with fixed values. InserisciRigaArticolo copies an article row from the
 * selection table, with new quantities, weights and totals. Both inserts end with
 * AggiornaLinkEvasioneDocumenti, which stamps the row number onto every link row still at
 * idRigaElaborazione 0, so links from InserisciLink must exist before their row is inserted;
 * CompilaCodaPA copies ATTDocPA references onto the destination document.
 */
namespace Pellarex.Vendite
{
	#region Using

	using System;
	using System.Data;
	using System.Linq;
	using System.Text;
	using Pellarex.Agenti;
	using Pellarex.Common;
	using Pellarex.EstroAF;
	using Pellarex.EstroAF.Engines;
	using Pellarex.EstroAF.Factories;
	using Pellarex.Enum;
	using Pellarex.Operativi;

	#endregion


	public partial class GenerazioneDocumentiDaPackingListEngine : WizardEngineBase
	{
		#region Metodi

		#region Metodi Privati

	

		/// <summary>
		/// Writes a collo row built by CreaRigaColloSimulazione into the slave table.
		/// IdRigaElaborazione and IdDoc are fixed at 0. IdRiga and NrRiga both take
		/// riga.NumeroRiga, and IdDocRelationInfo takes idRottura. ArticoloCollo is true, which
		/// sets these rows apart from the rows InserisciRigaArticolo writes with ArticoloCollo 0.
		/// </summary>
		private void InserisciRigaCollo<R>( DataDB db, 
													  TempTable tabellaSlave,
													  RigaDocumentoOperativo riga,
													  PackingListCollo rigaCollo,
													  Int32 idRottura,
													  DataRow dr,
													  TempTable tmpLinkEvasione ) where R : RigaDocumentoOperativo, new()
		{
			DataParameters par = new DataParameters();

			StringBuilder sb = new StringBuilder();
			// Only the table name is formatted into the SQL text; row number and idRottura are
			// appended as literal integers below, and every other value goes in as a parameter.
			sb.AppendFormat( "INSERT INTO {0} (IdRigaElaborazione, IdDoc, IdRiga, NrRiga, IdDocRelationInfo, TipoRiga, CodArt, Descrizione, Deposito, CodCausale, ", tabellaSlave.TableName );
			sb.Append( "CodUnMis, Qta, ValoreUnitario, PercSconto1, PercSconto2, PercSconto3, PercSconto4, ScontoAValore, Imponibile, Imposta, Totale, NrColli, PesoNetto, PesoLordo, Cubaggio, DataPresuntaConsegna, IdRigaLinkDoc, " );
			sb.Append( "RigaAccorpata, ImportoSconto, IdMovCdcManuale, IdMovComManuale, IdMovCdcDettagliManuale, ChiudiRigaLinkDoc, " );
			sb.Append( "QtaNonFatturata, IdDocPacking, IdRigaPacking, AddebitaArticolo, ArticoloCollo ) " );

			sb.Append( "VALUES (0, 0 , " + riga.NumeroRiga.ToString() + ", " + riga.NumeroRiga.ToString() + ", " + idRottura.ToString() + " , " );
			sb.Append( " @TipoRiga, " );
			sb.Append( " @CodArt, @Descrizione, @Deposito, @CodCausale1,  " );
			sb.Append( "@CodUnMis, @QtaEvadibile, @ValoreUnitario, @PercSconto1, @PercSconto2, @PercSconto3, @PercSconto4,@ScontoAValore," );
			// IdRigaLinkDoc is the literal 0 here, while article rows get the source row's IdRiga.
			// The cost-centre, commessa and closure columns that follow are also 0.
			sb.Append( "@Imponibile, @Imposta, @Totale, @NrColli, @PesoNetto, @PesoLordo, @Cubaggio, @DataPresuntaConsegna, 0 " );
			sb.Append( " , @RigaAccorpata, @ImportoScontoTotale " );
			sb.Append( " , 0, 0, 0, 0 " );
			sb.Append( ", @QtaNonFatturata, @IdDocPacking, @IdRigaPacking, @AddebitaArticolo, @ArticoloCollo) " );
			
			// Parameter names must match the VALUES placeholders. @QtaEvadibile carries
			// riga.Quantita, @ImportoScontoTotale carries riga.ImportoSconto, and QtaNonFatturata
			// is always 0 for collo rows.
			par.Add( new DataParameter( "@TipoRiga", DataType.Int, riga.TipoRiga ) );
			par.Add( new DataParameter( "@CodArt", DataType.String, riga.Articolo ) );
			par.Add( new DataParameter( "@Descrizione", DataType.String, riga.Descrizione ) );
			par.Add( new DataParameter( "@Deposito", DataType.String, riga.Deposito1 ) );
			par.Add( new DataParameter( "@CodCausale1", DataType.String, riga.Causale1 ) );
			par.Add( new DataParameter( "@CodUnMis", DataType.String, riga.UnitaMisura ) );
			par.Add( new DataParameter( "@QtaEvadibile", DataType.Decimal, riga.Quantita ) );
			par.Add( new DataParameter( "@ValoreUnitario", DataType.Decimal, riga.ValoreUnitario ) );
			par.Add( new DataParameter( "@PercSconto1", DataType.Decimal, riga.Sconto1 ) );
			par.Add( new DataParameter( "@PercSconto2", DataType.Decimal, riga.Sconto2 ) );
			par.Add( new DataParameter( "@PercSconto3", DataType.Decimal, riga.Sconto3 ) );
			par.Add( new DataParameter( "@PercSconto4", DataType.Decimal, riga.Sconto4 ) );
			par.Add( new DataParameter( "@ScontoAValore", DataType.Decimal, riga.ScontoAValore ) );
			par.Add( new DataParameter( "@Imponibile", DataType.Decimal, riga.Imponibile ) );
			par.Add( new DataParameter( "@Imposta", DataType.Decimal, riga.Imposta ) );
			par.Add( new DataParameter( "@Totale", DataType.Decimal, riga.Totale ) );
			par.Add( new DataParameter( "@QtaNonFatturata", DataType.Decimal, 0 ) );
			par.Add( new DataParameter( "@NrColli", DataType.Int, riga.NumeroColli ) );
			par.Add( new DataParameter( "@PesoNetto", DataType.Decimal, riga.PesoNetto ) );
			par.Add( new DataParameter( "@PesoLordo", DataType.Decimal, riga.PesoLordo ) );
			par.Add( new DataParameter( "@Cubaggio", DataType.Decimal, riga.Cubaggio ) );
			par.Add( new DataParameter( "@DataPresuntaConsegna", DataType.Date, DBHelper.NullDateValue ) );
			par.Add( new DataParameter( "@RigaAccorpata", DataType.Boolean, false ) );
			par.Add( new DataParameter( "@ImportoScontoTotale", DataType.Decimal, riga.ImportoSconto ) );
			par.Add( new DataParameter( "@IdDocPacking", DataType.Int, rigaCollo.IdDoc ) );
			par.Add( new DataParameter( "@IdRigaPacking", DataType.Int, rigaCollo.IdRiga ) );
			par.Add( new DataParameter( "@AddebitaArticolo", DataType.Boolean, rigaCollo.AddebitaArticolo ) );
			par.Add( new DataParameter( "@ArticoloCollo", DataType.Boolean, true ) );


			db.ExecuteCommand( sb.ToString(), par );

			// Runs after the insert, so every pending link row (idRigaElaborazione 0) is tied to
			// this NumeroRiga. Links added later stay at 0 until the next row is inserted.
			AggiornaLinkEvasioneDocumenti( db, tmpLinkEvasione, riga.NumeroRiga );

		}

		/// <summary>
		/// Builds an R row in memory from a packing-list collo; nothing is written here. The order
		/// matters: copy fields, resolve VAT, compute weights, set prices, and compute totals last,
		/// because the totals depend on everything set before them.
		/// </summary>
		private RigaDocumentoOperativo CreaRigaColloSimulazione<R>( PackingListCollo rigaCollo,
																					 DocumentoVenditaEntity entityDocumentoVendita,
																					 ref Int16 nrRiga,
																					 Cambio cambioDocumento,
																					 Impostazioni impostazioni,
																					 DataRow dr,
																					 Boolean quadraImpostaInValuta ) where R : RigaDocumentoOperativo, new()
		{
			RigaDocumentoOperativo riga = new R();

			// Post-increment through ref: the row takes the current number and the caller's
			// counter advances. For example, nrRiga 5 gives NumeroRiga 5 and leaves 6 for the next
			// row.
			riga.NumeroRiga = nrRiga++;
			// A collo that is charged keeps the row type from the packing list. Otherwise the type
			// is forced to TipoRigaDocumento.RigaCollo.
			if ( rigaCollo.AddebitaArticolo )
			{
				riga.TipoRiga = rigaCollo.TipoRiga;
			}
			else
			{
				riga.TipoRiga = TipoRigaDocumento.RigaCollo ;
			}
			
			riga.Articolo = rigaCollo.Articolo;
			riga.Descrizione = rigaCollo.Descrizione;
			riga.Causale1 = rigaCollo.Causale;
			riga.Deposito1 = rigaCollo.Deposito;
			riga.UnitaMisura = rigaCollo.CodUnMis;
			// Quantita and QuantitaBase both take Qta and FattoreConversione is 1, so no unit
			// conversion is applied to collo rows.
			riga.Quantita = rigaCollo.Qta;
			riga.QuantitaBase = rigaCollo.Qta;
			riga.FattoreConversione = 1;

			ProdottiOperativi prodottiArticoli = AlbeTorCommon.GetProdottiArticoli(AlbeTor, riga.Articolo);
			// IdAnagrafica is read from the selection row dr; GetCodiceIva shows the order in
			// which customer, article and company codes are tried.
			riga.Iva = this.GetCodiceIva( prodottiArticoli: prodottiArticoli,
										  idAnagrafica: DataTableHelper.GetField<Int32>( dr, "IdAnagrafica" ) );
			AliquotaIva aliquotaIva = AlbeTorCommon.GetAliquotaIva(AlbeTor, riga.Iva);

			// Net and gross weight, volume and package count are computed from article, quantity
			// and unit, not copied from the packing list.
			ProdottiPesiColliResult pesiColli = AlbeTorCommon.GetProdottiPesiColliResult( AlbeTor,
																																			riga.Articolo,
																																			riga.Quantita,
																																			riga.UnitaMisura );
			riga.PesoNetto = pesiColli.PesoNetto;
			riga.PesoLordo = pesiColli.PesoLordo;
			riga.Cubaggio = pesiColli.Cubaggio;
			riga.NumeroColli = pesiColli.NumeroColli;

			// Must run before CalcolaTotaliRiga, so totals use the unit price and discounts this
			// call sets or zeroes. It also sets customer, currency, exchange rate and properties
			// on entityDocumentoVendita.
			this.ImpostaListini( riga, DataTableHelper.GetField<Int32>( dr, "IdAnagrafica" ), Entity.TipoDocumentoDestinazione, entityDocumentoVendita );

			// No agent detail is passed (dettaglioAgenti is null). Whether the unit price includes
			// VAT is taken from the ValoreUnitarioIvato field of dr.
			entityDocumentoVendita.CalcolaTotaliRiga( riga: riga,
			                                          cambioDocumentoEDI: cambioDocumento,
			                                          noScontoSuOmaggio: impostazioni.NoScontoSuOmaggio,
			                                          tipoDocumento: Entity.TipoDocumentoDestinazione,
			                                          aliquotaIva: aliquotaIva,
			                                          valoreUnitarioIvato: DataTableHelper.GetField<Boolean>( dr, "ValoreUnitarioIvato" ),
			                                          quadraImpostaInValuta: quadraImpostaInValuta,
			                                          dettaglioAgenti: null,
			                                          tipoSconto: impostazioni.TipoScontoListino,
			                                          scontoAValoreUnitario: impostazioni.ScontoAValoreUnitario );
			return riga;
		}
		
		/// <summary>
		/// Reads the ATTDocPA record for the IdDoc of rigaSimulazione into codaPAEntity, using a
		/// connection from DataDBFactory rather than one from the caller. It then copies the four
		/// groups of type, date, number and commessa/convenzione references, plus
		/// CodiceDestinatario and TipoDocumentoPA, onto the destination's CodaPA.
		/// entityDestinazione must be a DocumentoVenditaEntity, or the casts throw
		/// InvalidCastException.
		/// </summary>
		private void CompilaCodaPA( DocumentoOperativoEntity entityDestinazione, CodaPA codaPAEntity, DataRow rigaSimulazione )
		{
			StringBuilder sb = new StringBuilder();
			DataDB db = DataDBFactory.DBCreate();

			sb.Append( "SELECT * FROM ATTDocPA " );
			sb.Append( "WHERE IdDoc = @IdDoc" );

			DataParameters parametri = new DataParameters();
			parametri.Add( new DataParameter( "@IdDoc", DataType.Int, DataTableHelper.GetField<Int32>( rigaSimulazione, "IdDoc" ) ) );
			db.ExecuteRead( codaPAEntity, sb.ToString(), parametri );

			((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoTipoDocumento = codaPAEntity.RiferimentoTipoDocumento;
			((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoDataDocumento = codaPAEntity.RiferimentoDataDocumento;
			((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoNumeroDocumento = codaPAEntity.RiferimentoNumeroDocumento;
			((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoCommessaConvenzione = codaPAEntity.RiferimentoCommessaConvenzione;
			((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoTipoDocumento2 = codaPAEntity.RiferimentoTipoDocumento2;
			((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoDataDocumento2 = codaPAEntity.RiferimentoDataDocumento2;
			((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoNumeroDocumento2 = codaPAEntity.RiferimentoNumeroDocumento2;
			((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoCommessaConvenzione2 = codaPAEntity.RiferimentoCommessaConvenzione2;
			((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoTipoDocumento3 = codaPAEntity.RiferimentoTipoDocumento3;
			((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoDataDocumento3 = codaPAEntity.RiferimentoDataDocumento3;
			((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoNumeroDocumento3 = codaPAEntity.RiferimentoNumeroDocumento3;
			((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoCommessaConvenzione3 = codaPAEntity.RiferimentoCommessaConvenzione3;
			((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoTipoDocumento4 = codaPAEntity.RiferimentoTipoDocumento4;
			((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoDataDocumento4 = codaPAEntity.RiferimentoDataDocumento4;
			((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoNumeroDocumento4 = codaPAEntity.RiferimentoNumeroDocumento4;
			((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoCommessaConvenzione4 = codaPAEntity.RiferimentoCommessaConvenzione4;
			((DocumentoVenditaEntity)entityDestinazione).CodaPA.CodiceDestinatario = codaPAEntity.CodiceDestinatario;
			((DocumentoVenditaEntity)entityDestinazione).CodaPA.TipoDocumentoPA = codaPAEntity.TipoDocumentoPA;		
		}
	
		/// <summary>
		/// Prepares entityDocumentoVendita for a price lookup and applies the result to riga. Steps
		/// in order: set customer and document date, resolve the counterpart and its currency, load
		/// the exchange rate, set the document properties, then fetch prices and discounts for the
		/// row.
		/// </summary>
		private void ImpostaListini( RigaDocumentoOperativo riga, Int32 idAnagrafica, TipologiaDocumento tipoDocumentoDestinazione, DocumentoVenditaEntity entityDocumentoVendita )
		{
			PrezziScontiProdottoRigaDocumento listino = null;
			entityDocumentoVendita.IdAnagrafica = idAnagrafica;
			entityDocumentoVendita.DataDocumento = Entity.DataDocumento;
			ControparteResult controparteResult = AlbeTorVendite.GetControparteResult( AlbeTor, entityDocumentoVendita, true );
			entityDocumentoVendita.SetControparte( controparteResult, false );
			entityDocumentoVendita.Divisa = controparteResult.Divisa;
			ParametriAziendaContabili parametri = AlbeTorCommon.GetParametriAziendaContabili( AlbeTor );
			// The rate date is Entity.DataDocumento only when DataCambioDaDataDocumento is on and
			// that date is not the null date; otherwise it is Entity.DataRegistrazione.
			Cambio cambio = AlbeTorCommon.GetCambio( AlbeTor,
																entityDocumentoVendita.Divisa,
																(parametri.DataCambioDaDataDocumento && !DBHelper.IsNullDate( Entity.DataDocumento ) ? Entity.DataDocumento : Entity.DataRegistrazione) );
			entityDocumentoVendita.SetCambio( cambio, true );
			// Uses the first criterion whose destination type matches. One must exist, because the
			// FirstOrDefault result is dereferenced without a check.
			String proprieta = Entity.CriteriTrasformazioneInfoList.Where( a => a.TipoDocumentoDestinazione == tipoDocumentoDestinazione ).FirstOrDefault().ProprietaDocumentoDestinazione;
			entityDocumentoVendita.SetProprieta( AlbeTorCommon.GetProprietaDocumentoVendita( AlbeTor, proprieta ), true );
			listino = AlbeTorOperativo.GetPrezziScontiProdottoRigaDocumento( AlbeTor, entityDocumentoVendita, riga );
			
			// Without a valid price entry, the unit price, discount amount and all four discount
			// percentages are set to 0, and totals are later computed on those zeros.
			if ( listino.IsValid )
			{
				entityDocumentoVendita.SetPrezziArticolo( riga, listino );
			}
			else
			{
				riga.ValoreUnitario = 0;
				riga.ImportoSconto = 0;
				riga.Sconto1 = 0;
				riga.Sconto2 = 0;
				riga.Sconto3 = 0;
				riga.Sconto4 = 0;
			}
		}

		/// <summary>
		/// Resolves the VAT code in this order: customer's code, then the article's code, then the
		/// article's margin code as an override, then the company default.
		/// </summary>
		private String GetCodiceIva( ProdottiOperativi prodottiArticoli, Int32 idAnagrafica )
		{
			// codiceIva starts empty, so the check below always passes and the customer's code is
			// always tried first when idAnagrafica is not 0.
			String codiceIva = String.Empty;
			if ( String.IsNullOrWhiteSpace( codiceIva ) )
			{
				if ( idAnagrafica != 0 )
				{
					AnagraficaCliente anagrafiche = AlbeTorCommon.GetAnagraficaCliente( AlbeTor, idAnagrafica );
					if ( anagrafiche.IsValid )
					{
						codiceIva = anagrafiche.AliquotaIva;
					}
				}
			}

			if ( String.IsNullOrWhiteSpace( codiceIva ) )
			{
				if ( prodottiArticoli.IsValid )
				{
					codiceIva = prodottiArticoli.AliquotaIva;
				}
			}

			// The margin code overrides anything found above, the customer's code included. For
			// example, with a blank customer code, a valid article code and IvaAlMargine on with
			// CodIvaAlMargineVen set, the margin code is returned.
			if ( prodottiArticoli.IvaAlMargine && !String.IsNullOrWhiteSpace( prodottiArticoli.CodIvaAlMargineVen ) )
			{
				codiceIva = prodottiArticoli.CodIvaAlMargineVen;
			}

			// The company IvaDefault is the last fallback, so the result is blank only if that
			// default is blank too.
			if ( String.IsNullOrWhiteSpace( codiceIva ) )
			{
				codiceIva = AlbeTorCommon.GetParametriAzienda( AlbeTor ).IvaDefault;
			}

			return codiceIva;
		}

		/// <summary>
		/// Writes an article row by copying its selection row. CreaRigaDocumentoSimulazione is
		/// called only for Imponibile, Imposta and Totale. Quantities, weights, colli and discount
		/// amount come from the arguments, and the other columns are copied by INSERT ... SELECT
		/// from Entity.TabellaSelezioni.
		/// </summary>
		private void InserisciRigaArticolo<R>( DataDB db,
											   TempTable tabellaSlave,
											   Int32 idRottura,
											   Int32 nrRiga,
											   Decimal qtaEvadibile,
											   Decimal importoScontoTotale,
											   DataRow dr,
											   Cambio camboDocumento,
											   Impostazioni impostazioni,
											   Boolean quadraImpostaInValuta,
											   TempTable tmpLinkEvasione,
											   Decimal pesoNetto,
											   Decimal pesoLordo,
											   Decimal numeroColli,
											   Decimal cubaggio,
											   TipologiaDocumento tipoDocumentoDestinazione,
											   Decimal qtaNonFatturata ) where R : RigaDocumentoOperativo, new()
		{
			RigaDocumentoOperativo riga = this.CreaRigaDocumentoSimulazione<R>( dr,
																				camboDocumento,
																				impostazioni,
																				qtaEvadibile,
																				importoScontoTotale,
																				quadraImpostaInValuta,
																				tipoDocumentoDestinazione,
																				qtaNonFatturata );

			DataParameters par = new DataParameters();

			StringBuilder sb = new StringBuilder();
			sb.AppendFormat( "INSERT INTO {0} (IdRigaElaborazione, IdDoc, IdRiga, NrRiga, IdDocRelationInfo, TipoRiga, CodArt, Descrizione, Deposito, CodCausale, ", tabellaSlave.TableName );
			sb.Append( "CodUnMis, Qta, ValoreUnitario, PercSconto1, PercSconto2, PercSconto3, PercSconto4, ScontoAValore, Imponibile, Imposta, Totale, NrColli, PesoNetto, PesoLordo, Cubaggio, DataPresuntaConsegna, IdRigaLinkDoc, RigaAccorpata, ImportoSconto, IdMovCdcManuale, IdMovComManuale, IdMovCdcDettagliManuale, ChiudiRigaLinkDoc " );
			sb.Append( ", QtaNonFatturata, IdDocPacking, IdRigaPacking, AddebitaArticolo, ArticoloCollo ) " );

			// IdDoc comes from dr, IdRiga and NrRiga both take nrRiga, and IdDocRelationInfo takes
			// idRottura; all are literal integers in the SQL text.
			sb.Append( "SELECT IdRigaElaborazione, " + DataTableHelper.GetField<Int32>( dr, "IdDoc" ).ToString() + ", " + nrRiga.ToString() + ", " + nrRiga.ToString() + ", " + idRottura.ToString() + " , " );
			sb.Append( " TipoRiga, " );
			sb.Append( " CodArt, Descrizione, Deposito, CodCausale1,  " );
			sb.Append( "CodUnMis, @QtaEvadibile," );
			
			sb.Append( "ValoreUnitario, PercSconto1, PercSconto2, PercSconto3, PercSconto4,  ScontoAValore," );
			// IdRigaLinkDoc receives the selection row's IdRiga as a literal, tying the new row to
			// the row it was copied from.
			sb.Append( "@Imponibile, @Imposta, @Totale, @NrColli, @PesoNetto, @PesoLordo, @Cubaggio, DataPresuntaConsegna, " +  DataTableHelper.GetField<Int32>( dr, "IdRiga" ).ToString() );
			sb.Append( " , @RigaAccorpata, @ImportoScontoTotale " );
			// The selection's ForzaChiusuraRiga fills ChiudiRigaLinkDoc, and the cost-centre and
			// commessa columns are copied unchanged.
			sb.Append( " , IdMovCdcManuale, IdMovComManuale, IdMovCdcDettagliManuale, ForzaChiusuraRiga " );
			// AddebitaArticolo and ArticoloCollo are both 0 for article rows; collo rows set
			// ArticoloCollo to true.
			sb.Append( ", @QtaNonFatturata, IdDocPacking, IdRigaPacking, 0, 0 " );

			sb.Append( "FROM " + Entity.TabellaSelezioni + " " );
			// All four keys must match. Every matching selection row is inserted, and no match
			// inserts nothing, but the link update below still runs.
			sb.AppendFormat( "WHERE IdDoc = @IdDoc AND IdRIga = @IdRiga AND IdDocPacking = @IdDocPacking " );
			sb.AppendFormat( "AND IdRigaPacking = @IdRigaPacking "  );

			par.Add( new DataParameter( "@IdDoc", DataType.Int, DataTableHelper.GetField<Int32>( dr, "IdDoc" ) ) );
			par.Add( new DataParameter( "@IdRiga", DataType.Int, DataTableHelper.GetField<Int32>( dr, "IdRiga" ) ) );
			par.Add( new DataParameter( "@QtaEvadibile", DataType.Decimal, qtaEvadibile ) );
			par.Add( new DataParameter( "@QtaNonFatturata", DataType.Decimal, qtaNonFatturata ) );
			par.Add( new DataParameter( "@NrColli", DataType.Int, numeroColli ) );
			par.Add( new DataParameter( "@PesoNetto", DataType.Decimal, pesoNetto ) );
			par.Add( new DataParameter( "@PesoLordo", DataType.Decimal, pesoLordo ) );
			par.Add( new DataParameter( "@Cubaggio", DataType.Decimal, cubaggio ) );
			// A RotturaArticolo of 2 or more marks the row as merged; 1 leaves RigaAccorpata
			// false.
			par.Add( new DataParameter( "@RigaAccorpata", DataType.Boolean, DataTableHelper.GetField<Int32>( dr, "RotturaArticolo" ) > 1 ) );
			par.Add( new DataParameter( "@ImportoScontoTotale", DataType.Decimal, importoScontoTotale ) );
			par.Add( new DataParameter( "@Imponibile", DataType.Decimal, riga.Imponibile ) );
			par.Add( new DataParameter( "@Imposta", DataType.Decimal, riga.Imposta ) );
			par.Add( new DataParameter( "@Totale", DataType.Decimal, riga.Totale ) );
			par.Add( new DataParameter( "@IdDocPacking", DataType.Int, DataTableHelper.GetField<Int32>( dr, "IdDocPacking" ) ) );
			par.Add( new DataParameter( "@IdRigaPacking", DataType.Int, DataTableHelper.GetField<Int32>( dr, "IdRigaPacking" ) ) );

			db.ExecuteCommand( sb.ToString(), par );
			// Stamps nrRiga onto every link row still at 0, as after a collo insert.
			AggiornaLinkEvasioneDocumenti( db, tmpLinkEvasione, nrRiga );
		}

		/// <summary>
		/// Sets idRigaElaborazione on every row of tmpLinkEvasione that is still 0, whatever its
		/// document or row. Callers rely on this to attach all links added since the previous row
		/// insert.
		/// </summary>
		private void AggiornaLinkEvasioneDocumenti( DataDB db, TempTable tmpLinkEvasione, Int32 idRigaElaborazione )
		{
			DataParameters par = new DataParameters();
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat( "UPDATE {0} SET idRigaElaborazione = @idRigaElaborazione ", tmpLinkEvasione.TableName );
			sb.Append( "WHERE idRigaElaborazione = 0 " );
			par.Add( new DataParameter("@idRigaElaborazione", DataType.Int, idRigaElaborazione ));

			db.ExecuteCommand( sb.ToString(), par );
		}

		/// <summary>
		/// Adds one link row with the given values as they are. Passing idRigaElaborazione 0 leaves
		/// the link pending until the next AggiornaLinkEvasioneDocumenti call assigns it.
		/// </summary>
		private void InserisciLink( DataDB db, TempTable tempTable, Int32 idDocRelationInfo, Int32 idDocumento, Int32 idRiga, Int32 idRigaElaborazione, Int32 idDocPacking, Int32 idRigaPacking )
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat( "INSERT INTO {0} (IdDocRelationInfo, IdDoc, IdRiga, IdRigaElaborazione,IdDocPacking, IdRigaPacking) ", tempTable.TableName );
			sb.Append( "VALUES (@idDocRelationInfo, @idDoc, @idRiga, @IdRigaElaborazione, @idDocPacking, @idRigaPacking) " );

			DataParameters par = new DataParameters();
			par.Add( new DataParameter( "@idDocRelationInfo", DataType.Int, idDocRelationInfo ) );
			par.Add( new DataParameter( "@idDoc", DataType.Int, idDocumento ) );
			par.Add( new DataParameter( "@idRiga", DataType.Int, idRiga ) );
			par.Add( new DataParameter( "@idRigaElaborazione", DataType.Int, idRigaElaborazione ) );
			par.Add( new DataParameter( "@idDocPacking", DataType.Int, idDocPacking ) );
			par.Add( new DataParameter( "@idRigaPacking", DataType.Int, idRigaPacking ) );

			db.ExecuteCommand( sb.ToString(), par );

		}

		#endregion



		#endregion
	}
}
