// Stand-in for MaterialDesignThemes, which is not served here, so that the desktop program builds
// off Windows; on Windows the real package is referenced instead. The program calls no type of the
// package: its XAML names the package's xmlns, and MainWindow's using names its namespace. The
// theme's styles and dictionaries are not here; they come only with the real package.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://materialdesigninxaml.net/winfx/xaml/themes", "MaterialDesignThemes.Wpf")]

namespace MaterialDesignThemes.Wpf
{
    /// <summary>
    /// No part of the package's surface: C# holds a namespace only through a type, and the program
    /// names this namespace.
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}
