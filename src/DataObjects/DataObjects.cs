/*
 * Defines plain data objects for settings, audit changes, contacts, lookups, notes, resources,
 * security and backup schedules, with no behaviour beyond auto-properties. Every class derives
 * from DOBase, whose KnownTypes method lets a value declared as DOBase be read back as any
 * concrete subclass. DOMonthlyBudget is an abstract layer between DOBase and budget records that
 * adds twelve monthly amounts. Objects here refer to each other by integer IDs, except that the
 * settings context nests a list of settings.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections.Generic;
using Mellelix.CommonUtilities;

namespace Mellelix.DataObjects
{
    /// <summary>
    /// DataContractSerializer calls the named method to get the extra types; that method must be
    /// static, take no arguments and return a sequence of types, and it may be private. None of
    /// these classes has a DataContract attribute, so each public property with a getter and setter
    /// is serialized under its own name.
    /// </summary>
    [KnownType(nameof(KnownTypes))]
    public abstract class DOBase
    {
        // Lets a DOBase parameter (the record locks) carry any data object across WCF.
        private static Type[] KnownTypes()
        {
            // Only the assembly that holds DOBase is scanned, so a subclass declared elsewhere is
            // not reported and cannot be read back through a DOBase-typed member. Abstract types
            // are dropped because the serializer cannot create them; here that removes DOBase and
            // DOMonthlyBudget. A new subclass in this assembly is picked up with no change here,
            // but renaming a class changes its default contract name.
            return typeof(DOBase).Assembly.GetTypes().Where(t => typeof(DOBase).IsAssignableFrom(t) && !t.IsAbstract).ToArray();
        }
    }

    /// <summary>
    /// Abstract, so it only travels as a subclass. The twelve amounts are separate properties, not
    /// an array, so totalling them means naming each one: twelve months of 100.00 give 1200.00.
    /// </summary>
    public abstract class DOMonthlyBudget : DOBase
    {
        public decimal Month1 { get; set; }
        public decimal Month2 { get; set; }
        public decimal Month3 { get; set; }
        public decimal Month4 { get; set; }
        public decimal Month5 { get; set; }
        public decimal Month6 { get; set; }
        public decimal Month7 { get; set; }
        public decimal Month8 { get; set; }
        public decimal Month9 { get; set; }
        public decimal Month10 { get; set; }
        public decimal Month11 { get; set; }
        public decimal Month12 { get; set; }
    }

    public class DOApplicationSetting : DOBase
    {
        public int ApplicationSettingID { get; set; }
        public string SettingConstant { get; set; }
        public string SettingValue { get; set; }
    }

    public class DOApplicationSettingContext : DOBase
    {
        /// <summary>
        /// No initialiser, so the list is null until the sender assigns one; a receiver has to
        /// handle null separately from an empty list.
        /// </summary>
        public List<DOApplicationSetting> Settings { get; set; }
    }

    public class DOAuditChange : DOBase
    {
        public int AuditChangeID { get; set; }
        /// <summary>
        /// EntityID is a plain number whose meaning depends on Entity, so the same EntityID under
        /// two Entity values points at two different records.
        /// </summary>
        public MellelixEntity Entity { get; set; }
        public int EntityID { get; set; }
        public AuditChangeEntityKey ChangeKey { get; set; }
        /// <summary>
        /// Both values are text whatever the type of the changed field, so comparing or restoring
        /// them means converting back.
        /// </summary>
        public string OldValue { get; set; }
        public string NewValue { get; set; }
        public int UserID { get; set; }
        /// <summary>
        /// A non-nullable DateTime, so a change sent without a date arrives as DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime ChangedDate { get; set; }
    }

    public class DOContactDetail : DOBase
    {
        public int ContactDetailID { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string PostCode { get; set; }
        public int CountryID { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
    }

    public class DOCountry : DOBase
    {
        public int CountryID { get; set; }
        public string CountryCode { get; set; }
        public string CountryName { get; set; }
    }

    public class DOCustomField : DOBase
    {
        public int CustomFieldID { get; set; }
        public MellelixEntity Entity { get; set; }
        public int FixedAssetTypeID { get; set; }
        public string FieldName { get; set; }
        public bool IsDisplayable { get; set; }
        public bool IsActive { get; set; }
    }

    public class DOCustomFieldValue : DOBase
    {
        public int CustomFieldValueID { get; set; }
        public int CustomFieldID { get; set; }
        public MellelixEntity Entity { get; set; }
        public int EntityID { get; set; }
        /// <summary>
        /// FieldName is carried next to CustomFieldID, so the value can be shown without a lookup;
        /// nothing here keeps the two in step.
        /// </summary>
        public string FieldName { get; set; }
        public string Value { get; set; }
    }

    public class DODatabase : DOBase
    {
        public int DatabaseKey { get; set; }
        public string DatabaseName { get; set; }
    }

    public class DOEventLog : DOBase
    {
        public int EventLogID { get; set; }
        public EventLogEntryTypeMellelix Level { get; set; }
        public EventCategory Category { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public DateTime LoggedDate { get; set; }
        public int UserID { get; set; }
    }

    public class DOLicence : DOBase
    {
        public int LicenceID { get; set; }
        public string RegistrationCode { get; set; }
        public string LicenceDoc { get; set; }
        public bool IsRegistered { get; set; }
        public bool IsDemo { get; set; }
        public DateTime ExpiryDate { get; set; }
        public string CompanyName { get; set; }
        public string Email { get; set; }
    }

    public class DOLookupExternal : DOBase
    {
        public int LookupExternalID { get; set; }
        public LookupExternal LookupType { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// A plain int, so an entry without a parent cannot be null and carries 0 if left unset.
        /// </summary>
        public int ParentID { get; set; }
        public bool IsActive { get; set; }
    }

    public class DOLookupInternal : DOBase
    {
        public int Value { get; set; }
        public string Description { get; set; }
    }

    public class DONoteValue : DOBase
    {
        public int NoteValueID { get; set; }
        public MellelixEntity Entity { get; set; }
        public int EntityID { get; set; }
        public int CustomerEntityID { get; set; }
        public bool IsStandard { get; set; }
        public string Note { get; set; }
    }

    public class DOResource : DOBase
    {
        public int ResourceID { get; set; }
        public ResourceType Type { get; set; }
        public MellelixEntity Entity { get; set; }
        public int EntityID { get; set; }
        public string FileName { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// The whole file is held in memory, and DataContractSerializer writes a byte array as
        /// base64, so 3 MB of content becomes about 4 MB of text.
        /// </summary>
        public byte[] Content { get; set; }
    }

    // A resource sent without its content.
    public class DOResourceLite : DOResource
    {
    }

    public class DOSecurityGroup : DOBase
    {
        public int SecurityGroupID { get; set; }
        public string GroupName { get; set; }
        public string Rights { get; set; }
        public bool IsActive { get; set; }
    }

    public class DOSecurityUserGroup : DOBase
    {
        public int SecurityUserGroupID { get; set; }
        public int UserID { get; set; }
        public int SecurityGroupID { get; set; }
    }

    public class DOSecurityRightContext : DOBase
    {
        public List<string> Rights { get; set; }
        public List<string> Messages { get; set; }
    }

    public class DOUser : DOBase
    {
        public int UserID { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Rights { get; set; }
        public string Preferences { get; set; }
        public bool IsActive { get; set; }
    }

    public class DOUserPreferenceContext : DOBase
    {
        public int UserID { get; set; }
        public string Preferences { get; set; }
    }

    public class DOAdminBackupSchedule : DOBase
    {
        public int AdminBackupScheduleID { get; set; }
        public int UserID { get; set; }
        public int DatabaseKey { get; set; }
        public string BackupFolder { get; set; }
        public int IntervalHours { get; set; }
        public DateTime NextRun { get; set; }
        public bool IsSystem { get; set; }
    }
}
