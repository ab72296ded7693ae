/*
 * Wraps one shared serial port behind a single static instance and turns its receive events into
 * blocking request-and-reply calls. Callers get the instance, open the port, choose text or byte
 * mode through Serial_Port_Status, and set Verify_Strs or UpdateHander as that mode needs. They
 * then call a Write_Massage overload or ListenSerialPort. The receive handler fills Buffer_Str or
 * Buff_Byte and sets a static AutoResetEvent, which the sending side resets before writing and
 * then waits on with a timeout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RT12100BatteryVIew.Model
{
    /// <summary>
    /// 串口管理类
    /// </summary>
    public class SerilPortManager
    {
        public System.IO.Ports.SerialPort Serial_Port { get; set; }

        public bool? Is_Open
        {
            get { return Serial_Port?.IsOpen; }
        }

        /// <summary>
        /// When this holds any text other than "0", each text-mode chunk is also written to the log
        /// file test.txt.
        /// </summary>
        public static string Record_Return { get; set; }

        /// <summary>
        /// 阻塞串口事件
        /// </summary>
        private static System.Threading.AutoResetEvent AutoResetEvent_Traffic { get; set; }

        private static SerilPortManager Seril_PortManager { get; set; }
        /// <summary>
        /// 获取串口管理类
        /// </summary>
        /// <returns></returns>
        public static SerilPortManager GetSerilPortManager()
        {
            // The first call creates both the instance and the event. Every call resets the event,
            // which drops any signal left over from earlier data.
            if (Seril_PortManager == null)
            {
                Seril_PortManager = new SerilPortManager();
                AutoResetEvent_Traffic = new System.Threading.AutoResetEvent(false);
            }
            AutoResetEvent_Traffic.Reset();
            return Seril_PortManager;
        }

        /// <summary>
        /// 数据缓存
        /// </summary>
        public StringBuilder Buffer_Str { get; set; } = new StringBuilder();

        /// <summary>
        /// 构造函数
        /// </summary>
        private SerilPortManager()
        {
            this.Buff_Byte = new List<byte>();
        }

        /// <summary>
        /// 串口释放
        /// </summary>
        public void Dispose_Serial_Port()
        {
            // Serial_Port must exist here. Afterwards the field is null, and the next
            // Open_Serial_Port creates a new port.
            if (this.Serial_Port.IsOpen)
            {
                this.Serial_Port.Close();
            }
            this.Serial_Port.DataReceived -= Serial_Port_DataReceived;
            this.Serial_Port.Dispose();
            this.Serial_Port = null;
        }

        /// <summary>
        /// 缓存byte数组
        /// </summary>
        public List<byte> Buff_Byte { get; set; }

        /// <summary>
        /// In text mode a waiter is signalled once any of these strings appears in Buffer_Str. The
        /// list must be set before text arrives, and an empty list never signals.
        /// </summary>
        public List<string> Verify_Strs { get; set; }

        /// <summary>
        /// 串口状态
        /// </summary>
        public int Serial_Port_Status { get; set; }

        /// <summary>
        /// Called with each byte-mode chunk right after it is stored. It must be assigned before
        /// byte mode receives data, because it is invoked without a null check.
        /// </summary>
        public Action<byte[]> UpdateHander { get; set; }

        /// <summary>
        /// 串口返回数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Serial_Port_DataReceived(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {
            switch (this.Serial_Port_Status)
            {
                //文本形式
                case 0:
                    // The pause lets more of a reply arrive so that one ReadExisting collects more
                    // of it. Each event costs 100 ms as a result.
                    System.Threading.Thread.Sleep(100);
                    var r_st = this.Serial_Port.ReadExisting();
                    if (!string.IsNullOrEmpty(Record_Return) && Record_Return != "0")
                    {
                        AssistClass.StaticClass.WriteLog("test.txt", new List<string>() { r_st });
                    }
                    this.Buffer_Str.Append(r_st);
                    // Matching runs on the whole accumulated buffer, not just this chunk, so a
                    // marker split across two events is still found.
                    if (this.VerifyStr(this.Verify_Strs, this.Buffer_Str.ToString()))
                    {
                        AutoResetEvent_Traffic.Set();
                    }
                    break;
                //byte[] list  数据
                case 1:
                    // In byte mode each chunk is kept in Buff_Byte and signalled to a waiting
                    // writer before it is handed to UpdateHander.
                    var buff_len = this.Serial_Port.BytesToRead;
                    byte[] buff = new byte[buff_len];
                    this.Serial_Port.Read(buff, 0, buff_len);
                    this.Buff_Byte.AddRange(buff);
                    AutoResetEvent_Traffic.Set();
                    UpdateHander(buff);                   
                    break;
            }
        }

        /// <summary>
        /// 返回值验证
        /// </summary>
        /// <param name="v_strs"></param>
        /// <param name="r_str"></param>
        /// <returns></returns>
        bool VerifyStr(List<string> v_strs, string r_str)
        {
            // True when at least one candidate is a substring of the reply. For candidates "OK"
            // and "ERR" and the reply "AT\r\nOK\r\n", it is true because of "OK".
            return v_strs.Where(obj => r_str.Contains(obj)).Count() > 0;
        }

        /// <summary>
        /// 打开串口
        /// </summary>
        /// <param name="port_name"></param>
        /// <param name="baudrate"></param>
        /// <param name="str_error"></param>
        /// <returns></returns>
        public bool Open_Serial_Port(string port_name, int baudrate, out string str_error)
        {
            str_error = string.Empty;
            if (this.Serial_Port == null)
            {
                this.Serial_Port = new System.IO.Ports.SerialPort();
            }
            try
            {
                if (this.Serial_Port.IsOpen)
                {
                    // Closing first also unhooks the handler, so the port can be reopened with a
                    // new name or baud rate.
                    this.Close_Serial_Port(out str_error);
                }
                // The handler is removed before it is added, so a reopen after a failed open
                // does not wire it twice.
                this.Serial_Port.DataReceived -= Serial_Port_DataReceived;
                this.Serial_Port.DataReceived += Serial_Port_DataReceived;
                this.Serial_Port.PortName = port_name;
                this.Serial_Port.BaudRate = baudrate;
                this.Serial_Port.Open();

            }
            catch (Exception ex)
            {
                // On failure the error text is returned and false is reported.
                str_error = ex.Message;
                return false;
            }

            return this.Serial_Port.IsOpen;
        }

        /// <summary>
        /// 关闭串口
        /// </summary>
        /// <param name="str_error"></param>
        /// <returns></returns>
        public bool Close_Serial_Port(out string str_error)
        {
            str_error = string.Empty;
            if (this.Serial_Port == null)
            {
                return true;
            }
            if (this.Serial_Port.IsOpen)
            {
                try
                {
                    this.Serial_Port.DataReceived -= Serial_Port_DataReceived;
                    this.Serial_Port.Close();
                }
                catch (Exception ex)
                {
                    str_error = ex.Message;
                    return false;
                }
            }
            // Returns true when the port ends up closed, including when it was closed already.
            return !this.Serial_Port.IsOpen;
        }

        /// <summary>
        /// 等待串口返回的时间
        /// </summary>
        public int Time_Out { get; set; }

        /// <summary>
        /// 写入指令  返回byte数组
        /// </summary>
        /// <param name="byte_list"></param>
        /// <param name="waite_millisesecond"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public byte[] Write_Massage(byte[] byte_list, int waite_millisesecond, out string result)
        {
            // The wait runs before anything is sent, so it spaces this request from the previous
            // one rather than waiting for a reply.
            System.Threading.Thread.Sleep(waite_millisesecond);
            result = string.Empty;
            this.Buff_Byte.Clear();
            // Clearing the buffer and resetting the event before the write means only bytes
            // received after this send can end the wait.
            SerilPortManager.AutoResetEvent_Traffic.Reset();
            try
            {
                this.Serial_Port.Write(byte_list, 0, byte_list.Length);
            }
            catch (Exception ex)
            {
                result = ex.Message;
                return null;
            }
            // This waits up to Time_Out milliseconds, not waite_millisesecond, so with Time_Out
            // left at 0 it checks the event once and returns. The first byte-mode chunk sets the
            // event, so the array holds whatever had arrived by then.
            if (SerilPortManager.AutoResetEvent_Traffic.WaitOne(this.Time_Out))
            {
                return this.Buff_Byte.ToArray();
            }
            else
            {
                // Null with this text in result means a timeout, while null with an exception
                // message means the write failed.
                result = "get_return_timeout";
                return null;
            }
        }

        /// <summary>
        /// 写入指令
        /// </summary>
        /// <param name="byte_list"></param>
        /// <returns></returns>
        public bool Write_Massage(byte[] byte_list)
        {
            System.Threading.Thread.Sleep(25);
            try
            {
                this.Serial_Port.Write(byte_list, 0, byte_list.Length);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 写入指令
        /// </summary>
        /// <param name="comand_str">指令</param>
        /// <param name="waite_millisesecond">等待串口时间</param>
        /// <param name="result">返回结果</param>
        /// <returns></returns>
        public bool Write_Massage(string comand_str, int waite_millisesecond, out string result)
        {
            try
            {
                // The lock only serializes callers of this overload, so two of them cannot
                // interleave a send and its wait. The other overloads do not take the lock.
                lock (this.Serial_Port)
                {
                    System.Threading.Thread.Sleep(25);  //等待串口类发送指令
                    result = string.Empty;
                    this.Buffer_Str.Clear();
                    SerilPortManager.AutoResetEvent_Traffic.Reset();//阻塞请求指令，等待串口返回
                    try
                    {
                        this.Serial_Port.WriteLine(comand_str);
                    }
                    catch (Exception ex)
                    {
                        result = ex.Message;
                        return false;
                    }
                    // The wait ends early once the handler finds one of Verify_Strs in the buffer.
                    // The result is then the whole buffer text, including any text before and
                    // after the marker.
                    if (SerilPortManager.AutoResetEvent_Traffic.WaitOne(waite_millisesecond))
                    {
                        result = this.Buffer_Str.ToString();
                        return true;
                    }
                    else
                    {
                        result = "get_return_timeout";
                        return false;
                    }
                }
                
            }
            catch(Exception ex)
            {
                // This outer catch turns failures outside the write, such as locking on a null
                // Serial_Port, into a false return with the message.
                result= ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 监听串口事件
        /// </summary>
        /// <param name="waite_millisesecond"></param>
        /// <returns></returns>
        public string ListenSerialPort(int waite_millisesecond)
        {
            // Sends nothing. It only clears the buffer and waits for further text that contains
            // one of Verify_Strs.
            this.Buffer_Str.Clear();
            SerilPortManager.AutoResetEvent_Traffic.Reset();//阻塞请求指令，等待串口返回
            if (SerilPortManager.AutoResetEvent_Traffic.WaitOne(waite_millisesecond))
            {
                return this.Buffer_Str.ToString();
            }
            else
            {
                // On timeout the marker text itself is returned, so callers compare the return
                // value with "get_return_timeout".
                return "get_return_timeout";
            }
        }

        /// <summary>
        /// 写入指令
        /// </summary>
        /// <param name="comand_str">指令</param>
        /// <param name="result">返回结果</param>
        /// <returns></returns>
        public bool Write_Massage(string comand_str, out string result)
        {
            System.Threading.Thread.Sleep(25);  //等待串口类发送指令
            result = string.Empty;
            this.Buffer_Str.Clear();
            // Prepares the buffer and event like the waiting overload does, but returns right
            // after the write and leaves any reply in Buffer_Str.
            SerilPortManager.AutoResetEvent_Traffic.Reset();//阻塞请求指令，等待串口返回
            try
            {
                this.Serial_Port.WriteLine(comand_str);
            }
            catch(Exception ex)
            {
                result = ex.Message;
                return false;
            }
            return true;
        }

        #region CRC 校验
        /// <summary>
        /// 检验
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public bool VerifyCRC16(byte[] bytes)
        {
            // A frame shorter than 6 bytes is rejected. Otherwise every byte except the last two
            // is covered by the CRC.
            if (bytes.Length < 6)
            {
                return false;
            }
            byte[] out_check = new byte[2];
            byte[] in_bytes = new byte[bytes.Length - 2];
            Array.Copy(bytes, in_bytes, in_bytes.Length);
            byte[] check_bytes = new byte[2];
            Array.Copy(bytes, bytes.Length - 2, check_bytes, 0, 2);
            //CRC 计算处理
            ushort crc16 = 0xFFFF;
            // This is the CRC-16 with start value 0xFFFF and reflected polynomial 0xA001, as used
            // by Modbus RTU. For a first byte 0x01: 0xFFFF ^ 0x01 = 0xFFFE; its low bit is 0, so
            // the shift gives 0x7FFF; that low bit is 1, so the next step gives 0x3FFF ^ 0xA001 =
            // 0x9FFE.
            for (int i = 0; i < in_bytes.Length; i++)
            {
                crc16 = (ushort)(crc16 ^ in_bytes[i]);
                for (int j = 0; j < 8; j++)
                {
                    if ((crc16 & 0x01) == 1)
                    {
                        crc16 = (ushort)(crc16 >> 1);
                        crc16 = (ushort)(crc16 ^ 0xa001);
                    }
                    else
                    {
                        crc16 = (ushort)(crc16 >> 1);
                    }
                }
            }
            // The result is stored low byte first, so the frame must carry its CRC low byte and
            // then high byte. Both pairs are read by the same BitConverter call, so they are
            // compared byte for byte whatever the machine's byte order.
            out_check[1] = (byte)((crc16 & 0xFF00) >> 8);
            out_check[0] = (byte)(crc16 & 0xFF);
            return System.BitConverter.ToInt16(out_check, 0) == System.BitConverter.ToInt16(check_bytes, 0);
        }
        #endregion

        /// <summary>
        /// 取log检验位
        /// </summary>
        /// <param name="len"></param>
        /// <returns></returns>
        public string Get_LCHKSUM16_4G(short len)
        {
            // The check nibble is the sum of the three low nibbles of len, negated modulo 16
            // through ~x + 1. For len = 0x123 the sum is 6, the nibble is 0xA and the result is
            // "a123". For len = 0 the result is "0000".
            byte byt = (byte)(((~(((len & 0xF00) >> 8) + ((len & 0x0F0) >> 4) + (len & 0x000F)) & 0x0F) + 1) & 0x0F);
            List<byte> list = new List<byte>();
            list.Add(byt);
            // len >> 8 is not masked, so only lengths below 0x1000 give one lowercase hex digit
            // per part and a four-character result.
            list.Add((byte)(len >> 8));
            list.Add((byte)((len >> 4) & 0x0F));
            list.Add((byte)(len & 0x0F));
            StringBuilder sb = new StringBuilder();
            foreach (var item in list)
            {
                sb.Append(Convert.ToString(item, 16));
            }
            return sb.ToString();
        }
    }
}
