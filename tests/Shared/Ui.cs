using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using Fennovik.Mobile.Data.DatabaseObjects;
using Fennovik.Mobile.DiverMobile.Control;
using Fennovik.Mobile.DiverMobile.Forms.SimpleMode;
using Fennovik.Mobile.General;
using Xunit;

// The forms share one display, one gateway and one database: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Fennovik.Mobile.DiverMobile.Tests
{
    /// <summary>
    /// Drives the program as a user would: its forms run on a UI thread of their own, are found
    /// among the open forms, read and clicked on that thread; message boxes are answered.
    /// </summary>
    internal static class Ui
    {
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
        private static bool _initialised;
        private static Form[] _leftOver = new Form[0];

        /// <summary>
        /// The program's own start-up work (database connection), done once; then an empty queue
        /// and no loggers known. The queue folder is made in the working folder, where the forms
        /// look for it: the test host may run the assembly from a copy elsewhere.
        /// </summary>
        public static void StartAfresh()
        {
            if (!_initialised)
                Assert.True(_initialised = MobileApplication.InitApplication());
            // Forms a failed test left open are not this test's.
            _leftOver = OpenForms();
            string queue = MobileSettings.Instance.QueueFolder;
            if (Directory.Exists(queue))
                Directory.Delete(queue, true);
            Directory.CreateDirectory(queue);

            var data = new TblLoggerDataCollection();
            data.LoadAll();
            data.MarkAllAsDeleted();
            data.Save();
            var loggers = new TblLoggerCollection();
            loggers.LoadAll();
            loggers.MarkAllAsDeleted();
            loggers.Save();
        }

        public static Task<T> Run<T>(Func<T> run)
        {
            var result = new TaskCompletionSource<T>();
            var thread = new Thread(() =>
            {
                try
                {
                    result.SetResult(run());
                }
                catch (Exception e)
                {
                    result.SetException(e);
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            return result.Task;
        }

        public static Task<DialogResult> ShowDialog(Func<Form> create)
        {
            return Run(() =>
            {
                using (Form form = create())
                    return form.ShowDialog();
            });
        }

        public static T Result<T>(Task<T> task, int seconds = 60)
        {
            Assert.True(task.Wait(TimeSpan.FromSeconds(seconds)), "The form did not close.");
            return task.Result;
        }

        public static T WaitFor<T>(int seconds = 60) where T : Form
        {
            return (T)WaitFor(form => form is T, typeof(T).Name, seconds);
        }

        /// <summary>
        /// Waits for a message box, clicks its button of the given text and returns its message.
        /// </summary>
        public static string Answer(string button, int seconds = 30)
        {
            Form box = WaitFor(form => form.GetType().Name == "MessageBoxForm", "a message box", seconds);
            var text = Get(box, () => (string)box.GetType().GetField("msgbox_text", Private).GetValue(box));
            box.BeginInvoke(new Action(() => box.Controls.OfType<Button>().First(b => b.Text == button).PerformClick()));
            Until(() => !box.Visible, "the message box to close", seconds);
            return text;
        }

        public static void Until(Func<bool> condition, string what, int seconds = 60)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                    throw new TimeoutException("Waited in vain for " + what);
                Thread.Sleep(100);
            }
        }

        public static void On(System.Windows.Forms.Control control, Action action)
        {
            control.Invoke(action);
        }

        public static T Get<T>(System.Windows.Forms.Control control, Func<T> read)
        {
            return (T)control.Invoke(read);
        }

        /// <summary>
        /// Clicks without waiting for the click to be handled, as a click may open a dialog.
        /// </summary>
        public static void Click(Form form, string button)
        {
            form.BeginInvoke(new Action(() => Field<Button>(form, button).PerformClick()));
        }

        public static bool Enabled(Form form, string button)
        {
            return Get(form, () => Field<Button>(form, button).Enabled);
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, Private).GetValue(owner);
        }

        /// <summary>
        /// Each row as its text, whether it is ticked (in a list with check boxes) and its icon.
        /// </summary>
        public static string[] Rows(Form form, string list)
        {
            var view = Field<ListView>(form, list);
            return Get(form, () => view.Items.Cast<ListViewItem>()
                .Select(item => string.Format("{0}{1} {2}", item.Text, view.CheckBoxes ? " " + item.Checked : "",
                    (ListviewImageIndex)item.ImageIndex))
                .ToArray());
        }

        /// <summary>
        /// Clicks FTP, waits for step 3 to send the queue and closes it; returns its rows.
        /// </summary>
        public static string[] VisitStep3(Form step)
        {
            Click(step, "btnFTP");
            var step3 = WaitFor<FrmStep3>();
            // Step 3 sends the queue on the UI thread from its timer's first tick, which turns the
            // timer off; once this can read the form again, the sending has ended.
            Until(() => Get(step3, () => !Field<Timer>(step3, "_timer").Enabled), "the sending");
            string[] rows = Rows(step3, "statusListView");
            Click(step3, "btnClose");
            Until(() => !step3.Visible, "step 3 to close", 10);
            return rows;
        }

        /// <summary>
        /// A .DAT file as step 2 writes it, with the logger's identification code at offset 59.
        /// </summary>
        public static string QueueDataFile(string location, string serialNumber, string identificationCode)
        {
            var data = new byte[128];
            Encoding.ASCII.GetBytes(identificationCode.PadRight(20)).CopyTo(data, 59);
            var dateTime = DateTime.Now;
            new DataFile(data, MobileSettings.Instance.QueueFolder, dateTime, location, serialNumber,
                DataFile.NameConventions.Location, DataFile.NameConventions.DateTime, DataFile.NameConventions.SerialNumber).Save();
            return Path.Combine(MobileSettings.Instance.QueueFolder, string.Format("{0}_{1:yyyyMMddHHmmss}_{2}.dat", location, dateTime, serialNumber));
        }

        private static Form WaitFor(Func<Form, bool> match, string what, int seconds)
        {
            Form found = null;
            Until(() => (found = OpenForms().Except(_leftOver)
                .LastOrDefault(form => match(form) && form.Visible && form.IsHandleCreated)) != null, what, seconds);
            return found;
        }

        private static Form[] OpenForms()
        {
            try
            {
                return Application.OpenForms.Cast<Form>().ToArray();
            }
            catch (InvalidOperationException)
            {
                // The collection changed while it was read; the next poll reads it again.
                return new Form[0];
            }
        }
    }
}
