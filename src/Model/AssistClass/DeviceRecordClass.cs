using System.Xml.Serialization;

namespace RT12100BatteryVIew.Model.AssistClass
{
    /// <summary>
    /// 记录保存文件夹和文件命名类
    /// </summary>
    public class DeviceRecordClass
    {
        /// <summary>
        /// 产品类型
        /// </summary>
        public string Product_Str { get; set; }
        /// <summary>
        /// 产品ＳＮ
        /// </summary>
        public string Product_SN_Str { get; set; }
        /// <summary>
        /// 记录类型
        /// </summary>
        public string Record_Type { get; set; }
        /// <summary>
        /// 文件命名
        /// </summary>
        public string File_Time { get; set; }

        /// <summary>
        /// 文件夹名
        /// </summary>
        public string Directory_Str { get; set; } = "RecodLog";

        /// <summary>
        /// 获取文件名（含格式）
        /// </summary>
        /// <returns></returns>
        public string GetLogFileName()
        {
            // Produces names such as Product_SN_Type_Time.csv. Any null part becomes an empty
            // segment, leaving adjacent underscores.
            return string.Format("{0}_{1}_{2}_{3}.csv", this.Product_Str, this.Product_SN_Str, this.Record_Type, this.File_Time);
        }
    }
}
