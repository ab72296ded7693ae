/*
 * A preset record option made of an explanation text, a command and a number. Only Record_Num
 * raises a change notification, so changing the text or command after binding does not refresh a
 * bound view.
 */
using RT12100BatteryVIew.Command_Property;
using System.Xml.Serialization;

namespace RT12100BatteryVIew.Model.AssistClass
{
    /// <summary>
    /// 记录类预设选项
    /// </summary>
    public class RecordTypeClass : PropertyBase
    {
        /// <summary>
        /// 类型解释
        /// </summary>
        public string Record_Explain { get; set; }
        /// <summary>
        /// 类型指令
        /// </summary>
        public string Record_Command { get; set; }
        /// <summary>
        /// 类型序号
        /// </summary>
        private int record_num;
        public int Record_Num
        {
            get { return this.record_num; }
            set { this.record_num = value; this.PropertyChanged_Method(nameof(Record_Num)); }
        }
    }
}
