// Stand-in, for the test runs under Mono alone, for the type of .NET Framework's
// WindowsFormsIntegration assembly that Mono lacks. PlayerControllerViewModel holds a static
// WindowsFormsHost, so without it Mono cannot load that type, and ControllerManagerViewModel checks
// its active controller against it. The tests never create one; on Windows the framework's own
// assembly is loaded first.
namespace System.Windows.Forms.Integration
{
    public class WindowsFormsHost
    {
    }
}
