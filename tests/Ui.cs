using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using App;

[assembly: Xunit.CollectionBehavior (DisableTestParallelization = true)]

// Helpers of the tests: a fresh data folder, WAV files, the message pump, private members, and
// answers to the modal dialogs that the player opens.
static class Ui {
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    // Points the data folder at a new empty folder and forgets what the singletons read.
    public static string NewDataFolder () {
        string dir = Path.Combine (Path.GetTempPath (), "apptest-" + Guid.NewGuid ().ToString ("N"));
        Environment.SetEnvironmentVariable ("XDG_CONFIG_HOME", dir);
        Forget ();
        return FormatHelper.GetDataDirectory ();
    }

    // Forgets what the singletons read, as a new start of the program does.
    public static void Forget () {
        typeof (SettingsStore).GetField ("sValues", Any).SetValue (null, null);
        typeof (DeviceRegistry).GetField ("sInstance", Any).SetValue (null, null);
        typeof (ScheduleService).GetField ("sInstance", Any).SetValue (null, null);
    }

    // Writes a 16-bit PCM WAV of a sine tone at the given peak (0 to 1).
    public static string Wav (string dir, string name, double seconds, int channels = 1, double peak = 0.5) {
        const int rate = 8000;
        int frames = (int)(seconds * rate);
        string path = Path.Combine (dir, name);
        using (BinaryWriter w = new BinaryWriter (File.Create (path))) {
            int data = frames * channels * 2;
            w.Write ("RIFF".ToCharArray ()); w.Write (36 + data); w.Write ("WAVEfmt ".ToCharArray ());
            w.Write (16); w.Write ((short)1); w.Write ((short)channels); w.Write (rate);
            w.Write (rate * channels * 2); w.Write ((short)(channels * 2)); w.Write ((short)16);
            w.Write ("data".ToCharArray ()); w.Write (data);
            for (int n = 0; n < frames; n++) {
                for (int c = 0; c < channels; c++) {
                    w.Write ((short)(peak * 32767 * Math.Sin (2 * Math.PI * 440 * n / rate)));
                }
            }
        }
        return path;
    }

    // Pumps messages until the condition holds or the bound passes.
    public static bool WaitFor (Func<bool> condition, int milliseconds = 20000) {
        Stopwatch clock = Stopwatch.StartNew ();
        while (!condition () && clock.ElapsedMilliseconds < milliseconds) {
            Application.DoEvents ();
            Thread.Sleep (5);
        }
        return condition ();
    }

    // Pumps messages for a while.
    public static void Pump (int milliseconds) {
        WaitFor (() => false, milliseconds);
    }

    public static T Get<T> (object target, string field) {
        return (T)target.GetType ().GetField (field, Any).GetValue (target);
    }

    public static void Set (object target, string field, object value) {
        target.GetType ().GetField (field, Any).SetValue (target, value);
    }

    public static object Call (object target, string method, params object[] args) {
        return target.GetType ().GetMethod (method, Any).Invoke (target, args);
    }

    public static T Find<T> (Control root, string name) where T : Control {
        return (T)root.Controls.Find (name, true) [0];
    }

    public static ToolStripItem Tool (Control root, string name) {
        return Find<ToolStrip> (root, "toolStrip").Items [name];
    }

    public static ListView List (PlayerForm player) {
        return Find<ListView> (player, "listView");
    }

    // Starts the main window as the program does and returns its players.
    public static List<PlayerForm> StartHost (out PlayerHost host) {
        host = new PlayerHost ();
        host.Show ();
        Application.DoEvents ();
        return Get<List<PlayerForm>> (host, "mPlayers");
    }

    // Closes the main window and the players without saving.
    public static void Close (PlayerHost host) {
        foreach (PlayerForm player in Get<List<PlayerForm>> (host, "mPlayers")) {
            Call (player, "Stop");
            player.Dispose ();
        }
        host.Dispose ();
    }

    // Returns the stand-in's record of the stream.
    public static object Stream (uint handle) {
        return ((System.Collections.IDictionary)typeof (NativeAudio).GetField ("sStreams", Any).GetValue (null)) [handle];
    }

    // Drops the files on the list at the row (below the rows for -1), as a file manager does.
    public static void Drop (PlayerForm player, int row, params string[] files) {
        ListView view = List (player);
        Point point = row < 0 ? new Point (5, view.ClientSize.Height - 5) : view.Items [row].Bounds.Location + new Size (5, 2);
        point = view.PointToScreen (point);
        DataObject data = new DataObject (DataFormats.FileDrop, files);
        DragEventArgs e = new DragEventArgs (data, 0, point.X, point.Y, DragDropEffects.Copy, DragDropEffects.Copy);
        Call (player, "OnListDragDrop", view, e);
    }

    static Exception sDialogError;

    // Runs the action on the next modal dialog once it shows; a failing action closes the dialog.
    public static void OnDialog (Action<Form> action) {
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer ();
        timer.Interval = 50;
        timer.Tick += delegate {
            Form dialog = Application.OpenForms.Cast<Form> ().FirstOrDefault (f => f.Modal);
            if (dialog != null) {
                timer.Stop ();
                try {
                    action (dialog);
                }
                catch (Exception e) {
                    sDialogError = e;
                    dialog.Close ();
                }
            }
        };
        timer.Start ();
    }

    // Clicks the item that opens a modal dialog, runs the action in it and throws what it threw.
    public static void Open (ToolStripItem item, Action<Form> action) {
        sDialogError = null;
        OnDialog (action);
        item.PerformClick ();
        if (sDialogError != null) {
            throw new Exception ("In the dialog", sDialogError);
        }
    }

    // Answers the next modal dialog: types the text into its name box, if given, and presses its
    // Open, Save or OK button. Returns the texts that the dialog showed.
    public static List<string> Answer (string text) {
        List<string> shown = new List<string> ();
        OnDialog (dialog => {
            shown.Add (dialog.Text);
            FieldInfo message = dialog.GetType ().GetField ("msgbox_text", Any);
            if (message != null) {
                shown.Add ((string)message.GetValue (dialog));
            }
            ComboBox name = All (dialog).OfType<ComboBox> ().FirstOrDefault (c => c.DropDownStyle == ComboBoxStyle.DropDown);
            if (name != null && text != null) {
                name.Text = text;
            }
            Press (dialog, "Open", "Save", "OK");
        });
        return shown;
    }

    // Presses the first button of the form whose text is one of those given.
    public static void Press (Form form, params string[] texts) {
        All (form).OfType<Button> ().First (b => texts.Contains (b.Text)).PerformClick ();
    }

    static IEnumerable<Control> All (Control root) {
        foreach (Control c in root.Controls) {
            yield return c;
            foreach (Control k in All (c)) {
                yield return k;
            }
        }
    }
}
