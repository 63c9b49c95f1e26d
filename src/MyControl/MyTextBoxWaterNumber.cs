namespace MyControl
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Windows.Forms;

    public class MyTextBoxWaterNumber : MyTextBoxWater
    {
        private int _textMaxLength;
        private int _textMinLength;
        private int _maskIndex;
        private int _maskLength;
        private char _maskChar;
        private StringBuilder _realBuilder;
        public ValidateCharHandler ValidateChar;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MyTextBoxWaterNumber()
        {
            _textMaxLength = 11;
            _textMinLength = 6;
            _maskIndex = 7;
            _maskLength = 4;
            _maskChar = '*';
            base.ShortcutsEnabled = false;
        }

        [Browsable(false)]
        public string RealText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.GetRealBuilder().ToString();
            }
        }

        [DefaultValue("")]
        public string Text
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return base.Text;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The control is cleared first, so a value that fails IsValidText leaves it empty.
                this.Clear();
                if (!string.IsNullOrEmpty(value))
                {
                    bool e;
                    string str = this.MaskText(value, out e);
                    if (e)
                    {
                        base.Text = str;
                        // The real builder holds the unmasked value, and base.Text holds the
                        // masked one.
                        this.GetRealBuilder().Append(value);
                    }
                }
            }
        }

        [DefaultValue(11)]
        public int TextMaxLength
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._textMaxLength;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Clamped to TextMinLength. To raise both limits, set TextMaxLength first, or
                // TextMinLength is clamped to the old maximum.
                if (value < this._textMinLength)
                {
                    this._textMaxLength = this._textMinLength;
                }
                else
                {
                    this._textMaxLength = value;
                }
            }
        }

        [DefaultValue(6)]
        public int TextMinLength
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._textMinLength;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Kept within 0..TextMaxLength.
                if (value < 0)
                {
                    this._textMinLength = 0;
                }
                else if (value > this._textMaxLength)
                {
                    this._textMinLength = this._textMaxLength;
                }
                else
                {
                    this._textMinLength = value;
                }
            }
        }

        [DefaultValue(7)]
        public int MaskIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._maskIndex;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._maskIndex = value;
            }
        }

        [DefaultValue(4)]
        public int MaskLength
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._maskLength;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._maskLength = value;
            }
        }

        [DefaultValue('*')]
        public char MaskChar
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._maskChar;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // A null character falls back to '*'.
                if (value == '\0')
                {
                    this._maskChar = '*';
                }
                else
                {
                    this._maskChar = value;
                }
            }
        }

        [Browsable(false)]
        public bool IsValid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.IsValidText(this.RealText);
            }
        }

        [DefaultValue(typeof(ImeMode), "3")]
        public ImeMode ImeMode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return base.ImeMode;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The assigned value is ignored, and IME input stays disabled.
                base.ImeMode = ImeMode.Disable;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false), DefaultValue(false)]
        public override bool ShortcutsEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return base.ShortcutsEnabled;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Always kept false, which blocks clipboard shortcuts and the context menu.
                base.ShortcutsEnabled = false;
            }
        }

        protected override System.Drawing.Size DefaultSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return new Size(0x6b, 0x15);
            }
        }

        protected override ImeMode DefaultImeMode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ImeMode.Disable;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal StringBuilder GetRealBuilder()
        {
            // Created on first use and discarded by Clear, so the next access starts empty.
            if (this._realBuilder == null)
            {
                // TextMaxLength is only the starting capacity.
                this._realBuilder = new StringBuilder(this._textMaxLength);
            }
            return this._realBuilder;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear()
        {
            base.Text = string.Empty;
            this._realBuilder = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsValidText(string text)
        {
            // Both bounds are inclusive.
            if ((text.Length < this._textMinLength) || (text.Length > this._textMaxLength))
            {
                return false;
            }
            foreach (char ch in text)
            {
                if (!this.IsValidChar(ch))
                {
                    return false;
                }
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void WndProc(ref Message m)
        {
            // WM_CHAR: a zero WParam drops the key, and a changed WParam changes the character
            // drawn, while RealText keeps the typed digit.
            if (m.Msg == 0x102)
            {
                int num = m.WParam.ToInt32();
                // Control codes: 8 is Backspace, 3/0x18/0x16 are Ctrl+C/Ctrl+X/Ctrl+V.
                bool backspace = num == 8;
                bool cut = num == 0x18;
                bool copy = num == 3;
                bool paste = num == 0x16;
                if (backspace)
                {
                    // Backspace must delete the last displayed character so that it matches the
                    // Remove on the real builder below.
                    base.SelectionStart = base.Text.Length;
                    // Nothing is removed from an empty builder, but the key still reaches the base
                    // control.
                    if (this.GetRealBuilder().Length > 0)
                    {
                        this.GetRealBuilder().Remove((this._realBuilder.Length - 1), 1);
                    }
                }
                else if (copy || (cut || paste))
                {
                    m.WParam = IntPtr.Zero;
                }
                else if (this.GetRealBuilder().Length < this._textMaxLength)
                {
                    char c = (char) num;
                    if (this.IsValidChar(c))
                    {
                        this.GetRealBuilder().Append(c);
                        // This count is taken after the append, so positions are 1-based: with
                        // MaskIndex 7 and MaskLength 4, the 7th to 10th characters show MaskChar.
                        if ((this.GetRealBuilder().Length >= this._maskIndex) && (this.GetRealBuilder().Length < (this._maskIndex + this._maskLength)))
                        {
                            m.WParam = new IntPtr(this._maskChar);
                        }
                    }
                    else
                    {
                        m.WParam = IntPtr.Zero;
                    }
                }
                else
                {
                    m.WParam = IntPtr.Zero;
                }
            }
            base.WndProc(ref m);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            if (base.ImeMode != ImeMode.Disable)
            {
                base.ImeMode = ImeMode.Disable;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Clicking must not move the caret or start a drag selection.
            base.SelectionStart = base.Text.Length;
            base.Capture = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Shift+arrow selection is swallowed. Editing happens only at the end of the text, so
            // the caret must stay there for the display and the real text to stay aligned.
            if (((keyData & Keys.Shift) == Keys.Shift) && (((keyData & Keys.Left) == Keys.Left) || ((keyData & Keys.Right) == Keys.Right) || ((keyData & Keys.Up) == Keys.Up) || ((keyData & Keys.Down) == Keys.Down)))
            {
                return true;
            }
            switch (keyData)
            {
                case Keys.Up:
                case Keys.Left:
                case Keys.Right:
                case Keys.Down:
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsValidChar(char c)
        {
            // A ValidateChar handler fully replaces the built-in character test. Typing,
            // IsValidText and the Text setter all use it.
            if (this.ValidateChar != null)
            {
                return this.ValidateChar(c);
            }
            return (((c >= '0') && (c <= '9')) || (c == '/'));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string MaskText(string text, out bool valid)
        {
            valid = false;
            if (this.IsValidText(text))
            {
                valid = true;
                // Text shorter than MaskIndex comes back unmasked.
                if (text.Length >= this._maskIndex)
                {
                    StringBuilder builder = new StringBuilder();
                    char[] textChars = text.ToCharArray();
                    // MaskIndex is 1-based, which is why the offsets subtract 1.
                    builder.Append(textChars, 0, this._maskIndex - 1);
                    // With the defaults, "12345678901" becomes "123456****1", and the characters
                    // after the mask run are kept.
                    if (text.Length > (this._maskIndex + this._maskLength) - 1)
                    {
                        builder.Append(this._maskChar, this._maskLength);
                        builder.Append(textChars, (this._maskIndex + this._maskLength) - 1, text.Length - ((this._maskIndex + this._maskLength) - 1));
                    }
                    else
                    {
                        // Text that ends inside the mask run is masked to the end: with the
                        // defaults, "123456789" becomes "123456***".
                        builder.Append(this._maskChar, (text.Length - this._maskIndex) + 1);
                    }
                    return builder.ToString();
                }
                return text;
            }
            // Invalid text yields an empty string and valid = false.
            return string.Empty;
        }

        public delegate bool ValidateCharHandler(char ch);
    }
}
