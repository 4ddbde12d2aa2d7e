/*
 * Builds the parameter objects that the due-date, Intrastat, black-list and row-detail services
 * consume, filling each one from this document's header, totals and rows. It also adds note rows
 * to the document's row collection, either from a note list or from multi-line text. Those methods
 * return a row counter that the caller passes back on the next call. It converts rows for the edit
 * window and keeps each row's accrual/deferral start date, end date and day count in step after
 * one of them is edited. Every method reads or changes the entity's own state, with rows reached
 * through GetRigheDocumento.
 */
using System;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Scadenziario;

using System.Linq;

namespace Pellarex.Operativi
{
    public abstract partial class DocumentoOperativoEntity : DocumentoCommonEntity
    {
        #region Metodi pubblici

        /// <summary>
        /// Fills the opening due-date parameters. When rileggiScadenze is true, both the instalment
        /// rows and the zero instalment are regenerated, whatever manual edits exist. The
        /// counterpart comes from TipologiaControparte and IdAnagrafica, while the document
        /// reference is the linked-entity pair.
        /// </summary>
        public virtual ParametriScadenzeApertura GeneraParametriScadenzeApertura(bool rileggiScadenze)
        {
            var parametriScadenze = new ParametriScadenzeApertura();
            parametriScadenze.TipoAnagrafica = TipologiaControparte;
            parametriScadenze.IdAnagrafica = IdAnagrafica;
            //idDocumento, idRiga e idScadenza, se chiamato dall'importazione intrastat passo il documento entita'collegate
            parametriScadenze.IdDocumento = IdDocumentoEntitaCollegate;
            parametriScadenze.TipoDocumento = TipoDocumentoEntitaCollegate;
            // The row id is fixed at 1 here and in GeneraParametriScadenzeChiusura.
            parametriScadenze.IdRiga = 1;
            parametriScadenze.IdScadenza = IdScadenza;
            parametriScadenze.IdBancaCliente = BancaCliFor;
            parametriScadenze.IdBancaDitta = BancaDitta;
            // The ledger side depends on document family and type; see GetSezioneContabile.
            TipoSezioneContabile sezioneContabile = GetSezioneContabile();
            parametriScadenze.SezioneContabile = sezioneContabile;
            parametriScadenze.CodiceValutaDoc = ValutaDocumento.Divisa;
            parametriScadenze.Partita = Partita;
            parametriScadenze.NumeroDocumento = NumeroDocumento;
            parametriScadenze.CodicePagamento = CondizionePagamento;
            // The automatic annotation is built from the document type, accounting causal, both
            // dates and the document number.
            parametriScadenze.AnnotazioneAutomatica = UtilityScadenze.GeneraAnnotazioneAutomatica(this.TipoDocumento, ProprietaEDI.CausaleContabile, DataDocumento, DataRegistrazione, NumeroDocumento);
            // A null document date falls back to the registration date; the closing parameters
            // apply the same fallback.
            parametriScadenze.DataDocumento = DBHelper.IsNullDate(DataDocumento) ? DataRegistrazione : DataDocumento;

            //La data di inizio viene presa dalla data manuale di calcolo scadenze, ma se vuota, nei documenti di trasporto 
            //si guardano le date di presunta consegna, poi la data documento e infine la data di registrazione.
            DateTime dataTemp = DBHelper.NullDateValue;
            // Each later step replaces dataTemp only while it is still null, so the earliest
            // non-null source wins. For example, a DDT with no manual date, no confirmed delivery
            // and a requested delivery date starts its due dates on the requested date, even when
            // a document date exists.
            dataTemp = DataManualeCalcoloScadenze;

            // Only the two transport-document types consult delivery dates; every other type goes
            // straight from the manual date to the document date.
            if (this.TipoDocumento == Pellarex.Enum.TipologiaDocumento.DDT ||
            this.TipoDocumento == Pellarex.Enum.TipologiaDocumento.DdTP
            )
            {
                if (DBHelper.IsNullDate(dataTemp))
                {
                    dataTemp = DataPresConsConfermata;
                }
                if (DBHelper.IsNullDate(dataTemp))
                {
                    dataTemp = DataPresConsRichiesta;
                }
            }
            if (DBHelper.IsNullDate(dataTemp))
            {
                dataTemp = DataDocumento;
            }
            if (DBHelper.IsNullDate(dataTemp))
            {
                dataTemp = DataRegistrazione;
            }

            parametriScadenze.DataInizioScadenze = dataTemp;
            parametriScadenze.AggiornaBancaScadenzeAnagrafica = AggiornaBancaScadenzeAnagrafica;
            parametriScadenze.AggiornaBancaScadenzeDitta = AggiornaBancaScadenzeDitta;
            // For passive-cycle Intrastat documents, Totale is set to the amount to pay and
            // Imposta to zero, so the VAT summary is not read. In every other case, totals and tax
            // come from CastellettoIvaEDI.
            if (this.TipoFamiglia == Pellarex.Enum.TipoFamigliaDocumento.CicloPassivo && Intrastat)
            {
                parametriScadenze.Totale = TotaleDaPagare;
                parametriScadenze.TotaleVB = TotaleDaPagareVB;
                parametriScadenze.TotaleDaPagare = TotaleDaPagare;
                parametriScadenze.TotaleDaPagareVB = TotaleDaPagareVB;
                parametriScadenze.Imposta = 0;
            }
            else
            {
                parametriScadenze.Totale = CastellettoIvaEDI.Totale;
                parametriScadenze.TotaleVB = CastellettoIvaEDI.TotaleVB;
                parametriScadenze.TotaleDaPagare = TotaleDaPagare;
                parametriScadenze.TotaleDaPagareVB = TotaleDaPagareVB;
                parametriScadenze.Imposta = CastellettoIvaEDI.TotaleImposta;
            }
            // OnlyBrowsing is true when the card's entity state is None.
            parametriScadenze.OnlyBrowsing = base.EntityState == CardEntityState.None;
            parametriScadenze.CambioEDI = CambioDocumentoEDI;
            parametriScadenze.NumeroDocModificato = base.NumeroDocumentoModificato;

            // Decision table for regeneration. When rileggiScadenze is true, rows and the zero
            // instalment are both regenerated. Otherwise, if the schedule was entered manually,
            // was modified or has instalments in a distinta: with no linked instalment type, the
            // rows are kept and only the zero instalment is regenerated; with a linked type,
            // neither is regenerated. If none of those flags is set, both are regenerated.
            if (rileggiScadenze)
            {
                parametriScadenze.RigeneraRighe = true;
                parametriScadenze.RigeneraRataZero = true;
            }
            else
            {
                if (ScadenzeManuali || ScadenzeModificate || EsistonoScadenzeInDistinta)
                {
                    if (TipoScadenzaCollegata == TipoRata.Nessuna)
                    {
                        parametriScadenze.RigeneraRighe = false;
                        parametriScadenze.RigeneraRataZero = true;
                        // RigheScadenze is assigned only in this branch; every other path leaves
                        // it as the new object holds it.
                        parametriScadenze.RigheScadenze = ScadenzeApertura;
                    }
                    else
                    {
                        parametriScadenze.RigeneraRighe = false;
                        parametriScadenze.RigeneraRataZero = false;
                    }
                }
                else
                {
                    parametriScadenze.RigeneraRighe = true;
                    parametriScadenze.RigeneraRataZero = true;
                }
            }
            parametriScadenze.DocumentoChiamante = TipoDocumento;
            // Split-payment tax is the document tax minus the gap between gift total and gift
            // taxable. For example, tax 220, gift total 122 and gift taxable 100 give 220 - 22 =
            // 198. The VB line below repeats the formula on the VB amounts.
            parametriScadenze.TotalaImpostaSplit =
                TotaleImposta - (TotaleOmaggi - TotaleImponibileOmaggi);
            parametriScadenze.TotalaImpostaSplitVB =
                TotaleImpostaVB - (TotaleOmaggiVB - TotaleImponibileOmaggiVB);
            parametriScadenze.DataRegistrazione = DataRegistrazione;
            parametriScadenze.CausaleContabile = ProprietaEDI.CausaleContabile;
            // The single-instalment authorization threshold and the past-due authorization flag
            // are copied only when the authorization module is licensed; otherwise they keep their
            // default values.
            if (LicenseHelper.IsEnabled(ModuliGestionali.AutorizzazioneScadenze))
            {
                parametriScadenze.SogliaAutorizzazioneSingolaRata = SogliaAutorizzazioneSingolaRata;
                parametriScadenze.IsScadenzePregresseAutorizzazioni = IsScadenzePregresseAutorizzazioni;
            }
            // True when the sum of down payment, rebate and gift total is nonzero. For example, a
            // down payment of 100 with the other two at 0 gives true.
            parametriScadenze.AccontoAbbuonoOmaggio =
                (Acconto + Abbuono + TotaleOmaggi) != 0;
            return parametriScadenze;
        }

