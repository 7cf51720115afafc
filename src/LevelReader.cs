// Holds the stream whose levels the player's meter shows.

namespace App {

public class LevelReader {
    uint mHandle;

    // This function starts metering the stream.
    public void Start (uint handle) {
        mHandle = handle;
    }

    // This function stops metering.
    public void Reset () {
        mHandle = 0;
    }
}

}
