/*
 * Builds the XML text of a SEPA payment file. Subclasses supply the root element, the element
 * factory, the transaction count and the payment total. GeneraXML stores the input data and then
 * appends the group header built from it. GetContent wraps the root in a document with a UTF-8
 * declaration and returns it as a string. mRoot must be assigned before either method runs.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Globalization;
using System.Xml.Linq;
using System.Xml.Schema;
using Pellarex.EstroAF;


namespace Pellarex.Distinte
{
	/// <summary>
	/// The KnownType attributes let data-contract serialization resolve the two concrete subclasses
	/// when a value is typed as this abstract base.
	/// </summary>
	[KnownType(typeof(GenerazioneFileSEPABonifico))]
	[KnownType(typeof(GenerazioneFileSEPARID))]
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public abstract class AbstractGenerazioneFileSEPA : AbstractGenerazioneFile
	{
		#region Costruttori
		protected AbstractGenerazioneFileSEPA()
		{
		}
		#endregion

		#region Proprietà
		[DataMember]
		protected XElement mRoot { get; set; }
		protected readonly XNamespace mXsi = "http://www.w3.org/2001/XMLSchema-instance";
		protected GenerazioneFileSEPAInfo mInfoSEPA;
		protected int mPmtInfCount = 1;
		protected int mCdtDbtCount = 1;
		#endregion

		#region Metodi
		/// <summary>
		/// mInfoSEPA is assigned before CreateGrpHdr runs because the header reads from it. If
		/// mRoot is still null, the Add call throws NullReferenceException.
		/// </summary>
		public virtual void GeneraXML(GenerazioneFileSEPAInfo infoSEPA, string nomeFile)
		{
			mInfoSEPA = infoSEPA;
			NomeFile = nomeFile;
			mRoot.Add(CreateGrpHdr());
		}

		/// <summary>
		/// CtrlSum goes through Decimal.Round, which by default rounds half to even: 10.005 becomes
		/// 10.00, and 10.015 becomes 10.02. CreDtTm uses local time with no zone offset.
		/// </summary>
		protected virtual XElement CreateGrpHdr()
		{
			return CreateXElement(
				"GrpHdr",
				CreateXElement("MsgId", mInfoSEPA.RigaTemporaneoDistinte.IdDistinta), // progressivo di messaggio per ogni distinta
				CreateXElement("CreDtTm", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)), // data di creazione del messaggio
				CreateXElement("NbOfTxs", GetNumeroTransazioni()),
				CreateXElement("CtrlSum", Decimal.Round(GetTotaleDisposizioni(), 2)),
				CreateXElement(
					"InitgPty", // gruppo mittente del messaggio
					CreateXElement("Nm", mInfoSEPA.RagioneSociale	), // nome creditore
					CreateXElement(
						"Id",
						CreateXElement("OrgId",
							CreateXElement("Othr",
								CreateXElement("Id", mInfoSEPA.BancaDitta.CodiceCUC),
								CreateXElement("Issr", "CBI")
							)
						)
					)
				)
			);
		}
		
		protected XAttribute CreateXAttribute(XName name, object value)
		{
			return new XAttribute(name, value);
		}

		protected XElement[] CreateXElements(params XElement[] elements)
		{
			// Null entries are dropped, so an optional child can be passed as null and simply
			// leaves no element in the output.
			return elements.Where(element => element != null).ToArray();
		}
		#endregion


		/// <summary>
		/// A plain StringWriter reports UTF-16, which would appear in the XML declaration.
		/// StringWriterUtf8 is used instead.
		/// </summary>
		public override string GetContent()
		{
			XDocument document = new XDocument(mRoot);
			document.Declaration = new XDeclaration("1.0", "utf-8", null);

			{
				// Forzo UTF-8 perche viene fuori UTF-16 e la banca non accetta il file. 

				StringWriter stringWriter = new StringWriterUtf8(new StringBuilder());
				document.Save(stringWriter, SaveOptions.None);

				return stringWriter.ToString();
			}
		}

		/// <summary>
		/// The six parts are concatenated with no separators. Only the account number is padded to
		/// 12 digits: "1234" becomes "000000001234". A null account number throws, while the other
		/// parts may be null and become empty.
		/// </summary>
		protected string GetIBANBancaDitta(string codicePaeseIBANFornitore, string checkDigitIBANFornitore, string codiceCINFornitore, string codABIBancaFornitore,
			string codCABBancaFornitore, string numeroCCBancaFornitore)
		{
			return string.Format("{0}{1}{2}{3}{4}{5}", codicePaeseIBANFornitore, checkDigitIBANFornitore, codiceCINFornitore, codABIBancaFornitore, codCABBancaFornitore,
				numeroCCBancaFornitore.PadLeft(12, '0'));
		}

		protected abstract int GetNumeroTransazioni();
		protected abstract decimal GetTotaleDisposizioni();

		/// <summary>
		/// Every element in the header is created through this factory, so a subclass decides the
		/// namespace and how each content object is turned into XML.
		/// </summary>
		protected abstract XElement CreateXElement(string name, params object[] content);
	}
}
