/*
 * Typed entity access plus one licence rule: at initialisation the AbilitaConservazioneSostitutiva
 * control is made read-only unless the ConservazioneSostitutiva module is licensed.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using System;

namespace Pellarex.Servizi {
    public class CategorieClassiDocumentaliManager : UIManagerBase {
        protected CardCommand mServerCommand;
        public ControlDescriptor AbilitaConservazioneSostitutiva { get; protected set; }
        public CategorieClassiDocumentaliManager()
        {

        }
        /// <summary>
        /// Uses an as cast, so it returns null when the loaded entity is of another type.
        /// </summary>
        public CategorieClassiDocumentaliEntity Entity {
            get {
                return this.mEntity as CategorieClassiDocumentaliEntity;
            }
        }

        public override void OnInit() {
            base.OnInit();
            // Read-only is the negation of the licence check: unlicensed means locked, licensed
            // means editable.
            this.AbilitaConservazioneSostitutiva.IsReadOnly = !LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.ConservazioneSostitutiva);
        }

        protected override void OnDataLoaded() {
            base.OnDataLoaded();
        }
    }
}
