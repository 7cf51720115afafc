using System;
using System.Drawing;
using System.IO;

// Helpers shared by the player: time text, the data folder, album art and the words of a level.

namespace App {

public static class FormatHelper {
    // This function formats seconds as "hh:mm:ss".
    public static string FormatTime (int seconds) {
        return string.Format ("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
    }

    // This function returns the program's folder under the user's application data folder.
    public static string GetDataDirectory () {
        try {
            string appData = Environment.GetFolderPath (Environment.SpecialFolder.ApplicationData);
            return Directory.CreateDirectory (Path.Combine (appData, "App")).FullName;
        }
        catch (Exception) {
            return "";
        }
    }

    // This function returns the first picture in the file's tags, or null.
    public static Image LoadAlbumArt (string path) {
        try {
            using (TagLib.File file = TagLib.File.Create (path)) {
                if (file.Tag.Pictures.Length == 0) {
                    return null;
                }
                return Image.FromStream (new MemoryStream (file.Tag.Pictures [0].Data.Data));
            }
        }
        catch (Exception) {
            return null;
        }
    }

    // This function returns the low word of the value.
    public static int LowWord (int value) {
        return value & 0xFFFF;
    }

    // This function returns the high word of the value.
    public static int HighWord (int value) {
        return (value >> 16) & 0xFFFF;
    }
}

}
