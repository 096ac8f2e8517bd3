using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net.Mail;
using Mellelix.BFProxy;
using Mellelix.BRGeneral;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Common;
using Mellelix.DataObjects.Reporting;

namespace Mellelix.BFImplementation
{
    /// <summary>
    /// This class defines the concrete IBFCommon interface.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.ServiceModel.ServiceBehaviorAttribute(InstanceContextMode = System.ServiceModel.InstanceContextMode.PerCall)]
    public class BFCommon : BFBase, IBFCommon
    {
        /// <summary>
        /// The BRCommon object to use in the methods for this client.
        /// </summary>
        private BRCommon _currentBRCommon;
        /// <summary>
        /// Under the PerCall instance mode, WCF builds a fresh BFCommon for every service call.
        /// This BRCommon therefore lives for one call only and is never shared between calls.
        /// </summary>
        private BRCommon CurrentBRCommon
        {
            get
            {
                // The BRCommon is created on first use and then reused by every delegating member
                // of this instance. A call that never touches it never constructs one.
                if (_currentBRCommon == null)
                {
                    _currentBRCommon = new BRCommon();
                }
                return _currentBRCommon;
            }
        }

        #region Common Utility Members

        /// <summary>
        /// This function provides direct access to the BRBase.Ping() function.  This function
        /// verifies that this process can execute external code.
        /// </summary>
        public void Ping()
        {
            // Nothing here catches exceptions, so a failure raised in BRCommon.Ping reaches the
            // caller directly.
            CurrentBRCommon.Ping();
        }

        /// <summary>
        /// This function creates a DONoteValue and sets the value of EntityID or CustomerEntityID,
        /// based on the MellelixEntity that is passed in.
        /// </summary>
        /// <param name="entityID">The ID to set either EntityID or CustomerEntityID in the Note Value.</param>
        /// <param name="entity">The entity that determines if we set EntityID or CustomerEntityID.</param>
        /// <returns>A DONoteValue.</returns>
        public DONoteValue CreateNoteValue(int entityID, MellelixEntity entity)
        {
            return CurrentBRCommon.CreateNoteValue(entityID, entity);
        }

        /// <summary>
        /// This function checks to verify that the file exists.
        /// </summary>
        /// <param name="filename">The name of the file to check for.</param>
        /// <returns>Returns a value indicating if the file exists.</returns>
        public bool FileExists(string filename)
        {
            return CurrentBRCommon.FileExists(filename);
        }

        /// <summary>
        /// This function checks to verify that the folder exists.
        /// </summary>
        /// <param name="path">The path to check for the folder.</param>
        /// <returns>Returns a value indicating if the folder exists.</returns>
        public bool FolderExists(string path)
        {
            return CurrentBRCommon.FolderExists(path);
        }

        /// <summary>
        /// This function will get a temporary file name.
        /// </summary>
        /// <returns>A temp file name.</returns>
        public string CreateTemporaryFile()
        {
            return CurrentBRCommon.CreateTemporaryFile();
        }

        /// <summary>
        /// This function will save a file from a given Stream to a given folder path.
        /// </summary>
        /// <param name="ms">The MemoryStream containing the file content.</param>
        /// <param name="folderPath">The path to save the file to.</param>
        /// <param name="file">The file name to save.</param>
        public void SaveFileFromStreamAppend(MemoryStream ms, string folderPath, string file)
        {
            CurrentBRCommon.SaveFileFromStreamAppend(ms, folderPath, file);
        }

        /// <summary>
        /// This function creates a stream to a file and copies it to a location in a Stream.
        /// </summary>
        /// <param name="folderPath">Folder containing the file.</param>
        /// <param name="file">The path of the file to retrieve.</param>
        public void SaveResourceFromFileStream(string folderPath, string file)
        {
            CurrentBRCommon.SaveResourceFromFileStream(folderPath, file);
        }

