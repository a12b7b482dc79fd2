using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace GalbeMex.Tests.Desktop
{
    using Thread = System.Threading.Thread;

    /// <summary>
    /// One Windows Forms thread for the tests' windows; Do runs a call on it and waits.
    /// </summary>
    public static class Ui
    {
        private static readonly Form invoker = Start();

        private static Form Start()
        {
            Form form = null;
            var ready = new ManualResetEvent(false);
            var thread = new Thread(() =>
            {
                // Under Mono an exception in a window procedure (its TextBox throws now and then
                // while its handle is made) otherwise ends this message loop (Application.Exit), and
                // every later call would wait for it forever.
                Application.ThreadException += (s, e) => Console.Error.WriteLine(e.Exception);
                form = new Form();
                IntPtr handle = form.Handle;
                ready.Set();
                Application.Run();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            ready.WaitOne();
            return form;
        }

        public static readonly Type Program = typeof(GalbeMex.Toolbox.Desktop.Forms.Main).Assembly.GetType("GalbeMex.Toolbox.Desktop.Program");

        /// <summary>
        /// Makes the desktop's service clients as its Main does and opens their channels at once
        /// (see ServiceFixture).
        /// </summary>
        public static void OpenProgramClients()
        {
            Do(() => Call(Program, "CreateRemotingClients"));
            ((GalbeMex.Toolbox.Installer.RemotingClient)Program.GetProperty("InstallerRemotingClient").GetValue(null)).IsWorkInProgress();
            ((GalbeMex.Toolbox.Service.RemotingClient)Program.GetProperty("ServiceRemotingClient").GetValue(null)).GetSetting("UpdateInterval");
        }

        public static T Do<T>(Func<T> argCall)
        {
            return (T)invoker.Invoke(argCall);
        }

        public static void Do(Action argCall)
        {
            invoker.Invoke(argCall);
        }

        /// <summary>
        /// Waits until the condition, checked on the UI thread, holds.
        /// </summary>
        public static bool WaitFor(Func<bool> argCondition, int argSeconds = 30)
        {
            for (int i = 0; i < argSeconds * 10; i++, Thread.Sleep(100))
                if (Do(argCondition)) return true;
            return false;
        }

        public static T Get<T>(object argObject, string argField)
        {
            for (Type type = argObject.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(argField, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
                if (field != null) return (T)field.GetValue(argObject);
            }
            throw new MissingFieldException(argField);
        }

        public static object Call(Type argType, string argMethod, params object[] argArguments)
        {
            return argType.GetMethod(argMethod, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, argArguments);
        }
    }
}
