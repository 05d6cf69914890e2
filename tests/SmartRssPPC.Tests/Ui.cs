using System;
using System.Reflection;
using System.Windows.Forms;

namespace SmartRssPPC.Tests
{
	/// <summary>
	/// Drives the program's dialogs from inside their modal loops, and reaches the private parts
	/// of a form the way its own menus do.
	/// </summary>
	static class Ui
	{
		/// <summary>
		/// Runs the action on the UI thread as soon as the condition holds. After 60 seconds every
		/// modal form is closed, so a test that waits in vain fails instead of hanging.
		/// </summary>
		public static void When(Func<bool> condition, Action action)
		{
			Timer timer = new Timer();
			Timers.Add(timer);
			timer.Interval = 100;
			DateTime giveUp = DateTime.Now.AddSeconds(60);
			timer.Tick += delegate
			{
				if (condition())
				{
					timer.Stop();
					action();
				}
				else if (DateTime.Now > giveUp)
				{
					timer.Stop();
					foreach (Form form in Application.OpenForms)
						if (form.Modal) form.Close();
				}
			};
			timer.Start();
		}

		private static readonly System.Collections.Generic.List<Timer> Timers = new System.Collections.Generic.List<Timer>();

		/// <summary>
		/// Stops what a test left waiting, so it cannot act in the next test.
		/// </summary>
		public static void Reset()
		{
			foreach (Timer timer in Timers)
				timer.Stop();
			Timers.Clear();
		}

		public static void OnShown<T>(Action<T> action) where T : Form
		{
			When(delegate { return Find<T>() != null; }, delegate { action(Find<T>()); });
		}

		/// <summary>
		/// Answers the next message box with the button of that text.
		/// </summary>
		public static void Answer(string button)
		{
			When(delegate { return MessageBox() != null; }, delegate
			{
				Form box = MessageBox();
				Answered.Add(box);
				Messages.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box));
				foreach (Control control in box.Controls)
					if (control is Button && control.Text == button)
						((Button)control).PerformClick();
			});
		}

		/// <summary>
		/// The texts of the message boxes answered so far.
		/// </summary>
		public static readonly System.Collections.Generic.List<string> Messages = new System.Collections.Generic.List<string>();

		private static readonly System.Collections.Generic.List<Form> Answered = new System.Collections.Generic.List<Form>();

		/// <summary>
		/// Closes a RetrieveFeeds dialog once it has finished.
		/// </summary>
		public static void CloseRetrieveWhenDone()
		{
			When(delegate
			{
				SmartRss.RetrieveFeeds dlg = Find<SmartRss.RetrieveFeeds>();
				return dlg != null && !Get<bool>(dlg, "_retrieving");
			}, delegate { Find<SmartRss.RetrieveFeeds>().Close(); });
		}

		public static T Find<T>() where T : Form
		{
			foreach (Form form in Application.OpenForms)
				if (form is T && form.Visible) return (T)form;
			return null;
		}

		private static Form MessageBox()
		{
			foreach (Form form in Application.OpenForms)
				if (form.GetType().Name == "MessageBoxForm" && form.Visible && !Answered.Contains(form)) return form;
			return null;
		}

		public static object Call(object target, string method, params object[] args)
		{
			return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
				.Invoke(target, args);
		}

		public static T Get<T>(object target, string field)
		{
			return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
		}

		public static void Set(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
		}

		/// <summary>
		/// Presses a key in the control as the message loop does: the control's pre-processing
		/// first, then the control itself unless that took the key.
		/// </summary>
		public static void Key(Control target, Keys key)
		{
			Message message = Message.Create(target.Handle, 0x100, (IntPtr)(int)key, IntPtr.Zero);
			if (target.PreProcessControlMessage(ref message) != PreProcessControlState.MessageProcessed)
				Call(target, "WndProc", message);
		}

		/// <summary>
		/// Clicks a menu item of a form by its field name.
		/// </summary>
		public static void Click(object form, string menuItem)
		{
			Get<MenuItem>(form, menuItem).PerformClick();
		}
	}
}
