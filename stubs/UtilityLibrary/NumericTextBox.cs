// Stand-in for UtilityLibrary's NumericTextBox (not served by any registry): a TextBox that
// takes only digits and keeps its number within SetRange.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace UtilityLibrary.WinControls
{
	public class NumericTextBox : TextBox
	{
		private Size range = new Size(0, int.MaxValue);

		/// <summary>
		/// Width is the smallest, Height the largest value allowed.
		/// </summary>
		public Size SetRange
		{
			get { return range; }
			set { range = value; }
		}

		protected override void OnTextChanged(EventArgs e)
		{
			string digits = "";
			foreach (char c in Text)
				if (char.IsDigit(c))
					digits += c;
			if (digits != Text)
				Text = digits;
			else
				base.OnTextChanged(e);
		}

		protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
		{
			long value;
			if (Text != "")
			{
				if (!long.TryParse(Text, out value) || value > range.Height)
					value = range.Height;
				Text = Math.Max(value, range.Width).ToString();
			}
			base.OnValidating(e);
		}
	}
}
