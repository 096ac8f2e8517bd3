/*
 * Plain data objects derived from DOBase for associated contacts, queued emails, email links and
 * message texts, import/export value mappings, and template fields. They hold no logic of their
 * own. Related records are linked through integer ID properties, such as EntityID with a contact
 * type or ContactDetailID.
 */
using System;
using Mellelix.CommonUtilities;

namespace Mellelix.DataObjects.Common
{
    public class DOAssociatedContact : DOBase
    {
        public int AssociatedContactID { get; set; }
        /// <summary>
        /// Read together with EntityID.
        /// </summary>
        public AssociatedContactType ContactType { get; set; }
        public int EntityID { get; set; }
        public int ContactDetailID { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// The loaded object for ContactDetailID.
        /// </summary>
        public DOContactDetail ContactDetail { get; set; }
    }

    public class DOEmail : DOBase
    {
        public int EmailID { get; set; }
        public string To { get; set; }
        public string Cc { get; set; }
        public string Bcc { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public bool IsSent { get; set; }
        public bool IsFailed { get; set; }
        public string FailureReason { get; set; }
        /// <summary>
        /// QueuedDate and SentDate are non-nullable, so an unsent email still has a SentDate value,
        /// and IsSent tells the two cases apart.
        /// </summary>
        public DateTime QueuedDate { get; set; }
        public DateTime SentDate { get; set; }
        public string AttachmentName { get; set; }
        /// <summary>
        /// The bytes for the file named by AttachmentName.
        /// </summary>
        public byte[] Attachment { get; set; }
    }

    public class DOEmailLink : DOBase
    {
        public int EmailLinkID { get; set; }
        public int EntityID { get; set; }
        public AssociatedContactType ContactType { get; set; }
        public EmailLinkTypes LinkType { get; set; }
        public string EmailAddress { get; set; }
    }

    public class DOEmailMessage : DOBase
    {
        public int EmailMessageID { get; set; }
        public EmailLinkTypes LinkType { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
    }

    public class DOImportExportMapping : DOBase
    {
        public int ImportExportMappingID { get; set; }
        public int ImportExportFieldID { get; set; }
        public int ImportExportRoutineID { get; set; }
        /// <summary>
        /// Maps one source value to one target value for a given field and routine.
        /// </summary>
        public string SourceValue { get; set; }
        public string TargetValue { get; set; }
    }

    public class DOTemplateField : DOBase
    {
        public string FieldName { get; set; }
        public string Description { get; set; }
    }
}
