using System.Threading;
using RT12100BatteryVIew.Command_Property;

namespace RT12100BatteryVIew.ViewModel
{
    /// <summary>
    /// Dialog overlay model. A setting step waits on WaitModel until OK or Cancel is pressed, and
    /// reads the answer from Bool_Result and the typed text from Str_Explain.
    /// </summary>
    public class VM_DialogContorl : PropertyBase
    {
        /// <summary>
        /// 弹框按钮阻塞
        /// </summary>
        public static readonly AutoResetEvent WaitModel = new AutoResetEvent(false);

        private bool is_showdialog;

        /// <summary>
        /// 是否显示弹框
        /// </summary>
        public bool Is_Showdialog
        {
            get => is_showdialog;
            set
            {
                // Showing the dialog resets WaitModel, so an OK pressed on an earlier message
                // cannot release a later prompt.
                if (value)
                {
                    WaitModel.Reset();
                }
                is_showdialog = value;
                PropertyChanged_Method(nameof(Is_Showdialog));
            }
        }

        private bool is_show_cancel;

        /// <summary>
        /// 是否显示取消按钮
        /// </summary>
        public bool Is_Show_Cancel
        {
            get => is_show_cancel;
            set
            {
                is_show_cancel = value;
                PropertyChanged_Method(nameof(Is_Show_Cancel));
            }
        }

        private int input_type;

        /// <summary>
        /// 0:只显示信息  其他:输入框
        /// </summary>
        public int Input_Type
        {
            get => input_type;
            set
            {
                input_type = value;
                PropertyChanged_Method(nameof(Input_Type));
            }
        }

        private int level_hint;

        /// <summary>
        /// -1:普通 0:信息 1:警告 2:错误
        /// </summary>
        public int Level_Hint
        {
            get => level_hint;
            set
            {
                level_hint = value;
                PropertyChanged_Method(nameof(Level_Hint));
            }
        }

        private string str_hint;

        /// <summary>
        /// 标题（资源键或文本）
        /// </summary>
        public string Str_Hint
        {
            get => str_hint;
            set
            {
                str_hint = value;
                PropertyChanged_Method(nameof(Str_Hint));
            }
        }

        private string str_explain;

        /// <summary>
        /// 内容（资源键、文本或输入值）
        /// </summary>
        public string Str_Explain
        {
            get => str_explain;
            set
            {
                str_explain = value;
                PropertyChanged_Method(nameof(Str_Explain));
            }
        }

        private bool bool_result;

        /// <summary>
        /// 确定:true 取消:false
        /// </summary>
        public bool Bool_Result
        {
            get => bool_result;
            set
            {
                bool_result = value;
                PropertyChanged_Method(nameof(Bool_Result));
            }
        }

        /// <summary>
        /// 确定
        /// </summary>
        public CommandClass Command_Confirm { get; set; }

        /// <summary>
        /// 取消
        /// </summary>
        public CommandClass Command_Cancel { get; set; }

        public VM_DialogContorl()
        {
            Command_Confirm = new CommandClass { Action_Execute = obj => CloseMethod(true) };
            Command_Cancel = new CommandClass { Action_Execute = obj => CloseMethod(false) };
        }

        /// <summary>
        /// 关闭弹框并释放等待
        /// </summary>
        private void CloseMethod(bool result)
        {
            Bool_Result = result;
            Is_Showdialog = false;
            WaitModel.Set();
        }
    }
}