        /// <summary>
        /// In the active cycle, the two credit-note types go to Avere and every other type to Dare.
        /// In any other family, the two credit types listed go to Dare and the rest to Avere. Every
        /// path assigns the side, so the DareAvere starting value is never returned.
        /// </summary>
        private TipoSezioneContabile GetSezioneContabile()
        {
            TipoSezioneContabile sezioneContabile = TipoSezioneContabile.DareAvere;
            if (this.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
            {
                if (this.TipoDocumento == TipologiaDocumento.NotaDiCreditoEmessa || this.TipoDocumento == TipologiaDocumento.NotaDiAccreditoPC)
                {
                    sezioneContabile = TipoSezioneContabile.Avere;
                }
                else
                {
                    sezioneContabile = TipoSezioneContabile.Dare;
                }
            }
            else
            {
                if (this.TipoDocumento == TipologiaDocumento.NotaDiAccreditoP || this.TipoDocumento == TipologiaDocumento.NotaDiAccreditoPCP)
                {
                    sezioneContabile = TipoSezioneContabile.Dare;
                }
                else
                {
                    sezioneContabile = TipoSezioneContabile.Avere;
                }
            }
            return sezioneContabile;
        }

        /// <summary>
        /// Closing parameters use the same counterpart, linked-document reference, row id 1 and
        /// date fallback as the opening ones. RigheChiusura is a list built from ScadenzeChiusura
        /// with ToList, while ScadenzeApertura is passed as it stands. SoloChiusure is true when
        /// the entity state is None, and Causale is left as an empty string.
        /// </summary>
        public virtual ParametriScadenzeChiusura GeneraParametriScadenzeChiusura()
        {
            return new ParametriScadenzeChiusura
            {
                CambioEDI = CambioDocumentoEDI,
                TotaleDaPagare = TotaleDaPagare,
                DataDocumento = DBHelper.IsNullDate(DataDocumento) ? DataRegistrazione : DataDocumento,
                IdScadenza = IdScadenza,
                IdAnagrafica = IdAnagrafica,
                TipoAnagrafica = TipologiaControparte,
                IdRiga = 1,
                Causale = string.Empty,
                TipoDocumento = TipoDocumentoEntitaCollegate,
                IdDocumento = IdDocumentoEntitaCollegate,
                RigheChiusura = ScadenzeChiusura.ToList(),
                SoloChiusure = base.EntityState == CardEntityState.None,
                Divisa = Divisa,
                ScadenzeApertura = ScadenzeApertura,
                CodiceConto = ContoClienteFornitore,
                ConsideraProvvisorie = this.ConsideraProvvisorie
            };
        }

        /// <summary>
        /// Builds Intrastat generation parameters. An existing Intrastat header is reused together
        /// with its id; without one, a new empty header is used with id 0.
        /// </summary>
        public Pellarex.Intrastat.ParametriGenerazioneIntrastat GeneraParametriIntrastat()
        {
            var parametriIntrastat = new Pellarex.Intrastat.ParametriGenerazioneIntrastat();
            //testa nella testata, usata solo se faccio registrazione documento da maschera intrastat
            if (TestaIntrastat != null)
            {
                parametriIntrastat.TestaIntrastat = TestaIntrastat;
                parametriIntrastat.IdIntrastat = TestaIntrastat.IdIntrastat;
            }
            else
            {
                parametriIntrastat.TestaIntrastat = new Pellarex.Intrastat.TestaIntrastat();
                parametriIntrastat.IdIntrastat = 0;
            }
            // Active-cycle documents always take the registration year. Other families take it
            // only when the CompetenzaIntrastatDaDataRegistrazione setting is on, and the document
            // date's year otherwise. So a document dated in one year and registered in the next
            // lands in different years depending on that setting.
            if (this.TipoFamiglia == Pellarex.Enum.TipoFamigliaDocumento.CicloAttivo)
            {
                parametriIntrastat.Anno = DataRegistrazione.Year;
            }
            else
            {
                if (this.Impostazioni.CompetenzaIntrastatDaDataRegistrazione)
                {
                    parametriIntrastat.Anno = DataRegistrazione.Year;
                }
                else
                {
                    parametriIntrastat.Anno = DataDocumento.Year;
                }
            }

            parametriIntrastat.OnlyBrowsing = this.EntityState == CardEntityState.None;
            parametriIntrastat.TipoDocumento = TipoDocumentoEntitaCollegate;
            parametriIntrastat.IdDocumento = IdDocumentoEntitaCollegate;
            // The generating and calling document are both this document's own type and id, while
            // TipoDocumento and IdDocumento above carry the linked-entity pair.
            parametriIntrastat.TipoDocumentoGenerante = this.TipoDocumento;
            parametriIntrastat.IdDocumentoGenerante = IdDocumento;
            parametriIntrastat.TipoDocumentoChiamante = this.TipoDocumento;
            parametriIntrastat.IdDocumentoChiamante = IdDocumento;
            parametriIntrastat.CambioDocumento = CambioDocumentoEDI;
            parametriIntrastat.CausaleIntrastat = CausaleIntrastat;
            parametriIntrastat.DataRegistrazione = DataRegistrazione;
            parametriIntrastat.Divisa = Divisa;
            parametriIntrastat.IdAnagrafica = IdAnagrafica;
            parametriIntrastat.NoIntraBis = NoIntraBis;
            parametriIntrastat.NoIntraQuater = NoIntraQuater;
            // The number and date come from the Intrastat header only for Intrastat
            // purchase-register documents whose header exists and has a nonzero year; every other
            // case uses this document's number and date.
            if (this.TipoRegistro == TipoRegistro.Acquisti && this.Intrastat && TestaIntrastat != null && TestaIntrastat.Anno != 0)
            {
                parametriIntrastat.NumeroDocumento = TestaIntrastat.NumeroDocumento;
                parametriIntrastat.DataDocumento = TestaIntrastat.DataDocumento;
            }
            else
            {
                parametriIntrastat.NumeroDocumento = NumeroDocumento;
                parametriIntrastat.DataDocumento = DataDocumento;
            }

            // The delivery expenses and the total are both taken as VB amounts.
            parametriIntrastat.SpeseConsegna = CodaDocumento.SpeseSpedizioneVB;
            parametriIntrastat.TipoAnagrafica = TipologiaControparte;
            parametriIntrastat.TipoRegistro = this.TipoRegistro;
            parametriIntrastat.Totale = TotaleDocumentoVB;

            List<Pellarex.Intrastat.ParametriGenerazioneIntrastatRiga> righeDocumentoCollegato = new List<Pellarex.Intrastat.ParametriGenerazioneIntrastatRiga>();
            Pellarex.Intrastat.ParametriGenerazioneIntrastatRiga riga;

            // Rows of type Nessuno and Nota are skipped. Rows flagged NonGenerareDatiIntrastat are
            // still included, both in RigheDocumento (the flag is copied onto them) and in the
            // TotaleRighe sum below.
            var righeDocumentoIntrastat = GetRigheDocumento<RigaDocumentoOperativo>().
                Where(r => r.TipoRiga != TipoRigaDocumento.Nessuno && r.TipoRiga != TipoRigaDocumento.Nota);

            foreach (RigaDocumentoOperativo rigaDoc in righeDocumentoIntrastat)
            {
                riga = new Pellarex.Intrastat.ParametriGenerazioneIntrastatRiga();
                riga.Articolo = rigaDoc.Articolo;
                riga.IdRiga = rigaDoc.IdRiga;
                riga.ImportoNettoRiga = rigaDoc.ImportoNettoRiga;
                riga.ImportoNettoRigaVB = rigaDoc.ImportoNettoRigaVB;
                riga.QuantitaBase = rigaDoc.QuantitaBase;
                riga.TipoRiga = rigaDoc.TipoRiga;
                riga.PesoNetto = rigaDoc.PesoNetto;
                riga.NonGenerareDatiIntrastat = rigaDoc.NonGenerareDatiIntrastat;
                righeDocumentoCollegato.Add(riga);
            }
            // TotaleRighe re-enumerates the same filtered query, so it adds up ImportoNettoRigaVB
            // over exactly the rows copied above.
            parametriIntrastat.TotaleRighe = righeDocumentoIntrastat.Sum(a => a.ImportoNettoRigaVB);
            parametriIntrastat.RigheDocumento = righeDocumentoCollegato;
            return parametriIntrastat;
        }

        /// <summary>
        /// Builds black-list parameters. A registered document is reported through its prima nota
        /// id and type, provisional or definitive according to Provvisoria; an unregistered one
        /// uses its own id and type. SegnoIVA is always Positivo.
        /// </summary>
        public ParametriGenerazioneBlackList GeneraParametriBlackList(List<AliquotaIva> aliquoteIvaEscluse)
        {
            var parametriBlackList = new ParametriGenerazioneBlackList();
            parametriBlackList.IdDocumento = Registrato ? IdPrimaNota : IdDocumento;
            parametriBlackList.DataRegistrazione = DataRegistrazione;
            parametriBlackList.SegnoIVA = Segno.Positivo;
            parametriBlackList.TipoDocumento = Registrato ?
                (Provvisoria ? TipologiaDocumento.PrimaNotaProvvisoria : TipologiaDocumento.PrimaNotaDefinitiva) :
                TipoDocumento;
            parametriBlackList.TipoRegistro = TipoRegistro;
            parametriBlackList.CodCausale = ProprietaEDI.CausaleContabile;
            parametriBlackList.datiFiscalitaAgevolata = DatiFiscalitaAgevolata;
            parametriBlackList.IdAnagrafica = IdAnagrafica;

            // In acquisti occorre calcolare gli imponibili considerando tutte le righe in quanto i soli castellettisti che
            // hanno le aliquote oggetto delle esclusioni sono stati veicolati su tali righe che escludiamo da tale count,
            // mentre nelle vendite si devono escludere le righe articolo e servizio in quanto occorre comunque considerare 
            // i castellettisti di trasporto e sconto cassa che a volte sono forzati su righe diverse da quelle articolo e 
            // servizio
            // 2014-06-103: occorre ragionare in termini di operazioni attive e op passive 
            parametriBlackList.OperazionePassiva = TipoRegistro == TipoRegistro.Acquisti || (TipoRegistro == TipoRegistro.Vendite && TipologiaAnagrafica == TipoAnagrafica.Fornitore/*Operazioni di self billing*/);

            // Only active operations get these two excluded taxable totals; for passive ones both
            // properties stay unset. Join yields one pair per matching rate entry, so an Iva code
            // listed twice in aliquoteIvaEscluse counts its rows twice.
            if (!parametriBlackList.OperazionePassiva)
            {
                //solo per le operazioni attive
                IEnumerable<RigaDocumentoOperativo> righeBeniEscluse = GetRigheDocumento<RigaDocumentoOperativo>().
                        Cast<RigaDocumentoOperativo>().
                        Join(aliquoteIvaEscluse, (riga =>
                        {
                            return riga.Iva;
                        })
                        , (b => { return b.Iva; })
                        , ((riga, b) =>
                        {
                            return new
                            {
                                riga
                            , b
                            }
                            ;
                        })).
                       Where(a => a.riga.TipoRiga == TipoRigaDocumento.Articolo || a.riga.TipoRiga == TipoRigaDocumento.Omaggio).
                       Select(a => a.riga);
                // For example, an Articolo row of 100 and an Omaggio row of 20 at excluded rates,
                // plus an Articolo row of 50 at another rate, give 120.
                parametriBlackList.ImponibileRigheBeniEscluse = righeBeniEscluse.ToList().Sum(a => a.ImponibileVB);

                // The same join as above, filtered on Servizio rows, gives the excluded services
                // total.
                IEnumerable<RigaDocumentoOperativo> righeServiziEscluse = GetRigheDocumento<RigaDocumentoOperativo>().
                        Cast<RigaDocumentoOperativo>().
                        Join(aliquoteIvaEscluse, (riga =>
                        {
                            return riga.Iva;
                        })
                        , (b => { return b.Iva; })
                        , ((riga, b) =>
                        {
                            return new
                            {
                                riga
                            , b
                            }
                            ;
                        })).
                       Where(a => a.riga.TipoRiga == TipoRigaDocumento.Servizio || a.riga.TipoRiga == TipoRigaDocumento.Servizio).
                       Select(a => a.riga);
                parametriBlackList.ImponibileRigheServiziEscluse = righeServiziEscluse.ToList().Sum(a => a.ImponibileVB); ;
            }

            // Every VAT summary line becomes one black-list row with its Iva code, VB taxable and
            // VB tax, whether the operation is active or passive.
            var righe = from castelletto in CastellettoIvaEDI.Castelletto.Cast<RigaCastelletto>()
                        select new ParametriGenerazioneBLRiga()
                        {
                            CodIva = castelletto.Iva,
                            ImponibileVB = castelletto.ImponibileVB,
                            ImpostaVB = castelletto.ImpostaVB
                        };
            parametriBlackList.RigheDocumento = righe.ToList();
            return parametriBlackList;
        }

        /// <summary>
        /// Extends the base detail parameters. The explicit cast throws InvalidCastException for a
        /// row that is not a RigaDocumentoOperativo. The confirmed delivery date is preferred over
        /// the requested one; when both are null, the base value is kept.
        /// </summary>
        public override ParametriDettagli GeneraParametriDettagli(RigaDocumentoBase rigaDocumentoBase, bool fromImportazione)
        {
            ParametriDettagli parametriDettagli = base.GeneraParametriDettagli(rigaDocumentoBase, fromImportazione);

            RigaDocumentoOperativo rigaDocumentoOperativo = (RigaDocumentoOperativo)rigaDocumentoBase;
            if (!DBHelper.IsNullDate(rigaDocumentoOperativo.DataPresConsegnaConfermata))
            {
                parametriDettagli.DataPresuntaConsegna = rigaDocumentoOperativo.DataPresConsegnaConfermata;
            }
            else if (!DBHelper.IsNullDate(rigaDocumentoOperativo.DataPresConsegnaRichiesta))
            {
                parametriDettagli.DataPresuntaConsegna = rigaDocumentoOperativo.DataPresConsegnaRichiesta;
            }

            // An accompanying document forces movement details to be mandatory and turns on
            // automatic loading and unloading; otherwise the base values stand.
            if (this.Accompagnatoria)
            {
                parametriDettagli.DettagliMovimentazioneObbligatori = true;
                parametriDettagli.CaricaDettagliAutomatici = true;
                parametriDettagli.ScaricaDettagliAutomatici = true;
            }

            return parametriDettagli;
        }

        /// <summary>
        /// Genera le righe documento convertite per l'utilizzo nella finestra di modifica 
        /// </summary>
        /// <returns>ObservableList<RigaDocumentoModifica></returns>
        public ObservableList<RigaDocumentoModifica> GeneraRigheDocumentoPerModifica()
        {
            ObservableList<RigaDocumentoModifica> result = new ObservableList<RigaDocumentoModifica>();
            foreach (RigaDocumentoOperativo t in GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.TipoRiga != TipoRigaDocumento.Nota))
            {
                RigaDocumentoModifica row = new RigaDocumentoModifica();
                EntityMapper.Copy(t, row);
                result.Add(row);
            }
            return result;
        }

