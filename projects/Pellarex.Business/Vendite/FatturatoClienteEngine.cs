/*
 * Builds the record filter and the printed header of selection criteria for a customer turnover
 * report, on top of the inherited customer/supplier engine. GetRecordSelections takes the base
 * filters, adds an optional shipping-address range on the detail table, then gives every parameter
 * with an empty table name the document head table. GetHeaderSelection appends period, customer
 * category, customer, address range and sort order lines after the base ones. ImpostaNomiTabelle
 * lets the base map table names and then swaps the customer registry table for the one named by
 * the entity.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Operativi;
using System;
using System.Collections.Generic;
using System.Resources;

namespace Pellarex.Vendite
{
	public class FatturatoClienteEngine : FatturatoAcquistatoCliForEngine
    {

        /// <summary>
        /// costruttore dell'EntityEngine
        /// </summary>
        /// <param name="itemName">chiave in elaborationitem</param>
        protected FatturatoClienteEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// Typed view of the shared mEntity; the as cast yields null when mEntity is not a
        /// FatturatoClienteEntity, and the member accesses below would then throw.
        /// </summary>
        protected FatturatoClienteEntity Entity
        {
            get { return mEntity as FatturatoClienteEntity; }
        }

        /// <summary>
        /// Viene definita la selezione generica in base a quella specifica se pure applicabile in questo contesto.
        /// </summary>
        protected override DataParameters GetRecordSelections()
        {
            DataParameters Selection = base.GetRecordSelections();

            if (Entity.DaIndirizzoSpedizioneMerce != 0)
            {
                // The range is built as [Da, max(Da, A)]: with Da 5 and A 9 it is 5..9, while with
                // A left at 0 or below Da, e.g. Da 5 and A 2, it becomes 5..5 and only that one
                // address is kept.
                List<int> idIndirizzi = new List<int>();
                idIndirizzi.Add(Entity.DaIndirizzoSpedizioneMerce);
                idIndirizzi.Add(Math.Max(Entity.DaIndirizzoSpedizioneMerce, Entity.AIndirizzoSpedizioneMerce));

                // Added before the loop below, so if TabellaCoda is empty this parameter too is
                // joined to the head table.
                Selection.Add(new DataParameter("IdIndirizzoMerce", "IdIndirizzoMerce", Entity.TabellaCoda, DataType.Int, Operator.Between, idIndirizzi));
            }


            // Nel caso in cui la TableName non sia specificata congiunzione con tabella di testa
            foreach (DataParameter par in Selection)
            {
                if (par.TableName == "")
                {
                    par.TableName = "ATTDocTeste";
                }
            }
            
            return Selection;
        }

        /// <summary>
        /// Estensione dell'header per i criteri di selezione.
        /// </summary>
        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> header = base.GetHeaderSelection();

            // A range inside one month gives a single-month line; the same month in two different
            // years fails the year test and falls to the last, four-value form.
            if (Entity.MeseDa == Entity.MeseA && Entity.AnnoDa == Entity.AnnoA)
            {
                header.Add(new TextItem("Mese di {0} del {1}", -1, new String[] {DateUtility.NomeMeseLong(Entity.MeseDa), Entity.AnnoDa.ToString()}));
            }
            else if (Entity.AnnoDa == Entity.AnnoA)
            {
                header.Add(new TextItem("Dal mese di {0} al mese di {1} del {2}", -1, new String[] {DateUtility.NomeMeseLong(Entity.MeseDa), DateUtility.NomeMeseLong(Entity.MeseA), Entity.AnnoA.ToString()}));
            }
            else
            {
                header.Add(new TextItem("Dal mese di {0} del {1} al mese di {2} del {3}", -1, new String[] {DateUtility.NomeMeseLong(Entity.MeseDa), Entity.AnnoDa.ToString(), DateUtility.NomeMeseLong(Entity.MeseA), Entity.AnnoA.ToString()}));
            }

            if (!string.IsNullOrWhiteSpace(Entity.CategoriaAnagrafica))
            {
                header.Add(new TextItem("Cat. Clienti: {0}", -1, new String[] { Entity.CategoriaAnagrafica }));
            }

            if (Entity.Anagrafica != 0)
            {
                Anagrafica ana = AlbeTorCommon.GetAnagrafica(AlbeTor, Entity.Anagrafica);

                header.Add(new TextItem("Cliente: {0}", -1, new String[] { ana.RagioneSociale }));
                // Address lines are written only when a customer is selected, and the branch
                // depends on which bounds are non-zero; with both zero nothing is added.
                if (Entity.DaIndirizzoSpedizioneMerce != 0 && Entity.AIndirizzoSpedizioneMerce != 0)
                {
                    header.Add(new TextItem("Dall'ind.: {0} All'ind.: {1}", -1, new String[] { Entity.DaIndirizzoSpedizioneMerce.ToString(), Entity.AIndirizzoSpedizioneMerce.ToString() }));
                }
                else if (Entity.DaIndirizzoSpedizioneMerce != 0 && Entity.AIndirizzoSpedizioneMerce == 0)
                {
                    header.Add(new TextItem("Dall'ind.: {0}", -1, new String[] { Entity.DaIndirizzoSpedizioneMerce.ToString() }));
                }
                else if (Entity.DaIndirizzoSpedizioneMerce == 0 && Entity.AIndirizzoSpedizioneMerce != 0)
                {
                    header.Add(new TextItem("All'ind.: {0}", -1, new String[] { Entity.AIndirizzoSpedizioneMerce.ToString() }));
                }
            }
            
            if (Entity.OrdinatoPerAnagrafica)
            {
                header.Add(new TextItem("Ordinato per anagrafica", -1));
            }
            else
            {
                header.Add(new TextItem("Ordinato per fatturato", -1));
            }

            return header;
        }


        #region funzioni ausiliarie

        protected override DataParameters ImpostaNomiTabelle(DataParameters param)
        {
            DataParameters selezione = base.ImpostaNomiTabelle(param);

            foreach (DataParameter p in selezione)
            {
                // Compared in upper case so any casing of the name matches; the entity then
                // supplies the actual customer table name.
                if(p.TableName.ToUpper()== "ANAGRAFICACLIENTI")
                {
                    p.TableName = Entity.TabellaAnagraficaClienti;
                }
            }

            return selezione;
        }

        #endregion
	}

}