        /// <summary>
        /// This function checks the resources data column for data, and if present, sends the
        /// data to a file and returnsthe name of the temp file.
        /// </summary>
        /// <param name="resource">Resource to retrieve as temp file.</param>
        public string GetResourceAsTempFileName(DOResource resource)
        {
            return CurrentBRCommon.GetResourceAsTempFileName(resource);
        }

        /// <summary>
        /// This function opens a file stream to get the length of a file in MB and returns the
        /// value as a long.
        /// </summary>
        /// <param name="filePath">Path of the file to get the length of.</param>
        /// <returns>The length of the file in MB.</returns>
        public long GetFileLength(string filePath)
        {
            return CurrentBRCommon.GetFileLength(filePath);
        }

        #endregion

        #region Report Members

        /// <summary>
        /// This function is a convenience function to allow the caller to get a report by file name.
        /// </summary>
        /// <param name="fileName">File name of the report to retrieve.</param>
        /// <param name="userID">User ID of the effective user of the report to return.</param>
        /// <param name="parameterSetID">The parameter set associated with the report.</param>
        /// <param name="displayType">Type of report retrieval.</param>
        /// <returns>Report with the given file name.</returns>
        public DOReport GetReport(string fileName, int userID, int parameterSetID, ReportParameterDisplayType displayType)
        {
            // userID and parameterSetID are both int, so a swap would compile silently. Keep them
            // in BRCommon's order.
            return CurrentBRCommon.GetReport(fileName, userID, parameterSetID, displayType);
        }

        /// <summary>
        /// This function retrieves a report's information.
        /// </summary>
        /// <param name="fileName">File name of the report to get.</param>
        /// <returns>The report to get.</returns>
        public DOReport GetReportByFileNameCached(string fileName)
        {
            // Any caching happens inside BRCommon. This object holds nothing but its BRCommon
            // reference and is discarded after the call.
            return CurrentBRCommon.GetReportByFileNameCached(fileName);
        }

        /// <summary>
        /// This function retrieves a report's information.
        /// </summary>
        /// <param name="reportID">The report ID to get.</param>
        /// <returns>The report to get.</returns>
        public DOReport GetReportByReportIDCached(int reportID)
        {
            return CurrentBRCommon.GetReportByReportIDCached(reportID);
        }

        /// <summary>
        /// This function retrieves a list of reports.  The notion of "reports" is either Common
        /// reports that shipped with the system, or Custom reports that people would check in to
        /// our reporting mechanism.  Similar mechanisms are used to cache the lists per user.
        /// </summary>
        /// <param name="type">Type (Common or Report) of report to return.</param>
        /// <returns>List of reports.</returns>
        public List<DOReport> GetReports(ReportType type)
        {
            return CurrentBRCommon.GetReports(type);
        }

        /// <summary>
        /// This function will clear cached report information.  This will allow clients to call this
        /// and then other ad hoc routines when the client knows that the cache is being read AFTER
        /// data will be changed.
        /// </summary>
        /// <param name="key">The key of the report to clear cache on.</param>
        public void ClearCache(string key)
        {
            // The key is passed through unchanged. Which cache entries it matches is decided in
            // BRCommon.
            CurrentBRCommon.ClearCache(key);
        }

        /// <summary>
        /// This function runs a report and returns the data that the report was designed to create.
        /// Returns a MemoryStream and AnyType in the case of strong typed DataSet passed in the
        /// parameter of "userData".
        /// </summary>
        /// <param name="report">The report to run.</param>
        /// <param name="userData">Untyped data the user needs to provide for use in the report.</param>
        /// <returns>A memory stream containing the binary content of the report to run.</returns>
        public MemoryStream RunReport(DOReport report, out object userData)
        {
            // The out value is whatever BRCommon assigns. This layer neither reads nor changes it
            // before it reaches the caller.
            return CurrentBRCommon.RunReport(report, out userData);
        }

