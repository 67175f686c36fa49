// Stand-in for the time clock SDK's COM class zkemkeeper.CZKEMClass and for the device itself,
// neither of which is on these machines. A device is the text file Device_<IP>.txt in the working
// folder: line 1 is "vendor@password" (an empty password, or 0, means none), then one punch a
// line, "EnrollNumber@VerifyMethod@AttState@yyyy-MM-dd HH:mm:ss".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

namespace zkemkeeper
{
    public delegate void _IZKEMEvents_OnAttTransactionExEventHandler(string EnrollNumber, int IsInValid, int AttState, int VerifyMethod, int Year, int Month, int Day, int Hour, int Minute, int Second, int WorkCode);

    public class CZKEMClass
    {
        // Only the object that called RegEvent last raises real-time events.
        static volatile CZKEMClass Registered;

        string Device;
        string Vendor;
        int CommPassword;
        int LastError;
        volatile int Connection;
        Queue<string[]> Buffer = new Queue<string[]>();

        public event _IZKEMEvents_OnAttTransactionExEventHandler OnAttTransactionEx;

        public bool SetCommPassword(int CommKey)
        {
            CommPassword = CommKey;
            return Done(0);
        }

        /// <summary>
        /// Port is ignored in this stub; the real SDK connects to IPAdd on that port.
        /// </summary>
        public bool Connect_Net(string IPAdd, int Port)
        {
            Disconnect();
            string file = Path.GetFullPath("Device_" + IPAdd + ".txt");
            if (!File.Exists(file))
                return Done(-1);
            string[] header = Lines(file)[0].Split('@');
            int password = header[1] == "" ? 0 : Convert.ToInt32(header[1]);
            if (password != 0 && password != CommPassword)
                return Done(-6);
            Device = file;
            Vendor = header[0];
            return Done(0);
        }

        public bool GetVendor(ref string strVendor)
        {
            strVendor = Vendor;
            return Done(Device == null ? -1 : 0);
        }

        /// <summary>
        /// dwMachineNumber and EventMask are ignored here: this stub raises only
        /// OnAttTransactionEx, from a thread that rereads the file every second, while the real SDK
        /// raises the event kinds the mask selects.
        /// </summary>
        public bool RegEvent(int dwMachineNumber, int EventMask)
        {
            Registered = this;
            string device = Device;
            int connection = Connection;
            int seen = Punches(device).Count;
            new Thread(() =>
            {
                while (true)
                {
                    Thread.Sleep(1000);
                    if (Registered != this || Connection != connection)
                        return;
                    List<string[]> punches = Punches(device);
                    for (; seen < punches.Count; seen++)
                    {
                        DateTime time = Time(punches[seen]);
                        OnAttTransactionEx?.Invoke(punches[seen][0], 0, Convert.ToInt32(punches[seen][2]), Convert.ToInt32(punches[seen][1]),
                            time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second, 0);
                    }
                }
            }) { IsBackground = true }.Start();
            return Done(0);
        }

        public bool ReadGeneralLogData(int dwMachineNumber)
        {
            Buffer = new Queue<string[]>(Punches(Device));
            LastError = 0;
            return Buffer.Count > 0;
        }

        public bool SSR_GetGeneralLogData(int dwMachineNumber, out string dwEnrollNumber, out int dwVerifyMode, out int dwInOutMode,
            out int dwYear, out int dwMonth, out int dwDay, out int dwHour, out int dwMinute, out int dwSecond, ref int dwWorkCode)
        {
            bool found = Buffer.Count > 0;
            string[] punch = found ? Buffer.Dequeue() : new[] { "", "0", "0", "0001-01-01 00:00:00" };
            DateTime time = Time(punch);
            dwEnrollNumber = punch[0];
            dwVerifyMode = Convert.ToInt32(punch[1]);
            dwInOutMode = Convert.ToInt32(punch[2]);
            dwYear = time.Year;
            dwMonth = time.Month;
            dwDay = time.Day;
            dwHour = time.Hour;
            dwMinute = time.Minute;
            dwSecond = time.Second;
            dwWorkCode = 0;
            LastError = 0;
            return found;
        }

        /// <summary>
        /// bFlag is ignored and nothing is locked; the real SDK disables or re-enables the device's
        /// own keypad and screen with it.
        /// </summary>
        public bool EnableDevice(int dwMachineNumber, bool bFlag)
        {
            return Done(Device == null ? -1 : 0);
        }

        public void Disconnect()
        {
            Device = null;
            Connection++;
        }

        public bool GetLastError(ref int dwErrorCode)
        {
            dwErrorCode = LastError;
            return true;
        }

        bool Done(int Error)
        {
            LastError = Error;
            return Error == 0;
        }

        // The file is read while the test or the user may be appending to it.
        static string[] Lines(string file)
        {
            using (StreamReader reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return reader.ReadToEnd().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        static List<string[]> Punches(string file)
        {
            return Lines(file).Skip(1).Select(line => line.Split('@')).ToList();
        }

        static DateTime Time(string[] punch)
        {
            return DateTime.ParseExact(punch[3], "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
