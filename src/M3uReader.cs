using System;
using System.Collections.Generic;
using System.IO;

// Reads the entries of an M3U play list: one file a line, lines starting with '#' are comments.

namespace App {

public class M3uReader {
    List<string> mFiles = new List<string> ();

    // This function reads the list; a relative entry is taken from the list's folder.
    public bool Load (string path) {
        string[] lines;
        try {
            lines = File.ReadAllLines (path);
        }
        catch (Exception) {
            return false;
        }
        string dir = Path.GetDirectoryName (Path.GetFullPath (path));
        foreach (string line in lines) {
            string entry = line.Trim ();
            if (entry.Length != 0 && !entry.StartsWith ("#")) {
                mFiles.Add (Path.GetFullPath (Path.Combine (dir, entry)));
            }
        }
        return true;
    }

    // This function returns the entries as full paths in list order.
    public List<string> GetFiles () {
        return mFiles;
    }
}

}
