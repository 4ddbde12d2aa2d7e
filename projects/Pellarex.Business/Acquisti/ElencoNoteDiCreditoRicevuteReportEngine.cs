/*
 * Report engine for the list of received credit notes, with the same filtering scheme as the
 * received-invoices list. Read resets the registration and warehouse states to 2 after the base
 * read. GetRecordSelections maps states 0 and 1 to false and true equality filters on Registrato
 * and Magazzino in Entity.TableName. It also adds a SezionaleIva filter when Numerazione is not
 * blank. GetHeaderSelection adds a text line for each of those cases, under the same conditions.
 */
using System.Collections.Generic;

using Pellarex.Acquisti;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Operativi;
using Pellarex.Common;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Elenco note di credito ricevute Report Engine class
    /// </summary>
    /// <creation date="16/05/2006"></creation>
    public class ElencoNoteDiCreditoRicevuteReportEngine : ElencoDocumentiRicevutiReportEngine
    {
        // protected constructors
        protected ElencoNoteDiCreditoRicevuteReportEngine(string itemName) : base(itemName) { }

        // protected properties
        protected ElencoNoteDiCreditoRicevuteReportEntity Entity
        {
            get
            {
                return this.mEntity as ElencoNoteDiCreditoRicevuteReportEntity;
            }
        }

        // protected override methods
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            // Both states set to 2 fall outside the 0 and 1 checks. Left unchanged, they add no
            // registration or warehouse filter, and documents in either state are included.
            Entity.StatoMagazzino = 2;
            Entity.StatoRegistrazione = 2;

            return Entity;
        }
        protected override DataParameters GetRecordSelections()
        {
            // get super parameters (client/supplier, date, classe)
            DataParameters parameters = base.GetRecordSelections();

            // Stato registrazione documento
            if (Entity.StatoRegistrazione == 0)
            {
                // Only 0 and 1 are mapped, to false and true. Any other state value leaves the
                // column unfiltered.
                parameters.Add(new DataParameter("Registrato", "Registrato", Entity.TableName, DataType.Boolean, Operator.Equal, false));
            }
            if (Entity.StatoRegistrazione == 1)
            {
                parameters.Add(new DataParameter("Registrato", "Registrato", Entity.TableName, DataType.Boolean, Operator.Equal, true));
            }

            // Stato attualizzazione movimenti di Magazzino
            if (Entity.StatoMagazzino == 0)
            {
                // For example, StatoMagazzino 0 keeps only documents whose Magazzino flag is
                // false.
                parameters.Add(new DataParameter("Magazzino", "Magazzino", Entity.TableName, DataType.Boolean, Operator.Equal, false));
            }
            if (Entity.StatoMagazzino == 1)
            {
                parameters.Add(new DataParameter("Magazzino", "Magazzino", Entity.TableName, DataType.Boolean, Operator.Equal, true));
            }

            // A whitespace-only value counts as blank, so it adds no filter. Other values are
            // matched exactly against SezionaleIva as a string.
            if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                parameters.Add(new DataParameter("SezionaleIva", "SezionaleIva", Entity.TableName, DataType.String, Operator.Equal, Entity.Numerazione));
            }

            return parameters;
        }
        /// <summary>
        /// The header lines follow the base items in this order: warehouse, sezionale,
        /// registration. Each is guarded like the matching filter, so text and selection agree.
        /// </summary>
        protected override List<TextItem> GetHeaderSelection()
        {
            // get super items (date, numerazione)
            List<TextItem> items = base.GetHeaderSelection();

            // add magazzino stato
            if (Entity.StatoMagazzino == 0)
            {
                items.Add(
                    new TextItem("Magazzino non Registrato", -1)
                );
            }
            if (Entity.StatoMagazzino == 1)
            {
                items.Add(
                    new TextItem("Magazzino Registrato", -1)
                );
            }

            // sezionale
            if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                items.Add(
                     new TextItem("Sezionale: {0}", -1, Entity.Numerazione)
                     );
            }

            // stato registrazione
            if (Entity.StatoRegistrazione == 0)
            {
                items.Add(new TextItem("Non Registrati", -1));
            }
            if (Entity.StatoRegistrazione == 1)
            {
                items.Add(new TextItem("Registrati", -1));
            }

            // save
            return items;
        }

    }
}
