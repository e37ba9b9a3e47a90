using System;
using System.Windows.Forms;

namespace Norvolix.Support
{
    /// <summary>
    /// Runs a function once on the UI thread, after the current message or a delay.
    /// </summary>
    public static class OnDelay
    {
        public delegate void VoidFunc();

        public static void InAMoment(VoidFunc f)
        {
            Do(f, 1);
        }

        public static void Do(VoidFunc f, int milliseconds)
        {
            Timer timer = new Timer();
            timer.Interval = milliseconds;
            timer.Tick += delegate
            {
                timer.Stop();
                timer.Dispose();
                f();
            };
            timer.Start();
        }
    }

    /// <summary>
    /// Shows a cursor until disposed, then restores the previous one.
    /// </summary>
    public class ChangeCursor : IDisposable
    {
        readonly Cursor previous;

        public ChangeCursor(Cursor c)
        {
            previous = Cursor.Current;
            Cursor.Current = c;
        }

        public void Dispose()
        {
            Cursor.Current = previous;
        }
    }

    public static class StringTruncator
    {
        public delegate int MeasureWidth(string text);

        /// <summary>
        /// Returns the text if it fits, else its longest prefix that fits with the ellipsis, else
        /// the ellipsis alone.
        /// </summary>
        public static string ForceToFit(string text, MeasureWidth measure, int width, string ellipsis)
        {
            if (string.IsNullOrEmpty(text) || measure(text) <= width)
                return text;
            int low = 0, high = text.Length - 1;
            while (low < high)
            {
                int mid = (low + high + 1) / 2;
                if (measure(text.Substring(0, mid) + ellipsis) <= width)
                    low = mid;
                else
                    high = mid - 1;
            }
            return text.Substring(0, low) + ellipsis;
        }
    }
}
