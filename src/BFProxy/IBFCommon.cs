/*
 * Declares the WCF contract for services shared across modules: notes, server-side files, reports
 * and custom reports, associated contacts, import/export mappings, email links, templates and the
 * email queue. Every operation is request-reply. File and report content moves as MemoryStream
 * values inside buffered messages.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.ServiceModel;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Common;
using Mellelix.DataObjects.Reporting;

namespace Mellelix.BFProxy
{
    [ServiceContract]
    public interface IBFCommon
    {
        [OperationContract] void Ping();
        [OperationContract] DONoteValue CreateNoteValue(int entityID, MellelixEntity entity);
        [OperationContract] bool FileExists(string filename);
        [OperationContract] bool FolderExists(string path);
        [OperationContract] string CreateTemporaryFile();
        /// <summary>
        /// Takes one MemoryStream per call along with a folder and file name.
        /// SaveResourceFromFileStream takes the same folderPath and file pair, without data.
        /// </summary>
        [OperationContract] void SaveFileFromStreamAppend(MemoryStream ms, string folderPath, string file);
        [OperationContract] void SaveResourceFromFileStream(string folderPath, string file);
        [OperationContract] string GetResourceAsTempFileName(DOResource resource);
        [OperationContract] long GetFileLength(string filePath);
        [OperationContract] DOReport GetReport(string fileName, int userID, int parameterSetID, ReportParameterDisplayType displayType);
        /// <summary>
        /// The two Cached lookups take only a file name or a report ID, with none of the user,
        /// parameter set or display type that GetReport takes.
        /// </summary>
        [OperationContract] DOReport GetReportByFileNameCached(string fileName);
        [OperationContract] DOReport GetReportByReportIDCached(int reportID);
        [OperationContract] List<DOReport> GetReports(ReportType type);
        [OperationContract] void ClearCache(string key);
        /// <summary>
        /// userData is declared object and returned in the reply, so its value must be a primitive
        /// or one of the operation's known types.
        /// </summary>
        [OperationContract] MemoryStream RunReport(DOReport report, out object userData);
        /// <summary>
        /// The DataTable is serialized into the request together with the report, so its size
        /// counts toward the single message.
        /// </summary>
        [OperationContract] MemoryStream LoadAndRunReport(DOReport report, DataTable dt, out object userData);
        [OperationContract] List<DOReport> GetReportLists();
        [OperationContract] List<DOCustomReport> GetCustomReportLists();
        [OperationContract] void SaveReportEditableCopy(DOReport report, bool isCommon);
        [OperationContract] void SaveReportEditableCopyWithFile(DOReport report, bool isCommon, string serverSourceFile, DOCustomReport customReport);
        /// <summary>
        /// WCF hands back a separately deserialized DOReport, not the instance that was sent.
        /// Callers should therefore continue with the returned report here and in
        /// PurgeReportParameterValues.
        /// </summary>
        [OperationContract] DOReport SaveReportParameterValues(DOReport report, int parameterSetID);
        [OperationContract] void UpdateReportTaxName(string taxName);
        [OperationContract] DOReport PurgeReportParameterValues(DOReport report, int parameterSetID);
        [OperationContract] List<DOReportFavouriteContext> GetReportFavorites(ReportType type, int maxResult);
        [OperationContract] DOReportParameter CreateReportParameter();
        [OperationContract] DOUserReportDetail CreateUserReportDetail(DOReport report);
        [OperationContract] long GetReportToEditFileSize(DOCustomReport customReport);
        /// <summary>
        /// Same chunked read as IBFAdmin.GetBackupFileFromStream; GetReportToEditFileSize gives the
        /// total length for the same DOCustomReport.
        /// </summary>
        [OperationContract] MemoryStream GetReportToEditFromStream(DOCustomReport customReport, int chunksize, long offset);
        [OperationContract] void DeleteReportEditable(DOCustomReport report);
        [OperationContract] bool IsControlAccount(int accountID);
        [OperationContract] DOAssociatedContact CreateAssociatedContact(AssociatedContactType type);
        [OperationContract] DOAssociatedContact CreateAssociatedContactEmpty();
        [OperationContract] List<DOAssociatedContact> GetAssociatedContactsByType(AssociatedContactType type);
        [OperationContract] DOAssociatedContact SaveAssociatedContact(DOAssociatedContact contact, bool saveContactDetail);
        [OperationContract] bool ValidateAssociatedContact(bool suppressValidation, DOAssociatedContact contact, bool validateContactDetail);
        [OperationContract] bool ValidateContactDetail(bool suppressValidation, DOContactDetail contact);
        [OperationContract] void DeleteAssociatedContact(DOAssociatedContact contact, bool cascadeDelete);
        [OperationContract] List<DOAssociatedContact> GetAssociatedContactsByTypeAndEntityID(AssociatedContactType type, int entityID, bool includeInactive);
        [OperationContract] DOImportExportMapping SaveImportExportMapping(DOImportExportMapping mapping);
        [OperationContract] List<DOImportExportMapping> GetImportExportMappings(int importExportFieldID, int importExportRoutineID);
        [OperationContract] void DeleteImportExportMapping(DOImportExportMapping mapping);
        /// <summary>
        /// Takes the same pair of IDs as GetImportExportMappings rather than a mapping object.
        /// </summary>
        [OperationContract] void DeleteImportExportMappings(int importExportFieldID, int importExportRoutineID);
        [OperationContract] DOImportExportMapping CreateImportExportMapping();
        [OperationContract] List<DOEmailLink> GetEmailLinksByEntityID(int entityID, AssociatedContactType contactType);
        [OperationContract] List<DOEmailLink> GetEmailLinksByEntityIDAndEmailLinkType(int entityID, AssociatedContactType contactType, EmailLinkTypes linkType);
        [OperationContract] List<DOTemplateField> GetTemplateFieldsByTemplateType(TemplateTypes type);
        [OperationContract] DOEmailMessage GetEmailMessage(EmailLinkTypes emailLinkType);
        [OperationContract] DOEmailMessage SaveEmailMessage(DOEmailMessage message);
        [OperationContract] DOEmail SaveQueuedEmail(DOEmail email);
        /// <summary>
        /// Unlike SaveQueuedEmail, the batch save returns nothing, so the caller gets no saved
        /// copies back.
        /// </summary>
        [OperationContract] void SaveQueuedEmails(List<DOEmail> emails);
        [OperationContract] List<DOEmail> GetQueuedEmails();
        [OperationContract] DOEmail SendQueuedEmail(DOEmail email);
        [OperationContract] int PurgeSentEmails(DateTime beforeDate);
    }
}
