/*
 * Carries a result back from a command run. It holds either a text reply together with its
 * interface definition and module, or a list of XMODEM frames, and each form also has a run
 * status. Each constructor fills only its own group of properties, so the other group stays null
 * and a reader must check which form it received.
 */
using RT12100BatteryVIew.Model.ConfigFIles.InterfaceClass;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace RT12100BatteryVIew.Model.AssistClass
{
    /// <summary>
    /// 返回Class
    /// </summary>
    public class ReturnModelClass
    {
        /// <summary>
        /// 指令三项集合
        /// </summary>
        public InterFaceClass Interface_Model { get; set; }

        /// <summary>
        /// 返回结果（文本）
        /// </summary>
        public string Str_Return { get; set; }

        /// <summary>
        /// Module集合
        /// </summary>
        public ModuleClass Module_Class { get; set; }

        /// <summary>
        /// 运行状态
        /// </summary>
        public RunStatusEnum Running_Status { get; set; }

        /// <summary>
        /// XMODEM包集合
        /// </summary>
        public List<XmodemFrame> XmodemFrameps { get; set; }

        /// <summary>
        /// 文本返回方式
        /// </summary>
        /// <param name="interface_model"></param>
        /// <param name="str_return"></param>
        /// <param name="moduleClass"></param>
        /// <param name="running_status"></param>
        public ReturnModelClass(InterFaceClass interface_model, string str_return, ModuleClass moduleClass, RunStatusEnum running_status)
        {
            this.Interface_Model = interface_model;
            this.Str_Return = str_return;
            this.Module_Class = moduleClass;
            this.Running_Status = running_status;
        }

        /// <summary>
        /// XMODEM包集合返回方式
        /// </summary>
        /// <param name="xmodemFrameps"></param>
        /// <param name="running_status"></param>
        public ReturnModelClass(List<XmodemFrame> xmodemFrameps, RunStatusEnum running_status)
        {
            this.XmodemFrameps = xmodemFrameps;
            this.Running_Status = running_status;
        }
    }

    /// <summary>
    /// XMODEM数据帧
    /// </summary>
    public struct XmodemFrame
    {
        const byte _soh = 0x01;    //固定帧头

        public byte _pktNum;       //帧序号，从0x01递加，最大0xff

        public byte _pktNumCp;     //帧序号_pktNum的补码

        public byte[] _pktData;    //实际128字节数据

        public byte chksum;        //校验和


        public byte[] Frame
        {
            get
            {
                // Builds the wire form by joining the header byte, the packet number, _pktNumCp,
                // the data and the checksum, in that order. With 128 data bytes the array is 132
                // bytes long. _pktData must be set first, because a default struct holds null
                // there and Concat throws on a null sequence.
                return (new byte[] { _soh }).Concat(new byte[] { _pktNum }).Concat(new byte[] { _pktNumCp }).Concat(_pktData).Concat(new byte[] { chksum }).ToArray();
            }
        }
    }
}
