/*
 * Moves e-mails between the internal EMailEntity model and the ServiziOnlineEMailDTO used by the
 * online services. ReadEMailTemplate fills an e-mail from a template through an engine created by
 * EngineFactory and returns it as a DTO. SendEMail converts the DTO back, validates it and sends
 * it through CoreEngine. Outgoing DTOs carry DMS and template attachments. Incoming DTOs accept
 * DMS attachments, which are reloaded from the document store, and uploaded attachments, which are
 * downloaded from their URL.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines.Factory;
using System;
using System.Net;

namespace Pellarex.EstroAF.Engines
{
    public class ServiziOnlineEMailProvider
    {
        public ServiziOnlineEMailDTO ReadEMailTemplate(string itemName, AbstractBindableEntity entity, int idTemplate)
        {
            var engine = EngineFactory.CreateEngine<CommonBusinessBase>(itemName, entity);
            // The second argument is passed as null.
            var eMail = engine.ExecuteGetMail(idTemplate, null);
            return ConvertEntityToDTO(eMail);
        }

        public ResultEntity SendEMail(ServiziOnlineEMailDTO dto)
        {
            var eMail = ConvertDTOToEntity(dto);

            var result = new ResultEntity();
            // When validation fails, the result carrying the validation messages is returned and
            // nothing is sent.
            if (!eMail.CheckIsValid(result.MessageList))
            {
                return result;
            }

            var core = new CoreEngine();
            return core.SendEMail(eMail);
        }

        private ServiziOnlineEMailDTO ConvertEntityToDTO(EMailEntity entity)
        {
            var dto = new ServiziOnlineEMailDTO
            {
                EMailKey = entity.EMailKey,
                To = entity.To,
                Cc = entity.Cc,
                Bcc = entity.Bcc,
                Subject = entity.Subject,
                Html = entity.Html,
                ReplyTo = entity.ReplyTo,
                IdTemplate = entity.idTemplate,
                DelayDate = entity.DelayDate,
                IsEmailServiceActive = entity.IsEmailServiceActive,
                DisplayName = entity.DisplayName
            };

            // DMS and template files are tested before the general EMailFile case. Any other
            // EMailFile throws, and items of none of these types are left out of the DTO.
            foreach (var item in entity.AttachmentFiles)
            {
                if (item is DMSEMailFile dmsEMailFile)
                {
                    dto.AttachmentFiles.Add(new ServiziOnlineEMailFileDTO
                    {
                        Type = ServiziOnlineEMailFileType.DMS,
                        IDDoc = dmsEMailFile.IDDoc,
                        Name = dmsEMailFile.Name,
                        Size = dmsEMailFile.Size
                    });
                }
                else if (item is TemplateEMailFile templateEMailFile)
                {
                    dto.AttachmentFiles.Add(new ServiziOnlineEMailFileDTO
                    {
                        Type = ServiziOnlineEMailFileType.Template,
                        IDTemplate = templateEMailFile.IDTemplate,
                        IDRiga = templateEMailFile.IDRiga,
                        Name = templateEMailFile.Name,
                        Size = templateEMailFile.Size
                    });
                }
                else if (item is EMailFile)
                {
                    throw new NotSupportedException("File fisici nei template mail per Servizi Online non gestiti");
                }
            }

            return dto;
        }

        private EMailEntity ConvertDTOToEntity(ServiziOnlineEMailDTO dto)
        {
            var eMail = new EMailEntity
            {
                EMailKey = dto.EMailKey,
                To = dto.To,
                Cc = dto.Cc,
                Bcc = dto.Bcc,
                Subject = dto.Subject,
                Html = dto.Html,
                ReplyTo = dto.ReplyTo,
                idTemplate = dto.IdTemplate,
                DelayDate = dto.DelayDate,
                IsEmailServiceActive = dto.IsEmailServiceActive,
                DisplayName = dto.DisplayName,
                InsertDate = DateTime.UtcNow.ToIt()
            };

            foreach (var item in dto.AttachmentFiles)
            {
                // Only DMS and Uploaded are accepted here. Any other type, including the Template
                // kind that ConvertEntityToDTO emits, throws NotSupportedException.
                switch (item.Type)
                {
                    case ServiziOnlineEMailFileType.DMS:
                        eMail.AddAttachment(this.ConvertToDMSEMailFile(item));
                        break;
                    case ServiziOnlineEMailFileType.Uploaded:
                        eMail.AddAttachment(this.LoadUploadedEMailFile(item));
                        break;
                    default:
                        throw new NotSupportedException($"Tipo di allegato {item.Type} non gestito");
                }
            }

            return eMail;
        }

        private DMSEMailFile ConvertToDMSEMailFile(ServiziOnlineEMailFileDTO dmsEMailFile)
        {
            var engine = new DMSEngineCore();

            // Only IDDoc is read from the DTO; the document info is reloaded from DMSEngineCore.
            return new DMSEMailFile(engine.GetDocInfo(dmsEMailFile.IDDoc));
        }

        private EMailFile LoadUploadedEMailFile(ServiziOnlineEMailFileDTO uploadedEMailFile)
        {
            var emailFile = new EMailFile { Name = uploadedEMailFile.Name };
            // Downloads the whole file into memory before the content is set on the attachment.
            var attachment = DownloadRemoteAttachment(uploadedEMailFile);
            emailFile.SetFileContent(attachment.Bytes);

            return emailFile;
        }

        private BinaryFileEntity DownloadRemoteAttachment(ServiziOnlineEMailFileDTO uploadedEMailFile)
        {
            try
            {
                var wc = new WebClient();
                byte[] fileDataInBytes = wc.DownloadData(uploadedEMailFile.Url);
                // The whole download is returned as a single part, part 1 of 1.
                return new BinaryFileEntity { Bytes = fileDataInBytes, TotalParts = 1, Part = 1 };
            }
            catch (Exception x)
            {
                // Adds the URL to the exception as debug data, and the bare throw rethrows it with
                // its original stack.
                x.AddDebugData(uploadedEMailFile.Url);
                throw;
            }
        }
    }
}
