using System.Collections.Generic;

// One playback device of the audio engine, with the players that play on it. A device whose
// channels are split is listed twice, once for each speaker, as clones sharing the player list.

namespace App {

public class AudioDevice {
    int mIndex;
    string mName = "";
    bool mEnabled;
    bool mSplitChannels;
    ChannelMode mChannelMode = ChannelMode.BOTH;
    List<PlayerForm> mPlayers = new List<PlayerForm> ();

    public AudioDevice (int index, string name, bool enabled, bool splitChannels) {
        mIndex = index;
        mName = name;
        mEnabled = enabled;
        mSplitChannels = splitChannels;
    }

    // This function returns the index of the device in the engine.
    public int GetDeviceIndex () {
        return mIndex;
    }

    // This function returns true if the device can be used.
    public bool IsEnabled () {
        return mEnabled;
    }

    // This function returns true if each channel of the device is listed as a device of its own.
    public bool IsSplitChannels () {
        return mSplitChannels;
    }

    // This function returns the speakers the entry plays on.
    public ChannelMode GetChannelMode () {
        return mChannelMode;
    }

    // This function sets the speakers the entry plays on.
    public void SetChannelMode (ChannelMode mode) {
        mChannelMode = mode;
    }

    // This function adds the player to those that play on the device.
    public void RegisterPlayer (PlayerForm player) {
        if (!mPlayers.Contains (player)) {
            mPlayers.Add (player);
        }
    }

    // This function removes the player from those that play on the device.
    public void UnregisterPlayer (PlayerForm player) {
        mPlayers.Remove (player);
    }

    // This function returns a copy of the device that shares its player list.
    public AudioDevice Clone () {
        return (AudioDevice)MemberwiseClone ();
    }

    // This function returns the name shown in the device list.
    public override string ToString () {
        if (mChannelMode == ChannelMode.LEFT) {
            return mName + " (Left)";
        }
        if (mChannelMode == ChannelMode.RIGHT) {
            return mName + " (Right)";
        }
        return mName;
    }
}

}
