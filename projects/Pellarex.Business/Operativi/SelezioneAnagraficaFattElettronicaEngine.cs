/*
 * Modal engine that lists supplier records matching a given VAT number and tax code, so that one
 * can be chosen. Read runs the base read and then LeggiAnagrafiche, which queries STDAnagrafiche
 * with both values passed as parameters and stores the rows in the entity's table.
 */
using System.Linq;
using System.Text;
using Pellarex.CRM;
using Pellarex.EstroAF;

using Pellarex.EstroAF.Engines;
using Pellarex.Scadenziario;
using Pellarex.Servizi;
using Pellarex.Tabelle;
using Pellarex.Trasporti;
using Pellarex.Common;

using Pellarex.Acquisti;
using Pellarex.Anagrafiche;
using Pellarex.Magazzino;
using Pellarex.Vendite;

using Pellarex.Enum;

namespace Pellarex.Operativi
{
    /// <summary> Engine modale per la scelta dell'anagrafica in base alla partita iva e cf 
    /// </summary>   
    internal class SelezioneAnagraficaFattElettronicaEngine : ModalEngineBase
    {
        /// <summary> Costruttore classe engine</summary>
        /// <param name="itemName">Nome elemento che gestisce l'engine</param> 
        protected SelezioneAnagraficaFattElettronicaEngine(string itemName) : base(itemName)
        {
        }

        /// <summary> entità</summary>
        public SelezioneAnagraficaFattElettronicaEntity Entity { get { return mEntity as SelezioneAnagraficaFattElettronicaEntity; } }


        /// <summary> Legge la entity</summary>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            LeggiAnagrafiche(param);

            return Entity;
        }

        private void LeggiAnagrafiche(GenericParamEntity param)
        {
            // The parameters are expected to be a ParamSelezioneAnagraficheFattEle, since
            // PartitaIva and CodiceFiscale are read from them.
            var par = param as ParamSelezioneAnagraficheFattEle;
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parameters = new DataParameters();
            StringBuilder sql = new StringBuilder();


            parameters.Add(new DataParameter("PartitaIva", DataType.String, par.PartitaIva));
            parameters.Add(new DataParameter("CodiceFiscale", DataType.String, par.CodiceFiscale));

            sql.Append("SELECT IdAnagrafica, RagioneSociale, CodiceFiscale, Citta, Provincia, CodNazione, CodDivisa ");
            sql.Append("FROM STDAnagrafiche ");
            // Both VAT number and tax code must match, and only records flagged as supplier with
            // Fornitore = 1 are returned.
            sql.Append("WHERE PartitaIva = @PartitaIva AND CodiceFiscale = @CodiceFiscale AND Fornitore = 1");

            // Each row maps to RigaSelezioneAnagrafiche and carries id, company name, tax code,
            // city, province, country and currency code.
            Entity.TabellaAnagrafiche = db.ExecuteRead<ObservableList<RigaSelezioneAnagrafiche>>(sql.ToString(), parameters);
        }
    }
}
