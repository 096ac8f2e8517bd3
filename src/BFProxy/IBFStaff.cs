/*
 * Declares the WCF contract for staff members: creation, search, lookup by ID, user ID or staff
 * code, saving, yearly budgets, duplication and purge. It also covers emergency contacts and
 * resources such as images and documents tied to any MellelixEntity.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Staff;

namespace Mellelix.BFProxy
{
    [ServiceContract]
    public interface IBFStaff
    {
        [OperationContract] DOStaffMember CreateStaffMember();
        [OperationContract] List<DOStaffResult> SearchStaffMembers(bool includeActive, bool includeInactive);
        [OperationContract] DOStaffMember GetStaffMember(int id);
        [OperationContract] DOStaffMember GetStaffMemberByUserIDLite(int userID);
        [OperationContract] DOStaffMember GetStaffMemberByCode(string staffCode);
        [OperationContract] DOStaffMember SaveStaffMember(DOStaffMember staffMember);
        /// <summary>
        /// Budgets are keyed by financial year and staff member ID, and Create takes the same pair
        /// as Get.
        /// </summary>
        [OperationContract] DOStaffMemberBudget GetStaffMemberBudget(DateTime financialYear, int staffMemberID);
        [OperationContract] DOStaffMemberBudget CreateStaffMemberBudget(DateTime financialYear, int staffMemberID);
        [OperationContract] void SaveStaffMemberBudget(DOStaffMemberBudget budget);
        /// <summary>
        /// The resource operations take an entity ID together with a MellelixEntity, so the same
        /// calls work for any entity type, not only staff.
        /// </summary>
        [OperationContract] DOResource CreateResource(ResourceType type, MellelixEntity entity);
        [OperationContract] DOResource SaveResource(DOResource resource);
        [OperationContract] List<DOResource> GetImageThumbnails(int entityID, MellelixEntity entity);
        [OperationContract] DOResource GetResource(DOResource resource);
        [OperationContract] void PurgeResource(DOResource resource);
        [OperationContract] List<DOResource> GetDocuments(int entityID, MellelixEntity entity);
        [OperationContract] bool IsStaffCodeUnique(string staffCode);
        /// <summary>
        /// Duplication by code and by ID need separate names because WCF allows no overloaded
        /// operations; both take the same shallow flag.
        /// </summary>
        [OperationContract] DOStaffMember DuplicateStaffMemberByCode(string staffCode, bool shallow);
        /// <summary>
        /// Takes a staff code, while IBFAdmin.PurgeStaffMember takes nothing. The names don't clash
        /// because they belong to different contracts.
        /// </summary>
        [OperationContract] void PurgeStaffMember(String staffCode);
        [OperationContract] List<DOStaffResult> GetAllStaffResult();
        [OperationContract] void Ping();
        [OperationContract] DOStaffEmergencyContact CreateStaffEmergencyContact(int staffMemberID);
        [OperationContract] List<DOStaffMember> GetStaffMembersWithUsers(bool includeInactive);
        [OperationContract] List<DOStaffMember> GetStaffMembersByGroupID(int groupID);
        [OperationContract] List<DOStaffMember> GetAvailableStaffMembersByGroupID(int securityGroupID);
        [OperationContract] DOStaffMember DuplicateStaffMemberByID(int staffMemberID, bool shallow);
    }
}
