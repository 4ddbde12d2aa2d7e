/*
 * Loads one barcode label type from MAGTipoEtichetteBarCode by its code. CreateEDI reads the main
 * columns and then the label layout, using the same parameters for both reads. It then loads the
 * import schema named by the record through AlbeTorCommon, so the returned entity carries its
 * schema object as well as its code.
 */
namespace Pellarex.Magazzino
{

	using Pellarex.Common;
	using Pellarex.Enum;
	using Pellarex.EstroAF;
	using Pellarex.EstroAF.Engines;
	using Pellarex.EstroAF.Factories;

	public class TipoEtichettaBarCodeDataInfoProvider : EntityDataInfoProviderBase
	{
		protected override System.Type GetEDIType( string EDIName )
		{
			return typeof( TipoEtichettaBarCode );
		}
		protected override System.Type GetGenericParameterType( string ediName )
		{
			// Returns null, so this provider declares no parameter entity type.
			return null;
		}

		protected override EntityDataInfoBase CreateEDI( string entityName )
		{
			Pellarex.EstroAF.DataDB db = Pellarex.EstroAF.DataDBFactory.DBCreate();

            // Both queries below use this same parameter set, so it must hold a value for
            // @CodTipoEtichetta.
            Pellarex.EstroAF.DataParameters dp = Parameters;

			string selectTipoEtichette = @"SELECT CodTipoEtichetta, Descrizione, TipoBarCode, TipoLinguaggioStampante,
                                  SchemaBarCodeSoloDocumenti, SchemaImportazioneBarCode, UsaEtichettaDaFileSystem
                          FROM MAGTipoEtichetteBarCode 
                          WHERE CodTipoEtichetta = @CodTipoEtichetta ";

			// Etichetta is not in this column list. It is filled only by the scalar read below.
			TipoEtichettaBarCode local = db.ExecuteRead<TipoEtichettaBarCode>( selectTipoEtichette.ToString(), dp );

            // The label layout is read by a separate scalar query and stored only when it is not
            // blank, after Base64Helper.Encrypt.
            selectTipoEtichette = "SELECT Etichetta FROM MAGTipoEtichetteBarCode WHERE CodTipoEtichetta = @CodTipoEtichetta ";
            string theStream = db.ExecuteScalar<string>(selectTipoEtichette, dp);
            if (!string.IsNullOrWhiteSpace(theStream))
            {
                local.Etichetta = Base64Helper.Encrypt(theStream);
            }

            // The import schema is loaded only when one is named.
            if (!string.IsNullOrWhiteSpace(local.SchemaImportazioneBarCode))
            {
                local.schemaImportazioneEDI = Pellarex.Common.AlbeTorCommon.GetSchemaImportazioneFile(this.AlbeTor, local.SchemaImportazioneBarCode);
            }
            
			return local;
		}
	}
}
