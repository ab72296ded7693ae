/*
 * Maps a Root element that holds a flat list of Item elements. Each Item's key and value
 * attributes are read into Item_List as a pair of strings. Nothing checks keys for duplicates, so
 * repeated keys all appear in the list.
 */
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace RT12100BatteryVIew.Model.ConfigFIles.SignExplainClass
{
    [XmlRootAttribute(ElementName = "Item")]
    public class SE_ItemClass
    {
        string str_key;
        string str_value;

        [XmlAttribute("key")]
        public string Str_Key
        {
            get { return this.str_key; }
            set { this.str_key = value; }
        }

        [XmlAttribute("value")]
        public string Str_Value
        {
            get { return this.str_value; }
            set { this.str_value = value; }
        }

}

    [XmlRootAttribute(ElementName = "Root")]
    public class SE_RootClass
    {
        private ObservableCollection<SE_ItemClass> item_list;

        [XmlElementAttribute(ElementName = "Item")]
        public ObservableCollection<SE_ItemClass> Item_List
        {
            get { return this.item_list; }
            set { this.item_list = value; }
        }
    }
}
