// The speakers that a device entry plays on: both, or only the left or the right one of a device
// whose channels are split.

namespace App {

public enum ChannelMode {
    BOTH,
    LEFT,
    RIGHT
}

}
