/*
 * Applies an Excel import to a distinta base card. The import's JSON is deserialized into a
 * GestioneDistintaBaseRealeEntity, its header is copied onto the card, and its legami and fasi
 * rows are rebuilt through the same lookups used on manual entry. For both header and rows,
 * mProprietaValorizzateExcel lists, per section, which properties the sheet actually filled. Only
 * those properties are copied back over the looked-up values. Legami are then relinked to the
 * card's phases, and the serialized card is returned encrypted.
 */
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Enum;
using Pellarex.Common;


namespace Pellarex.DistintaBase
{
    public class ImportazioneXlsDistintaBaseEngine : Pellarex.Common.ImportazioneXlsEngine
    {
        protected ImportazioneXlsDistintaBaseEngine(string itemName) : base(itemName)
        {

        }

        /// <summary>
        /// The card being filled. It is taken from the import entity and typed as
        /// GestioneDistintaBaseRealeEntity.
        /// </summary>
        private GestioneDistintaBaseRealeEntity CardEntity
        {
            get { return Entity.CardEntity as GestioneDistintaBaseRealeEntity; }
        }

        protected ImportazioneXlsDistintaBaseEntity Entity { get { return this.mEntity as ImportazioneXlsDistintaBaseEntity; } }

        protected override void RiempiCardEntity(string json, ResultEntity resultEntity)
        {
            GestioneDistintaBaseRealeEntity gestioneDistintaBaseRealeEntity = JsonHelper.Deserialize<GestioneDistintaBaseRealeEntity>(json);
            // Removing the key fields from the header list keeps any Excel values for them from
            // overwriting the card's identity. For a newly added card, CodiceDistinta is also
            // excluded from the copy.
            mProprietaValorizzateExcel["Testa"].Remove("IdDistinta");
            mProprietaValorizzateExcel["Testa"].Remove("IdRevisione");
            if (CardEntity.EntityState == CardEntityState.Added)
            {
                mProprietaValorizzateExcel["Testa"].Remove("CodiceDistinta");
            }

            // Product data for the imported code are applied through SetCodiceDistintaBase before
            // the Excel header values are copied over them.
            ProdottiArticoli info = AlbeTorCommon.GetProdottiArticoli(this.AlbeTor, gestioneDistintaBaseRealeEntity.CodiceDistinta);
            CardEntity.SetCodiceDistintaBase(info);

            UtilityGestionale.CopyProperties(gestioneDistintaBaseRealeEntity, CardEntity, mProprietaValorizzateExcel["Testa"]);

            List<string> proprietaValorizzateRigheLegami = new List<string>();
            List<string> proprietaValorizzateRigheFasi = new List<string>();
            if (mProprietaValorizzateExcel.ContainsKey("RigheLegami"))
            {
                // When the section is present, this is the list held in the dictionary, so the
                // later Remove calls change the dictionary too.
                proprietaValorizzateRigheLegami = mProprietaValorizzateExcel["RigheLegami"];
            }
            if (gestioneDistintaBaseRealeEntity.RigheLegami == null)
            {
                gestioneDistintaBaseRealeEntity.RigheLegami = new ObservableSlave1N<RigaLegameDistintaBaseReale>();
            }
            if (mProprietaValorizzateExcel.ContainsKey("RigheFasi"))
            {
                proprietaValorizzateRigheFasi = mProprietaValorizzateExcel["RigheFasi"];
            }
            if (gestioneDistintaBaseRealeEntity.RigheFasi == null)
            {
                gestioneDistintaBaseRealeEntity.RigheFasi = new ObservableSlave1N<RigaFaseDistintaBaseReale>();
            }
            // IdDistinta is excluded from row copies, so the card's id set in the loops is never
            // replaced by the sheet's value.
            proprietaValorizzateRigheLegami.Remove("IdDistinta");
            proprietaValorizzateRigheFasi.Remove("IdDistinta");


            foreach (RigaLegameDistintaBaseReale legame in gestioneDistintaBaseRealeEntity.GetRigheLegami<RigaLegameDistintaBaseReale>())
            {
                // IdDistinta is zeroed before cloning, so the copy of the Excel values starts from
                // a row without the sheet's id.
                legame.IdDistinta = 0;
                RigaLegameDistintaBaseReale legameOriginale = legame.Clone() as RigaLegameDistintaBaseReale;

                // A missing sequence (0) becomes 1.
                if (legame.Sequenza == 0)
                {
                    legame.Sequenza = 1;
                }
                legame.IdDistinta = this.CardEntity.IdDistinta;
                legame.CodicePadre = this.CardEntity.CodiceDistinta;
                // The lookup fills the child data from the catalogue, and may clear CodiceFiglio.
                // The value it leaves in IdRevisioneSemilavorato is saved before the Excel values
                // are copied back.
                this.OnDataSlaveChanged_CodiceFiglio(legame);
                int idRevSemilavorato = legame.IdRevisioneSemilavorato;
                UtilityGestionale.CopyProperties(legameOriginale, legame, proprietaValorizzateRigheLegami);
                if (legame.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato ||
                    legame.TipoFiglio == TipoRigaLegameDistintaBase.ProdottoFinito)
                {
                    var infoRevisione = AlbeTorDistintaBase.GetRevisioneDistintaBase(this.AlbeTor, legame.CodiceFiglio, legame.IdRevisioneSemilavorato);
                    // If the sheet gives no revision (0), or the given revision has no distinta,
                    // the looked-up revision saved above is restored.
                    if (legame.IdRevisioneSemilavorato == 0 || infoRevisione.IdDistinta == 0)
                    {
                        legame.IdRevisioneSemilavorato = idRevSemilavorato;
                    }
                }
                CardEntity.RigheLegami.Add(legame);
            }
            foreach (RigaFaseDistintaBaseReale fase in gestioneDistintaBaseRealeEntity.GetRigheFasi<RigaFaseDistintaBaseReale>())
            {
                fase.IdDistinta = 0;
                RigaFaseDistintaBaseReale faseOriginale = fase.Clone() as RigaFaseDistintaBaseReale;
                // The phase catalogue data are fetched with the sheet's TipoFase and CodiceFase,
                // which the clone shares with the row.
                RigaFaseDistintaBaseResult faseResult = AlbeTorDistintaBase.GetRigaFaseDistintaBaseResult(this.AlbeTor, faseOriginale.TipoFase, fase.CodiceFase);
                if (fase.Sequenza == 0)
                {
                    fase.Sequenza = 1;
                }
                ParametriAzienda paramAz = AlbeTorCommon.GetParametriAzienda(this.AlbeTor);
                // Catalogue values and the base currency from the company parameters are applied
                // first, and the description is then overwritten with the catalogue one.
                // Excel-filled properties, copied back afterwards, win over both.
                CardEntity.SetRigaFasiDistintaBase(fase, faseResult, paramAz.ValutaBase);
                fase.IdDistinta = this.CardEntity.IdDistinta;
                fase.CodicePadre = this.CardEntity.CodiceDistinta;
                fase.Descrizione = faseResult.Descrizione;

                UtilityGestionale.CopyProperties(faseOriginale, fase, proprietaValorizzateRigheFasi);
                CardEntity.RigheFasi.Add(fase);
            }

            // Second pass, run after all phases exist on the card, that links each legame to one
            // of the card's phases.
            foreach (RigaLegameDistintaBaseReale rigaLegame in gestioneDistintaBaseRealeEntity.GetRigheLegami<RigaLegameDistintaBaseReale>())
            {
                if (rigaLegame.IdRigaFase > 0)
                {
                    // The match requires IdDistintaFase to equal the phase's IdDistinta, which the
                    // loop above set to the card's id.
                    RigaFaseDistintaBase fase = CardEntity.GetRigheFasi<RigaFaseDistintaBase>().Where(
                                                                        a => a.IdDistinta == rigaLegame.IdDistintaFase &&
                                                                             a.IdRiga == rigaLegame.IdRigaFase
                                                                        ).FirstOrDefault();
                    if (fase != null)
                    {
                        rigaLegame.IdRigaFase = fase.IdRiga;
                        rigaLegame.SequenzaFase = fase.Sequenza;
                        rigaLegame.CodiceFase = fase.CodiceFase;
                    }
                }

                // Fallback by sequence, only when there is still no phase id. For example,
                // IdRigaFase 0 and SequenzaFase 20 take the first card phase with Sequenza 20,
                // together with its IdRiga and CodiceFase. A non-zero IdRigaFase with no match is
                // left as it is.
                if (rigaLegame.IdRigaFase == 0 && rigaLegame.SequenzaFase > 0)
                {
                    RigaFaseDistintaBase fase = CardEntity.GetRigheFasi<RigaFaseDistintaBase>().Where(a => a.Sequenza == rigaLegame.SequenzaFase).FirstOrDefault();
                    if (fase != null)
                    {
                        rigaLegame.IdRigaFase = fase.IdRiga;
                        rigaLegame.SequenzaFase = fase.Sequenza;
                        rigaLegame.CodiceFase = fase.CodiceFase;
                    }
                }
            }

            // The whole card is serialized to JSON, passed through Base64Helper.Encrypt and
            // returned under the key JsonCardEntityEncrypted.
            resultEntity.Data.Add($"JsonCardEntityEncrypted", Base64Helper.Encrypt(JsonHelper.Serialize(Entity.CardEntity)));
        }

        /// <summary>
        /// For TipoValessiua rows, the card is set with no lookup info. For other child types,
        /// valid lookup info is applied, and an unknown code empties CodiceFiglio.
        /// </summary>
        private void OnDataSlaveChanged_CodiceFiglio(RigaLegameDistintaBase rigaLegame)
        {
            if (rigaLegame.TipoFiglio != TipoRigaLegameDistintaBase.TipoValessiua)
            {
                RigaLegameDistintaBaseResult info = AlbeTorDistintaBase.GetRigaLegameDistintaBaseResult(this.AlbeTor, rigaLegame.TipoFiglio, rigaLegame.CodiceFiglio);
                if (info.IsValid)
                {
                    CardEntity.SetRigaLegamiDistintaBase(rigaLegame, info);
                }
                else
                {
                    rigaLegame.CodiceFiglio = string.Empty;
                }
            }
            else
            {
                CardEntity.SetRigaLegamiDistintaBase(rigaLegame, null);
            }
        }

    }
}
