using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace SyviDex.Common
{
    /// <summary>
    /// 实现 <see cref="INotifyPropertyChanged"/> 接口，为 MVVM 模式提供基础
    /// </summary>
    /// <remarks>
    /// 使用此类型需要在应用中引用此文件。
    /// </remarks>
    [Windows.Foundation.Metadata.WebHostHidden]
    public abstract class BindableBase : INotifyPropertyChanged
    {
        /// <summary>
        /// 与更改属性时发生的诱发<see cref="BindableBase"/>事件。
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 检查属性是否已更改，并根据需要更新其支持字段并通知屏幕。
        /// </summary>
        /// <typeparam name="T">属性的类型。</typeparam>
        /// <param name="storage">引用属性存储的支持字段。</param>
        /// <param name="value">要更改属性的值。</param>
        /// <param name="propertyName">调用方法中使用的属性的名称。
        /// 此参数是可选的，只能与编译器在调用方法中向其自动提供它
        /// 的参数一起使用。</param>
        /// <returns>如果属性值发生更改，则返回true。</returns>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // object.Equals copes with null on either side and compares by value, so assigning an
            // equal value raises nothing and binding loops stop.
            if (object.Equals(storage, value))
            {
                return false;
            }

            // The field is written before notifying, so handlers reading the property see the new
            // value.
            storage = value;
            this.OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// 通知屏幕单个属性已更改。
        /// </summary>
        /// <param name="propertyName">调用方法中使用的属性的名称。
        /// 此参数是可选的，只能与编译器在调用方法中向其自动提供它
        /// 的参数一起使用。</param>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The local copy keeps a listener that unsubscribes between the check and the call
            // from causing a null call.
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
