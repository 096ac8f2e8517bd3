/*
 * Business rules for staff members, their yearly budgets and their attached resources. The methods
 * build on inherited helpers (New, Get, First, List, Exists, Save, SaveChildren, Delete, Run). Any
 * load that goes through Full also loads the member's emergency contacts. SaveStaffMember,
 * PurgeStaffMember and ShallowDuplicate-style copies all rely on those fully loaded contacts.
 * Writes that touch several records pass one session `s` through a single Run call, and saves
 * reload the member before returning it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Staff;

namespace Mellelix.BRGeneral
{
    public class BRStaff : BRBase
    {
        #region Staff members

        /// <summary>
        /// The initializer sets an empty contact list, so a new member can take contacts before its
        /// first save.
        /// </summary>
        public DOStaffMember CreateStaffMember() => New<DOStaffMember>(s => s.EmergencyContacts = new List<DOStaffEmergencyContact>());

        public DOStaffEmergencyContact CreateStaffEmergencyContact(int staffMemberID) => New<DOStaffEmergencyContact>(c => c.StaffMemberID = staffMemberID);

        /// <summary>
        /// Returns null unchanged. Otherwise it replaces EmergencyContacts with every stored
        /// contact whose StaffMemberID matches.
        /// </summary>
        private DOStaffMember Full(DOStaffMember staff)
        {
            if (staff != null)
                staff.EmergencyContacts = List<DOStaffEmergencyContact>(c => c.StaffMemberID == staff.StaffMemberID);
            return staff;
        }

        public DOStaffMember GetStaffMember(int id) => Full(Get<DOStaffMember>(id));

        /// <summary>
        /// Skips Full, so EmergencyContacts is not loaded here.
        /// </summary>
        public DOStaffMember GetStaffMemberByUserIDLite(int userID) => First<DOStaffMember>(s => s.UserID == userID);

        public DOStaffMember GetStaffMemberByCode(string staffCode) => Full(First<DOStaffMember>(s => s.StaffCode == staffCode));

        public bool IsStaffCodeUnique(string staffCode) => !Exists<DOStaffMember>(s => s.StaffCode == staffCode);

        public DOStaffMember SaveStaffMember(DOStaffMember staffMember)
        {
            // Checks StaffCode against other members before anything is written.
            ValidateUnique(staffMember, "StaffCode", false);
            Run(null, s =>
            {
                Save(staffMember, s);
                // Contacts are saved after the member in the same session, keyed by the member's
                // StaffMemberID.
                SaveChildren(staffMember.EmergencyContacts, "StaffMemberID", staffMember.StaffMemberID, s);
            });
            // Returns a fresh full load rather than the object passed in, so the caller sees the
            // contacts as stored.
            return GetStaffMember(staffMember.StaffMemberID);
        }

        // An unsaved copy without code or user, with copies of its emergency contacts unless shallow.
        public DOStaffMember DuplicateStaffMemberByID(int staffMemberID, bool shallow)
        {
            var copy = Duplicate(GetStaffMember(staffMemberID));
            copy.StaffCode = null;
            // GetStaffMembersWithUsers only counts members with UserID > 0, so with 0 the copy
            // counts as having no user.
            copy.UserID = 0;
            // With shallow = false, each loaded contact goes through Duplicate one by one.
            copy.EmergencyContacts = shallow ? new List<DOStaffEmergencyContact>() : copy.EmergencyContacts.Select(Duplicate).ToList();
            return copy;
        }

        public DOStaffMember DuplicateStaffMemberByCode(string staffCode, bool shallow) => DuplicateStaffMemberByID(GetStaffMemberByCode(staffCode).StaffMemberID, shallow);

        public void PurgeStaffMember(String staffCode)
        {
            // Loaded before Run through Full, so the contact list used for deletion is the stored
            // one.
            var staff = GetStaffMemberByCode(staffCode);
            Run(null, s =>
            {
                staff.EmergencyContacts.ForEach(c => Delete<DOStaffEmergencyContact>(c.StaffEmergencyContactID, s));
                // Deletes every budget row for the member, across all financial years. Contacts
                // and budgets go before the member itself.
                s.Query<DOStaffMemberBudget>().Where(b => b.StaffMemberID == staff.StaffMemberID).ToList().ForEach(s.Delete);
                Delete<DOStaffMember>(staff.StaffMemberID, s);
            });
        }

        public List<DOStaffResult> SearchStaffMembers(bool includeActive, bool includeInactive)
        {
            // Maps UserID to UserName. ToDictionary throws if two users share a UserID.
            var users = List<DOUser>().ToDictionary(u => u.UserID, u => u.UserName);
            // An active member is kept when includeActive is true, and an inactive one when
            // includeInactive is true. If both are false the list is empty. Results are sorted by
            // StaffCode, and Name is FirstName + " " + LastName.
            return List<DOStaffMember>(s => s.IsActive ? includeActive : includeInactive).OrderBy(s => s.StaffCode).Select(s => new DOStaffResult
            {
                StaffMemberID = s.StaffMemberID, StaffCode = s.StaffCode, Name = s.FirstName + " " + s.LastName, IsActive = s.IsActive,
                UserName = users.ContainsKey(s.UserID) ? users[s.UserID] : null
            }).ToList();
        }

        public List<DOStaffResult> GetAssignedToStaffResult() => SearchStaffMembers(true, false);

        /// <summary>
        /// Example: UserID 5 and inactive is returned only when includeInactive is true, while
        /// UserID 0 is never returned.
        /// </summary>
        public List<DOStaffMember> GetStaffMembersWithUsers(bool includeInactive) => List<DOStaffMember>(s => s.UserID > 0 && (s.IsActive || includeInactive));

        public List<DOStaffMember> GetStaffMembersByGroupID(int groupID)
        {
            // The group IDs are matched against UserID, not StaffMemberID.
            var ids = GetGroupMemberIDs(groupID);
            return List<DOStaffMember>(s => ids.Contains(s.UserID));
        }

        public List<DOStaffMember> GetAvailableStaffMembersByGroupID(int securityGroupID)
        {
            var ids = GetGroupMemberIDs(securityGroupID);
            // Active members with a user who are not in the group.
            return GetStaffMembersWithUsers(false).Where(s => !ids.Contains(s.UserID)).ToList();
        }

        #endregion

        #region Budgets

        /// <summary>
        /// FinancialYear is compared as a whole DateTime, so the time part must match too.
        /// </summary>
        public DOStaffMemberBudget GetStaffMemberBudget(DateTime financialYear, int staffMemberID) => First<DOStaffMemberBudget>(b => b.StaffMemberID == staffMemberID && b.FinancialYear == financialYear);

        public DOStaffMemberBudget CreateStaffMemberBudget(DateTime financialYear, int staffMemberID) => New<DOStaffMemberBudget>(b => { b.FinancialYear = financialYear; b.StaffMemberID = staffMemberID; });

        public void SaveStaffMemberBudget(DOStaffMemberBudget budget) => Save(budget);

        #endregion

        #region Resources

        public DOResource CreateResource(ResourceType type, MellelixEntity entity) => New<DOResource>(r => { r.Type = type; r.Entity = entity; });

        public DOResource SaveResource(DOResource resource) => Save(resource);

        public DOResource GetResource(DOResource resource) => Get<DOResource>(resource.ResourceID);

        public void PurgeResource(DOResource resource) => Delete<DOResource>(resource.ResourceID);

        /// <summary>
        /// Copies only the listed descriptive fields into a DOResourceLite, which is returned typed
        /// as DOResource.
        /// </summary>
        private static DOResource Lite(DOResource r) => new DOResourceLite { ResourceID = r.ResourceID, Type = r.Type, Entity = r.Entity, EntityID = r.EntityID, FileName = r.FileName, Description = r.Description };

        // Thumbnails with their content, and the images they stand for without it.
        public List<DOResource> GetImageThumbnails(int entityID, MellelixEntity entity) =>
            List<DOResource>(r => r.EntityID == entityID && r.Entity == entity && r.Type != ResourceType.Document).Select(r => r.Type == ResourceType.Image ? Lite(r) : r).ToList();

        /// <summary>
        /// Every document comes back in lite form.
        /// </summary>
        public List<DOResource> GetDocuments(int entityID, MellelixEntity entity) =>
            List<DOResource>(r => r.EntityID == entityID && r.Entity == entity && r.Type == ResourceType.Document).Select(Lite).ToList();

        #endregion
    }
}
