/*
 * Backs the pickup-code page. Query looks up an order and its delivery code by pickup code,
 * waybill number or both, and stores the returned row in Dic. ConfirmReceipt posts a status change
 * for that order to the server, then reruns Query so the page shows the new state. Both commands
 * go through Include.DataAccess.DataRequest, which the plugin's Started sets up. ConfirmReceipt
 * can act only after a Query has filled Dic.
 */
using Common.Utils;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;

namespace TMS.Deliver.ViewModels
{
    public class PickUpTheParcelViewModel : NotificationObject
    {
        /// <summary>
        /// Holds the row returned by Query, and ConfirmReceipt reads its ID, OPER_MEMO and
        /// WAYBILL_NUM entries. It is null until Query assigns it.
        /// </summary>
        private Dictionary<string, object> _dic;
        public Dictionary<string, object> Dic
        {
            get { return this._dic; }
            set
            {
                this._dic = value;
                this.RaisePropertyChanged("Dic");
            }
        }

        private string _deliveryCode;
        public string DeliveryCode
        {
            get { return this._deliveryCode; }
            set
            {
                this._deliveryCode = value;
                this.RaisePropertyChanged("DeliveryCode");
            }
        }

        private string _number;
        public string Number
        {
            get { return this._number; }
            set
            {
                this._number = value;
                this.RaisePropertyChanged("Number");
            }
        }

        public DelegateCommand QueryCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// The string parameter picks the action: "ConfirmReceipt" sends status 30, and any other
        /// value sends status 50 and requires a memo.
        /// </summary>
        public DelegateCommand<string> ConfirmReceiptCommand
        {
            get;
            private set;
        }

        public PickUpTheParcelViewModel()
        {
            this.QueryCommand = new DelegateCommand(this.Query);
            this.ConfirmReceiptCommand = new DelegateCommand<string>(this.ConfirmReceipt);
        }

        /// <summary>
        /// Filters combine with AND; with both fields empty nothing is queried and the user is asked
        /// for a pickup code.
        /// </summary>
        private void Query()
        {
            if (string.IsNullOrEmpty(this.DeliveryCode) && string.IsNullOrEmpty(this.Number))
            {
                MessageBox.Show(Include.Language.Get("Lang.Alert.Required", "Lang.PickupCode"));
                return;
            }
            try
            {
                // The "where 1=1" lets each optional filter below be appended the same way with
                // "and". The left join keeps orders that have no delivery row, but a delivery-code
                // filter then needs a matching row.
                string sql = @"
                                select 
                                       t.id,
                                       t.waybill_num,
                                       t.status,
                                       t.oper_memo,
                                       t.create_date,
                                       t.sign_date,
                                       t.memo,
                                       t.receiver_name,
                                       t.receiver_addr,
                                       t.receiver_city,
                                       t.receiver_postcode,
                                       t.receiver_province,
                                       t.receiver_country,
                                       t.receiver_phone,
                                       t.receiver_sms,
                                       t.receiver_id_number,
                                       t.receiver_tax_number,
                                       t.receiver_email,
                                       t.receiver_unit,
                                       d.delivery_code
                                  from t_order t left join  t_order_delivery d on t.id=d.order_id where 1=1 ";

                // Parameters bind to the ? placeholders by position, so they are added in the same
                // order as the conditions: delivery code first, then waybill number.
                List<string> paras = new List<string>();
                if (!string.IsNullOrEmpty(this.DeliveryCode))
                {
                    sql += " and d.delivery_code=?";
                    paras.Add(this.DeliveryCode);
                }
                if (!string.IsNullOrEmpty(this.Number))
                {
                    sql += " and t.waybill_num=?";
                    paras.Add(this.Number);
                }
                this.Dic = Include.DataAccess.DataRequest.QueryDictionary(sql, paras.ToArray(),true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void ConfirmReceipt(string type)
        {
            if (this.Dic == null)
            {
                MessageBox.Show(Include.Language.Get("Lang.QueryEmpty"));
                return;
            }
            string json = "";
            if (type == "ConfirmReceipt")
            {
                var body = new { id = Converter.Convert<int?>(this.Dic["ID"].ToString()), status = 30 };
                json = JsonConvert.SerializeObject(body);
            }
            else
            {
                var body = new { id = Converter.Convert<int?>(this.Dic["ID"].ToString()), status = 50 };
                // The memo is checked before anything is posted, so an empty OPER_MEMO ends this
                // branch without contacting the server.
                if (string.IsNullOrEmpty(this.Dic["OPER_MEMO"].ToString()))
                {
                    MessageBox.Show(Include.Language.Get("Lang.Alert.Required", "Lang.ReturnMemo"));
                    return;
                }
                json = JsonConvert.SerializeObject(body);
            }
            // The third argument, 1000 * 5 * 60, evaluates to 300000.
            Common.Result<int?> result = Include.DataAccess.DataRequest.Post<int?>("/order/pickup", json, 1000 * 5 * 60, true);
            if (result.Status == "success")
            {
                Toast.Show(Include.Language.Get("Lang.RunSuccess"));
                // Setting Number to the order's waybill makes the Query below find the same order
                // again, now also filtered by that waybill.
                this.Number = this.Dic["WAYBILL_NUM"].ToString();
            }
            else
            {
                MessageBox.Show(Include.Language.Get("Lang.RunFailed") + result.Message);
            }
            // Runs after both success and failure, so Dic is refreshed from the server either way.
            this.Query();
        }
    }
}
