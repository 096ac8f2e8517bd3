using System;
using System.Collections.Generic;

using System.ServiceModel;

using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Staff;
using Mellelix.BRGeneral;
using Mellelix.BFProxy;

namespace Mellelix.BFImplementation
{
    /// <summary>
    /// PerCall gives every call a new instance, so the cached business object never carries state
    /// from one call to the next. This service keeps the default concurrency mode.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall)]
    [System.Diagnostics.DebuggerStepThrough]
    public class BFStaff : BFBase, IBFStaff
    {
        private BRStaff _currentBRStaff;
        /// <summary>
        /// Built on first use. PerCall means only one call ever uses a given instance, so no lock
        /// is needed.
        /// </summary>
        BRStaff CurrentBRStaff
        {
            get
            {
                if (_currentBRStaff == null)
                {
                    _currentBRStaff = new BRStaff();
                }

                return _currentBRStaff;
            }
        }

        #region Staff Management

        public DOStaffMember CreateStaffMember()
        {
            return CurrentBRStaff.CreateStaffMember();
        }

        public List<DOStaffResult> SearchStaffMembers(bool includeActive, bool includeInactive)
        {
            return CurrentBRStaff.SearchStaffMembers(includeActive, includeInactive);
        }

        public DOStaffMember GetStaffMember(int id)
        {
            return CurrentBRStaff.GetStaffMember(id);
        }

        public DOStaffMember GetStaffMemberByUserIDLite(int userID)
        {
            return CurrentBRStaff.GetStaffMemberByUserIDLite(userID);
        }

        public DOStaffMember GetStaffMemberByCode(string staffCode)
        {
            return CurrentBRStaff.GetStaffMemberByCode(staffCode);
        }

        public DOStaffMember SaveStaffMember(DOStaffMember staffMember)
        {
            return CurrentBRStaff.SaveStaffMember(staffMember);
        }

        /// <summary>
        /// The financial year and the staff member ID together pick out one budget.
        /// </summary>
        public DOStaffMemberBudget GetStaffMemberBudget(DateTime financialYear, int staffMemberID)
        {
            return CurrentBRStaff.GetStaffMemberBudget(financialYear, staffMemberID);
        }

        /// <summary>
        /// Takes the same key pair as GetStaffMemberBudget. Pass the same values to get back what
        /// was created.
        /// </summary>
        public DOStaffMemberBudget CreateStaffMemberBudget(DateTime financialYear, int staffMemberID)
        {
            return CurrentBRStaff.CreateStaffMemberBudget(financialYear, staffMemberID);
        }

        public void SaveStaffMemberBudget(DOStaffMemberBudget budget)
        {
            CurrentBRStaff.SaveStaffMemberBudget(budget);
        }


        #endregion

        #region StaffMember Resources

        /// <summary>
        /// Creates a new Resource object of the specified MellelixEntity and ResourceType
        /// </summary>
        /// <param name="type">The ResourceType</param>
        /// <param name="entity">The Entity that the Resource belongs to</param>
        /// <returns>A new DOResource instance</returns>
        public DOResource CreateResource(ResourceType type, MellelixEntity entity)
        {
            // Nothing is saved here. Pass the returned resource to SaveResource to store it.
            return CurrentBRStaff.CreateResource(type, entity);

        }

        /// <summary>
        /// Save a Resource object
        /// </summary>
        /// <param name="resource">The resource to save</param>
        /// <returns>The saved resource containing all saved values</returns>
        public DOResource SaveResource(DOResource resource)
        {
            return CurrentBRStaff.SaveResource(resource);
        }

        /// <summary>
        /// Returns a union of Resource objects and stripped down Resource objects (DOResourceLite objects) 
        /// containing ImageThumbnail information.
        /// </summary>
        /// <param name="entityID">The Unique Identifier of an Entity object</param>
        /// <param name="entity">The Entity type of the Unique Identifier which links owns the Resources</param>
        /// <returns>A union of Resource objects and ResourceLite objects</returns>
        public List<DOResource> GetImageThumbnails(int entityID, MellelixEntity entity)
        {
            // The returned list can hold full resources and lite ones together, so callers must
            // not assume the content is loaded.
            return CurrentBRStaff.GetImageThumbnails(entityID, entity);
        }

