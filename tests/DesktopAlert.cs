/*
 * Reflection helpers let tests drive the Desktop Alert program from outside: they rewrite its
 * saved Settings and the static fields of its Program class, run its Main, read private fields of
 * its forms and call their handlers directly. Each test calls Reset or LogIn first, so the
 * settings and Program's fields point at a StandIn before any form exists. The forms live on the
 * test thread, so Pump keeps their message loop running while a test waits. Dialogs polls the open
 * forms on a timer and answers message boxes, which lets a modal loop started by Main or a click
 * return.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LobbyCentral.Online.Desktop_Alert;

namespace LobbyCentral.Tests
{
    // reaches the program's internal Program and Settings, and its forms' private members
    public static class DesktopAlert
    {
        /// <summary>
        /// any visibility, static or instance, so private handlers and fields can be reached.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
        /// <summary>
        /// Notifier is a public type of the program's assembly; its internal types are then looked
        /// up by full name.
        /// </summary>
        private static readonly Assembly Program = typeof(Notifier).Assembly;
        private static readonly Type ProgramType = Program.GetType("LobbyCentral.Online.Desktop_Alert.Program");

        public static SettingsBase Settings
        {
            // the static Default property is read on each access, and SettingsBase's indexer lets
            // tests set properties by name without the internal type.
            get { return (SettingsBase)Program.GetType("LobbyCentral.Online.Desktop_Alert.Properties.Settings").GetProperty("Default").GetValue(null); }
        }

        // the settings of a first start, with both servers at the stand-in
        public static void Reset(StandIn standIn)
        {
            // these empty strings are what the first-start test treats as nothing saved.
            foreach (string name in new[] { "username", "password", "companyID", "media" })
            {
                Settings[name] = "";
            }
            Settings["locationID"] = 0;
            Settings["showUserOnly"] = false;
            Settings["ontop"] = false;
            // the stored version matches the assembly's own, so a start sees current settings; a
            // test can overwrite it with an older value.
            Settings["ApplicationVersion"] = typeof(Notifier).Assembly.GetName().Version.ToString();
            Settings["WebServer"] = standIn.Url;
            Settings["WebSyncServer"] = standIn.Url;
            // both the settings and Program's static fields are pointed at the StandIn, so the
            // URLs hold whether a test goes through Main or builds a form itself.
            SetProgram("WebServer", standIn.Url);
            SetProgram("WebSyncServer", standIn.Url);
        }

        // alice's saved settings, at the Main Lobby
        public static void LogIn(StandIn standIn)
        {
            // starts from Reset, then adds a password encrypted by the program's own routine and
            // sets UserID 7 and LocationID 1, so forms built without Main see a logged-in user.
            Reset(standIn);
            Settings["username"] = "alice";
            Settings["password"] = EncryptPassword("secret");
            Settings["companyID"] = "acme";
            Settings["locationID"] = 1;
            SetProgram("UserID", 7);
            SetProgram("LocationID", 1);
        }

        public static string EncryptPassword(string password)
        {
            return (string)Program.GetType("GalsaRel.Utils.Security.Crypto").GetMethod("EncryptPassword").Invoke(null, new object[] { password });
        }

        /// <summary>
        /// GetField without binding flags finds only public fields, so name must be a public static
        /// field of Program.
        /// </summary>
        public static void SetProgram(string name, object value)
        {
            ProgramType.GetField(name).SetValue(null, value);
        }

        public static void Main()
        {
            // Invoke passes null for the arguments, so Main must take no parameters.
            ProgramType.GetMethod("Main", Any).Invoke(null, null);
        }

        public static object Field(object target, string name)
        {
            // base types are searched in turn because GetField with NonPublic does not return
            // private fields declared on a base class.
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, Any);
                if (field != null)
                {
                    return field.GetValue(target);
                }
            }
            // a missing field throws instead of returning null, so a null result means the field
            // really holds null.
            throw new MissingFieldException(target.GetType().Name, name);
        }

        public static void Click(object form, string handler)
        {
            // the form is passed as sender with EventArgs.Empty, so only handlers whose second
            // parameter accepts EventArgs can be called this way.
            form.GetType().GetMethod(handler, Any).Invoke(form, new object[] { form, EventArgs.Empty });
        }

        public static string Toast(Notifier notifier, string name)
        {
            // reads the popup form held in the named field of the Notifier, then that popup's
            // contentText field.
            return (string)Field(Field(notifier, name), "contentText");
        }

        // waits as StandIn.WaitFor does, running the forms' messages meanwhile
        public static bool Pump(Func<bool> condition, int milliseconds = 15000)
        {
            // DoEvents runs before each check, so handlers and the Dialogs timer keep running on
            // this thread while it waits.
            return StandIn.WaitFor(() => { Application.DoEvents(); return condition(); }, milliseconds);
        }

        // a summary window started as Program starts it, connected and subscribed
        public static Notifier Start()
        {
            Notifier notifier = new Notifier();
            notifier.Show();
            // the && stops before the cast while syncClient is still null; Pump's false after a
            // timeout is ignored, so Start returns either way.
            Pump(() => Field(notifier, "syncClient") != null && ((VALMEBEX.WebSync.Core.Client)Field(notifier, "syncClient")).GetSubscribedChannels().Contains("/ACME"));
            return notifier;
        }
    }

    // answers the message boxes and closes the dialogs that open while it watches, noting each
    public sealed class Dialogs : IDisposable
    {
        /// <summary>
        /// a WinForms timer ticks on the thread that pumps messages, so its handler may touch forms
        /// directly.
        /// </summary>
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
        /// <summary>
        /// keeps each Options dialog noted and closed once, even if it is still among the open
        /// forms on a later tick.
        /// </summary>
        private readonly HashSet<Form> closed = new HashSet<Form>();

        public List<string> Seen = new List<string>();
        /// <summary>
        /// every message box is answered No unless a test replaces this.
        /// </summary>
        public Func<string, DialogResult> Answer = text => DialogResult.No;
        public Action<Form> OnForm = form => { };

        public Dialogs()
        {
            timer.Tick += (sender, e) =>
            {
                // the open forms are copied first, because closing one inside the loop changes
                // Application.OpenForms.
                Form[] forms = Application.OpenForms.Cast<Form>().ToArray();
                // a message box first: the dialog under it waits for it
                Form box = forms.LastOrDefault(form => form.GetType().Name == "MessageBoxForm" && form.Visible);
                if (box != null)
                {
                    // a box that already has a result is on its way to closing and is not recorded
                    // again.
                    if (box.DialogResult == DialogResult.None)
                    {
                        string text = (string)DesktopAlert.Field(box, "msgbox_text");
                        Seen.Add(text);
                        box.DialogResult = Answer(text);
                    }
                    // while any message box is visible, no other form is closed or passed to
                    // OnForm.
                    return;
                }
                foreach (Form form in forms)
                {
                    // only Options shown modally is closed; an Options a test shows with Show goes
                    // to OnForm instead.
                    if (form is Options && form.Modal && form.Visible && !closed.Contains(form))
                    {
                        closed.Add(form);
                        Seen.Add("Options");
                        form.Close();
                    }
                    else
                    {
                        OnForm(form);
                    }
                }
            };
            timer.Start();
        }

        public void Dispose()
        {
            // stops the polling; Seen stays readable afterwards.
            timer.Dispose();
        }
    }
}
