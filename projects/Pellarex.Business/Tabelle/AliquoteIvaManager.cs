/*
 * Drives the VAT rate form. OnInit creates the CardCommand and points three lookups (Natura,
 * AliquotaScorporoDefault, AliquoteIvaTilby) at their views and filter callbacks. On load, and on
 * changes to TipoIVA, the margin flags or FlagTilby, it recomputes which controls are read-only
 * and resets dependent entity fields. PercentualeIndetraibile and PercentualeIvaACosto are kept
 * mutually exclusive: a nonzero value in one zeroes the other.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Tabelle
{
    public class AliquoteIvaManager : UIManagerBase
    {
        protected CardCommand mServerCommand;

        public AliquoteIvaManager()
        {
        }

        public ControlDescriptor PercIva { get; protected set; }
        public ControlDescriptor PercIndetraibile { get; protected set; }
        public ControlDescriptor PercIvaACosto { get; protected set; }
        public ControlDescriptor ProRata { get; protected set; }
        public ControlDescriptor TipoImposizioneIva { get; protected set; }
        public ControlDescriptor TipoAliquotaFiscalitaAgevolata { get; protected set; }
        public CodeControlDescriptor Natura { get; protected set; }
        public CodeControlDescriptor AliquotaScorporoDefault { get; protected set; }
        public ControlDescriptor MetodoAnalitico { get; protected set; }
        public ControlDescriptor MetodoGlobale { get; protected set; }
        public ControlDescriptor ApplicaBolli { get; protected set; }
        public ControlDescriptor FlagTilby { get; protected set; }
        public CodeControlDescriptor AliquoteIvaTilby { get; protected set; }

        public override void OnInit()
        {
            // Each lookup is given the view it browses and a callback that receives a
            // BrowserFilterArg to add restrictions.
            mServerCommand = CreateCommand<CardCommand>();

            Natura.ViewName = "NaturaIvaPA";
            Natura.BrowserFilter = Natura_BrowserFilter;

            AliquotaScorporoDefault.ViewName = "AliquoteIva";
            AliquotaScorporoDefault.BrowserFilter = AliquotaScorporoDefault_BrowserFilter;

            AliquoteIvaTilby.ViewName = "AliquoteIvaTilby";
            AliquoteIvaTilby.BrowserFilter = AliquoteIvaTilby_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // The three checks run in this order on load. After a TipoIVA change only the first
            // two run again.
            AbilitaControlli();
            CheckAbilitazioneApplicaBolli();
            CheckAbilitazioneIvaAlMargineGlobale();
        }

        public AliquoteIvaEntity Entity { get { return (AliquoteIvaEntity)mEntity; } }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "TipoIVA":
                    // SetTipoIva runs before the controls are re-evaluated, so the read-only
                    // checks see the entity as it stands after that call.
                    Entity.SetTipoIva();
                    AbilitaControlli();
                    CheckAbilitazioneApplicaBolli();
                    break;
                case "PercentualeIndetraibile":
                    // For example, entering 40 as indetraibile sets IVA a costo to 0. Entering 0
                    // leaves the other field unchanged.
                    if (Entity.PercentualeIndetraibile != 0)
                    {
                        Entity.PercentualeIvaACosto = 0;
                    }
                    break;
                case "PercentualeIvaACosto":
                    if (Entity.PercentualeIvaACosto != 0)
                    {
                        Entity.PercentualeIndetraibile = 0;
                    }
                    break;
                case "IvaAlMargine":
                    CheckAbilitazioneIvaAlMargineGlobale();
                    break;
                case "IvaAlMargineGlobale":
                    CheckAbilitazioneIvaAlMargineGlobale();
                    break;
                case "FlagTilby":
                    // Uses the same rule as AbilitaControlli: the Tilby lookup is editable only
                    // while FlagTilby is set.
                    AliquoteIvaTilby.IsReadOnly = !Entity.FlagTilby;
                    break;
            }
        }

        private void CheckAbilitazioneApplicaBolli()
        {
            // Imponibile locks ApplicaBolli and forces it to false. Every other type unlocks it
            // and keeps its current value.
            if (Entity.TipoIVA == TipoIva.Imponibile)
            {
                ApplicaBolli.IsReadOnly = true;
                Entity.ApplicaBolli = false;
            }
            else
            {
                ApplicaBolli.IsReadOnly = false;
            }
        }

        private void CheckAbilitazioneIvaAlMargineGlobale()
        {
            // The branches form a priority chain: GestioneAttivitaSeparate outranks IvaAlMargine,
            // which outranks IvaAlMargineGlobale. In this first branch MetodoAnalitico keeps its
            // previous state and AliquotaScorporoBeniUsati is not cleared.
            if (Entity.GestioneAttivitaSeparate)
            {
                MetodoGlobale.IsReadOnly = true;
                AliquotaScorporoDefault.IsReadOnly = true;
            }
            else if (Entity.IvaAlMargine)
            {
                MetodoGlobale.IsReadOnly = true;
                AliquotaScorporoDefault.IsReadOnly = true;
                Entity.AliquotaScorporoBeniUsati = string.Empty;
            }
            else if (Entity.IvaAlMargineGlobale)
            {
                // This is the only branch that makes the default scorporo rate editable.
                // MetodoGlobale keeps its previous state here.
                MetodoAnalitico.IsReadOnly = true;
                AliquotaScorporoDefault.IsReadOnly = false;
            }
            else
            {
                // With no margin flag set, both methods are editable, and the scorporo rate is
                // locked and emptied.
                MetodoAnalitico.IsReadOnly = false;
                MetodoGlobale.IsReadOnly = false;
                AliquotaScorporoDefault.IsReadOnly = true;
                Entity.AliquotaScorporoBeniUsati = string.Empty;
            }
        }

        private void AbilitaControlli()
        {
            // Only Imponibile unlocks the three percentage fields. ProRata and FiscalitaAgevolata
            // each unlock just their own control.
            PercIndetraibile.IsReadOnly = Entity.TipoIVA != TipoIva.Imponibile;
            PercIva.IsReadOnly = Entity.TipoIVA != TipoIva.Imponibile;
            PercIvaACosto.IsReadOnly = Entity.TipoIVA != TipoIva.Imponibile;
            ProRata.IsReadOnly = Entity.TipoIVA != TipoIva.ProRata;
            TipoAliquotaFiscalitaAgevolata.IsReadOnly = Entity.TipoIVA != TipoIva.FiscalitaAgevolata;
            // FlagTilby becomes read-only as soon as IdTilby is nonzero.
            FlagTilby.IsReadOnly = Entity.IdTilby != 0;
            AliquoteIvaTilby.IsReadOnly = !Entity.FlagTilby;
        }

        private void Natura_BrowserFilter(BrowserFilterArg arg)
        {
            // Like with "N%" limits the list to codes that start with N.
            arg.Filters.Add(new DataParameter("Codice", "Codice", null, DataType.String, Operator.Like, "N%"));
        }

        private void AliquotaScorporoDefault_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                // The pattern combines the parameters below by name. With date validity on, a rate
                // is listed if it ends on or after the application date, or has no end date, and
                // in both cases is fully deductible.
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND PercIndetraibile";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDIva", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDIva", DataType.Date, Operator.Equal, null));
            }
            // Always added, so without date validity the only condition is PercIndetraibile equal
            // to 0.
            arg.Filters.Add(new DataParameter("PercIndetraibile", "PercIndetraibile", "STDIva", DataType.Decimal, Operator.Equal, (decimal)0));
        }

        private void AliquoteIvaTilby_BrowserFilter(BrowserFilterArg arg)
        {
            // Lists only Tilby rates whose Value equals the current PercentualeIva, so the choices
            // depend on the percentage at browse time.
            arg.Filters.Add(new DataParameter("Value", "Value", "STDIvaTilbyView", DataType.Decimal, Operator.Equal, Entity.PercentualeIva));
        }
    }

}
