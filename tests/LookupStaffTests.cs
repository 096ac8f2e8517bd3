using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Mellelix.BFProxy;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Staff;
using Xunit;

namespace Mellelix.BackEnd.Tests
{
    [Collection("Server")]
    public class LookupStaffTests
    {
        private readonly ServerFixture _server;
        private IBFLookup Lookup => _server.Channel<IBFLookup>();
        private IBFStaff Staff => _server.Channel<IBFStaff>();
        private IBFCustomField Fields => _server.Channel<IBFCustomField>();

        public LookupStaffTests(ServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public void StandardNotesNoteValuesAndCountries()
        {
            var note = Lookup.CreateStandardNote(MellelixEntity.Product);
            note.Note = "Fragile";
            Lookup.SaveStandardNote(note);
            Assert.ThrowsAny<FaultException>(() => Lookup.SaveStandardNote(Lookup.CreateStandardNote(MellelixEntity.Product)));
            var saved = Lookup.GetStandardNotes(MellelixEntity.Product).Single(n => n.Note == "Fragile");
            Assert.Equal("Fragile", Lookup.GetStandardNote(saved.NoteValueID).Note);
            Lookup.DeleteStandardNote(saved);
            Assert.DoesNotContain(Lookup.GetStandardNotes(MellelixEntity.Product), n => n.Note == "Fragile");

            var common = _server.Channel<IBFCommon>();
            Assert.Equal(7, common.CreateNoteValue(7, MellelixEntity.Customer).CustomerEntityID);
            Assert.Equal(7, common.CreateNoteValue(7, MellelixEntity.Product).EntityID);
            Assert.Contains(Lookup.GetCountries(), c => c.CountryName == "New Zealand");
        }

        [Fact]
        public void ExternalLookupsAreKeptCachedAndRefusedWhileInUse()
        {
            var north = Lookup.CreateLookupExternal(LookupExternal.StaffDepartment);
            north.Code = "LK-N";
            north.Description = "Lookup North";
            north = Lookup.SaveLookupExternal(north, LookupExternal.StaffDepartment);
            var south = Lookup.SaveLookupExternalNew("Lookup South", LookupExternal.StaffDepartment);
            Assert.ThrowsAny<FaultException>(() => Lookup.SaveLookupExternal(new DOLookupExternal { LookupExternalID = int.MinValue, Code = "LK-N", Description = "Dup" }, LookupExternal.StaffDepartment));
            Assert.False(Lookup.IsLookupExternalCodeUnique(LookupExternal.StaffDepartment, "LK-N", south.LookupExternalID));
            Assert.True(Lookup.IsLookupExternalCodeUnique(LookupExternal.StaffDepartment, "LK-N", north.LookupExternalID));

            var child = Lookup.CreateLookupExternal(LookupExternal.StaffDepartment);
            child.Description = "Lookup North East";
            child.ParentID = north.LookupExternalID;
            Lookup.SaveLookupExternalsCache(LookupExternal.StaffDepartment, new List<DOLookupExternal> { child }, "LookupExternal");
            Assert.Single(Lookup.GetLookupExternalsCachedByParentID(LookupExternal.StaffDepartment, false, north.LookupExternalID));
            Assert.Equal("Lookup North", Lookup.GetLookupExternalByCode(LookupExternal.StaffDepartment, "LK-N", true, false).Description);
            Assert.Equal("LK-N", Lookup.GetLookupExternalByID(north.LookupExternalID, true).Code);
            Assert.Equal(north.LookupExternalID, Lookup.GetLookupExternal(LookupExternal.StaffDepartment, "Lookup North").LookupExternalID);

            south.IsActive = false;
            Lookup.SaveLookupExternals(LookupExternal.StaffDepartment, new List<DOLookupExternal> { south });
            Assert.DoesNotContain(Lookup.GetLookupExternalsCached(LookupExternal.StaffDepartment, false), l => l.Description == "Lookup South");
            Assert.Contains(Lookup.GetLookupExternals(LookupExternal.StaffDepartment), l => l.Description == "Lookup South");

            var staff = Staff.CreateStaffMember();
            staff.StaffCode = "LK-STAFF";
            staff.DepartmentID = south.LookupExternalID;
            Staff.SaveStaffMember(staff);
            Assert.False(Lookup.CanDeleteStaffDepartment(south.LookupExternalID));
            Assert.ThrowsAny<FaultException>(() => Lookup.CanDeleteLookupExternal(LookupExternal.StaffDepartment, south));
            Assert.ThrowsAny<FaultException>(() => Lookup.DeleteLookupExternalByLookupID(north.LookupExternalID));
            Lookup.DeleteLookupExternalByDescription(LookupExternal.StaffDepartment, "Lookup North East", true, "LookupExternal");
            Lookup.CanDeleteLookupExternal(LookupExternal.StaffDepartment, north);
            Lookup.DeleteLookupExternalByLookupID(north.LookupExternalID);
            Assert.Null(Lookup.GetLookupExternalByCode(LookupExternal.StaffDepartment, "LK-N", true, true));

            Assert.Contains(Lookup.GetLookupInternals(LookupInternal.TaxModeType), l => l.Description == "Inclusive");
            Assert.Equal(Enum.GetNames(typeof(ResourceType)), Lookup.GetLookupInternalsCached(LookupInternal.ResourceType).Select(l => l.Description));
        }

        [Fact]
        public void StaffMembersBudgetsAndDuplicates()
        {
            var staff = Staff.CreateStaffMember();
            staff.StaffCode = "ST-1";
            staff.FirstName = "Ana";
            var contact = Staff.CreateStaffEmergencyContact(0);
            contact.Name = "Ben";
            staff.EmergencyContacts.Add(contact);
            staff = Staff.SaveStaffMember(staff);
            Assert.Equal("Ben", Staff.GetStaffMember(staff.StaffMemberID).EmergencyContacts.Single().Name);
            Assert.ThrowsAny<FaultException>(() => Staff.SaveStaffMember(new DOStaffMember { StaffMemberID = int.MinValue, StaffCode = "ST-1" }));
            Assert.False(Staff.IsStaffCodeUnique("ST-1"));

            var deep = Staff.DuplicateStaffMemberByCode("ST-1", false);
            Assert.Single(deep.EmergencyContacts);
            Assert.Equal(int.MinValue, deep.EmergencyContacts[0].StaffEmergencyContactID);
            var shallow = Staff.DuplicateStaffMemberByID(staff.StaffMemberID, true);
            Assert.Empty(shallow.EmergencyContacts);
            shallow.StaffCode = "ST-2";
            shallow.IsActive = false;
            shallow.UserID = _server.Session.UserID;
            Staff.SaveStaffMember(shallow);

            Assert.Contains(Staff.SearchStaffMembers(true, false), s => s.StaffCode == "ST-1");
            Assert.DoesNotContain(Staff.SearchStaffMembers(true, false), s => s.StaffCode == "ST-2");
            Assert.Equal("Admin", Staff.SearchStaffMembers(false, true).Single(s => s.StaffCode == "ST-2").UserName);
            Assert.Contains(Staff.GetAllStaffResult(), s => s.StaffCode == "ST-1");
            Assert.Equal("ST-2", Staff.GetStaffMemberByUserIDLite(_server.Session.UserID).StaffCode);
            Assert.Contains(Staff.GetStaffMembersWithUsers(true), s => s.StaffCode == "ST-2");
            Assert.DoesNotContain(Staff.GetStaffMembersWithUsers(false), s => s.StaffCode == "ST-2");

            var security = _server.Channel<IBFSecurity>();
            var group = security.CreateSecurityGroup();
            group.GroupName = "ST-group";
            group = security.SaveSecurityGroup(group);
            Assert.Empty(Staff.GetStaffMembersByGroupID(group.SecurityGroupID));
            security.SetGroupUsers(group, new List<DOStaffMember> { Staff.GetStaffMemberByCode("ST-2") });
            Assert.Equal("ST-2", Staff.GetStaffMembersByGroupID(group.SecurityGroupID).Single().StaffCode);
            Assert.DoesNotContain(Staff.GetAvailableStaffMembersByGroupID(group.SecurityGroupID), s => s.StaffCode == "ST-2");

            var year = new DateTime(2026, 4, 1);
            Assert.Null(Staff.GetStaffMemberBudget(year, staff.StaffMemberID));
            var budget = Staff.CreateStaffMemberBudget(year, staff.StaffMemberID);
            budget.Month1 = 100m;
            budget.Month12 = 1200m;
            Staff.SaveStaffMemberBudget(budget);
            Assert.Equal(1200m, Staff.GetStaffMemberBudget(year, staff.StaffMemberID).Month12);

            Staff.PurgeStaffMember("ST-1");
            Assert.Null(Staff.GetStaffMemberByCode("ST-1"));
        }

        [Fact]
        public void ResourcesAndCustomFields()
        {
            var image = Staff.CreateResource(ResourceType.Image, MellelixEntity.StaffMember);
            image.EntityID = 42;
            image.Content = new byte[] { 1, 2, 3 };
            image = Staff.SaveResource(image);
            var thumb = Staff.CreateResource(ResourceType.ImageThumbnail, MellelixEntity.StaffMember);
            thumb.EntityID = 42;
            thumb.Content = new byte[] { 9 };
            Staff.SaveResource(thumb);
            var doc = Staff.CreateResource(ResourceType.Document, MellelixEntity.StaffMember);
            doc.EntityID = 42;
            doc.Content = new byte[] { 5, 5 };
            doc = Staff.SaveResource(doc);
            var thumbnails = Staff.GetImageThumbnails(42, MellelixEntity.StaffMember);
            Assert.Equal(2, thumbnails.Count);
            Assert.Null(thumbnails.Single(r => r.Type == ResourceType.Image).Content);
            Assert.IsType<DOResourceLite>(Staff.GetDocuments(42, MellelixEntity.StaffMember).Single());
            Assert.Equal(new byte[] { 1, 2, 3 }, Staff.GetResource(image).Content);
            Staff.PurgeResource(doc);
            Assert.Empty(Staff.GetDocuments(42, MellelixEntity.StaffMember));

            var colour = Fields.CreateCustomField(MellelixEntity.FixedAsset, 3);
            colour.FieldName = "Colour";
            colour = Fields.SaveCustomField(colour);
            var size = Fields.CreateCustomField(MellelixEntity.FixedAsset, 3);
            size.FieldName = "Size";
            size.IsDisplayable = false;
            Fields.SaveCustomField(size);
            Assert.ThrowsAny<FaultException>(() => Fields.SaveCustomField(Fields.CreateCustomField(MellelixEntity.FixedAsset, 3)));
            Assert.Equal(2, Fields.GetCustomFields(MellelixEntity.FixedAsset, 3).Count);
            Assert.Equal("Colour", Fields.GetCustomFieldsDisplayable(MellelixEntity.FixedAsset).Single().FieldName);
            Assert.Equal("Colour", Fields.GetCustomField(colour.CustomFieldID).FieldName);
            var values = Fields.GetFixedAssetCustomFieldValues(11, 3);
            Assert.Equal(new[] { "Colour", "Size" }, values.Select(v => v.FieldName));
            Assert.All(values, v => Assert.Null(v.Value));
            Assert.Equal(2, Fields.GetCustomFieldValues(11, MellelixEntity.FixedAsset).Count);
            Fields.PurgeCustomField(colour);
            Assert.Single(Fields.GetCustomFields(MellelixEntity.FixedAsset, 3));
        }
    }
}
