/*
 * Card entity for a budget criterion: a description, a first-level and an optional second-level
 * field id, a document family code, and a Congruente flag. Validation requires a first level and a
 * second level different from it. It then recomputes Congruente from the level pair and adds
 * errors when the two levels come from incompatible groups or the family code does not match the
 * group. Congruente is written only inside validation, so it reflects the level values at the last
 * validation run.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.Operativi;

namespace Pellarex.Statistiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CriteriBudgetEntity : AbstractCardEntity
    {
        private int mIdCriterio;

        [DataMember, Column(Name = "IdCriterio")]
        public int IdCriterio
        {
            get { return mIdCriterio; }
            set { if (mIdCriterio != value) { RaiseNotifyPropertyChanging("IdCriterio"); mIdCriterio = value; RaiseNotifyPropertyChanged("IdCriterio"); } }
        }


        private string mDescrizioneCriterio;

        [DataMember, Column(Name = "DescrizioneCriterio"), Required(Title = "DescrizioneCriterio")]
        public string DescrizioneCriterio
        {
            get { return mDescrizioneCriterio; }
            set { if (mDescrizioneCriterio != value) { RaiseNotifyPropertyChanging("DescrizioneCriterio"); mDescrizioneCriterio = value; RaiseNotifyPropertyChanged("DescrizioneCriterio"); } }
        }


        private int mIdCampoPrimoLivello;

        [DataMember, Column(Name = "IdCampoPrimoLivello")]
        public int IdCampoPrimoLivello
        {
            get { return mIdCampoPrimoLivello; }
            set { if (IdCampoPrimoLivello != value) { RaiseNotifyPropertyChanging("IdCampoPrimoLivello"); mIdCampoPrimoLivello = value; RaiseNotifyPropertyChanged("IdCampoPrimoLivello"); } }
        }


        private int mIdCampoSecondoLivello;

        [DataMember, Column(Name = "IdCampoSecondoLivello")]
        public int IdCampoSecondoLivello
        {
            get { return mIdCampoSecondoLivello; }
            set { if (IdCampoSecondoLivello != value) { RaiseNotifyPropertyChanging("IdCampoSecondoLivello"); mIdCampoSecondoLivello = value; RaiseNotifyPropertyChanged("IdCampoSecondoLivello"); } }
        }

        private short mTipoFamiglia;

        [DataMember, Column(Name = "TipoFamiglia")]
        public short TipoFamiglia
        {
            get { return mTipoFamiglia; }
            set { if (TipoFamiglia != value) { RaiseNotifyPropertyChanging("TipoFamiglia"); mTipoFamiglia = value; RaiseNotifyPropertyChanged("TipoFamiglia"); } }
        }

        private bool mCongruente;

        [DataMember, Column(Name = "Congruente")]
        public bool Congruente
        {
            get { return mCongruente; }
            set { if (mCongruente != value) { RaiseNotifyPropertyChanging("Congruente"); mCongruente = value; RaiseNotifyPropertyChanged("Congruente"); } }
        }

        /// <summary>
        /// A zero first level is always an error. A zero second level means the criterion has no
        /// second level, so the equality check is skipped. Errors are collected in the list without
        /// stopping, so the congruence steps still run.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if (((decimal)IdCampoPrimoLivello) == 0)
            {
                messageList.Add(new MessageItem("Impostare il primo livello per il criterio", -1, "PrimoLivello", MessageType.Error));
            }
            if (((decimal)IdCampoSecondoLivello) != 0)
            {
                if (IdCampoPrimoLivello == IdCampoSecondoLivello)
                {
                    messageList.Add(new MessageItem("Il secondo livello del criterio deve essere diverso dal primo livello", -1, "SecondoLivello", MessageType.Error));
                }
            }
            SettaCongruenza();
            ControllaCongruenza(messageList);
        }


        /// <summary>
        /// Field ids 4, 6 and 8 form one group, which requires TipoFamiglia 1, and ids 5 and 7 form
        /// the other, which requires TipoFamiglia 2. Mixing the groups across the two levels is an
        /// error. For example, first 4 and second 7 adds the mixing error, and TipoFamiglia 2 also
        /// adds the family error. A second level of 0 triggers only the family check. First-level
        /// ids outside both groups are never checked here.
        /// </summary>
        protected virtual void ControllaCongruenza(MessageList messageList)
        {
            if (IdCampoPrimoLivello == 4 || IdCampoPrimoLivello == 6 || IdCampoPrimoLivello == 8)
            {
                if (IdCampoSecondoLivello == 5 || IdCampoSecondoLivello == 7)
                {
                    // This message is keyed to "PrimoLivello" even though the offending value is
                    // the second level.
                    messageList.Add(new MessageItem("Il secondo livello del criterio non è congruente con quanto selezionato nel primo livello", -1, "PrimoLivello", MessageType.Error));
                }
                if (TipoFamiglia != 1)
                {
                    messageList.Add(new MessageItem("La famiglia di appartenenza non è congruente con quanto selezionato nei criteri", -1, "TipoFamiglia", MessageType.Error));
                }

            }
            if (IdCampoPrimoLivello == 5 || IdCampoPrimoLivello == 7)
            {
                if (IdCampoSecondoLivello == 4 || IdCampoSecondoLivello == 6 || IdCampoSecondoLivello == 8)
                {
                    messageList.Add(new MessageItem("Il secondo livello del criterio non è congruente con quanto selezionato nel primo livello", -1, "PrimoLivello", MessageType.Error));
                }
                if (TipoFamiglia != 2)
                {
                    messageList.Add(new MessageItem("La famiglia di appartenenza non è congruente con quanto selezionato nei criteri", -1, "TipoFamiglia", MessageType.Error));
                }

            }
        }

        /// <summary>
        /// Starts from false and sets true only for listed pairs. For example, first 2 with second
        /// 6, 7 or 8 gives true, and first 12 with second 13 gives true. Any first level not
        /// listed, or any unlisted second level, leaves false.
        /// </summary>
        protected virtual void SettaCongruenza()
        {
            Congruente = false;
            switch (IdCampoPrimoLivello)
            {
                case 2:
                case 4:
                case 5:
                    if (IdCampoSecondoLivello == 6 || IdCampoSecondoLivello == 7 || IdCampoSecondoLivello == 8)
                        Congruente = true;
                    break;

                case 9:
                case 10:
                case 11:
                case 12:
                case 14:
                case 15:
                case 16:
                    if (IdCampoSecondoLivello == 13)
                        Congruente = true;
                    break;
            }
            // These extra pairs are checked after the switch, so they add to its cases: 14/15,
            // 12/16 and 11/12 are also congruent.
            if (IdCampoPrimoLivello == 14 && IdCampoSecondoLivello == 15)
                Congruente = true;
            if (IdCampoPrimoLivello == 12 && IdCampoSecondoLivello == 16)
                Congruente = true;
            if (IdCampoPrimoLivello == 11 && IdCampoSecondoLivello == 12)
                Congruente = true;
        }

    }
}
