/*
 * Sets up the card screen for RepartiProduzioneEntity records with two lookups. Responsabile reads
 * the Operai view and is filtered to exclude rows flagged Disattivo. LivelloIspezione reads the
 * LivelloIspezione view with no filter.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;

namespace Pellarex.Tabelle
{
    public class RepartiProduzioneManager : UIManagerBase
    {
        protected CardCommand mServerCommand;

        public RepartiProduzioneManager()
        {
        }

        public CodeControlDescriptor LivelloIspezione { get; protected set; }

        public CodeControlDescriptor Responsabile { get; protected set; }

        /// <summary>
        /// Null when mEntity is of another type, because of the as cast.
        /// </summary>
        public RepartiProduzioneEntity Entity =>
            this.mEntity as RepartiProduzioneEntity;

        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<CardCommand>();
            this.Responsabile.ViewName = "Operai";
            this.Responsabile.BrowserFilter = new Action<BrowserFilterArg>(this.Responsabile_BrowserFilter);
            this.LivelloIspezione.ViewName = "LivelloIspezione";
        }

        private void Responsabile_BrowserFilter(BrowserFilterArg arg)
        {
            // Only Operai rows whose Disattivo column in PRDOperai is false reach the Responsabile
            // browser.
            arg.Filters.Add(new DataParameter("NotDisattivo", "Disattivo", "PRDOperai", DataType.Boolean, Operator.Equal, false));
        }
    }
}
