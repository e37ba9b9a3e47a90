using System;

namespace Norvolix.AXUploader
{
    /// <summary>
    /// List view extended styles (LVS_EX values).
    /// </summary>
    [Flags]
    enum ListViewExtendedStyles
    {
        BorderSelect = 0x00008000,
        DoubleBuffer = 0x00010000
    }
}
