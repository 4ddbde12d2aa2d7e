/*
 * Builds the destination document's content while source documents are morphed into it. The
 * engine's mDettaglioMovimentazione and mEvasioneDocumenti collections link each destination row
 * to the source rows it settles. From them the code builds merged stock-movement details and
 * decides whether header and footer notes come from one source or from several. It also copies
 * analytical expense rows when the analytics module is licensed, re-points a destination row's
 * parent link, and runs the simulation before the esito step. Each method writes straight into the
 * DocumentoOperativoEntity it is given, or into Entity and mResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Operativi
{
    public partial class DocumentMorphingEngine : CategorieArticoliWizardEngine
    {
        //
        // Metodi
        //
        protected void AggiornaDettaglioMovimentazione(DocumentoOperativoEntity entityDestinazione, RigaDocumentoOperativo rigaDest, RigaDocumentoOperativo riga, int idRigaElaborazione)
        {
            // Joins source movement details to the evasion records of this elaboration row,
            // keeping only details whose document and row match one record. The result is ordered
            // by NrDettaglioMovimentazione, then NrDettaglio, so details that can be merged arrive
            // next to each other. The query is deferred and is evaluated again wherever ToList is
            // called.
            var query = from righe in mDettaglioMovimentazione
                        join evasione in mEvasioneDocumenti on righe.IdDocumento equals evasione.IdDoc
                        where evasione.IdRigaElaborazione == idRigaElaborazione && righe.IdRiga == evasione.IdRiga
                        orderby righe.NrDettaglioMovimentazione, righe.NrDettaglio
                        select new
                        {
                            righe,
                            evasione
                        } into righeEvasione
                        orderby righeEvasione.righe.NrDettaglioMovimentazione,
                            righeEvasione.righe.NrDettaglio
                        select new RigaDettaglioMovimentazioneBase
                        {
                            // The projection builds new RigaDettaglioMovimentazioneBase instances
                            // with the listed fields copied, so the loop below works on its own
                            // objects rather than the entries of mDettaglioMovimentazione.
                            IdDocumento = righeEvasione.righe.IdDocumento,
                            IdRiga = righeEvasione.righe.IdRiga,
                            NrDettaglio = righeEvasione.righe.NrDettaglio,
                            NrDettaglioMovimentazione = righeEvasione.righe.NrDettaglioMovimentazione,
                            NrDettaglioMovimentazioneLink = righeEvasione.righe.NrDettaglioMovimentazioneLink,
                            NrRigaDettaglioFiltrato = righeEvasione.righe.NrRigaDettaglioFiltrato,
                            Articolo = righeEvasione.righe.Articolo,
                            QtaGiacenza = righeEvasione.righe.QtaGiacenza,
                            QtaGiacenzaBase = righeEvasione.righe.QtaGiacenzaBase,
                            QtaPresuntoDisponibile = righeEvasione.righe.QtaPresuntoDisponibile,
                            QtaPresuntoDisponibileBase = righeEvasione.righe.QtaPresuntoDisponibileBase,
                            QtaDettaglio = righeEvasione.righe.QtaDettaglio,
                            QtaDettaglioBase = righeEvasione.righe.QtaDettaglioBase,
                            QtaNonFatturata = righeEvasione.righe.QtaNonFatturata,
                            QtaNonFatturataBase = righeEvasione.righe.QtaNonFatturataBase,
                            FattoreConversione = righeEvasione.righe.FattoreConversione,
                            IdMatricola = righeEvasione.righe.IdMatricola,
                            Matricola = righeEvasione.righe.Matricola,
                            MatricolaEsterna = righeEvasione.righe.MatricolaEsterna,
                            Anno = righeEvasione.righe.Anno,
                            IdLotto = righeEvasione.righe.IdLotto,
                            Lotto = righeEvasione.righe.Lotto,
                            IdCoordinataX = righeEvasione.righe.IdCoordinataX,
                            CoordinataX = righeEvasione.righe.CoordinataX,
                            IdCoordinataY = righeEvasione.righe.IdCoordinataY,
                            CoordinataY = righeEvasione.righe.CoordinataY,
                            IdCoordinataZ = righeEvasione.righe.IdCoordinataZ,
                            CoordinataZ = righeEvasione.righe.CoordinataZ,
                            IdCoordinataW = righeEvasione.righe.IdCoordinataW,
                            CoordinataW = righeEvasione.righe.CoordinataW,
                            IdVariante1 = righeEvasione.righe.IdVariante1,
                            Variante1 = righeEvasione.righe.Variante1,
                            IdVariante2 = righeEvasione.righe.IdVariante2,
                            Variante2 = righeEvasione.righe.Variante2,
                            IdVariante3 = righeEvasione.righe.IdVariante3,
                            Variante3 = righeEvasione.righe.Variante3,
                            IdVariante4 = righeEvasione.righe.IdVariante4,
                            Variante4 = righeEvasione.righe.Variante4,
                            IdVariante5 = righeEvasione.righe.IdVariante5,
                            Variante5 = righeEvasione.righe.Variante5,
                            Attributo = righeEvasione.righe.Attributo,
                            AttributoText1 = righeEvasione.righe.AttributoText1,
                            AttributoText2 = righeEvasione.righe.AttributoText2,
                            AttributoText3 = righeEvasione.righe.AttributoText3,
                            AttributoText4 = righeEvasione.righe.AttributoText4,
                            AttributoText5 = righeEvasione.righe.AttributoText5,
                            AttributoText6 = righeEvasione.righe.AttributoText6,
                            AttributoText7 = righeEvasione.righe.AttributoText7,
                            AttributoText8 = righeEvasione.righe.AttributoText8,
                            AttributoText9 = righeEvasione.righe.AttributoText9,
                            AttributoText10 = righeEvasione.righe.AttributoText10,
                            AttributoNum1 = righeEvasione.righe.AttributoNum1,
                            AttributoNum2 = righeEvasione.righe.AttributoNum2,
                            AttributoNum3 = righeEvasione.righe.AttributoNum3,
                            AttributoNum4 = righeEvasione.righe.AttributoNum4,
                            AttributoNum5 = righeEvasione.righe.AttributoNum5,
                            AttributoDate1 = righeEvasione.righe.AttributoDate1,
                            AttributoDate2 = righeEvasione.righe.AttributoDate2,
                            AttributoDate3 = righeEvasione.righe.AttributoDate3,
                            AttributoDate4 = righeEvasione.righe.AttributoDate4,
                            AttributoDate5 = righeEvasione.righe.AttributoDate5,
                            AttributoBool1 = righeEvasione.righe.AttributoBool1,
                            AttributoBool2 = righeEvasione.righe.AttributoBool2,
                            AttributoBool3 = righeEvasione.righe.AttributoBool3,
                            AttributoBool4 = righeEvasione.righe.AttributoBool4,
                            AttributoBool5 = righeEvasione.righe.AttributoBool5,
                            AttributoBool6 = righeEvasione.righe.AttributoBool6,
                            AttributoBool7 = righeEvasione.righe.AttributoBool7,
                            AttributoBool8 = righeEvasione.righe.AttributoBool8,
                            AttributoBool9 = righeEvasione.righe.AttributoBool9,
                            AttributoBool10 = righeEvasione.righe.AttributoBool10,
                            Commessa = righeEvasione.righe.Commessa,
                            SottoCommessa = righeEvasione.righe.SottoCommessa,
                            FlagQtaDisponibile = righeEvasione.righe.FlagQtaDisponibile,
                            CriterioScarico = righeEvasione.righe.CriterioScarico,
                            DescrizioneLottoMatricola = righeEvasione.righe.DescrizioneLottoMatricola,
                            IdFornitoreLottoMatricola = righeEvasione.righe.IdFornitoreLottoMatricola,
                            DataProduzione = righeEvasione.righe.DataProduzione,
                            DataCarico = righeEvasione.righe.DataCarico,
                            DataScadenza = righeEvasione.righe.DataScadenza,
                            Riferimento = righeEvasione.righe.Riferimento,
                            StatoQualita = righeEvasione.righe.StatoQualita,
                            DettaglioSostituzione = righeEvasione.righe.DettaglioSostituzione,
                            DettaglioFittizioDaImportazione = righeEvasione.righe.DettaglioFittizioDaImportazione,
                            RigaSostituita = righeEvasione.righe.RigaSostituita,
                            IdDocumentoCollegato= righeEvasione.righe.IdDocumentoCollegato,
                            IdRigaDocumentoCollegata= righeEvasione.righe.IdRigaDocumentoCollegata,
                            TipoDocumentoCollegato = righeEvasione.righe.TipoDocumentoCollegato
                        };

            // Holds the finished merged details, which are appended to the destination entity in
            // one AddRange at the end.
            List<RigaDettaglioMovimentazioneBase> listaDestinazione = new List<RigaDettaglioMovimentazioneBase>();
            // Holds the source details folded into the pending destination detail; they are passed
            // to AggiornaDettagliEvasione when that detail is closed.
            List<RigaDettaglioMovimentazioneBase> listaSorgente = new List<RigaDettaglioMovimentazioneBase>();
            // Holds the pending destination detail. It is rebuilt on every row, so only the last
            // one built in a group is kept.
            RigaDettaglioMovimentazioneBase rigaDettaglioDest = null;
            RigaDettaglioMovimentazioneBase rigaDettaglioSorgente = null;
            // Gives the 1-based NrDettaglioMovimentazione of each group; it goes up by one each
            // time a group is closed.
            int idx = 1;
            // idDoc and idRiga hold the source document and row of the previous detail, so two
            // details from the same source row are never merged.
            int idDoc = 0;
            int idRiga = 0;
            // These trackers hold the stock keys of the previous detail and start at 0. A first
            // row can therefore look unchanged, and the firstRow flag stops that from closing an
            // empty group.
            int lotto = 0;
            int matricola = 0;
            int coordinataX = 0;
            int coordinataY = 0;
            int coordinataZ = 0;
            int coordinataW = 0;
            int variante1 = 0;
            int variante2 = 0;
            int variante3 = 0;
            int variante4 = 0;
            int variante5 = 0;
            int nrDettaglio = 0;
            bool firstRow = true;
            string attPrec = "";
            string cmsPrec = "";
            string sCmsPrec = "";
            // Running totals of the quantities already merged into the current group; they are
            // added to the next detail's own quantity.
            decimal qtaDett = 0;
            decimal qtaDettaglioBase = 0;

            // Walks the ordered details, starting a new destination detail when a key changes and
            // merging into the current one when every key matches.
            foreach (RigaDettaglioMovimentazioneBase r in query.ToList())
            {
                // A group closes when any of lot, serial, the four coordinates, the five variants,
                // NrDettaglio, attribute, job order or sub-job order differs from the previous
                // detail. It also closes when the destination row manages serial numbers, so each
                // such detail stands alone, or when the detail comes from the same source document
                // and row as the previous one.
                if (lotto != r.IdLotto || matricola != r.IdMatricola || lotto != r.IdLotto ||
                    coordinataX != r.IdCoordinataX || coordinataY != r.IdCoordinataY || coordinataZ != r.IdCoordinataZ ||
                    coordinataW != r.IdCoordinataW || variante1 != r.IdVariante1 || variante2 != r.IdVariante2 ||
                    variante3 != r.IdVariante3 || variante4 != r.IdVariante4 || variante5 != r.IdVariante5 || nrDettaglio != r.NrDettaglio ||
                    rigaDest.GestitoMatricole || attPrec != r.Attributo || cmsPrec != r.Commessa || sCmsPrec != r.SottoCommessa ||
                    (idDoc == r.IdDocumento && idRiga == r.IdRiga))
                {
                    if (!firstRow)
                    {
                        // Saves the group's last built detail, which already carries the summed
                        // quantities, before it is replaced below.
                        listaDestinazione.Add(rigaDettaglioDest);

                        // The counter is passed by ref, so numbering runs on across every source
                        // detail of one group and starts again at 1 for the next group.
                        int nrDettaglioEvasione = 1;
                        foreach (RigaDettaglioMovimentazioneBase g in listaSorgente)
                        {
                            AggiornaDettagliEvasione(entityDestinazione, rigaDest, riga, idRigaElaborazione,
                                g, rigaDettaglioDest, ref nrDettaglioEvasione);
                        }

                        rigaDettaglioSorgente = null;
                        listaSorgente.Clear();

                        // Clears the running totals so the next group starts from its own first
                        // quantity.
                        qtaDett = 0;
                        qtaDettaglioBase = 0;
                        idx++;
                    }
                }
                if (r.NrDettaglio > 1 && nrDettaglio > 1)
                {
                    if (lotto != r.IdLotto || matricola != r.IdMatricola || lotto != r.IdLotto ||
                        coordinataX != r.IdCoordinataX || coordinataY != r.IdCoordinataY || coordinataZ != r.IdCoordinataZ ||
                        coordinataW != r.IdCoordinataW || variante1 != r.IdVariante1 || variante2 != r.IdVariante2 ||
                        variante3 != r.IdVariante3 || variante4 != r.IdVariante4 || variante5 != r.IdVariante5 ||
                        rigaDest.GestitoMatricole || attPrec != r.Attributo || cmsPrec != r.Commessa || sCmsPrec != r.SottoCommessa ||
                        (idDoc == r.IdDocumento && idRiga == r.IdRiga))
                    {
                        if (!firstRow && listaSorgente.Count > 0)
                        {
                            listaDestinazione.Add(rigaDettaglioDest);

                            int nrDettaglioEvasione = 1;
                            foreach (RigaDettaglioMovimentazioneBase g in listaSorgente)
                            {
                                AggiornaDettagliEvasione(entityDestinazione, rigaDest, riga, idRigaElaborazione,
                                    g, rigaDettaglioDest, ref nrDettaglioEvasione);
                            }

                            rigaDettaglioSorgente = null;
                            listaSorgente.Clear();

                            qtaDett = 0;
                            qtaDettaglioBase = 0;
                        }
                    }
                }

                // A destination detail is rebuilt for every source detail, whether it opens a new
                // group or joins the current one.
                rigaDettaglioDest = new RigaDettaglioMovimentazioneBase();
                // IdDocumento and IdRiga are left out of the copy because they must point to the
                // destination document and row, not the source ones.
                List<string> columnsToExclude = new List<string>(new string[] { "IdDocumento", "IdRiga" });
                EntityMapper.Copy(r, rigaDettaglioDest, columnsToExclude);

                rigaDettaglioDest.IdDocumento = 0;
                // Ties the detail to the destination row being built.
                rigaDettaglioDest.IdRiga = rigaDest.IdRiga;
                // For deposit-to-deposit movements on either causale, the
                // NrDettaglioMovimentazione copied from the source is kept; otherwise the group
                // number idx is used.
                if (!(rigaDest.Causale1_MovimentoDaDepositoADeposito)
                    && !(rigaDest.Causale2_MovimentoDaDepositoADeposito))
                {
                    rigaDettaglioDest.NrDettaglioMovimentazione = idx;
                }
                // Example: two details from different source rows share every key, with quantities
                // 3 and 5. The first builds a detail of 3 and sets qtaDett to 3; the second builds
                // a detail of 5 + 3 = 8, and that detail is the one saved.
                rigaDettaglioDest.QtaDettaglio = r.QtaDettaglio + qtaDett;
                rigaDettaglioDest.QtaDettaglioBase = r.QtaDettaglioBase + qtaDettaglioBase;
                // Marked Added so the detail is handled as a new record of the destination
                // document.
                rigaDettaglioDest.State = EntityState.Added;

                // Fictitious source details are not marked as precompiled and are flagged as
                // fictitious details from import instead.
                rigaDettaglioDest.Precompilato = !r.IsDettaglioFittizio;
                if (r.IsDettaglioFittizio)
                {
                    rigaDettaglioDest.DettaglioFittizioDaImportazione = true;
                }

                // Records the keys of this detail so the next iteration can compare against them.
                idDoc = r.IdDocumento;
                idRiga = r.IdRiga;

                lotto = r.IdLotto;
                matricola = r.IdMatricola;
                coordinataX = r.IdCoordinataX;
                coordinataY = r.IdCoordinataY;
                coordinataZ = r.IdCoordinataZ;
                coordinataW = r.IdCoordinataW;
                variante1 = r.IdVariante1;
                variante2 = r.IdVariante2;
                variante3 = r.IdVariante3;
                variante4 = r.IdVariante4;
                variante5 = r.IdVariante5;
                attPrec = r.Attributo;
                cmsPrec = r.Commessa;
                sCmsPrec = r.SottoCommessa;
                // Adds this detail's quantities to the group totals after the destination quantity
                // has already used the earlier totals, so no quantity is counted twice.
                qtaDett = qtaDett + r.QtaDettaglio;
                qtaDettaglioBase = qtaDettaglioBase + r.QtaDettaglioBase;


                nrDettaglio = r.NrDettaglio;
                rigaDettaglioSorgente = r;
                // Every detail joins listaSorgente, so a non-empty result always leaves the last
                // group pending when the loop ends.
                listaSorgente.Add(rigaDettaglioSorgente);
                firstRow = false;
            }
            // Flushes the last group. When the query returns no rows, listaSorgente is empty and
            // the count is 0, so nothing is added.
            if (query.ToList().Count() == 1 || (listaSorgente.Count > 0))
            {
                listaDestinazione.Add(rigaDettaglioDest);

                int nrDettaglioEvasione = 1;
                foreach (RigaDettaglioMovimentazioneBase g in listaSorgente)
                {
                    AggiornaDettagliEvasione(entityDestinazione, rigaDest, riga, idRigaElaborazione,
                        g, rigaDettaglioDest, ref nrDettaglioEvasione);
                }
            }
            // All merged details are appended to the destination in a single AddRange once every
            // group has been processed.
            entityDestinazione.DettagliMovimentazione.AddRange(listaDestinazione);
        }

        /// <summary>
        /// Returns how notes are placed for a customer. If the customer's position is anything
        /// other than StampaNote and articles are grouped (AccorpaArticoli), the result becomes
        /// StampaflaggNote. Otherwise the stored position is returned, and an unreadable customer
        /// falls back to StampaNote.
        /// </summary>
        protected virtual TipoPosizioneNote LeggiPosizioneNote(int idAnagrafica)
        {
            // Loads the customer master record through the AlbeTor context; the IsValid check
            // below decides whether its settings can be used.
            AnagraficaCliente a = AlbeTorCommon.GetAnagraficaCliente(this.AlbeTor, idAnagrafica);
            if (a.IsValid)
            {
                if (a.PosizioneNote != TipoPosizioneNote.StampaNote
                    && a.AccorpaArticoli)
                {
                    return TipoPosizioneNote.StampaflaggNote;
                }
                else
                {
                    return a.PosizioneNote;
                }
            }
            else
            {
                return TipoPosizioneNote.StampaNote;
            }
        }

        /// <summary>
        /// Fills the destination footer with header and footer notes. With more than one source
        /// document, the notes are read for all of those documents together. With one or none, they
        /// are copied from the given source footer. The note print flags always come from that
        /// source footer.
        /// </summary>
        protected virtual void LeggiNoteDocumentiSorgente(DocumentoOperativoEntity entityDestinazione, CodaDocumentoOperativo entitySorgente)
        {
            List<int> idDocumenti = new List<int>();
            // Grouping by IdDoc reduces the evasion records to one entry per source document, so
            // idDocumenti holds no duplicates.
            foreach (var q in from evasioneGroup in mEvasioneDocumenti
                              group evasioneGroup by evasioneGroup.IdDoc into evasioneGrouped
                              select new
                              {
                                  IdDoc = evasioneGrouped.Key
                              })
            {
                idDocumenti.Add(q.IdDoc);
            }

            // Only a document built from several sources needs the notes read through
            // GetNoteDocumenti; a single source supplies them directly.
            if (idDocumenti.Count > 1)
            {
                NoteDocumentiResult result;
                TipoFamigliaDocumento famiglia;
                // ConsegnaInvio is mapped to the CicloAttivo family by hand; every other origin
                // type gets its family from UtilityGestionale.TipoFamiglia.
                if (this.Entity.TipoDocumentoOrigine == TipologiaDocumento.ConsegnaInvio)
                {
                    famiglia = TipoFamigliaDocumento.CicloAttivo;
                }
                else
                {
                    famiglia = UtilityGestionale.TipoFamiglia(this.Entity.TipoDocumentoOrigine);
                }
                result = AlbeTorOperativo.GetNoteDocumenti(this.AlbeTor, idDocumenti, famiglia);
                // If the note lookup fails, the destination notes are left as they were rather
                // than copied from the source footer.
                if(result.IsValid)
                {
                    entityDestinazione.CodaDocumento.NoteTesta = result.NoteTesta;
                    entityDestinazione.CodaDocumento.NoteCoda = result.NoteCoda;
                }
            }
            else
            {
                entityDestinazione.CodaDocumento.NoteTesta = entitySorgente.NoteTesta;
                entityDestinazione.CodaDocumento.NoteCoda = entitySorgente.NoteCoda;
            }

            // The print flags are copied in both branches, so they always follow the given source
            // footer even when the notes come from several documents.
            entityDestinazione.CodaDocumento.StampaNoteTesta = entitySorgente.StampaNoteTesta;
            entityDestinazione.CodaDocumento.StampaNoteCoda = entitySorgente.StampaNoteCoda;
        }

        /// <summary>
        /// Copies the stored job-order and cost-centre expense rows into the destination's
        /// analytical movements. Each copy gets a fresh LinkNrRiga and a label chosen from its
        /// LinkIdRiga. Nothing happens unless the Analitica module is licensed.
        /// </summary>
        protected void AggiungiRigheSpeseMovimentoAnalitico(DocumentoOperativoEntity entityDestinazione)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                // mRigheSpeseCommessa maps an int key to a list of expense rows. Every row in
                // every list is copied; the key itself is not used.
                if (mRigheSpeseCommessa != null && mRigheSpeseCommessa.Count() > 0)
                {
                    foreach (KeyValuePair<int, List<RigaMovimentoAnaliticoComCollegatoEntity>> kvpMovimenti in mRigheSpeseCommessa)
                    {
                        foreach (RigaMovimentoAnaliticoComCollegatoEntity r in kvpMovimenti.Value)
                        {
                            // The new row is created from the destination's job-order movement,
                            // and its fields are then copied from the stored row.
                            RigaMovimentoAnaliticoComCollegatoEntity nuovaRiga = entityDestinazione.GetMovimentoAnaliticoCom().Righe.CreateRow();
                            // IdMovCommessa and LinkNrRiga are not copied: the row belongs to the
                            // destination movement and gets its own link number below.
                            EntityMapper.Copy(r, nuovaRiga, new List<string>() { "IdMovCommessa", "LinkNrRiga" });
                            // LinkNrRiga is one above the highest value already in the movement.
                            // Example: with existing values 1, 2 and 3 the new row gets 4, and
                            // once it is added the next copy gets 5.
                            nuovaRiga.LinkNrRiga = (from riga in entityDestinazione.GetMovimentoAnaliticoCom().Righe
                                                    select riga.LinkNrRiga).Max() + 1;

                            // The negative LinkIdRiga codes from -1 to -6 get the fixed expense
                            // labels shown; any other value gets an empty description.
                            switch (nuovaRiga.LinkIdRiga)
                            {
                                case -5:
                                    nuovaRiga.DescrizioneLinkIdRiga = "Spese Accessorie";
                                    break;
                                case -1:
                                    nuovaRiga.DescrizioneLinkIdRiga = "Spese Bolli";
                                    break;
                                case -4:
                                    nuovaRiga.DescrizioneLinkIdRiga = "Spese Imballo";
                                    break;
                                case -2:
                                    nuovaRiga.DescrizioneLinkIdRiga = "Spese Incasso";
                                    break;
                                case -3:
                                    nuovaRiga.DescrizioneLinkIdRiga = "Spese Spedizione";
                                    break;
                                case -6:
                                    nuovaRiga.DescrizioneLinkIdRiga = "Spese Varie";
                                    break;
                                default:
                                    nuovaRiga.DescrizioneLinkIdRiga = string.Empty;
                                    break;
                            }

                            // Adding the row before the next iteration lets the next Max include
                            // it, which keeps link numbers unique within the movement.
                            entityDestinazione.GetMovimentoAnaliticoCom().Righe.Add(nuovaRiga);
                        }
                    }
                }

                // Same steps as the job-order block, applied to cost-centre rows and the
                // destination's cost-centre movement; IdMovCdc is left out of the copy instead.
                if (mRigheSpeseCdcDettagli != null && mRigheSpeseCdcDettagli.Count() > 0)
                {
                    foreach (KeyValuePair<int, List<RigaMovimentoAnaliticoCdcCollegatoEntity>> kvpMovimenti in mRigheSpeseCdcDettagli)
                    {
                        foreach (RigaMovimentoAnaliticoCdcCollegatoEntity r in kvpMovimenti.Value)
                        {
                            RigaMovimentoAnaliticoCdcCollegatoEntity nuovaRiga = entityDestinazione.GetMovimentoAnaliticoCdc().Righe.CreateRow();
                            EntityMapper.Copy(r, nuovaRiga, new List<string>() { "IdMovCdc", "LinkNrRiga" });
                            // Computed the same way: one above the largest LinkNrRiga already
                            // present in the cost-centre movement.
                            nuovaRiga.LinkNrRiga = (from riga in entityDestinazione.GetMovimentoAnaliticoCdc().Righe
                                                    select riga.LinkNrRiga).Max() + 1;

                            switch (nuovaRiga.LinkIdRiga)
                            {
                                case -5:
                                    nuovaRiga.DescrizioneLinkIdRiga = "Spese Accessorie";
                                    break;
                                case -1:
                                    nuovaRiga.DescrizioneLinkIdRiga = "Spese Bolli";
                                    break;
                                case -4:
                                    nuovaRiga.DescrizioneLinkIdRiga = "Spese Imballo";
                                    break;
                                case -2:
                                    nuovaRiga.DescrizioneLinkIdRiga = "Spese Incasso";
                                    break;
                                case -3:
                                    nuovaRiga.DescrizioneLinkIdRiga = "Spese Spedizione";
                                    break;
                                case -6:
                                    nuovaRiga.DescrizioneLinkIdRiga = "Spese Varie";
                                    break;
                                default:
                                    nuovaRiga.DescrizioneLinkIdRiga = string.Empty;
                                    break;
                            }

                            entityDestinazione.GetMovimentoAnaliticoCdc().Righe.Add(nuovaRiga);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the parent link of the destination row built from rigaSorgente. Its RigaCollegata
        /// is pointed at the destination row that settled the source row's parent. Example: source
        /// row 12 has parent row 10, and destination rows 3 and 4 settle rows 10 and 12;
        /// destination row 4 then gets RigaCollegata 3.
        /// </summary>
        protected void AggiornaLinkPadre(DocumentoOperativoEntity entityDestinazione, RigaDocumentoOperativo rigaSorgente)
        {
            // Finds the evasion records in the destination that link to the source parent row of
            // the same source document. The join key on the left does not change, so every
            // destination row pairs with every matching record, and only the first IdRiga is used.
            var idRigheDestPadre = from a in
                               from righe in entityDestinazione.GetRigheDocumento<RigaDocumentoOperativo>().Cast<RigaDocumentoOperativo>()
                               join evasione in entityDestinazione.DettaglioEvasione.Cast<RigaDettaglioEvasioneCommon>()
                                   on rigaSorgente.RigaCollegata equals evasione.IdRigaDocumentoCollegato
                               select new
                               {
                                   righe,
                                   evasione
                               }
                           where a.evasione.IdDocumentoCollegato == rigaSorgente.IdDocumento
                            && rigaSorgente.RigaCollegata == a.evasione.IdRigaDocumentoCollegato
                           select new
                           {
                               Idriga = a.evasione.IdRiga
                           };
            // With no destination row for the parent, the link is left untouched.
            if (idRigheDestPadre.Count() > 0)
            {
                // Looks up the destination row that settled rigaSorgente itself. First() below
                // needs at least one such evasion record and throws InvalidOperationException if
                // there is none.
                var idRigheDestSorgente = from a in
                                   from righe in entityDestinazione.GetRigheDocumento<RigaDocumentoOperativo>().Cast<RigaDocumentoOperativo>()
                                   join evasione in entityDestinazione.DettaglioEvasione.Cast<RigaDettaglioEvasioneCommon>()
                                       on rigaSorgente.IdRiga equals evasione.IdRigaDocumentoCollegato
                                   select new
                                   {
                                       righe,
                                       evasione
                                   }
                               where a.evasione.IdDocumentoCollegato == rigaSorgente.IdDocumento
                                && rigaSorgente.IdRiga == a.evasione.IdRigaDocumentoCollegato
                               select new
                               {
                                   IdRiga = a.evasione.IdRiga
                               };

                // Resolves that IdRiga to the actual destination row object so its link can be
                // changed.
                RigaDocumentoOperativo rigaDest = (from a in entityDestinazione.GetRigheDocumento<RigaDocumentoOperativo>()
                                                   where a.IdRiga == idRigheDestSorgente.First().IdRiga
                                                   select a).FirstOrDefault();
                if (rigaDest != null)
                {
                    // The destination row now points to the destination row of its parent rather
                    // than to the source parent row.
                    rigaDest.RigaCollegata = idRigheDestPadre.First().Idriga;
                }
            }
        }

        /// <summary>
        /// Runs the simulation on Entity and stores its outcome in mResult. The esito step runs
        /// only when that outcome has no errors; with errors, the method stops after the simulation
        /// and leaves mResult for the caller. Both steps are timed through Logger under mItemName.
        /// </summary>
        void EseguiToLastStateSimulazione(MessageItem message)
        {
            long timeIdSimulazione = Logger.StartTime("Simulazione", mItemName);
            mResult = Simulazione(Entity);
            Logger.StopTime(timeIdSimulazione);

            // mResult has to be set by the simulation first, because its message list decides
            // whether the esito step runs.
            if (!mResult.MessageList.HasErrors)
            {
                long timeIdEsito = Logger.StartTime("Esito", mItemName);
                // ListaControllo is cleared just before EseguiStateEsito so that the esito step
                // runs with the flag off.
                Entity.ListaControllo = false;
                EseguiStateEsito(message);
                Logger.StopTime(timeIdEsito);
            }
        }
    }
}
