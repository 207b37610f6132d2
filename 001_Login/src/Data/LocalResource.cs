/*
 * Serves values from Resource.xaml in this assembly, loaded once by the static constructor into a
 * shared ResourceDictionary. ProvideValue falls back to the key itself when the key is absent,
 * while FindResource indexes the dictionary directly.
 */
using System;
using System.Windows;
using System.Windows.Markup;

namespace Login.Data
{
    /// <summary>
    /// 本地资源RESOURCE
    /// </summary>
    public class LocalResource : MarkupExtension
    {
        private string _key;
        private static ResourceDictionary _resource;

        static LocalResource() 
        {
            _resource = new ResourceDictionary();
            _resource.Source = new Uri("pack://application:,,,/Login;component/Resource.xaml");
        }
        
        public LocalResource(string key)
        {
            _key = key;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (_resource.Contains(_key))
            {
                return _resource[_key];
            }
            // Returning the key makes a missing entry show up as its key text in the UI instead of
            // as nothing.
            return _key;
        }

        public static object FindResource(string key)
        {
            return _resource[key];
        }
    }
}