        /// <summary>
        /// This function runs a report and returns the data that the report was designed to create.
        /// Returns a MemoryStream and AnyType in the case of strong typed DataSet passed in the
        /// parameter of "userData".
        /// </summary>
        /// <param name="report">The report to run.</param>
        /// <param name="dt">Data Table to be added to the Report.</param>
        /// <param name="userData">Untyped data the user needs to provide for use in the report.</param>
        /// <returns>A memory stream containing the binary content of the report to run.</returns>
        public MemoryStream LoadAndRunReport(DOReport report, DataTable dt, out object userData)
        {
            // The service operation name differs from the business method it reaches. It forwards
            // to the RunReport overload that takes a DataTable, so keep this mapping intact if
            // either side is renamed.
            return CurrentBRCommon.RunReport(report, dt, out userData);
        }

        /// <summary>
        /// This function retrieves a list of all available reports from the server.  This
        /// list contains reports that are shipped in the Common Reports virtual directory,
        /// as well as those checked in to this reporting system.
        /// </summary>
        /// <returns>Collection of reports available on the server.</returns>
        public List<DOReport> GetReportLists()
        {
            return CurrentBRCommon.GetReportLists();
        }

        /// <summary>
        /// This function retrieves a list of all available custom reports from the server.  This
        /// list contains reports that are shipped in the CustomReports virtual directory,
        /// as well as those put in the Local Settings\Application Data\microsoft\ReportExecutor
        /// directory.
        /// NOTE: This function will merge the two lists into a single list, but it will favor
        /// local settings as being the "current" value if there are recrods that share the
        /// same warehouse and paths.
        /// </summary>
        /// <returns>Collection of reports available on the server.</returns>
        public List<DOCustomReport> GetCustomReportLists()
        {
            return CurrentBRCommon.GetCustomReportLists();
        }

        /// <summary>
        /// This function saves a report into the editable/user folder.  This edited copy is not
        /// picked up on refresh of the interface for safety to keep original copies of the reports.
        /// </summary>
        /// <param name="report">Report to save.</param>
        /// <param name="isCommon">Specifies if the report should be copied into the Common directory
        /// or the effective user's custom directory.</param>
        public void SaveReportEditableCopy(DOReport report, bool isCommon)
        {
            CurrentBRCommon.SaveReportEditableCopy(report, isCommon);
        }

        /// <summary>
        /// This function saves a report into the editable/user folder.  This edited copy is not
        /// picked up on refresh of the interface for safety to keep original copies of the reports.
        /// </summary>
        /// <param name="report">Report to save.</param>
        /// <param name="isCommon">Specifies if the report should be copied into the Common directory
        /// or the effective user's custom directory.</param>
        /// <param name="serverSourceFile">This path is relative to the server and accessible to the server
        /// that is being saved.  Warehouse checkouts need to be downloaded to a Resources location on the
        /// server, then submitted through this parameter.</param>
        /// <param name="customReport">Copy of the custom report if choosing that option.</param>
        public void SaveReportEditableCopyWithFile(DOReport report, bool isCommon, string serverSourceFile, DOCustomReport customReport)
        {
            CurrentBRCommon.SaveReportEditableCopyWithFile(report, isCommon, serverSourceFile, customReport);
        }

        /// <summary>
        /// This function will save report parameter values per user for a given report.
        /// </summary>
        /// <param name="report">Report to save parameter values for.</param>
        /// <param name="parameterSetID">The parameter set associated with the values.</param>
        /// <returns>A report with saved parameter values.</returns>
        public DOReport SaveReportParameterValues(DOReport report, int parameterSetID)
        {
            return CurrentBRCommon.SaveReportParameterValues(report, parameterSetID);
        }

        /// <summary>
        /// Updates optional Report Tax Name setting for current user
        /// </summary>
        public void UpdateReportTaxName(string taxName)
        {
            CurrentBRCommon.UpdateReportTaxName(taxName);
        }

