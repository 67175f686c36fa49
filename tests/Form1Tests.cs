using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RenraTra.Tests
{
    // Each test runs Form1 as Program does, in a temp working folder holding the settings, the
    // device files of the device stand-in and the stand-in databases made from the schema.
    public class Form1Tests : IDisposable
    {
        /// <summary>
        /// One "name@value" setting a line; 600000 keeps the reconnect timer out of a test's span,
        /// and tests swap in 0, 3000 or another database name with Replace.
        /// </summary>
        const string Options = "ReConnectInterval@600000\nDatabaseName@dbinoutcontrolmanagement\nIconVisible@True\nCompleteMessage@True\n";
        /// <summary>
        /// Both lines are active (last field True) with password 0, which the device files here
        /// also use, so both connect.
        /// </summary>
        const string TwoActive = "127.0.0.1@0@7@True\n127.0.0.2@0@8@True\n";
        // Mono posts every form's worker completions to the first thread that ran a form, so the
        // forms run one after another on this one STA thread, each in Application.Run.
        static readonly BlockingCollection<Action> Jobs = new BlockingCollection<Action>();
        Form1 Form;
        ManualResetEvent Ended = new ManualResetEvent(false);

        /// <summary>
        /// Starts the single consumer of Jobs, on an STA thread as Main's [STAThread] gives the
        /// program; as a background thread it never keeps the test process alive.
        /// </summary>
        static Form1Tests()
        {
            Thread loop = new Thread(() => { foreach (Action job in Jobs.GetConsumingEnumerable()) job(); });
            loop.IsBackground = true;
            loop.SetApartmentState(ApartmentState.STA);
            loop.Start();
        }

        public Form1Tests()
        {
            string folder = Path.Combine(Path.GetTempPath(), "RenraTra." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Directory.SetCurrentDirectory(folder);
            foreach (string database in new[] { "dbinoutcontrolmanagement", "dbdatacenter" })
                Sql(database, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, database + ".sql")));
            File.WriteAllText("ConnectionString.txt", "Data Source=.");
        }

        public void Dispose()
        {
            // Close must run on the form's thread through Invoke, which needs a handle. Waiting
            // for Ended matters: the loop thread takes one job at a time, so a form left open
            // would leave the next test's Start waiting forever.
            if (Form != null && !Ended.WaitOne(0))
            {
                Until(() => Form.IsHandleCreated);
                Form.Invoke((Action)Form.Close);
                Ended.WaitOne(10000);
            }
        }

        void Start(string devices, string options)
        {
            File.WriteAllText("Devices.txt", devices);
            File.WriteAllText("ServiceOption.txt", options);
            // axCZKEM1 is static, so each test gets a fresh device object instead of the last
            // test's connection, read buffer or event registration.
            Form1.axCZKEM1 = new zkemkeeper.CZKEMClass();
            ManualResetEvent created = new ManualResetEvent(false);
            Jobs.Add(() =>
            {
                Form = new Form1();
                created.Set();
                Application.Run(Form);
                // Set only after Application.Run returns; Dispose and Exit_Ends_The_Message_Loop
                // wait on it.
                Ended.Set();
            });
            // Once this returns, Form is no longer null, but the handle may still be missing, so
            // other helpers also wait for IsHandleCreated.
            created.WaitOne();
        }

        object Field(string name)
        {
            // A wrong name makes GetField return null, and GetValue then throws
            // NullReferenceException.
            return typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        string Tooltip()
        {
            return ((NotifyIcon)Field("notifyIcon1")).Text;
        }

        void Wait_Cycle()
        {
            // Treats the cycle as done once the form has a handle and bg_Connect_GetData is idle;
            // tests read the database right after.
            Until(() => Form.IsHandleCreated && !((BackgroundWorker)Field("bg_Connect_GetData")).IsBusy);
        }

        void Click(string item)
        {
            Until(() => Form.IsHandleCreated);
            // Invoke runs PerformClick on the UI thread and waits for the click's handlers to
            // return.
            Form.Invoke((Action)(() => ((ToolStripMenuItem)Field(item)).PerformClick()));
        }

        static void Until(Func<bool> condition)
        {
            // Polls up to 600 times at 100 ms, about a minute, then checks once more, so success
            // on the last sleep passes and a timeout fails the test.
            for (int i = 0; i < 600 && !condition(); i++)
                Thread.Sleep(100);
            Assert.True(condition());
        }

        static void Device(string ip, string header, params string[] punches)
        {
            // With no punches this leaves a blank line, which the stub drops with
            // RemoveEmptyEntries, so the device has none.
            File.WriteAllText("Device_" + ip + ".txt", header + "\n" + string.Join("\n", punches) + "\n");
        }

        static List<string> Sql(string database, string text)
        {
            // Goes straight to <database>.db, bypassing SqlHelper; each row is its values joined
            // by "|", a null column prints empty because DBNull.Value does, and statements without
            // results give an empty list.
            List<string> rows = new List<string>();
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + database + ".db"))
            {
                connection.Open();
                using (SqliteDataReader reader = new SqliteCommand(text, connection).ExecuteReader())
                    while (reader.Read())
                    {
                        object[] values = new object[reader.FieldCount];
                        reader.GetValues(values);
                        rows.Add(string.Join("|", values));
                    }
            }
            return rows;
        }

        static List<string> InOut()
        {
            // Ordering by rowid keeps insertion order, so Assert.Equal also checks the order of
            // writes.
            return Sql("dbinoutcontrolmanagement", "select * from tblInOut order by rowid");
        }

        // The row that a download stores for the punch Add_A_Punch_After_The_First_Cycle adds.
        const string Added_Punch = "0000000077|2026-3-6 00:00:00|540|235|7|0";

        // Two active devices; once the first cycle is done, a punch is added to the first one,
        // which the real-time events leave alone (they follow the device connected last).
        void Add_A_Punch_After_The_First_Cycle(string options)
        {
            Device("127.0.0.1", "CalviTro@0", "123@1@0@2026-03-05 08:07:09");
            Device("127.0.0.2", "CalviTro@0", "5@1@0@2026-03-05 08:00:00");
            Start(TwoActive, options);
            Wait_Cycle();
            // Appended after the first cycle, so only a later download, from a click or the timer,
            // can store it.
            File.AppendAllText("Device_127.0.0.1.txt", "77@1@1@2026-03-06 09:00:00\n");
        }

        [Fact]
        public void Start_Shows_Active_Devices_Over_Total()
        {
            Start("127.0.0.1@0@7@True\n127.0.0.2@0@8@False\n", Options);
            // One True and one False device line give 1/2.
            Assert.EndsWith("1/2", Tooltip());
        }

        [Fact]
        public void Download_Saves_Each_New_Punch_Of_Active_Devices()
        {
            Device("127.0.0.1", "CalviTro@0", "123@1@0@2026-03-05 08:07:09", "45@1@2@2026-03-05 17:30:00", "9@1@1@2026-03-05 12:00:59", "8@1@7@2026-03-05 09:00:00");
            Device("127.0.0.2", "CalviTro@0", "5@1@0@2026-03-05 08:00:00");
            // Punch 45 (17:30, minute 1050) and punch 9 (12:00:59, minute 720) already exist here,
            // so neither may be stored again.
            Sql("dbinoutcontrolmanagement", "insert into tblInOut values('0000000045','2026-3-5 00:00:00',1050,202,'old',0);" +
                "insert into tblInOutChange values('0000000009','2026-3-5 00:00:00',720,235,'old',0)");
            Start("127.0.0.1@0@7@True\n127.0.0.2@0@8@False\n", Options);
            Wait_Cycle();
            Assert.Equal(new[] { "0000000045|2026-3-5 00:00:00|1050|202|old|0", "0000000123|2026-3-5 00:00:00|487|226|7|0", "0000000008|2026-3-5 00:00:00|540|255|7|0" }, InOut());
        }

        [Fact]
        public void Download_Into_DataCenter_Once_With_Timer_Off()
        {
            Device("127.0.0.1", "CalviTro@0", "123@1@0@2026-03-05 08:07:09");
            Start("127.0.0.1@0@7@True\n", "ReConnectInterval@0\nDatabaseName@dbDataCenter\nIconVisible@True\nCompleteMessage@True\n");
            Wait_Cycle();
            // ReConnectInterval 0 must leave the timer off.
            Assert.False(((System.Windows.Forms.Timer)Field("ReConnectTimer")).Enabled);
            Click("CMS1");
            Wait_Cycle();
            // One row after the start and the click; 260305 and 80709 are the punch's date as
            // yyMMdd and its time as HHmmss without the leading zero.
            Assert.Equal(new[] { "0000000123|260305|80709|226|8|7|0|" }, Sql("dbdatacenter", "select * from tblInOutData"));
            Assert.Empty(InOut());
        }

        [Fact]
        public void Receive_Data_Saves_A_Punch_Made_Since()
        {
            Add_A_Punch_After_The_First_Cycle(Options);
            Click("CMS1");
            Wait_Cycle();
            // Added_Punch is 77's 09:00:00 punch as minute 540.
            Assert.Contains(Added_Punch, InOut());
        }

        [Fact]
        public void Timer_Downloads_Again_Without_A_Click()
        {
            // 3000 lets the timer start another download within Until's minute, without a click.
            Add_A_Punch_After_The_First_Cycle(Options.Replace("600000", "3000"));
            Until(() => InOut().Contains(Added_Punch));
        }

        [Fact]
        public void Exit_Ends_The_Message_Loop()
        {
            Start(TwoActive, Options);
            Click("CMS2");
            Assert.True(Ended.WaitOne(10000));
        }

        [Theory]
        [InlineData("dbinoutcontrolmanagement", "select * from tblInOut", "0000000077|2026-3-6 00:00:00|540|235|RT|0")]
        [InlineData("dbDataCenter", "select * from tblInOutData", "0000000077|260306|90030|235|8|RT|0|")]
        public void Real_Time_Punch_Is_Saved_Once(string database, string query, string row)
        {
            // With no punches, the only row can come from the punch appended after the first
            // cycle.
            Device("127.0.0.1", "CalviTro@0");
            Start("127.0.0.1@0@7@True\n", Options.Replace("dbinoutcontrolmanagement", database));
            Wait_Cycle();
            File.AppendAllText("Device_127.0.0.1.txt", "77@1@1@2026-03-06 09:00:30\n");
            // The stub's event thread sees the new line within about a second and raises
            // OnAttTransactionEx; ToLowerInvariant matches the lowercase file the constructor
            // made.
            Until(() => Sql(database.ToLowerInvariant(), query).Count > 0);
            // The clicked download must not store the punch again: exactly one row, marked RT
            // where downloads carry 7, with 09:00:30 as 540 in tblInOut but 90030 in tblInOutData.
            Click("CMS1");
            Wait_Cycle();
            Assert.Equal(new[] { row }, Sql(database.ToLowerInvariant(), query));
        }

        [Theory]
        [InlineData("dbinoutcontrolmanagement", "select * from tblInOut")]
        [InlineData("dbDataCenter", "select * from tblInOutData")]
        public void Over_500_Punches_And_The_Next_Device_Are_All_Saved(string database, string query)
        {
            string[] punches = new string[600];
            for (int i = 0; i < punches.Length; i++)
                punches[i] = "123@1@0@" + new DateTime(2026, 3, 5).AddMinutes(i).ToString("yyyy-MM-dd HH:mm:ss");
            Device("127.0.0.1", "CalviTro@0", punches);
            Device("127.0.0.2", "CalviTro@0", "5@1@0@2026-03-05 08:00:00");
            Start(TwoActive, Options.Replace("dbinoutcontrolmanagement", database));
            Wait_Cycle();
            Assert.Equal(601, Sql(database.ToLowerInvariant(), query).Count);
        }

        [Fact]
        public void Wrong_Password_Turns_The_Device_Off()
        {
            // The device wants 123 but the device line gives 456, so the connection fails and
            // nothing may be stored.
            Device("127.0.0.1", "CalviTro@123", "123@1@0@2026-03-05 08:07:09");
            Start("127.0.0.1@456@7@True\n", Options);
            Wait_Cycle();
            Assert.Contains("کلمه عبور اشتباه است", Tooltip());
            Assert.Equal("False", ((string[])Field("ServiceIsActive"))[0]);
            Assert.Empty(InOut());
        }

        [Fact]
        public void Unsupported_Vendor_Is_Disconnected()
        {
            // Vendor Other connects, yet the test expects bIsConnected[0] false and no rows.
            Device("127.0.0.1", "Other@0", "123@1@0@2026-03-05 08:07:09");
            Start("127.0.0.1@0@7@True\n", Options);
            Wait_Cycle();
            Assert.Contains("پشتیبانی نمی شود", Tooltip());
            Assert.False(Form1.bIsConnected[0]);
            Assert.Empty(InOut());
        }

        [Fact]
        public void Missing_Database_Turns_Every_Device_Off()
        {
            Device("127.0.0.1", "CalviTro@0", "123@1@0@2026-03-05 08:07:09");
            Device("127.0.0.2", "CalviTro@0", "5@1@0@2026-03-05 08:00:00");
            File.Delete("dbinoutcontrolmanagement.db");
            Start(TwoActive, Options);
            Wait_Cycle();
            Assert.Contains("Could not locate entry in sysdatabases", Tooltip());
            Assert.Equal(new[] { "False", "False" }, ((string[])Field("ServiceIsActive")).Take(2));
        }
    }
}
