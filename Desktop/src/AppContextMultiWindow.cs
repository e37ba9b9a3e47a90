using System.Windows.Forms;

namespace Desktop
{
    /// <summary>
    /// Keeps the program running while any of its forms is open.
    /// </summary>
    class AppContextMultiWindow : ApplicationContext
    {
        int openForms;

        public AppContextMultiWindow()
        {
            Instance = this;
        }

        public static AppContextMultiWindow Instance { get; private set; }

        /// <summary>
        /// The thread ends when the last added form has closed.
        /// </summary>
        public void AddForm(Form f)
        {
            openForms++;
            f.FormClosed += delegate
            {
                if (--openForms == 0)
                {
                    ExitThread();
                }
            };
        }
    }
}
