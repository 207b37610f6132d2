/*
 * Backs a WPF screen that searches orders in an Oracle database, lets the user pick carriers,
 * sends pickup-code SMS requests for ticked rows and exports the grid to Excel. Query turns the
 * bound filter properties into extra WHERE text and a positional parameter list, inserts it into
 * BaseSql, wraps it for paging with SqlUtils.ConvertSql and runs it on a BackgroundWorker, which
 * then replaces DataTable. SendDeliveryCode and Export both read that same DataTable, so a query
 * has to fill it before either can do anything. Express fills ExpressCode and ExpressName, which
 * Query later reads as a carrier filter.
 */
using Common.Export;
using Common.Models;
using Common.Utils;
using Common.Views;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using TMS.Deliver.Data;
using TMS.Deliver.Include;
using static TMS.Deliver.Include.DataAccess;
using TMS.Deliver.Models;
using TMS.Deliver.Views.WIN;

namespace TMS.Deliver.ViewModels
{
    /// <summary>
    /// View model for the pickup-code screen; every bindable property raises PropertyChanged with
    /// its own name so the view's bindings refresh when code assigns it.
    /// </summary>
    public class SendTakeACodeViewModel : NotificationObject
    {
        /// <summary>
        /// Kept as text and starting at "0", so a binding shows zero before any value is assigned.
        /// </summary>
        private string _totalFee = "0";

        public string TotalFee
        {
            get { return _totalFee; }
            set { _totalFee = value; RaisePropertyChanged("TotalFee"); }
        }

        private string _totalWeight = "0";

        public string TotalWeight
        {
            get { return _totalWeight; }
            set { _totalWeight = value; RaisePropertyChanged("TotalWeight"); }
        }

        /// <summary>
        /// The string argument chooses the paging mode read by Query: "1" starts again from the
        /// first window, "2" moves to the next one, and any other value reruns the current window.
        /// </summary>
        public DelegateCommand<string> QueryCommand { get; private set; }
        public DelegateCommand ExpressCommand { get; private set; }
        public DelegateCommand SendDeliveryCodeCommand { get; private set; }
        public DelegateCommand ExportCommand { get; private set; }
        /// <summary>
        /// Built once in the constructor; its single {0} slot takes the filter text that Query
        /// assembles.
        /// </summary>
        private string BaseSql;
        /// <summary>
        /// Holds the comma-separated carrier codes returned by the selection dialog; Query splits
        /// it on commas to build the carrier IN list.
        /// </summary>
        private string _expressCode;

        public string ExpressCode
        {
            get { return _expressCode; }
            set { _expressCode = value; RaisePropertyChanged("ExpressCode"); }
        }
        private string _expressName;

        public string ExpressName
        {
            get { return _expressName; }
            set { _expressName = value; RaisePropertyChanged("ExpressName"); }
        }

        /// <summary>
        /// Bindable list of carrier models for the view.
        /// </summary>
        private IList<ExpressModel> _dataExpressModel;

        public IList<ExpressModel> DataExpressModel
        {
            get { return _dataExpressModel; }
            set { _dataExpressModel = value; RaisePropertyChanged("DataExpressModel"); }
        }

        /// <summary>
        /// Status choices for the filter; Query reads each entry's IsSelected and Value.
        /// </summary>
        private IList<IntEntry> _dataStatus;

        public IList<IntEntry> DataStatus
        {
            get { return _dataStatus; }
            set { _dataStatus = value; RaisePropertyChanged("DataStatus"); }
        }

        /// <summary>
        /// Total number of records, bound to the view.
        /// </summary>
        private int _totalCount;
        /// <summary>
        /// 总记录数
        /// </summary>
        public int TotalCount
        {
            get { return _totalCount; }
            set { _totalCount = value; RaisePropertyChanged("TotalCount"); }
        }
        private string _outSite;
        /// <summary>
        /// 内部检查站
        /// </summary>
        public string OutSite
        {
            get { return _outSite; }
            set { _outSite = value; RaisePropertyChanged("OutSite"); }
        }
        private string _inSite;
        /// <summary>
        /// 入境口岸
        /// </summary>
        public string InSite
        {
            get { return _inSite; }
            set { _inSite = value; RaisePropertyChanged("InSite"); }
        }

        private bool _isDisplayM;
        /// <summary>
        /// 是否开启脱敏
        /// </summary>
        public bool IsDisplayM
        {
            get { return _isDisplayM; }
            set { _isDisplayM = value; RaisePropertyChanged("IsDisplayM"); }
        }

