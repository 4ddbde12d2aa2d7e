/*
 * Drives a quick-insert dialog that creates a new article or service record by handing the work to
 * the full product-master engine for that type. Read finds the default template, builds that
 * sub-engine and seeds the dialog with its unit of measure and VAT. CheckEntity validates the
 * dialog. On "Ok", Action builds a fresh sub-engine entity, copies the dialog values into it
 * through FillEntity and saves it through SalvaAnagrafica in one transaction. For an article with
 * a base-variant code, the new code is built from the base code, the separators and the variant
 * codes, and the copied record loses its variant setup.
 */
namespace Pellarex.Anagrafiche
{
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Engines;
    using Pellarex.EstroAF.Factories;
    using System.Text;
    using Pellarex.Common;
    using Pellarex.Enum;
    using System;
    using System.Collections.Generic;
    using Enum = Pellarex.Enum;

    public class QuickInsertAnagraficaProdottiEngine : ModalEngineBase
    {
        /// <summary>
        /// Sub-engine and its entity for the record being created. Read sets them only for articles
        /// and services, and Action replaces both before FillEntity and SalvaAnagrafica use them,
        /// so SalvaAnagrafica and the overridable hooks must run after Action has assigned them.
        /// </summary>
        private AnagraficaProdottiOperativiEngine nuovaAnagraficaEngine;
        private AnagraficaProdottiOperativiEntity nuovaAnagraficaEntity;

        protected QuickInsertAnagraficaProdottiEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Typed view of mEntity that stays null until Read assigns mEntity, which is why Read
        /// assigns it before calling SetTemplateNameDefault.
        /// </summary>
        private QuickInsertAnagraficaProdottiEntity Entity
        {
            get
            {
                return this.mEntity as QuickInsertAnagraficaProdottiEntity;
            }
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            this.mEntity = base.Read(param);
            // The caller must pass a "tipoProdotto" parameter holding a TipoRigaDocumento. Only
            // Articolo and Servizio get a sub-engine below; other values leave both fields and
            // TipoProdotto unset.
            Pellarex.Enum.TipoRigaDocumento tipoProdotto = (Pellarex.Enum.TipoRigaDocumento)param.Parameters["tipoProdotto"].Value;
            // Must run before the switch, which chooses between a blank read and a template read
            // based on the TemplateName this call stores.
            this.SetTemplateNameDefault(tipoProdotto);

            switch (tipoProdotto)
            {
                case Enum.TipoRigaDocumento.Articolo:
                    this.nuovaAnagraficaEngine = this.CreateEngine<AnagraficaArticoliEngine>("AnagraficaArticoli");
                    // A null or blank name means there is no default template, so the sub-engine's
                    // plain read supplies the defaults.
                    if (string.IsNullOrWhiteSpace(this.Entity.TemplateName))
                    {
                        this.nuovaAnagraficaEntity = this.nuovaAnagraficaEngine.ExecuteRead<AnagraficaArticoliEntity>();
                    }
                    else
                    {
                        this.nuovaAnagraficaEntity = this.nuovaAnagraficaEngine.ExecuteReadFromTemplate<AnagraficaArticoliEntity>(Entity.TemplateName);
                    }
                    // The unit of measure and VAT of the new record are offered as editable
                    // defaults; FillEntity writes them back only if they are still non-blank.
                    this.Entity.UnitaMisuraBase = this.nuovaAnagraficaEntity.UnitaMisuraBase;
                    this.Entity.Iva = this.nuovaAnagraficaEntity.Iva;
                    this.Entity.TipoProdotto = tipoProdotto;

                    // Articles also take date-validity handling and the first code separator from
                    // the company warehouse parameters. The five composition parameters start as
                    // categories 1 to 5 in order, which passes both the None check and the
                    // duplicate check in CheckEntity.
                    ParametriAziendaMagazzino parametri = AlbeTorCommon.GetParametriAziendaMagazzino(base.AlbeTor);
                    this.Entity.ConsideraDateValidita = parametri.AbilitaGestioneDateValidita;
                    this.Entity.Separatore1 = parametri.GenerazioneArticoliSeparatore1;
                    this.Entity.Parametro1 = Pellarex.Enum.CategorieVarianteArticolo.CategoriaVariante1;
                    this.Entity.Parametro2 = Pellarex.Enum.CategorieVarianteArticolo.CategoriaVariante2;
                    this.Entity.Parametro3 = Pellarex.Enum.CategorieVarianteArticolo.CategoriaVariante3;
                    this.Entity.Parametro4 = Pellarex.Enum.CategorieVarianteArticolo.CategoriaVariante4;
                    this.Entity.Parametro5 = Pellarex.Enum.CategorieVarianteArticolo.CategoriaVariante5;
                    break;
                case Enum.TipoRigaDocumento.Servizio:
                    this.nuovaAnagraficaEngine = this.CreateEngine<AnagraficaServiziEngine>("AnagraficaServizi");
                    if (string.IsNullOrWhiteSpace(this.Entity.TemplateName))
                    {
                        this.nuovaAnagraficaEntity = this.nuovaAnagraficaEngine.ExecuteRead<AnagraficaServiziEntity>();
                    }
                    else
                    {
                        this.nuovaAnagraficaEntity = this.nuovaAnagraficaEngine.ExecuteReadFromTemplate<AnagraficaServiziEntity>(Entity.TemplateName);
                    }

                    this.Entity.UnitaMisuraBase = this.nuovaAnagraficaEntity.UnitaMisuraBase;
                    this.Entity.Iva = this.nuovaAnagraficaEntity.Iva;
                    this.Entity.TipoProdotto = tipoProdotto;
                    break;
            }
            // Runs after TipoProdotto is set because it picks the configuration by product type.
            this.SetIsReadOnly();

            return this.mEntity;
        }

