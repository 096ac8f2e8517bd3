/*
 * Describes a saved import or export routine: the routine object carries its ordered field list
 * and its named parameter values, and each child row points back through ImportExportRoutineID.
 * DataType is a plain int, while Type and FileType are enums.
 */
using System;
using System.Collections.Generic;
using Mellelix.CommonUtilities;

namespace Mellelix.DataObjects.ImportExport
{
    public class DOImportExportRoutine : DOBase
    {
        public int ImportExportRoutineID { get; set; }
        public string RoutineName { get; set; }
        public ImportExportType Type { get; set; }
        public ImportExportFileType FileType { get; set; }
        public int DataType { get; set; }
        public List<DOImportExportField> Fields { get; set; }
        public List<DOImportExportParameter> Parameters { get; set; }
    }

    public class DOImportExportField : DOBase
    {
        public int ImportExportFieldID { get; set; }
        public int ImportExportRoutineID { get; set; }
        public string FieldName { get; set; }
        /// <summary>
        /// Lets a receiver order the fields; nothing here stops two fields sharing a value.
        /// </summary>
        public int SortOrder { get; set; }
    }

    public class DOImportExportParameter : DOBase
    {
        public int ImportExportParameterID { get; set; }
        public int ImportExportRoutineID { get; set; }
        public string FieldName { get; set; }
        public string Value { get; set; }
    }
}
