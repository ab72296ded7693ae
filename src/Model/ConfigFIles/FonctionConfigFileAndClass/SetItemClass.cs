/*
 * Maps a SetItem element and its Step children. The key and text come from attributes, and each
 * Step child is read into Step_List with its type, hint, input type, command, regex and timeout
 * attributes. Str_Result and Prog_Value hold live display state and are the only properties that
 * raise change notifications.
 */
using RT12100BatteryVIew.Command_Property;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RT12100BatteryVIew.Model.ConfigFIles.FonctionConfigFileAndClass
{
    [XmlRootAttribute(ElementName = "SetItem")]
    public class SetItemClass : PropertyBase
    {
        string str_key;
        string str_text;
        string str_result;
        double prog_value;

        [XmlAttribute("key")]
        public string Str_Key
        {
            get { return this.str_key; }
            set { this.str_key = value; }
        }

        [XmlAttribute("text")]
        public string Str_Text
        {
            get { return this.str_text; }
            set { this.str_text = value; }
        }

        /// <summary>
        /// 界面显示内容
        /// </summary>
        public string Str_Result
        {
            get { return this.str_result; }
            // This public property has no Xml attribute, so XmlSerializer still handles it as a
            // child element named Str_Result. The same holds for Prog_Value.
            set { this.str_result = value; this.PropertyChanged_Method(nameof(Str_Result)); }
        }

        /// <summary>
        /// 所有配置内容集合
        /// </summary>
        [XmlElement(ElementName = "Step")]
        public List<StepClass> Step_List { get; set; }
        
        /// <summary>
        /// 进度条
        /// </summary>
        public double Prog_Value
        {
            get { return this.prog_value; }
            // Raising the notification on every set lets a bound progress bar follow each update.
            set { this.prog_value = value; this.PropertyChanged_Method(nameof(Prog_Value)); }
            
        }
    }

    /// <summary>
    /// 设置项步骤
    /// </summary>
    [XmlRootAttribute(ElementName = "Step")]
    public class StepClass
    {
        string str_type;
        string str_hint;
        string input_type;

        /// <summary>
        /// 选择类型
        /// </summary>
        [XmlAttribute("type")]
        public string Str_Type
        {
            get { return this.str_type; }
            set { this.str_type = value; }
        }

        /// <summary>
        /// Unlike the other attributes, this one keeps the spelling str_hint, so the XML must use
        /// exactly that name.
        /// </summary>
        [XmlAttribute("str_hint")]
        public string Str_Hint
        {
            get { return this.str_hint; }
            set { this.str_hint = value; }
        }

        /// <summary>
        /// 输入框类型
        /// </summary>
        [XmlAttribute("input_type")]
        public string Input_Type
        {
            get { return this.input_type; }
            set { this.input_type = value; }
        }

        /// <summary>
        /// 指令
        /// </summary>
        [XmlAttribute("command")]
        public string Str_Command { get; set; }

        /// <summary>
        /// 返回限值
        /// </summary>
        [XmlAttribute("regex")]
        public string Str_Regex { get; set; }

        /// <summary>
        /// 等待时间
        /// </summary>
        [XmlAttribute("outtime")]
        public string Str_Outtime { get; set; }
    }
}