        private string _orderAuth;
        /// <summary>
        /// 修改角色
        /// </summary>
        public string OrderAuth
        {
            get { return _orderAuth; }
            set { _orderAuth = value; RaisePropertyChanged("OrderAuth"); }
        }

        private string _orderDelete;
        /// <summary>
        /// 删除角色
        /// </summary>
        public string OrderDelete
        {
            get { return _orderDelete; }
            set { _orderDelete = value; RaisePropertyChanged("OrderDelete"); }
        }
        private bool _isLoading;

        public bool IsLoading
        {
            get { return _isLoading; }
            set { _isLoading = value; RaisePropertyChanged("IsLoading"); }
        }

        private bool _isDropDownOpen;

        public bool IsDropDownOpen
        {
            get { return _isDropDownOpen; }
            set { _isDropDownOpen = value; RaisePropertyChanged("IsDropDownOpen"); }
        }

        /// <summary>
        /// Result grid; Query replaces it as a whole when a background query returns rows, and the
        /// send and export actions read it.
        /// </summary>
        private DataTable _dataTable;

        public DataTable DataTable
        {
            get { return _dataTable; }
            set { _dataTable = value; RaisePropertyChanged("DataTable"); }
        }

        private DataTable _saveData;

        /// <summary>
        /// Setting a table with at least one row also switches Visible on and notifies it; a null
        /// or empty table leaves Visible as it was.
        /// </summary>
        public DataTable SaveData
        {
            get { return _saveData; }
            set {

                // The field is stored first so the row check below looks at the new table.
                _saveData = value;
                if (_saveData!=null&&_saveData.Rows.Count>0)
                {
                    _visible = "Visible";
                    RaisePropertyChanged("Visible");
                }
                RaisePropertyChanged("SaveData"); }
        }

        /// <summary>
        /// Text form of a WPF Visibility value for binding, starting hidden as "Collapsed".
        /// </summary>
        private string _visible = "Collapsed";

        public string Visible
        {
            get { return _visible; }
            set { _visible = value; RaisePropertyChanged("Visible"); }
        }

        private DataRowView _row;

        public DataRowView Row
        {
            get { return _row; }
            set { _row = value; RaisePropertyChanged("Row"); }
        }
        private int _selectedRows;

        public int SelectedRows
        {
            get { return _selectedRows; }
            set { _selectedRows = value; RaisePropertyChanged("SelectedRows"); }
        }

        /// <summary>
        /// Public backing field next to its property; writing it directly raises no change
        /// notification.
        /// </summary>
        public int? _serviceProviderId;

        public int? ServiceProviderId
        {
            get { return _serviceProviderId; }
            set { _serviceProviderId = value; RaisePropertyChanged("ServiceProviderId"); }
        }
        public string _expressModelCode;
        /// <summary>
        /// 承运商
        /// </summary>
        public string ExpressModelCode
        {
            get { return _expressModelCode; }
            set { _expressModelCode = value; RaisePropertyChanged("ExpressModelCode"); }
        }

        public string _clientName;

        /// <summary>
        /// 发件人
        /// </summary>
        public string ClientName
        {
            get { return _clientName; }
            set { _clientName = value; RaisePropertyChanged("ClientName"); }
        }
        public int? _clientId;
        /// <summary>
        /// 企业
        /// </summary>
        public int? ClientId
        {
            get { return _clientId; }
            set { _clientId = value; RaisePropertyChanged("ClientId"); }
        }
        private decimal? _weightStart;
        /// <summary>
        /// 重量大于
        /// </summary>
        public decimal? WeightStart
        {
            get { return _weightStart; }
            set { _weightStart = value; RaisePropertyChanged("WeightStart"); }
        }
        private decimal? _weightEnd;
        /// <summary>
        /// 重量小于
        /// </summary>
        public decimal? WeightEnd
        {
            get { return _weightEnd; }
            set { _weightEnd = value; RaisePropertyChanged("WeightEnd"); }
        }
        private string _recipient;
        /// <summary>
        /// 收件人
        /// </summary>
        public string Recipient
        {
            get { return _recipient; }
            set { _recipient = value; RaisePropertyChanged("Recipient"); }
        }
        private string _recipientPostCode;

