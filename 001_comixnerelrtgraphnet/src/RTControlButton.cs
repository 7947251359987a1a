using System;
using System.Drawing;
using System.Windows.Forms;
using com.ixnerel.chart2dnet;

namespace com.ixnerel.rtgraphnet {

	/// <summary>
	/// Button with separate appearance for its checked and unchecked states.
	/// </summary>
	public class RTControlButton : Button {
    /// <summary>The button subtype RTFormControlGrid treats as a radio button: mouse presses leave it alone
    /// and the grid checks it and unchecks the others in code.</summary>
    public const int RT_RADIO_BUTTON = 2;

    /// <summary>
    /// Checked state is tracked here, apart from any Button state. A Transparent checked colour or
    /// an empty checked text means the value is taken from its unchecked counterpart when first
    /// needed.
    /// </summary>
    internal bool buttonChecked=false;
    internal bool paintFlag=false;

    // color and text when button is checked
    internal Color buttonCheckedColor=Color.Transparent;
    internal Color buttonCheckedTextColor=Color.Transparent;
    internal String buttonCheckedText="";

    // color and text when button is not checked
    internal Color buttonUncheckedColor=Color.LightGray;
    internal Color buttonUncheckedTextColor=Color.Black;
    internal String buttonUncheckedText="A";
    /// <summary>
    /// InitDefaults replaces this initial font with the control's Font, so ButtonFont starts out
    /// equal to Font.
    /// </summary>
    internal Font buttonFont = GraphObj.GetDefaultChartFont();

    internal int buttonSubtype = 1;

    /// <summary>
    /// Install event handlers
    /// </summary>
    void InstallEventHandles() {
      Click += new EventHandler(button_Click);
      MouseDown +=new MouseEventHandler(button_MouseDown);
      MouseUp +=new MouseEventHandler(button_MouseUp);
    }

		/// <summary>
		/// Error checking routine
		/// </summary>
		/// <param name="nerror">error number</param>
		/// <returns>0=no error, 1=has error</returns>
		public int ErrorCheck(int nerror)
		{
			int terror = 0;
			return terror;
		}

    void InitDefaults() {
      InstallEventHandles();
      buttonFont = this.Font;
    }

    /// <summary>
    /// Copies all parameters from the source object onto this object
    /// </summary>
    /// <param name="source">source object to copy</param>
    public void Copy(RTControlButton source) {
      if (source != null) {
        buttonChecked = source.buttonChecked;

        buttonCheckedColor = source.buttonCheckedColor;
        buttonCheckedTextColor = source.buttonCheckedTextColor;
        buttonCheckedText = source.buttonCheckedText;

        buttonUncheckedColor = source.buttonUncheckedColor;
        buttonUncheckedTextColor = source.buttonUncheckedTextColor;
        buttonUncheckedText = source.buttonUncheckedText;
        // The font is cloned so the two buttons never share one Font instance. A null source font
        // throws here. The subtype is not copied, and the control's own Font is not updated.
        buttonFont = (Font) source.buttonFont.Clone();
      }
    }


    /// <summary>
    /// Creates an RTControlButton object with default attributes.
    /// </summary>
		public RTControlButton() {
      InitDefaults();
    }

    /// <summary>
    /// Creates an RTControlButton object with a specified button type.
    /// </summary>
    /// <param name="buttontype">
    /// type of button
    /// </param>
    public RTControlButton(int buttontype) {
      // The subtype is read on each mouse event, so a later change through ButtonSubtype also
      // takes effect.
      buttonSubtype = buttontype;
      InitDefaults();
    }

    /// <summary>
    /// Text colour and caption are set from the checked state on every paint, so values assigned to
    /// ForeColor or Text elsewhere are overwritten. BackColor is set only by CheckButton and
    /// UncheckButton.
    /// </summary>
    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e) {
      if (buttonChecked) {
        ForeColor=buttonCheckedTextColor;
        Text=buttonCheckedText;
      } else {
        ForeColor=buttonUncheckedTextColor;
        Text=buttonUncheckedText;
      }
        base.OnPaint(e);
    }

    protected void CFPaint() {
      if (buttonChecked) {
        BackColor=buttonCheckedColor;
        ForeColor=buttonCheckedTextColor;
        Text=buttonCheckedText;
      } else {
        BackColor=buttonUncheckedColor;
        ForeColor=buttonUncheckedTextColor;
        Text=buttonUncheckedText;
      }
    }

    // checks the button using the specified attributes

    /// <summary>
    /// Set this button to the checked state.  The checked appearance of the button is
    /// determined by the ButtonCheckedColor, ButtonCheckedTextColor, and ButtonCheckedText
    /// properties.
    /// </summary>
    /// <param name="redraw">specify true to redraw the button, false to defer drawing of the button</param>
    public void CheckButton(bool redraw) {
      buttonChecked=true;
      // Missing checked values are filled in and stored for good. After this, changes to the
      // unchecked values no longer carry over to the checked ones.
      if (buttonCheckedColor == Color.Transparent)
        buttonCheckedColor = RT3DFrame.CalcShadowColor(buttonUncheckedColor);
      if (buttonCheckedTextColor == Color.Transparent)
        buttonCheckedTextColor = buttonUncheckedTextColor;
      if (buttonCheckedText.Length == 0)
        buttonCheckedText = buttonUncheckedText;
      this.BackColor=buttonCheckedColor;
      if (redraw)
        this.Invalidate();
    }

