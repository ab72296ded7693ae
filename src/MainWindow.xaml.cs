/*
 * Code-behind for the main window: it creates the view model as the DataContext, then forwards
 * tab, language and start-number events to that view model's commands. VM_Main depends on this
 * DataContext, so every handler reaches its command through it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using RT12100BatteryVIew.ViewModel;

namespace RT12100BatteryVIew
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            // The DataContext is set before InitializeComponent so that bindings created while the
            // XAML loads already find the view model. Setting it afterwards would leave VM_Main
            // null-cast-free but bindings initially unresolved.
            DataContext = new VM_MainWindow();
            InitializeComponent();
        }

        private VM_MainWindow VM_Main => (VM_MainWindow)DataContext;

        /// <summary>
        /// 只处理TabControl自身的切换，忽略内部ComboBox、表格冒泡上来的事件
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a routed event, so selections inside nested ComboBoxes and grids
            // also reach this handler; only an event raised by the TabControl itself has
            // OriginalSource equal to sender.
            if (e.OriginalSource == sender)
            {
                VM_Main.Command_TabSelectChanged.Execute(((TabControl)sender).SelectedIndex);
            }
        }

        /// <summary>
        /// 语言选择：0 English，1 中文，2 日本語；启动时已加载中文
        /// </summary>
        private void Language_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // WPF raises SelectionChanged while the XAML assigns the initial SelectedIndex, before
            // the window is loaded; the guard keeps that startup selection from running the
            // language command.
            if (IsLoaded)
            {
                VM_Main.Command_SelectLanguage.Execute(((ComboBox)sender).SelectedIndex);
            }
        }

        /// <summary>
        /// 起始序号改变
        /// </summary>
        private void StartNum_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // SourceUpdated is raised after the binding has written the new value to its source,
            // so the command takes no parameter.
            VM_Main.Command_StartChanged.Execute(null);
        }
    }
}
