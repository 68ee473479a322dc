// Stands in for Unity Analytics: nothing of it is called; the namespace UnityEngine.Analytics only has to exist.
namespace UnityEngine.Analytics
{
    public static class Analytics
    {
    }
}
