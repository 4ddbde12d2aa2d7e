/*
 * Manages the two linked detail grids of a depot-to-depot movement: master rows in
 * DettagliMovimentazione.Master, and slave rows in the slave collections that point back to a
 * master row through NrDettaglioMovimentazioneLink. Master-side edits, actions and assignments
 * either create the linked slave row through Entity.SetDettagliMovimentazioneCollegato or refresh
 * it with AggiornaRigaCarico. Slave quantity edits flow back into the master through
 * AggiornaRigaScarico, and deleting a slave row subtracts its quantities from the master.
 * EsisteRigaCarico is the shared test that decides between creating and refreshing.
 * GetDettagliResult merges both sides into the final list, and the ImpostaVisibilita methods hide
 * columns according to Entity.ParametriDettagli.
 */
using System;
using System.Collections.Generic;
using Pellarex.Enum;
using System.Linq.Expressions;
using Pellarex.EstroAF;
using System.Linq;

namespace Pellarex.Common
{
    /// <summary>
    /// Specialises DettagliMovimentazioneManager by adding a second, slave grid whose rows mirror
    /// or split the master rows. Every create or refresh of a slave row is funnelled through
    /// EsisteRigaCarico, so at most one automatic slave row is created per master number.
    /// </summary>
    public class DettagliMovimentazioneDepADepManager : DettagliMovimentazioneManager
    {

        #region New Members

        /// <summary>
        /// Per-instance lock used only in OnBeforeAction, so the check for an existing slave row
        /// and its creation run as one step when this manager is entered concurrently.
        /// </summary>
        private object mLockObject = new object();

        #endregion

        #region Constructors

        #endregion

        #region Properties
        /// <summary>
        /// Grid descriptor for the slave rows. OnInit attaches its edit and delete handlers, and
        /// OnDataLoaded and ImpostaVisibilitaColonne decide which rows can be added and which
        /// columns are hidden.
        /// </summary>
        public GridControlDescriptor RigheDettagliSlave { get; protected set; }

        /// <summary>
        /// Code-field descriptors for the slave grid's lookup columns. OnInit gives each one a
        /// browser view, and OnDataLoaded makes the lot, serial, external serial and variant
        /// columns read-only.
        /// </summary>
        public CodeControlDescriptor RigheDettagliSlave_Lotto { get; protected set; }

        public CodeControlDescriptor RigheDettagliSlave_Matricola { get; protected set; }

        public CodeControlDescriptor RigheDettagliSlave_MatricolaEsterna { get; protected set; }

        public CodeControlDescriptor RigheDettagliSlave_Variante { get; protected set; }

        /// <summary>
        /// The four coordinate descriptors share the "Coordinate" view. Their LastBrowserResult is
        /// read in OnDataSlaveChanged to fill both the Id and the text of a coordinate.
        /// </summary>
        public CodeControlDescriptor RigheDettagliSlave_CoordinataX { get; protected set; }

        public CodeControlDescriptor RigheDettagliSlave_CoordinataY { get; protected set; }

        public CodeControlDescriptor RigheDettagliSlave_CoordinataZ { get; protected set; }

        public CodeControlDescriptor RigheDettagliSlave_CoordinataW { get; protected set; }


        #endregion

        #region Methods

        /// <summary>
        /// Wires the slave descriptors after base.OnInit, so anything the base sets on these same
        /// members is overwritten by the assignments below.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();

            // Routes every slave cell edit through RigheDettagliSlave_BeforeDataEdit, which can
            // cancel the edit with a message.
            RigheDettagliSlave.BeforeDataEdit = RigheDettagliSlave_BeforeDataEdit;

            RigheDettagliSlave_Lotto.ViewName = "AnagraficaLotti";

            RigheDettagliSlave_Matricola.ViewName = "AnagraficaMatricole";

            RigheDettagliSlave_MatricolaEsterna.ViewName = "AnagraficaMatricoleEsterne";

            RigheDettagliSlave_Variante.ViewName = "AnagraficaVarianti";

            RigheDettagliSlave_CoordinataX.ViewName = "Coordinate";

            RigheDettagliSlave_CoordinataY.ViewName = "Coordinate";

            RigheDettagliSlave_CoordinataZ.ViewName = "Coordinate";

            RigheDettagliSlave_CoordinataW.ViewName = "Coordinate";

            // The slave lookups reuse the master grid's browser filter methods, so a slave lot,
            // serial or coordinate is picked with the same filter as on the master side. Variante
            // gets a view but no filter.
            RigheDettagliSlave_Lotto.BrowserFilter = RigheDettagliMaster_Lotto_BrowserFilter;

            RigheDettagliSlave_Matricola.BrowserFilter = RigheDettagliMaster_Matricola_BrowserFilter;

            RigheDettagliSlave_MatricolaEsterna.BrowserFilter = RigheDettagliMaster_MatricolaEsterna_BrowserFilter;

            RigheDettagliSlave_CoordinataX.BrowserFilter = RigheDettagliMaster_CoordinataX_BrowserFilter;

            RigheDettagliSlave_CoordinataY.BrowserFilter = RigheDettagliMaster_CoordinataY_BrowserFilter;

