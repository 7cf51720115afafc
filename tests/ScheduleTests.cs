/*
 * Checks inserts that the schedule file names at a clock time: a playing player pauses its track,
 * plays the insert and resumes, but only when its schedule flag is set. PlayWithInsertDue writes a
 * one-line schedule, starts a host and plays a quiet track at volume 10, so the loud insert can be
 * told apart on the level meter. The last two tests drive ScheduleService and PendingPlayback
 * directly, without a window. Each host is closed in finally so a failed assert leaves no player
 * running into the next test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using App;
using LANTEVIO.Controls;
using Xunit;

public class ScheduleTests {
    // Starts the program with an insert due two seconds ahead and plays a quiet track on player 1.
    static PlayerForm PlayWithInsertDue (string dir, bool scheduled, out PlayerHost host) {
        // The insert peaks at full scale and the track at a tenth, so the meter levels of the two
        // differ clearly.
        string insert = Ui.Wav (dir, "insert.wav", 1.5, 1, 1.0);
        // A schedule line is the time as HH:mm:ss, a space and the file path.
        File.WriteAllText (Path.Combine (dir, "schedule.txt"), DateTime.Now.AddSeconds (3).ToString ("HH:mm:ss") + " " + insert + "\n");
        PlayerForm player = Ui.StartHost (out host) [0];
        Ui.Drop (player, -1, Ui.Wav (dir, "track.wav", 20, 1, 0.1));
        player.SetScheduled (scheduled);
        Ui.Find<TrackBar> (player, "trackBarVolume").Value = 10;
        Ui.Find<Button> (player, "buttonPlay").PerformClick ();
        return player;
    }

    [Fact]
    public void InsertPausesTheTrackPlaysAndResumesIt () {
        string dir = Ui.NewDataFolder ();
        PlayerHost host;
        PlayerForm player = PlayWithInsertDue (dir, true, out host);
        try {
            PendingPlayback pending = Ui.Get<PendingPlayback> (player, "mPending");
            uint track = Ui.Get<uint> (player, "mAudioPlayer");
            UserControlLevel meter = Ui.Find<UserControlLevel> (player, "userControlLevel");
            // A level above 10 shows that the loud insert is what is sounding.
            Assert.True (Ui.WaitFor (() => pending.IsPlaying () && meter.LevelChannel1 > 10));
            long paused = NativeAudio.GetPosition (track, 0);
            // The track's IsActive value is expected to be 3 while the insert plays and 1 again
            // once it has ended.
            Assert.Equal (3, NativeAudio.IsActive (track));
            // Play and Play Next stay disabled until the insert ends.
            Assert.False (Ui.Find<Button> (player, "buttonPlay").Enabled);
            Assert.False (Ui.Find<Button> (player, "buttonPlayNext").Enabled);
            Assert.True (Ui.WaitFor (() => Ui.Find<Button> (player, "buttonPlay").Enabled));
            Assert.Equal (1, NativeAudio.IsActive (track));
            Assert.True (Ui.Find<Button> (player, "buttonStop").Enabled);
            // The track resumes close to where it paused: its position may have moved by at most
            // 16000 since then.
            Assert.InRange (NativeAudio.GetPosition (track, 0) - paused, 0, 16000);
            // Levels between 0 and 5 show the quiet track is audible again.
            Assert.True (Ui.WaitFor (() => meter.LevelChannel1 > 0 && meter.LevelChannel1 < 5));
        }
        finally {
            Ui.Close (host);
        }
    }

    [Fact]
    public void WithTheFlagOffNothingHappens () {
        string dir = Ui.NewDataFolder ();
        PlayerHost host;
        PlayerForm player = PlayWithInsertDue (dir, false, out host);
        try {
            // Four seconds passes the due time set three seconds ahead.
            Ui.Pump (4000);
            Assert.False (Ui.Get<PendingPlayback> (player, "mPending").IsPlaying ());
            Assert.Equal (1, NativeAudio.IsActive (Ui.Get<uint> (player, "mAudioPlayer")));
        }
        finally {
            Ui.Close (host);
        }
    }

    [Fact]
    public void ScheduleReturnsEachEntryOnceWhenItsTimeComes () {
        string dir = Ui.NewDataFolder ();
        File.WriteAllText (Path.Combine (dir, "schedule.txt"),
            "# 10:00:02 /comment.wav\n\n09:59:59 /early.wav\n10:00:02\t/a.wav\n10:00:04 /b.wav\nnot a line\n");
        ScheduleService schedule = ScheduleService.GetInstance ();
        DateTime start = new DateTime (2026, 5, 1, 10, 0, 0);
        // With the last check at 10:00:00, 10:00:01 finds nothing due and 10:00:03 finds a.wav at
        // 10:00:02.
        Ui.Set (schedule, "mLastCheck", start);
        Assert.Empty (schedule.GetDueFiles (start.AddSeconds (1)));
        Assert.Equal (new[] { "/a.wav" }, schedule.GetDueFiles (start.AddSeconds (3)));
        Assert.Equal (new[] { "/b.wav" }, schedule.GetDueFiles (start.AddSeconds (5)));
        // 09:59:59 lies before the first check and is never returned, and no entry comes back a
        // second time by 10:01:00.
        Assert.Empty (schedule.GetDueFiles (start.AddSeconds (60)));
    }

    [Fact]
    public void InsertsPlayOneAfterTheOtherAndAnUnplayableOneIsDoneAtOnce () {
        string dir = Ui.NewDataFolder ();
        uint track = NativeAudio.CreateStream (false, Ui.Wav (dir, "track.wav", 10), 0, 0, 0);
        NativeAudio.Play (track, true);
        string text = Path.Combine (dir, "notes.wav");
        File.WriteAllText (text, "not audio");
        PendingPlayback pending = new PendingPlayback ();
        // notes.wav holds text, so Start marks the insert done at once and leaves the track state
        // at 1.
        pending.Start (text, track, 0);
        Assert.True (pending.IsDone ());
        Assert.False (pending.IsPlaying ());
        Assert.Equal (1, NativeAudio.IsActive (track));

        // The done flag is cleared by hand before the same object is reused.
        pending.SetDone (false);
        pending.Start (Ui.Wav (dir, "one.wav", 0.3), track, 0);
        uint first = pending.GetHandle ();
        // A second Start while one.wav plays queues two.wav; the handle stays the first one's
        // until that insert ends.
        pending.Start (Ui.Wav (dir, "two.wav", 0.3), track, 0);
        Assert.Equal (first, pending.GetHandle ());
        Assert.Equal (3, NativeAudio.IsActive (track));
        Assert.True (Ui.WaitFor (() => NativeAudio.GetLevel (pending.GetHandle ()) >= 0 && pending.GetHandle () != first));
        Assert.False (pending.IsDone ());
        // Done only once both inserts have finished, after which the track state is back to 1.
        Assert.True (Ui.WaitFor (() => NativeAudio.GetLevel (pending.GetHandle ()) >= 0 && pending.IsDone ()));
        Assert.Equal (1, NativeAudio.IsActive (track));
        NativeAudio.FreeStream (track);
    }
}
