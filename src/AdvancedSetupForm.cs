/*
 * A dialog that edits a player's ten equalizer bands, fade-in and fade-out times and its scheduled
 * flag. The constructor copies the player's values into the controls. Each slider change is pushed
 * to its own band at once, while Apply and OK rewrite the whole band list and settings and then
 * call ApplyEqualizer. Every handler casts Owner to PlayerForm, so the form must be shown with
 * that player as its owner.
 */
namespace App
{
    using System;
    using System.Windows.Forms;
    using VideoEditor;

    public partial class AdvancedSetupForm : Form
    {
        /// <summary>
        /// Set while the constructor loads the controls, so slider changes it causes are not
        /// written back to the player.
        /// </summary>
        bool initializing;

        public AdvancedSetupForm(PlayerForm player)
        {
            initializing = true;
            InitializeComponent();
            try
            {
                // Sliders are loaded only when exactly ten bands are stored; otherwise they keep
                // their designer values.
                if ((player.GetEqualizerValues() != null) && (player.GetEqualizerValues().Count == 10))
                {
                    // Sliders show the negated stored value, so a stored 6 appears as -6, and
                    // Apply negates it back.
                    colorSlider1.Value = -player.GetEqualizerValues()[0];
                    colorSlider2.Value = -player.GetEqualizerValues()[1];
                    colorSlider3.Value = -player.GetEqualizerValues()[2];
                    colorSlider4.Value = -player.GetEqualizerValues()[3];
                    colorSlider5.Value = -player.GetEqualizerValues()[4];
                    colorSlider6.Value = -player.GetEqualizerValues()[5];
                    colorSlider7.Value = -player.GetEqualizerValues()[6];
                    colorSlider8.Value = -player.GetEqualizerValues()[7];
                    colorSlider9.Value = -player.GetEqualizerValues()[8];
                    colorSlider10.Value = -player.GetEqualizerValues()[9];
                }
                // Fade times are truncated to whole numbers here, so 2.7 shows as 2. If a value
                // lies outside the control's range, the setter throws and the remaining steps are
                // skipped.
                numericUpDownTimeIN.Value = (int)player.GetFadeInTime();
                numericUpDownTimeOUT.Value = (int)player.GetFadeOutTime();
                checkBoxPlayEvents.Checked = player.IsScheduled();
            }
            catch (Exception) { }
            // Reset even after a caught exception, so live band updates still work.
            initializing = false;
        }

        /// <summary>
        /// Clears the player's band list and refills it from the ten sliders in order, so the list
        /// afterwards holds exactly ten bands.
        /// </summary>
        void Apply()
        {
            PlayerForm player = (PlayerForm)Owner;
            player.GetEqualizerValues().Clear();
            player.GetEqualizerValues().Add(-colorSlider1.Value);
            player.GetEqualizerValues().Add(-colorSlider2.Value);
            player.GetEqualizerValues().Add(-colorSlider3.Value);
            player.GetEqualizerValues().Add(-colorSlider4.Value);
            player.GetEqualizerValues().Add(-colorSlider5.Value);
            player.GetEqualizerValues().Add(-colorSlider6.Value);
            player.GetEqualizerValues().Add(-colorSlider7.Value);
            player.GetEqualizerValues().Add(-colorSlider8.Value);
            player.GetEqualizerValues().Add(-colorSlider9.Value);
            player.GetEqualizerValues().Add(-colorSlider10.Value);
            // The decimal control values are widened to float for the player.
            player.SetFadeInTime((float)numericUpDownTimeIN.Value);
            player.SetFadeOutTime((float)numericUpDownTimeOUT.Value);
            player.SetScheduled(checkBoxPlayEvents.Checked);
        }
        /// <summary>
        /// Zeroes only the sliders here; the player's values change through EqualizerValueChanged
        /// or a later Apply.
        /// </summary>
        void ButtonResetClick(object sender, EventArgs e)
        {
            colorSlider1.Value = 0;
            colorSlider2.Value = 0;
            colorSlider3.Value = 0;
            colorSlider4.Value = 0;
            colorSlider5.Value = 0;
            colorSlider6.Value = 0;
            colorSlider7.Value = 0;
            colorSlider8.Value = 0;
            colorSlider9.Value = 0;
            colorSlider10.Value = 0;
        }

        void ButtonApplyClick(object sender, EventArgs e)
        {
            Apply();
            PlayerForm player = (PlayerForm)Owner;
            // Applies the whole equalizer after Apply has rewritten every band, and the dialog
            // stays open.
            player.ApplyEqualizer();
        }

        void ButtonOKClick(object sender, EventArgs e)
        {
            Apply();
            PlayerForm player = (PlayerForm)Owner;
            player.ApplyEqualizer();
            Close();
        }

        void FormSetupPlayerLoad(object sender, EventArgs e)
        {
            // With index 3 the title reads "Player 3 Advanced Setup"; Owner is already set when
            // Load runs.
            Text = String.Format("Player {0} Advanced Setup", ((PlayerForm)Owner).GetIndex());
        }

        private void EqualizerValueChanged(object sender, EventArgs e)
        {
            if (initializing) return;
            PlayerForm player = (PlayerForm)Owner;
            // A player holding fewer than ten bands gets the missing ones at 0, as the sliders
            // show them.
            while (player.GetEqualizerValues().Count < 10)
            {
                player.GetEqualizerValues().Add(0);
            }
            // Only the slider that raised the event matches, so one band is updated and applied.
            // For example, colorSlider4 at -3 stores 3 at index 3 and calls ApplyEqualizerBand(3).
            if (sender == colorSlider1) 
            {
                player.GetEqualizerValues()[0] = -colorSlider1.Value;
                player.ApplyEqualizerBand(0);
            }
            if (sender == colorSlider2) 
            {
                player.GetEqualizerValues()[1] = -colorSlider2.Value;
                player.ApplyEqualizerBand(1);
            }
            if (sender == colorSlider3)
            {
                player.GetEqualizerValues()[2] = -colorSlider3.Value;
                player.ApplyEqualizerBand(2);
            }
            if (sender == colorSlider4) 
            {
                player.GetEqualizerValues()[3] = -colorSlider4.Value;
                player.ApplyEqualizerBand(3);
            }
            if (sender == colorSlider5) 
            {
                player.GetEqualizerValues()[4] = -colorSlider5.Value;
                player.ApplyEqualizerBand(4);
            }
            if (sender == colorSlider6) 
            {
                player.GetEqualizerValues()[5] = -colorSlider6.Value;
                player.ApplyEqualizerBand(5);
            }
            if (sender == colorSlider7) 
            {
                player.GetEqualizerValues()[6] = -colorSlider7.Value;
                player.ApplyEqualizerBand(6);
            }
            if (sender == colorSlider8) 
            {
                player.GetEqualizerValues()[7] = -colorSlider8.Value;
                player.ApplyEqualizerBand(7);
            }
            if (sender == colorSlider9) 
            {
                player.GetEqualizerValues()[8] = -colorSlider9.Value;
                player.ApplyEqualizerBand(8);
            }
            if (sender == colorSlider10) 
            {
                player.GetEqualizerValues()[9] = -colorSlider10.Value;
                player.ApplyEqualizerBand(9);
            }
        }
    }
}
