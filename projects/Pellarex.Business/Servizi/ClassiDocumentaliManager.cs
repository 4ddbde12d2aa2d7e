/*
 * Drives the document-class card. OnInit wires lookup views, browser filters and metadata-grid
 * callbacks. OnDataLoaded, OnDataChanged and OnDataSlaveChanged then keep read-only states, the
 * tag lookup view and hidden metadata columns in line with the entity's ClassePersonale and
 * ClasseLibera flags. Predefined (non-personal) classes are locked, cannot be duplicated and get
 * an error message on Delete. Insert, Save and Cancel on records not in Added state need the
 * GestioneDocumentale licence. ClasseLibera turns read-only as soon as any metadata row exists.
 * The signer controls follow AbilitaSignBook, and disabling it resets the signer fields on the
 * entity.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using Pellarex.Enum;

namespace Pellarex.Servizi {
    public class ClassiDocumentaliManager : UIManagerBase {
        /// <summary>
        /// Created in OnInit; OnDataSlaveChanged reads its AlbeTor to fetch tag details when a
        /// metadata row's tag changes.
        /// </summary>
        protected CardCommand mServerCommand;
        public ClassiDocumentaliManager()
        {

        }
        /// <summary>
        /// Returns null through the as cast when the loaded entity is not a
        /// ClassiDocumentaliEntity.
        /// </summary>
        public ClassiDocumentaliEntity Entity {
            get {
                return this.mEntity as ClassiDocumentaliEntity;
            }
        }
        public ControlDescriptor NomeClasse { get; protected set; }
        public ControlDescriptor Descrizione { get; protected set; }
        public CodeControlDescriptor Categoria { get; protected set; }
        public ControlDescriptor ClasseLibera { get; protected set; }
        public CodeControlDescriptor RigheClassiSicurezza_Gruppo { get; protected set; }
        public GridControlDescriptor RigheMetadati { get; protected set; }
        public CodeControlDescriptor RigheMetadati_Tag { get; protected set; }
        public CodeControlDescriptor RigheMetadati_Vista { get; protected set; }
        public TextControlDescriptor RigheMetadati_SqlLookup { get; protected set; }
        public TextControlDescriptor RigheMetadati_CampoLookup { get; protected set; }
        public ControlDescriptor AbilitaConservazioneSostitutiva { get; protected set; }
        public ControlDescriptor GeneraFincato { get; protected set; }
        public ControlDescriptor AbilitaSignBook { get; protected set; }
        public CodeControlDescriptor CodFirmatarioSignBook { get; protected set; }
        /// <summary>
        /// Runs once per manager. The RigheMetadati_Tag view set here is only a starting value:
        /// OnDataLoaded and OnDataChanged replace it depending on the class flags.
        /// </summary>
        public override void OnInit() {
            // Must exist before any metadata row change reaches OnDataSlaveChanged, which
            // dereferences it to read tag data.
            this.mServerCommand = this.CreateCommand<CardCommand>();
            this.RigheClassiSicurezza_Gruppo.ViewName = "Groups";
            this.Categoria.ViewName = "CategorieClassiDocumentali";

            // The position and delete callbacks keep the Vista column state and the ClasseLibera
            // lock in step with the grid, outside the slave-change path.
            this.RigheMetadati.CurrentPositionChanged = this.RigheMetadati_CurrentPositionChanged;
            this.RigheMetadati.AfterDelete = this.RigheMetadati_AfterDelete;
            this.RigheMetadati_Tag.ViewName = "Metadati";
            this.RigheMetadati_Tag.BrowserFilter = this.RigheMetadati_Tag_BrowserFilter;
            this.RigheMetadati_Vista.BrowserFilter = this.RigheMetadati_Vista_BrowserFilter;
            this.RigheMetadati_Vista.ViewName = "ClassiDocESCode";
            // Only shows a warning when GestioneDocumentale is not licensed; initialisation goes
            // on, and the licence is enforced per action in OnAllowAction.
            this.CheckLicenzaDocumentale();
            // This licence-based state is overwritten on every load by the entity's
            // ConservazioneSostitutivaAbilitabile flag.
            this.AbilitaConservazioneSostitutiva.IsReadOnly = !LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.ConservazioneSostitutiva);
            this.CodFirmatarioSignBook.ViewName = "Operai";
            this.CodFirmatarioSignBook.BrowserFilter = this.CodFirmatarioSignBook_BrowserFilter;
        }

        /// <summary>
        /// Recomputes every load-dependent control state from the entity. The order matters: the
        /// tag view is chosen before ImpostaColonneMetadati, which reads the same flags.
        /// </summary>
        protected override void OnDataLoaded() {
            base.OnDataLoaded();
            // Personal classes show the Metadati container and open name, description and
            // category. ClasseLibera stays editable only while there are no metadata rows: with 0
            // rows it is editable, with 2 it is read-only.
            if (this.Entity.ClassePersonale) {
                this.DynamicContainers.HiddenContainers.Remove("Metadati");
                this.NomeClasse.IsReadOnly = false;
                this.Descrizione.IsReadOnly = false;
                this.Categoria.IsReadOnly = false;
                this.ClasseLibera.IsReadOnly = this.Entity.RigheMetadati.Count > 0 ? true : false;

            }
            else {
                // Predefined classes hide the metadata container and lock every identifying field,
                // ClasseLibera included.
                this.DynamicContainers.HiddenContainers.Add("Metadati");
                this.NomeClasse.IsReadOnly = true;
                this.Descrizione.IsReadOnly = true;
                this.Categoria.IsReadOnly = true;
                this.ClasseLibera.IsReadOnly = true;
            }

            // Only a personal class that is not free draws tags from MetadatiClasseNonLibera.
            // Every other combination, predefined classes included, uses Metadati. OnDataChanged
            // applies the same rule.
            if (this.Entity.ClassePersonale == true && this.Entity.ClasseLibera == false) {
                this.RigheMetadati_Tag.ViewName = "MetadatiClasseNonLibera";
            }
            else {
                this.RigheMetadati_Tag.ViewName = "Metadati";
            }
            this.ImpostaColonneMetadati();
            // Entity-computed flags decide whether these two checkboxes can be toggled; this
            // replaces the read-only value set in OnInit.
            this.AbilitaConservazioneSostitutiva.IsReadOnly = !this.Entity.ConservazioneSostitutivaAbilitabile;
            this.GeneraFincato.IsReadOnly = !this.Entity.GeneraFincatoAbilitabile;
            this.AbilitaControlliSignBook();
        }

        /// <summary>
        /// Duplicate is refused for predefined classes. Insert, Save and Cancel are allowed on a
        /// record still in Added state, and otherwise only when GestioneDocumentale is licensed.
        /// Every other action, and Duplicate on a personal class, returns true.
        /// </summary>
        protected override bool OnAllowAction(string action) {
            switch(action) {
                case "Duplicate":
                    if (!this.Entity.ClassePersonale) {
                        return false;
                    }
                    break;
                case "Insert":
                    if(this.Entity.EntityState == CardEntityState.Added) {
                        return true;
                    }
                    if(LicenseHelper.IsEnabled(ModuliGestionali.GestioneDocumentale)) {
                        return true;
                    }
                    return false;
                case "Save":
                    if (this.Entity.EntityState == CardEntityState.Added) {
                        return true;
                    }
                    if (LicenseHelper.IsEnabled(ModuliGestionali.GestioneDocumentale)) {
                        return true;
                    }
                    return false;
                case "Cancel":
                    if (this.Entity.EntityState == CardEntityState.Added) {
                        return true;
                    }
                    if (LicenseHelper.IsEnabled(ModuliGestionali.GestioneDocumentale)) {
                        return true;
                    }
                    return false;
                default: return true;
            }
            return true;
        }
        /// <summary>
        /// Builds a message list rather than throwing. Delete on a predefined class adds one error
        /// text. On Save of a modified entity whose FlagAzure has just gone from false to true,
        /// UltimaModificaDMSDocInfo is stamped with the local time. Any other case returns an empty
        /// list.
        /// </summary>
        protected override MessageList OnBeforeAction(string action) {
            MessageList ml = new MessageList();
            switch (action) {
                case "Delete":
                    if (!this.Entity.ClassePersonale) {
                        ml.Add("Classe predefinita : impossibile cancellare questa classe.");
                    }
                    break;
                case "Save":
                    if (this.Entity.State == EntityState.Modified && this.Entity.FlagAzure == true && this.Entity.OldFlagAzure == false) {
                        this.Entity.UltimaModificaDMSDocInfo = DateTime.Now;
                    }
                    break;
            }
            return ml;
        }
        /// <summary>
        /// A change to ClasseLibera re-selects the tag view and the hidden columns, then returns
        /// early. A change to AbilitaSignBook re-applies the signer controls, which clears the
        /// signer fields when it is off.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e) {
            base.OnDataChanged(e);
            string prop = e.Property;
            if(prop == "ClasseLibera") {
                if (this.Entity.ClassePersonale == true && this.Entity.ClasseLibera == false) {
                    this.RigheMetadati_Tag.ViewName = "MetadatiClasseNonLibera";
                }
                else {
                    this.RigheMetadati_Tag.ViewName = "Metadati";
                }
                this.ImpostaColonneMetadati();
                return;
            }
            if (prop == "AbilitaSignBook") {
                this.AbilitaControlliSignBook();
            }
        }
        /// <summary>
        /// Reacts to edits inside the two detail grids; e.CurrentItem is cast to the row type of
        /// the grid named by e.DataSlave.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e) {
            base.OnDataSlaveChanged(e);
            string prop = e.Property;
            switch(e.DataSlave) {
                case "RigheMetadati":
                    RigaMetadati riga = e.CurrentItem as RigaMetadati;
                    // Recomputed on every row edit, so adding the first metadata row locks
                    // ClasseLibera.
                    this.ClasseLibera.IsReadOnly = this.Entity.RigheMetadati.Count > 0 ? true : false;
                    // On a tag change, TipoControllo and TipoDato are copied from the tag's server
                    // record. The Vista column is then enabled or disabled for the new control
                    // type, and the Vista filter later uses that TipoDato.
                    if (e.Property == "IdTag") {
                        TagClassiDocumentaliEntityDataInfo tag = AlbeTorServizi.GetTagClassiDocumetali(this.mServerCommand.AlbeTor, riga.IdTag);
                        riga.TipoControllo = tag.TipoControllo;
                        riga.TipoDato = tag.TipoDato;
                        this.AbilitaVistaESCode(riga);
                    }
                    break;
                case "RigheClassiSicurezza":
                    RigaClassiSicurezza gru = e.CurrentItem as RigaClassiSicurezza;
                    // Picking a group sets all four permission flags of that row to true.
                    if(e.Property == "Gruppo") {
                        gru.Cancellazione = true;
                        gru.Visualizzazione = true;
                        gru.Inserimento = true;
                        gru.Modifica = true;
                    }
                    break;
            }
        }
        /// <summary>
        /// Moving to another row re-evaluates whether its Vista cell is editable, based on that
        /// row's TipoControllo.
        /// </summary>
        private void RigheMetadati_CurrentPositionChanged(CurrentPositionArg arg) {
            RigaMetadati riga = arg.CurrentItem as RigaMetadati;
            this.AbilitaVistaESCode(riga);
        }
        /// <summary>
        /// Deleting rows can reopen ClasseLibera: going from 1 row to 0 makes it editable again.
        /// </summary>
        private void RigheMetadati_AfterDelete(AfterDeleteArg arg) {
            this.ClasseLibera.IsReadOnly = this.Entity.RigheMetadati.Count > 0 ? true : false;
        }
        /// <summary>
        /// Filters the tag lookup for the current metadata row. For a personal non-free class, a
        /// row with no tag yet (IdTag 0) or with tag 52, 53 or 54 may choose among those three. Any
        /// other tag limits the lookup to that same tag. All other classes may choose tags 52, 53,
        /// 54, 57 and 58.
        /// </summary>
        private void RigheMetadati_Tag_BrowserFilter(BrowserFilterArg arg) {
            RigaMetadati riga = this.RigheMetadati.CurrentItem as RigaMetadati;
            if(this.Entity.ClassePersonale == true && this.Entity.ClasseLibera == false) {
                if(riga.IdTag == 0 || riga.IdTag == 52 || riga.IdTag == 53 || riga.IdTag == 54) {
                    // The pattern refers to the parameter names passed as the first argument of
                    // each DataParameter added next, and joins them with OR instead of the default
                    // combination.
                    arg.Filters.ForceWherePattern = "(IDTag52 OR IDTag53 OR IDTag54)";
                    arg.Filters.Add(new DataParameter("IDTag52", "IDTag", "DMSTag", EstroAF.DataType.Int, EstroAF.Operator.Equal, 52));
                    arg.Filters.Add(new DataParameter("IDTag53", "IDTag", "DMSTag", EstroAF.DataType.Int, EstroAF.Operator.Equal, 53));
                    arg.Filters.Add(new DataParameter("IDTag54", "IDTag", "DMSTag", EstroAF.DataType.Int, EstroAF.Operator.Equal, 54));
                }
                else {
                    // A single parameter equal to the row's current tag, so the lookup offers only
                    // that tag.
                    arg.Filters.Add(new DataParameter("IDTag", "IDTag", "DMSTag", EstroAF.DataType.Int, EstroAF.Operator.Equal, riga.IdTag));
                }
            }
            else {
                arg.Filters.ForceWherePattern = "(IDTag52 OR IDTag53 OR IDTag54 OR IDTag57 OR IDTag58)";
                arg.Filters.Add(new DataParameter("IDTag52", "IDTag", "DMSTag", EstroAF.DataType.Int, EstroAF.Operator.Equal, 52));
                arg.Filters.Add(new DataParameter("IDTag53", "IDTag", "DMSTag", EstroAF.DataType.Int, EstroAF.Operator.Equal, 53));
                arg.Filters.Add(new DataParameter("IDTag54", "IDTag", "DMSTag", EstroAF.DataType.Int, EstroAF.Operator.Equal, 54));
                arg.Filters.Add(new DataParameter("IDTag57", "IDTag", "DMSTag", EstroAF.DataType.Int, EstroAF.Operator.Equal, 57));
                arg.Filters.Add(new DataParameter("IDTag58", "IDTag", "DMSTag", EstroAF.DataType.Int, EstroAF.Operator.Equal, 58));
            }
            
        }
        /// <summary>
        /// Offers only the views whose SearchFieldDataType equals the current row's TipoDato, the
        /// value OnDataSlaveChanged copies from the chosen tag.
        /// </summary>
        private void RigheMetadati_Vista_BrowserFilter(BrowserFilterArg arg) {
            RigaMetadati riga = this.RigheMetadati.CurrentItem as RigaMetadati;
            arg.Filters.Add(new DataParameter("SearchFieldDataType", "SearchFieldDataType", "ClassiDocESCodeView", EstroAF.DataType.Int, EstroAF.Operator.Equal, riga.TipoDato));
        }

        /// <summary>
        /// Restricts the signer lookup to PRDOperai records whose TipoUtenteSignBook is Firmatario.
        /// </summary>
        private void CodFirmatarioSignBook_BrowserFilter(BrowserFilterArg arg) {
            arg.Filters.Add(new EstroAF.DataParameter("TipoUtenteSignBook", "TipoUtenteSignBook", "PRDOperai", Pellarex.EstroAF.DataType.Int, EstroAF.Operator.Equal, Enum.TipoUtenteSignBook.Firmatario));
        }

        /// <summary>
        /// With AbilitaSignBook on, the signer code is editable. With it off, the signer code is
        /// locked and the entity's signer data is reset: type 1 to Default, type 2 to Nessuna, both
        /// codes to empty and the mail flag to false. The final check locks the signer code
        /// whenever DisabilitaFirmatariSignBook is true, whatever the first branch did.
        /// </summary>
        private void AbilitaControlliSignBook() {
            if (this.Entity.AbilitaSignBook == true) {
                this.AbilitaSignBook.IsReadOnly = false;
                this.CodFirmatarioSignBook.IsReadOnly = false;
            }
            else {
                this.AbilitaSignBook.IsReadOnly = false;
                this.CodFirmatarioSignBook.IsReadOnly = true;
                this.Entity.TipoFirmaSignBook1 = Enum.TipoPraticaFirmatario1SignBook.Default;
                this.Entity.CodFirmatarioSignBook1 = "";
                this.Entity.TipoFirmaSignBook2 = Enum.TipoPraticaFirmatario2SignBook.Nessuna;
                this.Entity.CodFirmatarioSignBook2 = "";
                this.Entity.InviaMailFirmaSignBook = false;
            }
            if (this.Entity.DisabilitaFirmatariSignBook == true) {
                this.CodFirmatarioSignBook.IsReadOnly = true;
            }
        }

        /// <summary>
        /// Toggles the whole Vista column descriptor from one row, so callers must pass the row
        /// that is current in the grid.
        /// </summary>
        private void AbilitaVistaESCode(RigaMetadati riga) {
            if (riga.TipoControllo == 7) //se tipo ESCODE
                this.RigheMetadati_Vista.IsReadOnly = false;
            else
                this.RigheMetadati_Vista.IsReadOnly = true;
        }

        /// <summary>
        /// Only notifies the user; it changes no control state and blocks nothing.
        /// </summary>
        private void CheckLicenzaDocumentale() {
            if (LicenseHelper.IsEnabled(ModuliGestionali.GestioneDocumentale) == false) {
                MessageList m = new MessageList();
                m.Add("Impossibile creare una nuova Classe Documentale senza il modulo Gestione Documentale", Pellarex.EstroAF.MessageType.Warning);
                this.ClientCommand.ShowUserMessage("Attenzione:", m);
            }
        }

        /// <summary>
        /// Clearing first is required because this runs on every load and every ClasseLibera
        /// change. Personal free classes hide SqlLookup and CampoLookup, personal non-free classes
        /// hide Vista, and predefined classes hide no column.
        /// </summary>
        private void ImpostaColonneMetadati() {
            this.RigheMetadati.HiddenColumns.Clear();
            if (this.Entity.ClassePersonale) {
                if (this.Entity.ClasseLibera) {
                    this.RigheMetadati.HiddenColumns.Add("SqlLookup");
                    this.RigheMetadati.HiddenColumns.Add("CampoLookup");
                } else {
                    this.RigheMetadati.HiddenColumns.Add("Vista");
                }
            }
        }

    }
}
