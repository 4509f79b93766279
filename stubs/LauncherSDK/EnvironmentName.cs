// Stand-in for the desktop launcher's SDK (the sign-in/launcher host's client library), which no registry
// serves: the environments a launcher can run in. Order matters: callers probe them in enum order.
namespace ICE.Launcher.SDK.Data.Enums
{
    public enum EnvironmentName
    {
        Production,
        ProductionAPAC,
        ProductionFailover
    }
}
