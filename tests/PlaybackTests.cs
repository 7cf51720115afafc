/*
 * Checks player 1 of a freshly started host: its buttons, list double-clicks, track ends and
 * looping, the seek bar, volume, mute, fades, device choice and the equalizer. The player plays
 * through NativeAudio, so asserts read the stream's state directly through the player's handle,
 * and the first channel of the level meter stands for what is heard. Each test gets its own data
 * folder and closes the host in Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using App;
using LANTEVIO.Controls;
using Xunit;

public class PlaybackTests : IDisposable {
    string mDir;
    PlayerHost mHost;
    PlayerForm mPlayer;

    /// <summary>
    /// xUnit builds a new instance for each test, so each test starts with an empty data folder.
    /// </summary>
    public PlaybackTests () {
        mDir = Ui.NewDataFolder ();
    }

    public void Dispose () {
        Ui.Close (mHost);
    }

    // Starts the program and drops the files on player 1's list.
    void Start (params string[] files) {
        mPlayer = Ui.StartHost (out mHost) [0];
        Ui.Drop (mPlayer, -1, files);
    }

    void Click (string button) {
        Ui.Find<Button> (mPlayer, button).PerformClick ();
    }

    string Playing () {
        return Ui.Find<Label> (mPlayer, "labelFileName").Text;
    }

    int Level () {
        return Ui.Find<UserControlLevel> (mPlayer, "userControlLevel").LevelChannel1;
    }

    uint Handle () {
        // The player's private stream handle, which the asserts pass to NativeAudio to read the
        // stream's state.
        return Ui.Get<uint> (mPlayer, "mAudioPlayer");
    }

    [Fact]
    public void PlayStartsAtFirstRowPausesResumesAndStops () {
        Start (Ui.Wav (mDir, "a.wav", 5), Ui.Wav (mDir, "b.wav", 5));
        Click ("buttonPlay");
        Assert.Equal ("a.wav", Playing ());
        Assert.True (Ui.WaitFor (() => Level () > 0));
        // A second press of Play pauses; NativeAudio reports 3 for a paused stream and gives no
        // level for a stream that isn't playing, so the meter drops to 0.
        Click ("buttonPlay");
        Assert.Equal (3, NativeAudio.IsActive (Handle ()));
        Assert.Equal (0, Level ());
        Click ("buttonPlay");
        Assert.True (Ui.WaitFor (() => Level () > 0));
        Click ("buttonStop");
        Assert.Equal (0, Level ());
        Assert.Equal ("", Playing ());
        Assert.False (mPlayer.IsPlaying ());
        Assert.False (Ui.Find<Button> (mPlayer, "buttonStop").Enabled);
    }

    [Fact]
    public void DoubleClickedRowPlays () {
        Start (Ui.Wav (mDir, "a.wav", 5), Ui.Wav (mDir, "b.wav", 5));
        Ui.List (mPlayer).Items [1].Selected = true;
        Ui.Call (mPlayer, "OnListDoubleClick", Ui.List (mPlayer), null);
        Assert.Equal ("b.wav", Playing ());
        Ui.List (mPlayer).Items [0].Selected = true;
        Ui.Call (mPlayer, "OnListDoubleClick", Ui.List (mPlayer), null);
        Assert.Equal ("a.wav", Playing ());
    }

    [Fact]
    public void NextAndPreviousSwitchTheTrack () {
        Start (Ui.Wav (mDir, "a.wav", 5), Ui.Wav (mDir, "b.wav", 5));
        Click ("buttonPlay");
        Click ("buttonPlayNext");
        Assert.Equal ("b.wav", Playing ());
        // Next on the last row keeps the current track rather than wrapping round.
        Click ("buttonPlayNext");
        Assert.Equal ("b.wav", Playing ());
        Click ("buttonPlayPrev");
        Assert.Equal ("a.wav", Playing ());
    }

    [Fact]
    public void TrackEndPlaysTheNextRowAndStopsAfterTheLast () {
        // Half-second files let the end sync fire quickly; the player moves on to b.wav by itself,
        // then stops and clears the label after the last row.
        Start (Ui.Wav (mDir, "a.wav", 0.5), Ui.Wav (mDir, "b.wav", 0.5));
        Click ("buttonPlay");
        Assert.True (Ui.WaitFor (() => Playing () == "b.wav"));
        Assert.True (Ui.WaitFor (() => !mPlayer.IsPlaying ()));
        Assert.Equal ("", Playing ());
    }

    [Fact]
    public void LoopStartsTheListOver () {
        Start (Ui.Wav (mDir, "a.wav", 0.5), Ui.Wav (mDir, "b.wav", 0.5));
        // With Loop on, the end of the last row goes back to the first.
        Ui.Find<CheckBox> (mPlayer, "checkBoxLoop").Checked = true;
        Click ("buttonPlay");
        Assert.True (Ui.WaitFor (() => Playing () == "b.wav"));
        Assert.True (Ui.WaitFor (() => Playing () == "a.wav"));
    }

    [Fact]
    public void SeekBarAndTimeLabelsFollowTheTrackAndSeek () {
        Start (Ui.Wav (mDir, "a.wav", 4));
        Click ("buttonPlay");
        TrackBar bar = Ui.Find<TrackBar> (mPlayer, "trackBarTime");
        // At 16000 bytes a second, as the asserts below take it, the 4 s file is 64000 bytes and
        // the right label shows its whole length.
        Assert.Equal ("00:00:04", Ui.Find<Label> (mPlayer, "labelTime2").Text);
        Assert.True (Ui.WaitFor (() => bar.Value > 0));
        // Setting Value raises no Scroll event, so the handler is called by hand; the asserts take
        // 75 as 48000 bytes, three quarters of the track, which the left label shows as 3 s.
        bar.Value = 75;
        Ui.Call (mPlayer, "OnTimeScroll", bar, EventArgs.Empty);
        Assert.True (NativeAudio.GetPosition (Handle (), 0) >= 48000);
        Assert.True (Ui.WaitFor (() => Ui.Find<Label> (mPlayer, "labelTime1").Text == "00:00:03"));
    }

    [Fact]
    public void VolumeAndMuteChangeTheLevelShown () {
        Start (Ui.Wav (mDir, "a.wav", 10, 1, 1.0));
        Click ("buttonPlay");
        // With the extra arguments 1 and 1.0 the file settles on 6 of the meter's 22 segments at
        // the default volume and on at least 21 at volume 10; NativeAudio scales the peaks by the
        // stream's volume, so Mute must bring the meter to 0.
        Assert.True (Ui.WaitFor (() => Level () == 6));
        TrackBar volume = Ui.Find<TrackBar> (mPlayer, "trackBarVolume");
        volume.Value = 10;
        Ui.Call (mPlayer, "OnVolumeScroll", volume, EventArgs.Empty);
        Assert.True (Ui.WaitFor (() => Level () >= 21));
        Ui.Find<CheckBox> (mPlayer, "checkBoxMute").Checked = true;
        Assert.True (Ui.WaitFor (() => Level () == 0));
    }

    [Fact]
    public void FadeRisesFromSilenceAndFallsBeforeTheEnd () {
        Start (Ui.Wav (mDir, "a.wav", 4, 1, 1.0));
        Ui.Find<TrackBar> (mPlayer, "trackBarVolume").Value = 10;
        Ui.Find<CheckBox> (mPlayer, "checkBoxFade").Checked = true;
        mPlayer.SetFadeInTime (2f);
        mPlayer.SetFadeOutTime (1f);
        Click ("buttonPlay");
        // Only nonzero levels that differ from the last one kept are added, so the list traces the
        // fade: low in the 2 s rise, at least 20 at full volume, low again in the 1 s fall.
        List<int> levels = new List<int> ();
        Ui.WaitFor (() => {
            if (Level () > 0 && (levels.Count == 0 || levels [levels.Count - 1] != Level ())) {
                levels.Add (Level ());
            }
            return !mPlayer.IsPlaying ();
        });
        Assert.True (levels [0] < 15);
        Assert.True (levels.Max () >= 20);
        Assert.True (levels [levels.Count - 1] < 15);
    }

    [Fact]
    public void FadeOutStartsItsLengthBeforeTheEndOrHalfwayOnAShortTrack () {
        Start (Ui.Wav (mDir, "long.wav", 10), Ui.Wav (mDir, "short.wav", 2));
        Ui.Find<CheckBox> (mPlayer, "checkBoxFade").Checked = true;
        Click ("buttonPlay");
        // The first sync on the stream holds the byte where the fade-out starts: 7 s into the 10 s
        // file, and 1 s, halfway, into the 2 s file.
        IList syncs = Ui.Get<IList> (Ui.Stream (Handle ()), "mSyncs");
        Assert.Equal (7 * 16000UL, Ui.Get<ulong> (syncs [0], "mParam"));
        Click ("buttonPlayNext");
        syncs = Ui.Get<IList> (Ui.Stream (Handle ()), "mSyncs");
        Assert.Equal (16000UL, Ui.Get<ulong> (syncs [0], "mParam"));
    }

    [Fact]
    public void MissingFileGivesTheMessage () {
        Start (Ui.Wav (mDir, "gone.wav", 1));
        File.Delete (Path.Combine (mDir, "gone.wav"));
        // The list returned by Ui.Answer is expected to receive the message naming the deleted
        // path.
        List<string> shown = Ui.Answer (null);
        Click ("buttonPlay");
        Assert.Contains (string.Format ("Path '{0}' does not exist", Path.Combine (mDir, "gone.wav")), shown);
        Assert.False (mPlayer.IsPlaying ());
    }

    [Fact]
    public void SplitDeviceListsEachSpeakerAndPlaysOnIt () {
        // A devices.txt in the data folder listing one device makes the combo show it twice, once
        // for each speaker.
        File.WriteAllText (Path.Combine (mDir, "devices.txt"), "No sound\n");
        Start (Ui.Wav (mDir, "a.wav", 5));
        ComboBox devices = Ui.Find<ComboBox> (mPlayer, "comboBoxDevices");
        Assert.Equal ("No sound (Left)", devices.Items [0].ToString ());
        Assert.Equal ("No sound (Right)", devices.Items [1].ToString ());
        devices.SelectedIndex = 1;
        Ui.Call (mPlayer, "OnDeviceChanged", devices, EventArgs.Empty);
        Click ("buttonPlay");
        // Choosing the right speaker gives the new stream the asserted flags, and the host's row
        // names the same split device.
        Assert.Equal (0x21000000u, Ui.Get<uint> (Ui.Stream (Handle ()), "mFlags"));
        Assert.Equal ("No sound (Right)", Ui.Find<ListView> (mHost, "listViewPlayers").Items [0].SubItems [1].Text);
    }

    [Fact]
    public void LoadDevicesKeepsTheChoiceByNameThenByIndex () {
        File.WriteAllText (Path.Combine (mDir, "devices.txt"), "No sound\n");
        Start ();
        ComboBox devices = Ui.Find<ComboBox> (mPlayer, "comboBoxDevices");
        AudioDevice right = new AudioDevice (0, "No sound", true, true);
        right.SetChannelMode (ChannelMode.RIGHT);
        Ui.Set (mPlayer, "mSinkInfo", right);
        // LoadDevices reselects the remembered device by name and channel, falls back to its index
        // when the name is gone, and selects nothing once the registry is empty.
        Ui.Call (mPlayer, "LoadDevices");
        Assert.Equal (1, devices.SelectedIndex);
        Ui.Set (mPlayer, "mSinkInfo", new AudioDevice (0, "Renamed card", true, false));
        Ui.Call (mPlayer, "LoadDevices");
        Assert.Equal (0, devices.SelectedIndex);
        DeviceRegistry.GetInstance ().GetDevices ().Clear ();
        Ui.Call (mPlayer, "LoadDevices");
        Assert.Equal (-1, devices.SelectedIndex);
    }

    [Fact]
    public void EqualizerBandsReachThePlayingStream () {
        Start (Ui.Wav (mDir, "a.wav", 5));
        mPlayer.GetEqualizerValues () [3] = 6;
        Click ("buttonPlay");
        // NativeAudio stores each effect's parameter array in both the stream's table and its
        // global one, so values set later through SetFXParameters show up here without reading the
        // table again.
        IDictionary effects = Ui.Get<IDictionary> (Ui.Stream (Handle ()), "mEffects");
        Assert.Equal (10, effects.Count);
        uint[] chain = Ui.Get<uint[]> (Ui.Get<EffectChain> (mPlayer, "mEffects"), "mEffects");
        // Band 3's gain of 6 was set before Play, so the stream gets it together with the band's
        // centre of 250 and bandwidth of 12 when the chain is built.
        Assert.Equal (new float[] { 250f, 12f, 6f }, (float[])effects [chain [3]]);
        mPlayer.GetEqualizerValues () [9] = -4;
        mPlayer.ApplyEqualizerBand (9);
        Assert.Equal (new float[] { 16000f, 12f, -4f }, (float[])effects [chain [9]]);
    }
}