        /// <summary>
        /// This function will remove report parameter values per user for a given report.  Similar
        /// to Reset, this will delete any values and remove them from those being persisted.  This
        /// will leave the user with a copy as if they never accessed it before.
        /// </summary>
        /// <param name="report">Report to delete parameter values for.</param>
        /// <param name="parameterSetID">The parameter set associated with the values.</param>
        /// <returns>A report with deleted values.</returns>
        public DOReport PurgeReportParameterValues(DOReport report, int parameterSetID)
        {
            return CurrentBRCommon.PurgeReportParameterValues(report, parameterSetID);
        }

        /// <summary>
        /// This function retrieves a list of most recently used reports for the calling user.
        /// </summary>
        /// <param name="type">Common or Report types.</param>
        /// <param name="maxResult">The max number of results.</param>
        /// <returns>Collection of most recently used reports by user.</returns>
        public List<DOReportFavouriteContext> GetReportFavorites(ReportType type, int maxResult)
        {
            return CurrentBRCommon.GetReportFavorites(type, maxResult);
        }

        /// <summary>
        /// Create a Report Parameter with common information populated.
        /// </summary>
        public DOReportParameter CreateReportParameter()
        {
            return CurrentBRCommon.CreateReportParameter();
        }

        /// <summary>
        /// Create a User Report Detail.
        /// </summary>
        public DOUserReportDetail CreateUserReportDetail(DOReport report)
        {
            return CurrentBRCommon.CreateUserReportDetail(report);
        }

        /// <summary>
        /// Get the filesize of a custom report from the server - in KB.
        /// </summary>
        public long GetReportToEditFileSize(DOCustomReport customReport)
        {
            return CurrentBRCommon.GetReportToEditFileSize(customReport);
        }

        /// <summary>
        /// Get a custom report from the server for download in chunks - in KB.
        /// </summary>
        /// <param name="offset">The offset from the beginning</param>
        public MemoryStream GetReportToEditFromStream(DOCustomReport customReport, int chunksize, long offset)
        {
            // chunksize is an int and offset is a long. Each value passes through unchanged, and
            // the chunk boundaries are computed in BRCommon.
            return CurrentBRCommon.GetReportToEditFromStream(customReport, chunksize, offset);
        }

        /// <summary>
        /// Delete editable custom report from Custom Reports directory.
        /// </summary>
        public void DeleteReportEditable(DOCustomReport report)
        {
            CurrentBRCommon.DeleteReportEditable(report);
        }

        #endregion

        #region AccountContact Members

        /// <summary>
        /// Check if an account is a control account.
        /// </summary>
        public bool IsControlAccount(int accountID)
        {
            return CurrentBRCommon.IsControlAccount(accountID);
        }

        /// <summary>
        /// Create a new AssociatedContact record.
        /// </summary>
        /// <param name="type">Type of AssociatedContact to create.</param>
        /// <returns>New AssociatedContact record.</returns>
        public DOAssociatedContact CreateAssociatedContact(AssociatedContactType type)
        {
            return CurrentBRCommon.CreateAssociatedContact(type);
        }

        /// <summary>
        /// Create a new AssociatedContact record.
        /// </summary>
        /// <returns>New AssociatedContact record.</returns>
        public DOAssociatedContact CreateAssociatedContactEmpty()
        {
            return CurrentBRCommon.CreateAssociatedContactEmpty();
        }

        /// <summary>
        /// Get AssociatedContact records based on the AssociatedContact's Type.
        /// </summary>
        /// <param name="type">AssociatedContact's Type.</param>
        /// <returns>Collection of AssociatedContact records.</returns>
        public List<DOAssociatedContact> GetAssociatedContactsByType(AssociatedContactType type)
        {
            return CurrentBRCommon.GetAssociatedContactsByType(type);
        }

        /// <summary>
        /// Save an AssociatedContact record.  This function will save to the DB if ID = int.MinValue.
        /// </summary>
        /// <param name="contact">AssociatedContact to save.</param>
        /// <param name="saveContactDetail">Records should have their child records saved as well, pass in to true this will save the associated ContactDetail.</param>
        /// <returns>AssociatedContact that was saved.</returns>
        public DOAssociatedContact SaveAssociatedContact(DOAssociatedContact contact, bool saveContactDetail)
        {
            return CurrentBRCommon.SaveAssociatedContact(contact, saveContactDetail);
        }

