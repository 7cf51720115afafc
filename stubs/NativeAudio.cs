using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

// Stand-in for the native audio library and the sound device, which cannot be had here. It keeps
// only the calls that the player makes: it opens PCM WAV files (8 or 16 bit, mono or stereo) and
// plays them against a clock, so positions, levels, fades and syncs behave as they would, but no
// sound reaches any device. Handles are never reused.

namespace App {

public static class NativeAudio {
    // This delegate is called when a sync set by SetSync fires.
    public delegate void SyncProc (uint handle, uint channel, uint data, IntPtr user);

    const uint AttribVolume = 2;
    const uint SyncPosition = 0;
    const uint SyncEnd = 2;

    class Sync {
        public uint mHandle;
        public uint mType;
        public ulong mParam;
        public SyncProc mProc;
        public IntPtr mUser;
        public bool mFired;
    }

    class Stream {
        public uint mDevice;
        public uint mFlags;
        public int mChannels;
        public int mBits;
        public int mByteRate;
        public int mBlockAlign;
        public byte[] mData;
        public int mState;
        public long mBase;
        public Stopwatch mClock = new Stopwatch ();
        public float mVolume = 1f;
        public float mSlideFrom = 1f;
        public float mSlideTo = 1f;
        public uint mSlideTime;
        public Stopwatch mSlideClock = new Stopwatch ();
        public List<Sync> mSyncs = new List<Sync> ();
        public Dictionary<uint, float[]> mEffects = new Dictionary<uint, float[]> ();
    }

    static List<string> sDevices;
    static uint sDevice;
    static float sVolume = 1f;
    static uint sNextHandle = 1;
    static Dictionary<uint, Stream> sStreams = new Dictionary<uint, Stream> ();
    static Dictionary<uint, float[]> sEffects = new Dictionary<uint, float[]> ();

    // This function lists the devices: "No sound", then one per sound card.
    static List<string> GetDeviceNames () {
        if (sDevices != null) {
            return sDevices;
        }
        sDevices = new List<string> ();
        sDevices.Add ("No sound");
        if (File.Exists ("/proc/asound/cards")) {
            // A card's first line reads " 0 [PCH            ]: HDA-Intel - HDA Intel PCH".
            foreach (string line in File.ReadAllLines ("/proc/asound/cards")) {
                int bracket = line.IndexOf ("]: ");
                if (bracket > 0 && char.IsDigit (line.TrimStart () [0])) {
                    string name = line.Substring (bracket + 3);
                    int dash = name.IndexOf (" - ");
                    sDevices.Add (dash < 0 ? name.Trim () : name.Substring (dash + 3).Trim ());
                }
            }
        }
        return sDevices;
    }

    // This function gives the name and state of the specified device; false past the last one.
    public static bool GetDeviceInfo (uint device, out string name, out bool enabled) {
        List<string> names = GetDeviceNames ();
        name = device < names.Count ? names [(int)device] : "";
        enabled = device < names.Count;
        return enabled;
    }

    // This function makes the specified device current.
    public static bool SetDevice (uint device) {
        if (device >= GetDeviceNames ().Count) {
            return false;
        }
        sDevice = device;
        return true;
    }

    // This function sets the master volume of the engine.
    public static bool SetVolume (float volume) {
        sVolume = volume;
        return true;
    }

    // This function opens a PCM WAV file as a new stream on the current device.
    public static uint CreateStream (bool mem, string file, long offset, long length, uint flags) {
        Stream s = new Stream ();
        try {
            using (BinaryReader reader = new BinaryReader (File.OpenRead (file))) {
                if (Encoding.ASCII.GetString (reader.ReadBytes (4)) != "RIFF") {
                    return 0;
                }
                reader.ReadInt32 ();
                if (Encoding.ASCII.GetString (reader.ReadBytes (4)) != "WAVE") {
                    return 0;
                }
                while (s.mData == null) {
                    string id = Encoding.ASCII.GetString (reader.ReadBytes (4));
                    int size = reader.ReadInt32 ();
                    if (id == "fmt ") {
                        byte[] fmt = reader.ReadBytes (size);
                        if (BitConverter.ToInt16 (fmt, 0) != 1) {
                            return 0;
                        }
                        s.mChannels = BitConverter.ToInt16 (fmt, 2);
                        s.mByteRate = BitConverter.ToInt32 (fmt, 8);
                        s.mBlockAlign = BitConverter.ToInt16 (fmt, 12);
                        s.mBits = BitConverter.ToInt16 (fmt, 14);
                    }
                    else if (id == "data" && s.mByteRate > 0) {
                        s.mData = reader.ReadBytes (size);
                    }
                    else {
                        reader.BaseStream.Seek (size, SeekOrigin.Current);
                    }
                    // Chunks are padded to an even size.
                    if (size % 2 == 1 && s.mData == null) {
                        reader.ReadByte ();
                    }
                }
            }
        }
        catch (Exception) {
            return 0;
        }
        if ((s.mBits != 8 && s.mBits != 16) || s.mChannels < 1 || s.mChannels > 2) {
            return 0;
        }
        s.mDevice = sDevice;
        s.mFlags = flags;
        uint handle = sNextHandle++;
        sStreams [handle] = s;
        return handle;
    }