        /// <summary>
        /// Adds one Nota row per note, linked to idRiga, and returns the updated counter. With
        /// counter 0, the notes go at positions 1, 2, 3 in order and 0 is returned. With any other
        /// counter, both branches pass counter+1 and keep the increment; for example, counter 5
        /// with two notes places them at 6 and 7 and returns 7.
        /// </summary>
        public Int32 InserisciNote(List<Pellarex.Common.Nota> note, bool nonStampareNoteEsplose, Int32 numeroRigaCorrente, Int32 idRiga)
        {
            RigaDocumentoOperativo riga = null;
            for (int i = 0; i <= note.Count - 1; i++)
            {
                // The new row is created by the collection and added at its position first; its
                // note properties are set only after the Add call.
                riga = (RigaDocumentoOperativo)GetRigheDocumento<RigaDocumentoOperativo>().CreateRow();
                if (GetRigheDocumento<RigaDocumentoOperativo>().Count() == 0 || GetRigheDocumento<RigaDocumentoOperativo>().Count() <= numeroRigaCorrente || numeroRigaCorrente == 0)
                {
                    if (numeroRigaCorrente == 0)
                    {
                        GetRigheDocumento<RigaDocumentoOperativo>().Add(riga, i + 1);
                    }
                    else
                    {
                        GetRigheDocumento<RigaDocumentoOperativo>().Add(riga, numeroRigaCorrente = numeroRigaCorrente + 1);
                    }
                }
                else
                {
                    GetRigheDocumento<RigaDocumentoOperativo>().Add(riga, numeroRigaCorrente = numeroRigaCorrente + 1);
                }

                riga.TipoRiga = TipoRigaDocumento.Nota;
                riga.Descrizione = note[i].Descrizione;
                riga.RigaChiusa = false;
                riga.RigaChiusaManuale = false;
                riga.RigaCollegata = idRiga;
                //note di descrizione articolo non sono soggette all'impostazione di stampa note esplose
                if (note[i].NotaDiDescrizioneArticolo)
                {
                    riga.NonStampa = false;
                }
                else
                {
                    riga.NonStampa = nonStampareNoteEsplose;
                }
            }
            return numeroRigaCorrente;
        }

