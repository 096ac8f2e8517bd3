/*
 * Carries report definitions with their parameters, per-user run statistics, custom and favourite
 * report entries, and a simple title-and-lines result, all as DOBase property bags. DOReport nests
 * its parameter list, and each parameter points back by ReportID and is also keyed by UserID and
 * ParameterSetID.
 */
using System;
using System.Collections.Generic;
using Mellelix.CommonUtilities;

namespace Mellelix.DataObjects.Reporting
{
    public class DOReport : DOBase
    {
        public int ReportID { get; set; }
        public string FileName { get; set; }
        public string Name { get; set; }
        public ReportType Type { get; set; }
        public string Sql { get; set; }
        public List<DOReportParameter> Parameters { get; set; }
    }

    public class DOReportParameter : DOBase
    {
        public int ReportParameterID { get; set; }
        public int ReportID { get; set; }
        public int UserID { get; set; }
        public int ParameterSetID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Parameter values are stored as strings whatever their type, so readers convert them.
        /// </summary>
        public string Value { get; set; }
    }

    public class DOUserReportDetail : DOBase
    {
        public int UserReportDetailID { get; set; }
        public int UserID { get; set; }
        public int ReportID { get; set; }
        public DateTime LastRun { get; set; }
        public int RunCount { get; set; }
        public string TaxName { get; set; }
    }

    public class DOCustomReport : DOBase
    {
        public string FileName { get; set; }
        public string Name { get; set; }
        public bool IsCommon { get; set; }
    }

    public class DOReportFavouriteContext : DOBase
    {
        public int ReportID { get; set; }
        public string Name { get; set; }
        public DateTime LastRun { get; set; }
    }

    public class DOReportDto : DOBase
    {
        public string Title { get; set; }
        /// <summary>
        /// Null until assigned; the strings keep their order as lines.
        /// </summary>
        public List<string> Lines { get; set; }
    }
}
