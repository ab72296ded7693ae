/*
 * A content control that exposes three dependency properties so a template or style can bind to
 * them: a title, a value text and a read-only flag. The title and value default to an empty
 * string. The flag defaults to true, so an instance is read-only until IsReadOnly is set to false.
 */
using System.Windows;
using System.Windows.Controls;

namespace RT12100BatteryVIew.Model.AssistClass
{
    /// <summary>
    /// 通用控件
    /// </summary>
    class ParameterControl : ContentControl
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string TitleExplan
        {
            get { return (string)this.GetValue(TitleExplanProperty); }
            set { this.SetValue(TitleExplanProperty, value); }
        }

        /// <summary>
        /// The registered name must match the CLR property name so that XAML bindings to
        /// TitleExplan reach this property.
        /// </summary>
        public static readonly DependencyProperty TitleExplanProperty =
            DependencyProperty.Register("TitleExplan", typeof(string), typeof(ParameterControl), new PropertyMetadata(""));

        /// <summary>
        /// 只读
        /// </summary>
        public bool IsReadOnly
        {
            get { return (bool)this.GetValue(IsReadOnlyProperty); }
            set { this.SetValue(IsReadOnlyProperty, value); }
        }

        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(ParameterControl), new PropertyMetadata(true));

        /// <summary>
        /// 内容
        /// </summary>
        public string TitleValue
        {
            get { return (string)this.GetValue(TitleValueProperty); }
            set { this.SetValue(TitleValueProperty, value); }
        }

        public static readonly DependencyProperty TitleValueProperty =
            DependencyProperty.Register("TitleValue", typeof(string), typeof(ParameterControl), new PropertyMetadata(""));

    }
}
