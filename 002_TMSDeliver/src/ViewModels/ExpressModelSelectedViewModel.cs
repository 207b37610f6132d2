/*
 * Backs a dialog for picking one or more express companies. Query loads every row from BaseSql
 * into SaveData and shows it through DataTable. Filter narrows DataTable from SaveData on a
 * background thread. OK joins the Codes and Names of ticked rows into ResultCode and ResultName,
 * then closes the window with DialogResult true; Cancel closes it with false. SaveData keeps the
 * full list so a cleared filter can restore it. Filtering selects references to the same objects,
 * so ticks made before filtering stay on the rows.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Windows;
using System.Linq;

using System.ComponentModel;
using TMS.Deliver.Include;
using TMS.Deliver.Models;
using System.Collections.Generic;


namespace TMS.Deliver.ViewModels
{
    /// <summary>
    /// 【快递公司】选择window viewmodel类
    /// </summary>
    public class ExpressModelSelectedViewModel : NotificationObject
    {
        #region command
        /// <summary>
        /// Filter事件
        /// </summary>
        public DelegateCommand FilterCommand { get; private set; }

        /// <summary>
        /// OK确定事件
        /// </summary>
        public DelegateCommand<Window> OKCommand { get; private set; }

        /// <summary>
        /// Cancel事件
        /// </summary>
        public DelegateCommand<Window> CancelCommand { get; private set; }

        /// <summary>
        /// 页面加载完毕事件
        /// </summary>
        public DelegateCommand LoadedCommand { get; private set; }

        #endregion

        #region 属性

        private string _baseSql;

        /// <summary>
        /// 运营商数据sql
        /// </summary>
        public string BaseSql
        {
            get { return _baseSql; }
            set
            {
                _baseSql = value;
                this.RaisePropertyChanged("BaseSql");
            }
        }

        private string _keyWords;

        /// <summary>
        /// 查询条件
        /// </summary>
        public string KeyWords
        {
            get { return _keyWords; }
            set
            {
                _keyWords = value;
                this.RaisePropertyChanged("KeyWords");
            }
        }

        #endregion

        #region 构造器
        /// <summary>
        /// 构造器
        /// </summary>
        public ExpressModelSelectedViewModel()
        {
            // BaseSql is still null on a new instance, so this default always applies here. A
            // caller can set BaseSql before LoadedCommand fires to load a different query.
            if (string.IsNullOrEmpty(BaseSql))
            {
                BaseSql = "select * from t_express_model";
            }

            // Each Window command receives the dialog as its parameter, which OK and Cancel use to
            // set DialogResult and close it.
            OKCommand = new DelegateCommand<Window>(OK);
            // LoadedCommand runs Query, the full load, while FilterCommand runs Filter, the
            // keyword filter.
            LoadedCommand = new DelegateCommand(Query);
            CancelCommand = new DelegateCommand<Window>(Cancel);
            FilterCommand = new DelegateCommand(Filter);
        }
        #endregion

        /// <summary>
        /// 请求所绑定window
        /// </summary>
        public Window Win { get; set; }

        /// <summary>
        /// 加载时、查询
        /// </summary>
        public void Query()
        {
            IList<ExpressModel> selectDataTable = DataAccess.DataRequest.QueryList<ExpressModel>(this.BaseSql, null);
            // The "none" row goes first and has only a Name, so its Code is null and it drops out
            // of any code filter.
            selectDataTable.Insert(0, new ExpressModel { Name = Language.Get("Lang.None") });
            //重新赋值数据集合
            DataTable = selectDataTable;
            // DataTable and SaveData start as the same list. Filtering assigns new lists to
            // DataTable only, so SaveData keeps every row.
            SaveData = selectDataTable;
        }
        /// <summary>
        /// 查询事件
        /// </summary>
        public void Filter()
        {
            // The filter runs on a worker thread, which assigns DataTable and raises
            // PropertyChanged from that thread.
            BackgroundWorker worker = new BackgroundWorker();

            worker.DoWork += (sender, e) =>
            {
                try
                {
                    // A null KeyWords throws here and the empty catch swallows it, so the list
                    // stays as it was. Whitespace alone restores the full list and skips the loop
                    // below.
                    if (string.IsNullOrWhiteSpace(KeyWords.Trim()))
                    {
                        DataTable = SaveData;
                        return;
                    }
                    // Each character reassigns DataTable, so the last character decides which
                    // filter stands. For "ab" the Codes are matched against "AB". If the last
                    // character lies in the CJK ideograph range U+4E00 to U+9FBB, Names are
                    // matched against the keywords as typed.
                    foreach (char key in KeyWords.ToCharArray())
                    {
                        if (key >= 0x4E00 && key <= 0x9FBB)
                        {
                            // A row with a null Name throws here, and the catch leaves DataTable
                            // at its last assigned value.
                            DataTable = SaveData.Where(p => p.Name.Contains(KeyWords)).ToList();
                        }
                        else
                        {
                            DataTable = SaveData.Where(p => !string.IsNullOrEmpty(p.Code) && p.Code.Contains(KeyWords.ToUpper().Trim())).ToList();
                        }
                    }
                }
                catch
                {
                }
            };
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// OK事件
        /// </summary>
        public void OK(Window window)
        {
            // With no rows ticked the user is asked to tick one; ticking only the "none" row gives
            // empty results.
            List<ExpressModel> checkedData = DataTable.Where(a => a.IsSelected).ToList();
            if (checkedData.Count > 0)
            {

                List<string> codes = new List<string>();
                List<string> names = new List<string>();
                foreach (var item in checkedData)
                {
                    // Rows whose Name is the localized "none" text are skipped. ResultCode and
                    // ResultName hold only the other ticked rows, in their DataTable order.
                    if (item.Name != Language.Get("Lang.None"))
                    {
                        codes.Add(item.Code);
                        names.Add(item.Name);
                    }
                }
                // Ticked rows with Codes A and B give "A,B"; a null Code contributes an empty
                // item.
                ResultCode = string.Join(",", codes);
                ResultName = string.Join(",", names);
                // Without a window the results are still set, but nothing is closed.
                if (window != null)
                {
                    window.DialogResult = true;
                    window.Close();
                }
            }
            else
            {
                MessageBox.Show(Language.Get("Lang.PleaseCheckTheData"));
            }
        }

        /// <summary>
        /// Cancel事件
        /// </summary>
        public void Cancel(Window window)
        {
            if (window != null)
            {
                //返回false
                window.DialogResult = false;
                window.Close();
            }
        }

        #region 数据表属性设置
        private IList<ExpressModel> _dataTable;
        /// <summary>
        /// 数据集
        /// </summary>
        public IList<ExpressModel> DataTable
        {
            get
            {
                return _dataTable;
            }
            set
            {
                _dataTable = value;
                this.RaisePropertyChanged("DataTable");
            }
        }

        private IList<ExpressModel> _saveData;
        /// <summary>
        /// 总数据集
        /// </summary>
        public IList<ExpressModel> SaveData
        {
            get
            {
                return _saveData;
            }
            set
            {
                _saveData = value;
                this.RaisePropertyChanged("SaveData");
            }
        }

        private string _resultCode;
        /// <summary>
        /// 结果code
        /// </summary>
        public string ResultCode
        {
            get { return _resultCode; }
            set
            {
                _resultCode = value;
                this.RaisePropertyChanged("ResultCode");
            }
        }

        private string _resultName;
        /// <summary>
        /// 运营商名称
        /// </summary>
        public string ResultName
        {
            get { return _resultName; }
            set
            {
                _resultName = value;
                this.RaisePropertyChanged("ResultName");
            }
        }
        #endregion

        
    }
}
