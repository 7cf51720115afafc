using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

// Reads the entries of a WPL play list: the src of each media element.

namespace App {

public class WplReader {
    List<string> mFiles = new List<string> ();

    // This function reads the list; a relative entry is taken from the list's folder.
    public bool Load (string path) {
        XmlDocument doc = new XmlDocument ();
        try {
            doc.Load (path);
        }
        catch (Exception) {
            return false;
        }
        string dir = Path.GetDirectoryName (Path.GetFullPath (path));
        foreach (XmlElement media in doc.GetElementsByTagName ("media")) {
            string entry = media.GetAttribute ("src");
            if (entry.Length != 0) {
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
