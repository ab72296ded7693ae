/*
 * Root of an XML settings document. Each SetItem element directly under Root becomes one entry in
 * SetItemClass_List, with no wrapping list element.
 */
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace RT12100BatteryVIew.Model.ConfigFIles.FonctionConfigFileAndClass
{
    [XmlRoot(ElementName = "Root")]
    public class Fc_RootClass
    {

        private ObservableCollection<SetItemClass> setitemclass_list;

        [XmlElement(ElementName = "SetItem")]
        public ObservableCollection<SetItemClass> SetItemClass_List
        {
            get { return this.setitemclass_list; }
            set { this.setitemclass_list = value; }
        }
    }
}
