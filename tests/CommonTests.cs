/*
 * Integration tests for shared services: chunked file upload and stored resources, reports with
 * saved parameters and CSV output, associated contacts, import/export mappings, and sending or
 * queuing email. The email test builds a BFCommon in process and points its SMTP port at a local
 * Python debugging server through BRBase.SettingOverrides.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.ServiceModel;
using System.Text;
using Mellelix.BFImplementation;
using Mellelix.BFProxy;
using Mellelix.BRGeneral;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Common;
using Mellelix.DataObjects.Products;
using Mellelix.DataObjects.Reporting;
using Xunit;

namespace Mellelix.BackEnd.Tests
{
    public class CommonTests : ServerTest
    {
        [Fact]
        public void FilesArriveInChunksAndBecomeResources()
        {
            var folder = Path.Combine(DataFolder, "uploads");
            // A 1 MiB chunk of zeros is appended twice. The expected length of 2 shows that
            // GetFileLength counts whole mebibytes here.
            var chunk = new MemoryStream(new byte[1024 * 1024]);
            Common.SaveFileFromStreamAppend(chunk, folder, "big.bin");
            Common.SaveFileFromStreamAppend(chunk, folder, "big.bin");
            Assert.Equal(2, Common.GetFileLength(Path.Combine(folder, "big.bin")));
            File.WriteAllText(Path.Combine(folder, "note.txt"), "hello");
            Common.SaveResourceFromFileStream(folder, "note.txt");
            // A resource saved straight from a file has entity None and ID 0, which is how
            // GetDocuments finds it.
            var resource = Staff.GetDocuments(0, MellelixEntity.None).Single(r => r.FileName == "note.txt");
            Assert.Equal("hello", File.ReadAllText(Common.GetResourceAsTempFileName(resource)));
        }

        [Fact]
        public void ReportsRunWithSavedParameters()
        {
            Products.SaveProduct(new DOProduct { ProductID = int.MinValue, ProductCode = "RPT-1", Description = "Report, item", IsActive = true });
            var report = Common.GetReport("Products.sql", Session.UserID, 1, ReportParameterDisplayType.All);
            report.Parameters.Single(p => p.Name == "CodeFrom").Value = "RPT";
            // The saved value comes back when the report is loaded again. Single() also expects
            // this report to have exactly one parameter.
            Common.SaveReportParameterValues(report, 1);
            report = Common.GetReport("Products.sql", Session.UserID, 1, ReportParameterDisplayType.All);
            Assert.Equal("RPT", report.Parameters.Single().Value);
            // Format is added only after the reload, so it is not saved, and it makes RunReport
            // return CSV. The description contains a comma, so it comes out quoted.
            report.Parameters.Add(new DOReportParameter { Name = "Format", Value = "CSV" });
            object rows;
            Assert.Contains("RPT-1,\"Report, item\"", Encoding.UTF8.GetString(Common.RunReport(report, out rows).ToArray()));
        }

        [Fact]
        public void ContactsAndMappings()
        {
            var contact = Common.CreateAssociatedContact(AssociatedContactType.Supplier);
            contact.Name = contact.ContactDetail.Name = "Acme";
            contact.ContactDetail.Email = "not an address";
            // The malformed email address makes the save fault.
            Assert.ThrowsAny<FaultException>(() => Common.SaveAssociatedContact(contact, true));
            contact.ContactDetail.Email = "office@acme.test";
            contact = Common.SaveAssociatedContact(contact, true);
            Assert.Equal("office@acme.test", Common.GetAssociatedContactsByType(AssociatedContactType.Supplier).Single(c => c.Name == "Acme").ContactDetail.Email);
            Common.DeleteAssociatedContact(contact, true);
            // Deleting the contact also removes its contact detail.
            Assert.Null(Security.GetContactDetail(contact.ContactDetailID));

            foreach (var value in new[] { "A", "B" })
                Common.SaveImportExportMapping(new DOImportExportMapping { ImportExportMappingID = int.MinValue, ImportExportFieldID = 3, ImportExportRoutineID = 4, SourceValue = value });
            Assert.Equal(2, Common.GetImportExportMappings(3, 4).Count);
            Common.DeleteImportExportMappings(3, 4);
            Assert.Empty(Common.GetImportExportMappings(3, 4));
        }

        [Fact]
        public void EmailIsSentAndQueued()
        {
            // No IBFCommon operation accepts an Attachment, so attachments can only be sent by
            // calling BFCommon directly, as below.
            Assert.DoesNotContain(typeof(IBFCommon).GetMethods().SelectMany(m => m.GetParameters()), p => p.ParameterType == typeof(Attachment));
            var port = FreePort();
            // The override must be set before sending; on a free port nothing is listening yet, so
            // the first send does not report "Sent".
            BRBase.SettingOverrides["SmtpPort"] = port.ToString();
            var common = new BFCommon();
            Assert.NotEqual("Sent", common.SendEmail("a@b.test", null, null, "No server", "x", false, null, null));
            // Python's smtpd DebuggingServer listens on the port while the block runs and accepts
            // mail without delivering it.
            WithPython("-m smtpd -n -c DebuggingServer 127.0.0.1:" + port, () =>
            {
                Assert.Equal("Sent", common.SendEmail("a@b.test", "c@b.test", null, "Hello", "Body", true, new Attachment(new MemoryStream(new byte[] { 1 }), "a.bin"), null));
                Assert.Equal("Queued", common.SetupQueuedEmail("q@b.test", null, null, "Queued one", "Body", true, null, new byte[] { 2 }));
                // The malformed To address is queued, and sending it is expected to set IsFailed
                // rather than throw.
                Common.SaveQueuedEmails(new List<DOEmail> { new DOEmail { EmailID = int.MinValue, To = "bad address", Subject = "Will fail" } });
                var queued = Common.GetQueuedEmails();
                Assert.True(Common.SendQueuedEmail(queued.Single(e => e.Subject == "Queued one")).IsSent);
                Assert.True(Common.SendQueuedEmail(queued.Single(e => e.Subject == "Will fail")).IsFailed);
            });
        }
    }
}