            RigheDettagliSlave_CoordinataZ.BrowserFilter = RigheDettagliMaster_CoordinataZ_BrowserFilter;

            RigheDettagliSlave_CoordinataW.BrowserFilter = RigheDettagliMaster_CoordinataW_BrowserFilter;

            // After a slave row is deleted, its quantities are taken back off the linked master
            // row.
            RigheDettagliSlave.AfterDelete = RigheDettagliSlave_AfterDelete;
        }

        /// <summary>
        /// Applies per-load permissions to the slave grid once data is available, since they depend
        /// on Entity.ParametriDettagli.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Lot, serial, external serial and variant are never typed on the slave grid.
            // AggiornaRigaCarico copies them from the master row instead.
            RigheDettagliSlave_Lotto.IsReadOnly = true;

            RigheDettagliSlave_Matricola.IsReadOnly = true;

            RigheDettagliSlave_MatricolaEsterna.IsReadOnly = true;

            RigheDettagliSlave_Variante.IsReadOnly = true;

            // && binds tighter than ||, so adding is considered when either depot 1 manages
            // locations with a positive causale 1 flag, or depot 2 manages locations with a
            // positive causale 2 flag.
            if (Entity.ParametriDettagli.Deposito1_GestisceUbicazioni && Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Positivo ||
                            Entity.ParametriDettagli.Deposito2_GestisceUbicazioni && Entity.ParametriDettagli.Causale2_FlagQtaDisponibile == Segno.Positivo)
            {
                // Even then, serial-managed items never allow manual slave rows. Rows can only be
                // added for location handling on items without serials.
                if (!Entity.ParametriDettagli.GestitoMatricole)
                {
                    RigheDettagliSlave.AllowAddNew = true;
                }
                else
                {
                    RigheDettagliSlave.AllowAddNew = false;
                }
            }
            else
            {
                RigheDettagliSlave.AllowAddNew = false;
            }

            // Slave rows are never deleted from the grid by the user. The AfterDelete handler
            // still covers deletions made in other ways.
            RigheDettagliSlave.AllowDelete = false;

