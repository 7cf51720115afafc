using System.Drawing;
using System.Windows.Forms;

// The level meter of a player: one bar per channel, of up to 22 segments, on the control's back
// colour.

namespace LANTEVIO.Controls {

public class UserControlLevel : UserControl {
    const int Segments = 22;

    int mLevelChannel1;
    int mLevelChannel2;

    public UserControlLevel () {
        DoubleBuffered = true;
    }

    // The number of lit segments of the first channel's bar.
    public int LevelChannel1 {
        get { return mLevelChannel1; }
        set { mLevelChannel1 = value; }
    }

    // The number of lit segments of the second channel's bar.
    public int LevelChannel2 {
        get { return mLevelChannel2; }
        set { mLevelChannel2 = value; }
    }

    // This function paints both bars.
    protected override void OnPaint (PaintEventArgs e) {
        base.OnPaint (e);
        int height = (ClientSize.Height - 6) / 2;
        PaintBar (e.Graphics, 2, height, mLevelChannel1);
        PaintBar (e.Graphics, 4 + height, height, mLevelChannel2);
    }

    // This function paints the lit segments of one bar from the left.
    void PaintBar (Graphics g, int top, int height, int level) {
        float width = (ClientSize.Width - 4) / (float)Segments;
        for (int n = 0; n < level && n < Segments; n++) {
            Color color = n < 15 ? Color.LimeGreen : (n < 19 ? Color.Yellow : Color.Red);
            using (SolidBrush brush = new SolidBrush (color)) {
                g.FillRectangle (brush, 2 + n * width, top, width - 1, height);
            }
        }
    }
}

}
