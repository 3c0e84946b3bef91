using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;


namespace VALBERIO.Dashboard
{
	/// <summary>
	/// RadioButton container class
	/// </summary>
	public class RBtnGroupBox : UserControl, ICaptureField, IFocusField
	{
		private RadioButtonPlus[] rBtns;
		private int focusIndex;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Class constructor.
		/// </summary>
		public RBtnGroupBox()
		{
			InitializeComponent();
		}

		/// <summary>
		/// RadioButtons
		/// </summary>
		public RadioButtonPlus[] RBtns
		{
			get { return rBtns; }
		}

		public int FocusIndex
		{
			get { return focusIndex; }
			set { focusIndex = value; }
		}

		public bool UseScanner { get { return false; } }

		/// <summary>Set the Radiobuttons used in this RbtnBox.
		/// </summary>
		/// <param name="rBtns">RadioButtons to add.</param>
		public void SetRadioButtons(List<RadioButtonPlus> rBtns)
		{
			// Must be called before NeedData or Text is used, since rBtns stays null until then.
			foreach (RadioButtonPlus rBtn in rBtns)
				this.Controls.Add(rBtn);
			this.rBtns = rBtns.ToArray();
		}

		/// <summary>Need data to pass as a form focus candidate.
		/// </summary>
		/// <returns>True if <b>no</b> radio button has been selected;
		/// otherwise false.</returns>
		public bool NeedData()
		{
			foreach (RadioButtonPlus rBtn in rBtns)
				if (rBtn.Checked)
					return false;
			return true;
		}

		/// <summary>Always true regardless of locked state.
		/// </summary>
		/// <returns>True.</returns>
		public bool Unlocked() { return true; }

		/// <summary>A checked radio button cannot be unchecked, so the selection is kept.
		/// </summary>
		/// <returns>True if the field requires a value (MinLength greater than zero);
		/// otherwise false.</returns>
		public bool Reset()
		{
			if ((this.Tag as AppFieldInfo).MinLength > 0)
				return true;

			return false;
		}

		/// <summary>Gets or Sets the found selected radiobutton caption.
		/// </summary>
		public override string Text
		{
			get
			{
				foreach (RadioButtonPlus rBtn in rBtns)
					if (rBtn.Checked)
						return rBtn.CaptureValue;
				return string.Empty;
			}
			set
			{
				foreach (RadioButtonPlus rBtn in rBtns)
					if (rBtn.CaptureValue == value)
						rBtn.Checked = true;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = AutoScaleMode.None;
		}

		#endregion

		#region IControl Members
		//Explicit interface member implementation allows the class to only indicate support for the interface.

		bool IFocusField.Enabled
		{
			get { return this.Enabled; }
			set { this.Enabled = value; }
		}

		bool IFocusField.Focus() { return this.Focus(); }

		IAsyncResult IFocusField.BeginInvoke(Delegate d) { return this.BeginInvoke(d); }

		Control IFocusField.Parent { get { return this.Parent; } }

		object IFocusField.Tag { get { return this.Tag; } }

		#endregion IControl Members

		object ICaptureField.Tag { get { return this.Tag; } }
	}
}
