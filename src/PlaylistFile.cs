using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

// The play list of a player: its tracks, the tracks that the latest add accepted, and the path
// of its list file, a .mplist with one audio file's full path a line.

namespace App {

public class PlaylistFile {
    static readonly string[] sExtensions = { ".mp3", ".mp2", ".mp1", ".mpa", ".mp4", ".mp4a", ".ogg",
        ".wav", ".aif", ".aac", ".ac3", ".ofr", ".ape", ".wma" };

    List<Track> mTracks = new List<Track> ();
    List<Track> mAddedTracks = new List<Track> ();
    string mFilePath = "";

    // This function returns the tracks.
    public List<Track> GetTracks () {
        return mTracks;
    }

    // This function returns the tracks accepted by the latest add.
    public List<Track> GetAddedTracks () {
        return mAddedTracks;
    }

    // This function returns the path of the list file.
    public string GetFilePath () {
        return mFilePath;
    }

    // This function sets the path of the list file.
    public void SetFilePath (string path) {
        mFilePath = path;
    }

    // This function appends the audio file to the tracks, and says whether it was accepted.
    public bool AddFile (string path) {
        return InsertFile (mTracks.Count, path);
    }

    // This function inserts the audio file into the tracks at index, and says whether it was accepted.
    public bool InsertFile (int index, string path) {
        string ext = Path.GetExtension (path).ToLowerInvariant ();
        if (!File.Exists (path) || Array.IndexOf (sExtensions, ext) < 0) {
            return false;
        }
        Track track = new Track (path);
        mTracks.Insert (index, track);
        mAddedTracks.Add (track);
        return true;
    }

    // This function adds the audio files of the folder in name order, and returns how many.
    public int AddFolder (string dir) {
        mAddedTracks.Clear ();
        string[] files = Directory.GetFiles (dir);
        Array.Sort (files, StringComparer.OrdinalIgnoreCase);
        foreach (string file in files) {
            AddFile (file);
        }
        return mAddedTracks.Count;
    }

    // This function reads the list file into the tracks.
    public bool Load (string path) {
        string[] lines;
        try {
            lines = File.ReadAllLines (path, Encoding.UTF8);
        }
        catch (Exception) {
            return false;
        }
        mFilePath = path;
        foreach (string line in lines) {
            if (line.Trim ().Length != 0) {
                mTracks.Add (new Track (line.Trim ()));
            }
        }
        return true;
    }

    // This function writes the tracks to the list file.
    public void Save (string path) {
        List<string> lines = new List<string> ();
        foreach (Track track in mTracks) {
            lines.Add (track.GetPath ());
        }
        File.WriteAllLines (path, lines.ToArray (), new UTF8Encoding (false));
        mFilePath = path;
    }
}

}