        protected override void CheckEntity(MessageList messageList)
        {
            // Variant codes are resolved from their ids first because every check below tests the
            // code strings, not the ids; an id of 0 yields an empty code.
            this.Entity.Variante1 = this.GetCodiceVariante(this.Entity.IdVariante1);
            this.Entity.Variante2 = this.GetCodiceVariante(this.Entity.IdVariante2);
            this.Entity.Variante3 = this.GetCodiceVariante(this.Entity.IdVariante3);
            this.Entity.Variante4 = this.GetCodiceVariante(this.Entity.IdVariante4);
            this.Entity.Variante5 = this.GetCodiceVariante(this.Entity.IdVariante5);

            base.CheckEntity(messageList);

            // A code is required either directly or through a base-variant code. When both are
            // missing, the message depends on the variants: with NumeroVarianti 0 or a blank first
            // variant it asks for the article code, otherwise (e.g. NumeroVarianti 2 with a first
            // variant chosen) it asks for the base-variant code.
            if (string.IsNullOrWhiteSpace(this.Entity.Prodotto) && string.IsNullOrWhiteSpace(this.Entity.CodiceBaseVariante))
            {
                if (this.Entity.NumeroVarianti == 0 || (this.Entity.NumeroVarianti >= 1 && string.IsNullOrWhiteSpace(this.Entity.Variante1)))
                {
                    messageList.Add(new MessageItem("Impostare il nuovo Codice Articolo", -1, MessageType.Error));
                }
                else
                {
                    messageList.Add(new MessageItem("Impostare il Codice Articolo Base Variante", -1, MessageType.Error));
                }
            }

            // The rules below apply only when the code will be generated from a base variant.
            if (!string.IsNullOrWhiteSpace(this.Entity.CodiceBaseVariante))
            {
                // The first separator comes from the company parameters and cannot be blank, and
                // none of separators 2 to 6 may equal it; for example, Separatore1 "-" together
                // with Separatore4 "-" is rejected.
                if (string.IsNullOrWhiteSpace(this.Entity.Separatore1))
                {
                    messageList.Add(new MessageItem("Impostare il primo Separatore in Parametri Azienda", -1, MessageType.Error));
                }
                else if ((this.Entity.Separatore1 == this.Entity.Separatore2) || (this.Entity.Separatore1 == this.Entity.Separatore3) || (this.Entity.Separatore1 == this.Entity.Separatore4) || (this.Entity.Separatore1 == this.Entity.Separatore5) || (this.Entity.Separatore1 == this.Entity.Separatore6))
                {
                    messageList.Add(new MessageItem("Non è possibile indicare un ulteriore separatore uguale al primo"));
                }

                // Any None parameter gives a single message and skips the duplicate check, so
                // duplicates are reported only once all five parameters are set.
                if ((this.Entity.Parametro1 == CategorieVarianteArticolo.None) || (this.Entity.Parametro2 == CategorieVarianteArticolo.None) || (this.Entity.Parametro3 == CategorieVarianteArticolo.None) || (this.Entity.Parametro4 == CategorieVarianteArticolo.None) || (this.Entity.Parametro5 == CategorieVarianteArticolo.None))
                {
                    messageList.Add(new MessageItem("E' necessario indicare tutti i parametri di composizione del nuovo codice articolo"));
                }
                else
                {
                    messageList.AddRange(this.ControllaDuplicazioneParametriComposizioneNuovoCodiceArticolo());
                }

                // Each variant position up to NumeroVarianti must have a code. For example,
                // NumeroVarianti 3 with a blank third variant reports only the third; positions
                // above the count are not checked.
                if ((this.Entity.NumeroVarianti >= 1) && (string.IsNullOrWhiteSpace(this.Entity.Variante1)))
                {
                    messageList.Add(new MessageItem("Impostare la prima Variante", -1, MessageType.Error));
                }

                if ((this.Entity.NumeroVarianti >= 2) && (string.IsNullOrWhiteSpace(this.Entity.Variante2)))
                {
                    messageList.Add(new MessageItem("Impostare la seconda Variante", -1, MessageType.Error));
                }

                if ((this.Entity.NumeroVarianti >= 3) && (string.IsNullOrWhiteSpace(this.Entity.Variante3)))
                {
                    messageList.Add(new MessageItem("Impostare la terza Variante", -1, MessageType.Error));
                }

                if ((this.Entity.NumeroVarianti >= 4) && (string.IsNullOrWhiteSpace(this.Entity.Variante4)))
                {
                    messageList.Add(new MessageItem("Impostare la quarta Variante", -1, MessageType.Error));
                }

                if ((this.Entity.NumeroVarianti >= 5) && (string.IsNullOrWhiteSpace(this.Entity.Variante5)))
                {
                    messageList.Add(new MessageItem("Impostare la quinta Variante", -1, MessageType.Error));
                }
            }
        }

