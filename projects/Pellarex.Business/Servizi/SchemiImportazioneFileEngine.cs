/*
 * Handles the card for file import schemas on top of SchemiImportazioneBaseEngine. New schemas
 * default to product-registry decoding, no family and no file extension. On a full or browsing
 * read, the number of discounts is taken from company sales or purchasing parameters according to
 * the schema family. Saving reports a message while the extension is still Nessuno, so a new
 * schema must have its extension set before it passes.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Data;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;

namespace Pellarex.Servizi
{
    public class SchemiImportazioneFileEngine : SchemiImportazioneBaseEngine
    {
        #region Costruttore

        protected SchemiImportazioneFileEngine(string item) : base(item)
        { }

        #endregion
        #region Proprietà

        protected SchemiImportazioneFileEntity Entity
        {
            // Uses as, so it yields null instead of throwing when the held entity is not a
            // SchemiImportazioneFileEntity. Defaults are written through base.Entity, while this
            // view is returned and used for NumeroSconti.
            get { return mBusinessEntity as SchemiImportazioneFileEntity; }
        }
        #endregion
        #region Metodi

        protected override AbstractCardEntity Read()
        {
            base.Read();
            // These three defaults give every new schema a known starting state. Because the
            // extension starts as Nessuno, CheckUpdate reports it until the user picks one.
            base.Entity.TipoDecodifica = Pellarex.Enum.TipoDecodificaProdottiFile.AnagraficaProdotti;
            base.Entity.TipoFamiglia = Pellarex.Enum.TipoFamigliaSchemaImportazioneFile.Nessuno;
            base.Entity.Estensione = Pellarex.Enum.TipoEstensioneFileImportazione.Nessuno;
            return Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            // Active-cycle and product schemas take the sales discount count. Passive-cycle
            // schemas take the purchase discount count. Any other family leaves NumeroSconti as
            // the base read set it.
            if (base.Entity.TipoFamiglia == Pellarex.Enum.TipoFamigliaSchemaImportazioneFile.CicloAttivo || base.Entity.TipoFamiglia == Pellarex.Enum.TipoFamigliaSchemaImportazioneFile.Prodotti)
            {
                ParametriAziendaVendite parametriVendite = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
                Entity.NumeroSconti = parametriVendite.NumeroScontiVendita;
            }
            else if (base.Entity.TipoFamiglia == Pellarex.Enum.TipoFamigliaSchemaImportazioneFile.CicloPassivo)
            {
                ParametriAziendaAcquisti parametriAcquisti = AlbeTorCommon.GetParametriAziendaAcquisti(AlbeTor);
                Entity.NumeroSconti = parametriAcquisti.NumeroScontiAcquisto;
            }
            return Entity;
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);
            // The message uses code -1, like the duplicate messages of the numbering engines.
            if (base.Entity.Estensione == Pellarex.Enum.TipoEstensioneFileImportazione.Nessuno)
            {
                messageList.Add(new MessageItem("Impostare un'estensione per il file", -1));
            }
        }

        #endregion
    }
}
