/*
 * Builds one pair of adjustment journal entries (prime note) for a batch of accrual and deferral
 * rows: a closing note and, outside intra-year runs (Infrannuali), an opening note that mirrors
 * it. A derived class's CreaRigheContabili walks the rows and adds counterpart and
 * accrual/deferral account lines through AddRigaContabile. When analytic posting is on, it also
 * copies each source note's cost-centre or job analytic movements, scaled to the row's quota.
 * Copied analytic pieces are parked with a -1 link, and the next counterpart line added binds them
 * to itself. Each source note's analytic data is read once into dictionaries shared by all rows of
 * the pair. Callers run CreaCoppiaPrimeNote first, then CalcolaTotali, ExecuteCheckEntity and
 * ExecuteUpdate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.Analitica;
using Pellarex.Enum;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Contabilita
{
    public abstract partial class ContabilizzazioneRettificheEngine : WizardEngineBase
    {
		/// <summary>
		/// Holds the two prime note entities and their engines for one batch of rows.
		/// mEntityApertura stays null in intra-year runs, so every opening-note access is guarded
		/// by the Infrannuali flag or a null check.
		/// </summary>
		protected abstract class AbstractCoppiaPrimeNoteRettifica
        {
			/// <summary>
			/// Cost-centre movements of each source note, keyed by note id. A null read is cached
			/// too, so later rows of the same note return early without reading again.
			/// </summary>
			private Dictionary<int, ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity>> mIdPrimaNotaToMovCdc;
			/// <summary>
			/// Job movements per source note id, filled by AddMovimentoAnaliticoCom; null entries
			/// mark notes with no job head.
			/// </summary>
			private Dictionary<int, MovimentoAnaliticoCom> mIdPrimaNotaToMovCom;
			/// <summary>
			/// Detailed cost-centre movements per source note id, filled through
			/// Read_PrimaNotaDettagli; null entries mark notes with no detailed head.
			/// </summary>
			private Dictionary<int, MovimentoAnaliticoCdc> mIdPrimaNotaToMovCdcDettagli;

			/// <summary>
			/// Used by AddMovimentiAnaliticiCdc to read a note's head-based cost-centre movements
			/// through Read_PrimaNota.
			/// </summary>
			private MovimentiAnaliticiCDCDataLayer mMovimentiAnaliticiCDCDataLayer;
			private MovimentiAnaliticiCDCDettagliDataLayer mMovimentiAnaliticiCDCDettagliDataLayer;
			private MovimentiAnaliticiComDataLayer mMovimentiAnaliticiComDataLayer;

			private UserContext mCurrentUserContext { get; set; }
			private MinoTroFactory AlbeTor { get; set; }
			private String mItemName { get; set; }
			/// <summary>
			/// Its ValutaBase.Arrotonda rounds every scaled analytic amount, so it sets the
			/// rounding residue that the scostamento steps later absorb.
			/// </summary>
			private Cambio mCambioCYTENIA { get; set; }

			/// <summary>
			/// Wizard settings shared with the outer engine. Infrannuali, GeneraAnalitica,
			/// AnaSegueCOGE and WarningBloccanti steer most branches below.
			/// </summary>
			protected ContabilizzazioneRettificheEntity Entity { get; set; }



			public PrimaNotaEntity mEntityChiusura { get; private set; }
			private PrimaNotaEngine mEngineChiusura { get; set; }
			public PrimaNotaEntity mEntityApertura { get; private set; }
			private PrimaNotaEngine mEngineApertura { get; set; }
			public TipoRateoRisconto mTipoRateoRisconto { get; private set; }
			public string mDescrizioneTipoRateoRisconto { get; private set; }
			/// <summary>
			/// Rows this pair posts. The outer engine also reads the first of them to filter its
			/// contabilizzati insert, so all rows of a pair are expected to share type, causale and
			/// flags.
			/// </summary>
			public IEnumerable<RigaRateoRiscontoContabilizzazione> mRigheDaContabilizzare { get; private set; }


			/// <summary>
			/// Properties EntityMapper.Copy skips when cloning source cost-centre heads and rows.
			/// Identity, links, dates, numbering, comment and document id are left for this code to
			/// set, so the copies belong to the new notes rather than the source note.
			/// </summary>
			private List<String> mPropertiesIgnoredCdc = new List<String> { "IdMovCdc", "IdRelation", "IdRigaContabile", "DataRegistrazione", "DataCompetenza", "NrRegistrazione", "Commento", "IdDoc" };
			/// <summary>
			/// Job counterpart of the list above; job rows link to the contabile row through
			/// LinkIdRigaPrimaNota.
			/// </summary>
			private List<String> mPropertiesIgnoredCom = new List<String> { "IdMovCommessa", "LinkIdRigaPrimaNota", "DataRegistrazione", "DataCompetenza", "NrRegistrazione", "Commento", "IdDoc" };
			/// <summary>
			/// Ignore list for detailed cost-centre heads and rows, which also link through
			/// LinkIdRigaPrimaNota.
			/// </summary>
			private List<String> mPropertiesIgnoredCdcDett = new List<String> { "IdMovCdc", "LinkIdRigaPrimaNota", "DataRegistrazione", "DataCompetenza", "NrRegistrazione", "Commento", "IdDoc" };



			/// <summary>
			/// Takes an entity from each engine, clears its accrual/deferral definitions and
			/// relaxes warnings. Checks and saves later go through those same engines, so the pair
			/// must edit exactly these instances.
			/// </summary>
			public AbstractCoppiaPrimeNoteRettifica(PrimaNotaEngine engineChiusura,
				PrimaNotaEngine engineApertura,
				String itemName,
				Cambio cambioCYTENIA,
				ContabilizzazioneRettificheEntity entity,
				UserContext current,
				MinoTroFactory albeTor,
				TipoRateoRisconto tipoRateoRisconto,
				IEnumerable<RigaRateoRiscontoContabilizzazione> righeDaContabilizzare,
				MovimentiAnaliticiCDCDataLayer movimentiAnaliticiCDCDataLayer,
				MovimentiAnaliticiCDCDettagliDataLayer movimentiAnaliticiCDCDettagliDataLayer,
				MovimentiAnaliticiComDataLayer movimentiAnaliticiComDataLayer)
			{
				this.mEngineChiusura = engineChiusura;
				this.mEngineApertura = engineApertura;
				this.Entity = entity;
				this.mCurrentUserContext = current;
				this.AlbeTor = albeTor;
				mTipoRateoRisconto = tipoRateoRisconto;
				mRigheDaContabilizzare = righeDaContabilizzare;

				mIdPrimaNotaToMovCdc = new Dictionary<Int32, ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity>>();
				mIdPrimaNotaToMovCom = new Dictionary<Int32, MovimentoAnaliticoCom>();
				mIdPrimaNotaToMovCdcDettagli = new Dictionary<int, MovimentoAnaliticoCdc>();

				mItemName = itemName;
				mCambioCYTENIA = cambioCYTENIA;
				mMovimentiAnaliticiCDCDataLayer = movimentiAnaliticiCDCDataLayer;
				mMovimentiAnaliticiCDCDettagliDataLayer = movimentiAnaliticiCDCDettagliDataLayer;
				mMovimentiAnaliticiComDataLayer = movimentiAnaliticiComDataLayer;
			
				this.mEntityChiusura = mEngineChiusura.ExecuteRead<PrimaNotaEntity>();
				this.mEntityChiusura.SetRateiRisconti(new List<RigaDefinizioneRateiRisconti>());
				// Warnings are switched off unless the wizard marks them as blocking; year
				// warnings are ignored in every case.
				this.mEntityChiusura.WarningOff = !Entity.WarningBloccanti;
				this.mEntityChiusura.IgnoraWarningAnno = true;

				// An intra-year run produces only the closing note, so no opening entity is read
				// and mEntityApertura stays null.
				if (!Entity.Infrannuali)
				{
					this.mEntityApertura = mEngineApertura.ExecuteRead<PrimaNotaEntity>();
					this.mEntityApertura.SetRateiRisconti(new List<RigaDefinizioneRateiRisconti>());
					this.mEntityApertura.WarningOff = !Entity.WarningBloccanti;
					this.mEntityApertura.IgnoraWarningAnno = true;
				}
			}

			/// <summary>
			/// Heads must be filled before any line or analytic piece is added, because those copy
			/// the heads' dates, currency and fixing.
			/// </summary>
			private void CreaTestePrimeNote()
			{
				CreaTestaPrimaNotaChiusura();
				if (!Entity.Infrannuali)
					CreaTestaPrimaNotaApertura();
			}

			/// <summary>
			/// Fills the opening head from the wizard's opening causale, dates, sezionale and
			/// comment.
			/// </summary>
			private void CreaTestaPrimaNotaApertura()
			{
				this.mEntityApertura.CausaleContabile = this.Entity.CausaleApertura;
				this.mEntityApertura.DataRegistrazione = this.Entity.DataRegistrazioneApertura;
				this.mEntityApertura.DataDocumento = this.Entity.DataRegistrazioneApertura;
				this.mEntityApertura.DataCompetenzaContabile = this.Entity.DataCompetenzaApertura;
				this.mEntityApertura.SezionaleIva = this.Entity.SezionaleApertura;
				// Fixing 1 with the base currency keeps foreign amounts equal to VB amounts, which
				// is why AddRigaContabile writes the same quota to both.
				this.mEntityApertura.Fixing = 1;
				this.mEntityApertura.Divisa = CurrentUserContext.DivisaBase(mCurrentUserContext);
				this.mEntityApertura.Commento = this.Entity.CommentoApertura;

				// Protocol and reference come from the next number of the definitive-note series
				// for this sezionale and date. An opening note exists only outside intra-year
				// runs, so no adjustment series applies here.
				NumerazioneDocumento numerazioneDocumento = AlbeTorCommon.GetNumerazioneDocumento(this.AlbeTor, TipologiaDocumento.PrimaNotaDefinitiva,
					this.Entity.DataRegistrazioneApertura,
					TipoFamigliaDocumento.Contabile,
					TipoRegistro.Vendite,
					this.Entity.SezionaleApertura);

				this.mEntityApertura.Protocollo = numerazioneDocumento.UltimoNumero;
				this.mEntityApertura.Riferimento = numerazioneDocumento.Riferimento;
				this.mEntityApertura.SetCausale(AlbeTorCommon.GetCausaliContabili(AlbeTor, Entity.CausaleApertura), true);
				this.mEntityApertura.SetEsercizioRegistrazione(AlbeTorCommon.GetEsercizio(AlbeTor, this.Entity.DataRegistrazioneApertura));
				this.mEntityApertura.SetEsercizioContabile(AlbeTorCommon.GetEsercizio(AlbeTor, this.Entity.DataCompetenzaApertura));
				this.mEntityApertura.Impostazioni.SetParametriAzienda(AlbeTorCommon.GetParametriAziendaContabili(AlbeTor));
				this.mEntityApertura.SetCambio(AlbeTorCommon.GetCambio(AlbeTor));

				// With analytic posting on, the first row that carries a linked analytic causale
				// sets the head's job causale, detail flag and analytic causale. If no row has
				// one, the head keeps the values read from the engine.
				if (Entity.GeneraAnalitica)
				{
					RigaRateoRiscontoContabilizzazione rigaRateoRiscontoContabilizzazione = mRigheDaContabilizzare.Where(r => r.CausaleANACommessaCollegata != string.Empty).FirstOrDefault();

					if (rigaRateoRiscontoContabilizzazione != null)
					{
						mEntityApertura.CodCausaleCommessa = rigaRateoRiscontoContabilizzazione.CausaleANACommessaCollegata;
						mEntityApertura.DettagliCdc = rigaRateoRiscontoContabilizzazione.DettagliCdc;
						mEntityApertura.SetCausaleAnalitica(AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, mEntityApertura.CodCausaleCommessa));
					}
				}
				else
				{
					// Without analytic posting, every analytic code and generation flag on the
					// head is cleared, so saving creates no analytic movement.
					this.mEntityApertura.CodCausaleCommessa = String.Empty;
					this.mEntityApertura.Commessa = String.Empty;
					this.mEntityApertura.Sottocommessa = String.Empty;
					this.mEntityApertura.DettagliCdc = false;
					this.mEntityApertura.CentroDiCosto = string.Empty;
					this.mEntityApertura.SottocentroDiCosto = string.Empty;
					this.mEntityApertura.GeneraMovimentoCentroDiCosto = false;
					this.mEntityApertura.GeneraMovimentoCommessa = false;
				}
			}

			/// <summary>
			/// Fills the closing head the same way as the opening one, with the wizard's closing
			/// causale, dates, sezionale and comment.
			/// </summary>
			private void CreaTestaPrimaNotaChiusura()
			{
				this.mEntityChiusura.CausaleContabile = this.Entity.CausaleChiusura;
				this.mEntityChiusura.DataRegistrazione = this.Entity.DataRegistrazioneChiusura;
				this.mEntityChiusura.DataDocumento = this.Entity.DataRegistrazioneChiusura;
				this.mEntityChiusura.DataCompetenzaContabile = this.Entity.DataCompetenzaChiusura;
				this.mEntityChiusura.SezionaleIva = this.Entity.SezionaleChiusura;

				this.mEntityChiusura.Fixing = 1;
				this.mEntityChiusura.Divisa = CurrentUserContext.DivisaBase(mCurrentUserContext);
				this.mEntityChiusura.Commento = this.Entity.CommentoChiusura;

				NumerazioneDocumento numerazioneDocumento = null;

				// In intra-year runs the note is automatic, provisional and flagged Rettifica, and
				// it is numbered from the adjustment series. CheckPrimaNotaRettifica and
				// EliminaRettifiche later find these notes by the Automatica and Rettifica flags.
				if (Entity.Infrannuali)
				{
					mEntityChiusura.Rettifica = true;
					mEntityChiusura.Automatica = true;
					mEntityChiusura.TipoPrimaNotaProvvDefinitiva = TipoPrimaNota.Provvisoria;

					numerazioneDocumento = AlbeTorCommon.GetNumerazioneDocumento(this.AlbeTor, TipologiaDocumento.PrimaNotaRettifica,
						this.Entity.DataRegistrazioneChiusura,
						TipoFamigliaDocumento.Contabile,
						TipoRegistro.Vendite,
						this.Entity.SezionaleChiusura);
				}
				else
				{
					numerazioneDocumento = AlbeTorCommon.GetNumerazioneDocumento(this.AlbeTor, TipologiaDocumento.PrimaNotaDefinitiva,
						this.Entity.DataRegistrazioneChiusura,
						TipoFamigliaDocumento.Contabile,
						TipoRegistro.Vendite,
						this.Entity.SezionaleChiusura);
				}


				this.mEntityChiusura.Protocollo = numerazioneDocumento.UltimoNumero;
				this.mEntityChiusura.Riferimento = numerazioneDocumento.Riferimento;
				this.mEntityChiusura.SetCausale(AlbeTorCommon.GetCausaliContabili(AlbeTor, Entity.CausaleChiusura), true);
				this.mEntityChiusura.SetEsercizioRegistrazione(AlbeTorCommon.GetEsercizio(AlbeTor, this.Entity.DataRegistrazioneChiusura));
				this.mEntityChiusura.SetEsercizioContabile(AlbeTorCommon.GetEsercizio(AlbeTor, this.Entity.DataCompetenzaChiusura));
				this.mEntityChiusura.Impostazioni.SetParametriAzienda(AlbeTorCommon.GetParametriAziendaContabili(AlbeTor));
				this.mEntityChiusura.SetCambio(AlbeTorCommon.GetCambio(AlbeTor));

				// Same analytic setup as on the opening head, driven by the first row with a
				// linked causale.
				if (Entity.GeneraAnalitica)
				{
					RigaRateoRiscontoContabilizzazione rigaRateoRiscontoContabilizzazione = mRigheDaContabilizzare.Where(r => r.CausaleANACommessaCollegata != string.Empty).FirstOrDefault();

					if (rigaRateoRiscontoContabilizzazione != null)
					{
						mEntityChiusura.CodCausaleCommessa = rigaRateoRiscontoContabilizzazione.CausaleANACommessaCollegata;
						mEntityChiusura.DettagliCdc = rigaRateoRiscontoContabilizzazione.DettagliCdc;
						mEntityChiusura.SetCausaleAnalitica(AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, mEntityChiusura.CodCausaleCommessa));
					}
				}
				else
				{
					this.mEntityChiusura.CodCausaleCommessa = String.Empty;
					this.mEntityChiusura.Commessa = String.Empty;
					this.mEntityChiusura.Sottocommessa = String.Empty;
					this.mEntityChiusura.DettagliCdc = false;

					this.mEntityChiusura.CentroDiCosto = string.Empty;
					this.mEntityChiusura.SottocentroDiCosto = string.Empty;
					this.mEntityChiusura.GeneraMovimentoCentroDiCosto = false;
					this.mEntityChiusura.GeneraMovimentoCommessa = false;
				}
			}

			#region Analitica
			/// <summary>
			/// Copies the head-based cost-centre movements of one source contabile row into the
			/// closing note, scaled to quotaRiga, and negated into the opening note. New heads are
			/// parked with IdRigaContabile -1 and merged by contabile account and allocation model.
			/// Several source rows that feed the same counterpart line therefore add into one head
			/// until AddRigaContabile binds it.
			/// </summary>
			protected void AddMovimentiAnaliticiCdc(int idPrimaNota,
				int idRigaContabile,
				decimal importoVB,
				decimal importoRigaContabile,
				decimal quotaRiga,
				bool risconti,
				bool infrannuali, DataDB db)
			{
				var token = Logger.StartTime();

				// Each source note is read once per pair; the cached list serves every later row
				// of that note.
				if (!mIdPrimaNotaToMovCdc.ContainsKey(idPrimaNota))
				{
					mIdPrimaNotaToMovCdc.Add(idPrimaNota, mMovimentiAnaliticiCDCDataLayer.Read_PrimaNota(idPrimaNota, db));
				}

				ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> movimentiAnaliticiCdc = mIdPrimaNotaToMovCdc[idPrimaNota];
				if(movimentiAnaliticiCdc == null)
					return;

				// Only heads tied to this contabile row are copied. None means the row has no
				// cost-centre movement and nothing changes.
				List<TestaMovimentoAnaliticoCdcCollegatoEntity> teste = movimentiAnaliticiCdc.Master.Where(t => t.IdRigaContabile == idRigaContabile).ToList();
				if (teste.Count() == 0)
					return;

				// Rows are matched to the selected heads through IdRelation, the key that links
				// master and slave in the list.
				List<RigaMovimentoAnaliticoCdcCollegatoEntity> righeMovimentoAnalitico = movimentiAnaliticiCdc.UnfilteredSlave.
					Where(
					r => teste.Select(t => t.IdRelation).Contains(r.IdRelation)).ToList();

				// These lists start empty and take the notes' current collections when present.
				// Each call therefore rebuilds the collections from earlier calls' results plus
				// this row's share.
				List<TestaMovimentoAnaliticoCdcCollegatoEntity> testeAperturaChiusura = new List<TestaMovimentoAnaliticoCdcCollegatoEntity>();
				List<RigaMovimentoAnaliticoCdcCollegatoEntity> righeMovimentoAnaliticoAperturaChiusura = new List<RigaMovimentoAnaliticoCdcCollegatoEntity>();

				// Next free IdRelation for new heads: 1 when the note has no analytic movement
				// yet, otherwise the highest existing value plus 1.
				int maxIdRelation = 1;

				List<TestaMovimentoAnaliticoCdcCollegatoEntity> testeChiusuraProvvisoria = new List<TestaMovimentoAnaliticoCdcCollegatoEntity>();
				List<RigaMovimentoAnaliticoCdcCollegatoEntity> righeMovimentoAnaliticoChiusuraProvvisoria = new List<RigaMovimentoAnaliticoCdcCollegatoEntity>();

				int maxIdRelationChiusuraProvvisoria = 1; 

				#region Preparazioni delle relative colleziion
				// Despite the names, testeAperturaChiusura and its rows hold the closing note's
				// heads and rows, while testeChiusuraProvvisoria and its rows hold the opening
				// note's.
				if (this.mEntityChiusura.GetMovimentiAnaliticiCDC() != null)
				{
						testeAperturaChiusura = this.mEntityChiusura.GetMovimentiAnaliticiCDC().Master.ToList();
						righeMovimentoAnaliticoAperturaChiusura = this.mEntityChiusura.GetMovimentiAnaliticiCDC().UnfilteredSlave.ToList();

						maxIdRelation = this.mEntityChiusura.GetMovimentiAnaliticiCDC().Master.Max(t => t.IdRelation) + 1;
				}

				// The infrannuali test comes first, so the null opening entity of an intra-year
				// run is never touched.
				if (!infrannuali && this.mEntityApertura.GetMovimentiAnaliticiCDC() != null)
				{
					testeChiusuraProvvisoria = this.mEntityApertura.GetMovimentiAnaliticiCDC().Master.ToList();
					righeMovimentoAnaliticoChiusuraProvvisoria = this.mEntityApertura.GetMovimentiAnaliticiCDC().UnfilteredSlave.ToList();

					maxIdRelationChiusuraProvvisoria = this.mEntityApertura.GetMovimentiAnaliticiCDC().Master.Max(t => t.IdRelation) + 1;
				}
				#endregion

				foreach (var testa in teste)
				{
					TestaMovimentoAnaliticoCdcCollegatoEntity newTestaChiusura = new TestaMovimentoAnaliticoCdcCollegatoEntity();
					TestaMovimentoAnaliticoCdcCollegatoEntity newTestaApertura = new TestaMovimentoAnaliticoCdcCollegatoEntity();
					TestaMovimentoAnaliticoCdcCollegatoEntity testaAperturaChiusura = null;
					TestaMovimentoAnaliticoCdcCollegatoEntity testaChiusuraProvvisoria = null;

					// The copy takes every property except those in mPropertiesIgnoredCdc; amount,
					// ids and dates are set below or come from the merge.
					EntityMapper.Copy(testa, newTestaChiusura, mPropertiesIgnoredCdc);

					// The share works out to testa.MovimentoVB × quotaRiga / importoRigaContabile.
					// Example: MovimentoVB 600, importoVB 1000, importoRigaContabile 1200,
					// quotaRiga 250 give movimentoVB 500 and a rounded share of 125. Deferrals
					// (risconti) store it as -125.
					decimal movimentoVB = testa.MovimentoVB * importoVB / importoRigaContabile;
					newTestaChiusura.MovimentoVB = (risconti ? -1 : 1) * mCambioCYTENIA.ValutaBase.Arrotonda(
						(movimentoVB) * quotaRiga / importoVB);

					// A parked head (IdRigaContabile -1) with the same contabile account and
					// allocation model absorbs this share. The result is one head per account and
					// model for each counterpart line.
					testaAperturaChiusura = testeAperturaChiusura.FirstOrDefault(a => a.CodContoContabile == newTestaChiusura.CodContoContabile &&
						a.CodiceModelloRiparto == newTestaChiusura.CodiceModelloRiparto &&
						a.IdRigaContabile == -1
						);

					if (testaAperturaChiusura != null)
					{
						testaAperturaChiusura.MovimentoVB += newTestaChiusura.MovimentoVB;
					}
					else
					{
						// A head with no match takes the next IdRelation, the -1 parking marker,
						// the manual flag and the closing note's dates.
						newTestaChiusura.IdRelation = maxIdRelation++;
						newTestaChiusura.IdRigaContabile = -1;
						newTestaChiusura.MovimentoManuale = true;
						newTestaChiusura.DataRegistrazione = this.mEntityChiusura.DataRegistrazione;
						newTestaChiusura.DataCompetenza = this.mEntityChiusura.DataCompetenzaContabile;
						testeAperturaChiusura.Add(newTestaChiusura);
					}

					if (!infrannuali)
					{
						EntityMapper.Copy(testa, newTestaApertura, mPropertiesIgnoredCdc);
						// The opening head carries the exact negation of the closing share, so
						// each head pair cancels out.
						newTestaApertura.MovimentoVB = (-1) * (newTestaChiusura.MovimentoVB);

						testaChiusuraProvvisoria = testeChiusuraProvvisoria.FirstOrDefault(a => a.CodContoContabile == newTestaApertura.CodContoContabile &&
							a.CodiceModelloRiparto == newTestaApertura.CodiceModelloRiparto &&
							a.IdRigaContabile == -1
							);

						if (testaChiusuraProvvisoria != null)
						{
							testaChiusuraProvvisoria.MovimentoVB += newTestaApertura.MovimentoVB;
						}
						else
						{
							newTestaApertura.IdRelation = maxIdRelationChiusuraProvvisoria++;
							newTestaApertura.IdRigaContabile = -1;
							newTestaApertura.MovimentoManuale = true;
							newTestaApertura.DataRegistrazione = this.mEntityApertura.DataRegistrazione;
							newTestaApertura.DataCompetenza = this.mEntityApertura.DataCompetenzaContabile;
							testeChiusuraProvvisoria.Add(newTestaApertura);
						}

					}

					// Each source row under this head is rebuilt for the new or merged head.
					foreach (var riga in righeMovimentoAnalitico.Where(r => r.IdRelation == testa.IdRelation))
					{
						RigaMovimentoAnaliticoCdcCollegatoEntity newRigaChiusura = new RigaMovimentoAnaliticoCdcCollegatoEntity();
						RigaMovimentoAnaliticoCdcCollegatoEntity newRigaApertura = new RigaMovimentoAnaliticoCdcCollegatoEntity();

						EntityMapper.Copy(riga, newRigaChiusura, mPropertiesIgnoredCdc);

						newRigaChiusura.DataCompetenza = this.mEntityChiusura.DataCompetenzaContabile;

						// The amount is this row's share applied to its percentage, not the merged
						// head total. With a share of 125 and Percentuale 40, the row gets 50 in
						// CostoVB or RicavoVB, chosen by distribution type.
						// RicalcolaPercentualiRigheCDC later recomputes percentages from the
						// merged amounts.
						if (testa.TipoRipartizione == TipoRipartoAnalitico.Costo)
							newRigaChiusura.CostoVB = newTestaChiusura.MovimentoVB * newRigaChiusura.Percentuale / 100;
						else
							newRigaChiusura.RicavoVB = newTestaChiusura.MovimentoVB * newRigaChiusura.Percentuale / 100;

						// The row joins the merged head if one was found, otherwise the head just
						// created.
						if (testaAperturaChiusura != null)
						{
							newRigaChiusura.IdRelation = testaAperturaChiusura.IdRelation;
						}
						else
						{
							newRigaChiusura.IdRelation = newTestaChiusura.IdRelation;
						}

						if (!infrannuali)
						{
							EntityMapper.Copy(riga, newRigaApertura, mPropertiesIgnoredCdc);

							newRigaApertura.DataCompetenza = this.mEntityApertura.DataCompetenzaContabile;

							if (testa.TipoRipartizione == TipoRipartoAnalitico.Costo)
								newRigaApertura.CostoVB = newTestaApertura.MovimentoVB * newRigaApertura.Percentuale / 100;
							else
								newRigaApertura.RicavoVB = newTestaApertura.MovimentoVB * newRigaApertura.Percentuale / 100;

							if (testaChiusuraProvvisoria != null)
							{
								newRigaApertura.IdRelation = testaChiusuraProvvisoria.IdRelation;
							}
							else
							{
								newRigaApertura.IdRelation = newTestaApertura.IdRelation;
							}

							// In a parked opening head, a row with the same analytic account, cost
							// centre, sub-centre, product line and business unit absorbs the
							// amount. Otherwise the new row is appended.
							TestaMovimentoAnaliticoCdcCollegatoEntity testaProvvisoriaApertura =
								testeChiusuraProvvisoria.Where(a => a.IdRigaContabile == -1 && a.IdRelation == newRigaApertura.IdRelation).FirstOrDefault();

							if (testaProvvisoriaApertura != null)
							{
								RigaMovimentoAnaliticoCdcCollegatoEntity rigaMovimentoAnaliticoPerTestaProvvisoria =
									righeMovimentoAnaliticoChiusuraProvvisoria.FirstOrDefault(a => a.ContoAnalitico == riga.ContoAnalitico &&
									a.CodiceCDC == riga.CodiceCDC &&
									a.CodSottoCdc == riga.CodSottoCdc &&
									a.CodLineaProdotto == riga.CodLineaProdotto &&
									a.CodUnitaBusiness == riga.CodUnitaBusiness &&
									a.IdRelation == testaProvvisoriaApertura.IdRelation
									);

								if (rigaMovimentoAnaliticoPerTestaProvvisoria != null)
								{
									if (testa.TipoRipartizione == TipoRipartoAnalitico.Costo)
										rigaMovimentoAnaliticoPerTestaProvvisoria.CostoVB += newRigaApertura.CostoVB;
									else
										rigaMovimentoAnaliticoPerTestaProvvisoria.RicavoVB += newRigaApertura.RicavoVB;
								}
								else
								{
									righeMovimentoAnaliticoChiusuraProvvisoria.Add(newRigaApertura);
								}
							}
							else
							{
								righeMovimentoAnaliticoChiusuraProvvisoria.Add(newRigaApertura);
							}
						}
						else
						{
							// In intra-year runs only the closing row exists, and it is flagged as
							// an adjustment.
							newRigaChiusura.Rettifica = true;
						}

						// Same merge rule for the closing note's parked head.
						TestaMovimentoAnaliticoCdcCollegatoEntity testaProvvisoriaChiusura =
							testeAperturaChiusura.Where(a => a.IdRigaContabile == -1 && a.IdRelation == newRigaChiusura.IdRelation).FirstOrDefault();

						if (testaProvvisoriaChiusura != null)
						{
							RigaMovimentoAnaliticoCdcCollegatoEntity rigaMovimentoAnaliticoPerTestaAperturaChiusura =
								righeMovimentoAnaliticoAperturaChiusura.FirstOrDefault(a => a.ContoAnalitico == riga.ContoAnalitico &&
								a.CodiceCDC == riga.CodiceCDC &&
								a.CodSottoCdc == riga.CodSottoCdc &&
								a.CodLineaProdotto == riga.CodLineaProdotto &&
								a.CodUnitaBusiness == riga.CodUnitaBusiness &&
								a.IdRelation == testaProvvisoriaChiusura.IdRelation
								);

							if (rigaMovimentoAnaliticoPerTestaAperturaChiusura != null)
							{
								if (testa.TipoRipartizione == TipoRipartoAnalitico.Costo)
									rigaMovimentoAnaliticoPerTestaAperturaChiusura.CostoVB += newRigaChiusura.CostoVB;
								else
									rigaMovimentoAnaliticoPerTestaAperturaChiusura.RicavoVB += newRigaChiusura.RicavoVB;
							}
							else
							{
								righeMovimentoAnaliticoAperturaChiusura.Add(newRigaChiusura);
							}
						}
						else
						{
							righeMovimentoAnaliticoAperturaChiusura.Add(newRigaChiusura);
						}

					}
				}

				// The rebuilt lists replace the notes' collections with a fresh master/slave list
				// linked on IdRelation. Earlier entries carry over because the lists started from
				// the previous collections.
				this.mEntityChiusura.SetMovimentiAnaliticiCDC(new ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity>(testeAperturaChiusura, righeMovimentoAnaliticoAperturaChiusura,
						new PropertyRelation("IdRelation", "IdRelation", DataType.Int)));

				if (!infrannuali)
				{
					this.mEntityApertura.SetMovimentiAnaliticiCDC(new ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity>(testeChiusuraProvvisoria, righeMovimentoAnaliticoChiusuraProvvisoria,
						new PropertyRelation("IdRelation", "IdRelation", DataType.Int)));
				}

				Logger.StopTime(token);
			}

			/// <summary>
			/// Esechuzione registrazione per movimenti CDC con dettagli collegati
			/// </summary>
			protected void AddMovimentoAnaliticoCDCDettagli(int idPrimaNota,
				int idRigaContabile,
				decimal importoVB,
				decimal importoRigaContabile,
				decimal quotaRiga,
				bool risconti,
				bool infrannuali,
				SezioneBilancio sezioneBilancio,
				bool attivi,
				DataDB dB, 
				Segno segnoRegistrazioneContabile)
			{
				// Handles notes whose cost-centre movement is one detailed head whose rows link
				// straight to contabile rows through LinkIdRigaPrimaNota. The head is cloned once
				// per note, and each linked row is scaled to quotaRiga. Signs follow the balance
				// section, the distribution type and AnaSegueCOGE, and rows with equal analytic
				// keys are merged. These locals keep the last processed row's keys so the rounding
				// difference can be put on it at the end.
				String contoAnalitico = String.Empty;
				String codiceCDC = String.Empty;
				String codSottoCdc = String.Empty;
				String codLineaProdotto = String.Empty;
				String codUnitaBusiness = String.Empty;

				var token = Logger.StartTime();

				// Read_PrimaNotaDettagli returns null for a note without a detailed head. That
				// null is cached, so every call for the note returns right after the lookup.
				if (!mIdPrimaNotaToMovCdcDettagli.ContainsKey(idPrimaNota))
				{
					mIdPrimaNotaToMovCdcDettagli.Add(idPrimaNota, this.Read_PrimaNotaDettagli(idPrimaNota));
				}

			
				MovimentoAnaliticoCdc movimentoAnaliticoCdc = mIdPrimaNotaToMovCdcDettagli[idPrimaNota];
				if (movimentoAnaliticoCdc == null)
					return;

				//Fase 1 creazione dell'oggetto
				if (this.mEntityChiusura.GetMovimentoAnaliticoCdc() == null)
				{
					// The first call clones a source head into the closing note; later calls reuse
					// it, so head attributes come from the first source note seen. The note's job
					// causale then follows that head's analytic causale, and DettagliCdc is forced
					// on.
					if (movimentoAnaliticoCdc != null)
					{
						MovimentoAnaliticoCdc movimentoAnaliticoCdcChiusura = new MovimentoAnaliticoCdc();
						EntityMapper.Copy(movimentoAnaliticoCdc.Testa, movimentoAnaliticoCdcChiusura.Testa, mPropertiesIgnoredCdcDett);
						movimentoAnaliticoCdcChiusura.Testa.MovimentoManuale = true;
						movimentoAnaliticoCdcChiusura.Testa.DataRegistrazione = this.mEntityChiusura.DataRegistrazione;
						movimentoAnaliticoCdcChiusura.Testa.DataCompetenza = this.mEntityChiusura.DataCompetenzaContabile;
						this.mEntityChiusura.SetMovimentoAnaliticoCdcDettagli(movimentoAnaliticoCdcChiusura);
					}

					this.mEntityChiusura.CodCausaleCommessa = movimentoAnaliticoCdc.Testa.CausaleAnalitica;
					this.mEntityChiusura.DettagliCdc = true;
				}

				// Outside intra-year runs the opening note gets its own clone on the same terms.
				if (!infrannuali && this.mEntityApertura.GetMovimentoAnaliticoCdc() == null)
				{
					if (movimentoAnaliticoCdc != null)
					{
						MovimentoAnaliticoCdc movimentoAnaliticoCdcApertura = new MovimentoAnaliticoCdc();
						EntityMapper.Copy(movimentoAnaliticoCdc.Testa, movimentoAnaliticoCdcApertura.Testa, mPropertiesIgnoredCdcDett);
						movimentoAnaliticoCdcApertura.Testa.MovimentoManuale = true;
						movimentoAnaliticoCdcApertura.Testa.DataRegistrazione = this.mEntityApertura.DataRegistrazione;
						movimentoAnaliticoCdcApertura.Testa.DataCompetenza = this.mEntityApertura.DataCompetenzaContabile;
						this.mEntityApertura.SetMovimentoAnaliticoCdcDettagli(movimentoAnaliticoCdcApertura);
					}

					this.mEntityApertura.CodCausaleCommessa = movimentoAnaliticoCdc.Testa.CausaleAnalitica;
					this.mEntityApertura.DettagliCdc = true;
				}

				//Fase 2
				decimal totalePerQuotaVBScarto = 0;
				// Records whether any linked row existed, so the rounding fix is skipped for a
				// contabile row with none.
				bool righeAnaDettaglieCDCGenerate = false;

				// Without AnaSegueCOGE the divisor's sign flips when exactly one of two things
				// holds. The first is a compatible pairing: an Attivo section with a non-Ricavo
				// head, or any other section with a non-Costo head. The second is a Negativo
				// posting sign. Example: Attivo with a Costo head and a positive sign flips; the
				// same with a negative sign does not. An Ambo section counts as non-Attivo here.
				if (!this.Entity.AnaSegueCOGE)
				{
					if ((((sezioneBilancio == SezioneBilancio.Attivo) && movimentoAnaliticoCdc.Testa.TipoRipartizione != TipoRipartoAnalitico.Ricavo) ||
						((sezioneBilancio != SezioneBilancio.Attivo) && movimentoAnaliticoCdc.Testa.TipoRipartizione != TipoRipartoAnalitico.Costo)) &&
						segnoRegistrazioneContabile != Segno.Negativo ||
						(((sezioneBilancio == SezioneBilancio.Attivo) && movimentoAnaliticoCdc.Testa.TipoRipartizione == TipoRipartoAnalitico.Ricavo) ||
						((sezioneBilancio != SezioneBilancio.Attivo) && movimentoAnaliticoCdc.Testa.TipoRipartizione == TipoRipartoAnalitico.Costo)) &&
						segnoRegistrazioneContabile == Segno.Negativo)
					{
						importoRigaContabile = importoRigaContabile * -1;
					}
				}

				// Each source row linked to this contabile row gives one closing row and, outside
				// intra-year runs, one opening row.
				foreach (RigaMovimentoAnaliticoCdcCollegatoEntity rigaCdcDettagliCollegata in movimentoAnaliticoCdc.Righe.Where(r => r.LinkIdRigaPrimaNota == idRigaContabile))
				{
					righeAnaDettaglieCDCGenerate = true;

					RigaMovimentoAnaliticoCdcCollegatoEntity newRigaChiusura = new RigaMovimentoAnaliticoCdcCollegatoEntity();
					RigaMovimentoAnaliticoCdcCollegatoEntity newRigaApertura = new RigaMovimentoAnaliticoCdcCollegatoEntity();

					//Calcolo quota per le righe di dettaglio (RIGA 1, esauriente)
					decimal movimento = (rigaCdcDettagliCollegata.CostoVB + rigaCdcDettagliCollegata.RicavoVB)* importoVB / importoRigaContabile;
					// movimento is the row amount scaled by importoVB / importoRigaContabile, and
					// movimentoRiga is its share of quotaRiga. Example: a 300 row with importoVB
					// 1000, importoRigaContabile 1200 and quota 250 gives movimento 250 and 62.5
					// before Arrotonda. If the divisor was flipped, both come out negative.
					decimal movimentoRiga = mCambioCYTENIA.ValutaBase.Arrotonda(
						(movimento) * quotaRiga / importoVB);

					decimal movimentoRigaFinale = 0;

					// tengo cumulato la somma per confrontarla con la quotaVB in modo da apportare eventuali scostamenti
					totalePerQuotaVBScarto += movimentoRiga;

					// An Ambo section is resolved from the sign of the first row's movimento,
					// negated for attivi. The parameter is overwritten, so later rows in this call
					// reuse that section.
					if (sezioneBilancio == SezioneBilancio.Ambo)
					{
						sezioneBilancio = UtilityGestionale.GetSezioneBilancio(TipoRegistro.Vendite, Segno.Positivo, ((attivi) ? movimento * -1 : movimento));
					}

					// Without AnaSegueCOGE the sign is negated once when section and attivi
					// disagree (Attivo with liabilities, or non-Attivo with assets). It is negated
					// again for a compatible section and distribution pairing, as defined for the
					// divisor flip.
					if (!this.Entity.AnaSegueCOGE)
					{
						if (((sezioneBilancio == SezioneBilancio.Attivo) && !attivi) || ((sezioneBilancio != SezioneBilancio.Attivo) && (attivi != false)))
						{
							movimentoRigaFinale = (movimentoRiga) * -1;
						}
						else
						{
							movimentoRigaFinale = (movimentoRiga);
						}

						if (((sezioneBilancio == SezioneBilancio.Attivo) && movimentoAnaliticoCdc.Testa.TipoRipartizione != TipoRipartoAnalitico.Ricavo) ||
						((sezioneBilancio != SezioneBilancio.Attivo) && movimentoAnaliticoCdc.Testa.TipoRipartizione != TipoRipartoAnalitico.Costo))
						{
							movimentoRigaFinale = movimentoRigaFinale * -1;
						}
					}
					else
					{
						// With AnaSegueCOGE the final amount is simply movimentoRiga; below, its
						// sign is dropped and attivi alone picks the column.
						movimentoRigaFinale = movimentoRigaFinale + movimentoRiga;
					}

					// The opening note always takes the negation of the closing amount.
					decimal movimentoRigaFinaleAccorpata = (-1) * (movimentoRigaFinale);

					EntityMapper.Copy(rigaCdcDettagliCollegata, newRigaChiusura, mPropertiesIgnoredCdcDett);

					// -1 parks the row until AddRigaContabile links it to the next counterpart
					// line.
					newRigaChiusura.LinkIdRigaPrimaNota = -1;
					newRigaChiusura.DataCompetenza = this.mEntityChiusura.DataCompetenzaContabile;

					// Without AnaSegueCOGE the head's distribution type picks the column and the
					// causale's Segno multiplies the amount. With it, asset runs post the absolute
					// amount as revenue, other runs as cost, and the other column is zeroed.
					if (!this.Entity.AnaSegueCOGE)
					{
						if (movimentoAnaliticoCdc.Testa.TipoRipartizione == TipoRipartoAnalitico.Costo)
							newRigaChiusura.CostoVB = movimentoRigaFinale * (decimal)movimentoAnaliticoCdc.Testa.Segno;
						else
							newRigaChiusura.RicavoVB = movimentoRigaFinale * (decimal)movimentoAnaliticoCdc.Testa.Segno;
					}
					else
					{
						if (attivi)
						{
							newRigaChiusura.RicavoVB = Math.Abs(movimentoRigaFinale);
							newRigaChiusura.CostoVB = 0;
						}
						else
						{
							newRigaChiusura.CostoVB = Math.Abs(movimentoRigaFinale);
							newRigaChiusura.RicavoVB = 0;
						}
					}
					

					if (infrannuali)
					{
						newRigaChiusura.Rettifica = true;
					}

					// A parked closing row with the same analytic account, centre, sub-centre,
					// product line and business unit absorbs the amount, in the column the same
					// rules pick. Otherwise the new row is appended.
					RigaMovimentoAnaliticoCdcCollegatoEntity rigaMovimentoAnaliticoPerApertura =
						this.mEntityChiusura.GetMovimentoAnaliticoCdc().Righe.FirstOrDefault(a => a.ContoAnalitico == rigaCdcDettagliCollegata.ContoAnalitico &&
						a.CodiceCDC == rigaCdcDettagliCollegata.CodiceCDC &&
						a.CodSottoCdc == rigaCdcDettagliCollegata.CodSottoCdc &&
						a.CodLineaProdotto == rigaCdcDettagliCollegata.CodLineaProdotto &&
						a.CodUnitaBusiness == rigaCdcDettagliCollegata.CodUnitaBusiness &&
						a.LinkIdRigaPrimaNota == -1
						);

					if (rigaMovimentoAnaliticoPerApertura != null)
					{
						if (!this.Entity.AnaSegueCOGE)
						{
							if (movimentoAnaliticoCdc.Testa.TipoRipartizione == TipoRipartoAnalitico.Costo)
								rigaMovimentoAnaliticoPerApertura.CostoVB += newRigaChiusura.CostoVB;
							else
								rigaMovimentoAnaliticoPerApertura.RicavoVB += newRigaChiusura.RicavoVB;
						}
						else
						{
							if (attivi)
								rigaMovimentoAnaliticoPerApertura.RicavoVB +=  newRigaChiusura.RicavoVB;
							else
								rigaMovimentoAnaliticoPerApertura.CostoVB += newRigaChiusura.CostoVB;
						}
					}
					else
					{
						this.mEntityChiusura.GetMovimentoAnaliticoCdc().Righe.Add(newRigaChiusura);
					}

					// The opening row mirrors the closing one with the negated amount. Under
					// AnaSegueCOGE the columns swap: asset runs post cost, other runs post
					// revenue.
					if (!infrannuali)
					{
						EntityMapper.Copy(rigaCdcDettagliCollegata, newRigaApertura, mPropertiesIgnoredCdcDett);

						newRigaApertura.LinkIdRigaPrimaNota = -1;
						newRigaApertura.DataCompetenza = this.mEntityApertura.DataCompetenzaContabile;

						//Se il movimento è a costi significa che per avere il valore della differenza devo prima recuperare il movimento segnato a costi e poi metterlo
						//di conseguenza all'interno della normale struttura.

						if (!this.Entity.AnaSegueCOGE)
						{
							if (movimentoAnaliticoCdc.Testa.TipoRipartizione == TipoRipartoAnalitico.Costo)
								newRigaApertura.CostoVB = movimentoRigaFinaleAccorpata * (decimal)movimentoAnaliticoCdc.Testa.Segno;
							else
								newRigaApertura.RicavoVB = movimentoRigaFinaleAccorpata * (decimal)movimentoAnaliticoCdc.Testa.Segno;
						}
						else
						{
							if (attivi)
							{
								newRigaApertura.CostoVB = Math.Abs(movimentoRigaFinaleAccorpata);
								newRigaApertura.RicavoVB = 0;
							}
							else
							{
								newRigaApertura.RicavoVB = Math.Abs(movimentoRigaFinaleAccorpata);
								newRigaApertura.CostoVB = 0;
							}
						}

						RigaMovimentoAnaliticoCdcCollegatoEntity rigaMovimentoAnaliticoPerChiusura =
							this.mEntityApertura.GetMovimentoAnaliticoCdc().Righe.FirstOrDefault(a => a.ContoAnalitico == rigaCdcDettagliCollegata.ContoAnalitico &&
							a.CodiceCDC == rigaCdcDettagliCollegata.CodiceCDC &&
							a.CodSottoCdc == rigaCdcDettagliCollegata.CodSottoCdc &&
							a.CodLineaProdotto == rigaCdcDettagliCollegata.CodLineaProdotto &&
							a.CodUnitaBusiness == rigaCdcDettagliCollegata.CodUnitaBusiness &&
							a.LinkIdRigaPrimaNota == -1
							);

						if (rigaMovimentoAnaliticoPerChiusura != null)
						{
							if (!this.Entity.AnaSegueCOGE)
							{
								if (movimentoAnaliticoCdc.Testa.TipoRipartizione == TipoRipartoAnalitico.Costo)
									rigaMovimentoAnaliticoPerChiusura.CostoVB += newRigaApertura.CostoVB;
								else
									rigaMovimentoAnaliticoPerChiusura.RicavoVB += newRigaApertura.RicavoVB;
							}
							else
							{
								//Devo analizzare se il conto è dell'attivo, dell'esercizio o del passivo, se è attivo metto rettifica di ricavo altrimenti rettifiche di costo
								if (attivi)
									rigaMovimentoAnaliticoPerChiusura.CostoVB += newRigaApertura.CostoVB;
								else
									rigaMovimentoAnaliticoPerChiusura.RicavoVB += newRigaApertura.RicavoVB;
							}
							
						}
						else
						{
							this.mEntityApertura.GetMovimentoAnaliticoCdc().Righe.Add(newRigaApertura);
						}
					}

					// Keys of the last processed row, used to find the row that absorbs the
					// rounding difference.
					contoAnalitico = rigaCdcDettagliCollegata.ContoAnalitico;
					codiceCDC = rigaCdcDettagliCollegata.CodiceCDC;
					codSottoCdc = rigaCdcDettagliCollegata.CodSottoCdc;
					codLineaProdotto = rigaCdcDettagliCollegata.CodLineaProdotto;
					codUnitaBusiness = rigaCdcDettagliCollegata.CodUnitaBusiness;
				}

				// Per-row rounding can leave the sum short of quotaRiga: three rows of 33.33
				// against a quota of 100 leave 0.01. SetScostamentoCDC puts that difference on the
				// last parked row with the stored keys in the closing note, mirrored in the
				// opening note.
				if (righeAnaDettaglieCDCGenerate && totalePerQuotaVBScarto != quotaRiga)
				{
					decimal scostamento = quotaRiga - totalePerQuotaVBScarto;

					RigaMovimentoAnaliticoCdcCollegatoEntity ultimaRigaChiusura = this.mEntityChiusura.GetMovimentoAnaliticoCdc().Righe.LastOrDefault(a => a.ContoAnalitico == contoAnalitico &&
						a.CodiceCDC == codiceCDC &&
						a.CodSottoCdc == codSottoCdc &&
						a.CodLineaProdotto == codLineaProdotto &&
						a.CodUnitaBusiness == codUnitaBusiness &&
						a.LinkIdRigaPrimaNota == -1);
					// Outside intra-year runs this is replaced by the opening note's matching row;
					// intra-year runs pass null instead.
					RigaMovimentoAnaliticoCdcCollegatoEntity ultimaRigaApertura = new RigaMovimentoAnaliticoCdcCollegatoEntity();

					if (!Entity.Infrannuali)
					{
						ultimaRigaApertura = this.mEntityApertura.GetMovimentoAnaliticoCdc().Righe.LastOrDefault(a => a.ContoAnalitico == contoAnalitico &&
						a.CodiceCDC == codiceCDC &&
						a.CodSottoCdc == codSottoCdc &&
						a.CodLineaProdotto == codLineaProdotto &&
						a.CodUnitaBusiness == codUnitaBusiness &&
						a.LinkIdRigaPrimaNota == -1);

						SetScostamentoCDC(movimentoAnaliticoCdc.Testa.TipoRipartizione, scostamento, ultimaRigaChiusura, ultimaRigaApertura);
					}
					else
					{
						SetScostamentoCDC(movimentoAnaliticoCdc.Testa.TipoRipartizione, scostamento, ultimaRigaChiusura, null);
					}
				}
				
				Logger.StopTime(token);
			}

			/// <summary>
			/// Puts the rounding difference on the closing row and the opposite on the opening row,
			/// so the pair still cancels. The closing row's sign decides: scostamento is subtracted
			/// from a negative value and added to a zero or positive one. Example: scostamento 0.01
			/// turns a closing cost of -33.33 into -33.34 and its opening 33.33 into 33.34. A null
			/// closing row changes nothing; a null opening row is skipped.
			/// </summary>
			private static void SetScostamentoComm(TipoRipartoAnalitico tipoRipartizione,
				decimal scostamento,
				RigaMovimentoAnaliticoComCollegatoEntity ultimaRigaChiusura,
				RigaMovimentoAnaliticoComCollegatoEntity ultimaRigaApertura)
			{
				if (ultimaRigaChiusura != null)
				{
					if (tipoRipartizione == TipoRipartoAnalitico.Costo)
					{
						//quando l'importo è in dare occorre addizionare la differenza, quando è in avere occorre sottrarla
						if (ultimaRigaChiusura.CostoVB < 0)
						{
							ultimaRigaChiusura.CostoVB -= scostamento;
							if (ultimaRigaApertura != null)
								ultimaRigaApertura.CostoVB += scostamento;
						}
						else
						{
							ultimaRigaChiusura.CostoVB += scostamento;
							if (ultimaRigaApertura != null)
								ultimaRigaApertura.CostoVB -= scostamento;
						}
					}
					else
					{
						if (ultimaRigaChiusura.RicavoVB < 0)
						{
							ultimaRigaChiusura.RicavoVB -= scostamento;
							if (ultimaRigaApertura != null)
								ultimaRigaApertura.RicavoVB += scostamento;
						}
						else
						{
							ultimaRigaChiusura.RicavoVB += scostamento;
							if (ultimaRigaApertura != null)
								ultimaRigaApertura.RicavoVB -= scostamento;
						}
					}
				}
			}

			/// <summary>
			/// Same adjustment as SetScostamentoComm, applied to cost-centre rows in the column
			/// given by the distribution type.
			/// </summary>
			private static void SetScostamentoCDC(TipoRipartoAnalitico tipoRipartizione,
				decimal scostamento,
				RigaMovimentoAnaliticoCdcCollegatoEntity ultimaRigaChiusura,
				RigaMovimentoAnaliticoCdcCollegatoEntity ultimaRigaApertura
			)
			{

				if (ultimaRigaChiusura != null)
				{
					if (tipoRipartizione == TipoRipartoAnalitico.Costo)
					{
						//quando l'importo è in dare occorre addizionare la differenza, quando è in avere occorre sottrarla
						if (ultimaRigaChiusura.CostoVB < 0)
						{
							ultimaRigaChiusura.CostoVB -= scostamento;

							if (ultimaRigaApertura != null)
								ultimaRigaApertura.CostoVB += scostamento;
						}
						else
						{
							ultimaRigaChiusura.CostoVB += scostamento;
							if (ultimaRigaApertura != null)
								ultimaRigaApertura.CostoVB -= scostamento;
						}
					}
					else
					{
						if (ultimaRigaChiusura.RicavoVB < 0)
						{
							ultimaRigaChiusura.RicavoVB -= scostamento;
							if (ultimaRigaApertura != null)
								ultimaRigaApertura.RicavoVB += scostamento;
						}
						else
						{
							ultimaRigaChiusura.RicavoVB += scostamento;
							if (ultimaRigaApertura != null)
								ultimaRigaApertura.RicavoVB -= scostamento;
						}
					}
				}
			}

			/// <summary>
			/// Job (commessa) version of the detailed path. It clones the source job head once per
			/// note and scales each job row linked to the contabile row to quotaRiga. Parked rows
			/// that share all analytic keys, including article, unit of measure and category, are
			/// merged, and the rounding difference goes on the last one. It always applies the
			/// signed rules without regard to AnaSegueCOGE, and takes the intra-year flag from
			/// Entity.
			/// </summary>
			protected void AddMovimentoAnaliticoCom(int idPrimaNota,
				int idRigaContabile,
				decimal importoVB,
				decimal importoRigaContabile,
				decimal quotaRiga,
				bool risconti,
				SezioneBilancio sezioneBilancio,
				bool attivi,
				DataDB db, 
				Segno segnoRegistrazioneContabile)
			{
				String contoAnalitico = String.Empty;
				String codCommessa = String.Empty;
				String codSottoCommessa = String.Empty;
				String codLineaProdotto = String.Empty;
				String codUnitaBusiness = String.Empty;
				String articolo = String.Empty;
				String codUnitaMisura = String.Empty;
				String categoriaMerceologica = String.Empty;

				var token = Logger.StartTime();

				if (!mIdPrimaNotaToMovCom.ContainsKey(idPrimaNota))
				{
					// Read_PrimaNotaCommesse gives null for a note without a job head. That null
					// is cached, so every later call for the note returns here.
					mIdPrimaNotaToMovCom.Add(idPrimaNota, this.Read_PrimaNotaCommesse(idPrimaNota, db));
				}

				MovimentoAnaliticoCom movimentoAnaliticiCom = mIdPrimaNotaToMovCom[idPrimaNota];
				if (movimentoAnaliticiCom == null)
					return;

				//Fase 1 creazione dell'oggetto
				if (this.mEntityChiusura.GetMovimentoAnaliticoCom() == null)
				{
					if (movimentoAnaliticiCom != null)
					{
						MovimentoAnaliticoCom movimentoAnaliticoComChiusura = new MovimentoAnaliticoCom();
						EntityMapper.Copy(movimentoAnaliticiCom.Testa, movimentoAnaliticoComChiusura.Testa, mPropertiesIgnoredCom);
						movimentoAnaliticoComChiusura.Testa.MovimentoManuale = true;
						movimentoAnaliticoComChiusura.Testa.DataRegistrazione = this.mEntityChiusura.DataRegistrazione;
						movimentoAnaliticoComChiusura.Testa.DataCompetenza = this.mEntityChiusura.DataCompetenzaContabile;
						this.mEntityChiusura.SetMovimentoAnaliticoCom(movimentoAnaliticoComChiusura);
					}

					// The note's job causale follows the cloned source head's causale.
					this.mEntityChiusura.CodCausaleCommessa = movimentoAnaliticiCom.Testa.CodCausale;
				}

				if (!this.Entity.Infrannuali && this.mEntityApertura.GetMovimentoAnaliticoCom() == null)
				{
					if (movimentoAnaliticiCom != null)
					{
						MovimentoAnaliticoCom movimentoAnaliticoComApertura = new MovimentoAnaliticoCom();
						EntityMapper.Copy(movimentoAnaliticiCom.Testa, movimentoAnaliticoComApertura.Testa, mPropertiesIgnoredCom);
						movimentoAnaliticoComApertura.Testa.DataRegistrazione = this.mEntityApertura.DataRegistrazione;
						movimentoAnaliticoComApertura.Testa.DataCompetenza = this.mEntityApertura.DataCompetenzaContabile;
						this.mEntityApertura.SetMovimentoAnaliticoCom(movimentoAnaliticoComApertura);
					}

					this.mEntityApertura.CodCausaleCommessa = movimentoAnaliticiCom.Testa.CodCausale;
				}

				//Fase 2
				decimal totalePerQuotaVBScarto = 0;

				// Keys start empty. If no row is linked they stay empty and the summed shares stay
				// 0, which skips the rounding fix.
				contoAnalitico = String.Empty;
				codCommessa = String.Empty;
				codSottoCommessa = String.Empty;
				codLineaProdotto = String.Empty;
				codUnitaBusiness = String.Empty;
				articolo = String.Empty;
				codUnitaMisura = String.Empty;
				categoriaMerceologica = String.Empty;

				// Divisor flip with the same rule as the detailed cost-centre path: exactly one of
				// a compatible section and distribution pairing, or a Negativo posting sign.
				if ((((sezioneBilancio == SezioneBilancio.Attivo) && movimentoAnaliticiCom.Testa.TipoRipartizione != TipoRipartoAnalitico.Ricavo) ||
					((sezioneBilancio != SezioneBilancio.Attivo) && movimentoAnaliticiCom.Testa.TipoRipartizione != TipoRipartoAnalitico.Costo)) &&
					segnoRegistrazioneContabile != Segno.Negativo ||
					(((sezioneBilancio == SezioneBilancio.Attivo) && movimentoAnaliticiCom.Testa.TipoRipartizione == TipoRipartoAnalitico.Ricavo) ||
					((sezioneBilancio != SezioneBilancio.Attivo) && movimentoAnaliticiCom.Testa.TipoRipartizione == TipoRipartoAnalitico.Costo)) &&
					segnoRegistrazioneContabile == Segno.Negativo)
				{
					importoRigaContabile = importoRigaContabile * -1;
				}

				foreach (RigaMovimentoAnaliticoComCollegatoEntity rigaComCollegata in movimentoAnaliticiCom.Righe.Where(r => r.LinkIdRigaPrimaNota == idRigaContabile))
				{
					RigaMovimentoAnaliticoComCollegatoEntity newRigaChiusura = new RigaMovimentoAnaliticoComCollegatoEntity();
					RigaMovimentoAnaliticoComCollegatoEntity newRigaApertura = new RigaMovimentoAnaliticoComCollegatoEntity();

					EntityMapper.Copy(rigaComCollegata, newRigaChiusura, mPropertiesIgnoredCom);

					newRigaChiusura.LinkIdRigaPrimaNota = -1;
					newRigaChiusura.DataCompetenza = this.mEntityChiusura.DataCompetenzaContabile;
					newRigaChiusura.TipoMovimento = TipoMovimentoAnalitico.ProvvisorioContropartita;

					if (!this.Entity.Infrannuali)
					{
						EntityMapper.Copy(rigaComCollegata, newRigaApertura, mPropertiesIgnoredCom);

						newRigaApertura.LinkIdRigaPrimaNota = -1;
						newRigaApertura.DataCompetenza = this.mEntityApertura.DataCompetenzaContabile;
						newRigaApertura.TipoMovimento = TipoMovimentoAnalitico.ProvvisorioContropartita;
					}

					//Calcolo quota per le righe di dettaglio (RIGA 1, esauriente)
					decimal movimento = (rigaComCollegata.CostoVB + rigaComCollegata.RicavoVB) * importoVB / importoRigaContabile;
					// Same scaling as the cost-centre paths: amount × importoVB /
					// importoRigaContabile × quotaRiga / importoVB, rounded in the base currency.
					decimal movimentoRiga = mCambioCYTENIA.ValutaBase.Arrotonda(
						(movimento) * quotaRiga / importoVB
						);

					decimal movimentoRigaFinale = 0;

					// tengo cumulato la somma per confrontarla con la quotaVB in modo da apportare eventuali scostamenti
					totalePerQuotaVBScarto += movimentoRiga;

					if (sezioneBilancio == SezioneBilancio.Ambo)
					{
						sezioneBilancio = UtilityGestionale.GetSezioneBilancio(TipoRegistro.Vendite, Segno.Positivo, ((attivi) ? movimento * -1 : movimento));
					}

					// Negated when section and attivi disagree, negated again for a compatible
					// pairing; the opening row takes the negation of the result.
					if (((sezioneBilancio == SezioneBilancio.Attivo) && !attivi) || ((sezioneBilancio != SezioneBilancio.Attivo) && (attivi != false)))
					{
						movimentoRigaFinale = (movimentoRiga) * -1;
					}
					else
					{
						movimentoRigaFinale = (movimentoRiga);
					}

					if (((sezioneBilancio == SezioneBilancio.Attivo) && movimentoAnaliticiCom.Testa.TipoRipartizione != TipoRipartoAnalitico.Ricavo) ||
					((sezioneBilancio != SezioneBilancio.Attivo) && movimentoAnaliticiCom.Testa.TipoRipartizione != TipoRipartoAnalitico.Costo))
					{
						movimentoRigaFinale = movimentoRigaFinale * -1;
					}

					decimal movimentoRigaFinaleAccorpata = (-1) * (movimentoRigaFinale);

					// The distribution type picks the column, and the causale's Segno multiplies
					// both the closing amount and its negated opening twin.
					if (movimentoAnaliticiCom.Testa.TipoRipartizione == TipoRipartoAnalitico.Costo)
					{
						newRigaChiusura.CostoVB = movimentoRigaFinale * (decimal)movimentoAnaliticiCom.Testa.Segno;

						if (!this.Entity.Infrannuali)
						{
							newRigaApertura.CostoVB = movimentoRigaFinaleAccorpata * (decimal)movimentoAnaliticiCom.Testa.Segno;
						}
					}
					else
					{
						newRigaChiusura.RicavoVB = movimentoRigaFinale * (decimal)movimentoAnaliticiCom.Testa.Segno;

						if (!this.Entity.Infrannuali)
						{
							newRigaApertura.RicavoVB = movimentoRigaFinaleAccorpata * (decimal)movimentoAnaliticiCom.Testa.Segno;
						}
					}

					// The merge key adds article, unit of measure and merchandise category to the
					// cost-centre keys. A matching parked row absorbs the same signed amount the
					// new row would have carried.
					RigaMovimentoAnaliticoComCollegatoEntity rigaMovimentoAnaliticoPerChiusura =
						mEntityChiusura.GetMovimentoAnaliticoCom().Righe.FirstOrDefault(a => a.ContoAnalitico == rigaComCollegata.ContoAnalitico &&
						a.CodCommessa == rigaComCollegata.CodCommessa &&
						a.CodSottoCommessa == rigaComCollegata.CodSottoCommessa &&
						a.CodLineaProdotto == rigaComCollegata.CodLineaProdotto &&
						a.CodUnitaBusiness == rigaComCollegata.CodUnitaBusiness &&
						a.Articolo == rigaComCollegata.Articolo &&
						a.CodUnitaMisura == rigaComCollegata.CodUnitaMisura &&
						a.CategoriaMerceologica == rigaComCollegata.CategoriaMerceologica &&
						a.LinkIdRigaPrimaNota == -1
						);

					if (rigaMovimentoAnaliticoPerChiusura != null)
					{
						if (movimentoAnaliticiCom.Testa.TipoRipartizione == TipoRipartoAnalitico.Costo)
						{
							rigaMovimentoAnaliticoPerChiusura.CostoVB += movimentoRigaFinale * (decimal)movimentoAnaliticiCom.Testa.Segno;
						}
						else
						{
							rigaMovimentoAnaliticoPerChiusura.RicavoVB += movimentoRigaFinale * (decimal)movimentoAnaliticiCom.Testa.Segno;
						}
					}
					else
					{
						mEntityChiusura.GetMovimentoAnaliticoCom().Righe.Add(newRigaChiusura);
					}

					if (!Entity.Infrannuali)
					{
						RigaMovimentoAnaliticoComCollegatoEntity rigaMovimentoAnaliticoPerApertura =
							mEntityApertura.GetMovimentoAnaliticoCom().Righe.FirstOrDefault(a => a.ContoAnalitico == rigaComCollegata.ContoAnalitico &&
							a.CodCommessa == rigaComCollegata.CodCommessa &&
							a.CodSottoCommessa == rigaComCollegata.CodSottoCommessa &&
							a.CodLineaProdotto == rigaComCollegata.CodLineaProdotto &&
							a.CodUnitaBusiness == rigaComCollegata.CodUnitaBusiness &&
							a.Articolo == rigaComCollegata.Articolo &&
							a.CodUnitaMisura == rigaComCollegata.CodUnitaMisura &&
							a.CategoriaMerceologica == rigaComCollegata.CategoriaMerceologica &&
							a.LinkIdRigaPrimaNota == -1
							);

						if (rigaMovimentoAnaliticoPerApertura != null)
						{
							if (movimentoAnaliticiCom.Testa.TipoRipartizione == TipoRipartoAnalitico.Costo)
							{
								rigaMovimentoAnaliticoPerApertura.CostoVB += movimentoRigaFinaleAccorpata * (decimal)movimentoAnaliticiCom.Testa.Segno;
							}
							else
							{
								rigaMovimentoAnaliticoPerApertura.RicavoVB += movimentoRigaFinaleAccorpata * (decimal)movimentoAnaliticiCom.Testa.Segno;
							}
						}
						else
						{
							mEntityApertura.GetMovimentoAnaliticoCom().Righe.Add(newRigaApertura);
						}
					}

					contoAnalitico = rigaComCollegata.ContoAnalitico;
					codCommessa = rigaComCollegata.CodCommessa;
					codSottoCommessa = rigaComCollegata.CodSottoCommessa;
					codLineaProdotto = rigaComCollegata.CodLineaProdotto;
					codUnitaBusiness = rigaComCollegata.CodUnitaBusiness;
					articolo = rigaComCollegata.Articolo;
					codUnitaMisura = rigaComCollegata.CodUnitaMisura;
					categoriaMerceologica = rigaComCollegata.CategoriaMerceologica;
				}

				// The fix runs only when the summed shares are non-zero and differ from quotaRiga.
				// A 0.01 residue lands on the last row with the stored keys.
				if (totalePerQuotaVBScarto != 0 && totalePerQuotaVBScarto != quotaRiga)
				{
					decimal scostamento = quotaRiga - totalePerQuotaVBScarto;

					RigaMovimentoAnaliticoComCollegatoEntity ultimaRigaChiusura = mEntityChiusura.GetMovimentoAnaliticoCom().Righe.LastOrDefault(a => a.ContoAnalitico == contoAnalitico &&
						a.CodCommessa == codCommessa &&
						a.CodSottoCommessa == codSottoCommessa &&
						a.CodLineaProdotto == codLineaProdotto &&
						a.CodUnitaBusiness == codUnitaBusiness &&
						a.Articolo == articolo &&
						a.CodUnitaMisura == codUnitaMisura &&
						a.CategoriaMerceologica == categoriaMerceologica &&
						a.LinkIdRigaPrimaNota == -1);

					// In intra-year runs this detached row is passed on. It belongs to no list, so
					// adjusting it changes nothing.
					RigaMovimentoAnaliticoComCollegatoEntity ultimaRigaApertura = new RigaMovimentoAnaliticoComCollegatoEntity();
					if (!Entity.Infrannuali)
					{
						ultimaRigaApertura = mEntityApertura.GetMovimentoAnaliticoCom().Righe.LastOrDefault(a => a.ContoAnalitico == contoAnalitico &&
							a.CodCommessa == codCommessa &&
							a.CodSottoCommessa == codSottoCommessa &&
							a.CodLineaProdotto == codLineaProdotto &&
							a.CodUnitaBusiness == codUnitaBusiness &&
							a.Articolo == articolo &&
							a.CodUnitaMisura == codUnitaMisura &&
							a.CategoriaMerceologica == categoriaMerceologica &&
							a.LinkIdRigaPrimaNota == -1);
					}

					SetScostamentoComm(movimentoAnaliticiCom.Testa.TipoRipartizione, scostamento, ultimaRigaChiusura, ultimaRigaApertura);
				}

				Logger.StopTime(token);
			}

			/// <summary>
			/// Builds a note's detailed cost-centre movement. It returns null when the note has no
			/// detailed head, which callers cache and skip. Both reads get a null DataDB and so
			/// create their own connection.
			/// </summary>
			private MovimentoAnaliticoCdc Read_PrimaNotaDettagli(int idPrimaNota)
			{
				MovimentoAnaliticoCdc movimentoAnaliticoCdc = new MovimentoAnaliticoCdc();

				movimentoAnaliticoCdc.Testa = Read_PrimaNota_TestaDettagli(idPrimaNota, null);
				if (movimentoAnaliticoCdc.Testa == null)
					return null;

				movimentoAnaliticoCdc.Righe = Read_PrimaNota_RigheDettagli(idPrimaNota, null);

				return movimentoAnaliticoCdc;
			}

			/// <summary>
			/// Virtual, so a subclass can supply the rows another way. Returns the note's detailed
			/// cost-centre rows with cost, revenue, quantity and hours summed over identical
			/// attribute sets, so duplicate rows collapse into one before scaling.
			/// </summary>
			protected virtual ObservableList<RigaMovimentoAnaliticoCdcCollegatoEntity> Read_PrimaNota_RigheDettagli(int idPrimaNota, DataDB db)
			{
				DataParameter dataParameter = new DataParameter("@idDoc", DataType.Int, idPrimaNota);
				String sqlCommand;

				sqlCommand = @"SELECT RMovCdc.IdMovCdc, RMovCdc.LinkIdRigaPrimaNota, RMovCdc.CodCdc, RMovCdc.CodSottoCdc, RMovCdc.CodContoAnalitico, 
	                            Sum(RMovCdc.CostoVB)  as CostoVB, Sum(RMovCdc.RicavoVB) as RicavoVB, RMovCdc.Commento, RMovCdc.CodUnitaBusiness, RMovCdc.CodLineaProdotto, RMovCdc.CodUnitaMisura, 
	                            Sum(RMovCdc.Qta) as Qta, RMovCdc.CodArt, RMovCdc.CodOperaio, 
	                            RMovCdc.CodRuolo, RMovCdc.CodMacchina, RMovCdc.CodLavInterna, RMovCdc.CodLavEsterna, Sum(RMovCdc.Ore) as Ore, RMovCdc.CodMerc, RMovCdc.CodCausaleAnalitica 
                            FROM ANAMovCdcTesta TMovCdc 
                            INNER JOIN ANAMovCdcRighe RMovCdc ON (TMovCdc.IdMovCdc = RMovCdc.IdMovCdc) 
                            INNER JOIN COGPrimeNoteTeste PNT ON (TMovCdc.IdDoc = PNT.IdPrimaNota AND TMovCdc.TipoDocumento = PNT.TipoDocumentoPrimaNota) 
                            WHERE TMovCdc.IdDoc = @idDoc
                            Group by RMovCdc.IdMovCdc, RMovCdc.LinkIdRigaPrimaNota, RMovCdc.CodCdc, RMovCdc.CodSottoCdc, RMovCdc.CodContoAnalitico, 
	                            RMovCdc.Commento, RMovCdc.CodUnitaBusiness, RMovCdc.CodLineaProdotto, RMovCdc.CodUnitaMisura, 
	                            RMovCdc.CodArt, RMovCdc.CodOperaio, 
	                            RMovCdc.CodRuolo, RMovCdc.CodMacchina, RMovCdc.CodLavInterna, RMovCdc.CodLavEsterna, RMovCdc.CodMerc, RMovCdc.CodCausaleAnalitica  
                            ";
				if (db == null)
					db = DataDBFactory.DBCreate();

				return db.ExecuteRead<ObservableList<RigaMovimentoAnaliticoCdcCollegatoEntity>>(sqlCommand, dataParameter);
			}

			/// <summary>
			/// Reads the note's detailed head (ANADettaglio set) with the causale's
			/// SegnoPrecompilazione as Segno. TotaleImportoVB sums the contabile rows the head's
			/// rows link to. For the document types listed in the CASE, each amount is signed by
			/// balance section, dare or avere side and distribution type. Otherwise the plain sum
			/// is multiplied by the sign.
			/// </summary>
			private TestaMovimentoAnaliticoCdcCollegatoEntity Read_PrimaNota_TestaDettagli(int idPrimaNota, DataDB db)
			{
				DataParameter dataParameter = new DataParameter("@idDoc", DataType.Int, idPrimaNota);

				StringBuilder sqlCommand = new StringBuilder();
				sqlCommand.Append("SELECT TMovCdc.IdMovCdc, TMovCdc.CodCausale, TMovCdc.TipoRipartizione, Segno = CM.SegnoPrecompilazione, TMovCdc.DataComp, ");
				sqlCommand.Append("TMovCdc.DataReg, TMovCdc.NrReg, TMovCdc.Commento, TMovCdc.TipoDocumento, TMovCdc.IdDoc, TMovCdc.Classe, TMovCdc.MovimentoManuale, ");
				sqlCommand.Append("TotaleImportoVB = CASE WHEN (TMovCdc.TipoDocumento = 21 OR TMovCdc.TipoDocumento = 22 OR TMovCdc.TipoDocumento = 26) THEN CM.SegnoPrecompilazione * (SELECT IsNull(SUM( (PNRC.ImportoAvereVB + PNRC.ImportoDareVB) * CASE WHEN IsNull(PDC.SezioneBilancio, 2) = 1 THEN CASE WHEN IsNull(PNRC.ImportoAvereVB,0) <> 0 THEN CASE WHEN ANATeste.TipoRipartizione = 1 THEN 1\tELSE -1 END  ");
				sqlCommand.Append("ELSE CASE WHEN ANATeste.TipoRipartizione = 0 THEN 1 ELSE -1 END END ELSE CASE WHEN IsNull(PNRC.ImportoDareVB,0) <> 0 THEN CASE WHEN ANATeste.TipoRipartizione = 0 THEN 1 ELSE -1 END  ");
				sqlCommand.Append("ELSE CASE WHEN ANATeste.TipoRipartizione = 1 THEN 1 ELSE -1 END END END ),0) ");
				sqlCommand.Append("FROM COGPrimeNoteRCont PNRC INNER JOIN STDPianoDeiConti PDC ON (PNRC.CodConto = PDC.CodConto) LEFT JOIN ANAMovCdcTesta ANATeste ON (ANATeste.IdDoc = PNRC.IdPrimaNota) WHERE PNRC.IdPrimaNota = @idDoc AND PNRC.IdRiga IN (SELECT LinkIdRigaPrimaNota FROM ANAMovCdcRighe WHERE ANAMovCdcRighe.IdMovCdc = TMovCdc.IdMovCdc)) ");
				sqlCommand.Append("ELSE (SELECT IsNull(SUM(PNRC.ImportoAvereVB + PNRC.ImportoDareVB), 0) * CM.SegnoPrecompilazione FROM COGPrimeNoteRCont PNRC INNER JOIN STDPianoDeiConti PDC ON (PNRC.CodConto = PDC.CodConto) WHERE PNRC.IdPrimaNota = @idDoc AND PNRC.IdRiga IN (SELECT LinkIdRigaPrimaNota FROM ANAMovCdcRighe WHERE IdMovCdc = TMovCdc.IdMovCdc)) END ");
				sqlCommand.Append("FROM ANAMovCdcTesta TMovCdc ");
				sqlCommand.Append("INNER JOIN COGPrimeNoteTeste PN ON (TMovCdc.IdDoc = PN.IdPrimaNota AND TMovCdc.TipoDocumento = PN.TipoDocumentoPrimaNota)  ");
				sqlCommand.Append("INNER JOIN ANACausaliMovimenti CM ON (TMovCdc.CodCausale = CM.CodCausale) ");
				sqlCommand.Append("WHERE PN.IdPrimaNota = @idDoc AND TMovCdc.ANADettaglio <> 0  ");

				var token = Logger.StartTime();

				if (db == null)
					db = DataDBFactory.DBCreate();

				TestaMovimentoAnaliticoCdcCollegatoEntity testa = db.ExecuteRead<TestaMovimentoAnaliticoCdcCollegatoEntity>(sqlCommand.ToString(), dataParameter);

				Logger.StopTime(token);

				return testa;
			}

			/// <summary>
			/// Builds a note's job movement: null without a head, otherwise the head plus its rows.
			/// </summary>
			private MovimentoAnaliticoCom Read_PrimaNotaCommesse(int idPrimaNota, DataDB db)
			{
				MovimentoAnaliticoCom movimentoAnaliticoCom = new MovimentoAnaliticoCom();

				movimentoAnaliticoCom.Testa = Read_PrimaNota_TestaCommesse(idPrimaNota, db);
				if (movimentoAnaliticoCom.Testa == null)
					return null;

				movimentoAnaliticoCom.Righe = Read_PrimaNota_RigheCommesse(idPrimaNota, db);

				return movimentoAnaliticoCom;
			}

			/// <summary>
			/// Reads the note's job head with the causale's sign. TotaleImportoVB sums the linked
			/// contabile rows, counting an amount as negative when a section-1 account is in dare
			/// or any other account is in avere.
			/// </summary>
			private TestaMovimentoAnaliticoComCollegatoEntity Read_PrimaNota_TestaCommesse(int idPrimaNota, DataDB db)
			{
				DataParameter dataParameter = new DataParameter("@idDoc", DataType.Int, idPrimaNota);

				StringBuilder sqlCommand = new StringBuilder();
				sqlCommand.Append("SELECT TMovCom.IdMovCommessa, TMovCom.CodCausale, TMovCom.TipoRipartizione, Segno = CM.SegnoPrecompilazione, TMovCom.DataComp, ");
				sqlCommand.Append("TMovCom.DataReg, TMovCom.NrReg, TMovCom.Commento, TMovCom.TipoDocumento, TMovCom.IdDoc, TMovCom.Classe, TMovCom.MovimentoManuale, ");
				sqlCommand.Append("TotaleImportoVB = (SELECT IsNull(SUM( (PNRC.ImportoAvereVB + PNRC.ImportoDareVB) * CASE WHEN IsNull(PDC.SezioneBilancio, 0) = 1 AND PNRC.ImportoDareVB != 0 OR IsNull(PDC.SezioneBilancio, 0) <> 1 AND PNRC.ImportoAvereVB != 0 THEN -1 ELSE 1 END), 0) ");
				sqlCommand.Append("FROM COGPrimeNoteRCont PNRC INNER JOIN STDPianoDeiConti PDC ON (PNRC.CodConto = PDC.CodConto) ");
				sqlCommand.Append("WHERE PNRC.IdPrimaNota = @idDoc AND PNRC.IdRiga IN (SELECT LinkIdRigaPrimaNota FROM ANAMovCommessaRighe WHERE IdMovCommessa = TMovCom.IdMovCommessa)) ");
				sqlCommand.Append("FROM ANAMovCommessaTeste TMovCom ");
				sqlCommand.Append("INNER JOIN COGPrimeNoteTeste PN ON (TMovCom.IdDoc = PN.IdPrimaNota AND TMovCom.TipoDocumento = PN.TipoDocumentoPrimaNota) ");
				sqlCommand.Append("INNER JOIN ANACausaliMovimenti CM ON (TMovCom.CodCausale = CM.CodCausale) ");
				sqlCommand.Append("WHERE PN.IdPrimaNota = @idDoc ");

				var token = Logger.StartTime();

				if (db == null)
					db = DataDBFactory.DBCreate();

				TestaMovimentoAnaliticoComCollegatoEntity testa = db.ExecuteRead<TestaMovimentoAnaliticoComCollegatoEntity>(sqlCommand.ToString(), dataParameter);

				Logger.StopTime(token);

				return testa;
			}


			/// <summary>
			/// Job rows of the note, limited to the document type in the WHERE clause. Cost,
			/// revenue and quantity are summed over identical attributes; hours are a grouping key
			/// and are not summed.
			/// </summary>
			private ObservableList<RigaMovimentoAnaliticoComCollegatoEntity> Read_PrimaNota_RigheCommesse(int idPrimaNota, DataDB db)
			{
				DataParameter dataParameter = new DataParameter("@idDoc", DataType.Int, idPrimaNota);
				String sqlCommand;

				sqlCommand = @"
                    SELECT TMovCom.IdDoc, RMovCom.IdMovCommessa, RMovCom.LinkIdRigaPrimaNota, RMovCom.CodCommessa, RMovCom.CodSottocommessa, RMovCom.CodContoAnalitico, Sum(RMovCom.CostoVB) as CostoVB, 
	                Sum(RMovCom.RicavoVB) as RicavoVB, RMovCom.Commento, RMovCom.CodUnitaBusiness, RMovCom.CodLineaProdotto, RMovCom.CodUnitaMisura, Sum(RMovCom.Qta) as Qta, RMovCom.CodArt, 
                    RMovCom.CodOperaio, RMovCom.CodRuolo, RMovCom.CodMacchina, RMovCom.CodLavInterna, RMovCom.CodLavEsterna, 
                    RMovCom.Ore, RMovCom.CodMerc, RMovCom.CodCausaleAnalitica
                    FROM ANAMovCommessaTeste TMovCom
                    INNER JOIN ANAMovCommessaRighe RMovCom ON(TMovCom.IdMovCommessa = RMovCom.IdMovCommessa)
                    WHERE TMovCom.IdDoc = @idDoc AND TMovCom.TipoDocumento = 21
                    group by TMovCom.TipoDocumento, TMovCom.IdDoc, RMovCom.IdMovCommessa, RMovCom.LinkIdRigaPrimaNota, RMovCom.CodCommessa, RMovCom.CodSottocommessa, RMovCom.CodContoAnalitico, 
	                    RMovCom.Commento, RMovCom.CodUnitaBusiness, RMovCom.CodLineaProdotto, RMovCom.CodUnitaMisura,  RMovCom.CodArt, 
                    RMovCom.CodOperaio, RMovCom.CodRuolo, RMovCom.CodMacchina, RMovCom.CodLavInterna, RMovCom.CodLavEsterna, 
                    RMovCom.Ore, RMovCom.CodMerc, RMovCom.CodCausaleAnalitica
                        ";
				if (db == null)
					db = DataDBFactory.DBCreate();

				return db.ExecuteRead<ObservableList<RigaMovimentoAnaliticoComCollegatoEntity>>(sqlCommand, dataParameter);
			}
			#endregion

			#region Crea Coppia Prime Note
			/// <summary>
			/// Fills both heads, then lets the derived class add the lines. The description is set
			/// before CreaRigheContabili because the detailed variant builds counterpart comments
			/// from it. The switch maps each type to (risconti, attivi): active and passive
			/// deferrals give (true, true) and (true, false), active and passive accruals give
			/// (false, true) and (false, false). Any other type adds no lines.
			/// </summary>
			public void CreaCoppiaPrimeNote()
			{
				this.CreaTestePrimeNote();

				switch (this.mTipoRateoRisconto)
				{
					case TipoRateoRisconto.RiscontiAttivi:
						if (this.Entity.TipoContabilizzazione == TipoContabilizzazioneRR.Normale)
							mDescrizioneTipoRateoRisconto = "Risconti Attivi";
						else
							mDescrizioneTipoRateoRisconto = "Anticipi su Costi";
						this.CreaRigheContabili(true, true, this.Entity.Infrannuali);
						break;
					case TipoRateoRisconto.RiscontiPassivi:
						if (this.Entity.TipoContabilizzazione == TipoContabilizzazioneRR.Normale)
							mDescrizioneTipoRateoRisconto = "Risconti Passivi";
						else
							mDescrizioneTipoRateoRisconto = "Anticipi su Ricavi";
						this.CreaRigheContabili(true, false, this.Entity.Infrannuali);
						break;
					case TipoRateoRisconto.RateiAttivi:
						if (this.Entity.TipoContabilizzazione == TipoContabilizzazioneRR.Normale)
							mDescrizioneTipoRateoRisconto = "Ratei Attivi";
						else
							mDescrizioneTipoRateoRisconto = "Posticipi su Ricavi";
						this.CreaRigheContabili(false, true, this.Entity.Infrannuali);
						break;
					case TipoRateoRisconto.RateiPassivi:
						if (this.Entity.TipoContabilizzazione == TipoContabilizzazioneRR.Normale)
							mDescrizioneTipoRateoRisconto = "Ratei Passivi";
						else
							mDescrizioneTipoRateoRisconto = "Posticipi su Costi";
						this.CreaRigheContabili(false, false, this.Entity.Infrannuali);
						break;
				}

				// Cost-centre codes stay on a head only if DettagliCdc ended up set, either by the
				// head setup or by the detailed cost-centre path.
				if (!mEntityChiusura.DettagliCdc)
				{
					mEntityChiusura.CentroDiCosto = string.Empty;
					mEntityChiusura.SottocentroDiCosto = string.Empty;
				}

				if (mEntityApertura != null && !mEntityApertura.DettagliCdc)
				{
					mEntityApertura.CentroDiCosto = string.Empty;
					mEntityApertura.SottocentroDiCosto = string.Empty;
				}
			}

			/// <summary>
			/// Both implementations here post QuotaRestante for risconti and QuotaEsercizio
			/// otherwise, and add a row's analytic pieces before its counterpart line.
			/// </summary>
			protected abstract void CreaRigheContabili(bool risconti, bool attivi, bool infrannuali);
			#endregion

			/// <summary>
			/// Adds one line to the closing note and its mirror to the opening note. A blank
			/// account code adds nothing. That makes the first group-change call of each loop, made
			/// with an empty account and a zero total, a no-op. A counterpart line also binds every
			/// parked (-1) analytic piece of both notes to itself, so analytic pieces must be added
			/// before the counterpart line they belong to.
			/// </summary>
			private void AddRigaContabile(decimal quota,
			String codConto,
			bool attivi,
			String commentoRiga,
			bool contropartita,
			bool generaMovimentoCdc,
			bool generaMovimentoCom,
			SezioneBilancio sezioneBilancio,
			bool contoInfragruppo,
			string codAzienda)
			{
				if (String.IsNullOrWhiteSpace(codConto))
					return;

				PrimaNotaRigaContabileBase rigaChiusura = (PrimaNotaRigaContabileBase)this.mEntityChiusura.GetRigheContabili().CreateRow();
				PrimaNotaRigaContabileBase rigaApertura = (PrimaNotaRigaContabileBase)this.mEntityChiusura.GetRigheContabili().CreateRow();


				this.mEntityChiusura.GetRigheContabili().Add(rigaChiusura);

				if (!Entity.Infrannuali)
					this.mEntityApertura.GetRigheContabili().Add(rigaApertura);

				// A counterpart line goes in avere on the closing note for attivi and in dare
				// otherwise; an accrual/deferral line goes the other way round. The opening line
				// always sits on the side opposite its closing line. Example: quota 250 on an
				// attivi counterpart is avere 250 on the closing note and dare 250 on the opening
				// note.
				if (contropartita)
				{
					if (attivi)
					{
						rigaChiusura.ImportoAvere = quota;
						rigaChiusura.ImportoAvereVB = quota;

						if (!Entity.Infrannuali)
						{
							rigaApertura.ImportoDare = quota;
							rigaApertura.ImportoDareVB = quota;
						}
					}
					else
					{
						rigaChiusura.ImportoDare = quota;
						rigaChiusura.ImportoDareVB = quota;

						if (!Entity.Infrannuali)
						{
							rigaApertura.ImportoAvere = quota;
							rigaApertura.ImportoAvereVB = quota;
						}
					}

					// Parked cost-centre heads are bound to this line, and their rows' percentages
					// are recomputed from the merged amounts.
					if (this.mEntityChiusura.GetMovimentiAnaliticiCDC() != null)
					{
						foreach (TestaMovimentoAnaliticoCdcCollegatoEntity testa in this.mEntityChiusura.GetMovimentiAnaliticiCDC().Master.Where(t => t.IdRigaContabile == -1).ToList())
						{
							testa.IdRigaContabile = rigaChiusura.IdRiga;
							RicalcolaPercentualiRigheCDC(this.mEntityChiusura.GetMovimentiAnaliticiCDC().UnfilteredSlave.Where(a => a.IdRelation == testa.IdRelation).ToList(), testa.MovimentoVB);
						}
					}

					if (this.mEntityApertura != null && this.mEntityApertura.GetMovimentiAnaliticiCDC() != null)
					{
						foreach (TestaMovimentoAnaliticoCdcCollegatoEntity testa in this.mEntityApertura.GetMovimentiAnaliticiCDC().Master.Where(t => t.IdRigaContabile == -1).ToList())
						{
							testa.IdRigaContabile = rigaApertura.IdRiga;
							RicalcolaPercentualiRigheCDC(this.mEntityApertura.GetMovimentiAnaliticiCDC().UnfilteredSlave.Where(a => a.IdRelation == testa.IdRelation).ToList(), testa.MovimentoVB);
						}
					}

					// Detailed cost-centre rows and job rows parked with LinkIdRigaPrimaNota -1
					// are bound the same way. ToList takes the selection before the links change.
					if (this.mEntityChiusura.GetMovimentoAnaliticoCdc() != null)
					{
						foreach (RigaMovimentoAnaliticoCdcCollegatoEntity riga in this.mEntityChiusura.GetMovimentoAnaliticoCdc().Righe.Where(r => r.LinkIdRigaPrimaNota == -1).ToList())
						{
							riga.LinkIdRigaPrimaNota = rigaChiusura.IdRiga;
						}
					}

					if (this.mEntityApertura != null && this.mEntityApertura.GetMovimentoAnaliticoCdc() != null)
					{
						foreach (RigaMovimentoAnaliticoCdcCollegatoEntity riga in this.mEntityApertura.GetMovimentoAnaliticoCdc().Righe.Where(r => r.LinkIdRigaPrimaNota == -1).ToList())
						{
							riga.LinkIdRigaPrimaNota = rigaApertura.IdRiga;
						}
					}

					if (this.mEntityChiusura.GetMovimentoAnaliticoCom() != null)
					{
						foreach (RigaMovimentoAnaliticoComCollegatoEntity riga in this.mEntityChiusura.GetMovimentoAnaliticoCom().Righe.Where(r => r.LinkIdRigaPrimaNota == -1).ToList())
						{
							riga.LinkIdRigaPrimaNota = rigaChiusura.IdRiga;
						}
					}

					if (this.mEntityApertura != null && this.mEntityApertura.GetMovimentoAnaliticoCom() != null)
					{
						foreach (RigaMovimentoAnaliticoComCollegatoEntity riga in this.mEntityApertura.GetMovimentoAnaliticoCom().Righe.Where(r => r.LinkIdRigaPrimaNota == -1).ToList())
						{
							riga.LinkIdRigaPrimaNota = rigaApertura.IdRiga;
						}
					}

				}
				else
				{
					if (attivi)
					{
						rigaChiusura.ImportoDare = quota;
						rigaChiusura.ImportoDareVB = quota;

						if (!Entity.Infrannuali)
						{
							rigaApertura.ImportoAvere = quota;
							rigaApertura.ImportoAvereVB = quota;
						}
					}
					else
					{
						rigaChiusura.ImportoAvere = quota;
						rigaChiusura.ImportoAvereVB = quota;

						if (!Entity.Infrannuali)
						{
							rigaApertura.ImportoDare = quota;
							rigaApertura.ImportoDareVB = quota;
						}
					}
				}

				// Comments are cut to 50 characters.
				rigaChiusura.Commento = (commentoRiga.Length > 50) ? commentoRiga.Substring(0, 50) : commentoRiga;
				rigaChiusura.CodiceConto = codConto;
				rigaChiusura.GeneraMovimentoAnaliticoCom = generaMovimentoCom;
				rigaChiusura.GeneraMovimentoAnaliticoCDC = generaMovimentoCdc;
				rigaChiusura.SezioneBilancio = sezioneBilancio;
				rigaChiusura.CodAzienda = codAzienda;
				rigaChiusura.ContoInfragruppo = contoInfragruppo;
				rigaChiusura.CodiceDivisa = mEntityChiusura.Divisa;
				rigaChiusura.Fixing = mEntityChiusura.Fixing;

				if (!Entity.Infrannuali)
				{
					rigaApertura.Commento = (commentoRiga.Length > 50) ? commentoRiga.Substring(0, 50) : commentoRiga;
					rigaApertura.CodiceConto = codConto;
					rigaApertura.GeneraMovimentoAnaliticoCom = generaMovimentoCom;
					rigaApertura.GeneraMovimentoAnaliticoCDC = generaMovimentoCdc;
					rigaApertura.SezioneBilancio = sezioneBilancio;
					rigaApertura.CodAzienda = codAzienda;
					rigaApertura.ContoInfragruppo = contoInfragruppo;
					rigaApertura.CodiceDivisa = mEntityApertura.Divisa;
					rigaApertura.Fixing = mEntityApertura.Fixing;
				}
			}

			/// <summary>
			/// Counterpart line: carries the row's comment, company and intra-group flag, and binds
			/// the parked analytic pieces.
			/// </summary>
			protected void AddRigaContropartita(decimal quota, String codContoContropartita, bool attivi, String commentoRigaContropartita, bool generaMovimentiCdc, bool generaMovimentoCom, SezioneBilancio sezioneBilancio, bool contoInfragruppo, string codAzienda)
			{
				AddRigaContabile(quota, codContoContropartita, attivi, commentoRigaContropartita, true, generaMovimentiCdc, generaMovimentoCom, sezioneBilancio, contoInfragruppo, codAzienda);
			}


			/// <summary>
			/// Accrual/deferral account line: no comment, no company, never intra-group, and it
			/// binds no analytic pieces.
			/// </summary>
			protected void AddRigaRR(decimal quotaRettifica, String codContoRettifica, bool attivi, bool generaMovimentiCdc, bool generaMovimentoCom, SezioneBilancio sezioneBilancio)
			{
				AddRigaContabile(quotaRettifica, codContoRettifica, attivi, String.Empty, false, generaMovimentiCdc, generaMovimentoCom, sezioneBilancio, false, string.Empty);
			}


			#region Utility
			/// <summary>
			/// Sets each row's Percentuale from its amount over the head total, rounded to two
			/// decimals away from zero. The last row takes the remainder so the rows sum to 100.
			/// Example: three rows of 10 on a total of 30 get 33.33 each, leaving 0.01 that makes
			/// the last 33.34. A zero head total or zero row sum leaves the percentages unchanged.
			/// </summary>
			private void RicalcolaPercentualiRigheCDC(List<RigaMovimentoAnaliticoCdcCollegatoEntity> righeMovimentoAnalitico, decimal totMovimento)
			{
				if (righeMovimentoAnalitico.Sum(r => r.CostoVB + r.RicavoVB) == 0 || totMovimento == 0)
					return;

				decimal totPercentuale = 100;

				foreach (RigaMovimentoAnaliticoCdcCollegatoEntity riga in righeMovimentoAnalitico)
				{
					riga.Percentuale = Math.Round((100 * (riga.CostoVB + riga.RicavoVB) / (totMovimento)), 2, MidpointRounding.AwayFromZero);
					totPercentuale -= riga.Percentuale;
				}

				if (totPercentuale != 0 && righeMovimentoAnalitico.LastOrDefault() != null)
					righeMovimentoAnalitico.LastOrDefault().Percentuale += totPercentuale;
			}

			/// <summary>
			/// True only when the closing note and, if present, the opening note are both
			/// validated.
			/// </summary>
			public bool IsValidated
			{
				get
				{
					return mEntityChiusura.IsValidated && (mEntityApertura == null || mEntityApertura.IsValidated);
				}
			}

			/// <summary>
			/// Collects both engines' check messages. Unless warnings are blocking, a list without
			/// errors is returned empty, so its warnings are dropped.
			/// </summary>
			public MessageList ExecuteCheckEntity()
			{
				MessageList messageList = new MessageList();
				messageList.AddRange(mEngineChiusura.ExecuteCheckEntity());

				if (!Entity.Infrannuali)
					messageList.AddRange(mEngineApertura.ExecuteCheckEntity());

				if (Entity.WarningBloccanti || messageList.HasErrors)
					return messageList;

				return new MessageList();
			}

			/// <summary>
			/// Recalculates both notes' totals; the outer engine calls this before
			/// ExecuteCheckEntity.
			/// </summary>
			public void CalcolaTotali()
			{
				mEntityChiusura.CalcolaTotali();
				if (!Entity.Infrannuali)
					mEntityApertura.CalcolaTotali();
			}

			/// <summary>
			/// Saves both notes on the caller's connection, so they share its transaction.
			/// </summary>
			public void ExecuteUpdate(DataDB db)
			{
				this.mEngineChiusura.ExecuteUpdate(db);
				if (!Entity.Infrannuali)
					this.mEngineApertura.ExecuteUpdate(db);
			}
			#endregion
		}

		/// <summary>
		/// Detailed variant: one counterpart line per source row, with a comment naming the source
		/// document, and one accrual/deferral line per run of rows sharing an RR account.
		/// </summary>
		private class CoppiaPrimeNoteRettificaDettagliate : AbstractCoppiaPrimeNoteRettifica
		{
			FormatInfo mFormatInfo;

			/// <summary>
			/// mHoRotto tells whether the outer engine splits rows into chunks. When it is set,
			/// every posted row is copied into the RigheRottura table, so the contabilizzati insert
			/// reads only this chunk.
			/// </summary>
			bool mHoRotto;

			public CoppiaPrimeNoteRettificaDettagliate(PrimaNotaEngine engineChiusura,
				PrimaNotaEngine engineApertura,
				String itemName,
				Cambio cambioCYTENIA,
				ContabilizzazioneRettificheEntity entity,
				UserContext current,
				MinoTroFactory albeTor,
				TipoRateoRisconto tipoRateoRisconto,
				IEnumerable<RigaRateoRiscontoContabilizzazione> righeDaContabilizzare,
				MovimentiAnaliticiCDCDataLayer movimentiAnaliticiCDCDataLayer,
				MovimentiAnaliticiCDCDettagliDataLayer movimentiAnaliticiCDCDettagliDataLayer,
				MovimentiAnaliticiComDataLayer movimentiAnaliticiComDataLayer, bool hoRotto)
				: base(engineChiusura, engineApertura, itemName, cambioCYTENIA, entity, current, albeTor, tipoRateoRisconto, righeDaContabilizzare,
				movimentiAnaliticiCDCDataLayer, movimentiAnaliticiCDCDettagliDataLayer,
				movimentiAnaliticiComDataLayer)
			{
				mFormatInfo = CurrentUserContext.Data(current);
				mHoRotto = hoRotto;
			}

			/// <summary>
			/// Walks the rows in the order given. A change of RR account flushes the previous
			/// account's total as one line, so rows of one account that are not contiguous produce
			/// separate lines. The connection stays open for the analytic reads and the
			/// RigheRottura inserts.
			/// </summary>
			protected override void CreaRigheContabili(bool risconti, bool attivi, bool infrannuali)
			{
				decimal TotalePerRR = 0; 
				decimal quota;

				String refContoConProtocollo;
				String codContoRR = String.Empty;
				bool generaMovimentiCdcRR = false;
				bool generaMovimentoComRR = false; 
				SezioneBilancio sezioneBilancioRR = SezioneBilancio.Ambo; 
				
				DataDB db = DataDBFactory.DBCreate();
				db.Open();

				foreach (RigaRateoRiscontoContabilizzazione rigaDaContabilizzare in mRigheDaContabilizzare)
				{
					if (codContoRR != rigaDaContabilizzare.CodContoRR)
					{
						// On the first row codContoRR is still empty, so this flush adds nothing.
						AddRigaRR(TotalePerRR, codContoRR, attivi, generaMovimentiCdcRR, generaMovimentoComRR, sezioneBilancioRR);
						generaMovimentiCdcRR = rigaDaContabilizzare.ContoRRGeneraMovimentiCdc;
						generaMovimentoComRR = rigaDaContabilizzare.ContoRRGeneraMovimentoCom;
						sezioneBilancioRR = rigaDaContabilizzare.SezioneBilancioRR;
						codContoRR = rigaDaContabilizzare.CodContoRR;
						TotalePerRR = 0;
					}

					quota = (risconti) ? rigaDaContabilizzare.QuotaRestante : rigaDaContabilizzare.QuotaEsercizio;

					if (Entity.GeneraAnalitica)
					{
						// Every row gets analytic pieces when GeneraAnalitica is set. The detail
						// flag picks the detailed or the head-based cost-centre path, and job
						// movements are always tried.
						if (rigaDaContabilizzare.DettagliCdc)
							AddMovimentoAnaliticoCDCDettagli(rigaDaContabilizzare.IdDoc, rigaDaContabilizzare.IdRigaContabile, rigaDaContabilizzare.ImportoVB, rigaDaContabilizzare.ImportoRigaContabile, quota, risconti, infrannuali, rigaDaContabilizzare.SezioneBilancioContropartita, attivi, db, rigaDaContabilizzare.SegnoRegistrazioneContabile);
						else
							AddMovimentiAnaliticiCdc(rigaDaContabilizzare.IdDoc, rigaDaContabilizzare.IdRigaContabile, rigaDaContabilizzare.ImportoVB, rigaDaContabilizzare.ImportoRigaContabile, quota, risconti, infrannuali, db);

						AddMovimentoAnaliticoCom(rigaDaContabilizzare.IdDoc, rigaDaContabilizzare.IdRigaContabile, rigaDaContabilizzare.ImportoVB, rigaDaContabilizzare.ImportoRigaContabile, quota, risconti, rigaDaContabilizzare.SezioneBilancioContropartita, attivi, db, rigaDaContabilizzare.SegnoRegistrazioneContabile);
					}
					TotalePerRR += quota;

					refContoConProtocollo = SetCommentoRigaContropartita(rigaDaContabilizzare.NumeroDocumento, rigaDaContabilizzare.Protocollo, rigaDaContabilizzare.DataRegistrazionePN, rigaDaContabilizzare.DataDocumento);
					// The counterpart line comes right after the row's analytic pieces and binds
					// them to itself.
					AddRigaContropartita(quota, rigaDaContabilizzare.CodContoContropartita, attivi, refContoConProtocollo, rigaDaContabilizzare.ContoContropartitaGeneraMovimentiCdc, rigaDaContabilizzare.ContoContropartitaGeneraMovimentoCom, rigaDaContabilizzare.SezioneBilancioContropartita, rigaDaContabilizzare.Infragruppo, rigaDaContabilizzare.CodAzienda);

					if (mHoRotto)
						UpdateTabellaAppoggio(db, rigaDaContabilizzare);
				}
				AddRigaRR(TotalePerRR, codContoRR, attivi, generaMovimentiCdcRR, generaMovimentoComRR, sezioneBilancioRR);
				db.Close();
			}

		

			/// <summary>
			/// Inserts this row into the RigheRottura temp table. ContabilizzaConDettaglio empties
			/// that table before each chunk.
			/// </summary>
			private void UpdateTabellaAppoggio(DataDB db, RigaRateoRiscontoContabilizzazione rigaDaContabilizzare)
			{
				StringBuilder sqlCommand = new StringBuilder();

				sqlCommand.AppendFormat("INSERT INTO {0} (IdRateoRisconto, QuotaEsercizio, NrGiorniEsercizio, QuotaRestante, NrGiorniRestanti, TipoRateoRisconto, RigaManuale, ANADettaglio, CausaleAnaCommessaCollegata) ", Entity.RigheRottura.TableName);
				sqlCommand.Append("VALUES (@IdRateoRisconto, @QuotaEsercizio, @NrGiorniEsercizio, @QuotaRestante, @NrGiorniRestanti, @TipoRateoRisconto, @RigaManuale, @DettaglioCdc, @CausaleAnaCommessaCollegata)");

				DataParameters dataParameters = new DataParameters();
				dataParameters.Add(new DataParameter("@IdRateoRisconto", DataType.Int, rigaDaContabilizzare.IdRateoRisconto));
				dataParameters.Add(new DataParameter("@QuotaEsercizio", DataType.Complex, rigaDaContabilizzare.QuotaEsercizio));
				dataParameters.Add(new DataParameter("@NrGiorniEsercizio", DataType.Int, rigaDaContabilizzare.NrGiorniEsercizio));
				dataParameters.Add(new DataParameter("@QuotaRestante", DataType.Complex, rigaDaContabilizzare.QuotaRestante));
				dataParameters.Add(new DataParameter("@NrGiorniRestanti", DataType.Int, rigaDaContabilizzare.NrGiorniRestanti));
				dataParameters.Add(new DataParameter("@TipoRateoRisconto", DataType.Int, (int)rigaDaContabilizzare.TipoRateoRisconto));
				dataParameters.Add(new DataParameter("@RigaManuale", DataType.Boolean, rigaDaContabilizzare.RigaManuale));
				dataParameters.Add(new DataParameter("@DettaglioCdc", DataType.Boolean, rigaDaContabilizzare.DettagliCdc));
				dataParameters.Add(new DataParameter("@CausaleAnaCommessaCollegata", DataType.String, rigaDaContabilizzare.CausaleANACommessaCollegata));

				db.ExecuteCommand(sqlCommand.ToString(), dataParameters);
			}

			/// <summary>
			/// Builds "&lt;description&gt; Doc. n", or "Prot. n" when there is no document number.
			/// It appends the document date, or else the registration date, only while the text is
			/// at most 36 or 38 characters long. AddRigaContabile still cuts the result to 50.
			/// </summary>
			private string SetCommentoRigaContropartita(string numeroDocumento, int protocollo, DateTime dataRegistrazione, DateTime dataDocumento)
			{
				string commentoRigaContropartita = mDescrizioneTipoRateoRisconto;
				if (!String.IsNullOrEmpty(numeroDocumento))
				{
					commentoRigaContropartita += " Doc. " + numeroDocumento;
				}
				else
				{
					commentoRigaContropartita += " Prot. " + protocollo.ToString();
				}
				if (!dataDocumento.IsNullDate() && commentoRigaContropartita.Length <= 36)
				{
					commentoRigaContropartita += " del " + dataDocumento.ToString(mFormatInfo);
				}
				else if (commentoRigaContropartita.Length <= 38)
				{
					commentoRigaContropartita += " reg. il " + dataRegistrazione.ToString(mFormatInfo);
				}

				return String.Format(commentoRigaContropartita);
			}
		}

		/// <summary>
		/// Grouped variant: one counterpart line per counterpart account and company, and one
		/// accrual/deferral line per run of rows with the same RR account.
		/// </summary>
		private class CoppiaPrimeNoteRettificaAccorpate : AbstractCoppiaPrimeNoteRettifica
		{
			public CoppiaPrimeNoteRettificaAccorpate(PrimaNotaEngine engineChiusura,
				PrimaNotaEngine engineApertura,
				String itemName,
				Cambio cambioCYTENIA,
				ContabilizzazioneRettificheEntity entity,
				UserContext current,
				MinoTroFactory albeTor,
				TipoRateoRisconto tipoRateoRisconto,
				IEnumerable<RigaRateoRiscontoContabilizzazione> righeDaContabilizzare,
				MovimentiAnaliticiCDCDataLayer movimentiAnaliticiCDCDataLayer,
				MovimentiAnaliticiCDCDettagliDataLayer movimentiAnaliticiCDCDettagliDataLayer,
				MovimentiAnaliticiComDataLayer movimentiAnaliticiComDataLayer)
				: base(engineChiusura, engineApertura, itemName, cambioCYTENIA, entity, current, albeTor, tipoRateoRisconto, righeDaContabilizzare,
				movimentiAnaliticiCDCDataLayer, movimentiAnaliticiCDCDettagliDataLayer,
				movimentiAnaliticiComDataLayer)
			{
			}

			/// <summary>
			/// Rows are sorted by counterpart account concatenated with company code, so each group
			/// is contiguous. RR runs follow this order, so an RR account spread across counterpart
			/// groups gets one line per run.
			/// </summary>
			protected override void CreaRigheContabili(bool risconti, bool attivi, bool infrannuali)
			{
				decimal TotalePerContropartita = 0;

				String codContoContropartita = String.Empty;
				bool generaMovimentiCdcContropartita = false;
				bool generaMovimentoComContropartita = false;
				SezioneBilancio sezioneBilancioContropartita = SezioneBilancio.Ambo;
				String codAzienda = String.Empty;

				String codContoRR = String.Empty;
				bool generaMovimentiCdcRR = false;
				bool generaMovimentoComRR = false;
				SezioneBilancio sezioneBilancioRR = SezioneBilancio.Ambo;
				decimal TotalePerRR = 0;
				decimal quota;
				bool infragruppo = false;

				DataDB db = DataDBFactory.DBCreate();
				db.Open();

				var token = Logger.StartTime("InizioLoopRigheContabili");
				foreach (RigaRateoRiscontoContabilizzazione rigaDaContabilizzare in mRigheDaContabilizzare.OrderBy(a => a.CodContoContropartita + a.CodAzienda))
				{
					if (codContoContropartita != rigaDaContabilizzare.CodContoContropartita ||
						codAzienda != rigaDaContabilizzare.CodAzienda)
					{
						// A change of counterpart account or company flushes the previous group.
						// This happens before the current row's analytic pieces are added, so the
						// parked pieces bound here all came from the group being closed.
						AddRigaContropartita(TotalePerContropartita, codContoContropartita, attivi, string.Empty, generaMovimentiCdcContropartita, generaMovimentoComContropartita, sezioneBilancioContropartita, infragruppo, codAzienda);
						generaMovimentiCdcContropartita = rigaDaContabilizzare.ContoContropartitaGeneraMovimentiCdc;
						generaMovimentoComContropartita = rigaDaContabilizzare.ContoContropartitaGeneraMovimentoCom;
						sezioneBilancioContropartita = rigaDaContabilizzare.SezioneBilancioContropartita;
						codContoContropartita = rigaDaContabilizzare.CodContoContropartita;
						infragruppo = rigaDaContabilizzare.Infragruppo;
						TotalePerContropartita = 0;
						codAzienda = rigaDaContabilizzare.CodAzienda;
					}

					// RR accounts flush on their own, independently of counterpart groups.
					if (codContoRR != rigaDaContabilizzare.CodContoRR)
					{
						AddRigaRR(TotalePerRR, codContoRR, attivi, generaMovimentiCdcRR, generaMovimentoComRR, sezioneBilancioRR);
						generaMovimentiCdcRR = rigaDaContabilizzare.ContoRRGeneraMovimentiCdc;
						generaMovimentoComRR = rigaDaContabilizzare.ContoRRGeneraMovimentoCom; 
						sezioneBilancioRR = rigaDaContabilizzare.SezioneBilancioRR;
						codContoRR = rigaDaContabilizzare.CodContoRR;
						TotalePerRR = 0;
					}

					quota = (risconti) ? rigaDaContabilizzare.QuotaRestante : rigaDaContabilizzare.QuotaEsercizio;

					if (Entity.GeneraAnalitica)
					{
						// Analytic pieces are copied only for rows with a linked analytic causale
						// whose counterpart account generates cost-centre or job movements.
						if (!String.IsNullOrEmpty(rigaDaContabilizzare.CausaleANACommessaCollegata) && (rigaDaContabilizzare.ContoContropartitaGeneraMovimentiCdc || rigaDaContabilizzare.ContoContropartitaGeneraMovimentoCom))
						{
							if (rigaDaContabilizzare.DettagliCdc)
								AddMovimentoAnaliticoCDCDettagli(rigaDaContabilizzare.IdDoc, rigaDaContabilizzare.IdRigaContabile, rigaDaContabilizzare.ImportoVB, rigaDaContabilizzare.ImportoRigaContabile, quota, risconti, infrannuali, rigaDaContabilizzare.SezioneBilancioContropartita, attivi, db, rigaDaContabilizzare.SegnoRegistrazioneContabile);
							else
								AddMovimentiAnaliticiCdc(rigaDaContabilizzare.IdDoc, rigaDaContabilizzare.IdRigaContabile, rigaDaContabilizzare.ImportoVB, rigaDaContabilizzare.ImportoRigaContabile, quota, risconti, infrannuali, db);

							AddMovimentoAnaliticoCom(rigaDaContabilizzare.IdDoc, rigaDaContabilizzare.IdRigaContabile, rigaDaContabilizzare.ImportoVB, rigaDaContabilizzare.ImportoRigaContabile, quota, risconti, rigaDaContabilizzare.SezioneBilancioContropartita, attivi, db, rigaDaContabilizzare.SegnoRegistrazioneContabile);
						}
					}
					TotalePerContropartita += quota;
					TotalePerRR += quota;
				}

				// Final flushes for the last counterpart group and the last RR run.
				AddRigaContropartita(TotalePerContropartita, codContoContropartita, attivi, string.Empty, generaMovimentiCdcContropartita, generaMovimentoComContropartita, sezioneBilancioContropartita, infragruppo, codAzienda);
				AddRigaRR(TotalePerRR, codContoRR, attivi, generaMovimentiCdcRR, generaMovimentoComRR, sezioneBilancioRR);
				Logger.StopTime(token);
				db.Close();
			}
		}
	}
}