        /// <summary>
        /// 收件人邮编
        /// </summary>
        public string RecipientPostCode
        {
            get { return _recipientPostCode; }
            set { _recipientPostCode = value; RaisePropertyChanged("RecipientPostCode"); }
        }
        private string _orderCargoName;
        /// <summary>
        /// 物品名称
        /// </summary>
        public string OrderCargoName
        {
            get { return _orderCargoName; }
            set { _orderCargoName = value; RaisePropertyChanged("OrderCargoName"); }
        }
        private string _managerment;
        /// <summary>
        /// 分拣员工号
        /// </summary>
        public string Managerment
        {
            get { return _managerment; }
            set { _managerment = value; RaisePropertyChanged("Managerment"); }
        }
        private string _CustomerService1;
        /// <summary>
        /// 快投负责人
        /// </summary>
        public string CustomerService1
        {
            get { return _CustomerService1; }
            set { _CustomerService1 = value; RaisePropertyChanged("CustomerService1"); }
        }
        private int _numberType;

        /// <summary>
        /// 单据类型
        /// </summary>
        public int NumberType
        {
            get { return _numberType; }
            set { _numberType = value; RaisePropertyChanged("NumberType"); }
        }

        public string _number;
        /// <summary>
        /// 单号
        /// </summary>
        public string Number
        {
            get { return _number; }
            set { _number = value; RaisePropertyChanged("Number"); }
        }

        /// <summary>
        /// Query only checks that this is non-empty; the date filter it enables always compares
        /// against MODIFY_DATE, whatever the text says.
        /// </summary>
        public string _dateType = "操作日期";
        public string DateType
        {
            get { return _dateType; }
            set { _dateType = value; RaisePropertyChanged("DateType"); }
        }
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime? _startTime;

        public DateTime? StartTime
        {
            get { return _startTime; }
            set { _startTime = value; RaisePropertyChanged("StartTime"); }
        }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime? _endTime;

        public DateTime? EndTime
        {
            get { return _endTime; }
            set { _endTime = value; RaisePropertyChanged("EndTime"); }
        }
        public string _des = "";

        public string Des
        {
            get { return _des; }
            set { _des = value; RaisePropertyChanged("Des"); }
        }

