/*
 * Looks up values in one resource dictionary loaded from the assembly's Resource.xaml. The
 * dictionary is shared by every instance and is loaded by the first constructor call.
 */
using System;
using System.Windows;
using System.Windows.Markup;

namespace TMS.Deliver.Include
{
    /// <summary>
    /// 本地资源查找类
    /// </summary>
    public class LocalResource : MarkupExtension
    {
        /// <summary>
        /// 标识
        /// </summary>
        private string _key;

        static ResourceDictionary _resource;

        public LocalResource(string key)
        {
            _key = key;
            if (_resource == null)
            {
                _resource = new ResourceDictionary() { Source = new Uri("pack://application:,,,/TMS.Deliver;component/Resource.xaml") };
            }
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_resource.Contains(_key))
            {
                return _resource[_key];
            }
            // A missing key yields the key itself, so an unknown name shows as its own text
            // instead of failing.
            return _key;
        }

        /// <summary>
        /// Reads the shared dictionary directly, so at least one LocalResource must have been
        /// constructed first; otherwise _resource is still null.
        /// </summary>
        public static object FindResource(string key)
        {
            return _resource[key];
        }
    }
}