        /// <summary>
        /// Compares each parameter only with the ones before it, so a repeated value is reported at
        /// its later position. Parametro1 equal to Parametro4 flags only Parametro4, and three
        /// equal values in positions 1, 2 and 3 flag positions 2 and 3. Each message carries the
        /// field name. Returns a new list that CheckEntity appends to its own, and overrides can
        /// replace the rule.
        /// </summary>
        protected virtual MessageList ControllaDuplicazioneParametriComposizioneNuovoCodiceArticolo()
        {
            MessageList messaggi = new MessageList();

            if (this.Entity.Parametro2 == this.Entity.Parametro1)
            {
                messaggi.Add(new MessageItem("Il Secondo Parametro è duplicato", -1, "Parametro2"));
            }

            if ((this.Entity.Parametro3 == this.Entity.Parametro1) || (this.Entity.Parametro3 == this.Entity.Parametro2))
            {
                messaggi.Add(new MessageItem("Il Terzo Parametro è duplicato", -1, "Parametro3"));
            }

            if ((this.Entity.Parametro4 == this.Entity.Parametro1) || (this.Entity.Parametro4 == this.Entity.Parametro2) || (this.Entity.Parametro4 == this.Entity.Parametro3))
            {
                messaggi.Add(new MessageItem("Il Quarto Parametro è duplicato", -1, "Parametro4"));
            }

            if ((this.Entity.Parametro5 == this.Entity.Parametro1) || (this.Entity.Parametro5 == this.Entity.Parametro2) || (this.Entity.Parametro5 == this.Entity.Parametro3) || (this.Entity.Parametro5 == this.Entity.Parametro4))
            {
                messaggi.Add(new MessageItem("Il Quinto Parametro è duplicato", -1, "Parametro5"));
            }

            return messaggi;
        }
        
