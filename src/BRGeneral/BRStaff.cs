using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Mail;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Common;
using Mellelix.DataObjects.Customers;
using Mellelix.DataObjects.Financials;
using Mellelix.DataObjects.FixedAsset;
using Mellelix.DataObjects.ImportExport;
using Mellelix.DataObjects.Interfaces;
using Mellelix.DataObjects.Products;
using Mellelix.DataObjects.Reporting;
using Mellelix.DataObjects.Staff;
using Mellelix.DataObjects.Transient;
using NHibernate;

namespace Mellelix.BRGeneral
{
    public class BRStaff : BRBase
    {
        public DOResource CreateResource(ResourceType type, MellelixEntity entity)
        {
            throw new NotImplementedException();
        }

        public DOStaffEmergencyContact CreateStaffEmergencyContact(int staffMemberID)
        {
            throw new NotImplementedException();
        }

        public DOStaffMember CreateStaffMember()
        {
            throw new NotImplementedException();
        }

        public DOStaffMemberBudget CreateStaffMemberBudget(DateTime financialYear, int staffMemberID)
        {
            throw new NotImplementedException();
        }

        public DOStaffMember DuplicateStaffMemberByCode(string staffCode, bool shallow)
        {
            throw new NotImplementedException();
        }

        public DOStaffMember DuplicateStaffMemberByID(int staffMemberID, bool shallow)
        {
            throw new NotImplementedException();
        }

        public List<DOStaffResult> GetAssignedToStaffResult()
        {
            throw new NotImplementedException();
        }

        public List<DOStaffMember> GetAvailableStaffMembersByGroupID(int securityGroupID)
        {
            throw new NotImplementedException();
        }

        public List<DOResource> GetDocuments(int entityID, MellelixEntity entity)
        {
            throw new NotImplementedException();
        }

        public List<DOResource> GetImageThumbnails(int entityID, MellelixEntity entity)
        {
            throw new NotImplementedException();
        }

        public DOResource GetResource(DOResource resource)
        {
            throw new NotImplementedException();
        }

        public DOStaffMember GetStaffMember(int id)
        {
            throw new NotImplementedException();
        }

        public DOStaffMemberBudget GetStaffMemberBudget(DateTime financialYear, int staffMemberID)
        {
            throw new NotImplementedException();
        }

        public DOStaffMember GetStaffMemberByCode(string staffCode)
        {
            throw new NotImplementedException();
        }

        public DOStaffMember GetStaffMemberByUserIDLite(int userID)
        {
            throw new NotImplementedException();
        }

        public List<DOStaffMember> GetStaffMembersByGroupID(int groupID)
        {
            throw new NotImplementedException();
        }

        public List<DOStaffMember> GetStaffMembersWithUsers(bool includeInactive)
        {
            throw new NotImplementedException();
        }

        public bool IsStaffCodeUnique(string staffCode)
        {
            throw new NotImplementedException();
        }

        public void PurgeResource(DOResource resource)
        {
            throw new NotImplementedException();
        }

        public void PurgeStaffMember(String staffCode)
        {
            throw new NotImplementedException();
        }

        public DOResource SaveResource(DOResource resource)
        {
            throw new NotImplementedException();
        }

        public DOStaffMember SaveStaffMember(DOStaffMember staffMember)
        {
            throw new NotImplementedException();
        }

        public void SaveStaffMemberBudget(DOStaffMemberBudget budget)
        {
            throw new NotImplementedException();
        }

        public List<DOStaffResult> SearchStaffMembers(bool includeActive, bool includeInactive)
        {
            throw new NotImplementedException();
        }
    }
}
