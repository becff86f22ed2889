// Stand-in for MaterialDesignExtensions, which is not served here: the MaterialWindow that the
// desktop program's main window derives from, so that it builds off Windows. On Windows the real
// package is referenced instead; this one is a plain window.
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("https://spiegelp.github.io/MaterialDesignExtensions/winfx/xaml", "MaterialDesignExtensions.Controls")]

namespace MaterialDesignExtensions.Controls
{
    public class MaterialWindow : Window
    {
    }
}