        public int? _status;
        /// <summary>
        /// 运单状态
        /// </summary>
        public int? Status
        {
            get { return _status; }
            set { _status = value; RaisePropertyChanged("Status"); }
        }
        private Visibility _isReadOnly;
        /// <summary>
        /// 页面是不可用
        /// </summary>
        public Visibility IsReadOnly
        {
            get { return _isReadOnly; }
            set { _isReadOnly = value; RaisePropertyChanged("IsReadOnly"); }
        }
        /// <summary>
        /// Row count for the first window; Query copies it into PageArgument.RowsStart when paging
        /// restarts.
        /// </summary>
        private int _pageCount = 1000;
        /// <summary>
        /// 设置1次1000条
        /// </summary>
        public int PageCount
        {
            get { return _pageCount; }
            set
            {
                _pageCount = value; RaisePropertyChanged("PageCount");
            }
        }
        /// <summary>
        /// 分页行号
        /// </summary>
        public PageArgument PageArgument { get; set; } = new PageArgument();
        /// <summary>
        /// 构造函数
        /// </summary>
        public SendTakeACodeViewModel()
        {
            // Each command forwards straight to the method of the same role below; none has a
            // CanExecute check.
            this.QueryCommand = new DelegateCommand<string>(this.Query);
            this.ExpressCommand = new DelegateCommand(this.Express);
            this.SendDeliveryCodeCommand = new DelegateCommand(this.SendDeliveryCode);
            this.ExportCommand = new DelegateCommand(this.Export);

            // Optional = true is passed to the OrderStatus provider; Query treats a selected entry
            // whose Value is null as "no status filter".
            DataStatus = new OrderStatus()
            {
                Optional = true
            }.ProvideValue();

            // The inner select is aliased o so filters can name derived columns (out_site, code,
            // expressname) as well as order columns; "where 1=1" lets every appended filter begin
            // with "and". The goods subquery joins each cargo line as name*quantity,
            // comma-separated and ordered by alias, so two lines give text like "Shoes*2,Hat*1".
            // out_site is a correlated subquery that finds the main waybill through
            // t_main_waybill_item by the order's waybill number.
            BaseSql = @"
                            select * from ( select o.id,
                                                   o.waybill_num,
                                                   o.transfer_num,
                                                   o.customs_num,
                                                   o.scale_weight,
                                                   o.receiver_name,
                                                   o.receiver_addr,
                                                   o.receiver_city,
                                                   o.receiver_postcode,
                                                   o.receiver_province,
                                                   o.receiver_country,
                                                   o.receiver_phone,
                                                   o.receiver_sms,
                                                   o.receiver_email,
                                                   o.receiver_unit,
                                                   o.receiver_id_number,
                                                   o.receiver_tax_number,
                                                   o.status,
                                                   o.modify_date,
                                                   e.name expressname,
                                                   e.code,
                                                   a.description,
                                                   i.reason,
                                                   goods.goods_name,
                                                   goods.goods_alias,
                                                   (select m.out_site
                                                      from t_main_waybill m
                                                     where m.id in (select mi.mwb_id
                                                                      from t_main_waybill_item mi
                                                                     where mi.waybill_num = o.waybill_num)) out_site
                                              from t_order o
                                              left join t_express_model e
                                                on o.express_model_code = e.code
                                              left join t_order_abnormal a
                                                on o.waybill_num = a.waybill_num
                                              left join t_order_intercept i
                                                on o.waybill_num = i.waybill_num
 left join (SELECT order_id,
                           listagg(name || '*' || quantity, ',') within group(order by alias) goods_name,
                            listagg(alias || '*' || quantity, ',') within group(order by alias) goods_alias
                      FROM T_ORDER_CARGO oc
                     group by oc.order_id) goods
            on o.id = goods.order_id
) o where 1=1 {0}";

        }
        /// <summary>
        /// Builds the filter text in a fixed order and starts a background load. The "?"
        /// placeholders are positional, so parameterlist must receive values in exactly the order
        /// their placeholders are appended: out site, carrier codes, then statuses. Number and date
        /// filters put their values into the text itself and add no parameters.
        /// </summary>
        public void Query(string type)
        {
            try
            {
                // Accumulates the filter clauses that replace {0} in BaseSql; when empty, every
                // row of the inner select is a candidate.
                var join = "";

                //基本语句
                var parameterlist = new List<object>();

                //出境口岸
                if (!string.IsNullOrEmpty(OutSite))
                {
                    //o.out_site出境口岸
                    join += "and o.out_site = ? ";
                    // Adds the first positional parameter when an out site is set.
                    parameterlist.Add(OutSite);
                }
                //承运商
                if (!string.IsNullOrEmpty(ExpressName))
                {
                    //o.code承运商
                    var strs = ExpressCode.Split(',');
                    // The filter is switched on by ExpressName but its values come from
                    // ExpressCode; "A,B" yields two parameters and the clause "and o.code in
                    // (?,?)". Substring(1) removes the leading comma.
                    string In = "";
                    foreach (var str in strs)
                    {
                        parameterlist.Add(str);
                        In += ",?";
                    }
                    join += string.Format("and o.code in ({0}) ", In.Substring(1));
                }

                //快件状态
                if (DataStatus != null)
                {
                    // Collects the Value of every ticked status entry.
                    var ids = DataStatus.Where(i => i.IsSelected).Select(i => i.Value).ToList();
                    if (ids.Count > 0)
                    {
                        // If any ticked entry has a null Value, the whole status filter is skipped
                        // and no status parameters are added.
                        if (!ids.Contains(null))
                        {
                            var In = "";
                            foreach (var id in ids)
                            {
                                parameterlist.Add(id);
                                In += ",?";
                            }

                            if (!In.Contains(Language.Get("Lang.None")))
                            {
                                //o.Status快件状态
                                join += string.Format("and o.status in ({0}) ", In.Substring(1));
                            }
                        }
                    }
                }


                // Turns the multi-line Number box into a list of trimmed, non-blank numbers.
                var waybillNums = new List<string>();
                if (!string.IsNullOrWhiteSpace(Number))
                {
                    // Splitting on "\n" and then trimming also removes a trailing "\r", so
                    // "A1\r\n\r\nB2" yields "A1" and "B2", and the blank middle line is dropped.
                    foreach (string str in Regex.Split(Number, "\n", RegexOptions.IgnoreCase))
                    {
                        if (!str.Trim().Equals(""))
                        {
                            var waybillNum = str.Trim();

                            //快投退货运单号规则
                            var num = WaybillNumberRule.ReturnNo(waybillNum);
                            // When WaybillNumberRule.ReturnNo gives a non-empty result, that
                            // result replaces the typed number before searching; otherwise the
                            // typed text is used.
                            if (!string.IsNullOrEmpty(num))
                            {
                                waybillNum = num;
                            }

                            waybillNums.Add(waybillNum);
                        }
                    }
                }


                //运单号类型
                if (NumberType == 2)
                {
                    //转单号：o.refer_num 快单号:o.waybill_num 运单号：o.transfer_num 报关单号：o.customs_num
                    if (!string.IsNullOrWhiteSpace(Number))
                    {
                        // NumberType 2 matches a number in any of the four number columns, joined
                        // with OR; 0, 1, 3 and 4 each test a single column, and other values add
                        // no number filter.
                        join += string.Format("and ({0} or  {1}  or  {2} or  {3}) ", SqlUtils.getOracleSQLIn(waybillNums, "o .waybill_num"), SqlUtils.getOracleSQLIn(waybillNums, "o .transfer_num"), SqlUtils.getOracleSQLIn(waybillNums, "o .refer_num"), SqlUtils.getOracleSQLIn(waybillNums, "o .customs_num"));
                    }
                }
                else if (NumberType == 0)
                {
                    if (!string.IsNullOrWhiteSpace(Number))
                    {
                        join += string.Format("and ({0})", SqlUtils.getOracleSQLIn(waybillNums, "o .waybill_num"));
                    }
                }
                else if (NumberType == 1)
                {
                    if (!string.IsNullOrWhiteSpace(Number))
                    {
                        join += string.Format("and ({0}) ", SqlUtils.getOracleSQLIn(waybillNums, "o .transfer_num"));
                    }
                }
                else if (NumberType == 3)
                {
                    if (!string.IsNullOrWhiteSpace(Number))
                    {
                        join += string.Format("and ({0})", SqlUtils.getOracleSQLIn(waybillNums, "o .refer_num"));
                    }
                }
                else if (NumberType == 4)
                {
                    if (!string.IsNullOrWhiteSpace(Number))
                    {
                        join += string.Format("and ({0})", SqlUtils.getOracleSQLIn(waybillNums, "o .customs_num"));
                    }
                }
                //日期类型
                if (!string.IsNullOrEmpty(DateType))
                {

                    // Start and end are compared against the day part of MODIFY_DATE, so both
                    // bounds include their whole day.
                    if (StartTime.HasValue)
                    {
                        //开始时间
                        string startTime = StartTime.Value.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        // The date is formatted with the invariant culture so the text always
                        // matches the 'yyyy-MM-dd' mask given to TO_DATE.
                        var searchCreateDate = string.Format("{0}{1}{2}", "TO_DATE('", startTime, "','yyyy-MM-dd')");

                        join = join + string.Format(" AND trunc(o .MODIFY_DATE)>={0}", searchCreateDate);
                    }
                    if (EndTime.HasValue)
                    {
                        //结束时间
                        string endTime = EndTime.Value.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                        var searchCreateDate = string.Format("{0}{1}{2}", "TO_DATE('", endTime, "','yyyy-MM-dd')");

                        join = join + string.Format(" AND trunc(o .MODIFY_DATE)<={0}", searchCreateDate);
                    }
                }
                // Mode "1" resets the window: RowsStart becomes PageCount (1000 by default) and
                // RowsEnd becomes 0.
                if (type == "1")
                {
                    PageArgument.RowsStart = PageCount;
                    PageArgument.RowsEnd = 0;
                }

                // Mode "2" moves the window forward by 5000 rows from the previous RowsStart:
                // after a reset the pair (1000, 0) becomes (6000, 1000), then (11000, 6000).
                if (type == "2")
                {
                    PageArgument.RowsEnd = PageArgument.RowsStart;
                    PageArgument.RowsStart = PageArgument.RowsStart + 5000;
                }
                // The filter text fills BaseSql and the current window bounds go to
                // SqlUtils.ConvertSql; an empty result starts no query.
                var sql = SqlUtils.ConvertSql(string.Format(BaseSql, join), PageArgument.RowsStart, PageArgument.RowsEnd);

                if (!string.IsNullOrEmpty(sql))
                {
                    // The query runs on a BackgroundWorker, and RunWorkerCompleted assigns the
                    // result, so the screen stays responsive while the database call runs.
                    var work = new BackgroundWorker();
                    work.DoWork += (sender, e) =>
                    {
                        try
                        {
                            if (type == "1")
                            {
                                // A fresh search clears the current grid through the UI
                                // dispatcher, because DoWork runs off the UI thread.
                                Application.Current.Dispatcher.Invoke(() => DataTable?.Clear());
                            }

                            IsLoading = true;

                            // Runs the paged SQL with the positional parameters; the result
                            // becomes e.Result for the completion handler.
                            var dataTable = DataRequest.Query(sql, parameterlist.ToArray(), DataColumnUtils.IsSelectedDefaultFalse, true);
                            e.Result = dataTable;


                        }
                        catch (Exception error)
                        {
                            // On failure e.Result stays null, so the completion handler keeps the
                            // old grid and only clears IsLoading.
                            MessageBox.Show(error.Message);
                        }
                    };
                    work.RunWorkerCompleted += (sender, e) =>
                    {
                        // A null result leaves DataTable unchanged; otherwise the new page
                        // replaces the previous rows instead of adding to them.
                        var dataTable = (DataTable)e.Result;
                        if (dataTable != null)
                        {
                            DataTable = dataTable;
                        }

                        IsLoading = false;
                    };
                    work.RunWorkerAsync();
                }
            }
            catch (Exception error)
            {
                MessageBox.Show(error.Message);
            }
        }