        /// <summary>
        /// Adds one Nota row per line of text, with no linked row and no NonStampa setting. CRLF is
        /// turned into LF before splitting on LF, so a lone CR stays in the text, and a trailing
        /// newline yields a final row with an empty description.
        /// </summary>
        public Int32 InserisciNotedaFile(String testo, Int32 numeroRigaCorrente)
        {
            RigaDocumentoOperativo riga = null;
            testo = testo.Replace("\r\n", "\n");
            String[] testi = testo.Split('\n');
            Int32 posizioneRiga = 0;
            foreach (String testorecord in testi)
            {
                riga = (RigaDocumentoOperativo)GetRigheDocumento<RigaDocumentoOperativo>().CreateRow();
                // Here a zero counter passes 1, 2, 3 in line order and returns 0. With a nonzero
                // counter, the incremented value is passed when the document holds no more rows
                // than the counter. Otherwise the current value is passed and then incremented,
                // e.g. 3 over ten rows passes 3, 4, 5 for three lines and returns 6.
                if (GetRigheDocumento<RigaDocumentoOperativo>().Count() == 0 || GetRigheDocumento<RigaDocumentoOperativo>().Count() <= numeroRigaCorrente || numeroRigaCorrente == 0)
                {
                    if (numeroRigaCorrente == 0)
                    {
                        GetRigheDocumento<RigaDocumentoOperativo>().Add(riga, ++posizioneRiga);
                    }
                    else
                    {
                        GetRigheDocumento<RigaDocumentoOperativo>().Add(riga, numeroRigaCorrente = numeroRigaCorrente + 1);
                    }
                }
                else
                {
                    GetRigheDocumento<RigaDocumentoOperativo>().Add(riga, numeroRigaCorrente++);
                }

                riga.TipoRiga = TipoRigaDocumento.Nota;
                riga.Descrizione = testorecord;
                riga.RigaChiusa = false;
                riga.RigaChiusaManuale = false;
            }
            return numeroRigaCorrente;
        }

