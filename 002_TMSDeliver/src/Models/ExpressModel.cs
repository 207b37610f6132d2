/*
 * Holds one row of express-company data as bindable properties. Each setter stores the value and
 * raises PropertyChanged with the property's name, so bound views refresh on every assignment,
 * even one that sets the same value. The numeric and date fields are nullable, so a row can be
 * built with only some columns set. The selection view model relies on this when it adds a "none"
 * row that carries only a Name. Row selection comes from the Selectable base, whose IsSelected the
 * view model reads to find ticked rows.
 */
using Common;

namespace TMS.Deliver.Models
{
    /// <summary>
    /// 【快递公司】实体
    /// </summary>
    public class ExpressModel : Selectable
    {

        /// <summary>
        /// ID
        /// </summary>
        private int? _id;
        /// <summary>
        /// Null for the placeholder "none" row that the selection list inserts, so code that reads
        /// Id must allow for null.
        /// </summary>
        public int? Id
        {
            get { return _id; }
            // The name string passed here must match the property name exactly, or bindings to Id
            // won't refresh. The same holds for every setter below.
            set { _id = value; this.RaisePropertyChanged("Id"); }
        }
        /// <summary>
        /// 编号
        /// </summary>
        private string _code;
        /// <summary>
        /// The selection list's code filter matches upper-cased keywords against Code. The Codes of
        /// ticked rows are joined with commas into that list's result, and a null Code keeps a row
        /// out of any code match.
        /// </summary>
        public string Code
        {
            get { return _code; }
            set { _code = value; this.RaisePropertyChanged("Code"); }
        }
        /// <summary>
        /// 名称
        /// </summary>
        private string _name;
        /// <summary>
        /// Name also marks the placeholder row. The selection list drops any ticked row whose Name
        /// equals the localized "none" text, placeholder or not. Its CJK keyword filter matches
        /// against Name.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; this.RaisePropertyChanged("Name"); }
        }
        /// <summary>
        /// 服务类型ID
        /// </summary>
        private int? _serviceTypeId;
        /// <summary>
        /// ServiceTypeId, SortingId and PriceListId are stored as plain nullable ids; this class
        /// doesn't load or check the rows they refer to.
        /// </summary>
        public int? ServiceTypeId
        {
            get { return _serviceTypeId; }
            set { _serviceTypeId = value; this.RaisePropertyChanged("ServiceTypeId"); }
        }
        /// <summary>
        /// 查询快递单号网址
        /// </summary>
        private string _trackingNetwork;
        public string TrackingNetwork
        {
            get { return _trackingNetwork; }
            set { _trackingNetwork = value; this.RaisePropertyChanged("TrackingNetwork"); }
        }
        /// <summary>
        /// 分拣员ID
        /// </summary>
        private int? _sortingId;
        public int? SortingId
        {
            get { return _sortingId; }
            set { _sortingId = value; this.RaisePropertyChanged("SortingId"); }
        }
        /// <summary>
        /// 价格表ID
        /// </summary>
        private int? _priceListId;
        public int? PriceListId
        {
            get { return _priceListId; }
            set { _priceListId = value; this.RaisePropertyChanged("PriceListId"); }
        }
        /// <summary>
        /// 一票多件
        /// </summary>
        private int? _multiplePieces;
        public int? MultiplePieces
        {
            get { return _multiplePieces; }
            set { _multiplePieces = value; this.RaisePropertyChanged("MultiplePieces"); }
        }
        /// <summary>
        /// 体积重方式
        /// </summary>
        private int? _volumetricMethod;
        public int? VolumetricMethod
        {
            get { return _volumetricMethod; }
            set { _volumetricMethod = value; this.RaisePropertyChanged("VolumetricMethod"); }
        }
        /// <summary>
        /// 体积重量
        /// </summary>
        private int? _volumetricWeight;
        public int? VolumetricWeight
        {
            get { return _volumetricWeight; }
            set { _volumetricWeight = value; this.RaisePropertyChanged("VolumetricWeight"); }
        }
        /// <summary>
        /// 支持站点
        /// </summary>
        private string _supportSite;
        public string SupportSite
        {
            get { return _supportSite; }
            set { _supportSite = value; this.RaisePropertyChanged("SupportSite"); }
        }
        /// <summary>
        /// 发布
        /// </summary>
        private int? _published;
        public int? Published
        {
            get { return _published; }
            set { _published = value; this.RaisePropertyChanged("Published"); }
        }
        /// <summary>
        /// 打印提货单
        /// </summary>
        private int? _printPick;
        public int? PrintPick
        {
            get { return _printPick; }
            set { _printPick = value; this.RaisePropertyChanged("PrintPick"); }
        }
        /// <summary>
        /// 编号
        /// </summary>
        private int? _position;
        /// <summary>
        /// The selection list's default query has no ORDER BY, so rows there are not sorted by
        /// Position.
        /// </summary>
        public int? Position
        {
            get { return _position; }
            set { _position = value; this.RaisePropertyChanged("Position"); }
        }
        /// <summary>
        /// 状态
        /// </summary>
        private int? _status;
        /// <summary>
        /// Stored as the raw integer with no validation, so any int or null is accepted.
        /// </summary>
        public int? Status
        {
            get { return _status; }
            set { _status = value; this.RaisePropertyChanged("Status"); }
        }
        /// <summary>
        /// 备注
        /// </summary>
        private string _memo;
        public string Memo
        {
            get { return _memo; }
            set { _memo = value; this.RaisePropertyChanged("Memo"); }
        }
        /// <summary>
        /// 创建人
        /// </summary>
        private string _createUser;
        public string CreateUser
        {
            get { return _createUser; }
            set { _createUser = value; this.RaisePropertyChanged("CreateUser"); }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        private System.DateTime? _createDate;
        /// <summary>
        /// CreateDate and ModifyDate are nullable, so a row with no audit times holds null rather
        /// than DateTime.MinValue.
        /// </summary>
        public System.DateTime? CreateDate
        {
            get { return _createDate; }
            set { _createDate = value; this.RaisePropertyChanged("CreateDate"); }
        }
        /// <summary>
        /// 修改人
        /// </summary>
        private string _modifyUser;
        public string ModifyUser
        {
            get { return _modifyUser; }
            set { _modifyUser = value; this.RaisePropertyChanged("ModifyUser"); }
        }
        /// <summary>
        /// 修改时间
        /// </summary>
        private System.DateTime? _modifyDate;
        public System.DateTime? ModifyDate
        {
            get { return _modifyDate; }
            set { _modifyDate = value; this.RaisePropertyChanged("ModifyDate"); }
        }

    }
}
