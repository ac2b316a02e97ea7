// Stand-in for Firebase.Auth (a sign-in service). TODO: accounts.
using System;
using System.Threading.Tasks;

namespace Firebase.Auth
{
    public class Credential
    {
    }

    public static class EmailAuthProvider
    {
        public static Credential GetCredential(string email, string password) => throw new NotImplementedException();
    }

    public static class FacebookAuthProvider
    {
        public static Credential GetCredential(string accessToken) => throw new NotImplementedException();
    }

    public class FirebaseUser
    {
        public string DisplayName { get; }
        public string Email { get; }
        public string UserId { get; }
        public bool IsEmailVerified { get; }
        public Task ReloadAsync() => throw new NotImplementedException();
        public Task SendEmailVerificationAsync() => throw new NotImplementedException();
        public Task<string> TokenAsync(bool forceRefresh) => throw new NotImplementedException();
    }

    public class FirebaseAuth
    {
        public static FirebaseAuth DefaultInstance { get; } = new FirebaseAuth();
        public FirebaseUser CurrentUser { get; }
        public Task<FirebaseUser> CreateUserWithEmailAndPasswordAsync(string email, string password) => throw new NotImplementedException();
        public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential) => throw new NotImplementedException();
        public Task SendPasswordResetEmailAsync(string email) => throw new NotImplementedException();
        public void SignOut() => throw new NotImplementedException();
    }
}
