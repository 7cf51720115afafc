using System;
using System.Collections.Generic;
using System.IO;

// The scheduled inserts of all players, read from schedule.txt in the data folder: each line a
// time of day "HH:mm:ss", a space or tab, and an audio file's full path.

namespace App {

public class ScheduleService {
    static ScheduleService sInstance;
    List<KeyValuePair<TimeSpan, string>> mEvents = new List<KeyValuePair<TimeSpan, string>> ();
    DateTime mLastCheck = DateTime.Now;

    // This function reads the schedule file.
    ScheduleService () {
        string path = Path.Combine (FormatHelper.GetDataDirectory (), "schedule.txt");
        if (!File.Exists (path)) {
            return;
        }
        foreach (string text in File.ReadAllLines (path)) {
            string line = text.Trim ();
            int space = line.IndexOfAny (new char[] { ' ', '\t' });
            TimeSpan time;
            if (line.Length == 0 || line.StartsWith ("#") || space < 0) {
                continue;
            }
            if (TimeSpan.TryParseExact (line.Substring (0, space), "hh\\:mm\\:ss", null, out time)) {
                mEvents.Add (new KeyValuePair<TimeSpan, string> (time, line.Substring (space + 1).Trim ()));
            }
        }
    }

    // This function returns the one schedule that all players share.
    public static ScheduleService GetInstance () {
        if (sInstance == null) {
            sInstance = new ScheduleService ();
        }
        return sInstance;
    }

    // This function returns the files whose time of day has come since the previous call.
    public List<string> GetDueFiles (DateTime now) {
        List<string> files = new List<string> ();
        foreach (KeyValuePair<TimeSpan, string> entry in mEvents) {
            DateTime due = mLastCheck.Date + entry.Key;
            if (due <= mLastCheck) {
                due = due.AddDays (1);
            }
            if (due <= now) {
                files.Add (entry.Value);
            }
        }
        if (now > mLastCheck) {
            mLastCheck = now;
        }
        return files;
    }
}

}
