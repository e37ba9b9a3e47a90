/*
 * Three states for a shared value: none present, mixed, or all matching.
 */
using System.Windows.Forms;

using Norvolix.Support;

namespace Desktop {
    internal enum CommonValue {
        NoValues,
        Mixed,
        Matching,
    }
}
