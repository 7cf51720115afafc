using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

// A slider with a coloured track, moved with the mouse, the wheel and the keys. A vertical slider
// has its Minimum at the top. Every assignment of Value raises ValueChanged.

namespace VideoEditor {

public class ColorSlider : Control {
    const int ThumbLength = 10;

    int mMinimum;
    int mMaximum = 100;
    int mValue;
    uint mSmallChange = 1;
    uint mLargeChange = 5;
    Orientation mOrientation = Orientation.Horizontal;
    Size mBorderRoundRectSize = new Size (8, 8);
    Size mThumbRoundRectSize = new Size (8, 8);
    Color mElapsedInnerColor = Color.Gray;
    Color mElapsedOuterColor = Color.DarkGray;
    bool mDragging;

    public event EventHandler ValueChanged;

    public ColorSlider () {
        SetStyle (ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint
            | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
            | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
    }

    // The lowest value.
    public int Minimum {
        get { return mMinimum; }
        set {
            mMinimum = value;
            mValue = Math.Max (mValue, value);
            Invalidate ();
        }
    }

    // The highest value.
    public int Maximum {
        get { return mMaximum; }
        set {
            mMaximum = value;
            mValue = Math.Min (mValue, value);
            Invalidate ();
        }
    }

    // The value; one outside Minimum..Maximum throws.
    public int Value {
        get { return mValue; }
        set {
            if (value < mMinimum || value > mMaximum) {
                throw new ArgumentOutOfRangeException ("Value", value, "Value is outside Minimum..Maximum");
            }
            mValue = value;
            Invalidate ();
            if (ValueChanged != null) {
                ValueChanged (this, EventArgs.Empty);
            }
        }
    }

    // The step of the arrow keys and the mouse wheel.
    public uint SmallChange {
        get { return mSmallChange; }
        set { mSmallChange = value; }
    }

    // The step of the Page keys.
    public uint LargeChange {
        get { return mLargeChange; }
        set { mLargeChange = value; }
    }

    // Whether the slider lies across or stands up.
    public Orientation Orientation {
        get { return mOrientation; }
        set {
            mOrientation = value;
            Invalidate ();
        }
    }

    // The rounding of the track's corners.
    public Size BorderRoundRectSize {
        get { return mBorderRoundRectSize; }
        set {
            mBorderRoundRectSize = value;
            Invalidate ();
        }
    }

    // The rounding of the thumb's corners.
    public Size ThumbRoundRectSize {
        get { return mThumbRoundRectSize; }
        set {
            mThumbRoundRectSize = value;
            Invalidate ();
        }
    }

    // The colour of the middle of the elapsed part.
    public Color ElapsedInnerColor {
        get { return mElapsedInnerColor; }
        set {
            mElapsedInnerColor = value;
            Invalidate ();
        }
    }

    // The colour of the edge of the elapsed part.
    public Color ElapsedOuterColor {
        get { return mElapsedOuterColor; }
        set {
            mElapsedOuterColor = value;
            Invalidate ();
        }
    }

    // This function returns the length the thumb travels, in pixels.
    int GetTravel () {
        int length = mOrientation == Orientation.Vertical ? ClientSize.Height : ClientSize.Width;
        return Math.Max (1, length - ThumbLength);
    }

    // This function returns the offset of the thumb from the Minimum end, in pixels.
    int GetThumbOffset () {
        int range = Math.Max (1, mMaximum - mMinimum);
        return (int)((long)(mValue - mMinimum) * GetTravel () / range);
    }

    // This function sets the value nearest to the mouse point, and raises ValueChanged.
    void SetValueAt (Point point) {
        int offset = (mOrientation == Orientation.Vertical ? point.Y : point.X) - ThumbLength / 2;
        int range = mMaximum - mMinimum;
        int value = mMinimum + (int)Math.Round ((double)offset * range / GetTravel ());
        Value = Math.Max (mMinimum, Math.Min (mMaximum, value));
    }

    // This function moves the value by the step, within Minimum..Maximum.
    void Step (long step) {
        Value = (int)Math.Max (mMinimum, Math.Min (mMaximum, mValue + step));
    }

    // This function makes a rectangle with rounded corners.
    static GraphicsPath RoundRect (Rectangle rect, Size round) {
        GraphicsPath path = new GraphicsPath ();
        int w = Math.Max (1, Math.Min (round.Width, rect.Width));
        int h = Math.Max (1, Math.Min (round.Height, rect.Height));
        path.AddArc (rect.Left, rect.Top, w, h, 180, 90);
        path.AddArc (rect.Right - w, rect.Top, w, h, 270, 90);
        path.AddArc (rect.Right - w, rect.Bottom - h, w, h, 0, 90);
        path.AddArc (rect.Left, rect.Bottom - h, w, h, 90, 90);
        path.CloseFigure ();
        return path;
    }

    // This function paints the track, the elapsed part and the thumb.
    protected override void OnPaint (PaintEventArgs e) {
        base.OnPaint (e);
        Graphics g = e.Graphics;
        g.SmoothingMode = SmoothingMode.AntiAlias;
        bool vertical = mOrientation == Orientation.Vertical;
        int thickness = (vertical ? ClientSize.Width : ClientSize.Height) / 3;
        int middle = (vertical ? ClientSize.Width : ClientSize.Height) / 2;
        int offset = GetThumbOffset ();
        Rectangle track;
        Rectangle elapsed;
        Rectangle thumb;
        if (vertical) {
            track = new Rectangle (middle - thickness / 2, ThumbLength / 2, thickness, GetTravel ());
            elapsed = new Rectangle (track.X, track.Y, thickness, offset);
            thumb = new Rectangle (1, offset, ClientSize.Width - 3, ThumbLength);
        }
        else {
            track = new Rectangle (ThumbLength / 2, middle - thickness / 2, GetTravel (), thickness);
            elapsed = new Rectangle (track.X, track.Y, offset, thickness);
            thumb = new Rectangle (offset, 1, ThumbLength, ClientSize.Height - 3);
        }
        using (GraphicsPath path = RoundRect (track, mBorderRoundRectSize)) {
            g.FillPath (Brushes.WhiteSmoke, path);
            g.DrawPath (Pens.DimGray, path);
        }
        if (offset > 0) {
            using (SolidBrush outer = new SolidBrush (mElapsedOuterColor)) {
                g.FillRectangle (outer, elapsed);
            }
            using (Pen inner = new Pen (mElapsedInnerColor, Math.Max (1, thickness / 3))) {
                if (vertical) {
                    g.DrawLine (inner, middle, elapsed.Top, middle, elapsed.Bottom);
                }
                else {
                    g.DrawLine (inner, elapsed.Left, middle, elapsed.Right, middle);
                }
            }
        }
        using (GraphicsPath path = RoundRect (thumb, mThumbRoundRectSize)) {
            g.FillPath (Brushes.Gainsboro, path);
            g.DrawPath (Pens.DimGray, path);
        }
    }

    // This function moves the thumb to the clicked point and starts a drag.
    protected override void OnMouseDown (MouseEventArgs e) {
        base.OnMouseDown (e);
        if (e.Button == MouseButtons.Left) {
            Focus ();
            mDragging = true;
            SetValueAt (e.Location);
        }
    }

    // This function follows the mouse while the thumb is dragged.
    protected override void OnMouseMove (MouseEventArgs e) {
        base.OnMouseMove (e);
        if (mDragging) {
            SetValueAt (e.Location);
        }
    }

    // This function ends the drag.
    protected override void OnMouseUp (MouseEventArgs e) {
        base.OnMouseUp (e);
        mDragging = false;
    }

    // This function moves the thumb by SmallChange a notch of the wheel, towards Minimum when
    // turned up.
    protected override void OnMouseWheel (MouseEventArgs e) {
        base.OnMouseWheel (e);
        Step (e.Delta > 0 ? -(long)mSmallChange : mSmallChange);
    }

    // This function lets the arrow keys reach the slider.
    protected override bool IsInputKey (Keys keyData) {
        switch (keyData) {
        case Keys.Up:
        case Keys.Down:
        case Keys.Left:
        case Keys.Right:
            return true;
        }
        return base.IsInputKey (keyData);
    }

    // This function moves the thumb by SmallChange with the arrows and LargeChange with the Page
    // keys, towards Minimum with Up, Left and Page Up.
    protected override void OnKeyDown (KeyEventArgs e) {
        base.OnKeyDown (e);
        switch (e.KeyCode) {
        case Keys.Up:
        case Keys.Left:
            Step (-(long)mSmallChange);
            break;
        case Keys.Down:
        case Keys.Right:
            Step (mSmallChange);
            break;
        case Keys.PageUp:
            Step (-(long)mLargeChange);
            break;
        case Keys.PageDown:
            Step (mLargeChange);
            break;
        }
    }
}

}
