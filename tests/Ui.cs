using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace RayTracer.Tests
{
	/// <summary>
	/// Answers the program's modal dialogs as a user would.
	/// </summary>
	public static class Ui
	{
		/// <summary>
		/// Runs the action; each modal dialog it opens is answered: a file dialog gets the path typed
		/// in, and the file type chosen when one is given; a message box is closed. Returns the text of
		/// the last message box, or null.
		/// </summary>
		public static string Answer(Action action, string path = null, string type = null)
		{
			string shown = null;
			Timer timer = new Timer();
			timer.Interval = 250;
			timer.Tick += delegate
			{
				Form dlg = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
				if (dlg == null)
					return;
				// Mono's message box keeps its text in this field.
				FieldInfo text = dlg.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
				if (text != null)
					shown = (string) text.GetValue(dlg);
				if (type != null)
				{
					ComboBox types = Controls(dlg).OfType<ComboBox>().First(c => c.Items.Contains(type));
					types.SelectedIndex = types.Items.IndexOf(type);
				}
				ComboBox name = Controls(dlg).OfType<ComboBox>().FirstOrDefault(c => c.Focused);
				if (name != null)
					name.Text = path;
				// Clicked from the message loop, not from this tick, so that a message box it opens is
				// answered too.
				dlg.BeginInvoke(new Action((dlg.AcceptButton as Button).PerformClick));
			};
			timer.Start();
			action();
			timer.Dispose();
			return shown;
		}

		public static Control[] Controls(Control c)
		{
			return c.Controls.Cast<Control>().SelectMany(Controls).Concat(new[] { c }).ToArray();
		}
	}
}
