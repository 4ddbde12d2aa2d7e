/*
 * Builds a warehouse movement card from JSON produced by an Excel import, filling the header, each
 * document row and each movement detail of the card entity held by the engine. RiempiCardEntity
 * deserializes the source, fills the header, then walks the rows, and each row pulls in the
 * details whose IdRiga matches it. Rows and details follow one pattern: snapshot the imported
 * values, let master-data lookups reset the item, then copy back only the columns named in
 * mProprietaValorizzateExcel, so values present in the sheet win over looked-up defaults. The
 * per-section column lists in mProprietaValorizzateExcel are shared state: names removed from them
 * here are no longer copied afterward. The filled card is then serialized and encrypted into the
 * result data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using System.Data;
using System.Reflection;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
  public class ImportazioneXlsMovimentiMagazzinoEngine : ImportazioneXlsEngine
  {
    protected ImportazioneXlsMovimentiMagazzinoEngine(string itemName)
      : base(itemName)
    { }

    /// <summary>
    /// Casts through ImportazioneXlsEntity to reach the card and yields null when the card is not a
    /// MovimentiMagazzinoEntity, so the card must be of that type before any fill method below
    /// runs.
    /// </summary>
    private MovimentiMagazzinoEntity CardEntity
    {
      get { return ((ImportazioneXlsEntity)Entity).CardEntity as MovimentiMagazzinoEntity; }
    }

    /// <summary>
    /// Hides the base Entity with a typed view of mEntity; the as cast yields null when mEntity is
    /// of another type.
    /// </summary>
    protected new ImportazioneXlsMovimentiMagazzinoEntity Entity
    {
      get { return mEntity as ImportazioneXlsMovimentiMagazzinoEntity; }
    }

    protected override void RiempiCardEntity(string json, ResultEntity resultEntity)
    {
      // The deserialized source only holds the imported values and is read from, while CardEntity
      // is the object actually filled.
      MovimentiMagazzinoEntity sourceEntity = JsonHelper.Deserialize<MovimentiMagazzinoEntity>(json);
      // The header must be filled before the rows, since row filling reads the card's IdDocumento
      // and DataRegistrazione.
      RiempiTestaMovimentoMagazzino(sourceEntity);
      RiempiRigheMovimentoMagazzino(sourceEntity);

      // The card is serialized after all rows and details are added, passed through
      // Base64Helper.Encrypt and stored under "JsonCardEntityEncrypted" in the result data.
      resultEntity.Data.Add("JsonCardEntityEncrypted", Base64Helper.Encrypt(JsonHelper.Serialize(((ImportazioneXlsEntity)Entity).CardEntity)));
    }

    protected virtual void RiempiTestaMovimentoMagazzino(MovimentiMagazzinoEntity sourceEntity)
    {
      // IdDocumento is dropped so the card keeps its own document id instead of the one in the
      // sheet.
      mProprietaValorizzateExcel["Testa"].Remove("IdDocumento");

      // The header is filled only while the card has no causale; a card that already carries one
      // keeps its header and only receives rows.
      if (String.IsNullOrWhiteSpace(CardEntity.CausaleMagazzino))
      {
        // The causale is resolved from the imported code at the imported registration date and
        // applied to the card, which can set header defaults that the later copy may overwrite.
        CausaleMagazzinoResult causaleTestaResult = AlbeTorCommon.GetCausaleMagazzinoResult(AlbeTor, sourceEntity.CausaleMagazzino, sourceEntity.DataRegistrazione, true);
        CardEntity.SetCausaleMagazzinoTesta(causaleTestaResult, true);

        // Pruning must follow the causale being set, because RimuoviProprietaTesta reads
        // CardEntity.CausaleMagazzino and its EDI flags; the copy then applies only the header
        // columns still listed.
        RimuoviProprietaTesta();
        UtilityGestionale.CopyProperties(sourceEntity, CardEntity, mProprietaValorizzateExcel["Testa"]);
      }
    }

    protected virtual void RiempiRigheMovimentoMagazzino(MovimentiMagazzinoEntity sourceEntity)
    {
      // With these empty fallbacks, a section absent from the sheet means no row or detail column
      // is copied back, leaving only looked-up values.
      List<string> columnsHeaderRigheDocumento = new List<string>();
      List<string> columnsHeaderRigheDettagliMovimentazione = new List<string>();

      if (mProprietaValorizzateExcel.ContainsKey("RigheDocumento"))
      {
        // This is the same list held by the dictionary, so the Remove calls below also change
        // mProprietaValorizzateExcel.
        columnsHeaderRigheDocumento = mProprietaValorizzateExcel["RigheDocumento"];
      }

      // Null collections are replaced with empty ones so the loop and the IdRiga filter below have
      // a collection to read.
      if (sourceEntity.RigheDocumento == null)
      {
        sourceEntity.RigheDocumento = new ObservableSlave1N<RigaDocumento>();
      }

      if (mProprietaValorizzateExcel.ContainsKey("DettagliMovimentazione"))
      {
        columnsHeaderRigheDettagliMovimentazione = mProprietaValorizzateExcel["DettagliMovimentazione"];
      }

      if (sourceEntity.DettagliMovimentazione == null)
      {
        sourceEntity.DettagliMovimentazione = new List<RigaDettaglioMovimentazioneBase>();
      }

      // Document id columns are removed so the copy-back never replaces the IdDocumento each row
      // and detail receives from the card.
      columnsHeaderRigheDocumento.Remove("IdDocumento");
      columnsHeaderRigheDettagliMovimentazione.Remove("IdDoc");

      // Each imported row is filled and appended to the card in sheet order.
      foreach (RigaDocumento rigaDocumento in sourceEntity.GetRigheDocumento<RigaDocumento>())
      {
        RiempiRigaMovimentoMagazzino(sourceEntity, columnsHeaderRigheDocumento, columnsHeaderRigheDettagliMovimentazione, rigaDocumento);
      }
    }

    /// <summary>
    /// Fills one row: snapshot the imported values, reset the row from the article lookup, copy
    /// back the sheet columns, apply lookups for causali, depositi and quantities, compute totals,
    /// then append the row and its details.
    /// </summary>
    protected virtual void RiempiRigaMovimentoMagazzino(MovimentiMagazzinoEntity sourceEntity, List<string> columnsHeaderRighDocumento, List<string> columnsHeaderRigheDettagliMovimentazione, RigaDocumento rigaDocumento)
    {
      // mi salvo associazione alla testa per clonare un razzo
      rigaDocumento.IdDocumento = 0;
      // The clone is the snapshot of sheet values used for the copy-back below; it must be taken
      // before the lookup alters the row.
      var sourceRigaDocumento = rigaDocumento.Clone() as RigaDocumento;
      rigaDocumento.IdDocumento = CardEntity.IdDocumento;

      // The lookup may overwrite many fields of the row, or clear Articolo when the article is not
      // found, which is why the snapshot is taken first.
      OnDataSlaveChanged_CodiceFiglio(rigaDocumento);

      // The copy-back restores the sheet values over the looked-up ones; SetPropertiesCardRighe
      // then reads the restored Articolo, UnitaMisura and Quantita from the row itself.
      UtilityGestionale.CopyProperties(sourceRigaDocumento, rigaDocumento, columnsHeaderRighDocumento);
      SetPropertiesCardRighe(sourceRigaDocumento, rigaDocumento, columnsHeaderRighDocumento);

      // Totals are computed only after quantities and conversion factor are final.
      CardEntity.CalcolaTotaliRiga(rigaDocumento);
      CardEntity.RigheDocumento.Add(rigaDocumento);

      // Details are matched to the row by IdRiga; one row can receive several details, and a
      // detail whose IdRiga matches no row is never added.
      var listaRigaDettagliMovimentazione = sourceEntity.DettagliMovimentazione.Where(a => a.IdRiga == rigaDocumento.IdRiga).ToList();
      foreach (var rigaDettaglioMovimentazione in listaRigaDettagliMovimentazione)
      {
        RiempiDettaglioMovimentazioneMovimentoMagazzino(columnsHeaderRigheDettagliMovimentazione, rigaDocumento, rigaDettaglioMovimentazione);
      }
    }

    /// <summary>
    /// Fills one detail: bind it to the card, snapshot it, resolve lot, serial, variants and
    /// locations from either their id or their code, copy back the sheet columns and append it to
    /// the card.
    /// </summary>
    protected virtual void RiempiDettaglioMovimentazioneMovimentoMagazzino(List<string> columnsHeaderRigheDettagliMovimentazione, RigaDocumento rigaDocumento, RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazione)
    {
      // IdDocumento is set before cloning, so the snapshot already carries the card id.
      rigaDettaglioMovimentazione.IdDocumento = CardEntity.IdDocumento;
      // clonzo l'r.. 
      var sourceRigaDettaglioMovimentazione = rigaDettaglioMovimentazione.Clone() as RigaDettaglioMovimentazioneBase;

      // A zero detail number defaults to 1.
      if (rigaDettaglioMovimentazione.NrDettaglioMovimentazione == 0)
      {
        rigaDettaglioMovimentazione.NrDettaglioMovimentazione = 1;
      }

      // Lot resolution: a nonzero IdLotto wins and fills Lotto and Anno; otherwise article, Lotto
      // and a nonzero Anno together are used to find IdLotto; with neither, a
      // positive-availability causale with automatic lot loading and a blank Lotto gets the "<Da
      // Assegnare>" placeholder.
      if (rigaDocumento.GestitoLotti)
      {
        var anagraficaLotto = new AnagraficaLotto();
        if (rigaDettaglioMovimentazione.IdLotto != 0)
        {
          anagraficaLotto = Pellarex.Common.AlbeTorCommon.GetAnagraficaLotto(AlbeTor, rigaDettaglioMovimentazione.IdLotto);
          if (anagraficaLotto.IsValid)
          {
            rigaDettaglioMovimentazione.Lotto = anagraficaLotto.Lotto;
            rigaDettaglioMovimentazione.Anno = anagraficaLotto.Anno;
          }
        }
        else if (!String.IsNullOrWhiteSpace(rigaDocumento.Articolo))
        {
          if (!String.IsNullOrWhiteSpace(rigaDettaglioMovimentazione.Lotto) && rigaDettaglioMovimentazione.Anno != 0)
          {
            anagraficaLotto = Pellarex.Common.AlbeTorCommon.GetAnagraficaLotto(AlbeTor, rigaDocumento.Articolo, rigaDettaglioMovimentazione.Lotto, rigaDettaglioMovimentazione.Anno);
            if (anagraficaLotto.IsValid)
            {
              rigaDettaglioMovimentazione.IdLotto = anagraficaLotto.IdLotto;
            }
          }
          else if (rigaDocumento.Causale1_FlagQtaDisponibile == Segno.Positivo && rigaDocumento.LottiCaricoAutomatico && String.IsNullOrWhiteSpace(rigaDettaglioMovimentazione.Lotto))
          {
            rigaDettaglioMovimentazione.Lotto = "<Da Assegnare>";
            rigaDettaglioMovimentazione.Anno = anagraficaLotto.Anno;
          }
        }
        // When a lot record was found by either route, its dates, description, supplier, year,
        // reference and quality state replace the detail values.
        if (anagraficaLotto.IsValid)
        {
          rigaDettaglioMovimentazione.DataCarico = anagraficaLotto.DataCarico;
          rigaDettaglioMovimentazione.DataProduzione = anagraficaLotto.DataProduzione;
          rigaDettaglioMovimentazione.DataScadenza = anagraficaLotto.DataScadenza;
          rigaDettaglioMovimentazione.DescrizioneLottoMatricola = anagraficaLotto.Descrizione;
          rigaDettaglioMovimentazione.IdFornitoreLottoMatricola = anagraficaLotto.IdAnagrafica;
          rigaDettaglioMovimentazione.Anno = anagraficaLotto.Anno;
          rigaDettaglioMovimentazione.Riferimento = anagraficaLotto.Riferimento;
          rigaDettaglioMovimentazione.StatoQualita = anagraficaLotto.StatoQualita;
        }
      }

      // Serial resolution follows the lot pattern, except that the placeholder branch is reached
      // whenever any condition of the code route fails, including a blank Articolo.
      if (rigaDocumento.GestitoMatricole)
      {
        var anagraficaMatricola = new AnagraficaMatricola();
        if (rigaDettaglioMovimentazione.IdMatricola != 0)
        {
          anagraficaMatricola = Pellarex.Common.AlbeTorCommon.GetAnagraficaMatricola(AlbeTor, rigaDettaglioMovimentazione.IdMatricola);
          if (anagraficaMatricola.IsValid)
          {
            rigaDettaglioMovimentazione.Matricola = anagraficaMatricola.Matricola;
            rigaDettaglioMovimentazione.Anno = anagraficaMatricola.Anno;
          }
        }
        else if (!String.IsNullOrWhiteSpace(rigaDocumento.Articolo) && !String.IsNullOrWhiteSpace(rigaDettaglioMovimentazione.Matricola) && rigaDettaglioMovimentazione.Anno != 0)
        {
          anagraficaMatricola = Pellarex.Common.AlbeTorCommon.GetAnagraficaMatricola(AlbeTor, rigaDocumento.Articolo, rigaDettaglioMovimentazione.Matricola, rigaDettaglioMovimentazione.Anno);
          if (anagraficaMatricola.IsValid)
          {
            rigaDettaglioMovimentazione.IdMatricola = anagraficaMatricola.IdMatricola;
          }
        }
        else
        {
          if (rigaDocumento.Causale1_FlagQtaDisponibile == Segno.Positivo && rigaDocumento.MatricoleCaricoAutomatico && String.IsNullOrWhiteSpace(rigaDettaglioMovimentazione.Matricola))
          {
            rigaDettaglioMovimentazione.Matricola = "<Da Assegnare>";
            rigaDettaglioMovimentazione.Anno = anagraficaMatricola.Anno;
          }
        }
        // A found serial also copies its external serial into both MatricolaEsterna fields.
        if (anagraficaMatricola.IsValid)
        {
          rigaDettaglioMovimentazione.Matricola = anagraficaMatricola.Matricola;
          rigaDettaglioMovimentazione.DataCarico = anagraficaMatricola.DataCarico;
          rigaDettaglioMovimentazione.DataProduzione = anagraficaMatricola.DataProduzione;
          rigaDettaglioMovimentazione.DataScadenza = anagraficaMatricola.DataScadenza;
          rigaDettaglioMovimentazione.DescrizioneLottoMatricola = anagraficaMatricola.Descrizione;
          rigaDettaglioMovimentazione.IdFornitoreLottoMatricola = anagraficaMatricola.IdAnagrafica;
          rigaDettaglioMovimentazione.MatricolaEsternaAuto = anagraficaMatricola.MatricolaEsterna;
          rigaDettaglioMovimentazione.MatricolaEsterna = anagraficaMatricola.MatricolaEsterna;
          rigaDettaglioMovimentazione.Anno = anagraficaMatricola.Anno;
          rigaDettaglioMovimentazione.StatoQualita = anagraficaMatricola.StatoQualita;
        }
      }

      // One data layer instance serves both the variant and location lookups for this detail.
      var magazzinoDataLayer = CreateDataLayer<MagazzinoDataLayer>("MagazzinoDataLayer");

      // For each of the five variants a nonzero id fills the description, otherwise a non-blank
      // description is resolved to its id; when both are given the id decides and the description
      // is replaced.
      if (rigaDocumento.GestitoVarianti)
      {
        if (rigaDettaglioMovimentazione.IdVariante1 != 0)
        {
          rigaDettaglioMovimentazione.Variante1 = magazzinoDataLayer.GetVarianteDescrizione(rigaDettaglioMovimentazione.IdVariante1);
        }
        else if (!String.IsNullOrWhiteSpace(rigaDettaglioMovimentazione.Variante1))
        {
          rigaDettaglioMovimentazione.IdVariante1 = magazzinoDataLayer.GetVarianteId(rigaDettaglioMovimentazione.Variante1);
        }
        if (rigaDettaglioMovimentazione.IdVariante2 != 0)
        {
          rigaDettaglioMovimentazione.Variante2 = magazzinoDataLayer.GetVarianteDescrizione(rigaDettaglioMovimentazione.IdVariante2);
        }
        else if (!String.IsNullOrWhiteSpace(rigaDettaglioMovimentazione.Variante2))
        {
          rigaDettaglioMovimentazione.IdVariante2 = magazzinoDataLayer.GetVarianteId(rigaDettaglioMovimentazione.Variante2);
        }
        if (rigaDettaglioMovimentazione.IdVariante3 != 0)
        {
          rigaDettaglioMovimentazione.Variante3 = magazzinoDataLayer.GetVarianteDescrizione(rigaDettaglioMovimentazione.IdVariante3);
        }
        else if (!String.IsNullOrWhiteSpace(rigaDettaglioMovimentazione.Variante3))
        {
          rigaDettaglioMovimentazione.IdVariante3 = magazzinoDataLayer.GetVarianteId(rigaDettaglioMovimentazione.Variante3);
        }
        if (rigaDettaglioMovimentazione.IdVariante4 != 0)
        {
          rigaDettaglioMovimentazione.Variante4 = magazzinoDataLayer.GetVarianteDescrizione(rigaDettaglioMovimentazione.IdVariante4);
        }
        else if (!String.IsNullOrWhiteSpace(rigaDettaglioMovimentazione.Variante4))
        {
          rigaDettaglioMovimentazione.IdVariante4 = magazzinoDataLayer.GetVarianteId(rigaDettaglioMovimentazione.Variante4);
        }
        if (rigaDettaglioMovimentazione.IdVariante5 != 0)
        {
          rigaDettaglioMovimentazione.Variante5 = magazzinoDataLayer.GetVarianteDescrizione(rigaDettaglioMovimentazione.IdVariante5);
        }
        else if (!String.IsNullOrWhiteSpace(rigaDettaglioMovimentazione.Variante5))
        {
          rigaDettaglioMovimentazione.IdVariante5 = magazzinoDataLayer.GetVarianteId(rigaDettaglioMovimentazione.Variante5);
        }
      }

      // Locations follow the same id-first rule for the X, Y, Z and W coordinates, passing the
      // axis so the code is resolved within that coordinate type.
      if (rigaDocumento.Deposito1_GestisceUbicazioni)
      {
        if (rigaDettaglioMovimentazione.IdCoordinataX != 0)
        {
          rigaDettaglioMovimentazione.CoordinataX = magazzinoDataLayer.GetCoordinataDescrizione(rigaDettaglioMovimentazione.IdCoordinataX);
        }
        else if (!String.IsNullOrWhiteSpace(rigaDettaglioMovimentazione.CoordinataX))
        {
          rigaDettaglioMovimentazione.IdCoordinataX = magazzinoDataLayer.GetCoordinataId(rigaDettaglioMovimentazione.CoordinataX, TipoCoordinata.CoordinataX);
        }
        if (rigaDettaglioMovimentazione.IdCoordinataY != 0)
        {
          rigaDettaglioMovimentazione.CoordinataY = magazzinoDataLayer.GetCoordinataDescrizione(rigaDettaglioMovimentazione.IdCoordinataY);
        }
        else if (!String.IsNullOrWhiteSpace(rigaDettaglioMovimentazione.CoordinataY))
        {
          rigaDettaglioMovimentazione.IdCoordinataY = magazzinoDataLayer.GetCoordinataId(rigaDettaglioMovimentazione.CoordinataY, TipoCoordinata.CoordinataY);
        }
        if (rigaDettaglioMovimentazione.IdCoordinataZ != 0)
        {
          rigaDettaglioMovimentazione.CoordinataZ = magazzinoDataLayer.GetCoordinataDescrizione(rigaDettaglioMovimentazione.IdCoordinataZ);
        }
        else if (!String.IsNullOrWhiteSpace(rigaDettaglioMovimentazione.CoordinataZ))
        {
          rigaDettaglioMovimentazione.IdCoordinataZ = magazzinoDataLayer.GetCoordinataId(rigaDettaglioMovimentazione.CoordinataZ, TipoCoordinata.CoordinataZ);
        }
        if (rigaDettaglioMovimentazione.IdCoordinataW != 0)
        {
          rigaDettaglioMovimentazione.CoordinataW = magazzinoDataLayer.GetCoordinataDescrizione(rigaDettaglioMovimentazione.IdCoordinataW);
        }
        else if (!String.IsNullOrWhiteSpace(rigaDettaglioMovimentazione.CoordinataW))
        {
          rigaDettaglioMovimentazione.IdCoordinataW = magazzinoDataLayer.GetCoordinataId(rigaDettaglioMovimentazione.CoordinataW, TipoCoordinata.CoordinataW);
        }
      }

      // Sheet columns from the snapshot overwrite the resolved values; for example, a DataScadenza
      // given in the sheet replaces the one read from the lot record.
      UtilityGestionale.CopyProperties(sourceRigaDettaglioMovimentazione, rigaDettaglioMovimentazione, columnsHeaderRigheDettagliMovimentazione);
      CardEntity.DettagliMovimentazione.Add(rigaDettaglioMovimentazione);
    }

    /// <summary>
    /// Removes header columns that must not come from the sheet given the card state; the names
    /// left are the ones the caller copies.
    /// </summary>
    protected virtual void RimuoviProprietaTesta()
    {
      // On a modified card the causale is not replaced by the sheet.
      if (CardEntity.EntityState == CardEntityState.Modified)
      {
        mProprietaValorizzateExcel["Testa"].Remove("CausaleMagazzino");
      }

      // The second causale and deposit are kept only for a causale that moves goods from deposit
      // to deposit; the blank check comes first so CausaleMagazzinoEDI is not read without a
      // causale.
      if (String.IsNullOrWhiteSpace(CardEntity.CausaleMagazzino) || !CardEntity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito)
      {
        mProprietaValorizzateExcel["Testa"].Remove("CausaleMagazzino2");
        mProprietaValorizzateExcel["Testa"].Remove("Deposito2");
      }

      // Occasional counterparties take no document number, date or IdAnagrafica from the sheet.
      if (CardEntity.TipologiaControparte == TipoAnagraficaOperativa.AnagraficaOccasionale)
      {
        mProprietaValorizzateExcel["Testa"].Remove("NumeroDocumento");
        mProprietaValorizzateExcel["Testa"].Remove("DataDocumento");
        mProprietaValorizzateExcel["Testa"].Remove("IdAnagrafica");
      }

      // Protocollo is copied only for a modified card with a non-occasional counterparty.
      if (CardEntity.EntityState != CardEntityState.Modified || CardEntity.TipologiaControparte == TipoAnagraficaOperativa.AnagraficaOccasionale)
      {
        mProprietaValorizzateExcel["Testa"].Remove("Protocollo");
      }

      // Since && binds tighter than ||, the parenthesis reads as (modified and type outside the
      // listed ones) or numbering already assigned; for example, a new card keeps Bollettario
      // unless NumerazioneGiaAssegnata is true, while any occasional counterparty drops it.
      if (CardEntity.TipologiaControparte == TipoAnagraficaOperativa.AnagraficaOccasionale || (CardEntity.EntityState == CardEntityState.Modified && CardEntity.TipoDocumento != TipologiaDocumento.Nessuno && CardEntity.TipoDocumento != TipologiaDocumento.ProformaPreContabilizzata && CardEntity.TipoDocumento != TipologiaDocumento.DocumentoAccompagnatorioVendita && CardEntity.TipoDocumento != TipologiaDocumento.DocumentoAccompagnatorioReso && CardEntity.TipoDocumento != TipologiaDocumento.DocumentoDiExtravendita && CardEntity.TipoDocumento != TipologiaDocumento.DocumentoIntracee || CardEntity.NumerazioneGiaAssegnata))
      {
        mProprietaValorizzateExcel["Testa"].Remove("Bollettario");
      }

      // Registration number and total are never taken from the sheet.
      mProprietaValorizzateExcel["Testa"].Remove("NumeroRegistrazione");
      mProprietaValorizzateExcel["Testa"].Remove("Totale");
    }

    /// <summary>
    /// Applies follow-up lookups for selected row columns already copied onto destination and does
    /// not copy values itself; properties missing on either side or of differing type are skipped,
    /// and names outside the switch cause no action.
    /// </summary>
    public void SetPropertiesCardRighe(object source, object destination, List<string> propertyNames)
    {
      // Obtain the type of the objects
      Type sourceType = source.GetType();
      Type destinationType = destination.GetType();

      foreach (string propertyName in propertyNames)
      {
        // Get the PropertyInfo objects for the property name
        PropertyInfo sourceProperty = sourceType.GetProperty(propertyName);
        PropertyInfo destinationProperty = destinationType.GetProperty(propertyName);

        // Check that both properties exist and are of the same type
        if (sourceProperty != null && destinationProperty != null && sourceProperty.PropertyType == destinationProperty.PropertyType)
        {
          // Get value from source and set it on destination
          // Sostituisco la data null con la data a null perchè possa sovrascrivere quella fittizia, se valorizzata nel file excel
          var valoreProperty = sourceProperty.GetValue(source);
          // Only a non-nullable DateTime has the type name "DateTime"; a null-date value is turned
          // into null so that, like any null value, it skips the switch below.
          if (sourceProperty.PropertyType.Name == "DateTime" && DBHelper.IsNullDate((DateTime)valoreProperty))
          {
            valoreProperty = null;
          }
          if (destinationProperty.CanWrite && valoreProperty != null)
          {
            switch (propertyName)
            {
              case "Causale1":
                // Causale codes are resolved for the row's article at the card's registration
                // date; an invalid result leaves the row unchanged and moves on to the next name.
                CausaleMagazzinoResult causale1Result = AlbeTorCommon.GetCausaleMagazzinoResult(this.AlbeTor, (String)valoreProperty, ((RigaDocumento)destination).Articolo, CardEntity.DataRegistrazione, false);
                if (!causale1Result.IsValid)
                {
                  continue;
                }
                this.CardEntity.SetCausale1DepositoRiga((RigaDocumentoBase)destination, causale1Result);
                break;
              case "Causale2":
                CausaleMagazzinoResult causale2Result = AlbeTorCommon.GetCausaleMagazzinoResult(this.AlbeTor, (String)valoreProperty, ((RigaDocumento)destination).Articolo, CardEntity.DataRegistrazione, false);
                if (!causale2Result.IsValid)
                {
                  continue;
                }
                this.CardEntity.SetCausale2DepositoRiga((RigaDocumentoBase)destination, causale2Result);
                break;
              case "Deposito1":
                // An unknown deposit code leaves the row's deposit settings unchanged.
                var deposito1 = Pellarex.Common.AlbeTorCommon.GetDeposito(this.AlbeTor, (String)valoreProperty);
                if (!deposito1.IsValid)
                {
                  continue;
                }
                CardEntity.SetDeposito1((RigaDocumentoBase)destination, deposito1);
                break;
              case "Deposito2":
                var deposito2 = Pellarex.Common.AlbeTorCommon.GetDeposito(this.AlbeTor, (String)valoreProperty);
                if (!deposito2.IsValid)
                {
                  continue;
                }
                CardEntity.SetDeposito2((RigaDocumentoBase)destination, deposito2);
                break;
              // The three quantity-related columns share one rule: a zero conversion factor is
              // looked up for the article and unit, falling back to 1, then QuantitaBase is
              // recomputed; for example, Quantita 3 with a factor found as 12 gives
              // ArrotondaQuantita(36), and with no factor found it gives 3.
              case "UnitaMisura":
                if (((RigaDocumento)destination).FattoreConversione == 0)
                {
                  var fattoreConversioneResult = Pellarex.Common.AlbeTorCommon.GetFattoreConversioneResult(AlbeTor, ((RigaDocumento)destination).Articolo, ((RigaDocumento)destination).UnitaMisura);
                  if (fattoreConversioneResult.IsValid)
                  {
                    ((RigaDocumento)destination).FattoreConversione = fattoreConversioneResult.FattoreConversione;
                  }
                  else
                  {
                    ((RigaDocumento)destination).FattoreConversione = 1;
                  }
                }
                ((RigaDocumento)destination).QuantitaBase = ProdottiBase.ArrotondaQuantita(((RigaDocumento)destination).Quantita * ((RigaDocumento)destination).FattoreConversione);
                break;
              case "FattoreConversione":
                if (((RigaDocumento)destination).FattoreConversione == 0)
                {
                  var fattoreConversioneResult = Pellarex.Common.AlbeTorCommon.GetFattoreConversioneResult(AlbeTor, ((RigaDocumento)destination).Articolo, ((RigaDocumento)destination).UnitaMisura);
                  if (fattoreConversioneResult.IsValid)
                  {
                    ((RigaDocumento)destination).FattoreConversione = fattoreConversioneResult.FattoreConversione;
                  }
                  else
                  {
                    ((RigaDocumento)destination).FattoreConversione = 1;
                  }
                }
                ((RigaDocumento)destination).QuantitaBase = ProdottiBase.ArrotondaQuantita(((RigaDocumento)destination).Quantita * ((RigaDocumento)destination).FattoreConversione);
                break;
              case "Quantita":
                if (((RigaDocumento)destination).FattoreConversione == 0)
                {
                  var fattoreConversioneResult = Pellarex.Common.AlbeTorCommon.GetFattoreConversioneResult(AlbeTor, ((RigaDocumento)destination).Articolo, ((RigaDocumento)destination).UnitaMisura);
                  if (fattoreConversioneResult.IsValid)
                  {
                    ((RigaDocumento)destination).FattoreConversione = fattoreConversioneResult.FattoreConversione;
                  }
                  else
                  {
                    ((RigaDocumento)destination).FattoreConversione = 1;
                  }
                }
                ((RigaDocumento)destination).QuantitaBase = ProdottiBase.ArrotondaQuantita(((RigaDocumento)destination).Quantita * ((RigaDocumento)destination).FattoreConversione);
                break;
            }
          }
        }
      }
    }

    private void OnDataSlaveChanged_CodiceFiglio(RigaDocumento rigaDocumento)
    {
      // Rows other than notes are resolved through the article lookup; on a valid result the row
      // is refilled from it and the method returns.
      if (rigaDocumento.TipoRiga != TipoRigaDocumento.Nota)
      {
        var rigaMovimentoResult = AlbeTorCommon.GetRigaMovimentoResult(AlbeTor, rigaDocumento, CardEntity, false);
        if (rigaMovimentoResult.IsValid)
        {
          CardEntity.SetRigaDocumento(rigaDocumento, rigaMovimentoResult);
          return;
        }
        else
        {
          rigaDocumento.Articolo = String.Empty; //deve azzerare il codice per forzare poi opportunamente il focus
          return;
        }
      }
      // Note rows are set with a null result, so no article data is applied.
      CardEntity.SetRigaDocumento(rigaDocumento, (RigaDocumentoCommonResult)null);
    }
  }
}
