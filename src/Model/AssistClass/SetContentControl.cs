/*
 * A content control with one integer dependency property, Type_Input, which defaults to 0 and can
 * be bound from templates or triggers.
 */
using System.Windows;
using System.Windows.Controls;

namespace RT12100BatteryVIew.Model.AssistClass
{
    class SetContentControl:ContentControl
    {
        public static readonly DependencyProperty Type_InputProperty =
            DependencyProperty.Register("Type_Input", typeof(int), typeof(SetContentControl), new PropertyMetadata(0));

        public int Type_Input
        {
            get { return (int)GetValue(Type_InputProperty); }
            set { SetValue(Type_InputProperty, value); }
        }
    }
}