    /// <summary>
    /// Set this button to the unchecked state.  The unchecked appearance of the button is
    /// determined by the ButtonUncheckedColor, ButtonUncheckedTextColor, and ButtonUncheckedText
    /// properties.
    /// </summary>
    /// <param name="redraw">specify true to redraw the button, false to defer drawing of the button</param>
    public void UncheckButton(bool redraw) {
      buttonChecked=false;
      // Transparent colours and empty text are skipped, which leaves the control's current values
      // in place.
      if (buttonUncheckedColor != Color.Transparent)
        this.BackColor = buttonUncheckedColor;
      if (buttonUncheckedTextColor != Color.Transparent)
        this.ForeColor = buttonUncheckedTextColor;
      if (buttonUncheckedText.Length > 0)
        this.Text = buttonUncheckedText;
      if (redraw)
        this.Invalidate();
    }

		private void button_Click(object sender, System.EventArgs e)
		{
			switch(buttonSubtype) {
				case 0:
					break;
				case 1:
					break;
				case 2:
					break;
			}
		}
		private void button_MouseDown(object sender, MouseEventArgs e) {
			switch(buttonSubtype) {
				// Subtype 0 toggles on each press.
				case 0:
          if (buttonChecked == false)
						CheckButton(true);
					else
						UncheckButton(true);
					break;
				// Subtype 1 is momentary: it is checked while pressed and unchecked on mouse-up.
				// The first uncheck has no redraw, because CheckButton redraws straight after.
				case 1:
          if (buttonChecked == true) UncheckButton(false);
					CheckButton(true);
					break;
				// Subtype 2 ignores mouse presses. The checked state changes only through code.
				case 2:
					break;
			}
		}

		private void button_MouseUp(object sender, MouseEventArgs e) {
			switch(buttonSubtype) {
				case 0:
					break;
				case 1:
          UncheckButton(true);
					break;
				case 2:
					break;
			}
		}

    /// <summary>
    /// Indicates whether or not this button is checked or not.
    /// </summary>
    public bool ButtonChecked {
      set {
        if (value) CheckButton(true);
        else UncheckButton(true);
      }
      get { return buttonChecked; }
    }

    /// <summary>
    /// Background color of the button when checked.
    /// </summary>
    public Color ButtonCheckedColor {
      set { buttonCheckedColor = value; }
      // Reading this property writes the derived default back into the field, so the default is
      // fixed from then on. The same applies to the two getters below.
      get {
        Color temp = buttonCheckedColor;
        if (temp == Color.Transparent)
          temp = RT3DFrame.CalcShadowColor(buttonUncheckedColor);
        buttonCheckedColor = temp;
        return temp;
      }
    }

    /// <summary>
    /// Text color of the text shown on the button  when checked.
    /// </summary>
    public Color ButtonCheckedTextColor {
      set { buttonCheckedTextColor = value; }
      get {
        Color temp = buttonCheckedTextColor;
        if (temp == Color.Transparent)
          temp = buttonUncheckedTextColor;
        buttonCheckedTextColor = temp;
        return temp;
      }
    }

    /// <summary>
    /// Text shown on the button when checked.
    /// </summary>
    public String ButtonCheckedText {
      set { buttonCheckedText = value; }
      get {
        String temp = buttonCheckedText;
        if (buttonCheckedText.Length == 0)
          temp = buttonUncheckedText;
        buttonCheckedText = temp;
        return temp;
      }
    }

    /// <summary>
    /// Background color of the button when unchecked.
    /// </summary>
    public Color ButtonUncheckedColor {
      set { buttonUncheckedColor=value; }
      get { return buttonUncheckedColor; }
    }

    /// <summary>
    /// Text color of the text shown on the button when unchecked.
    /// </summary>
    public Color ButtonUncheckedTextColor {
      set { buttonUncheckedTextColor=value; }
      get { return buttonUncheckedTextColor; }
    }

    /// <summary>
    /// Text shown on the button when unchecked.
    /// </summary>
    public String ButtonUncheckedText {
      set { buttonUncheckedText=value; }
      get { return buttonUncheckedText; }
    }

    /// <summary>
    /// Specifies the button subtype.
    /// </summary>
    public int ButtonSubtype {
      set { buttonSubtype=value; }
      get { return buttonSubtype; }
    }

    /// <summary>
    /// Specifies font used for text shown on the button.
    /// </summary>
    public Font ButtonFont {
      // The value is also applied to the control's own Font, so the caption is drawn with it.
      set { buttonFont = value; this.Font = buttonFont; }
      get {
        Font temp = buttonFont;
        return temp;
      }
    }


  }

}
