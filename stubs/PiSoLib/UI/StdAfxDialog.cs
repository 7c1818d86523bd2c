// Stands in for the maker's PiSoLib library: the plain WPF window under the library's dialogs.
using System.Windows;

namespace PiSoLib.UI {
    public class StdAfxDialog : Window {
    }
}