    // This function finds the stream and brings its clock, state and syncs up to date.
    static Stream Update (uint handle) {
        Stream s;
        if (!sStreams.TryGetValue (handle, out s)) {
            return null;
        }
        long pos = Position (s);
        if (s.mState == 1 && pos >= s.mData.Length) {
            s.mState = 0;
            s.mClock.Reset ();
            s.mBase = s.mData.Length;
        }
        // Syncs are marked first and called last, so a callback may free or pause the stream.
        List<Sync> due = new List<Sync> ();
        foreach (Sync sync in s.mSyncs) {
            bool reached = sync.mType == SyncPosition && pos >= (long)sync.mParam;
            bool ended = sync.mType == SyncEnd && s.mState == 0 && pos >= s.mData.Length;
            if (!sync.mFired && (reached || ended)) {
                sync.mFired = true;
                due.Add (sync);
            }
        }
        foreach (Sync sync in due) {
            sync.mProc (sync.mHandle, handle, 0, sync.mUser);
        }
        return s;
    }

    // This function returns where the clock of the stream has got to, never past the end.
    static long Position (Stream s) {
        long pos = s.mBase + (long)(s.mClock.Elapsed.TotalSeconds * s.mByteRate);
        pos -= pos % s.mBlockAlign;
        return Math.Min (pos, s.mData.Length);
    }

    // This function returns the volume of the stream now, part way through a slide.
    static float Volume (Stream s) {
        if (!s.mSlideClock.IsRunning) {
            return s.mVolume;
        }
        double part = s.mSlideTime == 0 ? 1d : s.mSlideClock.Elapsed.TotalMilliseconds / s.mSlideTime;
        if (part >= 1d) {
            s.mSlideClock.Reset ();
            s.mVolume = s.mSlideTo;
            return s.mVolume;
        }
        return (float)(s.mSlideFrom + (s.mSlideTo - s.mSlideFrom) * part);
    }

    // This function starts or resumes the stream, from the start when restart is set.
    public static bool Play (uint handle, bool restart) {
        Stream s = Update (handle);
        if (s == null) {
            return false;
        }
        if (restart || s.mBase >= s.mData.Length) {
            s.mBase = 0;
            foreach (Sync sync in s.mSyncs) {
                sync.mFired = false;
            }
        }
        s.mState = 1;
        s.mClock.Restart ();
        return true;
    }

    // This function pauses the stream where its clock has got to.
    public static bool Pause (uint handle) {
        Stream s = Update (handle);
        if (s == null) {
            return false;
        }
        if (s.mState == 1) {
            s.mBase = Position (s);
            s.mClock.Reset ();
            s.mState = 3;
        }
        return true;
    }

    // This function stops the stream.
    public static bool Stop (uint handle) {
        Stream s = Update (handle);
        if (s == null) {
            return false;
        }
        s.mBase = Position (s);
        s.mClock.Reset ();
        s.mState = 0;
        return true;
    }

    // This function frees the stream and its syncs and effects.
    public static bool FreeStream (uint handle) {
        Stream s;
        if (!sStreams.TryGetValue (handle, out s)) {
            return false;
        }
        foreach (uint fx in s.mEffects.Keys) {
            sEffects.Remove (fx);
        }
        return sStreams.Remove (handle);
    }

    // This function moves the stream to the specified byte of its data.
    public static bool SetPosition (uint handle, long pos, int mode) {
        Stream s = Update (handle);
        if (s == null) {
            return false;
        }
        s.mBase = Math.Max (0, Math.Min (pos - pos % s.mBlockAlign, s.mData.Length));
        if (s.mClock.IsRunning) {
            s.mClock.Restart ();
        }
        return true;
    }

    // This function returns the position of the stream in bytes.
    public static long GetPosition (uint handle, int mode) {
        Stream s = Update (handle);
        return s == null ? -1 : Position (s);
    }

