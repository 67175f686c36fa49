/*
 * Runs as a tray program that pulls attendance records from networked devices through the
 * zkemkeeper SDK and writes them to SQL Server. The constructor reads ConnectionString.txt,
 * Devices.txt and ServiceOption.txt from the working directory, waits for the local SQL Server
 * service and then starts one background download cycle. ReConnectTimer and the first context-menu
 * item start later cycles through ReConnect_Tick, and the Connecting flag allows only one cycle at
 * a time. Each cycle connects to every active device through the single object axCZKEM1, reads its
 * log and passes the records to one of two save paths, chosen by DatabaseName, which skip records
 * already stored. The same DatabaseName choice picks the real-time transaction handler, and the
 * notify icon tooltip carries status and error text throughout.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.IO;
using System.ServiceProcess;
namespace RenraTra
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Every device operation shown here goes through axCZKEM1; the other objects are reached
        /// only through Get_zkemkeeper. ReConnect_Tick replaces all twenty-one with new instances
        /// before each new cycle, so a reference held across cycles points at a retired object.
        /// </summary>
        public static zkemkeeper.CZKEMClass axCZKEM1 = new zkemkeeper.CZKEMClass();
        public static zkemkeeper.CZKEMClass axCZKEM2 = new zkemkeeper.CZKEMClass();
                
        public static zkemkeeper.CZKEMClass axCZKEM3 = new zkemkeeper.CZKEMClass();
        public static zkemkeeper.CZKEMClass axCZKEM4 = new zkemkeeper.CZKEMClass();
        public static zkemkeeper.CZKEMClass axCZKEM5 = new zkemkeeper.CZKEMClass();
        public static zkemkeeper.CZKEMClass axCZKEM6 = new zkemkeeper.CZKEMClass();
        public static zkemkeeper.CZKEMClass axCZKEM7 = new zkemkeeper.CZKEMClass();
        public static zkemkeeper.CZKEMClass axCZKEM8 = new zkemkeeper.CZKEMClass();
        public static zkemkeeper.CZKEMClass axCZKEM9 = new zkemkeeper.CZKEMClass();
        public static zkemkeeper.CZKEMClass axCZKEM10 = new zkemkeeper.CZKEMClass();
        public static zkemkeeper.CZKEMClass axCZKEM11 = new zkemkeeper.CZKEMClass();
        public static zkemkeeper.CZKEMClass axCZKEM12 = new zkemkeeper.CZKEMClass();
        public static zkemkeeper.CZKEMClass axCZKEM13 = new zkemkeeper.CZKEMClass();
        public static zkemkeeper.CZKEMClass axCZKEM14 = new zkemkeeper.CZKEMClass();
        public static zkemkeeper.CZKEMClass axCZKEM15 = new zkemkeeper.CZKEMClass();
        public static zkemkeeper.CZKEMClass axCZKEM16 = new zkemkeeper.CZKEMClass();
        public static zkemkeeper.CZKEMClass axCZKEM17 = new zkemkeeper.CZKEMClass();
        public static zkemkeeper.CZKEMClass axCZKEM18 = new zkemkeeper.CZKEMClass();
        public static zkemkeeper.CZKEMClass axCZKEM19 = new zkemkeeper.CZKEMClass();
        public static zkemkeeper.CZKEMClass axCZKEM20 = new zkemkeeper.CZKEMClass();
        public static zkemkeeper.CZKEMClass axCZKEMGeneric = new zkemkeeper.CZKEMClass();
        /// <summary>
        /// Indexed by device slot, the same index ii used for IP, password, DeviceID and
        /// ServiceIsActive; twenty slots is the cap that Get_Devices_Info enforces. Connect_Lan
        /// sets bIsConnected, and ReConnect_Tick clears it for every slot.
        /// </summary>
        public static bool[] bIsConnected = new bool[20];
        /// <summary>
        /// Passed as the machine number to each SDK call made for slot ii.
        /// </summary>
        public static int[] iMachineNumber = new int[20];

        /// <summary>
        /// Filled from fields 0 to 3 of each Devices.txt line by Get_Devices_Info; fields after the
        /// fourth are ignored.
        /// </summary>
        string[] DeviceID = new string[20];
        string[] IP = new string[20];
        string[] password = new string[20];
        /// <summary>
        /// Holds the raw text from Devices.txt, and only the exact string "True" counts as active.
        /// Connect_Lan and both save methods set entries to "False", and only the constructor fills
        /// them again, so a deactivated slot stays off until the program restarts.
        /// </summary>
        string[] ServiceIsActive = new string[20];
        /// <summary>
        /// Number of slots read from Devices.txt, at most 20. The download loop and the
        /// deactivate-all loops run up to this count.
        /// </summary>
        int NumberOfDevices;
        /// <summary>
        /// Only the exact, case-sensitive value "dbDataCenter" selects the dbdatacenter save path
        /// and real-time handler. Any other value, including this empty default when
        /// ServiceOption.txt cannot be read, selects the dbinoutcontrolmanagement path.
        /// </summary>
        string DatabaseName = "";
        ListView lvLogs = new ListView();
        /// <summary>
        /// Holds the first line of ConnectionString.txt, or "-1" when the file cannot be read, and
        /// is passed unchanged to every SqlHelper call.
        /// </summary>
        string ConnectionString;
        BackgroundWorker bg_connect_lan = new BackgroundWorker();
        ArrayList axCZKEMs = new ArrayList();
        BackgroundWorker bg_Get_Device_Data = new BackgroundWorker();
        BackgroundWorker bg_Connect_GetData = new BackgroundWorker();
        BackgroundWorker bg_CheckTimeOut = new BackgroundWorker();

        /// <summary>
        /// True while a download cycle runs. It is set on the UI thread before the worker starts
        /// and cleared in RunWorkerCompleted, so ReConnect_Tick ignores timer ticks and menu clicks
        /// that arrive mid-cycle.
        /// </summary>
        bool Connecting = false;
        bool IconVisible = true;
        /// <summary>
        /// When false, the record-count tips are replaced by one fixed message. The value comes
        /// from the fourth line of ServiceOption.txt.
        /// </summary>
        bool CompleteMessage = true;
        /// <summary>
        /// Read only by bg_CheckTimeOut_DoWork, which loops while Waiting is true and counts its
        /// 100 ms passes in Wait_Counter.
        /// </summary>
        private int Wait_Counter = 0;
        private bool Waiting = false;
        public Form1()
        {
            InitializeComponent();
            ConnectionString = Load_Connection_String();
            // In the worst case the loop makes four 20-second waits with a 5-second sleep between
            // each, about 95 seconds. The check below adds one more 20-second wait, all before the
            // constructor returns.
            int c = 0;
            while (!Wait_For_SQLSERVER() && c < 3)
            {
                System.Threading.Thread.Sleep(5000);
                c++;
            }
            // Calls Wait_For_SQLSERVER again, so a service that started during the last sleep
            // counts as running. On failure only the tip text changes, and ConnectionString stays
            // as loaded.
            if (!Wait_For_SQLSERVER())
            {
                if (notifyIcon1 != null)
                {
                    string BalloonTipText = "سرور داده محلی پیدا نشد. استفاده از سرور شبکه";
                    notifyIcon1.BalloonTipText = BalloonTipText;
                    notifyIcon1.BalloonTipTitle = "تشخیص چهره";
                    notifyIcon1.Text = notifyIcon1.BalloonTipTitle + "\n" + notifyIcon1.BalloonTipText;
                }
            }
            // This call sits outside any try, so a missing Devices.txt throws out of the
            // constructor.
            Get_Devices_Info();
            bg_CheckTimeOut.DoWork += new DoWorkEventHandler(bg_CheckTimeOut_DoWork);
            try
            {
                // ServiceOption.txt holds four lines in this order: reconnect interval in
                // milliseconds, database name, icon visibility and complete-message flag, each
                // value taken after the first '@'. An exception at any line skips the rest and
                // leaves those settings at their defaults, while settings read before it stay
                // applied. Causes include a missing file, a line without '@', an interval above
                // Int32.MaxValue or a negative interval.
                StreamReader SR = new StreamReader(Directory.GetCurrentDirectory() + "\\ServiceOption.txt");
                string line = SR.ReadLine();
                // An interval of 0 turns the reconnect timer off.
                if (Convert.ToInt64(line.Split('@')[1]) == 0)
                    ReConnectTimer.Enabled = false;
                else ReConnectTimer.Interval = Convert.ToInt32(line.Split('@')[1]);
                line = SR.ReadLine();
                DatabaseName = line.Split('@')[1];
                line = SR.ReadLine();
                // False disposes the tray icon at once. Dispose does not clear the field, so the
                // notifyIcon1 != null checks elsewhere still pass and later text assignments go to
                // the disposed object.
                IconVisible = Convert.ToBoolean(line.Split('@')[1]);
                if (!IconVisible)
                    notifyIcon1.Dispose();
                line = SR.ReadLine();
                CompleteMessage = Convert.ToBoolean(line.Split('@')[1]);
                SR.Close();
            }
            catch { }            
            bg_Connect_GetData.DoWork += new DoWorkEventHandler(bg_Connect_GetData_DoWork);
            bg_Connect_GetData.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bg_Connect_GetData_RunWorkerCompleted);
            // Set before the first cycle starts, so ReConnect_Tick ignores any tick or click that
            // arrives while this cycle runs.
            Connecting = true;
            bg_Connect_GetData.RunWorkerAsync();
        }

        /// <summary>
        /// One download cycle: connects to each active device in turn and downloads its log. The
        /// real-time handler that matches DatabaseName is subscribed to this cycle's axCZKEM1.
        /// </summary>
        private void bg_Connect_GetData_DoWork(object sender, DoWorkEventArgs e)
        {
            // A handler is added each time the worker runs. It does not pile up on one object,
            // because ReConnect_Tick creates a new axCZKEM1 before every later cycle.
            if (DatabaseName == "dbDataCenter")
                axCZKEM1.OnAttTransactionEx += new zkemkeeper._IZKEMEvents_OnAttTransactionExEventHandler(axCZKEM1_OnAttTransactionEx);
            else axCZKEM1.OnAttTransactionEx += new zkemkeeper._IZKEMEvents_OnAttTransactionExEventHandler(axCZKEM1_OnAttTransactionEx2);
            // Devices are handled one after another on the worker thread through the same
            // axCZKEM1. If a save method deactivates all slots, the remaining iterations find no
            // "True" entry and the cycle ends without connecting to them.
            for (int ii = 0; ii < NumberOfDevices; ii++)
            {
                if (ServiceIsActive[ii] == "True")
                {
                    // Port 4370 is passed for every device, because Devices.txt carries no port.
                    Connect_Lan(ii, 4370);
                    if (bIsConnected[ii])
                        Get_Device_Data(ii);
                }
            }
        }

        /// <summary>
        /// Polls every 100 ms while Waiting is true. From the 51st pass, about five seconds in,
        /// each pass also calls Application.DoEvents. Wait_Counter is not reset here, so a second
        /// run starts above 50 and pumps messages at once.
        /// </summary>
        private void bg_CheckTimeOut_DoWork(object sender, DoWorkEventArgs e)
        {
            while (Waiting)
            {
                Wait_Counter++;
                if (Wait_Counter > 50)
                    Application.DoEvents();
                System.Threading.Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Blocks for up to 20 seconds until the default-instance service MSSQLSERVER reaches
        /// Running, and returns true as soon as it does. WaitForStatus throws on timeout, and a
        /// service that does not exist also throws; both cases land in the catch and return false.
        /// </summary>
        private bool Wait_For_SQLSERVER()
        {
            try
            {
                ServiceController MyService = new ServiceController("MSSQLSERVER");
                MyService.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 20));
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Clearing the flag is what lets ReConnect_Tick start another cycle. This handler runs
        /// even when DoWork threw.
        /// </summary>
        private void bg_Connect_GetData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Connecting = false;
        }

        /// <summary>
        /// Application.Restart closes this instance and starts a new one, which rereads every
        /// configuration file and refills ServiceIsActive.
        /// </summary>
        private void Terminate_Rerun_Program()
        {
            Application.Restart();
        }

        /// <summary>
        /// Reads Devices.txt as one "IP@password@id@active" line per device. Reading stops at the
        /// end of the file, at a line with fewer than four fields, or after 20 devices, the size of
        /// the fixed arrays. The tip shows the active count over the total, for example 3/5.
        /// </summary>
        private void Get_Devices_Info()
        {
            StreamReader SR = new StreamReader(Directory.GetCurrentDirectory() + "\\Devices.txt");
            string line = SR.ReadLine();            
            // words is null only when the file is empty. The loop test checks line first, so words
            // is never dereferenced in that case.
            string[] words=line?.Split('@');
            int ii=0,counter=0;
            while (line != null && words.Length > 3 && ii < IP.Length)
            {
                IP[ii] = words[0];
                password[ii] = words[1];
                DeviceID[ii] = words[2];
                ServiceIsActive[ii] = words[3];
                if (ServiceIsActive[ii] == "True")
                    counter++;
                line = SR.ReadLine();
                // At end of file, words keeps the previous line's fields, but the loop stops on
                // line == null before using them.
                if (line != null)
                    words = line.Split('@');                
                ii++;
            }
            NumberOfDevices = ii;
            if (notifyIcon1 != null)
            {
                string BalloonTipText = "تعداد دستگاه های فعال " + counter.ToString() + "/" + NumberOfDevices;
                notifyIcon1.BalloonTipText= BalloonTipText;
                notifyIcon1.BalloonTipTitle = "تشخیص چهره";
                notifyIcon1.Text = notifyIcon1.BalloonTipTitle + "\n" + notifyIcon1.BalloonTipText;
            }
            SR.Close();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
        }        

        /// <summary>
        /// Real-time handler for the dbdatacenter path, attached in bg_Connect_GetData_DoWork. It
        /// stores one event in tblInOutData with the same encoding SaveToDataCenterDB uses: card
        /// padded to ten digits, date as yyMMdd and time as HHmmss, both as integers. Where the
        /// batch path stores DeviceID, it writes the literal 'RT'. Any exception is swallowed, so a
        /// failed insert leaves no trace.
        /// </summary>
        private void axCZKEM1_OnAttTransactionEx(string sEnrollNumber, int iIsInValid, int iAttState, int iVerifyMethod, int iYear, int iMonth, int iDay, int iHour, int iMinute, int iSecond, int iWorkCode)
        {
            int counter = 0;
            string SQLM = "";
            string Pin, VerifyMode, InOutMode, Date, Time, Message, Param = "";
            int Cnt = 0;
            try
            {
                Pin = sEnrollNumber;
                // Left-pads to ten characters, so "123" becomes "0000000123". An enrollment number
                // longer than ten characters keeps only its last ten.
                Pin = "0000000000" + Pin;
                Pin = Pin.Substring(Pin.Length - 10, 10);
                VerifyMode = iVerifyMethod.ToString();
                InOutMode = iAttState.ToString();
                InOutMode = ConvertFaceCodeToInOutCode(InOutMode);
                // These date and minute-of-day values are replaced below, and only the yyMMdd and
                // HHmmss forms reach the query. Time must still parse as Int16 here.
                Date = iYear.ToString() + "-" + iMonth.ToString() + "-" + iDay.ToString() + " 00:00:00";
                Time = iHour.ToString() + ":" + iMinute.ToString() + ":" + iSecond.ToString();
                Time = Convert.ToString(Convert.ToInt16(Time.Split(':')[0]) * 60 + Convert.ToInt16(Time.Split(':')[1]));
                // Each part is taken modulo 100 and padded to two digits, so month 4 and day 9
                // give "0409". Hour 8, minute 5 and second 30 give "080530", which Convert.ToInt32
                // turns into 80530 with the leading zero gone.
                Date = Convert.ToString(iYear % 100).PadLeft(2, '0');
                Date = Date.Substring(Date.Length - 2, 2);
                Param = Convert.ToString(iMonth % 100).PadLeft(2, '0');
                Param = Param.Substring(Param.Length - 2, 2);
                Date += Param;
                Param = Convert.ToString(iDay % 100).PadLeft(2, '0');
                Param = Param.Substring(Param.Length - 2, 2);
                Date += Param;
                Time = Convert.ToString(iHour % 100).PadLeft(2, '0');
                Time = Time.Substring(Time.Length - 2, 2);
                Param = Convert.ToString(iMinute % 100).PadLeft(2, '0');
                Param = Param.Substring(Param.Length - 2, 2);
                Time += Param;
                Param = Convert.ToString(iSecond % 100).PadLeft(2, '0');
                Param = Param.Substring(Param.Length - 2, 2);
                Time += Param;
                Message = counter.ToString();
                SQLM = @"use dbdatacenter
                        select count(*) 
                       FROM [tblInOutData]
                       where 
                       [CardID]=@pPin and [date]=@pDate and [time]=@pTime";
                // Duplicate check on card, date and time; the insert below runs only when no row
                // matches.
                Cnt = Convert.ToInt16(SqlHelper.ExecuteScalar(ConnectionString, CommandType.Text, SQLM,
                    new SqlParameter("@pPin", Pin), new SqlParameter("@pDate", Convert.ToInt32(Date)), new SqlParameter("@pTime", Convert.ToInt32(Time))));
                if (Cnt == 0)
                {
                    // Values arrive as string parameters, and SQL Server converts them through the
                    // declared variables: InOutMode "202" becomes tinyint 202, and Date and Time
                    // become int. The column list is positional: card, date, time, mode, the
                    // constant 8, the source tag, 0 and null.
                    SQLM = @"use dbdatacenter 
                                declare @EN nvarchar(10) set @EN=@pPin declare @inoutmode tinyint set @inoutmode=@pInOutMode declare @date int set @date=@pDate declare @time int set @time=@pTime" +
                       @" insert [tblInOutData] values(@EN,@date,@time,@inoutmode,8,'RT',0,null)";
                    SqlHelper.ExecuteNonQuery(ConnectionString, CommandType.Text, SQLM,
                        new SqlParameter("@pPin", Pin), new SqlParameter("@pInOutMode", InOutMode), new SqlParameter("@pDate", Date), new SqlParameter("@pTime", Time));
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Real-time handler for the dbinoutcontrolmanagement path, mirroring SaveToInOutDB. The
        /// date is sent as the text "year-month-day 00:00:00" for a smalldatetime, and the time as
        /// minutes since midnight with seconds dropped, so 8:05:30 becomes 485. A record goes into
        /// tblInOut, with 'RT' as its source, only when neither tblInOutChange nor tblInOut already
        /// holds the same card, date and minute.
        /// </summary>
        private void axCZKEM1_OnAttTransactionEx2(string sEnrollNumber, int iIsInValid, int iAttState, int iVerifyMethod, int iYear, int iMonth, int iDay, int iHour, int iMinute, int iSecond, int iWorkCode)
        {
            string SQLM = "";
            string Pin, VerifyMode, InOutMode, Date, Time;
            int Cnt = 0, Cnt2 = 0;

            try
            {
                Pin = sEnrollNumber;
                Pin = "0000000000" + Pin;
                Pin = Pin.Substring(Pin.Length - 10, 10);
                VerifyMode = iVerifyMethod.ToString();
                InOutMode = iAttState.ToString();
                InOutMode = ConvertFaceCodeToInOutCode(InOutMode);
                Date = iYear.ToString() + "-" + iMonth.ToString() + "-" + iDay.ToString() + " 00:00:00";
                Time = iHour.ToString() + ":" + iMinute.ToString() + ":" + iSecond.ToString();
                Time = Convert.ToString(Convert.ToInt16(Time.Split(':')[0]) * 60 + Convert.ToInt16(Time.Split(':')[1]));
                SQLM = @"use dbinoutcontrolmanagement
                        select count(*) 
                       FROM [tblInOutChange]
                       where 
                       [inoutcard]=@pPin and [inoutdate]=@pDate and [inouttime]=@pTime";
                Cnt = Convert.ToInt16(SqlHelper.ExecuteScalar(ConnectionString, CommandType.Text, SQLM,
                    new SqlParameter("@pPin", Pin), new SqlParameter("@pDate", Date), new SqlParameter("@pTime", Convert.ToInt32(Time))));
                // Replace swaps the table name so the same query probes tblInOut. The insert
                // requires both counts to be zero.
                Cnt2 = Convert.ToInt16(SqlHelper.ExecuteScalar(ConnectionString, CommandType.Text, SQLM.Replace("tblInOutChange", "tblInOut"),
                    new SqlParameter("@pPin", Pin), new SqlParameter("@pDate", Date), new SqlParameter("@pTime", Convert.ToInt32(Time))));
                if (Cnt == 0 && Cnt2 == 0)
                {
                    SQLM = @"use dbinoutcontrolmanagement 
                                declare @EN nvarchar(10) set @EN=@pPin declare @inoutmode tinyint set @inoutmode=@pInOutMode declare @date smalldatetime set @date=@pDate declare @time smallint set @time=@pTime" +
                       @" insert [tblInOut] values(@EN,@date,@time,@inoutmode,'RT',0)";
                    SqlHelper.ExecuteNonQuery(ConnectionString, CommandType.Text, SQLM,
                        new SqlParameter("@pPin", Pin), new SqlParameter("@pInOutMode", InOutMode), new SqlParameter("@pDate", Date), new SqlParameter("@pTime", Time));
                }
            }
            catch (Exception eee)
            {
                // The exception text is trimmed to the 63-character tooltip limit; the balloon
                // text is left unchanged.
                notifyIcon1.Text = Tooltip_Text(eee.Message);
            }
        }

        private void bg_connect_lan_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        private void bg_Get_Device_Data_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Returns the first line of ConnectionString.txt, null for an empty file, or "-1" when the
        /// file cannot be opened or read.
        /// </summary>
        private string Load_Connection_String()
        {
            string Res = "";
            try
            {
                StreamReader SR = new StreamReader(Directory.GetCurrentDirectory() + "\\ConnectionString.txt");
                Res = SR.ReadLine();
                SR.Close();
            }
            catch
            {
                return "-1";
            }
            return Res;
        }

        /// <summary>
        /// Same pattern as Load_Connection_String, for IP.txt: first line, null when empty, "-1" on
        /// failure.
        /// </summary>
        private string Load_IP()
        {
            string Res = "";
            try
            {
                StreamReader SR = new StreamReader(Directory.GetCurrentDirectory() + "\\IP.txt");
                Res = SR.ReadLine();
                SR.Close();
            }
            catch
            {
                return "-1";
            }
            return Res;
        }

        /// <summary>
        /// Same pattern as Load_Connection_String, for Pass.txt: first line, null when empty, "-1"
        /// on failure.
        /// </summary>
        private string Load_Pass()
        {
            string Res = "";
            try
            {
                StreamReader SR = new StreamReader(Directory.GetCurrentDirectory() + "\\Pass.txt");
                Res = SR.ReadLine();
                SR.Close();
            }
            catch
            {
                return "-1";
            }
            return Res;
        }

        private void bg_Get_Device_Data_DoWork(object sender, DoWorkEventArgs e)
        {
        }

        /// <summary>
        /// Downloads and stores one device's log after Connect_Lan has connected slot ii.
        /// ReadGeneralLogData loads the records into axCZKEM1, and the chosen save method then
        /// walks them with SSR_GetGeneralLogData, so saving must follow the read. EnableDevice is
        /// called afterwards. Error code -2 from either step returns false at once; every other
        /// outcome returns true, even when the read failed. Progress goes to the Windows event log
        /// under source RenraTra.
        /// </summary>
        private bool Get_Device_Data(int ii)
        {
            int ilastError = 0;
            string Write_Read_Lan_Log = "";
            int InOutMode;
            int iYear;
            int iMonth;
            int iDay;
            int iHour;
            int iMinute;
            int iSecond;
            int ilegalcallback;
            int iWorkCode;
            string EN;
            int Counter = 0;
            int Saved = 0;
            

            // This first WriteEntry is outside every try. If writing under source RenraTra fails,
            // the exception leaves DoWork and ends the cycle.
            EventLog.WriteEntry("RenraTra", "downloading data: device seq= " + ii.ToString());
            lvLogs.Items.Clear();
            bool ReadSuccess = false;

            try
            {                
                ReadSuccess = axCZKEM1.ReadGeneralLogData(iMachineNumber[ii]);
                axCZKEM1.GetLastError(ref ilastError);

                EventLog.WriteEntry("RenraTra", "downloading return code: " + ilastError.ToString());

                // Returning here skips both saving and EnableDevice for this device.
                if (ilastError == -2)
                    return false;
            }
            catch (Exception eee)
            {
                EventLog.WriteEntry("RenraTra", eee.Message, EventLogEntryType.Error);
            }
            // ReadSuccess stays false when the read threw, so an exception leads to the error-code
            // logging branch.
            if (ReadSuccess)
            {
                EventLog.WriteEntry("RenraTra", "savind data to database");
                // Uses the same DatabaseName test as bg_Connect_GetData_DoWork, so batch and
                // real-time records go to the same database.
                if (DatabaseName == "dbDataCenter")
                    SaveToDataCenterDB(ii);
                else SaveToInOutDB(ii);
                EventLog.WriteEntry("RenraTra", "data saved in database");
            }
            else
            {
                try
                {
                    axCZKEM1.GetLastError(ref ilastError);
                    EventLog.WriteEntry("RenraTra", "last error code= " + ilastError.ToString());
                }
                catch { }
            }

            try
            {
                // Runs whether or not the read succeeded.
                axCZKEM1.EnableDevice(iMachineNumber[ii], true);
                axCZKEM1.GetLastError(ref ilastError);
                EventLog.WriteEntry("RenraTra", "device enabled return code: " + ilastError.ToString());

                if (ilastError == -2)
                    return false;
            }
            catch { }


            EventLog.WriteEntry("RenraTra", "data downloaded");
            return true;

        }

        /// <summary>
        /// Maps the device attendance state to the code used by the attendance database. Example:
        /// state 2 gives "202" and state 1 gives "235". Both 3 and 99 map to "237". Any other state
        /// gives "255", the largest tinyint, which the inserts then store as the mode.
        /// </summary>
        private string ConvertFaceCodeToInOutCode(string inoutmode)
        {
            switch (inoutmode)
            {
                case "0":
                    return "226";//ICNoCheck ورود کارت بدون چک پین
                case "99":
                    return "237";//خروج موقع استراحت-ICOutReload ‏شارژ کارت(باشگاه)
                case "3":
                    return "237";//خروج موقع استراحت-ICOutReload ‏شارژ کارت(باشگاه)
                case "1":
                    return "235";//نوع خروج/خروج کارت-ICOutCard  
                case "4":
                    return "204";//ICOutBurse ا دریافت کف پرداخت # الکترونیکی
                case "5":
                    return "236";//باز کردن در از طریق PC-ICOutPass 
                case "2":
                    return "202";//نوع ورود/ورود کارت-ICInCard
                default:
                    return "255";

            }

        }

        /// <summary>
        /// Walks the log loaded by ReadGeneralLogData and writes each record not already present to
        /// dbdatacenter.tblInOutData, tagged with DeviceID[ii]. Counter counts records read and
        /// Saved counts rows inserted; the tip reports both every 500 records and at the end. An
        /// exception on any record stops the walk, reports the error and deactivates every device
        /// slot, so the rest of this cycle and all later cycles skip every device.
        /// </summary>
        private void SaveToDataCenterDB(int ii)
        {
            int ilastError = 0;
            string Write_Read_Lan_Log = "";

            string EN;
            int InOutMode;
            int Res;
            int iYear;
            int iMonth;
            int iDay;
            int iHour;
            int iMinute;
            int iSecond;

            int Counter = 0;
            int Saved = 0;
            string Message = "";

            string SQLM;
            string Date;
            string Time;
            string Pin, VerifyMode, Param;
            int Cnt;
            string HelpLink = "";
            try
            {
                // SSR_GetGeneralLogData returns false once the loaded records are used up, which
                // ends the loop. Res is read as the verify mode and InOutMode as the raw
                // attendance state.
                while (axCZKEM1.SSR_GetGeneralLogData(iMachineNumber[ii], out EN, out Res, out InOutMode, out iYear, out iMonth, out iDay, out iHour, out iMinute, out iSecond, ref ilastError))
                {
                    Counter++;
                    try
                    {
                        Pin = EN;
                        Pin = "0000000000" + Pin;
                        Pin = Pin.Substring(Pin.Length - 10, 10);
                        VerifyMode = Res.ToString();
                        // InOutMode is reused to hold the mapped database code, so state 2 becomes
                        // 202.
                        InOutMode = Convert.ToInt32(ConvertFaceCodeToInOutCode(InOutMode.ToString()));

                        // Date is built as yyMMdd and Time as HHmmss, the same way as in the
                        // real-time handler, and both are compared as integers.
                        Date = Convert.ToString(iYear % 100).PadLeft(2, '0');
                        Date = Date.Substring(Date.Length - 2, 2);
                        Param = Convert.ToString(iMonth % 100).PadLeft(2, '0');
                        Param = Param.Substring(Param.Length - 2, 2);
                        Date += Param;
                        Param = Convert.ToString(iDay % 100).PadLeft(2, '0');
                        Param = Param.Substring(Param.Length - 2, 2);
                        Date += Param;

                        Time = Convert.ToString(iHour % 100).PadLeft(2, '0');
                        Time = Time.Substring(Time.Length - 2, 2);
                        Param = Convert.ToString(iMinute % 100).PadLeft(2, '0');
                        Param = Param.Substring(Param.Length - 2, 2);
                        Time += Param;
                        Param = Convert.ToString(iSecond % 100).PadLeft(2, '0');
                        Param = Param.Substring(Param.Length - 2, 2);
                        Time += Param;

                        Message = Counter.ToString();
                        SQLM = @"use dbdatacenter
                        select count(*) 
                       FROM [tblInOutData]
                       where 
                       [CardID]=@pPin and [date]=@pDate and [time]=@pTime";
                        Cnt = Convert.ToInt16(SqlHelper.ExecuteScalar(ConnectionString, CommandType.Text, SQLM,
                            new SqlParameter("@pPin", Pin), new SqlParameter("@pDate", Convert.ToInt32(Date)), new SqlParameter("@pTime", Convert.ToInt32(Time))));
                        if (Cnt == 0)
                        {
                            SQLM = @"use dbdatacenter 
                                declare @EN nvarchar(10) set @EN=@pPin declare @inoutmode tinyint set @inoutmode=@pInOutMode declare @date int set @date=@pDate declare @time int set @time=@pTime" +
                           @" insert [tblInOutData] values(@EN,@date,@time,@inoutmode,8,@pDevice,0,null)";
                            // Unlike the real-time handler, the source column holds DeviceID[ii]
                            // from Devices.txt.
                            SqlHelper.ExecuteNonQuery(ConnectionString, CommandType.Text, SQLM,
                                new SqlParameter("@pPin", Pin), new SqlParameter("@pInOutMode", InOutMode), new SqlParameter("@pDate", Date), new SqlParameter("@pTime", Time), new SqlParameter("@pDevice", DeviceID[ii]));
                            Saved++;
                        }
                        // The tip updates after every 500 records read, for example after records
                        // 500, 1000 and 1500, counting records read rather than rows inserted.
                        if (Counter % 500 == 0)
                        {
                            if (notifyIcon1 != null)
                            {
                                string BalloonTipText = "تعداد " + Saved.ToString() + " رکورد از " + Counter + " رکورد موجود ، در پایگاه داده ذخیره شد ";
                                BalloonTipText += "\n";
                                BalloonTipText += "دستگاه    " + IP[ii];
                                if (!CompleteMessage)
                                    BalloonTipText = "دریافت اطلاعات انجام شد";
                                notifyIcon1.BalloonTipText = BalloonTipText;
                                notifyIcon1.BalloonTipTitle = "تشخیص چهره";
                                notifyIcon1.Text = Tooltip_Text(notifyIcon1.BalloonTipTitle + "\n" + notifyIcon1.BalloonTipText);
                            }
                        }
                    }
                    catch (System.Exception eee)
                     {
                        // The two message checks set specific tips. The block after them then
                        // overwrites BalloonTipText with the raw exception message and Text with
                        // the title plus that message, so the exception text is what remains.
                        if (eee.Message.Contains("The server was not found"))
                        {
                            string BalloonTipText = "تنظیمات پایگاه داده اشتباه است";
                            if (notifyIcon1 != null)
                            {
                                notifyIcon1.BalloonTipText = BalloonTipText;
                                notifyIcon1.BalloonTipTitle = "تشخیص چهره";
                                notifyIcon1.Text = notifyIcon1.BalloonTipTitle + "\n" + notifyIcon1.BalloonTipText;
                            }
                        }
                        if (eee.Message.Contains("Could not locate entry in sysdatabases"))
                        {
                            string BalloonTipText = "پایگاه داده حضور و غیاب وجود ندارد";
                            if (notifyIcon1 != null)
                            {
                                notifyIcon1.BalloonTipText = BalloonTipText;
                                notifyIcon1.BalloonTipTitle = "تشخیص چهره";
                                notifyIcon1.Text = notifyIcon1.BalloonTipTitle + "\n" + notifyIcon1.BalloonTipText;
                            }
                        }
                        if (notifyIcon1 != null)
                        {
                            notifyIcon1.BalloonTipText = "خطا، تمام دستگاه ها غیر فعال می شوند";
                            notifyIcon1.BalloonTipText = eee.Message;
                            notifyIcon1.BalloonTipTitle = "تشخیص چهره";
                            notifyIcon1.Text = Tooltip_Text(notifyIcon1.BalloonTipTitle + "\n" + notifyIcon1.BalloonTipText);
                        }
                        // Marks every slot inactive and returns without the final summary tip.
                        // Only the constructor refills ServiceIsActive, so downloads stay off
                        // until the program restarts.
                        for (int i = 0; i < NumberOfDevices; i++)
                            ServiceIsActive[i] = "False";
                        return;
                    }
                }
            }
            catch
            {
            }
            // Also reached when the walk threw outside the per-record try, since the empty catch
            // above swallows that exception. Here Text holds only the trimmed balloon text,
            // without the title.
            if (notifyIcon1 != null)
            {
                string BalloonTipText = "تعداد " + Saved.ToString() + " رکورد از " + Counter.ToString() + "رکورد موجود، در پایگاه داده ذخیره شد ";
                if (!CompleteMessage)
                    BalloonTipText = "دریافت اطلاعات انجام شد";
                notifyIcon1.BalloonTipText = BalloonTipText;
                notifyIcon1.BalloonTipTitle = "تشخیص چهره";
                notifyIcon1.Text = Tooltip_Text(notifyIcon1.BalloonTipText);
            }
        }

        /// <summary>
        /// Same flow as SaveToDataCenterDB, but for dbinoutcontrolmanagement, with the date and
        /// time sent in the form the real-time handler for this path uses. A record is inserted
        /// into tblInOut only when neither tblInOutChange nor tblInOut already holds that card,
        /// date and minute. Errors are also written to the event log.
        /// </summary>
        private void SaveToInOutDB(int ii)
        {
            int ilastError = 0;
            string Write_Read_Lan_Log = "";

            string EN;
            int InOutMode;
            int Res;
            int iYear;
            int iMonth;
            int iDay;
            int iHour;
            int iMinute;
            int iSecond;

            int Counter = 0;
            int Saved = 0;
            string Message = "";

            string SQLM;
            string Date;
            string Time;
            string Pin, VerifyMode, Param;
            int Cnt,Cnt2;
            string HelpLink = "";
            try
            {
                while (axCZKEM1.SSR_GetGeneralLogData(iMachineNumber[ii], out EN, out Res, out InOutMode, out iYear, out iMonth, out iDay, out iHour, out iMinute, out iSecond, ref ilastError))
                {
                    Counter++;
                    try
                    {
                        Pin = EN;
                        Pin = "0000000000" + Pin;
                        Pin = Pin.Substring(Pin.Length - 10, 10);
                        VerifyMode = Res.ToString();
                        InOutMode = Convert.ToInt32(ConvertFaceCodeToInOutCode(InOutMode.ToString()));

                        Date = iYear.ToString() + "-" + iMonth.ToString() + "-" + iDay.ToString() + " 00:00:00";
                        Time = iHour.ToString() + ":" + iMinute.ToString() + ":" + iSecond.ToString();
                        // Uses hour and minute only: 13:47:59 gives 13*60+47 = 827. Two scans in
                        // the same minute therefore count as duplicates, and only the first is
                        // inserted.
                        Time = Convert.ToString(Convert.ToInt16(Time.Split(':')[0]) * 60 + Convert.ToInt16(Time.Split(':')[1]));

                        Message = Counter.ToString();
                        SQLM = @"use dbinoutcontrolmanagement
                        select count(*) 
                       FROM [tblInOutChange]
                       where 
                       [inoutcard]=@pPin and [inoutdate]=@pDate and [inouttime]=@pTime";
                        Cnt = Convert.ToInt16(SqlHelper.ExecuteScalar(ConnectionString, CommandType.Text, SQLM,
                            new SqlParameter("@pPin", Pin), new SqlParameter("@pDate", Date), new SqlParameter("@pTime", Convert.ToInt32(Time))));
                        Cnt2 = Convert.ToInt16(SqlHelper.ExecuteScalar(ConnectionString, CommandType.Text, SQLM.Replace("tblInOutChange","tblInOut"),
                            new SqlParameter("@pPin", Pin), new SqlParameter("@pDate", Date), new SqlParameter("@pTime", Convert.ToInt32(Time))));
                        // Both counts must be zero, so a record present only in tblInOutChange is
                        // not copied into tblInOut.
                        if (Cnt == 0 && Cnt2==0)
                        {
                            SQLM = @"use dbinoutcontrolmanagement 
                                declare @EN nvarchar(10) set @EN=@pPin declare @inoutmode tinyint set @inoutmode=@pInOutMode declare @date smalldatetime set @date=@pDate declare @time smallint set @time=@pTime" +
                           @" insert [tblInOut] values(@EN,@date,@time,@inoutmode,@pDevice,0)";
                            SqlHelper.ExecuteNonQuery(ConnectionString, CommandType.Text, SQLM,
                                new SqlParameter("@pPin", Pin), new SqlParameter("@pInOutMode", InOutMode), new SqlParameter("@pDate", Date), new SqlParameter("@pTime", Time), new SqlParameter("@pDevice", DeviceID[ii]));
                            Saved++;
                        }
                        if (Counter % 500 == 0)
                        {
                            if (notifyIcon1 != null)
                            {
                                string BalloonTipText = "تعداد " + Saved.ToString() + " رکورد از " + Counter + " رکورد موجود ، در پایگاه داده ذخیره شد ";
                                BalloonTipText += "\n";
                                BalloonTipText += "دستگاه    " + IP[ii];
                                if (!CompleteMessage)
                                    BalloonTipText = "دریافت اطلاعات انجام شد";
                                notifyIcon1.BalloonTipText = BalloonTipText;
                                notifyIcon1.BalloonTipTitle = "تشخیص چهره";
                                notifyIcon1.Text = Tooltip_Text(notifyIcon1.BalloonTipTitle + "\n" + notifyIcon1.BalloonTipText);
                            }
                        }
                    }
                    catch (System.Exception eer) 
                    {
                        EventLog.WriteEntry("RenraTra", "saving data error: " + eer.Message, EventLogEntryType.Error);
                        if (eer.Message.Contains("The server was not found"))
                        {
                            string BalloonTipText = "تنظیمات پایگاه داده اشتباه است";
                            if (notifyIcon1 != null)
                            {
                                notifyIcon1.BalloonTipText = BalloonTipText;
                                notifyIcon1.BalloonTipTitle = "تشخیص چهره";
                                notifyIcon1.Text = notifyIcon1.BalloonTipTitle + "\n" + notifyIcon1.BalloonTipText;
                            }
                        }
                        if (eer.Message.Contains("Could not locate entry in sysdatabases"))
                        {
                            string BalloonTipText = "پایگاه داده حضور و غیاب وجود ندارد";
                            if (notifyIcon1 != null)
                            {
                                notifyIcon1.BalloonTipText = BalloonTipText;
                                notifyIcon1.BalloonTipTitle = "تشخیص چهره";
                                notifyIcon1.Text = notifyIcon1.BalloonTipTitle + "\n" + notifyIcon1.BalloonTipText;
                            }
                        }
                        if (notifyIcon1 != null)
                        {
                            notifyIcon1.BalloonTipText = "خطا، تمام دستگاه ها غیر فعال می شوند";
                            notifyIcon1.BalloonTipText = eer.Message;
                            notifyIcon1.BalloonTipTitle = "تشخیص چهره";
                            notifyIcon1.Text = Tooltip_Text(notifyIcon1.BalloonTipTitle + "\n" + notifyIcon1.BalloonTipText);
                        }
                        // As in SaveToDataCenterDB, all slots stay inactive until the program
                        // restarts, and the final tip below is skipped.
                        for (int i = 0; i < NumberOfDevices; i++)
                            ServiceIsActive[i] = "False";
                        return;
                    }
                }
            }
            catch (System.Exception eer)
            {
                EventLog.WriteEntry("RenraTra", "saving data error: " + eer.Message, EventLogEntryType.Error);
            }
            if (notifyIcon1 != null)
            {
                string BalloonTipText = "تعداد " + Saved.ToString() + " رکورد از " + Counter + " رکورد موجود ، در پایگاه داده ذخیره شد ";
                BalloonTipText += "\n";
                BalloonTipText += "دستگاه    " + IP[ii];
                if (!CompleteMessage)
                    BalloonTipText = "دریافت اطلاعات انجام شد";
                notifyIcon1.BalloonTipText = BalloonTipText;
                notifyIcon1.BalloonTipTitle = "تشخیص چهره";
                notifyIcon1.Text = Tooltip_Text(notifyIcon1.BalloonTipTitle + "\n" + notifyIcon1.BalloonTipText);
            }
        }

        private void bg_connect_lan_DoWork(object sender, DoWorkEventArgs e)
        {
        }

        private void DisConnect_Lan()
        {
        }

        /// <summary>
        /// Connects axCZKEM1 to device ii. The comm password must parse as an Int32, otherwise
        /// Convert throws. An empty password skips SetCommPassword.
        /// </summary>
        private void Connect_Lan(int ii, int L_Port)
        {
            // This local IP hides the field, so the tip text below uses this device's address.
            string IP = this.IP[ii];
            string pass = password[ii];
            int idwErrorCode=0;
            if (pass != "")
                axCZKEM1.SetCommPassword(Convert.ToInt32(pass));
            // Opens the connection on the shared axCZKEM1. bIsConnected[ii] decides whether
            // Get_Device_Data runs for this slot.
            bIsConnected[ii] = axCZKEM1.Connect_Net(IP, L_Port);
            if (bIsConnected[ii] == true)
            {
                // GetVendor is queried twice. Any value other than the two accepted spellings
                // disconnects and clears bIsConnected[ii], but ServiceIsActive stays "True", so
                // the device is tried again next cycle.
                if (VendorCheck() != "CalviTro" && VendorCheck() != "Calvitro")
                {
                    if (notifyIcon1 != null)
                    { 
                        string BalloonTipText = "این دستگاه توسط welvoza پشتیبانی نمی شود";
                        notifyIcon1.BalloonTipText = BalloonTipText;
                        notifyIcon1.BalloonTipTitle = "تشخیص چهره";
                        notifyIcon1.Text = notifyIcon1.BalloonTipTitle + "\n" + notifyIcon1.BalloonTipText;
                    }
                    bIsConnected[ii] = false;
                    axCZKEM1.Disconnect();
                }
                else
                    axCZKEM1.RegEvent(iMachineNumber[ii], 65535);
            }
            else
            {
                axCZKEM1.GetLastError(ref idwErrorCode);
                // Only error code -6 changes state: the slot is marked inactive and stays so until
                // restart. Any other connect failure leaves the slot active for the next cycle and
                // shows no tip.
                if (idwErrorCode == -6)
                {
                    string BalloonTipText = "کلمه عبور اشتباه است";
                    BalloonTipText += "\n";
                    BalloonTipText += "دستگاه    " + IP;
                    ServiceIsActive[ii] = "False";
                    if (notifyIcon1 != null)
                    {
                        notifyIcon1.BalloonTipText = BalloonTipText;
                        notifyIcon1.BalloonTipTitle = "تشخیص چهره";
                        notifyIcon1.Text = notifyIcon1.BalloonTipTitle + "\n" + notifyIcon1.BalloonTipText;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the vendor string that GetVendor writes into Res for the connected device.
        /// </summary>
        private string VendorCheck()
        {
            string Res = "";
            axCZKEM1.GetVendor(ref Res);
            return Res;
        }

        /// <summary>
        /// NotifyIcon.Text takes at most 63 characters: a longer text keeps its first 63.
        /// </summary>
        private string Tooltip_Text(string Text)
        {
            return Text.Length > 63 ? Text.Substring(0, 63) : Text;
        }

        /// <summary>
        /// Runs the same path as a timer tick, so a click during a running cycle does nothing.
        /// </summary>
        private void CMS1_Click(object sender, EventArgs e)
        {
            ReConnect_Tick(null,null);
        }

        private void CMS2_Click(object sender, EventArgs e)
        {
            // Drops the tray image, then Application.Exit closes the forms and ends the message
            // loop.
            notifyIcon1.Icon=null;
            Application.Exit();
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        /// <summary>
        /// Maps slot ii to a per-device SDK object: 0 gives axCZKEM2 and 18 gives axCZKEM20. Any
        /// other value falls to axCZKEM1, including negatives and 19, the last slot of the 20-entry
        /// arrays.
        /// </summary>
        private zkemkeeper.CZKEMClass Get_zkemkeeper(int ii)
        {
            switch(ii)
            {
                case 0:
                    return axCZKEM2;
                case 1:
                    return axCZKEM3;
                case 2:
                    return axCZKEM4;
                case 3:
                    return axCZKEM5;
                case 4:
                    return axCZKEM6;
                case 5:
                    return axCZKEM7;
                case 6:
                    return axCZKEM8;
                case 7:
                    return axCZKEM9;
                case 8:
                    return axCZKEM10;
                case 9:
                    return axCZKEM11;
                case 10:
                    return axCZKEM12;
                case 11:
                    return axCZKEM13;
                case 12:
                    return axCZKEM14;
                case 13:
                    return axCZKEM15;
                case 14:
                    return axCZKEM16;
                case 15:
                    return axCZKEM17;
                case 16:
                    return axCZKEM18;
                case 17:
                    return axCZKEM19;
                case 18:
                    return axCZKEM20;
                default :
                    return axCZKEM1;
            }
        }

        private void notifyIcon1_Click(object sender, EventArgs e)
        {
            
        }

        private void notifyIcon1_BalloonTipClicked(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Starts a new download cycle unless one is running. It clears every connection flag,
        /// replaces all SDK objects and builds a fresh worker with the same two handlers, so the
        /// new axCZKEM1 carries no handler until the new DoWork attaches one. ServiceIsActive and
        /// the device list are not reloaded.
        /// </summary>
        private void ReConnect_Tick(object sender, EventArgs e)
        {
            if (Connecting)
                return;
            Connecting = true;
            // Connecting is false here, so the previous worker has already reached
            // RunWorkerCompleted before it is disposed.
            bg_Connect_GetData.Dispose();


            for (int ii = 0; ii < bIsConnected.Length; ii++)
            {
                bIsConnected[ii]=false;
            }

            // Each cycle starts from new SDK objects with no open connection and no event
            // handlers.
            axCZKEM1 = new zkemkeeper.CZKEMClass();
            axCZKEM2 = new zkemkeeper.CZKEMClass();

            axCZKEM3 = new zkemkeeper.CZKEMClass();
            axCZKEM4 = new zkemkeeper.CZKEMClass();
            axCZKEM5 = new zkemkeeper.CZKEMClass();
            axCZKEM6 = new zkemkeeper.CZKEMClass();
            axCZKEM7 = new zkemkeeper.CZKEMClass();
            axCZKEM8 = new zkemkeeper.CZKEMClass();
            axCZKEM9 = new zkemkeeper.CZKEMClass();
            axCZKEM10 = new zkemkeeper.CZKEMClass();
            axCZKEM11 = new zkemkeeper.CZKEMClass();
            axCZKEM12 = new zkemkeeper.CZKEMClass();
            axCZKEM13 = new zkemkeeper.CZKEMClass();
            axCZKEM14 = new zkemkeeper.CZKEMClass();
            axCZKEM15 = new zkemkeeper.CZKEMClass();
            axCZKEM16 = new zkemkeeper.CZKEMClass();
            axCZKEM17 = new zkemkeeper.CZKEMClass();
            axCZKEM18 = new zkemkeeper.CZKEMClass();
            axCZKEM19 = new zkemkeeper.CZKEMClass();
            axCZKEM20 = new zkemkeeper.CZKEMClass();

            axCZKEMGeneric = new zkemkeeper.CZKEMClass();

            bg_Connect_GetData = new BackgroundWorker();
            bg_Connect_GetData.DoWork += new DoWorkEventHandler(bg_Connect_GetData_DoWork);
            bg_Connect_GetData.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bg_Connect_GetData_RunWorkerCompleted);
            bg_Connect_GetData.RunWorkerAsync();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
           
        }

        /// <summary>
        /// ReConnectTimer ticks on the UI thread. Its designer interval is 1000000 ms, about 16.7
        /// minutes, unless the first line of ServiceOption.txt overrides it.
        /// </summary>
        private void ReConnectTimer_Tick(object sender, EventArgs e)
        {
            ReConnect_Tick(sender, e);
        }
    }
}
