using System;
using System.IO;

// One audio file of a play list, with the information read from its tags.

namespace App {

public class Track {
    string mPath = "";
    string mFileName = "";
    string mTitle = "";
    string mArtist = "";
    string mAlbum = "";
    string mGenre = "";
    string mYear = "";
    string mComment = "";
    string mTrackNumber = "";
    int mDuration;

    // This function makes the empty track.
    public Track () {
    }

    // This function makes the track of the file and reads its tags.
    public Track (string path) {
        mPath = path;
        mFileName = Path.GetFileName (path);
        try {
            using (TagLib.File file = TagLib.File.Create (path)) {
                TagLib.Tag tag = file.Tag;
                mTitle = tag.Title ?? "";
                mArtist = tag.JoinedPerformers ?? "";
                mAlbum = tag.Album ?? "";
                mGenre = tag.JoinedGenres ?? "";
                mYear = tag.Year == 0 ? "" : tag.Year.ToString ();
                mComment = tag.Comment ?? "";
                mTrackNumber = tag.Track == 0 ? "" : tag.Track.ToString ();
                mDuration = (int)file.Properties.Duration.TotalSeconds;
            }
        }
        catch (Exception) {
        }
    }

    // This function returns the full path of the file.
    public string GetPath () {
        return mPath;
    }

    // This function returns the name of the file.
    public string GetFileName () {
        return mFileName;
    }

    // This function returns the title.
    public string GetTitle () {
        return mTitle;
    }

    // This function returns the artist.
    public string GetArtist () {
        return mArtist;
    }

    // This function returns the album.
    public string GetAlbum () {
        return mAlbum;
    }

    // This function returns the genre.
    public string GetGenre () {
        return mGenre;
    }

    // This function returns the year.
    public string GetYear () {
        return mYear;
    }

    // This function returns the comment.
    public string GetComment () {
        return mComment;
    }

    // This function returns the track number.
    public string GetTrackNumber () {
        return mTrackNumber;
    }

    // This function returns the duration in whole seconds.
    public int GetDuration () {
        return mDuration;
    }
}

}
