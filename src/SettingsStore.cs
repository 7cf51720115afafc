using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

// The settings that outlive the program: values by key, kept in one file in the data folder.

namespace App {

public static class SettingsStore {
    static Dictionary<string, object> sValues;

    // This function returns the path of the settings file.
    static string GetFilePath () {
        string dir = FormatHelper.GetDataDirectory ();
        return dir.Length == 0 ? "settings.dat" : Path.Combine (dir, "settings.dat");
    }

    // This function reads the settings file at first use.
    static Dictionary<string, object> GetValues () {
        if (sValues != null) {
            return sValues;
        }
        sValues = new Dictionary<string, object> ();
        try {
            using (FileStream stream = File.OpenRead (GetFilePath ())) {
                sValues = (Dictionary<string, object>)new BinaryFormatter ().Deserialize (stream);
            }
        }
        catch (Exception) {
        }
        return sValues;
    }

    // This function gives the value kept under the key, and is false for a key never set.
    public static bool TryGet (string key, ref object value) {
        return GetValues ().TryGetValue (key, out value);
    }

    // This function keeps the value under the key and writes the settings file.
    public static void Set (string key, object value) {
        GetValues () [key] = value;
        using (FileStream stream = File.Create (GetFilePath ())) {
            new BinaryFormatter ().Serialize (stream, sValues);
        }
    }
}

}