        /// <summary>
        /// Does nothing for an empty list. When NoteInTesta is true, the notes go at the top using
        /// counter 0. Otherwise, the counter starts from the last row's NumeroRiga (or 0 when there
        /// are no rows) and is pre-incremented. For example, a last row numbered 10 passes 11, so
        /// InserisciNote places the first note at 12. The returned counter is discarded.
        /// </summary>
        public void InserisciNoteControparte(List<Pellarex.Common.Nota> note)
        {
            if (note.Count() != 0)
            {
                if (ProprietaEDI.NoteInTesta == true)
                {
                    InserisciNote(note, false, 0, 0);
                }
                else
                {
                    Int32 numerorigacorrente = 0;
                    if (GetRigheDocumento<RigaDocumentoOperativo>().Count() > 0)
                    {
                        numerorigacorrente = GetRigheDocumento<RigaDocumentoOperativo>().Last().NumeroRiga;
                    }

                    InserisciNote(note, false, ++numerorigacorrente, 0);
                }
            }
        }

        /// <summary>
        /// Recomputes the remaining competence values after the field named by dataField is edited,
        /// counting days inclusively (end = start + days - 1). For example, 30 days from the 1st
        /// ends on the 30th, and zero days make the end equal to the start.
        /// </summary>
        public void CalcolaCompetenzeRisconti(string dataField, bool competenzaDaDocumento, RigaDocumentoOperativo riga)
        {
            switch (dataField)
            {
                case "NrGiorniRateiRisconti":
                    // A missing start date is first filled from the document defaults, so the end
                    // date is always computed from a real start.
                    if (DBHelper.IsNullDate(riga.DataInizioRateiRisconti))
                    {
                        riga.DataInizioRateiRisconti = ImpostaDataInizioRateiRisconti(competenzaDaDocumento);
                    }
                    //Aggiorno le date di fine competenza
                    if (riga.NrGiorniRateiRisconti != 0)
                    {
                        riga.DataFineRateiRisconti = riga.DataInizioRateiRisconti.AddDays(riga.NrGiorniRateiRisconti - 1);
                    }
                    else
                    {
                        riga.DataFineRateiRisconti = riga.DataInizioRateiRisconti;
                    }
                    break;
                // When a nonzero day count exists, it takes precedence and moves the end date; the
                // day count is recomputed from the end date only when the count is zero and both
                // dates are set.
                case "DataInizioRateiRisconti":
                    //Aggiorno le date di fine competenza
                    if (!DBHelper.IsNullDate(riga.DataInizioRateiRisconti) && riga.NrGiorniRateiRisconti != 0)
                    {
                        riga.DataFineRateiRisconti = riga.DataInizioRateiRisconti.AddDays(riga.NrGiorniRateiRisconti - 1);
                    }
                    else if (!DBHelper.IsNullDate(riga.DataInizioRateiRisconti) && !DBHelper.IsNullDate(riga.DataFineRateiRisconti))
                    {
                        // Inclusive count: a start on day 1 and an end on day 10 give 9 + 1 = 10.
                        // The result is cast to Int16 to match the field.
                        riga.NrGiorniRateiRisconti = (Int16)((riga.DataFineRateiRisconti - riga.DataInizioRateiRisconti).Days + 1);
                    }
                    break;
                // Editing the end date changes only the day count, and only when both dates are
                // set.
                case "DataFineRateiRisconti":
                    //Aggiorno il numero di giorni di competenza
                    if (!DBHelper.IsNullDate(riga.DataInizioRateiRisconti) && !DBHelper.IsNullDate(riga.DataFineRateiRisconti))
                    {
                        riga.NrGiorniRateiRisconti = (Int16)(riga.DataFineRateiRisconti.Subtract(riga.DataInizioRateiRisconti).Days + 1);
                    }
                    break;
                // Any other field name leaves the row unchanged.
                default:
                    break;
            }
        }

        /// <summary>
        /// The competence date comes first. Without it, the document date is used when
        /// competenzaDaDocumento is true (falling back to the registration date if the document
        /// date is null); otherwise the registration date is used.
        /// </summary>
        private DateTime ImpostaDataInizioRateiRisconti(bool competenzaDaDocumento)
        {
            if (DBHelper.IsNullDate(DataCompetenza))
            {
                if (competenzaDaDocumento)
                {
                    return DBHelper.IsNullDate(DataDocumento) ? DataRegistrazione : DataDocumento;
                }
                else
                {
                    return DataRegistrazione;
                }
            }
            else
            {
                return DataCompetenza;
            }
        }

        /// <summary>
        /// Imposta ratei e risconti della riga in base alle impostazioni del conto del piano dei conti.
        /// </summary>
        /// <param name="riga">Riga documento</param>
        /// <param name="pianoDeiConti">Conto del piano dei conti</param>
        public void ImpostaRateiRisconti(RigaDocumentoOperativo riga, Pellarex.Common.PianoDeiConti pianoDeiConti)
        {
            ImpostaRateiRisconti(riga, pianoDeiConti.GeneraRateiRisconti, pianoDeiConti.NumeroGiorniRateiRisconti);
        }
        #endregion
    }
}
