/*
 * Helper routines for a document-management panel and its attachments: creating and disposing the
 * panel, and opening, downloading and printing documents. Each action either uses the local copy
 * named by ClientFilePath or goes through GetFile. GetFile makes a fresh subfolder under the
 * user's local application data, gets the bytes from the service client by file link or by
 * document info, and writes them there. ConvertXmlToHtml sits on that path and turns
 * electronic-invoice XML into HTML with an embedded XSL sheet before writing. Results come back
 * through callbacks, service-load callbacks are skipped once the token is cancelled, and most
 * errors go to the supplied exception handler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Data;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using Ribbon = System.Windows.Controls.Ribbon.Ribbon;

namespace Pellarex.EstroAF.WPF
{
	public static class DMSHelper
	{
		/// <summary>
		/// Attaches a new panel to the host, content area and ribbon, then finds the entity's key
		/// property. It reads the type of the Entity property on the manager's runtime type and
		/// keeps the properties carrying ColumnAttribute. It matches pkName first against the
		/// column name, then, for columns with an empty name, against the property name.
		/// </summary>
		public static DMSPanel CreatePanel(IUIManager uiManager, string itemName, string pkName, DMSConfig config, Panel hostPanel, Panel mainContent, Ribbon ribbon, AbstractServiceClient serviceClient, CancellationToken token, Action<Exception> exceptionHandler)
		{
			DMSPanel panel = new DMSPanel() { ItemName = itemName, CancellationToken = token };
			panel.AttachTo(hostPanel, mainContent, ribbon, config.MaxFileSize, serviceClient, exceptionHandler);

			List<PropertyInfo> propertyInfos = ReflectionHelper.GetPropertiesByAttribute<ColumnAttribute>(ReflectionHelper.GetProperty(uiManager.GetType(), "Entity").PropertyType);
			PropertyInfo itemPk = propertyInfos.FirstOrDefault(a => a.GetCustomAttribute<ColumnAttribute>().Name == pkName);
			if (itemPk == null)
			{
				itemPk = propertyInfos.FirstOrDefault(a => string.IsNullOrEmpty(a.GetCustomAttribute<ColumnAttribute>().Name) && a.Name == pkName);
				if (itemPk == null)
				{
					// Neither match was found: the panel has already been attached, but the method
					// throws, so the caller gets no panel back.
					throw new Exception("Non è possibile collegare al documento i sui allegati: proprietà pk non trovata.");
				}
			}
			Binding binding = new Binding(string.Format("Entity.{0}", itemPk.Name));
			binding.Source = uiManager;
			binding.Mode = BindingMode.TwoWay;
			return panel;
		}

		public static void Dispose(DMSPanel panel)
		{
			if (panel != null)
			{
				// The document entity is cleared before Dispose; a null panel is ignored.
				panel.DocumentEntity = null;
				panel.Dispose();
			}
		}

		public static void Show(AbstractServiceClient serviceClient, DMSDocInfo docInfo, CancellationToken token, Action callback, Action<Exception> serviceExceptionHandler)
		{
			// A document with a local path opens straight from that path; otherwise it is fetched
			// into a temp file first. In both cases the callback runs only after Process.Start
			// succeeds, and the file opens with the shell's default handler for its extension.
			if (string.IsNullOrEmpty(docInfo.ClientFilePath))
			{
				GetFile(serviceClient, docInfo, token, (tempFileName) =>
				{
					if (!token.IsCancellationRequested)
					{
						try
						{
							System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo { FileName = tempFileName });
							callback();
						}
						catch (Exception ex)
						{
							serviceExceptionHandler(ex);
						}
					}
				}, serviceExceptionHandler);
			}
			else
			{
				try
				{
					System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo { FileName = docInfo.ClientFilePath });
					callback();
				}
				catch (Exception ex)
				{
					serviceExceptionHandler(ex);
				}
			}
		}


		public static void GetFile(AbstractServiceClient serviceClient, DMSDocInfo docInfo, CancellationToken token, Action<string> callback, Action<Exception> serviceExceptionHandler)
		{
			// The temp root is LocalApplicationData\<product>\DMS\Temp, created on demand.
			string productName = UserContext.Current.License.Product;
			string tempPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), productName, "DMS", "Temp");
			if (!Directory.Exists(tempPath))
			{
				Directory.CreateDirectory(tempPath);
			}

			// Path.GetTempFileName creates an empty file with a unique name. The file is deleted,
			// and only its name with the dots removed is kept as a subfolder, e.g. tmp1A2B.tmp
			// becomes tmp1A2Btmp. Each call therefore writes into its own folder, and documents
			// with the same name don't collide.
			string tmpFileName = Path.GetTempFileName();
			File.Delete(tmpFileName);
			tmpFileName = tmpFileName.Substring(tmpFileName.LastIndexOf(Path.DirectorySeparatorChar) + 1).Replace(".", "");
			tempPath = Path.Combine(tempPath, tmpFileName);

			if (!Directory.Exists(tempPath))
			{
				Directory.CreateDirectory(tempPath);
			}

			// GetTempFilePath keeps only the file-name part of Name plus the lower-cased
			// extension, and throws if the result would leave the folder.
			string tempFileName = GetTempFilePath(tempPath, docInfo.Name + "." + docInfo.FileExtension.ToLower());

			//Se il path è superiore a 260 allora lo cambio
			if (tempFileName.Length >= 260)
			{
				// 260 is the classic Windows MAX_PATH limit. Path.GetTempFileName returns a rooted
				// path, so Path.Combine yields it unchanged. The fallback file therefore sits in
				// the system temp folder, keeps the generated name and takes the document's
				// extension.
				tempFileName = Path.Combine(tempPath, Path.GetTempFileName());
				tempFileName = GetTempFilePath(Path.GetDirectoryName(tempFileName), Path.ChangeExtension(Path.GetFileName(tempFileName), docInfo.FileExtension.ToLower()));
			}

			// A failed delete is reported, but the method still goes on to write the file.
			try
			{
				if (File.Exists(tempFileName))
				{
					File.Delete(tempFileName);
				}
			}
			catch (Exception ex)
			{
				serviceExceptionHandler(ex);
			}

			// Without a local path, the bytes come from the service: by file id when a file link
			// exists, by the document info otherwise. With a local path, the local file is copied
			// over the temp path.
			if (string.IsNullOrEmpty(docInfo.ClientFilePath))
			{
				if (docInfo.FileLink != null)
				{
					serviceClient.DMS.LoadDocumentAsync(docInfo.FileLink.IDFile, (fileContent) =>
					{
						if (!token.IsCancellationRequested)
						{
							try
							{
								// The returned path may now end in .html, so it replaces
								// tempFileName before the callback.
								tempFileName = ConvertXmlToHtml(docInfo, fileContent, tempFileName);

								callback(tempFileName);
							}
							catch (Exception ex)
							{
								serviceExceptionHandler(ex);
							}
						}
					}, serviceExceptionHandler);
				}
				else
				{
					serviceClient.DMS.LoadDocumentAsync(docInfo, (fileContent) =>
					{
						if (!token.IsCancellationRequested)
						{
							try
							{
								tempFileName = ConvertXmlToHtml(docInfo, fileContent, tempFileName);

								callback(tempFileName);
							}
							catch (Exception ex)
							{
								serviceExceptionHandler(ex);
							}
						}
					}, serviceExceptionHandler);
				}
			}
			else
			{
				try
				{
					File.Copy(docInfo.ClientFilePath, tempFileName, true);
					callback(tempFileName);
				}
				catch (Exception ex)
				{
					serviceExceptionHandler(ex);
				}
			}
		}

		/// <summary>
		/// Same flow as the overload above, but it calls the DMS client directly instead of going
		/// through serviceClient.DMS; a change to one should be mirrored in the other.
		/// </summary>
		public static void GetFile(DMSServiceClient serviceClient, DMSDocInfo docInfo, CancellationToken token, Action<string> callback, Action<Exception> serviceExceptionHandler)
		{
			string productName = UserContext.Current.License.Product;
			string tempPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), productName, "DMS", "Temp");
			if (!Directory.Exists(tempPath))
			{
				Directory.CreateDirectory(tempPath);
			}

			string tmpFileName = Path.GetTempFileName();
			File.Delete(tmpFileName);
			tmpFileName = tmpFileName.Substring(tmpFileName.LastIndexOf(Path.DirectorySeparatorChar) + 1).Replace(".", "");
			tempPath = Path.Combine(tempPath, tmpFileName);

			if (!Directory.Exists(tempPath))
			{
				Directory.CreateDirectory(tempPath);
			}

			string tempFileName = GetTempFilePath(tempPath, docInfo.Name + "." + docInfo.FileExtension.ToLower());

			//Se il path è superiore a 260 allora lo cambio
			if (tempFileName.Length >= 260)
			{
				tempFileName = Path.Combine(tempPath, Path.GetTempFileName());
				tempFileName = GetTempFilePath(Path.GetDirectoryName(tempFileName), Path.ChangeExtension(Path.GetFileName(tempFileName), docInfo.FileExtension.ToLower()));
			}

			try
			{
				if (File.Exists(tempFileName))
				{
					File.Delete(tempFileName);
				}
			}
			catch (Exception ex)
			{
				serviceExceptionHandler(ex);
			}

			if (string.IsNullOrEmpty(docInfo.ClientFilePath))
			{
				if (docInfo.FileLink != null)
				{
					serviceClient.LoadDocumentAsync(docInfo.FileLink.IDFile, (fileContent) =>
					{
						if (!token.IsCancellationRequested)
						{
							try
							{
								tempFileName = ConvertXmlToHtml(docInfo, fileContent, tempFileName);

								callback(tempFileName);
							}
							catch (Exception ex)
							{
								serviceExceptionHandler(ex);
							}
						}
					}, serviceExceptionHandler);
				}
				else
				{
					serviceClient.LoadDocumentAsync(docInfo, (fileContent) =>
					{
						if (!token.IsCancellationRequested)
						{
							try
							{
								tempFileName = ConvertXmlToHtml(docInfo, fileContent, tempFileName);

								callback(tempFileName);
							}
							catch (Exception ex)
							{
								serviceExceptionHandler(ex);
							}
						}
					}, serviceExceptionHandler);
				}
			}
			else
			{
				try
				{
					File.Copy(docInfo.ClientFilePath, tempFileName, true);
					callback(tempFileName);
				}
				catch (Exception ex)
				{
					serviceExceptionHandler(ex);
				}
			}
		}

		/// <summary>
		/// Only XML attachments whose first element is FatturaElettronica are transformed. Their
		/// extension becomes html so the shell opens the result as a web page. Any other content is
		/// written unchanged.
		/// </summary>
		private static string ConvertXmlToHtml(DMSDocInfo docInfo, byte[] fileContent, string tempFileName)
		{
			if (docInfo.FeAttachmentType == FeAttachmentType.Xml && IsFatturaElettronica(fileContent))
			{
				fileContent = TransformFattureEmesseXmlIntoHtml(fileContent);
				tempFileName = Path.ChangeExtension(tempFileName, "html");
			}

			File.WriteAllBytes(tempFileName, fileContent);

			return tempFileName;
		}

		/// <summary>
		/// Path.GetFileName strips directory parts from fileName, and the full path must still
		/// start with the directory plus one separator and be longer than it. For example, the name
		/// ".." stays "..", resolves to the parent folder and is rejected. An empty name gives a
		/// path equal to the directory and is rejected too. Trimming and then re-adding the
		/// separator stops C:\Temp from matching C:\Temp2.
		/// </summary>
		private static string GetTempFilePath(string directory, string fileName)
		{
			string fullDirectory = Path.GetFullPath(directory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string filePath = Path.GetFullPath(Path.Combine(fullDirectory, Path.GetFileName(fileName)));
			if (!filePath.StartsWith(fullDirectory, StringComparison.OrdinalIgnoreCase) || filePath.Length == fullDirectory.Length)
			{
				throw new InvalidOperationException("Nome del file non valido: " + fileName);
			}
			return filePath;
		}

		private static bool IsFatturaElettronica(byte[] fileContent)
		{
			//Ciclo gli elementi XML del file per verificare il nome del primo nodo, se diverso da FatturaElettronica esco
			var xmlTextReader = System.Xml.XmlReader.Create(new StreamReader(new MemoryStream(fileContent)));
			bool reading = true;
			bool result = false;

			// Only the first element is examined; declarations, comments and whitespace before it
			// are skipped. Content with no element returns false, and malformed XML throws from
			// Read.
			while (xmlTextReader.Read() && reading)
			{
				if (xmlTextReader.NodeType == System.Xml.XmlNodeType.Element)
				{
					reading = false;

					result = xmlTextReader.LocalName == "FatturaElettronica";
				}
			}

			xmlTextReader.Close();
			xmlTextReader.Dispose();

			return result;
		}

		private static byte[] TransformFattureEmesseXmlIntoHtml(byte[] fileContent)
		{
			// The XSL is an embedded resource in the assembly of a type resolved by
			// assembly-qualified name. If that type cannot be loaded, Type.GetType returns null
			// and the Assembly access throws, which the callers pass to their handlers.
			string xslStile = EmbeddedResourceHelper.GetStringResource("Pellarex.Common.Modal.VisualizzaXml.FoglioStileFattura.xsl", Type.GetType("Pellarex.Operativi.VisualizzaXmlFatturazioneElettronicaManager, OperativiManager").Assembly);
			var transform = new System.Xml.Xsl.XslCompiledTransform();
			transform.Load(System.Xml.XmlReader.Create(new StringReader(xslStile)));
			var htmlDocument = new System.Xml.Linq.XDocument();

			using (var xmlWriter = htmlDocument.CreateWriter())
			{
				transform.Transform(System.Xml.XmlReader.Create(new StreamReader(new MemoryStream(fileContent))), xmlWriter);
			}



			// The HTML text is encoded with Encoding.Default before it is written to disk.
			return Encoding.Default.GetBytes(htmlDocument.ToString());
		}

		/// <summary>
		/// Opens a save dialog named after the document; a cancelled dialog still calls the
		/// callback.
		/// </summary>
		public static void Download(AbstractServiceClient serviceClient, DMSDocInfo docInfo, CancellationToken token, Action callback, Action<Exception> serviceExceptionHandler)
		{
			Microsoft.Win32.SaveFileDialog dlgSalvataggio = new Microsoft.Win32.SaveFileDialog();
			dlgSalvataggio.FileName = docInfo.Name;
			dlgSalvataggio.Filter = string.Format("{0}|*{1}|Tutti i file (*.*)|*.*", docInfo.FileExtension.Replace(".", ""), docInfo.FileExtension);

			bool? result = dlgSalvataggio.ShowDialog();

			if (result.Value)
			{
				string destinationPath = dlgSalvataggio.FileName;
				// The extension is appended unless it is already there, compared
				// case-insensitively. With FileExtension "pdf", "report" becomes "report.pdf",
				// while "REPORT.PDF" is kept as it is.
				if (!destinationPath.ToUpper().EndsWith("." + docInfo.FileExtension.ToUpper()))
				{
					destinationPath = destinationPath + "." + docInfo.FileExtension.ToLower();
				}

				// A detached document with a local file is copied directly. The callback runs in
				// finally, so it fires after success and failure alike.
				if (docInfo.State == EntityState.Detached && !string.IsNullOrEmpty(docInfo.ClientFilePath))
				{
					try
					{
						File.Copy(docInfo.ClientFilePath, destinationPath, true);
					}
					catch (Exception ex)
					{
						serviceExceptionHandler(ex);
					}
					finally
					{
						callback();
					}
				}
				else
				{
					GetFile(serviceClient, docInfo, token, (tempFileName) =>
					{
						try
						{
							// File.Move fails when the target exists, so the destination is
							// removed first. The moved file is whatever GetFile wrote, which for
							// an electronic invoice is HTML.
							File.Delete(destinationPath);
							File.Move(tempFileName, destinationPath);
						}
						catch (Exception ex)
						{
							serviceExceptionHandler(ex);
						}
						finally
						{
							callback();
						}
					}, serviceExceptionHandler);
				}
			}
			else
			{
				callback();
			}
		}

		public static void Print(AbstractServiceClient serviceClient, DMSDocInfo docInfo, CancellationToken token, Action callback, Action<Exception> serviceExceptionHandler)
		{
			// Same local-or-fetched choice as Show, but PrintHelper prints the file.
			if (string.IsNullOrEmpty(docInfo.ClientFilePath))
			{
				GetFile(serviceClient, docInfo, token, (tempFileName) =>
				{
					try
					{
						PrintHelper.Print(tempFileName);

						callback();
					}
					catch (Exception ex)
					{
						serviceExceptionHandler(ex);
					}
				}, serviceExceptionHandler);
			}
			else
			{
				try
				{
					PrintHelper.Print(docInfo.ClientFilePath);

					callback();
				}
				catch (Exception ex)
				{
					serviceExceptionHandler(ex);
				}
			}
		}

		public static bool IsImageFile(string tempFileName)
		{
			// Case-insensitive suffix check on jpg, png, gif and bmp only.
			return tempFileName.ToLower().EndsWith(".jpg") || tempFileName.ToLower().EndsWith(".png") || tempFileName.ToLower().EndsWith(".gif") || tempFileName.ToLower().EndsWith(".bmp");
		}

		public static bool IsTextFile(string tempFileName)
		{
			// Only txt and xml count as text, checked case-insensitively.
			return tempFileName.ToLower().EndsWith(".txt") || tempFileName.ToLower().EndsWith(".xml");
		}

		public static System.Windows.Media.Imaging.BitmapImage ReadBitmapImage(string filePath)
		{
			// The whole file is read into memory and the image decodes from that copy, so the file
			// itself is not left open.
			byte[] fileContent = File.ReadAllBytes(filePath);
			System.Windows.Media.Imaging.BitmapImage bmpImage = new System.Windows.Media.Imaging.BitmapImage();
			bmpImage.BeginInit();
			bmpImage.StreamSource = new MemoryStream(fileContent);
			bmpImage.EndInit();

			return bmpImage;
		}

		public static string GetInvioAllegatoSubject(TextItem title)
		{
			// Titles longer than 255 characters are cut to their first 255: a 300-character title
			// loses its last 45.
			string subject = title.Text;
			//Se il subject è più lungo di 255 crea un eccezione (max length del subject di posta elettronica)
			if (subject.Length > 255)
			{
				subject = subject.Substring(0, 255);
			}
			return subject;
		}

		public static string GetInvioAllegatoFileName(DMSDocInfo dmsDocInfo)
		{
			return DMSEMailFile.GetFileName(dmsDocInfo);
		}
	}
}
