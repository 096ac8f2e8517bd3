/*
 * Provides the business layer's server-file, report, contact, import/export mapping and e-mail
 * services, built on the base class's Get, Save, List, First and Run helpers. Reports are .sql
 * files in a configured folder or its Custom subfolder. GetReports reads each file, stores it as a
 * DOReport so it has an ID, and derives its parameter list from the @names in its SQL; the other
 * report methods build on that list. RunReport binds values to those names, runs the query,
 * records the user's last run and run count, and hands the rows to the renderer. E-mail is either
 * sent at once over SMTP or stored as a DOEmail and sent later by SendQueuedEmail, which writes
 * the outcome back to the stored row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Net.Mail;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Common;
using Mellelix.DataObjects.Financials;
using Mellelix.DataObjects.Reporting;

namespace Mellelix.BRGeneral
{
    public class BRCommon : BRBase
    {
        #region Server files

        public bool FileExists(string filename) => File.Exists(filename);

        public bool FolderExists(string path) => Directory.Exists(path);

        public string CreateTemporaryFile() => Path.GetTempFileName();

        /// <summary>
        /// Creates the folder when it is missing. MemoryStream.WriteTo writes the stream's whole
        /// buffer, and FileMode.Append adds it after any existing bytes, so repeated calls build up
        /// one file chunk by chunk, in call order.
        /// </summary>
        public void SaveFileFromStreamAppend(MemoryStream ms, string folderPath, string file)
        {
            Directory.CreateDirectory(folderPath);
            using (var stream = new FileStream(Path.Combine(folderPath, file), FileMode.Append))
                ms.WriteTo(stream);
        }

        /// <summary>
        /// Stores the whole file as a new Document resource, keeping only the bare file name, not
        /// the folder.
        /// </summary>
        public void SaveResourceFromFileStream(string folderPath, string file) =>
            Save(New<DOResource>(r => { r.Type = ResourceType.Document; r.FileName = file; r.Content = File.ReadAllBytes(Path.Combine(folderPath, file)); }));

        /// <summary>
        /// The bytes come from the stored copy fetched by ResourceID, not from the argument. The
        /// GUID name keeps the stored file's extension, and null content yields an empty file.
        /// </summary>
        public string GetResourceAsTempFileName(DOResource resource)
        {
            var stored = Get<DOResource>(resource.ResourceID);
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + Path.GetExtension(stored.FileName ?? ""));
            File.WriteAllBytes(file, stored.Content ?? new byte[0]);
            return file;
        }

        // In MB, as the contract says.
        public long GetFileLength(string filePath) => new FileInfo(filePath).Length / (1024 * 1024);

        #endregion

        #region Reports

        // A report file holds its name on the first line and its SQL, with @parameters, after it.
        private static string Folder(ReportType type) => type == ReportType.Common ? GetConfigPath("ReportsFolder") : Path.Combine(GetConfigPath("ReportsFolder"), "Custom");

        private static DOReport WithParameters(DOReport report)
        {
            report.Parameters = Regex.Matches(report.Sql, @"@(\w+)").Cast<Match>().Select(m => m.Groups[1].Value).Distinct()
                .Select(n => New<DOReportParameter>(p => { p.ReportID = report.ReportID; p.Name = n; })).ToList();
            return report;
        }

        // The report files of the folder, each kept as a stored report so that it has an ID.
        public List<DOReport> GetReports(ReportType type) => Run(null, s => (Directory.Exists(Folder(type)) ? Directory.GetFiles(Folder(type), "*.sql") : new string[0]).OrderBy(f => f).Select(f =>
        {
            var lines = File.ReadAllLines(f);
            var name = Path.GetFileName(f);
            // The lookup matches on both file name and type, so a Common file and a Custom file
            // with the same name keep separate stored reports and IDs.
            var report = s.Query<DOReport>().FirstOrDefault(r => r.FileName == name && r.Type == type) ?? New<DOReport>(r => { r.FileName = name; r.Type = type; });
            // Name and SQL are refreshed from the file on every call, so the stored row follows
            // the file's current text.
            report.Name = lines[0];
            report.Sql = string.Join("\n", lines.Skip(1));
            // The save runs in the same session s as the lookup, and the parameter list is then
            // derived from the freshly read SQL.
            return WithParameters(Save(report, s));
        }).ToList());

        /// <summary>
        /// Common reports come first, then Custom ones. Each call rereads and resaves every file in
        /// both folders.
        /// </summary>
        public List<DOReport> GetReportLists() => GetReports(ReportType.Common).Concat(GetReports(ReportType.Custom)).ToList();

        public List<DOCustomReport> GetCustomReportLists() => GetReports(ReportType.Custom).Select(r => new DOCustomReport { FileName = r.FileName, Name = r.Name }).ToList();

        /// <summary>
        /// The dot keeps the two cache key forms apart: a file named "12" gives "Report.12", while
        /// ReportID 12 gives "Report12".
        /// </summary>
        public DOReport GetReportByFileNameCached(string fileName) => Cached("Report." + fileName, () => GetReportLists().FirstOrDefault(r => r.FileName == fileName));

        public DOReport GetReportByReportIDCached(int reportID) => Cached("Report" + reportID, () => GetReportLists().FirstOrDefault(r => r.ReportID == reportID));

        // The report with the user's saved values of the parameter set.
        public DOReport GetReport(string fileName, int userID, int parameterSetID, ReportParameterDisplayType displayType)
        {
            // LINQ First throws InvalidOperationException when no report has this file name.
            // WithParameters clears any earlier values before the saved ones are applied.
            var report = WithParameters(GetReportLists().First(r => r.FileName == fileName));
            var saved = List<DOReportParameter>(p => p.ReportID == report.ReportID && p.UserID == userID && p.ParameterSetID == parameterSetID);
            // Values are matched by parameter name. Any parameter with no saved row for this user
            // and set ends up with a null Value.
            report.Parameters.ForEach(p => p.Value = saved.FirstOrDefault(v => v.Name == p.Name)?.Value);
            return report;
        }

        /// <summary>
        /// Runs the SQL, records the current user's run in DOUserReportDetail, then renders the
        /// rows through the overload below.
        /// </summary>
        public MemoryStream RunReport(DOReport report, out object userData)
        {
            var table = Execute(report.Sql, command =>
            {
                // Names are read from a duplicate so that report.Parameters, which holds the
                // caller's values, is not replaced by an empty list.
                foreach (var parameter in WithParameters(Duplicate(report)).Parameters)
                {
                    var value = command.CreateParameter();
                    value.ParameterName = "@" + parameter.Name;
                    // A name with no matching parameter or value is sent as DBNull.Value, so the
                    // query still gets every @name it uses.
                    value.Value = (object)report.Parameters?.FirstOrDefault(p => p.Name == parameter.Name)?.Value ?? DBNull.Value;
                    command.Parameters.Add(value);
                }
                return Load(command.ExecuteReader());
            });
            // The user's first run of a report has no detail row yet, so a new one is created
            // here. It is saved below with RunCount 1.
            var detail = First<DOUserReportDetail>(d => d.UserID == CurrentUserID && d.ReportID == report.ReportID) ?? CreateUserReportDetail(report);
            detail.LastRun = DateTime.Now;
            detail.RunCount++;
            Save(detail);
            return RunReport(report, table, out userData);
        }

        // The rows go to the stand-in renderer, as CSV when the report's Format parameter says so; userData is the row count.
        public MemoryStream RunReport(DOReport report, DataTable dt, out object userData)
        {
            userData = dt.Rows.Count;
            // Only the exact Value "CSV" selects CSV output; "csv" or a missing Format parameter
            // does not.
            return Stubs.ReportRenderer.Render(report.Name, dt, report.Parameters?.Any(p => p.Name == "Format" && p.Value == "CSV") == true);
        }

        /// <summary>
        /// Writes the name, a newline, then the SQL, which is the layout GetReports reads back.
        /// isCommon picks the Common folder or the Custom subfolder.
        /// </summary>
        public void SaveReportEditableCopy(DOReport report, bool isCommon)
        {
            Directory.CreateDirectory(Folder(isCommon ? ReportType.Common : ReportType.Custom));
            File.WriteAllText(Path.Combine(Folder(isCommon ? ReportType.Common : ReportType.Custom), report.FileName), report.Name + "\n" + report.Sql);
        }

        public void SaveReportEditableCopyWithFile(DOReport report, bool isCommon, string serverSourceFile, DOCustomReport customReport)
        {
            // The source file must use the same layout, with the name on line one and the SQL
            // after it.
            var lines = File.ReadAllLines(serverSourceFile);
            // The customReport's file name, when one is given, takes precedence over the report's
            // own file name.
            SaveReportEditableCopy(new DOReport { FileName = customReport?.FileName ?? report.FileName, Name = lines[0], Sql = string.Join("\n", lines.Skip(1)) }, isCommon);
        }

        /// <summary>
        /// Every edit, size and delete call below works only in the Custom folder.
        /// </summary>
        private static string CustomFile(DOCustomReport report) => Path.Combine(Folder(ReportType.Custom), report.FileName);

        // In KB.
        public long GetReportToEditFileSize(DOCustomReport customReport) => new FileInfo(CustomFile(customReport)).Length / 1024;

        public MemoryStream GetReportToEditFromStream(DOCustomReport customReport, int chunksize, long offset) => ReadChunk(CustomFile(customReport), chunksize, offset);

        public void DeleteReportEditable(DOCustomReport report) => File.Delete(CustomFile(report));

        /// <summary>
        /// Saved values are keyed by report, current user and parameter set.
        /// </summary>
        private List<DOReportParameter> SavedValues(DOReport report, int parameterSetID) =>
            List<DOReportParameter>(p => p.ReportID == report.ReportID && p.UserID == CurrentUserID && p.ParameterSetID == parameterSetID);

        /// <summary>
        /// Replaces the user's saved set: old rows are deleted and one row per current parameter is
        /// written, all inside one Run call.
        /// </summary>
        public DOReport SaveReportParameterValues(DOReport report, int parameterSetID)
        {
            Run(null, s =>
            {
                SavedValues(report, parameterSetID).ForEach(s.Delete);
                report.Parameters.ForEach(p => s.Save(New<DOReportParameter>(v =>
                {
                    v.ReportID = report.ReportID;
                    v.UserID = CurrentUserID;
                    v.ParameterSetID = parameterSetID;
                    v.Name = p.Name;
                    v.Value = p.Value;
                })));
            });
            return report;
        }

        /// <summary>
        /// Deletes the stored values and also clears them on the in-memory report, so the returned
        /// report shows no values.
        /// </summary>
        public DOReport PurgeReportParameterValues(DOReport report, int parameterSetID)
        {
            Run(null, s => SavedValues(report, parameterSetID).ForEach(s.Delete));
            report.Parameters?.ForEach(p => p.Value = null);
            return report;
        }

        public List<DOReportFavouriteContext> GetReportFavorites(ReportType type, int maxResult)
        {
            var reports = GetReports(type);
            // Only detail rows for reports of the given type count. They are ordered by most
            // recent LastRun first and cut to maxResult; each name comes from the report list just
            // read.
            return List<DOUserReportDetail>(d => d.UserID == CurrentUserID).Where(d => reports.Any(r => r.ReportID == d.ReportID)).OrderByDescending(d => d.LastRun).Take(maxResult)
                .Select(d => new DOReportFavouriteContext { ReportID = d.ReportID, Name = reports.First(r => r.ReportID == d.ReportID).Name, LastRun = d.LastRun }).ToList();
        }

        public DOReportParameter CreateReportParameter() => New<DOReportParameter>(p => p.UserID = CurrentUserID);

        public DOUserReportDetail CreateUserReportDetail(DOReport report) => New<DOUserReportDetail>(d => { d.UserID = CurrentUserID; d.ReportID = report.ReportID; });

        /// <summary>
        /// The setting key carries the user ID, so each user keeps a separate tax name.
        /// </summary>
        public void UpdateReportTaxName(string taxName) => SetSetting("ReportTaxName." + CurrentUserID, taxName);

        #endregion

        #region Contacts and mappings

        /// <summary>
        /// An account that is not found counts as not a control account.
        /// </summary>
        public bool IsControlAccount(int accountID) => Get<DOFinAccountGL>(accountID)?.IsControl == true;

        public DOAssociatedContact CreateAssociatedContact(AssociatedContactType type) => New<DOAssociatedContact>(c => { c.ContactType = type; c.ContactDetail = New<DOContactDetail>(); });

        public DOAssociatedContact CreateAssociatedContactEmpty() => New<DOAssociatedContact>();

        /// <summary>
        /// Each contact's detail is loaded with its own Get call by ContactDetailID.
        /// </summary>
        public List<DOAssociatedContact> GetAssociatedContactsByType(AssociatedContactType type) =>
            List<DOAssociatedContact>(c => c.ContactType == type).Select(c => { c.ContactDetail = Get<DOContactDetail>(c.ContactDetailID); return c; }).ToList();

        /// <summary>
        /// Validation always runs with suppressValidation false. The detail is saved first so that
        /// its ID is set on the contact before the contact itself is saved, in the same session.
        /// </summary>
        public DOAssociatedContact SaveAssociatedContact(DOAssociatedContact contact, bool saveContactDetail)
        {
            ValidateAssociatedContact(false, contact, saveContactDetail);
            Run(null, s =>
            {
                if (saveContactDetail && contact.ContactDetail != null)
                    contact.ContactDetailID = Save(contact.ContactDetail, s).ContactDetailID;
                Save(contact, s);
            });
            return contact;
        }

        /// <summary>
        /// Fails on a blank name first. The detail is checked only when validateContactDetail is
        /// set and a detail is present.
        /// </summary>
        public bool ValidateAssociatedContact(bool suppressValidation, DOAssociatedContact contact, bool validateContactDetail) =>
            (!string.IsNullOrWhiteSpace(contact.Name) || Fail(suppressValidation, "A contact needs a name.")) && (!validateContactDetail || contact.ContactDetail == null || ValidateContactDetail(suppressValidation, contact.ContactDetail));

        // A name, and an e-mail address that parses when there is one.
        public bool ValidateContactDetail(bool suppressValidation, DOContactDetail contact)
        {
            if (string.IsNullOrWhiteSpace(contact.Name))
                return Fail(suppressValidation, "A contact detail needs a name.");
            try
            {
                // An empty e-mail address is allowed. Otherwise the MailAddress constructor throws
                // FormatException on a malformed address, which the catch below turns into a
                // failure.
                if (!string.IsNullOrEmpty(contact.Email))
                    new MailAddress(contact.Email);
                return true;
            }
            catch (FormatException)
            {
                return Fail(suppressValidation, "The e-mail address " + contact.Email + " is not valid.");
            }
        }

        public void DeleteAssociatedContact(DOAssociatedContact contact, bool cascadeDelete) => Run(null, s =>
        {
            // The stored contact supplies the ContactDetailID, so the caller's copy cannot point
            // the cascade at another detail.
            var stored = s.Get<DOAssociatedContact>(contact.AssociatedContactID);
            // With cascade, the detail is deleted before the contact, in the same session.
            if (cascadeDelete)
                Delete<DOContactDetail>(stored.ContactDetailID, s);
            s.Delete(stored);
        });

        /// <summary>
        /// Inactive contacts are included only when includeInactive is true.
        /// </summary>
        public List<DOAssociatedContact> GetAssociatedContactsByTypeAndEntityID(AssociatedContactType type, int entityID, bool includeInactive) =>
            List<DOAssociatedContact>(c => c.ContactType == type && c.EntityID == entityID && (c.IsActive || includeInactive));

        public DOImportExportMapping CreateImportExportMapping() => New<DOImportExportMapping>();

        public DOImportExportMapping SaveImportExportMapping(DOImportExportMapping mapping) => Save(mapping);

        public List<DOImportExportMapping> GetImportExportMappings(int importExportFieldID, int importExportRoutineID) =>
            List<DOImportExportMapping>(m => m.ImportExportFieldID == importExportFieldID && m.ImportExportRoutineID == importExportRoutineID);

        public void DeleteImportExportMapping(DOImportExportMapping mapping) => Delete<DOImportExportMapping>(mapping.ImportExportMappingID);

        /// <summary>
        /// Removes every mapping for the field and routine pair.
        /// </summary>
        public void DeleteImportExportMappings(int importExportFieldID, int importExportRoutineID) => Run(null, s => GetImportExportMappings(importExportFieldID, importExportRoutineID).ForEach(s.Delete));

        #endregion

        #region E-mail

        public List<DOEmailLink> GetEmailLinksByEntityID(int entityID, AssociatedContactType contactType) => List<DOEmailLink>(l => l.EntityID == entityID && l.ContactType == contactType);

        public List<DOEmailLink> GetEmailLinksByEntityIDAndEmailLinkType(int entityID, AssociatedContactType contactType, EmailLinkTypes linkType) =>
            GetEmailLinksByEntityID(entityID, contactType).Where(l => l.LinkType == linkType).ToList();

        /// <summary>
        /// Field names are comma-separated per template type. A type missing from this table makes
        /// the indexer below throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<TemplateTypes, string> _templateFields = new Dictionary<TemplateTypes, string>
        {
            { TemplateTypes.Invoice, "CustomerName,InvoiceNumber,InvoiceDate,TotalAmount" }, { TemplateTypes.Receipt, "CustomerName,PaymentDate,Amount" },
            { TemplateTypes.Statement, "CustomerName,StatementDate,Balance" }
        };

        /// <summary>
        /// Each field's description is simply its own name.
        /// </summary>
        public List<DOTemplateField> GetTemplateFieldsByTemplateType(TemplateTypes type) => _templateFields[type].Split(',').Select(f => new DOTemplateField { FieldName = f, Description = f }).ToList();

        /// <summary>
        /// Returns the stored message for the link type, or a new unsaved one that already has the
        /// type set.
        /// </summary>
        public DOEmailMessage GetEmailMessage(EmailLinkTypes emailLinkType) => First<DOEmailMessage>(m => m.LinkType == emailLinkType) ?? New<DOEmailMessage>(m => m.LinkType = emailLinkType);

        public DOEmailMessage SaveEmailMessage(DOEmailMessage message) => Save(message);

        // Sends through the SMTP server of the settings; returns "Sent" or why not.
        public string SendEmail(string to, string cc, string bcc, string subject, string body, bool throwException, Attachment attachFile, object document)
        {
            try
            {
                // The sender falls back to a default when the EmailFrom setting is missing. A
                // missing or non-numeric SmtpPort makes int.Parse throw, and that error is handled
                // like a send failure.
                using (var message = new MailMessage(GetSetting("EmailFrom") ?? "server@localhost", to, subject, body))
                using (var client = new SmtpClient(GetConfigSetting("SmtpHost"), int.Parse(GetConfigSetting("SmtpPort"))))
                {
                    if (!string.IsNullOrEmpty(cc))
                        message.CC.Add(cc);
                    if (!string.IsNullOrEmpty(bcc))
                        message.Bcc.Add(bcc);
                    if (attachFile != null)
                        message.Attachments.Add(attachFile);
                    // A byte-array document is attached under the name "document". A document of
                    // any other type is ignored.
                    if (document is byte[])
                        message.Attachments.Add(new Attachment(new MemoryStream((byte[])document), "document"));
                    client.Send(message);
                    return "Sent";
                }
            }
            catch (Exception ex) when (!throwException)
            {
                // This is reached only when throwException is false; otherwise the exception
                // propagates to the caller.
                return ex.Message;
            }
        }

        /// <summary>
        /// Builds an unsaved DOEmail from the SendEmail arguments.
        /// </summary>
        private static DOEmail Email(string to, string cc, string bcc, string subject, string body, Attachment attachFile, object document) => New<DOEmail>(e =>
        {
            e.To = to;
            e.Cc = cc;
            e.Bcc = bcc;
            e.Subject = subject;
            e.Body = body;
            e.AttachmentName = attachFile?.Name;
            // With an attachment, its stream is read from the current position for Length bytes. A
            // byte-array document is used only when there is no attachment.
            e.Attachment = attachFile == null ? document as byte[] : new BinaryReader(attachFile.ContentStream).ReadBytes((int)attachFile.ContentStream.Length);
        });

        /// <summary>
        /// The message is only stored; SendQueuedEmail sends it later.
        /// </summary>
        public string SetupQueuedEmail(string to, string cc, string bcc, string subject, string body, bool throwException, Attachment attachFile, object document)
        {
            SaveQueuedEmail(Email(to, cc, bcc, subject, body, attachFile, document));
            return "Queued";
        }

        public DOEmail SaveQueuedEmail(DOEmail email)
        {
            // An existing QueuedDate is kept, so saving the same e-mail again does not reset its
            // place in the queue.
            if (email.QueuedDate == default(DateTime))
                email.QueuedDate = DateTime.Now;
            return Save(email);
        }

        public void SaveQueuedEmails(List<DOEmail> emails) => emails?.ForEach(e => SaveQueuedEmail(e));

        /// <summary>
        /// E-mails that failed are left out, so a failed e-mail is not picked up again.
        /// </summary>
        public List<DOEmail> GetQueuedEmails() => List<DOEmail>(e => !e.IsSent && !e.IsFailed);

        public DOEmail SendQueuedEmail(DOEmail email)
        {
            // throwException is false here, so every failure comes back as text and is stored
            // instead of being thrown.
            var result = SendEmail(email.To, email.Cc, email.Bcc, email.Subject, email.Body, false, email.Attachment == null ? null : new Attachment(new MemoryStream(email.Attachment), email.AttachmentName ?? "attachment"), null);
            email.IsSent = result == "Sent";
            email.IsFailed = !email.IsSent;
            email.FailureReason = email.IsSent ? null : result;
            // SentDate is set whether or not the send worked, so it records the attempt time.
            email.SentDate = DateTime.Now;
            return Save(email);
        }

        public int PurgeSentEmails(DateTime beforeDate) => Run(null, s =>
        {
            // Only sent e-mails are purged; failed ones stay. The count of deleted rows is
            // returned.
            var sent = List<DOEmail>(e => e.IsSent && e.SentDate < beforeDate);
            sent.ForEach(s.Delete);
            return sent.Count;
        });

        #endregion


        // A customer's note keeps the ID in CustomerEntityID, any other entity's in EntityID.
        public DONoteValue CreateNoteValue(int entityID, MellelixEntity entity) => New<DONoteValue>(n =>
        {
            n.Entity = entity;
            // Customer notes take the ID in CustomerEntityID; every other entity uses EntityID.
            if (entity == MellelixEntity.Customer)
                n.CustomerEntityID = entityID;
            else
                n.EntityID = entityID;
        });
    }
}
