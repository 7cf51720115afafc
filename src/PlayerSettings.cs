using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

// The saved state of one player: its controls, its play list, its equalizer, and the place and
// size of its window and the widths of its list's columns.

namespace App {

[Serializable]
public class PlayerSettings {
    int mVolume;
    bool mLoop;
    bool mFade;
    bool mMute;
    bool mHideInfo;
    string mDeviceName = "";
    string mPlaylistPath = "";
    float mFadeInTime;
    float mFadeOutTime;
    bool mScheduled;
    int mPlayIndex;
    List<int> mEqualizerValues = new List<int> ();
    Rectangle mBounds;
    int[] mColumnWidths = new int[0];

    // This function returns the volume.
    public int GetVolume () {
        return mVolume;
    }

    // This function sets the volume.
    public void SetVolume (int value) {
        mVolume = value;
    }

    // This function returns the loop flag.
    public bool GetLoop () {
        return mLoop;
    }

    // This function sets the loop flag.
    public void SetLoop (bool value) {
        mLoop = value;
    }

    // This function returns the fade flag.
    public bool GetFade () {
        return mFade;
    }

    // This function sets the fade flag.
    public void SetFade (bool value) {
        mFade = value;
    }

    // This function returns the mute flag.
    public bool GetMute () {
        return mMute;
    }

    // This function sets the mute flag.
    public void SetMute (bool value) {
        mMute = value;
    }

    // This function returns the flag that hides the info tool tip.
    public bool GetHideInfo () {
        return mHideInfo;
    }

    // This function sets the flag that hides the info tool tip.
    public void SetHideInfo (bool value) {
        mHideInfo = value;
    }

    // This function returns the name of the device.
    public string GetDeviceName () {
        return mDeviceName;
    }

    // This function sets the name of the device.
    public void SetDeviceName (string value) {
        mDeviceName = value;
    }

    // This function returns the path of the play list.
    public string GetPlaylistPath () {
        return mPlaylistPath;
    }

    // This function sets the path of the play list.
    public void SetPlaylistPath (string value) {
        mPlaylistPath = value;
    }

    // This function returns the fade in time.
    public float GetFadeInTime () {
        return mFadeInTime;
    }

    // This function sets the fade in time.
    public void SetFadeInTime (float value) {
        mFadeInTime = value;
    }

    // This function returns the fade out time.
    public float GetFadeOutTime () {
        return mFadeOutTime;
    }

    // This function sets the fade out time.
    public void SetFadeOutTime (float value) {
        mFadeOutTime = value;
    }

    // This function returns true if the scheduled playback is enabled.
    public bool IsScheduled () {
        return mScheduled;
    }

    // This function enables or disables the scheduled playback.
    public void SetScheduled (bool value) {
        mScheduled = value;
    }

    // This function returns the index of the track to play first.
    public int GetPlayIndex () {
        return mPlayIndex;
    }

    // This function sets the index of the track to play first.
    public void SetPlayIndex (int value) {
        mPlayIndex = value;
    }

    // This function returns the equalizer values.
    public List<int> GetEqualizerValues () {
        return mEqualizerValues;
    }

    // This function sets the equalizer values.
    public void SetEqualizerValues (List<int> value) {
        mEqualizerValues = new List<int> (value);
    }

    // This function keeps the place and size of the window.
    public void SaveForm (Form form) {
        mBounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
    }

    // This function puts the window back where it was kept.
    public void RestoreForm (Form form) {
        form.StartPosition = FormStartPosition.Manual;
        form.Bounds = mBounds;
    }

    // This function keeps the widths of the list's columns.
    public void SaveListView (ListView view) {
        mColumnWidths = new int[view.Columns.Count];
        for (int n = 0; n < mColumnWidths.Length; n++) {
            mColumnWidths [n] = view.Columns [n].Width;
        }
    }

    // This function gives the list's columns their kept widths.
    public void RestoreListView (ListView view) {
        for (int n = 0; n < mColumnWidths.Length && n < view.Columns.Count; n++) {
            view.Columns [n].Width = mColumnWidths [n];
        }
    }
}

}
