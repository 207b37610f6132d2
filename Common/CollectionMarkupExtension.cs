/*
 * Base for XAML markup extensions that yield a typed list. XAML calls the service-provider
 * overload, which ignores the provider and returns what the subclass's parameterless ProvideValue
 * builds.
 */
using System;
using System.Collections.Generic;
using System.Windows.Markup;

namespace Common
{
    /// <summary>
    /// 为 XAML 提供列表
    /// </summary>
    public abstract class CollectionMarkupExtension<T> : MarkupExtension
    {
        /// <summary>
        /// 是否加入"无"选项
        /// </summary>
        public bool Optional { get; set; }

        public abstract IList<T> ProvideValue();

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue();
        }
    }
}