        /// <summary>
        /// Looks up the name of the template marked as default for the master item that matches the
        /// product type, and stores it in Entity.TemplateName. The four article kinds share the
        /// articles item. Types not listed add no ItemName filter, so the query then matches a
        /// default template of any item. The query needs no parameters because every appended value
        /// is a fixed literal.
        /// </summary>
        private void SetTemplateNameDefault(Pellarex.Enum.TipoRigaDocumento tipoProdotto)
        {
            DataDB db = DataDBFactory.DBCreate();

            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append("SELECT TemplateName ");
            sqlBuilder.Append("FROM SysTemplates ");
            sqlBuilder.Append("WHERE TemplateDefault = 1 ");
            switch (tipoProdotto)
            {
                case Enum.TipoRigaDocumento.Articolo:
                case Enum.TipoRigaDocumento.ArticoloConPrezzoStandard:
                case Enum.TipoRigaDocumento.ArticoloCospiro:
                case Enum.TipoRigaDocumento.ArticoloPreventivazione:
                    sqlBuilder.Append("AND ItemName = 'AnagraficaArticoli' ");
                    break;
                case Enum.TipoRigaDocumento.Servizio:
                    sqlBuilder.Append("AND ItemName = 'AnagraficaServizi' ");
                    break;
                case Enum.TipoRigaDocumento.Fase:
                    sqlBuilder.Append("AND ItemName = 'AnagraficaFasi' ");
                    break;
            }

            this.Entity.TemplateName = db.ExecuteScalar<string>(sqlBuilder.ToString(), (DataParameters)null);
        }

