/*
 * Keeps the monthly periodicity values of a parameters card consistent within calendar quarters.
 * Whenever the user sets any month to Mensile, OnDataChanged forces the other two months of the
 * same quarter to Mensile as well. The entity is read through Entity, which casts the base class's
 * mEntity. After a Modify action completes, OnAfterAction unlocks the Anno control.
 */
using Pellarex.EstroAF;
using System;

namespace Pellarex.Anagrafiche
{
    public class ParametriBLManager : UIManagerBase
    {
        protected CardCommand mServerCommand;

        public ParametriBLManager()
        {
        }
        public ParametriBLEntity Entity
        {
            // This is a direct cast, so if mEntity holds another type it throws
            // InvalidCastException instead of returning null.
            get { return (ParametriBLEntity)mEntity; }
        }

        /// <summary>
        /// Not assigned in this class, but OnAfterAction dereferences it, so it has to be set
        /// before a Modify action completes.
        /// </summary>
        public ControlDescriptor Anno { get; protected set; }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<CardCommand>();
        }
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            // e.Property is the name of the changed entity property. Months are grouped Jan–Mar,
            // Apr–Jun, Jul–Sep and Oct–Dec, and Mensile on one month makes its whole quarter
            // Mensile. For example, setting PeriodoMaggio to Mensile also sets PeriodoAprile and
            // PeriodoGiugno. Moving a month away from Mensile leaves the other two months of its
            // quarter as they are.
            switch (e.Property)
            {
                case "PeriodoGennaio":
                    if (Entity.PeriodoGennaio == Enum.TipoPeriodicitaBlackList.Mensile)
                        Entity.PeriodoFebbraio = Entity.PeriodoMarzo = Enum.TipoPeriodicitaBlackList.Mensile;
                    break;
                case "PeriodoFebbraio":
                    if (Entity.PeriodoFebbraio == Enum.TipoPeriodicitaBlackList.Mensile)
                        Entity.PeriodoGennaio = Entity.PeriodoMarzo = Enum.TipoPeriodicitaBlackList.Mensile;
                    break;
                case "PeriodoMarzo":
                    if (Entity.PeriodoMarzo == Enum.TipoPeriodicitaBlackList.Mensile)
                        Entity.PeriodoGennaio = Entity.PeriodoFebbraio = Enum.TipoPeriodicitaBlackList.Mensile;
                    break;
                case "PeriodoAprile":
                    if (Entity.PeriodoAprile == Enum.TipoPeriodicitaBlackList.Mensile)
                        Entity.PeriodoMaggio = Entity.PeriodoGiugno = Enum.TipoPeriodicitaBlackList.Mensile;
                    break;
                case "PeriodoMaggio":
                    if (Entity.PeriodoMaggio == Enum.TipoPeriodicitaBlackList.Mensile)
                        Entity.PeriodoAprile = Entity.PeriodoGiugno = Enum.TipoPeriodicitaBlackList.Mensile;
                    break;
                case "PeriodoGiugno":
                    if (Entity.PeriodoGiugno == Enum.TipoPeriodicitaBlackList.Mensile)
                        Entity.PeriodoAprile = Entity.PeriodoMaggio = Enum.TipoPeriodicitaBlackList.Mensile;
                    break;
                case "PeriodoLuglio":
                    if (Entity.PeriodoLuglio == Enum.TipoPeriodicitaBlackList.Mensile)
                        Entity.PeriodoAgosto = Entity.PeriodoSettembre = Enum.TipoPeriodicitaBlackList.Mensile ;
                    break;
                case "PeriodoAgosto":
                    if (Entity.PeriodoAgosto == Enum.TipoPeriodicitaBlackList.Mensile)
                        Entity.PeriodoLuglio = Entity.PeriodoSettembre = Enum.TipoPeriodicitaBlackList.Mensile;
                    break;
                case "PeriodoSettembre":
                    if (Entity.PeriodoSettembre == Enum.TipoPeriodicitaBlackList.Mensile)
                        Entity.PeriodoLuglio = Entity.PeriodoAgosto = Enum.TipoPeriodicitaBlackList.Mensile;
                    break;
                case "PeriodoOttobre":
                    if (Entity.PeriodoOttobre == Enum.TipoPeriodicitaBlackList.Mensile)
                        Entity.PeriodoNovembre = Entity.PeriodoDicembre = Enum.TipoPeriodicitaBlackList.Mensile;
                    break;
                case "PeriodoNovembre":
                    if (Entity.PeriodoNovembre == Enum.TipoPeriodicitaBlackList.Mensile)
                        Entity.PeriodoOttobre = Entity.PeriodoDicembre = Enum.TipoPeriodicitaBlackList.Mensile;
                    break;
                case "PeriodoDicembre":
                    if (Entity.PeriodoDicembre == Enum.TipoPeriodicitaBlackList.Mensile)
                        Entity.PeriodoOttobre = Entity.PeriodoNovembre = Enum.TipoPeriodicitaBlackList.Mensile;
                    break;
            }
        }


        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

            // Only the Modify action gets extra handling; every other action just runs the base
            // logic.
            switch (action)
            {
                case "Modify":
                    // Anno becomes editable after Modify, and no code in this class sets it
                    // read-only again.
                    Anno.IsReadOnly = false;
                    break;
            }
        }
    }
}
