/*
 * Checks that player settings persist across a restart and that a fresh player's equalizer starts
 * flat. The first test changes many settings of the second player, closes the host the way the
 * program does so that it saves, disposes it, forgets the singletons' cached data and starts a new
 * host on the same data folder. The second test moves one equalizer slider in Setup and reads the
 * band back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using App;
using VideoEditor;
using Xunit;

public class SettingsTests {
    // Everything a player saves when the program closes comes back at the next start.
    [Fact]
    public void PlayersComeBackAsTheyWereLeft () {
        string dir = Ui.NewDataFolder ();
        File.WriteAllText (Path.Combine (dir, "devices.txt"), "No sound\n");
        PlayerHost host;
        PlayerForm player = Ui.StartHost (out host) [1];
        Ui.Drop (player, -1, Ui.Wav (dir, "a.wav", 5), Ui.Wav (dir, "b.wav", 5));
        Ui.Find<TrackBar> (player, "trackBarVolume").Value = 7;
        Ui.Find<CheckBox> (player, "checkBoxLoop").Checked = true;
        Ui.Find<CheckBox> (player, "checkBoxFade").Checked = true;
        Ui.Find<CheckBox> (player, "checkBoxMute").Checked = true;
        ((ToolStripMenuItem)Ui.List (player).ContextMenuStrip.Items [0]).PerformClick ();
        ComboBox devices = Ui.Find<ComboBox> (player, "comboBoxDevices");
        devices.SelectedIndex = 1;
        Ui.Call (player, "OnDeviceChanged", devices, EventArgs.Empty);
        player.SetFadeInTime (5f);
        player.SetFadeOutTime (6f);
        player.SetScheduled (true);
        player.GetEqualizerValues () [2] = 4;
        player.Bounds = new Rectangle (40, 50, 700, 450);
        Ui.List (player).Columns [2].Width = 77;
        Ui.List (player).Items [1].Selected = true;
        // Double-clicking the selected row makes b.wav the current track, which is why Play after
        // the restart shows b.wav.
        Ui.Call (player, "OnListDoubleClick", Ui.List (player), null);
        // host.Close runs the program's closing path, which saves; Ui.Close then only stops and
        // disposes.
        host.Close ();
        Ui.Close (host);

        // Forget drops the cached settings, devices and schedule so the new host reads them from
        // disk.
        Ui.Forget ();
        player = Ui.StartHost (out host) [1];
        try {
            Assert.Equal (7, Ui.Find<TrackBar> (player, "trackBarVolume").Value);
            Assert.True (Ui.Find<CheckBox> (player, "checkBoxLoop").Checked);
            Assert.True (Ui.Find<CheckBox> (player, "checkBoxFade").Checked);
            Assert.True (Ui.Find<CheckBox> (player, "checkBoxMute").Checked);
            Assert.True (((ToolStripMenuItem)Ui.List (player).ContextMenuStrip.Items [0]).Checked);
            Assert.Equal ("No sound (Right)", player.GetDevice ().ToString ());
            Assert.Equal (new[] { 5f, 6f }, new[] { player.GetFadeInTime (), player.GetFadeOutTime () });
            Assert.True (player.IsScheduled ());
            // Only the third band was changed; the other nine come back as 0.
            Assert.Equal (new[] { 0, 0, 4, 0, 0, 0, 0, 0, 0, 0 }, player.GetEqualizerValues ());
            Assert.Equal (new Rectangle (40, 50, 700, 450), player.Bounds);
            Assert.Equal (77, Ui.List (player).Columns [2].Width);
            Assert.Equal (new[] { "a.wav", "b.wav" }, Ui.List (player).Items.Cast<ListViewItem> ().Select (i => i.Text));
            Ui.Find<Button> (player, "buttonPlay").PerformClick ();
            Assert.Equal ("b.wav", Ui.Find<Label> (player, "labelFileName").Text);
        }
        finally {
            Ui.Close (host);
        }
    }

    // A player with no saved settings has ten flat bands, so its first equalizer move changes one.
    [Fact]
    public void FreshPlayersFirstEqualizerMoveChangesItsBand () {
        Ui.NewDataFolder ();
        PlayerHost host;
        PlayerForm player = Ui.StartHost (out host) [0];
        try {
            Ui.Open (Ui.Tool (player, "toolStripButtonSetup"), dialog => {
                // colorSlider4 is band index 3; the slider has its minimum at the top, so -3 on it
                // stores 3.
                Ui.Find<ColorSlider> (dialog, "colorSlider4").Value = -3;
                dialog.Close ();
            });
            Assert.Equal (new[] { 0, 0, 0, 3, 0, 0, 0, 0, 0, 0 }, player.GetEqualizerValues ());
        }
        finally {
            Ui.Close (host);
        }
    }
}