    // This function returns the length of the stream's data in bytes.
    public static long GetLength (uint handle, int mode) {
        Stream s;
        return sStreams.TryGetValue (handle, out s) ? s.mData.Length : -1;
    }

    // This function brings the stream up to date and returns its position.
    public static long UpdateChannel (uint handle, int length) {
        return GetPosition (handle, 0);
    }

    // This function returns 0 for a stopped or ended stream, 1 playing and 3 paused.
    public static int IsActive (uint handle) {
        Stream s = Update (handle);
        return s == null ? 0 : s.mState;
    }

    // This function converts a byte position of the stream to seconds.
    public static double BytesToSeconds (uint handle, long pos) {
        Stream s;
        return sStreams.TryGetValue (handle, out s) ? (double)pos / s.mByteRate : -1d;
    }

    // This function converts seconds of the stream to a byte position.
    public static long SecondsToBytes (uint handle, double seconds) {
        Stream s;
        if (!sStreams.TryGetValue (handle, out s)) {
            return -1;
        }
        long pos = (long)(seconds * s.mByteRate);
        return pos - pos % s.mBlockAlign;
    }

    // This function sets an attribute of the stream; only the volume is kept.
    public static bool SetAttribute (uint handle, uint attrib, float value) {
        Stream s = Update (handle);
        if (s == null || attrib != AttribVolume) {
            return false;
        }
        s.mSlideClock.Reset ();
        s.mVolume = Math.Max (0f, Math.Min (1f, value));
        return true;
    }

    // This function moves the volume of the stream in a straight line to the value over time ms.
    public static bool SlideAttribute (uint handle, uint attrib, float value, uint time) {
        Stream s = Update (handle);
        if (s == null || attrib != AttribVolume) {
            return false;
        }
        s.mSlideFrom = Volume (s);
        s.mVolume = s.mSlideFrom;
        s.mSlideTo = Math.Max (0f, Math.Min (1f, value));
        s.mSlideTime = time;
        s.mSlideClock.Restart ();
        return true;
    }

    // This function returns the peaks of the last 20 ms, left in the low word, right in the high.
    public static uint GetLevel (uint handle) {
        Stream s = Update (handle);
        if (s == null || s.mState != 1) {
            return 0;
        }
        long end = Position (s);
        long start = Math.Max (0, end - s.mByteRate / 50);
        start -= start % s.mBlockAlign;
        int[] peak = new int[2];
        int bytes = s.mBits / 8;
        for (long n = start; n + s.mBlockAlign <= end; n += s.mBlockAlign) {
            for (int c = 0; c < s.mChannels; c++) {
                long at = n + c * bytes;
                int sample = bytes == 1 ? (s.mData [at] - 128) * 256 : BitConverter.ToInt16 (s.mData, (int)at);
                peak [c] = Math.Max (peak [c], Math.Min (32767, Math.Abs (sample)));
            }
        }
        if (s.mChannels == 1) {
            peak [1] = peak [0];
        }
        float volume = Volume (s);
        uint left = (uint)(peak [0] * volume);
        uint right = (uint)(peak [1] * volume);
        return left | (right << 16);
    }

    // This function sets a sync on the stream: type 0 at a byte position, type 2 at the end.
    public static uint SetSync (uint handle, uint type, ulong param, SyncProc proc, IntPtr user) {
        Stream s;
        if (!sStreams.TryGetValue (handle, out s) || proc == null) {
            return 0;
        }
        Sync sync = new Sync ();
        sync.mHandle = sNextHandle++;
        sync.mType = type;
        sync.mParam = param;
        sync.mProc = proc;
        sync.mUser = user;
        s.mSyncs.Add (sync);
        return sync.mHandle;
    }

    // This function puts an effect on the stream.
    public static uint SetFX (uint handle, int type, int priority) {
        Stream s;
        if (!sStreams.TryGetValue (handle, out s)) {
            return 0;
        }
        uint fx = sNextHandle++;
        float[] parameters = new float[3];
        s.mEffects [fx] = parameters;
        sEffects [fx] = parameters;
        return fx;
    }

    // This function keeps the centre, bandwidth and gain of an equalizer effect.
    public static bool SetFXParameters (uint fx, float center, float bandwidth, float gain) {
        float[] parameters;
        if (!sEffects.TryGetValue (fx, out parameters)) {
            return false;
        }
        parameters [0] = center;
        parameters [1] = bandwidth;
        parameters [2] = gain;
        return true;
    }
}

}
