using System.Collections.Generic;
using System.IO;

// The list of the audio engine's playback devices, built once. A device whose name is a line of
// devices.txt in the data folder has its channels split, so each speaker can play its own track.

namespace App {

public class DeviceRegistry {
    static DeviceRegistry sInstance;
    List<AudioDevice> mDevices;

    // This function returns the one registry of the program.
    public static DeviceRegistry GetInstance () {
        if (sInstance == null) {
            sInstance = new DeviceRegistry ();
        }
        return sInstance;
    }

    // This function returns the devices of the engine.
    public List<AudioDevice> GetDevices () {
        if (mDevices != null) {
            return mDevices;
        }
        mDevices = new List<AudioDevice> ();
        List<string> split = new List<string> ();
        string path = Path.Combine (FormatHelper.GetDataDirectory (), "devices.txt");
        if (File.Exists (path)) {
            foreach (string line in File.ReadAllLines (path)) {
                split.Add (line.Trim ());
            }
        }
        string name;
        bool enabled;
        for (uint n = 0; NativeAudio.GetDeviceInfo (n, out name, out enabled); n++) {
            mDevices.Add (new AudioDevice ((int)n, name, enabled, split.Contains (name)));
        }
        return mDevices;
    }
}

}