        /// <summary>
        /// Validate an AssociatedContact record.
        /// </summary>
        /// <param name="suppressValidation">Suppress validation - true/false.</param>
        /// <param name="contact">AssociatedContact to validate.</param>
        /// <param name="validateContactDetail">Records should have their child records validate as well, pass in to true this will validate the associated ContactDetail.</param>
        /// <returns>Whether the validation succeeded</returns>
        public bool ValidateAssociatedContact(bool suppressValidation, DOAssociatedContact contact, bool validateContactDetail)
        {
            return CurrentBRCommon.ValidateAssociatedContact(suppressValidation, contact, validateContactDetail);
        }

        /// <summary>
        /// Validate a ContactDetail record.
        /// </summary>
        /// <param name="suppressValidation">Suppress validation - true/false.</param>
        /// <param name="contact">ContactDetail to validate.</param>
        /// <returns>Whether the validation succeeded</returns>
        public bool ValidateContactDetail(bool suppressValidation, DOContactDetail contact)
        {
            return CurrentBRCommon.ValidateContactDetail(suppressValidation, contact);
        }

        /// <summary>
        /// Delete an AssociatedContact record. This function will delete the record from the DB
        /// if ID > int.MinValue.
        /// </summary>
        /// <param name="contact">AssociatedContact to delete.</param>
        /// <param name="cascadeDelete">Records should cascade delete their child records, pass in to
        /// true this will delete the children of this AssociatedContact as well.</param>
        /// <remarks>
        /// Note that this function will also need to remove related records depending on certain
        /// conditions.  See DAAccountAssociatedContact.cs and other Data Access objects for a base
        /// of which clean up processes occur on save.
        /// </remarks>
        public void DeleteAssociatedContact(DOAssociatedContact contact, bool cascadeDelete)
        {
            CurrentBRCommon.DeleteAssociatedContact(contact, cascadeDelete);
        }

        /// <summary>
        /// This function returns associated contact objects regardless of their relationship
        /// to a given entity using minimal load from the database.  This is used more in the
        /// lookup routines where it is unnecessary to bring back the entire associated contact
        /// and all of its sub data.
        /// </summary>
        /// <param name="type">Type of associated contact to retrieve.</param>
        /// <param name="entityID">EntityID of associated contact to retrieve.</param>
        /// <param name="includeInactive">Include inactive contacts.</param>
        /// <returns>A list of minimal associated contact records.</returns>
        public List<DOAssociatedContact> GetAssociatedContactsByTypeAndEntityID(AssociatedContactType type, int entityID, bool includeInactive)
        {
            // The type, entity ID and inactive flag pass through unchanged. Filtering and the
            // minimal load are decided in BRCommon.
            return CurrentBRCommon.GetAssociatedContactsByTypeAndEntityID(type, entityID, includeInactive);
        }

        /// <summary>
        /// Save an ImportExportMapping.
        /// </summary>
        /// <param name="mapping">ImportExportMapping to be save.</param>
        /// <returns>ImportExportMapping that was saved.</returns>
        public DOImportExportMapping SaveImportExportMapping(DOImportExportMapping mapping)
        {
            return CurrentBRCommon.SaveImportExportMapping(mapping);
        }

        /// <summary>
        /// Get a collection of ImportExportMappings.
        /// </summary>
        /// <param name="importExportFieldID">ID of Mapping's ImportExportField.</param>
        /// <param name="importExportRoutineID">ID of Mapping's ImportExportRoutine.</param>
        /// <returns>Collection of ImportExportMappings.</returns>
        public List<DOImportExportMapping> GetImportExportMappings(int importExportFieldID, int importExportRoutineID)
        {
            // Both IDs are int, so their order must match BRCommon's signature. A swap would
            // compile and query the wrong mapping.
            return CurrentBRCommon.GetImportExportMappings(importExportFieldID, importExportRoutineID);
        }

