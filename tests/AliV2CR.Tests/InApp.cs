using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace AliV2CR.Tests
{
    /// <summary>
    /// Runs inside a till's folder (Till.Drive): starts the program through Program.Main, as the
    /// till's start does, and runs a scenario against its windows. Message boxes are recorded and
    /// answered from Answers (Yes or OK when it is empty). The exit code tells the test the outcome.
    /// </summary>
    public class InApp
    {
        public static int Main(string[] args)
        {
            int code = 1;
            try
            {
                string[] name = args[0].Split('.');
                MethodInfo scenario = typeof(InApp).Assembly.GetType("AliV2CR.Tests." + name[0])
                    .GetMethod(name[1], BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                scenario.Invoke(null, new object[] { new InApp(args[1]) });
                code = 0;
            }
            catch (TargetInvocationException ex)
            {
                Console.WriteLine(ex.InnerException);
            }
            Environment.Exit(code);
            return code;
        }

        readonly List<string> Messages = new List<string>();
        readonly Queue<DialogResult> Answers = new Queue<DialogResult>();
        readonly Thread program;

        InApp(string arg)
        {
            program = new Thread(() => typeof(FrmMain).Assembly.EntryPoint.Invoke(null, new object[] { new[] { arg } }));
            program.SetApartmentState(ApartmentState.STA);
            program.Start();
            new Thread(AnswerMessageBoxes) { IsBackground = true }.Start();
        }

        void AnswerMessageBoxes()
        {
            var seen = new HashSet<Form>();
            Type boxType = typeof(Form).Assembly.GetType("System.Windows.Forms.MessageBox+MessageBoxForm");
            while (true)
            {
                Thread.Sleep(100);
                foreach (Form box in OpenForms().Where(f => f.GetType() == boxType && f.IsHandleCreated && f.Visible && !seen.Contains(f)))
                {
                    seen.Add(box);
                    var buttons = (MessageBoxButtons)boxType.GetField("msgbox_buttons", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                    DialogResult answer;
                    lock (Messages)
                    {
                        Messages.Add((string)boxType.GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                        Console.WriteLine("message: " + Messages.Last());
                        answer = Answers.Count > 0 ? Answers.Dequeue() : buttons == MessageBoxButtons.OK ? DialogResult.OK : DialogResult.Yes;
                    }
                    box.BeginInvoke((Action)(() => box.DialogResult = answer));
                }
            }
        }

        static Form[] OpenForms()
        {
            try { return Application.OpenForms.Cast<Form>().ToArray(); }
            catch (InvalidOperationException) { return new Form[0]; }
        }

        /// <summary>Waits until condition holds, checking it every 100 ms.</summary>
        public static void WaitFor(Func<bool> condition, string what, int seconds = 30)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out waiting for " + what);
                Thread.Sleep(100);
            }
        }

        /// <summary>The open window of type T, once it is shown.</summary>
        public T Window<T>(int seconds = 30) where T : Form
        {
            T form = null;
            WaitFor(() => (form = OpenForms().OfType<T>().FirstOrDefault(f => f.IsHandleCreated && f.Visible)) != null, typeof(T).Name, seconds);
            Thread.Sleep(300);
            return form;
        }

        public bool IsOpen<T>() where T : Form
        {
            return OpenForms().OfType<T>().Any(f => f.Visible);
        }

        /// <summary>Runs action on the window's own thread.</summary>
        public static void Ui(Form form, Action action)
        {
            form.Invoke(action);
        }

        public static TValue Ui<TValue>(Form form, Func<TValue> read)
        {
            return (TValue)form.Invoke(read);
        }

        /// <summary>A control of the window, by its field name.</summary>
        public static T Part<T>(Form form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        /// <summary>A key pressed on the window (which previews every key).</summary>
        public static void Press(Form form, Keys key)
        {
            MethodInfo onKeyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance);
            form.BeginInvoke((Action)(() => onKeyDown.Invoke(form, new object[] { new KeyEventArgs(key) })));
        }

        /// <summary>A mouse click on the control, which raises its Click event.</summary>
        public static void Click(Control control)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { System.EventArgs.Empty });
        }

        public void Answer(params DialogResult[] answers)
        {
            lock (Messages)
            {
                foreach (DialogResult answer in answers) Answers.Enqueue(answer);
            }
        }

        public string[] Shown
        {
            get { lock (Messages) return Messages.ToArray(); }
        }

        /// <summary>Waits for the program to end, as EnvExit or Application.Exit ends it.</summary>
        public void WaitForExit(int seconds = 30)
        {
            Assert.True(program.Join(seconds * 1000), "the program did not end; messages: " + string.Join(" | ", Shown));
        }
    }
}