        /// <summary>
        /// 获取承运商
        /// </summary>
        public void Express()
        {
            // Opens the carrier picker as a modal dialog; only a true dialog result copies its
            // choices back.
            ExpressModelSelectedWindow expressModelSelectedWindow = new ExpressModelSelectedWindow();
            bool? dialogResult = expressModelSelectedWindow.ShowDialog();
            if (dialogResult == true)
            {
                try
                {
                    // Both values come from the dialog's ExpressModelSelectedViewModel; a
                    // DataContext of another type makes the cast null and the access throws into
                    // the catch below.
                    ExpressCode = (expressModelSelectedWindow.DataContext as ExpressModelSelectedViewModel).ResultCode;
                    ExpressName = (expressModelSelectedWindow.DataContext as ExpressModelSelectedViewModel).ResultName;
                }
                catch (Exception error)
                {
                    MessageBox.Show(error.Message);
                }
            }
        }

        /// <summary>
        /// 发送提货码
        /// </summary>
        public void SendDeliveryCode()
        {
            try
            {
                // Each row's IsSelected value is parsed from its text, so only rows holding "True"
                // are sent; text that is not a boolean throws and ends in the catch's message box,
                // as does a DataTable that no query has filled yet.
                var dataRow = this.DataTable.AsEnumerable()
                    .Where(i => Boolean.Parse(i["IsSelected"].ToString())).ToList();

                // With no ticked rows nothing is posted and no message is shown.
                if (dataRow.Count > 0)
                {
                    List<Object> list = new List<object>();
                    foreach (var row in dataRow)
                    {
                        // Each ticked row becomes an object carrying only its ID, so two rows
                        // serialize as [{"id":12},{"id":15}].
                        var o = new
                        {
                            id = Converter.Convert<Int32>(row["ID"].ToString())
                        };
                        list.Add(o);
                    }

                    var json = JsonConvert.SerializeObject(list);

                    // Posts the id list to /order/sendSms and reads back a status plus an optional
                    // per-order list of ResultData.
                    var res = DataRequest.Post<List<ResultData>>("/order/sendSms", json, 300000, true);
                    // Only the exact text "success" counts as success; any other status is
                    // reported as a failure.
                    if (res.Status == "success")
                    {
                        Toast.Show(Language.Get("Lang.SendSuccess"));
                    }
                    else
                    {
                        var msg = string.Empty;

                        // When the server returns per-order results, each becomes an "id:msg"
                        // line; otherwise the single response Message is shown.
                        if (res.Data != null)
                        {
                            foreach (var item in res.Data)
                            {
                                msg += item.id.ToString() + ":" + item.msg + "\r\n";
                            }
                        }
                        else
                        {
                            msg = res.Message;
                        }

                        // Failure details go to a non-modal TextWindow so a long per-order list
                        // stays readable.
                        new TextWindow { Text = Language.Get("Lang.SendFaild") + "\r\n" + msg }.Show();
                    }
                }
            }
            catch (Exception error)
            {
                MessageBox.Show(error.Message);
            }
        }

