/*
 * Plain data objects for staff records: a staff member with a list of emergency contacts, a budget
 * tied to one staff member and financial year, and a flatter result row. StaffMemberID is the key
 * that links the contact, budget and result objects back to a DOStaffMember.
 */
using System;
using System.Collections.Generic;

namespace Mellelix.DataObjects.Staff
{
    public class DOStaffMember : DOBase
    {
        public int StaffMemberID { get; set; }
        public string StaffCode { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public int UserID { get; set; }
        public int DepartmentID { get; set; }
        public int ContactDetailID { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// Holds the DOStaffEmergencyContact rows whose StaffMemberID matches this member.
        /// </summary>
        public List<DOStaffEmergencyContact> EmergencyContacts { get; set; }
    }

    public class DOStaffEmergencyContact : DOBase
    {
        public int StaffEmergencyContactID { get; set; }
        public int StaffMemberID { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Relationship { get; set; }
    }

    public class DOStaffMemberBudget : DOMonthlyBudget
    {
        public int StaffMemberBudgetID { get; set; }
        public int StaffMemberID { get; set; }
        /// <summary>
        /// Held as a full DateTime even though it names a year.
        /// </summary>
        public DateTime FinancialYear { get; set; }
    }

    /// <summary>
    /// A lighter row for lists: one Name string and a UserName instead of the member's ID links.
    /// </summary>
    public class DOStaffResult : DOBase
    {
        public int StaffMemberID { get; set; }
        public string StaffCode { get; set; }
        public string Name { get; set; }
        public string UserName { get; set; }
        public bool IsActive { get; set; }
    }
}
