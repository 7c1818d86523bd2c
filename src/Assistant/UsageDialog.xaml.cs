/*
 * Code-behind for a dialog based on StdAfxDialog; its constructor only builds the content declared
 * in the matching XAML.
 */
namespace DynDNSService.Library.Assistant {
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for UsageDialog.xaml
    /// </summary>
    internal partial class UsageDialog : PiSoLib.UI.StdAfxDialog {
        public UsageDialog() : base() {
            InitializeComponent();
        }
    }
}
