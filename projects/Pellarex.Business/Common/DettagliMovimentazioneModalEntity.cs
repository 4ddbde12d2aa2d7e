/*
 * Holds the editing state for the movement detail rows of one document line and is serialized as a
 * data contract. AssegnaListeDettagli reads the rows in ParametriDettagli.DettagliMovimentazione
 * and builds a master/slave list for the current line. SetDettagliMovimentazione,
 * SetRigaDettaglio, ClonaRigaDettaglio and SetDettagliMovimentazioneCollegato then create or
 * complete rows in that list. OnIsValid runs several consistency checks and adds warnings or
 * messages to a MessageList rather than throwing. ParametriDettagli is used without null checks
 * throughout, so it must be assigned first, and AssegnaListeDettagli must run before any method
 * that reads DettagliMovimentazione.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Entity;

namespace Pellarex.Common
{
    /// <summary>
    /// The KnownType attributes let the data contract serializer recognize these types when they
    /// appear in the serialized object graph.
    /// </summary>
    [KnownType(typeof(RigaDettaglioMovimentazioneBase))]
    [KnownType(typeof(CodiciVariantiArticolo))]
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DettagliMovimentazioneModalEntity : AbstractModalEntity
    {
        /// <summary>
        /// Master rows are this line's primary details. Slave rows point back to a master through
        /// NrDettaglioMovimentazioneLink, which must equal the master's NrDettaglioMovimentazione,
        /// as set by the PropertyRelation built in AssegnaListeDettagli.
        /// </summary>
        [DataMember]
        public ObservableList1N<RigaDettaglioMovimentazioneBase, RigaDettaglioMovimentazioneBase> DettagliMovimentazione
        {
            set
            {
                // Change notifications are raised only when a different list is assigned, so
                // reassigning the same list stays silent.
                if (mDettagliMovimentazione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DettagliMovimentazione));
                    mDettagliMovimentazione = value;
                    RaiseNotifyPropertyChanged(nameof(DettagliMovimentazione));
                }
            }
            get { return mDettagliMovimentazione; }
        }

        /// <summary>
        /// Rows for the same article on the document's other lines, with the same NrDettaglio as
        /// this line's master side; AssegnaListeDettagli replaces this list each time it runs.
        /// </summary>
        [DataMember]
        public List<RigaDettaglioMovimentazioneBase> DettagliMovimentazioneAltreRighe
        {
            set
            {
                if (mDettagliMovimentazioneAltreRighe != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DettagliMovimentazioneAltreRighe));
                    mDettagliMovimentazioneAltreRighe = value;
                    RaiseNotifyPropertyChanged(nameof(DettagliMovimentazioneAltreRighe));
                }
            }
            get { return mDettagliMovimentazioneAltreRighe; }
        }

        /// <summary>
        /// Carries the line context (document, line, article, quantities, causal flags and the full
        /// row list); nearly every method dereferences it without checking for null.
        /// </summary>
        [DataMember]
        public ParametriDettagli ParametriDettagli { get; set; }

        [DataMember]
        public TempTable TabellaTemporaneaDettagliMovimentazione { get; set; }

        [DataMember]
        public bool AbilitaGenerazioneCodice { get; set; }

        [DataMember]
        public CodiciVariantiArticolo CodiciCategorieVarianti { get; set; }

        /// <summary>
        /// Evasion rows that CheckEsistenzaLink joins against the master rows; the constructor
        /// starts it empty, so the Count call in that check works before a caller fills it.
        /// </summary>
        [DataMember]
        public List<RigaDettaglioEvasioneCommon> DettagliEvasione { get; set; }

        /// <summary>
        /// Holds linked quantities keyed by NrDettaglioMovimentazione; CheckQtaDettagliSostituiti
        /// reads it to cap the quantity that substitute rows may take.
        /// </summary>
        [DataMember]
        public List<QtaDettaglioCollegato> QtaDettaglioCollegatoList { get; set; }

        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }

        [DataMember]
        public bool NumerazionePerAnno { get; set; }

        /// <summary>
        /// Copied onto new rows by SetDettaglioMovimentazione and onto rows whose Anno is 0 by
        /// SetRigaDettaglio; it is also part of the duplicate-serial key in OnIsValid.
        /// </summary>
        [DataMember]
        public int Anno { get; set; } = 0;

        /// <summary>
        /// Turns on the check in OnIsValid that duplicated lots or serials carry identical
        /// attributes.
        /// </summary>
        [DataMember]
        public bool AbilitaGestioneAttributiDettagli { get; set; }

        [DataMember]
        public bool AbilitaGestioneQuantitaNonFatturata { get; set; }

        [DataMember]
        public bool AbilitaEditingQuantitaNonFatturata { get; set; }

        /// <summary>
        /// Declared as a serialized flag; nothing in this class reads it.
        /// </summary>
        [DataMember]
        public bool DisattivaSostituzioneDettagli { get; set; }

        private ObservableList1N<RigaDettaglioMovimentazioneBase, RigaDettaglioMovimentazioneBase> mDettagliMovimentazione;
        private List<RigaDettaglioMovimentazioneBase> mDettagliMovimentazioneAltreRighe;

        /// <summary>
        /// Both lists are created here, so validation and lookups work on an empty list instead of
        /// null.
        /// </summary>
        public DettagliMovimentazioneModalEntity()
        {
            DettagliEvasione = new List<RigaDettaglioEvasioneCommon>();
            QtaDettaglioCollegatoList = new List<QtaDettaglioCollegato>();
        }

        /// <summary>
        /// Runs the checks in a fixed order: the link check, duplicate serials (when serials are
        /// managed), substitute quantities, zero-quantity substitutes and then attribute
        /// consistency. Each check only adds messages, so one failing check does not stop the later
        /// ones.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            CheckEsistenzaLink(messageList);

            if (ParametriDettagli.GestitoMatricole)
            {
                // Groups master rows by Matricola concatenated with Anno and skips the "<Da
                // Assegnare>" placeholder that the row setters assign. For example, two rows with
                // serial "M1" and Anno 0 share the key "M10", and the result keeps one entry for
                // that serial.
                var duplicati = DettagliMovimentazione.Master.Where(a => a.Matricola != "<Da Assegnare>").GroupBy(x => x.Matricola + x.Anno).Where(g => g.Count() > 1).Select(y => new { Matricola = y.First().Matricola, y.First().Anno }).OrderBy(y => y.Matricola + y.Anno).ToList();

                if (duplicati.Count() > 0)
                {
                    // The inner loop filters by Matricola only and skips rows with
                    // IsDettaglioFittizio. Rows that share a duplicated serial but have another
                    // Anno are therefore walked too.
                    foreach (var riga in duplicati)
                    {
                        // These three values keep the first row visited for the serial (its
                        // serial, its NrDettaglioMovimentazione and its QtaDettaglio); every later
                        // row with the same serial is compared against them.
                        string matricolaCompare = "";
                        int numDettMovIntCheck = 0;
                        decimal qtaMaggDettaglio = 0;

                        foreach (var item in DettagliMovimentazione.Master.Where(a => a.Matricola == riga.Matricola && (!a.IsDettaglioFittizio)))
                        {
                            // A later row with the reference serial counts as a duplicate. A
                            // warning is added for each such row, so one serial can produce
                            // several identical messages.
                            if (matricolaCompare == item.Matricola)
                            {
                                // During an import a duplicate is allowed only as a substitution
                                // of the reference row. Example: the reference row has
                                // NrDettaglioMovimentazione 3 and quantity 0, so a duplicate with
                                // DettaglioSostituzione 3 passes. If the reference quantity is 2,
                                // the zero-quantity warning appears instead, and a duplicate
                                // pointing to any other number gets the substitution warning.
                                if (ParametriDettagli.FromImportazione == true)
                                {
                                    if (item.DettaglioSostituzione != numDettMovIntCheck)
                                    {
                                        messageList.Add(new MessageItem("Non è possibile duplicare una riga di matricola senza effettuare una corretta sostituzione. Verificare la colonna riga sostituita", -1, MessageType.Warning));
                                    }
                                    else if (qtaMaggDettaglio != 0)
                                    {
                                        messageList.Add(new MessageItem("La quantità dettaglio della matricola deve essere uguale a zero.", -1, MessageType.Warning));
                                    }
                                }
                                else
                                {
                                    messageList.Add(new MessageItem("Non è possibile duplicare una riga di matricola", -1, MessageType.Warning));
                                }
                            }
                            else
                            {
                                matricolaCompare = item.Matricola;
                                numDettMovIntCheck = item.NrDettaglioMovimentazione;
                                qtaMaggDettaglio = item.QtaDettaglio;
                            }
                        }
                    }
                }
            }

            CheckQtaDettagliSostituiti(messageList);

            // A row that substitutes another (DettaglioSostituzione greater than 0) must keep a
            // positive quantity, and one such row with quantity 0 is enough to add the message.
            if (DettagliMovimentazione.Master.Where(a => a.DettaglioSostituzione > 0 && a.QtaDettaglio == 0).FirstOrDefault() != null)
            {
                messageList.Add(new MessageItem("Impossibile impostare una quantità a zero su un dettaglio di sostituzione"));
            }

            if(AbilitaGestioneAttributiDettagli)
            {
                foreach (var dettaglio in DettagliMovimentazione.Master)
                {
                    // For each master row, looks for any row that shares its lot (when lots are
                    // managed) or its serial (when serials are managed) but has a different
                    // attribute. Booleans, dates and numbers are compared exactly, and texts are
                    // compared after ToLower, so "Rosso" and "rosso" match. Only the
                    // AttributoBool1 test also requires a different NrDettaglioMovimentazione.
                    // Matching a row against itself never triggers, because its attributes equal
                    // its own.
                    if (DettagliMovimentazione.Master.Any(a => ((ParametriDettagli.GestitoLotti && a.Lotto == dettaglio.Lotto) || (ParametriDettagli.GestitoMatricole && a.Matricola == dettaglio.Matricola)) && ((a.NrDettaglioMovimentazione != dettaglio.NrDettaglioMovimentazione && a.AttributoBool1 != dettaglio.AttributoBool1) || a.AttributoBool2 != dettaglio.AttributoBool2 || a.AttributoBool3 != dettaglio.AttributoBool3 || a.AttributoBool4 != dettaglio.AttributoBool4 || a.AttributoBool5 != dettaglio.AttributoBool5 || a.AttributoBool6 != dettaglio.AttributoBool6 || a.AttributoBool7 != dettaglio.AttributoBool7 || a.AttributoBool8 != dettaglio.AttributoBool8 || a.AttributoBool9 != dettaglio.AttributoBool9 || a.AttributoBool10 != dettaglio.AttributoBool10 || a.AttributoDate1 != dettaglio.AttributoDate1 || a.AttributoDate2 != dettaglio.AttributoDate2 || a.AttributoDate3 != dettaglio.AttributoDate3 || a.AttributoDate4 != dettaglio.AttributoDate4 || a.AttributoDate5 != dettaglio.AttributoDate5 || a.AttributoNum1 != dettaglio.AttributoNum1 || a.AttributoNum2 != dettaglio.AttributoNum2 || a.AttributoNum3 != dettaglio.AttributoNum3 || a.AttributoNum4 != dettaglio.AttributoNum4 || a.AttributoNum5 != dettaglio.AttributoNum5 || a.AttributoText1?.ToLower() != dettaglio.AttributoText1?.ToLower() || a.AttributoText2?.ToLower() != dettaglio.AttributoText2?.ToLower() || a.AttributoText3?.ToLower() != dettaglio.AttributoText3?.ToLower() || a.AttributoText4?.ToLower() != dettaglio.AttributoText4?.ToLower() || a.AttributoText5?.ToLower() != dettaglio.AttributoText5?.ToLower() || a.AttributoText6?.ToLower() != dettaglio.AttributoText6?.ToLower() || a.AttributoText7?.ToLower() != dettaglio.AttributoText7?.ToLower() || a.AttributoText8?.ToLower() != dettaglio.AttributoText8?.ToLower() || a.AttributoText9?.ToLower() != dettaglio.AttributoText9?.ToLower() || a.AttributoText10?.ToLower() != dettaglio.AttributoText10?.ToLower())))
                    {
                        messageList.Add(new MessageItem("Alcuni dettagli duplicati hanno attributi differenti"));
                        // Stops after the first mismatch, so at most one message is added however
                        // many rows differ.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Checks, for each replaced row, that the total quantity of its substitutes does not
        /// exceed what is available from the linked quantity.
        /// </summary>
        private void CheckQtaDettagliSostituiti(MessageList messageList)
        {
            List<RigaDettaglioMovimentazioneBase> righeSostitute = DettagliMovimentazione.Master.Where(a => a.DettaglioSostituzione > 0).ToList();
            // Groups substitute rows by the NrDettaglioMovimentazione they replace and keeps the
            // first row of each group as its representative. The full group is then collected
            // again on the next line.
            foreach (RigaDettaglioMovimentazioneBase rigaSostitutiva in righeSostitute.GroupBy(a => a.DettaglioSostituzione).Select(a=>a.First()).ToList()) 
            {
                List<RigaDettaglioMovimentazioneBase> gruppoSostituzione = righeSostitute.Where(a => a.DettaglioSostituzione == rigaSostitutiva.DettaglioSostituzione).ToList();
                if (gruppoSostituzione.Count() > 0)
                {
                    decimal qtaDettaglioCollegatoTotale = 0;
                    decimal qtaDettaglioCollegatoUtilizzabile = 0;
                    decimal qtaMaxDesiderata = 0;

                    // With no QtaDettaglioCollegato entry for the replaced number, the total stays
                    // 0. Any substitute with a positive quantity then triggers the warning.
                    QtaDettaglioCollegato qtaCollegata = QtaDettaglioCollegatoList.Where(a => a.NrDettaglioMovimentazione == rigaSostitutiva.DettaglioSostituzione).FirstOrDefault();
                    if (qtaCollegata != null)
                    {
                        qtaDettaglioCollegatoTotale = qtaCollegata.Qta;
                    }
                    RigaDettaglioMovimentazioneBase rigaSostituita = DettagliMovimentazione.Master.Where(a => a.NrDettaglioMovimentazione == rigaSostitutiva.DettaglioSostituzione).FirstOrDefault();
                    if (rigaSostituita != null)
                    {
                        qtaMaxDesiderata = rigaSostituita.QtaDettaglio;
                    }
                    // Example: linked quantity 10 and replaced row quantity 4 leave 6 usable, so
                    // substitutes totalling 7 warn. With linked 3 and replaced 4 the usable amount
                    // is the full 3, and a missing replaced row leaves the maximum at 0, so the
                    // full linked quantity is usable.
                    if (qtaDettaglioCollegatoTotale > qtaMaxDesiderata)
                    {
                        qtaDettaglioCollegatoUtilizzabile = qtaDettaglioCollegatoTotale - qtaMaxDesiderata;
                    }
                    else
                    {
                        qtaDettaglioCollegatoUtilizzabile = qtaDettaglioCollegatoTotale;
                    }

                    if (gruppoSostituzione.Sum(a => a.QtaDettaglio) > qtaDettaglioCollegatoUtilizzabile)
                    {
                        messageList.Add(new MessageItem("La quantità dei dettagli sostitutivi supera la quantità del dettaglio sostituito.", -1, MessageType.Warning));
                    }
                }
            }
        }

        /// <summary>
        /// Applies only when the line belongs to a linked document, the parameter rows contain rows
        /// for this line and there are evasion rows. It warns when every linked detail has been
        /// zeroed and no substitute carries the quantity instead.
        /// </summary>
        private void CheckEsistenzaLink(MessageList messageList)
        {
            if(ParametriDettagli.IdDocumentoCollegato != 0 && ParametriDettagli.DettagliMovimentazione != null && ParametriDettagli.DettagliMovimentazione.Where(a=>a.IdRiga == ParametriDettagli.IdRiga).Count() > 0 && DettagliEvasione.Count() > 0)
            {
                // Joins evasion rows to master rows on a composite string key: IdDocumento, a '\0'
                // separator, IdRiga and NrDettaglio written together, another '\0' and the
                // movement number. On the master side NrDettaglioMovOriginale is used when it is
                // non-zero, so a renumbered row still matches its origin. Only matches whose
                // current master quantity is above 0 are kept.
                var dettagliVariati = DettagliEvasione.Join(DettagliMovimentazione.Master,
                                    a => a.IdDocumento.ToString() + '\0' + a.IdRiga.ToString() + a.NrDettaglio.ToString() + '\0' + a.NrDettaglioMovimentazione.ToString(),
                                    b => b.IdDocumento.ToString() + '\0' + b.IdRiga.ToString() + b.NrDettaglio.ToString() + '\0' + (b.NrDettaglioMovOriginale != 0 ? b.NrDettaglioMovOriginale.ToString() : b.NrDettaglioMovimentazione.ToString()),
                                    (c, d) => new RigaDettaglioMovimentazioneBase()
                                    {
                                        IdDocumento = c.IdDocumento,
                                        IdRiga = c.IdRiga,
                                        NrDettaglio = c.NrDettaglio,
                                        NrDettaglioMovimentazione = c.NrDettaglioMovimentazione,
                                        QtaDettaglio = d.QtaDettaglio
                                    }
                                ).Where(a => a.QtaDettaglio > 0);

                // Looks for any substitute row that still has a positive quantity.
                var quantitaAzzerata = DettagliMovimentazione.Master.Where(a => a.DettaglioSostituzione != 0 && a.QtaDettaglio > 0).FirstOrDefault();

                // Example: one evasion row matches a master row that now has quantity 0, and no
                // substitute row has a quantity. The join is then empty, no substitute is found,
                // and the warning is added.
                if (dettagliVariati.Count() == 0 && quantitaAzzerata == null)
                {
                    messageList.Add(new MessageItem("Impossibile azzerare tutti i dettagli collegati al documento di origine senza effettuare sostituzioni.", -1, MessageType.Warning));
                }
            }
        }

        /// <summary>
        /// Splits the parameter rows of the current line into master and slave lists by
        /// NrDettaglio. For a depot-to-depot causal, a negative sign makes NrDettaglio 1 the master
        /// and 2 the slave, and a positive sign reverses them. Otherwise NrDettaglio 1 is the
        /// master and there are no slaves. DettagliMovimentazioneAltreRighe receives the same
        /// article's rows from other lines with the master's NrDettaglio.
        /// </summary>
        public virtual void AssegnaListeDettagli()
        {
            List<RigaDettaglioMovimentazioneBase> listaDettagli;
            List<RigaDettaglioMovimentazioneBase> listaDettagliSecondari;

            if (ParametriDettagli.Causale1_MovimentoDaDepositoADeposito)
            {
                if (ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Negativo)
                {
                    listaDettagli = ParametriDettagli.DettagliMovimentazione.Where(a => a.IdRiga == ParametriDettagli.IdRiga && a.NrDettaglio == 1).ToList();
                    // Slaves are first ordered by NrRigaDettaglioFiltrato. The later OrderBy on
                    // NrDettaglioMovimentazione is stable, so rows with equal movement numbers
                    // keep this order.
                    listaDettagliSecondari = ParametriDettagli.DettagliMovimentazione.Where(a => a.IdRiga == ParametriDettagli.IdRiga && a.NrDettaglio == 2).OrderBy(a=>a.NrRigaDettaglioFiltrato).ToList();
                    DettagliMovimentazioneAltreRighe = new List<RigaDettaglioMovimentazioneBase> ( ParametriDettagli.DettagliMovimentazione.Where(a => a.IdRiga != ParametriDettagli.IdRiga && a.Articolo == ParametriDettagli.Articolo && a.NrDettaglio == 1).ToList() );
                }
                else
                {
                    listaDettagli = ParametriDettagli.DettagliMovimentazione.Where(a => a.IdRiga == ParametriDettagli.IdRiga && a.NrDettaglio == 2).ToList();
                    listaDettagliSecondari = ParametriDettagli.DettagliMovimentazione.Where(a => a.IdRiga == ParametriDettagli.IdRiga && a.NrDettaglio == 1).OrderBy(a => a.NrRigaDettaglioFiltrato).ToList();
                    DettagliMovimentazioneAltreRighe = new List<RigaDettaglioMovimentazioneBase>(ParametriDettagli.DettagliMovimentazione.Where(a => a.IdRiga != ParametriDettagli.IdRiga && a.Articolo == ParametriDettagli.Articolo && a.NrDettaglio == 2).ToList());
                }

            }
            else 
            {
                listaDettagli = ParametriDettagli.DettagliMovimentazione.Where(a => a.IdRiga == ParametriDettagli.IdRiga && a.NrDettaglio == 1).ToList();
                listaDettagliSecondari = new List<RigaDettaglioMovimentazioneBase>();
                DettagliMovimentazioneAltreRighe = new List<RigaDettaglioMovimentazioneBase>(ParametriDettagli.DettagliMovimentazione.Where(a => a.IdRiga != ParametriDettagli.IdRiga && a.Articolo == ParametriDettagli.Articolo && a.NrDettaglio == 1).ToList());
            }

            // The relation pairs each slave's NrDettaglioMovimentazioneLink with a master's
            // NrDettaglioMovimentazione. Assigning through the property raises the change
            // notifications.
            DettagliMovimentazione = new ObservableList1N<RigaDettaglioMovimentazioneBase, RigaDettaglioMovimentazioneBase>(listaDettagli.OrderBy(a => a.NrDettaglioMovimentazione).ToList(), listaDettagliSecondari.OrderBy(a => a.NrDettaglioMovimentazione).ToList(), new PropertyRelation("NrDettaglioMovimentazione", "NrDettaglioMovimentazioneLink", DataType.Decimal));
        }

        /// <summary>
        /// Copies identity fields (article, document, line, lot, serial, variants, coordinates,
        /// commessa fields and the master link) from the source row onto the destination and marks
        /// the destination as Added. Quantities are not copied.
        /// </summary>
        public virtual void ClonaRigaDettaglio(RigaDettaglioMovimentazioneBase rigaSorgente, RigaDettaglioMovimentazioneBase rigaDestinazione)
        {
            RigaDettaglioMovimentazioneBase cloneBase = (RigaDettaglioMovimentazioneBase)rigaSorgente.Clone();

            // New numbers continue after the current maximum. For example, unfiltered slave
            // numbers 1, 2 and 5 give 6. Max over an empty sequence throws, so both slave lists
            // need at least one row.
            rigaDestinazione.NrDettaglioMovimentazione = DettagliMovimentazione.UnfilteredSlave.Max(a => a.NrDettaglioMovimentazione) + 1;
            rigaDestinazione.NrRigaDettaglioFiltrato = DettagliMovimentazione.Slave.Max(a => a.NrRigaDettaglioFiltrato) + 1;
            rigaDestinazione.NrDettaglioMovimentazioneLink = rigaSorgente.NrDettaglioMovimentazioneLink;
            rigaDestinazione.Articolo = rigaSorgente.Articolo;
            rigaDestinazione.FattoreConversione = rigaSorgente.FattoreConversione;
            rigaDestinazione.FlagQtaDisponibile = rigaSorgente.FlagQtaDisponibile;
            rigaDestinazione.IdCoordinataW = rigaSorgente.IdCoordinataW;
            rigaDestinazione.IdCoordinataX = rigaSorgente.IdCoordinataX;
            rigaDestinazione.IdCoordinataY = rigaSorgente.IdCoordinataY;
            rigaDestinazione.IdCoordinataZ = rigaSorgente.IdCoordinataZ;
            rigaDestinazione.IdDocumento = rigaSorgente.IdDocumento;
            rigaDestinazione.IdLotto = rigaSorgente.IdLotto;
            rigaDestinazione.IdMatricola = rigaSorgente.IdMatricola;
            rigaDestinazione.IdVariante1 = rigaSorgente.IdVariante1;
            rigaDestinazione.IdVariante2 = rigaSorgente.IdVariante2;
            rigaDestinazione.IdVariante3 = rigaSorgente.IdVariante3;
            rigaDestinazione.IdVariante4 = rigaSorgente.IdVariante4;
            rigaDestinazione.IdVariante5 = rigaSorgente.IdVariante5;
            rigaDestinazione.Attributo = rigaSorgente.Attributo;
            rigaDestinazione.Commessa = rigaSorgente.Commessa;
            rigaDestinazione.SottoCommessa = rigaSorgente.SottoCommessa;
            rigaDestinazione.IdRiga = rigaSorgente.IdRiga;
            rigaDestinazione.Lotto = rigaSorgente.Lotto;
            rigaDestinazione.Matricola = rigaSorgente.Matricola;
            rigaDestinazione.Variante1 = rigaSorgente.Variante1;
            rigaDestinazione.Variante2 = rigaSorgente.Variante2;
            rigaDestinazione.Variante3 = rigaSorgente.Variante3;
            rigaDestinazione.Variante4 = rigaSorgente.Variante4;
            rigaDestinazione.Variante5 = rigaSorgente.Variante5;
            rigaDestinazione.NrDettaglio = rigaSorgente.NrDettaglio;
            rigaDestinazione.State = EntityState.Added;
        }

        /// <summary>
        /// With serials managed, creates one row per unit of QuantitaBase, numbered 1 up to
        /// QuantitaBase: 3 gives rows 1, 2 and 3, and 0 gives none. Otherwise it asks for a single
        /// row numbered 1.
        /// </summary>
        public virtual void SetDettagliMovimentazione()
        {
            if (ParametriDettagli.GestitoMatricole)
            {
                for (int i = 1; i <= ParametriDettagli.QuantitaBase; i++)
                {
                    SetDettaglioMovimentazione(i);
                }
            }
            else
            {
                SetDettaglioMovimentazione(1);
            }
        }

        /// <summary>
        /// Makes sure a slave row linked to the given master row exists. If one is already linked,
        /// only its quantities are refreshed. Otherwise a clone of the master row is numbered,
        /// linked, given a positive sign and placed at the matching load coordinates, or at none.
        /// </summary>
        public virtual void SetDettagliMovimentazioneCollegato(RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazione, bool scaricoMultiplo = false, List<CoordinateDepositoCarico> coordinateDepositoCarico = null)
        {
            if (DettagliMovimentazione.UnfilteredSlave != null)
            {
                // An existing slave is recognized only by its NrDettaglioMovimentazioneLink equal
                // to the master's number.
                var sequenzaEsistente = DettagliMovimentazione.UnfilteredSlave.Where(a => a.NrDettaglioMovimentazioneLink == rigaDettaglioMovimentazione.NrDettaglioMovimentazione);
                if (sequenzaEsistente.Count() == 0)
                {
                    RigaDettaglioMovimentazioneBase rigaClonata = (RigaDettaglioMovimentazioneBase)rigaDettaglioMovimentazione.Clone();

                    // With scaricoMultiplo the clone goes into the unfiltered list, otherwise into
                    // the filtered Slave view.
                    if (scaricoMultiplo)
                    {
                        // The clone is added before it is renumbered, so when it is in
                        // UnfilteredSlave, its copied master number takes part in the Max below.
                        // For example, slave numbers 1 and 2 with master number 7 give 8.
                        DettagliMovimentazione.UnfilteredSlave.Add(rigaClonata);
                    }
                    else
                    {
                        DettagliMovimentazione.Slave.Add(rigaClonata);
                    }

                    // A positive causal sign puts the clone on NrDettaglio 1 and any other sign on
                    // NrDettaglio 2, while the clone's own FlagQtaDisponibile is always set to
                    // Positivo.
                    int nrDettaglio;
                    if (ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Positivo)
                    {
                        nrDettaglio = 1;
                    }
                    else
                    {
                        nrDettaglio = 2;
                    }

                    rigaClonata.NrRigaDettaglioFiltrato = 1;
                    if (DettagliMovimentazione.UnfilteredSlave.Count > 0)
                    {
                        // The next number comes from the unfiltered list, so rows hidden by the
                        // filter are counted too; an empty list starts at 1.
                        rigaClonata.NrDettaglioMovimentazione = DettagliMovimentazione.UnfilteredSlave.Max(a => a.NrDettaglioMovimentazione) + 1;
                    }
                    else
                    {
                        rigaClonata.NrDettaglioMovimentazione = 1;
                    }
                    rigaClonata.NrDettaglio = nrDettaglio;
                    rigaClonata.FlagQtaDisponibile = Segno.Positivo;
                    rigaClonata.NrDettaglioMovimentazioneLink = rigaDettaglioMovimentazione.NrDettaglioMovimentazione;
                    if (coordinateDepositoCarico != null)
                    {
                        // Coordinates are matched by comparing each entry's Key with the master
                        // row's GetKey().
                        CoordinateDepositoCarico coordinateDeposito = coordinateDepositoCarico.Where(a => a.Key == rigaDettaglioMovimentazione.GetKey()).FirstOrDefault();
                        if (coordinateDeposito != null)
                        {
                            rigaClonata.IdCoordinataX = coordinateDeposito.IdCoordinataX;
                            rigaClonata.CoordinataX = coordinateDeposito.CoordinataX;
                            rigaClonata.IdCoordinataY = coordinateDeposito.IdCoordinataY;
                            rigaClonata.CoordinataY = coordinateDeposito.CoordinataY;
                            rigaClonata.IdCoordinataZ = coordinateDeposito.IdCoordinataZ;
                            rigaClonata.CoordinataZ = coordinateDeposito.CoordinataZ;
                            rigaClonata.IdCoordinataW = coordinateDeposito.IdCoordinataW;
                            rigaClonata.CoordinataW = coordinateDeposito.CoordinataW;
                        }
                        else
                        {
                            // When there is no match, all four coordinate ids are set to 0 and
                            // their texts to empty, so the clone does not keep the master's
                            // location.
                            rigaClonata.IdCoordinataX = 0;
                            rigaClonata.CoordinataX = "";
                            rigaClonata.IdCoordinataY = 0;
                            rigaClonata.CoordinataY = "";
                            rigaClonata.IdCoordinataZ = 0;
                            rigaClonata.CoordinataZ = "";
                            rigaClonata.IdCoordinataW = 0;
                            rigaClonata.CoordinataW = "";
                        }
                    }
                    else
                    {
                        // When no coordinate list is passed, the coordinates are cleared in the
                        // same way.
                        rigaClonata.IdCoordinataX = 0;
                        rigaClonata.CoordinataX = "";
                        rigaClonata.IdCoordinataY = 0;
                        rigaClonata.CoordinataY = "";
                        rigaClonata.IdCoordinataZ = 0;
                        rigaClonata.CoordinataZ = "";
                        rigaClonata.IdCoordinataW = 0;
                        rigaClonata.CoordinataW = "";
                    }
                }
                else
                {
                    // Only QtaDettaglio and QtaDettaglioBase of the first linked row are updated;
                    // coordinates, numbers and any further linked rows stay as they are.
                    sequenzaEsistente.First().QtaDettaglio = rigaDettaglioMovimentazione.QtaDettaglio;
                    sequenzaEsistente.First().QtaDettaglioBase = rigaDettaglioMovimentazione.QtaDettaglioBase;
                }
            }
            else
            {
                var sequenzaEsistente = DettagliMovimentazione.UnfilteredSlave.Where(a => a.NrDettaglioMovimentazioneLink == rigaDettaglioMovimentazione.NrDettaglioMovimentazione);
                if (sequenzaEsistente.Count() == 0)
                {
                    RigaDettaglioMovimentazioneBase rigaClonata = (RigaDettaglioMovimentazioneBase)rigaDettaglioMovimentazione.Clone();
                    int nrDettaglio;
                    if (ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Positivo)
                    {
                        nrDettaglio = 1;
                    }
                    else
                    {
                        nrDettaglio = 2;
                    }

                    rigaClonata.NrRigaDettaglioFiltrato = 1;
                    if (DettagliMovimentazione.UnfilteredSlave.Count > 0)
                    {
                        rigaClonata.NrDettaglioMovimentazione = DettagliMovimentazione.UnfilteredSlave.Max(a => a.NrDettaglioMovimentazione) + 1;
                    }
                    else
                    {
                        rigaClonata.NrDettaglioMovimentazione = 1;
                    }
                    rigaClonata.NrDettaglio = nrDettaglio;
                    rigaClonata.FlagQtaDisponibile = Segno.Positivo;
                    rigaClonata.NrDettaglioMovimentazioneLink = rigaDettaglioMovimentazione.NrDettaglioMovimentazione;
                    if (coordinateDepositoCarico != null)
                    {
                        CoordinateDepositoCarico coordinateDeposito = coordinateDepositoCarico.Where(a => a.Key == rigaDettaglioMovimentazione.GetKey()).FirstOrDefault();
                        if (coordinateDeposito != null)
                        {
                            rigaClonata.IdCoordinataX = coordinateDeposito.IdCoordinataX;
                            rigaClonata.CoordinataX = coordinateDeposito.CoordinataX;
                            rigaClonata.IdCoordinataY = coordinateDeposito.IdCoordinataY;
                            rigaClonata.CoordinataY = coordinateDeposito.CoordinataY;
                            rigaClonata.IdCoordinataZ = coordinateDeposito.IdCoordinataZ;
                            rigaClonata.CoordinataZ = coordinateDeposito.CoordinataZ;
                            rigaClonata.IdCoordinataW = coordinateDeposito.IdCoordinataW;
                            rigaClonata.CoordinataW = coordinateDeposito.CoordinataW;
                        }
                        else
                        {
                            rigaClonata.IdCoordinataX = 0;
                            rigaClonata.CoordinataX = "";
                            rigaClonata.IdCoordinataY = 0;
                            rigaClonata.CoordinataY = "";
                            rigaClonata.IdCoordinataZ = 0;
                            rigaClonata.CoordinataZ = "";
                            rigaClonata.IdCoordinataW = 0;
                            rigaClonata.CoordinataW = "";
                        }
                    }
                    else
                    {
                        rigaClonata.IdCoordinataX = 0;
                        rigaClonata.CoordinataX = "";
                        rigaClonata.IdCoordinataY = 0;
                        rigaClonata.CoordinataY = "";
                        rigaClonata.IdCoordinataZ = 0;
                        rigaClonata.CoordinataZ = "";
                        rigaClonata.IdCoordinataW = 0;
                        rigaClonata.CoordinataW = "";
                    }

                    // In this branch the clone is numbered before it is added, so its copied
                    // number does not count in the Max.
                    DettagliMovimentazione.UnfilteredSlave.Add(rigaClonata);
                }
                else
                {
                    sequenzaEsistente.First().QtaDettaglio = rigaDettaglioMovimentazione.QtaDettaglio;
                    sequenzaEsistente.First().QtaDettaglioBase = rigaDettaglioMovimentazione.QtaDettaglioBase;
                }
            }
        }

        /// <summary>
        /// Completes a row before it is added. Articolo is always overwritten and QtaDettaglioBase
        /// is always recomputed, while the other fields are filled only when they are still zero or
        /// blank.
        /// </summary>
        public virtual void SetRigaDettaglio(RigaDettaglioMovimentazioneBase riga)
        {
            riga.Articolo = ParametriDettagli.Articolo;

            if (riga.IdDocumento == 0)
                riga.IdDocumento = ParametriDettagli.IdDocumento;

            if (riga.IdRiga == 0)
                riga.IdRiga = ParametriDettagli.IdRiga;

            // Uses the same side selection as AssegnaListeDettagli, so the new row lands among the
            // master rows: for a depot-to-depot causal a negative sign gives 1 and a positive sign
            // gives 2.
            int nrDettaglio;
            if (ParametriDettagli.Causale1_MovimentoDaDepositoADeposito)
            {
                if (ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Negativo)
                {
                    nrDettaglio = 1;
                }
                else
                {
                    nrDettaglio = 2;
                }
            }
            else
            {
                nrDettaglio = 1;
            }

            if (riga.NrDettaglio == 0)
                riga.NrDettaglio = nrDettaglio;

            if (riga.NrDettaglioMovimentazione == 0)
                riga.NrDettaglioMovimentazione = DettagliMovimentazione.Master.Max(a => a.NrDettaglioMovimentazione) + 1;

            // A blank lot gets the "<Da Assegnare>" placeholder only when all of these hold: lots
            // are managed and loaded automatically, the causal sign is positive, codes are not
            // generated before saving, and automatic details are on.
            if (ParametriDettagli.GestitoLotti == true && ParametriDettagli.LottiCaricoAutomatico == true && ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Positivo && string.IsNullOrWhiteSpace(riga.Lotto) && ParametriDettagli.GeneraCodiceLottoPreSalvataggio == false && ParametriDettagli.CaricaDettagliAutomatici == true)
            {
                riga.Lotto = "<Da Assegnare>";
            }

            // The same conditions apply to serials, and the duplicate check in OnIsValid skips
            // this placeholder.
            if (ParametriDettagli.GestitoMatricole == true && ParametriDettagli.MatricoleCaricoAutomatico == true && ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Positivo && string.IsNullOrWhiteSpace(riga.Matricola) && ParametriDettagli.GeneraCodiceMatricolaPreSalvataggio == false && ParametriDettagli.CaricaDettagliAutomatici == true)
            {
                riga.Matricola = "<Da Assegnare>";
            }

            if (riga.QtaDettaglio == 0)
                riga.QtaDettaglio = 1;

            if (riga.QtaDettaglioBase == 0)
                riga.QtaDettaglioBase = 1;

            // Overrides the default set just above. For example, quantity 1 with conversion factor
            // 12 gives base 12 after ArrotondaQuantita, and a factor of 0 gives base 0.
            riga.QtaDettaglioBase = ProdottiBase.ArrotondaQuantita(riga.QtaDettaglio * riga.FattoreConversione);

            // An unset sign becomes Negativo for depot-to-depot causals and otherwise takes the
            // causal's own sign.
            if (riga.FlagQtaDisponibile == Segno.Nessuno)
            {
                if (ParametriDettagli.Causale1_MovimentoDaDepositoADeposito)
                    riga.FlagQtaDisponibile = Segno.Negativo;
                else
                    riga.FlagQtaDisponibile = ParametriDettagli.Causale1_FlagQtaDisponibile;
            }

            // Keeps a year the row already has and falls back to this entity's Anno only when the
            // row's is 0.
            riga.Anno = riga.Anno==0 ? Anno : riga.Anno;
        }

        public virtual void AssegnaCodiciCategorieVarianti(CodiciVariantiArticolo codiciCategorieVarianti)
        {
            CodiciCategorieVarianti = codiciCategorieVarianti;
        }

        /// <summary>
        /// Adds a master row only when the master list is empty or serials are managed. Without
        /// serials, at most one initial row is ever created here.
        /// </summary>
        private void SetDettaglioMovimentazione(int numeroDettaglioMovimentazione)
        {
            RigaDettaglioMovimentazioneBase riga = null;

            if (DettagliMovimentazione.Master.Count() == 0 || ParametriDettagli.GestitoMatricole == true)
            {
                riga = new RigaDettaglioMovimentazioneBase();
                riga.State = EntityState.Added;
                riga.IdRiga = ParametriDettagli.IdRiga;
                riga.NrDettaglio = 1;
                riga.NrDettaglioMovimentazione = numeroDettaglioMovimentazione;
                riga.Articolo = ParametriDettagli.Articolo;
                riga.FlagQtaDisponibile = ParametriDettagli.Causale1_FlagQtaDisponibile;
                riga.IdFabbisognoProposta = ParametriDettagli.IdFabbisognoProposta;
                // Without serials the row takes the line's full quantities; with serials each row
                // stands for one unit.
                if (!ParametriDettagli.GestitoMatricole)
                {
                    riga.QtaDettaglio = ParametriDettagli.Quantita;
                    riga.QtaDettaglioBase = ParametriDettagli.QuantitaBase;
                }
                else
                {
                    riga.QtaDettaglio = 1;
                    riga.QtaDettaglioBase = 1;
                }
                // The factor is base divided by quantity and then rounded; for example, quantity 5
                // and base 60 give 12. The check avoids dividing by zero, which throws for decimal
                // values.
                if (riga.QtaDettaglio != 0)
                {
                    riga.FattoreConversione = ProdottiBase.ArrotondaFattoreConversione(riga.QtaDettaglioBase / riga.QtaDettaglio);
                }

                // Unlike SetRigaDettaglio, this does not check GestitoLotti or the pre-save code
                // generation flags, and it is skipped when Causale1_ResoCliente is set.
                if (ParametriDettagli.LottiCaricoAutomatico == true && ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Positivo && ParametriDettagli.CaricaDettagliAutomatici == true && !ParametriDettagli.Causale1_ResoCliente)
                {
                    riga.Lotto = "<Da Assegnare>";
                }

                if (ParametriDettagli.MatricoleCaricoAutomatico == true && ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Positivo && ParametriDettagli.CaricaDettagliAutomatici == true && !ParametriDettagli.Causale1_ResoCliente)
                {
                    riga.Matricola = "<Da Assegnare>";
                }

                // The entity's Anno is assigned unconditionally because the row is new.
                riga.Anno = Anno;

                DettagliMovimentazione.Master.Add(riga);
            }
        }
    }
}
