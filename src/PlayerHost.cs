using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

// The main window of the program. It owns the players, lists them with their device, state and
// track, and opens a player again when its row is double-clicked. Closing it saves every player
// and ends the program.

namespace App {

public class PlayerHost : Form {
    List<PlayerForm> mPlayers = new List<PlayerForm> ();
    ListView mListView = new ListView ();

    public PlayerHost () {
        Text = "Players";
        ClientSize = new Size (520, 120);
        mListView.Name = "listViewPlayers";
        mListView.Dock = DockStyle.Fill;
        mListView.View = View.Details;
        mListView.FullRowSelect = true;
        mListView.MultiSelect = false;
        mListView.Columns.Add ("Player", 100);
        mListView.Columns.Add ("Device", 160);
        mListView.Columns.Add ("State", 80);
        mListView.Columns.Add ("Track", 160);
        mListView.DoubleClick += new EventHandler (OnListDoubleClick);
        Controls.Add (mListView);
        for (int n = 1; n <= 2; n++) {
            PlayerForm player = new PlayerForm ("Player " + n, n, this);
            mPlayers.Add (player);
            ListViewItem item = new ListViewItem (new string[] { "Player " + n, "", "", "" });
            item.Tag = player;
            mListView.Items.Add (item);
        }
        Load += new EventHandler (OnHostLoad);
        FormClosing += new FormClosingEventHandler (OnHostClosing);
    }

    // This function opens every player when the main window is loaded.
    void OnHostLoad (object sender, EventArgs e) {
        foreach (PlayerForm player in mPlayers) {
            player.OpenPlayer ();
        }
    }

    // This function opens the player of the double-clicked row again.
    void OnListDoubleClick (object sender, EventArgs e) {
        if (mListView.SelectedItems.Count != 0) {
            ((PlayerForm)mListView.SelectedItems [0].Tag).OpenPlayer ();
        }
    }

    // This function saves every player when the main window closes.
    void OnHostClosing (object sender, FormClosingEventArgs e) {
        foreach (PlayerForm player in mPlayers) {
            player.SavePlayerSettings ();
        }
    }

    // This function returns the row of the player.
    ListViewItem FindRow (PlayerForm player) {
        return mListView.Items [mPlayers.IndexOf (player)];
    }

    // This function rewrites the device and state of the player's row.
    public void UpdatePlayer (PlayerForm player) {
        ListViewItem item = FindRow (player);
        AudioDevice device = player.GetDevice ();
        item.SubItems [1].Text = device == null ? "" : device.ToString ();
        item.SubItems [2].Text = player.IsPlaying () ? "Playing" : "Stopped";
    }

    // This function shows the player's track in its row.
    public void OnPlaybackStarted (PlayerForm player) {
        FindRow (player).SubItems [3].Text = player.GetCurrentTrack ().GetFileName ();
    }

    // This function clears the track of the player's row.
    public void OnPlaybackStopped (PlayerForm player) {
        FindRow (player).SubItems [3].Text = "";
    }
}

}
