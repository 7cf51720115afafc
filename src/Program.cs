using System;
using System.Windows.Forms;

// The start of the program: it runs the main window, which opens the players.

namespace App {

static class Program {
    // This function runs the main window until it is closed.
    [STAThread]
    static void Main () {
        Application.Run (new PlayerHost ());
    }
}

}