        /// <summary>
        /// 批量导出Excel
        /// </summary>
        public void Export()
        {
            // Export needs at least one loaded row; with none it shows a hint and returns.
            if (DataTable == null || DataTable.Rows.Count == 0)
            {
                MessageBox.Show(Language.Get("Lang.Tips.DataRequired"));
                return;
            }

            // Each column pairs a localized header with a result field name. The names are in
            // upper case, the form Oracle gives unquoted column names, and each one comes from the
            // inner select in BaseSql.
            List<ExcelGridTextColumn> Columns = new List<ExcelGridTextColumn>();
            Columns.Add(new ExcelGridTextColumn(Language.Get("Lang.OperationDate"), "MODIFY_DATE"));
            Columns.Add(new ExcelGridTextColumn(Language.Get("Lang.State"), "STATUS"));
            Columns.Add(new ExcelGridTextColumn(Language.Get("Lang.WaybillNumber"), "WAYBILL_NUM"));
            Columns.Add(new ExcelGridTextColumn(Language.Get("Lang.TransportNumber"), "TRANSFER_NUM"));
            Columns.Add(new ExcelGridTextColumn(Language.Get("Lang.CustomsNumber"), "CUSTOMS_NUM"));
            Columns.Add(new ExcelGridTextColumn(Language.Get("Lang.ExpressModel"), "EXPRESSNAME"));
            Columns.Add(new ExcelGridTextColumn(Language.Get("Lang.Weighing"), "SCALE_WEIGHT"));
            Columns.Add(new ExcelGridTextColumn(Language.Get("Lang.ItemName"), "GOODS_NAME"));
            Columns.Add(new ExcelGridTextColumn(Language.Get("Lang.CargoAlias"), "GOODS_ALIAS"));
            Columns.Add(new ExcelGridTextColumn(Language.Get("Lang.CheckOutTheSite"), "OUT_SITE"));
            Columns.Add(new ExcelGridTextColumn(Language.Get("Lang.Recipient"), "RECEIVER_NAME"));
            Columns.Add(new ExcelGridTextColumn(Language.Get("Lang.RecipientAddress"), "RECEIVER_ADDR"));
            Columns.Add(new ExcelGridTextColumn(Language.Get("Lang.ReceivingCity"), "RECEIVER_CITY"));
            Columns.Add(new ExcelGridTextColumn(Language.Get("Lang.RecipientPostcode"), "RECEIVER_POSTCODE"));
            Columns.Add(new ExcelGridTextColumn(Language.Get("Lang.ReceivingProvinces"), "RECEIVER_PROVINCE"));
            Columns.Add(new ExcelGridTextColumn(Language.Get("Lang.ReceivingCountry"), "RECEIVER_COUNTRY"));
            Columns.Add(new ExcelGridTextColumn(Language.Get("Lang.ReceivingCall"), "RECEIVER_PHONE"));
            Columns.Add(new ExcelGridTextColumn(Language.Get("Lang.ReceivingSms"), "RECEIVER_SMS"));
            Columns.Add(new ExcelGridTextColumn(Language.Get("Lang.RecipientEmail"), "RECEIVER_EMAIL"));
            Columns.Add(new ExcelGridTextColumn(Language.Get("Lang.RecipientUnit"), "RECEIVER_UNIT"));
            Columns.Add(new ExcelGridTextColumn(Language.Get("Lang.RecipientIdNumber"), "RECEIVER_ID_NUMBER"));
            Columns.Add(new ExcelGridTextColumn(Language.Get("Lang.ProblemDescription"), "DESCRIPTION"));
            Columns.Add(new ExcelGridTextColumn(Language.Get("Lang.InterceptReason"), "REASON"));

            // The export window gets the current DataTable, the column list and a localized file
            // title through its ExportViewModel.
            Common.Export.ExportWindow export = new Common.Export.ExportWindow();
            (export.DataContext as ExportViewModel).DataSouce = DataTable;
            (export.DataContext as ExportViewModel).Columns = Columns;
            (export.DataContext as ExportViewModel).Name = Language.Get("Lang.SendDeliveryCode");

            // Show opens the export window without blocking, so the screen stays usable while it
            // is open.
            export.Show();
        }
    }
    /// <summary>
    /// One entry of the send-SMS response: the order id and its message, used to build the failure
    /// text line by line.
    /// </summary>
    public class ResultData
    {
        public Int32 id { get; set; }
        public String msg { get; set; }
    }
}
