/*
 * Drives the playlist of a running player window through its toolbar buttons, simulated drops and
 * private handlers, then checks the visible rows and the track list behind them. The constructor
 * makes a fresh data folder and starts the host, so each test begins with empty players, and
 * Dispose closes them without saving. Dialog-driven steps go through Tool, which arms an answer
 * for the file dialog and then clicks the button. Rows reads only the first column's text, which
 * holds the file name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using App;
using Xunit;

public class PlaylistTests : IDisposable {
    string mDir;
    PlayerHost mHost;
    /// <summary>
    /// Players in host order; the save test opens in index 1 the list that index 0 saved.
    /// </summary>
    List<PlayerForm> mPlayers;
    PlayerForm mPlayer;

    public PlaylistTests () {
        mDir = Ui.NewDataFolder ();
        mPlayers = Ui.StartHost (out mHost);
        mPlayer = mPlayers [0];
    }

    public void Dispose () {
        Ui.Close (mHost);
    }

    string[] Rows (PlayerForm player) {
        return Ui.List (player).Items.Cast<ListViewItem> ().Select (i => i.Text).ToArray ();
    }

    void Tool (PlayerForm player, string button, string answer) {
        // The answer must be armed before PerformClick, because the click does not return until
        // the modal dialog it opens is closed.
        Ui.Answer (answer);
        Ui.Tool (player, button).PerformClick ();
    }

    [Fact]
    public void AddFilesTakesSeveralFilesAndLeavesOtherKindsOut () {
        Ui.Wav (mDir, "a.wav", 1);
        Ui.Wav (mDir, "b.wav", 1);
        File.WriteAllText (Path.Combine (mDir, "notes.txt"), "text");
        // Several quoted paths go into one dialog text; notes.txt is refused by its extension, so
        // only the two WAV rows appear.
        Tool (mPlayer, "toolStripButtonAdd", string.Format ("\"{0}/a.wav\" \"{0}/notes.txt\" \"{0}/b.wav\"", mDir));
        Assert.Equal (new[] { "a.wav", "b.wav" }, Rows (mPlayer));
    }

    [Fact]
    public void AddFolderAddsItsAudioFilesInNameOrder () {
        string folder = Directory.CreateDirectory (Path.Combine (mDir, "music")).FullName;
        // c.wav is listed before the folder add and appears again after it, so a file already in
        // the list is added again rather than skipped.
        Ui.Drop (mPlayer, -1, Ui.Wav (folder, "c.wav", 1));
        Ui.Wav (folder, "b.WAV", 1);
        Ui.Wav (folder, "a.mp3", 1);
        File.WriteAllText (Path.Combine (folder, "cover.jpg"), "");
        // Null types nothing, so the folder dialog's own selection is accepted; the expected rows
        // show that it is the music folder.
        Tool (mPlayer, "toolStripButtonAddFolder", null);
        // Expected rows: the dropped c.wav, then a.mp3, b.WAV and c.wav sorted by name whatever
        // the extension's case, with cover.jpg left out.
        Assert.Equal (new[] { "c.wav", "a.mp3", "b.WAV", "c.wav" }, Rows (mPlayer));
    }

    [Fact]
    public void ImportReadsM3uAndWplListsWithRelativeEntries () {
        string folder = Directory.CreateDirectory (Path.Combine (mDir, "lists")).FullName;
        Ui.Wav (folder, "one.wav", 1);
        Ui.Wav (mDir, "two.wav", 1);
        // The M3U header, the blank line and the # comment give no rows; one.wav is relative to
        // the list's folder, two.wav is absolute.
        File.WriteAllText (Path.Combine (folder, "mix.m3u"), "#EXTM3U\n\none.wav\n# comment\n" + mDir + "/two.wav\n");
        Tool (mPlayer, "toolStripButtonAddList", Path.Combine (folder, "mix.m3u"));
        Assert.Equal (new[] { "one.wav", "two.wav" }, Rows (mPlayer));
        // The WPL src ../two.wav resolves against the lists folder to mDir/two.wav, which the path
        // of row 2 confirms below.
        File.WriteAllText (Path.Combine (folder, "mix.wpl"),
            "<?wpl version=\"1.0\"?><smil><body><seq><media src=\"../two.wav\"/><media src=\"one.wav\"/></seq></body></smil>");
        Tool (mPlayer, "toolStripButtonAddList", Path.Combine (folder, "mix.wpl"));
        // Imported rows are appended after the two from the M3U.
        Assert.Equal (new[] { "one.wav", "two.wav", "two.wav", "one.wav" }, Rows (mPlayer));
        Assert.Equal (Path.Combine (mDir, "two.wav"), ((Track)Ui.List (mPlayer).Items [2].Tag).GetPath ());
    }

    [Fact]
    public void FilesDroppedOnARowAreInsertedThereInDropOrder () {
        Ui.Drop (mPlayer, -1, Ui.Wav (mDir, "a.wav", 1), Ui.Wav (mDir, "b.wav", 1));
        File.WriteAllText (Path.Combine (mDir, "x.txt"), "");
        // Dropping on row 1 inserts before b.wav, keeping c then d in drop order and skipping
        // x.txt.
        Ui.Drop (mPlayer, 1, Ui.Wav (mDir, "c.wav", 1), Path.Combine (mDir, "x.txt"), Ui.Wav (mDir, "d.wav", 1));
        Assert.Equal (new[] { "a.wav", "c.wav", "d.wav", "b.wav" }, Rows (mPlayer));
        // The view and the PlaylistFile behind it must hold the same order.
        Assert.Equal (Rows (mPlayer), Ui.Get<PlaylistFile> (mPlayer, "mPlayList").GetTracks ().Select (t => t.GetFileName ()));
    }

    [Fact]
    public void RowDraggedOntoAnotherRowMovesThere () {
        Ui.Drop (mPlayer, -1, Ui.Wav (mDir, "a.wav", 1), Ui.Wav (mDir, "b.wav", 1), Ui.Wav (mDir, "c.wav", 1));
        ListView view = Ui.List (mPlayer);
        // The source row is set directly instead of starting a real drag from it.
        Ui.Set (mPlayer, "mMovedSrcItem", view.Items [0]);
        Point point = view.PointToScreen (view.Items [2].Bounds.Location + new Size (5, 2));
        // The payload is text, not file paths; with mMovedSrcItem set, the test expects the form
        // to move that row rather than add files.
        DataObject data = new DataObject (DataFormats.Text, "{DC63689E-180F-43dc-B5BC-F9B43402259E}");
        Ui.Call (mPlayer, "OnListDragDrop", view, new DragEventArgs (data, 0, point.X, point.Y, DragDropEffects.Move, DragDropEffects.Move));
        // a.wav dropped on row 2 (c.wav) ends up last.
        Assert.Equal (new[] { "b.wav", "c.wav", "a.wav" }, Rows (mPlayer));
    }

    [Fact]
    public void MoveUpDownAndRemoveKeepTheSelectionInStep () {
        Ui.Drop (mPlayer, -1, Ui.Wav (mDir, "a.wav", 1), Ui.Wav (mDir, "b.wav", 1), Ui.Wav (mDir, "c.wav", 1));
        ListView view = Ui.List (mPlayer);
        view.Items [0].Selected = true;
        // Down moves a.wav to index 1 and the selection moves with it, so Up brings the same
        // selected row back.
        Ui.Tool (mPlayer, "toolStripButtonDown").PerformClick ();
        Assert.Equal (new[] { "b.wav", "a.wav", "c.wav" }, Rows (mPlayer));
        Ui.Tool (mPlayer, "toolStripButtonUp").PerformClick ();
        Assert.Equal (new[] { "a.wav", "b.wav", "c.wav" }, Rows (mPlayer));
        Assert.Equal ("a.wav", view.SelectedItems [0].Text);
        // Removing the selected first row selects the row that takes its index, b.wav.
        Ui.Tool (mPlayer, "toolStripButtonRemove").PerformClick ();
        Assert.Equal ("b.wav", view.SelectedItems [0].Text);
        view.Items [1].Selected = true;
        // Removing c.wav, the last row, selects the row before it.
        Ui.Tool (mPlayer, "toolStripButtonRemove").PerformClick ();
        Assert.Equal (new[] { "b.wav" }, Rows (mPlayer));
        Assert.Equal ("b.wav", view.SelectedItems [0].Text);
    }

    [Fact]
    public void ListSavedInOnePlayerOpensInTheOtherWithAGoneFileKept () {
        Ui.Drop (mPlayer, -1, Ui.Wav (mDir, "a.wav", 1), Ui.Wav (mDir, "b.wav", 1));
        Tool (mPlayer, "toolStripButtonSaveList", Path.Combine (mDir, "mine.mplist"));
        // b.wav is deleted after saving, so opening the list must keep a row for a file no longer
        // on disk.
        File.Delete (Path.Combine (mDir, "b.wav"));
        Tool (mPlayers [1], "toolStripButtonOpenList", Path.Combine (mDir, "mine.mplist"));
        Assert.Equal (new[] { "a.wav", "b.wav" }, Rows (mPlayers [1]));
        Assert.Equal ("", Ui.Get<PlaylistFile> (mPlayers [1], "mPlayList").GetFilePath ());
    }

    [Fact]
    public void TagsFillTheColumnsAndThePictureShowsWhilePlaying () {
        string path = Ui.Wav (mDir, "tagged.wav", 3);
        // Writes ID3v2 tags and a 200 by 300 PNG picture into the WAV with TagLib before dropping
        // it.
        using (TagLib.File file = TagLib.File.Create (path)) {
            TagLib.Tag tag = file.GetTag (TagLib.TagTypes.Id3v2, true);
            tag.Title = "Song";
            tag.Performers = new[] { "Singer" };
            tag.Album = "Record";
            tag.Genres = new[] { "Jazz" };
            tag.Year = 1999;
            tag.Comment = "Live";
            tag.Track = 7;
            using (Bitmap art = new Bitmap (200, 300))
            using (MemoryStream png = new MemoryStream ()) {
                art.Save (png, ImageFormat.Png);
                tag.Pictures = new TagLib.IPicture[] { new TagLib.Picture (new TagLib.ByteVector (png.ToArray ())) };
            }
            file.Save ();
        }
        Ui.Drop (mPlayer, -1, path);
        string[] cells = Ui.List (mPlayer).Items [0].SubItems.Cast<ListViewItem.ListViewSubItem> ().Select (c => c.Text).ToArray ();
        // Columns in order: file name, the 3-second length as 00:00:03, title, artist, album,
        // genre, year, comment, track number.
        Assert.Equal (new[] { "tagged.wav", "00:00:03", "Song", "Singer", "Record", "Jazz", "1999", "Live", "7" }, cells);
        Ui.Find<Button> (mPlayer, "buttonPlay").PerformClick ();
        PictureBox box = Ui.Find<PictureBox> (mPlayer, "pictureBox");
        Assert.NotNull (box.Image);
        // The 200 by 300 picture is expected at 100 by 150, half on each side.
        Assert.Equal (new Size (100, 150), box.Size);
    }

    [Fact]
    public void HoverShowsTheInfoTipUntilHidden () {
        Ui.Drop (mPlayer, -1, Ui.Wav (mDir, "a.wav", 1), Ui.Wav (mDir, "b.wav", 1));
        ListView view = Ui.List (mPlayer);
        // The ToolTip's own window is read through a private field so its visibility and text can
        // be checked.
        Control tip = Ui.Get<Control> (Ui.Get<ToolTip> (mPlayer, "mToolTip"), "tooltip_window");
        Point row = view.Items [0].Bounds.Location + new Size (5, 2);
        Ui.Call (mPlayer, "OnListMouseMove", view, new MouseEventArgs (MouseButtons.None, 0, row.X, row.Y, 0));
        Assert.True (tip.Visible);
        // Tags missing from a.wav leave Artist and Album empty but keep their lines.
        Assert.Equal ("File: a.wav\nArtist: \nAlbum: ", tip.Text);
        // The tip must sit at least one cursor height below the hovered point.
        Assert.True (tip.Top >= view.PointToScreen (row).Y + SystemInformation.CursorSize.Height);
        ((ToolStripMenuItem)view.ContextMenuStrip.Items [0]).PerformClick ();
        // Clicking the first context menu item hides the tip, and a later hover over row 1 shows
        // none.
        Assert.False (tip.Visible);
        row = view.Items [1].Bounds.Location + new Size (5, 2);
        Ui.Call (mPlayer, "OnListMouseMove", view, new MouseEventArgs (MouseButtons.None, 0, row.X, row.Y, 0));
        Assert.False (tip.Visible);
    }

    [Fact]
    public void PlaylistAcceptsAudioExtensionsInAnyCaseOnly () {
        PlaylistFile list = new PlaylistFile ();
        File.WriteAllText (Path.Combine (mDir, "x.OGG"), "");
        File.WriteAllText (Path.Combine (mDir, "x.flac"), "");
        // Extension matching ignores case; .flac is refused, and so is a missing file with an
        // accepted extension.
        Assert.True (list.AddFile (Path.Combine (mDir, "x.OGG")));
        Assert.False (list.AddFile (Path.Combine (mDir, "x.flac")));
        Assert.False (list.AddFile (Path.Combine (mDir, "missing.mp3")));
        Assert.Single (list.GetTracks ());
    }

    [Fact]
    public void FileWithoutTagsStillMakesATrack () {
        string path = Path.Combine (mDir, "plain.mp3");
        // Text under an .mp3 name cannot be read as audio, yet a Track is still built, with an
        // empty title and zero duration.
        File.WriteAllText (path, "not audio");
        Track track = new Track (path);
        Assert.Equal ("plain.mp3", track.GetFileName ());
        Assert.Equal ("", track.GetTitle ());
        Assert.Equal (0, track.GetDuration ());
        Assert.Null (FormatHelper.LoadAlbumArt (path));
        // An untagged WAV has no art either.
        Assert.Null (FormatHelper.LoadAlbumArt (Ui.Wav (mDir, "a.wav", 1)));
    }

    [Fact]
    public void FormatTimeGivesHoursMinutesAndSeconds () {
        Assert.Equal ("00:00:00", FormatHelper.FormatTime (0));
        // 3725 seconds is 1 hour (3600) plus 2 minutes (120) plus 5 seconds.
        Assert.Equal ("01:02:05", FormatHelper.FormatTime (3725));
    }
}