        /// <summary>
        /// Delete a ImportExportMapping record.
        /// </summary>
        /// <param name="mapping">ImportExportMapping record to delete.</param>
        public void DeleteImportExportMapping(DOImportExportMapping mapping)
        {
            CurrentBRCommon.DeleteImportExportMapping(mapping);
        }

        /// <summary>
        /// Delete a collection of ImportExportMapping records based on their ImportExportField's and
        /// ImportExportRoutine's IDs.
        /// </summary>
        /// <param name="importExportFieldID">ID of Mapping's ImportExportField.</param>
        /// <param name="importExportRoutineID">ID of Mapping's ImportExportRoutine.</param>
        public void DeleteImportExportMappings(int importExportFieldID, int importExportRoutineID)
        {
            // The same two int IDs are passed in the same order as for GetImportExportMappings. A
            // swap here would delete the wrong mappings.
            CurrentBRCommon.DeleteImportExportMappings(importExportFieldID, importExportRoutineID);
        }

        /// <summary>
        /// Create a new ImportExportMapping record.
        /// </summary>
        /// <returns>New ImportExportMapping record.</returns>
        public DOImportExportMapping CreateImportExportMapping()
        {
            return CurrentBRCommon.CreateImportExportMapping();
        }

        #endregion

        #region EmailLink Members

        /// <summary>
        /// Get a collection of EmailLink records based on an associated Entity's ID.
        /// </summary>
        /// <param name="entityID">The associated Entity's ID.</param>
        /// <param name="contactType">The associated Entity's type.</param>
        /// <returns>Collection of EmailLink records.</returns>
        public List<DOEmailLink> GetEmailLinksByEntityID(int entityID, AssociatedContactType contactType)
        {
            return CurrentBRCommon.GetEmailLinksByEntityID(entityID, contactType);
        }

        /// <summary>
        /// Get a collection of EmailLink records based on an associated Entity's ID and Type.
        /// </summary>
        /// <param name="entityID">The associated Entity's ID.</param>
        /// <param name="contactType">The associated Entity's type.</param>
        /// <param name="linkType">The EmailLinkType to retrieve.</param>
        /// <returns>Collection of EmailLink records.</returns>
        public List<DOEmailLink> GetEmailLinksByEntityIDAndEmailLinkType(int entityID, AssociatedContactType contactType, EmailLinkTypes linkType)
        {
            return CurrentBRCommon.GetEmailLinksByEntityIDAndEmailLinkType(entityID, contactType, linkType);
        }

        /// <summary>
        /// This function retrieves a collection of template fields based on the TemplateType.
        /// </summary>
        /// <param name="type">TemplateTypes to return fields for.</param>
        /// <returns>Collection of Template fields</returns>
        public List<DOTemplateField> GetTemplateFieldsByTemplateType(TemplateTypes type)
        {
            return CurrentBRCommon.GetTemplateFieldsByTemplateType(type);
        }

        /// <summary>
        /// This function retrieves the email message for a given email link type.
        /// </summary>
        /// <param name="emailLinkType">The link type to retrieve the message for.</param>
        /// <returns>Email Message for the given email link type.</returns>
        public DOEmailMessage GetEmailMessage(EmailLinkTypes emailLinkType)
        {
            return CurrentBRCommon.GetEmailMessage(emailLinkType);
        }

