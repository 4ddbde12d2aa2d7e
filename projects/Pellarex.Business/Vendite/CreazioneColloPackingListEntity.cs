/*
 * Gathers the values for a new package on a packing list and checks that an article code is
 * present. It also derives the package number from the packing-list number and its current package
 * count. Only Articolo raises change notices. CreaNumeroCollo reads NumeroPackingList and
 * NumeroColliPackingList, so both must be set first.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Magazzino;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Pellarex;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CreazioneColloPackingListEntity : AbstractModalEntity
    {
        private string mArticolo;
        public CreazioneColloPackingListEntity()
        {

        }

        protected override void OnIsValid(MessageList messageList)
        {
            // Runs the base checks first, then adds an error with code -1 when Articolo is null,
            // empty or only whitespace, such as "  ".
            base.OnIsValid(messageList);

            if (string.IsNullOrWhiteSpace(Articolo))
            {
                messageList.Add(new MessageItem("Indicare il codice articolo.", -1, MessageType.Error));
            }
        }

        #region Public Properties

        [DataMember]
        public string Articolo
        {
            get { return mArticolo; }
            set
            {
                if (mArticolo != value)
                {
                    RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        [DataMember] public string NumeroPackingList { get; set; }
        [DataMember] public int NumeroColliPackingList { get; set; }
        [DataMember] public bool AbilitaGestioneDateValidita { get; set; }
        [DataMember] public DateTime DataRegistrazione { get; set; }
        [DataMember] public string NumeroCollo { get; set; }
        [DataMember] public decimal Volume { get; set; }
        [DataMember] public string Descrizione { get; set; }
        [DataMember] public string CodUnMis { get; set; }
        [DataMember] public bool AddebitaArticolo { get; set; }
        [DataMember] public string TipologiaConfezione { get; set; }
        [DataMember] public decimal PesoNetto { get; set; }
        [DataMember] public decimal PesoLordo { get; set; }
        [DataMember] public List<RigaConfezioneArticolo> DatiConfezione { get; set; }


        /// <summary>
        /// Uses the count plus one without storing it. With NumeroPackingList "PL12" and
        /// NumeroColliPackingList 4, the suffix is built from 5, and calling again yields the same
        /// number. A null NumeroPackingList concatenates as empty, so the number starts with the
        /// dot.
        /// </summary>
        public void CreaNumeroCollo()
        {
            NumeroCollo = NumeroPackingList + "." + UtilityGestionale.FormatoStringa<int>(NumeroColliPackingList + 1 , 3);
        }
    }

    #endregion
}
