/*
 * Prepares the report of accounts with no postings up to a verification date. GetHeaderSelection
 * adds lines for the journal-entry type, the account range, the date and the customer or supplier
 * to the base header. GetLocations turns the account bounds into concrete codes, adds flags for
 * definitive and provisional entries, and registers the stored procedure that fills the report
 * table with the shared parameter collection.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF.Engines;
namespace Pellarex.Contabilita
{
    public class ContiNonMovimentatiEngine : InvioMailBaseReportEngine
    {
        protected ContiNonMovimentatiEngine(string itemName)
            : base(itemName)
        {
            // Stores the item name again after the base constructor has run.
            this.mItemName = itemName;
        }

        /// <summary>
        /// Null when mEntity does not hold a ContiNonMovimentatiEntity.
        /// </summary>
        protected ContiNonMovimentatiEntity Entity { get { return this.mEntity as ContiNonMovimentatiEntity; } }

        protected override List<TextItem> GetHeaderSelection()
        {
            FormatInfo lFormats = CurrentUserContext.Data(UserContext.Current);
            // The base texts come first and the lines below are appended after them.
            List<TextItem> lTexts = base.GetHeaderSelection();
            switch (this.Entity.TipoPrimeNote)
            {
                case TipoPrimaNota.Tutte:
                    lTexts.Add(new TextItem("Tutte le Prime Note", -1));
                    break;
                case TipoPrimaNota.Definitiva:
                    lTexts.Add(new TextItem("Prime Note Definitive", -1));
                    break;
                case TipoPrimaNota.Provvisoria:
                    lTexts.Add(new TextItem("Prime Note Provvisorie", -1));
                    break;
                // Any other TipoPrimeNote adds no line.
                default:
                    break;
            }
            // Only one account line is written: the full range when both bounds are set, otherwise
            // whichever bound is present.
            if (!string.IsNullOrWhiteSpace(this.Entity.ContoDal) && !string.IsNullOrWhiteSpace(this.Entity.ContoAl))
            {
                lTexts.Add(new TextItem("Conto Dal {0} Al {1}", -1, this.Entity.ContoDal, this.Entity.ContoAl));
            }
            else if (!string.IsNullOrWhiteSpace(this.Entity.ContoDal))
            {
                lTexts.Add(new TextItem("Dal Conto {0}", -1, this.Entity.ContoDal));
            }
            else if (!string.IsNullOrWhiteSpace(this.Entity.ContoAl))
            {
                lTexts.Add(new TextItem("Fino al Conto {0}", -1, this.Entity.ContoAl));
            }
            lTexts.Add(new TextItem("Data di Verifica {0} ", -1, this.Entity.DataVerifica.ToString(lFormats)));
            if (this.Entity.DettaglioCliFor)
            {
                // A customer or supplier line appears only when detail is on and an IdAnagrafica
                // other than 0 is set; it prints the numeric id.
                if (this.Entity.TipoAnagrafica == TipoAnagraficaOperativa.Cliente && this.Entity.IdAnagrafica != 0)
                {
                    lTexts.Add(new TextItem("Cliente {0}", -1, this.Entity.IdAnagrafica.ToString()));
                }
                if (this.Entity.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore && this.Entity.IdAnagrafica != 0)
                {
                    lTexts.Add(new TextItem("Fornitore {0}", -1, this.Entity.IdAnagrafica.ToString()));
                }
            }
            return lTexts;
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            List<Location> lLocations = base.GetLocations(parameters);
            UtilityGestionaleDataLayer gestionale = base.CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
            // The result is read by position: element 0 is the lower bound and element 1 the upper
            // bound, using the length of ContoDal to size the codes.
            List<string> conti = gestionale.CodBetween(this.Entity.ContoDal, this.Entity.ContoAl, EntityHelper.GetStringLenFromAttribute(this.Entity, "ContoDal"), true, "STDPianoDeiConti", "CodConto");
            parameters.Add(new DataParameter("ContoDal", DataType.String, conti[0]));
            parameters.Add(new DataParameter("ContoAl", DataType.String, conti[1]));
            // Definitive entries are included for both Definitiva and Tutte.
            parameters.Add(new DataParameter("Definitive", DataType.Boolean, this.Entity.TipoPrimeNote == TipoPrimaNota.Definitiva || this.Entity.TipoPrimeNote == TipoPrimaNota.Tutte));
            // Without the provisional-entries module, provisional entries are always excluded,
            // whatever TipoPrimeNote is.
            if (LicenseHelper.IsEnabled(ModuliGestionali.PrimeNoteProvvisorie))
            {
                parameters.Add(new DataParameter("Provvisorie", DataType.Boolean, this.Entity.TipoPrimeNote == TipoPrimaNota.Provvisoria || this.Entity.TipoPrimeNote == TipoPrimaNota.Tutte));
            }
            else
            {
                parameters.Add(new DataParameter("Provvisorie", DataType.Boolean, false));
            }

            // The lambda captures the parameter collection, so the procedure runs with every
            // parameter added above.
            lLocations.Add(new Location()
            {
                ReportTable = "_RPTTMPContiNonMovimentati",
                FillReportTable = () => { DataDBFactory.DBCreate().ExecuteStoredProc("COGContiNonMovimentati", parameters); }
            });

            return lLocations;
        }
    }
}
