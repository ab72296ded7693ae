/*
 * Drives the main window of a WPF tool that talks to a device over a serial port. Commands and
 * button clicks pick a request by replacing or editing Data_Return_Analysis; the clicks are caught
 * by a class handler on TabItem. A BackgroundWorker loop reads that request, sends the matching
 * serial command and reports the reply to the UI thread. There ProgressChanged parses the reply,
 * using regexes from the XML config files, into bound item lists, a DataTable and CSV logs. The
 * loop and the UI handler take turns through the static AutoResetEvent WaitModel: the loop resets
 * it, sends, reports, then blocks until the handler sets it. Firmware update runs through the
 * serial manager's UpdateHander callback, and Can_Tabcontrol_Changed pins the selected tab while a
 * log read, update or setting runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Win32;
using RT12100BatteryVIew.Command_Property;
using RT12100BatteryVIew.Model;
using RT12100BatteryVIew.Model.AssistClass;
using RT12100BatteryVIew.Model.ConfigFIles;
using RT12100BatteryVIew.Model.ConfigFIles.FonctionConfigFileAndClass;
using RT12100BatteryVIew.Model.ConfigFIles.InterfaceClass;
using RT12100BatteryVIew.Model.ConfigFIles.SignExplainClass;

namespace RT12100BatteryVIew.ViewModel
{
    /// <summary>
    /// Each notifying property stores its value first and then passes its own name to
    /// PropertyChanged_Method, so bindings read the new value when notified.
    /// </summary>
    public class VM_MainWindow : PropertyBase
    {
        #region 属性

        private string str_title;

        /// <summary>
        /// 标题
        /// </summary>
        public string Str_Title
        {
            get => str_title;
            set
            {
                str_title = value;
                PropertyChanged_Method(nameof(Str_Title));
            }
        }
        /// <summary>
        /// 弹框模型
        /// </summary>
        public VM_DialogContorl Vm_Dialog_Control { get; set; }
        /// <summary>
        /// 扫描端口
        /// </summary>
        public CommandClass Command_PortScan { get; set; }
        /// <summary>
        /// 打开/关闭端口
        /// </summary>
        public CommandClass Command_OperatePort { get; set; }

        /*线程*/
        /// <summary>
        /// 后台线程
        /// </summary>
        public BackgroundWorker BackgroundWorker_SendCommand { get; set; }

        /// <summary>
        /// Three delays in milliseconds that the worker loop sleeps after a send: index 0 after
        /// MainStatus, 1 after DataScan, 2 after ModuleStatus. They are filled from the speed_msm
        /// setting in InitializeViewModel_MainWIndow, with 2000 for any missing or unparsable
        /// entry.
        /// </summary>
        public int[] Speed_MSM { get; set; }


        private List<string> port_list;

        /// <summary>
        /// 端口列表
        /// </summary>
        public List<string> Port_List
        {
            get => port_list;
            set
            {
                port_list = value;
                PropertyChanged_Method(nameof(Port_List));
            }
        }

        /// <summary>
        /// True while Connect_Device_Method is opening or closing the port; it is set in
        /// Command_OperatePort and cleared at the end of the connect method, whether or not it
        /// succeeded.
        /// </summary>
        private bool is_connecting;

        public bool Is_Connecting
        {
            get => is_connecting;
            set
            {
                is_connecting = value;
                PropertyChanged_Method(nameof(Is_Connecting));
            }
        }

        /// <summary>
        /// While false, Command_TabSelectChanged pushes the selection back to
        /// Before_Tabcontrol_Selectindex. Starting a log read, an update or a function setting
        /// clears it. A finished or failed read, the end of an update and the end of
        /// ShowInputMethod set it again.
        /// </summary>
        private bool Can_Tabcontrol_Changed { get; set; } = true;

        private int tabcontrol_selectindex;
        /// <summary>
        /// tabcontrol选择索引
        /// </summary>
        public int Tabcontrol_Selectindex
        {
            get => tabcontrol_selectindex;
            set
            {
                tabcontrol_selectindex = value;
                PropertyChanged_Method(nameof(Tabcontrol_Selectindex));
            }
        }

        /// <summary>
        /// Last tab index accepted by Command_TabSelectChanged; it is used to undo a tab change
        /// made while Can_Tabcontrol_Changed is false.
        /// </summary>
        private int Before_Tabcontrol_Selectindex { get; set; }




        private string test_log;

        public string Test_Log
        {
            get => test_log;
            set
            {
                test_log = value;
                PropertyChanged_Method(nameof(Test_Log));
            }
        }



        /// <summary>
        /// View-side mode flag set by MainRunMethod and DataScanRunMethod; the worker loop does not
        /// read it and follows Data_Return_Analysis instead.
        /// </summary>
        private RunStatusEnum state_model;

        /// <summary>
        /// 状态模式
        /// </summary>
        public RunStatusEnum State_Model
        {
            get => state_model;
            set
            {
                state_model = value;
                PropertyChanged_Method(nameof(State_Model));
            }
        }

        /// <summary>
        /// 串口管理
        /// </summary>
        public SerilPortManager SerilPort_Manager { get; set; }

        /// <summary>
        /// The worker loop cancels itself as soon as this is false, so clearing it stops polling
        /// even without CancelAsync.
        /// </summary>
        private bool is_portopen;

        /// <summary>
        /// 串口是否已经打开
        /// </summary>
        public bool Is_PortOpen
        {
            get => is_portopen;
            set
            {
                is_portopen = value;
                PropertyChanged_Method(nameof(Is_PortOpen));
            }
        }

        /// <summary>
        /// Cleared by the RunWorkerCompleted handler only when the worker ended through
        /// cancellation; ModuleRunMethod sets it to true.
        /// </summary>
        private bool is_runsendcommand;

        /// <summary>
        /// 是否已经运行后台
        /// </summary>
        public bool Is_RunSendCommand
        {
            get => is_runsendcommand;
            set
            {
                is_runsendcommand = value;
                PropertyChanged_Method(nameof(Is_RunSendCommand));
            }
        }
        /// <summary>
        /// 端口名
        /// </summary>
        public string Port_Name { get; set; }

        /// <summary>
        /// 波特率
        /// </summary>
        public int Baud_Rate { get; set; }

        private string str_operatelog;

        /// <summary>
        /// 操作日志
        /// </summary>
        public string Str_Operatelog
        {
            get => str_operatelog;
            set
            {
                str_operatelog = value;
                PropertyChanged_Method(nameof(Str_Operatelog));
            }
        }
        /// <summary>
        /// BackgroundWorker_SendCommands_DoWork扫描周期
        /// </summary>
        private int scan_period = 2000;

        /// <summary>
        /// BackgroundWorker_SendCommands_DoWork扫描周期
        /// </summary>
        public int Scan_Period { get => scan_period; set => scan_period = value; }

        /// <summary>
        /// Copied into SerilPort_Manager.Time_Out once, when the worker starts, so changes made
        /// later only take effect on the next connect.
        /// </summary>
        private int time_out = 2000;

        public int Time_Out { get => time_out; set => time_out = value; }

        /*设备反馈解析模型*/
        /// <summary>
        /// 监听线程/解析线程使用
        /// </summary>
        public ReturnModelClass Data_Return_Analysis { get; set; }

        /// <summary>
        /// 系统配置模型
        /// </summary>
        public RootClass System_Root { get; set; }

        /// <summary>
        /// 标志解释
        /// </summary>
        public SE_RootClass SignExplain_Root { get; set; }

        /// <summary>
        /// 功能设定模型
        /// </summary>
        public Fc_RootClass FonctionConfig_Root { get; set; }

        /*info数据模型*/
        private List<ItemClass> ei_items;
        /// <summary>
        /// ei数据列表
        /// </summary>
        public List<ItemClass> EI_Items
        {
            get => ei_items;
            set
            {
                ei_items = value;
                PropertyChanged_Method(nameof(EI_Items));
            }
        }

        private List<ItemClass> bi_items;
        /// <summary>
        /// bi数据列表
        /// </summary>
        public List<ItemClass> BI_Items
        {
            get => bi_items;
            set
            {
                bi_items = value;
                PropertyChanged_Method(nameof(BI_Items));
            }
        }

        private List<ItemClass> ai_items;
        /// <summary>
        /// ai数据列表
        /// </summary>
        public List<ItemClass> AI_Items
        {
            get => ai_items;
            set
            {
                ai_items = value;
                PropertyChanged_Method(nameof(AI_Items));
            }
        }

        private ItemClass wi_item;
        /// <summary>
        /// wi数据列表
        /// </summary>
        public ItemClass WI_Item
        {
            get => wi_item;
            set
            {
                wi_item = value;
                PropertyChanged_Method(nameof(WI_Item));
            }
        }

        private ItemClass pi_item;
        /// <summary>
        /// pi数据列表
        /// </summary>
        public ItemClass PI_Item
        {
            get => pi_item;
            set
            {
                pi_item = value;
                PropertyChanged_Method(nameof(PI_Item));
            }
        }

        private ItemClass fi_item;
        /// <summary>
        /// fi数据列表
        /// </summary>
        public ItemClass FI_Item
        {
            get => fi_item;
            set
            {
                fi_item = value;
                PropertyChanged_Method(nameof(FI_Item));
            }
        }

        /*模组数据模型*/
        private List<ItemClass> ei_items_m;
        /// <summary>
        /// ei数据列表
        /// </summary>
        public List<ItemClass> EI_Items_M
        {
            get => ei_items_m;
            set
            {
                ei_items_m = value;
                PropertyChanged_Method(nameof(EI_Items_M));
            }
        }

        private List<ItemClass> bi_items_m;
        /// <summary>
        /// bi数据列表
        /// </summary>
        public List<ItemClass> BI_Items_M
        {
            get => bi_items_m;
            set
            {
                bi_items_m = value;
                PropertyChanged_Method(nameof(BI_Items_M));
            }
        }

        private List<ItemClass> ai_items_m;
        /// <summary>
        /// ai数据列表
        /// </summary>
        public List<ItemClass> AI_Items_M
        {
            get => ai_items_m;
            set
            {
                ai_items_m = value;
                PropertyChanged_Method(nameof(AI_Items_M));
            }
        }

        private ItemClass wi_item_m;
        /// <summary>
        /// wi数据列表
        /// </summary>
        public ItemClass WI_Item_M
        {
            get => wi_item_m;
            set
            {
                wi_item_m = value;
                PropertyChanged_Method(nameof(WI_Item_M));
            }
        }

        private ItemClass pi_item_m;
        /// <summary>
        /// pi数据列表
        /// </summary>
        public ItemClass PI_Item_M
        {
            get => pi_item_m;
            set
            {
                pi_item_m = value;
                PropertyChanged_Method(nameof(PI_Item_M));
            }
        }

        private ItemClass fi_item_m;
        /// <summary>
        /// fi数据列表
        /// </summary>
        public ItemClass FI_Item_M
        {
            get => fi_item_m;
            set
            {
                fi_item_m = value;
                PropertyChanged_Method(nameof(FI_Item_M));
            }
        }

        /// <summary>
        /// 模块信息实体
        /// </summary>
        private ObservableCollection<ItemClass> module_items_info;

        /// <summary>
        /// 模块信息实体
        /// </summary>
        public ObservableCollection<ItemClass> Module_Items_Info
        {
            get => module_items_info;
            set
            {
                module_items_info = value;
                PropertyChanged_Method(nameof(Module_Items_Info));
            }
        }

        private ObservableCollection<ItemClass> title_list;
        /// <summary>
        /// 数据信息的title解释
        /// </summary>
        public ObservableCollection<ItemClass> Title_List
        {
            get => title_list;
            set
            {
                title_list = value;
                PropertyChanged_Method(nameof(Title_List));
            }
        }


        private ObservableCollection<ObservableCollection<string>> item_list_list;
        /// <summary>
        /// 数据信息扫描
        /// </summary>
        public ObservableCollection<ObservableCollection<string>> Item_List_List
        {
            get => item_list_list;
            set
            {
                item_list_list = value;
                PropertyChanged_Method(nameof(Item_List_List));
            }
        }

        private ObservableCollection<string> item_list_record;

        public ObservableCollection<string> Item_List_Record
        {
            get => item_list_record;
            set
            {
                item_list_record = value;
                PropertyChanged_Method(nameof(Item_List_Record));
            }
        }

        /// <summary>
        /// Its columns are added once, in InitializeViewModel_MainWIndow, from the "日志扫描" items in
        /// config order. RecordDataAnalysisMethod relies on that order by writing item i into
        /// column i.
        /// </summary>
        private DataTable data_record = new DataTable();

        public DataTable Data_Record
        {
            get => data_record;
            set
            {
                data_record = value;
                PropertyChanged_Method(nameof(Data_Record));
            }
        }


        /// <summary>
        /// False only while a log read is in progress; it starts as true, DataRecordRunMethod
        /// clears it, and a stop request or a reply containing "successfully!" sets it again.
        /// </summary>
        private bool is_record_end;

        /// <summary>
        /// 表示日志读取结束
        /// </summary>
        public bool Is_Record_End
        {
            get => is_record_end;
            set
            {
                is_record_end = value;
                PropertyChanged_Method(nameof(Is_Record_End));
            }
        }


        /// <summary>
        /// 数据扫描日志路径
        /// </summary>
        public string Path_Scanlog { get; set; }

        /// <summary>
        /// 日志记录路径
        /// </summary>
        public string Record_Log_Path { get; set; }
        /// <summary>
        /// 模组模型
        /// </summary>
        private ObservableCollection<ModuleClass> module_classes;
        /// <summary>
        /// 模组模型
        /// </summary>
        public ObservableCollection<ModuleClass> Module_Classes
        {
            get => module_classes;
            set
            {
                module_classes = value;
                PropertyChanged_Method(nameof(Module_Classes));
            }
        }

        private ObservableCollection<ItemClass> recordtype_list;

        /// <summary>
        /// 日志类型字典
        /// </summary>
        public ObservableCollection<ItemClass> RecordType_List
        {
            get => recordtype_list;
            set
            {
                recordtype_list = value;
                PropertyChanged_Method(nameof(RecordType_List));
            }
        }

        private int recordtype_index;

        /// <summary>
        /// 日志类型索引
        /// </summary>
        public int RecordType_Index
        {
            get => recordtype_index;
            set
            {
                recordtype_index = value;
                PropertyChanged_Method(nameof(RecordType_Index));
            }
        }

        /// <summary>
        /// First record number requested by the log read. Command_StartChanged clamps it to the
        /// selected type's total, and the read progress is measured from it.
        /// </summary>
        private int start_num;

        /// <summary>
        /// 起始num
        /// </summary>
        public int Start_Num
        {
            get => start_num;
            set
            {
                start_num = value;
                PropertyChanged_Method(nameof(Start_Num));
            }
        }

        private double complate_percent_record;
        /// <summary>
        /// 记录完成度
        /// </summary>
        public double Complate_Percent_Record
        {
            get => complate_percent_record;
            set
            {
                complate_percent_record = value;
                PropertyChanged_Method(nameof(Complate_Percent_Record));
            }
        }

        /// <summary>
        /// Bound update progress. It is set straight from the XMODEM callback while frames are sent
        /// and from ReportProgress percentages; only a report of 100 ends the update in
        /// ProgressChanged.
        /// </summary>
        private double update_percent;
        /// <summary>
        /// 升级完成度
        /// </summary>
        public double Update_Percent
        {
            get => update_percent;
            set
            {
                update_percent = value;
                PropertyChanged_Method(nameof(Update_Percent));
            }
        }


        /// <summary>
        /// 选择文件路径
        /// </summary>
        private string file_path;

        /// <summary>
        /// 选择文件路径
        /// </summary>
        public string File_Path
        {
            get => file_path;
            set
            {
                file_path = value;
                PropertyChanged_Method(nameof(File_Path));
            }
        }
        /// <summary>
        /// 更新日志
        /// </summary>
        private ObservableCollection<string> update_mation_list = new ObservableCollection<string>();

        /// <summary>
        /// 更新日志
        /// </summary>
        public ObservableCollection<string> Update_Mation_List { get => update_mation_list; set => update_mation_list = value; }



        /// <summary>
        /// Update state machine: 0 idle (UpdateMethod starts a new update), 1 frames being sent
        /// (set by UpdateBms), 2 cancel requested (set by a second update click). The callback acts
        /// on 2, and the end of an update in ProgressChanged returns it to 0.
        /// </summary>
        private int status_updateing;
        
        /// <summary>
        /// 0:sendfile 1:updateing  2:byteupdating
        /// </summary>
        public int Status_Updateing
        {
            get => status_updateing;
            set
            {
                status_updateing = value;
                PropertyChanged_Method(nameof(Status_Updateing));
            }
        }


        /// <summary>
        /// 功能设定列表
        /// </summary>
        private ObservableCollection<SetItemClass> fonctionset_list;


        public ObservableCollection<SetItemClass> FonctionSet_List
        {
            get => fonctionset_list;
            set
            {
                fonctionset_list = value;
                PropertyChanged_Method(nameof(FonctionSet_List));
            }
        }

        /// <summary>
        /// 日志记录信息
        /// </summary>
        public DeviceRecordClass Record_Mation { get; set; }


        /// <summary>
        /// tabcontrol选择事件
        /// </summary>
        public CommandClass Command_StartChanged { get; set; }

        /// <summary>
        /// 日志记录界面Tabcontrol选择
        /// </summary>
        public CommandClass Command_TabSelectChanged { get; set; }

        /// <summary>
        /// 选择语言包
        /// </summary>
        public CommandClass Command_SelectLanguage { get; set; }

        /// <summary>
        /// 交互说明
        /// </summary>
        public CommandClass Command_OpenInteractionFile { get; set; } 

        /// <summary>
        /// about
        /// </summary>
        public CommandClass Command_About { get; set; }


        #endregion


        /// <summary>
        /// 构造函数
        /// </summary>
        public VM_MainWindow()
        {
            ///基础数据
            System_Root = StaticClass.DeserializeFile<RootClass>("Model\\ConfigFIles\\InterfaceFiles\\Systemfile.xml");
            SignExplain_Root = StaticClass.DeserializeFile<SE_RootClass>("Model\\ConfigFIles\\SignExplainFiles\\SignExplain.xml");
            FonctionConfig_Root = StaticClass.DeserializeFile<Fc_RootClass>("Model\\ConfigFIles\\FonctionConfigFileAndClass\\FonctionConfigFile.xml");
            FonctionSet_List = FonctionConfig_Root.SetItemClass_List;

            /*弹框*/
            Vm_Dialog_Control = new VM_DialogContorl { Is_Showdialog = false };

            // One worker serves every polling mode. Progress reports carry a ReturnModelClass in
            // UserState, and cancellation is requested by Connect_Device_Method when the port is
            // closed.
            BackgroundWorker_SendCommand = new BackgroundWorker
            {
                WorkerReportsProgress = true,
                WorkerSupportsCancellation = true
            };

            //完成事件
            BackgroundWorker_SendCommand.RunWorkerCompleted += (arg1, arg2) =>
            {
                // A cancelled run returns from DoWork with e.Cancel set, which is the only way
                // this loop ends without an exception, so this is where the running flag is
                // dropped.
                if (arg2.Cancelled)
                {
                    Is_RunSendCommand = false;
                }
            };

            //进度改变事件
            BackgroundWorker_SendCommand.ProgressChanged += (arg1, arg2) =>
            {
                // Runs on the UI thread. Every branch except an unfinished UpdateStatus report
                // calls WaitModel.Set, which releases the worker blocked after its report. A
                // branch that never sets it would stall polling for good.
                ReturnModelClass returnmodelclass = arg2.UserState as ReturnModelClass;
                switch (returnmodelclass.Running_Status)
                {
                    case RunStatusEnum.MainStatus:
                        MainAnalysisMethod(returnmodelclass);
                        WaitModel.Set();
                        break;
                    case RunStatusEnum.ModuleStatus:
                        MainAnalysisMethod(returnmodelclass);
                        WaitModel.Set();
                        break;
                    case RunStatusEnum.ModuleInfo:
                        MainAnalysisMethod(returnmodelclass);
                        WaitModel.Set();
                        break;
                    case RunStatusEnum.DataScan:
                        DataAnalysisMethod(returnmodelclass);
                        WaitModel.Set();
                        break;
                    case RunStatusEnum.RecordNum:
                        RecordAnalysisMethod(returnmodelclass);
                        // A record total is needed once, so the shared request is switched to
                        // NONESTATUS on the live object. The loop sees the status change on its
                        // next pass and stops resending the count command.
                        Data_Return_Analysis.Running_Status = RunStatusEnum.NONESTATUS;
                        WaitModel.Set();
                        break;
                    case RunStatusEnum.RecordData:
                        RecordDataAnalysisMethod(returnmodelclass);
                        WaitModel.Set();
                        break;
                    case RunStatusEnum.StopRecordData:
                        // After the stop bytes have been sent, the request drops to idle, the read
                        // is marked finished and the tab lock is released.
                        Data_Return_Analysis.Running_Status = RunStatusEnum.NONESTATUS;
                        Is_Record_End = true;
                        Can_Tabcontrol_Changed = true;
                        WaitModel.Set();
                        break;
                    case RunStatusEnum.UpdateStatus:
                        // UpdateBms reports 0 at start and UpdateEndMethod or a failed start
                        // reports 100, so this branch reaches its end-of-update code only on those
                        // final reports.
                        Update_Percent = arg2.ProgressPercentage;
                        if (returnmodelclass != null)
                        {
                            Update_Mation_List.Add(returnmodelclass.Str_Return);
                            // Only a report at 100 finishes the update. The final reply text
                            // decides the dialog: "Updata is OK!" gives a success dialog, "Updata
                            // error!" a failure dialog, and any other text gives no dialog but
                            // still ends the update.
                            if (Update_Percent >= 100)
                            {
                                Data_Return_Analysis.Running_Status = RunStatusEnum.NONESTATUS;
                                if (returnmodelclass.Str_Return.Contains("Updata is OK!"))
                                {
                                    Vm_Dialog_Control.Is_Show_Cancel = false;
                                    Vm_Dialog_Control.Input_Type = 0;
                                    Vm_Dialog_Control.Level_Hint = 0;
                                    Vm_Dialog_Control.Str_Hint = "tips";
                                    Vm_Dialog_Control.Str_Explain = "updatesuccess";
                                    Vm_Dialog_Control.Is_Showdialog = true;
                                }
                                if (returnmodelclass.Str_Return.Contains("Updata error!"))
                                {
                                    Vm_Dialog_Control.Is_Show_Cancel = false;
                                    Vm_Dialog_Control.Input_Type = 0;
                                    Vm_Dialog_Control.Level_Hint = 2;
                                    Vm_Dialog_Control.Str_Hint = "tips";
                                    Vm_Dialog_Control.Str_Explain = "updatefail";
                                    Vm_Dialog_Control.Is_Showdialog = true;
                                }
                                // Resetting the status, restoring the "$$" verify list and setting
                                // WaitModel lets the worker leave its WaitOne after UpdateBms and
                                // continue with normal polling.
                                Status_Updateing = 0;

                                SerilPort_Manager.Verify_Strs = new List<string> { "$$" };
                                WaitModel.Set();
                                Can_Tabcontrol_Changed = true;
                            }

                        }
                        break;
                    default:
                        WaitModel.Set();
                        break;

                }
            };


            //处理事件
            BackgroundWorker_SendCommand.DoWork += (arg1, arg2) =>
            {
                // Working snapshot of the request. It is refreshed only when the requested status
                // or module changes, so one mode's command and model stay consistent for the whole
                // cycle.
                ReturnModelClass returnmodelclass = new ReturnModelClass(null, string.Empty, null, RunStatusEnum.NONESTATUS);
                // The loop snapshot starts at NONESTATUS, so the first pass copies whatever
                // request is current.
                SerilPort_Manager.Time_Out = Time_Out;
                // Starts each worker run with the "$$" verify list that the command replies use.
                // UpdateBms and UpdateEndMethod replace it temporarily.
                SerilPort_Manager.Verify_Strs = new List<string> { "$$" };
                while (true)
                {
                    // Checked once per cycle, before any send; a cycle already blocked in WaitOne
                    // only gets here after the UI handler sets WaitModel.
                    if (BackgroundWorker_SendCommand.CancellationPending || !Is_PortOpen)
                    {
                        //判断后台是否异步执行，是的话阻止线程
                        arg2.Cancel = true;
                        return;
                    }

                    // Compares statuses and modules. Replacing Data_Return_Analysis with a new
                    // object of the same status and module is not picked up. The request is read
                    // once, so a replacement by the UI thread cannot mix two requests.
                    ReturnModelClass data_return_analysis = Data_Return_Analysis;
                    if (data_return_analysis.Running_Status != returnmodelclass.Running_Status ||
                        data_return_analysis.Module_Class != returnmodelclass.Module_Class)
                    {
                        // Only the fields the loop uses are copied. Str_Return is cleared so a
                        // reply from the previous mode cannot be reported under the new one.
                        lock (this)
                        {
                            returnmodelclass.Running_Status = data_return_analysis.Running_Status;
                            returnmodelclass.Interface_Model = data_return_analysis.Interface_Model;
                            returnmodelclass.Str_Return = string.Empty;
                            returnmodelclass.Module_Class = data_return_analysis.Module_Class;
                            returnmodelclass.XmodemFrameps = data_return_analysis.XmodemFrameps;

                        }
                    }
                    string str_return = string.Empty;

                    lock (returnmodelclass)
                    {
                        // The event is reset before sending, so only a Set made after this cycle's
                        // report can release the WaitOne below.
                        WaitModel.Reset();
                        switch (returnmodelclass.Running_Status)
                        {
                            case RunStatusEnum.MainStatus:
                                // MainStatus, DataScan, RecordNum and RecordData send
                                // Interface_Model.Str_Command from the config entry chosen by the
                                // run method, each with a 2000 ms timeout. ModuleStatus and
                                // ModuleInfo send the module's own command strings instead.
                                SerilPort_Manager.Write_Massage(returnmodelclass.Interface_Model.Str_Command, 2000, out str_return);
                                Thread.Sleep(Speed_MSM[0]);
                                break;
                            case RunStatusEnum.DataScan:
                                SerilPort_Manager.Write_Massage(returnmodelclass.Interface_Model.Str_Command, 2000, out str_return);
                                Thread.Sleep(Speed_MSM[1]);
                                break;
                            case RunStatusEnum.ModuleStatus:
                                SerilPort_Manager.Write_Massage(returnmodelclass.Module_Class.Module_Command, 2000, out str_return);
                                Thread.Sleep(Speed_MSM[2]);
                                break;
                            case RunStatusEnum.ModuleInfo:
                                // ModuleInfo, RecordNum and RecordData have no sleep, so the next
                                // send starts as soon as the UI handler has parsed the reply.
                                SerilPort_Manager.Write_Massage(returnmodelclass.Module_Class.Info_Command, 2000, out str_return);
                                break;
                            case RunStatusEnum.RecordNum:
                                SerilPort_Manager.Write_Massage(returnmodelclass.Interface_Model.Str_Command, 2000, out str_return);
                                break;
                            case RunStatusEnum.RecordData:
                                SerilPort_Manager.Write_Massage(returnmodelclass.Interface_Model.Str_Command, 2000, out str_return);
                                break;
                            case RunStatusEnum.StopRecordData:
                                // Three single 0x3 bytes go out 250 ms apart. Nothing is read back
                                // here, so the report that follows carries an empty reply.
                                SerilPort_Manager.Write_Massage(new byte[] { 0x3 });
                                Thread.Sleep(250);
                                SerilPort_Manager.Write_Massage(new byte[] { 0x3 });
                                Thread.Sleep(250);
                                SerilPort_Manager.Write_Massage(new byte[] { 0x3 });
                                break;
                            case RunStatusEnum.UpdateStatus:
                                // Runs the update start and installs the frame callback on the
                                // worker thread. The WaitOne below then holds the loop until
                                // UpdateEndMethod, or a failed start, reports 100.
                                UpdateBms(returnmodelclass.XmodemFrameps);
                                break;
                            case RunStatusEnum.NONESTATUS:
                                break;
                        }
                        // Update progress is reported by UpdateBms and UpdateEndMethod themselves,
                        // so the loop adds no report of its own. A NONESTATUS cycle still reports,
                        // and the default branch of ProgressChanged sets the event, so the loop
                        // keeps turning while idle.
                        if (returnmodelclass.Running_Status != RunStatusEnum.UpdateStatus)
                        {
                            returnmodelclass.Str_Return = str_return;
                            BackgroundWorker_SendCommand.ReportProgress(0, returnmodelclass);
                        }

                        // Blocks the worker until ProgressChanged on the UI thread has parsed this
                        // reply and called WaitModel.Set. This keeps the worker from sending again
                        // while the UI still reads the last reply.
                        WaitModel.WaitOne();
                    }





                }
            };
            #region Command
            //扫描串口
            Command_PortScan = new CommandClass
            {
                Action_Execute = obj => Port_List = StaticClass.GetPortNames()
            };

            //选择串口
            Command_OperatePort = new CommandClass
            {
                Fun_CanExecute = obj => true,
                Action_Execute = obj =>
                {
                    // Is_PortOpen is passed as "is connected": true means close the port, false
                    // means open it.
                    Is_Connecting = true;
                    Connect_Device_Method(Is_PortOpen);
                }
            };

            /*选择Tab*/
            Command_TabSelectChanged = new CommandClass
            {
                Action_Execute = obj =>
                {
                    // Reverting through the bound property puts the tab back while a read, update
                    // or setting holds the lock.
                    if (!Can_Tabcontrol_Changed)
                    {
                        Tabcontrol_Selectindex = Before_Tabcontrol_Selectindex;
                        return;
                    }

                    // Record the tab being accepted, so a later locked change can restore it.
                    Before_Tabcontrol_Selectindex = Tabcontrol_Selectindex;
                    int index = (int)obj;
                    switch (index)
                    {
                        // Tab 3 shows the log-read notice and sends a RecordNum request, so the
                        // worker fetches record totals into RecordType_List.
                        case 3:
                            Vm_Dialog_Control.Is_Show_Cancel = false;
                            Vm_Dialog_Control.Input_Type = 0;
                            Vm_Dialog_Control.Level_Hint = 1;
                            Vm_Dialog_Control.Str_Hint = "tips";
                            Vm_Dialog_Control.Str_Explain = "logscanonlyone";
                            Vm_Dialog_Control.Is_Showdialog = true;
                            RecordTotalMethod();
                            break;

                        // Tab 4 only shows the update notice; the update itself starts from the
                        // update_event button.
                        case 4:
                            Vm_Dialog_Control.Is_Show_Cancel = false;
                            Vm_Dialog_Control.Input_Type = 0;
                            Vm_Dialog_Control.Level_Hint = 2;
                            Vm_Dialog_Control.Str_Hint = "tips";
                            Vm_Dialog_Control.Str_Explain = "updateonlyone";
                            Vm_Dialog_Control.Is_Showdialog = true;
                            break;

                        default:
                            // Returning to tab 0 restarts main polling only when the port is open;
                            // any other tab just closes the dialog.
                            if (index == 0)
                            {
                                if (Is_PortOpen)
                                {
                                    MainRunMethod();
                                }
                            }
                            else
                            {
                                Vm_Dialog_Control.Is_Showdialog = false;
                            }
                            break;

                    }
                }
            };


            Command_StartChanged = new CommandClass
            {
                Action_Execute = obj =>
                {
                    // Clamps the start number to the total of the selected record type. With a
                    // total of 300 and Start_Num 500 it becomes 300. A total that does not parse,
                    // or one of 0 or less, leaves Start_Num as it is.
                    if (int.TryParse(RecordType_List[RecordType_Index].Str_Value, out int res) &&
                        Start_Num > res && res > 0)
                    {
                        Start_Num = res;
                    }
                }
            };

            Command_SelectLanguage = new CommandClass
            {
                Action_Execute = obj =>
                {
                    string str_zh_path = "/Model\\LangFile\\zh-cn.xaml";
                    string str_en_path = "/Model\\LangFile\\en-us.xaml";
                    string str_ja_path = "/Model\\LangFile\\en-ja.xaml";
                    // Replaces the first merged dictionary of the application, so the language
                    // dictionary must stay at index 0. Index 0 loads en-us, 1 zh-cn, 2 the en-ja
                    // file, and any other index falls back to zh-cn.
                    switch ((int)obj)
                    {
                        case 0:
                            Application.Current.Resources.MergedDictionaries[0].Source = new Uri(str_en_path, UriKind.RelativeOrAbsolute);
                            break;
                        case 1:
                            Application.Current.Resources.MergedDictionaries[0].Source = new Uri(str_zh_path, UriKind.RelativeOrAbsolute);
                            break;
                        case 2:
                            Application.Current.Resources.MergedDictionaries[0].Source = new Uri(str_ja_path, UriKind.RelativeOrAbsolute);
                            break;
                        default:
                            Application.Current.Resources.MergedDictionaries[0].Source = new Uri(str_zh_path, UriKind.RelativeOrAbsolute);
                            break;
                    }
                }
            };


            Command_OpenInteractionFile = new CommandClass
            {
                Action_Execute = obj =>
                {
                    // The file name comes from the readme_name app setting and is handed to
                    // Process.Start as given.
                    var process = new Process
                    {
                        StartInfo = { FileName = ConfigurationManager.AppSettings["readme_name"] }
                    };
                    if (process.Start())
                    {
                        Console.WriteLine("OpenInteractionFile success!");
                    }
                    else
                    {
                        Console.WriteLine("OpenInteractionFile fail!");
                    }

                }
            };



            Command_About = new CommandClass
            {
                Action_Execute = obj =>
                {
                    Vm_Dialog_Control.Is_Show_Cancel = false;
                    Vm_Dialog_Control.Input_Type = 0;
                    // Level_Hint -1 is also what ShowInputMethod uses for its input dialogs, while
                    // the tips dialogs use 0, 1 and 2. The text shown is the versions app setting,
                    // which also sets the window title.
                    Vm_Dialog_Control.Level_Hint = -1;
                    Vm_Dialog_Control.Str_Hint = "about";
                    Vm_Dialog_Control.Str_Explain = ConfigurationManager.AppSettings["versions"];
                    Vm_Dialog_Control.Is_Showdialog = true;
                }
            };
            #endregion




            // Called after the worker and commands exist. It sets Data_Return_Analysis and
            // SerilPort_Manager, which the DoWork loop reads as soon as the worker starts.
            InitializeViewModel_MainWIndow();



            // A class handler catches every ButtonBase click that bubbles through any TabItem,
            // including RadioButton clicks. It is registered for the TabItem type as a whole, not
            // for this instance.
            EventManager.RegisterClassHandler(typeof(TabItem), ButtonBase.ClickEvent, new RoutedEventHandler(OnClick));



        }

        #region 方法



        /// <summary>
        /// 升级方法
        /// </summary>
        /// <param name="xmodemFrameps"></param>
        private void UpdateBms(List<XmodemFrame> xmodemFrameps)
        {
            // Runs on the worker thread. It waits up to 5000 ms for "Program start!" in the reply
            // to "updata" and then leaves the frame exchange to the UpdateHander callback.
            string str_res = string.Empty;
            string upstr = "updata";

            // The start reply is checked against "Program start!" rather than "$$";
            // UpdateEndMethod and ProgressChanged later switch the list again.
            SerilPort_Manager.Verify_Strs = new List<string> { "Program start!" };
            if (!SerilPort_Manager.Write_Massage(upstr, 5000, out str_res))
            {
                // No start answer ends the update at 100, which releases WaitModel and the tabs.
                BackgroundWorker_SendCommand.ReportProgress(100, new ReturnModelClass(null, str_res, null, RunStatusEnum.UpdateStatus));
                return;
            }
            // The start reply is added to the update log with a "0:" prefix and progress 0, which
            // does not end the update.
            BackgroundWorker_SendCommand.ReportProgress(0, new ReturnModelClass(null, "0:" + str_res
                , null, RunStatusEnum.UpdateStatus));

            // Setting 1 makes a second update click turn this into a cancel request (2) instead of
            // loading a new file.
            Status_Updateing = 1;
            int index_data = 0;

            // The callback gets each response from the device. It keeps its own frame index,
            // captured from UpdateBms, so it counts frames across calls for this one update.
            SerilPort_Manager.UpdateHander = res =>
            {
                if (res == null)
                {
                    return;
                }

                // Cancel is acted on only after at least one ACK (index_data > 0): three 0x18
                // bytes go out 250 ms apart and the end sequence starts. A cancel made before the
                // first ACK waits for that ACK.
                if (Status_Updateing == 2 && index_data > 0)
                {
                    SerilPort_Manager.Write_Massage(new byte[] { 0x18 });
                    Thread.Sleep(250);
                    SerilPort_Manager.Write_Massage(new byte[] { 0x18 });
                    Thread.Sleep(250);
                    SerilPort_Manager.Write_Massage(new byte[] { 0x18 });
                    UpdateEndMethod();
                    return;
                }

                // Only the first response byte is read. Any byte other than 0x06, 0x15 or 0x18 is
                // ignored, and the callback waits for the next response.
                switch (res[0])
                {
                    case 0x06:/* ACK
                 * 返回ACK，发送下一包
                 * */
                        index_data++;
                        // Each ACK moves to the next frame. After the last frame's ACK, 0x04, the
                        // XMODEM end-of-transmission byte, is sent and the end sequence begins.
                        if (index_data >= xmodemFrameps.Count())
                        {
                            SerilPort_Manager.Write_Massage(new byte[] { 0x04 });

                            UpdateEndMethod();
                        }
                        else
                        {
                            SerilPort_Manager.Write_Massage(xmodemFrameps[index_data].Frame);
                            // Integer division keeps the value at 99 or less while frames remain.
                            // For example, 5 of 10 frames gives 5 * 99 / 10 = 49, so only the
                            // final report of 100 from UpdateEndMethod completes the update.
                            Update_Percent =
                                (index_data * 99) / xmodemFrameps.Count();
                        }
                        break;
                    // A NAK resends the frame at the current index; with index_data still 0 this
                    // sends the first frame, so the first frame goes out only in answer to the
                    // device.
                    case 0x15: /* NAK
                 * 返回NAK，则重发当前包
                 * */
                        if (index_data >= xmodemFrameps.Count())
                        {
                            SerilPort_Manager.Write_Massage(new byte[] { 0x04 });

                            UpdateEndMethod();
                        }
                        else
                        {
                            SerilPort_Manager.Write_Massage(xmodemFrameps[index_data].Frame);
                        }
                        break;
                    // CAN from the device ends the exchange without sending anything further.
                    case 0x18:/* CAN
                 * 返回CAN，则终止传输 
                 * */
                        UpdateEndMethod();
                        break;
                }
            };
            // Set after the callback is installed, so the first response already finds
            // UpdateHander in place.
            SerilPort_Manager.Serial_Port_Status = 1;
        }

        private void UpdateEndMethod()
        {
            // Turns off the callback mode, then waits on a pool thread for "Updata is OK!" or
            // "Updata error!", passing 300000 to ListenSerialPort. Whatever text comes back is
            // reported at 100, which ends the update in ProgressChanged.
            SerilPort_Manager.Serial_Port_Status = 0;
            SerilPort_Manager.Verify_Strs = new List<string> { "Updata is OK!", "Updata error!" };
            Task.Run(() =>
            {
                string str_return = SerilPort_Manager.ListenSerialPort(300000);
                BackgroundWorker_SendCommand.ReportProgress(100,
                    new ReturnModelClass(null, str_return, null, RunStatusEnum.UpdateStatus));
            });

        }

        /// <summary>
        /// 按钮点击监控事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClick(object sender, RoutedEventArgs e)
        {

            // Buttons are told apart by their x:Name. Any other Button with a string
            // CommandParameter is treated as a function-setting key.
            Button button_origin = e.OriginalSource as Button;

            if (button_origin != null)
            {
                Str_Operatelog = "";
                switch (button_origin.Name)
                {
                    case "main_scan":
                        MainRunMethod();
                        break;
                    case "data_scan":
                        DataScanRunMethod(true);
                        break;
                    case "data_disscan":
                        DataScanRunMethod(false);
                        break;
                    case "start_read":
                        // The tab is locked before the read starts; DataRecordRunMethod unlocks it
                        // again if its setup fails.
                        Can_Tabcontrol_Changed = false;
                        DataRecordRunMethod();
                        Str_Operatelog = "run_tips";
                        break;
                    case "stop_read":
                        StopDataRecordRunMethod();
                        break;
                    case "select_file":
                        SetUpdateFilePath();
                        break;
                    case "update_event":
                        Can_Tabcontrol_Changed = false;
                        UpdateMethod();
                        Str_Operatelog = "run_tips";
                        break;
                    default:
                        // Lock the tab during setting; ShowInputMethod releases it when all steps
                        // are done or one fails.
                        if (button_origin.CommandParameter is string)
                        {
                            Can_Tabcontrol_Changed = false;
                            SetFunctionMethod(button_origin.CommandParameter as string);
                            Str_Operatelog = "run_tips";
                        }
                        break;
                }
            }

            // Module selector radio buttons carry their ModuleClass as DataContext; radio buttons
            // whose DataContext is not a ModuleClass are ignored.
            RadioButton radioButton = e.OriginalSource as RadioButton;
            if (radioButton != null)
            {
                ModuleClass moduleClass = radioButton.DataContext as ModuleClass;
                if (moduleClass != null)
                {
                    ModuleRunMethod(moduleClass);
                }


            }

        }


        /// <summary>
        /// 设置功能方法
        /// </summary>
        /// <param name="str_key"></param>
        private void SetFunctionMethod(string str_key)
        {
            ShowInputMethod(str_key);
        }

        /// <summary>
        /// 设定成功弹出输入框
        /// </summary>
        private async void ShowInputMethod(string str_key)
        {
            // An unknown key does nothing and leaves the tab locked by OnClick.
            SetItemClass setitemmodel = FonctionSet_List.FirstOrDefault(setitem => setitem.Str_Key == str_key);

            if (setitemmodel == null)
            {
                return;
            }

            // Setting the status on the shared request moves the worker loop to NONESTATUS on its
            // next pass, so it stops sending its own commands while the steps below use the port.
            Data_Return_Analysis.Running_Status = RunStatusEnum.NONESTATUS;

            bool isSetSuccess = false;
            setitemmodel.Str_Result = "onseting";
            setitemmodel.Prog_Value = 0;
            // Each step is worth an equal share rounded down to 2 decimals; with 3 steps: 100 / 3
            // * 100 = 3333.33, floored to 3333, giving 33.33.
            double step_prog = Math.Floor(100.0 / setitemmodel.Step_List.Count() * 100) / 100;

            foreach (StepClass item in setitemmodel.Step_List)
            {
                isSetSuccess = false;
                //方法定义需要异步执行
                switch (item.Str_Type)
                {
                    // Type "0" steps only open the input dialog and count as succeeded. The
                    // following type "1" step waits for the dialog result, so the steps are
                    // expected to come in that order.
                    case "0":

                        Vm_Dialog_Control.Is_Show_Cancel = true;
                        Vm_Dialog_Control.Input_Type = Convert.ToInt32(item.Input_Type);
                        // Input_Type 1 gets Str_Explain preset to "en"; other types start with it
                        // empty. The user's input is later read back from the same property.
                        if (Vm_Dialog_Control.Input_Type == 1)
                        {
                            Vm_Dialog_Control.Str_Explain = "en";
                        }
                        else
                        {
                            Vm_Dialog_Control.Str_Explain = "";
                        }

                        setitemmodel.Prog_Value += step_prog;
                        Vm_Dialog_Control.Level_Hint = -1;
                        Vm_Dialog_Control.Str_Hint = item.Str_Hint;
                        Vm_Dialog_Control.Is_Showdialog = true;

                        isSetSuccess = true;

                        break;
                    case "1":
                        // Progress is animated during the send and then set to old_prog +
                        // step_prog. This gives each step exactly one share however far the
                        // animation got.
                        double old_prog = setitemmodel.Prog_Value;
                        isSetSuccess = await Task.Run(() =>
                        {
                            /*异步计数*/
                            VM_DialogContorl.WaitModel.WaitOne();
                            // The static dialog event is released when the dialog closes. A false
                            // Bool_Result means the user cancelled, and the step fails without
                            // sending anything.
                            if (!Vm_Dialog_Control.Bool_Result)
                            {
                                return false;
                            }
                            // Cancelled right after the serial reply arrives; the animation checks
                            // it every 125 ms and stops.
                            CancellationTokenSource cts_timenum = new CancellationTokenSource();

                            Task.Run(() =>
                            {

                                // Spreads the share over ticks: step 33.33 with Str_Outtime 2000
                                // gives 33.33 / 2000 * 100 = 1.6665, floored to 1.66 per 125 ms
                                // tick.
                                double tick_prog = step_prog / Convert.ToInt32(item.Str_Outtime) * 100;
                                tick_prog = Math.Floor(tick_prog * 100) / 100;
                                double num = 0;
                                while (num < step_prog)
                                {
                                    Thread.Sleep(125);
                                    if (cts_timenum.IsCancellationRequested)
                                    {
                                        return false;
                                    }

                                    num += tick_prog;
                                    // Stops before the bar reaches 100; the final 100 is set only
                                    // after all steps end.
                                    if (setitemmodel.Prog_Value + tick_prog >= 100)
                                    {
                                        break;
                                    }

                                    setitemmodel.Prog_Value =
                                        Math.Floor((setitemmodel.Prog_Value + tick_prog) * 100) / 100;
                                }

                                return true;
                            });


                            // Str_Explain holds what the user typed into the dialog. For a command
                            // starting with "date", an empty input becomes the current time as "yy
                            // MM dd HH mm ss".
                            string str_input = Vm_Dialog_Control.Str_Explain;
                            string str_result = string.Empty;

                            if (string.IsNullOrWhiteSpace(str_input) && item.Str_Command.StartsWith("date"))
                            {
                                str_input = DateTime.Now.ToString("yy MM dd HH mm ss");
                            }

                            // The step's command is a format string; the input replaces {0}. A
                            // command with no placeholder is sent unchanged.
                            string str_comm = string.Format(item.Str_Command, str_input);


                            SerilPort_Manager.Verify_Strs = new List<string> { "$$" };
                            // Str_Outtime is used both as the write timeout and as the basis of
                            // the animation tick above, so it must parse as an integer.
                            SerilPort_Manager.Write_Massage(str_comm, Convert.ToInt32(item.Str_Outtime), out str_result);
                            cts_timenum.Cancel();

                            // Success is decided only by the step's regex matching the reply text,
                            // not by the return value of Write_Massage.
                            if (new Regex(item.Str_Regex).Match(str_result).Success)
                            {
                                return true;
                            }

                            return false;
                        });
                        setitemmodel.Prog_Value = old_prog + step_prog;

                        if (isSetSuccess)
                        {
                            // Clears the input after a successful step, so the next input dialog
                            // does not start with the last value.
                            Vm_Dialog_Control.Str_Explain = string.Empty;
                        }

                        break;
                }

                //设置失败
                if (!isSetSuccess)
                {
                    break;
                }
            }

            // The bar always ends at 100; Str_Result tells success from failure.
            setitemmodel.Prog_Value = 100;

            if (isSetSuccess)
            {
                setitemmodel.Str_Result = "setsuccess";
            }
            else
            {
                setitemmodel.Str_Result = "setfail";
            }

            // Unlocks tabs after every path that has passed the key lookup, including a cancelled
            // dialog.
            Can_Tabcontrol_Changed = true;

        }


        /// <summary>
        /// 升级方法
        /// </summary>
        private void UpdateMethod()
        {
            // Status 0 loads the file into XMODEM frames and sets the update request; the worker
            // picks it up and runs UpdateBms. In status 1 a click becomes a cancel request, and in
            // status 2 a click does nothing.
            if (Status_Updateing == 0)
            {
                // File_Path comes from SetUpdateFilePath; an update click before a file is chosen
                // passes it as it is.
                List<XmodemFrame> xmodemFrameps = StaticClass.FileToDataList(File_Path);
                Data_Return_Analysis =
                    new ReturnModelClass(xmodemFrameps,
                        RunStatusEnum.UpdateStatus);



            }
            else if (Status_Updateing == 1)
            {
                Status_Updateing = 2;
            }




        }


        /// <summary>
        /// 设置升级文件路径
        /// </summary>
        private void SetUpdateFilePath()
        {
            // Only .bin files are offered. A cancelled dialog leaves File_Path unchanged.
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                Title = Application.Current.TryFindResource("selectfile") as string,
                Filter = "bin文件|*.bin",
                FileName = string.Empty,
                FilterIndex = 1,

                Multiselect = false,
                RestoreDirectory = true,
                DefaultExt = "bin"
            };
            if (openFileDialog.ShowDialog() == false)
            {
                return;
            }

            File_Path = openFileDialog.FileName;


        }


        /// <summary>
        /// 日志总数
        /// </summary>
        private void RecordTotalMethod()
        {
            // Uses the config entry titled "日志总数". Its item list becomes the record type choices,
            // and RecordAnalysisMethod later fills their Str_Value with totals.
            InterFaceClass interFaceClass =
                System_Root.InterFaceClass_List.FirstOrDefault(ifc =>
                    ifc.Str_Title.Equals("日志总数"));
            RecordType_List = interFaceClass.Item_List;
            // The worker sends the count command once. ProgressChanged parses the reply and then
            // drops the request to NONESTATUS.
            Data_Return_Analysis = new ReturnModelClass(interFaceClass, string.Empty,
                null, RunStatusEnum.RecordNum);
        }


        /// <summary>
        /// 日志读取
        /// </summary>
        private async void DataRecordRunMethod()
        {
            // The "日志扫描" entry supplies the line regex and the item regexes for each record, in
            // the same order as the Data_Record columns.
            InterFaceClass interFaceClass =
                System_Root.InterFaceClass_List.Where(ifc =>
                        ifc.Str_Title.Equals("日志扫描"))
                    .FirstOrDefault();

            Is_Record_End = false;

            // Clears rows but keeps the columns, which are built once at startup.
            Data_Record.Rows.Clear();

            Complate_Percent_Record = 0;

            // The setup writes run on a pool thread, so the UI stays responsive. The worker loop
            // is not paused here; it keeps running whatever request is current until
            // Data_Return_Analysis is replaced below.
            ReturnModelClass returnModelClass = await Task.Run(() =>
              {
                  /*基础信息*/
                  InterFaceClass interFaceClass_info =
                      System_Root.InterFaceClass_List.FirstOrDefault(ifc =>
                          ifc.Str_Title.Equals("info命令信息"));
                  string baseinfo_str = string.Empty;
                  string info_command = interFaceClass_info.Str_Command;
                  SerilPort_Manager.Verify_Strs = new List<string> { "$$" };
                  // The info command is sent once to check the link, and a failure ends the read
                  // with the reply shown as the log message. It is then sent again, and that
                  // second reply is the one parsed and written into the log.
                  if (!SerilPort_Manager.Write_Massage(info_command, 2000, out baseinfo_str))
                  {
                      Str_Operatelog = baseinfo_str;
                      return null;
                  }

                  SerilPort_Manager.Write_Massage(info_command, 2000, out baseinfo_str);
                  // NONESTATUS keeps MainAnalysisMethod from resizing Module_Classes from this
                  // info reply, since only a MainStatus request does that.
                  MainAnalysisMethod(new ReturnModelClass(interFaceClass_info, baseinfo_str, null,
                      RunStatusEnum.NONESTATUS));
                  // Product and Sn values parsed above, with a timestamp and the upper-cased
                  // record type, make up the log file's location and name.
                  Record_Mation = new DeviceRecordClass
                  {
                      /*基础数据*/
                      Product_Str = interFaceClass_info.Item_List.FirstOrDefault(obj => obj.Str_Key == "Product")
                          .Str_Value,
                      Product_SN_Str = interFaceClass_info.Item_List.FirstOrDefault(obj => obj.Str_Key == "Sn")
                          .Str_Value,
                      File_Time = DateTime.Now.ToString("yyyyMMdd_HHmmss"),
                      Record_Type = RecordType_List[RecordType_Index].Str_Key.ToUpper()
                  };

                  // The log file starts with the raw info reply and the table columns, before any
                  // records. A file that cannot be written abandons the read.
                  try
                  {
                      StaticClass.WriteLog($@"{Record_Mation.Directory_Str}\{Record_Mation.GetLogFileName()}",
                          baseinfo_str, Data_Record);
                  }
                  catch (Exception ex)
                  {
                      Str_Operatelog = ex.Message;
                      return null;
                  }

                  /*读取第一条*/
                  string str_first = string.Empty;
                  // The first request names the record type and start number, for example
                  // "datalist show <type key> 100" when Start_Num is 100.
                  string str_firstcommand = $"datalist show {RecordType_List[RecordType_Index].Str_Key} {Start_Num}";
                  SerilPort_Manager.Verify_Strs = new List<string> { "$$" };
                  SerilPort_Manager.Write_Massage(str_firstcommand, 2000, out str_first);
                  return new ReturnModelClass(interFaceClass, str_first, null, RunStatusEnum.RecordData);

              });

            // A null result means setup failed; the lock taken in OnClick is released here.
            if (returnModelClass == null)
            {
                Can_Tabcontrol_Changed = true;
                return;
            }

            // The first batch is parsed on the UI thread. A reply already containing
            // "successfully!" marks the read as finished here.
            RecordDataAnalysisMethod(returnModelClass);


            if (!Is_Record_End)
            {
                // Clearing Str_Command changes the shared "日志扫描" config entry, so the RecordData
                // cycles send an empty command instead of repeating the first request.
                interFaceClass.Str_Command = string.Empty;
                Data_Return_Analysis = new ReturnModelClass(interFaceClass, string.Empty, null, RunStatusEnum.RecordData);
            }
            else
            {
                // The whole log arrived in the first reply, so the loop goes idle.
                Data_Return_Analysis = new ReturnModelClass(null, string.Empty, null, RunStatusEnum.NONESTATUS);
            }




        }

        /// <summary>
        /// 读取结束
        /// </summary>
        private void StopDataRecordRunMethod()
        {
            // The worker sends the stop bytes; ProgressChanged then marks the read finished and
            // unlocks the tabs.
            Data_Return_Analysis = new ReturnModelClass(null, string.Empty, null, RunStatusEnum.StopRecordData);
        }

        /// <summary>
        /// 数据扫描
        /// </summary>
        private void DataScanRunMethod(bool is_scan)
        {
            // Stopping only idles the worker and the mode flag; the scan log file stays as
            // written.
            if (!is_scan)
            {
                Data_Return_Analysis = new ReturnModelClass(null, string.Empty,
                     null, RunStatusEnum.NONESTATUS);
                State_Model = RunStatusEnum.NONESTATUS;
                return;
            }

            InterFaceClass interFaceClass =
                System_Root.InterFaceClass_List.Where(ifc =>
                        ifc.Str_Title.Equals("数据扫描界面"))
                    .FirstOrDefault();
            Title_List = interFaceClass.Item_List;

            string record_file = ConfigurationManager.AppSettings["scanlog_file"];
            // The log goes into the scanlog_file folder under a name like 20240101_120000.csv. Its
            // header comes from the item list before any rows.
            Path_Scanlog = record_file + "\\" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".csv";

            StaticClass.WriteLog(Path_Scanlog, Title_List);

            // From now on each worker cycle sends the scan command and DataAnalysisMethod adds its
            // rows to this file.
            Data_Return_Analysis = new ReturnModelClass(interFaceClass, string.Empty,
                null, RunStatusEnum.DataScan);

            State_Model = RunStatusEnum.DataScan;
        }

        private int click_num;

        public int Click_Num
        {
            get => click_num;
            set
            {
                click_num = value;
                PropertyChanged_Method(nameof(Click_Num));
            }
        }
        /// <summary>
        /// 模组扫描
        /// </summary>
        private async void ModuleRunMethod(ModuleClass module_class)
        {
            // Remembers which module number was clicked, for the view.
            Click_Num = module_class.Num_Model;


            //更新列表
            /*模组info设置*/
            InterFaceClass interFaceClass_info =
                System_Root.InterFaceClass_List.Where(ifc =>
                        ifc.Str_Title.Equals("模组主界面info信息"))
                    .FirstOrDefault();

            // The module info list is bound before the reply arrives, so its values fill in when
            // MainAnalysisMethod runs below.
            Module_Items_Info = interFaceClass_info.Item_List;

            Is_RunSendCommand = true;
            // The request is dropped to NONESTATUS first, so the loop stops sending while the
            // module info command is in flight.
            Data_Return_Analysis.Running_Status = RunStatusEnum.NONESTATUS;

            // The info reply is read on a pool thread. It is parsed with the NONESTATUS status, so
            // it never changes the module count.
            ReturnModelClass returnModelClassInfo = await Task.Run(() =>
            {
                string baseinfo_str = string.Empty;
                string info_command = module_class.Info_Command;
                SerilPort_Manager.Verify_Strs = new List<string> { "$$" };
                SerilPort_Manager.Write_Massage(info_command, 2000, out baseinfo_str);

                return new ReturnModelClass(interFaceClass_info, baseinfo_str, module_class,
                    RunStatusEnum.NONESTATUS);
            });


            MainAnalysisMethod(returnModelClassInfo);

            /*模组信息设置*/
            InterFaceClass interFaceClass =
                System_Root.InterFaceClass_List.Where(ifc =>
                        ifc.Str_Title.Equals("模组主界面"))
                    .FirstOrDefault();

            // Items are split by Str_Datatype into the lists and single items the module view
            // binds to, the same way MainRunMethod does for the main view.
            EI_Items_M = interFaceClass.Item_List.Where(ic => ic.Str_Datatype == "EI").ToList();
            BI_Items_M = interFaceClass.Item_List.Where(ic => ic.Str_Datatype == "BI").ToList();
            AI_Items_M = interFaceClass.Item_List.Where(ic => ic.Str_Datatype == "AI").ToList();


            WI_Item_M = interFaceClass.Item_List.FirstOrDefault(ic => ic.Str_Datatype == "WI");
            PI_Item_M = interFaceClass.Item_List.FirstOrDefault(ic => ic.Str_Datatype == "PI");
            FI_Item_M = interFaceClass.Item_List.FirstOrDefault(ic => ic.Str_Datatype == "FI");

            // ModuleStatus polling sends this module's Module_Command every cycle, with
            // Speed_MSM[2] between sends.
            Data_Return_Analysis = new ReturnModelClass(interFaceClass, string.Empty,
                module_class, RunStatusEnum.ModuleStatus);
        }


        /// <summary>
        /// 开始运行主界面
        /// </summary>
        private void MainRunMethod()
        {
            // Finds "系统主界面" wherever it stands in the file.
            InterFaceClass interFaceClass =
                System_Root.InterFaceClass_List.Where(ifc =>
                        ifc.Str_Title.Equals("系统主界面"))
                    .FirstOrDefault();

            // Lists take every item of a type; WI, PI and FI take the first item of their type, or
            // null if the config has none.
            EI_Items = interFaceClass.Item_List.Where(ic => ic.Str_Datatype == "EI").ToList();
            BI_Items = interFaceClass.Item_List.Where(ic => ic.Str_Datatype == "BI").ToList();
            AI_Items = interFaceClass.Item_List.Where(ic => ic.Str_Datatype == "AI").ToList();
            WI_Item = interFaceClass.Item_List.FirstOrDefault(ic => ic.Str_Datatype == "WI");
            PI_Item = interFaceClass.Item_List.FirstOrDefault(ic => ic.Str_Datatype == "PI");
            FI_Item = interFaceClass.Item_List.FirstOrDefault(ic => ic.Str_Datatype == "FI");

            // Restores the "$$" list in case an update or setting left another one.
            SerilPort_Manager.Verify_Strs = new List<string> { "$$" };

            // MainStatus is the only request under which a parsed Num item resizes Module_Classes.
            Data_Return_Analysis = new ReturnModelClass(interFaceClass, string.Empty,
                null, RunStatusEnum.MainStatus);
            State_Model = RunStatusEnum.MainStatus;
        }

        /// <summary>
        /// 日志记录解析
        /// </summary>
        private void RecordAnalysisMethod(ReturnModelClass result_return)
        {
            // A total is stored only for items whose regex matches. A type with no match keeps its
            // old Str_Value, which Command_StartChanged and the read percentage use.
            foreach (ItemClass ic in result_return.Interface_Model.Item_List)
            {
                Regex reg_analysis = new Regex(ic.Str_Regex);
                Match match_analysis = reg_analysis.Match(result_return.Str_Return);
                if (match_analysis.Success)
                {
                    ic.Str_Value = match_analysis.Value;
                }
            }
        }

        private void RecordDataAnalysisMethod(ReturnModelClass returnmodelclass)
        {
            // The entry's Str_Regex splits the reply into one match per record. Each item's regex
            // is then run on that record text alone.
            Regex regex = new Regex(returnmodelclass.Interface_Model.Str_Regex);
            MatchCollection matchCollection = regex.Matches(returnmodelclass.Str_Return);
            int now_num = 0;
            StringBuilder stringBuilder=new StringBuilder();
            foreach (Match match_line in matchCollection)
            {
                //一条条数据
                string str_dataline = match_line.Value;

                DataRow dataRow = Data_Record.NewRow();

                // Item i goes into column i. Items that do not match leave their column empty and
                // add nothing to the CSV line.
                for (int i = 0; i < returnmodelclass.Interface_Model.Item_List.Count; i++)
                {
                    ItemClass ic = returnmodelclass.Interface_Model.Item_List[i];
                    Regex regex_analysis = new Regex(ic.Str_Regex);
                    Match match_analysis = regex_analysis.Match(str_dataline);

                    if (match_analysis.Success)
                    {
                        ic.Str_Value = Translate_Method(ic.Str_Tranlate, match_analysis.Value);
                        dataRow[i] = ic.Str_Value;
                        string str_value = ic.Str_Value;
                        // Values holding a comma are wrapped in double quotes, so they stay one
                        // CSV field: 1,2 is written as "1,2".
                        if (str_value.Contains(","))
                        {
                            str_value = str_value.Insert(0, "\"");
                            str_value = str_value.Insert(str_value.Length, "\"");
                        }

                        stringBuilder.Append(str_value).Append(",\t");
                    }
                }

                // Column 0 holds the record number; the last record of the batch decides the
                // progress below.
                now_num = Convert.ToInt32(dataRow[0]);
                Data_Record.Rows.Add(dataRow);
                // Removes the trailing ",\t", so each line ends with its last field.
                stringBuilder.Remove(stringBuilder.Length - 2, 2).AppendLine();
            }
            try
            {
                // The batch is appended to the file that DataRecordRunMethod started. A write
                // error is only shown in the operation log, and the read goes on.
                StaticClass.WriteLog($@"{Record_Mation.Directory_Str}\{Record_Mation.GetLogFileName()}",stringBuilder.ToString());
            }
            catch (Exception ex)
            {
                Str_Operatelog = ex.Message;
            }


            // Progress is measured from Start_Num to the type total: now 150, start 100, total 300
            // gives (150 - 100) * 100 / (300 - 100) = 25.
            if (int.TryParse(RecordType_List[RecordType_Index].Str_Value, out int num_max) && now_num > 0)
            {
                Complate_Percent_Record =
                    Math.Round(((now_num - Start_Num) * 100.0 / (num_max - Start_Num)), 2);
            }


            // "successfully!" anywhere in the reply ends the read: the request goes idle, progress
            // shows 100 and the tabs unlock.
            if (new Regex("successfully!").IsMatch(returnmodelclass.Str_Return))
            {
                Data_Return_Analysis.Running_Status = RunStatusEnum.NONESTATUS;
                Is_Record_End = true;
                Complate_Percent_Record = 100;
                Can_Tabcontrol_Changed = true;
            }
        }


        /// <summary>
        /// 通用扫描解析方法
        /// </summary>
        /// <param name="result_return"></param>
        private void MainAnalysisMethod(ReturnModelClass result_return)
        {
            // The entry's regex first picks the relevant block from the reply; each item regex is
            // then run only inside that block.
            Regex regex = new Regex(result_return.Interface_Model.Str_Regex);
            Match matche = regex.Match(result_return.Str_Return);
            if (matche.Success)
            {
                string str_temp = matche.Value;
                foreach (var t in result_return.Interface_Model.Item_List)
                {
                    // Items translated as "OL" are not parsed; they read "online" whenever the
                    // block matched and "offline" when the module status pattern below is seen.
                    if (t.Str_Tranlate == "OL")
                    {
                        t.Str_Value = "online";
                        continue;
                    }
                    Regex ra = new Regex(t.Str_Regex);
                    Match matchA = ra.Match(str_temp);
                    if (matchA.Success)
                    {
                        t.Str_Value = Translate_Method(t.Str_Tranlate, matchA.Value);
                        // The module count follows the Num value only while the live request is
                        // MainStatus. Info replies parsed for log reads and module clicks run with
                        // other statuses, so they leave the module list alone.
                        if (t.Str_Key.Equals("Num") && int.TryParse(t.Str_Value, out int num) && Data_Return_Analysis.Running_Status == RunStatusEnum.MainStatus)
                        {
                            Update_Module_Classes(num);
                        }
                    }
                }

            }
            else if (result_return.Running_Status == RunStatusEnum.ModuleStatus && new Regex("\\d{2}\\s+(\\d{2}:){2}\\d{2}\\s+(-\\s+){10,}-").Match(result_return.Str_Return).Success)
            {
                // Reached when a module status reply has no block match but shows a time stamp
                // followed by at least eleven dashes. The module then reads as offline and every
                // other item is cleared.
                foreach (var t in result_return.Interface_Model.Item_List)
                {
                    if (t.Str_Tranlate == "OL")
                    {
                        t.Str_Value = "offline";
                        continue;
                    }

                    t.Str_Value = "";

                }
            }

        }

        private void Update_Module_Classes(int num)
        {
            // The first count builds the collection; later counts add or remove at the end, so
            // existing ModuleClass objects and their positions stay as they are.
            if (Module_Classes == null)
            {
                Module_Classes = new ObservableCollection<ModuleClass>();
                for (int i = 0; i < num; i++)
                {
                    ModuleClass moduleClass = new ModuleClass();
                    moduleClass.SetModuleNum(i);
                    Module_Classes.Add(moduleClass);
                }
            }
            else
            {
                // Growing from 4 to 6 adds modules numbered 4 and 5; shrinking from 4 to 2 gives
                // num_count -2 and removes the last two.
                int num_count = num - Module_Classes.Count();
                if (num_count > 0)
                {
                    for (int i = Module_Classes.Count(); i < num; i++)
                    {
                        ModuleClass moduleClass = new ModuleClass();
                        moduleClass.SetModuleNum(i);
                        Module_Classes.Add(moduleClass);
                    }
                }
                else if (num_count < 0)
                {
                    for (int i = num_count; i < 0; i++)
                    {
                        Module_Classes.RemoveAt(Module_Classes.Count - 1);
                    }
                }
            }
        }


        /// <summary>
        /// 数据扫描解析方法
        /// </summary>
        /// <param name="returnmodelclass"></param>
        private void DataAnalysisMethod(ReturnModelClass returnmodelclass)
        {
            // Rows are built into a new collection and assigned once, so the view gets one change
            // per scan reply.
            ObservableCollection<ObservableCollection<string>> list_list = new ObservableCollection<ObservableCollection<string>>();

            Regex regex = new Regex(returnmodelclass.Interface_Model.Str_Regex);
            MatchCollection matchCollection = regex.Matches(returnmodelclass.Str_Return);
            foreach (Match match_line in matchCollection)
            {
                string str_line = match_line.Value;
                ObservableCollection<string> item_list = new ObservableCollection<string>();
                foreach (ItemClass ic in returnmodelclass.Interface_Model.Item_List)
                {
                    Regex regex_analysis = new Regex(ic.Str_Regex);
                    Match match_analysis = regex_analysis.Match(str_line);
                    // Only matching items are added, so rows can be shorter than Title_List when a
                    // field is missing.
                    if (match_analysis.Success)
                    {
                        ic.Str_Value = Translate_Method(ic.Str_Tranlate, match_analysis.Value);
                        item_list.Add(ic.Str_Value);
                    }


                }

                list_list.Add(item_list);
            }

            // The rows are written to Path_Scanlog on a pool thread. A failed write only sets the
            // operation log.
            Item_List_List = list_list;

            //线程记录log
            Task.Run(() =>
            {
                try
                {
                    StaticClass.WriteLog(Path_Scanlog, Item_List_List);
                }
                catch (Exception ex)
                {
                    Str_Operatelog = ex.Message;
                }
            });
        }

        /// <summary>
        /// 连接设备
        /// </summary>
        private async void Connect_Device_Method(bool isconnect)
        {
            string str_result = string.Empty;
            // The port work runs on a pool thread. The result and the status changes are applied
            // back here, on the calling thread.
            bool is_success = await Task.Run(() =>
              {
                  if (isconnect)
                  {
                      // Closing first cancels the worker and waits, polling once a second, until
                      // it has left DoWork. Then "cmdquit" is sent and the port is disposed, so
                      // the loop never writes to a closed port.
                      BackgroundWorker_SendCommand.CancelAsync();
                      while (BackgroundWorker_SendCommand.IsBusy)
                      {
                          Thread.Sleep(1000);
                      }

                      SerilPort_Manager.Write_Massage("cmdquit", out str_result);
                      SerilPort_Manager.Dispose_Serial_Port();
                  }
                  else
                  {

                      // First try: 115200 baud and the command_check command. A "$$"-verified
                      // reply means the device is already in command mode.
                      if (!SerilPort_Manager.Open_Serial_Port(Port_Name, 115200, out str_result))
                      {
                          return false;
                      }


                      if (IsCommandLineModel(out str_result))
                      {
                          return true;
                      }

                      /*串口重置后没有返回*/
                      if (!SerilPort_Manager.Open_Serial_Port(Port_Name, 9600, out str_result))
                      {
                          return false;
                      }
                      // Otherwise the port is reopened at 9600 baud and the command_switch_mode
                      // bytes are sent; the setting holds bytes separated by spaces. The
                      // connection then returns to 115200 and is checked again.
                      byte[] be_first = StaticClass.String_To_Byte_List(ConfigurationManager.AppSettings["command_switch_mode"], ' ');
                      if (SerilPort_Manager.Write_Massage(be_first))
                      {
                          if (!SerilPort_Manager.Open_Serial_Port(Port_Name, 115200, out str_result))
                          {
                              return false;
                          }

                          if (IsCommandLineModel(out str_result))
                          {
                              return true;
                          }

                          return false;
                      }

                      return false;

                  }

                  return true;
              });


            if (is_success)
            {

                // Starting the worker only after Is_PortOpen is true matters, because the loop
                // cancels itself on its first pass while the flag is false.
                if (isconnect)
                {
                    Is_PortOpen = false;
                }
                else
                {
                    Is_PortOpen = true;
                    BackgroundWorker_SendCommand.RunWorkerAsync();
                }

                Str_Operatelog = "success";
                // MainRunMethod runs after either a connect or a disconnect succeeds; after a
                // disconnect it only resets the main lists and the request, since the worker has
                // stopped.
                MainRunMethod();
            }
            else
            {
                Str_Operatelog = str_result;
            }

            Is_Connecting = false;
        }

        /// <summary>
        /// 解释方法
        /// </summary>
        /// <param name="str_tranlate"></param>
        /// <param name="str_value"></param>
        /// <returns></returns>
        private string Translate_Method(string str_tranlate, string str_value)
        {
            // An empty translation key returns the raw text. "SE" maps each slash-separated code
            // through SignExplain_Root. A key containing "*" multiplies a number by a factor, and
            // any other key returns the text unchanged.
            if (string.IsNullOrWhiteSpace(str_tranlate))
            {
                return str_value;
            }
            else if (str_tranlate == "SE")
            {
                // Each code is looked up by key. An unknown code adds nothing but still gets its
                // slash, so "A/X/B" with X unknown gives "textA//textB".
                StringBuilder sb_explain = new StringBuilder();
                string[] str_values = str_value.Split('/');
                for (int i = 0; i < str_values.Length; i++)
                {
                    string item = str_values[i];
                    sb_explain.Append(SignExplain_Root.Item_List.FirstOrDefault(obj => obj.Str_Key.Equals(item))
                        ?.Str_Value);
                    sb_explain.Append("/");
                }

                // Drops the final slash added after the last code.
                return sb_explain.Remove(sb_explain.Length - 1, 1).ToString();
            }
            else if (str_tranlate.Contains("*"))
            {
                // Reads the factor after "N*", "S*" or "P*"; for example "N*0.1" gives 0.1. A
                // factor that does not parse returns the raw value.
                if (double.TryParse(new Regex("(?<=[NSP]\\*)\\d+(\\.)?\\d*").Match(str_tranlate).Value, out double num_res))
                {
                    if (str_tranlate.Contains("N*"))
                    {
                        if (int.TryParse(str_value, out int num))
                        {
                            return (num_res * num).ToString();
                        }

                        return str_value;
                    }
                    else if (str_tranlate.Contains("S*") || str_tranlate.Contains("P*"))
                    {
                        // For S and P the integer just before that letter is taken from the value:
                        // key "S*2" and value "30S" gives 30 * 2 = 60. An integer that does not
                        // parse returns the raw value.
                        if (int.TryParse(
                            new Regex($"\\d+(?={new Regex("[PS](?=\\*)").Match(str_tranlate).Value})").Match(str_value)
                                .Value, out int num))
                        {
                            return (num_res * num).ToString();
                        }

                        return str_value;
                    }

                    return str_value;
                }


                return str_value;
            }

            return str_value;
        }

        /// <summary>
        /// 判断是否是命令行模式
        /// </summary>
        /// <returns></returns>
        private bool IsCommandLineModel(out string str_result)
        {
            // The check command comes from the command_check app setting; the mode counts as
            // active only when Write_Massage reports success with the "$$" list.
            string checkcommand = ConfigurationManager.AppSettings["command_check"];

            SerilPort_Manager.Verify_Strs = new List<string> { "$$" };
            if (SerilPort_Manager.Write_Massage(checkcommand, 2000, out str_result))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void InitializeViewModel_MainWIndow()
        {
            // Gets the single serial manager through GetSerilPortManager. The worker loop and the
            // UI-side tasks all send through this one instance.
            Port_List = StaticClass.GetPortNames();
            SerilPort_Manager = SerilPortManager.GetSerilPortManager();

            Is_PortOpen = false;
            Is_RunSendCommand = false;
            // The loop needs a non-null request from its first pass, so it starts idle.
            Data_Return_Analysis = new ReturnModelClass(null, string.Empty,
                null, RunStatusEnum.NONESTATUS);
            Status_Updateing = 0;
            // True means no read is running, so the view starts in the idle log state.
            Is_Record_End = true;
            Is_Connecting = false;


            /*首页标题*/
            Str_Title = ConfigurationManager.AppSettings["versions"];
            /*配置文件*/
            string speed_Msm = ConfigurationManager.AppSettings["speed_msm"];

            // Sets the static record_return value on the manager type, not on this instance.
            SerilPortManager.Record_Return = ConfigurationManager.AppSettings["record_return"];

            if (string.IsNullOrWhiteSpace(speed_Msm))
            {
                Speed_MSM = new[] { 2000, 2000, 2000 };
            }
            else
            {
                // Entries may be separated by space, underscore, comma or a full-width comma;
                // "500_1000" gives [500, 1000, 2000], the missing third falling back to 2000.
                string[] msm_strs =
                    speed_Msm.Split(new[] { " ", "_", ",", "，" }, StringSplitOptions.RemoveEmptyEntries);


                Speed_MSM = new int[3];
                for (int i = 0; i < Speed_MSM.Length; i++)
                {
                    Speed_MSM[i] = msm_strs.Length > i && int.TryParse(msm_strs[i], out int item) ? item : 2000;
                }
            }


            /*记录数据*/
            foreach (ItemClass ic in System_Root.InterFaceClass_List
                .FirstOrDefault(ifc => ifc.Str_Title.Equals("日志扫描"))
                .Item_List)
            {
                // DataTable column names use '_' instead of '.'; the column order follows the
                // "日志扫描" items, which RecordDataAnalysisMethod relies on when writing by index.
                Data_Record.Columns.Add(ic.Str_Key.Replace('.', '_'), typeof(string));
            }
        }


        #endregion


        /// <summary>
        /// 用于更新线程阻塞
        /// </summary>
        private static readonly AutoResetEvent WaitModel = new AutoResetEvent(false);


    }
}
