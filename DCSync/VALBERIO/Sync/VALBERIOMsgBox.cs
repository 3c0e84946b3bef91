using System;
using System.Windows.Forms;

namespace VALBERIO.Sync
{
    /// <summary>
    /// Shows message boxes centred over MainInstance and on that control's thread, falling back to
    /// an unowned box when this fails.
    /// </summary>
    public static class VALBERIOMsgBox
    {
        static Control mainInstance;

        public static Control MainInstance
        {
            get
            {
                return mainInstance;
            }
            set
            {
                mainInstance = value;
            }
        }

        // methods
        public static void Show(string message, string caption)
        {
            // Defaults are an OK button and an exclamation icon.
            showMsgBox(getMessageBoxInstance(), message, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
        }

        public static void Show(string message, string caption, MessageBoxIcon icon)
        {
            showMsgBox(getMessageBoxInstance(), message, caption, MessageBoxButtons.OK, icon, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult Show(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return showMsgBox(getMessageBoxInstance(), message, caption, buttons, icon, defaultButton);
        }

        // internal methods

        // A secondary layer of protection will be added in case dialog's Owner is marked as disposed,
        // such that dialog will be properly centered on the condition Owner is not null.
        private static DialogResult showMsgBox(Control owner, string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton btn)
        {
            try
            {
                return showMsgBoxOnOwnerThread(owner, message, caption, buttons, icon, btn);
            }
            catch
            {
                // do nothing and proceed to show message box anyway
            }

            // The retry with MainInstance runs only when the first owner was a different control,
            // so the same owner is never tried twice.
            if (owner != MainInstance) // fall back to the main instance as owner
            {
                owner = MainInstance;

                try // retry to show msg box anyway at normal location
                {
                    return showMsgBoxOnOwnerThread(owner, message, caption, buttons, icon, btn);
                }
                catch
                {
                    // do nothing and proceed to show message box anyway
                }
            }

            // The last step has no owner, so a box is still shown even when every owned attempt
            // threw.
            return MessageBox.Show(message, caption, buttons, icon, btn); // ultimately show at normal location
        }

        private static DialogResult showMsgBoxOnOwnerThread(Control owner, string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton btn)
        {
            if (owner != null)
            {
                // Calls from other threads are sent to the owner's UI thread through Invoke, which
                // waits for the dialog result.
                if (owner.InvokeRequired)
                {
                    return (DialogResult)owner.Invoke(new Func<DialogResult>(() =>
                        MessageBox.Show(owner, message, caption, buttons, icon, btn)));
                }
                else
                {
                    return MessageBox.Show(owner, message, caption, buttons, icon, btn);
                }
            }

            return MessageBox.Show(message, caption, buttons, icon, btn);
        }

        private static Control getMessageBoxInstance()
        {
            Control owner = MainInstance;
            // A disposed main instance gives no owner, so the box is shown unowned.
            if (owner != null && !owner.IsDisposed)
            {
                return owner;
            }

            return null;
        }
    }
}
