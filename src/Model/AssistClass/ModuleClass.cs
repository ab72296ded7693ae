/*
 * Describes one numbered module for data binding. SetModuleNum fills in the display name, the two
 * command strings and the number, all from a zero-based index. Only Module_Name and Test_Value
 * raise change notifications, so a bound view refreshes for those two alone.
 */
using RT12100BatteryVIew.Command_Property;
using System.Windows;
using System.Xml.Serialization;

namespace RT12100BatteryVIew.Model.AssistClass
{
    public class ModuleClass : PropertyBase
    {
        private string module_name;
        private string module_command;
        private string info_command;
        private int num_model;
        private string test_value;

        /// <summary>
        /// Module1等
        /// </summary>
        public string Module_Name
        {
            get { return this.module_name; }
            set { this.module_name = value; this.PropertyChanged_Method(nameof(Module_Name)); }
        }

        /// <summary>
        /// 单个Module指令
        /// </summary>
        public string Module_Command
        {
            get { return this.module_command; }
            set { this.module_command = value; }
        }

        /// <summary>
        /// 查看Module指令
        /// </summary>
        public string Info_Command
        {
            get { return this.info_command; }
            set { this.info_command = value; }
        }

        /// <summary>
        /// Model序号
        /// </summary>
        public int Num_Model
        {
            get { return this.num_model; }
            set { this.num_model = value; }
        }

        public string Test_Value
        {
            get { return this.test_value; }
            set { this.test_value = value; this.PropertyChanged_Method(nameof(Test_Value)); }
        }


        /// <summary>
        /// 指令赋值
        /// </summary>
        /// <param name="num"></param>
        public void SetModuleNum(int num)
        {
            // The index is zero-based and the stored number is one-based. For num = 2 this gives
            // Num_Model 3 and the commands "cscd pwr 3" and "cscd info 3".
            this.Num_Model = num + 1;
            // The prefix comes from the application resource "module". If that resource is missing
            // or is not a string, the format receives null and the name is just the number, for
            // example "3".
            this.Module_Name = string.Format("{0}{1}", Application.Current.TryFindResource("module") as string, num + 1);
            this.Module_Command = string.Format("cscd pwr {0}", num + 1);
            this.Info_Command = string.Format("cscd info {0}", num + 1);
            this.Test_Value = "module";
        }
    }
}
