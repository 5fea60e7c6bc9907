using System;
using System.Windows.Forms;

namespace RalsaVan
{
	// Designate that slashes "/" and numbers are the only keystrokes that are allowed in a textbox
	// Ideal for use with single time signature strings, e.g. 3/4 (= 3 beats per measure, 4th note gets the beat)
	// See also: http://en.wikipedia.org/wiki/Time_signature
	public class NumericTimeSignatureTextBox : TextBox
	{
		private int m_TimeSignature_BeatsPerMeasure;
		private int m_TimeSignature_NoteSubvisionForBeat;

		// This ensures that nothing outside the digit and slash range gets entered
		// in a text box tagged with this event
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			// Control keys such as backspace pass through so editing still works. Only keystrokes
			// are filtered: text that is pasted or set in code is not.
			if (!Char.IsControl(e.KeyChar)
				 && !Char.IsDigit(e.KeyChar)
				 && e.KeyChar != '/')
			{
				e.Handled = true;
			}

			base.OnKeyPress(e);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			// Every edit re-parses the text before TextChanged is raised, so handlers read the new
			// value. Partial input such as "3/" falls back to 4/4 until the text is complete.
			this.TimeSignature = this.Text;

			base.OnTextChanged(e);
		}

		public static int BeatsPerMeasureFromTimeSignatureString(string timeSignature)
		{
			string[] timeSignatureComponents = timeSignature.Split('/');

			int ret = 0;

			// A missing or non-numeric part gives 4. Example: "x/8" gives 4 here.
			try { ret = Convert.ToInt32(timeSignatureComponents[0]); }
			catch
			{
				ret = 4;
			}

			return ret;
		}

		public static int SubdivisionOfTheBeatFromTimeSignatureString(string timeSignature)
		{
			string[] timeSignatureComponents = timeSignature.Split('/');

			int ret = 0;

			try { ret = Convert.ToInt32(timeSignatureComponents[1]); }
			catch
			{
				ret = 4;
			}

			return ret;
		}

		public string TimeSignature
		{
			get
			{
				// The value is rebuilt from the stored numbers, so it can differ from Text.
				// Example: "03/4" reads back as "3/4".
				return m_TimeSignature_BeatsPerMeasure.ToString() + "/" + m_TimeSignature_NoteSubvisionForBeat.ToString();
			}

			set
			{
				string[] timeSignatureComponents = value.Split('/');

				try
				{
					// Both parts are set, or both reset to 4/4. Example: "3/x" gives 4/4, and
					// "3/4/5" gives 3/4 because extra parts are ignored.
					m_TimeSignature_BeatsPerMeasure = int.Parse(timeSignatureComponents[0]);
					m_TimeSignature_NoteSubvisionForBeat = int.Parse(timeSignatureComponents[1]);
				}
				catch
				{
					m_TimeSignature_BeatsPerMeasure = 4;
					m_TimeSignature_NoteSubvisionForBeat = 4;
				}
			}
		}

		public int TimeSignature_BeatsPerMeasure
		{
			get { return m_TimeSignature_BeatsPerMeasure; }
			set { m_TimeSignature_BeatsPerMeasure = value; }
		}

		public int TimeSignature_NoteSubvisionForBeat
		{
			get { return m_TimeSignature_NoteSubvisionForBeat; }
			set { m_TimeSignature_NoteSubvisionForBeat = value; }
		}
	}
}
