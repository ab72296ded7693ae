/*
 * Holds an empty class and a small class that keeps a date string and a time string, both set by
 * its constructor.
 */
using System.Xml.Serialization;

namespace RT12100BatteryVIew.Model.AssistClass
{
    class AnalysisClass
    {
    }

    class DateTime_Class
    {
        public string Time_YMd { get; set; }
        public string Time_Hms { get; set; }

        public DateTime_Class(string time_ymd, string time_hms)
        {
            this.Time_YMd = time_ymd;
            this.Time_Hms = time_hms;
        }
    }
}
