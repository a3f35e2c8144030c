namespace Concerto
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Windows.Forms;

    /// <summary>
    /// Represents the AudioSlider class
    /// </summary>
    public class AudioSlider : UserControl
    {
        #region Fields

        /// <summary>
        /// Min value
        /// </summary>
        private int _minValue;

        /// <summary>
        /// Max value
        /// </summary>
        private int _maxValue = 100;

        /// <summary>
        /// Current slider value
        /// </summary>
        private int _value;

        /// <summary>
        /// tick frequency. Default is 5
        /// </summary>
        private int _tickFrequency = 5;

        /// <summary>
        /// Small change value. Default is 1
        /// </summary>
        private int _smallChange = 1;

        /// <summary>
        /// Tick style
        /// </summary>
        private int _tickStyle;

        /// <summary>
        /// Tick color
        /// </summary>
        private Color _tickColor = Color.Black;

        /// <summary>
        /// Drag mode is disabled by default
        /// </summary>
        private bool _dragModeEnabled = false;

        /// <summary>
        /// Start location before the knob is dragged
        /// </summary>
        private Point _startDragPoint;

        /// <summary>
        /// Sliders controls.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Slider button.
        /// </summary>
        private PictureBox sliderBtn;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the AudioSlider class
        /// </summary>
        public AudioSlider()
        {
            InitializeComponent();
            // This needs sliderBtn from InitializeComponent. With the default 40x120 size the knob
            // goes to Left 10 and, for value 0, to Top 90.
            rearrangeLayout();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Rearrange the controls layout
        /// </summary>
        public void rearrangeLayout()
        {
            this.sliderBtn.Left = (this.Width / 2) - (this.sliderBtn.Width / 2);
            this.MoveSlider();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the minimum value to assign to the slider.
        /// </summary>
        [
        Bindable(true),
        Category("Behavior"),
        DefaultValue(0),
        System.ComponentModel.Description("The minimum value of the slider")
        ]
        public int Minimum
        {
            set
            {
                this._minValue = value;

                // _minValue is set first so that the bounds check in Value sees the new minimum.
                // Going through Value also repositions the knob.
                if (_value < _minValue)
                {
                    Value = _minValue;
                }
                else
                {
                    this.MoveSlider();
                    this.Invalidate();
                }
            }

            get
            {
                return this._minValue;
            }
        }

        /// <summary>
        /// Gets or sets a value representing the position of the slider.
        /// </summary>
        [
        Bindable(true),
        Category("Behavior"),
        DefaultValue(0),
        System.ComponentModel.Description("The value of the slider")
        ]
        public int Value
        {
            set
            {
                // An out-of-range value shows a message and leaves the value unchanged. An equal
                // value skips repositioning.
                if (value < _minValue || value > _maxValue)
                {
                    MessageBox.Show("Value out of bounds");
                }
                else
                {
                    if (value != _value)
                    {
                        _value = value;
                        this.MoveSlider();
                    }
                }
            }

            get
            {
                return _value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the maximum value that can be assigned to the slider.
        /// </summary>
        [
        Bindable(true),
        Category("Behavior"),
        DefaultValue(100),
        System.ComponentModel.Description("The maximum value of the slider")
        ]
        public int Maximum
        {
            set
            {
                this._maxValue = value;

                // Same order as Minimum: the field is updated first so the clamp through Value
                // passes the bounds check.
                if (_value > _maxValue)
                {
                    Value = _maxValue;
                }
                else
                {
                    this.MoveSlider();
                    this.Invalidate();
                }
            }

            get
            {
                return this._maxValue;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the number of positions between tick marks.
        /// </summary>
        [
        Bindable(true),
        Category("Appearance"),
        DefaultValue(5),
        System.ComponentModel.Description("The number of positions between tick marks")
        ]
        public int TickFrequency
        {
            set
            {
                this._tickFrequency = value;
                this.Invalidate();
            }

            get
            {
                return this._tickFrequency;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the number of positions the slider moves in response to keyboard input.
        /// </summary>
        [
        Bindable(true),
        Category("Appearance"),
        DefaultValue(1),
        System.ComponentModel.Description("The number of positions the slider moves in response to keyboard input")
        ]
        public int SmallChange
        {
            set
            {
                this._smallChange = value;
                this.Invalidate();
            }

            get
            {
                return this._smallChange;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the color of the tick marks.
        /// </summary>
        [
        Bindable(true),
        Category("Appearance"),
        DefaultValue(typeof(Color), "System.Drawing.Color.Black"),
        System.ComponentModel.Description("The of the tick marks")
        ]
        public Color TickColor
        {
            set
            {
                this._tickColor = value;
                this.Invalidate();
            }

            get
            {
                return this._tickColor;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the style of tick marks.
        /// </summary>
        [
        Bindable(true),
        Category("Appearance"),
        DefaultValue(0),
        System.ComponentModel.Description("The style of tick marks")
        ]
        public int TickStyle
        {
            set
            {
                this._tickStyle = value;
                this.Invalidate();
            }

            get
            {
                return this._tickStyle;
            }
        }

        /// <summary>
        ///    Raises the slider's value change event.
        /// </summary>
        [Category("Action"),
        Description("Occurs when the slider is moved")]
        public event EventHandler ValueChanged;

        #endregion

        #region Protected methods

        /// <summary>
        /// Fires when the control layout is changed
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // Re-centre the knob and recompute Top from Value, since the travel length has
            // changed.
            this.sliderBtn.Left = (this.Width / 2) - (this.sliderBtn.Width / 2);
            this.MoveSlider();
            this.Invalidate();
        }

        /// <summary>
        /// Fires when the control is painted
        /// </summary>
        /// <param name="e">Inclues the event arguments and the grapgics context.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.Clear(this.BackColor);
            Pen tickPen = new Pen(_tickColor, 1.0f);
            Pen tickPenBold = new Pen(_tickColor, 2.0f);

            // Draw the line in the middle
            e.Graphics.FillRectangle(
                tickPen.Brush,
                (this.Width / 2) - 1,
                this.sliderBtn.Height / 2, 2,
                this.Height - this.sliderBtn.Height);

            // Pixels between ticks, where the inner division is integer. With Height 120, knob 30,
            // range 0..100 and frequency 5 this is 90 / 20 = 4.5. TickFrequency must not be zero.
            float difference = 1.0f * (this.Height - this.sliderBtn.Height) / ((_maxValue - _minValue) / _tickFrequency);

            // Starting at the knob's half height lines the first tick up with the knob centre at
            // the top. The last tick, at 15 + 90 = 105, matches it at the bottom.
            float offset = this.sliderBtn.Height / 2;

            // ticks + 1 marks are drawn, both ends included.
            int ticks = (_maxValue - _minValue) / _tickFrequency;

            for (int tick = 0; tick <= ticks; tick++)
            {
                float pos = offset + (difference * tick);
                if (_tickStyle == 1)
                {
                    // In the tapered style the length shrinks linearly from 13 px at the top tick
                    // to 5 px at the bottom. Tick 10 of 20 gets 9 px.
                    float xtension = 8.0f * (ticks - tick) / ticks + 5.0f;

                    // Every fifth tick, counted from the top, is bold and one pixel longer, and
                    // starts 4 px from the centre instead of 5.
                    if (tick % 5 == 0)
                    {
                        xtension += 1.0f;
                        e.Graphics.DrawLine(tickPenBold, 1.0f * (this.Width / 2) - 4.0f - xtension, pos, 1.0f * (this.Width / 2) - 4.0f, pos);
                        e.Graphics.DrawLine(tickPenBold, 1.0f * (this.Width / 2) + 4.0f, pos, 1.0f * (this.Width / 2) + 4.0f + xtension, pos);
                    }
                    else
                    {
                        e.Graphics.DrawLine(tickPen, 1.0f * (this.Width / 2) - 5.0f - xtension, pos, 1.0f * (this.Width / 2) - 5.0f, pos);
                        e.Graphics.DrawLine(tickPen, 1.0f * (this.Width / 2) + 5.0f, pos, 1.0f * (this.Width / 2) + 5.0f + xtension, pos);
                    }
                }
                else
                {
                    // Bold ticks reach 2 px from the edges and normal ones 6 px. Both leave a 10
                    // px gap around the centre line.
                    if (tick % 5 == 0)
                    {
                        e.Graphics.DrawLine(tickPenBold, 2.0f, pos, 1.0f * (this.Width / 2) - 5.0f, pos);
                        e.Graphics.DrawLine(tickPenBold, 1.0f * (this.Width / 2) + 5.0f, pos, this.Width - 2.0f, pos);
                    }
                    else
                    {
                        e.Graphics.DrawLine(tickPen, 6.0f, pos, 1.0f * (this.Width / 2) - 5.0f, pos);
                        e.Graphics.DrawLine(tickPen, 1.0f * (this.Width / 2) + 5.0f, pos, this.Width - 6.0f, pos);
                    }
                }
            }
            tickPen.Dispose();
            tickPenBold.Dispose();
        }

        #endregion

        #region Events

        /// <summary>
        /// Fires when the slider button is clicked and pressed with the mouse
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        private void sliderBtn_MouseDown(object sender, MouseEventArgs e)
        {
            _dragModeEnabled = true;
            // Store the grip point in knob coordinates as the reference for the drag.
            _startDragPoint.X = e.X;
            _startDragPoint.Y = e.Y;
            // The pressed image is shown for as long as the drag lasts.
            this.sliderBtn.Image.Dispose();
            this.sliderBtn.Image = global::AudioSlider.Properties.Resources.slider_button_r;
        }

        /// <summary>
        /// Fires when the mouse button is pressed and is dragging the slider button
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        private void sliderBtn_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_dragModeEnabled)
            {
                return;
            }

            // e.Y is relative to the knob, which moves by each step. After a step the grip point
            // from MouseDown is again under the cursor, so it stays the reference and is never
            // updated.
            int change = e.Y - _startDragPoint.Y;

            // Horizontal-only moves are ignored so they raise no ValueChanged.
            if (change == 0)
            {
                return;
            }

            MoveSlider(change);
        }

        /// <summary>
        /// The mouse button is lifted up releasing the knob.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        private void sliderBtn_MouseUp(object sender, MouseEventArgs e)
        {
            _dragModeEnabled = false;
            // Restore the idle image and end the drag.
            this.sliderBtn.Image.Dispose();
            this.sliderBtn.Image = global::AudioSlider.Properties.Resources.slider_button_g;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Change the position of the slider button when dragging with the mouse
        /// </summary>
        /// <param name="delta">Movement delta.</param>
        private void MoveSlider(int delta)
        {
            // Clamp Top to 0..Height - knob height so the knob never leaves the control. Each
            // bound is checked only in the direction of travel.
            if (delta < 0 && this.sliderBtn.Top + delta <= 0)
            {
                this.sliderBtn.Top = 0;
            }
            else if (delta > 0 && this.sliderBtn.Top + this.sliderBtn.Height + delta >= this.Height)
            {
                this.sliderBtn.Top = this.Height - this.sliderBtn.Height;
            }
            else
            {
                this.sliderBtn.Top += delta;
            }

            CalculateSliderValue();
        }

        /// <summary>
        /// Set the slider button to the position indicated by the Value property
        /// </summary>
        private void MoveSlider()
        {
            int span = _maxValue - _minValue;

            float percentPos = (float)(_value - _minValue) / span;

            // The minimum sits at the bottom. With Height 120, knob 30, range 0..100 and value 25,
            // the travel is 90 and Top = 90 - (int)22.5 = 68.
            this.sliderBtn.Location = new Point(
                this.sliderBtn.Location.X,
                this.Height - this.sliderBtn.Height - (int)(percentPos * (this.Height - this.sliderBtn.Height)));
        }

        /// <summary>
        /// Calculates the value from the knob position.
        /// </summary>
        private void CalculateSliderValue()
        {
            int travel = this.Height - this.sliderBtn.Height;

            // Inverse of MoveSlider(): Top 68 of 90 px travel with span 100 gives 75.56, and
            // Convert.ToInt32 rounds that to 76 instead of truncating.
            int deltaValue = Convert.ToInt32((float)this.sliderBtn.Top / travel * (_maxValue - _minValue));

            // The value counts down from max as the knob moves down. The example above reads back
            // 100 - 76 = 24.
            this._value = _maxValue - deltaValue;

            // The field is written directly, skipping the Value bounds check. The event is raised
            // on every drag step whether or not the number changed. Only this path raises
            // ValueChanged; setting Value, Minimum or Maximum does not.
            if (ValueChanged != null)
            {
                this.ValueChanged.Invoke(this, new EventArgs());
            }
        }

        #endregion

        #region Windows controls code

        /// <summary>
        /// Release the resources
        /// </summary>
        /// <param name="disposing">Release or not.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Initialize the controls
        /// </summary>
        private void InitializeComponent()
        {
            this.sliderBtn = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.sliderBtn)).BeginInit();
            this.SuspendLayout();
            //
            // sliderBtn
            //
            this.sliderBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left)));
            this.sliderBtn.Image = global::AudioSlider.Properties.Resources.slider_button_g;
            this.sliderBtn.Location = new System.Drawing.Point(0, 0);
            this.sliderBtn.Name = "sliderBtn";
            this.sliderBtn.Size = new System.Drawing.Size(20, 30);
            this.sliderBtn.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.sliderBtn.TabIndex = 0;
            this.sliderBtn.TabStop = false;
            this.sliderBtn.MouseMove += new System.Windows.Forms.MouseEventHandler(this.sliderBtn_MouseMove);
            this.sliderBtn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.sliderBtn_MouseDown);
            this.sliderBtn.MouseUp += new System.Windows.Forms.MouseEventHandler(this.sliderBtn_MouseUp);
            //
            // AudioSlider
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.sliderBtn);
            this.Name = "AudioSlider";
            this.Size = new System.Drawing.Size(40, 120);
            ((System.ComponentModel.ISupportInitialize)(this.sliderBtn)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