        /// <summary>
        /// Retrieves the DOResource object's Content (Image, Document) from the database and sets the values appropriately
        /// </summary>
        /// <param name="resource">The resource containing the ResourceID</param>
        /// <returns></returns>
        public DOResource GetResource(DOResource resource)
        {
            // Pass a resource that carries its ResourceID. The content comes back on the returned
            // object.
            return CurrentBRStaff.GetResource(resource);
        }

        /// <summary>
        /// Physically deletes the row identified by the DOResource (Image, Document or ImageThumbnail) from the database
        /// </summary>
        /// <param name="resource">The resource containing the ResourceID</param>
        public void PurgeResource(DOResource resource)
        {
            CurrentBRStaff.PurgeResource(resource);
        }

        /// <summary>
        /// Returns a union of Resource objects and stripped down Resource objects (DOResourceLite objects) 
        /// containing Document information.
        /// </summary>
        /// <param name="entityID">The Unique Identifier of an Entity object</param>
        /// <param name="entity">The Entity type of the Unique Identifier which links owns the Resources</param>
        /// <returns>A union of Resource objects and ResourceLite objects</returns>
        public List<DOResource> GetDocuments(int entityID, MellelixEntity entity)
        {
            return CurrentBRStaff.GetDocuments(entityID, entity);
        }

        #endregion


        public bool IsStaffCodeUnique(string staffCode)
        {
            return CurrentBRStaff.IsStaffCodeUnique(staffCode);
        }

        /// <summary>
        /// shallow is passed through unchanged and controls how much of the record is copied.
        /// </summary>
        public DOStaffMember DuplicateStaffMemberByCode(string staffCode, bool shallow)
        {
            return CurrentBRStaff.DuplicateStaffMemberByCode(staffCode, shallow);
        }

        /// <summary>
        /// Identifies the staff member by code, not by ID.
        /// </summary>
        public void PurgeStaffMember(String staffCode)
        {
            CurrentBRStaff.PurgeStaffMember(staffCode);
        }

        /// <summary>
        /// The public name differs from the business call it forwards to: it returns the result of
        /// GetAssignedToStaffResult.
        /// </summary>
        public List<DOStaffResult> GetAllStaffResult()
        {
            return CurrentBRStaff.GetAssignedToStaffResult();
        }        

        #region IBFBase Members

        public void Ping()
        {
            CurrentBRStaff.Ping();
        }

        #endregion

        public DOStaffEmergencyContact CreateStaffEmergencyContact(int staffMemberID)
        {
            return CurrentBRStaff.CreateStaffEmergencyContact(staffMemberID);
        }

        public List<DOStaffMember> GetStaffMembersWithUsers(bool includeInactive)
        {
            return CurrentBRStaff.GetStaffMembersWithUsers(includeInactive);
        }

        #region StaffGroup Management

        /// <summary>
        /// Gets a list of all staff members in a group.
        /// </summary>
        /// <param name="groupID">The unique identifier of a group.</param>
        /// <returns></returns>
        public List<DOStaffMember> GetStaffMembersByGroupID(int groupID)
        {
            return CurrentBRStaff.GetStaffMembersByGroupID(groupID);
        }

        /// <summary>
        /// Gets a list of all staff members not in a group.
        /// </summary>
        /// <param name="securityGroupID">The unique identifier of a group.</param>
        /// <returns></returns>
        public List<DOStaffMember> GetAvailableStaffMembersByGroupID(int securityGroupID)
        {
            return CurrentBRStaff.GetAvailableStaffMembersByGroupID(securityGroupID);
        }


        #endregion



        /// <summary>
        /// Same as DuplicateStaffMemberByCode but looks the staff member up by ID.
        /// </summary>
        public DOStaffMember DuplicateStaffMemberByID(int staffMemberID, bool shallow)
        {
            return CurrentBRStaff.DuplicateStaffMemberByID(staffMemberID, shallow);
        }
    }
}
