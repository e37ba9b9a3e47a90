/*
 * Turns list-view extended style bits on or off for a WinForms control: each method reads the
 * current extended style bitmask with a window message, changes only the bits it targets, and
 * writes the whole mask back. Enabling adds double buffering and border select, and disabling
 * removes those same two bits while every other bit keeps its value. Every call goes through
 * control.Handle, which creates the control's window handle if it does not exist yet.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Norvolix.AXUploader
{
	public class ListViewHelper
	{
		private const int LVM_SETEXTENDEDLISTVIEWSTYLE = 0x1036;
		private const int LVM_GETEXTENDEDLISTVIEWSTYLE = 0x1037;

		[DllImport("user32.dll")]
		static extern int SendMessage(IntPtr handle, int messg, int wparam, int lparam);

		private ListViewHelper()
		{
		}

		/// <summary>
		/// ORs the requested flags into the current mask, so bits that are already set stay set and
		/// no other bit is cleared.
		/// </summary>
		private static void SetExtendedStyle(Control control, ListViewExtendedStyles exStyle)
		{
			ListViewExtendedStyles style = (ListViewExtendedStyles)SendMessage(control.Handle,
							LVM_GETEXTENDEDLISTVIEWSTYLE, 0, 0);
            
			style |= exStyle;

			SendMessage(control.Handle, LVM_SETEXTENDEDLISTVIEWSTYLE,
										 0 , (int) style);
		}


		public static void EnableDoubleBuffer(Control control)
		{
			// Read current style
			ListViewExtendedStyles styles;
			styles = (ListViewExtendedStyles)SendMessage(control.Handle,
										  LVM_GETEXTENDEDLISTVIEWSTYLE, 0, 0);

			// Enable double buffer and border select
			styles |= ListViewExtendedStyles.DoubleBuffer | ListViewExtendedStyles.BorderSelect;

			// Write new style
			SendMessage(control.Handle, LVM_SETEXTENDEDLISTVIEWSTYLE,
										 0 , (int) styles);
		}

		public static void DisableDoubleBuffer(Control control)
		{
			// Read current style
			ListViewExtendedStyles styles;
			styles = (ListViewExtendedStyles)SendMessage(control.Handle,
										  LVM_GETEXTENDEDLISTVIEWSTYLE, 0, 0);

			// Disable double buffer and border select
			styles -= styles & ListViewExtendedStyles.DoubleBuffer;
			// Subtracting styles & flag removes the flag only when it is set; when it is clear the
			// subtraction is zero, so no borrow reaches the other bits, exactly as on the line
			// above.
			styles -= styles & ListViewExtendedStyles.BorderSelect;

			// Write new style
			SendMessage(control.Handle, LVM_SETEXTENDEDLISTVIEWSTYLE,
										 0 , (int) styles);
		}
	}

}
