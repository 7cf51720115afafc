/*
 * Exercises the Setup dialog of player 1: what it shows, how a slider move reaches the playing
 * stream, Reset, Apply and OK, the fade time range, and the ColorSlider control itself. Setup
 * opens the dialog through the tool strip button with a handler armed to run inside it, since the
 * click blocks until the dialog closes. Slider values are shown inverted from the stored band
 * values, so a band of 5 shows as -5 and a slider at -15 stores 15.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using App;
using VideoEditor;
using Xunit;

public class SetupTests : IDisposable {
    string mDir;
    PlayerHost mHost;
    PlayerForm mPlayer;

    public SetupTests () {
        mDir = Ui.NewDataFolder ();
        mPlayer = Ui.StartHost (out mHost) [0];
    }

    public void Dispose () {
        Ui.Close (mHost);
    }

    // Opens Setup as the tool strip does and runs the action in it.
    void Setup (Action<Form> action) {
        Ui.Open (Ui.Tool (mPlayer, "toolStripButtonSetup"), action);
    }

    static ColorSlider Slider (Form dialog, int n) {
        return Ui.Find<ColorSlider> (dialog, "colorSlider" + n);
    }

    // Returns the gain of the band on the playing stream.
    float Gain (int band) {
        // Looks up the band's effect handle in the player's effect chain, then reads the
        // parameters recorded for that handle on the playing stream; index 2 of them is the gain.
        IDictionary effects = Ui.Get<IDictionary> (Ui.Stream (Ui.Get<uint> (mPlayer, "mAudioPlayer")), "mEffects");
        uint[] chain = Ui.Get<uint[]> (Ui.Get<EffectChain> (mPlayer, "mEffects"), "mEffects");
        return ((float[])effects [chain [band]]) [2];
    }

    [Fact]
    public void SetupShowsThePlayersBandsFadesAndSchedule () {
        mPlayer.GetEqualizerValues () [0] = 5;
        mPlayer.SetFadeInTime (4f);
        mPlayer.SetFadeOutTime (7f);
        mPlayer.SetScheduled (true);
        string title = null;
        object[] shown = null;
        Setup (dialog => {
            title = dialog.Text;
            shown = new object[] { Slider (dialog, 1).Value, Ui.Find<NumericUpDown> (dialog, "numericUpDownTimeIN").Value,
                Ui.Find<NumericUpDown> (dialog, "numericUpDownTimeOUT").Value, Ui.Find<CheckBox> (dialog, "checkBoxPlayEvents").Checked };
            dialog.Close ();
        });
        Assert.Equal ("Player 1 Advanced Setup", title);
        // Band 0 at 5 shows on colorSlider1 as -5, and the fade times show as decimals.
        Assert.Equal (new object[] { -5, 4m, 7m, true }, shown);
    }

    [Fact]
    public void DraggingASliderUpBoostsThatBandOfThePlayingStream () {
        Ui.Drop (mPlayer, -1, Ui.Wav (mDir, "a.wav", 10));
        Ui.Find<Button> (mPlayer, "buttonPlay").PerformClick ();
        float gain = 0;
        Setup (dialog => {
            ColorSlider slider = Slider (dialog, 5);
            // Pressing at mid height and dragging to y 0, the top, takes the slider to its minimum
            // -15, which becomes band 4 at 15 and a gain of 15 on the stream.
            Ui.Call (slider, "OnMouseDown", new MouseEventArgs (MouseButtons.Left, 1, 9, slider.Height / 2, 0));
            Ui.Call (slider, "OnMouseMove", new MouseEventArgs (MouseButtons.Left, 0, 9, 0, 0));
            Ui.Call (slider, "OnMouseUp", new MouseEventArgs (MouseButtons.Left, 1, 9, 0, 0));
            gain = Gain (4);
            dialog.Close ();
        });
        Assert.Equal (15f, gain);
        Assert.Equal (15, mPlayer.GetEqualizerValues () [4]);
    }

    [Fact]
    public void ResetFlattensAllTenBands () {
        for (int n = 0; n < 10; n++) {
            // Bands run from -5 to 4 before Reset.
            mPlayer.GetEqualizerValues () [n] = n - 5;
        }
        Setup (dialog => {
            Ui.Press (dialog, "Reset");
            dialog.Close ();
        });
        Assert.Equal (new int[10], mPlayer.GetEqualizerValues ());
        // With only three values stored, Reset must still yield ten zero bands.
        mPlayer.SetEqualizerValues (new List<int> { 4, 4, 4 });
        Setup (dialog => {
            Ui.Press (dialog, "Reset");
            dialog.Close ();
        });
        Assert.Equal (new int[10], mPlayer.GetEqualizerValues ());
    }

    [Fact]
    public void ApplyAndOkStoreTheValuesAndSetupShowsThemAgain () {
        Ui.Drop (mPlayer, -1, Ui.Wav (mDir, "a.wav", 10));
        Ui.Find<Button> (mPlayer, "buttonPlay").PerformClick ();
        bool openAfterApply = false;
        Setup (dialog => {
            Ui.Find<NumericUpDown> (dialog, "numericUpDownTimeIN").Value = 8;
            Ui.Find<CheckBox> (dialog, "checkBoxPlayEvents").Checked = true;
            Ui.Press (dialog, "Apply");
            // Apply stores the values but leaves the dialog open.
            openAfterApply = dialog.Visible;
            Ui.Find<NumericUpDown> (dialog, "numericUpDownTimeOUT").Value = 9;
            Ui.Press (dialog, "OK");
        });
        Assert.True (openAfterApply);
        Assert.Equal (new[] { 8f, 9f }, new[] { mPlayer.GetFadeInTime (), mPlayer.GetFadeOutTime () });
        Assert.True (mPlayer.IsScheduled ());
        // Changed outside the dialog; closing the next dialog without OK must not write its shown
        // fade-in value back.
        mPlayer.SetFadeInTime (2f);
        decimal shown = 0;
        Setup (dialog => {
            shown = Ui.Find<NumericUpDown> (dialog, "numericUpDownTimeOUT").Value;
            dialog.Close ();
        });
        Assert.Equal (9m, shown);
        Assert.Equal (2f, mPlayer.GetFadeInTime ());
    }

    [Fact]
    public void FadeTimeOutsideOneToTwentyIsRefused () {
        decimal typed = 0;
        Setup (dialog => {
            NumericUpDown box = Ui.Find<NumericUpDown> (dialog, "numericUpDownTimeIN");
            // 25 lies above the 1 to 20 range; validating the typed text clamps it to 20.
            box.Text = "25";
            Ui.Call (box, "ValidateEditText");
            typed = box.Value;
            dialog.Close ();
        });
        Assert.Equal (20m, typed);
    }

    [Fact]
    public void SliderKeepsItsRangeRaisesOnEveryAssignmentAndHasMinimumAtTheTop () {
        ColorSlider slider = new ColorSlider ();
        slider.Orientation = Orientation.Vertical;
        slider.Size = new System.Drawing.Size (18, 56);
        slider.Maximum = 15;
        slider.Minimum = -15;
        int raised = 0;
        slider.ValueChanged += delegate { raised++; };
        slider.Value = 0;
        // Setting the same value again still raises ValueChanged.
        slider.Value = 0;
        Assert.Equal (2, raised);
        Assert.Throws<ArgumentOutOfRangeException> (() => slider.Value = 16);
        Assert.Throws<ArgumentOutOfRangeException> (() => slider.Value = -16);
        // y 0 is the top, giving the minimum -15; y 55 on a slider 56 high gives the maximum 15.
        Ui.Call (slider, "OnMouseDown", new MouseEventArgs (MouseButtons.Left, 1, 9, 0, 0));
        Assert.Equal (-15, slider.Value);
        Ui.Call (slider, "OnMouseMove", new MouseEventArgs (MouseButtons.Left, 0, 9, 55, 0));
        Assert.Equal (15, slider.Value);
        Ui.Call (slider, "OnKeyDown", new KeyEventArgs (Keys.PageUp));
        Ui.Call (slider, "OnKeyDown", new KeyEventArgs (Keys.Up));
        // From 15, PageUp then Up lower the value to 9, and one wheel notch up lowers it to 8.
        Assert.Equal (9, slider.Value);
        Ui.Call (slider, "OnMouseWheel", new MouseEventArgs (MouseButtons.None, 0, 9, 9, 120));
        Assert.Equal (8, slider.Value);
    }
}
