/*
 * Static helpers that load an XML file into a type with XmlSerializer, list COM ports from the
 * registry, convert between byte arrays and space-separated hex text, append comma-separated lines
 * to log files, and cut a file into 128-byte XMODEM frames with number, complement and checksum.
 * The methods share no state and can be called in any order. Every WriteLog overload first creates
 * the missing folder of the path and then opens the file for appending. The overloads differ in
 * what they write and in whether errors are swallowed or reach the caller. RunStatusEnum is a
 * plain list of status values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using System.Xml.Serialization;
using RT12100BatteryVIew.Model.ConfigFIles.InterfaceClass;
using System.Windows;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using System.Collections.Concurrent;

namespace RT12100BatteryVIew.Model.AssistClass
{
    public static class StaticClass
    {
        /// <summary>
        /// 反序列化XML配置文件
        /// </summary>
        /// <typeparam name="T">要反序列化的类型</typeparam>
        public static T DeserializeFile<T>(string file_path)
        {
            // Declared outside the try so that finally can close it even when deserialization
            // fails after the file was opened.
            StreamReader xmlReader = null;
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                xmlReader = new StreamReader(file_path);
                return (T)xmlSerializer.Deserialize(xmlReader);
            }
            catch (System.Exception ex)
            {
                // Any failure, such as a missing file or XML that does not match T, is only
                // printed to the console; callers get default(T), which is null for reference
                // types, and must check for it.
                Console.WriteLine(ex.Message);
                return default(T);
            }
            finally
            {
                if (xmlReader != null)
                {
                    xmlReader.Close();
                }
            }
        }
        /// <summary>
        /// 获取系统的串口信号列表
        /// </summary>
        public static List<string> GetPortNames()
        {
            List<string> port_list = new List<string>();

            //-----检查Windows注册表Hardware\DeviceMap\SerialComm---
            RegistryKey keyCom = Registry.LocalMachine.OpenSubKey("Hardware\\DeviceMap\\SerialComm");
            // If the key is absent the list comes back empty; otherwise each value's data, a port
            // name such as COM3, is added in registry order.
            if (keyCom != null)
            {
                foreach (string sName in keyCom.GetValueNames())
                {
                    string seri_str = (string)keyCom.GetValue(sName);
                    port_list.Add(seri_str);
                }
                keyCom.Close();
            }
            return port_list;
        }

        public static List<string> GetBaudRate()
        {
            // A new list is built on each call, with 115200 first.
            return new List<string>() { "115200", "9600" };
        }
        /// <summary>
        /// 字节数组转成对应hex形式的字符数组，以空格分隔
        /// </summary>
        public static string Byte_List_To_String(byte[] byte_list)
        {
            // For {0x0A, 0xFF} this yields "0A FF"; an empty array gives an empty string, and Trim
            // drops the final space.
            StringBuilder sb_ret = new StringBuilder();

            for (int i = 0; i < byte_list.Length; i++)
            {
                sb_ret.Append(byte_list[i].ToString("X2"));
                sb_ret.Append(" ");
            }

            return sb_ret.ToString().Trim();
        }

        public static Byte[] String_To_Byte_List(String source_str, params char[] interval_char)
        {
            // Null, empty or whitespace-only input returns null rather than an empty array.
            if (string.IsNullOrWhiteSpace(source_str))
            {
                return null;
            }

            Byte[] ret_byte_list = null;
            // Empty pieces from repeated separators are dropped; if no separator chars are passed,
            // Split breaks on white space.
            String[] array = source_str.Split(interval_char, StringSplitOptions.RemoveEmptyEntries);

            if (array != null)
            {
                int len = array.Length;
                ret_byte_list = new Byte[len];
                for (int i = 0; i < len; i++)
                {
                    string tempChar = array[i].Trim();
                    //16进制的数
                    String t = tempChar.StartsWith("0x") ? tempChar.Remove(0, 2) : tempChar;
                    // Text that is not hex throws FormatException and a value above FF throws
                    // OverflowException; neither is caught here.
                    ret_byte_list[i] = Convert.ToByte(t, 16);
                }
            }
            return ret_byte_list;
        }


        public static void WriteLog(string path, List<string> item_list)
        {
            // GetDirectoryName returns an empty string for a bare file name, so the second test
            // keeps CreateDirectory from getting an empty path; such a file is written relative to
            // the working directory.
            if (!Directory.Exists(System.IO.Path.GetDirectoryName(path)) && !string.IsNullOrWhiteSpace(System.IO.Path.GetDirectoryName(path)))
            {
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            }
            try
            {
                // Append mode, so each call adds a line to an existing file.
                using (StreamWriter sw = new StreamWriter(path, true, Encoding.Default))
                {
                    //处理项中的“,”，并用“,”分隔
                    StringBuilder sb_item = new StringBuilder();
                    // An empty list leaves the builder empty, so the Remove below throws; the
                    // empty catch swallows that and any IO error, and no line is added.
                    foreach (string item in item_list)
                    {
                        // Commas in items become underscores so each item stays one field, e.g.
                        // {"a","b,c"} is written as a,b_c.
                        string tmp = item.Replace(",", "_");
                        sb_item.Append("," + tmp);
                    }
                    //删掉开头的“,”
                    sw.WriteLine(sb_item.ToString().Remove(0, 1));
                }
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// 根据传入的路径，表头文字和 DataTable，以"，"分隔，组织字符串。若路径里的文件夹不存在，则自动创建文件夹
        /// </summary>
        public static void WriteLog(string path, string infomation, DataTable dt)
        {
            if (!Directory.Exists(System.IO.Path.GetDirectoryName(path)) && !string.IsNullOrWhiteSpace(System.IO.Path.GetDirectoryName(path)))
            {
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            }
            try
            {
                using (StreamWriter sw = new StreamWriter(path, true, Encoding.Default))
                {
                    //换行符替换
                    Regex regex_obj = new Regex(@".+");
                    // The pattern ".+" matches each run of characters other than \n, so writing
                    // the matches back to back drops the line breaks and keeps the heading on one
                    // line; a \r before \n is still written because . matches it.
                    foreach (Match item in regex_obj.Matches(infomation))
                    {
                        sw.Write(item.Value);
                    }
                    // Ends the heading line; the next line holds only the column names, and no
                    // rows of dt are written.
                    sw.WriteLine("");
                    StringBuilder infor = new StringBuilder();
                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        String dc_tmp = dt.Columns[i].ColumnName;
                        if (dc_tmp.Contains(","))
                        {
                            // A name containing a comma is wrapped in double quotes so it stays
                            // one field.
                            dc_tmp = "\"" + dc_tmp + "\"";
                        }
                        infor.Append(dc_tmp).Append(",");
                    }
                    // This drops the trailing comma. With zero columns the builder is empty, so
                    // this throws after the heading is already written, and the caller gets it.
                    infor.Remove(infor.Length - 1, 1);
                    sw.WriteLine(infor.ToString());
                }
            }
            catch (System.Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// 根据传入的路径和数据, 若路径里的文件夹不存在，则自动创建文件夹
        /// </summary>
        public static void WriteLog(string path, string infomation)
        {
            if (!Directory.Exists(System.IO.Path.GetDirectoryName(path)) && !string.IsNullOrWhiteSpace(System.IO.Path.GetDirectoryName(path)))
            {
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            }
            try
            {
                using (StreamWriter sw = new StreamWriter(path, true, Encoding.Default))
                {
                    // The text is written as given, with no line break added.
                    sw.Write(infomation);
                }
            }
            catch (System.Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// 从嵌套集合提取数据添加到csv文件，用“，”分隔，自动处理一些存在“，”的问题
        /// </summary>
        public static void WriteLog(string path, ObservableCollection<ObservableCollection<string>> list_list)
        {
            if (!Directory.Exists(System.IO.Path.GetDirectoryName(path)) && !string.IsNullOrWhiteSpace(System.IO.Path.GetDirectoryName(path)))
            {
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            }
            // This one and the next have no try/catch, so IO errors reach the caller, as they do
            // from the two overloads above.
            using (StreamWriter sw = new StreamWriter(path, true, Encoding.Default))
            {
                // Each inner collection becomes one line of the file.
                foreach (ObservableCollection<string> list in list_list)
                {
                    //处理项中的“,”，并用“,”分隔
                    StringBuilder sb_item = new StringBuilder();
                    // Example: {"a","b,c"} builds ",\ta,\tb_c"; Remove drops the first comma and
                    // Trim strips the leading tab, giving "a,\tb_c". Trim also cuts tabs at the
                    // outer ends of the first and last items, and an empty inner collection makes
                    // Remove throw.
                    foreach (string item in list)
                    {
                        string tmp = item.Replace(",", "_");
                        sb_item.Append(",\t" + tmp);
                    }
                    //删掉开头的“,”
                    sw.WriteLine(sb_item.ToString().Remove(0, 1).Trim(new char[] { ',', '\t' }));
                }
            }
        }

        public static void WriteLog(string path, ObservableCollection<ItemClass> item_classes)
        {
            if (!Directory.Exists(System.IO.Path.GetDirectoryName(path)) && !string.IsNullOrWhiteSpace(System.IO.Path.GetDirectoryName(path)))
            {
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            }
            using (StreamWriter sw = new StreamWriter(path, true, Encoding.Default))
            {
                //处理项中的“,”，并用“,”分隔
                StringBuilder sb_item = new StringBuilder();
                foreach (ItemClass item in item_classes)
                {
                    // Only Str_Key of each item is written, all on one line; an empty collection
                    // makes the Remove below throw.
                    string tmp = item.Str_Key.Replace(",", "_");
                    sb_item.Append("," + tmp);
                }
                //删掉开头的“,”
                sw.WriteLine(sb_item.ToString().Remove(0, 1));
            }
        }

        public static List<XmodemFrame> FileToDataList(string path)
        {
            using (FileStream fs = File.OpenRead(path))
            {
                // The whole file is read into memory with a single Read call.
                long flen = fs.Length;
                byte[] data = new byte[flen];
                fs.Read(data, 0, data.Length);

                //分帧
                int frameCount = (int)Math.Ceiling(data.Length / 128.0);

                //所有数据帧集合
                List<XmodemFrame> lstDataFrame = new List<XmodemFrame>();
                //创建所有帧
                for (int j = 0; j < frameCount; j++)
                {
                    //要发送的数据帧信息 - 帧序号与校验
                    XmodemFrame frame = new XmodemFrame();
                    // Frame numbers start at 1 and wrap modulo 256, so the 256th frame gets number
                    // 0; the complement byte is 255 minus the number, e.g. 1 and 254.
                    int pktNum = (j + 1) % 256;
                    frame._pktNum = Convert.ToByte(pktNum);
                    frame._pktNumCp = Convert.ToByte(255 - pktNum);
                    //要发送的数据帧内容-字节数组
                    frame._pktData = new byte[128];

                    //校验和
                    int checkSum = 0;
                    for (int i = 0; i < 128; i++)
                    {
                        // Past the end of the file the frame is padded with 0x1A; in the 300-byte
                        // example the third frame holds 44 file bytes and 84 padding bytes.
                        if ((128 * j + i) < flen)
                        {
                            frame._pktData[i] = data[128 * j + i];
                        }
                        else
                        {
                            frame._pktData[i] = 0x1A;
                        }
                        // The checksum adds all 128 bytes, padding included, and keeps only the
                        // low 8 bits: a sum of 0x1F3 is stored as 0xF3.
                        checkSum += frame._pktData[i];
                    }
                    frame.chksum = Convert.ToByte(checkSum & 0x00FF);

                    //加入到集合
                    lstDataFrame.Add(frame);
                }

                // Frames are in send order; the stream is closed when the using block ends.
                return lstDataFrame;
            }
        }
    }
    /// <summary>
    /// No values are given explicitly, so NONESTATUS is 0 and each later member is one higher, up
    /// to StopRecordData at 8.
    /// </summary>
    public enum RunStatusEnum
    {
        NONESTATUS,
        MainStatus,
        ModuleStatus,
        ModuleInfo,
        DataScan,
        RecordNum,
        RecordData,
        UpdateStatus,
        StopRecordData
    } 
}
