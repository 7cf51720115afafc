/*
 * Drives the main window through its list of players, whose rows show each player's device, state
 * and track in sub-items 1 to 3, while the players themselves are worked through their own buttons
 * and Close.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using App;
using Xunit;

public class HostTests {
    // The main window opens both players and its rows follow their device, state and track;
    // a closed player hides and its row's double-click opens it again.
    [Fact]
    public void HostOpensPlayersAndItsRowsFollowThem () {
        string dir = Ui.NewDataFolder ();
        PlayerHost host;
        List<PlayerForm> players = Ui.StartHost (out host);
        try {
            ListView rows = Ui.Find<ListView> (host, "listViewPlayers");
            Assert.Equal (new[] { "Player 1", "Player 2" }, new[] { players [0].Text, players [1].Text });
            Assert.True (players [0].Visible && players [1].Visible);
            // A fresh player's row names its device, here the "No sound" device that NativeAudio
            // always lists first.
            Assert.Equal ("No sound", rows.Items [1].SubItems [1].Text);
            Assert.Equal ("Stopped", rows.Items [0].SubItems [2].Text);

            Ui.Drop (players [0], -1, Ui.Wav (dir, "one.wav", 5));
            Ui.Find<Button> (players [0], "buttonPlay").PerformClick ();
            Assert.Equal ("Playing", rows.Items [0].SubItems [2].Text);
            Assert.Equal ("one.wav", rows.Items [0].SubItems [3].Text);
            Ui.Find<Button> (players [0], "buttonStop").PerformClick ();
            Assert.Equal ("Stopped", rows.Items [0].SubItems [2].Text);
            // Stopping clears the track column as well as the state.
            Assert.Equal ("", rows.Items [0].SubItems [3].Text);

            // Close only hides the player, so the same form can be shown again from its row.
            players [1].Close ();
            Assert.False (players [1].Visible);
            rows.Items [1].Selected = true;
            Ui.Call (host, "OnListDoubleClick", rows, null);
            Assert.True (players [1].Visible);
        }
        finally {
            // Closing the host in finally keeps a failed assert from leaving its windows open.
            Ui.Close (host);
        }
    }
}
