/*
 * Wraps two delegates as a WPF ICommand: CanExecute asks Fun_CanExecute and defaults to true when
 * it is unset, and Execute runs Action_Execute.
 */
using System;
using System.Windows.Input;

namespace RT12100BatteryVIew.Command_Property
{
    public class CommandClass : ICommand
    {
        public event EventHandler CanExecuteChanged
        {
            //解决按钮控件中ICommandSource的CanExecute属性不更新问题
            add
            {
                // Handlers join CommandManager.RequerySuggested only if Fun_CanExecute is already
                // set when they subscribe, so assign it before the command is bound or the source
                // will not re-query.
                if (this.Fun_CanExecute != null)
                    CommandManager.RequerySuggested += value;
            }
            remove
            {
                if (this.Fun_CanExecute != null)
                    CommandManager.RequerySuggested -= value;
            }
        }

        public CommandClass()
        {

        }


        public bool CanExecute(object parameter)
        {
            //如果未指定Fun_CanExecute委托方法，则默认执行Execute（）前，允许执行
            if (this.Fun_CanExecute == null)
                return true;
            return Fun_CanExecute(parameter);
        }

        public void Execute(object parameter)
        {
            // With no Action_Execute assigned the call does nothing.
            if (this.Action_Execute != null)
                this.Action_Execute(parameter);
        }

        /// <summary>
        /// 执行前，委托触发的方法
        /// </summary>
        public Func<object, bool> Fun_CanExecute { get; set; }

        /// <summary>
        /// 执行的委托方法
        /// </summary>
        public Action<object> Action_Execute { get; set; }
    }
}
