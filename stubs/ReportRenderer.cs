// Stand-in for the report renderer: writes a report's rows as plain text columns or as CSV.
using System.Data;
using System.IO;
using System.Linq;
using System.Text;

namespace Mellelix.Stubs
{
    public static class ReportRenderer
    {
        public static MemoryStream Render(string title, DataTable table, bool csv)
        {
            var rows = new[] { table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray() }
                .Concat(table.Rows.Cast<DataRow>().Select(r => r.ItemArray.Select(v => v?.ToString() ?? "").ToArray())).ToList();
            var text = new StringBuilder();
            if (!csv)
                text.AppendLine(title);
            foreach (var row in rows)
                text.AppendLine(csv ? string.Join(",", row.Select(v => v.Contains(",") || v.Contains("\"") ? "\"" + v.Replace("\"", "\"\"") + "\"" : v))
                    : string.Join("  ", row.Select((v, i) => v.PadRight(rows.Max(r => r[i].Length)))));
            return new MemoryStream(Encoding.UTF8.GetBytes(text.ToString()));
        }
    }
}
