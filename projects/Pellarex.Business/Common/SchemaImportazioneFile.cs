/*
 * Describes an import schema and its column rows. Each scalar property is mapped by a Column
 * attribute and has a protected setter, so outside code can read it but can set it only through
 * derived types or serialization. The column rows live in Righe, which starts empty. SetRighe
 * replaces Righe and sets IsValid from whether any rows were supplied.
 */
namespace Pellarex.Common
{
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class SchemaImportazioneFile : EntityDataInfoBase
    {
        /// <summary>
        /// Gives newly created instances an empty row list so Righe is not null before SetRighe
        /// runs. IsValid is not touched here.
        /// </summary>
        public SchemaImportazioneFile()
        {
            Righe = new List<SchemaImportazioneFileRighe>();
        }

        /// <summary>
        /// The property name differs from its column "CodSchema", so mapping goes by the attribute,
        /// not by the property name.
        /// </summary>
        [DataMember]
        [Column(Name = "CodSchema")]
        public string SchemaImportazione { get; protected set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; protected set; }

        [DataMember]
        [Column(Name = "AggiornaDescrizione")]
        public bool AggiornaDescrizione { get; protected set; }

        [DataMember]
        [Column(Name = "AggiungiArticoliNuovi")]
        public bool AggiungiArticoliNuovi { get; protected set; }

        [DataMember]
        [Column(Name = "AggiungiDettagliNuovi")]
        public bool AggiungiDettagliNuovi { get; protected set; }

        [DataMember]
        [Column(Name = "LunghezzaFissa")]
        public bool LunghezzaFissa { get; protected set; }

        [DataMember]
        [Column(Name = "TipoDecodificaArticoli")]
        public TipoDecodificaProdottiFile TipoDecodificaArticoli { get; protected set; }

        /// <summary>
        /// Kept as a string, and its content is not checked in this class.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoSeparatore")]
        public string TipoSeparatore { get; protected set; }

        [DataMember]
        [Column(Name = "TipoFile")]
        public TipoEstensioneFileImportazione TipoFile { get; protected set; }

        [DataMember]
        [Column(Name = "TipoFamiglia")]
        public TipoFamigliaSchemaImportazioneFile TipoFamiglia { get; protected set; }

        [DataMember]
        [Column(Name = "TipoBarCode")]
        public TipoBarCode TipoBarCode { get; protected set; }

        [DataMember]
        [Column(Name = "SchemaBarCodeSoloDocumenti")]
        public bool SchemaBarCodeSoloDocumenti { get; protected set; }

        [DataMember]
        [Column(Name = "GestisceLotti")]
        public bool GestisceLotti { get; protected set; }

        [DataMember]
        [Column(Name = "GestisceMatricole")]
        public bool GestisceMatricole { get; protected set; }

        [DataMember]
        [Column(Name = "Utente")]
        public string Utente { get; protected set; }

        /// <summary>
        /// UltimaModifica and DataInserimento are DateTime values, so an unset one reads as
        /// DateTime.MinValue.
        /// </summary>
        [DataMember]
        [Column(Name = "UltimaModifica")]
        public DateTime UltimaModifica { get; protected set; }

        [DataMember]
        [Column(Name = "IdMemoNote")]
        public int IdMemoNote { get; protected set; }

        [DataMember]
        [Column(Name = "UtenteInserimento")]
        public string UtenteInserimento { get; protected set; }

        [DataMember]
        [Column(Name = "DataInserimento")]
        public DateTime DataInserimento { get; protected set; }


        [DataMember]
        [Column(Name = "AggiornaPrezziSconti")]
        public bool AggiornaPrezziSconti { get; protected set; }

        [DataMember]
        [Column(Name = "GestisciTotaliSuTitolo")]
        public bool GestisciTotaliSuTitolo { get; protected set; }

        #region Colonne

        /// <summary>
        /// Not mapped to a column. The protected setter leaves SetRighe as the public way to
        /// replace the list.
        /// </summary>
        [DataMember]
        public List<SchemaImportazioneFileRighe> Righe { get; protected set; }

        #endregion Colonne

        /// <summary>
        /// Stores the caller's list itself, so later changes the caller makes to it show up here.
        /// IsValid becomes false for an empty list and true otherwise, for example 0 rows gives
        /// false and 3 rows gives true. A null argument throws at the Count check after Righe has
        /// already been set to null.
        /// </summary>
        public void SetRighe(List<SchemaImportazioneFileRighe> righe)
        {
            Righe = righe;
            IsValid = righe.Count != 0;
        }
    }
}
