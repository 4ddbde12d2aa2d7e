/*
 * Specialises the import-schema engine for bar-code schemas. A blank read fixes the family to
 * BarCode and the extension to Nessuno on top of the base defaults. Before saving, PrepareUpdate
 * derives three flags from the field codes of the schema rows.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Data;
using System.Linq;
using Pellarex.Enum;

namespace Pellarex.Servizi
{
	/// <summary>Engine della Card _Anagrafica schemi Importazione_.</summary>
	public class SchemiImportazioneBarCodeEngine : SchemiImportazioneBaseEngine
	{
        #region Costruttori

        /// <summary>
        /// Il costruttore privato forza l'utilizzo della Factory<br />
        /// V. <see cref="EngineBase.CreateInstance{TEngine}(string, object[])"/>
        /// </summary>
        /// <param name="item">Istanza della ICardEngine da costruire.</param>
        protected SchemiImportazioneBarCodeEngine(string item)
            : base(item)
        {
        }

        #endregion

        #region Proprietà

        protected SchemiImportazioneBarCodeEntity Entity
        {
            // If the entity is of another type, as yields null instead of throwing.
            get { return mBusinessEntity as SchemiImportazioneBarCodeEntity; }
        }

        #endregion

        #region Operazioni su database

        protected override AbstractCardEntity Read()
        {
            base.Read();
            // These are set after base.Read, so they override the base defaults.
            Entity.TipoFamiglia = TipoFamigliaSchemaImportazioneFile.BarCode;
            Entity.Estensione = TipoEstensioneFileImportazione.Nessuno;
            return Entity;
        }

        protected override void PrepareUpdate()
		{
			base.PrepareUpdate();
            // The matches are exact, case-sensitive code comparisons. For example, rows Articolo
            // and Quantita give true, while rows Articolo and Lotto give false here but set
            // GestisceLotti.
            Entity.SchemaBarCodeSoloDocumenti = Entity.Righe.Where<RigaSchemaImportazione>(a => a.CodiceCampo == "Quantita" || a.CodiceCampo == "ValoreUnitario").Count() > 0;
            Entity.GestisceLotti = Entity.Righe.Where<RigaSchemaImportazione>(a => a.CodiceCampo == "Lotto").Count() > 0;
            Entity.GestisceMatricole = Entity.Righe.Where<RigaSchemaImportazione>(a => a.CodiceCampo == "Matricola").Count() > 0;
        }

        protected override void Update(DataDB db)
        {
            base.Update(db);
        }

        #endregion
    }
}
