using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.ServiceModel;
using System.Text;
using System.Threading;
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
    [Collection("Server")]
    public class CommonTests
    {
        private readonly ServerFixture _server;
        private IBFCommon Common => _server.Channel<IBFCommon>();

        public CommonTests(ServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public void ServerFilesAndResources()
        {
            var folder = Path.Combine(_server.DataFolder, "uploads");
            var chunk = new MemoryStream(new byte[1024 * 1024]);
            Common.SaveFileFromStreamAppend(chunk, folder, "big.bin");
            Common.SaveFileFromStreamAppend(chunk, folder, "big.bin");
            Assert.True(Common.FolderExists(folder) && Common.FileExists(Path.Combine(folder, "big.bin")));
            Assert.Equal(2, Common.GetFileLength(Path.Combine(folder, "big.bin")));
            Assert.True(Common.FileExists(Common.CreateTemporaryFile()));
            File.WriteAllText(Path.Combine(folder, "note.txt"), "hello");
            Common.SaveResourceFromFileStream(folder, "note.txt");
            var resource = _server.Channel<IBFStaff>().GetDocuments(0, MellelixEntity.None).Single(r => r.FileName == "note.txt");
            Assert.Equal("hello", File.ReadAllText(Common.GetResourceAsTempFileName(resource)));
        }

        [Fact]
        public void ReportsRunWithSavedParametersAndEditableCopies()
        {
            _server.Channel<IBFProducts>().SaveProduct(new DOProduct { ProductID = int.MinValue, ProductCode = "RPT-1", Description = "Report, item", IsActive = true });
            Assert.Equal(3, Common.GetReports(ReportType.Common).Count);
            var report = Common.GetReport("Products.sql", _server.Session.UserID, 1, ReportParameterDisplayType.All);
            report.Parameters.Single(p => p.Name == "CodeFrom").Value = "RPT";
            Common.SaveReportParameterValues(report, 1);
            report = Common.GetReport("Products.sql", _server.Session.UserID, 1, ReportParameterDisplayType.All);
            Assert.Equal("RPT", report.Parameters.Single().Value);
            object rows;
            var text = Encoding.UTF8.GetString(Common.RunReport(report, out rows).ToArray());
            Assert.StartsWith("Products", text);
            Assert.Contains("RPT-1", text);
            report.Parameters.Add(new DOReportParameter { Name = "Format", Value = "CSV" });
            Assert.Contains("RPT-1,\"Report, item\"", Encoding.UTF8.GetString(Common.RunReport(report, out rows).ToArray()));
            var table = new DataTable("T");
            table.Columns.Add("A");
            table.Rows.Add("x");
            Assert.Equal("A" + Environment.NewLine + "x" + Environment.NewLine, Encoding.UTF8.GetString(Common.LoadAndRunReport(report, table, out rows).ToArray()));
            Assert.Equal(1, rows);
            Assert.Equal("Products", Common.GetReportFavorites(ReportType.Common, 5).First().Name);
            Assert.Null(Common.PurgeReportParameterValues(report, 1).Parameters[0].Value);
            Assert.Null(Common.GetReport("Products.sql", _server.Session.UserID, 1, ReportParameterDisplayType.All).Parameters.Single().Value);

            Assert.Equal("Ledger balances", Common.GetReportByFileNameCached("Ledger.sql").Name);
            Assert.Equal("Ledger.sql", Common.GetReportByReportIDCached(Common.GetReportByFileNameCached("Ledger.sql").ReportID).FileName);
            Common.ClearCache(null);
            Assert.Equal(3, Common.GetReportLists().Count);
            report.FileName = "MyProducts.sql";
            Common.SaveReportEditableCopy(report, false);
            var custom = Common.GetCustomReportLists().Single();
            Assert.Equal(0, Common.GetReportToEditFileSize(custom));
            Assert.Equal("Prod", Encoding.UTF8.GetString(Common.GetReportToEditFromStream(custom, 4, 0).ToArray()));
            File.WriteAllText(Path.Combine(_server.DataFolder, "src.sql"), "Copied\nselect 1");
            Common.SaveReportEditableCopyWithFile(report, false, Path.Combine(_server.DataFolder, "src.sql"), custom);
            Assert.Equal("Copied", Common.GetCustomReportLists().Single().Name);
            Common.DeleteReportEditable(custom);
            Assert.Empty(Common.GetCustomReportLists());
            Assert.Equal(_server.Session.UserID, Common.CreateReportParameter().UserID);
            Assert.Equal(report.ReportID, Common.CreateUserReportDetail(report).ReportID);
            Common.UpdateReportTaxName("GST");
            Assert.Equal("GST", _server.Channel<IBFSecurity>().GetApplicationSetting("ReportTaxName." + _server.Session.UserID).SettingValue);
        }

        [Fact]
        public void ContactsAndMappings()
        {
            Assert.True(Common.IsControlAccount(_server.Channel<IBFFinancial>().GetGLAccountByCode("1200").FinAccountGLID));
            var contact = Common.CreateAssociatedContact(AssociatedContactType.Supplier);
            contact.Name = "Acme";
            contact.EntityID = 5;
            contact.ContactDetail.Name = "Acme office";
            contact.ContactDetail.Email = "not an address";
            Assert.False(Common.ValidateAssociatedContact(true, contact, true));
            Assert.ThrowsAny<FaultException>(() => Common.SaveAssociatedContact(contact, true));
            contact.ContactDetail.Email = "office@acme.test";
            Assert.True(Common.ValidateContactDetail(false, contact.ContactDetail));
            contact = Common.SaveAssociatedContact(contact, true);
            var other = Common.CreateAssociatedContactEmpty();
            other.ContactType = AssociatedContactType.Supplier;
            other.Name = "Other";
            Common.SaveAssociatedContact(other, false);
            Assert.Equal("Acme office", Common.GetAssociatedContactsByType(AssociatedContactType.Supplier).Single(c => c.Name == "Acme").ContactDetail.Name);
            Assert.Single(Common.GetAssociatedContactsByTypeAndEntityID(AssociatedContactType.Supplier, 5, false));
            Common.DeleteAssociatedContact(contact, true);
            Assert.Null(_server.Channel<IBFSecurity>().GetContactDetail(contact.ContactDetailID));

            foreach (var value in new[] { "A", "B" })
            {
                var mapping = Common.CreateImportExportMapping();
                mapping.ImportExportFieldID = 3;
                mapping.ImportExportRoutineID = 4;
                mapping.SourceValue = value;
                Common.SaveImportExportMapping(mapping);
            }
            var mappings = Common.GetImportExportMappings(3, 4);
            Assert.Equal(2, mappings.Count);
            Common.DeleteImportExportMapping(mappings[0]);
            Assert.Single(Common.GetImportExportMappings(3, 4));
            Common.DeleteImportExportMappings(3, 4);
            Assert.Empty(Common.GetImportExportMappings(3, 4));
        }

        [Fact]
        public void EmailIsSentQueuedAndPurged()
        {
            Assert.Empty(Common.GetEmailLinksByEntityID(1, AssociatedContactType.Customer));
            Assert.Empty(Common.GetEmailLinksByEntityIDAndEmailLinkType(1, AssociatedContactType.Customer, EmailLinkTypes.Invoice));
            Assert.Contains(Common.GetTemplateFieldsByTemplateType(TemplateTypes.Invoice), f => f.FieldName == "InvoiceNumber");
            var message = Common.GetEmailMessage(EmailLinkTypes.Receipt);
            message.Subject = "Your receipt";
            Common.SaveEmailMessage(message);
            Assert.Equal("Your receipt", Common.GetEmailMessage(EmailLinkTypes.Receipt).Subject);

            var port = ServerFixture.FreePort();
            BRBase.SettingOverrides["SmtpPort"] = port.ToString();
            var common = new BFCommon();
            Assert.NotEqual("Sent", common.SendEmail("a@b.test", null, null, "No server", "x", false, null, null));
            using (var smtp = Process.Start(new ProcessStartInfo("python3", "-m smtpd -n -c DebuggingServer 127.0.0.1:" + port) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                try
                {
                    Thread.Sleep(1500);
                    Assert.Equal("Sent", common.SendEmail("a@b.test", "c@b.test", null, "Hello", "Body", true, new Attachment(new MemoryStream(new byte[] { 1 }), "a.bin"), null));
                    Assert.Equal("Queued", common.SetupQueuedEmail("q@b.test", null, null, "Queued one", "Body", true, null, new byte[] { 2 }));
                    Common.SaveQueuedEmails(new List<DOEmail> { new DOEmail { EmailID = int.MinValue, To = "bad address", Subject = "Will fail" } });
                    var queued = Common.GetQueuedEmails();
                    Assert.Equal(2, queued.Count);
                    Assert.True(Common.SendQueuedEmail(queued.Single(e => e.Subject == "Queued one")).IsSent);
                    Assert.True(Common.SendQueuedEmail(queued.Single(e => e.Subject == "Will fail")).IsFailed);
                    Assert.Empty(Common.GetQueuedEmails());
                    Assert.Equal(1, Common.PurgeSentEmails(DateTime.Now.AddMinutes(1)));
                }
                finally
                {
                    smtp.Kill();
                }
            }
        }
    }
}
