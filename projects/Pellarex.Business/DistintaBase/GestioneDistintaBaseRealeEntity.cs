/*
 * Defines GestioneDistintaBaseRealeEntity, whose TipoDistintaBase is always DistintaBase, along
 * with its typed legame and fase row classes and a DistintaGhost flag. OnIsValid adds two rules to
 * the base validation for ghost entities: they may have no fase rows and no Semilavorato legame
 * rows.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.DistintaBase
{
    /// <summary>
    /// GestioneDistintaBase
    /// </summary>
    [DataContract(Namespace = "http://www.entity-contracts.example/entity")]
    public class GestioneDistintaBaseRealeEntity : GestioneDistintaBaseEntity
    {

        #region Fields
        /// <summary>
        /// Backing field for DistintaGhost; it is false by default, and when true OnIsValid
        /// restricts which rows may exist.
        /// </summary>
        private bool mDistintaGhost;
        #endregion

        #region Methods

        #region Properties
        
        /// <summary>
        /// Tipo Distinta
        /// </summary>
        [DataMember(Name = "T12")]
        [Column(Name = "TipoDistinta")]
        public override TipoDistintaBase TipoDistintaBase { get { return TipoDistintaBase.DistintaBase; } }

        /// <summary>
        /// Distinta Ghost
        /// </summary>
        [DataMember(Name = "T13")]
        [Column(Name = "DistintaGhost")]
        public bool DistintaGhost 
        { 
            get { return this.mDistintaGhost; }
            
            set 
            { 
                // Notifications fire only on an actual change, Changing before the store and
                // Changed after it.
                if(this.mDistintaGhost != value)
                {
                    RaiseNotifyPropertyChanging("DistintaGhost");
                    this.mDistintaGhost = value;
                    RaiseNotifyPropertyChanged("DistintaGhost");
                }
            }
        }

        /// <summary>
        /// Righe Legami
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaLegameDistintaBaseReale> RigheLegami { get; set; }

        /// <summary>
        /// Righe Fasi
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaFaseDistintaBaseReale> RigheFasi { get; set; }
        #endregion

        #region AbstractBindableEntity

        /// <summary>
        /// Hands the typed collections to base-class code as plain IList instances.
        /// </summary>
        public override IList GetRigheLegami()
        {
            return RigheLegami;
        }

        public override IList GetRigheFasi()
        {
            return RigheFasi;
        }

        /// <summary>
        /// Implementazione di logiche custom di validazione
        /// </summary>
        /// <param name="messageList"></param>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            // Ghost rule one: a single fase row is enough to add the error. Because &&
            // short-circuits, RigheFasi is read only when the flag is set.
            if (this.DistintaGhost && RigheFasi.Count() > 0)
            {
                messageList.Add(new MessageItem("Impossibile definire fasi per una Distinta Ghost", -1));
                
            }
            // Ghost rule two is checked independently, so a ghost entity with both fase rows and
            // Semilavorato rows gets both messages, after any from the base.
            if (this.DistintaGhost)
            {
                //semilavorati ghost
                if (this.RigheLegami.Where(a => a.TipoFiglio == TipoRigaLegameDistintaBase.Semilavorato).Count() > 0)
                {
                    messageList.Add(new MessageItem("Impossibile definire semilavorati Ghost per una Distinta Ghost", -1));

                }
            }
        }
        #endregion

        #endregion
    }

    /// <summary>
    /// DistintaBase
    /// </summary>
    [DataContract(Namespace = "http://www.entity-contracts.example/entity")]
    public sealed class RigaLegameDistintaBaseReale : RigaLegameDistintaBase
    {

    }
    /// <summary>
    /// DistintaBase
    /// </summary>
    [DataContract(Namespace = "http://www.entity-contracts.example/entity")]
    public sealed class RigaFaseDistintaBaseReale : RigaFaseDistintaBase
    {

    }

    
}
