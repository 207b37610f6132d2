/*
 * Base for list items with a checkbox state. Setting IsSelected raises PropertyChanged even when
 * the value is unchanged.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace Common
{
    /// <summary>
    /// 可勾选项
    /// </summary>
    public class Selectable : NotificationObject
    {
        private bool _isSelected;

        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; RaisePropertyChanged("IsSelected"); }
        }
    }
}
