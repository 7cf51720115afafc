using System;
using System.Collections.Generic;

// A scheduled insert: it pauses the player's stream, plays the due files one after the other on
// the same device, then resumes the player's stream where it was and marks itself done.

namespace App {

public class PendingPlayback {
    const uint SyncEnd = 2;

    Queue<string> mFiles = new Queue<string> ();
    uint mPlayerHandle;
    uint mDevice;
    uint mHandle;
    bool mDone;
    NativeAudio.SyncProc mEndSync;

    public PendingPlayback () {
        // Kept in a field so that it stays reachable while the sync is set.
        mEndSync = new NativeAudio.SyncProc (OnEnd);
    }

    // This function pauses the player's stream and plays the file, or queues it behind the
    // insert that plays.
    public void Start (string path, uint handle, uint device) {
        mFiles.Enqueue (path);
        if (IsPlaying ()) {
            return;
        }
        mPlayerHandle = handle;
        mDevice = device;
        NativeAudio.Pause (handle);
        PlayNext ();
    }

    // This function plays the next queued file, or resumes the player's stream when none is left.
    void PlayNext () {
        while (mFiles.Count != 0) {
            string path = mFiles.Dequeue ();
            if (!NativeAudio.SetDevice (mDevice)) {
                continue;
            }
            mHandle = NativeAudio.CreateStream (false, path, 0L, 0L, 0);
            if (mHandle != 0 && NativeAudio.SetSync (mHandle, SyncEnd, 0, mEndSync, IntPtr.Zero) != 0
                && NativeAudio.Play (mHandle, true)) {
                return;
            }
            NativeAudio.FreeStream (mHandle);
            mHandle = 0;
        }
        NativeAudio.Play (mPlayerHandle, false);
        mDone = true;
    }

    // This function is called when the insert ends.
    void OnEnd (uint handle, uint channel, uint data, IntPtr user) {
        NativeAudio.FreeStream (channel);
        mHandle = 0;
        PlayNext ();
    }

    // This function returns true once the inserts have played.
    public bool IsDone () {
        return mDone;
    }

    // This function sets the done flag.
    public void SetDone (bool value) {
        mDone = value;
    }

    // This function returns true while an insert plays.
    public bool IsPlaying () {
        return mHandle != 0;
    }

    // This function returns the stream of the insert.
    public uint GetHandle () {
        return mHandle;
    }
}

}
