/*
 * Runs one audio player window: a play list kept both as a PlaylistFile model and as rows of a
 * list view, and transport controls that drive a single native stream through NativeAudio. Play,
 * double-click, the end-of-track timer path and Next or Previous during playback all lead to
 * PlayFile, which opens the file in mLoadedAudioFile on the device in mSinkInfo; Stop tears that
 * stream down. A nonzero mAudioPlayer is the shared sign that a stream exists, and while it is
 * zero, selecting a row is what chooses the file Play will open. A 50 ms timer moves the time bar,
 * meters levels, advances at the end of a track and polls the schedule. Settings and the play list
 * are restored in the Load handler and written back by SavePlayerSettings.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Drawing;
using System.IO;

// This is the main form of the player. It has controls like progress bar, volume control, level meter,
// buttons like "play/pause", "play next", "play previous", "stop", as well as checkboxes (loop, fade and mute),
// a combo box (the manager of playback devices), static texts (time and file name), a picture box (album art)
// and a list view of tracks in play list.
// It also has a set of the tool strip buttons providing for maintenance of the play list and for running the setup
// of this player, and a context menu to enable/disable the tool tip.

namespace App {

/// <summary>
/// Each instance is one player, told apart by the index given to the constructor; that index also
/// keys its saved settings and its default play list file.
/// </summary>
public class PlayerForm : Form {
    /// <summary>
    /// Text payload that OnListMouseDown hands to DoDragDrop; OnListDragEnter and OnListDragDrop
    /// treat a drag as a row move only when its string data equals this exact value, which tells it
    /// apart from text dragged in from elsewhere.
    /// </summary>
    const string sListViewGuid = "{DC63689E-180F-43dc-B5BC-F9B43402259E}";
    /// <summary>
    /// Attribute id given to SetAttribute and SlideAttribute for the stream's volume; FadeIn,
    /// FadeOutSync and ApplyVolume all pass it, so they act on the same setting.
    /// </summary>
    const uint AttribVolume = 2;
    /// <summary>
    /// Flags given to CreateStream when the selected device entry is in LEFT channel mode; the next
    /// constant is used for RIGHT, and a device in BOTH mode gets 0.
    /// </summary>
    const uint SpeakerFrontLeft = 0x11000000;
    const uint SpeakerFrontRight = 0x21000000;

    /// <summary>
    /// Created on the first Setup click and reused afterward, so whatever state it holds lasts
    /// between openings.
    /// </summary>
    AdvancedSetupForm mAdvSetupDlg;
    /// <summary>
    /// Built in the constructor from the player index, for example "form.player2"; it is both the
    /// SettingsStore key and the base of the default play list file name.
    /// </summary>
    string mPrefName = "";
    /// <summary>
    /// Plain caption; PlayFile appends the playing file name to it and Stop puts the caption back
    /// to this value.
    /// </summary>
    string mName = "";
    int mIndex;
    /// <summary>
    /// Device entry streams are opened on; set by the combo box handler and by a successful
    /// SelectDevice, then read by PlayFile, Stop and the timer.
    /// </summary>
    AudioDevice mSinkInfo;
    /// <summary>
    /// Handle of the native stream, or 0 when none is open; nearly every handler tests it, and
    /// IsPlaying reports true for any nonzero value, paused or not.
    /// </summary>
    uint mAudioPlayer;
    /// <summary>
    /// True only while a stream is open and paused; OnPlayClick flips it after a successful native
    /// call and Stop clears it when the stream is freed.
    /// </summary>
    bool mPaused;
    /// <summary>
    /// Full path of the track Play will open; set from the selected row while no stream is open,
    /// and cleared when that track is removed from the list.
    /// </summary>
    string mLoadedAudioFile = "";
    /// <summary>
    /// Set from UpdateChannel in PlayFile and zeroed in Stop.
    /// </summary>
    long mMediaPosition;
    /// <summary>
    /// Length of the open stream in bytes, the base that OnTimeScroll and OnTimerTick scale
    /// percentages against; 0 when no stream is open.
    /// </summary>
    long mMediaLength;
    /// <summary>
    /// Model of the play list. Row n of playlistView carries the Track at index n of its track list
    /// as its Tag, and the move, insert and remove code keeps both in the same order.
    /// </summary>
    PlaylistFile mPlayList = new PlaylistFile ();
    /// <summary>
    /// Path of the play list file used when loading and saving; empty until settings restore it or
    /// LoadPlaylist fills in the default name.
    /// </summary>
    string mLoadedPlaylist = "";
    /// <summary>
    /// Counts timer ticks from 1 to 4 so that position, end of track and schedule are checked on
    /// every fourth 50 ms tick, about every 200 ms.
    /// </summary>
    int mTimerTicks;
    PlayerHost mHost;
    /// <summary>
    /// Started on each successful Play and reset on Stop.
    /// </summary>
    LevelReader mLevelMeter = new LevelReader ();
    /// <summary>
    /// Fade lengths in seconds, used only when the Fade box is checked; PlayFile halves the track
    /// between them when the track is too short for both.
    /// </summary>
    float mFadingIn = 3f;
    float mFadingOut = 3f;
    /// <summary>
    /// When true, the timer asks ScheduleService for files due now while a stream plays.
    /// </summary>
    bool mScheduled;
    /// <summary>
    /// Ten band values, all 0 at first; ApplyEqualizer hands entry n to band n of mEffects.
    /// </summary>
    List<int> mEqualizerValues = new List<int> (new int[10]);
    EffectChain mEffects = new EffectChain ();
    /// <summary>
    /// Tracks a scheduled file started by CheckSchedule; while it plays, UpdateLevels meters its
    /// handle instead of mAudioPlayer.
    /// </summary>
    PendingPlayback mPending = new PendingPlayback ();
    /// <summary>
    /// Row the pointer was over at the last mouse move, so the info tip is rebuilt only on entering
    /// a different row.
    /// </summary>
    ListViewItem mPrevItem;
    /// <summary>
    /// Background the playing row had before PlayFile painted it pink; Stop gives it back.
    /// </summary>
    Color mPrevColor = Color.White;
    /// <summary>
    /// Row index selected when Play is pressed with nothing loaded; restored from settings and
    /// saved as the index of the current track's row.
    /// </summary>
    int mPlayIndex;
    /// <summary>
    /// Delegate handed to native SetSync; holding it in a field keeps it reachable for as long as
    /// native code may call it, which a temporary delegate would not guarantee.
    /// </summary>
    NativeAudio.SyncProc mFadeOutSync;
    /// <summary>
    /// Row being dragged by a row move; set on mouse down and cleared once a drop onto a row has
    /// moved it.
    /// </summary>
    ListViewItem mMovedSrcItem;

    System.ComponentModel.IContainer components;
    Button buttonPlay;
    Button buttonStop;
    TrackBar trackBarTime;
    ListView playlistView;
    ColumnHeader columnHeaderFileName;
    ColumnHeader columnHeaderTime;
    TrackBar trackBarVolume;
    ComboBox comboBoxDevices;
    Label labelTime1;
    Timer timer;
    Button buttonPlayNext;
    Button buttonPlayPrev;
    LANTEVIO.Controls.UserControlLevel userControlLevel;
    Label labelTime2;
    Label labelFileName;
    ColumnHeader columnHeaderTitle;
    ColumnHeader columnHeaderArtist;
    ColumnHeader columnHeaderAlbum;
    ColumnHeader columnHeaderGenre;
    ColumnHeader columnHeaderYear;
    ColumnHeader columnHeaderComment;
    ColumnHeader columnHeaderTrack;
    CheckBox checkBoxLoop;
    CheckBox checkBoxMute;
    CheckBox checkBoxFade;
    ToolTip mToolTip;
    ImageList imageList;
    ToolStrip toolStrip;
    ToolStripButton toolStripButtonAdd;
    ToolStripButton toolStripButtonAddFolder;
    ToolStripButton toolStripButtonAddList;
    ToolStripButton toolStripButtonRemove;
    ContextMenuStrip contextMenuStrip;
    ToolStripMenuItem mMenuItemHideInfo;
    ToolStripButton toolStripButtonSetup;
    ToolStripButton toolStripButtonOpenList;
    ToolStripButton toolStripButtonSaveList;
    ToolStripSeparator toolStripSeparator1;
    ToolStripSeparator toolStripSeparator2;
    ToolStripButton toolStripButtonDown;
    ToolStripButton toolStripButtonUp;
    ToolStripSeparator toolStripSeparator3;
    PictureBox pictureBox;

    public PlayerForm (string text, int index, PlayerHost host) {
        // Controls must exist before the caption and the rest of the form are set.
        InitializeComponent ();

        mName = text;
        this.Text = text;
        mIndex = index;
        // For index 2 this gives "form.player2".
        mPrefName = "form.player" + index.ToString();
        mHost = host;
        // Made once so every SetFadeOutSync call passes the same delegate instance.
        mFadeOutSync = new NativeAudio.SyncProc (FadeOutSync);
    }

    // This function starts fading in of the specified stream.
    void FadeIn (uint handle, double seconds) {
        // The target level comes from the volume bar, or 0 when Mute is checked, so a muted fade
        // stays silent.
        int volume = trackBarVolume.Value;
        if (checkBoxMute.Checked) {
            volume = 0;
        }
        if (handle != 0) {
            // The level drops to 0 first so the slide starts from silence; if that call fails no
            // slide is started and the stream keeps its current level.
            if (!NativeAudio.SetAttribute (handle, AttribVolume, 0f)) {
                return;
            }
            // The volume bar uses the TrackBar default range 0 to 10, so 7 gives 0.7 and 10 gives
            // full level 1.0.
            float value = volume * 10f / 100f;
            // Seconds become milliseconds for the slide, for example 3 s gives 3000.
            uint time = (uint)(seconds * 1000d);
            NativeAudio.SlideAttribute (handle, AttribVolume, value, time);
        }
    }

    // This function is called when the fade out position of the stream is reached.
    void FadeOutSync (uint handle, uint channel, uint data, IntPtr user) {
        // The slide length defaults to 1000 ms when the callback arrives without a block.
        uint fadeTime = 1000;
        if (user != IntPtr.Zero) {
            // The block allocated in SetFadeOutSync is read and then released here, which is the
            // ownership that method relies on once registration succeeds.
            fadeTime = (uint)Marshal.PtrToStructure (user, typeof(uint));
            Marshal.FreeHGlobal (user);
        }
        // The slide targets the channel argument and takes its volume down to 0 over the carried
        // length.
        NativeAudio.SlideAttribute (channel, AttribVolume, 0f, fadeTime);
    }

    // This function sets the synchronization which starts fading out before the end of the stream.
    bool SetFadeOutSync (uint handle, double seconds) {
        // The fade start is found in seconds and turned back into a byte position: a 180 s track
        // with a 3 s fade out gets its sync at the byte offset of 177 s.
        long length = NativeAudio.GetLength (handle, 0);
        double duration = NativeAudio.BytesToSeconds (handle, length);
        double start = duration - seconds;
        long startPos = NativeAudio.SecondsToBytes (handle, start);
        // The same seconds, as milliseconds, become the slide length that FadeOutSync will use.
        uint fadeTime = (uint)(seconds * 1000d);
        // This unmanaged block carries the fade length to FadeOutSync, which frees it. If SetSync
        // returns 0, it is freed here.
        IntPtr user = Marshal.AllocHGlobal (Marshal.SizeOf (typeof(uint)));
        Marshal.StructureToPtr (fadeTime, user, false);
        // A nonzero result means the sync was registered and FadeOutSync now owns the block; the
        // delegate comes from the field so native code calls a live instance.
        if (NativeAudio.SetSync (handle, 0, (ulong)startPos, mFadeOutSync, user) != 0) {
            Console.WriteLine ("FadeOut Position Synchronized OK");
            return true;
        }
        Marshal.FreeHGlobal (user);
        return false;
    }

    // This function loads the list of devices and shows the player.
    public void OpenPlayer () {
        // Devices are reloaded before showing so the combo box reflects the current device list,
        // then the host is told about this player's state.
        LoadDevices ();
        Show ();
        mHost.UpdatePlayer (this);
    }

    // This function puts dropped files into play list.
    void OnListDragDrop( object sender, DragEventArgs e )
    {
        // Drop coordinates arrive in screen terms and must be made client-relative before hit
        // testing rows.
        Point pt = new Point(e.X, e.Y);
        pt = playlistView.PointToClient (pt);
        ListViewItem item = playlistView.GetItemAt (pt.X, pt.Y);
        // An index of -1 means the drop landed on empty space below the rows, which makes file
        // drops append rather than insert.
        int index = -1;
        if (item != null) {
            index = item.Index;
        }
        if ( e.Data.GetDataPresent( DataFormats.Text ) )
        {
            // A row move needs a target row, this list's own payload, and a source row recorded by
            // OnListMouseDown; a missing piece ends the drop there.
            if (item == null) {
                return;
            }
            string format = ( string )e.Data.GetData( typeof( string ) ) ;
            if( format != sListViewGuid ) {
                return;
            }
            if (mMovedSrcItem == null) {
                return;
            }
            // Cleared after the move so a later stray drop cannot repeat it.
            MoveItem(mMovedSrcItem, item);
            mMovedSrcItem = null;
        }
        if( e.Data.GetDataPresent( DataFormats.FileDrop ) )
        {
            string[] fileNames = ( string[] )e.Data.GetData( DataFormats.FileDrop );
            // The added tracks list is cleared first, because the second loop reads back from it
            // to build rows for this drop alone.
            mPlayList.GetAddedTracks().Clear(); 
            Cursor oldCursor = Cursor;
            Cursor = Cursors.WaitCursor;
            // offset advances only when InsertFile accepts a file, so rejected files leave no gap:
            // three files dropped on row 5 with the second rejected land at positions 5 and 6.
            int offset = index;
            for (int n = 0; n < fileNames.Length; n++) {
                string absPath = fileNames[n];
                if (index == -1) {
                    mPlayList.AddFile(absPath);
                }
                else {
                    if (mPlayList.InsertFile(offset, absPath)) {
                        offset++;
                    }
                }
            }
            // Rows are inserted from the same drop index so the view order matches the order the
            // files went into the model.
            offset = index;
            // BeginUpdate and EndUpdate bracket the row loop so the list repaints once; the wait
            // cursor is put back afterward.
            playlistView.BeginUpdate();
            for (int n = 0; n < mPlayList.GetAddedTracks().Count; n++) {
                Track p = mPlayList.GetAddedTracks()[n];
                if (index == -1) {
                    AddTrack(p);
                }
                else {
                    InsertTrack(offset, p);
                    offset++;
                }
            }
            playlistView.EndUpdate();
            Cursor = oldCursor;
        }
    }

    // This function shows the drop effect when something is dragged over the list view.
    void OnListDragEnter (object sender, DragEventArgs e) {
        // A drag carrying this list's own payload shows the Move effect and a file drag shows
        // Copy; any other data leaves the effect as it came.
        if (e.Data.GetDataPresent (DataFormats.Text)) {
            string format = (string)e.Data.GetData (typeof(string));
            if (format == sListViewGuid) {
                e.Effect = DragDropEffects.Move;
            }
        }
        if (e.Data.GetDataPresent (DataFormats.FileDrop)) {
            e.Effect = DragDropEffects.Copy;
        }
    }

    // This function is triggered when mouse button is pressed over the list view.
    void OnListMouseDown (object sender, MouseEventArgs e) {
        // A row pressed once with the left button starts a row move, which a drop on a row ends.
        ListViewItem item = playlistView.GetItemAt (e.X, e.Y);
        // A double click reports two clicks and is left to the DoubleClick handler. DoDragDrop
        // does not return until the drag ends, so the drop handler runs while this call is still
        // in progress.
        if (item != null && e.Button == MouseButtons.Left && e.Clicks == 1) {
            mMovedSrcItem = item;
            playlistView.DoDragDrop (sListViewGuid, DragDropEffects.Move);
        }
    }

    // This function moves the track of the source item to the place of the destination item.
    void MoveItem (ListViewItem srcItem, ListViewItem dstItem) {
        // Both indices are taken before anything moves, so the insert uses the destination's old
        // index. With A B C D E, moving B onto E removes B and inserts at 4, giving A C D E B;
        // moving E onto B gives A E B C D. A row therefore lands after its target when moving down
        // and before it when moving up.
        Track srcProp = (Track)srcItem.Tag;
        Track dstProp = (Track)dstItem.Tag;
        int srcIndex = mPlayList.GetTracks ().IndexOf (srcProp);
        int dstIndex = mPlayList.GetTracks ().IndexOf (dstProp);
        mPlayList.GetTracks ().RemoveAt (srcIndex);
        mPlayList.GetTracks ().Insert (dstIndex, srcProp);
        // The view repeats the same remove and insert at the same indices, which holds only
        // because rows and tracks share order.
        playlistView.BeginUpdate ();
        playlistView.Items.RemoveAt (srcIndex);
        InsertTrack (dstIndex, srcProp);
        playlistView.EndUpdate ();
    }

    // This function shows tool tip with audio file information when mouse pointer
    // hovers over items in the list view for a while..
    void OnListMouseMove( object sender, MouseEventArgs e) {
        // With Hide Info checked, no tip is shown at all.
        if (mMenuItemHideInfo.Checked) {
            return;
        }
        ListViewItem item = playlistView.GetItemAt(e.X, e.Y);
        // The tip is rebuilt only on entering a different row with a file name, so small moves
        // within one row do not restart it.
        if (item != null && mPrevItem != item && item.Text.Length != 0) {
            mToolTip.Hide(playlistView);
            Track prop = item.Tag as Track;
            string info = string.Format(
                "File: {0}\nArtist: {1}\nAlbum: {2}",
                prop.GetFileName(),
                prop.GetArtist(),
                prop.GetAlbum());
            // The tip stands below the pointer and clear of it, so that a click where the pointer
            // rests reaches the row and not the tip.
            Point mousePos = new Point(e.X, e.Y + SystemInformation.CursorSize.Height);
            // Shown for 5000 ms.
            mToolTip.Show(info, playlistView, mousePos, 5000);
        }
        // Moving onto empty space hides any tip still showing.
        if (item == null) {
            mToolTip.Hide(playlistView);
        }
        // Stored on every move, null included, so coming back to the same row after empty space
        // shows the tip again.
        mPrevItem = item;
    }

    // This function is triggered when mouse pointer leaves list view.
    void OnListMouseLeave  (object sender, EventArgs e) {
    }

    // This function is triggered when item "Hide Info Tool Tip" in the context menu is selected.
    void OnHideInfoClick (object sender, EventArgs e) {
        // The menu item toggles itself; turning hiding on also removes a tip already showing.
        mMenuItemHideInfo.Checked = !mMenuItemHideInfo.Checked;
        if (mMenuItemHideInfo.Checked) {
            mToolTip.Hide(playlistView);
        }
    }

    // This function is triggered when button "Open" in the tool bar is pressed.
    void OnOpenListClick (object sender, EventArgs e) {
        OpenFileDialog fileDlg = new OpenFileDialog ();
        fileDlg.Multiselect = false;
        fileDlg.Filter = "Multi Player Lists (*.mplist)|*.mplist||";
        fileDlg.FilterIndex = 1;
        fileDlg.RestoreDirectory = true;
        // The start folder is My Music, or Documents when My Music does not exist.
        string initDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyMusic);
        if (!Directory.Exists(initDir)) {
            initDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
        }
        fileDlg.InitialDirectory = initDir;
        if (DialogResult.OK == fileDlg.ShowDialog(this)) {
            // Refresh repaints the form after the dialog closes, before the wait cursor goes up
            // and loading begins.
            this.Refresh();
            if (!File.Exists(fileDlg.FileName)){
                return;
            }
            Cursor oldCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            playlistView.BeginUpdate();
            // The model's file path is captured before Load and put back afterward, so opening a
            // list brings in its tracks while the model keeps its earlier path.
            string playListPath = mPlayList.GetFilePath ();
            // Both the model and the rows are emptied before loading; if Load fails the list stays
            // empty.
            mPlayList.GetTracks ().Clear();
            playlistView.Items.Clear();
            if (mPlayList.Load (fileDlg.FileName)) {
                for (int n = 0; n < mPlayList.GetTracks ().Count; n++) {
                    Track p = mPlayList.GetTracks () [n];
                    AddTrack(p);
                }
            }
            mPlayList.SetFilePath (playListPath);
            playlistView.EndUpdate();
            this.Cursor = oldCursor;
        }
    }

    // This function is triggered when button "Save" in the tool bar is pressed.
    void OnSaveListClick (object sender, EventArgs e) {
        SaveFileDialog fileDlg = new SaveFileDialog ();
        fileDlg.Filter = "Multi Player Lists (*.mplist)|*.mplist||";
        fileDlg.DefaultExt = "*.mplist";
        fileDlg.FilterIndex = 1;
        fileDlg.RestoreDirectory = true;
        string initDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyMusic);
        if (!Directory.Exists(initDir)) {
            initDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
        }
        fileDlg.InitialDirectory = initDir;
        if (DialogResult.OK == fileDlg.ShowDialog(this)) {
            this.Refresh();
            string fileName = fileDlg.FileName;
            // As with opening, the model's path is put back after Save, so saving a copy elsewhere
            // leaves it unchanged.
            string fileDir = mPlayList.GetFilePath ();
            Cursor oldCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            mPlayList.Save (fileName);
            this.Cursor = oldCursor;
            mPlayList.SetFilePath (fileDir);
        }
    }

    // This function is triggered when button "Add Files" in the tool bar is pressed.
    void OnAddFilesClick (object sender, EventArgs e) {
        OpenFileDialog fileDlg = new OpenFileDialog ();
        fileDlg.Multiselect = true;
        // The dialog starts in the folder of the first track when that folder still exists, else
        // My Music, else Documents; each fallback runs only while InitialDirectory is still empty.
        if (playlistView.Items.Count != 0) {
            Track p = (Track)playlistView.Items[0].Tag;
            string dirName = Path.GetDirectoryName (p.GetPath());
            if (Directory.Exists (dirName)) {
                fileDlg.InitialDirectory = dirName;
            }
        }
        if (fileDlg.InitialDirectory.Length == 0) {
            string initDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyMusic);
            if (Directory.Exists (initDir)) {
                fileDlg.InitialDirectory = initDir;
            }
        }
        if (fileDlg.InitialDirectory.Length == 0) {
            string initDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            if (Directory.Exists (initDir)) {
                fileDlg.InitialDirectory = initDir;
            }
        }
        fileDlg.Filter = "All files (*.*)|*.*|Mp3 files (*.mp3)|*.mp3|Mp2 files (*.mp2)|*.mp2|Mp1 files (*.mp1)|*.mp1|Mpa files (*.mpa)|*.mpa|Mp4 files (*.mp4)|*.mp4|Mp4a files (*.mp4a)|*.mp4a|Ogg files (*.ogg)|*.ogg|Wav files (*.wav)|*.wav|Aiff files (*.aif)|*.aif|Aac files (*.aac)|*.aac|Ac3 files (*.ac3)|*.ac3|Ofr files (*.ofr)|*.ofr|Ape files (*.ape)|*.ape|Wma files (*.wma)|*.wma||";
        fileDlg.FilterIndex = 1;
        fileDlg.RestoreDirectory = true;
        if (DialogResult.OK == fileDlg.ShowDialog(this)) {
            this.Refresh();
            int allowedFileCount = 0;
            // Cleared so that the rows built below come from this dialog's files only.
            mPlayList.GetAddedTracks().Clear(); 
            Cursor oldCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            for (int n = 0; n < fileDlg.FileNames.Length; n++) {
                string absPath = fileDlg.FileNames[n];
                // AddFile reports for each path whether it accepted it; the rows below are built
                // from the added tracks list, not from the picked names.
                if (mPlayList.AddFile(absPath)) {
                    allowedFileCount++;
                }
            }
            playlistView.BeginUpdate();
            for (int n = 0; n < mPlayList.GetAddedTracks().Count; n++) {
                Track p = mPlayList.GetAddedTracks()[n];
                AddTrack(p);
            }
            playlistView.EndUpdate();
            this.Cursor = oldCursor;
        }
    }

    // This function is triggered when button "Add Folder" in the tool bar is pressed.
    void OnAddFolderClick (object sender, EventArgs e) {
        // The working directory is captured here and restored at the end, undoing any change the
        // dialog or AddFolder make to it.
        string curDir = System.IO.Directory.GetCurrentDirectory();
        FolderBrowserDialog dirDlg = new FolderBrowserDialog ();
        if (playlistView.Items.Count != 0) {
            Track p = (Track)playlistView.Items[0].Tag;
            string dirName = Path.GetDirectoryName (p.GetPath());
            if (Directory.Exists (dirName)) {
                dirDlg.SelectedPath = dirName;
            }
        }
        // Same starting folder order as Add Files, applied to SelectedPath: first track's folder,
        // then My Music, then Documents.
        if (dirDlg.SelectedPath.Length == 0) {
            string initDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyMusic);
            if (Directory.Exists (initDir)) {
                dirDlg.SelectedPath = initDir;
            }
        }
        if (dirDlg.SelectedPath.Length == 0) {
            string initDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            if (Directory.Exists (initDir)) {
                dirDlg.SelectedPath = initDir;
            }
        }
        dirDlg.ShowNewFolderButton = false;
        dirDlg.Description = "Add audio files found in specified folder to track list";
        if (DialogResult.OK == dirDlg.ShowDialog()) {
            this.Refresh();
            Cursor oldCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            string dir = dirDlg.SelectedPath;
            // AddFolder returns a count; with 0 no rows are added.
            int allowedFileCount = mPlayList.AddFolder(dir);
            if (allowedFileCount != 0) {
                playlistView.BeginUpdate();
                for (int n = 0; n < mPlayList.GetAddedTracks().Count; n++) {
                    Track p = mPlayList.GetAddedTracks()[n];
                    AddTrack(p);
                }
                playlistView.EndUpdate(); 
            }
            this.Cursor = oldCursor;
        }
        System.IO.Directory.SetCurrentDirectory(curDir);        
    }

    // This function is triggered when button "Import M3U" in the tool bar is pressed.
    void OnImportListClick (object sender, EventArgs e) {
        OpenFileDialog fileDlg = new OpenFileDialog ();
        fileDlg.Multiselect = false;
        fileDlg.Filter = "M3U files (*.*)|*.m3u|WPL files (*.wpl)|*.wpl||";
        fileDlg.FilterIndex = 1;
        fileDlg.RestoreDirectory = true;
        if (DialogResult.OK == fileDlg.ShowDialog(this)) {
            this.Refresh();
            int allowedFileCount = 0;
            // Cleared so the rows below reflect only files from this imported list.
            mPlayList.GetAddedTracks().Clear(); 
            Cursor oldCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            // The name is lowered so the extension checks match any case. The list is loaded from
            // the name as chosen, since a lowered path names no file where case matters.
            string fileName = fileDlg.FileName.ToLower();
            // Stays empty when the extension is neither .m3u nor .wpl or the reader fails to load,
            // so nothing is added.
            List<string> playList = new List<string>();
            if (fileName.EndsWith(".m3u")) {
                M3uReader m3u = new M3uReader();
                if (m3u.Load(fileDlg.FileName)) {
                    playList = m3u.GetFiles();
                }
            }
            if (fileName.EndsWith(".wpl")) {
                WplReader wpl = new WplReader();
                if (wpl.Load(fileDlg.FileName)) {
                    playList = wpl.GetFiles();
                }
            }
            // Each path from the reader goes through AddFile like a picked file.
            for (int n = 0; n < playList.Count; n++) {
                string absPath = playList[n];
                if (mPlayList.AddFile(absPath)) {
                    allowedFileCount++;
                }
            }
            playlistView.BeginUpdate();
            for (int n = 0; n < mPlayList.GetAddedTracks().Count; n++) {
                Track p = mPlayList.GetAddedTracks()[n];
                AddTrack(p);
            }
            playlistView.EndUpdate();
            this.Cursor = oldCursor;
        }
    }

    // This function updates cells of player's list view.
    void UpdateTrack( int r, Track p) {
        // Rewrites every cell of an existing row from the track and retags it, so two rows can
        // trade contents without moving items; cell order is file name, time, then the seven tag
        // fields matching the column headers.
        ListViewItem item = playlistView.Items[r];
        item.Tag = p;
        item.Text = p.GetFileName ();
        string time = FormatHelper.FormatTime(p.GetDuration());
        item.SubItems [1].Text = time;
        item.SubItems [2].Text = p.GetTitle ();
        item.SubItems [3].Text = p.GetArtist ();
        item.SubItems [4].Text = p.GetAlbum ();
        item.SubItems [5].Text = p.GetGenre ();
        item.SubItems [6].Text = p.GetYear ();
        item.SubItems [7].Text = p.GetComment ();
        item.SubItems [8].Text = p.GetTrackNumber ();
        // The current track's row stays pink while a stream is open; any other row gets the zebra
        // color of its index, gray on even rows and white on odd.
        if (p == mCurMedia && mAudioPlayer != 0) {
            item.BackColor = Color.LightPink;
        }
        else {
            if (((item.Index % 2) == 0)) {
                item.BackColor = Color.FromArgb (239, 239, 239);
            }
            else {
                item.BackColor = Color.White;
            }
        }
    }

    // This function is triggered when button "Move Track Down" in the tool bar is pressed.
    void OnMoveDownClick (object sender, EventArgs e) {
        // Only the first selection counts; MultiSelect is off, so there is at most one.
        if (playlistView.SelectedItems.Count == 0) {
            return;
        }
        ListViewItem selItem = playlistView.SelectedItems [0];
        Track srcProp = (Track)selItem.Tag;
        int srcIndex = mPlayList.GetTracks ().IndexOf (srcProp);
        // The last track cannot move down.
        if (srcIndex == mPlayList.GetTracks ().Count - 1) {
            return;
        }
        // The two tracks swap places in the model; the view then swaps by rewriting both rows,
        // which also moves the pink mark along with the current track.
        mPlayList.GetTracks () [srcIndex] =  mPlayList.GetTracks () [srcIndex + 1];
        mPlayList.GetTracks () [srcIndex + 1]  = srcProp;
        playlistView.BeginUpdate ();
        // dstProp is read from the row below, which still holds the old neighbour because no row
        // has been rewritten yet.
        ListViewItem dstItem = playlistView.Items [srcIndex + 1];
        Track dstProp = (Track)dstItem.Tag;
        UpdateTrack (srcIndex, dstProp);
        UpdateTrack (srcIndex + 1, srcProp);
        // Selection follows the moved track to its new row, and Select gives the list focus.
        playlistView.Items [srcIndex + 1].Selected = true;
        playlistView.Select ();
        playlistView.EndUpdate ();       
    }

    // This function is triggered when button "Move Track Up" in the tool bar is pressed.
    void OnMoveUpClick (object sender, EventArgs e) {
        if (playlistView.SelectedItems.Count == 0) {
            return;
        }
        ListViewItem selItem = playlistView.SelectedItems [0];
        Track srcProp = (Track)selItem.Tag;
        int srcIndex = mPlayList.GetTracks ().IndexOf (srcProp);
        // The first track cannot move up.
        if (srcIndex == 0) {
            return;
        }
        // Mirror of Move Down: the track trades places with the one above it, in the model and
        // then in the view.
        mPlayList.GetTracks () [srcIndex] =  mPlayList.GetTracks () [srcIndex - 1];
        mPlayList.GetTracks () [srcIndex - 1]  = srcProp;
        playlistView.BeginUpdate ();
        ListViewItem dstItem = playlistView.Items [srcIndex - 1];
        Track dstProp = (Track)dstItem.Tag;
        UpdateTrack (srcIndex - 1, srcProp);
        UpdateTrack (srcIndex, dstProp);
        playlistView.Items [srcIndex - 1].Selected = true;
        playlistView.Select ();
        playlistView.EndUpdate ();
    }

    // This function is triggered when button "Remove Track" in the tool bar is pressed.
    void OnRemoveClick (object sender, EventArgs e) {
        if (playlistView.SelectedItems.Count == 0) {
            return;
        }
        ListViewItem item = playlistView.SelectedItems [0];
        int itemIndex =  item.Index;
        Track delProp = (Track)item.Tag;
        // The row is removed only when the model held the track.
        if (mPlayList.GetTracks ().Remove (delProp)) {
            playlistView.Items.Remove (item);
        }
        // If the removed track is the one Play would open, the loaded path is cleared so Play
        // picks a row anew.
        if (delProp.GetPath () == mLoadedAudioFile) {
            mLoadedAudioFile = "";
        }
        // An empty Track replaces the current one so FindItem no longer matches a removed row.
        if (delProp == mCurMedia) {
            mCurMedia = new Track ();
        }
        // Selection moves to the row that took the removed one's place, or to the new last row
        // when the last was removed: removing row 4 of rows 0 to 4 leaves four rows, so row 3 is
        // selected.
        if (playlistView.Items.Count != 0) {
            if (playlistView.Items.Count == itemIndex) {
                itemIndex = itemIndex - 1;
            }
            playlistView.Items [itemIndex].Selected = true;
        }
        // Every row below the removed one moved up and changed parity, so all rows get their zebra
        // color again.
        for (int n = 0; n < playlistView.Items.Count; n++) {
            ListViewItem p = playlistView.Items [n];
            if (((p.Index % 2) == 0)) {
                p.BackColor = Color.FromArgb (239, 239, 239);
            }
            else {
                p.BackColor = Color.White;
            }
        }
    }

    // This function is triggered when button "Setup" in the tool bar is pressed.
    void OnSetupClick (object sender, EventArgs e) {
        // The dialog is made once with this form as owner and reused on later clicks; ShowDialog
        // blocks until it closes.
        if (mAdvSetupDlg == null) {
            mAdvSetupDlg = new AdvancedSetupForm(this);
        }
        mAdvSetupDlg.ShowDialog(this);
    }

    // This function is triggered when position of the time trackbar is changed.
    void OnTimeScroll  (object sender, EventArgs e) {
        // Ignored while no stream is open.
        if (mAudioPlayer != 0) {
            // The bar runs 0 to 100 and maps linearly onto the byte length: 40 on a 10,000,000
            // byte stream seeks to byte 4,000,000.
            int percent = trackBarTime.Value;	// [0;100]
            long pos = (long)(percent / 100f * mMediaLength);
            NativeAudio.SetPosition(mAudioPlayer, pos, 0);
        }
    }

    // This function is triggered after combo box item is changed.
    void OnDeviceChanged (object sender, EventArgs e) {
        // Wired to SelectionChangeCommitted, which fires for the user's picks and not for
        // SelectedIndex set in code, so LoadDevices and OnFormLoad do not reach this handler.
        mSinkInfo = (AudioDevice)comboBoxDevices.SelectedItem;
        mHost.UpdatePlayer (this);
    }

    // This helper function finds the item in the list view, containing specified media properties.
    ListViewItem FindItem (Track mp) {
        // Compares by reference, since Tag is typed object: a different Track instance with equal
        // fields does not match. Returns null when no row holds the track, which callers check
        // before recoloring.
        ListViewItem found = null;
        for (int n = 0; n < playlistView.Items.Count; n++) {
            if (mp == playlistView.Items [n].Tag) {
                found = playlistView.Items [n];
                break;
            }
        }
        return found;
    }

    // This function loads the list of devices.
    void LoadDevices  () {
        // The list is rebuilt from scratch on each call.
        comboBoxDevices.Items.Clear ();
        List<AudioDevice> sinkArray = DeviceRegistry.GetInstance ().GetDevices ();
        // Only enabled devices are listed. A device with split channels appears as two cloned
        // entries, LEFT then RIGHT; any other device appears once, set to BOTH.
        for (int n = 0; n < sinkArray.Count; n++) {
            AudioDevice sink = sinkArray [n];
            if (sink.IsEnabled ()) {
                if (sink.IsSplitChannels ()) {
                    AudioDevice ch = sink.Clone();
                    ch.SetChannelMode (ChannelMode.LEFT);
                    comboBoxDevices.Items.Add (ch);
                    AudioDevice ch2 = sink.Clone();
                    ch2.SetChannelMode(ChannelMode.RIGHT);
                    comboBoxDevices.Items.Add (ch2);
                }
                else {
                    sink.SetChannelMode (ChannelMode.BOTH);
                    comboBoxDevices.Items.Add (sink);
                }
            }
        }
        // With no device chosen yet, the first entry is selected.
        if (mSinkInfo == null) {
            if (comboBoxDevices.Items.Count != 0) {
                comboBoxDevices.SelectedIndex = 0;
            }
        }
        else {
            // A known device is found again first by its text, then by device index alone, and
            // failing both the first entry is selected.
            bool sameFound = false;
            for (int n = 0; n < comboBoxDevices.Items.Count; n++) {
                AudioDevice sink = (AudioDevice)comboBoxDevices.Items [n];
                if (sink.ToString () == mSinkInfo.ToString ()) {
                    comboBoxDevices.SelectedIndex = n;
                    sameFound = true;
                    break;
                }
            }
            if (!sameFound) {
                for (int n = 0; n < comboBoxDevices.Items.Count; n++) {
                    AudioDevice sink = (AudioDevice)comboBoxDevices.Items [n];
                    if (sink.GetDeviceIndex () == mSinkInfo.GetDeviceIndex ()) {
                        comboBoxDevices.SelectedIndex = n;
                        break;
                    }
                }
            }
            if (comboBoxDevices.SelectedIndex == -1 && comboBoxDevices.Items.Count != 0) {
                comboBoxDevices.SelectedIndex = 0;
            }
        }
    }
    
    // This function loads the devices and the saved settings of the player.
    void OnFormLoad(object sender, EventArgs e) {
        // Devices load first so the saved device name below has entries to match against.
        LoadDevices ();
        object obj = null;
        // Nothing is restored, and no play list is loaded, when no settings were saved under
        // mPrefName.
        if (SettingsStore.TryGet (mPrefName, ref obj)) {
            PlayerSettings p = (PlayerSettings)obj;
            p.RestoreForm (this);
            p.RestoreListView (playlistView);
            trackBarVolume.Value = p.GetVolume ();
            checkBoxLoop.Checked = p.GetLoop ();
            checkBoxFade.Checked = p.GetFade ();
            checkBoxMute.Checked = p.GetMute ();
            mMenuItemHideInfo.Checked = p.GetHideInfo ();
            mLoadedPlaylist = p.GetPlaylistPath ();
            mFadingIn = p.GetFadeInTime ();
            mFadingOut = p.GetFadeOutTime ();
            mScheduled = p.IsScheduled ();
            mPlayIndex = p.GetPlayIndex ();
            mEqualizerValues = p.GetEqualizerValues ();
            // Entries are compared by text; with no break the last matching entry wins, and an
            // unmatched name keeps the choice LoadDevices made.
            for (int n = 0; n < comboBoxDevices.Items.Count; n++) {
                if (comboBoxDevices.Items[n].ToString () == p.GetDeviceName ()) {
                    comboBoxDevices.SelectedIndex = n;
                }
            }
            // Loaded last so that the play list path restored above names the file.
            LoadPlaylist();
        }
    }

    // This function returns the index of the player.
    public int GetIndex() {
        return mIndex;
    }

    // This function returns the currently selected device.
    public AudioDevice GetDevice() {
        // Falls back to the device last used when the combo box has no selection.
        AudioDevice sink = (AudioDevice)comboBoxDevices.SelectedItem;
        if (sink == null) {
            sink = mSinkInfo;
        }
        return sink;
    }

    // This function returns true if playback is being performed.
    public bool IsPlaying() {
        if (mAudioPlayer == 0) {
           return false;
        }
        return true;
    }

    /// <summary>
    /// Track of the row that is loaded or playing; it starts as an empty Track, so FindItem finds
    /// no row until one is chosen. PlayFile, Stop and the next and previous handlers use it to find
    /// the highlighted row.
    /// </summary>
    Track mCurMedia = new Track ();

    /// <summary>
    /// Returns the instance the rows hold, so FindItem can match it by reference.
    /// </summary>
    internal Track GetCurrentTrack() {
        return mCurMedia;
    }

    /// <summary>
    /// A Track that no row holds leaves FindItem returning null for the current track.
    /// </summary>
    internal void SetCurrentTrack(Track mp) {
        mCurMedia = mp;
    }

    // This function loads the saved play list of the player.
    void LoadPlaylist()
    {
        // Rows are cleared first, so a missing or unreadable file leaves an empty view.
        playlistView.Items.Clear();
        // With no saved path the default is built from mPrefName, inside the data directory when
        // there is one: for player 2 with an empty data directory the file is
        // "form.player2.mplist", resolved against the working directory.
        if (mLoadedPlaylist.Length == 0) {
            string dataDir = FormatHelper.GetDataDirectory();
            if (dataDir.Length == 0) {
                mLoadedPlaylist = mPrefName + ".mplist";
            }
            else {
                mLoadedPlaylist = dataDir + "\\" + mPrefName + ".mplist";
            }
        }
        // The default path stays in mLoadedPlaylist even when the file does not exist, so
        // SavePlaylist later writes to it.
        if (!File.Exists(mLoadedPlaylist)) {
            return;
        }
        if (!mPlayList.Load(mLoadedPlaylist)) {
            return;
        }
        for (int n = 0; n < mPlayList.GetTracks().Count; n++) {
            Track p = mPlayList.GetTracks()[n];
            AddTrack(p);
        }
    }


    // This function add audio properties to the list view of the player.
    void AddTrack(Track p)
    {
        // Builds a row with the file name as text and eight sub items in column order, tagged with
        // the track so later code can get from the row back to the model.
        ListViewItem item = new ListViewItem(p.GetFileName());
        item.Tag = p;
        string time = FormatHelper.FormatTime(p.GetDuration());
        item.SubItems.Add(time);
        item.SubItems.Add(p.GetTitle());
        item.SubItems.Add(p.GetArtist());
        item.SubItems.Add(p.GetAlbum());
        item.SubItems.Add(p.GetGenre());
        item.SubItems.Add(p.GetYear());
        item.SubItems.Add(p.GetComment());
        item.SubItems.Add(p.GetTrackNumber());
        playlistView.Items.Add(item);
        // Even rows get the gray zebra color and odd rows keep the default background; rows go at
        // the end, so earlier rows keep their colors.
        if (item.Index % 2 == 0) {
            item.BackColor = Color.FromArgb(239, 239, 239);
        }
    }

    // This function adds audio properties to the list view of the player at specified place.
    void InsertTrack(int index, Track p) {
        // Same cells as AddTrack, placed at the given index instead of the end.
        ListViewItem item = new ListViewItem(p.GetFileName());
        item.Tag = p;
        string time = FormatHelper.FormatTime(p.GetDuration());
        item.SubItems.Add(time);
        item.SubItems.Add(p.GetTitle());
        item.SubItems.Add(p.GetArtist());
        item.SubItems.Add(p.GetAlbum());
        item.SubItems.Add(p.GetGenre());
        item.SubItems.Add(p.GetYear());
        item.SubItems.Add(p.GetComment());
        item.SubItems.Add(p.GetTrackNumber());
        playlistView.Items.Insert(index, item);
        if (item.Index % 2 == 0) {
            item.BackColor = Color.FromArgb(239, 239, 239);
        }
        // Every row after the new one shifted by one and changed parity, so each is recolored:
        // inserting at 0 in a list of 100 rows recolors the 100 that follow.
        for (int i = item.Index + 1; i < playlistView.Items.Count; i++) {
            ListViewItem it = playlistView.Items[i];
            if (it.Index % 2 == 0) {
                it.BackColor = Color.FromArgb(239, 239, 239);
            }
            else {
                it.BackColor = Color.White;
            }
        }
    }

    // This function saves the play list of the player.
    void SavePlaylist() {
        // With no known path, writes to the same default file LoadPlaylist would read; otherwise
        // to mLoadedPlaylist.
        if (mLoadedPlaylist.Length == 0) {
            string dataDir = FormatHelper.GetDataDirectory();
            if (dataDir.Length == 0) {
                mPlayList.Save(mPrefName + ".mplist");
            }
            else {
                mPlayList.Save(dataDir + "\\" + mPrefName + ".mplist");
            }
        }
        else {
            mPlayList.Save(mLoadedPlaylist);
        }
    }

    void OnFormClosing(object sender, FormClosingEventArgs e) {
        // Closing is cancelled and the window hidden, so the form and any open stream survive and
        // OpenPlayer can show it again; playback is not stopped here.
        e.Cancel = true;
        this.Hide();
    }

    // This function is triggered when button "Play"/"Pause" in the player window is pressed.
    void OnPlayClick  (object sender, EventArgs e) {
        // With a stream open the button toggles pause. The image follows the state, index 1
        // (Pause) while sounding and index 0 (Play) while paused, and the meter is zeroed on pause
        // because the timer stops updating it.
        if (mAudioPlayer != 0) {
            if (mPaused) {
                if(NativeAudio.Play(mAudioPlayer, false)) {
                    // mPaused flips only when the native call succeeds.
                    mPaused = !mPaused;
                    buttonPlay.Image = imageList.Images [1];
                }
            }
            else {
                if(NativeAudio.Pause(mAudioPlayer)) {
                    mPaused = !mPaused;
                    buttonPlay.Image = imageList.Images [0];
                    userControlLevel.LevelChannel1 = 0;
                    userControlLevel.LevelChannel2 = 0;
                    userControlLevel.Invalidate ();
                }
            }
            return;
        }
        // With nothing loaded, the saved play index is selected, wrapping to row 0 when the list
        // has become shorter; selecting the row makes OnListSelectedIndexChanged fill
        // mLoadedAudioFile and mCurMedia, which the next check reads.
        if (mLoadedAudioFile.Length == 0 && playlistView.Items.Count != 0) {
            if (mPlayIndex >= playlistView.Items.Count) {
                mPlayIndex = 0;
            }
            playlistView.Items [mPlayIndex].Selected = true;
        }
        // An empty list still leaves nothing to play.
        if (mLoadedAudioFile.Length == 0) {
            return;
        }
        // The chosen device is made current before the stream is created.
        SelectDevice ();
        PlayFile ();
    }

    // This function makes the selected device current.
    void SelectDevice () {
        // Keeps the previous device when no entry is selected or SetDevice fails.
        if (comboBoxDevices.SelectedIndex == -1) {
            return;
        }
        AudioDevice sink = (AudioDevice)comboBoxDevices.SelectedItem;
        uint device = (uint)sink.GetDeviceIndex ();
        if (NativeAudio.SetDevice (device)) {
            mSinkInfo = sink;
            // After a successful switch SetVolume receives 1; the stream's own level is set
            // separately by ApplyVolume or FadeIn.
            NativeAudio.SetVolume (1f);
        }
    }

    // This function loads the current audio file, shows its album art and starts the playback.
    void PlayFile () {
        if (mLoadedAudioFile.Length == 0) {
            return;
        }
        // A missing file gets a message box and no stream.
        if (!File.Exists (mLoadedAudioFile)) {
            string msg = string.Format ("Path '{0}' does not exist", mLoadedAudioFile);
            MessageBox.Show (this, msg, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return;
        }
        // The box goes back to 100 by 100 when its height differs, then a non-square cover keeps
        // its aspect at width 100: a 300 by 200 image gives scale 3 and height 66. With
        // StretchImage the picture fills that box.
        Image image = FormatHelper.LoadAlbumArt (mLoadedAudioFile);
        if (pictureBox.Size.Height != 100) {
            pictureBox.Size = new Size (100, 100);
        }
        if (image != null) {
            if (image.Size.Height != image.Size.Width) {
                float scale = image.Size.Width / 100f;
                int height = (int)(image.Size.Height / scale);
                pictureBox.Size = new Size (100, height);
            }
        }
        pictureBox.Image = image;
        // A split device entry opens the stream with the flag for its side; if SetDevice fails, or
        // the mode is neither side, no stream is created.
        if (mSinkInfo.IsSplitChannels ()) {
            if (mSinkInfo.GetChannelMode () == ChannelMode.LEFT && NativeAudio.SetDevice ((uint)mSinkInfo.GetDeviceIndex ())) {
                mAudioPlayer = NativeAudio.CreateStream (false, mLoadedAudioFile, 0L, 0L, SpeakerFrontLeft);
            }
            if (mSinkInfo.GetChannelMode () == ChannelMode.RIGHT && NativeAudio.SetDevice ((uint)mSinkInfo.GetDeviceIndex ())) {
                mAudioPlayer = NativeAudio.CreateStream (false, mLoadedAudioFile, 0L, 0L, SpeakerFrontRight);
            }
        }
        else if (NativeAudio.SetDevice ((uint)mSinkInfo.GetDeviceIndex ())) {
            mAudioPlayer = NativeAudio.CreateStream (false, mLoadedAudioFile, 0L, 0L, 0);
        }
        // Without a stream the cover just loaded is released and nothing else changes.
        if (mAudioPlayer == 0) {
            if (pictureBox.Image != null) {
                pictureBox.Image.Dispose ();
                pictureBox.Image = null;
            }
            return;
        }
        mMediaPosition = NativeAudio.UpdateChannel (mAudioPlayer, 2);
        // The length is kept in bytes for seeking and progress; its value in seconds fills the
        // total time label.
        mMediaLength = NativeAudio.GetLength (mAudioPlayer, 0);
        double duration = NativeAudio.BytesToSeconds (mAudioPlayer, mMediaLength);
        labelTime2.Text = FormatHelper.FormatTime ((int)duration);
        // With Fade on, a track shorter than both fades together gets half its length for each: a
        // 4 s track with 3 s fades fades in over 2 s and out over its last 2 s. The fade out sync
        // is set before the fade in starts; with Fade off the level is set at once.
        if (checkBoxFade.Checked) {
            double fadeIn = mFadingIn;
            double fadeOut = mFadingOut;
            if (duration < mFadingIn + mFadingOut) {
                fadeIn = duration / 2d;
                fadeOut = duration / 2d;
            }
            SetFadeOutSync (mAudioPlayer, fadeOut);
            FadeIn (mAudioPlayer, fadeIn);
        }
        else {
            ApplyVolume ();
        }
        // Equalizer bands are attached to the new handle before playback starts.
        ApplyEqualizer ();
        // Only after Play succeeds does the form enter its playing state: meter started, player
        // registered with its device, caption and label set, Stop enabled, device choice locked,
        // host notified, and the current row's color saved before it turns pink.
        if (NativeAudio.Play (mAudioPlayer, true)) {
            mLevelMeter.Start (mAudioPlayer);
            mSinkInfo.RegisterPlayer (this);
            string fileName = Path.GetFileName (mLoadedAudioFile);
            labelFileName.Text = fileName;
            this.Text = mName + " - " + fileName;
            buttonPlay.Image = imageList.Images [1];
            buttonStop.Enabled = true;
            comboBoxDevices.Enabled = false;
            mHost.UpdatePlayer (this);
            mHost.OnPlaybackStarted (this);
            ListViewItem item = FindItem (mCurMedia);
            if (item != null) {
                mPrevColor = item.BackColor;
                item.BackColor = Color.LightPink;
            }
        }
    }

    // This function is triggered when button "Stop" in the player window is pressed.
    void OnStopClick (object sender, EventArgs e) {
        Stop ();
    }

    // This function stops the playback and resets the player.
    void Stop () {
        // Nothing to do without a stream.
        if (mAudioPlayer == 0) {
            return;
        }
        // Teardown runs in two steps: the display resets only if the native Stop succeeds, and the
        // handle is freed and zeroed only after both Stop and FreeStream succeed, so mAudioPlayer
        // stays nonzero when either fails.
        bool stopped = false;
        if (NativeAudio.Stop (mAudioPlayer)) {
            stopped = true;
            buttonPlay.Image = imageList.Images [0];
            buttonStop.Enabled = false;
            comboBoxDevices.Enabled = true;
            labelTime1.Text = "00:00:00";
            labelTime2.Text = "00:00:00";
            labelFileName.Text = "";
            Text = mName;
            userControlLevel.LevelChannel1 = 0;
            userControlLevel.LevelChannel2 = 0;
            userControlLevel.Invalidate ();
            trackBarTime.Value = 0;
            mLevelMeter.Reset ();
            if (pictureBox.Image != null) {
                pictureBox.Image.Dispose ();
                pictureBox.Image = null;
            }
            // The current row gets back the color saved in PlayFile.
            ListViewItem item = FindItem (mCurMedia);
            if (item != null) {
                item.BackColor = mPrevColor;
            }
            mHost.OnPlaybackStopped (this);
        }
        if (stopped && NativeAudio.FreeStream (mAudioPlayer)) {
            mAudioPlayer = 0;
            mMediaLength = 0;
            mMediaPosition = 0;
            mPaused = false;
            // Unregistering pairs with RegisterPlayer in PlayFile, and the host hears of the
            // change after the handle is zeroed.
            mSinkInfo.UnregisterPlayer (this);
            mHost.UpdatePlayer (this);
        }
    }

    // This function is triggered when volume trackbar position is changed.
    void OnVolumeScroll (object sender, EventArgs e) {
        // Without a stream there is nothing to set; the next PlayFile reads the bar.
        if (mAudioPlayer != 0) {
            ApplyVolume ();
        }
    }

    // This function starts the scheduled playback when its time has come.
    void CheckSchedule (uint handle, uint device) {
        // When the pending playback reports done, the transport buttons come back and the done
        // flag is cleared, so this block runs once per finished item.
        if (mPending.IsDone ()) {
            buttonPlay.Enabled = true;
            buttonStop.Enabled = true;
            buttonPlayNext.Enabled = true;
            buttonPlayPrev.Enabled = true;
            mPending.SetDone (false);
        }
        // Each due file that exists disables the transport buttons and starts pending playback
        // with the current stream handle and device; due files that do not exist are skipped.
        if (mScheduled) {
            ScheduleService schedule = ScheduleService.GetInstance ();
            List<string> files = schedule.GetDueFiles (DateTime.Now);
            for (int n = 0; n < files.Count; n++) {
                string path = files [n];
                if (File.Exists (path)) {
                    buttonPlay.Enabled = false;
                    buttonStop.Enabled = false;
                    buttonPlayNext.Enabled = false;
                    buttonPlayPrev.Enabled = false;
                    mPending.Start (path, handle, device);
                }
            }
        }
    }

    // This function is triggered when timer executes.
    void OnTimerTick (object sender, EventArgs e) {
        // Nothing updates while no stream is open or while paused, which also freezes the level
        // meter.
        if (mAudioPlayer == 0 || mPaused) {
            return;
        }
        // Position work runs on every fourth tick, about every 200 ms at the 50 ms interval, while
        // levels update on every tick.
        mTimerTicks++;
        if (mTimerTicks == 4) {
            mTimerTicks = 0;
            NativeAudio.UpdateChannel (mAudioPlayer, 0);
            long pos = NativeAudio.GetPosition (mAudioPlayer, 0);
            double bytes = pos;
            // Progress is position over length as a percentage: 2,000,000 of 8,000,000 bytes gives
            // 25.
            int percent = (int)(bytes / mMediaLength * 100d);
            trackBarTime.Value = percent;
            double seconds = NativeAudio.BytesToSeconds (mAudioPlayer, pos);
            labelTime1.Text = FormatHelper.FormatTime ((int)seconds);
            // An inactive stream means the track has ended: the bar is pinned at 100 and Stop
            // frees the stream, which lets selection changes load a new file again.
            if (NativeAudio.IsActive (mAudioPlayer) == 0) {
                trackBarTime.Value = 100;
                Stop ();
                // The finished track's row is reselected so SelectNext steps from it, not from a
                // row the user picked meanwhile.
                ListViewItem item = FindItem (mCurMedia);
                if (item != null && !item.Selected) {
                    item.Selected = true;
                }
                // Selecting the next row sets mLoadedAudioFile through OnListSelectedIndexChanged,
                // since no stream is open now; past the last row, Loop restarts from row 0.
                if (SelectNext ()) {
                    PlayFile ();
                }
                else if (checkBoxLoop.Checked && playlistView.Items.Count != 0) {
                    playlistView.Items [0].Selected = true;
                    PlayFile ();
                }
            }
            else {
                // The schedule is polled only while the track still plays.
                CheckSchedule (mAudioPlayer, (uint)mSinkInfo.GetDeviceIndex ());
            }
        }
        UpdateLevels ();
    }

    // This function updates the level meter of the player.
    void UpdateLevels () {
        if (mAudioPlayer == 0) {
            return;
        }
        uint level = 0;
        // While a scheduled file plays, its handle is metered instead of the main stream.
        if (mPending.IsPlaying ()) {
            level = NativeAudio.GetLevel (mPending.GetHandle ());
        }
        else {
            level = NativeAudio.GetLevel (mAudioPlayer);
        }
        // LowWord and HighWord split the level into the values for channel 1 and channel 2; each
        // is divided by 1489 in whole steps, so 29780 shows as 20.
        int level1 = FormatHelper.LowWord ((int)level);
        int level2 = FormatHelper.HighWord ((int)level);
        const short scale = 1489;
        userControlLevel.LevelChannel1 = level1 / scale;
        userControlLevel.LevelChannel2 = level2 / scale;
        userControlLevel.Invalidate ();
    }

    // This function selects the next item in the list view.
    bool SelectNext () {
        // Moves the selection one row down from the selected row and focuses the list; returns
        // false with no selection or at the last row, leaving the selection as it was.
        if (playlistView.SelectedItems.Count == 0) {
            return false;
        }
        int index = playlistView.SelectedIndices [0];
        index++;
        if (index < playlistView.Items.Count) {
            playlistView.Items [index].Selected = true;
            playlistView.Select ();
            return true;
        }
        return false;
    }

    // This function selects the previous item in the list view.
    bool SelectPrevious () {
        // Moves the selection one row up and focuses the list; returns false with no selection or
        // at row 0.
        if (playlistView.SelectedItems.Count == 0) {
            return false;
        }
        int index = playlistView.SelectedIndices [0];
        index--;
        if (index > -1) {
            playlistView.Items [index].Selected = true;
            playlistView.Select ();
            return true;
        }
        return false;
    }

    // This function is triggered when button "Play Prev" in the player window is pressed.
    void OnPlayPrevClick (object sender, EventArgs e) {
        // The current track's row is selected first so the step is taken from the track being
        // played.
        ListViewItem item = FindItem (mCurMedia);
        if (item != null && !item.Selected) {
            item.Selected = true;
        }
        // The track switches only while a stream is open: Stop first, then the newly selected row
        // becomes current and plays. When stopped, the selection change alone makes that row the
        // one Play will open.
        if (SelectPrevious () && mAudioPlayer != 0) {
            Stop();
            Track prop = (Track)playlistView.SelectedItems[0].Tag;
            mCurMedia = prop;
            mLoadedAudioFile = prop.GetPath();
            PlayFile();
        }
    }

    // This function is triggered when button "Play Next" in the player window is pressed.
    void OnPlayNextClick (object sender, EventArgs e) {
        // Same flow as Play Prev, one row down.
        ListViewItem item = FindItem (mCurMedia);
        if (item != null && !item.Selected) {
            item.Selected = true;
        }
        if (SelectNext () && mAudioPlayer != 0) {
            Stop();
            Track prop = (Track)playlistView.SelectedItems[0].Tag;
            mCurMedia = prop;
            mLoadedAudioFile = prop.GetPath();
            PlayFile();
        }
    }

    // This function is triggered when item in list view is selected.
    void OnListSelectedIndexChanged (object sender, EventArgs e) {
        // The event also fires while the selection is empty in the middle of a change; that case
        // is ignored.
        if (playlistView.SelectedItems.Count == 0) {
            return;
        }
        if (playlistView.SelectedItems [0].Tag != null) {
            Track prop = (Track)playlistView.SelectedItems[0].Tag;
            // While a stream is open the selection is only a cursor; the current track and file
            // change only when nothing plays.
            if (mAudioPlayer == 0) {
                mCurMedia = prop;
                mLoadedAudioFile = prop.GetPath();
            }
        }
    }

    // This function is triggered when item in list view is double-clicked.
    void OnListDoubleClick (object sender, EventArgs e) {
        // While playing, the row the click selected replaces the current track at once; otherwise
        // the click goes through OnPlayClick, which plays that same selected row.
        if (mAudioPlayer != 0) {
            Stop();
            Track prop = (Track)playlistView.SelectedItems[0].Tag;
            mCurMedia = prop;
            mLoadedAudioFile = prop.GetPath();
            PlayFile();
        }
        else {
            OnPlayClick (buttonPlay, null);
        }
    }

    // This function applies the volume (or mute) to the playback.
    void ApplyVolume () {
        // Same mapping as FadeIn, bar value 5 giving 0.5 and Mute giving 0, but set at once
        // without a slide.
        int volume = trackBarVolume.Value;
        if (checkBoxMute.Checked) {
            volume = 0;
        }
        if (mAudioPlayer != 0) {
            float value = volume * 10f / 100f;
            NativeAudio.SetAttribute (mAudioPlayer, AttribVolume, value);
        }
    }

    // This function is triggered when mute check box state is changed.
    void OnMuteChanged (object sender, EventArgs e) {
        if (mAudioPlayer != 0) {
            ApplyVolume ();
        }
    }

    // This function stops the playback and saves the settings and the play list of the player.
    public void SavePlayerSettings () {
        // Playback stops before anything is saved.
        Stop ();
        // The current track's row becomes the play index, so Play after a restart selects it; with
        // no such row the earlier index stands.
        ListViewItem item = FindItem (mCurMedia);
        if (item != null) {
            mPlayIndex = item.Index;
        }
        PlayerSettings p = new PlayerSettings ();
        p.SetVolume (trackBarVolume.Value);
        p.SetLoop (checkBoxLoop.Checked);
        p.SetFade (checkBoxFade.Checked);
        p.SetMute (checkBoxMute.Checked);
        p.SetHideInfo (mMenuItemHideInfo.Checked);
        // The device is stored by its text, the form OnFormLoad compares against.
        p.SetDeviceName (comboBoxDevices.SelectedItem.ToString ());
        p.SetPlaylistPath (mLoadedPlaylist);
        p.SetFadeInTime (mFadingIn);
        p.SetFadeOutTime (mFadingOut);
        p.SetScheduled (mScheduled);
        p.SetPlayIndex (mPlayIndex);
        p.SetEqualizerValues (mEqualizerValues);
        p.SaveListView (playlistView);
        p.SaveForm (this);
        SettingsStore.Set (mPrefName, p);
        // The play list goes to mLoadedPlaylist, or to the default name when that is empty.
        SavePlaylist ();
    }

    // This function applies all equalizer bands to the playback.
    public void ApplyEqualizer () {
        // Attaches the effect chain to the current handle, then sets band n from entry n for every
        // entry in the list.
        mEffects.Attach (mAudioPlayer);
        for (int n = 0; n < mEqualizerValues.Count; n++) {
            int value = mEqualizerValues [n];
            mEffects.SetBand (n, value);
        }
    }

    // This function applies the specified equalizer band to the playback.
    public void ApplyEqualizerBand (int band) {
        // Re-attaches to the current handle and sets only the given band; band has to be a valid
        // index into mEqualizerValues.
        mEffects.Attach (mAudioPlayer);
        int value = mEqualizerValues [band];
        mEffects.SetBand (band, value);
    }

    // This helper function returns the fade in time.
    public float GetFadeInTime() {
        // Seconds.
        return mFadingIn;
    }

    // This helper function sets the fade in time.
    public void SetFadeInTime (float value) {
        mFadingIn = value;
    }

    // This helper function returns the fade out time.
    public float GetFadeOutTime() {
        return mFadingOut;
    }

    // This helper function sets the fade out time.
    public void SetFadeOutTime (float value) {
        mFadingOut = value;
    }

    // This helper function returns true if the scheduled playback is enabled.
    public bool IsScheduled() {
        return mScheduled;
    }

    // This helper function enables or disables the scheduled playback.
    public void SetScheduled (bool value) {
        mScheduled = value;
    }

    // This helper function returns the equalizer values.
    public List<int> GetEqualizerValues() {
        // Returns the list itself, not a copy, so changes made through it reach the next
        // ApplyEqualizer.
        return mEqualizerValues;
    }

    // This helper function sets the equalizer values.
    public void SetEqualizerValues (List<int> value) {
        // Stores the given list by reference; ApplyEqualizer sets one band per entry it holds.
        mEqualizerValues = value;
    }

    // This function is the destructor for form PlayerForm.
    ~PlayerForm () {
    }

    protected override void Dispose (bool disposing) {
        // The components container holds the timer, tool tip, image list and context menu created
        // with it, so disposing it disposes them.
        if (disposing && components != null) {
            components.Dispose ();
        }
        base.Dispose (disposing);
    }

    void InitializeComponent () {
        // Builds the controls and wires each event to its handler; settings here that the code
        // above relies on are noted where they are set.
        this.components = new System.ComponentModel.Container ();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager (typeof(PlayerForm));
        this.buttonPlay = new Button ();
        this.buttonStop = new Button ();
        this.trackBarTime = new TrackBar ();
        this.playlistView = new ListView ();
        this.columnHeaderFileName = new ColumnHeader ();
        this.columnHeaderTime = new ColumnHeader ();
        this.columnHeaderTitle = new ColumnHeader ();
        this.columnHeaderArtist = new ColumnHeader ();
        this.columnHeaderAlbum = new ColumnHeader ();
        this.columnHeaderGenre = new ColumnHeader ();
        this.columnHeaderYear = new ColumnHeader ();
        this.columnHeaderComment = new ColumnHeader ();
        this.columnHeaderTrack = new ColumnHeader ();
        this.contextMenuStrip = new ContextMenuStrip (this.components);
        this.mMenuItemHideInfo = new ToolStripMenuItem ();
        this.trackBarVolume = new TrackBar ();
        this.comboBoxDevices = new ComboBox ();
        this.labelTime1 = new Label ();
        this.timer = new Timer (this.components);
        this.buttonPlayNext = new Button ();
        this.buttonPlayPrev = new Button ();
        this.labelTime2 = new Label ();
        this.userControlLevel = new LANTEVIO.Controls.UserControlLevel ();
        this.labelFileName = new Label ();
        this.checkBoxLoop = new CheckBox ();
        this.checkBoxMute = new CheckBox ();
        this.checkBoxFade = new CheckBox ();
        this.mToolTip = new ToolTip (this.components);
        this.imageList = new ImageList (this.components);
        this.toolStrip = new ToolStrip ();
        this.toolStripButtonOpenList = new ToolStripButton ();
        this.toolStripButtonSaveList = new ToolStripButton ();
        this.toolStripSeparator1 = new ToolStripSeparator ();
        this.toolStripButtonAdd = new ToolStripButton ();
        this.toolStripButtonAddFolder = new ToolStripButton ();
        this.toolStripButtonAddList = new ToolStripButton ();
        this.toolStripSeparator2 = new ToolStripSeparator ();
        this.toolStripButtonDown = new ToolStripButton ();
        this.toolStripButtonUp = new ToolStripButton ();
        this.toolStripButtonRemove = new ToolStripButton ();
        this.toolStripSeparator3 = new ToolStripSeparator ();
        this.toolStripButtonSetup = new ToolStripButton ();
        this.pictureBox = new PictureBox ();
        ((System.ComponentModel.ISupportInitialize)(this.trackBarTime)).BeginInit ();
        // BeginInit and SuspendLayout hold off initialization and layout until all properties are
        // set; the matching EndInit and ResumeLayout calls come at the end.
        this.contextMenuStrip.SuspendLayout ();
        ((System.ComponentModel.ISupportInitialize)(this.trackBarVolume)).BeginInit ();
        this.toolStrip.SuspendLayout ();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit ();
        this.SuspendLayout ();
        // 
        // buttonPlay
        // 
        this.buttonPlay.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        this.buttonPlay.Image = (Image)resources.GetObject ("buttonPlay.Image");
        this.buttonPlay.Location = new Point (15, 341);
        this.buttonPlay.Name = "buttonPlay";
        this.buttonPlay.Size = new Size (66, 25);
        this.buttonPlay.TabIndex = 9;
        this.buttonPlay.UseVisualStyleBackColor = true;
        this.buttonPlay.Click += new EventHandler (this.OnPlayClick);
        // 
        // buttonStop
        // 
        this.buttonStop.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        // Stop starts disabled; PlayFile enables it and Stop disables it again.
        this.buttonStop.Enabled = false;
        this.buttonStop.Image = (Image)resources.GetObject ("buttonStop.Image");
        this.buttonStop.Location = new Point (85, 341);
        this.buttonStop.Name = "buttonStop";
        this.buttonStop.Size = new Size (66, 25);
        this.buttonStop.TabIndex = 10;
        this.buttonStop.UseVisualStyleBackColor = true;
        this.buttonStop.Click += new EventHandler (this.OnStopClick);
        // 
        // trackBarTime
        // 
        this.trackBarTime.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        this.trackBarTime.Location = new Point (2, 237);
        // Maximum 100 makes the bar a percentage, the unit OnTimeScroll and OnTimerTick use.
        this.trackBarTime.Maximum = 100;
        this.trackBarTime.Name = "trackBarTime";
        this.trackBarTime.Size = new Size (405, 45);
        this.trackBarTime.TabIndex = 5;
        this.trackBarTime.TickStyle = TickStyle.None;
        this.trackBarTime.Scroll += new EventHandler (this.OnTimeScroll);
        // 
        // playlistView
        // 
        this.playlistView.AllowDrop = true;
        // The list accepts drops, which file drops and row moves both need.
        this.playlistView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        // Column order fixes the sub item indices used by AddTrack, InsertTrack and UpdateTrack.
        this.playlistView.Columns.AddRange (new ColumnHeader[] {
            this.columnHeaderFileName,
            this.columnHeaderTime,
            this.columnHeaderTitle,
            this.columnHeaderArtist,
            this.columnHeaderAlbum,
            this.columnHeaderGenre,
            this.columnHeaderYear,
            this.columnHeaderComment,
            this.columnHeaderTrack});
        this.playlistView.ContextMenuStrip = this.contextMenuStrip;
        this.playlistView.FullRowSelect = true;
        this.playlistView.GridLines = true;
        // With HideSelection off, the selected row stays visible when the list loses focus.
        this.playlistView.HideSelection = false;
        this.playlistView.Location = new Point (2, 28);
        // Single selection lets handlers treat SelectedItems[0] as the one selected row.
        this.playlistView.MultiSelect = false;
        this.playlistView.Name = "listView";
        this.playlistView.Size = new Size (606, 172);
        this.playlistView.TabIndex = 1;
        this.playlistView.UseCompatibleStateImageBehavior = false;
        this.playlistView.View = View.Details;
        this.playlistView.DragEnter += new DragEventHandler (this.OnListDragEnter);
        this.playlistView.DragDrop += new DragEventHandler (this.OnListDragDrop);
        this.playlistView.DoubleClick += new EventHandler (this.OnListDoubleClick);
        this.playlistView.SelectedIndexChanged += new EventHandler (this.OnListSelectedIndexChanged);
        this.playlistView.MouseMove += new MouseEventHandler (this.OnListMouseMove);
        this.playlistView.MouseLeave += new EventHandler (this.OnListMouseLeave);
        // MouseDown starts row drags and MouseMove drives the info tip.
        this.playlistView.MouseDown += new MouseEventHandler (this.OnListMouseDown);
        // 
        // columnHeaderFileName
        // 
        this.columnHeaderFileName.Text = "File Name";
        this.columnHeaderFileName.Width = 250;
        // 
        // columnHeaderTime
        // 
        this.columnHeaderTime.Text = "Time";
        // 
        // columnHeaderTitle
        // 
        this.columnHeaderTitle.Text = "Title";
        this.columnHeaderTitle.Width = 150;
        // 
        // columnHeaderArtist
        // 
        this.columnHeaderArtist.Text = "Artist";
        this.columnHeaderArtist.Width = 150;
        // 
        // columnHeaderAlbum
        // 
        this.columnHeaderAlbum.Text = "Album";
        this.columnHeaderAlbum.Width = 150;
        // 
        // columnHeaderGenre
        // 
        this.columnHeaderGenre.Text = "Genre";
        this.columnHeaderGenre.Width = 150;
        // 
        // columnHeaderYear
        // 
        this.columnHeaderYear.Text = "Year";
        // 
        // columnHeaderComment
        // 
        this.columnHeaderComment.Text = "Comment";
        this.columnHeaderComment.Width = 150;
        // 
        // columnHeaderTrack
        // 
        this.columnHeaderTrack.Text = "Track";
        this.columnHeaderTrack.Width = 150;
        // 
        // contextMenuStrip
        // 
        this.contextMenuStrip.Items.AddRange (new ToolStripItem[] {
            this.mMenuItemHideInfo});
        this.contextMenuStrip.Name = "contextMenuStrip";
        this.contextMenuStrip.Size = new Size (170, 26);
        // 
        // mMenuItemHideInfo
        // 
        this.mMenuItemHideInfo.Name = "toolStripMenuItemHide";
        this.mMenuItemHideInfo.Size = new Size (169, 22);
        this.mMenuItemHideInfo.Text = "Hide Info Tool Tip";
        this.mMenuItemHideInfo.Click += new EventHandler (this.OnHideInfoClick);
        // 
        // trackBarVolume
        // 
        this.trackBarVolume.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.trackBarVolume.Location = new Point (550, 234);
        this.trackBarVolume.Name = "trackBarVolume";
        this.trackBarVolume.Orientation = Orientation.Vertical;
        this.trackBarVolume.Size = new Size (45, 109);
        this.trackBarVolume.TabIndex = 6;
        this.trackBarVolume.TickStyle = TickStyle.Both;
        // Default volume 3 on the TrackBar's default 0 to 10 range, that is a level of 0.3.
        this.trackBarVolume.Value = 3;
        this.trackBarVolume.Scroll += new EventHandler (this.OnVolumeScroll);
        // 
        // comboBoxDevices
        // 
        this.comboBoxDevices.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        // DropDownList forbids typing, so the selection is a listed entry or none.
        this.comboBoxDevices.DropDownStyle = ComboBoxStyle.DropDownList;
        this.comboBoxDevices.FormattingEnabled = true;
        this.comboBoxDevices.Location = new Point (15, 296);
        this.comboBoxDevices.Name = "comboBoxDevices";
        this.comboBoxDevices.Size = new Size (199, 21);
        this.comboBoxDevices.TabIndex = 7;
        this.comboBoxDevices.SelectionChangeCommitted += new EventHandler (this.OnDeviceChanged);
        // 
        // labelTime1
        // 
        this.labelTime1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        this.labelTime1.AutoSize = true;
        this.labelTime1.Location = new Point (242, 345);
        this.labelTime1.Name = "labelTime1";
        this.labelTime1.Size = new Size (49, 13);
        this.labelTime1.TabIndex = 13;
        this.labelTime1.Text = "00:00:00";
        // 
        // timer
        // 
        this.timer.Enabled = true;
        // The timer runs from creation at a 50 ms interval; OnTimerTick returns at once while
        // nothing plays.
        this.timer.Interval = 50;
        this.timer.Tick += new EventHandler (this.OnTimerTick);
        // 
        // buttonPlayNext
        // 
        this.buttonPlayNext.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        this.buttonPlayNext.Image = (Image)resources.GetObject ("buttonPlayNext.Image");
        this.buttonPlayNext.Location = new Point (188, 341);
        this.buttonPlayNext.Name = "buttonPlayNext";
        this.buttonPlayNext.Size = new Size (26, 25);
        this.buttonPlayNext.TabIndex = 12;
        this.buttonPlayNext.UseVisualStyleBackColor = true;
        this.buttonPlayNext.Click += new EventHandler (this.OnPlayNextClick);
        // 
        // buttonPlayPrev
        // 
        this.buttonPlayPrev.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        this.buttonPlayPrev.Image = (Image)resources.GetObject ("buttonPlayPrev.Image");
        this.buttonPlayPrev.Location = new Point (159, 341);
        this.buttonPlayPrev.Name = "buttonPlayPrev";
        this.buttonPlayPrev.Size = new Size (26, 25);
        this.buttonPlayPrev.TabIndex = 11;
        this.buttonPlayPrev.UseVisualStyleBackColor = true;
        this.buttonPlayPrev.Click += new EventHandler (this.OnPlayPrevClick);
        // 
        // labelTime2
        // 
        this.labelTime2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        this.labelTime2.AutoSize = true;
        this.labelTime2.Location = new Point (343, 345);
        this.labelTime2.Name = "labelTime2";
        this.labelTime2.Size = new Size (49, 13);
        this.labelTime2.TabIndex = 14;
        this.labelTime2.Text = "00:00:00";
        // 
        // userControlLevel
        // 
        this.userControlLevel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        this.userControlLevel.BackColor = Color.FromArgb (64, 64, 64);
        this.userControlLevel.LevelChannel1 = 0;
        this.userControlLevel.LevelChannel2 = 0;
        this.userControlLevel.Location = new Point (245, 293);
        this.userControlLevel.Margin = new Padding (2, 2, 2, 2);
        this.userControlLevel.Name = "userControlLevel";
        this.userControlLevel.Size = new Size (162, 44);
        this.userControlLevel.TabIndex = 8;
        // 
        // labelFileName
        // 
        this.labelFileName.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        this.labelFileName.AutoSize = true;
        this.labelFileName.Location = new Point (165, 208);
        this.labelFileName.MinimumSize = new Size (300, 17);
        this.labelFileName.Name = "labelFileName";
        this.labelFileName.Size = new Size (300, 17);
        this.labelFileName.TabIndex = 4;
        // 
        // checkBoxLoop
        // 
        this.checkBoxLoop.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        this.checkBoxLoop.AutoSize = true;
        this.checkBoxLoop.Location = new Point (12, 208);
        this.checkBoxLoop.Name = "checkBoxLoop";
        this.checkBoxLoop.Size = new Size (50, 17);
        this.checkBoxLoop.TabIndex = 2;
        this.checkBoxLoop.Text = "Loop";
        this.checkBoxLoop.UseVisualStyleBackColor = true;
        // 
        // checkBoxMute
        // 
        this.checkBoxMute.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.checkBoxMute.AutoSize = true;
        this.checkBoxMute.Location = new Point (558, 353);
        this.checkBoxMute.Name = "checkBoxMute";
        this.checkBoxMute.Size = new Size (50, 17);
        this.checkBoxMute.TabIndex = 15;
        this.checkBoxMute.Text = "Mute";
        this.checkBoxMute.UseVisualStyleBackColor = true;
        this.checkBoxMute.CheckedChanged += new EventHandler (this.OnMuteChanged);
        // 
        // checkBoxFade
        // 
        this.checkBoxFade.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        this.checkBoxFade.AutoSize = true;
        this.checkBoxFade.Location = new Point (82, 208);
        this.checkBoxFade.Name = "checkBoxFade";
        this.checkBoxFade.Size = new Size (50, 17);
        this.checkBoxFade.TabIndex = 3;
        this.checkBoxFade.Text = "Fade";
        this.checkBoxFade.UseVisualStyleBackColor = true;
        // 
        // mToolTip
        // 
        this.mToolTip.AutoPopDelay = 1000;
        // OnListMouseMove passes its own 5000 ms duration to Show for the info tip.
        this.mToolTip.InitialDelay = 2000;
        this.mToolTip.ReshowDelay = 2000;
        // 
        // imageList
        // 
        this.imageList.ImageStream = (ImageListStreamer)resources.GetObject ("imageList.ImageStream");
        this.imageList.TransparentColor = Color.Transparent;
        // Key names mark image 0 as Play and image 1 as Pause, the indices the play button code
        // uses.
        this.imageList.Images.SetKeyName (0, "Play.png");
        this.imageList.Images.SetKeyName (1, "Pause.png");
        // 
        // toolStrip
        // 
        this.toolStrip.Items.AddRange (new ToolStripItem[] {
            this.toolStripButtonOpenList,
            this.toolStripButtonSaveList,
            this.toolStripSeparator1,
            this.toolStripButtonAdd,
            this.toolStripButtonAddFolder,
            this.toolStripButtonAddList,
            this.toolStripSeparator2,
            this.toolStripButtonDown,
            this.toolStripButtonUp,
            this.toolStripButtonRemove,
            this.toolStripSeparator3,
            this.toolStripButtonSetup});
        this.toolStrip.Location = new Point (0, 0);
        this.toolStrip.Name = "toolStrip";
        this.toolStrip.Size = new Size (612, 25);
        this.toolStrip.TabIndex = 0;
        this.toolStrip.Text = "Tool Bar";
        // 
        // toolStripButtonOpenList
        // 
        this.toolStripButtonOpenList.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this.toolStripButtonOpenList.Image = (Image)resources.GetObject ("toolStripButtonOpenList.Image");
        this.toolStripButtonOpenList.ImageTransparentColor = Color.Magenta;
        this.toolStripButtonOpenList.Name = "toolStripButtonOpenList";
        this.toolStripButtonOpenList.Size = new Size (23, 22);
        this.toolStripButtonOpenList.Text = "Open Multi Player List";
        this.toolStripButtonOpenList.Click += new EventHandler (this.OnOpenListClick);
        // 
        // toolStripButtonSaveList
        // 
        this.toolStripButtonSaveList.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this.toolStripButtonSaveList.Image = (Image)resources.GetObject ("toolStripButtonSaveList.Image");
        this.toolStripButtonSaveList.ImageTransparentColor = Color.Magenta;
        this.toolStripButtonSaveList.Name = "toolStripButtonSaveList";
        this.toolStripButtonSaveList.Size = new Size (23, 22);
        this.toolStripButtonSaveList.Text = "Save Multi Player List as";
        this.toolStripButtonSaveList.Click += new EventHandler (this.OnSaveListClick);
        // 
        // toolStripSeparator1
        // 
        this.toolStripSeparator1.Name = "toolStripSeparator1";
        this.toolStripSeparator1.Size = new Size (6, 25);
        // 
        // toolStripButtonAdd
        // 
        this.toolStripButtonAdd.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this.toolStripButtonAdd.Image = (Image)resources.GetObject ("toolStripButtonAdd.Image");
        this.toolStripButtonAdd.ImageTransparentColor = Color.Magenta;
        this.toolStripButtonAdd.Name = "toolStripButtonAdd";
        this.toolStripButtonAdd.Size = new Size (23, 22);
        this.toolStripButtonAdd.Text = "Add Files";
        this.toolStripButtonAdd.ToolTipText = "Add Files";
        this.toolStripButtonAdd.Click += new EventHandler (this.OnAddFilesClick);
        // 
        // toolStripButtonAddFolder
        // 
        this.toolStripButtonAddFolder.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this.toolStripButtonAddFolder.Image = (Image)resources.GetObject ("toolStripButtonAddFolder.Image");
        this.toolStripButtonAddFolder.ImageTransparentColor = Color.Magenta;
        this.toolStripButtonAddFolder.Name = "toolStripButtonAddFolder";
        this.toolStripButtonAddFolder.Size = new Size (23, 22);
        this.toolStripButtonAddFolder.Text = "Add Folder";
        this.toolStripButtonAddFolder.ToolTipText = "Add Files in Folder";
        this.toolStripButtonAddFolder.Click += new EventHandler (this.OnAddFolderClick);
        // 
        // toolStripButtonAddList
        // 
        this.toolStripButtonAddList.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this.toolStripButtonAddList.Image = (Image)resources.GetObject ("toolStripButtonAddList.Image");
        this.toolStripButtonAddList.ImageTransparentColor = Color.Magenta;
        this.toolStripButtonAddList.Name = "toolStripButtonAddList";
        this.toolStripButtonAddList.Size = new Size (23, 22);
        this.toolStripButtonAddList.Text = "Import M3U or WPL List";
        this.toolStripButtonAddList.Click += new EventHandler (this.OnImportListClick);
        // 
        // toolStripSeparator2
        // 
        this.toolStripSeparator2.Name = "toolStripSeparator2";
        this.toolStripSeparator2.Size = new Size (6, 25);
        // 
        // toolStripButtonDown
        // 
        this.toolStripButtonDown.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this.toolStripButtonDown.Image = (Image)resources.GetObject ("toolStripButtonDown.Image");
        this.toolStripButtonDown.ImageTransparentColor = Color.Magenta;
        this.toolStripButtonDown.Name = "toolStripButtonDown";
        this.toolStripButtonDown.Size = new Size (23, 22);
        this.toolStripButtonDown.Text = "Move Track Down";
        this.toolStripButtonDown.Click += new EventHandler (this.OnMoveDownClick);
        // 
        // toolStripButtonUp
        // 
        this.toolStripButtonUp.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this.toolStripButtonUp.Image = (Image)resources.GetObject ("toolStripButtonUp.Image");
        this.toolStripButtonUp.ImageTransparentColor = Color.Magenta;
        this.toolStripButtonUp.Name = "toolStripButtonUp";
        this.toolStripButtonUp.Size = new Size (23, 22);
        this.toolStripButtonUp.Text = "Move Track Up";
        this.toolStripButtonUp.Click += new EventHandler (this.OnMoveUpClick);
        // 
        // toolStripButtonRemove
        // 
        this.toolStripButtonRemove.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this.toolStripButtonRemove.Image = (Image)resources.GetObject ("toolStripButtonRemove.Image");
        this.toolStripButtonRemove.ImageTransparentColor = Color.Magenta;
        this.toolStripButtonRemove.Name = "toolStripButtonRemove";
        this.toolStripButtonRemove.Size = new Size (23, 22);
        this.toolStripButtonRemove.Text = "Remove Track";
        this.toolStripButtonRemove.ToolTipText = "Remove Track";
        this.toolStripButtonRemove.Click += new EventHandler (this.OnRemoveClick);
        // 
        // toolStripSeparator3
        // 
        this.toolStripSeparator3.Name = "toolStripSeparator3";
        this.toolStripSeparator3.Size = new Size (6, 25);
        // 
        // toolStripButtonSetup
        // 
        this.toolStripButtonSetup.DisplayStyle = ToolStripItemDisplayStyle.Image;
        this.toolStripButtonSetup.Image = (Image)resources.GetObject ("toolStripButtonSetup.Image");
        this.toolStripButtonSetup.ImageTransparentColor = Color.Magenta;
        this.toolStripButtonSetup.Name = "toolStripButtonSetup";
        this.toolStripButtonSetup.Size = new Size (23, 22);
        this.toolStripButtonSetup.Text = "Advanced Setup";
        this.toolStripButtonSetup.Click += new EventHandler (this.OnSetupClick);
        // 
        // pictureBox
        // 
        this.pictureBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        this.pictureBox.Location = new Point (428, 237);
        this.pictureBox.Name = "pictureBox";
        this.pictureBox.Size = new Size (100, 100);
        // StretchImage fills whatever size PlayFile gives the box, so that size sets the shown
        // aspect.
        this.pictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
        this.pictureBox.TabIndex = 16;
        this.pictureBox.TabStop = false;
        // 
        // PlayerForm
        // 
        this.AutoScaleMode = AutoScaleMode.Inherit;
        this.ClientSize = new Size (612, 376);
        this.Controls.Add (this.pictureBox);
        this.Controls.Add (this.toolStrip);
        this.Controls.Add (this.checkBoxMute);
        this.Controls.Add (this.checkBoxFade);
        this.Controls.Add (this.checkBoxLoop);
        this.Controls.Add (this.labelFileName);
        this.Controls.Add (this.labelTime2);
        this.Controls.Add (this.userControlLevel);
        this.Controls.Add (this.buttonPlayNext);
        this.Controls.Add (this.buttonPlayPrev);
        this.Controls.Add (this.labelTime1);
        this.Controls.Add (this.comboBoxDevices);
        this.Controls.Add (this.playlistView);
        this.Controls.Add (this.trackBarVolume);
        this.Controls.Add (this.trackBarTime);
        this.Controls.Add (this.buttonStop);
        this.Controls.Add (this.buttonPlay);
        this.Icon = (Icon)resources.GetObject ("$this.Icon");
        this.MinimumSize = new Size (620, 410);
        this.Name = "FormPlayer";
        this.Text = "Player";
        // Closing is turned into hiding, and Load restores the saved settings and play list.
        this.FormClosing += new FormClosingEventHandler (this.OnFormClosing);
        this.Load += new EventHandler (this.OnFormLoad);
        ((System.ComponentModel.ISupportInitialize)(this.trackBarTime)).EndInit ();
        this.contextMenuStrip.ResumeLayout (false);
        ((System.ComponentModel.ISupportInitialize)(this.trackBarVolume)).EndInit ();
        this.toolStrip.ResumeLayout (false);
        this.toolStrip.PerformLayout ();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit ();
        this.ResumeLayout (false);
        this.PerformLayout ();
    }
}

}
