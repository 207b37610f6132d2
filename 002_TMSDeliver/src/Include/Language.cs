using System;
using System.Reflection;
using System.Windows.Markup;
using Common;

namespace TMS.Deliver.Include
{
    /// <summary>
    /// 多语言转换类
    /// </summary>
    public class Language : MarkupExtension
    {
        /// <summary>
        /// 多语言配置文件
        /// </summary>
        static LanguageResource _languageResource = new LanguageResource(Assembly.GetExecutingAssembly());
        /// <summary>
        /// 标识
        /// </summary>
        string _key;

        /// <summary>
        /// Initializes a new instance of the <see cref="Language" /> class.
        /// </summary>
        /// <param name="key">The key.</param>
        public Language(string key)
        {
            _key = key;
        }

        /// <summary>
        /// When implemented in a derived class, returns an object that is provided as the value of the target property for this markup extension.
        /// </summary>
        /// <param name="serviceProvider">A service provider helper that can provide services for the markup extension.</param>
        /// <returns>
        /// The object value to set on the property where the extension is applied.
        /// </returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // The lookup happens once, when the XAML is loaded, so a language change later does
            // not update text that is already shown.
            return _languageResource[_key];
        }

        /// <summary>
        /// 多语言转换
        /// </summary>
        public static string Get(string key)
        {
            return _languageResource[key];
        }

        /// <summary>
        /// 多语言转换(带一个参数)
        /// </summary>
        public static string Get(string key, string arg)
        {
            // The overloads that take arguments pass them through to the resource indexer, which
            // is expected to format them into the translated text.
            return _languageResource[key, arg];
        }

        /// <summary>
        /// 多语言转换(带二个参数)
        /// </summary>
        public static string Get(string key, string arg1, string arg2)
        {
            return _languageResource[key, arg1, arg2];
        }

        /// <summary>
        /// 多语言转换(带三个参数)
        /// </summary>
        public static string Get(string key, string arg1, string arg2, string arg3)
        {
            return _languageResource[key, arg1, arg2, arg3];
        }

        /// <summary>
        /// 多语言转换(带参数)
        /// </summary>
        public string Get(string key, string[] args)
        {
            // This overload is an instance method, unlike the others, so it needs a Language
            // object to call it.
            return _languageResource[key, args];
        }
    }
}
