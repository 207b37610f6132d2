/*
 * View model that exports a DataTable to an .xlsx file. ExportCommand runs Export, which asks for
 * a file name starting from Name. It then writes one sheet row per table row, using Columns to
 * pick each field and name its header. DataSouce and Columns must be set before the command runs.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Win32;
using MiniExcelLibs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Common.Export
{
    /// <summary>
    /// 导出 Excel
    /// </summary>
    public class ExportViewModel : NotificationObject
    {
        public DataTable DataSouce { get; set; }

        public List<ExcelGridTextColumn> Columns { get; set; }

        private string _name;

        public string Name
        {
            get { return _name; }
            set { _name = value; RaisePropertyChanged("Name"); }
        }

        public DelegateCommand ExportCommand { get; private set; }

        public ExportViewModel()
        {
            ExportCommand = new DelegateCommand(Export);
        }

        public void Export()
        {
            var dialog = new SaveFileDialog { Filter = "Excel|*.xlsx", FileName = Name };
            // Cancelling or closing the dialog gives null from ShowDialog, which also ends the
            // export here.
            if (dialog.ShowDialog() != true)
            {
                return;
            }
            // Each row becomes a dictionary from header to value, with DBNull turned into null so
            // the cell stays blank. Two columns with the same header make ToDictionary throw.
            var rows = DataSouce.Rows.Cast<DataRow>()
                .Select(row => Columns.ToDictionary(c => c.Header, c => row[c.Field] == DBNull.Value ? null : row[c.Field]))
                .ToList();
            // Overwriting is allowed because the file was already chosen in the save dialog.
            MiniExcel.SaveAs(dialog.FileName, rows, overwriteFile: true);
        }
    }
}
