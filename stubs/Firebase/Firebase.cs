// Stand-in for the Firebase SDK's app check (Firebase namespace).
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
    }

    public static class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}
