/*
 * Report engine for the list of received invoices, built on the received-documents list engine.
 * Read loads the entity and sets the registration and warehouse states to 2. GetRecordSelections
 * and GetHeaderSelection read those states and Numerazione under matching conditions. For a state
 * of 0 or 1 they add a boolean filter on Entity.TableName and its header line; for any other value
 * they add neither. A non-blank Numerazione adds an equality filter on SezionaleIva and a
 * Sezionale header line.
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
    /// Elenco fatture ricevute Report Engine class
    /// </summary>
    /// <creation date="13/06/2006"></creation>
    public class ElencoFattureRicevuteReportEngine : ElencoDocumentiRicevutiReportEngine
    {
        // protected constructors
        protected ElencoFattureRicevuteReportEngine(string itemName) : base(itemName) { }

        // protected properties
        protected ElencoFattureRicevuteReportEntity Entity
        {
            get
            {
                return this.mEntity as ElencoFattureRicevuteReportEntity;
            }
        }

        // protected override methods
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            // A state of 2 matches neither 0 nor 1 in the later overrides. Unless the state is
            // changed after Read, no Registrato or Magazzino filter is added and both kinds of
            // document are listed.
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
                // State 0 keeps only documents with Registrato false and state 1 only those with
                // it true. These two checks are separate ifs on the same value, so at most one of
                // them fires.
                parameters.Add(new DataParameter("Registrato", "Registrato", Entity.TableName, DataType.Boolean, Operator.Equal, false));
            }
            if (Entity.StatoRegistrazione == 1)
            {
                parameters.Add(new DataParameter("Registrato", "Registrato", Entity.TableName, DataType.Boolean, Operator.Equal, true));
            }

            // Stato attualizzazione movimenti di Magazzino
            if (Entity.StatoMagazzino == 0)
            {
                // The warehouse state works the same way on the Magazzino column. For example,
                // StatoMagazzino 1 adds Magazzino = true.
                parameters.Add(new DataParameter("Magazzino", "Magazzino", Entity.TableName, DataType.Boolean, Operator.Equal, false));
            }
            if (Entity.StatoMagazzino == 1)
            {
                parameters.Add(new DataParameter("Magazzino", "Magazzino", Entity.TableName, DataType.Boolean, Operator.Equal, true));
            }

            // sezionale iva
            if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                // A null, empty or whitespace-only Numerazione adds no filter; any other text must
                // equal SezionaleIva exactly.
                parameters.Add(new DataParameter("SezionaleIva", "SezionaleIva", Entity.TableName, DataType.String, Operator.Equal, Entity.Numerazione));
            }

            // save parameters
            return parameters;
        }

        /// <summary>
        /// The lines are appended after the base items in a fixed order: warehouse, sezionale,
        /// registration. Each uses the same condition as its filter in GetRecordSelections, so the
        /// header lists only the restrictions that were applied.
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
