/*
 * An immutable pair of an Excel column header and the DataTable column name that ExportViewModel
 * reads for that header.
 */
namespace Common.Export
{
    /// <summary>
    /// 导出列：表头与字段名
    /// </summary>
    public class ExcelGridTextColumn
    {
        public ExcelGridTextColumn(string header, string field)
        {
            Header = header;
            Field = field;
        }

        public string Header { get; }

        public string Field { get; }
    }
}
