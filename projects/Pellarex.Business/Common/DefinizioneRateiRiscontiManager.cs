/*
 * Drives a modal grid of accrual and deferral rows. It keeps each row's start date, end date and
 * day count consistent as the user edits them, and recomputes the entity totals when an amount
 * changes or a row is deleted. On Ok it copies the rows, sorted by NumeroRiga, into Entity.Result.
 * Rows can be rebuilt wholly from the source parameters, or topped up for accounting rows whose
 * amount is not yet fully covered. OnInit must run first, because it wires the grid callbacks that
 * the editing rules depend on.
 */
using System;
using System.Linq;
using System.Data;
using System.Collections.Generic;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    public class DefinizioneRateiRiscontiManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;

        public DefinizioneRateiRiscontiManager()
        {
        }

        /// <summary>
        /// Casts the base mEntity, so it yields null if the bound entity is of another type.
        /// </summary>
        public DefinizioneRateiRiscontiEntity Entity { get { return mEntity as DefinizioneRateiRiscontiEntity; } }

        public GridControlDescriptor RigheDefinizioneRateiRisconti { get; protected set; }


        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();
            // The grid's new-row line is off, so rows appear only through the duplicate and
            // regenerate actions.
            RigheDefinizioneRateiRisconti.AllowAddNew = false;
            RigheDefinizioneRateiRisconti.BeforeDataEdit = RigheDefinizioneRateoRisconto_BeforeDataEdit;
            RigheDefinizioneRateiRisconti.AfterDelete = RigheDefinizioneRateoRisconto_AfterDelete;
        }

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "CMDuplicaRiga":
                case "RigeneraParziale": 
                    // Both actions read ParametriDaPrimaNota, so they are enabled only when the
                    // modal was opened from that source.
                    return Entity.ModaleDaPrimaNota;
            }
            return base.OnAllowAction(action);
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            var riga = e.CurrentItem as RigaDefinizioneRateiRisconti;

            switch (e.Property)
            {
                case "NrGiorniCompetenza":
                    // If there is no start date yet, the competence date is used as the start.
                    if (riga.DataInizio.IsNullDate())
                        riga.DataInizio = riga.DataCompetenza;
                    // The end date is set only when a start date exists. The range is inclusive: a
                    // start of 1 Jan with 31 days gives an end of 31 Jan.
                    if (riga.DataInizio != DBHelper.NullDateValue)
                        riga.DataFine = riga.DataInizio.AddDays(riga.NrGiorniCompetenza - 1);
                    break;

                case "DataInizio":
                    // A non-zero day count is kept and the end date moves with the start.
                    // Otherwise the count is derived from an existing end date.
                    if ((!riga.DataInizio.IsNullDate()) && (riga.NrGiorniCompetenza) != 0)
                    {
                        riga.DataFine = riga.DataInizio.AddDays(riga.NrGiorniCompetenza - 1);
                    }
                    else if (!riga.DataInizio.IsNullDate() && !riga.DataFine.IsNullDate())
                    {
                        // Inclusive count: 1 Jan to 10 Jan is 9 days apart, plus 1, giving 10. The
                        // result is cast to short.
                        riga.NrGiorniCompetenza = (short)((riga.DataFine - riga.DataInizio).Days + 1);
                    }
                    break;

                case "DataFine":
                    if ((!riga.DataInizio.IsNullDate()) && (!riga.DataFine.IsNullDate()))
                    {
                        // Editing the end date always recomputes the day count and never moves the
                        // start date.
                        riga.NrGiorniCompetenza = (short)((riga.DataFine - riga.DataInizio).Days + 1);
                    }
                    break;

                case "ImportoVB":
                    Entity.SetTotali();
                    break;

                default:
                    break;
            }
        }

        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Ok":
                    // Result is a new list. OrderBy is stable, so rows that share a NumeroRiga,
                    // such as duplicates, keep their insertion order.
                    Entity.Result = Entity.RigheDefinizioneRateiRisconti.OrderBy(r => r.NumeroRiga).ToList();
                    break;

                case "RigeneraParziale":
                    // With no rows there is nothing to compare against, so a partial request falls
                    // back to full regeneration.
                    if (Entity.RigheDefinizioneRateiRisconti.Count() == 0)
                        RigeneraTotale();
                    else
                        RigeneraParziale();
                    break;

                case "RigeneraTotale":
                    RigeneraTotale();
                    break;

                case "CMDuplicaRiga":
                    DuplicaRigaRateoRisconto();
                    break;

                default:
                    break;
            }
        }

        void DuplicaRigaRateoRisconto()
        {
            if (Entity.RigheDefinizioneRateiRisconti.Count == 0)
                return;
            var currentItem = RigheDefinizioneRateiRisconti.CurrentItem as RigaDefinizioneRateiRisconti;
            // The copy keeps the account, row number, accounting row id and day count. Its dates
            // restart from the competence date. ImportoVB is not copied and totals are not
            // recomputed here.
            Entity.RigheDefinizioneRateiRisconti.Add(new RigaDefinizioneRateiRisconti
            {
                CodContoContropartita = currentItem.CodContoContropartita,
                DescrizioneContropartita = currentItem.DescrizioneContropartita,
                DataInizio = Entity.ParametriDaPrimaNota.DataCompetenza,
                DataFine = Entity.ParametriDaPrimaNota.DataCompetenza.AddDays(currentItem.NrGiorniCompetenza - 1),
                NumeroRiga = currentItem.NumeroRiga,
                IdRigaContabile = currentItem.IdRigaContabile,
                NrGiorniCompetenza = currentItem.NrGiorniCompetenza
            });
        }

        void RigeneraTotale()
        {
            var righeDefinizioneRateiRisconti = new List<RigaDefinizioneRateiRisconti>();
            // From prima nota the parameters yield a list of rows; otherwise the document-row
            // parameters yield a single row.
            if (Entity.ModaleDaPrimaNota)
                righeDefinizioneRateiRisconti = Entity.ParametriDaPrimaNota.CalcolaDefinizioneRateiRisconti();
            else
                righeDefinizioneRateiRisconti.Add(Entity.ParametriDaRigaDoc.CalcolaDefinizioneRateoRisconto());
            // Replaces the whole collection, so any manual edits and duplicates are discarded.
            Entity.RigheDefinizioneRateiRisconti = new ObservableList<RigaDefinizioneRateiRisconti>(righeDefinizioneRateiRisconti);
            Entity.SetTotali();
        }

        void RigeneraParziale()
        {
            // Rows with IdRigaContabile 0 cannot be matched to an accounting row, so the partial
            // rebuild is refused and a warning is shown.
            if (Entity.RigheDefinizioneRateiRisconti.Where(r => r.IdRigaContabile == 0).Count() > 0)
            {
                var messages = new MessageList();
                messages.Add(new MessageItem("Non è stato possibile rigenerare le righe mancanti. Esistono righe di ratei e risconti non associate a righe contabili", -1));
                this.ClientCommand.ShowUserMessage(new TextItem("Attenzione!"), messages);
            }
            else
            {
                foreach(var rigaContabile in Entity.ParametriDaPrimaNota.ParametriRigheContabiliDefault)
                {
                    // Adds up what existing rows already assign to this accounting row. Only a
                    // shortfall adds a row for the remainder: an amount of 1000 with 600 assigned
                    // adds a row of 400.
                    var totaleAssociatoRiga = Entity.RigheDefinizioneRateiRisconti.Where(d => d.IdRigaContabile == rigaContabile.IdRigaContabile).Sum(s => s.ImportoVB);
                    if (totaleAssociatoRiga < rigaContabile.ImportoVB)
                        Entity.RigheDefinizioneRateiRisconti.Add(new RigaDefinizioneRateiRisconti
                        {
                            CodContoContropartita = rigaContabile.CodContoContropartita,
                            DescrizioneContropartita = rigaContabile.DescrizioneContropartita,
                            NrGiorniCompetenza = rigaContabile.NumeroGiorniRateiRisconti,
                            DataInizio = Entity.ParametriDaPrimaNota.DataCompetenza,
                            DataFine = Entity.ParametriDaPrimaNota.DataCompetenza.AddDays(rigaContabile.NumeroGiorniRateiRisconti - 1),
                            NumeroRiga = rigaContabile.NumeroRigaContabile,
                            IdRigaContabile = rigaContabile.IdRigaContabile,
                            ImportoVB = rigaContabile.ImportoVB - totaleAssociatoRiga
                        });
                }
                Entity.SetTotali();
            }
        }

        void RigheDefinizioneRateoRisconto_BeforeDataEdit(BeforeDataEditArg args)
        {
            // When opened from prima nota every field stays editable. Otherwise setting
            // CancelMessage blocks edits to ImportoVB.
            if (Entity.ModaleDaPrimaNota)
                return;
            if (args.CurrentItem is RigaDefinizioneRateiRisconti && args.Property == "ImportoVB")
                args.CancelMessage = new TextItem("Campo non editabile");
        }

        void RigheDefinizioneRateoRisconto_AfterDelete(AfterDeleteArg args)
        {
            // Deletions change the amounts, so totals are recomputed just as after an ImportoVB
            // edit.
            Entity.SetTotali();
        }
    }
}