        /// <summary>
        /// This function processes the fields and stores an email in the Email Queue, but does not try
        /// to send it.
        /// </summary>
        /// <param name="to">The email address to send to.</param>
        /// <param name="cc">The carbon copy 'CC' recipient.</param>
        /// <param name="bcc">The blind carbon copy 'BCC' recipient.</param>
        /// <param name="subject">The email subject line to use.</param>
        /// <param name="body">The email message body.</param>
        /// <param name="throwException">Indicates if the method should throw an error if exception.</param>
        /// <param name="attachFile">The file(s) object to attach to the email.</param>
        /// <param name="document">The attachment.</param>
        /// <returns>Success or Failure reason (if failure).</returns>
        public string SetupQueuedEmail(string to, string cc, string bcc, string subject, string body, bool throwException, Attachment attachFile, object document)
        {
            // All five leading arguments are strings, so passing them out of order would still
            // compile. Keep the order matched to BRCommon.SetupQueuedEmail's signature.
            return CurrentBRCommon.SetupQueuedEmail(to, cc, bcc, subject, body, throwException, attachFile, document);
        }

        /// <summary>
        /// This function processes the fields and sends the email message.
        /// </summary>
        /// <param name="to">The email address to send to.</param>
        /// <param name="cc">The carbon copy 'CC' recipient.</param>
        /// <param name="bcc">The blind carbon copy 'BCC' recipient.</param>
        /// <param name="subject">The email subject line to use.</param>
        /// <param name="body">The email message body.</param>
        /// <param name="throwException">Indicates if the method should throw an error if exception.</param>
        /// <param name="attachFile">The file(s) object to attach to the email.</param>
        /// <param name="document">The attachment.</param>
        /// <returns>Success or Failure reason (if failure).</returns>
        public string SendEmail(string to, string cc, string bcc, string subject, string body, bool throwException, Attachment attachFile, object document)
        {
            // The same argument list as SetupQueuedEmail is forwarded here. Only the receiving
            // method differs, and the same rule holds: the string arguments must stay in
            // BRCommon's order.
            return CurrentBRCommon.SendEmail(to, cc, bcc, subject, body, throwException, attachFile, document);
        }

        /// <summary>
        /// This function will save an Email Message in the 'EMAILMESSAGE' table in the DB.
        /// </summary>
        /// <param name="message">Email message to save.</param>
        /// <returns>Email message to return.</returns>
        public DOEmailMessage SaveEmailMessage(DOEmailMessage message)
        {
            return CurrentBRCommon.SaveEmailMessage(message);
        }

        /// <summary>
        /// This function will save an Email message in the 'EMAIL' table in the DB, where they
        /// will be categorized by ready to send to failed based on other flags.
        /// </summary>
        /// <param name="email">Email object to be processed and sent, or store in failure table.</param>
        /// <returns>Email object to be returned.</returns>
        public DOEmail SaveQueuedEmail(DOEmail email)
        {
            return CurrentBRCommon.SaveQueuedEmail(email);
        }

        /// <summary>
        /// This function will save the passed in list of Email objects in the 'Email' table in
        /// the DB, where they will be sent by another timed process.  If the collection is null
        /// then the method returns.
        /// </summary>
        /// <param name="emails">Collection of Email to be queued.</param>
        public void SaveQueuedEmails(List<DOEmail> emails)
        {
            // The list is handed over as is. Handling of a null or empty list happens in BRCommon,
            // not here.
            CurrentBRCommon.SaveQueuedEmails(emails);
        }

        /// <summary>
        /// This function will retrieve a list of Queued Emails ready to be sent in batch.
        /// </summary>
        public List<DOEmail> GetQueuedEmails()
        {
            return CurrentBRCommon.GetQueuedEmails();
        }

        /// <summary>
        /// This function sends Queued Email ready to be sent in batch.
        /// </summary>
        /// <param name="email">Email to Send.</param>
        public DOEmail SendQueuedEmail(DOEmail email)
        {
            return CurrentBRCommon.SendQueuedEmail(email);
        }

        /// <summary>
        /// Purge all Sent emails prior to the date supplied.
        /// </summary>
        /// <param name="beforeDate">Emails prior to this date will be purged.</param>
        /// <returns>Count of records deleted.</returns>
        public int PurgeSentEmails(DateTime beforeDate)
        {
            // The count comes straight from BRCommon. This layer does not adjust or check it.
            return CurrentBRCommon.PurgeSentEmails(beforeDate);
        }

        #endregion
    }
}
