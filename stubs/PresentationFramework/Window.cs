// Placeholder for WPF's PresentationFramework, which does not run under Mono: the add-in's interface
// names System.Windows.Window, so its class loads only where an assembly of this name holds that type.
// The add-in compiles against the real reference assemblies; this one is only copied beside the host.
namespace System.Windows
{
    public class Window
    {
    }
}
