/*
 * Shows a borderless, topmost popup at the bottom-right of the primary screen's working area,
 * drawn from a background bitmap, an optional close bitmap and title and content text. Show stores
 * the text and three phase lengths in milliseconds, sets opacity to zero and starts a 50 ms timer.
 * Each tick adds to elapsed and moves the state from Appearing through Visible to Disappearing,
 * fading opacity in and out. HidePopup, reached at the end of the fade or by a click on the close
 * bitmap, stops the timer and hides the form. SetBackgroundBitmap must come before Show, since
 * Show places the form by its current size.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GalsaRel.Utils.Winform.Controls
{
    //a skinned popup near the tray: it shows, stays, then hides
    public class TaskbarNotifier : Form
    {
        /// <summary>
        /// Hidden is the state before the first Show and after HidePopup; the tick switch has no
        /// case for it, so a stray tick only adds to elapsed.
        /// </summary>
        private enum PopupState { Hidden, Appearing, Visible, Disappearing }

        /// <summary>
        /// Tick length in milliseconds, added to elapsed on each tick, so a phase lasts its delay
        /// rounded up to whole ticks: a delayShowing of 120 takes three ticks (50, 100, 150).
        /// </summary>
        private const int TimerInterval = 50;

        private Bitmap closeBitmap;
        private Point closeLocation;
        private string titleText = "";
        private string contentText = "";
        private PopupState state = PopupState.Hidden;
        /// <summary>
        /// Milliseconds since the current phase began; Show and NextState reset it, so each delay
        /// counts from the start of its own phase.
        /// </summary>
        private int elapsed;
        private int delayShowing;
        private int delayStaying;
        private int delayHiding;
        private Timer timer;

        public Rectangle TitleRectangle { get; set; }
        public Rectangle ContentRectangle { get; set; }
        public Color NormalContentColor { get; set; }

        public TaskbarNotifier()
        {
            this.FormBorderStyle = FormBorderStyle.None;
            this.StartPosition = FormStartPosition.Manual;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.NormalContentColor = Color.Black;
            this.timer = new Timer();
            this.timer.Interval = TimerInterval;
            this.timer.Tick += new EventHandler(this.timer_Tick);
        }

        /// <summary>
        /// True lets Show display the popup without taking focus from the window the user is
        /// working in.
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        public void SetBackgroundBitmap(Image image, Color transparencyColor)
        {
            this.BackgroundImage = image;
            // The form takes the image's size, so TitleRectangle, ContentRectangle and the close
            // position are in the image's pixel coordinates; pixels of transparencyColor become
            // see-through.
            this.ClientSize = image.Size;
            this.TransparencyKey = transparencyColor;
        }

        public void SetCloseBitmap(Image image, Color transparencyColor, Point position)
        {
            // The copy is the one made transparent, so the caller's image is left as it was.
            closeBitmap = new Bitmap(image);
            closeBitmap.MakeTransparent(transparencyColor);
            closeLocation = position;
        }

        public void Show(string title, string content, int delayShowing, int delayStaying, int delayHiding)
        {
            titleText = title;
            contentText = content;
            this.delayShowing = delayShowing;
            this.delayStaying = delayStaying;
            this.delayHiding = delayHiding;

            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            // The working area excludes the taskbar; the current Width and Height are used, so the
            // background bitmap must already be set.
            this.Location = new Point(area.Right - this.Width, area.Bottom - this.Height);
            state = PopupState.Appearing;
            elapsed = 0;
            // Starting at zero opacity keeps the form from flashing fully drawn before the first
            // tick; calling Show while the popup is up restarts the fade-in from zero with the new
            // text.
            this.Opacity = 0;
            base.Show();
            // Repaints with the new title and content even when the form was already visible.
            this.Invalidate();
            timer.Start();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            elapsed += TimerInterval;
            switch (state)
            {
                case PopupState.Appearing:
                    // Math.Max(1, ...) keeps a zero delay from dividing by zero; with delayShowing
                    // 500 the opacity goes 0.1, 0.2, and so on, reaching 1.0 on the tenth tick,
                    // which also moves to Visible.
                    this.Opacity = Math.Min(1.0, (double)elapsed / Math.Max(1, delayShowing));
                    if (elapsed >= delayShowing)
                    {
                        NextState(PopupState.Visible);
                    }
                    break;
                case PopupState.Visible:
                    if (elapsed >= delayStaying)
                    {
                        NextState(PopupState.Disappearing);
                    }
                    break;
                case PopupState.Disappearing:
                    // Mirror of the fade-in: with delayHiding 200, the ticks give 0.75, 0.5, 0.25
                    // and 0.0, and the fourth tick hides the form.
                    this.Opacity = Math.Max(0.0, 1.0 - (double)elapsed / Math.Max(1, delayHiding));
                    if (elapsed >= delayHiding)
                    {
                        HidePopup();
                    }
                    break;
            }
        }

        private void NextState(PopupState next)
        {
            state = next;
            elapsed = 0;
        }

        private Rectangle CloseRectangle
        {
            // Empty when no close bitmap is set, so OnMouseUp's Contains check is false and clicks
            // never hide the popup.
            get { return closeBitmap == null ? Rectangle.Empty : new Rectangle(closeLocation, closeBitmap.Size); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (closeBitmap != null)
            {
                e.Graphics.DrawImage(closeBitmap, CloseRectangle);
            }
            TextFormatFlags flags = TextFormatFlags.WordBreak | TextFormatFlags.EndEllipsis;
            // A bold copy of the form's font, disposed after each paint.
            using (Font titleFont = new Font(this.Font, FontStyle.Bold))
            {
                TextRenderer.DrawText(e.Graphics, titleText, titleFont, TitleRectangle, Color.Black, flags);
            }
            // Content is centred both ways in NormalContentColor, while the title keeps the
            // default top-left alignment; both wrap and end in an ellipsis when they overflow
            // their rectangle.
            TextRenderer.DrawText(e.Graphics, contentText, this.Font, ContentRectangle, NormalContentColor, flags | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (CloseRectangle.Contains(e.Location))
            {
                HidePopup();
            }
        }

        //hide rather than close, so the popup can be shown again
        private void HidePopup()
        {
            // Stopping the timer ends the fade cycle; the next Show resets state and elapsed and
            // starts it again.
            timer.Stop();
            state = PopupState.Hidden;
            Hide();
        }
    }
}
