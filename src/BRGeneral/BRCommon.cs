using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net.Mail;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Common;
using Mellelix.DataObjects.Reporting;

namespace Mellelix.BRGeneral
{
    public class BRCommon : BRBase
    {

        public DOAssociatedContact CreateAssociatedContact(AssociatedContactType type) => throw new NotImplementedException();

        public DOAssociatedContact CreateAssociatedContactEmpty() => throw new NotImplementedException();

        public DOImportExportMapping CreateImportExportMapping() => throw new NotImplementedException();

        // A customer's note keeps the ID in CustomerEntityID, any other entity's in EntityID.
        public DONoteValue CreateNoteValue(int entityID, MellelixEntity entity) => New<DONoteValue>(n =>
        {
            n.Entity = entity;
            if (entity == MellelixEntity.Customer)
                n.CustomerEntityID = entityID;
            else
                n.EntityID = entityID;
        });

        public DOReportParameter CreateReportParameter() => throw new NotImplementedException();

        public string CreateTemporaryFile() => throw new NotImplementedException();

        public DOUserReportDetail CreateUserReportDetail(DOReport report) => throw new NotImplementedException();

        public void DeleteAssociatedContact(DOAssociatedContact contact, bool cascadeDelete) => throw new NotImplementedException();

        public void DeleteImportExportMapping(DOImportExportMapping mapping) => throw new NotImplementedException();

        public void DeleteImportExportMappings(int importExportFieldID, int importExportRoutineID) => throw new NotImplementedException();

        public void DeleteReportEditable(DOCustomReport report) => throw new NotImplementedException();

        public bool FileExists(string filename) => throw new NotImplementedException();

        public bool FolderExists(string path) => throw new NotImplementedException();

        public List<DOAssociatedContact> GetAssociatedContactsByType(AssociatedContactType type) => throw new NotImplementedException();

        public List<DOAssociatedContact> GetAssociatedContactsByTypeAndEntityID(AssociatedContactType type, int entityID, bool includeInactive) => throw new NotImplementedException();

        public List<DOCustomReport> GetCustomReportLists() => throw new NotImplementedException();

        public List<DOEmailLink> GetEmailLinksByEntityID(int entityID, AssociatedContactType contactType) => throw new NotImplementedException();

        public List<DOEmailLink> GetEmailLinksByEntityIDAndEmailLinkType(int entityID, AssociatedContactType contactType, EmailLinkTypes linkType) => throw new NotImplementedException();

        public DOEmailMessage GetEmailMessage(EmailLinkTypes emailLinkType) => throw new NotImplementedException();

        public long GetFileLength(string filePath) => throw new NotImplementedException();

        public List<DOImportExportMapping> GetImportExportMappings(int importExportFieldID, int importExportRoutineID) => throw new NotImplementedException();

        public List<DOEmail> GetQueuedEmails() => throw new NotImplementedException();

        public DOReport GetReport(string fileName, int userID, int parameterSetID, ReportParameterDisplayType displayType) => throw new NotImplementedException();

        public DOReport GetReportByFileNameCached(string fileName) => throw new NotImplementedException();

        public DOReport GetReportByReportIDCached(int reportID) => throw new NotImplementedException();

        public List<DOReportFavouriteContext> GetReportFavorites(ReportType type, int maxResult) => throw new NotImplementedException();

        public List<DOReport> GetReportLists() => throw new NotImplementedException();

        public long GetReportToEditFileSize(DOCustomReport customReport) => throw new NotImplementedException();

        public MemoryStream GetReportToEditFromStream(DOCustomReport customReport, int chunksize, long offset) => throw new NotImplementedException();

        public List<DOReport> GetReports(ReportType type) => throw new NotImplementedException();

        public string GetResourceAsTempFileName(DOResource resource) => throw new NotImplementedException();

        public List<DOTemplateField> GetTemplateFieldsByTemplateType(TemplateTypes type) => throw new NotImplementedException();

        public bool IsControlAccount(int accountID) => throw new NotImplementedException();

        public DOReport PurgeReportParameterValues(DOReport report, int parameterSetID) => throw new NotImplementedException();

        public int PurgeSentEmails(DateTime beforeDate) => throw new NotImplementedException();

        public MemoryStream RunReport(DOReport report, out object userData) => throw new NotImplementedException();

        public MemoryStream RunReport(DOReport report, DataTable dt, out object userData) => throw new NotImplementedException();

        public DOAssociatedContact SaveAssociatedContact(DOAssociatedContact contact, bool saveContactDetail) => throw new NotImplementedException();

        public DOEmailMessage SaveEmailMessage(DOEmailMessage message) => throw new NotImplementedException();

        public void SaveFileFromStreamAppend(MemoryStream ms, string folderPath, string file) => throw new NotImplementedException();

        public DOImportExportMapping SaveImportExportMapping(DOImportExportMapping mapping) => throw new NotImplementedException();

        public DOEmail SaveQueuedEmail(DOEmail email) => throw new NotImplementedException();

        public void SaveQueuedEmails(List<DOEmail> emails) => throw new NotImplementedException();

        public void SaveReportEditableCopy(DOReport report, bool isCommon) => throw new NotImplementedException();

        public void SaveReportEditableCopyWithFile(DOReport report, bool isCommon, string serverSourceFile, DOCustomReport customReport) => throw new NotImplementedException();

        public DOReport SaveReportParameterValues(DOReport report, int parameterSetID) => throw new NotImplementedException();

        public void SaveResourceFromFileStream(string folderPath, string file) => throw new NotImplementedException();

        public string SendEmail(string to, string cc, string bcc, string subject, string body, bool throwException, Attachment attachFile, object document) => throw new NotImplementedException();

        public DOEmail SendQueuedEmail(DOEmail email) => throw new NotImplementedException();

        public string SetupQueuedEmail(string to, string cc, string bcc, string subject, string body, bool throwException, Attachment attachFile, object document) => throw new NotImplementedException();

        public void UpdateReportTaxName(string taxName) => throw new NotImplementedException();

        public bool ValidateAssociatedContact(bool suppressValidation, DOAssociatedContact contact, bool validateContactDetail) => throw new NotImplementedException();

        public bool ValidateContactDetail(bool suppressValidation, DOContactDetail contact) => throw new NotImplementedException();
    }
}