            // An empty master list only produces an error message. Loading is not stopped, and the
            // message is shown once per load.
            if (Entity.DettagliMovimentazione.Master.Count == 0) // se ho senza dettagli di carico, non li creo dando errore
            {
                MessageList listaMessaggi = new MessageList();
                listaMessaggi.Add(new MessageItem("Non sono presenti dettagli da movimentare", -1, MessageType.Error));
                ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), listaMessaggi);
            }
        }

        /// <summary>
        /// On "Ok", makes sure the current master row has its linked slave row before the base
        /// action runs, so a row that was never synced still gets one.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            if (action == "Ok")
            {
                RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazione = (RigheDettagliMaster).CurrentItem as RigaDettaglioMovimentazioneBase;

                // The null checks and the existence test run under the lock. Two concurrent "Ok"
                // actions on this instance therefore cannot both see no slave row and both create
                // one.
                lock (mLockObject)
                {
                    if (rigaDettaglioMovimentazione != null && Entity.DettagliMovimentazione.Slave != null)
                    {
                        if (!EsisteRigaCarico(rigaDettaglioMovimentazione.NrDettaglioMovimentazione))
                        {
                            RunWithoutNotification(() =>
                            {
                                // Passes false and no coordinates, the same form used for
                                // single-row syncs elsewhere in this class.
                                Entity.SetDettagliMovimentazioneCollegato(rigaDettaglioMovimentazione, false, null);
                            });
                        }
                    }
                }
            }

            return base.OnBeforeAction(action);
        }

        /// <summary>
        /// Keeps the master quantities equal to what remains on the slave side. For example, a
        /// master QtaDettaglio of 10 minus a deleted slave row of 3 leaves 7, and QtaDettaglioBase
        /// is reduced the same way.
        /// </summary>
        private void RigheDettagliSlave_AfterDelete(AfterDeleteArg arg)
        {
            RunWithoutNotification(() =>
            {
                RigaDettaglioMovimentazioneBase rigaEliminata = (arg as Slave1NArgBase).CurrentItem as RigaDettaglioMovimentazioneBase;

                // The deleted row is matched to its master through NrDettaglioMovimentazioneLink.
                // If no master carries that number, nothing is changed.
                var rigaMaster = Entity.DettagliMovimentazione.Master.FirstOrDefault(a => a.NrDettaglioMovimentazione == rigaEliminata.NrDettaglioMovimentazioneLink) as RigaDettaglioMovimentazioneBase;

                if (rigaMaster != null)
                {
                    rigaMaster.QtaDettaglio = rigaMaster.QtaDettaglio - rigaEliminata.QtaDettaglio;

                    rigaMaster.QtaDettaglioBase = rigaMaster.QtaDettaglioBase - rigaEliminata.QtaDettaglioBase;
                }
            });
        }

        /// <summary>
        /// Rejects slave edits in two cases: when the slave view is empty, and always for the Lotto
        /// and Matricola columns, whose values come from the master row.
        /// </summary>
        private void RigheDettagliSlave_BeforeDataEdit(BeforeDataEditArg arg)
        {
            if (Entity.DettagliMovimentazione.Slave.Count() == 0)
            {
                arg.CancelMessage = new TextItem("Selezionare prima una riga di scarico");
            }
            else
            {
                switch (arg.Property)
                {
                    case "Lotto":
                    case "Matricola":
                        arg.CancelMessage = new TextItem("Campo non editabile, il dettaglio di carico deve essere uguale a quello di carico");
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Runs the base action first, then numbers the current master row if needed and syncs the
        /// slave side: every master row for the two listed commands, or only the current one for
        /// any other action.
        /// </summary>
        protected override void OnAction(string action)
        {
            base.OnAction(action);

            RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazione = (RigheDettagliMaster).CurrentItem as RigaDettaglioMovimentazioneBase;

            // A number of 0 marks a row with no number yet. It gets the highest existing number
            // plus one, so masters numbered 1, 2 and 5 give 6. It gets 1 when Master is empty.
            if (rigaDettaglioMovimentazione.NrDettaglioMovimentazione == 0)
            {
                if (Entity.DettagliMovimentazione.Master.Count > 0)
                {
                    rigaDettaglioMovimentazione.NrDettaglioMovimentazione = Entity.DettagliMovimentazione.Master.Max(a => a.NrDettaglioMovimentazione) + 1;
                }
                else
                {
                    rigaDettaglioMovimentazione.NrDettaglioMovimentazione = 1;
                }
            }

            // These two commands sync every master row and pass mCooordinateCarico.
            // AggiornaRigaCarico can then take coordinates for each row from that list by the
            // master row's key.
            if (action == "CMDisponibilitaDettaglio" || action == "CMApriScaricoMultiplo")
            {
                foreach (RigaDettaglioMovimentazioneBase rigaDettaglioMaster in Entity.DettagliMovimentazione.Master)
                {
                    if (!EsisteRigaCarico(rigaDettaglioMaster.NrDettaglioMovimentazione))
                    {
                        RunWithoutNotification(() =>
                        {
                            Entity.SetDettagliMovimentazioneCollegato(rigaDettaglioMaster, true, mCooordinateCarico);
                        });
                    }
                    else
                    {
                        RunWithoutNotification(() =>
                        {
                            AggiornaRigaCarico(rigaDettaglioMaster.NrDettaglioMovimentazione, mCooordinateCarico);
                        });
                    }
                }
            }
            else
            {
                // Any other action syncs only the current row without a coordinate list.
                // AggiornaRigaCarico therefore clears the coordinates of an existing slave row.
                if (!EsisteRigaCarico(rigaDettaglioMovimentazione.NrDettaglioMovimentazione))
                {
                    RunWithoutNotification(() =>
                    {
                        Entity.SetDettagliMovimentazioneCollegato(rigaDettaglioMovimentazione, false, null);
                    });
                }
                else
                {
                    RunWithoutNotification(() =>
                    {
                        AggiornaRigaCarico(rigaDettaglioMovimentazione.NrDettaglioMovimentazione);
                    });
                }
            }
        }



        /// <summary>
        /// Reacts to a field change on either grid. On the master side it re-syncs the linked slave
        /// row. On the slave side it recomputes quantities and coordinates, then seeds new slave
        /// rows from the first one.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            // The changed row is read from the event. The same variable holds a master row or a
            // slave row, depending on which grid raised the event.
            RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazione = e.CurrentItem as RigaDettaglioMovimentazioneBase;

            switch (e.DataSlave)
            {
                case "DettagliMovimentazione.Master":

                    switch (e.Property)
                    {
                        // Any change to lot, serial, variants, coordinates, attribute, job,
                        // quantity or replacement detail on a master row is pushed to the slave
                        // side.
                        case "IdLotto":
                        case "IdMatricola":
                        case "CoordinataX":
                        case "CoordinataY":
                        case "CoordinataZ":
                        case "CoordinataW":
                        case "IdVariante1":
                        case "IdVariante2":
                        case "IdVariante3":
                        case "IdVariante4":
                        case "IdVariante5":
                        case "Lotto":
                        case "Matricola":
                        case "Variante1":
                        case "Variante2":
                        case "Variante3":
                        case "Variante4":
                        case "Variante5":
                        case "Attributo":
                        case "IdCoordinataX":
                        case "IdCoordinataY":
                        case "IdCoordinataZ":
                        case "IdCoordinataW":
                        case "SottoCommessa":
                        case "Commessa":
                        case "QtaDettaglio":
                        case "DettaglioSostituzione":

                            // If no slave row exists yet, one is created. Otherwise
                            // AggiornaRigaCarico copies the master fields over it and resets its
                            // coordinates, since no coordinate list is passed here.
                            if (!EsisteRigaCarico(rigaDettaglioMovimentazione.NrDettaglioMovimentazione))
                            {
                                RunWithoutNotification(() =>
                                {
                                    Entity.SetDettagliMovimentazioneCollegato(rigaDettaglioMovimentazione, false, null);
                                });
                            }
                            else
                            {
                                RunWithoutNotification(() =>
                                {
                                    AggiornaRigaCarico(rigaDettaglioMovimentazione.NrDettaglioMovimentazione);
                                });
                            }

                            break;
                        default:
                            break;
                    }

                    break;
                case "DettagliMovimentazione.Slave":

                    switch (e.Property)
                    {
                        // A slave quantity edit derives the base quantity from the movement's
                        // conversion factor. For example, QtaDettaglio 4 with factor 2.5 gives
                        // QtaDettaglioBase 10, after ArrotondaQuantita rounding.
                        case "QtaDettaglio":
                            rigaDettaglioMovimentazione.QtaDettaglioBase = ProdottiBase.ArrotondaQuantita(rigaDettaglioMovimentazione.QtaDettaglio * Entity.ParametriDettagli.FattoreConversione);

                            RunWithoutNotification(() =>
                            {
                                // The row's own factor is taken back from the rounded ratio, 10 /
                                // 4 = 2.5 in the example above. A zero quantity would divide by
                                // zero, so the row's factor falls back to 1.
                                if (rigaDettaglioMovimentazione.QtaDettaglio != 0)
                                {
                                    rigaDettaglioMovimentazione.FattoreConversione = ProdottiBase.ArrotondaFattoreConversione(rigaDettaglioMovimentazione.QtaDettaglioBase / rigaDettaglioMovimentazione.QtaDettaglio);
                                }
                                else
                                {
                                    rigaDettaglioMovimentazione.FattoreConversione = 1;
                                }

                                // Recomputed inside the block with the same formula as above, so
                                // the base quantity written inside the block matches the one set
                                // before it.
                                rigaDettaglioMovimentazione.QtaDettaglioBase = ProdottiBase.ArrotondaQuantita(rigaDettaglioMovimentazione.QtaDettaglio * Entity.ParametriDettagli.FattoreConversione);

                                // Stock in the movement's unit is the base stock divided by the
                                // parameter factor. For example, QtaGiacenzaBase 25 with factor
                                // 2.5 gives 10. With a zero factor the base stock is rounded and
                                // used as it is.
                                rigaDettaglioMovimentazione.QtaGiacenza = Entity.ParametriDettagli.FattoreConversione != 0
                                    ? ProdottiBase.ArrotondaQuantita(rigaDettaglioMovimentazione.QtaGiacenzaBase / Entity.ParametriDettagli.FattoreConversione)
                                    : ProdottiBase.ArrotondaQuantita(rigaDettaglioMovimentazione.QtaGiacenzaBase);

                                // Pushes the new slave total back onto the master row this slave
                                // row links to.
                                AggiornaRigaScarico(rigaDettaglioMovimentazione.NrDettaglioMovimentazioneLink);
                            });

                            break;
                        case "IdCoordinataX":
                        case "CoordinataX":

                            // A coordinate edit takes both Id and text from the last lookup
                            // result. Value is cast to int and Edit to string. Without a lookup
                            // result, both are cleared to 0 and the empty string.
                            if (RigheDettagliSlave_CoordinataX.LastBrowserResult != null)
                            {
                                rigaDettaglioMovimentazione.IdCoordinataX = (int)RigheDettagliSlave_CoordinataX.LastBrowserResult.Value;
                                rigaDettaglioMovimentazione.CoordinataX = (string)RigheDettagliSlave_CoordinataX.LastBrowserResult.Edit;
                            }
                            else
                            {
                                rigaDettaglioMovimentazione.IdCoordinataX = 0;
                                rigaDettaglioMovimentazione.CoordinataX = string.Empty;
                            }

                            break;
                        case "IdCoordinataY":
                        case "CoordinataY":

                            if (RigheDettagliSlave_CoordinataY.LastBrowserResult != null)
                            {
                                rigaDettaglioMovimentazione.IdCoordinataY = (int)RigheDettagliSlave_CoordinataY.LastBrowserResult.Value;
                                rigaDettaglioMovimentazione.CoordinataY = (string)RigheDettagliSlave_CoordinataY.LastBrowserResult.Edit;
                            }
                            else
                            {
                                rigaDettaglioMovimentazione.IdCoordinataY = 0;
                                rigaDettaglioMovimentazione.CoordinataY = string.Empty;
                            }

                            break;
                        case "IdCoordinataZ":
                        case "CoordinataZ":

                            if (RigheDettagliSlave_CoordinataZ.LastBrowserResult != null)
                            {
                                rigaDettaglioMovimentazione.IdCoordinataZ = (int)RigheDettagliSlave_CoordinataZ.LastBrowserResult.Value;
                                rigaDettaglioMovimentazione.CoordinataZ = (string)RigheDettagliSlave_CoordinataZ.LastBrowserResult.Edit;
                            }
                            else
                            {
                                rigaDettaglioMovimentazione.IdCoordinataZ = 0;
                                rigaDettaglioMovimentazione.CoordinataZ = string.Empty;
                            }

                            break;
                        case "IdCoordinataW":
                        case "CoordinataW":

                            if (RigheDettagliSlave_CoordinataW.LastBrowserResult != null)
                            {
                                rigaDettaglioMovimentazione.IdCoordinataW = (int)RigheDettagliSlave_CoordinataW.LastBrowserResult.Value;
                                rigaDettaglioMovimentazione.CoordinataW = (string)RigheDettagliSlave_CoordinataW.LastBrowserResult.Edit;
                            }
                            else
                            {
                                rigaDettaglioMovimentazione.IdCoordinataW = 0;
                                rigaDettaglioMovimentazione.CoordinataW = string.Empty;
                            }

                            break;
                        default:
                            break;
                    }

                    // Runs after any slave change. A row that is not the first in the filtered
                    // view and has NrDettaglio 0 is filled from the filtered view's first row.
                    if (rigaDettaglioMovimentazione.NrRigaDettaglioFiltrato != 1 && rigaDettaglioMovimentazione.NrDettaglio == 0)
                    {
                        RigaDettaglioMovimentazioneBase primaRiga = Entity.DettagliMovimentazione.Slave.Where(a => a.NrRigaDettaglioFiltrato == 1).ToList().FirstOrDefault();

                        if (primaRiga != null)
                        {
                            // After cloning, a zero quantity defaults to 1. The base quantity is
                            // set from the row's current factor before that factor is replaced
                            // with the parameter factor. When the parameter factor is not
                            // positive, both fall back to 1.
                            Entity.ClonaRigaDettaglio(primaRiga, rigaDettaglioMovimentazione);

                            if (rigaDettaglioMovimentazione.QtaDettaglio == 0)
                            {
                                rigaDettaglioMovimentazione.QtaDettaglio = 1;

                                if (Entity.ParametriDettagli.FattoreConversione > 0)
                                {
                                    rigaDettaglioMovimentazione.QtaDettaglioBase = ProdottiBase.ArrotondaQuantita(rigaDettaglioMovimentazione.QtaDettaglio * rigaDettaglioMovimentazione.FattoreConversione);
                                    rigaDettaglioMovimentazione.FattoreConversione = Entity.ParametriDettagli.FattoreConversione;
                                }
                                else
                                {
                                    rigaDettaglioMovimentazione.QtaDettaglioBase = 1;
                                    rigaDettaglioMovimentazione.FattoreConversione = 1;
                                }
                            }

                            RunWithoutNotification(() =>
                            {
                                // The master total is refreshed through the first row's link,
                                // since the cloned row is meant to share it.
                                AggiornaRigaScarico(primaRiga.NrDettaglioMovimentazioneLink);
                            });
                        }
                    }

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Sets the master row whose number matches the given link to the sum of QtaDettaglio and
        /// QtaDettaglioBase over every row in the Slave collection. It does nothing if no master
        /// row matches.
        /// </summary>
        private void AggiornaRigaScarico(int nrDettaglioMovimentazioneLinkCarico)
        {
            RigaDettaglioMovimentazioneBase rigaScarico = Entity.DettagliMovimentazione.Master.FirstOrDefault(a => a.NrDettaglioMovimentazione == nrDettaglioMovimentazioneLinkCarico);

            if (rigaScarico != null)
            {
                rigaScarico.QtaDettaglio = Entity.DettagliMovimentazione.Slave.Sum(a => a.QtaDettaglio);
                rigaScarico.QtaDettaglioBase = Entity.DettagliMovimentazione.Slave.Sum(a => a.QtaDettaglioBase);
            }
        }

        /// <summary>
        /// Overwrites the slave row linked to a master number with that master's lot, serial, year,
        /// variants, attribute, job and quantities, and makes it the first filtered row.
        /// </summary>
        private void AggiornaRigaCarico(int nrDettaglioMovimentazioneScarico, List<CoordinateDepositoCarico> coordinateDepositoCarico = null)
        {
            // Acts only when exactly one unfiltered slave row links to this master. With two or
            // more slave rows, for example after a manual split, nothing is overwritten.
            if (Entity.DettagliMovimentazione.UnfilteredSlave.Count(a => a.NrDettaglioMovimentazioneLink == nrDettaglioMovimentazioneScarico) == 1 &&
                                      Entity.DettagliMovimentazione.Master.First(a => a.NrDettaglioMovimentazione == nrDettaglioMovimentazioneScarico) != null)
            {
                RigaDettaglioMovimentazioneBase rigaCarico = Entity.DettagliMovimentazione.UnfilteredSlave.FirstOrDefault(a => a.NrDettaglioMovimentazioneLink == nrDettaglioMovimentazioneScarico) as RigaDettaglioMovimentazioneBase;
                rigaCarico.NrRigaDettaglioFiltrato = 1;
                rigaCarico.QtaDettaglio = Entity.DettagliMovimentazione.Master.FirstOrDefault(a => a.NrDettaglioMovimentazione == nrDettaglioMovimentazioneScarico).QtaDettaglio;
                rigaCarico.QtaDettaglioBase = Entity.DettagliMovimentazione.Master.FirstOrDefault(a => a.NrDettaglioMovimentazione == nrDettaglioMovimentazioneScarico).QtaDettaglioBase;
                rigaCarico.IdLotto = Entity.DettagliMovimentazione.Master.FirstOrDefault(a => a.NrDettaglioMovimentazione == nrDettaglioMovimentazioneScarico).IdLotto;
                rigaCarico.Lotto = Entity.DettagliMovimentazione.Master.FirstOrDefault(a => a.NrDettaglioMovimentazione == nrDettaglioMovimentazioneScarico).Lotto;
                rigaCarico.IdMatricola = Entity.DettagliMovimentazione.Master.FirstOrDefault(a => a.NrDettaglioMovimentazione == nrDettaglioMovimentazioneScarico).IdMatricola;
                rigaCarico.Matricola = Entity.DettagliMovimentazione.Master.FirstOrDefault(a => a.NrDettaglioMovimentazione == nrDettaglioMovimentazioneScarico).Matricola;
                rigaCarico.MatricolaEsterna = Entity.DettagliMovimentazione.Master.FirstOrDefault(a => a.NrDettaglioMovimentazione == nrDettaglioMovimentazioneScarico).MatricolaEsterna;
                rigaCarico.Anno = Entity.DettagliMovimentazione.Master.FirstOrDefault(a => a.NrDettaglioMovimentazione == nrDettaglioMovimentazioneScarico).Anno;
                rigaCarico.IdVariante1 = Entity.DettagliMovimentazione.Master.FirstOrDefault(a => a.NrDettaglioMovimentazione == nrDettaglioMovimentazioneScarico).IdVariante1;
                rigaCarico.Variante1 = Entity.DettagliMovimentazione.Master.FirstOrDefault(a => a.NrDettaglioMovimentazione == nrDettaglioMovimentazioneScarico).Variante1;
                rigaCarico.IdVariante2 = Entity.DettagliMovimentazione.Master.FirstOrDefault(a => a.NrDettaglioMovimentazione == nrDettaglioMovimentazioneScarico).IdVariante2;
                rigaCarico.Variante2 = Entity.DettagliMovimentazione.Master.FirstOrDefault(a => a.NrDettaglioMovimentazione == nrDettaglioMovimentazioneScarico).Variante2;
                rigaCarico.IdVariante3 = Entity.DettagliMovimentazione.Master.FirstOrDefault(a => a.NrDettaglioMovimentazione == nrDettaglioMovimentazioneScarico).IdVariante3;
                rigaCarico.Variante3 = Entity.DettagliMovimentazione.Master.FirstOrDefault(a => a.NrDettaglioMovimentazione == nrDettaglioMovimentazioneScarico).Variante3;
                rigaCarico.IdVariante4 = Entity.DettagliMovimentazione.Master.FirstOrDefault(a => a.NrDettaglioMovimentazione == nrDettaglioMovimentazioneScarico).IdVariante4;
                rigaCarico.Variante4 = Entity.DettagliMovimentazione.Master.FirstOrDefault(a => a.NrDettaglioMovimentazione == nrDettaglioMovimentazioneScarico).Variante4;
                rigaCarico.IdVariante5 = Entity.DettagliMovimentazione.Master.FirstOrDefault(a => a.NrDettaglioMovimentazione == nrDettaglioMovimentazioneScarico).IdVariante5;
                rigaCarico.Variante5 = Entity.DettagliMovimentazione.Master.FirstOrDefault(a => a.NrDettaglioMovimentazione == nrDettaglioMovimentazioneScarico).Variante5;
                rigaCarico.Attributo = Entity.DettagliMovimentazione.Master.FirstOrDefault(a => a.NrDettaglioMovimentazione == nrDettaglioMovimentazioneScarico).Attributo;
                rigaCarico.Commessa = Entity.DettagliMovimentazione.Master.FirstOrDefault(a => a.NrDettaglioMovimentazione == nrDettaglioMovimentazioneScarico).Commessa;
                rigaCarico.SottoCommessa = Entity.DettagliMovimentazione.Master.FirstOrDefault(a => a.NrDettaglioMovimentazione == nrDettaglioMovimentazioneScarico).SottoCommessa;

                // Coordinates are looked up in the optional list by the master row's GetKey().
                // Without a list or a matching entry, all four coordinates are reset to 0 and the
                // empty string.
                CoordinateDepositoCarico coordinate = null;

                if (coordinateDepositoCarico != null)
                {
                    coordinate = coordinateDepositoCarico.FirstOrDefault(a => a.Key == Entity.DettagliMovimentazione.Master.FirstOrDefault(x => x.NrDettaglioMovimentazione == nrDettaglioMovimentazioneScarico).GetKey());
                }

                if (coordinate != null)
                {
                    rigaCarico.IdCoordinataX = coordinate.IdCoordinataX;
                    rigaCarico.CoordinataX = coordinate.CoordinataX;
                    rigaCarico.IdCoordinataY = coordinate.IdCoordinataY;
                    rigaCarico.CoordinataY = coordinate.CoordinataY;
                    rigaCarico.IdCoordinataZ = coordinate.IdCoordinataZ;
                    rigaCarico.CoordinataZ = coordinate.CoordinataZ;
                    rigaCarico.IdCoordinataW = coordinate.IdCoordinataW;
                    rigaCarico.CoordinataW = coordinate.CoordinataW;
                }
                else
                {
                    rigaCarico.IdCoordinataX = 0;
                    rigaCarico.CoordinataX = "";
                    rigaCarico.IdCoordinataY = 0;
                    rigaCarico.CoordinataY = "";
                    rigaCarico.IdCoordinataZ = 0;
                    rigaCarico.CoordinataZ = "";
                    rigaCarico.IdCoordinataW = 0;
                    rigaCarico.CoordinataW = "";
                }
            }
        }

        /// <summary>
        /// True when any row in UnfilteredSlave links to the given master number, whatever its
        /// filter state. It is false when UnfilteredSlave is null, so callers then create the slave
        /// row.
        /// </summary>
        private bool EsisteRigaCarico(int nrDettaglioMovimentazioneScarico)
        {
            if (Entity.DettagliMovimentazione.UnfilteredSlave != null && Entity.DettagliMovimentazione.UnfilteredSlave.FirstOrDefault(a => a.NrDettaglioMovimentazioneLink == nrDettaglioMovimentazioneScarico) != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// After the base assigns a lookup result to a row, re-syncs the current master row's slave
        /// row. A lookup chosen on the master side therefore reaches the slave side at once.
        /// </summary>
        protected override void AssegnaRigaDettaglioMovimentazione(RigaDettaglioMovimentazioneBase riga, RigaDettaglioMovimentazioneBase result)
        {
            base.AssegnaRigaDettaglioMovimentazione(riga, result);

            RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazione = (RigheDettagliMaster).CurrentItem as RigaDettaglioMovimentazioneBase;



            if (!EsisteRigaCarico(rigaDettaglioMovimentazione.NrDettaglioMovimentazione))
            {
                RunWithoutNotification(() =>
                {
                    Entity.SetDettagliMovimentazioneCollegato(rigaDettaglioMovimentazione, false, null);
                });
            }
            else
            {
                RunWithoutNotification(() =>
                {
                    AggiornaRigaCarico(rigaDettaglioMovimentazione.NrDettaglioMovimentazione);
                });
            }
        }

        /// <summary>
        /// Builds the final detail list: the base result plus the slave rows that carry a quantity
        /// or replace another row. Every row is stamped with the linked document ids.
        /// </summary>
        protected override List<RigaDettaglioMovimentazioneBase> GetDettagliResult()
        {
            List<RigaDettaglioMovimentazioneBase> result = base.GetDettagliResult();

            // Slave rows that replace nothing inherit DettaglioFittizioDaImportazione from their
            // linked master, but only when that master is not a fictitious detail.
            foreach (RigaDettaglioMovimentazioneBase riga in Entity.DettagliMovimentazione.UnfilteredSlave.Where(a => a.DettaglioSostituzione == 0))
            {
                var dettaglioPadre = Entity.DettagliMovimentazione.Master.FirstOrDefault(a => a.NrDettaglioMovimentazione == riga.NrDettaglioMovimentazioneLink && a.IsDettaglioFittizio == false);

                if (dettaglioPadre != null)
                {
                    riga.DettaglioFittizioDaImportazione = dettaglioPadre.DettaglioFittizioDaImportazione;
                }
            }

            // A master row whose DettaglioSostituzione names a zero-quantity slave row marks that
            // slave row as RigaSostituita. This loop must run before the AddRange below, which
            // reads the flag.
            foreach (RigaDettaglioMovimentazioneBase riga in Entity.DettagliMovimentazione.Master.Where(a => a.DettaglioSostituzione != 0))
            {
                var dettaglioPadre = Entity.DettagliMovimentazione.UnfilteredSlave
                    .Where(a => a.NrDettaglioMovimentazione == riga.DettaglioSostituzione && a.QtaDettaglio == 0).FirstOrDefault();

                if (dettaglioPadre != null)
                {
                    dettaglioPadre.RigaSostituita = true;
                }
            }

            // Zero-quantity slave rows are dropped unless they were marked as replaced above.
            result.AddRange(Entity.DettagliMovimentazione.UnfilteredSlave.Where(a => a.QtaDettaglio != 0 || a.QtaDettaglioBase != 0 || a.RigaSostituita == true).ToList());

            result.ForEach(a =>
            {
                a.IdDocumentoCollegato = Entity.ParametriDettagli.IdDocumentoCollegato;
                a.IdRigaDocumentoCollegata = Entity.ParametriDettagli.IdRigaDocumentoCollegata;
                a.TipoDocumentoCollegato = Entity.ParametriDettagli.TipoDocumentoCollegato;
            });

            // Returns the Clone() result of each row, cast back to
            // RigaDettaglioMovimentazioneBase, not the rows held by the entity.
            return result.Select(a => a.Clone() as RigaDettaglioMovimentazioneBase).ToList();
        }

        /// <summary>
        /// Hides each pair of master availability columns, unit and base, whose display flag is off
        /// in the parameters.
        /// </summary>
        protected override void ImpostaVisibilitaColonneDisponibile()
        {
            if (!Entity.ParametriDettagli.VisualizzaDisponibile)
            {
                RigheDettagliMaster.HiddenColumns.Add(nameof(RigaDettaglioMovimentazioneBase.QtaGiacenza));
                RigheDettagliMaster.HiddenColumns.Add(nameof(RigaDettaglioMovimentazioneBase.QtaGiacenzaBase));
            }
            if (!Entity.ParametriDettagli.VisualizzaPresuntoDisponibile)
            {
                RigheDettagliMaster.HiddenColumns.Add(nameof(RigaDettaglioMovimentazioneBase.QtaPresuntoDisponibile));
                RigheDettagliMaster.HiddenColumns.Add(nameof(RigaDettaglioMovimentazioneBase.QtaPresuntoDisponibileBase));
            }
            if (!Entity.ParametriDettagli.VisualizzaVendibile)
            {
                RigheDettagliMaster.HiddenColumns.Add(nameof(RigaDettaglioMovimentazioneBase.QtaVendibile));
                RigheDettagliMaster.HiddenColumns.Add(nameof(RigaDettaglioMovimentazioneBase.QtaVendibileBase));
            }
        }

        /// <summary>
        /// Returns depot 1's coordinate count when causale 1 has a negative flag, and depot 2's
        /// otherwise.
        /// </summary>
        protected override short DeterminaCoordinateDeposito1()
        {
            if (Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Negativo)
            {
                return Entity.ParametriDettagli.Deposito1_NumeroCoordinate;
            }
            else
            {
                return Entity.ParametriDettagli.Deposito2_NumeroCoordinate;
            }
        }

        /// <summary>
        /// Hides slave-grid columns that the parameters make irrelevant: lot, serials, year, unused
        /// variants and unused coordinates.
        /// </summary>
        protected override void ImpostaVisibilitaColonne()
        {
            base.ImpostaVisibilitaColonne();

            ImpostaVisibilitaColonneDisponibile();

            if (!Entity.ParametriDettagli.GestitoLotti)
            {
                RigheDettagliSlave.HiddenColumns.Add(nameof(RigaDettaglioMovimentazioneBase.Lotto));
            }

            // Without serial management both serial columns are hidden. With serial management,
            // only the external serial column is hidden, and only when external serials are off.
            if (!Entity.ParametriDettagli.GestitoMatricole)
            {
                RigheDettagliSlave.HiddenColumns.Add(nameof(RigaDettaglioMovimentazioneBase.Matricola));
                RigheDettagliSlave.HiddenColumns.Add(nameof(RigaDettaglioMovimentazioneBase.MatricolaEsterna));
            }
            else if (!Entity.ParametriDettagli.MatricolaEsterna)
            {
                RigheDettagliSlave.HiddenColumns.Add(nameof(RigaDettaglioMovimentazioneBase.MatricolaEsterna));
            }

            if (Entity.NumerazionePerAnno == false)
            {
                RigheDettagliSlave.HiddenColumns.Add(nameof(RigaDettaglioMovimentazioneBase.Anno));
            }

            string nomeColonna = "";

            // Hides variant columns above the configured count. For example, NumeroVarianti 2
            // hides Variante3 to Variante5, and a count of 5 or more hides none.
            for (int i = Entity.ParametriDettagli.NumeroVarianti + 1; i <= 5; i++)
            {
                nomeColonna = "Variante" + i.ToString();
                RigheDettagliSlave.HiddenColumns.Add(nomeColonna);
            }

            short numeroCoordinate = 0;

            // The slave grid takes its coordinate count from depot 2 when causale 1 is negative,
            // and from depot 1 otherwise.
            if (Entity.ParametriDettagli.Causale1_FlagQtaDisponibile == Segno.Negativo)
            {
                numeroCoordinate = Entity.ParametriDettagli.Deposito2_NumeroCoordinate;
            }
            else
            {
                numeroCoordinate = Entity.ParametriDettagli.Deposito1_NumeroCoordinate;
            }

            // Hides coordinates from W downward: 3 hides W, 2 hides W and Z, 1 hides W, Z and Y,
            // and 0 hides all four. Any other count hides none.
            switch (numeroCoordinate)
            {
                case 3:
                    RigheDettagliSlave.HiddenColumns.Add(nameof(RigaDettaglioMovimentazioneBase.CoordinataW));
                    break;
                case 2:
                    RigheDettagliSlave.HiddenColumns.Add(nameof(RigaDettaglioMovimentazioneBase.CoordinataW));
                    RigheDettagliSlave.HiddenColumns.Add(nameof(RigaDettaglioMovimentazioneBase.CoordinataZ));
                    break;
                case 1:
                    RigheDettagliSlave.HiddenColumns.Add(nameof(RigaDettaglioMovimentazioneBase.CoordinataW));
                    RigheDettagliSlave.HiddenColumns.Add(nameof(RigaDettaglioMovimentazioneBase.CoordinataZ));
                    RigheDettagliSlave.HiddenColumns.Add(nameof(RigaDettaglioMovimentazioneBase.CoordinataY));
                    break;
                case 0:
                    RigheDettagliSlave.HiddenColumns.Add(nameof(RigaDettaglioMovimentazioneBase.CoordinataW));
                    RigheDettagliSlave.HiddenColumns.Add(nameof(RigaDettaglioMovimentazioneBase.CoordinataZ));
                    RigheDettagliSlave.HiddenColumns.Add(nameof(RigaDettaglioMovimentazioneBase.CoordinataY));
                    RigheDettagliSlave.HiddenColumns.Add(nameof(RigaDettaglioMovimentazioneBase.CoordinataX));
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
