/*
 * Maps an XML document of command interfaces. Root holds InterFace elements, and each has title,
 * command and regex attributes plus a flat run of Item children. Each Item describes one value to
 * pull from a reply through its key, regex, text, unit, translate and datatype attributes.
 * Str_Value holds the parsed result for display and is the only property here that raises change
 * notifications.
 */
using RT12100BatteryVIew.Command_Property;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace RT12100BatteryVIew.Model.ConfigFIles.InterfaceClass
{
    [XmlRootAttribute(ElementName = "InterFace")]
    public class InterFaceClass
    {
        string str_title;
        string str_command;
        string str_regex;

        /// <summary>
        /// 按钮标题
        /// </summary>
        [XmlAttribute("title")]
        public string Str_Title
        {
            get { return str_title; }
            set { str_title = value; }
        }

        [XmlAttribute("command")]
        public string Str_Command
        {
            get { return str_command; }
            set { str_command = value; }
        }

        /// <summary>
        /// 返回串口结果验证
        /// </summary>
        [XmlAttribute("regex")]
        public string Str_Regex
        {
            get { return str_regex; }
            set { str_regex = value; }
        }

        /// <summary>
        /// 指令子项
        /// </summary>
        private ObservableCollection<ItemClass> item_list;
         
        /// <summary>
        /// Putting XmlElement on the collection places the Item elements directly inside InterFace
        /// with no wrapper element. InterFace elements sit under Root the same way.
        /// </summary>
        [XmlElementAttribute(ElementName = "Item")]
        public ObservableCollection<ItemClass> Item_List
        {
            get { return this.item_list; }
            set { this.item_list = value; }
        }

     }


    /// <summary>
    /// 指令子项
    /// </summary>
    [XmlRootAttribute(ElementName = "Item")]
    public class ItemClass : PropertyBase
    {
        private string str_value;
        [XmlAttribute("key")]
        public string Str_Key { get; set; }

        [XmlAttribute("regex")]
        public string Str_Regex { get; set; }

        [XmlAttribute("text")]
        public string Str_Text { get; set; }

        public string Str_Value
        {
            get { return this.str_value; }
            // This public property has no Xml attribute, so it is serialized as a child element
            // named Str_Value rather than as an attribute.
            set { this.str_value = value; this.PropertyChanged_Method(nameof(Str_Value)); }
        }

        [XmlAttribute("unit")]
        public string Str_Unit { get; set; }

        [XmlAttribute("translate")]
        public string Str_Tranlate { get; set; }

        /// <summary>
        /// 如果解析项需要先转换，就加上这个属性  string
        /// </summary>
        [XmlAttribute("datatype")]
        public string Str_Datatype { get; set; }
    }

    [XmlRootAttribute(ElementName = "Root")]
    public class RootClass
    {
        private ObservableCollection<InterFaceClass> interfaceclass_list;

        [XmlElementAttribute(ElementName = "InterFace")]
        public ObservableCollection<InterFaceClass> InterFaceClass_List
        {
            get { return this.interfaceclass_list; }
            set { this.interfaceclass_list = value; }
        }
    }
}