        protected override ResultEntity Action(string actionName)
        {
            // The base result is not used; a new ResultEntity is returned, and any action other
            // than "Ok" returns it empty.
            base.Action(actionName);
            ResultEntity result = new ResultEntity();
            if (actionName == "Ok")
            {
                switch (this.Entity.TipoProdotto)
                {
                    case Enum.TipoRigaDocumento.Articolo:
                        // A new sub-engine is created here instead of reusing the one from Read,
                        // so the record starts again from the base variant, the template or the
                        // blank read, and the dialog's values reach it only through FillEntity.
                        this.nuovaAnagraficaEngine = this.CreateEngine<AnagraficaArticoliEngine>("AnagraficaArticoli");
                        if ((Entity.TipoProdotto == Enum.TipoRigaDocumento.Articolo) && !string.IsNullOrWhiteSpace(this.Entity.CodiceBaseVariante))
                        {
                            // With a base-variant code, the new article starts as a copy of that
                            // base article, which AggiornaProprieta later turns into a plain
                            // article.
                            this.nuovaAnagraficaEntity = (AnagraficaArticoliEntity)this.nuovaAnagraficaEngine.ExecuteReadFromEntity(this.Entity.CodiceBaseVariante);
                        }
                        else
                        {
                            if (string.IsNullOrWhiteSpace(this.Entity.TemplateName))
                            {
                                this.nuovaAnagraficaEntity = this.nuovaAnagraficaEngine.ExecuteRead<AnagraficaArticoliEntity>();
                            }
                            else
                            {
                                this.nuovaAnagraficaEntity = this.nuovaAnagraficaEngine.ExecuteReadFromTemplate<AnagraficaArticoliEntity>(Entity.TemplateName);
                            }
                        }
                        // FillEntity must run before SalvaAnagrafica, which validates and saves
                        // nuovaAnagraficaEntity exactly as it was filled.
                        this.FillEntity(this.nuovaAnagraficaEntity);
                        this.SalvaAnagrafica(result);
                        break;
                    case Enum.TipoRigaDocumento.Servizio:
                        this.nuovaAnagraficaEngine = this.CreateEngine<AnagraficaServiziEngine>("AnagraficaServizi");
                        if (string.IsNullOrWhiteSpace(this.Entity.TemplateName))
                        {
                            this.nuovaAnagraficaEntity = this.nuovaAnagraficaEngine.ExecuteRead<AnagraficaServiziEntity>();
                        }
                        else
                        {
                            this.nuovaAnagraficaEntity = this.nuovaAnagraficaEngine.ExecuteReadFromTemplate<AnagraficaServiziEntity>(this.Entity.TemplateName);
                        }
                        this.FillEntity(this.nuovaAnagraficaEntity);
                        this.SalvaAnagrafica(result);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Runs the sub-engine's own checks first and writes nothing when they report errors,
        /// returning those messages instead. Otherwise the update and, for variant articles, the
        /// two hooks share one transaction, so a failure in any of them rolls back all of it.
        /// </summary>
        protected void SalvaAnagrafica(ResultEntity result)
        {
            MessageList messages = new MessageList();
            this.nuovaAnagraficaEngine.ExecuteCheckEntity(messages);
            if (!messages.HasErrors)
            {
                DataDB db = DataDBFactory.DBCreate();
                try
                {
                    db.Open();
                    db.BeginTransaction();
                    this.nuovaAnagraficaEngine.ExecuteUpdate(db);

                    // After the update, the generated code is copied back to Entity.Prodotto so
                    // the caller receives the code that was actually saved. The hooks receive the
                    // base code and the new code, and must use db to stay inside the transaction.
                    if ((Entity.TipoProdotto == Enum.TipoRigaDocumento.Articolo) && !string.IsNullOrWhiteSpace(this.Entity.CodiceBaseVariante))
                    {
                        this.Entity.Prodotto = this.nuovaAnagraficaEntity.Articolo;
                        InserisciArticoliInListiniBaseVariante(db, this.Entity.CodiceBaseVariante, this.nuovaAnagraficaEntity.Articolo);
                        InserisciArticoliInPromozioniBaseVariante(db, this.Entity.CodiceBaseVariante, this.nuovaAnagraficaEntity.Articolo);
                    }

                    db.CommitTransaction();
                }
                catch (Exception ex)
                {
                    // Rolls back only if the transaction was begun, since the failure may come
                    // from Open or BeginTransaction.
                    if (db.IsTranctionActive)
                    {
                        db.RollbackTransaction();
                    }
                    // Gestisco l'eccezione emessa in caso di duplicazione di codice articolo
                    if (ex.Message.ToString().ToUpper().Contains(@"PRIMARY KEY"))
                    {
                        // Duplicate-key errors are recognised by the server message text, in
                        // English or Italian, and shown as "Codice già esistente". Other
                        // primary-key errors and all other exceptions show the raw message.
                        if (ex.Message.ToString().ToUpper().Contains(@"CANNOT INSERT DUPLICATE KEY") || ex.Message.ToString().ToUpper().Contains("POSSIBILE INSERIRE LA CHIAVE DUPLICATA"))
                        {
                            messages.Add(new MessageItem(@"{0}", -1, MessageType.Error, "Codice già esistente"));
                        }
                        else
                        {
                            messages.Add(new MessageItem(@"{0}", -1, MessageType.Error, ex.Message.ToString()));
                        }
                    }
                    else
                    {
                        messages.Add(new MessageItem(@"{0}", -1, MessageType.Error, ex.Message.ToString()));
                    }
                    result.MessageList.Add(messages);
                }
            }
            else
            {
                result.MessageList.Add(messages);
            }

            // Filled on success and on failure alike, so callers must check MessageList before
            // relying on Prodotto. For a non-variant article or a service, Prodotto is the code
            // typed in the dialog.
            result.Data.Add("Prodotto", this.Entity.Prodotto);
            result.Data.Add("Descrizione", this.Entity.Descrizione);
        }

        /// <summary>
        /// Empty extension points, called inside the save transaction after the new article is
        /// written and only for articles generated from a base variant. Overrides receive the open
        /// db and should write through it so their changes commit or roll back together with the
        /// article.
        /// </summary>
        protected virtual void InserisciArticoliInListiniBaseVariante(Pellarex.EstroAF.DataDB db, string ArticoloBaseVariante, string Articolo)
        {
        }

        protected virtual void InserisciArticoliInPromozioniBaseVariante(Pellarex.EstroAF.DataDB db, string ArticoloBaseVariante, string Articolo)
        {
        }

        /// <summary>
        /// Copies the dialog values onto the sub-engine entity and turns off its warnings. An
        /// article gets the typed code if there is one, otherwise a generated code when a
        /// base-variant code exists, otherwise it keeps the code its read produced. A service
        /// always takes Prodotto as typed, even if blank. The description is always overwritten,
        /// while unit and VAT replace the read values only when non-blank.
        /// </summary>
        protected void FillEntity(AnagraficaProdottiOperativiEntity nuovaAnagraficaArticoliEntity)
        {
            nuovaAnagraficaArticoliEntity.WarningOff = true;

            if (Entity.TipoProdotto == Enum.TipoRigaDocumento.Articolo)
            {
                if (!string.IsNullOrWhiteSpace(this.Entity.Prodotto))
                {
                    nuovaAnagraficaArticoliEntity.Articolo = this.Entity.Prodotto;
                }
                else if (!string.IsNullOrWhiteSpace(this.Entity.CodiceBaseVariante))
                {
                    nuovaAnagraficaArticoliEntity.Articolo = this.GeneraCodiceArticolo();
                }
            }
            else
            {
                nuovaAnagraficaArticoliEntity.Articolo = this.Entity.Prodotto;
            }

            nuovaAnagraficaArticoliEntity.Descrizione = this.Entity.Descrizione;

            if (!string.IsNullOrWhiteSpace(this.Entity.UnitaMisuraBase))
            {
                // A single unit is used for base, inventory, sales and purchases alike.
                nuovaAnagraficaArticoliEntity.UnitaMisuraBase = this.Entity.UnitaMisuraBase;
                nuovaAnagraficaArticoliEntity.UnitaMisuraInventario = this.Entity.UnitaMisuraBase;
                nuovaAnagraficaArticoliEntity.UnitaMisuraVendite = this.Entity.UnitaMisuraBase;
                nuovaAnagraficaArticoliEntity.UnitaMisuraAcquisti = this.Entity.UnitaMisuraBase;
            }

            if (!string.IsNullOrWhiteSpace(this.Entity.Iva))
            {
                nuovaAnagraficaArticoliEntity.Iva = this.Entity.Iva;
            }

            // The cast holds because the article path always creates an AnagraficaArticoliEngine.
            // This step runs after Articolo is set, because AggiungiDefinizioneVariante copies
            // that value. It also runs when a typed code takes priority over generation.
            if ((Entity.TipoProdotto == Enum.TipoRigaDocumento.Articolo) && !string.IsNullOrWhiteSpace(this.Entity.CodiceBaseVariante))
            {
                this.AggiornaProprieta((AnagraficaArticoliEntity)nuovaAnagraficaArticoliEntity);
            }
        }

        /// <summary>
        /// Makes the copy of the base article a single, non-variant, stocked article. It clears the
        /// variant flags, count and barcode settings, and replaces the variant, combination and
        /// barcode collections with empty ones so none are inherited from the base. It then records
        /// how the code was composed.
        /// </summary>
        private void AggiornaProprieta(AnagraficaArticoliEntity nuovaAnagraficaArticoliEntity)
        {
            nuovaAnagraficaArticoliEntity.FromGenerazioneCodiciArticoli = true;
            nuovaAnagraficaArticoliEntity.BaseVariante = false;
            nuovaAnagraficaArticoliEntity.NoMagazzino = false;
            nuovaAnagraficaArticoliEntity.GestitoVarianti = false;
            nuovaAnagraficaArticoliEntity.NumeroVarianti = 0;
            nuovaAnagraficaArticoliEntity.GestioneCombinazioniArticoliDaGenerare = false;
            nuovaAnagraficaArticoliEntity.GestioneBarCodeVarianti = false;
            nuovaAnagraficaArticoliEntity.TipoBarCodeVarianti = Enum.TipoBarCode.Nessuno;
            nuovaAnagraficaArticoliEntity.WarningOff = true;
            nuovaAnagraficaArticoliEntity.CategorieVarianti = new ObservableList<RigaVarianti>();
            nuovaAnagraficaArticoliEntity.RigheCombinazioniArtDaGenerare = new ObservableSlave1N<RigaCombinazioniArticoliDaGenerare>();
            nuovaAnagraficaArticoliEntity.RigheBarCodeVarianti = new ObservableSlave1N<RigaBarCodeVarianti>();

            AggiungiDefinizioneVariante(nuovaAnagraficaArticoliEntity);
        }

        /// <summary>
        /// Stores the composition used for this article: its own code, the base code, the six
        /// separators, the five parameter categories and the variant codes, with blank codes saved
        /// as null. Articolo must already be assigned, as FillEntity does before this call.
        /// </summary>
        private void AggiungiDefinizioneVariante(AnagraficaArticoliEntity nuovaAnagraficaArticoliEntity)
        {
            nuovaAnagraficaArticoliEntity.DefinizioneVariante.Articolo = nuovaAnagraficaArticoliEntity.Articolo;
            nuovaAnagraficaArticoliEntity.DefinizioneVariante.ArticoloBaseVariante = this.Entity.CodiceBaseVariante;
            nuovaAnagraficaArticoliEntity.DefinizioneVariante.Separatore1 = this.Entity.Separatore1;
            nuovaAnagraficaArticoliEntity.DefinizioneVariante.Parametro1 = this.Entity.Parametro1;
            nuovaAnagraficaArticoliEntity.DefinizioneVariante.Separatore2 = this.Entity.Separatore2;
            nuovaAnagraficaArticoliEntity.DefinizioneVariante.Parametro2 = this.Entity.Parametro2;
            nuovaAnagraficaArticoliEntity.DefinizioneVariante.Separatore3 = this.Entity.Separatore3;
            nuovaAnagraficaArticoliEntity.DefinizioneVariante.Parametro3 = this.Entity.Parametro3;
            nuovaAnagraficaArticoliEntity.DefinizioneVariante.Separatore4 = this.Entity.Separatore4;
            nuovaAnagraficaArticoliEntity.DefinizioneVariante.Parametro4 = this.Entity.Parametro4;
            nuovaAnagraficaArticoliEntity.DefinizioneVariante.Separatore5 = this.Entity.Separatore5;
            nuovaAnagraficaArticoliEntity.DefinizioneVariante.Parametro5 = this.Entity.Parametro5;
            nuovaAnagraficaArticoliEntity.DefinizioneVariante.Separatore6 = this.Entity.Separatore6;
            nuovaAnagraficaArticoliEntity.DefinizioneVariante.VarianteParametro1 = !string.IsNullOrWhiteSpace(this.Entity.Variante1) ? this.Entity.Variante1 : null;
            nuovaAnagraficaArticoliEntity.DefinizioneVariante.VarianteParametro2 = !string.IsNullOrWhiteSpace(this.Entity.Variante2) ? this.Entity.Variante2 : null;
            nuovaAnagraficaArticoliEntity.DefinizioneVariante.VarianteParametro3 = !string.IsNullOrWhiteSpace(this.Entity.Variante3) ? this.Entity.Variante3 : null;
            nuovaAnagraficaArticoliEntity.DefinizioneVariante.VarianteParametro4 = !string.IsNullOrWhiteSpace(this.Entity.Variante4) ? this.Entity.Variante4 : null;
            nuovaAnagraficaArticoliEntity.DefinizioneVariante.VarianteParametro5 = !string.IsNullOrWhiteSpace(this.Entity.Variante5) ? this.Entity.Variante5 : null;
        }

        /// <summary>
        /// Builds the code as base + Separatore1 + first variant. Then, for each position 2 to 5
        /// that is within NumeroVarianti and has a non-zero id, it adds that position's separator
        /// and code, and finally appends Separatore6. Example: base "ABC", Separatore1 "-", first
        /// code "RED", NumeroVarianti 2, second code "XL", Separatore2 "/" and an empty Separatore6
        /// give "ABC-RED/XL". The first variant is appended whatever its id or the count. Codes are
        /// resolved again from the ids, so the result does not depend on an earlier CheckEntity.
        /// </summary>
        protected virtual string GeneraCodiceArticolo()
        {
            string nuovoCodiceArticolo = string.Empty;
            this.Entity.Variante1 = this.GetCodiceVariante(this.Entity.IdVariante1);
            this.Entity.Variante2 = this.GetCodiceVariante(this.Entity.IdVariante2);
            this.Entity.Variante3 = this.GetCodiceVariante(this.Entity.IdVariante3);
            this.Entity.Variante4 = this.GetCodiceVariante(this.Entity.IdVariante4);
            this.Entity.Variante5 = this.GetCodiceVariante(this.Entity.IdVariante5);

            nuovoCodiceArticolo = this.Entity.CodiceBaseVariante + this.Entity.Separatore1 + this.Entity.Variante1;

            if ((this.Entity.NumeroVarianti >= 2) && (this.Entity.IdVariante2 != 0))
            {
                nuovoCodiceArticolo = nuovoCodiceArticolo + this.Entity.Separatore2 + this.Entity.Variante2;
            }

            if ((this.Entity.NumeroVarianti >= 3) && (this.Entity.IdVariante3 != 0))
            {
                nuovoCodiceArticolo = nuovoCodiceArticolo + this.Entity.Separatore3 + this.Entity.Variante3;
            }

            if ((this.Entity.NumeroVarianti >= 4) && (this.Entity.IdVariante4 != 0))
            {
                nuovoCodiceArticolo = nuovoCodiceArticolo + this.Entity.Separatore4 + this.Entity.Variante4;
            }

            if ((this.Entity.NumeroVarianti >= 5) && (this.Entity.IdVariante5 != 0))
            {
                nuovoCodiceArticolo = nuovoCodiceArticolo + this.Entity.Separatore5 + this.Entity.Variante5;
            }

            nuovoCodiceArticolo = nuovoCodiceArticolo + this.Entity.Separatore6;
            return nuovoCodiceArticolo;
        }

        /// <summary>
        /// Returns an empty string for id 0 without querying; otherwise it reads CodVariante from
        /// MAGVariantiRighe with the id as a parameter. Callers test the result with
        /// IsNullOrWhiteSpace, so an empty code counts as no variant.
        /// </summary>
        protected virtual string GetCodiceVariante(int idVariante)
        {
            string codice = string.Empty;
            if (idVariante != 0)
            {
                DataDB db = DataDBFactory.DBCreate();
                StringBuilder sqlBuilder = new StringBuilder();
                DataParameters parameters = new DataParameters();
                parameters.Add(new DataParameter("IdVariante", DataType.Int, idVariante));
                sqlBuilder.Append("SELECT CodVariante FROM MAGVariantiRighe WHERE IdVariante = @IdVariante ");

                codice = db.ExecuteScalar<string>(sqlBuilder.ToString(), parameters);
            }

            return codice;
        }

        /// <summary>
        /// Marks the dialog read-only when the matching master item has mirror-table configuration
        /// enabled and is the slave side; it never sets the flag back to false. Types other than
        /// article and service look up the configuration with an empty item name.
        /// </summary>
        protected void SetIsReadOnly()
        {
            string itemName = string.Empty;

            switch (this.Entity.TipoProdotto)
            {
                case Enum.TipoRigaDocumento.Articolo:
                    itemName = "AnagraficaArticoli";
                    break;
                case Enum.TipoRigaDocumento.Servizio:
                    itemName = "AnagraficaServizi";
                    break;
            }
            CardEngineConfig engineConfig = this.GetCardEngineConfig(itemName);
            if (engineConfig.MirrorTableEngineConfig.ConfigEnabled)
            {
                if (engineConfig.MirrorTableEngineConfig.IsSlave)
                {
                    this.Entity.IsReadOnly = true;
                }
            }
        }
    }
}
