/*
 * Drives a modal that edits the entity's FiscalitaAgevolata record. On load it makes one of the
 * two amount-enabling controls read-only, depending on whether the operation is passive. It also
 * points the IdAnagrafica lookup at suppliers or customers, filtered on SoggettoBL, and copies
 * IdRigaContabile from the entity's Parametri. Edits to the listed amount and counterpart fields
 * mark the record as modified. The "Ok" action hands the record back as the modal's Result.
 */
using System;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    public class DatiFiscalitaAgevolataManager : UIManagerBase
    {
        #region
        protected ModalCommand mServerCommand;
        #endregion

        #region Constructor

        public DatiFiscalitaAgevolataManager()
        {
        }

        public DatiFiscalitaAgevolataEntity Entity => mEntity as DatiFiscalitaAgevolataEntity;

        public ControlDescriptor AbilitaImportoAttivo { get; protected set; }

        public ControlDescriptor AbilitaImportoPassivo { get; protected set; }

        public CodeControlDescriptor IdAnagrafica { get; protected set; }
        #endregion

        #region Init

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // For a passive operation the active-side control is locked and the lookup browses
            // suppliers. Otherwise the passive side is locked and the lookup browses customers, so
            // each load locks exactly one of the two controls.
            if (Entity.FiscalitaAgevolata.OperazionePassiva)
            {
                AbilitaImportoAttivo.IsReadOnly = true;
                IdAnagrafica.ViewName = "AnagraficaFornitori";
            }
            else
            {
                AbilitaImportoPassivo.IsReadOnly = true;
                IdAnagrafica.ViewName = "AnagraficaClienti";
            }

            IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            // Applied on top of the starting view, this filter keeps only rows whose SoggettoBL
            // equals true.
            IdAnagrafica.BrowserFilter = IdAnagrafica_BrowserFilter;

            // This runs on every load, so the record carries the accounting row id from the
            // parameters and any earlier value is overwritten.
            Entity.FiscalitaAgevolata.IdRigaContabile = Entity.Parametri.IdRigaContabile;
        }

        private void IdAnagrafica_BrowserFilter(BrowserFilterArg filter)
        {
            filter.Filters.Add(new DataParameter("SoggettoBL", "SoggettoBL", null, EstroAF.DataType.Boolean, EstroAF.Operator.Equal, true));
        }

        /// <summary>
        /// A change to any of these fields sets RigaModificata. This manager never clears the flag,
        /// so changing a value back still leaves it true.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            switch (e.Property)
            {
                case nameof(DatiFiscalitaAgevolata.ImportoImpNonImpEsenti):
                case nameof(DatiFiscalitaAgevolata.ImpostaImpNonImpEsenti):
                case nameof(DatiFiscalitaAgevolata.ImportoBeniNonSoggettiIva):
                case nameof(DatiFiscalitaAgevolata.ImportoComplessivoNonSoggettiIva):
                case nameof(DatiFiscalitaAgevolata.ImportoNoteVariazione):
                case nameof(DatiFiscalitaAgevolata.ImpostaNoteVariazione):
                case nameof(DatiFiscalitaAgevolata.ImportoServiziNonSoggettiIva):
                case nameof(DatiFiscalitaAgevolata.IdAnagrafica):
                    Entity.FiscalitaAgevolata.RigaModificata = true;
                    break;
            }
        }
        #endregion

        #region Action Generali

        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Ok":
                    // Result is the same FiscalitaAgevolata instance that was edited, not a copy.
                    Entity.Result = Entity.FiscalitaAgevolata;
                    break;
            }
        }
        #endregion
    }
}
