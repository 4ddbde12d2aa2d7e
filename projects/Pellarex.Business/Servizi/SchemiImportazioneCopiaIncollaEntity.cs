/*
 * Extends the import schema with a NumeroSconti value and two extra rules on top of the base
 * checks. Magnetto warehouse and document files must include a mandatory TipoRiga row. Causale1
 * must come before Deposito1, Causale2 and Deposito2 in row order.
 */
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SchemiImportazioneCopiaIncollaEntity : SchemiImportazioneBaseEntity
    {
        #region Properties
        [DataMember]
        public short NumeroSconti { get; set; }
        #endregion

        #region Overrides
        protected override void OnIsValid(MessageList messageList)
        {
            // Base rules run first, so their messages come before this class's messages in the
            // list.
            base.OnIsValid( messageList );
            if( TipoFamiglia == TipoFamigliaSchemaImportazioneFile.MagnettoFileMagazzino || TipoFamiglia == TipoFamigliaSchemaImportazioneFile.MagnettoFileDocumenti)
                if (Righe.Cast<RigaSchemaImportazione>().Where( riga => riga.Obbligatorio && riga.CodiceCampo == "TipoRiga" ).Count() == 0 )
                    messageList.Add( new MessageItem( "Per la Tipologia di Importazione selezionata è necessario impostare il Tipo Riga come campo obbligatorio di importazione." ) );

            // Uses the first Causale1 row found. For example, if Causale1 has NumeroRiga 3 and
            // Deposito1 has 2, the error is added. If there is no Causale1 row, the ordering rule
            // is skipped.
            var letturaCausale1 = Righe.Where( a => a.CodiceCampo == "Causale1" ).FirstOrDefault();
            if ( letturaCausale1 != null && Righe.Where( a => ( a.CodiceCampo == "Deposito1" || a.CodiceCampo == "Causale2" || a.CodiceCampo == "Deposito2" ) && a.NumeroRiga < letturaCausale1.NumeroRiga )
                                                 .FirstOrDefault() != null )
                messageList.Add( new MessageItem( "Il campo Causale1 deve essere inserito prima dei campi Causale2, Deposito1 e Deposito2." ) );
        }
        #endregion
    }
}
